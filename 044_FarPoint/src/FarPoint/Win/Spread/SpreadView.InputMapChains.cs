/*
 * Builds the keyboard and action tables for the spreadsheet view. Two methods map keystrokes to
 * action names for an active shape or child object. CreateActionMap maps action names to new
 * handler objects, and its useUndoActions flag swaps six clipboard entries. The remaining builders
 * return a new, empty InputMap whose Parent points at a base map. In some builders a select-all or
 * default map is stacked in between. Every child binding, and every shape binding except the three
 * FormatsTextAs names, has an entry put directly in CreateActionMap.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
		/// <summary>
		/// Returns a newly built map on each call, so bindings a caller adds to it stay with that
		/// object. Plain arrows move the shape. Ctrl with Right or Down grows it, and Ctrl with
		/// Left or Up shrinks it. Alt with Left or Right rotates it, and Tab and Shift+Tab cycle
		/// through shapes. Each keystroke uses a single modifier (None, Control, Shift or Alt),
		/// never a combination.
		/// </summary>
		static InputMap CreateShapeInputMap()
		{
			var result = new InputMap();
			result.Put(
				new Keystroke(
					Keys.Up,
					Keys.None),
				SpreadActions.MoveShapeUp);
			result.Put(
				new Keystroke(
					Keys.Down,
					Keys.None),
				SpreadActions.MoveShapeDown);
			result.Put(
				new Keystroke(
					Keys.Left,
					Keys.None),
				SpreadActions.MoveShapeLeft);
			result.Put(
				new Keystroke(
					Keys.Right,
					Keys.None),
				SpreadActions.MoveShapeRight);
			result.Put(
				new Keystroke(
					Keys.Tab,
					Keys.None),
				SpreadActions.ActivateNextShape);
			result.Put(
				new Keystroke(
					Keys.Tab,
					Keys.Shift),
				SpreadActions.ActivatePreviousShape);
			// Ctrl+Down increases height and Ctrl+Up decreases it. This matches the action map,
			// where MoveShapeDown adds 1 to the vertical argument.
			result.Put(
				new Keystroke(
					Keys.Right,
					Keys.Control),
				SpreadActions.IncreaseShapeWidth);
			result.Put(
				new Keystroke(
					Keys.Left,
					Keys.Control),
				SpreadActions.DecreaseShapeWidth);
			result.Put(
				new Keystroke(
					Keys.Down,
					Keys.Control),
				SpreadActions.IncreaseShapeHeight);
			result.Put(
				new Keystroke(
					Keys.Up,
					Keys.Control),
				SpreadActions.DecreaseShapeHeight);
			// Only Left and Right are bound with Alt. Alt+Up and Alt+Down get no rotation binding
			// here.
			result.Put(
				new Keystroke(
					Keys.Right,
					Keys.Alt),
				SpreadActions.RotateShapeClockwise);
			result.Put(
				new Keystroke(
					Keys.Left,
					Keys.Alt),
				SpreadActions.RotateShapeCounterClockwise);
			result.Put(
				new Keystroke(
					Keys.Delete,
					Keys.None),
				SpreadActions.DeleteShape);
			result.Put(
				new Keystroke(
					Keys.C,
					Keys.Control),
				SpreadActions.ClipboardCopyShape);
			result.Put(
				new Keystroke(
					Keys.V,
					Keys.Control),
				SpreadActions.ClipboardPasteShape);
			result.Put(
				new Keystroke(
					Keys.X,
					Keys.Control),
				SpreadActions.ClipboardCutShape);
			// CreateActionMap puts no entry for these three FormatsTextAs names itself before it
			// calls RegisterBuiltInActions.
			result.Put(
				new Keystroke(
					Keys.B,
					Keys.Control),
				SpreadActions.FormatsTextAsBold);
			result.Put(
				new Keystroke(
					Keys.I,
					Keys.Control),
				SpreadActions.FormatsTextAsItalic);
			result.Put(
				new Keystroke(
					Keys.U,
					Keys.Control),
				SpreadActions.FormatsTextAsUnderline);
			// Ctrl+Insert, Shift+Delete and Shift+Insert reuse the copy, cut and paste shape names
			// bound to Ctrl+C, Ctrl+X and Ctrl+V above. Changing the handler for one of those
			// names affects both keystrokes.
			result.Put(
				new Keystroke(
					Keys.Insert,
					Keys.Control),
				SpreadActions.ClipboardCopyShape);
			result.Put(
				new Keystroke(
					Keys.Delete,
					Keys.Shift),
				SpreadActions.ClipboardCutShape);
			result.Put(
				new Keystroke(
					Keys.Insert,
					Keys.Shift),
				SpreadActions.ClipboardPasteShape);
			// Escape reaches DeactivateShape, which has its own entry in CreateActionMap.
			result.Put(
				new Keystroke(
					Keys.Escape,
					Keys.None),
				SpreadActions.DeactivateShape);
			// The shape and child maps bind Ctrl+Z and Ctrl+Y to the same Undo and Redo names.
			// Both therefore resolve to the single UndoAction2 and RedoAction entries in the
			// action map.
			result.Put(
				new Keystroke(
					Keys.Z,
					Keys.Control),
				SpreadActions.Undo);
			result.Put(
				new Keystroke(
					Keys.Y,
					Keys.Control),
				SpreadActions.Redo);
			return result;
		}

		/// <summary>
		/// Uses the same keys as the shape map for moving, resizing, Tab cycling, Delete, Escape
		/// and undo/redo. It has no Alt rotation, clipboard or Ctrl+B/I/U bindings, so those
		/// keystrokes find nothing in this map itself.
		/// </summary>
		static InputMap CreateChildInputMap()
		{
			var result = new InputMap();
			result.Put(
				new Keystroke(
					Keys.Up,
					Keys.None),
				SpreadActions.MoveChildUp);
			result.Put(
				new Keystroke(
					Keys.Down,
					Keys.None),
				SpreadActions.MoveChildDown);
			result.Put(
				new Keystroke(
					Keys.Left,
					Keys.None),
				SpreadActions.MoveChildLeft);
			result.Put(
				new Keystroke(
					Keys.Right,
					Keys.None),
				SpreadActions.MoveChildRight);
			result.Put(
				new Keystroke(
					Keys.Tab,
					Keys.None),
				SpreadActions.ActivateNextChild);
			result.Put(
				new Keystroke(
					Keys.Tab,
					Keys.Shift),
				SpreadActions.ActivatePreviousChild);
			result.Put(
				new Keystroke(
					Keys.Right,
					Keys.Control),
				SpreadActions.IncreaseChildWidth);
			result.Put(
				new Keystroke(
					Keys.Left,
					Keys.Control),
				SpreadActions.DecreaseChildWidth);
			result.Put(
				new Keystroke(
					Keys.Down,
					Keys.Control),
				SpreadActions.IncreaseChildHeight);
			result.Put(
				new Keystroke(
					Keys.Up,
					Keys.Control),
				SpreadActions.DecreaseChildHeight);
			// Only plain Delete is bound. Shift+Delete, which cuts in the shape map, has no entry
			// here.
			result.Put(
				new Keystroke(
					Keys.Delete,
					Keys.None),
				SpreadActions.DeleteChild);
			result.Put(
				new Keystroke(
					Keys.Escape,
					Keys.None),
				SpreadActions.DeactivateChild);
			result.Put(
				new Keystroke(
					Keys.Z,
					Keys.Control),
				SpreadActions.Undo);
			result.Put(
				new Keystroke(
					Keys.Y,
					Keys.Control),
				SpreadActions.Redo);
			return result;
		}

		/// <summary>
		/// Every Put creates its own new action object, even where two names get the same type and
		/// arguments, such as MoveShapeUp and MoveChildUp. When useUndoActions is false, six
		/// entries change: ClipboardCut, ClipboardCopy, ClipboardPasteAll and the three shape
		/// clipboard names. All other entries are the same for either flag value.
		/// </summary>
		static ActionMap CreateActionMap( bool useUndoActions = true)
		{
			var result = new ActionMap ();
			result.Put( SpreadActions.RotateReference, new RotateReferenceAction());
			// StartEditing and SpreadActions._a use the same MessageForwardAction type and differ
			// only in its flag: false here, true on the next line.
			result.Put( SpreadActions.StartEditing, new MessageForwardAction( false));
			result.Put( SpreadActions._a, new MessageForwardAction( true));
			result.Put( SpreadActions.StartEditingFormula, new StartEditingFormulaAction());
			// Both stop-editing names use EditMultipleCellsAction and differ only in the
			// ResultKind passed: None here, Full for CSEStopEditing. The global:: prefix resolves
			// ResultKind from the global namespace rather than from FarPoint.Win.Spread.
			result.Put( SpreadActions.StopEditing, new EditMultipleCellsAction( global::ResultKind.None));
			result.Put( SpreadActions.CSEStopEditing, new EditMultipleCellsAction( global::ResultKind.Full));
			result.Put( SpreadActions.CancelEditing, new CancelEditingAction());
			result.Put( SpreadActions.CancelProcessing, new CancelProcessingAction());
			result.Put( SpreadActions.MoveToPreviousRow, new MoveToPreviousRowAction());
			result.Put( SpreadActions.MoveToNextRow, new MoveToNextRowAction());
			result.Put( SpreadActions.MoveToPreviousColumn, new MoveToPreviousColumnAction());
			result.Put( SpreadActions.MoveToNextColumn, new MoveToNextColumnAction());
			result.Put( SpreadActions.MoveToPreviousColumnVisual, new ISpreadHost());
			result.Put( SpreadActions.MoveToNextColumnVisual, new MoveToNextColumnVisualAction());
			result.Put( SpreadActions.MoveToPreviousRowWrap, new MoveToPreviousRowWrapAction());
			result.Put( SpreadActions.MoveToNextRowWrap, new MoveToNextRowWrapAction());
			result.Put( SpreadActions.MoveToPreviousColumnWrap, new ExcelShortcutAction());
			result.Put( SpreadActions.MoveToNextColumnWrap, new MoveToNextColumnWrapAction());
			result.Put( SpreadActions.MoveToPreviousRowFirstColumn, new MoveToPreviousRowFirstColumnAction());
			result.Put( SpreadActions.MoveToNextRowFirstColumn, new MoveToNextRowFirstColumnAction());
			result.Put( SpreadActions.MoveToPreviousColumnFirstRow, new MoveToPreviousColumnFirstRowAction());
			result.Put( SpreadActions.MoveToNextColumnFirstRow, new MoveToNextColumnFirstRowAction());
			result.Put( SpreadActions.MoveToPreviousPageOfRows, new MoveToPreviousPageOfRowsAction());
			result.Put( SpreadActions.MoveToNextPageOfRows, new MoveToNextPageOfRowsAction());
			result.Put( SpreadActions.MoveToPreviousPageOfColumns, new MoveToPreviousPageOfColumnsAction());
			result.Put( SpreadActions.MoveToNextPageOfColumns, new MoveToNextPageOfColumnsAction());
			result.Put( SpreadActions.MoveToFirstRow, new MoveToFirstRowAction());
			result.Put( SpreadActions.MoveToLastRow, new MoveToLastRowAction());
			result.Put( SpreadActions.MoveToLastRowWithData, new MoveToLastRowWithDataAction());
			result.Put( SpreadActions.MoveToFirstColumn, new MoveToFirstColumnAction());
			result.Put( SpreadActions.MoveToLastColumn, new MoveToLastColumnAction());
			result.Put( SpreadActions.MoveToLastColumnWithData, new MoveToLastColumnWithDataAction());
			result.Put( SpreadActions.MoveToFirstCell, new MoveToFirstCellAction());
			result.Put( SpreadActions.MoveToLastCell, new MoveToLastCellAction());
			result.Put( SpreadActions.MoveToLastCellWithData, new MoveToLastCellWithDataAction());
			result.Put( SpreadActions.MoveToPreviousSheet, new MoveToPreviousSheetAction());
			result.Put( SpreadActions.MoveToNextSheet, new MoveToNextSheetAction());
			// The Extend entries cover the same row, column, visual-column, page, first, last and
			// with-data cases as the Move entries above. They have no wrap, first-column/first-row
			// or sheet variants.
			result.Put( SpreadActions.ExtendToPreviousRow, new ExtendToPreviousRowAction());
			result.Put( SpreadActions.ExtendToNextRow, new ExtendToNextRowAction());
			result.Put( SpreadActions.ExtendToPreviousColumn, new ExtendToPreviousColumnAction());
			result.Put( SpreadActions.ExtendToNextColumn, new ExtendToNextColumnAction());
			result.Put( SpreadActions.ExtendToPreviousColumnVisual, new ExtendToPreviousColumnVisualAction());
			result.Put( SpreadActions.ExtendToNextColumnVisual, new ExtendToNextColumnVisualAction());
			result.Put( SpreadActions.ExtendToPreviousPageOfRows, new ExtendToPreviousPageOfRowsAction());
			result.Put( SpreadActions.ExtendToNextPageOfRows, new ExtendToNextPageOfRowsAction());
			result.Put( SpreadActions.ExtendToPreviousPageOfColumns, new ExtendToPreviousPageOfColumnsAction());
			result.Put( SpreadActions.ExtendToNextPageOfColumns, new ExtendToNextPageOfColumnsAction());
			result.Put( SpreadActions.ExtendToFirstRow, new ExtendToFirstRowAction());
			result.Put( SpreadActions.ExtendToLastRow, new ExtendToLastRowAction());
			result.Put( SpreadActions.ExtendToLastRowWithData, new ExtendToLastRowWithDataAction());
			result.Put( SpreadActions.ExtendToFirstColumn, new ExtendToFirstColumnAction());
			result.Put( SpreadActions.ExtendToLastColumn, new ExtendToLastColumnAction());
			result.Put( SpreadActions.ExtendToLastColumnWithData, new ExtendToLastColumnWithDataAction());
			result.Put( SpreadActions.ExtendToFirstCell, new ExtendToFirstCellAction());
			result.Put( SpreadActions.ExtendToLastCell, new ExtendToLastCellAction());
			result.Put( SpreadActions.ExtendToLastCellWithData, new ExtendToLastCellWithDataAction());
			// The Scroll entries list exactly the same cases as the Extend block, in the same
			// order.
			result.Put( SpreadActions.ScrollToPreviousRow, new ScrollToPreviousRowAction());
			result.Put( SpreadActions.ScrollToNextRow, new ScrollToNextRowAction());
			result.Put( SpreadActions.ScrollToPreviousColumn, new ScrollToPreviousColumnAction());
			result.Put( SpreadActions.ScrollToNextColumn, new ScrollToNextColumnAction());
			result.Put( SpreadActions.ScrollToPreviousColumnVisual, new ScrollToPreviousColumnVisualAction());
			result.Put( SpreadActions.ScrollToNextColumnVisual, new ScrollToNextColumnVisualAction());
			result.Put( SpreadActions.ScrollToPreviousPageOfRows, new ScrollToPreviousPageOfRowsAction());
			result.Put( SpreadActions.ScrollToNextPageOfRows, new ScrollToNextPageOfRowsAction());
			result.Put( SpreadActions.ScrollToPreviousPageOfColumns, new ScrollToPreviousPageOfColumnsAction());
			result.Put( SpreadActions.ScrollToNextPageOfColumns, new ScrollToNextPageOfColumnsAction());
			result.Put( SpreadActions.ScrollToFirstRow, new ScrollToFirstRowAction());
			result.Put( SpreadActions.ScrollToLastRow, new ScrollToLastRowAction());
			result.Put( SpreadActions.ScrollToLastRowWithData, new ScrollToLastRowWithDataAction());
			result.Put( SpreadActions.ScrollToFirstColumn, new ScrollToFirstColumnAction());
			result.Put( SpreadActions.ScrollToLastColumn, new ScrollToLastColumnAction());
			result.Put( SpreadActions.ScrollToLastColumnWithData, new ScrollToLastColumnWithDataAction());
			result.Put( SpreadActions.ScrollToFirstCell, new ScrollToFirstCellAction());
			result.Put( SpreadActions.ScrollToLastCell, new ScrollToLastCellAction());
			result.Put( SpreadActions.ScrollToLastCellWithData, new ScrollToLastCellWithDataAction());
			// The item names come in three families (Move, Extend, Select). Each family has
			// previous, next, page-previous, page-next, first, last and last-with-data entries.
			result.Put( SpreadActions.MoveToPreviousItem, new MoveToPreviousItemAction());
			result.Put( SpreadActions.MoveToNextItem, new MoveToNextItemAction());
			result.Put( SpreadActions.MoveToPreviousPageOfItems, new MoveToPreviousPageOfItemsAction());
			result.Put( SpreadActions.MoveToNextPageOfItems, new MoveToNextPageOfItemsAction());
			result.Put( SpreadActions.MoveToFirstItem, new MoveToFirstItemAction());
			result.Put( SpreadActions.MoveToLastItem, new MoveToLastItemAction());
			result.Put( SpreadActions.MoveToLastItemWithData, new MoveToLastItemWithDataAction());
			result.Put( SpreadActions.ExtendToPreviousItem, new ExtendToPreviousItemAction());
			result.Put( SpreadActions.ExtendToNextItem, new ExtendToNextItemAction());
			result.Put( SpreadActions.ExtendToPreviousPageOfItems, new ExtendToPreviousPageOfItemsAction());
			result.Put( SpreadActions.ExtendToNextPageOfItems, new ExtendToNextPageOfItemsAction());
			result.Put( SpreadActions.ExtendToFirstItem, new ExtendToFirstItemAction());
			result.Put( SpreadActions.ExtendToLastItem, new ExtendToLastItemAction());
			result.Put( SpreadActions.ExtendToLastItemWithData, new ExtendToLastItemWithDataAction());
			result.Put( SpreadActions.SelectPreviousItem, new SelectPreviousItemAction());
			result.Put( SpreadActions.SelectNextItem, new SelectNextItemAction());
			result.Put( SpreadActions.SelectPreviousPageOfItems, new SelectPreviousPageOfItemsAction());
			result.Put( SpreadActions.SelectNextPageOfItems, new SelectNextPageOfItemsAction());
			result.Put( SpreadActions.SelectFirstItem, new SelectFirstItemAction());
			result.Put( SpreadActions.SelectLastItem, new SelectLastItemAction());
			result.Put( SpreadActions.SelectLastItemWithData, new SelectLastItemWithDataAction());
			result.Put( SpreadActions.ToggleItem, new ProtectedSheetCommandCq());
			result.Put( SpreadActions.SelectRow, new SelectRowAction());
			result.Put( SpreadActions.SelectColumn, new SelectColumnAction());
			result.Put( SpreadActions.SelectSheet, new SelectSheetAction());
			// Cut variants reuse ClipboardCutUndoAction with a ClipboardCopyOptions value, while
			// the matching copy variants below each have their own action type.
			// ClipboardCutDataOnly has a separate type of its own.
			result.Put( SpreadActions.ClipboardCutDataOnly, new ClipboardCutDataOnlyUndoAction());
			result.Put( SpreadActions.ClipboardCutAsString, new ClipboardCutUndoAction(ClipboardCopyOptions.AsString));
			result.Put( SpreadActions.ClipboardCutAsStringSkipHidden, new ClipboardCutUndoAction(ClipboardCopyOptions.AsStringSkipHidden));
			result.Put( SpreadActions.ClipboardCutFormatting, new ClipboardCutUndoAction(ClipboardCopyOptions.Formatting));
			result.Put( SpreadActions.ClipboardCutFormulas, new ClipboardCutUndoAction(ClipboardCopyOptions.Formulas));
			result.Put( SpreadActions.ClipboardCutValues, new ClipboardCutUndoAction(ClipboardCopyOptions.Values));
			// This paste option is registered here for either flag value, apart from the other
			// option-specific pastes further down.
			result.Put( SpreadActions.ClipboardPasteAsStringSkipHidden, new ClipboardPasteUndoAction(ClipboardPasteOptions.AsStringSkipHidden));
			// With the flag set, cut uses ClipboardCutUndoAction with no options, and copy uses
			// ClipboardCopyAction. Otherwise both use global::ClipboardCopyAction, with true for
			// cut and false for copy. The global:: prefix names the global-namespace type,
			// whatever the unqualified name on the copy line resolves to.
			if ( useUndoActions)
			{
				result.Put( SpreadActions.ClipboardCut, new ClipboardCutUndoAction());
				result.Put( SpreadActions.ClipboardCopy, new ClipboardCopyAction());
			}
			else
			{
				result.Put( SpreadActions.ClipboardCut, new global::ClipboardCopyAction( true));
				result.Put( SpreadActions.ClipboardCopy, new global::ClipboardCopyAction( false));
			}
			result.Put( SpreadActions.ClipboardCopyAsString, new ClipboardCopyAsStringAction());
			result.Put( SpreadActions.ClipboardCopyAsStringSkipHidden, new ClipboardCopyAsStringSkipHiddenAction());
			result.Put( SpreadActions.ClipboardCopyFormatting, new ClipboardCopyFormattingAction());
			result.Put( SpreadActions.ClipboardCopyFormulas, new ClipboardCopyFormulasAction());
			result.Put( SpreadActions.ClipboardCopyValues, new ClipboardCopyValuesAction());
			result.Put( SpreadActions.ClipboardCopyActiveSheet, new ClipboardCopyActiveSheetAction());
			result.Put( SpreadActions.ClipboardCutActiveSheet, new ClipboardCutActiveSheetUndoAction());
			result.Put( SpreadActions.ClipboardPasteSheet, new ClipboardPasteSheetUndoAction());
			// ClipboardPaste always gets ClipboardPasteUndoAction. Only ClipboardPasteAll depends
			// on the flag.
			result.Put( SpreadActions.ClipboardPaste, new ClipboardPasteUndoAction());
			// A false flag gives ClipboardPasteAll the global-namespace ClipboardPasteAction. A
			// true flag gives it the same type, with no arguments, that ClipboardPaste uses.
			if ( useUndoActions)
			{
				result.Put( SpreadActions.ClipboardPasteAll, new ClipboardPasteUndoAction());
			}
			else
			{
				result.Put( SpreadActions.ClipboardPasteAll, new global::ClipboardPasteAction());
			}
			// Each option-specific paste is a ClipboardPasteUndoAction carrying one
			// ClipboardPasteOptions value, for either flag value.
			result.Put( SpreadActions.ClipboardPasteValues, new ClipboardPasteUndoAction(ClipboardPasteOptions.Values));
			result.Put( SpreadActions.ClipboardPasteFormatting, new ClipboardPasteUndoAction(ClipboardPasteOptions.Formatting));
			result.Put( SpreadActions.ClipboardPasteFormulas, new ClipboardPasteUndoAction(ClipboardPasteOptions.Formulas));
			result.Put( SpreadActions.ClipboardPasteAsLink, new ClipboardPasteUndoAction(ClipboardPasteOptions.AsLink));
			result.Put( SpreadActions.ClipboardPasteAsString, new ClipboardPasteUndoAction(ClipboardPasteOptions.AsString));
			result.Put( SpreadActions.ShowSubEditor, new ShowSubEditorAction());
			result.Put( SpreadActions.ClearCell, new ClearCellAction());
			// This key is a string literal rather than a SpreadActions member, so a lookup has to
			// pass this same text.
			result.Put( "AutoSum", new global::AutoSumUndoAction());
			result.Put( SpreadActions.DateTimeNow, new DateTimeNowAction());
			result.Put( SpreadActions.ComboShowList, new ComboShowListAction( false));
			// The five ChildChangeUndoAction arguments are used as follows. The first is -1 for
			// left and 1 for right. The second is -1 for up and 1 for down. The third and fourth
			// are ±1 for width and height, and the last is ±1.0F for rotation. Each entry sets
			// exactly one argument. For example, MoveShapeUp is (0, -1, 0, 0, 0.0F).
			result.Put( SpreadActions.MoveShapeUp, new ChildChangeUndoAction(0, -1, 0, 0, 0.0F));
			result.Put( SpreadActions.MoveShapeDown, new ChildChangeUndoAction(0, 1, 0, 0, 0.0F));
			result.Put( SpreadActions.MoveShapeLeft, new ChildChangeUndoAction(-1, 0, 0, 0, 0.0F));
			result.Put( SpreadActions.MoveShapeRight, new ChildChangeUndoAction(1, 0, 0, 0, 0.0F));
			result.Put( SpreadActions.ActivateNextShape, new ActivateNextShapeAction());
			result.Put( SpreadActions.ActivatePreviousShape, new ActivatePreviousShapeAction());
			result.Put( SpreadActions.IncreaseShapeWidth, new ChildChangeUndoAction(0, 0, 1, 0, 0.0F));
			result.Put( SpreadActions.DecreaseShapeWidth, new ChildChangeUndoAction(0, 0, -1, 0, 0.0F));
			result.Put( SpreadActions.IncreaseShapeHeight, new ChildChangeUndoAction(0, 0, 0, 1, 0.0F));
			result.Put( SpreadActions.DecreaseShapeHeight, new ChildChangeUndoAction(0, 0, 0, -1, 0.0F));
			result.Put( SpreadActions.RotateShapeClockwise, new ChildChangeUndoAction(0, 0, 0, 0, 1.0F));
			result.Put( SpreadActions.RotateShapeCounterClockwise, new ChildChangeUndoAction(0, 0, 0, 0, -1.0F));
			// Child moves and resizes use the same argument vectors as the shape entries, but no
			// rotation entries are put for children.
			result.Put( SpreadActions.MoveChildUp, new ChildChangeUndoAction(0, -1, 0, 0, 0.0F));
			result.Put( SpreadActions.MoveChildDown, new ChildChangeUndoAction(0, 1, 0, 0, 0.0F));
			result.Put( SpreadActions.MoveChildLeft, new ChildChangeUndoAction(-1, 0, 0, 0, 0.0F));
			result.Put( SpreadActions.MoveChildRight, new ChildChangeUndoAction(1, 0, 0, 0, 0.0F));
			result.Put( SpreadActions.ActivateNextChild, new ActivateNextChildAction());
			result.Put( SpreadActions.ActivatePreviousChild, new ActivatePreviousChildAction());
			result.Put( SpreadActions.IncreaseChildWidth, new ChildChangeUndoAction(0, 0, 1, 0, 0.0F));
			result.Put( SpreadActions.DecreaseChildWidth, new ChildChangeUndoAction(0, 0, -1, 0, 0.0F));
			result.Put( SpreadActions.IncreaseChildHeight, new ChildChangeUndoAction(0, 0, 0, 1, 0.0F));
			result.Put( SpreadActions.DecreaseChildHeight, new ChildChangeUndoAction(0, 0, 0, -1, 0.0F));
			// DeleteChild and DeleteShape both get DeleteChildObjectUndoAction, so deleting a
			// shape or a child uses the same handler type.
			result.Put( SpreadActions.DeleteChild, new DeleteChildObjectUndoAction());
			result.Put( SpreadActions.DeactivateChild, new DeactivateChildAction());
			result.Put( SpreadActions.DeleteShape, new DeleteChildObjectUndoAction());
			// With the flag set, cutting a shape uses ClipboardCutUndoAction with no options, the
			// same as ClipboardCut. Pasting a shape uses ClipboardPasteUndoAction with the Shape
			// option. Otherwise cut and copy share global::ClipboardCutOrCopyUndoAction (true for
			// cut, false for copy), and paste uses global::ClipboardPasteShapeUndoAction.
			if ( useUndoActions)
			{
				result.Put( SpreadActions.ClipboardCutShape, new ClipboardCutUndoAction());
				result.Put( SpreadActions.ClipboardCopyShape, new ClipboardCopyShapeAction());
				result.Put( SpreadActions.ClipboardPasteShape, new ClipboardPasteUndoAction(ClipboardPasteOptions.Shape));
			}
			else
			{
				result.Put( SpreadActions.ClipboardCutShape, new global::ClipboardCutOrCopyUndoAction( true));
				result.Put( SpreadActions.ClipboardCopyShape, new global::ClipboardCutOrCopyUndoAction( false));
				result.Put( SpreadActions.ClipboardPasteShape, new global::ClipboardPasteShapeUndoAction());
			}
			result.Put( SpreadActions.ClearSelectedCells, new ClearSelectedCellsAction());
			result.Put( SpreadActions.DeactivateShape, new DeactivateShapeAction());
			// These two entries are what the Ctrl+Z and Ctrl+Y bindings in both the shape and
			// child maps lead to.
			result.Put( SpreadActions.Undo, new UndoAction2());
			result.Put( SpreadActions.Redo, new RedoAction());
			// ClearSelectedCellsData uses the global-namespace ClearCellsUndoAction, while
			// ClearSelectedCells two entries up uses ClearSelectedCellsAction.
			result.Put( SpreadActions.ClearSelectedCellsData, new global::ClearCellsUndoAction());
			// The with-data single steps are added here for rows and columns, for both Move and
			// Extend. The first/last with-data cases were added in the blocks above.
			result.Put( SpreadActions.MoveToPreviousRowWithData, new MoveToPreviousRowWithDataAction());
			result.Put( SpreadActions.MoveToNextRowWithData, new MoveToNextRowWithDataAction());
			result.Put( SpreadActions.MoveToPreviousColumnWithData, new MoveToPreviousColumnWithDataAction());
			result.Put( SpreadActions.MoveToNextColumnWithData, new MoveToNextColumnWithDataAction());
			result.Put( SpreadActions.ExtendToPreviousRowWithData, new ExtendToPreviousRowWithDataAction());
			result.Put( SpreadActions.ExtendToNextRowWithData, new ExtendToNextRowWithDataAction());
			result.Put( SpreadActions.ExtendToPreviousColumnWithData, new ExtendToPreviousColumnWithDataAction());
			result.Put( SpreadActions.ExtendToNextColumnWithData, new ExtendToNextColumnWithDataAction());
			result.Put( SpreadActions.MoveToPreviousCellThenControl, new MoveToPreviousCellThenControlAction());
			result.Put( SpreadActions.MoveToNextCellThenControl, new MoveToNextCellThenControlAction());
			// Runs after every entry above has been put, so it receives the fully built map.
			// Anything it puts for a name already used here is put after this method's own entry.
			RegisterBuiltInActions ( result);
			return result;
		}

		/// <summary>
		/// Returns a new, empty map whose Parent is the base map: NormalInputMap when useShared is
		/// true, otherwise a fresh CreateEditingInputMap result. With chainSelectAll, the chain is
		/// result, then a select-all map, then the base. This method never changes the base map's
		/// own Parent.
		/// </summary>
		static InputMap CreateShapeInputMapChain( bool chainSelectAll, bool useShared)
		{
			var result = new InputMap ();
			InputMap inputMap;
			if ( useShared)
			{
				inputMap = NormalInputMap;
			}
			else
			{
				// useShared is always false in this branch, so CreateEditingInputMap receives
				// false.
				inputMap = CreateEditingInputMap( useShared);
			}
			if ( chainSelectAll)
			{
				var selectAllMap = CreateSelectAllInputMap();
				// The select-all map is inserted above the base. Its Parent becomes the base, and
				// it then serves as the node the result links to.
				selectAllMap.Parent = inputMap;
				inputMap = selectAllMap;
			}
			// The result holds no bindings of its own. Keystrokes a caller later puts into it stay
			// in this object rather than in the base or select-all map.
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Returns a map with no bindings and no Parent assigned here.
		/// </summary>
		static InputMap CreateEmptyInputMap()
		{
			return new InputMap();
		}

		/// <summary>
		/// With chainDefault, the chain is result, then a default map, then the base, then
		/// SharedParentInputMap. Without it, the result links straight to the base and the base's
		/// Parent is left as it was.
		/// </summary>
		static InputMap CreateChildInputMapChain( bool chainDefault, bool useShared = true)
		{
			var result = new InputMap ();
			InputMap inputMap;
			if ( useShared)
			{
				inputMap = ChildInputMap;
			}
			else
			{
				inputMap = CreateNavigationInputMap( useShared);
			}
			if ( chainDefault)
			{
				// This assigns Parent on the base object itself, replacing any earlier Parent, and
				// the change persists after the call. When useShared is true, that object is
				// whatever ChildInputMap yields. When false, it is only the fresh navigation map.
				inputMap.Parent = SharedParentInputMap;
				var defaultMap = CreateDefaultInputMap();
				defaultMap.Parent = inputMap;
				inputMap = defaultMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Takes its base from the defaultInputMap field and has no useShared switch. It stacks an
		/// optional select-all map the same way the shape chain does.
		/// </summary>
		static InputMap CreateNavigationInputMap2( bool chainSelectAll)
		{
			var result = new InputMap ();
			var inputMap = defaultInputMap;
			if ( chainSelectAll)
			{
				var selectAllMap = CreateSelectAllInputMap();
				selectAllMap.Parent = inputMap;
				inputMap = selectAllMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Follows the same default-chain pattern, using DefaultInputMap as the base. With
		/// chainDefault, DefaultInputMap's Parent is set to SharedParentInputMap before a new
		/// default map is placed above it.
		/// </summary>
		static InputMap CreateSelectionInputMap( bool chainDefault)
		{
			var result = new InputMap ();
			var inputMap = DefaultInputMap;
			if ( chainDefault)
			{
				inputMap.Parent = SharedParentInputMap;
				var defaultMap = CreateDefaultInputMap();
				defaultMap.Parent = inputMap;
				inputMap = defaultMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Uses EditInputMap as the base. An optional select-all map sits between it and the empty
		/// result, and the base's Parent is not touched.
		/// </summary>
		static InputMap CreateRowInputMap( bool chainSelectAll)
		{
			var result = new InputMap ();
			var inputMap = EditInputMap;
			if ( chainSelectAll)
			{
				var selectAllMap = CreateSelectAllInputMap();
				selectAllMap.Parent = inputMap;
				inputMap = selectAllMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Uses ColumnInputMap as the base. With chainDefault, its Parent is rewritten to
		/// SharedParentInputMap and a default map is put above it. For example, true gives result,
		/// then default map, then ColumnInputMap, then SharedParentInputMap.
		/// </summary>
		static InputMap CreateColumnInputMap( bool chainDefault)
		{
			var result = new InputMap ();
			var inputMap = ColumnInputMap;
			if ( chainDefault)
			{
				inputMap.Parent = SharedParentInputMap;
				var defaultMap = CreateDefaultInputMap();
				defaultMap.Parent = inputMap;
				inputMap = defaultMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Uses the defaultInputMap2 field as the base, with the optional select-all map stacked
		/// the same way as in the other chainSelectAll builders.
		/// </summary>
		static InputMap CreateCellInputMap( bool chainSelectAll)
		{
			var result = new InputMap ();
			var inputMap = defaultInputMap2;
			if ( chainSelectAll)
			{
				var selectAllMap = CreateSelectAllInputMap();
				selectAllMap.Parent = inputMap;
				inputMap = selectAllMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Uses ItemInputMap as the base. With chainDefault, its Parent is set to
		/// SharedParentInputMap and a default map is placed above it. Otherwise the result links
		/// straight to ItemInputMap.
		/// </summary>
		static InputMap CreateItemInputMap( bool chainDefault)
		{
			var result = new InputMap ();
			var inputMap = ItemInputMap;
			if ( chainDefault)
			{
				inputMap.Parent = SharedParentInputMap;
				var defaultMap = CreateDefaultInputMap();
				defaultMap.Parent = inputMap;
				inputMap = defaultMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Uses RowHeaderInputMap as the base. chainSelectAll only inserts a select-all map above
		/// it and never changes RowHeaderInputMap's own Parent.
		/// </summary>
		static InputMap CreateSheetInputMap( bool chainSelectAll)
		{
			var result = new InputMap ();
			var inputMap = RowHeaderInputMap;
			if ( chainSelectAll)
			{
				var selectAllMap = CreateSelectAllInputMap();
				selectAllMap.Parent = inputMap;
				inputMap = selectAllMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Uses ClipboardInputMap as the base. chainDefault rewrites its Parent to
		/// SharedParentInputMap and stacks a default map above it, the same as the other
		/// chainDefault builders.
		/// </summary>
		static InputMap CreateExtendInputMap( bool chainDefault)
		{
			var result = new InputMap ();
			var inputMap = ClipboardInputMap;
			if ( chainDefault)
			{
				inputMap.Parent = SharedParentInputMap;
				var defaultMap = CreateDefaultInputMap();
				defaultMap.Parent = inputMap;
				inputMap = defaultMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Uses ScrollInputMap as the base. With chainSelectAll, the chain is result, then
		/// select-all map, then ScrollInputMap; with false, it is result, then ScrollInputMap.
		/// </summary>
		static InputMap CreateScrollInputMap( bool chainSelectAll)
		{
			var result = new InputMap ();
			var inputMap = ScrollInputMap;
			if ( chainSelectAll)
			{
				var selectAllMap = CreateSelectAllInputMap();
				selectAllMap.Parent = inputMap;
				inputMap = selectAllMap;
			}
			result.Parent = inputMap;
			return result;
		}

		/// <summary>
		/// Uses ClipboardInputMap2 as the base. With chainDefault, its Parent becomes
		/// SharedParentInputMap and a new default map sits between it and the empty result.
		/// </summary>
		static InputMap CreateEditInputMap( bool chainDefault)
		{
			var result = new InputMap ();
			var inputMap = ClipboardInputMap2;
			if ( chainDefault)
			{
				inputMap.Parent = SharedParentInputMap;
				var defaultMap = CreateDefaultInputMap();
				defaultMap.Parent = inputMap;
				inputMap = defaultMap;
			}
			result.Parent = inputMap;
			return result;
		}
	}
}
