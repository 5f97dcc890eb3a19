/*
 * Checks how BorderLayoutEngine resolves a cell's edges against its neighbours. An edge two cells
 * share shows the heavier of their two lines, an edge with no line set gets the default grid line,
 * and a diagonal with nothing set is empty.
 */
using GrapeCity.Spreadsheet.UI;
using Xunit;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>The edges of a cell laid out against its neighbours, as the grid's border painter asks for them.</summary>
    public class BorderLayoutRules
    {
        [Fact]
        public void SharedEdgeShowsTheHeavierLineAndUnsetEdgesAreGridLines()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            var thick = StyleFormat.Empty;
            thick.Border.Bottom = new BorderLine(BorderLineStyle.Thick, Color.FromArgb(255, 0, 0));
            sheet.SetStyleFormat(0, 0, 1, 1, thick);                  // A1: thick bottom
            var thin = StyleFormat.Empty;
            thin.Border.Top = new BorderLine(BorderLineStyle.Thin, Color.FromArgb(0, 0, 255));
            sheet.SetStyleFormat(1, 0, 1, 1, thin);                   // A2: thin top

            var engine = new BorderLayoutEngine(sheet, 1, false, false);
            // The rectangle's top is at y 20, so the top line lands half a pixel above it: 20 -
            // 0.5 = 19.5, the centre of the pixel row above the cell.
            var cell = new Rectangle(0, 20, 64, 40);
            var layout = engine.GetBorderLayout(cell, cell, sheet, 0, 0, 10, 10, 1, 0, false, 0, 0, 100, 100, 96, 96, null, null);

            // A1's thick bottom and A2's thin top meet on this edge, and the thick line wins.
            Assert.Equal(BorderLineStyle.Thick, layout.Top.BorderLine.Style);
            Assert.Equal(new[] { 19.5, 19.5 }, layout.Top.YData);      // on the grid line's pixel row
            Assert.Same(CellBorderData.Default, layout.Bottom);
            Assert.Same(CellBorderData.Empty, layout.DiagonalDown);
            // A thick line is drawn 3 pixels wide.
            Assert.Equal(3.0, BorderLayoutEngine.GetBorderLineData(layout.Top.BorderLine).DrawingThickness);
        }
    }
}
