using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type with parts that react to the mouse (a hyperlink in the text, the button of a rich
    /// value, a pivot filter button): the sheet asks it what lies under the pointer, and has it turn
    /// what was clicked into the action to run.
    /// </summary>
    public interface IReservedMouseSupport
    {
        /// <summary>
        /// Gets the part of the cell (<paramref name="row"/>, <paramref name="column"/>) of
        /// <paramref name="sheetView"/>, painted in <paramref name="rc"/>, under the pointer of
        /// <paramref name="e"/>, or null.
        /// </summary>
        object GetReservedObject(MouseEventArgs e, Keys modifiedKeys, Rectangle rc, SheetView sheetView, int row, int column, object value);

        /// <summary>
        /// Gets what a click on <paramref name="o"/> (a part returned by <see cref="GetReservedObject"/>)
        /// does: a hyperlink to follow, a rich value to show, a command to run... or null.
        /// </summary>
        object ProcessReservedObject(object o);

        /// <summary>Gets the cursor shown while the pointer is over <paramref name="o"/>, or null for the view's own.</summary>
        Cursor GetReservedCursor(object o);

        /// <summary>Gets the tip shown while the pointer rests on <paramref name="o"/>, or null for none.</summary>
        string GetTooltip(object o);

        /// <summary>
        /// Gets whether <paramref name="o"/> acts only when the button is held (a hold of one second
        /// runs it; a shorter click is left to the cell).
        /// </summary>
        bool IsHoldToSkipAction(object o);
    }
}
