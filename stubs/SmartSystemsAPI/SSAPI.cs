// Stand-in for the SmartSystems API (SSAPI) through which the programs read and write the
// device's settings, which the device's SmartSystems agent keeps.
// A request is the settings XML the callers build:
//   <Subsystem Name="..."><Group Name="..." Instance="N">...<Field Name="...">value</Field>...
// Set keeps the value of each Field under its path ("Subsystem/Group[N]/.../Field"); Get answers
// the request with the kept values written into its Fields and fails for a Field never set
// (a Group with Instance="*" is answered once for each instance that holds the Fields).
// The settings live in the file that the environment variable SMARTSYSTEMS_SETTINGS names, one
// "path=value" a line (e.g. "Location Services/Server/Enable Server=1"); without the variable
// they live in the process only and start empty.
namespace FeaturesDemoComponents
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    public class SSAPI
    {
        public class COMConstants
        {
            public const uint S_OK = 0;
            public const uint E_FAIL = 0x80004005;
        }

        private const string settingsVariable = "SMARTSYSTEMS_SETTINGS";
        private static readonly Regex tag = new Regex("<(/?)(Subsystem|Group|Field)\\b([^>]*)>");
        private static readonly Regex anyInstance = new Regex("Instance=\"\\*\"");
        private static readonly Dictionary<string, string> processSettings = new Dictionary<string, string>();
        private static readonly object lockObj = new object();

        public static uint Get(string xml, StringBuilder data, ref int size, int timeout)
        {
            lock (lockObj)
            {
                string response = Fill(xml, new List<string>(), Load(), false);
                if (response == null)
                {
                    return COMConstants.E_FAIL;
                }
                data.Length = 0;
                data.Append(response);
                size = response.Length;
                return COMConstants.S_OK;
            }
        }

        public static uint Set(string xml, StringBuilder data, ref int size, int timeout)
        {
            lock (lockObj)
            {
                Dictionary<string, string> settings = Load();
                Fill(xml, new List<string>(), settings, true);
                Save(settings);
                data.Length = 0;
                data.Append(xml);
                size = xml.Length;
                return COMConstants.S_OK;
            }
        }

        /// <summary>
        /// Walks the request; store keeps each Field's value, else each Field gets the kept
        /// value. Returns the answer, or null when a Field has no kept value.
        /// </summary>
        private static string Fill(string xml, List<string> path, Dictionary<string, string> settings, bool store)
        {
            StringBuilder response = new StringBuilder();
            int copied = 0;
            Match m = tag.Match(xml);
            while (m.Success)
            {
                string name = Attribute(m, "Name");
                if (m.Groups[1].Value.Length > 0)
                {
                    if (m.Groups[2].Value != "Field")
                    {
                        path.RemoveAt(path.Count - 1);
                    }
                    m = m.NextMatch();
                }
                else if (m.Groups[2].Value == "Field")
                {
                    int start = m.Index + m.Length;
                    int end = xml.IndexOf("</Field>", start);
                    string key = string.Join("/", path.ToArray()) + "/" + name;
                    string value;
                    if (end < 0)
                    {
                        return null;
                    }
                    if (store)
                    {
                        settings[key] = xml.Substring(start, end - start);
                    }
                    else if (!settings.TryGetValue(key, out value))
                    {
                        return null;
                    }
                    else
                    {
                        response.Append(xml, copied, start - copied).Append(value);
                        copied = end;
                    }
                    m = tag.Match(xml, end);
                }
                else if (!store && Attribute(m, "Instance") == "*")
                {
                    int end = GroupEnd(m);
                    string group = xml.Substring(m.Index, end - m.Index);
                    response.Append(xml, copied, m.Index - copied);
                    foreach (string instance in Instances(string.Join("/", path.ToArray()) + "/" + name + "[", settings))
                    {
                        string answer = Fill(anyInstance.Replace(group, "Instance=\"" + instance + "\"", 1), new List<string>(path), settings, false);
                        if (answer != null)
                        {
                            response.Append(answer);
                        }
                    }
                    copied = end;
                    m = tag.Match(xml, end);
                }
                else
                {
                    string instance = Attribute(m, "Instance");
                    path.Add(instance == null ? name : name + "[" + instance + "]");
                    m = m.NextMatch();
                }
            }
            return response.Append(xml, copied, xml.Length - copied).ToString();
        }

        private static string Attribute(Match m, string name)
        {
            Match a = Regex.Match(m.Groups[3].Value, name + "=\"([^\"]*)\"");
            return a.Success ? a.Groups[1].Value : null;
        }

        /// <summary>
        /// The index just past the end tag of the Group that m opens.
        /// </summary>
        private static int GroupEnd(Match m)
        {
            int depth = 0;
            for (; m.Success; m = m.NextMatch())
            {
                if (m.Groups[2].Value == "Group")
                {
                    depth += m.Groups[1].Value.Length > 0 ? -1 : 1;
                    if (depth == 0)
                    {
                        return m.Index + m.Length;
                    }
                }
            }
            return m.Index;
        }

        /// <summary>
        /// The instance numbers kept under a group path ending in "Name[".
        /// </summary>
        private static List<string> Instances(string prefix, Dictionary<string, string> settings)
        {
            List<string> instances = new List<string>();
            foreach (string key in settings.Keys)
            {
                int end = key.StartsWith(prefix) ? key.IndexOf(']', prefix.Length) : -1;
                if (end > 0 && !instances.Contains(key.Substring(prefix.Length, end - prefix.Length)))
                {
                    instances.Add(key.Substring(prefix.Length, end - prefix.Length));
                }
            }
            instances.Sort(delegate(string a, string b) { return a.Length != b.Length ? a.Length - b.Length : string.CompareOrdinal(a, b); });
            return instances;
        }

        private static Dictionary<string, string> Load()
        {
            string file = Environment.GetEnvironmentVariable(settingsVariable);
            if (string.IsNullOrEmpty(file))
            {
                return processSettings;
            }
            Dictionary<string, string> settings = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        settings[line.Substring(0, separator)] = line.Substring(separator + 1);
                    }
                }
            }
            return settings;
        }

        private static void Save(Dictionary<string, string> settings)
        {
            string file = Environment.GetEnvironmentVariable(settingsVariable);
            if (!string.IsNullOrEmpty(file))
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> setting in settings)
                {
                    lines.Add(setting.Key + "=" + setting.Value);
                }
                File.WriteAllLines(file, lines.ToArray());
            }
        }
    }
}
