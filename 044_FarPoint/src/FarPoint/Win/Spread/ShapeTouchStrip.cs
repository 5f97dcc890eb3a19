/*
 * A touch strip for shapes, built like the chart strip, with the third slot taken by
 * CopyShapeButton so that copying acts on the shape.
 */
namespace FarPoint.Win.Spread
{
    [System.ComponentModel.ToolboxItem(false)]
    public class ShapeTouchStrip : SpreadTouchStrip
    {
        public ShapeTouchStrip(RalraNo spread) : base(spread)
        {
            TouchStripButton autofit = new CellTouchStripFirstButton(this);
            TouchStripButton clear = new CellTouchStripSecondButton(this);
            TouchStripButton copy = new CopyShapeButton(this);

            // Same button order as the chart strip: autofit, clear, then shape copy.
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { autofit, clear, copy });
        }
    }
}
