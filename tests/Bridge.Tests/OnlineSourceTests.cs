using System.Diagnostics;
using System.Text.Json;

namespace Bridge.Tests;

// The Bridge with stubs/package-host answering the document hosts from a folder of tables made here: HTTPS_PROXY points
// at it and its CA is in Mono's store for the Bridge's HOME (cert-sync), as README says.
public sealed class OnlineBridge : BridgeHost
{
    internal string Documents;

    protected override void Prepare(ProcessStartInfo bridge)
    {
        Documents = Directory.CreateDirectory(Path.Combine(Home, "documents")).FullName;
        SubtitleTests.Docx(Path.Combine(Documents, "DOC1.docx"));
        SubtitleTests.Xlsx(Path.Combine(Documents, "cues.xlsx"));
        File.WriteAllText(Path.Combine(Documents, "SHEET1.csv"), "start,end,text,speaker\n00:00:01.000,00:00:02.000,Hello,Anna\n00:00:03.000,00:00:04.000,Bye,Bob\n");
        File.WriteAllText(Path.Combine(Documents, "SHEET1.colors.csv"), ",,,\n,,,#ff0000\n,,,\n");
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(Documents, "ABCD")).FullName, "lines.csv"), "start,end,text\n00:00:05.000,00:00:06.000,Mail\n");
        Directory.CreateDirectory(Path.Combine(Documents, "folder"));
        File.WriteAllText(Path.Combine(Documents, "news.json"), "{\"items\":[{\"title\":\"1.8\"}]}");
        int port = FreePort();
        string certificates = Path.Combine(Home, "certificates");
        Stub("package-host/package_host.py", $"--folder {Quote(Documents)} --port {port} --certs {Quote(certificates)}").StandardOutput.ReadLine();
        var trust = new ProcessStartInfo("cert-sync", "--user " + Quote(Path.Combine(certificates, "ca.pem"))) { UseShellExecute = false, RedirectStandardOutput = true };
        trust.EnvironmentVariables["HOME"] = Home;
        trust.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
        using (var sync = Process.Start(trust)) { sync.StandardOutput.ReadToEnd(); sync.WaitForExit(); }
        bridge.EnvironmentVariables["HTTPS_PROXY"] = "http://127.0.0.1:" + port;
    }
}

// Tables shared on Google Docs/Sheets, Yandex.Disk and Mail.ru Cloud, and the news, read through the Bridge's routes.
public sealed class OnlineSourceTests(OnlineBridge bridge) : IClassFixture<OnlineBridge>
{
    const string Yandex = "https://disk.yandex.ru/d/cues.xlsx";

    JsonElement Load(string kind, string url) => bridge.PostJson(BridgeHost.Audition + "/api/load/" + kind, "{\"url\":" + JsonSerializer.Serialize(url) + "}");
    static JsonElement Rows(JsonElement loaded) => loaded.GetProperty("sheets")[0].GetProperty("rows");

    [Fact]
    public void EachHostsTablesAndTheNewsAreRead()
    {
        var word = Load("google", "https://docs.google.com/document/d/e/DOC1/pub").GetProperty("sheets")[0];
        Assert.Equal(("Anna", "#00FF00"), (word.GetProperty("rows")[1][1].GetString(), word.GetProperty("colors")[1][1].GetString()));
        var sheet = Load("sheet", "https://docs.google.com/spreadsheets/d/e/SHEET1/pubhtml?gid=0").GetProperty("sheets")[0];
        Assert.Equal(("Bye", "#FF0000"), (sheet.GetProperty("rows")[2][2].GetString(), sheet.GetProperty("colors")[1][3].GetString()));
        Assert.Equal("Hello", Rows(Load("yandex", Yandex))[1][2].GetString());
        Assert.Equal("Hello", Rows(Load("yandex", Yandex + "."))[1][2].GetString());
        Assert.Equal("Mail", Rows(Load("mailru", "https://cloud.mail.ru/public/ABCD/lines.csv"))[1][2].GetString());
        Assert.Equal("{\"items\":[{\"title\":\"1.8\"}]}", bridge.Get(BridgeHost.Audition + "/api/news"));

        Assert.Equal("Ожидалась публичная ссылка Яндекс.Диска.", Load("yandex", "https://example.com/d/cues.xlsx").GetProperty("error").GetString());
        Assert.Equal("Яндекс.Диск указывает не на файл.", Load("yandex", "https://disk.yandex.ru/d/folder").GetProperty("error").GetString());
        Assert.Equal("Mail.ru не нашел публичную ссылку.", Load("mailru", "https://cloud.mail.ru/public/ABCD/none.csv").GetProperty("error").GetString());
    }

    [Fact]
    public void OnlineSourceIsSavedAndItsEditedCopyWritten()
    {
        var source = bridge.PostJson(BridgeHost.Audition + "/api/source", "{\"kind\":\"yandex\",\"url\":\"" + Yandex + "\"}");
        Assert.Equal(2, source.GetProperty("count").GetInt32());
        Assert.Contains("\"count\":2", bridge.Get(BridgeHost.Audition + "/api/source"));

        string Copy(string action, string more) => bridge.Post(BridgeHost.Audition + "/api/edit-inline", "{\"action\":\"" + action + "\",\"settings\":{\"kind\":\"yandex\",\"source\":\"" + Yandex + "\"}" + more + "}");
        string cues = "[{\"id\":0,\"start\":1,\"end\":2,\"text\":\"Hello\",\"speaker\":\"Anna\"},{\"id\":1,\"start\":3,\"end\":4,\"text\":\"Bye\",\"speaker\":\"Bob\"}]";
        string request = ",\"requestId\":\"" + JsonDocument.Parse(Copy("copy-create", ",\"automaticPath\":true,\"original\":" + cues + ",\"current\":" + cues.Replace("Hello", "Hello there"))).RootElement.GetProperty("requestId").GetString() + "\"";
        BridgeHost.Until(() => Copy("copy-status", request).Contains("\"pending\":false"));
        string copy = JsonDocument.Parse(Copy("copy-save", request)).RootElement.GetProperty("path").GetString();
        Assert.Equal("Hello there", Rows(bridge.PostJson(BridgeHost.Audition + "/api/load/file", "{\"path\":" + JsonSerializer.Serialize(copy) + "}"))[1][2].GetString());
    }
}
