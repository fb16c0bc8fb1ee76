using System.IO.Compression;
using System.Reflection;
using System.Text.Json;
using App.Text;
using Subtitles;

namespace Bridge.Tests;

// The subtitle jobs (load a file or a table, process a source, edit a cue file, export a copy) through the Bridge's routes,
// behind its licence gate, on small files made here; paths go JSON-escaped, as the panel sends them.
public sealed class SubtitleTests(BridgeHost bridge) : IClassFixture<BridgeHost>, IDisposable
{
    readonly string folder = BridgeHost.NewFolder("subtitle-tests");
    public void Dispose() => Directory.Delete(folder, true);

    static string Escaped(string path) => JsonSerializer.Serialize(path).Replace("/", "\\/");
    JsonElement Post(string route, string body) => bridge.PostJson(BridgeHost.Audition + route, body);
    JsonElement Load(string path) => Post("/api/load/file", "{\"path\":" + Escaped(path) + "}");
    JsonElement Source(string kind, string path, string extra = "") => Post("/api/source", "{\"kind\":\"" + kind + "\",\"path\":" + Escaped(path) + extra + "}");
    static string Settings(string kind, string path) => "{\"kind\":\"" + kind + "\",\"source\":" + Escaped(path) + (kind == "table" ? ",\"table\":\"Cues\"" : "") + "}";
    JsonElement Edit(string settings, string action, string more = "") => Post("/api/edit-inline", "{\"action\":\"" + action + "\",\"settings\":" + settings + more + "}");
    static string Token(JsonElement open) => ",\"token\":\"" + open.GetProperty("token").GetString() + "\"";
    static string Change(int id, double start, double end, string text, string speaker) =>
        ",\"current\":[" + JsonSerializer.Serialize(new { id, start, end, text, speaker }) + "]";

    // Opens an edit session on the file and saves one changed cue.
    JsonElement Save(string kind, string path, string change)
    {
        string settings = Settings(kind, path);
        return Edit(settings, "save", Token(Edit(settings, "open")) + change);
    }

    string Write(string name, string text) { string path = Path.Combine(folder, name); File.WriteAllText(path, text); return path; }

    internal static string Zip(string path, params (string Entry, string Xml)[] entries)
    {
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        foreach (var (entry, xml) in entries) using (var writer = new StreamWriter(zip.CreateEntry(entry).Open())) writer.Write(xml);
        return path;
    }

    const string Main = "xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"";
    static string Cell(string reference, string text, int style = 0) => $"<c r=\"{reference}\" t=\"inlineStr\"" + (style > 0 ? $" s=\"{style}\"" : "") + $"><is><t>{text}</t></is></c>";
    static string Time(string reference, double seconds, int style) => $"<c r=\"{reference}\" s=\"{style}\"><v>{seconds / 86400}</v></c>";

    // One sheet "Cues": start (time cells shown hh:mm:ss.000) | end (hh:mm:ss) | text | speaker; Anna's cell filled red, Bob's font blue.
    internal static string Xlsx(string path) => Zip(path,
        ("xl/workbook.xml", $"<workbook {Main} xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Cues\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>"),
        ("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>"),
        ("xl/styles.xml", $"<styleSheet {Main}><numFmts><numFmt numFmtId=\"164\" formatCode=\"hh:mm:ss.000\"/><numFmt numFmtId=\"165\" formatCode=\"hh:mm:ss\"/></numFmts>" +
            "<fonts><font/><font><color rgb=\"FF0000FF\"/></font></fonts><fills><fill><patternFill patternType=\"none\"/></fill><fill><patternFill patternType=\"gray125\"/></fill><fill><patternFill patternType=\"solid\"><fgColor rgb=\"FFFF0000\"/></patternFill></fill></fills>" +
            "<cellXfs><xf fontId=\"0\" fillId=\"0\"/><xf fontId=\"0\" fillId=\"2\"/><xf fontId=\"1\" fillId=\"0\"/><xf numFmtId=\"164\"/><xf numFmtId=\"165\"/></cellXfs></styleSheet>"),
        ("xl/sharedStrings.xml", $"<sst {Main}><si><t>start</t></si><si><t>end</t></si></sst>"),
        ("xl/worksheets/sheet1.xml", $"<worksheet {Main}><sheetData><row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"s\"><v>1</v></c>{Cell("C1", "text")}{Cell("D1", "speaker")}</row>" +
            $"<row r=\"2\">{Time("A2", 1, 3)}{Time("B2", 2, 4)}{Cell("C2", "Hello")}{Cell("D2", "Anna", 1)}</row>" +
            $"<row r=\"3\">{Time("A3", 3, 3)}{Time("B3", 4, 4)}{Cell("C3", "Bye")}{Cell("D3", "Bob", 2)}</row></sheetData></worksheet>"));

    static string WordCell(string text, string properties = "") => $"<w:tc>{properties}<w:p><w:r><w:t>{text}</w:t></w:r></w:p></w:tc>";

    // A Word table: start | speaker | text, Anna's cell shaded green.
    internal static string Docx(string path) => Zip(path, ("word/document.xml", "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:tbl>" +
        $"<w:tr>{WordCell("start")}{WordCell("speaker")}{WordCell("text")}</w:tr>" +
        $"<w:tr>{WordCell("00:00:01.000")}{WordCell("Anna", "<w:tcPr><w:shd w:val=\"clear\" w:fill=\"00FF00\"/></w:tcPr>")}{WordCell("Hi")}</w:tr></w:tbl></w:body></w:document>"));

    [Fact]
    public void LoadFileReadsEachSubtitleFormat()
    {
        var files = new (string Name, string Text, double Start, double End, string Cue, string Speaker)[]
        {
            ("a.srt", "1\r\n00:00:01,000 --> 00:00:02,500\r\nHello\r\nthere\r\n\r\n2\r\n00:00:03,000 --> 00:00:04,000\r\nNext\r\n", 1, 2.5, "Hello\nthere", ""),
            ("a.vtt", "WEBVTT\n\n00:01.000 --> 00:02.500\nHello\n\n00:03.000 --> 00:04.000\nNext\n", 1, 2.5, "Hello", ""),
            ("a.sbv", "0:00:01.000,0:00:02.500\nHello\n\n0:00:03.000,0:00:04.000\nNext\n", 1, 2.5, "Hello", ""),
            ("a.ass", "[Events]\nFormat: Layer, Start, End, Style, Name, MarginL, MarginR, MarginV, Effect, Text\nDialogue: 0,0:00:01.00,0:00:02.50,Default,Anna,0,0,0,,{\\i1}Hello\\Nthere, you\n", 1, 2.5, "Hello\nthere, you", "Anna"),
            ("a.ttml", "<tt xmlns=\"http://www.w3.org/ns/ttml\"><body><div><p begin=\"00:00:01.000\" end=\"00:00:02.500\" character=\"Anna\">Hello</p><p begin=\"00:00:03.000\" dur=\"1s\">Next</p></div></body></tt>", 1, 2.5, "Hello", "Anna"),
            ("a.smi", "<SAMI><BODY><SYNC Start=1000><P Class=ENCC>Hello</P><SYNC Start=2500><P Class=ENCC>Next</P></BODY></SAMI>", 1, 2.5, "Hello", ""),
            ("a.lrc", "[00:01.00]Hello\n[00:02.50]Next\n", 1, 2.5, "Hello", ""),
            ("a.sub", "{25}{62}Hello|there\n{75}{100}Next\n", 1, 2.48, "Hello\nthere", "")
        };
        foreach (var file in files)
        {
            var cues = Load(Write(file.Name, file.Text)).GetProperty("cues");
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
        var sheet = Load(Xlsx(Path.Combine(folder, "cues.xlsx"))).GetProperty("sheets")[0];
        Assert.Equal("Cues", sheet.GetProperty("name").GetString());
        Assert.Equal("[\"00:00:01\",\"00:00:02\",\"Hello\",\"Anna\"]", sheet.GetProperty("rows")[1].GetRawText());
        Assert.Equal(("#FF0000", "#0000FF"), (sheet.GetProperty("colors")[1][3].GetString(), sheet.GetProperty("colors")[2][3].GetString()));

        var word = Load(Docx(Path.Combine(folder, "cues.docx"))).GetProperty("sheets")[0];
        Assert.Equal(("Anna", "#00FF00"), (word.GetProperty("rows")[1][1].GetString(), word.GetProperty("colors")[1][1].GetString()));

        Assert.Equal("Hi, you", Load(Write("cues.csv", "start,text\n1.5,\"Hi, you\"\n")).GetProperty("sheets")[0].GetProperty("rows")[1][1].GetString());
        Assert.Equal("Hi", Load(Write("cues.tsv", "start\ttext\n1.5\tHi\n")).GetProperty("sheets")[0].GetProperty("rows")[1][1].GetString());
    }

    [Fact]
    public void ProcessSourceSavesTheCuesAndTheStatus()
    {
        Assert.True(Source(StringTable.GetString212(), Write("episode.srt", "1\n00:00:01,000 --> 00:00:02,000\nHello\n")).GetProperty("ok").GetBoolean());
        var table = Source(StringTable.GetString136(), Write("episode.csv", "Start,Speaker,Text\n00:00:01.000,Anna,Hi\n00:00:03.000,Bob,Yo\n"));
        Assert.Equal(2, table.GetProperty("count").GetInt32());

        var lines = File.ReadAllLines(Path.Combine(bridge.DataFolder, "cues.tsv"));
        Assert.Equal(StringTable.Gr() + "episode.csv", lines[0]);
        Assert.Contains(lines, line => line.Contains("\tAnna\tHi\t"));
        Assert.Contains("\"count\":2", bridge.Get(BridgeHost.Audition + "/api/source"));

        Assert.Equal(StringTable.GetString560(), bridge.Post(BridgeHost.Audition + "/api/source", "{\"kind\":\"sub\",\"path\":\"C:\\\\subs\\\\missing.srt\"}"));
        Assert.Contains(StringTable.GetString51() + "Voices", Source(StringTable.GetString136(), Write("voices.csv", "start,speaker,text\n1,Anna,Hi\n2,Bob,Yo\n"), ",\"" + StringTable.GetString574() + "\":\"Voices\"").GetProperty("error").GetString());
        Assert.Equal(StringTable.GP(), Source(StringTable.GetString136(), Write("words.csv", "speaker,text\nAnna,Hi\nBob,Yo\n")).GetProperty("error").GetString());
    }

    [Fact]
    public void EditSessionRewritesTheFileAndKeepsABackup()
    {
        string srt = Write("edit.srt", "1\r\n00:00:01,000 --> 00:00:02,000\r\nHello\r\n\r\n2\r\n00:00:03,000 --> 00:00:04,000\r\nNext\r\n");
        string backup = Save("sub", srt, Change(1, 3.5, 4, "Changed\nlines", "")).GetProperty("backup").GetString();
        Assert.Contains("Next", File.ReadAllText(backup));
        Assert.Contains("00:00:03,500 --> 00:00:04,000\r\nChanged\r\nlines\r\n", File.ReadAllText(srt));
        Assert.Equal("Changed\nlines", Load(srt).GetProperty("cues")[1].GetProperty("text").GetString());
        Assert.Equal(StringTable.GetString420(), Save("sub", srt, Change(0, 1, 2, "Hello", "Anna")).GetProperty("error").GetString());

        // A time cell keeps what its number format can show: .000 for the start even where it shows whole seconds, none for the end.
        string xlsx = Xlsx(Path.Combine(folder, "edit.xlsx"));
        Assert.True(Save("table", xlsx, Change(0, 1.25, 2, "Hi there", "Carl")).GetProperty("ok").GetBoolean());
        Assert.Equal("[\"00:00:01.250\",\"00:00:02\",\"Hi there\",\"Carl\"]", Load(xlsx).GetProperty("sheets")[0].GetProperty("rows")[1].GetRawText());
        Assert.Equal(StringTable.GetString401(), Save("table", xlsx, Change(0, 1.25, 2.5, "Hi there", "Carl")).GetProperty("error").GetString());

        string settings = Settings("sub", srt), token = Token(Edit(settings, "open"));
        Assert.True(Edit(settings, "close", token).GetProperty("ok").GetBoolean());
        Assert.Equal(StringTable.GetString362(), Edit(settings, "save", token + Change(0, 1, 2, "Hi", "")).GetProperty("error").GetString());
    }

    [Fact]
    public void EditRulesForOtherFormats()
    {
        string ass = Write("edit.ass", "[Events]\nFormat: Layer, Start, End, Style, Name, Text\nDialogue: 0,0:00:01.00,0:00:02.00,Default,Anna,Hello, you\n");
        Save("sub", ass, Change(0, 1.5, 2, "Bye", "Bob"));
        Assert.Contains("Dialogue: 0,0:00:01.50,0:00:02.00,Default,Bob,Bye", File.ReadAllText(ass));

        string ttml = Write("edit.ttml", "<tt xmlns=\"http://www.w3.org/ns/ttml\" xmlns:tts=\"http://www.w3.org/ns/ttml#styling\"><body><div><p begin=\"00:00:01.000\" end=\"00:00:02.000\"><span tts:color=\"red\">Hello</span> you</p></div></body></tt>");
        Save("sub", ttml, Change(0, 1, 2, "Hello there", ""));
        Assert.Contains("<span tts:color=\"red\">Hello</span> there</p>", File.ReadAllText(ttml));

        string lrc = Write("edit.lrc", "[00:01.00][00:05.00]Hello\n[00:03.00]Next\n");
        double end = Edit(Settings("sub", lrc), "open").GetProperty("cues")[2].GetProperty("end").GetDouble();
        Save("sub", lrc, Change(2, 5.5, end, "Hello", ""));
        Assert.Equal("[00:01.00]Hello\n[00:05.50]Hello\n[00:03.00]Next\n", File.ReadAllText(lrc));

        string csv = Write("edit.csv", "start,end,text\n00:00:01.000,00:00:02.000,Hi\n");
        Save("table", csv, Change(0, 1, 2, "Hi, \"you\"", ""));
        Assert.Equal("start,end,text\n00:00:01.000,00:00:02.000,\"Hi, \"\"you\"\"\"\n", File.ReadAllText(csv));
    }

    [Fact]
    public void ExportCopyGoesBesideTheSource()
    {
        string source = Write("copy.srt", "1\n00:00:01,000 --> 00:00:02,000\nHello\n"), settings = Settings("sub", source);
        string request = ",\"requestId\":\"" + Edit(settings, "copy-create", Token(Edit(settings, "open")) + ",\"automaticPath\":true" + Change(0, 1, 2, "Copied", "")).GetProperty("requestId").GetString() + "\"";
        BridgeHost.Until(() => !Edit(settings, "copy-status", request).GetProperty("pending").GetBoolean());
        string copy = Edit(settings, "copy-save", request).GetProperty("path").GetString();
        Assert.Equal(folder, Path.GetDirectoryName(copy));
        Assert.Contains("Copied", File.ReadAllText(copy));
        Assert.Contains("Hello", File.ReadAllText(source));
    }

    static object Run(string method, params object[] args) => typeof(ActorHostContext).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
        .Single(m => m.Name == method && m.GetParameters().Length == args.Length && m.GetParameters().Zip(args, (p, a) => p.ParameterType.IsInstanceOfType(a)).All(ok => ok)).Invoke(null, args);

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
