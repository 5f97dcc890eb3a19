/*
 * Turns one parsed DrawingML anchor object (connector, picture, plain shape, group, or a graphic
 * frame wrapped in alternate content) into a Spread drawing shape on the target sheet. The type
 * test picks a shape class and collects geometry, properties, style, text and fill data. A shared
 * tail then places and sizes the shape from the cell markers, or from group transforms when there
 * are none. It then applies rotation, flips, theme-based line, fill, font and shadow, and text.
 * Groups recurse into their children with null markers and push themselves on a shared stack,
 * which the children read for coordinate mapping and property inheritance.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;
using VerticalAlignment = FarPoint.Win.VerticalAlignment;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Returns true when the object was added or was skipped on purpose (charts, duplicate camera
    /// tools, unknown shape extensions, groups, or when EnhancedShapeEngine is on). Returns false
    /// when no shape could be made: missing geometry, an unsupported type, or an anchor ending
    /// before the first usable row or column. When a group recurses into its children it passes
    /// groupLeft and groupTop; shapeLeft and shapeTop stay at -1, which means "read the offset from
    /// the shape's own xfrm".
    /// </summary>
    private bool AddDrawingObject(short sheetIndex, CT_OfficeStyleSheet theme, object drawingObject, ST_EditAs editAs, CT_AnchorClientData clientData, CT_Marker2 fromMarker, CT_Marker2 toMarker, List<CT_GroupShape1> groupStack, List<FarPoint.Excel.Blip> blips, Hashtable imageCache, int groupLeft = -1, int groupTop = -1, int shapeLeft = -1, int shapeTop = -1)
    {
        SheetView view;
        if (this.spreadControl != null)
        {
            // With the enhanced engine enabled, nothing is imported here and the object counts as
            // handled.
            if (this.spreadControl.Features.EnhancedShapeEngine)
            {
                return true;
            }
            // With a control, the sheet is found by index; without one, the exporter's active
            // sheet is used and sheetIndex only keys the camera-tool cache below.
            view = this.spreadControl.Sheets[sheetIndex];
        }
        else
        {
            view = this.activeSheet;
        }
        // isOut becomes the return value; it stays false unless a branch or the final add step
        // sets it.
        bool isOut = false;
        int left = 0;
        int top = 0;
        PSShape shape = null;
        string name = null;
        ST_ShapeType? shapeType = null;
        CT_ShapeProperties spPr = null;
        CT_ShapeStyle style = null;
        CT_TextBody txBody = null;
        CT_BlipFillProperties blipFill = null;
        CT_Path2D[] pathLst = null;
        CT_GeomRect rect = null;
        // Filled in by CreateShapeForType for presets that need a fixed quarter turn; only 90 and
        // 270 trigger the bounds rotation further down.
        int presetRotation = 0;
        bool isPicture = false;
        XmlElement psShapeElement = null;
        // Runs before any type checks, so the sheet is grown even for objects that end up skipped;
        // group children pass a null toMarker here.
        this.EnsureSheetSize(view, toMarker);
        // Only the first choice is considered, and only when its first object is a graphic frame;
        // any other alternate content keeps its wrapper type, matches no branch below and yields
        // false.
        if (drawingObject is AlternateContent)
        {
            AlternateContentChoice[] choice = (drawingObject as AlternateContent).Choice;
            if (((choice.Length != 0) && (choice[0].AnyObjects.Length != 0)) && (choice[0].AnyObjects[0] is CT_GraphicalObjectFrame))
            {
                drawingObject = (CT_GraphicalObjectFrame) choice[0].AnyObjects[0];
            }
        }
        // Connectors, pictures and shapes share one rule: with xfrm present, a preset geometry
        // picks a concrete shape class, a custom geometry gives a CustomShape built later from
        // pathLst, and neither gives false.
        if (drawingObject is CT_Connector1)
        {
            CT_Connector1 connector = (CT_Connector1) drawingObject;
            if ((connector.spPr != null) && (connector.spPr.xfrm != null))
            {
                if (connector.spPr.prstGeom != null)
                {
                    // presetRotation is passed by ref because some preset types are drawn as a
                    // rotated version of another shape class.
                    shape = CreateShapeForType(connector.spPr.prstGeom.prst, ref presetRotation);
                    shapeType = new ST_ShapeType?(connector.spPr.prstGeom.prst);
                }
                else
                {
                    if (connector.spPr.custGeom == null)
                    {
                        return false;
                    }
                    shape = new CustomShape();
                    pathLst = connector.spPr.custGeom.pathLst;
                    rect = connector.spPr.custGeom.rect;
                }
                if ((connector.nvCxnSpPr != null) && (connector.nvCxnSpPr.cNvPr != null))
                {
                    name = connector.nvCxnSpPr.cNvPr.name;
                }
                spPr = connector.spPr;
                style = connector.style;
                if (spPr.blipFill != null)
                {
                    blipFill = spPr.blipFill;
                }
            }
        }
        else if (drawingObject is CT_GraphicalObjectFrame)
        {
            // Charts are only recognised when one of the two open-flag bits is set; with neither
            // set, a graphic frame creates no shape and the call returns false.
            bool loadCharts = (((int)this.openFlags & 0x800) == 0x800) || (((int)this.openFlags & 0x200) == 0x200);
            if (loadCharts)
            {
                CT_GraphicalObjectFrame frame = (CT_GraphicalObjectFrame) drawingObject;
                if (((frame.graphic != null) && (frame.graphic.graphicData != null)) && ((frame.graphic.graphicData.Any != null) && (frame.graphic.graphicData.Any.Length != 0)))
                {
                    XmlElement chartElement;
                    for (int i = 0; i < frame.graphic.graphicData.Any.Length; i++)
                    {
                        chartElement = frame.graphic.graphicData.Any[i];
                        // The first graphicData element whose local name is "chart", in any case,
                        // makes the frame count as handled without a shape; other frames fall
                        // through and return false.
                        if (chartElement.LocalName.ToLower() == "chart")
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else if (drawingObject is CT_GroupShape1)
        {
            CT_GroupShape1 groupShape = (CT_GroupShape1) drawingObject;
            // The group stays on the shared stack while its children are processed, so each child
            // sees all enclosing groups from outermost (index 0) to innermost; the pop after the
            // loop must match this push.
            groupStack.Add(groupShape);
            if (groupShape.Items != null)
            {
                int anchorLeft;
                int anchorTop;
                // The anchor's pixel position is handed to every child as groupLeft/groupTop,
                // replacing the group's own xfrm offset when the child maps its coordinates.
                this.ComputeAnchorBounds(sheetIndex, fromMarker, toMarker, out anchorTop, out anchorLeft);
                for (int j = 0; j < groupShape.Items.Length; j++)
                {
                    // Children get null markers, which sends them down the group-transform
                    // positioning path; their individual results are ignored.
                    this.AddDrawingObject(sheetIndex, theme, groupShape.Items[j], editAs, clientData, null, null, groupStack, blips, imageCache, anchorLeft, anchorTop, -1, -1);
                }
            }
            groupStack.RemoveAt(groupStack.Count - 1);
            // A group reports success even when none of its children produced a shape.
            isOut = true;
        }
        else if (drawingObject is CT_Picture1)
        {
            CT_Picture1 picture = (CT_Picture1) drawingObject;
            if (((picture != null) && (picture.nvPicPr != null)) && (picture.nvPicPr.cNvPicPr != null))
            {
                if (((picture.nvPicPr.cNvPicPr.extLst != null) && (picture.nvPicPr.cNvPicPr.extLst.ext != null)) && (picture.nvPicPr.cNvPicPr.extLst.ext.Length > 0))
                {
                    CT_OfficeArtExtension[] extensions = picture.nvPicPr.cNvPicPr.extLst.ext;
                    for (int k = 0; k < extensions.Length; k++)
                    {
                        if (extensions[k].objData is CT_CameraTool)
                        {
                            CT_CameraTool tool = extensions[k].objData as CT_CameraTool;
                            // cachedValues holds, per sheet index, the spids of camera tools
                            // already imported, so that each camera tool is made into a shape only
                            // once per sheet.
                            List<string> cameraIds = this.cachedValues[sheetIndex] as List<string>;
                            if (cameraIds == null)
                            {
                                cameraIds = new List<string>();
                                this.cachedValues.Add(sheetIndex, cameraIds);
                            }
                            // A camera tool whose spid was seen before is treated as handled and
                            // produces no second shape.
                            if (!string.IsNullOrEmpty(tool.spid) && cameraIds.Contains(tool.spid))
                            {
                                return true;
                            }
                            // A usable cell range becomes a live camera shape; an empty range or
                            // one containing "#REF!" degrades to a plain rectangle that still
                            // takes the picture's bounds and image.
                            if (!(string.IsNullOrEmpty(tool.cellRange) || tool.cellRange.Contains("#REF!")))
                            {
                                shape = new SpreadCameraShape(tool.cellRange, true);
                            }
                            else
                            {
                                shape = new RectangleShape();
                            }
                            if (!string.IsNullOrEmpty(tool.spid))
                            {
                                cameraIds.Add(tool.spid);
                            }
                            // Only the first camera-tool extension is used. If the extension list
                            // has no camera tool at all, shape stays null and the picture returns
                            // false.
                            break;
                        }
                    }
                }
                else if ((picture.blipFill != null) && (picture.blipFill.blip != null))
                {
                    // An ordinary embedded picture is drawn as a rectangle whose Picture is set
                    // from the blip later.
                    shape = new RectangleShape();
                }
                else
                {
                    return false;
                }
            }
            else if ((picture.spPr != null) && (picture.spPr.xfrm != null))
            {
                if (picture.spPr.prstGeom != null)
                {
                    shape = CreateShapeForType(picture.spPr.prstGeom.prst, ref presetRotation);
                    shapeType = new ST_ShapeType?(picture.spPr.prstGeom.prst);
                }
                else
                {
                    if (picture.spPr.custGeom == null)
                    {
                        return false;
                    }
                    shape = new CustomShape();
                    pathLst = picture.spPr.custGeom.pathLst;
                    rect = picture.spPr.custGeom.rect;
                }
            }
            if ((picture.nvPicPr != null) && (picture.nvPicPr.cNvPr != null))
            {
                name = picture.nvPicPr.cNvPr.name;
            }
            spPr = picture.spPr;
            style = picture.style;
            blipFill = picture.blipFill;
            // Marks the blip as the shape's main picture rather than a background image; this
            // changes how the fill is applied further down.
            isPicture = true;
        }
        else if (drawingObject is CT_Shape2)
        {
            CT_Shape2 spShape = (CT_Shape2) drawingObject;
            // Any cNvPr extension that carries a raw XML element but no parsed objData, other than
            // a creationId, makes the whole shape count as handled with nothing imported.
            if (((spShape.nvSpPr != null) && (spShape.nvSpPr.cNvPr != null)) && ((spShape.nvSpPr.cNvPr.extLst != null) && (spShape.nvSpPr.cNvPr.extLst.ext != null)))
            {
                int length = spShape.nvSpPr.cNvPr.extLst.ext.Length;
                for (int m = 0; m < length; m++)
                {
                    CT_OfficeArtExtension extension = spShape.nvSpPr.cNvPr.extLst.ext[m];
                    if (((extension.Any != null) && (extension.objData == null)) && !extension.Any.LocalName.Equals("creationId"))
                    {
                        return true;
                    }
                }
            }
            if ((spShape.spPr != null) && (spShape.spPr.xfrm != null))
            {
                if (spShape.spPr.prstGeom != null)
                {
                    shape = CreateShapeForType(spShape.spPr.prstGeom.prst, ref presetRotation);
                    shapeType = new ST_ShapeType?(spShape.spPr.prstGeom.prst);
                }
                else
                {
                    if (spShape.spPr.custGeom == null)
                    {
                        return false;
                    }
                    shape = new CustomShape();
                    pathLst = spShape.spPr.custGeom.pathLst;
                    rect = spShape.spPr.custGeom.rect;
                }
                if ((spShape.nvSpPr != null) && (spShape.nvSpPr.cNvPr != null))
                {
                    name = spShape.nvSpPr.cNvPr.name;
                }
                spPr = spShape.spPr;
                style = spShape.style;
                txBody = spShape.txBody;
                if (spPr.blipFill != null)
                {
                    blipFill = spPr.blipFill;
                }
                // The custom PSShape extension is only looked for when this open-flag bit is set;
                // the first match by name and namespace is kept and applied after all other
                // settings.
                if ((((long)this.openFlags & 0x40000000L) != 0L) && ((spShape.spPr.extLst != null) && (spShape.spPr.extLst.ext != null)))
                {
                    int extCount = spShape.spPr.extLst.ext.Length;
                    CT_OfficeArtExtension[] spExtensions = spShape.spPr.extLst.ext;
                    for (int n = 0; n < extCount; n++)
                    {
                        XmlElement any = spExtensions[n].Any;
                        if ((any != null) && (any.Name == "PSShape") && (any.NamespaceURI == "http://schemas.grapecity.com/office/spreadsheet/2018/main"))
                        {
                            psShapeElement = any;
                            break;
                        }
                    }
                }
            }
        }
        if (shape != null)
        {
            // Walks enclosing groups from outermost to innermost. Properties are copied into spPr,
            // so the parsed object is changed in place; once a group has filled a property, later
            // groups no longer override it.
            for (int groupIndex = 0;
                (groupStack != null) && (groupIndex < groupStack.Count);
                groupIndex++)
            {
                CT_GroupShape1 group = groupStack[groupIndex];
                // The fill kinds are inherited together: when the shape has none of the five, all
                // five are copied from the first group that has any, including its noFill.
                if ((spPr.noFill == null) 
                  && (spPr.solidFill == null) 
                  && (spPr.pattFill == null) 
                  && (spPr.gradFill == null) 
                  && (spPr.blipFill == null))
                {
                    if (((group.grpSpPr.noFill != null) 
                      || (group.grpSpPr.solidFill != null)) 
                      || ((group.grpSpPr.pattFill != null) 
                      || (group.grpSpPr.gradFill != null)) 
                      || (group.grpSpPr.blipFill != null))
                    {
                        spPr.noFill = group.grpSpPr.noFill;
                        spPr.solidFill = group.grpSpPr.solidFill;
                        spPr.pattFill = group.grpSpPr.pattFill;
                        spPr.gradFill = group.grpSpPr.gradFill;
                        spPr.blipFill = group.grpSpPr.blipFill;
                        if (group.grpSpPr.blipFill != null)
                        {
                            blipFill = group.grpSpPr.blipFill;
                        }
                    }
                }
                if ((spPr.effectLst == null) 
                  && (group.grpSpPr.effectLst != null))
                {
                    spPr.effectLst = group.grpSpPr.effectLst;
                }
                if ((spPr.effectDag == null) 
                  && (group.grpSpPr.effectDag != null))
                {
                    spPr.effectDag = group.grpSpPr.effectDag;
                }
                if ((spPr.scene3d == null) 
                  && (group.grpSpPr.scene3d != null))
                {
                    spPr.scene3d = group.grpSpPr.scene3d;
                }
                if ((spPr.extLst == null) 
                  && (group.grpSpPr.extLst != null))
                {
                    spPr.extLst = group.grpSpPr.extLst;
                }
                if (!spPr.bwModeSpecified 
                  && group.grpSpPr.bwModeSpecified)
                {
                    spPr.bwModeSpecified = true;
                    spPr.bwMode = group.grpSpPr.bwMode;
                }
            }
            // Two positioning paths follow: with both cell markers, the box comes from the sheet's
            // cell geometry; without them (group children), it comes from the shape's xfrm mapped
            // through the group transforms.
            int width = 0;
            int height = 0;
            CellAnchor anchor = null;
            // isValid is never changed here, so only DynamicMove and the rotation decide whether
            // the anchor becomes the shape locator below.
            bool isValid = true;
            if ((fromMarker != null) && (toMarker != null))
            {
                // When the corresponding open flag is set and the sheet is marked in the per-sheet
                // dictionary, marker rows and columns are counted with the header included, so
                // header counts are subtracted to get data coordinates.
                bool skipHeaderRows = (
                  (this.IsOpenFlag8Set() 
                  && this.pendingSheetFlags.ContainsKey(view)) 
                  && this.pendingSheetFlags[view]);
                bool skipHeaderColumns = (
                  (this.IsOpenFlag4Set() 
                  && this.sheetGridFlags.ContainsKey(view)) 
                  && this.sheetGridFlags[view]);
                int startColumn = skipHeaderColumns 
                  ? (fromMarker.col - view.RowHeader.ColumnCount) 
                  : fromMarker.col;
                int startRow = skipHeaderRows 
                  ? (fromMarker.row - view.ColumnHeader.RowCount) 
                  : fromMarker.row;
                int endColumn = skipHeaderColumns 
                  ? (toMarker.col - view.RowHeader.ColumnCount) 
                  : toMarker.col;
                int endRow = skipHeaderRows 
                  ? (toMarker.row - view.ColumnHeader.RowCount) 
                  : toMarker.row;
                // An anchor that ends inside the header area has no part in the data area and is
                // rejected.
                if ((endColumn < 0) 
                  || (endRow < 0))
                {
                    return false;
                }
                // A start that falls inside the header is clamped to the first data cell and its
                // in-cell offset dropped, so the shape starts exactly at the data edge.
                int startColumnOffset = 0;
                if (startColumn < 0)
                {
                    startColumn = 0;
                }
                else
                {
                    // Marker offsets are EMUs (914400 per inch); columns scale by ColumnWidthScale
                    // and rows by PixelsPerInch. For example, colOff 457200 is half an inch,
                    // giving ColumnWidthScale/2 pixels, rounded away from zero.
                    startColumnOffset = (int) Math.Round(
                      (double) (
                      (
                      fromMarker.colOff 
                      * ColumnWidthScale) 
                      / 914400.0), 
                      MidpointRounding.AwayFromZero);
                }
                int startRowOffset = 0;
                if (startRow < 0)
                {
                    startRow = 0;
                }
                else
                {
                    startRowOffset = (int) Math.Round(
                      (double) (
                      (
                      fromMarker.rowOff 
                      * PixelsPerInch) 
                      / 914400.0), 
                      MidpointRounding.AwayFromZero);
                }
                int endColumnOffset = (int) Math.Round(
                  (double) (
                  (
                  toMarker.colOff 
                  * ColumnWidthScale) 
                  / 914400.0), 
                  MidpointRounding.AwayFromZero);
                int endRowOffset = (int) Math.Round(
                  (double) (
                  (
                  toMarker.rowOff 
                  * PixelsPerInch) 
                  / 914400.0), 
                  MidpointRounding.AwayFromZero);
                // Index, Order, ColumnSpanExtra and RowSpanExtra carry the start and end pixel
                // offsets inside their cells; the same anchor object is later reused as the shape
                // locator and for the scroll-range check.
                anchor = new CellAnchor {
                    StartRow = startRow,
                    StartColumn = startColumn,
                    EndRow = endRow,
                    EndColumn = endColumn,
                    Index = startColumnOffset,
                    Order = startRowOffset,
                    ColumnSpanExtra = endColumnOffset,
                    RowSpanExtra = endRowOffset
                };
                bool isLine = shape is LineShape;
                // Lines are flagged separately so the sheet can compute their rectangle
                // differently from filled shapes.
                Rectangle boundingBox = view.DrawingContainer.GetAnchorRectangle(anchor, isLine);
                left = boundingBox.Left;
                top = boundingBox.Top;
                width = boundingBox.Width;
                height = boundingBox.Height;
            }
            else
            {
                // A given shapeLeft or shapeTop is converted from pixels back to EMUs with
                // EmuPerInch and ColumnWidthScale; -1 means the shape's own xfrm offset is used.
                long emuX = (shapeLeft == -1) 
                  ? spPr.xfrm.off.x 
                  : ((long) (
                  (
                  shapeLeft 
                  * SpreadExcelExporter.EmuPerInch) 
                  / ((double) ColumnWidthScale)));
                long emuY = (shapeTop == -1) 
                  ? spPr.xfrm.off.y 
                  : ((long) (
                  (
                  shapeTop 
                  * SpreadExcelExporter.EmuPerInch) 
                  / ((double) ColumnWidthScale)));
                double scaleX = 1.0;
                double scaleY = 1.0;
                // Maps the child offset out through each group from innermost to outermost:
                // subtract chOff, scale by ext/chExt, add the group offset. Example: x 200000,
                // chOff 100000, chExt 400000, ext 200000, off 1000000 gives 100000*0.5+1000000 =
                // 1050000 EMUs.
                for (int index = groupStack.Count - 1; index >= 0; index--)
                {
                    CT_GroupShape1 parentGroup = groupStack[index];
                    // When groupLeft/groupTop are given, that same converted value is used as the
                    // offset at every nesting level instead of each group's own xfrm offset.
                    double groupOffsetX = (groupLeft == -1) 
                      ? parentGroup.grpSpPr.xfrm.off.x 
                      : 
                      (
                      groupLeft 
                      * SpreadExcelExporter.EmuPerInch) 
                      / ((double) ColumnWidthScale);
                    double groupOffsetY = (groupTop == -1) 
                      ? parentGroup.grpSpPr.xfrm.off.y 
                      : 
                      (
                      groupTop 
                      * SpreadExcelExporter.EmuPerInch) 
                      / ((double) ColumnWidthScale);
                    // Assumes chExt is nonzero; a zero child extent gives an infinite or NaN
                    // scale.
                    scaleX = ((double) parentGroup.grpSpPr.xfrm.ext.cx) / ((double) parentGroup.grpSpPr.xfrm.chExt.cx);
                    scaleY = ((double) parentGroup.grpSpPr.xfrm.ext.cy) / ((double) parentGroup.grpSpPr.xfrm.chExt.cy);
                    emuX = (long) 
                      (
                      ((emuX - parentGroup.grpSpPr.xfrm.chOff.x) 
                      * scaleX) 
                      + groupOffsetX);
                    emuY = (long) ((
                      (emuY - parentGroup.grpSpPr.xfrm.chOff.y) 
                      * scaleY) 
                      + groupOffsetY);
                }
                // Converts the mapped EMUs to pixels by truncation. Example: 1050000 EMUs with a
                // scale of 96 gives 110.2, stored as 110.
                left = (int) ((emuX * ColumnWidthScale) / 914400.0);
                top = (int) ((emuY * PixelsPerInch) / 914400.0);
                scaleX = 1.0;
                scaleY = 1.0;
                // The size scale is the product of every group's ext/chExt ratio, so a child in
                // two nested groups each at 0.5 ends up at a quarter of its own extent.
                for (int index = groupStack.Count - 1; index >= 0; index--)
                {
                    CT_GroupShape1 parentGroup = groupStack[index];
                    scaleX = (
                      scaleX 
                      * (((double) parentGroup.grpSpPr.xfrm.ext.cx) 
                      / ((double) parentGroup.grpSpPr.xfrm.chExt.cx)));
                    scaleY = (
                      scaleY 
                      * (((double) parentGroup.grpSpPr.xfrm.ext.cy) 
                      / ((double) parentGroup.grpSpPr.xfrm.chExt.cy)));
                }
                width = (int) ((
                  (
                  spPr.xfrm.ext.cx 
                  * ColumnWidthScale) 
                  * scaleX) 
                  / 914400.0);
                height = (int) ((
                  (
                  spPr.xfrm.ext.cy 
                  * PixelsPerInch) 
                  * scaleY) 
                  / 914400.0);
            }
            RectangleF bounds = new RectangleF((float) left, (float) top, (float) width, (float) height);
            float angle = 0f;
            if (spPr.xfrm != null)
            {
                // DrawingML angles are in 60000ths of a degree, so rot 5400000 gives 90. Each flip
                // mirrors the angle to 360-angle, so 90 with flipH becomes 270, and both flips
                // together restore the original angle.
                angle = spPr.xfrm.rot / 60000f;
                if (spPr.xfrm.flipH)
                {
                    angle = 360f - angle;
                }
                if (spPr.xfrm.flipV)
                {
                    angle = 360f - angle;
                }
                // Normalises the angle into 0..360 inclusive; 360 itself is left as it is.
                while ((angle < 0f) || (angle > 360f))
                {
                    if (angle < 0f)
                    {
                        angle += 360f;
                    }
                    if (angle > 360f)
                    {
                        angle -= 360f;
                    }
                }
            }
            // For angles RotationMath treats as sideways, the box is turned by -90 degrees before
            // the shape is sized from it; the shape is turned by the full angle later.
            if (RotationMath.IsSidewaysAngle(angle))
            {
                RotationMath.RotateBounds(-90f, ref bounds);
            }
            // For presets created with a quarter turn, the box is turned back by that amount
            // first, and the shape's Rotate call below turns it forward again.
            bool isReletive = (90 == presetRotation) || (270 == presetRotation);
            if (isReletive)
            {
                RotationMath.RotateBounds((float) -presetRotation, ref bounds);
            }
            shape.Left = (int) bounds.Left;
            shape.Top = (int) bounds.Top;
            // A zero width or height becomes 1 so that filled shapes keep a drawable size; lines
            // keep 0 because a horizontal or vertical line really has no extent in one direction.
            shape.Width = ((bounds.Width == 0f) && !(shape is LineShape)) 
              ? 1 
              : ((int) bounds.Width);
            shape.Height = ((bounds.Height == 0f) && !(shape is LineShape)) 
              ? 1 
              : ((int) bounds.Height);
            if (shape is ArcShape)
            {
                // Arc shapes are stored with half the box height.
                shape.Height /= 2;
            }
            if (presetRotation != 0)
            {
                shape.Rotate((float) presetRotation);
            }
            if (shape is LightningBoltShape)
            {
                shape.FlipShapeHorizontal();
            }
            if (shape is CustomShape)
            {
                ((CustomShape) shape).Shape = this.BuildGraphicsPath(pathLst, (int) bounds.Left, (int) bounds.Top, (bounds.Width == 0f) 
                  ? 1 
                  : ((int) bounds.Width), (bounds.Height == 0f) 
                  ? 1 
                  : ((int) bounds.Height));
            }
            // Each rotated enclosing group, outermost first, swings the shape's centre around the
            // group's centre and turns the shape by the group angle. The group centre comes from
            // the group's own off and ext, not from parent-mapped coordinates.
            for (int index = 0; index < groupStack.Count; index++)
            {
                CT_GroupShape1 rotatedGroup = groupStack[index];
                if (rotatedGroup.grpSpPr.xfrm.rot != 0)
                {
                    int centerX = (int) ((
                      (
                      rotatedGroup.grpSpPr.xfrm.off.x 
                      + (rotatedGroup.grpSpPr.xfrm.ext.cx 
                      / 2L)) 
                      * ColumnWidthScale) 
                      / 914400.0);
                    int centerY = (int) ((
                      (
                      rotatedGroup.grpSpPr.xfrm.off.y 
                      + (rotatedGroup.grpSpPr.xfrm.ext.cy 
                      / 2L)) 
                      * PixelsPerInch) 
                      / 914400.0);
                    // The shape turns with the group: its centre goes round the group's centre
                    // by the group angle, and the shape turns by the same angle.
                    float groupAngle = ((float) rotatedGroup.grpSpPr.xfrm.rot) / 60000f;
                    double radians = groupAngle * Math.PI / 180.0;
                    double dx = shape.Left + shape.Width / 2.0 - centerX;
                    double dy = shape.Top + shape.Height / 2.0 - centerY;
                    // Standard 2D rotation of the centre offset. Example: group centre (100,100),
                    // shape centre (150,100), group angle 90 degrees: cos 0 and sin 1 move the
                    // centre to (100,150), then half the size is subtracted to get the corner.
                    shape.Left = (int) Math.Round(centerX + dx * Math.Cos(radians) - dy * Math.Sin(radians) - shape.Width / 2.0);
                    shape.Top = (int) Math.Round(centerY + dx * Math.Sin(radians) + dy * Math.Cos(radians) - shape.Height / 2.0);
                    shape.Rotate(groupAngle);
                }
            }
            // The shape's own angle is applied after any group rotations and after the
            // quarter-turn correction.
            shape.Rotate(angle);
            // When the box starts at a negative position, that negative offset is added to the
            // shape's position once more.
            if (bounds.Left < 0f)
            {
                shape.Left += (int) bounds.Left;
            }
            if (bounds.Top < 0f)
            {
                shape.Top += (int) bounds.Top;
            }
            // Flips are applied to the shape itself after rotation; the angle mirroring above only
            // corrected the rotation value.
            if (spPr.xfrm != null)
            {
                if (spPr.xfrm.flipH)
                {
                    shape.FlipShapeHorizontal();
                }
                if (spPr.xfrm.flipV)
                {
                    shape.FlipShapeVertical();
                }
            }
            if (!string.IsNullOrEmpty(name))
            {
                shape.Name = name;
            }
            // twoCell moves and sizes with the cells, oneCell only moves, and absolute does
            // neither; any other value leaves the shape's defaults unchanged.
            switch (editAs)
            {
                case ST_EditAs.twoCell:
                    shape.DynamicMove = true;
                    shape.DynamicSize = true;
                    break;

                case ST_EditAs.oneCell:
                    shape.DynamicMove = true;
                    shape.DynamicSize = false;
                    break;

                case ST_EditAs.absolute:
                    shape.DynamicMove = false;
                    shape.DynamicSize = false;
                    break;
            }
            if (clientData != null)
            {
                // Printing follows the client data always; locking is only copied when the same
                // open-flag bit that enables PSShape import is set.
                shape.CanPrint = clientData.fPrintsWithSheet;
                if (((long)this.openFlags 
                  & 0x40000000L) 
                  != (
                  0L))
                {
                    shape.Locked = clientData.fLocksWithSheet;
                }
            }
            System.Nullable<Color> thColor = null;
            CT_LineProperties lnStyle = null;
            System.Nullable<Color> bkgdColor = null;
            string thFontFamily = null;
            System.Nullable<Color> fntFontColor = null;
            if (((theme != null)
              && (theme.themeElements != null))
              && (style != null))
            {
                // The theme line reference provides both a colour and a line style; idx is
                // 1-based, so idx 2 picks lnStyleLst[1], and idx 0 also takes the first entry.
                if (((style.lnRef != null) 
                  && (theme.themeElements.fmtScheme != null)) 
                  && (theme.themeElements.fmtScheme.lnStyleLst != null))
                {
                    thColor = GetColorFromColorChoice(style.lnRef.hslClr, style.lnRef.prstClr, style.lnRef.schemeClr, style.lnRef.scrgbClr, style.lnRef.srgbClr, style.lnRef.sysClr, theme);
                    if (style.lnRef.idx 
                      == (
                      0))
                    {
                        lnStyle = theme.themeElements.fmtScheme.lnStyleLst[0];
                    }
                    else
                    {
                        lnStyle = theme.themeElements.fmtScheme.lnStyleLst[
                          (
                          (int) style.lnRef.idx) 
                            - 1];
                    }
                }
                // Only the fill reference colour is taken, and only for idx above 0; the theme's
                // fill style list itself is not applied.
                if (((style.fillRef != null) 
                  && (theme.themeElements.fmtScheme != null)) 
                  && ((theme.themeElements.fmtScheme.fillStyleLst != null) 
                  && (style.fillRef.idx 
                  > (
                  0))))
                {
                    bkgdColor = GetColorFromColorChoice(style.fillRef.hslClr, style.fillRef.prstClr, style.fillRef.schemeClr, style.fillRef.scrgbClr, style.fillRef.srgbClr, style.fillRef.sysClr, theme);
                }
                if ((style.fontRef != null) 
                  && (theme.themeElements.fontScheme != null))
                {
                    // Major and minor theme fonts are resolved the same way: latin, then east
                    // Asian, then complex script typeface. Index values other than major and minor
                    // leave the theme font and colour unset.
                    if (style.fontRef.idx 
                      == ST_FontCollectionIndex.major)
                    {
                        if (theme.themeElements.fontScheme.majorFont.latin != null)
                        {
                            thFontFamily = theme.themeElements.fontScheme.majorFont.latin.typeface;
                        }
                        else if (theme.themeElements.fontScheme.majorFont.ea != null)
                        {
                            thFontFamily = theme.themeElements.fontScheme.majorFont.ea.typeface;
                        }
                        else if (theme.themeElements.fontScheme.majorFont.cs != null)
                        {
                            thFontFamily = theme.themeElements.fontScheme.majorFont.cs.typeface;
                        }
                        fntFontColor = GetColorFromColorChoice(style.fontRef.hslClr, style.fontRef.prstClr, style.fontRef.schemeClr, style.fontRef.scrgbClr, style.fontRef.srgbClr, style.fontRef.sysClr, theme);
                    }
                    else if (style.fontRef.idx 
                      == ST_FontCollectionIndex.minor)
                    {
                        if (theme.themeElements.fontScheme.minorFont.latin != null)
                        {
                            thFontFamily = theme.themeElements.fontScheme.minorFont.latin.typeface;
                        }
                        else if (theme.themeElements.fontScheme.minorFont.ea != null)
                        {
                            thFontFamily = theme.themeElements.fontScheme.minorFont.ea.typeface;
                        }
                        else if (theme.themeElements.fontScheme.minorFont.cs != null)
                        {
                            thFontFamily = theme.themeElements.fontScheme.minorFont.cs.typeface;
                        }
                        fntFontColor = GetColorFromColorChoice(style.fontRef.hslClr, style.fontRef.prstClr, style.fontRef.schemeClr, style.fontRef.scrgbClr, style.fontRef.srgbClr, style.fontRef.sysClr, theme);
                    }
                }
            }
            // Three outline cases follow: an explicit ln with theme fallbacks, only a theme line
            // style, or no line at all (thickness 0).
            if (spPr.ln != null)
            {
                System.Nullable<Color> lineColor = GetLineColor(spPr.ln, theme);
                // An explicit line without its own colour takes the theme reference colour first,
                // and the theme line style's colour only when there is no reference colour.
                if (!lineColor.HasValue 
                  && thColor.HasValue)
                {
                    lineColor = thColor;
                }
                else if (!lineColor.HasValue 
                  && (lnStyle != null))
                {
                    lineColor = GetLineColor(lnStyle, theme);
                }
                shape.ShapeOutlineColor = lineColor.HasValue 
                  ? lineColor.GetValueOrDefault() 
                  : Color.Empty;
                if (spPr.ln.wSpecified)
                {
                    // Line width is in EMUs. Example: w 12700 is 1/72 inch, so the thickness
                    // becomes ColumnWidthScale/72 pixels.
                    shape.ShapeOutlineThickness = (float) (
                      (
                      spPr.ln.w 
                      / 914400.0) 
                      * ColumnWidthScale);
                }
                else if ((lnStyle != null) 
                  && lnStyle.wSpecified)
                {
                    shape.ShapeOutlineThickness = (float) (
                      (
                      lnStyle.w 
                      / 914400.0) 
                      * ColumnWidthScale);
                }
                else
                {
                    // Without any width, the outline defaults to 1/36 inch scaled by
                    // ColumnWidthScale.
                    shape.ShapeOutlineThickness = (float) (
                      0.027777777777777776 * ColumnWidthScale);
                }
                System.Nullable<DashStyle> dStyle = ToDashStyle(spPr.ln.prstDash);
                if (!dStyle.HasValue 
                  && (lnStyle != null))
                {
                    dStyle = ToDashStyle(lnStyle.prstDash);
                }
                shape.ShapeOutlineStyle = dStyle.HasValue 
                  ? dStyle.GetValueOrDefault() 
                  : DashStyle.Solid;
                // Arrow heads are only set on line shapes; headEnd becomes the start cap and
                // tailEnd the end cap, and each defaults to NoAnchor when neither the line nor the
                // theme style gives one.
                if (shape is LineShape)
                {
                    System.Nullable<LineCap> startCap = ToLineCap(spPr.ln.headEnd);
                    if (!startCap.HasValue 
                      && (lnStyle != null))
                    {
                        startCap = ToLineCap(lnStyle.headEnd);
                    }
                    ((LineShape) shape).StartCap = startCap.HasValue 
                      ? startCap.GetValueOrDefault() 
                      : LineCap.NoAnchor;
                    System.Nullable<LineCap> endCap = ToLineCap(spPr.ln.tailEnd);
                    if (!endCap.HasValue 
                      && (lnStyle != null))
                    {
                        endCap = ToLineCap(lnStyle.tailEnd);
                    }
                    ((LineShape) shape).EndCap = endCap.HasValue 
                      ? endCap.GetValueOrDefault() 
                      : LineCap.NoAnchor;
                }
            }
            else if (lnStyle != null)
            {
                System.Nullable<Color> outlineColor;
                // A theme style whose solid fill uses the placeholder colour (phClr) takes the
                // colour from the style reference instead of resolving the placeholder.
                if (thColor.HasValue 
                  && (lnStyle.solidFill != null)
                  && (lnStyle.solidFill.schemeClr != null) 
                  && (lnStyle.solidFill.schemeClr.val 
                  == ST_SchemeColorVal.phClr))
                {
                    outlineColor = thColor;
                }
                else
                {
                    outlineColor = GetLineColor(lnStyle, theme);
                }
                shape.ShapeOutlineColor = outlineColor.HasValue 
                  ? outlineColor.GetValueOrDefault() 
                  : Color.Empty;
                if (lnStyle.wSpecified)
                {
                    shape.ShapeOutlineThickness = (float) (
                      (
                      lnStyle.w 
                      / 914400.0) 
                      * ColumnWidthScale);
                }
                else
                {
                    // In this theme-only case a missing width means no visible outline, unlike the
                    // explicit-line case, which falls back to a default thickness.
                    shape.ShapeOutlineThickness = 0f;
                }
                System.Nullable<DashStyle> dashStyle = ToDashStyle(lnStyle.prstDash);
                shape.ShapeOutlineStyle = dashStyle.HasValue 
                  ? dashStyle.GetValueOrDefault() 
                  : DashStyle.Solid;
                if (shape is LineShape)
                {
                    System.Nullable<LineCap> startCap = ToLineCap(lnStyle.headEnd);
                    ((LineShape) shape).StartCap = startCap.HasValue 
                      ? startCap.GetValueOrDefault() 
                      : LineCap.NoAnchor;
                    System.Nullable<LineCap> endCap = ToLineCap(lnStyle.tailEnd);
                    ((LineShape) shape).EndCap = endCap.HasValue 
                      ? endCap.GetValueOrDefault() 
                      : LineCap.NoAnchor;
                }
            }
            else
            {
                shape.ShapeOutlineThickness = 0f;
            }
            if (blipFill != null)
            {
                // For pictures the blip becomes the shape's picture, or a camera shape's cached
                // image when one loads; for other shapes it becomes the background image.
                if (isPicture)
                {
                    int alpha = 0xff;
                    Image image = LoadBlipImage(blipFill, theme, blips, out alpha, imageCache);
                    if (shape is SpreadCameraShape)
                    {
                        if (image != null)
                        {
                            ((SpreadCameraShape) shape).SetCachedImage(image);
                        }
                    }
                    else
                    {
                        shape.Picture = image;
                    }
                }
                else
                {
                    shape.BackgroundImage = CreatePicture(blipFill, theme, blips, imageCache);
                }
            }
            // The fill colour comes from the shape's own fills (possibly inherited from a group
            // above), then from the theme fill reference, and is otherwise Empty.
            System.Nullable<Color> fillColor = GetColorFromFill(spPr.noFill, spPr.solidFill, spPr.pattFill, spPr.gradFill, spPr.blipFill, theme, blips, imageCache);
            if (!fillColor.HasValue 
              && bkgdColor.HasValue)
            {
                fillColor = bkgdColor;
            }
            shape.BackColor = fillColor.HasValue 
              ? fillColor.GetValueOrDefault() 
              : Color.Empty;
            // A gradient is stored in addition to BackColor, which GetColorFromFill derives from
            // the same fill data.
            if (spPr.gradFill != null)
            {
                shape.Gradient = ConvertGradientFromXml(spPr.gradFill, theme);
            }
            if ((spPr.effectLst != null) 
              && (spPr.effectLst.outerShdw 
              != null))
            {
                System.Nullable<Color> shadowColor = GetColorFromColorChoice(spPr.effectLst.outerShdw.hslClr, spPr.effectLst.outerShdw.prstClr, spPr.effectLst.outerShdw.schemeClr, spPr.effectLst.outerShdw.scrgbClr, spPr.effectLst.outerShdw.srgbClr, spPr.effectLst.outerShdw.sysClr, theme);
                if (shadowColor.HasValue)
                {
                    // The shadow colour is split into an opaque RGB colour and a separate alpha
                    // value.
                    shape.ShadowColor = Color.FromArgb(
                      shadowColor.Value.R, 
                      shadowColor.Value.G, 
                      shadowColor.Value.B);
                    shape.AlphaBlendShadowColor = shadowColor.Value.A;
                    float offsetX;
                    float offsetY;
                    // Direction is converted from 60000ths of a degree and distance from EMUs to
                    // pixels; GetRotatedExtent splits the distance into x and y offsets along that
                    // direction. Example: dist 38100 is 1/24 inch.
                    GetRotatedExtent(
                      spPr.effectLst.outerShdw.dir 
                        / 60000, 
                      (float) (
                      (
                      spPr.effectLst.outerShdw.dist 
                        * ColumnWidthScale) 
                        / 914400.0), out offsetX, out offsetY);
                    shape.ShadowOffsetX = offsetX;
                    shape.ShadowOffsetY = offsetY;
                    shape.ShadowDirection = 
                        GetShadowDirectionFromAngle(
                        spPr.effectLst.outerShdw.dir 
                        / 60000);
                }
            }
            if (txBody != null)
            {
                if (txBody.bodyPr != null)
                {
                    if (txBody.bodyPr.anchorSpecified)
                    {
                        shape.AlignVert = ToVerticalAlignment(txBody.bodyPr.anchor);
                    }
                    // Horizontal alignment starts as Left, becomes Center when anchorCtr is set,
                    // and is then overridden by the first paragraph's own alignment when it has
                    // paragraph properties.
                    shape.AlignHorz = HorizontalAlignment.Left;
                    if (txBody.bodyPr.anchorCtrSpecified 
                      && txBody.bodyPr.anchorCtr)
                    {
                        shape.AlignHorz = HorizontalAlignment.Center;
                    }
                    // Only the first paragraph's properties decide alignment for the whole text.
                    if (((txBody.p != null) 
                      && (txBody.p.Length 
                      != 0)) 
                      && (txBody.p.Length 
                      != 0))
                    {
                        CT_TextParagraph[] paragraphs = txBody.p;
                        if (paragraphs[0].pPr != null)
                        {
                            switch (paragraphs[0].pPr.algn)
                            {
                                case ST_TextAlignType.ctr:
                                    shape.AlignHorz = HorizontalAlignment.Center;
                                    break;

                                case ST_TextAlignType.l:
                                    shape.AlignHorz = HorizontalAlignment.Left;
                                    break;

                                case ST_TextAlignType.r:
                                    shape.AlignHorz = HorizontalAlignment.Right;
                                    break;

                                default:
                                    shape.AlignHorz = HorizontalAlignment.Left;
                                    break;
                            }
                        }
                    }
                }
                if (txBody.bodyPr != null)
                {
                    if (txBody.bodyPr.vertSpecified)
                    {
                        // Without an explicit vertical text setting, text is horizontal; wrapping
                        // is on unless a wrap type other than square is given.
                        shape.TextOrientation = ToTextOrientation(txBody.bodyPr.vert);
                    }
                    else
                    {
                        shape.TextOrientation = TextOrientation.TextHorizontal;
                    }
                    if (txBody.bodyPr.wrapSpecified)
                    {
                        shape.TextWrap = 
                            txBody.bodyPr.wrap 
                            == ST_TextWrappingType.square;
                    }
                    else
                    {
                        shape.TextWrap = true;
                    }
                }
                if (((txBody.p != null) 
                  && (txBody.p.Length 
                  != 0)) 
                  && (txBody.p.Length 
                  != 0))
                {
                    if (txBody.p[0] != null)
                    {
                        if (txBody.p[0].pPr != null)
                        {
                            // Alignment is set again from the first paragraph through
                            // ToHorizontalAlignment, with anchorCtr taking precedence. This
                            // assumes bodyPr is present whenever the first paragraph has
                            // properties.
                            shape.AlignHorz = 
                                (
                                txBody.bodyPr.anchorCtrSpecified 
                                && txBody.bodyPr.anchorCtr) 
                                ? HorizontalAlignment.Center 
                                : ToHorizontalAlignment(txBody.p[0].pPr.algn);
                        }
                        // Font and colour for the whole shape come from the first run of the first
                        // paragraph only; later runs contribute text but no formatting.
                        if (((txBody.p[0].r != null) 
                          && (txBody.p[0].r.Length 
                          != 0)) 
                          && ((txBody.p[0].r[0] != null) 
                          && (txBody.p[0].r[0].rPr 
                          != null)))
                        {
                            FontStyle fontStyle = FontStyle.Regular;
                            if ((txBody.p[0].r[0].rPr.bSpecified 
                              && txBody.p[0].r[0].rPr.b))
                            {
                                fontStyle |= FontStyle.Bold;
                            }
                            if ((txBody.p[0].r[0].rPr.iSpecified 
                              && txBody.p[0].r[0].rPr.i))
                            {
                                fontStyle |= FontStyle.Italic;
                            }
                            if (txBody.p[0].r[0].rPr.uSpecified 
                              && (txBody.p[0].r[0].rPr.u 
                              != ST_TextUnderlineType.none))
                            {
                                fontStyle |= FontStyle.Underline;
                            }
                            if ((txBody.p[0].r[0].rPr.strikeSpecified 
                              && (txBody.p[0].r[0].rPr.strike 
                              != 
                                ST_TextStrikeType.noStrike)))
                            {
                                fontStyle |= FontStyle.Strikeout;
                            }
                            string fontName;
                            // Font name lookup order: latin, east Asian, complex script, symbol
                            // typeface, then the theme font, then "Calibri" when everything is
                            // empty.
                            if (txBody.p[0].r[0].rPr.latin 
                              != null)
                            {
                                fontName = txBody.p[0].r[0].rPr.latin.typeface;
                            }
                            else if (txBody.p[0].r[0].rPr.ea != null)
                            {
                                fontName = txBody.p[0].r[0].rPr.ea.typeface;
                            }
                            else if (txBody.p[0].r[0].rPr.cs != null)
                            {
                                fontName = txBody.p[0].r[0].rPr.cs.typeface;
                            }
                            else if (txBody.p[0].r[0].rPr.sym != null)
                            {
                                fontName = txBody.p[0].r[0].rPr.sym.typeface;
                            }
                            else
                            {
                                fontName = thFontFamily;
                            }
                            if (string.IsNullOrEmpty(fontName))
                            {
                                fontName = "Calibri";
                            }
                            System.Nullable<Color> fontColor;
                            // sz is in hundredths of a point, so 1100 gives 11; without a size, no
                            // Font is set and the shape keeps its existing font.
                            if (txBody.p[0].r[0].rPr.szSpecified)
                            {
                                float emSize = 
                                    ((float) 
                                    txBody.p[0].r[0].rPr.sz) 
                                    / 100f;
                                // For these script typefaces the style is replaced with Italic
                                // alone, dropping any bold, underline or strikeout found above.
                                if (((fontName.Equals("Monotype Corsiva") 
                                  || fontName.Equals(
                                  "Brush Script MT")) 
                                  || fontName.Equals("Vivaldi")) 
                                  || fontName.Equals(
                                  "Palace Script MT"))
                                {
                                    fontStyle = FontStyle.Italic;
                                }
                                shape.Font = new Font(fontName, emSize, fontStyle);
                            }
                            fontColor = GetColorFromFill(txBody.p[0].r[0].rPr.noFill, txBody.p[0].r[0].rPr.solidFill, txBody.p[0].r[0].rPr.pattFill, txBody.p[0].r[0].rPr.gradFill, txBody.p[0].r[0].rPr.blipFill, theme, blips, imageCache);
                            if (!fontColor.HasValue 
                              && fntFontColor.HasValue)
                            {
                                fontColor = fntFontColor;
                            }
                            // Text colour falls back from the run fill to the theme font colour
                            // and then to White.
                            shape.ForeColor = fontColor.HasValue 
                              ? fontColor.GetValueOrDefault() 
                              : Color.White;
                        }
                    }
                    StringBuilder builder = new StringBuilder();
                    // Paragraphs are joined with "\n" and their runs concatenated, with empty runs
                    // skipped. Example: paragraphs with runs "A","B" and "C" give "AB\nC".
                    for (int paragraphIndex = 0; paragraphIndex < txBody.p.Length; paragraphIndex++)
                    {
                        if (paragraphIndex != 0)
                        {
                            builder.Append("\n");
                        }
                        for (int runIndex = 0; (txBody.p[paragraphIndex].r != null) 
                          && (runIndex < txBody.p[paragraphIndex].r.Length); runIndex++)
                        {
                            if (!string.IsNullOrEmpty(
                              txBody.p[paragraphIndex].r[runIndex].t))
                            {
                                builder.Append(txBody.p[paragraphIndex].r[runIndex].t);
                            }
                        }
                    }
                    shape.Text = builder.ToString();
                    // Text rendering is only switched on when the PSShape open-flag bit is clear
                    // and there is text.
                    if ((((long)this.openFlags 
                      & 0x40000000L) 
                      == 0L) 
                      && !string.IsNullOrEmpty(
                      shape.Text))
                    {
                        shape.CanRenderText = true;
                    }
                }
                HorizontalAlignment alignHorz = shape.AlignHorz;
                VerticalAlignment alignVert = shape.AlignVert;
                // Alignment is only rewritten when TryRotateAlignment reports a change for the
                // current text orientation.
                if (TryRotateAlignment(shape.TextOrientation, ref alignHorz, ref alignVert))
                {
                    shape.AlignHorz = alignHorz;
                    shape.AlignVert = alignVert;
                }
            }
            if (!(shape is SpreadCameraShape))
            {
                // Regular shapes go through WorkbookWriter.AddShapeUniquely, whose result becomes
                // the return value.
                isOut = WorkbookWriter.AddShapeUniquely(view, shape);
            }
            else
            {
                // Camera shapes are not added to the sheet here; they are collected per sheet name
                // in cameraShapesBySheet and always count as success.
                isOut = true;
                List<SpreadCameraShape> cameraShapes = null;
                if (this.cameraShapesBySheet.ContainsKey(view.SheetName))
                {
                    cameraShapes = (List<SpreadCameraShape>) this.cameraShapesBySheet[view.SheetName];
                }
                else
                {
                    cameraShapes = new List<SpreadCameraShape>();
                    this.cameraShapesBySheet.Add(view.SheetName, cameraShapes);
                }
                cameraShapes.Add((SpreadCameraShape) shape);
            }
            if (isOut)
            {
                // Only unrotated shapes that move with cells get the cell anchor as their locator;
                // group children have a null anchor, so their locator is set to null.
                if ((isValid 
                  && shape.DynamicMove) 
                  && (shape.RotationAngle 
                  == 0f))
                {
                    shape.ShapeLocator = anchor;
                }
                // A visible shape outside the sheet's scrollable range is hidden without raising
                // change notifications; a rotated moving shape first gets a locator recomputed
                // from its bounds.
                if (shape.Visible && !view.DrawingContainer.IsInScrollableRange(shape, anchor))
                {
                    if ((shape.RotationAngle != 0f) 
                      && shape.DynamicMove)
                    {
                        shape.ShapeLocator = 
                            view.DrawingContainer.UpdateShapeCellBounds(shape, anchor);
                    }
                    shape.SetVisibleSilently(false);
                }
            }
            if (psShapeElement != null)
            {
                // The extension element is copied into a new document and read twice with separate
                // readers, first for object properties and then for shape properties. This runs
                // last, so values it carries are applied after everything derived above.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(psShapeElement.OuterXml);
                using (XmlNodeReader reader = new XmlNodeReader(
                    doc.FirstChild))
                {
                    shape.DeserializeObjectProps(reader);
                }
                using (XmlNodeReader reader = new XmlNodeReader(
                    doc.FirstChild))
                {
                    shape.DeserializeShapeProps(reader);
                }
            }
        }
        return isOut;
    }
}
