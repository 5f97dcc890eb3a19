/*
 * Converts Spread sheet content to and from Excel export and import structures. Camera shapes
 * become ExcelPictShape records anchored to cells, and sparkline groups and sparklines read from
 * Excel are appended to the sheet's SparklineContainer. Those containers are later written out as
 * CT_SparklineGroups. Each public entry point resolves its sheet the same way: through
 * spreadControl.Sheets and MapSheetIndex when a control exists, otherwise activeSheet.
 * ExcelAddSparkline addresses groups by their position in the container, so it relies on
 * ExcelAddSparklineGroup having appended them first. Wherever formulas are produced, the sheet's
 * ReferenceStyle is switched to A1 for the duration and restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Drawing;
using System.Collections;

using System.Diagnostics.CodeAnalysis;
using FarPoint.Win;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using Chart = FarPoint.Win.Spread.Chart;
using Model = FarPoint.Win.Spread.Model;
using EntityClassLibrary = FarPoint.Excel.EntityClassLibrary;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3,
    JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2,
    JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading,
    JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8,
    EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    #region Methods

    /// <summary>
    /// Only SpreadCameraShape items in the drawing container produce entries. If any camera shape
    /// cannot be fitted to cells or lands past the Excel 2007 row or column limits, the method
    /// returns null, and shapes already collected are discarded. A sheet with no camera shapes
    /// yields an empty array.
    /// </summary>
    public ExcelPictShape[] ExcelGetPictShape(short sheetIndex)
    {
        SheetView sheet = null;
        if (spreadControl != null)
        {
            sheet = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
        }
        else
        {
            sheet = activeSheet;
        }

        List<ExcelPictShape> shapes = new List<ExcelPictShape>();

        SpreadCameraShape cameraShape = null;
        ExcelPictShape excelShape = null;
        int shapeId = 0;
        // shapeId advances only for shapes that are actually added. Ids therefore stay consecutive
        // from 0 across the exported camera shapes.
        for (int i = 0; i < sheet.DrawingContainer.Count; i++)
        {
            object item = sheet.DrawingContainer.ContainedObjects[i];
            if (item is SpreadCameraShape)
            {
                cameraShape = item as SpreadCameraShape;
                // The effective rotation is the shape's own angle plus the extra angle reported by
                // GetHexagonRotation.
                int cameraShapeAngle = GetHexagonRotation(cameraShape);
                float rotation = cameraShape.RotationAngle + cameraShapeAngle;
                RectangleF originalBounds = cameraShape.OriginalBounds;
                // Wraps the angle into the range 0 to 360 inclusive. For example, -30 becomes 330
                // and 400 becomes 40, while exactly 0 or 360 is left unchanged.
                while (rotation < 0 || rotation > 360)
                {
                    if (rotation < 0)
                    {
                        rotation += 360;
                    }
                    if (rotation > 360)
                    {
                        rotation -= 360;
                    }
                }
                // For sideways angles the bounds are rotated by 90 degrees, so the anchor is
                // computed from the turned footprint instead of the unrotated rectangle.
                if (RotationMath.IsSidewaysAngle(rotation))
                {
                    RotationMath.RotateBounds(90, ref originalBounds);
                }
                // A hexagon angle of 90 or 270 rotates the bounds again by that angle, on top of
                // any sideways adjustment made above.
                if (cameraShapeAngle == 90 || cameraShapeAngle == 270)
                {
                    RotationMath.RotateBounds(cameraShapeAngle, ref originalBounds);
                }

                // Negative origins are clamped to 0 so the start cell search never begins before
                // the first row or column.
                if (originalBounds.X < 0) originalBounds.X = 0;
                if (originalBounds.Y < 0) originalBounds.Y = 0;

                List<Blip> blips = new List<Blip>();

                // The metafile is rendered with the tiling flag set only when the sheet has a
                // background image laid out as Tile. Only the first blip collected is used.
                CreateBlipFillFromImage(cameraShape.CreateMetafile(sheet.GetBackgroundImage(true) != null && sheet.BackgroundImageLayout == SheetView.ImageLayout.Tile), blips, true);

                // exportHeader (the styles flag) shifts columns by the row header's column count.
                // exportColumnHeader (the compatibility flag) shifts rows by the column header's
                // row count. The same pair of offsets is applied to the formula, the start cell
                // and the end cell.
                bool exportHeader = IsSaveStylesFlagSet();
                bool exportColumnHeader = IsSaveCompatibilityFlagSet();
                bool useBlip = null != blips && blips.Count > 0;
                if (useBlip)
                {
                    // The blip Id is one-based, so the first exported shape, with shapeId 0, gets
                    // blip "1".
                    blips[0].Id = (shapeId + 1).ToString();
                }

                // GetFormulaAt is evaluated in A1 style. The finally block puts the caller's style
                // back even if building the shape throws.
                ReferenceStyle refStyle = sheet.ReferenceStyle;
                sheet.ReferenceStyle = ReferenceStyle.A1;
                try
                {
                    excelShape = new ExcelPictShape(cameraShape.GetFormulaAt(exportColumnHeader ? sheet.ColumnHeader.RowCount : 0, exportHeader ? sheet.RowHeader.ColumnCount : 0), useBlip ? blips[0] : null);
                }
                finally
                {
                    sheet.ReferenceStyle = refStyle;
                }

                int row = 0;
                int column = 0;
                double topOffset, leftOffset;
                // Bit value 8 of saveFlags selects auto-sizing, which is passed on to both
                // FitRangeToBounds calls.
                bool autoSize = ((int)saveFlags & 8) == 8;
                CellAnchor cell = null;
                bool usePosition = true;
                // When GetExportAnchor supplies a CellAnchor, the start cell comes straight from
                // it. In that case Order is used as the top offset and Index as the left offset,
                // and the bounds-based fitting is skipped.
                sheet.DrawingContainer.GetExportAnchor(cameraShape, DefaultZoomLimit, ArrowLineCap, out cell, out usePosition);
                if (cell != null)
                {
                    row = cell.StartRow;
                    column = cell.StartColumn;
                    topOffset = cell.Order;
                    leftOffset = cell.Index;
                }
                else if (!FitRangeToBounds(sheet, originalBounds.Left, originalBounds.Top, ref row, ref column, out topOffset, out leftOffset, autoSize, saveFlags, cameraShape, true))
                {
                    // Returning here aborts the whole method, not just this shape.
                    return null;
                }

                // The stored start cell includes the header offsets. The row and column variables
                // stay sheet-relative because they are reused below.
                excelShape.TopRow = row + (exportColumnHeader ? sheet.ColumnHeader.RowCount : 0);
                excelShape.LeftColumn = column + (exportHeader ? sheet.RowHeader.ColumnCount : 0);
                excelShape.TopOffSet = topOffset;
                excelShape.LeftOffSet = leftOffset;

                // The end position comes from the anchor only when IsSizingIgnoredCamera holds for this shape.
                // Otherwise it is fitted from the start cell plus the widened size.
                if (cell != null && sheet.DrawingContainer.IsSizingIgnoredCamera(cameraShape))
                {
                    row = cell.EndRow;
                    column = cell.EndColumn;
                    topOffset = cell.RowSpanExtra;
                    leftOffset = cell.ColumnSpanExtra;
                }
                else
                {
                    // The extent is widened by the offset inside the start cell, capped at that
                    // cell's size. For example, a left offset of 30 in a column 20 wide adds 20 to
                    // the width, and the same rule applies to the height with the row size.
                    float width = originalBounds.Width;
                    float height = originalBounds.Height;

                    width += Math.Min((float)sheet.GetColumnWidth(column), (float)leftOffset);
                    bool rowPageBreak = sheet.IsRowFilteredOut(row);
                    bool hiddenRow = sheet.GetRowVisibleForFilter(row, false);
                    int rowHeight;
                    // The start row's height is resolved in one of three ways. When bit value 4096
                    // of saveFlags is set, GetRowSizeForExport is used. Otherwise a row inside
                    // RowCount uses GetRowHeightInternal, passing false only when the row is
                    // filtered out, visible for filter and not auto-sized. Rows past RowCount fall
                    // back to ArrowLineCap.
                    if (((int)saveFlags & 4096) == 4096)
                    {
                        rowHeight = GetRowSizeForExport(row, sheet, autoSize, rowPageBreak, hiddenRow);
                    }
                    else if (row < sheet.RowCount)
                    {
                        rowHeight = rowPageBreak && hiddenRow && !autoSize ? sheet.GetRowHeightInternal(row, false) : sheet.GetRowHeightInternal(row, true);
                    }
                    else
                    {
                        rowHeight = ArrowLineCap;
                    }
                    height += Math.Min((float)rowHeight, (float)topOffset);

                    // This second fit starts from the start cell in row and column and turns the
                    // widened size into an end cell and end offsets, overwriting all four
                    // variables.
                    if (!FitRangeToBounds(sheet, width, height, ref row, ref column, out topOffset, out leftOffset, autoSize, saveFlags, cameraShape, false))
                    {
                        return null;
                    }
                }

                // The end cell gets the same header offsets as the start cell.
                excelShape.BottomRow = row + (exportColumnHeader ? sheet.ColumnHeader.RowCount : 0);
                excelShape.RightColumn = column + (exportHeader ? sheet.RowHeader.ColumnCount : 0);
                excelShape.BotomOffSet = topOffset;
                excelShape.RightOffSet = leftOffset;

                // Any corner beyond Excel2007MaxRows or Excel2007ColumnCount makes the whole
                // method return null.
                if (excelShape.TopRow > Excel2007MaxRows || excelShape.LeftColumn > Excel2007ColumnCount || excelShape.BottomRow > Excel2007MaxRows || excelShape.RightColumn > Excel2007ColumnCount)
                {
                    return null;
                }

                excelShape.Id = shapeId;
                shapeId++;

                excelShape.Image = cameraShape.Picture;
                excelShape.Text = cameraShape.Text;
                excelShape.Font = cameraShape.Font;
                excelShape.Name = cameraShape.Name;
                excelShape.FlippedVertical = cameraShape.FlipVertical;
                excelShape.FlippedHorizontal = cameraShape.FlipHorizontal;
                excelShape.AutoPict = cameraShape.needSetSize;

                excelShape.FillBackColor = cameraShape.BackColor;
                excelShape.FillColor = cameraShape.ForeColor;

                // The pixel bounds are taken after the rotation swaps and the clamping to zero, so
                // they match the anchored rectangle rather than the shape's raw bounds.
                excelShape.TopInPixel = originalBounds.Top;
                excelShape.LeftInPixel = originalBounds.Left;
                excelShape.BottomInPixel = originalBounds.Bottom;
                excelShape.RightInPixel = originalBounds.Right;

                excelShape.SpreadLineDashing = cameraShape.ShapeOutlineStyle;
                excelShape.SpreadLineWeight = cameraShape.ShapeOutlineThickness;
                excelShape.LineColor = cameraShape.ShapeOutlineColor;
                excelShape.PrintObject = cameraShape.CanPrint;
                excelShape.MoveWithCells = cameraShape.DynamicMove;
                excelShape.SizeWithCells = cameraShape.DynamicSize;

                // Angles that are not multiples of 90 are scaled by 65596; for example, 45 becomes
                // 2951820. Multiples of 90 are stored as plain degrees, so 90 stays 90.
                if (rotation % 90 != 0)
                {
                    excelShape.RotateAngle = (int)(rotation * 65596.0f);
                }
                else
                {
                    excelShape.RotateAngle = (int)(rotation);
                }
                // The shadow direction is split into signed X and Y offsets. Left-hand directions
                // make X negative and top directions make Y negative; directions on neither side
                // leave that component at 0.
                if (cameraShape.ShadowDirection != ShadowDirection.None)
                {
                    excelShape.ShadowOn = true;
                    excelShape.ShadowType = MsoShadowType.MSO_SHADOW_OFFSET;
                    excelShape.ShadowColor = cameraShape.ShadowColor;
                    // The shadow alpha is turned into a fraction before the fixed-point
                    // conversion. For example, an alpha of 255 gives 1.0 and 128 gives about
                    // 0.502.
                    excelShape.ShadowOpacity = RotationMath.ToFixedPoint(cameraShape.AlphaBlendShadowColor / 255.0f);

                    float x = 0f;
                    if (ShadowDirection.Left == cameraShape.ShadowDirection || ShadowDirection.BottomLeft == cameraShape.ShadowDirection || ShadowDirection.TopLeft == cameraShape.ShadowDirection)
                    {
                        x = -cameraShape.ShadowOffsetX;
                    }
                    else if (ShadowDirection.Right == cameraShape.ShadowDirection || ShadowDirection.BottomRight == cameraShape.ShadowDirection || ShadowDirection.TopRight == cameraShape.ShadowDirection)
                    {
                        x = cameraShape.ShadowOffsetX;
                    }
                    // Both offsets are converted to EMUs at 914400 per inch. X is divided by
                    // ColumnWidthScale and Y by PixelsPerInch, so the two axes can scale
                    // differently. With a divisor of 96, an offset of 5 becomes 47625.
                    excelShape.ShadowOffSetX = (int)(x * 914400.0f / ColumnWidthScale);

                    float y = 0f;
                    if (ShadowDirection.Top == cameraShape.ShadowDirection || ShadowDirection.TopLeft == cameraShape.ShadowDirection || ShadowDirection.TopRight == cameraShape.ShadowDirection)
                    {
                        y = -cameraShape.ShadowOffsetY;
                    }
                    else if (ShadowDirection.Bottom == cameraShape.ShadowDirection || ShadowDirection.BottomLeft == cameraShape.ShadowDirection || ShadowDirection.BottomRight == cameraShape.ShadowDirection)
                    {
                        y = cameraShape.ShadowOffsetY;
                    }
                    excelShape.ShadowOffSetY = (int)(y * 914400.0f / PixelsPerInch);
                }
                else
                {
                    excelShape.ShadowOn = false;
                }

                shapes.Add(excelShape);
            }
        }
        return shapes.ToArray();
    }

    #region ISupportedProduct Members

    /// <summary>
    /// Identifies the product as SpreadWin to the shared Excel code.
    /// </summary>
    SupportedProduct ISupportedProduct.Product => SupportedProduct.SpreadWin;

    #endregion ISupportedProduct Members

    #region Sparkline.

    /// <summary>
    /// Maps the Excel sparkline type codes 0, 1 and 2 to Column, Line and Winloss. Any other code
    /// throws, and ExcelAddSparklineGroup does not catch that exception, so no group is added.
    /// </summary>
    private SparklineType ToSparklineType(short type)
    {
        switch (type)
        {
            case 0:
                return SparklineType.Column;
            case 1:
                return SparklineType.Line;
            case 2:
                return SparklineType.Winloss;
            default:
                throw new Exception("SparklineType");
        }
    }

    /// <summary>
    /// Maps the blank-display codes 0, 1 and 2 to Gaps, Connect and Zero. Unknown codes throw,
    /// unlike ToEmptyValueStyleFromXml, which falls back to Gaps.
    /// </summary>
    private Chart.EmptyValueStyle ToEmptyValueStyle(short displayBlank)
    {
        switch (displayBlank)
        {
            case 0:
                return Chart.EmptyValueStyle.Gaps;
            case 1:
                return Chart.EmptyValueStyle.Connect;
            case 2:
                return Chart.EmptyValueStyle.Zero;
            default:
                throw new Exception("EmptyValueStyle");
        }
    }

    /// <summary>
    /// Maps axis min/max codes 0, 1 and 2 to Custom, Group and Individual. Unknown codes throw, and
    /// the method is used for both the min and max settings.
    /// </summary>
    private static SparklineAxisMinMax ToSparklineAxisMinMax(short minorMaxAxisType)
    {
        switch (minorMaxAxisType)
        {
            case 0:
                return SparklineAxisMinMax.Custom;
            case 1:
                return SparklineAxisMinMax.Group;
            case 2:
                return SparklineAxisMinMax.Individual;
            default:
                throw new Exception("SparklineAxisMinMax");
        }
    }

    /// <summary>
    /// Builds an ExcelSparklineSetting from the Excel group record and appends a new group to the
    /// sheet's container. The method returns true whenever it completes. An out-of-range enum code
    /// throws before the group is added.
    /// </summary>
    public bool ExcelAddSparklineGroup(short sheetIndex,
        Color lineColor,
        Color negativeColor,
        Color axisColor,
        Color markerColor,
        Color firstMarkerColor,
        Color lastMarkerColor,
        Color highMarkerColor,
        Color lowMarkerColor,
        string referenceSequence,
        double maxAxisValue,
        double minAxisValue,
        double lineWeight,
        short type,
        bool dateAxis,
        short displayBlankAs,
        bool markers,
        bool high,
        bool low,
        bool first,
        bool last,
        bool negtive,
        bool displayXAxis,
        bool displayHidden,
        short minorAxisType,
        short maxAxisType,
        bool righToLeft)
    {
        SheetView sheet;
        if (spreadControl != null)
        {
            sheet = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
        }
        else
        {
            sheet = activeSheet;
        }

        ExcelSparklineSetting setting = new ExcelSparklineSetting();
        setting.DateAxis = dateAxis;
        setting.DisplayEmptyCellsAs = ToEmptyValueStyle(displayBlankAs);
        setting.DisplayHidden = displayHidden;
        setting.DisplayXAxis = displayXAxis;
        setting.MarkersColor = markerColor;
        setting.FirstMarkerColor = firstMarkerColor;
        setting.LastMarkerColor = lastMarkerColor;
        setting.HighMarkerColor = highMarkerColor;
        setting.LowMarkerColor = lowMarkerColor;
        setting.NegativeColor = negativeColor;
        setting.SeriesColor = lineColor;
        setting.AxisColor = axisColor;

        bool external = false;
        ExcelSparklineGroup group;
        // The group's data reference becomes the setting's Formula only if it parses to at least
        // one segment. Parse errors are swallowed, so the group is still added without a formula.
        if (!string.IsNullOrEmpty(referenceSequence))
        {
            try
            {
                List<Chart.ISegmentData> data = FormulaSegmentParser.Parse(referenceSequence, spreadControl, sheet, out external);
                if (data != null && data.Count > 0)
                {
                    setting.Formula = referenceSequence;
                }
            }
            catch { }
        }
        setting.MinAxisType = ToSparklineAxisMinMax(minorAxisType);
        setting.MaxAxisType = ToSparklineAxisMinMax(maxAxisType);
        setting.ManualMax = maxAxisValue;
        setting.ManualMin = minAxisValue;

        // The line weight is clamped. A value in (0, 3] is kept and anything above 3 becomes 3, so
        // 5 becomes 3. Exactly 0 becomes 0.75, and a negative weight leaves the setting's own
        // default untouched.
        if (lineWeight <= 3 && lineWeight > 0)
        {
            setting.LineWeight = lineWeight;
        }
        else if (lineWeight > 3)
        {
            setting.LineWeight = 3;
        }
        else if (lineWeight == 0)
        {
            setting.LineWeight = 0.75;
        }

        setting.RightToLeft = righToLeft;

        setting.ShowFirst = first;
        setting.ShowLast = last;
        setting.ShowHigh = high;
        setting.ShowLow = low;
        setting.ShowMarkers = markers;
        setting.ShowNegative = negtive;

        group = new ExcelSparklineGroup(setting, ToSparklineType(type));

        // Groups are appended in call order, and their position here is the groupIndex that
        // ExcelAddSparkline later uses.
        sheet.SparklineContainer.Add(group);
        return true;
    }

    /// <summary>
    /// Parses the sparkline's location and, only if it resolves to an ExternalCellExpression, adds
    /// a sparkline at that cell to the indexed group. Locations that parse to anything else add
    /// nothing, yet the method still returns true.
    /// </summary>
    public bool ExcelAddSparkline(short sheetIndex, int groupIndex, string referenceSequence, string formula)
    {
        SheetView sheet;
        if (spreadControl != null)
        {
            sheet = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
        }
        else
        {
            sheet = activeSheet;
        }

        // groupIndex must refer to a group already added by ExcelAddSparklineGroup.
        ISparklineGroup group = sheet.SparklineContainer[groupIndex];

        bool R1C1 = sheet.ReferenceStyle == ReferenceStyle.R1C1;
        Model.Parser ps = new Model.Parser();
        // Prefixing the quoted sheet name makes the parser return a sheet-qualified expression,
        // which is the only form accepted below. For example, sheet Data and formula B3 give
        // 'Data'!B3, parsed at origin 0,0.
        string localizedFormula = "'" + sheet.SheetName + "'!";
        localizedFormula += formula;
        Expression expression = ps.Parse(
            localizedFormula,
            0, 0, R1C1, null,
            null, new ArrayList() { sheet.DataModel });
        ExternalCellExpression ex = expression as ExternalCellExpression;
        if (ex != null)
        {
            bool external;

            // When the data reference contains this sheet's name and has a '!' past position 1,
            // everything up to and including the '!' is dropped. For example, 'Data'!A1:A5 becomes
            // A1:A5. The name test is a plain substring match.
            if (referenceSequence != null && referenceSequence.Contains(sheet.SheetName))
            {
                int indexx = referenceSequence.IndexOf('!');
                if (indexx > 1)
                {
                    referenceSequence = referenceSequence.Substring(indexx + 1);
                }
            }

            external = false;

            // A data reference that fails to parse, or yields no segments, is replaced by null.
            // The sparkline is still added, just without data.
            if (!string.IsNullOrEmpty(referenceSequence))
            {
                try
                {
                    List<Chart.ISegmentData> data = FormulaSegmentParser.Parse(referenceSequence, spreadControl, sheet, out external);
                    if (data == null || data.Count == 0)
                    {
                        referenceSequence = null;
                    }
                }
                catch
                {
                    referenceSequence = null;
                }
            }
            group.Add(new ExcelSparkline(ex.Row, ex.Column, referenceSequence));
        }
        return true;
    }

    /// <summary>
    /// Writes every group whose Setting is an ExcelSparklineSetting into a CT_SparklineGroups. The
    /// method returns false with a null result when the container is missing or empty. The output
    /// array is sized to the container count, so groups skipped for a different setting type leave
    /// null slots at the end.
    /// </summary>
    public bool ExcelGetSparklineGroups(short sheetIndex, out FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_SparklineGroups sparklineGroups)
    {
        SheetView sheet;
        if (spreadControl != null)
        {
            sheet = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
        }
        else
        {
            sheet = activeSheet;
        }

        if (sheet.SparklineContainer == null || sheet.SparklineContainer.Count == 0)
        {
            sparklineGroups = null;
            return false;
        }
        // These are the same header offsets as in ExcelGetPictShape, despite the swapped-looking
        // names. The row header's column count shifts columns, and the column header's row count
        // shifts rows.
        int colHeaderColumnCount = IsSaveStylesFlagSet() ? sheet.RowHeaderColumnCount : 0;
        int colHeaderRowCount = IsSaveCompatibilityFlagSet() ? sheet.ColumnHeaderRowCount : 0;
        sparklineGroups = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_SparklineGroups();
        sparklineGroups.sparklineGroup = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_SparklineGroup[sheet.SparklineContainer.Count];

        EntityClassLibrary.SpreadsheetML.CT_SparklineGroup ele = null;
        ExcelSparklineSetting setting = null;
        // This parser is shared across all groups and is used only to unparse sparkline locations.
        Model.Parser ps = new Model.Parser();
        CellExpression point = null;
        int index = 0;
        foreach (ExcelSparklineGroup group in sheet.SparklineContainer)
        {
            setting = group.Setting as ExcelSparklineSetting;
            if (setting != null)
            {

                ele = new EntityClassLibrary.SpreadsheetML.CT_SparklineGroup();
                ele.AxisColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.AxisColor);
                ele.FirstMarkerColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.FirstMarkerColor);
                ele.LastMarkerColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.LastMarkerColor);
                ele.HighMarkerColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.HighMarkerColor);
                ele.LowMarkerColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.LowMarkerColor);
                ele.MarkersColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.MarkersColor);
                ele.NegativeColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.NegativeColor);
                ele.SeriesColor = ExcelXMLHelpers.GetCT_ColorByColor(setting.SeriesColor);

                ele.ManualMax = setting.ManualMax;
                ele.ManualMin = setting.ManualMin;

                ele.Low = setting.ShowLow;
                ele.High = setting.ShowHigh;
                ele.First = setting.ShowFirst;
                ele.Last = setting.ShowLast;
                ele.Negative = setting.ShowNegative;
                ele.Markers = setting.ShowMarkers;

                ele.DateAxis = setting.DateAxis;
                ele.DisplayHidden = setting.DisplayHidden;
                ele.DisplayXAxis = setting.DisplayXAxis;
                ele.RightToLeft = setting.RightToLeft;

                ele.Type = ToSpreadsheetSparklineType(group.Renderer);
                
                // Everything serialized inside the try block is produced in A1 style, so the R1C1
                // flags passed below evaluate to false.
                ReferenceStyle refStyle = sheet.ReferenceStyle;
                sheet.ReferenceStyle = ReferenceStyle.A1;
                try
                {
                    string formula = setting.Formula;
                    string sheetName = sheet.SheetName;
                    // A group formula without a '!' is qualified with the quoted sheet name. For
                    // example, A1:A10 on sheet Data becomes 'Data'!A1:A10, while an already
                    // qualified formula is kept as is.
                    if (!string.IsNullOrEmpty(formula) && !formula.Contains("!"))
                    {
                        sheetName = "'" + sheetName + "'";
                        formula = sheetName + "!" + formula;
                    }
                    ele.Formula = formula;

                    ele.DisplayEmptyCellAs = ToDispBlanksAs(setting.DisplayEmptyCellsAs);
                    ele.LineWeight = setting.LineWeight;
                    ele.MaxAxisType = ToSpreadsheetAxisMinMax(setting.MaxAxisType);
                    ele.MinAxisType = ToSpreadsheetAxisMinMax(setting.MinAxisType);
                    // The sparkline array is sized to group.Count. Null items are skipped without
                    // advancing indexx, leaving null slots at the end.
                    if (group.Count > 0)
                    {
                        ele.Sparklines = new EntityClassLibrary.SpreadsheetML.CT_Sparklines();
                        ele.Sparklines.Sparkline = new EntityClassLibrary.SpreadsheetML.CT_Sparkline[group.Count];

                        int indexx = 0;
                        foreach (ExcelSparkline item in group)
                        {
                            if (item != null)
                            {
                                int row = item.Row + colHeaderRowCount;
                                int column = item.Column + colHeaderColumnCount;

                                ele.Sparklines.Sparkline[indexx] = new EntityClassLibrary.SpreadsheetML.CT_Sparkline();
                                EntityClassLibrary.SpreadsheetML.CT_Sparkline xmlItem = ele.Sparklines.Sparkline[indexx];
                                formula = item.Formula;
                                if (!string.IsNullOrEmpty(formula))
                                {
                                    // The data formula is parsed relative to the sparkline's
                                    // header-shifted location. The parser sees the data models of
                                    // all sheets when a control exists, otherwise only this
                                    // sheet's. It also receives this sheet's custom functions,
                                    // names and table data when the model is a
                                    // DefaultSheetDataModel.
                                    Model.Parser aps = new Model.Parser();
                                    ArrayList models = new ArrayList();
                                    if (spreadControl != null)
                                    {
                                        for (int indexxx = 0; indexxx < spreadControl.Sheets.Count; indexxx++)
                                        {
                                            models.Add(spreadControl.Sheets[indexxx].DataModel);
                                        }
                                    }
                                    else
                                    {
                                        models.Add(sheet.DataModel);
                                    }

                                    DefaultSheetDataModel model = sheet.DataModel as DefaultSheetDataModel;
                                    Hashtable customFunctions = model == null ? null : model.GetCustomFunctions();
                                    Hashtable customNames = model == null ? null : model.GetCustomNames();
                                    Hashtable allTableData = model == null ? null : ((ITableModelSupport)model).GetAllTableData();
                                    Expression exp = aps.Parse(formula, row, column, sheet.ReferenceStyle == ReferenceStyle.R1C1, customFunctions, customNames, models, allTableData);
                                    // Only a top-level cell or range reference is shifted by the
                                    // header offsets; any other expression passes through
                                    // unchanged. The result is then unparsed at the same origin it
                                    // was parsed at.
                                    exp = OffsetExpression(exp, sheet, colHeaderRowCount, colHeaderColumnCount);
                                    formula = aps.Unparse(exp, row, column, sheet.ReferenceStyle == ReferenceStyle.R1C1);
                                    // add sheetName
                                    if (!formula.Contains("!"))
                                    {
                                        sheetName = "'" + sheet.SheetName + "'";
                                        formula = sheetName + "!" + formula;
                                    }
                                }
                                xmlItem.Formula = formula;

                                // The location is unparsed at origin 0,0, giving an absolute A1
                                // address. For example, row 2 and column 1 become B3.
                                point = new CellExpression(row, column);
                                xmlItem.ReferenceSequence = ps.Unparse(point, 0, 0, sheet.ReferenceStyle == ReferenceStyle.R1C1);

                                ele.Sparklines.Sparkline[indexx] = xmlItem;
                                indexx++;
                            }
                        }
                    }
                }
                finally
                {
                    sheet.ReferenceStyle = refStyle;
                }
                sparklineGroups.sparklineGroup[index] = ele;
                index++;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns a new expression shifted by row and column, keeping the row and column counts, the
    /// relative flags and any external source. For example, a range at 0,0 shifted by 1,1 starts at
    /// 1,1 with the same size. Expressions of other kinds are returned as the same instance.
    /// </summary>
    private static Expression OffsetExpression(Expression exp, SheetView sheet, int row, int column)
    {
        Expression expNew = exp;
        if (exp is CellExpression)
        {
            CellExpression com = (CellExpression)exp;
            expNew = new CellExpression(com.Row + row, com.Column + column, com.RowRelative, com.ColumnRelative);
        }
        else if (exp is RangeExpression)
        {
            RangeExpression com = (RangeExpression)exp;
            expNew = new RangeExpression(com.Row + row, com.Column + column, com.RowCount, com.ColumnCount, com.RowRelative, com.ColumnRelative);
        }
        else if (exp is ExternalCellExpression)
        {
            ExternalCellExpression com = (ExternalCellExpression)exp;
            expNew = new ExternalCellExpression(com.Source, com.Row + row, com.Column + column, com.RowRelative, com.ColumnRelative);
        }
        else if (exp is ExternalRangeExpression)
        {
            ExternalRangeExpression com = (ExternalRangeExpression)exp;
            expNew = new ExternalRangeExpression(com.Source, com.Row + row, com.Column + column, com.RowCount, com.ColumnCount, com.RowRelative, com.ColumnRelative);
        }
        return expNew;
    }

    /// <summary>
    /// Shifts the range in place, using the same flag-to-header mapping as the exporters above.
    /// Columns move by the row header's width and rows by the column header's height.
    /// </summary>
    private void OffsetCellRange(CellRange range, SheetView view)
    {
        if (IsSaveStylesFlagSet())
        {
            range.Column += view.RowHeaderColumnCount;
        }

        if (IsSaveCompatibilityFlagSet())
        {
            range.Row += view.ColumnHeaderRowCount;
        }
    }

    /// <summary>
    /// Any value outside the three known cases is written as group.
    /// </summary>
    private EntityClassLibrary.SpreadsheetML.ST_SparklineAxisMinMax ToSpreadsheetAxisMinMax(SparklineAxisMinMax minOrMaxAxisType)
    {
        switch (minOrMaxAxisType)
        {
            case SparklineAxisMinMax.Custom:
                return EntityClassLibrary.SpreadsheetML.ST_SparklineAxisMinMax.custom;
            case SparklineAxisMinMax.Group:
                return EntityClassLibrary.SpreadsheetML.ST_SparklineAxisMinMax.group;
            case SparklineAxisMinMax.Individual:
                return EntityClassLibrary.SpreadsheetML.ST_SparklineAxisMinMax.individual;
            default:
                return EntityClassLibrary.SpreadsheetML.ST_SparklineAxisMinMax.group;
        }
    }

    /// <summary>
    /// The win/loss renderer is written as stacked. A renderer not matched here is written as line.
    /// </summary>
    private EntityClassLibrary.SpreadsheetML.ST_SparklineType ToSpreadsheetSparklineType(ISparklineRenderer renderer)
    {
        if (renderer is ColumnSparklineRenderer)
        {
            return EntityClassLibrary.SpreadsheetML.ST_SparklineType.column;
        }
        else if (renderer is LineSparklineRenderer)
        {
            return EntityClassLibrary.SpreadsheetML.ST_SparklineType.line;
        }
        else if (renderer is WinLossSparklineRenderer)
        {
            return EntityClassLibrary.SpreadsheetML.ST_SparklineType.stacked;
        }
        return EntityClassLibrary.SpreadsheetML.ST_SparklineType.line;
    }

    /// <summary>
    /// Reverses ToDispBlanksAs, with any unknown value read as Gaps.
    /// </summary>
    private Chart.EmptyValueStyle ToEmptyValueStyleFromXml(EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs displayBlanksAs)
    {
        switch (displayBlanksAs)
        {
            case EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs.gap:
                return Chart.EmptyValueStyle.Gaps;
            case EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs.span:
                return Chart.EmptyValueStyle.Connect;
            case EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs.zero:
                return Chart.EmptyValueStyle.Zero;
            default:
                return Chart.EmptyValueStyle.Gaps;
        }
    }

    /// <summary>
    /// Maps Gaps, Connect and Zero to gap, span and zero respectively, and writes any other value
    /// as gap.
    /// </summary>
    private EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs ToDispBlanksAs(Chart.EmptyValueStyle displayBlanksAs)
    {
        switch (displayBlanksAs)
        {
            case Chart.EmptyValueStyle.Gaps:
                return EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs.gap;
            case Chart.EmptyValueStyle.Connect:
                return EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs.span;
            case Chart.EmptyValueStyle.Zero:
                return EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs.zero;
            default:
                return EntityClassLibrary.SpreadsheetML.ST_DispBlanksAs.gap;
        }
    }

    #endregion Sparkline.

    #region Get Anchor Information

    /// <summary>
    /// Throws ArgumentException for null. Every non-null item is accepted.
    /// </summary>
    public bool IsSupportedAnchorItem(object item)
    {
        if (item == null)
            throw new System.ArgumentException("item");
        return true;
    }

    /// <summary>
    /// Returns fixed defaults with all four offsets set to zero; no sheet state is consulted.
    /// </summary>
    public void GetDefaultPositonAndSizeOfChart(out int left, out int top, out int col, out int row, out double leftOffset, out double topOffset, out double lastColOffset, out double bottomRowOffset)
    {
        left = 2;
        top = 12;
        col = 2;
        row = 22;
        leftOffset = 0;
        topOffset = 0;
        lastColOffset = 0;
        bottomRowOffset = 0;
    }
    #endregion

    #region IOptimizedExcel4 Members

    /// <summary>
    /// Fills in the same four numbers as the other overload. Here width and height receive the
    /// values that overload returns as col and row.
    /// </summary>
    public void GetDefaultPositonAndSizeOfChart(out double left, out double top, out double width, out double height)
    {
        left = 2;
        top = 12;
        width = 2;
        height = 22;
    }

    #endregion
    #endregion Methods
}
