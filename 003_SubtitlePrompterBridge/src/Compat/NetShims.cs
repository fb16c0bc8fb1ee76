// The APIs of newer .NET that net48 lacks, so that the Bridge's own lines build and run on Mono as written.
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    internal sealed class UnconditionalSuppressMessageAttribute(string category, string checkId) : Attribute
    {
        public string Category { get; } = category;
        public string CheckId { get; } = checkId;
        public string Justification { get; set; }
    }
}

namespace System.Threading.Tasks
{
    internal sealed class TaskCompletionSource(TaskCreationOptions options)
    {
        private readonly TaskCompletionSource<object> inner = new(options);
        public Task Task => inner.Task;
        public bool TrySetResult() => inner.TrySetResult(null);
    }
}

internal static class NetShims
{
    extension(Environment)
    {
        public static string ProcessPath => Assembly.GetEntryAssembly()?.Location;
    }

    extension(Math)
    {
        public static int Clamp(int value, int min, int max) => min > max ? throw new ArgumentException() : value < min ? min : value > max ? max : value;
    }

    extension(OperatingSystem)
    {
        public static bool IsWindows() => Environment.OSVersion.Platform == PlatformID.Win32NT;
    }

    extension(Path)
    {
        public static bool IsPathFullyQualified(string path) => path.Length >= 3 && path[1] == ':' && (path[2] == '\\' || path[2] == '/') && char.IsLetter(path[0])
            || path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal)
            || Path.DirectorySeparatorChar == '/' && path.StartsWith("/", StringComparison.Ordinal);

        public static string TrimEndingDirectorySeparator(string path) => path.Length > 1 && (path.EndsWith("\\", StringComparison.Ordinal) || path.EndsWith("/", StringComparison.Ordinal)) && path != Path.GetPathRoot(path) ? path.Substring(0, path.Length - 1) : path;
    }

    extension(File)
    {
        public static void Move(string source, string destination, bool overwrite)
        {
            if (overwrite && File.Exists(destination)) File.Delete(destination);
            File.Move(source, destination);
        }
    }

    extension(string)
    {
        public static string Join(char separator, IEnumerable<string> values) => string.Join(separator.ToString(), values);
    }

    extension(nint value)
    {
        public long ToInt64() => (long)value;
    }

    extension(HttpClient client)
    {
        public async Task<string> GetStringAsync(string uri, CancellationToken token)
        {
            using HttpResponseMessage response = await client.GetAsync(uri, token).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
    }

    extension(Convert)
    {
        public static string ToHexString(byte[] data) => BitConverter.ToString(data).Replace("-", string.Empty);
    }

    extension(SHA256)
    {
        public static byte[] HashData(byte[] data) { using var sha = SHA256.Create(); return sha.ComputeHash(data); }
    }

    extension(double)
    {
        public static bool IsFinite(double value) => !double.IsNaN(value) && !double.IsInfinity(value);
    }

    extension(char)
    {
        public static bool IsAsciiDigit(char c) => c >= '0' && c <= '9';
        public static bool IsAsciiLetterUpper(char c) => c >= 'A' && c <= 'Z';
    }

    extension(ProcessStartInfo info)
    {
        public ArgumentAppender ArgumentList => new(info);
    }

    // net48's dialog keeps no state per client Guid, so the value is only accepted.
    extension(OpenFileDialog dialog)
    {
        public Guid ClientGuid { get => Guid.Empty; set { } }
    }

    extension(HttpContent content)
    {
        public Stream ReadAsStream() => content.ReadAsStreamAsync().GetAwaiter().GetResult();
    }

    extension(Process process)
    {
        public Task WaitForExitAsync(CancellationToken token = default)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            process.EnableRaisingEvents = true;
            process.Exited += (_, _) => done.TrySetResult(true);
            if (process.HasExited) done.TrySetResult(true);
            token.Register(() => done.TrySetCanceled(token));
            return done.Task;
        }
    }

    extension(Stream stream)
    {
        public ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken token) =>
            MemoryMarshal.TryGetArray((ReadOnlyMemory<byte>)buffer, out ArraySegment<byte> segment)
                ? new ValueTask<int>(stream.ReadAsync(segment.Array, segment.Offset, segment.Count, token))
                : throw new NotSupportedException();

        public void Write(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
    }

    extension(string text)
    {
        public string[] Split(char separator, int count) => text.Split(new[] { separator }, count);
    }

    extension<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
    {
        public bool TryAdd(TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key)) return false;
            dictionary.Add(key, value);
            return true;
        }

        public TValue GetValueOrDefault(TKey key, TValue fallback = default) => dictionary.TryGetValue(key, out TValue value) ? value : fallback;

        public bool Remove(TKey key, out TValue value) => dictionary.TryGetValue(key, out value) && dictionary.Remove(key);
    }
}

internal sealed class ArgumentAppender(ProcessStartInfo info) : IEnumerable<string>
{
    public void Add(string argument)
    {
        bool quote = argument.Length == 0 || argument.IndexOfAny(new[] { ' ', '\t', '"' }) >= 0;
        var text = new StringBuilder(info.Arguments.Length == 0 ? string.Empty : " ");
        if (!quote) text.Append(argument);
        else
        {
            text.Append('"');
            int slashes = 0;
            foreach (char c in argument)
            {
                if (c == '\\') { slashes++; continue; }
                text.Append('\\', c == '"' ? slashes * 2 + 1 : slashes).Append(c);
                slashes = 0;
            }
            text.Append('\\', slashes * 2).Append('"');
        }
        info.Arguments += text.ToString();
    }

    public IEnumerator<string> GetEnumerator() => throw new NotSupportedException();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
