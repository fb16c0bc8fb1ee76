/*
 * Keeps the program's text constants in one UTF-8 byte array and returns each one through a getter
 * that decodes its byte slice on first use. The static constructor joins all literals with no
 * separators, encodes the joined text once and allocates 1432 cache slots. A getter returns its
 * slot when that slot is already set. Otherwise it calls Decode with the slot number, the slice's
 * first byte and its byte length, and Decode builds the string, stores it in the slot and returns
 * it. The (offset, length) pairs written into the getters are the only record of where one entry
 * ends and the next begins. They must therefore match the byte layout the constructor produces
 * exactly, and any change to a literal moves the offsets of all later slices.
 */
using System.Runtime.InteropServices;

namespace App.Text {
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  internal class StringTable {
    
    /// <summary>
    /// UTF-8 bytes of all entries laid end to end, with no separator or length prefix between them.
    /// Decode reads this array by byte position, not by character index. Entries with Cyrillic
    /// letters, dashes or other non-ASCII text take more bytes than characters. Once such an entry
    /// has been passed, byte offsets no longer match the character offsets in the joined text, so
    /// every offset has to be counted in encoded bytes.
    /// </summary>
    internal static byte[] encodedData;
    /// <summary>
    /// One slot per getter number, filled lazily; null means the slot has not been decoded yet.
    /// Nothing in this class clears a slot, so after the first successful call the slot keeps the
    /// same string for the rest of the process. Slots whose number no getter uses simply stay null.
    /// </summary>
    internal static string[] cache;

    /// <summary>
    /// The runtime runs this constructor once, before the first use of any static member, and makes
    /// other threads wait for it to finish. Because of this, a getter can read cache and
    /// encodedData without checking them for null. If this constructor threw, the type would stay
    /// uninitialised, and every later access would raise TypeInitializationException.
    /// </summary>
    static StringTable()
    {
      // The length sets the highest usable slot to 1431, which is the slot of the last getter in
      // the class. A getter naming slot 1432 or above would throw IndexOutOfRangeException on the
      // cache read, before Decode could run. Allocating the whole array up front keeps each lookup
      // a single indexed read with no resizing.
      cache = new string[1432];
      // string.Concat joins the literals in list order, and GetBytes then encodes the joined text
      // in one pass. No marker is kept between entries, so inserting, deleting or editing a
      // literal shifts every later byte. After such a change, each following getter's offset must
      // be recomputed as the previous offset plus the previous length. For the first three slices
      // this gives 0 + 129 = 129 and 129 + 47 = 176. An empty literal adds no bytes and shares its
      // offset with the entry after it.
      encodedData = System.Text.Encoding.UTF8.GetBytes(string.Concat(new[] {
        "unused0__________________________________________________________________________________________________________________________",
        "unused1________________________________________",
        "unused2____________________",
        "unused3_______________________________________________________________",
        "unused4__________________________________________________",
        "unused5___________",
        "unused6______________________________________________________",
        "unused7________________________________",
        "unused8______________",
        "unused9_______________",
        "unused10______",
        "unused11___________",
        "unused12______________________________________________________",
        "unused13_______________________",
        "unused14____________________",
        "unused15________________________________________________________________________________________________",
        "unused16_______________________",
        "unused17______________________________________",
        "unused18___________________________________________________________________________________________",
        "unused19______________________________________________________________________________________",
        "unused20_________________________________________________________",
        "unused21______________________________________",
        "unused22________________________________________",
        "unused23________________________________________________________",
        "unused24___________________________________________________________________________________________________________________________________________________________________________________",
        "unused25_________________________________________________________",
        "unused26__________________________________________________",
        "unused27____________________________________________________________________________",
        "unused28____________________________________________________________________________",
        "unused29___________________",
        "unused30____________________________________",
        "unused31_____________________",
        "unused32_____________________",
        "unused33___________________",
        "unused34________________________",
        "unused35______",
        "unused36______________________________________________________________",
        "unused37__________________________________________________________________________________________________________________________________________________________________________________",
        "unused38________________________________________",
        "unused39___________________________________________________",
        "unused40_______________________",
        "unused41_______________________________________________",
        "unused42_________________________________",
        "unused43__________________________________________________________________________________________________________________________________________________________________________________________________________________________________________",
        "unused44____________________",
        "unused45_________________",
        "",
        "\\s+",
        " ",
        "^(персонаж|персонажи|роль|роли|герой|character|role|speaker)$",
        "^(актер|актёр|актеры|актёры|исполнитель|actors?|dubber)$",
        "The actor table was not found. Check the actor table name in settings. Missing table: ",
        "The actor table has no header row. Add a row with a character column (Character or Role) and an actor column (Actor), then load the subtitle file again.",
        "^[-—?]+$",
        "The actor table lists two different actors for one character. Check the rows: ",
        "^[\\d\\s.:,;+\\-]+$|^https?://",
        "[,;/&+]",
        "cep_cache",
        "Unsafe cache directory.",
        "Removed CEP browser cache: ",
        "Cache path contains a junction: ",
        "Junction found inside the cache: ",
        "^AUDT_\\d+(?:\\.\\d+)*_com\\.fruitfake\\.subtitle[-_]?prompter(?:\\.[a-z0-9_-]+)*$",
        "Cache",
        "Code Cache",
        "GPUCache",
        "DawnCache",
        "GrShaderCache",
        "ShaderCache",
        "blob_storage",
        "https",
        "--request-code",
        "disk.yandex.com",
        "storage.mail.ru",
        "edition",
        "/i/",
        "/d/",
        "--status",
        ".",
        "yandex-public-",
        "unused80___________________________",
        "unused81_____________________________________________________________",
        "unused82___________________",
        "--activate-stdin",
        "--refresh",
        "unused85_______________",
        "^/(?:i/)?get(?:/|$)",
        "download_url",
        "https://cloud-api.yandex.net/v1/disk/public/resources",
        "sign",
        "href",
        "folder?weblink=",
        "name",
        ".xlsx",
        ".xlsm",
        ".docx",
        ".csv",
        ".tsv",
        ".txt",
        "downloader.disk.yandex.ru",
        "type",
        "unused101_______",
        "unused102_____________________________________________________",
        "size",
        "dispatcher?odnr=4",
        "N",
        "unused106_________",
        "publicUrl",
        "unused108_",
        "unused109_",
        "unused110______",
        "?public_key=",
        "^/public/[^/]+/[^/]+",
        "unused113_______",
        "cloud.mail.ru",
        "{\"ok\":false,\"error\":\"no launch document\"}",
        "[Content_Types].xml",
        "unused117_________________________________",
        "unused118______",
        "unused119________________",
        "unused120_______",
        "unused121______________________________",
        "/public/api",
        "unused123______________",
        "url",
        "/",
        "unused126_________",
        "status",
        "____",
        "unused129_______",
        "unused130_",
        "unused131___________",
        "unused132_______",
        "docs.google.com",
        "Invalid Google link",
        "mailru-public-",
        "document",
        "yastatic.net",
        "____",
        "____",
        "__",
        "unused141_________________",
        ".",
        "https://docs.google.com/",
        "unused144______",
        "unused145____________",
        "unused146_____________",
        "unused147___________",
        "unused148_________",
        "Sheet is too big",
        "unused150",
        "word/document.xml",
        "xl/workbook.xml",
        "unused153______________",
        "_____",
        "POST",
        "id",
        "launch",
        "ok",
        "request",
        "{\"ok\":true}",
        "___",
        "owner",
        "operation",
        "payload",
        "GET",
        "unused166____________________________________",
        "|",
        "unused168___________________________________",
        "{\"ok\":true,\"pending\":true}",
        "client",
        "______",
        "refresh",
        "observe",
        "{\"ok\":false,\"error\":\"request error\"}",
        "unused175________________________",
        "unused176________________________",
        "unused177______",
        "____",
        "unused179______",
        "unused180___________",
        "unused181_________________________________",
        "-",
        "{\"ok\":false,\"error\":\"invalid json\"}",
        "/presentation/",
        "unused185________________________________",
        "___",
        "client",
        "unused188____________",
        "/d/e/([^/]+)/pub$",
        "unused190________",
        "unused191____________________________________",
        "google-public-",
        "unused193",
        "_______",
        "unused195",
        "_______",
        "unused197_______",
        "unused198_________",
        "______",
        "free",
        "_______",
        "_______",
        "error",
        "_______",
        "externalUrl",
        "____",
        "_______",
        "_____",
        "________",
        "project",
        "markers",
        "sub",
        ".srt",
        "unused214_____",
        "unused215________",
        "_____",
        "unused217____",
        "unused218_",
        "_",
        "_____",
        "/export/",
        "_______",
        "____",
        "text",
        "______",
        "speaker",
        "launchId",
        "_____",
        "________",
        "unused230__________",
        "unused231________",
        "unused232_____________",
        "reaper/UserPlugins/reaper_subtitle_prompter_win64.dll",
        "bridge/bin/Release/net48/SubtitlePrompterBridge.exe",
        "licensing/bin/Release/net10.0/SubtitlePrompterLicense.exe",
        "audition/CEP/extensions/",
        "reaper/Scripts/SubtitlePrompter/panel/",
        "unused238__",
        "package.ini",
        "bridge-version=",
        "unused241______________________",
        "SHA256SUMS.txt",
        "  ",
        "unused244______________________",
        "unused245__________________________",
        "https://license.fruitfake.ru/api/update/latest",
        "unused247_________________________",
        "unused248____________",
        "___",
        "unused250_",
        "unused251_",
        "unused252_",
        "_____",
        "___",
        "____",
        "____",
        ".xml",
        ".json",
        "____",
        "____",
        "_____",
        "_____",
        "____",
        "_____",
        "______",
        "____",
        "reaper",
        "actor-control-off-audition.txt",
        "actor-control-off-reaper.txt",
        "FruitFake",
        "SubtitlePrompter",
        "remote-access.key",
        "^[0-9a-f]+$",
        "{\"ok\":true,\"service\":\"SubtitlePrompterBridge\",\"product\":\"Subtitle Prompter\",\"vendor\":\"FruitFake\",\"version\":\"1.7.9\",\"description\":\"Local helper that serves the Subtitle Prompter panel to Adobe Audition and REAPER over HTTP on loopback and on the local network too.\",\"homepage\":\"https://www.fruitfake.ru/subtitle-prompter/\",\"protocol\":1,\"sources\":{\"audition\":39761,\"reaper\":39762},\"endpoints\":{\"ping\":\"/api/ping\",\"state\":\"/api/state\",\"command\":\"/api/command\",\"relay\":\"/api/relay\",\"hostRelay\":\"/api/host/relay\",\"actorConnect\":\"/api/actor/connect\",\"actorVideo\":\"/api/actor/video\",\"localVideo\":\"/api/local-video\"},\"features\":[\"state\",\"commands\",\"hotkeys\",\"subtitles\",\"tables\",\"google\",\"yandex\",\"mailru\",\"cue-editing\",\"export\",\"license\",\"updates\",\"actor-access\",\"actor-video\",\"local-video\",\"fullscreen\"],\"formats\":{\"subtitles\":[\".srt\",\".vtt\",\".ass\",\".ssa\",\".ttml\",\".dfxp\",\".xml\",\".smi\",\".sami\",\".lrc\",\".sbv\",\".sub\",\".mpl\"],\"tables\":[\".xlsx\",\".xlsm\",\".docx\",\".csv\",\".tsv\",\".txt\"]},\"dataFolder\":\"%LOCALAPPDATA%\\\\FruitFake\\\\SubtitlePrompter\",\"licenseHelper\":\"SubtitlePrompterLicense\"}",
        "/api/",
        "/api/actor/connect",
        "/api/ping",
        "/api/relay",
        "/api/state",
        "/api/command",
        "Origin",
        "Forbidden",
        "text/plain",
        "{\"ok\":false,\"error\":\"actor access is denied\"}",
        "{\"ok\":false,\"error\":\"actor controls locked\"}",
        "source",
        "Invalid request",
        "X-Actor-Key",
        "X-Subtitle-Prompter-Actor",
        "connect",
        "Too large",
        "device",
        "passcode",
        "/api/host/relay",
        "Method not allowed",
        "actorFollowRequest",
        "allow",
        "actorControlRestricted",
        "1",
        "actorToken",
        "hasConnectedActor",
        "hasVideoViewer",
        "/api/actor/video",
        "/api/actor/video/",
        "Access is denied",
        "Invalid video request",
        "application/json",
        "HEAD",
        "Video unavailable",
        "updates",
        "job.json",
        "SubtitlePrompterUpdater.exe",
        "--updateworker",
        "worker.json",
        "pid",
        "start",
        "Host",
        "127.0.0.1:",
        "localhost:",
        "invalid_request",
        "reaperPid",
        "reaperVersion",
        "request",
        "action",
        "check-update",
        "apply-update",
        "confirmed",
        "missing_user_approval",
        "ticket",
        "update_offer_expired",
        "status.json",
        "phase",
        "done",
        "cancelled",
        "in_progress",
        "targetVersion",
        "downgrade",
        "deferred",
        "theme",
        "language",
        "ru",
        "en",
        "manualUrl",
        "unsupported_install",
        "checking",
        "worker_failed",
        "jobId",
        "cancel",
        "retry",
        "command.json",
        "relaunch",
        "copying",
        "unexpected_error",
        "permission_denied",
        "https://www.fruitfake.ru/subtitle-prompter/",
        "copy-create",
        "Too busy.",
        "kind",
        "http",
        "current",
        "token",
        "Edit expired",
        "Source has changed.",
        "File has changed.",
        "original",
        "automaticPath",
        "SubtitlePrompter.Export",
        "requestId",
        "copy-status",
        "copy-save",
        "Bad action.",
        "path",
        "table",
        "startColumn",
        "endColumn",
        "textColumn",
        "speakerColumn",
        "|*",
        "Wrong extension.",
        "Choose a new file.",
        "FruitFake — ",
        "Save a copy of your subtitles",
        "В файл",
        "Subtitle Prompter",
        "_edited",
        "_исправлено",
        ".",
        ".tmp",
        "The destination file was changed by another program. Save again.",
        ".backup-",
        "Start\tEnd\tText\tSpeaker\r\n",
        "end",
        "Invalid cue data.",
        "\r\n",
        "\\d+(?::\\d{1,2}){0,2}(?:[.,]\\d+)?",
        "[.,](\\d+)$",
        "D",
        ":",
        "00",
        ",",
        "The time is more precise than this file format can store.",
        "\n",
        ".ass",
        ".ssa",
        "^\\s*Format\\s*:\\s*(.+)$",
        "^\\s*Dialogue\\s*:\\s*(.+)$",
        "identifier",
        ".vtt",
        ".sbv",
        ".sub",
        "\\n\\s*\\n",
        "^\\s*(\\d+(?::\\d+)*(?:[.,]\\d+)?)\\s*(?:-->|,)\\s*(\\d+(?::\\d+)*(?:[.,]\\d+)?)",
        ".ttml",
        ".dfxp",
        "00:00:00.000",
        "[\\r\\n]+",
        "",
        " ",
        "This file format cannot be edited.",
        "This file has no column for speaker or actor names.",
        " --> ",
        "w:tbl",
        "Table ",
        "//*[local-name()='sheetData']",
        "row",
        "r",
        "c",
        "t",
        "inlineStr",
        "is",
        "xml",
        "space",
        "http://www.w3.org/XML/1998/namespace",
        "preserve",
        "//*[local-name()='dimension']",
        "ref",
        "A1:",
        "SubtitlePrompter-verify-",
        "The saved file could not be read back correctly.",
        "added",
        "^/spreadsheets/d/(e/)?([A-Za-z0-9_-]+)",
        "[#&?]gid=(\\d+)",
        "0",
        "https://docs.google.com/spreadsheets/d/",
        "/htmlview",
        "/pubhtml",
        "?gid=",
        "&single=true",
        "table.waffle",
        "th[id]",
        "^(\\d+)R\\d+$",
        "tbody tr",
        "rowspan",
        "colspan",
        "Google Sheets",
        "[::1]:",
        "text/plain; charset=utf-8",
        "request-code",
        "key",
        "actor-access.json",
        "audition",
        "SubtitlePrompterBridge:",
        "Could not open the Bridge ports 39761 and 39762.",
        "/api/license",
        "/api/update",
        "OPTIONS",
        "/api/edit",
        "/api/edit-inline",
        "/actor",
        "SubtitlePrompterBridge.actor.html",
        "text/html; charset=utf-8",
        "/api",
        "/index.html",
        "/info",
        "/api/info",
        "/status",
        "/health",
        "/api/health",
        "/label",
        "/api/label",
        "/labels",
        "/label.txt",
        "text/plain; charset=utf-8",
        "/config",
        "/api/config",
        "Config file not found",
        "application/octet-stream",
        "pong",
        "/api/news",
        "https://fruitfake.ru/subtitle-prompter/news.json",
        "{\"ok\":false,\"items\":[]}",
        "wave",
        "{}",
        "/api/clients",
        "{\"ok\":true,\"clients\":",
        ",\"source\":",
        ",\"port\":",
        ",\"address\":",
        ",\"key\":",
        ",\"extra\":",
        ",\"addresses\":[",
        "],\"keys\":[",
        "],\"extras\":[",
        "]}",
        "/api/license/status",
        "/api/open",
        "http://127.0.0.1:",
        "/api/hotkeys",
        "/api/poll",
        "{\"ok\":true,\"license\":",
        ",\"command\":{\"name\":",
        "}",
        "/api/load/file",
        "/api/load/google",
        "/api/load/sheet",
        "/api/load/yandex",
        "/api/load/mailru",
        "/api/source",
        "Not found",
        "wasm:",
        "SubtitlePrompterBridge:watch",
        "SubtitlePrompterBridge:heartbeat",
        "wave",
        "waveData",
        "{\"source\":",
        ",\"ok\":true,\"empty\":true}",
        "\"",
        "\"\\s*:\\s*(?:\"(?:[^\"\\\\]|\\\\.)*\"|\\{[^{}]*\\}|\\[[^\\[\\]]*\\]|[^,{}\\[\\]]+)",
        "\"wave\"",
        "virtual",
        "vmware",
        "virtualbox",
        "hyper-v",
        "vethernet",
        "vpn",
        "tap",
        "bluetooth",
        "wsl",
        "169.254.",
        "logs",
        "requests",
        "yyyyMMdd-HHmmssfff",
        ",\"command\":",
        "SubtitlePrompter.config.json",
        "SubtitlePrompter.json",
        "SubtitlePrompterBridge.config.json",
        "SubtitlePrompterBridge.json",
        "config.json",
        "bridge.json",
        "settings.json",
        "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"",
        "\\\\(?:u([0-9A-Fa-f]{4})|([\"\\\\/bfnrt]))",
        "\\\\",
        "\\\"",
        "\\n",
        "\\r",
        "\\t",
        "\\u",
        "x4",
        "{\"ok\":false,\"error\":\"File not found.\"}",
        "{\"ok\":false,\"error\":",
        "{\"ok\":true,\"count\":",
        ",\"settings\":",
        "SubtitlePrompterLicense",
        "SubtitlePrompterLicense.exe",
        "{\"ok\":false,\"license\":\"free\",\"error\":\"This feature needs an active Pro license or trial.\"}",
        "kind",
        "Adobe",
        "30",
        "[]",
        "{\"ok\":true,\"cleared\":true}",
        "actorColumn",
        "colorColumn",
        "actorTable",
        "timeFormat",
        "frameRate",
        "frames",
        "Unsupported frame rate. Use 23.976, 24, 25, 29.97 or 30.",
        "{\"ok\":false,\"error\":\"No file or link was given.\"}",
        "mailru",
        "Mail.ru Cloud",
        "yandex",
        "Yandex.Disk",
        "sheet",
        "docs.google.com/spreadsheets",
        "google",
        "docs.google.com/document",
        "Google Docs",
        " — ",
        "{\"ok\":false,\"error\":\"No subtitles were found.\"}",
        "{\"ok\":true,\"type\":",
        ",\"name\":",
        ",\"items\":",
        ",\"count\":",
        "The Google Sheets link is not valid.",
        "<html",
        "The spreadsheet is not public. Allow access by link and try again.",
        "docs\\.google\\.com/spreadsheets/d/",
        "Could not download the spreadsheet.",
        "Mozilla/5.0 (Windows NT 10.0; Win64; x64) SubtitlePrompterBridge/1.7.9",
        "text/csv,text/plain;q=0.9,*/*;q=0.8",
        "Unsupported file format.",
        "The file contains no tables.",
        ".smi",
        ".sami",
        ".lrc",
        ".mpl",
        "open",
        "\\[(\\d+):(\\d{1,2}(?:[.:]\\d{1,3})?)\\]",
        "start time",
        "begin",
        "in",
        "time",
        "timecode",
        "tc",
        "time in",
        "начало",
        "время",
        "таймкод",
        "тайм-код",
        "старт",
        "вход",
        "out",
        "конец",
        "0.###",
        "{\"kind\":",
        ",\"source\":",
        ",\"table\":",
        ",\"startColumn\":",
        ",\"endColumn\":",
        ",\"textColumn\":",
        ",\"speakerColumn\":",
        ",\"actorColumn\":",
        ",\"colorColumn\":",
        ",\"actorTable\":",
        ",\"timeFormat\":",
        ",\"frameRate\":",
        ",\"updated\":",
        "yyyy-MM-ddTHH:mm:ssZ",
        "cues.tsv",
        "last-source.json",
        "#E57373",
        "#64B5F6",
        "#81C784",
        "#FFB74D",
        "#BA68C8",
        "#4DB6AC",
        "#F06292",
        "#A1887F",
        "{\"name\":",
        ",\"rows\":[",
        "],\"colors\":[",
        "{\"ok\":true,\"sheets\":[",
        "The file is larger than 128 MB.",
        "word/theme/theme1.xml",
        "w:p",
        "Text",
        "//*[local-name()='sheetData']/*[local-name()='row']",
        "s",
        "n",
        "h:mm AM/PM",
        "h:mm:ss AM/PM",
        "h:mm",
        "h:mm:ss",
        "mm:ss",
        "[h]:mm:ss",
        "mmss.0",
        "xl/styles.xml",
        "//*[local-name()='numFmt']",
        "numFmtId",
        "formatCode",
        "//*[local-name()='cellXfs']/*[local-name()='xf']",
        "\"[^\"]*\"|\\\\.",
        "\\[(?:\\$|color|red|black|blue|green|white|yellow|cyan|magenta)[^\\]]*\\]",
        "[dy]|mmm",
        "[hs]|\\[m+\\]",
        "s+\\.(0+)",
        "000",
        "end time",
        "окончание",
        "^\\d+(?:\\.\\d+)?$",
        "xl/sharedStrings.xml",
        "//*[local-name()='si']",
        "xl/_rels/workbook.xml.rels",
        "//*[local-name()='Relationship']",
        "TargetMode",
        "External",
        "http://package/xl/",
        "Target",
        "\\",
        "Id",
        "//*[local-name()='sheet']",
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships",
        ".//text()",
        "^[A-Z]+",
        "{\"label\":\"Subtitle Prompter\"}",
        "{\"label\":\"Subtitle Prompter Bridge\"}",
        "Subtitle Prompter",
        "ping",
        "settings",
        "table",
        "copy-",
        "^\\\\\\\\|^[a-z][a-z0-9+.-]*://",
        "This source cannot be edited.",
        "close",
        "save",
        "This file cannot store changed end times.",
        "SubtitlePrompter-open-",
        "No cues were found in the file.",
        "yyyyMMdd-HHmmss",
        "SubtitlePrompter-check-",
        "The file encoding cannot be saved without losing characters.",
        "The table was not found in the file.",
        "*[local-name()='f']",
        "Cells with formulas cannot be edited.",
        "*[local-name()='v']",
        "v",
        "R",
        "\"\"",
        "#",
        "#000000",
        "#FFFFFF",
        "capture",
        "bindings",
        "Invalid hotkey.",
        "{\"Ok\":false,\"Error\":\"Invalid hotkey settings.\"}",
        "The hotkey is not available.",
        "The hotkey is used by another program. Windows error ",
        "CEPHtmlEngine",
        "Adobe Audition",
        "SPACE",
        "ESC",
        "ENTER",
        "RETURN",
        "TAB",
        "LEFT",
        "UP",
        "RIGHT",
        "DOWN",
        "HOME",
        "END",
        "PAGEUP",
        "PAGEDOWN",
        "INSERT",
        "DELETE",
        "BACKSPACE",
        "PAUSE",
        "CAPSLOCK",
        "SCROLLLOCK",
        "PRINTSCREEN",
        "COMMA",
        "PERIOD",
        ";",
        "=",
        "`",
        "[",
        "]",
        "'",
        "NUMADD",
        "NUMSUBTRACT",
        "NUMMULTIPLY",
        "NUMDIVIDE",
        "NUMDECIMAL",
        "VOLUMEUP",
        "VOLUMEDOWN",
        "VOLUMEMUTE",
        "MEDIAPLAYPAUSE",
        "MEDIANEXT",
        "MEDIAPREV",
        "CTRL",
        "CONTROL",
        "ALT",
        "SHIFT",
        "WIN",
        "META",
        "F",
        "NUM",
        "window-trace.log",
        ".old",
        "yyyy-MM-dd HH:mm:ss.fff",
        "CEPHtmlEngine.exe",
        "Adobe Audition.exe",
        "Adobe Audition CC.exe",
        "Undock Panel",
        "Открепить панель",
        "Отстыковать панель",
        "helper process timed out",
        "--activate-tab",
        "activate tab: start",
        "DroverLord - Window Class",
        "Adobe Audition",
        "Subtitle Prompter Bridge",
        "activate tab: panel tab found",
        "Panel Menu",
        "activate tab: panel menu button found",
        "&",
        "activate tab: clicking undock item",
        "activate tab failed: ",
        "fullscreen: fitted",
        "fullscreen: moving",
        "fullscreen: gave up",
        "browser not found",
        "busy",
        "fullscreen: pid ",
        "window not found",
        "fullscreen failed",
        "fullscreen: start",
        "/api/window/fullscreen",
        "enabled",
        "HTTP/1.1 ",
        " \r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: ",
        "\r\nCache-Control: no-store\r\nConnection: close\r\n\r\n",
        "--open-file-dialog",
        "Content-Length:",
        "text/plain; charset=utf-8",
        "application/json; charset=utf-8",
        "Subtitles.Resources.SubtitlePrompter.zip",
        "Subtitles.Resources.Download.",
        "SubtitlePrompter.zip",
        "Content-Disposition: attachment; filename=\"",
        "\"\r\n",
        " \r\nContent-Type: ",
        "\r\nContent-Length: ",
        "Connection: close\r\n\r\n",
        "CEPHtmlEngine",
        "Subtitles and tables|*.srt;*.vtt;*.ass;*.ssa;*.sbv;*.sub;*.ttml;*.dfxp;*.xml;*.smi;*.sami;*.lrc;*.mpl;*.xlsx;*.xlsm;*.docx;*.csv;*.tsv;*.txt|All files|*.*",
        "5d3f2a8e-7c41-4b9a-9e2d-3f6b1c8a0e47",
        "/api/local-video",
        "/api/local-video/",
        "invalid path",
        "unsupported format",
        ".webm",
        ".mp4",
        ".m4v",
        ".mov",
        ".mkv",
        ".avi",
        "ftyp",
        "moov",
        "mdat",
        "wide",
        "video/mp4",
        "video/x-matroska",
        "video/webm",
        "RIFF",
        "AVI ",
        "video/x-msvideo",
        "Range",
        "Content-Range: bytes */",
        "Accept-Ranges: bytes\r\n",
        "Content-Range: bytes ",
        "bytes=",
        "\r\nX-Content-Type-Options: nosniff\r\n",
        "Cache-Control: no-store\r\nConnection: close\r\n\r\n",
        "^[A-Za-z0-9_-]{8,64}$",
        "too many viewers",
        "video",
        "unsupported video",
        "viewer expired",
        "signature_invalid",
        "hash_mismatch",
        "version",
        "manifest_changed",
        "background",
        "package_invalid",
        "manifest_invalid",
        "file_corrupted",
        "permission_denied",
        "finished",
        "manual_required",
        "installer_incomplete",
        "installer_failed",
        "unsupported_system",
        "release.json",
        "Local\\SubtitlePrompter.UpdateWorker.",
        "finished.json",
        "^#[0-9A-Fa-f]{6}$",
        "Segoe UI",
        "#1E1E1E",
        "#E6E6E6",
        "accent",
        "#2F80ED",
        "muted",
        "#9A9A9A",
        "Updating Subtitle Prompter",
        "Обновление Subtitle Prompter",
        " → ",
        "Preparing",
        "Подготовка",
        "Downloading",
        "Загрузка",
        "Verifying",
        "Проверка",
        "Installing",
        "Установка",
        "Restarting",
        "Перезапуск",
        "Installing after closing",
        "Установка после закрытия",
        "border",
        "#3A3A3A",
        "button",
        "#2D2D2D",
        "buttonText",
        "Retry",
        "Повторить",
        "Download manually",
        "Скачать вручную",
        "I closed the panels",
        "Я закрыл панели",
        "downloading",
        "verifying",
        "restarting",
        "waiting_for_panels",
        "waiting_for_host",
        "scheduled",
        "Close the Subtitle Prompter panels in REAPER and Audition, then press “I closed the panels”.",
        "Закройте панели Subtitle Prompter в REAPER и Audition, затем нажмите «Я закрыл панели».",
        "Close REAPER and Audition to finish the update. It will continue automatically.",
        "Закройте REAPER и Audition, чтобы завершить обновление. Оно продолжится автоматически.",
        "Close REAPER and Audition. The installer will start automatically.",
        "Закройте REAPER и Audition. Установщик запустится автоматически.",
        "The update is scheduled and will be installed after you close the application.",
        "Обновление запланировано и будет установлено после закрытия приложения.",
        "Installing the update…",
        "Установка обновления…",
        "The update was cancelled.",
        "Обновление отменено.",
        "The update has been installed.",
        "Обновление установлено.",
        "%",
        "Cancel",
        "Отмена",
        "Close",
        "Закрыть",
        "relaunch_failed",
        "host_busy",
        "host_running",
        "download_failed",
        "timeout",
        "host_not_closed",
        "elevation_cancelled",
        "restart_failed",
        "host_start_failed",
        "cache_locked",
        "extract_failed",
        "network_error",
        "disk_full",
        "host_changed",
        "Эта версия уже установлена.",
        "This version is already installed.",
        "Сведения об обновлении изменились во время загрузки. Попробуйте ещё раз.",
        "The update information changed during the download. Please try again.",
        "Файлы обновления повреждены. Попробуйте ещё раз.",
        "The update files are corrupted. Please try again.",
        "Пакет обновления повреждён. Попробуйте позже или скачайте его вручную.",
        "The update package is damaged. Try again later or download it manually.",
        "Не удалось закрыть приложение. Сохраните работу, закройте его и попробуйте снова.",
        "Could not close the application. Save your work, close it and try again.",
        "Закройте REAPER и Audition, чтобы продолжить.",
        "Close REAPER and Audition to continue.",
        "REAPER или Audition сейчас заняты (запись или воспроизведение). Остановите их и попробуйте снова.",
        "REAPER or Audition is busy (recording or playing). Stop it and try again.",
        "Разрешение администратора не получено.",
        "Administrator permission was not granted.",
        "Не удалось записать обновление в папку установки. Запустите установщик вручную.",
        "The update cannot be written to the installation folder. Run the installer manually.",
        "Это обновление нельзя установить автоматически. Скачайте его вручную.",
        "This update cannot be installed automatically. Please download it manually.",
        "Обновление установлено, но приложение не удалось запустить. Запустите его вручную.",
        "The update was installed, but the application could not be started. Please start it manually.",
        "Установщик завершился с ошибкой.",
        "The installer did not finish successfully.",
        "Обновление уже выполняется.",
        "An update is already in progress.",
        "Не удалось скачать обновление. Проверьте подключение к интернету.",
        "Could not download the update. Check your internet connection.",
        "Недостаточно места на диске.",
        "There is not enough free disk space.",
        "Не удалось очистить кэш панелей Audition. Закройте Audition и попробуйте снова.",
        "Could not clear the Audition panel cache. Close Audition and try again.",
        "Не удалось распаковать обновление.",
        "Could not unpack the update.",
        "Приложение не ответило вовремя. Попробуйте ещё раз.",
        "The application did not respond in time. Please try again.",
        "Приложение было перезапущено во время обновления. Попробуйте ещё раз.",
        "The application was restarted during the update. Please try again.",
        "Не удалось определить приложение, из которого запущено обновление.",
        "Could not identify the application that started the update.",
        "Не удалось обновить. Попробуйте ещё раз или скачайте обновление вручную.",
        "The update failed. Try again or download it manually.",
        "^(?:[✓✔☑✗✘×•*+]|\\[[ xX]\\])$",
        "{",
        "^(\\s*)\\{\\d+\\}\\{\\d*\\}",
        "^(\\s*)\\[\\d+\\]\\[\\d*\\]",
        "<SYNC Start=",
        "><P Class=ENCC>",
        "<br>",
        "X2",
        "background-color",
        "*",
        "color",
        "/spreadsheets/d/e/([a-zA-Z0-9_-]+)",
        "/spreadsheets/d/(?!e/)([a-zA-Z0-9_-]+)",
        "https://docs.google.com/spreadsheets/d/e/",
        "/pub?gid=",
        "&single=true&output=csv&_=",
        "/pub?output=csv&gid=",
        "&_=",
        "/export?format=csv&gid=",
        "http://",
        "#32768",
        "min_bridge",
        "min_native",
        "1.7.9",
        "superseded",
        "v",
        "_panel",
        "SOFTWARE\\FruitFake\\SubtitlePrompter",
        ".write-test-",
        "Adobe Audition CC",
        "InstallDir",
        "reaper_subtitleprompter.dll",
        "UserPlugins",
        "ReaperPlugin",
        "CSXS",
        "manifest.xml",
        "ExtensionBundleVersion",
        "identity.json",
        "SubtitlePrompterBridge.identity.json",
        "projectPath",
        "package=subtitle-prompter",
        "kind=panel",
        "base=",
        "CSXS/manifest.xml",
        "index.html",
        "SubtitlePrompterBridge.exe",
        "Adobe",
        "CEP",
        "extensions",
        "com.fruitfake.subtitleprompter",
        "Local\\SubtitlePrompter.UpdateInstall",
        "fetch-",
        "39762",
        "39761",
        "/api/state?wave=0",
        "busy",
        "runas",
        "SubtitlePrompterBridge",
        "package-",
        "--extract \"",
        ".rpp",
        ".sesx",
        "r",
        "t",
        "",
        "http://schemas.openxmlformats.org/spreadsheetml/2006/main",
        "0",
        "audition",
        "exchange",
        "\"",
        "\\n",
        "30",
        "\\n\\s*\\n",
        "The table is empty.",
        "time",
        "start time",
        "tc in",
        "время",
        "тайм-код",
        "вход",
        "out",
        "dialogue",
        "subtitle",
        "реплика",
        "персонаж",
        "роль",
        "спикер",
        "Could not find a time column in the table.",
        "^[A-Za-z]{1,3}$",
        "^(\\d+):([0-5]?\\d)(?:\\.(\\d{1,3}))?(?=$|[A-Za-z])",
        "#pro\t",
        "\t",
        "-->",
        "in",
        "timecode",
        "time in",
        "начало",
        "таймкод",
        "старт",
        "тк",
        "конец",
        "line",
        "текст",
        "фраза",
        "role",
        "имя",
        "герой",
        "^[-–—.\\s]*$",
        "^(\\d+):([0-5]?\\d):([0-5]?\\d)(?:[.:](\\d{1,3}))?(?=$|[A-Za-z])",
        "#source\t",
        "#color\t",
        "0.###",
        ".//*[local-name()='t'][not(ancestor::*[local-name()='rPh'])]",
        "http://www.w3.org/2000/xmlns/",
        ".//*[local-name()='rPr']",
        "w",
        "*[local-name()='pPr']",
        "<\\?[\\s\\S]*?\\?>|<!--[\\s\\S]*?-->|<![^>]*>|[\\s\\S]",
        "<SYNC\\b[^>]*>[\\s\\S]*?(?=<SYNC\\b|</BODY>|$)",
        "none",
        "*_state.json",
        "*_hotkeys.json",
        "^(\\d+):(\\d{2})[:;](\\d{2})$",
        "The edited spreadsheet uses an unsupported XML namespace prefix.",
        "xmlns",
        "*[local-name()='p']",
        "p",
        "br",
        "[^\\r\\n]+",
        "(?:[^\\r\\n]*\\S[^\\r\\n]*(?:\\r\\n|\\n|\\r|$))+",
        "\"\"",
        "_state",
        " | ",
        "end",
        "\r\n",
        "\n",
        ".ssa",
        "^\\s*Dialogue\\s*:\\s*(.*)$",
        ".sub",
        ".dfxp",
        ".ass",
        "^\\s*Format\\s*:\\s*(.*)$",
        "actor",
        ".ttml",
        "00:00:00.000",
        ".smi",
        ".lrc",
        "File not found.",
        "\\{[^}]*\\}",
        "begin",
        "duration",
        "character",
        "<[^>]*>",
        "^\\[(\\d+)\\]\\[(\\d+)\\]([^\\n]*)$",
        "^\\{(\\d+)\\}\\{(\\d+)\\}([^\\n]*)$",
        "frames",
        ".sami",
        ".mpl",
        "\\N",
        "//*[local-name()='p' or local-name()='text']",
        "dur",
        "ttm:agent",
        "<SYNC[^>]*?\\bStart\\s*=\\s*[\"']?(\\d+)[^>]*>",
        "\\[(\\d+):(\\d{1,2}(?:[.:]\\d{1,3})?)\\]",
        "^\\{\\d+\\}\\{\\d*\\}",
        "\\{[a-z]:[^}]*\\}",
      }));
    }

    /// <summary>
    /// Decodes one byte slice, stores the result in the slot named by index and returns it. The
    /// getter's first call and its later cache hits therefore yield equal text. Decode does not
    /// check that index, offset and length belong together. That pairing holds only because each
    /// getter passes the matching three numbers, so a copied getter with one number changed would
    /// read or fill the wrong slot.
    /// </summary>
    private static string Decode(int index, int offset, int length)
    {
      // Both offset and length are byte counts. Encoding.GetString throws
      // ArgumentOutOfRangeException when offset plus length runs past the end of the array, and in
      // that case the slot stays null and the next call tries again. A slice that starts or ends
      // in the middle of a multi-byte character is not rejected. Encoding.UTF8 replaces the broken
      // bytes with U+FFFD, so a wrong pair shows up as mangled text rather than as an exception.
      string text = System.Text.Encoding.UTF8.GetString(encodedData, offset, length);
      // The slot is written before the method returns, so the caller's next ?? test finds the
      // string and skips decoding. Writing a reference into an array element is atomic, so a
      // thread reading at the same moment sees either null or the whole string. If two threads
      // both see null, both decode the same slice; the later write replaces the earlier one with
      // equal text.
      cache[index] = text;
      // Returns the local string instead of reading the slot again. The caller gets the text it
      // just decoded even if another thread writes the same slot in the meantime.
      return text;
    }

    /// <summary>
    /// The ?? operator returns the slot when it is set and calls Decode only when it is null. This
    /// slice covers bytes 0 through 128, 129 bytes in all. Its end, 129, is the offset where the
    /// next slice starts.
    /// </summary>
    public static string GetString0() => cache[0] ?? Decode(0, 0, 129);
    /// <summary>
    /// Starts at 129, where the previous slice ended, and takes 47 bytes, so it ends at 176, the
    /// next getter's offset. Each getter's offset equals the previous offset plus the previous
    /// length. Checking that sum is the quickest way to find a slice that drifted after a literal
    /// changed.
    /// </summary>
    public static string GetString1() => cache[1] ?? Decode(1, 129, 47);
    /// <summary>
    /// 176 + 27 = 203, which is where GetString3 starts. The first 46 slices (0 to 45) contain only
    /// single-byte characters, so for them byte counts and character counts are the same.
    /// </summary>
    public static string GetString2() => cache[2] ?? Decode(2, 176, 27);
    /// <summary>
    /// 70 bytes from 203, ending at 273. Because every slice up to this point is ASCII, the running
    /// offset here still equals the character position in the joined text.
    /// </summary>
    public static string GetString3() => cache[3] ?? Decode(3, 203, 70);
    public static string GetString4() => cache[4] ?? Decode(4, 273, 57);
    public static string GetString5() => cache[5] ?? Decode(5, 330, 18);
    public static string GetString6() => cache[6] ?? Decode(6, 348, 61);
    public static string GetString7() => cache[7] ?? Decode(7, 409, 39);
    public static string GetString8() => cache[8] ?? Decode(8, 448, 21);
    /// <summary>
    /// 469 + 22 = 491, the start of GetString10. The chain has no gaps or overlaps in this stretch:
    /// each end is exactly the next start.
    /// </summary>
    public static string GetString9() => cache[9] ?? Decode(9, 469, 22);
    public static string GetString10() => cache[10] ?? Decode(10, 491, 14);
    public static string GetString11() => cache[11] ?? Decode(11, 505, 19);
    public static string GetString12() => cache[12] ?? Decode(12, 524, 62);
    public static string GetString13() => cache[13] ?? Decode(13, 586, 31);
    public static string GetString14() => cache[14] ?? Decode(14, 617, 28);
    /// <summary>
    /// One of the longer early slices: 104 bytes from 645, ending at 749. A long slice costs one
    /// decode on first use; later calls return the cached string.
    /// </summary>
    public static string GetString15() => cache[15] ?? Decode(15, 645, 104);
    public static string GetString16() => cache[16] ?? Decode(16, 749, 31);
    public static string GetString17() => cache[17] ?? Decode(17, 780, 46);
    public static string GetString18() => cache[18] ?? Decode(18, 826, 99);
    public static string GetString19() => cache[19] ?? Decode(19, 925, 94);
    public static string GetString20() => cache[20] ?? Decode(20, 1019, 65);
    public static string GetString21() => cache[21] ?? Decode(21, 1084, 46);
    public static string GetString22() => cache[22] ?? Decode(22, 1130, 48);
    public static string GetString23() => cache[23] ?? Decode(23, 1178, 64);
    /// <summary>
    /// 187 bytes from 1242 to 1429, the longest of the first 46 slices. A length error here would
    /// shift the start of GetString25, whose offset is 1429.
    /// </summary>
    public static string GetString24() => cache[24] ?? Decode(24, 1242, 187);
    public static string GetString25() => cache[25] ?? Decode(25, 1429, 65);
    public static string GetString26() => cache[26] ?? Decode(26, 1494, 58);
    public static string GetString27() => cache[27] ?? Decode(27, 1552, 84);
    public static string GetString28() => cache[28] ?? Decode(28, 1636, 84);
    public static string GetString29() => cache[29] ?? Decode(29, 1720, 27);
    public static string GetString30() => cache[30] ?? Decode(30, 1747, 44);
    public static string GetString31() => cache[31] ?? Decode(31, 1791, 29);
    public static string GetString32() => cache[32] ?? Decode(32, 1820, 29);
    public static string GetString33() => cache[33] ?? Decode(33, 1849, 27);
    public static string GetString34() => cache[34] ?? Decode(34, 1876, 32);
    public static string GetString35() => cache[35] ?? Decode(35, 1908, 14);
    public static string GetString36() => cache[36] ?? Decode(36, 1922, 70);
    /// <summary>
    /// 1992 + 186 = 2178, the start of GetString38. Long and short slices alternate freely; only
    /// the running sum matters to the layout.
    /// </summary>
    public static string GetString37() => cache[37] ?? Decode(37, 1992, 186);
    public static string GetString38() => cache[38] ?? Decode(38, 2178, 48);
    public static string GetString39() => cache[39] ?? Decode(39, 2226, 59);
    public static string GetString40() => cache[40] ?? Decode(40, 2285, 31);
    public static string GetString41() => cache[41] ?? Decode(41, 2316, 55);
    public static string GetString42() => cache[42] ?? Decode(42, 2371, 41);
    /// <summary>
    /// 242 bytes from 2412, ending at 2654 where GetString44 begins. This is the largest slice
    /// among slots 0 to 45.
    /// </summary>
    public static string GetString43() => cache[43] ?? Decode(43, 2412, 242);
    public static string GetString44() => cache[44] ?? Decode(44, 2654, 28);
    /// <summary>
    /// Ends at 2682 + 25 = 2707. The next two getters also start at byte 2707, because the slice in
    /// between is empty.
    /// </summary>
    public static string GetString45() => cache[45] ?? Decode(45, 2682, 25);
    /// <summary>
    /// Length 0, so the slice is empty and decodes to a string with no characters. That string is
    /// not null, so the ?? test treats it as cached, and later calls do not call Decode again. The
    /// empty slice adds no bytes, which is why GetString47 also starts at 2707.
    /// </summary>
    public static string GetString46() => cache[46] ?? Decode(46, 2707, 0);
    /// <summary>
    /// The regex text backslash, s, plus: three ASCII characters and so three bytes, 2707 to 2710.
    /// In the literal list it is written with a doubled backslash. The doubling is only C#
    /// escaping, and the encoded data holds a single backslash byte.
    /// </summary>
    public static string GetString47() => cache[47] ?? Decode(47, 2707, 3);
    /// <summary>
    /// A single space, one byte at 2710. The same one-space text appears again in slot 418 and is
    /// decoded there on its own. The table does not merge equal entries, so each copy has its own
    /// bytes, its own slot and its own first decode.
    /// </summary>
    public static string GetString48() => cache[48] ?? Decode(48, 2710, 1);
    /// <summary>
    /// This role-name pattern has 61 characters but 91 bytes. Its five Russian words contain 30
    /// Cyrillic letters, and each of those takes two bytes in UTF-8; the Latin words, pipes and
    /// anchors take one byte each. That gives 61 + 30 = 91. Counting characters instead of bytes
    /// would put GetString50 at 2772 instead of 2802, and every later slice would then be read from
    /// the wrong place.
    /// </summary>
    public static string GetString49() => cache[49] ?? Decode(49, 2711, 91);
    /// <summary>
    /// The actor-name pattern: 56 characters, of which 33 are Cyrillic letters, so 56 + 33 = 89
    /// bytes. From 2802 that ends at 2891. Both spellings of the vowel in the Russian words are
    /// two-byte letters, so they add the same amount.
    /// </summary>
    public static string GetString50() => cache[50] ?? Decode(50, 2802, 89);
    /// <summary>
    /// An 86-byte ASCII message from 2891 to 2977. It ends with a colon and a space, and those
    /// trailing characters are part of the slice and count in its length.
    /// </summary>
    public static string GetString51() => cache[51] ?? Decode(51, 2891, 86);
    /// <summary>
    /// 152 bytes, all ASCII, from 2977 to 3129. Cutting a trailing period or space from the literal
    /// would shorten the slice and move every later offset by the same amount.
    /// </summary>
    public static string GetString52() => cache[52] ?? Decode(52, 2977, 152);
    /// <summary>
    /// The pattern has 8 characters but 10 bytes, because the em dash inside the brackets takes
    /// three bytes in UTF-8. So 3129 + 10 = 3139. This is the first slice whose byte length differs
    /// from its character length because of punctuation rather than letters.
    /// </summary>
    public static string GetString53() => cache[53] ?? Decode(53, 3129, 10);
    public static string GetString54() => cache[54] ?? Decode(54, 3139, 78);
    /// <summary>
    /// 27 bytes: a character class of digits, whitespace and separators with escaped backslashes,
    /// then an alternative that matches the http or https scheme. Each backslash counts as one byte
    /// in the data even though the literal writes it twice.
    /// </summary>
    public static string GetString55() => cache[55] ?? Decode(55, 3217, 27);
    /// <summary>
    /// A seven-byte character class of five separator characters inside brackets, 3244 to 3251.
    /// </summary>
    public static string GetString56() => cache[56] ?? Decode(56, 3244, 7);
    /// <summary>
    /// Nine bytes, 3251 to 3260: lower-case letters joined by an underscore.
    /// </summary>
    public static string GetString57() => cache[57] ?? Decode(57, 3251, 9);
    public static string GetString58() => cache[58] ?? Decode(58, 3260, 23);
    public static string GetString59() => cache[59] ?? Decode(59, 3283, 27);
    public static string GetString60() => cache[60] ?? Decode(60, 3310, 32);
    public static string GetString61() => cache[61] ?? Decode(61, 3342, 33);
    public static string GetString62() => cache[62] ?? Decode(62, 3375, 76);
    /// <summary>
    /// This slot and the six after it (63 to 69) are directory names of 5, 10, 8, 9, 13, 11 and 12
    /// bytes, running from 3451 to 3519. They are all ASCII, and one contains a space, which is
    /// stored as a single byte like the letters.
    /// </summary>
    public static string GetString63() => cache[63] ?? Decode(63, 3451, 5);
    public static string GetString64() => cache[64] ?? Decode(64, 3456, 10);
    public static string GetString65() => cache[65] ?? Decode(65, 3466, 8);
    public static string GetString66() => cache[66] ?? Decode(66, 3474, 9);
    public static string GetString67() => cache[67] ?? Decode(67, 3483, 13);
    public static string GetString68() => cache[68] ?? Decode(68, 3496, 11);
    public static string GetString69() => cache[69] ?? Decode(69, 3507, 12);
    /// <summary>
    /// The five-byte scheme name "https", 3519 to 3524, with no colon or slashes.
    /// </summary>
    public static string GetString70() => cache[70] ?? Decode(70, 3519, 5);
    /// <summary>
    /// 14 bytes: two hyphens followed by a hyphenated word, 3524 to 3538.
    /// </summary>
    public static string GetString71() => cache[71] ?? Decode(71, 3524, 14);
    public static string GetString72() => cache[72] ?? Decode(72, 3538, 15);
    public static string GetString73() => cache[73] ?? Decode(73, 3553, 15);
    public static string GetString74() => cache[74] ?? Decode(74, 3568, 7);
    public static string GetString75() => cache[75] ?? Decode(75, 3575, 3);
    public static string GetString76() => cache[76] ?? Decode(76, 3578, 3);
    public static string GetString77() => cache[77] ?? Decode(77, 3581, 8);
    /// <summary>
    /// A single period, one byte at 3589. Single-character entries still get their own slot and
    /// their own decode. Equal one-character texts elsewhere, such as slot 142 or slot 387, are
    /// separate slices.
    /// </summary>
    public static string GetString78() => cache[78] ?? Decode(78, 3589, 1);
    public static string GetString79() => cache[79] ?? Decode(79, 3590, 14);
    public static string GetString80() => cache[80] ?? Decode(80, 3604, 35);
    public static string GetString81() => cache[81] ?? Decode(81, 3639, 69);
    public static string GetString82() => cache[82] ?? Decode(82, 3708, 27);
    public static string GetString83() => cache[83] ?? Decode(83, 3735, 16);
    public static string GetString84() => cache[84] ?? Decode(84, 3751, 9);
    public static string GetString85() => cache[85] ?? Decode(85, 3760, 23);
    public static string GetString86() => cache[86] ?? Decode(86, 3783, 19);
    public static string GetString87() => cache[87] ?? Decode(87, 3802, 12);
    public static string GetString88() => cache[88] ?? Decode(88, 3814, 53);
    public static string GetString89() => cache[89] ?? Decode(89, 3867, 4);
    public static string GetString90() => cache[90] ?? Decode(90, 3871, 4);
    public static string GetString91() => cache[91] ?? Decode(91, 3875, 15);
    public static string GetString92() => cache[92] ?? Decode(92, 3890, 4);
    public static string GetString93() => cache[93] ?? Decode(93, 3894, 5);
    public static string GetString94() => cache[94] ?? Decode(94, 3899, 5);
    public static string GetString95() => cache[95] ?? Decode(95, 3904, 5);
    public static string GetString96() => cache[96] ?? Decode(96, 3909, 4);
    public static string GetString97() => cache[97] ?? Decode(97, 3913, 4);
    public static string GetString98() => cache[98] ?? Decode(98, 3917, 4);
    public static string GetString99() => cache[99] ?? Decode(99, 3921, 25);
    public static string GetString100() => cache[100] ?? Decode(100, 3946, 4);
    public static string GetString101() => cache[101] ?? Decode(101, 3950, 16);
    public static string GetString102() => cache[102] ?? Decode(102, 3966, 62);
    public static string GetString103() => cache[103] ?? Decode(103, 4028, 4);
    public static string GetString104() => cache[104] ?? Decode(104, 4032, 17);
    public static string GetString105() => cache[105] ?? Decode(105, 4049, 1);
    public static string GetString106() => cache[106] ?? Decode(106, 4050, 18);
    public static string GetString107() => cache[107] ?? Decode(107, 4068, 9);
    public static string GetString108() => cache[108] ?? Decode(108, 4077, 10);
    public static string GetString109() => cache[109] ?? Decode(109, 4087, 10);
    public static string GetString110() => cache[110] ?? Decode(110, 4097, 15);
    public static string GetString111() => cache[111] ?? Decode(111, 4112, 12);
    public static string GetString112() => cache[112] ?? Decode(112, 4124, 20);
    public static string GetString113() => cache[113] ?? Decode(113, 4144, 16);
    public static string GetString114() => cache[114] ?? Decode(114, 4160, 13);
    /// <summary>
    /// 41 bytes of JSON, {"ok":false,"error":"no launch document"}. The escaped quotes in the C#
    /// literal each stand for one quote byte: 20 bytes up to and including the colon, 20 for the
    /// quoted message, 1 for the closing brace.
    /// </summary>
    public static string GetString115() => cache[115] ?? Decode(115, 4173, 41);
    /// <summary>
    /// 19 bytes: a bracketed name followed by ".xml". The square brackets are literal characters
    /// here, not a regex class.
    /// </summary>
    public static string GetString116() => cache[116] ?? Decode(116, 4214, 19);
    public static string GetString117() => cache[117] ?? Decode(117, 4233, 42);
    public static string GetString118() => cache[118] ?? Decode(118, 4275, 15);
    public static string GetString119() => cache[119] ?? Decode(119, 4290, 25);
    public static string GetString120() => cache[120] ?? Decode(120, 4315, 16);
    public static string GetString121() => cache[121] ?? Decode(121, 4331, 39);
    public static string GetString122() => cache[122] ?? Decode(122, 4370, 11);
    public static string GetString123() => cache[123] ?? Decode(123, 4381, 23);
    public static string GetString124() => cache[124] ?? Decode(124, 4404, 3);
    public static string GetString125() => cache[125] ?? Decode(125, 4407, 1);
    public static string GetString126() => cache[126] ?? Decode(126, 4408, 18);
    public static string GetString127() => cache[127] ?? Decode(127, 4426, 6);
    public static string GetString128() => cache[128] ?? Decode(128, 4432, 4);
    public static string GetString129() => cache[129] ?? Decode(129, 4436, 16);
    public static string GetString130() => cache[130] ?? Decode(130, 4452, 10);
    public static string GetString131() => cache[131] ?? Decode(131, 4462, 20);
    public static string GetString132() => cache[132] ?? Decode(132, 4482, 16);
    public static string GetString133() => cache[133] ?? Decode(133, 4498, 15);
    public static string GetString134() => cache[134] ?? Decode(134, 4513, 19);
    public static string GetString135() => cache[135] ?? Decode(135, 4532, 14);
    public static string GetString136() => cache[136] ?? Decode(136, 4546, 8);
    public static string GetString137() => cache[137] ?? Decode(137, 4554, 12);
    public static string GetString138() => cache[138] ?? Decode(138, 4566, 4);
    public static string GetString139() => cache[139] ?? Decode(139, 4570, 4);
    public static string GetString140() => cache[140] ?? Decode(140, 4574, 2);
    public static string GetString141() => cache[141] ?? Decode(141, 4576, 26);
    public static string GetString142() => cache[142] ?? Decode(142, 4602, 1);
    public static string GetString143() => cache[143] ?? Decode(143, 4603, 24);
    public static string GetString144() => cache[144] ?? Decode(144, 4627, 15);
    public static string GetString145() => cache[145] ?? Decode(145, 4642, 21);
    public static string GetString146() => cache[146] ?? Decode(146, 4663, 22);
    public static string GetString147() => cache[147] ?? Decode(147, 4685, 20);
    public static string GetString148() => cache[148] ?? Decode(148, 4705, 18);
    public static string GetString149() => cache[149] ?? Decode(149, 4723, 16);
    public static string GetString150() => cache[150] ?? Decode(150, 4739, 9);
    public static string GetString151() => cache[151] ?? Decode(151, 4748, 17);
    public static string GetString152() => cache[152] ?? Decode(152, 4765, 15);
    public static string GetString153() => cache[153] ?? Decode(153, 4780, 23);
    public static string GetString154() => cache[154] ?? Decode(154, 4803, 5);
    public static string GetString155() => cache[155] ?? Decode(155, 4808, 4);
    public static string GetString156() => cache[156] ?? Decode(156, 4812, 2);
    public static string GetString157() => cache[157] ?? Decode(157, 4814, 6);
    public static string GetString158() => cache[158] ?? Decode(158, 4820, 2);
    public static string GetString159() => cache[159] ?? Decode(159, 4822, 7);
    /// <summary>
    /// The 11-byte JSON object {"ok":true}, from 4829 to 4840.
    /// </summary>
    public static string GetString160() => cache[160] ?? Decode(160, 4829, 11);
    public static string GetString161() => cache[161] ?? Decode(161, 4840, 3);
    public static string GetString162() => cache[162] ?? Decode(162, 4843, 5);
    public static string GetString163() => cache[163] ?? Decode(163, 4848, 9);
    public static string GetString164() => cache[164] ?? Decode(164, 4857, 7);
    public static string GetString165() => cache[165] ?? Decode(165, 4864, 3);
    public static string GetString166() => cache[166] ?? Decode(166, 4867, 45);
    public static string GetString167() => cache[167] ?? Decode(167, 4912, 1);
    public static string GetString168() => cache[168] ?? Decode(168, 4913, 44);
    /// <summary>
    /// {"ok":true,"pending":true}: 26 bytes, from 4957 to 4983.
    /// </summary>
    public static string GetString169() => cache[169] ?? Decode(169, 4957, 26);
    public static string GetString170() => cache[170] ?? Decode(170, 4983, 6);
    public static string GetString171() => cache[171] ?? Decode(171, 4989, 6);
    public static string GetString172() => cache[172] ?? Decode(172, 4995, 7);
    public static string GetString173() => cache[173] ?? Decode(173, 5002, 7);
    /// <summary>
    /// 36 bytes: the same 20-byte {"ok":false,"error": prefix as slot 115, then the 15-byte quoted
    /// text "request error" and the closing brace.
    /// </summary>
    public static string GetString174() => cache[174] ?? Decode(174, 5009, 36);
    public static string GetString175() => cache[175] ?? Decode(175, 5045, 33);
    public static string GetString176() => cache[176] ?? Decode(176, 5078, 33);
    public static string GetString177() => cache[177] ?? Decode(177, 5111, 15);
    public static string GetString178() => cache[178] ?? Decode(178, 5126, 4);
    public static string GetString179() => cache[179] ?? Decode(179, 5130, 15);
    public static string GetString180() => cache[180] ?? Decode(180, 5145, 20);
    public static string GetString181() => cache[181] ?? Decode(181, 5165, 42);
    public static string GetString182() => cache[182] ?? Decode(182, 5207, 1);
    /// <summary>
    /// 35 bytes, built as 20 + 14 + 1: the shared error prefix, the quoted "invalid json" and the
    /// brace. It follows the same layout as slots 115 and 174.
    /// </summary>
    public static string GetString183() => cache[183] ?? Decode(183, 5208, 35);
    public static string GetString184() => cache[184] ?? Decode(184, 5243, 14);
    public static string GetString185() => cache[185] ?? Decode(185, 5257, 41);
    public static string GetString186() => cache[186] ?? Decode(186, 5298, 3);
    public static string GetString187() => cache[187] ?? Decode(187, 5301, 6);
    public static string GetString188() => cache[188] ?? Decode(188, 5307, 21);
    /// <summary>
    /// 17 bytes: a regex anchored at the end with $ that captures one path segment between fixed
    /// parts.
    /// </summary>
    public static string GetString189() => cache[189] ?? Decode(189, 5328, 17);
    public static string GetString190() => cache[190] ?? Decode(190, 5345, 17);
    public static string GetString191() => cache[191] ?? Decode(191, 5362, 45);
    public static string GetString192() => cache[192] ?? Decode(192, 5407, 14);
    public static string GetString193() => cache[193] ?? Decode(193, 5421, 9);
    public static string GetString194() => cache[194] ?? Decode(194, 5430, 7);
    public static string GetString195() => cache[195] ?? Decode(195, 5437, 9);
    public static string GetString196() => cache[196] ?? Decode(196, 5446, 7);
    public static string GetString197() => cache[197] ?? Decode(197, 5453, 16);
    public static string GetString198() => cache[198] ?? Decode(198, 5469, 18);
    public static string GetString199() => cache[199] ?? Decode(199, 5487, 6);
    public static string GetString200() => cache[200] ?? Decode(200, 5493, 4);
    public static string GetString201() => cache[201] ?? Decode(201, 5497, 7);
    public static string GetString202() => cache[202] ?? Decode(202, 5504, 7);
    public static string GetString203() => cache[203] ?? Decode(203, 5511, 5);
    public static string GetString204() => cache[204] ?? Decode(204, 5516, 7);
    public static string GetString205() => cache[205] ?? Decode(205, 5523, 11);
    public static string GetString206() => cache[206] ?? Decode(206, 5534, 4);
    public static string GetString207() => cache[207] ?? Decode(207, 5538, 7);
    public static string GetString208() => cache[208] ?? Decode(208, 5545, 5);
    public static string GetString209() => cache[209] ?? Decode(209, 5550, 8);
    public static string GetString210() => cache[210] ?? Decode(210, 5558, 7);
    public static string GetString211() => cache[211] ?? Decode(211, 5565, 7);
    public static string GetString212() => cache[212] ?? Decode(212, 5572, 3);
    public static string GetString213() => cache[213] ?? Decode(213, 5575, 4);
    public static string GetString214() => cache[214] ?? Decode(214, 5579, 14);
    public static string GetString215() => cache[215] ?? Decode(215, 5593, 17);
    public static string GetString216() => cache[216] ?? Decode(216, 5610, 5);
    public static string GetString217() => cache[217] ?? Decode(217, 5615, 13);
    public static string GetString218() => cache[218] ?? Decode(218, 5628, 10);
    public static string GetString219() => cache[219] ?? Decode(219, 5638, 1);
    public static string GetString220() => cache[220] ?? Decode(220, 5639, 5);
    public static string GetString221() => cache[221] ?? Decode(221, 5644, 8);
    public static string GetString222() => cache[222] ?? Decode(222, 5652, 7);
    public static string GetString223() => cache[223] ?? Decode(223, 5659, 4);
    public static string GetString224() => cache[224] ?? Decode(224, 5663, 4);
    public static string GetString225() => cache[225] ?? Decode(225, 5667, 6);
    public static string GetString226() => cache[226] ?? Decode(226, 5673, 7);
    public static string GetString227() => cache[227] ?? Decode(227, 5680, 8);
    public static string GetString228() => cache[228] ?? Decode(228, 5688, 5);
    public static string GetString229() => cache[229] ?? Decode(229, 5693, 8);
    public static string GetString230() => cache[230] ?? Decode(230, 5701, 19);
    public static string GetString231() => cache[231] ?? Decode(231, 5720, 17);
    public static string GetString232() => cache[232] ?? Decode(232, 5737, 22);
    /// <summary>
    /// A 53-byte relative path with forward slashes. The slashes are stored as they are written,
    /// with no conversion to the platform's separator.
    /// </summary>
    public static string GetString233() => cache[233] ?? Decode(233, 5759, 53);
    public static string GetString234() => cache[234] ?? Decode(234, 5812, 51);
    public static string GetString235() => cache[235] ?? Decode(235, 5863, 57);
    public static string GetString236() => cache[236] ?? Decode(236, 5920, 24);
    public static string GetString237() => cache[237] ?? Decode(237, 5944, 38);
    public static string GetString238() => cache[238] ?? Decode(238, 5982, 11);
    public static string GetString239() => cache[239] ?? Decode(239, 5993, 11);
    /// <summary>
    /// 15 bytes ending in an equals sign: a key name followed by "=".
    /// </summary>
    public static string GetString240() => cache[240] ?? Decode(240, 6004, 15);
    public static string GetString241() => cache[241] ?? Decode(241, 6019, 31);
    /// <summary>
    /// 14 bytes: an upper-case file name with a ".txt" extension, from 6050 to 6064.
    /// </summary>
    public static string GetString242() => cache[242] ?? Decode(242, 6050, 14);
    /// <summary>
    /// Two spaces, two bytes at 6064. A trimmed or collapsed version would be a different string
    /// with a different length.
    /// </summary>
    public static string GetString243() => cache[243] ?? Decode(243, 6064, 2);
    public static string GetString244() => cache[244] ?? Decode(244, 6066, 31);
    public static string GetString245() => cache[245] ?? Decode(245, 6097, 35);
    public static string GetString246() => cache[246] ?? Decode(246, 6132, 46);
    public static string GetString247() => cache[247] ?? Decode(247, 6178, 34);
    public static string GetString248() => cache[248] ?? Decode(248, 6212, 21);
    public static string GetString249() => cache[249] ?? Decode(249, 6233, 3);
    public static string GetString250() => cache[250] ?? Decode(250, 6236, 10);
    public static string GetString251() => cache[251] ?? Decode(251, 6246, 10);
    public static string GetString252() => cache[252] ?? Decode(252, 6256, 10);
    public static string GetString253() => cache[253] ?? Decode(253, 6266, 5);
    public static string GetString254() => cache[254] ?? Decode(254, 6271, 3);
    public static string GetString255() => cache[255] ?? Decode(255, 6274, 4);
    public static string GetString256() => cache[256] ?? Decode(256, 6278, 4);
    /// <summary>
    /// ".xml", 4 bytes at 6282; the next slot, ".json", is 5 bytes. This shows that extension
    /// lengths differ, so their offsets cannot be assumed to step evenly.
    /// </summary>
    public static string GetString257() => cache[257] ?? Decode(257, 6282, 4);
    /// <summary>
    /// ".json": 6286 + 5 = 6291.
    /// </summary>
    public static string GetString258() => cache[258] ?? Decode(258, 6286, 5);
    public static string GetString259() => cache[259] ?? Decode(259, 6291, 4);
    public static string GetString260() => cache[260] ?? Decode(260, 6295, 4);
    public static string GetString261() => cache[261] ?? Decode(261, 6299, 5);
    public static string GetString262() => cache[262] ?? Decode(262, 6304, 5);
    public static string GetString263() => cache[263] ?? Decode(263, 6309, 4);
    public static string GetString264() => cache[264] ?? Decode(264, 6313, 5);
    public static string GetString265() => cache[265] ?? Decode(265, 6318, 6);
    public static string GetString266() => cache[266] ?? Decode(266, 6324, 4);
    public static string GetString267() => cache[267] ?? Decode(267, 6328, 6);
    /// <summary>
    /// A 30-byte hyphenated file name ending in ".txt", from 6334 to 6364. The next slot holds a
    /// 28-byte name of the same form with a shorter middle word.
    /// </summary>
    public static string GetString268() => cache[268] ?? Decode(268, 6334, 30);
    /// <summary>
    /// 28 bytes, from 6364 to 6392.
    /// </summary>
    public static string GetString269() => cache[269] ?? Decode(269, 6364, 28);
    public static string GetString270() => cache[270] ?? Decode(270, 6392, 9);
    public static string GetString271() => cache[271] ?? Decode(271, 6401, 16);
    public static string GetString272() => cache[272] ?? Decode(272, 6417, 17);
    /// <summary>
    /// An 11-byte regex that accepts one or more lower-case hexadecimal digits and nothing else.
    /// The ^ and $ anchors make it match the whole input.
    /// </summary>
    public static string GetString273() => cache[273] ?? Decode(273, 6434, 11);
    /// <summary>
    /// By far the largest slice: 1075 bytes from 6445 to 7520, one JSON document with nested
    /// objects and arrays. It is decoded only on the first call, and later calls get the cached
    /// string without reading encodedData again. The doubled backslashes in its literal become
    /// escaped backslashes in the JSON, one pair per written pair.
    /// </summary>
    public static string GetString274() => cache[274] ?? Decode(274, 6445, 1075);
    /// <summary>
    /// "/api/", 5 bytes at 7520. It is the shortest of the path prefixes that follow in slots 275
    /// to 280, which grow to 18 bytes.
    /// </summary>
    public static string GetString275() => cache[275] ?? Decode(275, 7520, 5);
    public static string GetString276() => cache[276] ?? Decode(276, 7525, 18);
    public static string GetString277() => cache[277] ?? Decode(277, 7543, 9);
    public static string GetString278() => cache[278] ?? Decode(278, 7552, 10);
    public static string GetString279() => cache[279] ?? Decode(279, 7562, 10);
    public static string GetString280() => cache[280] ?? Decode(280, 7572, 12);
    public static string GetString281() => cache[281] ?? Decode(281, 7584, 6);
    public static string GetString282() => cache[282] ?? Decode(282, 7590, 9);
    public static string GetString283() => cache[283] ?? Decode(283, 7599, 10);
    /// <summary>
    /// 45 bytes, built as 20 + 24 + 1: the shared JSON error prefix, the quoted text "actor access
    /// is denied" and the closing brace.
    /// </summary>
    public static string GetString284() => cache[284] ?? Decode(284, 7609, 45);
    /// <summary>
    /// 44 bytes, built as 20 + 23 + 1, with the quoted "actor controls locked".
    /// </summary>
    public static string GetString285() => cache[285] ?? Decode(285, 7654, 44);
    public static string GetString286() => cache[286] ?? Decode(286, 7698, 6);
    public static string GetString287() => cache[287] ?? Decode(287, 7704, 15);
    /// <summary>
    /// An 11-byte HTTP header name, "X-Actor-Key", from 7719 to 7730.
    /// </summary>
    public static string GetString288() => cache[288] ?? Decode(288, 7719, 11);
    public static string GetString289() => cache[289] ?? Decode(289, 7730, 25);
    public static string GetString290() => cache[290] ?? Decode(290, 7755, 7);
    public static string GetString291() => cache[291] ?? Decode(291, 7762, 9);
    public static string GetString292() => cache[292] ?? Decode(292, 7771, 6);
    public static string GetString293() => cache[293] ?? Decode(293, 7777, 8);
    public static string GetString294() => cache[294] ?? Decode(294, 7785, 15);
    public static string GetString295() => cache[295] ?? Decode(295, 7800, 18);
    public static string GetString296() => cache[296] ?? Decode(296, 7818, 18);
    public static string GetString297() => cache[297] ?? Decode(297, 7836, 5);
    public static string GetString298() => cache[298] ?? Decode(298, 7841, 22);
    public static string GetString299() => cache[299] ?? Decode(299, 7863, 1);
    public static string GetString300() => cache[300] ?? Decode(300, 7864, 10);
    public static string GetString301() => cache[301] ?? Decode(301, 7874, 17);
    public static string GetString302() => cache[302] ?? Decode(302, 7891, 14);
    /// <summary>
    /// "/api/actor/video", 16 bytes. The next slot holds the same path with a trailing slash, 17
    /// bytes. The one-byte difference is the only thing separating the two slices, so they must not
    /// be merged.
    /// </summary>
    public static string GetString303() => cache[303] ?? Decode(303, 7905, 16);
    /// <summary>
    /// 7921 + 17 = 7938: the slash-terminated form of the previous slot's path.
    /// </summary>
    public static string GetString304() => cache[304] ?? Decode(304, 7921, 17);
    public static string GetString305() => cache[305] ?? Decode(305, 7938, 16);
    public static string GetString306() => cache[306] ?? Decode(306, 7954, 21);
    public static string GetString307() => cache[307] ?? Decode(307, 7975, 16);
    public static string GetString308() => cache[308] ?? Decode(308, 7991, 4);
    public static string GetString309() => cache[309] ?? Decode(309, 7995, 17);
    public static string GetString310() => cache[310] ?? Decode(310, 8012, 7);
    public static string GetString311() => cache[311] ?? Decode(311, 8019, 8);
    public static string GetString312() => cache[312] ?? Decode(312, 8027, 27);
    public static string GetString313() => cache[313] ?? Decode(313, 8054, 14);
    public static string GetString314() => cache[314] ?? Decode(314, 8068, 11);
    public static string GetString315() => cache[315] ?? Decode(315, 8079, 3);
    public static string GetString316() => cache[316] ?? Decode(316, 8082, 5);
    public static string GetString317() => cache[317] ?? Decode(317, 8087, 4);
    public static string GetString318() => cache[318] ?? Decode(318, 8091, 10);
    /// <summary>
    /// "localhost:", also 10 bytes, from 8101 to 8111.
    /// </summary>
    public static string GetString319() => cache[319] ?? Decode(319, 8101, 10);
    public static string GetString320() => cache[320] ?? Decode(320, 8111, 15);
    public static string GetString321() => cache[321] ?? Decode(321, 8126, 9);
    public static string GetString322() => cache[322] ?? Decode(322, 8135, 13);
    public static string GetString323() => cache[323] ?? Decode(323, 8148, 7);
    public static string GetString324() => cache[324] ?? Decode(324, 8155, 6);
    public static string GetString325() => cache[325] ?? Decode(325, 8161, 12);
    public static string GetString326() => cache[326] ?? Decode(326, 8173, 12);
    public static string GetString327() => cache[327] ?? Decode(327, 8185, 9);
    public static string GetString328() => cache[328] ?? Decode(328, 8194, 21);
    public static string GetString329() => cache[329] ?? Decode(329, 8215, 6);
    public static string GetString330() => cache[330] ?? Decode(330, 8221, 20);
    public static string GetString331() => cache[331] ?? Decode(331, 8241, 11);
    public static string GetString332() => cache[332] ?? Decode(332, 8252, 5);
    public static string GetString333() => cache[333] ?? Decode(333, 8257, 4);
    public static string GetString334() => cache[334] ?? Decode(334, 8261, 9);
    public static string GetString335() => cache[335] ?? Decode(335, 8270, 11);
    public static string GetString336() => cache[336] ?? Decode(336, 8281, 13);
    public static string GetString337() => cache[337] ?? Decode(337, 8294, 9);
    public static string GetString338() => cache[338] ?? Decode(338, 8303, 8);
    public static string GetString339() => cache[339] ?? Decode(339, 8311, 5);
    public static string GetString340() => cache[340] ?? Decode(340, 8316, 8);
    /// <summary>
    /// "ru", 2 bytes. The next slot, "en", is the same size, so slots 341 and 342 sit at 8324 and
    /// 8326.
    /// </summary>
    public static string GetString341() => cache[341] ?? Decode(341, 8324, 2);
    /// <summary>
    /// "en", ending at 8328.
    /// </summary>
    public static string GetString342() => cache[342] ?? Decode(342, 8326, 2);
    public static string GetString343() => cache[343] ?? Decode(343, 8328, 9);
    public static string GetString344() => cache[344] ?? Decode(344, 8337, 19);
    public static string GetString345() => cache[345] ?? Decode(345, 8356, 8);
    public static string GetString346() => cache[346] ?? Decode(346, 8364, 13);
    public static string GetString347() => cache[347] ?? Decode(347, 8377, 5);
    public static string GetString348() => cache[348] ?? Decode(348, 8382, 6);
    public static string GetString349() => cache[349] ?? Decode(349, 8388, 5);
    public static string GetString350() => cache[350] ?? Decode(350, 8393, 12);
    public static string GetString351() => cache[351] ?? Decode(351, 8405, 8);
    public static string GetString352() => cache[352] ?? Decode(352, 8413, 7);
    public static string GetString353() => cache[353] ?? Decode(353, 8420, 16);
    public static string GetString354() => cache[354] ?? Decode(354, 8436, 17);
    public static string GetString355() => cache[355] ?? Decode(355, 8453, 43);
    public static string GetString356() => cache[356] ?? Decode(356, 8496, 11);
    public static string GetString357() => cache[357] ?? Decode(357, 8507, 9);
    public static string GetString358() => cache[358] ?? Decode(358, 8516, 4);
    public static string GetString359() => cache[359] ?? Decode(359, 8520, 4);
    public static string GetString360() => cache[360] ?? Decode(360, 8524, 7);
    public static string GetString361() => cache[361] ?? Decode(361, 8531, 5);
    public static string GetString362() => cache[362] ?? Decode(362, 8536, 12);
    public static string GetString363() => cache[363] ?? Decode(363, 8548, 19);
    public static string GetString364() => cache[364] ?? Decode(364, 8567, 17);
    public static string GetString365() => cache[365] ?? Decode(365, 8584, 8);
    public static string GetString366() => cache[366] ?? Decode(366, 8592, 13);
    public static string GetString367() => cache[367] ?? Decode(367, 8605, 23);
    public static string GetString368() => cache[368] ?? Decode(368, 8628, 9);
    public static string GetString369() => cache[369] ?? Decode(369, 8637, 11);
    public static string GetString370() => cache[370] ?? Decode(370, 8648, 9);
    public static string GetString371() => cache[371] ?? Decode(371, 8657, 11);
    public static string GetString372() => cache[372] ?? Decode(372, 8668, 4);
    public static string GetString373() => cache[373] ?? Decode(373, 8672, 5);
    public static string GetString374() => cache[374] ?? Decode(374, 8677, 11);
    public static string GetString375() => cache[375] ?? Decode(375, 8688, 9);
    public static string GetString376() => cache[376] ?? Decode(376, 8697, 10);
    public static string GetString377() => cache[377] ?? Decode(377, 8707, 13);
    public static string GetString378() => cache[378] ?? Decode(378, 8720, 2);
    public static string GetString379() => cache[379] ?? Decode(379, 8722, 16);
    public static string GetString380() => cache[380] ?? Decode(380, 8738, 18);
    /// <summary>
    /// 12 characters but 14 bytes: a name followed by a space, an em dash and another space. The em
    /// dash takes three bytes, so the slice is two bytes longer than it looks.
    /// </summary>
    public static string GetString381() => cache[381] ?? Decode(381, 8756, 14);
    public static string GetString382() => cache[382] ?? Decode(382, 8770, 29);
    /// <summary>
    /// "В файл" has 6 characters: 5 Cyrillic letters at two bytes each plus one space, giving 11
    /// bytes. So 8799 + 11 = 8810, and counting characters would be off by five.
    /// </summary>
    public static string GetString383() => cache[383] ?? Decode(383, 8799, 11);
    public static string GetString384() => cache[384] ?? Decode(384, 8810, 17);
    /// <summary>
    /// "_edited", 7 ASCII bytes at 8827. It is the Latin counterpart of the next slot, which is
    /// three times as long in bytes.
    /// </summary>
    public static string GetString385() => cache[385] ?? Decode(385, 8827, 7);
    /// <summary>
    /// "_исправлено": an underscore plus 10 Cyrillic letters, that is 11 characters and 1 + 20 = 21
    /// bytes. From 8834 it ends at 8855, where the single period of slot 387 begins.
    /// </summary>
    public static string GetString386() => cache[386] ?? Decode(386, 8834, 21);
    /// <summary>
    /// A period, one byte at 8855. It is a separate slot from the periods in slots 78 and 142.
    /// </summary>
    public static string GetString387() => cache[387] ?? Decode(387, 8855, 1);
    /// <summary>
    /// ".tmp", 4 bytes, 8856 to 8860.
    /// </summary>
    public static string GetString388() => cache[388] ?? Decode(388, 8856, 4);
    public static string GetString389() => cache[389] ?? Decode(389, 8860, 64);
    public static string GetString390() => cache[390] ?? Decode(390, 8924, 8);
    /// <summary>
    /// A 24-byte tab-separated header row: four words joined by three tab characters and ended with
    /// carriage return and line feed. That is 5 + 3 + 4 + 7 letters, plus 3 tabs and 2 line-break
    /// bytes. Each escape in the literal becomes a single control byte.
    /// </summary>
    public static string GetString391() => cache[391] ?? Decode(391, 8932, 24);
    public static string GetString392() => cache[392] ?? Decode(392, 8956, 3);
    public static string GetString393() => cache[393] ?? Decode(393, 8959, 17);
    public static string GetString394() => cache[394] ?? Decode(394, 8976, 2);
    /// <summary>
    /// 32 bytes: a regex for a number optionally followed by up to two colon parts of one or two
    /// digits, and an optional fraction after a period or comma.
    /// </summary>
    public static string GetString395() => cache[395] ?? Decode(395, 8978, 32);
    public static string GetString396() => cache[396] ?? Decode(396, 9010, 10);
    public static string GetString397() => cache[397] ?? Decode(397, 9020, 1);
    public static string GetString398() => cache[398] ?? Decode(398, 9021, 1);
    public static string GetString399() => cache[399] ?? Decode(399, 9022, 2);
    public static string GetString400() => cache[400] ?? Decode(400, 9024, 1);
    public static string GetString401() => cache[401] ?? Decode(401, 9025, 57);
    public static string GetString402() => cache[402] ?? Decode(402, 9082, 1);
    public static string GetString403() => cache[403] ?? Decode(403, 9083, 4);
    public static string GetString404() => cache[404] ?? Decode(404, 9087, 4);
    /// <summary>
    /// 22 bytes: a multiline-style pattern for a line that starts with the word "Format" and a
    /// colon, capturing the rest of the line.
    /// </summary>
    public static string GetString405() => cache[405] ?? Decode(405, 9091, 22);
    public static string GetString406() => cache[406] ?? Decode(406, 9113, 24);
    public static string GetString407() => cache[407] ?? Decode(407, 9137, 10);
    public static string GetString408() => cache[408] ?? Decode(408, 9147, 4);
    public static string GetString409() => cache[409] ?? Decode(409, 9151, 4);
    public static string GetString410() => cache[410] ?? Decode(410, 9155, 4);
    public static string GetString411() => cache[411] ?? Decode(411, 9159, 7);
    public static string GetString412() => cache[412] ?? Decode(412, 9166, 71);
    public static string GetString413() => cache[413] ?? Decode(413, 9237, 5);
    public static string GetString414() => cache[414] ?? Decode(414, 9242, 5);
    public static string GetString415() => cache[415] ?? Decode(415, 9247, 12);
    public static string GetString416() => cache[416] ?? Decode(416, 9259, 7);
    /// <summary>
    /// Another empty slice, at 9266 with length 0. It decodes to an empty string that, being
    /// non-null, stays cached, and it shares its offset with slot 418.
    /// </summary>
    public static string GetString417() => cache[417] ?? Decode(417, 9266, 0);
    /// <summary>
    /// One space at 9266: the same offset as the empty slot before it, one byte long.
    /// </summary>
    public static string GetString418() => cache[418] ?? Decode(418, 9266, 1);
    public static string GetString419() => cache[419] ?? Decode(419, 9267, 34);
    public static string GetString420() => cache[420] ?? Decode(420, 9301, 51);
    public static string GetString421() => cache[421] ?? Decode(421, 9352, 5);
    public static string GetString422() => cache[422] ?? Decode(422, 9357, 5);
    public static string GetString423() => cache[423] ?? Decode(423, 9362, 6);
    /// <summary>
    /// A 29-byte XPath expression that finds an element by local name anywhere in the document,
    /// ignoring its namespace prefix.
    /// </summary>
    public static string GetString424() => cache[424] ?? Decode(424, 9368, 29);
    public static string GetString425() => cache[425] ?? Decode(425, 9397, 3);
    public static string GetString426() => cache[426] ?? Decode(426, 9400, 1);
    public static string GetString427() => cache[427] ?? Decode(427, 9401, 1);
    public static string GetString428() => cache[428] ?? Decode(428, 9402, 1);
    public static string GetString429() => cache[429] ?? Decode(429, 9403, 9);
    public static string GetString430() => cache[430] ?? Decode(430, 9412, 2);
    public static string GetString431() => cache[431] ?? Decode(431, 9414, 3);
    public static string GetString432() => cache[432] ?? Decode(432, 9417, 5);
    public static string GetString433() => cache[433] ?? Decode(433, 9422, 36);
    public static string GetString434() => cache[434] ?? Decode(434, 9458, 8);
    public static string GetString435() => cache[435] ?? Decode(435, 9466, 29);
    public static string GetString436() => cache[436] ?? Decode(436, 9495, 3);
    public static string GetString437() => cache[437] ?? Decode(437, 9498, 3);
    public static string GetString438() => cache[438] ?? Decode(438, 9501, 24);
    public static string GetString439() => cache[439] ?? Decode(439, 9525, 48);
    public static string GetString440() => cache[440] ?? Decode(440, 9573, 5);
    public static string GetString441() => cache[441] ?? Decode(441, 9578, 38);
    public static string GetString442() => cache[442] ?? Decode(442, 9616, 14);
    public static string GetString443() => cache[443] ?? Decode(443, 9630, 1);
    public static string GetString444() => cache[444] ?? Decode(444, 9631, 39);
    public static string GetString445() => cache[445] ?? Decode(445, 9670, 9);
    public static string GetString446() => cache[446] ?? Decode(446, 9679, 8);
    public static string GetString447() => cache[447] ?? Decode(447, 9687, 5);
    public static string GetString448() => cache[448] ?? Decode(448, 9692, 12);
    public static string GetString449() => cache[449] ?? Decode(449, 9704, 12);
    public static string GetString450() => cache[450] ?? Decode(450, 9716, 6);
    public static string GetString451() => cache[451] ?? Decode(451, 9722, 11);
    public static string GetString452() => cache[452] ?? Decode(452, 9733, 8);
    public static string GetString453() => cache[453] ?? Decode(453, 9741, 7);
    public static string GetString454() => cache[454] ?? Decode(454, 9748, 7);
    public static string GetString455() => cache[455] ?? Decode(455, 9755, 13);
    public static string GetString456() => cache[456] ?? Decode(456, 9768, 6);
    /// <summary>
    /// "text/plain; charset=utf-8", 25 bytes. The same text appears again in slot 483 as a separate
    /// slice with its own slot.
    /// </summary>
    public static string GetString457() => cache[457] ?? Decode(457, 9774, 25);
    public static string GetString458() => cache[458] ?? Decode(458, 9799, 12);
    public static string GetString459() => cache[459] ?? Decode(459, 9811, 3);
    public static string GetString460() => cache[460] ?? Decode(460, 9814, 17);
    public static string GetString461() => cache[461] ?? Decode(461, 9831, 8);
    public static string GetString462() => cache[462] ?? Decode(462, 9839, 23);
    public static string GetString463() => cache[463] ?? Decode(463, 9862, 48);
    public static string GetString464() => cache[464] ?? Decode(464, 9910, 12);
    public static string GetString465() => cache[465] ?? Decode(465, 9922, 11);
    public static string GetString466() => cache[466] ?? Decode(466, 9933, 7);
    public static string GetString467() => cache[467] ?? Decode(467, 9940, 9);
    public static string GetString468() => cache[468] ?? Decode(468, 9949, 16);
    public static string GetString469() => cache[469] ?? Decode(469, 9965, 6);
    public static string GetString470() => cache[470] ?? Decode(470, 9971, 33);
    public static string GetString471() => cache[471] ?? Decode(471, 10004, 24);
    public static string GetString472() => cache[472] ?? Decode(472, 10028, 4);
    public static string GetString473() => cache[473] ?? Decode(473, 10032, 11);
    public static string GetString474() => cache[474] ?? Decode(474, 10043, 5);
    public static string GetString475() => cache[475] ?? Decode(475, 10048, 9);
    public static string GetString476() => cache[476] ?? Decode(476, 10057, 7);
    public static string GetString477() => cache[477] ?? Decode(477, 10064, 7);
    public static string GetString478() => cache[478] ?? Decode(478, 10071, 11);
    public static string GetString479() => cache[479] ?? Decode(479, 10082, 6);
    public static string GetString480() => cache[480] ?? Decode(480, 10088, 10);
    public static string GetString481() => cache[481] ?? Decode(481, 10098, 7);
    public static string GetString482() => cache[482] ?? Decode(482, 10105, 10);
    /// <summary>
    /// 25 bytes with the same text as slot 457, at a different offset (10115). Both slots are
    /// decoded on their own.
    /// </summary>
    public static string GetString483() => cache[483] ?? Decode(483, 10115, 25);
    public static string GetString484() => cache[484] ?? Decode(484, 10140, 7);
    public static string GetString485() => cache[485] ?? Decode(485, 10147, 11);
    public static string GetString486() => cache[486] ?? Decode(486, 10158, 21);
    public static string GetString487() => cache[487] ?? Decode(487, 10179, 24);
    public static string GetString488() => cache[488] ?? Decode(488, 10203, 4);
    public static string GetString489() => cache[489] ?? Decode(489, 10207, 9);
    public static string GetString490() => cache[490] ?? Decode(490, 10216, 48);
    /// <summary>
    /// {"ok":false,"items":[]}: 23 bytes with an empty array value, from 10179 to 10202.
    /// </summary>
    public static string GetString491() => cache[491] ?? Decode(491, 10264, 23);
    public static string GetString492() => cache[492] ?? Decode(492, 10287, 4);
    public static string GetString493() => cache[493] ?? Decode(493, 10291, 2);
    public static string GetString494() => cache[494] ?? Decode(494, 10293, 12);
    /// <summary>
    /// 21 bytes, built as 4 + 6 + 11: the JSON opening {"ok":true, followed by ,"clients": without
    /// a value. The slice ends on the colon.
    /// </summary>
    public static string GetString495() => cache[495] ?? Decode(495, 10305, 21);
    /// <summary>
    /// ,"source": in 10 bytes: a comma, a quoted key and a colon, with no opening brace. The slots
    /// up to 504 follow the same pattern, starting with a comma or a closing bracket rather than a
    /// brace.
    /// </summary>
    public static string GetString496() => cache[496] ?? Decode(496, 10326, 10);
    public static string GetString497() => cache[497] ?? Decode(497, 10336, 8);
    public static string GetString498() => cache[498] ?? Decode(498, 10344, 11);
    public static string GetString499() => cache[499] ?? Decode(499, 10355, 7);
    public static string GetString500() => cache[500] ?? Decode(500, 10362, 9);
    public static string GetString501() => cache[501] ?? Decode(501, 10371, 14);
    public static string GetString502() => cache[502] ?? Decode(502, 10385, 10);
    public static string GetString503() => cache[503] ?? Decode(503, 10395, 12);
    /// <summary>
    /// "]}", 2 bytes at 10407: a closing bracket followed by a closing brace.
    /// </summary>
    public static string GetString504() => cache[504] ?? Decode(504, 10407, 2);
    public static string GetString505() => cache[505] ?? Decode(505, 10409, 19);
    public static string GetString506() => cache[506] ?? Decode(506, 10428, 9);
    public static string GetString507() => cache[507] ?? Decode(507, 10437, 17);
    public static string GetString508() => cache[508] ?? Decode(508, 10454, 12);
    public static string GetString509() => cache[509] ?? Decode(509, 10466, 9);
    public static string GetString510() => cache[510] ?? Decode(510, 10475, 21);
    public static string GetString511() => cache[511] ?? Decode(511, 10496, 19);
    public static string GetString512() => cache[512] ?? Decode(512, 10515, 1);
    public static string GetString513() => cache[513] ?? Decode(513, 10516, 14);
    public static string GetString514() => cache[514] ?? Decode(514, 10530, 16);
    public static string GetString515() => cache[515] ?? Decode(515, 10546, 15);
    public static string GetString516() => cache[516] ?? Decode(516, 10561, 16);
    public static string GetString517() => cache[517] ?? Decode(517, 10577, 16);
    public static string GetString518() => cache[518] ?? Decode(518, 10593, 11);
    public static string GetString519() => cache[519] ?? Decode(519, 10604, 9);
    public static string GetString520() => cache[520] ?? Decode(520, 10613, 5);
    public static string GetString521() => cache[521] ?? Decode(521, 10618, 28);
    public static string GetString522() => cache[522] ?? Decode(522, 10646, 32);
    public static string GetString523() => cache[523] ?? Decode(523, 10678, 4);
    public static string GetString524() => cache[524] ?? Decode(524, 10682, 8);
    public static string GetString525() => cache[525] ?? Decode(525, 10690, 10);
    /// <summary>
    /// 24 bytes that start with a comma, not a brace: ,"ok":true,"empty":true}. The slice ends with
    /// the closing brace.
    /// </summary>
    public static string GetString526() => cache[526] ?? Decode(526, 10700, 24);
    /// <summary>
    /// One double-quote character, one byte at 10724. The C# literal writes it escaped, but the
    /// data holds a single byte.
    /// </summary>
    public static string GetString527() => cache[527] ?? Decode(527, 10724, 1);
    public static string GetString528() => cache[528] ?? Decode(528, 10725, 65);
    public static string GetString529() => cache[529] ?? Decode(529, 10790, 6);
    /// <summary>
    /// This slot and the next nine (530 to 539) are short lower-case words and one numeric address
    /// prefix. Their lengths are 7, 6, 10, 7, 9, 3, 3, 9, 3 and 8 bytes, running from 10796 to
    /// 10873.
    /// </summary>
    public static string GetString530() => cache[530] ?? Decode(530, 10796, 7);
    public static string GetString531() => cache[531] ?? Decode(531, 10803, 6);
    public static string GetString532() => cache[532] ?? Decode(532, 10809, 10);
    public static string GetString533() => cache[533] ?? Decode(533, 10819, 7);
    public static string GetString534() => cache[534] ?? Decode(534, 10826, 9);
    public static string GetString535() => cache[535] ?? Decode(535, 10835, 3);
    public static string GetString536() => cache[536] ?? Decode(536, 10838, 3);
    public static string GetString537() => cache[537] ?? Decode(537, 10841, 9);
    public static string GetString538() => cache[538] ?? Decode(538, 10850, 3);
    /// <summary>
    /// "169.254.", 8 bytes, ending with a period so that it holds only the first two parts of an
    /// address.
    /// </summary>
    public static string GetString539() => cache[539] ?? Decode(539, 10853, 8);
    public static string GetString540() => cache[540] ?? Decode(540, 10861, 4);
    public static string GetString541() => cache[541] ?? Decode(541, 10865, 8);
    public static string GetString542() => cache[542] ?? Decode(542, 10873, 18);
    public static string GetString543() => cache[543] ?? Decode(543, 10891, 11);
    public static string GetString544() => cache[544] ?? Decode(544, 10902, 28);
    public static string GetString545() => cache[545] ?? Decode(545, 10930, 21);
    public static string GetString546() => cache[546] ?? Decode(546, 10951, 34);
    public static string GetString547() => cache[547] ?? Decode(547, 10985, 27);
    public static string GetString548() => cache[548] ?? Decode(548, 11012, 11);
    public static string GetString549() => cache[549] ?? Decode(549, 11023, 11);
    public static string GetString550() => cache[550] ?? Decode(550, 11034, 13);
    public static string GetString551() => cache[551] ?? Decode(551, 11047, 27);
    public static string GetString552() => cache[552] ?? Decode(552, 11074, 37);
    /// <summary>
    /// A backslash followed by a backslash, 2 bytes. Slots 553 to 559 are all two-byte slices laid
    /// back to back from 11111 to 11125. Six of them are backslash pairs of the kind written in
    /// JSON text.
    /// </summary>
    public static string GetString553() => cache[553] ?? Decode(553, 11111, 2);
    public static string GetString554() => cache[554] ?? Decode(554, 11113, 2);
    public static string GetString555() => cache[555] ?? Decode(555, 11115, 2);
    public static string GetString556() => cache[556] ?? Decode(556, 11117, 2);
    public static string GetString557() => cache[557] ?? Decode(557, 11119, 2);
    public static string GetString558() => cache[558] ?? Decode(558, 11121, 2);
    /// <summary>
    /// "x4", the last two-byte slice in that run, ending at 11125.
    /// </summary>
    public static string GetString559() => cache[559] ?? Decode(559, 11123, 2);
    /// <summary>
    /// 38 bytes of JSON: the 20-byte error prefix, the quoted "File not found." and the brace.
    /// </summary>
    public static string GetString560() => cache[560] ?? Decode(560, 11125, 38);
    /// <summary>
    /// {"ok":false,"error": on its own: 20 bytes ending on the colon. It is the same prefix that
    /// the full error objects in slots 115, 174 and 183 begin with.
    /// </summary>
    public static string GetString561() => cache[561] ?? Decode(561, 11163, 20);
    public static string GetString562() => cache[562] ?? Decode(562, 11183, 19);
    public static string GetString563() => cache[563] ?? Decode(563, 11202, 12);
    public static string GetString564() => cache[564] ?? Decode(564, 11214, 23);
    public static string GetString565() => cache[565] ?? Decode(565, 11237, 27);
    /// <summary>
    /// 90 bytes of JSON with three keys, a string value that also contains a period and a closing
    /// brace. The escaped quotes in the literal are single bytes in the data.
    /// </summary>
    public static string GetString566() => cache[566] ?? Decode(566, 11264, 90);
    public static string GetString567() => cache[567] ?? Decode(567, 11354, 4);
    public static string GetString568() => cache[568] ?? Decode(568, 11358, 5);
    public static string GetString569() => cache[569] ?? Decode(569, 11363, 2);
    public static string GetString570() => cache[570] ?? Decode(570, 11365, 2);
    public static string GetString571() => cache[571] ?? Decode(571, 11367, 26);
    public static string GetString572() => cache[572] ?? Decode(572, 11393, 11);
    public static string GetString573() => cache[573] ?? Decode(573, 11404, 11);
    public static string GetString574() => cache[574] ?? Decode(574, 11415, 10);
    public static string GetString575() => cache[575] ?? Decode(575, 11425, 10);
    public static string GetString576() => cache[576] ?? Decode(576, 11435, 9);
    public static string GetString577() => cache[577] ?? Decode(577, 11444, 6);
    public static string GetString578() => cache[578] ?? Decode(578, 11450, 56);
    public static string GetString579() => cache[579] ?? Decode(579, 11506, 49);
    public static string GetString580() => cache[580] ?? Decode(580, 11555, 6);
    public static string GetString581() => cache[581] ?? Decode(581, 11561, 13);
    public static string GetString582() => cache[582] ?? Decode(582, 11574, 6);
    public static string GetString583() => cache[583] ?? Decode(583, 11580, 11);
    public static string GetString584() => cache[584] ?? Decode(584, 11591, 5);
    public static string GetString585() => cache[585] ?? Decode(585, 11596, 28);
    public static string GetString586() => cache[586] ?? Decode(586, 11624, 6);
    public static string GetString587() => cache[587] ?? Decode(587, 11630, 24);
    public static string GetString588() => cache[588] ?? Decode(588, 11654, 11);
    /// <summary>
    /// A space, an em dash and a space: 3 characters, 1 + 3 + 1 = 5 bytes. From 11591 that ends at
    /// 11596.
    /// </summary>
    public static string GetString589() => cache[589] ?? Decode(589, 11665, 5);
    public static string GetString590() => cache[590] ?? Decode(590, 11670, 47);
    public static string GetString591() => cache[591] ?? Decode(591, 11717, 18);
    public static string GetString592() => cache[592] ?? Decode(592, 11735, 8);
    public static string GetString593() => cache[593] ?? Decode(593, 11743, 9);
    public static string GetString594() => cache[594] ?? Decode(594, 11752, 9);
    public static string GetString595() => cache[595] ?? Decode(595, 11761, 36);
    public static string GetString596() => cache[596] ?? Decode(596, 11797, 5);
    public static string GetString597() => cache[597] ?? Decode(597, 11802, 66);
    /// <summary>
    /// 33 bytes: a regex with escaped periods, so each "\." is two bytes in the data. It matches a
    /// fixed host and path prefix ending in a slash.
    /// </summary>
    public static string GetString598() => cache[598] ?? Decode(598, 11868, 33);
    public static string GetString599() => cache[599] ?? Decode(599, 11901, 35);
    public static string GetString600() => cache[600] ?? Decode(600, 11936, 70);
    public static string GetString601() => cache[601] ?? Decode(601, 12006, 35);
    public static string GetString602() => cache[602] ?? Decode(602, 12041, 24);
    public static string GetString603() => cache[603] ?? Decode(603, 12065, 28);
    /// <summary>
    /// ".smi"; slots 604 to 607 are four short extensions of 4, 5, 4 and 4 bytes, from 12093 to
    /// 12110.
    /// </summary>
    public static string GetString604() => cache[604] ?? Decode(604, 12093, 4);
    public static string GetString605() => cache[605] ?? Decode(605, 12097, 5);
    public static string GetString606() => cache[606] ?? Decode(606, 12102, 4);
    /// <summary>
    /// The last of the run of consecutive slot numbers that starts at 0. Its slice ends at 12110.
    /// </summary>
    public static string GetString607() => cache[607] ?? Decode(607, 12106, 4);
    /// <summary>
    /// Begins at 12110, exactly where slot 607 ends. From here on the slot number is no longer the
    /// entry's position in the literal list: the bytes after ".mpl" belong to slot 612. No getter
    /// here writes slots 608 to 611, so those array elements stay null.
    /// </summary>
    public static string GetString612() => cache[612] ?? Decode(612, 12110, 4);
    public static string GetString619() => cache[619] ?? Decode(619, 12114, 35);
    public static string GetString627() => cache[627] ?? Decode(627, 12149, 10);
    public static string GetString628() => cache[628] ?? Decode(628, 12159, 5);
    public static string GetString629() => cache[629] ?? Decode(629, 12164, 2);
    public static string GetString630() => cache[630] ?? Decode(630, 12166, 4);
    public static string GetString631() => cache[631] ?? Decode(631, 12170, 8);
    public static string GetString632() => cache[632] ?? Decode(632, 12178, 2);
    public static string GetString633() => cache[633] ?? Decode(633, 12180, 7);
    public static string GetString634() => cache[634] ?? Decode(634, 12187, 12);
    public static string GetString635() => cache[635] ?? Decode(635, 12199, 10);
    public static string GetString636() => cache[636] ?? Decode(636, 12209, 14);
    public static string GetString637() => cache[637] ?? Decode(637, 12223, 15);
    public static string GetString638() => cache[638] ?? Decode(638, 12238, 10);
    public static string GetString639() => cache[639] ?? Decode(639, 12248, 8);
    public static string GetString640() => cache[640] ?? Decode(640, 12256, 3);
    /// <summary>
    /// Ends at 12259 + 10 = 12269, which is the offset of the next getter. That getter uses slot
    /// 663, so slots 642 to 662 are skipped.
    /// </summary>
    public static string GetString641() => cache[641] ?? Decode(641, 12259, 10);
    /// <summary>
    /// Offset 12269 continues the chain from slot 641. Only the slot number jumps; the byte layout
    /// has no hole.
    /// </summary>
    public static string GetString663() => cache[663] ?? Decode(663, 12269, 5);
    public static string GetString664() => cache[664] ?? Decode(664, 12274, 8);
    public static string GetString665() => cache[665] ?? Decode(665, 12282, 10);
    public static string GetString666() => cache[666] ?? Decode(666, 12292, 9);
    public static string GetString667() => cache[667] ?? Decode(667, 12301, 15);
    public static string GetString668() => cache[668] ?? Decode(668, 12316, 13);
    public static string GetString669() => cache[669] ?? Decode(669, 12329, 14);
    public static string GetString670() => cache[670] ?? Decode(670, 12343, 17);
    public static string GetString671() => cache[671] ?? Decode(671, 12360, 15);
    public static string GetString672() => cache[672] ?? Decode(672, 12375, 15);
    public static string GetString673() => cache[673] ?? Decode(673, 12390, 14);
    public static string GetString674() => cache[674] ?? Decode(674, 12404, 14);
    public static string GetString675() => cache[675] ?? Decode(675, 12418, 13);
    public static string GetString676() => cache[676] ?? Decode(676, 12431, 11);
    public static string GetString677() => cache[677] ?? Decode(677, 12442, 20);
    public static string GetString678() => cache[678] ?? Decode(678, 12462, 8);
    public static string GetString679() => cache[679] ?? Decode(679, 12470, 16);
    public static string GetString680() => cache[680] ?? Decode(680, 12486, 7);
    public static string GetString681() => cache[681] ?? Decode(681, 12493, 7);
    public static string GetString682() => cache[682] ?? Decode(682, 12500, 7);
    public static string GetString683() => cache[683] ?? Decode(683, 12507, 7);
    public static string GetString684() => cache[684] ?? Decode(684, 12514, 7);
    public static string GetString685() => cache[685] ?? Decode(685, 12521, 7);
    public static string GetString686() => cache[686] ?? Decode(686, 12528, 7);
    public static string GetString687() => cache[687] ?? Decode(687, 12535, 7);
    public static string GetString688() => cache[688] ?? Decode(688, 12542, 8);
    public static string GetString689() => cache[689] ?? Decode(689, 12550, 9);
    public static string GetString690() => cache[690] ?? Decode(690, 12559, 12);
    public static string GetString691() => cache[691] ?? Decode(691, 12571, 21);
    public static string GetString692() => cache[692] ?? Decode(692, 12592, 31);
    public static string GetString693() => cache[693] ?? Decode(693, 12623, 21);
    public static string GetString694() => cache[694] ?? Decode(694, 12644, 3);
    public static string GetString695() => cache[695] ?? Decode(695, 12647, 4);
    public static string GetString696() => cache[696] ?? Decode(696, 12651, 51);
    public static string GetString697() => cache[697] ?? Decode(697, 12702, 1);
    public static string GetString698() => cache[698] ?? Decode(698, 12703, 1);
    public static string GetString699() => cache[699] ?? Decode(699, 12704, 10);
    public static string GetString700() => cache[700] ?? Decode(700, 12714, 13);
    public static string GetString701() => cache[701] ?? Decode(701, 12727, 4);
    public static string GetString702() => cache[702] ?? Decode(702, 12731, 7);
    public static string GetString703() => cache[703] ?? Decode(703, 12738, 5);
    public static string GetString704() => cache[704] ?? Decode(704, 12743, 9);
    public static string GetString705() => cache[705] ?? Decode(705, 12752, 6);
    public static string GetString706() => cache[706] ?? Decode(706, 12758, 13);
    public static string GetString707() => cache[707] ?? Decode(707, 12771, 26);
    public static string GetString708() => cache[708] ?? Decode(708, 12797, 8);
    public static string GetString709() => cache[709] ?? Decode(709, 12805, 10);
    public static string GetString710() => cache[710] ?? Decode(710, 12815, 48);
    public static string GetString711() => cache[711] ?? Decode(711, 12863, 11);
    public static string GetString712() => cache[712] ?? Decode(712, 12874, 69);
    public static string GetString713() => cache[713] ?? Decode(713, 12943, 8);
    public static string GetString714() => cache[714] ?? Decode(714, 12951, 11);
    public static string GetString715() => cache[715] ?? Decode(715, 12962, 8);
    public static string GetString716() => cache[716] ?? Decode(716, 12970, 3);
    public static string GetString717() => cache[717] ?? Decode(717, 12973, 8);
    public static string GetString718() => cache[718] ?? Decode(718, 12981, 18);
    public static string GetString719() => cache[719] ?? Decode(719, 12999, 15);
    public static string GetString720() => cache[720] ?? Decode(720, 13014, 20);
    public static string GetString721() => cache[721] ?? Decode(721, 13034, 22);
    public static string GetString722() => cache[722] ?? Decode(722, 13056, 26);
    public static string GetString723() => cache[723] ?? Decode(723, 13082, 32);
    public static string GetString724() => cache[724] ?? Decode(724, 13114, 10);
    public static string GetString725() => cache[725] ?? Decode(725, 13124, 8);
    public static string GetString726() => cache[726] ?? Decode(726, 13132, 18);
    public static string GetString727() => cache[727] ?? Decode(727, 13150, 6);
    public static string GetString728() => cache[728] ?? Decode(728, 13156, 1);
    public static string GetString729() => cache[729] ?? Decode(729, 13157, 2);
    public static string GetString730() => cache[730] ?? Decode(730, 13159, 25);
    public static string GetString731() => cache[731] ?? Decode(731, 13184, 67);
    public static string GetString732() => cache[732] ?? Decode(732, 13251, 9);
    public static string GetString733() => cache[733] ?? Decode(733, 13260, 7);
    public static string GetString734() => cache[734] ?? Decode(734, 13267, 29);
    public static string GetString735() => cache[735] ?? Decode(735, 13296, 36);
    public static string GetString736() => cache[736] ?? Decode(736, 13332, 17);
    public static string GetString737() => cache[737] ?? Decode(737, 13349, 4);
    public static string GetString738() => cache[738] ?? Decode(738, 13353, 8);
    public static string GetString739() => cache[739] ?? Decode(739, 13361, 5);
    public static string GetString740() => cache[740] ?? Decode(740, 13366, 5);
    public static string GetString741() => cache[741] ?? Decode(741, 13371, 27);
    public static string GetString742() => cache[742] ?? Decode(742, 13398, 29);
    public static string GetString743() => cache[743] ?? Decode(743, 13427, 5);
    public static string GetString744() => cache[744] ?? Decode(744, 13432, 4);
    public static string GetString745() => cache[745] ?? Decode(745, 13436, 41);
    public static string GetString746() => cache[746] ?? Decode(746, 13477, 22);
    public static string GetString747() => cache[747] ?? Decode(747, 13499, 31);
    public static string GetString748() => cache[748] ?? Decode(748, 13530, 15);
    public static string GetString749() => cache[749] ?? Decode(749, 13545, 23);
    public static string GetString750() => cache[750] ?? Decode(750, 13568, 60);
    public static string GetString751() => cache[751] ?? Decode(751, 13628, 36);
    public static string GetString752() => cache[752] ?? Decode(752, 13664, 19);
    public static string GetString753() => cache[753] ?? Decode(753, 13683, 37);
    public static string GetString754() => cache[754] ?? Decode(754, 13720, 19);
    public static string GetString755() => cache[755] ?? Decode(755, 13739, 1);
    /// <summary>
    /// A one-byte slice at 13740 that ends at 13741, the offset of slot 771. Slots 757 to 770 have
    /// no getter.
    /// </summary>
    public static string GetString756() => cache[756] ?? Decode(756, 13740, 1);
    /// <summary>
    /// 2 bytes: 13741 + 2 = 13743, where the one-byte slot 778 starts.
    /// </summary>
    public static string GetString771() => cache[771] ?? Decode(771, 13741, 2);
    /// <summary>
    /// 13743 + 1 = 13744, the offset of slot 832. The slot number jumps by 54 while the byte offset
    /// moves by one.
    /// </summary>
    public static string GetString778() => cache[778] ?? Decode(778, 13743, 1);
    /// <summary>
    /// Seven bytes, 13744 to 13751. The next getter starts at 13751 with slot 846.
    /// </summary>
    public static string GetString832() => cache[832] ?? Decode(832, 13744, 7);
    /// <summary>
    /// 13751 + 7 = 13758, the offset of slot 863. From there slots 863 to 999 follow with no gaps.
    /// </summary>
    public static string GetString846() => cache[846] ?? Decode(846, 13751, 7);
    /// <summary>
    /// Starts the unbroken run of slots 863 to 999. Within that run, checking a slice reduces to
    /// the same offset-plus-length sum as in the early table.
    /// </summary>
    public static string GetString863() => cache[863] ?? Decode(863, 13758, 7);
    public static string GetString864() => cache[864] ?? Decode(864, 13765, 8);
    public static string GetString865() => cache[865] ?? Decode(865, 13773, 15);
    public static string GetString866() => cache[866] ?? Decode(866, 13788, 47);
    public static string GetString867() => cache[867] ?? Decode(867, 13835, 28);
    public static string GetString868() => cache[868] ?? Decode(868, 13863, 53);
    public static string GetString869() => cache[869] ?? Decode(869, 13916, 13);
    public static string GetString870() => cache[870] ?? Decode(870, 13929, 14);
    public static string GetString871() => cache[871] ?? Decode(871, 13943, 5);
    public static string GetString872() => cache[872] ?? Decode(872, 13948, 3);
    public static string GetString873() => cache[873] ?? Decode(873, 13951, 5);
    public static string GetString874() => cache[874] ?? Decode(874, 13956, 6);
    public static string GetString875() => cache[875] ?? Decode(875, 13962, 3);
    public static string GetString876() => cache[876] ?? Decode(876, 13965, 4);
    public static string GetString877() => cache[877] ?? Decode(877, 13969, 2);
    public static string GetString878() => cache[878] ?? Decode(878, 13971, 5);
    public static string GetString879() => cache[879] ?? Decode(879, 13976, 4);
    public static string GetString880() => cache[880] ?? Decode(880, 13980, 4);
    public static string GetString881() => cache[881] ?? Decode(881, 13984, 3);
    public static string GetString882() => cache[882] ?? Decode(882, 13987, 6);
    public static string GetString883() => cache[883] ?? Decode(883, 13993, 8);
    public static string GetString884() => cache[884] ?? Decode(884, 14001, 6);
    public static string GetString885() => cache[885] ?? Decode(885, 14007, 6);
    public static string GetString886() => cache[886] ?? Decode(886, 14013, 9);
    public static string GetString887() => cache[887] ?? Decode(887, 14022, 5);
    public static string GetString888() => cache[888] ?? Decode(888, 14027, 8);
    public static string GetString889() => cache[889] ?? Decode(889, 14035, 10);
    public static string GetString890() => cache[890] ?? Decode(890, 14045, 11);
    public static string GetString891() => cache[891] ?? Decode(891, 14056, 5);
    public static string GetString892() => cache[892] ?? Decode(892, 14061, 6);
    public static string GetString893() => cache[893] ?? Decode(893, 14067, 1);
    public static string GetString894() => cache[894] ?? Decode(894, 14068, 1);
    public static string GetString895() => cache[895] ?? Decode(895, 14069, 1);
    public static string GetString896() => cache[896] ?? Decode(896, 14070, 1);
    public static string GetString897() => cache[897] ?? Decode(897, 14071, 1);
    public static string GetString898() => cache[898] ?? Decode(898, 14072, 1);
    public static string GetString899() => cache[899] ?? Decode(899, 14073, 6);
    public static string GetString900() => cache[900] ?? Decode(900, 14079, 11);
    public static string GetString901() => cache[901] ?? Decode(901, 14090, 11);
    public static string GetString902() => cache[902] ?? Decode(902, 14101, 9);
    public static string GetString903() => cache[903] ?? Decode(903, 14110, 10);
    public static string GetString904() => cache[904] ?? Decode(904, 14120, 8);
    public static string GetString905() => cache[905] ?? Decode(905, 14128, 10);
    public static string GetString906() => cache[906] ?? Decode(906, 14138, 10);
    public static string GetString907() => cache[907] ?? Decode(907, 14148, 14);
    public static string GetString908() => cache[908] ?? Decode(908, 14162, 9);
    public static string GetString909() => cache[909] ?? Decode(909, 14171, 9);
    public static string GetString910() => cache[910] ?? Decode(910, 14180, 4);
    public static string GetString911() => cache[911] ?? Decode(911, 14184, 7);
    public static string GetString912() => cache[912] ?? Decode(912, 14191, 3);
    public static string GetString913() => cache[913] ?? Decode(913, 14194, 5);
    public static string GetString914() => cache[914] ?? Decode(914, 14199, 3);
    public static string GetString915() => cache[915] ?? Decode(915, 14202, 4);
    public static string GetString916() => cache[916] ?? Decode(916, 14206, 1);
    public static string GetString917() => cache[917] ?? Decode(917, 14207, 3);
    public static string GetString918() => cache[918] ?? Decode(918, 14210, 16);
    public static string GetString919() => cache[919] ?? Decode(919, 14226, 4);
    public static string GetString920() => cache[920] ?? Decode(920, 14230, 23);
    public static string GetString921() => cache[921] ?? Decode(921, 14253, 17);
    public static string GetString922() => cache[922] ?? Decode(922, 14270, 18);
    public static string GetString923() => cache[923] ?? Decode(923, 14288, 21);
    public static string GetString924() => cache[924] ?? Decode(924, 14309, 12);
    public static string GetString925() => cache[925] ?? Decode(925, 14321, 31);
    public static string GetString926() => cache[926] ?? Decode(926, 14352, 35);
    public static string GetString927() => cache[927] ?? Decode(927, 14387, 24);
    public static string GetString928() => cache[928] ?? Decode(928, 14411, 14);
    public static string GetString929() => cache[929] ?? Decode(929, 14425, 19);
    public static string GetString930() => cache[930] ?? Decode(930, 14444, 25);
    public static string GetString931() => cache[931] ?? Decode(931, 14469, 14);
    public static string GetString932() => cache[932] ?? Decode(932, 14483, 24);
    public static string GetString933() => cache[933] ?? Decode(933, 14507, 29);
    public static string GetString934() => cache[934] ?? Decode(934, 14536, 10);
    public static string GetString935() => cache[935] ?? Decode(935, 14546, 37);
    public static string GetString936() => cache[936] ?? Decode(936, 14583, 1);
    public static string GetString937() => cache[937] ?? Decode(937, 14584, 34);
    public static string GetString938() => cache[938] ?? Decode(938, 14618, 21);
    public static string GetString939() => cache[939] ?? Decode(939, 14639, 18);
    public static string GetString940() => cache[940] ?? Decode(940, 14657, 18);
    public static string GetString941() => cache[941] ?? Decode(941, 14675, 19);
    public static string GetString942() => cache[942] ?? Decode(942, 14694, 17);
    public static string GetString943() => cache[943] ?? Decode(943, 14711, 4);
    public static string GetString944() => cache[944] ?? Decode(944, 14715, 16);
    public static string GetString945() => cache[945] ?? Decode(945, 14731, 16);
    public static string GetString946() => cache[946] ?? Decode(946, 14747, 17);
    public static string GetString947() => cache[947] ?? Decode(947, 14764, 17);
    public static string GetString948() => cache[948] ?? Decode(948, 14781, 22);
    public static string GetString949() => cache[949] ?? Decode(949, 14803, 7);
    public static string GetString950() => cache[950] ?? Decode(950, 14810, 9);
    public static string GetString951() => cache[951] ?? Decode(951, 14819, 66);
    public static string GetString952() => cache[952] ?? Decode(952, 14885, 48);
    public static string GetString953() => cache[953] ?? Decode(953, 14933, 18);
    public static string GetString954() => cache[954] ?? Decode(954, 14951, 15);
    public static string GetString955() => cache[955] ?? Decode(955, 14966, 25);
    public static string GetString956() => cache[956] ?? Decode(956, 14991, 31);
    public static string GetString957() => cache[957] ?? Decode(957, 15022, 40);
    public static string GetString958() => cache[958] ?? Decode(958, 15062, 29);
    public static string GetString959() => cache[959] ?? Decode(959, 15091, 20);
    public static string GetString960() => cache[960] ?? Decode(960, 15111, 43);
    public static string GetString961() => cache[961] ?? Decode(961, 15154, 3);
    public static string GetString962() => cache[962] ?? Decode(962, 15157, 17);
    public static string GetString963() => cache[963] ?? Decode(963, 15174, 18);
    public static string GetString964() => cache[964] ?? Decode(964, 15192, 21);
    public static string GetString965() => cache[965] ?? Decode(965, 15213, 13);
    public static string GetString966() => cache[966] ?? Decode(966, 15226, 154);
    public static string GetString967() => cache[967] ?? Decode(967, 15380, 36);
    public static string GetString968() => cache[968] ?? Decode(968, 15416, 16);
    public static string GetString969() => cache[969] ?? Decode(969, 15432, 17);
    public static string GetString970() => cache[970] ?? Decode(970, 15449, 12);
    public static string GetString971() => cache[971] ?? Decode(971, 15461, 18);
    public static string GetString972() => cache[972] ?? Decode(972, 15479, 5);
    public static string GetString973() => cache[973] ?? Decode(973, 15484, 4);
    public static string GetString974() => cache[974] ?? Decode(974, 15488, 4);
    public static string GetString975() => cache[975] ?? Decode(975, 15492, 4);
    public static string GetString976() => cache[976] ?? Decode(976, 15496, 4);
    public static string GetString977() => cache[977] ?? Decode(977, 15500, 4);
    public static string GetString978() => cache[978] ?? Decode(978, 15504, 4);
    public static string GetString979() => cache[979] ?? Decode(979, 15508, 4);
    public static string GetString980() => cache[980] ?? Decode(980, 15512, 4);
    public static string GetString981() => cache[981] ?? Decode(981, 15516, 4);
    public static string GetString982() => cache[982] ?? Decode(982, 15520, 9);
    public static string GetString983() => cache[983] ?? Decode(983, 15529, 16);
    public static string GetString984() => cache[984] ?? Decode(984, 15545, 10);
    public static string GetString985() => cache[985] ?? Decode(985, 15555, 4);
    public static string GetString986() => cache[986] ?? Decode(986, 15559, 4);
    public static string GetString987() => cache[987] ?? Decode(987, 15563, 15);
    public static string GetString988() => cache[988] ?? Decode(988, 15578, 5);
    public static string GetString989() => cache[989] ?? Decode(989, 15583, 23);
    public static string GetString990() => cache[990] ?? Decode(990, 15606, 22);
    public static string GetString991() => cache[991] ?? Decode(991, 15628, 21);
    public static string GetString992() => cache[992] ?? Decode(992, 15649, 6);
    public static string GetString993() => cache[993] ?? Decode(993, 15655, 35);
    public static string GetString994() => cache[994] ?? Decode(994, 15690, 46);
    public static string GetString995() => cache[995] ?? Decode(995, 15736, 21);
    public static string GetString996() => cache[996] ?? Decode(996, 15757, 16);
    public static string GetString997() => cache[997] ?? Decode(997, 15773, 5);
    public static string GetString998() => cache[998] ?? Decode(998, 15778, 17);
    /// <summary>
    /// Ends at 15795 + 14 = 15809, the offset of slot 1019. Slots 1000 to 1018 have no getter.
    /// </summary>
    public static string GetString999() => cache[999] ?? Decode(999, 15795, 14);
    /// <summary>
    /// From 1019 to 1103, slot numbers skip often: 1020, 1022, 1026 to 1031 and others are never
    /// named. The offsets still chain without gaps, for example 15809 + 17 = 15826 for slot 1021.
    /// </summary>
    public static string GetString1019() => cache[1019] ?? Decode(1019, 15809, 17);
    public static string GetString1021() => cache[1021] ?? Decode(1021, 15826, 13);
    public static string GetString1023() => cache[1023] ?? Decode(1023, 15839, 7);
    public static string GetString1024() => cache[1024] ?? Decode(1024, 15846, 16);
    public static string GetString1025() => cache[1025] ?? Decode(1025, 15862, 10);
    public static string GetString1032() => cache[1032] ?? Decode(1032, 15872, 15);
    public static string GetString1033() => cache[1033] ?? Decode(1033, 15887, 16);
    public static string GetString1035() => cache[1035] ?? Decode(1035, 15903, 14);
    public static string GetString1036() => cache[1036] ?? Decode(1036, 15917, 17);
    public static string GetString1040() => cache[1040] ?? Decode(1040, 15934, 8);
    public static string GetString1042() => cache[1042] ?? Decode(1042, 15942, 15);
    public static string GetString1047() => cache[1047] ?? Decode(1047, 15957, 20);
    public static string GetString1049() => cache[1049] ?? Decode(1049, 15977, 16);
    public static string GetString1050() => cache[1050] ?? Decode(1050, 15993, 18);
    public static string GetString1069() => cache[1069] ?? Decode(1069, 16011, 12);
    /// <summary>
    /// 36 bytes at 16023. This slice continues directly from slot 1069, which ends at 16011 + 12 =
    /// 16023, even though 33 slot numbers lie between them.
    /// </summary>
    public static string GetString1103() => cache[1103] ?? Decode(1103, 16023, 36);
    public static string GetString1104() => cache[1104] ?? Decode(1104, 16059, 13);
    public static string GetString1105() => cache[1105] ?? Decode(1105, 16072, 17);
    public static string GetString1106() => cache[1106] ?? Decode(1106, 16089, 8);
    public static string GetString1107() => cache[1107] ?? Decode(1107, 16097, 7);
    public static string GetString1108() => cache[1108] ?? Decode(1108, 16104, 7);
    public static string GetString1109() => cache[1109] ?? Decode(1109, 16111, 6);
    public static string GetString1110() => cache[1110] ?? Decode(1110, 16117, 7);
    public static string GetString1111() => cache[1111] ?? Decode(1111, 16124, 5);
    public static string GetString1112() => cache[1112] ?? Decode(1112, 16129, 7);
    public static string GetString1113() => cache[1113] ?? Decode(1113, 16136, 26);
    public static string GetString1114() => cache[1114] ?? Decode(1114, 16162, 38);
    public static string GetString1115() => cache[1115] ?? Decode(1115, 16200, 5);
    public static string GetString1116() => cache[1116] ?? Decode(1116, 16205, 9);
    public static string GetString1117() => cache[1117] ?? Decode(1117, 16214, 20);
    public static string GetString1118() => cache[1118] ?? Decode(1118, 16234, 11);
    public static string GetString1119() => cache[1119] ?? Decode(1119, 16245, 16);
    public static string GetString1120() => cache[1120] ?? Decode(1120, 16261, 9);
    public static string GetString1121() => cache[1121] ?? Decode(1121, 16270, 16);
    public static string GetString1122() => cache[1122] ?? Decode(1122, 16286, 10);
    public static string GetString1123() => cache[1123] ?? Decode(1123, 16296, 18);
    public static string GetString1124() => cache[1124] ?? Decode(1124, 16314, 10);
    public static string GetString1125() => cache[1125] ?? Decode(1125, 16324, 20);
    public static string GetString1126() => cache[1126] ?? Decode(1126, 16344, 24);
    public static string GetString1127() => cache[1127] ?? Decode(1127, 16368, 46);
    public static string GetString1128() => cache[1128] ?? Decode(1128, 16414, 6);
    public static string GetString1129() => cache[1129] ?? Decode(1129, 16420, 7);
    public static string GetString1130() => cache[1130] ?? Decode(1130, 16427, 6);
    public static string GetString1131() => cache[1131] ?? Decode(1131, 16433, 7);
    public static string GetString1132() => cache[1132] ?? Decode(1132, 16440, 10);
    public static string GetString1133() => cache[1133] ?? Decode(1133, 16450, 5);
    public static string GetString1134() => cache[1134] ?? Decode(1134, 16455, 18);
    public static string GetString1135() => cache[1135] ?? Decode(1135, 16473, 17);
    public static string GetString1136() => cache[1136] ?? Decode(1136, 16490, 29);
    public static string GetString1137() => cache[1137] ?? Decode(1137, 16519, 19);
    public static string GetString1138() => cache[1138] ?? Decode(1138, 16538, 28);
    public static string GetString1139() => cache[1139] ?? Decode(1139, 16566, 11);
    public static string GetString1140() => cache[1140] ?? Decode(1140, 16577, 9);
    public static string GetString1141() => cache[1141] ?? Decode(1141, 16586, 10);
    public static string GetString1142() => cache[1142] ?? Decode(1142, 16596, 18);
    public static string GetString1143() => cache[1143] ?? Decode(1143, 16614, 16);
    public static string GetString1144() => cache[1144] ?? Decode(1144, 16630, 9);
    public static string GetString1145() => cache[1145] ?? Decode(1145, 16639, 96);
    public static string GetString1146() => cache[1146] ?? Decode(1146, 16735, 130);
    public static string GetString1147() => cache[1147] ?? Decode(1147, 16865, 79);
    public static string GetString1148() => cache[1148] ?? Decode(1148, 16944, 146);
    public static string GetString1149() => cache[1149] ?? Decode(1149, 17090, 66);
    public static string GetString1150() => cache[1150] ?? Decode(1150, 17156, 106);
    public static string GetString1151() => cache[1151] ?? Decode(1151, 17262, 78);
    public static string GetString1152() => cache[1152] ?? Decode(1152, 17340, 134);
    public static string GetString1153() => cache[1153] ?? Decode(1153, 17474, 24);
    public static string GetString1154() => cache[1154] ?? Decode(1154, 17498, 42);
    public static string GetString1155() => cache[1155] ?? Decode(1155, 17540, 25);
    public static string GetString1156() => cache[1156] ?? Decode(1156, 17565, 38);
    public static string GetString1157() => cache[1157] ?? Decode(1157, 17603, 30);
    public static string GetString1158() => cache[1158] ?? Decode(1158, 17633, 44);
    public static string GetString1159() => cache[1159] ?? Decode(1159, 17677, 1);
    public static string GetString1160() => cache[1160] ?? Decode(1160, 17678, 6);
    public static string GetString1161() => cache[1161] ?? Decode(1161, 17684, 12);
    public static string GetString1162() => cache[1162] ?? Decode(1162, 17696, 5);
    public static string GetString1163() => cache[1163] ?? Decode(1163, 17701, 14);
    public static string GetString1164() => cache[1164] ?? Decode(1164, 17715, 15);
    public static string GetString1165() => cache[1165] ?? Decode(1165, 17730, 9);
    public static string GetString1166() => cache[1166] ?? Decode(1166, 17739, 12);
    public static string GetString1167() => cache[1167] ?? Decode(1167, 17751, 15);
    public static string GetString1168() => cache[1168] ?? Decode(1168, 17766, 7);
    public static string GetString1169() => cache[1169] ?? Decode(1169, 17773, 15);
    public static string GetString1170() => cache[1170] ?? Decode(1170, 17788, 19);
    public static string GetString1171() => cache[1171] ?? Decode(1171, 17807, 14);
    public static string GetString1172() => cache[1172] ?? Decode(1172, 17821, 17);
    public static string GetString1173() => cache[1173] ?? Decode(1173, 17838, 12);
    public static string GetString1174() => cache[1174] ?? Decode(1174, 17850, 14);
    public static string GetString1175() => cache[1175] ?? Decode(1175, 17864, 13);
    public static string GetString1176() => cache[1176] ?? Decode(1176, 17877, 9);
    public static string GetString1177() => cache[1177] ?? Decode(1177, 17886, 12);
    /// <summary>
    /// A Russian sentence of 27 characters: 23 Cyrillic letters, 3 spaces and a period. Its UTF-8
    /// length is 46 + 3 + 1 = 50 bytes, from 17898 to 17948. The next slot holds a 34-byte English
    /// sentence, so the two neighbouring texts of similar length differ by 16 bytes in the data.
    /// </summary>
    public static string GetString1178() => cache[1178] ?? Decode(1178, 17898, 50);
    /// <summary>
    /// 34 ASCII bytes, 17948 to 17982. Here the byte length and the character length are equal.
    /// </summary>
    public static string GetString1179() => cache[1179] ?? Decode(1179, 17948, 34);
    /// <summary>
    /// 133 bytes from 17982 to 18115, followed by a 69-byte slice. Slices in slots 1180 to 1220
    /// alternate between long and short lengths, so a slip of one entry would misalign many of them
    /// at once.
    /// </summary>
    public static string GetString1180() => cache[1180] ?? Decode(1180, 17982, 133);
    public static string GetString1181() => cache[1181] ?? Decode(1181, 18115, 69);
    public static string GetString1182() => cache[1182] ?? Decode(1182, 18184, 89);
    public static string GetString1183() => cache[1183] ?? Decode(1183, 18273, 49);
    public static string GetString1184() => cache[1184] ?? Decode(1184, 18322, 130);
    public static string GetString1185() => cache[1185] ?? Decode(1185, 18452, 71);
    public static string GetString1186() => cache[1186] ?? Decode(1186, 18523, 149);
    public static string GetString1187() => cache[1187] ?? Decode(1187, 18672, 72);
    public static string GetString1188() => cache[1188] ?? Decode(1188, 18744, 69);
    public static string GetString1189() => cache[1189] ?? Decode(1189, 18813, 38);
    public static string GetString1190() => cache[1190] ?? Decode(1190, 18851, 164);
    public static string GetString1191() => cache[1191] ?? Decode(1191, 19015, 73);
    public static string GetString1192() => cache[1192] ?? Decode(1192, 19088, 72);
    public static string GetString1193() => cache[1193] ?? Decode(1193, 19160, 41);
    public static string GetString1194() => cache[1194] ?? Decode(1194, 19201, 147);
    public static string GetString1195() => cache[1195] ?? Decode(1195, 19348, 84);
    public static string GetString1196() => cache[1196] ?? Decode(1196, 19432, 129);
    public static string GetString1197() => cache[1197] ?? Decode(1197, 19561, 75);
    public static string GetString1198() => cache[1198] ?? Decode(1198, 19636, 152);
    public static string GetString1199() => cache[1199] ?? Decode(1199, 19788, 93);
    public static string GetString1200() => cache[1200] ?? Decode(1200, 19881, 60);
    public static string GetString1201() => cache[1201] ?? Decode(1201, 19941, 42);
    public static string GetString1202() => cache[1202] ?? Decode(1202, 19983, 51);
    public static string GetString1203() => cache[1203] ?? Decode(1203, 20034, 33);
    public static string GetString1204() => cache[1204] ?? Decode(1204, 20067, 121);
    public static string GetString1205() => cache[1205] ?? Decode(1205, 20188, 62);
    public static string GetString1206() => cache[1206] ?? Decode(1206, 20250, 52);
    public static string GetString1207() => cache[1207] ?? Decode(1207, 20302, 36);
    public static string GetString1208() => cache[1208] ?? Decode(1208, 20338, 130);
    public static string GetString1209() => cache[1209] ?? Decode(1209, 20468, 71);
    public static string GetString1210() => cache[1210] ?? Decode(1210, 20539, 64);
    public static string GetString1211() => cache[1211] ?? Decode(1211, 20603, 28);
    public static string GetString1212() => cache[1212] ?? Decode(1212, 20631, 94);
    public static string GetString1213() => cache[1213] ?? Decode(1213, 20725, 58);
    public static string GetString1214() => cache[1214] ?? Decode(1214, 20783, 128);
    public static string GetString1215() => cache[1215] ?? Decode(1215, 20911, 66);
    public static string GetString1216() => cache[1216] ?? Decode(1216, 20977, 123);
    public static string GetString1217() => cache[1217] ?? Decode(1217, 21100, 59);
    public static string GetString1218() => cache[1218] ?? Decode(1218, 21159, 133);
    public static string GetString1219() => cache[1219] ?? Decode(1219, 21292, 53);
    /// <summary>
    /// Ends at 21345 + 40 = 21385, the offset of slot 1244; slots 1221 to 1243 have no getter.
    /// </summary>
    public static string GetString1220() => cache[1220] ?? Decode(1220, 21345, 40);
    /// <summary>
    /// One byte at 21385. The next getter, slot 1248, starts at 21386, so slots 1245 to 1247 are
    /// skipped as well.
    /// </summary>
    public static string GetString1244() => cache[1244] ?? Decode(1244, 21385, 1);
    public static string GetString1248() => cache[1248] ?? Decode(1248, 21386, 20);
    public static string GetString1249() => cache[1249] ?? Decode(1249, 21406, 20);
    public static string GetString1250() => cache[1250] ?? Decode(1250, 21426, 12);
    public static string GetString1251() => cache[1251] ?? Decode(1251, 21438, 15);
    public static string GetString1252() => cache[1252] ?? Decode(1252, 21453, 4);
    public static string GetString1253() => cache[1253] ?? Decode(1253, 21457, 2);
    public static string GetString1254() => cache[1254] ?? Decode(1254, 21459, 16);
    public static string GetString1255() => cache[1255] ?? Decode(1255, 21475, 1);
    public static string GetString1256() => cache[1256] ?? Decode(1256, 21476, 5);
    public static string GetString1257() => cache[1257] ?? Decode(1257, 21481, 34);
    public static string GetString1258() => cache[1258] ?? Decode(1258, 21515, 38);
    public static string GetString1259() => cache[1259] ?? Decode(1259, 21553, 41);
    public static string GetString1260() => cache[1260] ?? Decode(1260, 21594, 9);
    public static string GetString1261() => cache[1261] ?? Decode(1261, 21603, 26);
    public static string GetString1262() => cache[1262] ?? Decode(1262, 21629, 20);
    public static string GetString1263() => cache[1263] ?? Decode(1263, 21649, 3);
    public static string GetString1264() => cache[1264] ?? Decode(1264, 21652, 23);
    public static string GetString1265() => cache[1265] ?? Decode(1265, 21675, 7);
    /// <summary>
    /// Starts at 21682, where slot 1265 ends (21675 + 7). The slot number skips 1266 to 1274.
    /// </summary>
    public static string GetString1275() => cache[1275] ?? Decode(1275, 21682, 6);
    /// <summary>
    /// 21682 + 6 = 21688: the six-byte slice of slot 1275 is followed by this one. Slot numbers
    /// 1276 to 1285 are skipped.
    /// </summary>
    public static string GetString1286() => cache[1286] ?? Decode(1286, 21688, 10);
    public static string GetString1287() => cache[1287] ?? Decode(1287, 21698, 10);
    public static string GetString1288() => cache[1288] ?? Decode(1288, 21708, 5);
    public static string GetString1289() => cache[1289] ?? Decode(1289, 21713, 10);
    public static string GetString1290() => cache[1290] ?? Decode(1290, 21723, 1);
    public static string GetString1291() => cache[1291] ?? Decode(1291, 21724, 6);
    public static string GetString1292() => cache[1292] ?? Decode(1292, 21730, 35);
    public static string GetString1293() => cache[1293] ?? Decode(1293, 21765, 12);
    public static string GetString1294() => cache[1294] ?? Decode(1294, 21777, 17);
    public static string GetString1295() => cache[1295] ?? Decode(1295, 21794, 10);
    public static string GetString1296() => cache[1296] ?? Decode(1296, 21804, 27);
    public static string GetString1297() => cache[1297] ?? Decode(1297, 21831, 11);
    public static string GetString1298() => cache[1298] ?? Decode(1298, 21842, 12);
    public static string GetString1299() => cache[1299] ?? Decode(1299, 21854, 4);
    public static string GetString1300() => cache[1300] ?? Decode(1300, 21858, 12);
    public static string GetString1301() => cache[1301] ?? Decode(1301, 21870, 22);
    public static string GetString1302() => cache[1302] ?? Decode(1302, 21892, 13);
    public static string GetString1303() => cache[1303] ?? Decode(1303, 21905, 36);
    public static string GetString1304() => cache[1304] ?? Decode(1304, 21941, 11);
    public static string GetString1305() => cache[1305] ?? Decode(1305, 21952, 25);
    public static string GetString1306() => cache[1306] ?? Decode(1306, 21977, 10);
    public static string GetString1307() => cache[1307] ?? Decode(1307, 21987, 5);
    public static string GetString1308() => cache[1308] ?? Decode(1308, 21992, 17);
    public static string GetString1309() => cache[1309] ?? Decode(1309, 22009, 10);
    public static string GetString1310() => cache[1310] ?? Decode(1310, 22019, 26);
    public static string GetString1311() => cache[1311] ?? Decode(1311, 22045, 5);
    public static string GetString1312() => cache[1312] ?? Decode(1312, 22050, 3);
    public static string GetString1313() => cache[1313] ?? Decode(1313, 22053, 10);
    /// <summary>
    /// Ends at 22063 + 30 = 22093, the offset of slot 1316. Slot 1315 alone has no getter.
    /// </summary>
    public static string GetString1314() => cache[1314] ?? Decode(1314, 22063, 30);
    /// <summary>
    /// 36 bytes from 22093, continuing directly from slot 1314.
    /// </summary>
    public static string GetString1316() => cache[1316] ?? Decode(1316, 22093, 36);
    public static string GetString1317() => cache[1317] ?? Decode(1317, 22129, 6);
    public static string GetString1318() => cache[1318] ?? Decode(1318, 22135, 5);
    public static string GetString1319() => cache[1319] ?? Decode(1319, 22140, 5);
    public static string GetString1320() => cache[1320] ?? Decode(1320, 22145, 17);
    public static string GetString1321() => cache[1321] ?? Decode(1321, 22162, 4);
    public static string GetString1322() => cache[1322] ?? Decode(1322, 22166, 5);
    public static string GetString1323() => cache[1323] ?? Decode(1323, 22171, 22);
    public static string GetString1324() => cache[1324] ?? Decode(1324, 22193, 8);
    public static string GetString1325() => cache[1325] ?? Decode(1325, 22201, 11);
    public static string GetString1326() => cache[1326] ?? Decode(1326, 22212, 4);
    /// <summary>
    /// The last GetString-named slot. Its slice ends at 22216 + 5 = 22221, where EF begins with
    /// slot 1328.
    /// </summary>
    public static string GetString1327() => cache[1327] ?? Decode(1327, 22216, 5);
    /// <summary>
    /// From here on the getters have short names but the same body: slot 1328, one byte at 22221.
    /// The slots run without gaps from 1328 up to 1431.
    /// </summary>
    public static string EF() => cache[1328] ?? Decode(1328, 22221, 1);
    /// <summary>
    /// One byte at 22222, ending at 22223. Both of the next two getters start at that offset.
    /// </summary>
    public static string EG() => cache[1329] ?? Decode(1329, 22222, 1);
    /// <summary>
    /// Zero length at 22223, so the result is an empty string. That string is non-null, so after
    /// the first call the ?? test returns it without decoding again. Ei also starts at 22223,
    /// because this slice holds no bytes.
    /// </summary>
    public static string Eh() => cache[1330] ?? Decode(1330, 22223, 0);
    /// <summary>
    /// 57 bytes from 22223, the same offset as the empty slice before it, ending at 22280.
    /// </summary>
    public static string Ei() => cache[1331] ?? Decode(1331, 22223, 57);
    public static string En() => cache[1332] ?? Decode(1332, 22280, 1);
    public static string Ew() => cache[1333] ?? Decode(1333, 22281, 8);
    public static string FK() => cache[1334] ?? Decode(1334, 22289, 8);
    public static string Fd() => cache[1335] ?? Decode(1335, 22297, 1);
    public static string Fr() => cache[1336] ?? Decode(1336, 22298, 2);
    public static string Fy() => cache[1337] ?? Decode(1337, 22300, 2);
    public static string GA() => cache[1338] ?? Decode(1338, 22302, 7);
    public static string GB() => cache[1339] ?? Decode(1339, 22309, 19);
    public static string GC() => cache[1340] ?? Decode(1340, 22328, 4);
    public static string GD() => cache[1341] ?? Decode(1341, 22332, 10);
    public static string GE() => cache[1342] ?? Decode(1342, 22342, 5);
    public static string GF() => cache[1343] ?? Decode(1343, 22347, 10);
    public static string GG() => cache[1344] ?? Decode(1344, 22357, 15);
    public static string GH() => cache[1345] ?? Decode(1345, 22372, 8);
    public static string GI() => cache[1346] ?? Decode(1346, 22380, 3);
    public static string GJ() => cache[1347] ?? Decode(1347, 22383, 8);
    public static string GK() => cache[1348] ?? Decode(1348, 22391, 8);
    public static string GL() => cache[1349] ?? Decode(1349, 22399, 14);
    public static string GM() => cache[1350] ?? Decode(1350, 22413, 16);
    public static string GN() => cache[1351] ?? Decode(1351, 22429, 8);
    public static string GO() => cache[1352] ?? Decode(1352, 22437, 12);
    public static string GP() => cache[1353] ?? Decode(1353, 22449, 42);
    public static string GQ() => cache[1354] ?? Decode(1354, 22491, 15);
    public static string GR() => cache[1355] ?? Decode(1355, 22506, 47);
    public static string GS() => cache[1356] ?? Decode(1356, 22553, 5);
    public static string GT() => cache[1357] ?? Decode(1357, 22558, 1);
    public static string Ga() => cache[1358] ?? Decode(1358, 22559, 3);
    public static string Gb() => cache[1359] ?? Decode(1359, 22562, 2);
    public static string Gc() => cache[1360] ?? Decode(1360, 22564, 8);
    public static string Gd() => cache[1361] ?? Decode(1361, 22572, 7);
    public static string Ge() => cache[1362] ?? Decode(1362, 22579, 12);
    public static string Gf() => cache[1363] ?? Decode(1363, 22591, 14);
    public static string Gg() => cache[1364] ?? Decode(1364, 22605, 10);
    public static string Gh() => cache[1365] ?? Decode(1365, 22615, 4);
    public static string Gi() => cache[1366] ?? Decode(1366, 22619, 10);
    public static string Gj() => cache[1367] ?? Decode(1367, 22629, 4);
    public static string Gk() => cache[1368] ?? Decode(1368, 22633, 10);
    public static string Gl() => cache[1369] ?? Decode(1369, 22643, 10);
    public static string Gm() => cache[1370] ?? Decode(1370, 22653, 4);
    public static string Gn() => cache[1371] ?? Decode(1371, 22657, 6);
    public static string Go() => cache[1372] ?? Decode(1372, 22663, 10);
    public static string Gp() => cache[1373] ?? Decode(1373, 22673, 15);
    public static string Gq() => cache[1374] ?? Decode(1374, 22688, 60);
    public static string Gr() => cache[1375] ?? Decode(1375, 22748, 8);
    public static string Gs() => cache[1376] ?? Decode(1376, 22756, 7);
    public static string Gt() => cache[1377] ?? Decode(1377, 22763, 5);
    /// <summary>
    /// 60 bytes from 22768 to 22828, in slot 1378.
    /// </summary>
    public static string HC() => cache[1378] ?? Decode(1378, 22768, 60);
    public static string HP() => cache[1379] ?? Decode(1379, 22828, 29);
    public static string HQ() => cache[1380] ?? Decode(1380, 22857, 24);
    /// <summary>
    /// One byte at 22881. It sits between a 24-byte slice and a 21-byte slice, which shows that
    /// lengths vary sharply even among adjacent short-named getters.
    /// </summary>
    public static string HR() => cache[1381] ?? Decode(1381, 22881, 1);
    public static string HS() => cache[1382] ?? Decode(1382, 22882, 21);
    public static string HT() => cache[1383] ?? Decode(1383, 22903, 46);
    public static string HU() => cache[1384] ?? Decode(1384, 22949, 42);
    public static string HV() => cache[1385] ?? Decode(1385, 22991, 4);
    public static string HW() => cache[1386] ?? Decode(1386, 22995, 12);
    public static string HX() => cache[1387] ?? Decode(1387, 23007, 14);
    public static string HY() => cache[1388] ?? Decode(1388, 23021, 26);
    /// <summary>
    /// 64 bytes from 23047 to 23111, in slot 1389.
    /// </summary>
    public static string Ho() => cache[1389] ?? Decode(1389, 23047, 64);
    public static string Hp() => cache[1390] ?? Decode(1390, 23111, 5);
    public static string Hq() => cache[1391] ?? Decode(1391, 23116, 19);
    public static string Hr() => cache[1392] ?? Decode(1392, 23135, 1);
    public static string Hs() => cache[1393] ?? Decode(1393, 23136, 2);
    public static string Ht() => cache[1394] ?? Decode(1394, 23138, 8);
    public static string Hu() => cache[1395] ?? Decode(1395, 23146, 39);
    public static string Hv() => cache[1396] ?? Decode(1396, 23185, 2);
    public static string Hw() => cache[1397] ?? Decode(1397, 23187, 6);
    public static string Hx() => cache[1398] ?? Decode(1398, 23193, 3);
    /// <summary>
    /// Slot 1399 starts at 23196, continuing the chain from slot 1398 (23193 + 3).
    /// </summary>
    public static string dO() => cache[1399] ?? Decode(1399, 23196, 3);
    public static string dP() => cache[1400] ?? Decode(1400, 23199, 2);
    public static string dT() => cache[1401] ?? Decode(1401, 23201, 1);
    public static string dU() => cache[1402] ?? Decode(1402, 23202, 4);
    public static string dV() => cache[1403] ?? Decode(1403, 23206, 24);
    public static string dX() => cache[1404] ?? Decode(1404, 23230, 4);
    public static string dZ() => cache[1405] ?? Decode(1405, 23234, 5);
    public static string dt() => cache[1406] ?? Decode(1406, 23239, 4);
    public static string du() => cache[1407] ?? Decode(1407, 23243, 22);
    public static string dv() => cache[1408] ?? Decode(1408, 23265, 5);
    public static string dy() => cache[1409] ?? Decode(1409, 23270, 5);
    public static string dz() => cache[1410] ?? Decode(1410, 23275, 12);
    /// <summary>
    /// Four bytes at 23287, in slot 1411.
    /// </summary>
    public static string fQ() => cache[1411] ?? Decode(1411, 23287, 4);
    public static string fR() => cache[1412] ?? Decode(1412, 23291, 4);
    public static string fS() => cache[1413] ?? Decode(1413, 23295, 15);
    public static string fT() => cache[1414] ?? Decode(1414, 23310, 9);
    public static string fU() => cache[1415] ?? Decode(1415, 23319, 5);
    public static string fV() => cache[1416] ?? Decode(1416, 23324, 8);
    public static string fW() => cache[1417] ?? Decode(1417, 23332, 9);
    public static string fX() => cache[1418] ?? Decode(1418, 23341, 7);
    public static string fY() => cache[1419] ?? Decode(1419, 23348, 28);
    public static string fZ() => cache[1420] ?? Decode(1420, 23376, 28);
    public static string fc() => cache[1421] ?? Decode(1421, 23404, 6);
    public static string fq() => cache[1422] ?? Decode(1422, 23410, 5);
    public static string fr() => cache[1423] ?? Decode(1423, 23415, 4);
    /// <summary>
    /// Two bytes at 23419, followed by a 44-byte slice at 23421.
    /// </summary>
    public static string fs() => cache[1424] ?? Decode(1424, 23419, 2);
    public static string ft() => cache[1425] ?? Decode(1425, 23421, 44);
    public static string fu() => cache[1426] ?? Decode(1426, 23465, 3);
    public static string fv() => cache[1427] ?? Decode(1427, 23468, 9);
    public static string fw() => cache[1428] ?? Decode(1428, 23477, 41);
    public static string fx() => cache[1429] ?? Decode(1429, 23518, 35);
    public static string fy() => cache[1430] ?? Decode(1430, 23553, 15);
    /// <summary>
    /// The last slot in the array, 1431: 15 bytes from 23568. The final slice ends at byte 23583,
    /// the end of the last span that any getter reads. A getter added after this one would use slot
    /// 1432, which is past the end of the 1432-element cache, unless the array is enlarged first.
    /// </summary>
    public static string fz() => cache[1431] ?? Decode(1431, 23568, 15);
  }

}
