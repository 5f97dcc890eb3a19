using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A chart sheet is a chart: the workbook answers it as its active chart, and the commands that
    /// take a chart (protection, moving) take the sheet. Moving it moves the chart it shows.
    /// </summary>
    public partial class Worksheet : IChart
    {
        /// <summary>The first chart placed on the sheet, or null.</summary>
        internal IChart FindChart(bool selectedOnly)
        {
            var shapes = selectedOnly ? Drawing.SelectedDrawingObjects : null;
            int count = shapes != null ? shapes.Length : Drawing.Count;
            for (int i = 0; i < count; i++)
            {
                var frame = (shapes != null ? shapes[i].Root : Drawing[i]) as GraphicFrame;
                if (frame?.GraphicObject is IChart chart)
                    return chart;
            }
            return null;
        }

        void IChart.Location(ChartLocation location, string name) => FindChart(false)?.Location(location, name);
    }
}
