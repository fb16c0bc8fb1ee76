using App.Text;

namespace Subtitles
{
    internal static class BaseBridgeLogic
    {
        // Every header name DetectColumns knows, with the first name of its list.
        internal static readonly Dictionary<string, string> GenericColumnAliases = new[]
        {
            new[] { StringTable.GetString316(), StringTable.Gb(), StringTable.GC(), StringTable.Gc(), StringTable.GD(), StringTable.Gd(), StringTable.GE(), StringTable.Ge(), StringTable.GF(), StringTable.Gf(), StringTable.GG(), StringTable.Gg(), StringTable.GH(), StringTable.Gh() },
            new[] { StringTable.dO(), StringTable.GI(), StringTable.Gi() },
            new[] { StringTable.GetString224(), StringTable.GJ(), StringTable.Gj(), StringTable.GK(), StringTable.Gk(), StringTable.GL(), StringTable.Gl() },
            new[] { StringTable.GetString226(), StringTable.fW(), StringTable.GM(), StringTable.GetString92(), StringTable.Gm(), StringTable.GN(), StringTable.Gn(), StringTable.GO(), StringTable.Go(), StringTable.dv() }
        }.SelectMany(names => names.Select(name => (name, first: names[0]))).GroupBy(pair => ActorHostContext.NormalizeWhitespace(pair.name), StringComparer.OrdinalIgnoreCase)
            .ToDictionary(group => group.Key, group => group.First().first, StringComparer.OrdinalIgnoreCase);
    }
}
