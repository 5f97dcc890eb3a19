/*
 * Converts a sheet's drawing objects and image cells into DrawingML two-cell anchors for an Excel
 * export. ExcelGetShapes is the entry point: it first gathers one anchor per convertible PSShape
 * on the sheet, then one per image cell that renders at a usable size. Both passes share a single
 * running drawing id, which starts at 2, and a shared blips list that is passed on to the fill
 * helpers. CreateShapeAnchor maps a shape's position, rotation, geometry, outline, fill, shadow
 * and text onto the XML shape, and returns null for any shape it cannot or will not export.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4 {
    /// <summary>
    /// Returns false and adds nothing when any anchor list is null or when bit 32 of SaveFlags is
    /// set. Only twoCellAnchors is filled. The absolute and one-cell lists are checked but never
    /// added to. startValue is passed by ref so that image-cell ids continue after the shape ids.
    /// </summary>
    public bool ExcelGetShapes(short sheetIndex, List<CT_AbsoluteAnchor> absoluteAnchors, List<CT_OneCellAnchor> oneCellAnchors, List<CT_TwoCellAnchor> twoCellAnchors, List<Blip> blips)
    {
        if (absoluteAnchors == null || oneCellAnchors == null || twoCellAnchors == null) {
            return false;
        }
        if (((int)SaveFlags & 32) == 32) {
            return false;
        }
        int startValue = 2;
        twoCellAnchors.AddRange(GetSheetShapeAnchors(sheetIndex, ref startValue, blips));
        twoCellAnchors.AddRange(GetImageCellAnchors(sheetIndex, ref startValue, blips));
        return true;
    }

    /// <summary>
    /// Uses the control's sheet at sheetIndex when a control is present, and otherwise the single
    /// sheetView. Only PSShape elements are considered. nextId is advanced for every PSShape, even
    /// when CreateShapeAnchor returns null, so a skipped shape still uses up an id.
    /// </summary>
    private CT_TwoCellAnchor[] GetSheetShapeAnchors(short sheetIndex, ref int nextId, List<Blip> blips)
    {
        SheetView sheet;
        if (spreadControl != null) {
            sheet = spreadControl.Sheets[(int)sheetIndex];
        }
        else {
            sheet = sheetView;
        }
        List<CT_TwoCellAnchor> list = new List<CT_TwoCellAnchor>();
        Elements containedObjects = sheet.DrawingContainer.ContainedObjects;
        for (int i = 0; i < containedObjects.Count; i++) {
            PSShape shape;
            if ((shape = (containedObjects[i] as PSShape)) != null) {
                CT_TwoCellAnchor item;
                if ((item = CreateShapeAnchor(sheet, shape, nextId++, blips)) != null) {
                    list.Add(item);
                }
            }
        }
        return list.ToArray();
    }

    private CT_TwoCellAnchor CreateShapeAnchor(SheetView sheet, PSShape shape, int id, List<Blip> blips)
    {
        if (shape == null) {
            return null;
        }
        ST_ShapeType? shapeType = null;
        // The && short-circuits, so shapeType stays null for custom-geometry shapes. A shape that
        // is neither custom geometry nor mapped to a preset type is dropped.
        if (!IsCustomGeometryShape(shape) && !(shapeType = GetShapeType2(shape)).HasValue) {
            return null;
        }
        bool isLine = shape is LineShape;
        CT_TwoCellAnchor twoCellAnchor = new CT_TwoCellAnchor();
        // Moving and sizing with cells gives twoCell, moving only gives oneCell, and anything else
        // gives absolute.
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
        float angle = shape.RotationAngle + (float)rotationCorrection;
        // Custom and line shapes take their bounds from the path, which already carries any
        // rotation, so only preset shapes get the flip and rotation handling below.
        if (IsCustomGeometryShape(shape) || isLine) {
            bounds = ((shape.Shape != null) ? (shape.Shape as GraphicsPath).GetBounds() : shape.OriginalBounds);
        }
        else {
            bounds = shape.OriginalBounds;
            // Each flip mirrors the angle. For example, 30 becomes 330 with one flip, and returns
            // to 30 with both flips.
            if (shape.FlipVertical) {
                angle = 360f - angle;
            }
            if (shape.FlipHorizontal) {
                angle = 360f - angle;
            }
            // Wraps the angle into the range 0 to 360, so -30 becomes 330 and 400 becomes 40.
            while (angle < 0f || angle > 360f) {
                if (angle < 0f) {
                    angle += 360f;
                }
                if (angle > 360f) {
                    angle -= 360f;
                }
            }
            if (ExcelGeometryHelper.ShouldSwapBounds(angle)) {
                ExcelGeometryHelper.RotateBounds(90f, ref bounds);
            }
            if (90 == rotationCorrection || 270 == rotationCorrection) {
                ExcelGeometryHelper.RotateBounds(rotationCorrection, ref bounds);
            }
        }
        int row = 0;
        int column = 0;
        double rowOffset;
        double columnOffset;
        bool shiftColumns = HasSaveFlag2();
        bool shiftRows = HasSaveFlag4();
        twoCellAnchor.from = new CT_Marker2();
        // True when bit 8 of saveFlags is set, or when both bits of mask 136 are set.
        bool optimized = (((int)saveFlags & 8) == 8) || (((int)saveFlags & 136) == 136);
        ShapeAnchor cellAnchor = null;
        bool anchorFound = false;
        // A stored cell anchor is only looked up for unrotated shapes. Rotated shapes always fall
        // through to ComputeCellSpan on the adjusted bounds.
        if (shape.RotationAngle == 0f) {
            sheet.DrawingContainer.GetCellAnchor(shape, DefaultColumnWidth, DefaultRowHeight, out cellAnchor, out anchorFound);
        }
        if (cellAnchor != null) {
            row = cellAnchor.FromRow;
            rowOffset = cellAnchor.FromRowOffset;
            column = cellAnchor.FromColumn;
            columnOffset = cellAnchor.FromColumnOffset;
        }
        else if (!ComputeCellSpan(sheet, bounds.Left, bounds.Top, ref row, ref column, out rowOffset, out columnOffset, optimized, saveFlags, shape, true)) {
            return null;
        }
        // When the header flags are set, the marker is shifted past the header rows or columns, so
        // header cells count as sheet cells in the output.
        twoCellAnchor.from.row = row + (shiftRows ? sheet.ColumnHeader.RowCount : 0);
        twoCellAnchor.from.col = column + (shiftColumns ? sheet.RowHeader.ColumnCount : 0);
        // Converts the offsets to EMUs: the value is multiplied by 914400 (EMUs per inch) and then
        // divided by the row or column factor.
        twoCellAnchor.from.rowOff = (long)(rowOffset * 914400.0 / RowEmuFactor);
        twoCellAnchor.from.colOff = (long)(columnOffset * 914400.0 / ColumnEmuFactor);
        twoCellAnchor.to = new CT_Marker2();
        // The stored end cell is used only when the container reports an end anchor. Otherwise the
        // end is measured from the start cell.
        if (cellAnchor != null && sheet.DrawingContainer.HasEndAnchor(shape)) {
            row = cellAnchor.ToRow;
            rowOffset = cellAnchor.ToRowOffset;
            column = cellAnchor.ToColumn;
            columnOffset = cellAnchor.ToColumnOffset;
        }
        else {
            float width = bounds.Width;
            float height = bounds.Height;
            // The start offset is added to the extent, capped at the start cell's size. For
            // example, a width of 100, an offset of 10 and a column width of 64 give 110.
            width += Math.Min(sheet.GetColumnWidth(column), (float)columnOffset);
            bool isRowFiltered = sheet.IsRowHiddenByFilter(row);
            bool isRowHidden = sheet.GetRowVisibleInverse(row, false);
            int defaultRowHeight;
            // A row past the sheet's row count is measured as 20 high.
            if (row >= sheet.RowCount) {
                defaultRowHeight = 20;
            }
            else {
                defaultRowHeight = ((isRowFiltered && isRowHidden && !optimized) ? sheet.GetRowHeightInternal(row, false) : sheet.GetRowHeightInternal(row, true));
            }
            height += Math.Min(defaultRowHeight, (float)rowOffset);
            // row and column still hold the start cell here, so ComputeCellSpan walks from there
            // by width and height and overwrites them with the end cell and offsets.
            if (!ComputeCellSpan(sheet, width, height, ref row, ref column, out rowOffset, out columnOffset, optimized, saveFlags, shape, false)) {
                return null;
            }
        }
        twoCellAnchor.to.row = row + (shiftRows ? sheet.ColumnHeader.RowCount : 0);
        twoCellAnchor.to.col = column + (shiftColumns ? sheet.RowHeader.ColumnCount : 0);
        twoCellAnchor.to.rowOff = (long)(rowOffset * 914400.0 / RowEmuFactor);
        twoCellAnchor.to.colOff = (long)(columnOffset * 914400.0 / ColumnEmuFactor);
        // Anchors past Excel's limits of 1048576 rows or 16384 columns are dropped.
        if (twoCellAnchor.from.row > 1048576L || twoCellAnchor.from.col > 16384L || twoCellAnchor.to.row > 1048576L || twoCellAnchor.to.col > 16384L) {
            return null;
        }
        CT_Shape2 xmlShape = (CT_Shape2)(twoCellAnchor.Item = new CT_Shape2());
        xmlShape.nvSpPr = new CT_ShapeNonVisual1();
        xmlShape.nvSpPr.cNvPr = new CT_NonVisualDrawingProps();
        xmlShape.nvSpPr.cNvPr.id = (uint)id;
        xmlShape.nvSpPr.cNvPr.name = shape.Name;
        xmlShape.nvSpPr.cNvSpPr = new CT_NonVisualDrawingShapeProps();
        xmlShape.spPr = new CT_ShapeProperties();
        xmlShape.spPr.xfrm = new CT_Transform2D();
        xmlShape.spPr.xfrm.off = new CT_Point2D();
        // xfrm repeats the shape's own position and size, converted to EMUs with the same factors
        // that the markers use.
        xmlShape.spPr.xfrm.off.x = (long)((double)shape.Left * 914400.0 / ColumnEmuFactor);
        xmlShape.spPr.xfrm.off.y = (long)((double)shape.Top * 914400.0 / RowEmuFactor);
        xmlShape.spPr.xfrm.ext = new CT_PositiveSize2D();
        xmlShape.spPr.xfrm.ext.cx = (long)((double)shape.Width * 914400.0 / ColumnEmuFactor);
        xmlShape.spPr.xfrm.ext.cy = (long)((double)shape.Height * 914400.0 / RowEmuFactor);
        // When bit 1073741824 is set, the shape's properties are written through SerializeProps.
        // The resulting XML is placed as the inner XML of a PSShape element, inside an extension
        // that uses the same namespace URI.
        if (((int)saveFlags & 1073741824) != 0) {
            CT_OfficeArtExtensionList extensionList = new CT_OfficeArtExtensionList();
            CT_OfficeArtExtension[] array = new CT_OfficeArtExtension[1];
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement xmlElement = xmlDocument.CreateElement("PSShape", "http://schemas.grapecity.com/office/spreadsheet/2018/main");
            using (StringWriter stringWriter = new StringWriter()) {
                using (XmlTextWriter writer = new XmlTextWriter(stringWriter)) {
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
            // Only preset, non-line shapes get a rotation, in 60000ths of a degree. Because of the
            // modulo, an angle of exactly 360 is written as 0.
            xmlShape.spPr.xfrm.rot = ((int)(angle % 360f * 60000f));
        }
        GraphicsPath graphicsPath = (shape.Shape != null) ? (shape.Shape as GraphicsPath) : shape.OriginalGraphicsPath;
        // Custom geometry is written only when the shape has a path. A custom shape without a path
        // falls to the else branch and gets a preset geometry with no prst value set.
        if (!shapeType.HasValue && IsCustomGeometryShape(shape) && graphicsPath != null) {
            xmlShape.spPr.custGeom = new CT_CustomGeometry2D();
            xmlShape.spPr.custGeom.ahLst = new CT_XYAdjustHandle[0];
            xmlShape.spPr.custGeom.avLst = new CT_GeomGuide[0];
            xmlShape.spPr.custGeom.cxnLst = new CT_ConnectionSite[0];
            xmlShape.spPr.custGeom.gdLst = new CT_GeomGuide[0];
            xmlShape.spPr.custGeom.pathLst = ConvertGraphicsPath(graphicsPath, shape.Left, shape.Top, shape.Width, shape.Height);
            xmlShape.spPr.custGeom.rect = new CT_GeomRect();
            // The text rectangle is set to the geometry's l, t, r and b guides, so it spans the
            // whole shape box.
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
                // For a line, the direction of the first segment sets the flips. For example,
                // points (50,0) then (10,20) have a falling X, which gives flipH, and a rising Y,
                // which leaves flipV false.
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
        // TextShape outlines are not written here. They become the text's outline in the run
        // properties further down.
        if (shape.ShapeOutlineThickness > 0f && !(shape is TextShape)) {
            xmlShape.spPr.ln = new CT_LineProperties();
            // An empty color and a fully transparent black are both written as a line with no
            // fill.
            if (shape.ShapeOutlineColor == Color.Empty || shape.ShapeOutlineColor == Color.FromArgb(0, 0, 0, 0)) {
                xmlShape.spPr.ln.noFill = new CT_NoFillProperties();
            }
            else {
                xmlShape.spPr.ln.solidFill = CreateSolidFill(shape.ShapeOutlineColor);
            }
            xmlShape.spPr.ln.prstDash = ToPresetLineDashProperties(shape.ShapeOutlineStyle);
            if (shape is LineShape) {
                xmlShape.spPr.ln.headEnd = ToLineEndProperties(((LineShape)shape).StartCap);
                xmlShape.spPr.ln.tailEnd = ToLineEndProperties(((LineShape)shape).EndCap);
            }
            else {
                // Non-line shapes get explicit none line ends rather than omitted ones.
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
            // The outline width uses the column factor for its EMU conversion.
            xmlShape.spPr.ln.w = (int)(shape.ShapeOutlineThickness * 914400f / ColumnEmuFactor);
        }
        // Camera shapes are dropped only after the XML has been built. Their id has already been
        // consumed by the caller.
        if (shape is SpreadCameraShape) {
            return null;
        }
        // Fill precedence: the picture, then the background image, then a gradient. Solid or no
        // fill is used only when none of these produced anything.
        if (shape.Picture != null) {
            xmlShape.spPr.blipFill = CreateImageBlipFill(shape.Picture, blips);
        }
        else if (shape.BackgroundImage != null) {
            xmlShape.spPr.blipFill = CreatePictureBlipFill(shape.BackgroundImage, blips);
        }
        if (xmlShape.spPr.blipFill == null) {
            xmlShape.spPr.gradFill = ToOfficeGradientFill(shape.Gradient);
        }
        if (xmlShape.spPr.blipFill == null && xmlShape.spPr.gradFill == null) {
            // A TextShape's back color is its text color, used further down, so the shape body
            // itself is left unfilled.
            if (shape.BackColor.Equals(Color.Empty) || shape is TextShape) {
                xmlShape.spPr.noFill = new CT_NoFillProperties();
            }
            else {
                xmlShape.spPr.solidFill = CreateSolidFill(shape.BackColor);
                if (shape.AlphaBlendBackColor < byte.MaxValue && shape.BackColor != Color.Transparent) {
                    xmlShape.spPr.solidFill.srgbClr.alpha = new CT_PositiveFixedPercentage[1];
                    xmlShape.spPr.solidFill.srgbClr.alpha[0] = new CT_PositiveFixedPercentage();
                    // Alpha is in thousandths of a percent. For example, an alpha of 128 gives 128
                    // / 255 * 100000 = 50196.
                    xmlShape.spPr.solidFill.srgbClr.alpha[0].val = (int)((double)shape.AlphaBlendBackColor / 255.0 * 100000.0);
                }
            }
        }
        if (shape.ShadowDirection != ShadowDirection.None) {
            xmlShape.spPr.effectLst = new CT_EffectList();
            xmlShape.spPr.effectLst.outerShdw = new CT_OuterShadowEffect();
            xmlShape.spPr.effectLst.outerShdw.rotWithShape = false;
            // The shadow color takes its alpha from AlphaBlendShadowColor, not from ShadowColor.
            Color color = Color.FromArgb(shape.AlphaBlendShadowColor, shape.ShadowColor);
            xmlShape.spPr.effectLst.outerShdw.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(color);
            xmlShape.spPr.effectLst.outerShdw.dist = (long)(GetShadowDistance(shape.ShadowDirection, shape.ShadowOffsetX, shape.ShadowOffsetY) * 914400f / ColumnEmuFactor);
            // The helper's angle is in degrees, and it is scaled to 60000ths of a degree.
            xmlShape.spPr.effectLst.outerShdw.dir = GetShadowAngle(shape.ShadowDirection, shape.ShadowOffsetX, shape.ShadowOffsetY) * 60000;
        }
        if (!(shape is LineShape)) {
            HorizontalAlignment horizontalAlignment = shape.AlignHorz;
            VerticalAlignment verticalAlignment = shape.AlignVert;
            // The alignments are adjusted in place for the text orientation before they are mapped
            // to the anchor and the paragraph alignment.
            MapAlignmentsForOrientation(shape.TextOrientation, ref horizontalAlignment, ref verticalAlignment);
            xmlShape.txBody = new CT_TextBody();
            xmlShape.txBody.bodyPr = new CT_TextBodyProperties();
            xmlShape.txBody.bodyPr.rtlColSpecified = true;
            xmlShape.txBody.bodyPr.rtlCol = false;
            xmlShape.txBody.bodyPr.anchorSpecified = true;
            xmlShape.txBody.bodyPr.anchor = ToTextAnchoringType(verticalAlignment);
            xmlShape.txBody.bodyPr.vertSpecified = true;
            xmlShape.txBody.bodyPr.vert = ToTextVerticalType(shape.TextOrientation);
            xmlShape.txBody.bodyPr.wrapSpecified = true;
            // This wrap setting is overridden to square below for the two vertical orientations.
            xmlShape.txBody.bodyPr.wrap = ((shape.TextWrap || shape.TextOrientation == TextOrientation.RotateFarEast) ? ST_TextWrappingType.square : ST_TextWrappingType.none);
            if (shape.TextOrientation != TextOrientation.VerticalFarEast90 && shape.TextOrientation != TextOrientation.VerticalNear90) {
                xmlShape.txBody.bodyPr.vertOverflowSpecified = true;
                xmlShape.txBody.bodyPr.vertOverflow = ST_TextVertOverflowType.clip;
                xmlShape.txBody.bodyPr.horzOverflowSpecified = true;
                xmlShape.txBody.bodyPr.horzOverflow = ST_TextHorzOverflowType.clip;
            }
            if (!(shape is TextShape)) {
                xmlShape.txBody.bodyPr.upright = true;
            }
            // The vertical orientations also drop the top and bottom insets to 0 and keep no
            // overflow clipping.
            if (shape.TextOrientation == TextOrientation.VerticalFarEast90 || shape.TextOrientation == TextOrientation.VerticalNear90) {
                xmlShape.txBody.bodyPr.wrap = ST_TextWrappingType.square;
                xmlShape.txBody.bodyPr.tInsSpecified = true;
                xmlShape.txBody.bodyPr.tIns = 0;
                xmlShape.txBody.bodyPr.bInsSpecified = true;
                xmlShape.txBody.bodyPr.bIns = 0;
            }
            if (shape is TextShape) {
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
            // A shape without a font is written as 8.25 pt Microsoft Sans Serif.
            if (font == null) {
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
            // The size is written in hundredths of a point, so 8.25 pt becomes 825.
            characterProperties.sz = (int)(font.SizeInPoints * 100f);
            characterProperties.lang = "en-US";
            // A TextShape paints its glyphs with BackColor, while other shapes use ForeColor.
            Color textColor = (shape is TextShape) ? shape.BackColor : shape.ForeColor;
            characterProperties.solidFill = CreateSolidFill(textColor);
            if (shape is TextShape && shape.ShapeOutlineThickness > 0f) {
                characterProperties.ln = new CT_LineProperties();
                characterProperties.ln.solidFill = CreateSolidFill(shape.ShapeOutlineColor);
                characterProperties.ln.prstDash = ToPresetLineDashProperties(shape.ShapeOutlineStyle);
                characterProperties.ln.wSpecified = true;
                characterProperties.ln.w = (int)(shape.ShapeOutlineThickness * 914400f / ColumnEmuFactor);
            }
            // With no text, the character properties still go out as end-of-paragraph properties,
            // so the shape keeps its font settings.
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
        // The lock state is written only when bit 1073741824 is set. The print state is always
        // written.
        if (((int)SaveFlags & 1073741824) != 0) {
            twoCellAnchor.clientData.fLocksWithSheet = shape.Locked;
        }
        twoCellAnchor.clientData.fPrintsWithSheet = shape.CanPrint;
        return twoCellAnchor;
    }

    /// <summary>
    /// Joined shapes and the listed shape classes are treated as custom geometry: they are exported
    /// from their graphics path instead of as a preset type.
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
    /// Builds one anchor per image cell that renders larger than 1 by 1 pixel, continuing the
    /// shared drawing id counter.
    /// </summary>
    private CT_TwoCellAnchor[] GetImageCellAnchors(short sheetIndex, ref int nextId, List<Blip> blips)
    {
        List<CT_TwoCellAnchor> list = new List<CT_TwoCellAnchor>();
        SheetView sheet;
        if (spreadControl != null) {
            sheet = spreadControl.Sheets[(int)sheetIndex];
        }
        else {
            sheet = sheetView;
        }
        ArrayList imageCells = CollectImageCellData(sheet);
        bool shiftColumns = HasSaveFlag2();
        bool shiftRows = HasSaveFlag4();
        int rowHeaderColumns = sheet.RowHeader.ColumnCount;
        int columnHeaderRows = sheet.ColumnHeader.RowCount;
        for (int i = 0; i < imageCells.Count; i++) {
            // Each entry from CollectImageCellData is an object array with the row at index 0, the
            // column at index 1 and the image at index 3. Index 2 is not read here.
            int row = (int)((object[])imageCells[i])[0];
            int column = (int)((object[])imageCells[i])[1];
            Image image = (Image)((object[])imageCells[i])[3];
            int imageWidth = 0;
            int imageHeight = 0;
            int cellWidth = 0;
            int cellHeight = 0;
            int defaultedWidth = 0;
            int defaultedHeight = 0;
            int rowSize = 0;
            int columnSize = 0;
            CellRange spanCell = sheet.GetSpanCell(row, column);
            ImageCellType imageCellType;
            // Spans are summed only when this cell is the span's top-left cell. Any other cell is
            // measured as a single row and column.
            if (spanCell != null && spanCell.Row == row && spanCell.Column == column) {
                for (int j = spanCell.Row; j < spanCell.Row + spanCell.RowCount; j++) {
                    rowSize = sheet.Models.RowAxis.GetSize(sheet.GetModelRowFromViewRow(j));
                    cellHeight += rowSize;
                    // The defaulted sums count zero-size rows as 20 and zero-size columns as 60.
                    // They replace the real size only when the whole real total is 0. For example,
                    // two hidden rows give 0, which becomes 40.
                    defaultedHeight += ((rowSize == 0) ? 20 : rowSize);
                }
                for (int k = spanCell.Column; k < spanCell.Column + spanCell.ColumnCount; k++) {
                    columnSize = sheet.Models.ColumnAxis.GetSize(sheet.GetModelColumnFromViewColumn(k));
                    cellWidth += columnSize;
                    defaultedWidth += ((columnSize == 0) ? 60 : columnSize);
                }
            }
            else {
                columnSize = sheet.Models.ColumnAxis.GetSize(sheet.GetModelColumnFromViewColumn(column));
                rowSize = sheet.Models.RowAxis.GetSize(sheet.GetModelRowFromViewRow(row));
                cellWidth = columnSize;
                cellHeight = rowSize;
                defaultedWidth = ((columnSize == 0) ? 60 : columnSize);
                defaultedHeight = ((rowSize == 0) ? 20 : rowSize);
            }
            imageCellType = sheet.GetRenderer(row, column) as ImageCellType;
            if (cellWidth == 0) {
                cellWidth = defaultedWidth;
            }
            if (cellHeight == 0) {
                cellHeight = defaultedHeight;
            }
            if (imageCellType != null) {
                // Normal uses the image's own size, while Stretch and Tile fill the cell less 1
                // pixel. Any other style leaves the size at 0, so the cell is skipped.
                switch (imageCellType.Style) {
                case RenderStyle.Normal:
                    imageWidth = image.Width;
                    imageHeight = image.Height;
                    break;
                case RenderStyle.Stretch:
                case RenderStyle.Tile:
                    imageWidth = cellWidth - 1;
                    imageHeight = cellHeight - 1;
                    break;
                case RenderStyle.Zoom: {
                    double widthRatio = (double)cellWidth / (double)image.Width;
                    double heightRatio = (double)cellHeight / (double)image.Height;
                    // Zoom keeps the aspect ratio by using the smaller ratio. For example, a
                    // 100x50 cell and a 200x50 image give a scale of 0.5 and a size of 99x24.
                    double scale = Math.Min(widthRatio, heightRatio);
                    imageWidth = (int)((double)image.Width * scale) - 1;
                    imageHeight = (int)((double)image.Height * scale) - 1;
                    break;
                }
                }
            }
            if (imageWidth > 1 && imageHeight > 1) {
                ICellType cellType = imageCellType;
                CT_TwoCellAnchor twoCellAnchor = null;
                if (cellType is ImageCellType) {
                    ShapeAnchor anchorBounds = ComputeAnchorBounds(sheet, row, column, spanCell, imageWidth, imageHeight);
                    // The header shifts are applied to both ends of the computed bounds, matching
                    // the shape markers.
                    if (shiftRows) {
                        anchorBounds.FromRow += columnHeaderRows;
                        anchorBounds.ToRow += columnHeaderRows;
                    }
                    if (shiftColumns) {
                        anchorBounds.FromColumn += rowHeaderColumns;
                        anchorBounds.ToColumn += rowHeaderColumns;
                    }
                    // Ids are advanced past any existing shape already named "ImageCell" plus the
                    // id. This is checked in the worksheet drawing when the enhanced engine
                    // feature is on, and with GetShape otherwise.
                    if (sheet.RalraNo.Features.EnhancedShapeEngine) {
                        while (((IShapes)((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Drawing)["ImageCell" + nextId.ToString(CultureInfo.InvariantCulture)] != null) {
                            nextId++;
                        }
                    }
                    else {
                        while (sheet.GetShape("ImageCell" + nextId.ToString(CultureInfo.InvariantCulture)) != null) {
                            nextId++;
                        }
                    }
                    twoCellAnchor = CreateImageAnchor(sheet, anchorBounds, (ImageCellType)cellType, image, imageWidth, imageHeight, nextId, blips);
                    // The id is advanced after every created anchor attempt, even when
                    // CreateImageAnchor returns null.
                    nextId++;
                }
                if (twoCellAnchor != null) {
                    list.Add(twoCellAnchor);
                }
            }
        }
        return list.ToArray();
    }
}
