using System.Runtime.InteropServices;

namespace StringTables;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class StringTable
{
    internal static byte[] encodedData;
    internal static string[] cache;

    static StringTable()
    {
        cache = new string[139];
        encodedData = System.Text.Encoding.UTF8.GetBytes(string.Concat(new[] {
            "{{ Value = {0}, error = {1} }}",
            "{{ Key = {0}, hasDaw = {1}, MidiTimecode = {2}, audition = {3}, reaper = {4}, known = {5}, licensed = {6}, trial = {7}, Mode = {8}, daysRemaining = {9}, SessionId = {10} }}",
            "cep_cache",
            "Cache path is outside the profile folder.",
            "Removed cache: ",
            "Refusing to clean through a reparse point: ",
            "Refusing to clean a folder that contains a reparse point: ",
            "^AUDT_[\\d.]+_com\\.fruitfake\\.subtitleprompter(\\..+)?$",
            "Cache",
            "Code Cache",
            "GPUCache",
            "Service Worker",
            "blob_storage",
            "Session Storage",
            "Application Cache",
            "Scripts",
            "reaper.ini",
            "The selected folder is not a REAPER resource folder: reaper.ini was not found.",
            "REAPER executable was not found.",
            "REAPER",
            "REAPER resource folder was not found. Select the folder that contains reaper.ini.",
            "reaper",
            "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\reaper.exe",
            "",
            "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall",
            "DisplayName",
            "InstallLocation",
            "reaper.exe",
            "UninstallString",
            ".exe",
            "REAPER (x64)",
            "CA89744A4885FB669A04B96F6361DF53D77B282999792582EFE8F3AF034271B2",
            "The downloaded package is damaged: checksum mismatch.",
            "https://apps.example/subtitleprompter/downloads/SubtRec_MTC_1.7.9_Windows_x64.zip",
            "The downloaded package is larger than expected."
        }));
    }

    private static string Decode(int index, int offset, int length)
    {
        string text = System.Text.Encoding.UTF8.GetString(encodedData, offset, length);
        cache[index] = text;
        return text;
    }

    public static string TextResource0() => cache[0] ?? Decode(0, 0, 30);
    public static string TextResource1() => cache[1] ?? Decode(1, 30, 172);
    public static string TextResource2() => cache[2] ?? Decode(2, 202, 9);
    public static string TextResource3() => cache[3] ?? Decode(3, 211, 41);
    public static string TextResource4() => cache[4] ?? Decode(4, 252, 15);
    public static string TextResource5() => cache[5] ?? Decode(5, 267, 43);
    public static string TextResource6() => cache[6] ?? Decode(6, 310, 58);
    public static string TextResource7() => cache[7] ?? Decode(7, 368, 53);
    public static string TextResource8() => cache[8] ?? Decode(8, 421, 5);
    public static string TextResource9() => cache[9] ?? Decode(9, 426, 10);
    public static string TextResource10() => cache[10] ?? Decode(10, 436, 8);
    public static string TextResource11() => cache[11] ?? Decode(11, 444, 14);
    public static string TextResource12() => cache[12] ?? Decode(12, 458, 12);
    public static string TextResource13() => cache[13] ?? Decode(13, 470, 15);
    public static string TextResource14() => cache[14] ?? Decode(14, 485, 17);
    public static string TextResource15() => cache[15] ?? Decode(15, 502, 7);
    public static string TextResource16() => cache[16] ?? Decode(16, 509, 10);
    public static string TextResource17() => cache[17] ?? Decode(17, 519, 78);
    public static string TextResource18() => cache[18] ?? Decode(18, 597, 32);
    public static string TextResource19() => cache[19] ?? Decode(19, 629, 6);
    public static string TextResource20() => cache[20] ?? Decode(20, 635, 81);
    public static string TextResource21() => cache[21] ?? Decode(21, 716, 6);
    public static string TextResource22() => cache[22] ?? Decode(22, 722, 62);
    public static string TextResource23() => cache[23] ?? Decode(23, 784, 0);
    public static string TextResource24() => cache[24] ?? Decode(24, 784, 51);
    public static string TextResource25() => cache[25] ?? Decode(25, 835, 11);
    public static string TextResource26() => cache[26] ?? Decode(26, 846, 15);
    public static string TextResource27() => cache[27] ?? Decode(27, 861, 10);
    public static string TextResource28() => cache[28] ?? Decode(28, 871, 15);
    public static string TextResource29() => cache[29] ?? Decode(29, 886, 4);
    public static string TextResource30() => cache[30] ?? Decode(30, 890, 12);
    public static string TextResource31() => cache[31] ?? Decode(31, 902, 64);
    public static string TextResource32() => cache[32] ?? Decode(32, 966, 53);
    public static string TextResource137() => cache[137] ?? Decode(137, 1019, 81);
    public static string TextResource138() => cache[138] ?? Decode(138, 1100, 47);
}
