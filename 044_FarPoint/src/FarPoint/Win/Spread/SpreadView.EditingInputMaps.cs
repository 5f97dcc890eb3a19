/*
 * Builds the keyboard maps a sheet view uses in each of its states (cell editing, navigation,
 * scroll-only, clipboard-only, combo cells, plain cells and three kinds of list) and works out
 * which formula editor currently has the user's attention. Each factory method returns a new
 * InputMap that binds Keystroke values to SpreadActions names, or in one case to the literal
 * action name "AutoSum". Several factories take a useSubEditor flag that swaps the actions on
 * Backspace, Delete, F2 and F4. ActiveCellEditor picks the active editor, and
 * CanUseExpressionEditing uses that editor, the SheetView and its data model to decide whether
 * expression editing is possible. OnEditorDropDownClosed runs when an editor's context menu closes
 * and keeps or clears the selection info stored in the menu's Tag.
 */
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The object that allows the user to view the contents of a Spread component. 
    /// This object is created by the Spread component when it is initialized.
    /// Use methods and properties of the object to manipulate the view of the sheet.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region Key Action Inputmaps

        /// <summary>
        /// Handles an editor context menu closing. The menu's Tag carries a Tuple of the editor
        /// rectangle, the editor, the SheetView, the row and the column. The Tag survives only when
        /// the menu closed from a click in the application and the editor reports that the mouse is
        /// on a reserved location. In every other case the Tag is set to null.
        /// </summary>
        private void OnEditorDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            var menu = sender as ContextMenuStrip;
            // The handler detaches itself on its first run, so it has to be attached again each
            // time the drop-down is shown if it should keep running.
            menu.Closed -= this.OnEditorDropDownClosed;

            object reserved = null;
            // Only a close caused by a click elsewhere in the application can mean the click hit
            // the editor itself, and the hit test needs spreadControl for graphics and
            // coordinates. For any other close reason, or without a control, reserved stays null
            // and the Tag is cleared.
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && this.spreadControl != null)
            {
                var info = menu.Tag as Tuple<Rectangle, IEditor, SheetView, int, int>;
                if (info != null)
                {
                    // Item3 is the sheet, and Item4 and Item5 are the row and column. Their style
                    // is turned into an appearance so the editor's hit test uses the cell's
                    // formatting.
                    var style = info.Item3.GetStyleFormat(info.Item4, info.Item5);                 // Style, row, col
                    var extendData = StyleUtils.GetExtendData(ref style) as CellStyleInfo;         // ExtData
                    var appearance = this.CreateAppearance(ref style);                             // Appearance
                    var graphics = this.spreadControl.CreateGraphics();                            // Graphics
                    // Control.MousePosition is in screen coordinates. PointToClient converts it to
                    // spreadControl's client coordinates before it is tested against the rectangle
                    // in Item1.
                    var location = this.spreadControl.PointToClient(Control.MousePosition);        // CurrentClientLocation
                    // The last argument passes the view's ScaleDimensionX. Any non-null result
                    // means the click landed on a reserved part of the editor.
                    reserved = info.Item2.IsReservedLocation(graphics, location.X, location.Y, info.Item1, appearance, null, ScaleDimensionX);
                    graphics.Dispose();
                }
            }

            // A null result covers both a hit test that found nothing and every case that skipped
            // the hit test. Clearing the Tag drops the stored menu info.
            if (reserved == null)
            {
                // Reset the menu chosen tag Info.
                menu.Tag = null;
            }
        }

        /// <summary>
        /// Resolves the editor that formula actions should act on. When a modeless form is showing,
        /// it returns that form's FormulaEditor. Otherwise it prefers the in-cell editor control
        /// when that control implements IFormulaEditor2 and has focus. Next it returns
        /// DrawingHelper, or the in-cell editor when DrawingHelper is null, as long as the formula
        /// text box does not have focus. In all remaining cases it returns formulaTextBox, which
        /// may itself be null.
        /// </summary>
        internal IFormulaEditor2 ActiveCellEditor
        {
            get
            {
                // If the modeless form cannot be found, the getter skips the in-cell editor check
                // and returns formulaTextBox.
                if (IsModelessFormShowing)
                {
                    var form = (ModelessFormBase)this.FindModelessFormBase();
                    if (form != null)
                    {
                        return form.FormulaEditor;
                    }
                }
                else
                {
                    var editor = this.editorControl as IFormulaEditor2;
                    if (editor != null)
                    {
                        // Focus decides the result. If the editor control contains focus, it wins.
                        // If the formula text box is missing or unfocused, DrawingHelper takes
                        // priority over the editor. If the formula text box is focused, control
                        // falls through to the return below.
                        if (this.editorControl.ContainsFocus)
                            return editor;
                        else if ((formulaTextBox == null) || (!formulaTextBox.Focused))
                            return DrawingHelper ?? editor;
                    }
                }

                // Reached when no modeless editor was found, when editorControl is not an
                // IFormulaEditor2, or when the formula text box holds focus.
                return this.formulaTextBox;
            }
        }

        /// <summary>
        /// Check whether the current cell is editable. 
        /// </summary>
        internal bool CanUseExpressionEditing()
        {
            // Expression editing needs all of the following in turn: an active editor, an enabled
            // editor control, a text box that is not read-only (editors that are not text boxes
            // skip this check), an existing sheet whose isStateChanged flag is false, and a data
            // model that implements IExpressionSupport.
            var editor = this.ActiveCellEditor;                                     // Editor
            if (editor != null)
            {
                // The resolved editor is treated as a Control so its Enabled state can be read.
                var editControl = (Control)editor;                                  // EditControl
                if (editControl.Enabled)
                {
                    var textBox = editControl as TextBoxBase;                       // TextBoxBase
                    if (textBox == null || !textBox.ReadOnly)
                    {
                        var sheet = GetSheetView();                                 // SheetView
                        // Example: a writable, enabled in-cell text box on a sheet whose data
                        // model does not implement IExpressionSupport still yields false.
                        return sheet != null && !sheet.isStateChanged && sheet.DataModel is IExpressionSupport;
                    }
                }
            }
            // Reached when there is no editor, when the editor control is disabled, or when it is
            // a read-only text box.
            return false;
        }

        /// <summary>
        /// Builds the map for a cell that is not being edited. Unlike most other factories here, it
        /// passes DefaultEnabled to the InputMap constructor. With useSubEditor true, Backspace
        /// starts editing, F4 shows the sub-editor and Delete is left unbound. With useSubEditor
        /// false, Backspace clears the cell, F4 rotates the reference and Delete clears the data in
        /// the selected cells.
        /// </summary>
        private static InputMap CreateEditingInputMap(bool useSubEditor = DefaultEnabled)
        {
            var c = new InputMap(DefaultEnabled);
            if (!useSubEditor)
            {
                c.Put(new Keystroke(Keys.Back, Keys.None), SpreadActions.ClearCell);
            }
            else
            {
                c.Put(new Keystroke(Keys.Back, Keys.None), SpreadActions.StartEditing);
            }
            c.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.StartEditing);
            // This is a character keystroke rather than a key code, so typing '=' starts formula
            // editing whatever physical key produces it.
            c.Put(new Keystroke('='), SpreadActions.StartEditingFormula);
            c.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.V, Keys.Control), SpreadActions.ClipboardPasteAll);
            c.Put(new Keystroke(Keys.X, Keys.Control), SpreadActions.ClipboardCut);
            // Ctrl+Insert, Shift+Delete and Shift+Insert repeat copy, cut and paste on the
            // alternate Windows keys, alongside Ctrl+C, Ctrl+X and Ctrl+V above.
            c.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Delete, Keys.Shift), SpreadActions.ClipboardCut);
            c.Put(new Keystroke(Keys.Insert, Keys.Shift), SpreadActions.ClipboardPasteAll);
            if (useSubEditor)
            {
                c.Put(new Keystroke(Keys.F4, Keys.None), SpreadActions.ShowSubEditor);
            }
            else
            {
                c.Put(new Keystroke(Keys.F4, Keys.None), SpreadActions.RotateReference);
            }
            // Shift+Space selects the row. The navigation map binds Ctrl+Space to the column and
            // Ctrl+Shift+Space to the whole sheet.
            c.Put(new Keystroke(Keys.Space, Keys.Shift), SpreadActions.SelectRow);
            c.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            c.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);
            if (!useSubEditor)
            {
                c.Put(new Keystroke(Keys.Delete, Keys.None), SpreadActions.ClearSelectedCellsData);
            }
            return c;
        }

        /// <summary>
        /// Builds the main navigation and editing map. Arrow, PageUp/PageDown and Home/End keys are
        /// bound without modifiers, with Ctrl, with Shift and with Ctrl+Shift. Shift variants
        /// extend the selection and the others move it. Ctrl+arrow maps to the same move actions as
        /// the plain arrow.
        /// </summary>
        private static InputMap CreateNavigationInputMap(bool useSubEditor = DefaultEnabled)
        {
            var c = new InputMap();
            //navigation - scrolling - selecting
            c.Put(new Keystroke(Keys.Up, Keys.None), SpreadActions.MoveToPreviousRow);
            c.Put(new Keystroke(Keys.Down, Keys.None), SpreadActions.MoveToNextRow);
            c.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumnVisual);
            c.Put(new Keystroke(Keys.Up, Keys.Shift), SpreadActions.ExtendToPreviousRow);
            c.Put(new Keystroke(Keys.Down, Keys.Shift), SpreadActions.ExtendToNextRow);
            c.Put(new Keystroke(Keys.Left, Keys.Shift), SpreadActions.ExtendToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.Shift), SpreadActions.ExtendToNextColumnVisual);
            c.Put(new Keystroke(Keys.Up, Keys.Control), SpreadActions.MoveToPreviousRow);
            c.Put(new Keystroke(Keys.Down, Keys.Control), SpreadActions.MoveToNextRow);
            c.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.MoveToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.MoveToNextColumnVisual);
            c.Put(new Keystroke(Keys.Up, Keys.Shift | Keys.Control), SpreadActions.ExtendToPreviousRow);
            c.Put(new Keystroke(Keys.Down, Keys.Shift | Keys.Control), SpreadActions.ExtendToNextRow);
            c.Put(new Keystroke(Keys.Left, Keys.Shift | Keys.Control), SpreadActions.ExtendToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.Shift | Keys.Control), SpreadActions.ExtendToNextColumnVisual);
            c.Put(new Keystroke(Keys.PageUp, Keys.None), SpreadActions.MoveToPreviousPageOfRows);
            c.Put(new Keystroke(Keys.PageDown, Keys.None), SpreadActions.MoveToNextPageOfRows);
            // PageUp and PageDown move by rows on their own and by columns with Ctrl. Shift turns
            // both forms into selection extension.
            c.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToPreviousPageOfColumns);
            c.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToNextPageOfColumns);
            c.Put(new Keystroke(Keys.PageUp, Keys.Shift), SpreadActions.ExtendToPreviousPageOfRows);
            c.Put(new Keystroke(Keys.PageDown, Keys.Shift), SpreadActions.ExtendToNextPageOfRows);
            c.Put(new Keystroke(Keys.PageUp, Keys.Shift | Keys.Control), SpreadActions.ExtendToPreviousPageOfColumns);
            c.Put(new Keystroke(Keys.PageDown, Keys.Shift | Keys.Control), SpreadActions.ExtendToNextPageOfColumns);
            // Home and End work on columns alone and on the first or last cell with Ctrl. Shift
            // extends in the same way.
            c.Put(new Keystroke(Keys.Home, Keys.None), SpreadActions.MoveToFirstColumn);
            c.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.MoveToLastColumn);
            c.Put(new Keystroke(Keys.Home, Keys.Control), SpreadActions.MoveToFirstCell);
            c.Put(new Keystroke(Keys.End, Keys.Control), SpreadActions.MoveToLastCell);
            c.Put(new Keystroke(Keys.Home, Keys.Shift), SpreadActions.ExtendToFirstColumn);
            c.Put(new Keystroke(Keys.End, Keys.Shift), SpreadActions.ExtendToLastColumn);
            c.Put(new Keystroke(Keys.Home, Keys.Shift | Keys.Control), SpreadActions.ExtendToFirstCell);
            c.Put(new Keystroke(Keys.End, Keys.Shift | Keys.Control), SpreadActions.ExtendToLastCell);
            c.Put(new Keystroke(Keys.Space, Keys.Control), SpreadActions.SelectColumn);
            c.Put(new Keystroke(Keys.Space, Keys.Shift | Keys.Control), SpreadActions.SelectSheet);
            //editing
            c.Put(new Keystroke(Keys.Escape, Keys.None), SpreadActions.CancelEditing);
            c.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.StopEditing);
            c.Put(new Keystroke(Keys.Return, Keys.Shift | Keys.Control), SpreadActions.CSEStopEditing); //CSE Array
            // Tab and Shift+Tab use the wrapping column moves, unlike the arrow keys.
            c.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumnWrap);
            c.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
            // The flag maps F2 the opposite way to the editing map. With useSubEditor true, F2
            // clears the cell. With false, it starts editing.
            if (useSubEditor)
            {
                c.Put(new Keystroke(Keys.F2, Keys.None), SpreadActions.ClearCell);
            }
            else
            {
                c.Put(new Keystroke(Keys.F2, Keys.None), SpreadActions.StartEditing);
            }
            // The AutoSum key depends on the input language current when the map is built:
            // Shift+Alt+OemMinus for Japanese and Alt+Oemplus otherwise. Changing the input
            // language later does not change a map that has already been built.
            if ("jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
            {
                // AutoSum is bound by its literal action name rather than through a SpreadActions
                // member.
                c.Put(new Keystroke(Keys.OemMinus, Keys.Shift | Keys.Alt), "AutoSum");
            }
            else
            {
                c.Put(new Keystroke(Keys.Oemplus, Keys.Alt), "AutoSum");
            }
            c.Put(new Keystroke(Keys.F3, Keys.None), SpreadActions.DateTimeNow);
            // F4 follows the same flag rule as in the editing map: ShowSubEditor when useSubEditor
            // is true, RotateReference when it is false.
            if (useSubEditor)
            {
                c.Put(new Keystroke(Keys.F4, Keys.None), SpreadActions.ShowSubEditor);
            }
            else
            {
                c.Put(new Keystroke(Keys.F4, Keys.None), SpreadActions.RotateReference);
            }
            // Alt+Down and Alt+Up both open the combo list.
            c.Put(new Keystroke(Keys.Down, Keys.Alt), SpreadActions.ComboShowList);
            c.Put(new Keystroke(Keys.Up, Keys.Alt), SpreadActions.ComboShowList);

            return c;

        }

        /// <summary>
        /// Binds copy (Ctrl+C and Ctrl+Insert), undo and redo, with no cut or paste. These are the
        /// same four bindings built by CreateUndoCopyInputMap, CreateListCopyInputMap and
        /// CreateListUndoInputMap.
        /// </summary>
        private static InputMap CreateClipboardInputMap()
        {
            var c = new InputMap();
            c.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            c.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);
            return c;
        }

        /// <summary>
        /// Uses the same keys as the plain navigation moves but maps them to scroll actions. No
        /// Shift or Ctrl+Shift bindings are made, so this map never extends a selection.
        /// </summary>
        private static InputMap CreateScrollInputMap()
        {
            var c = new InputMap();
            c.Put(new Keystroke(Keys.Up, Keys.None), SpreadActions.ScrollToPreviousRow);
            c.Put(new Keystroke(Keys.Down, Keys.None), SpreadActions.ScrollToNextRow);
            c.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.ScrollToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.ScrollToNextColumnVisual);
            c.Put(new Keystroke(Keys.PageUp, Keys.None), SpreadActions.ScrollToPreviousPageOfRows);
            c.Put(new Keystroke(Keys.PageDown, Keys.None), SpreadActions.ScrollToNextPageOfRows);
            c.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.ScrollToPreviousPageOfColumns);
            c.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.ScrollToNextPageOfColumns);
            c.Put(new Keystroke(Keys.Home, Keys.None), SpreadActions.ScrollToFirstColumn);
            c.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.ScrollToLastColumn);
            c.Put(new Keystroke(Keys.Home, Keys.Control), SpreadActions.ScrollToFirstCell);
            c.Put(new Keystroke(Keys.End, Keys.Control), SpreadActions.ScrollToLastCell);
            return c;
        }

        /// <summary>
        /// Combo-cell map, built with DefaultEnabled like the editing map. Enter and '=' start
        /// editing, and F4 always shows the sub-editor because this factory takes no flag.
        /// </summary>
        private static InputMap CreateComboInputMap()
        {
            var c = new InputMap(DefaultEnabled);
            c.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.StartEditing);
            c.Put(new Keystroke('='), SpreadActions.StartEditingFormula);
            c.Put(new Keystroke(Keys.Down, Keys.Alt), SpreadActions.ComboShowList);
            c.Put(new Keystroke(Keys.Up, Keys.Alt), SpreadActions.ComboShowList);
            c.Put(new Keystroke(Keys.F4, Keys.None), SpreadActions.ShowSubEditor);
            c.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            c.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);
            return c;
        }

        /// <summary>
        /// Cell-editing map with the moves from the navigation map but no Shift-extend or Space
        /// selection bindings. F2, F3 and F4 are fixed to ClearCell, DateTimeNow and ShowSubEditor,
        /// and AutoSum is not bound.
        /// </summary>
        private static InputMap CreateCellInputMap()
        {
            var c = new InputMap();
            //navigation - scrolling - selecting
            c.Put(new Keystroke(Keys.Up, Keys.None), SpreadActions.MoveToPreviousRow);
            c.Put(new Keystroke(Keys.Down, Keys.None), SpreadActions.MoveToNextRow);
            c.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.MoveToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.MoveToNextColumnVisual);
            c.Put(new Keystroke(Keys.Up, Keys.Control), SpreadActions.MoveToPreviousRow);
            c.Put(new Keystroke(Keys.Down, Keys.Control), SpreadActions.MoveToNextRow);
            c.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.MoveToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.MoveToNextColumnVisual);
            c.Put(new Keystroke(Keys.PageUp, Keys.None), SpreadActions.MoveToPreviousPageOfRows);
            c.Put(new Keystroke(Keys.PageDown, Keys.None), SpreadActions.MoveToNextPageOfRows);
            c.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToPreviousPageOfColumns);
            c.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToNextPageOfColumns);
            c.Put(new Keystroke(Keys.Home, Keys.None), SpreadActions.MoveToFirstColumn);
            c.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.MoveToLastColumn);
            c.Put(new Keystroke(Keys.Home, Keys.Control), SpreadActions.MoveToFirstCell);
            c.Put(new Keystroke(Keys.End, Keys.Control), SpreadActions.MoveToLastCell);
            //editing
            c.Put(new Keystroke(Keys.Escape, Keys.None), SpreadActions.CancelEditing);
            c.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.StopEditing);
            c.Put(new Keystroke(Keys.Return, Keys.Shift | Keys.Control), SpreadActions.CSEStopEditing); //CSE Array
            c.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumnWrap);
            c.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnWrap);
            c.Put(new Keystroke(Keys.F2, Keys.None), SpreadActions.ClearCell);
            c.Put(new Keystroke(Keys.F3, Keys.None), SpreadActions.DateTimeNow);
            c.Put(new Keystroke(Keys.F4, Keys.None), SpreadActions.ShowSubEditor);
            c.Put(new Keystroke(Keys.Down, Keys.Alt), SpreadActions.ComboShowList);
            c.Put(new Keystroke(Keys.Up, Keys.Alt), SpreadActions.ComboShowList);
            return c;

        }

        /// <summary>
        /// Copy, undo and redo only. These are the same bindings as the clipboard map.
        /// </summary>
        private static InputMap CreateUndoCopyInputMap()
        {
            var c = new InputMap();
            //Copy, Redo, Undo
            c.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            c.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);
            return c;
        }

        /// <summary>
        /// List map in which Up/Down, PageUp/PageDown and Home/End select items, while Left and
        /// Right scroll horizontally instead of changing the item.
        /// </summary>
        private static InputMap CreateListSelectionInputMap()
        {
            var c = new InputMap();
            //navigation - scrolling - selecting
            c.Put(new Keystroke(Keys.Up, Keys.None), SpreadActions.SelectPreviousItem);
            c.Put(new Keystroke(Keys.Down, Keys.None), SpreadActions.SelectNextItem);
            c.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.ScrollToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.ScrollToNextColumnVisual);
            c.Put(new Keystroke(Keys.PageUp, Keys.None), SpreadActions.SelectPreviousPageOfItems);
            c.Put(new Keystroke(Keys.PageDown, Keys.None), SpreadActions.SelectNextPageOfItems);
            c.Put(new Keystroke(Keys.Home, Keys.None), SpreadActions.SelectFirstItem);
            c.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.SelectLastItem);
            return c;
        }

        /// <summary>
        /// Builds the same four copy, undo and redo bindings as CreateUndoCopyInputMap.
        /// </summary>
        private static InputMap CreateListCopyInputMap()
        {
            var c = new InputMap();
            //Copy, Redo, Undo
            c.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            c.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);
            return c;
        }

        /// <summary>
        /// List map that moves between items with Move actions rather than Select actions. Space
        /// toggles the current item, and Left and Right scroll horizontally.
        /// </summary>
        private static InputMap CreateListNavigationInputMap()
        {
            var c = new InputMap();
            //navigation - scrolling - selecting
            c.Put(new Keystroke(Keys.Up, Keys.None), SpreadActions.MoveToPreviousItem);
            c.Put(new Keystroke(Keys.Down, Keys.None), SpreadActions.MoveToNextItem);
            c.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.ScrollToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.ScrollToNextColumnVisual);
            c.Put(new Keystroke(Keys.PageUp, Keys.None), SpreadActions.MoveToPreviousPageOfItems);
            c.Put(new Keystroke(Keys.PageDown, Keys.None), SpreadActions.MoveToNextPageOfItems);
            c.Put(new Keystroke(Keys.Home, Keys.None), SpreadActions.MoveToFirstItem);
            c.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.MoveToLastItem);
            c.Put(new Keystroke(Keys.Space, Keys.None), SpreadActions.ToggleItem);
            return c;

        }

        /// <summary>
        /// Builds the same four copy, undo and redo bindings as CreateListCopyInputMap.
        /// </summary>
        private static InputMap CreateListUndoInputMap()
        {
            var c = new InputMap();
            //Copy, Redo, Undo
            c.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopy);
            c.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            c.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);
            return c;
        }

        /// <summary>
        /// List map that adds Shift bindings to the selecting keys. Shift with Up/Down,
        /// PageUp/PageDown or Home/End extends the item selection, while the unmodified keys
        /// replace it. Left and Right still only scroll.
        /// </summary>
        private static InputMap CreateListExtendInputMap()
        {
            var c = new InputMap();
            //navigation - scrolling - selecting
            c.Put(new Keystroke(Keys.Up, Keys.None), SpreadActions.SelectPreviousItem);
            c.Put(new Keystroke(Keys.Down, Keys.None), SpreadActions.SelectNextItem);
            c.Put(new Keystroke(Keys.Left, Keys.None), SpreadActions.ScrollToPreviousColumnVisual);
            c.Put(new Keystroke(Keys.Right, Keys.None), SpreadActions.ScrollToNextColumnVisual);
            c.Put(new Keystroke(Keys.Up, Keys.Shift), SpreadActions.ExtendToPreviousItem);
            c.Put(new Keystroke(Keys.Down, Keys.Shift), SpreadActions.ExtendToNextItem);
            c.Put(new Keystroke(Keys.PageUp, Keys.None), SpreadActions.SelectPreviousPageOfItems);
            c.Put(new Keystroke(Keys.PageDown, Keys.None), SpreadActions.SelectNextPageOfItems);
            c.Put(new Keystroke(Keys.PageUp, Keys.Shift), SpreadActions.ExtendToPreviousPageOfItems);
            c.Put(new Keystroke(Keys.PageDown, Keys.Shift), SpreadActions.ExtendToNextPageOfItems);
            c.Put(new Keystroke(Keys.Home, Keys.None), SpreadActions.SelectFirstItem);
            c.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.SelectLastItem);
            c.Put(new Keystroke(Keys.Home, Keys.Shift), SpreadActions.ExtendToFirstItem);
            c.Put(new Keystroke(Keys.End, Keys.Shift), SpreadActions.ExtendToLastItem);
            return c;
        }

        #endregion
    }
}
