/*
 * Turns one sheet shape into a DrawingML two-cell anchor for an Excel export, or returns null so
 * the caller leaves the shape out. BuildShapeAnchor first decides between free-form geometry
 * (IsCustomGeometryShape) and a preset type, then works out the rotation angle and bounds, with
 * GetShapeRotationCorrection adding a fixed turn for some shapes. FitRangeToBounds is then called
 * twice: once to place the top-left corner in a cell, and once to walk from that cell to the
 * bottom-right corner. After that come the transform, geometry, outline, fill, shadow, text body
 * and client data, in that order. The exporter's saveFlags field decides the header shifts, the
 * optimized row-height mode, an extension holding the shape's own serialized properties, and the
 * lock flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using Color = System.Drawing.Color;
using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;
using VerticalAlignment = FarPoint.Win.VerticalAlignment;

internal partial class SpreadExcelExporter
{
    /// <summary>
    /// The DrawingML two-cell anchor of a shape of the sheet (not a chart): the cells under its
    /// corners, its transform, geometry (preset or free-form path), outline, fill, shadow and
    /// text. Returns null for a shape Excel cannot hold (no preset type, a camera shape, or an
    /// anchor past the sheet's limits).
    /// </summary>
    private CT_TwoCellAnchor BuildShapeAnchor(SheetView sheet, PSShape shape, int id, List<Blip> blips)
    {
        // A null shape gives the same null result as an unsupported one.
        if (shape == null) {
            return null;
        }
        ST_ShapeType? shapeType = null;
        // Custom-geometry shapes skip the preset lookup, so shapeType stays null for them; the
        // geometry choice further down depends on that. Any other shape without a preset type is
        // dropped.
        if (!IsCustomGeometryShape(shape) && !(shapeType = GetPresetShapeType(shape)).HasValue) {
            return null;
        }
        bool isLine = shape is LineShape;
        CT_TwoCellAnchor twoCellAnchor = new CT_TwoCellAnchor();
        // Move and size gives twoCell, move only gives oneCell, and anything else, including size
        // without move, gives absolute.
        if (shape.DynamicMove && shape.DynamicSize) {
            twoCellAnchor.editAs = ST_EditAs.twoCell;
        }
        else if (shape.DynamicMove) {
            twoCellAnchor.editAs = ST_EditAs.oneCell;
        }
        else {
            twoCellAnchor.editAs = ST_EditAs.absolute;
        }
        int rotationCorrection = GetShapeRotationCorrection(shape);
        RectangleF bounds;
        // For example, a six-sided shape turned 30 degrees gets an angle of 120.
        float angle = shape.RotationAngle + (float)rotationCorrection;
        if (IsCustomGeometryShape(shape) || isLine) {
            // Free-form shapes and lines take their bounds from the drawn path when there is one,
            // and are not mirrored or turned here.
            bounds = ((shape.Shape != null) ? (shape.Shape as GraphicsPath).GetBounds() : shape.OriginalBounds);
        }
        else {
            bounds = shape.OriginalBounds;
            // Each flip mirrors the angle to 360 - a, so both flips together cancel out: 30
            // becomes 330 and then 30 again.
            if (shape.FlipVertical) {
                angle = 360f - angle;
            }
            if (shape.FlipHorizontal) {
                angle = 360f - angle;
            }
            // Brings the angle into 0..360, for example -30 to 330 and 400 to 40; exactly 360 is
            // left as it is.
            while (angle < 0f || angle > 360f) {
                if (angle < 0f) {
                    angle += 360f;
                }
                if (angle > 360f) {
                    angle -= 360f;
                }
            }
            // For an angle RotationMath treats as sideways, the bounds are turned by 90 degrees
            // before they are mapped to cells.
            if (RotationMath.IsSidewaysAngle(angle)) {
                RotationMath.RotateBounds(90f, ref bounds);
            }
            // The six-sided correction of 90 turns the bounds once more, on top of any sideways
            // turn above.
            if (90 == rotationCorrection || 270 == rotationCorrection) {
                RotationMath.RotateBounds(rotationCorrection, ref bounds);
            }
        }
        int row = 0;
        int column = 0;
        double rowOffset;
        double columnOffset;
        // When custom headers are saved, marker columns move right by the row header's column
        // count and marker rows move down by the column header's row count.
        bool shiftColumns = (saveFlags & ExcelSaveFlags.SaveCustomRowHeaders) == ExcelSaveFlags.SaveCustomRowHeaders;
        bool shiftRows = (saveFlags & ExcelSaveFlags.SaveCustomColumnHeaders) == ExcelSaveFlags.SaveCustomColumnHeaders;
        twoCellAnchor.from = new CT_Marker2();
        // Both tests hold only when the 8 bit is set, so optimized follows that bit. It is passed
        // to FitRangeToBounds and also picks the row height read for filtered rows below.
        bool optimized = (((int)saveFlags & 8) == 8) || (((int)saveFlags & 136) == 136);
        // The anchor cells are found from the shape's bounds on the sheet (the grid keeps no
        // separate cell anchor for a shape).
        if (!FitRangeToBounds(sheet, bounds.Left, bounds.Top, ref row, ref column, out rowOffset, out columnOffset, optimized, saveFlags, shape, true)) {
            // A start corner that cannot be placed on the sheet drops the shape.
            return null;
        }
        // For example, with one column-header row and SaveCustomColumnHeaders set, grid row 0 is
        // written as row 1.
        twoCellAnchor.from.row = row + (shiftRows ? sheet.ColumnHeader.RowCount : 0);
        twoCellAnchor.from.col = column + (shiftColumns ? sheet.RowHeader.ColumnCount : 0);
        // Offsets become EMU: the row offset is divided by PixelsPerInch and the column offset by
        // ColumnWidthScale. The transform and the outline width below use the same scaling.
        twoCellAnchor.from.rowOff = (long)(rowOffset * EmuPerInch / PixelsPerInch);
        twoCellAnchor.from.colOff = (long)(columnOffset * EmuPerInch / ColumnWidthScale);
        twoCellAnchor.to = new CT_Marker2();
        {
            // row and column still hold the start cell, and the second fit walks the size from
            // there. The size therefore grows by the start offset, capped at that cell's size: a
            // width of 100 with an offset of 10 in a 64-wide column becomes 110.
            float width = bounds.Width;
            float height = bounds.Height;
            width += Math.Min(sheet.GetColumnWidth(column), (float)columnOffset);
            bool isRowFiltered = sheet.IsRowFilteredOut(row);
            bool isRowHidden = sheet.GetRowVisibleForFilter(row, false);
            int defaultRowHeight;
            // A start row past RowCount has no height to read, so 20 is used.
            if (row >= sheet.RowCount) {
                defaultRowHeight = 20;
            }
            else {
                // A filtered-out row in non-optimized mode reads its height with false as the
                // second argument; every other row reads it with true.
                defaultRowHeight = ((isRowFiltered && isRowHidden && !optimized) ? sheet.GetRowHeightInternal(row, false) : sheet.GetRowHeightInternal(row, true));
            }
            height += Math.Min(defaultRowHeight, (float)rowOffset);
            if (!FitRangeToBounds(sheet, width, height, ref row, ref column, out rowOffset, out columnOffset, optimized, saveFlags, shape, false)) {
                return null;
            }
        }
        twoCellAnchor.to.row = row + (shiftRows ? sheet.ColumnHeader.RowCount : 0);
        twoCellAnchor.to.col = column + (shiftColumns ? sheet.RowHeader.ColumnCount : 0);
        twoCellAnchor.to.rowOff = (long)(rowOffset * EmuPerInch / PixelsPerInch);
        twoCellAnchor.to.colOff = (long)(columnOffset * EmuPerInch / ColumnWidthScale);
        // Excel sheets hold at most 1,048,576 rows and 16,384 columns; markers beyond those
        // numbers drop the shape.
        if (twoCellAnchor.from.row > 1048576L || twoCellAnchor.from.col > 16384L || twoCellAnchor.to.row > 1048576L || twoCellAnchor.to.col > 16384L) {
            return null;
        }
        // The new shape becomes the anchor's Item, and xmlShape is a typed alias to it.
        CT_Shape2 xmlShape = (CT_Shape2)(twoCellAnchor.Item = new CT_Shape2());
        xmlShape.nvSpPr = new CT_ShapeNonVisual1();
        xmlShape.nvSpPr.cNvPr = new CT_NonVisualDrawingProps();
        xmlShape.nvSpPr.cNvPr.id = (uint)id;
        xmlShape.nvSpPr.cNvPr.name = shape.Name;
        xmlShape.nvSpPr.cNvSpPr = new CT_NonVisualDrawingShapeProps();
        xmlShape.spPr = new CT_ShapeProperties();
        xmlShape.spPr.xfrm = new CT_Transform2D();
        xmlShape.spPr.xfrm.off = new CT_Point2D();
        // The transform uses the shape's own left, top, width and height, not the adjusted bounds
        // used for the markers, with the same per-axis scaling as the offsets.
        xmlShape.spPr.xfrm.off.x = (long)((double)shape.Left * EmuPerInch / ColumnWidthScale);
        xmlShape.spPr.xfrm.off.y = (long)((double)shape.Top * EmuPerInch / PixelsPerInch);
        xmlShape.spPr.xfrm.ext = new CT_PositiveSize2D();
        xmlShape.spPr.xfrm.ext.cx = (long)((double)shape.Width * EmuPerInch / ColumnWidthScale);
        xmlShape.spPr.xfrm.ext.cy = (long)((double)shape.Height * EmuPerInch / PixelsPerInch);
        // When the 1073741824 bit is set, the shape's properties are written as XML into an
        // extension under the namespace below; the same bit controls the lock flag at the end.
        if (((int)saveFlags & 1073741824) != 0) {
            CT_OfficeArtExtensionList extensionList = new CT_OfficeArtExtensionList();
            CT_OfficeArtExtension[] array = new CT_OfficeArtExtension[1];
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement xmlElement = xmlDocument.CreateElement("PSShape", "http://schemas.grapecity.com/office/spreadsheet/2018/main");
            using (StringWriter stringWriter = new StringWriter()) {
                using (XmlTextWriter writer = new XmlTextWriter(stringWriter)) {
                    // The writer is disposed before the text is read, so its output is flushed;
                    // InnerXml then parses that text, so it has to be well-formed.
                    shape.SerializeProps(writer);
                }
                xmlElement.InnerXml = stringWriter.ToString();
            }
            array[0] = new CT_OfficeArtExtension();
            array[0].uri = "http://schemas.grapecity.com/office/spreadsheet/2018/main";
            array[0].Any = xmlElement;
            extensionList.ext = array;
            xmlShape.spPr.extLst = extensionList;
        }
        if (!IsCustomGeometryShape(shape) && !isLine) {
            // DrawingML measures rotation in 60000ths of a degree, so 45 becomes 2,700,000; the %
            // maps 360 to 0. Free-form shapes and lines get no rotation here.
            xmlShape.spPr.xfrm.rot = ((int)(angle % 360f * 60000f));
        }
        // The path comes from Shape if set, otherwise from OriginalGraphicsPath. It is used for
        // the free-form geometry and for a line's direction.
        GraphicsPath graphicsPath = (shape.Shape != null) ? (shape.Shape as GraphicsPath) : shape.OriginalGraphicsPath;
        // A free-form shape without a path falls through to prstGeom, and prst is set there only
        // when a preset type exists.
        if (!shapeType.HasValue && IsCustomGeometryShape(shape) && graphicsPath != null) {
            xmlShape.spPr.custGeom = new CT_CustomGeometry2D();
            xmlShape.spPr.custGeom.avLst = new CT_GeomGuide[0];
            xmlShape.spPr.custGeom.gdLst = new CT_GeomGuide[0];
            xmlShape.spPr.custGeom.pathLst = ConvertGraphicsPath(graphicsPath, shape.Left, shape.Top, shape.Width, shape.Height);
            xmlShape.spPr.custGeom.rect = new CT_GeomRect();
            // l, t, r and b are DrawingML's built-in guides for the shape's edges, so text gets
            // the whole shape box.
            xmlShape.spPr.custGeom.rect.r = "r";
            xmlShape.spPr.custGeom.rect.l = "l";
            xmlShape.spPr.custGeom.rect.t = "t";
            xmlShape.spPr.custGeom.rect.b = "b";
        }
        else {
            xmlShape.spPr.prstGeom = new CT_PresetGeometry2D();
            if (shapeType.HasValue) {
                xmlShape.spPr.prstGeom.prst = (ST_ShapeType)shapeType;
            }
            xmlShape.spPr.prstGeom.avLst = new CT_GeomGuide[0];
        }
        if (!IsCustomGeometryShape(shape)) {
            if (isLine) {
                // A line's flips follow the order of its first two path points: drawn right to
                // left gives flipH, bottom to top gives flipV. The path must therefore have at
                // least two points.
                if (graphicsPath.PathPoints[1].X < graphicsPath.PathPoints[0].X) {
                    xmlShape.spPr.xfrm.flipH = true;
                }
                if (graphicsPath.PathPoints[1].Y < graphicsPath.PathPoints[0].Y) {
                    xmlShape.spPr.xfrm.flipV = true;
                }
            }
            else {
                xmlShape.spPr.xfrm.flipH = shape.FlipHorizontal;
                xmlShape.spPr.xfrm.flipV = shape.FlipVertical;
            }
        }
        // Text shapes get no shape outline; their outline is drawn on the characters further down.
        if (shape.ShapeOutlineThickness > 0f && !(shape is FarPoint.Win.Spread.DrawingSpace.TextShape)) {
            xmlShape.spPr.ln = new CT_LineProperties();
            // An empty or fully transparent colour gives an unfilled line, but the dash style and
            // width are still written.
            if (shape.ShapeOutlineColor == Color.Empty || shape.ShapeOutlineColor == Color.FromArgb(0, 0, 0, 0)) {
                xmlShape.spPr.ln.noFill = new CT_NoFillProperties();
            }
            else {
                xmlShape.spPr.ln.solidFill = CreateSolidFill(shape.ShapeOutlineColor);
            }
            xmlShape.spPr.ln.prstDash = FromDashStyle(shape.ShapeOutlineStyle);
            if (shape is LineShape) {
                // Only lines carry caps, mapped to line ends; other shapes state explicitly that
                // they have no ends.
                xmlShape.spPr.ln.headEnd = FromLineCap(((LineShape)shape).StartCap);
                xmlShape.spPr.ln.tailEnd = FromLineCap(((LineShape)shape).EndCap);
            }
            else {
                CT_LineEndProperties headEnd = new CT_LineEndProperties();
                headEnd.type = ST_LineEndType.none;
                headEnd.typeSpecified = true;
                xmlShape.spPr.ln.headEnd = headEnd;
                CT_LineEndProperties tailEnd = new CT_LineEndProperties();
                tailEnd.type = ST_LineEndType.none;
                tailEnd.typeSpecified = true;
                xmlShape.spPr.ln.tailEnd = tailEnd;
            }
            xmlShape.spPr.ln.wSpecified = true;
            xmlShape.spPr.ln.w = (int)(shape.ShapeOutlineThickness * EmuPerInch / ColumnWidthScale);
        }
        // Camera shapes are rejected after the geometry is built but before the fill steps, so no
        // image is added to blips for them.
        if (shape is SpreadCameraShape) {
            return null;
        }
        // Fill precedence: Picture, then BackgroundImage, then gradient, then a solid fill or no
        // fill.
        if (shape.Picture != null) {
            xmlShape.spPr.blipFill = CreateBlipFillFromImage(shape.Picture, blips);
        }
        else if (shape.BackgroundImage != null) {
            xmlShape.spPr.blipFill = CreatePictureBlipFill(shape.BackgroundImage, blips);
        }
        if (xmlShape.spPr.blipFill == null) {
            xmlShape.spPr.gradFill = ConvertGradientToXml(shape.Gradient);
        }
        if (xmlShape.spPr.blipFill == null && xmlShape.spPr.gradFill == null) {
            // Text shapes get no shape fill, because their BackColor is used as the text colour.
            if (shape.BackColor.Equals(Color.Empty) || shape is FarPoint.Win.Spread.DrawingSpace.TextShape) {
                xmlShape.spPr.noFill = new CT_NoFillProperties();
            }
            else {
                xmlShape.spPr.solidFill = CreateSolidFill(shape.BackColor);
                // Alpha is in thousandths of a percent: 128 gives 128 / 255 * 100000 = 50196 after
                // truncation, written with invariant digits.
                if (shape.AlphaBlendBackColor < byte.MaxValue && shape.BackColor != Color.Transparent) {
                    xmlShape.spPr.solidFill.srgbClr.alpha = new CT_PositiveFixedPercentage[1];
                    xmlShape.spPr.solidFill.srgbClr.alpha[0] = new CT_PositiveFixedPercentage();
                    xmlShape.spPr.solidFill.srgbClr.alpha[0].val = ((int)((double)shape.AlphaBlendBackColor / 255.0 * 100000.0)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
        if (shape.ShadowDirection != ShadowDirection.None) {
            xmlShape.spPr.effectLst = new CT_EffectList();
            xmlShape.spPr.effectLst.outerShdw = new CT_OuterShadowEffect();
            xmlShape.spPr.effectLst.outerShdw.rotWithShape = false;
            Color color = Color.FromArgb(shape.AlphaBlendShadowColor, shape.ShadowColor);
            xmlShape.spPr.effectLst.outerShdw.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(color);
            // Distance is scaled like widths, and the direction in degrees is scaled to 60000ths,
            // so 45 becomes 2,700,000.
            xmlShape.spPr.effectLst.outerShdw.dist = (long)(GetShadowDistance(shape.ShadowDirection, shape.ShadowOffsetX, shape.ShadowOffsetY) * EmuPerInch / ColumnWidthScale);
            xmlShape.spPr.effectLst.outerShdw.dir = GetShadowAngle(shape.ShadowDirection, shape.ShadowOffsetX, shape.ShadowOffsetY) * 60000;
        }
        // Lines get no text body.
        if (!(shape is LineShape)) {
            HorizontalAlignment horizontalAlignment = shape.AlignHorz;
            VerticalAlignment verticalAlignment = shape.AlignVert;
            // The alignment is adjusted for the text orientation before it sets the anchor and the
            // paragraph alignment.
            NormalizeRotatedAlignment(shape.TextOrientation, ref horizontalAlignment, ref verticalAlignment);
            xmlShape.txBody = new CT_TextBody();
            xmlShape.txBody.bodyPr = new CT_TextBodyProperties();
            xmlShape.txBody.bodyPr.rtlColSpecified = true;
            xmlShape.txBody.bodyPr.rtlCol = false;
            xmlShape.txBody.bodyPr.anchorSpecified = true;
            xmlShape.txBody.bodyPr.anchor = ToTextAnchoringType(verticalAlignment);
            xmlShape.txBody.bodyPr.vertSpecified = true;
            xmlShape.txBody.bodyPr.vert = ToTextVerticalType(shape.TextOrientation);
            xmlShape.txBody.bodyPr.wrapSpecified = true;
            // Top-down text always wraps; both vertical orientations are forced to square wrap
            // further down as well.
            xmlShape.txBody.bodyPr.wrap = ((shape.TextWrap || shape.TextOrientation == TextOrientation.TextTopDown) ? ST_TextWrappingType.square : ST_TextWrappingType.none);
            // Overflow is clipped on both axes except for the two vertical orientations.
            if (shape.TextOrientation != TextOrientation.TextVertical && shape.TextOrientation != TextOrientation.TextVerticalFlipped) {
                xmlShape.txBody.bodyPr.vertOverflowSpecified = true;
                xmlShape.txBody.bodyPr.vertOverflow = ST_TextVertOverflowType.clip;
                xmlShape.txBody.bodyPr.horzOverflowSpecified = true;
                xmlShape.txBody.bodyPr.horzOverflow = ST_TextHorzOverflowType.clip;
            }
            if (!(shape is FarPoint.Win.Spread.DrawingSpace.TextShape)) {
                xmlShape.txBody.bodyPr.upright = true;
            }
            // Vertical text also has its top and bottom insets set to zero.
            if (shape.TextOrientation == TextOrientation.TextVertical || shape.TextOrientation == TextOrientation.TextVerticalFlipped) {
                xmlShape.txBody.bodyPr.wrap = ST_TextWrappingType.square;
                xmlShape.txBody.bodyPr.tInsSpecified = true;
                xmlShape.txBody.bodyPr.tIns = 0;
                xmlShape.txBody.bodyPr.bInsSpecified = true;
                xmlShape.txBody.bodyPr.bIns = 0;
            }
            if (shape is FarPoint.Win.Spread.DrawingSpace.TextShape) {
                xmlShape.txBody.bodyPr.prstTxWarp = new CT_PresetTextShape();
                xmlShape.txBody.bodyPr.prstTxWarp.prst = ST_TextShapeType.textPlain;
            }
            xmlShape.txBody.lstStyle = new CT_TextListStyle();
            xmlShape.txBody.p = new CT_TextParagraph[1];
            xmlShape.txBody.p[0] = new CT_TextParagraph();
            xmlShape.txBody.p[0].pPr = new CT_TextParagraphProperties();
            xmlShape.txBody.p[0].pPr.algnSpecified = true;
            xmlShape.txBody.p[0].pPr.algn = ToTextAlignType(horizontalAlignment);
            CT_TextCharacterProperties characterProperties = new CT_TextCharacterProperties();
            Font font = shape.Font;
            if (font == null) {
                // With no font on the shape, 8.25 pt Microsoft Sans Serif is used.
                font = (font = new Font("Microsoft Sans Serif", 8.25f));
            }
            if (font.Bold) {
                characterProperties.bSpecified = true;
                characterProperties.b = true;
            }
            if (font.Italic) {
                characterProperties.iSpecified = true;
                characterProperties.i = true;
            }
            if (font.Underline) {
                characterProperties.uSpecified = true;
                characterProperties.u = ST_TextUnderlineType.sng;
            }
            if (font.Strikeout) {
                characterProperties.strikeSpecified = true;
                characterProperties.strike = ST_TextStrikeType.sngStrike;
            }
            characterProperties.latin = new CT_TextFont();
            characterProperties.latin.typeface = font.Name;
            characterProperties.szSpecified = true;
            // Size is stored in hundredths of a point, so 8.25 pt becomes 825.
            characterProperties.sz = (int)(font.SizeInPoints * 100f);
            characterProperties.lang = "en-US";
            // A text shape's BackColor becomes its text colour, and its outline goes on the
            // characters when the thickness is positive.
            Color textColor = (shape is FarPoint.Win.Spread.DrawingSpace.TextShape) ? shape.BackColor : shape.ForeColor;
            characterProperties.solidFill = CreateSolidFill(textColor);
            if (shape is FarPoint.Win.Spread.DrawingSpace.TextShape && shape.ShapeOutlineThickness > 0f) {
                characterProperties.ln = new CT_LineProperties();
                characterProperties.ln.solidFill = CreateSolidFill(shape.ShapeOutlineColor);
                characterProperties.ln.prstDash = FromDashStyle(shape.ShapeOutlineStyle);
                characterProperties.ln.wSpecified = true;
                characterProperties.ln.w = (int)(shape.ShapeOutlineThickness * EmuPerInch / ColumnWidthScale);
            }
            // With empty text there is no run, so the character settings go on endParaRPr and the
            // paragraph still carries the font; otherwise a single run holds the whole text.
            if (string.IsNullOrEmpty(shape.Text)) {
                xmlShape.txBody.p[0].endParaRPr = characterProperties;
            }
            else {
                xmlShape.txBody.p[0].r = new CT_RegularTextRun[1];
                xmlShape.txBody.p[0].r[0] = new CT_RegularTextRun();
                xmlShape.txBody.p[0].r[0].rPr = characterProperties;
                xmlShape.txBody.p[0].r[0].t = shape.Text;
            }
        }
        twoCellAnchor.clientData = new CT_AnchorClientData();
        if (((int)saveFlags & 1073741824) != 0) {
            // The lock state is written only with the 1073741824 bit, while the print flag is
            // always written.
            twoCellAnchor.clientData.fLocksWithSheet = shape.Locked;
        }
        twoCellAnchor.clientData.fPrintsWithSheet = shape.CanPrint;
        return twoCellAnchor;
    }

    /// <summary>
    /// True for joined shapes and for the listed shape types, which are exported as free-form paths
    /// instead of presets. BuildShapeAnchor checks this several times to choose the bounds,
    /// rotation, geometry and flip handling.
    /// </summary>
    private static bool IsCustomGeometryShape(PSShape shape)
    {
        if (shape.IsJoinedShape) {
            return true;
        }
        if (shape is XShape || shape is EditorCalloutShape || shape is CheckmarkShape || shape is ChevronShape || shape is CaptionBalloonShape || shape is CustomShape || shape is CurvedArrowShape || shape is SquareCaptionBalloonShape || shape is ArcShape || shape is LightningBoltShape || shape is LineShape2) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The extra rotation of a shape whose drawing starts turned: 90 for a six-sided shape.
    /// </summary>
    private static int GetShapeRotationCorrection(PSShape shape)
    {
        // Every other shape, including ones that are not MultiSideShape, gets 0. The 90 is added
        // to the angle and also turns the bounds once more in BuildShapeAnchor.
        MultiSideShape multiSide = shape as MultiSideShape;
        return (multiSide != null && multiSide.Sides == 6) ? 90 : 0;
    }
}
