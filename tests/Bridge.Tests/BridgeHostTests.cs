using System.Reflection;
using System.Text.RegularExpressions;
using App.Text;
using Subtitles;

// Mono's Windows Forms runs one UI thread: the host's hotkey window and the update window must not be made at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bridge.Tests;

// The Bridge as Launcher.Main creates it: ActorHostContext listening on its ports, with its folder-watch thread, called over HTTP.
public sealed class BridgeHostFixture : IDisposable
{
    internal readonly string DataHome = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bridge-host-" + Guid.NewGuid().ToString("N"))).FullName;
    internal readonly ActorHostContext Host;
    internal readonly HttpClient Client = new() { Timeout = TimeSpan.FromSeconds(10) };

    public BridgeHostFixture()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
        Host = new ActorHostContext();
    }

    internal string DataFolder => Path.Combine(DataHome, "FruitFake", "SubtitlePrompter");

    public void Dispose()
    {
        // Stops the heartbeat thread before it can end the test process.
        typeof(ActorHostContext).GetField("_shutdownRequested", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Host, true);
        Host.Dispose();
        Client.Dispose();
    }
}

public sealed class BridgeHostTests(BridgeHostFixture bridge) : IClassFixture<BridgeHostFixture>
{
    const string Audition = "http://127.0.0.1:39761", Reaper = "http://127.0.0.1:39762";

    string Get(string url) => bridge.Client.GetStringAsync(url).GetAwaiter().GetResult();
    string Post(string url, string body) => bridge.Client.PostAsync(url, new StringContent(body)).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
    HttpResponseMessage Send(HttpMethod method, string url) => bridge.Client.SendAsync(new HttpRequestMessage(method, url)).GetAwaiter().GetResult();

    [Fact]
    public void ServiceInformationAndLabels()
    {
        Assert.Contains("\"reaper\":39762", Get(Audition + "/api/info"));
        Assert.Equal(StringTable.GetString734(), Get(Audition + "/api/label"));
        Assert.Equal(StringTable.GetString736(), Get(Audition + "/label.txt"));
    }

    [Fact]
    public void StateIsRelayedPerSourceWithTheWaveKeptApart()
    {
        Assert.Equal("{\"ok\":true}", Post(Reaper + "/api/state", "{\"source\":\"reaper\",\"position\":12.5,\"wave\":{\"peaks\":[1,2]}}"));
        Post(Audition + "/api/state", "{\"source\":\"audition\",\"position\":3}");
        string reaper = Get(Reaper + "/api/state");
        Assert.Contains("\"position\":12.5", reaper);
        Assert.Contains("\"wave\":{\"peaks\":[1,2]}", reaper);
        Assert.DoesNotContain("wave", Get(Reaper + "/api/state?wave=0"));
        Assert.Equal("{\"source\":\"audition\",\"position\":3}", Get(Audition + "/api/state"));
    }

    [Fact]
    public void CommandIsPolledOnceAndLogged()
    {
        Post(Audition + "/api/command", "{\"source\":\"audition\",\"action\":\"seek:4\"}");
        Assert.Contains("\"command\":{\"name\":\"seek:4\"}", Get(Audition + "/api/poll?source=audition"));
        Assert.DoesNotContain("command", Get(Audition + "/api/poll?source=audition"));
        string log = Path.Combine(bridge.DataFolder, "logs", "requests", "audition");
        Assert.Contains(Directory.GetFiles(log), file => File.ReadAllText(file).Contains("seek:4"));
    }

    [Fact]
    public void ConfigFileAndActorPageAreServed()
    {
        var config = Send(HttpMethod.Get, Audition + "/api/config");
        Assert.Equal("SubtitlePrompter.config.json", config.Content.Headers.ContentDisposition.FileName.Trim('"'));
        Assert.Contains("39762", config.Content.ReadAsStringAsync().Result);
        Assert.Contains("/api/actor/connect", Get(Audition + "/actor"));
    }

    [Fact]
    public void StateFileInTheWatchedFolderBecomesTheSourceState()
    {
        string folder = Directory.CreateDirectory(Path.Combine(bridge.DataFolder, "exchange")).FullName;
        File.WriteAllText(Path.Combine(folder, "reaper_state.json"), "{\"source\":\"reaper\",\"from\":\"file\"}");
        string state = "";
        for (int i = 0; i < 40 && !state.Contains("file"); i++) { Thread.Sleep(100); state = Get(Reaper + "/api/state"); }
        Assert.Contains("\"from\":\"file\"", state);
    }

    [Fact]
    public void UnknownPathIsNotFoundAndOptionsIsAnswered()
    {
        Assert.Equal(404, (int)Send(HttpMethod.Get, Audition + "/missing").StatusCode);
        Assert.Equal(200, (int)Send(HttpMethod.Options, Audition + "/api/state").StatusCode);
    }
}

public sealed class StringTableTests
{
    [Fact]
    public void EveryGetterDecodesItsOwnWholeRangeWithoutOverlap()
    {
        string source = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../003_SubtitlePrompterBridge/src/app/StringTable.cs"));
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
