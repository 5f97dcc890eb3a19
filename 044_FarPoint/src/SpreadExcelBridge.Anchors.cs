/*
 * Turns drawing anchors read from a workbook into shapes on a sheet. There are three kinds of
 * anchor: absolute, one-cell and two-cell. Each processor returns false when the anchor or a
 * marker it needs is missing. Otherwise it passes the anchor's content, edit mode, client data and
 * markers to BuildShape. When BuildShape succeeds and bit 2048 of openFlags is set, the anchor is
 * kept in anchoredShapes. The one-cell path first gets a pixel left and top from
 * GetAnchorPosition, which maps a marker's cell indexes and EMU offsets through the sheet's
 * drawing container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;

internal partial class SpreadExcelBridge : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead,
    FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenBiffWrite, IFormattedValueWriter, FarPoint.Excel.JalneFenBiffRead3,
    FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2, FarPoint.Excel.JalneFenWrite2,
    FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized,
    FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3,
    FarPoint.Excel.ISupportedProduct, FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport,
    FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2, FarPoint.Excel.JalneFenBiffWrite4,
    FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7,
    FarPoint.Excel.JalneFenXml6, FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel,
    FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3,
    FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport,
    FarPoint.Excel.JalneFenRangeGroupSupport, FarPoint.Excel.JalneFenBiffRead8,
    FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility,
    FarPoint.Excel.IOptimizedExcel4
{
    private bool ProcessAbsoluteAnchor(short a, CT_OfficeStyleSheet b, CT_AbsoluteAnchor c, List<Blip> d, System.Collections.Hashtable e)
    {
        if ((object) c == null)
        {
            return false;
        }

        // Each call gives BuildShape its own empty group-shape list, so nothing carries over
        // between anchors.
        var zw = new List<CT_GroupShape1>();

        bool result = BuildShape(a, b, c.Item, ST_EditAs.absolute, c.clientData, null, null, zw, d, e, -1, -1, -1, -1);
        // A failed build is never recorded, whatever the flag says.
        bool flag = ((int) openFlags & 2048) == 2048;
        if (result & flag)
        {
            this.anchoredShapes.Add(c);
        }

        return result;
    }

    private bool ProcessOneCellAnchor(short a, CT_OfficeStyleSheet b, CT_OneCellAnchor c, List<Blip> d, System.Collections.Hashtable e)
    {
        if ((object) c == null || (object) c.from == null)
        {
            return false;
        }

        var zw = new List<CT_GroupShape1>();

        int num, num2;
        // The from marker is passed as both start and end, so only its start point matters. Top
        // lands in num2 and left in num, and BuildShape receives them as left then top. Both stay
        // -1 when the marker cannot be placed.
        GetAnchorPosition(a, c.from, c.from, out num2, out num);

        bool result = BuildShape(a, b, c.Item, ST_EditAs.oneCell, c.clientData, c.from, null, zw, d, e, -1, -1, num, num2);
        bool flag = ((int) openFlags & 2048) == 2048;
        if (result & flag)
        {
            this.anchoredShapes.Add(c);
        }

        return result;
    }

    private bool ProcessTwoCellAnchor(short a, CT_OfficeStyleSheet b, CT_TwoCellAnchor c, List<Blip> d, System.Collections.Hashtable e)
    {
        if ((object) c == null || (object) c.from == null || (object) c.to == null)
        {
            return false;
        }

        var zw = new List<CT_GroupShape1>();

        // Unlike the other two kinds, the edit mode comes from the anchor itself.
        bool result = BuildShape(a, b, c.Item, c.editAs, c.clientData, c.from, c.to, zw, d, e, -1, -1, -1, -1);
        bool flag = ((int) openFlags & 2048) == 2048;
        if (result & flag)
        {
            this.anchoredShapes.Add(c);
        }

        return result;
    }

    private void GetAnchorPosition(short a, CT_Marker2 b, CT_Marker2 c, out int d, out int e)
    {
        // -1 in both outputs means no position: null markers and negative end indexes leave it.
        d = -1;
        e = -1;
        if ((object) b == null || (object) c == null)
        {
            return;
        }

        SheetView sheetView;
        if (this.spreadControl != null)
        {
            sheetView = this.spreadControl.Sheets[(int) a];
        }
        else
        {
            sheetView = this.sheetView;
        }

        // When a2 holds, the column header's RowCount is subtracted from marker rows. When b2
        // holds, the row header's ColumnCount is subtracted from marker columns.
        bool a2 = this.HasOpenFlag8() && this.SheetFlags.ContainsKey(sheetView) && this.SheetFlags[sheetView];
        bool b2 = this.HasOpenFlag4() && this.layoutSuspended.ContainsKey(sheetView) && this.layoutSuspended[sheetView];
        // Here row holds a column index and col a row index. For example, marker col 3 with a
        // one-column row header gives column 2 when b2 holds.
        int row = b2 ? b.col - sheetView.RowHeader.ColumnCount : b.col;
        int col = a2 ? b.row - sheetView.ColumnHeader.RowCount : b.row;
        int row2 = b2 ? c.col - sheetView.RowHeader.ColumnCount : c.col;
        int col2 = a2 ? c.row - sheetView.ColumnHeader.RowCount : c.row;

        // An end that falls inside a header cannot be placed.
        if (row2 < 0 || col2 < 0)
        {
            return;
        }

        int x = 0;
        // A start inside a header is clamped to the first cell and its offset dropped, so the
        // shape begins at that cell's edge.
        if (row < 0)
        {
            row = 0;
        }
        else
        {
            // OOXML offsets are in EMUs, 914400 per inch, scaled here by ColumnEmuFactor and
            // rounded away from zero. For example, colOff 457200 yields half of ColumnEmuFactor.
            x = (int) Math.Round(unchecked((double) b.colOff * SpreadExcelBridge.ColumnEmuFactor / 914400.0), MidpointRounding.AwayFromZero);
        }

        int y = 0;
        if (col < 0)
        {
            col = 0;
        }
        else
        {
            y = (int) Math.Round(unchecked((double) b.rowOff * SpreadExcelBridge.RowEmuFactor / 914400.0), MidpointRounding.AwayFromZero);
        }

        // End offsets are not clamped; despite their names they are offsets within the end cell,
        // not sizes.
        int width = (int) Math.Round(unchecked((double) c.colOff * SpreadExcelBridge.ColumnEmuFactor / 914400.0), MidpointRounding.AwayFromZero);
        int height = (int) Math.Round(unchecked((double) c.rowOff * SpreadExcelBridge.RowEmuFactor / 914400.0), MidpointRounding.AwayFromZero);

        var worksheetModel = new ShapeAnchor();
        worksheetModel.Row = col;
        worksheetModel.Column = row;
        worksheetModel.EndRow = col2;
        worksheetModel.EndColumn = row2;
        worksheetModel.OffsetX = x;
        worksheetModel.OffsetY = y;
        worksheetModel.EndOffsetX = width;
        worksheetModel.EndOffsetY = height;

        // Only the bounds' left and top are used; d takes the top and e the left.
        Rectangle rectangle = sheetView.DrawingContainer.CalculateAnchorBounds(worksheetModel, false);
        e = rectangle.Left;
        d = rectangle.Top;
    }
}
