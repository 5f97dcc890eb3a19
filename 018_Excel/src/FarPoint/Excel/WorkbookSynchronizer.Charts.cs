using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace FarPoint.Excel
{
    /// <summary>
    /// The charts of an Open XML export, by name, for the export context that writes them: the
    /// drawing synchronizer hands them in as it writes each sheet's drawing, and a chart of the grid
    /// asks for its own when the context exports it. (The drawing synchronizer is not yet in this
    /// build, so no chart is handed in and charts are not written to .xlsx.)
    /// </summary>
    internal partial class WorkbookSynchronizer
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, BlipChart>> chartsByContext =
            new ConditionalWeakTable<object, Dictionary<string, BlipChart>>();

        /// <summary>Keeps the charts written for a context, under their names.</summary>
        internal static void SetCharts(object context, IEnumerable<BlipChart> charts)
        {
            Dictionary<string, BlipChart> byName = chartsByContext.GetOrCreateValue(context);
            foreach (BlipChart chart in charts)
            {
                if (chart != null && chart.Name != null)
                    byName[chart.Name] = chart;
            }
        }

        /// <summary>The chart written under this name for the context, or null.</summary>
        internal static BlipChart GetChart(string name, object context)
        {
            Dictionary<string, BlipChart> byName;
            BlipChart chart;
            if (name != null && context != null && chartsByContext.TryGetValue(context, out byName) && byName.TryGetValue(name, out chart))
                return chart;
            return null;
        }
    }
}
