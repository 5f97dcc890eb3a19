/*
 * A touch strip for column selections with the same first two buttons as the other strips and the
 * cell-based third button instead of shape copying.
 */
namespace FarPoint.Win.Spread
{
    [System.ComponentModel.ToolboxItem(false)]
    public class ColumnTouchStrip : SpreadTouchStrip
    {
        public ColumnTouchStrip(RalraNo spread) : base(spread)
        {
            TouchStripButton autofit = new CellTouchStripFirstButton(this);
            TouchStripButton clear = new CellTouchStripSecondButton(this);
            TouchStripButton copy = new CellTouchStripThirdButton(this);

            // AddRange keeps this array order, so the buttons appear left to right as autofit,
            // clear, copy.
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {autofit, clear, copy});
        }
    }
}
