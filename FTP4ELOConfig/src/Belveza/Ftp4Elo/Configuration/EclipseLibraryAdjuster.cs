/*
 * Rewrites the JDT core preference file of an Eclipse workspace so that each user library's
 * archives point at jars found under a given folder. AdjustLibraries reads the file line by line
 * as Java properties and passes through every line that is not a user-library entry. For each
 * library entry it unescapes the value, parses it as XML, repoints or checks each archive path,
 * and escapes the result back into one line. What it finds per library goes into AllLibraries,
 * which each call clears first, and the whole file is written back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Points an Eclipse workspace's user libraries (the org.eclipse.jdt.core.userLibrary.* entries of its JDT core
    /// preferences) at the jars of the same names in a folder.
    /// </summary>
    public class EclipseLibraryAdjuster
    {
        private const string LibraryKey = "org.eclipse.jdt.core.userLibrary.";

        /// <summary>
        /// Filled by AdjustLibraries and keyed by library name; a later entry with the same name
        /// replaces an earlier one.
        /// </summary>
        public Dictionary<string, UserLibrary> AllLibraries { get; } = new Dictionary<string, UserLibrary>();

        public static bool IsEclipseWorkspace(string folder)
        {
            return Directory.Exists(Path.Combine(folder, ".metadata"));
        }

        /// <summary>
        /// The eclipse program in an "eclipse" folder at the root of a drive, null where there is none.
        /// </summary>
        public static string GetEclipseIDEPath()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                foreach (string name in new[] { "eclipse.exe", "eclipse" })
                {
                    string path = Path.Combine(drive.RootDirectory.FullName, "eclipse", name);
                    if (File.Exists(path))
                        return path;
                }
            }
            return null;
        }

        /// <summary>
        /// Repoints each archive of each user library at the jar of its name in libPath; a library none of whose
        /// jars exists any more is taken out where removeMissing asks for it.
        /// </summary>
        public void AdjustLibraries(string workspace, string libPath, bool removeMissing)
        {
            AllLibraries.Clear();
            string prefsFile = Path.Combine(workspace, ".metadata", ".plugins", "org.eclipse.core.runtime", ".settings", "org.eclipse.jdt.core.prefs");
            // A workspace without this preference file is left untouched, with AllLibraries empty.
            if (!File.Exists(prefsFile))
                return;

            // Takes all jars under libPath, subfolders included. A missing libPath gives none, so
            // every archive keeps its old path.
            string[] jars = Directory.Exists(libPath) ? Directory.GetFiles(libPath, "*.jar", SearchOption.AllDirectories) : new string[0];
            // Joins the .classpath files of the workspace's direct subfolders into one string,
            // which is used only for a text search for library references.
            string classpaths = string.Concat(Directory.GetDirectories(workspace).Select(d => Path.Combine(d, ".classpath")).Where(File.Exists).Select(File.ReadAllText));
            List<string> lines = new List<string>();

            foreach (string line in File.ReadAllLines(prefsFile))
            {
                // Finds the first unescaped '=' or ':' between key and value. A backslash skips
                // the next character, so an escaped \= stays in the key. A trailing backslash can
                // push split one past the end, hence the Math.Min.
                int split = 0;
                while (split < line.Length && line[split] != '=' && line[split] != ':')
                    split += line[split] == '\\' ? 2 : 1;
                string key = unescape(line.Substring(0, Math.Min(split, line.Length)));
                // Lines whose key is not a user-library key, such as comments, and library lines
                // without a separator are written back unchanged.
                if (!key.StartsWith(LibraryKey) || split >= line.Length)
                {
                    lines.Add(line);
                    continue;
                }

                UserLibrary library = new UserLibrary { LibName = key.Substring(LibraryKey.Length) };
                // A library counts as referenced when some .classpath text holds
                // org.eclipse.jdt.USER_LIBRARY/ followed by its name and a double quote, so MyLib
                // does not match a reference to MyLib2.
                library.HasReferences = classpaths.Contains("org.eclipse.jdt.USER_LIBRARY/" + library.LibName + "\"");
                AllLibraries[library.LibName] = library;

                XDocument document = XDocument.Parse(unescape(line.Substring(split + 1)));
                bool anyFound = false;
                foreach (XElement archive in document.Root.Elements("archive"))
                {
                    string path = (string)archive.Attribute("path") ?? "";
                    // The file name is whatever follows the last slash or backslash; with neither
                    // present, LastIndexOfAny gives -1 and the whole path is used.
                    string fileName = path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
                    // Compared without case; when several subfolders hold a jar of that name, the
                    // first one GetFiles returned is used.
                    string jar = jars.FirstOrDefault(j => string.Equals(Path.GetFileName(j), fileName, StringComparison.OrdinalIgnoreCase));
                    if (jar != null)
                        archive.SetAttributeValue("path", jar.Replace('\\', '/'));
                    else if (!File.Exists(path))
                        library.HasMissingFiles = true;
                    // Turns true once any archive has a matching jar or an existing file. A
                    // library with no archive elements keeps it false, so removeMissing removes
                    // it.
                    anyFound |= jar != null || File.Exists(path);
                }

                // A removed library stays in AllLibraries with Removed set, but its line is not
                // written back.
                library.Removed = removeMissing && !anyFound;
                if (!library.Removed)
                    lines.Add(escape(key, true) + "=" + escape(document.Declaration + "\n" + document.Root + "\n", false));
            }

            // The file is rewritten even when nothing changed, using the platform's line ending.
            File.WriteAllLines(prefsFile, lines);
        }

        // Java properties escapes, as Eclipse's preference files use them.
        private static string unescape(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int index = 0; index < text.Length; index++)
            {
                char c = text[index];
                if (c == '\\' && index + 1 < text.Length)
                {
                    c = text[++index];
                    if (c == 'u')
                    {
                        c = (char)Convert.ToInt32(text.Substring(index + 1, 4), 16);
                        index += 4;
                    }
                    else
                    {
                        c = c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c == 'f' ? '\f' : c;
                    }
                }
                result.Append(c);
            }
            return result.ToString();
        }

        private static string escape(string text, bool key)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in text)
            {
                // Backslash, =, :, # and ! are always escaped. A space is escaped everywhere in a
                // key, but in a value only as the first character, because a properties reader
                // skips leading whitespace before a value.
                if ("\\=:#!".IndexOf(c) >= 0 || c == ' ' && (key || result.Length == 0))
                    result.Append('\\').Append(c);
                else if (c == '\n' || c == '\r' || c == '\t')
                    result.Append(c == '\n' ? "\\n" : c == '\r' ? "\\r" : "\\t");
                else if (c < 0x20 || c > 0x7e)
                    result.Append("\\u").Append(((int)c).ToString("X4"));
                else
                    result.Append(c);
            }
            return result.ToString();
        }

        /// <summary>
        /// A user library of the workspace.
        /// </summary>
        public class UserLibrary
        {
            public string LibName { get; set; }

            /// <summary>
            /// True when removeMissing was set and none of the library's archives was found; its
            /// line is then left out of the file.
            /// </summary>
            public bool Removed { get; set; }

            /// <summary>
            /// True when at least one archive had no matching jar and its old path did not exist.
            /// </summary>
            public bool HasMissingFiles { get; set; }

            /// <summary>
            /// True when the .classpath of some direct subfolder of the workspace names this
            /// library.
            /// </summary>
            public bool HasReferences { get; set; }
        }
    }
}
