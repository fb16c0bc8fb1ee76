/*
 * Turns subtitle and script files into time-ordered SubtitleCue lists and writes them to a
 * line-based state file. ParseFile chooses a parser from the file extension, and sometimes the
 * content, then builds cues. Each branch ends in SortCuesAndFillEnds, which orders the cues and
 * gives every cue without a usable end a synthetic one. Tables arrive as row lists: DetectColumns,
 * FindTextColumn, GuessSpeakerColumn and FindActorColumn work out a ColumnLayout, and
 * ReadCuesWithFormat reads rows through it. ParseTime, CleanText and NormalizeText are shared by
 * all of these, and SaveCues/BuildLines serialize the result.
 */
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using AngleSharp;
using AngleSharp.Css;
using Microsoft.Win32;
using App.Text;

namespace Subtitles;

internal sealed partial class ActorHostContext : ApplicationContext
{
    /// <summary>
    /// Throws when the file is missing. Otherwise it returns as soon as one extension branch has
    /// run, and content matching no branch falls through to the block-based parser at the end.
    /// </summary>
    private static List<SubtitleCue> ParseFile(string path)
{
    if (!File.Exists(path)) throw new InvalidOperationException(StringTable.fS());
    // Line endings are unified first: StringTable.dP() becomes StringTable.dT(), and any carriage
    // return left over becomes a line feed, so the later Split('\n') calls see one entry per line.
    string content = ReadSourceText(path).Replace(StringTable.dP(), StringTable.dT()).Replace('\r', '\n');
    string extension = Path.GetExtension(path).ToLowerInvariant();
    List<SubtitleCue> cues = new List<SubtitleCue>();
    if (extension == StringTable.dt() || extension == StringTable.dU())
    {
        // The column order comes from the latest format line. Dialogue lines seen before any
        // format line are skipped, because format.Count is still zero.
        List<string> format = new List<string>();
        foreach (string line in content.Split('\n'))
        {
            var formatMatch = Regex.Match(line, StringTable.du(), RegexOptions.IgnoreCase);
            if (formatMatch.Success) { format = formatMatch.Groups[1].Value.Split(',').Select(NormalizeText).ToList(); continue; }
            var dialogueMatch = Regex.Match(line, StringTable.dV(), RegexOptions.IgnoreCase);
            if (!dialogueMatch.Success || format.Count == 0) continue;
            // Splitting into at most format.Count parts keeps commas inside the last field,
            // usually the text, instead of cutting it into more fields.
            string[] fields = dialogueMatch.Groups[1].Value.Split(new char[] { ',' }, format.Count);
            // Lines with fewer fields than the format declares are dropped, so the field indexes
            // below stay in range.
            if (fields.Length < format.Count) continue;
            int startIndex = format.IndexOf(StringTable.GetString316());
            int endIndex = format.IndexOf(StringTable.dO());
            int textIndex = format.IndexOf(StringTable.GetString224());
            // The speaker column matches either of two header names, and the first match wins.
            int speakerIndex = format.FindIndex(r => r == StringTable.GetString226() || r == StringTable.GetString92());
            double? start = startIndex < 0 ? null : ParseTime(fields[startIndex], true);
            double? end = endIndex < 0 ? null : ParseTime(fields[endIndex], true);
            if (start == null) continue;
            // With no text column named in the format, the last field is used, which is the one
            // holding any extra commas.
            string text = textIndex >= 0 ? fields[textIndex] : fields[fields.Length - 1];
            // Two inline tokens become StringTable.dT(), and anything matching the
            // StringTable.fT() pattern is removed before trimming.
            text = Regex.Replace(text.Replace(StringTable.fs(), StringTable.dT()).Replace(StringTable.Fr(), StringTable.dT()), StringTable.fT(), StringTable.GetString46()).Trim();
            // ExplicitEnd is set only for an end strictly after the start. An equal or missing end
            // is left for SortCuesAndFillEnds to replace.
            cues.Add(new SubtitleCue { Start = start.Value, End = end ?? start.Value, ExplicitEnd = end != null && end.Value > start.Value, Text = text, Speaker = speakerIndex >= 0 ? CleanText(fields[speakerIndex]) : StringTable.GetString46() });
        }
        SortCuesAndFillEnds(cues);
        return cues;
    }
    if (extension == StringTable.dy() || extension == StringTable.dZ() || extension == StringTable.GetString257())
    {
        // With a null XmlResolver, external resources referenced by the document are not fetched
        // while it loads.
        var document = new XmlDocument { XmlResolver = null };
        document.LoadXml(content);
        foreach (XmlNode node in document.SelectNodes(StringTable.ft()))
        {
            // The start comes from the first attribute name, or from the second when the first is
            // absent. Nodes with no parseable start are skipped.
            var startText = node.Attributes?[StringTable.fU()]?.Value ?? node.Attributes?[StringTable.GetString316()]?.Value;
            double? start = ParseTime(startText, true);
            double? end = ParseTime(node.Attributes?[StringTable.dO()]?.Value, true);
            string durationText = node.Attributes?[StringTable.fu()]?.Value ?? node.Attributes?[StringTable.fV()]?.Value;
            double? duration = ParseTime(durationText, true);
            if (start == null) continue;
            // An explicit end attribute takes priority. Only when it is missing is the end built
            // from start plus duration, e.g. start 4 and duration 1.5 give end 5.5.
            if (end == null && duration != null) end = start.Value + duration.Value;
            // Three attribute names are tried in order for the speaker, falling back to
            // StringTable.GetString46().
            string speakerText = node.Attributes?[StringTable.fv()]?.Value
                ?? node.Attributes?[StringTable.GetString226()]?.Value
                ?? node.Attributes?[StringTable.fW()]?.Value
                ?? StringTable.GetString46();
            cues.Add(new SubtitleCue { Start = start.Value, End = end ?? start.Value, ExplicitEnd = end != null && end.Value > start.Value, Text = CleanText(node.InnerText), Speaker = CleanText(speakerText) });
        }
        SortCuesAndFillEnds(cues);
        return cues;
    }
    if (extension == StringTable.fQ() || extension == StringTable.fq())
    {
        // Each sync tag match gives a start time in group 1, and the cue text is everything
        // between that match and the next one, or the end of the content.
        var syncMatches = Regex.Matches(content, StringTable.fw(), RegexOptions.IgnoreCase);
        for (int index = 0; index < syncMatches.Count; index++)
        {
            // Tag values are divided by 1000, so 1500 becomes 1.5 seconds.
            double start = double.Parse(syncMatches[index].Groups[1].Value, CultureInfo.InvariantCulture) / 1000.0;
            int textStart = syncMatches[index].Index + syncMatches[index].Length;
            int textEnd = index + 1 < syncMatches.Count ? syncMatches[index + 1].Index : content.Length;
            // The StringTable.fX() pattern is replaced first, then the StringTable.GetString47()
            // pattern, and HTML entities are decoded last, so decoded characters are not treated
            // as markup.
            string text = Regex.Replace(content.Substring(textStart, textEnd - textStart), StringTable.fX(), StringTable.GetString48());
            text = WebUtility.HtmlDecode(Regex.Replace(text, StringTable.GetString47(), StringTable.GetString48())).Trim();
            // The end is the next tag's time, and ExplicitEnd stays false. The last cue ends at
            // its own start, so SortCuesAndFillEnds gives it start + 5.
            cues.Add(new SubtitleCue { Start = start, End = index + 1 < syncMatches.Count ? double.Parse(syncMatches[index + 1].Groups[1].Value, CultureInfo.InvariantCulture) / 1000.0 : start, ExplicitEnd = false, Text = text, Speaker = StringTable.GetString46() });
        }
        SortCuesAndFillEnds(cues);
        return cues;
    }
    if (extension == StringTable.fR())
    {
        foreach (string line in content.Split('\n'))
        {
            // One line can carry several time stamps. Lines with none, such as metadata or blank
            // lines, are ignored.
            var stamps = Regex.Matches(line, StringTable.fx());
            if (stamps.Count == 0) continue;
            // The text is what follows the last stamp, and every stamp on the line adds a cue with
            // that same text.
            string text = line.Substring(stamps[stamps.Count - 1].Index + stamps[stamps.Count - 1].Length).Trim();
            foreach (Match stamp in stamps)
            {
                // Group 1 is minutes and group 2 is seconds, with ':' read as a decimal point: "1"
                // and "02:50" give 60 + 2.50 = 62.5.
                double start = int.Parse(stamp.Groups[1].Value, CultureInfo.InvariantCulture) * 60 + double.Parse(stamp.Groups[2].Value.Replace(':', '.'), CultureInfo.InvariantCulture);
                cues.Add(new SubtitleCue { Start = start, End = start, ExplicitEnd = false, Text = text, Speaker = StringTable.GetString46() });
            }
        }
        SortCuesAndFillEnds(cues);
        return cues;
    }
    if (extension == StringTable.fr())
    {
        // Each block match gives two integer times and the text. The times are divided by 10, so
        // 125 becomes 12.5 seconds.
        var blocks = Regex.Matches(content, StringTable.fY(), RegexOptions.Multiline);
        foreach (Match block in blocks)
        {
            double start = int.Parse(block.Groups[1].Value, CultureInfo.InvariantCulture) / 10.0;
            double end = int.Parse(block.Groups[2].Value, CultureInfo.InvariantCulture) / 10.0;
            // '|' in the text marks a line break.
            cues.Add(new SubtitleCue { Start = start, End = end, ExplicitEnd = end > start, Text = block.Groups[3].Value.Replace('|', '\n').Trim(), Speaker = StringTable.GetString46() });
        }
        SortCuesAndFillEnds(cues);
        return cues;
    }
    // This extension is parsed here only when the content also matches StringTable.fy(). Otherwise
    // the file falls through to the block-based parser.
    if (extension == StringTable.dX() && Regex.IsMatch(content, StringTable.fy(), RegexOptions.Multiline))
    {
        var frameLines = Regex.Matches(content, StringTable.fZ(), RegexOptions.Multiline);
        foreach (Match frameLine in frameLines)
        {
            // Frame numbers are turned into seconds at a fixed 25 per second, so frame 250 is 10
            // seconds.
            double start = int.Parse(frameLine.Groups[1].Value, CultureInfo.InvariantCulture) / 25.0;
            double end = int.Parse(frameLine.Groups[2].Value, CultureInfo.InvariantCulture) / 25.0;
            // Text matching StringTable.fz() is removed, case-insensitively, before '|' is turned
            // into a line break.
            string text = Regex.Replace(frameLine.Groups[3].Value, StringTable.fz(), StringTable.GetString46(), RegexOptions.IgnoreCase).Replace('|', '\n').Trim();
            cues.Add(new SubtitleCue { Start = start, End = end, ExplicitEnd = end > start, Text = text, Speaker = StringTable.GetString46() });
        }
        SortCuesAndFillEnds(cues);
        return cues;
    }
    // The fallback splits the content into blocks. In each block, the first non-empty line that
    // contains the StringTable.Ga() separator, or a comma whose first part parses as a time, is
    // the timing line.
    foreach (string block in Regex.Split(content, StringTable.GA()))
    {
        List<string> lines = block.Split('\n').Select(r => r.Trim()).Where(r => r.Length > 0).ToList();
        int timingLine = lines.FindIndex(r => r.Contains(StringTable.Ga()) || r.Contains(',') && ParseTime(r.Split(',')[0], false) != null);
        if (timingLine < 0) continue;
        // The timing line is split on the separator when present, otherwise on commas. Only the
        // first two parts are used, as start and end.
        string[] times = lines[timingLine].Contains(StringTable.Ga()) ? lines[timingLine].Split(new string[] { StringTable.Ga() }, StringSplitOptions.None) : lines[timingLine].Split(',');
        double? start = ParseTime(times[0], true);
        double? end = times.Length > 1 ? ParseTime(times[1], true) : null;
        if (start == null) continue;
        // Only lines after the timing line become text, so any index line above it is dropped.
        string text = string.Join(StringTable.dT(), lines.Skip(timingLine + 1)).Trim();
        cues.Add(new SubtitleCue { Start = start.Value, End = end ?? start.Value, ExplicitEnd = end != null && end.Value > start.Value, Text = text, Speaker = StringTable.GetString46() });
    }
    SortCuesAndFillEnds(cues);
    return cues;
}
/// <summary>
/// Explicit column names are tried first, then built-in header names, then layouts inferred from
/// the data alone. It throws when rows is empty or no usable start column is found.
/// </summary>
private static ColumnLayout DetectColumns(List<List<string>> rows, string startName, string endName, string textName, string speakerName)
{
    if (rows == null || rows.Count == 0) throw new InvalidOperationException(StringTable.GB());
    // Each of the first 80 rows is tried in turn as a header. The first row that yields both a
    // start and a text column decides the layout.
    for (int headerRow = 0; headerRow < Math.Min(rows.Count, 80); headerRow++)
    {
        List<string> header = rows[headerRow].Select(CleanText).ToList();
        int startColumn = FindColumnIndex(header, startName);
        int endColumn = FindColumnIndex(header, endName);
        int textColumn = FindColumnIndex(header, textName);
        int speakerColumn = FindColumnIndex(header, speakerName);
        if (startColumn < 0) startColumn = FindColumnByNames(header, StringTable.GetString316(), StringTable.Gb(), StringTable.GC(), StringTable.Gc(), StringTable.GD(), StringTable.Gd(), StringTable.GE(), StringTable.Ge(), StringTable.GF(), StringTable.Gf(), StringTable.GG(), StringTable.Gg(), StringTable.GH(), StringTable.Gh());
        if (endColumn < 0) endColumn = FindColumnByNames(header, StringTable.dO(), StringTable.GI(), StringTable.Gi());
        if (textColumn < 0) textColumn = FindColumnByNames(header, StringTable.GetString224(), StringTable.GJ(), StringTable.Gj(), StringTable.GK(), StringTable.Gk(), StringTable.GL(), StringTable.Gl());
        if (speakerColumn < 0) speakerColumn = FindColumnByNames(header, StringTable.GetString226(), StringTable.fW(), StringTable.GM(), StringTable.GetString92(), StringTable.Gm(), StringTable.GN(), StringTable.Gn(), StringTable.GO(), StringTable.Go());
        // A second pass on StringTable.dv() runs only when none of the speaker names matched.
        if (speakerColumn < 0) speakerColumn = FindColumnByNames(header, StringTable.dv());
        // With no end header, the column right after start is taken as the end when at least two
        // of the next 80 rows have a later time there than in the start column.
        if (startColumn >= 0 && endColumn < 0 && startColumn + 1 < header.Count)
        {
            int increasingRows = 0;
            for (int row = headerRow + 1; row < Math.Min(rows.Count, headerRow + 81); row++)
            {
                var start = ParseTime(GetCell(rows[row], startColumn), false);
                var end = ParseTime(GetCell(rows[row], startColumn + 1), false);
                if (start != null && end != null && end.Value > start.Value) increasingRows++;
            }
            if (increasingRows >= 2) endColumn = startColumn + 1;
        }
        if (startColumn >= 0 && textColumn >= 0)
        {
            // When the header row's own start cell parses as a time, it is treated as data, so
            // DataRow stays on it rather than moving to the next row.
            return new ColumnLayout { DataRow = ParseTime(GetCell(rows[headerRow], startColumn), false) == null ? headerRow + 1 : headerRow, StartColumn = startColumn, EndColumn = endColumn, TextColumn = textColumn, SpeakerColumn = speakerColumn };
        }
    }
    // The first fallback scores every adjacent column pair and every starting row in the first 80
    // rows. The score counts rows, up to 80 of them, where both cells parse and the right one is
    // later.
    int bestStart = -1, bestEnd = -1, bestRow = 0, bestScore = 0, columnCount = rows.Take(Math.Min(rows.Count, 80)).Select(r => r.Count).DefaultIfEmpty(0).Max();
    for (int column = 0; column + 1 < columnCount; column++)
    {
        for (int firstRow = 0; firstRow < Math.Min(rows.Count, 80); firstRow++)
        {
            int score = 0;
            for (int row = firstRow; row < Math.Min(rows.Count, firstRow + 80); row++)
            {
                string startText = GetCell(rows[row], column), endText = GetCell(rows[row], column + 1);
                var start = ParseTime(startText, false); var end = ParseTime(endText, false);
                if (start != null && end != null && end.Value > start.Value) score++;
            }
            // A strictly higher score is needed to replace the best, so on ties the earliest
            // column and row win.
            if (score > bestScore) { bestScore = score; bestStart = column; bestEnd = column + 1; bestRow = firstRow; }
        }
    }
    // At least two increasing rows are required. Text and speaker columns are then guessed from
    // the data, starting the text search after the end column.
    if (bestScore >= 2) return new ColumnLayout { DataRow = bestRow, StartColumn = bestStart, EndColumn = bestEnd, TextColumn = FindTextColumn(rows, bestRow, bestEnd + 1, bestStart, bestEnd), SpeakerColumn = GuessSpeakerColumn(rows, bestRow, bestStart, bestEnd, FindTextColumn(rows, bestRow, bestEnd + 1, bestStart, bestEnd)) };
    bestStart = -1; bestRow = 0; bestScore = 0;
    // The last fallback looks for the column with the most parseable times and takes it as start
    // with no end column, again needing a score of at least 2.
    for (int column = 0; column < columnCount; column++) for (int firstRow = 0; firstRow < Math.Min(rows.Count, 80); firstRow++)
    {
        int score = 0;
        for (int row = firstRow; row < Math.Min(rows.Count, firstRow + 80); row++) if (ParseTime(GetCell(rows[row], column), false) != null) score++;
        if (score > bestScore) { bestScore = score; bestStart = column; bestRow = firstRow; }
    }
    if (bestScore >= 2) return new ColumnLayout { DataRow = bestRow, StartColumn = bestStart, EndColumn = -1, TextColumn = FindTextColumn(rows, bestRow, bestStart + 1, bestStart, -1), SpeakerColumn = GuessSpeakerColumn(rows, bestRow, bestStart, -1, FindTextColumn(rows, bestRow, bestStart + 1, bestStart, -1)) };
    throw new InvalidOperationException(StringTable.GP());
}
private static List<SubtitleCue> ReadCues(List<List<string>> rows, ColumnLayout layout) => ReadCuesWithFormat(rows, layout, StringTable.GetString46(), StringTable.Fy());
/// <summary>
/// The start cell of each row is parsed with ParseTimecode, using the given time format and frame
/// rate, and rows without a start are skipped.
/// </summary>
private static List<SubtitleCue> ReadCuesWithFormat(List<List<string>> rows, ColumnLayout layout, string timeFormat, string documentFps)
{
    FrameSettings settings = default;
    settings.timeFormat = timeFormat;
    settings.documentFps = documentFps;
    List<SubtitleCue> cues = new List<SubtitleCue>();
    // Reading starts at DataRow, clamped at zero, and runs to the last row. SourceRow keeps the
    // row index for each cue.
    for (int rowIndex = Math.Max(0, layout.DataRow); rowIndex < rows.Count; rowIndex++)
    {
        List<string> row = rows[rowIndex];
        double? start = ParseTimecode(GetCell(row, layout.StartColumn), settings.timeFormat, settings.documentFps);
        if (start == null) continue;
        double? end = layout.EndColumn >= 0 ? ParseTimecode(GetCell(row, layout.EndColumn), settings.timeFormat, settings.documentFps) : null;
        string text = layout.TextColumn >= 0 ? CleanText(GetCell(row, layout.TextColumn)) : StringTable.GetString46();
        string speaker = layout.SpeakerColumn >= 0 ? CleanText(GetCell(row, layout.SpeakerColumn)) : StringTable.GetString46();
        // Speakers that IsEmptyValue treats as placeholders are replaced with
        // StringTable.GetString46().
        if (IsEmptyValue(speaker)) speaker = StringTable.GetString46();
        cues.Add(new SubtitleCue
        {
            SourceRow = rowIndex,
            Start = start.Value,
            End = end ?? start.Value,
            ExplicitEnd = end != null && end.Value > start.Value,
            Text = text,
            Speaker = speaker,
            Actor = layout.ActorColumn >= 0 ? CleanText(GetCell(row, layout.ActorColumn)) : StringTable.GetString46(),
            Color = OfficeThemeReader.GetRowColor(row, layout.SpeakerColumn)
        });
    }
    SortCuesAndFillEnds(cues);
    return cues;
}
/// <summary>
/// Cues that have no SourceIndex are numbered by their list position before sorting, so cues with
/// equal starts keep their input order.
/// </summary>
private static void SortCuesAndFillEnds(List<SubtitleCue> cues)
{
    for (int index = 0; index < cues.Count; index++) if (cues[index].SourceIndex < 0) cues[index].SourceIndex = index;
    cues.Sort((left, right) => { int order = left.Start.CompareTo(right.Start); return order != 0 ? order : left.SourceIndex.CompareTo(right.SourceIndex); });
    for (int index = 0; index < cues.Count; index++) if (cues[index].End <= cues[index].Start)
    {
        // Cues whose end is not after their start get a new end. It is the next cue's start, but
        // at least 0.25 s after their own: a start of 10 with the next cue at 10.1 ends at 10.25.
        // The last cue lasts 5 seconds.
        cues[index].End = index + 1 < cues.Count ? Math.Max(cues[index].Start + 0.25, cues[index + 1].Start) : cues[index].Start + 5;
        cues[index].ExplicitEnd = false;
    }
}
/// <summary>
/// Columns are scored over up to 80 rows from dataRow, skipping the time columns. Each non-time
/// cell adds its length, capped at 80, so long prose outscores short labels.
/// </summary>
private static int FindTextColumn(List<List<string>> rows, int dataRow, int preferredColumn, int startColumn, int endColumn)
{
    // preferredColumn is not read. Columns are scanned from 0, and ties keep the lower index.
    int columnCount = rows.Skip(dataRow).Take(80).Select(r => r.Count).DefaultIfEmpty(0).Max();
    int bestColumn = -1, bestScore = -1;
    for (int column = 0; column < columnCount; column++)
    {
        if (column == startColumn || column == endColumn) continue;
        int score = 0;
        for (int row = dataRow; row < Math.Min(rows.Count, dataRow + 80); row++)
        {
            string value = CleanText(GetCell(rows[row], column));
            if (value.Length > 0 && ParseTime(value, false) == null) score += Math.Min(80, value.Length);
        }
        if (score > bestScore) { bestScore = score; bestColumn = column; }
    }
    return bestColumn;
}
/// <summary>
/// Rows above the first one with a time in the start column count as headers. A name-like header
/// adds 100 and a value-like header takes away 100.
/// </summary>
private static int GuessSpeakerColumn(List<List<string>> rows, int dataRow, int startColumn, int endColumn, int textColumn)
{
    int bestColumn = -1, bestScore = 0, columnCount = rows.Skip(dataRow).Take(80).Select(r => r.Count).DefaultIfEmpty(0).Max();
    for (int column = 0; column < columnCount; column++)
    {
        if (column == startColumn || column == endColumn || column == textColumn) continue;
        int score = 0;
        foreach (List<string> headerRow in rows.Take(80))
        {
            if (ParseTime(GetCell(headerRow, startColumn), false) != null) break;
            if (global::Licensing.TableParser.IsNameHeader(GetCell(headerRow, column))) score += 100;
            if (global::Licensing.TableParser.IsValueHeader(GetCell(headerRow, column))) score -= 100;
        }
        for (int row = dataRow; row < Math.Min(rows.Count, dataRow + 80); row++)
        {
            string value = CleanText(GetCell(rows[row], column));
            // Each data cell that is non-empty, not a placeholder, not a time and at most 48
            // characters adds one point, which favors short labels such as names.
            if (value.Length > 0 && !IsEmptyValue(value) && ParseTime(value, false) == null && value.Length <= 48) score++;
        }
        if (score > bestScore) { bestScore = score; bestColumn = column; }
    }
    // A best score below 2 means no speaker column.
    return bestScore >= 2 ? bestColumn : -1;
}
private static bool IsEmptyValue(string value) => Regex.IsMatch(CleanText(value), StringTable.Gp());
/// <summary>
/// With a column name given, the header is the last non-blank row before the first timed row, or
/// the row above DataRow when none is found. That header is padded to the widest row so that number
/// and letter references can reach every column.
/// </summary>
private static int FindActorColumn(List<List<string>> rows, ColumnLayout layout, string columnName)
{
    if (!string.IsNullOrWhiteSpace(columnName))
    {
        List<string> headers = rows[Math.Max(0, layout.DataRow - 1)];
        foreach (List<string> row in rows.Take(80))
        {
            if (ParseTime(GetCell(row, layout.StartColumn), false) != null) break;
            if (row.Any(cell => cell.Trim().Length > 0)) headers = row;
        }
        int columnCount = rows.Select(r => r.Count).DefaultIfEmpty(0).Max();
        return FindColumnIndex(Enumerable.Range(0, columnCount).Select(column => column < headers.Count ? headers[column] : StringTable.GetString46()).ToList(), columnName);
    }
    // With no name given, the first header-like row whose value column is neither the speaker
    // column nor the text column decides. Otherwise the result is -1.
    foreach (List<string> row in rows.Take(80))
    {
        if (ParseTime(GetCell(row, layout.StartColumn), false) != null) break;
        int column = global::Licensing.TableParser.FindValueHeaderColumn(row);
        if (column >= 0 && column != layout.SpeakerColumn && column != layout.TextColumn) return column;
    }
    return -1;
}
/// <summary>
/// A name is looked up in three ways: as a 1-based number ("3" gives index 2), as a header text
/// compared case-insensitively after normalizing, or as a column letter. Numbers out of range give
/// -1.
/// </summary>
private static int FindColumnIndex(List<string> header, string name)
{
    name = CleanText(name);
    if (name.Length == 0) return -1;
    if (int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
    {
        if (number <= 0 || number > header.Count) return -1;
        return number - 1;
    }
    for (int column = 0; column < header.Count; column++) if (string.Equals(NormalizeText(header[column]), NormalizeText(name), StringComparison.OrdinalIgnoreCase)) return column;
    if (Regex.IsMatch(name, StringTable.GQ()))
    {
        int letterIndex = 0;
        string letters = name.ToUpperInvariant();
        // Letters are read as base 26 with A = 1, so "AB" is 1 × 26 + 2 = 28, which is index 27
        // when the header has at least 28 columns.
        for (int position = 0; position < letters.Length; position++) letterIndex = letterIndex * 26 + (letters[position] - 'A' + 1);
        if (letterIndex > 0 && letterIndex <= header.Count) return letterIndex - 1;
    }
    return -1;
}
/// <summary>
/// Header cells are checked from left to right and the names in order inside each cell, so the
/// leftmost matching column wins, whichever name matched.
/// </summary>
private static int FindColumnByNames(List<string> header, params string[] names)
{
    for (int column = 0; column < header.Count; column++)
    {
        string cell = NormalizeText(header[column]);
        if (cell.Length == 0) continue;
        foreach (string name in names) if (cell == NormalizeText(name)) return column;
    }
    return -1;
}
/// <summary>
/// Commas become decimal points, and everything from the range separator onward is dropped, so only
/// the first time of a range is read.
/// </summary>
private static double? ParseTime(string value, bool allowSeconds)
{
    string text = CleanText(value).Replace(',', '.');
    if (text.Length == 0) return null;
    int separator = text.IndexOf(StringTable.Ga(), StringComparison.Ordinal); if (separator >= 0) text = text.Substring(0, separator).Trim();
    text = Regex.Replace(text, StringTable.GetString47(), StringTable.GetString46());
    Match match = Regex.Match(text, StringTable.Gq());
    // Three groups plus a fraction: "01", "02", "03" and fraction "5" give 3600 + 120 + 3 plus the
    // fraction from ParseMilliseconds.
    if (match.Success) return int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) * 3600 + int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) * 60 + int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture) + ParseMilliseconds(match.Groups[4].Value) / 1000.0;
    match = Regex.Match(text, StringTable.GR());
    if (match.Success) return int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) * 60 + int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) + ParseMilliseconds(match.Groups[3].Value) / 1000.0;
    // A bare number is accepted only when allowSeconds is set. It must be finite, and negative
    // values are clamped to 0.
    if (allowSeconds && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds) && double.IsFinite(seconds)) return Math.Max(0, seconds);
    return null;
}
/// <summary>
/// The fraction is padded or cut to exactly three characters before being read as milliseconds, so
/// "12345" is read as 123.
/// </summary>
private static int ParseMilliseconds(string digits) { if (string.IsNullOrEmpty(digits)) return 0; while (digits.Length < 3) digits += StringTable.En(); if (digits.Length > 3) digits = digits.Substring(0, 3); return int.Parse(digits, CultureInfo.InvariantCulture); }
/// <summary>
/// Null rows, negative or out-of-range columns and null cells all give StringTable.GetString46(),
/// so callers can pass -1 columns without checking.
/// </summary>
private static string GetCell(List<string> row, int column) => row == null || column < 0 || column >= row.Count ? StringTable.GetString46() : row[column] ?? StringTable.GetString46();
private static string CleanText(string value) => Regex.Replace(value ?? StringTable.GetString46(), StringTable.GetString47(), StringTable.GetString48()).Trim();
private static string NormalizeText(string value) => CleanText(value).Trim().ToLowerInvariant();
/// <summary>
/// The data folder is created first, so the write does not fail on a first run. The file is written
/// as UTF-8 without a byte-order mark.
/// </summary>
private static void SaveCues(List<SubtitleCue> cues, string source, bool flag)
{
    Directory.CreateDirectory(GetDataFolder()); File.WriteAllLines(GetStateFilePath(), BuildLines(cues, source, flag), new UTF8Encoding(false));
}
private static List<string> BuildLines(List<SubtitleCue> cues, string source, bool flag)
{
    // Two header lines come first: the source and the flag, the flag written as either
    // StringTable.GetString299() or StringTable.En().
    var lines = new List<string> { StringTable.Gr() + SanitizeField(source), StringTable.GS() + (flag ? StringTable.GetString299() : StringTable.En()) };
    // Each speaker's color is taken from its earliest cue that has a positive duration. Speakers
    // with only zero-length cues get no entry here.
    Dictionary<string, string> speakerColors = cues.Where(r => r.End > r.Start).OrderBy(r => r.Start).GroupBy(r => r.Speaker).ToDictionary(r => r.Key, r => r.First().Color);
    foreach (KeyValuePair<string, string> entry in speakerColors.Where(r => r.Value != StringTable.GetString46())) lines.Add(StringTable.Gs() + SanitizeField(entry.Key) + StringTable.GT() + entry.Value);
    foreach (SubtitleCue cue in cues)
    {
        // A speaker's shared color wins over the cue's own normalized color. When neither gives a
        // color, PickSpeakerColor supplies one from the speaker.
        string color = speakerColors.TryGetValue(cue.Speaker, out string speakerColor) ? speakerColor : OfficeThemeReader.NormalizeHexColor(cue.Color);
        if (color.Length == 0) color = PickSpeakerColor(cue.Speaker);
    // Each cue becomes one line of seven fields joined by StringTable.GT(): start, end,
    // explicit-end marker, speaker, text, color and actor.
    lines.Add(cue.Start.ToString(StringTable.Gt(), CultureInfo.InvariantCulture) + StringTable.GT() + cue.End.ToString(StringTable.Gt(), CultureInfo.InvariantCulture) + StringTable.GT() + (cue.ExplicitEnd ? StringTable.GetString299() : StringTable.En()) + StringTable.GT() + SanitizeField(cue.Speaker) + StringTable.GT() + SanitizeField(cue.Text) + StringTable.GT() + color + StringTable.GT() + SanitizeField(cue.Actor));
}
    return lines;
}
}
