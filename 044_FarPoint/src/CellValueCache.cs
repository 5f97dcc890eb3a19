/*
 * Caches values for one sheet at two levels: per cell, in a dictionary keyed by row and column,
 * and as a single shared value with its own flag. TryGetValueOrShared and SetValueOrShared take a
 * cellLevel flag and pass the call on to the cell methods or the shared methods. The dictionary is
 * emptied all at once when it reaches capacity, and Reset drops both levels.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;

internal class CellValueCache
{
    public const int DefaultCapacity = 375;

    private int _cacheSize;
    private Dictionary<CellKey, object> _cache;

    private FarPoint.Win.Spread.SheetView _sheet;

    /// <summary>
    /// The flag lets a shared value of null count as cached; a null check on _sheetCacheValue alone
    /// could not tell that apart from having no value.
    /// </summary>
    private bool _hasSheetCache = false;
    private object _sheetCacheValue = null;

    public CellValueCache(FarPoint.Win.Spread.SheetView owner)
        : this(owner, DefaultCapacity)
    { }
    public CellValueCache(FarPoint.Win.Spread.SheetView owner, int cacheSize)
    {
        _sheet = owner;
        _cacheSize = cacheSize;
        _Reset();
    }
    public bool TryGetCellValue(int row, int column, out object value)
    {
        int rowCount = _sheet.RowCount;
        int columnCount = _sheet.ColumnCount;

        // Indices at or beyond the sheet's current row or column count throw here. SetCellValue
        // applies the same test before writing.
        if (row >= rowCount || column >= columnCount)
            throw new System.ArgumentOutOfRangeException();

        CellKey cache = new CellKey(row, column);

        // A missing key reports false with a null value, so a stored null is told apart only by
        // the true return.
        if (!_cache.ContainsKey(cache))
        {
            value = null;
            return false;
        }

        value = _cache[cache];
        return true;

    }

    public bool TryGetSharedValue(out object value)
    {
        if (_hasSheetCache)
        {
            value = _sheetCacheValue;
            return true;
        }
        value = null;
        return false;
    }
    public bool TryGetValueOrShared(bool cellLevel, int row, int column, out object value)
    {
        return (cellLevel) ? TryGetCellValue(row, column, out value) : TryGetSharedValue(out value);
    }
    public void SetCellValue(int row, int column, object value)
    {
        int rowCount = _sheet.RowCount;
        int columnCount = _sheet.ColumnCount;

        if (row >= rowCount || column >= columnCount)
            throw new ArgumentOutOfRangeException();
        // No single entry is evicted. At capacity the whole dictionary is cleared first, so with
        // the default of 375 the next write leaves one entry. This happens even when the write
        // would only overwrite an existing key.
        if (_cache.Count >= _cacheSize)
            this._Clear();
        _cache[new CellKey(row, column)] = value;
    }
    public void SetSharedValue(object value)
    {
        _hasSheetCache = true;
        _sheetCacheValue = value;
    }
    public void SetValueOrShared(bool cellLevel, int row, int column, object value)
    {
        if (cellLevel)
            SetCellValue(row, column, value);
        else
            SetSharedValue(value);
    }

    public void Reset()
    {
        // Unlike the constructor, which only builds the dictionary, this also forgets the shared
        // value and its flag.
        _Reset();
        _hasSheetCache = false;
        _sheetCacheValue = null;
    }

    #region Private Methods
    private void _Clear()
    {
        this._cache.Clear();
    }
    private void _Reset()
    {
        this._cache = new Dictionary<CellKey, object>();
    }
    #endregion

    #region CellKey
    internal struct CellKey
    {
        int _row;
        int _column;
        public CellKey(int row, int column)
        {
            this._row = row;
            this._column = column;
        }
    }
    #endregion
}
