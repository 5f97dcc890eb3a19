/*
 * Nested helper types for SpreadView. Most are small action classes: each casts the sender to
 * SpreadView and calls one view method for selection, editor, shape, child-control or undo work.
 * Some check drawing-layer selection or protection flags before they act. LayoutEngine maps pixel
 * positions to row or column indexes through a range axis, and it must be attached to a sheet
 * before its lookups return real values. GridLineCanvas collects segments, cuts them around a
 * rectangle, then draws them to PDF graphics, in that order. The other types are a rule cache for
 * conditional formatting, a bitmap color replacer, a reflection wrapper for an optional ink
 * assembly, and plain state holders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.PDF;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.ConditionalFormatting;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Formula;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        private partial class ExtendToNextRowWithDataAction : Action
        {
            /// <summary>
            /// Casts the sender straight to SpreadView, so any other sender throws
            /// InvalidCastException. Every direct-cast action below follows the same pattern and
            /// keeps no state of its own.
            /// </summary>
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).ExtendSelectionDown();
            }
        }

        /// <summary>
        /// Extends the current selection to the left through SpreadView.ExtendSelectionLeft.
        /// </summary>
        private class ExtendToPreviousColumnWithDataAction : Action
        {
            public ExtendToPreviousColumnWithDataAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).ExtendSelectionLeft();
            }
        }

        /// <summary>
        /// Extends the current selection to the right through SpreadView.ExtendSelectionRight.
        /// </summary>
        private class ExtendToNextColumnWithDataAction : Action
        {
            public ExtendToNextColumnWithDataAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).ExtendSelectionRight();
            }
        }

        /// <summary>
        /// Puts the current date and time into the active editor through
        /// SpreadView.UpdateEditorDateTime.
        /// </summary>
        private class DateTimeNowAction : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).UpdateEditorDateTime();
            }
        }

        /// <summary>
        /// Opens either the editor list or the suggestion list, depending on a flag fixed at
        /// construction.
        /// </summary>
        private class ComboShowListAction : Action
        {
            /// <summary>
            /// Set once in the constructor and passed unchanged on every invocation, so a given
            /// instance always asks for the same kind of list.
            /// </summary>
            private bool showSuggestions;

            public ComboShowListAction(bool showSuggestions) : base(false)
            {
                this.showSuggestions = showSuggestions;
            }

            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).OpenEditorOrSuggestions(this.showSuggestions);
            }
        }

        /// <summary>
        /// Moves the selected shape up by calling SpreadView.MoveShapeUp.
        /// </summary>
        private class ClearSelectionCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveShapeUp();
            }
        }

        /// <summary>
        /// Moves the selected shape down by calling SpreadView.MoveShapeDown.
        /// </summary>
        private class FocusCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveShapeDown();
            }
        }

        /// <summary>
        /// Moves the selected shape left by calling SpreadView.MoveShapeLeft.
        /// </summary>
        private class HideEditorCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveShapeLeft();
            }
        }

        /// <summary>
        /// Moves the selected shape right by calling SpreadView.MoveShapeRight.
        /// </summary>
        private class ShowEditorCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveShapeRight();
            }
        }

        /// <summary>
        /// Moves the shape selection forward by calling SpreadView.SelectNextShape.
        /// </summary>
        private class ActivateNextShapeAction : Action
        {
            public ActivateNextShapeAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).SelectNextShape();
            }
        }

        /// <summary>
        /// Moves the shape selection backward by calling SpreadView.SelectPreviousShape.
        /// </summary>
        private class ActivatePreviousShapeAction : Action
        {
            public ActivatePreviousShapeAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).SelectPreviousShape();
            }
        }

        /// <summary>
        /// Ends shape editing by calling SpreadView.EndShapeEditing2.
        /// </summary>
        private class DeactivateShapeAction : Action
        {
            public DeactivateShapeAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).EndShapeEditing2();
            }
        }

        /// <summary>
        /// Widens the selected shape by calling SpreadView.IncreaseShapeWidth.
        /// </summary>
        private class ResizeColumnsCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).IncreaseShapeWidth();
            }
        }

        /// <summary>
        /// Narrows the selected shape by calling SpreadView.DecreaseShapeWidth.
        /// </summary>
        private class ResizeRowsCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).DecreaseShapeWidth();
            }
        }

        /// <summary>
        /// Makes the selected shape taller by calling SpreadView.IncreaseShapeHeight.
        /// </summary>
        private class AutoFitCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).IncreaseShapeHeight();
            }
        }

        /// <summary>
        /// Makes the selected shape shorter by calling SpreadView.DecreaseShapeHeight.
        /// </summary>
        private class HidePanelCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).DecreaseShapeHeight();
            }
        }

        /// <summary>
        /// Rotates the selected shape clockwise by calling SpreadView.RotateShapeClockwise.
        /// </summary>
        private class ShowPanelCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).RotateShapeClockwise();
            }
        }

        /// <summary>
        /// Rotates the selected shape counterclockwise by calling
        /// SpreadView.RotateShapeCounterclockwise.
        /// </summary>
        private class SelectAllCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).RotateShapeCounterclockwise();
            }
        }

        /// <summary>
        /// Removes the selected shape by calling SpreadView.DeleteShape.
        /// </summary>
        private class InsertRowCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).DeleteShape();
            }
        }

        /// <summary>
        /// Copies shapes to the clipboard. Objects selected on the worksheet's drawing layer are
        /// handled first, and the view's own shape copy is the fallback.
        /// </summary>
        internal class ClipboardCopyShapeAction : Action
        {
            public ClipboardCopyShapeAction() : base(false)
            {
            }

            /// <summary>
            /// Always returns true, whatever the state of the view.
            /// </summary>
            internal override bool IsExclusive
            {
                get
                {
                    return true;
                }
            }

            public override void PerformAction(object sender)
            {
                SpreadView spreadView = (SpreadView)sender;
                SheetView sheetView = spreadView.GetSheetView();
                Worksheet worksheet = sheetView.Worksheet;
                // Drawing-layer objects take priority. When the worksheet has a Drawing with at
                // least one selected object, the copy runs as a ClipboardCopyShapeCommand and
                // CopyShape is skipped. A null Drawing or a count of zero falls through to
                // spreadView.CopyShape.
                if (worksheet.Drawing != null && worksheet.Drawing.SelectedDrawingObjectCount > 0)
                {
                    // A new command is built on every invocation and stored in the field,
                    // replacing the one from the previous call. It is executed against the
                    // workbook that owns the worksheet.
                    this.copyShapeCommand = new ClipboardCopyShapeCommand(worksheet);
                    this.copyShapeCommand.Execute(worksheet.Workbook);
                    return;
                }
                spreadView.CopyShape();
            }

            /// <summary>
            /// Holds the last copy command executed. It stays null until the drawing-layer branch
            /// runs at least once.
            /// </summary>
            private ClipboardCopyShapeCommand copyShapeCommand;
        }

        /// <summary>
        /// Cuts shapes to the clipboard, with the same priority as the copy action: selected
        /// drawing-layer objects first, then the view's own CutShape.
        /// </summary>
        internal class CutShapeAction : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                SpreadView spreadView = (SpreadView)sender;
                SheetView sheetView = spreadView.GetSheetView();
                Worksheet worksheet = sheetView.Worksheet;
                // Uses the ClipboardCutShapeCommand only when the worksheet's Drawing exists and
                // has selected objects. Otherwise the view's CutShape handles the cut.
                if (worksheet.Drawing != null && worksheet.Drawing.SelectedDrawingObjectCount > 0)
                {
                    Workbook workbook = worksheet.Workbook;
                    this.cutShapeCommand = new ClipboardCutShapeCommand(worksheet);
                    this.cutShapeCommand.Execute(workbook);
                    return;
                }
                spreadView.CutShape();
            }

            /// <summary>
            /// Holds the last cut command executed, replaced on every drawing-layer cut.
            /// </summary>
            private ClipboardCutShapeCommand cutShapeCommand;
        }

        /// <summary>
        /// Pastes a shape. Unlike most actions here, it silently does nothing when the sender is
        /// not a SpreadView.
        /// </summary>
        internal class ContextMenuCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                // The 'is' test is false for null as well, so a null sender never reaches
                // PasteShape.
                if (sender != null && sender is SpreadView)
                {
                    ((SpreadView)sender).PasteShape();
                }
            }
        }

        /// <summary>
        /// Undoes the last change through the view's UndoManager and reports itself as exclusive.
        /// </summary>
        private class UndoAction2 : Action
        {
            public UndoAction2() : base(false)
            {
            }

            internal override bool IsExclusive
            {
                get
                {
                    return true;
                }
            }

            public override void PerformAction(object sender)
            {
                SpreadView spreadView = sender as SpreadView;
                // The as-cast makes a non-SpreadView sender a no-op instead of an exception. When
                // UndoEnabled is false the undo stack is left untouched.
                if (spreadView != null && spreadView.UndoEnabled)
                {
                    spreadView.UndoManager.Undo();
                }
            }
        }

        /// <summary>
        /// Redoes the last undone change through the view's UndoManager. It has the same guards as
        /// the undo action.
        /// </summary>
        private class RedoAction : Action
        {
            public RedoAction() : base(false)
            {
            }

            internal override bool IsExclusive
            {
                get
                {
                    return true;
                }
            }

            public override void PerformAction(object sender)
            {
                SpreadView spreadView = sender as SpreadView;
                // Does nothing unless the sender is a SpreadView with UndoEnabled set.
                if (spreadView != null && spreadView.UndoEnabled)
                {
                    spreadView.UndoManager.Redo();
                }
            }
        }

        /// <summary>
        /// Moves the active child control up by calling SpreadView.MoveChildControlUp.
        /// </summary>
        private class DeleteRowCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveChildControlUp();
            }
        }

        /// <summary>
        /// Moves the active child control down by calling SpreadView.MoveChildControlDown.
        /// </summary>
        private class InsertColumnCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveChildControlDown();
            }
        }

        /// <summary>
        /// Moves the active child control left by calling SpreadView.MoveChildControlLeft.
        /// </summary>
        private class DeleteColumnCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveChildControlLeft();
            }
        }

        /// <summary>
        /// Moves the active child control right by calling SpreadView.MoveChildControlRight.
        /// </summary>
        private class MergeCellsCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveChildControlRight();
            }
        }

        /// <summary>
        /// Moves focus to the next child control, gated by the action's Enabled flag and the
        /// worksheet's protection state.
        /// </summary>
        private class ActivateNextChildAction : Action
        {
            public ActivateNextChildAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                SpreadView spreadView = sender as SpreadView;
                SheetView sheetView = spreadView.GetSheetView();
                // Focus moves when any one of three conditions holds: the action is not Enabled,
                // the LegacyBehaviors.Protect bit is set in the worksheet's flags, or
                // IsEditAllowed reports that InsertRows is allowed. If none holds, the call does
                // nothing.
                if (!Enabled || (sheetView.Worksheet.p_f.p_f & LegacyBehaviors.Protect) != LegacyBehaviors.Default || SpreadView.IsEditAllowed(sheetView.Worksheet, WorksheetLocks.InsertRows))
                {
                    spreadView.FocusNextChildControl();
                }
            }
        }

        /// <summary>
        /// Moves focus to the previous child control under the same three-way condition as the
        /// next-child action.
        /// </summary>
        private class ActivatePreviousChildAction : Action
        {
            public ActivatePreviousChildAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                SpreadView spreadView = sender as SpreadView;
                SheetView sheetView = spreadView.GetSheetView();
                // Same test as the next-child action: not Enabled, the Protect bit set, or
                // InsertRows edits allowed.
                if (!Enabled || (sheetView.Worksheet.p_f.p_f & LegacyBehaviors.Protect) != LegacyBehaviors.Default || SpreadView.IsEditAllowed(sheetView.Worksheet, WorksheetLocks.InsertRows))
                {
                    spreadView.FocusPreviousChildControl();
                }
            }
        }

        /// <summary>
        /// Releases the active child control under the same three-way condition as the focus
        /// actions.
        /// </summary>
        private class DeactivateChildAction : Action
        {
            public DeactivateChildAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                SpreadView spreadView = sender as SpreadView;
                SheetView sheetView = spreadView.GetSheetView();
                // Same three-way test as the focus actions above it.
                if (!Enabled || (sheetView.Worksheet.p_f.p_f & LegacyBehaviors.Protect) != LegacyBehaviors.Default || SpreadView.IsEditAllowed(sheetView.Worksheet, WorksheetLocks.InsertRows))
                {
                    spreadView.ReleaseActiveChildControl();
                }
            }
        }

        /// <summary>
        /// Widens the active child control by calling SpreadView.IncreaseChildControlWidth.
        /// </summary>
        private class SortCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).IncreaseChildControlWidth();
            }
        }

        /// <summary>
        /// Narrows the active child control by calling SpreadView.DecreaseChildControlWidth.
        /// </summary>
        private class FilterCommand2 : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).DecreaseChildControlWidth();
            }
        }

        /// <summary>
        /// Makes the active child control taller by calling SpreadView.IncreaseChildControlHeight.
        /// </summary>
        private class GroupCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).IncreaseChildControlHeight();
            }
        }

        /// <summary>
        /// Makes the active child control shorter by calling SpreadView.DecreaseChildControlHeight.
        /// </summary>
        private class PrintCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).DecreaseChildControlHeight();
            }
        }

        /// <summary>
        /// Removes the active child control by calling SpreadView.DeleteChildControl.
        /// </summary>
        private class ExportCommand : ActivatableAction
        {
            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).DeleteChildControl();
            }
        }

        /// <summary>
        /// Moves the selection one cell left by calling SpreadView.MoveSelectionLeft.
        /// </summary>
        private class MoveToPreviousCellThenControlAction : Action
        {
            public MoveToPreviousCellThenControlAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveSelectionLeft();
            }
        }

        /// <summary>
        /// Moves the selection one cell right by calling SpreadView.MoveSelectionRight.
        /// </summary>
        private class MoveToNextCellThenControlAction : Action
        {
            public MoveToNextCellThenControlAction() : base(false)
            {
            }

            public override void PerformAction(object sender)
            {
                ((SpreadView)sender).MoveSelectionRight();
            }
        }

        /// <summary>
        /// A location paired with a text label. Two instances compare equal by value when both
        /// fields match.
        /// </summary>
        private class DependencyArrow
        {
            public DependencyArrow(Point location, string text)
            {
                this.location = location;
                this.text = text;
            }

            public override bool Equals(object other)
            {
                // Equality needs the same runtime type, an equal Point and an equal string. String
                // == compares contents, so two separately built labels with the same text still
                // match.
                return other is SpreadView.DependencyArrow && (((SpreadView.DependencyArrow)other).location == this.location && ((SpreadView.DependencyArrow)other).text == this.text);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public string text;

            public Point location;
        }

        private class LayoutEngine
        {
            /// <summary>
            /// Orientation picks the axis: AxisOrientation.Off works on rows and any other value
            /// works on columns. isReversed is passed on to the axis built in Attach.
            /// </summary>
            public LayoutEngine(SpreadView.AxisOrientation orientation, bool isReversed = false)
            {
                this.orientation = orientation;
                this.isReversed = isReversed;
            }

            /// <summary>
            /// Builds a LinearAxisManager over the sheet with the sheet's ScaleDimensionX and the
            /// reversed flag, and registers it with the sheet's cached axis manager. It keeps both
            /// the axis and the sheet for later lookups and for Detach. A null sheet leaves the
            /// engine unattached, so lookups return -1 or Rectangle.Empty.
            /// </summary>
            public virtual void Attach(SheetView sheet)
            {
                if (sheet != null)
                {
                    LinearRangeAxisCache axis = new LinearAxisManager(sheet, sheet.ScaleDimensionX, this.isReversed);
                    sheet.CachedLinearRangeAxisManager.m_a(axis);
                    this.rangeAxis = axis;
                    this.sheetView = sheet;
                }
            }

            /// <summary>
            /// Hands the same axis instance back to the sheet's cached axis manager. The fields are
            /// not cleared, so the engine still holds the axis afterwards.
            /// </summary>
            public void Detach()
            {
                if (this.sheetView != null && this.rangeAxis != null)
                {
                    this.sheetView.CachedLinearRangeAxisManager.m_b(this.rangeAxis);
                }
            }

            /// <summary>
            /// Convenience form that snaps and throws away the offset within the item.
            /// </summary>
            public int GetIndexAt(int position)
            {
                int offset;
                return this.GetIndexAndOffset(position, out offset);
            }

            /// <summary>
            /// Same as GetIndexAt, but the caller chooses whether to snap and the offset is still
            /// discarded.
            /// </summary>
            public int GetIndexAtSnapped(int position, bool snap)
            {
                int offset;
                return this.GetIndexAndOffsetSnapped(position, out offset, snap);
            }

            /// <summary>
            /// Snapping is on by default here. Every index lookup in the class ends in
            /// GetIndexAndOffsetSnapped.
            /// </summary>
            public int GetIndexAndOffset(int position, out int offset)
            {
                return this.GetIndexAndOffsetSnapped(position, out offset, true);
            }

            /// <summary>
            /// Turns a pixel position into an item index plus the offset inside that item. Negative
            /// positions are treated as 0, and an unattached engine returns -1 with offset 0.
            /// </summary>
            public int GetIndexAndOffsetSnapped(int position, out int offset, bool snap)
            {
                if (position < 0)
                {
                    position = 0;
                }
                offset = 0;
                if (this.rangeAxis == null)
                {
                    return -1;
                }
                int index;
                // Off means rows: the index is checked against RowCount and the clamp offset uses
                // the item's Height. Otherwise columns are used, with ColumnCount and Width.
                if (this.orientation == SpreadView.AxisOrientation.Off)
                {
                    this.rangeAxis.m_o(position, snap, out index, out offset);
                    // A position past the last row is pinned to the last row, with the offset set
                    // to that row's full height. Example: 10 rows and a position beyond the
                    // content gives index 9 and offset = height of row 9. With 0 rows the index
                    // becomes -1, and GetItemBounds(-1) yields height 0.
                    if (index >= this.sheetView.RowCount)
                    {
                        index = this.sheetView.RowCount - 1;
                        offset = this.GetItemBounds(index).Height;
                    }
                    return index;
                }
                this.rangeAxis.m_n(position, snap, out index, out offset);
                // Column counterpart of the row clamp. An overshooting index becomes ColumnCount -
                // 1, with the offset at that column's full width.
                if (index >= this.sheetView.ColumnCount)
                {
                    index = this.sheetView.ColumnCount - 1;
                    offset = this.GetItemBounds(index).Width;
                }
                return index;
            }

            /// <summary>
            /// Returns one item's extent along a single axis. Rows fill only Y and Height, columns
            /// only X and Width, and the other pair stays 0.
            /// </summary>
            public Rectangle GetItemBounds(int index)
            {
                if (this.rangeAxis == null)
                {
                    return Rectangle.Empty;
                }
                int start = 0;
                int size = 0;
                if (this.orientation == SpreadView.AxisOrientation.Off)
                {
                    // Negative indexes and empty sheets keep start and size at 0. An index more
                    // than one past the end also falls through to a zero rectangle.
                    if (index >= 0 && this.sheetView.RowCount > 0)
                    {
                        if (index < this.sheetView.RowCount)
                        {
                            this.rangeAxis.m_l(index, out start, out size);
                        }
                        else if (index == this.sheetView.RowCount)
                        {
                            start = this.GetContentBounds().Bottom;
                            size = 0;
                        }
                    }
                    return new Rectangle(0, start, 0, size);
                }
                if (index >= 0 && this.sheetView.ColumnCount > 0)
                {
                    if (index < this.sheetView.ColumnCount)
                    {
                        this.rangeAxis.m_j(index, out start, out size);
                    }
                    else if (this.sheetView.ColumnCount == index)
                    {
                        start = this.GetContentBounds().Right;
                        size = 0;
                    }
                }
                return new Rectangle(start, 0, size, 0);
            }

            /// <summary>
            /// The total content extent is the start of the last item plus its size, taken from the
            /// origin. An empty sheet gives a zero size, and an unattached engine gives
            /// Rectangle.Empty.
            /// </summary>
            public Rectangle GetContentBounds()
            {
                if (this.rangeAxis == null)
                {
                    return Rectangle.Empty;
                }
                int start = 0;
                int size = 0;
                if (this.orientation == SpreadView.AxisOrientation.Off)
                {
                    if (this.sheetView.RowCount > 0)
                    {
                        this.rangeAxis.m_l(this.sheetView.RowCount - 1, out start, out size);
                    }
                    // Only the Height is meaningful for rows. Example: the last row starts at 180
                    // and is 20 high, giving height 200.
                    return new Rectangle(Point.Empty, new Size(0, start + size));
                }
                if (this.sheetView.ColumnCount > 0)
                {
                    this.rangeAxis.m_j(this.sheetView.ColumnCount - 1, out start, out size);
                }
                return new Rectangle(Point.Empty, new Size(start + size, 0));
            }

            private bool isReversed;

            private SpreadView.AxisOrientation orientation;

            /// <summary>
            /// Stays null until Attach succeeds. Every lookup tests it first.
            /// </summary>
            protected internal LinearRangeAxisCache rangeAxis;

            protected SheetView sheetView;
        }

        /// <summary>
        /// Collects grid-line segments in four lists: top and bottom horizontal edges, left and
        /// right vertical edges. It can cut them around a rectangle and then draws each list with
        /// its own width and color rule. Segments must be added and clipped before DrawGridLines
        /// runs.
        /// </summary>
        internal class GridLineCanvas
        {
            public void AddTopHorizontal(PointF start, PointF end, float thickness, float offset)
            {
                this.topHorizontal.Add(new SpreadView.GridLineCanvas.GridSegment(start, end, thickness, offset));
            }

            public void AddBottomHorizontal(PointF start, PointF end, float thickness, float offset)
            {
                this.bottomHorizontal.Add(new SpreadView.GridLineCanvas.GridSegment(start, end, thickness, offset));
            }

            public void AddLeftVertical(PointF start, PointF end, float thickness, float offset)
            {
                this.leftVertical.Add(new SpreadView.GridLineCanvas.GridSegment(start, end, thickness, offset));
            }

            public void AddRightVertical(PointF start, PointF end, float thickness, float offset)
            {
                this.rightVertical.Add(new SpreadView.GridLineCanvas.GridSegment(start, end, thickness, offset));
            }

            /// <summary>
            /// Segments that cross the bounds are shortened in place. The leftover pieces returned
            /// by the helpers are appended only after each scan ends, because adding to an
            /// ArrayList while iterating it with foreach would throw InvalidOperationException.
            /// </summary>
            public void ClipSegments(RectangleF bounds)
            {
                this.leftVertical.AddRange(this.ClipVerticalSegments(this.leftVertical, bounds));
                this.rightVertical.AddRange(this.ClipVerticalSegments(this.rightVertical, bounds));
                this.topHorizontal.AddRange(this.ClipHorizontalSegments(this.topHorizontal, bounds));
                this.bottomHorizontal.AddRange(this.ClipHorizontalSegments(this.bottomHorizontal, bounds));
            }

            /// <summary>
            /// Cuts horizontal segments around the bounds. Example: a segment at y=10 from x=0 to
            /// x=100, with bounds X=40, Y=0, W=20, H=50. It becomes 0..39 in place, and a new piece
            /// 60..100 is returned for appending.
            /// </summary>
            private ArrayList ClipHorizontalSegments(ArrayList segments, RectangleF bounds)
            {
                ArrayList arrayList = new ArrayList();
                foreach (object obj in segments)
                {
                    SpreadView.GridLineCanvas.GridSegment segment = (SpreadView.GridLineCanvas.GridSegment)obj;
                    // A segment qualifies only if its Y lies strictly inside the bounds' vertical
                    // span and its X range overlaps the bounds. Lines on the top or bottom edge
                    // are kept whole.
                    if (segment.start.Y > bounds.Y && segment.start.Y < bounds.Y + bounds.Height && segment.start.X < bounds.X + bounds.Width && segment.end.X > bounds.X)
                    {
                        // The kept part ends one unit before bounds.X, and the rest starts at the
                        // bounds' right edge.
                        PointF clippedEnd = new PointF(bounds.X - 1f, segment.start.Y);
                        PointF restStart = new PointF(bounds.X + bounds.Width, segment.start.Y);
                        SpreadView.GridLineCanvas.GridSegment rest = new SpreadView.GridLineCanvas.GridSegment(restStart, segment.end, segment.thickness, segment.offset);
                        segment.end = clippedEnd;
                        // If the segment starts at or after the new end, the left part is empty,
                        // so the entry is overwritten with the right part and nothing is appended.
                        // Because GridSegment is a class, this changes the object held in the
                        // list.
                        if (segment.start.X >= segment.end.X)
                        {
                            segment.start = rest.start;
                            segment.end = rest.end;
                        }
                        else if (rest.start.X < rest.end.X)
                        {
                            arrayList.Add(rest);
                        }
                    }
                }
                return arrayList;
            }

            /// <summary>
            /// Vertical counterpart of ClipHorizontalSegments, with X and Y swapped. Example: x=50
            /// from y=0 to y=100 with bounds Y=30, H=20 leaves 0..29 and appends 50..100.
            /// </summary>
            private ArrayList ClipVerticalSegments(ArrayList segments, RectangleF bounds)
            {
                ArrayList arrayList = new ArrayList();
                foreach (object obj in segments)
                {
                    SpreadView.GridLineCanvas.GridSegment segment = (SpreadView.GridLineCanvas.GridSegment)obj;
                    // Only segments whose X is strictly inside the bounds' horizontal span and
                    // whose Y range overlaps the bounds are cut.
                    if (segment.start.X > bounds.X && segment.start.X < bounds.X + bounds.Width && segment.start.Y < bounds.Y + bounds.Height && segment.end.Y > bounds.Y)
                    {
                        PointF clippedEnd = new PointF(segment.start.X, bounds.Y - 1f);
                        PointF restStart = new PointF(segment.start.X, bounds.Y + bounds.Height);
                        SpreadView.GridLineCanvas.GridSegment rest = new SpreadView.GridLineCanvas.GridSegment(restStart, segment.end, segment.thickness, segment.offset);
                        segment.end = clippedEnd;
                        if (segment.start.Y >= segment.end.Y)
                        {
                            segment.start = rest.start;
                            segment.end = rest.end;
                        }
                        else if (rest.start.Y < rest.end.Y)
                        {
                            arrayList.Add(rest);
                        }
                    }
                }
                return arrayList;
            }

            /// <summary>
            /// Draws the four lists in a fixed order: left, top, right, bottom. Each segment gets a
            /// fresh Pen, which is disposed after its single line. An empty color from the color
            /// helpers falls back to defaultColor.
            /// </summary>
            public void DrawGridLines(PdfGraphics graphics, GridLine horizontalLine, GridLine verticalLine, Color defaultColor)
            {
                // Left and top segments are skipped when the line type is Flat. Right and bottom
                // segments are drawn for every type.
                if (verticalLine.Type != GridLineType.Flat)
                {
                    foreach (object obj in this.leftVertical)
                    {
                        SpreadView.GridLineCanvas.GridSegment segment = (SpreadView.GridLineCanvas.GridSegment)obj;
                        // The pen width is the smaller of the segment thickness and the line's
                        // LeadingInset. A result of zero or less skips the segment.
                        float num = Math.Min(segment.thickness, (float)verticalLine.LeadingInset());
                        if (num > 0f)
                        {
                            Color color = this.GetVerticalLineColor(verticalLine);
                            Pen pen;
                            if (color.IsEmpty)
                            {
                                pen = new Pen(defaultColor, num);
                            }
                            else
                            {
                                pen = new Pen(color, num);
                            }
                            this.DrawVerticalLine(graphics, pen, segment.start.X, segment.start.Y, num, segment.end.Y - segment.start.Y);
                            pen.Dispose();
                        }
                    }
                }
                if (horizontalLine.Type != GridLineType.Flat)
                {
                    foreach (object obj2 in this.topHorizontal)
                    {
                        SpreadView.GridLineCanvas.GridSegment segment2 = (SpreadView.GridLineCanvas.GridSegment)obj2;
                        // Top segments take their width from the segment's offset field capped by
                        // TrailingInset, not from thickness.
                        float num2 = Math.Min(segment2.offset, (float)horizontalLine.TrailingInset());
                        if (num2 > 0f)
                        {
                            Color color2 = this.GetVerticalLineColor(horizontalLine);
                            Pen pen2;
                            if (color2.IsEmpty)
                            {
                                pen2 = new Pen(defaultColor, num2);
                            }
                            else
                            {
                                pen2 = new Pen(color2, num2);
                            }
                            this.DrawHorizontalLine(graphics, pen2, segment2.start.X, segment2.start.Y, segment2.end.X - segment2.start.X, num2);
                            pen2.Dispose();
                        }
                    }
                }
                foreach (object obj3 in this.rightVertical)
                {
                    SpreadView.GridLineCanvas.GridSegment segment3 = (SpreadView.GridLineCanvas.GridSegment)obj3;
                    // Right segments use thickness capped by TopInset and take the opposite-edge
                    // color from GetHorizontalLineColor.
                    float num3 = Math.Min(segment3.thickness, (float)verticalLine.TopInset());
                    if (num3 > 0f)
                    {
                        Color color3 = this.GetHorizontalLineColor(verticalLine);
                        Pen pen3;
                        if (color3.IsEmpty)
                        {
                            pen3 = new Pen(defaultColor, num3);
                        }
                        else
                        {
                            pen3 = new Pen(color3, num3);
                        }
                        // Shifting X left by the width keeps the line inside the edge. Example:
                        // x=100, width 2 draws at 98 + ceil(1) = 99.
                        this.DrawVerticalLine(graphics, pen3, segment3.start.X - num3, segment3.start.Y, num3, segment3.end.Y - segment3.start.Y);
                        pen3.Dispose();
                    }
                }
                foreach (object obj4 in this.bottomHorizontal)
                {
                    SpreadView.GridLineCanvas.GridSegment segment4 = (SpreadView.GridLineCanvas.GridSegment)obj4;
                    // Bottom segments use offset capped by BottomInset and are shifted up by that
                    // width, so they sit above the edge.
                    float num4 = Math.Min(segment4.offset, (float)horizontalLine.BottomInset());
                    if (num4 > 0f)
                    {
                        Color color4 = this.GetHorizontalLineColor(horizontalLine);
                        Pen pen4;
                        if (color4.IsEmpty)
                        {
                            pen4 = new Pen(defaultColor, num4);
                        }
                        else
                        {
                            pen4 = new Pen(color4, num4);
                        }
                        this.DrawHorizontalLine(graphics, pen4, segment4.start.X, segment4.start.Y - num4, segment4.end.X - segment4.start.X, num4);
                        pen4.Dispose();
                    }
                }
            }

            /// <summary>
            /// Color for left and top edges: None gives empty, Flat gives Color, Raised gives
            /// HighlightColor, Lowered gives ShadowColor. Any other type also gives empty.
            /// </summary>
            private Color GetVerticalLineColor(GridLine line)
            {
                if (line.Type == GridLineType.None)
                {
                    return Color.Empty;
                }
                if (line.Type == GridLineType.Flat)
                {
                    return line.Color;
                }
                if (line.Type == GridLineType.Raised)
                {
                    return line.HighlightColor;
                }
                if (line.Type == GridLineType.Lowered)
                {
                    return line.ShadowColor;
                }
                return Color.Empty;
            }

            /// <summary>
            /// Mirror of GetVerticalLineColor for right and bottom edges. Raised gives ShadowColor
            /// and Lowered gives HighlightColor, so opposite edges of a bevel use opposite shades.
            /// </summary>
            private Color GetHorizontalLineColor(GridLine line)
            {
                if (line.Type == GridLineType.None)
                {
                    return Color.Empty;
                }
                if (line.Type == GridLineType.Flat)
                {
                    return line.Color;
                }
                if (line.Type == GridLineType.Raised)
                {
                    return line.ShadowColor;
                }
                if (line.Type == GridLineType.Lowered)
                {
                    return line.HighlightColor;
                }
                return Color.Empty;
            }

            /// <summary>
            /// Centres a pen of the given width inside a band of the given height, rounding half
            /// the height up. Example: y=10, height 3 draws at y = 10 + ceil(1.5) = 12.
            /// </summary>
            private void DrawHorizontalLine(PdfGraphics graphics, Pen pen, float x, float y, float width, float height)
            {
                graphics.DrawLine(pen, x, y + (float)Math.Ceiling((double)(height / 2f)), x + width, y + (float)Math.Ceiling((double)(height / 2f)));
            }

            /// <summary>
            /// Vertical form: offsets X by ceil(width / 2). Example: x=20, width 1 draws at x=21.
            /// </summary>
            private void DrawVerticalLine(PdfGraphics graphics, Pen pen, float x, float y, float width, float height)
            {
                graphics.DrawLine(pen, x + (float)Math.Ceiling((double)(width / 2f)), y, x + (float)Math.Ceiling((double)(width / 2f)), y + height);
            }

            /// <summary>
            /// The lists are untyped ArrayLists of GridSegment, so every reader casts each element.
            /// </summary>
            public ArrayList topHorizontal = new ArrayList();

            public ArrayList bottomHorizontal = new ArrayList();

            public ArrayList leftVertical = new ArrayList();

            public ArrayList rightVertical = new ArrayList();

            /// <summary>
            /// A mutable segment with endpoints, a thickness and an offset. The clipping code
            /// changes its fields in place, and the drawing code reads thickness for vertical edges
            /// and offset for horizontal edges.
            /// </summary>
            internal class GridSegment
            {
                public GridSegment()
                {
                }

                public GridSegment(PointF start, PointF end, float thickness, float offset)
                {
                    this.start = start;
                    this.end = end;
                    this.thickness = thickness;
                    this.offset = offset;
                }

                public PointF start;

                public PointF end;

                public float offset;

                public float thickness;
            }
        }

        /// <summary>
        /// Caches conditional-formatting rule lists per cell in two layers. A range map looks up by
        /// row, then by column, down to a jagged array; a Hashtable keyed by single points is the
        /// fallback.
        /// </summary>
        private class CellCacheEntry
        {
            public CellCacheEntry()
            {
                // Both stores start empty. GetRules returns null until something fills one of
                // them.
                this.rangeCache = new RangeMap<RangeMap<List<IConditionalFormattingRule>[][]>>();
                this.pointRuleTable = new Hashtable();
            }

            /// <summary>
            /// The key is Point(column, row), so X holds the column and Y the row. Hashtable.Add
            /// throws ArgumentException if the same cell is added twice.
            /// </summary>
            public void AddRules(int row, int column, List<IConditionalFormattingRule> rules)
            {
                this.pointRuleTable.Add(new Point(column, row), rules);
            }

            /// <summary>
            /// Tries the range cache first and uses the point table only when that gives nothing. A
            /// list found in the range cache hides any point entry for the same cell.
            /// </summary>
            public List<IConditionalFormattingRule> GetRules(int row, int column)
            {
                List<IConditionalFormattingRule> list = null;
                LinearRange rowRange;
                RangeMap<List<IConditionalFormattingRule>[][]> columnMap;
                if (this.rangeCache.TryGet(row, out rowRange, out columnMap))
                {
                    LinearRange columnRange;
                    List<IConditionalFormattingRule>[][] array;
                    if (columnMap.TryGet(column, out columnRange, out array))
                    {
                        // Indexes are relative to the start of each matched range. Example: a row
                        // range starting at 10 and a column range starting at 4 put cell (12, 6)
                        // at array[2][2].
                        int num = row - rowRange.Start;
                        int num2 = column - columnRange.Start;
                        List<IConditionalFormattingRule>[] array2 = array[num];
                        // A null row slot inside a cached block counts as a miss, and the lookup
                        // goes on to the point table.
                        if (array2 != null)
                        {
                            list = array2[num2];
                        }
                    }
                }
                if (list != null)
                {
                    return list;
                }
                Point key = new Point(column, row);
                // The Hashtable indexer returns null for a missing key, so a cell in neither store
                // yields null rather than an exception.
                return (List<IConditionalFormattingRule>)this.pointRuleTable[key];
            }

            public RangeMap<RangeMap<List<IConditionalFormattingRule>[][]>> rangeCache;

            public Hashtable pointRuleTable;
        }

        /// <summary>
        /// A mutable bag of per-cell paint settings. Only ShowBorder, ShowText and allowWrap start
        /// true, and text starts as an empty string. Every other field keeps its type's default
        /// until the painting code sets it.
        /// </summary>
        internal class CellPaintState
        {
            public bool ShowBorder = true;

            public bool ShowText = true;

            public bool isSelectable;

            public bool isLocked;

            public bool isActive;

            public int paddingLeft;

            public int paddingTop;

            public int paddingRight;

            public bool isMultiLine;

            public bool allowWrap = true;

            public int paddingBottom;

            public int cellSpanRows;

            public int cellSpanColumns;

            public int textAlignment;

            public int verticalAlignment;

            public int indentLevel;

            public int rowIndex;

            public int columnIndex;

            public int sortOrder;

            public int lineHeight;

            public int columnWidth;

            public int rowHeight;

            public int zoomFactor;

            public int scrollOffsetX;

            public int scrollOffsetY;

            public int clipOffset;

            public int marginLeft;

            public int marginTop;

            public object tag;

            public int drawOffsetX;

            public int drawOffsetY;

            public bool hasFocusRect;

            public bool isDirty;

            public IBorder border;

            public bool isRightToLeft;

            public int textWidth;

            public int textHeight;

            public string caption;

            public Rectangle bounds;

            public ExtraRendererSettings rendererSettings;

            public int imageIndex;

            public int imageOffset;

            public int tabIndex;

            public int printOrder;

            public bool isCurrentCell;

            public Rectangle clipRect;

            public Rectangle innerRect;

            public Rectangle outerRect;

            public IRenderer renderer;

            public bool isTemplate;

            public ICellType cellType;

            public Color backColor;

            public Size size;

            public NoteIndicatorPosition noteIndicatorPosition;

            public Appearance appearance;

            internal CfExecutedResult cfResult;

            public bool isOverflowing;

            /// <summary>
            /// Links to another paint state. Nothing in this type sets or follows the link.
            /// </summary>
            public CellPaintState parentState;

            public bool isDirtyPaint;

            public CellSpan themeState;

            public string text = "";

            public IFormatProvider formatProvider;
        }

        /// <summary>
        /// Read-only record of a sheet, a first row and column, a row count and a selected flag,
        /// all fixed at construction.
        /// </summary>
        private class SheetRangeSnapshot
        {
            public SheetRangeSnapshot(SheetView sheet, int firstRow, int firstColumn, int rowCount, bool isSelected)
            {
                this.sheet = sheet;
                this.firstRow = firstRow;
                this.firstColumn = firstColumn;
                this.rowCount = rowCount;
                this.isSelected = isSelected;
            }

            public SheetView Sheet
            {
                get
                {
                    return this.sheet;
                }
            }

            public int FirstRow
            {
                get
                {
                    return this.firstRow;
                }
            }

            public int FirstColumn
            {
                get
                {
                    return this.firstColumn;
                }
            }

            public int RowCount
            {
                get
                {
                    return this.rowCount;
                }
            }

            public bool IsSelected
            {
                get
                {
                    return this.isSelected;
                }
            }

            private int firstRow;

            private int firstColumn;

            private int rowCount;

            private bool isSelected;

            private SheetView sheet;
        }

        /// <summary>
        /// Holds one chart series. Unlike the snapshot above, the series can be replaced after
        /// construction.
        /// </summary>
        private class ChartIndicatorState
        {
            public ChartIndicatorState(global::FarPoint.Win.Chart.Series series)
            {
                this.series = series;
            }

            public global::FarPoint.Win.Chart.Series Series
            {
                get
                {
                    return this.series;
                }
                set
                {
                    this.series = value;
                }
            }

            private global::FarPoint.Win.Chart.Series series;
        }

        /// <summary>
        /// Application-wide message filter that forwards one message to the spread's window target
        /// and lets every message go on.
        /// </summary>
        private class AutoScrollMessageFilter : IMessageFilter
        {
            public AutoScrollMessageFilter(RalraNo spread)
            {
                this.spread = spread;
            }

            public bool PreFilterMessage(ref Message message)
            {
                // Only the message whose id equals
                // TabletInputPanel.TabletInputPanelOpeningMessageId is forwarded to
                // WindowTarget.OnMessage. All other messages pass untouched.
                if (message.Msg == TabletInputPanel.TabletInputPanelOpeningMessageId)
                {
                    this.spread.WindowTarget.OnMessage(ref message);
                }
                // Returning false tells WinForms the message is not consumed, so normal dispatch
                // still delivers it, including the forwarded one.
                return false;
            }

            private RalraNo spread;
        }

        /// <summary>
        /// Plain holder for scroll position, sheet index and the selecting and dragging flags. Each
        /// value is zero or false until assigned.
        /// </summary>
        internal class EditState
        {
            public int ScrollRow
            {
                get
                {
                    return this.scrollRow;
                }
                set
                {
                    this.scrollRow = value;
                }
            }

            public int ScrollColumn
            {
                get
                {
                    return this.scrollColumn;
                }
                set
                {
                    this.scrollColumn = value;
                }
            }

            public int SheetIndex
            {
                get
                {
                    return this.sheetIndex;
                }
                set
                {
                    this.sheetIndex = value;
                }
            }

            public bool IsSelecting
            {
                get
                {
                    return this.isSelecting;
                }
                set
                {
                    this.isSelecting = value;
                }
            }

            public bool IsDragging
            {
                get
                {
                    return this.isDragging;
                }
                set
                {
                    this.isDragging = value;
                }
            }

            private int scrollRow;

            private int scrollColumn;

            private int sheetIndex;

            private bool isSelecting;

            private bool isDragging;
        }

        /// <summary>
        /// A TextBox that swallows Enter and Escape as dialog keys.
        /// </summary>
        private class DragFillPanel : TextBox
        {
            protected override bool ProcessDialogKey(Keys keyData)
            {
                // Returning true marks Return and Escape as handled, so the containing form never
                // sees them as dialog keys, for example for its accept or cancel button. Other
                // keys keep the standard handling.
                switch (keyData)
                {
                    case Keys.Return:
                    case Keys.Escape:
                        return true;
                    default:
                        return base.ProcessDialogKey(keyData);
                }
            }
        }

        /// <summary>
        /// Two flags that start visible and unlocked.
        /// </summary>
        private class AutoScrollState
        {
            public AutoScrollState()
            {
                this.isVisible = true;
                this.isLocked = false;
            }

            public bool isVisible;

            public bool isLocked;
        }

        /// <summary>
        /// Replaces exact ARGB colors in a bitmap, one from/to pair at a time.
        /// </summary>
        private class ColorPaletteProcessor : IBitmapProcessing
        {
            /// <summary>
            /// Wraps a single pair in one-element arrays so Process can treat both constructors the
            /// same way.
            /// </summary>
            public ColorPaletteProcessor(Color fromColor, Color toColor)
            {
                this.fromColors = new Color[]
                {
                    fromColor
                };
                this.toColors = new Color[]
                {
                    toColor
                };
            }

            /// <summary>
            /// The arrays are stored as given and matched by index. toColors must be at least as
            /// long as fromColors, or Process throws IndexOutOfRangeException.
            /// </summary>
            public ColorPaletteProcessor(Color[] fromColors, Color[] toColors)
            {
                this.fromColors = fromColors;
                this.toColors = toColors;
            }

            /// <summary>
            /// Applies the pairs in order, feeding each result into the next pass, so replacements
            /// chain. Example: pairs A to B, then B to C turn original A pixels into C. A null
            /// bitmap is returned as null.
            /// </summary>
            public Bitmap Process(Bitmap bitmap)
            {
                if (bitmap != null)
                {
                    for (int i = 0; i < this.fromColors.Length; i++)
                    {
                        bitmap = this.ReplaceColor(bitmap, this.fromColors[i], this.toColors[i]);
                    }
                }
                return bitmap;
            }

            /// <summary>
            /// Returns the input unchanged when the two colors have the same ARGB. Otherwise it
            /// returns a new copy with every exact match recoloured, leaving the caller's bitmap
            /// untouched. It reads and writes one pixel at a time over the whole image.
            /// </summary>
            private Bitmap ReplaceColor(Bitmap bitmap, Color fromColor, Color toColor)
            {
                if (bitmap != null)
                {
                    // Rebuilding from ARGB drops any known-color name, so the check below compares
                    // only channel values.
                    Color color = Color.FromArgb((int)toColor.A, (int)toColor.R, (int)toColor.G, (int)toColor.B);
                    // Comparing channel by channel avoids Color equality, which also compares
                    // known-color identity, so Color.Red would not equal Color.FromArgb(255, 255,
                    // 0, 0).
                    if (fromColor.A != color.A || fromColor.R != color.R || fromColor.G != color.G || fromColor.B != color.B)
                    {
                        // Copy first so SetPixel never changes the bitmap the caller passed in.
                        bitmap = new Bitmap(bitmap);
                        for (int i = 0; i < bitmap.Width; i++)
                        {
                            for (int j = 0; j < bitmap.Height; j++)
                            {
                                Color pixel = bitmap.GetPixel(i, j);
                                // Only pixels whose alpha, red, green and blue all equal fromColor
                                // are replaced. Near matches are left alone.
                                if (pixel.A == fromColor.A && pixel.R == fromColor.R && pixel.G == fromColor.G && pixel.B == fromColor.B)
                                {
                                    try
                                    {
                                        bitmap.SetPixel(i, j, color);
                                    }
                                    catch (Exception)
                                    {
                                        throw;
                                    }
                                }
                            }
                        }
                    }
                }
                return bitmap;
            }

            private Color[] fromColors;

            private Color[] toColors;
        }

        /// <summary>
        /// Loads an optional ink assembly by name and caches MethodInfo handles for its proxy
        /// object, so callers invoke its features through reflection and need no compile-time
        /// reference.
        /// </summary>
        internal class ContextMenuState
        {
            public ContextMenuState()
            {
                // Loading happens once, at construction. Field initializers run before the
                // constructor body, so the version and token strings are ready when
                // LoadInkAssembly reads them.
                this.LoadInkAssembly();
            }

            /// <summary>
            /// On any load failure the method returns early and leaves every handle null, and
            /// InvokeMethodWithArguments then returns null for each call. After a successful load,
            /// one proxy instance is created and nine methods are looked up on its runtime type.
            /// </summary>
            private void LoadInkAssembly()
            {
                try
                {
                    // The requested version is SpreadView's own assembly version, so only an ink
                    // assembly of exactly that version and token will load.
                    this.inkAssembly = Assembly.Load(string.Format("FarPoint.Win.Ink, Version={0}, Culture=neutral, PublicKeyToken={1}", this.assemblyVersion, this.publicKeyToken));
                }
                catch
                {
                    return;
                }
                if (this.inkAssembly != null)
                {
                    this.inkProxy = this.inkAssembly.CreateInstance("FarPoint.Win.Ink.InkProxy");
                    Type type = this.inkProxy.GetType();
                    // Type.GetMethod returns null for a missing or overloaded-ambiguous name
                    // throws; a null handle makes later invocations return null.
                    this.startNotationMethod = type.GetMethod("InkStartNotation");
                    this.stopNotationMethod = type.GetMethod("InkStopNotation");
                    this.setNotationRectangleMethod = type.GetMethod("InkSetNotationRectangle");
                    this.getColumnPaneIndexMethod = type.GetMethod("InkGetColumnPaneIndex");
                    this.getRowPaneIndexMethod = type.GetMethod("InkGetRowPaneIndex");
                    this.getInkRectangleMethod = type.GetMethod("InkGetInkRectangle");
                    this.getInkImageMethod = type.GetMethod("InkGetInkImage");
                    this.invalidateMethod = type.GetMethod("InkInvalidate");
                    this.getControlMethod = type.GetMethod("InkGetControl");
                }
            }

            /// <summary>
            /// Parameterless form: passes an empty argument array.
            /// </summary>
            public object InvokeMethod(MethodInfo method)
            {
                object[] array = new object[0];
                return this.InvokeMethodWithArguments(method, array);
            }

            /// <summary>
            /// A null method yields null instead of an exception, which lets callers use handles
            /// from a failed load without checking them first. Exceptions thrown inside the invoked
            /// method reach the caller wrapped in TargetInvocationException.
            /// </summary>
            public object InvokeMethodWithArguments(MethodInfo method, object[] arguments)
            {
                if (method != null)
                {
                    return method.Invoke(this.inkProxy, arguments);
                }
                return null;
            }

            public MethodInfo StartNotationMethod
            {
                get
                {
                    return this.startNotationMethod;
                }
            }

            public MethodInfo StopNotationMethod
            {
                get
                {
                    return this.stopNotationMethod;
                }
            }

            public MethodInfo SetNotationRectangleMethod
            {
                get
                {
                    return this.setNotationRectangleMethod;
                }
            }

            public MethodInfo GetColumnPaneIndexMethod
            {
                get
                {
                    return this.getColumnPaneIndexMethod;
                }
            }

            public MethodInfo GetRowPaneIndexMethod
            {
                get
                {
                    return this.getRowPaneIndexMethod;
                }
            }

            public MethodInfo GetInkRectangleMethod
            {
                get
                {
                    return this.getInkRectangleMethod;
                }
            }

            public MethodInfo GetInkImageMethod
            {
                get
                {
                    return this.getInkImageMethod;
                }
            }

            public MethodInfo InvalidateMethod
            {
                get
                {
                    return this.invalidateMethod;
                }
            }

            public MethodInfo GetControlMethod
            {
                get
                {
                    return this.getControlMethod;
                }
            }

            private string publicKeyToken = "a5fa960294d899e7";

            /// <summary>
            /// Taken from the assembly that defines SpreadView when the instance is created.
            /// </summary>
            private string assemblyVersion = typeof(SpreadView).Assembly.GetName().Version.ToString();

            private Assembly inkAssembly;

            private object inkProxy;

            private MethodInfo startNotationMethod;

            private MethodInfo stopNotationMethod;

            private MethodInfo setNotationRectangleMethod;

            private MethodInfo getColumnPaneIndexMethod;

            private MethodInfo getRowPaneIndexMethod;

            private MethodInfo getInkRectangleMethod;

            private MethodInfo getInkImageMethod;

            private MethodInfo invalidateMethod;

            private MethodInfo getControlMethod;
        }

        private abstract partial class ScrollIndexMapper
        {
            /// <summary>
            /// Starts with no entries, and the breakpoint list is seeded with one 0 and room for
            /// ChunkSize (100) items. fixedSize, isReversed and the owning view are kept as given.
            /// </summary>
            protected ScrollIndexMapper(SpreadView owner, int fixedSize, bool isReversed)
            {
                this.owner = owner;
                this.fixedSize = fixedSize;
                this.entryCount = 0;
                this.frontCount = 0;
                this.breakpoints = new List<int>(ScrollIndexMapper.ChunkSize);
                this.breakpoints.Add(0);
                this.isReversed = isReversed;
            }

            /// <summary>
            /// Implemented by subclasses, together with the three hooks below.
            /// </summary>
            protected abstract int ComputeLeadingCount();

            protected abstract int GetFrozenCount();

            protected abstract int GetItemSize(int index);

            protected abstract bool IsItemVisible(int index);

            private SpreadView owner;

            private int leadingTotal;

            private int endIndex;

            private int entryCount;

            private int frontCount;

            private int fixedSize;

            private bool isReversed;

            /// <summary>
            /// cachedEnd and cachedStart start at -1, which is outside any valid index, so the
            /// first use cannot match them.
            /// </summary>
            private int cachedEnd = -1;

            private int cachedStart = -1;

            private List<int> breakpoints;

            private int breakpointCount;

            /// <summary>
            /// Initial capacity of the breakpoint list. The constructor uses it when it creates
            /// that list.
            /// </summary>
            private const int ChunkSize = 100;

            private int[] buffer;
        }
    }
}
