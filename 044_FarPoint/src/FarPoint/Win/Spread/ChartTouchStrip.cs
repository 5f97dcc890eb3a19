/*
 * A touch strip for charts that shows three buttons in order: the first and second cell buttons,
 * then a button that copies a shape rather than cells.
 */
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// ToolboxItem(false) keeps the strip out of the designer toolbox.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class ChartTouchStrip : SpreadTouchStrip
    {
        public ChartTouchStrip(RalraNo spread) : base(spread)
        {
            TouchStripButton autofit = new CellTouchStripFirstButton(this);
            TouchStripButton clear = new CellTouchStripSecondButton(this);
            TouchStripButton copy = new CopyShapeButton(this);

            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { autofit, clear, copy });
        }
    }
}
