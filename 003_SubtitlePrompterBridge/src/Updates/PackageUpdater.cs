/*
 * Runs an update of a bridge tool and its panels from inside the tool's own process. The static
 * CreateJob inspects the host process, install folders and registry to build an UpdateJob.
 * StagePackageAsync then verifies a package and fills either the staged file list, the early panel
 * list or the installer fields. InstallEarlyPanelsAsync, CloseHostAsync, InstallRemainingAsync or
 * InstallFilesAsync, and ReopenHostAsync then commit those files and restart the host. Most steps
 * first wait for or reject other bridge processes, and StartHostAsync replaces the job record so
 * that later host lookups follow the new process.
 */
using App.Text;
using Licensing;
using Microsoft.Win32;
using Subtitles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace Updates;

/// <summary>
/// The primary constructor takes the job and the working folder that staging, temp preparation and
/// the panel installer all use.
/// </summary>
internal sealed class PackageUpdater(UpdateJob job, string directory) : IPanelProvider, IPanelLoader, IPanelScheduler
{
    /// <summary>
    /// Tool install folder under the per-user local application data folder, built once per process
    /// from two table strings.
    /// </summary>
    internal static readonly string ToolRoot = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        StringTable.GetString270(),
        StringTable.GetString271());
    /// <summary>
    /// Fixed panel location under the roaming application data folder; CreateJob copies it into the
    /// job only when its manifest file exists.
    /// </summary>
    internal static readonly string AuditionRoot = Path.Combine([
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        StringTable.GetString1311(),
        StringTable.GetString1312(),
        StringTable.GetString1313(),
        StringTable.GetString1314()]);
    /// <summary>
    /// Recomputed on every access; stale update folders under it are purged at the start of
    /// staging, install and host start.
    /// </summary>
    internal static string UpdatesRoot => Path.Combine(ToolRoot, StringTable.GetString310());
    /// <summary>
    /// Not readonly because StartHostAsync replaces it with a copy that has a new host id and start
    /// time.
    /// </summary>
    private UpdateJob job = job;
    /// <summary>
    /// Completed by MarkPanelsClosed; continuations run asynchronously so whoever calls
    /// TrySetResult does not run the waiting install loop inline.
    /// </summary>
    private readonly TaskCompletionSource panelsClosed = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly string directory = directory;
    /// <summary>
    /// Stays null until StagePackageAsync or InstallPackageAsync assigns it, so the install methods
    /// need one of those to run first.
    /// </summary>
    private List<StagedFile> files;
    /// <summary>
    /// Panel files that may be committed before the host closes; filled by SelectChangedFiles or by
    /// the panel-only branch of staging.
    /// </summary>
    private List<StagedFile> earlyPanels = [];
    /// <summary>
    /// Set when CloseHostAsync closed the host or found none running; ReopenHostAsync starts a host
    /// only when this is true.
    /// </summary>
    private bool hostClosed;
    /// <summary>
    /// Starts from the job and may be replaced by the project the running host reports in
    /// CloseHostAsync; StartHostAsync passes it to the new host.
    /// </summary>
    private string projectPath = job.ProjectPath;
    /// <summary>
    /// Non-null only when the job requires an installer; it switches InstallFilesAsync to the
    /// installer branch, with installerPath holding the package.
    /// </summary>
    private PackageManifest? installerManifest;
    private string? installerPath;
    public bool Deferred => job.Deferred;
    public bool HasEarlyPanels => earlyPanels.Count > 0;

    /// <summary>
    /// TrySetResult makes repeated calls harmless, whether they come from the polling loop or from
    /// outside.
    /// </summary>
    internal void MarkPanelsClosed() => panelsClosed.TrySetResult();

    /// <summary>
    /// Assembly.Location is empty when the assembly is loaded from a single-file bundle, so an
    /// empty value means a bundled build.
    /// </summary>
    [UnconditionalSuppressMessage("SingleFile", "IL3000", Justification = "Empty Assembly.Location intentionally identifies a bundled Bridge that can be copied as an independent updater.")]
    internal static bool IsBridgeAssemblyBundled() => string.IsNullOrEmpty(typeof(Launcher).Assembly.Location);

    /// <summary>
    /// Reads "key=value" lines, splitting at the first '=' only, so "a=b=c" gives key "a" and value
    /// "b=c"; lines without '=' are ignored and a repeated key makes ToDictionary throw.
    /// </summary>
    internal static bool IsManifestCompatible(IEnumerable<string> manifest, string bridgeVersion, string nativeVersion, string source)
    {
        var entries = manifest.Select(static line => line.Split('=', 2)).Where(static parts => parts.Length == 2).ToDictionary(static parts => parts[0], static parts => parts[1], StringComparer.Ordinal);
        // A missing minimum bridge version entry counts as incompatible, just like a bridge
        // version that is too old.
        if (!entries.TryGetValue(StringTable.GetString1286(), out var required) || UpdateHelpers.ParseVersion(bridgeVersion) < UpdateHelpers.ParseVersion(required))
            return false;
        // Only one source value also needs a native version check; every other source passes once
        // the bridge version is met.
        if (source != StringTable.GetString267()) return true;
        return entries.TryGetValue(StringTable.GetString1287(), out var requiredNative) && !string.IsNullOrEmpty(nativeVersion) && UpdateHelpers.ParseVersion(requiredNative) <= UpdateHelpers.ParseVersion(nativeVersion);
    }

    /// <summary>
    /// The separator appended to the root stops "C:\Foo" from matching "C:\FooBar\x"; a null or
    /// empty root is never matched, the comparison ignores case, and the root path itself does not
    /// count as inside.
    /// </summary>
    internal static bool IsPathInside(string path, string? root) => !string.IsNullOrEmpty(root) && Path.GetFullPath(path).StartsWith(Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Keeps only files whose target is missing or has a different SHA-256. Early panels are taken
    /// from those files only when the staged marker file is compatible with the running bridge and
    /// native versions.
    /// </summary>
    private void SelectChangedFiles(string folder)
    {
        var compatible = IsManifestCompatible(File.ReadAllLines(Path.Combine(folder, StringTable.GetString239())), FileVersionInfo.GetVersionInfo(job.BridgeExe).ProductVersion, job.NativeVersion, job.Source);
        files = files.Where(static file => !File.Exists(file.Target) || UpdateHelpers.ComputeFileSha256(file.Target) != file.Sha256).ToList();
        earlyPanels = compatible ? files.Where(IsPanelFile).ToList() : [];
    }

    /// <summary>
    /// The panel root depends on the job source: one source uses the fixed panel location, every
    /// other source uses the panel folder.
    /// </summary>
    private bool IsPanelFile(StagedFile file) => IsPathInside(file.Target, job.Source == StringTable.GetString461() ? job.AuditionRoot : job.ReaperPanelRoot);

    private bool IsAuditionFile(StagedFile file) => IsPathInside(file.Target, job.AuditionRoot);

    /// <summary>
    /// Prepares the working folder even when nothing is early. It then polls until no other bridge
    /// process remains, or until MarkPanelsClosed is called from outside, and commits the early
    /// panels.
    /// </summary>
    public async Task InstallEarlyPanelsAsync(Action<ProgressReport> report, CancellationToken token)
    {
        TempFolders.Prepare(directory);
        if (earlyPanels.Count == 0) return;
        try
        {
            // EnsureNoOtherBridges throws the filtered code while any other bridge runs; reaching
            // MarkPanelsClosed means none was found.
            EnsureNoOtherBridges(-1);
            MarkPanelsClosed();
        }
        catch (UpdateException e) when (e.Code == StringTable.GetString1166()) { }
        // The progress report is sent after the first check, so it is only shown when panels are
        // still held open.
        report(new ProgressReport(StringTable.GetString1142(), null, StringTable.GetString46(), StringTable.GetString46(), true));
        while (!panelsClosed.Task.IsCompleted)
        {
            token.ThrowIfCancellationRequested();
            try
            {
                EnsureNoOtherBridges(-1);
                MarkPanelsClosed();
            }
            catch (UpdateException e) when (e.Code == StringTable.GetString1166()) { }
            // Wakes after at most 500 ms, or earlier when the panels are marked closed; a
            // cancelled token ends the delay and the next loop check throws.
            await Task.WhenAny(panelsClosed.Task, Task.Delay(500, token));
        }
        token.ThrowIfCancellationRequested();
        // The backup folder is a new GUID-named sibling of the working folder, so earlier runs
        // cannot collide with it.
        var backup = Path.Combine(Path.GetDirectoryName(directory)!, Guid.NewGuid().ToString(StringTable.GetString105()));
        Directory.CreateDirectory(backup);
        new PanelInstaller(backup).Commit(earlyPanels, null, null);
        // Removes the committed panels so InstallRemainingAsync does not install them again; they
        // are the same instances, so Except matches them.
        files = files.Except(earlyPanels).ToList();
        // Caches are cleared only when at least one committed panel lies under the fixed panel
        // location.
        if (earlyPanels.Any(IsAuditionFile))
            CacheCleaner.ClearCaches(Path.GetTempPath(), null);
    }

    /// <summary>
    /// Does nothing but remove the temp folder when no files remain and no installer is pending.
    /// Otherwise it retries every second until no other bridge runs, then installs with progress.
    /// An exception skips the folder removal.
    /// </summary>
    public async Task InstallRemainingAsync(Action<ProgressReport> report, CancellationToken token)
    {
        if (files.Count > 0 || installerManifest != null)
        {
            report(new ProgressReport(StringTable.GetString1143(), null, StringTable.GetString46(), StringTable.GetString46(), false));
            while (true)
            {
                token.ThrowIfCancellationRequested();
                try
                {
                    EnsureNoOtherBridges(-1);
                    break;
                }
                catch (UpdateException e) when (e.Code == StringTable.GetString1166()) { }
                await Task.Delay(1000, token);
            }
            report(new ProgressReport(StringTable.GetString352(), null, StringTable.GetString46(), StringTable.GetString46(), false));
            await InstallFilesAsync(value => report(new ProgressReport(StringTable.GetString352(), value, StringTable.GetString46(), StringTable.GetString46(), false)));
        }
        TempFolders.Remove(directory);
    }

    /// <summary>
    /// Returns the release recorded under the tool root only for a deferred job with no installer
    /// and no file at the checked version folder path. The stored version must equal the requested
    /// one and its build must be supported; malformed JSON makes the deserializer throw.
    /// </summary>
    public ReleaseInfo? FindInstalledRelease(string version)
    {
        if (!job.Deferred || job.RequiresInstaller ||
            File.Exists(Path.Combine(VersionFolder(StringTable.GetString1288()), StringTable.GetString1289())))
            return null;
        var manifestPath = UpdateHelpers.ResolveSafePath(job.ToolRoot, StringTable.GetString1069());
        if (!File.Exists(manifestPath)) return null;
        var candidate = JsonSerializer.Deserialize<ReleaseInfo>(File.ReadAllBytes(manifestPath));
        return candidate?.Version == version && ReleaseInfo.IsSupportedBuild(candidate.Build) ? candidate : null;
    }

    /// <summary>
    /// Alternative to staging: it waits until no other bridge runs, extracts the package into a
    /// fresh folder with PackageExtractor and installs the result straight away.
    /// </summary>
    public async Task InstallPackageAsync(string package, UpdateOffer offer, Action<ProgressReport> report, CancellationToken token)
    {
        UpdateHelpers.PurgeStaleDirectories(UpdatesRoot);
        report(new ProgressReport(StringTable.GetString1143(), null, StringTable.GetString46(), StringTable.GetString46(), true));
        while (true)
        {
            token.ThrowIfCancellationRequested();
            try
            {
                EnsureNoOtherBridges(-1);
                break;
            }
            catch (UpdateException e) when (e.Code == StringTable.GetString1166()) { }
            await Task.Delay(1000, token);
        }
        // The GUID suffix gives each extraction its own folder inside the working folder.
        var folder = UpdateHelpers.ResolveSafePath(directory, StringTable.GetString1317() + Guid.NewGuid().ToString(StringTable.GetString105()));
        Directory.CreateDirectory(folder);
        files = PackageExtractor.Extract(package, offer, job, folder);
        token.ThrowIfCancellationRequested();
        report(new ProgressReport(StringTable.GetString352(), null, StringTable.GetString46(), StringTable.GetString46(), false));
        await InstallFilesAsync(value => report(new ProgressReport(StringTable.GetString352(), value, StringTable.GetString46(), StringTable.GetString46(), false)));
    }

    /// <summary>
    /// Normalises the version through ParseVersion; when that returns null, the null-conditional
    /// call adds nothing between the two table strings.
    /// </summary>
    private static string VersionFolder(string version) => UpdateHelpers.ResolveSafePath(ToolRoot, StringTable.GetString1290() + UpdateHelpers.ParseVersion(version)?.ToString() + StringTable.GetString1291());

    /// <summary>
    /// OpenSubKey returns null when the key is absent, which is why callers read it with
    /// null-conditional access.
    /// </summary>
    private static RegistryKey? OpenBridgeKey() => Registry.LocalMachine.OpenSubKey(StringTable.GetString1292());

    /// <summary>
    /// Accepts a fully qualified path that lacks a given prefix and equals the expected or
    /// configured folder after full-path normalisation, with trailing separators trimmed and case
    /// ignored. For example "C:\A\" matches "c:\a".
    /// </summary>
    internal static bool IsTrustedPath(string actual, string? configured, string expected)
    {
        if (!Path.IsPathFullyQualified(actual) || actual.StartsWith(StringTable.GetString553(), StringComparison.Ordinal))
            return false;
        return Matches(expected) || Matches(configured);

        bool Matches(string? candidate) => !string.IsNullOrWhiteSpace(candidate) && Path.IsPathFullyQualified(candidate)
            && Path.TrimEndingDirectorySeparator(Path.GetFullPath(actual)).Equals(Path.TrimEndingDirectorySeparator(Path.GetFullPath(candidate)), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Rejects reparse points first, then creates a uniquely named probe with CreateNew and
    /// DeleteOnClose, so disposing removes it. Only UnauthorizedAccessException yields false; other
    /// I/O errors propagate.
    /// </summary>
    private static bool IsWritableFolder(string folder)
    {
        UpdateHelpers.EnsureNoReparsePoints(folder);
        var probe = Path.Combine(folder, StringTable.GetString1293() + Guid.NewGuid().ToString(StringTable.GetString105()));
        try
        {
            using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, FileOptions.DeleteOnClose)) { }
            return true;
        }
        catch (UnauthorizedAccessException) { return false; }
    }

    /// <summary>
    /// Panel-only packages apply only to a deferred job whose bridge version equals the package
    /// base version. The panel location must be unset or writable, and when the panel folder exists
    /// the native DLL must exist and its hash must match the manifest, ignoring case.
    /// </summary>
    internal bool CanApplyPanelOnly(PackageManifest manifest) => job.Deferred
        && manifest.BaseVersion == FileVersionInfo.GetVersionInfo(job.BridgeExe).ProductVersion
        && (job.AuditionRoot.Length == 0 || IsWritableFolder(job.AuditionRoot))
        && (!Directory.Exists(job.ReaperPanelRoot) || (File.Exists(job.NativeDll) && UpdateHelpers.ComputeFileSha256(job.NativeDll).Equals(manifest.NativeSha256, StringComparison.OrdinalIgnoreCase)));
    /// <summary>
    /// The expected version must be strictly newer than the installed bridge executable. When a
    /// panel location is set, it must also not be older than the version in that location's XML
    /// manifest, and it must be strictly newer unless the job is deferred. For example, 2.0 against
    /// 2.0 passes only when deferred. The XML reader forbids DTDs and has no resolver.
    /// </summary>
    internal static void ValidateJob(UpdateJob job)
    {
        var expected = UpdateHelpers.ParseVersion(job.ExpectedVersion);
        if (!File.Exists(job.BridgeExe)) throw new UpdateException(StringTable.GetString344(), null);
        if (expected <= UpdateHelpers.ParseVersion(FileVersionInfo.GetVersionInfo(job.BridgeExe).ProductVersion)) throw new UpdateException(StringTable.GetString337(), null);
        if (job.AuditionRoot.Length != 0)
        {
            var currentPath = Path.Combine(job.AuditionRoot, StringTable.GetString1299(), StringTable.GetString1300());
            var settings = new XmlReaderSettings{DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null};
            using var reader = XmlReader.Create(currentPath, settings);
            var current = UpdateHelpers.ParseVersion(XDocument.Load(reader).Root?.Attribute(StringTable.GetString1301())?.Value);
            if (expected < current || (!job.Deferred && expected == current)) throw new UpdateException(StringTable.GetString337(), null);
        }
    }
    /// <summary>
    /// Matches on any of three process names, ignoring case; no path check happens here.
    /// </summary>
    internal static bool IsBridgeProcess(Process process) => process.ProcessName.Equals(StringTable.GetString267(), StringComparison.OrdinalIgnoreCase) || process.ProcessName.Equals(StringTable.GetString870(), StringComparison.OrdinalIgnoreCase) || process.ProcessName.Equals(StringTable.GetString1294(), StringComparison.OrdinalIgnoreCase);
    /// <summary>
    /// Passing -1 excludes no process, since process ids are never negative. Each process is
    /// disposed, a bridge with at least one thread throws the "other bridge" code, and a process
    /// that exits during the check is skipped through InvalidOperationException.
    /// </summary>
    internal static void EnsureNoOtherBridges(int current) { foreach (var process in Process.GetProcesses()) using (process) try { if (IsBridgeProcess(process) && process.Id != current && process.Threads.Count > 0) throw new UpdateException(StringTable.GetString1166(), null); } catch (InvalidOperationException) { } }
    /// <summary>
    /// Builds the job from the running process: it checks the process folder, finds and validates
    /// the host process, locates the native DLL and panel folder, works out the highest known
    /// version and decides whether an installer is needed.
    /// </summary>
    internal static UpdateJob CreateJob(JsonElement identity, string host, int hostPid = 0, string hostVersion = "")
    {
        using var bridgeKey = OpenBridgeKey();
        var processFolder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(AppContext.BaseDirectory));
        // Requires a 64-bit process running from the tool root or from the folder configured in
        // the registry.
        if (!Environment.Is64BitProcess || !IsTrustedPath(processFolder, bridgeKey?.GetValue(StringTable.GetString1295()) as string, ToolRoot)) throw new UpdateException(StringTable.GetString344(), null);
        if (!IsBridgeAssemblyBundled()) throw new UpdateException(StringTable.GetString344(), null);
        UpdateHelpers.EnsureNoReparsePoints(processFolder);
        UpdateHelpers.PurgeStaleDirectories(UpdatesRoot);
        // One host value passes its pid directly; other hosts give it in the identity JSON, and
        // for one host the browser pid resolver supplies the process actually used.
        var foregroundProcessId = host == StringTable.GetString267() ? hostPid : identity.GetProperty(StringTable.GetString315()).GetInt32();
        if (host == StringTable.GetString461()) foregroundProcessId = WindowManager.ResolveBrowserPids(foregroundProcessId).Item2;
        if (foregroundProcessId <= 0) throw new UpdateException(StringTable.GetString353(), null);
        var process = Process.GetProcessById(foregroundProcessId);
        try
        {
            // The == and != operators group left to right, so this throws when "host is the first
            // value" and "process has that name" disagree.
            if (!IsBridgeProcess(process) || host == StringTable.GetString267() != process.ProcessName.Equals(StringTable.GetString267(), StringComparison.OrdinalIgnoreCase)) throw new UpdateException(StringTable.GetString353(), null);
            var foregroundImage = process.MainModule!.FileName;
            var nativeDll = StringTable.GetString46();
            if (host == StringTable.GetString267())
            {
                // Takes the native DLL path from the host's loaded modules; the last module with
                // that name wins, and none found is an error.
                foreach (ProcessModule module in process.Modules)
                    if (module.ModuleName.Equals(StringTable.GetString1296(), StringComparison.OrdinalIgnoreCase))
                        nativeDll = module.FileName;
                if (nativeDll.Length == 0)
                    throw new UpdateException(StringTable.GetString344(), null);
            }
            else
            {
                // Without that host, a registry path is used only if it is fully qualified, has
                // the expected file name and exists; otherwise the default path under roaming data
                // is used if present, and the DLL stays empty if neither exists.
                var preferred = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.GetString568(), StringTable.GetString1297(), StringTable.GetString1296());
                var configured = bridgeKey?.GetValue(StringTable.GetString1298()) as string;
                if (Path.IsPathFullyQualified(configured ?? StringTable.GetString46()) && Path.GetFileName(configured).Equals(Path.GetFileName(preferred), StringComparison.OrdinalIgnoreCase) && File.Exists(configured)) nativeDll = configured;
                else if (File.Exists(preferred)) nativeDll = preferred;
            }
            var auditionRoot = File.Exists(Path.Combine(AuditionRoot, StringTable.GetString1299(), StringTable.GetString1300()))
                ? AuditionRoot
                : StringTable.GetString46();
            if (host == StringTable.GetString461() && auditionRoot.Length == 0) throw new UpdateException(StringTable.GetString344(), null);
            // Starts from a base version and raises it to the highest of the panel manifest, the
            // version the host reported and the identity file. For example, 1.2, 1.3 and 1.1 give
            // 1.3.
            var version = StringTable.GetString1288();
            var reportedVersion = host == StringTable.GetString267() ? hostVersion : version;
            if (auditionRoot.Length != 0)
            {
                var manifest = Path.Combine(auditionRoot, StringTable.GetString1299(), StringTable.GetString1300());
                var settings = new XmlReaderSettings{DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null};
                using var reader = XmlReader.Create(manifest, settings);
                var auditionVersion = XDocument.Load(reader).Root?.Attribute(StringTable.GetString1301())?.Value ?? version;
                if (UpdateHelpers.ParseVersion(auditionVersion) > UpdateHelpers.ParseVersion(version)) version = auditionVersion;
            }
            if (UpdateHelpers.ParseVersion(reportedVersion) > UpdateHelpers.ParseVersion(version)) version = reportedVersion;
            if (nativeDll.Length != 0)
            {
                // The identity file is looked up in the version folder first and in the process
                // folder second.
                var identityPath = UpdateHelpers.ResolveSafePath(VersionFolder(StringTable.GetString1288()), StringTable.GetString1302());
                if (!File.Exists(identityPath)) identityPath = UpdateHelpers.ResolveSafePath(processFolder, StringTable.GetString1303());
                if (File.Exists(identityPath))
                {
                    using var document = JsonDocument.Parse(File.ReadAllText(identityPath));
                    var identityVersion = document.RootElement.GetProperty(StringTable.GetString1023()).GetString()!;
                    if (UpdateHelpers.ParseVersion(identityVersion) > UpdateHelpers.ParseVersion(version)) version = identityVersion;
                }
            }
            // Tests each non-empty folder that will be written; if any is not writable, the job
            // needs an installer.
            var writableFolders = new[]{processFolder, auditionRoot, Path.GetDirectoryName(nativeDll)}
                .Where(static path => !string.IsNullOrEmpty(path)).Select(IsWritableFolder).ToArray();
            var requiresInstaller = writableFolders.Contains(false);
            var current = Process.GetCurrentProcess();
            try
            {
                var projectPath = identity.TryGetProperty(StringTable.GetString1304(), out var project)
                    && project.ValueKind == JsonValueKind.String
                    ? project.GetString()
                    : StringTable.GetString46();
                // UTC start ticks are stored with each pid so FindHost can tell the same process
                // from a later one that reuses the id.
                return new(Guid.NewGuid().ToString(StringTable.GetString105()), foregroundProcessId, process.StartTime.ToUniversalTime().Ticks,
                    foregroundImage, host, version,
                    StringTable.GetString46(), current.Id, current.StartTime.ToUniversalTime().Ticks,
                    Environment.ProcessPath!, processFolder,
                    nativeDll, auditionRoot, StringTable.GetString342(), new(), projectPath ?? StringTable.GetString46(),
                    StringTable.GetString355(), false, hostVersion, requiresInstaller);
            }
            finally { current.Dispose(); }
        }
        finally { process.Dispose(); }
    }
    /// <summary>
    /// Returns the host only when pid, start time and image path all match; a different process
    /// under that pid throws, and a pid with no process (ArgumentException) gives null. The caller
    /// disposes the result.
    /// </summary>
    private Process? FindHost()
    {
        try
        {
            var process = Process.GetProcessById(job.HostPid);
            if (process.StartTime.ToUniversalTime().Ticks == job.HostStart && process.MainModule!.FileName.Equals(job.HostExe, StringComparison.OrdinalIgnoreCase)) return process;
            process.Dispose();
            throw new UpdateException(StringTable.GetString1177(), null);
        }
        catch (ArgumentException) { return null; }
    }
    /// <summary>
    /// A linked source combines the caller's token with the timeout. A timeout becomes an
    /// UpdateException, while caller cancellation passes through as OperationCanceledException.
    /// </summary>
    internal static async Task WaitForProcessExit(Process process, TimeSpan timeout, CancellationToken token)
    {
        using var wait = CancellationTokenSource.CreateLinkedTokenSource(token);
        wait.CancelAfter(timeout);
        try { await process.WaitForExitAsync(wait.Token); }
        catch (OperationCanceledException) when (!token.IsCancellationRequested) { throw new UpdateException(StringTable.GetString1168(), null); }
    }

    /// <summary>
    /// Validates the job, checks that no other bridge runs (the live host is allowed when not
    /// deferred), verifies the package, then stages either a panel-only zip, an installer or the
    /// output of running the package.
    /// </summary>
    public async Task StagePackageAsync(string package, PackageManifest manifest, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        UpdateHelpers.PurgeStaleDirectories(UpdatesRoot);
        ValidateJob(job);
        if (!job.Deferred) using (var host = FindHost()) EnsureNoOtherBridges(host?.Id ?? -1);
        var folder = Path.Combine(directory, StringTable.GetString1324() + Guid.NewGuid().ToString(StringTable.GetString105()));
        Directory.CreateDirectory(folder);
        // Opened with FileShare.Read and held until the method ends, so nobody can open the
        // package for writing while it is verified and used.
        using var input = new FileStream(package, FileMode.Open, FileAccess.Read, FileShare.Read);
        UpdateHelpers.VerifyFileIntegrity(package, manifest);
        if (manifest.PanelOnly)
        {
            if (!CanApplyPanelOnly(manifest)) throw new UpdateException(StringTable.GetString1032(), null);
            using var zip = ZipFile.OpenRead(package);
            long total = 0;
            // Limits the zip to 512 entries and 64 MiB of uncompressed data in total; entries with
            // an empty Name are directories and are skipped.
            if (zip.Entries.Count > 512) throw new UpdateException(StringTable.GetString1032(), null);
            foreach (var entry in zip.Entries)
            {
                total += entry.Length;
                if (total > 64L*1024*1024) throw new UpdateException(StringTable.GetString1032(), null);
                if (entry.Name.Length > 0) entry.ExtractToFile(EnsureParentDirectory(UpdateHelpers.ResolveSafePath(folder, entry.FullName)));
            }
            files = BuildFileList(folder, job, manifest.Version, manifest.BaseVersion);
            // In a panel-only package, every changed file becomes an early panel and files is
            // cleared, so the remaining install has nothing to do.
            earlyPanels = files.Where(static file => !File.Exists(file.Target) || UpdateHelpers.ComputeFileSha256(file.Target) != file.Sha256).ToList();
            files.Clear();
            return;
        }
        // A full package's product version must equal the manifest version before it is used.
        if (FileVersionInfo.GetVersionInfo(package).ProductVersion != manifest.Version) throw new UpdateException(StringTable.GetString1032(), null);
        // When an installer is required, only the manifest and path are kept; InstallFilesAsync
        // runs it later.
        if (job.RequiresInstaller) { installerManifest = manifest; installerPath = package; files = []; return; }
        token.ThrowIfCancellationRequested();
        var start = new ProcessStartInfo(package) { UseShellExecute = true, WindowStyle = ProcessWindowStyle.Hidden };
        start.Arguments = StringTable.GetString1325() + folder + StringTable.GetString527();
        try
        {
            using var process = Process.Start(start) ?? throw new UpdateException(StringTable.GetString1174(), null);
            // The package process is waited on for up to three minutes without the caller's token,
            // so it is never abandoned midway; the token is checked afterwards.
            await WaitForProcessExit(process, TimeSpan.FromMinutes(3), CancellationToken.None);
            token.ThrowIfCancellationRequested();
            if (process.ExitCode != 0) throw new UpdateException(StringTable.GetString1174(), null);
        }
        catch (Win32Exception e) when (e.NativeErrorCode == 1223) { throw new UpdateException(StringTable.GetString1170(), e); }
        files = BuildFileList(folder, job, manifest.Version);
        // Writes release info into the staged folder and adds it as one more file targeting the
        // tool root, so FindInstalledRelease can read it later.
        var release = ReleaseInfo.Create(folder, manifest.Version, job.AuditionRoot.Length != 0, job.NativeDll.Length != 0);
        var releasePath = UpdateHelpers.ResolveSafePath(folder, StringTable.GetString1069());
        release.Save(releasePath);
        files.Add(new StagedFile(releasePath, UpdateHelpers.ResolveSafePath(job.ToolRoot, StringTable.GetString1069()), UpdateHelpers.ComputeFileSha256(releasePath), null));
        if (job.Deferred) SelectChangedFiles(folder);
        // Checks free space per target volume: source sizes plus existing target sizes plus 32
        // MiB. Two 10 MiB files with one 5 MiB existing target need 57 MiB.
        foreach (var group in files.GroupBy(static file => Path.GetPathRoot(file.Target), StringComparer.OrdinalIgnoreCase))
        {
            var required = group.Sum(static file => new FileInfo(file.Source).Length + (File.Exists(file.Target) ? new FileInfo(file.Target).Length : 0)) + 32L*1024*1024;
            if (new DriveInfo(group.Key!).AvailableFreeSpace < required) throw new UpdateException(StringTable.GetString1176(), null);
        }
    }

    private static string EnsureParentDirectory(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        return path;
    }

    /// <summary>
    /// Checks the marker file and checksum list in the staged folder and maps listed names to
    /// target paths. A base version selects the patch layout, which holds panel files only.
    /// </summary>
    internal static List<StagedFile> BuildFileList(string folder, UpdateJob job, string version, string? baseVersion = null)
    {
        var markers = File.ReadAllLines(UpdateHelpers.ResolveSafePath(folder, StringTable.GetString239()));
        if (!markers.Contains(StringTable.GetString240() + version) || !markers.Contains(StringTable.GetString1305()))
            throw new UpdateException(StringTable.GetString1032(), null);
        var lines = File.ReadAllLines(UpdateHelpers.ResolveSafePath(folder, StringTable.GetString242()));
        if (lines.Length == 0 || lines.Length > 4096) throw new UpdateException(StringTable.GetString1032(), null);
        var manifest = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        long total = 0;
        foreach (var line in lines)
        {
            // Each line holds a 64-character hash, a two-character separator and a name starting
            // at column 66; a length of at least 67 keeps the name non-empty.
            if (line.Length < 67 || line.Substring(64, 2) != StringTable.GetString243()) throw new UpdateException(StringTable.GetString1032(), null);
            var name = line.Substring(66);
            var hash = line.Substring(0, 64);
            // Names are keyed ignoring case, so two names differing only in case count as
            // duplicates and are rejected.
            if (!manifest.TryAdd(name, hash)) throw new UpdateException(StringTable.GetString1032(), null);
            var path = UpdateHelpers.ResolveSafePath(folder, name);
            total += new FileInfo(path).Length;
            // Data over 1 GiB in total, or a hash mismatch ignoring case, fails with the integrity
            // code.
            if (total > 1024L*1024*1024 || !UpdateHelpers.ComputeFileSha256(path).Equals(hash, StringComparison.OrdinalIgnoreCase))
                throw new UpdateException(StringTable.GetString1035(), null);
        }
        var result = new List<StagedFile>();
        if (baseVersion != null)
        {
            // Patches need two more markers, and every name must be the marker file or start with
            // one of the two panel prefixes.
            if (!markers.Contains(StringTable.GetString1306()) || !markers.Contains(StringTable.GetString1307() + baseVersion)
                || manifest.Keys.Any(static name => name != StringTable.GetString239() && !name.StartsWith(StringTable.GetString236(), StringComparison.Ordinal) && !name.StartsWith(StringTable.GetString237(), StringComparison.Ordinal)))
                throw new UpdateException(StringTable.GetString1032(), null);
        }
        if (job.AuditionRoot.Length != 0)
            AddTree(StringTable.GetString236(), job.AuditionRoot, StringTable.GetString1308());
        // A full package installs the native DLL and the panel tree into the panel folder; a patch
        // installs only the tree, into the base version folder, and only when the panel folder
        // exists.
        if (job.NativeDll.Length != 0 && (baseVersion == null || Directory.Exists(job.ReaperPanelRoot)))
        {
            if (baseVersion == null)
                Add(StringTable.GetString233(), job.NativeDll);
            AddTree(StringTable.GetString237(), baseVersion == null ? job.ReaperPanelRoot : VersionFolder(baseVersion), StringTable.GetString1309());
        }
        if (baseVersion != null)
        {
            // A patch that maps no files is rejected instead of installing nothing.
            if (result.Count <= 0) throw new UpdateException(StringTable.GetString1032(), null);
            return result;
        }
        // Full packages must also contain two tool files placed under the tool root.
        Add(StringTable.GetString234(), Path.Combine(job.ToolRoot, StringTable.GetString1310()));
        Add(StringTable.GetString235(), Path.Combine(job.ToolRoot, StringTable.GetString565()));
        return result;

        // Every name must be in the checksum list; targets are checked for reparse points and the
        // source is resolved inside the staged folder.
        void Add(string name, string target)
        {
            if (!manifest.ContainsKey(name)) throw new UpdateException(StringTable.GetString1032(), null);
            UpdateHelpers.EnsureNoReparsePoints(target);
            result.Add(new StagedFile(UpdateHelpers.ResolveSafePath(folder, name), target, manifest[name], null));
        }

        // A prefix tree needs its marker entry. Each name is mapped by removing the prefix, so
        // prefix P with name P + "a/b" targets root plus "a/b".
        void AddTree(string prefix, string root, string marker)
        {
            if (!manifest.ContainsKey(prefix + marker)) throw new UpdateException(StringTable.GetString1032(), null);
            foreach (var name in manifest.Keys.Where(key => key.StartsWith(prefix, StringComparison.Ordinal)))
                Add(name, UpdateHelpers.ResolveSafePath(root, name.Substring(prefix.Length)));
        }
    }

    /// <summary>
    /// Checks over HTTP that the host is not busy and records its open project, then closes its
    /// main window and waits up to 90 s. A host that is not found is simply marked closed.
    /// </summary>
    public async Task CloseHostAsync(CancellationToken token)
    {
        ValidateJob(job);
        using var host = FindHost();
        EnsureNoOtherBridges(host?.Id ?? -1);
        if (host == null)
        {
            hostClosed = true;
            return;
        }
        using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
        {
            using var document = JsonDocument.Parse(await http.GetStringAsync(StringTable.GetString507() + (job.Source == StringTable.GetString461() ? StringTable.GetString1319() : StringTable.GetString1318()) + StringTable.GetString1320(), token));
            if (document.RootElement.TryGetProperty(StringTable.GetString1321(), out var busy) && busy.ValueKind == JsonValueKind.True)
                throw new UpdateException(StringTable.GetString1165(), null);
            if (document.RootElement.TryGetProperty(StringTable.GetString1304(), out var project) && project.ValueKind == JsonValueKind.String && !string.IsNullOrEmpty(project.GetString()))
                projectPath = project.GetString()!;
        }
        // CloseMainWindow returns false when the host has no main window to signal.
        if (!host.CloseMainWindow()) throw new UpdateException(StringTable.GetString1169(), null);
        try { await WaitForProcessExit(host, TimeSpan.FromSeconds(90), token); }
        catch (UpdateException) { throw new UpdateException(StringTable.GetString1169(), null); }
        hostClosed = true;
    }

    /// <summary>
    /// With an installer pending, the manifest is downloaded again and must equal the staged one
    /// before the installer runs and the bridge executable is checked for the new version.
    /// Otherwise the endpoint is told to stop, the bridge is waited on, caches are cleared and the
    /// files are committed.
    /// </summary>
    public async Task InstallFilesAsync(Action<int> progress)
    {
        ValidateJob(job);
        EnsureNoOtherBridges(-1);
        if (installerManifest != null)
        {
            using var downloader = new UpdateDownloader(null);
            var manifest = UpdateHelpers.ReadManifest(await downloader.DownloadManifestTextAsync(CancellationToken.None), job.CurrentVersion, job.ExpectedVersion, null);
            if (manifest != installerManifest) throw new UpdateException(StringTable.GetString1024(), null);
            using var installer = new FileStream(installerPath!, FileMode.Open, FileAccess.Read, FileShare.Read);
            UpdateHelpers.VerifyFileIntegrity(installerPath!, manifest);
            try
            {
                using var process = Process.Start(new ProcessStartInfo(installerPath!) { UseShellExecute = true, Verb = StringTable.GetString1322() }) ?? throw new UpdateException(StringTable.GetString1174(), null);
                // No timeout applies while the installer runs.
                await process.WaitForExitAsync();
                if (process.ExitCode != 0 || !File.Exists(job.BridgeExe) || FileVersionInfo.GetVersionInfo(job.BridgeExe).ProductVersion != installerManifest.Version) throw new UpdateException(StringTable.GetString1049(), null);
            }
            catch (Win32Exception e) when (e.NativeErrorCode == 1223) { throw new UpdateException(StringTable.GetString1170(), e); }
            return;
        }
        using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
        {
            try
            {
                using var request = new StringContent(JsonSerializer.Serialize(new JobAction<string, string>(StringTable.GetString351(), job.Id)), Encoding.UTF8, StringTable.GetString307());
                using var response = await http.PostAsync(StringTable.GetString507() + (job.Source == StringTable.GetString461() ? StringTable.GetString1319() : StringTable.GetString1318()) + StringTable.GetString465(), request);
                if (!response.IsSuccessStatusCode) throw new UpdateException(StringTable.GetString1171(), null);
            }
            catch (HttpRequestException) { }
        }
        foreach (var process in Process.GetProcessesByName(StringTable.GetString1323()))
        {
            using (process)
            try
            {
                // Waits up to 45 s for each process with that name whose image is the bridge
                // executable; a timeout stops the install.
                if (process.MainModule!.FileName.Equals(job.BridgeExe, StringComparison.OrdinalIgnoreCase))
                    await WaitForProcessExit(process, TimeSpan.FromSeconds(45), CancellationToken.None);
            }
            catch (InvalidOperationException) { }
        }
        var panelInstaller = new PanelInstaller(directory);
        if (job.AuditionRoot.Length != 0)
        {
            // I/O errors and access errors during cache clearing are reported with different
            // codes.
            try { CacheCleaner.ClearCaches(Path.GetTempPath(), null); }
            catch (IOException e) { throw new UpdateException(StringTable.GetString1173(), e); }
            catch (UnauthorizedAccessException e) { throw new UpdateException(StringTable.GetString354(), e); }
        }
        panelInstaller.Commit(files, progress, null);
    }

    /// <summary>
    /// Adopts an already running bridge process with the host image if there is one; otherwise it
    /// starts the host, passing the project only when the file exists and has one of two
    /// extensions.
    /// </summary>
    public async Task StartHostAsync()
    {
        UpdateHelpers.PurgeStaleDirectories(UpdatesRoot);
        foreach (var process in Process.GetProcesses())
        {
            using (process)
            try { if (IsBridgeProcess(process) && process.MainModule!.FileName.Equals(job.HostExe, StringComparison.OrdinalIgnoreCase)) { job = job with { HostPid = process.Id, HostStart = process.StartTime.ToUniversalTime().Ticks }; return; } }
            catch (Win32Exception) { }
            catch (InvalidOperationException) { }
        }
        var start = new ProcessStartInfo(job.HostExe) { UseShellExecute = true, WorkingDirectory = Path.GetDirectoryName(job.HostExe)! };
        if (Path.IsPathFullyQualified(projectPath) && File.Exists(projectPath)
            && new[] { StringTable.GetString1326(), StringTable.GetString1327() }.Contains(Path.GetExtension(projectPath).ToLowerInvariant()))
            start.Arguments = StringTable.GetString527() + projectPath + StringTable.GetString527();
        Process replacement;
        try { replacement = Process.Start(start) ?? throw new UpdateException(StringTable.GetString1172(), null); }
        catch (Win32Exception e) { throw new UpdateException(StringTable.GetString1172(), e); }
        using (replacement)
        {
            // After three seconds, a process still running becomes the recorded host.
            await Task.Delay(3000);
            if (!replacement.HasExited) job = job with { HostPid = replacement.Id, HostStart = replacement.StartTime.ToUniversalTime().Ticks };
            // If the started process has exited, another running instance with the host image is
            // adopted (the last one found); if there is none, the start fails.
            if (replacement.HasExited)
            {
                var reused = false;
                foreach (var process in Process.GetProcesses())
                {
                    using (process)
                    try { if (IsBridgeProcess(process) && process.MainModule!.FileName.Equals(job.HostExe, StringComparison.OrdinalIgnoreCase)) { reused = true; job = job with { HostPid = process.Id, HostStart = process.StartTime.ToUniversalTime().Ticks }; } }
                    catch { }
                }
                if (!reused) throw new UpdateException(StringTable.GetString1172(), null);
            }
        }
    }

    /// <summary>
    /// A host is started again only after CloseHostAsync closed it or found none running.
    /// </summary>
    public Task ReopenHostAsync()
    {
        if (!hostClosed) return Task.CompletedTask;
        return StartHostAsync();
    }
}
