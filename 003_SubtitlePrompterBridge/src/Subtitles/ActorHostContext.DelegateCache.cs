using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using AngleSharp.Dom;
using App.Text;

namespace Subtitles;

internal sealed partial class ActorHostContext : ApplicationContext
{
    private static class DelegateCache
    {
        public static Func<NamedTable, bool> NonEmptyTableFilter;
        public static Func<List<string>, string> RowJoinSelector;
        public static Func<List<string>, string> RowColorsSelector;
        public static Func<string, bool> NonBlankFilter;
        public static Func<XmlNode, bool> TableRowFilter;
        public static Func<XmlNode, bool> TableCellFilter;
        public static Func<string, bool> NonBlankTrimmedFilter;
        public static Func<ZipArchiveEntry, bool> ZipEntryMatch;
        public static Func<ZipArchiveEntry, int, Tuple<string, string>> ZipEntryPairSelector;
        public static Func<XmlNode, bool> SheetCellFilter;
        public static Func<XmlNode, bool> CellValueFilter;
        public static Func<string, bool> NonBlankFieldFilter;
        public static Func<char, bool> ColonFilter;

        internal static class CacheHolder
        {
            internal static bool IsExpiredSession(KeyValuePair<string, SourceDocument> y) => y.Value.Created < DateTime.UtcNow.AddHours(-12);
            internal static string GetKey(KeyValuePair<string, SourceDocument> y) => y.Key;
            internal static DateTime GetSessionCreated(KeyValuePair<string, SourceDocument> y) => y.Value.Created;
            internal static bool HasTrueFlag(JsonElement y) => y.TryGetProperty(StringTable.GetString440(), out var flag) && flag.ValueKind == JsonValueKind.True;
            internal static (string Name, List<List<string>> Rows) ToTrimmedRows(NamedTable y) => (y.Name, y.Rows.Select(row => row.Select(cell => (cell ?? StringTable.GetString46()).Trim()).ToList()).ToList());
            internal static string GetSpeakerName(SubtitleCue y) => y.Speaker;
            internal static bool IsWorksheetEntry(ZipArchiveEntry y) => y.FullName.StartsWith("xl/worksheets/sheet", StringComparison.Ordinal) && y.FullName.EndsWith(".xml", StringComparison.Ordinal);
            internal static Tuple<string, string> MakeNumberedEntryName(ZipArchiveEntry y, int i) => Tuple.Create(i.ToString(CultureInfo.InvariantCulture), y.FullName);
            internal static bool IsWorksheetEntryIgnoreCase(ZipArchiveEntry y) => y.FullName.StartsWith("xl/worksheets/sheet", StringComparison.OrdinalIgnoreCase) && y.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase);
            internal static Tuple<string, string> MakeEntryNameIgnoreCase(ZipArchiveEntry y, int i) => Tuple.Create(i.ToString(CultureInfo.InvariantCulture), y.FullName);
            internal static bool HasNonCommentText(string y) => !string.IsNullOrWhiteSpace(y) && !y.StartsWith(StringTable.Gr(), StringComparison.Ordinal) && !y.StartsWith(StringTable.GS(), StringComparison.Ordinal) && !y.StartsWith(StringTable.Gs(), StringComparison.Ordinal);
            internal static bool IsRoutableGateway(GatewayIPAddressInformation y) => y.Address.AddressFamily == AddressFamily.InterNetwork && !y.Address.Equals(IPAddress.Any);
            internal static string DecodeEscape(Match y) => y.Groups[1].Success ? ((char)int.Parse(y.Groups[1].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToString() : y.Groups[2].Value switch { "b" => "\b", "f" => "\f", "n" => "\n", "r" => "\r", "t" => "\t", var c => c };
            internal static bool HasRows(NamedTable y) => y.Rows.Count > 0;
            internal static int CountRows(NamedTable y) => y.Rows.Count;
            internal static bool HasElementText(IElement y) => !string.IsNullOrWhiteSpace(y.TextContent);
            // The rows LoadWordTables keeps, so that "Table N" and SourceRow point at the same nodes.
            internal static List<XmlNode> GetFilteredChildren(XmlNode y) => y.ChildNodes.Cast<XmlNode>().Where(IsRowTagNode).Where(row => row.ChildNodes.Cast<XmlNode>().Where(IsTextTagNode).Any(cell => GetNodeText(cell).Trim().Length > 0)).ToList();
            internal static bool HasAnyNodes(List<XmlNode> y) => y.Count > 0;
            internal static bool HasRowItems(NamedTable y) => y.Rows.Count > 0;
            internal static string ToJsonArray(List<string> y) => "[" + string.Join(",", y.Select(QuoteString)) + "]";
            internal static string JoinColors(List<string> y) => "[" + string.Join(",", ((y as ColorPalette)?.Colors ?? Enumerable.Repeat(StringTable.GetString46(), y.Count)).Select(QuoteString)) + "]";
            internal static bool IsNotBlankLine(string y) => !string.IsNullOrWhiteSpace(y);
            internal static bool IsNotBlankTrim(string y) => (y ?? StringTable.GetString46()).Trim().Length > 0;
            internal static bool IsNotBlankField(string y) => !string.IsNullOrWhiteSpace(y);
            internal static bool IsColon(char y) => y == ':';
            internal static bool IsRowTagNode(XmlNode y) => y is XmlElement && y.LocalName == "tr";
            internal static bool IsTextTagNode(XmlNode y) => y is XmlElement && y.LocalName == "tc";
            internal static bool IsTextCell(XmlNode y) => IsTextTagNode(y);
            internal static bool IsSheetCellNode(XmlNode y) => y is XmlElement && y.LocalName == "c";
            internal static bool IsCellValueNode(XmlNode y) => y is XmlElement && y.LocalName == "v";
            internal static bool IsValueOrInlineStringNode(XmlNode y) => y is XmlElement && (y.LocalName == "v" || y.LocalName == "is");
            internal static bool IsValueOrInlineStringElement(XmlNode y) => IsValueOrInlineStringNode(y);
        }
    }
}
