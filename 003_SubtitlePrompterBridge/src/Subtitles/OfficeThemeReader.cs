using System.Globalization;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Xml;

namespace Subtitles;

// Cell colours of Word tables (shading, highlight, run colour) and of Excel cells (styles.xml fills and fonts), as "#RRGGBB".
internal static class OfficeThemeReader
{
    private static readonly string[] SchemeOrder = ["lt1", "dk1", "lt2", "dk2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink"];
    private static readonly Dictionary<string, string> HighlightColors = new(StringComparer.OrdinalIgnoreCase)
    {
        ["black"] = "000000", ["blue"] = "0000FF", ["cyan"] = "00FFFF", ["green"] = "00FF00", ["magenta"] = "FF00FF", ["red"] = "FF0000", ["yellow"] = "FFFF00", ["white"] = "FFFFFF",
        ["darkBlue"] = "000080", ["darkCyan"] = "008080", ["darkGreen"] = "008000", ["darkMagenta"] = "800080", ["darkRed"] = "800000", ["darkYellow"] = "808000", ["darkGray"] = "808080", ["lightGray"] = "C0C0C0"
    };

    internal static string GetRowColor(List<string> row, int column)
    {
        if (row is not ColorPalette palette) return "";
        if (column >= 0 && column < palette.Colors.Count && palette.Colors[column].Length > 0) return palette.Colors[column];
        return palette.Colors.FirstOrDefault(color => color.Length > 0) ?? "";
    }

    internal static string NormalizeHexColor(string value)
    {
        string hex = (value ?? "").Trim().TrimStart('#');
        if (hex.Length == 8) hex = hex.Substring(2);
        if (hex.Length == 3) hex = string.Concat(hex.Select(ch => new string(ch, 2)));
        return Regex.IsMatch(hex, "^[0-9A-Fa-f]{6}$") ? "#" + hex.ToUpperInvariant() : "";
    }

    // The theme's colour scheme by name (dk1, lt1, accent1, …) and by the names Word uses for them (text1, background1, …).
    internal static Dictionary<string, string> ReadNamedColors(ZipArchive archive, string path)
    {
        var colors = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var entry = archive.GetEntry(path);
        if (entry == null) return colors;
        var document = new XmlDocument { XmlResolver = null };
        using (var stream = entry.Open()) document.Load(stream);
        var scheme = document.GetElementsByTagName("a:clrScheme").Cast<XmlElement>().FirstOrDefault();
        foreach (var color in scheme?.ChildNodes.OfType<XmlElement>() ?? [])
        {
            var value = color.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            colors[color.LocalName] = NormalizeHexColor(value?.GetAttribute("lastClr") is { Length: > 0 } last ? last : value?.GetAttribute("val"));
        }
        foreach (var (alias, name) in new[] { ("text1", "dk1"), ("background1", "lt1"), ("text2", "dk2"), ("background2", "lt2"), ("dark1", "dk1"), ("light1", "lt1"), ("dark2", "dk2"), ("light2", "lt2"), ("hyperlink", "hlink"), ("followedHyperlink", "folHlink") })
            if (colors.TryGetValue(name, out string value)) colors[alias] = value;
        return colors;
    }

    internal static string ResolveSchemeColor(XmlNode cell, Dictionary<string, string> colors) =>
        FirstColor(cell, "w:tcPr", "w:shd", "w:fill", "w:themeFill", colors);

    internal static string ResolveHighlightColor(XmlNode cell, Dictionary<string, string> colors)
    {
        foreach (XmlElement highlight in ((XmlElement)cell).GetElementsByTagName("w:highlight"))
            if (HighlightColors.TryGetValue(highlight.GetAttribute("w:val"), out string hex)) return "#" + hex;
        return FirstColor(cell, "w:rPr", "w:shd", "w:fill", "w:themeFill", colors);
    }

    internal static string ResolveFirstTextColor(XmlNode cell, Dictionary<string, string> colors) =>
        FirstColor(cell, "w:rPr", "w:color", "w:val", "w:themeColor", colors);

    private static string FirstColor(XmlNode cell, string parent, string tag, string valueName, string themeName, Dictionary<string, string> colors)
    {
        foreach (XmlElement element in ((XmlElement)cell).GetElementsByTagName(tag))
        {
            if (element.ParentNode?.Name != parent) continue;
            string color = colors.TryGetValue(element.GetAttribute(themeName), out string theme) ? theme : NormalizeHexColor(element.GetAttribute(valueName));
            if (color.Length > 0) return color;
        }
        return "";
    }

    // One colour per cellXfs entry (the cell's "s" attribute): the solid fill.
    internal static List<string> ReadFillColors(ZipArchive archive) => ReadStyleColors(archive, "fills", "fillId", fill =>
        fill.GetElementsByTagName("patternFill").Cast<XmlElement>().FirstOrDefault(pattern => pattern.GetAttribute("patternType") == "solid")?.GetElementsByTagName("fgColor").Cast<XmlElement>().FirstOrDefault());

    // One colour per cellXfs entry: the font colour, except for the workbook's default font.
    internal static List<string> ReadFontColors(ZipArchive archive) => ReadStyleColors(archive, "fonts", "fontId", font =>
        font.GetElementsByTagName("color").Cast<XmlElement>().FirstOrDefault(), true);

    private static List<string> ReadStyleColors(ZipArchive archive, string listName, string idName, Func<XmlElement, XmlElement> pick, bool skipDefault = false)
    {
        var result = new List<string>();
        var entry = archive.GetEntry("xl/styles.xml");
        if (entry == null) return result;
        var document = new XmlDocument { XmlResolver = null };
        using (var stream = entry.Open()) document.Load(stream);
        var theme = ReadNamedColors(archive, "xl/theme/theme1.xml");
        var list = document.GetElementsByTagName(listName).Cast<XmlElement>().FirstOrDefault();
        var items = list?.ChildNodes.OfType<XmlElement>().Select(item => ToHex(pick(item), theme)).ToList() ?? [];
        var formats = document.GetElementsByTagName("cellXfs").Cast<XmlElement>().FirstOrDefault();
        foreach (var format in formats?.ChildNodes.OfType<XmlElement>() ?? [])
        {
            int.TryParse(format.GetAttribute(idName), out int id);
            result.Add(id >= 0 && id < items.Count && !(skipDefault && id == 0) ? items[id] : "");
        }
        return result;
    }

    private static string ToHex(XmlElement color, Dictionary<string, string> theme)
    {
        if (color == null) return "";
        string hex = NormalizeHexColor(color.GetAttribute("rgb"));
        if (hex.Length == 0 && int.TryParse(color.GetAttribute("theme"), out int index) && index >= 0 && index < SchemeOrder.Length && theme.TryGetValue(SchemeOrder[index], out string named)) hex = named;
        if (hex.Length == 0 || !double.TryParse(color.GetAttribute("tint"), NumberStyles.Float, CultureInfo.InvariantCulture, out double tint) || tint == 0) return hex;
        return "#" + string.Concat(Enumerable.Range(0, 3).Select(part =>
        {
            int channel = int.Parse(hex.Substring(1 + part * 2, 2), NumberStyles.HexNumber);
            return ((int)Math.Round(tint < 0 ? channel * (1 + tint) : channel + (255 - channel) * tint)).ToString("X2");
        }));
    }
}
