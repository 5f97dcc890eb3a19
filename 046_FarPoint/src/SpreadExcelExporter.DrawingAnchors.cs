/*
 * Imports the DrawingML anchors of one sheet's drawing part by passing each absolute, one-cell and
 * two-cell anchor to AddDrawingObject, with the marker and offset arguments that suit its kind.
 * Every anchor is processed even after a failure, and the combined result is true only if all
 * succeed. When bit 2048 of openFlags is set, each process method records its anchor in the shared
 * objectItems list on success. ProcessDrawingAnchors then removes those anchors from the drawing's
 * arrays and clears the list, so the process methods must run before that cleanup.
 * ComputeAnchorBounds turns cell markers into the pixel top-left corner of the anchor on the
 * sheet.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Bit tested against openFlags; when set, the copy stripping path below is active.
    /// </summary>
    private const int OptimizeSaveFlag = 2048;

    #region Methods


    // complex drawing functions
    private bool ProcessDrawingAnchors(short sheetIndex, CT_OfficeStyleSheet theme, CT_Drawing1 drawing, List<Blip> blipList, Hashtable drawingLink)
    {
        // Starts true and is ANDed with every anchor's result, so a single failure makes it false
        // while the remaining anchors are still processed.
        bool result = true;
        // save all drawings in case of save optimization
        List<CT_AbsoluteAnchor> xlsxAbsAnchors = new List<CT_AbsoluteAnchor>();
        List<CT_OneCellAnchor> xlsxOneCellAnchors = new List<CT_OneCellAnchor>();
        List<CT_TwoCellAnchor> xlsxTwoCellAnchors = new List<CT_TwoCellAnchor>();
        object anchor = null;

        bool copyStripping = ((int)openFlags & OptimizeSaveFlag) == OptimizeSaveFlag;

        // The null check sits in the loop condition, so a missing array simply gives zero
        // iterations.
        for (int i = 0; drawing.absoluteAnchor != null && i < drawing.absoluteAnchor.Length; i++)
        {
            anchor = drawing.absoluteAnchor[i];
            result &= ProcessAbsoluteAnchor(sheetIndex, theme, (CT_AbsoluteAnchor)anchor, blipList, drawingLink);
            if (copyStripping)
            {
                xlsxAbsAnchors.Add((CT_AbsoluteAnchor)anchor);
            }
        }

        for (int i = 0; drawing.oneCellAnchor != null && i < drawing.oneCellAnchor.Length; i++)
        {
            anchor = drawing.oneCellAnchor[i];
            result &= ProcessOneCellAnchor(sheetIndex, theme, (CT_OneCellAnchor)anchor, blipList, drawingLink);
            if (copyStripping)
            {
                xlsxOneCellAnchors.Add((CT_OneCellAnchor)anchor);
            }
        }

        for (int i = 0; drawing.twoCellAnchor != null && i < drawing.twoCellAnchor.Length; i++)
        {
            anchor = drawing.twoCellAnchor[i];
            result &= ProcessTwoCellAnchor(sheetIndex, theme, (CT_TwoCellAnchor)anchor, blipList, drawingLink);
            if (copyStripping)
            {
                xlsxTwoCellAnchors.Add((CT_TwoCellAnchor)anchor);
            }
        }

        //final arrays holding anchors in Excel File
        //this ensures drawings are not changed when optimize mode is used
        if (copyStripping)
        {
            // objectItems holds only the anchors that succeeded, so removing them leaves the
            // failed ones. For example, with three two-cell anchors where the second has no "to"
            // marker, twoCellAnchor ends up as a one-element array holding that anchor.
            for (int i = 0; objectItems != null && i < objectItems.Count; i++)
            {
                anchor = objectItems[i];
                if (anchor is CT_AbsoluteAnchor) xlsxAbsAnchors.Remove((CT_AbsoluteAnchor)anchor);
                else if (anchor is CT_OneCellAnchor) xlsxOneCellAnchors.Remove((CT_OneCellAnchor)anchor);
                else if (anchor is CT_TwoCellAnchor) xlsxTwoCellAnchors.Remove((CT_TwoCellAnchor)anchor);
            }
            // Empty lists become null rather than empty arrays, which the null-guarded loops above
            // also accept.
            drawing.absoluteAnchor = xlsxAbsAnchors.Count > 0 ? xlsxAbsAnchors.ToArray() : null;
            drawing.oneCellAnchor = xlsxOneCellAnchors.Count > 0 ? xlsxOneCellAnchors.ToArray() : null;
            drawing.twoCellAnchor = xlsxTwoCellAnchors.Count > 0 ? xlsxTwoCellAnchors.ToArray() : null;
            // Cleared so that anchors from this sheet are not removed again on a later call.
            objectItems.Clear();
        }
        return result;
    }

    private bool ProcessAbsoluteAnchor(short sheetIndex, CT_OfficeStyleSheet theme, CT_AbsoluteAnchor abs, List<Blip> blipList, Hashtable drawingLink)
    {
        // A null anchor counts as a failure and is not recorded in objectItems.
        if (abs == null) return false;
        List<CT_GroupShape1> wsGroups = new List<CT_GroupShape1>();

        // An absolute anchor has no cell markers, so both markers are null and all four position
        // values are -1.
        bool success = AddDrawingObject(sheetIndex, theme, abs.Item, ST_EditAs.absolute, abs.clientData, null,
            null, wsGroups, blipList, drawingLink, -1, -1, -1, -1);

        bool copyStripping = ((int)openFlags & OptimizeSaveFlag) == OptimizeSaveFlag;
        // The non-short-circuit & gives the same result as && here, because both operands are
        // plain bools.
        if (success & copyStripping)
            objectItems.Add(abs);

        return success;
    }

    private bool ProcessOneCellAnchor(short sheetIndex, CT_OfficeStyleSheet theme, CT_OneCellAnchor oneCell, List<Blip> blipList, Hashtable drawingLink)
    {
        if (oneCell == null || oneCell.from == null) return false;
        List<CT_GroupShape1> wsGroups = new List<CT_GroupShape1>();
        int colCountOffset, rowCountOffset;
        // The start marker is passed as both ends, so only its top-left pixel position is
        // computed. Note the out order (row, then column) versus the argument order (column, then
        // row) in the next call.
        ComputeAnchorBounds(sheetIndex, oneCell.from, oneCell.from, out rowCountOffset, out colCountOffset);

        bool success = AddDrawingObject(sheetIndex, theme, oneCell.Item, ST_EditAs.oneCell, oneCell.clientData, oneCell.from,
            null, wsGroups, blipList, drawingLink, -1, -1, colCountOffset, rowCountOffset);

        // Copy Stripping
        bool copyStripping = ((int)openFlags & OptimizeSaveFlag) == OptimizeSaveFlag;
        if (success & copyStripping)
            objectItems.Add(oneCell);

        return success;
    }

    private bool ProcessTwoCellAnchor(short sheetIndex, CT_OfficeStyleSheet theme, CT_TwoCellAnchor twoCell, List<Blip> blipList, Hashtable drawingLink)
    {
        // Both markers are required; if either is missing, the anchor fails and is not recorded.
        if (twoCell == null || twoCell.from == null || twoCell.to == null) return false;
        List<CT_GroupShape1> wsGroups = new List<CT_GroupShape1>();

        // The edit mode comes from the anchor itself, whereas the other two kinds pass a fixed
        // mode.
        bool success = AddDrawingObject(sheetIndex, theme, twoCell.Item, twoCell.editAs, twoCell.clientData, twoCell.from,
            twoCell.to, wsGroups, blipList, drawingLink, -1, -1, -1, -1);

        // Copy Stripping
        bool copyStripping = ((int)openFlags & OptimizeSaveFlag) == OptimizeSaveFlag;
        if (success & copyStripping)
            objectItems.Add(twoCell);

        return success;
    }

    /// <summary>
    /// fills in the values of the out parameters (pixel position of the anchor, -1 if not placed)
    /// </summary>
    /// <param name="rowOffset">Top of the anchor bounds on the sheet</param>
    /// <param name="colOffset">Left of the anchor bounds on the sheet</param>
    private void ComputeAnchorBounds(short sheetIndex, CT_Marker2 from, CT_Marker2 to, out int rowOffset, out int colOffset)
    {
        // -1 stays in both outputs whenever a marker is null or an end cell falls before the
        // sheet.
        rowOffset = -1;
        colOffset = -1;
        if (from == null || to == null)
            return;

        // get SpreadWorksheet and init values
        FarPoint.Win.Spread.SheetView sheetView;
        // Without a control, the active sheet is used and sheetIndex is ignored.
        if (spreadControl != null)
            sheetView = spreadControl.Sheets[sheetIndex];
        else
            sheetView = activeSheet;


        // When the open flag and the per-sheet entry are both set, header columns or rows count as
        // cells in the file, so header counts are subtracted. For example, from.col 3 with one row
        // header column gives fromCol 2.
        bool isExcelRowHeader = IsOpenFlag4Set() && sheetGridFlags.ContainsKey(sheetView) && sheetGridFlags[sheetView];
        bool isExcelColHeader = IsOpenFlag8Set() && pendingSheetFlags.ContainsKey(sheetView) && pendingSheetFlags[sheetView];
        // Column/Row in cells in spread
        int fromCol = (isExcelRowHeader) ? from.col - sheetView.RowHeader.ColumnCount : from.col;
        int fromRow = isExcelColHeader ? from.row - sheetView.ColumnHeader.RowCount : from.row;

        int toCol = (isExcelRowHeader) ? to.col - sheetView.RowHeader.ColumnCount : to.col;
        int toRow = isExcelColHeader ? to.row - sheetView.ColumnHeader.RowCount : to.row;

        // To cells are negative, cell is either out of range on spread or other side 
        // is out of range

        // If from cells are negative, adjust cell but start anchor at top left sheet cell corner
        int fromColOff = 0;
        // A start cell inside the header is clamped to cell 0, and its offset is dropped so the
        // anchor begins at the sheet's corner.
        if (fromCol < 0)
            fromCol = 0;
        else
            fromColOff = (int)Math.Round(from.colOff * ColumnWidthScale / 914400, MidpointRounding.AwayFromZero);

        int fromRowOff = 0;
        if (fromRow < 0)
            fromRow = 0;
        else
            fromRowOff = (int)Math.Round(from.rowOff * PixelsPerInch / 914400, MidpointRounding.AwayFromZero);

        // An end cell inside the header means the anchor cannot be placed, so the outputs stay -1.
        if (toCol < 0 || toRow < 0) return;

        int toColOff = (int)Math.Round(to.colOff * ColumnWidthScale / 914400, MidpointRounding.AwayFromZero);
        int toRowOff = (int)Math.Round(to.rowOff * PixelsPerInch / 914400, MidpointRounding.AwayFromZero);

        // Index, Order, ColumnSpanExtra and RowSpanExtra carry the four pixel offsets into
        // GetAnchorRectangle along with the cell range.
        CellAnchor state = new CellAnchor();
        state.StartRow = fromRow;
        state.StartColumn = fromCol;
        state.EndRow = toRow;
        state.EndColumn = toCol;
        state.Index = fromColOff;
        state.Order = fromRowOff;
        state.ColumnSpanExtra = toColOff;
        state.RowSpanExtra = toRowOff;

        Rectangle rect = sheetView.DrawingContainer.GetAnchorRectangle(state, false);
        // Only the rectangle's top-left corner is returned; its width and height are discarded.
        colOffset = rect.Left;
        rowOffset = rect.Top;
    }
    #endregion
}
