using System.Collections;
using System.IO.Compression;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using App.Text;
using Licensing;

namespace Subtitles;

internal sealed class ColorPalette : List<string>
{
    public List<string> Colors = new();
}

internal sealed partial class ActorHostContext : ApplicationContext
{
    private struct ConfigContext
    {
        public JsonDocument config;
    }

    private struct FrameSettings
    {
        public string timeFormat;
        public string documentFps;
    }

    private sealed class FrameRateSelector
    {
        public double rate;
        internal bool IsNearRate(double y) => Math.Abs(y - rate) < 0.001;
    }

    private sealed class LayoutDetector
    {
        public ColumnLayout layout;
        internal (List<string>, int, string) PairRowWithLabel(List<string> y, int i) => (y, i, FormatCueLine(y, layout));
        internal bool HasLabelRow((List<string>, int, string) y) => y.Item3.Length > 0;
    }

    private sealed class MappedValueFilter
    {
        public ColumnLayout map;
        internal bool HasMappedValue(List<string> y) => GetMappedValue(y).Length > 0;
        internal string GetMappedValue(List<string> y) => FormatCueLine(y, map);
    }

    private sealed class TableNameFilter
    {
        public string tableName;
        internal bool IsNamedTable(NamedTable y) => y.Name == tableName;
    }

    private sealed class CueRecordFactory
    {
        public SourceDocument session;
        internal CueRecord<int, int, double, double, string, string, string, bool, string, string, bool, bool> CreateCueRecord(SubtitleCue y, int i) =>
            new(i, y.SourceRow, y.Start, y.End, y.Text, y.Speaker, y.Actor, y.ExplicitEnd, session.Fields[i].StartFormat, session.Fields[i].EndFormat, session.Fields[i].End, session.Fields[i].Speaker);
    }

    private sealed class CueRecordConverter
    {
        public SourceDocument edit;
        public NamedTable chosen;
        private List<XmlNode> sheetRows;
        private List<int> timeFlags;
        internal ColumnFormat ToCueFields(SubtitleCue y) => new()
        {
            End = edit.Layout.EndColumn >= 0,
            Speaker = edit.Layout.SpeakerColumn >= 0,
            StartFormat = CellFormat(y.SourceRow, edit.Layout.StartColumn),
            EndFormat = CellFormat(y.SourceRow, edit.Layout.EndColumn)
        };

        // An XLSX time cell allows the digits of its number format (as BuildFileBytes finds the cell), not of its displayed text.
        private string CellFormat(int row, int column)
        {
            string text = NormalizeTimestamp(GetCell(chosen.Rows[row], column));
            string extension = Path.GetExtension(edit.Path).ToLowerInvariant();
            if (column < 0 || extension != StringTable.GetString93() && extension != StringTable.GetString94()) return text;
            if (sheetRows == null)
            {
                using var archive = new ZipArchive(new MemoryStream(edit.Bytes), ZipArchiveMode.Read);
                var sheets = ReadSheetRelations(archive);
                if (sheets.Count == 0) sheets = archive.Entries.Where(DelegateCache.CacheHolder.IsWorksheetEntry).Select(DelegateCache.CacheHolder.MakeNumberedEntryName).ToList();
                var checker = new SharedTextChecker { shared = ReadSharedStrings(archive) };
                sheetRows = LoadXmlEntry(archive.GetEntry(sheets.First(new TableEditMatcher { edit = edit }.MatchesTable).Item2)).SelectNodes(StringTable.GetString696()).Cast<XmlNode>().Where(checker.HasCellText).ToList();
                timeFlags = ReadTimeFormatFlags(archive);
            }
            var cell = sheetRows[row].ChildNodes.Cast<XmlNode>().FirstOrDefault(new ChangeRowMatcher { change = (column, null, null) }.IsChangedCell) as XmlElement;
            string type = cell?.GetAttribute(StringTable.GetString428());
            if (type != StringTable.GetString46() && type != StringTable.GetString698() || !int.TryParse(cell.GetAttribute(StringTable.GetString697()), out int style) || style >= timeFlags.Count || timeFlags[style] < 0) return text;
            return text.Split('.')[0] + (timeFlags[style] > 0 ? StringTable.GetString142() + new string('0', timeFlags[style]) : StringTable.GetString46());
        }
    }

    private sealed class CsvEscaper
    {
        public char delimiter;
        internal string JoinFields(List<string> y) => string.Join(delimiter.ToString(), y.Select(new CsvFieldEscaper { delimiter = delimiter }.EscapeField));
    }

    // Keeps the same rows that LoadAllSheetTables keeps, so a cue's SourceRow points at its row node.
    private sealed class SharedTextChecker
    {
        public List<string> shared;
        internal bool HasCellText(XmlNode y) => y.ChildNodes.Cast<XmlNode>().Where(DelegateCache.CacheHolder.IsSheetCellNode).Any(cell =>
        {
            string type = ((XmlElement)cell).GetAttribute(StringTable.GetString428());
            if (type == StringTable.GetString429()) return GetNodeText(cell).Length > 0;
            string text = cell.ChildNodes.Cast<XmlNode>().FirstOrDefault(DelegateCache.CacheHolder.IsCellValueNode)?.InnerText ?? StringTable.GetString46();
            if (type == StringTable.GetString697() && int.TryParse(text, out int index) && index >= 0 && index < shared.Count) text = shared[index];
            return !string.IsNullOrWhiteSpace(text);
        });
    }

    private sealed class TableEditMatcher
    {
        public SourceDocument edit;
        internal bool MatchesTable(Tuple<string, string> y) => y.Item1 == edit.Table;
    }

    private sealed class ChangeRowMatcher
    {
        public (int, string, double?) change;
        internal bool IsChangedCell(XmlNode y) => y is XmlElement cell && cell.LocalName == StringTable.GetString427() && ColumnLettersToIndex(cell.GetAttribute(StringTable.GetString426())) == change.Item1 + 1;
        internal bool IsLaterCell(XmlNode y) => y is XmlElement cell && cell.LocalName == StringTable.GetString427() && ColumnLettersToIndex(cell.GetAttribute(StringTable.GetString426())) > change.Item1 + 1;
    }

    private sealed class SourceIndexMatcher
    {
        public SubtitleCue expected;
        internal bool MatchesSourceIndex(SubtitleCue y) => y.SourceIndex == expected.SourceIndex;
    }

    private sealed class AllowedCellFilter
    {
        public List<List<string>> rows;
        public HashSet<string> names;
        public int RowIndex;
        public Func<int, bool> NameFilter;
        internal bool IsAllowedCell(int y) => names.Contains(NormalizeText(GetCell(rows[RowIndex], y)));
    }

    private sealed class CueBlockRewriter
    {
        public string FileExtension;
        public Dictionary<int, SubtitleCue> changes;
        public Dictionary<int, SubtitleCue> original;
        public string newline;
        public Func<int, string> FormatIndex;
        internal string FormatLrcLine(int y)
        {
            var cue = changes.TryGetValue(y, out var changed) ? changed : original[y];
            long hundredths = (long)Math.Round(cue.Start * 100, MidpointRounding.AwayFromZero);
            return "[" + (hundredths / 6000).ToString("00") + ":" + (hundredths / 100 % 60).ToString("00") + "." + (hundredths % 100).ToString("00") + "]" + cue.Text.Replace("\r\n", "\n").Replace('\n', ' ');
        }
    }

    private sealed partial class CueIndexCounter
    {
        public int index;
        public CueBlockRewriter Rewriter;
    }

    private sealed partial class BlockEnumerator
    {
        bool IEnumerator.MoveNext()
        {
            if (state == 0) lineEnumerator = EnumerateHostUrls(source).GetEnumerator();
            else if (state != 1) return false;
            state = -3;
            if (lineEnumerator.MoveNext())
            {
                current = lineEnumerator.Current + StringTable.GetString485();
                state = 1;
                return true;
            }
            this.ReleaseEnumerator();
            lineEnumerator = null;
            return false;
        }

        private void ReleaseEnumerator()
        {
            state = -1;
            lineEnumerator?.Dispose();
        }

        string IEnumerator<string>.Current => current;
        void IEnumerator.Reset() => throw new NotSupportedException();
        object IEnumerator.Current => current;
        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            var enumerator = state == -2 && initialThreadId == Environment.CurrentManagedThreadId ? this : new BlockEnumerator(0);
            enumerator.state = 0;
            enumerator.source = Input;
            return enumerator;
        }
        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<string>)this).GetEnumerator();
    }

    private static IEnumerable<string> EnumerateHostUrls(string source) => new HostUrlEnumerator(-2) { sourceText = source };
    private static IEnumerable<string> SplitValues(string source) => new LineSuffixer(-2) { sourceText = source };
    private static IEnumerable<string> EnumerateValues(string source) => new BlockEnumerator(-2) { Input = source };
    private static IEnumerable<string> EnumerateCandidateUrls(string url) => new CandidateUrlEnumerator(-2) { inputText = url };
    private static IEnumerable<(int, string, double?)> EnumerateCueChanges(SourceDocument edit, SubtitleCue cue, int index) => new CueFieldDiffs(-2) { sourceEdit = edit, inputCue = cue, inputIndex = index };
    private static bool IsStaleCopy(KeyValuePair<string, ConversionJob> y) => y.Value.Complete && y.Value.Created < DateTime.UtcNow.AddHours(-1);

    // One SRT/VTT block (its lines up to the blank line); counts cues as ParseFile does.
    private static string RewriteCueBlock(string block, Dictionary<int, SubtitleCue> original, Dictionary<int, SubtitleCue> changes, ref int cueIndex, string newline)
    {
        var lines = block.Replace("\r\n", "\n").Split('\n').ToList();
        bool ending = lines[lines.Count - 1].Length == 0;
        if (ending) lines.RemoveAt(lines.Count - 1);
        int timing = lines.FindIndex(line => line.Contains(StringTable.Ga()));
        if (timing < 0) return block;
        string[] times = lines[timing].Split(new[] { StringTable.Ga() }, StringSplitOptions.None);
        if (ParseTime(times[0], true) == null) return block;
        int i = cueIndex++;
        if (!changes.TryGetValue(i, out var cue)) return block;
        var old = original[i];
        string head = times[0], tail = string.Join(StringTable.Ga(), times.Skip(1));
        if (cue.Start != old.Start) head = head.Replace(NormalizeTimestamp(head), FormatTimestamp(cue.Start, NormalizeTimestamp(head)));
        if (cue.End != old.End) tail = tail.Replace(NormalizeTimestamp(tail), FormatTimestamp(cue.End, NormalizeTimestamp(tail)));
        lines[timing] = head + StringTable.Ga() + tail;
        if (cue.Text != old.Text)
        {
            lines.RemoveRange(timing + 1, lines.Count - timing - 1);
            lines.AddRange(cue.Text.Replace("\r\n", "\n").Split('\n'));
        }
        return string.Join(newline, lines) + (ending ? newline : StringTable.GetString46());
    }

    // One ASS/SSA line: a Format line sets the fields, a Dialogue line is a cue as ParseFile reads it.
    private static string RewriteTimingLine(string line, Dictionary<int, SubtitleCue> original, Dictionary<int, SubtitleCue> changes, ref List<string> fields, ref int index, string newline)
    {
        var format = Regex.Match(line, StringTable.du(), RegexOptions.IgnoreCase);
        if (format.Success) { fields = format.Groups[1].Value.Split(',').Select(NormalizeText).ToList(); return line; }
        var dialogue = Regex.Match(line, StringTable.dV(), RegexOptions.IgnoreCase);
        if (!dialogue.Success || fields.Count == 0) return line;
        string[] values = dialogue.Groups[1].Value.Split(new[] { ',' }, fields.Count);
        int start = fields.IndexOf(StringTable.GetString316()), end = fields.IndexOf(StringTable.dO()), text = fields.IndexOf(StringTable.GetString224()), speaker = fields.FindIndex(r => r == StringTable.GetString226() || r == StringTable.GetString92());
        if (values.Length < fields.Count || start < 0 || ParseTime(values[start], true) == null) return line;
        int i = index++;
        if (!changes.TryGetValue(i, out var cue)) return line;
        var old = original[i];
        if (cue.Start != old.Start) values[start] = FormatTimestamp(cue.Start, values[start].Trim());
        if (cue.End != old.End && end >= 0) values[end] = FormatTimestamp(cue.End, values[end].Trim());
        if (cue.Text != old.Text) values[text >= 0 ? text : values.Length - 1] = cue.Text.Replace("\r\n", "\n").Replace("\n", "\\N");
        if (cue.Speaker != old.Speaker && speaker >= 0) values[speaker] = cue.Speaker;
        var group = dialogue.Groups[1];
        return line.Substring(0, group.Index) + string.Join(",", values) + line.Substring(group.Index + group.Length);
    }
}
