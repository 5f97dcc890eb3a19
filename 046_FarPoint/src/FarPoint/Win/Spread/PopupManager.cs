using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The drop-downs a view of the control opens over its cells, seen from the control: the card
    /// of a rich value at a cell (the cell popup), the filter and sort menu of a header or table
    /// button (the header popup) and the filter list of a filter gadget (the filter popup). A press
    /// elsewhere in the view closes one of them, in that order.
    /// </summary>
    internal sealed class PopupManager
    {
        private readonly RalraNo owner;

        internal PopupManager(RalraNo owner)
        {
            this.owner = owner;
        }

        /// <summary>The view whose popups are meant: the active view of the root view.</summary>
        private SpreadView ActiveView
        {
            get
            {
                SpreadView root = owner.GetRootWorkbook();
                return root != null ? root.GetActiveWorkbook() : null;
            }
        }

        internal bool IsCellPopupOpen
        {
            get
            {
                SpreadView view = ActiveView;
                return view != null && view.RichValueDropDown != null && view.RichValueDropDown.Visible;
            }
        }

        internal bool IsHeaderPopupOpen
        {
            get
            {
                SpreadView view = ActiveView;
                return view != null && view.DropDown != null && view.DropDown.Visible;
            }
        }

        internal bool IsFilterPopupOpen
        {
            get
            {
                SpreadView view = ActiveView;
                return view != null && view.InputState != null && view.InputState.IsVisible;
            }
        }

        /// <summary>Closes the rich value card of the view (or of the active view); with focusOwner the control takes the focus back.</summary>
        internal void CloseCellPopup(SpreadView view, bool focusOwner)
        {
            SpreadView target = (view != null && view.RichValueDropDown != null) ? view : ActiveView;
            if (target != null && target.RichValueDropDown != null)
            {
                target.RichValueDropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
                if (focusOwner)
                    owner.Focus();
            }
        }

        /// <summary>Closes the header filter menu of the view (or of the active view); with focusOwner the control takes the focus back.</summary>
        internal void CloseHeaderPopup(SpreadView view, bool focusOwner)
        {
            SpreadView target = (view != null && view.DropDown != null) ? view : ActiveView;
            if (target != null && target.DropDown != null && target.DropDown.Visible)
            {
                target.DropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
                if (focusOwner)
                    owner.Focus();
            }
        }

        /// <summary>Hides the filter list of the active view.</summary>
        internal void CloseFilterPopup()
        {
            SpreadView view = ActiveView;
            if (view != null && view.InputState != null)
                view.InputState.HideFilterList();
        }
    }
}
