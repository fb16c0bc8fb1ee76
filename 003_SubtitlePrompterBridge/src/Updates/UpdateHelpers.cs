using App.Text;
using Licensing;
using Subtitles;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Updates;

internal sealed class UpdateException(string code, Exception? inner) : Exception(code, inner)
{
    public string Code { get; } = code;
}

internal sealed record StagedFile(string Source, string Target, string Sha256, string? Backup);

internal sealed class JobAction<TAction, TJobId>(TAction action, TJobId jobId)
{
    public TAction action { get; } = action;
    public TJobId jobId { get; } = jobId;
}

internal static class UpdateHelpers
{
    internal static string ResolveSafePath(string root, string relative)
    {
        var path = Path.GetFullPath(Path.Combine(root, relative));
        if (!PackageUpdater.IsPathInside(path, root)) throw new UpdateException(StringTable.GetString1036(), null);
        return path;
    }

    internal static Version? ParseVersion(string? text) => Version.TryParse(text?.Split('+')[0], out var version) ? version : null;

    // Folders marked for removal, and folders that hold no job (the backups of installed panels).
    internal static void PurgeStaleDirectories(string root)
    {
        if (!Directory.Exists(root)) return;
        foreach (var folder in Directory.GetDirectories(root))
        {
            if (TempFolders.IsWorkerRunning(folder) || !TempFolders.IsMarkedForRemoval(folder) && (File.Exists(Path.Combine(folder, StringTable.GetString311())) || TempFolders.IsPending(folder))) continue;
            try { Directory.Delete(folder, true); }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }

    internal static void WriteJsonAtomically<T>(string path, T value)
    {
        var temp = path + "." + Guid.NewGuid().ToString(StringTable.GetString105()) + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(value));
        if (File.Exists(path)) File.Replace(temp, path, null);
        else File.Move(temp, path);
    }

    internal static Uri ParseSecureUri(string? text) => Uri.TryCreate(text, UriKind.Absolute, out var uri) && uri.Scheme == Uri.UriSchemeHttps ? uri : throw new UpdateException(StringTable.GetString320(), null);

    internal static string ComputeFileSha256(string path)
    {
        return Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(path))).ToLowerInvariant();
    }

    internal static void EnsureNoReparsePoints(string path) => CacheCleaner.EnsureNoReparsePointInPath(path);

    internal static void VerifyFileIntegrity(string path, PackageManifest manifest)
    {
        if (!ComputeFileSha256(path).Equals(manifest.Sha256, StringComparison.OrdinalIgnoreCase)) throw new UpdateException(StringTable.GetString1035(), null);
    }

    internal static PackageManifest ReadManifest(string text, string currentVersion, string expectedVersion, JsonSerializerOptions? options)
    {
        PackageManifest? manifest;
        try { manifest = JsonSerializer.Deserialize<PackageManifest>(text, options); }
        catch (JsonException e) { throw new UpdateException(StringTable.GetString1033(), e); }
        var version = ParseVersion(manifest?.Version);
        if (version == null || manifest!.Url == null || !Regex.IsMatch(manifest.Sha256 ?? "", "^[0-9a-fA-F]{64}$") || (manifest.PanelOnly && ParseVersion(manifest.BaseVersion) == null))
            throw new UpdateException(StringTable.GetString1033(), null);
        if (version <= ParseVersion(currentVersion)) throw new UpdateException(StringTable.GetString337(), null);
        if (version != ParseVersion(expectedVersion)) throw new UpdateException(StringTable.GetString1024(), null);
        return manifest;
    }
}

// Marker files in a job folder: "pending" while a deferred job waits for the Bridge to close, "remove" once it may be deleted.
internal static class TempFolders
{
    internal static bool IsPending(string folder) => File.Exists(Path.Combine(folder, "pending"));

    internal static bool IsMarkedForRemoval(string folder) => File.Exists(Path.Combine(folder, "remove"));

    // The pending job's id, or "" when there is none.
    internal static string FindPendingJobId(string root)
    {
        if (!Directory.Exists(root)) return "";
        foreach (var folder in Directory.GetDirectories(root))
            if (IsPending(folder) && !IsMarkedForRemoval(folder)) return Path.GetFileName(folder);
        return "";
    }

    // Whether the job still has its worker, or needs none since it finished as scheduled (finished.json, which Launch reads).
    internal static bool HasWorkerOrFinished(string folder) => IsWorkerRunning(folder) || File.Exists(Path.Combine(folder, StringTable.GetString1104()));

    // Whether the worker that wrote its pid and start time into the job folder is still running.
    internal static bool IsWorkerRunning(string folder)
    {
        try
        {
            using var status = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, StringTable.GetString314())));
            using var process = Process.GetProcessById(status.RootElement.GetProperty(StringTable.GetString315()).GetInt32());
            // Mono works out another process's start time afresh each time, a fraction of a millisecond apart.
            return Math.Abs(process.StartTime.ToUniversalTime().Ticks - status.RootElement.GetProperty(StringTable.GetString316()).GetInt64()) < TimeSpan.TicksPerSecond && !process.HasExited;
        }
        catch (Exception e) when (e is IOException or JsonException or ArgumentException or InvalidOperationException or KeyNotFoundException or UnauthorizedAccessException) { return false; }
    }

    internal static void Prepare(string folder) => File.WriteAllText(Path.Combine(folder, "pending"), "");

    internal static void Remove(string folder)
    {
        ScheduleRemoval(folder);
        File.Delete(Path.Combine(folder, "pending"));
    }

    internal static void ScheduleRemoval(string folder) => File.WriteAllText(Path.Combine(folder, "remove"), "");
}
