using System.ComponentModel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    /// <summary>
    /// A chart placed on a sheet of an Open XML workbook: its name, the graphic frame that anchors
    /// it, and the chart part built for it (a classic chart space, or a chart-ex space with its
    /// style).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BlipChart
    {
        public string Name { get; set; }

        /// <summary>True for a chart of the newer kinds, written as a chart-ex part.</summary>
        public bool IsChartEx { get; set; }

        /// <summary>The graphic of the frame that anchors the chart on the drawing.</summary>
        public CT_GraphicalObject GraphicalObject { get; set; }

        public CT_ChartSpace ChartSpace { get; set; }

        public EntityClassLibrary.DrawingEx.CT_ChartSpace ChartSpaceEx { get; set; }

        public EntityClassLibrary.DrawingEx.CT_ChartStyle ChartStyle { get; set; }
    }
}
