/*
 * Handles a JSON-driven export of cue data in three steps. One action builds a conversion job and
 * starts a background STA thread. A second action polls that job until a destination is known. A
 * third action writes the job's bytes to that destination. Jobs are kept in _cueCopies under a
 * generated id. Their destination, hash, error and completion fields are published under
 * _cueEditGate by PromptForDestination or PrepareDestination, and CommitOutput later re-checks
 * file hashes before writing. The remaining helpers encode cues as a tab-separated table, format
 * and check timestamps, and read per-cue timing formats from caption files.
 */
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using App.Text;
using Licensing;

namespace Subtitles;

internal sealed partial class ActorHostContext : ApplicationContext
{
    /// <summary>
    /// Dispatches on the request's action property. Every call after the first must pass the same
    /// settings string the job was created with. When silent is true, the post-commit reprocessing
    /// step is skipped.
    /// </summary>
    HttpResponse HandleExportRequest(JsonElement root, string settings, bool silent)
    {
        string action = root.GetProperty(StringTable.GetString324()).GetString();
        if (action == StringTable.GetString356())
        {
            // Stale jobs are evicted before the capacity check. ToArray snapshots the keys first,
            // because removing entries from a dictionary while enumerating it would throw.
            foreach (string k in _cueCopies.Where(IsStaleCopy).Select(p => p.Key).ToArray())
                _cueCopies.Remove(k);
            // At most 16 jobs are held at once. A new job is also refused while any existing job
            // has not yet completed.
            if (_cueCopies.Count >= 16 || _cueCopies.Values.Any(j => !j.Complete))
                throw new InvalidOperationException(StringTable.GetString357());
            using var doc = JsonDocument.Parse(settings);
            string kind = doc.RootElement.GetProperty(StringTable.GetString358()).GetString();
            string url = doc.RootElement.TryGetProperty(StringTable.GetString286(), out var u)
                ? u.GetString() : StringTable.GetString46();
            // Online is true only when kind is neither of the two project kinds and url parses as
            // an absolute URI with one of two schemes. A missing url property uses the fallback
            // string instead.
            bool online = kind != StringTable.GetString211() && kind != StringTable.GetString210() &&
                Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
                (uri.Scheme == StringTable.GetString70() || uri.Scheme == StringTable.GetString359());
            var job = new SaveJob { app = this };
            job.copy = new ConversionJob
            {
                Settings = settings,
                Project = kind == StringTable.GetString211() || kind == StringTable.GetString210(),
                Online = online,
                Language = root.TryGetProperty(StringTable.GetString340(), out var l) &&
                    l.GetString() == StringTable.GetString341()
                    ? StringTable.GetString341() : StringTable.GetString342()
            };
            // Bytes come from one of three places. Project jobs encode the posted cue table
            // directly. Local jobs apply the posted edits to a registered file. Online jobs get no
            // bytes here and keep JSON clones instead.
            if (job.copy.Project)
            {
                job.copy.Bytes = EncodeCueTable(root.GetProperty(StringTable.GetString360()));
            }
            else if (!job.copy.Online)
            {
                string fileId = root.GetProperty(StringTable.GetString361()).GetString();
                // The file id must name a registered edit file whose settings string matches this
                // request exactly.
                if (fileId == null || !_cueEditFiles.TryGetValue(fileId, out var file))
                    throw new InvalidOperationException(StringTable.GetString362());
                if (file.Settings != settings)
                    throw new InvalidOperationException(StringTable.GetString363());
                job.copy.Source = file.Path;
                job.copy.SourceHash = file.Hash;
                // The source is re-hashed so the edits are applied only if the file on disk still
                // matches the hash recorded when it was registered.
                if (ComputeSha256Hex(ReadFileBytes(job.copy.Source)) != job.copy.SourceHash)
                    throw new InvalidOperationException(StringTable.GetString364());
                job.copy.Bytes = ApplyCueEdits(file, root.GetProperty(StringTable.GetString360()));
            }
            // Clone detaches the element from the request's JsonDocument, so the value stays valid
            // after that document is disposed.
            job.original = job.copy.Online ? root.GetProperty(StringTable.GetString365()).Clone() : default;
            job.draft = job.copy.Online ? root.GetProperty(StringTable.GetString360()).Clone() : default;
            string id = Guid.NewGuid().ToString(StringTable.GetString105());
            // The job is registered under its id before the thread starts, so a poll that arrives
            // immediately can find it.
            _cueCopies[id] = job.copy;
            job.automatic = root.TryGetProperty(StringTable.GetString366(), out var a) &&
                a.ValueKind == JsonValueKind.True;
            job.owner = DialogHelper.ForegroundOwner();
            var t = new Thread(job.RunSave) { IsBackground = true, Name = StringTable.GetString367() };
            // The thread uses a single-threaded apartment, which WinForms dialogs such as the
            // SaveFileDialog in PromptForDestination need.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            // The response returns true plus the new id, which the client sends back on the poll
            // and commit actions.
            return HttpResponse.FromText(JsonSerializer.Serialize(new CopyResult<bool, string>(true, id)));
        }

        string copyId = root.GetProperty(StringTable.GetString368()).GetString();
        if (copyId == null || !_cueCopies.TryGetValue(copyId, out var copy))
            throw new InvalidOperationException(StringTable.GetString362());
        if (copy.Settings != settings)
            throw new InvalidOperationException(StringTable.GetString363());
        if (action == StringTable.GetString369())
        {
            // A job that is not yet complete returns a fixed text response, so the client keeps
            // polling.
            if (!copy.Complete) return HttpResponse.FromText(StringTable.GetString169());
            // An error removes the job and rethrows its message. An empty destination means no
            // file was chosen, so that job is dropped and reported as cancelled. Otherwise the job
            // stays registered for the commit action.
            if (copy.Error != null)
            {
                _cueCopies.Remove(copyId);
                throw new InvalidOperationException(copy.Error);
            }
            bool cancelled = string.IsNullOrEmpty(copy.Destination);
            if (cancelled) _cueCopies.Remove(copyId);
            return HttpResponse.FromText(JsonSerializer.Serialize(
                new PendingOperation<bool, bool, bool>(true, false, cancelled)));
        }
        // Any other action value, or a job that is incomplete, has no destination, or has an
        // error, is rejected here.
        if (action != StringTable.GetString370() || !copy.Complete ||
                string.IsNullOrEmpty(copy.Destination) || copy.Error != null)
            throw new InvalidOperationException(StringTable.GetString371());
        // The job is removed only after CommitOutput returns. If the write throws, the job stays
        // registered.
        string backup = CommitOutput(copy);
        _cueCopies.Remove(copyId);
        bool failed = false;
        // Unless silent, the written output is run back through ProcessSubtitleSource with
        // settings pointing at the destination. Any exception, or a false result flag, sets failed
        // but does not undo the write.
        if (!silent)
        {
            try
            {
                using var r = JsonDocument.Parse(ProcessSubtitleSource(BuildDocumentJson(copy)).BodyText);
                failed = !r.RootElement.GetProperty(StringTable.GetString158()).GetBoolean();
            }
            catch { failed = true; }
        }
        // The response carries the destination, the backup path from CommitOutput, the failed flag
        // and the project flag. For online jobs it also includes the rebuilt settings as a
        // dictionary.
        return HttpResponse.FromText(JsonSerializer.Serialize(
            new ProjectBackup<bool, string, string, bool, bool, Dictionary<string, JsonElement>>(
                true, copy.Destination, backup, failed, copy.Project,
                copy.Online ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(BuildDocumentJson(copy)) : null)));
    }

    /// <summary>
    /// Starts from DocumentSettings when set, otherwise from Settings, and points three keys at the
    /// destination. For project jobs it also overwrites kind and resets five keys to the fallback
    /// string. Parsing throws if the settings are not a JSON object.
    /// </summary>
    static string BuildDocumentJson(ConversionJob x)
    {
        var values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(x.DocumentSettings ?? x.Settings);
        values[StringTable.GetString286()] = values[StringTable.GetString124()] = values[StringTable.GetString372()] =
            JsonSerializer.SerializeToElement(x.Destination);
        if (x.Project)
        {
            values[StringTable.GetString358()] = JsonSerializer.SerializeToElement(StringTable.GetString136());
            foreach (string k in new[] { StringTable.GetString373(), StringTable.GetString374(),
                    StringTable.GetString375(), StringTable.GetString376(), StringTable.GetString377() })
                values[k] = JsonSerializer.SerializeToElement(StringTable.GetString46());
        }
        return JsonSerializer.Serialize(values);
    }

    /// <summary>
    /// Shows a save dialog on the calling thread and validates the chosen path. All outcomes are
    /// stored under the lock, with Complete set last, so a poll that sees Complete also sees
    /// destination, hash and error.
    /// </summary>
    void PromptForDestination(ConversionJob x, IWin32Window owner)
    {
        string destination = null, destinationHash = null, error = null;
        try
        {
            // The extension is the job's own for online jobs, a fixed one for project jobs, and
            // otherwise the source file's extension, so local edits are saved in their original
            // format.
            string extension = x.Online ? x.Extension : x.Project ? StringTable.GetString97() : Path.GetExtension(x.Source);
            using var dialog = new SaveFileDialog
            {
                Title = GetDialogTitle(x),
                DefaultExt = extension.TrimStart('.'),
                AddExtension = true,
                Filter = extension.TrimStart('.').ToUpperInvariant() + StringTable.GetString378() + extension,
                FileName = BuildFileName(x, extension),
                InitialDirectory = x.Project || x.Online
                    ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
                    : Path.GetDirectoryName(x.Source),
                OverwritePrompt = true,
                CheckPathExists = true,
                RestoreDirectory = true
            };
            if (dialog.ShowDialog(owner) == DialogResult.OK)
            {
                destination = Path.GetFullPath(dialog.FileName);
                // AddExtension does not stop the user typing a different extension, so a mismatch
                // is rejected here.
                if (!Path.GetExtension(destination).Equals(extension, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException(StringTable.GetString379());
                // Paths are compared after full-path normalization and without regard to case, so
                // the source file cannot be chosen as the output.
                if (x.Source != null && destination.Equals(Path.GetFullPath(x.Source),
                        StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException(StringTable.GetString380());
                // The existing file's hash is recorded so that CommitOutput can refuse to
                // overwrite it if it changes. A null hash means no file existed when the path was
                // chosen.
                if (File.Exists(destination)) destinationHash = ComputeSha256Hex(ReadFileBytes(destination));
            }
        }
        catch (Exception ex) { error = ex.Message; }
        // A cancelled dialog leaves destination null with no error. Any exception is turned into
        // its message.
        lock (_cueEditGate)
        {
            x.Destination = destination;
            x.DestinationHash = destinationHash;
            x.Error = error;
            x.Complete = true;
        }
    }
    static string GetDialogTitle(ConversionJob x) => StringTable.GetString381() +
        (x.Language == StringTable.GetString341() ? StringTable.GetString383() : StringTable.GetString382());

    /// <summary>
    /// Chooses a destination without a dialog. If the base name is taken, a separator and a counter
    /// starting at 2 are inserted until a free path is found. For example, with name and name 2
    /// both present, the result uses 3. DestinationHash is not set here, so CommitOutput takes the
    /// move path for it.
    /// </summary>
    void PrepareDestination(ConversionJob x)
    {
        string extension = x.Online ? x.Extension : x.Project ? StringTable.GetString97() : Path.GetExtension(x.Source);
        string folder = x.Project || x.Online ? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                StringTable.GetString384()) : Path.GetDirectoryName(x.Source);
        // CreateDirectory has no effect when the folder already exists.
        Directory.CreateDirectory(folder);
        string name = x.Project || x.Online ? StringTable.GetString271() : Path.GetFileNameWithoutExtension(x.Source),
         suffix = x.Language == StringTable.GetString341() ? StringTable.GetString386() : StringTable.GetString385(),
         path = Path.Combine(folder, name + suffix + extension);
        int number = 2;
        while (File.Exists(path))
        {
            path = Path.Combine(folder, name + suffix + StringTable.GetString182() + number + extension);
            number++;
        }
        lock (_cueEditGate)
        {
            x.Destination = path;
            x.Complete = true;
        }
    }
    /// <summary>
    /// Builds the same base name plus language suffix that PrepareDestination uses, without the
    /// counter.
    /// </summary>
    static string BuildFileName(ConversionJob x, string extension) => (x.Project || x.Online ? StringTable.GetString271() :
        Path.GetFileNameWithoutExtension(x.Source)) + (x.Language == StringTable.GetString341()
        ? StringTable.GetString386() : StringTable.GetString385()) + extension;
    /// <summary>
    /// Time can pass between choosing a destination and committing, so the source identity and the
    /// source hash are checked again here.
    /// </summary>
    static string CommitOutput(ConversionJob x)
    {
        if (x.Source != null && Path.GetFullPath(x.Source)
                .Equals(Path.GetFullPath(x.Destination), StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException(StringTable.GetString380());
        if (x.Source != null && ComputeSha256Hex(ReadFileBytes(x.Source)) != x.SourceHash)
            throw new InvalidOperationException(StringTable.GetString364());
        // The temporary file sits next to the destination, so the later move or replace stays
        // within one folder.
        string tempPath = x.Destination + StringTable.GetString387() + Guid.NewGuid().ToString(StringTable.GetString105()) +
            StringTable.GetString388();
        string backupPath = StringTable.GetString46();
        try
        {
            File.WriteAllBytes(tempPath, x.Bytes);
            // With no recorded hash, File.Move without overwrite throws if a file has appeared at
            // the destination since it was chosen.
            if (x.DestinationHash == null)
            {
                File.Move(tempPath, x.Destination);
            }
            else
            {
                // An existing destination must still exist and match the hash taken when it was
                // chosen. Otherwise the write is refused rather than overwriting content that
                // changed.
                if (!File.Exists(x.Destination) || ComputeSha256Hex(ReadFileBytes(x.Destination)) != x.DestinationHash)
                    throw new InvalidOperationException(StringTable.GetString389());
                backupPath = x.Destination + StringTable.GetString390() + Guid.NewGuid().ToString(StringTable.GetString105());
                // File.Replace puts the new bytes in place and keeps the previous content at
                // backupPath, which is returned to the caller.
                File.Replace(tempPath, x.Destination, backupPath);
            }
            return backupPath;
        }
        finally
        {
            // The delete is attempted in every case. After a successful move or replace, no file
            // remains under the temporary name.
            DeleteFileSafely(tempPath);
        }
    }

    /// <summary>
    /// Writes a header, then one line per cue containing the start timecode, end timecode, quoted
    /// text and quoted speaker, separated by tabs. The bytes are prefixed with the UTF-8 byte order
    /// mark.
    /// </summary>
    static byte[] EncodeCueTable(JsonElement cues)
    {
        var builder = new StringBuilder(StringTable.GetString391());
        foreach (var row in cues.EnumerateArray())
        {
            double start = row.GetProperty(StringTable.GetString316()).GetDouble(),
             end = row.GetProperty(StringTable.GetString392()).GetDouble();
            string text = row.GetProperty(StringTable.GetString224()).GetString() ?? StringTable.GetString46(),
             speaker = row.GetProperty(StringTable.GetString226()).GetString() ?? StringTable.GetString46();
            // Each row must satisfy 0 <= start < end <= 1e9 with both values finite. Text is
            // limited to 1,000,000 characters with no NUL, and speaker to 4096 characters with no
            // CR, LF, tab or NUL. For example, start 2.0 with end 2.0 fails end > start. One bad
            // row rejects the whole table.
            if (!(double.IsFinite(start) && double.IsFinite(end) && start >= 0 && end > start && end <= 1000000000
                    && text.Length <= 1000000 && speaker.Length <= 4096 && !text.Contains('\0') &&
                        speaker.IndexOfAny(new[] { '\r', '\n', '\t', '\0' }) < 0))
                throw new InvalidOperationException(StringTable.GetString393());
            builder.Append(FormatTimecode(start, '.')).Append('\t').Append(FormatTimecode(end, '.')).Append('\t').Append(
                QuoteTsvField(text)).Append('\t').Append(QuoteTsvField(speaker)).Append(StringTable.GetString394());
        }
        return new UTF8Encoding(true).GetPreamble().Concat(Encoding.UTF8
            .GetBytes(builder.ToString())).ToArray();
    }
    static string NormalizeTimestamp(string x, string fallback = "00:00:00.000")
    {
        // Null input becomes the fallback string before trimming. The first regex match is
        // returned, or the fallback when nothing matches.
        var m = Regex.Match((x ?? StringTable.GetString46()).Trim(), StringTable.GetString395());
        return m.Success ? m.Value : fallback;
    }
    static int CountFractionDigits(string x)
    {
        // Returns the length of the first capture group, or 0 when the pattern does not match.
        var m = Regex.Match(x, StringTable.GetString396());
        return m.Success ? m.Groups[1].Length : 0;
    }
    /// <summary>
    /// Rounds once on the scaled total, so carries propagate. With three fraction digits, 59.9996
    /// gives scaled 60000, which is 60 seconds with fraction 000, not 59 seconds with 1000. The
    /// leading field is formatted using the width of the format's first part. A comma in the format
    /// selects one of two fraction separators.
    /// </summary>
    static string FormatTimestamp(double time, string format)
    {
        int digits = CountFractionDigits(format);
        long scale = (long)Math.Pow(10, digits),
         scaled = (long)Math.Round(time * scale, MidpointRounding.AwayFromZero), seconds = scaled / scale;
        var parts = format.Split(':');
        int width = parts[0].Split('.', ',')[0].Length;
        string result = parts.Length == 3 ? (seconds / 3600).ToString(StringTable.GetString397() + width) + StringTable.GetString398() +
             (seconds / 60 % 60).ToString(StringTable.GetString399()) + StringTable.GetString398() +
             (seconds % 60).ToString(StringTable.GetString399()) :
            parts.Length == 2 ? (seconds / 60).ToString(StringTable.GetString397() + width) + StringTable.GetString398() +
            (seconds % 60).ToString(StringTable.GetString399()) : seconds.ToString(CultureInfo.InvariantCulture);
        if (digits > 0) result += (format.Contains(',') ? StringTable.GetString400() : StringTable.GetString142()) + (scaled % scale)
            .ToString(StringTable.GetString397() + digits);
        return result;
    }
    static void ValidatePrecision(double time, string format)
    {
        // Throws when time carries more precision than the format's fraction digits can hold,
        // within a 1e-7 tolerance. With three digits, 1.2345 differs from its rounding by about
        // 0.0005 and is rejected, while 1.234 passes.
        if (Math.Abs(time - Math.Round(time, CountFractionDigits(format),
                MidpointRounding.AwayFromZero)) > 0.0000001)
            throw new InvalidOperationException(StringTable.GetString401());
    }

    /// <summary>
    /// Decodes the bytes with BOM detection and normalizes line endings. It then collects a start,
    /// end and flag per timed entry in file order, and adds one ColumnFormat per cue in x.Cues
    /// order.
    /// </summary>
    static void ParseCaptionFile(SourceDocument x)
    {
        var extension = Path.GetExtension(x.Path).ToLowerInvariant();
        using var reader = new StreamReader(new MemoryStream(x.Bytes), Encoding.UTF8, true);
        string text = reader.ReadToEnd().Replace(StringTable.GetString394(), StringTable.GetString402());
        var timings = new List<(string, string, bool)>();
        if (extension == StringTable.GetString403() || extension == StringTable.GetString404())
        {
            var fields = new List<string>();
            foreach (string line in text.Split('\n'))
            {
                Match format = Regex.Match(line, StringTable.GetString405(), RegexOptions.IgnoreCase);
                // A line matching the first pattern replaces the field-name list used by every
                // later row.
                if (format.Success)
                {
                    fields = format.Groups[1].Value.Split(',').Select(NormalizeText).ToList();
                    continue;
                }
                Match dialogue = Regex.Match(line, StringTable.GetString406(), RegexOptions.IgnoreCase);
                if (!(dialogue.Success && fields.Any())) continue;
                // Splitting into at most fields.Count parts keeps commas inside the last field.
                string[] values = dialogue.Groups[1].Value.Split(new[] { ',' }, fields.Count);
                int start = fields.IndexOf(StringTable.GetString316()), end = fields.IndexOf(StringTable.GetString392());
                // Rows are skipped when they have too few values, no start field, or a start that
                // ParseTime rejects. Skipped rows shift the indexes of later timings.
                if (values.Length < fields.Count || start < 0 || !ParseTime(values[start], true).HasValue) continue;
                timings.Add((values[start], end >= 0 ? values[end] : StringTable.GetString46(), fields.Contains(StringTable.GetString92()) ||
                    fields.Contains(StringTable.GetString407())));
            }
        }
        else if (new[] { StringTable.GetString213(), StringTable.GetString408(), StringTable.GetString409(),
                     StringTable.GetString410() }.Contains(extension))
        {
            // Only the first matching line in each block is used, and the break then moves on to
            // the next block.
            foreach (string block in new Regex(StringTable.GetString411()).Split(text))
            {
                foreach (string line in block.Split('\n'))
                {
                    Match match = Regex.Match(line, StringTable.GetString412());
                    if (match.Success)
                    {
                        timings.Add((match.Groups[1].Value, match.Groups[2].Value, false));
                        break;
                    }
                }
            }
        }
        foreach (var cue in x.Cues)
        {
            var field = new ColumnFormat
            {
                End = cue.ExplicitEnd,
                Speaker = extension == StringTable.GetString413() || extension == StringTable.GetString414() ||
                    extension == StringTable.GetString257()
            };
            // A cue whose SourceIndex lies outside the collected timings keeps the extension-based
            // Speaker default and leaves both formats unset.
            if (cue.SourceIndex >= 0 && cue.SourceIndex < timings.Count)
            {
                var timing = timings[cue.SourceIndex];
                field.StartFormat = NormalizeTimestamp(timing.Item1, StringTable.GetString415());
                field.EndFormat = NormalizeTimestamp(timing.Item2, StringTable.GetString415());
                field.Speaker = timing.Item3;
            }
            x.Fields.Add(field);
        }
    }

    /// <summary>
    /// Removes every match of a pattern from the value, then appends one of two fixed strings,
    /// chosen by whether the original value contains a comma.
    /// </summary>
    static string QuoteField(string x) => Regex.Replace(x, StringTable.GetString416(), StringTable.GetString46()) +
        (x.Contains(',') ? StringTable.GetString418() : StringTable.GetString417());
    /// <summary>
    /// Path.GetExtension includes the leading dot. After lowercasing, the result is true only for
    /// the seven listed extensions.
    /// </summary>
    static bool CanAddCues(string x) => new[] { StringTable.GetString93(), StringTable.GetString94(),
            StringTable.GetString95(), StringTable.GetString96(), StringTable.GetString97(),
            StringTable.GetString213(), StringTable.GetString408() }
        .Contains(Path.GetExtension(x).ToLowerInvariant());
}
