/*
 * Deletes a fixed set of cache directories from each matching profile folder under a user-data
 * directory beneath the given root. It stops with an IOException if anything on or inside those
 * paths is a reparse point. ClearCaches resolves the user-data path and checks it and each of its
 * ancestors. It then keeps only profile folders whose names match the regex. For each cache name,
 * it confirms the resolved path stays inside the profile and scans the whole subtree before
 * deleting it recursively.
 */
using System.Text.RegularExpressions;
using App.Text;

namespace Licensing;

internal static class CacheCleaner
{
    /// <summary>
    /// Only the folder's own name is tested, case-insensitively and with invariant culture, not its
    /// full path.
    /// </summary>
    static readonly Regex Profile = new(StringTable.GetString62(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    static readonly string[] CacheNames =
    {
        StringTable.GetString63(), StringTable.GetString64(), StringTable.GetString65(), StringTable.GetString66(),
        StringTable.GetString67(), StringTable.GetString68(), StringTable.GetString69()
    };

    internal static void ClearCaches(string root, Action<string>? log = null)
    {
        string userData = Path.GetFullPath(Path.Combine(root, StringTable.GetString57()));
        if (!Directory.Exists(userData)) return;
        EnsureNoReparsePointInPath(userData);
        foreach (var profile in Directory.GetDirectories(userData))
        {
            if (!Profile.IsMatch(Path.GetFileName(profile))) continue;
            EnsureNoReparsePointInPath(profile);
            foreach (var cacheName in CacheNames)
            {
                string cache = Path.GetFullPath(Path.Combine(profile, cacheName));
                // The appended separator stops a sibling folder whose name merely starts with the
                // profile name from passing. A cache name that resolves outside the profile, such
                // as one containing "..", throws instead of being skipped.
                if (!cache.StartsWith(profile + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                    throw new IOException(StringTable.GetString58());
                if (Directory.Exists(cache))
                {
                    EnsureNoReparsePointInPath(cache);
                    // The full subtree is checked before the recursive delete, so a link anywhere
                    // inside aborts before this cache is touched. Caches deleted earlier in the
                    // loop stay deleted.
                    EnsureNoReparsePoints(cache);
                    Directory.Delete(cache, true);
                    log?.Invoke(StringTable.GetString59() + cache);
                }
            }
        }
    }

    internal static void EnsureNoReparsePointInPath(string path)
    {
        // The loop climbs one parent at a time until GetDirectoryName yields null or empty at the
        // root. Components that do not exist are passed over, not treated as errors.
        for (string? current = path; !string.IsNullOrEmpty(current); current = Path.GetDirectoryName(current))
        {
            if ((Directory.Exists(current) || File.Exists(current)) &&
                (File.GetAttributes(current) & FileAttributes.ReparsePoint) != 0)
                throw new IOException(StringTable.GetString60() + current);
        }
    }

    static void EnsureNoReparsePoints(string directory)
    {
        foreach (var entry in Directory.EnumerateFileSystemEntries(directory))
        {
            var attributes = File.GetAttributes(entry);
            if ((attributes & FileAttributes.ReparsePoint) != 0)
                throw new IOException(StringTable.GetString61() + entry);
            if ((attributes & FileAttributes.Directory) != 0)
                EnsureNoReparsePoints(entry);
        }
    }
}
