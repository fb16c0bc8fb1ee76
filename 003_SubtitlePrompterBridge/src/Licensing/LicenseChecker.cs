using System.Diagnostics;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using App.Text;

namespace Licensing;

internal sealed class LicenseChecker
{
    string cachedJson;

    internal static string TryRunProcess(string path, string arguments = null, string input = null)
    {
        try
        {
            using var process = Process.Start(new ProcessStartInfo(path, arguments ?? StringTable.GetString71())
            {
                UseShellExecute = false, CreateNoWindow = true, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8
            });
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output.Trim();
        }
        catch (Exception error)
        {
            return JsonSerializer.Serialize(new ResultInfo<bool, string>(false, error.Message));
        }
    }

    internal string FetchAndCache(string path, bool refresh) => cachedJson = TryRunProcess(path, refresh ? StringTable.GetString84() : StringTable.GetString77());

    internal string ReadCachedJson(string path) => cachedJson ?? FetchAndCache(path, false);

    internal string ActivateLicense(string path, string key)
    {
        cachedJson = null;
        return TryRunProcess(path, StringTable.GetString83(), key);
    }

    internal static string ClassifyLicense(string json)
    {
        try
        {
            using var document = JsonDocument.Parse(json);
            return document.RootElement.GetProperty(StringTable.GetString74()).GetString() ?? StringTable.GetString200();
        }
        catch { return StringTable.GetString200(); }
    }

    internal static string ApplyLicenseState(string state, string json)
    {
        try
        {
            var node = JsonNode.Parse(state);
            node[StringTable.GetString74()] = ClassifyLicense(json);
            return node.ToJsonString();
        }
        catch { return state; }
    }

    internal static bool ShouldSkipFile(string kind, string path) =>
        kind != StringTable.GetString211() && kind != StringTable.GetString210() && Uri.TryCreate(path, UriKind.Absolute, out var uri) &&
        (uri.Scheme == StringTable.GetString70() || uri.Scheme == StringTable.GetString359());
}
