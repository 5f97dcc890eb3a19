/*
 * Builds drawing anchors for the pictures in one sheet's image cells. For each entry from
 * CollectImageCells, it measures the cell, or the whole span the cell starts, from the row and
 * column sizes, and picks a picture size from the cell's render style. It then gets a cell anchor
 * from CreateCellAnchor, moves it past any exported headers, and passes it to BuildTwoCellAnchor
 * with the caller's shared nextId and blips list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using CT_TwoCellAnchor = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor;

internal partial class SpreadExcelExporter
{
    /// <summary>
    /// The pictures of the image cells of a sheet as two-cell anchors, numbered on from nextId.
    /// A picture covers its cell (all of a span it starts): at its own size when drawn normally,
    /// the cell less one pixel when stretched or tiled, fitted keeping its proportions when
    /// stretched and scaled; a hidden row or column counts 20 or 60 pixels. Pictures of 1 pixel or
    /// less are left out. Saved custom headers move the anchors by the header rows and columns.
    /// </summary>
    private CT_TwoCellAnchor[] GetImageCellAnchors(short sheetIndex, ref int nextId, List<Blip> blips)
    {
        this.InitializeDpi();
        List<CT_TwoCellAnchor> anchors = new List<CT_TwoCellAnchor>();
        // With no control set, the exporter's active sheet is used and sheetIndex only feeds
        // CollectImageCells.
        SheetView sheet = this.spreadControl != null ? this.spreadControl.Sheets[sheetIndex] : this.activeSheet;
        // Exported column headers take the first rows and exported row headers the first columns,
        // which is why each flag shifts the opposite axis.
        bool shiftRows = (this.saveFlags & ExcelSaveFlags.SaveCustomColumnHeaders) == ExcelSaveFlags.SaveCustomColumnHeaders;
        bool shiftColumns = (this.saveFlags & ExcelSaveFlags.SaveCustomRowHeaders) == ExcelSaveFlags.SaveCustomRowHeaders;
        foreach (object[] entry in this.CollectImageCells(sheetIndex))
        {
            int row = (int)entry[0];
            int column = (int)entry[1];
            Image image = (Image)entry[3];
            FarPoint.Win.Spread.Model.CellRange span = sheet.GetSpanCell(row, column);
            int cellWidth = 0, cellHeight = 0, shownWidth = 0, shownHeight = 0;
            // Only the top-left cell of a span is measured over the whole span; any other cell in
            // a span is measured alone.
            bool spanAnchor = span != null && span.Row == row && span.Column == column;
            for (int r = spanAnchor ? span.Row : row; r < (spanAnchor ? span.Row + span.RowCount : row + 1); r++)
            {
                int size = sheet.Models.RowAxis.GetSize(sheet.GetModelRowFromViewRow(r));
                cellHeight += size;
                // Hidden rows add 0 to the real height but 20 to the shown one. For example, rows
                // of 0 and 30 give a height of 30, and two hidden rows give 0, which falls back to
                // 40.
                shownHeight += size == 0 ? 20 : size;
            }
            for (int c = spanAnchor ? span.Column : column; c < (spanAnchor ? span.Column + span.ColumnCount : column + 1); c++)
            {
                int size = sheet.Models.ColumnAxis.GetSize(sheet.GetModelColumnFromViewColumn(c));
                cellWidth += size;
                shownWidth += size == 0 ? 60 : size;
            }
            if (cellWidth == 0) cellWidth = shownWidth;
            if (cellHeight == 0) cellHeight = shownHeight;
            ImageCellType imageCellType = sheet.GetRenderer(row, column) as ImageCellType;
            if (imageCellType == null || image == null)
            {
                continue;
            }
            int width, height;
            switch (imageCellType.Style)
            {
                case RenderStyle.Stretch:
                case RenderStyle.Tile:
                    width = cellWidth - 1;
                    height = cellHeight - 1;
                    break;
                case RenderStyle.StretchAndScale:
                    // For example, a 100x50 cell and a 200x200 image give a scale of min(0.5,
                    // 0.25) = 0.25, so the picture is 49x49.
                    double scale = Math.Min((double)cellWidth / image.Width, (double)cellHeight / image.Height);
                    width = (int)(image.Width * scale) - 1;
                    height = (int)(image.Height * scale) - 1;
                    break;
                default:
                    width = image.Width;
                    height = image.Height;
                    break;
            }
            if (width <= 1 || height <= 1)
            {
                continue;
            }
            CellAnchor cellAnchor = this.CreateCellAnchor(sheet, row, column, span, width, height);
            if (shiftRows)
            {
                cellAnchor.StartRow += sheet.ColumnHeader.RowCount;
                cellAnchor.EndRow += sheet.ColumnHeader.RowCount;
            }
            if (shiftColumns)
            {
                cellAnchor.StartColumn += sheet.RowHeader.ColumnCount;
                cellAnchor.EndColumn += sheet.RowHeader.ColumnCount;
            }
            CT_TwoCellAnchor anchor = this.BuildTwoCellAnchor(sheet, cellAnchor, imageCellType, image, width, height, nextId, blips);
            // nextId advances only when an anchor is built, so the ids stay consecutive and the
            // caller gets the next free one.
            if (anchor != null)
            {
                anchors.Add(anchor);
                nextId++;
            }
        }
        return anchors.ToArray();
    }
}
