/*
 * Binds the GrapeCity workbook model to a FarPoint Win Spread control held in SpreadControl, and
 * keeps the two in step. As worksheets are created, removed, moved or copied, it updates the
 * control's sheet views. It also syncs scroll bars, tab strip, function resolver and name box, and
 * supplies the hooks the OpenXml exporter calls. Saving to the Excel 2007 formats runs through
 * SaveAsCore, Save, SaveAs and then base.Save; Save prepares each exported sheet and undoes its
 * temporary changes afterwards. The nested SheetHeaderData builds row, column and cell export
 * wrappers whose style indexes are remapped through a shared styleIndexMap. Many paths branch on
 * flattened-style mode, which holds when the control's LegacyBehaviors lack the Style bit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;

/// <summary>
/// Workbook bound to at most one control through SpreadControl. When SpreadControl is null, most
/// overrides fall back to base behavior or to standalone state such as functionResolver and
/// DefaultLegacyBehaviors. Because it adds itself to its own extension collection, it is also the
/// object that reads and writes the gcSpread extension block.
/// </summary>
internal sealed class RalraNoWorkbook : GrapeCity.Spreadsheet.Win.SpreadWorkbook,
    GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<GrapeCity.Spreadsheet.Workbook>,
    GrapeCity.Spreadsheet.IWorkbook,
    GrapeCity.Spreadsheet.NamedObjectCollection<GrapeCity.Spreadsheet.Workbook, GrapeCity.Spreadsheet.WorkbookSet>.IItem
{
    /// <summary>
    /// Defaults used when AddSheet, CreateSheet and OnWorksheetCreated reset the row-header,
    /// column-header and column-footer sub-sheets. Outside flattened-style mode, OnWorksheetCreated
    /// also uses them as the layout's automatic column width and row height.
    /// </summary>
    const int DEFAULTROWHEIGHT = 20;
    const int DEFAULTCOLUMNWIDTH = 60;
    const int DEFAULTROWHEADERWIDTH = 33;
    /// <summary>
    /// Reserved Excel defined names. Export_GetPrintInfoCustomName uses them as item names and as
    /// key prefixes, and strips the _xlnm. prefix to look up an existing custom name on the sheet.
    /// </summary>
    internal const string PrintAreaName = "_xlnm.Print_Area";
    internal const string PrintTitlesName = "_xlnm.Print_Titles";

    /// <summary>
    /// Save-flag bits, each tested as (flags &amp; X) == X, so a constant with several bits, such
    /// as SaveAsViewedMask, counts as on only when every one of its bits is set.
    /// </summary>
    private const FarPoint.Excel.ExcelSaveFlags NoFormulaFlag = (FarPoint.Excel.ExcelSaveFlags)1;
    private const FarPoint.Excel.ExcelSaveFlags CustomHeaderFlag = (FarPoint.Excel.ExcelSaveFlags)2;
    private const FarPoint.Excel.ExcelSaveFlags SaveAsViewedFlag = (FarPoint.Excel.ExcelSaveFlags)16;
    private const FarPoint.Excel.ExcelSaveFlags DataOnlyFlag = (FarPoint.Excel.ExcelSaveFlags)32;
    private const FarPoint.Excel.ExcelSaveFlags OoxmlFormatFlag = (FarPoint.Excel.ExcelSaveFlags)64;
    private const FarPoint.Excel.ExcelSaveFlags SaveAsViewedMask = (FarPoint.Excel.ExcelSaveFlags)136;
    private const FarPoint.Excel.ExcelSaveFlags DocumentCachingFlag = (FarPoint.Excel.ExcelSaveFlags)2048;
    private const FarPoint.Excel.ExcelSaveFlags AutoRowHeightFlag = (FarPoint.Excel.ExcelSaveFlags)4096;
    private const FarPoint.Excel.ExcelSaveFlags ValidationFlag = (FarPoint.Excel.ExcelSaveFlags)16384;
    private const FarPoint.Excel.ExcelSaveFlags MacroFormatFlag = (FarPoint.Excel.ExcelSaveFlags)268435456;
    private const FarPoint.Excel.ExcelSaveFlags FlattenShapesFlag = (FarPoint.Excel.ExcelSaveFlags)1073741824;

    /// <summary>
    /// OpenXml export option bits. Save may add FlattenShapeStyleOption, and outside
    /// flattened-style mode it clears SheetCornerOnlyOption before writing. ImportExtensionsOption
    /// is an int because ImportExtensionData tests it against the import options after casting them
    /// to int.
    /// </summary>
    private const GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions ExportColumnHeaderOption = (GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions)1;
    private const GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions ExportRowHeaderOption = (GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions)2;
    private const GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions FlattenShapeStyleOption = (GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions)32;
    private const GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions SheetCornerOnlyOption = (GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions)256;
    private const int ImportExtensionsOption = 16;

    /// <summary>
    /// SaveAsCore routes only these two formats to the control-aware Save path, and SaveAs chooses
    /// the macro one when MacroFormatFlag is set.
    /// </summary>
    private const GrapeCity.Spreadsheet.IO.FileFormat Excel2007Format = (GrapeCity.Spreadsheet.IO.FileFormat)51;
    private const GrapeCity.Spreadsheet.IO.FileFormat Excel2007MacroFormat = (GrapeCity.Spreadsheet.IO.FileFormat)52;

    /// <summary>
    /// Sheet types compared with ISheet.Type. GetMaxIndex skips InternalSheetType sheets, and chart
    /// and dialog sheets get their own setup in CreateSheet and OnWorksheetCreated.
    /// </summary>
    private const GrapeCity.Spreadsheet.WorksheetType NormalSheetType = 0;
    private const GrapeCity.Spreadsheet.WorksheetType ChartSheetType = (GrapeCity.Spreadsheet.WorksheetType)4;
    private const GrapeCity.Spreadsheet.WorksheetType DialogSheetType = (GrapeCity.Spreadsheet.WorksheetType)5;
    private const GrapeCity.Spreadsheet.WorksheetType InternalSheetType = (GrapeCity.Spreadsheet.WorksheetType)(-1);

    private const GrapeCity.Spreadsheet.SheetVisibility VisibleSheet = 0;
    private const GrapeCity.Spreadsheet.SheetVisibility VeryHiddenSheet = (GrapeCity.Spreadsheet.SheetVisibility)2;

    private const GrapeCity.Spreadsheet.CutCopyMode NoCutCopy = 0;
    private const GrapeCity.Spreadsheet.CutCopyMode CutMode = (GrapeCity.Spreadsheet.CutCopyMode)2;

    /// <summary>
    /// Orientations read from cell renderers in Export_CorrectAlignment and mapped to Excel text
    /// rotation. The alignment constants below decide which alignments may take an indent.
    /// </summary>
    private const FarPoint.Win.TextOrientation HorizontalText = 0;
    private const FarPoint.Win.TextOrientation HorizontalFlippedText = (FarPoint.Win.TextOrientation)1;
    private const FarPoint.Win.TextOrientation RotatedDownText = (FarPoint.Win.TextOrientation)2;
    private const FarPoint.Win.TextOrientation RotatedUpText = (FarPoint.Win.TextOrientation)3;
    private const FarPoint.Win.TextOrientation StackedText = (FarPoint.Win.TextOrientation)4;
    private const FarPoint.Win.TextOrientation StackedRtlText = (FarPoint.Win.TextOrientation)5;
    private const FarPoint.Win.TextOrientation CustomRotatedText = (FarPoint.Win.TextOrientation)6;

    private const GrapeCity.Spreadsheet.HorizontalAlignment GeneralHAlign = 0;
    private const GrapeCity.Spreadsheet.HorizontalAlignment LeftHAlign = (GrapeCity.Spreadsheet.HorizontalAlignment)1;
    private const GrapeCity.Spreadsheet.HorizontalAlignment RightHAlign = (GrapeCity.Spreadsheet.HorizontalAlignment)3;
    private const GrapeCity.Spreadsheet.HorizontalAlignment JustifyHAlign = (GrapeCity.Spreadsheet.HorizontalAlignment)5;
    private const GrapeCity.Spreadsheet.VerticalAlignment TopVAlign = 0;
    private const GrapeCity.Spreadsheet.VerticalAlignment BottomVAlign = (GrapeCity.Spreadsheet.VerticalAlignment)2;
    private const GrapeCity.Spreadsheet.VerticalAlignment DistributedVAlign = (GrapeCity.Spreadsheet.VerticalAlignment)4;
    private const GrapeCity.Spreadsheet.VerticalAlignment UnsetVAlign = (GrapeCity.Spreadsheet.VerticalAlignment)255;

    /// <summary>
    /// LegacyStyleBehaviors becomes DefaultLegacyBehaviors for a workbook built in legacy mode.
    /// DefaultImeSentenceMode is the value ExportExtensionData leaves out of the attributes.
    /// </summary>
    private const FarPoint.Win.Spread.LegacyBehaviors LegacyStyleBehaviors = (FarPoint.Win.Spread.LegacyBehaviors)31;
    private const FarPoint.Excel.ExcelWarningCode ValidationOverflowWarning = 0;
    private const FarPoint.Win.ImeSentenceMode DefaultImeSentenceMode = (FarPoint.Win.ImeSentenceMode)1;

    /// <summary>
    /// Read by AttributeIndexes; while it is null, that getter builds a new map.
    /// </summary>
    static Dictionary<string, int> attributeIndexCache;
    /// <summary>
    /// Owning control, or null for a standalone workbook. Members that touch UI test it before use,
    /// except those noted as expecting a control.
    /// </summary>
    internal FarPoint.Win.Spread.RalraNo SpreadControl;
    /// <summary>
    /// Root view cache. RootSpreadView fills it lazily from SpreadControl.GetRootWorkbook(), and
    /// AttachSpread overwrites it.
    /// </summary>
    private FarPoint.Win.Spread.SpreadView rootSpreadView;
    /// <summary>
    /// Resolver used only while no control is attached. AttachSpread copies its functions into the
    /// control's resolver and then clears it.
    /// </summary>
    private GrapeCity.Spreadsheet.Win.FunctionResolver functionResolver;
    /// <summary>
    /// Flags of the most recent Save, copied by GetOrCreateExporter into a new exporter.
    /// </summary>
    private FarPoint.Excel.ExcelSaveFlags saveFlags;
    /// <summary>
    /// Bridge shared by GetMergedCellReferences and SaveSheetInfo during one save. It is created by
    /// GetOrCreateExporter and dropped near the end of Save, so the next save builds a new one with
    /// that save's flags.
    /// </summary>
    private SpreadExcelBridge excelExporter;
    /// <summary>
    /// While true, OnWorksheetCreated neither creates nor inserts a SheetView for the control.
    /// AddSheet and CreateSheet set it around their adds and restore the earlier value.
    /// </summary>
    internal bool SuppressSheetViewCreation;
    /// <summary>
    /// Legacy behaviors reported by EffectiveLegacyBehaviors when no control is attached; the
    /// constructor sets them from its legacy argument.
    /// </summary>
    internal FarPoint.Win.Spread.LegacyBehaviors DefaultLegacyBehaviors;
    /// <summary>
    /// Key of this class's extension block. ImportExtensionData and ExportExtensionData handle only
    /// this key and pass any other to the base.
    /// </summary>
    private static Guid ExtensionGuid = new Guid(713990718, 2474, 18874, 168, 127, 18, 178, 114, 110, 149, 4);

    /// <summary>
    /// Holder for one exported cell, filled in the constructor. StyleIndex here is a raw export
    /// index, not yet remapped through SheetHeaderData.styleIndexMap. styleIndexValue is internal
    /// and can be changed after construction.
    /// </summary>
    internal sealed class ExportCellInfo : FarPoint.Excel.IExportExcelCellInfo
    {
        int rowIndex;
        int columnIndex;
        internal int styleIndexValue;
        object cellValue;
        object cellFormula;
        public ExportCellInfo(int rowIndex, int columnIndex, object cellValue, object cellFormula, int styleIndex)
        {
            this.rowIndex = rowIndex;
            this.columnIndex = columnIndex;
            this.cellValue = cellValue;
            this.cellFormula = cellFormula;
            this.styleIndexValue = styleIndex;
        }
        public int RowIndex { get { return rowIndex; } }
        public int ColumnIndex { get { return this.columnIndex; } }
        public object CellValue { get { return this.cellValue; } }
        public object CellFormula { get { return this.cellFormula; } }
        public int StyleIndex { get { return this.styleIndexValue; } }
    }

    /// <summary>
    /// Wraps a FarPoint column export record for the GrapeCity writer. Every value passes through
    /// except StyleIndex, which is remapped.
    /// </summary>
    internal sealed class ExportColumnInfo : GrapeCity.Spreadsheet.Win.ISpreadExportExcelColumnInfo
    {
        SheetHeaderData headerData;
        FarPoint.Excel.IExportExcelColumnInfo source;
        public ExportColumnInfo(FarPoint.Excel.IExportExcelColumnInfo source, SheetHeaderData dxf)
        {
            this.headerData = dxf;
            this.source = source;
        }
        public int ColumnIndex { get { return source.ColumnIndex; } }
        /// <summary>
        /// A source index of -1 means no style and becomes int.MinValue; any other index is looked
        /// up in styleIndexMap. For example, export style 0 registered as workbook style 17 returns
        /// 17. An index missing from the map throws KeyNotFoundException.
        /// </summary>
        public int StyleIndex { get { return source.StyleIndex == -1 ? int.MinValue : this.headerData.styleIndexMap[source.StyleIndex]; } }
        public int Width { get { return source.Width; } }
        public bool IsHidden { get { return source.IsHidden; } }
        public bool IsZeroWidth { get { return source.IsZeroWidth; } }
    }

    /// <summary>
    /// Row wrapper that casts the source to the global ExportRowInfo type, so a source of another
    /// type throws InvalidCastException here. It fetches the cell array once; each
    /// GetExportCells(index) call then wraps one entry in a new ExportCellWrapper.
    /// </summary>
    internal sealed class ExportRowInfo : GrapeCity.Spreadsheet.Win.ISpreadExportExcelRowInfo
    {
        global::ExportRowInfo row;
        SheetHeaderData headerData;

        FarPoint.Excel.IExportExcelCellInfo[] cells;

        internal ExportRowInfo(FarPoint.Excel.IExportExcelRowInfo source, SheetHeaderData dxf)
        {
            row = (global::ExportRowInfo)source;
            headerData = dxf;
            cells = source.GetExportCells();
        }
        public int RowIndex { get { return row.RowIndex; } }
        public int StyleIndex { get { return row.StyleIndex == -1 ? int.MinValue : headerData.styleIndexMap[row.StyleIndex]; } }
        public int Height { get { return row.Height; } }
        public bool IsHidden { get { return row.IsHidden; } }
        public bool IsZeroHeight { get { return row.IsZeroHeight; } }
        public GrapeCity.Spreadsheet.Win.ISpreadExportExcelCellInfo GetExportCells(int index)
        {
            return new ExportCellWrapper(cells[index], headerData);
        }
        /// <summary>
        /// A null cell array counts as zero cells, so callers may loop on Count without a null
        /// test.
        /// </summary>
        public int Count { get { return cells == null ? 0 : cells.Length; } }
    }

    /// <summary>
    /// Cell wrapper with the same rule as the row and column wrappers: -1 becomes int.MinValue, and
    /// any other index is read from styleIndexMap.
    /// </summary>
    internal sealed class ExportCellWrapper : GrapeCity.Spreadsheet.Win.ISpreadExportExcelCellInfo
    {
        FarPoint.Excel.IExportExcelCellInfo source;
        SheetHeaderData headerData;
        internal ExportCellWrapper(FarPoint.Excel.IExportExcelCellInfo source, SheetHeaderData dxf)
        {
            this.headerData = dxf;
            this.source = source;
        }
        public int RowIndex { get { return source.RowIndex; } }
        public int ColumnIndex { get { return source.ColumnIndex; } }
        public object CellValue { get { return source.CellValue; } }
        public int StyleIndex { get { return source.StyleIndex == -1 ? int.MinValue : headerData.styleIndexMap[source.StyleIndex]; } }
    }

    /// <summary>
    /// Export data for one sheet's header areas, built at once by the constructor through
    /// BuildExportData. It owns the SheetExportInfo, the exported rows and styleIndexMap. That map
    /// takes each index in the bridge's StyleInfos list to the style registered for it in the
    /// workbook; ReleaseExportRows and Dispose undo the registration.
    /// </summary>
    internal sealed class SheetHeaderData : GrapeCity.Spreadsheet.Win.HeaderData
    {
        private SheetView sheetView;
        private bool exportColumnHeader;
        private bool exportRowHeader;
        private SheetExportInfo exportInfo;
        FarPoint.Excel.IExportExcelRowInfo[] exportRows;
        internal Dictionary<int, int> styleIndexMap;

        /// <summary>
        /// The four bounds stay -1 until BuildExportData fills them from GetExportRange.
        /// </summary>
        public override int LastColumn { get { return lastColumn; } }
        public override int LastRow { get { return lastRow; } }
        public override int FirstColumn { get { return this.firstColumn; } }

        public override int FirstRow { get { return firstRow; } }

        /// <summary>
        /// Zero when no rows were exported. ColumnCount likewise returns zero when exportInfo or
        /// its column array is null.
        /// </summary>
        public override int RowCount { get { return exportRows == null ? 0 : exportRows.Length; } }
        public override int ColumnCount
        {
            get
            {
                FarPoint.Excel.IExportExcelColumnInfo[] columns = this.exportInfo == null ? null : this.exportInfo.GetExportColumns(); return columns == null ? 0 : columns.Length;
            }
        }
        /// <summary>
        /// Asks exportInfo for the column array on each call and wraps one entry; index must be
        /// below ColumnCount.
        /// </summary>
        internal override GrapeCity.Spreadsheet.Win.ISpreadExportExcelColumnInfo GetExportColumn(int index)
        {
            FarPoint.Excel.IExportExcelColumnInfo column = this.exportInfo.GetExportColumns()[index];

            return new ExportColumnInfo(column, this);
        }

        /// <summary>
        /// Removes from the workbook every style BuildExportData registered, but only when the
        /// sheet's control is in flattened-style mode, and then drops the rows. A second call finds
        /// exportRows null and does nothing, so calling it from Dispose after an earlier release is
        /// harmless.
        /// </summary>
        internal void ReleaseExportRows()
        {
            if (exportRows != null)
            {
                if (sheetView != null)
                {
                    FarPoint.Win.Spread.RalraNo owner = sheetView.RalraNo;
                    if (owner != null)
                    {
                        // True when the Style legacy bit is clear, the same test
                        // IsFlattenStyleMode makes.
                        bool style = (owner.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0;
                        RalraNoWorkbook workbook = owner.Workbook;
                        if (style && styleIndexMap != null && styleIndexMap.Count > 0)
                        {
                            foreach (int index in styleIndexMap.Values)
                            {
                                workbook.RemoveStyle(index);
                            }
                        }
                    }
                }
                exportRows = null;
            }
        }

        /// <summary>
        /// Releases rows and registered styles before disposing exportInfo. styleIndexMap is then
        /// cleared without a null test, so Dispose expects BuildExportData to have run.
        /// </summary>
        internal override void Dispose()
        {
            ReleaseExportRows();
            if (this.exportInfo != null) exportInfo.Dispose();
            if (exportRows != null) exportRows = null;
            sheetView = null;
            styleIndexMap.Clear();
            styleIndexMap = null;
            base.Dispose();
        }
        /// <summary>
        /// Creates a dedicated SpreadExcelBridge in Custom mode with the context's save flags, and
        /// builds a SheetExportInfo with the header switches from the context. It then materializes
        /// rows and cells, and registers each style the bridge collected, recording the resulting
        /// workbook index in styleIndexMap. Last, it copies the header counts and the export range.
        /// </summary>
        internal void BuildExportData(SpreadExportContext context)
        {
            FarPoint.Win.Spread.SheetView sheet = sheetView;

            // Styles go into the workbook that owns the sheet's worksheet.
            RalraNoWorkbook book = sheet.Worksheet.SpreadBook;
            var exportContext = new SpreadExcelBridge(context.spread);
            exportContext.ExportMode = SpreadExcelBridge.ExcelFormatVersion.Custom;
            exportContext.SaveFlags = context.SaveFlags;
            exportContext.IsExporting = true;

            // Only the row and column header switches and the corner-only flag vary here; the
            // three middle arguments are always false.
            this.exportInfo = new SheetExportInfo(exportContext,
                sheet,
                this.exportRowHeader,
                this.exportColumnHeader,
                false,
                false,
                false,
                _exportSheetCornerOnly);

            FarPoint.Excel.IExportExcelColumnInfo[] exportedColumns = this.exportInfo.GetExportColumns();

            this.styleIndexMap = new Dictionary<int, int>();
            exportRows = this.exportInfo.GetExportRows(); // Must run before calling GetExportRange().
            if (exportRows != null && exportRows.Length != 0)
            {
                styleIndexMap = new Dictionary<int, int>();
                // Each row is cast to the global ExportRowInfo type, so a row of another type
                // gives null and the next line throws. The cell array returned here is not kept;
                // the row wrappers fetch it again later.
                for (int i1 = exportRows.Length, i2 = 0; i2 < i1; i2++)
                {
                    global::ExportRowInfo exportedRow = exportRows[i2] as global::ExportRowInfo;
                    exportedRow.GetExportCells(); // Must run
                }

            }

            FarPoint.Win.Spread.RalraNo spread = context.spread;
            // Clone of the data-area default whose font falls back to the control's font. It gives
            // a font to any collected style that lacks one, so every registered style carries a
            // font.
            StyleInfo p1 = (StyleInfo)DefaultStyleCollection.DataAreaDefault.Clone();
            if (p1.Font == null) p1.Font = spread.Font;
            List<StyleInfo> p2 = exportContext.StyleInfos;
            int i3 = p2.Count;
            if (i3 > 0)
            {
                for (int i4 = 0; i4 < i3; i4++)
                {
                    StyleInfo sI;
                    if ((sI = p2[i4]).Font == null) sI.Font = p1.Font;
                    // The map key is the style's position in StyleInfos, and the value is the
                    // index SetStyleInfo returns. For example, three collected styles give keys 0,
                    // 1 and 2, each mapped to its new workbook index.
                    this.styleIndexMap.Add(i4, book.SetStyleInfo(sI, 1));
                }
            }
            // Header row and column counts are copied from exportInfo after all rows and styles
            // are built.
            this.exportColumnHeaderRowCount = exportInfo.HeaderRowCount;
            this.exportRowHeaderColumnCount = exportInfo.HeaderColumnCount;

            // Fills the four bounds behind FirstRow, LastRow, FirstColumn and LastColumn.
            this.exportInfo.GetExportRange(out this.firstRow, out this.lastRow, out this.firstColumn, out this.lastColumn);
        }
        internal override GrapeCity.Spreadsheet.Win.ISpreadExportExcelRowInfo GetExportRows(int index)
        {
            FarPoint.Excel.IExportExcelRowInfo row = this.exportRows[index];

            return new ExportRowInfo(row, this);
        }
        int lastRow = -1, firstColumn = -1, lastColumn = -1, firstRow = -1;

        /// <summary>
        /// Takes the header switches from the ExportColumnHeaderOption and ExportRowHeaderOption
        /// bits of the context's Options. The data is built at once, so constructing one registers
        /// styles in the workbook as a side effect.
        /// </summary>
        public SheetHeaderData(SheetView sheet, SpreadExportContext context, bool exportSheetCornerOnly)
        {
            sheetView = sheet;

            exportColumnHeader = ((((GrapeCity.Spreadsheet.IO.OpenXml.ExportContext)context).Options & ExportColumnHeaderOption) != 0);
            exportRowHeader = ((((GrapeCity.Spreadsheet.IO.OpenXml.ExportContext)context).Options & ExportRowHeaderOption) != 0);
            _exportSheetCornerOnly = exportSheetCornerOnly;
            BuildExportData(context);
        }

    }
    /// <summary>
    /// Fetched lazily from the control and null while none is attached. Once set, it is not
    /// refreshed unless the setter or AttachSpread replaces it.
    /// </summary>
    internal FarPoint.Win.Spread.SpreadView RootSpreadView
    {
        get
        {
            if (rootSpreadView == null) rootSpreadView = SpreadControl == null ? null : SpreadControl.GetRootWorkbook();
            return rootSpreadView;
        }
        set
        {
            rootSpreadView = value;
        }
    }

    /// <summary>
    /// When the base has no active sheet, the root view shows hidden sheets and the control has at
    /// least one sheet, the first sheet's worksheet is reported instead of null.
    /// </summary>
    public override GrapeCity.Spreadsheet.Worksheet ActiveSheet
    {
        get
        {
            GrapeCity.Spreadsheet.Worksheet worksheet = base.ActiveSheet;
            if (worksheet == null && SpreadControl != null && SpreadControl.GetRootWorkbook().AreHiddenSheetsShown && SpreadControl.Sheets.Count > 0) return SpreadControl.Sheets[0].Worksheet;

            return worksheet;
        }
    }


    /// <summary>
    /// Interface form that starts from GetActiveSheet. In the hidden-sheet case it delegates to the
    /// ActiveSheet override above, which adds the sheet-count test.
    /// </summary>
    GrapeCity.Spreadsheet.IWorksheet GrapeCity.Spreadsheet.IWorkbook.ActiveSheet
    {
        get
        {
            GrapeCity.Spreadsheet.IWorksheet worksheet = GetActiveSheet();

            if (worksheet == null && SpreadControl != null && SpreadControl.GetRootWorkbook().AreHiddenSheetsShown)
            {
                return ActiveSheet;
            }

            return worksheet;
        }
    }


    /// <summary>
    /// Mirrors ActiveSheet: under the same hidden-sheet conditions a negative index becomes 0. The
    /// setter passes through unchanged.
    /// </summary>
    public override int ActiveSheetIndex
    {
        get
        {
            int index = base.ActiveSheetIndex;

            if (index < 0 && SpreadControl != null && SpreadControl.GetRootWorkbook().AreHiddenSheetsShown && (SpreadControl.Sheets.Count > 0)) return 0;

            return index;
        }
        set
        {
            base.ActiveSheetIndex = value;
        }
    }

    /// <summary>
    /// When the set is rebound, the formula name box is unhooked from shape changes before the base
    /// value changes and hooked again afterwards if the new set is non-null.
    /// </summary>
    public override GrapeCity.Spreadsheet.WorkbookSet WorkbookSet
    {
        get
        {
            return base.WorkbookSet;
        }
        protected set
        {
            FarPoint.Win.Spread.NameBox control = null;
            if (SpreadControl != null)
            {
                // control is assigned whenever the box exists. Unhooking also needs an earlier
                // set, but hooking below needs only a non-null new set.
                if ((control = SpreadControl.FormulaNameBox) != null && base.WorkbookSet != null)
                {
                    control.UnhookShapeChanged();
                }
            }
            base.WorkbookSet = value;
            if (value != null && control != null)
            {
                control.HookShapeChanged();
            }
        }
    }

    /// <summary>
    /// True when every sheet whose Visible value is VisibleSheet has its tab selected. Other sheets
    /// are ignored, so a workbook with no such sheets returns true.
    /// </summary>
    internal bool AllSheetsVisible
    {
        get
        {
            foreach (GrapeCity.Spreadsheet.ISheet sheet in this.Sheets)
            {
                if (sheet.Visible == VisibleSheet && !sheet.View.TabSelected) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Before a threaded comment changes, tells the root view that the previous comment left the
    /// sheet's view. Nothing happens without a control, or when the sheet is not a
    /// SpreadWorksheetAdapter with a view.
    /// </summary>
    protected override void OnBeforeTheadedCommentChanged(GrapeCity.Spreadsheet.Worksheet sheet, GrapeCity.Spreadsheet.ICommentThreaded previousValue)
    {
        var spread = SpreadControl;
        if (spread != null)
        {
            var sp = sheet as SpreadWorksheetAdapter;
            if (sp != null && sp.View != null) spread.GetRootWorkbook().OnCommentRemoved(sp.View, previousValue);
        }
    }


    /// <summary>
    /// With a control attached, reads return the control's CustomFunctionResolver, whatever the
    /// setter stored. Without one, a LegacyFunctionResolver is created on first read and kept.
    /// </summary>
    internal GrapeCity.Spreadsheet.Win.FunctionResolver FunctionResolver
    {
        get
        {
            var spread = SpreadControl;
            if (spread != null) return spread.CustomFunctionResolver;
            if (functionResolver == null) functionResolver = new LegacyFunctionResolver();
            return functionResolver;
        }
        set
        {
            functionResolver = value;
        }
    }
    /// <summary>
    /// Walks parentSheet's child sheets depth first. It copies named styles from each child's
    /// workbook when that workbook is not this one, then recurses into the child. An empty child
    /// list ends that branch.
    /// </summary>
    void AddDefinedNames(SheetView parentSheet)
    {
        System.Collections.ArrayList list = parentSheet.GetChildSheets();
        if (list.Count == 0) return;
        for (int i = 0; i < list.Count; i++)
        {
            SheetView child = (SheetView)list[i];
            GrapeCity.Spreadsheet.Workbook otherBook = child.Worksheet.SpreadBook;
            if ((object)otherBook != this)
            {
                base.CopyNamedStyles(otherBook);
            }
            this.AddDefinedNames(child);
        }
    }
    /// <summary>
    /// In flattened-style mode, every sheet of the control is walked through AddDefinedNames and
    /// the method returns. Otherwise each worksheet whose active view has a control copies named
    /// styles from the view's workbook, but only when that control's LegacyBehaviors share no bit
    /// with EffectiveLegacyBehaviors.
    /// </summary>
    internal override void NotifyNamedStylesChanged()
    {
        var spread = SpreadControl;
        if (spread != null && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0)
        {
            int c2 = spread.SheetCount;
            for (int i = 0; i < c2; i++)
            {
                SheetView sheet = spread.Sheets[i];
                AddDefinedNames(sheet);
            }
            return;
        }
        if (Sheets.Count > 0)
        {
            int c2 = Sheets.Count;
            for (int i = 0; i < c2; i++)
            {
                SpreadWorksheetAdapter sheet = Sheets[i] as SpreadWorksheetAdapter;
                if (sheet != null && sheet.ActiveView != null)
                {
                    FarPoint.Win.Spread.RalraNo spread2 = sheet.ActiveView.RalraNo;
                    if (spread2 != null && (spread2.LegacyBehaviors & EffectiveLegacyBehaviors) == 0)
                    {
                        CopyNamedStyles((GrapeCity.Spreadsheet.Workbook)sheet.ActiveView.Worksheet.SpreadBook);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds the workbook to owner. It carries standalone custom functions into the owner's
    /// resolver, registers a UI manager on the owner's workbook set if none is available, and
    /// refreshes name boxes. It then stores the root view and syncs compatible features. With owner
    /// null, only the control and root view fields change.
    /// </summary>
    internal void AttachSpread(FarPoint.Win.Spread.RalraNo owner, FarPoint.Win.Spread.SpreadView rootWorkbook)
    {
        // Unhooks the new owner's name box, and only when a control was attached before.
        if (SpreadControl != null && owner != null && owner.FormulaNameBox != null)
        {
            owner.FormulaNameBox.UnhookShapeChanged();
        }

        SpreadControl = owner;
        if (owner != null)
        {
            var resolver = owner.CustomFunctionResolver;
            var previousresolver = functionResolver;

            // Functions added while no control was attached are copied over. The local resolver is
            // then dropped, because FunctionResolver reads from the control from now on.
            if (previousresolver != null)
            {
                var funcenum = previousresolver.GetFunctionEnumerator();
                while (funcenum.MoveNext()) resolver.AddFunction(funcenum.Current);
            }
            functionResolver = null;

            // The owner's workbook set is cast to AppWorkbookSet, so a set of another type throws
            // InvalidCastException.
            var workbookSet = (AppWorkbookSet)(owner.Workbook.WorkbookSet);
            // Existing name boxes are cleared when a WinUIManager is present and refreshed after
            // registration, so they end up bound to the current manager.
            if (workbookSet.WinUIManager != null)
            {
                workbookSet.ClearNameBoxes();
            }
            if (!workbookSet.IsUIManagerAvailable())
            {
                ((GrapeCity.Spreadsheet.WorkbookSet)workbookSet).RegisterUIManager((GrapeCity.Spreadsheet.UI.UIManager)owner.GetUIManager(workbookSet));
            }

            workbookSet.RefreshNameBoxes();
        }
        RootSpreadView = rootWorkbook;
        owner?.SyncCompatibleFeatures();
    }

    /// <summary>
    /// Ordinal map from gcSpread attribute local names to the case numbers of the switch in
    /// ImportExtensionData. Numbers 56, 98, 100 and 101 are not used. Names whose numbers have no
    /// case there, such as enabled and visible, are matched and then passed over.
    /// </summary>
    private static Dictionary<string, int> AttributeIndexes
    {
        get
        {
            var dictionary = attributeIndexCache;
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, int>(64, StringComparer.Ordinal) {
            { "allowCellOverflow", 0 },
            { "allowColumnMove", 1 },
            { "allowColumnMoveMultiple", 2 },
            { "allowDragDrop", 3 },
            { "allowDragFill", 4 },
            { "allowEditOverflow", 5 },
            { "allowRowMove", 6 },
            { "allowRowMoveMultiple", 7 },
            { "allowUndo", 8 },
            { "allowUserFormulas", 9 },
            { "allowUserZoom", 10 },
            { "autoClipboard", 11 },
            { "autoImeMode", 12 },
            { "borderCollapse", 13 },
            { "borderStyle", 14 },
            { "clipboardOptions", 15 },
            { "clipboardPasteToFill", 16 },
            { "columnSplitBoxAlignment", 17 },
            { "columnSplitBoxPolicy", 18 },
            { "dragFillDataOnly", 19 },
            { "editModePermanent", 20 },
            { "editModeReplace", 21 },
            { "enableCrossSheetReference", 22 },
            { "horizontalScrollBarHeight", 23 },
            { "horizontalScrollBarMode", 24 },
            { "horizontalScrollBarPolicy", 25 },
            { "horizontalScrollBarSmallChange", 26 },
            { "imeMode", 27 },
            { "imeSentenceMode", 28 },
            { "leftTab", 29 },
            { "paintSelectionBorder", 30 },
            { "paintSelectionHeader", 31 },
            { "rangeDragFillMode", 32 },
            { "rowSplitBoxAlignment", 33 },
            { "rowSplitBoxPolicy", 34 },
            { "scrollBarMaxAlign", 35 },
            { "scrollBarShowMax", 36 },
            { "scrollBarTrackPolicy", 37 },
            { "selectionBlockOptions", 38 },
            { "statusBarVisible", 39 },
            { "tabStripInsertTab", 40 },
            { "tabStripPlacement", 41 },
            { "tabStripPolicy", 42 },
            { "tabStripRatio", 43 },
            { "textTipDelay", 44 },
            { "textTipPolicy", 45 },
            { "verticalScrollBarMode", 46 },
            { "verticalScrollBarPolicy", 47 },
            { "verticalScrollBarSmallChange", 48 },
            { "verticalScrollBarWidth", 49 },
            { "allowRowMoveDataAllowAddNew", 50 },
            { "allowSheetMove", 51 },
            { "buttonDrawMode", 52 },
            { "cellNoteIndicatorVisible", 53 },
            { "cellSpanSelectionPolicy", 54 },
            { "groupBarText", 55 },
            { "retainSelectionBlock", 57 },
            { "scrollTipPolicy", 58 },
            { "showCellErrors", 59 },
            { "showDragBandOnMoving", 60 },
            { "showRowErrors", 61 },
            { "allowDrop", 62 },
            { "backColor", 63 },
            { "enabled", 64 },
            { "rightToLeft", 65 },
            { "visible", 66 },
            { "enableDragFillMenu", 67 },
            { "defaultSkin", 68 },
            { "skin", 69 },
            { "allowCellContentFloat", 70 },
            { "resizeZeroIndicator", 71 },
            { "autoAdvance", 72 },
            { "autoFitColumnOptions", 73 },
            { "headerIndicatorPositionAdjusting", 74 },
            { "inputScope", 75 },
            { "paintActiveCellInSelection", 76 },
            { "panningMode", 77 },
            { "spreadScaleMode", 78 },
            { "suspendAnimations", 79 },
            { "tapToAddSelection", 80 },
            { "touchDropDownScale", 81 },
            { "touchSelectionGripperBackColor", 82 },
            { "touchSelectionGripperLineColor", 83 },
            { "touchSelectionGripperThickness", 84 },
            { "touchZoomSnapDistance", 85 },
            { "useOptimizedSelectionForTouch", 86 },
            { "visualStyles", 87 },
            { "allowEditorReservedLocations", 88 },
            { "allowUserToTouchZoom", 89 },
            { "autoFitRowOptions", 90 },
            { "autoScrollWhenKeyboardShowing", 91 },
            { "moveActiveOnFocus", 92 },
            { "showGrippersInEditingStatus", 93 },
            { "boundaryFeedbackMode", 94 },
            { "name", 95 },
            { "backgroundImageLayout", 96 },
            { "rowHeaderAutoWidthMax", 97 },
            { "enhancedShapeBehaviors", 99 },
            { "lastHyperLinkTab", 102 },
            { "showOutline", 103 }
        };
            }
            return dictionary;
        }
    }

    /// <summary>
    /// The assignment inside the if stores value in the base and tests it: true sets the control's
    /// policy to Always, and false sets it to Never. SetHorizontalScrollVisible writes only the
    /// base, so syncing from the control never pushes a policy back.
    /// </summary>
    public override bool ShowHorizontalScroll
    {
        get
        {
            return base.ShowHorizontalScroll;
        }
        set
        {
            if (base.ShowHorizontalScroll = value)
            {
                if (SpreadControl != null) SpreadControl.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
            }
            else if (SpreadControl != null)
            {
                SpreadControl.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
            }
        }
    }

    /// <summary>
    /// Base-only setter used by SyncScrollBarVisibility.
    /// </summary>
    internal void SetHorizontalScrollVisible(bool v)
    {
        base.ShowHorizontalScroll = v;
    }

    /// <summary>
    /// Same pattern as ShowHorizontalScroll, applied to the vertical bar's policy.
    /// </summary>
    public override bool ShowVerticalScroll
    {
        get
        {
            return base.ShowVerticalScroll;
        }
        set
        {
            if (base.ShowVerticalScroll = value)
            {
                if (SpreadControl != null) SpreadControl.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
            }
            else if (SpreadControl != null)
            {
                SpreadControl.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
            }
        }
    }

    /// <summary>
    /// Base-only setter used by SyncScrollBarVisibility.
    /// </summary>
    internal void SetVerticalScrollVisible(bool v)
    {
        base.ShowVerticalScroll = v;
    }

    /// <summary>
    /// Same pattern for sheet tabs, mapped to TabStripPolicy Always or Never.
    /// </summary>
    public override bool ShowSheetTabs
    {
        get
        {
            return base.ShowSheetTabs;
        }
        set
        {
            if (base.ShowSheetTabs = value)
            {
                if (SpreadControl != null) SpreadControl.TabStripPolicy = TabStripPolicy.Always;
            }
            else if (SpreadControl != null)
            {
                SpreadControl.TabStripPolicy = TabStripPolicy.Never;
            }
        }
    }
    /// <summary>
    /// Base-only setter that leaves the control's TabStripPolicy untouched.
    /// </summary>
    internal void SetSheetTabsVisible(bool v)
    {
        base.ShowSheetTabs = v;
    }

    /// <summary>
    /// Passes a defined name met during Excel import to the base, with an optional worksheet scope.
    /// </summary>
    internal void AddImportCustomName(string name, string value, string refersto, GrapeCity.Spreadsheet.Worksheet scope = null)
    {
        base.AddCustomNameForImportExcel(name, value, refersto, scope);
    }

    /// <summary>
    /// Takes the control from SpreadControl, or else from the root view's owner. Returns
    /// int.MinValue when there is none or its Style legacy bit is set, and 0 otherwise.
    /// </summary>
    internal override int GetDefaultDxfId()
    {
        var spread = SpreadControl != null ? SpreadControl : RootSpreadView != null ? RootSpreadView.GetRootWorkbook().Owner : null;
        if (spread == null) return int.MinValue;
        if ((spread.LegacyBehaviors & LegacyBehaviors.Style) != 0) return int.MinValue;

        return 0;
    }

    internal void ParseDefinedNamesWith(bool manualRecalculate, bool isCalculated)
    {
        base.ParseDefinedNames(isCalculated);
    }

    /// <summary>
    /// Adds the control's custom resolver when one is attached, so formulas parsed in this engine
    /// can call functions registered on the control.
    /// </summary>
    protected override GrapeCity.CalcEngine.FormulaEngine CreateFormulaEngine(bool calculated, bool manualRecalculate)
    {
        var engine = new WorkbookParsingContext(this, calculated, manualRecalculate);
        var spread = SpreadControl;
        if (spread != null) engine.AddResolver(spread.CustomFunctionResolver);
        return engine;
    }

    /// <summary>
    /// Adds a worksheet through the IWorkbook collection with view creation suppressed, then resets
    /// the three header and footer sub-sheets to default sizes. insert puts the sheet at the end.
    /// Otherwise -1 or an out-of-range index becomes the slot after the last non-internal sheet:
    /// with [A, B, internal], GetMaxIndex gives 1 and the new sheet goes in at 2, ahead of the
    /// internal one.
    /// </summary>
    public SpreadWorksheetAdapter AddSheet(string name = null, int index = -1, GrapeCity.Spreadsheet.WorksheetType type = 0, bool insert = false)
    {
        if (insert)
        {
            index = this.Sheets.Count;
        }
        else
        {
            if (index == -1 || index >= this.Sheets.Count)
            {
                index = GetMaxIndex() + 1;
            }
        }

        // The earlier value is saved and restored afterwards, so a call made while creation is
        // already suppressed leaves it suppressed.
        bool currentOperation = this.SuppressSheetViewCreation;
        this.SuppressSheetViewCreation = true;
        SpreadWorksheetAdapter worksheet = ((GrapeCity.Spreadsheet.IWorkbook)this).Worksheets.Add(name, index) as SpreadWorksheetAdapter;
        this.SuppressSheetViewCreation = currentOperation;

        if (worksheet != null)
        {
            // A sheet added without a name is marked NameHidden.
            worksheet.NameHidden = string.IsNullOrEmpty(name);
            // Default styles for the sub-sheets are initialized only in flattened-style mode.
            bool isFlattenStyles = IsFlattenStyleMode();
            SubWorksheetAdapter tmp;


            (tmp = worksheet.RowHeaderSheet as SubWorksheetAdapter).WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTROWHEADERWIDTH, false, false, false);
            if (isFlattenStyles) tmp.InitDefaultStyle();
            (tmp = worksheet.ColumnHeaderSheet as SubWorksheetAdapter).WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTCOLUMNWIDTH, false, false, false);
            if (isFlattenStyles) tmp.InitDefaultStyle();
            (tmp = worksheet.ColumnFooterSheet as SubWorksheetAdapter).WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTCOLUMNWIDTH, false, false, false);
            if (isFlattenStyles) tmp.InitDefaultStyle();
        }
        else
        {
            // A null result from Add is reported as an invalid sheet name, using a localized
            // message.
            throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.InvalidSheetName"));
        }

        return worksheet;
    }

    /// <summary>
    /// Creates a sheet of the given type with view creation suppressed. In flattened-style mode a
    /// chart sheet is made empty when the shape engine feature is off. Normal sheets are sized and
    /// have their sub-sheets reset, with the last Reset argument true, unlike AddSheet; dialog
    /// sheets are only sized. A count of -1 keeps the sub-sheet's current value, while
    /// columnHeaderRowCount 2 gives two column-header rows.
    /// </summary>
    public SpreadWorksheetAdapter CreateSheet(int rowCount, int columnCount, string name = null, int index = -1, GrapeCity.Spreadsheet.WorksheetType type = 0, int columnHeaderRowCount = -1,
        int rowHeaderColumnCount = -1, int columnFooterRowCount = -1)
    {

        if (index == -1 || index >= Sheets.Count)
        {
            index = GetMaxIndex() + 1;
        }

        bool bak = SuppressSheetViewCreation;
        SuppressSheetViewCreation = true;
        var flattenStyles = IsFlattenStyleMode();
        SpreadWorksheetAdapter worksheet;
        if (flattenStyles && type == ChartSheetType && !CompatibleFeatures.ShapeEngine)
            worksheet = CreateEmptyChartSheet(name, index) as SpreadWorksheetAdapter;
        else
            worksheet = CreateWorksheet(name, type, index) as SpreadWorksheetAdapter;
        SuppressSheetViewCreation = bak;
        worksheet.NameHidden = string.IsNullOrEmpty(name);
        if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == NormalSheetType)
        {
            worksheet.SetSize(rowCount, columnCount);
            var tmp = (worksheet.RowHeaderSheet as SubWorksheetAdapter);
            tmp.WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTROWHEADERWIDTH, false, false, true);
            if (flattenStyles) tmp.InitDefaultStyle();
            if (rowHeaderColumnCount != -1) tmp.ColumnCount = rowHeaderColumnCount;
            tmp = (worksheet.ColumnHeaderSheet as SubWorksheetAdapter);
            tmp.WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTCOLUMNWIDTH, false, false, true);
            if (columnHeaderRowCount != -1) tmp.RowCount = columnHeaderRowCount;
            if (flattenStyles) tmp.InitDefaultStyle();
            tmp = (worksheet.ColumnFooterSheet as SubWorksheetAdapter);
            tmp.WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTCOLUMNWIDTH, false, false, true);
            if (columnFooterRowCount != -1) tmp.RowCount = columnFooterRowCount;
            if (flattenStyles) tmp.InitDefaultStyle();

        }
        else if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == DialogSheetType)
        {
            worksheet.SetSize(rowCount, columnCount);
            if (rowHeaderColumnCount != -1) ((worksheet.RowHeaderSheet as SubWorksheetAdapter).ColumnCount = rowHeaderColumnCount);
            if (columnHeaderRowCount != -1) ((worksheet.ColumnHeaderSheet as SubWorksheetAdapter).RowCount = columnHeaderRowCount);
            if (columnFooterRowCount != -1) ((worksheet.ColumnFooterSheet as SubWorksheetAdapter).RowCount = columnFooterRowCount);
        }

        return worksheet;
    }

    /// <summary>
    /// Scans from the end for the last sheet that is not an internal sheet; an entry that is not an
    /// IWorksheet counts as a match. Returns -1 for an empty collection or one holding only
    /// internal sheets, so callers that add at GetMaxIndex() + 1 then insert at 0.
    /// </summary>
    private int GetMaxIndex()
    {
        for (int i = Sheets.Count - 1; i > -1; i--)
        {
            GrapeCity.Spreadsheet.IWorksheet worksheet = Sheets[i] as GrapeCity.Spreadsheet.IWorksheet;
            if (worksheet == null || ((GrapeCity.Spreadsheet.ISheet)worksheet).Type != InternalSheetType)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Adds a normal sheet at the default position and sizes it. AddSheet throws instead of
    /// returning null, so the result is always usable here.
    /// </summary>
    public SpreadWorksheetAdapter AddWorksheet(int rowCount, int columnCount, string name = null)
    {
        SpreadWorksheetAdapter worksheet = AddSheet(name, -1, NormalSheetType, false);
        worksheet.SetSize(rowCount, columnCount);

        return worksheet;
    }

    /// <summary>
    /// Adds a helper sheet after all others with insert true, then sizes it, makes it very hidden,
    /// marks it for refresh and hides its name.
    /// </summary>
    public SpreadWorksheetAdapter AddHiddenSheet(int rowCount, int columnCount, string name = null)
    {
        SpreadWorksheetAdapter sheet;
        sheet = AddSheet(name, -1, InternalSheetType, true);
        sheet.SetSize(rowCount, columnCount);
        sheet.SetVisibility(VeryHiddenSheet, false);
        sheet.NeedsRefresh = true;
        sheet.NameHidden = true;
        return sheet;
    }

    /// <summary>
    /// Both indexers return null for entries that are not SpreadWorksheetAdapter.
    /// </summary>
    public SpreadWorksheetAdapter this[int index]
    {
        get { return Sheets[index] as SpreadWorksheetAdapter; }
    }

    public SpreadWorksheetAdapter this[string name]
    {
        get { return Sheets[name] as SpreadWorksheetAdapter; }
    }
    /// <summary>
    /// Returns a FarPoint cell type from the extend data at the given index only when one object is
    /// the editor, the renderer and the number formatter at once. Missing data or any mismatch
    /// gives null.
    /// </summary>
    internal FarPoint.Win.Spread.CellType.ICellType GetExtendedCellType(int sheetIndex)
    {
        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extenddata;
        if (TryGetExtendData(sheetIndex, out extenddata))
        {
            var spreaddata = extenddata as CellStyleInfo;
            GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData nfdata;
            if (spreaddata != null && spreaddata.Editor is FarPoint.Win.Spread.CellType.ICellType && (object)spreaddata.Editor == spreaddata.Renderer && TryGetNumberFormatExtendData(sheetIndex, out nfdata) && (object)((WinNumberFormatExtendData)nfdata).Formatter == spreaddata.Editor)
                return spreaddata.Editor as FarPoint.Win.Spread.CellType.ICellType;
        }
        return null;
    }

    /// <summary>
    /// Creates the shared bridge on first use, with the last save flags minus AutoRowHeightFlag and
    /// Custom export mode. Later calls during the same save reuse it.
    /// </summary>
    internal SpreadExcelBridge GetOrCreateExporter()
    {
        if (excelExporter == null)
        {
            excelExporter = new SpreadExcelBridge(SpreadControl);
            excelExporter.SaveFlags = this.saveFlags;
            excelExporter.SaveFlags &= ~AutoRowHeightFlag;
            excelExporter.ExportMode = SpreadExcelBridge.ExcelFormatVersion.Custom;
        }

        return excelExporter;
    }

    /// <summary>
    /// legacy chooses LegacyStyleBehaviors as DefaultLegacyBehaviors, and otherwise none. The
    /// workbook adds itself to its own extension collection, so the IExtension members below are
    /// reachable through that collection.
    /// </summary>
    internal RalraNoWorkbook(AppWorkbookSet workbookSet, bool legacy)
        : base(workbookSet, legacy)
    {
        DefaultLegacyBehaviors = legacy ? LegacyStyleBehaviors : 0;

        ((ICollection<IExtension<GrapeCity.Spreadsheet.Workbook>>)((IExtensibleObject<GrapeCity.Spreadsheet.Workbook>)this).Extensions).Add(this);
    }

    /// <summary>
    /// Reads the control's font with no null test, so a control must be attached.
    /// </summary>
    internal override System.Drawing.Font GetDefaultFont()
    {
        return SpreadControl.Font;
    }

    /// <summary>
    /// Each Export_Is* override casts the context to SpreadExportContext and tests one flag; a
    /// context of another type throws InvalidCastException.
    /// </summary>
    internal override bool Export_IsDataOnly(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        FarPoint.Excel.ExcelSaveFlags saveFlags = ((SpreadExportContext)context).SaveFlags;
        return ((saveFlags & DataOnlyFlag) == DataOnlyFlag);
    }

    internal override bool Export_IsNoFormula(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        FarPoint.Excel.ExcelSaveFlags saveFlags = ((SpreadExportContext)context).SaveFlags;
        return (saveFlags & NoFormulaFlag) == NoFormulaFlag;
    }

    /// <summary>
    /// Requires every bit of SaveAsViewedMask, not just one.
    /// </summary>
    internal override bool Export_IsSaveAsViewed(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        FarPoint.Excel.ExcelSaveFlags saveFlags = ((SpreadExportContext)context).SaveFlags;
        return ((saveFlags & SaveAsViewedMask) == SaveAsViewedMask);
    }

    internal override bool Export_IsAutoRowHeight(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        FarPoint.Excel.ExcelSaveFlags saveFlags = ((SpreadExportContext)context).SaveFlags;
        return ((saveFlags & AutoRowHeightFlag) == AutoRowHeightFlag);
    }

    internal override bool Export_IsCustomRowHeader(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        FarPoint.Excel.ExcelSaveFlags saveFlags = ((SpreadExportContext)context).SaveFlags;
        return (saveFlags & CustomHeaderFlag) == CustomHeaderFlag;
    }

    internal override bool Export_IsDocumentCaching(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        FarPoint.Excel.ExcelSaveFlags saveFlags = ((SpreadExportContext)context).SaveFlags;
        return (saveFlags & DocumentCachingFlag) == DocumentCachingFlag;
    }

    /// <summary>
    /// Builds print-area and print-title defined names for each of the control's sheets. Keys are
    /// the name plus the sheet index, for example _xlnm.Print_Area0, and values are [sheetIndex,
    /// name, reference text]. Nothing is added in data-only mode. A sheet whose data model lacks
    /// custom-name support or a scope-name enumerator makes the whole method return null.
    /// </summary>
    internal override System.Collections.Hashtable Export_GetPrintInfoCustomName(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        var parser = new FarPoint.Win.Spread.Model.Parser();

        System.Collections.Hashtable table = new System.Collections.Hashtable();
        var spread = ((SpreadExportContext)context).spread;
        SheetViewCollection sheets = spread.Sheets;
        int sheetCount = sheets.Count;
        FarPoint.Excel.ExcelSaveFlags exportFlags = ((SpreadExportContext)context).SaveFlags;
        bool dataOnly = ((exportFlags & DataOnlyFlag) == DataOnlyFlag);

        for (int sheetIndex = 0; sheetIndex < sheetCount; sheetIndex++)
        {
            SheetView sheet = sheets[sheetIndex];

            PrintInfo info = sheet.PrintInfo;
            var customModel = sheet.DataModel as IEnhancedCustomNameSupport;
            if (customModel == null)
            {
                return null;
            }

            System.Collections.IEnumerator en = customModel.GetModelScopeNameEnumerator();
            if (en == null)
            {
                return null;
            }


            // Only a cell-range print type with at least one bound set gives a print area.
            if (info != null && info.PrintType == FarPoint.Win.Spread.PrintType.CellRange && !dataOnly)
            {

                if (-1 != info.RowStart || -1 != info.RowEnd || -1 != info.ColStart || -1 !=
                    info.ColEnd)
                {

                    int rowIndex = sheet.PrintInfo.RowStart;
                    // A start of -1 gives a count of -1 for that axis. Otherwise the count is
                    // inclusive: RowStart 2 and RowEnd 5 give rowCount 4.
                    int rowCount = rowIndex == -1 ? -1 : sheet.PrintInfo.RowEnd - rowIndex + 1;
                    int columnIndex = sheet.PrintInfo.ColStart;
                    int columnCount = columnIndex == -1 ? -1 : sheet.PrintInfo.ColEnd - columnIndex + 1;

                    var name = PrintAreaName;
                    GrapeCity.CalcEngine.Expression obj = sheet.Worksheet.GetCustomName(PrintAreaName.Replace("_xlnm.", string.Empty), (GrapeCity.Spreadsheet.Worksheet)null);
                    // The name is written only when Export_IsExternaReferecen returns false for
                    // this range and the sheet's existing Print_Area custom name.
                    if (!Export_IsExternaReferecen(sheet.Worksheet, rowIndex, columnIndex, rowIndex + rowCount - 1, columnIndex + columnCount - 1, obj))
                    {
                        var ref1 = new FarPoint.CalcEngine.ExternalRangeExpression(sheet.DataModel,
                            rowIndex, columnIndex, rowCount, columnCount);

                        object[] item = new object[3];
                        item[0] = sheetIndex;
                        item[1] = name;
                        // Unparse with base 0,0 renders the range as reference text for the item.
                        item[2] = parser.Unparse(ref1, 0, 0, false);
                        table[name + sheetIndex.ToString()] = item;
                    }
                }
            }
            if (sheet.PrintInfo != null && !dataOnly)
            {
                int columnHeaderRowStart = -1, columnHeaderRowCount = -1, rowHeaderColumnStart = -1, rowHeaderColumnCount = -1;
                // Fetches repeated title rows and columns. The -1 initial values stay the test for
                // whether each axis has titles.
                SpreadExcelBridge.GetPrintTitleRepeats(sheet, true,
                    ref columnHeaderRowStart,
                    ref rowHeaderColumnStart,
                    ref columnHeaderRowCount,
                    ref rowHeaderColumnCount
                    );

                GrapeCity.CalcEngine.Expression obj = sheet.Worksheet.GetCustomName(PrintTitlesName.Replace("_xlnm.", string.Empty), (GrapeCity.Spreadsheet.Worksheet)null);
                if (!Export_IsExternaReferecen(sheet.Worksheet, columnHeaderRowStart, rowHeaderColumnStart, columnHeaderRowStart + columnHeaderRowCount - 1, rowHeaderColumnStart + rowHeaderColumnCount - 1, obj))
                {
                    // Row titles cover whole rows, with column -1, and column titles cover whole
                    // columns, with row -1.
                    FarPoint.CalcEngine.ExternalRangeExpression rowTitles
                        = columnHeaderRowStart != -1 ?
                        new FarPoint.CalcEngine.ExternalRangeExpression(sheet.DataModel,
                        columnHeaderRowStart, -1, columnHeaderRowCount, -1) : null;
                    FarPoint.CalcEngine.ExternalRangeExpression columnTitles
                        = rowHeaderColumnStart != -1 ?
                        new FarPoint.CalcEngine.ExternalRangeExpression(sheet.DataModel,
                        -1, rowHeaderColumnStart, -1, rowHeaderColumnCount) : null;

                    string name2 = PrintTitlesName;

                    if (rowTitles != null || columnTitles != null)
                    {
                        object[] item = new object[3];
                        item[0] = sheetIndex;
                        item[1] = name2;
                        if (rowTitles != null) item[2] = parser.Unparse(rowTitles, 0, 0, false);
                        // When both exist, the text is the row titles, a comma, then the column
                        // titles. With only column titles, item[2] is null, ?.ToString() gives
                        // null, and concatenation leaves just the column text.
                        if (columnTitles != null) item[2] = item[2]?.ToString() +
                                (rowTitles != null ? "," + parser.Unparse(columnTitles, 0, 0, false)
                                : parser.Unparse(columnTitles, 0, 0, false));
                        table[name2 + sheetIndex.ToString()] = item;
                    }
                }
            }
        }

        return table;
    }

    /// <summary>
    /// Takes the control-aware path only when a control is attached and the format is one of the
    /// Excel 2007 formats; anything else goes to the base. A context that is not a
    /// SpreadExportContext is wrapped in one carrying SaveAsViewedFlag, the password as a provider
    /// when it is non-empty, and the inverse of the enhanced shape engine feature.
    /// </summary>
    protected sealed override bool SaveAsCore(System.IO.Stream stream, GrapeCity.Spreadsheet.IO.FileFormat format = Excel2007Format, string password = null, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context = null)
    {
        if (SpreadControl != null && (format == Excel2007Format
                 || format == Excel2007MacroFormat))
        {
            if (context == null || !(context is SpreadExportContext))
            {
                var shapeBehavior = !SpreadControl.Features.EnhancedShapeEngine;
                var exportContext = string.IsNullOrEmpty(password) ? new SpreadExportContext(context, SaveAsViewedFlag, (Func<string>)null, shapeBehavior)
                    : new SpreadExportContext(context, SaveAsViewedFlag, () => password, shapeBehavior);

                exportContext.spread = SpreadControl;
                context = exportContext;
            }


            // Flattened-style mode is decided here from the control's Style legacy bit and passed
            // down.
            return Save(stream,
                (SpreadControl.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0,
                context);

        }
        return base.SaveAsCore(stream, format, password, context);
    }

    /// <summary>
    /// Prepares sheets, writes through SaveAs, then restores state. Action observers are suspended
    /// and the UI manager paused first. Sheet state is backed up before anything changes, then
    /// header data, spans, validations and styles are prepared before the write. Afterwards rented
    /// column data is returned, backed-up cells restored, expression views and cached styles
    /// cleared, and observers resumed.
    /// </summary>
    private bool Save(
        System.IO.Stream stream,
        bool useFlattenStyle,
        GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        FarPoint.Excel.ExcelSaveFlags exportFlags = ((SpreadExportContext)context).SaveFlags;
        // Stored so that GetOrCreateExporter builds exporters with this save's flags.
        saveFlags = exportFlags;
        bool newExcelSerializeFormat = ((exportFlags & OoxmlFormatFlag) == OoxmlFormatFlag);
        bool dataOnly = ((exportFlags & DataOnlyFlag) == DataOnlyFlag);
        bool saveValidations = ((exportFlags & ValidationFlag) == ValidationFlag);
        bool saveAsViewed = ((exportFlags & SaveAsViewedMask) == SaveAsViewedMask);
        bool flattenShapes = ((exportFlags & FlattenShapesFlag) == FlattenShapesFlag);

        var spread = ((SpreadExportContext)context).spread;
        SheetViewCollection sheets = spread.Sheets;

        int sheetCount = sheets.Count;
        // A single exported worksheet narrows the loops only in flattened-style mode; exporting
        // sheet 3 gives startIndex 3 and endIndex 4.
        GrapeCity.Spreadsheet.IWorksheet exportSheet = useFlattenStyle ? context.ExportedWorksheet : null;
        int startIndex, endIndex;
        if (exportSheet != null)
        {
            startIndex = ((GrapeCity.Spreadsheet.ISheet)exportSheet).Index;
            endIndex = startIndex + 1;
        }
        else
        {
            startIndex = 0;
            endIndex = sheetCount;
        }
        // State is backed up only outside flattened-style mode and only when sheets exist; it is
        // restored after SaveAs.
        SheetStateBackup cellContext = null;
        if (!useFlattenStyle && sheetCount > 0)
        {
            cellContext = new SheetStateBackup(this, exportFlags);
        }

        if (flattenShapes)
            context.Options |= FlattenShapeStyleOption;
        // Corner-only output comes from the option bit or from the control's PreferTextOnExport
        // legacy bit.
        bool exportSheetCornerOnly = ((context.Options & SheetCornerOnlyOption) != 0
            || (spread != null && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.PreferTextOnExport) != 0));
        SpreadExportContext exportContext = (SpreadExportContext)context;
        GrapeCity.Spreadsheet.ISheets tableSheets = this.Sheets;
        FarPoint.Win.Spread.SpreadWinUIManager uiManager;
        bool retValue;
        // Worksheets are found by the view's SheetName, so each control sheet needs a worksheet of
        // the same name in this workbook. If none exists, the next member access throws.
        for (int i = startIndex; i < endIndex; i++)
        {
            FarPoint.Win.Spread.SheetView sheet = sheets[i];
            SpreadWorksheetAdapter tableSheet = (SpreadWorksheetAdapter)tableSheets[sheet.SheetName];
            tableSheet.Export_SuspendActionObserver();
        }
        uiManager = WorkbookSet.UIManager as FarPoint.Win.Spread.SpreadWinUIManager;
        retValue = false;
        try
        {
            // The UI manager stays paused for the whole export; the finally below resumes it even
            // when export throws.
            if (uiManager != null) uiManager.SuspendProcessUIManager();

            if (cellContext != null) cellContext.BackUpSheets();
            // A data-only save builds header data only when a header option is set, and skips
            // span, validation and style preparation.
            if (dataOnly)
            {
                if ((context.Options & (ExportRowHeaderOption | ExportColumnHeaderOption))
                    != 0)
                {
                    for (int i = startIndex; i < endIndex; i++)
                    {
                        FarPoint.Win.Spread.SheetView sheet = sheets[i];
                        // The built-in header model is used when the sheet has default data models
                        // and the save is not as-viewed. Header data is still cached when both
                        // header options are on.
                        bool useBuiltInHeaderModel = !saveAsViewed && sheet.HasDefaultDataModels();
                        bool cacheHeaderData = (useBuiltInHeaderModel)
                            && (context.Options & ExportRowHeaderOption) != 0
                            && (context.Options & ExportColumnHeaderOption) != 0;
                        exportContext._builtinHeaderModels.Add(sheet.SheetName, useBuiltInHeaderModel);
                        if (!useBuiltInHeaderModel || cacheHeaderData)
                        {
                            SpreadWorksheetAdapter tableSheet = (SpreadWorksheetAdapter)tableSheets[sheet.SheetName];
                            if (((GrapeCity.Spreadsheet.ISheet)tableSheet).Type == NormalSheetType)
                            {
                                // The view is bound to the worksheet before the header counts are
                                // copied from it.
                                tableSheet.ActiveView = sheet;

                                if ((context.Options & ExportRowHeaderOption) != 0)
                                {
                                    ((GrapeCity.Spreadsheet.IRowHeader)tableSheet.RowHeaderSheet).ColumnCount = sheet.RowHeader.ColumnCount;
                                }

                                if ((context.Options & ExportColumnHeaderOption) != 0)
                                {
                                    ((GrapeCity.Spreadsheet.IColumnHeader)tableSheet.ColumnHeaderSheet).RowCount = sheet.ColumnHeader.RowCount;
                                }
                                // One SheetHeaderData per worksheet name is stored in the context
                                // for the writer, and building it registers styles.
                                if ((context.Options & ExportRowHeaderOption) != 0 ||
                                    (context.Options & ExportColumnHeaderOption) != 0)
                                    exportContext.headerDatas.Add(tableSheet.Name, new SheetHeaderData(sheet, exportContext, cacheHeaderData));

                            }

                        }


                    }

                }
            }
            else
            {
                for (int i = startIndex; i < endIndex; i++)
                {
                    FarPoint.Win.Spread.SheetView sheet = sheets[i];
                    SpreadWorksheetAdapter tableSheet = (SpreadWorksheetAdapter)tableSheets[sheet.SheetName];
                    if (((GrapeCity.Spreadsheet.ISheet)tableSheet).Type == NormalSheetType)
                    {
                        tableSheet.ActiveView = sheet;
                        // In a full save, the built-in header model applies only in
                        // flattened-style mode; otherwise header data is always built.
                        bool cacheHeaderModel = ((!saveAsViewed && sheet.HasDefaultDataModels()) && useFlattenStyle);

                        bool cacheHeaderData = (cacheHeaderModel)
                            && (context.Options & ExportRowHeaderOption) != 0
                                && (context.Options & ExportColumnHeaderOption) != 0;

                        exportContext._builtinHeaderModels.Add(sheet.SheetName, cacheHeaderModel);
                        if (!cacheHeaderModel || cacheHeaderData)
                        {
                            if ((context.Options & ExportRowHeaderOption) != 0)
                            {
                                ((GrapeCity.Spreadsheet.IRowHeader)tableSheet.RowHeaderSheet).ColumnCount = sheet.RowHeader.ColumnCount;
                            }
                            if ((context.Options & ExportColumnHeaderOption) != 0)
                            {
                                ((GrapeCity.Spreadsheet.IColumnHeader)tableSheet.ColumnHeaderSheet).RowCount = sheet.ColumnHeader.RowCount;
                            }
                            if ((context.Options & ExportRowHeaderOption) != 0 ||
                                (context.Options & ExportColumnHeaderOption) != 0)
                                exportContext.headerDatas.Add(tableSheet.Name, new SheetHeaderData(sheet, exportContext, cacheHeaderData));
                        }




                        // Outside flattened-style mode, spanned cells get their styles adjusted.
                        // Exported headers use a span style count of 1, and the data area uses its
                        // AlternatingRowCount.
                        if (!useFlattenStyle && sheetCount > 0)
                        {
                            if ((context.Options & ExportRowHeaderOption) != 0)
                            {
                                AdjustSpannedModelForSave(tableSheet.RowHeaderSheet as GrapeCity.Spreadsheet.Worksheet,
                                newExcelSerializeFormat, 1);
                            }
                            if ((context.Options & ExportColumnHeaderOption) != 0)
                            {
                                AdjustSpannedModelForSave(tableSheet.ColumnHeaderSheet as GrapeCity.Spreadsheet.Worksheet,
                                newExcelSerializeFormat, 1);
                            }
                            AdjustSpannedModelForSave(tableSheet,
                                newExcelSerializeFormat, tableSheet.AlternatingRowCount);
                        }
                        // Copies panes, splits, zoom and display options from the view to the
                        // worksheet.
                        CloneSheetForExport(tableSheet, i, sheet, context);

                        if (!useFlattenStyle)
                        {
                            // Validations are copied only outside flattened-style mode and only
                            // when ValidationFlag is set.
                            if (saveValidations)
                            {
                                SaveSheetInfo(context, sheet, tableSheet, i, spread);
                            }
                        }
                    }
                }
                // After every sheet is prepared, the control's scroll bar policies are mirrored
                // into the workbook's base flags.
                SyncScrollBarVisibility(spread);
            }



            // Style preparation for the file runs only in full saves outside flattened-style mode.
            if (!dataOnly && !useFlattenStyle && sheetCount > 0)
            {
                GrapeCity.Spreadsheet.Win.SCStyleExtensions.SetDefaultSpreadFont(this, this.SpreadControl.Font);


                Export_PreAdjustStyles();

                for (int i = startIndex; i < endIndex; i++)
                {
                    FarPoint.Win.Spread.SheetView sheet = sheets[i];
                    SpreadWorksheetAdapter tableSheet = (SpreadWorksheetAdapter)tableSheets[sheet.SheetName];

                    // Each exported worksheet's style storage is adjusted between
                    // Export_PreAdjustStyles and Export_FinishAdjustStyles.
                    tableSheet.Export_AdjustWorksheetStyleStorage(newExcelSerializeFormat, exportSheetCornerOnly, false);
                }
                // DataAreaDefault is merged with each ancestor named by Parent until a name is
                // empty or not found. Its font color then reflects inherited values before it
                // updates the Normal style's font color.
                FarPoint.Win.Spread.NamedStyleCollection styles = SpreadControl.NamedStyles;
                FarPoint.Win.Spread.NamedStyle style = styles.Find("DataAreaDefault");

                string parentStyleName = style.Parent;
                while (!String.IsNullOrEmpty(parentStyleName))
                {
                    FarPoint.Win.Spread.NamedStyle parentStyle = styles.Find(parentStyleName);
                    if ((object)parentStyle == null) break;
                    style.Merge(parentStyle);
                    parentStyleName = parentStyle.Parent;
                }
                Export_UpdateFontColorOfNormalStyle(style);

                Export_FinishAdjustStyles();

            }

            // Outside flattened-style mode the corner-only option is cleared before writing, so
            // the writer sees it only in flattened-style saves.
            if (!useFlattenStyle) context.Options &= ~SheetCornerOnlyOption;
            retValue = SaveAs(exportFlags, context, stream);
            // Corner data in the context is released right after the write, before any state is
            // restored.
            exportContext.ReleaseCornerData();
            if (exportSheet != null)
            {
                ((SpreadWorksheetAdapter)exportSheet).ReturnRentedColumnDatas();
            }
            else
            {
                foreach (FarPoint.Win.Spread.SheetView sheet in sheets)
                {
                    sheet.Worksheet.ReturnRentedColumnDatas();
                }
            }
            // Restores backed-up sheets, and for each one the wrapped cell values changed for
            // export.
            cellContext?.RestoreSheets(sheet => sheet.Worksheet.Export_RestoreWrappedCellValues());

            if (exportSheet != null)
            {
                FarPoint.Win.Spread.Model.WorksheetStyleModel styleModel = ((SpreadWorksheetAdapter)exportSheet).ActiveView.StyleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                if (styleModel != null) styleModel.ClearAllExpressionView();
            }
            else
            {
                foreach (FarPoint.Win.Spread.SheetView sheet in sheets)
                {
                    FarPoint.Win.Spread.Model.WorksheetStyleModel styleModel = sheet.StyleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                    if (styleModel != null) styleModel.ClearAllExpressionView();
                }
            }
            // Sheet styles cached for the file are dropped outside flattened-style mode.
            if (!useFlattenStyle)
            {
                ClearCachedSheetStyles(false);
            }

            exportContext.ReleaseData();

            // Dropping the exporter makes the next save build a new one with its own flags.
            if (excelExporter != null)
            {
                excelExporter = null;
            }
            // Observers suspended at the start are resumed over the same index range.
            for (int i = startIndex; i < endIndex; i++)
            {
                FarPoint.Win.Spread.SheetView sheet = sheets[i];
                SpreadWorksheetAdapter tableSheet = (SpreadWorksheetAdapter)tableSheets[sheet.SheetName];
                tableSheet.Export_ResumeActionObserver();
            }
        }
        finally
        {
            if (uiManager != null) uiManager.ResumeProcessUIManager();
        }

        return retValue;
    }

    /// <summary>
    /// Finds every merged range across the whole sheet and adjusts its cell styles for the target
    /// format, passing spanStyleCount through unchanged. A sheet with no merged cells is left as it
    /// is.
    /// </summary>
    void AdjustSpannedModelForSave(GrapeCity.Spreadsheet.Worksheet model, bool useOoxmlFormat, int spanStyleCount)
    {
        GrapeCity.Spreadsheet.Reference[] spans = null;
        if (model.LayoutManager.FindMergedCell(0, 0,
            model.RowCount - 1, model.ColumnCount - 1, ref spans))
        {
            for (int i = 0, c = spans.Length; i < c; i++)
            {
                GrapeCity.Spreadsheet.Reference span = spans[i];
                GrapeCity.Spreadsheet.Win.WorksheetExtension.Export_AdjustStyleForSpanCells(model,
                    span.Row, span.Column, span.Row2, span.Column2,
                    useOoxmlFormat, spanStyleCount);
            }
        }
    }
    /// <summary>
    /// Copies view state after PrepareSheetView; zoom is copied only when the worksheet is not set
    /// to zoom-to-fit.
    /// </summary>
    void CloneSheetForExport(SpreadWorksheetAdapter sheet,
        int sheetIndex, FarPoint.Win.Spread.SheetView fpSheet,
        GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        PrepareSheetView(fpSheet, sheet, context);

        if (!((GrapeCity.Spreadsheet.Worksheet)sheet).View.ZoomToFit)
        {
            sheet.ZoomFactor = fpSheet.ZoomFactor;
        }
        //-- Show gridlines
        bool showGridlines;
        // Gridlines count as shown only when both directions have a non-zero type and a non-empty
        // color.
        if (fpSheet.HorizontalGridLine.Type == 0 ||
            fpSheet.VerticalGridLine.Type == 0 ||
            fpSheet.HorizontalGridLine.Color.IsEmpty ||
            fpSheet.VerticalGridLine.Color.IsEmpty)
        {
            showGridlines = false;
        }
        else
        {
            showGridlines = true;
        }

        //-- Right to Left and Sheet display option
        bool opRightToLeft = (fpSheet.RalraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes);

        //-- Sheet grid line color option
        uint opGrigLineColor = 0x40;
        bool opUseAutomaticGrigLineColor = true;
        System.Drawing.Color gridlineColor = ExcelSheetImporter.GetGridBackColor(fpSheet);
        if (gridlineColor != System.Drawing.Color.Empty)
        {
            // A result other than 64 is taken as the palette index and turns off the automatic
            // gridline color. A result of 64, the same value as the initial 0x40, keeps it
            // automatic.
            int colorIndex = FarPoint.Excel.ExcelHelper.IndexFromColor(gridlineColor, 64);
            if (colorIndex != 64)
            {
                opGrigLineColor = (uint)colorIndex;
                opUseAutomaticGrigLineColor = false;
            }

        }
        sheet.SetShowElements(fpSheet.DisplayZero,
            showGridlines, opRightToLeft,
            opUseAutomaticGrigLineColor,
            opGrigLineColor);
    }

    /// <summary>
    /// Works from the control's root-view viewport info for the sheet. A frozen worksheet gets pane
    /// 1 anchored at the top-left visible cell. Otherwise, with at most two panes per axis, a
    /// two-pane axis becomes a split and a single-pane axis anchors pane 0 at the visible row or
    /// column. Any exported header turns both splits off.
    /// </summary>
    void PrepareSheetView(FarPoint.Win.Spread.SheetView fpSheet,
        SpreadWorksheetAdapter sheet, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        SpreadViewportInfo view = this.SpreadControl.GetRootWorkbook().GetViewportInfo(fpSheet);

        if (view != null)
        {
            // Negative viewport starts are clamped to 0.
            int rowIndex = Math.Max(view.TopRow[0], 0);
            int columnIndex = Math.Max(view.LeftColumn[0], 0);
            if (((GrapeCity.Spreadsheet.Worksheet)sheet).View.FreezePanes)
            {
                sheet.LayoutManager.SetPaneColumn(1, columnIndex);
                sheet.LayoutManager.SetPaneRow(1, rowIndex);
            }
            else if (!((GrapeCity.Spreadsheet.Worksheet)sheet).View.FreezePanes &&
                view.RowPaneCount <= 2 && view.ColumnPaneCount <= 2)
            {
                bool headerExported =
                    ((context.Options & ExportColumnHeaderOption) != 0 && sheet.ColumnHeaderSheet.RowCount != 0)
                    || ((context.Options & ExportRowHeaderOption) != 0 && sheet.RowHeaderSheet.ColumnCount != 0);
                if (!headerExported && view.RowPaneCount == 2)
                {
                    // A PreferredHeight of -1 falls back to measuring the first viewport's height.
                    // The split is that value plus 18, so 200 becomes 218.
                    int splitAt = view.PreferredHeight[0];
                    if (splitAt == -1)
                    {
                        FarPoint.Win.Spread.RalraNo owner = fpSheet.GetFirstOwner();
                        int sheetIndex = owner.Sheets.IndexOf(fpSheet);
                        splitAt = owner.GetRootWorkbook().GetViewportHeight(sheetIndex, 0);
                    }
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).View.SplitVertical = splitAt + 18;
                }
                else
                {
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).View.SplitVertical = 0;
                    sheet.LayoutManager.SetPaneRow(0, rowIndex);
                }

                if (!headerExported && view.ColumnPaneCount == 2)
                {
                    // Same for columns with 34 added to the width, so 300 becomes 334.
                    int splitAt = view.PreferredWidth[0];
                    if (splitAt == -1)
                    {
                        FarPoint.Win.Spread.RalraNo owner = fpSheet.GetFirstOwner();
                        int sheetIndex = owner.Sheets.IndexOf(fpSheet);
                        splitAt = owner.GetRootWorkbook().GetViewportWidth(sheetIndex, 0);
                    }
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).View.SplitHorizontal = splitAt + 34;
                }
                else
                {
                    ((GrapeCity.Spreadsheet.Worksheet)sheet).View.SplitHorizontal = 0;
                    sheet.LayoutManager.SetPaneColumn(0, columnIndex);
                }
            }
        }
    }

    /// <summary>
    /// Called by SaveAs for every exported sheet. When the save's auto row height is off and the
    /// layout has a default row height set, it applies that default height with row -1. This
    /// happens only when no control is attached or the control has the AutoRowHeight legacy bit.
    /// </summary>
    private void ResetChartSheet(SpreadWorksheetAdapter chartsheet,
        FarPoint.Excel.ExcelSaveFlags exportFlags)
    {
        if ((exportFlags & AutoRowHeightFlag) == 0
            && chartsheet.SpreadLayout.IsDefaultRowHeightSet())
        {
            if (SpreadControl == null || (SpreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) != 0)
                ((GrapeCity.Spreadsheet.LayoutManager)chartsheet.SpreadLayout).SetRowHeight(-1,
                    ((GrapeCity.Spreadsheet.LayoutManager)chartsheet.SpreadLayout).DefaultRowHeight);
        }
    }

    /// <summary>
    /// Sets only the base flags; each bar counts as visible unless its policy is Never.
    /// </summary>
    private void SyncScrollBarVisibility(FarPoint.Win.Spread.RalraNo spread)
    {
        SetHorizontalScrollVisible(!(spread.HorizontalScrollBarPolicy == ScrollBarPolicy.Never));
        SetVerticalScrollVisible(!(spread.VerticalScrollBarPolicy == ScrollBarPolicy.Never));
    }

    /// <summary>
    /// The exporter fills four parallel lists and a count; entry j becomes Reference(startRow,
    /// startCol, endRow, endCol), so start (1,2) and end (3,4) give a 3-by-3 range.
    /// useDocumentModel chooses table-corner spans instead of the sheet's merged cells. sheetIndex
    /// is narrowed to short for the exporter.
    /// </summary>
    internal GrapeCity.Spreadsheet.Reference[] GetMergedCellReferences(SpreadWorksheetAdapter tableSheet, int sheetIndex, bool useDocumentModel)
    {
        int mergedcellcount = 0;
        ArrayList startRows = new ArrayList();
        ArrayList endRows = new ArrayList();
        ArrayList startCols = new ArrayList();
        ArrayList endCols = new ArrayList();
        SpreadExcelBridge saveContext = GetOrCreateExporter();
        if (useDocumentModel)
            saveContext.AddTableCornerSpans((short)sheetIndex, ref mergedcellcount, startRows, endRows, startCols, endCols);
        else
            saveContext.ExcelGetMergeCells((short)sheetIndex, ref mergedcellcount, startRows, endRows, startCols, endCols);
        GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[mergedcellcount];
        for (int j = 0; j < mergedcellcount; j++)
        {
            references[j] = new GrapeCity.Spreadsheet.Reference((int)startRows[j], (int)startCols[j], (int)endRows[j], (int)endCols[j]);
        }
        return references;
    }

    /// <summary>
    /// Writes through base.Save after row-height handling for each sheet. With AutoRowHeightFlag,
    /// custom size flags are cleared before writing. In flattened-style mode the row axis storage
    /// is first backed up, then restored after the write. The macro-enabled format is chosen when
    /// MacroFormatFlag is set.
    /// </summary>
    bool SaveAs(FarPoint.Excel.ExcelSaveFlags exportFlags, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, System.IO.Stream s)
    {
        FarPoint.Win.Spread.RalraNo spread = ((SpreadExportContext)context).spread;
        SheetViewCollection sheets = spread.Sheets;
        int sheetCount = sheets.Count;
        bool useFlattenStyle = (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0;
        bool autoRowHeight = (exportFlags & AutoRowHeightFlag) != 0;

        object[] workSheetAutoRowHeightFlags = null;
        if (useFlattenStyle && autoRowHeight)
        {
            // Sized by total sheet count and indexed by sheet index, so a single-sheet export
            // fills only the slot at its own index.
            workSheetAutoRowHeightFlags = new object[sheetCount];
        }
        int startIndex, endIndex;
        GrapeCity.Spreadsheet.IWorksheet exportSheet = useFlattenStyle ? context.ExportedWorksheet : null;
        if (exportSheet != null)
        {
            startIndex = ((GrapeCity.Spreadsheet.ISheet)exportSheet).Index;
            endIndex = startIndex + 1;
        }
        else
        {
            startIndex = 0;
            endIndex = sheetCount;
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            FarPoint.Win.Spread.SheetView sheet = sheets[i];
            SpreadWorksheetAdapter tableSheet = (SpreadWorksheetAdapter)this.Sheets[sheet.SheetName];

            ResetChartSheet(tableSheet, exportFlags);
            if ((exportFlags & AutoRowHeightFlag) != 0)
            {
                if (useFlattenStyle) workSheetAutoRowHeightFlags[i] = tableSheet.Export_BackupRowAxisStorage();
                tableSheet.SpreadLayout.Export_ClearAllCustomSizeFlags();
            }
        }

        bool result = base.Save(s, context,
            (exportFlags & MacroFormatFlag) != 0 ?
                Excel2007MacroFormat
                : Excel2007Format);

        if (useFlattenStyle && autoRowHeight)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                FarPoint.Win.Spread.SheetView sheet = sheets[i];
                SpreadWorksheetAdapter tableSheet = (SpreadWorksheetAdapter)this.Sheets[sheet.SheetName];
                tableSheet.Export_RestoreRowAxisStorage(workSheetAutoRowHeightFlags[i]);
            }
        }

        return result;
    }

    /// <summary>
    /// Copies one control sheet's list validations into the worksheet's DataValidations. The
    /// exporter returns parallel lists: item arrays, row ranges, column ranges and one flag per
    /// validation. Positions are shifted by header sizes, lists cut to Excel's formula length, and
    /// ranges outside Excel's grid dropped. The rest goes in as list formulas through
    /// DataValidationExtensions' static lists, which are emptied afterwards.
    /// </summary>
    void SaveSheetInfo(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context,
            FarPoint.Win.Spread.SheetView sheet, SpreadWorksheetAdapter tableSheet, int sheetIndex, FarPoint.Win.Spread.RalraNo spread)
    {

        // Data Validation Setting
        SpreadExcelBridge saveContext = GetOrCreateExporter();
        ArrayList validationValues = new ArrayList();
        ArrayList validationRanges = new ArrayList();
        ArrayList validationColumns = new ArrayList();
        ArrayList validationRows = new ArrayList();
        saveContext.ExcelGetValidationData(sheetIndex, validationValues, validationRanges, validationColumns, validationRows);
        // Offsets apply only when that header is exported: row-header columns shift column
        // positions, and column-header rows shift row positions.
        int columnHeaderCount = (context.Options & ExportRowHeaderOption) != 0 ? sheet.Worksheet.RowHeaderSheet.ColumnCount : 0;
        int rowHeaderCount = (context.Options & ExportColumnHeaderOption) != 0 ? sheet.Worksheet.ColumnHeaderSheet.RowCount : 0;
        if (rowHeaderCount != 0)
        { //-- Adjust Row range
            int validationCount = validationRanges.Count;
            if (validationCount > 0)
            {
                for (int i = 0; i < validationCount; i++)
                {
                    ArrayList cellInfoList = validationRanges[i] as ArrayList;
                    if (cellInfoList != null)
                    {
                        for (int j = cellInfoList.Count, counter = 0; counter < j; counter++)
                        {
                            object[] cellInfo = cellInfoList[counter] as object[];
                            if (cellInfo != null && cellInfo.Length != 0)
                                for (int k = 0; k < cellInfo.Length; k++)
                                {
                                    // With 1 header row, a range stored as rows 3 to 7 becomes 2
                                    // to 6.
                                    cellInfo[k] = (int)cellInfo[k] - rowHeaderCount;
                                }
                        }
                    }
                }
            }
        }

        if (columnHeaderCount != 0)
        { //-- Adjust Column range
            int validationCount2 = validationColumns.Count;

            if (validationCount2 > 0)
            {
                for (int j = 0; j < validationCount2; j++)
                {
                    ArrayList cellInfoList = validationColumns[j] as ArrayList;
                    if (cellInfoList != null)
                    {
                        for (int k = cellInfoList.Count, counter = 0; counter < k; counter++)
                        {
                            object[] cellInfo = cellInfoList[counter] as object[];
                            if (cellInfo != null && cellInfo.Length != 0)
                                for (int l = 0; l < cellInfo.Length; l++)
                                {
                                    // Same shift on column positions by the number of row-header
                                    // columns.
                                    cellInfo[l] = (int)cellInfo[l] - columnHeaderCount;
                                }
                        }
                    }
                }
            }
        }

        // Limit the validations to the Excel limits

        //-- Adjust Formula length
        for (int i = validationValues.Count - 1; i >= 0; i--)
        {
            // Items are kept while each adds its length plus one separator and the total stays
            // under 255: Yes, No, Maybe reach 4, 7 and 13. The first item that would reach 255
            // ends the list, and a warning is logged at the validation's first row and column. A
            // null item counts as length 0.
            string[] list = (string[])validationValues[i];
            int n = list.Length - 1;
            int chars = 0;
            List<string> tmpString = new List<string>();
            bool overflow = false;
            for (int j = 0; j <= n; j++)
            {
                int len = list[j] != null ? list[j].Length : 0;
                if (len + chars + 1 < 255)
                {
                    tmpString.Add(list[j]);
                    chars += len + 1;
                }
                else
                {
                    overflow = true;
                    break;
                }
            }
            if (overflow)
            {
                ArrayList cellRangeList = (ArrayList)validationRanges[i];
                ArrayList cellColumnsList = (ArrayList)validationColumns[i];
                int row = 0;
                int col = 0;
                if (cellRangeList.Count > 0 && cellColumnsList.Count > 0)
                {
                    row = (int)((object[])cellRangeList[0])[0];
                    col = (int)((object[])cellColumnsList[0])[0];
                }
                saveContext.AddExportWarningMessage((short)sheetIndex, row, col, "errValidationDataOverflow", ValidationOverflowWarning);
            }
            // The trimmed array replaces the original even when nothing was cut.
            validationValues[i] = tmpString.ToArray();
        }

        // Limit the validation ranges to Excel limits
        for (int i = validationValues.Count - 1; i >= 0; i--)
        {
            // Walking backward keeps indexes valid during removal. A range is dropped when its
            // start row or start column lies past the Excel 2007 grid, and a validation left with
            // no ranges is removed from all three lists.
            ArrayList rangesOnValidation = (ArrayList)validationRanges[i];
            ArrayList columnsOnValidation = (ArrayList)validationColumns[i];
            for (int j = rangesOnValidation.Count - 1; j >= 0; j--)
            {
                if (((int)((object[])rangesOnValidation[j])[0] > FarPoint.Excel.ExcelXMLHelpers.EXCEL12_ROW_COUNT - 1) ||
                    ((int)((object[])columnsOnValidation[j])[0] > FarPoint.Excel.ExcelXMLHelpers.EXCEL12_COLUMN_COUNT - 1))
                {
                    rangesOnValidation.RemoveAt(j);
                    columnsOnValidation.RemoveAt(j);
                }
            }
            if (rangesOnValidation.Count == 0)
            {
                validationValues.RemoveAt(i);
                validationRanges.RemoveAt(i);
                validationColumns.RemoveAt(i);
            }
            else
            {
                validationRanges[i] = rangesOnValidation;
                validationColumns[i] = columnsOnValidation;
            }
        }

        GrapeCity.Spreadsheet.Win.DataValidationExtensions.InitilizeComboboxInjecting();

        if (validationValues.Count > 0 && validationRanges.Count > 0 && validationColumns.Count > 0)
        {
            // At most 60000 validations are added; any beyond that are not written.
            int comboBoxCount = Math.Min(validationValues.Count, 60000);
            System.Text.StringBuilder formulaX = new System.Text.StringBuilder();
            // Items are joined with the current culture's list separator, giving A,B,C where that
            // separator is a comma.
            string listSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

            for (int k = 0; k < comboBoxCount; k++)
            {
                if (validationValues[k] is string[])
                {
                    string[] strings = (string[])validationValues[k];

                    if (strings != null)
                    {
                        string formulaString = string.Empty;

                        for (int l = 0; l < strings.Length; l++)
                        {
                            string si = strings[l];
                            formulaX.Append(si);

                            if (l < strings.Length - 1)
                            {
                                formulaX.Append(listSeparator);
                            }
                        }

                        formulaString = formulaX.ToString();

                        ArrayList arrayList1 = validationRanges[k] as ArrayList;
                        ArrayList arrayList2 = validationColumns[k] as ArrayList;
                        GrapeCity.Spreadsheet.Reference[] list = new GrapeCity.Spreadsheet.Reference[arrayList1.Count];
                        for (int l = 0; l < arrayList1.Count; l++)
                        {
                            // We need StartRow, StartColumn, EndRow, EndColumn
                            int startRow = (int)((object[])arrayList1[l])[0];
                            // End row and end column are capped to the last Excel 2007 row and
                            // column, so a range running past the grid ends on its edge.
                            int endRow = Math.Min((int)((object[])arrayList1[l])[1], FarPoint.Excel.ExcelXMLHelpers.EXCEL12_ROW_COUNT - 1);

                            int startColumn = (int)((object[])arrayList2[l])[0];
                            int endColumn = Math.Min((int)((object[])arrayList2[l])[1], FarPoint.Excel.ExcelXMLHelpers.EXCEL12_COLUMN_COUNT - 1);

                            list[l] = new GrapeCity.Spreadsheet.Reference(
                              startRow, startColumn, endRow, endColumn);
                        }
                        GrapeCity.Spreadsheet.Win.DataValidationExtensions.comboBoxRangeList.Add(list);
                        GrapeCity.Spreadsheet.Win.DataValidationExtensions.comboBoxFormulaList.Add(formulaString);
                        // The show-error flag is the inverse of validationRows[k], and true when
                        // that list is shorter.
                        if (validationRows.Count > k)
                            GrapeCity.Spreadsheet.Win.DataValidationExtensions.comboBoxShowErrorList.Add(!(bool)validationRows[k]);
                        else GrapeCity.Spreadsheet.Win.DataValidationExtensions.comboBoxShowErrorList.Add(true);
                    }

                    // The builder is reused and emptied after each validation, so formulas never
                    // carry items from an earlier one.
                    formulaX.Clear();

                }
            }

            // All collected entries go into the worksheet at once, and the static lists are
            // emptied so the next sheet starts empty.
            GrapeCity.Spreadsheet.Win.DataValidationExtensions.InjectComboBoxData(((GrapeCity.Spreadsheet.Worksheet)tableSheet).DataValidations);

            GrapeCity.Spreadsheet.Win.DataValidationExtensions.comboBoxRangeList.Clear();
            GrapeCity.Spreadsheet.Win.DataValidationExtensions.comboBoxFormulaList.Clear();
            GrapeCity.Spreadsheet.Win.DataValidationExtensions.comboBoxShowErrorList.Clear();

        }
    }

    /// <summary>
    /// Adjusts an Excel alignment from the cell's renderer. Word wrap or multiline sets WrapText,
    /// shrink-to-fit sets ShrinkToFit, and text orientation becomes TextRotation. A non-zero indent
    /// is divided by EquivalentPixel (9). It applies only to horizontal text with an adjustable
    /// horizontal alignment, or stacked text with an adjustable vertical alignment.
    /// </summary>
    internal override void Export_CorrectAlignment(GrapeCity.Spreadsheet.Win.SpreadWinExtendData win, ref GrapeCity.Spreadsheet.Alignment nativeAlignment, int indent)
    {
        GrapeCity.Spreadsheet.HorizontalAlignment horizontalAlignment;
        GrapeCity.Spreadsheet.VerticalAlignment verticalAlignment;
        int orientation = -1;
        FarPoint.Win.TextOrientation tOrientation = HorizontalText;
        int rotationDegrees = 0;

        FarPoint.Win.Spread.CellType.IRenderer renderer = (win != null ? ((CellStyleInfo)win).Renderer : null);
        if (renderer != null)
        {
            bool wordWrap = (renderer is FarPoint.Win.Spread.CellType.IWordWrapSupport) ? ((FarPoint.Win.Spread.CellType.IWordWrapSupport)renderer).WordWrap : false;
            if (!wordWrap && (renderer is FarPoint.Win.Spread.CellType.IMultilineSupport))
            {
                wordWrap = ((FarPoint.Win.Spread.CellType.IMultilineSupport)renderer).Multiline;
            }

            if (wordWrap)
            {
                nativeAlignment.WrapText = true;
            }

            if ((renderer is FarPoint.Win.Spread.CellType.IShrinkToFitSupport) && ((FarPoint.Win.Spread.CellType.IShrinkToFitSupport)renderer).ShrinkToFit)
            {
                nativeAlignment.ShrinkToFit = true;
            }

            // Edit-based cell types give orientation and angle directly; other renderers may give
            // them through IOOXmlSupport. With neither, horizontal text with no rotation is
            // assumed.
            FarPoint.Win.Spread.CellType.EditBaseCellType cellType = renderer as FarPoint.Win.Spread.CellType.EditBaseCellType;

            if (cellType != null)
            {
                tOrientation = cellType.TextOrientation;
                rotationDegrees = (int)cellType.TextRotationAngle;
            }
            else
            {
                FarPoint.Win.Spread.CellType.IOOXmlSupport nativeSupport = renderer as FarPoint.Win.Spread.CellType.IOOXmlSupport;
                if (nativeSupport != null)
                {
                    tOrientation = nativeSupport.ExcelTextOrientation;
                    rotationDegrees = (int)nativeSupport.ExcelTextRotationAngle;
                }
            }
        }

        // RotatedUp gives 90, RotatedDown gives -90, both stacked kinds give 255, and custom
        // rotation gives the angle cast to sbyte, so 45 stays 45 while 200 wraps to -56.
        // Horizontal kinds leave TextRotation unchanged.
        switch (tOrientation)
        {
            case RotatedUpText:
                orientation = 90;
                break;
            case RotatedDownText:
                orientation = -90;
                break;
            case StackedText:
            case StackedRtlText:
                orientation = 255;
                break;
            case CustomRotatedText:
                orientation = (sbyte)rotationDegrees;
                break;
            default:
                orientation = -1;
                break;
        }

        if (orientation != -1)
        {
            nativeAlignment.TextRotation = orientation;
        }

        horizontalAlignment = nativeAlignment.HAlignment;
        verticalAlignment = nativeAlignment.VAlignment;

        if (indent != 0)
        {
            byte indentCharCount = 0;
            const int EquivalentPixel = 9;
            bool directionHorizontal =
                (tOrientation == HorizontalText || tOrientation == HorizontalFlippedText);
            bool adjustableHAlignment =
                (horizontalAlignment == GeneralHAlign || horizontalAlignment == LeftHAlign ||
                horizontalAlignment == RightHAlign || horizontalAlignment == JustifyHAlign);

            if (directionHorizontal && adjustableHAlignment)
            {
                // Indent 20 gives 2 characters, while indent 8 gives 0 and leaves Indent unset.
                // General horizontal alignment is turned into Left.
                indentCharCount = (byte)(indent / EquivalentPixel);
                if (horizontalAlignment == GeneralHAlign)
                {
                    nativeAlignment.HAlignment = LeftHAlign;
                }
            }

            bool directionVertical =
                (tOrientation == StackedText || tOrientation == StackedRtlText);
            bool adjustableVAlignment =
                (verticalAlignment == TopVAlign || verticalAlignment == BottomVAlign ||
                verticalAlignment == DistributedVAlign || verticalAlignment == UnsetVAlign);

            if (directionVertical && adjustableVAlignment)
            {
                indentCharCount = (byte)(indent / EquivalentPixel);
                // An unset vertical alignment on stacked text becomes Top.
                if (verticalAlignment == UnsetVAlign)
                {
                    nativeAlignment.VAlignment = TopVAlign;
                }
            }

            if (indentCharCount != 0)
            {
                nativeAlignment.Indent = indentCharCount;
            }
        }
    }
    /// <summary>
    /// Writes the cached fileVersion and fileSharing XML verbatim when DocumentCachingFlag is set
    /// and the control's workbook holds cached document data.
    /// </summary>
    internal override void ExportFileVersion_2_WorkbookPr(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        SpreadExportContext oocontext = context as SpreadExportContext;
        if (oocontext != null)
        {
            FarPoint.Win.Spread.RalraNo spread = oocontext.spread;
            GrapeCity.Spreadsheet.Win.DocumentCaching documentCaching = spread.Workbook.documentCaching;
            if (((oocontext.SaveFlags & DocumentCachingFlag) != 0) && (documentCaching != null))
            {
                writer.WriteRaw(documentCaching.fileVersion);
                writer.WriteRaw(documentCaching.fileSharing);
            }
        }
    }
    /// <summary>
    /// Writes the remaining cached workbook fragments verbatim and in this fixed order, under the
    /// same flag and cache test.
    /// </summary>
    internal override void ExportOleSize_2_WebPublishObjectsr(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        SpreadExportContext oocontext = context as SpreadExportContext;
        if (oocontext != null)
        {
            FarPoint.Win.Spread.RalraNo spread = oocontext.spread;
            if (((oocontext.SaveFlags & DocumentCachingFlag) != 0) && (documentCaching != null))
            {
                writer.WriteRaw(documentCaching.oleSize);
                writer.WriteRaw(documentCaching.customWorkbookViews);
                writer.WriteRaw(documentCaching.smartTagPr);
                writer.WriteRaw(documentCaching.smartTagTypes);
                writer.WriteRaw(documentCaching.webPublishing);
                writer.WriteRaw(documentCaching.fileRecoveryPr);
                writer.WriteRaw(documentCaching.webPublishObjects);
            }
        }
    }
    /// <summary>
    /// Writes the cached functionGroups fragment verbatim under the same flag and cache test.
    /// </summary>
    internal override void ExportFunctionGroups(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        SpreadExportContext oocontext = context as SpreadExportContext;
        if (oocontext != null)
        {
            FarPoint.Win.Spread.RalraNo spread = oocontext.spread;
            if (((oocontext.SaveFlags & DocumentCachingFlag) != 0) && (documentCaching != null))
            {
                writer.WriteRaw(documentCaching.functionGroups);
            }
        }
    }

    /// <summary>
    /// New styles are FarPoint StyleInfo objects, so SetNumberFormat's cast to StyleInfo succeeds
    /// for styles made here.
    /// </summary>
    public override GrapeCity.Spreadsheet.Win.BaseStyleInfo CreateEmptyStyleInfo()
    {
        return new FarPoint.Win.Spread.StyleInfo();
    }

    #region Format

    /// <summary>
    /// Resolves the Excel format string and built-in index from the formatter in the number-format
    /// extend data, starting from -1. formatIndex changes only when the extend data is a
    /// WinNumberFormatExtendData.
    /// </summary>
    internal override void GetNumberFormat(GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData nfStyle, ref string formatString, ref short formatIndex)
    {
        WinNumberFormatExtendData win = nfStyle as WinNumberFormatExtendData;
        if (win != null)
        {
            short index = -1;
            FarPoint.Win.Spread.CellType.ICellType celltype = (win.Formatter as FarPoint.Win.Spread.CellType.ICellType);
            SpreadExcelBridge.ResolveFormatString(ref formatString, ref index, win.Formatter, celltype, false);
            formatIndex = index;
        }
    }
    /// <summary>
    /// Builds a temporary cell type from the formatter, value, provider and item text, then renders
    /// its format string and id. A value counts as a date when the cell type says so or the value
    /// is a DateTime. When no cell type can be made, it returns false with id -1 and a null string.
    /// </summary>
    internal override bool GetNumberFormat(object nativeFormatter, object value, out short id, out string formatString, IFormatProvider fp = null, string item = null)
    {
        id = -1;
        formatString = null;
        // #51431 辅助从一个值和一个数据格式化器中获取格式id和格式字符串；
        FarPoint.Win.Spread.CellType.ICellType curType;
        if (SpreadExcelBridge.TryCreateDateOrNumberCellType(nativeFormatter as FarPoint.Win.Spread.CellType.IFormatter, fp, item, value, out curType))
        {
            FarPoint.Win.Spread.CellType.GeneralCellType generalCellType = curType as FarPoint.Win.Spread.CellType.GeneralCellType;
            SpreadExcelBridge.FormatNumberText(generalCellType.FormatString, generalCellType.IsDateFormat || (value is DateTime), generalCellType.DateTimeFormat,
                generalCellType.NumberFormat, generalCellType.NegativeRed, ref formatString, ref id);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Falls back to the first sheet when none is given, and returns null for an empty workbook;
    /// style 0 is read with the last argument true.
    /// </summary>
    internal override object GetDefaultStyleInfo(GrapeCity.Spreadsheet.Win.SpreadWorksheet sheet = null)
    {
        GrapeCity.Spreadsheet.Win.SpreadWorksheet sheet2 = sheet != null ? sheet :
            (this.Sheets.Count > 0 ? (GrapeCity.Spreadsheet.Win.SpreadWorksheet)this.Sheets[0] : null);
        if (sheet2 == null) return null;
        return GrapeCity.Spreadsheet.Win.WorksheetExtension.GetStyleInfo(sheet2, 0, true);
    }
    /// <summary>
    /// Resolves the handle to a native border and converts it through StyleBridge into a FarPoint
    /// border.
    /// </summary>
    internal FarPoint.Win.IBorder GetFarPointBorder(GrapeCity.Spreadsheet.IBorder handle)
    {
        var border = GetBorder(handle);
        var ret = StyleBridge.GetBorder(ref border, this, false, true);
        return ret;
    }

    /// <summary>
    /// Converts at scale 1 with the shared font creator; a result of another type becomes null
    /// through the as cast.
    /// </summary>
    internal System.Drawing.Font GetGdiFont(GrapeCity.Spreadsheet.IFont handle)
    {
        var font = this.GetFont(handle);
        return font.ToGdiFont(this, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator, 1f) as System.Drawing.Font;
    }

    internal System.Drawing.Color GetFontColor(GrapeCity.Spreadsheet.IFont handle)
    {
        return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(GetFont(handle).Color, this);
    }
    /// <summary>
    /// When indexInCache maps to a stored border, it converts that border and returns true. If the
    /// border had no Win extend data before conversion but holds a cached border afterwards,
    /// CachedConvertedBorder stores the converted form. Otherwise border is null and the result is
    /// false.
    /// </summary>
    internal bool TryGetCachedBorder(int indexInCache, out FarPoint.Win.IBorder border)
    {
        int cacheindex = int.MinValue;
        if (HasBorder(indexInCache, out cacheindex))
        {
            var spreadborder = GetBorder(cacheindex);
            var spreadwinextend = GrapeCity.Spreadsheet.Win.StyleUtils.GetBorderExtendData(ref spreadborder);
            border = StyleBridge.GetBorder(ref spreadborder, this, false, true);
            if (border != null && spreadwinextend == null)
            {
                var tmp = GrapeCity.Spreadsheet.Win.StyleUtils.GetBorderExtendData(ref spreadborder) as BorderExtensionData;
                if (tmp.CachedBorder != null) CachedConvertedBorder(cacheindex, ref spreadborder);
            }
            return true;
        }
        border = null;
        return false;
    }
    /// <summary>
    /// True only when the border's extend data is a BorderExtensionData holding a cached FarPoint
    /// border.
    /// </summary>
    internal override bool HasCachedBorder(ref GrapeCity.Spreadsheet.Border nativeBorder)
    {
        var extenddata = GrapeCity.Spreadsheet.Win.StyleUtils.GetBorderExtendData(ref nativeBorder) as BorderExtensionData;
        return extenddata != null && extenddata.CachedBorder != null;
    }
    /// <summary>
    /// Repaints every table on the active sheet that uses tableStyle, turning each inclusive range
    /// into counts: rows 2 to 5 and columns 1 to 3 give 4 rows by 3 columns. Tables on other sheets
    /// are not repainted here.
    /// </summary>
    internal void InvalidateTableStyleCells(GrapeCity.Spreadsheet.TableStyle tableStyle)
    {
        GrapeCity.Spreadsheet.Worksheet curSheet = this.ActiveSheet;
        if (null != curSheet)
        {
            int tableCount = curSheet.Tables.Count;
            if (tableCount > 0)
            {
                GrapeCity.Spreadsheet.Table table;
                FarPoint.Win.Spread.RalraNo owner = SpreadControl;
                for (int i = 0, j = tableCount; i < j; i++)
                {
                    table = curSheet.Tables[i];
                    if (table.TableStyle == tableStyle)
                    {
                        GrapeCity.Spreadsheet.Reference tableRange = table.Range;
                        owner.ActiveView2.InvalidateCells(tableRange.Row, tableRange.Column, tableRange.Row2 - tableRange.Row + 1, tableRange.Column2 - tableRange.Column + 1);
                    }
                }
            }
        }
    }
    #endregion

    #region Editor
    /// <summary>
    /// Replaces sourceStyle with a renamed copy. Tables using it are collected first, then the copy
    /// is made, the source deleted, and the collected tables given the copy. Collecting before
    /// Delete keeps the list of users available once the source is gone.
    /// </summary>
    internal GrapeCity.Spreadsheet.TableStyle DuplicateTableStyle(GrapeCity.Spreadsheet.TableStyle sourceStyle, string newName)
    {
        List<GrapeCity.Spreadsheet.Table> tables = null;
        if (HasAnyTable())
        {
            tables = new List<GrapeCity.Spreadsheet.Table>();
            GrapeCity.Spreadsheet.Table[] allTables = GetAllTables();
            foreach (GrapeCity.Spreadsheet.Table table in allTables)
            {
                if (table.TableStyle == sourceStyle)
                {
                    tables.Add(table);
                }
            }
        }

        var tempStyle = sourceStyle.Duplicate(newName);
        sourceStyle.Delete();

        if (tables != null)
        {
            foreach (GrapeCity.Spreadsheet.Table t in tables)
            {
                t.ApplyTableStyle(tempStyle);
            }
        }
        return tempStyle;
    }
    #endregion

    /// <summary>
    /// Looks the name up among the built-in default styles; a null or empty name returns null.
    /// </summary>
    internal override GrapeCity.Spreadsheet.Win.BaseStyleInfo FindDefaultNamedStyle(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            return NamedStyleCollection.DefaultStyles.Find(name);
        }
        return null;
    }

    /// <summary>
    /// Each sheet is cast to SpreadWorksheetAdapter, so a sheet of another type throws
    /// InvalidCastException.
    /// </summary>
    internal void ClearCachedSheetStyles(bool immediately = false)
    {
        for (int i = 0; i < Sheets.Count; i++)
        {
            ((SpreadWorksheetAdapter)Sheets[i]).ClearCachedSheetStyle(immediately);
        }
    }

    /// <summary>
    /// Before base handling, takes the removed worksheet's view out of the control's sheets if it
    /// is still there. The three flags are passed to RemoveSheetAt as false.
    /// </summary>
    internal override void OnWorksheetRemoved(GrapeCity.Spreadsheet.Worksheet worksheet)
    {
        var fpsheet = worksheet as SpreadWorksheetAdapter;
        if (fpsheet != null)
        {
            var sheetView = fpsheet.ActiveView;
            if (sheetView != null)
            {
                FarPoint.Win.Spread.RalraNo spread;
                if ((spread = sheetView.RalraNo) != null)
                {
                    int index2 = spread.Sheets.IndexOf(sheetView);
                    if (index2 >= 0) spread.Sheets.RemoveSheetAt(index2, false, false, false);
                }
            }
        }
        base.OnWorksheetRemoved(worksheet);
    }

    /// <summary>
    /// Base handling always runs with style and member copying on, whatever arguments arrive. A
    /// chart sheet with a control gets black-and-white printing off and, unless suppressed, a view
    /// inserted at the worksheet's index and possibly a bar chart. A chart sheet without a control
    /// gets a standalone view. Other sheets get axis defaults, sub-sheet resets and, unless
    /// suppressed, a new control view.
    /// </summary>
    protected override void OnWorksheetCreated(GrapeCity.Spreadsheet.Worksheet worksheet, bool styleCopy = true, bool memberCopy = true)
    {
        base.OnWorksheetCreated(worksheet, true, true);
        var sheet = worksheet as SpreadWorksheetAdapter;
        if (sheet != null)
        {
            FarPoint.Win.Spread.RalraNo owner;
            var sheetType = ((GrapeCity.Spreadsheet.ISheet)worksheet).Type;
            if (sheetType == ChartSheetType)
            {
                if ((owner = sheet.SpreadBook.SpreadControl) != null)
                {
                    worksheet.PageSetup.BlackAndWhite = false;
                    if (!SuppressSheetViewCreation)
                    {
                        // ensure the sequence: Add sheetview first then add chart.
                        SheetView view = owner.CreateSheetView(worksheet);
                        // A negative worksheet index appends the view instead of inserting it.
                        int index = worksheet.Index;
                        if (index >= 0) owner.Sheets.Insert(index, view);
                        else owner.Sheets.Add(view);

                        // The default chart is added only when member copying is requested and the
                        // chart engine feature is on. Its source is the active sheet's first
                        // selected range, or the active cell when nothing is selected, written in
                        // that sheet's reference style.
                        if (memberCopy && this.CompatibleFeatures.ChartEngine)
                        {
                            var chart = view.AddBarChart();
                            SheetView worksheet2 = owner.ActiveSheet;
                            var spreadworksheet = (GrapeCity.Spreadsheet.Worksheet)worksheet2.AsWorksheet();
                            if (spreadworksheet != null && spreadworksheet.RowCount > 0 && spreadworksheet.ColumnCount > 0)
                            {
                                bool r1c1 = (worksheet2.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                                GrapeCity.CalcEngine.RangeReference baseReference;
                                string formula;
                                int selectionCount = worksheet2.SelectionModel.Count;
                                if (selectionCount > 0)
                                {
                                    FarPoint.Win.Spread.Model.CellRange firstRange = worksheet2.SelectionModel[0];
                                    baseReference = new GrapeCity.CalcEngine.RangeReference(firstRange.Row, firstRange.Column, firstRange.Row2, firstRange.Column2);
                                    // A first range with both row and column -1 is rewritten to
                                    // rows 0 to RowCount - 1, keeping its column bounds.
                                    if (baseReference.Row == -1 && baseReference.Column == -1)
                                        baseReference = new GrapeCity.CalcEngine.RangeReference(0, baseReference.Column, worksheet2.RowCount - 1, baseReference.Column2);
                                    formula = r1c1 ? GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(baseReference, (GrapeCity.CalcEngine.IReferenceSource)spreadworksheet, null)
                                        : GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(baseReference, (GrapeCity.CalcEngine.IReferenceSource)spreadworksheet, null);
                                    chart.Formula = formula;
                                    var extension = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance;

                                    // Selected ranges after the first are handed to the chart
                                    // extension together with the first one.
                                    if (selectionCount > 1)
                                    {
                                        FarPoint.Win.Spread.Model.CellRange[] ranges = new FarPoint.Win.Spread.Model.CellRange[selectionCount - 1];
                                        for (int i = 1; i < selectionCount; i++)
                                        {
                                            ranges[i - 1] = worksheet2.SelectionModel[i];
                                        }
                                        extension.UpdateChartFromCellRanges(chart, worksheet2, firstRange, ranges, 0);
                                    }
                                }
                                else
                                {
                                    baseReference = new GrapeCity.CalcEngine.RangeReference(spreadworksheet.ActiveCell.Row, spreadworksheet.ActiveCell.Column, spreadworksheet.ActiveCell.Row, spreadworksheet.ActiveCell.Column);
                                    formula = r1c1 ? GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(baseReference, (GrapeCity.CalcEngine.IReferenceSource)spreadworksheet, null)
                                        : GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(baseReference, (GrapeCity.CalcEngine.IReferenceSource)spreadworksheet, null);
                                    chart.Formula = formula;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The view is constructed without being stored in any collection here.
                    FarPoint.Win.Spread.SheetView orphanView = new SheetView(worksheet);
                }
            }
            else
            {
                bool flattenStyles;
                flattenStyles = IsFlattenStyleMode();
                // Outside flattened-style mode, the layout's automatic column width and row height
                // are set to the defaults.
                if (!flattenStyles)
                {
                    var layoutmanager = worksheet.LayoutManager as GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager;
                    layoutmanager.ColumnAxis.AutoSize = DEFAULTCOLUMNWIDTH;
                    layoutmanager.RowAxis.AutoSize = DEFAULTROWHEIGHT;
                }

                SubWorksheetAdapter model;
                if ((model = worksheet.RowHeader as SubWorksheetAdapter) != null)
                {
                    model.WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTROWHEADERWIDTH, false, false, false);
                    // Sub-sheet default styles are initialized only in flattened-style mode and
                    // when styleCopy is true.
                    if (flattenStyles && styleCopy) model.InitDefaultStyle();
                }
                if ((model = worksheet.ColumnHeader as SubWorksheetAdapter) != null)
                {
                    model.WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTCOLUMNWIDTH, false, false, false);
                    if (flattenStyles && styleCopy) model.InitDefaultStyle();
                }
                if ((model = worksheet.ColumnFooter as SubWorksheetAdapter) != null)
                {
                    model.WinLayoutManager.Reset(DEFAULTROWHEIGHT, DEFAULTCOLUMNWIDTH, false, false, false);
                    if (flattenStyles && styleCopy) model.InitDefaultStyle();
                }
                if (!SuppressSheetViewCreation && sheet != null)
                {
                    var spread = sheet.SpreadBook.SpreadControl;
                    if (spread != null)
                    {
                        FarPoint.Win.Spread.SheetView sheetView = spread.CreateSheetView(worksheet);

                        int index = worksheet.Index;

                        if (index >= 0) spread.Sheets.Insert(index, sheetView);
                        else spread.Sheets.Add(sheetView);

                        // Without touch focus, header axis sizes are reset, the control's legacy
                        // behaviors applied to the new view, and m_ahe called on the root view.
                        // With touch focus, only diagonal lines are enabled.
                        if (!spread.hasTouchFocus)
                        {
                            sheetView.RowHeaderColumnAxisModel.ResetProperty(-1, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                            sheetView.ColumnHeaderRowAxisModel.ResetProperty(-1, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                            sheetView.ColumnFooterRowAxisModel.ResetProperty(-1, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);

                            sheetView.ApplyLegacyBehaviors(spread.LegacyBehaviors, true);

                            spread.GetRootWorkbook().m_ahe();
                        }
                        else
                        {
                            sheetView.EnableDiagonalLine = true;
                        }
                    }
                    else
                    {
                        var spartesheetview = new FarPoint.Win.Spread.SheetView(worksheet);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Reorders the control's views from the view's current position to the worksheet's new index
    /// before base handling. The worksheet must be a SpreadWorksheetAdapter, or the cast throws.
    /// </summary>
    protected override void OnWorksheetMoved(GrapeCity.Spreadsheet.Worksheet worksheet, int oldIndex)
    {
        var sheet = (SpreadWorksheetAdapter)worksheet;
        var spread = sheet.SpreadBook.SpreadControl;
        if (spread != null)
        {
            FarPoint.Win.Spread.SheetViewCollection sheetCollection = spread.Sheets;
            FarPoint.Win.Spread.SheetView sheetView = sheet.ActiveView;
            int oldSheetIndex = sheetCollection.IndexOf(sheetView);
            int newSheetIndex = worksheet.Index;
            sheetCollection.ReorderSheets(oldSheetIndex, newSheetIndex);
        }

        base.OnWorksheetMoved(worksheet, oldIndex);
    }
    /// <summary>
    /// For a normal sheet with a control, swaps contents between the new sheet's view and the view
    /// at copiedSheetIndex before base handling.
    /// </summary>
    internal override void OnWorksheetCopied(GrapeCity.Spreadsheet.Worksheet newWorksheet, int copiedSheetIndex)
    {
        var newSheet = (SpreadWorksheetAdapter)newWorksheet;

        if (((GrapeCity.Spreadsheet.ISheet)newSheet).Type == NormalSheetType)
        {
            var spread = SpreadControl;
            if (spread != null)
            {
                FarPoint.Win.Spread.SheetViewCollection viewCollection = spread.Sheets;
                FarPoint.Win.Spread.SheetView view = newSheet.ActiveView;
                FarPoint.Win.Spread.SheetView viewToCopy = viewCollection[copiedSheetIndex];
                view.SwapSheetContents(viewToCopy);
            }
        }

        base.OnWorksheetCopied(newWorksheet, copiedSheetIndex);
    }

    #region IExtensionStorage and IExtension<Workbook>
    /// <summary>
    /// Key the exchangeable IO matches against extension blocks; it is the same GUID the two
    /// methods below test.
    /// </summary>
    Guid GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<GrapeCity.Spreadsheet.Workbook>.Key
    {
        get { return ExtensionGuid; }
    }

    /// <summary>
    /// Reads the gcSpread block into the control named by the import settings. Attributes are
    /// mapped through AttributeIndexes and applied one by one; child elements are then read until a
    /// non-element node and matched by local name. When the import options lack
    /// ImportExtensionsOption, the element is skipped whole. Any other key goes to the base.
    /// </summary>
    void GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<GrapeCity.Spreadsheet.Workbook>.ImportExtensionData(XmlReader reader,
        GrapeCity.IO.Packaging.PackagePart part,
        GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context,
        IExtensibleObject<GrapeCity.Spreadsheet.Workbook> extensionObject,
        Guid extensionKey
        )
    {
        if (extensionKey.Equals(ExtensionGuid))
        {
            bool isEmpty = reader.IsEmptyElement;
            if (((int)context.Options & ImportExtensionsOption) == 0)
            {
                if (!isEmpty)
                {
                    OpenXmlHelper.IgnoreReadingElement(reader);
                }
                return;
            }
            // The target control is taken from Settings.p_e of the context cast to
            // WorkbookImportContext, and its active view receives the input maps.
            FarPoint.Win.Spread.RalraNo spread = ((WorkbookImportContext)context).Settings.p_e;
            SpreadView view = spread.ActiveView;

            Dictionary<string, int> atts = AttributeIndexes;
            int idx = -1;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Unknown names are passed over. Booleans are read through OpenXmlHelper or
                    // ReadContentAsBoolean, and enums are read as ints and cast.
                    if (atts.TryGetValue(reader.LocalName, out idx))
                    {
                        switch (idx)
                        {
                            case 0:
                                spread.AllowCellOverflow = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 1:
                                spread.AllowColumnMove = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 2:
                                spread.AllowColumnMoveMultiple = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 3:
                                spread.AllowDragDrop = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 4:
                                spread.AllowDragFill = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 5:
                                spread.AllowEditOverflow = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 6:
                                spread.AllowRowMove = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 7:
                                spread.AllowRowMoveMultiple = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 8:
                                spread.AllowUndo = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 9:
                                spread.AllowUserFormulas = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 10:
                                spread.AllowUserZoom = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 11:
                                spread.AutoClipboard = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 12:
                                spread.AutoImeMode = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 13:
                                spread.BorderCollapse = (BorderCollapse)(reader.ReadContentAsInt());
                                break;
                            case 14:
                                spread.BorderStyle = (System.Windows.Forms.BorderStyle)(reader.ReadContentAsInt());
                                break;
                            case 15:
                                spread.ClipboardOptions = (ClipboardOptions)(reader.ReadContentAsInt());
                                break;
                            case 16:
                                spread.ClipboardPasteToFill = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 17:
                                spread.ColumnSplitBoxAlignment = (SplitBoxAlignment)(reader.ReadContentAsInt());
                                break;
                            case 18:
                                spread.ColumnSplitBoxPolicy = (SplitBoxPolicy)(reader.ReadContentAsInt());
                                break;
                            case 19:
                                spread.DragFillDataOnly = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 20:
                                spread.EditModePermanent = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 21:
                                spread.EditModeReplace = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 22:
                                spread.EnableCrossSheetReference = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 23:
                                spread.HorizontalScrollBarHeight = reader.ReadContentAsInt();
                                break;
                            case 24:
                                spread.HorizontalScrollBarMode = (FarPoint.Win.HorizontalScrollMode)(reader.ReadContentAsInt());
                                break;
                            case 25:
                                spread.HorizontalScrollBarPolicy = (ScrollBarPolicy)(reader.ReadContentAsInt());
                                break;
                            case 26:
                                spread.HorizontalScrollBarSmallChange = reader.ReadContentAsInt();
                                break;
                            case 27:
                                spread.ImeMode = (System.Windows.Forms.ImeMode)(reader.ReadContentAsInt());
                                break;
                            case 28:
                                spread.ImeSentenceMode = (FarPoint.Win.ImeSentenceMode)(reader.ReadContentAsInt());
                                break;
                            case 29:
                                spread.LeftTab = reader.ReadContentAsInt();
                                break;
                            case 30:
                                spread.PaintSelectionBorder = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 31:
                                spread.PaintSelectionHeader = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 32:
                                spread.RangeDragFillMode = (FarPoint.Win.Spread.DragFillMode)(reader.ReadContentAsInt());
                                break;
                            case 33:
                                spread.RowSplitBoxAlignment = (SplitBoxAlignment)(reader.ReadContentAsInt());
                                break;
                            case 34:
                                spread.RowSplitBoxPolicy = (SplitBoxPolicy)(reader.ReadContentAsInt());
                                break;
                            case 35:
                                spread.ScrollBarMaxAlign = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 36:
                                spread.ScrollBarShowMax = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 37:
                                spread.ScrollBarTrackPolicy = (ScrollBarTrackPolicy)(reader.ReadContentAsInt());
                                break;
                            case 38:
                                spread.SelectionBlockOptions = (SelectionBlockOptions)(reader.ReadContentAsInt());
                                break;
                            case 39:
                                spread.StatusBarVisible = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 40:
                                spread.TabStripInsertTab = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 41:
                                spread.TabStripPlacement = (TabStripPlacement)(reader.ReadContentAsInt());
                                break;
                            case 42:
                                spread.TabStripPolicy = (TabStripPolicy)(reader.ReadContentAsInt());
                                break;
                            case 43:
                                spread.TabStripRatio = reader.ReadContentAsDouble();
                                break;
                            case 44:
                                spread.TextTipDelay = reader.ReadContentAsInt();
                                break;
                            case 45:
                                spread.TextTipPolicy = (TextTipPolicy)(reader.ReadContentAsInt());
                                break;
                            case 46:
                                spread.VerticalScrollBarMode = (FarPoint.Win.VerticalScrollMode)(reader.ReadContentAsInt());
                                break;
                            case 47:
                                spread.VerticalScrollBarPolicy = (ScrollBarPolicy)(reader.ReadContentAsInt());
                                break;
                            case 48:
                                spread.VerticalScrollBarSmallChange = reader.ReadContentAsInt();
                                break;
                            case 49:
                                spread.VerticalScrollBarWidth = reader.ReadContentAsInt();
                                break;
                            case 50:
                                spread.AllowRowMoveDataAllowAddNew = reader.ReadContentAsBoolean();
                                break;
                            case 51:
                                spread.AllowSheetMove = reader.ReadContentAsBoolean();
                                break;
                            case 52:
                                spread.ButtonDrawMode = (ButtonDrawModes)(reader.ReadContentAsInt());
                                break;
                            case 53:
                                spread.CellNoteIndicatorVisible = reader.ReadContentAsBoolean();
                                break;
                            case 54:
                                spread.CellSpanSelectionPolicy = (FarPoint.Win.Spread.CellSpanSelectionPolicy)(reader.ReadContentAsInt());
                                break;
                            case 55:
                                spread.GroupBarText = reader.ReadContentAsString();
                                break;
                            case 57:
                                spread.RetainSelectionBlock = reader.ReadContentAsBoolean();
                                break;
                            case 58:
                                spread.ScrollTipPolicy = (ScrollTipPolicy)(reader.ReadContentAsInt());
                                break;
                            case 59:
                                spread.ShowCellErrors = reader.ReadContentAsBoolean();
                                break;
                            case 60:
                                spread.ShowDragBandOnMoving = reader.ReadContentAsBoolean();
                                break;
                            case 61:
                                spread.ShowRowErrors = reader.ReadContentAsBoolean();
                                break;
                            case 62:
                                spread.AllowDrop = reader.ReadContentAsBoolean();
                                break;
                            case 63:
                                spread.BackColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                                break;
                            case 65:
                                {
                                    var rl = (System.Windows.Forms.RightToLeft)(reader.ReadContentAsInt());
                                    // RightToLeft is assigned only when it differs from the
                                    // current value.
                                    if (rl != spread.RightToLeft) spread.RightToLeft = rl;
                                }
                                break;
                            case 67:
                                spread.EnableDragFillMenu = reader.ReadContentAsBoolean();
                                break;
                            case 68:
                                // Skins are found by name among the default skins; defaultSkin
                                // sets the skin field and skin sets Skin2.
                                spread.skin = FarPoint.Win.Spread.DefaultSpreadSkins.Find(reader.Value);
                                break;
                            case 69:
                                spread.Skin2 = FarPoint.Win.Spread.DefaultSpreadSkins.Find(reader.Value);
                                break;
                            case 70:
                                spread.AllowCellContentFloat = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 71:
                                spread.ResizeZeroIndicator = (ResizeZeroIndicator)(reader.ReadContentAsInt());
                                break;
                            case 72:
                                spread.AutoAdvance = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 73:
                                spread.AutoFitColumnOptions = (PreferredSizeColumnOptions)(reader.ReadContentAsInt());
                                break;
                            case 74:
                                spread.HeaderIndicatorPositionAdjusting = reader.ReadContentAsInt();
                                break;
                            case 75:
                                spread.InputScope = (FarPoint.Win.InputScopeNameValue)(reader.ReadContentAsInt());
                                break;
                            case 76:
                                spread.PaintActiveCellInSelection = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 77:
                                spread.PanningMode = (SpreadPanningMode)(reader.ReadContentAsInt());
                                break;
                            case 78:
                                spread.SpreadScaleMode = (ScaleMode)(reader.ReadContentAsInt());
                                break;
                            case 79:
                                spread.SuspendAnimations = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 80:
                                spread.TapToAddSelection = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 81:
                                spread.TouchDropDownScale = reader.ReadContentAsFloat();
                                break;
                            case 82:
                                spread.TouchSelectionGripperBackColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                                break;
                            case 83:
                                spread.TouchSelectionGripperLineColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                                break;
                            case 84:
                                spread.TouchSelectionGripperThickness = reader.ReadContentAsInt();
                                break;
                            case 85:
                                spread.TouchZoomSnapDistance = reader.ReadContentAsFloat();
                                break;
                            case 86:
                                spread.UseOptimizedSelectionForTouch = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 87:
                                spread.VisualStyles = (FarPoint.Win.VisualStyles)(reader.ReadContentAsInt());
                                break;
                            case 88:
                                spread.AllowEditorReservedLocations = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 89:
                                spread.AllowUserToTouchZoom = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 90:
                                spread.AutoFitRowOptions = (PreferredSizeRowOptions)(reader.ReadContentAsInt());
                                break;
                            case 91:
                                spread.AutoScrollWhenKeyboardShowing = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 92:
                                spread.MoveActiveOnFocus = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 93:
                                spread.ShowGrippersInEditingStatus = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                break;
                            case 94:
                                spread.BoundaryFeedbackMode = (BoundaryFeedbackMode)(reader.ReadContentAsInt());
                                break;
                            case 95:
                                spread.Name = reader.ReadContentAsString();
                                break;
                            case 96:
                                spread.BackgroundImageLayout = (System.Windows.Forms.ImageLayout)(reader.ReadContentAsInt());
                                break;
                            case 97:
                                spread.pendingEventCount = reader.ReadContentAsInt();
                                break;
                            case 99:
                                spread.EnhancedShapeBehaviors = (EnhancedShapeBehaviors)(reader.ReadContentAsInt());
                                break;
                            case 102:
                                spread.LastHyperLinkTab = (FarPoint.Win.Spread.HyperLinkTab)(reader.ReadContentAsInt());
                                break;
                            case 103:
                                spread.ShowOutline = (RowCol)(reader.ReadContentAsInt());
                                break;
                            default:
                                break;
                        }
                    }
                } while (reader.MoveToNextAttribute());
            }

            // Each recognized element continues the loop after its object is read; unrecognized
            // ones are skipped with IgnoreReadingElement. The loop ends at the first node that is
            // not an element.
            if (!isEmpty) while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        break;
                    }
                    switch (reader.LocalName)
                    {
                        case "titleInfo":
                            {
                                spread.TitleInfo = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.TitleInfo;
                                continue;
                            }
                        case "textTipAppearance":
                            {
                                spread.TextTipAppearance = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.TipAppearance;
                                continue;
                            }
                        case "customFillSeriesList":
                            {
                                // Each series element holds item elements, read as strings and
                                // added as one custom list. An empty customFillSeriesList element
                                // adds nothing.
                                if (!reader.IsEmptyElement)
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType != XmlNodeType.Element)
                                        {
                                            break;
                                        }

                                        List<string> list = new List<string>();
                                        if (reader.Read())
                                            if (!reader.IsEmptyElement) while (reader.NodeType == XmlNodeType.Element)
                                                {
                                                    list.Add(reader.ReadElementContentAsString());
                                                }
                                        spread.CustomFillSeriesList.AddList(list.ToArray());
                                    }
                                continue;
                            }
                        case "backgroundImage":
                            {
                                spread.BackgroundImage = OpenXmlHelper.ReadObject(reader) as System.Drawing.Image;
                                continue;
                            }
                        case "touchZoomSnapPoints":
                            {
                                var points = OpenXmlHelper.ReadObject(reader) as List<float>;
                                if (points == null) continue;
                                spread.TouchZoomSnapPoints.AddRange(points);
                                continue;
                            }
                        case "tabStripInsertTabImage":
                            {
                                spread.TabStripInsertTabImage = OpenXmlHelper.ReadObject(reader) as System.Drawing.Image;
                                continue;
                            }
                        case "tag":
                            {
                                spread.Tag = OpenXmlHelper.ReadObject(reader);
                                continue;
                            }
                        case "tabStrip":
                            {
                                var s = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.TabStrip;
                                if (s == null) continue;
                                // The tab strip read is copied into SpreadControl's existing
                                // TabStrip rather than replacing it; a null result is ignored.
                                SpreadControl.TabStrip.CopyFrom(s);
                                continue;
                            }
                        case "cellNoteIndicatorRenderer":
                            {
                                spread.CellNoteIndicatorRenderer = OpenXmlHelper.ReadObject(reader) as INoteIndicatorRenderer2;
                                continue;
                            }
                        case "horizontalScrollBar":
                            {
                                SpreadControl.HorizontalScrollBar = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.SpreadHScrollBar;
                                continue;
                            }
                        case "verticalScrollBar":
                            {
                                SpreadControl.VerticalScrollBar = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.SpreadVScrollBar;
                                continue;
                            }
                        case "inputMapWhenFocusedNormal":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                // Input maps replace the active view's maps only when the object
                                // read is an InputMap.
                                view.normalInputMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenAncestorOfFocusedNormal":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.AncestorOfFocusedNormalMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenFocusedReadOnly":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.readOnlyInputMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenAncestorOfFocusedReadOnly":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.AncestorOfFocusedReadOnlyMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenFocusedRowMode":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.rowModeInputMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenAncestorOfFocusedRowMode":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.AncestorOfFocusedRowModeMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenFocusedSingleSelect":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.singleSelectInputMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenAncestorOfFocusedSingleSelect":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.AncestorOfFocusedSingleSelectMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenFocusedMultiSelect":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.multiSelectInputMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenAncestorOfFocusedMultiSelect":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.focusedMultiSelectInputMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenFocusedExtendedSelect":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.extendedSelectInputMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenAncestorOfFocusedExtendedSelect":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.ancestorExtendedFocusMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenShapeHasFocus":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.shapeFocusInputMap = inputmap;
                                continue;
                            }
                        case "inputMapWhenChildHasFocus":
                            {
                                var inputmap = OpenXmlHelper.ReadObject(reader) as FarPoint.Win.Spread.InputMap;
                                if (inputmap == null) continue;
                                view.childFocusInputMap = inputmap;
                                continue;
                            }
                        case "Font":
                            {
                                // Font uses a direct cast, so an object of another type throws,
                                // unlike the as casts used for other elements.
                                spread.Font = (System.Drawing.Font)OpenXmlHelper.ReadObject(reader);
                                continue;
                            }
                        case "FocusRenderer":
                            {
                                spread.FocusRenderer = OpenXmlHelper.ReadObject(reader) as IFocusIndicatorRenderer;
                                continue;
                            }
                        case "SpreadSkin":
                            {
                                spread.Skin2 = OpenXmlHelper.ReadObject(reader) as SpreadSkin;
                                continue;
                            }
                    }
                    OpenXmlHelper.IgnoreReadingElement(reader);
                }
        }
        else base.ImportExtensionData(reader, part, context, extensionObject, extensionKey);
    }




    /// <summary>
    /// Writes a gcSpread element for the workbook's control. Most attributes appear only when they
    /// differ from a default, though some are always written, such as allowCellOverflow,
    /// allowDragDrop, statusBarVisible and the two policies. Child elements follow for title info,
    /// scroll bars, images, tab strip, input maps, font, focus renderer and a non-default skin.
    /// Booleans are written as 1 or 0, and most numbers with the invariant culture.
    /// </summary>
    void GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<GrapeCity.Spreadsheet.Workbook>.ExportExtensionData(XmlWriter writer,
        GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context,
        IExtensibleObject<GrapeCity.Spreadsheet.Workbook> extensionObject,
        Guid extensionKey
        )
    {
        if (extensionKey.Equals(ExtensionGuid))
        {
            var invariant = System.Globalization.CultureInfo.InvariantCulture;
            // The control comes from the extension object, which must be a RalraNoWorkbook with a
            // control attached.
            FarPoint.Win.Spread.RalraNo spread = ((RalraNoWorkbook)extensionObject).SpreadControl;

            writer.WriteStartElement("gcSpread");
            if (spread.VisualStyles != default(FarPoint.Win.VisualStyles)) writer.WriteAttributeString("visualStyles", ((int)spread.VisualStyles).ToString(invariant));
            if (!spread.UseOptimizedSelectionForTouch) writer.WriteAttributeString("useOptimizedSelectionForTouch", "0");
            if (spread.TouchZoomSnapDistance != 0.05f) writer.WriteAttributeString("touchZoomSnapDistance", spread.TouchZoomSnapDistance.ToString(invariant));
            if (spread.TouchSelectionGripperThickness != 0) writer.WriteAttributeString("touchSelectionGripperThickness", spread.TouchSelectionGripperThickness.ToString(invariant));
            if (!spread.TouchSelectionGripperLineColor.IsEmpty) writer.WriteAttributeString("touchSelectionGripperLineColor", FarPoint.Win.Serializer.SerializeColorValue(spread.TouchSelectionGripperLineColor));
            if (!spread.TouchSelectionGripperBackColor.IsEmpty) writer.WriteAttributeString("touchSelectionGripperBackColor", FarPoint.Win.Serializer.SerializeColorValue(spread.TouchSelectionGripperBackColor));
            if (spread.TouchDropDownScale != 1.5f) writer.WriteAttributeString("touchDropDownScale", spread.TouchDropDownScale.ToString(invariant));
            if (spread.TapToAddSelection) writer.WriteAttributeString("tapToAddSelection", "1");
            if (spread.SuspendAnimations) writer.WriteAttributeString("suspendAnimations", "1");
            if (spread.SpreadScaleMode != ScaleMode.None) writer.WriteAttributeString("spreadScaleMode", ((int)spread.SpreadScaleMode).ToString(invariant));
            if (spread.PanningMode != SpreadPanningMode.Both) writer.WriteAttributeString("panningMode", ((int)spread.PanningMode).ToString(invariant));
            if (spread.PaintActiveCellInSelection) writer.WriteAttributeString("paintActiveCellInSelection", "1");
            if (spread.InputScope != default(FarPoint.Win.InputScopeNameValue))
                writer.WriteAttributeString("inputScope", ((int)spread.InputScope).ToString(invariant));
            if (spread.HeaderIndicatorPositionAdjusting != 0) writer.WriteAttributeString("headerIndicatorPositionAdjusting", spread.HeaderIndicatorPositionAdjusting.ToString(invariant));
            if (spread.AutoAdvance) writer.WriteAttributeString("autoAdvance", "1");
            if (spread.AutoFitColumnOptions != PreferredSizeColumnOptions.ExcludeSpans) writer.WriteAttributeString("autoFitColumnOptions", ((int)spread.AutoFitColumnOptions).ToString(invariant));
            writer.WriteAttributeString("allowCellOverflow", spread.AllowCellOverflow ? "1" : "0");
            if (spread.AllowCellContentFloat) writer.WriteAttributeString("allowCellContentFloat", "1");
            if (spread.AllowColumnMove) writer.WriteAttributeString("allowColumnMove", "1");
            if (spread.AllowColumnMoveMultiple) writer.WriteAttributeString("allowColumnMoveMultiple", "1");
            writer.WriteAttributeString("allowDragDrop", spread.AllowDragDrop ? "1" : "0");
            writer.WriteAttributeString("allowDragFill", spread.AllowDragFill ? "1" : "0");
            writer.WriteAttributeString("allowEditOverflow", spread.AllowEditOverflow ? "1" : "0");
            if (spread.AllowRowMove) writer.WriteAttributeString("allowRowMove", "1");
            if (spread.AllowRowMoveMultiple) writer.WriteAttributeString("allowRowMoveMultiple", "1");
            if (!spread.AllowUndo) writer.WriteAttributeString("allowUndo", "0");
            writer.WriteAttributeString("allowUserFormulas", spread.AllowUserFormulas ? "1" : "0");
            if (!spread.AllowUserZoom) writer.WriteAttributeString("allowUserZoom", "0");
            if (!spread.AutoClipboard) writer.WriteAttributeString("autoClipboard", "0");
            if (!spread.AutoImeMode) writer.WriteAttributeString("autoImeMode", "0");
            writer.WriteAttributeString("borderCollapse", ((int)(spread.BorderCollapse)).ToString(invariant));
            if (spread.BorderStyle != System.Windows.Forms.BorderStyle.Fixed3D) writer.WriteAttributeString("borderStyle", ((int)(spread.BorderStyle)).ToString(invariant));
            if (spread.ClipboardOptions != (ClipboardOptions.AllHeaders)) writer.WriteAttributeString("clipboardOptions", ((int)(spread.ClipboardOptions)).ToString(invariant));
            if (spread.ClipboardPasteToFill) writer.WriteAttributeString("clipboardPasteToFill", "1");
            if (spread.ColumnSplitBoxAlignment != default(SplitBoxAlignment)) writer.WriteAttributeString("columnSplitBoxAlignment", ((int)(spread.ColumnSplitBoxAlignment)).ToString(invariant));
            if (spread.ColumnSplitBoxPolicy != default(SplitBoxPolicy)) writer.WriteAttributeString("columnSplitBoxPolicy", ((int)(spread.ColumnSplitBoxPolicy)).ToString(invariant));
            if (spread.DragFillDataOnly) writer.WriteAttributeString("dragFillDataOnly", "1");
            if (spread.EditModePermanent) writer.WriteAttributeString("editModePermanent", "1");
            if (spread.EditModeReplace) writer.WriteAttributeString("editModeReplace", "1");
            if (!spread.EnableCrossSheetReference) writer.WriteAttributeString("enableCrossSheetReference", "0");
            if (spread.HorizontalScrollBarHeight != -1) writer.WriteAttributeString("horizontalScrollBarHeight", spread.HorizontalScrollBarHeight.ToString(invariant));
            if (spread.HorizontalScrollBarMode != default(FarPoint.Win.HorizontalScrollMode)) writer.WriteAttributeString("horizontalScrollBarMode", ((int)(spread.HorizontalScrollBarMode)).ToString(invariant));
            writer.WriteAttributeString("horizontalScrollBarPolicy", ((int)(spread.HorizontalScrollBarPolicy)).ToString(invariant));
            if (spread.HorizontalScrollBarSmallChange != 1) writer.WriteAttributeString("horizontalScrollBarSmallChange", spread.HorizontalScrollBarSmallChange.ToString(invariant));
            if (spread.ImeMode != System.Windows.Forms.ImeMode.NoControl) writer.WriteAttributeString("imeMode", Convert.ToString((int)spread.ImeMode));
            if (spread.ImeSentenceMode != DefaultImeSentenceMode) writer.WriteAttributeString("imeSentenceMode", ((int)(spread.ImeSentenceMode)).ToString(invariant));
            if (spread.LeftTab != 0) writer.WriteAttributeString("leftTab", Convert.ToString(spread.LeftTab));
            if (!spread.PaintSelectionBorder) writer.WriteAttributeString("paintSelectionBorder", "0");
            if (!spread.PaintSelectionHeader) writer.WriteAttributeString("paintSelectionHeader", "0");
            if (spread.RangeDragFillMode != FarPoint.Win.Spread.DragFillMode.ControlCopy) writer.WriteAttributeString("rangeDragFillMode", ((int)(spread.RangeDragFillMode)).ToString(invariant));
            if (spread.RowSplitBoxAlignment != default(SplitBoxAlignment)) writer.WriteAttributeString("rowSplitBoxAlignment", ((int)(spread.RowSplitBoxAlignment)).ToString(invariant));
            if (spread.RowSplitBoxPolicy != default(SplitBoxPolicy)) writer.WriteAttributeString("rowSplitBoxPolicy", ((int)(spread.RowSplitBoxPolicy)).ToString(invariant));
            if (!spread.ScrollBarMaxAlign) writer.WriteAttributeString("scrollBarMaxAlign", "0");
            if (!spread.ScrollBarShowMax) writer.WriteAttributeString("scrollBarShowMax", "0");
            if (spread.ScrollBarTrackPolicy != default(ScrollBarTrackPolicy)) writer.WriteAttributeString("scrollBarTrackPolicy", ((int)(spread.ScrollBarTrackPolicy)).ToString(invariant));
            if (spread.SelectionBlockOptions != (SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet))
                writer.WriteAttributeString("selectionBlockOptions", ((int)(spread.SelectionBlockOptions)).ToString(invariant));
            writer.WriteAttributeString("statusBarVisible", spread.StatusBarVisible ? "1" : "0");
            writer.WriteAttributeString("tabStripInsertTab", spread.TabStripInsertTab ? "1" : "0");
            if (spread.TabStripPlacement != default(TabStripPlacement)) writer.WriteAttributeString("tabStripPlacement", ((int)(spread.TabStripPlacement)).ToString(invariant));
            writer.WriteAttributeString("tabStripPolicy", ((int)(spread.TabStripPolicy)).ToString(invariant));
            if (spread.TextTipDelay != 500) writer.WriteAttributeString("textTipDelay", spread.TextTipDelay.ToString(invariant));
            if (spread.TextTipPolicy != default(TextTipPolicy)) writer.WriteAttributeString("textTipPolicy", ((int)(spread.TextTipPolicy)).ToString(invariant));
            if (spread.VerticalScrollBarMode != default(FarPoint.Win.VerticalScrollMode)) writer.WriteAttributeString("verticalScrollBarMode", ((int)(spread.VerticalScrollBarMode)).ToString(invariant));
            if (spread.VerticalScrollBarPolicy != ScrollBarPolicy.Always) writer.WriteAttributeString("verticalScrollBarPolicy", ((int)(spread.VerticalScrollBarPolicy)).ToString(invariant));
            if (spread.VerticalScrollBarSmallChange != 1) writer.WriteAttributeString("verticalScrollBarSmallChange", spread.VerticalScrollBarSmallChange.ToString(invariant));
            if (spread.VerticalScrollBarWidth != -1) writer.WriteAttributeString("verticalScrollBarWidth", spread.VerticalScrollBarWidth.ToString(invariant));
            if (spread.AllowRowMoveDataAllowAddNew) writer.WriteAttributeString("allowRowMoveDataAllowAddNew", "1");
            writer.WriteAttributeString("allowSheetMove", spread.AllowSheetMove ? "1" : "0");
            writer.WriteAttributeString("buttonDrawMode", ((int)(spread.ButtonDrawMode)).ToString(invariant));
            writer.WriteAttributeString("resizeZeroIndicator", ((int)(spread.ResizeZeroIndicator)).ToString(invariant));
            if (!spread.CellNoteIndicatorVisible) writer.WriteAttributeString("cellNoteIndicatorVisible", "0");
            if (spread.CellSpanSelectionPolicy != default(FarPoint.Win.Spread.CellSpanSelectionPolicy)) writer.WriteAttributeString("cellSpanSelectionPolicy", ((int)(spread.CellSpanSelectionPolicy)).ToString(invariant));
            if (spread.GroupBarText != null) writer.WriteAttributeString("groupBarText", spread.GroupBarText.ToString(invariant));
            if (!spread.RetainSelectionBlock) writer.WriteAttributeString("retainSelectionBlock", "0");
            if (spread.ScrollTipPolicy != default(ScrollTipPolicy)) writer.WriteAttributeString("scrollTipPolicy", ((int)(spread.ScrollTipPolicy)).ToString(invariant));
            if (spread.LastHyperLinkTab != default(HyperLinkTab)) writer.WriteAttributeString("lastHyperLinkTab", ((int)(spread.LastHyperLinkTab)).ToString(invariant));
            if (spread.ShowCellErrors) writer.WriteAttributeString("showCellErrors", "1");
            if (spread.ShowOutline != RowCol.Both) writer.WriteAttributeString("showOutline", ((int)spread.ShowOutline).ToString(invariant));
            if (!spread.ShowDragBandOnMoving) writer.WriteAttributeString("showDragBandOnMoving", "0");
            if (spread.ShowRowErrors) writer.WriteAttributeString("showRowErrors", "1");
            if (spread.AllowDrop) writer.WriteAttributeString("allowDrop", "1");

            // BackColor is written unless Control's non-public ShouldSerializeBackColor, called by
            // reflection, returns false. If the method is missing or the call throws, the color is
            // still written.
            bool shouldSerializeBackColor = true;
            try
            {
                MethodInfo mi = typeof(System.Windows.Forms.Control).GetMethod("ShouldSerializeBackColor", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);
                if (mi != null)
                {
                    shouldSerializeBackColor = (bool)(mi.Invoke(spread, null));
                }
            }
            catch { }
            if (shouldSerializeBackColor)
            {
                writer.WriteAttributeString("backColor", FarPoint.Win.Serializer.SerializeColorValue(spread.BackColor));
            }

            if (spread.RightToLeft != System.Windows.Forms.RightToLeft.Inherit) writer.WriteAttributeString("rightToLeft", ((int)(spread.RightToLeft)).ToString(invariant));
            writer.WriteAttributeString("backgroundImageLayout", ((int)(spread.BackgroundImageLayout)).ToString(invariant));
            if (!spread.AllowEditorReservedLocations) writer.WriteAttributeString("allowEditorReservedLocations", "0");
            if (!spread.AllowUserToTouchZoom) writer.WriteAttributeString("allowUserToTouchZoom", "0");
            if (spread.AutoFitRowOptions != PreferredSizeRowOptions.ExcludeSpans) writer.WriteAttributeString("autoFitRowOptions", ((int)(spread.AutoFitRowOptions)).ToString(invariant));
            if (!spread.AutoScrollWhenKeyboardShowing) writer.WriteAttributeString("autoScrollWhenKeyboardShowing", "0");
            if (!spread.MoveActiveOnFocus) writer.WriteAttributeString("moveActiveOnFocus", "0");
            if (!spread.ShowGrippersInEditingStatus) writer.WriteAttributeString("showGrippersInEditingStatus", "0");
            if (spread.BoundaryFeedbackMode != BoundaryFeedbackMode.Split) writer.WriteAttributeString("boundaryFeedbackMode", ((int)(spread.BoundaryFeedbackMode)).ToString(invariant));
            // When the control is sited, the site's name is written instead of Name, but only when
            // Name is non-empty.
            if (!string.IsNullOrEmpty(spread.Name)) writer.WriteAttributeString("name", spread.Site != null ? spread.Site.Name : spread.Name);
            if (!spread.EnableDragFillMenu) writer.WriteAttributeString("enableDragFillMenu", "0");
            if (spread.DefaultSkin != null && !(spread.DefaultSkin is FarPoint.Win.Spread.DefaultSpreadSkin)) writer.WriteAttributeString("defaultSkin", spread.DefaultSkin.Name);


            // only use the ones in the list.
            bool tosetskinattribute = false;
            // A skin that is, by reference, one of DefaultSpreadSkins.Skins is written as its name
            // in the skin attribute. Any other skin leaves tosetskinattribute true and is written
            // in full as a SpreadSkin element at the end.
            SpreadSkin s = spread.Skin;
            if (s != null)
            {
                tosetskinattribute = true;
                foreach (SpreadSkin d in DefaultSpreadSkins.Skins)
                {
                    if (object.ReferenceEquals(d, s))
                    {
                        writer.WriteAttributeString("skin", spread.Skin.Name);
                        tosetskinattribute = false;
                        break;
                    }
                }
            }
            // rowHeaderAutoWidthMax is always written, with the invariant culture.
            writer.WriteAttributeString("rowHeaderAutoWidthMax", spread.RowHeaderAutoWidthMax.ToString(invariant));
            if (spread.EnhancedShapeBehaviors != EnhancedShapeBehaviors.TextEditing)
                writer.WriteAttributeString("enhancedShapeBehaviors",
                    ((int)spread.EnhancedShapeBehaviors).ToString(invariant));

            FarPoint.Win.Spread.TitleInfo titleInfo = spread.ActiveView.j4;
            if (titleInfo != null)
            {
                OpenXmlHelper.WriteObject(writer, "titleInfo", titleInfo, null);
            }
            if (spread.ShouldSerializeHorizontalScrollBar())
            {
                OpenXmlHelper.WriteObject(writer, "horizontalScrollBar", spread.HorizontalScrollBar, null);
            }
            if (spread.ShouldSerializeVerticalScrollBar())
            {
                OpenXmlHelper.WriteObject(writer, "verticalScrollBar", spread.VerticalScrollBar, null);
            }

            if (spread.TextTipAppearance != null)
            {
                OpenXmlHelper.WriteObject(writer, "textTipAppearance", spread.TextTipAppearance, null);
            }

            {
                // Lists before initialCount are left out. The element is still written whenever
                // Count is above zero, even when no list lies past initialCount.
                var list = spread.CustomFillSeriesList;
                int nCustomSeries;
                if ((nCustomSeries = list.Count) > 0)
                {
                    writer.WriteStartElement("customFillSeriesList");
                    for (int i = list.initialCount; i < nCustomSeries; i++)
                    {
                        List<string> seriesList = list.GetCustomList(i);
                        writer.WriteStartElement("series");
                        for (int k = 0, j = seriesList.Count; k < j; k++)
                        {
                            writer.WriteElementString("item", seriesList[k]);
                        }
                        writer.WriteEndElement(); //Series Tag End.
                    }

                    writer.WriteEndElement(); //CustomFillSeriesList Tag End.
                }
            }


            if (spread.BackgroundImage != null)
            {
                OpenXmlHelper.WriteObject(writer, "backgroundImage", spread.BackgroundImage, null);
            }
            var touchZoomSnapPoints = spread.TouchZoomSnapPoints;
            if (touchZoomSnapPoints.Count > 0)
            {
                OpenXmlHelper.WriteObject(writer, "touchZoomSnapPoints", touchZoomSnapPoints, null);
            }
            if (spread.TabStripInsertTabImage != null)
            {
                OpenXmlHelper.WriteObject(writer, "tabStripInsertTabImage", spread.TabStripInsertTabImage, null);
            }

            if (spread.Tag != null)
            {
                OpenXmlHelper.WriteObject(writer, "tag", spread.Tag, null);
            }
            if (spread.TabStrip != null)
            {
                OpenXmlHelper.WriteObject(writer, "tabStrip", spread.TabStrip, null);
            }

            if (spread.CellNoteIndicatorRenderer != null)
            {
                OpenXmlHelper.WriteObject(writer, "cellNoteIndicatorRenderer", spread.CellNoteIndicatorRenderer, null);
            }

            // Each input map of the active view is written only when its ShouldSerialize method
            // returns true.
            FarPoint.Win.Spread.SpreadView spreadView = spread.ActiveView;
            if (spreadView.ShouldSerializeInputMapWhenFocusedNormal())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenFocusedNormal", spreadView.normalInputMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenAncestorOfFocusedNormal())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenAncestorOfFocusedNormal", spreadView.AncestorOfFocusedNormalMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenFocusedReadOnly())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenFocusedReadOnly", spreadView.readOnlyInputMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenAncestorOfFocusedReadOnly())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenAncestorOfFocusedReadOnly", spreadView.AncestorOfFocusedReadOnlyMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenFocusedRowMode())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenFocusedRowMode", spreadView.rowModeInputMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenAncestorOfFocusedRowMode())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenAncestorOfFocusedRowMode", spreadView.AncestorOfFocusedRowModeMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenFocusedSingleSelect())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenFocusedSingleSelect", spreadView.singleSelectInputMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenAncestorOfFocusedSingleSelect())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenAncestorOfFocusedSingleSelect", spreadView.AncestorOfFocusedSingleSelectMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenFocusedMultiSelect())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenFocusedMultiSelect", spreadView.multiSelectInputMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenAncestorOfFocusedMultiSelect())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenAncestorOfFocusedMultiSelect", spreadView.focusedMultiSelectInputMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenFocusedExtendedSelect())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenFocusedExtendedSelect", spreadView.extendedSelectInputMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenAncestorOfFocusedExtendedSelect())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenAncestorOfFocusedExtendedSelect", spreadView.ancestorExtendedFocusMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenShapeHasFocus())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenShapeHasFocus", spreadView.shapeFocusInputMap, null);
            }
            if (spreadView.ShouldSerializeInputMapWhenChildHasFocus())
            {
                OpenXmlHelper.WriteObject(writer, "inputMapWhenChildHasFocus", spreadView.childFocusInputMap, null);
            }

            // Font is the only object written with the export context; the others pass null.
            if (SpreadControl.ShouldSerializeFont())
            {
                OpenXmlHelper.WriteObject(writer, "Font", spread.Font, context);
            }

            if (spread.ShouldSerializeFocusRenderer())
            {
                OpenXmlHelper.WriteObject(writer, "FocusRenderer", spread.FocusRenderer, null);
            }

            if (tosetskinattribute)
            {
                OpenXmlHelper.WriteObject(writer, "SpreadSkin", s, null);
            }

            writer.WriteEndElement();
        }
        else base.ExportExtensionData(writer, context, extensionObject, extensionKey);
    }
    #endregion

    /// <summary>
    /// With a control, flattened-style mode means its Style legacy bit is clear; without one, the
    /// workbook's Styles decide.
    /// </summary>
    internal override bool IsFlattenStyleMode()
    {
        if (SpreadControl != null)
        {
            return (SpreadControl.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0;
        }
        else return this.Styles.IsFlattenStyles;
    }

    /// <summary>
    /// The control's behaviors when one is attached, and otherwise the DefaultLegacyBehaviors set
    /// at construction.
    /// </summary>
    internal FarPoint.Win.Spread.LegacyBehaviors EffectiveLegacyBehaviors
    {
        get
        {
            if (SpreadControl != null) return SpreadControl.LegacyBehaviors;
            return this.DefaultLegacyBehaviors;
        }
    }

    /// <summary>
    /// Clears any copy marquee on the active view. Then, for a non-null sheet and a cut or copy
    /// mode, it marks the clipboard selection, passing true for cut.
    /// </summary>
    protected override void ShowCopyingUI(GrapeCity.Spreadsheet.Worksheet sheet, GrapeCity.Spreadsheet.CutCopyMode cutCopyMode)
    {
        var spread = SpreadControl;
        if (spread != null)
        {
            var view = spread.ActiveView;
            if (view.IsCopyingSelection()) view.ResetCopySelecting();
            if (sheet != null && cutCopyMode != NoCutCopy)
            {
                ((SpreadWorksheetAdapter)sheet).View.SetClipboardSelection(cutCopyMode == CutMode, null);
            }
        }
    }
    /// <summary>
    /// Uses the control's tab back color for the view's index when it is not empty, converted to
    /// color data; otherwise it uses the base color.
    /// </summary>
    protected override GrapeCity.Spreadsheet.Color ResolveTabColor(GrapeCity.Spreadsheet.Worksheet worksheet)
    {
        var spread = SpreadControl;
        if (spread != null)
        {
            var adapter = worksheet as SpreadWorksheetAdapter;
            if (adapter != null)
            {
                int sheetIndex = spread.Sheets.IndexOf(adapter.View);
                System.Drawing.Color c = spread.TabStrip.GetTabBackColor(sheetIndex, false, false, false);
                if (!c.IsEmpty) return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(c);
            }
        }
        return base.ResolveTabColor(worksheet);
    }

    /// <summary>
    /// Legacy borders apply when a control is attached and either its BorderCollapse is not
    /// Enhanced or its workbook is not in flattened-style mode; without a control the result is
    /// false.
    /// </summary>
    protected override bool IsLegacyBorder()
    {
        return (this.SpreadControl != null) && ((this.SpreadControl.BorderCollapse != BorderCollapse.Enhanced) || !this.SpreadControl.Workbook.IsFlattenStyleMode());
    }
    internal bool IsLegacyBorderMode()
    {
        return IsLegacyBorder();
    }
    /// <summary>
    /// Runs the ShowCard action from the control's action map on the active view when the map has
    /// one.
    /// </summary>
    protected override void ShowCard()
    {
        var spread = SpreadControl;
        if (spread != null)
        {
            FarPoint.Win.Spread.Action action = spread.GetActionMap().Get(FarPoint.Win.Spread.SpreadActions.ShowCard);
            if (action != null) action.PerformAction(spread.ActiveView);
        }
    }
    /// <summary>
    /// Scrolls the active view's current row and column viewports so the cell at row, column sits
    /// at the nearest position.
    /// </summary>
    protected override void Show(int row, int column, int rowCount, int columnCount)
    {
        var spread = SpreadControl;
        if (spread != null)
        {
            var view = spread.ActiveView;
            int rowViewport = view.GetActiveRowViewportIndex();
            int columnViewport = view.GetActiveColumnViewportIndex();
            view.ShowCell(rowViewport, columnViewport,
                row, column,
                FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
        }
    }

    /// <summary>
    /// Passes the device context on when it implements IDeviceContext, and null otherwise.
    /// </summary>
    internal override GrapeCity.Native.WindowsGraphics CreateWindowsGraphics(object deviceContext)
    {
        return new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(deviceContext as System.Drawing.IDeviceContext, 0);
    }

    /// <summary>
    /// For a FarPoint StyleInfo, number-format extend data applies itself. A FarPoint cell type
    /// becomes the whole CellType when no editor or renderer is set, and otherwise only the
    /// Formatter; a plain IFormatter becomes the Formatter. Other native types are left unapplied.
    /// Styles that are not StyleInfo go to the base.
    /// </summary>
    protected override void SetNumberFormat(GrapeCity.Spreadsheet.Win.BaseStyleInfo style, ref GrapeCity.Spreadsheet.NumberFormat format)
    {
        var info = style as FarPoint.Win.Spread.StyleInfo;
        if (info != null)
        {
            GrapeCity.Spreadsheet.ICellType native = format.CellType;
            {
                var numberFormatData = native as GrapeCity.Spreadsheet.Win.ISpreadWinNumberFormatExtendData;
                if (numberFormatData != null)
                {
                    numberFormatData.ApplyNumberForrmat(style);
                    return;
                }
            }
            FarPoint.Win.Spread.CellType.ICellType cellType;
            if ((cellType = native as FarPoint.Win.Spread.CellType.ICellType) != null)
            {
                if (info.Editor == null && info.Renderer == null)
                    info.CellType = cellType;
                else info.Formatter = cellType;
                return;
            }
            FarPoint.Win.Spread.CellType.IFormatter formatter;
            if ((formatter = native as FarPoint.Win.Spread.CellType.IFormatter) != null)
            {
                info.Formatter = formatter;
                return;
            }
            return;
        }
        base.SetNumberFormat(style, ref format);
    }

    /// <summary>
    /// Looks on the control's form for a method named macroName, first with (object, EventArgs) and
    /// then with no parameters, across public, non-public, instance and static members. A match is
    /// bound as an Action delegate, to the form when it is an instance method. Otherwise the
    /// control's m_nm is asked with the name. A workbook of another type gives null.
    /// </summary>
    protected override Delegate GetMacroFunction(GrapeCity.Spreadsheet.Workbook workbook, string macroName)
    {
        var wb = workbook as RalraNoWorkbook;
        if (wb != null)
        {
            FarPoint.Win.Spread.RalraNo spreadControl = wb.SpreadControl;
            Delegate ret = null;
            System.Windows.Forms.Form form = spreadControl.FindForm();
            if (form != null)
            {
                System.Reflection.MethodInfo tp;
                if ((tp = form.GetType().GetMethod(macroName,
                    BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                    null, new Type[] { typeof(object), typeof(EventArgs) }, null)) != null)
                {
                    if (!tp.IsStatic) return tp.CreateDelegate(typeof(System.Action<object, EventArgs>), form);
                    else return tp.CreateDelegate(typeof(System.Action<object, EventArgs>));
                }
                if ((tp = form.GetType().GetMethod(macroName,
                    BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                    null, Type.EmptyTypes, null)) != null)
                {
                    if (!tp.IsStatic) return tp.CreateDelegate(typeof(System.Action), form);
                    else return tp.CreateDelegate(typeof(System.Action));
                }

            }

            return spreadControl.m_nm(macroName, ret);
        }
        return null;
    }
    /// <summary>
    /// Clears the control's sheets before the base reset, so a control must be attached.
    /// </summary>
    protected override void ResetInternal(bool resetWorkbookSet)
    {
        SpreadControl.Sheets.ClearSheets(false);
        base.ResetInternal(resetWorkbookSet);
    }

    /// <summary>
    /// Converts only properties marked as set into a StyleFormat; in flattened-style mode each
    /// converted part also raises its Applyment flag. A back color that is set but empty becomes
    /// NoFill, with no Pattern flag. A font is built when font or fore color is set, using an empty
    /// color when only the font is set. A null style gives StyleFormat.Empty.
    /// </summary>
    internal GrapeCity.Spreadsheet.StyleFormat ToStyleFormat(GrapeCity.Spreadsheet.Win.BaseStyleInfo style)
    {
        GrapeCity.Spreadsheet.StyleFormat format = GrapeCity.Spreadsheet.StyleFormat.Empty;
        if (style != null)
        {
            bool flattenStyles = IsFlattenStyleMode();

            if (style.IsBackColorSet())
            {
                if (style.BackColor.IsEmpty)
                {
                    format.Fill = GrapeCity.Spreadsheet.Fill.NoFill;
                }
                else
                {
                    format.Fill = GrapeCity.Spreadsheet.Win.SCStyleExtensions.GetFillFromBackColor(style.BackColor);
                    if (flattenStyles)
                    {
                        format.Applyment |= GrapeCity.Spreadsheet.StyleFormatApplyment.Pattern;
                    }
                }
            }
            if (style.IsBorderSet())
            {
                format.Border = style.GetSCBorder();
                if (flattenStyles)
                {
                    format.Applyment |= GrapeCity.Spreadsheet.StyleFormatApplyment.Border;
                }
            }
            GrapeCity.Spreadsheet.Color fontColor = GrapeCity.Spreadsheet.Color.Empty;
            if (style.IsForeColorSet())
            {
                fontColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(style.ForeColor);
            }

            if (style.IsFontSet() || style.IsForeColorSet())
            {
                format.Font = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToSCFont(style.Font, fontColor);
                if (flattenStyles)
                {
                    format.Applyment |= GrapeCity.Spreadsheet.StyleFormatApplyment.Font;
                }
            }

            if (style.IsFormatterSet())
            {
                // The number format is built here and placed in the format object. The applyment
                // flag is set only in flattened-style mode.
                var nf = new GrapeCity.Spreadsheet.NumberFormat(null, (GrapeCity.Spreadsheet.ICellType)style.GetNumberFormatExtendData());
                format.NumberFormat = nf;
                if (flattenStyles)
                {
                    format.Applyment |= GrapeCity.Spreadsheet.StyleFormatApplyment.NumberFormat;
                }
            }

            GrapeCity.Spreadsheet.Alignment alignment = GrapeCity.Spreadsheet.Alignment.Empty;
            bool useAlignment = false;
            if (style.IsHorizontalAlignmentSet())
            {
                alignment.HAlignment = style.GetHorizontalAlignment();
                useAlignment = true;
            }

            if (style.IsVerticalAlignmentSet())
            {
                alignment.VAlignment = style.GetVerticalAlignment();
                useAlignment = true;
            }

            if (style.IsTextIndentSet())
            {
                alignment.Indent = style.GetTextIndent();
                useAlignment = true;
            }

            if (useAlignment)
            {
                format.Alignment = alignment;
                if (flattenStyles)
                {
                    format.Applyment |= GrapeCity.Spreadsheet.StyleFormatApplyment.Alignment;
                }
            }

            if (style.IsLockedSet())
            {
                GrapeCity.Spreadsheet.CellProtection protection = GrapeCity.Spreadsheet.CellProtection.Empty;
                protection.Locked = style.Locked;
                format.Protection = protection;
                if (flattenStyles)
                {
                    format.Applyment |= GrapeCity.Spreadsheet.StyleFormatApplyment.Protection;
                }
            }

            // Extend data is attached to every result built from a non-null style, whether or not
            // any property was set.
            format.Extended = (GrapeCity.Spreadsheet.ICompositeExtendData)style.GetExtendData();
        }
        return format;
    }

    /// <summary>
    /// Print rendering uses a new VisualizerCellRenderer for each call.
    /// </summary>
    protected override GrapeCity.Spreadsheet.ICellRenderer CreateDefaultPrintRenderer()
    {
        return new VisualizerCellRenderer();
    }
}
