/*
 * Fills cells next to a source range on a sheet by repeating or extending that range in one of
 * four directions. The public FillRange overloads fill in defaults and funnel into FillRangeCore.
 * FillRangeCore checks bounds and asks ValidateFillRange whether the worksheet allows the fill. It
 * then either copies the source block over the target or writes series values computed by
 * FillSeriesBuilder. FillRangeRespectingFilters does the same work but skips filtered-out rows,
 * and it turns off table column-name checking for tables whose header row lies in the fill area
 * until the fill ends. A row or column of -1 means the source spans all rows or all columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using ManipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        #region Methods

        #region Public Methods

        #region MoveStickyNoteStyleInfo

        #region "private methods"
        /// <summary>
        /// Copies sticky-note style info from a source to a destination on this sheet. When b is
        /// -1, a and c are starting rows and e whole rows are copied across every column. When a is
        /// -1, b and d are starting columns and f whole columns are copied down every row.
        /// Otherwise an e-row by f-column block moves from (a, b) to (c, d). The whole-row and
        /// whole-column forms skip source cells that have no info, leaving the destination's
        /// existing info in place.
        /// </summary>
        private void CopyStickyNoteBlock(int a, int b, int c, int d, int e, int f)
        {
            int i;
            int j;
            StickyNoteStyleInfo s;


            if (b == -1) // row
            {
                // Source row a + i maps to destination row c + i, and the columns run from 0 to
                // ColumnCount - 1.
                for (i = 0; i < e; i++)
                {
                    for (j = 0; j < ColumnCount; j++)
                    {
                        s = GetStickyNoteStyleInfo(a + i, j);
                        if (s != null)
                        {
                            SetStickyNoteStyleInfo(c + i, j, s);
                        }
                    }
                }
            }
            else if (a == -1)
            {
                // Same as the row case but transposed: column b + i goes to column d + i for every
                // row.
                for (i = 0; i < f; i++)
                {
                    for (j = 0; j < RowCount; j++)
                    {
                        s = GetStickyNoteStyleInfo(j, b + i);
                        if (s != null)
                        {
                            SetStickyNoteStyleInfo(j, d + i, s);
                        }
                    }
                }
            }
            else
            {
                int k;
                int l;
                int m;
                int n;
                int o;
                int p;
                int q;
                int r;

                // Picks a traversal order so that overlapping source cells are read before they
                // are overwritten. When the destination starts lower (a < c), rows are walked from
                // the bottom. k and l are the last source and destination rows, q = a - 1 is the
                // stop value and o = -1 is the step. Example a = 2, c = 3, e = 3: source rows 4,
                // 3, 2 go to rows 5, 4, 3, so row 4 is read before row 3 lands on it.
                if (a < c)
                {
                    k = a + e - 1;
                    l = c + e - 1;
                    q = a - 1;
                    o = -1;
                }
                else
                {
                    // The destination is at or above the source, so rows are walked top-down from
                    // a and c, stopping at a + e. Example a = 5, c = 3, e = 2: rows 5 and 6 go to
                    // rows 3 and 4, and row 5 is read before anything is written to it.
                    k = a;
                    l = c;
                    q = a + e;
                    o = 1;
                }

                // Makes the same choice for columns: m and n are the first source and destination
                // columns visited, p is the exclusive stop value and r is the step.
                if (b < d)
                {
                    m = b + f - 1;
                    n = d + f - 1;
                    p = b - 1;
                    r = -1;
                }
                else
                {
                    m = b;
                    n = d;
                    p = b + f;
                    r = 1;
                }

                // i2 and k2 walk the source and destination rows in step. The loop ends when i2
                // reaches q, one past the last row in the chosen direction, so e rows are visited
                // when e is positive.
                int i2 = k;
                int k2 = l;

                while (i2 != q)
                {
                    // The column cursors restart at m and n for every row, so each row covers the
                    // same f columns.
                    int jk2 = m;
                    int nk2 = n;
                    while (jk2 != p)
                    {
                        // Unlike the whole-row and whole-column branches, a null result is passed
                        // to SetStickyNoteStyleInfo as well instead of being skipped.
                        SetStickyNoteStyleInfo(k2, nk2, GetStickyNoteStyleInfo(i2, jk2));
                        jk2 = jk2 + r;
                        nk2 = nk2 + r;
                    }
                    i2 = i2 + o;
                    k2 = k2 + o;
                }
            }
        }
        #endregion

        #endregion

        #region FillRange

        /// <summary>
        /// Fills a group of rows and columns with a another group of columns and rows.
        /// </summary>
        /// <param name="row">Specifies the start row of the range to be filled.</param>
        /// <param name="column">Specifies the start column of the range to be filled.</param>
        /// <param name="rowCount">Specifies the number of rows of the range to be filled.</param>
        /// <param name="columnCount">Specifies the number of columns of the range to be filled.</param>
        /// <param name="fillCount">Specifies the number of cells that the range is filled to.</param>
        /// <param name="fillDirection">Specifies the direction in which the range is filled.</param>
        public void FillRange(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection)
        {
            // Passes dataOnly as false, so both content and style are filled.
            FillRange(row, column, rowCount, columnCount, fillCount, fillDirection, false);
        }

        /// <summary>
        /// Fills a group of rows and columns with a another group of columns and rows.
        /// </summary>
        /// <param name="row">Specifies the start row of the range to be filled.</param>
        /// <param name="column">Specifies the start column of the range to be filled.</param>
        /// <param name="rowCount">Specifies the number of rows of the range to be filled.</param>
        /// <param name="columnCount">Specifies the number of columns of the range to be filled.</param>
        /// <param name="fillCount">Specifies the number of cells that the range is filled to.</param>
        /// <param name="fillDirection">Specifies the direction in which the range is filled.</param>
        /// <param name="dataOnly">Specifies whether to fill both the content and style of the range, or only the content.</param>
        public void FillRange(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection, bool dataOnly)
        {
            // Passes dataOnly as valuesOnly too, so the two settings always match through this
            // overload.
            FillRange(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly, dataOnly);
        }

        /// <summary>
        /// Fills a group of rows and columns with a another group of columns and rows.
        /// </summary>
        /// <param name="row">Specifies the start row of the range to be filled.</param>
        /// <param name="column">Specifies the start column of the range to be filled.</param>
        /// <param name="rowCount">Specifies the number of rows of the range to be filled.</param>
        /// <param name="columnCount">Specifies the number of columns of the range to be filled.</param>
        /// <param name="fillCount">Specifies the number of cells that the range is filled to.</param>
        /// <param name="fillDirection">Specifies the direction in which the range is filled.</param>
        /// <param name="dataOnly">Specifies whether to fill both the content and style of the range, or only the content.</param>
        /// <param name="valuesOnly">Specifies whether to fill the textual value of the range, or also any formulas.</param>
        public void FillRange(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection, bool dataOnly, bool valuesOnly)
        {
            // Passes isFillBySeries as false with no custom list, so FillRangeCore takes its copy
            // path and repeats the source block.
            FillRange(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly, valuesOnly, false, null);
        }

        /// <summary>
        /// Fills a group of rows and columns with a another group of columns and rows.
        /// </summary>
        /// <param name="row">Specifies the start row of the range to be filled.</param>
        /// <param name="column">Specifies the start column of the range to be filled.</param>
        /// <param name="rowCount">Specifies the number of rows of the range to be filled.</param>
        /// <param name="columnCount">Specifies the number of columns of the range to be filled.</param>
        /// <param name="fillCount">Specifies the number of cells that the range is filled to.</param>
        /// <param name="fillDirection">Specifies the direction in which the range is filled.</param>
        /// <param name="dataOnly">Specifies whether to fill both the content and style of the range, or only the content.</param>
        /// <param name="valuesOnly">Specifies whether to fill the textual value of the range, or also any formulas.</param>
        /// <param name="isFillBySeries">Specifies whether to fill the textual value of the range by custom list.</param>
        /// <param name="dataIncrementCustomList">CustomList that use to fill range.</param>
        public void FillRange(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection, bool dataOnly, bool valuesOnly, bool isFillBySeries, CustomFillSeriesList dataIncrementCustomList)
        {
            // A data-only fill carries Control alone, and a full fill carries Control | Alt.
            // FillRangeCore tests the Alt bit to decide whether merged cells need a copy step.
            // ValidateFillRange maps Control | Alt to its widest restriction set.
            global::ModifierFlags type = dataOnly ? global::ModifierFlags.Control : (global::ModifierFlags.Control | global::ModifierFlags.Alt);
            // ZoomMode.Fit is not Percent, so every direction clears array formulas over the
            // target first. The last argument is false, so the enhanced-shape probe is skipped.
            FillRangeCore(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly, valuesOnly, isFillBySeries, dataIncrementCustomList, global::ZoomMode.Fit, type, false);
        }

        #region "internal method"
        /// <summary>
        /// Receives the public FillRange arguments in the same order: a row, b column, c rowCount,
        /// d columnCount, e fillCount, f direction, g dataOnly, h valuesOnly, i isFillBySeries and
        /// j the custom list. k is only compared with ZoomMode.Percent to decide whether array
        /// formulas are cleared. l holds the modifier flags that steer both validation and writing.
        /// m enables the enhanced-shape probe.
        /// </summary>
        internal void FillRangeCore(int a, int b, int c, int d, int e, FillDirection f, bool g, bool h, bool i, CustomFillSeriesList j, global::ZoomMode k, global::ModifierFlags l, bool m = false)
        {
            // A row of -1 is accepted as "all rows". Any other value must be inside the sheet.
            if ((a < -1) || (this.RowCount <= a))
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if ((b < -1) || (this.ColumnCount <= b))
            {
                throw new ArgumentOutOfRangeException("column");
            }
            // The count checks apply only to a concrete start, so c is not checked here when a is
            // -1. Example: with RowCount 10 and a = 8, c may be 1 or 2, while c = 3 throws because
            // 8 + 3 > 10.
            if (a != -1)
            {
                if ((c <= 0) || (this.RowCount < (a + c)))
                {
                    throw new ArgumentOutOfRangeException("rowCount");
                }
            }
            if (b != -1)
            {
                if ((d <= 0) || (this.ColumnCount < (b + d)))
                {
                    throw new ArgumentOutOfRangeException("columnCount");
                }
            }
            // A fillCount of zero passes: the copy loops then have a fullCount and remainder of 0,
            // and every series loop starts past its end, so no cell is written.
            if (e < 0)
            {
                throw new ArgumentOutOfRangeException("fillCount");
            }
            // Throws when the direction lacks room or the worksheet refuses the fill, and the
            // returned value is not read. The valuesOnly flag h is what ValidateFillRange receives
            // as its g.
            ValidateFillRange(a, b, c, d, e, f, h, l);

            // The series loops take their start and extent from sourceRange, and FillSeriesBuilder
            // reads the source values through it.
            FarPoint.Win.Spread.Model.CellRange sourceRange = new FarPoint.Win.Spread.Model.CellRange(a, b, c, d);

            FarPoint.Win.Spread.Model.CellRange fillRange = GetFillRange(a, b, c, d, e, f);

            List<TableView> ignoreTables = new List<TableView>();
            List<bool> lastIgnoreValueList = new List<bool>();

            RalraNo spread = GetFirstOwner();

            try
            {


                // The Alt bit is set by the public FillRange whenever dataOnly is false.
                bool flag2 = (l & global::ModifierFlags.Alt) != 0;
                // flag3 is true only for a fill that is not data-only and carries Alt, when the
                // layout supports merged cells and a merged cell is found in the source rectangle.
                // When set, the series path first copies the source block over the target.
                bool flag3 = ((!g && (flag2)) && this.Worksheet.SpreadLayout.IsMergedCellAvailable()) && this.Worksheet.SpreadLayout.FindMergedCell(a, b, a + c - 1, b + d - 1, out GrapeCity.Spreadsheet.Reference reference);

                // The shape probe runs only when m is set. The public FillRange passes false and
                // FillRangeRespectingFilters passes true. The flag then stays true only if the
                // source rectangle holds at least one drawing object.
                bool hasEnhancedShapes = !g && RalraNo != null && RalraNo.Features.EnhancedShapeEngine && m;
                if (hasEnhancedShapes)
                {
                    GrapeCity.Spreadsheet.Drawing.DrawingObject[] shapes = Worksheet.Drawing.QueryObjects(a, b, a + c - 1, b + d - 1, false, false);
                    hasEnhancedShapes = shapes != null && shapes.Length > 0;
                }

                // All four cases share needsDefaultEngine and rendertypes. The merged-cell or
                // shape copy step may switch off the series engine or replace the flags that
                // series values are written with.
                bool needsDefaultEngine = true;
                global::ModifierFlags rendertypes = l;
                switch (f)
                {
                    // Left fills the e columns just left of the source. ValidateFillRange rejects
                    // a column of -1 here, so the columnCount check above has made d positive and
                    // e / d cannot divide by zero.
                    case FillDirection.Left:
                        if (k != global::ZoomMode.Percent)
                        {
                            // Unless k is Percent, array formulas in the e target columns left of
                            // b are cleared before anything is copied over them.
                            ClearArrayFormulasForRange(a, b, a, b - e, c, e);
                        }
                        // Copy fill stamps whole d-column blocks leftward, then fills what is left
                        // with the rightmost remainder columns of the source. Example b = 10, d =
                        // 3, e = 7: fullCount is 2 and remainder is 1. Blocks go to columns 7-9
                        // and 4-6, then column 12 goes to column 3, so columns 3 to 9 are filled.
                        if (!i)
                        {
                            int fullCount = e / d;
                            int remainder = e % d;
                            for (int n = 1; n <= fullCount; n++)
                            {
                                CopyRangeWithOptions(a, b, a, b - (d * n), c, d, l, h, m);
                            }
                            if (remainder > 0)
                            {
                                // The partial block passes false in place of m, unlike the
                                // full-block copies.
                                CopyRangeWithOptions(a, ((b + d) - remainder), a, ((b - (fullCount * d)) - remainder), c, remainder, l, h, false);
                            }
                        }
                        else
                        {
                            // Grouping is suspended so that writing cells does not regroup the
                            // model on each change. The previous suspend and dirty flags are kept
                            // for the finally block.
                            GroupDataModel groupModel = this.dataModel as GroupDataModel;
                            bool lastState = false;
                            bool lastSuspend = false;
                            if (groupModel != null)
                            {
                                lastState = groupModel.groupsDirty;
                                lastSuspend = groupModel.SuspendGrouping;
                                groupModel.SuspendGrouping = true;
                            }
                            try
                            {
                                // With merged cells or shapes in the source, the block is first
                                // copied over the target with Alt removed and valuesOnly forced to
                                // false, using the same arithmetic as the copy fill above.
                                if (flag3 || hasEnhancedShapes)
                                {
                                    rendertypes &= ~(global::ModifierFlags.Alt);
                                    int fullCount = e / d;
                                    int remainder = e % d;
                                    for (int n = 1; n <= fullCount; n++)
                                    {
                                        CopyRangeWithOptions(a, b, a, b - (d * n), c, d, rendertypes, false, m);
                                    }
                                    if (remainder > 0)
                                    {
                                        CopyRangeWithOptions(a, ((b + d) - remainder), a, ((b - (fullCount * d)) - remainder), c, remainder, rendertypes, false, false);
                                    }
                                    // If Alt was the only flag, the copy is the whole fill and no
                                    // series values are written. Otherwise series values are
                                    // written with Shift as their flags. Example: l = Control |
                                    // Alt leaves Control after masking, so rendertypes becomes
                                    // Shift.
                                    if ((l & ~(global::ModifierFlags.Alt)) == 0)
                                    {
                                        needsDefaultEngine = false;
                                    }
                                    else
                                    {
                                        rendertypes = global::ModifierFlags.Shift;
                                    }
                                }
                                // A source of all rows, like a data-only fill, sets the last
                                // FillSeriesBuilder argument.
                                bool allRows = a == -1;
                                if (needsDefaultEngine)
                                {
                                    FillSeriesBuilder builder = new FillSeriesBuilder(this, sourceRange, f, j, allRows || g);
                                    int rowStart = sourceRange.Row;
                                    int rowEnd = sourceRange.Row + sourceRange.RowCount;
                                    // Target columns run from one left of the source down to
                                    // colStart - e + 1, clamped so the column index never goes
                                    // below 0.
                                    int colStart = sourceRange.Column - 1;
                                    int colEnd = colStart - e + 1;
                                    colEnd = colEnd < 0 ? 0 : colEnd;
                                    int row = rowStart;
                                    int groupIndex = 0;
                                    // The builder supplies one group per source row, and
                                    // groupIndex advances with row.
                                    while (row < rowEnd)
                                    {
                                        FillSeriesList cellValues = builder.GetGroup(groupIndex);
                                        int col = colStart;
                                        int repeat = 0;
                                        // Indexes are converted from view to model order before
                                        // each write, so a sorted or rearranged view still writes
                                        // to the cells shown at those positions.
                                        int viewRowIdx = GetModelRowFromViewRow(row);
                                        // Columns are written right to left. The group's series
                                        // are visited in reverse, each for its RowCount steps. The
                                        // index given to SetRowValue keeps counting across passes
                                        // as step + RowCount * repeat. Example: one series with
                                        // RowCount 2 and e = 5 writes indexes 0, 1, 2, 3, 4 to
                                        // columns Column - 1 through Column - 5.
                                        while (col >= colEnd)
                                        {
                                            int viewColIdx = GetModelColumnFromViewColumn(col);
                                            for (int item = cellValues.Count - 1; (item > -1) && (col >= colEnd); item--)
                                            {
                                                IRowLayout series = cellValues.Get(item);
                                                Point point = series.GetRowLocation(item);
                                                for (int step = 0; (step < series.RowCount) && (col >= colEnd); step++, col--)
                                                {
                                                    viewColIdx = GetModelColumnFromViewColumn(col);

                                                    series.SetRowValue(viewRowIdx, viewColIdx, step + (series.RowCount * repeat), rendertypes);
                                                }
                                            }
                                            repeat++;
                                        }
                                        row++;
                                        groupIndex++;
                                    }
                                }
                                // For a fill of all rows that is not data-only, the source block
                                // is copied again after the series values. The flags used are l
                                // without Alt, and the copy runs only if any flags remain. Unlike
                                // the merged-cell step, this copy passes h and m.
                                if (allRows && !g)
                                {
                                    int fullCount = e / d;
                                    int remainder = e % d;
                                    l &= ~(global::ModifierFlags.Alt);
                                    if (((int)l) != 0)
                                    {
                                        for (int n = 1; n <= fullCount; n++)
                                        {
                                            CopyRangeWithOptions(a, b, a, b - (d * n), c, d, l, h, m);
                                        }
                                        if (remainder > 0)
                                        {
                                            CopyRangeWithOptions(a, ((b + d) - remainder), a, ((b - (fullCount * d)) - remainder), c, remainder, l, h, false);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // The suspend flag is restored first. If the fill marked the
                                // groups dirty, the model regroups with its current sort info and
                                // comparer. The dirty flag then goes back to its value from before
                                // the fill.
                                if (groupModel != null)
                                {
                                    groupModel.SuspendGrouping = lastSuspend;
                                    if (groupModel.groupsDirty)
                                    {
                                        groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                    }
                                    groupModel.groupsDirty = lastState;
                                }
                            }
                        }
                        // Each case returns, so only the outer finally block runs after a
                        // successful fill.
                        return;

                    // Right fills the e columns just after the source. The column -1 check in
                    // ValidateFillRange makes d positive here as well.
                    case FillDirection.Right:
                        if (k != global::ZoomMode.Percent)
                        {
                            // Unless k is Percent, array formulas are cleared over the e target
                            // columns starting at b + d.
                            ClearArrayFormulasForRange(a, b, a, b + d, c, e);
                        }
                        // Example b = 2, d = 3, e = 7: fullCount is 2 and remainder is 1. Blocks
                        // go to columns 5-7 and 8-10, then the leftmost source column 2 goes to
                        // column 11, so columns 5 to 11 are filled.
                        if (!i)
                        {
                            int fullCount = e / d;
                            int remainder = e % d;
                            for (int n = 1; n <= fullCount; n++)
                            {
                                CopyRangeWithOptions(a, b, a, b + (d * n), c, d, l, h, m);
                            }
                            if (remainder > 0)
                            {
                                CopyRangeWithOptions(a, b, a, b + ((fullCount + 1) * d), c, remainder, l, h, false);
                            }
                        }
                        else
                        {
                            GroupDataModel groupModel = this.dataModel as GroupDataModel;
                            bool lastState = false;
                            bool lastSuspend = false;
                            if (groupModel != null)
                            {
                                lastState = groupModel.groupsDirty;
                                lastSuspend = groupModel.SuspendGrouping;
                                groupModel.SuspendGrouping = true;
                            }
                            try
                            {
                                // Same merged-cell or shape copy step as Left, with the blocks
                                // stepping rightward by d.
                                if (flag3 || hasEnhancedShapes)
                                {
                                    rendertypes &= ~(global::ModifierFlags.Alt);
                                    int fullCount = e / d;
                                    int remainder = e % d;
                                    fullCount = e / d;
                                    remainder = e % d;
                                    for (int n = 1; n <= fullCount; n++)
                                    {
                                        CopyRangeWithOptions(a, b, a, b + (d * n), c, d, rendertypes, false, m);
                                    }
                                    if (remainder > 0)
                                    {
                                        CopyRangeWithOptions(a, b, a, b + ((fullCount + 1) * d), c, remainder, rendertypes, false, false);
                                    }
                                    // If Alt was the only flag, the copy step completes the fill.
                                    // Otherwise the series values that follow carry Shift.
                                    if ((l & ~(global::ModifierFlags.Alt)) == 0)
                                    {
                                        needsDefaultEngine = false;
                                    }
                                    else
                                    {
                                        rendertypes = global::ModifierFlags.Shift;
                                    }
                                }
                                bool allRows = a == -1;
                                if (needsDefaultEngine)
                                {
                                    FillSeriesBuilder builder = new FillSeriesBuilder(this, sourceRange, f, j, allRows || g);
                                    int rowStart = sourceRange.Row;
                                    int rowEnd = sourceRange.Row + sourceRange.RowCount;
                                    // Target columns run from just after the source up to, but not
                                    // including, colStart + e. ValidateFillRange has checked that
                                    // this many columns remain.
                                    int colStart = sourceRange.Column + sourceRange.ColumnCount;
                                    int colEnd = colStart + e;
                                    int row = rowStart;
                                    int groupIndex = 0;
                                    while (row < rowEnd)
                                    {
                                        FillSeriesList cellValues = builder.GetGroup(groupIndex);
                                        int col = colStart;
                                        int repeat = 0;
                                        int viewRowIdx = GetModelRowFromViewRow(row);
                                        while (col < colEnd)
                                        {
                                            int viewColIdx = GetModelColumnFromViewColumn(col);
                                            // The group's series are visited in forward order,
                                            // mirroring the reversed walk of the Left case, and
                                            // the index keeps counting across repeats as step +
                                            // RowCount * repeat.
                                            for (int item = 0; (item < cellValues.Count) && (col < colEnd); item++)
                                            {
                                                IRowLayout series = cellValues.Get(item);
                                                Point point = series.GetRowLocation(item);
                                                for (int step = 0; (step < series.RowCount) && (col < colEnd); step++, col++)
                                                {
                                                    viewColIdx = GetModelColumnFromViewColumn(col);

                                                    series.SetRowValue(viewRowIdx, viewColIdx, step + (series.RowCount * repeat), rendertypes);
                                                }
                                            }
                                            repeat++;
                                        }
                                        row++;
                                        groupIndex++;
                                    }
                                }
                                // Same trailing block copy for all-rows fills that are not
                                // data-only, stepping rightward.
                                if (allRows && !g)
                                {
                                    int fullCount = e / d;
                                    int remainder = e % d;
                                    l &= ~(global::ModifierFlags.Alt);
                                    if (((int)l) != 0)
                                    {
                                        for (int n = 1; n <= fullCount; n++)
                                        {
                                            CopyRangeWithOptions(a, b, a, b + (d * n), c, d, l, h, m);
                                        }
                                        if (remainder > 0)
                                        {
                                            CopyRangeWithOptions(a, b, a, b + ((fullCount + 1) * d), c, remainder, l, h, false);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Restores grouping exactly as in the Left case.
                                if (groupModel != null)
                                {
                                    groupModel.SuspendGrouping = lastSuspend;
                                    if (groupModel.groupsDirty)
                                    {
                                        groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                    }
                                    groupModel.groupsDirty = lastState;
                                }
                            }
                        }
                        return;

                    // Up fills the e rows just above the source. ValidateFillRange rejects a row
                    // of -1 here, so the rowCount check has made c positive for the divisions
                    // below.
                    case FillDirection.Up:
                        if (k != global::ZoomMode.Percent)
                        {
                            // Unless k is Percent, array formulas are cleared over the e rows
                            // above the source, across d columns.
                            ClearArrayFormulasForRange(a, b, a - e, b, e, d);
                        }
                        // Example a = 10, c = 3, e = 7: fullCount is 2 and remainder is 1. Blocks
                        // go to rows 7-9 and 4-6, then the bottom source row 12 goes to row 3, so
                        // rows 3 to 9 are filled.
                        if (!i)
                        {
                            int fullCount = e / c;
                            int remainder = e % c;

                            for (int n = 1; n <= fullCount; n++)
                            {
                                CopyRangeWithOptions(a, b, a - (c * n), b, c, d, l, h, m);
                            }
                            if (remainder > 0)
                            {
                                CopyRangeWithOptions(((a + c) - remainder), b, ((a - (fullCount * c)) - remainder), b, remainder, d, l, h, false);
                            }
                        }
                        else
                        {
                            GroupDataModel groupModel = this.dataModel as GroupDataModel;
                            bool lastState = false;
                            bool lastSuspend = false;
                            if (groupModel != null)
                            {
                                lastState = groupModel.groupsDirty;
                                lastSuspend = groupModel.SuspendGrouping;
                                groupModel.SuspendGrouping = true;
                            }

                            try
                            {
                                // Same merged-cell or shape copy step, with the blocks stepping
                                // upward by c rows.
                                if (flag3 || hasEnhancedShapes)
                                {
                                    rendertypes &= ~(global::ModifierFlags.Alt);
                                    int fullCount = e / c;
                                    int remainder = e % c;
                                    for (int n = 1; n <= fullCount; n++)
                                    {
                                        CopyRangeWithOptions(a, b, a - (c * n), b, c, d, rendertypes, false, m);
                                    }
                                    if (remainder > 0)
                                    {
                                        CopyRangeWithOptions(((a + c) - remainder), b, ((a - (fullCount * c)) - remainder), b, remainder, d, rendertypes, false, false);
                                    }
                                    if ((l & ~(global::ModifierFlags.Alt)) == 0)
                                    {
                                        needsDefaultEngine = false;
                                    }
                                    else
                                    {
                                        rendertypes = global::ModifierFlags.Shift;
                                    }
                                }
                                bool allColumns = b == -1;
                                if (needsDefaultEngine)
                                {
                                    FillSeriesBuilder builder = new FillSeriesBuilder(this, sourceRange, f, j, allColumns || g);
                                    // Target rows run from one above the source up to rowStart - e
                                    // + 1, clamped so the row index never goes below 0.
                                    int rowStart = sourceRange.Row - 1;
                                    int rowEnd = rowStart - e + 1;
                                    rowEnd = rowEnd < 0 ? 0 : rowEnd;
                                    int colStart = sourceRange.Column;
                                    int colEnd = sourceRange.Column + sourceRange.ColumnCount;
                                    int col = colStart;
                                    int groupIndex = 0;
                                    // Here the builder supplies one group per source column, and
                                    // each column is written bottom to top with its series visited
                                    // in reverse.
                                    while (col < colEnd)
                                    {
                                        FillSeriesList cellValues = builder.GetGroup(groupIndex);
                                        int row = rowStart;
                                        int repeat = 0;
                                        int viewColIdx = GetModelColumnFromViewColumn(col);
                                        // The same index rule applies along rows: step + RowCount
                                        // * repeat, counting up while the row index counts down.
                                        while (row >= rowEnd)
                                        {
                                            int viewRowIdx = GetModelRowFromViewRow(row);
                                            for (int item = cellValues.Count - 1; (item > -1) && (row >= rowEnd); item--)
                                            {
                                                IRowLayout series = cellValues.Get(item);
                                                Point point = series.GetRowLocation(item);
                                                for (int step = 0; (step < series.RowCount) && (row >= rowEnd); step++, row--)
                                                {
                                                    viewRowIdx = GetModelRowFromViewRow(row);

                                                    series.SetRowValue(viewRowIdx, viewColIdx, step + (series.RowCount * repeat), rendertypes);
                                                }
                                            }
                                            repeat++;
                                        }
                                        col++;
                                        groupIndex++;
                                    }
                                }

                                // For a source of all columns that is not data-only, the block is
                                // copied again upward with l minus Alt, and only if flags remain.
                                if (allColumns && !g)
                                {
                                    int fullCount = e / c;
                                    int remainder = e % c;
                                    l &= ~(global::ModifierFlags.Alt);
                                    if (((int)l) != 0)
                                    {
                                        for (int n = 1; n <= fullCount; n++)
                                        {
                                            CopyRangeWithOptions(a, b, a - (c * n), b, c, d, l, h, m);
                                        }
                                        if (remainder > 0)
                                        {
                                            CopyRangeWithOptions(((a + c) - remainder), b, ((a - (fullCount * c)) - remainder), b, remainder, d, l, h, false);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Restores grouping exactly as in the Left case.
                                if (groupModel != null)
                                {
                                    groupModel.SuspendGrouping = lastSuspend;
                                    if (groupModel.groupsDirty)
                                    {
                                        groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                    }
                                    groupModel.groupsDirty = lastState;
                                }
                            }
                        }
                        return;

                    // Down fills the e rows just below the source. Like Up, it requires a real
                    // row, so c is positive.
                    case FillDirection.Down:
                        if (k != global::ZoomMode.Percent)
                        {
                            // Unless k is Percent, array formulas are cleared over the e rows
                            // starting at a + c.
                            ClearArrayFormulasForRange(a, b, a + c, b, e, d);
                        }
                        // Example a = 2, c = 3, e = 4: fullCount is 1 and remainder is 1. One
                        // block goes to rows 5-7, then the top source row 2 goes to row 8.
                        if (!i)
                        {
                            int fullCount = e / c;
                            int remainder = e % c;
                            for (int n = 1; n <= fullCount; n++)
                            {
                                CopyRangeWithOptions(a, b, a + (c * n), b, c, d, l, h, m);
                            }
                            if (remainder > 0)
                            {
                                CopyRangeWithOptions(a, b, a + ((fullCount + 1) * c), b, remainder, d, l, h, false);
                            }
                        }
                        else
                        {
                            GroupDataModel groupModel = this.dataModel as GroupDataModel;
                            bool lastState = false;
                            bool lastSuspend = false;
                            if (groupModel != null)
                            {
                                lastState = groupModel.groupsDirty;
                                lastSuspend = groupModel.SuspendGrouping;
                                groupModel.SuspendGrouping = true;
                            }
                            try
                            {
                                // Same merged-cell or shape copy step, stepping downward by c
                                // rows.
                                if (flag3 || hasEnhancedShapes)
                                {
                                    rendertypes &= ~(global::ModifierFlags.Alt);
                                    int fullCount = e / c;
                                    int remainder = e % c;
                                    for (int n = 1; n <= fullCount; n++)
                                    {
                                        CopyRangeWithOptions(a, b, a + (c * n), b, c, d, rendertypes, false, m);
                                    }
                                    if (remainder > 0)
                                    {
                                        CopyRangeWithOptions(a, b, a + ((fullCount + 1) * c), b, remainder, d, rendertypes, false, false);
                                    }
                                    if ((l & ~(global::ModifierFlags.Alt)) == 0)
                                    {
                                        needsDefaultEngine = false;
                                    }
                                    else
                                    {
                                        rendertypes = global::ModifierFlags.Shift;
                                    }
                                }
                                bool allColumns = b == -1;
                                if (needsDefaultEngine)
                                {
                                    // FillDirection.Down is passed literally, which equals f in
                                    // this case.
                                    FillSeriesBuilder builder = new FillSeriesBuilder(this, sourceRange, FillDirection.Down, j, allColumns || g);
                                    // Target rows run from just after the source up to, but not
                                    // including, rowStart + e. ValidateFillRange has checked that
                                    // this many rows remain.
                                    int rowStart = sourceRange.Row + sourceRange.RowCount;
                                    int rowEnd = rowStart + e;
                                    int colStart = sourceRange.Column;
                                    int colEnd = sourceRange.Column + sourceRange.ColumnCount;
                                    int col = colStart;
                                    int groupIndex = 0;
                                    while (col < colEnd)
                                    {
                                        FillSeriesList cellValues = builder.GetGroup(groupIndex);
                                        int row = rowStart;
                                        int repeat = 0;
                                        int viewColIdx = GetModelColumnFromViewColumn(col);
                                        while (row < rowEnd)
                                        {
                                            int viewRowIdx = GetModelRowFromViewRow(row);
                                            // Series are visited in forward order, one builder
                                            // group per source column, with the index step +
                                            // RowCount * repeat.
                                            for (int item = 0; (item < cellValues.Count) && (row < rowEnd); item++)
                                            {
                                                IRowLayout series = cellValues.Get(item);
                                                for (int step = 0; (step < series.RowCount) && (row < rowEnd); step++, row++)
                                                {
                                                    viewRowIdx = GetModelRowFromViewRow(row);

                                                    series.SetRowValue(viewRowIdx, viewColIdx, step + (series.RowCount * repeat), rendertypes);
                                                }
                                            }
                                            repeat++;
                                        }
                                        col++;
                                        groupIndex++;
                                    }
                                }
                                // Same trailing block copy for all-columns fills that are not
                                // data-only, stepping downward.
                                if (allColumns && !g)
                                {
                                    int fullCount = e / c;
                                    int remainder = e % c;
                                    l &= ~(global::ModifierFlags.Alt);
                                    if (((int)l) != 0)
                                    {
                                        for (int n = 1; n <= fullCount; n++)
                                        {
                                            CopyRangeWithOptions(a, b, a + (c * n), b, c, d, l, h, m);
                                        }
                                        if (remainder > 0)
                                        {
                                            CopyRangeWithOptions(a, b, a + ((fullCount + 1) * c), b, remainder, d, l, h, false);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Restores grouping exactly as in the Left case.
                                if (groupModel != null)
                                {
                                    groupModel.SuspendGrouping = lastSuspend;
                                    if (groupModel.groupsDirty)
                                    {
                                        groupModel.Group(groupModel.SortInfo, groupModel.GroupComparer);
                                    }
                                    groupModel.groupsDirty = lastState;
                                }
                            }
                        }
                        return;

                    default:
                        // ValidateFillRange has no default case, so an undefined direction passes
                        // it and is rejected here. The outer finally block still runs.
                        throw new InvalidEnumArgumentException("fillDirection", (int)f, typeof(FillDirection));
                }
            }
            finally
            {
                // Walks the recorded tables in reverse, restoring each saved column-name check
                // flag from the same list position and resynchronising the table's column names.
                // This runs on success and on exceptions alike.
                for (int n = ignoreTables.Count - 1; n >= 0; n--)
                {
                    TableView ignoreTable = ignoreTables[n];
                    ignoreTable.IgnoreCheckColumnName = lastIgnoreValueList[n];
                    ignoreTable.SyncColumnNames(true, true, false, true);
                }
            }
        }

        /// <summary>
        /// Decides which features the worksheet should restrict, checks that the direction has room
        /// for e cells, and asks the worksheet whether to stop. Whole-row or whole-column sources
        /// also query the header or footer sheets. Any refusal is thrown through
        /// ActionResultThrower; otherwise the method returns false. Its g is FillRangeCore's
        /// valuesOnly and its h is the modifier flags.
        /// </summary>
        private bool ValidateFillRange(int a, int b, int c, int d, int e, FillDirection f, bool g, global::ModifierFlags h)
        {
            // Starts from the widest restriction set.
            ManipulationOptions iManipulationOptionNone = (ManipulationOptions)(ManipulationOptions.RestrictConditionalFormats |
                                                     ManipulationOptions.RestrictDataValidations |
                                                     ManipulationOptions.RestrictFreeTextBoxes |
                                                     ManipulationOptions.RestrictHyperlinks |
                                                     ManipulationOptions.RestrictMergedCells |
                                                     ManipulationOptions.RestrictTables |
                                                     ManipulationOptions.RestrictOutline |
                                                     ManipulationOptions.RestrictNamedRanges |
                                                     ManipulationOptions.RestrictCustomSorting);
            // A values-only fill starts from merged cells alone.
            if (g)
            {
                iManipulationOptionNone = ManipulationOptions.RestrictMergedCells;
            }
            // Traces of the public calls: dataOnly false gives g false and h = Control | Alt,
            // which keeps the full set. dataOnly true gives g true and h = Control, which falls to
            // the g branch and yields merged cells plus hyperlinks, free text boxes, tables and
            // outline.
            if (h == global::ModifierFlags.Shift)
            {
                // With Shift and a fill that is not values-only, only merged cells and conditional
                // formats are restricted. With Shift and values-only, the set stays at merged
                // cells alone.
                if (!g)
                {
                    iManipulationOptionNone = ManipulationOptions.RestrictMergedCells |
                                              ManipulationOptions.RestrictConditionalFormats;
                }
            }
            else if (h == (global::ModifierFlags.Control | global::ModifierFlags.Alt))
            {
                // Control | Alt adds four restrictions to whichever set was chosen above.
                iManipulationOptionNone |= ManipulationOptions.RestrictHyperlinks |
                                           ManipulationOptions.RestrictFreeTextBoxes |
                                           ManipulationOptions.RestrictTables |
                                           ManipulationOptions.RestrictOutline;
            }
            else if (g)
            {
                // Values-only fills with other flags add the same four restrictions to merged
                // cells.
                iManipulationOptionNone |= ManipulationOptions.RestrictHyperlinks |
                                           ManipulationOptions.RestrictFreeTextBoxes |
                                           ManipulationOptions.RestrictTables |
                                           ManipulationOptions.RestrictOutline;
            }
            else
            {
                // Any remaining combination that is not values-only resets to the full set.
                iManipulationOptionNone = (ManipulationOptions)(ManipulationOptions.RestrictConditionalFormats |
                                                     ManipulationOptions.RestrictDataValidations |
                                                     ManipulationOptions.RestrictFreeTextBoxes |
                                                     ManipulationOptions.RestrictHyperlinks |
                                                     ManipulationOptions.RestrictMergedCells |
                                                     ManipulationOptions.RestrictTables |
                                                     ManipulationOptions.RestrictOutline |
                                                     ManipulationOptions.RestrictNamedRanges |
                                                     ManipulationOptions.RestrictCustomSorting);
            }

            // A grouped data model overrides every choice above for fills that are not
            // values-only, leaving only hyperlinks, free text boxes, tables and outline
            // restricted.
            if (!g && this.dataModel is GroupDataModel)
            {
                iManipulationOptionNone = ManipulationOptions.RestrictHyperlinks |
                                          ManipulationOptions.RestrictFreeTextBoxes |
                                          ManipulationOptions.RestrictTables |
                                          ManipulationOptions.RestrictOutline;
            }

            // Left and Right reject a column of -1, and Up and Down reject a row of -1. So this
            // flag means an all-rows source in the horizontal cases and an all-columns source in
            // the vertical cases.
            bool ignoreMerge = a == -1 || b == -1;

            switch (f)
            {
                case FillDirection.Left:
                    // Left needs a real column with at least e columns to its left. Example: b = 3
                    // allows e up to 3.
                    if (b == -1)
                    {
                        throw new ArgumentOutOfRangeException("column");
                    }
                    if (b < e)
                    {
                        throw new ArgumentOutOfRangeException("fillCount");
                    }
                    Type unsupportedTargetType1;
                    string restriction1;
                    // The worksheet is asked with b - d as the target column and an extent of c
                    // rows by e columns.
                    if (worksheet.ShouldStopFillRange(a, b, a, b - d, c, e, iManipulationOptionNone, out unsupportedTargetType1, out restriction1))
                    {
                        ActionResultThrower.ThrowException(restriction1, unsupportedTargetType1);
                    }
                    // For an all-rows source, the column header and column footer sheets are asked
                    // the same question.
                    if (ignoreMerge)
                    {
                        if ((worksheet.ColumnHeaderSheet as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(a, b, a, b - d, c, e, iManipulationOptionNone, out unsupportedTargetType1, out restriction1))
                        {
                            ActionResultThrower.ThrowException(restriction1, unsupportedTargetType1);
                        }
                        if ((worksheet.ColumnFooterSheet as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(a, b, a, b - d, c, e, iManipulationOptionNone, out unsupportedTargetType1, out restriction1))
                        {
                            ActionResultThrower.ThrowException(restriction1, unsupportedTargetType1);
                        }
                    }
                    break;

                case FillDirection.Right:
                    if (b == -1)
                    {
                        throw new ArgumentOutOfRangeException("column");
                    }
                    // Right needs at least e columns after the source. Example: ColumnCount 20, b
                    // = 10 and d = 3 leave 7, so e = 8 throws.
                    if ((ColumnCount - b - d) < e)
                    {
                        throw new ArgumentOutOfRangeException("fillCount");
                    }
                    Type unsupportedTargetType2;
                    string restriction2;
                    if (worksheet.ShouldStopFillRange(a, b, a, b + d, c, e, iManipulationOptionNone, out unsupportedTargetType2, out restriction2))
                    {
                        ActionResultThrower.ThrowException(restriction2, unsupportedTargetType2);
                    }
                    if (ignoreMerge)
                    {
                        if ((worksheet.ColumnHeaderSheet as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(a, b, a, b + d, c, e, iManipulationOptionNone, out unsupportedTargetType2, out restriction2))
                        {
                            ActionResultThrower.ThrowException(restriction2, unsupportedTargetType2);
                        }
                        if ((worksheet.ColumnFooterSheet as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(a, b, a, b + d, c, e, iManipulationOptionNone, out unsupportedTargetType2, out restriction2))
                        {
                            ActionResultThrower.ThrowException(restriction2, unsupportedTargetType2);
                        }
                    }
                    break;

                case FillDirection.Up:
                    if (a == -1)
                    {
                        throw new ArgumentOutOfRangeException("row");
                    }
                    // Up needs at least e rows above the source. Example: a = 4 allows e up to 4.
                    if (a < e)
                    {
                        throw new ArgumentOutOfRangeException("fillCount");
                    }
                    Type unsupportedTargetType3;
                    string restriction3;
                    if (worksheet.ShouldStopFillRange(a, b, a - c, b, e, d, iManipulationOptionNone, out unsupportedTargetType3, out restriction3))
                    {
                        ActionResultThrower.ThrowException(restriction3, unsupportedTargetType3);
                    }
                    // For an all-columns source, only the row header sheet is asked as well.
                    if (ignoreMerge)
                    {
                        if ((worksheet.RowHeaderSheet as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(a, b, a - c, b, e, d, iManipulationOptionNone, out unsupportedTargetType3, out restriction3))
                        {
                            ActionResultThrower.ThrowException(restriction3, unsupportedTargetType3);
                        }
                    }
                    break;

                case FillDirection.Down:
                    if (a == -1)
                    {
                        throw new ArgumentOutOfRangeException("row");
                    }
                    // Down needs at least e rows after the source. Example: RowCount 100, a = 90
                    // and c = 5 leave 5.
                    if ((RowCount - a - c) < e)
                    {
                        throw new ArgumentOutOfRangeException("fillCount");
                    }
                    Type unsupportedTargetType4;
                    string restriction4;
                    if (worksheet.ShouldStopFillRange(a, b, a + c, b, e, d, iManipulationOptionNone, out unsupportedTargetType4, out restriction4))
                    {
                        ActionResultThrower.ThrowException(restriction4, unsupportedTargetType4);
                    }
                    if (ignoreMerge)
                    {
                        if ((worksheet.RowHeaderSheet as GrapeCity.Spreadsheet.Worksheet).ShouldStopFillRange(a, b, a + c, b, e, d, iManipulationOptionNone, out unsupportedTargetType4, out restriction4))
                        {
                            ActionResultThrower.ThrowException(restriction4, unsupportedTargetType4);
                        }
                    }
                    break;
            }
            // Reached only when no check has thrown.
            return false;
        }

        /// <summary>
        /// Returns true when the sheet's DefaultRowFilter auto filter, or any table's auto filter,
        /// has a non-empty result. Tables are scanned in order and the first match ends the scan.
        /// FillRangeRespectingFilters uses this for horizontal fills.
        /// </summary>
        private bool HasAppliedAutoFilter()
        {
            if (this.rowFilter != null && this.rowFilter is DefaultRowFilter dfr)
            {
                RangeAutoFilter spreadCommonAutoFilter = dfr.SpreadCommonAutoFilter;
                if (spreadCommonAutoFilter != null && !spreadCommonAutoFilter.IsResultEmpty())
                    return true;
            }

            GrapeCity.Spreadsheet.Tables tables = this.Worksheet.Tables;
            for (int index = 0, count = tables.Count; index < count; ++index)
            {
                RangeAutoFilter spreadCommonFilter = (RangeAutoFilter)tables[index].AutoFilter;
                if (spreadCommonFilter != null && !spreadCommonFilter.IsResultEmpty())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the same filters as HasAppliedAutoFilter but tests FilterMode instead of whether
        /// the result is empty, so the two answers can differ for the same sheet.
        /// </summary>
        internal bool IsAnyFilterApplied
        {
            get
            {
                if (this.rowFilter != null && this.rowFilter is DefaultRowFilter dfr)
                {
                    RangeAutoFilter spreadCommonAutoFilter = dfr.SpreadCommonAutoFilter;
                    if (spreadCommonAutoFilter != null && spreadCommonAutoFilter.FilterMode)
                        return true;
                }

                GrapeCity.Spreadsheet.Tables tables = this.Worksheet.Tables;
                for (int index = 0, count = tables.Count; index < count; ++index)
                {
                    RangeAutoFilter spreadCommonFilter = (RangeAutoFilter)tables[index].AutoFilter;
                    if (spreadCommonFilter != null && spreadCommonFilter.FilterMode)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Fills like FillRangeCore but leaves filtered-out rows untouched. Vertical fills copy one
        /// row at a time, skipping hidden rows in both source and target. Horizontal fills call
        /// FillRangeCore once per visible row when an auto filter has a result. Tables whose header
        /// row falls in the fill area have column-name checking turned off until the fill ends.
        /// </summary>
        internal void FillRangeRespectingFilters(int a, int b, int c, int d, int e, FillDirection f, bool g, bool h, bool i, CustomFillSeriesList j, global::ZoomMode k, global::ModifierFlags l)
        {
            // These are the same bounds checks as in FillRangeCore. They run before any table flag
            // is changed, so a throw here leaves nothing to restore.
            if ((a < -1) || (this.RowCount <= a))
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if ((b < -1) || (this.ColumnCount <= b))
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (a != -1)
            {
                if ((c <= 0) || (this.RowCount < (a + c)))
                {
                    throw new ArgumentOutOfRangeException("rowCount");
                }
            }
            if (b != -1)
            {
                if ((d <= 0) || (this.ColumnCount < (b + d)))
                {
                    throw new ArgumentOutOfRangeException("columnCount");
                }
            }
            if (e < 0)
            {
                throw new ArgumentOutOfRangeException("fillCount");
            }

            // Here ignoreMerge looks only at a. An all-rows source is walked from row 0, and c ==
            // -1 is read as the full RowCount.
            bool ignoreMerge = a == -1;
            int iRowCount = (c == -1) ? this.RowCount : c;
            int iRowStart = (a == -1) ? 0 : a;

            FarPoint.Win.Spread.Model.CellRange fillRange = GetFillRange(a, b, c, d, e, f);
            // ts lists the tables overlapping the fill range. It is null when fillRange is null or
            // the sheet has no tables.
            List<FarPoint.Win.Spread.Model.ITableRange> ts = fillRange == null ? null : this.tableRanges3.TableCount > 0 ? this.TableViewManager.Find(fillRange.Row, fillRange.Column, fillRange.RowCount, fillRange.ColumnCount) : null;
            List<TableView> ignoreTables = new List<TableView>();
            List<bool> lastIgnoreValueList = new List<bool>();
            try
            {
                if (ts != null)
                {
                    // Each table whose header row lies inside the fill rows is recorded, with its
                    // old flag saved at the same list position for the finally block. Example:
                    // fill rows 5 to 9 (Row 5, RowCount 5) and header row 7 give 5 <= 7 < 10, so
                    // the table is recorded.
                    foreach (TableView t in ts)
                    {
                        if (fillRange.Row <= t.HeaderRowIndex && t.HeaderRowIndex < fillRange.Row + fillRange.RowCount)
                        {
                            lastIgnoreValueList.Add(t.IgnoreCheckColumnName);
                            t.IgnoreCheckColumnName = true;
                            ignoreTables.Add(t);
                        }
                    }
                }

                switch (f)
                {
                    case FillDirection.Up:
                    case FillDirection.Down:
                        {
                            // rowIndex is the offset of the next source row, starting at the
                            // source edge nearest the target. index is the next target row, just
                            // past the source.
                            bool isUp = f == FillDirection.Up;
                            int rowIndex = isUp ? c - 1 : 0;
                            int index = isUp ? a - 1 : a + c;
                            // Filtering is assumed whenever rowFilter is not an IRowFilter2,
                            // including when it is null, and the row-by-row copy runs. Only an
                            // IRowFilter2 that reports no filter sends the fill to FillRangeCore,
                            // which is the only way a series fill happens here.
                            bool filterExist = this.rowFilter is IRowFilter2 rf2 ? rf2.IsAnyFilterApplied() : true;
                            if (filterExist)
                            {
                                // n counts target rows walked, not rows written: a filtered-out
                                // target still uses one of the e steps. Example Down with a = 5, c
                                // = 2, e = 4 and row 8 filtered: rows 7, 9 and 10 receive source
                                // rows 5, 6 and 5, and row 8 is skipped.
                                for (int n = 0; n < e; n++)
                                {
                                    if ((this.RowFilter != null) && this.RowFilter.IsRowFilteredOut(index))
                                    {
                                        if (isUp)
                                        {
                                            index--;
                                        }
                                        else
                                        {
                                            index++;
                                        }
                                        continue;
                                    }

                                    // Filtered-out source rows are skipped by wrapping rowIndex
                                    // within 0 to c - 1, so the visible source rows repeat in
                                    // their order.
                                    while ((this.RowFilter != null) && this.RowFilter.IsRowFilteredOut(a + rowIndex))
                                    {
                                        if (isUp)
                                        {
                                            rowIndex--;
                                            if (rowIndex < 0)
                                            {
                                                rowIndex = c - 1;
                                            }
                                        }
                                        else
                                        {
                                            rowIndex++;
                                            if (rowIndex == c)
                                            {
                                                rowIndex = 0;
                                            }
                                        }
                                    }
                                    // Copies one row of d columns, passing valuesOnly and false as
                                    // the last argument. The series flag and custom list are not
                                    // used on this path.
                                    this.CopyRangeWithOptions(a + rowIndex, b, index, b, 1, d, l, h, false);
                                    // Advances both cursors. Up wraps rowIndex from below 0 back
                                    // to c - 1, and Down wraps it from c back to 0.
                                    if (isUp)
                                    {
                                        rowIndex--;
                                        index--;
                                        if (rowIndex < 0)
                                        {
                                            rowIndex = c - 1;

                                        }
                                    }
                                    else
                                    {
                                        index++;
                                        rowIndex++;
                                        if (rowIndex >= c)
                                        {
                                            rowIndex = 0;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Passes true as the last argument, so FillRangeCore also probes
                                // the source for enhanced shapes.
                                FillRangeCore(a, b, c, d, e, f, g, h, i, j, k, l, true);
                            }
                        }
                        break;
                    case FillDirection.Right:
                    case FillDirection.Left:
                        {
                            // Conditional formatting is handled separately only for fills of all
                            // rows that are not data-only, when conditionalFormatting supports
                            // IRangeSupport and no auto filter has a result. It is suspended
                            // during the fill and copied column by column afterwards.
                            IRangeSupport range = conditionalFormatting as IRangeSupport;
                            bool range_put = !g && range != null && ignoreMerge;
                            bool filterExist = this.HasAppliedAutoFilter();
                            if (range_put && filterExist)
                                range_put = false;
                            if (range_put)
                                conditionalFormatting.Suspend();

                            // With an auto filter result, FillRangeCore runs once per visible row
                            // with a row count of 1, so hidden rows keep their cells. Example:
                            // iRowStart 0 and iRowCount 4 with row 2 filtered fill rows 0, 1 and
                            // 3.
                            if (filterExist)
                            {
                                int rowEnd = iRowCount;
                                for (int r = 0; r < rowEnd; r++)
                                {
                                    if (this.RowFilter == null || !this.RowFilter.IsRowFilteredOut(iRowStart + r))
                                        FillRangeCore(iRowStart + r, b, 1, d, e, f, g, h, i, j, k, l, true);
                                }
                            }
                            else
                                FillRangeCore(a, b, c, d, e, f, g, h, i, j, k, l, true);

                            if (range_put)
                            {
                                conditionalFormatting.Resume();
                                // Copies conditional formats for all rows using the block
                                // arithmetic of the copy fill: full blocks of d columns at steps
                                // of plus or minus d, then a remainder. Example Right with b = 2,
                                // d = 3, e = 7: blocks go to columns 5 and 8, and one column goes
                                // from 2 to 11.
                                int dataCount = e / d;
                                int remain = e % d;
                                int rIncrement = f == FillDirection.Right ? d : -d;
                                for (int rCount = 1; rCount <= dataCount; rCount++)
                                    range.Copy(-1, b, -1, b + rIncrement * rCount, -1, d);

                                if (remain > 0)
                                {
                                    // Left copies the rightmost remain columns of the source to
                                    // just past the last full block. Right copies the leftmost
                                    // remain columns.
                                    if (f == FillDirection.Left)
                                        range.Copy(-1, (b + d) - remain, -1, (b - dataCount * d) - remain, -1, remain);
                                    else
                                        range.Copy(-1, b, -1, b + (dataCount + 1) * d, c, remain);
                                }
                            }
                        }
                        break;
                }
            }
            finally
            {
                // Restores each recorded table's column-name check flag in reverse order and
                // resynchronises its column names, whether the fill succeeded or threw.
                for (int n = ignoreTables.Count - 1; n >= 0; n--)
                {
                    TableView ignoreTable = ignoreTables[n];
                    ignoreTable.IgnoreCheckColumnName = lastIgnoreValueList[n];
                    ignoreTable.SyncColumnNames(true, true, false, true);
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
