using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Windows.Forms;
using App.Text;
using Subtitles;
using Updates;

namespace Bridge.Tests;

// The update route's first step, and the update worker (UpdateForm and its workflow) against the update-server stand-in,
// on a job folder laid out as the Bridge writes it and a made-up Audition panel folder.
public sealed class UpdateTests : IDisposable
{
    readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "update-tests-" + Guid.NewGuid().ToString("N"))).FullName;
    readonly string bridgeVersion = FileVersionInfo.GetVersionInfo(typeof(PackageUpdater).Assembly.Location).ProductVersion;
    Process server;

    public void Dispose()
    {
        if (server is { HasExited: false }) server.Kill();
        Environment.SetEnvironmentVariable("SUBTITLE_PROMPTER_UPDATE_SERVER", null);
        Directory.Delete(root, true);
    }

    static string S(int index) => (string)typeof(StringTable).GetMethod("GetString" + index, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, null);
    string Panel(string name) => File.ReadAllText(Path.Combine(root, "panel", name));

    // A panel-only package for version 1.8.0 on top of this Bridge, served by the stand-in; returns the job folder.
    (UpdateJob Job, string Folder) Prepare(bool deferred, params string[] serverOptions)
    {
        var package = Path.Combine(root, "src");
        var panels = Path.Combine(package, S(236));
        Write(Path.Combine(root, "panel", S(1299), S(1300)), "<ExtensionManifest " + S(1301) + "=\"1.7.9\"/>");
        Write(Path.Combine(root, "panel", "index.html"), "old");
        Write(Path.Combine(panels, S(1308)), "<ExtensionManifest " + S(1301) + "=\"1.8.0\"/>");
        Write(Path.Combine(panels, "index.html"), "new");
        Write(Path.Combine(panels, "js", "main.js"), string.Concat(Enumerable.Range(0, 6000).Select(_ => Guid.NewGuid().ToString("N"))));
        Write(Path.Combine(package, S(239)), string.Join("\n", S(240) + "1.8.0", S(1305), S(1306), S(1307) + bridgeVersion));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var script = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/update-server/update_server.py"));
        server = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" \"{package}\" --version 1.8.0 --base {bridgeVersion} --port {port} --sums {S(242)} " + string.Join(" ", serverOptions)) { UseShellExecute = false });
        for (var i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(100);
        Environment.SetEnvironmentVariable("SUBTITLE_PROMPTER_UPDATE_SERVER", $"http://127.0.0.1:{port}/api/update/latest");
        var id = Guid.NewGuid().ToString("N");
        var folder = Directory.CreateDirectory(Path.Combine(root, S(310), id)).FullName;
        var job = new UpdateJob(id, 0, 0, "", S(461), "1.7.9", "1.8.0", 0, 0, typeof(PackageUpdater).Assembly.Location, root, "",
            Path.Combine(root, "panel"), S(342), new(), "", "https://example.invalid/manual", deferred, "", false);
        UpdateHelpers.WriteJsonAtomically(Path.Combine(folder, S(311)), job);
        return (job, folder);

        static bool Listening(int port) { try { using var client = new TcpClient("127.0.0.1", port); return true; } catch (SocketException) { return false; } }
        static void Write(string path, string text) { Directory.CreateDirectory(Path.GetDirectoryName(path)); File.WriteAllText(path, text); }
    }

    // Runs the worker's window the way its Shown handler does and pumps its messages until the run ends.
    static JsonElement RunWorker(UpdateForm form, string folder)
    {
        var run = (Task)typeof(UpdateForm).GetMethod("RunAsync", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        while (!run.IsCompleted) { Application.DoEvents(); Thread.Sleep(10); }
        Application.DoEvents();
        run.GetAwaiter().GetResult();
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, S(331)))).RootElement;
    }

    [Fact]
    public void Worker_RefusesPackageWithWrongHashThenRetryInstallsPanelsWithBackup()
    {
        var (job, folder) = Prepare(true, "--bad-hash-once");
        using var form = new UpdateForm(job, folder, false);
        _ = form.Handle;

        var failed = RunWorker(form, folder);
        Assert.Equal(S(203), failed.GetProperty(S(332)).GetString());
        Assert.Equal(S(1035), failed.GetProperty("error").GetString());
        Assert.Equal("old", Panel("index.html"));

        var done = RunWorker(form, folder);
        Assert.Equal(S(1144), done.GetProperty(S(332)).GetString());
        Assert.Equal("new", Panel("index.html"));
        Assert.Contains("1.8.0", Panel(Path.Combine(S(1299), S(1300))));
        var backups = Directory.GetFiles(Path.Combine(root, S(310)), "*.bak", SearchOption.AllDirectories).Select(File.ReadAllText);
        Assert.Contains("old", backups);
        Assert.Equal("", TempFolders.A(Path.Combine(root, S(310))));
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
        var (job, folder) = Prepare(false);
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
    public void JobFolders_PendingUntilRemovedThenPurged()
    {
        var updates = Directory.CreateDirectory(Path.Combine(root, S(310))).FullName;
        var job = Directory.CreateDirectory(Path.Combine(updates, "job")).FullName;
        var backup = Directory.CreateDirectory(Path.Combine(updates, "backup")).FullName;
        File.WriteAllText(Path.Combine(job, S(311)), "{}");
        TempFolders.Prepare(job);
        UpdateHelpers.PurgeStaleDirectories(updates);
        Assert.Equal(("job", false), (TempFolders.A(updates), Directory.Exists(backup)));
        TempFolders.Remove(job);
        UpdateHelpers.PurgeStaleDirectories(updates);
        Assert.Equal(("", false), (TempFolders.A(updates), Directory.Exists(job)));
    }
}
