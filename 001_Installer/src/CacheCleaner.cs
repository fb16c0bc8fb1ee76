/*
 * Deletes a fixed set of named subdirectories inside each matching profile folder under a cache
 * root derived from the given directory. It refuses to work through reparse points. Before each
 * recursive delete, the target and its ancestors are checked by EnsureNoReparsePointOnPath and
 * everything inside it by EnsureNoReparsePointsBelow. Any hit throws an IOException, which stops
 * the remaining work; deletions already made are kept.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Installer;

internal static class CacheCleaner
{
    internal static void Clean(string directory, Action<string> log = null)
    {
        string cacheRoot = Path.GetFullPath(Path.Combine(directory, StringTables.StringTable.TextResource2()));
        // A missing root is not an error: nothing is deleted and nothing is logged.
        if (!Directory.Exists(cacheRoot)) {
            return;
        }

        EnsureNoReparsePointOnPath(cacheRoot);
        foreach (string profile in Directory.GetDirectories(cacheRoot)) {
            if (Profile.IsMatch(Path.GetFileName(profile))) {
                EnsureNoReparsePointOnPath(profile);
                foreach (string name in CacheNames) {
                    string target = Path.GetFullPath(Path.Combine(profile, name));
                    // Rejects any name that resolves outside the profile, for example through ..
                    // or a rooted path. Because a separator is appended, a target equal to the
                    // profile itself fails too, and so does one inside a sibling folder whose name
                    // merely starts with the profile name.
                    if (!target.StartsWith(profile + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)) {
                        throw new IOException(StringTables.StringTable.TextResource3());
                    }

                    if (Directory.Exists(target)) {
                        EnsureNoReparsePointOnPath(target);
                        EnsureNoReparsePointsBelow(target);
                        Directory.Delete(target, recursive: true);
                        log?.Invoke(StringTables.StringTable.TextResource4() + target);
                    }
                }
            }
        }
    }

    private static void EnsureNoReparsePointOnPath(string path)
    {
        // Walks upward via GetDirectoryName, which returns null at the root and so ends the loop.
        // Components that do not exist are skipped rather than reported.
        for (string current = path; !string.IsNullOrEmpty(current); current = Path.GetDirectoryName(current)) {
            if ((Directory.Exists(current) || File.Exists(current)) && (File.GetAttributes(current) & FileAttributes.ReparsePoint) != 0) {
                throw new IOException(StringTables.StringTable.TextResource5() + current);
            }
        }
    }

    private static void EnsureNoReparsePointsBelow(string directory)
    {
        foreach (string entry in Directory.EnumerateFileSystemEntries(directory)) {
            FileAttributes attributes = File.GetAttributes(entry);
            // The reparse test comes before the directory test, so a linked directory is reported
            // and never entered.
            if ((attributes & FileAttributes.ReparsePoint) != 0) {
                throw new IOException(StringTables.StringTable.TextResource6() + entry);
            }

            if ((attributes & FileAttributes.Directory) != 0) {
                EnsureNoReparsePointsBelow(entry);
            }
        }
    }

    private static readonly Regex Profile = new Regex(StringTables.StringTable.TextResource7(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    private static readonly string[] CacheNames = new string[] { StringTables.StringTable.TextResource8(), StringTables.StringTable.TextResource9(), StringTables.StringTable.TextResource10(), StringTables.StringTable.TextResource11(), StringTables.StringTable.TextResource12(), StringTables.StringTable.TextResource13(), StringTables.StringTable.TextResource14() };
}
