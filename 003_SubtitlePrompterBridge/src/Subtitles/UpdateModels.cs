namespace Subtitles
{
    using System.Diagnostics;
    using App.Text;
    using Updates;

    // The job the Bridge writes into the job folder and the update worker reads back.
    internal sealed record UpdateJob(string Id, int HostPid, long HostStart, string HostExe, string Source, string CurrentVersion,
        string ExpectedVersion, int BridgePid, long BridgeStart, string BridgeExe, string ToolRoot, string NativeDll, string AuditionRoot,
        string Language, Dictionary<string, string> Theme, string ProjectPath, string ManualUrl, bool Deferred, string NativeVersion, bool RequiresInstaller)
    {
        public string ExpectedVersion { get; set; } = ExpectedVersion;
        public string Language { get; set; } = Language;
        public Dictionary<string, string> Theme { get; set; } = Theme;
        public string ManualUrl { get; set; } = ManualUrl;
        public bool Deferred { get; set; } = Deferred;
        // The REAPER panel's folder in REAPER's resource folder, the parent of the native plugin's UserPlugins.
        public string ReaperPanelRoot => NativeDll.Length == 0 ? "" : Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(NativeDll)), "Scripts", "SubtitlePrompter", "panel");

        internal UpdateJob Copy() => this with { };
    }

    internal sealed record ProgressReport(string Stage, double? Percent, string Error, string Url, bool CanCancel);

    internal sealed record PackageManifest(string Version, string BaseVersion, bool PanelOnly, string Url, string Sha256, string NativeSha256);

    internal sealed record ReleaseInfo(string Version, string Build, bool Audition, bool Native)
    {
        internal static ReleaseInfo Create(string folder, string version, bool audition, bool native) =>
            new(version, FileVersionInfo.GetVersionInfo(UpdateHelpers.ResolveSafePath(folder, StringTable.GetString234())).ProductVersion, audition, native);

        internal static bool IsSupportedBuild(string build) => UpdateHelpers.ParseVersion(build) != null;

        internal void Save(string path) => UpdateHelpers.WriteJsonAtomically(path, this);
    }

    internal sealed record UpdateOffer(PackageManifest Manifest, ReleaseInfo Release);
}
