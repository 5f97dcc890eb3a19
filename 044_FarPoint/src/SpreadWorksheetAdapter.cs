/*
 * Connects a FarPoint SheetView to the GrapeCity worksheet model. The adapter derives from
 * SpreadWorksheet and registers itself as its own worksheet extension. The base worksheet then
 * calls back into it for row and column edits, styles, filters, outlines, autofit, printing and
 * Excel export, and it passes most of that work to the attached SheetView (View), or to the bound
 * WorksheetDataModel when no view is attached. ExportExtensionData writes the view settings as a
 * gcSheetView extension element, ImportExtensionData reads them back, and
 * SpreadsheetXmlElementType maps the written names to SheetXmlElementType codes. A counter driven
 * by SuspendUpdates and ResumeUpdates makes the insert, remove, copy, move, swap and clear Process
 * hooks return early while it is above zero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;

/// <summary>
/// The constructor adds the instance to its own Extensions collection, so one object is both the
/// worksheet and the extension whose Key is _gcSheetViewKey; Attach and Detach are empty because
/// there is nothing separate to link.
/// </summary>
internal sealed class SpreadWorksheetAdapter : GrapeCity.Spreadsheet.Win.SpreadWorksheet, IExtension<GrapeCity.Spreadsheet.Worksheet>
{
    #region ExtensionData

    /// <summary>
    /// Maps gcSheetView attribute and element names to SheetXmlElementType codes stored as int.
    /// Names are compared case-sensitively through StringComparer.Ordinal. Several keys differ from
    /// the enum member they map to: "filterBar" goes to FilterBar_Data, "celltags" to tags,
    /// "cellnotes" to notes and the "sv…" keys to the view and axis index members. Look up the name
    /// that is written, not the enum name. The 32 passed to the constructor is only an initial
    /// capacity; the dictionary grows past it as the entries are added.
    /// </summary>
    private static Dictionary<string, int> SpreadsheetXmlElementType { get; } = new Dictionary<string, int>(32, StringComparer.Ordinal)
    {
        ["allowGroup"] = (int)SheetXmlElementType.allowGroup,
        ["allowNoteEdit"] = (int)SheetXmlElementType.allowNoteEdit,
        ["autoCalculation"] = (int)SheetXmlElementType.autoCalculation,
        ["autoFilter"] = (int)SheetXmlElementType.autoFilter,
        ["autoFilterMode"] = (int)SheetXmlElementType.autoFilterMode,
        ["autoGenerateColumns"] = (int)SheetXmlElementType.autoGenerateColumns,
        ["autoSortEnhancedContextMenu"] = (int)SheetXmlElementType.autoSortEnhancedContextMenu,
        ["autoSortEnhancedMode"] = (int)SheetXmlElementType.autoSortEnhancedMode,
        ["autoSortFrozenRows"] = (int)SheetXmlElementType.autoSortFrozenRows,
        ["autoSortTrailingFrozenRows"] = (int)SheetXmlElementType.autoSortTrailingFrozenRows,
        ["columnCount"] = (int)SheetXmlElementType.columnCount,
        ["columnHeaderAutoFilterIndex"] = (int)SheetXmlElementType.columnHeaderAutoFilterIndex,
        ["columnHeaderAutoSortIndex"] = (int)SheetXmlElementType.columnHeaderAutoSortIndex,
        ["columnHeaderAutoText"] = (int)SheetXmlElementType.columnHeaderAutoText,
        ["columnHeaderAutoTextIndex"] = (int)SheetXmlElementType.columnHeaderAutoTextIndex,
        ["enableDiagonalLine"] = (int)SheetXmlElementType.enableDiagonalLine,
        ["enhancedFilterSortingMode"] = (int)SheetXmlElementType.enhancedFilterSortingMode,
        ["frozenTrailingColumnCount"] = (int)SheetXmlElementType.frozenTrailingColumnCount,
        ["frozenTrailingRowCount"] = (int)SheetXmlElementType.frozenTrailingRowCount,
        ["grayAreaBackColor"] = (int)SheetXmlElementType.grayAreaBackColor,
        ["groupingPolicy"] = (int)SheetXmlElementType.groupingPolicy,
        ["groupMaximumLevel"] = (int)SheetXmlElementType.groupMaximumLevel,
        ["groupVerticalIndent"] = (int)SheetXmlElementType.groupVerticalIndent,
        ["lockBackColor"] = (int)SheetXmlElementType.lockBackColor,
        ["lockFont"] = (int)SheetXmlElementType.lockFont,
        ["lockForeColor"] = (int)SheetXmlElementType.lockForeColor,
        ["nullBackColor"] = (int)SheetXmlElementType.nullBackColor,
        ["nullFont"] = (int)SheetXmlElementType.nullFont,
        ["nullForeColor"] = (int)SheetXmlElementType.nullForeColor,
        ["operationMode"] = (int)SheetXmlElementType.operationMode,
        ["restrictColumns"] = (int)SheetXmlElementType.restrictColumns,
        ["restrictRows"] = (int)SheetXmlElementType.restrictRows,
        ["rowCount"] = (int)SheetXmlElementType.rowCount,
        ["rowHeaderAutoText"] = (int)SheetXmlElementType.rowHeaderAutoText,
        ["rowHeaderAutoTextIndex"] = (int)SheetXmlElementType.rowHeaderAutoTextIndex,
        ["rowHeaderSelectorIndex"] = (int)SheetXmlElementType.rowHeaderSelectorIndex,
        ["selectionBackColor"] = (int)SheetXmlElementType.selectionBackColor,
        ["selectionFont"] = (int)SheetXmlElementType.selectionFont,
        ["selectionForeColor"] = (int)SheetXmlElementType.selectionForeColor,
        ["selectionPolicy"] = (int)SheetXmlElementType.selectionPolicy,
        ["selectionStyle"] = (int)SheetXmlElementType.selectionStyle,
        ["selectionUnit"] = (int)SheetXmlElementType.selectionUnit,
        ["showEditingRowSelector"] = (int)SheetXmlElementType.showEditingRowSelector,
        ["showRowSelector"] = (int)SheetXmlElementType.showRowSelector,
        ["startingColumnNumber"] = (int)SheetXmlElementType.startingColumnNumber,
        ["startingRowNumber"] = (int)SheetXmlElementType.startingRowNumber,
        ["stopUpdatingChartDataSource"] = (int)SheetXmlElementType.stopUpdatingChartDataSource,
        ["visualStyles"] = (int)SheetXmlElementType.visualStyles,
        ["allowTableCorner"] = (int)SheetXmlElementType.allowTableCorner,
        ["autoUpdateNotes"] = (int)SheetXmlElementType.autoUpdateNotes,
        ["columnFooterSheetCornerStyleName"] = (int)SheetXmlElementType.columnFooterSheetCornerStyleName,
        ["dataAllowAddNew"] = (int)SheetXmlElementType.dataAllowAddNew,
        ["dataAutoCellTypes"] = (int)SheetXmlElementType.dataAutoCellTypes,
        ["dataAutoHeadings"] = (int)SheetXmlElementType.dataAutoHeadings,
        ["dataAutoSizeColumns"] = (int)SheetXmlElementType.dataAutoSizeColumns,
        ["filterBarHeaderStyleName"] = (int)SheetXmlElementType.filterBarHeaderStyleName,
        ["groupFooterVisible"] = (int)SheetXmlElementType.groupFooterVisible,
        ["minZoomFactor"] = (int)SheetXmlElementType.minZoomFactor,
        ["rangeGroupBackgroundColor"] = (int)SheetXmlElementType.rangeGroupBackgroundColor,
        ["rangeGroupButtonStyle"] = (int)SheetXmlElementType.rangeGroupButtonStyle,
        ["serializeModels"] = (int)SheetXmlElementType.serializeModels,
        ["designname"] = (int)SheetXmlElementType.designname,
        ["activeSkin"] = (int)SheetXmlElementType.activeSkin,
        ["dataMember"] = (int)SheetXmlElementType.dataMember,
        ["dataSource"] = (int)SheetXmlElementType.dataSource,
        ["autoSortColumns"] = (int)SheetXmlElementType.autoSortColumns,
        ["groupBarInfo"] = (int)SheetXmlElementType.groupBarInfo,
        ["groupInfos"] = (int)SheetXmlElementType.groupInfos,
        ["previewRowInfo"] = (int)SheetXmlElementType.previewRowInfo,
        ["scrollingContentInfo"] = (int)SheetXmlElementType.scrollingContentInfo,
        ["tag"] = (int)SheetXmlElementType.tag,
        ["titleInfo"] = (int)SheetXmlElementType.titleInfo,
        ["horizontalGridLine"] = (int)SheetXmlElementType.horizontalGridLine,
        ["verticalGridLine"] = (int)SheetXmlElementType.verticalGridLine,
        ["printInfo"] = (int)SheetXmlElementType.printInfo,
        ["columnFooterHorizontalGridLine"] = (int)SheetXmlElementType.ColumnFooter_HorizontalGridLine,
        ["columnFooterVerticalGridLine"] = (int)SheetXmlElementType.ColumnFooter_VerticalGridLine,
        ["columnFooterSheetCornerHorizontalGridLine"] = (int)SheetXmlElementType.ColumnFooterSheetCorner_HorizontalGridLine,
        ["columnFooterSheetCornerVerticalGridLine"] = (int)SheetXmlElementType.ColumnFooterSheetCorner_VerticalGridLine,
        ["columnHeaderHorizontalGridLine"] = (int)SheetXmlElementType.ColumnHeader_HorizontalGridLine,
        ["columnHeaderVerticalGridLine"] = (int)SheetXmlElementType.ColumnHeader_VerticalGridLine,
        ["sheetCornerHorizontalGridLine"] = (int)SheetXmlElementType.SheetCorner_HorizontalGridLine,
        ["sheetCornerVerticalGridLine"] = (int)SheetXmlElementType.SheetCorner_VerticalGridLine,
        ["rowHeaderHorizontalGridLine"] = (int)SheetXmlElementType.RowHeader_HorizontalGridLine,
        ["rowHeaderVerticalGridLine"] = (int)SheetXmlElementType.RowHeader_VerticalGridLine,
        ["dataSourceName"] = (int)SheetXmlElementType.dataSourceName,
        ["rowIndexes"] = (int)SheetXmlElementType.rowIndexes,
        ["parentModel"] = (int)SheetXmlElementType.parentModel,
        ["parentRowIndex"] = (int)SheetXmlElementType.parentRowIndex,
        ["parentRelationName"] = (int)SheetXmlElementType.parentRelationName,
        ["unBoundNewRowIndex"] = (int)SheetXmlElementType.unBoundNewRowIndex,
        ["columnsBinding"] = (int)SheetXmlElementType.columnsBinding,
        ["filterBar"] = (int)SheetXmlElementType.FilterBar_Data,
        ["filterBarHorizontalGridLine"] = (int)SheetXmlElementType.FilterBar_HorizontalGridLine,
        ["filterBarVerticalGridLine"] = (int)SheetXmlElementType.FilterBar_VerticalGridLine,
        ["filterBarHeaderHorizontalGridLine"] = (int)SheetXmlElementType.FilterBarHeader_HorizontalGridLine,
        ["filterBarHeaderVerticalGridLine"] = (int)SheetXmlElementType.FilterBarHeader_VerticalGridLine,
        ["cellErrorTexts"] = (int)SheetXmlElementType.cellErrorTexts,
        ["rowErrorTexts"] = (int)SheetXmlElementType.rowErrorTexts,
        ["celltags"] = (int)SheetXmlElementType.tags,
        ["showIndicator"] = (int)SheetXmlElementType.showIndicator,
        ["allowAutoSort"] = (int)SheetXmlElementType.allowAutoSort,
        ["rowFilter"] = (int)SheetXmlElementType.rowFilter,
        ["groupDataModel"] = (int)SheetXmlElementType.groupDataModel,
        ["filterBarHeaderStyle"] = (int)SheetXmlElementType.filterBarHeaderStyle,
        ["activeRowIndex"] = (int)SheetXmlElementType.activeRowIndex,
        ["activeColumnIndex"] = (int)SheetXmlElementType.activeColumnIndex,
        ["incompatibleSelections"] = (int)SheetXmlElementType.incompatibleSelections,
        ["svRowIndexes"] = (int)SheetXmlElementType.rowViewIndexes,
        ["svColumnIndexes"] = (int)SheetXmlElementType.columnViewIndexes,
        ["svRowViewIndexes"] = (int)SheetXmlElementType.rowViewModelIndexes,
        ["svColumnViewIndexes"] = (int)SheetXmlElementType.columnViewModelIndexes,
        ["svRowColumnFormulas"] = (int)SheetXmlElementType.RowColumnFormulas,
        ["frozenTrailingStickToEdge"] = (int)SheetXmlElementType.frozenTrailingStickToEdge,
        ["cellnotes"] = (int)SheetXmlElementType.notes,
        ["viewportInfo"] = (int)SheetXmlElementType.viewportInfo,
        ["unsupportedChart"] = (int)SheetXmlElementType.unsupportedChart
    };

    /// <summary>
    /// SpreadsheetML main namespace, used by ExportPageSetup_2_HeaderFooter when it writes the
    /// pageSetup and headerFooter elements.
    /// </summary>
    private const string SpreadsheetMLNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

    /// <summary>
    /// Identifies this adapter's extension data. ImportExtensionData and ExportExtensionData act
    /// only on this key and pass every other key to the base class, and the explicit IExtension.Key
    /// property returns it.
    /// </summary>
    private static Guid _gcSheetViewKey = new Guid(0x57fb9086, 0x048c, 0x44f0, 0x82, 0x7a, 0xe0, 0x1e, 0xd1, 0x05, 0xc9, 0xdd);

    /// <summary>
    /// Shared by all instances. GetPaperSize adds an entry only when PrintInfo.GetSystemPaperSize
    /// finds a system size, so a paper size the system cannot resolve is looked up again on every
    /// call.
    /// </summary>
    private static Dictionary<GrapeCity.Spreadsheet.Printing.PaperSize, GrapeCity.Drawing.Size> paperSizeCache = new Dictionary<GrapeCity.Spreadsheet.Printing.PaperSize, GrapeCity.Drawing.Size>();

    /// <summary>
    /// Filled on the first GetOrientationDefault call from a new PrintDocument's default page
    /// settings and then reused by every sheet for the rest of the process.
    /// </summary>
    private static GrapeCity.Spreadsheet.Printing.PageOrientation? defaultOrientation = null;

    /// <summary>
    /// GenerateUniqueName appends 1, 2, 3 and so on to this prefix until the name is free.
    /// </summary>
    private static string sheetNamePrefix = "Sheet";

    /// <summary>
    /// Codes for the gcSheetView attributes and child elements. No member has the value 0. When
    /// Dictionary.TryGetValue fails it sets the code to 0, which matches no named case in the
    /// readers' switch statements; in ImportExtensionData's element loop that sends unknown
    /// elements to the default branch, which skips them.
    /// </summary>
    enum SheetXmlElementType
    {
        /// <summary>
        /// The only negative code, and the attribute switch is the only place that handles it.
        /// </summary>
        allowGroup = -1,
        allowNoteEdit = 1,
        autoCalculation = 2,
        autoFilter = 3,
        autoFilterMode = 4,
        autoGenerateColumns = 5,
        autoSortEnhancedContextMenu = 6,
        autoSortEnhancedMode = 7,
        autoSortFrozenRows = 8,
        autoSortTrailingFrozenRows = 9,
        columnCount = 10,
        columnHeaderAutoFilterIndex = 11,
        columnHeaderAutoSortIndex = 12,
        columnHeaderAutoText = 13,
        columnHeaderAutoTextIndex = 14,
        /// <summary>
        /// The numbering has gaps: 15, 16, 22 to 24, 40, 42, 57 and 59 belong to no member.
        /// </summary>
        enableDiagonalLine = 17,
        enhancedFilterSortingMode = 18,
        frozenTrailingColumnCount = 19,
        frozenTrailingRowCount = 20,
        grayAreaBackColor = 21,
        groupingPolicy = 25,
        groupMaximumLevel = 26,
        groupVerticalIndent = 27,
        lockBackColor = 28,
        lockFont = 29,
        lockForeColor = 30,
        nullBackColor = 31,
        nullFont = 32,
        nullForeColor = 33,
        operationMode = 34,
        restrictColumns = 35,
        restrictRows = 36,
        rowCount = 37,
        rowHeaderAutoText = 38,
        rowHeaderAutoTextIndex = 39,
        rowHeaderSelectorIndex = 41,
        selectionBackColor = 43,
        selectionFont = 44,
        selectionForeColor = 45,
        selectionPolicy = 46,
        selectionStyle = 47,
        selectionUnit = 48,
        showEditingRowSelector = 49,
        showRowSelector = 50,
        startingColumnNumber = 51,
        startingRowNumber = 52,
        stopUpdatingChartDataSource = 53,
        visualStyles = 54,
        allowTableCorner = 55,
        autoUpdateNotes = 56,
        columnFooterSheetCornerStyleName = 58,
        dataAllowAddNew = 60,
        dataAutoCellTypes = 61,
        dataAutoHeadings = 62,
        dataAutoSizeColumns = 63,
        filterBarHeaderStyleName = 64,
        groupFooterVisible = 65,
        minZoomFactor = 66,
        rangeGroupBackgroundColor = 67,
        rangeGroupButtonStyle = 68,
        serializeModels = 69,

        designname = 70,
        activeSkin = 71,

        dataMember = 72,
        dataSource = 73,
        autoSortColumns = 74,

        groupBarInfo = 75,
        groupInfos = 76,
        previewRowInfo = 77,
        scrollingContentInfo = 78,
        tag = 79,
        titleInfo = 80,
        horizontalGridLine = 81,
        verticalGridLine = 82,
        printInfo = 83,
        ColumnFooter_HorizontalGridLine = 84,
        ColumnFooter_VerticalGridLine = 85,
        ColumnFooterSheetCorner_HorizontalGridLine = 86,
        ColumnFooterSheetCorner_VerticalGridLine = 87,
        ColumnHeader_HorizontalGridLine = 88,
        ColumnHeader_VerticalGridLine = 89,
        SheetCorner_HorizontalGridLine = 90,
        SheetCorner_VerticalGridLine = 91,
        RowHeader_HorizontalGridLine = 92,
        RowHeader_VerticalGridLine = 93,
        dataSourceName = 94,
        rowIndexes = 95,
        parentModel = 96,
        parentRowIndex = 97,
        parentRelationName = 98,
        unBoundNewRowIndex = 99,
        columnsBinding = 100,
        /// <summary>
        /// Written and read under the name "filterBar", not under the member name.
        /// </summary>
        FilterBar_Data = 101,
        FilterBar_HorizontalGridLine = 102,
        FilterBar_VerticalGridLine = 103,
        FilterBarHeader_HorizontalGridLine = 104,
        FilterBarHeader_VerticalGridLine = 105,
        cellErrorTexts = 106,
        rowErrorTexts = 107,
        /// <summary>
        /// Written and read as "celltags"; the "notes" member below is read as "cellnotes".
        /// </summary>
        tags = 108,
        showIndicator = 109,
        allowAutoSort = 110,
        rowFilter = 111,
        groupDataModel = 112,
        filterBarHeaderStyle = 113,
        activeRowIndex = 114,
        activeColumnIndex = 115,
        incompatibleSelections = 116,
        /// <summary>
        /// The four view-index members are read from "svRowIndexes", "svColumnIndexes",
        /// "svRowViewIndexes" and "svColumnViewIndexes". They end up in SheetView.rowLayout,
        /// columnLayout, rowAxisState and columnAxisState.
        /// </summary>
        rowViewIndexes = 117,
        columnViewIndexes = 118,
        rowViewModelIndexes = 119,
        columnViewModelIndexes = 120,
        RowColumnFormulas = 121,
        frozenTrailingStickToEdge = 122,
        notes = 123,
        viewportInfo = 124,
        unsupportedChart = 125
    }

    #endregion

    /// <summary>
    /// Set by IsColorFilterPluginsAvailable and read by GetAboveCellFilteringFill,
    /// GetAboveCellFilteringFontColor and ShrinkColorFilterBoundary. Those three report no legacy
    /// conditional-format results until IsColorFilterPluginsAvailable has run for this sheet.
    /// </summary>
    private bool hasOldConditionalFormat;
    /// <summary>
    /// Backing field of BoundDataModel. The ActiveView setter replaces it with the new view's
    /// DataModel cast to WorksheetDataModel, which gives null for other model types. Setting the
    /// view to null leaves the field unchanged.
    /// </summary>
    private WorksheetDataModel worksheetDataModel;
    /// <summary>
    /// Hides the base class's View member. In this file base.View reaches the base worksheet view
    /// (SplitRow, GetSelection, SetActiveCell), and View reaches the FarPoint SheetView.
    /// </summary>
    internal new SheetView View;
    /// <summary>
    /// Returned by ViewOrFallback while View is null. Any change of ActiveView clears it.
    /// </summary>
    private object fallbackView;
    /// <summary>
    /// While true, DesignSheetName reads as an empty string. Any assignment to DesignSheetName
    /// resets it to false.
    /// </summary>
    internal bool NameHidden;
    /// <summary>
    /// Nesting depth of SuspendUpdates calls. While it is above zero, the insert and remove Should
    /// checks return false and the Process hooks return without doing anything.
    /// </summary>
    private uint suspendCount;
    internal bool NeedsRefresh;
    internal WorksheetStyleModel StyleModel;
    /// <summary>
    /// When true, OnOutlineChanged ignores expand and collapse changes (types 3 and 4) and returns
    /// before refreshing shapes.
    /// </summary>
    internal bool OutlineSuspended;
    private List<CellRange> cellRanges = new List<CellRange>();

    /// <summary>
    /// The page setup is changed only for ordinary worksheets, not sub-worksheets. It applies when
    /// the workbook has no RalraNo, or when its RalraNo does not enable ExcelCompatiblePrinting. In
    /// those cases all six margins start at 0 and the paper size is set to -1 cast to PaperSize.
    /// </summary>
    internal SpreadWorksheetAdapter(GrapeCity.Spreadsheet.Win.Factory factory, string name = null, GrapeCity.Spreadsheet.WorksheetType type = GrapeCity.Spreadsheet.WorksheetType.Worksheet, RalraNoWorkbook workbook = null)
        : base(factory, name, type)
    {
        ((ICollection<IExtension<GrapeCity.Spreadsheet.Worksheet>>)((IExtensibleObject<GrapeCity.Spreadsheet.Worksheet>)this).Extensions).Add(this);
        // Header and footer sub-worksheets keep the page setup the base constructor gave them.
        if (type != GrapeCity.Spreadsheet.WorksheetType.SubWorksheet)
        {
            RalraNo spread = workbook != null ? workbook.SpreadControl : null;
            if (spread == null || !spread.FeatureSet.ExcelCompatiblePrinting)
            {
                GrapeCity.Spreadsheet.Printing.PageSetup pageSetup = base.PageSetup;
                // The chained assignments set both header/footer margins and all four page margins
                // to 0.
                pageSetup.HeaderMargin = pageSetup.FooterMargin = 0d;
                pageSetup.TopMargin = pageSetup.BottomMargin = pageSetup.LeftMargin = pageSetup.RightMargin = 0d;
                base.PageSetup.PaperSize = (GrapeCity.Spreadsheet.Printing.PaperSize)(-1);
            }
        }
    }

    /// <summary>
    /// Changes visibility through the base method with its second flag set to true, passing notify
    /// through. Only when notify is true does it then call OnVisibleChanged, which tells the
    /// attached view about the change.
    /// </summary>
    internal void SetVisibility(GrapeCity.Spreadsheet.SheetVisibility visibility, bool notify = false)
    {
        base.ChangeVisible(visibility, true, notify, false);
        if (notify)
        {
            OnVisibleChanged(visibility);
        }
    }

    /// <summary>
    /// Needs an active view and its RalraNo. With both, the base notification runs only when the
    /// sheet becomes visible or when the root workbook does not show hidden sheets. In that case
    /// the status bar's sheet info is refreshed and the chart indicator follows a single selected
    /// chart. Every path with a RalraNo returns before the final base call. That call runs only
    /// when there is no active view or the view has no RalraNo. The last argument to the base is
    /// always false.
    /// </summary>
    protected override void AfterVisibleChanged(GrapeCity.Spreadsheet.SheetVisibility oldVisibility, GrapeCity.Spreadsheet.SheetVisibility newVisibility, bool c, bool d = true, bool e = false)
    {
        if (ActiveView != null)
        {
            RalraNo spread = View.RalraNo;
            if (spread != null)
            {
                if (newVisibility == GrapeCity.Spreadsheet.SheetVisibility.Visible || !spread.GetRootWorkbook().AreHiddenSheetsShown)
                {
                    base.AfterVisibleChanged(oldVisibility, newVisibility, c, d, false);
                    spread.StatusBar2?.RefreshSheetInfo();
                    GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = base.Drawing;
                    // The indicator is touched only when exactly one drawing object is selected
                    // and that object is a chart.
                    bool chartSelected = drawing.SelectedDrawingObjectCount == 1 && drawing.SelectedDrawingObjects[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart;
                    if (chartSelected)
                    {
                        // Becoming visible shows the indicator for the chart's AssociatedObject,
                        // cast to SpreadChart; a chart with no associated object shows nothing.
                        // Any other visibility hides the indicator.
                        if (newVisibility == GrapeCity.Spreadsheet.SheetVisibility.Visible)
                        {
                            GrapeCity.Spreadsheet.Drawing.Shape shape = drawing.SelectedDrawingObjects[0];
                            GrapeCity.Spreadsheet.Charts.ChartObject chart = (GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)shape).GraphicObject;
                            if (chart.AssociatedObject != null)
                            {
                                spread.ActiveView2.ShowChartIndicator((FarPoint.Win.Spread.Chart.SpreadChart)chart.AssociatedObject);
                                return;
                            }
                        }
                        else
                        {
                            spread.ActiveView2.HideChartIndicator();
                        }
                    }
                }
                return;
            }
        }
        base.AfterVisibleChanged(oldVisibility, newVisibility, c, d, false);
    }

    /// <summary>
    /// Only whole-column filters (Range.Row == -1) are passed to the attached view, as a hidden-row
    /// filter. Range filters, whose Row is not -1, are handled by UpdateAutoFilterState.
    /// </summary>
    protected internal override void OnColumnFilterCreated(GrapeCity.Spreadsheet.AutoFilter autoFiter, bool initColumns)
    {
        if (autoFiter.Range.Row == -1 && View != null)
        {
            View.ApplyHideRowFilter(autoFiter, initColumns);
        }
    }

    /// <summary>
    /// With notifyUI set, the base update runs with UI notification off. The UI manager is then
    /// told directly, with the Notify flag removed from category. Without notifyUI, the base method
    /// receives the arguments unchanged.
    /// </summary>
    protected override void OnRowColumnChanged(int row, int column, int rowCount, int columnCount, bool notifyUI, GrapeCity.Spreadsheet.UI.ActionCategory category = GrapeCity.Spreadsheet.UI.ActionCategory.Notify, bool g = false)
    {
        if (notifyUI)
        {
            base.OnRowColumnChanged(row, column, rowCount, columnCount, false, category, g);
            // The Notify bit is cleared so the direct NotifyUIManager call below does not carry
            // it.
            category &= ~GrapeCity.Spreadsheet.UI.ActionCategory.Notify;
            base.NotifyUIManager(row, column, rowCount, columnCount, category, true, false);
            return;
        }
        base.OnRowColumnChanged(row, column, rowCount, columnCount, notifyUI, category, g);
    }

    /// <summary>
    /// Returns true when any drawing content exists. The checks, in order, are: base drawing
    /// objects, FarPoint drawing shapes, charts, cell notes, and finally image cells recorded on a
    /// SpreadExportContext. Charts count only when there is no RalraNo or its EnhancedShapeEngine
    /// feature is on. A null or non-Spread context makes the last check false.
    /// </summary>
    internal override bool ShouldExportDrawingObjects(ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (!base.ShouldExportDrawingObjects(context) && View.DrawingContainer.Count <= 0)
        {
            // This branch is entered, so charts do not count, when a RalraNo exists without
            // EnhancedShapeEngine or when the view has no charts.
            if (View.RalraNo != null && !View.RalraNo.Features.EnhancedShapeEngine || View.Charts.Count <= 0)
            {
                if (View.NotesContainer.ContainedObjects.Count <= 0)
                {
                    return exportContext != null && exportContext.hasImageCells;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Handles range filters (Range.Row != -1) and needs an attached view. keepFilter becomes true
    /// only when the worksheet's own AutoFilter is a whole-column filter whose range does not
    /// intersect this filter. If keepFilter stays false and this filter is the worksheet's
    /// AutoFilter, the view's RowFilter is dropped and AutoFilterMode becomes RangeFilter. A
    /// RangeAutoFilter is then re-linked to the sheet view in every case.
    /// </summary>
    internal void UpdateAutoFilterState(GrapeCity.Spreadsheet.AutoFilter filter)
    {
        if (filter.Range.Row != -1 && View != null)
        {
            bool keepFilter = false;
            if (View.RowFilter != null)
            {
                if (View.Worksheet.AutoFilter != null)
                {
                    GrapeCity.Spreadsheet.Reference range = View.Worksheet.AutoFilter.Range;
                    // IsIntersected takes the range by reference, so it is copied into a local
                    // first.
                    keepFilter = range.Row == -1 && !filter.Range.IsIntersected(ref range);
                }
                if (!keepFilter && ReferenceEquals(filter, View.Worksheet.AutoFilter))
                {
                    View.RowFilter = null;
                }
            }
            if (!keepFilter && ReferenceEquals(filter, View.Worksheet.AutoFilter))
            {
                View.AutoFilterMode = AutoFilterMode.RangeFilter;
            }
            RangeAutoFilter rangeFilter = filter as RangeAutoFilter;
            if (rangeFilter != null)
            {
                rangeFilter.AssignSheetView();
            }
        }
    }

    /// <summary>
    /// Picks the FarPoint data model for a column-header, row-header or column-footer sub-worksheet
    /// by its SubType and unwraps the DefaultSheetDataModel held inside the
    /// SubDefaultSheetDataModel wrapper. Any other SubType, or a model that is not that wrapper,
    /// gives null. ReadExtension then skips the element and WriteExtension writes nothing.
    /// </summary>
    private DefaultSheetDataModel GetSubSheetDataModel(GrapeCity.Spreadsheet.SubWorksheet subSheet)
    {
        ISheetDataModel model = null;
        switch (subSheet.SubType)
        {
            case GrapeCity.Spreadsheet.WorksheetSubType.ColumnHeader:
                model = View.Models.ColumnHeaderData;
                break;
            case GrapeCity.Spreadsheet.WorksheetSubType.RowHeader:
                model = View.Models.RowHeaderData as SubDefaultSheetDataModel;
                break;
            case GrapeCity.Spreadsheet.WorksheetSubType.ColumnFooter:
                model = View.Models.ColumnFooterData as SubDefaultSheetDataModel;
                break;
        }
        // The as-cast covers the column-header case too, which is assigned above without a cast.
        SubDefaultSheetDataModel subModel = model as SubDefaultSheetDataModel;
        return subModel != null ? subModel.model : null;
    }

    /// <summary>
    /// Reads the header/footer extension that WriteExtension writes. Each child element becomes the
    /// error-text, tag or note collection of the unwrapped data model. CheckSpan resizes each
    /// collection to the model's current row and column counts. The loop stops at the first node
    /// reached by Read that is not an element, such as the parent's end tag or whitespace.
    /// </summary>
    protected override void ReadExtension(GrapeCity.Spreadsheet.SubWorksheet subSheet, XmlReader reader, ImportContext context)
    {
        DefaultSheetDataModel model = GetSubSheetDataModel(subSheet);
        if (model == null)
        {
            // Without a model the whole element is skipped. An empty element has no content to
            // skip, so the reader is left on it.
            if (!reader.IsEmptyElement)
            {
                OpenXmlHelper.IgnoreReadingElement(reader);
            }
            return;
        }

        var dictionary = SpreadsheetXmlElementType;
        while (reader.Read() && reader.NodeType == XmlNodeType.Element)
        {
            int eType;
            // A name missing from the dictionary leaves eType at 0, which matches none of the
            // cases below.
            dictionary.TryGetValue(reader.Name, out eType);
            switch (eType)
            {
                case (int)SheetXmlElementType.cellErrorTexts:
                    {
                        // A value that is not a SparseMatrix is stored as null, which replaces any
                        // earlier error texts on the model.
                        SparseMatrix cellErrorTexts = OpenXmlHelper.ReadObject(reader) as SparseMatrix;
                        if (cellErrorTexts != null)
                        {
                            CheckSpan(ref cellErrorTexts, model.RowCount, model.ColumnCount);
                        }
                        model.cellErrorTexts = cellErrorTexts;
                    }
                    break;

                case (int)SheetXmlElementType.rowErrorTexts:
                    {
                        SparseArray2 rowErrorTexts = OpenXmlHelper.ReadObject(reader) as SparseArray2;
                        if (rowErrorTexts != null)
                        {
                            CheckSpan(ref rowErrorTexts, model.RowCount);
                        }
                        model.rowErrorTexts = rowErrorTexts;
                    }
                    break;

                case (int)SheetXmlElementType.tags:
                    {
                        SparseMatrix tags = OpenXmlHelper.ReadObject(reader) as SparseMatrix;
                        if (tags != null)
                        {
                            CheckSpan(ref tags, model.RowCount, model.ColumnCount);
                        }
                        model.cellTags = tags;
                    }
                    break;

                case (int)SheetXmlElementType.notes:
                    {
                        SparseMatrix notes = OpenXmlHelper.ReadObject(reader) as SparseMatrix;
                        // CheckSpan returns at once for null, so a failed cast stores null notes
                        // without needing a separate check.
                        CheckSpan(ref notes, model.RowCount, model.ColumnCount);
                        model.cellNotes = notes;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Writes only collections that hold entries, so an untouched header adds no child elements.
    /// The element names are the ones ReadExtension looks up through the dictionary, with
    /// "celltags" and "cellnotes" mapping to tags and notes.
    /// </summary>
    protected override void WriteExtension(GrapeCity.Spreadsheet.SubWorksheet subSheet, XmlWriter writer, ExportContext context)
    {
        DefaultSheetDataModel model = GetSubSheetDataModel(subSheet);
        if (model == null)
        {
            return;
        }

        if (model.cellErrorTexts != null && model.cellErrorTexts.ElementCount != 0)
        {
            OpenXmlHelper.WriteObject(writer, "cellErrorTexts", model.cellErrorTexts, null);
        }

        if (model.rowErrorTexts != null && model.rowErrorTexts.UsedLength != 0)
        {
            OpenXmlHelper.WriteObject(writer, "rowErrorTexts", model.rowErrorTexts, null);
        }

        // Tags are copied into a new matrix of the same size. Only values whose runtime type is
        // marked serializable or implements ISerializable are kept. If none qualify, the copy is
        // empty and no celltags element is written.
        if (model.cellTags != null && model.cellTags.ElementCount != 0)
        {
            SparseMatrix buffer = model.cellTags;
            int rowIndex = -1;

            SparseMatrix dest = new SparseMatrix(buffer.Rows, buffer.Columns);
            // FindNextRow and FindNextColumn start from -1 and return -1 when no later stored
            // entry exists, so the nested loops visit only occupied cells.
            while ((rowIndex = buffer.FindNextRow(rowIndex)) != -1)
            {
                int colIndex = -1;
                while ((colIndex = buffer.FindNextColumn(rowIndex, colIndex)) != -1)
                {
                    var tag = buffer[rowIndex, colIndex];
                    if (tag != null)
                    {
                        // A null tag is skipped before the type check, which calls GetType on the
                        // value.
                        if (tag.GetType().IsSerializable || tag is System.Runtime.Serialization.ISerializable)
                        {
                            dest[rowIndex, colIndex] = tag;
                        }
                    }
                }
            }

            if (dest.ElementCount != 0)
            {
                OpenXmlHelper.WriteObject(writer, "celltags", dest, null);
            }
        }

        // Notes are written here only when the workbook's CompatibleFeatures.ShapeEngine is off.
        // Every stored entry is copied unchanged into a same-sized matrix.
        if (!((GrapeCity.Spreadsheet.Workbook)SpreadBook).CompatibleFeatures.ShapeEngine &&
            model.cellNotes != null && model.cellNotes.ElementCount != 0)
        {
            SparseMatrix buffer = model.cellNotes;
            int rowIndex = -1;

            SparseMatrix dest = new SparseMatrix(buffer.Rows, buffer.Columns);
            while ((rowIndex = buffer.FindNextRow(rowIndex)) != -1)
            {
                int colIndex = -1;
                while ((colIndex = buffer.FindNextColumn(rowIndex, colIndex)) != -1)
                {
                    dest[rowIndex, colIndex] = buffer[rowIndex, colIndex];
                }
            }

            if (dest.ElementCount != 0)
            {
                OpenXmlHelper.WriteObject(writer, "cellnotes", dest, null);
            }
        }
    }

    /// <summary>
    /// Empty override: nothing runs for this hook in the adapter.
    /// </summary>
    protected override void OnAutoFilterCreated(GrapeCity.Spreadsheet.AutoFilter filter)
    {
    }

    /// <summary>
    /// Lets the base convert frozen rows and columns into headers. During workbook import it then
    /// re-bases the view for the converted axes: the active cell and each saved selection move up
    /// by the old SplitRow and left by the old SplitColumn. Layout on the RalraNo stays suspended
    /// for the whole method. The finally block resumes it even if the conversion throws.
    /// </summary>
    internal override void ConvertFrozensToHeaders(ImportContext context, bool convertRows, bool convertColumns)
    {
        RalraNo spread = View != null && View.RalraNo != null ? View.RalraNo : null;
        try
        {
            spread?.SuspendLayout();
            // The active cell, the selections and the split position are read before the base call
            // changes them; the offsets below depend on these old values.
            int activeRow = View.ActiveRowIndex;
            int activeColumn = View.ActiveColumnIndex;
            CellRange[] selections = new CellRange[View.SelectionModel.Count];
            for (int k = 0; k < View.SelectionModel.Count; k++)
            {
                selections[k] = View.SelectionModel[k];
            }
            // base.View is the base worksheet view, which holds the split, not the FarPoint
            // SheetView.
            int splitRow = base.View.SplitRow;
            int splitColumn = base.View.SplitColumn;
            // The base conversion runs in every case. The re-basing below needs a
            // WorkbookImportContext.
            base.ConvertFrozensToHeaders(context, convertRows, convertColumns);
            WorkbookImportContext importContext = context as WorkbookImportContext;
            if (importContext != null)
            {
                int rowOffset = 0;
                int columnOffset = 0;
                if (convertRows)
                {
                    rowOffset = splitRow;
                }
                if (convertColumns)
                {
                    columnOffset = splitColumn;
                }
                if (convertRows || convertColumns)
                {
                    if (spread != null)
                    {
                        if (convertRows)
                        {
                            // For converted rows, the first viewport scrolls back to row 0.
                            // Renderers are cleared on column-header rows and cells that have
                            // style entries in the column-header sub-sheet.
                            SpreadViewportInfo viewportInfo = spread.ActiveView.GetViewportInfo(View);
                            viewportInfo.TopRow[0] = 0;
                            SubWorksheetAdapter columnHeader = View.Worksheet.ColumnHeaderSheet as SubWorksheetAdapter;
                            if (columnHeader != null)
                            {
                                GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator enumerator = GrapeCity.Spreadsheet.Win.WorksheetExtension.CreateStyleEnumerator(columnHeader, GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Rows);
                                while (enumerator.MoveNext())
                                {
                                    View.ColumnHeader.Rows[enumerator.RowIndex].Renderer = null;
                                }
                                enumerator = GrapeCity.Spreadsheet.Win.WorksheetExtension.CreateStyleEnumerator(columnHeader, GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Cells);
                                while (enumerator.MoveNext())
                                {
                                    View.ColumnHeader.Cells[enumerator.RowIndex, enumerator.ColumnIndex].Renderer = null;
                                }
                            }
                        }
                        if (convertColumns)
                        {
                            // For converted columns, the first viewport's left column goes back to
                            // 0 and row-header columns and cells with style entries lose their
                            // renderers.
                            SpreadViewportInfo viewportInfo = spread.ActiveView.GetViewportInfo(View);
                            viewportInfo.LeftColumn[0] = 0;
                            SubWorksheetAdapter rowHeader = View.Worksheet.RowHeaderSheet as SubWorksheetAdapter;
                            GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator enumerator = GrapeCity.Spreadsheet.Win.WorksheetExtension.CreateStyleEnumerator(rowHeader, GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Columns);
                            while (enumerator.MoveNext())
                            {
                                View.RowHeader.Columns[enumerator.ColumnIndex].Renderer = null;
                            }
                            enumerator = GrapeCity.Spreadsheet.Win.WorksheetExtension.CreateStyleEnumerator(rowHeader, GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Cells);
                            while (enumerator.MoveNext())
                            {
                                View.RowHeader.Cells[enumerator.RowIndex, enumerator.ColumnIndex].Renderer = null;
                            }
                        }
                    }
                    View.SelectionModel.ClearSelection();
                    // Example: active cell (5, 3) with SplitRow 2, where only rows are converted,
                    // becomes (3, 3).
                    View.ActiveColumnIndex = activeColumn - columnOffset;
                    View.ActiveRowIndex = activeRow - rowOffset;
                    for (int i = 0; i < selections.Length; i++)
                    {
                        CellRange range = selections[i];
                        // Whole-sheet selections (-1, -1) are re-added unchanged. Whole columns
                        // shift only by the column offset, and whole rows only by the row offset.
                        // Any selection that starts inside a converted band is dropped. Example
                        // with rowOffset 2: a selection at row 1 is dropped, and one at row 4 is
                        // re-added at row 2.
                        if (range.Row == -1 && range.Column == -1)
                        {
                            View.SelectionModel.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                        else if (range.Row == -1)
                        {
                            if (range.Column >= columnOffset)
                            {
                                View.SelectionModel.AddSelection(range.Row, range.Column - columnOffset, range.RowCount, range.ColumnCount);
                            }
                        }
                        else if (range.Column == -1)
                        {
                            if (range.Row >= rowOffset)
                            {
                                View.SelectionModel.AddSelection(range.Row - rowOffset, range.Column, range.RowCount, range.ColumnCount);
                            }
                        }
                        else if (range.Row >= rowOffset && range.Column >= columnOffset)
                        {
                            View.SelectionModel.AddSelection(range.Row - rowOffset, range.Column - columnOffset, range.RowCount, range.ColumnCount);
                        }
                    }
                }
            }
        }
        finally
        {
            // Runs only for the active sheet. The viewport info is read, the frozen state is
            // cached, and the same viewport info is written back with its last flag false.
            if (spread != null && View == spread.ActiveSheet)
            {
                SpreadView spreadView = spread.ActiveView2;
                SpreadViewportInfo viewportInfo = spreadView.GetViewportInfo(View);
                spreadView.CacheFrozenState(View);
                spreadView.SetViewportInfo(View, viewportInfo, false);
            }
            spread?.ResumeLayout();
        }
    }

    /// <summary>
    /// Each call needs a matching ResumeUpdates before the Process hooks act again.
    /// </summary>
    internal void SuspendUpdates()
    {
        suspendCount++;
    }

    /// <summary>
    /// The counter is decremented but never below zero, so an extra call leaves it at 0.
    /// </summary>
    internal void ResumeUpdates()
    {
        if (suspendCount > 0u)
        {
            suspendCount--;
        }
    }

    internal void CacheProtected()
    {
        base.Excel_CachedProtected();
    }

    internal void RestoreProtected()
    {
        base.Excel_RestoreProtected();
    }

    /// <summary>
    /// True only when a view with a RalraNo is attached and that RalraNo reports IsInitialized2.
    /// With no view or no RalraNo it is false.
    /// </summary>
    internal override bool deserializing
    {
        get { return View != null && View.RalraNo != null && View.RalraNo.IsInitialized2; }
    }

    /// <summary>
    /// The three header and footer properties cast the base sub-sheets to ISpreadsheet. A non-null
    /// object that does not implement it makes the cast throw.
    /// </summary>
    internal GrapeCity.Spreadsheet.ISpreadsheet ColumnHeaderSheet
    {
        get { return (GrapeCity.Spreadsheet.ISpreadsheet)base.ColumnHeader; }
    }

    internal GrapeCity.Spreadsheet.ISpreadsheet ColumnFooterSheet
    {
        get { return (GrapeCity.Spreadsheet.ISpreadsheet)base.ColumnFooter; }
    }

    internal GrapeCity.Spreadsheet.ISpreadsheet RowHeaderSheet
    {
        get { return (GrapeCity.Spreadsheet.ISpreadsheet)base.RowHeader; }
    }

    /// <summary>
    /// Returns null when the export options include IgnoreMergedCells. Otherwise the workbook
    /// collects merged references for this sheet. The sheet is located by the view's index in the
    /// SpreadControl's Sheets collection.
    /// </summary>
    internal override GrapeCity.Spreadsheet.Reference[] GetMergeCells(ExportContext context, bool b)
    {
        if ((context.Options & ExportOptions.IgnoreMergedCells) != 0)
        {
            return null;
        }
        return SpreadBook.GetMergedCellReferences(this, SpreadBook.SpreadControl.Sheets.IndexOf(View), b);
    }

    internal void CorrectRange(ref GrapeCity.Spreadsheet.Reference[] references)
    {
        base.CorrectRangeReference(ref references);
    }

    /// <summary>
    /// With a bound data source, the first non-empty row is NextNonEmptyRow(-1), a search that
    /// starts before row 0. Without a bound data source, the base worksheet answers.
    /// </summary>
    internal override int FirstNonEmptyDataSourceRow()
    {
        WorksheetDataModel model = BoundDataModel;
        if (model == null || model.DataSource == null)
        {
            return base.FirstNonEmptyDataSourceRow();
        }
        return model.NextNonEmptyRow(-1);
    }

    /// <summary>
    /// A bound data source is treated as starting at column 0.
    /// </summary>
    internal override int FirstNonEmptyDataSourceColumn()
    {
        WorksheetDataModel model = BoundDataModel;
        if (model == null || model.DataSource == null)
        {
            return base.FirstNonEmptyDataSourceColumn();
        }
        return 0;
    }

    /// <summary>
    /// The last column is the data source's column count minus 1, so a source without columns gives
    /// -1.
    /// </summary>
    internal override int LastNonEmptyDataSourceColumn()
    {
        WorksheetDataModel model = BoundDataModel;
        if (model == null || model.DataSource == null)
        {
            return base.LastNonEmptyDataSourceColumn();
        }
        return model.GetDataSourceColumnCount() - 1;
    }

    /// <summary>
    /// The last row is the data source's row count minus 1, so an empty source gives -1.
    /// </summary>
    internal override int LastNonEmptyDataSourceRow()
    {
        WorksheetDataModel model = BoundDataModel;
        if (model == null || model.DataSource == null)
        {
            return base.LastNonEmptyDataSourceRow();
        }
        return model.GetDataSourceRowCount() - 1;
    }

    /// <summary>
    /// The base search runs only when the attached view's data model is the bound
    /// WorksheetDataModel itself. For any other model, or with no view, the answer is just row - 1,
    /// which is -1 for row 0.
    /// </summary>
    public override int PreviousNonEmptyRowInColumn(int column, int row, bool c = false)
    {
        WorksheetDataModel model = BoundDataModel;
        if (View != null && ReferenceEquals(View.Models.Data, model))
        {
            return base.PreviousNonEmptyRowInColumn(column, row, c);
        }
        return row - 1;
    }

    /// <summary>
    /// Reads as an empty string while NameHidden is set. Setting the property renames the sheet
    /// only when the value differs by ordinal comparison, and it always clears NameHidden.
    /// </summary>
    internal string DesignSheetName
    {
        get
        {
            if (!NameHidden)
            {
                return this.Name;
            }
            return string.Empty;
        }
        set
        {
            // A null value makes Equals return false, so the sheet is renamed to null.
            if (!this.Name.Equals(value))
            {
                this.Name = value;
            }
            NameHidden = false;
        }
    }

    internal override string UnParseFormula(GrapeCity.CalcEngine.Expression expression, int row, int column, bool r1c1, bool e = false)
    {
        return base.UnParseFormula(expression, row, column, r1c1, e);
    }

    internal List<System.Drawing.Point> GetDependentPoints(int row, int column)
    {
        return base.GetDependents(row, column);
    }

    internal List<System.Drawing.Point> GetPrecedentPoints(int row, int column)
    {
        return base.GetPrecendent(row, column);
    }

    /// <summary>
    /// Returns the workbook's exporter from GetOrCreateExporter. The Excel export methods below
    /// cast it to JalneFenWrite for the synchronizer calls.
    /// </summary>
    private SpreadExcelBridge GetExcelBridge()
    {
        return SpreadBook.GetOrCreateExporter();
    }

    /// <summary>
    /// Copies through SpreadWinCopyTo with its last flag false. rowMap and columnMap receive the
    /// index maps that call produces.
    /// </summary>
    internal void CopyWorksheetTo(SpreadWorksheetAdapter target, out int[] rowMap, out int[] columnMap)
    {
        GrapeCity.Spreadsheet.Win.WorksheetExtension.SpreadWinCopyTo(this, target, out rowMap, out columnMap, false);
    }

    internal override void CreateCustomNameWhenClipBoardPaste(GrapeCity.CalcEngine.Expression expression, GrapeCity.Spreadsheet.Worksheet sheet)
    {
        base.CreateCustomNameWhenClipBoardPaste(expression, sheet);
    }

    internal override void RetargetReferenceSource(GrapeCity.Spreadsheet.Worksheet source, GrapeCity.Spreadsheet.Worksheet target)
    {
        base.RetargetReferenceSource(source, target);
    }

    /// <summary>
    /// Used lengths of the view's axis state arrays. The hidden-bitmap export methods treat a value
    /// above 0 as a sign that view indexes need remapping.
    /// </summary>
    internal override int ColumnViewDataLength
    {
        get { return View.columnAxisState.UsedLength; }
    }

    internal override int RowViewDataLength
    {
        get { return View.rowAxisState.UsedLength; }
    }

    /// <summary>
    /// Returns true only when the style's Editor is an ICellType and that same object is also the
    /// style's Renderer and the number format's Formatter. isEditable is then true only for
    /// hyperlink and check box cell types. Every other path returns false with isEditable false.
    /// hasCellType reports whether some cell type object is present among the inputs given.
    /// </summary>
    internal override bool HasValidCellType(object styleData, object formatData, out bool isEditable, out bool hasCellType)
    {
        CellStyleInfo styleInfo = styleData as CellStyleInfo;
        WinNumberFormatExtendData numberFormat = formatData as WinNumberFormatExtendData;
        if (styleInfo != null)
        {
            if (numberFormat != null)
            {
                FarPoint.Win.Spread.CellType.ICellType cellType;
                if ((cellType = styleInfo.Editor as FarPoint.Win.Spread.CellType.ICellType) != null)
                {
                    hasCellType = true;
                    // Both the renderer and the formatter are compared by reference with the
                    // editor.
                    if (ReferenceEquals(cellType, styleInfo.Renderer) && ReferenceEquals(cellType, numberFormat.Formatter))
                    {
                        isEditable = cellType is FarPoint.Win.Spread.CellType.HyperLinkCellType || cellType is FarPoint.Win.Spread.CellType.CheckBoxCellType;
                        return true;
                    }
                }
                else
                {
                    // The editor is not an ICellType, so with a number format only a renderer or
                    // formatter counts toward hasCellType.
                    hasCellType = styleInfo.Renderer != null || numberFormat.Formatter != null;
                }
            }
            else
            {
                hasCellType = styleInfo.Renderer != null || styleInfo.Editor != null;
            }
        }
        else
        {
            hasCellType = numberFormat != null && numberFormat.Formatter != null;
        }
        isEditable = false;
        return false;
    }

    /// <summary>
    /// Wraps the stored value of a cell that has no formula, once. Cells that already hold a
    /// WrappedValue are left alone, and so are cells in a table header or totals row.
    /// ExcelSheetImporter.TryGetCellValue decides from the style's CellEditor whether to build a
    /// wrapper. A wrapper that is built is written directly and also recorded in
    /// _cacheWrappedValues.
    /// </summary>
    internal override void SetWrappedValue(int row, int column, object style, bool d)
    {
        if (base.GetExpression(row, column) == null)
        {
            object value;
            if (!((value = base.GetValue(row, column)) is GrapeCity.Spreadsheet.Win.WrappedValue))
            {
                // The style argument has to be a CellStyleInfo; the direct cast throws for any
                // other type.
                FarPoint.Win.Spread.CellType.ICellType cellType = ((CellStyleInfo)style).CellEditor as FarPoint.Win.Spread.CellType.ICellType;
                GrapeCity.Spreadsheet.Win.WrappedValue wrapped;
                if (!base.IsCellInTableHeaderTotalsRow(row, column) && ExcelSheetImporter.TryGetCellValue(row, column, cellType, d, value, out wrapped))
                {
                    base.SetDirectValue(row, column, wrapped);
                    _cacheWrappedValues.Add(wrapped);
                }
            }
        }
    }

    /// <summary>
    /// Returns this sheet's cached XML fragments, looked up by Name with second argument 1. A
    /// result comes back only when the save flags include DocumentCaching and the workbook holds
    /// caching data. Otherwise the result is null and the cache-based export methods write nothing.
    /// </summary>
    private GrapeCity.Spreadsheet.Win.WorksheetDocumentCaching GetDocumentCaching(SpreadExportContext exportContext)
    {
        GrapeCity.Spreadsheet.Win.SpreadWorkbook workbook = SpreadBook;
        GrapeCity.Spreadsheet.Win.DocumentCaching caching = workbook.documentCaching;
        if (workbook != null && exportContext != null && (exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DocumentCaching) != 0 && caching != null)
        {
            return caching.GetSheetCaching(this.Name, 1);
        }
        return null;
    }

    /// <summary>
    /// The cache-based Export overrides share one pattern. Nothing is written for a non-Spread
    /// export context or when the DataOnly save flag is set. Otherwise the cached fragments are
    /// copied verbatim with WriteRaw. This one writes the dataConsolidate fragment.
    /// </summary>
    internal override void ExportSortState_2_DataConsolidate(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (exportContext == null)
        {
            return;
        }
        if ((exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DataOnly) == 0)
        {
            GrapeCity.Spreadsheet.Win.WorksheetDocumentCaching sheetCaching = GetDocumentCaching(exportContext);
            if (sheetCaching != null)
            {
                writer.WriteRaw(sheetCaching.dataConsolidate);
            }
        }
    }

    /// <summary>
    /// Writes the cached customSheetViews fragment under the same conditions.
    /// </summary>
    internal override void ExportCustomSheetViews(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (exportContext == null)
        {
            return;
        }
        if ((exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DataOnly) == 0)
        {
            GrapeCity.Spreadsheet.Win.WorksheetDocumentCaching sheetCaching = GetDocumentCaching(exportContext);
            if (sheetCaching != null)
            {
                writer.WriteRaw(sheetCaching.customSheetViews);
            }
        }
    }

    /// <summary>
    /// Unlike the cache-based methods, this builds page setup and header/footer from the current
    /// sheet. The synchronizer fills margins, page setup and header/footer for this sheet's index
    /// into a new CT_Worksheet. XmlSerializationWriterCT_Worksheet then writes pageSetup and
    /// headerFooter in the SpreadsheetML namespace, each only when it was filled.
    /// </summary>
    internal override void ExportPageSetup_2_HeaderFooter(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (exportContext == null)
        {
            return;
        }
        SheetViewCollection sheets = exportContext.spread.Sheets;
        if ((exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DataOnly) == 0)
        {
            SpreadExcelBridge bridge = GetExcelBridge();
            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Worksheet worksheet = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Worksheet();
            // The index comes from looking the sheet up by name in the control's Sheets
            // collection. It is narrowed to short for the synchronizer calls.
            short sheetIndex = (short)sheets.IndexOf(sheets[this.Name]);
            FarPoint.Excel.SheetViewSynchronizer.GetMargins((FarPoint.Excel.JalneFenWrite)bridge, sheetIndex, worksheet);
            FarPoint.Excel.SheetViewSynchronizer.GetPageSetup((FarPoint.Excel.JalneFenWrite)bridge, sheetIndex, worksheet);
            FarPoint.Excel.SheetViewSynchronizer.GetHeaderAndFooter((FarPoint.Excel.JalneFenWrite)bridge, sheetIndex, worksheet);
            Microsoft.Xml.Serialization.GeneratedAssembly.XmlSerializationWriterCT_Worksheet xmlWriter = new Microsoft.Xml.Serialization.GeneratedAssembly.XmlSerializationWriterCT_Worksheet();
            xmlWriter.XmlWriter = writer;
            if (worksheet.pageSetup != null)
            {
                // The writer is pointed at the caller's XmlWriter, so the elements go into the
                // worksheet part being written.
                xmlWriter.Write86_CT_PageSetup("pageSetup", SpreadsheetMLNamespace, worksheet.pageSetup, false, false);
            }
            if (worksheet.headerFooter != null)
            {
                xmlWriter.Write87_CT_HeaderFooter("headerFooter", SpreadsheetMLNamespace, worksheet.headerFooter, false, false);
            }
        }
    }

    /// <summary>
    /// Writes the cached protectedRanges fragment and then the scenarios fragment.
    /// </summary>
    internal override void ExportProtectedRanges_2_Scenarios(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (exportContext == null)
        {
            return;
        }
        if ((exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DataOnly) == 0)
        {
            GrapeCity.Spreadsheet.Win.WorksheetDocumentCaching sheetCaching = GetDocumentCaching(exportContext);
            if (sheetCaching != null)
            {
                writer.WriteRaw(sheetCaching.protectedRanges);
                writer.WriteRaw(sheetCaching.scenarios);
            }
        }
    }

    /// <summary>
    /// Writes four cached fragments in a fixed order: customProperties, cellWatches, ignoredErrors,
    /// smartTags.
    /// </summary>
    internal override void ExportRowBreaks_2_SmartTags(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (exportContext == null)
        {
            return;
        }
        SheetViewCollection sheets = exportContext.spread.Sheets;
        if ((exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DataOnly) == 0)
        {
            GetExcelBridge();
            sheets.IndexOf(sheets[this.Name]);
            GrapeCity.Spreadsheet.Win.WorksheetDocumentCaching sheetCaching = GetDocumentCaching(exportContext);
            if (sheetCaching != null)
            {
                writer.WriteRaw(sheetCaching.customProperties);
                writer.WriteRaw(sheetCaching.cellWatches);
                writer.WriteRaw(sheetCaching.ignoredErrors);
                writer.WriteRaw(sheetCaching.smartTags);
            }
        }
    }

    /// <summary>
    /// Exports drawing objects through WorkbookSynchronizer.ExportDrawingObjects. The export
    /// context's running style, sheet and format indexes, row and column offsets and page count are
    /// passed by reference, so the next sheet continues from the updated values. With document
    /// caching, the cached drawing ids, relation start index and drawing markup travel in a
    /// DocumentCachingInfo; without it the info is null. hasDrawing stays false unless the
    /// synchronizer sets it.
    /// </summary>
    internal override void ExportDrawing_2_DrawingHF(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.IO.Packaging.PackagePart drawingPart, ExportContext context, out bool hasDrawing)
    {
        hasDrawing = false;
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (exportContext == null)
        {
            return;
        }
        if ((exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DataOnly) == 0)
        {
            SheetViewCollection sheets = exportContext.spread.Sheets;
            SpreadExcelBridge bridge = GetExcelBridge();
            GrapeCity.Spreadsheet.Win.SpreadWorkbook workbook = SpreadBook;
            DocumentCachingStore caching = (DocumentCachingStore)workbook.documentCaching;
            short sheetIndex = (short)sheets.IndexOf(sheets[this.Name]);
            if (workbook != null && (exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DocumentCaching) != 0 && caching != null)
            {
                GrapeCity.Spreadsheet.Win.WorksheetDocumentCaching sheetCaching = workbook.documentCaching.GetSheetCaching(this.Name, 1);
                if (sheetCaching != null)
                {
                    FarPoint.Excel.WorkbookSynchronizer.DocumentCachingInfo cachingInfo = new FarPoint.Excel.WorkbookSynchronizer.DocumentCachingInfo();
                    // isMainPart is true when no separate drawing part is given or the context has
                    // no package part. Only then is the cached filter-object VML stream taken. It
                    // is removed from the cache, so a later call for the same sheet index no
                    // longer finds it.
                    bool isMainPart = drawingPart == null || context.ContextPackagePart == null;
                    if (isMainPart && caching.cacheHaveFilterObjectStream != null && caching.cacheHaveFilterObjectStream.ContainsKey(sheetIndex))
                    {
                        cachingInfo.oldVmStream = caching.cacheHaveFilterObjectStream[sheetIndex];
                        cachingInfo.VmDrawingUri = caching.cacheHaveFilterObjectList[sheetIndex];
                        caching.cacheHaveFilterObjectStream.Remove(sheetIndex);
                    }
                    // UrisByIndex and StreamsByIndex are read with the same sheet index after the
                    // check on DrawingsByIndex, without a check of their own.
                    if (caching.DrawingsByIndex != null && caching.DrawingsByIndex.ContainsKey(sheetIndex))
                    {
                        cachingInfo.DrawingUri = caching.UrisByIndex[sheetIndex];
                        cachingInfo.openingCtDrawing = caching.DrawingsByIndex[sheetIndex];
                        cachingInfo.oldDrawingstream = caching.StreamsByIndex[sheetIndex];
                    }
                    // The old drawing ids and relation start index come from the sheet cache
                    // whether or not a cached drawing stream was found.
                    cachingInfo.oldDrawingId = sheetCaching.drawingId;
                    cachingInfo.oldVmlDrawingId = sheetCaching.legacyDrawingId;
                    cachingInfo.startRelationIndex = sheetCaching.startRelationIndex;
                    cachingInfo.drawing = sheetCaching.drawing;
                    cachingInfo.legacyDrawing = sheetCaching.legacyDrawing;
                    FarPoint.Excel.WorkbookSynchronizer.ExportDrawingObjects((FarPoint.Excel.JalneFenWrite)bridge, writer, sheetIndex, context, part, drawingPart, writer, exportContext.SaveFlags, ref exportContext.styleIndex, ref exportContext.sheetIndex, ref exportContext.formatIndex, out hasDrawing, ref exportContext.rowOffset, ref exportContext.columnOffset, ref exportContext.pageCount, cachingInfo);
                    // The header/footer drawing fragments are written only when no separate
                    // drawing part is given.
                    if (drawingPart == null)
                    {
                        writer.WriteRaw(sheetCaching.legacyDrawingHF);
                        writer.WriteRaw(sheetCaching.drawingHF);
                    }
                }
            }
            else
            {
                FarPoint.Excel.WorkbookSynchronizer.ExportDrawingObjects((FarPoint.Excel.JalneFenWrite)bridge, writer, sheetIndex, context, part, drawingPart, writer, exportContext.SaveFlags, ref exportContext.styleIndex, ref exportContext.sheetIndex, ref exportContext.formatIndex, out hasDrawing, ref exportContext.rowOffset, ref exportContext.columnOffset, ref exportContext.pageCount, null);
            }
            // After the drawing export, each defined name produced by the bridge that the workbook
            // does not have at workbook scope is created and then hidden.
            System.Collections.ArrayList definedNames = FarPoint.Excel.WorkbookSynchronizer.GetDefineName((FarPoint.Excel.JalneFenWrite)bridge, exportContext.SaveFlags);
            if (definedNames != null && definedNames.Count > 0)
            {
                for (int i = 0; i < definedNames.Count; i++)
                {
                    FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_DefinedName definedName = definedNames[i] as FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_DefinedName;
                    if (((GrapeCity.Spreadsheet.WorkbookBase)SpreadBook).Names[definedName.name, (GrapeCity.Spreadsheet.IWorksheet)null] == null)
                    {
                        GrapeCity.Spreadsheet.IName name = GrapeCity.Spreadsheet.SpreadsheetHelper.CreateDefinedName(SpreadBook, definedName.name, definedName.Value);
                        name.Visible = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the cached oleObjects fragment and then the controls fragment.
    /// </summary>
    internal override void ExportOleObjects_2_Controls(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (exportContext == null)
        {
            return;
        }
        SheetViewCollection sheets = exportContext.spread.Sheets;
        if ((exportContext.SaveFlags & FarPoint.Excel.ExcelSaveFlags.DataOnly) == 0)
        {
            GetExcelBridge();
            sheets.IndexOf(sheets[this.Name]);
            GrapeCity.Spreadsheet.Win.WorksheetDocumentCaching sheetCaching = GetDocumentCaching(exportContext);
            if (sheetCaching != null)
            {
                writer.WriteRaw(sheetCaching.oleObjects);
                writer.WriteRaw(sheetCaching.controls);
            }
        }
    }

    /// <summary>
    /// Runs the drawing export with a null sheet part and the given part as the drawing part.
    /// isMainPart then depends only on context.ContextPackagePart, and the header/footer fragments
    /// are not written. hasDrawing is discarded.
    /// </summary>
    protected override void OnBeforeExportDrawingObjects(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        if (exportContext == null)
        {
            return;
        }
        bool hasDrawing;
        ExportDrawing_2_DrawingHF(writer, null, part, context, out hasDrawing);
    }

    /// <summary>
    /// Runs only when context.CustomData is a tuple of two objects plus a dictionary. Any other
    /// CustomData leaves the context untouched. When the CT_Drawing1 in Item1 has any absolute,
    /// one-cell or two-cell anchors, it is serialized with the xdr prefix and only the anchor
    /// elements are written raw, without the wsDr wrapper. CustomData is then set to Item2.
    /// </summary>
    protected override void OnAfterExportDrawingObjects(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, ExportContext context)
    {
        var customData = context.CustomData as Tuple<object, object, Dictionary<string, Tuple<string, object>>>;
        if (customData != null)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Drawing1 drawing = customData.Item1 as FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Drawing1;
            bool hasAnchors = (drawing.absoluteAnchor != null && drawing.absoluteAnchor.Length != 0)
                || (drawing.oneCellAnchor != null && drawing.oneCellAnchor.Length != 0)
                || (drawing.twoCellAnchor != null && drawing.twoCellAnchor.Length != 0);
            if (hasAnchors)
            {
                System.IO.Stream stream = FarPoint.Excel.ExcelXMLHelpers.CreateStreamFromObject(drawing, typeof(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Drawing1), "xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
                {
                    string xml = streamReader.ReadToEnd();
                    // start ends up as the largest of the first positions of each anchor kind that
                    // is set. end is the position of the closing wsDr tag. Example: with
                    // "<xdr:twoCellAnchor" first at 120 and "</xdr:wsDr>" at 900, the characters
                    // from 120 up to 899 are written.
                    int start = 0;
                    int end = xml.IndexOf("</xdr:wsDr>");
                    if (drawing.absoluteAnchor != null)
                    {
                        start = Math.Max(start, xml.IndexOf("<xdr:absoluteAnchor"));
                    }
                    if (drawing.oneCellAnchor != null)
                    {
                        start = Math.Max(start, xml.IndexOf("<xdr:oneCellAnchor"));
                    }
                    if (drawing.twoCellAnchor != null)
                    {
                        start = Math.Max(start, xml.IndexOf("<xdr:twoCellAnchor"));
                    }
                    // Nothing is written when start is not before end. That includes the case
                    // where the closing tag is not found, because IndexOf then returns -1.
                    if (start < end)
                    {
                        xml = xml.Substring(start, end - start);
                        writer.WriteRaw(xml);
                    }
                }
            }
            // Restored whether or not anchors were written.
            context.CustomData = customData.Item2;
        }
    }

    /// <summary>
    /// The context must be a SpreadExportContext. The color is the BackColor of this sheet's entry
    /// in the control's tab strip, at the sheet's index in Sheets, converted to GrapeCity color
    /// data.
    /// </summary>
    internal override GrapeCity.Spreadsheet.Color GetTabColor(ExportContext context)
    {
        SpreadExportContext exportContext = context as SpreadExportContext;
        SheetViewCollection sheets = exportContext.spread.Sheets;
        SheetView sheet = sheets[this.Name];
        int index = sheets.IndexOf(sheet);
        return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(sheet.RalraNo.TabStrip[index].BackColor);
    }

    /// <summary>
    /// Copies the cell's parse format and format provider from the base worksheet into formatters
    /// that implement IParseFormatSupport. Other formatters are left untouched.
    /// </summary>
    internal override void Export_AdjustFormatterParseInfo(int row, int column, object formatter)
    {
        IParseFormatSupport support = formatter as IParseFormatSupport;
        if (support != null)
        {
            string format = string.Empty;
            IFormatProvider provider;
            base.GetParseFormat(row, column, out format, out provider);
            support.SetParseFormat(row, column, format, provider);
        }
    }

    /// <summary>
    /// Decides whether color filtering uses legacy conditional formats. The answer is true only
    /// when the view's style model is a DefaultSheetStyleModel that also implements
    /// IConditionalFormatSupport and reports HaveOldConditionalFormat. The result is stored in
    /// hasOldConditionalFormat for the three color-filter helpers below.
    /// </summary>
    internal override bool IsColorFilterPluginsAvailable()
    {
        IConditionalFormatSupport support = View.StyleModel as IConditionalFormatSupport;
        hasOldConditionalFormat = support != null && View.StyleModel is DefaultSheetStyleModel && ((DefaultSheetStyleModel)View.StyleModel).HaveOldConditionalFormat();
        return hasOldConditionalFormat;
    }

    /// <summary>
    /// Evaluates the cell's value against the legacy conditional formats. A matching style with a
    /// back color becomes a solid fill using that color for both fill colors. No match, or
    /// hasOldConditionalFormat false, gives Fill.Empty.
    /// </summary>
    internal override GrapeCity.Spreadsheet.Fill GetAboveCellFilteringFill(int row, int column)
    {
        object value = View.DataModel.GetValue(row, column);
        if (hasOldConditionalFormat)
        {
            NamedStyle style = (View.StyleModel as IConditionalFormatSupport).GetValidConditionalFormat(row, column, value, View.DataModel);
            if ((object)style != null && style.IsBackColorSet())
            {
                GrapeCity.Spreadsheet.Color color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(style.BackColor);
                return new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, color, color);
            }
        }
        return GrapeCity.Spreadsheet.Fill.Empty;
    }

    /// <summary>
    /// Same evaluation as the fill helper, but returns the matching style's fore color, or
    /// Color.Empty.
    /// </summary>
    internal override GrapeCity.Spreadsheet.Color GetAboveCellFilteringFontColor(int row, int column)
    {
        object value = View.DataModel.GetValue(row, column);
        if (hasOldConditionalFormat)
        {
            NamedStyle style = (View.StyleModel as IConditionalFormatSupport).GetValidConditionalFormat(row, column, value, View.DataModel);
            if ((object)style != null && style.IsForeColorSet())
            {
                return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(style.ForeColor);
            }
        }
        return GrapeCity.Spreadsheet.Color.Empty;
    }

    /// <summary>
    /// With legacy formats, the style model narrows startRow and endRow for the column. If startRow
    /// comes back as int.MaxValue no row matched and the result is false. Without legacy formats,
    /// both bounds are set to int.MaxValue and false is returned.
    /// </summary>
    internal override bool ShrinkColorFilterBoundary(int column, ref int startRow, ref int endRow)
    {
        if (hasOldConditionalFormat)
        {
            WorksheetStyleModel model = View.StyleModel as WorksheetStyleModel;
            model.OldConditionalFormatShrinkBoundary(column, ref startRow, ref endRow);
            if (startRow == int.MaxValue)
            {
                return false;
            }
            return true;
        }
        startRow = endRow = int.MaxValue;
        return false;
    }

    /// <summary>
    /// Tries Sheet1, Sheet2 and so on, and returns the first name that is neither excludedName nor
    /// an existing sheet in SpreadBook. Example: excludedName "Sheet1" and an existing "Sheet2"
    /// give "Sheet3". The check against excludedName is an ordinal, case-sensitive Equals.
    /// </summary>
    internal string GenerateUniqueName(string excludedName)
    {
        int index = 0;
        string name;
        do
        {
            name = string.Concat(sheetNamePrefix, (index + 1).ToString());
            index++;
        } while (name.Equals(excludedName) || SpreadBook[name] != null);
        return name;
    }

    /// <summary>
    /// Null when the base workbook is not a RalraNoWorkbook.
    /// </summary>
    public RalraNoWorkbook SpreadBook
    {
        get { return base.Workbook as RalraNoWorkbook; }
    }

    /// <summary>
    /// Null when the base workbook set is not an AppWorkbookSet. The Process hooks use it to reach
    /// WinUIManager.
    /// </summary>
    public AppWorkbookSet BookSet
    {
        get { return base.WorkbookSet as AppWorkbookSet; }
    }

    /// <summary>
    /// Normally follows the attached view, through the ActiveView setter, but can also be set
    /// directly. When no view is attached, the Process hooks and the data-source row/column queries
    /// use it.
    /// </summary>
    public WorksheetDataModel BoundDataModel
    {
        get { return worksheetDataModel; }
        internal set { worksheetDataModel = value; }
    }

    /// <summary>
    /// The base layout manager. OnAfterMerged uses it to find merged cells, and
    /// UpdateLinearRangeAxisManager reads its ignoreUpdateLinearManager switch.
    /// </summary>
    public GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager SpreadLayout
    {
        get { return base.LayoutManager; }
    }

    /// <summary>
    /// Assigning a different view refreshes BoundDataModel from that view's DataModel and drops the
    /// fallback object. Assigning null leaves the previous BoundDataModel in place. Assigning the
    /// current view again does nothing.
    /// </summary>
    public SheetView ActiveView
    {
        get { return View; }
        set
        {
            if (View != value)
            {
                View = value;
                if (View != null)
                {
                    worksheetDataModel = View.DataModel as WorksheetDataModel;
                }
                fallbackView = null;
            }
        }
    }

    /// <summary>
    /// Returns View when one is attached, otherwise the stored fallback. Setting the property only
    /// stores the fallback, and the next change of ActiveView clears it.
    /// </summary>
    internal object ViewOrFallback
    {
        get
        {
            if (View != null)
            {
                return View;
            }
            return fallbackView;
        }
        set { fallbackView = value; }
    }

    /// <summary>
    /// The SheetCfManager from CreateFormatConditions. Null when the base holds a format-conditions
    /// object of another type.
    /// </summary>
    public SheetCfManager FormatConditionSet
    {
        get { return base.FormatConditions as SheetCfManager; }
    }

    public List<CellRange> CellRangeList
    {
        get { return cellRanges; }
    }

    /// <summary>
    /// The base calls this factory to get the storage that serves cell data; here it is a
    /// CustomWorksheetDataStorage tied to this adapter.
    /// </summary>
    protected override GrapeCity.Spreadsheet.Win.SpreadWorksheetDataStorage CreateWorksheetDataStorage()
    {
        return new CustomWorksheetDataStorage(this);
    }

    internal override GrapeCity.Spreadsheet.FormatConditions CreateFormatConditions()
    {
        return new SheetCfManager(this);
    }

    /// <summary>
    /// Returns int.MinValue when no style model is attached, otherwise the model's id for the row.
    /// </summary>
    internal override int GetAlternatingRowStyleId(int row)
    {
        WorksheetStyleModel model = StyleModel;
        if (model != null)
        {
            return model.GetAlternatingRowStyleId(row);
        }
        return int.MinValue;
    }

    /// <summary>
    /// 0 alternating rows when no style model is attached.
    /// </summary>
    internal override int AlternatingRowCount
    {
        get
        {
            WorksheetStyleModel model = StyleModel;
            if (model != null)
            {
                return model.AltRowCount;
            }
            return 0;
        }
    }

    internal override int GetFilteredStyleId(int row)
    {
        return StyleModel.GetFilteredRowFormatInternal(row);
    }

    /// <summary>
    /// Maps a style id through the style model. Without a model, the id is returned unchanged.
    /// </summary>
    internal override int GetStyleId(int styleId)
    {
        WorksheetStyleModel model = StyleModel;
        if (model != null)
        {
            return model.GetStyleId(styleId);
        }
        return styleId;
    }

    internal override bool HasBackgroundImage()
    {
        return View != null && View.BackgroundImage != null;
    }

    /// <summary>
    /// int.MinValue when no style model is attached.
    /// </summary>
    internal override int GetParentStyleId()
    {
        WorksheetStyleModel model = StyleModel;
        if (model != null)
        {
            return model.GetParentStyleId();
        }
        return int.MinValue;
    }

    /// <summary>
    /// The order matters for the caches. The base sheet-style cache is cleared and the parent style
    /// removed before the style model recomputes its parent id. Only then is the named-style change
    /// stamp recorded, so HasCachedStyleData compares against the stamp taken after the update.
    /// </summary>
    internal override void UpdateParentStyleId()
    {
        base.ClearCachedSheetStyle(false);
        ClearParentStyle();
        WorksheetStyleModel model = StyleModel;
        if (model != null)
        {
            model.UpdateParentStyleId();
        }
        CachedNamedStyleVersion();
    }

    /// <summary>
    /// SuspendFilter on the style model is set here and cleared by ResumeFilter. HasFilterStyle
    /// reports false while it is set. Without a style model, both calls do nothing.
    /// </summary>
    internal override void SuspendFilter()
    {
        WorksheetStyleModel model = StyleModel;
        if (model != null)
        {
            model.SuspendFilter = true;
        }
    }

    internal override void ResumeFilter()
    {
        WorksheetStyleModel model = StyleModel;
        if (model != null)
        {
            model.SuspendFilter = false;
        }
    }

    /// <summary>
    /// versionChanged is true when NamedStyleCollection.ChangeStamp has moved since the last
    /// CachedNamedStyleVersion call. Cached data counts as present only when the stamp is unchanged
    /// and _cachedSheetStyleId is not -1.
    /// </summary>
    internal override bool HasCachedStyleData(out bool versionChanged)
    {
        versionChanged = _cachedNamedStyleVersion != NamedStyleCollection.ChangeStamp;
        return !versionChanged && _cachedSheetStyleId != -1;
    }

    internal override void CachedNamedStyleVersion()
    {
        _cachedNamedStyleVersion = NamedStyleCollection.ChangeStamp;
    }

    /// <summary>
    /// Non-null extendData must be a SpreadWinExtendData, because the cast throws otherwise; its
    /// parent name is returned. Null gives an empty string.
    /// </summary>
    internal override string GetParentName(object extendData)
    {
        if (extendData != null)
        {
            return ((GrapeCity.Spreadsheet.Win.SpreadWinExtendData)extendData).GetParent();
        }
        return string.Empty;
    }

    /// <summary>
    /// Detaches the adapter from the FarPoint side. Default named styles are cleared, then the
    /// view, the fallback object and the style model, and the data manager is disposed last.
    /// BoundDataModel keeps its value, because setting ActiveView to null does not reset it.
    /// </summary>
    internal void ReleaseResources()
    {
        base.ClearDefaultNamedStyles(false);
        ActiveView = null;
        ViewOrFallback = null;
        StyleModel = null;
        ((GrapeCity.Spreadsheet.Data.DataManagerBase)base.DataManager).Dispose();
    }

    /// <summary>
    /// Resources are released before the base delete runs and raises its notifications.
    /// </summary>
    internal void DeleteSheet(bool notify = true)
    {
        ReleaseResources();
        base.Delete(notify);
    }

    /// <summary>
    /// These two mappings call ActiveView without a null check, so they need an attached view.
    /// </summary>
    internal override int GetViewRowFromModelRow(int row)
    {
        return ActiveView.GetViewRowFromModelRow(row);
    }

    internal override int GetViewColumnFromModelColumn(int column)
    {
        return ActiveView.GetViewColumnFromModelColumn(column);
    }

    /// <summary>
    /// Passed to the view only when one is attached.
    /// </summary>
    internal override void InvalidateRowFilter(bool a, bool b)
    {
        if (View != null)
        {
            View.InvalidateRowFilter(a, b);
        }
    }

    /// <summary>
    /// True when the view's data model is a GroupDataModel. ImportExtensionData builds one around
    /// the current data model when it reads groupDataModel.
    /// </summary>
    internal override bool IsTargetOfGroupDataModel()
    {
        return View != null && View.DataModel is GroupDataModel;
    }

    /// <summary>
    /// Writes newStyleId only when it differs from oldStyleId, and chooses the target by model
    /// kind. A GroupStyleModel writes into its Target worksheet style model. A WorksheetStyleModel
    /// is written directly. A SubDefaultSheetStyleModel is written and raises CellsUpdated. With
    /// fireEvent false the change events are suppressed. The group and worksheet branches return
    /// right after firing.
    /// </summary>
    internal void ApplyStyleId(int row, int column, int oldStyleId, int newStyleId, ISheetStyleModel styleModel, bool isGroupModel, int g = -1, bool h = false, bool i = false, bool fireEvent = true)
    {
        if (oldStyleId != newStyleId)
        {
            WorksheetStyleModel worksheetStyleModel = styleModel as WorksheetStyleModel;
            if (isGroupModel)
            {
                GroupStyleModel groupStyleModel = (GroupStyleModel)styleModel;
                worksheetStyleModel = groupStyleModel.Target as WorksheetStyleModel;
                // Negative rows, and group models without a mapper, use the row as given.
                if (row <= -1 || !groupStyleModel.IsMapped())
                {
                    worksheetStyleModel.SetStyleId(row, column, newStyleId, i);
                }
                else
                {
                    // When the mapping gives no model row, MapGroupIndex sets both row and column
                    // to -1. The write is then skipped, but the change event below still fires
                    // with -1 and -1.
                    MapGroupIndex(ref row, ref column, styleModel as GroupStyleModel);
                    if (row >= 0)
                    {
                        worksheetStyleModel.SetStyleId(row, column, newStyleId, i);
                    }
                }
                if (fireEvent)
                {
                    worksheetStyleModel.FireChangedEvent(row, column, true, h, g, 1, 1);
                    return;
                }
            }
            else if (worksheetStyleModel != null)
            {
                worksheetStyleModel.SetStyleId(row, column, newStyleId, i);
                if (fireEvent)
                {
                    worksheetStyleModel.FireChangedEvent(row, column, true, h, g, 1, 1);
                    return;
                }
            }
            else
            {
                SubDefaultSheetStyleModel subStyleModel;
                if ((subStyleModel = styleModel as SubDefaultSheetStyleModel) != null)
                {
                    subStyleModel.SetStyleId(row, column, newStyleId, i);
                    if (fireEvent)
                    {
                        subStyleModel.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts a group view row into a model row through the model's mapper. Mapper results -1 and
    /// -2 both become row -1 and column -1. A null or unmapped model leaves both arguments
    /// unchanged.
    /// </summary>
    internal void MapGroupIndex(ref int row, ref int column, GroupStyleModel model)
    {
        if (model != null && model.IsMapped())
        {
            row = ((IMapperSupport)model).Mapper.GetIndex(row);
            if (row == -1 || row == -2)
            {
                row = -1;
                column = -1;
            }
        }
    }

    /// <summary>
    /// Returns true to stop inserting rows when the view finds a conflict between frozen rows and
    /// merged cells. While updates are suspended, or with no view, inserting is never stopped.
    /// message and exceptionType are always null from this method.
    /// </summary>
    internal override bool ShouldStopInsertRows(int row, int count, out string message, out Type exceptionType)
    {
        SheetView view = View;
        message = null;
        exceptionType = null;
        if (suspendCount > 0u)
        {
            return false;
        }
        return view != null && view.HasFrozenRowMergeConflict(row, count);
    }

    /// <summary>
    /// Same rules as for rows, using the view's frozen-column merge check.
    /// </summary>
    internal override bool ShouldStopInsertColumns(int column, int count, out string message, out Type exceptionType)
    {
        SheetView view = View;
        message = null;
        exceptionType = null;
        if (suspendCount > 0u)
        {
            return false;
        }
        return view != null && view.HasFrozenColumnMergeConflict(column, count);
    }

    /// <summary>
    /// Removal is stopped when the view's PrepareRemoveColumns returns true. The same suspension
    /// and no-view rules apply; the row version below uses PrepareRemoveRows.
    /// </summary>
    internal override bool ShouldStopRemoveColumns(int column, int count, out string message, out Type exceptionType)
    {
        SheetView view = View;
        message = null;
        exceptionType = null;
        if (suspendCount > 0u)
        {
            return false;
        }
        return view != null && view.PrepareRemoveColumns(column, count);
    }

    internal override bool ShouldStopRemoveRows(int row, int count, out string message, out Type exceptionType)
    {
        SheetView view = View;
        message = null;
        exceptionType = null;
        if (suspendCount > 0u)
        {
            return false;
        }
        return view != null && view.PrepareRemoveRows(row, count);
    }

    /// <summary>
    /// Unlike the insert and remove checks, this ignores suspension. The view's
    /// TryGetCellEditorInfo both makes the decision and fills message and exceptionType; with no
    /// view the result is false with both null.
    /// </summary>
    internal override bool ShouldStopSwap(int a, int b, int c, int d, int e, int f, GrapeCity.Spreadsheet.ManipulationOptions options, out string message, out Type exceptionType)
    {
        SheetView view = View;
        message = null;
        exceptionType = null;
        return view != null && view.TryGetCellEditorInfo(a, b, c, d, e, f, out message, out exceptionType);
    }

    /// <summary>
    /// With a view, the active editing UI is closed first and the view performs the insert. Only
    /// with no view does the bound data model shift its rows itself and raise RowsAdded, with -1
    /// for the column and the column count.
    /// </summary>
    internal override void ProcessInsertRows(int row, int count)
    {
        if (suspendCount > 0u)
        {
            return;
        }
        SheetView view = View;
        WorksheetDataModel model = BoundDataModel;
        if (view != null)
        {
            BookSet.WinUIManager?.CloseActiveUI(false, true, true);
            view.OnRowsInserted(row, count);
            return;
        }
        if (model != null)
        {
            model.ProcessInsertRows(row, count);
            model.RaiseChanged(row, -1, count, -1, SheetDataModelEventType.RowsAdded);
        }
    }

    /// <summary>
    /// Same shape as the row insert. The last argument to CloseActiveUI is false here, where the
    /// row version passes true.
    /// </summary>
    internal override void ProcessInsertColumns(int column, int count)
    {
        if (suspendCount > 0u)
        {
            return;
        }
        SheetView view = View;
        WorksheetDataModel model = BoundDataModel;
        if (view != null)
        {
            BookSet.WinUIManager?.CloseActiveUI(false, true, false);
            view.OnColumnsInserted(column, count);
            return;
        }
        if (model != null)
        {
            model.ProcessInsertColumns(column, count);
            model.RaiseChanged(-1, column, -1, count, SheetDataModelEventType.ColumnsAdded);
        }
    }

    /// <summary>
    /// Before removing, the active UI is closed unless the RalraNo has touch focus. A view without
    /// a RalraNo always closes it.
    /// </summary>
    internal override void ProcessRemoveColumns(int column, int count)
    {
        if (suspendCount > 0u)
        {
            return;
        }
        SheetView view = View;
        WorksheetDataModel model = BoundDataModel;
        if (view != null)
        {
            RalraNo spread = view.RalraNo;
            if (spread == null || !spread.hasTouchFocus)
            {
                BookSet.WinUIManager?.CloseActiveUI(false, true, false);
            }
            view.OnColumnsRemoved(column, count);
            return;
        }
        if (model != null)
        {
            model.ProcessRemoveColumns(column, count);
            model.RaiseChanged(-1, column, -1, count, SheetDataModelEventType.ColumnsRemoved);
        }
    }

    /// <summary>
    /// Same rules as column removal. Without a view, the bound model removes the rows and raises
    /// RowsRemoved.
    /// </summary>
    internal override void ProcessRemoveRows(int row, int count)
    {
        if (suspendCount > 0u)
        {
            return;
        }
        SheetView view = View;
        WorksheetDataModel model = BoundDataModel;
        if (view != null)
        {
            RalraNo spread = view.RalraNo;
            if (spread == null || !spread.hasTouchFocus)
            {
                BookSet.WinUIManager?.CloseActiveUI(false, true, false);
            }
            view.OnRowsRemoved(row, count);
            return;
        }
        if (model != null)
        {
            model.ProcessRemoveRows(row, count);
            model.RaiseChanged(row, -1, count, -1, SheetDataModelEventType.RowsRemoved);
        }
    }

    /// <summary>
    /// Copies only through the view; with no view nothing happens. targetSheet must be a
    /// SpreadWorksheetAdapter. When notes are to be updated and the options are neither Data nor
    /// Style alone, UpdateNotes runs for every target cell in the pasted area.
    /// </summary>
    internal override void ProcessCopy(int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.Worksheet targetSheet, int toRow, int toColumn, GrapeCity.Spreadsheet.ManipulationOptions options, bool updateNotes)
    {
        if (suspendCount > 0u)
        {
            return;
        }
        SheetView view = View;
        if (view != null)
        {
            SheetView target = ((SpreadWorksheetAdapter)targetSheet).View;
            view.CopyRangeInternal(row, column, rowCount, columnCount, target, toRow, toColumn, options);
            if (updateNotes && options != GrapeCity.Spreadsheet.ManipulationOptions.Data && options != GrapeCity.Spreadsheet.ManipulationOptions.Style)
            {
                int startRow, endRow;
                // Row -1 refreshes every target row (0 to RowCount - 1). Otherwise the rows
                // refreshed are toRow to toRow + rowCount - 1. Example: toRow 10 with rowCount 3
                // refreshes rows 10 to 12. Columns follow the same rule.
                if (row == -1)
                {
                    startRow = 0;
                    endRow = target.RowCount - 1;
                }
                else
                {
                    startRow = toRow;
                    endRow = toRow + rowCount - 1;
                }
                int startColumn, endColumn;
                if (column == -1)
                {
                    startColumn = 0;
                    endColumn = target.ColumnCount - 1;
                }
                else
                {
                    startColumn = toColumn;
                    endColumn = toColumn + columnCount - 1;
                }
                for (int r = startRow; r <= endRow; r++)
                {
                    for (int c = startColumn; c <= endColumn; c++)
                    {
                        target.UpdateNotes(r, c);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The view moves the range into the target adapter's view. With no view, the bound model moves
    /// it within itself and targetSheet is not used.
    /// </summary>
    internal override void ProcessMove(int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.Worksheet targetSheet, int toRow, int toColumn, GrapeCity.Spreadsheet.ManipulationOptions options)
    {
        if (suspendCount > 0u)
        {
            return;
        }
        SheetView view = View;
        WorksheetDataModel model = BoundDataModel;
        if (view != null)
        {
            view.MoveRangeInternal(row, column, rowCount, columnCount, ((SpreadWorksheetAdapter)targetSheet).View, toRow, toColumn, options);
            return;
        }
        if (model != null)
        {
            // MoveInternal takes the destination before the counts; this method's parameters list
            // the counts first.
            model.MoveInternal(row, column, toRow, toColumn, rowCount, columnCount, options);
        }
    }

    /// <summary>
    /// With no view, the bound model swaps the ranges itself.
    /// </summary>
    internal override void ProcessSwap(int row, int column, int toRow, int toColumn, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options)
    {
        if (suspendCount > 0u)
        {
            return;
        }
        SheetView view = View;
        WorksheetDataModel model = BoundDataModel;
        if (view != null)
        {
            view.SwapRangeInternal(row, column, toRow, toColumn, rowCount, columnCount, options);
            return;
        }
        if (model != null)
        {
            // The model's ProcessSwap takes the counts before the destination, the reverse of this
            // method's parameter order.
            model.ProcessSwap(row, column, rowCount, columnCount, toRow, toColumn, options);
        }
    }

    /// <summary>
    /// With no view, the bound model clears the range with the same options.
    /// </summary>
    internal override void ProcessClear(int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options)
    {
        if (suspendCount > 0u)
        {
            return;
        }
        SheetView view = View;
        WorksheetDataModel model = BoundDataModel;
        if (view != null)
        {
            view.ClearRangeInternal(row, column, rowCount, columnCount, options);
            return;
        }
        if (model != null)
        {
            model.ProcessClear(row, column, rowCount, columnCount, options);
        }
    }

    /// <summary>
    /// Null when no view is attached.
    /// </summary>
    internal override GrapeCity.Spreadsheet.Win.SpreadTableManager TableManager
    {
        get
        {
            if (View != null)
            {
                return View.TableViewManager;
            }
            return null;
        }
    }

    /// <summary>
    /// The model/view mappings and HasViewIndexes read View without a check, so they need an
    /// attached view.
    /// </summary>
    internal override int GetModelColumnFromViewColumn(int column)
    {
        return View.GetModelColumnFromViewColumn(column);
    }

    internal override int GetModelRowFromViewRow(int row)
    {
        return View.GetModelRowFromViewRow(row);
    }

    /// <summary>
    /// False when no view is attached.
    /// </summary>
    internal override bool ContainColumnViewIndexes()
    {
        return View != null && View.HasMappedColumn;
    }

    internal override bool ContainRowViewIndexes()
    {
        return View != null && View.HasMappedRow;
    }

    internal override bool HasViewIndexes
    {
        get { return View.HasViewIndexes; }
    }

    /// <summary>
    /// The same key is used to recognise this adapter's data during import and export.
    /// </summary>
    Guid IExtension<GrapeCity.Spreadsheet.Worksheet>.Key
    {
        get { return _gcSheetViewKey; }
    }

    internal override bool HasAlternatingStyles()
    {
        WorksheetStyleModel model = StyleModel;
        return model != null && model.HasAlternatingStyles();
    }

    /// <summary>
    /// True only when filtering is not suspended, the view's RowFilter is a StyleRowFilter, and the
    /// model holds at least one filtered-row style id.
    /// </summary>
    internal override bool HasFilterStyle()
    {
        WorksheetStyleModel model = StyleModel;
        if (model != null)
        {
            bool isStyleFilter = !model.SuspendFilter && View != null && View.RowFilter is StyleRowFilter;
            return isStyleFilter && model.filteredRowStyleIds.Length > 0;
        }
        return false;
    }

    internal void OffsetTableRanges(FarPoint.Excel.ExcelSaveFlags flags)
    {
        bool customColumnHeaders = (flags & FarPoint.Excel.ExcelSaveFlags.SaveCustomColumnHeaders) == FarPoint.Excel.ExcelSaveFlags.SaveCustomColumnHeaders;
        bool customRowHeaders = (flags & FarPoint.Excel.ExcelSaveFlags.SaveCustomRowHeaders) == FarPoint.Excel.ExcelSaveFlags.SaveCustomRowHeaders;
        GrapeCity.Spreadsheet.Tables tables = base.Tables;
        for (int i = 0, count = tables.Count; i < count; i++)
        {
            ViewBoundTable table = (ViewBoundTable)tables[i];
            RangeAutoFilter filter = (RangeAutoFilter)((GrapeCity.Spreadsheet.Table)table).AutoFilter;
            if (filter != null)
            {
                CellRange range = new CellRange(((GrapeCity.Spreadsheet.Table)table).Range);
                if (customRowHeaders)
                {
                    range.Column += View.RowHeaderColumnCount;
                }
                if (customColumnHeaders)
                {
                    range.Row += View.ColumnHeaderRowCount;
                }
            }
        }
    }

    /// <summary>
    /// Each cell note counts twice and each drawing shape once. Example: 3 shapes and 2 notes give
    /// 3 + 2 × 2 = 7.
    /// </summary>
    internal override int GetDrawingCount()
    {
        return View.DrawingContainer.Count + View.NotesContainer.ContainedObjects.Count * 2;
    }

    internal void AdjustCopiedFormulas(int a, int b, int c, int d, int e, int f)
    {
        base.AdjustRowColumnFormulasWhenCopyRange(a, b, c, d, e, f);
    }

    /// <summary>
    /// Adds a sheet-scoped copy of each user-defined workbook-scope name that the lookup with this
    /// sheet does not find. The formula follows the engine's reference style: GetRefersTo(0, 0) in
    /// A1 mode, otherwise RefersToR1C1. The comment is copied along with the name.
    /// </summary>
    internal void CopyNamesFromWorkbook()
    {
        GrapeCity.Spreadsheet.Workbook workbook = SpreadBook;
        GrapeCity.Spreadsheet.INames names = ((GrapeCity.Spreadsheet.WorkbookBase)workbook).Names;
        GrapeCity.Spreadsheet.IName[] workbookNames = names.GetNames(GrapeCity.Spreadsheet.FilterOptions.UserDefined, GrapeCity.Spreadsheet.FilterScopes.Workbook, false);
        bool useA1 = ((GrapeCity.Spreadsheet.WorkbookBase)workbook).WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
        for (int i = 0; i < workbookNames.Length; i++)
        {
            GrapeCity.Spreadsheet.IName name = workbookNames[i];
            // Names the lookup already finds for this sheet are not copied again.
            if (names[name.Name, (GrapeCity.Spreadsheet.IWorksheet)this] == null)
            {
                base.Names.Add(name.Name, useA1 ? name.GetRefersTo(0, 0) : name.RefersToR1C1, name.Comment, 0, 0, default(bool?));
            }
        }
    }

    /// <summary>
    /// Searches named styles in this order: the sheet's style model, the active view, the
    /// workbook's SpreadControl, and finally the built-in styles. The first index that is not
    /// int.MinValue wins. A null or empty name returns int.MinValue without searching.
    /// </summary>
    internal override int FindStyleIdByName(string name)
    {
        int styleId = int.MinValue;
        if (!string.IsNullOrEmpty(name))
        {
            NamedStyleCollection styles = StyleModel?.NamedStyles;
            if (styles != null)
            {
                if ((styleId = styles.GetStyleIndex(name)) != int.MinValue)
                {
                    return styleId;
                }
            }
            styles = ActiveView != null ? ActiveView.NamedStyles : null;
            if (styles != null)
            {
                if ((styleId = styles.GetStyleIndex(name)) != int.MinValue)
                {
                    return styleId;
                }
            }
            styles = SpreadBook.SpreadControl?.NamedStyles;
            if (styles != null)
            {
                if ((styleId = styles.GetStyleIndex(name)) != int.MinValue)
                {
                    return styleId;
                }
            }
            styleId = base.FindBuiltInStyleIdByName(name);
            return styleId;
        }
        return styleId;
    }

    /// <summary>
    /// The view measures both extents in one call; preferHeight selects which one is returned.
    /// </summary>
    protected internal override int GetPreferredCellSize(int row, int column, ref GrapeCity.Spreadsheet.CfExecutedResult cfResult, object cellValue, double fixedSize, bool preferHeight)
    {
        int height, width;
        View.CalcPreferredCellExtent(row, column, ref cfResult, cellValue, preferHeight, out height, out width);
        if (!preferHeight)
        {
            return width;
        }
        return height;
    }

    /// <summary>
    /// Passes indexes, the range bounds, whether the sort is by rows, the sort's fire-event flag
    /// and the sort infos derived from the sort to the view's ApplySortedRange. One further boolean
    /// is passed as false.
    /// </summary>
    internal override void SortExtra(ref GrapeCity.Spreadsheet.Reference range, int[] indexes, GrapeCity.Spreadsheet.Win.SortData.SpreadSort sort)
    {
        SheetView view = View;
        bool byRows = sort.Orientation == GrapeCity.Spreadsheet.SortOrientation.Rows;
        SortInfo[] sortInfos = SortExtensions.GetSortInfos(sort);
        view.ApplySortedRange(indexes, range.Row, range.RowCount, range.Column, range.ColumnCount, byRows, false, sort.shoudFireEvent, sortInfos);
    }

    void IExtension<GrapeCity.Spreadsheet.Worksheet>.Attach(GrapeCity.Spreadsheet.Worksheet owner)
    {
    }

    void IExtension<GrapeCity.Spreadsheet.Worksheet>.Detach(GrapeCity.Spreadsheet.Worksheet owner)
    {
    }

    /// <summary>
    /// Restores the gcSheetView element written by ExportExtensionData into the active SheetView
    /// and the sheet's CustomDataManager. It acts only when the import options include GridWise;
    /// otherwise the element is skipped. Attributes are read first (the counts, then the skin, then
    /// the rest), then the child elements, and the saved active cell is applied last. Other
    /// extension keys go to the base class.
    /// </summary>
    void IExtension<GrapeCity.Spreadsheet.Worksheet>.ImportExtensionData(XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, ImportContext context, IExtensibleObject<GrapeCity.Spreadsheet.Worksheet> obj, Guid extensionKey)
    {
        if (extensionKey.Equals(_gcSheetViewKey))
        {
            var s = ActiveView;
            var m = (CustomDataManager)s.Worksheet.DataManager;

            // Read before any attribute move, because moving to an attribute changes the current
            // node and IsEmptyElement would then describe the attribute instead.
            bool isEmpty = reader.IsEmptyElement;
            if ((context.Options & ImportOptions.GridWise) == 0)
            {
                if (!isEmpty)
                {
                    OpenXmlHelper.IgnoreReadingElement(reader);
                }

                return;
            }

            // Held true while the element is read and set back to false at the end of this branch.
            s.isAutoRowHeight = true;

            int eType = -1;

            // The view's original isInitializing value. The auto-text and selector index cases set
            // the flag to true for one assignment and then restore this value.
            var b = s.isInitializing;
            var dictionary = SpreadsheetXmlElementType;
            // Active row and column read from attributes. They stay -1 unless read, and only
            // values of 0 or more are applied after the children.
            int num2 = -1;
            int num3 = -1;

            var fpspr = s.RalraNo;
            var spreadview = fpspr?.ActiveView;
            // The active SpreadView's layout is suspended, and the view's layout marked dirty,
            // only while columnCount and rowCount are assigned. Both flags return to their earlier
            // values afterwards.
            bool obj2 = false;
            if (spreadview != null)
            {
                obj2 = spreadview.LayoutSuspended;
                spreadview.LayoutSuspended = true;
            }

            var originValue = s.isLayoutDirty;
            s.isLayoutDirty = true;

            // columnCount and rowCount have no case in the attribute switch below, so they are
            // applied only here, before every other attribute.
            if (reader.MoveToAttribute("columnCount"))
            {
                s.ColumnCount = reader.ReadContentAsInt();
            }
            if (reader.MoveToAttribute("rowCount"))
            {
                s.RowCount = reader.ReadContentAsInt();
            }

            s.isLayoutDirty = originValue;

            if (spreadview != null)
            {
                spreadview.LayoutSuspended = obj2;
            }

            // activeSkin also has no case in the switch. A skin found by name is applied to the
            // sheet. Only a skin other than DefaultSkins.Default is kept in sheetSkin, and export
            // writes activeSkin only when sheetSkin is set.
            if (reader.MoveToAttribute("activeSkin"))
            {
                SheetSkin skin = DefaultSkins.Find(reader.Value);
                if (skin != null)
                {
                    skin.ApplyToSheet(s, true);
                    if (!ReferenceEquals(skin, DefaultSkins.Default))
                        s.sheetSkin = skin;
                }
            }

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Attributes missing from the dictionary are skipped. In a do-while, continue
                    // jumps to the MoveToNextAttribute condition, so the loop still advances.
                    if (dictionary.TryGetValue(reader.LocalName, out eType) == false)
                    {
                        continue;
                    }

                    switch (eType)
                    {
                        case (int)SheetXmlElementType.allowGroup:
                            // Booleans use ReadContentAsBoolean, which accepts "1"/"0" as well as
                            // "true"/"false"; export writes "1" or "0".
                            s.AllowGroup = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.allowNoteEdit:
                            s.AllowNoteEdit = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.autoCalculation:
                            s.AutoCalculation = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.autoFilter:
                            s.AutoFilter = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.autoFilterMode:
                            // Enum-valued attributes are stored as their integer value and cast
                            // straight back without a range check.
                            s.AutoFilterMode = (AutoFilterMode)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.autoGenerateColumns:
                            // Data-binding settings go to the CustomDataManager, not the view.
                            m.AutoGenerateColumnsIntenral = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.autoSortEnhancedContextMenu:
                            s.AutoSortEnhancedContextMenu = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.autoSortEnhancedMode:
                            s.AutoSortEnhancedMode = (SortingMode)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.autoSortFrozenRows:
                            s.SetFrozenRowsAutoSort(reader.ReadContentAsBoolean(), false);
                            break;

                        case (int)SheetXmlElementType.autoSortTrailingFrozenRows:
                            s.AutoSortTrailingFrozenRows = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.columnHeaderAutoFilterIndex:
                            // Both header index setters receive -1 as their first argument and the
                            // attribute value as the second.
                            s.SetColumnAutoFilterIndex(-1, reader.ReadContentAsInt());
                            break;

                        case (int)SheetXmlElementType.columnHeaderAutoSortIndex:
                            s.SetColumnAutoSortIndex(-1, reader.ReadContentAsInt());
                            break;

                        case (int)SheetXmlElementType.columnHeaderAutoText:
                            s.ColumnHeaderAutoText = (HeaderAutoText)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.columnHeaderAutoTextIndex:
                            // isInitializing is true only for this assignment and then goes back
                            // to the value saved before the loop.
                            s.isInitializing = true;
                            s.ColumnHeaderAutoTextIndex = reader.ReadContentAsInt();
                            s.isInitializing = b;
                            break;

                        case (int)SheetXmlElementType.enableDiagonalLine:
                            s.EnableDiagonalLine = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.enhancedFilterSortingMode:
                            s.EnhancedFilterSortingMode = (EnhancedFilterSortingMode)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.frozenTrailingColumnCount:
                            s.FrozenTrailingColumnCount = reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.frozenTrailingRowCount:
                            s.FrozenTrailingRowCount = reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.grayAreaBackColor:
                            // Colors are read from the raw reader.Value string through the
                            // FarPoint serializer, the same one export uses.
                            s.GrayAreaBackColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                            break;

                        case (int)SheetXmlElementType.groupingPolicy:
                            s.GroupingPolicy = (FarPoint.Win.Spread.Model.GroupingPolicy)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.groupMaximumLevel:
                            s.GroupMaximumLevel = reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.groupVerticalIndent:
                            s.GroupVerticalIndent = reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.lockBackColor:
                            s.LockBackColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                            break;

                        case (int)SheetXmlElementType.lockForeColor:
                            s.LockForeColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                            break;

                        case (int)SheetXmlElementType.nullBackColor:
                            s.NullBackColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                            break;

                        case (int)SheetXmlElementType.nullForeColor:
                            s.NullForeColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                            break;

                        case (int)SheetXmlElementType.operationMode:
                            s.OperationMode = (OperationMode)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.restrictColumns:
                            s.RestrictColumns = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.restrictRows:
                            s.RestrictRows = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.rowHeaderAutoText:
                            s.RowHeaderAutoText = (HeaderAutoText)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.rowHeaderAutoTextIndex:
                            s.isInitializing = true;
                            s.RowHeaderAutoTextIndex = reader.ReadContentAsInt();
                            s.isInitializing = b;
                            break;

                        case (int)SheetXmlElementType.rowHeaderSelectorIndex:
                            s.isInitializing = true;
                            s.RowHeaderSelectorIndex = reader.ReadContentAsInt();
                            s.isInitializing = b;
                            break;

                        case (int)SheetXmlElementType.selectionBackColor:
                            s.SelectionBackColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                            break;

                        case (int)SheetXmlElementType.selectionForeColor:
                            s.SelectionForeColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                            break;

                        case (int)SheetXmlElementType.selectionPolicy:
                            s.SelectionPolicy = (FarPoint.Win.Spread.Model.SelectionPolicy)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.selectionStyle:
                            s.SelectionStyle = (SelectionStyles)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.selectionUnit:
                            s.SelectionUnit = (FarPoint.Win.Spread.Model.SelectionUnit)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.showEditingRowSelector:
                            s.ShowEditingRowSelector = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.showRowSelector:
                            s.ShowRowSelector = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.startingColumnNumber:
                            s.StartingColumnNumber = reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.startingRowNumber:
                            s.StartingRowNumber = reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.stopUpdatingChartDataSource:
                            s.StopUpdatingChartDataSource = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.visualStyles:
                            s.VisualStyles = (FarPoint.Win.VisualStyles)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.allowTableCorner:
                            s.AllowTableCorner = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.autoUpdateNotes:
                            s.AutoUpdateNotes = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.columnFooterSheetCornerStyleName:
                            s.ColumnFooterSheetCornerStyleName = reader.ReadContentAsString();
                            break;

                        case (int)SheetXmlElementType.dataAllowAddNew:
                            m.DataAddNewInternal = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.dataAutoCellTypes:
                            s.DataAutoCellTypes = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.dataAutoHeadings:
                            s.DataAutoHeadings = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.dataAutoSizeColumns:
                            s.DataAutoSizeColumns = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.filterBarHeaderStyleName:
                            s.FilterBarHeaderStyleName = reader.ReadContentAsString();
                            break;

                        case (int)SheetXmlElementType.groupFooterVisible:
                            s.GroupFooterVisible = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.minZoomFactor:
                            // Assigned to the minZoomFactor field. Export reads the MinZoomFactor
                            // property and writes it only when it is not 0.1.
                            s.minZoomFactor = reader.ReadContentAsFloat();
                            break;

                        case (int)SheetXmlElementType.rangeGroupBackgroundColor:
                            s.RangeGroupBackgroundColor = FarPoint.Win.Serializer.DeserializeColorValue(reader.Value);
                            break;

                        case (int)SheetXmlElementType.rangeGroupButtonStyle:
                            s.RangeGroupButtonStyle = (RangeGroupButtonStyle)reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.serializeModels:
                            s.SerializeModels = reader.ReadContentAsBoolean();
                            break;

                        case (int)SheetXmlElementType.designname:
                            // The designname attribute fills cultureName. Export writes the view's
                            // Site name instead when the view is sited.
                            s.cultureName = reader.ReadContentAsString();
                            break;

                        case (int)SheetXmlElementType.dataMember:
                            m.SetDataMemberInternal(reader.Value);
                            break;

                        case (int)SheetXmlElementType.dataSourceName:
                            s.dataSourceName = reader.ReadContentAsString();
                            break;

                        case (int)SheetXmlElementType.activeRowIndex:
                            // Stored now and applied only after all children have been read.
                            num2 = reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.activeColumnIndex:
                            num3 = reader.ReadContentAsInt();
                            break;

                        case (int)SheetXmlElementType.frozenTrailingStickToEdge:
                            s.FrozenTrailingStickToEdge = (RowCol)reader.ReadContentAsInt();
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            if (!isEmpty)
            {
                // Child elements are read until the first node reached by Read that is not an
                // element. A name missing from the dictionary gives 0 and falls to the default
                // branch, which skips that element.
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    dictionary.TryGetValue(reader.Name, out eType);
                    GridLine gridLine;
                    DefaultSheetDataModel defSheetModel;
                    switch (eType)
                    {
                        case (int)SheetXmlElementType.lockFont:
                            // Fonts are read through the base worksheet's font reader; export
                            // writes them with base.WriteFont.
                            s.LockFont = base.ReadFont(reader);
                            break;

                        case (int)SheetXmlElementType.nullFont:
                            s.NullFont = base.ReadFont(reader);
                            break;

                        case (int)SheetXmlElementType.selectionFont:
                            s.SelectionFont = base.ReadFont(reader);
                            break;

                        case (int)SheetXmlElementType.dataSource:
                            // The deserialized object is handed to the data manager as the data
                            // source.
                            m.SetDataSource(OpenXmlHelper.ReadObject(reader));
                            break;

                        case (int)SheetXmlElementType.groupBarInfo:
                            s.GroupBarInfo = OpenXmlHelper.ReadObject(reader) as GroupBarInfo;
                            break;

                        case (int)SheetXmlElementType.groupInfos:
                            s.GroupInfos = OpenXmlHelper.ReadObject(reader) as GroupInfoCollection;
                            break;

                        case (int)SheetXmlElementType.previewRowInfo:
                            s.PreviewRowInfo = OpenXmlHelper.ReadObject(reader) as PreviewRowInfo;
                            break;

                        case (int)SheetXmlElementType.scrollingContentInfo:
                            s.ScrollingContentInfo = OpenXmlHelper.ReadObject(reader) as ScrollingContentInfo;
                            break;

                        case (int)SheetXmlElementType.tag:
                            s.Tag = OpenXmlHelper.ReadObject(reader);
                            break;

                        case (int)SheetXmlElementType.titleInfo:
                            s.TitleInfo = OpenXmlHelper.ReadObject(reader) as TitleInfo;
                            break;

                        case (int)SheetXmlElementType.horizontalGridLine:
                            // A grid line is replaced only when the element deserializes to a
                            // GridLine. If the read fails, the current line stays.
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.HorizontalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.verticalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.VerticalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.printInfo:
                            s.SetPrintInfoInternal(OpenXmlHelper.ReadObject(reader) as PrintInfo);
                            break;

                        case (int)SheetXmlElementType.ColumnFooter_HorizontalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.ColumnFooterHorizontalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.ColumnFooter_VerticalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.ColumnFooterVerticalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.ColumnFooterSheetCorner_HorizontalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.ColumnFooterSheetCornerHorizontalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.ColumnFooterSheetCorner_VerticalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.ColumnFooterSheetCornerVerticalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.ColumnHeader_HorizontalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.ColumnHeaderHorizontalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.ColumnHeader_VerticalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.ColumnHeaderVerticalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.SheetCorner_HorizontalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.SheetCornerHorizontalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.SheetCorner_VerticalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.SheetCornerVerticalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.RowHeader_HorizontalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.RowHeaderHorizontalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.RowHeader_VerticalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.RowHeaderVerticalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.rowIndexes:
                            {
                                // The row index list goes to the data manager only when it
                                // deserializes to a List<int>.
                                var indexList = OpenXmlHelper.ReadObject(reader) as List<int>;
                                if (indexList != null)
                                {
                                    m.SetRowIndexs(indexList);
                                }
                            }
                            break;

                        case (int)SheetXmlElementType.parentModel:
                            m.ChildModel = OpenXmlHelper.ReadObject(reader) as IChildModelSupport;
                            break;

                        case (int)SheetXmlElementType.parentRowIndex:
                            // Unboxed directly, so the stored object must be a boxed int.
                            m.ParentRowIndex = (int)OpenXmlHelper.ReadObject(reader);
                            break;

                        case (int)SheetXmlElementType.parentRelationName:
                            m.ParentRelationName = OpenXmlHelper.ReadObject(reader) as string;
                            break;

                        case (int)SheetXmlElementType.unBoundNewRowIndex:
                            ((GrapeCity.Spreadsheet.Data.DataManager)m).UnBoundNewRowIndex = (int)OpenXmlHelper.ReadObject(reader);
                            break;

                        case (int)SheetXmlElementType.columnsBinding:
                            {
                                // columnsBinding holds ColumnSpec entries by column. Each non-null
                                // entry sets that column's name, value type and index on the data
                                // manager. GetNextNonNull starts from -1 and returns -1 after the
                                // last entry.
                                var indexList = (SparseArray2)OpenXmlHelper.ReadObject(reader);
                                if (indexList != null && indexList.UsedLength > 0)
                                {
                                    int i = -1;
                                    ColumnSpec pair;
                                    while ((i = indexList.GetNextNonNull(i)) != -1)
                                    {
                                        pair = (ColumnSpec)indexList[i];
                                        m.SetColumnInfo(i, pair.Name, pair.ValueType, pair.Index);
                                    }
                                }
                            }
                            break;

                        case (int)SheetXmlElementType.FilterBar_Data:
                            // The filterBar element has to be read before the filter-bar grid
                            // lines below. Export writes it first, and the grid-line cases assign
                            // into s.FilterBar.
                            s.FilterBar = OpenXmlHelper.ReadObject(reader) as FilterBar;
                            break;

                        case (int)SheetXmlElementType.FilterBar_HorizontalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                // Sets the grid line on the FilterBar object read from the
                                // filterBar element above.
                                s.FilterBar.HorizontalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.FilterBar_VerticalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.FilterBar.VerticalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.FilterBarHeader_HorizontalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.FilterBarHeaderHorizontalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.FilterBarHeader_VerticalGridLine:
                            if ((gridLine = OpenXmlHelper.ReadObject(reader) as GridLine) != null)
                            {
                                s.FilterBarHeaderVerticalGridLine = gridLine;
                            }
                            break;

                        case (int)SheetXmlElementType.cellErrorTexts:
                            // Error texts, tags and notes are applied only when the view's data
                            // model is a DefaultSheetDataModel. They are resized to that model's
                            // row and column counts.
                            if ((defSheetModel = s.Models.Data as DefaultSheetDataModel) != null)
                            {
                                var cellErrorTexts = OpenXmlHelper.ReadObject(reader) as SparseMatrix;
                                if (cellErrorTexts != null)
                                {
                                    this.CheckSpan(ref cellErrorTexts, defSheetModel.RowCount, defSheetModel.ColumnCount);
                                }
                                defSheetModel.cellErrorTexts = cellErrorTexts;
                            }
                            break;

                        case (int)SheetXmlElementType.rowErrorTexts:
                            if ((defSheetModel = s.Models.Data as DefaultSheetDataModel) != null)
                            {
                                var rowErrorTexts = OpenXmlHelper.ReadObject(reader) as SparseArray2;
                                if (rowErrorTexts != null)
                                {
                                    this.CheckSpan(ref rowErrorTexts, defSheetModel.RowCount);
                                }
                                defSheetModel.rowErrorTexts = rowErrorTexts;
                            }
                            break;

                        case (int)SheetXmlElementType.tags:
                            if ((defSheetModel = s.Models.Data as DefaultSheetDataModel) != null)
                            {
                                var tags = (SparseMatrix)OpenXmlHelper.ReadObject(reader);
                                if (tags != null)
                                {
                                    this.CheckSpan(ref tags, defSheetModel.RowCount, defSheetModel.ColumnCount);
                                }
                                defSheetModel.cellTags = tags;
                            }
                            break;

                        case (int)SheetXmlElementType.showIndicator:
                            {
                                var temp = (SparseArray2)OpenXmlHelper.ReadObject(reader);
                                // The showIndicator and allowAutoSort arrays are resized to the
                                // bound WorksheetDataModel's column count, so worksheetDataModel
                                // must already be set. The ActiveView setter sets it for a view
                                // whose model is a WorksheetDataModel.
                                CheckSpan(ref temp, worksheetDataModel.ColumnCount);
                                s.columnIndexBackup = temp;
                            }
                            break;

                        case (int)SheetXmlElementType.allowAutoSort:
                            {
                                var temp = (SparseArray2)OpenXmlHelper.ReadObject(reader);
                                CheckSpan(ref temp, worksheetDataModel.ColumnCount);
                                s.allowAutoSort = temp;
                            }
                            break;

                        case (int)SheetXmlElementType.rowFilter:
                            // Without a worksheet autofilter, the row filter is assigned directly.
                            // With one, it goes through SetRowFilter with the flags false and
                            // true.
                            if (s.Worksheet.AutoFilter == null)
                            {
                                s.RowFilter = OpenXmlHelper.ReadObject(reader) as IRowFilter;
                            }
                            else
                            {
                                s.SetRowFilter(OpenXmlHelper.ReadObject(reader) as IRowFilter, false, true);
                            }
                            break;

                        case (int)SheetXmlElementType.groupDataModel:
                            {
                                // Wraps the current data model in a new GroupDataModel, fills it
                                // from the inner data element and makes it the view's data model.
                                // The first Read moves onto that inner element. Its outer XML is
                                // parsed into an XmlDocument whose XmlResolver is null, so no
                                // external resources are resolved.
                                var module = new GroupDataModel(s.DataModel);

                                reader.Read();

                                string str = reader.ReadOuterXml();

                                XmlDocument doc = new XmlDocument { XmlResolver = null };
                                doc.LoadXml(str);

                                using (var xr = new XmlNodeReader(doc.FirstChild))
                                {
                                    module.Deserialize(xr);
                                }
                                s.DataModel = module;
                            }
                            break;

                        case (int)SheetXmlElementType.filterBarHeaderStyle:
                            {
                                reader.Read();
                                // The Name and Parent attributes default to empty strings. The
                                // style content is deserialized into a StyleInfo and combined with
                                // them into a NamedStyle.
                                string name = reader.GetAttribute("Name") ?? "";
                                string parent = reader.GetAttribute("Parent") ?? "";
                                StyleInfo si = new StyleInfo();

                                string value = reader.ReadOuterXml();

                                XmlDocument doc1 = new XmlDocument { XmlResolver = null };
                                doc1.LoadXml(value);

                                using (var xr = new XmlNodeReader(doc1.FirstChild))
                                {
                                    si.Deserialize(xr);
                                }

                                NamedStyle namedStyle = new NamedStyle(name, parent, si);

                                s.FilterBarHeaderStyle = namedStyle;
                            }
                            break;

                        case (int)SheetXmlElementType.incompatibleSelections:
                            {
                                // Each child holds an idx attribute and an A1 ref. A ref that does
                                // not parse as A1 is skipped, and int.Parse needs idx to be
                                // present and numeric. Each parsed ref is inserted as a selection
                                // at that index. Children with content are skipped after their
                                // attributes are read.
                                GrapeCity.CalcEngine.RangeReference gn = default(GrapeCity.CalcEngine.RangeReference);
                                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                {
                                    // isEmpty is reused for each child; the outer element's
                                    // emptiness was already acted on before this loop.
                                    isEmpty = reader.IsEmptyElement;
                                    int index = int.Parse(reader.GetAttribute("idx"));
                                    if (GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(reader.GetAttribute("ref"), 0, 0, ref gn))
                                    {
                                        GrapeCity.Spreadsheet.Win.WorksheetExtension.InsertSelection(this, index, gn.Row, gn.Column, gn.Row2, gn.Column2);
                                    }

                                    if (!isEmpty) OpenXmlHelper.IgnoreReadingElement(reader);
                                }
                            }
                            break;

                        case (int)SheetXmlElementType.rowViewIndexes:
                            {
                                // The view layout and axis-state arrays are resized to the bound
                                // model's row or column count before they replace the view's
                                // rowLayout, columnLayout, rowAxisState and columnAxisState.
                                SparseArray2 indexes1 = OpenXmlHelper.ReadObject(reader) as SparseArray2;
                                this.CheckSpan(ref indexes1, worksheetDataModel.RowCount);
                                s.rowLayout = indexes1;
                            }
                            break;

                        case (int)SheetXmlElementType.columnViewIndexes:
                            {
                                SparseArray2 indexes2 = OpenXmlHelper.ReadObject(reader) as SparseArray2;
                                this.CheckSpan(ref indexes2, worksheetDataModel.ColumnCount);
                                s.columnLayout = indexes2;
                            }
                            break;

                        case (int)SheetXmlElementType.rowViewModelIndexes:
                            {
                                SparseArray2 indexes3 = OpenXmlHelper.ReadObject(reader) as SparseArray2;
                                this.CheckSpan(ref indexes3, worksheetDataModel.RowCount);
                                s.rowAxisState = indexes3;
                            }
                            break;

                        case (int)SheetXmlElementType.columnViewModelIndexes:
                            {
                                SparseArray2 indexes4 = OpenXmlHelper.ReadObject(reader) as SparseArray2;
                                this.CheckSpan(ref indexes4, worksheetDataModel.ColumnCount);
                                s.columnAxisState = indexes4;
                            }
                            break;

                        case (int)SheetXmlElementType.RowColumnFormulas:
                            {
                                // The whole svRowColumnFormulas element is re-read as a document.
                                // The single Read puts the node reader on that root element before
                                // the data model parses it.
                                string value4 = reader.ReadOuterXml();
                                XmlDocument doc4 = new XmlDocument { XmlResolver = null };
                                doc4.LoadXml(value4);

                                using (var xr4 = new XmlNodeReader(doc4.FirstChild))
                                {
                                    xr4.Read();
                                    worksheetDataModel.DeserilaizeRowColumnFormulas(xr4);
                                }
                            }
                            break;

                        case (int)SheetXmlElementType.notes:
                            if ((defSheetModel = s.Models.Data as DefaultSheetDataModel) != null)
                            {
                                var buffer = OpenXmlHelper.ReadObject(reader) as SparseMatrix;
                                this.CheckSpan(ref buffer, defSheetModel.RowCount, defSheetModel.ColumnCount);
                                defSheetModel.cellNotes = buffer;
                            }
                            break;

                        // viewportInfo wraps one Info element. Read moves onto it, and its outer
                        // XML is deserialized into a new SpreadViewportInfo that is set on the
                        // active view.
                        case (int)SheetXmlElementType.viewportInfo:
                            {
                                reader.Read();
                                string viewportInfo = reader.ReadOuterXml();

                                XmlDocument doc3 = new XmlDocument { XmlResolver = null };
                                doc3.LoadXml(viewportInfo);

                                using (var xr3 = new XmlNodeReader(doc3.FirstChild))
                                {
                                    SpreadViewportInfo info = new SpreadViewportInfo();
                                    info.Deserialize(xr3);

                                    this.ActiveView.ViewportInfo = info;
                                }
                            }
                            break;

                        case (int)SheetXmlElementType.unsupportedChart:
                            // Charts stored outside the shape engine are read only when the
                            // RalraNo's EnhancedShapeEngine feature is off.
                            if (!s.RalraNo.Features.EnhancedShapeEngine)
                            {
                                this.ReadUnsurppertChart(reader, context);
                            }
                            break;

                        // Unknown elements, and known ones with no case here such as
                        // attribute-only codes, are skipped whole unless they are empty.
                        default:
                            if (!reader.IsEmptyElement)
                            {
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                            break;
                    }
                }
            }

            // The column is applied before the row. Each SetActiveCell call takes the other
            // coordinate from the view's current ActiveRowIndex or ActiveColumnIndex.
            if (num3 >= 0)
            {
                base.View.SetActiveCell(s.ActiveRowIndex, num3, false, false);
            }

            if (num2 >= 0)
            {
                base.View.SetActiveCell(num2, s.ActiveColumnIndex, false, false);
            }

            // isStateChanged is raised when either axis state restored above holds entries.
            if (s.rowAxisState != null && s.rowAxisState.IsEmpty == false ||
                s.columnAxisState != null && s.columnAxisState.IsEmpty == false)
            {
                s.isStateChanged = true;
            }

            // Back to false now that the extension has been read.
            s.isAutoRowHeight = false;
        }
        else
        {
            base.ImportExtensionData(reader, part, context, obj, extensionKey);
        }
    }

    /// <summary>
    /// Collects charts from item children into a dictionary keyed by each item's index attribute,
    /// or -1 when it is absent. The dictionary is registered under the sheet name in the import
    /// settings' UnsupportedCharts. The context must be a WorkbookImportContext.
    /// </summary>
    private void ReadUnsurppertChart(XmlReader reader, ImportContext context)
    {
        WorkbookImportContext info = (WorkbookImportContext)context;
        var dic = new Dictionary<int, FarPoint.Win.Spread.Chart.SpreadChart>();
        // Dictionary.Add throws if this sheet name is already registered; the same holds below for
        // two items with the same index.
        info.Settings.UnsupportedCharts.Add(this.Name, dic);
        while (reader.Read() && reader.NodeType == XmlNodeType.Element)
        {
            if (reader.Name == "item")
            {
                int index = -1;
                if (reader.MoveToAttribute("index"))
                {
                    index = reader.ReadContentAsInt();
                }

                // Read moves from item onto its data child, whose outer XML is deserialized into a
                // new SpreadChart.
                reader.Read();
                FarPoint.Win.Spread.Chart.SpreadChart chart = new FarPoint.Win.Spread.Chart.SpreadChart();
                string value = reader.ReadOuterXml();

                XmlDocument doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml(value);

                using (var xr = new XmlNodeReader(doc.FirstChild))
                {
                    ((FarPoint.Win.ISerializeSupport)chart).Deserialize(xr);
                }

                dic.Add(index, chart);
            }
            else
            {
                OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }
    }

    /// <summary>
    /// Sets the array's Length to the model's count so the restored data matches the current sheet
    /// size; null is left as it is. Example: an array with Length 500 read into a model with 200
    /// rows gets Length 200.
    /// </summary>
    private void CheckSpan(ref SparseArray2 s, int count)
    {
        if (s == null)
            return;

        if (s.Length != count)
            s.Length = count;
    }

    /// <summary>
    /// Same for a matrix: Columns and then Rows are set to the given counts when they differ; null
    /// is left as it is.
    /// </summary>
    private void CheckSpan(ref SparseMatrix s, int rows, int cols)
    {
        if (s == null)
            return;

        if (s.Columns != cols)
            s.Columns = cols;

        if (s.Rows != rows)
            s.Rows = rows;
    }

    /// <summary>
    /// Removes the parent style held by the view's style model. The holder's style id is cleared
    /// first. If that id was 0 or more and its style info is a name, the name is removed from
    /// defaultNamedStyles, the style from the workbook, and the named-style version is reset.
    /// Nothing happens when the style model has no parent support or the parent is not an
    /// IStyleIdHolder.
    /// </summary>
    internal void ClearParentStyle()
    {
        IParentStyleModelSupport support = View != null ? View.StyleModel as IParentStyleModelSupport : null;
        if (support == null)
        {
            return;
        }
        ISheetStyleModel parent = support.Parent;
        IStyleIdHolder holder = parent as IStyleIdHolder;
        if (holder != null)
        {
            int styleId = holder.StyleId;
            holder.ClearStyleId();
            if (styleId >= 0)
            {
                string styleName = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetStyleInfo(this, styleId, false) as string;
                if (styleName != null)
                {
                    defaultNamedStyles.Remove(styleName);
                    SpreadBook.RemoveStyle(styleId);
                    base.ClearNamedStyleVersion();
                }
            }
        }
    }

    /// <summary>
    /// Extension data is exported only for GridWise exports, the same option ImportExtensionData
    /// checks.
    /// </summary>
    bool IExtension<GrapeCity.Spreadsheet.Worksheet>.IsRequiredExport(ExportContext context, Guid key)
    {
        return context.Options.HasFlag(ExportOptions.GridWise);
    }

    /// <summary>
    /// Writes the gcSheetView element for the adapter passed as obj. The view is taken from obj,
    /// while worksheetDataModel, SpreadBook and the row/column formulas come from this instance.
    /// Most attributes are written only when they differ from the default assumed here, so readers
    /// must keep those defaults. Everything except viewportInfo and unsupported charts sits inside
    /// the IsCalculationSuspended branch.
    /// </summary>
    void IExtension<GrapeCity.Spreadsheet.Worksheet>.ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<GrapeCity.Spreadsheet.Worksheet> obj, Guid extensionKey)
    {
        if (extensionKey.Equals(_gcSheetViewKey))
        {
            // Numbers are written with the invariant culture, so the text does not depend on the
            // machine's locale.
            var ci = CultureInfo.InvariantCulture;
            var s = ((SpreadWorksheetAdapter)obj).ActiveView;

            writer.WriteStartElement("gcSheetView");

            #region DesignName

            if (!string.IsNullOrEmpty(s.cultureName))
            {
                string designName = s.cultureName;
                // A sited view writes its Site name instead of cultureName.
                if (s.Site != null)
                    designName = s.Site.Name;

                writer.WriteAttributeString("designname", designName);
            }

            #endregion

            // All attributes and the data-related children are written only while the view's
            // IsCalculationSuspended is true.
            if (s.IsCalculationSuspended)
            {
                if (!string.IsNullOrEmpty(s.DataMember))
                    writer.WriteAttributeString("dataMember", s.DataMember);

                // Booleans are written as "1" or "0", and only in the direction that differs from
                // the default.
                if (s.AllowGroup)
                    writer.WriteAttributeString("allowGroup", "1");

                if (!s.AllowNoteEdit)
                    writer.WriteAttributeString("allowNoteEdit", "0");

                if (!s.AutoCalculation)
                    writer.WriteAttributeString("autoCalculation", "0");

                if (!s.AutoFilter)
                    writer.WriteAttributeString("autoFilter", "0");

                // autoFilterMode, columnHeaderAutoText, enableDiagonalLine and selectionPolicy are
                // always written; the other attributes appear only when they differ from their
                // default.
                writer.WriteAttributeString("autoFilterMode", ((int)s.AutoFilterMode).ToString(ci));

                if (!s.AutoGenerateColumns)
                    writer.WriteAttributeString("autoGenerateColumns", "0");

                if (s.AutoSortEnhancedContextMenu)
                    writer.WriteAttributeString("autoSortEnhancedContextMenu", "1");

                if (s.AutoSortEnhancedMode != default(SortingMode))
                    writer.WriteAttributeString("autoSortEnhancedMode", ((int)s.AutoSortEnhancedMode).ToString(ci));

                if (!s.AutoSortFrozenRows)
                    writer.WriteAttributeString("autoSortFrozenRows", "0");

                if (!s.AutoSortTrailingFrozenRows)
                    writer.WriteAttributeString("autoSortTrailingFrozenRows", "0");

                if (s.ColumnHeaderAutoFilterIndex != -1)
                    writer.WriteAttributeString("columnHeaderAutoFilterIndex", s.ColumnHeaderAutoFilterIndex.ToString(ci));

                if (s.ColumnHeaderAutoSortIndex != -1)
                    writer.WriteAttributeString("columnHeaderAutoSortIndex", s.ColumnHeaderAutoSortIndex.ToString(ci));

                writer.WriteAttributeString("columnHeaderAutoText", ((int)s.ColumnHeaderAutoText).ToString(ci));

                if (s.ColumnHeaderAutoTextIndex != -1)
                    writer.WriteAttributeString("columnHeaderAutoTextIndex", s.ColumnHeaderAutoTextIndex.ToString(ci));

                // The active cell is written only when the base selection at index -1 is empty or
                // its top-left differs from the active cell.
                GrapeCity.Spreadsheet.Reference active = base.View.GetSelection(-1);
                if (active.IsEmpty() ||
                    active.Row != s.ActiveRowIndex ||
                    active.Column != s.ActiveColumnIndex)
                {
                    writer.WriteAttributeString("activeRowIndex", s.ActiveRowIndex.ToString(ci));
                    writer.WriteAttributeString("activeColumnIndex", s.ActiveColumnIndex.ToString(ci));
                }

                writer.WriteAttributeString("enableDiagonalLine", (s.EnableDiagonalLine) ? "1" : "0");

                if (s.EnhancedFilterSortingMode != default(EnhancedFilterSortingMode))
                    writer.WriteAttributeString("enhancedFilterSortingMode", ((int)s.EnhancedFilterSortingMode).ToString(ci));

                if (s.FrozenTrailingColumnCount != 0)
                    writer.WriteAttributeString("frozenTrailingColumnCount", s.FrozenTrailingColumnCount.ToString(ci));

                if (s.FrozenTrailingRowCount != 0)
                    writer.WriteAttributeString("frozenTrailingRowCount", Convert.ToString(s.FrozenTrailingRowCount, ci));

                // Gray-area and range-group back colors are compared with SystemColors.Control;
                // the other colors are written only when they are not Color.Empty.
                if (!s.GrayAreaBackColor.Equals(System.Drawing.SystemColors.Control))
                    writer.WriteAttributeString("grayAreaBackColor", FarPoint.Win.Serializer.SerializeColorValue(s.GrayAreaBackColor));

                if (s.GroupingPolicy != default(FarPoint.Win.Spread.Model.GroupingPolicy))
                    writer.WriteAttributeString("groupingPolicy", ((int)s.GroupingPolicy).ToString(ci));

                // Defaults assumed here: group maximum level 4, group vertical indent 10, starting
                // row and column numbers 1, minimum zoom 0.1.
                if (s.GroupMaximumLevel != 4)
                    writer.WriteAttributeString("groupMaximumLevel", Convert.ToString(s.GroupMaximumLevel, ci));

                if (s.GroupVerticalIndent != 10)
                    writer.WriteAttributeString("groupVerticalIndent", Convert.ToString(s.GroupVerticalIndent, ci));

                if (!s.LockBackColor.IsEmpty)
                    writer.WriteAttributeString("lockBackColor", FarPoint.Win.Serializer.SerializeColorValue(s.LockBackColor));

                if (!s.LockForeColor.IsEmpty)
                    writer.WriteAttributeString("lockForeColor", FarPoint.Win.Serializer.SerializeColorValue(s.LockForeColor));

                if (!s.NullBackColor.IsEmpty)
                    writer.WriteAttributeString("nullBackColor", FarPoint.Win.Serializer.SerializeColorValue(s.NullBackColor));

                if (!s.NullForeColor.IsEmpty)
                    writer.WriteAttributeString("nullForeColor", FarPoint.Win.Serializer.SerializeColorValue(s.NullForeColor));

                if (s.OperationMode != OperationMode.Normal)
                    writer.WriteAttributeString("operationMode", ((int)s.OperationMode).ToString(ci));

                if (s.RestrictColumns)
                    writer.WriteAttributeString("restrictColumns", "1");

                if (s.RestrictRows)
                    writer.WriteAttributeString("restrictRows", "1");

                if (s.RowHeaderAutoText != HeaderAutoText.Numbers)
                    writer.WriteAttributeString("rowHeaderAutoText", ((int)s.RowHeaderAutoText).ToString(ci));

                if (s.RowHeaderAutoTextIndex != -1)
                    writer.WriteAttributeString("rowHeaderAutoTextIndex", s.RowHeaderAutoTextIndex.ToString(ci));

                if (s.RowHeaderSelectorIndex != -1)
                    writer.WriteAttributeString("rowHeaderSelectorIndex", s.RowHeaderSelectorIndex.ToString(ci));

                if (!s.SelectionBackColor.IsEmpty)
                    writer.WriteAttributeString("selectionBackColor", FarPoint.Win.Serializer.SerializeColorValue(s.SelectionBackColor));

                if (!s.SelectionForeColor.IsEmpty)
                    writer.WriteAttributeString("selectionForeColor", FarPoint.Win.Serializer.SerializeColorValue(s.SelectionForeColor));

                writer.WriteAttributeString("selectionPolicy", ((int)s.SelectionPolicy).ToString(ci));

                if (s.SelectionStyle != SelectionStyles.SelectionRenderer)
                    writer.WriteAttributeString("selectionStyle", ((int)s.SelectionStyle).ToString(ci));

                if (s.SelectionUnit != FarPoint.Win.Spread.Model.SelectionUnit.Cell)
                    writer.WriteAttributeString("selectionUnit", ((int)s.SelectionUnit).ToString(ci));

                if (s.ShowEditingRowSelector)
                    writer.WriteAttributeString("showEditingRowSelector", "1");

                if (s.ShowRowSelector)
                    writer.WriteAttributeString("showRowSelector", "1");

                if (s.StartingColumnNumber != 1)
                    writer.WriteAttributeString("startingColumnNumber", s.StartingColumnNumber.ToString(ci));

                if (s.StartingRowNumber != 1)
                    writer.WriteAttributeString("startingRowNumber", s.StartingRowNumber.ToString(ci));

                if (s.StopUpdatingChartDataSource)
                    writer.WriteAttributeString("stopUpdatingChartDataSource", "1");

                if (s.VisualStyles != default(FarPoint.Win.VisualStyles))
                    writer.WriteAttributeString("visualStyles", ((int)s.VisualStyles).ToString(ci));

                if (s.AllowTableCorner)
                    writer.WriteAttributeString("allowTableCorner", "1");

                if (!s.AutoUpdateNotes)
                    writer.WriteAttributeString("autoUpdateNotes", "0");

                if (!string.IsNullOrEmpty(s.ColumnFooterSheetCornerStyleName))
                    writer.WriteAttributeString("columnFooterSheetCornerStyleName", s.ColumnFooterSheetCornerStyleName);

                if (s.DataAllowAddNew)
                    writer.WriteAttributeString("dataAllowAddNew", "1");

                if (!s.DataAutoCellTypes)
                    writer.WriteAttributeString("dataAutoCellTypes", "0");

                if (!s.DataAutoHeadings)
                    writer.WriteAttributeString("dataAutoHeadings", "0");

                if (!s.DataAutoSizeColumns)
                    writer.WriteAttributeString("dataAutoSizeColumns", "0");

                if (!string.IsNullOrEmpty(s.FilterBarHeaderStyleName))
                    writer.WriteAttributeString("filterBarHeaderStyleName", s.FilterBarHeaderStyleName);

                if (s.GroupFooterVisible)
                    writer.WriteAttributeString("groupFooterVisible", "1");

                if (s.MinZoomFactor != 0.1f)
                    writer.WriteAttributeString("minZoomFactor", Convert.ToString(s.MinZoomFactor, ci));

                if (!s.RangeGroupBackgroundColor.Equals(System.Drawing.SystemColors.Control))
                    writer.WriteAttributeString("rangeGroupBackgroundColor", FarPoint.Win.Serializer.SerializeColorValue(s.RangeGroupBackgroundColor));

                if (s.RangeGroupButtonStyle != RangeGroupButtonStyle.System)
                    writer.WriteAttributeString("rangeGroupButtonStyle", ((int)s.RangeGroupButtonStyle).ToString(ci));

                if (s.SerializeModels)
                    writer.WriteAttributeString("serializeModels", "1");

                if (s.FrozenTrailingStickToEdge != RowCol.Both)
                    writer.WriteAttributeString("frozenTrailingStickToEdge", ((int)s.FrozenTrailingStickToEdge).ToString(ci));

                // The worksheet's CustomDataManager, used below for binding relations, the unbound
                // new-row index and row indexes.
                var gdm = (CustomDataManager)s.Worksheet.DataManager;
                if (s.sheetSkin != null)
                {
                    writer.WriteAttributeString("activeSkin", s.sheetSkin.Name);
                }

                // Binding data is written when either the view or the bound model has a data
                // source. The view's data source is used when it has one.
                if (s.DataSource != null || worksheetDataModel.DataSource != null)
                {
                    bool result = OpenXmlHelper.WriteObject(writer, "dataSource", s.DataSource == null ? worksheetDataModel.DataSource : s.DataSource, null);
                    // If WriteObject reports failure and the view is in design mode, the site name
                    // of the data source component is written as dataSourceName. On import it is
                    // stored in the view's dataSourceName.
                    if (!result && s.DesignMode)
                    {
                        System.ComponentModel.Component c = s.DataSource as System.ComponentModel.Component;
                        if (c != null && c.Site != null)
                        {
                            string dataSourceName = c.Site.Name;
                            writer.WriteAttributeString("dataSourceName", dataSourceName);
                        }
                    }
                    SparseArray2 indexList = worksheetDataModel.GetColumnInfosFromDataSource();
                    if (indexList != null)
                    {
                        OpenXmlHelper.WriteObject(writer, "columnsBinding", indexList, null);
                    }

                    // Relation data is written only when the model asks for relations, a child
                    // model exists, the parent row index is not negative and the relation name is
                    // not empty.
                    if (worksheetDataModel.needSerializeRelations && gdm.ChildModel != null && worksheetDataModel.ParentRowIndex >= 0 && worksheetDataModel.ParentRelationName != string.Empty)
                    {
                        OpenXmlHelper.WriteObject(writer, "parentModel", gdm.ChildModel, null);
                        OpenXmlHelper.WriteObject(writer, "parentRowIndex", gdm.ParentRowIndex, null);
                        OpenXmlHelper.WriteObject(writer, "parentRelationName", gdm.ParentRelationName, null);
                    }
                    // Written whenever a data source exists; row indexes follow only when the list
                    // has entries.
                    OpenXmlHelper.WriteObject(writer, "unBoundNewRowIndex", ((GrapeCity.Spreadsheet.Data.DataManager)gdm).UnBoundNewRowIndex, null);

                    var list = gdm.getRowIndexs();
                    if (list.Count > 0)
                    {
                        OpenXmlHelper.WriteObject(writer, "rowIndexes", list, null);
                    }
                }
                // Grid lines, fonts and info objects are written on every export in this branch.
                // The import switch accepts them in any order.
                OpenXmlHelper.WriteObject(writer, "horizontalGridLine", s.HorizontalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "verticalGridLine", s.VerticalGridLine, null);
                base.WriteFont(writer, context, "lockFont", s.LockFont);
                base.WriteFont(writer, context, "nullFont", s.NullFont);
                base.WriteFont(writer, context, "selectionFont", s.SelectionFont);
                OpenXmlHelper.WriteObject(writer, "groupBarInfo", s.GroupBarInfo, null);
                OpenXmlHelper.WriteObject(writer, "groupInfos", s.GroupInfos, null);
                OpenXmlHelper.WriteObject(writer, "previewRowInfo", s.PreviewRowInfo, null);
                OpenXmlHelper.WriteObject(writer, "scrollingContentInfo", s.ScrollingContentInfo, null);
                if (s.Tag != null)
                    OpenXmlHelper.WriteObject(writer, "tag", s.Tag, null);
                OpenXmlHelper.WriteObject(writer, "titleInfo", s.TitleInfo, null);

                OpenXmlHelper.WriteObject(writer, "printInfo", s.PrintInfo, null);
                OpenXmlHelper.WriteObject(writer, "columnFooterHorizontalGridLine", s.ColumnFooterHorizontalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "columnFooterVerticalGridLine", s.ColumnFooterVerticalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "columnFooterSheetCornerHorizontalGridLine", s.ColumnFooterSheetCornerHorizontalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "columnFooterSheetCornerVerticalGridLine", s.ColumnFooterSheetCornerVerticalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "columnHeaderHorizontalGridLine", s.ColumnHeaderHorizontalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "columnHeaderVerticalGridLine", s.ColumnHeaderVerticalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "sheetCornerHorizontalGridLine", s.SheetCornerHorizontalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "sheetCornerVerticalGridLine", s.SheetCornerVerticalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "rowHeaderHorizontalGridLine", s.RowHeaderHorizontalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "rowHeaderVerticalGridLine", s.RowHeaderVerticalGridLine, null);

                // filterBar comes before its grid lines, which import assigns into the FilterBar
                // restored from it.
                OpenXmlHelper.WriteObject(writer, "filterBar", s.FilterBar, null);
                OpenXmlHelper.WriteObject(writer, "filterBarHorizontalGridLine", s.FilterBar.HorizontalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "filterBarVerticalGridLine", s.FilterBar.VerticalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "filterBarHeaderHorizontalGridLine", s.FilterBarHeaderHorizontalGridLine, null);
                OpenXmlHelper.WriteObject(writer, "filterBarHeaderVerticalGridLine", s.FilterBarHeaderVerticalGridLine, null);
                {
                    var dataModel = s.Models.Data as DefaultSheetDataModel;
                    if (dataModel != null)
                    {
                        if (dataModel.cellErrorTexts != null && dataModel.cellErrorTexts.ElementCount != 0)
                        {
                            OpenXmlHelper.WriteObject(writer, "cellErrorTexts", dataModel.cellErrorTexts, null);
                        }

                        if (dataModel.rowErrorTexts != null && dataModel.rowErrorTexts.UsedLength != 0)
                        {
                            OpenXmlHelper.WriteObject(writer, "rowErrorTexts", dataModel.rowErrorTexts, null);
                        }

                        // The same serializable-only tag filter as in WriteExtension. Here the
                        // export context is passed to WriteObject for celltags.
                        if (dataModel.cellTags != null && dataModel.cellTags.ElementCount != 0)
                        {
                            SparseMatrix buffer = dataModel.cellTags;
                            int rowIndex = -1;

                            SparseMatrix dest = new SparseMatrix(buffer.Rows, buffer.Columns);
                            while ((rowIndex = buffer.FindNextRow(rowIndex)) != -1)
                            {
                                int colIndex = -1;
                                while ((colIndex = buffer.FindNextColumn(rowIndex, colIndex)) != -1)
                                {
                                    var tag = buffer[rowIndex, colIndex];
                                    if (tag != null)
                                    {
                                        if (tag.GetType().IsSerializable || tag is System.Runtime.Serialization.ISerializable)
                                        {
                                            dest[rowIndex, colIndex] = tag;
                                        }
                                    }
                                }
                            }

                            if (dest.ElementCount != 0)
                            {
                                OpenXmlHelper.WriteObject(writer, "celltags", dest, context);
                            }
                        }

                        // As in WriteExtension, notes are written only when the workbook's
                        // ShapeEngine compatibility feature is off.
                        if (!((GrapeCity.Spreadsheet.Workbook)SpreadBook).CompatibleFeatures.ShapeEngine &&
                            dataModel.cellNotes != null && dataModel.cellNotes.ElementCount != 0)
                        {
                            SparseMatrix buffer = dataModel.cellNotes;
                            int rowIndex = -1;

                            SparseMatrix dest = new SparseMatrix(buffer.Rows, buffer.Columns);
                            while ((rowIndex = buffer.FindNextRow(rowIndex)) != -1)
                            {
                                int colIndex = -1;
                                while ((colIndex = buffer.FindNextColumn(rowIndex, colIndex)) != -1)
                                {
                                    dest[rowIndex, colIndex] = buffer[rowIndex, colIndex];
                                }
                            }

                            if (dest.ElementCount != 0)
                            {
                                OpenXmlHelper.WriteObject(writer, "cellnotes", dest, null);
                            }
                        }
                    }
                }

                // Column-indexed arrays are written only when they hold at least one non-null
                // entry.
                if (s.columnIndexBackup != null && s.columnIndexBackup.TotalNonNullCount != 0)
                {
                    OpenXmlHelper.WriteObject(writer, "showIndicator", s.columnIndexBackup, null);
                }

                if (s.allowAutoSort != null && s.allowAutoSort.TotalNonNullCount != 0)
                {
                    OpenXmlHelper.WriteObject(writer, "allowAutoSort", s.allowAutoSort, null);
                }

                if (s.RowFilter != null)
                {
                    OpenXmlHelper.WriteObject(writer, "rowFilter", s.RowFilter, null);
                }

                // Writes groupDataModel with an inner data element. SerializeState takes an
                // XmlTextWriter, so the writer is cast and the cast throws for any other writer
                // type.
                if (s.DataModel is GroupDataModel gdmodel)
                {
                    writer.WriteStartElement("groupDataModel");

                    writer.WriteStartElement("data");
                    gdmodel.SerializeState((XmlTextWriter)writer, false);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }

                if (s.FilterBarHeaderStyle != null && s.FilterBarHeaderStyle.IsEmpty == false)
                {
                    // The filter-bar header style is cast to SheetNamedStyle and rewrapped as a
                    // NamedStyle with the same name and parent.
                    SheetNamedStyle style = (SheetNamedStyle)s.FilterBarHeaderStyle;
                    var styleA = new NamedStyle(style.Name, style.Parent, style);
                    OpenXmlHelper.WriteObject(writer, "filterBarHeaderStyle", styleA, null);
                }

                // The layout and axis-state arrays are written under the sv names: rowLayout as
                // svRowIndexes, columnLayout as svColumnIndexes, rowAxisState as svRowViewIndexes,
                // columnAxisState as svColumnViewIndexes. Each is written only when it has
                // non-null entries.
                var info = s.rowLayout;
                if (info != null && info.TotalNonNullCount > 0)
                {
                    OpenXmlHelper.WriteObject(writer, "svRowIndexes", info, null);
                }
                info = s.columnLayout;
                if (info != null && info.TotalNonNullCount > 0)
                {
                    OpenXmlHelper.WriteObject(writer, "svColumnIndexes", info, null);
                }
                info = s.rowAxisState;
                if (info != null && info.TotalNonNullCount > 0)
                {
                    OpenXmlHelper.WriteObject(writer, "svRowViewIndexes", info, null);
                }
                info = s.columnAxisState;
                if (info != null && info.TotalNonNullCount > 0)
                {
                    OpenXmlHelper.WriteObject(writer, "svColumnViewIndexes", info, null);
                }

                var sheetDataModel = worksheetDataModel;
                if (sheetDataModel != null)
                {
                    // Row/column formulas are written when either this worksheet's rowFormulas or
                    // columnFormulas holds data, and they are serialized through the bound model.
                    if (rowFormulas.DataLength != 0 || columnFormulas.DataLength != 0)
                    {
                        writer.WriteStartElement("svRowColumnFormulas");
                        sheetDataModel.SerializeRowColumnFormulas((XmlTextWriter)writer, true);
                        writer.WriteEndElement();
                    }
                }
            }

            // Written regardless of IsCalculationSuspended, inside an Info element that import
            // moves onto.
            if (s.ViewportInfo != null)
            {
                writer.WriteStartElement("viewportInfo");

                SpreadViewportInfo viewportInfo = s.ViewportInfo;
                writer.WriteStartElement("Info");

                viewportInfo.Serialize((XmlTextWriter)writer);

                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            // Without EnhancedShapeEngine, each SpreadChart in the drawing container for which
            // HasVisiblePlotData is false is written as an item with its container index. Example:
            // a container holding [chart with data, chart without, shape, chart without] produces
            // items 1 and 3. The first match is found before the element opens, so with no match
            // no unsupportedChart element is written.
            if (!s.RalraNo.Features.EnhancedShapeEngine)
            {
                var collection = s.DrawingContainer.ContainedObjects;
                var length = collection.Count;
                int index = -1;
                FarPoint.Win.Spread.Chart.SpreadChart chart = null;
                for (int i = 0; i < length; i++)
                {
                    var temp = collection[i] as FarPoint.Win.Spread.Chart.SpreadChart;
                    if (temp != null && !ExcelChartAdapter.HasVisiblePlotData(temp, true))
                    {
                        index = i;
                        chart = temp;
                        break;
                    }
                }

                if (index != -1)
                {
                    writer.WriteStartElement("unsupportedChart");

                    do
                    {
                        writer.WriteStartElement("item");

                        writer.WriteAttributeString("index", index.ToString(ci));

                        writer.WriteStartElement("data");
                        ((FarPoint.Win.ISerializeSupport)chart).Serialize((XmlTextWriter)writer);
                        writer.WriteEndElement();

                        writer.WriteEndElement();

                        // After each item the scan resumes past it. Reaching the end leaves index
                        // equal to length, which ends the do-while.
                        index++;
                        for (; index < length; index++)
                        {
                            var temp = collection[index] as FarPoint.Win.Spread.Chart.SpreadChart;
                            if (temp != null && !ExcelChartAdapter.HasVisiblePlotData(temp, true))
                            {
                                chart = temp;
                                break;
                            }
                        }
                    }
                    while (index < length);

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
        else
        {
            base.ExportExtensionData(writer, context, obj, extensionKey);
        }
    }

    /// <summary>
    /// Groups the rows into runs whose neighbours differ by exactly 1, in either direction, and
    /// autofits each run as one range shifted by rowOffset. Example: [2, 3, 4, 7, 8] with offset 0
    /// fits 2–4 and then 7–8; [2, 5] fits 2 and then 5. A null or empty array does nothing.
    /// </summary>
    internal void AutoFitRows(int rowOffset, int column, int column2, int[] rows)
    {
        int count = rows == null ? 0 : rows.Length;
        if (count == 0)
        {
            return;
        }
        if (count > 1)
        {
            int start = rows[0];
            for (int i = 0; i < count - 1; i++)
            {
                if (Math.Abs(rows[i] - rows[i + 1]) != 1)
                {
                    AutoFitRow(rowOffset + Math.Min(start, rows[i]), column, rowOffset + Math.Max(start, rows[i]), column2, false, true);
                    start = rows[i + 1];
                }
            }
            // The last run ends at the last element. A one-row last run has start equal to that
            // row and falls through to the single-row call.
            if (start != rows[count - 1])
            {
                AutoFitRow(rowOffset + Math.Min(start, rows[count - 1]), column, rowOffset + Math.Max(start, rows[count - 1]), column2, false, true);
                return;
            }
            AutoFitRow(rowOffset + start, column, rowOffset + start, column2, false, true);
            return;
        }
        AutoFitRow(rowOffset + rows[0], column, rowOffset + rows[0], column2, false, true);
    }

    /// <summary>
    /// Without view indexes, the base fits the given range directly. With them, a single cell is
    /// first translated to model coordinates. A wider range is split by columnLayout into runs of
    /// consecutive mapped columns, and AutoFitRowRange fits each run, mapping rows one at a time
    /// when rowLayout covers the start row. The multi-cell path always returns true and does not
    /// use the last argument.
    /// </summary>
    protected internal override bool AutoFitRow(int row, int column, int row2, int column2, bool e, bool f = true)
    {
        SheetView view = View;
        bool result;
        if (view.HasViewIndexes)
        {
            if (row == row2 && column == column2)
            {
                int modelRow = view.GetModelRowFromViewRow(row);
                int modelColumn = view.GetModelColumnFromViewColumn(column);
                result = base.AutoFitRow(modelRow, modelColumn, modelRow, modelColumn, e, true);
            }
            else
            {
                SparseArray2 columnLayout = view.columnLayout;
                // mapRows is true when rowLayout exists and its used length is at least the start
                // row.
                bool mapRows = view.rowLayout != null && !(view.rowLayout.UsedLength < row);
                if (columnLayout == null || columnLayout.UsedLength < column)
                {
                    AutoFitRowRange(mapRows, row, row2, column, column2, e);
                }
                else
                {
                    // columnLayout[c] gives the mapped column for view column c; when the entry is
                    // null, c itself is used. Example: view columns 0–2 mapped to 5, 6 and 2 are
                    // fitted as 5–6 and then 2.
                    int? previous = null;
                    int? current = null;
                    int start = -1;
                    int end = -1;
                    for (int c = column; c <= column2; c++)
                    {
                        current = columnLayout[c] as int?;
                        if (start == -1)
                        {
                            if (!current.HasValue)
                            {
                                end = start = c;
                            }
                            else
                            {
                                end = start = current.Value;
                            }
                            previous = current;
                        }
                        else
                        {
                            if (!current.HasValue)
                            {
                                if (previous.HasValue)
                                {
                                    if (end != c - 1)
                                    {
                                        AutoFitRowRange(mapRows, row, row2, start, end, e);
                                        end = start = c;
                                    }
                                    else
                                    {
                                        end++;
                                    }
                                }
                                else
                                {
                                    end = c;
                                }
                            }
                            else if (end != current.Value - 1)
                            {
                                AutoFitRowRange(mapRows, row, row2, start, end, e);
                                end = start = current.Value;
                            }
                            else
                            {
                                end++;
                            }
                            previous = current;
                        }
                    }
                    if (start != -1)
                    {
                        AutoFitRowRange(mapRows, row, row2, start, end, e);
                    }
                }
                result = true;
            }
        }
        else
        {
            result = base.AutoFitRow(row, column, row2, column2, e, f);
        }
        return result;
    }

    /// <summary>
    /// Unless AutoFitRowOptions includes ExcludeHeaders, the height is raised to at least the
    /// view's measured preferred height for this row. The model row is mapped to its view row for
    /// the measurement, and the result is truncated to int.
    /// </summary>
    protected override void ProcessAutoRowHeightExtra(int row, ref int height)
    {
        PreferredSizeRowOptions options = View.RalraNo.AutoFitRowOptions;
        if ((options & PreferredSizeRowOptions.ExcludeHeaders) == 0)
        {
            int headerHeight = (int)View.MeasurePreferredRowHeight(View.GetViewRowFromModelRow(row), options, false, false, false, true);
            height = Math.Max(height, headerHeight);
        }
    }

    /// <summary>
    /// Fits one column run. With mapRows, each view row is translated to its model row and fitted
    /// on its own; otherwise the whole row span is fitted in one base call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void AutoFitRowRange(bool mapRows, int row, int row2, int column, int column2, bool e)
    {
        if (mapRows)
        {
            for (int r = row; r <= row2; r++)
            {
                int modelRow = View.GetModelRowFromViewRow(r);
                base.AutoFitRow(modelRow, column, modelRow, column2, e, true);
            }
            return;
        }
        base.AutoFitRow(row, column, row2, column2, e, true);
    }

    /// <summary>
    /// Two ranges are fitted as their union in one call when they intersect, start on the same row,
    /// or the first spans the second's start or end row. Otherwise each is fitted on its own.
    /// </summary>
    internal void AutoFitMergedRows(CellRange first, CellRange second, bool f)
    {
        if (first.Intersects(second) || first.Row == second.Row || first.IntersectRow(second.Row) || first.IntersectRow(second.Row2))
        {
            CellRange union = new CellRange(first);
            union.UnionWith(second);
            AutoFitRow(union.Row, union.Column, union.Row2, union.Column2, false, f);
            return;
        }
        AutoFitRow(first.Row, first.Column, first.Row2, first.Column2, false, f);
        AutoFitRow(second.Row, second.Column, second.Row2, second.Column2, false, f);
    }

    /// <summary>
    /// With a specific start row, headers and footers are excluded from the measurement. With row
    /// -1, the owner's AutoFitColumnOptions are used, or ExcludeSpans when there is no owner.
    /// Hidden columns are always measured. Each column in the span is made visible, and its width
    /// is set to the measured width truncated to int; the result is always true.
    /// </summary>
    protected internal override bool AutoFitColumn(int row, int row2, int column, int column2, bool includeCustomSize, bool includeHidden)
    {
        RalraNo spread = View.GetFirstOwner();
        PreferredSizeColumnOptions options;
        if (row != -1)
        {
            options = PreferredSizeColumnOptions.ExcludeHeaders | PreferredSizeColumnOptions.ExcludeFooters | PreferredSizeColumnOptions.IncludeHidden;
        }
        else
        {
            options = (spread == null ? PreferredSizeColumnOptions.ExcludeSpans : spread.AutoFitColumnOptions) | PreferredSizeColumnOptions.IncludeHidden;
        }
        for (int c = column; c <= column2; c++)
        {
            View.SetColumnVisible(c, true);
            View.SetColumnWidth(c, (int)View.MeasurePreferredColumnWidth(row, row2, c, options, false, -1));
        }
        return true;
    }

    /// <summary>
    /// Adds grid-line or border thickness on the leading and bottom sides to size. It then raises
    /// size to at least the row header height at 96 DPI. Nothing changes when no owning RalraNo is
    /// found.
    /// </summary>
    internal override void AdjustSizeWithGridLineAndBorder(ref int size)
    {
        SheetView sheet = ActiveView;
        RalraNo spread = sheet == null ? null : sheet.GetFirstOwner();
        if (spread == null)
        {
            return;
        }
        // Without the Style legacy behavior, the workbook's Normal style supplies the border. With
        // it, the sheet-level style format at (-1, -1) does.
        bool useNormalStyle = (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
        GrapeCity.Spreadsheet.StyleFormat style;
        if (useNormalStyle)
        {
            style = ((GrapeCity.Spreadsheet.Workbook)SpreadBook).Styles.NormalStyle;
        }
        else
        {
            style = base.GetStyleFormat(-1, -1, false);
        }
        SpreadView root = spread.GetRootWorkbook();
        bool rightToLeft = spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
        GridLine horizontal = sheet.HorizontalGridLine;
        GridLine vertical = sheet.VerticalGridLine;
        FarPoint.Win.IBorder border = StyleBridge.GetBorderFromStyle(ref style, SpreadBook, false);
        int borderLeading, borderTop, borderTrailing, borderBottom;
        root.ComputeBorderSizes(sheet, rightToLeft, border, vertical, horizontal, out borderLeading, out borderTop, out borderTrailing, out borderBottom);
        int gridLeading, gridTop, gridTrailing, gridBottom;
        root.ComputeGridLineSizes(sheet, rightToLeft, vertical, horizontal, out gridLeading, out gridTop, out gridTrailing, out gridBottom);
        int collapsedLeading, collapsedTop, collapsedTrailing;
        root.ComputeCollapsedBorderSizes(rightToLeft, gridTop, gridTrailing, gridBottom, out collapsedLeading, out collapsedTop, out collapsedTrailing);
        // On each side the thicker of grid line and border counts, with the leading border reduced
        // by the collapsed trailing size, and the total is clamped at 0. Example: size 20,
        // gridLeading 1, borderLeading 2, collapsedTrailing 1, gridBottom 1, borderBottom 2 gives
        // 20 + max(1, 1) + max(1, 2) = 23.
        size = Math.Max(0, size + Math.Max(gridLeading, borderLeading - collapsedTrailing) + Math.Max(gridBottom, borderBottom));
        System.Drawing.Bitmap bitmap = null;
        System.Drawing.Graphics graphics;
        try
        {
            // A Graphics for the screen is tried first. If creating it throws, one created from a
            // 1×1 bitmap is used instead.
            graphics = System.Drawing.Graphics.FromHwndInternal(IntPtr.Zero);
        }
        catch
        {
            bitmap = new System.Drawing.Bitmap(1, 1);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
        }
        bitmap?.Dispose();
        int headerHeight = sheet.ComputeRowHeaderHeight(graphics, spread);
        float dpiY = graphics.DpiY;
        // The header height is converted to 96 DPI, with halves rounded away from zero. Example:
        // 30 at 144 DPI gives 30 × 96 / 144 = 20.
        if (dpiY != 96f)
        {
            headerHeight = (int)Math.Round((double)(headerHeight * 96 / dpiY), MidpointRounding.AwayFromZero);
        }
        size = Math.Max(headerHeight, size);
    }

    /// <summary>
    /// When the workbook's styles are not flattened, the row axis AutoSize value acts as a minimum
    /// for the font height.
    /// </summary>
    internal override int GetPreferredNormalFontHeight(bool a = false)
    {
        int height = base.GetPreferredNormalFontHeight(a);
        if (!((GrapeCity.Spreadsheet.Workbook)SpreadBook).Styles.IsFlattenStyles)
        {
            return Math.Max(height, SpreadLayout.RowAxis.AutoSize);
        }
        return height;
    }

    internal override int FrozenRowCount
    {
        get { return View.FrozenRowCount; }
    }

    public override int FrozenTrailingRowCount
    {
        get { return View.FrozenTrailingRowCount; }
    }

    /// <summary>
    /// Both auto-sort flags read false when no view is attached.
    /// </summary>
    internal override bool AutoSortFrozenRows
    {
        get
        {
            if (View == null)
            {
                return false;
            }
            return View.AutoSortFrozenRows;
        }
    }

    internal override bool AutoSortTrailingFrozenRows
    {
        get
        {
            if (View == null)
            {
                return false;
            }
            return View.AutoSortTrailingFrozenRows;
        }
    }

    /// <summary>
    /// False for styles with no renderer or with a UniversalCellType renderer. Otherwise the result
    /// is true only when the style's extend data is a CellStyleInfo that has a lock font.
    /// </summary>
    internal override bool CanUseLockedFont(ref GrapeCity.Spreadsheet.StyleFormat style)
    {
        FarPoint.Win.Spread.CellType.IRenderer renderer = StyleBridge.GetRenderer(ref style);
        if (renderer == null || renderer is FarPoint.Win.Spread.CellType.UniversalCellType)
        {
            return false;
        }
        CellStyleInfo styleInfo = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref style) as CellStyleInfo;
        return styleInfo != null && styleInfo.HasLockFont();
    }

    /// <summary>
    /// Acts only in legacy border mode. After unmerging, the top-left cell takes the border its
    /// neighbour draws on the shared edge. With more than one row, the top border of the cell below
    /// becomes its bottom border. With more than one column, the left border of the cell to the
    /// right becomes its right border. Borders change only when the neighbour has a line and the
    /// style or color differs.
    /// </summary>
    protected override void OnUnMerged(ref GrapeCity.Spreadsheet.Reference range)
    {
        if (SpreadBook.IsLegacyBorderMode())
        {
            int row = range.Row;
            int column = range.Column;
            if (range.RowCount > 1)
            {
                GrapeCity.Spreadsheet.IRange cell = base.Cells[row, column];
                GrapeCity.Spreadsheet.IRange below = base.Cells[row + 1, column];
                GrapeCity.Spreadsheet.BorderLineStyle lineStyle = below.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeTop].LineStyle;
                GrapeCity.Spreadsheet.Color color = lineStyle == GrapeCity.Spreadsheet.BorderLineStyle.None ? GrapeCity.Spreadsheet.Color.Empty : below.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeTop].Color;
                if (lineStyle != GrapeCity.Spreadsheet.BorderLineStyle.None)
                {
                    if (cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeBottom].LineStyle != lineStyle || !cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeBottom].Color.Equals(color))
                    {
                        cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeBottom].LineStyle = lineStyle;
                        if (lineStyle != GrapeCity.Spreadsheet.BorderLineStyle.None)
                        {
                            cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeBottom].Color = color;
                        }
                    }
                }
            }
            // Same copy across the vertical edge between the top-left cell and the cell to its
            // right.
            if (range.ColumnCount > 1)
            {
                GrapeCity.Spreadsheet.IRange cell = base.Cells[row, column];
                GrapeCity.Spreadsheet.IRange right = base.Cells[row, column + 1];
                GrapeCity.Spreadsheet.BorderLineStyle lineStyle = right.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeLeft].LineStyle;
                GrapeCity.Spreadsheet.Color color = lineStyle == GrapeCity.Spreadsheet.BorderLineStyle.None ? GrapeCity.Spreadsheet.Color.Empty : right.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeLeft].Color;
                if (lineStyle != GrapeCity.Spreadsheet.BorderLineStyle.None)
                {
                    if (cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeRight].LineStyle != lineStyle || !cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeRight].Color.Equals(color))
                    {
                        cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeRight].LineStyle = lineStyle;
                        if (lineStyle != GrapeCity.Spreadsheet.BorderLineStyle.None)
                        {
                            cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeRight].Color = right.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeLeft].Color;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only in legacy border mode, and only when a merged cell found at the range's top-left
    /// overlaps the range. The given border's right edge goes to the top-left cell when the range
    /// spans columns, and its bottom edge when it spans rows. NotSet edges are ignored, and a None
    /// style sets no color.
    /// </summary>
    protected override void OnAfterMerged(ref GrapeCity.Spreadsheet.Reference range, ref GrapeCity.Spreadsheet.Border border)
    {
        if (SpreadBook.IsLegacyBorderMode())
        {
            bool overlapped = false;
            int row = range.Row;
            int column = range.Column;
            GrapeCity.Spreadsheet.Reference merged;
            if (((GrapeCity.Spreadsheet.LayoutManager)SpreadLayout).FindMergedCell(row, column, out merged))
            {
                overlapped = range.IsOverlapped(merged.Row, merged.Column, merged.Row2, merged.Column2);
            }
            if (overlapped)
            {
                int row2 = range.Row2;
                int column2 = range.Column2;
                GrapeCity.Spreadsheet.IRange cell = base.Cells[row, column];
                if (column != column2)
                {
                    if (border.Right.Style != GrapeCity.Spreadsheet.BorderLineStyle.NotSet)
                    {
                        GrapeCity.Spreadsheet.IBorder rightBorder = cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeRight];
                        // The assignment inside the condition sets the line style first and then
                        // tests the value just assigned.
                        if ((rightBorder.LineStyle = border.Right.Style) != GrapeCity.Spreadsheet.BorderLineStyle.None)
                        {
                            cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeRight].Color = border.Right.Color;
                        }
                    }
                }
                if (row != row2)
                {
                    if (border.Bottom.Style != GrapeCity.Spreadsheet.BorderLineStyle.NotSet)
                    {
                        GrapeCity.Spreadsheet.IBorder bottomBorder = cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeBottom];
                        if ((bottomBorder.LineStyle = border.Bottom.Style) != GrapeCity.Spreadsheet.BorderLineStyle.None)
                        {
                            cell.Borders[GrapeCity.Spreadsheet.BordersIndex.EdgeBottom].Color = border.Bottom.Color;
                        }
                    }
                }
            }
        }
    }

    internal void InvalidateDrawing(int row, int column, int row2, int column2)
    {
        base.InvalidateDrawingLayout(row, column, row2, column2);
    }

    /// <summary>
    /// The base handles the filter change first. The row axis cache is then invalidated from start
    /// to end and the view refreshes its filter state. OnAutoFilterCleared below follows the same
    /// order.
    /// </summary>
    internal override void OnAutoFilterChanged(GrapeCity.Spreadsheet.AutoFilter filter, int start, int end)
    {
        base.OnAutoFilterChanged(filter, start, end);
        UpdateLinearRangeAxisManager(start, end, true);
        if (View != null)
        {
            View.RefreshAutoFilterState();
        }
    }

    internal override void OnAutoFilterCleared(GrapeCity.Spreadsheet.AutoFilter filter, int start, int end)
    {
        base.OnAutoFilterCleared(filter, start, end);
        UpdateLinearRangeAxisManager(start, end, true);
        if (View != null)
        {
            View.RefreshAutoFilterState();
        }
    }

    /// <summary>
    /// Reads through the view's data model, so a view must be attached.
    /// </summary>
    internal override object GetCustomDataModelValue(int row, int column)
    {
        return View.DataModel.GetValue(row, column);
    }

    internal override bool IsUsedWorksheetDataModel()
    {
        return View.IsWorksheetDataModel;
    }

    /// <summary>
    /// Skipped while the layout manager ignores linear updates or no view is attached. It
    /// invalidates end - start + 1 entries from start on the view's cached axis manager; for
    /// example start 3 and end 7 invalidate 5 rows. When shapes exist and drawing updates are not
    /// skipped, their frozen info is updated before the invalidation and all shapes are refreshed
    /// after it.
    /// </summary>
    internal override void UpdateLinearRangeAxisManager(int start, int end, bool isRow)
    {
        if (!SpreadLayout.ignoreUpdateLinearManager && View != null)
        {
            bool hasShapes = View.DrawingContainer.ContainedObjects.Count != 0;
            if (hasShapes && !View.SkipDrawingUpdates)
            {
                View.DrawingContainer.UpdateFrozenShapeInfo(start, isRow);
            }
            if (isRow)
            {
                View.CachedLinearRangeAxisManager.InvalidateRows(start, end - start + 1);
            }
            else
            {
                View.CachedLinearRangeAxisManager.InvalidateColumns(start, end - start + 1);
            }
            if (!View.SkipDrawingUpdates && hasShapes)
            {
                View.DrawingContainer.RefreshAllShapes(false);
            }
        }
    }

    /// <summary>
    /// Turns outline changes into range-group model events: changeType 0 raises Add, 1 raises
    /// Remove, 2 raises Clear, and 3 or 4 raise Expand events for the affected groups. Type 4 also
    /// raises RangeGroupStateChanged on the RalraNo for groups matched by level. Counts are end -
    /// start + 1. Shapes are refreshed afterwards, except when a 3 or 4 arrives while
    /// OutlineSuspended is set, which returns early.
    /// </summary>
    internal override void OnOutlineChanged(int start, int end, bool isRow, int changeType, List<int> levels = null, List<int> levelStarts = null, List<int> levelEnds = null, List<int> expandStarts = null, List<int> expandEnds = null)
    {
        if (View != null)
        {
            bool hasShapes = View.DrawingContainer.ContainedObjects.Count != 0;
            WorkSheetRangeGroupModel model = View.RangeGroupModel as WorkSheetRangeGroupModel;
            switch (changeType)
            {
                case 0:
                    if (model != null)
                    {
                        model.RaiseChanged(new RangeGroupModelEventArgs(start, end - start + 1, isRow, RangeGroupModelEventType.Add));
                    }
                    break;
                case 1:
                    if (model != null)
                    {
                        model.RaiseChanged(new RangeGroupModelEventArgs(start, end - start + 1, isRow, RangeGroupModelEventType.Remove));
                    }
                    break;
                case 2:
                    if (model != null)
                    {
                        model.RaiseChanged(new RangeGroupModelEventArgs(isRow, RangeGroupModelEventType.Clear));
                    }
                    break;
                case 3:
                case 4:
                    if (OutlineSuspended)
                    {
                        return;
                    }
                    RalraNo spread = View?.RalraNo;
                    SpreadView root = spread?.GetRootWorkbook();
                    if (model != null)
                    {
                        bool changed = false;
                        // With level lists, only groups in each listed range whose Level equals
                        // the listed level raise events. Without them, every group between start
                        // and end does.
                        if (levels != null && levels.Count > 0)
                        {
                            changed = true;
                            for (int count = levels.Count, r = 0; r < count; r++)
                            {
                                System.Collections.ArrayList infos = model.GetRangeGroupInfos(levelStarts[r], levelEnds[r], isRow);
                                foreach (RangeGroupInfo info in infos)
                                {
                                    if (levels[r] == info.Level)
                                    {
                                        model.RaiseChanged(new RangeGroupModelEventArgs(new System.Collections.ArrayList() { info }, info.State == GroupState.Expanded, isRow, new int[0], RangeGroupModelEventType.Expand));
                                        // State-changed notifications are raised only on this
                                        // level-matched path, and only for type 4.
                                        if (changeType == 4 && spread != null)
                                        {
                                            spread.RaiseRangeGroupStateChanged(root, info, isRow);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            System.Collections.ArrayList infos = model.GetRangeGroupInfos(start, end, isRow);
                            foreach (RangeGroupInfo info in infos)
                            {
                                model.RaiseChanged(new RangeGroupModelEventArgs(new System.Collections.ArrayList() { info }, info.State == GroupState.Expanded, isRow, new int[0], RangeGroupModelEventType.Expand));
                                changed = true;
                            }
                        }
                        // Each expandStarts/expandEnds pair also raises an Expand event for its
                        // span; both lists are read at the same index.
                        if (expandStarts != null && expandStarts.Count > 0)
                        {
                            for (int i = 0; i < expandStarts.Count; i++)
                            {
                                int expandStart = expandStarts[i];
                                int expandEnd = expandEnds[i];
                                model.RaiseChanged(new RangeGroupModelEventArgs(expandStart, expandEnd - expandStart + 1, isRow, RangeGroupModelEventType.Expand));
                            }
                        }
                        // Row or column change details fire only when at least one group event was
                        // raised above.
                        if (View != null && changed)
                        {
                            if (isRow)
                            {
                                View.FireRowChangedDetail(start, end - start + 1);
                            }
                            else
                            {
                                View.FireColumnChangedDetail(start, end - start + 1);
                            }
                        }
                    }
                    break;
            }
            if (hasShapes)
            {
                View.DrawingContainer.RefreshAllShapes(false);
            }
        }
    }

    /// <summary>
    /// Raises the changing counterpart of OnOutlineChanged before the change happens: Remove for
    /// type 1 and Clear for type 2. For type 4 it returns the RalraNo's
    /// RaiseRangeGroupStateChanging result. All other types, a missing range-group model, or a
    /// missing RalraNo give false.
    /// </summary>
    internal override bool BeforeOutlineChanged(int start, int end, bool isRow, int changeType, int level = -1)
    {
        WorkSheetRangeGroupModel model = View.RangeGroupModel as WorkSheetRangeGroupModel;
        if (model != null)
        {
            switch (changeType)
            {
                case 1:
                    model.RaiseChanging(new RangeGroupModelEventArgs(start, end - start + 1, isRow, RangeGroupModelEventType.Remove));
                    break;
                case 2:
                    model.RaiseChanging(new RangeGroupModelEventArgs(isRow, RangeGroupModelEventType.Clear));
                    break;
                case 4:
                    if (View != null)
                    {
                        RalraNo spread;
                        if ((spread = View.RalraNo) != null)
                        {
                            return spread.RaiseRangeGroupStateChanging(View, level, start, end, isRow);
                        }
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// While the active SpreadView is copying a selection, the paste goes through the mapped
    /// ClipboardPasteAll action, after the range is selected and its sheet activated. If no such
    /// action is mapped, the method returns without pasting. Otherwise the base paste runs. With no
    /// RalraNo nothing happens.
    /// </summary>
    protected override void PasteCore(GrapeCity.Spreadsheet.IRange range)
    {
        RalraNo spread = View.RalraNo;
        if (spread != null)
        {
            SpreadView spreadView = spread.ActiveView;
            if (spreadView.IsCopyingSelection())
            {
                FarPoint.Win.Spread.Action action = spread.GetActionMap().Get(SpreadActions.ClipboardPasteAll);
                if (action != null)
                {
                    range.Select();
                    ((GrapeCity.Spreadsheet.ISheet)range.Worksheet).Activate();
                    action.PerformAction(spreadView);
                    return;
                }
            }
            else
            {
                base.PasteCore(range);
            }
        }
    }

    /// <summary>
    /// Tells the view whether the sheet is now visible; there is no call when no view is attached.
    /// </summary>
    protected override void OnVisibleChanged(GrapeCity.Spreadsheet.SheetVisibility visibility)
    {
        View?.ApplyVisibilityChange(visibility == GrapeCity.Spreadsheet.SheetVisibility.Visible);
    }

    /// <summary>
    /// Only frozen splits notify the view of the new frozen row and column counts.
    /// </summary>
    protected override void OnSplitChanged(int row, int column, bool frozen)
    {
        if (frozen)
        {
            View.NotifyFrozenCountChanged(row, column);
        }
    }

    /// <summary>
    /// Updates zoom-dependent parts when the zoom changes. The status bar shows the zoom as a
    /// percent, or is cleared for a zoom of zero or less. Drawing, note and chart containers take
    /// the view's ScaleDimensionX. The property-changed notification and the prop array update run
    /// even without a RalraNo.
    /// </summary>
    protected override void OnZoomScaleChanged(float zoom)
    {
        SheetView sheet = ActiveView;
        RalraNo spread = ActiveView.RalraNo;
        if (spread != null)
        {
            FpStatusBar statusBar = spread.StatusBar2;
            if (statusBar != null)
            {
                if (zoom > 0f)
                {
                    // Halves round away from zero, so a zoom of 1.125 shows 113.
                    statusBar.SetZoomPercent((float)Math.Round((double)(zoom * 100f), MidpointRounding.AwayFromZero));
                }
                else
                {
                    statusBar.ClearZoomPercent();
                }
            }
            // Containers receive the new factor only when they are bound to a sheet view.
            if (sheet.DrawingContainer != null && View.DrawingContainer.SheetView != null)
            {
                sheet.DrawingContainer.ZoomFactor = sheet.ScaleDimensionX;
            }
            if (sheet.NotesContainer != null && View.NotesContainer.SheetView != null)
            {
                sheet.NotesContainer.ZoomFactor = sheet.ScaleDimensionX;
            }
            if (View.RalraNo.Features.EnhancedShapeEngine && View.Charts.Count > 0)
            {
                for (int i = 0; i < sheet.chartList.Count; i++)
                {
                    sheet.GetChart(i).ZoomFactor = sheet.ScaleDimensionX;
                }
            }
            // For a sheet with a default style shown in its first SpreadView, the first viewport's
            // top and left offsets become the scaled content padding. This happens only when the
            // padded size exceeds the header pane's matching size; otherwise the offset is 0.
            if (sheet.HasDefaultStyle)
            {
                SpreadView spreadView = (SpreadView)sheet.SpreadViews[0];
                if (View == spreadView.GetSheetView())
                {
                    System.Windows.Forms.Padding padding = ShapePrinter.ContentPadding;
                    float scale = View.RalraNo.ScaleFactor;
                    GridLayout layout = spreadView.GetRowHeaderPane(true);
                    int rowSize = layout.GetRowSize(0);
                    int columnSize = layout.GetColumnSize(0);
                    GrapeCity.Drawing.Size paddedSize = ShapePrinter.GetPaddedSize(View.Worksheet, rowSize, columnSize);
                    if (paddedSize.Height <= columnSize)
                    {
                        spreadView.SetViewportTopOffset(0, 0);
                    }
                    else
                    {
                        spreadView.SetViewportTopOffset(0, (int)(padding.Top * scale));
                    }
                    if (paddedSize.Width <= rowSize)
                    {
                        spreadView.SetViewportLeftOffset(0, 0);
                    }
                    else
                    {
                        spreadView.SetViewportLeftOffset(0, (int)(padding.Left * scale));
                    }
                }
            }
        }
        sheet.FirePropertyChanged("ZoomFactor");
        sheet.UpdatePropArray("ZoomFactor", base.ZoomFactor);
    }

    /// <summary>
    /// For custom data models, the calculation engine reads the cell straight from the view's data
    /// model. With no view, or with a WorksheetDataModel, the base storage answers.
    /// </summary>
    public override void GetValue(GrapeCity.CalcEngine.IEvaluationContext context, int row, int column, ref GrapeCity.CalcEngine.CellValue value)
    {
        SheetView sheet = ActiveView;
        if (sheet == null || View.DataModel is WorksheetDataModel)
        {
            base.GetValue(context, row, column, ref value);
            return;
        }
        value.SetValue(View.DataModel.GetValue(row, column));
    }

    /// <summary>
    /// For every stored note, refreshes it in the view. Where the worksheet also holds a comment on
    /// that cell and the view has a matching note, the comment shape's rectangle is copied onto the
    /// note and the comment is deleted.
    /// </summary>
    internal override void CleanNotes()
    {
        DefaultSheetDataModel model = View.DataModel as DefaultSheetDataModel;
        if (model != null)
        {
            SparseMatrix notes = model.cellNotes;
            if (notes != null)
            {
                GrapeCity.Spreadsheet.IWorksheet worksheet = this;
                int row = -1;
                while ((row = notes.FindNextRow(row)) != -1)
                {
                    int column = -1;
                    while ((column = notes.FindNextColumn(row, column)) != -1)
                    {
                        View.UpdateNotes(row, column, true);
                        GrapeCity.Spreadsheet.IComment comment = worksheet.Cells[row, column].Comment;
                        if (comment != null)
                        {
                            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = View.NotesContainer.GetCellNote(row, column);
                            if (note != null)
                            {
                                // The rectangle is read before Delete removes the comment and its
                                // shape.
                                GrapeCity.Drawing.Rectangle rectangle = base.Drawing.GetRectangle((GrapeCity.Drawing.IDrawingContext)null, comment.Shape as GrapeCity.Spreadsheet.Drawing.DrawingObject, false);
                                comment.Delete();
                                // The note's temporary zoom factor is reset while the bounds are
                                // assigned and then restored from the returned value.
                                float zoom = note.ResetTemporaryZoomFactor();
                                note.Top = (int)rectangle.Top;
                                note.Left = (int)rectangle.Left;
                                note.Width = (int)rectangle.Width;
                                note.Height = (int)rectangle.Height;
                                note.ReverTemporaryZoomFactor(zoom);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The visibility searches are answered by the RalraNo's active SpreadView, not by the
    /// worksheet.
    /// </summary>
    internal override int NextVisibleColumn(int column)
    {
        SpreadView spreadView = View.RalraNo?.ActiveView;
        return spreadView.GetVisibleColumnIndex(column, false, false);
    }

    internal override int NextVisibleRow(int row)
    {
        SpreadView spreadView = View.RalraNo?.ActiveView;
        return spreadView.FindVisibleRowForward(row, false);
    }

    internal override int PreviousVisibleRow(int row)
    {
        SpreadView spreadView = View.RalraNo?.ActiveView;
        return spreadView.FindVisibleRowBackward(row, false);
    }

    internal override int PreviousVisibleColumn(int column)
    {
        SpreadView spreadView = View.RalraNo?.ActiveView;
        return spreadView.FindVisibleColumnBackward(column, false, false);
    }

    /// <summary>
    /// Splits range into a timeline and a value block. The timeline is the first column from the
    /// second row down; the values are the other columns from the first row. The chart is 650×370
    /// scaled by ScaleFactor and placed at the location of the cell rectangle spanning (0, 0) to at
    /// most row 9 and column 6 of the first viewport. It is shifted back by any overflow past the
    /// viewport's right or bottom edge.
    /// </summary>
    protected override void OnCreateForecastWorksheet(bool a, GrapeCity.Spreadsheet.Reference range, string name)
    {
        SheetView sheet = View;
        RalraNo spread = sheet.RalraNo;
        GrapeCity.Spreadsheet.Reference timeline = new GrapeCity.Spreadsheet.Reference(range.Row + 1, range.Column, range.Row2, range.Column);
        GrapeCity.Spreadsheet.Reference values = new GrapeCity.Spreadsheet.Reference(range.Row, range.Column + 1, range.Row2, range.Column2);
        float scale = spread.ScaleFactor;
        System.Drawing.Rectangle viewport = spread.GetViewportRectangle(0, 0);
        System.Drawing.Size size = new System.Drawing.Size((int)(650f * scale), (int)(370f * scale));
        System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(spread.GetCellRectangle(0, 0, Math.Min(spread.GetViewportBottomRow(0), 9), Math.Min(spread.GetViewportRightColumn(0), 6)).Location, size);
        int dx = bounds.Right - viewport.Right;
        int dy = bounds.Bottom - viewport.Bottom;
        // The shift is capped by the chart's own left or top. Example: at scale 1.5 the size is
        // 975×555; a right edge at 1100 against a viewport right of 1000 gives dx 100, capped at
        // bounds.Left.
        if (dx > 0 || dy > 0)
        {
            if (dx > 0)
            {
                dx = Math.Min(bounds.Left, dx);
            }
            if (dy > 0)
            {
                dy = Math.Min(bounds.Top, dy);
            }
            bounds.Offset(-dx, -dy);
        }
        bounds.X = (int)(bounds.X / scale);
        bounds.Y = (int)(bounds.Y / scale);
        CreateForecastForm.CreateForecastChart(a, sheet, values, timeline, bounds, true, name);
    }

    /// <summary>
    /// Collects the view's used spans over the whole sheet as references, and count receives their
    /// number. Returns null when there are none.
    /// </summary>
    protected override List<GrapeCity.Spreadsheet.Reference> ProcessAutoMergedCells(int a, int b, int c, int d, bool e, out int count)
    {
        count = 0;
        DefaultSheetSpanModel spanModel = SpreadExcelBridge.BuildUsedSpanModel(View);
        if (!spanModel.IsEmpty())
        {
            List<GrapeCity.Spreadsheet.Reference> references = new List<GrapeCity.Spreadsheet.Reference>();
            System.Collections.IEnumerator enumerator = spanModel.GetEnumerator(0, 0, View.RowCount, View.ColumnCount);
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                CellRange range = enumerator.Current as CellRange;
                if (range != null)
                {
                    references.Add(new GrapeCity.Spreadsheet.Reference(range.Row, range.Column, range.Row2, range.Column2));
                }
            }
            if ((count = references.Count) > 0)
            {
                return references;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the FarPoint chart by the drawing object's name in the view's Charts collection.
    /// </summary>
    protected override object GetAssociatedObject(GrapeCity.Spreadsheet.Charts.IChartObject chartObject)
    {
        FarPoint.Win.Spread.Chart.SpreadChartCollection charts = View.Charts;
        return charts[((GrapeCity.Spreadsheet.Drawing.IDrawingObject)chartObject).Name];
    }

    /// <summary>
    /// When saving as view with mapped columns, each hidden model column is translated to its view
    /// column in a new bitmap. Otherwise the base bitmap is returned as it is. The scan stops once
    /// the sheet's last column is reached. Example: hidden model column 4 shown as view column 1
    /// sets bit 1.
    /// </summary>
    protected override GrapeCity.Spreadsheet.IntervalBitmap GetHiddenColumnBitmapForExcelExport(ExportContext context)
    {
        GrapeCity.Spreadsheet.IntervalBitmap hidden = base.GetHiddenColumnBitmapForExcelExport(context);
        GrapeCity.Spreadsheet.IntervalBitmap result = hidden;
        if (SpreadBook.isSaveAsView && ColumnViewDataLength > 0)
        {
            result = new GrapeCity.Spreadsheet.IntervalBitmap();
            int lastColumn = ((GrapeCity.Spreadsheet.WorksheetBase)this).ColumnCount - 1;
            for (int i = 0, count = hidden.GetIntervalCount(); i < count; i++)
            {
                int start, end;
                hidden.GetInterval(i, out start, out end);
                for (int c = start; c <= end; c++)
                {
                    int viewColumn = GetViewColumnFromModelColumn(c);
                    result.Set(viewColumn);
                    if (c >= lastColumn)
                    {
                        return result;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same remapping for rows: hidden model rows become view rows when saving as view with mapped
    /// rows, and the scan stops at the last row.
    /// </summary>
    protected override GrapeCity.Spreadsheet.IntervalBitmap GetHiddenRowBitmapForExcelExport(ExportContext context)
    {
        GrapeCity.Spreadsheet.IntervalBitmap hidden = base.GetHiddenRowBitmapForExcelExport(context);
        GrapeCity.Spreadsheet.IntervalBitmap result = hidden;
        int lastRow = ((GrapeCity.Spreadsheet.WorksheetBase)this).RowCount - 1;
        if (SpreadBook.isSaveAsView && RowViewDataLength > 0)
        {
            result = new GrapeCity.Spreadsheet.IntervalBitmap();
            for (int i = 0, count = hidden.GetIntervalCount(); i < count; i++)
            {
                int start, end;
                hidden.GetInterval(i, out start, out end);
                for (int r = start; r <= end; r++)
                {
                    int viewRow = GetViewRowFromModelRow(r);
                    result.Set(viewRow);
                    if (r >= lastRow)
                    {
                        return result;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The first call creates a PrintDocument and records whether its default page settings are
    /// landscape; every sheet then shares that result.
    /// </summary>
    protected override GrapeCity.Spreadsheet.Printing.PageOrientation GetOrientationDefault()
    {
        if (!defaultOrientation.HasValue)
        {
            System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument();
            defaultOrientation = document.DefaultPageSettings.Landscape ? GrapeCity.Spreadsheet.Printing.PageOrientation.Landscape : GrapeCity.Spreadsheet.Printing.PageOrientation.Portrait;
        }
        return defaultOrientation.Value;
    }

    internal GrapeCity.Drawing.Size GetPaperDimensions(GrapeCity.Spreadsheet.Printing.PaperSize paperSize, int dpi = 96)
    {
        return GetPaperSize(paperSize, dpi);
    }

    /// <summary>
    /// A non-empty base size is returned first. Otherwise the system paper size from PrintInfo is
    /// converted and cached. A size the system cannot resolve returns the default Size value,
    /// replacing the base's empty result.
    /// </summary>
    protected override GrapeCity.Drawing.Size GetPaperSize(GrapeCity.Spreadsheet.Printing.PaperSize paperSize, int dpi = 96)
    {
        GrapeCity.Drawing.Size size = base.GetPaperSize(paperSize, dpi);
        if (!size.IsEmpty)
        {
            return size;
        }
        if (!paperSizeCache.TryGetValue(paperSize, out size))
        {
            System.Drawing.Printing.PaperSize systemSize = PrintInfo.GetSystemPaperSize(paperSize);
            if (systemSize != null)
            {
                size = new GrapeCity.Drawing.Size((double)systemSize.Width, (double)systemSize.Height);
                paperSizeCache.Add(paperSize, size);
            }
        }
        return size;
    }

    /// <summary>
    /// Starts the range-move handling in the RalraNo's ActiveView2. It is skipped when there is no
    /// view or no RalraNo.
    /// </summary>
    protected override void OnAfterRangeMoved(GrapeCity.Spreadsheet.Worksheet targetSheet, int a, int b, int c, int d, int e, int f)
    {
        ActiveView?.RalraNo?.ActiveView2.BeginRangeMove(this, targetSheet, a, b, c, d, e, f);
    }

    internal GrapeCity.Spreadsheet.Charts.ChartObject AddChart(int row, int column, int row2, int column2)
    {
        return base.AddChartObject(row, column, row2, column2);
    }

    /// <summary>
    /// True when a view is attached whose data model is not the worksheet data model. The override
    /// text, value and formula hooks then go to the view instead of the base storage.
    /// </summary>
    protected override bool IsCustomModel()
    {
        if (View == null || View.IsWorksheetDataModel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Custom models take their text from the view; the worksheet model uses the base text.
    /// </summary>
    protected override string GetOverrideText(int row, int column)
    {
        if (!IsCustomModel())
        {
            return base.GetOverrideText(row, column);
        }
        return View.GetText(row, column);
    }

    protected override void SetOverrideValue(int row, int column, object value)
    {
        if (IsCustomModel())
        {
            View.SetValue(row, column, value);
            return;
        }
        base.SetOverrideValue(row, column, value);
    }

    protected override string GetOverrideFormula(int row, int column)
    {
        if (IsCustomModel())
        {
            return View.GetFormula(row, column);
        }
        return base.GetOverrideFormula(row, column);
    }

    /// <summary>
    /// Draws the view's drawing shapes into the page bounds for the range being printed; there is
    /// no drawing when the container is null.
    /// </summary>
    protected override void OnPrintCellRange(GrapeCity.Spreadsheet.Printing.PrintingContext context, GrapeCity.Spreadsheet.Reference range, GrapeCity.Drawing.Rectangle bounds)
    {
        FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer container = View.DrawingContainer;
        if (container != null)
        {
            container.DrawShapesToDocument(context, range, bounds);
        }
    }

    /// <summary>
    /// When shapes are included, widens the used range to cover the anchor of every visible,
    /// printable shape. The anchor is the shape's ChartAnchor, or else the container's stored shape
    /// info found by id. A start value of -1 takes the shape minimum directly; the other bounds
    /// take the wider of the two. Example: cells ending at row 10 and a shape anchored to rows 4–15
    /// give endRow 15.
    /// </summary>
    protected override void GetDimension(out int startRow, out int startColumn, out int endRow, out int endColumn, out int e, out int f, int g = 1048576, int h = 16384, bool includeShapes = false, bool j = true)
    {
        base.GetDimension(out startRow, out startColumn, out endRow, out endColumn, out e, out f, g, h, includeShapes, j);
        if (includeShapes)
        {
            SheetView sheet = ActiveView;
            if (sheet.DrawingContainer.ContainedObjects.Count > 0)
            {
                int maxRow = int.MinValue;
                int maxColumn = int.MinValue;
                int minRow = int.MaxValue;
                int minColumn = int.MaxValue;
                foreach (FarPoint.Win.Spread.DrawingSpace.PSShape shape in sheet.DrawingContainer.ContainedObjects)
                {
                    if (shape != null && shape.Visible && shape.CanPrint)
                    {
                        ShapeAnchor anchor = shape.ChartAnchor;
                        if (anchor == null)
                        {
                            anchor = sheet.DrawingContainer.GetShapeInfoById(shape.UniqueIdentifier.ToString());
                        }
                        maxRow = Math.Max(maxRow, anchor.EndRow);
                        maxColumn = Math.Max(maxColumn, anchor.EndColumn);
                        minRow = Math.Min(minRow, anchor.StartRow);
                        minColumn = Math.Min(minColumn, anchor.StartColumn);
                    }
                }
                // maxRow still at int.MinValue means no visible printable shape was found, so the
                // dimensions stay as the base reported them.
                if (maxRow != int.MinValue)
                {
                    if (startRow == -1)
                    {
                        startRow = minRow;
                    }
                    else
                    {
                        startRow = Math.Min(startRow, minRow);
                    }
                    if (startColumn == -1)
                    {
                        startColumn = minColumn;
                    }
                    else
                    {
                        startColumn = Math.Min(startColumn, minColumn);
                    }
                    endRow = Math.Max(maxRow, endRow);
                    endColumn = Math.Max(maxColumn, endColumn);
                }
            }
        }
    }

    /// <summary>
    /// Sheets from this adapter print in black and white by default.
    /// </summary>
    protected override bool DefaultBlackAndWhite
    {
        get { return true; }
    }

    /// <summary>
    /// Pivot table cells get ActiveMenuHolder as their cell type, built from the pivot table.
    /// </summary>
    protected override GrapeCity.Spreadsheet.PivotTables.IPivotTableCellType CreatePivotTableCellType(GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable)
    {
        return new ActiveMenuHolder(pivotTable);
    }
}
