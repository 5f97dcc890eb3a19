/*
 * Handles mouse and menu input on a spreadsheet view's sheet tab strip. The tab context-menu
 * handler climbs to the root drop-down, closes it and dispatches on the clicked item's name to
 * dialogs, built-in actions, a protection command or multi-sheet selection; the two color items
 * instead fall through to a shared tab-color notification. The mouse-down handler hit-tests the
 * strip through the drawing layer and routes left presses to strip buttons, the add-sheet tab or
 * sheet tabs (Ctrl/Shift selection goes through a helper), and other buttons to activation or the
 * activate-sheet dialog. Along the way it sets the dragSourceTab, dragStartX, dragStartY,
 * canAddSheet and isEditingTab fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
        /// <summary>
        /// The sender may be a nested submenu rather than the top-level menu, so the loop below
        /// follows each OwnerItem up to the root drop-down. Calling Close on that root then
        /// dismisses the whole menu, not just the submenu that was clicked.
        /// </summary>
        internal void OnMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            RalraNo owner = this.Owner;
            ToolStripDropDown dropDown = (ToolStripDropDown)sender;
            ToolStripItem ownerItem = dropDown.OwnerItem;
            // The loop ends at the first drop-down whose OwnerItem is null, which is the root.
            while (ownerItem != null)
            {
                dropDown = (ToolStripDropDown)ownerItem.Owner;
                ownerItem = dropDown.OwnerItem;
            }
            GrapeCity.Spreadsheet.Workbook workbook = owner.Workbook;
            GrapeCity.Spreadsheet.Worksheet activeWorksheet = workbook.ActiveSheet;
            String itemName = e.ClickedItem.Name;

            // These are declared ahead of the switch because tabColor has to be definitely
            // assigned on the path that falls out of it.
            GrapeCity.Spreadsheet.Color tabColor;
            Dialogs.MoreColors moreColors;
            GrapeCity.Spreadsheet.Worksheet protectedSheet;
            GrapeCity.Spreadsheet.Commands.Command unprotectCommand;
            List<String> visibleSheetNames;

            // Only "NoFill" and "MoreColors" break out of the switch. Every other case returns,
            // and an unrecognised item name reaches default and does nothing.
            switch (itemName)
            {

                case "NoFill":
                    tabColor = GrapeCity.Spreadsheet.Color.Empty;
                    break;
                case "MoreColors":
                    dropDown.Close();
                    moreColors = Dialogs.BuiltInDialogs.MoreColors(activeWorksheet.TabColor, workbook);
                    // Any result other than OK leaves the tab color unchanged and skips the
                    // notification.
                    if (moreColors.ShowDialog(owner.FindForm()) != DialogResult.OK)
                        return;
                    tabColor = moreColors.Color;
                    break;
                case "Insert":
                    dropDown.Close();
                    Dialogs.BuiltInDialogs.InsertSheet(owner);
                    return;
                case "Delete":
                    dropDown.Close();
                    this.ExecuteAction(new BuiltInAction(BuiltInAction.Actions.DeleteSheet, null), true);
                    return;
                case "Rename":
                    // The active index is captured before the menu closes and editing stops. The
                    // later comparison with ActiveSheetIndex abandons the rename if the active
                    // sheet changed in between.
                    int activeIndex = this.ActiveSheetIndex;
                    dropDown.Close();
                    // Rename is abandoned if either the cell editor or the filter-bar editor
                    // refuses to stop.
                    if (this.Owner == null || !this.StopCellEditing() || !this.StopFilterBarEditing())
                        return;
                    TabLayoutBounds tabBounds = this.GetDrawingLayer().FindBarRing(activeIndex);
                    TabLayoutBounds renameBounds = tabBounds;
                    // No editor is shown if no tab bounds exist for that index, if
                    // RaiseSheetTabDoubleClick returns true, or if the active sheet has changed
                    // since it was captured.
                    if (tabBounds == null || this.Owner.RaiseSheetTabDoubleClick(renameBounds.SheetIndex) || (this.ActiveSheetIndex != renameBounds.SheetIndex))
                        return;
                    this.ShowSheetNameEditor(renameBounds, true);
                    return;
                case "MoveOrCopy":
                    dropDown.Close();
                    Dialogs.BuiltInDialogs.MoveOrCopySheets(owner);
                    return;
                case "ProtectSheet":
                    dropDown.Close();
                    protectedSheet = ((GrapeCity.Spreadsheet.Workbook)owner.AsWorkbook()).ActiveSheet;
                    unprotectCommand = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.UnprotectSheet(protectedSheet, String.Empty);
                    // When the sheet has a protection mode, the unprotect command runs first
                    // through the undo manager. The dialog opens only if that command does not
                    // succeed.
                    if (protectedSheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None)
                    {
                        if (owner.UndoManager.Execute(unprotectCommand).Success)
                        {
                            // After a successful unprotect the root workbook's UI state is
                            // refreshed and the protect dialog is skipped.
                            owner.GetRootWorkbook().RefreshUiState();
                            return;
                        }
                    }
                    Dialogs.BuiltInDialogs.ProtectSheet(owner);
                    return;
                case "Hide":
                    dropDown.Close();
                    this.ResetCommentState(false, false, true);
                    // Delete passes true as the second ExecuteAction argument and Hide passes
                    // false.
                    this.ExecuteAction(new BuiltInAction(BuiltInAction.Actions.HideSheet, null), false);
                    return;
                case "Unhide":
                    dropDown.Close();
                    Dialogs.BuiltInDialogs.UnhideSheets(owner);
                    return;
                case "SelectAllSheets":
                    dropDown.Close();
                    // Only sheets whose visibility is exactly Visible are collected, so every
                    // other visibility value is left out of the selection. For example, with A
                    // visible, B hidden and C visible, the names A and C are selected.
                    visibleSheetNames = new List<string>();
                    foreach (GrapeCity.Spreadsheet.Worksheet sheet in workbook.Sheets)
                    {
                        if (sheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible)
                        {
                            visibleSheetNames.Add(((GrapeCity.Spreadsheet.ISheet)sheet).Name);
                        }
                    }
                    // The names are selected with Select(false), and SyncTabSelections then brings
                    // the tab selection state in line with the new selection.
                    workbook.Sheets[visibleSheetNames.ToArray()].Select(false);
                    this.SyncTabSelections();
                    return;
                case "UngroupSheets":
                    dropDown.Close();
                    // Ungrouping selects the active sheet alone, by name, with Select(true).
                    workbook.Sheets[new string[] { activeWorksheet.Name }].Select(true);
                    return;
                default:
                    return;
            }
            // The chosen color travels as the Result of the event args. For "NoFill" that value is
            // Color.Empty.
            QueryValueEventArgs queryArgs = new QueryValueEventArgs(null)
            {
                Result = tabColor
            };
            this.OnTabColorSelected(e.ClickedItem, queryArgs);

        }

        /// <summary>
        /// Before the context menu opens, any annotation text edit is ended with false passed, or
        /// an annotation being tracked has its shape edit finished. The opening itself is never
        /// cancelled here.
        /// </summary>
        internal void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            if (this.spreadControl != null)
            {
                if (this.spreadControl.AnnotationHandler.IsEditing)
                    this.spreadControl.AnnotationHandler.EndTextEdit(this, false);
                else if (this.spreadControl.AnnotationHandler.IsEditing)
                    this.spreadControl.AnnotationHandler.EndTextEdit(this, false);
                else if (this.spreadControl.AnnotationHandler.IsTracking)
                {
                    this.spreadControl.AnnotationHandler.FinishShapeEdit();
                }
            }
        }

        /// <summary>
        /// Control is tested first, so when both Control and Shift are held the Control behaviour
        /// wins. With neither key held, nothing happens.
        /// </summary>
        private void SelectSheetWithModifiers(Keys keys, int index, bool isOtherSheet)
        {
            if (((int)keys & (int)Keys.Control) == (int)Keys.Control)
            {
                if (isOtherSheet)
                {
                    this.isEditingTab = false;
                    // The assignment inside the condition toggles the clicked sheet's TabSelected
                    // and then tests the new value. The body therefore runs only when the sheet
                    // has just become selected, and then copies the active worksheet's selection
                    // into that sheet's view. Ctrl-clicking the active sheet does nothing.
                    if (((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[index].View.TabSelected = !((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[index].View.TabSelected)
                    {
                        SpreadWorksheet2 activeWorksheet = this.Sheets[this.ActiveSheetIndex].Worksheet;
                        if (((GrapeCity.Spreadsheet.ISheet)activeWorksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
                        {
                            GrapeCity.Spreadsheet.WorksheetView sourceView = ((GrapeCity.Spreadsheet.Worksheet)activeWorksheet).View;
                            GrapeCity.Spreadsheet.WorksheetView targetView = (GrapeCity.Spreadsheet.WorksheetView)((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[index].View;
                            sourceView.CopySelectionTo(targetView);
                        }
                    }
                    this.InvalidateAndEnsureTabVisible();
                }
            }
            else if (((int)keys & (int)Keys.Shift) == (int)Keys.Shift)
            {
                List<int> indexes = new List<int>();
                // first is the lower of the active index and the clicked index, and last is first
                // plus their distance, which is the higher one. For example, active 5 and clicked
                // 2 give first 2 and last 5. Sheets in that span that are not Visible are skipped.
                int first = this.ActiveSheetIndex < index ? this.ActiveSheetIndex : index;
                int last = first + Math.Abs(index - this.ActiveSheetIndex);
                for (int i = first; i <= last; i++)
                {
                    if (((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[i].Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible)
                    {
                        indexes.Add(i);
                    }
                }
                // When the click is to the left of the active sheet, the list is reversed so it
                // starts at the active sheet: 5, 4, 3, 2 if all of them are visible.
                if (this.ActiveSheetIndex > index)
                    indexes.Reverse();
                ((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[indexes.ToArray()].Select(true);
            }
        }

        internal void HandleTabStripMouseDown(MouseEventArgs e)
        {
            bool refreshNeeded = false;

            TableResizeForm resizeForm;
            // While a TableResizeForm is open modelessly, a click on the strip only gives that
            // form focus.
            if (IsModelessFormShowing)
            {
                resizeForm = this.FindModelessOwnerForm() as TableResizeForm;
                if (resizeForm != null)
                {
                    ((Control)resizeForm).Focus();
                    return;
                }
            }

            GridLayout2 layout = this.GetViewportLayout(true);
            // The row-resize handle is only looked for when X lies in (LeftEdge, LeftEdge +
            // ContentWidth]. A left press on a handle starts a row resize and skips all tab
            // handling.
            BandRange resizeBand = (layout.LeftEdge < e.X && e.X <= layout.LeftEdge + layout.ContentWidth) ? this.FindRowResizeHandleInRange(e.Y, true) : null;
            if (resizeBand != null && e.Button == MouseButtons.Left)
            {
                this.StartRowResize(-3, resizeBand.Origin, e.Y);
                return;
            }
            if (this.toolTip.Visible)
            {
                this.HideTextTip();
            }
            // Without a spread control, nothing past the tooltip is handled.
            if (this.spreadControl == null)
            {
                return;
            }

            bool addTabClicked = false;

            bool pressed = e.Button == MouseButtons.Left;
            TabButtonHitArea button;
            // The tab under the pointer is found once and used by both the left-button and
            // other-button branches.
            TabLayoutBounds tab = GetDrawingLayer().FindBarRing(e.X, e.Y);
            if (pressed)
            {
                this.HideToolTip(null, 0);
                button = this.GetDrawingLayer().FindButtonRing(e.X, e.Y);
                if (button != null)
                {
                    // A strip button acts only when its MouseOver flag is set.
                    if (button.MouseOver)
                    {
                        this.HandleTabStripButton(button.FarPointButton);
                    }
                }
                else if (tab != null && tab.SheetIndex == this.sheetViews.Count)
                {
                    // A tab whose SheetIndex equals the number of sheet views is the add-sheet tab
                    // after the last sheet. Clicking it only sets the flags, and only when neither
                    // editor is active and the structure is not protected. The scroll loop near
                    // the end then responds to addTabClicked.
                    if (!this.EditMode && !this.FilterBarEditMode && !this.Owner.IsProtectedStructure)
                    {
                        canAddSheet = true;
                        addTabClicked = true;
                    }
                }
                else if (tab != null)
                {
                    canAddSheet = false;
                    bool isOtherSheet = this.activeSheet != tab.SheetIndex;
                    bool hasModifier = (((int)(Control.ModifierKeys & Keys.Control)) == (int)Keys.Control)
                        || (((int)(Control.ModifierKeys & Keys.Shift)) == (int)Keys.Shift);
                    // Ctrl or Shift selection is ignored while a cell is being edited.
                    if (!EditMode)
                    {
                        if (hasModifier)
                            SelectSheetWithModifiers(Control.ModifierKeys, tab.SheetIndex, isOtherSheet);
                    }
                    // A double-click starts tab-name editing at the pointer unless an annotation
                    // or cell edit is in progress. Only a single click raises SheetTabClick.
                    if (e.Clicks > 1)
                    {
                        if (!this.spreadControl.AnnotationHandler.IsEditing && !EditMode)
                            this.BeginSheetTabEditAt(new System.Drawing.Point(e.X, e.Y));
                    }
                    else
                    {
                        this.Owner.RaiseSheetTabClick(tab.SheetIndex);
                    }

                    if (isOtherSheet)
                    {
                        if (!hasModifier)
                        {
                            // A plain click on another sheet selects just that sheet when
                            // AllSheetsVisibleOrSelected is true. Otherwise it activates the sheet
                            // if CanActivateSheet allows it. In both cases the tabs scroll to the
                            // active index and a UI refresh is flagged.
                            if (this.spreadControl.Workbook.AllSheetsVisibleOrSelected)
                            {
                                ((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[new int[] { tab.SheetIndex }].Select(true);
                            }
                            else if (this.CanActivateSheet(((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[tab.SheetIndex]))
                            {
                                this.ActiveSheetIndex = tab.SheetIndex;
                            }

                            ScrollTabsToIndex(this.ActiveSheetIndex);
                            refreshNeeded = true;
                        }
                    }
                    else
                    {
                        // Clicking the already active tab during a cell edit ends the edit when
                        // IsFormulaInput accepts the editor text, and otherwise returns focus to
                        // the editor.
                        if (this.EditMode)
                        {
                            IEditorHost editorHost = this.EditingControl as IEditorHost;
                            if (editorHost != null)
                            {
                                if (IsFormulaInput(editorHost.Text))
                                {
                                    StopCellEditing();
                                }
                                else
                                {
                                    EditingControl.Focus();
                                }
                            }
                        }
                    }

                    // The drag origin is recorded on every left press on a sheet tab, whichever
                    // branch ran above.
                    activeWindowless = null;
                    dragSourceTab = tab.SheetIndex;
                    dragStartX = e.X;
                    dragStartY = e.Y;

                    if (isOtherSheet && !this.EditMode && !this.FilterBarEditMode)
                    {
                        if (formulaEditor != null)
                        {
                            UpdateFormulaTextBox(true);
                            formulaEditor.ShowFormulaHelp(false);
                        }
                    }
                }
               // This runs after any activation above, so a press that made the clicked sheet
               // active also counts. It overrides the false that SelectSheetWithModifiers may have
               // set.
               this.isEditingTab = !this.spreadControl.IsProtectedStructure && !addTabClicked && tab != null && tab.SheetIndex == this.ActiveSheetIndex;
            }
            else
            {
                // For a non-left button, the Next and End strip buttons open the activate-sheet
                // dialog when the action map has that action, and then return. Other buttons fall
                // through to the tab check below.
                button = GetDrawingLayer().FindButtonRing(e.X, e.Y);
                if (button != null)
                {
                    TabStripButton clickedButton = button.FarPointButton;
                    switch (clickedButton)
                    {
                        case TabStripButton.Next:
                        case TabStripButton.End:
                            Action action = GetActionMap().Get(SpreadActions.ShowActivateSheetDialog);
                            if (action != null)
                            {
                                action.PerformAction(this);
                            }
                            return;
                    }
                }
                if (tab != null)
                {
                    // Sheet tabs are activated unless a cell edit is in progress with Ctrl or
                    // Shift held. SheetTabClick is raised for any tab hit, including the add-sheet
                    // tab.
                    if (tab.SheetIndex < this.sheetViews.Count)
                    {
                        bool hasModifier = ((int)(Control.ModifierKeys & Keys.Control)) == (int)Keys.Control ||
                            ((int)(Control.ModifierKeys & Keys.Shift)) == (int)Keys.Shift;
                        if (!this.EditMode || !hasModifier)
                        {
                            SpreadWorkbookImpl workbook = this.spreadControl.Workbook;
                            if (workbook.AllSheetsVisibleOrSelected)
                            {
                                this.ActiveSheetIndex = tab.SheetIndex;
                            }
                            else
                            {
                                if (CanActivateSheet(((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).Sheets[tab.SheetIndex]))
                                    ((GrapeCity.Spreadsheet.ISheet)Sheets[tab.SheetIndex].Worksheet).Activate();
                            }
                        }
                    } 
                    this.Owner.RaiseSheetTabClick(tab.SheetIndex);
                }
            }
            // After the add-sheet tab is clicked, LeftTab is advanced one step at a time for as
            // long as a probe point near the body's trailing edge (offset by PageDownKeyCode)
            // still lands on a real sheet tab. The loop also stops if the setter leaves leftTab
            // unchanged or if LeftTab becomes 0. The drawing layer is fetched again after each
            // step.
            if (addTabClicked)
            {
                TabLayoutMap drawingLayer = this.GetDrawingLayer();
                GridLayout2 bodyLayout = this.GetViewportLayout(true);
                tab = drawingLayer.FindBarRing(bodyLayout.BodyX + (this.IsRightToLeftLayout() ? PageDownKeyCode : bodyLayout.BodyWidth - PageDownKeyCode), bodyLayout.BodyY);
                while (tab != null && (tab.SheetIndex > -1 && tab.SheetIndex < this.sheetViews.Count))
                {
                    int previousLeftTab = leftTab;
                    LeftTab++;
                    if (leftTab == previousLeftTab)
                    {
                        break;
                    }
                    activeWindowless = null;
                    drawingLayer = this.GetDrawingLayer();
                    if (LeftTab == 0)
                    {
                        break;
                    }
                    tab = drawingLayer.FindBarRing(bodyLayout.BodyX + (this.IsRightToLeftLayout() ? PageDownKeyCode : bodyLayout.BodyWidth - PageDownKeyCode), bodyLayout.BodyY);
                }
            }
            // Any modeless form is activated again after the click so it stays the active window.
            if (IsModelessFormShowing)
            {
                Form modelessForm = FindModelessForm(null);
                if (modelessForm != null)
                {
                    modelessForm.Activate();
                }
            }
            // Only a plain click that switched to another sheet triggers the refresh.
            if (refreshNeeded)
                RefreshUiState();
        }

        /// <summary>
        /// A chart sheet is refused while the formula editor reports CanCopy. Every other sheet
        /// type is always allowed.
        /// </summary>
        internal bool CanActivateSheet(GrapeCity.Spreadsheet.ISheet sheet)
        {
            if (sheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
            {
                IFormulaEditor2 editor = this.FormulaEditor;
                if (editor != null && editor.CanCopy)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Hides the filter list and then spreads the release to the parent view and the child
        /// views. Each call passes itself as source, so the callee skips the view that called it
        /// and the walk does not bounce back and forth between parent and child.
        /// </summary>
        private void ReleaseWorkbookLinks(SpreadView source)
        {
            if (this.InputState != null)
            {
                this.InputState.HideFilterList();
            }
            if (this.parentView2 != null && this.parentView2 != source)
                this.parentView2.ReleaseWorkbookLinks(this);
            if (this.childViews.Count > 0)
            {
                ArrayList children = this.GetChildWorkbooks();
                foreach (SpreadView child in children)
                {
                    if (child != source)
                        child.ReleaseWorkbookLinks(this);
                }
            }
        }

        /// <summary>
        /// Hit tests for the view.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <param name="y">The vertical coordinate.</param>
        /// <returns>The hit test information.</returns>
        public HitTestInformation HitTest(int x, int y)
        {
            // Delegates to HitTestAt with false and HitTestType.Empty.
            return HitTestAt(x, y, false, HitTestType.Empty);
        }

    }
}
