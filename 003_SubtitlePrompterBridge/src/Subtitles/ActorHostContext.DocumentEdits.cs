/*
 * Holds the host's document-editing helpers together with two background polling loops. An edit
 * request reaches RewriteDocument, which picks a rewrite strategy by extension and changes only
 * cues whose SourceIndex appears in the change set. For XML and markup sources, TryApplyTextEdit
 * and ReplaceTextSpan diff old and new text by common prefix and suffix so that untouched
 * characters, nodes and markup stay as they were. WatchFolderLoop and HeartbeatLoop run forever on
 * their own threads, sharing _stateBySource, _activeSource and the host heartbeats with the rest
 * of the class under the _gate lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using System.Xml;
using System.IO.Compression;
using App.Text;

namespace Subtitles
{
    internal sealed partial class ActorHostContext : ApplicationContext
    {
        /// <summary>
        /// Plain mutable record with no logic of its own; Created is stamped in UTC when the
        /// instance is constructed, so any age check against it must use DateTime.UtcNow.
        /// </summary>
        private sealed class ConversionJob
        {
            public string Settings;

            public string Source;

            public string SourceHash;

            public string Destination;

            public string DestinationHash;

            public string Error;

            public string Extension;

            public string DocumentSettings;

            public string Language;

            public byte[] Bytes;

            public bool Complete;

            public bool Project;

            public bool Online;

            public DateTime Created = DateTime.UtcNow;
        }

        /// <summary>
        /// Both format strings start from the same StringTable.dz() default until a caller
        /// overwrites them.
        /// </summary>
        private sealed class ColumnFormat
        {
            public bool End;

            public bool Speaker;

            public string StartFormat = StringTable.dz();

            public string EndFormat = StringTable.dz();
        }

        /// <summary>
        /// RewriteDocument turns Cues into a dictionary keyed by SourceIndex, so each cue here
        /// needs a distinct SourceIndex or that call throws. Fields starts as an empty list rather
        /// than null.
        /// </summary>
        private sealed class SourceDocument
        {
            public string Path;

            public string Settings;

            public string Hash;

            public string Table;

            public byte[] Bytes;

            public List<SubtitleCue> Cues;

            public List<ColumnFormat> Fields = new List<ColumnFormat>();

            public ColumnLayout Layout;

            public DateTime Created = DateTime.UtcNow;
        }

        /// <summary>
        /// Case-insensitive, so the two source keys map to fixed ports 39761 and 39762 whatever
        /// their letter case.
        /// </summary>
        private static readonly Dictionary<string, int> SourcePorts = new(StringComparer.OrdinalIgnoreCase) { { StringTable.Ew(), 39761 }, { StringTable.GetString267(), 39762 } };

        /// <summary>
        /// Walks the whole document once and throws on the first rejected element or attribute;
        /// malformed XML throws XmlException from Read before any namespace check runs.
        /// </summary>
        private static void ValidateXml(byte[] bytes)
        {
            using var memory = new MemoryStream(bytes);
            // With DTDs prohibited and no resolver, any DOCTYPE makes Read throw, and nothing
            // outside the byte array is ever fetched.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using var reader = XmlReader.Create(memory, settings);
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (reader.NamespaceURI == StringTable.Ei() && reader.Prefix != StringTable.Eh())
                {
                    throw new InvalidOperationException(StringTable.Ho());
                }
                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        // Rejects an attribute in the Ei() namespace without the Eh() prefix, and
                        // an attribute in the HP() namespace whose value is Ei() unless it is
                        // named Hp().
                        if ((reader.NamespaceURI == StringTable.Ei() && reader.Prefix != StringTable.Eh()) || (reader.NamespaceURI == StringTable.HP() && reader.Value == StringTable.Ei() && reader.Name != StringTable.Hp()))
                        {
                            throw new InvalidOperationException(StringTable.Ho());
                        }
                    }
                    while (reader.MoveToNextAttribute());
                }
                // Steps back from the last attribute to its element before the next Read.
                reader.MoveToElement();
            }
        }

        /// <summary>
        /// Tries the in-place edit first; the rebuild below runs only when the text has a line
        /// break or the node has no text nodes matched by HC().
        /// </summary>
        private static void SetMultilineText(XmlNode node, string text)
        {
            if (TryApplyTextEdit(node, text))
            {
                return;
            }
            var document = node.OwnerDocument;
            var ns = node.NamespaceURI;
            // Clones are taken before the children are cleared, because the removal loop detaches
            // the originals.
            var ruby = node.SelectSingleNode(StringTable.HQ())?.CloneNode(true);
            // target is read only to pick up the styleId clone; every non-whitespace child,
            // including one appended here, is removed by the loop below.
            var target = node.SelectSingleNode(StringTable.Hq()) ?? node.AppendChild(document.CreateElement(StringTable.HR(), StringTable.Hr(), ns))!;
            var styleId = target.SelectSingleNode(StringTable.HS())?.CloneNode(true);
            // ToArray snapshots the live ChildNodes list so removal does not skip siblings; only
            // XmlWhitespace nodes survive, while XmlSignificantWhitespace is removed.
            foreach (var child in node.ChildNodes.Cast<XmlNode>().Where(child => child is not XmlWhitespace).ToArray())
            {
                node.RemoveChild(child);
            }
            target = document.CreateElement(StringTable.HR(), StringTable.Hr(), ns);
            node.AppendChild(target);
            if (styleId is { })
            {
                target.AppendChild(styleId);
            }
            var p = document.CreateElement(StringTable.HR(), StringTable.EF(), ns);
            target.AppendChild(p);
            if (ruby is { })
            {
                p.AppendChild(ruby);
            }
            // After the dP() to dT() replacement the text is split on '\n', so text with two lines
            // yields span, Hs() element, span inside the new EF() element.
            var lines = text.Replace(StringTable.dP(), StringTable.dT()).Split('\n');
            for (var lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                if (lineIndex > 0)
                {
                    p.AppendChild(document.CreateElement(StringTable.HR(), StringTable.Hs(), ns));
                }
                var span = document.CreateElement(StringTable.HR(), StringTable.EG(), ns);
                AddXmlSpaceAttribute(span);
                span.InnerText = lines[lineIndex];
                p.AppendChild(span);
            }
        }

        /// <summary>
        /// Patches the existing text nodes in place instead of replacing them, so formatting around
        /// unchanged characters is kept. Returns false for multi-line text or when no nodes match,
        /// letting callers fall back; returns true both when the text already matches and after a
        /// patch.
        /// </summary>
        private static bool TryApplyTextEdit(XmlNode node, string text, string path = null)
        {
            if (text.Contains('\n') || text.Contains('\r'))
            {
                return false;
            }
            var nodes = node.SelectNodes(path ?? StringTable.HC())!.Cast<XmlNode>().ToList();
            if (nodes.Count == 0)
            {
                return false;
            }
            var old = string.Concat(nodes.Select(textNode => textNode.InnerText));
            var map = new List<(int Start, int End)>();
            var builder = new System.Text.StringBuilder();
            // Collapses every whitespace run to one space and records, for each kept character,
            // its raw [Start, End) range; leading and trailing runs are dropped without a map
            // entry, so map[i] always describes cleanOld[i].
            for (var position = 0; position < old.Length;)
            {
                var charStart = position++;
                if (char.IsWhiteSpace(old[charStart]))
                {
                    while (position < old.Length && char.IsWhiteSpace(old[position]))
                    {
                        position++;
                    }
                    if (builder.Length == 0 || position == old.Length)
                    {
                        continue;
                    }
                    builder.Append(' ');
                }
                else
                {
                    builder.Append(old[charStart]);
                }
                map.Add((charStart, position));
            }
            var cleanOld = builder.ToString();
            // Comparison is against the collapsed text, so a difference only in raw whitespace
            // counts as no change.
            if (cleanOld == text)
            {
                return true;
            }
            // Worked case: raw "Hi  there" cleans to "Hi there"; new text "Hi where" gives prefix
            // 3 and suffix 4, so map[3] gives start 4 and end 5, replacement "w", and the raw text
            // becomes "Hi  where" with its double space kept.
            var prefix = 0;
            while (prefix < cleanOld.Length && prefix < text.Length && cleanOld[prefix] == text[prefix])
            {
                prefix++;
            }
            var suffix = 0;
            // Suffix is capped at length minus prefix so the two never overlap; "aa" to "aaa"
            // gives prefix 2, suffix 0, and an insertion of "a" at the end.
            while (suffix < cleanOld.Length - prefix && suffix < text.Length - prefix && cleanOld[cleanOld.Length - 1 - suffix] == text[text.Length - 1 - suffix])
            {
                suffix++;
            }
            // A pure append lands after the last mapped character, or at the raw end when the old
            // text was all whitespace.
            var start = prefix < map.Count ? map[prefix].Start : map.Count > 0 ? map[map.Count - 1].End : old.Length;
            // When no cleaned characters are removed, end equals start and the edit is a pure
            // insertion.
            var end = cleanOld.Length - suffix > prefix ? map[cleanOld.Length - suffix - 1].End : start;
            var replacement = text[prefix..^suffix];
            var done = false;
            var offset = 0;
            foreach (var textNode in nodes)
            {
                var nodeText = textNode.InnerText;
                var nextOffset = offset + nodeText.Length;
                // A node is edited when it overlaps [start, end); for an insertion, the node where
                // start falls is chosen, so a boundary offset goes to the later node, and the last
                // node takes a position at the very end.
                if (start < nextOffset && end > offset || start == end && start >= offset && (start < nextOffset || textNode == nodes[^1]))
                {
                    var local = Math.Clamp(start - offset, 0, nodeText.Length);
                    var endLocal = Math.Clamp(end - offset, 0, nodeText.Length);
                    // Only the first matching node receives the replacement; done switches later
                    // overlapping nodes to GetString46() in its place.
                    var changed = nodeText[..local] + (done ? StringTable.GetString46() : replacement) + nodeText[endLocal..];
                    done = true;
                    // Nodes whose text comes out identical are not written back.
                    if (changed != nodeText)
                    {
                        textNode.InnerText = changed;
                        if (textNode is XmlElement element) AddXmlSpaceAttribute(element);
                    }
                }
                offset = nextOffset;
            }
            return true;
        }

        /// <summary>
        /// Works on raw markup: tokens matched by HT() are concatenated, minus those starting with
        /// "&lt;?" or "&lt;!", and must trim to exactly oldText or the call throws. Indexing
        /// matches by character position means each kept match must stand for one character of that
        /// concatenation.
        /// </summary>
        private static string ReplaceTextSpan(string source, string oldText, string newText)
        {
            var matches = System.Text.RegularExpressions.Regex.Matches(source, StringTable.HT()).Cast<Match>()
                .Where(match => !(match.Value.StartsWith("<?", StringComparison.Ordinal) || match.Value.StartsWith("<!", StringComparison.Ordinal)))
                .ToList();
            var pretty = string.Concat(matches.Select(match => match.Value));
            // Counts leading whitespace characters, shifting positions in the trimmed oldText to
            // positions in matches.
            var rootStart = pretty.Length - pretty.TrimStart().Length;
            if (pretty.Trim() != oldText)
            {
                throw new InvalidOperationException(StringTable.GetString363());
            }
            var prefix = 0;
            while (prefix < oldText.Length && prefix < newText.Length && oldText[prefix] == newText[prefix])
            {
                prefix++;
            }
            var suffix = 0;
            while (suffix < oldText.Length - prefix && suffix < newText.Length - prefix && oldText[oldText.Length - 1 - suffix] == newText[newText.Length - 1 - suffix])
            {
                suffix++;
            }
            // Starts at the first differing character's token; if oldText is wholly a prefix of
            // newText, starts after its last token; if oldText is empty, starts at the end of
            // source.
            var replaceStart = prefix < oldText.Length ? matches[rootStart + prefix].Index : oldText.Length > 0 ? matches[rootStart + oldText.Length - 1].Index + matches[rootStart + oldText.Length - 1].Length : source.Length;
            var replaceEnd = oldText.Length - suffix > prefix ? matches[rootStart + oldText.Length - suffix - 1].Index + matches[rootStart + oldText.Length - suffix - 1].Length : replaceStart;
            // The inserted fragment goes through the dP(), dT() and fs() replacements before
            // splicing.
            var newFragment = newText[prefix..^suffix].Replace(StringTable.dP(), StringTable.dT()).Replace(StringTable.dT(), StringTable.fs());
            // Everything outside [replaceStart, replaceEnd), skipped "<?" and "<!" tokens
            // included, is copied unchanged from source.
            return source[..replaceStart] + newFragment + source[replaceEnd..];
        }

        /// <summary>
        /// changedIndices are positions in cues, re-keyed by SourceIndex so each branch can look up
        /// a cue by its order in the source text; duplicate SourceIndex values make either
        /// ToDictionary throw.
        /// </summary>
        private static string RewriteDocument(SourceDocument edit, List<SubtitleCue> cues, HashSet<int> changedIndices, string text, string extension, string newline)
        {
            var changes = changedIndices.ToDictionary(index => cues[index].SourceIndex, index => cues[index]);
            var original = edit.Cues.ToDictionary(cue => cue.SourceIndex);
            if (extension == StringTable.dt() || extension == StringTable.dU())
            {
                var fields = new List<string>();
                var index = 0;
                // fields and index are captured by the lambda, so their values carry from one
                // match to the next through the ref parameters.
                return System.Text.RegularExpressions.Regex.Replace(text, StringTable.Ht(), match => RewriteTimingLine(match.Value, original, changes, ref fields, ref index, newline));
            }
            if (extension == StringTable.dy() || extension == StringTable.dZ() || extension == StringTable.GetString257())
            {
                // PreserveWhitespace keeps untouched whitespace in OuterXml, and the null resolver
                // keeps loading local.
                var document = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
                document.LoadXml(text);
                var index = 0;
                foreach (XmlElement block in document.SelectNodes(StringTable.ft())!)
                {
                    var begin = block.GetAttribute(StringTable.fU());
                    // Only blocks with a parseable time in fU(), or in GetString316() when fU() is
                    // empty, consume an ordinal, and that ordinal is the key for both changes and
                    // original.
                    if (ParseTime(begin.Length > 0 ? begin : block.GetAttribute(StringTable.GetString316()), true).HasValue)
                    {
                        var i = index++;
                        if (changes.TryGetValue(i, out var cue))
                        {
                            if (cue.Start != original[i].Start)
                            {
                                // Writes the new start into whichever of the two start attributes
                                // the block already uses.
                                block.SetAttribute(block.HasAttribute(StringTable.GetString316()) ? StringTable.GetString316() : StringTable.fU(), FormatTimecode(cue.Start, '.'));
                            }
                            if (cue.End != original[i].End)
                            {
                                // A changed end is written to dO(), and fu() and fV() are removed
                                // whenever that happens.
                                block.SetAttribute(StringTable.dO(), FormatTimecode(cue.End, '.'));
                                block.RemoveAttribute(StringTable.fu());
                                block.RemoveAttribute(StringTable.fV());
                            }
                            // Tries an in-place edit over all descendant text nodes; if that
                            // fails, InnerText replaces the block's children with a single text
                            // node.
                            if (cue.Text != original[i].Text && !TryApplyTextEdit(block, cue.Text, ".//text()"))
                            {
                                block.InnerText = cue.Text;
                            }
                            if (cue.Speaker != original[i].Speaker)
                            {
                                // Keeps the speaker in an existing GetString226() or fW()
                                // attribute, creating fv() only when neither is present.
                                block.SetAttribute(block.HasAttribute(StringTable.GetString226()) ? StringTable.GetString226() : block.HasAttribute(StringTable.fW()) ? StringTable.fW() : StringTable.fv(), cue.Speaker);
                            }
                        }
                    }
                }
                return document.OuterXml;
            }

            // The dX() extension takes this branch only when fy() matches some line of the text.
            if (extension == StringTable.fR() || extension == StringTable.fr() || (extension == StringTable.dX() && System.Text.RegularExpressions.Regex.IsMatch(text, StringTable.fy(), System.Text.RegularExpressions.RegexOptions.Multiline)))
            {
                return System.Text.RegularExpressions.Regex.Replace(text, StringTable.Ht(), new CueIndexCounter { Rewriter = new CueBlockRewriter { FileExtension = extension, original = original, changes = changes, newline = newline } }.ReplaceMatch);
            }
            if (extension == StringTable.fQ() || extension == StringTable.fq())
            {
                // Blocks are found with HU() case-insensitively and handed to
                // CueMarkupWriter.EvaluateCue.
                return System.Text.RegularExpressions.Regex.Replace(text, StringTable.HU(), new CueMarkupWriter { context = new CueBlockRewriter { original = original, changes = changes, newline = newline } }.EvaluateCue, RegexOptions.IgnoreCase);
            }
            // Every extension not handled above falls through to Hu() blocks with a running
            // cueIndex.
            var cueIndex = 0;
            return System.Text.RegularExpressions.Regex.Replace(text, StringTable.Hu(), match => RewriteCueBlock(match.Value, original, changes, ref cueIndex, newline));
        }

        /// <summary>
        /// Returns -1 for the HV() name, for an index outside the widest row, and for any column
        /// the layout already uses for start, end, text, speaker or actor.
        /// </summary>
        private static int FindColumnIndex(List<List<string>> rows, ColumnLayout layout, string name)
        {
            if (name == StringTable.HV())
            {
                return -1;
            }
            // Headers are the last non-empty row before layout.DataRow, or an empty list, in which
            // case a blank name finds nothing.
            var headers = rows.Take(layout.DataRow).LastOrDefault(header => header.Count > 0) ?? new();
            var highestColumn = rows.Select(row => row.Count).DefaultIfEmpty(0).Max();
            // A blank name picks the first header whose normalized text is a GenericColumnAliases
            // key; otherwise the name is resolved against one-based labels "1" to the widest row
            // count.
            var index = string.IsNullOrWhiteSpace(name) ? headers.FindIndex(header => BaseBridgeLogic.GenericColumnAliases.ContainsKey(NormalizeWhitespace(header.Trim()))) : FindColumnIndex(Enumerable.Range(0, highestColumn).Select(i => ToOneBased(i)).ToList(), name);
            if (index < 0 || index >= highestColumn || new[] { layout.StartColumn, layout.EndColumn, layout.TextColumn, layout.SpeakerColumn, layout.ActorColumn }.Contains(index))
            {
                return -1;
            }

            return index;
        }

        private static string SerializeCuesToJson(List<List<string>> rows, ColumnLayout layout, List<SubtitleCue> cues, string name)
        {
            var index = FindColumnIndex(rows, layout, name);
            // Keeps cues without a source row and those whose row gives a non-empty FormatCueLine.
            // The JSON speaker comes from the resolved column, not cue.Speaker, and falls back to
            // "" when the column is missing or the row is too short.
            return JsonSerializer.Serialize(cues.Where(cue => cue.SourceRow < 0 || FormatCueLine(rows[cue.SourceRow], layout).Length > 0).Select(cue => new { start = cue.Start, speaker = index >= 0 && cue.SourceRow >= 0 && index < rows[cue.SourceRow].Count ? rows[cue.SourceRow][index] : "", text = cue.Text, style = cue.Color }));
        }

        private static string SerializeFile(string path)
        {
            // Supported extensions produce ok plus parsed cues; any other path goes through
            // ReadWithRetry and BuildSheetsJson.
            return IsSupportedExtension(path) ? JsonSerializer.Serialize(new { ok = true, cues = ParseFile(path).Select(cue => new { start = cue.Start, end = cue.End, speaker = cue.Speaker, text = cue.Text }) }) : BuildSheetsJson(ReadWithRetry(path));
        }

        /// <summary>
        /// Ignores state; the signature fits a timer or thread-pool callback, and Shutdown runs
        /// after a 200 ms pause.
        /// </summary>
        private void RestartAfterDelay(object state)
        {
            Thread.Sleep(200);
            Shutdown();
        }

        internal static string QuoteTsvField(string value)
        {
            // Wraps value in Fd() and replaces each inner Fd() with Hv(); a null value throws.
            return StringTable.Fd() + value.Replace(StringTable.Fd(), StringTable.Hv()) + StringTable.Fd();
        }

        private static string GetItemString(string name, JsonElement item)
        {
            // A missing property or a JSON null yields GetString46(); a non-string value makes
            // GetString throw InvalidOperationException.
            return item.TryGetProperty(name, out var value) ? value.GetString() ?? StringTable.GetString46() : StringTable.GetString46();
        }

        /// <summary>
        /// Invariant culture, so index 0 always gives "1".
        /// </summary>
        internal static string ToOneBased(int index) => (index + 1).ToString(CultureInfo.InvariantCulture);

        internal static string GetJsonString(JsonElement element, string name)
        {
            return element.TryGetProperty(name, out var value) ? value.GetString() ?? StringTable.GetString46() : StringTable.GetString46();
        }

        internal static string NormalizeWhitespace(string value)
        {
            // Null input is treated as GetString46(); the GetString47() pattern is replaced with
            // GetString48() before trimming.
            return Regex.Replace(value ?? StringTable.GetString46(), StringTable.GetString47(), StringTable.GetString48()).Trim();
        }

        /// <summary>
        /// Recurses depth-first: text nodes give their content, each Hs() element gives dT(), and
        /// other nodes give the concatenation of their children.
        /// </summary>
        internal static string ExtractText(INode node)
        {
            if (node.NodeType == NodeType.Text)
            {
                return node.TextContent;
            }
            if (!(node is IElement element && element.LocalName == StringTable.Hs()))
            {
                return string.Concat(node.ChildNodes.Select(ExtractText));
            }
            return StringTable.dT();
        }

        /// <summary>
        /// Reads without taking _gate, although WatchFolderLoop writes this field under the lock.
        /// </summary>
        private string GetActiveSource() => _activeSource;

        /// <summary>
        /// Polls every 220 ms with no exit condition; any exception abandons the rest of that pass.
        /// seen lives only in memory, so every signal file is reprocessed after a restart.
        /// </summary>
        private void WatchFolderLoop()
        {
            var seen = new Dictionary<string, DateTime>();
            while (true)
            {
                try
                {
                    var directory = Path.Combine(GetDataFolder(), StringTable.FK());
                    Directory.CreateDirectory(directory);
                    // State files are reread on every pass; when several are fresh, the last one
                    // enumerated becomes _activeSource.
                    foreach (var statePath in Directory.GetFiles(directory, StringTable.HW()))
                    {
                        var changed = File.GetLastWriteTimeUtc(statePath);
                        var isFresh = DateTime.UtcNow - changed <= TimeSpan.FromSeconds(12);
                        var state = ReadFileText(statePath);
                        if (string.IsNullOrWhiteSpace(state))
                        {
                            continue;
                        }
                        lock (_gate)
                        {
                            // The source comes from GetString286() in the content, with the file
                            // name minus Hw() passed alongside it.
                            var source = NormalizeSource(ExtractMatch(state, StringTable.GetString286()), Path.GetFileNameWithoutExtension(statePath).Replace(StringTable.Hw(), StringTable.GetString46()));
                            // Skips the file for the GetString267() source while a direct
                            // heartbeat is under 2 s old.
                            if (source.Equals(StringTable.GetString267(), StringComparison.OrdinalIgnoreCase) && _directStateHeartbeats.TryGetValue(source, out var heartbeat) && DateTime.UtcNow - heartbeat <= TimeSpan.FromSeconds(2))
                            {
                                continue;
                            }
                            _stateBySource[source] = RecordWaveProperty(source, state);
                            // Only a file written within the last 12 s makes its source active and
                            // touches its host.
                            if (isFresh)
                            {
                                _activeSource = source;
                                TouchHost(source);
                            }
                        }
                    }
                    foreach (var signalPath in Directory.GetFiles(directory, StringTable.HX()))
                    {
                        var changed = File.GetLastWriteTimeUtc(signalPath);
                        // A signal file is handled again only when its last-write time changes.
                        if (seen.TryGetValue(signalPath, out var previous) && changed == previous)
                        {
                            continue;
                        }
                        var action = ReadFileText(signalPath);
                        if (!string.IsNullOrWhiteSpace(action))
                        {
                            _hotkeys.SetBindings(ExtractMatch(action, StringTable.GetString286()), action);
                            // seen is updated only for non-blank content, so an empty signal file
                            // is read again on the next pass.
                            seen[signalPath] = changed;
                        }
                    }
                }
                catch
                {
                }
                Thread.Sleep(220);
            }
        }

        /// <summary>
        /// Checks once per second until _shutdownRequested; the first 30 s after _startedUtc are
        /// skipped, then Shutdown runs outside the lock once PruneHosts leaves no heartbeats.
        /// </summary>
        private void HeartbeatLoop()
        {
            while (!_shutdownRequested)
            {
                Thread.Sleep(1000);
                if (DateTime.UtcNow - _startedUtc < TimeSpan.FromSeconds(30))
                {
                    continue;
                }
                bool hostsAlive;
                lock (_gate)
                {
                    PruneHosts();
                    hostsAlive = _hostHeartbeats.Count > 0;
                }
                if (!hostsAlive)
                {
                    Shutdown();
                }
            }
        }

        internal static string FormatCueLine(List<string> row, ColumnLayout layout)
        {
            // A row whose start cell does not parse yields GetString46() instead of a line.
            var start = ParseTime(GetCell(row, layout.StartColumn), true);
            if (start == null)
            {
                return StringTable.GetString46();
            }
            // Start is formatted with Gt() in invariant culture and joined to the cleaned speaker
            // and text with Hx().
            return start.Value.ToString(StringTable.Gt(), CultureInfo.InvariantCulture) + StringTable.Hx() + CleanText(GetCell(row, layout.SpeakerColumn)) + StringTable.Hx() + CleanText(GetCell(row, layout.TextColumn));
        }

        private static double? ParseTimecode(string value, string timeFormat, string documentFpsText)
        {
            // Only the fc() format counts frames; any other format goes to ParseTime.
            if (timeFormat != StringTable.fc())
            {
                return ParseTime(value, true);
            }
            var match = Regex.Match((value ?? StringTable.GetString46()).Trim(), StringTable.HY());
            var documentFps = double.Parse(documentFpsText, CultureInfo.InvariantCulture);
            // Group 3 must stay below ceil(fps): at 25 fps, groups 1, 2 and 10 give 1*60 + 2 +
            // 10/25 = 62.4 s, a frame of 25 gives null, and 29.97 fps allows frame 29; a
            // non-numeric fps string throws.
            return !match.Success || int.Parse(match.Groups[3].Value) >= Math.Ceiling(documentFps) ? null : double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) * 60 + int.Parse(match.Groups[2].Value) + int.Parse(match.Groups[3].Value) / documentFps;
        }

        private static string GetConfigString(string name, JsonDocument config)
        {
            // Same lookup rule as GetJsonString, applied to the document root.
            return config.RootElement.TryGetProperty(name, out var value) ? value.GetString() ?? StringTable.GetString46() : StringTable.GetString46();
        }

        /// <summary>
        /// Null gives GetString46(), and 4 gives "5".
        /// </summary>
        internal static string FormatOneBasedNullable(int? index) => index == null ? StringTable.GetString46() : (index.Value + 1).ToString(CultureInfo.InvariantCulture);
    }
}
