/*
 * Shows and hides the pivot-table filter drop-down for a cell, decides which text box acts as the
 * formula editor, and builds the keystroke-to-action tables for the grid's input modes.
 * ShowPivotFilterMenu and OnFilterMenuClosed share PivotFilterMenuState.ActiveMenu and its Tag.
 * Show writes a tuple describing the cell into Tag, and the Closed handler keeps or clears it
 * depending on where the closing click landed. That decides whether the next Show call opens a
 * menu or only resets the Tag. CanEditFormula reads FormulaEditor to judge whether a formula can
 * be typed now. Each key map factory returns a new InputMap, and several take a defaultActiveCell
 * flag that changes the actions bound to Back, Delete, F2 and F4.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region ShowPivotFilterMenu

        /// <summary>
        /// Opens the pivot filter menu below the cell's row, or above it when there is no room, and
        /// aligns it to the cell's column edge. The same call closes the menu when it is already
        /// open, so repeated calls toggle it. When the menu was just closed by a click on the
        /// cell's own reserved location, the call only resets state and opens nothing.
        /// </summary>
        internal void ShowPivotFilterMenu(
            SheetView sheetView
            , int row, int column
            , int visibleRow, int visibleColumn
            , Rectangle displayRectangle
            , GrapeCity.Spreadsheet.PivotTables.IPivotTableCellType pivotCellType)
        {
            // Only one menu is tracked at a time, so an existing menu decides whether this call
            // opens, closes or does nothing.
            var host = PivotFilterMenuState.ActiveMenu;
            if (host != null)
            {
                if (host.Visible)
                {
                    // Do not show the popup host that already is showing
                    host.Close();
                    return;
                }
                else
                {
                    // A Tag that survives a hidden menu means OnFilterMenuClosed found that the
                    // closing click hit the cell type's reserved location. Clearing it and
                    // returning keeps that same click from reopening the menu, and the following
                    // call opens it normally.
                    var info = host.Tag as Tuple<Rectangle, CellType.IEditor, SheetView, int, int>;
                    if (info != null)
                    {
                        host.Tag = null;
                        return;
                    }
                }
            }

            // A worksheet locked against pivot table changes gets no menu at all.
            if (!IsSheetUnlockedFor(sheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.PivotTables))
                return;

            // Position of cell type
            var ctStart = GetRowPaneSegment(row, visibleRow);
            var ctVisibleColumn = GetColumnPaneSegment(column, visibleColumn);
            // A new PivotFieldMenu replaces ActiveMenu whenever filter fields are found. When none
            // are found, host keeps the earlier menu, if there was one.
            var filterFields = GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetFilterPivotFields(sheetView.AsWorksheet(), visibleRow, visibleColumn);
            if (filterFields != null)
                host = PivotFilterMenuState.ActiveMenu = new PivotFieldMenu(sheetView, filterFields);
            // There are no filter fields and no earlier menu, so there is nothing to show.
            if (host == null)
                return;

            var screenRect = Screen.GetWorkingArea(sheetView.RalraNo);

            // This is the control's client area in screen coordinates, not the cell. Its Y is the
            // control's top edge on screen, used to test whether the menu would run off the
            // screen.
            var cellRect = spreadControl.RectangleToScreen(spreadControl.ClientRectangle);
            var hostPreferredSize = host.GetPreferredSize(Size.Empty);
            var heightOver = 0;
            // The cell's display rectangle, cell type, sheet and visible row and column are stored
            // before Show, so that OnFilterMenuClosed can hit-test the closing click against the
            // same cell.
            host.Tag = Tuple.Create(displayRectangle, (CellType.IEditor)pivotCellType, sheetView, visibleRow, visibleColumn);
            // The menu flips above the row when its bottom would pass the working-area height, but
            // only if the screen is taller than the menu. For example, with the control at screen
            // Y 500, a row segment Start 200 and Count 20, a menu 300 tall and a screen height of
            // 900, 500+200+20+300 = 1020 > 900, so heightOver = 320. The menu's top becomes
            // 200+20-320 = -100, which puts its bottom at the row's top.
            if (cellRect.Y + ctStart.Start + ctStart.Count + hostPreferredSize.Height > screenRect.Height
                && screenRect.Height > hostPreferredSize.Height)
            {
                heightOver = hostPreferredSize.Height + ctStart.Count;
            }

            Point loc;
            // In right-to-left layout the menu's left edge sits at the column's start. Otherwise
            // its right edge lines up with the column's right edge.
            if (spreadControl.RightToLeft == RightToLeft.Yes)
            {
                loc = new Point(ctVisibleColumn.Start, ctStart.Start + ctStart.Count - heightOver);
            }
            else
            {
                // For example, a column Start of 100, a Width of 80 and a menu 150 wide give X =
                // 100+80-150 = 30.
                loc = new Point(ctVisibleColumn.Start + ctVisibleColumn.Width - hostPreferredSize.Width, ctStart.Start + ctStart.Count - heightOver);
            }
            host.Show(spreadControl, loc, ToolStripDropDownDirection.Default);

            // The handler is attached on every showing and removes itself in OnFilterMenuClosed,
            // so subscriptions do not pile up across showings.
            host.Closed += new ToolStripDropDownClosedEventHandler(OnFilterMenuClosed);
            host.Focus();
        }

        /// <summary>
        /// Decides whether the menu's Tag survives the close. The Tag is kept only when the menu
        /// was dismissed by a click inside the application that landed on the cell type's reserved
        /// location. That survival is what tells the next ShowPivotFilterMenu call to skip
        /// reopening.
        /// </summary>
        private void OnFilterMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            var popup = sender as ContextMenuStrip;
            popup.Closed -= OnFilterMenuClosed;
            object editor = null;
            // Any close reason other than a click in the application, or a missing spread control,
            // leaves editor null, so the Tag is cleared below.
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && spreadControl != null)
            {
                var info = popup.Tag as Tuple<Rectangle, CellType.IEditor, SheetView, int, int>;
                if (info != null)
                {
                    // Item4 and Item5 are the visible row and column stored by
                    // ShowPivotFilterMenu. They give the cell's style, so the hit test uses the
                    // same appearance the cell is drawn with.
                    GrapeCity.Spreadsheet.StyleFormat style = info.Item3.GetStyleFormat(info.Item4, info.Item5);
                    var appearance = CreateCellAppearance(ref style);
                    var g = this.spreadControl.CreateGraphics();
                    // The current mouse position is turned into control client coordinates, which
                    // are the coordinates the stored display rectangle uses.
                    var ptl = this.spreadControl.PointToClient(Control.MousePosition);
                    // A non-null result means the click fell on the cell type's reserved location.
                    editor = info.Item2.IsReservedLocation(g, ptl.X, ptl.Y, info.Item1, appearance, null, ScaleDimensionX);
                    g.Dispose();
                }
            }
            // Clearing Tag lets the next ShowPivotFilterMenu call open a menu instead of treating
            // it as the closing click.
            if (editor == null)
            {
                popup.Tag = null;
            }
        }

        #endregion

        #region FormulaTextBox

        /// <summary>
        /// Picks the text box that formula input should go to, in priority order. A shown modeless
        /// form supplies its active inner text box. Otherwise the focused in-cell editor wins.
        /// Otherwise activeFormulaBox or the in-cell editor is used, unless formulaEditor itself
        /// has focus. In every remaining case formulaEditor is returned, which may be null.
        /// </summary>
        internal IFormulaEditor2 FormulaEditor
        {
            get
            {
                if (this.IsModelessFormShowing)
                {
                    // When no owner form is found, control falls through to return formulaEditor.
                    var form = (ModelessFormBase)this.FindModelessOwnerForm();
                    if (form != null)
                    {
                        return form.ActiveInnerTextBox;
                    }
                }
                else
                {
                    var fe = editorControl as IFormulaEditor2;
                    if (fe != null)
                    {
                        if (editorControl.ContainsFocus)
                        {
                            return fe;
                        }
                        else if (formulaEditor == null || !formulaEditor.Focused)
                        {
                            IFormulaEditor2 ne = this.activeFormulaBox;
                            return ne ?? fe;
                        }
                    }
                }
                return formulaEditor;
            }
        }

        /// <summary>
        /// True only when an editor exists, is enabled and, if it is a TextBoxBase, is not
        /// read-only. The current sheet view must also have no custom row order, and its data model
        /// must implement IExpressionSupport. Any failed check returns false.
        /// </summary>
        internal bool CanEditFormula()
        {
            var editor = FormulaEditor;
            if (editor != null)
            {
                var tbx = (Control)editor;
                if (tbx.Enabled)
                {
                    var tbxb = tbx as TextBoxBase;
                    // Editors that are not TextBoxBase have no ReadOnly flag and pass this check.
                    if (tbxb == null || !tbxb.ReadOnly)
                    {
                        var view = GetSheetView();
                        return view != null && !view.hasCustomRowOrder && view.DataModel is Model.IExpressionSupport;
                    }
                }
            }
            return false;
        }
        #endregion

        #region GetInputMap

        /// <summary>
        /// Builds the base key map. With defaultActiveCell true, Back starts editing, F4 shows the
        /// sub-editor and Delete is left unbound. With it false, Back clears the cell, F4 rotates
        /// the reference and Delete clears the selected cells' data.
        /// </summary>
        private static InputMap CreateDefaultKeyMap(bool defaultActiveCell = true)
        {
            var map = new InputMap(true);

            if (!defaultActiveCell)
            {
                map.Put(new Keystroke(Keys.Back, 0), SpreadActions.ClearCell);
            }
            else
            {
                map.Put(new Keystroke(Keys.Back, 0), SpreadActions.StartEditing);
            }
            map.Put(new Keystroke(Keys.Enter, 0), SpreadActions.StartEditing);

            // This keystroke is built from a character rather than a key code, so it matches the
            // typed '=' whatever physical key produced it.
            map.Put(new Keystroke('='), SpreadActions.StartEditingFormula);

            map.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            map.Put(new Keystroke(Keys.V, Keys.Control), SpreadActions.ClipboardPasteAll);
            map.Put(new Keystroke(Keys.X, Keys.Control), SpreadActions.ClipboardCut);

            // Ctrl+Insert, Shift+Delete and Shift+Insert repeat copy, cut and paste on the
            // alternative clipboard keys.
            map.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);

            map.Put(new Keystroke(Keys.Delete, Keys.Shift), SpreadActions.ClipboardCut);
            map.Put(new Keystroke(Keys.Insert, Keys.Shift), SpreadActions.ClipboardPasteAll);

            if (defaultActiveCell)
                map.Put(new Keystroke(Keys.F4, 0), SpreadActions.ShowSubEditor);
            else
                map.Put(new Keystroke(Keys.F4, 0), SpreadActions.RotateReference);

            map.Put(new Keystroke(Keys.Space, Keys.Shift), SpreadActions.SelectRow);

            map.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            map.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);

            if (!defaultActiveCell)
            {
                map.Put(new Keystroke(Keys.Delete, 0), SpreadActions.ClearSelectedCellsData);
            }

            return map;
        }
        /// <summary>
        /// Builds the key map used while a cell is being edited. Plain and Ctrl arrows move the
        /// active cell, and Shift or Ctrl+Shift extend the selection. Enter stops editing, Escape
        /// cancels and Tab wraps across columns. The defaultActiveCell flag swaps F2 and F4.
        /// </summary>
        private static InputMap CreateNavigationKeyMap(bool defaultActiveCell = true)
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.Up, 0), SpreadActions.MoveToPreviousRow);
            map.Put(new Keystroke(Keys.Down, 0), SpreadActions.MoveToNextRow);
            map.Put(new Keystroke(Keys.Left, 0), SpreadActions.MoveToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, 0), SpreadActions.MoveToNextColumnVisual);

            map.Put(new Keystroke(Keys.Up, Keys.Shift), SpreadActions.ExtendToPreviousRow);
            map.Put(new Keystroke(Keys.Down, Keys.Shift), SpreadActions.ExtendToNextRow);
            map.Put(new Keystroke(Keys.Left, Keys.Shift), SpreadActions.ExtendToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, Keys.Shift), SpreadActions.ExtendToNextColumnVisual);

            // In this map Ctrl+arrow is bound to the same single-step moves as the plain arrows,
            // and Ctrl+Shift+arrow to the same single-step extends as Shift+arrow.
            map.Put(new Keystroke(Keys.Up, Keys.Control), SpreadActions.MoveToPreviousRow);
            map.Put(new Keystroke(Keys.Down, Keys.Control), SpreadActions.MoveToNextRow);
            map.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.MoveToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.MoveToNextColumnVisual);

            map.Put(new Keystroke(Keys.Up, Keys.Control | Keys.Shift), SpreadActions.ExtendToPreviousRow);
            map.Put(new Keystroke(Keys.Down, Keys.Control | Keys.Shift), SpreadActions.ExtendToNextRow);
            map.Put(new Keystroke(Keys.Left, Keys.Control | Keys.Shift), SpreadActions.ExtendToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, Keys.Control | Keys.Shift), SpreadActions.ExtendToNextColumnVisual);

            map.Put(new Keystroke(Keys.PageUp, 0), SpreadActions.MoveToPreviousPageOfRows);
            map.Put(new Keystroke(Keys.PageDown, 0), SpreadActions.MoveToNextPageOfRows);
            map.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToPreviousPageOfColumns);
            map.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToNextPageOfColumns);

            map.Put(new Keystroke(Keys.PageUp, Keys.Shift), SpreadActions.ExtendToPreviousPageOfRows);
            map.Put(new Keystroke(Keys.PageDown, Keys.Shift), SpreadActions.ExtendToNextPageOfRows);
            map.Put(new Keystroke(Keys.PageUp, Keys.Control | Keys.Shift), SpreadActions.ExtendToPreviousPageOfColumns);
            map.Put(new Keystroke(Keys.PageDown, Keys.Control | Keys.Shift), SpreadActions.ExtendToNextPageOfColumns);

            map.Put(new Keystroke(Keys.Home, 0), SpreadActions.MoveToFirstColumn);
            map.Put(new Keystroke(Keys.End, 0), SpreadActions.MoveToLastColumn);

            map.Put(new Keystroke(Keys.Home, Keys.Control), SpreadActions.MoveToFirstCell);
            map.Put(new Keystroke(Keys.End, Keys.Control), SpreadActions.MoveToLastCell);

            map.Put(new Keystroke(Keys.Home, Keys.Shift), SpreadActions.ExtendToFirstColumn);
            map.Put(new Keystroke(Keys.End, Keys.Shift), SpreadActions.ExtendToLastColumn);
            map.Put(new Keystroke(Keys.Home, Keys.Control | Keys.Shift), SpreadActions.ExtendToFirstCell);
            map.Put(new Keystroke(Keys.End, Keys.Control | Keys.Shift), SpreadActions.ExtendToLastCell);

            map.Put(new Keystroke(Keys.Space, Keys.Control), SpreadActions.SelectColumn);
            map.Put(new Keystroke(Keys.Space, Keys.Control | Keys.Shift), SpreadActions.SelectSheet);

            map.Put(new Keystroke(Keys.Escape, 0), SpreadActions.CancelEditing);

            map.Put(new Keystroke(Keys.Enter, 0), SpreadActions.StopEditing);
            // Ctrl+Shift+Enter ends editing through a separate action from plain Enter.
            map.Put(new Keystroke(Keys.Enter, Keys.Control | Keys.Shift), SpreadActions.CSEStopEditing);

            map.Put(new Keystroke(Keys.Tab, 0), SpreadActions.MoveToNextColumnWrap);
            map.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);

            // F2 here is the reverse of Back in the default map: true binds ClearCell and false
            // binds StartEditing.
            if (defaultActiveCell)
            {
                map.Put(new Keystroke(Keys.F2, 0), SpreadActions.ClearCell);
            }
            else
            {
                map.Put(new Keystroke(Keys.F2, 0), SpreadActions.StartEditing);
            }

            // The AutoSum key depends on the input language at the moment this method runs.
            // Japanese gets Alt+Shift+OemMinus, and every other language gets Alt+Oemplus. The
            // action is given by the name string "AutoSum" rather than a SpreadActions member.
            if ("jpn".Equals(System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
            {
                map.Put(new Keystroke(Keys.OemMinus, Keys.Alt | Keys.Shift), "AutoSum");
            }
            else
            {
                map.Put(new Keystroke(Keys.Oemplus, Keys.Alt), "AutoSum");
            }

            map.Put(new Keystroke(Keys.F3, 0), SpreadActions.DateTimeNow);
            if (defaultActiveCell)
                map.Put(new Keystroke(Keys.F4, 0), SpreadActions.ShowSubEditor);
            else
                map.Put(new Keystroke(Keys.F4, 0), SpreadActions.RotateReference);

            // Alt+Down and Alt+Up both open a combo list, and neither closes it.
            map.Put(new Keystroke(Keys.Down, Keys.Alt), SpreadActions.ComboShowList);
            map.Put(new Keystroke(Keys.Up, Keys.Alt), SpreadActions.ComboShowList);

            return map;
        }
        /// <summary>
        /// Only copy, undo and redo are bound, with no cut or paste, so these keys cannot change
        /// cell contents through the clipboard.
        /// </summary>
        private static InputMap CreateClipboardKeyMap()
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            map.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);

            map.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            map.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);
            return map;
        }
        /// <summary>
        /// Uses the same keys as navigation, but each binding scrolls the view instead of moving
        /// the active cell. No Shift, editing or clipboard keys are bound.
        /// </summary>
        private static InputMap CreateScrollKeyMap()
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.Up, 0), SpreadActions.ScrollToPreviousRow);
            map.Put(new Keystroke(Keys.Down, 0), SpreadActions.ScrollToNextRow);
            map.Put(new Keystroke(Keys.Left, 0), SpreadActions.ScrollToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, 0), SpreadActions.ScrollToNextColumnVisual);

            map.Put(new Keystroke(Keys.PageUp, 0), SpreadActions.ScrollToPreviousPageOfRows);
            map.Put(new Keystroke(Keys.PageDown, 0), SpreadActions.ScrollToNextPageOfRows);
            map.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.ScrollToPreviousPageOfColumns);
            map.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.ScrollToNextPageOfColumns);

            map.Put(new Keystroke(Keys.Home, 0), SpreadActions.ScrollToFirstColumn);
            map.Put(new Keystroke(Keys.End, 0), SpreadActions.ScrollToLastColumn);

            map.Put(new Keystroke(Keys.Home, Keys.Control), SpreadActions.ScrollToFirstCell);
            map.Put(new Keystroke(Keys.End, Keys.Control), SpreadActions.ScrollToLastCell);
            return map;
        }

        /// <summary>
        /// A reduced default map for combo cells. Enter and '=' start editing, Alt+arrows open the
        /// list, F4 always shows the sub-editor, and undo and redo are kept. It binds no clipboard
        /// or Back keys.
        /// </summary>
        private static InputMap CreateComboEditorKeyMap()
        {
            InputMap map = new InputMap(true);

            map.Put(new Keystroke(Keys.Enter, 0), SpreadActions.StartEditing);

            map.Put(new Keystroke('='), SpreadActions.StartEditingFormula);

            map.Put(new Keystroke(Keys.Down, Keys.Alt), SpreadActions.ComboShowList);
            map.Put(new Keystroke(Keys.Up, Keys.Alt), SpreadActions.ComboShowList);

            map.Put(new Keystroke(Keys.F4, 0), SpreadActions.ShowSubEditor);

            map.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            map.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);
            return map;
        }

        /// <summary>
        /// Matches the navigation map built with defaultActiveCell true, minus the Shift extends,
        /// Space selections and AutoSum. F2, F3 and F4 are fixed to clearing, inserting the date
        /// and time, and showing the sub-editor.
        /// </summary>
        private static InputMap CreateFullEditKeyMap()
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.Up, 0), SpreadActions.MoveToPreviousRow);
            map.Put(new Keystroke(Keys.Down, 0), SpreadActions.MoveToNextRow);
            map.Put(new Keystroke(Keys.Left, 0), SpreadActions.MoveToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, 0), SpreadActions.MoveToNextColumnVisual);

            map.Put(new Keystroke(Keys.Up, Keys.Control), SpreadActions.MoveToPreviousRow);
            map.Put(new Keystroke(Keys.Down, Keys.Control), SpreadActions.MoveToNextRow);
            map.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.MoveToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.MoveToNextColumnVisual);

            map.Put(new Keystroke(Keys.PageUp, 0), SpreadActions.MoveToPreviousPageOfRows);
            map.Put(new Keystroke(Keys.PageDown, 0), SpreadActions.MoveToNextPageOfRows);
            map.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToPreviousPageOfColumns);
            map.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToNextPageOfColumns);

            map.Put(new Keystroke(Keys.Home, 0), SpreadActions.MoveToFirstColumn);
            map.Put(new Keystroke(Keys.End, 0), SpreadActions.MoveToLastColumn);

            map.Put(new Keystroke(Keys.Home, Keys.Control), SpreadActions.MoveToFirstCell);
            map.Put(new Keystroke(Keys.End, Keys.Control), SpreadActions.MoveToLastCell);

            map.Put(new Keystroke(Keys.Escape, 0), SpreadActions.CancelEditing);

            map.Put(new Keystroke(Keys.Enter, 0), SpreadActions.StopEditing);
            map.Put(new Keystroke(Keys.Enter, Keys.Control | Keys.Shift), SpreadActions.CSEStopEditing);

            map.Put(new Keystroke(Keys.Tab, 0), SpreadActions.MoveToNextColumnWrap);
            map.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);

            map.Put(new Keystroke(Keys.F2, 0), SpreadActions.ClearCell);
            map.Put(new Keystroke(Keys.F3, 0), SpreadActions.DateTimeNow);
            map.Put(new Keystroke(Keys.F4, 0), SpreadActions.ShowSubEditor);

            map.Put(new Keystroke(Keys.Down, Keys.Alt), SpreadActions.ComboShowList);
            map.Put(new Keystroke(Keys.Up, Keys.Alt), SpreadActions.ComboShowList);

            return map;
        }
        /// <summary>
        /// Has the same four bindings as CreateClipboardKeyMap. Each call returns a separate
        /// instance.
        /// </summary>
        private static InputMap CreateCopyUndoKeyMap()
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            map.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);

            map.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            map.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);

            return map;
        }
        /// <summary>
        /// Up, Down, PageUp, PageDown, Home and End change the selected item, while Left and Right
        /// only scroll columns.
        /// </summary>
        private static InputMap CreateListNavigationKeyMap()
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.Up, 0), SpreadActions.SelectPreviousItem);
            map.Put(new Keystroke(Keys.Down, 0), SpreadActions.SelectNextItem);
            map.Put(new Keystroke(Keys.Left, 0), SpreadActions.ScrollToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, 0), SpreadActions.ScrollToNextColumnVisual);

            map.Put(new Keystroke(Keys.PageUp, 0), SpreadActions.SelectPreviousPageOfItems);
            map.Put(new Keystroke(Keys.PageDown, 0), SpreadActions.SelectNextPageOfItems);

            map.Put(new Keystroke(Keys.Home, 0), SpreadActions.SelectFirstItem);
            map.Put(new Keystroke(Keys.End, 0), SpreadActions.SelectLastItem);
            return map;
        }
        /// <summary>
        /// Has the same copy, undo and redo bindings as CreateClipboardKeyMap, in a new instance.
        /// </summary>
        private static InputMap CreateClipboardHistoryKeyMap()
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            map.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);

            map.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            map.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);

            return map;
        }
        /// <summary>
        /// Works like the list map, but the keys move between items instead of selecting them.
        /// </summary>
        private static InputMap CreateItemNavigationKeyMap()
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.Up, 0), SpreadActions.MoveToPreviousItem);
            map.Put(new Keystroke(Keys.Down, 0), SpreadActions.MoveToNextItem);
            map.Put(new Keystroke(Keys.Left, 0), SpreadActions.ScrollToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right, 0), SpreadActions.ScrollToNextColumnVisual);

            map.Put(new Keystroke(Keys.PageUp, 0), SpreadActions.MoveToPreviousPageOfItems);
            map.Put(new Keystroke(Keys.PageDown, 0), SpreadActions.MoveToNextPageOfItems);

            map.Put(new Keystroke(Keys.Home, 0), SpreadActions.MoveToFirstItem);
            map.Put(new Keystroke(Keys.End, 0), SpreadActions.MoveToLastItem);

            // Space toggles the current item, a binding the list navigation map lacks.
            map.Put(new Keystroke(Keys.Space, 0), SpreadActions.ToggleItem);
            return map;
        }
        /// <summary>
        /// Has the same four bindings as CreateClipboardKeyMap, returned as its own instance.
        /// </summary>
        private static InputMap CreateUndoClipboardKeyMap()
        {
            InputMap map = new InputMap();

            map.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            map.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);

            map.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            map.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);

            return map;
        }
        #endregion
    }
}
