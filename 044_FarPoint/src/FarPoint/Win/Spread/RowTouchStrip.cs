/*
 * A touch strip for row selections, built the same way as the column strip, with the first, second
 * and third cell buttons added in that order.
 */
namespace FarPoint.Win.Spread
{
    [System.ComponentModel.ToolboxItem(false)]
    public class RowTouchStrip : SpreadTouchStrip
    {
        public RowTouchStrip(RalraNo spread) : base(spread)
        {
            TouchStripButton autofit = new CellTouchStripFirstButton(this);
            TouchStripButton clear = new CellTouchStripSecondButton(this);
            TouchStripButton copy = new CellTouchStripThirdButton(this);

            // The order of this array is the on-screen button order.
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { autofit, clear, copy});
        }
    }
}
