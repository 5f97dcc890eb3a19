/*
 * Imports charts from Excel drawing data into spreadsheet charts: it adds and names each chart on
 * a sheet, applies how empty and hidden values are shown, and places the chart from one of several
 * anchor forms. It runs in one of two modes. In the first, a spread plus sheet indexes is given,
 * and GetSheetView and ResolveSheetIndex pick the target sheet. In the second, a single SheetView
 * is given and every call goes to it. Positioning turns EMU values into pixels with the screen DPI
 * measured at construction, or turns a cell index plus a fractional offset into pixels using that
 * cell's row or column size; both routes build a CellAnchor and ask the sheet's DrawingContainer
 * for the bounds. The positioning and data-setting calls index sheetView.Charts[chartIndex], so
 * the chart at that index must already be there, as ExcelAddChart places it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Chart;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread.Chart;
using PlotArea = FarPoint.Win.Chart.PlotArea;

internal partial class ExcelChartHandler : JalneFenChartReader2,
JalneFenChartReader,
JalneFenChartWriter2,
JalneFenChartWriter,
JalneFenChartWriter6,
JalneFenChartWriter5,
JalneFenChartWriter4,
JalneFenChartReader4,
JalneFenChartReader3,
JalneFenChartReader7,
JalneFenChartReader8,
JalneFenChartReader9,
JalneFenChartReader6,
JalneFenChartWriter7,
JalneFenChartReaderSetting,
JalneFenChartWriterSupportCustomNames,
JalneFenChartDesingTime
{
    /// <summary>
    /// Spread mode: when this is non-null, sheets are looked up through its Sheets collection;
    /// otherwise ActiveSheet is used for every call.
    /// </summary>
    protected FarPoint.Win.Spread.RalraNo Spread;
    /// <summary>
    /// Set only by the single-sheet constructor and used only while Spread is null.
    /// </summary>
    protected FarPoint.Win.Spread.SheetView ActiveSheet;
    private JalneFenBiffRead biffReader;
    private JalneFenBiffWrite biffWriter;
    private ExcelWarningList warnings;
    /// <summary>
    /// Last values stored by ExcelSetShowHiddenData, kept after its type-specific overrides.
    /// </summary>
    private bool showHiddenData;
    private EmptyValueStyle emptyValueStyle;
    /// <summary>
    /// Applied to each chart that ExcelAddChart adds. It starts as a default instance, and
    /// ExcelSetShowHiddenData replaces it, so charts added later get the replacement.
    /// </summary>
    private ChartDataSetting chartDataSetting;
    private PlotArea plotArea;
    /// <summary>
    /// Reset to 0 for every chart added and by ExcelResetSeriesIndex.
    /// </summary>
    private int seriesIndex;
    private bool isActive;
    private ArrayList ExternalNames;
    private ArrayList DefinedNames;
    private ArrayList CustomNames;
    private List<object> Constants;
    private CalcContext Context;
    private ArrayList ExtraRecords;
    private List<string> SheetNames;
    /// <summary>
    /// Keyed by sheet name: the number of rows subtracted from incoming row indexes when
    /// HasLayoutFlag holds (RowHeaderColumns does the same for columns under HasStyleFlag).
    /// </summary>
    private Dictionary<string, int> ColumnHeaderRows;
    private Dictionary<string, int> RowHeaderColumns;
    private List<SeriesType> seriesTypes;
    private List<PlotAreaType> plotAreaTypes;
    private const string ChartTitleTag = "ChartTitle";
    private const string NameTag = "Name";
    private const string CategoryTag = "Category";
    private const string DataTag = "Data";
    private const string BubbleSizeTag = "BubbleSize";
    private const string OpenTag = "Open";
    private const string HighTag = "High";
    private const string LowTag = "Low";
    private const string CloseTag = "Close";
    private const int Flag256 = 256;
    private const int Flag65536 = 65536;
    private const int Flag16384 = 16384;
    private const int Flag1048576 = 1048576;
    /// <summary>
    /// Pixel sizes used in ComputeAnchorRectF when the axis model reports a size of 0 for a row or
    /// column.
    /// </summary>
    private const int DefaultRowHeight = 20;
    private const int DefaultColumnWidth = 60;
    /// <summary>
    /// EMU per inch as defined by DrawingML; pixels = emu * dpi / 914400, so at 96 DPI 914400 EMU
    /// is 96 px and 9525 EMU is 1 px.
    /// </summary>
    private const int EmuPerInch = 914400;
    private const float DefaultMargin = 4.5f;
    private List<ChartShape> shapes;
    private List<ChartShape> pendingShapes;
    /// <summary>
    /// Pie series that ExcelSetShowHiddenData hides and then clears once it has applied a new data
    /// setting.
    /// </summary>
    private List<PieSeries> pieSeries;
    /// <summary>
    /// ExcelSetChartPosAndSize caches a chart rectangle here when the sheet changes and
    /// rollbackSize is true; ApplyRelSizeAnchor then uses it in place of an empty shapeRect.
    /// </summary>
    private bool useCachedBounds;
    private Rectangle cachedBounds;
    private int shapeCounter;
    private const string ChartPartPrefix = "_xlchart.v2.";
    /// <summary>
    /// Read by ExcelSetShowHiddenData to force an empty-value style for some series types; None
    /// forces nothing.
    /// </summary>
    private SeriesType seriesType = SeriesType.None;
    /// <summary>
    /// Stays -1 until a constructor measures the screen DPI; every EMU and point conversion divides
    /// by or multiplies with these values.
    /// </summary>
    private double dpiX = -1d;
    private double dpiY = -1d;
    private List<int> axisIds = new List<int>();
    private int firstRow = -1;
    private int firstColumn = -1;
    private List<int> columnIndexes = new List<int>();
    /// <summary>
    /// When SpreadSheetIndex is not -1, every sheet lookup uses ReadSheetIndex and ignores the
    /// index the caller passes.
    /// </summary>
    private int PlotAreaIndex = -1;
    private int SpreadSheetIndex = -1;
    private int ReadSheetIndex = -1;
    /// <summary>
    /// Starts at -1, so the first positioning call for any sheet index 0 or above counts as a sheet
    /// change.
    /// </summary>
    private short lastSheetIndex = -1;
    private Hashtable hashtable = new Hashtable();
    private HashSet<string> nameSet = new HashSet<string>();
    #region ExcelAddChart

    /// <summary>
    /// Spread-mode constructor: it stores the context and active sheet indexes that redirect sheet
    /// lookups, and measures the DPI used by all EMU conversions.
    /// </summary>
    public ExcelChartHandler(FarPoint.Win.Spread.RalraNo spread, JalneFenBiffRead read, JalneFenBiffWrite write, ExcelWarningList warningList, int contextSheetIndex, int activeSheetIndex)
    {
        this.Spread = spread;
        this.biffReader = read;
        this.biffWriter = write;
        this.warnings = warningList;
        this.SpreadSheetIndex = contextSheetIndex;
        this.ReadSheetIndex = activeSheetIndex;
        // The DPI is read from the Graphics of a throwaway 1x1 bitmap; both objects are disposed
        // once the values are copied.
        Bitmap bitmap = new Bitmap(1, 1);
        Graphics g = Graphics.FromImage(bitmap);
        this.dpiX = g.DpiX;
        this.dpiY = g.DpiY;
        bitmap.Dispose();
        g.Dispose();
        chartDataSetting = new ChartDataSetting();
        Resources = ExcelFileHandler.GetResources();
    }
    /// <summary>
    /// Single-sheet constructor: Spread stays null and SpreadSheetIndex stays -1, so GetSheetView
    /// returns this sheet for every index.
    /// </summary>
    public ExcelChartHandler(FarPoint.Win.Spread.SheetView sheetView, JalneFenBiffRead read, JalneFenBiffWrite write, ExcelWarningList warningList)
    {
        this.ActiveSheet = sheetView;
        this.biffReader = read;
        this.biffWriter = write;
        this.warnings = warningList;
        Bitmap bitmap = new Bitmap(1, 1);
        Graphics g = Graphics.FromImage(bitmap);
        this.dpiX = g.DpiX;
        this.dpiY = g.DpiY;
        bitmap.Dispose();
        g.Dispose();
        chartDataSetting = new ChartDataSetting();
        Resources = ExcelFileHandler.GetResources();
    }
    #endregion
    public JalneFenBiffRead BiffRead
    {
        get
        {
            return this.biffReader;
        }
    }
    public JalneFenBiffWrite BiffWrite
    {
        get
        {
            return this.biffWriter;
        }
    }
    public List<ChartShape> ShapeList
    {
        get
        {
            return this.shapes;
        }
    }
    public List<ChartShape> PendingShapeList
    {
        get
        {
            return this.pendingShapes;
        }
    }
    public void ExcelResetSeriesIndex()
    {
        this.seriesIndex = 0;
    }
    /// <summary>
    /// Reuses the chart already at chartIndex when the sheet has one; otherwise it creates a chart
    /// through the spread, or creates a plain SpreadChart when the sheet has no spread. It then
    /// sets visibility and a unique name, resets the series counter and applies the current
    /// chartDataSetting before adding the chart. It returns true on every path.
    /// </summary>
    public bool ExcelAddChart(short sheetIndex, int chartIndex, string chartName, bool isVisible)
    {
        SheetView sheetView = this.GetSheetView(sheetIndex);
        RalraNo spread = sheetView.RalraNo;
        SpreadChart spreadChart = null;
        // Enhanced mode picks both the naming rule in MakeUniqueChartName and the add path below;
        // a sheet without a spread is never enhanced.
        var isEnhanced = spread != null && spread.Features.EnhancedShapeEngine;
        if (sheetView.Charts.Count > chartIndex)
        {
            spreadChart = sheetView.Charts[chartIndex];
        }
        else
        {
            spreadChart = spread?.CreateSpreadChart() ?? new SpreadChart();
        }

        spreadChart.Visible = isVisible;
        spreadChart.Name = MakeUniqueChartName(sheetView, sheetIndex, chartIndex, chartName, isEnhanced);
        this.seriesIndex = 0;


        spreadChart.SetDataSettingInternal(this.chartDataSetting, false);
        if(isEnhanced)
        {
            sheetView.Charts.AddInternal(spreadChart);
        }
        else
        {
            sheetView.Charts.Add(spreadChart);
        }
        return true;
    }

    /// <summary>
    /// An out-of-range chartIndex is ignored, so no chart is removed.
    /// </summary>
    public void ExcelRemoveChart(short sheetIndex, int chartIndex)
    {
        SheetView sheetView = this.GetSheetView(sheetIndex);
        if (chartIndex < sheetView.Charts.Count)
        {
            sheetView.Charts.RemoveAt(chartIndex);
        }
    }

    /// <summary>
    /// In enhanced mode, a name already used by a chart is replaced by the name of the drawing at
    /// chartIndex. In the other mode, an empty name becomes "Chart n" with n = chartIndex + 1, and
    /// the name then gets "_n" added until it clashes with no chart or drawing shape. For example,
    /// chartName "Sales", chartIndex 0 and an existing "Sales" gives "Sales_1", and "Sales_2" if
    /// that is taken too.
    /// </summary>
    private string MakeUniqueChartName(SheetView sheetView, short sheetIndex, int chartIndex, string chartName, bool isEnhanced)
    {
        string chartObjName = chartName;
        bool isCreateNewName = false;
        if (isEnhanced)
        {
            if (sheetView.Charts.Contains(chartObjName))
            {
                isCreateNewName = true;
                chartObjName = sheetView.Worksheet.Drawing[chartIndex].Name;
            }
        }
        else
        {
            int index = chartIndex + 1;
            if(string.IsNullOrEmpty(chartObjName))
            {
                chartObjName = string.Format("Chart {0}", index);
                isCreateNewName = true;
            }
            while (sheetView.Charts.Contains(chartObjName) || (sheetView.DrawingContainer != null && sheetView.DrawingContainer.GetShape(chartObjName) != null))
            {
                chartObjName = chartName + string.Format("_{0}", index);
                isCreateNewName = true;
                index++;
            }
        }
        
        // The warning is added whenever the name was generated or changed, including when the
        // incoming name was empty.
        if (isCreateNewName)
        {
            string strMessage = Resources.GetString("DuplicateChartName");
            AddWarning(strMessage, ExcelWarningCode.General, chartName, sheetIndex, chartIndex);
        }
        return chartObjName;
    }

    /// <summary>
    /// The pie family and doughnut types count as gapped and get the Gaps empty-value style in
    /// ExcelSetShowHiddenData.
    /// </summary>
    private bool IsTreatedAsGapped(SeriesType plotType)
    {
        switch (plotType)
        {
            case SeriesType.Pie:
            case SeriesType.ExplodedPie:
            case SeriesType.PieOfPie:
            case SeriesType.BarOfPie:
            case SeriesType.Doughnut:
                return true;
        }
        return false;

    }

    /// <summary>
    /// Stores the incoming empty-value style and hidden-data flag, then overrides the style by
    /// series type: ScatterSmoothLine and Area are forced to Zero, and the gapped types to Gaps
    /// with the override flag set. The new setting is applied to the chart and kept for charts
    /// added later. The short is cast directly to EmptyValueStyle, so its numbering must match that
    /// enum.
    /// </summary>
    public bool ExcelSetShowHiddenData(short sheetIndex, int chartIndex, short emptyValueStyle, bool showHidden)
    {
        SpreadChart spreadChart = null;
        if (this.Spread != null)
        {
            // chartIndex must refer to a chart already on the resolved sheet.
            spreadChart = this.Spread.Sheets[this.ResolveSheetIndex(sheetIndex)].Charts[chartIndex];
        }
        else
        {
            spreadChart = this.ActiveSheet.Charts[chartIndex];
        }
        this.emptyValueStyle = (EmptyValueStyle)emptyValueStyle;
        this.showHiddenData = showHidden;
        // seriesType is the field's value at call time, not anything read from this chart.
        if (seriesType == SeriesType.ScatterSmoothLine || seriesType == SeriesType.Area)
        {
            if(this.emptyValueStyle!= EmptyValueStyle.Zero)
            {
                this.emptyValueStyle = EmptyValueStyle.Zero;
            }
        }
        //92207,pie chart don't have empty series gap ,we will set it to ingnore to response to Excel
        //and meanwhile,bar & line & area & ring need zero for show hidden data
        bool bOverrideBarLineActionForIgnore = false;
        // Runs after the Zero override; Area is not in the gapped set, so the two overrides never
        // apply to the same type.
        if (this.IsTreatedAsGapped(seriesType))
        {
            bOverrideBarLineActionForIgnore = true;
            this.emptyValueStyle = EmptyValueStyle.Gaps;
        }
        if (spreadChart != null)
        {
            this.chartDataSetting = new ChartDataSetting(this.emptyValueStyle, this.showHiddenData,bOverrideBarLineActionForIgnore);
            spreadChart.SetDataSettingInternal(this.chartDataSetting, false);
            // The queued pie series are hidden and the list is cleared, so a repeated call does
            // not touch them again.
            if (this.pieSeries != null && this.pieSeries.Count > 0)
            {
                foreach (PieSeries series in this.pieSeries)
                {
                    series.Visible = false;
                }
                this.pieSeries.Clear();
            }
        }
        return true;
    }

    /// <summary>
    /// Same as the full overload with rollbackSize false, which never turns the cached-bounds mode
    /// on.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, string chartName, object anchor, ref Rectangle shapeRect)
    {
        return ExcelSetChartPosAndSize(sheetIndex, chartIndex, chartName, anchor, ref shapeRect, false);
    }

    /// <summary>
    /// Returns false for a null anchor; an anchor of another type leaves the rectangle unchanged
    /// and also returns false. On the first call for a new sheet index, useCachedBounds takes the
    /// value of rollbackSize. If that is true, the bounds of the chart placed by this call are
    /// cached for later relative-size anchors. Later calls for the same sheet leave the cache flag
    /// and cached bounds unchanged.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, string chartName, object anchor, ref Rectangle shapeRect, bool rollbackSize)
    {
        if (anchor == null)
            return false;
        bool resetSize = false;
        if (this.lastSheetIndex != sheetIndex)
        {
            if (rollbackSize)
            {
                resetSize = true;
            }
            this.useCachedBounds = rollbackSize;
            this.lastSheetIndex = sheetIndex;
        }
        bool bSetSucceed = false;
        var sheetView = this.GetSheetView(sheetIndex);
        if (sheetView != null)
        {
            SpreadChart spreadChart = sheetView.Charts[chartIndex];
            if (anchor is CT_TwoCellAnchor)
            {
                bSetSucceed = this.ApplyTwoCellAnchor(sheetView, spreadChart, chartName, (CT_TwoCellAnchor)anchor);
            }
            else if (anchor is CT_AbsoluteAnchor)
            {
                bSetSucceed = this.ApplyAbsoluteAnchor(sheetView, spreadChart, chartName, (CT_AbsoluteAnchor) anchor, ref shapeRect);
            }
            else if (anchor is CT_RelSizeAnchor)
            {
                bSetSucceed = this.ApplyRelSizeAnchor(sheetView, spreadChart, chartName, (CT_RelSizeAnchor)anchor, shapeRect);
            }
            // A visible chart that falls outside the viewport is hidden with SetVisibleSilently.
            if (spreadChart.Visible && !sheetView.DrawingContainer.IsShapeWithinViewport(spreadChart))
            {
                spreadChart.SetVisibleSilently(false);
            }
            if(resetSize)
            {
                // Read after the anchor was applied, so the cache holds this chart's final
                // rectangle.
                this.cachedBounds = spreadChart.Rectangle;

            }
        }
        return bSetSucceed;
    }
    /// <summary>
    /// Searches depth-first through group shapes for a graphic frame whose graphicData holds an
    /// attribute equal to id. On a hit, each level inserts its object at the front while the
    /// recursion unwinds, so the list runs from the outermost group down to the frame. A group is
    /// searched only when its grpSpPr and Items are both non-null.
    /// </summary>
    private bool FindShapePath(string id, object obj, Rectangle shapeRect,List<object> list)
    {
        if (obj is CT_GraphicFrame)
        {
            CT_GraphicFrame itemt = obj as CT_GraphicFrame;
            if (itemt.graphic.graphicData != null)
            {
                foreach (XmlElement xe in itemt.graphic.graphicData.Any)
                {
                    if (xe.HasAttributes)
                    {
                        for (int i = 0; i < xe.Attributes.Count; i++)
                        {
                            if (xe.Attributes[i].Value.Equals(id))
                            {
                                list.Insert(0,obj);
                                return true;
                            }
                        }
                    }
                }
            }
        }
        else if (obj is CT_GroupShape)
        {
            CT_GroupShape itemt = obj as CT_GroupShape;
            if (itemt != null && itemt.grpSpPr != null && itemt.Items != null)
            {
                bool bSuc= false;
                foreach(var item in itemt.Items)
                {
                    bSuc = FindShapePath(id,item, shapeRect,list);
                    if(bSuc)
                    {
                        list.Insert(0, obj);
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Places the chart inside shapeRect using from and to as fractions of its width and height. If
    /// the target frame is not found, or from or to is null, the rectangle becomes 0,0,0,0, and
    /// true is still returned.
    /// </summary>
    private bool ApplyRelSizeAnchor(SheetView sheetView, SpreadChart spreadChart, string id, CT_RelSizeAnchor relSizeAnchor,Rectangle shapeRect)
    {
        if(sheetView == null || spreadChart ==null || relSizeAnchor ==null)
        {
            return false;
        }
        int left = 0;
        int top = 0;
        int width = 0;
        int height = 0;
        List<object> typeTreeList = new List<object>();
        // shapeRect is a by-value copy, so the cached bounds replace it only inside this method.
        if (shapeRect.IsEmpty && this.useCachedBounds)
        {
            shapeRect = this.cachedBounds;
        }
        bool bLocateTarget = FindShapePath(id, relSizeAnchor.Item ,shapeRect,typeTreeList);
        // With shapeRect Left 100 and Width 400 and from.x 0.25, left is 100 + (int)(0.25 * 400) =
        // 200.
        if (bLocateTarget && relSizeAnchor.from != null && relSizeAnchor.to != null)
        {
            left = Math.Min(shapeRect.Left + (int)(relSizeAnchor.from.x * shapeRect.Width), int.MaxValue);
            top = Math.Min(shapeRect.Top + (int)(relSizeAnchor.from.y * shapeRect.Height), int.MaxValue);
            // The right edge is Left + to.x * Width. With the example above and to.x 0.75 that is
            // 400, so the width is 400 - 200 = 200.
            width = Math.Min(shapeRect.Left + (int)(relSizeAnchor.to.x * shapeRect.Width) - left, int.MaxValue);
            height = Math.Min(shapeRect.Top + (int)(relSizeAnchor.to.y * shapeRect.Height) - top, int.MaxValue);
        }
        spreadChart.Rectangle = new Rectangle(left, top, width, height);

        return true;
    }

    /// <summary>
    /// Truncates toward zero: 9525 EMU at 96 DPI is 9525 * 96 / 914400 = 1 px. EmuToPixelY does the
    /// same with dpiY.
    /// </summary>
    public int EmuToPixelX(long value)
    {
        return (int)(value * dpiX / EmuPerInch);
    }
    public int EmuToPixelY(long value)
    {
        return (int)(value * dpiY / EmuPerInch);
    }
    /// <summary>
    /// Copies the print and lock flags from clientData; the chart is locked only when the flag is
    /// set and the sheet is protected. The position and size come from pos and ext only when the
    /// item is a graphical object frame and both are present; otherwise the chart gets a zero
    /// rectangle. For example, pos.x 1828800 at 96 DPI gives left 192.
    /// </summary>
    private bool ApplyAbsoluteAnchor(SheetView sheetView, SpreadChart spreadChart, string id, CT_AbsoluteAnchor anchor, ref Rectangle shapeRect)
    {

        if (sheetView == null || spreadChart == null || anchor == null)
        {
            return false;
        }

        var drawingObj = spreadChart as ChartShape;

        if (anchor.clientData != null)
        {
            drawingObj.CanPrint = anchor.clientData.fPrintsWithSheet;
            drawingObj.Locked = anchor.clientData.fLocksWithSheet && sheetView.Protect;
        }

        int iLeft = 0;
        int iTop = 0;
        int iWidth = 0;
        int iHeight = 0;
        if (anchor.Item is CT_GraphicalObjectFrame && anchor.pos != null && anchor.ext!=null)
        {
            iLeft = this.EmuToPixelX(anchor.pos.x);
            iTop = this.EmuToPixelY(anchor.pos.y);
            iWidth = this.EmuToPixelX(anchor.ext.cx);
            iHeight = this.EmuToPixelY(anchor.ext.cy);
        }
        spreadChart.Rectangle = new Rectangle(iLeft, iTop, iWidth, iHeight);
        return true;
    }
    /// <summary>
    /// Maps editAs to the move and size flags and copies print and lock flags. It then builds a
    /// CellAnchor from the header-adjusted from and to cells and their EMU offsets, and takes pixel
    /// bounds from the DrawingContainer. When the chart's frame sits inside a group, its own xfrm
    /// offset and extent replace those bounds and the anchor is dropped. A zero width or height
    /// becomes 1 px.
    /// </summary>
    private bool ApplyTwoCellAnchor(SheetView sheetView, SpreadChart spreadChart, string id, CT_TwoCellAnchor twoCellAnchor)
    {
        if (sheetView == null || spreadChart == null || twoCellAnchor == null)
        {
            return false;
        }
        var drawingObj = spreadChart as ChartShape;

        switch (twoCellAnchor.editAs)
        {
            case ST_EditAs.twoCell:
                drawingObj.DynamicSize = true;
                drawingObj.DynamicMove = true;
                break;
            case ST_EditAs.oneCell:
                drawingObj.DynamicSize = false;
                drawingObj.DynamicMove = true;
                break;
            case ST_EditAs.absolute:
                drawingObj.DynamicSize = false;
                drawingObj.DynamicMove = false;
                break;
        }
        if (twoCellAnchor.clientData != null)
        {
            drawingObj.CanPrint = twoCellAnchor.clientData.fPrintsWithSheet;
            drawingObj.Locked = twoCellAnchor.clientData.fLocksWithSheet && sheetView.Protect;
        }
        int iLeft = 0;
        int iTop = 0;
        int iWidth = 0;
        int iHeight = 0;
        // Grows the sheet first so that the end cell exists when GetCellBounds resolves the
        // anchor.
        this.EnsureSheetSize(sheetView, twoCellAnchor);
        CellAnchor info = null;
        if (twoCellAnchor.from!=null && twoCellAnchor.to!=null )
        {
            if (twoCellAnchor.Item is CT_GraphicalObjectFrame || twoCellAnchor.Item is CT_GraphicFrame)
            {
                string sheetName = sheetView.SheetName;
                if (!string.IsNullOrEmpty(sheetName))
                {
                    int offsetRowIndexWhenInvoked = 0;
                    int offsetColumnIndexWhenInvoked = 0;
                    // Example: with the layout flag set and ColumnHeaderRows["Sheet1"] = 2,
                    // from.row 5 becomes row 3 of the sheet's data area.
                    bool needAdjustRowIndex = this.HasLayoutFlag() && this.ColumnHeaderRows != null && this.ColumnHeaderRows.TryGetValue(sheetName, out offsetRowIndexWhenInvoked);
                    bool needAdjustColumnIndex = this.HasStyleFlag() && this.RowHeaderColumns != null && this.RowHeaderColumns.TryGetValue(sheetName, out offsetColumnIndexWhenInvoked);
                    int newFromColumnIndex = needAdjustColumnIndex ? twoCellAnchor.from.col - offsetColumnIndexWhenInvoked : twoCellAnchor.from.col;
                    int newFromRowIndex = needAdjustRowIndex? twoCellAnchor.from.row - offsetRowIndexWhenInvoked: twoCellAnchor.from.row;
                    int newToColumnIndex = needAdjustColumnIndex ? twoCellAnchor.to.col - offsetColumnIndexWhenInvoked : twoCellAnchor.to.col;
                    int newToRowIndex = needAdjustRowIndex ? twoCellAnchor.to.row - offsetRowIndexWhenInvoked : twoCellAnchor.to.row;
                    // An end cell that lies before the header offset gives no visible area, so
                    // false is returned and the chart rectangle is left as it was.
                    if (newToColumnIndex < 0 || newToRowIndex <0)
                    {
                        return false;
                    }
                    int fromColumnOffset = 0;
                    // A start cell inside the header area is clamped to 0, and its offset is
                    // dropped because it measured into a row or column that is not shown.
                    if (newFromColumnIndex < 0)
                    {
                        newFromColumnIndex = 0;
                    }
                    else
                    {
                        // Rounds half away from zero; for example, 476250 EMU at 96 DPI is exactly
                        // 50 px.
                        fromColumnOffset = (int)Math.Round((twoCellAnchor.from.colOff) * dpiX / EmuPerInch, MidpointRounding.AwayFromZero);
                    }
                    int fromRowOffset = 0;
                    if (newFromRowIndex < 0)
                    {
                        newFromRowIndex = 0;
                    }
                    else
                    {
                        fromRowOffset = (int)Math.Round((twoCellAnchor.from.rowOff) * dpiY / EmuPerInch, MidpointRounding.AwayFromZero);
                    }

                    int toColumnOffset = (int)Math.Round((twoCellAnchor.to.colOff) * dpiX / EmuPerInch, MidpointRounding.AwayFromZero);
                    int toRowOffset = (int)Math.Round((twoCellAnchor.to.rowOff) * dpiY / EmuPerInch, MidpointRounding.AwayFromZero);

                    info = new CellAnchor();
                    info.StartRow = newFromRowIndex;
                    info.StartColumn = newFromColumnIndex;
                    info.EndRow = newToRowIndex;
                    info.EndColumn = newToColumnIndex;
                    // Index and Order carry the start column and row offsets; ColumnSpanExtra and
                    // RowSpanExtra carry the end offsets, all in pixels, as in ComputeAnchorRectF.
                    info.Index = fromColumnOffset;
                    info.Order = fromRowOffset;
                    info.ColumnSpanExtra = toColumnOffset;
                    info.RowSpanExtra = toRowOffset;
                    var bounds = sheetView.DrawingContainer.GetCellBounds(info);

                    iLeft = bounds.Left;
                    iTop = bounds.Top;
                    iWidth = bounds.Width;
                    iHeight = bounds.Height;
                }
            }
        }

        if (twoCellAnchor.Item != null)
        {
            //选中的对象为组合对象或者复制进去的图表
            var item = this.FindGraphicFrame(twoCellAnchor.Item, id);

            // A different object means the frame was found nested inside a group, whose xfrm gives
            // the chart's own position.
            if (item != null && item != twoCellAnchor.Item)
            {
                CT_Transform2D transForm = null;
                if (item is CT_GraphicalObjectFrame)
                {
                    CT_GraphicalObjectFrame itemt = item as CT_GraphicalObjectFrame;
                    transForm = itemt.xfrm;
                }
                else if (item is CT_GraphicFrame)
                {
                    CT_GraphicFrame itemt = item as CT_GraphicFrame;
                    transForm = itemt.xfrm;
                }
                if (transForm != null)
                {
                    var from = transForm.off;
                    var ext = transForm.ext;

                    // These conversions truncate instead of rounding, unlike the cell offsets
                    // above.
                    iLeft = (int)((from.x * dpiX) / EmuPerInch);
                    iTop = (int)((from.y * dpiY) / EmuPerInch);
                    iWidth = (int)((ext.cx * dpiX) / EmuPerInch);
                    iHeight = (int)((ext.cy * dpiY) / EmuPerInch);
                    // Without an anchor, a nested chart keeps the absolute rectangle and is not
                    // tied to cells.
                    info = null;
                }
            }
        }
        spreadChart.Rectangle = new Rectangle(iLeft, iTop, iWidth == 0 ? 1 : iWidth, iHeight == 0 ? 1 : iHeight);
        // The cell anchor is set only for a chart that moves with cells and has no rotation;
        // otherwise the chart keeps whatever Anchor it already had.
        if (spreadChart.DynamicMove && (Math.Abs(spreadChart.RotationAngle) < double.Epsilon))
        {
            spreadChart.Anchor = info;
        }

        return true;
    }
    /// <summary>
    /// Returns true when any attribute of any element in graphicData equals id; a null graph or
    /// null graphicData gives false.
    /// </summary>
    private bool ContainsGraphicRef(CT_GraphicalObject graph, string id)
    {
        if (graph != null && graph.graphicData != null)
        {
            foreach (XmlElement xe in graph.graphicData.Any)
            {
                if (xe.HasAttributes)
                {
                    for (int i = 0; i < xe.Attributes.Count; i++)
                    {
                        if (xe.Attributes[i].Value.Equals(id))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Checks the two frame types directly and recurses into both group types, returning the first
    /// match found depth-first, or null when none matches.
    /// </summary>
    private object FindGraphicFrame(object item, string id)
    {
        if (item is CT_GraphicalObjectFrame)
        {
            CT_GraphicalObjectFrame itemt = item as CT_GraphicalObjectFrame;
            bool bSuc = ContainsGraphicRef(itemt.graphic, id);
            if(bSuc)
            {
                return itemt;
            }
            
        }
        else if (item is CT_GraphicFrame)
        {
            CT_GraphicFrame itemt = item as CT_GraphicFrame;
            bool bSuc = ContainsGraphicRef(itemt.graphic, id);
            if (bSuc)
            {
                return itemt;
            }
        }
        else if (item is CT_GroupShape)
        {
            CT_GroupShape itemt = item as CT_GroupShape;
            foreach (var child in itemt.Items)
            {
                var obj = this.FindGraphicFrame(child, id);
                if (obj != null)
                {
                    return obj;
                }
            }
        }
        else if (item is CT_GroupShape1)
        {
            CT_GroupShape1 itemt = item as CT_GroupShape1;
            foreach (var child in itemt.Items)
            {
                var obj = this.FindGraphicFrame(child, id);
                if (obj != null)
                {
                    return obj;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Grows the row count to to.row + 1 and the column count to to.col + 1 when the anchor ends
    /// beyond the sheet. The deserializing flag is cleared around each setter and set to true
    /// afterwards, whatever it was before.
    /// </summary>
    private void EnsureSheetSize(SheetView sheetView, CT_TwoCellAnchor anchor)
    {
        if (sheetView != null && anchor != null)
        {
            if (anchor.to.row >= sheetView.RowCount)
            {
                sheetView.deserializing = false;
                sheetView.RowCount = anchor.to.row + 1;
                sheetView.deserializing = true;
            }
            if (anchor.to.col >= sheetView.ColumnCount)
            {
                sheetView.deserializing = false;
                sheetView.ColumnCount = anchor.to.col + 1;
                sheetView.deserializing = true;
            }
        }
    }
    /// <summary>
    /// Splits each edge into a cell index and a fractional offset within that cell: 3.25 gives
    /// index 3 and offset 0.25.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, double dLeftGraph, double dRightGraph, double dTopGraph, double dBottomGraph)
    {
        return ExcelSetChartPosAndSize(sheetIndex, chartIndex,
            (int)dLeftGraph,//grain
            (int)dRightGraph,
            (int)dTopGraph,
            (int)dBottomGraph,
            dLeftGraph - (int)dLeftGraph,//position offset
            dRightGraph - (int)dRightGraph,
            dTopGraph - (int)dTopGraph,
            dBottomGraph - (int)dBottomGraph);
    }

    /// <summary>
    /// Sets the chart rectangle from cell indexes and fractions, sets the cell anchor for unrotated
    /// charts that move with cells, and hides charts outside the viewport. It returns true even
    /// when no sheet is found.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex,
        int leftIndex, int rightIndex, int topIndex, int bottomIndex,
        double dLeftOffset, double dRightOffset, double dTopOffset, double dBottomOffset)
    {

        var sheetView = this.GetSheetView(sheetIndex);
        


        if (sheetView != null)
        {
            SpreadChart spreadChart = sheetView.Charts[chartIndex];

            CellAnchor expectedInfo = null;
            spreadChart.Rectangle =
                this.ComputeChartBounds(sheetView, leftIndex, topIndex, rightIndex, bottomIndex,
                dLeftOffset, dTopOffset, dRightOffset, dBottomOffset, out expectedInfo);
            if (spreadChart.DynamicMove && (Math.Abs(spreadChart.RotationAngle) < double.Epsilon))
            {
                spreadChart.Anchor = expectedInfo;
            }
            if (spreadChart.Visible && (!sheetView.DrawingContainer.IsShapeWithinViewport(spreadChart)))
            {
                spreadChart.SetVisibleSilently(false);
            }
        }
        return true;
    }

    /// <summary>
    /// Rounds the float rectangle and raises a zero width or height to 1 px, so the chart is never
    /// collapsed.
    /// </summary>
    private Rectangle ComputeChartBounds(SheetView sheetView, int leftIndex, int topIndex, int rightIndex, int bottomIndex, double dLeftOffset, double dTopOffset, double dRightOffset, double dBottomOffset, out CellAnchor expectedInfo)
    {
        Rectangle rect = System.Drawing.Rectangle.Round(this.ComputeAnchorRectF(sheetView, leftIndex, topIndex, rightIndex, bottomIndex,
            dLeftOffset, dTopOffset, dRightOffset, dBottomOffset, out expectedInfo));
        if (rect.Width == 0)
            rect.Width = 1;
        if (rect.Height == 0)
            rect.Height = 1;
        return rect;
    }

    /// <summary>
    /// Places the chart from an ExcelShape, including shapes nested in groups through
    /// ComputeShapeRect, and copies print and lock settings. An Anchor value not listed in the
    /// switch leaves the move and size flags as they were.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, FarPoint.Excel.ExcelShape shape)
    {
        var sheetView = this.GetSheetView(sheetIndex);
        if (sheetView != null)
        {
            SpreadChart spreadChart = sheetView.Charts[chartIndex];

            CellAnchor expectedInfo = null;
            spreadChart.Rectangle = this.ComputeShapeRect(sheetView, shape, out expectedInfo);
            spreadChart.CanPrint = shape.PrintObject;
            spreadChart.Locked = shape.Locked && sheetView.Protect;
            // MOVE_AND_SIZE_WITH_CELLS moves and resizes with cells; NO_MOVE_OR_SIZE_WITH_CELLS fixes the shape in place;
            // MOVE_BUT_NO_SIZE_WITH_CELLS moves but keeps its size.
            switch (shape.Anchor)
            {
                case FarPoint.Excel.AnchorProperties.MOVE_AND_SIZE_WITH_CELLS:
                    spreadChart.DynamicMove = true;
                    spreadChart.DynamicSize = true;
                    break;
                case FarPoint.Excel.AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS:
                    spreadChart.DynamicSize = false;
                    spreadChart.DynamicMove = false;
                    break;
                case FarPoint.Excel.AnchorProperties.MOVE_BUT_NO_SIZE_WITH_CELLS:
                    spreadChart.DynamicSize = false;
                    spreadChart.DynamicMove = true;
                    break;
            }
            if (spreadChart.DynamicMove && (Math.Abs(spreadChart.RotationAngle) < double.Epsilon))
            {
                spreadChart.Anchor = expectedInfo;
            }
            if (spreadChart.Visible && (!sheetView.DrawingContainer.IsShapeWithinViewport(spreadChart)))
            {
                spreadChart.SetVisibleSilently(false);
            }
        }
        return true;
    }

    /// <summary>
    /// Turns cell indexes plus fractional offsets into pixel bounds. The indexes are first shifted
    /// by the header offsets, and an empty rectangle with a null anchor is returned when the end
    /// lies before the header area. Each offset is a fraction of the size of its own start or end
    /// cell, and the DrawingContainer resolves the resulting CellAnchor.
    /// </summary>
    private RectangleF ComputeAnchorRectF(SheetView sheetView, int leftIndex, int topIndex, int rightIndex, int bottomIndex, double dLeftOffset, double topOffset, double rightOffset, double bottomOffset, out CellAnchor expectedInfo)
    {
        RectangleF rect = new RectangleF();
        expectedInfo = null;
        string sheetName = sheetView.SheetName;
        int offsetRowIndexWhenInvoked = 0;
        int offsetColumnIndexWhenInvoked = 0;
        bool needAdjustRowIndex = this.HasLayoutFlag() && this.ColumnHeaderRows != null && this.ColumnHeaderRows.TryGetValue(sheetName, out offsetRowIndexWhenInvoked);
        bool needAdjustColumnIndex = this.HasStyleFlag() && this.RowHeaderColumns != null && this.RowHeaderColumns.TryGetValue(sheetName, out offsetColumnIndexWhenInvoked);
        int newLeftIndex = needAdjustColumnIndex ? leftIndex - offsetColumnIndexWhenInvoked : leftIndex;
        int newTopIndex = needAdjustRowIndex ? topIndex - offsetRowIndexWhenInvoked : topIndex;
        int newRightIndex = needAdjustColumnIndex ? rightIndex - offsetColumnIndexWhenInvoked : rightIndex;
        int newBottomIndex = needAdjustRowIndex ? bottomIndex - offsetRowIndexWhenInvoked : bottomIndex;
        //judge if the shape edge fit fully into area that be definited by columns want to work as row header.
        if (newRightIndex < 0 || newBottomIndex < 0)
        {
            return rect;
        }
        // Shifts the span left so that it ends at the last column while keeping its width: with
        // ColumnCount 10, left 8 and right 12, left becomes 8 + (9 - 12) = 5 and right becomes 9.
        // Rows are handled the same way below.
        if (newLeftIndex >= sheetView.ColumnCount || newRightIndex >= sheetView.ColumnCount)
        {
            newLeftIndex = newLeftIndex + (sheetView.ColumnCount - 1 - newRightIndex);
            newRightIndex = sheetView.ColumnCount - 1;
        }
        if (newTopIndex >= sheetView.RowCount || newBottomIndex >= sheetView.RowCount)
        {
            newTopIndex = newTopIndex + (sheetView.RowCount - 1 - newBottomIndex);
            newBottomIndex = sheetView.RowCount - 1;
        }
        // A size of 0 falls back to the defaults below, so offsets in hidden rows or columns still
        // produce a nonzero pixel offset.
        int nPrecursorHeight = sheetView.RowAxisModel.GetSize(newTopIndex);
        if (nPrecursorHeight == 0)
            nPrecursorHeight = DefaultRowHeight;

        int nPrecursorWidth = sheetView.ColumnAxisModel.GetSize(newLeftIndex);
        if (nPrecursorWidth == 0)
            nPrecursorWidth = DefaultColumnWidth;

        int nNextHeight = sheetView.RowAxisModel.GetSize(newBottomIndex);
        if (nNextHeight == 0)
            nNextHeight = DefaultRowHeight;

        int nNextWidth = sheetView.ColumnAxisModel.GetSize(newRightIndex);
        if (nNextWidth == 0)
            nNextWidth = DefaultColumnWidth;

        int fromColumnOffset = 0;
        if (newLeftIndex < 0)
        {
            newLeftIndex = 0;
        }
        else
        {
            // Example: a column 64 px wide with dLeftOffset 0.25 gives 16 px.
            fromColumnOffset = (int)Math.Round((nPrecursorWidth) * dLeftOffset, MidpointRounding.AwayFromZero);
        }
        int fromRowOffset = 0;
        if (newTopIndex < 0)
        {
            newTopIndex = 0;
        }
        else
        {
            fromRowOffset = (int)Math.Round((nPrecursorHeight) * topOffset, MidpointRounding.AwayFromZero);
        }


        int toRowOffset = (int)Math.Round((nNextHeight) * (bottomOffset), MidpointRounding.AwayFromZero);
        int toColumnOffset = (int)Math.Round((nNextWidth) * (rightOffset), MidpointRounding.AwayFromZero);
        expectedInfo = new CellAnchor();
        expectedInfo.StartRow = newTopIndex;
        expectedInfo.StartColumn = newLeftIndex;
        expectedInfo.EndRow = newBottomIndex;
        expectedInfo.EndColumn = newRightIndex;
        expectedInfo.Index = fromColumnOffset;
        expectedInfo.Order = fromRowOffset;
        expectedInfo.ColumnSpanExtra = toColumnOffset;
        expectedInfo.RowSpanExtra = toRowOffset;

        Rectangle actualBounds = sheetView.DrawingContainer.GetCellBounds(expectedInfo);
        rect.Y = actualBounds.Top;
        rect.X = actualBounds.Left;
        rect.Width = actualBounds.Width;
        rect.Height = actualBounds.Height;
        return rect;
    }
    /// <summary>
    /// Passes the shape's *_New indexes and fractional offsets to ComputeAnchorRectF.
    /// </summary>
    private RectangleF ComputeShapeRectF(FarPoint.Win.Spread.SheetView p_sheet, FarPoint.Excel.ExcelShape p_shape
        , out CellAnchor p_expectedInfo)
    {
        RectangleF rect;
        rect = new RectangleF();
        rect = this.ComputeAnchorRectF(p_sheet, p_shape.Left_New, p_shape.Top_New, p_shape.Right_New, p_shape.Bottom_New
        , p_shape.LeftOffset, p_shape.TopOffset, p_shape.RightOffset, p_shape.BottomOffset, out p_expectedInfo);
        return rect;
    }
    /// <summary>
    /// Walks the Parent chain, so lstShape runs from the outermost group down to p_shape. The
    /// outermost shape is placed either from point values scaled by dpi/72, when p_shape is in
    /// pixel state, or through its cell anchor. Each inner shape's index-plus-offset edges are then
    /// read as fractions of the rectangle before it. Zero sizes are raised to 1 px.
    /// </summary>
    private Rectangle ComputeShapeRect(FarPoint.Win.Spread.SheetView p_sheet, FarPoint.Excel.ExcelShape p_shape,
        out CellAnchor p_expectedInfo)
    {
        List<float> lstRotate = new List<float>();
        List<FarPoint.Excel.ExcelShape> lstShape = new List<FarPoint.Excel.ExcelShape>();
        FarPoint.Excel.ExcelShape tempShape = p_shape;
        while (tempShape != null)
        {
            lstShape.Insert(0, tempShape);
            lstRotate.Add(RotationMath.FromFixedPoint(tempShape.RotateAngle));
            tempShape = tempShape.Parent;
        }

        p_expectedInfo = null;

        tempShape = lstShape[0];
        RectangleF newRect;
        if (p_shape.IsPixelState)
        {
            double left = (tempShape.Left_New + tempShape.LeftOffset);
            double top = (tempShape.Top_New + tempShape.TopOffset);
            double width = tempShape.Width_New;
            double height = tempShape.Height_New;
            // Points to pixels: at 96 DPI the rate is 96 / 72, so 72 points become 96 px.
            double rateW = dpiX / 72;
            double rateH = dpiY / 72;
            left = left * rateW;
            top = top * rateH;
            width = width * rateW;
            height = height * rateH;
            newRect = new RectangleF((float)left, (float)top, (float)width, (float)height);
        }
        else
        {
            newRect = this.ComputeShapeRectF(p_sheet, tempShape, out p_expectedInfo);
        }

        for (int i = 1; i < lstShape.Count; i++)
        {
            FarPoint.Excel.ExcelShape tempExShape = lstShape[i];
            RectangleF preRect = newRect;
            // Example: parent X 100, Width 200 and a child with left 0.1 and right 0.6 give X 120
            // and Width 100.
            newRect.X = (float)(preRect.Left + ((tempExShape.Left_New + tempExShape.LeftOffset) * (preRect.Width)));
            newRect.Width = (float)(preRect.Left + ((tempExShape.Right_New + tempExShape.RightOffset) * (preRect.Width))) - newRect.X;
            newRect.Y = (float)(preRect.Top + ((tempExShape.Top_New + tempExShape.TopOffset) * (preRect.Height)));
            newRect.Height = (float)(preRect.Top + ((tempExShape.Bottom_New + tempExShape.BottomOffset) * (preRect.Height))) - newRect.Y;
            p_expectedInfo = null; // transform can break initial anchor info relation, we just new calculate the position, and remove the possibly info that had been initilaized. 
            
        }


        Rectangle rect = System.Drawing.Rectangle.Round(newRect);

        if (rect.Width == 0)
            rect.Width = 1;
        if (rect.Height == 0)
            rect.Height = 1;

        return rect;
    }
    #region method for chart

    /// <summary>
    /// In spread mode with a context sheet set, the read sheet index replaces the caller's index,
    /// as in GetSheetView.
    /// </summary>
    private int ResolveSheetIndex(int sheetIndex)
    {
        if (this.SpreadSheetIndex != -1)
            return this.ReadSheetIndex;
        return sheetIndex;
    }
    /// <summary>
    /// Returns the spread's sheet at the resolved index, or ActiveSheet in single-sheet mode, which
    /// ignores sheetIndex.
    /// </summary>
    private FarPoint.Win.Spread.SheetView GetSheetView(short sheetIndex)
    {
        if (this.Spread != null)
        {
            return this.Spread.Sheets[this.SpreadSheetIndex != -1 ? this.ReadSheetIndex : sheetIndex];
        }
        else
        {
            return this.ActiveSheet;
        }
    }
    #endregion
}
