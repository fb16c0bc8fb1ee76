using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json;
using App.Text;
using Subtitles;

namespace Bridge.Tests;

// The subtitle jobs (load a file or a table, process a source, edit a cue file, export a copy) through ActorHostContext's
// own handlers, on small files made here. The licence gate in front of them (RouteRequest, ProcessRequest) is not passed.
public sealed class SubtitleTests : IDisposable
{
    readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "subtitle-tests-" + Guid.NewGuid().ToString("N"))).FullName;
    public void Dispose() => Directory.Delete(folder, true);

    static object Run(string method, params object[] args) => Call(null, method, args);
    static object Call(object target, string method, params object[] args)
    {
        var found = typeof(ActorHostContext).GetMethods(BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(m => m.Name == method && m.GetParameters().Length == args.Length && m.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
        try { return found.Invoke(target, args); }
        catch (TargetInvocationException error) { throw error.InnerException; }
    }
    static JsonElement Json(string text) => JsonDocument.Parse(text).RootElement;
    static JsonElement Body(object response) => Json(((HttpResponse)response).BodyText);
    static List<SubtitleCue> Parse(string path) => (List<SubtitleCue>)Run("ParseFile", path);
    static List<NamedTable> Tables(string path) => (List<NamedTable>)Run("ReadWithRetry", path);
    static byte[] Edit(object session, string edits) => (byte[])Run("ApplyCueEdits", session, Json(edits));
    static string Change(int id, double start, double end, string text, string speaker) =>
        JsonSerializer.Serialize(new Dictionary<string, object> { [StringTable.GetString156()] = id, [StringTable.GetString316()] = start, [StringTable.GetString392()] = end, [StringTable.GetString224()] = text, [StringTable.GetString226()] = speaker });
    static object Open(string path) => Run("OpenEditFile", path, "{}", "", "", "", "", "");

    string Write(string name, string text) { string path = Path.Combine(folder, name); File.WriteAllText(path, text); return path; }

    string Zip(string name, params (string Entry, string Xml)[] entries)
    {
        string path = Path.Combine(folder, name);
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        foreach (var (entry, xml) in entries) using (var writer = new StreamWriter(zip.CreateEntry(entry).Open())) writer.Write(xml);
        return path;
    }

    const string Main = "xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"";
    static string Cell(string reference, string text, int style = 0) => $"<c r=\"{reference}\" t=\"inlineStr\"" + (style > 0 ? $" s=\"{style}\"" : "") + $"><is><t>{text}</t></is></c>";

    // A workbook with one sheet "Cues": start | end | text | speaker, Anna's cell filled red (style 1), Bob's font blue (style 2).
    string Xlsx(string name) => Zip(name,
        ("xl/workbook.xml", $"<workbook {Main} xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Cues\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>"),
        ("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>"),
        ("xl/styles.xml", $"<styleSheet {Main}><fonts><font/><font><color rgb=\"FF0000FF\"/></font></fonts><fills><fill><patternFill patternType=\"none\"/></fill><fill><patternFill patternType=\"gray125\"/></fill><fill><patternFill patternType=\"solid\"><fgColor rgb=\"FFFF0000\"/></patternFill></fill></fills>" +
            "<cellXfs><xf fontId=\"0\" fillId=\"0\"/><xf fontId=\"0\" fillId=\"2\"/><xf fontId=\"1\" fillId=\"0\"/></cellXfs></styleSheet>"),
        ("xl/sharedStrings.xml", $"<sst {Main}><si><t>start</t></si><si><t>end</t></si></sst>"),
        ("xl/worksheets/sheet1.xml", $"<worksheet {Main}><sheetData><row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"s\"><v>1</v></c>{Cell("C1", "text")}{Cell("D1", "speaker")}</row>" +
            $"<row r=\"2\">{Cell("A2", "00:00:01.000")}{Cell("B2", "00:00:02.000")}{Cell("C2", "Hello")}{Cell("D2", "Anna", 1)}</row>" +
            $"<row r=\"3\">{Cell("A3", "00:00:03.000")}{Cell("B3", "00:00:04.000")}{Cell("C3", "Bye")}{Cell("D3", "Bob", 2)}</row></sheetData></worksheet>"));

    static string WordCell(string text, string properties = "") => $"<w:tc>{properties}<w:p><w:r><w:t>{text}</w:t></w:r></w:p></w:tc>";

    [Fact]
    public void LoadFileReadsEachSubtitleFormat()
    {
        var files = new (string Name, string Text, double Start, double End, string Cue, string Speaker)[]
        {
            ("a.srt", "1\r\n00:00:01,000 --> 00:00:02,500\r\nHello\r\nthere\r\n\r\n2\r\n00:00:03,000 --> 00:00:04,000\r\nNext\r\n", 1, 2.5, "Hello\nthere", ""),
            ("a.vtt", "WEBVTT\n\n00:01.000 --> 00:02.500\nHello\n\n00:03.000 --> 00:04.000\nNext\n", 1, 2.5, "Hello", ""),
            ("a.ass", "[Events]\nFormat: Layer, Start, End, Style, Name, MarginL, MarginR, MarginV, Effect, Text\nDialogue: 0,0:00:01.00,0:00:02.50,Default,Anna,0,0,0,,{\\i1}Hello\\Nthere, you\n", 1, 2.5, "Hello\nthere, you", "Anna"),
            ("a.ttml", "<tt xmlns=\"http://www.w3.org/ns/ttml\"><body><div><p begin=\"00:00:01.000\" end=\"00:00:02.500\" character=\"Anna\">Hello</p><p begin=\"00:00:03.000\" dur=\"1s\">Next</p></div></body></tt>", 1, 2.5, "Hello", "Anna"),
            ("a.smi", "<SAMI><BODY><SYNC Start=1000><P Class=ENCC>Hello</P><SYNC Start=2500><P Class=ENCC>Next</P></BODY></SAMI>", 1, 2.5, "Hello", ""),
            ("a.lrc", "[00:01.00]Hello\n[00:02.50]Next\n", 1, 2.5, "Hello", ""),
            ("a.sub", "{25}{62}Hello|there\n{75}{100}Next\n", 1, 2.48, "Hello\nthere", "")
        };
        foreach (var file in files)
        {
            var cues = Body(Run("LoadFile", Write(file.Name, file.Text))).GetProperty("cues");
            Assert.True(cues.GetArrayLength() >= 1, file.Name);
            Assert.Equal(file.Start, cues[0].GetProperty("start").GetDouble(), 3);
            Assert.Equal(file.End, cues[0].GetProperty("end").GetDouble(), 3);
            Assert.Equal(file.Cue, cues[0].GetProperty("text").GetString());
            Assert.Equal(file.Speaker, cues[0].GetProperty("speaker").GetString());
        }
    }

    [Fact]
    public void LoadFileReadsTablesWithTheirColours()
    {
        var sheet = Body(Run("LoadFile", Xlsx("cues.xlsx"))).ToString();
        Assert.Contains("Cues", sheet);
        Assert.Contains("#FF0000", sheet);
        Assert.Contains("#0000FF", sheet);

        string word = Zip("cues.docx", ("word/document.xml", "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:tbl>" +
            $"<w:tr>{WordCell("start")}{WordCell("speaker")}{WordCell("text")}</w:tr>" +
            $"<w:tr>{WordCell("00:00:01.000")}{WordCell("Anna", "<w:tcPr><w:shd w:val=\"clear\" w:fill=\"00FF00\"/></w:tcPr>")}{WordCell("Hi")}</w:tr></w:tbl></w:body></w:document>"));
        var table = Tables(word).Single();
        Assert.Equal("Anna", table.Rows[1][1]);
        Assert.Equal("#00FF00", ((ColorPalette)table.Rows[1]).Colors[1]);

        Assert.Equal("Hi, you", Tables(Write("cues.csv", "start,text\n1.5,\"Hi, you\"\n"))[0].Rows[1][1]);
        Assert.Equal("Hi", Tables(Write("cues.tsv", "start\ttext\n1.5\tHi\n"))[0].Rows[1][1]);
    }

    [Fact]
    public void ProcessSourceSavesTheCuesAndTheStatus()
    {
        var host = (ActorHostContext)FormatterServices.GetUninitializedObject(typeof(ActorHostContext));
        GC.SuppressFinalize(host);
        string Process(string kind, string path, string extra = "") =>
            ((HttpResponse)Call(host, "ProcessSubtitleSource", "{\"" + StringTable.GetString358() + "\":\"" + kind + "\",\"" + StringTable.GetString372() + "\":" + JsonSerializer.Serialize(path) + extra + "}")).BodyText;

        var file = Json(Process(StringTable.GetString212(), Write("episode.srt", "1\n00:00:01,000 --> 00:00:02,000\nHello\n")));
        Assert.True(file.GetProperty("ok").GetBoolean());
        var table = Json(Process(StringTable.GetString136(), Write("episode.csv", "Start;Speaker;Text\n00:00:01.000;Anna;Hi\n00:00:03.000;Bob;Yo\n".Replace(';', ','))));
        Assert.True(table.GetProperty("ok").GetBoolean());

        var lines = File.ReadAllLines((string)Run("GetStateFilePath"));
        Assert.StartsWith(StringTable.Gr() + "episode.csv", lines[0]);
        Assert.Contains(lines, line => line.Contains("\tAnna\tHi\t"));
        Assert.Contains("\"count\":2", ((HttpResponse)Run("GetStatusReport")).BodyText);

        Assert.Equal(StringTable.GetString560(), Process(StringTable.GetString136(), Path.Combine(folder, "missing.csv")));
        Assert.Contains(StringTable.GetString51() + "Voices", Process(StringTable.GetString136(), Write("voices.csv", "start,speaker,text\n1,Anna,Hi\n2,Bob,Yo\n"), ",\"" + StringTable.GetString574() + "\":\"Voices\""));
        Assert.Contains(StringTable.GP(), Process(StringTable.GetString136(), Write("words.csv", "speaker,text\nAnna,Hi\nBob,Yo\n")));
    }

    [Fact]
    public void EditSessionRewritesTheFileAndKeepsABackup()
    {
        string srt = Write("edit.srt", "1\r\n00:00:01,000 --> 00:00:02,000\r\nHello\r\n\r\n2\r\n00:00:03,000 --> 00:00:04,000\r\nNext\r\n");
        object session = Open(srt);
        string backup = (string)Run("ReplaceFileAtomically", session, Edit(session, "[" + Change(1, 3.5, 4, "Changed\nlines", "") + "]"));
        Assert.True(File.Exists(backup));
        Assert.Contains("00:00:03,500 --> 00:00:04,000\r\nChanged\r\nlines\r\n", File.ReadAllText(srt));
        Assert.Equal("Changed\nlines", Parse(srt)[1].Text);
        Assert.Throws<InvalidOperationException>(() => Run("ReplaceFileAtomically", session, new byte[0]));

        string xlsx = Xlsx("edit.xlsx");
        session = Open(xlsx);
        Run("ReplaceFileAtomically", session, Edit(session, "[" + Change(0, 1.25, 2.5, "Hi there", "Carl") + "]"));
        var row = Tables(xlsx)[0].Rows[1];
        Assert.Equal(new[] { "00:00:01.250", "00:00:02.500", "Hi there", "Carl" }, row.Take(4));
        Assert.Throws<InvalidOperationException>(() => Edit(Open(srt), "[" + Change(0, 1, 2, "Hello", "Anna") + "]"));
    }

    [Fact]
    public void EditRulesForOtherFormats()
    {
        string ass = Write("edit.ass", "[Events]\nFormat: Layer, Start, End, Style, Name, Text\nDialogue: 0,0:00:01.00,0:00:02.00,Default,Anna,Hello, you\n");
        Assert.Contains("Dialogue: 0,0:00:01.50,0:00:02.00,Default,Bob,Bye", Encoding.UTF8.GetString(Edit(Open(ass), "[" + Change(0, 1.5, 2, "Bye", "Bob") + "]")));
        Assert.Throws<InvalidOperationException>(() => Edit(Open(ass), "[" + Change(0, 1.005, 2, "Hello, you", "Anna") + "]"));

        string lrc = Write("edit.lrc", "[00:01.00][00:05.00]Hello\n[00:03.00]Next\n");
        string text = Encoding.UTF8.GetString(Edit(Open(lrc), "[" + Change(2, 5.5, Parse(lrc)[2].End, "Hello", "") + "]"));
        Assert.Equal("[00:01.00]Hello\n[00:05.50]Hello\n[00:03.00]Next\n", text);

        string csv = Write("edit.csv", "start,end,text\n00:00:01.000,00:00:02.000,Hi\n");
        Assert.Equal("start,end,text\n00:00:01.000,00:00:02.000,\"Hi, \"\"you\"\"\"\n", Encoding.UTF8.GetString(Edit(Open(csv), "[" + Change(0, 1, 2, "Hi, \"you\"", "") + "]")));
        Assert.Throws<InvalidOperationException>(() => Edit(Open(csv), "[" + Change(0, 1, 2, "Hi", "Anna") + "]"));
    }

    [Fact]
    public void ExportCopyGoesBesideTheSource()
    {
        var host = (ActorHostContext)FormatterServices.GetUninitializedObject(typeof(ActorHostContext));
        GC.SuppressFinalize(host);
        foreach (string field in new[] { "_cueEditGate", "_cueCopies", "_cueEditFiles" })
        {
            var info = typeof(ActorHostContext).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            info.SetValue(host, Activator.CreateInstance(info.FieldType));
        }
        string source = Write("copy.srt", "1\n00:00:01,000 --> 00:00:02,000\nHello\n");
        string settings = "{\"" + StringTable.GetString358() + "\":\"" + StringTable.GetString212() + "\"}";
        var files = (System.Collections.IDictionary)typeof(ActorHostContext).GetField("_cueEditFiles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host);
        files["s1"] = Run("OpenEditFile", source, settings, "", "", "", "", "");
        JsonElement Export(string action, string key, string value, string more = "") => Body(Call(host, "HandleExportRequest",
            Json("{\"" + StringTable.GetString324() + "\":\"" + action + "\",\"" + key + "\":\"" + value + "\"" + more + "}"), settings, true));

        string id = Export(StringTable.GetString356(), StringTable.GetString361(), "s1", ",\"" + StringTable.GetString366() + "\":true,\"" + StringTable.GetString360() + "\":[" + Change(0, 1, 2, "Copied", "") + "]").GetProperty("requestId").GetString();
        for (int wait = 0; wait < 100 && Export(StringTable.GetString369(), StringTable.GetString368(), id).TryGetProperty("pending", out var pending) && pending.GetBoolean(); wait++) Thread.Sleep(50);
        var saved = Export(StringTable.GetString370(), StringTable.GetString368(), id);
        string copy = saved.GetProperty("path").GetString();
        Assert.Equal(folder, Path.GetDirectoryName(copy));
        Assert.Contains("Copied", File.ReadAllText(copy));
        Assert.Contains("Hello", File.ReadAllText(source));
    }

    [Fact]
    public void TimesAndColumnsAreFoundAsTheRulesSay()
    {
        double? Time(string text, bool seconds) => (double?)Run("ParseTime", text, seconds);
        Assert.Equal(3723.5, Time("01:02:03,5", false));
        Assert.Equal(62.25, Time("01:02.250 --> 01:03.000", false));
        Assert.Equal(12.5, Time("12.5", true));
        Assert.Null(Time("12.5", false));
        Assert.Null(Time("Anna", true));

        var rows = new List<List<string>> { new() { "00:00:01", "00:00:02", "Anna", "A long line of text" }, new() { "00:00:03", "00:00:04", "Bob", "Another long line" } };
        var layout = (ColumnLayout)Run("DetectColumns", rows, "", "", "", "");
        Assert.Equal((0, 0, 1, 3, 2), (layout.DataRow, layout.StartColumn, layout.EndColumn, layout.TextColumn, layout.SpeakerColumn));

        var header = new List<string> { "Start", "End", "Replica", "Role" };
        Assert.Equal(2, (int)Run("FindColumnIndex", header, "C"));
        Assert.Equal(3, (int)Run("FindColumnIndex", header, "4"));
        Assert.Equal(3, (int)Run("FindColumnIndex", header, "role"));
        Assert.Equal(-1, (int)Run("FindColumnIndex", header, "Actor"));

        var numbers = new List<List<string>> { new() { "start", "text" }, new() { "0.5", "a" }, new() { "90", "b" } };
        Run("ConvertTimeColumns", numbers);
        Assert.Equal(new[] { "12:00:00", "00:01:30" }, new[] { numbers[1][0], numbers[2][0] });
    }
}
