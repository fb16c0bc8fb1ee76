using System.Text.Json;
using App.Text;
using Licensing;

namespace Bridge.Tests;

public class LicenseCheckerTests
{
    [Fact]
    public void ClassifyLicenseGivesTheHelpersEditionOrFree()
    {
        Assert.Equal("pro_trial", LicenseChecker.ClassifyLicense("{\"ok\":true,\"mode\":\"trial\",\"edition\":\"pro_trial\"}"));
        Assert.Equal("free", LicenseChecker.ClassifyLicense("{\"ok\":false,\"error\":\"License helper failed.\"}"));
        Assert.Equal("free", LicenseChecker.ClassifyLicense(""));
        Assert.Equal("free", LicenseChecker.ClassifyLicense(LicenseChecker.TryRunProcess(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "SubtitlePrompterLicense"))));
    }

    [Fact]
    public void ApplyLicenseStateAddsTheClassToTheHostState()
    {
        using var state = JsonDocument.Parse(LicenseChecker.ApplyLicenseState("{\"source\":\"reaper\",\"playing\":true}", "{\"edition\":\"pro\"}"));

        Assert.Equal("pro", state.RootElement.GetProperty("edition").GetString());
        Assert.True(state.RootElement.GetProperty("playing").GetBoolean());
        Assert.Equal("not json", LicenseChecker.ApplyLicenseState("not json", "{\"edition\":\"pro\"}"));
    }

    [Fact]
    public void OnlySourcesReadFromTheWebNeedTheLicence()
    {
        Assert.True(LicenseChecker.ShouldSkipFile("google", "https://docs.google.com/spreadsheets/d/e/2PACX-1/pubhtml"));
        Assert.True(LicenseChecker.ShouldSkipFile("table", "http://example.org/cues.csv"));
        Assert.False(LicenseChecker.ShouldSkipFile("file", Path.Combine(Path.GetTempPath(), "episode.srt")));
        Assert.False(LicenseChecker.ShouldSkipFile(StringTable.GetString210(), "https://docs.google.com/spreadsheets/d/e/2PACX-1/pubhtml"));
    }
}
