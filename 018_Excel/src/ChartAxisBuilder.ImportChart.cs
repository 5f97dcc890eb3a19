/*
 * Imports one chart from a spreadsheet package into a chart reader. The chart part comes from an
 * ObjectsDeserializer cache when both a reader and an XFile are given, and otherwise straight from
 * a PackagePart. ImportChart first tries the extended DrawingEx chart model, together with its
 * chart-style and color-style parts, and falls back to the DrawingML model. Each model has its own
 * chain of plot-area, wall, title and legend writers. The import writes static state of the
 * partial class, such as PlotAreaTypes, supportedProduct, the default font, the text colour and
 * the title strings, so each call overwrites what the previous import left. After the axes are
 * written, series axis IDs from the file are renumbered to small reader indices, and the plot area
 * gets a fractional layout derived from the legend, the title and the series types.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Ex = FarPoint.Excel.EntityClassLibrary.DrawingEx;
using Dml = FarPoint.Excel.EntityClassLibrary.DrawingML;
using CT_ShapeProperties = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties;
using CT_Boolean = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean;
using CT_DispBlanksAs = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DispBlanksAs;
using ST_DispBlanksAs = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_DispBlanksAs;
using PackageRelationship = System.IO.Packaging.PackageRelationship;
using PackUriHelper = System.IO.Packaging.PackUriHelper;

internal partial class ChartAxisBuilder {
    /// <summary>
    /// Flag in ImportContext.Options. When it is set and the reader uses the enhanced shape engine,
    /// ImportChart only hands user shapes over and does not rebuild the chart.
    /// </summary>
    private const ImportOptions EnhancedShapeChartOption = (ImportOptions)16;

    /// <summary>
    /// Returns true only when a plot area type was found and a chart was added to the reader. Early
    /// exits, swallowed parse failures and the enhanced-shape hand-off all return false. sheetIndex
    /// and shapeID key every reader call. rect goes by ref to ExcelSetChartPosAndSize before it is
    /// handed to the user shape importer.
    /// </summary>
    public static bool ImportChart(JalneFenRead excelRead, XFile xFile, short sheetIndex, int shapeID, string shapeName, bool bAbsolutePositionUnsupport, string sData,
        object anchor, CT_OfficeStyleSheet beStyleSheetInfo, ObjectsDeserializer oDeserializer, Rectangle rect,
        bool bIsXlsFile, PackagePart part, ImportContext context = null) {
        bool bRetVal = false;
        // Input comes from one of two sources: both excelRead and xFile, or a package part. When
        // neither is complete, nothing is read.
        if (excelRead == null || xFile == null) {
            if (part == null) {
                return false;
            }
        }

        // Kept in a static field so SetChartBorderAndFill can tell which product is importing; it
        // is null when the reader doesn't implement ISupportedProduct.
        supportedProduct = excelRead as ISupportedProduct;

        Ex.CT_ChartSpace objChartSpace = null;
        Dml.CT_ChartSpace drawingChartSpace = null;
        CT_ChartStyle beChartStyle = null;
        CT_ColorStyle beColorStyle = null;
        // isXSSF selects the source for every later lookup: deserializer entries by file name when
        // true, package parts and relationships when false.
        bool isXSSF = excelRead != null && xFile != null;
        try {
            if (isXSSF) {
                // The extended chart model is tried first; the DrawingML model is read only when
                // this yields null.
                objChartSpace = oDeserializer.GetObject(xFile.FileName, typeof(Ex.CT_ChartSpace)) as Ex.CT_ChartSpace;
            }
            else {
                objChartSpace = ExcelXMLHelpers.CreateObjectFromStream(part.GetStream(), typeof(Ex.CT_ChartSpace)) as Ex.CT_ChartSpace;
            }
            if (objChartSpace != null) {
                if (isXSSF) {
                    // Style and colour-style parts are found by relationship type among the chart
                    // file's relations; if several match, the last one read wins.
                    if (xFile.RelationFiles.Count > 0) {
                        foreach (XFile relation in xFile.RelationFiles.Values) {
                            if (relation.FileType == "http://schemas.microsoft.com/office/2011/relationships/chartStyle") {
                                beChartStyle = oDeserializer.GetObject<CT_ChartStyle>(relation.FileName);
                            }
                            if (relation.FileType == "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle") {
                                beColorStyle = oDeserializer.GetObject<CT_ColorStyle>(relation.FileName);
                            }
                        }
                    }
                }
                else {
                    var partRelationCollection = part.GetRelationships();
                    foreach (PackageRelationship relation in partRelationCollection) {
                        if (relation.RelationshipType == "http://schemas.microsoft.com/office/2011/relationships/chartStyle" ||
                            relation.RelationshipType == "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle") {
                            // A target not already rooted at the charts folder gets that folder
                            // prefixed, so a target of style1.xml becomes /xl/charts/style1.xml.
                            string path = (relation.TargetUri.OriginalString.StartsWith("/xl/charts/") ? "" : "/xl/charts/") + relation.TargetUri.OriginalString;
                            var packagePart = part.Package.GetPart(new Uri(path, UriKind.RelativeOrAbsolute));
                            if (relation.RelationshipType == "http://schemas.microsoft.com/office/2011/relationships/chartStyle") {
                                beChartStyle = ExcelXMLHelpers.DeserializeObjectFromStream(packagePart.GetStream(), typeof(CT_ChartStyle), true, excelRead, sheetIndex, null, ExcelOpenFlags.NoFlagsSet, null) as CT_ChartStyle;
                            }
                            else {
                                beColorStyle = ExcelXMLHelpers.DeserializeObjectFromStream(packagePart.GetStream(), typeof(CT_ColorStyle), true, excelRead, sheetIndex, null, ExcelOpenFlags.NoFlagsSet, null) as CT_ColorStyle;
                            }
                        }
                    }
                }
            }
            // An exception here leaves drawingChartSpace null, and the outer catch does the same
            // for any earlier step. A part that fails to parse therefore ends with a false result.
            if (objChartSpace == null) {
                try {
                    if (isXSSF) {
                        drawingChartSpace = oDeserializer.GetObject<Dml.CT_ChartSpace>(xFile.FileName);
                    }
                    else {
                        drawingChartSpace = ExcelXMLHelpers.DeserializeObjectFromStream(part.GetStream(), typeof(Dml.CT_ChartSpace), true, excelRead, sheetIndex, null, ExcelOpenFlags.NoFlagsSet, null) as Dml.CT_ChartSpace;
                    }
                }
                catch { }
            }
        }
        catch { }

        //Chart title
        ChartAxisBuilder.DefaultTitleText = "Chart Title";

        // Title defaults are static and are reset on each import, before any title is written.
        ChartAxisBuilder.DefaultTitleFormula = string.Empty;
        ChartAxisBuilder.DefaultTitleText2 = "Axis Title";

        var iBackwardCompatibility = excelRead as IBackwardCompatibility;
        var enhancedShapeEngine = iBackwardCompatibility != null && iBackwardCompatibility.EnhancedShapeEngine;
        // Enhanced shape charts need three things at once: the reader reports EnhancedShapeEngine,
        // a context is given, and its Options carry EnhancedShapeChartOption. When all hold, a
        // DrawingML chart only forwards its user shapes and an extended chart is skipped; both
        // leave the result false.
        var needEnhancedShapeChart = enhancedShapeEngine && context != null && (context.Options & EnhancedShapeChartOption) != 0;
        if (drawingChartSpace != null) {
            if (needEnhancedShapeChart) {
                if (drawingChartSpace.userShapes != null) {
                    var args2 = new Dictionary<string, object>();
                    // The tuple carries the package part, the context, the user-shape relationship
                    // id and the shape name under the UserShapePackagePart key; in XSSF mode the
                    // part may be null. Readers that aren't JalneFenChartReaderSetting get
                    // nothing.
                    args2.Add("UserShapePackagePart", new Tuple<PackagePart, ImportContext, string, string>(part, context, drawingChartSpace.userShapes.id, shapeName));
                    var chartReaderSettng1 = excelRead.ExcelChartReader as JalneFenChartReaderSetting;
                    if (chartReaderSettng1 != null) chartReaderSettng1.SetChartInfo(sheetIndex, shapeID, args2, null);
                }
            }
            else {
                var chart = drawingChartSpace.chart;
                if (chart != null) {
                    // Only the first plot area type drives the import. A chart with more than one
                    // type is still imported, but a warning is recorded for it first.
                    PlotAreaTypes = GetPlotAreaTypes(chart.plotArea);
                    if (PlotAreaTypes != null && PlotAreaTypes.Count > 0) {
                        bRetVal = true;
                        var ptAreaType = PlotAreaTypes[0];
                        if (PlotAreaTypes.Count > 1) excelRead.ExcelChartReader.AddImportChartWaring(true, shapeName, sheetIndex, shapeID);
                        // Visibility comes from the hidden flag on the anchor's graphic frame.
                        // Every setter below addresses the chart added here by sheetIndex and
                        // shapeID.
                        bool visible = IsChartVisible(anchor);
                        excelRead.ExcelChartReader.ExcelAddChart(sheetIndex, shapeID, shapeName, visible);

                        var lostData = excelRead.ExcelChartReader as JalneFenChartDesingTime;
                        if (lostData != null) lostData.ExcelSetChartDesignrName(sheetIndex, shapeID, chart.DesignName);

                        // set position and size
                        excelRead.ExcelChartReader.ExcelSetChartPosAndSize(sheetIndex, shapeID, sData, anchor, ref rect);

                        // A missing roundedCorners element counts as square corners.
                        var roundedCorners = drawingChartSpace.roundedCorners != null && drawingChartSpace.roundedCorners.val;
                        // isCM is false here, while the extended path builds its chart-area
                        // pattern with it set to true.
                        SetChartBorderAndFill(excelRead.ExcelChartReader, sheetIndex, shapeID, drawingChartSpace.spPr, beStyleSheetInfo, roundedCorners, false);

                        var txPr = drawingChartSpace.txPr;
                        FontStyle fontStyle;
                        // The font is resolved from the chart-space text properties with 10 as the
                        // size argument. When no font comes back, only the default font name is
                        // resolved from the stylesheet.
                        ChartAxisBuilder.DefaultFont = ChartAxisBuilder.ResolveTextBodyFont(excelRead, txPr, beStyleSheetInfo, 10f, out fontStyle);
                        ChartAxisBuilder.DefaultTextColor = ChartAxisBuilder.GetTextColor(txPr, beStyleSheetInfo);
                        if (ChartAxisBuilder.DefaultFont == null) ResolveDefaultFontName(beStyleSheetInfo);

                        // chart type
                        SeriesType sSeriesType;
                        // ApplyPlotArea reports the series type through sSeriesType, which the 3-D
                        // view writer uses next. It stays None when the chart has no plot area.
                        ApplyPlotArea(excelRead.ExcelChartReader,
                            beStyleSheetInfo,
                            chart,
                            sheetIndex, shapeID,
                            ptAreaType,
                            out sSeriesType);

                        // set 3-d characteristics
                        WritePlotArea3DView(excelRead.ExcelChartReader, chart.view3D, sheetIndex, shapeID, sSeriesType);

                        // floor
                        WriteFloorWall(excelRead.ExcelChartReader, beStyleSheetInfo, chart.floor, sheetIndex, shapeID);

                        // back wall
                        WriteBackWall(excelRead.ExcelChartReader, beStyleSheetInfo, chart, chart.plotArea, sheetIndex, shapeID);

                        // side wall
                        WriteSideWall(excelRead.ExcelChartReader, beStyleSheetInfo, chart.sideWall, sheetIndex, shapeID);

                        // set title
                        WriteChartTitle(excelRead.ExcelChartReader, beStyleSheetInfo, chart.title, sheetIndex, shapeID);

                        // set legend information
                        WriteLegend(excelRead.ExcelChartReader, beStyleSheetInfo, chart.legend, sheetIndex, shapeID);

                        // set ShowHiddenData
                        SetShowHiddenData(excelRead.ExcelChartReader, sheetIndex, shapeID, chart.plotVisOnly, chart.dispBlanksAs);

                        // User shapes take one of three routes. The enhanced engine forwards the
                        // relationship id through SetChartInfo. A package-part source resolves the
                        // relationship target and imports from that part. An XSSF source looks the
                        // file up by relationship id and skips it when it is not found.
                        if (drawingChartSpace.userShapes != null) {
                            if (enhancedShapeEngine) {
                                var args2 = new Dictionary<string, object>();
                                args2.Add("UserShapePackagePart", new Tuple<PackagePart, ImportContext, string, string>(part, context, drawingChartSpace.userShapes.id, shapeName));
                                var chartReaderSettng2 = excelRead.ExcelChartReader as JalneFenChartReaderSetting;
                                if (chartReaderSettng2 != null) chartReaderSettng2.SetChartInfo(sheetIndex, shapeID, args2, null);
                            }
                            else if (!isXSSF) {
                                var relation = part.GetRelationship(drawingChartSpace.userShapes.id);
                                // The target is resolved against the relationship's source URI, so
                                // ../drawings/drawing1.xml on /xl/charts/chart1.xml resolves to
                                // /xl/drawings/drawing1.xml.
                                var packagePart = part.Package.GetPart(PackUriHelper.ResolvePartUri(relation.SourceUri, new Uri(relation.TargetUri.OriginalString, UriKind.RelativeOrAbsolute)));
                                UserShapeImporter.UpdateObjectWithoutShape(excelRead, beStyleSheetInfo, sheetIndex, shapeID, packagePart, rect);
                            }
                            else {
                                var packageFile = xFile.GetFileByRelationID(drawingChartSpace.userShapes.id);
                                if (packageFile != null) UserShapeImporter.UpdateObjectWithoutShape(excelRead, beStyleSheetInfo, sheetIndex, shapeID, packageFile, oDeserializer, rect);
                            }
                        }
                    }
                }
            }
        }
        else if (objChartSpace != null && !needEnhancedShapeChart) {
            // Unlike the DrawingML branch, this one resolves the default font name
            // unconditionally. Every area is built from chart-style entries plus the colour style.
            var chart = objChartSpace.chart;
            if (chart != null) {
                PlotAreaTypes = GetExPlotAreaTypes(chart.plotArea);
                if (PlotAreaTypes != null && PlotAreaTypes.Count > 0) {
                    ResolveDefaultFontName(beStyleSheetInfo);

                    var ptAreaType = PlotAreaTypes[0];
                    // As in the DrawingML branch, extra plot area types only add a warning.
                    if (PlotAreaTypes.Count > 1) excelRead.ExcelChartReader.AddImportChartWaring(true, shapeName, sheetIndex, shapeID);
                    bool visible = IsChartVisible(anchor);
                    excelRead.ExcelChartReader.ExcelAddChart(sheetIndex, shapeID, shapeName, visible);

                    // Only readers that implement JalneFenChartDesingTime receive a design name;
                    // here it may come from a Spread extension element.
                    var lostData = excelRead.ExcelChartReader as JalneFenChartDesingTime;
                    if (lostData != null) {
                        string dname = GetDesignName(chart);
                        lostData.ExcelSetChartDesignrName(sheetIndex, shapeID, dname);
                    }

                    // set position and size
                    excelRead.ExcelChartReader.ExcelSetChartPosAndSize(sheetIndex, shapeID, sData, anchor, ref rect);

                    // A package without a chart style part is read with an empty style, so that
                    // every style entry is missing.
                    if (beChartStyle == null) beChartStyle = new CT_ChartStyle();

                    // set chartSpace - ChartArea
                    ApplyChartAreaStyle(excelRead.ExcelChartReader, sheetIndex, shapeID, objChartSpace, beStyleSheetInfo,
                        beChartStyle.chartArea, beColorStyle);

                    // chart type
                    ApplyPlotAreaEx(excelRead.ExcelChartReader,
                        beStyleSheetInfo,
                        objChartSpace,
                        sheetIndex, shapeID,
                        ptAreaType,
                        beChartStyle,
                        beColorStyle);

                    // plot area wall
                    WritePlotAreaWall(excelRead.ExcelChartReader,
                        beStyleSheetInfo,
                        chart, chart.plotArea,
                        sheetIndex, shapeID,
                        beChartStyle,
                        beColorStyle);

                    // set title
                    WriteChartTitleEx(excelRead.ExcelChartReader,
                        beStyleSheetInfo,
                        chart.title,
                        sheetIndex, shapeID,
                        beChartStyle.title,
                        beColorStyle);

                    // set legend information
                    WriteLegendEx(excelRead.ExcelChartReader, beStyleSheetInfo, chart.legend, sheetIndex, shapeID, beChartStyle.legend, beColorStyle);

                    // The result is set only after every writer has run, whereas the DrawingML
                    // branch sets it as soon as a plot area type is found.
                    bRetVal = true;
                }
            }
        }

        // In XSSF mode the chart file is registered with the deserializer's descriptors whatever
        // the result, including failed parses.
        if (isXSSF) oDeserializer.Descriptors.AddDescriptor(xFile.FileName);

        return bRetVal;
    }

    /// <summary>
    /// Prefers a DesignName attribute on a Spread extension element in the product's namespace over
    /// the chart's own DesignName. The first matching extension decides, and its attribute value is
    /// returned even when the attribute is absent.
    /// </summary>
    private static string GetDesignName(Ex.CT_Chart chart) {
        if (chart.extLst != null && chart.extLst.Length > 0) {
            foreach (Ex.CT_Extension ext in chart.extLst) {
                XmlElement xmlElement = ext.Any;
                if (xmlElement != null && xmlElement.Name == "Spread" && xmlElement.NamespaceURI == "http://schemas.grapecity.com/office/spreadsheet/2018/main") {
                    return xmlElement.GetAttribute(nameof(chart.DesignName));
                }
            }
        }
        return chart.DesignName;
    }

    /// <summary>
    /// The chart is visible unless the anchor is a two-cell or absolute anchor whose graphic frame
    /// marks its non-visual properties as hidden. Any other anchor type, or a missing frame, counts
    /// as visible.
    /// </summary>
    private static bool IsChartVisible(object anchor) {
        bool visible = true;
        CT_TwoCellAnchor twoCellAnchor = anchor as CT_TwoCellAnchor;
        CT_AbsoluteAnchor absoluteAnchor = anchor as CT_AbsoluteAnchor;
        CT_GraphicalObjectFrame graphicalObjectFrame = null;
        if (twoCellAnchor != null && twoCellAnchor.Item != null) {
            graphicalObjectFrame = twoCellAnchor.Item as CT_GraphicalObjectFrame;
        }
        else if (absoluteAnchor != null && absoluteAnchor.Item != null) {
            graphicalObjectFrame = absoluteAnchor.Item as CT_GraphicalObjectFrame;
        }
        if (graphicalObjectFrame != null && graphicalObjectFrame.nvGraphicFramePr != null && graphicalObjectFrame.nvGraphicFramePr.cNvPr != null) {
            visible = !graphicalObjectFrame.nvGraphicFramePr.cNvPr.hidden;
        }
        return visible;
    }

    /// <summary>
    /// For the SpreadWin product, the pattern is built even without spPr, with BuildShapePattern's
    /// fourth argument set to true. Other products need spPr. Border goes out before fill, and each
    /// only when the pattern has one.
    /// </summary>
    private static void SetChartBorderAndFill(JalneFenChartReader chartReader, short sheetIndex, int shapeID,
                                                CT_ShapeProperties shapeProperties,
                                                CT_OfficeStyleSheet beStyleSheetInfo, bool roundCorner, bool isCM = false) {
        bool IsWinForm = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if ((IsWinForm && chartReader != null) || (!IsWinForm && shapeProperties != null && chartReader != null)) {
            Pattern pattern;
            if (IsWinForm) {
                BuildShapePattern(shapeProperties, beStyleSheetInfo, out pattern, true, null, isCM);
            }
            else {
                BuildShapePattern(shapeProperties, beStyleSheetInfo, out pattern, false, null, isCM);
            }
            // Important, the characteristics of border and fill should be set in turn.
            if (pattern.Border != null) chartReader.ExcelSetChartBorder(sheetIndex, shapeID, pattern.Border, false, roundCorner);
            if (pattern.Fill != null) chartReader.ExcelSetChartArea(sheetIndex, shapeID, pattern.Fill);
        }
        else if (roundCorner) {
            // When no pattern is built but roundCorner is set, a null border is still sent, so the
            // reader receives the rounded-corner flag.
            chartReader.ExcelSetChartBorder(sheetIndex, shapeID, null, false, roundCorner);
        }
    }

    /// <summary>
    /// Style-part values form the base, and explicit spPr border and fill replace them one by one.
    /// Readers without JalneFenChartReaderSetting receive nothing.
    /// </summary>
    private static void ApplyChartAreaStyle(JalneFenChartReader chartReader, short sheetIndex, int shapeID, Ex.CT_ChartSpace chartSpace,
        CT_OfficeStyleSheet beStyleSheetInfo, CT_StyleEntry ceChartArea, CT_ColorStyle beColorStyle) {
        if (chartReader != null) {
            FillInfo beFillInfo = null;
            BorderLine beBorderInfo = null;
            Font fontInfo = null;
            Color color = Color.Empty;
            Dictionary<string, object> args = new Dictionary<string, object>();
            // The style-part entry, combined with the colour style, gives the base border and
            // fill.
            ReadStyleEntry(beStyleSheetInfo, ceChartArea, beColorStyle, out beFillInfo,
                out beBorderInfo, out fontInfo, out color);
            Pattern pattern = null;
            BuildShapePattern(chartSpace.spPr, beStyleSheetInfo, out pattern, true, null, true);
            if (pattern != null) {
                if (pattern.Border != null) {
                    beBorderInfo = pattern.Border;
                }
                if (pattern.Fill != null) {
                    beFillInfo = pattern.Fill;
                }
            }
            if (beBorderInfo != null) {
                args.Add("Border", beBorderInfo);
            }
            if (beFillInfo != null) {
                args.Add("Fill", beFillInfo);
            }

            // The border and fill map is nested under the ChartArea key. When neither source gives
            // a border or fill, the reader still receives the key with an empty map.
            var args2 = new Dictionary<string, object>();
            args2.Add("ChartArea", args);
            if(chartReader is JalneFenChartReaderSetting) {
                ((JalneFenChartReaderSetting)chartReader).SetChartInfo(sheetIndex, shapeID, args2, null);
            }

        }
    }

    /// <summary>
    /// Sends the blank display mode and a show-hidden flag that is the inverse of plotVisOnly. With
    /// neither element present, it sends gap (0) and true. Example: plotVisOnly true with
    /// dispBlanksAs zero sends 1 and false.
    /// </summary>
    private static void SetShowHiddenData(JalneFenChartReader chartReader, short sheetIndex, int shapeID,
        CT_Boolean plotVisOnlyItem,
        CT_DispBlanksAs dispBlanksItem) {
        if (chartReader != null) {
            if (plotVisOnlyItem != null || dispBlanksItem != null) {
                var flag = ConvertDisplayBlanksAs(dispBlanksItem);
                // An absent plotVisOnly counts as showing hidden data.
                var bRetSave = plotVisOnlyItem != null ? !plotVisOnlyItem.val : true;
                chartReader.ExcelSetShowHiddenData(sheetIndex, shapeID, flag, bRetSave);
            }
            else chartReader.ExcelSetShowHiddenData(sheetIndex, shapeID, 0, true);
        }
    }
    /// <summary>
    /// Maps gap to 0, zero to 1 and span to 2. A null item, or any other value, gives 0, the same
    /// as gap.
    /// </summary>
    private static short ConvertDisplayBlanksAs(CT_DispBlanksAs item) {
        short key = 0;
        if (item != null) {
            switch (item.val) {
                case ST_DispBlanksAs.span:
                    key = 2;
                    break;
                case ST_DispBlanksAs.gap:
                    key = 0;
                    break;
                case ST_DispBlanksAs.zero:
                    key = 1;
                    break;
                default:
                    break;
            }
        }
        return key;
    }

    /// <summary>
    /// Reads the DrawingML series, sets the plot area layout, writes the axes, then renumbers each
    /// series' axis IDs before sending it. Returns true only when at least one series was read.
    /// dicXValues and dicYValues go to both ReadChartSeries and ReadAxes and are then read by
    /// RemapSeriesAxes.
    /// </summary>
    private static bool ApplyPlotArea(JalneFenChartReader chartReader, CT_OfficeStyleSheet themes,
        Dml.CT_Chart chart, short sheetIndex, int shapeID,
        PlotAreaType ptAreaType,
        out SeriesType sSeriesType) {
        bool IsSeriesTypeChanged = false;
        Dml.CT_PlotArea plotArea = chart.plotArea;
        sSeriesType = SeriesType.None;
        // isCS is true when the file gives the plot area a manual layout.
        var isCS = plotArea != null && plotArea.layout != null && plotArea.layout.manualLayout != null;
        if (plotArea != null) {
            Dictionary<PlotAreaType, List<uint>> dicXValues = new Dictionary<PlotAreaType, List<uint>>();
            Dictionary<PlotAreaType, List<uint>> dicYValues = new Dictionary<PlotAreaType, List<uint>>();

            bool varyByCategories;
            bool constantDataPt;
            List<SeriesCache> seriesInfo;
            ReadChartSeries(chartReader, plotArea.Items, themes,
                sheetIndex, shapeID,
                dicXValues, dicYValues, ptAreaType, out varyByCategories, out constantDataPt, out sSeriesType, out seriesInfo);
            if (seriesInfo != null && seriesInfo.Count > 0) {
                IsSeriesTypeChanged = true;
                PointF location = PointF.Empty;
                SizeF size = SizeF.Empty;

                // Readers without JalneFenChartReader7, and charts with a manual layout, use the
                // file layout with defaults filling the gaps. Other readers get a fixed 0.6 x 0.85
                // area at (0.2, 0.05).
                if (!(chartReader is JalneFenChartReader7) || isCS) {
                    // GetManualLayout supplies the file values; ApplyDefaultLayout then replaces
                    // only a size or location that is still empty.
                    GetManualLayout(plotArea.layout, out location, out size);
                    ApplyDefaultLayout(chart, ref size, ref location);
                }
                else if (chartReader is JalneFenChartReader7) {   // for chart manual layout
                    location = new PointF(0.2f, 0.05f);
                    size = new SizeF(0.6f, 0.85f);
                }
                chartReader.ExcelSetPlotAreaLayout(sheetIndex, shapeID, location, size, varyByCategories, constantDataPt, ptAreaType);

                int xValue, yValue;
                // ReadAxes returns the axis IDs the remap compares against. A yValue of -1 sends
                // every series to axes 0 and 0.
                ReadAxes(chartReader, plotArea.Items1, themes, sheetIndex, shapeID, sSeriesType, dicXValues, dicYValues, out xValue, out yValue, seriesInfo);

                
                // Readers that report no cross-axis support get their axis locations adjusted once
                // all axes exist.
                if ((chartReader as JalneFenChart)?.SupportCrossAxis() == false)
                    (chartReader as JalneFenChart).AdjustAxisLocation(sheetIndex, shapeID);

                foreach (SeriesCache sc in seriesInfo) {
                    // Series on the matched Y axis are remapped without an axisIds list, so a
                    // secondary axis becomes index 1. Every other series is put on axes 0 and 0.
                    if (yValue != -1 && sc.YAxisID == yValue) {
                        RemapSeriesAxes(dicYValues, dicXValues, yValue, xValue, sc, null);
                    }
                    else {
                        sc.XAxisID = 0;
                        sc.YAxisID = 0;
                    }
                    chartReader.ExcelSetSeires(sheetIndex, shapeID, false, sc);
                }
                // Called once, after every series has been sent.
                chartReader.ChangedSeriesTypeInSpreadChart(sheetIndex, shapeID);
                isCS = plotArea.layout != null && plotArea.layout.manualLayout != null;
                if (chartReader is JalneFenChartReader7) {
                    ((JalneFenChartReader7)chartReader).ExcelSetChartPlotAreaManualLayout(sheetIndex, shapeID, isCS);
                }
            }
        }
        return IsSeriesTypeChanged;
    }

    /// <summary>
    /// Extended-model counterpart of ApplyPlotArea, with the same order of series, layout, axes and
    /// per-series send. It also applies chart and colour styles, reads no manual layout from the
    /// file, and renumbers axis IDs by their position in the axisIds list that ReadAxesWithStyle
    /// fills.
    /// </summary>
    private static bool ApplyPlotAreaEx(JalneFenChartReader chartReader, CT_OfficeStyleSheet beStyleSheetInfo,
                                     Ex.CT_ChartSpace chartSpace, short sheetIndex, int shapeID,
                                     PlotAreaType ptAreaType,
                                     CT_ChartStyle beChartStyle, CT_ColorStyle beColorStyle) {
        bool IsSeriesTypeChanged = false;
        Ex.CT_PlotArea plotArea = chartSpace.chart.plotArea;
        SeriesType sSeriesType = SeriesType.None;
        if (plotArea != null) {
            Dictionary<PlotAreaType, List<uint>> dicXValues = new Dictionary<PlotAreaType, List<uint>>();
            Dictionary<PlotAreaType, List<uint>> dicYValues = new Dictionary<PlotAreaType, List<uint>>();

            bool varyByCategories;
            bool constantDataPt;
            List<SeriesCache> seriesInfo;
            ReadChartSpaceSeries(chartReader, chartSpace, beStyleSheetInfo, sheetIndex, shapeID,
                dicXValues, dicYValues, ptAreaType, out varyByCategories, out constantDataPt, out sSeriesType,
                out seriesInfo, beChartStyle, beColorStyle);
            if (seriesInfo != null && seriesInfo.Count > 0) {
                IsSeriesTypeChanged = true;
                PointF location = PointF.Empty;
                SizeF size = SizeF.Empty;
                if (!(chartReader is JalneFenChartReader7)) {

                    // Readers without JalneFenChartReader7 start from a 0.8 x 0.82 area at (0.1,
                    // 0.05), which ApplyDefaultLayoutEx then adjusts for series types, legend and
                    // title.
                    size = new SizeF(0.8f, 0.82f);

                    location = new PointF(0.1f, 0.05f);

                    ApplyDefaultLayoutEx(chartSpace.chart, seriesInfo, ref size, ref location);
                }
                else if (chartReader is JalneFenChartReader7) {   // for chart manual layout
                    // JalneFenChartReader7 readers get the same fixed area as in the DrawingML
                    // path.
                    location = new PointF(0.2f, 0.05f);
                    size = new SizeF(0.6f, 0.85f);
                }
                chartReader.ExcelSetPlotAreaLayout(sheetIndex, shapeID, location, size, varyByCategories, constantDataPt, ptAreaType);

                int xValue, yValue;
                List<int> axisIds = new List<int>();
                ReadAxesWithStyle(chartReader, plotArea.axis, beStyleSheetInfo,
                    sheetIndex, shapeID,
                    sSeriesType,
                    dicXValues, dicYValues,
                    out xValue, out yValue,
                    seriesInfo,
                    beChartStyle, beColorStyle, axisIds);

                if ((chartReader as JalneFenChart)?.SupportCrossAxis() == false)
                    (chartReader as JalneFenChart).AdjustAxisLocation(sheetIndex, shapeID);

                foreach (SeriesCache sc in seriesInfo) {
                    // Series whose Y axis was collected in axisIds are remapped; any other series
                    // is put on axes 0 and 0.
                    if (axisIds.Contains(sc.YAxisID)) {
                        RemapSeriesAxes(dicYValues, dicXValues, sc.YAxisID, xValue, sc, axisIds);
                    }
                    else {
                        sc.XAxisID = 0;
                        sc.YAxisID = 0;
                    }
                    // JalneFenChartReader9 readers also receive the total series count.
                    if (chartReader is JalneFenChartReader9)
                        ((JalneFenChartReader9)chartReader).ExcelSetSeries(sheetIndex, shapeID, false, sc, seriesInfo.Count);
                    else
                        chartReader.ExcelSetSeires(sheetIndex, shapeID, false, sc);
                }
                chartReader.ChangedSeriesTypeInSpreadChart(sheetIndex, shapeID);
                // The extended path never reports a manual layout.
                bool isCS = false;
                if (chartReader is JalneFenChartReader7) {
                    ((JalneFenChartReader7)chartReader).ExcelSetChartPlotAreaManualLayout(sheetIndex, shapeID, isCS);
                }
            }
        }
        return IsSeriesTypeChanged;
    }

    /// <summary>
    /// Turns file axis IDs into reader indices, using the series' plot area type as the dictionary
    /// key. If the first dictionary's list for that type has more than one ID and contains the Y
    /// ID, the Y ID becomes that ID's position in axisIds, or 1 when axisIds is null or lacks it;
    /// otherwise it becomes 0. Example: list {10, 20}, axisIds [10, 20] and Y ID 20 give 1, while Y
    /// ID 30 gives 0. A null series or an empty first dictionary changes nothing, and a type with
    /// no entry keeps its Y ID.
    /// </summary>
    private static void RemapSeriesAxes(Dictionary<PlotAreaType, List<uint>> baseAxisWithPtAreaTypeValues,
        Dictionary<PlotAreaType, List<uint>> orthAxisWithPtAreaTypeValues,
        int YAxisID, int XAxisID, SeriesCache sc, List<int> axisIds) {
        if (sc != null && baseAxisWithPtAreaTypeValues != null && baseAxisWithPtAreaTypeValues.Count > 0) {
            PlotAreaType ptAreaType = GetPlotAreaType(sc.SeriesType);
            List<uint> baseAxisIDs, orthAxisIDs;
            if (baseAxisWithPtAreaTypeValues.TryGetValue(ptAreaType, out orthAxisIDs)) {
                if (orthAxisIDs != null && orthAxisIDs.Count > 1 && orthAxisIDs.Contains((uint)sc.YAxisID)) {
                    if (axisIds != null && axisIds.Contains(sc.YAxisID)) {
                        sc.YAxisID = axisIds.IndexOf(sc.YAxisID);
                    }
                    else {
                        sc.YAxisID = 1;
                    }
                }
                else {
                    sc.YAxisID = 0;
                }
            }
            // X becomes 1 only when it equals XAxisID (not -1) and the second dictionary's list
            // for the type has more than one ID, including it. A matching X with no entry for the
            // type keeps its ID; every other X becomes 0.
            if (XAxisID != -1 && sc.XAxisID == XAxisID) {
                if (orthAxisWithPtAreaTypeValues.TryGetValue(ptAreaType, out baseAxisIDs)) {
                    if (baseAxisIDs != null && baseAxisIDs.Count > 1 && baseAxisIDs.Contains((uint)sc.XAxisID)) {
                        sc.XAxisID = 1;
                    }
                    else {
                        sc.XAxisID = 0;
                    }
                }
            }
            else {
                sc.XAxisID = 0;
            }
        }
    }

    /// <summary>
    /// Bar, column, area, line, stock and the listed statistical types map to YPlotArea, scatter
    /// and bubble to XYPlotArea, surface to XYZPlotArea, and radar to RadarPlotArea. Any other
    /// type, TreeMap and Sunburst among them, falls through to PiePlotArea.
    /// </summary>
    private static PlotAreaType GetPlotAreaType(SeriesType type) {
        if (type == SeriesType.Column || type == SeriesType.ClusteredBar || type == SeriesType.StackedBar ||
            type == SeriesType.StackedBar100 || type == SeriesType.Histogram || type == SeriesType.Pareto ||
            type == SeriesType.Waterfall || type == SeriesType.Funnel || type == SeriesType.ClusteredBoxWhisker ||
            type == SeriesType.BoxAndWhisker)
                return PlotAreaType.YPlotArea;
        if (type == SeriesType.Area || type == SeriesType.StackedArea || type == SeriesType.StackedArea100)
            return PlotAreaType.YPlotArea;
        if (type == SeriesType.Line || type == SeriesType.StackedLine || type == SeriesType.StackedLine100)
            return PlotAreaType.YPlotArea;
        if (type == SeriesType.HLCStock || type == SeriesType.OHLCStock || type == SeriesType.VOHLCStock)
            return PlotAreaType.YPlotArea;
        if (type == SeriesType.Scatter || type == SeriesType.ScatterLine || type == SeriesType.ScatterSmoothLine || type == SeriesType.Bubble)
            return PlotAreaType.XYPlotArea;
        if (type == SeriesType.Surface || type == SeriesType.SurfaceWireFrame)
            return PlotAreaType.XYZPlotArea;
        if (type == SeriesType.Radar || type == SeriesType.RadarMaker || type == SeriesType.FillRadar)
            return PlotAreaType.RadarPlotArea;

        return PlotAreaType.PiePlotArea;
    }

    /// <summary>
    /// Fills in only an empty size or location. A legend or title that is absent or set to overlay
    /// takes no space.
    /// </summary>
    private static void ApplyDefaultLayout(Dml.CT_Chart chart, ref SizeF size, ref PointF location) {
        bool useLegend = true;
        bool useTitle = true;
        if (chart.legend == null || (chart.legend.overlay != null && chart.legend.overlay.val == true)) {
            useLegend = false;
        }

        if (chart.title == null || (chart.title.overlay != null && chart.title.overlay.val == true)) {
            useTitle = false;
        }

        if (size.IsEmpty) {
            float width = 0.85f;
            float height = 0.85f;
            if (useLegend) {
                // Example: with a right legend and a title, the size is 0.75 x 0.75. With a top
                // legend and a title, it is 0.85 x 0.65. A legend with no position shrinks the
                // width, as left and right do.
                if (chart.legend.legendPos != null && (chart.legend.legendPos.val == ST_LegendPos.t || chart.legend.legendPos.val == ST_LegendPos.b)) {
                    height -= 0.1f;
                }
                else if (chart.legend.legendPos != null && (chart.legend.legendPos.val == ST_LegendPos.l || chart.legend.legendPos.val == ST_LegendPos.r)) {
                    width -= 0.1f;
                }
                else if (chart.legend.legendPos != null && chart.legend.legendPos.val == ST_LegendPos.tr) {
                    height -= 0.1f;
                    width -= 0.1f;
                }
                else {
                    width -= 0.1f;
                }
            }
            if (useTitle) {
                height -= 0.1f;
            }
            size = new SizeF(width, height);
        }
        if (location.IsEmpty) {
            float x = 0.1f;
            float y = 0.05f;
            if (useLegend) {
                // Only top and top-right legends push the area down, and only a left legend pushes
                // it right. Example: a top legend with a title gives (0.1, 0.25), and a right
                // legend with a title gives (0.1, 0.15).
                if (chart.legend.legendPos != null && (chart.legend.legendPos.val == ST_LegendPos.t || chart.legend.legendPos.val == ST_LegendPos.tr)) {
                    y += 0.1f;
                }
                else if (chart.legend.legendPos != null && chart.legend.legendPos.val == ST_LegendPos.l) {
                    x += 0.15f;
                }
            }
            if (useTitle) {
                y += 0.1f;
            }
            location = new PointF(x, y);
        }
    }

    /// <summary>
    /// Always overwrites size and location, starting from the values passed in. Legend and title
    /// are ignored when absent or set to overlay.
    /// </summary>
    private static void ApplyDefaultLayoutEx(Ex.CT_Chart chart, List<SeriesCache> infos, ref SizeF size, ref PointF location) {
        bool useLegend = true;
        bool useTitle = true;
        if (chart.legend == null || chart.legend.overlay == true) {
            useLegend = false;
        }
        if (chart.title == null || chart.title.overlay == true) {
            useTitle = false;
        }
        var w = size.Width;
        var h = size.Height;
        var x = location.X;
        var y = location.Y;

        // The first Pareto, TreeMap or Sunburst series in the list settles the base size and ends
        // the scan. A Funnel series seen before it only sets the height to 0.9, and the scan goes
        // on.
        foreach (var info in infos) {
            if (info.SeriesType == SeriesType.Pareto) {
                w = 0.75f;
                break;
            }
            else if (info.SeriesType == SeriesType.TreeMap || info.SeriesType == SeriesType.Sunburst) {
                h = 0.9f;
                w = 0.9f;
                x = 0.05f;
                break;
            }
            else if (info.SeriesType == SeriesType.Funnel) {
                h = 0.9f;
            }
        }

        // Example from a 0.8 x 0.82 base at (0.1, 0.05) with a left legend and a title: width 0.6,
        // height 0.72, location (0.3, 0.15). A right legend also moves x to 0.15.
        if (useLegend) {
            if (chart.legend.pos == ST_SidePos.t || chart.legend.pos == ST_SidePos.b) {
                h -= 0.1f;
            }
            else if (chart.legend.pos == ST_SidePos.l || chart.legend.pos == ST_SidePos.r) {
                w -= 0.2f;
                x += 0.05f;
            }
            else w -= 0.1f;

            if (chart.legend.pos == ST_SidePos.t) {
                y += 0.1f;
            }
            else if (chart.legend.pos == ST_SidePos.l) {
                x += 0.15f;
            }
        }

        // A title always costs 0.1 of height and moves the area down by the same amount.
        if (useTitle) {
            h -= 0.1f;
            y += 0.1f;
        }

        size = new SizeF(w, h);
        location = new PointF(x, y);
    }
}
