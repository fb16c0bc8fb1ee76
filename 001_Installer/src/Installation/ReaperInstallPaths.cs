/*
 * Locates an executable and its resource folder, and tells whether an executable is a 64-bit PE
 * image. ResourcePath picks the folder in a fixed priority: an explicit selection, then the
 * executable's own folder when the TextResource16 file sits beside it, then a folder under the
 * roaming path. FindExecutable tries running processes, then registry entries, then the program
 * files folders, and returns the first existing file. IsX64 reads only the file headers and
 * reports every failure as false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection.PortableExecutable;
using Microsoft.Win32;

namespace SubtitlePrompter.Installation;

public static class ReaperInstallPaths
{
    public static string ResourcePath(string executable, string roaming, string selected = null)
    {
        string roamingPath;
        // A selection wins outright and must contain the TextResource16 file; the executable is
        // not consulted in that case.
        if (!string.IsNullOrWhiteSpace(selected)) {
            string path = Path.GetFullPath(selected);
            // TrimEnd drops a trailing separator so GetFileName yields the last folder name rather
            // than an empty string; on a match, the path is replaced by its GetDirectoryName.
            if (Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar)).Equals(StringTables.StringTable.TextResource15(), StringComparison.OrdinalIgnoreCase)) {
                path = Path.GetDirectoryName(path);
            }

            if (!File.Exists(Path.Combine(path, StringTables.StringTable.TextResource16()))) {
                throw new InvalidOperationException(StringTables.StringTable.TextResource17());
            }

            return path;
        }

        if (!string.IsNullOrWhiteSpace(executable)) {
            if (!File.Exists(executable)) {
                throw new FileNotFoundException(StringTables.StringTable.TextResource18(), executable);
            }

            string directory = Path.GetDirectoryName(Path.GetFullPath(executable));
            if (File.Exists(Path.Combine(directory, StringTables.StringTable.TextResource16()))) {
                return directory;
            }
        }

        roamingPath = Path.Combine(roaming, StringTables.StringTable.TextResource19());
        // Once an executable was supplied, the roaming folder is returned without checking for the
        // required file. Only when no executable was given must that file exist there; otherwise
        // the method throws.
        if (!string.IsNullOrWhiteSpace(executable) || File.Exists(Path.Combine(roamingPath, StringTables.StringTable.TextResource16()))) {
            return roamingPath;
        }

        throw new InvalidOperationException(StringTables.StringTable.TextResource20());
    }

    public static bool IsX64(string executable)
    {
        try {
            using (FileStream stream = File.OpenRead(executable)) {
                using (BinaryReader reader = new BinaryReader(stream)) {
                    if (reader.ReadUInt16() != 0x5A4D) {
                        return false;
                    }

                    stream.Position = 60L;
                    int peOffset = reader.ReadInt32();
                    // The offset must lie past the 64-byte DOS header and leave room for the
                    // 4-byte signature plus the 2-byte machine field. For a 100-byte file, an
                    // offset of 96 exceeds 94 and gives false.
                    if (peOffset < 64 || peOffset > stream.Length - 6L) {
                        return false;
                    }

                    stream.Position = peOffset;
                    // 0x4550 is the PE signature read as a little-endian 32-bit value, and the
                    // machine field follows it directly.
                    return reader.ReadUInt32() == 0x4550u && (Machine)reader.ReadUInt16() == Machine.Amd64;
                }
            }
        } catch {
            // A missing, locked or truncated file throws inside the try and is reported as not
            // x64.
            return false;
        }
    }

    public static string FindExecutable()
    {
        foreach (Process process in Process.GetProcessesByName(StringTables.StringTable.TextResource21())) {
            using (process) {
                try {
                    // MainModule can throw for processes the caller may not inspect; those are
                    // skipped and the next process is tried, and each Process is disposed either
                    // way.
                    string path = process.MainModule.FileName;
                    if (File.Exists(path)) {
                        return path;
                    }
                } catch {
                }
            }
        }

        RegistryHive[] hives = new RegistryHive[2] {
            RegistryHive.CurrentUser,
            RegistryHive.LocalMachine
        };

        // The current user hive is tried before the local machine hive, and within each the 64-bit
        // view before the 32-bit one; the first existing file ends the search.
        foreach (RegistryHive hive in hives) {
            RegistryView[] views = new RegistryView[2] {
                RegistryView.Registry64,
                RegistryView.Registry32
            };

            foreach (RegistryView view in views) {
                // An exception anywhere in this view, including the uninstall scan, abandons only
                // the rest of this view and moves on to the next.
                try {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view)) {
                        using (RegistryKey appPathKey = baseKey.OpenSubKey(StringTables.StringTable.TextResource22())) {
                            string registered;
                            if (appPathKey != null) {
                                registered = appPathKey.GetValue(null) as string ?? StringTables.StringTable.TextResource23();
                            } else {
                                registered = StringTables.StringTable.TextResource23();
                            }

                            string path = registered.Trim('"');
                            if (File.Exists(path)) {
                                return path;
                            }
                        }

                        using (RegistryKey uninstallKey = baseKey.OpenSubKey(StringTables.StringTable.TextResource24())) {
                            if (uninstallKey != null) {
                                foreach (string name in uninstallKey.GetSubKeyNames()) {
                                    using RegistryKey entryKey = uninstallKey.OpenSubKey(name);
                                    // Skips entries that cannot be opened, and entries whose
                                    // TextResource25 value does not contain the TextResource19
                                    // text, ignoring case.
                                    if (entryKey == null || (entryKey.GetValue(StringTables.StringTable.TextResource25()) as string ?? StringTables.StringTable.TextResource23()).IndexOf(StringTables.StringTable.TextResource19(), StringComparison.OrdinalIgnoreCase) < 0) {
                                        continue;
                                    }

                                    string candidate = Path.Combine(entryKey.GetValue(StringTables.StringTable.TextResource26()) as string ?? StringTables.StringTable.TextResource23(), StringTables.StringTable.TextResource27());
                                    // The rooted check keeps an absent or relative location from
                                    // being resolved against the current directory.
                                    if (Path.IsPathRooted(candidate) && File.Exists(candidate)) {
                                        return candidate;
                                    }

                                    string uninstallCommand = entryKey.GetValue(StringTables.StringTable.TextResource28()) as string ?? StringTables.StringTable.TextResource23();
                                    int extensionIndex = uninstallCommand.LastIndexOf(StringTables.StringTable.TextResource29(), StringComparison.OrdinalIgnoreCase);
                                    if (extensionIndex >= 0) {
                                        // The cut keeps four characters from the last match of the
                                        // searched text, so that text is taken to be four
                                        // characters long; quotes are then trimmed only from the
                                        // ends.
                                        candidate = uninstallCommand.Substring(0, extensionIndex + 4).Trim('"');
                                        if (File.Exists(candidate)) {
                                            return candidate;
                                        }
                                    }
                                }
                            }
                        }
                    }
                } catch {
                }
            }
        }

        string[] programFolders = new string[2] {
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
        };

        foreach (string programFolder in programFolders) {
            string[] folderNames = new string[2] { StringTables.StringTable.TextResource30(), StringTables.StringTable.TextResource19() };
            foreach (string folderName in folderNames) {
                string candidate = Path.Combine(programFolder, folderName, StringTables.StringTable.TextResource27());
                if (File.Exists(candidate)) {
                    return candidate;
                }
            }
        }

        // When no source yields an existing file, the TextResource23 value is returned instead of
        // throwing.
        return StringTables.StringTable.TextResource23();
    }
}
