using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// The worksheet behind a sheet view: its styles as the grid composes them (cell over row over
/// column over sheet, then the named style each one names as parent), the sheet's sort, background
/// picture and protection cache, and the backups taken around an export.
/// </summary>
internal sealed partial class SpreadWorksheet2 : ISortOwner
{
    private Sort sort;
    private WorksheetLocks cachedLocks;
    private bool cachedProtected;

    #region composed styles

    /// <summary>The grid-only style parts and the formatter the composed style of a cell has.</summary>
    internal void GetCompositeCellTypeFromModelOnly(int row, int column, int altIndex, out SpreadWinExtendData styleExtendData, out ISpreadWinNumberFormatExtendData numberFormatExtendData)
    {
        StyleFormat format = GetCompositeStyleFormatFromModelOnly(row, column, altIndex, false, false);
        styleExtendData = StyleUtils.GetExtendData(ref format);
        numberFormatExtendData = StyleUtils.GetNumberFormatExtendData(ref format);
    }

    /// <summary>The style of the cell and row levels composed (those above the column and sheet).</summary>
    internal object GetHigherCompositeStyleInfo(int row, int column, int altIndex)
    {
        StyleFormat result = StyleFormat.Empty;
        SpreadWorkbook book = WorkbookImpl;
        if (book == null)
            return null;
        MergeLevel(ref result, book, GetDirectStyleId(row, column), false);
        if (row >= 0)
            MergeLevel(ref result, book, GetDirectStyleId(row, -1), false);
        return ToStyleInfo(result);
    }

    /// <summary>The style of the column and sheet levels composed (under the row and cell).</summary>
    internal object GetLowerCompositeStyleInfo(int row, int column, int altIndex)
    {
        StyleFormat result = StyleFormat.Empty;
        SpreadWorkbook book = WorkbookImpl;
        if (book == null)
            return null;
        if (column >= 0)
            MergeLevel(ref result, book, GetDirectStyleId(-1, column), false);
        MergeLevel(ref result, book, GetDirectStyleId(-1, -1), false);
        return ToStyleInfo(result);
    }


    /// <summary>The grid-only parts, the formatter and the named style of the style set directly at a place; false when none is set there.</summary>
    internal bool GetDirectStyleExtendData(int row, int column, out SpreadWinExtendData styleExtendData, out ISpreadWinNumberFormatExtendData numberFormatExtendData, out string styleName)
    {
        int id = GetDirectStyleId(row, column);
        GetDirectStyleExtendData(id, out styleExtendData, out numberFormatExtendData, out styleName);
        return id != SpreadWorkbook.NoStyle;
    }

    /// <summary>The grid-only parts, the formatter and the name of the style of an id.</summary>
    internal void GetDirectStyleExtendData(int styleId, out SpreadWinExtendData styleExtendData, out ISpreadWinNumberFormatExtendData numberFormatExtendData, out string styleName)
    {
        styleExtendData = null;
        numberFormatExtendData = null;
        styleName = null;
        SpreadWorkbook book = WorkbookImpl;
        if (book == null)
            return;
        book.TryGetExtendData(styleId, out styleExtendData);
        book.TryGetNumberFormatExtendData(styleId, out numberFormatExtendData);
        book.TryGetName(styleId, out styleName);
    }

    /// <summary>The style format and name of the style of an id (left as they are for no style).</summary>
    internal void GetDirectStyle(int styleId, ref StyleFormat format, ref string styleName)
    {
        SpreadWorkbook book = WorkbookImpl;
        if (book == null || styleId == SpreadWorkbook.NoStyle)
            return;
        format = book.GetStyleFormat(styleId);
        string name;
        if (book.TryGetName(styleId, out name))
            styleName = name;
    }

    /// <summary>The style format and the name of the named style of a place; false when nothing is set there.</summary>
    internal bool GetStyleFormat(int row, int column, ref StyleFormat format, out string styleName)
    {
        styleName = null;
        int id = GetDirectStyleId(row, column);
        if (id == SpreadWorkbook.NoStyle)
            return false;
        GetDirectStyle(id, ref format, ref styleName);
        return true;
    }

    /// <summary>Sets a grid style (registered in the workbook) at a place.</summary>
    internal void SetStyleInfo(int row, int column, BaseStyleInfo info)
    {
        SpreadWorkbook book = WorkbookImpl;
        SetDirectStyleId(row, column, book == null || info == null ? SpreadWorkbook.NoStyle : book.SetStyleInfo(info, 1), true);
    }

    /// <summary>
    /// Gives the cells of a block the cell type read from a file (a list validation shown as a
    /// combo box), kept in each cell's own style (the named style a cell names stays its parent).
    /// </summary>
    internal void Import_SetDirectCellType(object cellType, int row, int column, int row2, int column2)
    {
        for (int r = row; r <= row2; r++)
        {
            for (int c = column; c <= column2; c++)
            {
                object direct = GetDirectStyleInfo(r, c);
                StyleInfo info = direct is StyleInfo ? (StyleInfo)((StyleInfo)direct).Clone() : new StyleInfo();
                if (direct is string)
                    info.Parent = (string)direct;
                info.CellType = cellType as FarPoint.Win.Spread.CellType.ICellType;
                SetStyleInfo(r, c, info);
            }
        }
    }

    /// <summary>Lets go of the styles no place of the sheet refers to any more.</summary>
    internal void FreeStyleId()
    {
        SpreadWorkbook book = WorkbookImpl;
        if (book == null)
            return;
        var used = new HashSet<int>();
        used.Add(GetDirectStyleId(-1, -1));
        foreach (WorksheetStyleEnumerator.Filter filter in new[] { WorksheetStyleEnumerator.Filter.Column, WorksheetStyleEnumerator.Filter.Row, WorksheetStyleEnumerator.Filter.Cell })
            foreach (var item in GetStyleIds(filter))
                used.Add(item.Value);
        for (int id = 0; id < book.StyleCount; id++)
        {
            string name;
            if (!used.Contains(id) && !book.TryGetName(id, out name))
                book.RemoveStyle(id);
        }
    }

    /// <summary>Takes up again the named style the sheet's default style names as parent (after the named styles changed).</summary>
    internal void UpdateParentStyleId()
    {
        ClearCachedSheetStyle(false);
    }

    /// <summary>Forgets the styles composed for painting (after the styles or named styles changed) and repaints.</summary>
    internal void ClearCachedSheetStyle(bool all)
    {
        Workbook?.Invalidate();
        WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, GrapeCity.Spreadsheet.UI.ActionCategory.Value);
    }

    /// <summary>Drops the grid's default named styles from the sheet's style ids (the places set to them only).</summary>
    internal void ClearDefaultNamedStyles(bool all)
    {
        SpreadWorkbook book = WorkbookImpl;
        if (book == null)
            return;
        foreach (WorksheetStyleEnumerator.Filter filter in new[] { WorksheetStyleEnumerator.Filter.Column, WorksheetStyleEnumerator.Filter.Row, WorksheetStyleEnumerator.Filter.Cell })
            foreach (var item in new List<KeyValuePair<Tuple<int, int>, int>>(GetStyleIds(filter)))
            {
                string name;
                if (book.TryGetName(item.Value, out name) && book.FindDefaultNamedStyle(name) != null)
                    SetDirectStyleId(item.Key.Item1, item.Key.Item2, SpreadWorkbook.NoStyle);
            }
        string sheetName;
        if (all && book.TryGetName(GetDirectStyleId(-1, -1), out sheetName) && book.FindDefaultNamedStyle(sheetName) != null)
            SetDirectStyleId(-1, -1, SpreadWorkbook.NoStyle);
    }

    /// <summary>Gives the sheet the workbook's default style when it has none.</summary>
    internal void LoadDefaultStyle()
    {
        if (GetDirectStyleId(-1, -1) != SpreadWorkbook.NoStyle)
            return;
        SpreadWorkbookImpl book = WorkbookImpl;
        var info = book == null ? null : book.GetDefaultStyleInfo(this) as BaseStyleInfo;
        if (info != null)
            SetDirectStyleId(-1, -1, book.SetStyleInfo(info, 1));
    }

    #endregion

    #region sort, background and protection cache

    /// <summary>The sort settings of the sheet (made on first use).</summary>
    internal Sort Sort => sort ?? (sort = new Sort(this, this));

    /// <summary>The sort settings a sort of the sheet's cells starts from.</summary>
    Sort ISortOwner.Sort => Sort;

    /// <summary>True when the sheet has sort settings of its own.</summary>
    internal bool IsSortAvailable() => sort != null;

    /// <summary>The picture shown behind the cells, or null.</summary>
    internal GrapeCity.Drawing.Image BackgroundImage { get; private set; }

    /// <summary>Sets (or with null clears) the picture shown behind the cells.</summary>
    internal void SetBackgroundPicture(GrapeCity.Drawing.Image image, string contentType)
    {
        BackgroundImage = image;
        RefreshLayout();
    }

    /// <summary>Sets the background picture read from a stream (null clears it).</summary>
    internal void SetBackgroundPicture(Stream stream, string contentType)
    {
        SetBackgroundPicture(stream == null ? null : new GrapeCity.Drawing.Image(stream), contentType);
    }

    /// <summary>Keeps the protection state the sheet has now, for the Excel export to write.</summary>
    internal void CacheProtected()
    {
        cachedProtected = IsProtected;
        cachedLocks = Locks;
    }

    /// <summary>Puts back the protection state <see cref="CacheProtected"/> kept.</summary>
    internal void RestoreProtected()
    {
        if (cachedProtected)
            Protect(cachedLocks, null);
        else if (IsProtected)
            Unprotect(null);
    }

    /// <summary>Tells the formulas and the tab strip that the sheet was renamed.</summary>
    internal void OnSheetRenamed()
    {
        Workbook?.Invalidate();
        WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, GrapeCity.Spreadsheet.UI.ActionCategory.TabStrip);
    }

    #endregion

    #region references

    /// <summary>Limits references to the sheet: whole rows and columns stay whole, the rest is clipped; references left empty are dropped.</summary>
    internal void CorrectRange(ref Reference[] references)
    {
        if (references == null)
            return;
        var kept = new List<Reference>();
        foreach (Reference reference in references)
        {
            Reference r = reference;
            RefineAccessibleRangeReference(ref r);
            if (!r.IsEmpty())
                kept.Add(r);
        }
        references = kept.ToArray();
    }

    /// <summary>Stretches references given as whole rows or columns (-1 bounds) to the sheet's last row and column.</summary>
    internal void CoverToRightDown(ref Reference[] references)
    {
        if (references == null)
            return;
        for (int i = 0; i < references.Length; i++)
        {
            Reference r = references[i];
            int row = r.Row < 0 ? 0 : r.Row, column = r.Column < 0 ? 0 : r.Column;
            int row2 = r.Row < 0 || r.Row2 < 0 ? RowCount - 1 : r.Row2, column2 = r.Column < 0 || r.Column2 < 0 ? ColumnCount - 1 : r.Column2;
            references[i] = new Reference(row, column, row2, column2);
        }
    }

    #endregion
}
