/*
 * Writes subtitle cue edits back into a source file and checks the result. BuildCueFileBytes
 * applies edits to existing cues through ApplyCueEdits, then appends new cues in the shape the
 * extension calls for: timed text blocks, comma- or tab-delimited rows, or rows inside a zipped
 * spreadsheet's XML. It then reopens the output from a temporary file and compares it with what
 * was added. ReadSharedDocument picks a public-document reader by URL and hands the downloaded
 * file to UpdateDocumentSettings, which keeps the one table where BuildCueDiff can match the
 * original rows to parsed cues and stores the edited bytes, table and columns on the job.
 * FetchPublicSheet downloads a public sheet export under a size and time limit and passes the text
 * to ScrapePages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using App.Text;
using SubtitlePrompter;

namespace Subtitles
{
    internal sealed partial class ActorHostContext : ApplicationContext
    {
        /// <summary>
        /// Returns the edited file bytes. Rows without the new-cue flag go through ApplyCueEdits,
        /// flagged rows are validated and appended, and the result is reparsed before it is
        /// returned. Any rule that fails throws InvalidOperationException, so the caller gets
        /// either verified bytes or an exception.
        /// </summary>
        private static byte[] BuildCueFileBytes(SourceDocument edit, JsonElement draft)
        {
            // Files whose path CanAddCues rejects cannot take new cues, so the method stops before
            // touching any data.
            if (!CanAddCues(edit.Path))
            {
                throw new InvalidOperationException(StringTable.GetString419());
            }

            // New rows are ordered by their id so the consecutive-id check below can run in a
            // single pass.
            List<JsonElement> added = draft.EnumerateArray()
                .Where(value => value.TryGetProperty(StringTable.GetString440(), out JsonElement flag) && flag.ValueKind == JsonValueKind.True)
                .OrderBy(value => value.GetProperty(StringTable.GetString156()).GetInt32()).ToList();
            // Every other row counts as an edit to an existing cue, including a row whose flag is
            // present but not true. Clone detaches each element from the draft's document before
            // the list is serialized.
            List<JsonElement> original = draft.EnumerateArray()
                .Where(value => !value.TryGetProperty(StringTable.GetString440(), out JsonElement flag) || flag.ValueKind != JsonValueKind.True)
                .Select(value => value.Clone()).ToList();
            // Edits to existing cues are applied first; new cues are appended to these bytes
            // afterwards.
            byte[] bytes = ApplyCueEdits(edit, JsonSerializer.SerializeToElement(original));
            List<(double start, double end, string text, string speaker, string identifier)> additions = [];
            foreach (JsonElement item in added)
            {
                // New ids must continue the existing numbering without gaps or repeats. With 10
                // existing cues the sorted new ids must be 10, 11, 12 and so on, because each
                // expected id is the cue count plus the number already accepted.
                if (item.GetProperty(StringTable.GetString156()).GetInt32() != edit.Cues.Count + additions.Count)
                {
                    throw new InvalidOperationException(StringTable.GetString393());
                }
                double start = item.GetProperty(StringTable.GetString316()).GetDouble();
                double end = item.GetProperty(StringTable.GetString392()).GetDouble();
                // A JSON null text falls back to the GetString46 value; the blank check below then
                // decides whether that is acceptable.
                string text = item.GetProperty(StringTable.GetString224()).GetString() ?? StringTable.GetString46();
                string speaker = GetJsonString(item, StringTable.GetString226());
                string identifier = GetJsonString(item, StringTable.GetString407());
                // Rejects non-finite or negative times, an end not after the start or above
                // 1,000,000,000, blank or oversized text, and NUL characters. It also rejects
                // speakers longer than 4096 characters or containing line breaks or tabs;
                // identifiers only exclude NUL and over-length. Every appended row is therefore
                // well-formed before any format-specific code runs.
                if (!double.IsFinite(start) || !double.IsFinite(end) || start < 0 || end <= start || end > 1_000_000_000 || string.IsNullOrWhiteSpace(text) || text.Length > 1_000_000 || text.Contains('\0') ||
                    speaker.Length > 4096 || speaker.IndexOfAny(new[] { '\r', '\n', '\t', '\0' }) >= 0 || identifier.Length > 4096 || identifier.Contains('\0'))
                {
                    throw new InvalidOperationException(StringTable.GetString393());
                }
                additions.Add((start, end, text, speaker, identifier));
            }
            // The lower-cased extension decides how new cues are written; anything other than the
            // four text extensions is handled as a zipped spreadsheet.
            string extension = Path.GetExtension(edit.Path).ToLowerInvariant();
            if (extension == StringTable.GetString213() || extension == StringTable.GetString408())
            {
                // This branch writes no identifier, so a new cue that carries one is refused
                // rather than dropped.
                if (additions.Any(value => value.identifier.Length > 0))
                {
                    throw new InvalidOperationException(StringTable.GetString420());
                }
                string text = Encoding.UTF8.GetString(bytes);
                // Uses the first separator when the existing file contains it and the second
                // otherwise, so appended blocks follow the file's own line endings.
                string line = text.Contains(StringTable.GetString394(), StringComparison.Ordinal) ? StringTable.GetString394() : StringTable.GetString402();
                // Trailing whitespace is cut and two separators are added, leaving exactly one
                // blank line before the first appended block.
                text = text.TrimEnd() + line + line;
                // Numbering continues from the existing count; because of the pre-increment, 5
                // existing cues give the first new block the number 6.
                int number = edit.Cues.Count;
                foreach (var value in additions)
                {
                    if (extension == StringTable.GetString213())
                    {
                        // Only the first text extension gets a number line before each block.
                        text += ++number + line;
                    }
                    // Timecodes use a comma decimal separator for the numbered extension and a dot
                    // for the other. The cue text's breaks are first collapsed to the second
                    // separator and then expanded to the file's separator, so mixed input ends up
                    // uniform. Each block ends with a blank line.
                    text += FormatTimecode(value.start, extension == StringTable.GetString213() ? ',' : '.') + StringTable.GetString421() +
                        FormatTimecode(value.end, extension == StringTable.GetString213() ? ',' : '.') + line +
                        value.text.Replace(StringTable.GetString394(), StringTable.GetString402()).Replace(StringTable.GetString402(), line) + line + line;
                }
                bytes = Encoding.UTF8.GetBytes(text);
            }
            else if (extension == StringTable.GetString96() || extension == StringTable.GetString97())
            {
                // Comma for the first delimited extension, tab for the second.
                char delimiter = extension == StringTable.GetString96() ? ',' : '\t';
                string text = Encoding.UTF8.GetString(bytes);
                string line = text.Contains(StringTable.GetString394(), StringComparison.Ordinal) ? StringTable.GetString394() : StringTable.GetString402();
                foreach (var value in additions)
                {
                    // ColumnSerializer yields (column index, value) pairs for the file's layout;
                    // ToDictionary throws if two pairs share an index.
                    Dictionary<int, string> cells = new ColumnSerializer { edit = edit }.SerializeRow(value).ToDictionary(cell => cell.Item1, cell => cell.Item2);
                    // Trailing CR/LF is removed before each append so no blank lines appear
                    // between rows. Columns from 0 to the highest used index are written, gaps get
                    // the GetString46 value, and every field is escaped for the active delimiter.
                    // For example, cells at indexes 0, 1 and 3 produce four fields with the third
                    // one empty.
                    text = text.TrimEnd('\r', '\n') + line + string.Join(
                        delimiter, Enumerable.Range(0, cells.Keys.Max() + 1).Select(key => new CsvFieldEscaper { delimiter = delimiter }.EscapeField(cells.GetValueOrDefault(key) ?? StringTable.GetString46()))) + line;
                }
                bytes = Encoding.UTF8.GetBytes(text);
            }
            else
            {
                // The archive is opened in update mode over a copy of the edited bytes; leaveOpen
                // is true so the stream can still be read after the archive is disposed.
                using var memory = new MemoryStream();
                memory.Write(bytes);
                memory.Position = 0;
                // Disposing the archive writes the changed entries back into memory, which is why
                // the bytes are read only after this block ends.
                using (var workbook = new ZipArchive(memory, ZipArchiveMode.Update, true))
                {
                    string path;
                    XmlDocument xml;
                    XmlNode table;
                    XmlNode? modelTemplate = null;
                    // In the OpenDocument-style branch, the content entry is loaded and only
                    // tables directly under office:spreadsheet are counted.
                    if (extension == StringTable.GetString95())
                    {
                        path = StringTable.GetString151();
                        xml = LoadXmlEntry(workbook.GetEntry(path));
                        var tables = xml.GetElementsByTagName(StringTable.GetString422()).Cast<XmlNode>().Where(element => element.ParentNode?.Name == "office:spreadsheet").ToList();
                        // The table name, stripped of the GetString423 text, must parse as a
                        // 1-based number; 2 selects tables[1].
                        int index = int.Parse(edit.Table.Replace(StringTable.GetString423(), StringTable.GetString46()), CultureInfo.InvariantCulture) - 1;
                        table = tables[index];
                        // The last existing row serves as the template for new rows, so they keep
                        // its cell structure.
                        modelTemplate = table.ChildNodes.Cast<XmlNode>().Last(node => node.Name == "table:table-row");
                    }
                    else
                    {
                        // In the workbook branch, sheet keys and entry paths come from the
                        // workbook relations. Without any, worksheet entries are numbered in
                        // archive order from 0 and that number becomes the key.
                        var sheets = ReadSheetRelations(workbook);
                        if (sheets.Count == 0)
                        {
                            sheets = workbook.Entries.Where(value => value.FullName.StartsWith("xl/worksheets/sheet", StringComparison.Ordinal) && value.FullName.EndsWith(".xml", StringComparison.Ordinal))
                                .Select((value, index) => Tuple.Create(index.ToString(CultureInfo.InvariantCulture), value.FullName)).ToList();
                        }
                        // First throws if no sheet key matches the edit's table.
                        path = sheets.First(value => value.Item1 == edit.Table).Item2;
                        xml = LoadXmlEntry(workbook.GetEntry(path));
                        table = xml.SelectSingleNode(StringTable.GetString424())!;
                    }
                    // For workbook rows this is the highest r attribute, so new rows go below
                    // every existing one. A sheet without rows starts at 0, which makes the first
                    // new row 1.
                    int maximumRow = table.ChildNodes.Cast<XmlNode>().Where(node => node.Name == "row" || node.Name == "table:table-row")
                        .Select(node => int.Parse((node.Name == "row" ? node.Attributes?["r"]?.Value : node.Attributes?["table:number-rows-repeated"]?.Value) ?? "1", CultureInfo.InvariantCulture)).DefaultIfEmpty(0).Max();
                    foreach (var value in additions)
                    {
                        if (extension == StringTable.GetString95())
                        {
                            // Each new row is a deep copy of the template with every cell cleared
                            // first, so no text from the last row carries over. Values are then
                            // placed by their position among the table-cell children.
                            XmlNode row = modelTemplate!.CloneNode(true);
                            foreach (XmlNode cell in row.ChildNodes.Cast<XmlNode>().Where(node => node.Name == "table:table-cell")) SetMultilineText(cell, StringTable.GetString46());
                            foreach (var cell in new ColumnSerializer { edit = edit }.SerializeRow(value)) SetMultilineText(row.ChildNodes.Cast<XmlNode>().Where(node => node.Name == "table:table-cell").ElementAt(cell.Item1), cell.Item2);
                            table.AppendChild(row);
                        }
                        else
                        {
                            // Workbook rows are built from scratch in the sheet's namespace, each
                            // numbered one past the current maximum.
                            var created = xml.CreateElement(StringTable.GetString425(), table.NamespaceURI);
                            created.SetAttribute(StringTable.GetString426(), (++maximumRow).ToString(CultureInfo.InvariantCulture));
                            // Cells are written in ascending column order.
                            foreach (var cell in new ColumnSerializer { edit = edit }.SerializeRow(value).OrderBy(entry => entry.Item1))
                            {
                                // Converts the 0-based column to letters in bijective base 26.
                                // Index 0 gives A and index 25 gives Z. Index 27 becomes number
                                // 28: 27 % 26 gives B, then 1 - 1 = 0 puts A in front, giving AB.
                                int number = cell.Item1 + 1;
                                string reference = StringTable.GetString46();
                                while (number > 0)
                                {
                                    number--;
                                    reference = (char)('A' + number % 26) + reference;
                                    number /= 26;
                                }
                                var item = xml.CreateElement(StringTable.GetString427(), table.NamespaceURI);
                                item.SetAttribute(StringTable.GetString426(), reference + maximumRow);
                                // Each cell is typed with the GetString429 value and holds its
                                // text in a nested element with a namespaced attribute, so the
                                // value is stored in the sheet XML itself.
                                item.SetAttribute(StringTable.GetString428(), StringTable.GetString429());
                                var texts = xml.CreateElement(StringTable.GetString430(), table.NamespaceURI);
                                var text = xml.CreateElement(StringTable.GetString428(), table.NamespaceURI);
                                var space = xml.CreateAttribute(StringTable.GetString431(), StringTable.GetString432(), StringTable.GetString433());
                                space.Value = StringTable.GetString434();
                                text.Attributes.Append(space);
                                text.InnerText = cell.Item2;
                                texts.AppendChild(text);
                                item.AppendChild(texts);
                                created.AppendChild(item);
                            }
                            table.AppendChild(created);
                            // When the sheet has the dimension node, its range is recomputed after
                            // each appended row.
                            if (xml.SelectSingleNode(StringTable.GetString435()) is XmlElement dimension)
                            {
                                // Finds the widest column used by any cell. Leading letters are
                                // read as base 26 with A = 1, so AB3 gives 1 * 26 + 2 = 28; with
                                // no cells the result is 1.
                                int last = table.ChildNodes.Cast<XmlNode>().Where(node => node.Name == "row").SelectMany(node => node.ChildNodes.Cast<XmlNode>()).Where(node => node.Name == "c")
                                    .Select(node => node.Attributes?["r"]?.Value ?? "").Select(reference => { int index = 0; foreach (char c in reference.TakeWhile(char.IsLetter)) index = index * 26 + char.ToUpperInvariant(c) - 64; return index; }).DefaultIfEmpty(1).Max();
                                string letters = StringTable.GetString46();
                                // Turns that 1-based column number back into letters, so 28
                                // becomes AB.
                                while (last > 0)
                                {
                                    last--;
                                    letters = (char)('A' + last % 26) + letters;
                                    last /= 26;
                                }
                                // The range ends at the widest column and the newest row number.
                                dimension.SetAttribute(StringTable.GetString436(), StringTable.GetString437() + letters + maximumRow);
                            }
                        }
                    }
                    // The edited XML is serialized and validated before the old entry is deleted;
                    // if ValidateXml throws, the method exits without returning any bytes.
                    using (var updated = new MemoryStream())
                    {
                        xml.Save(updated);
                        ValidateXml(updated.ToArray());
                        // The entry is removed and recreated under the same path because its whole
                        // content is replaced.
                        workbook.GetEntry(path)!.Delete();
                        using var stream = workbook.CreateEntry(path).Open();
                        stream.Write(updated.ToArray());
                    }
                }
                bytes = memory.ToArray();
            }
            // The temporary name keeps the source extension so OpenEditFile sees the same file
            // type, and a GUID makes the name unique.
            string temporary = Path.Combine(Path.GetTempPath(), StringTable.GetString438() + Guid.NewGuid().ToString(StringTable.GetString105()) + extension);
            try
            {
                File.WriteAllBytes(temporary, bytes);

                // Read the edited bytes before declaring success.
                SourceDocument saved = OpenEditFile(temporary, edit.Settings, edit.Table,
                    edit.Layout is null ? StringTable.GetString46() : ToOneBased(edit.Layout.StartColumn),
                    edit.Layout is null ? StringTable.GetString46() : ToOneBased(edit.Layout.EndColumn),
                    edit.Layout is null ? StringTable.GetString46() : ToOneBased(edit.Layout.TextColumn),
                    edit.Layout is null ? StringTable.GetString46() : ToOneBased(edit.Layout.SpeakerColumn));
                // The reopened file must hold exactly the old cues plus the additions.
                if (saved.Cues.Count != edit.Cues.Count + additions.Count)
                {
                    throw new InvalidOperationException(StringTable.GetString439());
                }
                // New cues are expected at consecutive source indexes just past the highest
                // existing one; if existing indexes go up to 41, the first addition must be found
                // at 42.
                int first = edit.Cues.Max(cue => cue.SourceIndex) + 1;
                for (int index = 0; index < additions.Count; index++)
                {
                    var expected = additions[index];
                    var actual = saved.Cues.FirstOrDefault(cue => cue.SourceIndex == first + index);
                    // Start must match within 0.000001, and the cleaned text and cleaned speaker
                    // must be equal. The end is compared only when there is no column layout or
                    // the layout has a non-negative end column.
                    if (actual is null || Math.Abs(actual.Start - expected.start) > 0.000001 || CleanText(actual.Text) != CleanText(expected.text) || CleanText(actual.Speaker) != CleanText(expected.speaker) ||
                        (edit.Layout is null || edit.Layout.EndColumn >= 0) && Math.Abs(actual.End - expected.end) > 0.000001)
                    {
                        throw new InvalidOperationException(StringTable.GetString439());
                    }
                }
            }
            finally
            {
                // The temporary copy is removed whether verification passed or threw.
                DeleteFileSafely(temporary);
            }

            return bytes;
        }
        /// <summary>
        /// Chooses the public-document reader from the URL in the job settings and lets it call
        /// UpdateDocumentSettings with the downloaded file's path. An optional HttpClient is passed
        /// through to the reader.
        /// </summary>
        private static void ReadSharedDocument(ConversionJob edit, JsonElement original, JsonElement draft, HttpClient? http = null)
        {
            // Wraps UpdateDocumentSettings to fit the readers' value-returning callback; the true
            // result carries no information.
            bool ApplyEdit(string path)
            {
                UpdateDocumentSettings(edit, path, original, draft);
                return true;
            }

            using (var settings = JsonDocument.Parse(edit.Settings))
            {
                string? requested = settings.RootElement.GetProperty(StringTable.GetString286()).GetString();
                // The Yandex and MailRu checks run in that order; any other URL goes to
                // GooglePublicDocument.
                if (YandexPublicDocument.IsPublicUrl(requested))
                {
                    YandexPublicDocument.Read<bool>(requested, ApplyEdit, http);
                    return;
                }
                if (MailRuPublicDocument.IsPublicUrl(requested))
                {
                    MailRuPublicDocument.Read<bool>(requested, ApplyEdit, http);
                    return;
                }
                GooglePublicDocument.Read<bool>(requested, ApplyEdit, http);
            }
        }
        /// <summary>
        /// Finds which table of the downloaded file the original rows came from, applies the draft
        /// to it, and records the result on the job. Tables whose name starts with Header: are
        /// tried first, and every table is tried only if there are none. A table qualifies when
        /// OpenEditFile parses it with the configured columns and BuildCueDiff accepts the rows.
        /// The same error is thrown when no table qualifies and when more than one does, so an
        /// ambiguous match is never guessed.
        /// </summary>
        private static void UpdateDocumentSettings(ConversionJob edit, string path, JsonElement original, JsonElement draft)
        {
            using var configuration = JsonDocument.Parse(edit.Settings);
            List<NamedTable> tables = ReadWithRetry(path);
            var candidates = tables.Where(value => value.Name.StartsWith("Header:", StringComparison.Ordinal)).ToList();
            SourceDocument? selected = null;
            JsonElement selectedSettings = default;
            foreach (var choice in candidates.Count > 0 ? candidates : tables)
            {
                SourceDocument candidate;
                JsonElement candidateSettings;
                try
                {
                    candidate = OpenEditFile(path, edit.Settings, choice.Name,
                        GetJsonString(configuration.RootElement, StringTable.GetString374()), GetJsonString(configuration.RootElement, StringTable.GetString375()),
                        GetJsonString(configuration.RootElement, StringTable.GetString376()), GetJsonString(configuration.RootElement, StringTable.GetString377()));
                    candidateSettings = BuildCueDiff(candidate, original, draft);
                }
                catch (InvalidOperationException)
                {
                    // A table that fails to parse or to match is skipped.
                    continue;
                }
                if (selected is not null)
                {
                    // A second qualifying table makes the source ambiguous.
                    throw new InvalidOperationException(StringTable.GetString363());
                }
                selected = candidate;
                selectedSettings = candidateSettings;
            }
            if (selected is null)
            {
                throw new InvalidOperationException(StringTable.GetString363());
            }
            // The diff goes through ApplyCueEdits against the selected table, and the downloaded
            // file's lower-cased extension is stored with the bytes.
            edit.Bytes = ApplyCueEdits(selected, selectedSettings);
            edit.Extension = Path.GetExtension(path).ToLowerInvariant();
            // Settings are copied into a dictionary so single keys can be overwritten while all
            // other keys are kept.
            var saved = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(edit.Settings)!;
            saved[StringTable.GetString358()] = JsonSerializer.SerializeToElement(StringTable.GetString136());
            // The table that matched is recorded and replaces whatever table the settings named
            // before.
            saved[StringTable.GetString373()] = JsonSerializer.SerializeToElement(selected.Table);
            foreach (var column in new[] { (StringTable.GetString374(), selected.Layout.StartColumn), (StringTable.GetString375(), selected.Layout.EndColumn),
                (StringTable.GetString376(), selected.Layout.TextColumn), (StringTable.GetString377(), selected.Layout.SpeakerColumn) })
            {
                // Layout columns are 0-based here but saved 1-based as text, so column 0 is stored
                // as "1".
                saved[column.Item1] = JsonSerializer.SerializeToElement((column.Item2 + 1).ToString(CultureInfo.InvariantCulture));
            }
            // Only DocumentSettings receives the new JSON; edit.Settings is left unchanged.
            edit.DocumentSettings = JsonSerializer.Serialize(saved);
        }
        /// <summary>
        /// Turns the original and edited row arrays into a list of changes addressed by cue
        /// position. The original array must have one row per parsed cue and the edited array at
        /// least as many. Original rows are tied to cues by start and end, and edited rows to
        /// original rows by id. Every cue must be referenced exactly once, or
        /// InvalidOperationException is thrown.
        /// </summary>
        private static JsonElement BuildCueDiff(SourceDocument edit, JsonElement original, JsonElement updated)
        {
            if (original.ValueKind != JsonValueKind.Array || updated.ValueKind != JsonValueKind.Array ||
                original.GetArrayLength() != edit.Cues.Count || updated.GetArrayLength() < edit.Cues.Count)
            {
                throw new InvalidOperationException(StringTable.GetString363());
            }

            var originalRows = new Dictionary<int, (int cueIndex, JsonElement row)>();
            var seen = new HashSet<int>();
            foreach (var value in original.EnumerateArray())
            {
                double start = value.GetProperty(StringTable.GetString316()).GetDouble();
                double end = value.GetProperty(StringTable.GetString392()).GetDouble();
                // Candidate cues are those whose start and end both lie within 0.000001 of the
                // row's times.
                var matches = edit.Cues.Select((item, index) => (item, index)).Where(pair => Math.Abs(pair.item.Start - start) <= 0.000001 && Math.Abs(pair.item.End - end) <= 0.000001).ToList();
                // Find stops at the first candidate not yet claimed, and seen.Add claims it in the
                // same step. Two original rows both at 1.0 to 2.0 therefore take cue 0 and cue 1
                // in turn.
                var match = matches.Find(pair => seen.Add(pair.index));
                // If every candidate is already claimed, a single candidate without an explicit
                // end may still be reused by this row.
                if (match.item is null && matches.Count == 1 && !matches[0].item.ExplicitEnd)
                {
                    match = matches[0];
                }
                // Fails when no cue matches or when two original rows share an id.
                if (match.item is null || !originalRows.TryAdd(value.GetProperty(StringTable.GetString156()).GetInt32(), (match.index, value)))
                {
                    throw new InvalidOperationException(StringTable.GetString363());
                }
                // Marks a reused cue as well; for a fresh claim this adds nothing.
                seen.Add(match.index);
            }

            var rows = new List<object>();
            // seen is reused in the second pass to track which cues the edited rows reference.
            seen.Clear();
            int added = 0;
            var newRows = new HashSet<int>();
            foreach (JsonElement value in updated.EnumerateArray())
            {
                int index = value.GetProperty(StringTable.GetString156()).GetInt32();
                // Ids not found among the original rows are accepted only as rows flagged new, and
                // each such id only once.
                if (!originalRows.TryGetValue(index, out (int cueIndex, JsonElement row) match))
                {
                    if (!value.TryGetProperty(StringTable.GetString440(), out JsonElement markedNew) || markedNew.ValueKind != JsonValueKind.True || !newRows.Add(index))
                    {
                        throw new InvalidOperationException(StringTable.GetString393());
                    }
                    // New rows get ids that continue from the cue count in order of appearance,
                    // whatever id the draft gave them. With 8 cues, the first two new rows become
                    // 8 and 9. Their times, text, speaker and identifier are copied as given.
                    rows.Add(new
                    {
                        id = edit.Cues.Count + added++,
                        added = true,
                        start = value.GetProperty(StringTable.GetString316()).GetDouble(),
                        end = value.GetProperty(StringTable.GetString392()).GetDouble(),
                        text = GetJsonString(value, StringTable.GetString224()),
                        speaker = GetJsonString(value, StringTable.GetString226()),
                        identifier = GetJsonString(value, StringTable.GetString407())
                    });
                    continue;
                }
                // An existing cue referenced twice is rejected.
                if (!seen.Add(match.cueIndex))
                {
                    throw new InvalidOperationException(StringTable.GetString393());
                }
                JsonElement originalRow = match.row;
                var cue = edit.Cues[match.cueIndex];
                double updatedStart = value.GetProperty(StringTable.GetString316()).GetDouble();
                double updatedEnd = value.GetProperty(StringTable.GetString392()).GetDouble();
                string text = GetJsonString(value, StringTable.GetString224());
                string speaker = GetJsonString(value, StringTable.GetString226());
                // Rows whose text, speaker, start and end all equal the original row are left out
                // of the result.
                if (text == GetJsonString(originalRow, StringTable.GetString224()) && speaker == GetJsonString(originalRow, StringTable.GetString226()) &&
                    updatedStart == originalRow.GetProperty(StringTable.GetString316()).GetDouble() && updatedEnd == originalRow.GetProperty(StringTable.GetString392()).GetDouble())
                {
                    continue;
                }
                // For each field, the parsed cue's own value is kept when the field is unchanged
                // and the edited value is used otherwise. A row with only new text keeps the cue's
                // Start and End as parsed, not as sent in the row.
                rows.Add(new
                {
                    id = match.cueIndex,
                    start = updatedStart == originalRow.GetProperty(StringTable.GetString316()).GetDouble() ? cue.Start : updatedStart,
                    end = updatedEnd == originalRow.GetProperty(StringTable.GetString392()).GetDouble() ? cue.End : updatedEnd,
                    text = text == GetJsonString(originalRow, StringTable.GetString224()) ? cue.Text : text,
                    speaker = speaker == GetJsonString(originalRow, StringTable.GetString226()) ? cue.Speaker : speaker
                });
            }
            // Every parsed cue must appear among the edited rows, so no row can be dropped.
            if (seen.Count != edit.Cues.Count)
            {
                throw new InvalidOperationException(StringTable.GetString393());
            }
            // Serialized with the anonymous types' property names: id, added, start, end, text,
            // speaker and identifier.
            return JsonSerializer.SerializeToElement(rows);
        }
        /// <summary>
        /// Downloads an export of a public sheet and returns the tables ScrapePages finds in it for
        /// the chosen gid. The URL must be absolute with the expected scheme and host, the default
        /// port and no user info; otherwise it is refused before any request is made.
        /// </summary>
        private static List<NamedTable> FetchPublicSheet(string documentUrl)
        {
            if (!Uri.TryCreate(documentUrl, UriKind.Absolute, out Uri? uri) || uri.Scheme != StringTable.GetString70() || uri.Host != StringTable.GetString133() ||
                !uri.IsDefaultPort || uri.UserInfo.Length != 0)
            {
                throw new InvalidOperationException(StringTable.GetString134());
            }

            // The path must match the document pattern. Its first and second groups go into the
            // export address, and whether the first group matched picks between two export path
            // forms.
            Match path = Regex.Match(uri.AbsolutePath, StringTable.GetString441());
            if (!path.Success)
            {
                throw new InvalidOperationException(StringTable.GetString134());
            }
            // The gid is searched for in both the query and the fragment; if absent, the
            // GetString443 default is used.
            string gid = Regex.Match(uri.Query + uri.Fragment, StringTable.GetString442()).Groups[1].Value;
            if (gid.Length == 0)
            {
                gid = StringTable.GetString443();
            }
            string export = StringTable.GetString444() + path.Groups[1].Value + path.Groups[2].Value + (path.Groups[1].Success ? StringTable.GetString446() : StringTable.GetString445()) + StringTable.GetString447() + gid + StringTable.GetString448();
            // Redirects are not followed, so a redirect response fails EnsureSuccessStatusCode
            // instead of being fetched from elsewhere. Gzip and deflate bodies are decompressed.
            using var handler = new HttpClientHandler { AllowAutoRedirect = false, AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate };
            using var http = new HttpClient(handler);
            // One 15-second token covers both the header request and every body read.
            using var source = new CancellationTokenSource(TimeSpan.FromSeconds(15));
            using var response = http.GetAsync(export, HttpCompletionOption.ResponseHeadersRead, source.Token).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
            const long limit = 16L * 1024 * 1024;
            if (response.Content.Headers.ContentLength > limit) // response hard 16 MB ceiling
            {
                throw new InvalidDataException(StringTable.GetString149());
            }
            // The declared length can be absent, so the limit is enforced again while copying. A
            // chunk that would take the total past 16,777,216 bytes throws before it is written.
            using var stream = response.Content.ReadAsStream();
            using var copy = new MemoryStream();
            byte[] buffer = new byte[81920];
            int read;
            while ((read = stream.ReadAsync(buffer, source.Token).AsTask().GetAwaiter().GetResult()) > 0)
            {
                if (copy.Length + read > limit)
                {
                    throw new InvalidDataException(StringTable.GetString149());
                }
                copy.Write(buffer, 0, read);
            }
            // The body is decoded as UTF-8 and scraped with the same gid used in the export
            // address.
            return ScrapePages(Encoding.UTF8.GetString(copy.ToArray()), gid);
        }
    }
}
