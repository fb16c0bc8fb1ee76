using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SubtitlePrompter.Installation;

namespace Installer;

internal static class Program
{
    private static async Task<int> Main(string[] args)
    {
        string executable;
        string resourcePath;
        try {
            string selected = args.FirstOrDefault(arg => !File.Exists(arg));
            executable = args.FirstOrDefault(File.Exists) ?? ReaperInstallPaths.FindExecutable();
            resourcePath = ReaperInstallPaths.ResourcePath(executable, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), selected);
            if (selected != null && File.Exists(Path.Combine(resourcePath, StringTables.StringTable.TextResource27()))) {
                executable = Path.Combine(resourcePath, StringTables.StringTable.TextResource27());
            }
            if (selected != null && !File.Exists(executable)) {
                throw new FileNotFoundException(StringTables.StringTable.TextResource18(), executable);
            }
        } catch (Exception e) {
            Console.Error.WriteLine(e.Message);
            return 1;
        }

        Console.WriteLine("REAPER resource path: " + resourcePath);
        Console.WriteLine("REAPER is x64: " + ReaperInstallPaths.IsX64(executable));
        int exitCode = 0;
        string package = Path.Combine(Path.GetTempPath(), Path.GetFileName(StringTables.StringTable.TextResource137()));
        try {
            await PackageDownloader.DownloadAsync(package, percent => Console.WriteLine("Downloading: " + percent + "%"));
            Console.WriteLine("Package downloaded and verified: " + package);
        } catch (Exception e) {
            Console.Error.WriteLine("Download failed: " + e.Message);
            exitCode = 1;
        }

        try {
            CacheCleaner.Clean(Path.GetTempPath(), Console.WriteLine);
            Console.WriteLine("Panel caches cleaned.");
        } catch (Exception e) {
            Console.Error.WriteLine(e.Message);
            exitCode = 1;
        }

        return exitCode;
    }
}
