/*
 * Turns a sheet's cell notes, image cells and drawn shapes into exported shape objects, and places
 * imported shapes back onto a sheet. Each public method first resolves the target sheet: through
 * MapSheetIndex into the control's sheets when a control is attached, otherwise the single
 * sheetView whatever the index. ExcelGetNoteAsShape walks the cells that hold notes, hands each
 * one to AddNoteShapeForCell, and caches the result per sheet in cellAttributes.
 * ExcelGetImageCellAsShape turns the records from CollectImageCellData into picture-filled
 * rectangles sized from row and column extents. ExcelSetShapeList goes the other way, routing
 * camera shapes and deferred shapes into shared per-sheet collections and resetting biffVersion
 * when it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Win;
using Model = FarPoint.Win.Spread.Model;
using DrawingSpace = FarPoint.Win.Spread.DrawingSpace;
using CellType = FarPoint.Win.Spread.CellType;
using Spread = FarPoint.Win.Spread;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter,
	JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3,
	JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless,
	JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3,
	JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7,
	JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading,
	JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport,
	JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Results are cached per sheet in cellAttributes. The first call builds and stores the array,
    /// and later calls return that same array without reading the sheet again, so notes changed
    /// after the first call are not reflected.
    /// </summary>
    public FarPoint.Excel.ExcelShape[] ExcelGetNoteAsShape(int sheet)
    {
        object value = null;
        value = cellAttributes[sheet];
        if (value == null)
        {
            SheetView view = null;
            if (spreadControl != null)
            {
                view = spreadControl.Sheets[MapSheetIndex(sheet)];
            }
            else
            {
                view = sheetView;
            }
            ArrayList list = new ArrayList();
            Model.IOptimizedEnumerationSupport2 enumNotes = null;
            // Only the flat and the grouped data models expose a note enumerator. For any other
            // model enumNotes stays null, and an empty array is built and cached.
            Model.DefaultSheetDataModel flatModel = view.DataModel as Model.DefaultSheetDataModel;
            if (flatModel == null)
            {
                Model.GroupDataModel groupModel = view.DataModel as Model.GroupDataModel;
                if (groupModel != null)
                {
                    enumNotes = groupModel.EnumNotes;
                }
            }
            else
            {
                enumNotes = flatModel.EnumNotes;
            }
            if (enumNotes != null)
            {
                // Passing -1 asks for the first non-empty row or column, and -1 comes back when
                // none are left, so the nested loops visit every cell holding note data in model
                // order.
                int row = enumNotes.NextNonEmptyRow(-1);
                int i;
                while (row != -1)
                {
                    // The enumerator works in model coordinates, while the note, style and cell
                    // lookups in AddNoteShapeForCell use view coordinates, so both pairs are
                    // passed on.
                    var viewRow = view.GetViewRowFromModelRow(row);
                    i = enumNotes.NextNonEmptyColumnInRow(row, -1);
                    while (i != -1)
                    {
                        var viewCol = view.GetViewColumnFromModelColumn(i);
                        AddNoteShapeForCell(view, list, viewRow, viewCol, row, i);
                        i = enumNotes.NextNonEmptyColumnInRow(row, i);
                    }

                    row = enumNotes.NextNonEmptyRow(row);
                }
            }
            // The collected shapes are copied into a typed array, which is empty when no note
            // qualifies, and stored for later calls.
            FarPoint.Excel.ExcelShape[] shapes = (FarPoint.Excel.ExcelShape[])list.ToArray(typeof(FarPoint.Excel.ExcelShape));
            cellAttributes.Add(sheet, shapes);
            return shapes;
        }
        return (FarPoint.Excel.ExcelShape[])value;
    }
    
    /// <summary>
    /// Appends at most one note shape for the cell to sl. r and c are view coordinates used for the
    /// note text, style and cell lookups. modelRow and modelColumn address the notes container and,
    /// unless the save flags say otherwise, the span model.
    /// </summary>
    void AddNoteShapeForCell(SheetView sv, ArrayList sl, int r, int c, int modelRow, int modelColumn)
    {
        string note = sv.GetNote(r, c);
        if (!string.IsNullOrEmpty(note))
        {
            DrawingSpace.Internal.CellNote cellNote = sv.NotesContainer.m_aa(modelRow, modelColumn);
            Spread.NoteStyle noteStyle = sv.GetNoteStyle(r, c);
            // A popup or show-button note may have no stored note object yet, so one is created
            // from the text. Other styles without a stored object produce no shape.
            if ((cellNote == null) && ((noteStyle == FarPoint.Win.Spread.NoteStyle.PopupNote) || (noteStyle == FarPoint.Win.Spread.NoteStyle.ShowButton)))
            {
                cellNote = sv.CreateCellNote(r, c, modelRow, modelColumn, note);
            }
            // A note whose stored row is negative is skipped entirely when the data model is a
            // mapper.
            if (cellNote != null && cellNote.row < 0 && (sv.DataModel is Model.IMapper))
            {
                return;
            }
            int cs = 1;
            int rs = 1;
            Model.ISheetSpanModel span = sv.SpanModel;
            if (span != null)
            {
                // The span model is searched with the view coordinates only when both SaveAsViewed
                // and NoFlatten are set. If either flag is missing, the model coordinates are
                // used.
                bool flag = (saveFlags & (FarPoint.Excel.ExcelSaveFlags.SaveAsViewed | FarPoint.Excel.ExcelSaveFlags.NoFlatten)) == (FarPoint.Excel.ExcelSaveFlags.SaveAsViewed | FarPoint.Excel.ExcelSaveFlags.NoFlatten);
                int modelSearchRow = flag ? r : modelRow;
                int modelSearchColumn = flag ? c : modelColumn;
                // The enumerator yields the spans touching the one-cell range at the search
                // position. The last span seen sets the extent, unless a span that starts earlier
                // ends the loop first.
                System.Collections.IEnumerator en = span.GetEnumerator(modelSearchRow, modelSearchColumn, 1, 1);
                if (en != null)
                {
                    en.Reset();
                    while (en.MoveNext())
                    {
                        Model.CellRange current = en.Current as Model.CellRange;
                        if (!(null == (Model.CellRange)current))
                        {
                            // A span that starts above or to the left of this cell means the cell
                            // is covered by another cell's span, so the note is dropped rather
                            // than exported at a covered position. Otherwise the span size becomes
                            // the note's extent; for example, a span anchored here covering 2 rows
                            // by 3 columns gives rs = 2 and cs = 3.
                            if (current.Row < modelSearchRow || current.Column < modelSearchColumn)
                            {
                                cellNote = null;
                                break;
                            }
                            rs = current.RowCount;
                            cs = current.ColumnCount;
                        }
                    }
                }
            }
            // Without any span, both extents stay 1. The indicator position is read from the view
            // cell and passed with the extents to CreateNoteShape.
            if (cellNote != null)
            {
                Spread.NoteIndicatorPosition indicatorPos = sv.Cells[r, c].NoteIndicatorPosition;
                FarPoint.Excel.ExcelNoteShape cmt = CreateNoteShape(cellNote, sv, indicatorPos, rs, cs, noteStyle);
                if (cmt != null)
                {
                    sl.Add(cmt);
                }
            }
        }
    }
    
    /// <summary>
    /// Builds one rectangle shape per record from CollectImageCellData, with the cell's image as
    /// its background, and converts it. Records whose measured area is 1 pixel or less in either
    /// direction produce no shape.
    /// </summary>
    public FarPoint.Excel.ExcelShape[] ExcelGetImageCellAsShape(int sheet)
    {
        SheetView sv = null;
        if (spreadControl != null)
        {
            sv = spreadControl.Sheets[MapSheetIndex(sheet)];
        }
        else
        {
            sv = sheetView;
        }
        System.Collections.ArrayList arL = CollectImageCellData(sv);
        System.Collections.ArrayList sl = new System.Collections.ArrayList();
        // Counter for generated shape names. It starts at 2 and keeps rising across every image in
        // this call, so two shapes from one call never get the same name.
        int ind = 2;
        for (int t = 0; t < arL.Count; t++)
        {
            DrawingSpace.RectangleShape rs = new DrawingSpace.RectangleShape();
            rs.ShapeOutlineThickness = 0;
            // Each record is an object array holding row, column, a visibility flag and the image,
            // at indexes 0 to 3.
            int row = (int)((object[])arL[t])[0];
            int col = (int)((object[])arL[t])[1];
            int pixelWidth = 0;
            int pixelHeight = 0;
            int cWidth = 0;
            int rHeight = 0;
            int width = 0;
            int height = 0;
            Model.CellRange spanCell = sv.GetSpanCell(row, col);
            // The span branch is taken only when the cell is the top-left anchor of its span. A
            // cell lying inside another cell's span is measured as a single cell.
            if (spanCell != null && (spanCell.Row == row && spanCell.Column == col))
            {
                //we need to loop through the cell span and get the height and width of all the cells in the span
                //the DrawingSpace.RectangleShape.Height and .Width properties that are set need to use
                //pixel-based coordinates
                for (int r = spanCell.Row; r < spanCell.Row + spanCell.RowCount; r++)
                {
                    rHeight = sv.Models.RowAxis.GetSize(sv.GetModelRowFromViewRow(r));
                    pixelHeight += rHeight;
                    // pixelHeight keeps the real sizes, with zero for zero-sized rows, while
                    // height substitutes DefaultRowHeight for each zero-sized row. height is used
                    // only as a fallback when the whole extent measures zero.
                    height += ((rHeight == 0) ? DefaultRowHeight : rHeight);
                }
                for (int c = spanCell.Column; c < spanCell.Column + spanCell.ColumnCount; c++)
                {
                    cWidth = sv.Models.ColumnAxis.GetSize(sv.GetModelColumnFromViewColumn(c));
                    pixelWidth += cWidth;
                    width += ((cWidth == 0) ? DefaultColumnWidth : cWidth);
                }
            }
            else //just a single cell
            {
                cWidth = sv.Models.ColumnAxis.GetSize(sv.GetModelColumnFromViewColumn(col));
                rHeight = sv.Models.RowAxis.GetSize(sv.GetModelRowFromViewRow(row));
                pixelWidth = cWidth;
                pixelHeight = rHeight;
                width = (cWidth == 0) ? DefaultColumnWidth : cWidth;
                height = (rHeight == 0) ? DefaultRowHeight : rHeight;
            }

            // For example, a single cell whose row has size 0 ends with pixelHeight equal to
            // DefaultRowHeight instead of 0, so it is not skipped by the size check below.
            if (pixelHeight == 0)
            {
                pixelHeight = height;
            }

            if (pixelWidth == 0)
            {
                pixelWidth = width;
            }

            if (pixelWidth > 1 && pixelHeight > 1)
            {
                // The top offset sums the heights of all view rows above the cell, counting a
                // zero-height row as DefaultRowHeight. For example, rows of 20, 0 and 20 above row
                // 3 give 40 plus DefaultRowHeight, and the shape then starts one pixel lower.
                int top = 0;
                for (int r = 0; r < row; r++)
                {
                    rHeight = sv.GetRowHeightInternal(r, false);
                    top += (rHeight == 0) ? DefaultRowHeight : rHeight;
                }
                rs.Top = top + 1;
                int left = 0;
                for (int c = 0; c < col; c++)
                {
                    cWidth = sv.GetColumnWidthInternal(c, false);
                    left += (cWidth == 0) ? DefaultColumnWidth : cWidth;

                }
                rs.Left = left + 1;
                // The one-pixel inset on Left and Top is balanced by shrinking Width and Height by
                // one, keeping the shape inside the cell's grid lines.
                rs.Width = pixelWidth - 1;
                rs.Height = pixelHeight - 1;
                // The image comes from index 3 of the record.
                rs.BackgroundImage = new FarPoint.Win.Picture((System.Drawing.Image)((object[])arL[t])[3]);
                // The cell type is looked up so its render style can be copied onto the picture.
                // Without an image cell type, the cell-sized width and height set above stand.
                CellType.ImageCellType ict = sv.GetCellType(row, col) as CellType.ImageCellType;
                if (ict != null && rs.BackgroundImage != null)
                {
                    rs.BackgroundImage.Style = ict.Style;
                    // The render style decides the final size: Normal uses the image's own size,
                    // Stretch and Tile fill the cell area, and Zoom scales the image to fit. For
                    // Zoom, a 100 by 50 area and a 200 by 200 image give scales 0.5 and 0.25; the
                    // smaller one, 0.25, wins, so the shape is 50 - 1 = 49 pixels square.
                    switch (ict.Style)
                    {
                        case RenderStyle.Normal:
                            rs.Width = rs.BackgroundImage.Image.Width;
                            rs.Height = rs.BackgroundImage.Image.Height;
                            break;
                        case RenderStyle.Stretch:
                        case RenderStyle.Tile:
                            rs.Width = pixelWidth - 1;
                            rs.Height = pixelHeight - 1;
                            break;
                        case RenderStyle.Zoom:
                            double scaleWidth = (double)pixelWidth / (double)rs.BackgroundImage.Image.Width;
                            double scaleHeight = (double)pixelHeight / (double)rs.BackgroundImage.Image.Height;
                            double scale = Math.Min(scaleWidth, scaleHeight);
                            rs.Width = ((int)(rs.BackgroundImage.Image.Width * scale)) - 1;
                            rs.Height = ((int)(rs.BackgroundImage.Image.Height * scale)) - 1;
                            break;
                    }
                }

                string name;
                // Tries ImageCell2, ImageCell3 and so on until no existing shape on the sheet
                // carries the name.
                do
                {
                    name = "ImageCell" + ind++.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                while (sv.GetShape(name) != null);

                rs.Name = name;
                // ComputeAnchorBounds receives the final width and height, so it must run after
                // the render style has adjusted them.
                rs.bkd = ComputeAnchorBounds(sv, row, col, spanCell, rs.Width, rs.Height);
                FarPoint.Excel.ExcelShape sh = ConvertShapeWithOptions(rs, sv, false, true, sheet);
                if (sh != null)
                {
                    // A tiled image is additionally marked as a picture fill once conversion has
                    // succeeded.
                    if (ict != null && ict.Style == RenderStyle.Tile)
                    {
                        sh.FillType = FarPoint.Excel.MsoFillType.msofillPicture;
                    }
                    // The ImageCellType fields record the source cell and sheet on the converted
                    // shape.
                    sh.Anchor = FarPoint.Excel.AnchorProperties.DelayMoveDoNotSize;
                    sh.ConvertedFromImageCellType = true;
                    sh.ImageCellTypeColumn = col;
                    sh.ImageCellTypeRow = row;
                    sh.ImageCellTypeSheetIndex = sheet;
                    sl.Add(sh);
                }
            }
        }
        return (FarPoint.Excel.ExcelShape[])sl.ToArray(typeof(FarPoint.Excel.ExcelShape));
    }
    
    /// <summary>
    /// Converts every PSShape held in the sheet's drawing container. Other contained objects,
    /// failed conversions and any result that is a chart shape are left out.
    /// </summary>
    public FarPoint.Excel.ExcelShape[] ExcelGetExcelShape(int sheet)
    {
        SheetView sv = null;
        if (spreadControl != null)
        {
            sv = spreadControl.Sheets[MapSheetIndex(sheet)];
        }
        else
        {
            sv = sheetView;
        }
        System.Collections.ArrayList sl = new System.Collections.ArrayList();
        
        Elements list = sv.DrawingContainer.ContainedObjects;
        for (int t = 0; t < list.Count; t++)
        {
            FarPoint.Win.Spread.DrawingSpace.PSShape r = list[t] as FarPoint.Win.Spread.DrawingSpace.PSShape;
            if (r != null)
            {
                FarPoint.Excel.ExcelShape sh = ConvertShape(r, sv, sheet);
                
                if (sh != null && !(sh is FarPoint.Excel.ExcelChartShape))
                {
                    sl.Add(sh);
                }
            }
        }
        return (FarPoint.Excel.ExcelShape[])sl.ToArray(typeof(FarPoint.Excel.ExcelShape));
    }
    
    /// <summary>
    /// Returns true whenever it completes; a null list counts as nothing to do. Group entries are
    /// skipped, and only non-group shapes are created. In every case, including an exception
    /// escaping, the finally block sets biffVersion back to 0.
    /// </summary>
    public bool ExcelSetShapeList(int sheet, FarPoint.Excel.ExcelShape[] shapeList)
    {
        try
        {
            if (shapeList == null)
                return true;
            
            SheetView sv = null;
            if (spreadControl != null)
            {
                sv = spreadControl.Sheets[MapSheetIndex(sheet)];
            }
            else
            {
                sv = sheetView;
            }
            for (int t = 0; t < shapeList.Length; t++)
            {
                bool b = !shapeList[t].IsGroup;
                bool isChild = (shapeList[t].Parent != null);
                if (b)
                {
                    ShapeAnchor id;
                    FarPoint.Win.Spread.DrawingSpace.PSShape r = CreateShape(shapeList[t], sv, sheet, out id);
                    // Camera shapes are not added to the sheet here. Instead they are collected
                    // per sheet name in CameraShapes, and a new list is created the first time a
                    // sheet has one.
                    if (r is DrawingSpace.SpreadCameraShape)
                    {
                        System.Collections.Generic.List<DrawingSpace.SpreadCameraShape> cameraShapeList;
                        if (CameraShapes.ContainsKey(sv.SheetName))
                        {
                            cameraShapeList = (System.Collections.Generic.List<DrawingSpace.SpreadCameraShape>)CameraShapes[sv.SheetName];
                        }
                        else
                        {
                            cameraShapeList = new System.Collections.Generic.List<DrawingSpace.SpreadCameraShape>();
                            CameraShapes.Add(sv.SheetName, cameraShapeList);
                        }
                        cameraShapeList.Add((DrawingSpace.SpreadCameraShape)r);
                        continue;

                    }
                    if (r != null)
                    {
                        // When open flag 8 or 4 is set, any shape that does not both move and size
                        // with cells is parked in deferredShapesBySheet for this sheet instead of
                        // being added now.
                        if (this.HasOpenFlag8() || this.HasOpenFlag4())
                        {
                            if (!r.DynamicMove || !r.DynamicSize)
                            {
                                if (deferredShapesBySheet.ContainsKey(sv) == false)
                                {
                                    deferredShapesBySheet[sv] = new System.Collections.Generic.List<DrawingSpace.PSShape>();
                                }
                                deferredShapesBySheet[sv].Add(r);
                                continue;
                            }
                        }
                    }
                    // The steps below run only when AddShapeUniquely reports that the shape was
                    // added.
                    bool b2 = ExcelSheetImporter.AddShapeUniquely(sv, r);
                    if (r != null && b2 && r.Visible && !sv.DrawingContainer.m_bn(r, id))
                    {
                        // For a visible added shape where m_bn returns false, a rotated shape that
                        // moves with cells gets bkd recomputed from its anchor, and then
                        // m_b(false) is called.
                        if (r.RotationAngle != 0 && r.DynamicMove)
                        {
                            r.bkd = sv.DrawingContainer.m_ds(r, id);
                        }
                        r.m_b(false);
                    }
                    else if (b2 && r != null && r.DynamicMove && r.Visible && id != null && isChild)
                    {
                        // Otherwise, a visible child shape that moves with cells and has an anchor
                        // gets bkd recomputed from that anchor.
                        r.bkd = sv.DrawingContainer.m_ds(r, id);
                    }
                }
            }
        }
        finally
        {
            this.biffVersion = 0;
        }
        return true;
    }

    /// <summary>
    /// Gathers records of row, column, visibility and image for the cells whose value yields an
    /// image under an image cell type. The visibility flag is true only when both the row and the
    /// column are visible. Which way the sheet is read depends on whether rowLayout is present with
    /// p_f above zero.
    /// </summary>
    System.Collections.ArrayList CollectImageCellData(SheetView v)
    {
        System.Collections.ArrayList sl = new System.Collections.ArrayList();
        bool hasStyleCells = v.rowLayout != null && v.rowLayout.p_f > 0;

        GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator cellStyles = null;
        // Style-enumerator path. Column styles, then row styles, then cell styles are read into a
        // dictionary keyed by (row, column), so a later, more specific level can replace or cancel
        // an earlier one.
        if (!hasStyleCells)
        {
            int maxR = v.RowCount;
            int maxC = v.ColumnCount;
            var l = new Dictionary<Point, object[]>();
            {
                var styleEnum = v.Worksheet.CreateStyleEnumerator(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.CellsOnColumn);
                while (styleEnum.MoveNext())
                {
                    var s = styleEnum.CurrentStyleFormat;
                    var ict = StyleBridge.GetRenderer(ref s) as CellType.ImageCellType;
                    if (ict != null)
                    {
                        // A column with an image style is scanned over every row, and each cell
                        // whose value gives an image is recorded.
                        for (var row = 0; row < maxR; row++)
                        {
                            var v2 = v.GetValue(row, styleEnum.ColumnIndex);
                            if (v2 is GrapeCity.Spreadsheet.Win.WrappedValue)
                                v2 = ((GrapeCity.Spreadsheet.Win.WrappedValue)v2).NewValue;
                            var img = CellType.ImageCellType.GetImage(v2);
                            if (img != null)
                            {
                                var rowVisible = v.GetRowVisible(row);
                                var colVisible = v.GetColumnVisible(styleEnum.ColumnIndex);
                                l.Add(new Point(row, styleEnum.ColumnIndex), new object[] { row, styleEnum.ColumnIndex, rowVisible && colVisible, img });
                            }
                        }
                    }
                }
                styleEnum = v.Worksheet.CreateStyleEnumerator(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.CellsOnRow);
                while (styleEnum.MoveNext())
                {
                    var s = styleEnum.CurrentStyleFormat;
                    var ict = StyleBridge.GetRenderer(ref s) as CellType.ImageCellType;
                    if (ict != null)
                    {
                        for (var col = 0; col < maxC; col++)
                        {
                            var p = new Point(styleEnum.RowIndex, col);
                            object[] ol;
                            // Cells already recorded through a column style are skipped, so the
                            // column-level entry is kept and no duplicate key is added.
                            if (!l.TryGetValue(p, out ol))
                            {
                                var v2 = v.GetValue(styleEnum.RowIndex, col);
                                if (v2 is GrapeCity.Spreadsheet.Win.WrappedValue)
                                    v2 = ((GrapeCity.Spreadsheet.Win.WrappedValue)v2).NewValue;
                                var img = CellType.ImageCellType.GetImage(v2);
                                if (img != null)
                                {
                                    var rowVisible = v.GetRowVisible(styleEnum.RowIndex);
                                    var colVisible = v.GetColumnVisible(col);
                                    l.Add(p, new object[] { styleEnum.RowIndex, col, rowVisible && colVisible, img });
                                }
                            }
                        }
                    }
                }
            }

            // Cell styles take precedence. An existing column or row entry for the cell is removed
            // first, and it is added back only if the cell's own style is an image type and an
            // image is found. For example, if column 2 has an image style but cell (5, 2) has its
            // own non-image style, the entry for (5, 2) is removed and not replaced.
            var needCellLevel = l.Count > 0;
            cellStyles = v.Worksheet.CreateStyleEnumerator(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Cells);
            while (cellStyles.MoveNext())
            {
                System.Drawing.Image image = null;
                var s = cellStyles.CurrentStyleFormat;
                var ict = StyleBridge.GetRenderer(ref s) as CellType.ImageCellType;
                var p = new Point(cellStyles.RowIndex, cellStyles.ColumnIndex);
                object[] foundEntry = null;
                if (needCellLevel && l.TryGetValue(p, out foundEntry))
                    l.Remove(p);
                if (ict != null)
                {
                    
                    // When the cell style is an image type and an inherited entry existed, that
                    // entry's image and visibility are reused instead of reading the value again.
                    if (foundEntry != null)
                        image = (System.Drawing.Image)foundEntry[3];
                    else
                    {
                        var v2 = v.GetValue(cellStyles.RowIndex, cellStyles.ColumnIndex);
                        if (v2 is GrapeCity.Spreadsheet.Win.WrappedValue)
                            v2 = ((GrapeCity.Spreadsheet.Win.WrappedValue)v2).NewValue;
                        image = CellType.ImageCellType.GetImage(v2);
                    }
                }
                if (image != null)
                {
                    bool visible;
                    if (foundEntry == null)
                    {
                        var rowVisible = v.GetRowVisible(cellStyles.RowIndex);
                        var colVisible = v.GetColumnVisible(cellStyles.ColumnIndex);
                        visible = rowVisible && colVisible;
                    }
                    else
                        visible = (bool)foundEntry[2];

                    l.Add(p, new object[] { cellStyles.RowIndex, cellStyles.ColumnIndex, visible, image });
                }
            }
            foreach (var vv in l.Values)
                sl.Add(vv);
        }
        else
        {
            // Style-model path. Each view row is visited, and rows the optimized style model
            // reports as unused are skipped. Columns are walked either through that model's
            // non-empty enumeration or one by one up to ColumnCount.
            for (int row = 0; row < v.RowCount; row++)
            {
                int modelRow = v.GetModelRowFromViewRow(row);
                if ((!(v.StyleModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)) || (v.StyleModel.IsRowUsed(modelRow)))
                {
                    bool rowVisible = v.GetRowVisible(row);
                    int col = -1;
                    bool more = true;
                    do
                    {
                        if (v.StyleModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)
                        {
                            FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport _iOptEnum = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)v.StyleModel;
                            col = _iOptEnum.NextNonEmptyColumnInRow(modelRow, col);
                            if (-1 == col)
                            {
                                more = false;
                            }
                        }
                        else
                        {
                            col++;
                            if (col >= v.ColumnCount)
                            {
                                more = false;
                            }
                        }
                        if (more)
                        {
                            System.Drawing.Image image = null;
                            // Only cells whose own renderer is an image cell type contribute on
                            // this path.
                            CellType.ImageCellType ict = v.Cells[row, col].Renderer as CellType.ImageCellType;
                            if (ict != null)
                            {
                                object val = v.Cells[row, col].Value;
                                if (val is GrapeCity.Spreadsheet.Win.WrappedValue)
                                    val = ((GrapeCity.Spreadsheet.Win.WrappedValue)val).NewValue;
                                image = CellType.ImageCellType.GetImage(val);
                            }
                            bool colVisible = v.GetColumnVisible(col);
                            if (image != null)
                                sl.Add(new object[] { row, col, rowVisible && colVisible, image });
                        }
                    }
                    while (more);
                }
            }
        }

        // In Custom export mode, images are also added from row-level and column-level image cell
        // types, for cells whose own renderer is not an image cell type.
        if (ExportMode == ExcelFormatVersion.Custom)
        {
            if (!hasStyleCells)
            {
                cellStyles = v.Worksheet.CreateStyleEnumerator(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.CellsOnRow);
                cellStyles.MoveNext();
            }
            ICellStyleQuery _optStyleModel = v.StyleModel as ICellStyleQuery;
            // On the enumerator side, rows come from the row-style enumeration. Otherwise every
            // view row is tried, and rows that ICellStyleQuery reports as having no row style are
            // skipped.
            int row2 = hasStyleCells ? 0 : cellStyles.RowIndex;
            while (row2 >= 0 && row2 < v.RowCount)
            {
                int modelRow = 0;
                CellType.ImageCellType ict;
                GrapeCity.Spreadsheet.StyleFormat sf;
                if (!hasStyleCells)
                {
                    row2 = cellStyles.RowIndex;
                    modelRow = cellStyles.RowIndex;
                    sf = cellStyles.CurrentStyleFormat;
                    ict = StyleBridge.GetRenderer(ref sf) as CellType.ImageCellType;
                }
                else
                {
                    modelRow = v.GetModelRowFromViewRow(row2);
                    if (_optStyleModel != null && (!_optStyleModel.HasRowGotRowStyle(modelRow)))
                    {
                        row2++;
                        continue;
                    }
                    ict = v.Rows[row2].Renderer as CellType.ImageCellType;
                }
                if (ict != null)
                {
                    bool rowVisible = v.GetRowVisible(row2);
                    // Cells with their own image renderer were handled at cell level, so only the
                    // others pick up the row's image type.
                    for (int col = 0; col < v.ColumnCount; col++)
                    {
                        if (!(v.Cells[row2, col].Renderer is CellType.ImageCellType))
                        {
                            bool colVisible = v.GetColumnVisible(col);
                            object val = v.Cells[row2, col].Value;
                            if (val is GrapeCity.Spreadsheet.Win.WrappedValue)
                                val = ((GrapeCity.Spreadsheet.Win.WrappedValue)val).NewValue;
                            System.Drawing.Image image = CellType.ImageCellType.GetImage(val);
                            if (image != null)
                                sl.Add(new object[] { row2, col, rowVisible && colVisible, image });
                        }
                    }
                }
                if (!hasStyleCells)
                {
                    if (!cellStyles.MoveNext())
                        break;
                }
                else
                    row2++;
            }
            // Columns follow the same pattern: the enumerator is used unless columnLayout reports
            // p_f above zero, in which case every column is tried through its renderer.
            bool hasColStyle = v.columnLayout.p_f > 0;
            if (!hasColStyle)
            {
                cellStyles = v.Worksheet.CreateStyleEnumerator(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.CellsOnColumn);
                cellStyles.MoveNext();
            }
            int col2 = hasColStyle ? 0 : cellStyles.ColumnIndex;
            while (col2 >= 0 && col2 < v.ColumnCount)
            {
                bool colVisible = v.GetColumnVisible(col2);
                CellType.ImageCellType ict;
                if (!hasColStyle)
                {
                    col2 = cellStyles.ColumnIndex;
                    var sf = cellStyles.CurrentStyleFormat;
                    ict = StyleBridge.GetRenderer(ref sf) as CellType.ImageCellType;
                }
                else
                    ict = v.Columns[col2].Renderer as CellType.ImageCellType;
                if (ict != null)
                {
                    for (int row = 0; row < v.RowCount; row++)
                    {
                        // Cells whose cell or row renderer is an image type are skipped, leaving
                        // the column style to cover only the remaining cells.
                        if (!(v.Cells[row, col2].Renderer is CellType.ImageCellType))
                        {
                            if (!(v.Rows[row].Renderer is CellType.ImageCellType))
                            {
                                bool rowVisible = v.GetRowVisible(row);
                                object val = v.Cells[row, col2].Value;
                                if (val is GrapeCity.Spreadsheet.Win.WrappedValue)
                                    val = ((GrapeCity.Spreadsheet.Win.WrappedValue)val).NewValue;
                                System.Drawing.Image image = CellType.ImageCellType.GetImage(val);
                                if (image != null)
                                    sl.Add(new object[] { row, col2, rowVisible && colVisible, image });
                            }
                        }
                    }
                }
                if (hasColStyle)
                    col2++;
                else
                {
                    if (!cellStyles.MoveNext())
                        break;
                }
            }
        }
        return sl;
    }
}
