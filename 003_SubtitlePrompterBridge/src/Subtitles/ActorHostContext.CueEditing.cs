/*
 * Serves cue-editing requests that arrive as JSON. One action opens a subtitle or table file as an
 * edit session stored in _cueEditFiles, another discards a session, and a save action applies cue
 * edits, writes the file back with a backup and may reload the subtitle source. ProcessRequest
 * dispatches every action under _cueEditGate. OpenEditFile snapshots the file bytes with their
 * SHA-256 hash and parses cues; ApplyCueEdits validates the edits and builds new bytes through
 * BuildFileBytes or BuildZipBytes. VerifyWrittenCues re-parses those bytes, and
 * ReplaceFileAtomically swaps them in only if the file is unchanged since opening. Failures travel
 * as exceptions that ProcessRequest turns into a failure JSON reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using App.Text;
using Licensing;
namespace Subtitles
{
    internal sealed partial class ActorHostContext : ApplicationContext
    {
        // キュー編集 API。編集セッションを開く/破棄する/保存する。
        private HttpResponse ProcessRequest(string requestJson, bool inlineSettings = false)
        {
            // Holding _cueEditGate serializes every action, so session expiry, eviction, lookup
            // and the check-then-replace of the target file never interleave between two requests.
            lock (_cueEditGate)
            {
                // Any exception below is caught at the end and reported as a false result carrying
                // the exception message, including a missing property from GetProperty or a JSON
                // parse error. The method therefore does not throw for bad input.
                try
                {
                    if (!this.IsLicenseValid())
                    {
                        return CreateLicenseError();
                    }
                    // The request document is disposed when the method returns, so root and any
                    // element read from it must not be kept beyond that.
                    using var request = JsonDocument.Parse(requestJson);
                    var root = request.RootElement;
                    var action = root.GetProperty(StringTable.GetString324()).GetString();
                    // This action returns a fixed reply before any settings are read or validated.
                    if (action == StringTable.GetString737())
                    {
                        return HttpResponse.FromText(StringTable.GetString160());
                    }
                    // Settings come from the file at GetLogFilePath() by default, or from a
                    // request property when inlineSettings is true. The exact text is kept because
                    // a save compares it with the text stored in the session.
                    var settings = !inlineSettings
                        ? ReadFileText(GetLogFilePath())
                        : root.GetProperty(StringTable.GetString738()).GetRawText();
                    var context = new ConfigContext { config = JsonDocument.Parse(settings) };
                    using (context.config)
                    {
                        var format = GetConfigString(StringTable.GetString358(), context.config);
                        // One format value is mapped to another before the allowed-format check
                        // below.
                        if (format == StringTable.GetString739())
                        {
                            format = StringTable.GetString136();
                        }
                        var path = GetConfigString(StringTable.GetString286(), context.config);
                        // Actions with this prefix are routed to HandleExportRequest before the
                        // format and path checks, so those checks do not apply to them.
                        if (action?.StartsWith(StringTable.GetString740(), StringComparison.Ordinal) == true)
                        {
                            return this.HandleExportRequest(root, settings, inlineSettings);
                        }
                        // Opening and saving require one of two formats, a fully qualified path,
                        // and a path that does not match the pattern under a case-insensitive
                        // comparison.
                        if (!new[] { StringTable.GetString212(), StringTable.GetString136() }.Contains(format)
                            || !Path.IsPathFullyQualified(path)
                            || Regex.IsMatch(path, StringTable.GetString741(), RegexOptions.IgnoreCase))
                        {
                            throw new InvalidOperationException(StringTable.GetString742());
                        }
                        if (action == StringTable.GetString612())
                        {
                            var factory = new CueRecordFactory();
                            // Expired keys are copied into an array first, because removing from
                            // the dictionary while enumerating it would throw.
                            foreach (var key in _cueEditFiles.Where(DelegateCache.CacheHolder.IsExpiredSession).Select(DelegateCache.CacheHolder.GetKey).ToArray())
                            {
                                _cueEditFiles.Remove(key);
                            }
                            // 編集セッションは 16 件まで。あふれたら最も古いものを捨てる。
                            if (_cueEditFiles.Count >= 16)
                            {
                                // Only one session is evicted per open: with 16 live sessions
                                // after expiry, the one with the earliest creation time goes, and
                                // the new session brings the count back to 16.
                                _cueEditFiles.Remove(_cueEditFiles.OrderBy(DelegateCache.CacheHolder.GetSessionCreated).First().Key);
                            }
                            // If OpenEditFile throws, for example because the file yields no cues,
                            // nothing is stored and no session id is issued.
                            factory.session = OpenEditFile(path, settings,
                                GetConfigString(StringTable.GetString373(), context.config),
                                GetConfigString(StringTable.GetString374(), context.config),
                                GetConfigString(StringTable.GetString375(), context.config),
                                GetConfigString(StringTable.GetString376(), context.config),
                                GetConfigString(StringTable.GetString377(), context.config));
                            // The session id is a fresh GUID, stored only after the file opened
                            // successfully.
                            var sessionId = Guid.NewGuid().ToString(StringTable.GetString105());
                            _cueEditFiles[sessionId] = factory.session;
                            // The reply holds success, the session id, one record per cue built by
                            // the factory, a constant true, and whether CanAddCues allows adding
                            // cues for this path. The lazy Select runs during serialization, still
                            // inside the lock.
                            return HttpResponse.FromText(JsonSerializer.Serialize(
                                new Quintuple<bool, string, IEnumerable<CueRecord<int, int, double, double, string, string, string, bool, string, string, bool, bool>>, bool, bool>(
                                    true,
                                    sessionId,
                                    factory.session.Cues.Select(factory.CreateCueRecord),
                                    true,
                                    CanAddCues(path))));
                        }
                        // Every remaining action needs a session id still present in
                        // _cueEditFiles. A null id, or one that expired or was evicted, fails
                        // here.
                        var sessionKey = root.GetProperty(StringTable.GetString361()).GetString();
                        if (sessionKey == null || !_cueEditFiles.TryGetValue(sessionKey, out var edit))
                        {
                            throw new InvalidOperationException(StringTable.GetString362());
                        }
                        if (action == StringTable.GetString743())
                        {
                            // Discarding only forgets the session; the file on disk is untouched.
                            _cueEditFiles.Remove(sessionKey);
                            return HttpResponse.FromText(StringTable.GetString160());
                        }
                        if (action != StringTable.GetString744())
                        {
                            throw new InvalidOperationException(StringTable.GetString371());
                        }
                        // A save is refused when the current settings text or path differs from
                        // what the session was opened with, since cue indices and column layout
                        // came from those.
                        if (edit.Settings != settings || edit.Path != path)
                        {
                            throw new InvalidOperationException(StringTable.GetString363());
                        }
                        // Edits are validated and turned into bytes before anything on disk is
                        // touched. A throw here leaves the session in place, so the save can be
                        // tried again.
                        var bytes = ApplyCueEdits(edit, root.GetProperty(StringTable.GetString360()));
                        var backupPath = ReplaceFileAtomically(edit, bytes);
                        // After a successful replace the session is dropped, because its stored
                        // bytes and hash no longer match the file.
                        _cueEditFiles.Remove(sessionKey);
                        var reloadFailed = false;
                        // With inline settings nothing is reloaded and reloadFailed stays false.
                        if (!inlineSettings)
                        {
                            // The settings are copied with one property set to the edited path and
                            // fed to ProcessSubtitleSource. A false boolean in its reply only sets
                            // reloadFailed; the save itself is still reported as succeeded.
                            var values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(settings);
                            values[StringTable.GetString372()] = JsonSerializer.SerializeToElement(path);
                            using var reload = JsonDocument.Parse(this.ProcessSubtitleSource(JsonSerializer.Serialize(values)).BodyText);
                            reloadFailed = !reload.RootElement.GetProperty(StringTable.GetString158()).GetBoolean();
                        }
                        return HttpResponse.FromText(JsonSerializer.Serialize(new ReloadResult<bool, string, bool>(true, backupPath, reloadFailed)));
                    }
                }
                catch (Exception ex)
                {
                    return HttpResponse.FromText(JsonSerializer.Serialize(new ResultInfo<bool, string>(false, ex.Message)));
                }
            }
        }
        /// <summary>
        /// Applies a JSON array of cue edits to clones of the session's cues and returns the new
        /// file bytes. If any item carries the flag tested by HasTrueFlag, the whole array goes to
        /// BuildCueFileBytes instead. Otherwise each item names a cue index that must be in range
        /// and appear only once. Text, start and end are required in each item, and speaker is
        /// optional; without it the cue keeps its current speaker.
        /// </summary>
        private static byte[] ApplyCueEdits(SourceDocument edit, JsonElement edits)
        {
            if (edits.EnumerateArray().Any(DelegateCache.CacheHolder.HasTrueFlag))
            {
                return BuildCueFileBytes(edit, edits);
            }
            // Edits go to clones, so the session's cues keep the original values used for the
            // comparisons below and for a later retry.
            var cues = edit.Cues.Select(CloneSubtitleCue).ToList();
            var changed = new HashSet<int>();
            foreach (var item in edits.EnumerateArray())
            {
                var index = item.GetProperty(StringTable.GetString156()).GetInt32();
                // changed.Add returns false for an index already edited in this request, so
                // duplicates are rejected.
                if (index < 0 || index >= cues.Count || !changed.Add(index))
                {
                    throw new InvalidOperationException(StringTable.GetString393());
                }
                var cue = cues[index];
                cue.Text = item.GetProperty(StringTable.GetString224()).GetString() ?? StringTable.GetString46();
                if (item.TryGetProperty(StringTable.GetString226(), out var speaker))
                {
                    cue.Speaker = speaker.GetString() ?? StringTable.GetString46();
                }
                cue.Start = item.GetProperty(StringTable.GetString316()).GetDouble();
                cue.End = item.GetProperty(StringTable.GetString392()).GetDouble();
                // The start must be finite and at least 0, and the end must be above the start and
                // at most 1e9. Text may hold up to 1,000,000 characters with no NUL. For example,
                // start 2.0 with end 2.0 is rejected because the end must exceed the start.
                if (!double.IsFinite(cue.Start) || !double.IsFinite(cue.End) || cue.Start < 0d || cue.End <= cue.Start || cue.End > 1e+09 || cue.Text.Length > 1000000 || cue.Text.Contains('\0'))
                {
                    throw new InvalidOperationException(StringTable.GetString393());
                }
                var fields = edit.Fields[index];
                // A speaker may hold at most 4096 characters and no CR, LF, tab or NUL.
                if (cue.Speaker.Length > 4096 || cue.Speaker.IndexOfAny(new[] { '\r', '\n', '\t', '\0' }) >= 0)
                {
                    throw new InvalidOperationException(StringTable.GetString393());
                }
                // The session's per-cue field flags decide what may change: a speaker or end that
                // the source cannot store must equal the original value.
                if (!fields.Speaker && cue.Speaker != edit.Cues[index].Speaker)
                {
                    throw new InvalidOperationException(StringTable.GetString420());
                }
                if (!fields.End && cue.End != edit.Cues[index].End)
                {
                    throw new InvalidOperationException(StringTable.GetString745());
                }
                // ValidatePrecision checks only a changed start or end, against the time format
                // recorded for that field, so untouched values never fail on precision.
                if (cue.Start != edit.Cues[index].Start)
                {
                    ValidatePrecision(cue.Start, fields.StartFormat);
                }
                if (cue.End != edit.Cues[index].End)
                {
                    ValidatePrecision(cue.End, fields.EndFormat);
                }
                if (cue.End != edit.Cues[index].End)
                {
                    // ExplicitEnd records that the edit set the end rather than keeping the
                    // original.
                    cue.ExplicitEnd = true;
                }
            }
            // With an empty edit array, changed stays empty, BuildFileBytes returns the original
            // bytes and VerifyWrittenCues skips its check.
            var bytes = BuildFileBytes(edit, cues, changed);
            VerifyWrittenCues(edit, bytes, cues, changed);
            return bytes;
        }
        /// <summary>
        /// Reads the file once, records the SHA-256 hex of those bytes, and parses a temp copy that
        /// keeps the source extension, so parsing sees exactly the hashed bytes. Supported
        /// extensions go through ParseFile and ParseCaptionFile. Other files are read as tables:
        /// one table is picked, columns are detected from the arguments, the actor column may be
        /// overridden from the settings, and cues are read. Empty actors are then filled from an
        /// actor table and per-cue field flags are derived. A file with no cues throws.
        /// VerifyWrittenCues also calls this method.
        /// </summary>
        private static SourceDocument OpenEditFile(string path, string settings, string table, string startColumn, string endColumn, string textColumn, string speakerColumn)
        {
            var converter = new CueRecordConverter();
            converter.edit = new SourceDocument { Path = path, Settings = settings, Bytes = ReadFileBytes(path) };
            converter.edit.Hash = ComputeSha256Hex(converter.edit.Bytes);
            var tempPath = Path.Combine(Path.GetTempPath(), StringTable.GetString746() + Guid.NewGuid().ToString(StringTable.GetString105()) + Path.GetExtension(path));
            try
            {
                File.WriteAllBytes(tempPath, converter.edit.Bytes);
                if (IsSupportedExtension(path))
                {
                    converter.edit.Cues = ParseFile(tempPath);
                    ParseCaptionFile(converter.edit);
                }
                else
                {
                    var tables = ReadWithRetry(tempPath);
                    converter.chosen = PickTable(tables, table);
                    converter.edit.Table = converter.chosen.Name;
                    converter.edit.Layout = DetectColumns(converter.chosen.Rows, startColumn, endColumn, textColumn, speakerColumn);
                    // The actor column is first found with an empty name and replaced when the
                    // settings name one.
                    converter.edit.Layout.ActorColumn = FindActorColumn(converter.chosen.Rows, converter.edit.Layout, StringTable.GetString46());
                    using (var settingsDoc = JsonDocument.Parse(settings))
                    {
                        if (settingsDoc.RootElement.TryGetProperty(StringTable.GetString572(), out var actorColumn))
                        {
                            converter.edit.Layout.ActorColumn = FindActorColumn(converter.chosen.Rows, converter.edit.Layout, actorColumn.GetString() ?? StringTable.GetString46());
                        }
                    }
                    converter.edit.Cues = ReadCues(converter.chosen.Rows, converter.edit.Layout);
                    using (var settingsDoc = JsonDocument.Parse(settings))
                    {
                        var actorTable = settingsDoc.RootElement.TryGetProperty(StringTable.GetString574(), out var tableName) ? tableName.GetString() : StringTable.GetString46();
                        var actors = TableParser.LookupTable(
                            tables.Select(DelegateCache.CacheHolder.ToTrimmedRows),
                            actorTable,
                            converter.edit.Cues.Select(DelegateCache.CacheHolder.GetSpeakerName));
                        foreach (var cue in converter.edit.Cues)
                        {
                            // Only cues whose actor is blank take a value from the lookup, matched
                            // by normalized speaker, so an actor already read from the row is
                            // kept.
                            if (string.IsNullOrWhiteSpace(cue.Actor) && actors.TryGetValue(TableParser.NormalizeText(cue.Speaker), out var actor))
                            {
                                cue.Actor = actor;
                            }
                        }
                    }
                    converter.edit.Fields = converter.edit.Cues.Select(converter.ToCueFields).ToList();
                }
                if (converter.edit.Cues.Count == 0)
                {
                    throw new InvalidOperationException(StringTable.GetString747());
                }
                return converter.edit;
            }
            finally
            {
                // The temp copy is deleted whether parsing succeeded or threw.
                DeleteFileSafely(tempPath);
            }
        }
        // 読み込み後に元ファイルが変わっていなければ、バックアップを残して置き換える。
        private static string ReplaceFileAtomically(SourceDocument edit, byte[] bytes)
        {
            // The temp file sits next to the target, keeping it on the same volume as File.Replace
            // expects. The backup name adds the local time and the first 8 GUID characters so
            // repeated saves do not collide.
            var tempPath = edit.Path + StringTable.GetString387() + Guid.NewGuid().ToString(StringTable.GetString105()) + StringTable.GetString388();
            var backupPath = edit.Path + StringTable.GetString390() + DateTime.Now.ToString(StringTable.GetString748()) + StringTable.GetString182() + Guid.NewGuid().ToString(StringTable.GetString105()).Substring(0, 8);
            try
            {
                File.WriteAllBytes(tempPath, bytes);
                // The target is hashed again just before replacing. If its bytes changed since
                // OpenEditFile, the save throws and the file is left as it is.
                if (ComputeSha256Hex(ReadFileBytes(edit.Path)) != edit.Hash)
                {
                    throw new InvalidOperationException(StringTable.GetString364());
                }
                // File.Replace puts the new bytes at edit.Path and moves the previous file to
                // backupPath, which is returned to the caller.
                File.Replace(tempPath, edit.Path, backupPath);
                return backupPath;
            }
            finally
            {
                // After a successful replace the temp file no longer exists; this delete matters
                // when writing or the hash check failed.
                DeleteFileSafely(tempPath);
            }
        }
        // 書き出したバイト列を読み直し、変更したキューが意図どおりか確かめる。
        private static void VerifyWrittenCues(SourceDocument edit, byte[] bytes, List<SubtitleCue> cues, HashSet<int> changed)
        {
            // Nothing needs checking when no cue changed, since the bytes are then the originals.
            if (changed.Count == 0)
            {
                return;
            }
            var tempPath = Path.Combine(Path.GetTempPath(), StringTable.GetString749() + Guid.NewGuid().ToString(StringTable.GetString105()) + Path.GetExtension(edit.Path));
            try
            {
                File.WriteAllBytes(tempPath, bytes);
                // The new bytes are parsed with the session's settings, table and column layout.
                // Layout columns go through FormatOneBasedNullable, and a null layout passes null
                // for each column.
                var reread = OpenEditFile(tempPath, edit.Settings, edit.Table,
                    FormatOneBasedNullable(edit.Layout?.StartColumn),
                    FormatOneBasedNullable(edit.Layout?.EndColumn),
                    FormatOneBasedNullable(edit.Layout?.TextColumn),
                    FormatOneBasedNullable(edit.Layout?.SpeakerColumn));
                // A different cue count means the write disturbed other rows, so the save is
                // refused.
                if (reread.Cues.Count != cues.Count)
                {
                    throw new InvalidOperationException(StringTable.GetString439());
                }
                foreach (var index in changed)
                {
                    var matcher = new SourceIndexMatcher();
                    matcher.expected = cues[index];
                    // Each changed cue is found in the re-read cues through the matcher's
                    // source-index test, not by list position.
                    var written = reread.Cues.FirstOrDefault(matcher.MatchesSourceIndex);
                    // Text and speaker are compared after CleanText and times within 1e-06. The
                    // end is compared only when the session's field flags mark it as stored.
                    if (written == null
                        || CleanText(written.Text) != CleanText(matcher.expected.Text)
                        || CleanText(written.Speaker) != CleanText(matcher.expected.Speaker)
                        || Math.Abs(written.Start - matcher.expected.Start) > 1e-06
                        || edit.Fields[index].End && Math.Abs(written.End - matcher.expected.End) > 1e-06)
                    {
                        throw new InvalidOperationException(StringTable.GetString439());
                    }
                }
            }
            finally
            {
                DeleteFileSafely(tempPath);
            }
        }
        /// <summary>
        /// Turns the edited cues into file bytes for the session's format, returning the original
        /// bytes unchanged when nothing changed. Three extensions are zip packages handled by
        /// BuildZipBytes. Other files are decoded as text and must decode without substitution.
        /// They are then rewritten cell by cell when a column layout exists, or passed to
        /// RewriteDocument, and encoded back with the detected encoding.
        /// </summary>
        private static byte[] BuildFileBytes(SourceDocument edit, List<SubtitleCue> cues, HashSet<int> changed)
        {
            if (changed.Count == 0)
            {
                return edit.Bytes;
            }
            var extension = Path.GetExtension(edit.Path).ToLowerInvariant();
            if (extension == StringTable.GetString95() || extension == StringTable.GetString93() || extension == StringTable.GetString94())
            {
                return BuildZipBytes(edit, cues, changed, extension);
            }
            // The reader detects a BOM and otherwise assumes UTF-8; CurrentEncoding reflects that
            // detection only after ReadToEnd.
            using var reader = new StreamReader(new MemoryStream(edit.Bytes), Encoding.UTF8, true);
            var text = reader.ReadToEnd();
            var encoding = reader.CurrentEncoding;
            // A strict clone of the detected encoding throws on invalid bytes, so a file that
            // lossy decoding would alter is refused instead of being written back changed.
            var strict = (Encoding)encoding.Clone();
            strict.DecoderFallback = DecoderFallback.ExceptionFallback;
            try
            {
                strict.GetString(edit.Bytes);
            }
            catch (DecoderFallbackException)
            {
                throw new InvalidOperationException(StringTable.GetString750());
            }
            var preamble = encoding.GetPreamble();
            var hasBom = preamble.Length != 0 && edit.Bytes.Take(preamble.Length).SequenceEqual(preamble);
            // The line break used for joining is whichever of two sequences the original text
            // contains, with the first one checked first.
            var newline = text.Contains(StringTable.GetString394()) ? StringTable.GetString394() : StringTable.GetString402();
            if (edit.Layout != null)
            {
                var escaper = new CsvEscaper();
                // One extension uses commas; every other file with a layout uses tabs.
                escaper.delimiter = extension == StringTable.GetString96() ? ',' : '\t';
                var rows = ParseCsvRows(text, escaper.delimiter);
                foreach (var index in changed)
                {
                    foreach (var change in EnumerateCueChanges(edit, cues[index], index))
                    {
                        // SourceRow indexes the parsed rows. A row shorter than the target column
                        // is padded with empty fields so the column index becomes valid.
                        var row = rows[cues[index].SourceRow];
                        while (row.Count <= change.Item1)
                        {
                            row.Add(StringTable.GetString46());
                        }
                        row[change.Item1] = change.Item2;
                    }
                }
                // Rows are joined again through the escaper, and a trailing line break is kept
                // only if the original text ended with one.
                text = string.Join(newline, rows.Select(escaper.JoinFields)) + (text.EndsWith(StringTable.GetString402()) ? newline : StringTable.GetString46());
            }
            else
            {
                text = RewriteDocument(edit, cues, changed, text, extension, newline);
            }
            // The BOM is written back only if the original bytes began with it.
            return (hasBom ? preamble : Array.Empty<byte>()).Concat(encoding.GetBytes(text)).ToArray();
        }
        /// <summary>
        /// Edits cells of a zip-based document entirely in memory. It opens a copy in update mode
        /// and loads the XML entry holding the target table. After changing the cells for each
        /// changed cue, it validates the XML and replaces the entry. One extension addresses a
        /// numbered table in the document. The others find a worksheet entry by table name, falling
        /// back to numbered worksheet entries when ReadSheetRelations finds none.
        /// </summary>
        private static byte[] BuildZipBytes(SourceDocument edit, List<SubtitleCue> cues, HashSet<int> changed, string extension)
        {
            var tableMatcher = new TableEditMatcher();
            tableMatcher.edit = edit;
            using var buffer = new MemoryStream();
            // The bytes go into a growable stream that is rewound, since update mode needs a
            // readable, writable, seekable stream positioned at the start.
            buffer.Write(tableMatcher.edit.Bytes);
            buffer.Position = 0L;
            // leaveOpen keeps buffer usable after the archive is disposed. Disposing the archive
            // is what writes the updated package, so ToArray must run after this block.
            using (var archive = new ZipArchive(buffer, ZipArchiveMode.Update, true))
            {
                string entryName;
                XmlDocument document;
                List<XmlNode> rows;
                if (extension == StringTable.GetString95())
                {
                    entryName = StringTable.GetString151();
                    document = LoadXmlEntry(archive.GetEntry(entryName));
                    var tables = document.GetElementsByTagName(StringTable.GetString422()).Cast<XmlNode>()
                        .Select(DelegateCache.CacheHolder.GetFilteredChildren)
                        .Where(DelegateCache.CacheHolder.HasAnyNodes)
                        .ToList();
                    // The table name, with one substring removed, must be a 1-based number within
                    // the count of non-empty tables. For example, with 3 tables, 3 selects
                    // tables[2] and 4 throws.
                    if (!int.TryParse((tableMatcher.edit.Table ?? StringTable.GetString46()).Replace(StringTable.GetString423(), StringTable.GetString46()), out var tableNumber) || tableNumber < 1 || tableNumber > tables.Count)
                    {
                        throw new InvalidOperationException(StringTable.GetString751());
                    }
                    rows = tables[tableNumber - 1];
                }
                else
                {
                    var sharedChecker = new SharedTextChecker();
                    var sheets = ReadSheetRelations(archive);
                    if (sheets.Count == 0)
                    {
                        sheets = archive.Entries
                            .Where(DelegateCache.CacheHolder.IsWorksheetEntry)
                            .Select(DelegateCache.CacheHolder.MakeNumberedEntryName)
                            .ToList();
                    }
                    // First throws when no sheet matches the session's table.
                    entryName = sheets.First(tableMatcher.MatchesTable).Item2;
                    document = LoadXmlEntry(archive.GetEntry(entryName));
                    sharedChecker.shared = ReadSharedStrings(archive);
                    // SourceRow indexes this filtered list, so the HasCellText filter decides
                    // which rows are counted.
                    rows = document.SelectNodes(StringTable.GetString696()).Cast<XmlNode>().Where(sharedChecker.HasCellText).ToList();
                }
                foreach (var index in changed)
                {
                    var cue = cues[index];
                    var row = rows[cue.SourceRow];
                    foreach (var change in EnumerateCueChanges(tableMatcher.edit, cue, index))
                    {
                        var rowMatcher = new ChangeRowMatcher();
                        rowMatcher.change = change;
                        if (extension == StringTable.GetString95())
                        {
                            // The change's first item is a zero-based index among the row's text
                            // cells; ElementAt throws if the row has fewer.
                            SetMultilineText(row.ChildNodes.Cast<XmlNode>().Where(DelegateCache.CacheHolder.IsTextCell).ElementAt(rowMatcher.change.Item1), rowMatcher.change.Item2);
                        }
                        else
                        {
                            var cell = row.ChildNodes.Cast<XmlNode>().FirstOrDefault(rowMatcher.IsChangedCell) as XmlElement;
                            // A missing cell is created with a column-letter reference joined to
                            // the row's attribute value. It is inserted before the first later
                            // cell, or appended when no later cell exists.
                            if (cell == null)
                            {
                                // 列番号 → 列名 (A, B, ..., Z, AA, ...)。
                                var column = rowMatcher.change.Item1 + 1;
                                var letters = StringTable.GetString46();
                                // Bijective base 26. For example, zero-based index 27 gives column
                                // 28; 28-1=27 yields 'B' and 27/26=1, then 1-1=0 yields 'A', so
                                // the result is "AB".
                                for (; column > 0; column /= 26)
                                {
                                    column--;
                                    letters = (char)('A' + column % 26) + letters;
                                }
                                cell = document.CreateElement(StringTable.GetString427(), row.NamespaceURI);
                                cell.SetAttribute(StringTable.GetString426(), letters + row.Attributes[StringTable.GetString426()].Value);
                                row.InsertBefore(cell, row.ChildNodes.Cast<XmlNode>().FirstOrDefault(rowMatcher.IsLaterCell));
                            }
                            // Cells containing the node matched here are refused rather than
                            // overwritten.
                            if (cell.SelectSingleNode(StringTable.GetString752()) != null)
                            {
                                throw new InvalidOperationException(StringTable.GetString753());
                            }
                            // A change with a numeric third item is written as a number only under
                            // two conditions. The cell's attribute must be empty or one specific
                            // value, and its style index must map to a non-negative time format
                            // flag. A failed parse leaves the index at 0.
                            if (rowMatcher.change.Item3.HasValue)
                            {
                                if (cell.GetAttribute(StringTable.GetString428()) == StringTable.GetString46() || cell.GetAttribute(StringTable.GetString428()) == StringTable.GetString698())
                                {
                                    var timeFlags = ReadTimeFormatFlags(archive);
                                    int.TryParse(cell.GetAttribute(StringTable.GetString697()), out var styleIndex);
                                    // Dividing by 86400 turns seconds into a fraction of a day, so
                                    // 90 becomes about 0.00104. It is formatted with the invariant
                                    // culture into the value child, which is created if absent.
                                    if (styleIndex >= 0 && styleIndex < timeFlags.Count && timeFlags[styleIndex] >= 0)
                                    {
                                        (cell.SelectSingleNode(StringTable.GetString754()) ?? cell.AppendChild(document.CreateElement(StringTable.GetString755(), cell.NamespaceURI))).InnerText =
                                            (rowMatcher.change.Item3.Value / 86400d).ToString(StringTable.GetString756(), CultureInfo.InvariantCulture);
                                        // continue skips the text path once the number has been
                                        // written.
                                        continue;
                                    }
                                }
                            }
                            // The text is first edited in place when the cell already has the
                            // inline type. Otherwise, or when that edit fails, the cell is
                            // converted to inline text.
                            if (cell.GetAttribute(StringTable.GetString428()) != StringTable.GetString429() || !TryApplyTextEdit(cell, rowMatcher.change.Item2))
                            {
                                // For a cell referring by number to an item of sharedEntry, the
                                // item's children are copied into a new inline element and edited
                                // there. This keeps their formatting while leaving the shared item
                                // itself unmodified.
                                if (cell.GetAttribute(StringTable.GetString428()) == StringTable.GetString697())
                                {
                                    var sharedEntry = archive.GetEntry(StringTable.GetString720());
                                    if (sharedEntry != null)
                                    {
                                        if (int.TryParse(cell.SelectSingleNode(StringTable.GetString754())?.InnerText, out var sharedIndex))
                                        {
                                            var items = LoadXmlEntry(sharedEntry).SelectNodes(StringTable.GetString721());
                                            if (sharedIndex >= 0 && sharedIndex < items.Count)
                                            {
                                                var inlineText = document.CreateElement(StringTable.GetString430(), cell.NamespaceURI);
                                                foreach (XmlNode child in items[sharedIndex].ChildNodes)
                                                {
                                                    inlineText.AppendChild(document.ImportNode(child, true));
                                                }
                                                if (TryApplyTextEdit(inlineText, rowMatcher.change.Item2))
                                                {
                                                    foreach (var old in cell.ChildNodes.Cast<XmlNode>().Where(DelegateCache.CacheHolder.IsValueOrInlineStringNode).ToArray())
                                                    {
                                                        cell.RemoveChild(old);
                                                    }
                                                    cell.SetAttribute(StringTable.GetString428(), StringTable.GetString429());
                                                    cell.AppendChild(inlineText);
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Fallback: old value and inline children are removed and replaced
                                // by a plain inline string whose text element carries the
                                // attribute from AddXmlSpaceAttribute.
                                foreach (var old in cell.ChildNodes.Cast<XmlNode>().Where(DelegateCache.CacheHolder.IsValueOrInlineStringElement).ToArray())
                                {
                                    cell.RemoveChild(old);
                                }
                                cell.SetAttribute(StringTable.GetString428(), StringTable.GetString429());
                                var inlineString = document.CreateElement(StringTable.GetString430(), cell.NamespaceURI);
                                var textElement = document.CreateElement(StringTable.GetString428(), cell.NamespaceURI);
                                AddXmlSpaceAttribute(textElement);
                                textElement.InnerText = rowMatcher.change.Item2;
                                inlineString.AppendChild(textElement);
                                cell.AppendChild(inlineString);
                            }
                        }
                    }
                }
                // The edited document is serialized and checked by ValidateXml before the old
                // entry is deleted, so invalid XML aborts before the entry is touched.
                using var output = new MemoryStream();
                document.Save(output);
                var xml = output.ToArray();
                ValidateXml(xml);
                // The entry is deleted and recreated rather than overwritten, so its content is
                // exactly the new bytes.
                archive.GetEntry(entryName).Delete();
                using var entryStream = archive.CreateEntry(entryName).Open();
                entryStream.Write(xml);
            }
            return buffer.ToArray();
        }
        // 外部実体は解決しない。
        private static XmlDocument LoadXmlEntry(ZipArchiveEntry entry)
        {
            // PreserveWhitespace keeps the original spacing, so untouched parts of the entry are
            // saved back as they were read.
            var document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            using var stream = entry.Open();
            document.Load(stream);
            return document;
        }
        private static void AddXmlSpaceAttribute(XmlElement element)
        {
            // SetNamedItem replaces any attribute of the same name already on the element, so
            // calling this twice still leaves a single attribute.
            var attribute = element.OwnerDocument.CreateAttribute(StringTable.GetString431(), StringTable.GetString432(), StringTable.GetString433());
            attribute.Value = StringTable.GetString434();
            element.Attributes.SetNamedItem(attribute);
        }
    }
}
