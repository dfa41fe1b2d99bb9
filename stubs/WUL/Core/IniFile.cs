// 替身：外部库 WUL.Core 的 ini 文件读写（读写真正的 ini 文件，节名、键名不分大小写）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WUL.Core
{
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        public string IniReadValue(string section, string key, string defaultValue)
        {
            if (!File.Exists(path))
                return defaultValue;
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith(";") && Same(current, section) && Same(line.Substring(0, eq).Trim(), key))
                    return line.Substring(eq + 1).Trim();
            }
            return defaultValue;
        }

        /// <summary>
        /// 写入键值：有就改，没有就加在节尾（节也没有就加在文件尾）；写不了时不做事
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            try
            {
                List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
                string current = null;
                int sectionEnd = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    string line = lines[i].Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        current = line.Substring(1, line.Length - 2).Trim();
                        if (Same(current, section))
                            sectionEnd = i + 1;
                        continue;
                    }
                    if (!Same(current, section))
                        continue;
                    int eq = line.IndexOf('=');
                    if (eq > 0 && Same(line.Substring(0, eq).Trim(), key))
                    {
                        lines[i] = lines[i].Substring(0, lines[i].IndexOf('=') + 1) + value;
                        File.WriteAllLines(path, lines.ToArray(), Encoding.UTF8);
                        return;
                    }
                    if (line.Length > 0)
                        sectionEnd = i + 1;
                }
                if (sectionEnd < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionEnd = lines.Count;
                }
                lines.Insert(sectionEnd, key + "=" + value);
                File.WriteAllLines(path, lines.ToArray(), Encoding.UTF8);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private static bool Same(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
