/*
 * Starts a Windows Forms process that either runs a one-shot helper chosen by its two command-line
 * arguments and exits with that helper's code, or runs an ActorHostContext message loop. The
 * remaining types form a small HTTP layer: HttpRequest reads a request head and body from a
 * stream, and HttpResponse and LocalVideoHandler write status lines, headers and bodies back.
 * LocalVideoHandler maps random ids to local video paths, sniffs each file's container header and
 * streams it with byte-range support. ActorVideoService keeps short-lived viewer records per
 * source, address and id, and hands out tokens that gate the same streaming code. Both services
 * keep their shared maps behind a private lock object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using App.Text;

namespace Subtitles;

internal static class Launcher
{
    internal const string Version = "1.7.9";

    [STAThread]
    static void Main(string[] args)
    {
        // Each helper mode needs exactly two arguments, the first matching a fixed table string,
        // and returns at once so the GUI path below never runs for it.
        if (args.Length == 2 && args[0] == StringTable.GetString313()) { Environment.ExitCode = UpdateForm.Launch(args[1]); return; }
        if (args.Length == 2 && args[0] == StringTable.GetString953()) { Environment.ExitCode = DialogHelper.ShowOpenFileDialog(args[1]); return; }
        if (args.Length == 2 && args[0] == StringTable.GetString928())
        {
            // The exit code is 0 only when the second argument parses as an int and
            // WindowManager.ActivateBrowserTab returns true for it. Otherwise it is 1. The work
            // runs on a separate MTA thread because Main itself is STA, and Join blocks until the
            // code is set.
            var worker = new Thread(() => Environment.ExitCode = int.TryParse(args[1], out int pid) && WindowManager.ActivateBrowserTab(pid) ? 0 : 1);
            worker.SetApartmentState(ApartmentState.MTA);
            worker.Start();
            worker.Join();
            return;
        }
        // SetCompatibleTextRenderingDefault throws if any window has already been created, so both
        // calls must stay ahead of Application.Run.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        using ActorHostContext bridge = new();Application.Run(bridge);
    }
}

/// <summary>
/// The constructor replaces a null row list with an empty one, so Rows is never null after
/// construction.
/// </summary>
internal sealed class NamedTable
{
    public readonly string Name;
    public readonly List<List<string>> Rows;
    public NamedTable(string name, List<List<string>> rows)
    {
        Name = name;
        Rows = rows ?? new List<List<string>>();
    }
}

/// <summary>
/// The two index fields start at -1, and the four strings start from the same table entry used
/// elsewhere as the fallback text.
/// </summary>
internal sealed class SubtitleCue
{
    public double Start;
    public double End;
    public bool ExplicitEnd;
    public int SourceIndex = -1;
    public int SourceRow = -1;
    public string Color = StringTable.GetString46();
    public string Speaker = StringTable.GetString46();
    public string Actor = StringTable.GetString46();
    public string Text = StringTable.GetString46();
}

internal sealed class ColumnLayout
{
    public int DataRow;
    public int StartColumn;
    public int EndColumn;
    public int TextColumn;
    public int SpeakerColumn;
    /// <summary>
    /// ActorColumn defaults to -1, while the other column fields default to 0.
    /// </summary>
    public int ActorColumn = -1;
}

internal sealed class HttpRequest
{
    public string Method;
    public string Path;
    public string Query;
    public string Body;
    public Dictionary<string, string> Headers = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Returns null when the stream ends before the head terminator is found, or when the request
    /// line has fewer than two space-separated parts.
    /// </summary>
    public static HttpRequest? Parse(Stream stream)
    {
        var head = new List<byte>();
        int state = 0;
        // The head is read one byte at a time and capped at 65536 bytes. If no terminator arrives
        // within the cap, parsing continues with whatever was read.
        while (head.Count < 65536)
        {
            int next = stream.ReadByte();
            if (next < 0) return null;
            head.Add((byte)next);
            // A small state machine advances 0→1 on byte 13, 1→2 on byte 10, 2→3 on byte 13 and
            // 3→4 on byte 10, and any other byte resets it to 0. Reaching 4 means a CR LF CR LF
            // sequence ended the head.
            state = state == 0 && next == 13 ? 1 : state == 1 && next == 10 ? 2 : state == 2 && next == 13 ? 3 : state == 3 && next == 10 ? 4 : 0;
            if (state == 4) break;
        }
        var lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { StringTable.GetString394() }, StringSplitOptions.None);
        var requestLine = lines[0].Split(' ');
        if (requestLine.Length < 2) return null;
        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var line in lines)
        {
            int colon = line.IndexOf(':');
            // Every line with a colon after its first character becomes a header. A later line
            // with the same name overwrites an earlier one.
            if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
        }
        int length = 0;
        foreach (var line in lines)
            if (line.StartsWith(StringTable.GetString954(), StringComparison.OrdinalIgnoreCase)) int.TryParse(line.Substring(15).Trim(), out length);
        using var content = new MemoryStream();
        var chunk = new byte[8192];
        int read = 0;
        // Reads at most the declared length in 8192-byte chunks. A stream that ends early leaves a
        // shorter body rather than an error.
        while (read < length)
        {
            int count = stream.Read(chunk, 0, Math.Min(chunk.Length, length - read));
            if (count <= 0) break;
            content.Write(chunk, 0, count);
            read += count;
        }
        var target = requestLine[1];
        int question = target.IndexOf('?');
        // The target splits on its first '?'. The body uses GetBuffer bounded by Length, because
        // the underlying buffer can be larger than the data written.
        return new HttpRequest
        {
            Method = requestLine[0].ToUpperInvariant(),
            Path = question >= 0 ? target.Substring(0, question) : target,
            Query = question >= 0 ? target.Substring(question + 1) : StringTable.GetString46(),
            Body = Encoding.UTF8.GetString(content.GetBuffer(), 0, (int)content.Length),
            Headers = headers
        };
    }
}

internal sealed class HttpResponse
{
    private readonly int _status;
    private readonly string _type;
    private readonly byte[] _body;
    private string? _downloadName;

    /// <summary>
    /// Text bodies are stored as UTF-8 bytes, so the length written later counts bytes, not
    /// characters.
    /// </summary>
    private HttpResponse(string body, string type, int status)
    {
        _status = status;
        _type = type;
        _body = Encoding.UTF8.GetBytes(body ?? StringTable.GetString46());
    }
    private HttpResponse(byte[] body, string type, int status)
    {
        _status = status;
        _type = type;
        _body = body ?? Array.Empty<byte>();
    }
    public static HttpResponse FromText(string text) => new HttpResponse(text, StringTable.GetString955(), 200);
    internal string BodyText => Encoding.UTF8.GetString(_body);
    public static HttpResponse FromJson(string json) => new HttpResponse(json, StringTable.GetString956(), 200);
    public static HttpResponse Create(string body, string type, int status) => new HttpResponse(body, type, status);
    /// <summary>
    /// Reads the whole file into memory. The download name falls back to the file's own name when
    /// none is given.
    /// </summary>
    public static HttpResponse FromFile(string path, string type, string? downloadName) =>
        new HttpResponse(File.ReadAllBytes(path), type, 200) { _downloadName = downloadName ?? Path.GetFileName(path) };

    /// <summary>
    /// Picks the first manifest resource whose name starts with a fixed prefix, or else a fixed
    /// resource name. The download name is the part after the prefix, or a fixed fallback. Returns
    /// null when neither resource exists.
    /// </summary>
    internal static HttpResponse? FromEmbeddedResource()
    {
        var assembly = typeof(HttpResponse).Assembly;
        string? name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.StartsWith(StringTable.GetString958(), StringComparison.Ordinal));
        using var resource = assembly.GetManifestResourceStream(name ?? StringTable.GetString957());
        if (resource == null) return null;
        using var buffer = new MemoryStream();
        resource.CopyTo(buffer);
        return new HttpResponse(buffer.ToArray(), StringTable.GetString487(), 200)
        {
            _downloadName = name == null ? StringTable.GetString959() : name.Substring(StringTable.GetString958().Length)
        };
    }

    public void WriteTo(Stream stream)
    {
        // A disposition header is added only for a non-blank download name, with one table
        // substring stripped from the name first.
        string disposition = string.IsNullOrWhiteSpace(_downloadName) ? StringTable.GetString46() : StringTable.GetString960() + _downloadName.Replace(StringTable.GetString527(), StringTable.GetString46()) + StringTable.GetString961();
        string head = StringTable.GetString950() + _status + StringTable.GetString962() + _type + StringTable.GetString963() + _body.Length + StringTable.GetString394() + disposition + StringTable.GetString964();
        byte[] bytes = Encoding.ASCII.GetBytes(head);
        stream.Write(bytes, 0, bytes.Length);
        stream.Write(_body, 0, _body.Length);
    }
}

internal static class DialogHelper
{
    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(nint hWnd, out uint processId);
    [DllImport("user32.dll")]
    private static extern nint GetForegroundWindow();

    /// <summary>
    /// Returns the foreground window as a dialog owner only when its process name equals one of
    /// three names or starts with a fourth. Any failure, including a pid too large for the checked
    /// int cast, yields null.
    /// </summary>
    internal static IWin32Window? ForegroundOwner()
    {
        try
        {
            nint window = GetForegroundWindow();
            GetWindowThreadProcessId(window, out uint pid);
            using var process = Process.GetProcessById(checked((int)pid));
            string name = process.ProcessName;
            return name.Equals(StringTable.GetString267(), StringComparison.OrdinalIgnoreCase)
                || name.Equals(StringTable.GetString869(), StringComparison.OrdinalIgnoreCase)
                || name.StartsWith(StringTable.GetString870(), StringComparison.OrdinalIgnoreCase)
                || name.Equals(StringTable.GetString965(), StringComparison.OrdinalIgnoreCase) ? new WindowHandle(window) : null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Exit codes are 0 when a file was chosen and its path written to standard output, 1 when the
    /// dialog was cancelled, and 2 for an unparsable or zero handle, an owner from a different
    /// process name, or any exception.
    /// </summary>
    internal static int ShowOpenFileDialog(string handle)
    {
        try
        {
            if (!long.TryParse(handle, out long value) || value == 0L) return 2;
            nint owner = new IntPtr(value);
            GetWindowThreadProcessId(owner, out uint pid);
            using var process = Process.GetProcessById(checked((int)pid));
            if (!process.ProcessName.Equals(StringTable.GetString267(), StringComparison.OrdinalIgnoreCase)) return 2;
            Application.EnableVisualStyles();
            // The fixed ClientGuid lets the shell keep this dialog's remembered state, such as the
            // last folder, apart from other dialogs.
            using var dialog = new OpenFileDialog
            {
                Title = StringTable.GetString932(),
                Filter = StringTable.GetString966(),
                CheckFileExists = true,
                CheckPathExists = true,
                Multiselect = false,
                RestoreDirectory = true,
                ClientGuid = new Guid(StringTable.GetString967())
            };
            if (dialog.ShowDialog(new WindowHandle(owner)) != DialogResult.OK) return 1;
            // A UTF8Encoding without a byte-order mark keeps standard output limited to the path's
            // own bytes.
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.Write(dialog.FileName);
            return 0;
        }
        catch
        {
            return 2;
        }
    }

    /// <summary>
    /// Wraps a raw window handle as an IWin32Window so it can serve as a ShowDialog owner.
    /// </summary>
    internal sealed class WindowHandle : IWin32Window
    {
        public nint Handle { get; }
        public WindowHandle(nint handle) { Handle = handle; }
    }
}

internal static class LocalVideoHandler
{
    private const string Prefix = "/api/local-video";
    private static readonly object Gate = new();
    /// <summary>
    /// Files maps random ids to full paths, and Order holds the same ids oldest first. Both are
    /// only touched under Gate.
    /// </summary>
    private static readonly Dictionary<string, string> Files = new();
    private static readonly Queue<string> Order = new();
    /// <summary>
    /// Returns false only when the route is neither the registration route nor under the id prefix.
    /// Every other request gets a response and true, even when it fails.
    /// </summary>
    public static bool TryHandle(string method, string route, string body, IDictionary<string, string> headers, string remoteAddress, int port, Stream output)
    {
        if (route != StringTable.GetString968() && !route.StartsWith(StringTable.GetString969(), StringComparison.Ordinal)) return false;
        // FileNotFound and DirectoryNotFound derive from IOException, so they must be caught
        // before it. An IOException, such as a dropped connection, gets no response at all.
        try
        {
            // Every call first requires a loopback remote address and a Host header equal to one
            // of two host prefixes followed by this port. Anything else gets 403.
            if (!IPAddress.TryParse(remoteAddress, out var address) || !IPAddress.IsLoopback(address) || !headers.TryGetValue(StringTable.GetString317(), out var host) || host != StringTable.GetString318() + port && host != StringTable.GetString456() + port) { WriteResponse(output, 403, StringTable.GetString282(), StringTable.GetString283()); return true; }
            if (route == StringTable.GetString968())
            {
                // Registration needs one specific method, the absence of one specific header, and
                // a body of at most 32768 characters.
                if (method != StringTable.GetString155() || headers.ContainsKey(StringTable.GetString281()) || body.Length > 32768) { WriteResponse(output, 403, StringTable.GetString282(), StringTable.GetString283()); return true; }
                using var json = JsonDocument.Parse(body);
                var path = json.RootElement.GetProperty(StringTable.GetString372()).GetString() ?? StringTable.GetString46();
                // The path must be fully qualified and must not begin with one table prefix.
                // GetFullPath then normalises it before the format check opens the file.
                if (!Path.IsPathFullyQualified(path) || path.StartsWith(StringTable.GetString553(), StringComparison.Ordinal)) { WriteResponse(output, 400, StringTable.GetString970(), StringTable.GetString283()); return true; }
                path = Path.GetFullPath(path);
                if (!HasSupportedFormat(path)) { WriteResponse(output, 415, StringTable.GetString971(), StringTable.GetString283()); return true; }
                var id = Guid.NewGuid().ToString(StringTable.GetString105());
                // Keeps at most 32 registrations. Adding a 33rd id dequeues the oldest and removes
                // its path.
                lock (Gate) { Files[id] = path; Order.Enqueue(id); while (Order.Count > 32) Files.Remove(Order.Dequeue()); }
                WriteResponse(output, 200, JsonSerializer.Serialize(new Licensing.LinkResult<bool, string>(true, StringTable.GetString507() + port + StringTable.GetString969() + id)), StringTable.GetString307());
                return true;
            }
            if (method != StringTable.GetString165() && method != StringTable.GetString308()) { WriteResponse(output, 405, StringTable.GetString295(), StringTable.GetString283()); return true; }
            string? file;
            // The id is the route with the registration route and one separator character stripped
            // from its start.
            lock (Gate) Files.TryGetValue(route.Substring(StringTable.GetString968().Length + 1), out file);
            if (file == null) { WriteResponse(output, 404, StringTable.GetString519(), StringTable.GetString283()); return true; }
            StreamFile(method, file, headers, output);
        }
        catch (FileNotFoundException) { WriteError(output, 404); }
        catch (DirectoryNotFoundException) { WriteError(output, 404); }
        catch (UnauthorizedAccessException) { WriteError(output, 403); }
        catch (JsonException) { WriteError(output, 400); }
        catch (ArgumentException) { WriteError(output, 400); }
        catch (InvalidOperationException) { WriteError(output, 400); }
        catch (KeyNotFoundException) { WriteError(output, 400); }
        catch (IOException) { }
        return true;
    }
    internal static bool HasSupportedFormat(string path) => DetectFormat(path) != null;

    /// <summary>
    /// Returns null when the file has fewer than 12 bytes or its extension is not one of six
    /// allowed ones. Otherwise bytes 4–7 are checked against five brand tags, then bytes 0–3
    /// against a 4-byte signature (whose type depends on the extension), and then bytes 0–3 and
    /// 8–11 against two more tags.
    /// </summary>
    internal static string? DetectFormat(string path)
    {
        // ReadWrite and Delete sharing lets the file be read while another process still writes to
        // it or deletes it.
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        var header = new byte[12];
        if (stream.Read(header, 0, header.Length) < 12) return null;
        var extension = Path.GetExtension(path).ToLowerInvariant();
        if (extension != StringTable.GetString972() && extension != StringTable.GetString973() && extension != StringTable.GetString974() && extension != StringTable.GetString975() && extension != StringTable.GetString976() && extension != StringTable.GetString977()) return null;
        var ftyp = Encoding.ASCII.GetString(header, 4, 4);
        if (ftyp == StringTable.GetString978() || ftyp == StringTable.GetString979() || ftyp == StringTable.GetString980() || ftyp == StringTable.GetString981() || ftyp == StringTable.GetString200()) return StringTable.GetString982();
        if (header[0] == 0x1A && header[1] == 0x45 && header[2] == 0xDF && header[3] == 0xA3) return extension == StringTable.GetString972() ? StringTable.GetString984() : StringTable.GetString983();
        if (Encoding.ASCII.GetString(header, 0, 4) == StringTable.GetString985() && Encoding.ASCII.GetString(header, 8, 4) == StringTable.GetString986()) return StringTable.GetString987();
        return null;
    }
    /// <summary>
    /// keepGoing is checked before each 64 KB buffer, so a caller can stop a long transfer partway.
    /// The loop also ends quietly if the file turns out shorter than expected.
    /// </summary>
    internal static void StreamFile(string method, string path, IDictionary<string, string> headers, Stream output, Func<bool>? keepGoing = null)
    {
        using var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        headers.TryGetValue(StringTable.GetString988(), out var range);
        // An unsatisfiable range gets 416 with a header carrying the file's total length. This
        // includes any empty file.
        if (!TryParseRange(range, file.Length, out var start, out var end)) { WriteHeaders(output, 416, StringTable.GetString283(), 0, StringTable.GetString989() + file.Length + StringTable.GetString394()); return; }
        bool partial = !string.IsNullOrEmpty(range);
        var type = DetectFormat(path);
        if (type == null) { WriteResponse(output, 415, StringTable.GetString971(), StringTable.GetString283()); return; }
        // Content length is end minus start plus one. For example, a 1000-byte file with range
        // start 100 and open end sends 900 bytes with status 206 and a header giving 100, 999 and
        // 1000.
        WriteHeaders(output, partial ? 206 : 200, type, end - start + 1, StringTable.GetString990() + (partial ? StringTable.GetString991() + start + StringTable.GetString182() + end + StringTable.GetString125() + file.Length + StringTable.GetString394() : StringTable.GetString46()));
        // For this one method only the headers are sent and the body is skipped.
        if (method == StringTable.GetString308()) return;
        file.Position = start;
        var buffer = new byte[65536];
        for (long remaining = end - start + 1; remaining > 0 && (keepGoing == null || keepGoing()); )
        {
            int read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining)); if (read == 0) return;
            output.Write(buffer, 0, read); remaining -= read;
        }
    }
    /// <summary>
    /// An empty range selects the whole file. After the six-character prefix, exactly one '-' must
    /// split the spec, so a comma list of ranges fails. NumberStyles.None rejects signs and
    /// whitespace.
    /// </summary>
    internal static bool TryParseRange(string? range, long length, out long start, out long end)
    {
        start = 0; end = length - 1; if (length <= 0) return false; if (string.IsNullOrEmpty(range)) return true;
        if (!range.StartsWith(StringTable.GetString992(), StringComparison.OrdinalIgnoreCase)) return false;
        var parts = range.Substring(6).Split('-'); if (parts.Length != 2) return false;
        if (parts[0].Length == 0)
        {
            if (!long.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out long suffix) || suffix <= 0) return false;
            // Suffix form: on a 1000-byte file, -500 gives start 500 and end 999, and -5000 clamps
            // start to 0.
            start = Math.Max(0, length - suffix);
            return true;
        }
        if (!long.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out start) || start >= length) return false;
        if (parts[1].Length == 0) return true;
        if (!long.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out end) || end < start) return false;
        // An explicit end past the file is clamped, so 200-5000 on a 1000-byte file becomes
        // 200–999. A start at or past the length, or an end below the start, fails.
        end = Math.Min(end, length - 1); return true;
    }
    private static void WriteHeaders(Stream output, int status, string type, long length, string extra = "")
    {
        var head = Encoding.ASCII.GetBytes(StringTable.GetString950() + status + StringTable.GetString962() + type + StringTable.GetString963() + length.ToString(CultureInfo.InvariantCulture) + StringTable.GetString993() + extra + StringTable.GetString994());
        output.Write(head, 0, head.Length);
    }
    internal static void WriteResponse(Stream output, int status, string text, string type = "text/plain") { var body = Encoding.UTF8.GetBytes(text); WriteHeaders(output, status, type, body.Length, StringTable.GetString46()); output.Write(body, 0, body.Length); }
    /// <summary>
    /// IOException is swallowed because the client may already have gone.
    /// </summary>
    private static void WriteError(Stream output, int status) { try { WriteResponse(output, status, StringTable.GetString309(), StringTable.GetString283()); } catch (IOException) { } }
}

internal sealed class ActorVideoService
{
    internal const string Prefix = "/api/actor/video";
    private readonly object gate = new();
    /// <summary>
    /// Viewers are keyed by source, address and client id. A viewer counts as active for 8 seconds
    /// after it was last seen.
    /// </summary>
    private readonly Dictionary<string, Viewer> viewers = new();
    private readonly Func<DateTime> clock;

    /// <summary>
    /// The clock can be injected, and it defaults to UTC now.
    /// </summary>
    internal ActorVideoService(Func<DateTime>? clock = null) { this.clock = clock ?? (() => DateTime.UtcNow); }

    private bool IsActive(Viewer viewer) => clock() - viewer.Seen < TimeSpan.FromSeconds(8);
    internal bool HasViewerForSource(string source)
    {
        lock (gate) return viewers.Values.Any(v => v.Source == source && IsActive(v));
    }
    /// <summary>
    /// The id must match a fixed pattern or ArgumentException is thrown. Inactive viewers are
    /// purged before the cap check, so expired entries free slots for new ones. A request without
    /// the true flag removes the viewer.
    /// </summary>
    internal JsonObject UpdateViewer(string source, string address, JsonObject request, JsonNode? video)
    {
        string id = request[StringTable.GetString170()]?.GetValue<string>() ?? StringTable.GetString46();
        if (!Regex.IsMatch(id, StringTable.GetString995())) throw new ArgumentException();
        var key = source + StringTable.GetString167() + address + StringTable.GetString167() + id;
        lock (gate)
        {
            foreach (var stale in viewers.Where(v => !IsActive(v.Value)).Select(v => v.Key).ToArray()) viewers.Remove(stale);
            if (request[StringTable.GetString949()]?.GetValue<bool>() != true) { viewers.Remove(key); return new JsonObject { [StringTable.GetString158()] = true }; }
            // At most 8 viewers exist at once. A new key beyond that gets a failure object
            // instead.
            if (!viewers.TryGetValue(key, out var viewer)) { if (viewers.Count >= 8) return new JsonObject { [StringTable.GetString158()] = false, [StringTable.GetString203()] = StringTable.GetString996() }; viewers[key] = viewer = new Viewer { Source = source, Address = address }; }
            viewer.Seen = clock();
            var path = video?[StringTable.GetString372()]?.GetValue<string>();
            // Without a path, the viewer's path and token are cleared, and only a clone of one
            // other field is echoed back.
            if (string.IsNullOrEmpty(path)) { viewer.Path = null; viewer.Token = null; return new JsonObject { [StringTable.GetString158()] = true, [StringTable.GetString997()] = null, [StringTable.GetString205()] = video?[StringTable.GetString205()]?.DeepClone() }; }
            if (!Path.IsPathFullyQualified(path) || path.StartsWith(StringTable.GetString553(), StringComparison.Ordinal)) throw new ArgumentException();
            path = Path.GetFullPath(path);
            // A changed path clears the old token first, so streams using it stop. An unsupported
            // file returns failure. A supported one gets a fresh random token.
            if (viewer.Path != path) { viewer.Path = null; viewer.Token = null; if (!LocalVideoHandler.HasSupportedFormat(path)) return new JsonObject { [StringTable.GetString158()] = false, [StringTable.GetString203()] = StringTable.GetString998() }; viewer.Path = path; viewer.Token = Guid.NewGuid().ToString(StringTable.GetString105()); }
            // The returned clone drops the local path and carries the token instead, so clients
            // refer to the file only by token.
            var result = video!.DeepClone(); result.AsObject().Remove(StringTable.GetString372()); result[StringTable.GetString361()] = viewer.Token;
            return new JsonObject { [StringTable.GetString158()] = true, [StringTable.GetString997()] = result };
        }
    }
    internal string? FindViewerPath(string source, string address, string token) { lock (gate) return viewers.Values.FirstOrDefault(v => v.Source == source && v.Address == address && v.Token == token && IsActive(v))?.Path; }
    /// <summary>
    /// Missing, mismatched or inactive viewers get 403. During streaming, each buffer rechecks that
    /// the viewer is still registered, keeps the same token and is active. Removal, a path change
    /// or 8 seconds without an update therefore stops the transfer.
    /// </summary>
    internal void ServeViewerStream(string source, string address, string token, string method, IDictionary<string, string> headers, Stream output)
    {
        Viewer viewer;
        lock (gate) viewer = viewers.Values.FirstOrDefault(x => x.Source == source && x.Address == address && x.Token == token && IsActive(x))!;
        if (viewer == null) { LocalVideoHandler.WriteResponse(output, 403, StringTable.GetString999(), StringTable.GetString283()); return; }
        LocalVideoHandler.StreamFile(method, viewer.Path!, headers, output, () => { lock (gate) return viewers.Values.Contains(viewer) && viewer.Token == token && IsActive(viewer); });
    }
    /// <summary>
    /// Path and Token are null until a supported file is set, and they are cleared together.
    /// </summary>
    private sealed class Viewer { internal string Source = "", Address = ""; internal string? Path, Token; internal DateTime Seen; }
}
