using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor that lets arrow keys leave the cell when the caret is at the edge of the text.
    /// </summary>
    public interface IAllowArrowKeysMoveActiveCell
    {
        FlagArrowKeys AllowArrowKeysMoveActiveCell { get; set; }
        /// <summary>Gets whether the key moves the active cell now.</summary>
        bool CheckAllowMoveActiveCell(Keys key);
    }
}
