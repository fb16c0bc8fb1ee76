/*
 * Turns sheet-like tables, given as named lists of string rows, into a dictionary from normalized
 * names to values. LookupTable uses the named table directly. With no name, it picks the single
 * table that has a row containing both a name header and a value header within its first 80 rows.
 * If there is no such table, InferTable searches column pairs for keys that match known names.
 * NormalizeText provides the shared form used for headers, keys and value comparisons.
 */
using System.Text;
using System.Text.RegularExpressions;
using App.Text;

namespace Licensing;

internal static class TableParser
{
    /// <summary>
    /// Null becomes a table string first. NFKC folds compatibility forms such as full-width letters
    /// before trimming, pattern replacement and invariant lowercasing.
    /// </summary>
    internal static string NormalizeText(string? text) =>
        Regex.Replace((text ?? StringTable.GetString46()).Normalize(NormalizationForm.FormKC).Trim(), StringTable.GetString47(), StringTable.GetString48()).ToLowerInvariant();

    internal static bool IsNameHeader(string? text) => Regex.IsMatch(NormalizeText(text), StringTable.GetString49());

    internal static bool IsValueHeader(string? text) => Regex.IsMatch(NormalizeText(text), StringTable.GetString50());

    /// <summary>
    /// This yields -1 when no cell is a value header.
    /// </summary>
    internal static int FindValueHeaderColumn(IEnumerable<string> cells) => cells.ToList().FindIndex(IsValueHeader);

    internal static Dictionary<string, string> LookupTable(IEnumerable<(string Name, List<List<string>> Rows)> tables, string? name, IEnumerable<string>? knownNames = null)
    {
        var result = new Dictionary<string, string>();
        // The flag is kept because name is overwritten below. Inferred lookups return an empty
        // dictionary on conflicting duplicates instead of throwing.
        bool nameInferred = string.IsNullOrWhiteSpace(name);
        if (string.IsNullOrWhiteSpace(name))
        {
            var candidates = tables.Where(t => t.Rows.Take(80).Any(row => row.Any(IsNameHeader) && row.Any(IsValueHeader))).ToList();
            // Two or more header tables are ambiguous and give an empty result. None falls back to
            // inference.
            if (candidates.Count != 1)
            {
                if (candidates.Count != 0) return result;
                return InferTable(tables, knownNames);
            }
            name = candidates[0].Name;
        }
        var table = tables.FirstOrDefault(t => t.Name == name);
        // When no table has the name, FirstOrDefault on a value tuple yields default, whose Rows
        // is null.
        if (table.Rows == null)
            throw new InvalidOperationException(StringTable.GetString51() + name);

        int headerRow = -1;
        int nameColumn = -1;
        int valueColumn = -1;
        for (int i = 0; i < Math.Min(table.Rows.Count, 80); i++)
        {
            var cells = table.Rows[i].Select(NormalizeText).ToList();
            nameColumn = cells.FindIndex(IsNameHeader);
            valueColumn = cells.FindIndex(IsValueHeader);
            if (nameColumn >= 0 && valueColumn >= 0)
            {
                // This is the index of the first data row. For example, headers at index 2 make
                // Skip(3) start at index 3.
                headerRow = i + 1;
                break;
            }
        }
        if (headerRow < 0)
            throw new InvalidOperationException(StringTable.GetString52());

        foreach (var row in table.Rows.Skip(headerRow))
        {
            // Rows too short for either column are skipped. For example, nameColumn 0 and
            // valueColumn 3 need at least 4 cells.
            if (row.Count <= Math.Max(nameColumn, valueColumn)) continue;
            string key = NormalizeText(row[nameColumn]);
            string value = (row[valueColumn] ?? StringTable.GetString46()).Trim();
            if (key.Length == 0 || value.Length == 0 || Regex.IsMatch(value, StringTable.GetString53())) continue;
            // A repeated key with an equal normalized value is accepted and its raw value
            // replaced. A differing value is a conflict.
            if (result.TryGetValue(key, out var existing) && NormalizeText(existing) != NormalizeText(value))
            {
                if (nameInferred) return new Dictionary<string, string>();
                throw new InvalidOperationException(StringTable.GetString54() + row[nameColumn]);
            }
            result[key] = value;
        }
        return result;
    }

    static Dictionary<string, string> InferTable(IEnumerable<(string Name, List<List<string>> Rows)> tables, IEnumerable<string>? knownNames)
    {
        var known = new HashSet<string>((knownNames ?? Array.Empty<string>()).Select(NormalizeText).Where(x => x.Length > 0));
        var candidates = new List<Dictionary<string, string>>();
        foreach (var table in tables)
        {
            // DefaultIfEmpty keeps Max from throwing on a table with no rows.
            int width = table.Rows.Select(row => row.Count).DefaultIfEmpty(0).Max();
            bool hasMarkedCells = table.Rows.Any(row => row.Any(cell => Regex.IsMatch((cell ?? StringTable.GetString46()).Trim(), StringTable.GetString1220())));
            // Each adjacent pair is tried both ways. Unswapped reads keys from the right column,
            // swapped from the left. Width 3 gives pairs (0,1) and (1,2), so four maps.
            for (int column = 0; column + 1 < width; column++)
            {
                foreach (bool swapped in new[] { false, true })
                {
                    if (hasMarkedCells)
                    {
                        if (column == 0) continue;
                        // With marked cells present, a pair is tried only when the column to its
                        // left is blank in every row long enough to have it.
                        if (table.Rows.Any(row => row.Count >= column && NormalizeText(row[column - 1]).Length > 0)) continue;
                    }
                    var map = new Dictionary<string, string>();
                    bool conflict = false;
                    foreach (var row in table.Rows)
                    {
                        if (row.Count <= column + 1) continue;
                        string key = NormalizeText(row[column + (swapped ? 0 : 1)]);
                        string value = (row[column + (swapped ? 1 : 0)] ?? StringTable.GetString46()).Trim();
                        // Values are rejected if empty, over 80 characters, split into more than 4
                        // pieces, matching the pattern, or equal to a known name.
                        if (value.Length == 0 || value.Length > 80 || Regex.Split(value, StringTable.GetString47()).Length > 4 ||
                            Regex.IsMatch(value, StringTable.GetString55()) || known.Contains(NormalizeText(value))) continue;
                        // A key that is itself known is used whole. Otherwise each known piece of
                        // the split key receives the same value, so one row can fill several
                        // names.
                        IEnumerable<string> keys = known.Contains(key)
                            ? new[] { key }
                            : Regex.Split(key, StringTable.GetString56()).Select(NormalizeText).Where(known.Contains);
                        foreach (var k in keys)
                        {
                            if (map.TryGetValue(k, out var existing) && NormalizeText(existing) != NormalizeText(value)) conflict = true;
                            map[k] = value;
                        }
                    }
                    // A map counts only if it is conflict-free and holds at least two names.
                    if (!conflict && map.Count >= 2) candidates.Add(map);
                }
            }
        }
        var best = candidates.OrderByDescending(c => c.Count).FirstOrDefault();
        // The largest map wins. A same-sized map that disagrees on any shared name makes the
        // result empty, while agreeing ties still return best.
        if (best == null || candidates.Any(c => c.Count == best.Count &&
                c.Any(entry => best.TryGetValue(entry.Key, out var other) && NormalizeText(other) != NormalizeText(entry.Value))))
            return new Dictionary<string, string>();
        return best;
    }
}
