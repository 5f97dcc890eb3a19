/*
 * Opens and manages the floating list for spreadsheet drop-down form controls. One shared instance
 * holds one lazily built list window. Each opening retargets that window to the pressed DropDown
 * through its Tag, and OnSelectionChanged writes the chosen item back to that control.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

internal sealed class DropDownInteraction : ControlInteraction<DropDown>
{
    internal static DropDownInteraction Instance = new DropDownInteraction();

    private AutoCompleteWindow<string> listWindow;

    private DropDownInteraction()
    {
    }

    private protected override bool TryMouseDown(SpreadView view, DropDown ctrl, Rectangle drawBounds, ref HitTestInfo hitInfo, MouseEventArgs e)
    {
        // A false base result means the press became a selection, so no list is opened.
        if (base.TryMouseDown(view, ctrl, drawBounds, ref hitInfo, e))
        {
            if (view.Owner.IsDesignMode && view.EditingControl == null)
            {
                return true;
            }

            // HitTestType.None here is the disabled case set by the base class.
            if (hitInfo.HitTest == HitTestType.None)
            {
                return true;
            }

            AutoCompleteWindow<string> items = listWindow;
            if (items == null)
            {
                listWindow = items = new AutoCompleteWindow<string>(null, null, null, null);
                items.EnterAcceptsSelection = true;
                items.AcceptOnClick = true;
                items.SelectOnMouseMove = true;
                items.HideOnDeactivate = true;
                items.SelectionChanged += OnSelectionChanged;
                items.ShowFocusRect = false;
            }
            else if (items.Visible)
            {
                items.HideFloating();
                return true;
            }

            // An active cell editor must commit first. If it refuses, the press is rejected.
            if (view.EditingControl != null && !view.StopCellEditing())
            {
                return false;
            }

            items.Tag = ctrl;
            IDropDown dd = ctrl;
            items.MaxVisibleItems = dd.DropDownLines;

            items.SetItems(view.Owner, ctrl.Items, null);

            items.ApplyScale(view.GetSheetView().ZoomFactor);
            // ListIndex is one above CurrentIndex, so ListIndex 1 selects row 0.
            // OnSelectionChanged adds the one back.
            items.CurrentIndex = dd.ListIndex - 1;

            items.Width = (int)Math.Round(drawBounds.Width);
            GridLayout sl = view.GetRowHeaderPane(true);
            Rectangle ctrlRect = view.ConvertRectangleToViewport(view.Owner.ViewportState.ActiveRowViewport, view.Owner.ViewportState.ActiveColumnViewport, drawBounds);
            System.Drawing.Rectangle workingArea = Screen.GetWorkingArea(view.Owner);

            // set open drop down list bounds
            System.Drawing.Point ctrlLocation = view.Owner.PointToScreen(new System.Drawing.Point((int)Math.Round(ctrlRect.Location.X), (int)Math.Round(ctrlRect.Location.Y)));
            // Space below the control on screen. For a working area 1000 high, a control at screen
            // Y 900 and a height of 20, downSpace is 80.
            double downSpace = workingArea.Height - ctrlLocation.Y - ctrlRect.Height;
            int listRows = Math.Min(dd.DropDownLines, ctrl.Items.Count);
            // With DropDownLines 8 and 3 items, listRows is 3, and listHeight is four times
            // items.ClientLocation.
            int listHeight = (items.ClientLocation * (listRows + 1));
            // The list opens downward if it fits below, or if there is less room above than below.
            bool downList = downSpace >= listHeight || (ctrlLocation.Y < downSpace);
            if (downList)
            {
                items.OwnerControl = Math.Min((int)(downSpace / items.ClientLocation), listRows);
                ((FloatingWindowBase)items).ClientLocation = new System.Drawing.Point((int)Math.Round(ctrlRect.X), (int)Math.Round(ctrlRect.Y + drawBounds.Height));
            }
            else
            {
                // With ClientLocation 20, listRows 5 and Y 900, the row value is Min(45, 5) = 5,
                // placed above the control.
                items.OwnerControl = Math.Min(ctrlLocation.Y / items.ClientLocation, listRows);
                ((FloatingWindowBase)items).ClientLocation = new System.Drawing.Point((int)Math.Round(ctrlRect.X), (int)Math.Round(ctrlRect.Y - items.Height));
            }

            items.ShowFloating(null);

            items.Activate();
            return true;
        }

        return false;
    }

    private void OnSelectionChanged(object sender, ItemChangedEventArgs e)
    {
        // Tag names the DropDown that opened the shared window, so the handler updates the right
        // control.
        DropDown dd = (DropDown)listWindow.Tag;
        dd.SetListIndex(e.Index + 1, true);
        dd.PerformAction();
    }
}
