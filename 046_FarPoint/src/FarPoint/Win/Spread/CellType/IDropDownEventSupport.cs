using System;
using FarPoint.Win;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor control with a drop-down part that reports its opening, closing and selection
    /// changes to the view while a cell is being edited.
    /// </summary>
    public interface IDropDownEventSupport
    {
        event DropDownEventHandler DropDownOpened;

        event EventHandler DropDownClosed;

        event EventHandler SelectedIndexChanged;
    }
}
