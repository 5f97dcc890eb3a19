// Stand-in for WMI's searcher (WMI can't be had under Mono). It answers "Select * from
// Win32_OperatingSystem" with one object whose memory figures, in kilobytes as WMI gives them,
// come from /proc/meminfo; any other class yields no objects.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ObjectQuery _query;

        public ManagementObjectSearcher(ObjectQuery query)
        {
            _query = query;
        }

        public ManagementObjectCollection Get()
        {
            var objects = new List<ManagementObject>();
            // Only the bare "select * from Class" form is matched, so a WQL query with a WHERE
            // clause or a property list gives no objects here, unlike WMI, which runs it.
            Match match = Regex.Match(_query.QueryString ?? "", @"^\s*select\s+\*\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (match.Success && string.Equals(match.Groups[1].Value, "Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
            {
                objects.Add(OperatingSystem());
            }
            return new ManagementObjectCollection(objects);
        }

        private static ManagementObject OperatingSystem()
        {
            var meminfo = new Dictionary<string, long>(StringComparer.Ordinal);
            foreach (string line in File.ReadAllLines("/proc/meminfo"))
            {
                Match m = Regex.Match(line, @"^(\w+):\s+(\d+)");
                if (m.Success)
                {
                    meminfo[m.Groups[1].Value] = long.Parse(m.Groups[2].Value);
                }
            }
            long Get(string key) => meminfo.TryGetValue(key, out long v) ? v : 0;
            long available = meminfo.ContainsKey("MemAvailable") ? Get("MemAvailable") : Get("MemFree");

            var properties = new PropertyDataCollection();
            properties.Add("TotalVisibleMemorySize", Get("MemTotal"));
            properties.Add("FreePhysicalMemory", available);
            properties.Add("TotalVirtualMemorySize", Get("MemTotal") + Get("SwapTotal"));
            properties.Add("FreeVirtualMemory", available + Get("SwapFree"));
            return new ManagementObject(properties);
        }

        public void Dispose()
        {
        }
    }
}
