/*
 * A DataGridView, hidden from the toolbox, that drops Enter key presses and passes every other key
 * to the base grid.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
    [ToolboxItem(false)]
    public class SymbolDataGridView : DataGridView
    {
        public SymbolDataGridView()
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                return;
            }
            base.OnKeyDown(e);
        }
    }
}
