using System.Collections.Generic;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Passes chart settings as a name to value map, so new settings can be added without changing
    /// this signature.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReaderSetting
    {
        /// <summary>
        /// Set the setting for chart.
        /// </summary>
        /// <param name="sheet">The index of the sheet which contains the chart.</param>
        /// <param name="chartIndex">The index of the chart.</param>
        /// <param name="settings">The setting of the chart.</param>
        void SetChartInfo(short sheet, int chartIndex, Dictionary<string, object> settings, BinaryReader chartReader);
    }
}
