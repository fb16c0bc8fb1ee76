using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using App.Text;
using Subtitles;
using Updates;

namespace Bridge.Tests;

// A deferred job laid out in the Bridge's update folder as the update route writes it (job.json, the worker's copy of the
// Bridge, the pending mark), for a made-up Audition panel, with stubs/update-server serving a panel package that is damaged
// once; the Bridge restores the job's worker when it starts.
public sealed class UpdateBridge : BridgeHost
{
    internal string Job, Panel;

    protected override void Prepare(ProcessStartInfo bridge)
    {
        Panel = Path.Combine(Home, "panel");
        var server = UpdateTests.Serve(Home, Panel, "--bad-hash-once");
        Stub("update-server/update_server.py", server.Arguments);
        Until(() => Listening(new Uri(server.Url).Port));
        bridge.EnvironmentVariables["SUBTITLE_PROMPTER_UPDATE_SERVER"] = server.Url;
        Job = Guid.NewGuid().ToString("N");
        string folder = Directory.CreateDirectory(Path.Combine(DataFolder, UpdateTests.S(310), Job)).FullName;
        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll")) File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        File.Copy(Path.Combine(AppContext.BaseDirectory, "SubtitlePrompterBridge.exe"), Path.Combine(folder, UpdateTests.S(312)));
        UpdateHelpers.WriteJsonAtomically(Path.Combine(folder, UpdateTests.S(311)), UpdateTests.Job(Job, DataFolder, Panel, true));
        UpdateHelpers.WriteJsonAtomically(Path.Combine(folder, UpdateTests.S(331)), new { phase = UpdateTests.S(345) });
        TempFolders.Prepare(folder);
    }
}

public sealed class UpdateWorkerTests(UpdateBridge bridge) : IClassFixture<UpdateBridge>
{
    [Fact]
    public void WorkerRetriesADamagedDownloadAndItsScheduledUpdateStaysReported()
    {
        JsonElement Update(string action) => bridge.PostJson(BridgeHost.Audition + UpdateTests.S(465), "{\"action\":\"" + action + "\",\"jobId\":\"" + bridge.Job + "\"}");
        // The panel polls; a status read while the worker replaces status.json answers an error without a phase.
        JsonElement status = default;
        string Phase() => (status = Update(UpdateTests.S(127))).TryGetProperty("phase", out var phase) ? phase.GetString() : "";
        BridgeHost.Until(() => Phase() == UpdateTests.S(203));
        Assert.Equal(UpdateTests.S(1035), status.GetProperty("error").GetString());
        Assert.Equal("old", File.ReadAllText(Path.Combine(bridge.Panel, "index.html")));

        Assert.True(Update(UpdateTests.S(349)).GetProperty("ok").GetBoolean());
        string worker = Path.Combine(bridge.DataFolder, UpdateTests.S(310), bridge.Job, UpdateTests.S(314));
        int pid = JsonDocument.Parse(File.ReadAllText(worker)).RootElement.GetProperty(UpdateTests.S(315)).GetInt32();
        // The worker's window closes once the update is scheduled; its status stays what it was.
        BridgeHost.Until(() => { try { using var process = Process.GetProcessById(pid); return process.HasExited; } catch (ArgumentException) { return true; } });
        Assert.Equal(UpdateTests.S(1144), Phase());
        Assert.Equal("new", File.ReadAllText(Path.Combine(bridge.Panel, "index.html")));
        Assert.Contains("old", Directory.GetFiles(Path.Combine(bridge.DataFolder, UpdateTests.S(310)), "*.bak", SearchOption.AllDirectories).Select(File.ReadAllText));
    }
}

// The update workflow against the update-server stand-in on a job folder and a made-up Audition panel folder, the update
// route's first step, and the rules the update classes rest on.
public sealed class UpdateTests : IDisposable
{
    readonly string root = BridgeHost.NewFolder("update-tests");
    Process server;

    public void Dispose()
    {
        if (server is { HasExited: false }) server.Kill();
        Environment.SetEnvironmentVariable("SUBTITLE_PROMPTER_UPDATE_SERVER", null);
        Directory.Delete(root, true);
    }

    internal static string S(int index) => (string)typeof(StringTable).GetMethod("GetString" + index, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, null);
    string Panel(string name) => File.ReadAllText(Path.Combine(root, "panel", name));

    internal static UpdateJob Job(string id, string toolRoot, string panel, bool deferred) => new(id, 0, 0, "", S(461), "1.7.9", "1.8.0", 0, 0,
        typeof(PackageUpdater).Assembly.Location, toolRoot, "", panel, S(342), new(), "", "https://example.invalid/manual", deferred, "", false);

    // The panel at 1.7.9 and a panel-only package for 1.8.0 on top of this Bridge; the stand-in's arguments and address.
    internal static (string Arguments, string Url) Serve(string root, string panel, string options)
    {
        var package = Path.Combine(root, "package");
        var panels = Path.Combine(package, S(236));
        Write(Path.Combine(panel, S(1299), S(1300)), "<ExtensionManifest " + S(1301) + "=\"1.7.9\"/>");
        Write(Path.Combine(panel, "index.html"), "old");
        Write(Path.Combine(panels, S(1308)), "<ExtensionManifest " + S(1301) + "=\"1.8.0\"/>");
        Write(Path.Combine(panels, "index.html"), "new");
        Write(Path.Combine(panels, "js", "main.js"), string.Concat(Enumerable.Range(0, 6000).Select(_ => Guid.NewGuid().ToString("N"))));
        string version = FileVersionInfo.GetVersionInfo(typeof(PackageUpdater).Assembly.Location).ProductVersion;
        Write(Path.Combine(package, S(239)), string.Join("\n", S(240) + "1.8.0", S(1305), S(1306), S(1307) + version));
        int port = BridgeHost.FreePort();
        return ($"\"{package}\" --version 1.8.0 --base {version} --port {port} --sums {S(242)} {options}", $"http://127.0.0.1:{port}/api/update/latest");

        static void Write(string path, string text) { Directory.CreateDirectory(Path.GetDirectoryName(path)); File.WriteAllText(path, text); }
    }

    // The stand-in serving that package; returns a job folder in this test's folder.
    (UpdateJob Job, string Folder) Prepare(bool deferred, string serverOptions)
    {
        var (arguments, url) = Serve(root, Path.Combine(root, "panel"), serverOptions);
        var script = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/update-server/update_server.py"));
        server = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" " + arguments) { UseShellExecute = false });
        BridgeHost.Until(() => BridgeHost.Listening(new Uri(url).Port));
        Environment.SetEnvironmentVariable("SUBTITLE_PROMPTER_UPDATE_SERVER", url);
        var id = Guid.NewGuid().ToString("N");
        var folder = Directory.CreateDirectory(Path.Combine(root, S(310), id)).FullName;
        var job = Job(id, root, Path.Combine(root, "panel"), deferred);
        UpdateHelpers.WriteJsonAtomically(Path.Combine(folder, S(311)), job);
        return (job, folder);
    }

    [Fact]
    public async Task Workflow_CancelDuringDownloadLeavesPanelsAlone()
    {
        var (job, folder) = Prepare(true, "--slow 0.02");
        using var cancel = new CancellationTokenSource();
        using var download = new UpdateDownloader(null);
        var reports = new List<ProgressReport>();
        await new UpdateWorkflow(new PackageUpdater(job, folder), download, job.ManualUrl).RunAsync("1.7.9", "1.8.0", folder, report =>
        {
            reports.Add(report);
            if (report.Stage == S(1139) && report.Percent > 0) cancel.Cancel();
        }, cancel.Token);
        Assert.Equal(S(334), reports.Last().Stage);
        Assert.Equal("old", Panel("index.html"));
    }

    [Fact]
    public async Task Workflow_PanelPackageNeedsADeferredJob()
    {
        var (job, folder) = Prepare(false, "");
        using var download = new UpdateDownloader(null);
        var reports = new List<ProgressReport>();
        await new UpdateWorkflow(new PackageUpdater(job, folder), download, job.ManualUrl).RunAsync("1.7.9", "1.8.0", folder, reports.Add, CancellationToken.None);
        Assert.Equal((S(203), S(1032), job.ManualUrl), (reports.Last().Stage, reports.Last().Error, reports.Last().Url));
        Assert.Equal("old", Panel("index.html"));
    }

    [Fact]
    public void Route_RefusesOtherHostsAndAnUntrustedInstallFolder()
    {
        var host = (ActorHostContext)FormatterServices.GetUninitializedObject(typeof(ActorHostContext));
        GC.SuppressFinalize(host);
        foreach (var (field, value) in new (string, object)[] { ("updateGate", new object()), ("updateTickets", new Dictionary<string, (UpdateJob, DateTime)>()), ("updateJobId", "") })
            typeof(ActorHostContext).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(host, value);
        string Send(string hostHeader)
        {
            var request = new HttpRequest { Method = S(155), Path = S(465), Body = "{\"" + S(324) + "\":\"" + S(325) + "\"}" };
            request.Headers[S(317)] = hostHeader;
            var response = (HttpResponse)typeof(ActorHostContext).GetMethod("HandleUpdateRequest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(host, [request, 39761, "127.0.0.1"]);
            return response.BodyText;
        }
        Assert.Equal(S(282), Send("example.com:39761"));
        // This test runs outside the trusted tool folder (and not as a single-file bundle), so CreateJob refuses it.
        var refused = JsonDocument.Parse(Send(S(318) + "39761")).RootElement;
        Assert.False(refused.GetProperty("ok").GetBoolean());
        Assert.Equal(S(344), refused.GetProperty("error").GetString());
    }

    [Fact]
    public void Versions_IgnoreBuildMetadataAndCompareNumerically()
    {
        Assert.Equal(new Version(1, 10, 0), UpdateHelpers.ParseVersion("1.10.0+0a1b2c"));
        Assert.True(UpdateHelpers.ParseVersion("1.10.0") > UpdateHelpers.ParseVersion("1.9.9"));
        Assert.Null(UpdateHelpers.ParseVersion("latest"));
        Assert.True(PackageUpdater.IsManifestCompatible([S(1286) + "=1.7.0"], "1.7.9", "", S(461)));
        Assert.False(PackageUpdater.IsManifestCompatible([S(1286) + "=1.8.0"], "1.7.9", "", S(461)));
    }

    [Fact]
    public void Paths_StayInsideTheirRoot()
    {
        Assert.Equal(Path.Combine(root, "a", "b.txt"), UpdateHelpers.ResolveSafePath(root, "a/b.txt"));
        Assert.Equal(S(1036), Assert.Throws<UpdateException>(() => UpdateHelpers.ResolveSafePath(root, "../outside.txt")).Code);
        Assert.Equal(S(1036), Assert.Throws<UpdateException>(() => UpdateHelpers.ResolveSafePath(root, Path.GetTempPath())).Code);
        Assert.Equal(S(320), Assert.Throws<UpdateException>(() => UpdateHelpers.ParseSecureUri("http://example.com/")).Code);
    }

    [Theory]
    [InlineData("{", "1033")]
    [InlineData("{\"Version\":\"1.8.0\",\"Url\":\"p.zip\",\"Sha256\":\"abc\"}", "1033")]
    [InlineData("{\"Version\":\"1.7.9\",\"Url\":\"p.zip\",\"Sha256\":\"%\"}", "337")]
    [InlineData("{\"Version\":\"1.9.0\",\"Url\":\"p.zip\",\"Sha256\":\"%\"}", "1024")]
    public void Manifest_IsRefusedUnlessItOffersTheApprovedVersion(string text, string code)
    {
        text = text.Replace("%", new string('a', 64));
        Assert.Equal(S(int.Parse(code)), Assert.Throws<UpdateException>(() => UpdateHelpers.ReadManifest(text, "1.7.9", "1.8.0", null)).Code);
    }

    [Fact]
    public void Installer_PutsBackReplacedFilesWhenACopyFails()
    {
        var target = Path.Combine(root, "panel.js");
        File.WriteAllText(target, "old");
        File.WriteAllText(Path.Combine(root, "new.js"), "new");
        var files = new List<StagedFile> { new(Path.Combine(root, "new.js"), target, "", null), new(Path.Combine(root, "missing.js"), Path.Combine(root, "other.js"), "", null) };
        Assert.Equal(S(1047), Assert.Throws<UpdateException>(() => new PanelInstaller(root).Commit(files, null, null)).Code);
        Assert.Equal("old", File.ReadAllText(target));
    }

    [Fact]
    public void JobFolders_PendingUntilRemovedThenPurgedUnlessTheirWorkerRuns()
    {
        var updates = Directory.CreateDirectory(Path.Combine(root, S(310))).FullName;
        var job = Directory.CreateDirectory(Path.Combine(updates, "job")).FullName;
        var backup = Directory.CreateDirectory(Path.Combine(updates, "backup")).FullName;
        File.WriteAllText(Path.Combine(job, S(311)), "{}");
        TempFolders.Prepare(job);
        UpdateHelpers.PurgeStaleDirectories(updates);
        Assert.Equal(("job", false), (TempFolders.FindPendingJobId(updates), Directory.Exists(backup)));
        var running = Directory.CreateDirectory(Path.Combine(updates, "running")).FullName;
        TempFolders.ScheduleRemoval(running);
        using (var self = Process.GetCurrentProcess())
            UpdateHelpers.WriteJsonAtomically(Path.Combine(running, S(314)), new ProcessEntry<int, long>(self.Id, self.StartTime.ToUniversalTime().Ticks));
        TempFolders.Remove(job);
        UpdateHelpers.PurgeStaleDirectories(updates);
        Assert.Equal(("", false, true), (TempFolders.FindPendingJobId(updates), Directory.Exists(job), Directory.Exists(running)));
    }
}
