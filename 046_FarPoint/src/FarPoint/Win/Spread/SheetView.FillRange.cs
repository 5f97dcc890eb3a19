/*
 * Fills cells next to a source block on a sheet, either by repeating the block or by continuing a
 * series out of it. The public FillRange overloads fill in default arguments and pass them to
 * FillRangeCore. FillRangeCore checks the bounds and calls ValidateFillRange before it changes
 * anything. Each direction then tiles copies of the source through CopyRangeWithFlags, or, for a
 * series fill, has a FillSeriesGenerator write cell by cell while a grouped data model's
 * regrouping is suspended. CopyStickyNotes copies note styles between ranges and picks its walking
 * order so that overlapping ranges copy correctly. HasActiveFilter and IsAnyFilterApplied scan the
 * sheet filter and every table filter.
 */
using System;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component,
        ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, System.ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Copies sticky-note style info from a source block to a target block of the same size. A
        /// sourceColumn of -1 takes whole rows and a sourceRow of -1 takes whole columns; any other
        /// pair copies a rowCount by columnCount rectangle. The sourceColumn check comes first, so
        /// a call where both are -1 goes down the whole-row path.
        /// </summary>
        private void CopyStickyNotes(int sourceRow, int sourceColumn, int targetRow, int targetColumn, int rowCount, int columnCount)
        {
            int rowOffset, columnIndex;
            FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo noteInfo;
            // Whole-row path: for each of the rowCount rows, every column up to ColumnCount is
            // read and copied into the target row at the same column. Cells with no note are
            // skipped, so notes already in the target stay where the source has none.
            if (sourceColumn == -1)
            {
                for (rowOffset = 0; rowOffset < rowCount; rowOffset++)
                {
                    for (columnIndex = 0; columnIndex < ColumnCount; columnIndex++)
                    {
                        noteInfo = GetStickyNoteStyleInfo(sourceRow + rowOffset, columnIndex);
                        if (noteInfo != null)
                        {
                            SetStickyNoteStyleInfo(targetRow + rowOffset, columnIndex, noteInfo);
                        }
                    }
                }
                return;
            }

            // Whole-column path, mirroring the row case: every row up to RowCount is copied into
            // the target column at the same row, and cells with no note are skipped.
            if (sourceRow == -1)
            {
                int columnOffset, rowIndex;
                FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo columnNoteInfo;
                for (columnOffset = 0; columnOffset < columnCount; columnOffset++)
                {
                    for (rowIndex = 0; rowIndex < RowCount; rowIndex++)
                    {
                        columnNoteInfo = GetStickyNoteStyleInfo(rowIndex, sourceColumn + columnOffset);
                        if (columnNoteInfo != null)
                        {
                            SetStickyNoteStyleInfo(rowIndex, targetColumn + columnOffset, columnNoteInfo);
                        }
                    }
                }
                return;
            }

            // For a rectangle, the walking order per axis is chosen so that overlapping source and
            // target ranges are read before they are overwritten. When the target lies after the
            // source, the walk starts at the far end and moves backward; otherwise it moves
            // forward. The End values are exclusive sentinels one step past the last source index
            // in the walking direction.
            int rowStart, targetRowStart, columnStart, targetColumnStart, rowStep, columnStep, rowEnd;
            // Example: sourceRow 2, targetRow 3, rowCount 3 gives rowStart 4, targetRowStart 5,
            // rowEnd 1 and step -1. The copies run 4→5, 3→4, 2→3, so row 3 is read before it is
            // overwritten. A forward walk would have copied the new row 3 into row 4.
            if (sourceRow < targetRow)
            {
                rowStart = sourceRow + rowCount - 1;
                targetRowStart = targetRow + rowCount - 1;
                rowEnd = sourceRow - 1;
                rowStep = -1;
            }
            else
            {
                rowStart = sourceRow;
                targetRowStart = targetRow;
                rowEnd = sourceRow + rowCount;
                rowStep = 1;
            }

            int columnEnd;
            // The same backward or forward choice is made for columns, independently of the rows,
            // so a diagonal overlap is also handled.
            if (sourceColumn < targetColumn)
            {
                columnStart = sourceColumn + columnCount - 1;
                targetColumnStart = targetColumn + columnCount - 1;
                columnEnd = sourceColumn - 1;
                columnStep = -1;
            }
            else
            {
                columnStart = sourceColumn;
                targetColumnStart = targetColumn;
                columnEnd = sourceColumn + columnCount;
                columnStep = 1;
            }

            int currentRow = rowStart;
            int currentColumn;
            int currentTargetRow = targetRowStart;

            // Both loops stop on equality with the sentinel rather than on a comparison, which
            // works for either step sign. Target indices move in lockstep with the source indices.
            while (currentRow != rowEnd)
            {
                currentColumn = columnStart;
                var currentTargetColumn = targetColumnStart;
                while (currentColumn != columnEnd)
                {
                    // Unlike the whole-row and whole-column paths, this path writes whatever
                    // GetStickyNoteStyleInfo returns, null included. A source cell without a note
                    // therefore also sets the target cell to null.
                    SetStickyNoteStyleInfo(currentTargetRow, currentTargetColumn, GetStickyNoteStyleInfo(currentRow, currentColumn));
                    currentColumn += columnStep;
                    currentTargetColumn += columnStep;
                }
                currentRow += rowStep;
                currentTargetRow += rowStep;
            }
        }

        /// <summary>
        /// Shortest overload: the same as the next one with dataOnly false.
        /// </summary>
        public void FillRange(int row,
                        int column,
                        int rowCount,
                        int columnCount,
                        int fillCount,
                        FillDirection fillDirection)
        {
            FillRange(row, column, rowCount, columnCount, fillCount, fillDirection, false);
        }
        /// <summary>
        /// valuesOnly takes the value of dataOnly, so a data-only fill is also a values-only fill
        /// unless the caller asks otherwise.
        /// </summary>
        public void FillRange(int row,
                         int column,
                         int rowCount,
                         int columnCount,
                         int fillCount,
                         FillDirection fillDirection,
                         bool dataOnly)
        {
            FillRange(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly, dataOnly);
        }
        /// <summary>
        /// Passes on a plain repeating fill: isFillBySeries is false and there is no custom series
        /// list.
        /// </summary>
        public void FillRange(int row,
                        int column,
                        int rowCount,
                        int columnCount,
                        int fillCount,
                        FillDirection fillDirection,
                        bool dataOnly,
                        bool valuesOnly)
        {
            FillRange(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly, valuesOnly, false, (CustomFillSeriesList)null);
        }

        /// <summary>
        /// Full public overload. It derives the modifier flags from dataOnly and runs FillRangeCore
        /// with Action0 and without copying shapes. Because the action is not Action22, a fill
        /// started here always clears array formulas in the target area first.
        /// </summary>
        public void FillRange(int row,
                        int column,
                        int rowCount,
                        int columnCount,
                        int fillCount,
                        FillDirection fillDirection,
                        bool dataOnly,
                        bool valuesOnly,
                        bool isFillBySeries,
                        CustomFillSeriesList dataIncrementCustomList)
        {
            // dataOnly picks one of two fixed flag sets, 129 or 191. Both have the lowest bit set,
            // which the series paths below test and strip with the -2 mask.
            var flags = (ModifierFlags)(dataOnly ? 129 : 191);
            FillRangeCore(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly, valuesOnly, isFillBySeries, dataIncrementCustomList, Action2.Action0, flags);

        }

        /// <summary>
        /// Core fill. It checks the arguments, then branches on fillDirection. A plain fill tiles
        /// whole copies of the source block plus one partial copy for the remainder. A series fill
        /// writes each target cell through an ICellGridAccessor from a FillSeriesGenerator, and may
        /// first do a copy pass when merged cells or shapes are involved. Any failing check throws
        /// before a cell is touched by this method. Row and column may be -1; rowCount and
        /// columnCount are only checked when their index is not -1.
        /// </summary>
        internal void FillRangeCore(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection, bool dataOnly, bool valuesOnly, bool isFillBySeries, CustomFillSeriesList customList, Action2 action, ModifierFlags flags, bool copyShapes = false)
        {
            // Row must be -1 or a valid index below RowCount. Column is checked against
            // ColumnCount the same way.
            if (row < -1 || RowCount <= row)
            {
                throw new System.ArgumentOutOfRangeException("row");
            }
            if (column < -1 || ColumnCount <= column)
            {
                throw new System.ArgumentOutOfRangeException("column");
            }
            // The block must fit inside the sheet. Example: RowCount 10, row 7, rowCount 4 ends at
            // row 11, and since 10 < 11 the call throws. rowCount 3 ends exactly at 10 and is
            // accepted.
            if (row != -1)
            {
                if (rowCount <= 0 || RowCount < row + rowCount)
                {
                    throw new System.ArgumentOutOfRangeException("rowCount");
                }
            }
            if (column != -1)
            {
                if (columnCount <= 0 || ColumnCount < column + columnCount)
                {
                    throw new System.ArgumentOutOfRangeException("columnCount");
                }
            }
            // A fillCount of zero is allowed here. It gives zero repeats, no remainder and no
            // series cells.
            if (fillCount < 0)
            {
                throw new System.ArgumentOutOfRangeException("fillCount");
            }
            int repeatCount, remainder, index;
            FarPoint.Win.Spread.Model.CellRange sourceRange;
            System.Drawing.Point anchorPoint;
            FarPoint.Win.Spread.Model.CellRange targetRange;
            System.Collections.Generic.List<TableView> tableViews = new System.Collections.Generic.List<TableView>();
            System.Collections.Generic.List<bool> ignoreCheckStates = new System.Collections.Generic.List<bool>();
            RalraNo spread;
            spread = GetFirstOwnerSpread();
            // Runs before any change. It throws for a -1 index along the fill axis and for too
            // little room in the fill direction. Together with the checks above, this keeps the
            // rowCount or columnCount that the directions divide by positive.
            ValidateFillRange(row, column, rowCount, columnCount, fillCount, fillDirection, valuesOnly, flags);
            // sourceRange keeps the view coordinates of the source block. The series paths read
            // their start and end rows and columns from it.
            sourceRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
            anchorPoint = new System.Drawing.Point(-1, -1);
            targetRange = GetFillTargetRange(row, column, rowCount, columnCount, fillCount, fillDirection);

            try
            {
                // Merged cells only matter when the Alt bit is in flags, dataOnly is false, the
                // layout reports merged cells as available and a merged cell is found inside the
                // source block.
                var hasAltFlag = (flags & ModifierFlags.Alt) != 0;
                bool hasMergedCells;
                GrapeCity.Spreadsheet.Reference mergedReference;
                hasMergedCells = !dataOnly && hasAltFlag && ((GrapeCity.Spreadsheet.LayoutManager)Worksheet.Layout).IsMergedCellAvailable() && ((GrapeCity.Spreadsheet.LayoutManager)Worksheet.Layout).FindMergedCell(row, column, row + rowCount - 1, column + columnCount - 1, out mergedReference);
                bool hasShapes = false;
                // Shapes are only looked up when shapes are to be copied, dataOnly is false and
                // the enhanced shape engine feature is on. hasShapes is true only if the query
                // over the source block returns at least one object.
                if (!dataOnly && this.RalraNo != null && this.RalraNo.Features.EnhancedShapeEngine && copyShapes)
                {
                    var shapes = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Drawing.QueryObjects(row, column, row + rowCount - 1, column + columnCount - 1, false, false);
                    hasShapes = shapes != null && shapes.Length != 0;
                }
                // seriesFlags starts as a copy of flags. The merged-cell or shape pass may narrow
                // it before the series is written, while flags itself stays intact for the later
                // whole-row or whole-column copy.
                var applySeries = true;
                var seriesFlags = flags;


                switch (fillDirection)
                {
                    case FillDirection.Left:
                        // Clears array formulas in the fillCount-wide band to the left of the
                        // source, except when the action is Action22.
                        if (action != Action2.Action22)
                        {
                            ClearArrayFormulas(row, column, row, column - fillCount, rowCount, fillCount);
                        }
                        if (!isFillBySeries)
                        {
                            // Plain left fill: whole copies go to successively lower column
                            // blocks. Example: column 10, columnCount 3, fillCount 7 gives
                            // repeatCount 2 and remainder 1. Full copies land at columns 7 and 4.
                            repeatCount = fillCount / columnCount;
                            remainder = fillCount % columnCount;
                            for (index = 1; index <= repeatCount; index++)
                            {
                                CopyRangeWithFlags(row, column, row, column - columnCount * index, rowCount, columnCount, flags, valuesOnly, copyShapes);
                            }
                            if (remainder > 0)
                            {
                                // The remainder takes the last remainder columns of the source so
                                // the pattern continues seamlessly leftward. Example (10, 3, 7):
                                // source column 12, width 1, lands at (10 - 6) - 1 = 3, so target
                                // columns 3 to 9 are filled. Partial copies never carry shapes.
                                CopyRangeWithFlags(row, (column + columnCount) - remainder, row, (column - (repeatCount * columnCount)) - remainder, rowCount, remainder, flags, valuesOnly, false);
                            }
                        }
                        else
                        {
                            // When the data model is a GroupDataModel, grouping is held suspended
                            // for the whole series fill. The old suspend and dirty states are
                            // saved so the finally block can restore them.
                            var groupModel = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                            var wasDirty = false;
                            var wasSuspended = false;
                            if (groupModel != null)
                            {
                                wasDirty = groupModel.groupsDirty;
                                wasSuspended = groupModel.SuspendGrouping;
                                groupModel.SuspendGrouping = true;
                            }
                            try
                            {
                                // With merged cells or shapes, the source is first tiled by plain
                                // copies using seriesFlags with bit 0 cleared (mask -2) and
                                // valuesOnly false. This carries the layout across. Here the Left
                                // and Right branches cut the block by columnCount and the Up and
                                // Down branches by rowCount.
                                if (hasMergedCells && hasAltFlag || hasShapes)
                                {
                                    seriesFlags &= (ModifierFlags)(-2);

                                    repeatCount = fillCount / columnCount;
                                    remainder = fillCount % columnCount;
                                    for (index = 1; index <= repeatCount; index++)
                                    {
                                        CopyRangeWithFlags(row, column, row, column - columnCount * index, rowCount, columnCount, seriesFlags, false, copyShapes);
                                    }
                                    if (remainder > 0)
                                    {
                                        CopyRangeWithFlags(row, (column + columnCount) - remainder, row, (column - (repeatCount * columnCount)) - remainder, rowCount, remainder, seriesFlags, false, false);
                                    }

                                    // If flags had nothing set except bit 0, the copy pass did the
                                    // whole job and the series is skipped. Otherwise the series is
                                    // written with Shift as its only flag.
                                    if ((flags & (ModifierFlags)(-2)) == 0)
                                    {
                                        applySeries = false;
                                    }
                                    else
                                    {
                                        seriesFlags = ModifierFlags.Shift;
                                    }

                                }
                                // A row of -1 means the source spans entire columns. The generator
                                // is then built with its last argument true, as it is for
                                // dataOnly, and the other attributes are copied again after the
                                // series is written.
                                var isWholeColumn = (row == -1);
                                if (applySeries)
                                {
                                    // The generator is built from the source block and the
                                    // direction. It hands out one series collection per source row
                                    // here, indexed by seriesIndex, and the optional custom list
                                    // takes part in producing the series.
                                    FillSeriesGenerator generator = new FillSeriesGenerator(this, sourceRange, fillDirection, customList, isWholeColumn || dataOnly);
                                    var startRow = sourceRange.Row;
                                    var endRow = sourceRange.Row + sourceRange.RowCount;
                                    // Series cells run leftward from the column just before the
                                    // source for fillCount columns. The end is clamped at column
                                    // 0.
                                    var startColumn = sourceRange.Column - 1;
                                    var endColumn = startColumn - fillCount + 1;
                                    endColumn = endColumn < 0 ? 0 : endColumn;
                                    var viewRow = startRow;
                                    var seriesIndex = 0;
                                    while (viewRow < endRow)
                                    {
                                        // Each source row gets its own series collection, and
                                        // every target cell of that row gets a value from it.
                                        var seriesCollection = generator.GetSeriesCollection(seriesIndex);
                                        var viewColumn = startColumn;
                                        // cycle counts full passes over the series collection.
                                        // Each pass advances the index given to SetCellStyle by
                                        // accessor.Count, so repeated passes extend the series
                                        // rather than restart it.
                                        var cycle = 0;
                                        var modelRow = GetModelRowFromViewRow(viewRow);
                                        while (viewColumn >= endColumn)
                                        {
                                            var modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            // Going left, the series are taken from last to first,
                                            // so the item nearest the source is written next to
                                            // it. Every loop also rechecks the end column, so the
                                            // fill stops exactly after fillCount cells, even in
                                            // the middle of a series.
                                            for (var seriesItem = seriesCollection.Count - 1; seriesItem > -1 && viewColumn >= endColumn; seriesItem--)
                                            {
                                                ICellGridAccessor accessor = seriesCollection.GetSeries(seriesItem);
                                                System.Drawing.Point location = accessor.GetCellLocation(seriesItem);

                                                for (var offset = 0; offset < accessor.Count && viewColumn >= endColumn; offset++, viewColumn--)
                                                {
                                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                                    // Cells are addressed in view order but written at
                                                    // model coordinates, so hidden or reordered rows and
                                                    // columns are mapped per cell. Example: a single
                                                    // series of Count 2 and fillCount 5 writes indexes 0
                                                    // and 1, then 2 and 3, then 4.
                                                    accessor.SetCellStyle(modelRow, modelColumn, offset + accessor.Count * cycle, seriesFlags);
                                                }
                                            }
                                            cycle++;
                                        }
                                        viewRow++;
                                        seriesIndex++;
                                    }
                                }
                                // For a whole-column source without dataOnly, the remaining
                                // attributes are tiled by plain copies. Bit 0 is cleared from
                                // flags first, and the copy is skipped when nothing is left.
                                if (isWholeColumn && !dataOnly)
                                {
                                    repeatCount = fillCount / columnCount;
                                    remainder = fillCount % columnCount;
                                    // This clears bit 0 in flags itself. flags is not read again
                                    // later in this call.
                                    flags &= (ModifierFlags)(-2);
                                    if (flags != 0)
                                    {
                                        for (index = 1; index <= repeatCount; index++)
                                        {
                                            CopyRangeWithFlags(row, column, row, column - columnCount * index, rowCount, columnCount, flags, valuesOnly, copyShapes);
                                        }
                                        if (remainder > 0)
                                        {
                                            CopyRangeWithFlags(row, (column + columnCount) - remainder, row, (column - (repeatCount * columnCount)) - remainder, rowCount, remainder, flags, valuesOnly, false);
                                        }
                                    }
                                }

                            }
                            finally
                            {
                                // SuspendGrouping is restored before any regrouping. Group runs
                                // once if the fill marked the groups dirty, and groupsDirty is
                                // then set back to the value saved before the fill. This also runs
                                // when the fill throws.
                                if (groupModel != null)
                                {
                                    groupModel.SuspendGrouping = wasSuspended;
                                    if (groupModel.groupsDirty)
                                    {
                                        groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                    }
                                    groupModel.groupsDirty = wasDirty;
                                }
                            }
                        }
                        break;

                    case FillDirection.Right:
                        {
                            if (action != Action2.Action22)
                            {
                                // Clears array formulas in the fillCount-wide band that starts
                                // just right of the source, except for Action22.
                                ClearArrayFormulas(row, column, row, column + columnCount, rowCount, fillCount);
                            }
                            if (!isFillBySeries)
                            {
                                repeatCount = fillCount / columnCount;
                                remainder = fillCount % columnCount;
                                for (index = 1; index <= repeatCount; index++)
                                {
                                    CopyRangeWithFlags(row, column, row, column + columnCount * index, rowCount, columnCount, flags, valuesOnly, copyShapes);
                                }
                                if (remainder > 0)
                                {
                                    // Plain right fill. Example: column 2, columnCount 3,
                                    // fillCount 7 gives full copies at columns 5 and 8. The
                                    // remainder copy takes the first column of the source,
                                    // starting at column 2 with width 1, and puts it at 2 + 3 × 3
                                    // = 11, filling columns 5 to 11.
                                    CopyRangeWithFlags(row, column, row, column + (repeatCount + 1) * columnCount, rowCount, remainder, flags, valuesOnly, false);
                                }
                            }
                            else
                            {
                                var groupModel = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                                var wasDirty = false;
                                var wasSuspended = false;
                                if (groupModel != null)
                                {
                                    wasDirty = groupModel.groupsDirty;
                                    wasSuspended = groupModel.SuspendGrouping;
                                    groupModel.SuspendGrouping = true;
                                }
                                try
                                {
                                    if (hasMergedCells && hasAltFlag || hasShapes)
                                    {
                                        seriesFlags &= (ModifierFlags)(-2);
                                        repeatCount = fillCount / columnCount;
                                        remainder = fillCount % columnCount;

                                        repeatCount = fillCount / columnCount;
                                        remainder = fillCount % columnCount;
                                        for (var copyIndex = 1; copyIndex <= repeatCount; copyIndex++)
                                        {
                                            CopyRangeWithFlags(row, column, row, column + columnCount * copyIndex, rowCount, columnCount, seriesFlags, false, copyShapes);
                                        }
                                        if (remainder > 0)
                                        {
                                            CopyRangeWithFlags(row, column, row, column + (repeatCount + 1) * columnCount, rowCount, remainder, seriesFlags, false, false);
                                        }

                                        if ((flags & (ModifierFlags)(-2)) == 0)
                                        {
                                            applySeries = false;
                                        }
                                        else
                                        {
                                            seriesFlags = ModifierFlags.Shift;
                                        }
                                    }
                                    var isWholeColumn = (row == -1);
                                    if (applySeries)
                                    {
                                        FillSeriesGenerator generator = new FillSeriesGenerator(this, sourceRange, fillDirection, customList, isWholeColumn || dataOnly);
                                        var startRow = sourceRange.Row;
                                        var endRow = sourceRange.Row + sourceRange.RowCount;
                                        // Series cells run from the first column after the source,
                                        // and endColumn is exclusive. ValidateFillRange has
                                        // already checked that fillCount columns fit there.
                                        var startColumn = sourceRange.Column + sourceRange.ColumnCount;
                                        var endColumn = startColumn + fillCount;
                                        var viewRow = startRow;
                                        var seriesIndex = 0;
                                        while (viewRow < endRow)
                                        {
                                            var seriesCollection = generator.GetSeriesCollection(seriesIndex);
                                            var viewColumn = startColumn;
                                            var cycle = 0;
                                            var modelRow = GetModelRowFromViewRow(viewRow);
                                            while (viewColumn < endColumn)
                                            {
                                                int seriesItem;
                                                int modelColumn;
                                                modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                                // Going right, the series are used in order, first
                                                // to last. The shared cycle-based index keeps
                                                // increasing across passes, as in the Left branch.
                                                for (seriesItem = 0; seriesItem < seriesCollection.Count && viewColumn < endColumn; seriesItem++)
                                                {
                                                    ICellGridAccessor accessor = seriesCollection.GetSeries(seriesItem);
                                                    System.Drawing.Point location = accessor.GetCellLocation(seriesItem);
                                                    for (int offset = 0; offset < accessor.Count && viewColumn < endColumn; offset++, viewColumn++)
                                                    {
                                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                                        // The third argument is the cell's position in the
                                                        // continued series: its offset within this series
                                                        // plus one full series length for each earlier pass.
                                                        accessor.SetCellStyle(modelRow, modelColumn, offset + accessor.Count * cycle, seriesFlags);
                                                    }
                                                }
                                                cycle++;
                                            }
                                            viewRow++;
                                            seriesIndex++;
                                        }
                                    }
                                    if (isWholeColumn && !dataOnly)
                                    {
                                        repeatCount = fillCount / columnCount;
                                        remainder = fillCount % columnCount;
                                        flags &= (ModifierFlags)(-2);

                                        if (flags != 0)
                                        {
                                            for (index = 1; index <= repeatCount; index++)
                                            {
                                                CopyRangeWithFlags(row, column, row, column + columnCount * index, rowCount, columnCount, flags, valuesOnly, copyShapes);
                                            }
                                            if (remainder > 0)
                                            {
                                                CopyRangeWithFlags(row, column, row, column + (repeatCount + 1) * columnCount, rowCount, remainder, flags, valuesOnly, false);
                                            }
                                        }
                                    }

                                }
                                finally
                                {
                                    if (groupModel != null)
                                    {
                                        groupModel.SuspendGrouping = wasSuspended;
                                        if (groupModel.groupsDirty)
                                        {
                                            groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                        }
                                        groupModel.groupsDirty = wasDirty;
                                    }
                                }
                            }
                            break;
                        }

                    case FillDirection.Up:
                        {
                            if (action != Action2.Action22)
                            {
                                // Clears array formulas in the fillCount rows above the source,
                                // across its columns, except for Action22.
                                ClearArrayFormulas(row, column, row - fillCount, column, fillCount, columnCount);
                            }
                            if (!isFillBySeries)
                            {
                                repeatCount = fillCount / rowCount;
                                remainder = fillCount % rowCount;
                                for (index = 1; index <= repeatCount; index++)
                                {
                                    CopyRangeWithFlags(row, column, row - rowCount * index, column, rowCount, columnCount, flags, valuesOnly, copyShapes);
                                }
                                if (remainder > 0)
                                {
                                    // The remainder for an upward fill takes the bottom remainder
                                    // rows of the source. Example: row 10, rowCount 3, fillCount
                                    // 7: full copies go to rows 7 and 4, and source row 12 goes to
                                    // (10 - 6) - 1 = 3.
                                    CopyRangeWithFlags(((row + rowCount) - remainder), column, (row - (repeatCount * rowCount)) - remainder, column, remainder, columnCount, flags, valuesOnly, false);
                                }
                            }
                            else
                            {
                                var groupModel = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                                var wasDirty = false;
                                var wasSuspended = false;
                                if (groupModel != null)
                                {
                                    wasDirty = groupModel.groupsDirty;
                                    wasSuspended = groupModel.SuspendGrouping;
                                    groupModel.SuspendGrouping = true;
                                }
                                try
                                {
                                    if (hasMergedCells && hasAltFlag || hasShapes)
                                    {
                                        seriesFlags &= (ModifierFlags)(-2);
                                        repeatCount = fillCount / rowCount;
                                        remainder = fillCount % rowCount;
                                        for (var copyIndex = 1; copyIndex <= repeatCount; copyIndex++)
                                        {
                                            CopyRangeWithFlags(row, column, row - rowCount * copyIndex, column, rowCount, columnCount, seriesFlags, false, copyShapes);
                                        }
                                        if (remainder > 0)
                                        {
                                            CopyRangeWithFlags(((row + rowCount) - remainder), column, (row - (repeatCount * rowCount)) - remainder, column, remainder, columnCount, seriesFlags, false, false);
                                        }

                                        if ((flags & (ModifierFlags)(-2)) == 0)
                                        {
                                            applySeries = false;
                                        }
                                        else
                                        {
                                            seriesFlags = ModifierFlags.Shift;
                                        }
                                    }
                                    // A column of -1 means the source spans entire rows. In the
                                    // vertical branches this value drives the generator's last
                                    // argument and the later attribute copy.
                                    var isWholeRow = (column == -1);
                                    if (applySeries)
                                    {
                                        FillSeriesGenerator generator = new FillSeriesGenerator(this, sourceRange, fillDirection, customList, isWholeRow || dataOnly);
                                        // Series rows run upward from the row just above the
                                        // source, clamped at row 0. The outer loop now walks
                                        // source columns, and each source column gets its own
                                        // series collection.
                                        var startRow = sourceRange.Row - 1;
                                        var endRow = startRow - fillCount + 1;
                                        endRow = endRow < 0 ? 0 : endRow;
                                        var startColumn = sourceRange.Column;
                                        var endColumn = sourceRange.Column + sourceRange.ColumnCount;
                                        var viewColumn = startColumn;
                                        var seriesIndex = 0;
                                        while (viewColumn < endColumn)
                                        {
                                            var seriesCollection = generator.GetSeriesCollection(seriesIndex);
                                            var viewRow = startRow;
                                            var cycle = 0;
                                            var modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            while (viewRow >= endRow)
                                            {
                                                int seriesItem;
                                                int modelRow;
                                                modelRow = GetModelRowFromViewRow(viewRow);
                                                for (seriesItem = seriesCollection.Count - 1; seriesItem > -1 && viewRow >= endRow; seriesItem--)
                                                {
                                                    ICellGridAccessor accessor = seriesCollection.GetSeries(seriesItem);
                                                    System.Drawing.Point location = accessor.GetCellLocation(seriesItem);
                                                    // The series are walked from last to first and rows
                                                    // are stepped downward in index, mirroring the Left
                                                    // branch along the other axis.
                                                    for (int offset = 0; offset < accessor.Count && viewRow >= endRow; offset++, viewRow--)
                                                    {
                                                        modelRow = GetModelRowFromViewRow(viewRow);
                                                        accessor.SetCellStyle(modelRow, modelColumn, offset + accessor.Count * cycle, seriesFlags);
                                                    }
                                                }
                                                cycle++;
                                            }
                                            viewColumn++;
                                            seriesIndex++;
                                        }
                                    }
                                    if (isWholeRow && !dataOnly)
                                    {
                                        repeatCount = fillCount / rowCount;
                                        remainder = fillCount % rowCount;
                                        flags &= (ModifierFlags)(-2);

                                        if (flags != 0)
                                        {
                                            for (index = 1; index <= repeatCount; index++)
                                            {
                                                CopyRangeWithFlags(row, column, row - rowCount * index, column, rowCount, columnCount, flags, valuesOnly, copyShapes);
                                            }
                                            if (remainder > 0)
                                            {
                                                CopyRangeWithFlags(((row + rowCount) - remainder), column, (row - (repeatCount * rowCount)) - remainder, column, remainder, columnCount, flags, valuesOnly, false);
                                            }
                                        }
                                    }

                                }
                                finally
                                {
                                    if (groupModel != null)
                                    {
                                        groupModel.SuspendGrouping = wasSuspended;
                                        if (groupModel.groupsDirty)
                                        {
                                            groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                        }
                                        groupModel.groupsDirty = wasDirty;
                                    }
                                }
                            }
                            break;
                        }

                    case FillDirection.Down:
                        {
                            if (action != Action2.Action22)
                            {
                                // Clears array formulas in the fillCount rows just below the
                                // source, except for Action22.
                                ClearArrayFormulas(row, column, row + rowCount, column, fillCount, columnCount);
                            }
                            if (!isFillBySeries)
                            {
                                repeatCount = fillCount / rowCount;
                                remainder = fillCount % rowCount;
                                for (index = 1; index <= repeatCount; index++)
                                {
                                    CopyRangeWithFlags(row, column, row + rowCount * index, column, rowCount, columnCount, flags, valuesOnly, copyShapes);
                                }
                                if (remainder > 0)
                                {
                                    // Plain downward fill. Example: row 0, rowCount 2, fillCount 5
                                    // gives full copies at rows 2 and 4. The remainder copy takes
                                    // the first source row and puts it at row 6, filling rows 2 to
                                    // 6.
                                    CopyRangeWithFlags(row, column, row + (repeatCount + 1) * rowCount, column, remainder, columnCount, flags, valuesOnly, false);
                                }
                            }
                            else
                            {
                                var groupModel = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                                var wasDirty = false;
                                var wasSuspended = false;
                                if (groupModel != null)
                                {
                                    wasDirty = groupModel.groupsDirty;
                                    wasSuspended = groupModel.SuspendGrouping;
                                    groupModel.SuspendGrouping = true;
                                }
                                try
                                {
                                    if (hasMergedCells && hasAltFlag || hasShapes)
                                    {
                                        seriesFlags &= (ModifierFlags)(-2);
                                        repeatCount = fillCount / rowCount;
                                        remainder = fillCount % rowCount;
                                        for (var copyIndex = 1; copyIndex <= repeatCount; copyIndex++)
                                        {
                                            CopyRangeWithFlags(row, column, row + rowCount * copyIndex, column, rowCount, columnCount, seriesFlags, false, copyShapes);
                                        }
                                        if (remainder > 0)
                                        {
                                            CopyRangeWithFlags(row, column, row + (repeatCount + 1) * rowCount, column, remainder, columnCount, seriesFlags, false, false);
                                        }

                                        if ((flags & (ModifierFlags)(-2)) == 0)
                                        {
                                            applySeries = false;
                                        }
                                        else
                                        {
                                            seriesFlags = ModifierFlags.Shift;
                                        }
                                    }
                                    var isWholeRow = (column == -1);
                                    if (applySeries)
                                    {
                                        FillSeriesGenerator generator = new FillSeriesGenerator(this, sourceRange, FillDirection.Down, customList, isWholeRow || dataOnly);
                                        // Series rows start right after the source, and endRow is
                                        // exclusive. Validation has already checked that fillCount
                                        // rows fit below the block.
                                        var startRow = sourceRange.Row + sourceRange.RowCount;
                                        var endRow = startRow + fillCount;
                                        var startColumn = sourceRange.Column;
                                        var endColumn = sourceRange.Column + sourceRange.ColumnCount;
                                        var viewColumn = startColumn;
                                        var seriesIndex = 0;
                                        while (viewColumn < endColumn)
                                        {
                                            var seriesCollection = generator.GetSeriesCollection(seriesIndex);
                                            var viewRow = startRow;
                                            var cycle = 0;
                                            var modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            while (viewRow < endRow)
                                            {
                                                int seriesItem;
                                                int modelRow;
                                                modelRow = GetModelRowFromViewRow(viewRow);
                                                for (seriesItem = 0; seriesItem < seriesCollection.Count && viewRow < endRow; seriesItem++)
                                                {
                                                    ICellGridAccessor accessor = seriesCollection.GetSeries(seriesItem);
                                                    // The accessor writes at the model coordinates of
                                                    // each view row, with the index continued across
                                                    // cycles as in the other directions.
                                                    for (int offset = 0; offset < accessor.Count && viewRow < endRow; offset++, viewRow++)
                                                    {
                                                        modelRow = GetModelRowFromViewRow(viewRow);
                                                        accessor.SetCellStyle(modelRow, modelColumn, offset + accessor.Count * cycle, seriesFlags);
                                                    }
                                                }
                                                cycle++;
                                            }
                                            viewColumn++;
                                            seriesIndex++;
                                        }
                                    }
                                    if (isWholeRow && !dataOnly)
                                    {
                                        repeatCount = fillCount / rowCount;
                                        remainder = fillCount % rowCount;
                                        flags &= (ModifierFlags)(-2);
                                        if (flags != 0)
                                        {
                                            for (index = 1; index <= repeatCount; index++)
                                            {
                                                CopyRangeWithFlags(row, column, row + rowCount * index, column, rowCount, columnCount, flags, valuesOnly, copyShapes);
                                            }
                                            if (remainder > 0)
                                            {
                                                CopyRangeWithFlags(row, column, row + (repeatCount + 1) * rowCount, column, remainder, columnCount, flags, valuesOnly, false);
                                            }
                                        }
                                    }

                                }
                                finally
                                {
                                    if (groupModel != null)
                                    {
                                        groupModel.SuspendGrouping = wasSuspended;
                                        if (groupModel.groupsDirty)
                                        {
                                            groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                        }
                                        groupModel.groupsDirty = wasDirty;
                                    }
                                }
                            }
                            break;
                        }

                    // ValidateFillRange has no default case, so a value outside the four
                    // directions reaches this point and is rejected here. By then validation and
                    // the target range lookup have run, but no cell has changed.
                    default:
                        throw new System.ComponentModel.InvalidEnumArgumentException("fillDirection", (int)fillDirection, typeof(FillDirection));
                }
            }
            finally
            {
                for (var tableIndex = tableViews.Count - 1; tableIndex >= 0; tableIndex--)
                {
                    TableView tableView = tableViews[tableIndex];
                    tableView.IgnoreCheckColumnName = ignoreCheckStates[tableIndex];
                    tableView.SyncColumnNames(true, true, false, true);
                }
            }
        }

        /// <summary>
        /// Checks that a fill can go ahead and throws if not. It first builds ManipulationOptions
        /// from valuesOnly, the modifier flags and the data model. It then checks the fill-axis
        /// index, checks that fillCount fits in the sheet, and asks the worksheet, and for whole
        /// rows or columns the header and footer sheets, whether the fill must stop.
        /// </summary>
        private bool ValidateFillRange(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection, bool valuesOnly, ModifierFlags flags)
        {
            // Options start from the wide value 2047. valuesOnly narrows this to 1.
            var options = (GrapeCity.Spreadsheet.ManipulationOptions)(2047);
            if (valuesOnly)
            {
                options = (GrapeCity.Spreadsheet.ManipulationOptions)(1);
            }
            // The flag test is an else-if chain, so only the first match applies. Shift alone
            // gives 3 unless valuesOnly, which keeps 1. Control|Alt, or valuesOnly without Shift
            // alone, adds bits 16|32|64|128. Every other case resets to 2047.
            if (flags == ModifierFlags.Shift)
            {
                if (!valuesOnly)
                {
                    options = (GrapeCity.Spreadsheet.ManipulationOptions)(2 + 1);
                }
            }
            else if (flags == (ModifierFlags.Control | ModifierFlags.Alt))
            {
                // Example: with Control|Alt and valuesOnly false, 2047 already contains bits 16 to
                // 128, so options stay 2047. With valuesOnly true the result is 1 | 240 = 241.
                options |= (GrapeCity.Spreadsheet.ManipulationOptions)(16 | 32 | 64 | 128);
            }
            else if (valuesOnly)
            {
                options |= (GrapeCity.Spreadsheet.ManipulationOptions)(16 | 32 | 64 | 128);
            }
            else
            {
                options = (GrapeCity.Spreadsheet.ManipulationOptions)(2047);
            }
            // A grouped data model without valuesOnly overrides everything chosen above with just
            // the 16|32|64|128 bits.
            if (!valuesOnly && (this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel) != null)
            {
                options = (GrapeCity.Spreadsheet.ManipulationOptions)(16 | 32 | 64 | 128);
            }
            Type errorType;
            String errorMessage;
            // When either index is -1, the header or footer sheets along the fill axis are checked
            // too, so a whole row or column fill is rejected when those sheets would also block
            // it.
            var isWholeRowOrColumn = row == -1 || column == -1;
            switch (fillDirection)
            {
                case FillDirection.Left:
                    if (column == -1)
                    {
                        throw new System.ArgumentOutOfRangeException("column");
                    }
                    // A left fill needs fillCount columns before the source. Example: column 4 and
                    // fillCount 5 throws, while fillCount 4 reaches column 0 and is accepted.
                    if (column < fillCount)
                    {
                        throw new System.ArgumentOutOfRangeException("fillCount");
                    }
                    // The worksheet decides whether the fill must stop. When it must, it returns
                    // an error type and message, and ActionExceptions.ThrowException raises the
                    // matching exception.
                    if (((GrapeCity.Spreadsheet.Worksheet)worksheet).ShouldStopFillRange(row, column, row, column - columnCount, rowCount, fillCount, options, out errorType, out errorMessage))
                    {
                        ActionExceptions.ThrowException(errorMessage, errorType);
                    }

                    // A whole-row or whole-column horizontal fill is checked against the column
                    // header and the column footer with the same range and options.
                    if (isWholeRowOrColumn)
                    {
                        if ((worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(row, column, row, column - columnCount, rowCount, fillCount, options, out errorType, out errorMessage))
                        {
                            ActionExceptions.ThrowException(errorMessage, errorType);
                        }
                        if ((worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(row, column, row, column - columnCount, rowCount, fillCount, options, out errorType, out errorMessage))
                        {
                            ActionExceptions.ThrowException(errorMessage, errorType);
                        }
                    }
                    break;

                case FillDirection.Right:
                    if (column == -1)
                    {
                        throw new System.ArgumentOutOfRangeException("column");
                    }
                    // The columns after the block must hold fillCount. Example: ColumnCount 20,
                    // column 2, columnCount 3 leaves 15, so fillCount 16 throws.
                    if ((ColumnCount - column) - columnCount < fillCount)
                    {
                        throw new System.ArgumentOutOfRangeException("fillCount");
                    }
                    if (((GrapeCity.Spreadsheet.Worksheet)worksheet).ShouldStopFillRange(row, column, row, column + columnCount, rowCount, fillCount, options, out errorType, out errorMessage))
                    {
                        ActionExceptions.ThrowException(errorMessage, errorType);
                    }

                    if (isWholeRowOrColumn)
                    {
                        if ((worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(row, column, row, column + columnCount, rowCount, fillCount, options, out errorType, out errorMessage))
                        {
                            ActionExceptions.ThrowException(errorMessage, errorType);
                        }
                        if ((worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(row, column, row, column + columnCount, rowCount, fillCount, options, out errorType, out errorMessage))
                        {
                            ActionExceptions.ThrowException(errorMessage, errorType);
                        }
                    }
                    break;

                case FillDirection.Up:
                    if (row == -1)
                    {
                        throw new System.ArgumentOutOfRangeException("row");
                    }
                    // An upward fill needs fillCount rows above the source. Row 3 allows at most
                    // 3.
                    if (row < fillCount)
                    {
                        throw new System.ArgumentOutOfRangeException("fillCount");
                    }
                    if (((GrapeCity.Spreadsheet.Worksheet)worksheet).ShouldStopFillRange(row, column, row - rowCount, column, fillCount, columnCount, options, out errorType, out errorMessage))
                    {
                        ActionExceptions.ThrowException(errorMessage, errorType);
                    }

                    if (isWholeRowOrColumn)
                    {
                        // For vertical fills only the row header is checked. No footer check is
                        // made on this axis.
                        if ((worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(row, column, row - rowCount, column, fillCount, columnCount, options, out errorType, out errorMessage))
                        {
                            ActionExceptions.ThrowException(errorMessage, errorType);
                        }
                    }
                    break;

                case FillDirection.Down:
                    if (row == -1)
                    {
                        throw new System.ArgumentOutOfRangeException("row");
                    }
                    // The rows below the block must hold fillCount. Example: RowCount 10, row 4,
                    // rowCount 2 leaves 4, so fillCount 5 throws.
                    if ((RowCount - row) - rowCount < fillCount)
                    {
                        throw new System.ArgumentOutOfRangeException("fillCount");
                    }
                    if (((GrapeCity.Spreadsheet.Worksheet)worksheet).ShouldStopFillRange(row, column, row + rowCount, column, fillCount, columnCount, options, out errorType, out errorMessage))
                    {
                        ActionExceptions.ThrowException(errorMessage, errorType);
                    }
                    if (isWholeRowOrColumn)
                    {
                        if ((worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(row, column, row + rowCount, column, fillCount, columnCount, options, out errorType, out errorMessage))
                        {
                            ActionExceptions.ThrowException(errorMessage, errorType);
                        }
                    }
                    break;

            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as it finds a filter that is not empty: first the sheet's own auto
        /// filter, when the row filter is a DefaultRowFilter, then each worksheet table's auto
        /// filter in order. With no filters and no tables it returns false.
        /// </summary>
        private bool HasActiveFilter()
        {
            if (rowFilter != null && rowFilter is DefaultRowFilter)
            {
                DefaultRowFilter defaultFilter = (DefaultRowFilter)rowFilter;
                AutoFilterAdapter autoFilter = defaultFilter.SpreadCommonAutoFilter;
                if (autoFilter != null && !autoFilter.IsEmpty()) return true;
            }

            // Each table's AutoFilter is cast to AutoFilterAdapter. A null filter counts as no
            // filter.
            var tables = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Tables;
            for (int i = 0, count = tables.Count; i < count; i++)
            {
                AutoFilterAdapter tableFilter = (AutoFilterAdapter)tables[i].AutoFilter;
                if (tableFilter != null && !tableFilter.IsEmpty())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Makes the same scan as HasActiveFilter, but tests FilterMode where HasActiveFilter tests
        /// IsEmpty. It returns true on the first filter found with FilterMode on.
        /// </summary>
        internal bool IsAnyFilterApplied
        {
            get
            {
                if (rowFilter != null && rowFilter is DefaultRowFilter)
                {
                    DefaultRowFilter defaultFilter = (DefaultRowFilter)rowFilter;
                    AutoFilterAdapter autoFilter = defaultFilter.SpreadCommonAutoFilter;
                    // Only a DefaultRowFilter is inspected. Any other row filter type is passed
                    // over, and the table filters are checked next.
                    if (autoFilter != null && autoFilter.FilterMode) return true;
                }

                var tables = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Tables;
                for (int i = 0, count = tables.Count; i < count; i++)
                {
                    AutoFilterAdapter tableFilter = (AutoFilterAdapter)tables[i].AutoFilter;
                    if (tableFilter != null && tableFilter.FilterMode)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
