using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Installer;
using SubtitlePrompter.Installation;

namespace Core.Tests;

public class InstallerTests : IDisposable
{
    private readonly string root = Directory.CreateTempSubdirectory("installer-tests").FullName;

    public void Dispose() => Directory.Delete(root, true);

    private string Make(string relative, byte[] content = null)
    {
        string path = Path.Combine(root, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, content ?? []);
        return path;
    }

    private static byte[] PeHeader(ushort machine)
    {
        byte[] header = new byte[70];
        "MZ"u8.CopyTo(header);
        BitConverter.GetBytes(64).CopyTo(header, 60);
        "PE\0\0"u8.CopyTo(header.AsSpan(64));
        BitConverter.GetBytes(machine).CopyTo(header, 68);
        return header;
    }

    [Fact]
    public void ResourcePathIsTheFolderWithReaperIni()
    {
        string executable = Make("REAPER/reaper.exe");
        Make("REAPER/reaper.ini");
        string folder = Path.GetDirectoryName(executable);
        string roaming = Path.Combine(root, "roaming");

        Assert.Equal(folder, ReaperInstallPaths.ResourcePath(executable, roaming));
        Assert.Equal(folder, ReaperInstallPaths.ResourcePath(null, roaming, Path.Combine(folder, "Scripts")));
        Assert.Throws<InvalidOperationException>(() => ReaperInstallPaths.ResourcePath(null, roaming, roaming));
        Assert.Throws<InvalidOperationException>(() => ReaperInstallPaths.ResourcePath("", roaming));
        Assert.Throws<FileNotFoundException>(() => ReaperInstallPaths.ResourcePath(Path.Combine(root, "missing.exe"), roaming));
    }

    [Fact]
    public void IsX64ReadsThePeMachine()
    {
        Assert.True(ReaperInstallPaths.IsX64(Make("x64.exe", PeHeader(0x8664))));
        Assert.False(ReaperInstallPaths.IsX64(Make("x86.exe", PeHeader(0x14C))));
        Assert.False(ReaperInstallPaths.IsX64(Make("text.exe", "not a PE file at all, only text"u8.ToArray())));
    }

    [Fact]
    public void VerifyChecksumRefusesAFileThatIsNotThePackage()
    {
        string file = Make("package.zip", "not the package"u8.ToArray());

        Assert.Throws<InvalidDataException>(() => PackageDownloader.VerifyChecksum(file));
        PackageDownloader.VerifyChecksum(file, Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(File.ReadAllBytes(file))).ToLowerInvariant());
    }

    // The installer's start as a user runs it, on a REAPER folder; its package host is stubs/package-host serving a file that
    // is not the package, and its temp folder holds the Audition panels' caches.
    [Fact]
    public void StartFindsReaperChecksX64DownloadsAndCleansOnlyThePanelCaches()
    {
        string folder = Path.GetDirectoryName(Make("REAPER/reaper.ini"));
        Make("REAPER/reaper.exe", PeHeader(0x8664));
        Make("noexe/reaper.ini");
        string profile = "tmp/cep_cache/AUDT_24.0_com.fruitfake.subtitleprompter/";
        Make(profile + "Cache/data_0");
        Make(profile + "Code Cache/js/index");
        Make(profile + "Local Storage/leveldb");
        Make("tmp/cep_cache/PPRO_24.0_com.other.panel/Cache/data_0");
        string stubs = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(stubs, "stubs"))) stubs = Path.GetDirectoryName(stubs);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var host = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(stubs, "stubs", "package-host", "package_host.py")}\" \"{Make("served.zip", "not the package"u8.ToArray())}\" --port {port} --certs \"{Path.Combine(root, "certs")}\"")
        {
            RedirectStandardOutput = true,
        });
        try
        {
            host.StandardOutput.ReadLine();
            (string Output, string Error) Start(string argument)
            {
                var info = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "SubtitlePrompterInstaller"), argument) { RedirectStandardOutput = true, RedirectStandardError = true };
                info.Environment["TMPDIR"] = Path.Combine(root, "tmp");
                info.Environment["HTTPS_PROXY"] = "http://127.0.0.1:" + port;
                info.Environment["SSL_CERT_FILE"] = Path.Combine(root, "certs", "ca.pem");
                using var installer = Process.Start(info);
                var error = installer.StandardError.ReadToEndAsync();
                string output = installer.StandardOutput.ReadToEnd();
                installer.WaitForExit();
                return (output, error.Result);
            }

            var (output, error) = Start(folder);
            Assert.Contains("REAPER resource path: " + folder + "\nREAPER is x64: True\n", output);
            Assert.Contains("Download failed: The downloaded package is damaged: checksum mismatch.", error);
            Assert.Contains("Panel caches cleaned.", output);
            Assert.False(Directory.Exists(Path.Combine(root, profile, "Cache")));
            Assert.False(Directory.Exists(Path.Combine(root, profile, "Code Cache")));
            Assert.True(File.Exists(Path.Combine(root, profile, "Local Storage/leveldb")));
            Assert.True(File.Exists(Path.Combine(root, "tmp/cep_cache/PPRO_24.0_com.other.panel/Cache/data_0")));

            Assert.Equal("REAPER executable was not found.\n", Start(Path.Combine(root, "noexe")).Error);
        }
        finally { host.Kill(); }
    }

    [Fact]
    public void CacheCleanerRefusesAReparsePoint()
    {
        string outside = Make("outside/keep.txt");
        string cache = Path.GetDirectoryName(Make("cep_cache/AUDT_24.0_com.fruitfake.subtitleprompter/Cache/data_0"));
        File.CreateSymbolicLink(Path.Combine(cache, "link"), outside);

        Assert.Throws<IOException>(() => CacheCleaner.Clean(root));
        Assert.True(File.Exists(Path.Combine(cache, "data_0")));
        Assert.True(File.Exists(outside));
    }
}
