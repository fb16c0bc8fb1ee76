using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using App.Text;

// Mono's Windows Forms runs one UI thread: the hotkey window and the update window must not be made at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices { internal sealed class ModuleInitializerAttribute : Attribute { } }

namespace Bridge.Tests
{
    // The Bridge's code that tests call in this process finds its data folder through LocalApplicationData: not the user's,
    // but a folder of the run's that those tests only read.
    internal static class TestRun
    {
        [ModuleInitializer]
        internal static void UseOwnDataFolder() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "bridge-tests-" + Guid.NewGuid().ToString("N")));
    }

    // The Bridge as a user starts it (`mono SubtitlePrompterBridge.exe`, the licence helper beside it) with a new HOME, so its
    // data folder is new and the licence trial starts as it does for a user, its own TMPDIR and stubs/license-server as its
    // licence server; called over HTTP as the panel calls it. A timer stands for the host whose state keeps the Bridge running.
    public class BridgeHost : IDisposable
    {
        internal const string Audition = "http://127.0.0.1:39761", Reaper = "http://127.0.0.1:39762";
        internal readonly string Home = NewFolder("bridge-home");
        readonly List<Process> started = [];
        readonly HttpClient client = new() { Timeout = TimeSpan.FromSeconds(60) };
        readonly Timer host;

        public BridgeHost()
        {
            var bridge = new ProcessStartInfo("mono", Quote(Path.Combine(AppContext.BaseDirectory, "SubtitlePrompterBridge.exe"))) { UseShellExecute = false };
            bridge.EnvironmentVariables["HOME"] = Home;
            bridge.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(Home, "tmp")).FullName;
            bridge.EnvironmentVariables.Remove("XDG_DATA_HOME");
            bridge.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            bridge.EnvironmentVariables["SUBTITLE_PROMPTER_LICENSE_SERVER"] = Stub("license-server/license_server.py", "--port 0").StandardOutput.ReadLine();
            Prepare(bridge);
            started.Add(Process.Start(bridge));
            Until(() => Listening(39761) && Listening(39762));
            host = new Timer(_ => { try { Post(Audition + "/api/state", "{\"source\":\"audition\",\"host\":true}"); } catch (Exception) { } }, null, 0, 5000);
        }

        // What a fixture lays out or starts before the Bridge starts.
        protected virtual void Prepare(ProcessStartInfo bridge) { }

        internal string DataFolder => Path.Combine(Home, ".local", "share", "FruitFake", "SubtitlePrompter");
        internal string Get(string url) => client.GetStringAsync(url).GetAwaiter().GetResult();
        internal string Post(string url, string body) => Send(HttpMethod.Post, url, body).Content.ReadAsStringAsync().GetAwaiter().GetResult();
        internal JsonElement PostJson(string url, string body) => JsonDocument.Parse(Post(url, body)).RootElement.Clone();
        internal HttpResponseMessage Send(HttpMethod method, string url, string body = null) =>
            client.SendAsync(new HttpRequestMessage(method, url) { Content = body == null ? null : new StringContent(body) }).GetAwaiter().GetResult();

        // A stand-in from stubs/ started with python3; it ends with the fixture.
        internal Process Stub(string script, string arguments)
        {
            string root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
            var process = Process.Start(new ProcessStartInfo("python3", Quote(Path.Combine(root, "stubs", script)) + " " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            started.Add(process);
            return process;
        }

        internal static string NewFolder(string prefix) => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), prefix + "-" + Guid.NewGuid().ToString("N"))).FullName;
        internal static string Quote(string text) => "\"" + text + "\"";
        internal static void Until(Func<bool> done) { for (int i = 0; i < 600 && !done(); i++) Thread.Sleep(100); Assert.True(done()); }
        internal static bool Listening(int port) { try { using var client = new TcpClient("127.0.0.1", port); return true; } catch (SocketException) { return false; } }
        internal static int FreePort() { var probe = new TcpListener(IPAddress.Loopback, 0); probe.Start(); int port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop(); return port; }

        public void Dispose()
        {
            host.Dispose();
            foreach (var process in started) { try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { } process.Dispose(); }
            client.Dispose();
            Directory.Delete(Home, true);
        }
    }

    public sealed class BridgeHostTests(BridgeHost bridge) : IClassFixture<BridgeHost>
    {
        const string Audition = BridgeHost.Audition, Reaper = BridgeHost.Reaper;

        [Fact]
        public void ServiceInformationAndLabels()
        {
            var info = JsonDocument.Parse(bridge.Get(Audition + "/api/info")).RootElement;
            Assert.Equal("SubtitlePrompterBridge", info.GetProperty("service").GetString());
            Assert.Equal(39762, info.GetProperty("sources").GetProperty("reaper").GetInt32());
            Assert.Equal("{\"label\":\"Subtitle Prompter\"}", bridge.Get(Audition + "/api/label"));
            Assert.Equal("Subtitle Prompter", bridge.Get(Audition + "/label.txt"));
        }

        [Fact]
        public void StateIsRelayedPerSourceWithTheWaveKeptApart()
        {
            Assert.Equal("{\"ok\":true}", bridge.Post(Reaper + "/api/state", "{\"source\":\"reaper\",\"position\":12.5,\"wave\":{\"peaks\":[1,2]}}"));
            string reaper = bridge.Get(Reaper + "/api/state");
            Assert.Contains("\"position\":12.5", reaper);
            Assert.Contains("\"wave\":{\"peaks\":[1,2]}", reaper);
            Assert.DoesNotContain("wave", bridge.Get(Reaper + "/api/state?wave=0"));
            Assert.DoesNotContain("12.5", bridge.Get(Audition + "/api/state"));
        }

        [Fact]
        public void CommandIsPolledOnceAndLogged()
        {
            bridge.Post(Audition + "/api/command", "{\"source\":\"audition\",\"action\":\"seek:4\"}");
            Assert.Contains("\"command\":{\"name\":\"seek:4\"}", bridge.Get(Audition + "/api/poll?source=audition"));
            Assert.DoesNotContain("command", bridge.Get(Audition + "/api/poll?source=audition"));
            string log = Path.Combine(bridge.DataFolder, "logs", "requests", "audition");
            Assert.Contains(Directory.GetFiles(log), file => File.ReadAllText(file).Contains("seek:4"));
        }

        [Fact]
        public void ConfigFileAndActorPageAreServed()
        {
            var config = bridge.Send(HttpMethod.Get, Audition + "/api/config");
            Assert.Equal(HttpStatusCode.OK, config.StatusCode);
            Assert.Equal("SubtitlePrompter.config.json", config.Content.Headers.ContentDisposition.FileName.Trim('"'));
            var actor = bridge.Send(HttpMethod.Get, Audition + "/actor");
            Assert.Equal(HttpStatusCode.OK, actor.StatusCode);
            Assert.Equal("text/html", actor.Content.Headers.ContentType.MediaType);
        }

        [Fact]
        public void StateFileInTheWatchedFolderBecomesTheSourceState()
        {
            string folder = Directory.CreateDirectory(Path.Combine(bridge.DataFolder, "exchange")).FullName;
            File.WriteAllText(Path.Combine(folder, "reaper_state.json"), "{\"source\":\"reaper\",\"from\":\"file\"}");
            BridgeHost.Until(() => bridge.Get(Reaper + "/api/state").Contains("\"from\":\"file\""));
        }

        [Fact]
        public void UnknownPathIsNotFoundAndOptionsIsAnswered()
        {
            Assert.Equal(HttpStatusCode.NotFound, bridge.Send(HttpMethod.Get, Audition + "/missing").StatusCode);
            Assert.Equal(HttpStatusCode.OK, bridge.Send(HttpMethod.Options, Audition + "/api/state").StatusCode);
        }

        [Fact]
        public void LicenceTrialRunsAndTheServerRefusesAMadeUpKey()
        {
            var status = JsonDocument.Parse(bridge.Get(Audition + "/api/license/status")).RootElement;
            Assert.Equal(("trial", "pro_trial", 14), (status.GetProperty("mode").GetString(), status.GetProperty("edition").GetString(), status.GetProperty("days_remaining").GetInt32()));
            Assert.Contains("\"license\":\"pro_trial\"", bridge.Get(Audition + "/api/poll?source=audition"));

            var refused = bridge.PostJson(Audition + "/api/license", "{\"key\":\"SP-MADE-UP-KEY\"}");
            Assert.False(refused.GetProperty("ok").GetBoolean());
            Assert.Equal("License key was not found.", refused.GetProperty("message").GetString());
            Assert.Contains("\"license\":\"pro_trial\"", bridge.Get(Audition + "/api/poll?source=audition"));
        }
    }

    public sealed class StringTableTests
    {
        [Fact]
        public void EveryGetterDecodesItsOwnWholeRangeWithoutOverlap()
        {
            string source = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../003_SubtitlePrompterBridge/src/App/Text/StringTable.cs"));
            var getters = Regex.Matches(source, @"static string (\w+)\(\) => cache\[(\d+)\] \?\? Decode\(\d+, (\d+), (\d+)\)").Cast<Match>()
                .Select(m => (Name: m.Groups[1].Value, Offset: int.Parse(m.Groups[3].Value), Length: int.Parse(m.Groups[4].Value))).OrderBy(g => g.Offset).ToList();
            Assert.True(getters.Count > 1100);
            int end = 0;
            foreach (var getter in getters)
            {
                Assert.True(getter.Offset >= end, getter.Name + " overlaps the getter before it");
                string value = (string)typeof(StringTable).GetMethod(getter.Name).Invoke(null, null);
                Assert.DoesNotContain('\uFFFD', value);
                Assert.Equal(getter.Length, System.Text.Encoding.UTF8.GetByteCount(value));
                end = getter.Offset + getter.Length;
            }
            Assert.Equal(StringTable.encodedData.Length, end);
        }
    }
}
