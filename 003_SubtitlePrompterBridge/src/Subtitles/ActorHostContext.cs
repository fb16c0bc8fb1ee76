using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AngleSharp;
using AngleSharp.Css;
using AngleSharp.Css.Parser;
using AngleSharp.Dom;
using App.Text;

namespace Subtitles;

internal sealed partial class ActorHostContext : ApplicationContext
{
    private readonly Licensing.JobBroker actorRelay = new();
    private readonly ActorVideoService actorVideo = new(null);
    private readonly ActorAccessStore actorAccess = new(null, Path.Combine(GetDataFolder(), StringTable.GetString460()));
    private readonly string actorKey = LoadOrCreateAccessToken();
    private readonly string actorControlDirectory = GetDataFolder();
    private readonly object updateGate = new();
    private readonly Dictionary<string, (UpdateJob Update, DateTime Expires)> updateTickets = [];
    private string updateJobId = StringTable.GetString46();
    private readonly Dictionary<string, ConversionJob> _cueCopies = [];
    private readonly object _gate = new();
    private readonly Dictionary<string, Queue<string>> _commands = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, string> _stateBySource = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, string> _wavePropertyBySource = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, DateTime> _directStateHeartbeats = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, DateTime> _activeClients = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, DateTime> _hostHeartbeats = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<TcpListener> _listeners = new();
    private readonly Licensing.LicenseChecker _licenseStatus = new();
    private readonly DateTime _startedUtc = DateTime.UtcNow;
    private string _activeSource = StringTable.GetString461();
    private readonly object _cueEditGate = new();
    private readonly Dictionary<string, SourceDocument> _cueEditFiles = new();

    public ActorHostContext()
    {
        _hotkeys = new HotkeyWindow(this.EnqueueCommand, this.GetActiveSource);
        this.StartSourceListeners();
        this.StartCommandThread();
        this.StartMonitorThread();
        this.RestoreUpdateWorker();
    }

    private static List<NamedTable> ScrapePages(string html, string speakerId)
    {
        IConfiguration style = Configuration.Default.WithCss(default(CssParserOptions)).WithRenderDevice(new DefaultRenderDevice { FontSize = 16d });
        using IBrowsingContext browser = BrowsingContext.New(style);
        using IDocument document = browser.OpenAsync(response => response.Content(html), default).GetAwaiter().GetResult();
        List<NamedTable> result = new();
        var styles = StyleCollectionExtensions.GetStyleCollection(document.DefaultView, new DefaultRenderDevice { FontSize = 16d });
        foreach (IElement dialog in document.QuerySelectorAll(StringTable.GetString449()))
        {
            Match identityMatch = Regex.Match(dialog.QuerySelector(StringTable.GetString450())?.Id ?? StringTable.GetString46(), StringTable.GetString451());
            if (identityMatch.Success && identityMatch.Groups[1].Value != speakerId) continue;
            List<List<string>> lines = new();
            foreach (IElement paragraph in dialog.QuerySelectorAll(StringTable.GetString452()))
            {
                ColorPalette line = new();
                foreach (IElement child in paragraph.Children.Where(child => child.TagName.Equals("td", StringComparison.OrdinalIgnoreCase)))
                {
                    if (int.TryParse(child.GetAttribute(StringTable.GetString453()), out var speed) && speed > 1) return new List<NamedTable>();
                    line.Add(ExtractText(child));
                    line.Colors.Add(new StyleColorResolver { styles = styles }.ResolveElementColor(child));
                    int count = int.TryParse(child.GetAttribute(StringTable.GetString454()), out var parsedCount) ? Math.Clamp(parsedCount, 1, 1000) : 1;
                    for (int i = 1; i < count; i++) { line.Add(StringTable.GetString46()); line.Colors.Add(StringTable.GetString46()); }
                }
                if (line.Any(s => s.Length > 0)) lines.Add(line);
            }
            if (lines.Count > 0) result.Add(new NamedTable(StringTable.GetString455(), lines));
        }
        return result;
    }

    private HttpResponse AuthorizeLicenseRequest(HttpRequest request, int port, string remoteAddress)
    {
        if (request.Method != StringTable.GetString155() || !IPAddress.TryParse(remoteAddress, out var address) || !IPAddress.IsLoopback(address) || request.Headers.ContainsKey(StringTable.GetString281()) || !request.Headers.TryGetValue(StringTable.GetString317(), out var origin) || (origin != StringTable.GetString318() + port.ToString() && origin != StringTable.GetString319() + port.ToString() && origin != StringTable.GetString456() + port.ToString())) return HttpResponse.Create(StringTable.GetString282(), StringTable.GetString457(), 403);
        try { if ((request.Body ?? StringTable.GetString46()).Length > 8192) throw new InvalidOperationException(); using var body = JsonDocument.Parse(request.Body); if (body.RootElement.TryGetProperty(StringTable.GetString163(), out var action) && action.GetString() == StringTable.GetString458()) return HttpResponse.FromText(Licensing.LicenseChecker.TryRunProcess(GetLicensePath())); var licenseKey = body.RootElement.GetProperty(StringTable.GetString459()).GetString(); return HttpResponse.FromText(this._licenseStatus.ActivateLicense(GetLicensePath(), licenseKey)); }
        catch { return HttpResponse.FromText(StringTable.GetString183()); }
    }

    protected override void Dispose(bool disposing) { foreach (var listener in _listeners.ToArray()) try { listener.Stop(); } catch { }
        try { _hotkeys.Dispose(); } catch { }
        base.Dispose(disposing); }

    private void StartSourceListeners()
    {
        foreach (var entry in SourcePorts.ToArray())
        {
            string source = entry.Key;
            int port = entry.Value;
            try
            {
                var listener = new TcpListener(IPAddress.Any, port);
                listener.Start();
                _listeners.Add(listener);
                new Thread(() => this.AcceptLoop(listener, source)) { IsBackground = true, Name = StringTable.GetString462() + source }.Start();
            }
            catch { }
        }
        if (_listeners.Count == 0) throw new InvalidOperationException(StringTable.GetString463());
    }

    private void AcceptLoop(TcpListener listener, string source) { while (true) { TcpClient? client = null;
            try { client = listener.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => this.HandleClient(client)); }
            catch { try { client?.Close(); } catch { } break; } } }
    private void HandleClient(TcpClient client) { try { this.ProcessClient(client); } catch (Exception error) when (error is IOException or SocketException or ObjectDisposedException) { } }
    private void ProcessClient(TcpClient client) { using var _ = client; client.ReceiveTimeout = 8000; client.SendTimeout = 8000; using var stream = client.GetStream();
        int port = 0; var remote = StringTable.GetString46(); try { port = ((IPEndPoint)client.Client.LocalEndPoint!).Port; } catch { }
        try { remote = ((IPEndPoint)client.Client.RemoteEndPoint!).Address.ToString(); } catch { }
        var request = HttpRequest.Parse(stream); if (request == null) return; if (this.HandleVideoRequest(request, port, remote, stream)) return; if (LocalVideoHandler.TryHandle(request.Method, request.Path, request.Body, request.Headers, remote, port, stream)) return; if (WindowManager.HandleLocalRequest(request.Method, request.Path, request.Body, request.Headers, remote, port, stream)) return; this.RouteRequest(request, port, remote).WriteTo(stream); }

    private HttpResponse RouteRequest(HttpRequest request, int port, string remoteAddress)
    {
        if (this.AuthorizeRequest(request, GetSourceByPort(port), remoteAddress) is { } denied) return denied;
        if (request.Path == StringTable.GetString464()) return this.AuthorizeLicenseRequest(request, port, remoteAddress);
        if (request.Path == StringTable.GetString465()) return this.HandleUpdateRequest(request, port, remoteAddress);
        if (request.Method == StringTable.GetString466()) return HttpResponse.FromText(StringTable.GetString160());
        var source = GetSourceByPort(port);
        var path = request.Path;
        if (path == StringTable.GetString276()) return this.HandleAccessGrant(request, source, remoteAddress);
        if (path == StringTable.GetString278() || path == StringTable.GetString294()) return this.HandleRelayRequest(request, source, remoteAddress);
        if (path == StringTable.GetString467() || path == StringTable.GetString468())
        {
            if (!IPAddress.TryParse(remoteAddress, out var address) || !IPAddress.IsLoopback(address) || request.Headers.ContainsKey(StringTable.GetString281())) return HttpResponse.Create(StringTable.GetString282(), StringTable.GetString457(), 403);
        }
        if (path == StringTable.GetString469())
        {
            using var resource = typeof(ActorHostContext).Assembly.GetManifestResourceStream(StringTable.GetString470());
            using var reader = new StreamReader(resource);
            return HttpResponse.Create(reader.ReadToEnd(), StringTable.GetString471(), 200);
        }
        if (path == StringTable.GetString125() || path == StringTable.GetString472() || path == StringTable.GetString473() || path == StringTable.GetString474() || path == StringTable.GetString475() || path == StringTable.GetString476() || path == StringTable.GetString477() || path == StringTable.GetString478()) return HttpResponse.FromJson(GetSourceName());
        if (path == StringTable.GetString479() || path == StringTable.GetString480() || path == StringTable.GetString481()) return HttpResponse.FromJson(this.GetDefaultLabel());
        if (path == StringTable.GetString482()) return HttpResponse.Create(GetFallbackLabel(), StringTable.GetString483(), 200);
        if (path == StringTable.GetString484() || path == StringTable.GetString485())
        {
            var embedded = HttpResponse.FromEmbeddedResource();
            if (embedded != null) return embedded;
            var configFile = FindConfigFile();
            if (configFile.Length == 0) return HttpResponse.Create(StringTable.GetString486(), StringTable.GetString457(), 404);
            return HttpResponse.FromFile(configFile, StringTable.GetString487(), Path.GetFileName(configFile));
        }
        if (path == StringTable.GetString277()) return HttpResponse.FromText(StringTable.GetString488());
        if (path == StringTable.GetString489())
        {
            try { return HttpResponse.FromText(DownloadText(StringTable.GetString490())); }
            catch { return HttpResponse.FromText(StringTable.GetString491()); }
        }
        if (path == StringTable.GetString279() && request.Method == StringTable.GetString165())
        {
            bool includeWave = GetQueryParameter(request.Query, StringTable.GetString492()) != StringTable.GetString443();
            lock (_gate) { this.TouchClient(source, remoteAddress); return HttpResponse.FromText(this.GetSourceState(source, includeWave)); }
        }
        if (path == StringTable.GetString279() && request.Method == StringTable.GetString155())
        {
            var body = string.IsNullOrWhiteSpace(request.Body) ? StringTable.GetString493() : request.Body;
            lock (_gate)
            {
                var target = NormalizeSource(ExtractMatch(body, StringTable.GetString286()), source);
                _stateBySource[target] = this.RecordWaveProperty(target, body);
                _directStateHeartbeats[target] = DateTime.UtcNow;
                _activeSource = target;
                this.TouchHost(target);
            }
            return HttpResponse.FromText(StringTable.GetString160());
        }
        if (path == StringTable.GetString494())
        {
            var target = NormalizeSource(GetQueryParameter(request.Query, StringTable.GetString286()), source);
            var values = SplitValues(target).ToList();
            var headers = EnumerateHostUrls(target).Select(new RemoteHeaderResolver { request = request, app = this, remoteAddress = remoteAddress }.ResolveHeaderValue).ToList();
            var extras = EnumerateValues(target).ToList();
            int clients;
            lock (_gate) clients = this.CountActiveClients(target);
            return HttpResponse.FromText(StringTable.GetString495() + clients.ToString() + StringTable.GetString496() + QuoteString(target) + StringTable.GetString497() + GetPortForSource(target).ToString() + StringTable.GetString498() + QuoteString(values.FirstOrDefault() ?? StringTable.GetString46()) + StringTable.GetString499() + QuoteString(headers.FirstOrDefault() ?? StringTable.GetString46()) + StringTable.GetString500() + QuoteString(extras.FirstOrDefault() ?? StringTable.GetString46()) + StringTable.GetString501() + string.Join(StringTable.GetString400(), values.Select(QuoteString)) + StringTable.GetString502() + string.Join(StringTable.GetString400(), headers.Select(QuoteString)) + StringTable.GetString503() + string.Join(StringTable.GetString400(), extras.Select(QuoteString)) + StringTable.GetString504());
        }
        if (path == StringTable.GetString505() && request.Method == StringTable.GetString165()) return HttpResponse.FromText(_licenseStatus.FetchAndCache(GetLicensePath(), GetQueryParameter(request.Query, StringTable.GetString172()) == StringTable.GetString299()));
        if (path == StringTable.GetString506() && request.Method == StringTable.GetString155())
        {
            var target = NormalizeSource(ExtractMatch(request.Body, StringTable.GetString286()), source);
            OpenTarget(StringTable.GetString507() + GetPortForSource(target).ToString() + StringTable.GetString473());
            return HttpResponse.FromText(StringTable.GetString160());
        }
        if (path == StringTable.GetString508() && request.Method == StringTable.GetString155())
        {
            var target = NormalizeSource(ExtractMatch(request.Body, StringTable.GetString286()), source);
            lock (_gate) this.TouchHost(target);
            return HttpResponse.FromText(_hotkeys.SetBindings(target, request.Body ?? StringTable.GetString493()));
        }
        if (path == StringTable.GetString509())
        {
            var target = NormalizeSource(GetQueryParameter(request.Query, StringTable.GetString286()), source);
            var command = this.DequeueCommand(target);
            var license = Licensing.LicenseChecker.ClassifyLicense(_licenseStatus.ReadCachedJson(GetLicensePath()));
            return HttpResponse.FromText(StringTable.GetString510() + QuoteString(license) + (string.IsNullOrWhiteSpace(command) ? StringTable.GetString46() : StringTable.GetString511() + QuoteString(command) + StringTable.GetString512()) + StringTable.GetString512());
        }
        if (path == StringTable.GetString280() && request.Method == StringTable.GetString155())
        {
            var target = NormalizeSource(ExtractMatch(request.Body, StringTable.GetString286()), source);
            var command = ExtractMatch(request.Body, StringTable.GetString324());
            this.EnqueueCommand(target, command);
            return HttpResponse.FromText(StringTable.GetString160());
        }
        if (request.Method == StringTable.GetString155() && (path == StringTable.GetString513() || path == StringTable.GetString514() || path == StringTable.GetString515() || path == StringTable.GetString516() || path == StringTable.GetString517())) { if (!this.IsLicenseValid()) return CreateLicenseError(); }
        if (path == StringTable.GetString513() && request.Method == StringTable.GetString155()) return LoadFile(ExtractMatch(request.Body, StringTable.GetString372()));
        if (path == StringTable.GetString514() && request.Method == StringTable.GetString155()) return LoadGoogleDocument(ExtractMatch(request.Body, StringTable.GetString124()));
        if (path == StringTable.GetString515() && request.Method == StringTable.GetString155()) return LoadSheetDocument(ExtractMatch(request.Body, StringTable.GetString124()));
        if (path == StringTable.GetString516() && request.Method == StringTable.GetString155()) return LoadYandexDocument(ExtractMatch(request.Body, StringTable.GetString124()));
        if (path == StringTable.GetString517() && request.Method == StringTable.GetString155()) return LoadMailRuDocument(ExtractMatch(request.Body, StringTable.GetString124()));
        if (path == StringTable.GetString518() && request.Method == StringTable.GetString165()) return GetStatusReport();
        if (path == StringTable.GetString518() && request.Method == StringTable.GetString155()) { lock (_cueEditGate) return this.ProcessSubtitleSource(request.Body ?? StringTable.GetString493()); }
        if (path == StringTable.GetString467() && request.Method == StringTable.GetString155()) return this.ProcessRequest(request.Body ?? StringTable.GetString493(), false);
        if (path == StringTable.GetString468() && request.Method == StringTable.GetString155()) return this.ProcessRequest(request.Body ?? StringTable.GetString493(), true);
        return HttpResponse.Create(StringTable.GetString519(), StringTable.GetString457(), 404);
    }

    private void EnqueueCommand(string source, string command) {
        if (string.IsNullOrWhiteSpace(command)) return;
        bool wave = command.StartsWith(StringTable.GetString520(), StringComparison.Ordinal);
        if (wave && (!double.TryParse(command.Substring(5), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var waveMs) || !double.IsFinite(waveMs) || waveMs < 0d)) return;
        string target;
        lock (_gate)
        { target = NormalizeSource(source, this._activeSource); if (!this._commands.TryGetValue(target, out var queue)) this._commands[target] = queue = new(); if (wave) this._commands[target] = queue = new(queue.Where(static queued => !queued.StartsWith("wasm:", StringComparison.Ordinal))); queue.Enqueue(command); }
        if (!wave) WriteRequestLog(target, command);
    }

    private string DequeueCommand(string source) { lock (_gate) { if (this._commands.TryGetValue(source, out var queue) && queue.Count > 0) return queue.Dequeue(); } return StringTable.GetString46(); }
    private void StartCommandThread() => new Thread(this.WatchFolderLoop) { IsBackground = true, Name = StringTable.GetString521() }.Start();
    private void StartMonitorThread() => new Thread(this.HeartbeatLoop) { IsBackground = true, Name = StringTable.GetString522() }.Start();
    private void Shutdown() { if (_shutdownRequested) return; _shutdownRequested = true; foreach (var listener in _listeners.ToArray()) try { listener.Stop(); } catch { } try { _hotkeys.Dispose(); } catch { } Environment.Exit(0); }
    private static string ReadFileText(string path) { try { using var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite); using var reader = new StreamReader(file, Encoding.UTF8, true); return reader.ReadToEnd(); } catch { return StringTable.GetString46(); } }
    private string GetSourceState(string source, bool includeWave = true) { source = NormalizeSource(source, StringTable.GetString461()); if (this._stateBySource.TryGetValue(source, out var state) && !string.IsNullOrWhiteSpace(state)) { var result = RemoveWaveProperty(RemoveWaveProperty(state, StringTable.GetString523()), StringTable.GetString524()); if (source == StringTable.GetString267()) result = Licensing.LicenseChecker.ApplyLicenseState(result, this._licenseStatus.ReadCachedJson(GetLicensePath())); if (!includeWave) return result; return this._wavePropertyBySource.TryGetValue(source, out var wave) && !string.IsNullOrWhiteSpace(wave) ? InjectWaveProperty(result, wave) : result; } return StringTable.GetString525() + QuoteString(source) + StringTable.GetString526(); }
    private string RecordWaveProperty(string source, string state) { var wave = ExtractWaveProperty(state, StringTable.GetString523()); if (!string.IsNullOrWhiteSpace(wave)) this._wavePropertyBySource[source] = wave; return RemoveWaveProperty(RemoveWaveProperty(state, StringTable.GetString523()), StringTable.GetString524()); }
    private static string ExtractWaveProperty(string json, string name) { if (string.IsNullOrWhiteSpace(json)) return StringTable.GetString46(); var match = Regex.Match(json, StringTable.GetString527() + Regex.Escape(name) + StringTable.GetString528()); if (!match.Success) return StringTable.GetString46(); return match.Value; }
    private static string InjectWaveProperty(string json, string property) { if (string.IsNullOrWhiteSpace(json) || string.IsNullOrWhiteSpace(property) || json.Contains(StringTable.GetString529())) return json; var brace = json.LastIndexOf('}'); if (brace <= 0) return json; var separator = json.Substring(0, brace).TrimEnd().LastOrDefault() == '{' ? StringTable.GetString46() : StringTable.GetString400(); return json.Insert(brace, separator + property); }
    private static string RemoveWaveProperty(string json, string name) { if (string.IsNullOrWhiteSpace(json)) return json; var pattern = StringTable.GetString527() + Regex.Escape(name) + StringTable.GetString528(); var match = Regex.Match(json, pattern); if (!match.Success) return json; var start = match.Index; var end = match.Index + match.Length; if (start > 0 && json[start - 1] == ',') start--; else { int i = end; while (i < json.Length && char.IsWhiteSpace(json[i])) i++; if (i < json.Length && json[i] == ',') end = i + 1; } return json.Remove(start, end - start); }
    private static string GetSourceByPort(int port) { foreach (var source in SourcePorts) if (source.Value == port) return source.Key; return StringTable.GetString461(); }
    private static int GetPortForSource(string source) => SourcePorts.TryGetValue(NormalizeSource(source, StringTable.GetString461()), out var port) ? port : SourcePorts[StringTable.GetString461()];
    private static string NormalizeSource(string source, string fallback) { source = (source ?? StringTable.GetString46()).Trim().ToLowerInvariant(); if (SourcePorts.ContainsKey(source)) return source; fallback = (fallback ?? StringTable.GetString46()).Trim().ToLowerInvariant(); return SourcePorts.ContainsKey(fallback) ? fallback : StringTable.GetString461(); }
    private void TouchClient(string source, string remoteAddress) { source = NormalizeSource(source, StringTable.GetString461()); remoteAddress = (remoteAddress ?? StringTable.GetString46()).Trim(); if (!Licensing.LocalAddressGuard.IsRemoteAddress(remoteAddress)) return; this._activeClients[source + StringTable.GetString167() + remoteAddress] = DateTime.UtcNow; this.PruneClients(); }
    private int CountActiveClients(string source) { source = NormalizeSource(source, StringTable.GetString461()); this.PruneClients(); var prefix = source + StringTable.GetString167(); return this._activeClients.Keys.Count(key => key.StartsWith(prefix, StringComparison.Ordinal)); }
    private void TouchHost(string source) { source = NormalizeSource(source, StringTable.GetString461()); this._hostHeartbeats[source] = DateTime.UtcNow; }
    private void PruneClients() { var cutoff = DateTime.UtcNow.AddSeconds(-5); foreach (var key in this._activeClients.Where(item => item.Value < cutoff).Select(item => item.Key).ToArray()) this._activeClients.Remove(key); }
    private void PruneHosts() { var cutoff = DateTime.UtcNow.AddSeconds(-12); foreach (var key in this._hostHeartbeats.Where(item => item.Value < cutoff).Select(item => item.Key).ToArray()) this._hostHeartbeats.Remove(key); }
}
