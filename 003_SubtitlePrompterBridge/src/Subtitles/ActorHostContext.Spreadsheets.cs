/*
 * Loads tabular data from CSV text, zipped word-processing documents and zipped spreadsheets into
 * named tables of string rows, most with a color per cell, and serializes tables and a run summary
 * as JSON. ReadFileToMemory buffers each file under a size limit; the zip loaders then parse XML
 * parts with LoadXmlEntryWithoutWhitespace and GetNodeText. The spreadsheet path reads lookup data
 * first (shared strings, per-style time flags, fill and font colors, sheet paths), resolves each
 * cell against it, builds index-aligned rows and then runs ConvertTimeColumns. Timecode helpers
 * format seconds for both the loaders and output, and PickSpeakerColor gives each speaker key a
 * stable color.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Xml;
using AngleSharp;
using Microsoft.Win32;
using App.Text;

namespace Subtitles;

internal sealed partial class ActorHostContext : ApplicationContext
{


    /// <summary>
    /// Serializes one run's settings as a single JSON object and overwrites the log file with it,
    /// so only the latest run is kept. Each string argument passes through QuoteString, while
    /// itemsJson is spliced in as is and must already be a JSON array; its default is an empty
    /// array.
    /// </summary>
    private static void WriteRunSummary(string kind, string source, string tableName, string startColumn, string endColumn, string textColumn, string speakerColumn, string timeFormat = "", string fps = "30", string actorColumn = "", string actorTable = "", string itemsColumn = "", string itemsJson = "[]")
    {
        // The folder is created first because File.WriteAllText does not create missing
        // directories.
        Directory.CreateDirectory(GetDataFolder());
        // The timestamp is taken in UTC and formatted with the invariant culture, so it does not
        // vary with the machine's regional settings.
        var json = StringTable.GetString664() + QuoteString(kind) + StringTable.GetString665() + QuoteString(source) + StringTable.GetString666() + QuoteString(tableName) + StringTable.GetString667() + QuoteString(startColumn) + StringTable.GetString668()
            + QuoteString(endColumn) + StringTable.GetString669() + QuoteString(textColumn) + StringTable.GetString670() + QuoteString(speakerColumn) + StringTable.GetString671() + QuoteString(actorColumn) + StringTable.GetString672() + QuoteString(itemsColumn) + StringTable.GetString593() + itemsJson + StringTable.GetString673() + QuoteString(actorTable) + StringTable.GetString674() + QuoteString(timeFormat) + StringTable.GetString675()
            + QuoteString(fps) + StringTable.GetString676() + QuoteString(DateTime.UtcNow.ToString(StringTable.GetString677(), CultureInfo.InvariantCulture)) + StringTable.GetString512();
        // UTF8Encoding(false) writes no byte-order mark.
        File.WriteAllText(GetLogFilePath(), json, new UTF8Encoding(false));
    }

    private static string GetStateFilePath() => Path.Combine(GetDataFolder(), StringTable.GetString678());
    private static string GetLogFilePath() => Path.Combine(GetDataFolder(), StringTable.GetString679());

    /// <summary>
    /// Any exception from the existence check or the delete is swallowed, so a locked or missing
    /// file does not stop the caller.
    /// </summary>
    private static void DeleteFileSafely(string path) { try { if (File.Exists(path)) File.Delete(path); } catch { } }
    /// <summary>
    /// Null falls back to the table's default string; tab, carriage return and line feed each
    /// become a space before trimming, so the value stays on one line with no tabs, e.g. "A\tB\r\n"
    /// gives "A B".
    /// </summary>
    private static string SanitizeField(string value) => (value ?? StringTable.GetString46()).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ').Trim();

    /// <summary>
    /// Maps a key to one of eight fixed colors through the 32-bit FNV-1a hash of its UTF-16
    /// characters, so the same key always gets the same color; a null key hashes like the fallback
    /// string.
    /// </summary>
    private static string PickSpeakerColor(string key)
    {
        string[] buckets = [StringTable.GetString680(), StringTable.GetString681(), StringTable.GetString682(), StringTable.GetString683(), StringTable.GetString684(), StringTable.GetString685(), StringTable.GetString686(), StringTable.GetString687()];
        uint hash = 2166136261;
        string text = key ?? StringTable.GetString46();
        foreach (char ch in text) { hash ^= ch; hash *= 16777619; }
        // The hash modulo 8 picks the bucket; an empty key leaves the hash at its starting value.
        return buckets[hash % buckets.Length];
    }

    /// <summary>
    /// Emits one JSON object per table that passes the cached filter, holding its quoted name, an
    /// array built from each row's texts and an array built from each row's colors. The predicate
    /// and selectors are created on first use and kept in DelegateCache fields, so later calls
    /// reuse them.
    /// </summary>
    private static string BuildSheetsJson(List<NamedTable> tables)
    {
        var parts = new List<string>();
        foreach (var table in tables.Where(DelegateCache.NonEmptyTableFilter ?? (DelegateCache.NonEmptyTableFilter = DelegateCache.CacheHolder.HasRowItems))) { var rowTexts = table.Rows.Select(DelegateCache.RowJoinSelector ?? (DelegateCache.RowJoinSelector = DelegateCache.CacheHolder.ToJsonArray)); var rowColors = table.Rows.Select(DelegateCache.RowColorsSelector ?? (DelegateCache.RowColorsSelector = DelegateCache.CacheHolder.JoinColors)); parts.Add(StringTable.GetString688() + QuoteString(table.Name) + StringTable.GetString689() + string.Join(StringTable.GetString400(), rowTexts) + StringTable.GetString690() + string.Join(StringTable.GetString400(), rowColors) + StringTable.GetString504()); }
        return StringTable.GetString691() + string.Join(StringTable.GetString400(), parts) + StringTable.GetString504();
    }

    /// <summary>Découpe simplement un CSV en tenant compte des guillemets.</summary>
    private static List<List<string>> ParseCsvRows(string text, char separator)
    {
        // Rows are built cell by cell; inQuotes decides whether separators and newlines end a cell
        // or are kept as text.
        var rows = new List<List<string>>(); var row = new List<string>(); var cell = new StringBuilder(); bool inQuotes = false;
        for (int i = 0; i < (text ?? StringTable.GetString46()).Length; i++)
        {
            char ch = text[i];
            if (inQuotes)
            {
                // Inside quotes a doubled quote yields one literal quote and skips its second
                // character, and a single quote closes the quoted part. With separator ',', the
                // input a,"b,""c""" plus a newline gives the cells a and b,"c".
                if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                else if (ch == '"') inQuotes = false;
                else cell.Append(ch);
            }
            else if (ch == '"') inQuotes = true;
            else if (ch == separator) { row.Add(cell.ToString()); cell.Clear(); }
            else if (ch == '\n') { row.Add(cell.ToString()); rows.Add(row); row = []; cell.Clear(); }
            else if (ch != '\r') cell.Append(ch);
        }
        // The last cell is always flushed, but the final row is kept only if some cell passes the
        // cached filter; after a trailing newline that row holds one empty cell.
        row.Add(cell.ToString()); if (row.Any(DelegateCache.NonBlankFilter ?? (DelegateCache.NonBlankFilter = DelegateCache.CacheHolder.IsNotBlankLine))) rows.Add(row);
        return rows;
    }


    /// <summary>
    /// Returns a MemoryStream positioned at zero that the caller must dispose. The 128 MiB limit is
    /// checked on the reported length and again while reading, because FileShare.ReadWrite lets
    /// another process keep writing and the file can grow past its first size.
    /// </summary>
    private static MemoryStream ReadFileToMemory(string path)
    {
        using var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        if (file.Length > 128L * 1024 * 1024) throw new InvalidDataException(StringTable.GetString692());
        // The first check keeps the length within int range, so the capacity cast cannot overflow.
        var memory = new MemoryStream((int)file.Length);
        // On any failure the partly filled stream is disposed before rethrowing, so a stream is
        // handed out only on success.
        try
        {
            var buffer = new byte[65536]; int read;
            while ((read = file.Read(buffer, 0, buffer.Length)) != 0)
            {
                if (memory.Length + read > 128L * 1024 * 1024) throw new InvalidDataException(StringTable.GetString692());
                memory.Write(buffer, 0, read);
            }
            memory.Position = 0; return memory;
        }
        catch { memory.Dispose(); throw; }
    }

    /// <summary>
    /// Disposing the reader also disposes the buffered stream; a byte-order mark overrides the
    /// UTF-8 default.
    /// </summary>
    private static string ReadSourceText(string path) { using var reader = new StreamReader(ReadFileToMemory(path), Encoding.UTF8, true); return reader.ReadToEnd(); }

    /// <summary>
    /// Each matching table element becomes a table of rows with a text and a color per cell. A
    /// missing main entry gives an empty list; otherwise at least one table is returned, since the
    /// fallback below always adds one.
    /// </summary>
    private static List<NamedTable> LoadWordTables(string path)
    {
        using var stream = ReadFileToMemory(path);
        using var archive = new ZipArchive(stream, ZipArchiveMode.Read);
        var entry = archive.GetEntry(StringTable.GetString151()); if (entry is null) return [];
        // tableNumber grows only for kept tables, so names stay consecutive when empty tables are
        // skipped.
        var document = LoadXmlEntryWithoutWhitespace(entry); var tables = new List<NamedTable>(); int tableNumber = 1;
        var colors = OfficeThemeReader.ReadNamedColors(archive, StringTable.GetString693());
        foreach (XmlNode tableNode in document.GetElementsByTagName(StringTable.GetString422()))
        {
            var rows = new List<List<string>>();
            foreach (XmlNode rowNode in tableNode.ChildNodes.Cast<XmlNode>().Where(DelegateCache.TableRowFilter ?? (DelegateCache.TableRowFilter = DelegateCache.CacheHolder.IsRowTagNode)))
            {
                // ColorPalette holds the cell texts and, in Colors, one color per cell at the same
                // index; both grow together below.
                var row = new ColorPalette();
                foreach (XmlNode cellNode in rowNode.ChildNodes.Cast<XmlNode>().Where(DelegateCache.TableCellFilter ?? (DelegateCache.TableCellFilter = DelegateCache.CacheHolder.IsTextTagNode)))
                {
                    row.Add(GetNodeText(cellNode));
                    // Three resolvers are tried in turn (scheme color, highlight color, first text
                    // color), each only if the previous one returned an empty string.
                    string color = OfficeThemeReader.ResolveSchemeColor(cellNode, colors);
                    if (color.Length == 0) color = OfficeThemeReader.ResolveHighlightColor(cellNode, colors);
                    row.Colors.Add(color.Length > 0 ? color : OfficeThemeReader.ResolveFirstTextColor(cellNode, colors));
                }
                // A row with no cell passing the cached filter is dropped, and a table left with
                // no rows is not added.
                if (row.Any(DelegateCache.NonBlankTrimmedFilter ?? (DelegateCache.NonBlankTrimmedFilter = DelegateCache.CacheHolder.IsNotBlankTrim))) rows.Add(row);
            }
            if (rows.Count > 0) tables.Add(new(StringTable.GetString423() + tableNumber++, rows));
        }
        // When no table kept rows, each matching element with non-whitespace text becomes a
        // one-cell row of a single fallback table, added even if empty; these rows are plain lists
        // without colors.
        if (tables.Count == 0)
        {
            var lines = new List<List<string>>();
            foreach (XmlNode node in document.GetElementsByTagName(StringTable.GetString694())) { string text = GetNodeText(node); if (!string.IsNullOrWhiteSpace(text)) lines.Add([text]); }
            tables.Add(new(StringTable.GetString695(), lines));
        }
        return tables;
    }

    /// <summary>
    /// Reads every worksheet into a table named after the sheet. Shared strings, per-style time
    /// flags and per-style fill and font colors are read once, then each sheet yields rows whose
    /// texts and colors share indexes, and ConvertTimeColumns rewrites time-like columns. A sheet
    /// whose entry is missing is skipped; an empty sheet still gives a table.
    /// </summary>
    private static List<NamedTable> LoadAllSheetTables(string path)
    {
        using var stream = ReadFileToMemory(path); using var archive = new ZipArchive(stream, ZipArchiveMode.Read);
        var sharedStrings = ReadSharedStrings(archive);
        var timeFormats = ReadTimeFormatFlags(archive);
        var fillColors = OfficeThemeReader.ReadFillColors(archive); var fontColors = OfficeThemeReader.ReadFontColors(archive);
        // If no sheet relations are found, sheets come from archive entries matching the cached
        // predicate, each paired with a name by the cached selector.
        var sheets = ReadSheetRelations(archive); if (sheets.Count == 0) sheets = [.. archive.Entries.Where(DelegateCache.ZipEntryMatch ?? (DelegateCache.ZipEntryMatch = DelegateCache.CacheHolder.IsWorksheetEntryIgnoreCase)).Select(DelegateCache.ZipEntryPairSelector ?? (DelegateCache.ZipEntryPairSelector = DelegateCache.CacheHolder.MakeEntryNameIgnoreCase))];
        var tables = new List<NamedTable>();
        foreach (var sheet in sheets)
        {
            var entry = archive.GetEntry(sheet.Item2); if (entry == null) continue;
            var document = LoadXmlEntryWithoutWhitespace(entry); var rows = new List<List<string>>();
            foreach (XmlNode rowNode in document.SelectNodes(StringTable.GetString696()))
            {
                var values = new SortedDictionary<int, string>(); var rowColors = new Dictionary<int, string>();
                foreach (XmlNode cellNode in rowNode.ChildNodes.Cast<XmlNode>().Where(DelegateCache.SheetCellFilter ?? (DelegateCache.SheetCellFilter = DelegateCache.CacheHolder.IsSheetCellNode)))
                {
                    // Column numbers are 1-based from the reference letters; a reference with no
                    // letters maps to column 1.
                    int column = ColumnLettersToIndex(((XmlElement)cellNode).GetAttribute(StringTable.GetString426())); string type = ((XmlElement)cellNode).GetAttribute(StringTable.GetString428());
                    // A missing or unparsable style attribute leaves styleIndex at 0, so such a
                    // cell takes style 0's colors.
                    int styleIndex; int.TryParse(((XmlElement)cellNode).GetAttribute(StringTable.GetString697()), out styleIndex);
                    // A non-empty fill color wins; otherwise the font color at the same index is
                    // used when that list is long enough, else the default string.
                    if (styleIndex >= 0 && styleIndex < fillColors.Count) rowColors[column] = fillColors[styleIndex].Length > 0 ? fillColors[styleIndex] : styleIndex < fontColors.Count ? fontColors[styleIndex] : StringTable.GetString46();
                    string text = StringTable.GetString46();
                    if (type == StringTable.GetString429()) text = GetNodeText(cellNode);
                    else
                    {
                        XmlNode valueNode = cellNode.ChildNodes.Cast<XmlNode>().FirstOrDefault(DelegateCache.CellValueFilter ?? (DelegateCache.CellValueFilter = DelegateCache.CacheHolder.IsCellValueNode));
                        text = valueNode is null ? StringTable.GetString46() : valueNode.InnerText;
                        // A shared-string index outside the list leaves the raw value text in
                        // place.
                        if (type == StringTable.GetString697() && int.TryParse(text, out int sharedIndex) && sharedIndex >= 0 && sharedIndex < sharedStrings.Count) text = sharedStrings[sharedIndex];
                        else if (type == StringTable.GetString46() || type == StringTable.GetString698()) { if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) { int formatIndex; int.TryParse(((XmlElement)cellNode).GetAttribute(StringTable.GetString697()), out formatIndex); if (formatIndex >= 0 && formatIndex < timeFormats.Count && timeFormats[formatIndex] >= 0) text = FormatSecondsRounded(number * 86400.0, timeFormats[formatIndex]); } }
                    }
                    // Only non-whitespace texts are stored, but a cell's color was recorded above
                    // even when its text is dropped.
                    if (!string.IsNullOrWhiteSpace(text)) values[column] = text;
                }
                // The row runs from column 1 to the highest column holding text or a color, gaps
                // filled with the default string so texts and colors stay aligned; texts in
                // columns 2 and 4 give four cells. A row without any text is skipped even if it
                // has colors.
                if (values.Count > 0) { int lastColumn = Math.Max(values.Keys.Max(), rowColors.Count > 0 ? rowColors.Keys.Max() : 0); var row = new ColorPalette(); for (int col = 1; col <= lastColumn; col++) { row.Add(values.TryGetValue(col, out string? value) ? value : StringTable.GetString46()); row.Colors.Add(rowColors.TryGetValue(col, out string? color) ? color : StringTable.GetString46()); } if (row.Any(DelegateCache.NonBlankFieldFilter ?? (DelegateCache.NonBlankFieldFilter = DelegateCache.CacheHolder.IsNotBlankField))) rows.Add(row); }
            }
            // Runs only once the sheet's rows are complete, since it looks for a header row and
            // rewrites the rows below it.
            ConvertTimeColumns(rows);
            tables.Add(new(sheet.Item1, rows));
        }
        return tables;
    }

    /// <summary>
    /// Returns one entry per cell format in the styles part, in document order, so a cell's style
    /// index picks its entry: -1 means not a time, 0 to 3 is the count of fractional-second digits
    /// to keep. Pre-filled format ids are overridden by ids defined in the part; an unknown id
    /// gives -1, and a missing styles part gives an empty list.
    /// </summary>
    private static List<int> ReadTimeFormatFlags(ZipArchive archive) { var formats = new Dictionary<int, string> { [18] = StringTable.GetString699(), [19] = StringTable.GetString700(), [20] = StringTable.GetString701(), [21] = StringTable.GetString702(), [45] = StringTable.GetString703(), [46] = StringTable.GetString704(), [47] = StringTable.GetString705() }; var flags = new List<int>(); var entry = archive.GetEntry(StringTable.GetString706()); if (entry == null) return flags; var document = LoadXmlEntryWithoutWhitespace(entry); foreach (XmlElement numberFormat in document.SelectNodes(StringTable.GetString707())) if (int.TryParse(numberFormat.GetAttribute(StringTable.GetString708()), out int id)) formats[id] = numberFormat.GetAttribute(StringTable.GetString709()); foreach (XmlElement cellFormat in document.SelectNodes(StringTable.GetString710())) { int digits = -1; if (int.TryParse(cellFormat.GetAttribute(StringTable.GetString708()), out int formatId) && formats.TryGetValue(formatId, out string? code)) { string pattern = Regex.Replace(code, StringTable.GetString711(), StringTable.GetString46()); pattern = Regex.Replace(pattern, StringTable.GetString712(), StringTable.GetString46(), RegexOptions.IgnoreCase).Split(';')[0]; if (!Regex.IsMatch(pattern, StringTable.GetString713(), RegexOptions.IgnoreCase) && Regex.IsMatch(pattern, StringTable.GetString714(), RegexOptions.IgnoreCase)) { var match = Regex.Match(pattern, StringTable.GetString715(), RegexOptions.IgnoreCase); digits = match.Success ? Math.Min(3, match.Groups[1].Length) : Regex.IsMatch(pattern, StringTable.GetString697(), RegexOptions.IgnoreCase) ? 0 : 3; } } flags.Add(digits); } return flags; }

    /// <summary>
    /// Returns the fallback string for values that are not finite, negative or above 3650 days;
    /// otherwise rounds to the requested digits, then to whole milliseconds. Example: 3725.4567 s
    /// with 3 digits gives 3725457 ms, so 1 hour, 2 minutes, 5 seconds and fraction 457; the
    /// fraction is appended only when digits is above 0 and the milliseconds are not whole, and is
    /// cut to its first digits characters. Hours do not wrap at 24.
    /// </summary>
    private static string FormatSecondsRounded(double seconds, int digits) { if (!double.IsFinite(seconds) || seconds < 0 || seconds > 3650.0 * 86400) return StringTable.GetString46(); var millis = (long)Math.Round(Math.Round(seconds, digits, MidpointRounding.AwayFromZero) * 1000, MidpointRounding.AwayFromZero); var whole = millis / 1000; return (whole / 3600).ToString(StringTable.GetString399(), CultureInfo.InvariantCulture) + StringTable.GetString398() + (whole / 60 % 60).ToString(StringTable.GetString399(), CultureInfo.InvariantCulture) + StringTable.GetString398() + (whole % 60).ToString(StringTable.GetString399(), CultureInfo.InvariantCulture) + (digits > 0 && millis % 1000 != 0 ? StringTable.GetString142() + (millis % 1000).ToString(StringTable.GetString716(), CultureInfo.InvariantCulture)[..digits] : StringTable.GetString46()); }

    /// <summary>
    /// Finds the first row among the first 80 with a column accepted by AllowedCellFilter, which
    /// holds the rows, the name set and the current row index. That row is the header and cells
    /// below it in those columns become timecodes; the loop stops after one such row.
    /// </summary>
    private static void ConvertTimeColumns(List<List<string>> rows)
    {
        var filter = new AllowedCellFilter { rows = rows, names = new HashSet<string> { StringTable.GetString316(), StringTable.GetString627(), StringTable.GetString628(), StringTable.GetString629(), StringTable.GetString630(), StringTable.GetString631(), StringTable.GetString632(), StringTable.GetString633(), StringTable.GetString634(), StringTable.GetString635(), StringTable.GetString636(), StringTable.GetString637(), StringTable.GetString638(), StringTable.GetString639(), StringTable.GetString392(), StringTable.GetString717(), StringTable.GetString640(), StringTable.GetString641(), StringTable.GetString718() } };
        for (filter.RowIndex = 0; filter.RowIndex < Math.Min(filter.rows.Count, 80); filter.RowIndex++)
        {
            var columns = Enumerable.Range(0, filter.rows[filter.RowIndex].Count).Where(filter.NameFilter ?? (filter.NameFilter = filter.IsAllowedCell)).ToList(); if (columns.Count == 0) continue;
            // Commas become dots, so "1,5" parses as 1.5. Values strictly between 0 and 1 are read
            // as fractions of a day and others as seconds: 0.25 becomes 21600 s (6 hours), 90
            // stays 90 s, and 1 is one second. A cell is rewritten only if it also matches the
            // pattern and formats to a non-empty timecode.
            foreach (int column in columns) for (int next = filter.RowIndex + 1; next < filter.rows.Count; next++) { string text = GetCell(filter.rows[next], column).Trim().Replace(',', '.'); if (Regex.IsMatch(text, StringTable.GetString719()) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) { string timestamp = FormatSecondsRounded(number > 0 && number < 1 ? number * 86400 : number, 3); if (timestamp.Length > 0) filter.rows[next][column] = timestamp; } }
            break;
        }
    }

    /// <summary>
    /// Strings stay in document order so a cell's shared index is a list position; GetNodeText
    /// joins each string's text parts and trims them.
    /// </summary>
    private static List<string> ReadSharedStrings(ZipArchive archive) { var strings = new List<string>(); var entry = archive.GetEntry(StringTable.GetString720()); if (entry == null) return strings; var document = LoadXmlEntryWithoutWhitespace(entry); foreach (XmlNode node in document.SelectNodes(StringTable.GetString721())) strings.Add(GetNodeText(node)); return strings; }

    /// <summary>
    /// Lists worksheets as (display name, entry path) pairs in workbook order, or nothing if the
    /// workbook or its relationship part is missing, which sends the caller to its fallback scan.
    /// </summary>
    private static List<Tuple<string, string>> ReadSheetRelations(ZipArchive archive)
    {
        var sheets = new List<Tuple<string, string>>(); var workbook = archive.GetEntry(StringTable.GetString152()); var relations = archive.GetEntry(StringTable.GetString722()); if (workbook == null || relations == null) return sheets;
        // Relationships whose checked attribute equals the skipped value are ignored; each other
        // target is resolved against a fixed base URI, which resolves relative segments, and
        // turned back into an unescaped entry path without the leading slash, keyed by id.
        var targets = new Dictionary<string, string>(); var relationDoc = LoadXmlEntryWithoutWhitespace(relations); foreach (XmlNode relationNode in relationDoc.SelectNodes(StringTable.GetString723())) { var relation = (XmlElement)relationNode; if (relation.GetAttribute(StringTable.GetString724()) == StringTable.GetString725()) continue; Uri targetUri = new(new Uri(StringTable.GetString726()), relation.GetAttribute(StringTable.GetString727()).Replace(StringTable.GetString728(), StringTable.GetString125())); targets[relation.GetAttribute(StringTable.GetString729())] = Uri.UnescapeDataString(targetUri.AbsolutePath.TrimStart('/')); }
        // A sheet with a blank name takes its relationship id as name; a sheet whose id has no
        // target is left out.
        var workbookDoc = LoadXmlEntryWithoutWhitespace(workbook); foreach (XmlNode sheetNode in workbookDoc.SelectNodes(StringTable.GetString730())) { var sheet = (XmlElement)sheetNode; string name = sheet.GetAttribute(StringTable.GetString92()); string id = sheet.GetAttribute(StringTable.GetString156(), StringTable.GetString731()); if (targets.TryGetValue(id, out string? target)) sheets.Add(Tuple.Create(string.IsNullOrWhiteSpace(name) ? id : name, target)); }
        return sheets;
    }

    /// <summary>
    /// With XmlResolver null, loading fetches no external resources; with PreserveWhitespace off,
    /// whitespace-only text between elements is dropped.
    /// </summary>
    private static XmlDocument LoadXmlEntryWithoutWhitespace(ZipArchiveEntry entry) { var document = new XmlDocument { PreserveWhitespace = false, XmlResolver = null }; using var stream = entry.Open(); document.Load(stream); return document; }
    /// <summary>
    /// Joins the inner text of all selected nodes with no separator, then trims the result.
    /// </summary>
    private static string GetNodeText(XmlNode node) { var parts = new List<string>(); foreach (XmlNode textNode in node.SelectNodes(StringTable.GetString732())) parts.Add(textNode.InnerText); return string.Join(StringTable.GetString46(), parts).Trim(); }
    /// <summary>
    /// The matched letters are read as a base-26 number with A=1: AB gives 1×26+2 = 28. With no
    /// match the index is 0, which Math.Max raises to 1.
    /// </summary>
    private static int ColumnLettersToIndex(string reference) { int index = 0; foreach (char letter in Regex.Match(reference ?? StringTable.GetString46(), StringTable.GetString733(), RegexOptions.IgnoreCase).Value.ToUpperInvariant()) index = index * 26 + (letter - 'A' + 1); return Math.Max(1, index); }
    private string GetDefaultLabel() => StringTable.GetString734();
    private string GetSecondaryLabel() => StringTable.GetString735();
    private static string GetFallbackLabel() => StringTable.GetString736();
    /// <summary>
    /// Convert.ToHexString gives 64 uppercase hex characters for the 32-byte hash.
    /// </summary>
    private static string ComputeSha256Hex(byte[] data) => Convert.ToHexString(SHA256.HashData(data));
    /// <summary>
    /// ToArray copies the whole buffer regardless of the stream position.
    /// </summary>
    private static byte[] ReadFileBytes(string path) => ReadFileToMemory(path).ToArray();
    /// <summary>
    /// Rounds to milliseconds, then splits them into hours, minutes, seconds and milliseconds, with
    /// separator before the milliseconds; 61.5 gives 61500 ms, i.e. 0 hours, 1 minute, 1 second,
    /// 500 ms. No range check is made here.
    /// </summary>
    private static string FormatTimecode(double seconds, char separator = '.') { var millis = (long)Math.Round(seconds * 1000, MidpointRounding.AwayFromZero); return (millis / 3600000).ToString(StringTable.GetString399()) + StringTable.GetString398() + (millis / 60000 % 60).ToString(StringTable.GetString399()) + StringTable.GetString398() + (millis / 1000 % 60).ToString(StringTable.GetString399()) + separator + (millis % 1000).ToString(StringTable.GetString716()); }
    /// <summary>
    /// A format without a colon writes the seconds as a number; otherwise a timecode is built whose
    /// millisecond separator is a comma if the format has one, else a dot. With exactly one colon
    /// in the format and under 3600 seconds, the first three characters of the timecode are cut.
    /// </summary>
    private static string FormatTimeOrNumber(double seconds, string format) => !format.Contains(':') ? seconds.ToString(StringTable.GetString663(), CultureInfo.InvariantCulture) : FormatTimecode(seconds, format.Contains(',') ? ',' : '.')[(format.Count(DelegateCache.ColonFilter ?? (DelegateCache.ColonFilter = DelegateCache.CacheHolder.IsColon)) == 1 && seconds < 3600 ? 3 : 0)..];

    /// <summary>
    /// Shallow copy: each of the nine listed properties is assigned as is to a new cue, so later
    /// assignments on the copy leave the original unchanged.
    /// </summary>
    private static SubtitleCue CloneSubtitleCue(SubtitleCue cue) => new()
    {
        SourceIndex = cue.SourceIndex,
        SourceRow = cue.SourceRow,
        Start = cue.Start,
        End = cue.End,
        ExplicitEnd = cue.ExplicitEnd,
        Text = cue.Text,
        Speaker = cue.Speaker,
        Actor = cue.Actor,
        Color = cue.Color
    };
}
