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
    HttpResponse HandleExportRequest(JsonElement x, string settings, bool silent)
    {
        string action = x.GetProperty(StringTable.GetString324()).GetString();
        if (action == StringTable.GetString356())
        {
            foreach (string k in _cueCopies.Where(IsStaleCopy).Select(p => p.Key).ToArray())
                _cueCopies.Remove(k);
            if (_cueCopies.Count >= 16 || _cueCopies.Values.Any(j => !j.Complete))
                throw new InvalidOperationException(StringTable.GetString357());
            using var doc = JsonDocument.Parse(settings);
            string kind = doc.RootElement.GetProperty(StringTable.GetString358()).GetString();
            string url = doc.RootElement.TryGetProperty(StringTable.GetString286(), out var u)
                ? u.GetString() : StringTable.GetString46();
            bool online = kind != StringTable.GetString211() && kind != StringTable.GetString210() &&
                Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
                (uri.Scheme == StringTable.GetString70() || uri.Scheme == StringTable.GetString359());
            var job = new SaveJob { app = this };
            job.copy = new ConversionJob
            {
                Settings = settings,
                Project = kind == StringTable.GetString211() || kind == StringTable.GetString210(),
                Online = online,
                Language = x.TryGetProperty(StringTable.GetString340(), out var l) &&
                    l.GetString() == StringTable.GetString341()
                    ? StringTable.GetString341() : StringTable.GetString342()
            };
            if (job.copy.Project)
            {
                job.copy.Bytes = EncodeCueTable(x.GetProperty(StringTable.GetString360()));
            }
            else if (!job.copy.Online)
            {
                string fileId = x.GetProperty(StringTable.GetString361()).GetString();
                if (fileId == null || !_cueEditFiles.TryGetValue(fileId, out var file))
                    throw new InvalidOperationException(StringTable.GetString362());
                if (file.Settings != settings)
                    throw new InvalidOperationException(StringTable.GetString363());
                job.copy.Source = file.Path;
                job.copy.SourceHash = file.Hash;
                if (ComputeSha256Hex(ReadFileBytes(job.copy.Source)) != job.copy.SourceHash)
                    throw new InvalidOperationException(StringTable.GetString364());
                job.copy.Bytes = ApplyCueEdits(file, x.GetProperty(StringTable.GetString360()));
            }
            job.original = job.copy.Online ? x.GetProperty(StringTable.GetString365()).Clone() : default;
            job.draft = job.copy.Online ? x.GetProperty(StringTable.GetString360()).Clone() : default;
            string id = Guid.NewGuid().ToString(StringTable.GetString105());
            _cueCopies[id] = job.copy;
            job.automatic = x.TryGetProperty(StringTable.GetString366(), out var a) &&
                a.ValueKind == JsonValueKind.True;
            job.owner = DialogHelper.ForegroundOwner();
            var t = new Thread(job.RunSave) { IsBackground = true, Name = StringTable.GetString367() };
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            return HttpResponse.FromText(JsonSerializer.Serialize(new CopyResult<bool, string>(true, id)));
        }

        string copyId = x.GetProperty(StringTable.GetString368()).GetString();
        if (copyId == null || !_cueCopies.TryGetValue(copyId, out var copy))
            throw new InvalidOperationException(StringTable.GetString362());
        if (copy.Settings != settings)
            throw new InvalidOperationException(StringTable.GetString363());
        if (action == StringTable.GetString369())
        {
            if (!copy.Complete) return HttpResponse.FromText(StringTable.GetString169());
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
        if (action != StringTable.GetString370() || !copy.Complete ||
                string.IsNullOrEmpty(copy.Destination) || copy.Error != null)
            throw new InvalidOperationException(StringTable.GetString371());
        string backup = CommitOutput(copy);
        _cueCopies.Remove(copyId);
        bool failed = false;
        if (!silent)
        {
            try
            {
                using var r = JsonDocument.Parse(ProcessSubtitleSource(BuildDocumentJson(copy)).BodyText);
                failed = !r.RootElement.GetProperty(StringTable.GetString158()).GetBoolean();
            }
            catch { failed = true; }
        }
        return HttpResponse.FromText(JsonSerializer.Serialize(
            new ProjectBackup<bool, string, string, bool, bool, Dictionary<string, JsonElement>>(
                true, copy.Destination, backup, failed, copy.Project,
                copy.Online ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(BuildDocumentJson(copy)) : null)));
    }

    static string BuildDocumentJson(ConversionJob x)
    {
        var d = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(x.DocumentSettings ?? x.Settings);
        d[StringTable.GetString286()] = d[StringTable.GetString124()] = d[StringTable.GetString372()] =
            JsonSerializer.SerializeToElement(x.Destination);
        if (x.Project)
        {
            d[StringTable.GetString358()] = JsonSerializer.SerializeToElement(StringTable.GetString136());
            foreach (string k in new[] { StringTable.GetString373(), StringTable.GetString374(),
                    StringTable.GetString375(), StringTable.GetString376(), StringTable.GetString377() })
                d[k] = JsonSerializer.SerializeToElement(StringTable.GetString46());
        }
        return JsonSerializer.Serialize(d);
    }

    void PromptForDestination(ConversionJob x, IWin32Window h)
    {
        string f = null, hh = null, m = null;
        try
        {
            string e = x.Online ? x.Extension : x.Project ? StringTable.GetString97() : Path.GetExtension(x.Source);
            using var d = new SaveFileDialog
            {
                Title = GetDialogTitle(x),
                DefaultExt = e.TrimStart('.'),
                AddExtension = true,
                Filter = e.TrimStart('.').ToUpperInvariant() + StringTable.GetString378() + e,
                FileName = BuildFileName(x, e),
                InitialDirectory = x.Project || x.Online
                    ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
                    : Path.GetDirectoryName(x.Source),
                OverwritePrompt = true,
                CheckPathExists = true,
                RestoreDirectory = true
            };
            if (d.ShowDialog(h) == DialogResult.OK)
            {
                f = Path.GetFullPath(d.FileName);
                if (!Path.GetExtension(f).Equals(e, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException(StringTable.GetString379());
                if (x.Source != null && f.Equals(Path.GetFullPath(x.Source),
                        StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException(StringTable.GetString380());
                if (File.Exists(f)) hh = ComputeSha256Hex(ReadFileBytes(f));
            }
        }
        catch (Exception y) { m = y.Message; }
        lock (_cueEditGate)
        {
            x.Destination = f;
            x.DestinationHash = hh;
            x.Error = m;
            x.Complete = true;
        }
    }
    static string GetDialogTitle(ConversionJob x) => StringTable.GetString381() +
        (x.Language == StringTable.GetString341() ? StringTable.GetString383() : StringTable.GetString382());

    void PrepareDestination(ConversionJob x)
    {
        string e = x.Online ? x.Extension : x.Project ? StringTable.GetString97() : Path.GetExtension(x.Source);
        string f = x.Project || x.Online ? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                StringTable.GetString384()) : Path.GetDirectoryName(x.Source);
        Directory.CreateDirectory(f);
        string d = x.Project || x.Online ? StringTable.GetString271() : Path.GetFileNameWithoutExtension(x.Source),
         g = x.Language == StringTable.GetString341() ? StringTable.GetString386() : StringTable.GetString385(),
         h = Path.Combine(f, d + g + e);
        int m = 2;
        while (File.Exists(h))
        {
            h = Path.Combine(f, d + g + StringTable.GetString182() + m + e);
            m++;
        }
        lock (_cueEditGate)
        {
            x.Destination = h;
            x.Complete = true;
        }
    }
    static string BuildFileName(ConversionJob x, string e) => (x.Project || x.Online ? StringTable.GetString271() :
        Path.GetFileNameWithoutExtension(x.Source)) + (x.Language == StringTable.GetString341()
        ? StringTable.GetString386() : StringTable.GetString385()) + e;
    static string CommitOutput(ConversionJob x)
    {
        if (x.Source != null && Path.GetFullPath(x.Source)
                .Equals(Path.GetFullPath(x.Destination), StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException(StringTable.GetString380());
        if (x.Source != null && ComputeSha256Hex(ReadFileBytes(x.Source)) != x.SourceHash)
            throw new InvalidOperationException(StringTable.GetString364());
        string h = x.Destination + StringTable.GetString387() + Guid.NewGuid().ToString(StringTable.GetString105()) +
            StringTable.GetString388();
        string b = StringTable.GetString46();
        try
        {
            File.WriteAllBytes(h, x.Bytes);
            if (x.DestinationHash == null)
            {
                File.Move(h, x.Destination);
            }
            else
            {
                if (!File.Exists(x.Destination) || ComputeSha256Hex(ReadFileBytes(x.Destination)) != x.DestinationHash)
                    throw new InvalidOperationException(StringTable.GetString389());
                b = x.Destination + StringTable.GetString390() + Guid.NewGuid().ToString(StringTable.GetString105());
                File.Replace(h, x.Destination, b);
            }
            return b;
        }
        finally
        {
            DeleteFileSafely(h);
        }
    }

    static byte[] EncodeCueTable(JsonElement x)
    {
        var s = new StringBuilder(StringTable.GetString391());
        foreach (var d in x.EnumerateArray())
        {
            double a = d.GetProperty(StringTable.GetString316()).GetDouble(),
             b = d.GetProperty(StringTable.GetString392()).GetDouble();
            string e = d.GetProperty(StringTable.GetString224()).GetString() ?? StringTable.GetString46(),
             g = d.GetProperty(StringTable.GetString226()).GetString() ?? StringTable.GetString46();
            if (!(double.IsFinite(a) && double.IsFinite(b) && a >= 0 && b > a && b <= 1000000000
                    && e.Length <= 1000000 && g.Length <= 4096 && !e.Contains('\0') &&
                        g.IndexOfAny(new[] { '\r', '\n', '\t', '\0' }) < 0))
                throw new InvalidOperationException(StringTable.GetString393());
            s.Append(FormatTimecode(a, '.')).Append('\t').Append(FormatTimecode(b, '.')).Append('\t').Append(
                QuoteField2(e)).Append('\t').Append(QuoteField2(g)).Append(StringTable.GetString394());
        }
        return new UTF8Encoding(true).GetPreamble().Concat(Encoding.UTF8
            .GetBytes(s.ToString())).ToArray();
    }
    static string NormalizeTimestamp(string x, string d = "00:00:00.000")
    {
        var m = Regex.Match((x ?? StringTable.GetString46()).Trim(), StringTable.GetString395());
        return m.Success ? m.Value : d;
    }
    static int CountFractionDigits(string x)
    {
        var m = Regex.Match(x, StringTable.GetString396());
        return m.Success ? m.Groups[1].Length : 0;
    }
    static string FormatTimestamp(double x, string z)
    {
        int n = CountFractionDigits(z);
        long q = (long)Math.Pow(10, n),
         t = (long)Math.Round(x * q, MidpointRounding.AwayFromZero), s = t / q;
        var p = z.Split(':');
        int b = p[0].Split('.', ',')[0].Length;
        string a = p.Length == 3 ? (s / 3600).ToString(StringTable.GetString397() + b) + StringTable.GetString398() +
             (s / 60 % 60).ToString(StringTable.GetString399()) + StringTable.GetString398() +
             (s % 60).ToString(StringTable.GetString399()) :
            p.Length == 2 ? (s / 60).ToString(StringTable.GetString397() + b) + StringTable.GetString398() +
            (s % 60).ToString(StringTable.GetString399()) : s.ToString(CultureInfo.InvariantCulture);
        if (n > 0) a += (z.Contains(',') ? StringTable.GetString400() : StringTable.GetString142()) + (t % q)
            .ToString(StringTable.GetString397() + n);
        return a;
    }
    static void ValidatePrecision(double x, string z)
    {
        if (Math.Abs(x - Math.Round(x, CountFractionDigits(z),
                MidpointRounding.AwayFromZero)) > 0.0000001)
            throw new InvalidOperationException(StringTable.GetString401());
    }

    static void ParseCaptionFile(SourceDocument x)
    {
        var e = Path.GetExtension(x.Path).ToLowerInvariant();
        using var r = new StreamReader(new MemoryStream(x.Bytes), Encoding.UTF8, true);
        string s = r.ReadToEnd().Replace(StringTable.GetString394(), StringTable.GetString402());
        var v = new List<(string, string, bool)>();
        if (e == StringTable.GetString403() || e == StringTable.GetString404())
        {
            var k = new List<string>();
            foreach (string z in s.Split('\n'))
            {
                Match y = Regex.Match(z, StringTable.GetString405(), RegexOptions.IgnoreCase);
                if (y.Success)
                {
                    k = y.Groups[1].Value.Split(',').Select(NormalizeText).ToList();
                    continue;
                }
                Match w = Regex.Match(z, StringTable.GetString406(), RegexOptions.IgnoreCase);
                if (!(w.Success && k.Any())) continue;
                string[] a = w.Groups[1].Value.Split(new[] { ',' }, k.Count);
                int p = k.IndexOf(StringTable.GetString316()), g = k.IndexOf(StringTable.GetString392());
                if (a.Length < k.Count || p < 0 || !ParseTime(a[p], true).HasValue) continue;
                v.Add((a[p], g >= 0 ? a[g] : StringTable.GetString46(), k.Contains(StringTable.GetString92()) ||
                    k.Contains(StringTable.GetString407())));
            }
        }
        else if (new[] { StringTable.GetString213(), StringTable.GetString408(), StringTable.GetString409(),
                     StringTable.GetString410() }.Contains(e))
        {
            foreach (string b in new Regex(StringTable.GetString411()).Split(s))
            {
                foreach (string z in b.Split('\n'))
                {
                    Match m = Regex.Match(z, StringTable.GetString412());
                    if (m.Success)
                    {
                        v.Add((m.Groups[1].Value, m.Groups[2].Value, false));
                        break;
                    }
                }
            }
        }
        foreach (var d in x.Cues)
        {
            var g = new ColumnFormat
            {
                End = d.ExplicitEnd,
                Speaker = e == StringTable.GetString413() || e == StringTable.GetString414() ||
                    e == StringTable.GetString257()
            };
            if (d.SourceIndex >= 0 && d.SourceIndex < v.Count)
            {
                var a = v[d.SourceIndex];
                g.StartFormat = NormalizeTimestamp(a.Item1, StringTable.GetString415());
                g.EndFormat = NormalizeTimestamp(a.Item2, StringTable.GetString415());
                g.Speaker = a.Item3;
            }
            x.Fields.Add(g);
        }
    }

    static string QuoteField(string x) => Regex.Replace(x, StringTable.GetString416(), StringTable.GetString46()) +
        (x.Contains(',') ? StringTable.GetString418() : StringTable.GetString417());
    static bool CanAddCues(string x) => new[] { StringTable.GetString93(), StringTable.GetString94(),
            StringTable.GetString95(), StringTable.GetString96(), StringTable.GetString97(),
            StringTable.GetString213(), StringTable.GetString408() }
        .Contains(Path.GetExtension(x).ToLowerInvariant());
}
