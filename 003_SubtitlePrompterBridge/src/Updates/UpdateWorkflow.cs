using App.Text;
using Subtitles;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Updates;

// The worker's steps: check the manifest, download, verify and stage, close the host, install, start the host again.
internal sealed class UpdateWorkflow(PackageUpdater platform, UpdateDownloader download, string manualUrl)
{
    public async Task RunAsync(string currentVersion, string expectedVersion, string directory, Action<ProgressReport> report, CancellationToken token)
    {
        try
        {
            report(new ProgressReport(StringTable.GetString345(), null, "", "", true));
            var manifest = UpdateHelpers.ReadManifest(await download.DownloadManifestTextAsync(token), currentVersion, expectedVersion, null);
            var package = Path.Combine(directory, manifest.PanelOnly ? "package.zip" : "package.exe");
            report(new ProgressReport(StringTable.GetString1139(), 0, "", "", true));
            await download.DownloadPackageAsync(manifest, package, value => report(new ProgressReport(StringTable.GetString1139(), value, "", "", true)), token);
            report(new ProgressReport(StringTable.GetString1140(), null, "", "", true));
            var release = platform.FindInstalledRelease(manifest.Version);
            if (release != null)
                await platform.InstallPackageAsync(package, new UpdateOffer(manifest, release), report, token);
            else
            {
                await platform.StagePackageAsync(package, manifest, token);
                if (platform.Deferred)
                {
                    await platform.InstallEarlyPanelsAsync(report, token);
                    await platform.InstallRemainingAsync(report, token);
                }
                else
                {
                    await platform.CloseHostAsync(token);
                    report(new ProgressReport(StringTable.GetString352(), null, "", "", false));
                    await platform.InstallFilesAsync(value => report(new ProgressReport(StringTable.GetString352(), value, "", "", false)));
                    report(new ProgressReport(StringTable.GetString1141(), null, "", "", false));
                    await platform.ReopenHostAsync();
                }
            }
            if (platform.Deferred) UpdateHelpers.WriteJsonAtomically(Path.Combine(directory, StringTable.GetString1104()), new { finished = true });
            report(new ProgressReport(platform.Deferred ? StringTable.GetString1144() : StringTable.GetString333(), 100, "", "", false));
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
            await RestoreHostAsync();
            report(new ProgressReport(StringTable.GetString334(), null, "", "", false));
        }
        catch (Exception exception)
        {
            await RestoreHostAsync();
            string code = exception is UpdateException named ? named.Code : exception is UnauthorizedAccessException ? StringTable.GetString354() : StringTable.GetString353();
            report(new ProgressReport(StringTable.GetString203(), null, code, manualUrl, false));
        }
    }

    // A host closed for the update is started again when the update stops.
    private async Task RestoreHostAsync()
    {
        try { await platform.ReopenHostAsync(); }
        catch (Exception) { }
    }
}

internal static class PackageExtractor
{
    internal static List<StagedFile> Extract(string package, UpdateOffer offer, UpdateJob job, string folder)
    {
        UpdateHelpers.VerifyFileIntegrity(package, offer.Manifest);
        try
        {
            using var zip = ZipFile.OpenRead(package);
            foreach (var entry in zip.Entries)
            {
                var path = UpdateHelpers.ResolveSafePath(folder, entry.FullName);
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                if (entry.Name.Length > 0) entry.ExtractToFile(path);
            }
        }
        catch (InvalidDataException e) { throw new UpdateException(StringTable.GetString1032(), e); }
        return PackageUpdater.BuildFileList(folder, job, offer.Release.Version, offer.Manifest.BaseVersion);
    }
}

// Copies staged files over their targets, keeping each replaced file in the folder, and puts them back when one fails.
internal sealed class PanelInstaller(string folder)
{
    public void Commit(List<StagedFile> files, Action<int>? progress, Action<string>? log)
    {
        var done = new List<StagedFile>();
        try
        {
            foreach (var file in files)
            {
                var backup = File.Exists(file.Target) ? Path.Combine(folder, done.Count + ".bak") : null;
                if (backup != null) File.Copy(file.Target, backup, true);
                done.Add(file with { Backup = backup });
                Directory.CreateDirectory(Path.GetDirectoryName(file.Target)!);
                File.Copy(file.Source, file.Target, true);
                log?.Invoke(file.Target);
                progress?.Invoke(done.Count * 100 / files.Count);
            }
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            try
            {
                foreach (var file in Enumerable.Reverse(done))
                    if (file.Backup != null) File.Copy(file.Backup, file.Target, true);
                    else File.Delete(file.Target);
            }
            catch (Exception r) when (r is IOException or UnauthorizedAccessException) { throw new UpdateException(StringTable.GetString1049(), r); }
            throw new UpdateException(StringTable.GetString1047(), e);
        }
    }
}
