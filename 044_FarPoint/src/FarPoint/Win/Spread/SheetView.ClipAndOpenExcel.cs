/*
 * Handles the clipboard-text, model-replacement and Excel-import members of SheetView. SetClip and
 * SetClipValue clamp a range to the data model and hand tab-separated text to PasteClipText.
 * PasteClipText splits that text into column-header, body, column-footer and row-header parts, and
 * hands each part to SpreadSerializer.PasteTextToCells. The Models setter validates a complete
 * DocumentModels set and copies it in while layout is suspended, then resynchronises axes, styles,
 * containers and owners. The OpenExcel overloads check their input, reuse or create a single
 * ExcelIoHandler in sheetHost, and report success as a bool instead of throwing.
 */
using System;
using System.ComponentModel;
using System.IO;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Removes spans that overlap a range from whichever span models implement IRangeSupport.
        /// The rowSpan, columnSpan, rows and columns flags choose which of the four models are
        /// cleared. For a single cell, the cell's own RowSpan and ColumnSpan set the size of the
        /// area cleared. For a larger range, the range's own counts are used.
        /// </summary>
        void ClearSpanRanges(CellInfoRange range, int row, int column, int rowCount, int columnCount, bool rowSpan, bool columnSpan, bool rows, bool columns)
        {
            // Copy of rowSpan, so the column footer is cleared under the same condition as the
            // column header.
            bool cs = rowSpan;
            // Each flag records whether a span model can clear by range; a model without
            // IRangeSupport is skipped.
            bool rsm = (this.spanModel is IRangeSupport);
            bool chm = (this.columnHeaderSpanModel is IRangeSupport);
            bool cfm = (this.columnFooterSpanModel is IRangeSupport);
            bool rhm = (this.rowHeaderSpanModel is IRangeSupport);

            int rs;
            int cps;
            // A 1x1 range may be the anchor of a merged cell, so its span size is read from the
            // CellInfo and used in place of 1x1.
            if ((rowCount == 1) && (columnCount == 1))
            {
                CellInfo cell = range[0, 0];
                if (cell != null)
                {
                    rs = cell.RowSpan;
                    cps = cell.ColumnSpan;
                }
                else
                {
                    return;
                }
                // A plain cell with no span has nothing to clear.
                if ((rs == 1) && (cps == 1))
                {
                    return;
                }
            }
            else
            {
                // For a multi-cell range, the requested counts are the area to clear, whatever
                // spans the cells hold.
                rs = rowCount;
                cps = columnCount;
            }
            // Only reached by a 1x1 range when it carries a span. Any other shape of range always
            // passes.
            if ((rs != 1) || (cps != 1))
            {
                // The body span model is cleared only when neither whole rows nor whole columns
                // are selected.
                if (rsm && !rows && !columns)
                {
                    ((IRangeSupport)this.spanModel).Clear(row, column, rs, cps);
                }
                // Header and footer clears pass -1 as the row and row count, covering every header
                // row across the cps columns that start at column.
                if (rowSpan && chm)
                {
                    ((IRangeSupport)this.columnHeaderSpanModel).Clear(-1, column, -1, cps);
                }
                if (cs && cfm)
                {
                    ((IRangeSupport)this.columnFooterSpanModel).Clear(-1, column, -1, cps);
                }
                // Row header clears use -1 for the column and column count, covering every
                // row-header column across the rs rows that start at row.
                if (columnSpan && rhm)
                {
                    ((IRangeSupport)this.rowHeaderSpanModel).Clear(row, -1, rs, -1);
                }
            }
        }

        /// <summary>
        /// Public entry point that pastes text with both ignore flags off. It behaves like
        /// SetClipValue, which turns them on.
        /// </summary>
        public void SetClip(int row, int column, int rowCount, int columnCount, string value)
        {
            SetClipRange(row, column, rowCount, columnCount, value, false);
        }

        /// <summary>
        /// The binary argument is not read here. Null text is ignored without error. Counts of -1,
        /// or counts that run past the data model, are cut back to the cells that remain.
        /// </summary>
        internal void SetClipRange(int row, int column, int rowCount, int columnCount, string value, bool binary)
        {
            if (value == null)
                return;

            ValidateRangeArguments(row, column, rowCount, columnCount);
            // Example: with 10 data columns, column 7 and columnCount 5 (or -1), columnCount
            // becomes 10 - 7 = 3.
            if ((columnCount == -1) || (columnCount > this.dataModel.ColumnCount - column))
                columnCount = this.dataModel.ColumnCount - column;
            if ((rowCount == -1) || (rowCount > this.dataModel.RowCount - row))
                rowCount = this.dataModel.RowCount - row;

            CellRange range = new CellRange(row, column, rowCount, columnCount);
            // The last two arguments pass ignoreRow and ignoreColumn as false through to every
            // PasteTextToCells call.
            PasteClipText(value, range, false, false);
        }

        /// <summary>
        /// Commits a pending edit on the bound item for a row, but only for paste modes that write
        /// values. Failures go through the views' edit-error event.
        /// </summary>
        void EndEditOnPaste(ClipboardPasteOptions pasteOptions, int row, int sheetRow)
        {
            // Paste modes that carry only formatting leave the bound item untouched.
            if ((pasteOptions == ClipboardPasteOptions.All) || (pasteOptions == ClipboardPasteOptions.Values))
            {
                var dataModel = Models.Data as IEditableObjectSupport;
                if (dataModel != null)
                {
                    try
                    {
                        // row indexes the data model's items. sheetRow is only passed to the error
                        // event.
                        var item = dataModel.GetItem(row);
                        if (item != null)
                        {
                            item.EndEdit();
                        }
                    }
                    catch (Exception ex)
                    {
                        // With the group bar visible, the error is always rethrown wrapped and no
                        // event is raised.
                        string msg = SpreadResources.Strings.GetString("RalraNo.ClipboardPasteError");
                        if (isGroupBarVisible)
                            throw new Exception(msg, ex);

                        foreach (SpreadView sv in this.spreadViews)
                        {
                            // Each view gets a chance to handle the error. The first view whose
                            // handler returns false stops the loop with a wrapped exception.
                            if (!sv.Owner.RaiseEditError(sv, false, EditError.ActionAbort, sheetRow, -1, msg, ex, false))
                            {
                                throw new Exception(msg, ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits clipboard text into areas and pastes each one. A Row of -1 means every row,
        /// including column-header and visible footer rows. A Column of -1 means every column,
        /// including row-header columns. Each PasteTextToCells call has its own empty catch, so a
        /// failing area does not stop the ones after it. Null or empty text does nothing.
        /// </summary>
        void PasteClipText(string value, CellRange range, bool ignoreRow, bool ignoreColumn)
        {
            if (value != null && value.Length > 0)
            {
                // Line endings are normalized before splitting, so that "\r\n" can serve as the
                // only row separator.
                value = FarPoint.Win.Spread.Model.SpreadSerializer.NormalizeNewLines(value);
                CellRange selRange = range;
                // selColumn means the range spans all columns (Column is -1); selRow means it
                // spans all rows (Row is -1).
                bool selColumn = range.Column == -1;
                bool selRow = range.Row == -1;
                int rowCount = 0;
                int columnCount = 0;
                // The counts that come back are overwritten just below. Only the text it returns
                // is used.
                value = PrepareClipboardText(ClipboardPasteOptions.AsString, value, ref rowCount, ref columnCount);
                // Example: 20 rows, 2 header rows and a visible 1-row footer give rowCount = 23
                // when Row is -1.
                if (selRange.Row == -1)
                    rowCount = this.RowCount + this.ColumnHeader.RowCount + (this.ColumnFooter.Visible ? this.ColumnFooter.RowCount : 0);
                else
                    rowCount = selRange.RowCount;
                // With Column -1, row-header columns are added to the sheet's columns.
                if (selRange.Column == -1)
                    columnCount = this.ColumnCount + this.RowHeader.ColumnCount;
                else
                    columnCount = selRange.ColumnCount;
                string[] rows;
                string[] cells;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                int i;
                int j;
                int colHeaderRows = ColumnHeaderRowCount;
                int rowHeaderCols = RowHeaderColumnCount;
                int maxNumCol = 0;
                int rowOffsetHeader = 0;
                int row = 0;
                int column = 0;
                // An index of -1 becomes 0, so pasting starts at the top-left cell.
                row = selRange.Row > -1 ? selRange.Row : 0;
                column = selRange.Column > -1 ? selRange.Column : 0;

                // Each element is one line of the clipboard text. The header, footer and
                // row-header steps pick their lines out of this array by position.
                rows = FarPoint.Win.Spread.Model.SpreadSerializer.FlattenTextRows(value, "\r\n", "\t", null);
                // Last line index plus one that the row-header pass reads. Footer lines are taken
                // off it below.
                int actualLength = rows.Length;

                // Whole-row pastes first route the leading lines to the column header and any
                // lines past the body to the footer. value is then rebuilt to hold only the body
                // lines.
                if (selRow)
                {
                    try
                    {
                        // At most ColumnHeaderRowCount leading lines go to header row 0 onward,
                        // with the flag set to the header position.
                        int len = Math.Min(rows.Length, colHeaderRows);
                        for (i = 0; i < len; i++)
                            sb.AppendLine(rows[i]);
                        FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToCells(this, 0, column, len, columnCount, ignoreColumn, false, true, false, sb.ToString(), "\r\n", "\t", null, false, false, ignoreRow, false, false, false);
                        // rowCount now counts only the body and footer rows still to be filled.
                        rowCount -= len;
                        len = rows.Length;
                        sb = new System.Text.StringBuilder();
                        value = null;

                        var columnFooterOffset = ColumnFooterVisible ? this.ColumnFooter.RowCount : 0;
                        // With no lines beyond the header, only the header paste happens: the
                        // return skips the row-header and body pastes.
                        if (len - colHeaderRows > 0)
                        {
                            int cfBegin = Math.Min(RowCount + colHeaderRows, len);
                            for (int cfIter = cfBegin; cfIter < len; cfIter++)
                            {
                                sb.AppendLine(rows[cfIter]);
                            }

                            // Only as many footer lines as visible footer rows are pasted. In the
                            // example, 1 footer row gives cfRows = 1 even though two lines were
                            // collected.
                            var cfRows = Math.Min(columnFooterOffset, len - cfBegin);
                            actualLength -= cfRows;
                            value = sb.ToString();
                            FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToCells(this, 0, column, cfRows, columnCount, ignoreColumn, false, false, true, sb.ToString(), "\r\n", "\t", null, false, false, ignoreRow, false, false, false);

                            len = cfBegin;
                            rowCount -= cfRows;
                            sb = new System.Text.StringBuilder();
                            value = null;
                            // Rebuilds the body from lines colHeaderRows up to cfBegin - 1. The
                            // last line is appended without a trailing newline, so no empty extra
                            // row is pasted.
                            len--;
                            for (i = colHeaderRows; i < len; i++)
                            {
                                sb.AppendLine(rows[i]);
                            }
                            if (colHeaderRows < len + 1)
                            {
                                sb.Append(rows[len]);
                            }
                            value = sb.ToString();
                            // Later row-header splitting skips the header lines already pasted.
                            rowOffsetHeader = colHeaderRows;
                        }
                        else
                        {
                            return;
                        }
                    }
                    catch
                    {
                    }
                }
                // Whole-column pastes split each line into leading row-header cells and remaining
                // body cells. The two parts are pasted separately.
                if (selColumn)
                {
                    try
                    {
                        System.Text.StringBuilder rowHeaderBuilder = new System.Text.StringBuilder();
                        sb = new System.Text.StringBuilder();
                        // Starts after any header lines and stops before any footer lines removed
                        // from actualLength.
                        for (i = rowOffsetHeader; i < actualLength; i++)
                        {
                            cells = FarPoint.Win.Spread.Model.SpreadSerializer.SplitFirstRow(rows[i], "\r\n", "\t", null);
                            maxNumCol = Math.Max(maxNumCol, cells.Length);
                            // The first min(cells, RowHeaderColumnCount) cells become row-header
                            // text joined by tabs, with no trailing tab. Example: one header
                            // column and "A\tB\tC" give "A".
                            int headerMaxIndex = Math.Min(cells.Length, rowHeaderCols);
                            int headerMax = headerMaxIndex - 1;
                            for (j = 0; j < headerMaxIndex; j++)
                            {
                                sb.Append(cells[j]);
                                if (j < headerMax)
                                    sb.Append("\t");
                            }
                            headerMaxIndex = cells.Length;
                            headerMax = headerMaxIndex - 1;
                            // Cells from the row-header width onward form the body line. In the
                            // example this is "B\tC".
                            for (j = Math.Min(cells.Length, rowHeaderCols); j < headerMaxIndex; j++)
                            {
                                rowHeaderBuilder.Append(cells[j]);
                                if (j < headerMax)
                                    rowHeaderBuilder.Append("\t");
                            }
                            // Both builders break lines together, except after the last one, so
                            // their rows stay aligned.
                            if (i != actualLength - 1)
                            {
                                sb.AppendLine();
                                rowHeaderBuilder.AppendLine();
                            }
                        }
                        // value now holds only the body cells. This text replaces the body text
                        // built in the header step.
                        value = rowHeaderBuilder.ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        // The row-header width is capped by the widest line seen, so short
                        // clipboard rows do not clear extra header columns.
                        FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToCells(this, row, 0, rowCount, Math.Min(maxNumCol, rowHeaderCols), ignoreColumn, true, false, false, sb.ToString(), "\r\n", "\t", null, false, false, ignoreRow, false, false, false);
                    }
                    catch { }
                }
                try
                {
                    // The body paste, reached by every path that does not return early. value may
                    // be the original text, the header-trimmed text or the row-header-trimmed
                    // text.
                    FarPoint.Win.Spread.Model.SpreadSerializer.PasteTextToCells(this, row, column, rowCount, columnCount, ignoreColumn, false, false, false, value, "\r\n", "\t", null, false, false, ignoreRow, false, false, false);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Like SetClip, but passes true for both ignoreRow and ignoreColumn, which
        /// PasteTextToCells receives on every call.
        /// </summary>
        public void SetClipValue(int row, int column, int rowCount, int columnCount, string value)
        {
            if (value == null)
                return;

            ValidateRangeArguments(row, column, rowCount, columnCount);
            if ((columnCount == -1) || (columnCount > this.dataModel.ColumnCount - column))
                columnCount = this.dataModel.ColumnCount - column;
            if ((rowCount == -1) || (rowCount > this.dataModel.RowCount - row))
                rowCount = this.dataModel.RowCount - row;

            CellRange range = new CellRange(row, column, rowCount, columnCount);
            // Same clamping as SetClipRange; only the two ignore flags differ.
            PasteClipText(value, range, true, true);
        }

        /// <summary>
        /// Gets or sets the collection of models associated with this <see cref="T:FarPoint.Win.Spread.SheetView"/>.
        /// </summary>
        /// <value>The document models.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public DocumentModels Models
        {
            get
            { return documentModels; }
            // Replaces every model in place in the existing documentModels object rather than
            // keeping the passed object. Layout of all owners is suspended for the whole swap and
            // resumed at the end.
            set
            {
                // Assert we haven't destroyed anything
                if (value == null)
                    throw new ArgumentNullException("value");
                // Each required model is checked before any state changes. ColumnFilterBar and the
                // three container properties are optional and handled below.
                if (value.ColumnAxis == null)
                    throw new ArgumentNullException("value.ColumnAxis");
                if (value.ColumnHeaderData == null)
                    throw new ArgumentNullException("value.ColumnHeaderData");
                if (value.ColumnFooterData == null)
                    throw new ArgumentNullException("value.ColumnFooterData");
                if (value.ColumnHeaderRowAxis == null)
                    throw new ArgumentNullException("value.ColumnHeaderRowAxis");
                if (value.ColumnFooterRowAxis == null)
                    throw new ArgumentNullException("value.ColumnFooterRowAxis");
                if (value.ColumnHeaderSpan == null)
                    throw new ArgumentNullException("value.ColumnHeaderSpan");
                if (value.ColumnFooterSpan == null)
                    throw new ArgumentNullException("value.ColumnFooterSpan");
                if (value.ColumnHeaderStyle == null)
                    throw new ArgumentNullException("value.ColumnHeaderStyle");
                if (value.ColumnFooterStyle == null)
                    throw new ArgumentNullException("value.ColumnFooterStyle");
                if (value.Data == null)
                    throw new ArgumentNullException("value.Data");
                if (value.RowAxis == null)
                    throw new ArgumentNullException("value.RowAxis");
                if (value.RowHeaderColumnAxis == null)
                    throw new ArgumentNullException("value.RowHeaderColumnAxis");
                if (value.RowHeaderData == null)
                    throw new ArgumentNullException("value.RowHeaderData");
                if (value.RowHeaderSpan == null)
                    throw new ArgumentNullException("value.RowHeaderSpan");
                if (value.RowHeaderStyle == null)
                    throw new ArgumentNullException("value.RowHeaderStyle");
                if (value.Selection == null)
                    throw new ArgumentNullException("value.Selection");
                if (value.Span == null)
                    throw new ArgumentNullException("value.Span");
                if (value.Style == null)
                    throw new ArgumentNullException("value.Style");
                if (value.RangeGroupModel == null)
                    throw new ArgumentNullException("value.RangeGroupModel");
                if (value.SheetCornerData == null)
                    throw new ArgumentNullException("value.SheetCornerData");
                if (value.SheetCornerSpan == null)
                    throw new ArgumentNullException("value.SheetCornerSpan");
                if (value.SheetCornerStyle == null)
                    throw new ArgumentNullException("value.SheetCornerStyle");

                // Ensure the same collection is being used
                if (value.SheetCornerStyle is INamedStyleSupport && ((INamedStyleSupport)value.SheetCornerStyle).NamedStyles == null)
                    ((INamedStyleSupport)value.SheetCornerStyle).NamedStyles = namedStyles;

                // Suspend updating
                foreach (SpreadView view in this.spreadViews)
                {
                    // Every owner suspended here is resumed with ResumeLayout(true) in the loop at
                    // the end of the setter.
                    if (view.Owner != null)
                        view.Owner.SuspendLayout();
                }

                // Clear cached sheet style
                worksheet.ClearCachedSheetStyle(false);

                // Conditional formats from the old models are cleared here. The new set is
                // installed further down from value.ConditionalFormattingModel.
                ClearConditionalFormatings();

                // isFreezing stays true while the models are swapped. It is checked before the row
                // filter is reapplied.
                isFreezing = true;

                // Set all models
                documentModels.Data = value.Data;
                documentModels.ColumnHeaderData = value.ColumnHeaderData;
                documentModels.ColumnFooterData = value.ColumnFooterData;
                documentModels.RowHeaderData = value.RowHeaderData;
                documentModels.ColumnAxis = value.ColumnAxis;
                documentModels.ColumnHeaderRowAxis = value.ColumnHeaderRowAxis;
                documentModels.ColumnFooterRowAxis = value.ColumnFooterRowAxis;
                documentModels.ColumnHeaderSpan = value.ColumnHeaderSpan;
                documentModels.ColumnFooterSpan = value.ColumnFooterSpan;
                documentModels.ColumnHeaderStyle = value.ColumnHeaderStyle;
                // With no supplied filter bar, a new one is built for the current data model's
                // column count and this sheet's named styles.
                if (value.ColumnFilterBar != null)
                {
                    documentModels.FilterBar = value.ColumnFilterBar;
                }
                else
                {
                    documentModels.FilterBar = new FilterBar(this, dataModel.ColumnCount, NamedStyles);
                }

                documentModels.ColumnFooterStyle = value.ColumnFooterStyle;
                documentModels.RowAxis = value.RowAxis;
                documentModels.RowHeaderColumnAxis = value.RowHeaderColumnAxis;
                documentModels.RowHeaderSpan = value.RowHeaderSpan;
                documentModels.RowHeaderStyle = value.RowHeaderStyle;
                documentModels.Span = value.Span;
                IMapper mapper;
                // When the data model is an IMapper and the style model wraps a sheet style with
                // no mapper yet, a GroupStyleModel joins them. Otherwise the style is used as
                // given.
                if ((mapper = value.Data as IMapper) != null)
                {
                    IMapperSupport mapperSupport = value.Style as IMapperSupport;
                    if (mapperSupport != null && mapperSupport.Mapper == null && mapperSupport.Target is ISheetStyleModel)
                        documentModels.Style = new GroupStyleModel(mapper, (ISheetStyleModel)mapperSupport.Target);
                    else
                        documentModels.Style = value.Style;
                }
                else
                    documentModels.Style = value.Style;
                documentModels.Selection = value.Selection;
                documentModels.RangeGroupModel = value.RangeGroupModel;
                documentModels.SheetCornerData = value.SheetCornerData;
                documentModels.SheetCornerSpan = value.SheetCornerSpan;

                // Unsupress and update axises
                ISheetDataModel model;
                // Grouping wrappers are looked through, so the type check below sees the
                // underlying data model.
                if (DataModel is IGroupSupport)
                {
                    model = ((IGroupSupport)DataModel).TargetModel;
                }
                else
                {
                    model = DataModel;
                }

                // Worksheet-backed models get header defaults unless the headers are
                // SubDefaultSheetDataModel instances. Any other model has its axes and headers
                // resized to the current counts.
                if (model is WorksheetDataModel)
                {
                    if (!(ColumnHeaderDataModel is SubDefaultSheetDataModel))
                        ApplyColumnHeaderDefaults();
                    if (!(rowHeaderModel is SubDefaultSheetDataModel))
                        ApplyRowHeaderDefaults();
                }
                else
                    ResizeModels(RowCount, ColumnCount);

                ISheetStyleModel sheetCornerHeaderStyle = null;
                // The corner style's parent is captured before assignment and restored afterwards,
                // so the parent it arrived with is kept.
                IParentStyleModelSupport sheetCornerParentStyle = value.SheetCornerStyle as IParentStyleModelSupport;
                if (sheetCornerParentStyle != null)
                {
                    sheetCornerHeaderStyle = sheetCornerParentStyle.Parent;
                }
                documentModels.SheetCornerStyle = value.SheetCornerStyle;
                if (sheetCornerParentStyle != null)
                {
                    sheetCornerParentStyle.Parent = sheetCornerHeaderStyle;
                    RefreshSheetCornerStyle();
                }

                // New style models added may not have new column header styles applied
                if ((documentModels.ColumnHeaderStyle is IParentStyleModelSupport) && (!(((IParentStyleModelSupport)documentModels.ColumnHeaderStyle).Parent is ColumnHeaderStyleParent)))
                    ((IParentStyleModelSupport)documentModels.ColumnHeaderStyle).Parent = new ColumnHeaderStyleParent();
                if ((documentModels.ColumnFooterStyle is IParentStyleModelSupport) && (!(((IParentStyleModelSupport)documentModels.ColumnFooterStyle).Parent is ColumnFooterStyleParent)))
                    ((IParentStyleModelSupport)documentModels.ColumnFooterStyle).Parent = new ColumnFooterStyleParent();
                if ((documentModels.RowHeaderStyle is IParentStyleModelSupport) && (!(((IParentStyleModelSupport)documentModels.RowHeaderStyle).Parent is RowHeaderStyleParent)))
                    ((IParentStyleModelSupport)documentModels.RowHeaderStyle).Parent = new RowHeaderStyleParent();

                // A filter that already exists is applied again to the new data, through the
                // common auto filter.
                if (isFreezing && this.rowFilter != null)
                {
                    DefaultRowFilter filter = (DefaultRowFilter)this.rowFilter;
                    ApplyRowFilter(filter.SpreadCommonAutoFilter, false, true, -1);
                }
                isFreezing = false;
                // Cached range-axis data describes the old models, so it is invalidated once the
                // filter has run.
                this.CachedLinearRangeAxisManager.Invalidate();

                // Sync reserved models
                SparseArray2 rah = rowLayout;
                SparseArray2 cah;

                // Row and column layout, axis state and flag arrays are resized to the new data
                // model so that indexes into them stay in range.
                rah.Length = rowAxisState.Length = rowFlags.Length = dataModel.RowCount;
                cah = columnLayout;
                cah.Length = columnAxisState.Length = dataModel.ColumnCount;

                // These per-column arrays are resized only when their length differs from the
                // column count.
                if (this.allowAutoSort.Length != dataModel.ColumnCount)
                    this.allowAutoSort.Length = dataModel.ColumnCount;
                if (this.columnIndexBackup.Length != dataModel.ColumnCount)
                    this.columnIndexBackup.Length = dataModel.ColumnCount;

                // Style infos and viewport info are always copied, even when null. Shape, note and
                // sparkline containers are replaced only when the new set supplies them.
                SheetCornerStyleInternal = documentModels.SheetCornerStyleInfo = value.SheetCornerStyleInfo;

                FilterBarHeaderStyle = documentModels.FilterBarHeaderStyle2 = value.FilterBarHeaderStyle2;
                ColumnFooterSheetCornerStyle = documentModels.ColumnFooterSheetCornerStyle2 = value.ColumnFooterSheetCornerStyle2;

                ViewportInfo = documentModels.ViewportInfo2 = value.ViewportInfo2;

                if (value.shapesContainer != null)
                {
                    DrawingContainer = value.shapesContainer;
                    documentModels.shapesContainer = DrawingContainer;
                }
                if (value.NotesContainer2 != null)
                {
                    NotesContainer = value.NotesContainer2;
                }
                if (value.SparklineContainer2 != null)
                {
                    SparklineContainer = value.SparklineContainer2;
                }

                // Formula parsing stays suspended while conditional formatting is loaded and is
                // resumed right after.
                if (dataModel is ISuspendFormulaParsing)
                {
                    ((ISuspendFormulaParsing)dataModel).SuspendFormulaParsing();
                }

                // During initialization, formats are read in R1C1 style and format-condition
                // parsing is held off. The parser's earlier suspend state is saved so it can be
                // restored.
                var suspendState = false;
                if (isInitializing)
                {
                    SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
                    suspendState = Worksheet.FormatConditionSet.suspendParser;
                    Worksheet.FormatConditionSet.suspendParser = true;
                }

                var ps = isInitializing;
                // isInitializing is forced true only for the ConditionalFormatting assignment,
                // then restored to its earlier value.
                isInitializing = true;
                this.ConditionalFormatting = value.ConditionalFormattingModel;
                isInitializing = ps;

                if (isInitializing)
                {
                    Worksheet.FormatConditionSet.suspendParser = suspendState;
                }

                if (dataModel is ISuspendFormulaParsing)
                {
                    ((ISuspendFormulaParsing)dataModel).ResumeFormulaParsing();
                }

                // Refreshes the data model after the format and formula state is in place.
                RefreshDataModel();

                #region Container states required after construction

                // Containers, new or kept, are pointed at this sheet and re-attached to every
                // owning control.
                NotesContainer.SheetView = this;
                DrawingContainer.SheetView = this;
                DrawingContainer.UpdateShapesCollection(null);

                foreach (SpreadView view in this.spreadViews)
                {
                    if (view.Owner != null)
                    {
                        DrawingContainer.AttachOwner(view.Owner, true, true);
                        NotesContainer.AttachOwner(view.Owner, true, true);

                        if (validationNote != null)
                        {
                            validationNote.AttachOwner(view.Owner, true, true);
                        }

                        if (ControlContainer != null)
                        {
                            ControlContainer.Owner = view.Owner;
                        }
                        // Matches the SuspendLayout calls made before the models were replaced.
                        view.Owner.ResumeLayout(true);
                    }
                }

                // While still initializing, formula parsing is left suspended for the rest of
                // setup.
                if (isInitializing)
                    SuspendFormulaParsing();
                #endregion
            }
        }

        /// <summary>
        /// Opens the named worksheet from a stream, without a password.
        /// </summary>
        public bool OpenExcel(Stream stream, string excelSheetName)
        {
            return OpenExcel(stream, excelSheetName, null);
        }

        /// <summary>
        /// Loads one named worksheet from a stream into this sheet. Failures inside the load are
        /// caught and returned as false rather than thrown.
        /// </summary>
        public bool OpenExcel(Stream stream, string excelSheetName, string password)
        {
            // In order to ensure proper dependencies/events, we need to initialize the parent now
            RalraNo tmp = this.RalraNo;

            // Close modeless forms before loading
            CloseModelessForms();

            bool result = true;
            // A null or empty stream is reported through each view's edit-error event. It throws
            // only when a handler returns false; otherwise the open is still attempted.
            if (stream == null || stream.Length == 0)
            {
                Exception ex = (stream == null ? new ArgumentNullException("stream") : new ArgumentException(SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream"));
                if (this.spreadViews != null)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        if (!view.Owner.RaiseEditError(view, false, EditError.ActionAbort, -1, -1, ex.Message, ex, false))
                        {
                            throw ex;
                        }
                    }
                }
            }
            try
            {
                // One ExcelIoHandler is kept per sheet and reset before each use, so state from an
                // earlier import does not carry over.
                if (this.sheetHost == null)
                {
                    this.sheetHost = new ExcelIoHandler(this);
                }
                else
                {
                    this.sheetHost.Reset();
                }
                // The sheet is chosen by name, so the index argument is -1 and the file name is
                // null.
                result = this.sheetHost.Open(null, stream, -1, null, -1, excelSheetName, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, null, password);
                // After a successful load, each view's name box is refreshed to match the new
                // content.
                if (result)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        if (view.NameTextBox != null)
                        {
                            view.NameTextBox.UpdateText();
                        }
                    }
                }
            }
            catch (System.ArgumentException)
            {
                // Both catch blocks give the same result: any exception during the load turns into
                // a false return.
                result = false;
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Opens the worksheet at an index from a stream, without a password.
        /// </summary>
        public bool OpenExcel(Stream stream, int excelSheetIndex)
        {
            return OpenExcel(stream, excelSheetIndex, null);
        }

        /// <summary>
        /// Same flow as the stream overload that takes a name. It selects the sheet by index and
        /// raises a property change instead of refreshing name boxes.
        /// </summary>
        public bool OpenExcel(Stream stream, int excelSheetIndex, string password)
        {
            // In order to ensure proper dependencies/events, we need to initialize the parent now
            RalraNo tmp = this.RalraNo;

            // Close modeless forms before loading
            CloseModelessForms();

            bool result = true;
            if (stream == null || stream.Length == 0)
            {
                Exception ex = (stream == null ? new ArgumentNullException("stream") : new ArgumentException(SpreadResources.Strings.GetString("RalraNo.StreamRequired"), "stream"));
                if (this.spreadViews != null)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        if (!view.Owner.RaiseEditError(view, false, EditError.ActionAbort, -1, -1, ex.Message, ex, false))
                        {
                            throw ex;
                        }
                    }
                }
            }
            try
            {
                if (this.sheetHost == null)
                {
                    this.sheetHost = new ExcelIoHandler(this);
                }
                else
                {
                    this.sheetHost.Reset();
                }
                // Name is null and the index is passed, so the sheet is chosen by position.
                result = this.sheetHost.Open(null, stream, -1, null, excelSheetIndex, null, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, null, password);
                // Raised only when Open returns without throwing, whether the result is true or
                // false.
                FirePropertyChanged("OpenExcel");
            }
            catch (System.ArgumentException)
            {
                result = false;
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Opens a named worksheet from a file, without a password.
        /// </summary>
        public bool OpenExcel(string fileName, string excelSheetName)
        {
            return OpenExcel(fileName, excelSheetName, null);
        }

        /// <summary>
        /// Loads a named worksheet from a file. Unlike the other overloads, it also detaches the
        /// current non-worksheet data model from its calculation controller during the load and
        /// then reattaches it.
        /// </summary>
        public bool OpenExcel(string fileName, string excelSheetName, string password)
        {
            // In order to ensure proper dependencies/events, we need to initialize the parent now
            RalraNo tmp = this.RalraNo;

            // Close modeless forms before loading
            CloseModelessForms();

            bool result = true;
            // A null or empty file name goes through the edit-error event. The open is attempted
            // anyway when every handler returns true.
            if (fileName == null || fileName.Length == 0)
            {
                Exception ex = new ArgumentException(SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (this.spreadViews != null)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        if (!view.Owner.RaiseEditError(view, false, EditError.ActionAbort, -1, -1, ex.Message, ex, false))
                        {
                            throw ex;
                        }
                    }
                }
            }

            // Only a DefaultSheetDataModel that is not a WorksheetDataModel has its calculation
            // controller saved.
            var oldDataModel = DataModel;
            var oldModel = oldDataModel != null && !(oldDataModel is WorksheetDataModel) ? oldDataModel as DefaultSheetDataModel : null;
            DefaultSheetDataModel.CalcSettings oldController = null;
            bool oldEnableCalc = true;

            // AutoRecalc is saved and the sheet is unregistered, so the old model is not
            // recalculated while the file loads.
            if (oldModel != null)
            {
                oldController = oldModel.CalcController;

                if (oldController != null)
                {
                    oldEnableCalc = oldController.AutoRecalc;
                    oldController.UnregisterSheet(oldModel);
                }
            }


            try
            {
                if (this.sheetHost == null)
                {
                    this.sheetHost = new ExcelIoHandler(this);
                }
                else
                {
                    this.sheetHost.Reset();
                }
                // The file is opened by path and the sheet by name; stream is null and the index
                // is -1.
                result = this.sheetHost.Open(fileName, null, -1, null, -1, excelSheetName, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, null, password);
                if (result)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        if (view.NameTextBox != null)
                        {
                            view.NameTextBox.UpdateText();
                        }
                    }
                }
            }
            catch (System.ArgumentException)
            {
                result = false;
            }
            catch (System.Exception)
            {
                result = false;
            }

            // Afterwards the old model is unregistered from whatever controller it now holds. It
            // then gets back its original controller and AutoRecalc setting. This runs whether or
            // not the load succeeded.
            if (oldController != null)
            {
                oldModel.CalcController.UnregisterSheet(oldModel);
                oldModel.calcContext = oldController;
                oldController.RegisterSheet(oldModel);
                oldController.AutoRecalc = oldEnableCalc;
            }

            return result;
        }

        /// <summary>
        /// Opens the worksheet at an index from a file, without a password.
        /// </summary>
        public bool OpenExcel(string fileName, int excelSheetIndex)
        {
            return OpenExcel(fileName, excelSheetIndex, null);
        }

        /// <summary>
        /// File-and-index variant: no calculation-controller handling, and a property change is
        /// raised instead of refreshing name boxes.
        /// </summary>
        public bool OpenExcel(string fileName, int excelSheetIndex, string password)
        {
            // In order to ensure proper dependencies/events, we need to initialize the parent now
            RalraNo tmp = this.RalraNo;

            // Close modeless forms before loading
            CloseModelessForms();

            bool result = true;
            if (fileName == null || fileName.Length == 0)
            {
                Exception ex = new ArgumentException(SpreadResources.Strings.GetString("RalraNo.FileNameRequired"), "fileName");
                if (this.spreadViews != null)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        if (!view.Owner.RaiseEditError(view, false, EditError.ActionAbort, -1, -1, ex.Message, ex, false))
                        {
                            throw ex;
                        }
                    }
                }
            }
            try
            {
                if (this.sheetHost == null)
                {
                    this.sheetHost = new ExcelIoHandler(this);
                }
                else
                {
                    this.sheetHost.Reset();
                }
                // The path and index are given. The name is null and so is the stream.
                result = this.sheetHost.Open(fileName, null, -1, null, excelSheetIndex, null, FarPoint.Excel.ExcelOpenFlags.NoFlagsSet, null, password);
                FirePropertyChanged("OpenExcel");
            }
            catch (System.ArgumentException)
            {
                result = false;
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }

    }
}
