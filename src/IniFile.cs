using System;
using System.Collections.Generic;
using System.IO;

namespace FileClient
{
    /// <summary>
    /// Reads and writes "key=value" lines under "[Section]" headers of one settings file.
    /// Sections and keys match without regard to case; keys may hold spaces.
    /// </summary>
    public class IniFile
    {
        string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// A missing file, section or key gives "".
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            List<string> lines = ReadLines();
            int line = FindKey(lines, Section, Key);
            return line < 0 ? "" : lines[line].Substring(lines[line].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Replaces the key's value, or adds the key (and its section) when missing. Other
        /// sections and keys are kept.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = ReadLines();
            string entry = Key + "=" + Value;
            int line = FindKey(lines, Section, Key);
            if (line >= 0)
            {
                lines[line] = entry;
            }
            else
            {
                int header = lines.FindIndex(l => IsSection(l, Section));
                if (header < 0)
                {
                    lines.Add("[" + Section + "]");
                    lines.Add(entry);
                }
                else
                {
                    int end = header + 1;
                    while (end < lines.Count && !lines[end].TrimStart().StartsWith("["))
                        end++;
                    lines.Insert(end, entry);
                }
            }
            File.WriteAllLines(path, lines);
        }

        List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        static bool IsSection(string line, string Section)
        {
            return string.Equals(line.Trim(), "[" + Section + "]", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The index of the key's line within the section, or -1.
        /// </summary>
        static int FindKey(List<string> lines, string Section, string Key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                    inSection = IsSection(line, Section);
                else if (inSection && line.IndexOf('=') > 0
                    && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
