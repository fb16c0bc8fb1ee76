using System.Diagnostics;
using System.Text;
using System.Text.Json;
using SubtitlePrompter.Licensing;

namespace Core.Tests;

public class LicenseTests : IDisposable
{
    private readonly string root = Directory.CreateTempSubdirectory("license-tests").FullName;

    public void Dispose() => Directory.Delete(root, true);

    private string DataDir => Path.Combine(root, "FruitFake", "SubtitlePrompter");

    private static string Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    // The helper as the Bridge runs it: its apphost, a command, the key on stdin, the answer on stdout.
    private JsonElement Helper(string command, string input = "", string server = "http://127.0.0.1:9")
    {
        var info = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "SubtitlePrompterLicense"), command)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true,
        };
        info.Environment["XDG_DATA_HOME"] = root;
        info.Environment["SUBTITLE_PROMPTER_LICENSE_SERVER"] = server;
        using var process = Process.Start(info);
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return JsonDocument.Parse(output).RootElement.Clone();
    }

    [Fact]
    public void StatusOnANewDataFolderStartsTheTrial()
    {
        var status = Helper("--status");

        Assert.Equal("trial", status.GetProperty("mode").GetString());
        Assert.Equal("pro_trial", status.GetProperty("edition").GetString());
        Assert.Equal(14, status.GetProperty("days_remaining").GetInt32());
        Assert.Equal(DataDir, status.GetProperty("data_dir").GetString());
        Assert.True(File.Exists(LicenseCore.TrialStatePath(DataDir)));
    }

    [Fact]
    public void AfterTheTrialTheFreeEditionIsActive()
    {
        LicenseCore.EvaluateTrialState(DataDir, true, DateTimeOffset.UtcNow.AddDays(-15));
        File.WriteAllText(LicenseCore.OnlineStatePath(DataDir), LicenseCore.SealLocalState(new Dictionary<string, object>
        {
            ["expires_at"] = DateTimeOffset.UtcNow.AddDays(-1).ToString("O"), ["key"] = "SP-EXPIRED",
        }));

        var status = Helper("--status");

        Assert.Equal("free", status.GetProperty("edition").GetString());
        Assert.False(status.GetProperty("trial").GetBoolean());
        Assert.False(status.GetProperty("licensed").GetBoolean());
    }

    [Fact]
    public void ActivationRefusedByTheServerAnswersWithItsMessage()
    {
        string stub = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(stub, "stubs", "license-server", "license_server.py"))) stub = Path.GetDirectoryName(stub);
        using var server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(stub, "stubs", "license-server", "license_server.py")}\" --port 0")
        {
            RedirectStandardOutput = true,
        });
        try
        {
            string url = server.StandardOutput.ReadLine();

            var refused = Helper("--activate-stdin", "SP-MADE-UP-KEY", url);
            Assert.False(refused.GetProperty("ok").GetBoolean());
            Assert.Equal("License key was not found.", refused.GetProperty("message").GetString());
            Assert.Equal("free", refused.GetProperty("edition").GetString());
            Assert.Equal("License key is required.", Helper("--activate-stdin", " \n", url).GetProperty("message").GetString());
            Assert.False(File.Exists(LicenseCore.OnlineStatePath(DataDir)));
        }
        finally { server.Kill(); }
    }

    [Fact]
    public void ValidateLicenseTextRefusesWhatTheProductDidNotSign()
    {
        string machine = LicenseCore.MachineCode();
        string Token(string forMachine, string expires, string signature) => "L4." + Url(Encoding.UTF8.GetBytes(LicenseCore.Canonicalize(
            LicenseCore.BuildPayload(forMachine, "customer", "pro", "", expires, 1, 0, 0)))) + "." + signature;
        string signature = Url(new byte[384]);

        Assert.Equal("License token is malformed.", LicenseCore.ValidateLicenseText(Token(machine, "", ""), machine).Message);
        var result = LicenseCore.ValidateLicenseText(Token(machine, "", signature), machine);
        Assert.False(result.Licensed);
        Assert.Equal("License signature is invalid.", result.Message);
    }

    [Fact]
    public void TrialLastsFourteenDaysAndDoesNotRestart()
    {
        var start = DateTimeOffset.UtcNow.AddDays(-13).AddHours(-1);

        Assert.Equal("trial_available", LicenseCore.EvaluateTrialState(DataDir, false, start).Mode);
        Assert.Equal(14, LicenseCore.EvaluateTrialState(DataDir, true, start).DaysRemaining);
        Assert.Equal(1, LicenseCore.EvaluateTrialState(DataDir, true, DateTimeOffset.UtcNow).DaysRemaining);
        Assert.Equal("free", LicenseCore.EvaluateTrialState(DataDir, true, start.AddDays(14)).Mode);
    }

    [Fact]
    public void UnsealLocalStateRefusesAChangedSeal()
    {
        string[] parts = LicenseCore.SealLocalState(new Dictionary<string, object> { ["key"] = "SP-KEY" }).Trim().Split('.');
        string Changed(int part) => string.Join(".", parts.Select((text, i) => i == part ? (text[0] == 'A' ? "B" : "A") + text[1..] : text));

        Assert.Equal("SP-KEY", LicenseCore.StateString(LicenseCore.UnsealLocalState(string.Join(".", parts)), "key"));
        Assert.Throws<InvalidOperationException>(() => LicenseCore.UnsealLocalState(Changed(1)));
    }
}
