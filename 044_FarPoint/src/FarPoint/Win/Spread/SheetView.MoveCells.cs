/*
 * Moves a block of cells, whole columns or whole rows from one place on the sheet to another, and
 * carries along values, notes, tags, formulas, styles, spans, axis settings and sparklines. A row
 * or column of -1 means the entire column or row. Each case can run up to three tiers: a bulk Move
 * on the models (only when the layout's p_f is zero), then a one-index-at-a-time Move through the
 * view-to-model index mapping for models not yet moved, then element-by-element copying for models
 * that lack IRangeSupport or IMovable. Boolean flags record which stores are already done, so no
 * tier repeats work, and the method returns as soon as the flags show that the required stores
 * have moved. On a WorksheetDataModel the Worksheet's own Move calls stand in for the data-model
 * moves, and a GroupDataModel has grouping suspended while cells are copied.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CompatibleFormula;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.TransformFunction;
using GrapeCity.Framework.Localization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// A fromRow of -1 moves whole columns and a fromColumn of -1 moves whole rows; rowCount
        /// and columnCount give the block size, and -1 is passed for the axis that is not limited.
        /// dataOnly keeps the move to data: it changes the manipulation options and skips every
        /// style, span, axis, filter-bar and sparkline step. recalculate set to false adds
        /// NonRecalculateable to the options passed to the worksheet moves.
        /// </summary>
        private void MoveCells(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly, bool recalculate)
        {
            // Each flag records whether one store has already been moved for the whole range.
            // Later tiers test these flags so a store is not moved twice. After the per-index
            // tier, each flag is reassigned to whether its model implements IRangeSupport
            // (IMovable for the axis models), so only stores without that interface fall through
            // to the manual copy loops.
            bool dataMoved = false;
            bool columnHeaderDataMoved = false;
            bool rowHeaderDataMoved = false;
            bool columnHeaderStyleMoved = false;
            bool filterBarMoved = false;
            bool columnHeaderSpanMoved = false;
            bool columnFooterDataMoved = false;
            bool columnFooterStyleMoved = false;
            bool columnFooterSpanMoved = false;
            bool columnAxisMoved = false;
            bool rowHeaderStyleMoved = false;
            bool rowHeaderSpanMoved = false;
            bool rowAxisMoved = false;
            bool styleMoved = false;
            bool spanMoved = false;
            bool sparklinesMoved = false;
            // When the data model is a WorksheetDataModel, the Worksheet.Move calls do the data
            // move. The IRangeSupport data move and the note bookkeeping are skipped, while
            // dataMoved and sparklinesMoved are still set, so later tiers do not repeat that work.
            bool isWorksheet = dataModel is WorksheetDataModel;
            // Locals shared by all three branches. The model* values hold indices mapped from view
            // indices, and the *Start, *End and *Step triples set the direction in which every
            // loop of a branch walks its rows or columns.
            int modelFromRow, modelFromColumn, modelToRow, modelToColumn, rowIndex, columnIndex, toRowIndex, toColumnIndex, rowStart, toRowStart, rowEnd, rowStep, columnStart, toColumnStart, columnEnd, columnStep;
            CellRange span;
            IEditor editor;
            // One scratch StyleInfo is reused for every GetCompositeInfo and GetDirectInfo call in
            // the method. Whatever the last call put in it is what the following editor check or
            // SetDirectInfo call reads.
            StyleInfo style = new StyleInfo();
            // Every index must lie between -1 and the data model's count minus one. If any
            // argument is outside that range, the whole body is skipped and the method returns
            // without moving anything and without raising an error.
            if (-1 <= fromRow && fromRow < dataModel.RowCount && -1 <= fromColumn && fromColumn < dataModel.ColumnCount && -1 <= toRow && toRow < dataModel.RowCount && -1 <= toColumn &&
                toColumn < dataModel.ColumnCount)
            {
                // Moving a block onto its own position is a no-op, so the method returns before
                // any model is touched.
                if (fromRow == toRow && fromColumn == toColumn)
                {
                    return;
                }
                // Both indices at -1 would mean moving the entire sheet, which is rejected with an
                // InvalidOperationException carrying a localized message.
                if (fromRow == -1 && fromColumn == -1)
                {
                    throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.SheetMovingAttemptDetected"));
                }
                // A whole-column source (fromRow -1) can only land on a whole-column destination
                // (toRow -1). Anything else raises InvalidOperationException.
                if (fromRow == -1 && toRow != -1)
                {
                    throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.EntireColumnOverPartialColumnMovingAttemptDetected")
                        );
                }
                // The same rule for rows: a whole-row source (fromColumn -1) needs toColumn -1 as
                // well.
                if (fromColumn == -1 && toColumn != -1)
                {
                    throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.EntireRowOverPartialRowMovingAttemptDetected"));
                }
                // Shrinks rowCount so that neither the source nor the destination block runs past
                // the last row. For example, with RowCount 10, fromRow 6, toRow 2 and rowCount 5,
                // the source would end at 11, so rowCount becomes min(10-6, 10-2) = 4.
                if (fromRow != -1)
                {
                    if (fromRow + rowCount > dataModel.RowCount || toRow + rowCount > dataModel.RowCount)
                    {
                        rowCount = Math.Min(dataModel.RowCount - fromRow, dataModel.RowCount - toRow);
                    }
                }
                // The same clamp for columns. With ColumnCount 20, fromColumn 3, toColumn 17 and
                // columnCount 5, the destination would end at 22, so columnCount becomes min(17,
                // 3) = 3.
                if (fromColumn != -1)
                {
                    if (fromColumn + columnCount > dataModel.ColumnCount || toColumn + columnCount > dataModel.ColumnCount)
                    {
                        columnCount = Math.Min(dataModel.ColumnCount - fromColumn, dataModel.ColumnCount - toColumn);
                    }
                }
                object value;
                // The options are handed to every Worksheet.Move call. A data-only move uses just
                // MergedCell and FieldInCell; a full move uses All.
                ManipulationOptions options = dataOnly ? ManipulationOptions.MergedCell | ManipulationOptions.FieldInCell : ManipulationOptions.All;
                // A full move on a GroupDataModel replaces All with FullFormula and
                // HiddenColumnOrRow.
                if(!dataOnly && dataModel is GroupDataModel) options = ManipulationOptions.FullFormula | ManipulationOptions.HiddenColumnOrRow;
                // NonRecalculateable is OR-ed onto whichever options were chosen above, so it
                // combines with both the data-only and the full sets.
                if (!recalculate) options = options | ManipulationOptions.NonRecalculateable;
                GroupDataModel columnGroupModel;
                bool columnGroupsDirty, columnSuspendGrouping;
                List<CellNote> movedNotes;
                ActionResult<object> result;
                string message;
                ActionResult<object> columnResult;
                string columnMessage;
                List<CellNote> columnNotes;
                // Whole-column branch: the source and destination span every row, so only column
                // indices are mapped and moved.
                if (fromRow == -1)
                {
                    // Range groups are moved first, before the layout check and the IsInvalidMove
                    // check. The last argument is false here and true in the row branch. A
                    // WorkSheetRangeGroupModel is not moved by this call.
                    if (!(RangeGroupModel is WorkSheetRangeGroupModel)) RangeGroupModel.Move(fromColumn, toColumn, columnCount, false);
                    // The bulk tier runs only while columnLayout.p_f is zero. Otherwise every flag
                    // stays false and all stores go through the per-column tier below.
                    if (columnLayout.p_f ==
                        0)
                    {
                        // IsInvalidMove is asked about the whole column block. A true answer ends
                        // the method quietly, with no exception.
                        if (IsInvalidMove(-1, fromColumn, -1, toColumn, -1, columnCount, true))
                        {
                            return;
                        }
                        if (isWorksheet)
                        {
                            // On a worksheet, the move runs on the Worksheet and then on
                            // Worksheet.p_b and Worksheet.p_c, each call only if the one before
                            // succeeded. The first failure is raised through ActionResultThrower,
                            // using the result's Details or a localized fallback message and the
                            // exception type the result reports.
                            result = ((Worksheet)Worksheet).Move(-1, fromColumn, -1, toColumn, -1, columnCount, options, (Worksheet)null);
                            if (result.Success) result = Worksheet.p_b.Move(-1, fromColumn, -1, toColumn, -1, columnCount, options, (IWorksheet)null);
                            if (result.Success) result = Worksheet.p_c.Move(-1, fromColumn, -1, toColumn, -1, columnCount, options, (IWorksheet)null);
                            if (!result.Success)
                            {
                                message = result.Details ?? SpreadResources.Strings.GetString("Exception.NotSuccess.MoveAction");
                                ActionResultThrower.ThrowException(message, result.GetExceptionType());
                            }
                        }
                        // For other data models, the notes in the affected range are captured
                        // before NotesContainer.m_w is called with the move arguments. That list
                        // is what the catch block below needs if the data move throws.
                        movedNotes = null;
                        if (!isWorksheet)
                        {
                            movedNotes = GetNotesInRange(-1, fromColumn, -1, toColumn, -1, columnCount);
                            NotesContainer.m_w(-1, fromColumn, -1, toColumn, -1, columnCount);
                        }
                        // Column header data is moved in bulk when its model implements
                        // IRangeSupport, and the flag stops the later tiers from touching it
                        // again.
                        if (columnHeaderModel is IRangeSupport)
                        {
                            ((IRangeSupport)columnHeaderModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                            columnHeaderDataMoved = true;
                        }
                        if (dataModel is IRangeSupport)
                        {
                            // On a worksheet, dataMoved is set without calling Move, because the
                            // Worksheet calls above already ran. For other models the
                            // IRangeSupport move is attempted.
                            try
                            {
                                if (!isWorksheet) ((IRangeSupport)dataModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                                dataMoved = true;
                            }
                            catch
                            {
                                // If the data move throws, NotesContainer.m_w is called with
                                // source and destination swapped, each captured note is passed to
                                // m_z, and the exception is rethrown. The caller sees the original
                                // failure.
                                if (!isWorksheet)
                                {
                                    NotesContainer.m_w(-1, toColumn, -1, fromColumn, -1, columnCount);
                                    foreach (CellNote note in movedNotes)
                                    {
                                        NotesContainer.m_z(note);
                                    }
                                }
                                throw;
                            }
                        }
                        // Column footer data follows the same bulk rule as the header data.
                        if (columnFooterDataModel is IRangeSupport)
                        {
                            ((IRangeSupport)columnFooterDataModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                            columnFooterDataMoved = true;
                        }
                        // Everything below is skipped for a data-only move, so those flags stay
                        // false. The early return below still fires because it accepts dataOnly on
                        // its own.
                        if (!dataOnly)
                        {
                            if (columnHeaderStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport)columnHeaderStyleModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnHeaderStyleMoved = true;
                            }
                            // The filter bar gets m_f with the column range only for non-worksheet
                            // models. filterBarMoved is set either way, so no later tier moves the
                            // filter bar for a worksheet.
                            if(!isWorksheet) this.FilterBar.m_f(fromColumn, toColumn, columnCount);
                            filterBarMoved = true;
                            if (this.columnFooterStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport)this.columnFooterStyleModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnFooterStyleMoved = true;
                            }
                            if (this.columnHeaderSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport)this.columnHeaderSpanModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnHeaderSpanMoved = true;
                            }
                            if (this.columnFooterSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport)this.columnFooterSpanModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnFooterSpanMoved = true;
                            }
                            // rowAxisModel2 is the axis model this column branch moves. A
                            // WorksheetAxisModel is not moved: it is notified with
                            // LayoutItemsUpdated for the source range and for the destination
                            // range. Any other IMovable model is moved directly.
                            if (rowAxisModel2 is IMovable)
                            {
                                if (rowAxisModel2 is WorksheetAxisModel)
                                {
                                    ((WorksheetAxisModel)rowAxisModel2).NotifyChanged(fromColumn, columnCount, SheetAxisModelEventType.LayoutItemsUpdated);
                                    ((WorksheetAxisModel)rowAxisModel2).NotifyChanged(toColumn, columnCount, SheetAxisModelEventType.LayoutItemsUpdated);
                                }
                                else
                                {
                                    ((IMovable)rowAxisModel2).Move(fromColumn, toColumn, columnCount);
                                }
                                columnAxisMoved = true;
                            }
                            // ResetSpanStores runs before the style move for non-worksheet models.
                            // A WorksheetStyleModel is not asked to move, yet styleMoved is set
                            // for every IRangeSupport style model.
                            if (styleModel is IRangeSupport)
                            {
                                if (!isWorksheet) ResetSpanStores(-1, fromColumn, -1, toColumn, -1, columnCount);
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport)styleModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                                }
                                styleMoved = true;
                            }
                            if (spanModel is IRangeSupport)
                            {
                                ((IRangeSupport)spanModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                                spanMoved = true;
                            }
                            // On a worksheet, sparklines are marked as moved without a call.
                            // Otherwise the container is moved when it implements IRangeSupport.
                            if (isWorksheet) sparklinesMoved = true;
                            else if (sparklineContainer is IRangeSupport)
                            {
                                ((IRangeSupport)sparklineContainer).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                                sparklinesMoved = true;
                            }
                        }
                    }
                    // The method can stop after the bulk tier only when header, data and footer
                    // data all moved. It also needs either dataOnly or the listed style, span,
                    // axis and sparkline flags. Otherwise execution falls through, and later tiers
                    // skip whatever the flags already cover.
                    if (columnHeaderDataMoved &&
                        dataMoved &&
                        columnFooterDataMoved)
                    {
                        if (dataOnly || columnHeaderStyleMoved && columnHeaderSpanMoved && columnFooterSpanMoved && columnFooterSpanMoved && columnAxisMoved && styleMoved && spanMoved && sparklinesMoved)
                        {
                            return;
                        }
                    }
                    // Iteration direction stops overlapping blocks from overwriting columns not
                    // yet read. Moving right walks from the last column backwards. With fromColumn
                    // 2, toColumn 3 and columnCount 3, the moves are 4→5, 3→4, then 2→3; walking
                    // forwards, 2→3 would overwrite column 3 before it was moved.
                    if (fromColumn < toColumn)
                    {
                        columnStart = fromColumn + columnCount - 1;
                        toColumnStart = toColumn + columnCount - 1;
                        columnEnd = fromColumn - 1;
                        columnStep = -1;
                    }
                    else
                    {
                        // Moving left (or onto a lower index) walks forwards from the first
                        // column, and columnEnd is one past the last source column.
                        columnStart = fromColumn;
                        toColumnStart = toColumn;
                        columnEnd = fromColumn + columnCount;
                        columnStep = 1;
                    }
                    columnIndex = columnStart;
                    toColumnIndex = toColumnStart;
                    // Per-column tier: each view column is mapped to its model column, and stores
                    // that did not move in bulk are moved one column at a time. The same start,
                    // end and step values are reused by every later column loop.
                    while (columnIndex != columnEnd)
                    {
                        modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                        modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                        // The check is repeated for each single mapped column. A true answer ends
                        // the method right there.
                        if (IsInvalidMove(-1, modelFromColumn, -1, modelToColumn, -1, 1,true))
                        {
                            return;
                        }
                        // The worksheet calls are repeated per column with the mapped indices and
                        // the same three-step success chain as the bulk call.
                        if (isWorksheet)
                        {
                            columnResult = ((Worksheet)Worksheet).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1, options, (Worksheet)null);
                            if (columnResult.Success) columnResult = Worksheet.p_b.Move(-1, modelFromColumn, -1, modelToColumn, -1, 1, options, (IWorksheet)null);
                            if (columnResult.Success) columnResult = Worksheet.p_c.Move(-1, modelFromColumn, -1, modelToColumn, -1, 1, options, (IWorksheet)null);
                            if (!columnResult.Success)
                            {
                                columnMessage = columnResult.Details ?? SpreadResources.Strings.GetString("Exception.NotSuccess.MoveAction");
                                ActionResultThrower.ThrowException(columnMessage, columnResult.GetExceptionType());
                            }
                        }
                        // Each store is moved here only if the bulk tier did not already move it.
                        // This covers the case where the bulk tier was skipped because
                        // columnLayout.p_f was non-zero.
                        if (columnHeaderModel is IRangeSupport && !columnHeaderDataMoved)
                        {
                            ((IRangeSupport)columnHeaderModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                        }
                        if (columnFooterDataModel is IRangeSupport && !columnFooterDataMoved)
                        {
                            ((IRangeSupport)columnFooterDataModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                        }
                        // Notes are captured and m_w is called for this single column before the
                        // data move. The catch block applies the same swapped m_w call, m_z for
                        // each captured note, and rethrow as the bulk path does.
                        if (!isWorksheet && dataModel is IRangeSupport && !dataMoved)
                        {
                            columnNotes = GetNotesInRange(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            NotesContainer.m_w(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            try
                            {
                                ((IRangeSupport)dataModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            }
                            catch
                            {
                                NotesContainer.m_w(-1, modelToColumn, -1, modelFromColumn, -1, 1);
                                foreach (CellNote note in columnNotes)
                                {
                                    NotesContainer.m_z(note);
                                }
                                throw;
                            }
                        }
                        if (!dataOnly)
                        {
                            if (columnHeaderStyleModel is IRangeSupport && !columnHeaderStyleMoved)
                            {
                                ((IRangeSupport)columnHeaderStyleModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            }
                            // The filter bar is moved per column only for non-worksheet models
                            // whose filter bar was not handled in bulk.
                            if(!isWorksheet && !filterBarMoved) this.FilterBar.m_f(modelFromColumn, modelToColumn, 1);
                            if (this.columnFooterStyleModel is IRangeSupport && !columnFooterStyleMoved)
                            {
                                ((IRangeSupport)this.columnFooterStyleModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            }
                            if (this.columnHeaderSpanModel is IRangeSupport && !columnHeaderSpanMoved)
                            {
                                ((IRangeSupport)this.columnHeaderSpanModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            }
                            if (this.columnFooterSpanModel is IRangeSupport && !columnFooterSpanMoved)
                            {
                                ((IRangeSupport)this.columnFooterSpanModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            }
                            // A WorksheetAxisModel is left out of the per-column move. In this
                            // tier it gets neither a move nor a notification.
                            if (rowAxisModel2 is IMovable && !columnAxisMoved && !(rowAxisModel2 is WorksheetAxisModel))
                            {
                                ((IMovable)rowAxisModel2).Move(modelFromColumn, modelToColumn, 1);
                            }
                            // ResetSpanStores is still called ahead of the style move, and a
                            // WorksheetStyleModel is still not moved.
                            if (styleModel is IRangeSupport && !styleMoved)
                            {
                                if (!isWorksheet) ResetSpanStores(-1, columnIndex, -1, toColumnIndex, -1, 1);
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport)styleModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                                }
                            }
                            if (spanModel is IRangeSupport && !spanMoved)
                            {
                                ((IRangeSupport)spanModel).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            }
                            if (!isWorksheet && sparklineContainer is IRangeSupport && !sparklinesMoved)
                            {
                                ((IRangeSupport)sparklineContainer).Move(-1, modelFromColumn, -1, modelToColumn, -1, 1);
                            }
                        }
                        columnIndex += columnStep;
                        toColumnIndex += columnStep;
                    }
                    // From here on, a store counts as moved exactly when its model implements the
                    // interface used by the first two tiers. Only models without IRangeSupport (or
                    // without IMovable for the axis) are handled by the manual loops that follow.
                    columnHeaderDataMoved = columnHeaderModel is IRangeSupport;
                    columnFooterDataMoved = columnFooterDataModel is IRangeSupport;
                    dataMoved = dataModel is IRangeSupport;
                    if (!dataOnly)
                    {
                        columnHeaderStyleMoved = columnHeaderStyleModel is IRangeSupport;
                        filterBarMoved = true;
                        columnFooterStyleMoved = this.columnFooterStyleModel is IRangeSupport;
                        columnHeaderSpanMoved = this.columnHeaderSpanModel is IRangeSupport;
                        columnFooterSpanMoved = this.columnFooterSpanModel is IRangeSupport;
                        columnAxisMoved = rowAxisModel2 is IMovable;
                        spanMoved = spanModel is IRangeSupport;
                        sparklinesMoved = sparklineContainer is IRangeSupport;
                        styleMoved = styleModel is IRangeSupport;
                    }
                    // Same stop rule as after the bulk tier, now evaluated with the reassigned
                    // flags.
                    if (columnHeaderDataMoved && dataMoved && columnFooterDataMoved)
                    {
                        if (dataOnly ||
                            columnHeaderStyleMoved && columnHeaderSpanMoved && columnFooterSpanMoved && columnFooterSpanMoved && columnAxisMoved && styleMoved && spanMoved && sparklinesMoved)
                        {
                            return;
                        }
                    }
                    // Manual copy for a column header model without IRangeSupport. For each
                    // column, the column-level expression (row -1) moves first; then every header
                    // row has its note, tag, expression and value copied to the destination and
                    // cleared at the source.
                    if (!columnHeaderDataMoved)
                    {
                        columnIndex = columnStart;
                        toColumnIndex = toColumnStart;
                        while (columnIndex != columnEnd)
                        {
                            modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                            modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                            if (columnHeaderModel is IExpressionSupport)
                            {
                                ((IExpressionSupport)columnHeaderModel).SetExpression(-1, modelToColumn, ((IExpressionSupport)columnHeaderModel).GetExpression(-1, modelFromColumn));
                                ((IExpressionSupport)columnHeaderModel).SetExpression(-1, modelFromColumn, null);
                            }
                            // Each item is read from the source, written to the destination, and
                            // then set to null at the source, so the source cell ends up empty for
                            // that item.
                            rowIndex = 0;
                            while (rowIndex < columnHeaderModel.RowCount)
                            {
                                columnHeaderModel.SetNote(rowIndex, modelToColumn, columnHeaderModel.GetNote(rowIndex, modelFromColumn));
                                columnHeaderModel.SetNote(rowIndex, modelFromColumn, null);
                                columnHeaderModel.SetTag(rowIndex, modelToColumn, columnHeaderModel.GetTag(rowIndex, modelFromColumn));
                                columnHeaderModel.SetTag(rowIndex, modelFromColumn, null);
                                if (columnHeaderModel is IExpressionSupport)
                                {
                                    ((IExpressionSupport)columnHeaderModel).SetExpression(rowIndex, modelToColumn, ((IExpressionSupport)columnHeaderModel).GetExpression(rowIndex, modelFromColumn));
                                    ((IExpressionSupport)columnHeaderModel).SetExpression(rowIndex, modelFromColumn, null);
                                }
                                // The value is checked against the editor of the destination
                                // cell's composite style before it is written. The alternating-row
                                // index passed in is rowIndex modulo AltRowCount.
                                value = columnHeaderModel.GetValue(rowIndex, modelFromColumn);
                                columnHeaderStyleModel.GetCompositeInfo(rowIndex, modelToColumn, rowIndex % columnHeaderStyleModel.AltRowCount, style);
                                this.columnFooterStyleModel.GetCompositeInfo(rowIndex, modelToColumn, rowIndex % this.columnFooterStyleModel.AltRowCount, style);
                                editor = style.Editor;
                                // A value with no editor, or one that the editor accepts, is
                                // written to the destination and cleared at the source. A rejected
                                // value stays in its source cell, and an exception from SetValue
                                // is caught and the loop goes on.
                                if (editor == null || editor.IsValid(value))
                                {
                                    try
                                    {
                                        columnHeaderModel.SetValue(rowIndex, modelToColumn, value);
                                        columnHeaderModel.SetValue(rowIndex, modelFromColumn, null);
                                    }
                                    catch
                                    {
                                    }
                                }
                                rowIndex++;
                            }
                            columnIndex += columnStep;
                            toColumnIndex += columnStep;
                        }
                    }
                    // The same manual copy for a footer data model without IRangeSupport. Here the
                    // editor comes only from the footer style model.
                    if (!columnFooterDataMoved)
                    {
                        columnIndex = columnStart;
                        toColumnIndex = toColumnStart;
                        while (columnIndex != columnEnd)
                        {
                            modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                            modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                            if (columnFooterDataModel is IExpressionSupport)
                            {
                                ((IExpressionSupport)columnFooterDataModel).SetExpression(-1, 
                                modelToColumn, ((IExpressionSupport)columnFooterDataModel).GetExpression(-1, modelFromColumn));
                                ((IExpressionSupport)columnFooterDataModel).SetExpression(-1, modelFromColumn, null);
                            }
                            rowIndex = 0;
                            while (rowIndex < columnFooterDataModel.RowCount)
                            {
                                columnFooterDataModel.SetNote(rowIndex, modelToColumn, columnFooterDataModel.GetNote(rowIndex, modelFromColumn));
                                columnFooterDataModel.SetNote(rowIndex, modelFromColumn, null);
                                columnFooterDataModel.SetTag(rowIndex, modelToColumn, columnFooterDataModel.GetTag(rowIndex, modelFromColumn));
                                columnFooterDataModel.SetTag(rowIndex, modelFromColumn, null);
                                if (columnFooterDataModel is IExpressionSupport)
                                {
                                    ((IExpressionSupport)columnFooterDataModel).SetExpression(rowIndex, modelToColumn, ((IExpressionSupport)columnFooterDataModel).GetExpression(rowIndex, modelFromColumn));
                                    ((IExpressionSupport)columnFooterDataModel).SetExpression(rowIndex, modelFromColumn, null);
                                }
                                value = columnFooterDataModel.GetValue(rowIndex, modelFromColumn);
                                this.columnFooterStyleModel.GetCompositeInfo(rowIndex, modelToColumn, rowIndex % this.columnFooterStyleModel.AltRowCount, style);
                                editor = style.Editor;
                                if (editor == null || editor.IsValid(value))
                                {
                                    try
                                    {
                                        columnFooterDataModel.SetValue(rowIndex, modelToColumn, value);
                                        columnFooterDataModel.SetValue(rowIndex, modelFromColumn, null);
                                    }
                                    catch
                                    {
                                    }
                                }
                                rowIndex++;
                            }
                            columnIndex += columnStep;
                            toColumnIndex += columnStep;
                        }
                    }
                    // For a GroupDataModel, the current groupsDirty and SuspendGrouping values are
                    // saved and grouping is suspended while cells are copied. The finally block
                    // puts them back.
                    columnGroupModel = dataModel as GroupDataModel;
                    columnGroupsDirty = false;
                    columnSuspendGrouping = false;
                    if (columnGroupModel != null)
                    {
                        columnGroupsDirty = columnGroupModel.groupsDirty;
                        columnSuspendGrouping = columnGroupModel.SuspendGrouping;
                        columnGroupModel.SuspendGrouping = true;
                    }
                    try
                    {
                        // Manual copy of sheet data when the data model lacks IRangeSupport. Each
                        // column's column-level expression moves first, then every model row's
                        // cell content.
                        if (!dataMoved)
                        {
                            columnIndex = columnStart;
                            toColumnIndex = toColumnStart;
                            while (columnIndex != columnEnd)
                            {
                                modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                if (dataModel is IExpressionSupport)
                                {
                                    ((IExpressionSupport)dataModel).SetExpression(-1, 
                                    modelToColumn, ((IExpressionSupport)dataModel).GetExpression(-1, modelFromColumn));
                                    ((IExpressionSupport)dataModel).SetExpression(-1, modelFromColumn, null);
                                }
                                rowIndex = 0;
                                while (rowIndex < dataModel.RowCount)
                                {
                                    // handled becomes true only when the group data model has a
                                    // footer row at this index and that footer's DataModel
                                    // implements IRangeSupport. The one cell is then moved inside
                                    // the footer model at the row's Level, and the ordinary copy
                                    // is skipped.
                                    bool handled = false;
                                    if (dataModel is GroupDataModel)
                                    {
                                        var gdm = (GroupDataModel)dataModel;
                                        var row = gdm.GetFooterRow(rowIndex);
                                        if (row != null)
                                        {
                                            var modelRow = row.Level;
                                            var rangeSupport = row.Footer.DataModel;
                                            if (rangeSupport is IRangeSupport)
                                            {
                                                ((IRangeSupport)rangeSupport).Move(modelRow, modelFromColumn, modelRow, modelToColumn, 1, 1);
                                                handled = true;
                                            }
                                        }
                                    }
                                    if (!handled)
                                    {
                                        dataModel.SetNote(rowIndex, modelToColumn, dataModel.GetNote(rowIndex, modelFromColumn));
                                        dataModel.SetNote(rowIndex, modelFromColumn, null);
                                        dataModel.SetTag(rowIndex, modelToColumn, dataModel.GetTag(rowIndex, modelFromColumn));
                                        dataModel.SetTag(rowIndex, modelFromColumn, null);
                                        if (dataModel is IExpressionSupport)
                                        {
                                            ((IExpressionSupport)dataModel).SetExpression(rowIndex, modelToColumn, ((IExpressionSupport)dataModel).GetExpression(rowIndex, modelFromColumn));
                                            ((IExpressionSupport)dataModel).SetExpression(rowIndex, modelFromColumn, null);
                                        }
                                        value = dataModel.GetValue(rowIndex, modelFromColumn);
                                        // The alternating-style index is based on the view row,
                                        // not the model row. With AltRowCount 2, a model row shown
                                        // at view row 5 uses index 1.
                                        styleModel.GetCompositeInfo(rowIndex, modelToColumn, GetViewRowFromModelRow(rowIndex) % styleModel.AltRowCount, style);
                                        editor = style.Editor;
                                        if (editor == null || editor.IsValid(value))
                                        {
                                            try
                                            {
                                                dataModel.SetValue(rowIndex, modelToColumn, value);
                                                dataModel.SetValue(rowIndex, modelFromColumn, null);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    rowIndex++;
                                }
                                columnIndex += columnStep;
                                toColumnIndex += columnStep;
                            }
                        }
                        // Manual copy of styles, axis settings, spans and sparklines for stores
                        // that lacked the interfaces. None of this runs for a data-only move.
                        if (!dataOnly)
                        {
                            // Direct (not composite) header styles are moved: first the
                            // column-level entry at row -1, then the entry for every header row.
                            // Each destination receives the source's direct info, and the source
                            // is set to null.
                            if (!columnHeaderStyleMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    columnHeaderStyleModel.GetDirectInfo(-1, modelFromColumn, style);
                                    columnHeaderStyleModel.SetDirectInfo(-1, modelToColumn, style);
                                    columnHeaderStyleModel.SetDirectInfo(-1, modelFromColumn, null);
                                    rowIndex = 0;
                                    while (rowIndex < columnHeaderModel.RowCount)
                                    {
                                        columnHeaderStyleModel.GetDirectInfo(rowIndex, modelFromColumn, style);
                                        columnHeaderStyleModel.SetDirectInfo(rowIndex, modelToColumn, style);
                                        columnHeaderStyleModel.SetDirectInfo(rowIndex, modelFromColumn, null);
                                        rowIndex++;
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                            }
                            if (!filterBarMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    FilterBarInnerStyleModel.GetDirectInfo(0, modelFromColumn, style);
                                    FilterBarInnerStyleModel.SetDirectInfo(0, modelToColumn, style);
                                    FilterBarInnerStyleModel.SetDirectInfo(0, modelFromColumn, null);
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                            }
                            // Footer direct styles are moved the same way. The row loop follows
                            // the footer data model's row count.
                            if (!columnFooterStyleMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    this.columnFooterStyleModel.GetDirectInfo(-1, modelFromColumn, style);
                                    this.columnFooterStyleModel.SetDirectInfo(-1, modelToColumn, style);
                                    this.columnFooterStyleModel.SetDirectInfo(-1, modelFromColumn, null);
                                    rowIndex = 0;
                                    while (rowIndex < columnFooterDataModel.RowCount)
                                    {
                                        this.columnFooterStyleModel.GetDirectInfo(rowIndex, modelFromColumn, style);
                                        this.columnFooterStyleModel.SetDirectInfo(rowIndex, modelToColumn, style);
                                        this.columnFooterStyleModel.SetDirectInfo(rowIndex, modelFromColumn, null);
                                        rowIndex++;
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                            }
                            // For an axis model without IMovable, seven per-column properties are
                            // copied one by one: merge policy, page break, resizable, size, sort
                            // indicator, tag and visible. Each is then reset on the source so it
                            // reverts to its default rather than keeping a copy.
                            if (!columnAxisMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    rowAxisModel2.SetMergePolicy(modelToColumn, rowAxisModel2.GetMergePolicy(modelFromColumn));
                                    rowAxisModel2.ResetProperty(modelFromColumn, SheetAxisProperty.MergePolicy);
                                    rowAxisModel2.SetPageBreak(modelToColumn, rowAxisModel2.GetPageBreak(modelFromColumn));
                                    rowAxisModel2.ResetProperty(modelFromColumn, SheetAxisProperty.PageBreak);
                                    rowAxisModel2.SetResizable(modelToColumn, rowAxisModel2.GetResizable(modelFromColumn));
                                    rowAxisModel2.ResetProperty(modelFromColumn, SheetAxisProperty.Resizable);
                                    rowAxisModel2.SetSize(modelToColumn, rowAxisModel2.GetSize(modelFromColumn));
                                    rowAxisModel2.ResetProperty(modelFromColumn, SheetAxisProperty.Size);
                                    rowAxisModel2.SetSortIndicator(modelToColumn, rowAxisModel2.GetSortIndicator(modelFromColumn));
                                    rowAxisModel2.ResetProperty(modelFromColumn, SheetAxisProperty.SortIndicator);
                                    rowAxisModel2.SetTag(modelToColumn, rowAxisModel2.GetTag(modelFromColumn));
                                    rowAxisModel2.ResetProperty(modelFromColumn, SheetAxisProperty.Tag);
                                    rowAxisModel2.SetVisible(modelToColumn, rowAxisModel2.GetVisible(modelFromColumn));
                                    rowAxisModel2.ResetProperty(modelFromColumn, SheetAxisProperty.Visible);
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                            }
                            // Header spans are moved only from their anchor cell, and the
                            // destination cell's span is always removed first.
                            if (!columnHeaderSpanMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    rowIndex = 0;
                                    while (rowIndex < columnHeaderModel.RowCount)
                                    {
                                        // Example: a 2x2 span anchored at (2,3), with column 3
                                        // moving to 6. At row 2, Find returns that span with Row 2
                                        // and Column 3, so (2,6) is cleared, a 2x2 span is added
                                        // at (2,6), and (2,3) is removed. At row 3 the anchor test
                                        // fails, and only (3,6) is cleared.
                                        span = this.columnHeaderSpanModel.Find(rowIndex, modelFromColumn);
                                        this.columnHeaderSpanModel.Remove(rowIndex, modelToColumn);
                                        if (span != null && span.Row == rowIndex && span.Column == modelFromColumn)
                                        {
                                            this.columnHeaderSpanModel.Add(rowIndex, modelToColumn, span.RowCount, span.ColumnCount);
                                            this.columnHeaderSpanModel.Remove(rowIndex, modelFromColumn);
                                        }
                                        rowIndex++;
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                            }
                            // Footer spans use the same anchor-only rule, walking the footer's
                            // rows.
                            if (!columnFooterSpanMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    rowIndex = 0;
                                    while (rowIndex < columnFooterDataModel.RowCount)
                                    {
                                        span = this.columnFooterSpanModel.Find(rowIndex, modelFromColumn);
                                        this.columnFooterSpanModel.Remove(rowIndex, modelToColumn);
                                        if (span != null && span.Row == rowIndex && span.Column == modelFromColumn)
                                        {
                                            this.columnFooterSpanModel.Add(rowIndex, modelToColumn, span.RowCount, span.ColumnCount);
                                            this.columnFooterSpanModel.Remove(rowIndex, modelFromColumn);
                                        }
                                        rowIndex++;
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                            }
                            // Cell direct styles are moved per column: first the column-level
                            // entry at row -1, then each data row, clearing the source each time.
                            if (!styleMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    styleModel.GetDirectInfo(-1, modelFromColumn, style);
                                    styleModel.SetDirectInfo(-1, modelToColumn, style);
                                    styleModel.SetDirectInfo(-1, modelFromColumn, null);
                                    rowIndex = 0;
                                    while (rowIndex < dataModel.RowCount)
                                    {
                                        styleModel.GetDirectInfo(rowIndex, modelFromColumn, style);
                                        styleModel.SetDirectInfo(rowIndex, modelToColumn, style);
                                        styleModel.SetDirectInfo(rowIndex, modelFromColumn, null);
                                        rowIndex++;
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                            }
                            // Sheet spans use the same anchor-only rule over every data row of
                            // each moved column.
                            if (!spanMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    rowIndex = 0;
                                    while (rowIndex < dataModel.RowCount)
                                    {
                                        span = spanModel.Find(rowIndex, modelFromColumn);
                                        spanModel.Remove(rowIndex, modelToColumn);
                                        if (span != null && span.Row == rowIndex && span.Column == modelFromColumn)
                                        {
                                            spanModel.Add(rowIndex, modelToColumn, span.RowCount, span.ColumnCount);
                                            spanModel.Remove(rowIndex, modelFromColumn);
                                        }
                                        rowIndex++;
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                            }
                            // Sparklines are moved by rewriting their own Data position instead of
                            // being added again.
                            if (!sparklinesMoved)
                            {
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    rowIndex = 0;
                                    while (rowIndex < dataModel.RowCount)
                                    {
                                        // If the source has a sparkline that is not already at the
                                        // destination column, whatever sits at the destination is
                                        // removed and the sparkline's Data.Row and Data.Column are
                                        // pointed at the destination. If the source has none, the
                                        // destination is cleared so the empty cell carries over
                                        // too.
                                        Sparkline sparkline = SparklineContainer.GetSparkline(rowIndex, modelFromColumn);
                                        if (sparkline != null && sparkline.Data.Column != modelToColumn)
                                        {
                                            SparklineContainer.RemoveSparkline(rowIndex, modelToColumn);
                                            sparkline.Data.Row = rowIndex;
                                            sparkline.Data.Column = modelToColumn;
                                        }
                                        else if (sparkline == null) SparklineContainer.RemoveSparkline(rowIndex, modelToColumn);
                                        rowIndex++;
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                                sparklinesMoved = true;
                            }
                            // Conditional formatting is moved once with the original view-level
                            // column arguments, not per mapped column. It is skipped when the data
                            // model implements IGroupSupport.
                            if(conditionalFormatting is IRangeSupport && !(dataModel is IGroupSupport))
                                ((IRangeSupport) conditionalFormatting).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                        }
                    }
                    finally
                    {
                        // The saved SuspendGrouping is restored first. If the model's groupsDirty
                        // is now set, it regroups with its current SortInfo and GroupComparer, and
                        // then groupsDirty is set back to the value saved before the copy.
                        if (columnGroupModel != null)
                        {
                            columnGroupModel.SuspendGrouping = columnSuspendGrouping;
                            if (columnGroupModel.groupsDirty) columnGroupModel.Group(columnGroupModel.SortInfo, columnGroupModel.GroupComparer);
                            columnGroupModel.groupsDirty = columnGroupsDirty;
                        }
                    }
                }
                else if (fromColumn == -1)
                {
                    // Whole-row branch: it mirrors the column branch with rows and row models, and
                    // passes true to RangeGroupModel.Move. There are no footer, filter-bar or
                    // conditional-formatting steps here.
                    if (!(RangeGroupModel is WorkSheetRangeGroupModel)) RangeGroupModel.Move(fromRow, toRow, rowCount, true);
                    GroupDataModel rowGroupModel;
                    bool rowGroupsDirty, rowSuspendGrouping;
                    // The bulk row tier runs only while rowLayout.p_f is zero.
                    if (rowLayout.p_f ==
                        0)
                    {
                        if (IsInvalidMove(fromRow, -1, toRow, -1, rowCount, -1, true))
                        {
                            return;
                        }
                        // On a worksheet, the row move runs on the Worksheet and then on
                        // Worksheet.p_d only if the first call succeeded. A failure is raised the
                        // same way as in the column branch.
                        if (isWorksheet)
                        {
                            ActionResult<object> rowResult = ((Worksheet)Worksheet
                                ).Move(fromRow, -1, toRow, -1, rowCount, -1, options, (Worksheet)null);
                            if (rowResult.Success) rowResult = Worksheet.p_d.Move(fromRow, -1, toRow, -1, rowCount, -1, options, (IWorksheet)null);
                            if (!rowResult.Success)
                            {
                                string rowMessage = rowResult.Details ?? SpreadResources.Strings.GetString("Exception.NotSuccess.MoveAction");
                                ActionResultThrower.ThrowException(rowMessage, rowResult.GetExceptionType());
                            }
                        }
                        // Notes are captured and m_w is called for the row range so a failed data
                        // move can be undone with a swapped m_w call and m_z for each captured
                        // note.
                        List<CellNote> rowNotes = null;
                        if (!isWorksheet)
                        {
                            rowNotes = GetNotesInRange(fromRow, -1, toRow, -1, rowCount, -1);
                            NotesContainer.m_w(fromRow, -1, toRow, -1, rowCount, -1);
                        }
                        // Row header data is moved in bulk when its model implements
                        // IRangeSupport.
                        if (rowHeaderModel is IRangeSupport)
                        {
                            ((IRangeSupport)rowHeaderModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                            rowHeaderDataMoved = true;
                        }
                        if (dataModel is IRangeSupport)
                        {
                            try
                            {
                                if (!isWorksheet) ((IRangeSupport)dataModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                                dataMoved = true;
                            }
                            catch
                            {
                                if (!isWorksheet)
                                {
                                    NotesContainer.m_w(toRow, -1, fromRow, -1, rowCount, -1);
                                    foreach (CellNote note in rowNotes)
                                    {
                                        NotesContainer.m_z(note);
                                    }
                                }
                                throw;
                            }
                        }
                        if (!dataOnly)
                        {
                            if (rowHeaderStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport)rowHeaderStyleModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                                rowHeaderStyleMoved = true;
                            }
                            if (rowHeaderSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport)rowHeaderSpanModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                                rowHeaderSpanMoved = true;
                            }
                            // A WorksheetAxisModel row axis is neither moved nor notified here,
                            // but rowAxisMoved is set for it, just as for any IMovable row axis
                            // that is moved.
                            if (rowAxisModel is IMovable)
                            {
                                if (!(rowAxisModel is WorksheetAxisModel))
                                {
                                    ((IMovable)rowAxisModel).Move(fromRow, toRow, rowCount);
                                }
                                rowAxisMoved = true;
                            }
                            // ResetSpanStores runs before the row style move for non-worksheet
                            // models. A WorksheetStyleModel is skipped, but styleMoved is still
                            // set.
                            if (styleModel is IRangeSupport)
                            {
                                if (!isWorksheet) ResetSpanStores(fromRow, -1, toRow, -1, rowCount, -1);
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport)styleModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                                }
                                styleMoved = true;
                            }
                            if (spanModel is IRangeSupport)
                            {
                                ((IRangeSupport)spanModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                                spanMoved = true;
                            }
                            if (isWorksheet) sparklinesMoved = true;
                            else if (sparklineContainer is IRangeSupport)
                            {
                                ((IRangeSupport)sparklineContainer).Move(fromRow, -1, toRow, -1, rowCount, -1);
                                sparklinesMoved = true;
                            }
                        }
                    }
                    // Only row header data and sheet data have to move for the early stop, since
                    // rows have no footer model here.
                    if (rowHeaderDataMoved && dataMoved)
                    {
                        if (dataOnly || rowHeaderStyleMoved && rowHeaderSpanMoved && rowAxisMoved && styleMoved && spanMoved && sparklinesMoved)
                        {
                            return;
                        }
                    }
                    // Moving down walks rows from the bottom so overlapping source rows are read
                    // before being overwritten. With fromRow 5, toRow 2 and rowCount 2, the else
                    // branch applies instead: start 5, end 7, step +1, giving 5→2 then 6→3.
                    if (fromRow < toRow)
                    {
                        rowStart = fromRow + rowCount - 1;
                        toRowStart = toRow + rowCount - 1;
                        rowEnd = fromRow - 1;
                        rowStep = -1;
                    }
                    else
                    {
                        rowStart = fromRow;
                        toRowStart = toRow;
                        rowEnd = fromRow + rowCount;
                        rowStep = 1;
                    }
                    rowIndex = rowStart;
                    toRowIndex = toRowStart;
                    // Per-row tier: view rows are mapped to model rows, and each store not moved
                    // in bulk is moved one row at a time.
                    while (rowIndex != rowEnd)
                    {
                        modelFromRow = GetModelRowFromViewRow(rowIndex);
                        modelToRow = GetModelRowFromViewRow(toRowIndex);
                        // A true answer for any single mapped row ends the method at that point.
                        if (IsInvalidMove(modelFromRow, -1, modelToRow, -1, 1, -1, true))
                        {
                            return;
                        }
                        // The per-row worksheet calls use the mapped rows and the same two-step
                        // success chain as the bulk call.
                        if (isWorksheet)
                        {
                            ActionResult<object> loopResult = ((Worksheet)Worksheet).Move(modelFromRow, -1, modelToRow, -1, 1, -1, options, (Worksheet)null);
                            if (loopResult.Success)
                                loopResult = Worksheet.p_d.Move(modelFromRow, -1, modelToRow, -1, 1, -1, options, (IWorksheet)null);
                            if (!loopResult.Success)
                            {
                                string rowMessage = loopResult.Details ?? SpreadResources.Strings.GetString("Exception.NotSuccess.MoveAction");
                                ActionResultThrower.ThrowException(rowMessage, loopResult.GetExceptionType());
                            }
                        }
                        if (rowHeaderModel is IRangeSupport && !rowHeaderDataMoved)
                        {
                            ((IRangeSupport)rowHeaderModel).Move(modelFromRow, -1, modelToRow, -1, 1, -1);
                        }
                        if (!isWorksheet && dataModel is IRangeSupport && !dataMoved)
                        {
                            // The same capture, m_w, and rollback-on-throw sequence as the bulk
                            // data move, for one row.
                            List<CellNote> loopNotes = GetNotesInRange(modelFromRow, -1, modelToRow, -1, 1, -1);
                            NotesContainer.m_w(modelFromRow, -1, modelToRow, -1, 1, -1);
                            try
                            {
                                if (!isWorksheet) ((IRangeSupport)dataModel).Move(modelFromRow, -1, modelToRow, -1, 1, -1);
                            }
                            catch
                            {
                                NotesContainer.m_w(modelToRow, -1, modelFromRow, -1, 1, -1);
                                foreach (CellNote note in loopNotes)
                                {
                                    NotesContainer.m_z(note);
                                }
                                throw;
                            }
                        }
                        if (!dataOnly)
                        {
                            if (rowHeaderStyleModel is IRangeSupport && !rowHeaderStyleMoved)
                            {
                                ((IRangeSupport)rowHeaderStyleModel).Move(modelFromRow, -1, modelToRow, -1, 1, -1);
                            }
                            if (rowHeaderSpanModel is IRangeSupport && !rowHeaderSpanMoved)
                            {
                                ((IRangeSupport)rowHeaderSpanModel).Move(modelFromRow, -1, modelToRow, -1, 1, -1);
                            }
                            // As in the column branch, a WorksheetAxisModel is left out of the
                            // per-row axis move.
                            if (rowAxisModel is IMovable && !rowAxisMoved && !(rowAxisModel is WorksheetAxisModel))
                            {
                                ((IMovable)rowAxisModel).Move(modelFromRow, modelToRow, 1);
                            }
                            // ResetSpanStores gets the loop's view row indices, while the style
                            // move itself uses the mapped model rows.
                            if (styleModel is IRangeSupport && !styleMoved)
                            {
                                if (!isWorksheet) ResetSpanStores(rowIndex, -1, toRowIndex, -1, 1, -1);
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport)styleModel).Move(modelFromRow, -1, modelToRow, -1, 1, -1);
                                }
                            }
                            if (spanModel is IRangeSupport && !spanMoved)
                            {
                                ((IRangeSupport)spanModel).Move(modelFromRow, -1, modelToRow, -1, 1, -1);
                            }
                            if (!isWorksheet && sparklineContainer is IRangeSupport && !sparklinesMoved)
                            {
                                ((IRangeSupport)sparklineContainer).Move(modelFromRow, -1, modelToRow, -1, 1, -1);
                            }
                        }
                        rowIndex += rowStep;
                        toRowIndex += rowStep;
                    }
                    // The flags are reassigned to interface support, so the manual loops below
                    // only touch models without IRangeSupport or IMovable.
                    rowHeaderDataMoved = rowHeaderModel is IRangeSupport;
                    dataMoved = dataModel is IRangeSupport;
                    if (!dataOnly)
                    {
                        rowHeaderStyleMoved = rowHeaderStyleModel is IRangeSupport;
                        rowHeaderSpanMoved = rowHeaderSpanModel is IRangeSupport;
                        rowAxisMoved = rowAxisModel is IMovable;
                        spanMoved = spanModel is IRangeSupport;
                        sparklinesMoved = sparklineContainer is IRangeSupport;
                        styleMoved = styleModel is IRangeSupport;
                    }
                    if (rowHeaderDataMoved && dataMoved)
                    {
                        if (dataOnly || rowHeaderStyleMoved && rowHeaderSpanMoved && rowAxisMoved && styleMoved && spanMoved && sparklinesMoved)
                        {
                            return;
                        }
                    }
                    // Manual copy for a row header model without IRangeSupport. The row-level
                    // expression (column -1) moves first, then each header column's note, tag,
                    // expression and value.
                    if (!rowHeaderDataMoved)
                    {
                        rowIndex = rowStart;
                        toRowIndex = toRowStart;
                        while (rowIndex != rowEnd)
                        {
                            modelFromRow = GetModelRowFromViewRow(rowIndex);
                            modelToRow = GetModelRowFromViewRow(toRowIndex);
                            if (rowHeaderModel is IExpressionSupport)
                            {
                                ((IExpressionSupport)rowHeaderModel).SetExpression(modelToRow, -1, ((IExpressionSupport)rowHeaderModel).GetExpression(modelFromRow, -1));
                                ((IExpressionSupport)rowHeaderModel).SetExpression(modelFromRow, -1, null);
                            }
                            columnIndex = 0;
                            while (columnIndex < rowHeaderModel.ColumnCount)
                            {
                                rowHeaderModel.SetNote(modelToRow, columnIndex, rowHeaderModel.GetNote(modelFromRow, columnIndex));
                                rowHeaderModel.SetNote(modelFromRow, columnIndex, null);
                                rowHeaderModel.SetTag(modelToRow, columnIndex, rowHeaderModel.GetTag(modelFromRow, columnIndex));
                                rowHeaderModel.SetTag(modelFromRow, columnIndex, null);
                                if (rowHeaderModel is IExpressionSupport)
                                {
                                    ((IExpressionSupport)rowHeaderModel).SetExpression(modelToRow, columnIndex, ((IExpressionSupport)rowHeaderModel).GetExpression(modelFromRow, columnIndex));
                                    ((IExpressionSupport)rowHeaderModel).SetExpression(modelFromRow, columnIndex, null);
                                }
                                value = rowHeaderModel.GetValue(modelFromRow, columnIndex);
                                // The alternating-style index is the destination view row. With
                                // fromRow 4, toRow 10 and view row 5, the destination is 10 + 5 -
                                // 4 = 11, and with AltRowCount 3 the index is 2.
                                rowHeaderStyleModel.GetCompositeInfo(modelToRow, columnIndex, (toRow + rowIndex - fromRow) % rowHeaderStyleModel.AltRowCount, style);
                                editor = style.Editor;
                                // A rejected value is left at the source, and an exception from
                                // SetValue is caught without stopping the loop.
                                if (editor == null || editor.IsValid(value))
                                {
                                    try
                                    {
                                        rowHeaderModel.SetValue(modelToRow, columnIndex, value);
                                        rowHeaderModel.SetValue(modelFromRow, columnIndex, null);
                                    }
                                    catch
                                    {
                                    }
                                }
                                columnIndex++;
                            }
                            rowIndex += rowStep;
                            toRowIndex += rowStep;
                        }
                    }
                    // Grouping is suspended during the row copy, with the same save-and-restore of
                    // groupsDirty and SuspendGrouping as in the column branch.
                    rowGroupModel = dataModel as GroupDataModel;
                    rowGroupsDirty = false;
                    rowSuspendGrouping = false;
                    if (rowGroupModel != null)
                    {
                        rowGroupsDirty = rowGroupModel.groupsDirty;
                        rowSuspendGrouping = rowGroupModel.SuspendGrouping;
                        rowGroupModel.SuspendGrouping = true;
                    }
                    try
                    {
                        // Manual copy of sheet data for a data model without IRangeSupport. For
                        // each moved row, the row-level expression moves first, then every model
                        // column's note, tag, expression and validated value.
                        if (!dataMoved)
                        {
                            rowIndex = rowStart;
                            toRowIndex = toRowStart;
                            while (rowIndex != rowEnd)
                            {
                                modelFromRow = GetModelRowFromViewRow(rowIndex);
                                modelToRow = GetModelRowFromViewRow(toRowIndex);
                                if (dataModel is IExpressionSupport)
                                {
                                    ((IExpressionSupport)dataModel).SetExpression(modelToRow, -1, ((IExpressionSupport)dataModel).GetExpression(modelFromRow, -1));
                                    ((IExpressionSupport)dataModel).SetExpression(modelFromRow, -1, null);
                                }
                                columnIndex = 0;
                                while (columnIndex < dataModel.ColumnCount)
                                {
                                    dataModel.SetNote(modelToRow, columnIndex, dataModel.GetNote(modelFromRow, columnIndex));
                                    dataModel.SetNote(modelFromRow, columnIndex, null);
                                    dataModel.SetTag(modelToRow, columnIndex, dataModel.GetTag(modelFromRow, columnIndex));
                                    dataModel.SetTag(modelFromRow, columnIndex, null);
                                    if (dataModel is IExpressionSupport)
                                    {
                                        ((IExpressionSupport)dataModel).SetExpression(modelToRow, columnIndex, ((IExpressionSupport)dataModel).GetExpression(modelFromRow, columnIndex));
                                        ((IExpressionSupport)dataModel).SetExpression(modelFromRow, columnIndex, null);
                                    }
                                    value = dataModel.GetValue(modelFromRow, columnIndex);
                                    // The destination view row picks the alternating style used
                                    // for the editor check, the same way as for the row header.
                                    styleModel.GetCompositeInfo(modelToRow, columnIndex, (toRow + rowIndex - fromRow) % styleModel.AltRowCount, style);
                                    editor = style.Editor;
                                    if (editor == null || editor.IsValid(value))
                                    {
                                        try
                                        {
                                            dataModel.SetValue(modelToRow, columnIndex, value);
                                            dataModel.SetValue(modelFromRow, columnIndex, null);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    columnIndex++;
                                }
                                rowIndex += rowStep;
                                toRowIndex += rowStep;
                            }
                        }
                        if (!dataOnly)
                        {
                            // Row header direct styles move at the row level (column -1) and then
                            // for each row header column, clearing the source each time.
                            if (!rowHeaderStyleMoved)
                            {
                                rowIndex = rowStart;
                                toRowIndex = toRowStart;
                                while (rowIndex != rowEnd)
                                {
                                    modelFromRow = GetModelRowFromViewRow(rowIndex);
                                    modelToRow = GetModelRowFromViewRow(toRowIndex);
                                    rowHeaderStyleModel.GetDirectInfo(modelFromRow, -1, style);
                                    rowHeaderStyleModel.SetDirectInfo(modelToRow, -1, style);
                                    rowHeaderStyleModel.SetDirectInfo(modelFromRow, -1, null);
                                    columnIndex = 0;
                                    while (columnIndex < rowHeaderModel.ColumnCount)
                                    {
                                        rowHeaderStyleModel.GetDirectInfo(modelFromRow, columnIndex, style);
                                        rowHeaderStyleModel.SetDirectInfo(modelToRow, columnIndex, style);
                                        rowHeaderStyleModel.SetDirectInfo(modelFromRow, columnIndex, null);
                                        columnIndex++;
                                    }
                                    rowIndex += rowStep;
                                    toRowIndex += rowStep;
                                }
                            }
                            // For a row axis without IMovable, the seven row properties are copied
                            // to the destination row and reset on the source row.
                            if (!rowAxisMoved)
                            {
                                rowIndex = rowStart;
                                toRowIndex = toRowStart;
                                while (rowIndex != rowEnd)
                                {
                                    modelFromRow = GetModelRowFromViewRow(rowIndex);
                                    modelToRow = GetModelRowFromViewRow(toRowIndex);
                                    rowAxisModel.SetMergePolicy(modelToRow, rowAxisModel.GetMergePolicy(modelFromRow));
                                    rowAxisModel.ResetProperty(modelFromRow, SheetAxisProperty.MergePolicy);
                                    rowAxisModel.SetPageBreak(modelToRow, rowAxisModel.GetPageBreak(modelFromRow));
                                    rowAxisModel.ResetProperty(modelFromRow, SheetAxisProperty.PageBreak);
                                    rowAxisModel.SetResizable(modelToRow, rowAxisModel.GetResizable(modelFromRow));
                                    rowAxisModel.ResetProperty(modelFromRow, SheetAxisProperty.Resizable);
                                    rowAxisModel.SetSize(modelToRow, rowAxisModel.GetSize(modelFromRow));
                                    rowAxisModel.ResetProperty(modelFromRow, SheetAxisProperty.Size);
                                    rowAxisModel.SetSortIndicator(modelToRow, rowAxisModel.GetSortIndicator(modelFromRow));
                                    rowAxisModel.ResetProperty(modelFromRow, SheetAxisProperty.SortIndicator);
                                    rowAxisModel.SetTag(modelToRow, rowAxisModel.GetTag(modelFromRow));
                                    rowAxisModel.ResetProperty(modelFromRow, SheetAxisProperty.Tag);
                                    rowAxisModel.SetVisible(modelToRow, rowAxisModel.GetVisible(modelFromRow));
                                    rowAxisModel.ResetProperty(modelFromRow, SheetAxisProperty.Visible);
                                    rowIndex += rowStep;
                                    toRowIndex += rowStep;
                                }
                            }
                            // Row header spans are moved only from their anchor cells. The
                            // destination is always cleared first.
                            if (!rowHeaderSpanMoved)
                            {
                                rowIndex = rowStart;
                                toRowIndex = toRowStart;
                                while (rowIndex != rowEnd)
                                {
                                    modelFromRow = GetModelRowFromViewRow(rowIndex);
                                    modelToRow = GetModelRowFromViewRow(toRowIndex);
                                    columnIndex = 0;
                                    while (columnIndex < rowHeaderModel.ColumnCount)
                                    {
                                        span = rowHeaderSpanModel.Find(modelFromRow, columnIndex);
                                        rowHeaderSpanModel.Remove(modelToRow, columnIndex);
                                        if (span != null && span.Row == modelFromRow && span.Column == columnIndex)
                                        {
                                            rowHeaderSpanModel.Add(modelToRow, columnIndex, span.RowCount, span.ColumnCount);
                                            rowHeaderSpanModel.Remove(modelFromRow, columnIndex);
                                        }
                                        columnIndex++;
                                    }
                                    rowIndex += rowStep;
                                    toRowIndex += rowStep;
                                }
                            }
                            // Cell direct styles are moved at the row level and then for each data
                            // column.
                            if (!styleMoved)
                            {
                                rowIndex = rowStart;
                                toRowIndex = toRowStart;
                                while (rowIndex != rowEnd)
                                {
                                    modelFromRow = GetModelRowFromViewRow(rowIndex);
                                    modelToRow = GetModelRowFromViewRow(toRowIndex);
                                    styleModel.GetDirectInfo(modelFromRow, -1, style);
                                    styleModel.SetDirectInfo(modelToRow, -1, style);
                                    styleModel.SetDirectInfo(modelFromRow, -1, null);
                                    columnIndex = 0;
                                    while (columnIndex < dataModel.ColumnCount)
                                    {
                                        styleModel.GetDirectInfo(modelFromRow, columnIndex, style);
                                        styleModel.SetDirectInfo(modelToRow, columnIndex, style);
                                        styleModel.SetDirectInfo(modelFromRow, columnIndex, null);
                                        columnIndex++;
                                    }
                                    rowIndex += rowStep;
                                    toRowIndex += rowStep;
                                }
                            }
                            // Sheet spans for moved rows follow the same anchor-only rule. A
                            // covered but non-anchor cell only has its destination cleared.
                            if (!spanMoved)
                            {
                                rowIndex = rowStart;
                                toRowIndex = toRowStart;
                                while (rowIndex != rowEnd)
                                {
                                    modelFromRow = GetModelRowFromViewRow(rowIndex);
                                    modelToRow = GetModelRowFromViewRow(toRowIndex);
                                    columnIndex = 0;
                                    while (columnIndex < dataModel.ColumnCount)
                                    {
                                        span = spanModel.Find(modelFromRow, columnIndex);
                                        spanModel.Remove(modelToRow, columnIndex);
                                        if (span != null && modelFromRow == span.Row && columnIndex == span.Column)
                                        {
                                            spanModel.Add(modelToRow, columnIndex, span.RowCount, span.ColumnCount);
                                            spanModel.Remove(modelFromRow, columnIndex);
                                        }
                                        columnIndex++;
                                    }
                                    rowIndex += rowStep;
                                    toRowIndex += rowStep;
                                }
                            }
                            // A sparkline is retargeted to the destination row when it is not
                            // already there. An empty source cell clears the destination.
                            if (!sparklinesMoved)
                            {
                                rowIndex = rowStart;
                                toRowIndex = toRowStart;
                                while (rowIndex != rowEnd)
                                {
                                    modelFromRow = GetModelRowFromViewRow(rowIndex);
                                    modelToRow = GetModelRowFromViewRow(toRowIndex);
                                    columnIndex = 0;
                                    while (columnIndex < dataModel.ColumnCount)
                                    {
                                        Sparkline sparkline = SparklineContainer.GetSparkline(modelFromRow, columnIndex);
                                        if (sparkline != null && modelToRow != sparkline.Data.Row)
                                        {
                                            SparklineContainer.RemoveSparkline(modelToRow, columnIndex);
                                            sparkline.Data.Column = columnIndex;
                                            sparkline.Data.Row = modelToRow;
                                        }
                                        else if (sparkline == null) SparklineContainer.RemoveSparkline(modelToRow, columnIndex);
                                        columnIndex++;
                                    }
                                    rowIndex += rowStep;
                                    toRowIndex += rowStep;
                                }
                                sparklinesMoved = true;
                            }
                        }
                    }
                    finally
                    {
                        // Grouping is restored as in the column branch. A regroup happens only
                        // when groupsDirty was set during the copy, and the saved groupsDirty
                        // value is written back afterwards.
                        if (rowGroupModel != null)
                        {
                            rowGroupModel.SuspendGrouping = rowSuspendGrouping;
                            if (rowGroupModel.groupsDirty) rowGroupModel.Group(rowGroupModel.SortInfo, rowGroupModel.GroupComparer);
                            rowGroupModel.groupsDirty = rowGroupsDirty;
                        }
                    }
                }
                else
                {
                    // Rectangular block branch: neither index is -1, so rows and columns are both
                    // mapped and moved cell by cell. Only data, style, span and sparkline stores
                    // take part.
                    GroupDataModel cellGroupModel;
                    bool cellGroupsDirty, cellSuspendGrouping;
                    // The bulk block tier needs both rowLayout.p_f and columnLayout.p_f to be
                    // zero.
                    if (rowLayout.p_f ==
                        0 && columnLayout.p_f == 0)
                    {
                        if (IsInvalidMove(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true))
                        {
                            return;
                        }
                        // On a worksheet, only Worksheet.Move is called for a cell block. A failed
                        // result is raised with its Details or the localized fallback message.
                        if (isWorksheet)
                        {
                            ActionResult<object> cellResult, lastResult;
                            lastResult = cellResult = ((Worksheet)Worksheet).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, (Worksheet)null);
                            if (!lastResult.Success)
                            {
                                string cellMessage = cellResult.Details ?? SpreadResources.Strings.GetString("Exception.NotSuccess.MoveAction");
                                ActionResultThrower.ThrowException(cellMessage, cellResult.GetExceptionType());
                            }
                        }
                        // The notes in the block are captured before m_w so a throwing data move
                        // can be undone with a swapped m_w call and m_z for each captured note.
                        List<CellNote> cellNotes = null;
                        if (!isWorksheet)
                        {
                            cellNotes = GetNotesInRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                            NotesContainer.m_w(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                        }
                        if (dataModel is IRangeSupport)
                        {
                            try
                            {
                                if (!isWorksheet) ((IRangeSupport)dataModel).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                dataMoved = true;
                            }
                            catch
                            {
                                if (!isWorksheet)
                                {
                                    NotesContainer.m_w(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount);
                                    foreach (CellNote note in cellNotes)
                                    {
                                        NotesContainer.m_z(note);
                                    }
                                }
                                throw;
                            }
                        }
                        if (!dataOnly)
                        {
                            // ResetSpanStores runs before the block style move for non-worksheet
                            // models, and a WorksheetStyleModel is not moved.
                            if (styleModel is IRangeSupport)
                            {
                                if (!isWorksheet) ResetSpanStores(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    ((IRangeSupport)styleModel).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                }
                                styleMoved = true;
                            }
                            if (spanModel is IRangeSupport)
                            {
                                ((IRangeSupport)spanModel).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                spanMoved = true;
                            }
                            if (isWorksheet) sparklinesMoved = true;
                            else if (sparklineContainer is IRangeSupport)
                            {
                                ((IRangeSupport)sparklineContainer).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                sparklinesMoved = true;
                            }
                        }
                    }
                    // With no header models involved, the early stop needs only the data flag
                    // together with either dataOnly or the style, span and sparkline flags.
                    if (dataMoved)
                    {
                        if (dataOnly || styleMoved && spanMoved && sparklinesMoved)
                        {
                            return;
                        }
                    }
                    // The row and column directions are chosen independently. For example, fromRow
                    // 1, fromColumn 1, toRow 2, toColumn 0 with a 2x2 block walks rows 2 then 1
                    // (to 3 then 2) and columns 1 then 2 (to 0 then 1), so no source cell is
                    // overwritten before it is read.
                    if (fromRow < toRow)
                    {
                        rowStart = fromRow + rowCount - 1;
                        toRowStart = toRow + rowCount - 1;
                        rowEnd = fromRow - 1;
                        rowStep = -1;
                    }
                    else
                    {
                        rowStart = fromRow;
                        toRowStart = toRow;
                        rowEnd = fromRow + rowCount;
                        rowStep = 1;
                    }
                    if (fromColumn < toColumn)
                    {
                        columnStart = fromColumn + columnCount - 1;
                        toColumnStart = toColumn + columnCount - 1;
                        columnEnd = fromColumn - 1;
                        columnStep = -1;
                    }
                    else
                    {
                        columnStart = fromColumn;
                        toColumnStart = toColumn;
                        columnEnd = fromColumn + columnCount;
                        columnStep = 1;
                    }
                    // Per-cell tier: the outer loop walks mapped rows and the inner loop walks
                    // mapped columns. Each single cell is moved in every store not moved in bulk.
                    rowIndex = rowStart;
                    toRowIndex = toRowStart;
                    while (rowIndex != rowEnd)
                    {
                        modelFromRow = GetModelRowFromViewRow(rowIndex);
                        modelToRow = GetModelRowFromViewRow(toRowIndex);
                        columnIndex = columnStart;
                        toColumnIndex = toColumnStart;
                        while (columnIndex != columnEnd)
                        {
                            modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                            modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                            // A true answer for any single mapped cell ends the method.
                            if (IsInvalidMove(modelFromRow, modelFromColumn, modelToRow, modelToColumn, 1, 1, true))
                            {
                                return;
                            }
                            if (isWorksheet)
                            {
                                ActionResult<object> loopResult, lastResult;
                                lastResult = loopResult = ((Worksheet)Worksheet).Move(modelFromRow, modelFromColumn, modelToRow, modelToColumn, 1, 1, options, (Worksheet)null);
                                if (!lastResult.Success)
                                {
                                    string loopMessage = loopResult.Details ?? SpreadResources.Strings.GetString("Exception.NotSuccess.MoveAction");
                                    ActionResultThrower.ThrowException(loopMessage, loopResult.GetExceptionType());
                                }
                            }
                            // The same capture, m_w, and rollback-on-throw sequence for one cell.
                            if (!isWorksheet && dataModel is IRangeSupport && !dataMoved)
                            {
                                List<CellNote> loopNotes = GetNotesInRange(modelFromRow, modelFromColumn, modelToRow, modelToColumn, 1, 1);
                                NotesContainer.m_w(modelFromRow, modelFromColumn, modelToRow, modelToColumn, 1, 1);
                                try
                                {
                                    ((IRangeSupport)dataModel).Move(modelFromRow, modelFromColumn, modelToRow, modelToColumn, 1, 1);
                                }
                                catch
                                {
                                    NotesContainer.m_w(modelToRow, modelToColumn, modelFromRow, modelFromColumn, 1, 1);
                                    foreach (CellNote note in loopNotes)
                                    {
                                        NotesContainer.m_z(note);
                                    }
                                    throw;
                                }
                            }
                            if (!dataOnly)
                            {
                                if (styleModel is IRangeSupport && !styleMoved)
                                {
                                    // ResetSpanStores receives the current view row and column.
                                    // The style model move uses the mapped model indices.
                                    if (!isWorksheet) ResetSpanStores(rowIndex, columnIndex, toRowIndex, toColumnIndex, 1, 1);
                                    if (!(styleModel is WorksheetStyleModel))
                                    {
                                        ((IRangeSupport)styleModel).Move(modelFromRow, modelFromColumn, modelToRow, modelToColumn, 1, 1);
                                    }
                                }
                                if (spanModel is IRangeSupport && !spanMoved)
                                {
                                    ((IRangeSupport)spanModel).Move(modelFromRow, modelFromColumn, modelToRow, modelToColumn, 1, 1);
                                }
                                if (!isWorksheet && sparklineContainer is IRangeSupport && !sparklinesMoved)
                                {
                                    ((IRangeSupport)sparklineContainer).Move(modelFromRow, modelFromColumn, modelToRow, modelToColumn, 1, 1);
                                }
                            }
                            columnIndex += columnStep;
                            toColumnIndex += columnStep;
                        }
                        rowIndex += rowStep;
                        toRowIndex += rowStep;
                    }
                    // Only the data, span, sparkline and style flags are reassigned here, since
                    // those are the only stores this branch moves.
                    dataMoved = dataModel is IRangeSupport;
                    if (!dataOnly)
                    {
                        spanMoved = spanModel is IRangeSupport;
                        sparklinesMoved = sparklineContainer is IRangeSupport;
                        styleMoved = styleModel is IRangeSupport;
                    }
                    if (dataMoved)
                    {
                        if (dataOnly || styleMoved && spanMoved && sparklinesMoved)
                        {
                            return;
                        }
                    }
                    // Grouping is suspended only around the data and style copy. The span and
                    // sparkline loops after the finally block run with grouping restored.
                    cellGroupModel = dataModel as GroupDataModel;
                    cellGroupsDirty = false;
                    cellSuspendGrouping = false;
                    if (cellGroupModel != null)
                    {
                        cellGroupsDirty = cellGroupModel.groupsDirty;
                        cellSuspendGrouping = cellGroupModel.SuspendGrouping;
                        cellGroupModel.SuspendGrouping = true;
                    }
                    try
                    {
                        // Manual cell copy when the data model lacks IRangeSupport. Each cell's
                        // note, tag, expression and value go to the destination and are cleared at
                        // the source.
                        if (!dataMoved)
                        {
                            rowIndex = rowStart;
                            toRowIndex = toRowStart;
                            while (rowIndex != rowEnd)
                            {
                                modelFromRow = GetModelRowFromViewRow(rowIndex);
                                modelToRow = GetModelRowFromViewRow(toRowIndex);
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    dataModel.SetNote(modelToRow, modelToColumn, dataModel.GetNote(modelFromRow, modelFromColumn));
                                    dataModel.SetNote(modelFromRow, modelFromColumn, null);
                                    dataModel.SetTag(modelToRow, modelToColumn, dataModel.GetTag(modelFromRow, modelFromColumn));
                                    dataModel.SetTag(modelFromRow, modelFromColumn, null);
                                    if (dataModel is IExpressionSupport)
                                    {
                                        ((IExpressionSupport)dataModel).SetExpression(modelToRow, modelToColumn, ((IExpressionSupport)dataModel).GetExpression(modelFromRow, modelFromColumn));
                                        ((IExpressionSupport)dataModel).SetExpression(modelFromRow, modelFromColumn, null);
                                    }
                                    value = dataModel.GetValue(modelFromRow, modelFromColumn);
                                    // The destination view row, toRow + rowIndex - fromRow, picks
                                    // the alternating style. Its editor decides whether the value
                                    // is written, and a rejected value stays in the source cell.
                                    styleModel.GetCompositeInfo(modelToRow, modelToColumn, (toRow + rowIndex - fromRow) % styleModel.AltRowCount, style);
                                    editor = style.Editor;
                                    if (editor == null || editor.IsValid(value))
                                    {
                                        try
                                        {
                                            dataModel.SetValue(modelToRow, modelToColumn, value);
                                            dataModel.SetValue(modelFromRow, modelFromColumn, null);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                                rowIndex += rowStep;
                                toRowIndex += rowStep;
                            }
                        }
                        // Direct cell styles are copied cell by cell only when the style model
                        // lacked IRangeSupport and the move is not data-only.
                        if (!dataOnly && !styleMoved)
                        {
                            rowIndex = rowStart;
                            toRowIndex = toRowStart;
                            while (rowIndex != rowEnd)
                            {
                                modelFromRow = GetModelRowFromViewRow(rowIndex);
                                modelToRow = GetModelRowFromViewRow(toRowIndex);
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    styleModel.GetDirectInfo(modelFromRow, modelFromColumn, style);
                                    styleModel.SetDirectInfo(modelToRow, modelToColumn, style);
                                    styleModel.SetDirectInfo(modelFromRow, modelFromColumn, null);
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                                rowIndex += rowStep;
                                toRowIndex += rowStep;
                            }
                        }
                    }
                    finally
                    {
                        // The saved SuspendGrouping is restored, the model regroups if its
                        // groupsDirty is now set, and then the saved groupsDirty value is written
                        // back.
                        if (cellGroupModel != null)
                        {
                            cellGroupModel.SuspendGrouping = cellSuspendGrouping;
                            if (cellGroupModel.groupsDirty) cellGroupModel.Group(cellGroupModel.SortInfo, cellGroupModel.GroupComparer);
                            cellGroupModel.groupsDirty = cellGroupsDirty;
                        }
                    }
                    if (!dataOnly)
                    {
                        // Block spans are moved only from anchor cells, with the destination cell
                        // always cleared first, as in the row and column branches.
                        if (!spanMoved)
                        {
                            rowIndex = rowStart;
                            toRowIndex = toRowStart;
                            while (rowIndex != rowEnd)
                            {
                                modelFromRow = GetModelRowFromViewRow(rowIndex);
                                modelToRow = GetModelRowFromViewRow(toRowIndex);
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    span = spanModel.Find(modelFromRow, modelFromColumn);
                                    spanModel.Remove(modelToRow, modelToColumn);
                                    if (span != null && span.Row == modelFromRow && span.Column == modelFromColumn)
                                    {
                                        spanModel.Add(modelToRow, modelToColumn, span.RowCount, span.ColumnCount);
                                        spanModel.Remove(modelFromRow, modelFromColumn);
                                    }
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                                rowIndex += rowStep;
                                toRowIndex += rowStep;
                            }
                        }
                        if (!sparklinesMoved)
                        {
                            rowIndex = rowStart;
                            toRowIndex = toRowStart;
                            while (rowIndex != rowEnd)
                            {
                                modelFromRow = GetModelRowFromViewRow(rowIndex);
                                modelToRow = GetModelRowFromViewRow(toRowIndex);
                                columnIndex = columnStart;
                                toColumnIndex = toColumnStart;
                                while (columnIndex != columnEnd)
                                {
                                    modelFromColumn = GetModelColumnFromViewColumn(columnIndex);
                                    modelToColumn = GetModelColumnFromViewColumn(toColumnIndex);
                                    // A source sparkline is retargeted unless it already sits at
                                    // the destination row and column. Any sparkline at the
                                    // destination is removed first. An empty source cell clears
                                    // the destination.
                                    Sparkline sparkline = SparklineContainer.GetSparkline(modelFromRow, modelFromColumn);
                                    if (sparkline != null)
                                    {
                                        int sparklineColumn = sparkline.Data.Column;
                                        int sparklineRow = sparkline.Data.Row;
                                        if (modelToColumn != sparklineColumn || modelToRow != sparklineRow)
                                        {
                                            SparklineContainer.RemoveSparkline(modelToRow, modelToColumn);
                                            sparkline.Data.Row = modelToRow;
                                            sparkline.Data.Column = modelToColumn;
                                        }
                                    }
                                    else if (sparkline == null) SparklineContainer.RemoveSparkline(modelToRow, modelToColumn);
                                    columnIndex += columnStep;
                                    toColumnIndex += columnStep;
                                }
                                rowIndex += rowStep;
                                toRowIndex += rowStep;
                            }
                            sparklinesMoved = true;
                        }
                    }
                }
            }
        }
    }
}
