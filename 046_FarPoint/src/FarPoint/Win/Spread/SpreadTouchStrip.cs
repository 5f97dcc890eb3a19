using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The strip of large buttons a spread shows under a touch (on headers, cells, shapes, charts). Its buttons
    /// run the spread's actions; the strip closes when one is pressed.
    /// </summary>
    [ToolboxItem(false)]
    public class SpreadTouchStrip : ToolStripDropDown
    {
        private readonly RalraNo spread;

        public SpreadTouchStrip(RalraNo spread)
        {
            this.spread = spread;
            this.Renderer = new SpreadTouchStripRenderer();
        }

        /// <summary>Closes the strip and runs the action that the spread's action map binds to the key.</summary>
        internal void PerformAction(object actionKey)
        {
            this.Close();
            FarPoint.Win.Spread.Action action = this.spread.GetActionMap().Get(actionKey);
            if (action != null)
            {
                action.PerformAction(this.spread.GetRootWorkbook());
            }
        }
    }
}
