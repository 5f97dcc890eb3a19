/*
 * Builds the keyboard and command tables for the spreadsheet view. InputMap objects bind Keystroke
 * values (a key plus modifiers) to action names from SpreadActions. An ActionMap binds those same
 * names to action objects, so a key press is resolved in two steps: first to a name, then to the
 * object that runs it. Three flat maps cover list-style navigation, an active shape and an active
 * child. The remaining factories return an empty map chained through Parent onto base maps, with
 * an extra layer on top chosen by a bTabMovesBack flag, and the ActionMap factory takes one flag
 * that swaps the classes handling clipboard cut, copy and paste.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region Maps

        #region Common InputMaps

        /// <summary>
        /// Builds a standalone list-style navigation map with no Parent assigned. Up and Down
        /// select the previous or next item, while Left and Right only scroll one column in visual
        /// order, so the horizontal keys map to scroll names, not select names. Shift extends the
        /// selection only on the vertical, paging and Home/End keys; Shift with Left or Right has
        /// no entry in this map.
        /// </summary>
        private static InputMap CreateNavigationInputMap()
        {
            InputMap map = new InputMap();

            // arrows
            map.Put(new Keystroke(Keys.Up), SpreadActions.SelectPreviousItem);
            map.Put(new Keystroke(Keys.Down), SpreadActions.SelectNextItem);
            map.Put(new Keystroke(Keys.Left), SpreadActions.ScrollToPreviousColumnVisual);
            map.Put(new Keystroke(Keys.Right), SpreadActions.ScrollToNextColumnVisual);
            map.Put(new Keystroke(Keys.Up, Keys.Shift), SpreadActions.ExtendToPreviousItem);
            map.Put(new Keystroke(Keys.Down, Keys.Shift), SpreadActions.ExtendToNextItem);

            // paging
            map.Put(new Keystroke(Keys.PageUp), SpreadActions.SelectPreviousPageOfItems);
            // PageDown selects the next page of items, and with Shift each paging key extends
            // rather than selects.
            map.Put(new Keystroke(Keys.PageDown), SpreadActions.SelectNextPageOfItems);
            map.Put(new Keystroke(Keys.PageUp, Keys.Shift), SpreadActions.ExtendToPreviousPageOfItems);
            map.Put(new Keystroke(Keys.PageDown, Keys.Shift), SpreadActions.ExtendToNextPageOfItems);

            // first/last
            map.Put(new Keystroke(Keys.Home), SpreadActions.SelectFirstItem);
            // End selects the last item; the ...WithData item actions registered in
            // CreateDefaultActionMap have no key in this map.
            map.Put(new Keystroke(Keys.End), SpreadActions.SelectLastItem);
            map.Put(new Keystroke(Keys.Home, Keys.Shift), SpreadActions.ExtendToFirstItem);
            map.Put(new Keystroke(Keys.End, Keys.Shift), SpreadActions.ExtendToLastItem);

            return map;
        }

        /// <summary>
        /// Builds the map used while a shape is active. The four arrow keys alone nudge the shape,
        /// with Control they resize it and with Alt (Left and Right only) they rotate it, so the
        /// modifier in the Keystroke is the only thing telling these three meanings apart. In
        /// CreateDefaultActionMap each nudge, resize and rotate name resolves to a
        /// ChildChangeUndoAction with a single +1 or -1 in one of five slots, so one press changes
        /// one quantity by one step.
        /// </summary>
        private static InputMap CreateShapeInputMap()
        {
            InputMap map = new InputMap();

            // cursor to move shape to in 1 px increments
            map.Put(new Keystroke(Keys.Up), SpreadActions.MoveShapeUp);
            map.Put(new Keystroke(Keys.Down), SpreadActions.MoveShapeDown);
            map.Put(new Keystroke(Keys.Left), SpreadActions.MoveShapeLeft);
            map.Put(new Keystroke(Keys.Right), SpreadActions.MoveShapeRight);

            // tab to activate the next/previous shape
            map.Put(new Keystroke(Keys.Tab), SpreadActions.ActivateNextShape);
            map.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.ActivatePreviousShape);

            // change shape size
            map.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.IncreaseShapeWidth);
            map.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.DecreaseShapeWidth);
            // Width and height grow on Right and Down: Control+Right and Control+Down increase,
            // Control+Left and Control+Up decrease.
            map.Put(new Keystroke(Keys.Down, Keys.Control), SpreadActions.IncreaseShapeHeight);
            map.Put(new Keystroke(Keys.Up, Keys.Control), SpreadActions.DecreaseShapeHeight);

            // rotate shape
            map.Put(new Keystroke(Keys.Right, Keys.Alt), SpreadActions.RotateShapeClockwise);
            map.Put(new Keystroke(Keys.Left, Keys.Alt), SpreadActions.RotateShapeCounterClockwise);

            //// delete shape
            map.Put(new Keystroke(Keys.Delete), SpreadActions.DeleteShape);

            //// copy
            map.Put(new Keystroke(Keys.C, Keys.Control), SpreadActions.ClipboardCopyShape);
            // Control+Insert is a second key for the same copy name as Control+C, just as
            // Shift+Insert backs paste and Shift+Delete backs cut below; removing one binding
            // leaves the other working.
            map.Put(new Keystroke(Keys.Insert, Keys.Control), SpreadActions.ClipboardCopyShape);

            //// paste
            map.Put(new Keystroke(Keys.V, Keys.Control), SpreadActions.ClipboardPasteShape);
            map.Put(new Keystroke(Keys.Insert, Keys.Shift), SpreadActions.ClipboardPasteShape);

            //// cut
            map.Put(new Keystroke(Keys.X, Keys.Control), SpreadActions.ClipboardCutShape);
            // Plain Delete maps to DeleteShape above, so on the Delete key only the Shift modifier
            // separates DeleteShape from ClipboardCutShape.
            map.Put(new Keystroke(Keys.Delete, Keys.Shift), SpreadActions.ClipboardCutShape);

            //// Format Text as Bold/Italic/Underline
            map.Put(new Keystroke(Keys.B, Keys.Control), SpreadActions.FormatsTextAsBold);
            map.Put(new Keystroke(Keys.I, Keys.Control), SpreadActions.FormatsTextAsItalic);
            map.Put(new Keystroke(Keys.U, Keys.Control), SpreadActions.FormatsTextAsUnderline);

            //// deactivate
            map.Put(new Keystroke(Keys.Escape), SpreadActions.DeactivateShape);

            //// Undo/Redo
            map.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            // The shape and child maps use the same Undo and Redo names, so in both contexts these
            // keys resolve to the UndoAction2 and RedoAction entries of the action map built
            // below.
            map.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);

            return map;
        }

        /// <summary>
        /// Builds the map used while a child object is active. It mirrors the shape map's nudge,
        /// Tab cycling, Control resize, Delete, Escape and undo/redo bindings under child-specific
        /// action names. It has no rotate, clipboard or text-format entries. The child names
        /// resolve to the same ChildChangeUndoAction arguments as the shape names, so a child moves
        /// or resizes by the same step per key as a shape.
        /// </summary>
        private static InputMap CreateChildInputMap()
        {
            InputMap map = new InputMap();

            // cursor to move child in 1 px increments
            map.Put(new Keystroke(Keys.Up), SpreadActions.MoveChildUp);
            map.Put(new Keystroke(Keys.Down), SpreadActions.MoveChildDown);
            map.Put(new Keystroke(Keys.Left), SpreadActions.MoveChildLeft);
            map.Put(new Keystroke(Keys.Right), SpreadActions.MoveChildRight);

            // tab to activate the next/previous child
            map.Put(new Keystroke(Keys.Tab), SpreadActions.ActivateNextChild);
            map.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.ActivatePreviousChild);

            // change child size
            map.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.IncreaseChildWidth);
            map.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.DecreaseChildWidth);
            map.Put(new Keystroke(Keys.Down, Keys.Control), SpreadActions.IncreaseChildHeight);
            map.Put(new Keystroke(Keys.Up, Keys.Control), SpreadActions.DecreaseChildHeight);

            // delete child
            map.Put(new Keystroke(Keys.Delete), SpreadActions.DeleteChild);

            // deactivate
            map.Put(new Keystroke(Keys.Escape), SpreadActions.DeactivateChild);

            // Undo/Redo
            map.Put(new Keystroke(Keys.Z, Keys.Control), SpreadActions.Undo);
            map.Put(new Keystroke(Keys.Y, Keys.Control), SpreadActions.Redo);

            return map;
        }

        /// <summary>
        /// Builds the table that turns an action name into the object that runs it. An InputMap
        /// only yields a name, so a new keystroke binding also needs a matching Put here or in
        /// RegisterBuiltInActions. Every call creates new action instances. With bDefaultCopyCut
        /// true (the default), the plain, paste-all and shape clipboard names get the UndoRedo
        /// cut/paste classes and ClipboardCopyAction or ClipboardCopyShapeAction. With false they
        /// get ClipboardCutCopyAction, ClipboardCutCopyUndoAction, SpreadClipboardPasteAction and
        /// ClipboardPasteShapeUndoAction. Every other name gets the same class either way.
        /// </summary>
        private static ActionMap CreateDefaultActionMap(bool bDefaultCopyCut = true)
        {
            ActionMap map = new ActionMap();
            map.Put(SpreadActions.RotateReference, new RotateReferenceAction());
            // StartEditing and its Excel-compatible variant share EditStartAction and differ only
            // in the bool passed, false versus true.
            map.Put(SpreadActions.StartEditing, new EditStartAction(false));
            map.Put(SpreadActions.StartEditingExcelCompatibleKeyboard, new EditStartAction(true));
            map.Put(SpreadActions.StartEditingFormula, new StartEditingFormulaAction());
            // StopEditing and CSEStopEditing both use EditKeyAction; only the Layout value passed,
            // Layout0 or Layout2, differs.
            map.Put(SpreadActions.StopEditing, new EditKeyAction(global::Layout.Layout0));
            map.Put(SpreadActions.CSEStopEditing, new EditKeyAction(global::Layout.Layout2));
            map.Put(SpreadActions.CancelEditing, new CancelEditingAction());
            map.Put(SpreadActions.CancelProcessing, new CancelProcessingAction());

            // move commands:
            map.Put(SpreadActions.MoveToPreviousRow, new MoveToPreviousRowAction());
            // The move, extend and scroll groups each give every name its own class, covering
            // previous/next row, column and page, first, last and last-with-data. Visual column
            // variants exist in all three groups, but Wrap, FirstColumn/FirstRow and sheet steps
            // exist only for moves.
            map.Put(SpreadActions.MoveToNextRow, new MoveToNextRowAction());
            map.Put(SpreadActions.MoveToPreviousColumn, new MoveToPreviousColumnAction());
            map.Put(SpreadActions.MoveToNextColumn, new MoveToNextColumnAction());
            map.Put(SpreadActions.MoveToPreviousColumnVisual, new MoveToPreviousColumnVisualAction());
            map.Put(SpreadActions.MoveToNextColumnVisual, new MoveToNextColumnVisualAction());
            map.Put(SpreadActions.MoveToPreviousRowWrap, new MoveToPreviousRowWrapAction());
            map.Put(SpreadActions.MoveToNextRowWrap, new MoveToNextRowWrapAction());
            map.Put(SpreadActions.MoveToPreviousColumnWrap, new MoveToPreviousColumnWrapAction());
            map.Put(SpreadActions.MoveToNextColumnWrap, new MoveToNextColumnWrapAction());
            map.Put(SpreadActions.MoveToPreviousRowFirstColumn, new MoveToPreviousRowFirstColumnAction());
            map.Put(SpreadActions.MoveToNextRowFirstColumn, new MoveToNextRowFirstColumnAction());
            map.Put(SpreadActions.MoveToPreviousColumnFirstRow, new MoveToPreviousColumnFirstRowAction());
            map.Put(SpreadActions.MoveToNextColumnFirstRow, new MoveToNextColumnFirstRowAction());
            map.Put(SpreadActions.MoveToPreviousPageOfRows, new MoveToPreviousPageOfRowsAction());
            map.Put(SpreadActions.MoveToNextPageOfRows, new MoveToNextPageOfRowsAction());
            map.Put(SpreadActions.MoveToPreviousPageOfColumns, new MoveToPreviousPageOfColumnsAction());
            map.Put(SpreadActions.MoveToNextPageOfColumns, new MoveToNextPageOfColumnsAction());
            map.Put(SpreadActions.MoveToFirstRow, new MoveToFirstRowAction());
            map.Put(SpreadActions.MoveToLastRow, new MoveToLastRowAction());
            map.Put(SpreadActions.MoveToLastRowWithData, new MoveToLastRowWithDataAction());
            map.Put(SpreadActions.MoveToFirstColumn, new MoveToFirstColumnAction());
            map.Put(SpreadActions.MoveToLastColumn, new MoveToLastColumnAction());
            map.Put(SpreadActions.MoveToLastColumnWithData, new MoveToLastColumnWithDataAction());
            map.Put(SpreadActions.MoveToFirstCell, new MoveToFirstCellAction());
            map.Put(SpreadActions.MoveToLastCell, new MoveToLastCellAction());
            map.Put(SpreadActions.MoveToLastCellWithData, new MoveToLastCellWithDataAction());
            map.Put(SpreadActions.MoveToPreviousSheet, new MoveToPreviousSheetAction());
            map.Put(SpreadActions.MoveToNextSheet, new MoveToNextSheetAction());

            // extend selection commands:
            map.Put(SpreadActions.ExtendToPreviousRow, new ExtendToPreviousRowAction());
            map.Put(SpreadActions.ExtendToNextRow, new ExtendToNextRowAction());
            map.Put(SpreadActions.ExtendToPreviousColumn, new ExtendToPreviousColumnAction());
            map.Put(SpreadActions.ExtendToNextColumn, new ExtendToNextColumnAction());
            map.Put(SpreadActions.ExtendToPreviousColumnVisual, new ExtendToPreviousColumnVisualAction());
            map.Put(SpreadActions.ExtendToNextColumnVisual, new ExtendToNextColumnVisualAction());
            map.Put(SpreadActions.ExtendToPreviousPageOfRows, new ExtendToPreviousPageOfRowsAction());
            map.Put(SpreadActions.ExtendToNextPageOfRows, new ExtendToNextPageOfRowsAction());
            map.Put(SpreadActions.ExtendToPreviousPageOfColumns, new ExtendToPreviousPageOfColumnsAction());
            map.Put(SpreadActions.ExtendToNextPageOfColumns, new ExtendToNextPageOfColumnsAction());
            map.Put(SpreadActions.ExtendToFirstRow, new ExtendToFirstRowAction());
            map.Put(SpreadActions.ExtendToLastRow, new ExtendToLastRowAction());
            map.Put(SpreadActions.ExtendToLastRowWithData, new ExtendToLastRowWithDataAction());
            map.Put(SpreadActions.ExtendToFirstColumn, new ExtendToFirstColumnAction());
            map.Put(SpreadActions.ExtendToLastColumn, new ExtendToLastColumnAction());
            map.Put(SpreadActions.ExtendToLastColumnWithData, new ExtendToLastColumnWithDataAction());
            map.Put(SpreadActions.ExtendToFirstCell, new ExtendToFirstCellAction());
            map.Put(SpreadActions.ExtendToLastCell, new ExtendToLastCellAction());
            map.Put(SpreadActions.ExtendToLastCellWithData, new ExtendToLastCellWithDataAction());

            // scroll commands:
            map.Put(SpreadActions.ScrollToPreviousRow, new ScrollToPreviousRowAction());
            map.Put(SpreadActions.ScrollToNextRow, new ScrollToNextRowAction());
            map.Put(SpreadActions.ScrollToPreviousColumn, new ScrollToPreviousColumnAction());
            map.Put(SpreadActions.ScrollToNextColumn, new ScrollToNextColumnAction());
            // ScrollToPreviousColumnVisual and ScrollToNextColumnVisual are the names the
            // navigation map binds to Left and Right.
            map.Put(SpreadActions.ScrollToPreviousColumnVisual, new ScrollToPreviousColumnVisualAction());
            map.Put(SpreadActions.ScrollToNextColumnVisual, new ScrollToNextColumnVisualAction());
            map.Put(SpreadActions.ScrollToPreviousPageOfRows, new ScrollToPreviousPageOfRowsAction());
            map.Put(SpreadActions.ScrollToNextPageOfRows, new ScrollToNextPageOfRowsAction());
            map.Put(SpreadActions.ScrollToPreviousPageOfColumns, new ScrollToPreviousPageOfColumnsAction());
            map.Put(SpreadActions.ScrollToNextPageOfColumns, new ScrollToNextPageOfColumnsAction());
            map.Put(SpreadActions.ScrollToFirstRow, new ScrollToFirstRowAction());
            map.Put(SpreadActions.ScrollToLastRow, new ScrollToLastRowAction());
            map.Put(SpreadActions.ScrollToLastRowWithData, new ScrollToLastRowWithDataAction());
            map.Put(SpreadActions.ScrollToFirstColumn, new ScrollToFirstColumnAction());
            map.Put(SpreadActions.ScrollToLastColumn, new ScrollToLastColumnAction());
            map.Put(SpreadActions.ScrollToLastColumnWithData, new ScrollToLastColumnWithDataAction());
            map.Put(SpreadActions.ScrollToFirstCell, new ScrollToFirstCellAction());
            map.Put(SpreadActions.ScrollToLastCell, new ScrollToLastCellAction());
            map.Put(SpreadActions.ScrollToLastCellWithData, new ScrollToLastCellWithDataAction());

            // item movement
            map.Put(SpreadActions.MoveToPreviousItem, new MoveToPreviousItemAction());
            // These item names back the list-style navigation map: SelectPreviousItem and
            // SelectNextItem are what Up and Down resolve to there, and the Extend and page
            // variants back its Shift and paging keys.
            map.Put(SpreadActions.MoveToNextItem, new MoveToNextItemAction());
            map.Put(SpreadActions.MoveToPreviousPageOfItems, new MoveToPreviousPageOfItemsAction());
            map.Put(SpreadActions.MoveToNextPageOfItems, new MoveToNextPageOfItemsAction());
            map.Put(SpreadActions.MoveToFirstItem, new MoveToFirstItemAction());
            map.Put(SpreadActions.MoveToLastItem, new MoveToLastItemAction());
            map.Put(SpreadActions.MoveToLastItemWithData, new MoveToLastItemWithDataAction());
            map.Put(SpreadActions.ExtendToPreviousItem, new ExtendToPreviousItemAction());
            map.Put(SpreadActions.ExtendToNextItem, new ExtendToNextItemAction());
            map.Put(SpreadActions.ExtendToPreviousPageOfItems, new ExtendToPreviousPageOfItemsAction());
            map.Put(SpreadActions.ExtendToNextPageOfItems, new ExtendToNextPageOfItemsAction());
            map.Put(SpreadActions.ExtendToFirstItem, new ExtendToFirstItemAction());
            map.Put(SpreadActions.ExtendToLastItem, new ExtendToLastItemAction());
            map.Put(SpreadActions.ExtendToLastItemWithData, new ExtendToLastItemWithDataAction());
            map.Put(SpreadActions.SelectPreviousItem, new SelectPreviousItemAction());
            map.Put(SpreadActions.SelectNextItem, new SelectNextItemAction());
            map.Put(SpreadActions.SelectPreviousPageOfItems, new SelectPreviousPageOfItemsAction());
            map.Put(SpreadActions.SelectNextPageOfItems, new SelectNextPageOfItemsAction());
            map.Put(SpreadActions.SelectFirstItem, new SelectFirstItemAction());
            map.Put(SpreadActions.SelectLastItem, new SelectLastItemAction());
            map.Put(SpreadActions.SelectLastItemWithData, new SelectLastItemWithDataAction());
            // ToggleItem, SelectRow, SelectColumn and SelectSheet have no binding in the three key
            // maps built above.
            map.Put(SpreadActions.ToggleItem, new ToggleItemAction());
            map.Put(SpreadActions.SelectRow, new SelectRowAction());
            map.Put(SpreadActions.SelectColumn, new SelectColumnAction());
            map.Put(SpreadActions.SelectSheet, new SelectSheetAction());

            // Clipboard Actions
            map.Put(SpreadActions.ClipboardCutDataOnly, new UndoRedo.ClipboardCutDataOnlyUndoAction());
            // The cut variants share one ClipboardCutUndoAction class, told apart by a
            // ClipboardCopyOptions value, while the matching copy variants further down use a
            // separate class per option. Among the cuts, only the data-only name has its own
            // class.
            map.Put(SpreadActions.ClipboardCutAsString, new UndoRedo.ClipboardCutUndoAction(ClipboardCopyOptions.AsString));
            map.Put(SpreadActions.ClipboardCutAsStringSkipHidden, new UndoRedo.ClipboardCutUndoAction(ClipboardCopyOptions.AsStringSkipHidden));
            map.Put(SpreadActions.ClipboardCutFormatting, new UndoRedo.ClipboardCutUndoAction(ClipboardCopyOptions.Formatting));
            map.Put(SpreadActions.ClipboardCutFormulas, new UndoRedo.ClipboardCutUndoAction(ClipboardCopyOptions.Formulas));
            map.Put(SpreadActions.ClipboardCutValues, new UndoRedo.ClipboardCutUndoAction(ClipboardCopyOptions.Values));

            // This one paste option is registered before the flag check; the other
            // ClipboardPasteOptions variants follow ClipboardPasteAll.
            map.Put(SpreadActions.ClipboardPasteAsStringSkipHidden, new UndoRedo.ClipboardPasteUndoAction(ClipboardPasteOptions.AsStringSkipHidden));

            // With the flag true, ClipboardCut gets the parameterless ClipboardCutUndoAction, the
            // same class ClipboardCutShape gets below. With false, cut and copy share
            // ClipboardCutCopyAction, with true passed for the cut name and false for the copy
            // name.
            if (bDefaultCopyCut)
            {
                map.Put(SpreadActions.ClipboardCut, new UndoRedo.ClipboardCutUndoAction());
                map.Put(SpreadActions.ClipboardCopy, new ClipboardCopyAction());
            }
            else
            {
                map.Put(SpreadActions.ClipboardCut, new ClipboardCutCopyAction(true));
                map.Put(SpreadActions.ClipboardCopy, new ClipboardCutCopyAction(false));
            }
            map.Put(SpreadActions.ClipboardCopyAsString, new ClipboardCopyAsStringAction());
            map.Put(SpreadActions.ClipboardCopyAsStringSkipHidden, new ClipboardCopyAsStringSkipHiddenAction());
            map.Put(SpreadActions.ClipboardCopyFormatting, new ClipboardCopyFormattingAction());
            map.Put(SpreadActions.ClipboardCopyFormulas, new ClipboardCopyFormulasAction());
            map.Put(SpreadActions.ClipboardCopyValues, new ClipboardCopyValuesAction());
            map.Put(SpreadActions.ClipboardCopyActiveSheet, new ClipboardCopyActiveSheetAction());
            map.Put(SpreadActions.ClipboardCutActiveSheet, new UndoRedo.ClipboardCutActiveSheetUndoAction());
            map.Put(SpreadActions.ClipboardPasteSheet, new UndoRedo.ClipboardPasteSheetUndoAction());
            map.Put(SpreadActions.ClipboardPaste, new UndoRedo.ClipboardPasteUndoAction());

            if (bDefaultCopyCut)
            {
                // In the default case, paste-all and plain paste are separate
                // ClipboardPasteUndoAction instances built the same way with no options. Only the
                // false case gives paste-all its own SpreadClipboardPasteAction.
                map.Put(SpreadActions.ClipboardPasteAll, new UndoRedo.ClipboardPasteUndoAction());
            }
            else
            {
                map.Put(SpreadActions.ClipboardPasteAll, new SpreadClipboardPasteAction());
            }
            map.Put(SpreadActions.ClipboardPasteValues, new UndoRedo.ClipboardPasteUndoAction(ClipboardPasteOptions.Values));
            map.Put(SpreadActions.ClipboardPasteFormatting, new UndoRedo.ClipboardPasteUndoAction(ClipboardPasteOptions.Formatting));
            map.Put(SpreadActions.ClipboardPasteFormulas, new UndoRedo.ClipboardPasteUndoAction(ClipboardPasteOptions.Formulas));
            map.Put(SpreadActions.ClipboardPasteAsLink, new UndoRedo.ClipboardPasteUndoAction(ClipboardPasteOptions.AsLink));
            map.Put(SpreadActions.ClipboardPasteAsString, new UndoRedo.ClipboardPasteUndoAction(ClipboardPasteOptions.AsString));

            // misc cell Actions
            map.Put(SpreadActions.ShowSubEditor, new DropDownOpenAction());
            map.Put(SpreadActions.ClearCell, new ClearCellAction());
            // AutoSum is keyed by a literal string rather than a SpreadActions member, so nothing
            // in SpreadActions names this entry.
            map.Put("AutoSum", new AutoSumUndoAction());
            map.Put(SpreadActions.DateTimeNow, new DateTimeNowAction());
            map.Put(SpreadActions.ComboShowList, new ComboShowListAction(false));

            // shape actions
            map.Put(SpreadActions.MoveShapeUp, new UndoRedo.ChildChangeUndoAction(0, -1, 0, 0, 0));
            // Each ChildChangeUndoAction sets one of five slots to +1 or -1: up and down use the
            // second slot, left and right the first, width the third, height the fourth and
            // rotation the fifth. For example, MoveShapeLeft passes (-1, 0, 0, 0, 0) and changes
            // only the first quantity.
            map.Put(SpreadActions.MoveShapeDown, new UndoRedo.ChildChangeUndoAction(0, +1, 0, 0, 0));
            map.Put(SpreadActions.MoveShapeLeft, new UndoRedo.ChildChangeUndoAction(-1, 0, 0, 0, 0));
            map.Put(SpreadActions.MoveShapeRight, new UndoRedo.ChildChangeUndoAction(+1, 0, 0, 0, 0));
            map.Put(SpreadActions.ActivateNextShape, new ActivateNextShapeAction());
            map.Put(SpreadActions.ActivatePreviousShape, new ActivatePreviousShapeAction());
            map.Put(SpreadActions.IncreaseShapeWidth, new UndoRedo.ChildChangeUndoAction(0, 0, +1, 0, 0));
            map.Put(SpreadActions.DecreaseShapeWidth, new UndoRedo.ChildChangeUndoAction(0, 0, -1, 0, 0));
            map.Put(SpreadActions.IncreaseShapeHeight, new UndoRedo.ChildChangeUndoAction(0, 0, 0, +1, 0));
            map.Put(SpreadActions.DecreaseShapeHeight, new UndoRedo.ChildChangeUndoAction(0, 0, 0, -1, 0));
            // Rotation uses only the fifth slot, with 1 or -1, and has no child counterpart,
            // matching the child map's lack of Alt bindings.
            map.Put(SpreadActions.RotateShapeClockwise, new UndoRedo.ChildChangeUndoAction(0, 0, 0, 0, 1));
            map.Put(SpreadActions.RotateShapeCounterClockwise, new UndoRedo.ChildChangeUndoAction(0, 0, 0, 0, -1));

            // child actions
            map.Put(SpreadActions.MoveChildUp, new UndoRedo.ChildChangeUndoAction(0, -1, 0, 0, 0));
            // The child names reuse the exact argument sets of the shape names above, so both
            // kinds of object change by the same amount per key press.
            map.Put(SpreadActions.MoveChildDown, new UndoRedo.ChildChangeUndoAction(0, +1, 0, 0, 0));
            map.Put(SpreadActions.MoveChildLeft, new UndoRedo.ChildChangeUndoAction(-1, 0, 0, 0, 0));
            map.Put(SpreadActions.MoveChildRight, new UndoRedo.ChildChangeUndoAction(+1, 0, 0, 0, 0));
            map.Put(SpreadActions.ActivateNextChild, new ActivateNextChildAction());
            map.Put(SpreadActions.ActivatePreviousChild, new ActivatePreviousChildAction());
            map.Put(SpreadActions.IncreaseChildWidth, new UndoRedo.ChildChangeUndoAction(0, 0, +1, 0, 0));
            map.Put(SpreadActions.DecreaseChildWidth, new UndoRedo.ChildChangeUndoAction(0, 0, -1, 0, 0));
            map.Put(SpreadActions.IncreaseChildHeight, new UndoRedo.ChildChangeUndoAction(0, 0, 0, +1, 0));
            map.Put(SpreadActions.DecreaseChildHeight, new UndoRedo.ChildChangeUndoAction(0, 0, 0, -1, 0));

            // DeleteChild and DeleteShape below both get a DeleteChildObjectUndoAction, each its
            // own instance.
            map.Put(SpreadActions.DeleteChild, new UndoRedo.DeleteChildObjectUndoAction());
            map.Put(SpreadActions.DeactivateChild, new DeactivateChildAction());

            // shape OR child actions
            map.Put(SpreadActions.DeleteShape, new UndoRedo.DeleteChildObjectUndoAction());

            // Same flag as the cell clipboard entries. True gives shape cut the parameterless
            // ClipboardCutUndoAction and shape paste a ClipboardPasteUndoAction with
            // ClipboardPasteOptions.Shape. False switches to the ClipboardCutCopyUndoAction pair,
            // again true for cut and false for copy, plus ClipboardPasteShapeUndoAction.
            if (bDefaultCopyCut)
            {
                map.Put(SpreadActions.ClipboardCutShape, new UndoRedo.ClipboardCutUndoAction());
                map.Put(SpreadActions.ClipboardCopyShape, new ClipboardCopyShapeAction());
                map.Put(SpreadActions.ClipboardPasteShape, new UndoRedo.ClipboardPasteUndoAction(ClipboardPasteOptions.Shape));
            }
            else
            {
                map.Put(SpreadActions.ClipboardCutShape, new ClipboardCutCopyUndoAction(true));
                map.Put(SpreadActions.ClipboardCopyShape, new ClipboardCutCopyUndoAction(false));
                map.Put(SpreadActions.ClipboardPasteShape, new ClipboardPasteShapeUndoAction());
            }

            map.Put(SpreadActions.ClearSelectedCells, new ClearSelectedCellsAction());
            map.Put(SpreadActions.DeactivateShape, new DeactivateShapeAction());

            map.Put(SpreadActions.Undo, new UndoAction2());
            map.Put(SpreadActions.Redo, new RedoAction());

            // ClearSelectedCellsData uses a ClearCellsUndoAction from the global namespace, while
            // ClearSelectedCells above uses ClearSelectedCellsAction.
            map.Put(SpreadActions.ClearSelectedCellsData, new global::ClearCellsUndoAction());

            // These with-data row and column steps complete the move and extend groups registered
            // earlier.
            map.Put(SpreadActions.MoveToPreviousRowWithData, new MoveToPreviousRowWithDataAction());
            map.Put(SpreadActions.MoveToNextRowWithData, new MoveToNextRowWithDataAction());
            map.Put(SpreadActions.MoveToPreviousColumnWithData, new MoveToPreviousColumnWithDataAction());
            map.Put(SpreadActions.MoveToNextColumnWithData, new MoveToNextColumnWithDataAction());
            map.Put(SpreadActions.ExtendToPreviousRowWithData, new ExtendToPreviousRowWithDataAction());
            map.Put(SpreadActions.ExtendToNextRowWithData, new ExtendToNextRowWithDataAction());
            map.Put(SpreadActions.ExtendToPreviousColumnWithData, new ExtendToPreviousColumnWithDataAction());
            map.Put(SpreadActions.ExtendToNextColumnWithData, new ExtendToNextColumnWithDataAction());
            map.Put(SpreadActions.MoveToPreviousCellThenControl, new MoveToPreviousCellThenControlAction());
            map.Put(SpreadActions.MoveToNextCellThenControl, new MoveToNextCellThenControlAction());
            // RegisterBuiltInActions is called last, so it receives the map with every entry above
            // already in it.
            RegisterBuiltInActions(map);

            return map;
        }
        /// <summary>
        /// Returns a new, empty InputMap whose Parent chain ends at a base key map. With bCancel
        /// true the base is DefaultInputMap; otherwise it is a fresh map from CreateDefaultKeyMap,
        /// which in that branch always receives false. With bTabMovesBack, a new
        /// CreateSelectTableInputMap layer sits between the two, giving the chain returned map,
        /// then select-table map, then base map. Because the returned map starts empty, entries a
        /// caller puts into it land there rather than in the parent maps.
        /// </summary>
        private static InputMap CreateBaseInputMap(bool bTabMovesBack, bool bCancel)
        {
            InputMap inputmap = new InputMap();

            InputMap parent;
            if (bCancel)
            {
                parent = DefaultInputMap;
            }
            else
            {
                parent = CreateDefaultKeyMap(bCancel);
            }
            if (bTabMovesBack)
            {
                InputMap classic = CreateSelectTableInputMap();
                classic.Parent = parent;
                parent = classic;
            }

            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Returns a new map with nothing put into it and no Parent assigned.
        /// </summary>
        private static InputMap CreateEmptyInputMap()
        {
            return new InputMap();
        }
        /// <summary>
        /// Works like CreateBaseInputMap but for a sheet. The base is DefaultKeyMap when bCancel is
        /// true (the default), and a fresh CreateNavigationKeyMap(false) otherwise. With
        /// bTabMovesBack, the base map's own Parent is set to clipboardInputMap and a fresh
        /// CreateDefaultInputMap layer goes on top, giving returned map, default-input layer, base
        /// map, clipboardInputMap. Without the flag, this method assigns no Parent on the base map.
        /// </summary>
        private static InputMap CreateSheetInputMap(bool bTabMovesBack, bool bCancel = true)
        {
            InputMap inputmap = new InputMap();
            InputMap parent;
            if (bCancel)
            {
                parent = DefaultKeyMap;
            }
            else
            {
                parent = CreateNavigationKeyMap(bCancel);
            }

            if (bTabMovesBack)
            {
                parent.Parent = clipboardInputMap;
                InputMap classic = CreateDefaultInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// The single-target factories (cell, row, column, page, item) share one pattern. Each
        /// starts from its own base map and, with bTabMovesBack, adds only a
        /// CreateSelectTableInputMap layer. Each range counterpart instead sets clipboardInputMap
        /// as its base map's Parent and layers CreateDefaultInputMap on top. The base for cells is
        /// DefaultTabInputMap.
        /// </summary>
        private static InputMap CreateCellInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = DefaultTabInputMap;
            if (bTabMovesBack)
            {
                InputMap classic = CreateSelectTableInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Range form for cells, with base cellRangeInputMap. With bTabMovesBack the chain becomes
        /// returned map, CreateDefaultInputMap layer, cellRangeInputMap, clipboardInputMap. A
        /// second call assigns the same Parent value again but adds a new top layer each time.
        /// </summary>
        private static InputMap CreateCellRangeInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = cellRangeInputMap;
            if (bTabMovesBack)
            {
                parent.Parent = clipboardInputMap;
                InputMap classic = CreateDefaultInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Row form: the base is focusedRowInputMap, and the select-table layer is added only when
        /// bTabMovesBack is true.
        /// </summary>
        private static InputMap CreateRowInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = focusedRowInputMap;
            if (bTabMovesBack)
            {
                InputMap classic = CreateSelectTableInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Row range form: the base is ancestorFocusedRowInputMap. When bTabMovesBack is true it is
        /// linked to clipboardInputMap and topped with a default-input layer.
        /// </summary>
        private static InputMap CreateRowRangeInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = ancestorFocusedRowInputMap;
            if (bTabMovesBack)
            {
                parent.Parent = clipboardInputMap;
                InputMap classic = CreateDefaultInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Column form: the base is defaultInputMap, and the select-table layer is added only when
        /// bTabMovesBack is true.
        /// </summary>
        private static InputMap CreateColumnInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = defaultInputMap;
            if (bTabMovesBack)
            {
                InputMap classic = CreateSelectTableInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Column range form: the base is defaultInputMap2. When bTabMovesBack is true it is linked
        /// to clipboardInputMap and topped with a default-input layer.
        /// </summary>
        private static InputMap CreateColumnRangeInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = defaultInputMap2;
            if (bTabMovesBack)
            {
                parent.Parent = clipboardInputMap;
                InputMap classic = CreateDefaultInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Page form: the base is focusedMultiSelectInputMap, and the select-table layer is added
        /// only when bTabMovesBack is true.
        /// </summary>
        private static InputMap CreatePageInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = focusedMultiSelectInputMap;
            if (bTabMovesBack)
            {
                InputMap classic = CreateSelectTableInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Page range form: the base is ancestorFocusedMultiSelectInputMap. When bTabMovesBack is
        /// true it is linked to clipboardInputMap and topped with a default-input layer.
        /// </summary>
        private static InputMap CreatePageRangeInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = ancestorFocusedMultiSelectInputMap;
            if (bTabMovesBack)
            {
                parent.Parent = clipboardInputMap;
                InputMap classic = CreateDefaultInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Item form: the base is focusedExtendedSelectInputMap, and the select-table layer is
        /// added only when bTabMovesBack is true.
        /// </summary>
        private static InputMap CreateItemInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = focusedExtendedSelectInputMap;
            if (bTabMovesBack)
            {
                InputMap classic = CreateSelectTableInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }
        /// <summary>
        /// Item range form: the base is ancestorFocusedExtendedSelectInputMap. When bTabMovesBack
        /// is true it is linked to clipboardInputMap and topped with a default-input layer, as in
        /// the other range factories.
        /// </summary>
        private static InputMap CreateItemRangeInputMap(bool bTabMovesBack)
        {
            InputMap inputmap = new InputMap();
            InputMap parent = ancestorFocusedExtendedSelectInputMap;
            if (bTabMovesBack)
            {
                parent.Parent = clipboardInputMap;
                InputMap classic = CreateDefaultInputMap();
                classic.Parent = parent;
                parent = classic;
            }
            inputmap.Parent = parent;
            return inputmap;
        }

        #endregion Common InputMaps

		#endregion Maps
	}
}
