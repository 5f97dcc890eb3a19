/*
 * Positions and configures spreadsheet charts while a workbook is loaded, working against either a
 * whole spread control (`RalraNo`) or one `SheetView`, chosen by the constructor. `ExcelAddChart`
 * creates or reuses a chart and gives it a name that does not clash with other charts or shapes.
 * The `ExcelSetChartPosAndSize` overloads then turn DrawingML anchors, fractional cell coordinates
 * or an `ExcelShape` tree into a pixel rectangle and, for charts that move with cells, a cell
 * anchor. Screen DPI, the current data setting and the last-seen sheet index with its saved bounds
 * persist across calls, so later calls depend on earlier ones. Sizes in English Metric Units
 * become pixels through the constructor's DPI values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread;
using FarPoint.Excel;
using FarPoint.Win.Chart;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime {

    /// <summary>
    /// Set only by the first constructor; when null, every lookup falls back to `ActiveSheet`.
    /// </summary>
    protected RalraNo Spread;
    /// <summary>
    /// Set only by the second constructor and used when no spread control is available.
    /// </summary>
    protected SheetView ActiveSheet;
    private JalneFenBiffRead biffReader;
    private JalneFenBiffWrite biffWriter;
    private ExcelWarningList warningList;


    /// <summary>
    /// Last "show visible data only" flag received by `ExcelSetShowHiddenData`, kept so it can be
    /// copied into the next `ChartDataSetting`.
    /// </summary>
    private bool SkipHiddenValues = false;
    /// <summary>
    /// Current blank-cell mode; `ExcelSetShowHiddenData` may overwrite the requested value
    /// depending on `seriesType`.
    /// </summary>
    private EmptyValueStyle EmptyValueMode = EmptyValueStyle.Gaps;
    /// <summary>
    /// Data setting applied to every chart added afterwards; it is replaced, not changed in place,
    /// whenever `ExcelSetShowHiddenData` runs.
    /// </summary>
    private ChartDataSetting DataSetting;
    private PlotArea plotArea;
    private int seriesIndex = 0;
    private bool show3D;
    private SeriesType seriesType = SeriesType.Undefined;
    private ArrayList externalNames;
    private ArrayList axisItems;
    private ArrayList labelItems;
    private List<object> parseTokens;
    private FormulaLoader chartContext;
    private ArrayList chartNames;
    private List<string> chartNames2;
    /// <summary>
    /// Per sheet name, the row count subtracted from anchor rows when `HasPlotDFlagBit8` holds; a
    /// missing key means no shift.
    /// </summary>
    private Dictionary<string, int> columnHeaderRowCounts;
    /// <summary>
    /// Per sheet name, the column count subtracted from anchor columns when `HasPlotDFlagBit4`
    /// holds; a missing key means no shift.
    /// </summary>
    private Dictionary<string, int> columnOffsets;
    /// <summary>
    /// Horizontal and vertical screen DPI, read once in the constructor; -1 only until construction
    /// finishes.
    /// </summary>
    private double dpiX = -1.0;
    private double dpiY = -1.0;
    private List<int> yAxisIds = new List<int>();
    private int primaryYAxisId = -1;
    private int columnIndex = -1;
    private List<int> categoryIndexes = new List<int>();
    private List<SeriesType> seriesTypes;
    private List<PlotAreaType> plotAreaTypes;
    private const string ChartTitleKey = "ChartTitle";
    private const string NameField = "Name";
    private const string CategoryField = "Category";
    private const string DataField = "Data";
    private const string BubbleSizeField = "BubbleSize";
    private const string OpenFieldName = "Open";
    private const string HighFieldName = "High";
    private const string LowFieldName = "Low";
    private const string CloseFieldName = "Close";
    private int plotAreaIndex = -1;
    /// <summary>
    /// Sheet index passed to the spread constructor; any value other than -1 makes sheet lookups
    /// ignore the index given by callers.
    /// </summary>
    private int activeSheetIndex = -1;
    /// <summary>
    /// Set from the spread constructor's `columnOffset` argument and used as the sheet index
    /// whenever `activeSheetIndex` is not -1.
    /// </summary>
    private int chartIndex = -1;
    private const int Flags256 = 256;
    private const int Flags65536 = 65536;
    private const int Flags16384 = 16384;
    private const int Flags1048576 = 1048576;
    /// <summary>
    /// Fallback pixel sizes used when a row or column reports a size of zero, so fractional offsets
    /// still produce a nonzero distance.
    /// </summary>
    private const int DefaultRowHeight = 20;
    private const int DefaultColumnSize = 60;
    /// <summary>
    /// English Metric Units per inch: at 96 DPI, 914400 EMU gives 96 pixels and 9525 EMU gives 1
    /// pixel.
    /// </summary>
    private const int EmuPerInch = 914400;
    private const float DefaultLineWidth = 4.5f;
    private List<FarPoint.Win.Spread.Chart.ChartShape> chartShapes;
    private List<FarPoint.Win.Spread.Chart.ChartShape> pendingShapes;
    private List<FarPoint.Win.Chart.PieSeries> pieSeries;
    /// <summary>
    /// Sheet index of the previous anchor-based positioning call. A change of sheet resets whether
    /// saved bounds act as the container for relative-size anchors.
    /// </summary>
    private short lastSheetIndex = -1;
    /// <summary>
    /// True while the current sheet's first anchor came from an owner shape; relative-size anchors
    /// with an empty container then use `savedBounds`.
    /// </summary>
    private bool useSavedBounds = false;
    /// <summary>
    /// Rectangle of the chart positioned by the first owner-shape anchor on the current sheet.
    /// </summary>
    private Rectangle savedBounds = Rectangle.Empty;
    private int definedNameCounter = 0;
    private const string ChartDataPrefix = @"_xlchart.v2.";
    private Hashtable customNameTable = new Hashtable();
    private HashSet<string> customNameSet = new HashSet<string>();
    /// <summary>
    /// Static, so every construction reassigns the one instance shared by all adapters.
    /// </summary>
    internal static System.Resources.ResourceManager resourceManager;

    /// <summary>
    /// With a fixed active sheet (`activeSheetIndex` not -1) the `chartIndex` field wins over the
    /// caller's index; otherwise the caller's index is used unchanged.
    /// </summary>
    private int ResolveSheetIndex(int i) {
        if (this.activeSheetIndex != -1) {
            return this.chartIndex;
        }
        return i;
    }

    /// <summary>
    /// Applies the same index rule as `ResolveSheetIndex` to the spread's sheet collection, or
    /// returns the single sheet when the adapter was built on a `SheetView`.
    /// </summary>
    private SheetView GetSheetView(short i) {
        if (this.Spread != null) {
            return this.Spread.Sheets[this.activeSheetIndex != -1 ? this.chartIndex : i];
        } else {
            // SheetView
            return this.ActiveSheet;
        }
    }

    #region ctors
    /// <summary>
    /// Builds the adapter over a whole spread control; `sheetIndex` and `columnOffset` decide which
    /// sheet every later call works on.
    /// </summary>
    public ExcelChartAdapter(RalraNo fpSpd, JalneFenBiffRead stream, JalneFenBiffWrite writer, ExcelWarningList warningList, int sheetIndex, int columnOffset) {
        Spread = fpSpd;
        biffReader = stream;
        biffWriter = writer;
        this.warningList = warningList;
        this.activeSheetIndex = sheetIndex;
        this.chartIndex = columnOffset;

        // A 1×1 bitmap gives a `Graphics` whose DPI matches the screen; both are disposed straight
        // after the values are copied.
        Bitmap bitmap = new Bitmap(1, 1);
        Graphics g = Graphics.FromImage(bitmap);
        dpiX = g.DpiX;
        dpiY = g.DpiY;

        bitmap.Dispose();
        g.Dispose();
        DataSetting = new ChartDataSetting();

        // Loads the resources that supply warning texts such as the duplicate-name message.
        resourceManager = FarPoint.Excel.ExcelFileHandler.GetResources();
    }

    /// <summary>
    /// Builds the adapter over one sheet; `Spread` stays null, so each sheet lookup returns
    /// `ActiveSheet`.
    /// </summary>
    public ExcelChartAdapter(SheetView fpSpd, JalneFenBiffRead stream, JalneFenBiffWrite writer, ExcelWarningList warningList) {
        ActiveSheet = fpSpd;
        biffReader = stream;
        biffWriter = writer;
        this.warningList = warningList;

        Bitmap bitmap = new Bitmap(1, 1);
        Graphics g = Graphics.FromImage(bitmap);
        dpiX = g.DpiX;
        dpiY = g.DpiY;

        bitmap.Dispose();
        g.Dispose();
        DataSetting = new ChartDataSetting();

        resourceManager = FarPoint.Excel.ExcelFileHandler.GetResources();
    }
    #endregion ctors

    #region Properties

    /// <summary>
    /// Gets spread biff stream reader.
    /// </summary>
    public JalneFenBiffRead BiffRead {
        get { return biffReader; }
    }

    /// <summary>
    /// Gets spread biff stream writer.
    /// </summary>
    public JalneFenBiffWrite BiffWrite {
        get { return biffWriter; }
    }

    public List<FarPoint.Win.Spread.Chart.ChartShape> ChartShapes {
        get {
            return chartShapes;
        }
    }

    public List<FarPoint.Win.Spread.Chart.ChartShape> PendingChartShapes {
        get {
            return pendingShapes;
        }
    }
    #endregion

    /// <summary>
    /// Restarts series numbering so the next series added counts from zero.
    /// </summary>
    public void ExcelResetSeriesIndex() {
        seriesIndex = 0;
    }

    /// <summary>
    /// Reuses the chart already at `chartIndex` if the sheet has that many, otherwise creates one
    /// through the spread or directly. The chart is then named, given the current data setting and
    /// added to the sheet. Always returns true.
    /// </summary>
    public bool ExcelAddChart(short index, int chartIndex, string name, bool visible) {
        SheetView sheet = GetSheetView(index);
        RalraNo spread = sheet.RalraNo;

        SpreadChart chart = null;
        // A chart is only treated as enhanced when it belongs to a spread control whose
        // `EnhancedShapeEngine` feature is on; sheets with no spread always use the plain path.
        bool isEnhancedSpread = spread != null && spread.Features.EnhancedShapeEngine;

        if (sheet.Charts.Count > chartIndex) {
            chart = sheet.Charts[chartIndex];
        } else {
            chart = spread?.CreateChart() ?? new SpreadChart();
        }

        chart.Visible = visible;
        chart.Name = MakeUniqueChartName(sheet, index, chartIndex, name, isEnhancedSpread);

        // Every new chart restarts series numbering, so series indexes are counted per chart.
        seriesIndex = 0;
        chart.SetDataSetting(DataSetting, false);
        
        // Each engine has its own way to add to the chart collection, so the same check as
        // `isEnhancedSpread` decides which call is used.
        if (!isEnhancedSpread) {
            sheet.Charts.Add(chart);
        } else {
            sheet.Charts.m_b(chart);
        }
        
        return true;
    }

    /// <summary>
    /// An index past the end of the collection is ignored rather than raising an error.
    /// </summary>
    public void ExcelRemoveChart(short index, int chartIndex) {
        SheetView sheet = GetSheetView(index);
        if (chartIndex < sheet.Charts.Count) {
            sheet.Charts.RemoveAt(chartIndex);
        }
    }

    /// <summary>
    /// Returns a chart name that does not clash on the sheet, and logs a `DuplicateChartName`
    /// warning whenever the name had to be replaced or made up.
    /// </summary>
    private string MakeUniqueChartName(SheetView sheet, short index, int chartIndex, string name, bool isEnhanced) {
        string chartName = name;
        bool shouldShowWarning = false;
        // The enhanced engine does not add a suffix; on a clash it takes the name of the drawing
        // at the same index in the worksheet's drawing list.
        if (isEnhanced) {
            if (sheet.Charts.Contains(chartName)) {
                shouldShowWarning = true;
                // DuplicateChartName
                chartName = sheet.Worksheet.Drawing[chartIndex].Name;
            }
        } else {
            // Counting starts at 1, so chart index 0 yields "Chart 1" for an empty name.
            int chartIndexStartFrom1 = chartIndex + 1;

            if (string.IsNullOrEmpty(chartName)) {
                chartName = string.Format("Chart {0}", chartIndexStartFrom1);
                shouldShowWarning = true;
            }

            // Tries suffixes until the name is free among both charts and drawing shapes. Example:
            // name "Sales" and chart index 0, with "Sales" taken, tries "Sales_1", then "Sales_2",
            // and so on. The suffix is always added to the original `name`, never to an earlier
            // attempt.
            while (sheet.Charts.Contains(chartName) || (sheet.DrawingContainer != null && sheet.DrawingContainer.GetShape(chartName) != null))
            {
                chartName = name + string.Format("_{0}", chartIndexStartFrom1);
                shouldShowWarning = true;
                chartIndexStartFrom1++;
            }
        }

        // One warning covers both cases, a missing name and a clash, and reports the name as it
        // was requested.
        if (shouldShowWarning) {
           string message = resourceManager.GetString("DuplicateChartName");
           AddWarning(message, ExcelWarningCode.DataProcessingAbort, name, index, chartIndex);
        }

        return chartName;
    }

    /// <summary>
    /// True for scatter, bubble and stock series; for these `ExcelSetShowHiddenData` forces gap
    /// mode and ignores empty values.
    /// </summary>
    private bool UsesGapSetting(SeriesType type) {
        switch (type) {
            case SeriesType.Xy_scatter:
            case SeriesType.Xy_scatter_lines:
            case SeriesType.Xy_scatter_lines_no_markers:
            case SeriesType.Xy_scatter_smooth:
            case SeriesType.Xy_scatter_smooth_no_markers:
            case SeriesType.Bubble:
            case SeriesType.Stock_hlc:
            case SeriesType.Stock_ohlc:
                return true;
            default:
                 break;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the data setting from the blank-cell mode and visible-only flag and applies it to
    /// the addressed chart. The setting is also kept for charts added later. Always returns true.
    /// </summary>
    public bool ExcelSetShowHiddenData(short index, int chartIndex, short blanksAndZeros, bool visibleOnly) {
        SpreadChart chart = null;
        if (Spread != null) {
            chart = Spread.Sheets[ResolveSheetIndex(index)].Charts[chartIndex];
        } else {
            // SheetView
            chart = ActiveSheet.Charts[chartIndex];
        }
        
        EmptyValueMode = (EmptyValueStyle)blanksAndZeros;
        SkipHiddenValues = visibleOnly;
        // Pie and doughnut series accept only zero mode, whatever mode was requested.
        if (seriesType == SeriesType.Pie || seriesType == SeriesType.Doughnut) {
            if (EmptyValueMode != EmptyValueStyle.Zero) {
                EmptyValueMode = EmptyValueStyle.Zero;
            }
        }

        // For types chosen by `UsesGapSetting`, this overrides any earlier adjustment: gaps are
        // forced and empty values are ignored.
        bool ignoreEmptyValue = false;
        if (UsesGapSetting(seriesType)) {
            ignoreEmptyValue = true;
            EmptyValueMode = EmptyValueStyle.Gaps;
        }
        if (chart != null) {
            DataSetting = new ChartDataSetting(EmptyValueMode, SkipHiddenValues, ignoreEmptyValue);
            chart.SetDataSetting(DataSetting, false);

            // Any pie series collected so far are hidden and the list emptied once the new setting
            // is in place.
            if (this.pieSeries != null && this.pieSeries.Count > 0) {
                foreach (PieSeries series in pieSeries) {
                    series.Visible = false;
                }

                this.pieSeries.Clear();
            }
        }
        return true;
    }

    /// <summary>
    /// Same as the full overload with `isOwnerShape` false, so saved bounds are never recorded
    /// through this entry.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short index, int chartIndex, string objectName, object reference, ref Rectangle rect) {
        return ExcelSetChartPosAndSize(index, chartIndex, objectName, reference, ref rect, false);
    }

    /// <summary>
    /// Sends a DrawingML anchor to the handler for its type and returns that handler's result.
    /// Returns false for a null reference or an anchor type with no handler.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short index, int chartIndex, string objectName, object reference, ref Rectangle rect, bool isOwnerShape) {
        if (reference == null) {
            return false;
        }
        bool isAbsoluteSize = false;
        // Only the first call for a sheet decides whether this sheet uses saved bounds. Later
        // calls on the same sheet leave `useSavedBounds` as it is and never record bounds.
        if (lastSheetIndex != index) {
            if (isOwnerShape) {
                isAbsoluteSize = true;
            }

            useSavedBounds = isOwnerShape;
            

            lastSheetIndex = index;
        }
        bool isNonVisual = false;

        SheetView sheet = GetSheetView(index);

        if (sheet != null) {
            SpreadChart chart = sheet.Charts[chartIndex];
            // Two-cell, absolute and relative-size anchors are the handled types; anything else
            // leaves the chart's rectangle unchanged.
            if (reference is CT_TwoCellAnchor) {
                isNonVisual = ApplyTwoCellAnchor(sheet, chart, objectName, (CT_TwoCellAnchor)reference);
            } else if (reference is CT_AbsoluteAnchor) {
                isNonVisual = ApplyAbsoluteAnchor(sheet, chart, objectName, (CT_AbsoluteAnchor)reference, ref rect);
            } else if (reference is CT_RelSizeAnchor) {
                isNonVisual = ApplyRelSizeAnchor(sheet, chart, objectName, (CT_RelSizeAnchor)reference, rect);
            }

            if (chart.Visible && !sheet.DrawingContainer.m_bk(chart)) {
                chart.m_b(false);
            }

            // The first owner-shape chart on a sheet becomes the container that later
            // relative-size anchors on that sheet are scaled against.
            if (isAbsoluteSize) {
                savedBounds = chart.Rectangle;
            }
        }

        return isNonVisual;
    }

    /// <summary>
    /// Searches a graphic frame, or recursively a group, for graphic data with an attribute value
    /// equal to `chartName`. On success, the matching frame and then each group containing it are
    /// inserted at index 0, so `references` lists the outermost group first.
    /// </summary>
    private bool FindGraphicShape(string chartName, object graphicFrame, Rectangle rect, List<object> references) {
        if (graphicFrame is CT_GraphicFrame) {
            CT_GraphicFrame graphicalObjectFrame = graphicFrame as CT_GraphicFrame;
            if (graphicalObjectFrame.graphic.graphicData != null) {
                foreach (XmlElement element in graphicalObjectFrame.graphic.graphicData.Any) {
                    if (element.HasAttributes) {
                        for (int i = 0; i < element.Attributes.Count; i++) {
                            if (element.Attributes[i].Value.Equals(chartName)) {
                                // Matching is an exact, case-sensitive comparison against any
                                // attribute value of any element in the graphic data.
                                references.Insert(0, graphicFrame);
                                return true;
                            }
                        }
                    }
                }
            }
        } else if (graphicFrame is CT_GroupShape) {
            // Groups without shape properties or items are not searched, so a chart nested in such
            // a group is not found.
            CT_GroupShape groupShape = graphicFrame as CT_GroupShape;
            if (groupShape != null && groupShape.grpSpPr != null && groupShape.Items != null) {
                bool finded = false;
                foreach (object item in groupShape.Items) {
                    finded = FindGraphicShape(chartName, item, rect, references);
                    if (finded) {
                        references.Insert(0, graphicFrame);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Places a chart from fractions (0 to 1) of a container rectangle. Example: container left 100
    /// and width 500 with `from.x` 0.1 gives x 150; with `to.x` 0.5 the width is 100 + 250 − 150 =
    /// 200. Always returns true once its arguments are non-null.
    /// </summary>
    private bool ApplyRelSizeAnchor(SheetView sheet, SpreadChart chart,            
            string chartName,
            CT_RelSizeAnchor data,
            Rectangle containerRect) {
        if (sheet == null || chart == null || data == null) {
            return false;
        }

        int x = 0;
        int y = 0;
        int w = 0;
        int h = 0;
        List<object> references = new List<object>();

        // An empty container on a sheet that started with an owner shape falls back to that owner
        // shape's saved rectangle.
        if (containerRect.IsEmpty && this.useSavedBounds) {
            containerRect = this.savedBounds;
        }

        bool finded = FindGraphicShape(chartName, data.Item, containerRect, references);
        // If the chart is not found in the anchor's shape tree, or an end point is missing, the
        // chart still gets a rectangle, but an empty one at the origin.
        if (finded && data.from != null && data.to != null) {
            x = Math.Min(containerRect.Left + (int)(data.from.x * containerRect.Width), Int32.MaxValue);
            y = Math.Min(containerRect.Top + (int)(data.from.y * containerRect.Height), Int32.MaxValue);
            w = Math.Min(containerRect.Left + (int)(data.to.x * containerRect.Width) - x, Int32.MaxValue);
            h = Math.Min(containerRect.Top + (int)(data.to.y * containerRect.Height) - y, Int32.MaxValue);

        }

        chart.Rectangle = new Rectangle(x, y, w, h);
        return true;
    }

    /// <summary>
    /// Converts English Metric Units to pixels at the screen's horizontal DPI, truncating toward
    /// zero: at 96 DPI, 952500 EMU gives 100 pixels.
    /// </summary>
    public int EmuToPixelX(long emu) {
        return (int)(emu * dpiX / EmuPerInch);
    }

    public int EmuToPixelY(long emu) {
        return (int)(emu * dpiY / EmuPerInch);
    }

    /// <summary>
    /// Sets the chart's pixel rectangle from an absolute position and extent. Print and lock flags
    /// are copied from the client data; the lock holds only while the sheet is protected.
    /// </summary>
    private bool ApplyAbsoluteAnchor(SheetView sheet, SpreadChart chart, string chartName, CT_AbsoluteAnchor data, ref Rectangle parentRect) {
        if (sheet == null || chart == null || data == null) {
            return false;
        }

        ChartShape chartShape = chart as ChartShape;
        // Locking is combined with the sheet's protection, so on an unprotected sheet the chart is
        // never locked.
        if (data.clientData != null) {
            chartShape.CanPrint = data.clientData.fPrintsWithSheet;
            chartShape.Locked = data.clientData.fLocksWithSheet & sheet.Protect;
        }
        int x = 0;
        int y = 0;
        int w = 0;
        int h = 0;
        // Only a graphical object frame with both position and extent yields a size; otherwise the
        // chart gets an empty rectangle at the origin.
        if (data.Item is CT_GraphicalObjectFrame && data.pos != null && data.ext != null) {
            x = EmuToPixelX(data.pos.x);
            y = EmuToPixelY(data.pos.y);
            w = EmuToPixelX(data.ext.cx);
            h = EmuToPixelY(data.ext.cy);
        }
        chart.Rectangle = new Rectangle(x, y, w, h);
        return true;
    }

    /// <summary>
    /// Places a chart from a two-cell anchor, growing the sheet to fit and setting move and size
    /// behaviour from `editAs`. A cell anchor is built and converted to pixels, unless a nested
    /// frame for the chart carries its own transform. Returns false only for null input or an
    /// anchor that ends inside hidden leading rows or columns.
    /// </summary>
    private bool ApplyTwoCellAnchor(SheetView sheet,  SpreadChart chart, string chartName,
            CT_TwoCellAnchor data) {
        if (sheet == null || chart == null || data == null) {
            return false;
        }

        ChartShape chartShape = chart as ChartShape;
        // twoCell moves and sizes with cells, oneCell only moves, and absolute does neither; any
        // other value leaves both flags as they were.
        switch (data.editAs) {
            case ST_EditAs.twoCell:
                chartShape.DynamicSize = true;
                chartShape.DynamicMove = true;
                break;
            case ST_EditAs.oneCell:
                chartShape.DynamicSize = false;
                chartShape.DynamicMove = true;
                break;
            case ST_EditAs.absolute:
                chartShape.DynamicSize = false;
                chartShape.DynamicMove = false;
                break;
        }
        if (data.clientData != null) {
            chartShape.CanPrint = data.clientData.fPrintsWithSheet;
            chartShape.Locked = data.clientData.fLocksWithSheet & sheet.Protect;
        }
        int x = 0;
        int y = 0;
        int w = 0;
        int h = 0;

        // Grows the sheet before the anchor is converted, so an end row or column beyond the
        // current count still maps to real cells.
        ExpandSheetForAnchor(sheet, data);

        ShapeAnchor anchor = null;
        if (data.from != null && data.to != null) {


            if (data.Item is CT_GraphicalObjectFrame || data.Item is CT_GraphicFrame) {

                string sheetName = sheet.SheetName;
                if (!string.IsNullOrEmpty(sheetName)) {
                    int startRow = 0;
                    int startColumn = 0;

                    // When the flag check passes and the sheet has a recorded count, the anchor is
                    // shifted up or left by that many rows or columns.
                    bool isHiddenRow = HasPlotDFlagBit8() && this.columnHeaderRowCounts != null && columnHeaderRowCounts.TryGetValue(sheetName, out startRow);
                    bool isHiddenColumn = HasPlotDFlagBit4() && this.columnOffsets != null && columnOffsets.TryGetValue(sheetName, out startColumn);

                    int startColumnIndex = isHiddenColumn ? data.from.col - startColumn : data.from.col;
                    int startRowIndex = isHiddenRow ? data.from.row - startRow : data.from.row;
                    int endColumnIndex = isHiddenColumn ? data.to.col - startColumn : data.to.col;
                    int endRowIndex = isHiddenRow ? data.to.row - startRow : data.to.row;

                    // After the shift, an end before row or column 0 means the whole chart lay in
                    // the removed area, so the chart is left as it was.
                    if (endColumnIndex < 0 || endRowIndex < 0) {
                        // the chart start from hidden rows or columns
                        return false;
                    }

                    // the start of shape
                    int startColumnOffsetIndex = 0;
                    // A start inside the removed area is clamped to cell 0 with no offset, so the
                    // chart begins at the sheet's top-left edge.
                    if (startColumnIndex < 0) {
                        startColumnIndex = 0;
                    } else {
                        startColumnOffsetIndex = (int)Math.Round(data.from.colOff * dpiX / EmuPerInch, MidpointRounding.AwayFromZero);
                    }
                    int startRowOffsetIndex = 0;
                    if (startRowIndex < 0) {
                        startRowIndex = 0;
                    } else {
                        startRowOffsetIndex = (int)Math.Round(data.from.rowOff * dpiY / EmuPerInch, MidpointRounding.AwayFromZero);
                    }

                    // the end of shape
                    int endColumnOffsetIndex = (int)Math.Round(data.to.colOff * dpiX / EmuPerInch, MidpointRounding.AwayFromZero);
                    // Cell offsets arrive in EMU and are rounded to whole pixels, halves away from
                    // zero: at 96 DPI, 4762 EMU (0.49996 px) gives 0 and 4763 EMU gives 1.
                    int endRowOffsetIndex = (int)Math.Round(data.to.rowOff * dpiY / EmuPerInch, MidpointRounding.AwayFromZero);

                    // The anchor stores start and end rows and columns with their pixel offsets.
                    // The rectangle the drawing container returns for it supplies x, y, width and
                    // height.
                    anchor = new ShapeAnchor();

                    anchor.p_a = startRowIndex;
                    anchor.p_b = startColumnIndex;

                    anchor.p_e = endRowIndex;
                    anchor.p_f = endColumnIndex;

                    anchor.p_d = startColumnOffsetIndex;
                    anchor.p_c = startRowOffsetIndex;

                    anchor.p_h = endColumnOffsetIndex;
                    anchor.p_g = endRowOffsetIndex;
                    // The same anchor is kept and attached to the chart below when the chart moves
                    // with cells.
                    Rectangle rect = sheet.DrawingContainer.m_bo(anchor);
                    x = rect.Left;
                    y = rect.Top;
                    w = rect.Width;
                    h = rect.Height;
                }
            }
        }


        // A frame found deeper than the anchor's own item, such as inside a group, supplies its
        // own offset and extent. These replace the cell-based rectangle, and the anchor is
        // dropped, so the chart no longer follows cells.
        if (data.Item != null) {
            object xfrm = FindGraphicObject(data.Item, chartName);
            // When the anchor's item is itself the matching frame, the cell-based rectangle stays.
            if (xfrm != null && xfrm != data.Item) {
                CT_Transform2D xfrm2D = null;
                if (xfrm is CT_GraphicalObjectFrame) {
                    CT_GraphicalObjectFrame frm = xfrm as CT_GraphicalObjectFrame;
                    xfrm2D = frm.xfrm;
                } else if (xfrm is CT_GraphicFrame) {
                    CT_GraphicFrame frm = xfrm as CT_GraphicFrame;
                    xfrm2D = frm.xfrm;
                }

                if (xfrm2D != null) {
                    long offx = xfrm2D.off.x;
                    long offy = xfrm2D.off.y;

                    x = (int)(offx * dpiX / EmuPerInch);
                    y = (int)(offy * dpiY / EmuPerInch);
                    w = (int)(xfrm2D.ext.cx * dpiX / EmuPerInch);
                    h = (int)(xfrm2D.ext.cy * dpiY / EmuPerInch);
                    anchor = null;
                }
            }
        }

        // A zero width or height becomes 1, so the chart never gets an empty size.
        chart.Rectangle = new Rectangle(x, y, (w == 0) ? 1 : w, (h == 0) ? 1 : h);

        // Rotated charts, and charts that do not move with cells, get no cell anchor, so their
        // pixel rectangle is used as it stands.
        if (chartShape.DynamicMove && chartShape.RotationAngle == 0) {
            chartShape.ChartAnchor = anchor;
        }
        return true;
    }

    /// <summary>
    /// True when any attribute value of any element in the graphic data equals `chartName`,
    /// compared case-sensitively; false for a missing graphic or missing data.
    /// </summary>
    private bool HasMatchingGraphic(CT_GraphicalObject gomm, string chartName) {
        if (gomm != null && gomm.graphicData != null) {
            foreach (XmlElement element in gomm.graphicData.Any) {
                if (element.HasAttributes) {
                    for (int i = 0; i < element.Attributes.Count; i++) {
                        if (element.Attributes[i].Value.Equals(chartName)) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Depth-first search through frames and both group types, returning the first frame whose
    /// graphic names the chart, or null when none does. Items of other types are skipped.
    /// </summary>
    private object FindGraphicObject(object shape, string chartName) {
        if (shape is CT_GraphicalObjectFrame) {
            CT_GraphicalObjectFrame graphicalObjectFrame = shape as CT_GraphicalObjectFrame;

            bool finded = HasMatchingGraphic(graphicalObjectFrame.graphic, chartName);
            if (finded) {
                return graphicalObjectFrame;
            }
        } else if (shape is CT_GraphicFrame) {
            CT_GraphicFrame graphicalObjectFrame = shape as CT_GraphicFrame;

            bool finded = HasMatchingGraphic(graphicalObjectFrame.graphic, chartName);
            if (finded) {
                return graphicalObjectFrame;
            }
        } else if (shape is CT_GroupShape) {
            CT_GroupShape groupShape = shape as CT_GroupShape;
            foreach (object item in groupShape.Items) {
                object xfrm = FindGraphicObject(item, chartName);
                if (xfrm != null) {
                    return xfrm;
                }
            }
        } else if (shape is CT_GroupShape1) {
            CT_GroupShape1 groupShape = shape as CT_GroupShape1;
            foreach (object item in groupShape.Items) {
                object xfrm = FindGraphicObject(item, chartName);
                if (xfrm != null) {
                    return xfrm;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Raises the row and column counts to one past the anchor's end cell when they are too small;
    /// counts are never lowered. `isFreezing` is cleared around each change and always left true
    /// afterwards.
    /// </summary>
    private void ExpandSheetForAnchor(SheetView sheet, CT_TwoCellAnchor data) {
        if (sheet != null && data != null) {
            if (data.to.row >= sheet.RowCount) {
                sheet.isFreezing = false;
                sheet.RowCount = data.to.row + 1;
                sheet.isFreezing = true;
            }
            if (data.to.col >= sheet.ColumnCount) {
                sheet.isFreezing = false;
                sheet.ColumnCount = data.to.col + 1;
                sheet.isFreezing = true;
            }
        }
    }

    /// <summary>
    /// Splits each fractional cell coordinate into a whole cell index and a fraction within that
    /// cell. Example: a start column of 2.25 becomes column 2 with fraction 0.25, and the column's
    /// width then scales the 0.25 into pixels.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short index, int chartIndex, 
        double startColumn, double endColumn, double startRow, double endRow) {
        return ExcelSetChartPosAndSize(
            index, chartIndex,
            (int)startColumn, (int)endColumn, (int)startRow, (int)endRow,
            startColumn - (int)startColumn, endColumn - (int)endColumn, startRow - (int)startRow, endRow - (int)endRow);
    }

    /// <summary>
    /// Sets the chart's rectangle from whole cells plus fractions. The resulting cell anchor is
    /// kept when the chart moves with cells and is not rotated. Returns true even when the sheet is
    /// missing.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short index, int chartIndex,
        int startColumn, int endColumn, int startRow, int endRow,
        double startColumnFraction, double endColumnFraction, double startRowFraction, double endRowFraction) {
        SheetView sheet = GetSheetView(index);
        if (sheet != null) {
            SpreadChart chart = sheet.Charts[chartIndex];
            ShapeAnchor anchor = null;

            chart.Rectangle = ComputeChartRectangle(sheet, startColumn, endColumn, startRow, endRow, startColumnFraction, startRowFraction, endColumnFraction, endRowFraction, out anchor);
            // Move and size flags are not changed here, so the chart keeps whatever behaviour it
            // already had.
            if (chart.DynamicMove && chart.RotationAngle == 0) {
                chart.ChartAnchor = anchor;
            }
            
            if (chart.Visible && !sheet.DrawingContainer.m_bk(chart)) {
                chart.m_b(false);
            }
        }

        return true;
    }

    /// <summary>
    /// Rounds the computed bounds and raises a zero width or height to 1 pixel.
    /// </summary>
    private Rectangle ComputeChartRectangle(SheetView sheet, int startColumn, int endColumn, int startRow, int endRow, double startColumnFraction, double startRowFraction, double endColumnFraction, double endRowFraction, out ShapeAnchor anchor) {
        Rectangle rect = Rectangle.Round(ComputeShapeBounds(sheet, startColumn, startRow, endColumn, endRow, startColumnFraction, startRowFraction, endColumnFraction, endRowFraction, out anchor));
        if (rect.Width == 0) {
            rect.Width = 1;
        }
        if (rect.Height == 0) {
            rect.Height = 1;
        }


        return rect;
    }

    /// <summary>
    /// Positions a chart from an `ExcelShape`, which may sit inside parent groups, and copies its
    /// print and lock flags. `shape.Anchor` decides whether the chart moves, and sizes, with cells.
    /// Always returns true.
    /// </summary>
    public bool ExcelSetChartPosAndSize(short index, int chartIndex, ExcelShape shape) {
        SheetView sheet = GetSheetView(index);
        if (sheet != null) {
            SpreadChart chart = sheet.Charts[chartIndex];
            ShapeAnchor anchor = null;

            chart.Rectangle = ComputeShapeRectangle(sheet, shape, out anchor);
            chart.CanPrint = shape.PrintObject;
            chart.Locked = shape.Locked & sheet.Protect;

            // An anchor value outside the three listed leaves the chart's current move and size
            // flags unchanged.
            switch (shape.Anchor) {
                case AnchorProperties.MovingAndSizingWithCells:
                    chart.DynamicMove = true;
                    chart.DynamicSize = true;
                    break;
                case AnchorProperties.DontMoveAndSizeWithCells:
                    chart.DynamicSize = false;
                    chart.DynamicMove = false;
                    break;
                case AnchorProperties.MovingWithCellsAndNotSizeWithCells:
                    chart.DynamicSize = false;
                    chart.DynamicMove = true;
                    break;
            }
            if (chart.DynamicMove && chart.RotationAngle == 0) {
                chart.ChartAnchor = anchor;
            }
            
            if (chart.Visible && !sheet.DrawingContainer.m_bk(chart)) {
                chart.m_b(false);
            }
        }

        return true;
    }

    /// <summary>
    /// Converts cell indexes and in-cell fractions into a pixel rectangle and a matching cell
    /// anchor. An end inside the removed hidden area gives an empty rectangle and a null anchor.
    /// </summary>
    private RectangleF ComputeShapeBounds(SheetView sheet, int startColumn, int startRow, int endColumn, int endRow, double startColumnFraction, double startRowFraction, double endColumnFraction, double endRowFraction, out ShapeAnchor anchor) {
        RectangleF ret = new RectangleF();
        anchor = null;

        string sheetName = sheet.SheetName;
        int top = 0;
        int left = 0;

        // Applies the same row and column shifts as `ApplyTwoCellAnchor`, using the per-sheet
        // counts recorded for this sheet name.
        bool isHiddenRow = HasPlotDFlagBit8() && this.columnHeaderRowCounts != null && columnHeaderRowCounts.TryGetValue(sheetName, out top);
        bool isHiddenColumn = HasPlotDFlagBit4() && this.columnOffsets != null && columnOffsets.TryGetValue(sheetName, out left);

        int startColumnIndex = isHiddenColumn ? startColumn - left : startColumn;
        int startRowIndex = isHiddenRow ? startRow - top : startRow;
        int endColumnIndex = isHiddenColumn ? endColumn - left : endColumn;
        int endRowIndex = isHiddenRow ? endRow - top : endRow;

        // The empty rectangle is later raised to 1×1 by callers that round and clamp it.
        if (endColumnIndex < 0 || endRowIndex < 0) {
            // the chart start from hidden rows or columns
            return ret;
        }

        // When the shape reaches past the last column, the whole span slides left so the end lands
        // on the last column. Example: 10 columns, start 8 and end 12 give start 8 + 10 − 12 − 1 =
        // 5 and end 9, keeping the 4-column span.
        if (startColumnIndex >= sheet.ColumnCount || endColumnIndex >= sheet.ColumnCount) {
            startColumnIndex += sheet.ColumnCount - endColumnIndex - 1;
            endColumnIndex = sheet.ColumnCount - 1;
        }

        if (startRowIndex >= sheet.RowCount || endRowIndex >= sheet.RowCount) {
            startRowIndex += sheet.RowCount - endRowIndex - 1;
            endRowIndex = sheet.RowCount - 1;
        }

        // the start of shape
        int startRowSize = sheet.RowAxisModel.GetSize(startRowIndex);
        // Zero-sized rows or columns, such as hidden ones, use the default sizes, so a fraction
        // still converts to a visible offset.
        if (startRowSize == 0) {
            startRowSize = DefaultRowHeight;
        }
        int startColumnSize = sheet.ColumnAxisModel.GetSize(startColumnIndex);
        if (startColumnSize == 0) {
            startColumnSize = DefaultColumnSize;
        }

        // the end of shape
        int endRowSize = sheet.RowAxisModel.GetSize(endRowIndex);
        if (endRowSize == 0) {
            endRowSize = DefaultRowHeight;
        }
        int endColumnSize = sheet.ColumnAxisModel.GetSize(endColumnIndex);    
        if (endColumnSize == 0) {
            endColumnSize = DefaultColumnSize;
        }

        int startColumnOffsetIndex = 0;
        if (startColumnIndex < 0) {
            startColumnIndex = 0;
        } else {
            // A fraction is turned into pixels using the size of its own cell, rounding halves
            // away from zero: fraction 0.5 of a 61-pixel column gives 31.
            startColumnOffsetIndex = (int)Math.Round(startColumnSize * startColumnFraction, MidpointRounding.AwayFromZero);
        }
        int startRowOffsetIndex = 0;
        if (startRowIndex < 0) {
            startRowIndex = 0;
        } else {
            startRowOffsetIndex = (int)Math.Round(startRowSize * startRowFraction, MidpointRounding.AwayFromZero);
        }
     
        // End offsets are never clamped, because the end index was already shown to be at least 0.
        int endRowOffsetIndex = (int)Math.Round(endRowSize * endRowFraction, MidpointRounding.AwayFromZero);
        int endColumnOffsetIndex = (int)Math.Round(endColumnSize * endColumnFraction, MidpointRounding.AwayFromZero);

        anchor = new ShapeAnchor();

        anchor.p_a = startRowIndex;
        anchor.p_b = startColumnIndex;

        anchor.p_e = endRowIndex;
        anchor.p_f = endColumnIndex;

        anchor.p_d = startColumnOffsetIndex;
        anchor.p_c = startRowOffsetIndex;

        anchor.p_h = endColumnOffsetIndex;
        anchor.p_g = endRowOffsetIndex;

        // The drawing container converts the filled anchor into the pixel rectangle that is
        // returned.
        Rectangle rect = sheet.DrawingContainer.m_bo(anchor);

        ret.Y = rect.Top;
        ret.X = rect.Left;
        ret.Width = rect.Width;
        ret.Height = rect.Height;
        return ret;
    }
    /// <summary>
    /// Reads the shape's cell indexes and offsets in the order `ComputeShapeBounds` expects: left,
    /// top, right and bottom, with their offsets.
    /// </summary>
    private RectangleF GetExcelShapeBounds(SheetView sheet, ExcelShape shape, out ShapeAnchor anchor) {
        RectangleF ret = new RectangleF();

        ret = ComputeShapeBounds(sheet, shape.Left_New, shape.Top_New, shape.Right_New, shape.Bottom_New, shape.LeftOffset, shape.TopOffset, shape.RightOffset, shape.BottomOffset, out anchor);

        return ret;
    }

    /// <summary>
    /// Walks from the shape up through its parents to find the outermost group, and gets that
    /// group's pixel bounds. Each nested shape down to the target is then placed as fractions of
    /// its parent's rectangle. A cell anchor survives only when the shape has no parent.
    /// </summary>
    private Rectangle ComputeShapeRectangle(SheetView sheet, ExcelShape shape, out ShapeAnchor anchor) {
        List<float> listRotAngle = new List<float>();
        List<ExcelShape> parents = new List<ExcelShape>();
        ExcelShape temp = shape;

        // Inserting at index 0 leaves `parents` ordered outermost first, with the shape itself
        // last.
        while (temp != null) {
            parents.Insert(0, temp);

            listRotAngle.Add(ExcelGeometryHelper.m_a(temp.RotateAngle));
            temp = temp.Parent;
        }

        anchor = null;
        RectangleF containerRect;
        temp = parents[0];
        // In pixel state the outermost shape's position and size are in points, converted at
        // DPI/72. Example: 72 points at 96 DPI gives 96 pixels.
        if (shape.IsPixelState) {
            double left = temp.Left_New + temp.LeftOffset;
            double top = temp.Top_New + temp.TopOffset;
            double width = temp.Width_New;
            double height = temp.Height_New;

            double dpiXRate = dpiX / 72;
            double dpiYRate = dpiY / 72;

            left *= dpiXRate;
            top *= dpiYRate;
            width *= dpiXRate;
            height *= dpiYRate;

            containerRect = new RectangleF((float)left, (float)top, (float)width, (float)height);
        } else {
            containerRect = GetExcelShapeBounds(sheet, temp, out anchor);
        }
        // A child's offsets are fractions of its parent. Example: parent X 100 and width 200,
        // child left 0.25 and right 0.75 give X 150 and width 250 − 150 = 100.
        for (int i = 1; i < parents.Count; i++) {
            ExcelShape temp1 = parents[i];
            RectangleF temp0 = containerRect;
            containerRect.X = (float)(temp0.Left + (temp1.Left_New + temp1.LeftOffset) * temp0.Width);
            containerRect.Width = (float)(temp0.Left + (temp1.Right_New + temp1.RightOffset) * temp0.Width) - containerRect.X;
            containerRect.Y = (float)(temp0.Top + (temp1.Top_New + temp1.TopOffset) * temp0.Height);
            containerRect.Height = (float)(temp0.Top + (temp1.Bottom_New + temp1.BottomOffset) * temp0.Height) - containerRect.Y;

            // Nested shapes lose the cell anchor, because the anchor describes only the outermost
            // group's cells.
            anchor = null;
        }
        
        // Rounds to whole pixels and raises a zero width or height to 1 so the chart is never
        // sized to nothing.
        Rectangle resultRect = Rectangle.Round(containerRect);
        if (resultRect.Width == 0) {
            resultRect.Width = 1;
        }
        if (resultRect.Height == 0) {
            resultRect.Height = 1;
        }

        return resultRect;
    }
}
