/*
 * Moves a block of cells, a run of whole columns or a run of whole rows to a new position,
 * carrying cell data, header and footer data, styles, spans, axis settings, sparklines, notes and
 * range groups with it. A bulk pass hands the whole range to each model that implements
 * IRangeSupport or IMovable, or to the bound Worksheet, but only when no row or column index list
 * has entries. A second pass maps each view index to a model index and moves items one at a time.
 * A final pass copies contents by hand for models lacking those interfaces. Local flags record
 * finished parts so that later passes skip them.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.Win;
namespace FarPoint.Win.Spread
{
  public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
  {
    /// <summary>
    /// fromRow -1 selects whole columns and fromColumn -1 selects whole rows; both at -1 throws.
    /// Counts are clamped so that neither the source nor the target runs past the data model. When
    /// round is true only cell, header and footer data move, while styles, spans, axis settings,
    /// sparklines and the other presentation parts stay where they are. When sizesFiltering is
    /// false, one extra flag is added to the ManipulationOptions passed to the worksheet.
    /// </summary>
    private void MoveCellBlock(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool round, bool sizesFiltering)
    {
      // Each flag is set once its part of the sheet has moved for the whole range. The per-index
      // pass and the hand-copy passes test the flag to skip that part, and the combined checks
      // return once every required flag is true. The row branch and the block branch use only the
      // flags that apply to them.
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
      // data model sheet binding
      bool isWsv = this.dataModel is WorksheetDataModel;
      // ~data model sheet binding
      int firstRow;
      // Traversal bounds for the per-index passes: first is the source index to start from, target
      // first is its destination, end is the index just past the last one processed, and step is
      // +1 or -1.
      int targetFirstRow;
      int endRow;
      int rowStep;
      int firstColumn;
      int targetFirstColumn;
      int endColumn;
      int columnStep;
      // View indices are the ones the caller passes and the loops count through. Model indices
      // come from GetModelRowFromViewRow and GetModelColumnFromViewColumn, and the data, style,
      // span and axis models are addressed with them.
      int viewRow;
      int viewTargetRow;
      int viewColumn;
      int viewTargetColumn;
      int modelRow;
      int modelTargetRow;
      int modelColumn;
      int modelTargetColumn;
      CellRange cellRange;
      FarPoint.Win.Spread.CellType.IEditor editor;
      object value;
      // A single StyleInfo instance is reused as the buffer for every GetCompositeInfo and
      // GetDirectInfo call below, so each read writes into the same object that the previous step
      // used.
      StyleInfo info = new StyleInfo();
      // -1 is accepted for any index and means an entire row or column. An index below -1, or at
      // or beyond the data model's count, makes the whole method do nothing and throw nothing. The
      // counts are not checked here; they are clamped below.
      if (-1 <= fromRow && fromRow < this.dataModel.RowCount && (-1 <= fromColumn && fromColumn < this.dataModel.ColumnCount) && (-1 <= toRow && toRow < this.dataModel.RowCount && -1 <= toColumn) && toColumn < this.dataModel.ColumnCount)
      {
        // Moving a range onto itself is a no-op, and this holds for whole rows and whole columns
        // too.
        if (fromRow == toRow && fromColumn == toColumn)
          return;
        // Both source indices at -1 would select the whole sheet, and that case is rejected.
        if (fromRow == -1 && fromColumn == -1)
          throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetMovingAttemptDetected"));
        // An entire column can only land on an entire column, so toRow must also be -1. The next
        // check applies the same rule to entire rows and toColumn.
        if (fromRow == -1 && toRow != -1)
          throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.EntireColumnOverPartialColumnMovingAttemptDetected"));
        if (fromColumn == -1 && toColumn != -1)
          throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.EntireRowOverPartialRowMovingAttemptDetected"));
        // Shrinks rowCount so that neither the source nor the target runs off the end. Example:
        // RowCount 10, fromRow 8, toRow 3, rowCount 4 gives 8 + 4 > 10, so rowCount becomes
        // Math.Min(10 - 8, 10 - 3) = 2. The check is skipped when fromRow is -1, because whole
        // columns take every row.
        if (fromRow != -1 && (fromRow + rowCount > this.dataModel.RowCount || toRow + rowCount > this.dataModel.RowCount))
          rowCount = Math.Min(this.dataModel.RowCount - fromRow, this.dataModel.RowCount - toRow);
        // The same clamp applies to columns. Example: ColumnCount 6, fromColumn 1, toColumn 4,
        // columnCount 3 gives 4 + 3 > 6, so columnCount becomes Math.Min(5, 2) = 2.
        if (fromColumn != -1 && (fromColumn + columnCount > this.dataModel.ColumnCount || toColumn + columnCount > this.dataModel.ColumnCount))
          columnCount = Math.Min(this.dataModel.ColumnCount - fromColumn, this.dataModel.ColumnCount - toColumn);
        // These options go to every Worksheet, ColumnHeader, ColumnFooter and RowHeader Move call
        // below. One fixed set is used when round is true and another when it is false, and a
        // third set replaces the second for a GroupDataModel.
        GrapeCity.Spreadsheet.ManipulationOptions manipulationOptions = round ? (GrapeCity.Spreadsheet.ManipulationOptions) 3 : (GrapeCity.Spreadsheet.ManipulationOptions) 2047/*0x07FF*/;
        if (!round && this.dataModel is GroupDataModel)
          manipulationOptions = (GrapeCity.Spreadsheet.ManipulationOptions) 240/*0xF0*/;
        // When sizesFiltering is false, the Int32.MinValue flag is OR-ed into whichever set was
        // chosen above.
        if (!sizesFiltering)
          manipulationOptions |= unchecked((GrapeCity.Spreadsheet.ManipulationOptions) Int32.MinValue);
        // Whole-column branch: every model is moved along the column axis, with -1 in the row
        // arguments and the row count.
        if (fromRow == -1)
        {
          // Range groups move here, before any ValidateMoveRange check, and a
          // WorkSheetRangeGroupModel is skipped. The last argument is false for columns, while the
          // row branch passes true.
          if (!(RangeGroupModel is WorkSheetRangeGroupModel))
          {
            RangeGroupModel.Move(fromColumn, toColumn, columnCount, false);
          }
          // The bulk pass is used only when ColumnIndexes is empty. Otherwise the loop further
          // down maps view columns to model columns one by one.
          if (this.ColumnIndexes.Count == 0)
          {
            // A true result from ValidateMoveRange ends the method before any cell, header or
            // style model is touched.
            if (this.ValidateMoveRange(-1, fromColumn, -1, toColumn, -1, columnCount, true))
              return;
            if (isWsv)
            {
              // With worksheet binding, the sheet is moved first, then the column header, then the
              // column footer, all with the same range and options. Each step runs only if the
              // previous one succeeded, so actionResult ends up holding the first failure or the
              // last success.
              GrapeCity.Spreadsheet.ActionResult<object> actionResult = ((GrapeCity.Spreadsheet.Worksheet) Worksheet).Move(-1, fromColumn, -1, toColumn, -1, columnCount, manipulationOptions, (GrapeCity.Spreadsheet.Worksheet) null);

              if (actionResult.Success)
              {
                actionResult = Worksheet.ColumnHeader.Move(-1, fromColumn, -1, toColumn, -1, columnCount, manipulationOptions,
                  (GrapeCity.Spreadsheet.Worksheet) null);
                if (actionResult.Success)
                  actionResult = Worksheet.ColumnFooter.Move(-1, fromColumn, -1, toColumn, -1, columnCount, manipulationOptions,
                    (GrapeCity.Spreadsheet.Worksheet) null);
              }

              // A failed step is raised as an exception of the type the result reports. Its
              // message is the result's Details, or a resource message when Details is null.
              if (!actionResult.Success)
              {
                string text = actionResult.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.MoveAction");
                ActionExceptions.ThrowException(text, actionResult.GetExceptionType());
              }
            }
            // Without worksheet binding, notes are shifted here by hand. The list from
            // GetNotesEnteringRange is kept so that, if the data model's Move throws below, the
            // shift can be reversed and those notes added back.
            List<CellNote> cellNoteList = null;
            if (!isWsv)
            {
              cellNoteList = this.GetNotesEnteringRange(-1, fromColumn, -1, toColumn, -1, columnCount);
              this.NotesContainer.ShiftNotesInRange(-1, fromColumn, -1, toColumn, -1, columnCount);
            }
            // When header data is moved in bulk, its flag stops the per-column pass and the
            // hand-copy pass from moving it a second time.
            if (this.columnHeaderDataModel is IRangeSupport)
            {
              ((IRangeSupport) this.columnHeaderDataModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
              columnHeaderDataMoved = true;
            }
            if (this.dataModel is IRangeSupport)
            {
              try
              {
                // With worksheet binding, the cell data model is not moved here. The method relies
                // on the Worksheet.Move call above and only sets the flag.
                if (!isWsv)
                  ((IRangeSupport) this.dataModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                dataMoved = true;
              }
              catch
              {
                // Only the notes are rolled back. The shift is run again from target back to
                // source, the saved notes are re-added, and then the original exception is
                // rethrown.
                if (!isWsv)
                {
                  this.NotesContainer.ShiftNotesInRange(-1, toColumn, -1, fromColumn, -1, columnCount);
                  foreach (CellNote cellNote in cellNoteList)
                    this.NotesContainer.AddNote(cellNote);
                }
                throw;
              }
            }
            // Footer data is moved after the cell data, so it is still in place if the data move
            // throws.
            if (this.ColumnFooterDataModel2 is IRangeSupport)
            {
              ((IRangeSupport) this.ColumnFooterDataModel2).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
              columnFooterDataMoved = true;
            }
            // Presentation parts move only when round is false. With round true their flags stay
            // false, and the combined checks accept that because they test round first.
            if (!round)
            {
              if (this.columnHeaderStyleModel is IRangeSupport)
              {
                ((IRangeSupport) this.columnHeaderStyleModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                columnHeaderStyleMoved = true;
              }
              // The filter bar is moved only without worksheet binding, but its flag is set in
              // both cases, so no later pass touches it.
              if (!isWsv)
              {
                this.FilterBar.MoveRange(fromColumn, toColumn, columnCount, -1);
              }
              filterBarMoved = true;
              if (this.columnFooterStyleModel is IRangeSupport)
              {
                ((IRangeSupport) this.columnFooterStyleModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                columnFooterStyleMoved = true;
              }
              if (this.columnHeaderSpanModel is IRangeSupport)
              {
                ((IRangeSupport) this.columnHeaderSpanModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                columnHeaderSpanMoved = true;
              }
              if (this.columnFooterSpanModel is IRangeSupport)
              {
                ((IRangeSupport) this.columnFooterSpanModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                columnFooterSpanMoved = true;
              }
              // A WorksheetAxisModel is not moved. Instead, both the source and the target column
              // ranges are reported as LayoutItemsUpdated. Any other IMovable axis model moves the
              // columns itself.
              if (this.columnAxisModel is IMovable)
              {
                if (this.columnAxisModel is WorksheetAxisModel)
                {
                  ((WorksheetAxisModel) this.columnAxisModel).NotifyChanged(fromColumn, columnCount, SheetAxisModelEventType.LayoutItemsUpdated);
                  ((WorksheetAxisModel) this.columnAxisModel).NotifyChanged(toColumn, columnCount, SheetAxisModelEventType.LayoutItemsUpdated);
                }
                else
                {
                  ((IMovable) this.columnAxisModel).Move(fromColumn, toColumn, columnCount);
                }
                columnAxisMoved = true;
              }
            }
            if (!round)
            {
              if (this.styleModel is IRangeSupport)
              {
                if (!isWsv)
                {
                  // Line buffers are shifted before the style model moves. A WorksheetStyleModel
                  // is not moved here but is still flagged as moved.
                  this.ShiftLineBuffers(-1, fromColumn, -1, toColumn, -1, columnCount, -1);
                }
                if (!(this.styleModel is WorksheetStyleModel))
                {
                  ((IRangeSupport) this.styleModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                }
                styleMoved = true;
              }
              if (this.spanModel is IRangeSupport)
              {
                ((IRangeSupport) this.spanModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                spanMoved = true;
              }
              // With worksheet binding, sparklines are not touched here, yet they are marked as
              // moved so that no later pass handles them.
              if (isWsv)
              {
                sparklinesMoved = true;
              }
              else
              {
                if (this.sparklineContainer is IRangeSupport)
                {
                  ((IRangeSupport) this.sparklineContainer).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
                  sparklinesMoved = true;
                }
              }
            }
            // Returns when data, header data and footer data all moved in bulk and, unless round
            // is true, every presentation part did too. Otherwise the per-column pass below
            // handles only what is still unflagged.
            if (columnHeaderDataMoved & dataMoved & columnFooterDataMoved && (round || columnHeaderStyleMoved & columnHeaderSpanMoved & columnFooterSpanMoved & columnAxisMoved & styleMoved & spanMoved & sparklinesMoved))
              return;
          }
          // When moving right, columns are walked from the last one backward, so no source is
          // overwritten before it is read. Example: fromColumn 2, toColumn 4, columnCount 3 gives
          // the pairs 4→6, 3→5, 2→4, and the loop stops at endColumn 1.
          if (fromColumn < toColumn)
          {
            firstColumn = fromColumn + columnCount - 1;
            targetFirstColumn = toColumn + columnCount - 1;
            endColumn = fromColumn - 1;
            columnStep = -1;
          }
          else
          {
            // When moving left, columns are walked forward. Example: fromColumn 5, toColumn 2,
            // columnCount 3 gives the pairs 5→2, 6→3, 7→4, and the loop stops at endColumn 8.
            firstColumn = fromColumn;
            targetFirstColumn = toColumn;
            endColumn = fromColumn + columnCount;
            columnStep = 1;
          }
          viewColumn = firstColumn;
          viewTargetColumn = targetFirstColumn;
          // Per-column pass: each source column is moved onto its target one at a time, only for
          // parts whose flag is still false.
          while (viewColumn != endColumn)
          {
            // Source and target are mapped separately, so the model columns moved in one call need
            // not be consecutive even though the view columns are.
            modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
            modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);

            // A true result stops the method at this column, and columns handled in earlier
            // iterations stay moved.
            if (this.ValidateMoveRange(-1, modelColumn, -1, modelTargetColumn, -1, 1, true))
              return;

            // With worksheet binding, the sheet, column header and column footer are moved for
            // this single column. The order and the failure handling are the same as in the bulk
            // path.
            if (isWsv)
            {
              GrapeCity.Spreadsheet.ActionResult<object> actionResult = ((GrapeCity.Spreadsheet.Worksheet) Worksheet).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1, manipulationOptions, (GrapeCity.Spreadsheet.Worksheet) null);
              if (actionResult.Success)
              {
                actionResult = Worksheet.ColumnHeader.Move(-1, modelColumn, -1, modelTargetColumn, -1, 1,
                  manipulationOptions,
                  (GrapeCity.Spreadsheet.Worksheet) null);
                if (actionResult.Success)
                  actionResult = Worksheet.ColumnFooter.Move(-1, modelColumn, -1, modelTargetColumn, -1, 1,
                    manipulationOptions,
                    (GrapeCity.Spreadsheet.Worksheet) null);
              }

              if (!actionResult.Success)
              {
                string text = actionResult.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.MoveAction");
                ActionExceptions.ThrowException(text, actionResult.GetExceptionType());
              }
            }
            // Each of these single-column moves applies only to a model the bulk pass did not
            // already move, for instance when ColumnIndexes had entries and the bulk pass was
            // skipped.
            if (this.columnHeaderDataModel is IRangeSupport && !columnHeaderDataMoved)
              ((IRangeSupport) this.columnHeaderDataModel).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
            if (this.ColumnFooterDataModel2 is IRangeSupport && !columnFooterDataMoved)
              ((IRangeSupport) this.ColumnFooterDataModel2).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
            // Notes are shifted for this one column. If the data model's Move throws, they are
            // restored the same way as in the bulk pass before the exception is rethrown.
            if (!isWsv && this.dataModel is IRangeSupport && !dataMoved)
            {
              List<CellNote> cellNoteList = this.GetNotesEnteringRange(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              this.NotesContainer.ShiftNotesInRange(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              try
              {
                ((IRangeSupport) this.dataModel).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              }
              catch
              {
                this.NotesContainer.ShiftNotesInRange(-1, modelTargetColumn, -1, modelColumn, -1, 1);
                foreach (CellNote cellNote in cellNoteList)
                  this.NotesContainer.AddNote(cellNote);
                throw;
              }
            }
            if (!round)
            {
              if (this.columnHeaderStyleModel is IRangeSupport && !columnHeaderStyleMoved)
                ((IRangeSupport) this.columnHeaderStyleModel).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              if (!isWsv && !filterBarMoved)
                this.FilterBar.MoveRange(modelColumn, modelTargetColumn, 1, -1);
              if (this.columnFooterStyleModel is IRangeSupport && !columnFooterStyleMoved)
                ((IRangeSupport) this.columnFooterStyleModel).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              if (this.columnHeaderSpanModel is IRangeSupport && !columnHeaderSpanMoved)
                ((IRangeSupport) this.columnHeaderSpanModel).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              if (this.columnFooterSpanModel is IRangeSupport && !columnFooterSpanMoved)
                ((IRangeSupport) this.columnFooterSpanModel).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              // A WorksheetAxisModel is never moved column by column, and this pass sends it no
              // notification either.
              if (this.columnAxisModel is IMovable && !columnAxisMoved && !(this.columnAxisModel is WorksheetAxisModel))
              {
                ((IMovable) this.columnAxisModel).Move(modelColumn, modelTargetColumn, 1);
              }
              if (this.styleModel is IRangeSupport && !styleMoved)
              {
                // Line buffers are addressed with view columns, while the style model is addressed
                // with model columns.
                if (!isWsv)
                  this.ShiftLineBuffers(-1, viewColumn, -1, viewTargetColumn, -1, 1, -1);
                if (!(this.styleModel is WorksheetStyleModel))
                  ((IRangeSupport) this.styleModel).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              }
              if (this.spanModel is IRangeSupport && !spanMoved)
                ((IRangeSupport) this.spanModel).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
              if (!isWsv && this.sparklineContainer is IRangeSupport && !sparklinesMoved)
                ((IRangeSupport) this.sparklineContainer).Move(-1, modelColumn, -1, modelTargetColumn, -1, 1);
            }
            // Both indices advance together, so the target minus the source always equals toColumn
            // minus fromColumn.
            viewColumn += columnStep;
            viewTargetColumn += columnStep;
          }
          // After the per-column pass, every model with IRangeSupport or IMovable has been moved,
          // so the flags are rebuilt from the interfaces alone. Only models lacking those
          // interfaces still need the hand-copy passes below.
          columnHeaderDataMoved = this.columnHeaderDataModel is IRangeSupport;
          columnFooterDataMoved = this.ColumnFooterDataModel2 is IRangeSupport;
          dataMoved = this.dataModel is IRangeSupport;
          if (!round)
          {
            columnHeaderStyleMoved = this.columnHeaderStyleModel is IRangeSupport;
            filterBarMoved = true;
            columnFooterStyleMoved = this.columnFooterStyleModel is IRangeSupport;
            columnHeaderSpanMoved = this.columnHeaderSpanModel is IRangeSupport;
            columnFooterSpanMoved = this.columnFooterSpanModel is IRangeSupport;
            columnAxisMoved = this.columnAxisModel is IMovable;
            spanMoved = this.spanModel is IRangeSupport;
            sparklinesMoved = this.sparklineContainer is IRangeSupport;
            styleMoved = this.styleModel is IRangeSupport;
          }
          // Returns when no part is left for the hand-copy passes.
          if (columnHeaderDataMoved & dataMoved & columnFooterDataMoved && (round || columnHeaderStyleMoved & columnHeaderSpanMoved & columnFooterSpanMoved & columnAxisMoved & styleMoved & spanMoved & sparklinesMoved))
            return;
          // Hand-copy of header data, used when the header data model lacks IRangeSupport. Columns
          // are walked in the same direction as before, so sources are read before they are
          // overwritten.
          if (!columnHeaderDataMoved)
          {
            viewColumn = firstColumn;
            viewTargetColumn = targetFirstColumn;
            while (viewColumn != endColumn)
            {
              modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
              modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
              // Row -1 addresses the whole column. The column-level expression is copied to the
              // target first, and then the source is cleared with null.
              if (this.columnHeaderDataModel is IExpressionSupport)
              {
                ((IExpressionSupport) this.columnHeaderDataModel).SetExpression(-1, modelTargetColumn,
                  ((IExpressionSupport) this.columnHeaderDataModel).GetExpression(-1, modelColumn));
                ((IExpressionSupport) this.columnHeaderDataModel).SetExpression(-1, modelColumn, null);
              }
              // For each header row, the note, tag, expression and value are copied to the target
              // and cleared at the source, in that order.
              for (int row = 0; row < this.columnHeaderDataModel.RowCount; ++row)
              {
                this.columnHeaderDataModel.SetNote(row, modelTargetColumn, this.columnHeaderDataModel.GetNote(row, modelColumn));
                this.columnHeaderDataModel.SetNote(row, modelColumn, null);
                this.columnHeaderDataModel.SetTag(row, modelTargetColumn, this.columnHeaderDataModel.GetTag(row, modelColumn));
                this.columnHeaderDataModel.SetTag(row, modelColumn, null);
                if (this.columnHeaderDataModel is IExpressionSupport)
                {
                  ((IExpressionSupport) this.columnHeaderDataModel).SetExpression(row, modelTargetColumn,
                    ((IExpressionSupport) this.columnHeaderDataModel).GetExpression(row, modelColumn));
                  ((IExpressionSupport) this.columnHeaderDataModel).SetExpression(row, modelColumn, null);
                }
                // The value moves only if the target cell's editor accepts it. The header style
                // model and then the footer style model both write into the same info, so the
                // check uses whatever editor info holds after both calls.
                value = this.columnHeaderDataModel.GetValue(row, modelColumn);
                // The third argument is the alternating-row index, the header row modulo
                // AltRowCount. For example, row 3 with AltRowCount 2 gives 1.
                this.columnHeaderStyleModel.GetCompositeInfo(row, modelTargetColumn, row % this.columnHeaderStyleModel.AltRowCount, info);
                this.columnFooterStyleModel.GetCompositeInfo(row, modelTargetColumn, row % this.columnFooterStyleModel.AltRowCount, info);
                // With no editor, or with one whose IsValid accepts the value, the value moves.
                // Otherwise the source keeps its value, although its note, tag and expression have
                // already moved.
                if (((editor = info.Editor) == null || editor.IsValid(value)))
                {
                  // Any exception from SetValue is discarded. If the first call throws, the source
                  // is not cleared.
                  try
                  {
                    this.columnHeaderDataModel.SetValue(row, modelTargetColumn, value);
                    this.columnHeaderDataModel.SetValue(row, modelColumn, null);
                  }
                  catch
                  {
                  }
                }
              }
              viewColumn += columnStep;
              viewTargetColumn += columnStep;
            }
          }
          // Hand-copy of footer data, done the same way as for the header, but the editor is taken
          // from the footer style model alone.
          if (!columnFooterDataMoved)
          {
            viewColumn = firstColumn;
            viewTargetColumn = targetFirstColumn;
            while (viewColumn != endColumn)
            {
              modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
              modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
              if (this.ColumnFooterDataModel2 is IExpressionSupport)
              {
                ((IExpressionSupport) this.ColumnFooterDataModel2).SetExpression(-1, modelTargetColumn,
                  ((IExpressionSupport) this.ColumnFooterDataModel2).GetExpression(-1, modelColumn));
                ((IExpressionSupport) this.ColumnFooterDataModel2).SetExpression(-1, modelColumn, null);
              }
              for (int row = 0; row < this.ColumnFooterDataModel2.RowCount; ++row)
              {
                this.ColumnFooterDataModel2.SetNote(row, modelTargetColumn, this.ColumnFooterDataModel2.GetNote(row, modelColumn));
                this.ColumnFooterDataModel2.SetNote(row, modelColumn, null);
                this.ColumnFooterDataModel2.SetTag(row, modelTargetColumn, this.ColumnFooterDataModel2.GetTag(row, modelColumn));
                this.ColumnFooterDataModel2.SetTag(row, modelColumn, null);
                if (this.ColumnFooterDataModel2 is IExpressionSupport)
                {
                  ((IExpressionSupport) this.ColumnFooterDataModel2).SetExpression(row, modelTargetColumn,
                    ((IExpressionSupport) this.ColumnFooterDataModel2).GetExpression(row, modelColumn));
                  ((IExpressionSupport) this.ColumnFooterDataModel2).SetExpression(row, modelColumn, null);
                }
                value = this.ColumnFooterDataModel2.GetValue(row, modelColumn);
                this.columnFooterStyleModel.GetCompositeInfo(row, modelTargetColumn, row % this.columnFooterStyleModel.AltRowCount, info);
                if (((editor = info.Editor) == null || editor.IsValid(value)))
                {
                  try
                  {
                    this.ColumnFooterDataModel2.SetValue(row, modelTargetColumn, value);
                    this.ColumnFooterDataModel2.SetValue(row, modelColumn, null);
                  }
                  catch
                  {
                  }
                }
              }
              viewColumn += columnStep;
              viewTargetColumn += columnStep;
            }
          }
          // For a GroupDataModel, grouping is suspended while cells are rewritten. The earlier
          // SuspendGrouping and groupsDirty values are saved so that the finally block can put
          // them back.
          GroupDataModel model = this.dataModel as GroupDataModel;
          bool wasDirty = false;
          bool wasSuspended = false;
          if (model != null)
          {
            wasDirty = model.groupsDirty;
            wasSuspended = model.SuspendGrouping;
            model.SuspendGrouping = true;
          }
          try
          {
            // Hand-copy of cell data, used when the data model lacks IRangeSupport.
            if (!dataMoved)
            {
              viewColumn = firstColumn;
              viewTargetColumn = targetFirstColumn;
              while (viewColumn != endColumn)
              {
                modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                if (this.dataModel is IExpressionSupport)
                {
                  ((IExpressionSupport) this.dataModel).SetExpression(-1, modelTargetColumn,
                    ((IExpressionSupport) this.dataModel).GetExpression(-1, modelColumn));
                  ((IExpressionSupport) this.dataModel).SetExpression(-1, modelColumn, null);
                }
                // Walks every row of the data model for this column, whatever view row shows it.
                for (int row = 0; row < this.dataModel.RowCount; ++row)
                {
                  bool movedInFooter = false;
                  if (this.dataModel is GroupDataModel)
                  {
                    // A non-null entry marks this row as a group footer row. Its cell is moved
                    // inside the footer's own data model, with the entry's depth used as the row,
                    // and the ordinary copy below is skipped.
                    GroupFooterEntry footerEntry = ((GroupDataModel) this.dataModel).GetGroupFooterRow(row);
                    if (footerEntry != null)
                    {
                      int rowInSheet = footerEntry.depth;
                      ISheetDataModel footerModel = footerEntry.footer.DataModel;
                      if (footerModel is IRangeSupport)
                      {
                        ((IRangeSupport) footerModel).Move(rowInSheet, modelColumn, rowInSheet, modelTargetColumn, 1, 1);
                        movedInFooter = true;
                      }
                    }
                  }
                  // Ordinary rows copy the note, tag, expression and value, and clear each one at
                  // the source.
                  if (!movedInFooter)
                  {
                    this.dataModel.SetNote(row, modelTargetColumn, this.dataModel.GetNote(row, modelColumn));
                    this.dataModel.SetNote(row, modelColumn, null);
                    this.dataModel.SetTag(row, modelTargetColumn, this.dataModel.GetTag(row, modelColumn));
                    this.dataModel.SetTag(row, modelColumn, null);
                    if (this.dataModel is IExpressionSupport)
                    {
                      ((IExpressionSupport) this.dataModel).SetExpression(row, modelTargetColumn,
                        ((IExpressionSupport) this.dataModel).GetExpression(row, modelColumn));
                      ((IExpressionSupport) this.dataModel).SetExpression(row, modelColumn, null);
                    }
                    value = this.dataModel.GetValue(row, modelColumn);
                    // The alternating-row index is taken from the view row that displays this
                    // model row, modulo AltRowCount.
                    this.styleModel.GetCompositeInfo(row, modelTargetColumn, this.GetViewRowFromModelRow(row) % this.styleModel.AltRowCount, info);
                    if (((editor = info.Editor) == null || editor.IsValid(value)))
                    {
                      try
                      {
                        this.dataModel.SetValue(row, modelTargetColumn, value);
                        this.dataModel.SetValue(row, modelColumn, null);
                      }
                      catch
                      {
                      }
                    }
                  }
                }
                viewColumn += columnStep;
                viewTargetColumn += columnStep;
              }
            }
            // The remaining hand-copy passes, plus the conditional-format move, run only when
            // round is false and still inside the try, so grouping stays suspended.
            if (!round)
            {
              // Header style hand-copy: the direct style at row -1 (the column itself) and then at
              // each header row is copied to the target column and cleared at the source with
              // null.
              if (!columnHeaderStyleMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  this.columnHeaderStyleModel.GetDirectInfo(-1, modelColumn, info);
                  this.columnHeaderStyleModel.SetDirectInfo(-1, modelTargetColumn, info);
                  this.columnHeaderStyleModel.SetDirectInfo(-1, modelColumn, null);
                  for (int row = 0; row < this.columnHeaderDataModel.RowCount; ++row)
                  {
                    this.columnHeaderStyleModel.GetDirectInfo(row, modelColumn, info);
                    this.columnHeaderStyleModel.SetDirectInfo(row, modelTargetColumn, info);
                    this.columnHeaderStyleModel.SetDirectInfo(row, modelColumn, null);
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
              }
              // Copies the direct style of row 0 of the filter bar's inner style model from the
              // source column to the target column and clears the source.
              if (!filterBarMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  this.FilterBarInnerStyleModel.GetDirectInfo(0, modelColumn, info);
                  this.FilterBarInnerStyleModel.SetDirectInfo(0, modelTargetColumn, info);
                  this.FilterBarInnerStyleModel.SetDirectInfo(0, modelColumn, null);
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
              }
              if (!columnFooterStyleMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  this.columnFooterStyleModel.GetDirectInfo(-1, modelColumn, info);
                  this.columnFooterStyleModel.SetDirectInfo(-1, modelTargetColumn, info);
                  this.columnFooterStyleModel.SetDirectInfo(-1, modelColumn, null);
                  for (int row = 0; row < this.ColumnFooterDataModel2.RowCount; ++row)
                  {
                    this.columnFooterStyleModel.GetDirectInfo(row, modelColumn, info);
                    this.columnFooterStyleModel.SetDirectInfo(row, modelTargetColumn, info);
                    this.columnFooterStyleModel.SetDirectInfo(row, modelColumn, null);
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
              }
              // Axis hand-copy: merge policy, page break, resizable, size, sort indicator, tag and
              // visibility move to the target column, and each property is reset at the source
              // through ResetProperty.
              if (!columnAxisMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  this.columnAxisModel.SetMergePolicy(modelTargetColumn, this.columnAxisModel.GetMergePolicy(modelColumn));
                  this.columnAxisModel.ResetProperty(modelColumn, SheetAxisProperty.MergePolicy);
                  this.columnAxisModel.SetPageBreak(modelTargetColumn, this.columnAxisModel.GetPageBreak(modelColumn));
                  this.columnAxisModel.ResetProperty(modelColumn, SheetAxisProperty.PageBreak);
                  this.columnAxisModel.SetResizable(modelTargetColumn, this.columnAxisModel.GetResizable(modelColumn));
                  this.columnAxisModel.ResetProperty(modelColumn, SheetAxisProperty.Resizable);
                  this.columnAxisModel.SetSize(modelTargetColumn, this.columnAxisModel.GetSize(modelColumn));
                  this.columnAxisModel.ResetProperty(modelColumn, SheetAxisProperty.Size);
                  this.columnAxisModel.SetSortIndicator(modelTargetColumn, this.columnAxisModel.GetSortIndicator(modelColumn));
                  this.columnAxisModel.ResetProperty(modelColumn, SheetAxisProperty.SortIndicator);
                  this.columnAxisModel.SetTag(modelTargetColumn, this.columnAxisModel.GetTag(modelColumn));
                  this.columnAxisModel.ResetProperty(modelColumn, SheetAxisProperty.Tag);
                  this.columnAxisModel.SetVisible(modelTargetColumn, this.columnAxisModel.GetVisible(modelColumn));
                  this.columnAxisModel.ResetProperty(modelColumn, SheetAxisProperty.Visible);
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
              }
              // Span hand-copy for the column header, going row by row within each column.
              if (!columnHeaderSpanMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  for (int row = 0; row < this.columnHeaderDataModel.RowCount; ++row)
                  {
                    // Find can return a span that merely covers this cell. The Row and Column test
                    // below keeps only a span whose anchor is this exact cell.
                    cellRange = this.columnHeaderSpanModel.Find(row, modelColumn);
                    // The target cell's span is removed first, even when the source has none.
                    this.columnHeaderSpanModel.Remove(row, modelTargetColumn);
                    if (cellRange != null && cellRange.Row == row && cellRange.Column == modelColumn)
                    {
                      // The span keeps its row count and column count at the new anchor, and the
                      // old anchor is removed afterwards.
                      this.columnHeaderSpanModel.Add(row, modelTargetColumn, cellRange.RowCount, cellRange.ColumnCount);
                      this.columnHeaderSpanModel.Remove(row, modelColumn);
                    }
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
              }
              if (!columnFooterSpanMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  for (int row = 0; row < this.ColumnFooterDataModel2.RowCount; ++row)
                  {
                    cellRange = this.columnFooterSpanModel.Find(row, modelColumn);
                    this.columnFooterSpanModel.Remove(row, modelTargetColumn);
                    if (cellRange != null && cellRange.Row == row && cellRange.Column == modelColumn)
                    {
                      this.columnFooterSpanModel.Add(row, modelTargetColumn, cellRange.RowCount, cellRange.ColumnCount);
                      this.columnFooterSpanModel.Remove(row, modelColumn);
                    }
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
              }
              // Cell style hand-copy: column level first, then every data row, clearing the source
              // each time.
              if (!styleMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  this.styleModel.GetDirectInfo(-1, modelColumn, info);
                  this.styleModel.SetDirectInfo(-1, modelTargetColumn, info);
                  this.styleModel.SetDirectInfo(-1, modelColumn, null);
                  for (int row = 0; row < this.dataModel.RowCount; ++row)
                  {
                    this.styleModel.GetDirectInfo(row, modelColumn, info);
                    this.styleModel.SetDirectInfo(row, modelTargetColumn, info);
                    this.styleModel.SetDirectInfo(row, modelColumn, null);
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
              }
              // Cell span hand-copy, with the same anchor rule as the header spans.
              if (!spanMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  for (int row = 0; row < this.dataModel.RowCount; ++row)
                  {
                    cellRange = this.spanModel.Find(row, modelColumn);
                    this.spanModel.Remove(row, modelTargetColumn);
                    if (cellRange != null && cellRange.Row == row && cellRange.Column == modelColumn)
                    {
                      this.spanModel.Add(row, modelTargetColumn, cellRange.RowCount, cellRange.ColumnCount);
                      this.spanModel.Remove(row, modelColumn);
                    }
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
              }
              // Sparkline hand-copy, done through the SparklineContainer property.
              if (!sparklinesMoved)
              {
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  for (int row = 0; row < this.dataModel.RowCount; ++row)
                  {
                    Sparkline sparkline = this.SparklineContainer.GetSparkline(row, modelColumn);
                    // A source sparkline is moved by clearing the target and then rewriting its
                    // own Data row and column, so the same object now points at the target cell. A
                    // sparkline whose Data column already equals the target is left alone, and an
                    // empty source just clears the target.
                    if (sparkline != null && sparkline.Data.Column != modelTargetColumn)
                    {
                      this.SparklineContainer.RemoveSparkline(row, modelTargetColumn);
                      sparkline.Data.Row = row;
                      sparkline.Data.Column = modelTargetColumn;
                    }
                    else if (sparkline == null)
                      this.SparklineContainer.RemoveSparkline(row, modelTargetColumn);
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
                sparklinesMoved = true;
              }

              // Conditional formats are moved once for the whole range, using the view indices
              // passed in rather than model columns. They are skipped when the data model
              // implements IGroupSupport. Only the whole-column branch has this step, and only
              // when no earlier return ended the method.
              if (this.conditionalFormattingModel is IRangeSupport && !(this.dataModel is IGroupSupport))
                ((IRangeSupport) this.conditionalFormattingModel).Move(-1, fromColumn, -1, toColumn, -1, columnCount);
            }
          }
          finally
          {
            // SuspendGrouping is restored even if a copy threw.
            if (model != null)
            {
              model.SuspendGrouping = wasSuspended;
              // If the moves marked the groups dirty, they are regrouped with the model's current
              // sort info and comparer. groupsDirty is then set back to its value from before the
              // move.
              if (model.groupsDirty)
                model.Group(model.SortInfo, model.GroupComparer);
              model.groupsDirty = wasDirty;
            }
          }
        }
        else if (fromColumn == -1)
        {
          // Whole-row branch: it mirrors the column branch along the row axis, with -1 in the
          // column arguments. It has no footer step, no filter bar step and no conditional-format
          // step.
          if (!(RangeGroupModel is WorkSheetRangeGroupModel))
          {
            // Range groups move with true as the last argument here, before any ValidateMoveRange
            // check, and a WorkSheetRangeGroupModel is skipped.
            RangeGroupModel.Move(fromRow, toRow, rowCount, true);
          }
          // The bulk pass is used only when RowIndexes is empty.
          if (this.RowIndexes.Count == 0)
          {
            if (this.ValidateMoveRange(fromRow, -1, toRow, -1, rowCount, -1, true))
              return;

            if (isWsv)
            {
              // With worksheet binding, the sheet is moved and then the row header. The row header
              // step runs only if the sheet step succeeded.
              GrapeCity.Spreadsheet.ActionResult<object> actionResult = ((GrapeCity.Spreadsheet.Worksheet) Worksheet).Move(fromRow, -1, toRow, -1, rowCount, -1, manipulationOptions, (GrapeCity.Spreadsheet.Worksheet) null);

              if (actionResult.Success)
                actionResult = Worksheet.RowHeader.Move(fromRow, -1, toRow, -1, rowCount, -1, manipulationOptions,
                  (GrapeCity.Spreadsheet.Worksheet)null);

              if (!actionResult.Success)
              {
                string text = actionResult.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.MoveAction");
                ActionExceptions.ThrowException(text, actionResult.GetExceptionType());
              }
            }

            // Without worksheet binding, notes are shifted by hand, with the same rollback on a
            // failed data move as in the column branch.
            List<CellNote> cellNoteList = null;
            if (!isWsv)
            {
              cellNoteList = this.GetNotesEnteringRange(fromRow, -1, toRow, -1, rowCount, -1);
              this.NotesContainer.ShiftNotesInRange(fromRow, -1, toRow, -1, rowCount, -1);
            }
            if (this.rowHeaderDataModel is IRangeSupport)
            {
              ((IRangeSupport) this.rowHeaderDataModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
              rowHeaderDataMoved = true;
            }
            if (this.dataModel is IRangeSupport)
            {
              try
              {
                if (!isWsv)
                  ((IRangeSupport) this.dataModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                dataMoved = true;
              }
              catch
              {
                if (!isWsv)
                {
                  this.NotesContainer.ShiftNotesInRange(toRow, -1, fromRow, -1, rowCount, -1);
                  foreach (CellNote cellNote in cellNoteList)
                    this.NotesContainer.AddNote(cellNote);
                }
                throw;
              }
            }
            // The row presentation parts are the row header style and span, the row axis, the cell
            // style together with its line buffers, spans and sparklines.
            if (!round)
            {
              if (this.rowHeaderStyleModel is IRangeSupport)
              {
                ((IRangeSupport) this.rowHeaderStyleModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                rowHeaderStyleMoved = true;
              }
              if (this.rowHeaderSpanModel is IRangeSupport)
              {
                ((IRangeSupport) this.rowHeaderSpanModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                rowHeaderSpanMoved = true;
              }
              // A WorksheetAxisModel is neither moved nor notified for rows, but its flag is still
              // set.
              if (this.rowAxisModel is IMovable)
              {
                if (!(this.rowAxisModel is WorksheetAxisModel))
                {
                  ((IMovable) this.rowAxisModel).Move(fromRow, toRow, rowCount);
                }
                rowAxisMoved = true;
              }
              if (this.styleModel is IRangeSupport)
              {
                if (!isWsv)
                  this.ShiftLineBuffers(fromRow, -1, toRow, -1, rowCount, -1, -1);
                if (!(this.styleModel is WorksheetStyleModel))
                  ((IRangeSupport) this.styleModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                styleMoved = true;
              }
              if (this.spanModel is IRangeSupport)
              {
                ((IRangeSupport) this.spanModel).Move(fromRow, -1, toRow, -1, rowCount, -1);
                spanMoved = true;
              }
              if (isWsv)
              {
                sparklinesMoved = true;
              }
              else
              {
                if (this.sparklineContainer is IRangeSupport)
                {
                  ((IRangeSupport) this.sparklineContainer).Move(fromRow, -1, toRow, -1, rowCount, -1);
                  sparklinesMoved = true;
                }
              }
            }
            // Returns when row header data and cell data moved in bulk and, unless round is true,
            // every row presentation part did too.
            if (rowHeaderDataMoved & dataMoved && (round || rowHeaderStyleMoved & rowHeaderSpanMoved & rowAxisMoved & styleMoved & spanMoved
                  & sparklinesMoved))
              return;
          }
          // When moving down, rows are walked from the last one upward. Example: fromRow 1, toRow
          // 3, rowCount 2 gives the pairs 2→4 then 1→3, and the loop stops at endRow 0.
          if (fromRow < toRow)
          {
            firstRow = fromRow + rowCount - 1;
            targetFirstRow = toRow + rowCount - 1;
            endRow = fromRow - 1;
            rowStep = -1;
          }
          else
          {
            // When moving up, rows are walked forward from fromRow. Example: fromRow 6, toRow 2,
            // rowCount 2 gives 6→2, 7→3, and the loop stops at endRow 8.
            firstRow = fromRow;
            targetFirstRow = toRow;
            endRow = fromRow + rowCount;
            rowStep = 1;
          }
          viewRow = firstRow;
          viewTargetRow = targetFirstRow;
          // Per-row pass for the parts the bulk pass did not move, mapping each view row to a
          // model row.
          while (viewRow != endRow)
          {
            modelRow = this.GetModelRowFromViewRow(viewRow);
            modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);

            // A true result stops the method at this row, and rows handled earlier stay moved.
            if (this.ValidateMoveRange(modelRow, -1, modelTargetRow, -1, 1, -1, true))
              return;
            if (isWsv)
            {
              GrapeCity.Spreadsheet.ActionResult<object> actionResult = ((GrapeCity.Spreadsheet.Worksheet) Worksheet).Move(modelRow, -1, modelTargetRow, -1, 1, -1, manipulationOptions, (GrapeCity.Spreadsheet.Worksheet) null);

              if (actionResult.Success)
                actionResult = Worksheet.RowHeader.Move(modelRow, -1, modelTargetRow, -1, 1, -1, manipulationOptions,
                  (GrapeCity.Spreadsheet.Worksheet)null);

              if (!actionResult.Success)
              {
                string text = actionResult.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.MoveAction");
                ActionExceptions.ThrowException(text, actionResult.GetExceptionType());
              }
            }
            if (this.rowHeaderDataModel is IRangeSupport && !rowHeaderDataMoved)
              ((IRangeSupport) this.rowHeaderDataModel).Move(modelRow, -1, modelTargetRow, -1, 1, -1);
            // Cell data is moved one row at a time, with the same note shift and rollback as in
            // the bulk pass.
            if (!isWsv && this.dataModel is IRangeSupport && !dataMoved)
            {
              List<CellNote> cellNoteList = this.GetNotesEnteringRange(modelRow, -1, modelTargetRow, -1, 1, -1);
              this.NotesContainer.ShiftNotesInRange(modelRow, -1, modelTargetRow, -1, 1, -1);
              try
              {
                if (!isWsv)
                  ((IRangeSupport) this.dataModel).Move(modelRow, -1, modelTargetRow, -1, 1, -1);
              }
              catch
              {
                this.NotesContainer.ShiftNotesInRange(modelTargetRow, -1, modelRow, -1, 1, -1);
                foreach (CellNote cellNote in cellNoteList)
                  this.NotesContainer.AddNote(cellNote);
                throw;
              }
            }
            if (!round)
            {
              if (this.rowHeaderStyleModel is IRangeSupport && !rowHeaderStyleMoved)
                ((IRangeSupport) this.rowHeaderStyleModel).Move(modelRow, -1, modelTargetRow, -1, 1, -1);
              if (this.rowHeaderSpanModel is IRangeSupport && !rowHeaderSpanMoved)
                ((IRangeSupport) this.rowHeaderSpanModel).Move(modelRow, -1, modelTargetRow, -1, 1, -1);
              if (this.rowAxisModel is IMovable && !rowAxisMoved && !(this.rowAxisModel is WorksheetAxisModel))
              {
                ((IMovable) this.rowAxisModel).Move(modelRow, modelTargetRow, 1);
              }
              if (this.styleModel is IRangeSupport && !styleMoved)
              {
                // Line buffers are addressed with view rows, while the style model is addressed
                // with model rows.
                if (!isWsv)
                  this.ShiftLineBuffers(viewRow, -1, viewTargetRow, -1, 1, -1, -1);
                if (!(this.styleModel is WorksheetStyleModel))
                  ((IRangeSupport) this.styleModel).Move(modelRow, -1, modelTargetRow, -1, 1, -1);
              }
              if (this.spanModel is IRangeSupport && !spanMoved)
                ((IRangeSupport) this.spanModel).Move(modelRow, -1, modelTargetRow, -1, 1, -1);
              if (!isWsv && this.sparklineContainer is IRangeSupport && !sparklinesMoved)
                ((IRangeSupport) this.sparklineContainer).Move(modelRow, -1, modelTargetRow, -1, 1, -1);
            }
            viewRow += rowStep;
            viewTargetRow += rowStep;
          }
          // As in the column branch, the flags are rebuilt from the interfaces alone once the
          // per-row pass is done.
          rowHeaderDataMoved = this.rowHeaderDataModel is IRangeSupport;
          dataMoved = this.dataModel is IRangeSupport;
          if (!round)
          {
            rowHeaderStyleMoved = this.rowHeaderStyleModel is IRangeSupport;
            rowHeaderSpanMoved = this.rowHeaderSpanModel is IRangeSupport;
            rowAxisMoved = this.rowAxisModel is IMovable;
            spanMoved = this.spanModel is IRangeSupport;
            sparklinesMoved = this.sparklineContainer is IRangeSupport;
            styleMoved = this.styleModel is IRangeSupport;
          }
          if (rowHeaderDataMoved & dataMoved && (round || rowHeaderStyleMoved & rowHeaderSpanMoved & rowAxisMoved & styleMoved & spanMoved
                & sparklinesMoved))
            return;
          // Hand-copy of row header data, used when that model lacks IRangeSupport. Column -1
          // addresses the whole row's expression.
          if (!rowHeaderDataMoved)
          {
            viewRow = firstRow;
            viewTargetRow = targetFirstRow;
            while (viewRow != endRow)
            {
              modelRow = this.GetModelRowFromViewRow(viewRow);
              modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
              if (this.rowHeaderDataModel is IExpressionSupport)
              {
                ((IExpressionSupport) this.rowHeaderDataModel).SetExpression(modelTargetRow, -1,
                  ((IExpressionSupport) this.rowHeaderDataModel).GetExpression(modelRow, -1));
                ((IExpressionSupport) this.rowHeaderDataModel).SetExpression(modelRow, -1, null);
              }
              for (int column = 0; column < this.rowHeaderDataModel.ColumnCount; ++column)
              {
                this.rowHeaderDataModel.SetNote(modelTargetRow, column, this.rowHeaderDataModel.GetNote(modelRow, column));
                this.rowHeaderDataModel.SetNote(modelRow, column, null);
                this.rowHeaderDataModel.SetTag(modelTargetRow, column, this.rowHeaderDataModel.GetTag(modelRow, column));
                this.rowHeaderDataModel.SetTag(modelRow, column, null);
                if (this.rowHeaderDataModel is IExpressionSupport)
                {
                  ((IExpressionSupport) this.rowHeaderDataModel).SetExpression(modelTargetRow, column,
                    ((IExpressionSupport) this.rowHeaderDataModel).GetExpression(modelRow, column));
                  ((IExpressionSupport) this.rowHeaderDataModel).SetExpression(modelRow, column, null);
                }
                value = this.rowHeaderDataModel.GetValue(modelRow, column);
                // The alternating-row index is the target's view row, because toRow + viewRow -
                // fromRow equals viewTargetRow. Example: fromRow 2, toRow 5, viewRow 3 gives 6,
                // which is 0 with AltRowCount 2.
                this.rowHeaderStyleModel.GetCompositeInfo(modelTargetRow, column, (toRow + viewRow - fromRow) % this.rowHeaderStyleModel.AltRowCount, info);
                if (((editor = info.Editor) == null || editor.IsValid(value)))
                {
                  try
                  {
                    this.rowHeaderDataModel.SetValue(modelTargetRow, column, value);
                    this.rowHeaderDataModel.SetValue(modelRow, column, null);
                  }
                  catch
                  {
                  }
                }
              }
              viewRow += rowStep;
              viewTargetRow += rowStep;
            }
          }

          // Grouping is suspended and its state saved exactly as in the column branch.
          GroupDataModel model = this.dataModel as GroupDataModel;
          bool wasDirty = false;
          bool wasSuspended = false;
          if (model != null)
          {
            wasDirty = model.groupsDirty;
            wasSuspended = model.SuspendGrouping;
            model.SuspendGrouping = true;
          }
          try
          {
            // Hand-copy of cell data by row. Unlike the column branch, group footer rows get no
            // separate handling here.
            if (!dataMoved)
            {
              viewRow = firstRow;
              viewTargetRow = targetFirstRow;
              while (viewRow != endRow)
              {
                modelRow = this.GetModelRowFromViewRow(viewRow);
                modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                if (this.dataModel is IExpressionSupport)
                {
                  ((IExpressionSupport) this.dataModel).SetExpression(modelTargetRow, -1,
                    ((IExpressionSupport) this.dataModel).GetExpression(modelRow, -1));
                  ((IExpressionSupport) this.dataModel).SetExpression(modelRow, -1, null);
                }
                for (int column = 0; column < this.dataModel.ColumnCount; ++column)
                {
                  this.dataModel.SetNote(modelTargetRow, column, this.dataModel.GetNote(modelRow, column));
                  this.dataModel.SetNote(modelRow, column, null);
                  this.dataModel.SetTag(modelTargetRow, column, this.dataModel.GetTag(modelRow, column));
                  this.dataModel.SetTag(modelRow, column, null);
                  if (this.dataModel is IExpressionSupport)
                  {
                    ((IExpressionSupport) this.dataModel).SetExpression(modelTargetRow, column,
                      ((IExpressionSupport) this.dataModel).GetExpression(modelRow, column));
                    ((IExpressionSupport) this.dataModel).SetExpression(modelRow, column, null);
                  }
                  value = this.dataModel.GetValue(modelRow, column);
                  // Uses the same target view row formula for the alternating-row index as the row
                  // header copy.
                  this.styleModel.GetCompositeInfo(modelTargetRow, column, (toRow + viewRow - fromRow) % this.styleModel.AltRowCount, info);
                  if (((editor = info.Editor) == null || editor.IsValid(value)))
                  {
                    try
                    {
                      this.dataModel.SetValue(modelTargetRow, column, value);
                      this.dataModel.SetValue(modelRow, column, null);
                    }
                    catch
                    {
                    }
                  }
                }
                viewRow += rowStep;
                viewTargetRow += rowStep;
              }
            }
            if (!round)
            {
              // Row header style hand-copy: the row level at column -1 first, then each header
              // column, clearing the source.
              if (!rowHeaderStyleMoved)
              {
                viewRow = firstRow;
                viewTargetRow = targetFirstRow;
                while (viewRow != endRow)
                {
                  modelRow = this.GetModelRowFromViewRow(viewRow);
                  modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                  // Column -1 addresses the row itself, so the row-wide direct style moves before
                  // any single cell's style.
                  this.rowHeaderStyleModel.GetDirectInfo(modelRow, -1, info);
                  this.rowHeaderStyleModel.SetDirectInfo(modelTargetRow, -1, info);
                  this.rowHeaderStyleModel.SetDirectInfo(modelRow, -1, null);
                  for (int column = 0; column < this.rowHeaderDataModel.ColumnCount; ++column)
                  {
                    this.rowHeaderStyleModel.GetDirectInfo(modelRow, column, info);
                    this.rowHeaderStyleModel.SetDirectInfo(modelTargetRow, column, info);
                    this.rowHeaderStyleModel.SetDirectInfo(modelRow, column, null);
                  }
                  viewRow += rowStep;
                  viewTargetRow += rowStep;
                }
              }
              // Row axis hand-copy of merge policy, page break, resizable, size, sort indicator,
              // tag and visibility, with each one reset at the source.
              if (!rowAxisMoved)
              {
                viewRow = firstRow;
                viewTargetRow = targetFirstRow;
                while (viewRow != endRow)
                {
                  modelRow = this.GetModelRowFromViewRow(viewRow);
                  modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                  this.rowAxisModel.SetMergePolicy(modelTargetRow, this.rowAxisModel.GetMergePolicy(modelRow));
                  this.rowAxisModel.ResetProperty(modelRow, SheetAxisProperty.MergePolicy);
                  this.rowAxisModel.SetPageBreak(modelTargetRow, this.rowAxisModel.GetPageBreak(modelRow));
                  this.rowAxisModel.ResetProperty(modelRow, SheetAxisProperty.PageBreak);
                  this.rowAxisModel.SetResizable(modelTargetRow, this.rowAxisModel.GetResizable(modelRow));
                  this.rowAxisModel.ResetProperty(modelRow, SheetAxisProperty.Resizable);
                  this.rowAxisModel.SetSize(modelTargetRow, this.rowAxisModel.GetSize(modelRow));
                  this.rowAxisModel.ResetProperty(modelRow, SheetAxisProperty.Size);
                  this.rowAxisModel.SetSortIndicator(modelTargetRow, this.rowAxisModel.GetSortIndicator(modelRow));
                  this.rowAxisModel.ResetProperty(modelRow, SheetAxisProperty.SortIndicator);
                  this.rowAxisModel.SetTag(modelTargetRow, this.rowAxisModel.GetTag(modelRow));
                  this.rowAxisModel.ResetProperty(modelRow, SheetAxisProperty.Tag);
                  this.rowAxisModel.SetVisible(modelTargetRow, this.rowAxisModel.GetVisible(modelRow));
                  this.rowAxisModel.ResetProperty(modelRow, SheetAxisProperty.Visible);
                  viewRow += rowStep;
                  viewTargetRow += rowStep;
                }
              }
              // Row header span hand-copy. Only a span anchored at the source cell is re-added at
              // the target.
              if (!rowHeaderSpanMoved)
              {
                viewRow = firstRow;
                viewTargetRow = targetFirstRow;
                while (viewRow != endRow)
                {
                  modelRow = this.GetModelRowFromViewRow(viewRow);
                  modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                  for (int column = 0; column < this.rowHeaderDataModel.ColumnCount; ++column)
                  {
                    cellRange = this.rowHeaderSpanModel.Find(modelRow, column);
                    this.rowHeaderSpanModel.Remove(modelTargetRow, column);
                    if (cellRange != null && cellRange.Row == modelRow && cellRange.Column == column)
                    {
                      this.rowHeaderSpanModel.Add(modelTargetRow, column, cellRange.RowCount, cellRange.ColumnCount);
                      this.rowHeaderSpanModel.Remove(modelRow, column);
                    }
                  }
                  viewRow += rowStep;
                  viewTargetRow += rowStep;
                }
              }
              // Cell style hand-copy by row: the row level first, then every data column.
              if (!styleMoved)
              {
                viewRow = firstRow;
                viewTargetRow = targetFirstRow;
                while (viewRow != endRow)
                {
                  modelRow = this.GetModelRowFromViewRow(viewRow);
                  modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                  this.styleModel.GetDirectInfo(modelRow, -1, info);
                  this.styleModel.SetDirectInfo(modelTargetRow, -1, info);
                  this.styleModel.SetDirectInfo(modelRow, -1, null);
                  for (int column = 0; column < this.dataModel.ColumnCount; ++column)
                  {
                    this.styleModel.GetDirectInfo(modelRow, column, info);
                    this.styleModel.SetDirectInfo(modelTargetRow, column, info);
                    this.styleModel.SetDirectInfo(modelRow, column, null);
                  }
                  viewRow += rowStep;
                  viewTargetRow += rowStep;
                }
              }
              // Cell span hand-copy by row, with the same anchor test and the same removal of the
              // target span first.
              if (!spanMoved)
              {
                viewRow = firstRow;
                viewTargetRow = targetFirstRow;
                while (viewRow != endRow)
                {
                  modelRow = this.GetModelRowFromViewRow(viewRow);
                  modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                  for (int column = 0; column < this.dataModel.ColumnCount; ++column)
                  {
                    cellRange = this.spanModel.Find(modelRow, column);
                    this.spanModel.Remove(modelTargetRow, column);
                    if (cellRange != null && modelRow == cellRange.Row && column == cellRange.Column)
                    {
                      this.spanModel.Add(modelTargetRow, column, cellRange.RowCount, cellRange.ColumnCount);
                      this.spanModel.Remove(modelRow, column);
                    }
                  }
                  viewRow += rowStep;
                  viewTargetRow += rowStep;
                }
              }
              // Sparkline hand-copy by row, done through the SparklineContainer property.
              if (!sparklinesMoved)
              {
                viewRow = firstRow;
                viewTargetRow = targetFirstRow;
                while (viewRow != endRow)
                {
                  modelRow = this.GetModelRowFromViewRow(viewRow);
                  modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                  for (int column = 0; column < this.dataModel.ColumnCount; ++column)
                  {
                    Sparkline sparkline = this.SparklineContainer.GetSparkline(modelRow, column);
                    // A source sparkline whose Data row differs from the target row is re-pointed
                    // to the target after the target is cleared. An empty source only clears the
                    // target.
                    if (sparkline != null && modelTargetRow != sparkline.Data.Row)
                    {
                      this.SparklineContainer.RemoveSparkline(modelTargetRow, column);
                      sparkline.Data.Column = column;
                      sparkline.Data.Row = modelTargetRow;
                    }
                    else if (sparkline == null)
                      this.SparklineContainer.RemoveSparkline(modelTargetRow, column);
                  }
                  viewRow += rowStep;
                  viewTargetRow += rowStep;
                }
                sparklinesMoved = true;
              }
            }
          }
          finally
          {
            if (model != null)
            {
              model.SuspendGrouping = wasSuspended;
              if (model.groupsDirty)
                model.Group(model.SortInfo, model.GroupComparer);
              model.groupsDirty = wasDirty;
            }
          }
        }
        else
        {
          // Cell-block branch: the bulk pass runs only when neither RowIndexes nor ColumnIndexes
          // has entries. Only cell data, cell style, spans and sparklines move here, and headers,
          // footers, axes and range groups are not touched.
          if (this.RowIndexes.Count == 0 && this.ColumnIndexes.Count == 0)
          {
            if (this.ValidateMoveRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true))
              return;

            if (isWsv)
            {
              // With worksheet binding, only the sheet range is moved, with no header or footer
              // step.
              var actionResult = ((GrapeCity.Spreadsheet.Worksheet) Worksheet).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, manipulationOptions, (GrapeCity.Spreadsheet.Worksheet) null);

              if (!actionResult.Success)
              {
                string text = actionResult.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.MoveAction");
                ActionExceptions.ThrowException(text, actionResult.GetExceptionType());
              }
            }

            // Notes for the block are shifted by hand without worksheet binding. They are restored
            // if the data model's Move throws.
            List<CellNote> cellNoteList = null;
            if (!isWsv)
            {
              cellNoteList = this.GetNotesEnteringRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
              this.NotesContainer.ShiftNotesInRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            }
            if (this.dataModel is IRangeSupport)
            {
              try
              {
                if(!isWsv)
                ((IRangeSupport) this.dataModel).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                dataMoved = true;
              }
              catch
              {
                if (!isWsv)
                {
                  this.NotesContainer.ShiftNotesInRange(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount);
                  foreach (CellNote cellNote in cellNoteList)
                    this.NotesContainer.AddNote(cellNote);
                }
                throw;
              }
            }
            if (!round)
            {
              if (this.styleModel is IRangeSupport)
              {
                if (!isWsv)
                  this.ShiftLineBuffers(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, -1);
                if (!(this.styleModel is WorksheetStyleModel))
                  ((IRangeSupport) this.styleModel).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                styleMoved = true;
              }
              if (this.spanModel is IRangeSupport)
              {
                ((IRangeSupport) this.spanModel).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                spanMoved = true;
              }
              if (isWsv)
              {
                sparklinesMoved = true;
              }
              else
              {
                if (this.sparklineContainer is IRangeSupport)
                {
                  ((IRangeSupport) this.sparklineContainer).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                  sparklinesMoved = true;
                }
              }
            }
            // Returns when the cell data moved in bulk and, unless round is true, style, spans and
            // sparklines did too.
            if (dataMoved && (round || styleMoved & spanMoved & sparklinesMoved))
              return;
          }

          // Rows and columns choose their walk directions independently. Example: a 2×2 block
          // moved from (1,5) to (3,2) walks rows 2→4 then 1→3, and columns 5→2 then 6→3.
          if (fromRow < toRow)
          {
            firstRow = fromRow + rowCount - 1;
            targetFirstRow = toRow + rowCount - 1;
            endRow = fromRow - 1;
            rowStep = -1;
          }
          else
          {
            firstRow = fromRow;
            targetFirstRow = toRow;
            endRow = fromRow + rowCount;
            rowStep = 1;
          }
          if (fromColumn < toColumn)
          {
            firstColumn = fromColumn + columnCount - 1;
            targetFirstColumn = toColumn + columnCount - 1;
            endColumn = fromColumn - 1;
            columnStep = -1;
          }
          else
          {
            firstColumn = fromColumn;
            targetFirstColumn = toColumn;
            endColumn = fromColumn + columnCount;
            columnStep = 1;
          }

          // Per-cell pass: rows form the outer loop and columns the inner loop, and each cell is
          // moved singly for parts not yet flagged.
          viewRow = firstRow;
          viewTargetRow = targetFirstRow;
          while (viewRow != endRow)
          {
            modelRow = this.GetModelRowFromViewRow(viewRow);
            modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
            viewColumn = firstColumn;
            viewTargetColumn = targetFirstColumn;
            while (viewColumn != endColumn)
            {
              modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
              modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
              // A true result stops the method at this cell, and cells handled earlier stay moved.
              if (this.ValidateMoveRange(modelRow, modelColumn, modelTargetRow, modelTargetColumn, 1, 1, true))
                return;

              if (isWsv)
              {
                GrapeCity.Spreadsheet.ActionResult<object> actionResult = ((GrapeCity.Spreadsheet.Worksheet) Worksheet).Move(modelRow, modelColumn, modelTargetRow, modelTargetColumn, 1, 1, manipulationOptions, (GrapeCity.Spreadsheet.Worksheet) null);

                if (!actionResult.Success)
                {
                  string text = actionResult.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.MoveAction");
                  ActionExceptions.ThrowException(text, actionResult.GetExceptionType());
                }
              }

              // Notes are shifted for this single cell and restored if the data model's Move
              // throws.
              if (!isWsv && this.dataModel is IRangeSupport && !dataMoved)
              {
                List<CellNote> cellNoteList = this.GetNotesEnteringRange(modelRow, modelColumn, modelTargetRow, modelTargetColumn, 1, 1);
                this.NotesContainer.ShiftNotesInRange(modelRow, modelColumn, modelTargetRow, modelTargetColumn, 1, 1);
                try
                {
                  ((IRangeSupport) this.dataModel).Move(modelRow, modelColumn, modelTargetRow, modelTargetColumn, 1, 1);
                }
                catch
                {
                  this.NotesContainer.ShiftNotesInRange(modelTargetRow, modelTargetColumn, modelRow, modelColumn, 1, 1);
                  foreach (CellNote cellNote in cellNoteList)
                    this.NotesContainer.AddNote(cellNote);
                  throw;
                }
              }
              if (!round)
              {
                if (this.styleModel is IRangeSupport && !styleMoved)
                {
                  if (!isWsv)
                    this.ShiftLineBuffers(viewRow, viewColumn, viewTargetRow, viewTargetColumn, 1, 1, -1);
                  if (!(this.styleModel is WorksheetStyleModel))
                    ((IRangeSupport) this.styleModel).Move(modelRow, modelColumn, modelTargetRow, modelTargetColumn, 1, 1);
                }
                if (this.spanModel is IRangeSupport && !spanMoved)
                  ((IRangeSupport) this.spanModel).Move(modelRow, modelColumn, modelTargetRow, modelTargetColumn, 1, 1);
                if (!isWsv && this.sparklineContainer is IRangeSupport && !sparklinesMoved)
                  ((IRangeSupport) this.sparklineContainer).Move(modelRow, modelColumn, modelTargetRow, modelTargetColumn, 1, 1);
              }
              viewColumn += columnStep;
              viewTargetColumn += columnStep;
            }
            viewRow += rowStep;
            viewTargetRow += rowStep;
          }
          // The flags are rebuilt from the interfaces, as in the other branches.
          dataMoved = this.dataModel is IRangeSupport;
          if (!round)
          {
            spanMoved = this.spanModel is IRangeSupport;
            sparklinesMoved = this.sparklineContainer is IRangeSupport;
            styleMoved = this.styleModel is IRangeSupport;
          }
          if (dataMoved && (round || styleMoved & spanMoved & sparklinesMoved))
            return;
          GroupDataModel model = this.dataModel as GroupDataModel;
          bool wasDirty = false;
          bool wasSuspended = false;
          if (model != null)
          {
            wasDirty = model.groupsDirty;
            wasSuspended = model.SuspendGrouping;
            model.SuspendGrouping = true;
          }
          try
          {
            // Hand-copy of cell data. There is no row -1 or column -1 step here, because the block
            // contains no whole rows or columns.
            if (!dataMoved)
            {
              viewRow = firstRow;
              viewTargetRow = targetFirstRow;
              while (viewRow != endRow)
              {
                modelRow = this.GetModelRowFromViewRow(viewRow);
                modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  this.dataModel.SetNote(modelTargetRow, modelTargetColumn, this.dataModel.GetNote(modelRow, modelColumn));
                  this.dataModel.SetNote(modelRow, modelColumn, null);
                  this.dataModel.SetTag(modelTargetRow, modelTargetColumn, this.dataModel.GetTag(modelRow, modelColumn));
                  this.dataModel.SetTag(modelRow, modelColumn, null);
                  if (this.dataModel is IExpressionSupport)
                  {
                    ((IExpressionSupport) this.dataModel).SetExpression(modelTargetRow, modelTargetColumn,
                      ((IExpressionSupport) this.dataModel).GetExpression(modelRow, modelColumn));
                    ((IExpressionSupport) this.dataModel).SetExpression(modelRow, modelColumn, null);
                  }
                  value = this.dataModel.GetValue(modelRow, modelColumn);
                  // The alternating-row index is again the target's view row, so a row moved from
                  // view row 4 to view row 1 uses 1 modulo AltRowCount.
                  this.styleModel.GetCompositeInfo(modelTargetRow, modelTargetColumn, (toRow + viewRow - fromRow) % this.styleModel.AltRowCount, info);
                  if (((editor = info.Editor) == null || editor.IsValid(value)))
                  {
                    try
                    {
                      this.dataModel.SetValue(modelTargetRow, modelTargetColumn, value);
                      this.dataModel.SetValue(modelRow, modelColumn, null);
                    }
                    catch
                    {
                    }
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
                viewRow += rowStep;
                viewTargetRow += rowStep;
              }
            }
            // Direct cell styles are copied inside the try, so grouping is still suspended while
            // they change.
            if (!round && !styleMoved)
            {
              viewRow = firstRow;
              viewTargetRow = targetFirstRow;
              while (viewRow != endRow)
              {
                modelRow = this.GetModelRowFromViewRow(viewRow);
                modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  this.styleModel.GetDirectInfo(modelRow, modelColumn, info);
                  this.styleModel.SetDirectInfo(modelTargetRow, modelTargetColumn, info);
                  this.styleModel.SetDirectInfo(modelRow, modelColumn, null);
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
                viewRow += rowStep;
                viewTargetRow += rowStep;
              }
            }
          }
          finally
          {
            // Restores grouping state and regroups if dirty, as in the other branches.
            if (model != null)
            {
              model.SuspendGrouping = wasSuspended;
              if (model.groupsDirty)
                model.Group(model.SortInfo, model.GroupComparer);
              model.groupsDirty = wasDirty;
            }
          }
          // Spans and sparklines are copied after the finally block, so grouping has already been
          // restored, and any regroup has already run, when they change.
          if (!round)
          {
            if (!spanMoved)
            {
              viewRow = firstRow;
              viewTargetRow = targetFirstRow;
              while (viewRow != endRow)
              {
                modelRow = this.GetModelRowFromViewRow(viewRow);
                modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  // Only a span anchored at the source cell moves, and the target cell's span is
                  // removed first.
                  cellRange = this.spanModel.Find(modelRow, modelColumn);
                  this.spanModel.Remove(modelTargetRow, modelTargetColumn);
                  if (cellRange != null && cellRange.Row == modelRow && cellRange.Column == modelColumn)
                  {
                    this.spanModel.Add(modelTargetRow, modelTargetColumn, cellRange.RowCount, cellRange.ColumnCount);
                    this.spanModel.Remove(modelRow, modelColumn);
                  }
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
                viewRow += rowStep;
                viewTargetRow += rowStep;
              }
            }
            if (!sparklinesMoved)
            {
              viewRow = firstRow;
              viewTargetRow = targetFirstRow;
              while (viewRow != endRow)
              {
                modelRow = this.GetModelRowFromViewRow(viewRow);
                modelTargetRow = this.GetModelRowFromViewRow(viewTargetRow);
                viewColumn = firstColumn;
                viewTargetColumn = targetFirstColumn;
                while (viewColumn != endColumn)
                {
                  modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                  modelTargetColumn = this.GetModelColumnFromViewColumn(viewTargetColumn);
                  Sparkline sparkline = this.SparklineContainer.GetSparkline(modelRow, modelColumn);
                  // The sparkline is re-pointed when either its Data row or its Data column
                  // differs from the target cell.
                  if (sparkline != null && (modelTargetColumn != sparkline.Data.Column || modelTargetRow != sparkline.Data.Row))
                  {
                    this.SparklineContainer.RemoveSparkline(modelTargetRow, modelTargetColumn);
                    sparkline.Data.Row = modelTargetRow;
                    sparkline.Data.Column = modelTargetColumn;
                  }
                  else if (sparkline == null)
                    this.SparklineContainer.RemoveSparkline(modelTargetRow, modelTargetColumn);
                  viewColumn += columnStep;
                  viewTargetColumn += columnStep;
                }
                viewRow += rowStep;
                viewTargetRow += rowStep;
              }
              sparklinesMoved = true;
            }
          }
        }
      }
    }
  }
}
