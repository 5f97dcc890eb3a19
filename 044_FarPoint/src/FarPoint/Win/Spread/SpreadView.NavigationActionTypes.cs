/*
 * Defines the actions a SpreadView runs for navigation and editing. Each is a private Action
 * subclass whose PerformAction casts its argument to SpreadView and calls one or a few view
 * methods, and BuiltInAction stores an action kind and an optional argument. Several navigation
 * classes first fetch the active SheetView, return early when it is null, and skip the move when
 * the worksheet's Selection lock forbids it. MoveToNextColumnWrapAction is the one undo-aware
 * class: ShouldSuspendView computes a command for the next active cell, and both PerformAction and
 * ExecuteUndo pass that stored command to ExtendSelectionRight.
 */
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, System.IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Ends pending mouse work. A rectangle selection is finished only when the drawing
        /// controller can hit-test, and cropping is stopped only when a shape edit of type Move is
        /// under way.
        /// </summary>
        private class CancelProcessingAction : Action {
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                SheetDrawingController c = b.Owner.DrawingController;
                if (c.CanHitTest) {
                    c.FinishRectangleSelection(true);
                }
                // The null-conditional chain yields null when there is no sheet view or worksheet,
                // and the check below then skips StopCropping.
                GrapeCity.Spreadsheet.Drawing.WorksheetDrawing d = b.GetSheetView()?.Worksheet?.Drawing;
                if (d != null && d.ShapeEditingData != null && d.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Move) {
                    c.StopCropping(true);
                }
            }
        }

        /// <summary>
        /// Rotates the reference form in the formula being edited, passing whether formula editing
        /// is currently active.
        /// </summary>
        private class RotateReferenceAction : ActivatableAction {
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.RotateFormulaReference(b.IsFormulaEditing3());
            }
        }

        /// <summary>
        /// Starts cell editing without an incoming window message and forwards the stored refresh
        /// flag to BeginCellEdit.
        /// </summary>
        private class MessageForwardAction : Action {
            /// <summary>
            /// Defaults to false through the constructor and is passed unchanged as the last
            /// argument of BeginCellEdit.
            /// </summary>
            private bool suppressRefresh;

            public MessageForwardAction(bool a = false) : base(false) {
                suppressRefresh = a;
            }

            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                System.Windows.Forms.Message m;
                // BeginCellEdit takes the message by reference, so an empty default Message is
                // passed because no real message drives this path.
                m = default(System.Windows.Forms.Message);
                b.BeginCellEdit(null, b.IsFormulaEditing3(), ref m, null, false, suppressRefresh);
            }
        }

        /// <summary>
        /// Starts formula editing on the active cell, passing true as the second argument of
        /// StartCellEditing.
        /// </summary>
        private class StartEditingFormulaAction : Action {
            public StartEditingFormulaAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                // Non-interactive views are left untouched, so the action does nothing there.
                if (b.IsInteractive) {
                    b.StartCellEditing(null, true);
                }
            }
        }

        /// <summary>
        /// Commits the current edit, may restart editing, scrolls to the active cell and may give
        /// focus back to the editor.
        /// </summary>
        private class EditMultipleCellsAction : ActivatableAction {
            /// <summary>
            /// Passed to CommitEdit together with Direction.Left. It is ResultKind.None unless the
            /// constructor receives another value.
            /// </summary>
            private global::ResultKind navigationMode;
            internal EditMultipleCellsAction(global::ResultKind a = global::ResultKind.None) {
                navigationMode = a;
            }

            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                bool c = b.CommitEdit(navigationMode, GrapeCity.Spreadsheet.Direction.Left);
                // Editing restarts only when edit overflow is in effect, and it keeps the current
                // formula-editing state.
                if (b.EffectiveAllowEditOverflow) {
                    b.StartCellEditing(null, b.IsFormulaEditing3());
                }
                // Runs after the possible restart, so scrolling to the active cell, nearest edge
                // both ways, happens only if the view has left edit mode.
                if (!b.EditMode) {
                    b.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
                }
                // When CommitEdit returns false, focus goes back to the editor so the user can
                // keep typing. A null or disposed editor is skipped.
                if (!c && b.editorControl != null && !b.editorControl.IsDisposed) {
                    b.editorControl.Focus();
                }
            }
        }

        /// <summary>
        /// Cancels editing with the action's Enabled value, then commits any drag-fill range. If
        /// the view is no longer editing, it brings the active cell into view.
        /// </summary>
        private class CancelEditingAction : Action {
            public CancelEditingAction() : base(false) { }

            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.CancelEditing(Enabled);
                b.CommitDragFillRange();
                if (!b.EditMode) {
                    b.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
                }
            }
        }

        /// <summary>
        /// Calls ResetScrollPosition after passing the same sheet and lock checks used by the other
        /// navigation actions.
        /// </summary>
        private class MoveToPreviousRowAction : Action {
            public MoveToPreviousRowAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                FarPoint.Win.Spread.SheetView c = b.GetSheetView();
                if (c == null) {
                    return;
                }

                SpreadWorksheetAdapter d = c.Worksheet;
                // Without the Protect flag in LegacyBehaviors, the action needs IsEditAllowed for
                // the Selection lock. For example, a book without that flag whose worksheet locks
                // Selection makes it return without doing anything. With the flag set, the lock is
                // not checked.
                if ((d.SpreadBook.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0 && !SpreadView.IsEditAllowed(d, GrapeCity.Spreadsheet.WorksheetLocks.Selection)) {
                    return;
                }
                b.ResetScrollPosition();
            }
        }

        /// <summary>
        /// Calls MoveDown after the null-sheet and Selection-lock checks.
        /// </summary>
        private class MoveToNextRowAction : Action {
            public MoveToNextRowAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                FarPoint.Win.Spread.SheetView c = b.GetSheetView();
                if (c == null) {
                    return;
                }

                SpreadWorksheetAdapter d = c.Worksheet;
                if ((d.SpreadBook.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0 && !SpreadView.IsEditAllowed(d, GrapeCity.Spreadsheet.WorksheetLocks.Selection)) {
                    return;
                }
                b.MoveDown();
            }
        }

        /// <summary>
        /// Calls MoveUp after the null-sheet and Selection-lock checks.
        /// </summary>
        private class MoveToPreviousColumnAction : Action {
            public MoveToPreviousColumnAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                FarPoint.Win.Spread.SheetView c = b.GetSheetView();
                if (c == null) {
                    return;
                }

                SpreadWorksheetAdapter d = c.Worksheet;
                if ((d.SpreadBook.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0 && !SpreadView.IsEditAllowed(d, GrapeCity.Spreadsheet.WorksheetLocks.Selection)) {
                    return;
                }
                b.MoveUp();
            }
        }

        /// <summary>
        /// Calls MoveRight2 after the null-sheet and Selection-lock checks.
        /// </summary>
        private class MoveToNextColumnAction : Action {
            public MoveToNextColumnAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                FarPoint.Win.Spread.SheetView c = b.GetSheetView();
                if (c == null) {
                    return;
                }

                SpreadWorksheetAdapter d = c.Worksheet;
                if ((d.SpreadBook.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0 && !SpreadView.IsEditAllowed(d, GrapeCity.Spreadsheet.WorksheetLocks.Selection)) {
                    return;
                }
                b.MoveRight2();
            }
        }

        /// <summary>
        /// Calls TabPrevious after the null-sheet and Selection-lock checks.
        /// </summary>
        private class ISpreadHost : Action {
            public ISpreadHost() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                FarPoint.Win.Spread.SheetView c = b.GetSheetView();
                if (c == null) {
                    return;
                }

                SpreadWorksheetAdapter d = c.Worksheet;
                if ((d.SpreadBook.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0 && !SpreadView.IsEditAllowed(d, GrapeCity.Spreadsheet.WorksheetLocks.Selection)) {
                    return;
                }
                b.TabPrevious();
            }
        }

        /// <summary>
        /// Calls TabNext after the null-sheet and Selection-lock checks.
        /// </summary>
        private class MoveToNextColumnVisualAction : Action {
            public MoveToNextColumnVisualAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                FarPoint.Win.Spread.SheetView c = b.GetSheetView();
                if (c == null) {
                    return;
                }

                SpreadWorksheetAdapter d = c.Worksheet;
                if ((d.SpreadBook.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0 && !SpreadView.IsEditAllowed(d, GrapeCity.Spreadsheet.WorksheetLocks.Selection)) {
                    return;
                }
                b.TabNext();
            }
        }

        /// <summary>
        /// Calls ExtendSelectionUp2 directly, without the sheet or lock checks.
        /// </summary>
        private class MoveToPreviousRowWrapAction : Action {
            public MoveToPreviousRowWrapAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.ExtendSelectionUp2();
            }
        }

        /// <summary>
        /// Calls ExtendSelectionDown2 directly, without the sheet or lock checks.
        /// </summary>
        private class MoveToNextRowWrapAction : Action {
            public MoveToNextRowWrapAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.ExtendSelectionDown2();
            }
        }

        /// <summary>
        /// Extends the selection left, passing the Excel-compatible shortcut setting and the
        /// action's Enabled value.
        /// </summary>
        private class ExcelShortcutAction : Action {
            public ExcelShortcutAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.ExtendSelectionLeft(b.Owner.Features.ExcelCompatibleKeyboardShortcuts, Enabled);
            }
        }

        /// <summary>
        /// Extends the selection right and can take part in undo through the command inherited from
        /// CommandUndoAction. The command is computed ahead of time in ShouldSuspendView and then
        /// used again by PerformAction and ExecuteUndo.
        /// </summary>
        private class MoveToNextColumnWrapAction : CommandUndoAction {
            private GrapeCity.Spreadsheet.CellReference targetCell = GrapeCity.Spreadsheet.CellReference.Empty;
            /// <summary>
            /// With Excel-compatible shortcuts off, this returns true and leaves command as it was.
            /// With them on, it returns false for a missing or non-Worksheet sheet, a Selection
            /// lock that blocks the move, or editing that cannot stop. Otherwise it stores the
            /// next-cell command and returns true.
            /// </summary>
            internal override bool ShouldSuspendView(SpreadView a) {
                if (a.Owner.Features.ExcelCompatibleKeyboardShortcuts) {
                    SpreadWorksheetAdapter b = a.spreadControl.ActiveSheet?.Worksheet;
                    if (b == null || ((GrapeCity.Spreadsheet.ISheet)b).Type != GrapeCity.Spreadsheet.WorksheetType.Worksheet) {
                        return false;
                    }

                    if ((b.SpreadBook.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Protect) == 0 && !SpreadView.IsEditAllowed(b, GrapeCity.Spreadsheet.WorksheetLocks.Selection)) {
                        return false;
                    }

                    // Editing has to stop before the next active cell is computed. If
                    // StopCellEditing fails, no command is produced.
                    if (!a.StopCellEditing()) {
                        return false;
                    }

                    bool c = Enabled;
                    // Writes the inherited command field through the out parameter, for
                    // Direction.Right, with the current Enabled value as the last argument.
                    GrapeCity.Spreadsheet.UI.UIHelper.GetNextActiveCellPosition(b, true, out command, GrapeCity.Spreadsheet.Direction.Right, c);
                }

                return true;
            }

            /// <summary>
            /// Goes through ExecuteUndo. That method ignores both flags and runs
            /// ExtendSelectionRight again with the stored command.
            /// </summary>
            internal override bool TryUndo(object a) {
                return ExecuteUndo(a, true, true).Success;
            }

            /// <summary>
            /// Reports false until a command exists. After that it is true only when the command's
            /// undo support is Complex.
            /// </summary>
            internal override bool IsRevertible {
                get {
                    if (command == null) {
                        return false;
                    }

                    return command.UndoSupport == GrapeCity.Spreadsheet.Commands.UndoSupport.Complex;
                }
            }

            /// <summary>
            /// Only the command reference is carried over to the new instance.
            /// </summary>
            public override FarPoint.Win.Spread.UndoRedo.UndoAction Clone() {
                SpreadView.MoveToNextColumnWrapAction a = new SpreadView.MoveToNextColumnWrapAction();
                a.command = command;
                return a;
            }

            /// <summary>
            /// Shares ExecuteUndo with TryUndo. The two differ only in a flag that ExecuteUndo does
            /// not read, so their results match.
            /// </summary>
            public override bool PerformUndoAction(object a) {
                return ExecuteUndo(a, true, false).Success;
            }

            internal override GrapeCity.Spreadsheet.Commands.CommandResult ExecuteUndo(object a, bool b, bool c) {
                SpreadView d = (SpreadView)a;
                return d.ExtendSelectionRight(d.Owner.Features.ExcelCompatibleKeyboardShortcuts, command, Enabled);
            }

            /// <summary>
            /// Returns false for every view, whatever its state.
            /// </summary>
            internal override bool IsEnabledForView(SpreadView a) {
                return false;
            }

            /// <summary>
            /// Makes the same call as ExecuteUndo. When the Excel-compatible path did not run,
            /// command may still be null.
            /// </summary>
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.ExtendSelectionRight(b.Owner.Features.ExcelCompatibleKeyboardShortcuts, command, Enabled);
            }
        }

        /// <summary>
        /// Calls MoveToRowStart.
        /// </summary>
        private class MoveToPreviousRowFirstColumnAction : Action {
            public MoveToPreviousRowFirstColumnAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToRowStart();
            }
        }

        /// <summary>
        /// Calls MoveToRowEnd.
        /// </summary>
        private class MoveToNextRowFirstColumnAction : Action {
            public MoveToNextRowFirstColumnAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToRowEnd();
            }
        }

        /// <summary>
        /// Calls MoveToFirstRow2.
        /// </summary>
        private class MoveToPreviousColumnFirstRowAction : Action {
            public MoveToPreviousColumnFirstRowAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToFirstRow2();
            }
        }

        /// <summary>
        /// Calls MoveToLastRow2.
        /// </summary>
        private class MoveToNextColumnFirstRowAction : Action {
            public MoveToNextColumnFirstRowAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToLastRow2();
            }
        }

        /// <summary>
        /// Calls PageUp. The next three classes do the same with PageDown, PageLeft and PageRight.
        /// </summary>
        private class MoveToPreviousPageOfRowsAction : Action {
            public MoveToPreviousPageOfRowsAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.PageUp();
            }
        }

        private class MoveToNextPageOfRowsAction : Action {
            public MoveToNextPageOfRowsAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.PageDown();
            }
        }

        private class MoveToPreviousPageOfColumnsAction : Action {
            public MoveToPreviousPageOfColumnsAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.PageLeft();
            }
        }

        private class MoveToNextPageOfColumnsAction : Action {
            public MoveToNextPageOfColumnsAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.PageRight();
            }
        }

        /// <summary>
        /// Calls MoveToSheetTop, and the next class calls MoveToSheetBottom.
        /// </summary>
        private class MoveToFirstRowAction : Action {
            public MoveToFirstRowAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToSheetTop();
            }
        }

        private class MoveToLastRowAction : Action {
            public MoveToLastRowAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToSheetBottom();
            }
        }

        /// <summary>
        /// Calls MoveToLastNonEmptyRow.
        /// </summary>
        private class MoveToLastRowWithDataAction : Action {
            public MoveToLastRowWithDataAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToLastNonEmptyRow();
            }
        }

        /// <summary>
        /// Calls MoveToFirstScrollableColumn, and the next class calls MoveToLastScrollableColumn.
        /// </summary>
        private class MoveToFirstColumnAction : Action {
            public MoveToFirstColumnAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToFirstScrollableColumn();
            }
        }

        private class MoveToLastColumnAction : Action {
            public MoveToLastColumnAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToLastScrollableColumn();
            }
        }

        /// <summary>
        /// Calls MoveToLastNonEmptyColumn.
        /// </summary>
        private class MoveToLastColumnWithDataAction : Action {
            public MoveToLastColumnWithDataAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.MoveToLastNonEmptyColumn();
            }
        }

        /// <summary>
        /// Calls ActivateCellAnchor.
        /// </summary>
        private class MoveToFirstCellAction : Action {
            public MoveToFirstCellAction() : base(false) { }
            public override void PerformAction(object a) {
                SpreadView b = (SpreadView)a;
                b.ActivateCellAnchor();
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public partial class BuiltInAction : Action
        {
            /// <summary>
            /// Set once by the constructor. It decides both IsExclusive and whether the constructor
            /// turns Enabled on.
            /// </summary>
            private SpreadView.BuiltInAction.Actions actionKind;
            /// <summary>
            /// An optional argument for the action kind. It is null when the constructor is given
            /// none.
            /// </summary>
            private object actionArgument;
            /// <summary>
            /// True only for CreateCommentThreaded. Every other kind reports false.
            /// </summary>
            internal override bool IsExclusive {
                get {
                    SpreadView.BuiltInAction.Actions a = actionKind;
                    if (a == Actions.CreateCommentThreaded) {
                        return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Sets Enabled to true for every kind except the seven listed in the switch, which
            /// keep whatever the base constructor left. For example, ShowCard leaves Enabled
            /// unchanged, while CreateCommentThreaded sets it to true.
            /// </summary>
            internal BuiltInAction(SpreadView.BuiltInAction.Actions a, object b = null) : base(true) {
                actionKind = a;
                actionArgument = b;
                switch (a) {
                    case Actions.ShowHyperlinkDialog:
                    case Actions.ShowFormatCellsDialog:
                    case Actions.ShowCard:
                    case Actions.SelectEntireTableOrWorksheet:
                    case Actions.CancelCommentThreaded:
                    case Actions.ShowNameManager:
                    case Actions.ShowActivateSheetDialog:
                        break;
                    default:
                        Enabled = true;
                        break;
                }
            }
        }
    }
}
