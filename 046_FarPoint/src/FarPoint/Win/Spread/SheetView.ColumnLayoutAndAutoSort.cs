/*
 * Resolves and sets per-cell styles, configures columns bound to a data source, and drives column
 * auto-sorting and filtering for a sheet. Style lookups map view rows and columns to model indices
 * and composite the style from whichever style model is installed. They also swap in a text cell
 * type for table header and total rows. LayoutColumns is gated by the columnsReady flag and passes
 * each column to UpdateColumnFromDataSource, which picks a cell type from the bound data type,
 * sizes the column from measured samples, locks binary columns and raises a configure event once
 * per owning control. The AutoSortColumn overloads share autoSortedColumn and autoSortAscending,
 * so re-sorting and the frozen-row settings repeat the last sort, while per-column flags live in
 * AllowAutoSort2 and ShowIndicator2.
 */
#region Using Directives

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.Serialization;
using System.Text;
using Button = System.Windows.Forms.Button;
using CheckBox = System.Windows.Forms.CheckBox;
using Control = System.Windows.Forms.Control;
using ControlBindingsCollection = System.Windows.Forms.ControlBindingsCollection;
using DataColumn = System.Data.DataColumn;

#endregion

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation,
        ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Resolves the composite StyleFormat for a view cell. Row and column are mapped to model
        /// indices for the lookup, but the alternate-row slot uses the view row, so with
        /// AltRowCount 2 view row 5 always takes slot 1 whatever model row it shows. The evaluate
        /// flag is passed to the worksheet and group style models; the plain style model branch
        /// does not use it.
        /// </summary>
        internal GrapeCity.Spreadsheet.StyleFormat GetStyleFormat(int row, int column, bool evaluate = true)
        {
            int validRow, validColumn;
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);
            // Checks the model indices before any style model is queried.
            ValidateCellIndex(modelRow, modelColumn, out validRow, out validColumn);

            GrapeCity.Spreadsheet.StyleFormat format;
            // Three kinds of style model are handled. The worksheet model composes a format
            // directly. The group model composes one and then overlays group footer styles. Any
            // other model composes a StyleInfo that the workbook converts to a format.
            if (StyleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel)
            {
                format = ((FarPoint.Win.Spread.Model.WorksheetStyleModel)StyleModel).GetCompositeStyleFormat(modelRow, modelColumn, row % StyleModel.AltRowCount, evaluate, false);
            }
            else if (StyleModel is FarPoint.Win.Spread.Model.GroupStyleModel)
            {
                format = ((FarPoint.Win.Spread.Model.GroupStyleModel)StyleModel).GetCompositeStyleFormat(modelRow, modelColumn, row % StyleModel.AltRowCount, worksheet, evaluate, false);
                IGroupFooterSupport footerSupport = this.dataModel as IGroupFooterSupport;
                // In grouped views a footer row carries its own per-column style. When the footer
                // has a style for this column, it is composited onto the cell's format.
                if (footerSupport != null && footerSupport.IsGroupFooter(modelRow))
                {
                    FarPoint.Win.Spread.Model.GroupFooter footer = footerSupport.GetGroupFooter(modelRow);
                    StyleInfo footerStyle = footer.StyleManager.GetColumnStyle(modelColumn);
                    if (footerStyle != null)
                    {
                        StyleFormat footerFormat = Worksheet.WorkbookImpl.ToStyleFormat(footerStyle);
                        GrapeCity.Spreadsheet.Styles.Composite(ref format, ref footerFormat);
                    }
                }
            }
            else
            {
                StyleInfo info = new StyleInfo();
                info = StyleModel.GetCompositeInfo(modelRow, modelColumn, row % StyleModel.AltRowCount, info);
                format = worksheet.WorkbookImpl.ToStyleFormat(info);
            }

            // Only a format with a linked cell type needs the table check. TableModel.Count is
            // tested first so sheets without tables skip the GetTable lookup.
            if (CellPainter.IsCellTypeLinked(ref format))
            {
                FarPoint.Win.Spread.CellType.ICellType cellType = CellPainter.GetCellType(ref format);
                if (TableModel.Count > 0)
                {
                    TableView table = GetTable(row, column);
                    if (table != null)
                    {
                        bool useTableStyle = false;
                        // && binds tighter than ||, so this is true for a visible table header
                        // row, or for a visible total row whose cell holds no formula. In those
                        // cells the column's cell type is converted to a text cell type.
                        // useTableStyle always equals isHeaderOrTotal, so the conversion always
                        // receives true.
                        bool isHeaderOrTotal = table.HeaderRowVisible && table.HeaderRowIndex == row || table.TotalRowVisible && table.TotalRowIndex == row && string.IsNullOrEmpty(GetFormula(row, column));
                        useTableStyle = isHeaderOrTotal;
                        if (isHeaderOrTotal)
                        {
                            CellPainter.SetCellType(ref format, TableUtils.ConvertToTextCellType(cellType, useTableStyle));
                        }
                    }
                }
            }

            return format;
        }
        /// <summary>
        /// Does the same lookup as GetStyleFormat but through a StyleInfo, returning its extended
        /// style data. The table header and total row rule is repeated so both paths agree on the
        /// cell type. The as-cast yields null when the extend data is not a StyleExtendData.
        /// </summary>
        internal StyleExtendData GetCellStyle(int row, int column)
        {
            int validRow, validColumn;
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);
            ValidateCellIndex(modelRow, modelColumn, out validRow, out validColumn);

            StyleInfo info = new StyleInfo(false);
            info = StyleModel.GetCompositeInfo(modelRow, modelColumn, row % StyleModel.AltRowCount, info);

            if (info.IsCellTypeSet())
            { 
                FarPoint.Win.Spread.CellType.ICellType cellType = info.CellType;
                if (TableModel.Count > 0)
                {
                    TableView table = GetTable(row, column);
                    if (table != null)
                    {
                        bool useTableStyle = false;
                        bool isHeaderOrTotal = table.HeaderRowVisible && table.HeaderRowIndex == row || table.TotalRowVisible && table.TotalRowIndex == row && string.IsNullOrEmpty(GetFormula(row, column));
                        useTableStyle = isHeaderOrTotal;
                        if (isHeaderOrTotal)
                        {
                            info.CellType = TableUtils.ConvertToTextCellType(cellType, useTableStyle);
                        }
                    }
                }
            }
            return info.GetExtendData() as StyleExtendData;
        }
        /// <summary>
        /// Finds the worksheet style model behind styleModel. A group model is unwrapped to its
        /// target, giving null when it is not targetted or the target is another kind of model. Any
        /// other model is returned only if it is itself a WorksheetStyleModel, otherwise null.
        /// </summary>
        private WorksheetStyleModel GetWorksheetStyleModel()
        {
            if (styleModel is FarPoint.Win.Spread.Model.GroupStyleModel)
            {
                FarPoint.Win.Spread.Model.GroupStyleModel groupModel = styleModel as FarPoint.Win.Spread.Model.GroupStyleModel;
                if (!groupModel.IsTargetted())
                {
                    return null;
                }
                return groupModel.Target as WorksheetStyleModel;
            }
            return styleModel as WorksheetStyleModel;
        }
        /// <summary>
        /// Formats a value as the cell at this view position would show it. A null value gives null
        /// without any style lookup. When the cell's format yields no formatter, the value's own
        /// ToString text is returned.
        /// </summary>
        internal string FormatCellText(int row, int column, object value)
        {
            if (value != null)
            {
                GrapeCity.Spreadsheet.StyleFormat format = GetStyleFormat(row, column);
                FarPoint.Win.Spread.CellType.IFormatter formatter = CellPainter.GetFormatter(ref format);
                if (formatter == null)
                {
                    return value.ToString();
                }
                return formatter.Format(value);
            }
            return null;
        }

        /// <summary>
        /// Stores info as the direct style of one cell after converting view indices to model
        /// indices, so the style stays with the model cell however the view is ordered. Nothing
        /// happens when no style model is installed.
        /// </summary>
        public virtual void SetStyleInfo(int row, int column, StyleInfo info)
        {
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);

            if (StyleModel != null)
            {
                StyleModel.SetDirectInfo(modelRow, modelColumn, info);
            }
        }
        /// <summary>
        /// Reports whether LayoutColumns has already configured the columns.
        /// ResetColumnsInitialized clears the flag so the next LayoutColumns call runs again.
        /// </summary>
        internal bool ColumnsInitialized { get { return columnsReady; } }
        internal void ResetColumnsInitialized()
        {
            columnsReady = false;
        }

        /// <summary>
        /// Lays out every column; a sheet with no columns is skipped.
        /// </summary>
        internal void LayoutAllColumns()
        {
            int count = ColumnCount;
            if (count > 0)
            {
                LayoutColumns(0, count);
            }
        }
        /// <summary>
        /// Configures columns from the data source. It returns early while loading or
        /// deserializing, when the root sheet has no spread views to measure text with, or when
        /// columnsReady is already set. A negative column means all columns, so LayoutColumns(-1,
        /// 0) covers 0 to ColumnCount - 1. Only data models implementing IDataSourceSupport are
        /// configured, and only they set columnsReady; for other models the call does nothing and
        /// the flag stays false.
        /// </summary>
        internal void LayoutColumns(int column, int count)
        {
            SheetView rootSheet = GetRootSheet();
            if (isLoading || this.columnsReady || rootSheet.spreadViews.Count == 0 || this.deserializing)
            {
                return;
            }
            if (column < 0)
            {
                column = 0;
                count = ColumnCount;
            }

            int dataRowCount = dataModel.RowCount;
            int dataColumnCount = dataModel.ColumnCount;
            int headerRowCount = columnHeaderDataModel.RowCount;

            StyleInfo info = new StyleInfo();

            if (dataModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
            {
                int index;
                object dataSource = DataSource;
                int end = column + count;
                // Each view column is mapped to its model column, since UpdateColumnFromDataSource
                // works in model coordinates.
                for (index = column; index < end; index++)
                {
                    UpdateColumnFromDataSource(GetModelColumnFromViewColumn(index));
                }
                // With a data source and auto sizing on, the row header column is also sized to
                // fit a row label.
                if (dataSource != null && rootSheet.spreadViews.Count > 0 && DataAutoSizeColumns2)
                {
                    Image minusImage = null;
                    Image plusImage = null;
                    // With child relations the row header draws expand and collapse glyphs. Their
                    // bitmaps are fetched at ScaleDimensionX divided by the zoom so they take part
                    // in the measurement, and they are disposed after use.
                    if (ChildRelationCount > 0)
                    {
                        float zoom = worksheet.ZoomFactor;
                        minusImage = SpreadView.minusBitmaps.GetBitmap(this.ScaleDimensionX / zoom);
                        plusImage = SpreadView.plusBitmaps.GetBitmap(this.ScaleDimensionX / zoom);
                    }
                    RalraNo spread = ((SpreadView)rootSheet.spreadViews[0]).Owner;
                    System.Drawing.Graphics graphics = spread.CreateGraphics();
                    Appearance appearance = new Appearance();
                    int headerWidth = GetRowHeaderColumnWidthOrDefault(-1, spread.ActiveSkin.DefaultRowHeaderColumnWidth);
                    int sheetRowCount = RowCount;
                    System.Drawing.Size size = new Size(100, 100);
                    // Index -1 addresses the row header column as a whole. The label measured is
                    // the one for the last row.
                    index = -1;
                    rowHeaderStyleModel.GetCompositeInfo(sheetRowCount - 1, index, (sheetRowCount - 1) % rowHeaderStyleModel.AltRowCount, info);
                    FarPoint.Win.Spread.CellType.IRenderer renderer = info.Renderer;
                    if (renderer == null)
                    {
                        renderer = spread.ActiveSkin.RowHeaderRenderer;
                    }
                    // Measurement happens only when the renderer is a ColumnHeaderRenderer and the
                    // sheet has rows; otherwise the row header width is left alone.
                    if (renderer != null && renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer && sheetRowCount > 0)
                    {
                        info.GetAppearance(appearance);
                        if (appearance.Font == null)
                        {
                            appearance.Font = ((SpreadView)rootSheet.spreadViews[0]).Owner.Font;
                        }
                        size = FpButton.GetPreferredSize(graphics, size, appearance.Font, GetRowLabel(sheetRowCount - 1, index), null, ButtonTextAlign.TextLeftPictRight, false, 0, plusImage, minusImage);
                        // The preferred width plus 6 becomes the size of header column -1, so a
                        // label measured at 30 gives a width of 36.
                        RowHeaderColumnAxisModel.SetSize(index, size.Width + 6);
                    }
                    if (minusImage != null)
                    {
                        minusImage.Dispose();
                    }
                    if (plusImage != null)
                    {
                        plusImage.Dispose();
                    }
                    graphics.Dispose();
                }
                // Set only inside the data source branch, so later calls return at once until
                // ResetColumnsInitialized clears it.
                this.columnsReady = true;
            }
        }
        /// <summary>
        /// Sets the cell type for one model column. With flattened styles the type goes through
        /// Column.ApplyCellType over the single-column range column to column. Otherwise the
        /// column's direct style (row -1) is read into the shared info, its cell type replaced and
        /// written back, so the column's other direct settings are kept. info.Reset first clears
        /// anything left from earlier use of that StyleInfo.
        /// </summary>
        private void ApplyColumnCellType(FarPoint.Win.Spread.CellType.ICellType cellType, int column, bool flatten, StyleInfo info)
        {
            if (flatten)
            {
                Column.ApplyCellType(this.Worksheet, this.StyleModel, false, cellType, column, column);
                return;
            }
            else
            {
                info.Reset();
                styleModel.GetDirectInfo(-1, column, info);
                info.CellType = cellType;
                styleModel.SetDirectInfo(-1, column, info);
            }
        }
        /// <summary>
        /// Configures one model column from its bound data. It picks a cell type from the data
        /// type, sizes the column from measured samples, locks byte array columns and raises the
        /// data column configure event. Nothing happens when the data model lacks
        /// IDataSourceSupport or maps the column to data column -1.
        /// </summary>
        private void UpdateColumnFromDataSource(int column)
        {
            SheetView rootSheet = GetRootSheet();
            RalraNo spread = GetFirstOwnerSpread();

            // Styles are flattened when an owning control exists and its LegacyBehaviors lacks the
            // Style bit. With no owner the workbook's IsFlattenStyles decides, and with no
            // worksheet or workbook they are not flattened.
            bool flattenStyles = spread != null ? (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 : (worksheet != null && worksheet.WorkbookImpl != null ? ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Styles.IsFlattenStyles: false);
            int viewColumn = GetViewColumnFromModelColumn(column);
            FarPoint.Win.Spread.Model.IDataSourceSupport dataSupport = this.dataModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
            // The type stays string when none of the sources below yields one, so such a column
            // gets a text cell type and string-based sizing.
            Type dataType = typeof(string);

            if (dataSupport == null)
            {
                return;
            }
            int dataColumn = dataSupport.GetDataColumnFromModelColumn(column);
            if (dataColumn == -1)
            {
                return;
            }
            DataView dataView = dataSupport.GetDataView(false);

            // The data type comes from the first source available. The first is the
            // DefaultSheetDataModel's own column type, then the DataView table's column, then the
            // property of the bound item type at the data column's position. A position outside
            // the property list keeps the string default.
            if (dataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
            {
                dataType = ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)this.dataModel).GetDataColumnType(column);
            }
            else if (dataView != null)
            {
                DataColumn tableColumn = dataView.Table.Columns[dataColumn];
                dataType = tableColumn.DataType;
            }
            else if (this.dataModel is FarPoint.Win.Spread.Model.IItemTypeSupport)
            {
                Type itemType = ((FarPoint.Win.Spread.Model.IItemTypeSupport)this.dataModel).ItemType;
                if (itemType != null)
                {
                    System.ComponentModel.PropertyDescriptorCollection properties = System.ComponentModel.TypeDescriptor.GetProperties(itemType);
                    if (properties != null && 0 <= dataColumn && dataColumn < properties.Count)
                    {
                        dataType = properties[dataColumn].PropertyType;
                    }
                }
            }
            StyleInfo info = new StyleInfo();
            System.Drawing.Graphics graphics = null;
            Appearance appearance = new Appearance();
            bool scaled = false;
            // Header measurements use the auto filter row when one is set, otherwise the last
            // column header row.
            int headerRow = ColumnHeaderAutoFilterIndex;
            if (headerRow == -1)
            {
                headerRow = columnHeaderDataModel.RowCount - 1;
            }

            if (DataAutoSizeColumns2)
            {
                graphics = ((SpreadView)rootSheet.spreadViews[0]).Owner.CreateGraphics();
            }

            // For an unbound column, auto sizing resets its stored width and auto cell types give
            // it a null cell type.
            if (!dataSupport.IsColumnBound(column))
            {
                if (DataAutoSizeColumns2)
                {
                    columnAxisModel.ResetProperty(column, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                }
                if (DataAutoCellTypes2)
                {
                    ApplyColumnCellType(null, column, flattenStyles, info);
                }
            }
            else
            {
                if (DataAutoCellTypes2)
                {
                    FarPoint.Win.Spread.CellType.ICellType cellType = null;
                    // Each supported data type maps to a cell type; the checks run in order and
                    // the first match is applied.
                    if (dataType == typeof(bool))
                    {
                        cellType = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
                        ApplyColumnCellType(cellType, column, flattenStyles, info);
                    }
                    else if (dataType == typeof(DateTime))
                    {
                        cellType = new FarPoint.Win.Spread.CellType.DateTimeCellType();
                        ApplyColumnCellType(cellType, column, flattenStyles, info);
                    }
                    else if (dataType == typeof(decimal) || dataType == typeof(double) || dataType == typeof(float))
                    {
                        // Floating-point and decimal columns get the widest limits NumberCellType
                        // allows.
                        cellType = new FarPoint.Win.Spread.CellType.NumberCellType();
                        ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MaximumValue = FarPoint.Win.Spread.CellType.NumberCellType.MaximumLimit;
                        ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MinimumValue = FarPoint.Win.Spread.CellType.NumberCellType.MinimumLimit;
                        ApplyColumnCellType(cellType, column, flattenStyles, info);
                    }
                    else if (dataType == typeof(short) || dataType == typeof(int) || dataType == typeof(long) || dataType == typeof(ushort) || dataType == typeof(uint) || dataType == typeof(ulong))
                    {
                        // Integer types get the bounds of their own type, or NumberCellType's
                        // limits where a 64-bit bound exceeds them, plus zero decimal places and a
                        // leading zero. For example, ushort allows 0 to 65535 and ulong allows 0
                        // to MaximumLimit.
                        cellType = new FarPoint.Win.Spread.CellType.NumberCellType();
                        if (dataType == typeof(short))
                        {
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MaximumValue = 32767;
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MinimumValue = -32768;
                        }
                        else if (dataType == typeof(int))
                        {
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MaximumValue = 2147483647;
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MinimumValue = -2147483648;
                        }
                        else if (dataType == typeof(long))
                        {
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MaximumValue = FarPoint.Win.Spread.CellType.NumberCellType.MaximumLimit;
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MinimumValue = FarPoint.Win.Spread.CellType.NumberCellType.MinimumLimit;
                        }
                        else if (dataType == typeof(ushort))
                        {
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MaximumValue = 65535;
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MinimumValue = 0;
                        }
                        else if (dataType == typeof(uint))
                        {
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MaximumValue = 4294967295;
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MinimumValue = 0;
                        }
                        else if (dataType == typeof(ulong))
                        {
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MaximumValue = FarPoint.Win.Spread.CellType.NumberCellType.MaximumLimit;
                            ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).MinimumValue = 0;
                        }
                        ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).DecimalPlaces = 0;
                        ((FarPoint.Win.Spread.CellType.NumberCellType)cellType).LeadingZero = LeadingZero.Yes;
                        ApplyColumnCellType(cellType, column, flattenStyles, info);
                    }
                    else if (dataType == typeof(string))
                    {
                        cellType = new FarPoint.Win.Spread.CellType.TextCellType();
                        ApplyColumnCellType(cellType, column, flattenStyles, info);
                    }
                    else
                    {
                        // Other types get a GeneralCellType unless the sheet-wide style (row and
                        // column -1) is already general. In that case null is applied, so the
                        // column carries no cell type of its own.
                        styleModel.GetCompositeInfo(-1, -1, -1, info);
                        if (info.CellType is FarPoint.Win.Spread.CellType.GeneralCellType)
                        {
                            cellType = null;
                        }
                        else
                        {
                            cellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                        }
                        ApplyColumnCellType(cellType, column, flattenStyles, info);
                    }
                }
                // Auto sizing takes the larger of the header's width and the width of a sample
                // value drawn in the column's style.
                if (DataAutoSizeColumns2 && rootSheet.spreadViews.Count > 0)
                {
                    float zoom = worksheet.ZoomFactor;
                    int defaultWidth = columnAxisModel.GetSize(-1);
                    // The header is measured in a box of the default column width by the header
                    // row's height, or 0 high when that row is hidden.
                    Size size = new Size(defaultWidth, columnHeaderAxisModel.GetVisible(headerRow) ? columnHeaderAxisModel.GetSize(headerRow) : 0);
                    columnHeaderStyleModel.GetCompositeInfo(headerRow, column, headerRow % columnHeaderStyleModel.AltRowCount, info);
                    if (graphics == null)
                    {
                        graphics = ((SpreadView)rootSheet.spreadViews[0]).Owner.CreateGraphics();
                    }
                    int headerWidth;
                    // A header is measured only when column headers are visible and a renderer is
                    // set; otherwise it contributes 0.
                    if (ColumnHeaderVisible && info.Renderer != null)
                    {
                        info.GetAppearance(appearance);
                        if (appearance.Font == null)
                        {
                            if (rootSheet.spreadViews.Count > 0)
                            {
                                appearance.ScaleDimensionX = ((SpreadView)rootSheet.spreadViews[0]).Owner.EffectiveZoomFactor;
                                appearance.Font = ((SpreadView)rootSheet.spreadViews[0]).Owner.Font;
                            }
                            else
                            {
                                appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;
                                appearance.Font = Control.DefaultFont;
                            }
                        }
                        // The appearance gets the sheet's scale divided by the zoom. When that
                        // differs from the zoom, fonts are backed up before measuring and restored
                        // afterwards.
                        appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;
                        scaled = !(appearance.ScaleDimensionX == zoom);
                        if (scaled)
                        {
                            appearance.BackupFonts();
                        }
                        // A word-wrapping ColumnHeaderRenderer contributes 0, so wrapped header
                        // text never widens the column. A ColumnHeaderRenderer measures the column
                        // label, and any other renderer measures the header cell's value.
                        if (!(info.Renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer) || !(((FarPoint.Win.Spread.CellType.ColumnHeaderRenderer)info.Renderer).WordWrap))
                        {
                            headerWidth = info.Renderer.GetPreferredSize(graphics, size, appearance, info.Renderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer ? GetColumnLabel(headerRow, viewColumn) : this.GetColumnHeaderCell<object>(headerRow, viewColumn), 1f).Width;
                        }
                        else
                        {
                            headerWidth = 0;
                        }
                        if (scaled)
                        {
                            appearance.RestoreFonts();
                        }
                    }
                    else
                    {
                        headerWidth = 0;
                    }
                    // Data cells are measured in a box of the default column width by the default
                    // row height, using the column's composite style.
                    size = new Size(defaultWidth, rowAxisModel.GetSize(-1));
                    styleModel.GetCompositeInfo(-1, column, -1, info);
                    // Visible columns are always sized. A hidden column is sized only when its
                    // width is 0, so a hidden column with a nonzero width keeps it.
                    if (columnAxisModel.GetVisible(column) || columnAxisModel.GetSize(column) == 0)
                    {
                        if (info.Renderer != null)
                        {
                            info.GetAppearance(appearance);
                            if (appearance.Font == null)
                            {
                                if (rootSheet.spreadViews.Count > 0)
                                {
                                    appearance.ScaleDimensionX = ((SpreadView)rootSheet.spreadViews[0]).Owner.EffectiveZoomFactor;
                                    appearance.Font = ((SpreadView)rootSheet.spreadViews[0]).Owner.Font;
                                }
                                else
                                {
                                    appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;
                                    appearance.Font = Control.DefaultFont;
                                }
                            }
                            else
                            {
                                appearance.ScaleDimensionX = this.ScaleDimensionX / zoom;
                            }
                            scaled = !(appearance.ScaleDimensionX == zoom);
                            if (scaled)
                            {
                                appearance.BackupFonts();
                            }
                            int width;
                            // Each type is measured with a fixed wide sample, plus 6, and the
                            // header width wins when it is larger. With a header of 80, a sample
                            // of 50 gives 80, while a sample of 90 gives 96. Types with no sample
                            // get at least 60.
                            if (dataType == typeof(DateTime))
                            {
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, new DateTime(1993, 2, 22, 22, 22, 22), 1f).Width);
                            }
                            else if (dataType == typeof(string))
                            {
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, "ssssssssssssssssssss", 1f).Width);
                            }
                            else if (dataType == typeof(decimal))
                            {
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, new decimal(999999999, 0, 0, true, 2), 1f).Width);
                            }
                            else if (dataType == typeof(double))
                            {
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, -9.99999999e+006, 1f).Width);
                            }
                            else if (dataType == typeof(float))
                            {
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, -9.99999999e+006, 1f).Width);
                            }
                            else if (dataType == typeof(short))
                            {
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, (short)(-32768), 1f).Width);
                            }
                            else if (dataType == typeof(ushort))
                            {
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, (ushort)65535, 1f).Width);
                            }
                            else if (dataType == typeof(int) || dataType == typeof(long))
                            {
                                // long is measured with the int minimum and ulong with the int
                                // maximum, the same samples as their 32-bit counterparts.
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, System.Int32.MinValue, 1f).Width);
                            }
                            else if (dataType == typeof(uint) || dataType == typeof(ulong))
                            {
                                width = Math.Max(headerWidth, 6 + info.Renderer.GetPreferredSize(graphics, size, appearance, System.Int32.MaxValue, 1f).Width);
                            }
                            else
                            {
                                width = Math.Max(headerWidth, 60);
                            }
                            if (scaled)
                            {
                                appearance.RestoreFonts();
                            }
                            columnAxisModel.SetSize(column, width);
                        }
                    }
                }
            }
            // Binary columns are locked in the column's direct style, whether the column is bound
            // or not and whether auto cell types are on or off.
            if (dataType == typeof(byte[]))
            {
                info.Reset();
                styleModel.GetDirectInfo(-1, column, info);
                info.Locked = true;
                styleModel.SetDirectInfo(-1, column, info);
            }
            // Several views can share one owner control, so owners are collected and
            // DataColumnConfigure is raised once per owner with the view column index. On a
            // WorksheetDataModel it is raised only while actionShouldFireCellChange is set.
            ArrayList notified = new ArrayList();
            foreach (SpreadView view in spreadViews)
            {
                if (view.Owner != null && !notified.Contains(view.Owner))
                {
                    if (worksheet.actionShouldFireCellChange || !(dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                    {
                        view.Owner.RaiseDataColumnConfigure(this, viewColumn);
                    }
                    notified.Add(view.Owner);
                }
            }

            // The graphics object may come from either creation point above and is released here.
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        /// <summary>
        /// Exposes the list of views showing this sheet; the field itself is returned.
        /// </summary>
        internal ArrayList SpreadViews
        {
            get
            {
                return spreadViews;
            }
        }
        /// <summary>
        /// Lists the columns whose AllowAutoSort2 entry is true. GetNext moves index to the next
        /// entry and the loop ends once index is -1 or less. False and non-bool entries are left
        /// out.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public System.Collections.ArrayList AllowAutoSortIndexes
        {
            get
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                int index = -1;
                object value = AllowAutoSort2.GetNext(ref index);
                while (index > -1)
                {
                    if (value is bool && (bool)value)
                    {
                        list.Add(index);
                    }
                    value = AllowAutoSort2.GetNext(ref index);
                }
                return list;
            }
        }
        /// <summary>
        /// Runs the same walk over ShowIndicator2, listing columns whose indicator flag is true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public System.Collections.ArrayList ShowIndicatorIndexes
        {
            get
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                int index = -1;
                object value = ShowIndicator2.GetNext(ref index);
                while (index > -1)
                {
                    if (value is bool && (bool)value)
                    {
                        list.Add(index);
                    }
                    value = ShowIndicator2.GetNext(ref index);
                }
                return list;
            }
        }
        /// <summary>
        /// Bundles both flag arrays for serialization and returns null when AllowAutoSort2 is not
        /// set. Setting replaces both arrays and sets both lengths to ColumnCount.
        /// </summary>
        [Browsable(false)]
        [Description("")]
        public FarPoint.Win.Spread.SheetView.SaveAutoSortColumns AutoSortColumns
        {
            get
            {
                if (AllowAutoSort2 != null)
                {
                    return new FarPoint.Win.Spread.SheetView.SaveAutoSortColumns(AllowAutoSort2, ShowIndicator2);
                }
                return null;
            }
            set
            {
                AllowAutoSort2 = value.AllowAutoSortFlags;
                ShowIndicator2 = value.ShowIndicatorFlags;
                AllowAutoSort2.Length = ShowIndicator2.Length = this.ColumnCount;
            }
        }

        /// <summary>
        /// The auto sort columns are serialized only when filterBarStyleLocked is set. An auto sort
        /// header row other than -1 is then enough; otherwise the flags decide.
        /// </summary>
        internal bool ShouldSerializeAutoSortColumns()
        {
            if (!filterBarStyleLocked)
            {
                return false;
            }
            else if (ColumnHeaderAutoSortIndex != -1)
            {
                return true;
            }
            else
            {
                return InternalShouldSerializeAutoSortColumns();
            }
        }
        /// <summary>
        /// Returns true when some column allows auto sort or some column has its indicator stored
        /// as false. These are the values that differ from the defaults used elsewhere: not
        /// allowed, indicator shown. ShowIndicator2 is read whenever AllowAutoSort2 exists.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool InternalShouldSerializeAutoSortColumns()
        {
            if (AllowAutoSort2 != null)
            {
                int index = -1;
                object value = AllowAutoSort2.GetNext(ref index);
                while (index > -1)
                {
                    if (value is bool && (bool)value)
                    {
                        return true;
                    }
                    value = AllowAutoSort2.GetNext(ref index);
                }
                index = -1;
                value = ShowIndicator2.GetNext(ref index);
                while (index > -1)
                {
                    if (value is bool && !(bool)value)
                    {
                        return true;
                    }
                    value = ShowIndicator2.GetNext(ref index);
                }
            }
            return false;
        }
        /// <summary>
        /// Gets the column index of the last column that was sorted using the AutoSortColumn method. 
        /// </summary>
        [Browsable(false)]
        [FpDescription("SheetView.ColumnAutoSorted")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnAutoSorted
        {
            get
            {
                return autoSortedColumn;
            }
        }

        /// <summary>
        /// Gets or sets the index of the row in which the auto sort buttons are to appear.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(-1)]
        [FpDescription("SheetView.ColumnHeaderAutoSortIndex")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnHeaderAutoSortIndex
        {
            // Prefers the index kept by the column axis model when it supports
            // IAutoSortIndexSupport; the field is the fallback.
            get
            {
                if (columnAxisModel is FarPoint.Win.Spread.Model.IAutoSortIndexSupport)
                {
                    return ((FarPoint.Win.Spread.Model.IAutoSortIndexSupport)columnAxisModel).GetAutoSortIndex(-1);
                }
                return autoSortColumnIndex;
            }
            set
            {
                // Accepts values from -1, the default, to header row count - 1 and ignores others
                // without error. With 2 header rows, -1, 0 and 1 are taken and 2 is dropped. The
                // field is always updated, and the change is either pushed to the axis model or
                // announced as a property change.
                if (columnHeaderDataModel != null && -1 <= value && value < columnHeaderDataModel.RowCount)
                {
                    autoSortColumnIndex = value;
                    UpdatePropArray("ColumnHeaderAutoSortIndex", ColumnHeaderAutoSortIndex);
                    if (columnAxisModel is FarPoint.Win.Spread.Model.IAutoSortIndexSupport)
                    {
                        ((FarPoint.Win.Spread.Model.IAutoSortIndexSupport)columnAxisModel).SetAutoSortIndex(-1, value);
                    }
                    else
                    {
                        FirePropertyChanged("ColumnHeaderAutoSortIndex");
                    }
                }
            }
        }
        /// <summary>
        /// A column different from the last sorted one starts ascending, and the same column again
        /// flips direction. Sorting column 2, then 2, then 3 therefore runs ascending, descending,
        /// ascending. The column's indicator flag decides the indicator, defaulting to shown.
        /// Out-of-range columns or a missing ShowIndicator2 do nothing.
        /// </summary>
        public void AutoSortColumn(int column)
        {
            if (ShowIndicator2 != null && 0 <= column && column < ColumnCount)
            {
                if (autoSortedColumn != column)
                {
                    autoSortAscending = true;
                }
                else
                {
                    autoSortAscending = !autoSortAscending;
                }

                object indicator = ShowIndicator2[column];
                bool showIndicator = true;
                if (indicator is bool)
                {
                    showIndicator = (bool)indicator;
                }
                AutoSortColumn(column, autoSortAscending, showIndicator);
            }
        }
        /// <summary>
        /// Sorts in the given direction, taking the indicator setting from ShowIndicator2 with
        /// shown as the default.
        /// </summary>
        public void AutoSortColumn(int column, bool ascending)
        {
            if (ShowIndicator2 != null && 0 <= column && column < ColumnCount)
            {
                bool showIndicator = true;
                object indicator = ShowIndicator2[column];
                if (indicator is bool)
                {
                    showIndicator = (bool)indicator;
                }
                AutoSortColumn(column, ascending, showIndicator);
            }
        }
        [Category("Behavior")]
        [FpDescription("SheetView.AutoSortFrozenRows")]
        [DefaultValue(true)]
        public bool AutoSortFrozenRows
        {
            get
            {
                // Stored as the SortColumnIncludeFrozenArea bit of the worksheet behaviors.
                return (((GrapeCity.Spreadsheet.Worksheet)worksheet).Behaviors & GrapeCity.Spreadsheet.Behaviors.SortColumnIncludeFrozenArea) != 0;
            }
            set
            {
                // Changing the value re-sorts the last auto-sorted column.
                if (AutoSortFrozenRows != value)
                {
                    SetFrozenRowsAutoSort(value, true);
                }
            }
        }

        /// <summary>
        /// Sets or clears the behavior bit. When resort is true it repeats the last auto sort in
        /// the same direction. If autoSortedColumn is out of range, such as -1, the repeat does
        /// nothing because of AutoSortColumn's range check.
        /// </summary>
        internal void SetFrozenRowsAutoSort(bool value, bool resort)
        {
            if (value)
            {
                ((GrapeCity.Spreadsheet.Worksheet)worksheet).Behaviors |= GrapeCity.Spreadsheet.Behaviors.SortColumnIncludeFrozenArea;
            }
            else
            {
                ((GrapeCity.Spreadsheet.Worksheet)worksheet).Behaviors &= ~GrapeCity.Spreadsheet.Behaviors.SortColumnIncludeFrozenArea;
            }
            if (resort)
            {
                AutoSortColumn(autoSortedColumn, autoSortAscending);
            }
        }

        [Category("Behavior")]
        [FpDescription("SheetView.AutoSortTrailingFrozenRows")]
        [DefaultValue(true)]
        public bool AutoSortTrailingFrozenRows
        {
            get
            {
                return AutoSortTrailingFrozenRows2;
            }
            set
            {
                // A change re-sorts the last sorted column so the new trailing frozen rows setting
                // applies at once.
                if (AutoSortTrailingFrozenRows2 != value)
                {
                    AutoSortTrailingFrozenRows2 = value;
                    AutoSortColumn(autoSortedColumn, autoSortAscending);
                }
            }
        }

        /// <summary>
        /// Each owning control is asked once through RaiseAutoSortingColumn, which can cancel the
        /// sort or change the frozen flags through the ref arguments; later owners see earlier
        /// changes. A view with a modeless form showing also stops the sort. After that the old
        /// indicator is cleared, rows are sorted, the column and direction are remembered and
        /// AutoSortedColumn is raised to the same owners.
        /// </summary>
        public void AutoSortColumn(int column, bool ascending, bool showIndicator)
        {
            if (0 <= column && column < ColumnCount)
            {
                bool sortFrozen = false;
                bool sortTrailingFrozen = false;

                sortFrozen = AutoSortFrozenRows;
                sortTrailingFrozen = AutoSortTrailingFrozenRows2;
                ArrayList spreads = new ArrayList();
                foreach (SpreadView view in spreadViews)
                {
                    if (view.IsModelessFormShowing)
                    {
                        return;
                    }
                    if (view.Owner != null && !spreads.Contains(view.Owner))
                    {
                        if (view.Owner.RaiseAutoSortingColumn(this, column, ascending, showIndicator, ref sortFrozen, ref sortTrailingFrozen))
                        {
                            return;
                        }
                        spreads.Add(view.Owner);
                    }
                }

                // The previous column's indicator counts as shown unless it is stored as false.
                bool indicatorShown = true;
                object indicator = null;
                if (autoSortedColumn != -1)
                {
                    indicator = ShowIndicator2[autoSortedColumn];
                }
                if (indicator is bool)
                {
                    indicatorShown = (bool)indicator;
                }
                // && binds before ||. The old indicator is cleared when it was shown on a
                // different column, or when the same column is sorted again with the indicator on.
                if (autoSortedColumn != -1 && indicatorShown && autoSortedColumn != column || (autoSortedColumn == column && showIndicator))
                {
                    SetColumnSortIndicator(autoSortedColumn, FarPoint.Win.Spread.Model.SortIndicator.None);
                }

                SortRowsInternal(column, ascending, showIndicator, null, sortFrozen, sortTrailingFrozen, false, true);
                // State is recorded only after sorting, so a cancelled sort leaves the previous
                // column and direction in place.
                autoSortedColumn = column;
                autoSortAscending = ascending;
                foreach (RalraNo spread in spreads)
                {
                    spread.RaiseAutoSortedColumn(this, column, ascending, showIndicator);
                }
            }
        }
        /// <summary>
        /// Returns false for out-of-range columns, columns past the end of AllowAutoSort2 and
        /// entries that are not bool.
        /// </summary>
        public bool GetColumnAllowAutoSort(int column)
        {
            if (AllowAutoSort2 != null && 0 <= column && column < ColumnCount && column < AllowAutoSort2.Length)
            {
                object value = AllowAutoSort2[column];
                if (value is bool)
                {
                    return (bool)value;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        public void SetColumnAllowFilter(int column, bool allowFilter)
        {
            SetColumnAllowFilterInternal(column, allowFilter, false);
        }
        /// <summary>
        /// A column in range is added to or removed from the row filter, -1 applies the setting to
        /// every column, and other values are ignored.
        /// </summary>
        internal void SetColumnAllowFilterInternal(int column, bool allowFilter, bool internalChange)
        {
            if (0 <= column && column < ColumnCount)
            {
                SetRowFilterColumn(column, allowFilter, internalChange);
            }
            else
            {
                if (column == -1)
                {
                    SetColumnsAllowFilter(-1, -1, allowFilter, internalChange);
                }
            }
        }
        /// <summary>
        /// The row filter is created on first use as a HideRowFilter bound to this sheet, and
        /// removing from a missing filter does nothing. A DefaultRowFilter removes the column with
        /// the internalChange flag, and other filters use RemoveColumn. Each view is then told that
        /// the column's editor cell changed.
        /// </summary>
        private void SetRowFilterColumn(int column, bool allowFilter, bool internalChange)
        {
            if (allowFilter)
            {
                if (rowFilter == null)
                {
                    rowFilter = new HideRowFilter(this);
                    rowFilter.SheetView = this;
                }
                rowFilter.AddColumn(column);
            }
            else
            {
                if (rowFilter != null)
                {
                    if (rowFilter is FarPoint.Win.Spread.DefaultRowFilter)
                    {
                        ((FarPoint.Win.Spread.DefaultRowFilter)rowFilter).RemoveColumnInternal(column, internalChange);
                    }
                    else
                    {
                        rowFilter.RemoveColumn(column);
                    }
                    foreach (FarPoint.Win.Spread.SpreadView view in spreadViews)
                    {
                        view.NotifyEditorCellChanged(this, column);
                    }
                }
            }
        }
        /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="column"/> parameter is less than -1.</exception>
        public void SetColumnAllowFilter(int column, int count, bool allowFilter)
        {
            SetColumnsAllowFilter(column, count, allowFilter, false);
        }
        /// <summary>
        /// -1 means every column, and any other negative throws with the index and the last valid
        /// index. The loop stops at ColumnCount, so column 3 with count 10 on a 5-column sheet
        /// changes only 3 and 4. Every column in the range is passed on as an internal change.
        /// </summary>
        internal void SetColumnsAllowFilter(int column, int count, bool allowFilter, bool internalChange)
        {
            int columnCount = ColumnCount;
            if (column == -1)
            {
                column = 0;
                count = ColumnCount;
            }
            else if (column < 0)
            {
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex7"), column, (columnCount - 1).ToString()));
            }
            internalChange = true;
            for (int index = column; index < column + count && index < columnCount; index++)
            {
                SetRowFilterColumn(index, allowFilter, internalChange);
            }
        }
        public void SetColumnAllowAutoSort(int column, bool allowAutoSort)
        {
            SetColumnAllowAutoSortInternal(column, allowAutoSort, false);
        }
        /// <summary>
        /// A column in range sets its flag directly, -1 hands the whole sheet to SetColumnRange,
        /// and other values are ignored.
        /// </summary>
        internal void SetColumnAllowAutoSortInternal(int column, bool allowAutoSort, bool internalChange)
        {
            if (0 <= column && column < ColumnCount)
            {
                SetColumnAllowAutoSortValue(column, allowAutoSort);
            }
            else
            {
                if (column == -1)
                {
                    SetColumnRange(-1, -1, allowAutoSort, internalChange);
                }
            }
        }
        /// <summary>
        /// A missing entry counts as false. NotifyCellChanged is called for the whole column (row
        /// -1) only when the value actually changes.
        /// </summary>
        private void SetColumnAllowAutoSortValue(int column, bool allowAutoSort)
        {
            object oldValue = AllowAutoSort2[column];
            bool oldAllowed = (oldValue != null) ? (bool)oldValue : false;
            AllowAutoSort2[column] = allowAutoSort;
            if (oldAllowed != allowAutoSort)
            {
                NotifyCellChanged(-1, column);
            }
        }
        /// <summary>
        /// Range form; SetColumnRange does the work with the change marked as not internal.
        /// </summary>
        public void SetColumnAllowAutoSort(int column, int count, bool allowAutoSort)
        {
            SetColumnRange(column, count, allowAutoSort, false);
        }
    }
}
