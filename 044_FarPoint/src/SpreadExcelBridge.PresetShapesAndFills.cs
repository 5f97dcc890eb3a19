/*
 * Converts between Spread drawing objects and DrawingML shape data for Excel XML. On the export
 * side, ComputeAnchorBounds turns a cell position plus a pixel size into a start and end marker,
 * walking across merged rows and columns. CreateImageAnchor then turns those pixel offsets into
 * EMU offsets and wraps an image cell's picture in a rectangle shape. The EMU conversion divides
 * by RowEmuFactor and ColumnEmuFactor, which InitializeDpi fills with screen DPI, so InitializeDpi
 * has to run first. CreatePresetShape and GetShapeType2 map preset geometries to Spread shape
 * classes and back, while GetColorFromDrawingColor, GetFillColor and CreateSolidFill read and
 * write fill colors.
 */
using System;
using System.Collections;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel.ExcelXml;
using System.Globalization;
using FarPoint.Excel.ExcelRtf;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Extensions;
using FarPoint.Excel.Interfaces;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Excel.XMAPPings;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using System.Linq;
using FarPoint.Win.Spread.CellType.Text;
using FarPoint.Win;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType.Barcode;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using Core = FarPoint.Excel.ExcelXml.Core;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Builds the marker for an image cell. CreateImageAnchor reads p_a and p_b as the start row
    /// and column, p_c and p_d as the start offsets, p_e and p_f as the end row and column, and p_g
    /// and p_h as the end offsets. cellX and cellY are the extent to cover, in the same units as
    /// the axis sizes.
    /// </summary>
    private ShapeAnchor ComputeAnchorBounds(SheetView sheet, int row, int column, CellRange cellMergeRange, int cellX, int cellY)
    {
        ShapeAnchor fromMarker = new ShapeAnchor(row, column);
        // Both start offsets are 1, and the same 1 is added to the far-edge offsets below, so the
        // covered extent keeps cellX by cellY after the shift.
        fromMarker.p_c = 1;
        fromMarker.p_d = 1;
        // A merge is walked only when this cell is its top-left cell. Any other cell falls to the
        // simple case and ends in its own row and column.
        if (cellMergeRange != null && cellMergeRange.Column == column && row == cellMergeRange.Row)
        {
            int r = row;
            // rOff starts as the far edge's distance from the top of the merge's first row. Each
            // row it passes is subtracted until what remains fits inside one row.
            int rOff = cellY + fromMarker.p_c;
            int lastRow = cellMergeRange.Row + cellMergeRange.RowCount - 1;
            // The loop stops before the merge's last row, so the last row takes any remainder even
            // if it exceeds that row's height. For example, with a merge over rows 3 to 5, each 20
            // high, and cellY 45: rOff is 46, then 26 after row 3, then 6 after row 4, and the end
            // is row 5 at offset 6.
            for (r = cellMergeRange.Row; r < lastRow; r++)
            {
                // Axis sizes are looked up by model index, so the view row is mapped first.
                // Skipping that mapping would read the wrong heights when rows are sorted or
                // reordered.
                int fromChildCell = sheet.Models.RowAxis.GetSize(sheet.GetModelRowFromViewRow(r));
                // Because of <=, an edge that lands exactly on a row boundary ends in that row at
                // its full height, not in the next row at offset 0.
                if (rOff <= fromChildCell)
                    break;
                rOff -= fromChildCell;
            }
            fromMarker.p_e = r;
            fromMarker.p_g = rOff;

            r = column;
            rOff = cellX + fromMarker.p_d;
            lastRow = cellMergeRange.Column + cellMergeRange.ColumnCount - 1;
            // Repeats the same walk across the merge's columns with cellX to find the end column
            // and its offset.
            for (r = cellMergeRange.Column; r < lastRow; r++)
            {
                int fromChildCell = sheet.Models.ColumnAxis.GetSize(sheet.GetModelColumnFromViewColumn(r));
                if (rOff <= fromChildCell)
                    break;
                rOff -= fromChildCell;
            }
            fromMarker.p_f = r;
            fromMarker.p_h = rOff;

        }
        else
        {
            // Without a merge the end stays in the start cell, and its offsets are not clamped to
            // that cell's size.
            fromMarker.p_e = row;
            fromMarker.p_f = column;
            fromMarker.p_g = fromMarker.p_c + cellY;
            fromMarker.p_h = fromMarker.p_d + cellX;
        }
        return fromMarker;
    }

    /// <summary>
    /// Returns null when there is no image type, no value, or a zero or negative size. It also
    /// returns null when either marker lies past MaxRows or MaxColumns. In those cases the caller
    /// gets no anchor instead of an invalid one.
    /// </summary>
    private CT_TwoCellAnchor CreateImageAnchor(SheetView sheet, ShapeAnchor fromMarker, ImageCellType cellType, object cellValue, int width, int height, int imageIndex, List<Blip> pictures)
    {
        //- required properties - TwoCellAnchor(Two Cell Anchor)
        if (cellType == null || cellValue == null || width <= 0 || height <= 0)
            return null;
        CT_TwoCellAnchor twoCellAnchor = new CT_TwoCellAnchor();
        twoCellAnchor.editAs = ST_EditAs.twoCell;
        twoCellAnchor.clientData = new CT_AnchorClientData();

        twoCellAnchor.from = new CT_Marker2();
        twoCellAnchor.from.row = fromMarker.p_a;
        twoCellAnchor.from.col = fromMarker.p_b;
        // Offsets are converted from pixels to EMUs. Multiplying by EmuPerInch and dividing by the
        // DPI factor gives pixels divided by dots per inch, times EMUs per inch. At 96 DPI, one
        // pixel becomes EmuPerInch / 96. If InitializeDpi has not run, the factor is still the -1
        // sentinel and the offsets come out negative.
        twoCellAnchor.from.rowOff = (long)(fromMarker.p_c * EmuPerInch / RowEmuFactor);
        twoCellAnchor.from.colOff = (long)(fromMarker.p_d * EmuPerInch / ColumnEmuFactor);
        twoCellAnchor.to = new CT_Marker2();
        twoCellAnchor.to.row = fromMarker.p_e;
        twoCellAnchor.to.col = fromMarker.p_f;
        twoCellAnchor.to.rowOff = (long)(fromMarker.p_g * EmuPerInch / RowEmuFactor);
        twoCellAnchor.to.colOff = (long)(fromMarker.p_h * EmuPerInch / ColumnEmuFactor);
        // Only the row and column indexes are checked; large offsets within a valid cell pass.
        if (twoCellAnchor.from.row > MaxRows || twoCellAnchor.from.col > MaxColumns || twoCellAnchor.to.row > MaxRows || twoCellAnchor.to.col > MaxColumns)
            return null;
        CT_Shape2 shape = new CT_Shape2();
        twoCellAnchor.Item = shape;
        shape.nvSpPr = new CT_ShapeNonVisual1();
        shape.nvSpPr.cNvPr = new CT_NonVisualDrawingProps();
        // The drawing id and the name suffix both come from imageIndex. Formatting with the
        // invariant culture keeps the name the same under any current culture.
        shape.nvSpPr.cNvPr.id = (uint)imageIndex;
        shape.nvSpPr.cNvPr.name = "ImageCell" + imageIndex.ToString(CultureInfo.InvariantCulture);
        shape.nvSpPr.cNvSpPr = new CT_NonVisualDrawingShapeProps();
        shape.spPr = new CT_ShapeProperties();
        shape.spPr.xfrm = new CT_Transform2D();
        shape.spPr.prstGeom = new CT_PresetGeometry2D();
        shape.spPr.prstGeom.prst = ST_ShapeType.rect;
        // An empty adjust-value list tells DrawingML to use the preset rectangle's default
        // geometry.
        shape.spPr.prstGeom.avLst = new CT_GeomGuide[0];
        // The picture itself comes from CreateImageCellBlipFill, which receives the shared
        // pictures list.
        shape.spPr.blipFill = CreateImageCellBlipFill(cellType, cellValue, pictures);
        return twoCellAnchor;

    }

    /// <summary>
    /// Fills the DPI factors used by the EMU conversions. It runs only while either factor still
    /// holds the -1 sentinel, and when it does it recomputes both.
    /// </summary>
    private void InitializeDpi()
    {
        if (RowEmuFactor == -1 || ColumnEmuFactor == -1)
        {
            Bitmap bitmap = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(bitmap);
            // The cast to int drops any fractional DPI; for example, 96.0 gives 96 and 120.5 gives
            // 120.
            RowEmuFactor = (int)Convert.ToDouble((float)g.DpiY, CultureInfo.InvariantCulture);
            ColumnEmuFactor = (int)Convert.ToDouble((float)g.DpiX, CultureInfo.InvariantCulture);
            // The Graphics object was created from this bitmap, so both are disposed once the DPI
            // values have been read.
            bitmap.Dispose();
            g.Dispose();
        }
    }

    /// <summary>
    /// Maps a DrawingML preset to a Spread shape. Several presets share one class and differ only
    /// in orientation, so rotation is set in degrees for those. It is left as the caller passed it
    /// for the rest. An unmatched preset returns null.
    /// </summary>
    private static PSShape CreatePresetShape(ST_ShapeType type, ref int rotation)
    {

        PSShape shape = null;
        if (type == ST_ShapeType.blockArc)
        {//Arc
            rotation = 180;
            shape = new FarPoint.Win.Spread.DrawingSpace.ArcShape();
        }
        else if (type == ST_ShapeType.leftArrow)
        {//Left Arrow 
            // ArrowShape unrotated matches rightArrow, which sets no rotation. Left, down and up
            // are therefore 180, 90 and 270.
            rotation = 180;
            shape = new ArrowShape();
        }
        else if (type == ST_ShapeType.rightArrow)
        {//Right Arrow 
            shape = new ArrowShape();
        }
        else if (type == ST_ShapeType.downArrow)
        {//Down Arrow  
            rotation = 90;
            shape = new ArrowShape();
        }
        else if (type == ST_ShapeType.upArrow)
        {//Up Arrow 
            rotation = 270;
            shape = new ArrowShape();
        }
        else if (type == ST_ShapeType.flowChartPunchedTape)
        {//Banner
            shape = new FarPoint.Win.Spread.DrawingSpace.BannerShape();
        }
        else if (type == ST_ShapeType.bentUpArrow)
        {//Bent Arrow 
            shape = new FarPoint.Win.Spread.DrawingSpace.BentArrowShape();
        }
        else if (type == ST_ShapeType.irregularSeal1 || type == ST_ShapeType.irregularSeal2)
        {//Burst
            // Both irregular-seal presets collapse into one BurstShape, so the distinction between
            // them is lost on import.
            shape = new FarPoint.Win.Spread.DrawingSpace.BurstShape();
        }
        else if (type == ST_ShapeType.leftArrowCallout)
        {//Callout - Left Arrow
            // CalloutArrowShape unrotated matches downArrowCallout, which sets no rotation. The
            // left, right and up callouts use 90, 270 and 180 instead.
            rotation = 90;
            shape = new FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape();
        }
        else if (type == ST_ShapeType.rightArrowCallout)
        {//Callout - Right Arrow
            rotation = 270;
            shape = new FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape();
        }
        else if (type == ST_ShapeType.downArrowCallout)
        {//Callout - Down Arrow
            shape = new FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape();
        }
        else if (type == ST_ShapeType.upArrowCallout)
        {//Callout - Up Arrow
            rotation = 180;
            shape = new FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape();
        }
        else if (type == ST_ShapeType.wedgeEllipseCallout)
        {//Caption Balloon
            shape = new FarPoint.Win.Spread.DrawingSpace.CaptionBalloonShape();
        }
        else if (type == ST_ShapeType.chevron)
        {//Chevron
            shape = new FarPoint.Win.Spread.DrawingSpace.ChevronShape();
        }
        else if (type == ST_ShapeType.moon)
        {//Crescent
            shape = new FarPoint.Win.Spread.DrawingSpace.CrescentShape();
        }
        else if (type == ST_ShapeType.diamond || type == ST_ShapeType.flowChartDecision)
        {//Diamond
            shape = new FarPoint.Win.Spread.DrawingSpace.DiamondShape();
        }
        else if (type == ST_ShapeType.donut)
        {//Donut
            shape = new FarPoint.Win.Spread.DrawingSpace.DonutShape();
        }
        else if (type == ST_ShapeType.ellipse || type == ST_ShapeType.flowChartConnector)
        {//Ellipse
            shape = new FarPoint.Win.Spread.DrawingSpace.EllipseShape();
        }
        else if (type == ST_ShapeType.star5)
        {//Explosion(FivePointStar)
            shape = new FarPoint.Win.Spread.DrawingSpace.FivePointStarShape();
        }
        else if (type == ST_ShapeType.quadArrow)
        {//Cross Arrow(FourWayArrow)
            shape = new FarPoint.Win.Spread.DrawingSpace.FourWayArrowShape();
        }
        else if (type == ST_ShapeType.heart)
        {//Heart
            shape = new FarPoint.Win.Spread.DrawingSpace.HeartShape();
        }
        else if (type == ST_ShapeType.lightningBolt)
        {//Lightning
            shape = new FarPoint.Win.Spread.DrawingSpace.LightningBoltShape();
        }
        else if (type == ST_ShapeType.line || type == ST_ShapeType.lineInv || type == ST_ShapeType.straightConnector1)
        {//Line
            shape = new FarPoint.Win.Spread.DrawingSpace.LineShape();
        }
        else if (type == ST_ShapeType.decagon)
        {
            // Every regular polygon preset becomes a MultiSideShape, and only the side count
            // changes; GetShapeType2 maps these counts back.
            MultiSideShape tmpShape = new MultiSideShape();
            tmpShape.Sides = 10;
            shape = tmpShape;
        }
        else if (type == ST_ShapeType.dodecagon)
        {//Dodecagon
            MultiSideShape tmpShape = new MultiSideShape();
            tmpShape.Sides = 12;
            shape = tmpShape;
        }
        else if (type == ST_ShapeType.heptagon)
        {//Heptagon
            MultiSideShape tmpShape = new MultiSideShape();
            tmpShape.Sides = 7;
            shape = tmpShape;
        }
        else if (type == ST_ShapeType.hexagon)
        {//Hexagon
            MultiSideShape tmpShape = new MultiSideShape();
            tmpShape.Sides = 6;
            // The hexagon is the one polygon given a rotation, 270 degrees.
            rotation = 270;
            shape = tmpShape;
        }
        else if (type == ST_ShapeType.octagon)
        {//Octagon
            MultiSideShape tmpShape = new MultiSideShape();
            tmpShape.Sides = 8;
            shape = tmpShape;
        }
        else if (type == ST_ShapeType.pentagon)
        {//Pentagon
            MultiSideShape tmpShape = new MultiSideShape();
            tmpShape.Sides = 5;
            shape = tmpShape;
        }
        else if (type == ST_ShapeType.rect || type == ST_ShapeType.flowChartProcess)
        {//Rectangle
            shape = new FarPoint.Win.Spread.DrawingSpace.RectangleShape();
        }
        else if (type == ST_ShapeType.roundRect || type == ST_ShapeType.flowChartAlternateProcess)
        {//RoundedRectangle
            shape = new FarPoint.Win.Spread.DrawingSpace.RoundedRectangleShape();
        }
        else if (type == ST_ShapeType.wedgeRectCallout)
        {//Square CaptionBalloon
            shape = new FarPoint.Win.Spread.DrawingSpace.SquareCaptionBalloonShape();
        }
        else if (type == ST_ShapeType.wedgeRoundRectCallout)
        {//Thought Balloon
            shape = new FarPoint.Win.Spread.DrawingSpace.ThoughtBalloonShape();
        }
        else if (type == ST_ShapeType.leftRightUpArrow)
        {//ThreeWayArrowShape
            shape = new FarPoint.Win.Spread.DrawingSpace.ThreeWayArrowShape();
        }
        else if (type == ST_ShapeType.triangle || type == ST_ShapeType.flowChartExtract)
        {//Triangle
            shape = new FarPoint.Win.Spread.DrawingSpace.TriangleShape();
        }
        else if (type == ST_ShapeType.flowChartMerge)
        {
            //Triangle Reversed
            shape = new FarPoint.Win.Spread.DrawingSpace.TriangleShape();
            // The merge flowchart symbol is the standard triangle turned upside down.
            rotation = 180;
        }
        else if (type == ST_ShapeType.leftRightArrow)
        {//TwoWayArrow
            shape = new FarPoint.Win.Spread.DrawingSpace.TwoWayArrowShape();
        }
        else if (type == ST_ShapeType.upDownArrow)
        {//TwoWayArrowVertical
            shape = new FarPoint.Win.Spread.DrawingSpace.TwoWayArrowShape();
            // A vertical double arrow is the horizontal TwoWayArrowShape turned 90 degrees.
            rotation = 90;
        }
        else if (type == ST_ShapeType.noSmoking)
        {//Universal
            shape = new FarPoint.Win.Spread.DrawingSpace.UniversalNoShape();
        }
        // Null here means the preset has no Spread equivalent, and the caller's rotation has not
        // been touched.
        return shape;
    }

    /// <summary>
    /// Maps a Spread shape back to a preset type. The first matching branch wins, and rotation is
    /// not considered. As a result, every plain arrow comes back as rightArrow and every callout
    /// arrow as downArrowCallout. Null means no branch matched.
    /// </summary>
    private static ST_ShapeType? GetShapeType2(PSShape shape)
    {
        ST_ShapeType? type = null;
        //type for SpreadCameraElement is Rect.

        if (shape is ArrowShape && !(shape is BentArrowShape) && !(shape is CurvedArrowShape))
        {
            // BentArrowShape and CurvedArrowShape are kept out of this branch. BentArrowShape is
            // caught below, but no later branch tests for CurvedArrowShape.
            type = ST_ShapeType.rightArrow;
        }
        else if (shape is BannerShape)
        {
            type = ST_ShapeType.flowChartPunchedTape;
        }
        else if (shape is BentArrowShape)
        {
            type = ST_ShapeType.bentUpArrow;
        }
        else if (shape is BurstShape)
        {
            type = ST_ShapeType.irregularSeal2;
        }
        else if (shape is CalloutArrowShape)
        {
            type = ST_ShapeType.downArrowCallout;
        }
        else if (shape is CrescentShape)
        {
            type = ST_ShapeType.moon;
        }
        else if (shape is DiamondShape)
        {
            type = ST_ShapeType.diamond;
        }
        else if (shape is DonutShape)
        {
            type = ST_ShapeType.donut;
        }
        else if (shape is EllipseShape)
        {
            type = ST_ShapeType.ellipse;
        }
        else if (shape is FivePointStarShape)
        {
            type = ST_ShapeType.star5;
        }
        else if (shape is FourWayArrowShape)
        {
            type = ST_ShapeType.quadArrow;
        }
        else if (shape is HeartShape)
        {
            type = ST_ShapeType.heart;
        }
        else if (shape is LightningBoltShape)
        {
            type = ST_ShapeType.lightningBolt;
        }
        else if (shape is LineShape)
        {
            type = ST_ShapeType.line;
        }
        else if (shape is MultiSideShape)
        {
            MultiSideShape multiSideShape = (MultiSideShape)shape;
            // Side counts are bucketed to the nearest supported preset. Counts of 5 or fewer give
            // pentagon, 9 gives decagon, and anything over 10 gives dodecagon. So a 4-sided shape
            // exports as a pentagon, and only 5 to 8, 10 and 12 round-trip exactly.
            if (multiSideShape.Sides <= 5)
            {
                type = ST_ShapeType.pentagon;
            }
            else if (multiSideShape.Sides == 6)
            {
                type = ST_ShapeType.hexagon;
            }
            else if (multiSideShape.Sides == 7)
            {
                type = ST_ShapeType.heptagon;
            }
            else if (multiSideShape.Sides == 8)
            {
                type = ST_ShapeType.octagon;
            }
            else if (multiSideShape.Sides <= 10)
            {
                type = ST_ShapeType.decagon;
            }
            else
            {
                type = ST_ShapeType.dodecagon;
            }
        }
        else if (shape is RectangleShape)
        {
            type = ST_ShapeType.rect;
        }
        else if (shape is RoundedRectangleShape)
        {
            type = ST_ShapeType.roundRect;
        }
        else if (shape is TextShape)
        {
            // TextShape, like SpreadCameraShape below, has no preset of its own and is written as
            // a plain rectangle.
            type = ST_ShapeType.rect;
        }
        else if (shape is ThreeWayArrowShape)
        {
            type = ST_ShapeType.leftRightUpArrow;
        }
        else if (shape is TriangleShape)
        {
            type = ST_ShapeType.triangle;
        }
        else if (shape is TwoWayArrowShape)
        {
            type = ST_ShapeType.leftRightArrow;
        }
        else if (shape is UniversalNoShape)
        {
            type = ST_ShapeType.noSmoking;
        }
        else if (shape is SpreadCameraShape)
        {
            type = ST_ShapeType.rect;
        }
        return type;
    }

    /// <summary>
    /// Resolves whichever DrawingML color choice is set, in the order hsl, preset, scheme, scRGB,
    /// sRGB, then system. The first non-null one is passed to the helper together with the style
    /// sheet, so a scheme color is resolved against that part. Null means no color element was
    /// given.
    /// </summary>
    private static Color? GetColorFromDrawingColor(CT_HslColor hslClr, CT_PresetColor prstClr, CT_SchemeColor schemeClr, CT_ScRgbColor scrgbClr, CT_SRgbColor srgbClr, CT_SystemColor sysClr, CT_OfficeStyleSheet officeStyleSheetPart)
    {
        if (hslClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(hslClr, officeStyleSheetPart);
        }
        if (prstClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(prstClr, officeStyleSheetPart);
        }
        if (schemeClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(schemeClr, officeStyleSheetPart);
        }
        if (scrgbClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(scrgbClr, officeStyleSheetPart);
        }
        if (srgbClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(srgbClr, officeStyleSheetPart);
        }
        if (sysClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(sysClr, officeStyleSheetPart);
        }
        return null;
    }

    /// <summary>
    /// Reduces a DrawingML fill to a single color, checking in priority order: solid, then pattern,
    /// then linear gradient, then picture, then none. noFill is checked last even though it is the
    /// first parameter, so any other fill wins over it.
    /// </summary>
    private static Color? GetFillColor(
   CT_NoFillProperties noFill,
   CT_SolidColorFillProperties solidColorFill,
   CT_PatternFillProperties pattFill,
   CT_GradientFillProperties gradFillProps,
   CT_BlipFillProperties blipFill,
   CT_OfficeStyleSheet officeStyleSheetPart = null,
   List<Blip> imageResourceList = null,
   Hashtable xdrPictureTable = null
)
    {
        if (solidColorFill != null)
        {
            return GetColorFromDrawingColor(solidColorFill.hslClr, solidColorFill.prstClr, solidColorFill.schemeClr, solidColorFill.scrgbClr, solidColorFill.srgbClr, solidColorFill.sysClr, officeStyleSheetPart);
        }
        // A pattern fill counts only when its preset is specified, and then the pattern's
        // background color stands in for the whole fill.
        if ((pattFill != null) && pattFill.prstSpecified)
        {
            return ExcelXMLHelpers.GetColorByCT_Color(pattFill.bgClr);
        }
        // A gradient counts only with at least two stops and a specified linear angle. Middle
        // stops are ignored; the first stop's color is used, then the last stop's if the first
        // does not resolve.
        if (((gradFillProps != null) && (gradFillProps.gsLst.Length >= 2)) && ((gradFillProps.lin != null) && gradFillProps.lin.angSpecified))
        {
            Color? color = GetColorFromDrawingColor(gradFillProps.gsLst[0].hslClr, gradFillProps.gsLst[0].prstClr, gradFillProps.gsLst[0].schemeClr, gradFillProps.gsLst[0].scrgbClr, gradFillProps.gsLst[0].srgbClr, gradFillProps.gsLst[0].sysClr, officeStyleSheetPart);
            Color? color2 = GetColorFromDrawingColor(gradFillProps.gsLst[gradFillProps.gsLst.Length - 1].hslClr, gradFillProps.gsLst[gradFillProps.gsLst.Length - 1].prstClr, gradFillProps.gsLst[gradFillProps.gsLst.Length - 1].schemeClr, gradFillProps.gsLst[gradFillProps.gsLst.Length - 1].scrgbClr, gradFillProps.gsLst[gradFillProps.gsLst.Length - 1].srgbClr, gradFillProps.gsLst[gradFillProps.gsLst.Length - 1].sysClr, officeStyleSheetPart);
            if (color.HasValue)
            {
                return color;
            }
            if (color2.HasValue)
            {
                return color2;
            }
            // If neither end stop resolves, white is returned so the gradient is still treated as
            // filled.
            return Color.White;
        }
        if ((blipFill != null) && (blipFill.blip != null) && (xdrPictureTable != null && xdrPictureTable.Count > 0))
        {
            // A picture fill gives white, but only when there is a picture table with entries.
            // With no table, a picture-only fill falls through to null.
            return Color.White;
        }
        if (noFill != null)
        {
            // Color.Empty means "explicitly no fill", which is different from the null below,
            // meaning no fill information at all.
            return Color.Empty;
        }
        return null;
    }

    /// <summary>
    /// Wraps a color as a solid fill with an sRGB color element, which is the form the solid branch
    /// of GetFillColor reads back.
    /// </summary>
    private static CT_SolidColorFillProperties CreateSolidFill(Color color)
    {
       
            CT_SolidColorFillProperties fillProperties = new CT_SolidColorFillProperties();
            fillProperties.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(color);
            return fillProperties;
       
    }
}
