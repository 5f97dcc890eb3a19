/*
 * Keeps a sheet's data, styles, axes, shapes, notes, controls, sparklines and views in step when
 * blocks of cells are swapped or cleared, when rows or columns are removed, and when outline range
 * groups change. Row and column removal runs in two steps. CalculateRowsHeight or
 * CalculateColumnsWidth runs first and records, in the shared fields accumulatedSize and
 * sizeCache, the sizes of the rows or columns about to go. The matching removal handler then reads
 * those fields to shift shapes, controls and notes. The public range group methods do nothing
 * while any view is editing and otherwise pass the request to rangeGroupModel.
 * OnSheetRangeGroupModelChanged reacts to each model event by resetting cached axis sizes,
 * updating charts and shapes and refreshing views, then forwards the event to
 * RangeGroupModelChanged subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a spreadsheet, which contains the rows and columns where you enter, view, and manipulate your data.
    /// </summary>
    /// <example>
    /// The following example creates a default SheetView object and sets the number of columns to 5.
    /// <code>
    ///   SheetView sheet = new SheetView();  
    ///   sheet.ColumnCount = 5;
    /// </code>
    /// </example>
    /// <example>
    /// The following example creates SheetData objects and uses them to set the data for the cells.
    /// <code>
    ///  //you can initialize the data array directly
    ///  double[,] data = new double[6, 5] { 
    ///  {  1,  0,   0,  0, 0 }, 
    ///  {  1,  1,   0,  0, 0 }, 
    ///  {  1,  2,   0,  0, 0 }, 
    ///  {  1,  3,   0,  0, 0 }, 
    ///  {  1,  4,   0,  0, 0 }, 
    ///  {  1,  5,   0,  0, 0 }};
    ///  
    ///  //or you can initialize them in a loop
    ///  string[,] strdata = new string[2, 5];
    ///  for (int i = 0; i < 2; i++)
    ///  {
    ///    for (int j = 0; j < 5; j++)
    ///       strdata[i, j] = "str" + (1 + j + i * 5).ToString();
    ///  }
    ///  
    /// sheet.SetArray(1, 1, data);  
    /// sheet.SetArray(8, 0, strdata);  
    /// </code>
    /// </example>
    /// <example>
    /// The following example creates a SheetView object and sets the active cell for the object.
    /// <code>
    ///   SheetView sheet = new SheetView();
    ///   sheet.ColumnCount = 5;
    ///   sheet.SetValue(2, 3, "My City");
    ///   sheet.AddSelection(2, 3, 1, 1);
    /// </code>
    /// </example>
    public partial class SheetView :
        Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData,
        ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Swaps two equally sized blocks in each model that the options select, using the same
        /// rowCount and columnCount for source and target. Nothing happens while deserializing or
        /// when there is no worksheet data model. A row of -1 marks a swap of whole columns and a
        /// column of -1 a swap of whole rows; the matching count and target are then forced to -1
        /// too, so every downstream model sees one consistent whole-axis signal.
        /// </summary>
        internal void OnRangesSwapped(int row, int column, int rowCount, int columnCount, int toRow, int toColumn, GrapeCity.Spreadsheet.ManipulationOptions options)
        {
            if (deserializing)
            {
                return;
            }

            FarPoint.Win.Spread.Model.WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();

            if (worksheetDataModel == null)
            {
                return;
            }

            // Example: swapping columns 2..3 with 7..8 arrives as row -1, column 2, columnCount 2,
            // toColumn 7; rowCount and toRow become -1 whatever the caller passed.
            if (row == -1)
            {
                rowCount = -1;
                toRow = -1;
            }

            if (column == -1)
            {
                columnCount = -1;
                toColumn = -1;
            }

            // Only the Data flag moves values, and it goes through the worksheet data model, which
            // receives the full options value.
            if ((options & GrapeCity.Spreadsheet.ManipulationOptions.Data) != 0)
            {
                worksheetDataModel.ProcessSwap(row, column, toRow, toColumn, rowCount, columnCount, options);
            }

            // Styles are swapped either by a worksheet style model directly or, when the style
            // model is a group wrapper, by its target if that target supports range operations;
            // any other style model is left as it is.
            if ((options & GrapeCity.Spreadsheet.ManipulationOptions.Formatting) != 0)
            {
                if (this.Models.StyleModel2 is FarPoint.Win.Spread.Model.WorksheetStyleModel)
                {
                    ((FarPoint.Win.Spread.Model.WorksheetStyleModel)this.Models.StyleModel2).ProcessSwap(row, column, toRow, toColumn, rowCount, columnCount);
                }
                else if (this.Models.StyleModel2 is FarPoint.Win.Spread.Model.GroupStyleModel)
                {
                    var groupModel = ((FarPoint.Win.Spread.Model.GroupStyleModel)this.Models.StyleModel2).Target as FarPoint.Win.Spread.Model.IRangeSupport;

                    if (groupModel != null)
                    {
                        groupModel.Swap(row, column, toRow, toColumn, rowCount, columnCount);
                    }
                }

                // Whole-column swaps also move the filter bar's entries and raise layout updates
                // on the column axis for both the source and the target span. Whole-row swaps
                // raise them on the row axis only. A block swap with both indexes set notifies
                // neither axis.
                if (row == -1)
                {
                    this.FilterBar.SwapRange(column, toColumn, columnCount);

                    if (this.columnAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel)
                    {
                        ((FarPoint.Win.Spread.Model.WorksheetAxisModel)this.columnAxisModel).NotifyChanged(column, columnCount, FarPoint.Win.Spread.Model.SheetAxisModelEventType.LayoutItemsUpdated);
                        ((FarPoint.Win.Spread.Model.WorksheetAxisModel)this.columnAxisModel).NotifyChanged(toColumn, columnCount, FarPoint.Win.Spread.Model.SheetAxisModelEventType.LayoutItemsUpdated);
                    }
                }
                else if (column == -1 && this.rowAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel)
                {
                    ((FarPoint.Win.Spread.Model.WorksheetAxisModel)this.rowAxisModel).NotifyChanged(row, rowCount, FarPoint.Win.Spread.Model.SheetAxisModelEventType.LayoutItemsUpdated);
                    ((FarPoint.Win.Spread.Model.WorksheetAxisModel)this.rowAxisModel).NotifyChanged(toRow, rowCount, FarPoint.Win.Spread.Model.SheetAxisModelEventType.LayoutItemsUpdated);
                }

                // The default sparkline container is skipped; any other container that supports
                // range operations swaps its sparklines along with the block.
                if (!(sparklineContainer is DefaultSparklineContainer) && sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)sparklineContainer).Swap(row, column, toRow, toColumn, rowCount, columnCount);
                }
            }

            // The validation grid is told of the swap whatever the options were, as long as it
            // exists.
            if (ValidationsInternal != null)
            {
                if (ValidationsInternal.validationGrid != null)
                {
                    ValidationsInternal.validationGrid.NotifyUpdate();
                }
            }

            // With this flag set the conditional formatting object is expected to support range
            // operations, since the cast result is used directly.
            if ((options & GrapeCity.Spreadsheet.ManipulationOptions.ConditionalFormats) != 0)
            {
                (ConditionalFormatting as FarPoint.Win.Spread.Model.IRangeSupport).Swap(row, column, toRow, toColumn, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Clears a block through the worksheet data model (the worksheet clears values, formulas,
        /// styles and shapes as the options name them); false when the worksheet refused the clear.
        /// Without a worksheet data model the sheet's own models are cleared. When cell content was
        /// cleared, the validation grid is told.
        /// </summary>
        internal bool ClearRangeInternal(FarPoint.Win.Spread.Model.WorksheetDataModel worksheetDataModel, int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options, bool clearsContent)
        {
            // The fallback overload below returns without doing anything while the sheet is
            // deserializing, yet this path still reports true.
            if (worksheetDataModel == null)
            {
                ClearRangeInternal(row, column, rowCount, columnCount, options);
                return true;
            }
            // A false result from the worksheet means the clear was refused, so the validation
            // grid is left alone and the caller gets false.
            if (!worksheetDataModel.ClearInternal(row, column, rowCount, columnCount, options))
            {
                return false;
            }
            if (clearsContent)
            {
                ValidationsInternal?.validationGrid?.NotifyUpdate();
            }
            return true;
        }

        /// <summary>
        /// Clears a block in the sheet's own models, chosen by option bits, and does nothing while
        /// deserializing. Data is cleared through the worksheet data model when there is one, and
        /// otherwise through the data model's range support if it has any. The validation grid is
        /// told afterwards in every case where it exists.
        /// </summary>
        internal void ClearRangeInternal(int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options)
        {
            if (deserializing)
            {
                return;
            }

            if ((options & GrapeCity.Spreadsheet.ManipulationOptions.Data) != 0)
            {
                FarPoint.Win.Spread.Model.WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();

                if (worksheetDataModel != null)
                {
                    worksheetDataModel.ProcessClear(row, column, rowCount, columnCount, options);
                }
                else
                {
                    var dataRange = DataModel as FarPoint.Win.Spread.Model.IRangeSupport;

                    if (dataRange != null)
                    {
                        dataRange.Clear(row, column, rowCount, columnCount);
                    }
                }
            }

            if (ValidationsInternal != null)
            {
                if (ValidationsInternal.validationGrid != null)
                {
                    ValidationsInternal.validationGrid.NotifyUpdate();
                }
            }

            // The style clear runs only when every bit of the 240 mask is set in options, not just
            // some of them. A worksheet style model clears the block, after which trailing frozen
            // shapes are placed again. Any other style model clears the block only if it supports
            // range operations.
            if (((int)options & 240) == 240)
            {
                FarPoint.Win.Spread.Model.WorksheetStyleModel worksheetStyleModel = styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;

                if (worksheetStyleModel != null)
                {
                    worksheetStyleModel.ProcessClear(row, column, rowCount, columnCount);

                    // Trailing frozen shapes are placed again only when a drawing container
                    // exists.
                    if (DrawingContainer != null)
                    {
                        DrawingContainer.UpdateTrailingFrozenShapes(false);
                    }
                }
                else
                {
                    var styleRange = styleModel as FarPoint.Win.Spread.Model.IRangeSupport;

                    if (styleRange != null)
                    {
                        styleRange.Clear(row, column, rowCount, columnCount);
                    }
                }
            }

            // Sparklines are cleared only when all bits of the 2047 mask are set, a container
            // exists and it is not the default one. A container without range support cannot clear
            // just one block, so its whole collection of sparkline groups is emptied.
            if (((int)options & 2047) == 2047 && this.sparklineContainer != null && !(this.sparklineContainer is DefaultSparklineContainer))
            {
                var sparklineRange = sparklineContainer as FarPoint.Win.Spread.Model.IRangeSupport;

                if (sparklineRange != null)
                {
                    sparklineRange.Clear(row, column, rowCount, columnCount);
                }
                else
                {
                    ((ICollection<ISparklineGroup>)sparklineContainer).Clear();
                }
            }
        }

        /// <summary>
        /// Records the heights of rows row to row + count - 1 before they are removed, but only
        /// when the sheet has notes, shapes or controls that the removal handler must shift. With
        /// HasHorizontalGridLines set it fills sizeCache, indexed by model row, with pairs of view
        /// row and height, because the handler later removes each row at its own view position.
        /// Otherwise it sums the heights into accumulatedSize.
        /// </summary>
        internal void CalculateRowsHeight(int row, int count)
        {
            if ((NotesContainer != null && NotesContainer.ContainedObjects.Count > 0) || ((DrawingContainer != null && DrawingContainer.Count > 0) || (ControlContainer != null && ControlContainer.Count > 0)))
            {
                accumulatedSize = 0;

                if (HasHorizontalGridLines)
                {
                    // The cache is sized by the worksheet's row count and replaces any cache left
                    // from an earlier call.
                    sizeCache = new SparseArray2(((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount);

                    for (int i = count - 1; i >= 0; i--)
                    {
                        int viewRow = GetViewRowFromModelRow(row + i);
                        int height = GetRowHeightWithPreview(viewRow);
                        sizeCache[row + i] = new Tuple<int, int>(viewRow, height);
                    }
                }
                else
                {
                    // With a worksheet axis model the sum starts from count times the default size
                    // and is corrected only where the axis differs, so it does not have to visit
                    // every row. Without such a model each row's height is looked up and added one
                    // by one.
                    FarPoint.Win.Spread.Model.WorksheetAxisModel axisModel = documentModels.RowAxis as FarPoint.Win.Spread.Model.WorksheetAxisModel;

                    if (axisModel != null)
                    {
                        // Example: row 10, count 5 and default size 20 give 100. Hidden rows 12
                        // and 13 subtract 40, leaving 60. A visible row 14 sized 30 then adds 10,
                        // for 70.
                        int lastRow = row + count - 1;
                        int defaultSize = axisModel.GetSize(-1);
                        bool hasHiddenRows = worksheet.Layout.HasHiddenRows();
                        accumulatedSize = count * defaultSize;

                        if (hasHiddenRows)
                        {
                            // Each hidden run found from hiddenStart onward is clipped to the rows
                            // being measured. A run may begin before row, so its start is raised
                            // to row. The loop stops once a run starts past lastRow or reaches
                            // beyond it.
                            for (int hiddenStart = row; worksheet.Layout.NextRowHiddenRange(hiddenStart, out hiddenStart, out int hiddenEnd); hiddenStart = hiddenEnd + 1)
                            {
                                if (hiddenStart > lastRow)
                                {
                                    break;
                                }

                                int start = Math.Max(hiddenStart, row);
                                accumulatedSize -= defaultSize * (Math.Min(hiddenEnd, lastRow) - start + 1);

                                if (hiddenEnd > lastRow)
                                {
                                    break;
                                }
                            }
                        }

                        // NextNonEmptyIndex(row - 1) yields the first index from row onward that
                        // has its own axis entry, and the loop ends when it returns a negative
                        // value. Each such visible row replaces its default-size share with its
                        // real height. Hidden rows are skipped because they were already
                        // subtracted, and GetRowVisible is only consulted when the layout has
                        // hidden rows.
                        for (int index = axisModel.NextNonEmptyIndex(row - 1); index >= 0; index = axisModel.NextNonEmptyIndex(index))
                        {
                            if (index > lastRow)
                            {
                                break;
                            }

                            if (!hasHiddenRows || GetRowVisible(index))
                            {
                                int size = GetRowHeightWithPreview(index);
                                accumulatedSize += size - defaultSize;
                            }
                        }
                    }
                    else
                    {
                        // This branch finds view rows with FindViewRow, whereas the cached branch
                        // above uses GetViewRowFromModelRow.
                        for (int i = 0; i < count; i++)
                        {
                            int viewRow = FindViewRow(row + i, false);
                            accumulatedSize += GetRowHeightWithPreview(viewRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of CalculateRowsHeight, with the same condition on notes, shapes or
        /// controls. With HasColumnMapping, each model column gets a cached pair of view column and
        /// width in sizeCache. Otherwise the widths of the mapped view columns are added into
        /// accumulatedSize. There is no default-size shortcut here, so every column in the block is
        /// visited.
        /// </summary>
        internal void CalculateColumnsWidth(int column, int count)
        {
            if ((NotesContainer != null && NotesContainer.ContainedObjects.Count > 0) || ((DrawingContainer != null && DrawingContainer.Count > 0) || (ControlContainer != null && ControlContainer.Count > 0)))
            {
                accumulatedSize = 0;

                if (HasColumnMapping)
                {
                    sizeCache = new SparseArray2(((GrapeCity.Spreadsheet.WorksheetBase)worksheet).ColumnCount);

                    for (int i = count - 1; i >= 0; i--)
                    {
                        int viewColumn = GetViewColumnFromModelColumn(column + i);
                        int width = GetColumnWidth(viewColumn);
                        sizeCache[column + i] = new Tuple<int, int>(viewColumn, width);
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        int viewColumn = GetViewColumnFromModelColumn(column + i);
                        accumulatedSize += GetColumnWidth(viewColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Handles rows that have been removed: cached row sizes are dropped and shapes, controls
        /// and notes move by the removed height. RowRemoved is raised in every case, even when the
        /// sheet has no notes, shapes or controls. It reads sizeCache or accumulatedSize, so
        /// CalculateRowsHeight must have run for the same row and count beforehand.
        /// </summary>
        void OnRowsInserted(int row, int count)
        {
            if ((NotesContainer != null && NotesContainer.ContainedObjects.Count > 0) || ((DrawingContainer != null && DrawingContainer.Count > 0) || (ControlContainer != null && ControlContainer.Count > 0)))
            {
                // Each cached entry gives a row's view position and height, so that one size is
                // removed and shapes shift by that one height at that position. The cache is
                // discarded afterwards, so a later call cannot reuse stale pairs.
                if (HasHorizontalGridLines)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        Tuple<int, int> entry = (Tuple<int, int>)sizeCache[row + i];
                        int viewRow = entry.Item1;
                        int size = entry.Item2;
                        CachedLinearRangeAxisManager.RemoveRowSizes(viewRow, 1);

                        // While columns are being moved, shape shifting, control shifting and
                        // trailing-frozen repositioning are all left alone here.
                        if (!isMovingColumns)
                        {
                            DrawingContainer.AdjustShapesForRowRemoval(viewRow, 1, size);
                        }
                    }

                    sizeCache = null;
                }
                else
                {
                    // The model rows are removed here as one block at row, and shapes shift by the
                    // total accumulatedSize.
                    CachedLinearRangeAxisManager.RemoveRowSizes(row, count);

                    if (!isMovingColumns)
                    {
                        DrawingContainer.AdjustShapesForRowRemoval(row, count, accumulatedSize);
                    }
                }

                // Shapes are placed again right away only for sheets with trailing frozen rows,
                // and only if refreshing is not deferred.
                if (!deferShapeRefresh && !isMovingColumns && DrawingContainer != null && FrozenTrailingRowCount2 > 0)
                {
                    DrawingContainer.UpdateShapePositions(true);
                }

                // Controls are shifted here only when the data model has no group support.
                if (!(this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport) && !isMovingColumns)
                {
                    ControlContainer?.OnRowsRemoved(row, count, accumulatedSize);
                }

                // isMovingRange and isAddingNote are set for the note removal and then put back to
                // their earlier values, so a nested call leaves them as its caller had them. Notes
                // are not touched while notesSuspended is set.
                bool wasMovingRange = isMovingRange;
                isMovingRange = true;
                bool wasAddingNote = isAddingNote;
                isAddingNote = true;

                if (!notesSuspended)
                {
                    NotesContainer.RemoveRows(row, count, accumulatedSize);
                }

                isAddingNote = wasAddingNote;
                isMovingRange = wasMovingRange;
            }

            RaiseRowRemoved(row, count);
        }

        /// <summary>
        /// Column counterpart of the row removal handler, reading the sizes recorded by
        /// CalculateColumnsWidth; ColumnRemoved is raised in every case. Unlike the row handler, it
        /// keeps sizeCache after use and removes notes without checking notesSuspended.
        /// </summary>
        void OnColumnsDeleted(int column, int count)
        {
            if ((NotesContainer != null && NotesContainer.ContainedObjects.Count > 0) || ((DrawingContainer != null && DrawingContainer.Count > 0) || (ControlContainer != null && ControlContainer.Count > 0)))
            {
                if (HasColumnMapping)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        Tuple<int, int> entry = (Tuple<int, int>)sizeCache[column + i];
                        int viewColumn = entry.Item1;
                        int size = entry.Item2;
                        CachedLinearRangeAxisManager.RemoveColumnSizes(viewColumn, 1);

                        if (!isMovingColumns)
                        {
                            DrawingContainer.AdjustShapesForColumnResize(viewColumn, 1, size);
                        }
                    }
                }
                else
                {
                    CachedLinearRangeAxisManager.RemoveColumnSizes(column, count);

                    if (!isMovingColumns)
                    {
                        DrawingContainer.AdjustShapesForColumnResize(column, count, accumulatedSize);
                    }
                }

                if (!deferShapeRefresh && !isMovingColumns && FrozenTrailingColumnCount2 > 0)
                {
                    DrawingContainer.UpdateShapePositions(true);
                }

                if (!(this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport) && !isMovingColumns)
                {
                    ControlContainer?.OnColumnsRemoved(column, count, accumulatedSize);
                }

                bool wasMovingRange = isMovingRange;
                isMovingRange = true;
                bool wasAddingNote = isAddingNote;
                isAddingNote = true;

                NotesContainer.RemoveColumns(column, count, accumulatedSize);

                isAddingNote = wasAddingNote;
                isMovingRange = wasMovingRange;
            }

            RaiseColumnRemoved(column, count);
        }


        /// <summary>
        /// Invalidates the range group area in both the root sheet's views and this sheet's own
        /// views.
        /// </summary>
        void RefreshAllViews()
        {
            this.RefreshViews(this.GetRootSheet().SpreadViews);
            this.RefreshViews(this.spreadViews);
        }

        /// <summary>
        /// A null list is ignored, and entries that are not SpreadView are skipped.
        /// </summary>
        void RefreshViews(ArrayList views)
        {
            if (views != null)
            {
                for (int i = 0; i < views.Count; i++)
                {
                    SpreadView view = views[i] as SpreadView;
                    if (view != null)
                    {
                        view.InvalidateRangeGroupArea();
                    }
                }
            }
        }

        /// <summary>
        /// Repaints a cell block in every view that shows this sheet. Nothing happens when the
        /// sheet has no RalraNo or that owner does not display the sheet. A view is repainted when
        /// it has no active sheet index or its active sheet is this one, and its owner is visible.
        /// rowExtra and columnExtra are passed through to InvalidateCellRange unchanged.
        /// </summary>
        internal void InvalidateRange(int row, int column, int rowCount, int columnCount, int rowExtra = 0, int columnExtra = 0)
        {
            FarPoint.Win.Spread.RalraNo ralraNo = this.RalraNo;
            if (ralraNo == null || !ralraNo.IsSheetDisplayed(this))
            {
                return;
            }
            ArrayList views = this.SpreadViews;
            if (views != null)
            {
                for (int i = 0; i < views.Count; i++)
                {
                    SpreadView view = views[i] as SpreadView;
                    if (view.ActiveSheetIndex <= -1 || view.Sheets[view.ActiveSheetIndex] == this)
                    {
                        FarPoint.Win.Spread.RalraNo owner = view.Owner;
                        if (view != null && owner != null && owner.Visible)
                        {
                            view.InvalidateCellRange(row, column, rowCount, columnCount, true, true, rowExtra, columnExtra);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to one range group model event, then forwards it to RangeGroupModelChanged
        /// subscribers with this sheet as sender, whatever the event type was. For Add and Remove,
        /// hasChanges selects the refresh path; without it the range is first checked against the
        /// sheet size.
        /// </summary>
        public void OnSheetRangeGroupModelChanged(object sender, RangeGroupModelEventArgs e)
        {
            switch (e.Type)
            {
                case RangeGroupModelEventType.Add:
                    if (e.hasChanges)
                    {
                        this.RefreshAfterGroupAdded(e.StartIndex, e.Count, e.IsRowGroup);
                    }
                    else
                    {
                        AddGroupRange(e.StartIndex, e.Count, e.IsRowGroup);

                        // Shapes tied to trailing frozen rows or columns are remapped only when
                        // the sheet has such frozen areas and the axis now has group levels.
                        if (FrozenTrailingRowCount2 > 0 || FrozenTrailingColumnCount2 > 0)
                        {
                            int groupLevels = rangeGroupModel.GetGroupLevels(e.IsRowGroup);

                            if (groupLevels > 0)
                            {
                                this.drawingShapes.ClearShapeRanges();
                                this.drawingShapes.UpdateTrailingFrozenShapes(false);
                            }
                        }
                    }
                    break;
                case RangeGroupModelEventType.Clear:
                    ClearGroups(e.IsRowGroup);

                    // After a clear, trailing frozen shapes are remapped whenever trailing frozen
                    // rows or columns exist, with no group-level check.
                    if (FrozenTrailingRowCount2 > 0 || FrozenTrailingColumnCount2 > 0)
                    {
                        this.drawingShapes.ClearShapeRanges();
                        this.drawingShapes.UpdateTrailingFrozenShapes(false);
                    }
                    break;
                case RangeGroupModelEventType.Remove:
                    if (e.hasChanges)
                    {
                        this.RefreshAfterGroupRemoved(e.StartIndex, e.Count, e.IsRowGroup);
                    }
                    else
                    {
                        this.RemoveGroupRange(e.StartIndex, e.Count, e.IsRowGroup);

                        if (FrozenTrailingRowCount2 > 0 || FrozenTrailingColumnCount2 > 0)
                        {
                            this.drawingShapes.ClearShapeRanges();
                            this.drawingShapes.UpdateTrailingFrozenShapes(false);
                        }
                    }
                    break;
                case RangeGroupModelEventType.Expand:
                    // After expanding or collapsing, each root view's activeColumn is reset to -1.
                    this.ExpandGroups(e.Expand, e.IsRowGroup, e.GroupsToExpand, e.ChangedIndexes);

                    ArrayList rootViews = this.GetRootSheet().SpreadViews;
                    if (rootViews != null)
                    {
                        for (int i = 0; i < rootViews.Count; i++)
                        {
                            SpreadView view = rootViews[i] as SpreadView;
                            if (view != null)
                            {
                                view.activeColumn = -1;
                            }
                        }
                    }
                    break;
                case RangeGroupModelEventType.Move:
                    var moveArgs = e as RangeGroupMoveEventArgs;
                    var groupModel = this.RangeGroupModel as IRangeGroupModel3;
                    if (moveArgs != null && groupModel != null)
                    {
                        // Cached sizes are reset over the span covering both the source and the
                        // target blocks, clipped to the last row or column. Example: StartIndex 3,
                        // TargetIndex 8, Count 2 and 100 rows give start 3 and end min(8 + 2 - 1,
                        // 99) = 9, so 7 rows are reset. Without move details or a model of that
                        // type, the whole axis cache is invalidated instead.
                        int movedStartIndex = Math.Min(Math.Min(moveArgs.StartIndex, moveArgs.TargetIndex), moveArgs.IsRowGroup ? RowCount - 1 : ColumnCount - 1);
                        int movedEndIndex = Math.Min(Math.Max(moveArgs.StartIndex, moveArgs.TargetIndex) + moveArgs.Count - 1, moveArgs.IsRowGroup ? RowCount - 1 : ColumnCount - 1);

                        if (moveArgs.IsRowGroup)
                            CachedLinearRangeAxisManager.ResetRowSizes(movedStartIndex, movedEndIndex - movedStartIndex + 1);
                        else
                            CachedLinearRangeAxisManager.ResetColumnSizes(movedStartIndex, movedEndIndex - movedStartIndex + 1);
                    }
                    else
                    {
                        CachedLinearRangeAxisManager.InvalidateCachesFor(e.IsRowGroup, !e.IsRowGroup);
                    }
                    RefreshSpreadViews();
                    break;
                case RangeGroupModelEventType.Pasted:
                    // A paste invalidates the cache of the affected axis as a whole and refreshes
                    // views.
                    CachedLinearRangeAxisManager.InvalidateCachesFor(e.IsRowGroup, !e.IsRowGroup);
                    RefreshSpreadViews();
                    break;
            }
            if (rangeGroupModelChangedHandler != null)
            {
                rangeGroupModelChangedHandler(this, e);
            }
        }

        /// <summary>
        /// Custom accessors keep subscribers in rangeGroupModelChangedHandler, which
        /// OnSheetRangeGroupModelChanged invokes after its own handling.
        /// </summary>
        internal event RangeGroupModelEventHandler RangeGroupModelChanged
        {
            add
            {
                rangeGroupModelChangedHandler = (RangeGroupModelEventHandler)System.Delegate.Combine(rangeGroupModelChangedHandler, value);
            }
            remove
            {
                rangeGroupModelChangedHandler = (RangeGroupModelEventHandler)System.Delegate.Remove(rangeGroupModelChangedHandler, value);
            }
        }

        /// <summary>
        /// Charts are updated for the affected rows or columns only, with the other axis passed as
        /// -1, before views refresh and the sheet reports a change.
        /// </summary>
        void RefreshAfterGroupRemoved(int startIndex, int count, bool isRowGroup)
        {
            if (isRowGroup)
            {
                UpdateChartOnLayoutChanged(startIndex, count, -1, -1);
            }
            else
            {
                UpdateChartOnLayoutChanged(-1, -1, startIndex, count);
            }

            RefreshSpreadViews();
            RaiseChanged();
        }

        /// <summary>
        /// Resets cached sizes of level-1 groups that overlap the new range, refreshes views,
        /// refreshes shapes in the range and raises a change. Cache and shape work is skipped while
        /// columns are being moved, and a model without direct group info gets a whole-axis
        /// invalidation instead. A group overlaps when End &gt;= startIndex and startIndex + count
        /// &gt;= Start. Example: startIndex 5 with count 3 covers 5..7; a group 8..10 passes
        /// because 8 &lt;= 8, while 9..12 does not.
        /// </summary>
        void RefreshAfterGroupAdded(int startIndex, int count, bool isRowGroup)
        {
            if (!isMovingColumns)
            {
                if (isRowGroup)
                {
                    if (this.RangeGroupModel is IRangeGroupModel3)
                    {
                        IRangeGroupModel3 groupModel = (IRangeGroupModel3)this.RangeGroupModel;
                        RangeGroupInfo[] groups = groupModel.GetRangeGroupDirectInfo(1, true);

                        if (groups != null && groups.Length != 0)
                        {
                            for (int i = 0; i < groups.Length; i++)
                            {
                                if (groups[i].End >= startIndex && startIndex + count >= groups[i].Start)
                                {
                                    CachedLinearRangeAxisManager.ResetRowSizes(groups[i].Start, groups[i].Length);
                                }
                            }
                        }
                    }
                    else
                    {
                        CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
                    }
                }
                else
                {
                    if (this.RangeGroupModel is IRangeGroupModel3)
                    {
                        IRangeGroupModel3 groupModel = (IRangeGroupModel3)this.RangeGroupModel;
                        RangeGroupInfo[] groups = groupModel.GetRangeGroupDirectInfo(1, false);

                        if (groups != null && groups.Length != 0)
                        {
                            for (int i = 0; i < groups.Length; i++)
                            {
                                if (groups[i].End >= startIndex && startIndex + count >= groups[i].Start)
                                {
                                    CachedLinearRangeAxisManager.ResetColumnSizes(groups[i].Start, groups[i].Length);
                                }
                            }
                        }
                    }
                    else
                    {
                        CachedLinearRangeAxisManager.InvalidateCachesFor(false, true);
                    }
                }
            }

            RefreshSpreadViews();

            if (!isMovingColumns)
            {
                DrawingContainer.RefreshShapesInRange(startIndex, count, isRowGroup);
            }

            RaiseChanged();
        }

        /// <summary>
        /// Applies an expand or collapse to layout caches, hidden sizes, change events, charts and
        /// shapes. The cache reset and view refresh run with drawingShapes.isAdjustingShapeBounds
        /// set, and the earlier value is restored in finally even if the refresh throws. When no
        /// groups are named, the whole axis cache is invalidated and the method returns.
        /// </summary>
        void ExpandGroups(bool expand, bool isRowGroup, RangeGroupInfo[] groups, int[] changedIndexes)
        {
            ArrayList nextGroups;
            {
                bool previousFlag = drawingShapes.isAdjustingShapeBounds;
                drawingShapes.isAdjustingShapeBounds = true;

                if (groups == null || groups.Length == 0)
                {
                    CachedLinearRangeAxisManager.InvalidateCachesFor(isRowGroup, !isRowGroup);
                }
                else
                {
                    foreach (RangeGroupInfo groupState in groups)
                    {
                        if (isRowGroup)
                        {
                            CachedLinearRangeAxisManager.ResetRowSizes(groupState.Start, groupState.Length);
                        }
                        else
                        {
                            CachedLinearRangeAxisManager.ResetColumnSizes(groupState.Start, groupState.Length);
                        }
                    }
                }

                try
                {
                    RefreshSpreadViews();
                }
                finally
                {
                    drawingShapes.isAdjustingShapeBounds = previousFlag;
                }
            }

            if (groups == null || groups.Length == 0)
            {
                return;
            }

            ArrayList restoredIndexes = new ArrayList();

            // On expand, the walk starts from the group with the lowest Level number, taking the
            // first one on ties. It then goes level by level through collapsed child groups only,
            // and every index whose axis size is 0 has its size property reset and is recorded.
            // Expanded children are not entered. Example: expanding a group whose collapsed child
            // covers 5..6 at size 0 restores rows 5 and 6.
            if (expand)
            {
                ArrayList groupsList = new ArrayList();
                RangeGroupInfo groupUp = null;

                for (int f = 0; f < groups.Length; f++)
                {
                    if (groupUp == null || groupUp.Level > groups[f].Level)
                    {
                        groupUp = groups[f];
                    }
                }

                groupsList.Add(groupUp);

                // nextGroups collects the collapsed children of the current layer and becomes the
                // next layer, until one layer comes back empty.
                for (; groupsList.Count != 0; groupsList = nextGroups)
                {
                    for (int i = 0; i < groupsList.Count; i++)
                    {
                        RangeGroupInfo groupInfo = (RangeGroupInfo)groupsList[i];
                        int[] indexes = groupInfo.GetIndices(false);
                        FarPoint.Win.Spread.Model.ISheetAxisModel axis = isRowGroup ? rowAxisModel : columnAxisModel;

                        for (int g = 0; g < indexes.Length; g++)
                        {
                            if (axis.GetSize(indexes[g]) == 0)
                            {
                                axis.ResetProperty(indexes[g], FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                                restoredIndexes.Add(indexes[g]);
                            }
                        }
                    }

                    nextGroups = new ArrayList();

                    for (int i = 0; i < groupsList.Count; i++)
                    {
                        RangeGroupInfo groupInfo = (RangeGroupInfo)groupsList[i];

                        foreach (RangeGroupInfo childGroupInfo in groupInfo.ChildGroups)
                        {
                            if (childGroupInfo.State == GroupState.Collapsed)
                            {
                                nextGroups.Add(childGroupInfo);
                            }
                        }
                    }
                }
            }

            // Indexes restored above are left out of the per-row or per-column change events
            // raised here.
            for (int i = 0; i < changedIndexes.Length; i++)
            {
                if (-1 == restoredIndexes.IndexOf(changedIndexes[i]))
                {
                    if (isRowGroup)
                    {
                        RaiseSingleRowChanged(changedIndexes[i]);
                    }
                    else
                    {
                        RaiseSingleColumnChanged(changedIndexes[i]);
                    }
                }
            }

            // For each group, shape pane states are cleared when a split exists and the group
            // starts before it; then charts and shapes are updated for the group's span.
            foreach (RangeGroupInfo groupState in groups)
            {
                int split = isRowGroup ? ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitRow : ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.SplitColumn;

                if (split != 0 && groupState.Start < split)
                {
                    DrawingContainer.ClearPaneStates();
                }

                if (isRowGroup)
                {
                    UpdateChartOnLayoutChanged(groupState.Start, groupState.Length, -1, -1);
                }
                else
                {
                    UpdateChartOnLayoutChanged(-1, -1, groupState.Start, groupState.Length);
                }

                DrawingContainer.UpdateShapesForRangeGroup(groupState.Start, groupState.Length, expand, isRowGroup, changedIndexes);
            }
        }

        /// <summary>
        /// Updates charts for the affected span, then resets each collapsed run listed in
        /// CollapsedIndexes and updates its shapes as if expanded. The list holds runs that each
        /// end with -1: a run's first entry is its start, and the number of entries before the -1
        /// is its length. Example: [4, 5, 6, -1, 10, 11, -1] resets 4 for 3 entries, then 10 for 2.
        /// </summary>
        void RemoveGroupRange(int startIndex, int count, bool isRowGroup)
        {
            if (isRowGroup)
            {
                UpdateChartOnLayoutChanged(startIndex, count, -1, -1);

                if (CollapsedIndexes.Count > 0)
                {
                    while (CollapsedIndexes.IndexOf(-1) != -1)
                    {
                        int separatorIndex = CollapsedIndexes.IndexOf(-1);
                        int groupStart = CollapsedIndexes[0];
                        int groupLength = separatorIndex;
                        CachedLinearRangeAxisManager.ResetRowSizes(groupStart, groupLength);
                        DrawingContainer.UpdateShapesForRangeGroup(groupStart, groupLength, true, true, null);
                        CollapsedIndexes.RemoveRange(0, separatorIndex + 1);
                    }
                }
            }
            else
            {
                UpdateChartOnLayoutChanged(-1, -1, startIndex, count);

                if (CollapsedIndexes.Count > 0)
                {
                    while (CollapsedIndexes.IndexOf(-1) != -1)
                    {
                        int separatorIndex = CollapsedIndexes.IndexOf(-1);
                        int groupStart = CollapsedIndexes[0];
                        int groupLength = separatorIndex;
                        CachedLinearRangeAxisManager.ResetColumnSizes(groupStart, groupLength);
                        DrawingContainer.UpdateShapesForRangeGroup(groupStart, groupLength, true, false, null);
                        CollapsedIndexes.RemoveRange(0, separatorIndex + 1);
                    }
                }
            }

            // The list is dropped once processed. The range checks come after the resets above, so
            // a bad range throws with those changes already made. When the check fails, a count of
            // zero or less, or one of at least the total, gets the count message; any other
            // failure gets the index message.
            CollapsedIndexes = null;
            int total = isRowGroup ? RowCount : ColumnCount;

            if (0 < count && 0 <= startIndex && startIndex + count - 1 <= total)
            {
                RefreshSpreadViews();
                RaiseChanged();
            }
            else
            {
                if (count <= 0 || count >= total)
                {
                    throw new System.IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2") + count.ToString());
                }

                throw new System.IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + startIndex.ToString());
            }
        }

        /// <summary>
        /// Clearing all groups on one axis invalidates that axis's size cache, updates charts with
        /// all bounds -1, repositions shapes and refreshes views.
        /// </summary>
        void ClearGroups(bool isRowGroup)
        {
            CachedLinearRangeAxisManager.InvalidateCachesFor(isRowGroup, !isRowGroup);
            UpdateChartOnLayoutChanged(-1, -1, -1, -1);
            DrawingContainer.UpdateShapePositions(isRowGroup);
            RefreshSpreadViews();
            RaiseChanged();
        }

        /// <summary>
        /// Checks the group against the row or column count, then refreshes views and raises a
        /// change. Example: with 100 rows, start 95 and count 10 give 105 &gt; 100, so the index
        /// exception is thrown; a count of 101 fails the count check first.
        /// </summary>
        void AddGroupRange(int startIndex, int count, bool isRowGroup)
        {
            int total = isRowGroup ? RowCount : ColumnCount;

            if (count > total)
            {
                throw new System.IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount2") + count.ToString());
            }

            if (count + startIndex > total)
            {
                throw new System.IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + startIndex.ToString());
            }

            RefreshSpreadViews();
            RaiseChanged();
        }

        /// <summary>
        /// Adds a RangeGroupInfo to the collection that describes the region to group.
        /// </summary>
        /// <param name="startIndex">Value range start index.</param>
        /// <param name="count">Number of rows/columns to include in the group.</param>
        /// <param name="isRowGroup">Specifies whether the group is a row group (true) or a column group (false).</param>
        public void AddRangeGroup(int startIndex, int count, bool isRowGroup)
        {
            if (rangeGroupModel != null)
            {
                // Nothing happens without a group model, or while any view of the sheet is in edit
                // mode.
                ArrayList views = this.SpreadViews;
                bool editing = false;

                foreach (SpreadView view in views)
                {
                    if (view.EditMode)
                    {
                        editing = true;
                        break;
                    }
                }

                if (editing)
                {
                    return;
                }

                int total = isRowGroup ? this.Rows.Count : this.Columns.Count;
                // The count is clipped so the group ends at the last row or column: with 100 rows,
                // start 95 and count 10 become count 5.
                count = ((total > (startIndex + count)) ? count : (total - startIndex));
                rangeGroupModel.AddGroup(startIndex, count, isRowGroup);
            }
        }

        /// <summary>
        /// Clears the contents of the RangeGroup collection.
        /// </summary>
        /// <param name="isRowGroup">Specifies whether the group is a row group (true) or a column group (false).</param>
        public void ClearRangeGroup(bool isRowGroup)
        {
            if (rangeGroupModel != null)
            {
                // Same guard as AddRangeGroup: without a model, or while any view is editing, the
                // call is ignored without notice.
                ArrayList views = this.SpreadViews;
                bool editing = false;

                foreach (SpreadView view in views)
                {
                    if (view.EditMode)
                    {
                        editing = true;
                        break;
                    }
                }

                if (editing)
                {
                    return;
                }

                rangeGroupModel.ClearRangeGroup(isRowGroup);
            }
        }

        /// <summary>
        /// Removes the range group that matches the specified group information.
        /// </summary>
        /// <param name="startIndex">Value range start index.</param>
        /// <param name="count">Number of rows/columns to include in the group.</param>
        /// <param name="isRowGroup">Specifies whether the group is a row group (true) or a column group (false).</param>
        public void RemoveRangeGroup(int startIndex, int count, bool isRowGroup)
        {
            if (rangeGroupModel != null)
            {
                // Same edit guard; the model itself matches and removes the group.
                ArrayList views = this.SpreadViews;
                bool editing = false;

                foreach (SpreadView view in views)
                {
                    if (view.EditMode)
                    {
                        editing = true;
                        break;
                    }
                }

                if (editing)
                {
                    return;
                }

                rangeGroupModel.RemoveGroup(startIndex, count, isRowGroup);
            }
        }

        /// <summary>
        /// Modifies the range group state (collapsed or expanded).
        /// </summary>
        /// <remarks>
        /// A RangeGroupInfo includes Level and Endindex parameters.
        /// Typically, Endindex is the row/column end index of the range and Level is the range group level.
        /// </remarks>
        /// <param name="group">Range group object to expand or collapse.</param>
        /// <param name="isRowGroup">Specifies whether the group is a row group (true) or a column group (false).</param>
        /// <param name="expand">Specifies whether to expand (true) or collapse (false) the range group.</param>
        public void ExpandRangeGroup(RangeGroupInfo group, bool isRowGroup, bool expand)
        {
            // Forwards the group's Level and End, so the group toggled is whichever one the model
            // finds at that level and end index.
            this.ExpandRangeGroup(group.Level, group.End, isRowGroup, expand);
        }

        /// <summary>
        /// Modifies the range group state (collapsed or expanded).
        /// </summary>
        /// <param name="level">Zero-based level of the range group. Therefore, the root range group is level zero.</param>
        /// <param name="endIndex">Range end index that determines which range group to expand or collapse.</param>
        /// <param name="isRowGroup">Specifies whether the group is a row group (true) or a column group (false).</param>
        /// <param name="expand">Specifies whether to expand (true) or collapse (false) the range group.</param>
        public void ExpandRangeGroup(int level, int endIndex, bool isRowGroup, bool expand)
        {
            if (rangeGroupModel != null)
            {
                // Ignored without a model or while a view is editing; otherwise the model toggles
                // the group at that level that ends at endIndex.
                ArrayList views = this.SpreadViews;
                bool editing = false;

                foreach (SpreadView view in views)
                {
                    if (view.EditMode)
                    {
                        editing = true;
                        break;
                    }
                }

                if (editing)
                {
                    return;
                }

                rangeGroupModel.ExpandGroup(level, endIndex, isRowGroup, expand);
            }
        }

        /// <summary>
        /// Retrieves an array of the range groups of the specified level.
        /// </summary>
        /// <param name="level">The level of the RangeGroup structures to return in the array. Zero is the root group object level.</param>
        /// <param name="isRowGroup">Specifies whether the group is a row group (true) or a column group (false).</param>
        /// <returns>Array of RangeGroupInfo structures for the specified level.</returns>
        public RangeGroupInfo[] GetRangeGroupInfo(int level, bool isRowGroup)
        {
            if (rangeGroupModel != null)
            {
                // Null is returned when there is no group model.
                return rangeGroupModel.GetRangeGroupInfo(level, isRowGroup);
            }

            return null;
        }

        /// <summary>
        /// Gets the number of range group levels in the model.
        /// </summary>
        /// <param name="isRowGroup">Specifies whether the group is a row group (true) or a column group (false).</param>
        /// <returns>Number of range group levels.</returns>
        public int GetRangeGroupLevels(bool isRowGroup)
        {
            if (rangeGroupModel != null)
            {
                // Zero is returned when there is no group model.
                return rangeGroupModel.GetGroupLevels(isRowGroup);
            }

            return 0;
        }

        /// <summary>
        /// Linear scan that returns the first group at that level containing index, inclusive at
        /// both ends, or null. Unlike FindGroupByLevel, it always uses GetRangeGroupInfo.
        /// </summary>
        internal RangeGroupInfo FindGroupAt(int level, int index, bool isRowGroup)
        {
            RangeGroupInfo[] groups = RangeGroupModel.GetRangeGroupInfo(level, isRowGroup);

            if (groups != null)
            {
                for (int i = 0; i < groups.Length; i++)
                {
                    if (groups[i].Start <= index && groups[i].End >= index)
                    {
                        return groups[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True when any group containing index is collapsed, checked from level 1 down to the
        /// deepest level that still contains it. A worksheet group model without an outline on that
        /// axis answers false at once. Example: index 12 inside an expanded level-1 group 10..20
        /// and a collapsed level-2 group 11..15 returns true at level 2.
        /// </summary>
        internal bool HasCollapsedGroup(int index, bool isRowGroup)
        {
            if (rangeGroupModel is WorkSheetRangeGroupModel && !((WorkSheetRangeGroupModel)rangeGroupModel).HasOutline(isRowGroup))
            {
                return false;
            }

            // Levels are counted from 1 here, and the walk stops at the first level with no group
            // around index.
            int level = 1;
            RangeGroupInfo group = FindGroupByLevel(level, index, isRowGroup);

            while (group != null)
            {
                if (group.State == GroupState.Collapsed)
                {
                    return true;
                }

                level++;
                group = FindGroupByLevel(level, index, isRowGroup);
            }

            return false;
        }

        /// <summary>
        /// Uses the direct group info when the model offers it, then binary-searches that level's
        /// array. The array must be sorted by Start with no overlaps for the search to find the
        /// right group.
        /// </summary>
        internal RangeGroupInfo FindGroupByLevel(int level, int index, bool isRowGroup)
        {
            RangeGroupInfo[] groups = (RangeGroupModel is IRangeGroupModel3) ? ((IRangeGroupModel3)RangeGroupModel).GetRangeGroupDirectInfo(level, isRowGroup) : RangeGroupModel.GetRangeGroupInfo(level, isRowGroup);

            if (groups != null)
            {
                return BinarySearchGroup(groups, index, 0, groups.Length - 1);
            }

            return null;
        }

        /// <summary>
        /// Recursive search over groups[low..high] for the group whose Start..End range contains
        /// index. Example: with groups 0..4, 10..14 and 20..29, index 12 hits the middle group at
        /// once. Index 7 moves left to 0..4, finds End 4 &lt; 7, and ends with low &gt; high,
        /// returning null.
        /// </summary>
        RangeGroupInfo BinarySearchGroup(RangeGroupInfo[] groups, int index, int low, int high)
        {
            if (low > high)
            {
                return null;
            }

            // With sorted, non-overlapping groups, one comparison against Start and one against
            // End decide which half holds index.
            int middle = (low + high) / 2;
            RangeGroupInfo group = groups[middle];

            if (group.Start > index)
            {
                return BinarySearchGroup(groups, index, low, middle - 1);
            }

            if (group.End < index)
            {
                return BinarySearchGroup(groups, index, middle + 1, high);
            }

            return group;
        }

        /// <summary>
        /// Converts the specified ISheet to an IWorksheet.
        /// </summary>
        /// <returns>
        /// An IWorksheet object representing a worksheet, or null if the ISheet doesn't represent a worksheet.
        /// </returns>
        public GrapeCity.Spreadsheet.IWorksheet AsWorksheet()
        {
            // Any sheet type other than a plain worksheet yields null.
            if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type != GrapeCity.Spreadsheet.WorksheetType.Worksheet)
            {
                return null;
            }

            return worksheet;
        }

        /// <summary>
        /// Saves the specified range of the worksheet as an image.
        /// </summary>
        /// <param name="row">The start index of the row range.</param>
        /// <param name="column">The start index of the column range.</param>
        /// <param name="rowCount">The number of rows the range spans.</param>
        /// <param name="columnCount">The number of columns the range spans.</param>
        /// <param name="width">The width of the image.</param>
        /// <param name="height">The height of the image.</param>
        /// <param name="includedAreas">The part of the worksheet to include. The option specified via bitwise-or.</param>
        /// <returns>The worksheet image.</returns>
        public Bitmap SaveImage(int row, int column, int rowCount, int columnCount, int width = 0, int height = 0, GrapeCity.Spreadsheet.WorksheetSubType includedAreas = GrapeCity.Spreadsheet.WorksheetSubType.None)
        {
            // Counts become inclusive end indexes: row 2 with rowCount 3 ends at row 4. Width,
            // height and included areas are passed through as given.
            return SpreadView.RenderToBitmap(this, row, column, row + rowCount - 1, column + columnCount - 1, width, height, true, includedAreas, false);
        }


        internal static partial class SpanHelper
        {
            /// <summary>
            /// For every span in every model, sets indexes at the span's starting column to 0,
            /// adding the key if it is missing; a column shared by several spans is simply written
            /// again. Null or empty inputs return at once, and null models in the list are skipped.
            /// </summary>
            internal static void ResetSpanColumns(List<Model.ISheetSpanModel> spanModels, Dictionary<int, int> indexes)
            {
                if (spanModels == null || spanModels.Count == 0 || indexes == null)
                {
                    return;
                }

                foreach (Model.ISheetSpanModel spanModel in spanModels)
                {
                    if (spanModel != null)
                    {
                        var enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                        Model.CellRange range = null;
                        if (enumerator != null)
                        {
                            while (enumerator.MoveNext())
                            {
                                range = (Model.CellRange)enumerator.Current;
                                indexes[range.Column] = 0;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Row version of ResetSpanColumns: each span's starting row is set to 0 in indexes.
            /// </summary>
            internal static void ResetSpanRows(List<Model.ISheetSpanModel> spanModels, Dictionary<int, int> indexes)
            {
                if (spanModels == null || spanModels.Count == 0 || indexes == null)
                {
                    return;
                }

                foreach (Model.ISheetSpanModel spanModel in spanModels)
                {
                    if (spanModel != null)
                    {
                        var enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                        Model.CellRange range = null;
                        if (enumerator != null)
                        {
                            while (enumerator.MoveNext())
                            {
                                range = (Model.CellRange)enumerator.Current;
                                indexes[range.Row] = 0;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Reports to notifier each span whose starting column is at or past startColumn,
            /// passing its start and column count. Spans that start earlier are ignored, even if
            /// they reach past startColumn.
            /// </summary>
            internal static void NotifySpanColumns(int startColumn, Model.ISheetSpanModel spanModel, SpanChangeNotifier notifier)
            {
                if (spanModel == null || notifier == null)
                {
                    return;
                }

                var enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                Model.CellRange range = null;
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        range = (Model.CellRange)enumerator.Current;
                        if (range.Column >= startColumn)
                        {
                            notifier.AddRange(range.Column, range.ColumnCount, true);
                        }
                    }
                }
            }

            /// <summary>
            /// Row version of NotifySpanColumns, keyed on each span's starting row and row count.
            /// </summary>
            internal static void NotifySpanRows(int startRow, Model.ISheetSpanModel spanModel, SpanChangeNotifier notifier)
            {
                if (spanModel == null || notifier == null)
                {
                    return;
                }

                var enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                Model.CellRange range = null;
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        range = (Model.CellRange)enumerator.Current;
                        if (range.Row >= startRow)
                        {
                            notifier.AddRange(range.Row, range.RowCount, true);
                        }
                    }
                }
            }
        }
    }
}
