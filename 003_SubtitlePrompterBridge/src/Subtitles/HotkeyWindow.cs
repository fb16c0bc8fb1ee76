/*
 * Registers system-wide hotkeys for several named sources and reports back which of each source's
 * actions took effect. SetBindings parses a source's JSON map of action names to key combos and
 * stores the result. It then calls RefreshRegistrations, which merges every source's bindings by
 * combo, unregisters combos no longer wanted and registers new ones against this control's window
 * handle. On WM_HOTKEY, WndProc looks up the registration by id, picks the binding whose source
 * matches the foreground process or the supplied active source, and invokes the callback. A
 * capture flag suspends all hotkeys for five seconds, and a one-second timer restores them once
 * that window expires.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Windows.Forms;
using App.Text;

namespace Subtitles;

internal sealed class HotkeyWindow : Control
{
    private const int WM_HOTKEY = 0x0312;
    /// <summary>
    /// ORed into every registration so that holding a combo down does not deliver repeated
    /// WM_HOTKEY messages.
    /// </summary>
    private const uint MOD_NOREPEAT = 0x4000;
    /// <summary>
    /// Receives the source and action of the binding chosen for a pressed hotkey.
    /// </summary>
    private readonly Action<string, string> _callback;
    /// <summary>
    /// Fallback source, consulted only when the foreground process matches none of the known names.
    /// </summary>
    private readonly Func<string> _activeSource;
    [DllImport("user32.dll", SetLastError = true)] private static extern bool RegisterHotKey(nint hWnd, int id, uint modifiers, uint key);
    [DllImport("user32.dll", SetLastError = true)] private static extern bool UnregisterHotKey(nint hWnd, int id);
    [DllImport("user32.dll")] private static extern nint GetForegroundWindow();
    [DllImport("user32.dll")] private static extern uint GetWindowThreadProcessId(nint hWnd, out uint processId);
    /// <summary>
    /// Parsed bindings per source, replaced wholesale on each successful SetBindings.
    /// </summary>
    private readonly Dictionary<string, List<Binding>> _sources = new();
    /// <summary>
    /// Keyed by Binding.Combo, so each distinct combo holds one OS registration that is shared by
    /// every source binding it.
    /// </summary>
    private readonly Dictionary<string, Registration> _registrations = new();
    /// <summary>
    /// UTC deadline per source; while any deadline lies in the future, no hotkeys are registered at
    /// all.
    /// </summary>
    private readonly Dictionary<string, DateTime> _captureUntil = new();
    private readonly System.Windows.Forms.Timer _captureTimer = new() { Interval = 1000 };

    public HotkeyWindow(Action<string, string> callback, Func<string> activeSource)
    {
        _callback = callback;
        _activeSource = activeSource;
        // Reading Handle creates the window now, so RegisterHotKey has a handle and
        // InvokeRequired/Invoke work from other threads.
        _ = Handle;
        _captureTimer.Tick += (_, _) =>
        {
            // Expired keys are copied to an array first because removing them while enumerating
            // the dictionary would throw.
            var expired = _captureUntil.Where(item => item.Value <= DateTime.UtcNow).Select(item => item.Key).ToArray();
            foreach (var source in expired) _captureUntil.Remove(source);
            // Refreshes only when a capture window actually ended, which re-registers the
            // suspended hotkeys.
            if (expired.Length > 0) RefreshRegistrations();
        };
        _captureTimer.Start();
    }

    public string SetBindings(string source, string json)
    {
        // Marshals onto the handle's thread, so all dictionaries and registrations are touched
        // only there.
        if (InvokeRequired) return (string)Invoke(() => SetBindings(source, json));
        var bindings = new List<Binding>();
        bool capture = false;
        try
        {
            using var document = JsonDocument.Parse(json);
            var container = document.RootElement;
            if (container.ValueKind != JsonValueKind.Object) throw new JsonException();
            // The capture flag is read from the outer object before descending into the nested
            // property.
            capture = container.TryGetProperty(StringTable.GetString863(), out var capturing) && capturing.ValueKind == JsonValueKind.True;
            if (container.TryGetProperty(StringTable.GetString864(), out var nested))
                container = nested;
            if (container.ValueKind != JsonValueKind.Object) throw new JsonException();
            foreach (var item in container.EnumerateObject())
            {
                // Skips one reserved key and any non-string value.
                if (item.Name == StringTable.GetString286() || item.Value.ValueKind != JsonValueKind.String) continue;
                var combo = item.Value.GetString() ?? StringTable.GetString46();
                // A blank combo is kept as a disabled binding, so it is reported as registered
                // without taking a hotkey.
                var binding = new Binding { Source = source, Action = item.Name, Disabled = string.IsNullOrWhiteSpace(combo) };
                // Parse failures are tagged with this exact message, which later comparisons use
                // to keep them out of registration.
                if (!binding.Disabled && !TryParseHotkey(combo, out binding.Modifiers, out binding.Key)) binding.Error = StringTable.GetString865();
                bindings.Add(binding);
            }
        }
        catch (JsonException)
        {
            // Malformed or non-object JSON leaves the source's previous bindings, capture state
            // and registrations untouched.
            return StringTable.GetString866();
        }
        _sources[source] = bindings;
        if (capture) _captureUntil[source] = DateTime.UtcNow.AddSeconds(5);
        else _captureUntil.Remove(source);
        RefreshRegistrations();
        var actions = new Dictionary<string, bool>();
        var errors = new Dictionary<string, string>();
        foreach (var binding in bindings)
        {
            // Succeeds if the combo is in _registrations even when another source's binding put it
            // there. During capture nothing is registered, so every enabled action reports
            // failure.
            var registered = binding.Disabled || (binding.Error != StringTable.GetString865() && _registrations.ContainsKey(binding.Combo));
            actions[binding.Action] = registered;
            // Error carries the parse or RegisterHotKey failure text; otherwise a generic message
            // is used.
            if (!registered) errors[binding.Action] = binding.Error ?? StringTable.GetString867();
        }
        return JsonSerializer.Serialize(new { Ok = true, Actions = actions, Errors = errors });
    }

    private void RefreshRegistrations()
    {
        // Bindings with a parse error are dropped, but ones marked by an earlier RegisterHotKey
        // failure are retried here.
        var wanted = _sources.Values.SelectMany(bindings => bindings).Where(binding => !binding.Disabled && binding.Error != StringTable.GetString865()).GroupBy(binding => binding.Combo).ToDictionary(group => group.Key, group => group.ToList());
        if (_captureUntil.Values.Any(until => until > DateTime.UtcNow)) wanted.Clear();
        // Copied to an array because entries are removed from _registrations inside the loop.
        foreach (var removed in _registrations.Keys.Except(wanted.Keys).ToArray())
        {
            UnregisterHotKey(Handle, _registrations[removed].Id);
            _registrations.Remove(removed);
        }
        foreach (var entry in wanted)
        {
            // An already registered combo keeps its id and only has its binding list swapped.
            if (_registrations.TryGetValue(entry.Key, out var registered)) { registered.Bindings = entry.Value; continue; }
            // Picks the lowest free id from 2000 upward; with 2000 and 2001 taken, the new id is
            // 2002.
            int id = 2000;
            while (_registrations.Values.Any(existing => existing.Id == id)) id++;
            // Every binding in the group has the same Combo, which is built from Modifiers and
            // Key, so the first one's values serve for all.
            var firstBinding = entry.Value[0];
            if (RegisterHotKey(Handle, id, firstBinding.Modifiers | MOD_NOREPEAT, firstBinding.Key)) _registrations[entry.Key] = new Registration { Id = id, Bindings = entry.Value };
            else
            {
                // The Win32 error code is appended, and every binding in the group receives the
                // message.
                var error = StringTable.GetString868() + Marshal.GetLastWin32Error();
                foreach (var binding in entry.Value) binding.Error = error;
            }
        }
    }

    protected override void WndProc(ref Message message)
    {
        if (message.Msg == WM_HOTKEY)
        {
            var id = message.WParam.ToInt32();
            var registration = _registrations.Values.FirstOrDefault(item => item.Id == id);
            if (registration is not null)
            {
                // The foreground process is checked first, so it overrides the supplied active
                // source.
                var source = ActiveSystemSource() ?? _activeSource();
                // If no binding belongs to that source, the group's first binding fires instead.
                var binding = registration.Bindings.FirstOrDefault(item => item.Source == source) ?? registration.Bindings.First();
                _callback(binding.Source, binding.Action);
            }
        }
        base.WndProc(ref message);
    }

    private static string? ActiveSystemSource()
    {
        try
        {
            // Any failure, such as the process exiting or access being refused, is swallowed and
            // yields null.
            GetWindowThreadProcessId(GetForegroundWindow(), out var processId);
            using var process = Process.GetProcessById((int)processId);
            if (process.ProcessName.Equals(StringTable.GetString869(), StringComparison.OrdinalIgnoreCase) || process.ProcessName.StartsWith(StringTable.GetString870(), StringComparison.OrdinalIgnoreCase)) return StringTable.GetString461();
            if (process.ProcessName.Equals(StringTable.GetString267(), StringComparison.OrdinalIgnoreCase)) return StringTable.GetString267();
        }
        catch { }
        return null;
    }

    protected override void Dispose(bool disposing)
    {
        // A dispose from another thread re-runs on the handle's thread, where the hotkeys were
        // registered.
        if (disposing && IsHandleCreated && InvokeRequired) { Invoke(() => Dispose()); return; }
        if (disposing) _captureTimer.Dispose();
        if (IsHandleCreated) foreach (var registration in _registrations.Values) UnregisterHotKey(Handle, registration.Id);
        _registrations.Clear();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Splits on '+' and compares tokens in uppercase. Modifier tokens OR in RegisterHotKey
    /// modifier bits, and exactly one key token is allowed.
    /// </summary>
    internal static bool TryParseHotkey(string text, out uint modifiers, out uint key)
    {
        modifiers = 0u; key = 0u;
        var names = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        { { StringTable.GetString871(), 0x20 }, { StringTable.GetString872(), 0x1B }, { StringTable.GetString873(), 0x0D }, { StringTable.GetString874(), 0x0D }, { StringTable.GetString875(), 0x09 }, { StringTable.GetString876(), 0x25 }, { StringTable.GetString877(), 0x26 }, { StringTable.GetString878(), 0x27 }, { StringTable.GetString879(), 0x28 }, { StringTable.GetString880(), 0x24 }, { StringTable.GetString881(), 0x23 }, { StringTable.GetString882(), 0x21 }, { StringTable.GetString883(), 0x22 }, { StringTable.GetString884(), 0x2D }, { StringTable.GetString885(), 0x2E }, { StringTable.GetString886(), 0x08 }, { StringTable.GetString887(), 0x13 }, { StringTable.GetString888(), 0x14 }, { StringTable.GetString889(), 0x91 }, { StringTable.GetString890(), 0x2C }, { StringTable.GetString891(), 0xBC }, { StringTable.GetString400(), 0xBC }, { StringTable.GetString892(), 0xBE }, { StringTable.GetString142(), 0xBE }, { StringTable.GetString893(), 0xBA }, { StringTable.GetString894(), 0xBB }, { StringTable.GetString182(), 0xBD }, { StringTable.GetString125(), 0xBF }, { StringTable.GetString895(), 0xC0 }, { StringTable.GetString896(), 0xDB }, { StringTable.GetString728(), 0xDC }, { StringTable.GetString897(), 0xDD }, { StringTable.GetString898(), 0xDE }, { StringTable.GetString899(), 0x6B }, { StringTable.GetString900(), 0x6D }, { StringTable.GetString901(), 0x6A }, { StringTable.GetString902(), 0x6F }, { StringTable.GetString903(), 0x6E }, { StringTable.GetString904(), 0xAF }, { StringTable.GetString905(), 0xAE }, { StringTable.GetString906(), 0xAD }, { StringTable.GetString907(), 0xB3 }, { StringTable.GetString908(), 0xB0 }, { StringTable.GetString909(), 0xB1 }
        };
        foreach (var raw in text.Split('+'))
        {
            var token = raw.Trim().ToUpperInvariant();
            if (token == StringTable.GetString910() || token == StringTable.GetString911()) { modifiers |= 0x0002; continue; }
            if (token == StringTable.GetString912()) { modifiers |= 0x0001; continue; }
            if (token == StringTable.GetString913()) { modifiers |= 0x0004; continue; }
            if (token == StringTable.GetString914() || token == StringTable.GetString915()) { modifiers |= 0x0008; continue; }
            // A second key token fails the whole parse.
            if (key != 0) return false;
            if (names.TryGetValue(token, out var named)) key = named;
            else if (token.StartsWith(StringTable.GetString916()) && int.TryParse(token[1..], out var number) && number >= 1 && number <= 24) key = (uint)(0x70 + number - 1);
            else if (token.Length == 4 && token.StartsWith(StringTable.GetString917()) && char.IsAsciiDigit(token[3])) key = 0x60u + (uint)(token[3] - '0');
            else if (token.Length == 1 && (char.IsAsciiLetterUpper(token[0]) || char.IsDigit(token[0]))) key = token[0];
            else return false;
        }
        // Empty text or modifiers alone leave key at 0 and fail.
        return key != 0;
    }

    /// <summary>
    /// Combo joins Modifiers and Key with a separator and serves as the dictionary key. Error is
    /// mutable so registration failures can be recorded on the binding.
    /// </summary>
    private sealed class Binding { public string Source = ""; public string Action = ""; public uint Modifiers; public uint Key; public string? Error; public bool Disabled; public string Combo => $"{Modifiers}{StringTable.GetString398()}{Key}"; }
    private sealed class Registration { public int Id; public List<Binding> Bindings = []; }
}
