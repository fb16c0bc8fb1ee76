using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json.Nodes;
using App.Text;
using Subtitles;

namespace Bridge.Tests;

// Actor remote access, the relay and the video routes, driven through ActorHostContext's own request handlers
// (the host's listeners, hotkey window and threads are not started; the actor's address is passed as the remote).
public sealed class ActorAccessTests : IDisposable
{
    const string Actor = "192.168.77.5", Loopback = "127.0.0.1";
    const int Port = 39761;
    readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "actor-tests-" + Guid.NewGuid().ToString("N"))).FullName;
    readonly ActorHostContext host = (ActorHostContext)FormatterServices.GetUninitializedObject(typeof(ActorHostContext));

    public ActorAccessTests()
    {
        GC.SuppressFinalize(host);
        Set("actorRelay", new Licensing.JobBroker());
        Set("actorVideo", new ActorVideoService(null));
        Set("actorAccess", new ActorAccessStore(null, Path.Combine(folder, "access.json")));
        Set("actorKey", "host-key");
        Set("actorControlDirectory", folder);
    }

    public void Dispose() => Directory.Delete(folder, true);

    static string S(int index) => (string)typeof(StringTable).GetMethod("GetString" + index, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, null);
    void Set(string field, object value) => typeof(ActorHostContext).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(host, value);
    static object Call(object target, string method, params object[] args) => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

    static HttpRequest Request(string method, string path, string body, string query, (string, string)[] headers)
    {
        var request = new HttpRequest { Method = method, Path = path, Body = body, Query = query };
        foreach (var (name, value) in headers) request.Headers[name] = value;
        return request;
    }

    string Route(string method, string path, string remote, string body = "", string query = "", params (string, string)[] headers) =>
        ((HttpResponse)Call(host, "RouteRequest", Request(method, path, body, query, headers), Port, remote)).BodyText;

    (int Status, byte[] Body, string Head) Video(string method, string path, string body, string token, (string, string)? range = null)
    {
        var headers = new List<(string, string)> { (S(288), token) };
        if (range != null) headers.Add(range.Value);
        using var output = new MemoryStream();
        Assert.True((bool)Call(host, "HandleVideoRequest", Request(method, path, body, "", headers.ToArray()), Port, Actor, output));
        return Parse(output);
    }

    static (int Status, byte[] Body, string Head) Parse(MemoryStream output)
    {
        byte[] all = output.ToArray();
        string text = Encoding.ASCII.GetString(all);
        int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
        return (int.Parse(text.Split(' ')[1]), all.Skip(end + 4).ToArray(), text.Substring(0, end));
    }

    static string Body(params (int Name, JsonNode Value)[] members)
    {
        var json = new JsonObject();
        foreach (var (name, value) in members) json[S(name)] = value;
        return json.ToJsonString();
    }

    JsonNode Ask(string id, string code) => JsonNode.Parse(Route("POST", S(276), Actor, Body((170, id), (292, "Anna"), (293, code)), "", (S(289), S(290))));
    JsonNode Answer(string id, bool allow) => JsonNode.Parse(Route("POST", S(294), Loopback, Body((296, new JsonObject { [S(156)] = id, [S(297)] = allow }))));
    JsonNode HostState() => JsonNode.Parse(Route("GET", S(294), Loopback));

    string Granted(string id)
    {
        Ask(id, "code-" + id);
        Answer(id, true);
        return (string)Ask(id, "code-" + id)["token"];
    }

    string VideoFile(string extension, byte[] header)
    {
        var bytes = new byte[64];
        header.CopyTo(bytes, 0);
        for (int i = header.Length; i < bytes.Length; i++) bytes[i] = (byte)i;
        string path = Path.Combine(folder, "clip" + extension);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    static readonly byte[] Mp4 = [0, 0, 0, 0x18, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m'];

    [Fact]
    public void ActorAsksHostSeesAndGrantsThenRelayNeedsTheToken()
    {
        Assert.False((bool)Ask("phone", "1234")["granted"]);
        var seen = HostState()[S(301)].AsArray();
        Assert.Equal("phone", (string)seen.Single()["id"]);
        Assert.Equal(Actor, (string)seen.Single()["address"]);
        Assert.True((bool)Answer("phone", true)[S(158)]);
        string token = (string)Ask("phone", "1234")["token"];
        Assert.False(string.IsNullOrEmpty(token));

        Route("POST", S(294), Loopback, new JsonObject { ["document"] = new JsonObject { ["title"] = "Scene 4" } }.ToJsonString());
        var relayed = JsonNode.Parse(Route("GET", S(278), Actor, "", "", (S(288), token)));
        Assert.Equal("Scene 4", (string)relayed["document"]["title"]);
        Assert.Equal(S(284), Route("GET", S(278), Actor, "", "", (S(288), token + "0")));
        Assert.Equal(S(284), Route("GET", S(278), Actor));
        Assert.Equal(S(284), Route("GET", S(278), "192.168.77.6", "", "", (S(288), token)));
    }

    [Fact]
    public void GrantSurvivesANewStoreOnTheSameFile()
    {
        string file = Path.Combine(folder, "grants.json");
        var store = new ActorAccessStore(null, file);
        store.RequestAccess("reaper", Actor, "tablet", "Boris", "9999");
        store.AnswerRequest("reaper", "tablet", true);
        string token = (string)store.RequestAccess("reaper", Actor, "tablet", "Boris", "9999")["token"];

        var reopened = new ActorAccessStore(null, file);
        Assert.True(reopened.HasAccess("reaper", Actor, token));
        Assert.False(reopened.HasAccess("audition", Actor, token));
        Assert.Equal("tablet", (string)reopened.ListDevices("reaper")[0]["id"]);
    }

    [Fact]
    public void FollowRequestAnsweredNoIsDroppedAndAGrantCanBeWithdrawn()
    {
        Ask("phone", "1234");
        Assert.True((bool)Answer("phone", false)[S(158)]);
        Assert.Empty(HostState()[S(301)].AsArray());
        Assert.False((bool)Answer("nobody", true)[S(158)]);

        string token = Granted("tablet");
        Assert.False((bool)Ask("tablet", "other code")["ok"]);
        Answer("tablet", false);
        Assert.Equal(S(284), Route("GET", S(278), Actor, "", "", (S(288), token)));
    }

    [Fact]
    public void JobBrokerRelaysAnActorRequestToTheHostAndBack()
    {
        string token = Granted("phone");
        var created = JsonNode.Parse(Route("POST", S(278), Actor, new JsonObject { ["operation"] = "fetchText", ["launchId"] = "launch-0123456789", ["payload"] = new JsonObject { ["url"] = "https://example.org/a.txt" } }.ToJsonString(), "", (S(288), token)));
        string id = (string)created["id"];

        var delivered = HostState();
        Assert.Equal(id, (string)delivered["request"]["id"]);
        Assert.Equal("fetchText", (string)delivered["request"]["operation"]);
        Route("POST", S(294), Loopback, new JsonObject { ["id"] = id, ["response"] = new JsonObject { ["ok"] = true, ["text"] = "hello" } }.ToJsonString());

        var answer = JsonNode.Parse(Route("GET", S(278), Actor, "", S(156) + "=" + id, (S(288), token)));
        Assert.Equal("hello", (string)answer["text"]);
    }

    [Fact]
    public void AccessRules()
    {
        (string, string) marker = (S(289), S(290));
        string body = Body((170, "phone"), (293, "1"));
        Assert.Equal(S(282), Route("POST", S(276), Loopback, body, "", marker));
        Assert.Equal(S(282), Route("POST", S(276), Actor, body));
        Assert.Equal(S(282), Route("POST", S(276), Actor, body, "", marker, (S(281), "http://elsewhere")));
        Assert.Equal(S(282), Route("GET", S(294), Actor));
        Assert.Equal(S(282), Route("POST", S(513), Actor, "{}"));
        Assert.Equal(S(284), Route("GET", S(279), Actor));
    }

    static (int Status, byte[] Body, string Head) Local(string method, string route, string body, string remote, params (string, string)[] headers)
    {
        var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var (name, value) in headers) map[name] = value;
        using var output = new MemoryStream();
        Assert.True(LocalVideoHandler.TryHandle(method, route, body, map, remote, Port, output));
        return Parse(output);
    }

    [Fact]
    public void LocalVideoIsRegisteredAndStreamedWholeAndByRange()
    {
        string file = VideoFile(".mp4", Mp4);
        (string, string) host = (S(317), S(318) + Port);
        var registered = Local("POST", S(968), Body((372, file)), Loopback, host);
        Assert.Equal(200, registered.Status);
        string url = (string)JsonNode.Parse(Encoding.UTF8.GetString(registered.Body))["url"];
        string route = url.Substring(url.IndexOf(S(969), StringComparison.Ordinal));

        var whole = Local("GET", route, "", Loopback, host);
        Assert.Equal(200, whole.Status);
        Assert.Equal(File.ReadAllBytes(file), whole.Body);
        var part = Local("GET", route, "", Loopback, host, (S(988), "bytes=2-5"));
        Assert.Equal(206, part.Status);
        Assert.Equal(File.ReadAllBytes(file).Skip(2).Take(4).ToArray(), part.Body);
        Assert.Contains("2-5/64", part.Head);
        Assert.Equal(416, Local("GET", route, "", Loopback, host, (S(988), "bytes=64-")).Status);

        Assert.Equal(403, Local("POST", S(968), Body((372, file)), Loopback, (S(317), "evil.example:" + Port)).Status);
        Assert.Equal(403, Local("GET", route, "", Actor, host).Status);
    }

    // Only the checks before the first user32 call run here; the window work itself is Windows-only.
    [Fact]
    public void FullscreenRequestIsCheckedBeforeAnyWindowCall()
    {
        (int Status, string Json) Fullscreen(string body, string hostHeader)
        {
            using var output = new MemoryStream();
            Assert.True(WindowManager.HandleLocalRequest(S(155), S(948), body, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { [S(317)] = hostHeader }, Loopback, Port, output));
            var (status, bytes, _) = Parse(output);
            return (status, Encoding.UTF8.GetString(bytes));
        }
        Assert.Equal((403, "{\"ok\":false}"), Fullscreen(Body((315, 1)), "evil.example:" + Port));
        var refused = Fullscreen(Body((315, 0)), S(318) + Port);
        Assert.Equal(400, refused.Status);
        Assert.False((bool)JsonNode.Parse(refused.Json)["ok"]);
        using var other = new MemoryStream();
        Assert.False(WindowManager.HandleLocalRequest(S(165), S(279), "", new Dictionary<string, string>(), Loopback, Port, other));
    }

    [Theory]
    [InlineData(null, 10, true, 0, 9)]
    [InlineData("bytes=2-5", 10, true, 2, 5)]
    [InlineData("bytes=7-", 10, true, 7, 9)]
    [InlineData("bytes=-3", 10, true, 7, 9)]
    [InlineData("bytes=10-", 10, false, 0, 0)]
    [InlineData("bytes=5-4", 10, false, 0, 0)]
    [InlineData("bytes=-0", 10, false, 0, 0)]
    [InlineData("bytes=1-2,4-5", 10, false, 0, 0)]
    [InlineData("items=1-2", 10, false, 0, 0)]
    [InlineData(null, 0, false, 0, 0)]
    public void RangeRules(string range, long length, bool valid, long start, long end)
    {
        Assert.Equal(valid, LocalVideoHandler.TryParseRange(range, length, out long from, out long to));
        if (valid) Assert.Equal((start, end), (from, to));
    }

    [Fact]
    public void ActorViewerGetsTheHostVideoAndStreamsIt()
    {
        string token = Granted("phone");
        string file = VideoFile(".webm", [0x1A, 0x45, 0xDF, 0xA3]);
        Route("POST", S(294), Loopback, new JsonObject { ["document"] = new JsonObject { ["href"] = new JsonObject { [S(372)] = file, ["time"] = 1.5 } } }.ToJsonString());

        var update = Video("POST", S(303), Body((170, Guid.NewGuid().ToString("N")), (949, true)), token);
        Assert.Equal(200, update.Status);
        var video = JsonNode.Parse(Encoding.UTF8.GetString(update.Body))[S(997)];
        Assert.Null(video[S(372)]);
        Assert.Equal(1.5, (double)video["time"]);

        var stream = Video("GET", S(304) + (string)video[S(361)], "", token, (S(988), "bytes=0-3"));
        Assert.Equal(206, stream.Status);
        Assert.Equal(new byte[] { 0x1A, 0x45, 0xDF, 0xA3 }, stream.Body);
        Assert.Equal(403, Video("GET", S(304) + "0123", "", token).Status);
        Assert.Equal(403, Video("POST", S(303), "{}", "wrong").Status);
    }
}
