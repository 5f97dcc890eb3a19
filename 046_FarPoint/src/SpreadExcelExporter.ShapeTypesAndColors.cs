/*
 * Translates between Spread drawing objects and the DrawingML structures used in Excel workbooks.
 * It places image cells as two-cell anchored rectangles, maps preset shape types to Spread shape
 * classes and back, and reduces DrawingML color and fill choices to a single System.Drawing color.
 * CreateCellAnchor works out the start and end cells and pixel offsets of an image, and
 * BuildTwoCellAnchor turns that result into an anchor measured in EMUs. The pixel-to-EMU
 * conversion divides by PixelsPerInch and ColumnWidthScale, which InitializeDpi fills from the
 * screen DPI when they still hold -1, so it needs to run before any anchor is built.
 */
using System;
using System.Drawing;
using System.Collections;
using FarPoint.Excel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using Color = System.Drawing.Color;
using EntityClassLibrary = FarPoint.Excel.EntityClassLibrary;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;
using System.Globalization;

internal partial class SpreadExcelExporter :
    JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3,
    JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2,
    JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3,
    JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4,
    JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3,
    IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    #region Methods

    /// <summary>
    /// Finds the cell and the pixel offset inside that cell where an image ends, given the cell it
    /// starts in (r1, r2). c2 is added along the rows and r3 along the columns. When rg is a span
    /// that begins exactly at that cell, the extent is walked across the span's rows and columns.
    /// Otherwise the image is kept inside its start cell and the extent becomes a plain offset.
    /// </summary>
    private CellAnchor CreateCellAnchor(SheetView sheetview, int r1, int r2, FarPoint.Win.Spread.Model.CellRange rg, int r3, int c2)
    {
        CellAnchor p = new CellAnchor(r1, r2);

        // Order and Index are the start offsets in pixels along rows and columns.
        // BuildTwoCellAnchor converts them to the anchor's from offsets, and both extent walks
        // below start counting from them.
        p.Order = 1;
        p.Index = 1;

        // The span walk is used only when the span's top-left cell is the anchor cell. A span that
        // begins elsewhere, or a null rg, takes the single-cell branch.
        if (rg != null && rg.Column == r2 && r1 == rg.Row)
        {
            int c = r1;
            // y holds the distance still to cover, measured from the top edge of the start row. It
            // includes the 1-pixel start offset, so the end offset is measured against the same
            // edge.
            int y = c2 + p.Order;
            int rowcount = rg.Row + rg.RowCount - 1;

            // Subtracts each row's height until the rest fits in the current row. The loop bound
            // is the span's last row index, so that row is never subtracted and any overflow stays
            // in it as a large offset. Example: span rows 3..5 with 20-pixel rows and c2 = 40
            // gives y = 41, then 21 after row 3, then 1 after row 4, so EndRow is 5 and
            // RowSpanExtra is 1.
            for (c = rg.Row; c < rowcount; c++)
            {
                // Row heights are stored by model index, so the view row is mapped to its model
                // row before the height is looked up. Sorted or hidden layouts would otherwise
                // read the wrong row's height.
                var h = sheetview.Models.RowAxis.GetSize(sheetview.GetModelRowFromViewRow(c));

                if (y <= h)
                {
                    break;
                }
                y -= h;
            }
            // After the loop, c is either the row where the rest fit or the span's last row, and y
            // is the offset inside that row.
            p.EndRow = c;
            p.RowSpanExtra = y;

            c = r2;
            y = r3 + p.Index;

            // Same walk for columns, starting from r3 plus the 1-pixel column offset and stopping
            // at the span's last column.
            rowcount = rg.Column + rg.ColumnCount - 1;
            for (c = rg.Column; c < rowcount; c++)
            {
                var w = sheetview.Models.ColumnAxis.GetSize(sheetview.GetModelColumnFromViewColumn(c));

                if (y <= w)
                {
                    break;
                }
                y -= w;
            }
            p.EndColumn = c;
            p.ColumnSpanExtra = y;
        }
        else
        {
            // Without a usable span, the end stays in the start cell and the offsets are extents
            // added to the 1-pixel start, for example c2 = 15 gives RowSpanExtra 16. These offsets
            // can exceed the cell's size.
            p.EndRow = r1;
            p.EndColumn = r2;
            p.RowSpanExtra = p.Order + c2;
            p.ColumnSpanExtra = p.Index + r3;
        }
        return p;
    }

    /// <summary>
    /// Builds the DrawingML two-cell anchor for an image cell from a CellAnchor, holding a
    /// rectangle whose fill is the image. Returns null when the inputs are missing, posX or posY is
    /// not positive, or either corner lies beyond the Excel 2007 grid, so callers must handle null.
    /// posX and posY are used only for this check.
    /// </summary>
    private EntityClassLibrary.DrawingML.CT_TwoCellAnchor BuildTwoCellAnchor(SheetView sheetview, CellAnchor pr, ImageCellType cell, object imageValue, int posX, int posY, int cellIndex, List<FarPoint.Excel.Blip> imageRelationDatas)
    {
        // Zero or negative positions are treated as having no drawable area, and nothing is built.
        if (cell == null || imageValue == null || posX <= 0 || posY <= 0)
            return null;

        EntityClassLibrary.DrawingML.CT_TwoCellAnchor anchor = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor();

        // twoCell edit mode makes the picture move and resize with the cells it is anchored to.
        anchor.editAs = EntityClassLibrary.DrawingML.ST_EditAs.twoCell;
        anchor.clientData = new EntityClassLibrary.DrawingML.CT_AnchorClientData();

        anchor.from = new EntityClassLibrary.DrawingML.CT_Marker2();
        anchor.from.row = pr.StartRow;
        anchor.from.col = pr.StartColumn;
        // Pixel offsets become EMUs by multiplying by EmuPerInch and dividing by the DPI, then
        // truncating to long. Row offsets use the vertical DPI and column offsets use the
        // horizontal DPI held in ColumnWidthScale. At 96 DPI, a 1-pixel offset becomes EmuPerInch
        // / 96.
        anchor.from.rowOff = (long)(pr.Order * EmuPerInch / PixelsPerInch);
        anchor.from.colOff = (long)(pr.Index * EmuPerInch / ColumnWidthScale);

        anchor.to = new EntityClassLibrary.DrawingML.CT_Marker2();
        anchor.to.row = pr.EndRow;
        anchor.to.col = pr.EndColumn;
        anchor.to.rowOff = (long)(pr.RowSpanExtra * EmuPerInch / PixelsPerInch);
        anchor.to.colOff = (long)(pr.ColumnSpanExtra * EmuPerInch / ColumnWidthScale);

        // The limit check runs after both markers are filled, so the work above is thrown away
        // when a corner is past the maximum row or column count.
        if (anchor.from.row > Excel2007MaxRows || anchor.from.col > Excel2007ColumnCount || anchor.to.row > Excel2007MaxRows || anchor.to.col > Excel2007ColumnCount)
        {
            return null;
        }

        EntityClassLibrary.DrawingML.CT_Shape2 shape = new EntityClassLibrary.DrawingML.CT_Shape2();
        anchor.Item = shape;

        shape.nvSpPr = new EntityClassLibrary.DrawingML.CT_ShapeNonVisual1();
        shape.nvSpPr.cNvPr = new EntityClassLibrary.DrawingML.CT_NonVisualDrawingProps();

        // The drawing id and the name both come from cellIndex, so each image cell gets its own id
        // and a name such as ImageCell7 only if callers pass distinct indexes.
        shape.nvSpPr.cNvPr.id = (uint)cellIndex;
        shape.nvSpPr.cNvPr.name = "ImageCell" + cellIndex.ToString(CultureInfo.InvariantCulture);
        shape.nvSpPr.cNvSpPr = new EntityClassLibrary.DrawingML.CT_NonVisualDrawingShapeProps();
        shape.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
        shape.spPr.xfrm = new EntityClassLibrary.DrawingML.CT_Transform2D();
        // The geometry is a plain rectangle with an empty adjust-value list. The picture itself is
        // carried only by the blip fill set below.
        shape.spPr.prstGeom = new EntityClassLibrary.DrawingML.CT_PresetGeometry2D();
        shape.spPr.prstGeom.prst = EntityClassLibrary.DrawingML.ST_ShapeType.rect;
        shape.spPr.prstGeom.avLst = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_GeomGuide[0];

        // The blip fill is built from the cell's image settings and value, and it receives the
        // shared list of image relation data.
        shape.spPr.blipFill = CreateImageCellBlipFill(cell, imageValue, imageRelationDatas);

        return anchor;
    }

    #endregion Methods

    /// <summary>
    /// Fills PixelsPerInch and ColumnWidthScale once from the DPI of a 1x1 bitmap's Graphics. Later
    /// calls do nothing unless one of them has been reset to -1.
    /// </summary>
    private void InitializeDpi()
    {
        // -1 is the value that means not yet measured. If one field still holds it, both fields
        // are measured again.
        if (PixelsPerInch == -1 || ColumnWidthScale == -1)
        {
            Bitmap b = new Bitmap(1, 1);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b);
            // DpiY feeds row conversions and DpiX feeds column conversions. Both are truncated to
            // int, so a fractional DPI such as 120.5 becomes 120.
            PixelsPerInch = (int)Convert.ToDouble(g.DpiY, CultureInfo.InvariantCulture);
            ColumnWidthScale = (int)Convert.ToDouble(g.DpiX, CultureInfo.InvariantCulture);
            b.Dispose();
            g.Dispose();
        }
    }

    /// <summary>
    /// Maps a DrawingML preset shape to a new Spread shape object, and sets angle to the rotation
    /// in degrees that the Spread shape needs to match the preset's direction. Presets without a
    /// branch return null. For presets with no rotation, angle keeps whatever value the caller
    /// passed in.
    /// </summary>
    private static FarPoint.Win.Spread.DrawingSpace.PSShape CreateShapeForType(EntityClassLibrary.DrawingML.ST_ShapeType val, ref int angle)
    {
        FarPoint.Win.Spread.DrawingSpace.PSShape shape = null;

        // Branches are tested in sequence and only the first match applies. Several presets share
        // one Spread class, such as diamond and flowChartDecision, or line, straightConnector1 and
        // lineInv.
        if (val == EntityClassLibrary.DrawingML.ST_ShapeType.blockArc)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.ArcShape();
            // Direction variants reuse one class and differ only in angle. The arrows use 0 for
            // right, 90 for down, 180 for left and 270 for up.
            angle = 180;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.leftArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.ArrowShape();
            angle = 180;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.rightArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.ArrowShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.downArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.ArrowShape();
            angle = 90;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.upArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.ArrowShape();
            angle = 270;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.flowChartPunchedTape)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.BannerShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.bentUpArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.BentArrowShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.irregularSeal1 || val == EntityClassLibrary.DrawingML.ST_ShapeType.irregularSeal2)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.BurstShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.leftArrowCallout)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape();
            angle = 90;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.rightArrowCallout)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape();
            angle = 270;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.downArrowCallout)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.upArrowCallout)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape();
            angle = 180;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.wedgeEllipseCallout)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.CaptionBalloonShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.chevron)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.ChevronShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.moon)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.CrescentShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.diamond || val == EntityClassLibrary.DrawingML.ST_ShapeType.flowChartDecision)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.DiamondShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.donut)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.DonutShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.ellipse || val == EntityClassLibrary.DrawingML.ST_ShapeType.flowChartConnector)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.EllipseShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.star5)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.FivePointStarShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.quadArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.FourWayArrowShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.heart)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.HeartShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.lightningBolt)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.LightningBoltShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.line || val == EntityClassLibrary.DrawingML.ST_ShapeType.straightConnector1 || val == EntityClassLibrary.DrawingML.ST_ShapeType.lineInv)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.LineShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.decagon)
        {
            // Regular polygons all become MultiSideShape, and only the Sides count tells them
            // apart.
            shape = new FarPoint.Win.Spread.DrawingSpace.MultiSideShape();
            ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)shape).Sides = 10;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.dodecagon)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.MultiSideShape();
            ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)shape).Sides = 12;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.heptagon)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.MultiSideShape();
            ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)shape).Sides = 7;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.hexagon)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.MultiSideShape();
            ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)shape).Sides = 6;
            // Hexagon is the only polygon that also gets a rotation, 270 degrees.
            angle = 270;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.octagon)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.MultiSideShape();
            ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)shape).Sides = 8;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.pentagon)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.MultiSideShape();
            ((FarPoint.Win.Spread.DrawingSpace.MultiSideShape)shape).Sides = 5;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.rect || val == EntityClassLibrary.DrawingML.ST_ShapeType.flowChartProcess)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.RectangleShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.roundRect || val == EntityClassLibrary.DrawingML.ST_ShapeType.flowChartAlternateProcess)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.RoundedRectangleShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.wedgeRectCallout)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.SquareCaptionBalloonShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.wedgeRoundRectCallout)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.ThoughtBalloonShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.leftRightUpArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.ThreeWayArrowShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.triangle || val == EntityClassLibrary.DrawingML.ST_ShapeType.flowChartExtract)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.TriangleShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.flowChartMerge)
        {
            // flowChartMerge is the triangle turned 180 degrees, while triangle and
            // flowChartExtract keep the caller's angle.
            shape = new FarPoint.Win.Spread.DrawingSpace.TriangleShape();
            angle = 180;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.leftRightArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.TwoWayArrowShape();
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.upDownArrow)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.TwoWayArrowShape();
            angle = 90;
        }
        else if (val == EntityClassLibrary.DrawingML.ST_ShapeType.noSmoking)
        {
            shape = new FarPoint.Win.Spread.DrawingSpace.UniversalNoShape();
        }

        return shape;
    }

    /// <summary>
    /// Reverse mapping from a Spread shape to a DrawingML preset, used on export. Returns null for
    /// shapes with no branch. Each class maps to one preset, so direction and rotation are not
    /// encoded here. A left or up arrow, for example, still reports rightArrow.
    /// </summary>
    private static EntityClassLibrary.DrawingML.ST_ShapeType? GetPresetShapeType(FarPoint.Win.Spread.DrawingSpace.PSShape val)
    {
        EntityClassLibrary.DrawingML.ST_ShapeType? ret = null;

        // Bent and curved arrows are kept out of this branch so they do not report rightArrow. A
        // bent arrow reaches its own branch further down.
        if (val is FarPoint.Win.Spread.DrawingSpace.ArrowShape &&
            ((!(val is FarPoint.Win.Spread.DrawingSpace.BentArrowShape)) &&
            (!(val is FarPoint.Win.Spread.DrawingSpace.CurvedArrowShape))))
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.rightArrow;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.BannerShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.flowChartPunchedTape;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.BentArrowShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.bentUpArrow;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.BurstShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.irregularSeal2;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.CalloutArrowShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.downArrowCallout;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.CrescentShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.moon;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.DiamondShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.diamond;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.DonutShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.donut;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.EllipseShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.ellipse;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.FivePointStarShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.star5;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.FourWayArrowShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.quadArrow;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.HeartShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.heart;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.LightningBoltShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.lightningBolt;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.LineShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.line;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.MultiSideShape)
        {
            FarPoint.Win.Spread.DrawingSpace.MultiSideShape multi = (FarPoint.Win.Spread.DrawingSpace.MultiSideShape)val;
            // Side counts are grouped into ranges. Five or fewer, including 3 or 4, become
            // pentagon. 6, 7 and 8 map exactly. 9 and 10 become decagon, and anything above 10
            // becomes dodecagon.
            if (multi.Sides <= 5)
            {
                ret = EntityClassLibrary.DrawingML.ST_ShapeType.pentagon;
            }
            else if (multi.Sides == 6)
            {
                ret = EntityClassLibrary.DrawingML.ST_ShapeType.hexagon;
            }
            else if (multi.Sides == 7)
            {
                ret = EntityClassLibrary.DrawingML.ST_ShapeType.heptagon;
            }
            else if (multi.Sides == 8)
            {
                ret = EntityClassLibrary.DrawingML.ST_ShapeType.octagon;
            }
            else if (multi.Sides <= 10)
            {
                ret = EntityClassLibrary.DrawingML.ST_ShapeType.decagon;
            }
            else
            {
                ret = EntityClassLibrary.DrawingML.ST_ShapeType.dodecagon;
            }
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.RectangleShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.rect;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.RoundedRectangleShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.roundRect;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.TextShape)
        {
            // Text shapes and camera shapes, handled further down, have no preset of their own and
            // are written as plain rectangles.
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.rect;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.ThreeWayArrowShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.leftRightUpArrow;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.TriangleShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.triangle;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.TwoWayArrowShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.leftRightArrow;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.UniversalNoShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.noSmoking;
        }
        else if (val is FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape)
        {
            ret = EntityClassLibrary.DrawingML.ST_ShapeType.rect;
        }

        return ret;
    }

    /// <summary>
    /// Resolves the first non-null color choice to a color, checking in this order: HSL, preset,
    /// scheme, scRGB, sRGB, system. The style sheet is passed with each choice so scheme-based
    /// colors can be resolved. Returns null when all six choices are null.
    /// </summary>
    private static Color? GetColorFromColorChoice(CT_HslColor hslClr, CT_PresetColor prstClr, CT_SchemeColor schemeClr, CT_ScRgbColor scrgbClr, CT_SRgbColor srgbClr, CT_SystemColor sysClr, CT_OfficeStyleSheet OSS)
    {
        if (hslClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(hslClr, OSS);
        }
        else if (prstClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(prstClr, OSS);
        }
        else if (schemeClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(schemeClr, OSS);
        }
        else if (scrgbClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(scrgbClr, OSS);
        }
        else if (srgbClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(srgbClr, OSS);
        }
        else if (sysClr != null)
        {
            return ExcelXMLHelpers.GetColorByDrawingColor(sysClr, OSS);
        }
        else return null;
    }

    /// <summary>
    /// Reduces a DrawingML fill to one color, checking solid, then pattern, then gradient, then
    /// image, then no fill. Null means none of these produced a result, and Color.Empty means the
    /// fill is explicitly empty. A solid fill is chosen even when a no-fill element is also
    /// present.
    /// </summary>
    private static Color? GetColorFromFill(CT_NoFillProperties noFill, CT_SolidColorFillProperties solidFill, CT_PatternFillProperties pattFill, CT_GradientFillProperties gradFill, CT_BlipFillProperties blipFill, CT_OfficeStyleSheet OSS, List<FarPoint.Excel.Blip> imageRelationDatas, Hashtable imageRelationDatasIndexes)
    {
        if (solidFill != null)
        {
            return GetColorFromColorChoice(solidFill.hslClr, solidFill.prstClr, solidFill.schemeClr, solidFill.scrgbClr, solidFill.srgbClr, solidFill.sysClr, OSS);
        }
        else if (pattFill != null && pattFill.prstSpecified)
        {
            // A pattern fill is kept only if its preset is specified, and it is represented by its
            // background color.
            return ExcelXMLHelpers.GetColorByDrawingColor(pattFill.bgClr, OSS);
        }
        else if (gradFill != null && gradFill.gsLst.Length >= 2 && gradFill.lin != null && gradFill.lin.angSpecified)
        {
            Color? firstColor = GetColorFromColorChoice(gradFill.gsLst[0].hslClr, gradFill.gsLst[0].prstClr, gradFill.gsLst[0].schemeClr, gradFill.gsLst[0].scrgbClr, gradFill.gsLst[0].srgbClr, gradFill.gsLst[0].sysClr, OSS);
            Color? lastColor = GetColorFromColorChoice(gradFill.gsLst[gradFill.gsLst.Length - 1].hslClr, gradFill.gsLst[gradFill.gsLst.Length - 1].prstClr, gradFill.gsLst[gradFill.gsLst.Length - 1].schemeClr, gradFill.gsLst[gradFill.gsLst.Length - 1].scrgbClr, gradFill.gsLst[gradFill.gsLst.Length - 1].srgbClr, gradFill.gsLst[gradFill.gsLst.Length - 1].sysClr, OSS);

            // The first stop wins. If it resolves to nothing the last stop is used, and if neither
            // resolves the result falls back to white.
            if (firstColor.HasValue)
                return firstColor;
            else if (lastColor.HasValue)
                return lastColor;
            else
                return Color.White;
        }
        else if (blipFill != null && blipFill.blip != null && imageRelationDatasIndexes != null && imageRelationDatasIndexes.Count > 0)
        {
            // An image fill cannot become one color, so white stands in for it. This applies only
            // when the blip exists and the image index table holds entries.
            return Color.White;
        }
        else if (noFill != null)
        {
            // Color.Empty marks a fill that is explicitly empty, so callers can tell it apart from
            // null, which means no recognized fill.
            return Color.Empty;
        }

        return null;
    }

    /// <summary>
    /// Wraps a color in a solid fill expressed as an sRGB color.
    /// </summary>
    private static CT_SolidColorFillProperties CreateSolidFill(Color val)
    {
        CT_SolidColorFillProperties result = new CT_SolidColorFillProperties();

        result.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(val);

        return result;
    }
}
