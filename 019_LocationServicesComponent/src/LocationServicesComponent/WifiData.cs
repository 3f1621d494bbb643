/*
 * Stores Wi-Fi signal samples grouped by map name and MAC address, and moves them between an XML
 * file and a nested dictionary. WifiDataList is a list of WifiData entries. Its two-key indexer
 * returns the matching entry's Points list, or appends a new empty entry and returns that entry's
 * list, so both Add overloads build on it. Save and Load use XmlSerializer on a file in the
 * assembly's directory and swallow every exception. The explicit operators convert to and from a
 * map, then MAC, then points dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace LocationServicesComponent
{
    public class WifiData
    {
        public string MapName = String.Empty;
        public string MacAddress = String.Empty;
        public List<PositionStrength> Points = new List<PositionStrength>();
    }

    public class WifiDataList : List<WifiData>
    {
        public void Add(string mapName, string macAddress)
        {
            // Reading the indexer registers an empty entry for the pair if none exists; the Count
            // value itself is thrown away.
            var temp = this[mapName, macAddress].Count;
        }

        public void Add(string mapName, string macAddress, PositionStrength point)
        {
            var temp = this[mapName, macAddress];
            temp.Add(point);
        }

        /// <summary>
        /// This gets positions based on the mapName and macAddress.
        /// If it doesn't exist in the list, it creates it.
        /// So there will always be a return value.
        /// </summary>
        public List<PositionStrength> this[string map, string mac]
        {
            get
            {
                var found = false;
                List<PositionStrength> temp = null;
                // The scan stops at the first match, so if two entries share a map and MAC pair,
                // only the earlier one's points are ever returned.
                for (var index = 0; index < this.Count && !found; index++)
                {
                    // String.Compare is case-sensitive here, so "Floor1" and "floor1" are separate
                    // entries.
                    if ((String.Compare(map, this[index].MapName) == 0) &&
                        (String.Compare(mac, this[index].MacAddress) == 0))
                    {
                        found = true;
                        temp = this[index].Points;
                    }
                }
                if (!found)
                {
                    var wifiData = new WifiData();
                    wifiData.MacAddress = mac;
                    wifiData.MapName = map;
                    // temp is the same list object stored in the new entry, so points the caller
                    // adds to it are kept in this list.
                    temp = wifiData.Points;
                    Add(wifiData);
                }
                return temp;
            }
        }

        public bool ContainsMap(string map)
        {
            var exists = false;
            for (var index = 0; index < this.Count && !exists; index++)
            {
                if (String.Compare(map, this[index].MapName) == 0)
                {
                    exists = true;
                }
            }
            return exists;
        }

        public bool ContainsMac(string mac)
        {
            var exists = false;
            for (var index = 0; index < this.Count && !exists; index++)
            {
                if (String.Compare(mac, this[index].MacAddress) == 0)
                {
                    exists = true;
                }
            }
            return exists;
        }

        public bool ContainsMacAndMap(string map, string mac)
        {
            var exists = false;
            for (var index = 0; index < this.Count && !exists; index++)
            {
                if ((String.Compare(map, this[index].MapName) == 0) &&
                    (String.Compare(mac, this[index].MacAddress) == 0))
                {
                    exists = true;
                }
            }
            return exists;
        }

        /// <summary>
        /// Accepts any List&lt;WifiData&gt;. The filename is resolved against the folder holding
        /// the executing assembly, not the current directory.
        /// </summary>
        public static void Save(List<WifiData> data, string filename)
        {
            StreamWriter sw = null;
            try
            {
                var newSerializer = new XmlSerializer(typeof(List<WifiData>));
                var executingPath = Path.GetDirectoryName(
                    new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                sw = new StreamWriter(Path.Combine(executingPath, filename));
                newSerializer.Serialize(sw, data);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
        }

        public static WifiDataList Load(string filename)
        {
            StreamReader sr = null;
            // Starting with an empty list means a missing, unreadable or malformed file yields an
            // empty WifiDataList rather than null.
            var result = new WifiDataList();
            try
            {
                var newSerializer = new XmlSerializer(typeof(WifiDataList));
                var executingPath = Path.GetDirectoryName(
                    new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                sr = new StreamReader(Path.Combine(executingPath, filename));
                result = (WifiDataList)newSerializer.Deserialize(sr);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                    sr = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a Dictionary to a WifiDataList
        /// </summary>
        public static explicit operator WifiDataList(Dictionary<string, Dictionary<string, List<PositionStrength>>> data)
        {
            WifiDataList result = new WifiDataList();
            foreach (var mapName in data.Keys)
            {
                foreach (var macAddress in data[mapName].Keys)
                {
                    WifiData wifiData= new WifiData();
                    wifiData.MacAddress = macAddress;
                    wifiData.MapName = mapName;
                    // The dictionary's list is assigned by reference, so the entry and the source
                    // dictionary share the same points list.
                    wifiData.Points = data[mapName][macAddress];
                    result.Add(wifiData);
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a WifiDataList to a Dictionary
        /// </summary>
        public static explicit operator Dictionary<string, Dictionary<string, List<PositionStrength>>>(WifiDataList data)
        {
            // Entries with the same map and MAC are merged. For example, two (A, m1) entries
            // holding 2 and 3 points give result["A"]["m1"] with 5 points.
            var result = new Dictionary<string, Dictionary<string, List<PositionStrength>>> ();
            for (var index = 0; index < data.Count; index++)
            {
                if (!result.ContainsKey(data[index].MapName))
                {
                    result.Add(data[index].MapName, new Dictionary<string, List<PositionStrength>>());

                }
                if (!result[data[index].MapName].ContainsKey(data[index].MacAddress))
                {
                    result[data[index].MapName].Add(data[index].MacAddress, new List<PositionStrength>());
                }
                for (var loop = 0; loop < data[index].Points.Count; loop++)
                {
                    // Points are added one at a time to a fresh list. The dictionary gets new
                    // lists, but the PositionStrength items in them are the same objects as in the
                    // source entries.
                    result[data[index].MapName][data[index].MacAddress].Add(data[index].Points[loop]);
                }
            }
            return result;
        }
    }
}
