/*
 * Tracks, for each cell and column of a sheet data model, which other cells, rows, columns, column
 * spans, formula links and conditional style areas depend on it, and pushes changes out to those
 * dependents. CellCalc and ColumnCalc each keep one set per dependent kind plus a shared dirty
 * list. A dependent that was marked dirty on its first registration is skipped by the invalidate,
 * increment, decrement and shift passes until it is re-added with dirty false or removed. The
 * increment and decrement passes are mirror images: Lock against Unlock, InsertRow against
 * RemoveRow, expand against shrink, and Dirty true against false. CalcLink ties a formula slot of
 * a DependentFormulaSet to the controller queues, and FormulaCell pairs an expression with its own
 * CalcLink.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using CalcEngine = FarPoint.CalcEngine;

#region CellCalc

/// <summary>
/// Dependency node for one cell position. It records what depends on the cell and forwards
/// invalidation, lock and style refresh to those dependents through the model's CalcController.
/// </summary>
[Serializable]
class CellCalc
{
    #region Constructor

    /// <summary>
    /// Only the model and position are set here. Every dependent set stays null until an Add call
    /// creates it or TransferDependentsTo hands one over.
    /// </summary>
    public CellCalc(DefaultSheetDataModel model, int row, int column)
    {
        _model = model;
        _row = row;
        _column = column;
    }

    #endregion

    #region Members

    /// <summary>
    /// One set per dependent kind. Because each set is created lazily, every reader in this class
    /// tests it for null before use.
    /// </summary>
    private System.Collections.Generic.HashSet<CellCalc> _relatedCells;
    private HashSet<RowCalc> _relatedRows;
    private HashSet<ColumnCalc> _relatedColumns;
    private HashSet<CellStyleEntry> _relatedStyleAreas;
    private HashSet<ColumnStyleEntry> _relatedColumnStyles;
    private HashSet<RowStyleBinding> _relatedRowStyles;
    /// <summary>
    /// Keys of any dependent kind whose membership means "registered as dirty". The invalidate,
    /// increment and decrement passes skip these keys, so a single set serves all kinds.
    /// </summary>
    private HashSet<object> _dirtyList;

    DefaultSheetDataModel _model;
    int _row;
    int _column;

    CellCalc upCell;
    CellCalc downCell;

    CellCalc leftCell;
    CellCalc rightCell;

    CellCalc firstCell;
    CellCalc lastCell;

    /// <summary>
    /// Adjusted by Lock and Unlock, and can also be overwritten directly through LockCount.
    /// </summary>
    int lockCount = 0;

    private HashSet<CalcLink> _relatedLinks;

    #endregion

    #region Internal

    /// <summary>
    /// The cursor argument is true when the key is already a known dependent. With dirty true, only
    /// a new dependent is recorded in the dirty list, so re-adding an existing one does not mark
    /// it. With dirty false, the key is removed from the dirty list in either case.
    /// </summary>
    private void AddDirty(object key, bool dirty, bool cursor)
    {
        if (dirty)
        {
            if (!cursor)
            {
                if (this._dirtyList == null)
                    this._dirtyList = new HashSet<object>();

                this._dirtyList.Add(key);
            }
        }
        else if (this._dirtyList != null)
        {
            this._dirtyList.Remove(key);
        }
    }

    #endregion

    #region Internals

    /// <summary>
    /// Returns the live set itself, which may be null. Callers that modify it change this node's
    /// dependents.
    /// </summary>
    internal HashSet<CellCalc> DependentCells
    {
        get { return this._relatedCells; }
    }

    #endregion

    #region Public

    #region Properties

    public DefaultSheetDataModel SheetModel
    {
        get { return _model; }
    }

    public int Row
    {
        get { return _row; }
    }

    public int Column
    {
        get { return _column; }
    }

    public CellCalc UpCell
    {
        get { return this.upCell; }
        set { this.upCell = value; }
    }

    public CellCalc DownCell
    {
        get { return downCell; }
        set { downCell = value; }
    }

    public CellCalc LeftCell
    {
        get { return leftCell; }
        set { leftCell = value; }
    }

    public CellCalc RightCell
    {
        get { return rightCell; }
        set { rightCell = value; }
    }

    public CellCalc FirstCell
    {
        get { return this.firstCell; }
        set { this.firstCell = value; }
    }

    public CellCalc LastCell
    {
        get { return lastCell; }
        set { lastCell = value; }
    }

    /// <summary>
    /// Counts only cell, row and column dependents. A cell whose only dependents are links or
    /// conditional style entries reports false. For example, one CalcLink and no cells gives false.
    /// </summary>
    public bool HasDependents
    {
        get
        {
            if ((this._relatedCells != null && this._relatedCells.Count > 0) || (this._relatedRows != null && this._relatedRows.Count > 0) || (this._relatedColumns != null && this._relatedColumns.Count > 0))
            {
                return true;
            }
            return false;
        }
    }

    public int LockCount
    {
        get { return lockCount; }
        set { lockCount = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Called by another cell's IncrementDependents. The matching DecrementDependents calls Unlock
    /// on the same dependents, provided the dependent and dirty sets are unchanged between the two
    /// calls.
    /// </summary>
    public void Lock()
    {
        lockCount++;
    }

    public void Unlock()
    {
        lockCount--;
    }

    /// <summary>
    /// Acts on a 1-by-1 range at this cell's own row and column.
    /// </summary>
    public void SetCellState(bool state)
    {
        this._model.NotifyCellsInRange(_row, _column, 1, 1, state);
    }

    /// <summary>
    /// Same 1-by-1 range as SetCellState, but passed to ResetCellsInRange.
    /// </summary>
    public void SetCellFlag(bool flag)
    {
        this._model.ResetCellsInRange(_row, _column, 1, 1, flag);
    }

    /// <summary>
    /// A null link is ignored. Otherwise this follows the same add-or-update pattern as
    /// AddDependentCell.
    /// </summary>
    public void AddDirtyLink(CalcLink link, bool dirty)
    {
        if (link != null)
        {
            if (this._relatedLinks == null)
                this._relatedLinks = new HashSet<CalcLink>();

            // An existing link keeps its membership, and only its dirty mark is cleared when dirty
            // is false.
            if (this._relatedLinks.Contains(link))
            {
                AddDirty(link, dirty, true);
                return;
            }
            AddDirty(link, dirty, false);
            this._relatedLinks.Add(link);
        }
    }

    /// <summary>
    /// Clears the dirty mark as well, so that a later re-add starts from the dirty argument of that
    /// call.
    /// </summary>
    public void RemoveDirtyLink(CalcLink link)
    {
        if (this._relatedLinks != null)
            this._relatedLinks.Remove(link);

        if (this._dirtyList != null)
            this._dirtyList.Remove(link);
    }

    /// <summary>
    /// Queues every related link through RemoveFromDirty, whether or not it is in the dirty list.
    /// </summary>
    public void MarkDirtyLinks()
    {
        if (this._relatedLinks != null)
        {
            foreach (CalcLink link in this._relatedLinks)
            {
                link.RemoveFromDirty();
            }
        }
    }

    /// <summary>
    /// Example: the first add with dirty true puts the cell in both sets. A second add with dirty
    /// true changes nothing. An add with dirty false keeps the cell as a dependent but drops its
    /// dirty mark. HashSet ignores the duplicate.
    /// </summary>
    public void AddDependentCell(CellCalc cell, bool dirty)
    {
        if (this._relatedCells == null)
            this._relatedCells = new HashSet<CellCalc>();

        if (this._relatedCells.Contains(cell))
        {
            AddDirty(cell, dirty, true);
            return;
        }
        AddDirty(cell, dirty, false);
        this._relatedCells.Add(cell);
    }

    /// <summary>
    /// Removing from the dirty list too keeps that list a subset of the dependents.
    /// </summary>
    public void RemoveDependentCell(CellCalc cell)
    {
        if (this._relatedCells != null)
            this._relatedCells.Remove(cell);

        if (this._dirtyList != null)
            this._dirtyList.Remove(cell);
    }

    /// <summary>
    /// Same add-or-update rules as AddDependentCell, applied to row dependents.
    /// </summary>
    public void AddDependentRow(RowCalc row, bool dirty)
    {
        if (this._relatedRows == null)
            this._relatedRows = new HashSet<RowCalc>();

        if (this._relatedRows.Contains(row))
        {
            AddDirty(row, dirty, true);
            return;
        }
        AddDirty(row, dirty, false);
        this._relatedRows.Add(row);
    }

    public void RemoveDependentRow(RowCalc row)
    {
        if (this._relatedRows != null)
            this._relatedRows.Remove(row);

        if (this._dirtyList != null)
            this._dirtyList.Remove(row);
    }

    /// <summary>
    /// Same add-or-update rules as AddDependentCell, applied to column dependents.
    /// </summary>
    public void AddDependentColumn(ColumnCalc column, bool dirty)
    {
        if (this._relatedColumns == null)
            this._relatedColumns = new HashSet<ColumnCalc>();

        if (this._relatedColumns.Contains(column))
        {
            AddDirty(column, dirty, true);
            return;
        }
        AddDirty(column, dirty, false);
        this._relatedColumns.Add(column);
    }

    public void RemoveDependentColumn(ColumnCalc column)
    {
        if (this._relatedColumns != null)
            this._relatedColumns.Remove(column);

        if (this._dirtyList != null)
            this._dirtyList.Remove(column);
    }

    /// <summary>
    /// Stores a struct entry. HashSet matches entries by the struct's default field-by-field
    /// equality, so adding the same cell and style model twice keeps a single entry.
    /// </summary>
    public void AddConditionalCellStyle(CellCalc cell, ISheetStyleModel area)
    {
        if (this._relatedStyleAreas == null)
            this._relatedStyleAreas = new HashSet<CellStyleEntry>();

        this._relatedStyleAreas.Add(new CellStyleEntry(cell, area));
    }

    /// <summary>
    /// Builds a fresh entry with the same cell and style model. It finds the stored one through
    /// value equality, not reference identity.
    /// </summary>
    public void RemoveConditionalCellStyle(CellCalc cell, ISheetStyleModel area)
    {
        if (this._relatedStyleAreas != null)
            this._relatedStyleAreas.Remove(new CellStyleEntry(cell, area));
    }

    public void AddConditionalColumnStyle(ColumnCalc column, ISheetStyleModel area)
    {
        if (this._relatedColumnStyles == null)
            this._relatedColumnStyles = new HashSet<ColumnStyleEntry>();

        this._relatedColumnStyles.Add(new ColumnStyleEntry(column, area));
    }

    public void RemoveConditionalColumnStyle(ColumnCalc column, ISheetStyleModel area)
    {
        if (this._relatedColumnStyles != null)
            this._relatedColumnStyles.Remove(new ColumnStyleEntry(column, area));
    }

    public void AddConditionalRowStyle(RowCalc row, ISheetStyleModel area)
    {
        if (this._relatedRowStyles == null)
            this._relatedRowStyles = new HashSet<RowStyleBinding>();

        this._relatedRowStyles.Add(new RowStyleBinding(row, area));
    }

    public void RemoveConditionalRowStyle(RowCalc row, ISheetStyleModel area)
    {
        if (this._relatedRowStyles != null)
            this._relatedRowStyles.Remove(new RowStyleBinding(row, area));
    }

    /// <summary>
    /// Adds this cell to the controller's pending queue, whereas UnregisterCalc marks it dirty.
    /// RegisterDependents uses the first and InvalidateDependents the second.
    /// </summary>
    public void RegisterCalc()
    {
        _model.CalcController.AddPendingCell(this);
    }

    public void UnregisterCalc()
    {
        _model.CalcController.MarkDirtyCell(this);
    }

    /// <summary>
    /// Queues dependent cells, rows, columns and linked formulas in the calc controller, so their
    /// references are fixed up after rows or columns are inserted or removed.
    /// </summary>
    public void RegisterDependents()
    {
        // Unlike the invalidate and increment passes, this one does not consult the dirty list.
        // Rows go through MarkDirty, links through RemoveFromDirty, and conditional style entries
        // are not touched.
        if (this._relatedCells != null)
        {
            foreach (CellCalc cell in this._relatedCells)
            {
                cell.RegisterCalc();
            }
        }

        if (this._relatedRows != null)
        {
            foreach (RowCalc rowCalc in this._relatedRows)
            {
                rowCalc.MarkDirty();
            }
        }

        if (this._relatedColumns != null)
        {
            foreach (ColumnCalc columnCalc in this._relatedColumns)
            {
                columnCalc.RegisterCalc();
            }
        }

        if (this._relatedLinks != null)
        {
            foreach (CalcLink link in this._relatedLinks)
            {
                link.RemoveFromDirty();
            }
        }
    }

    /// <summary>
    /// The four flags select which dependent kinds are reported. Entries are grouped per sheet
    /// model name in the supplied dictionary, and GetOrCreate adds a group when it is missing.
    /// </summary>
    public void CollectDependentInfos(Dictionary<string, FormulaDependentInfos> dependents, bool cell, bool row, bool column, bool cursor)
    {
        FormulaDependentInfos info = null;
        if (cell && this._relatedCells != null)
        {
            foreach (CellCalc cell2 in this._relatedCells)
            {
                // The last group is reused while consecutive dependents share a sheet name, and
                // this carries across kinds. Example: dependents on sheets A, A, B need one lookup
                // for A, reuse it for the second A, then one lookup for B.
                if ((info == null) || (info.ModelName != cell2.SheetModel.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(dependents, cell2.SheetModel.Name, true);
                }
                // Guards against GetOrCreate returning null. In that case the dependent is skipped
                // and the next one looks up again.
                if (info != null)
                {
                    info.AddCell(cell2.Row, cell2.Column);
                }
            }
        }
        if (row && this._relatedRows != null)
        {
            foreach (RowCalc calc3 in this._relatedRows)
            {
                if ((info == null) || (info.ModelName != calc3.Sheet.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(dependents, calc3.Sheet.Name, true);
                }
                if (info != null)
                {
                    info.AddRow(calc3.RowIndex);
                }
            }
        }
        if (column && this._relatedColumns != null)
        {
            foreach (ColumnCalc calc4 in this._relatedColumns)
            {
                if ((info == null) || (info.ModelName != calc4.SheetModel.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(dependents, calc4.SheetModel.Name, true);
                }
                if (info != null)
                {
                    info.AddColumn(calc4.Column);
                }
            }
        }
        // A link is reported by its set's consumer object and its slot index, not by row and
        // column.
        if (cursor && this._relatedLinks != null)
        {
            foreach (CalcLink link in this._relatedLinks)
            {
                if ((info == null) || (info.ModelName != link.Sheet.Model.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(dependents, link.Sheet.Model.Name, true);
                }
                if (info != null)
                {
                    info.AddObject(link.Sheet.Consumer, link.Index);
                }
            }
        }
    }

    /// <summary>
    /// Cells and columns are marked dirty in the controller, rows are recalculated, and links are
    /// queued through AddRef. Every dependent in the dirty list is skipped. Style entries are then
    /// refreshed, independent of the dirty list.
    /// </summary>
    public void InvalidateDependents()
    {
        if (_relatedCells != null)
        {
            foreach (CellCalc cell in _relatedCells)
            {
                if (_dirtyList == null || !_dirtyList.Contains(cell))
                {
                    cell.UnregisterCalc();
                }
            }
        }
        if (_relatedRows != null)
        {
            foreach (RowCalc row in _relatedRows)
            {
                if (_dirtyList == null || !_dirtyList.Contains(row))
                {
                    row.Recalculate();
                }
            }
        }
        if (_relatedColumns != null)
        {
            foreach (ColumnCalc column in _relatedColumns)
            {
                if (_dirtyList == null || !_dirtyList.Contains(column))
                {
                    column.UnregisterCalc();
                }
            }
        }
        if (_relatedLinks != null)
        {
            foreach (CalcLink link in _relatedLinks)
            {
                if (_dirtyList == null || !_dirtyList.Contains(link))
                {
                    link.UnregisterCalc();
                }
            }
        }
        if (_relatedStyleAreas != null)
        {
            foreach (CellStyleEntry entry in _relatedStyleAreas)
            {
                // Invalidates only when the style model supports conditional formats and the
                // target cell still lies inside its sheet. This way a cell left out of bounds by a
                // row or column removal is not refreshed.
                if (entry.StyleModel is IConditionalFormatSupport && entry.Cell != null && entry.Cell.EnsureCell())
                {
                    ((IConditionalFormatSupport)entry.StyleModel).ConditionalFormatInvalidateCell(entry.Cell.Row, entry.Cell.Column);
                }
            }
        }
        if (_relatedColumnStyles != null)
        {
            foreach (ColumnStyleEntry entry in _relatedColumnStyles)
            {
                // Same guard as the cell case, with IsWithinSheet checking the column index
                // against ColumnCount.
                if (entry.StyleModel is IConditionalFormatSupport && entry.Column != null && entry.Column.IsWithinSheet())
                {
                    ((IConditionalFormatSupport)entry.StyleModel).ConditionalFormatInvalidateColumn(entry.Column.Column);
                }
            }
        }
        if (_relatedRowStyles != null)
        {
            foreach (RowStyleBinding entry in _relatedRowStyles)
            {
                if (entry.StyleModel is IConditionalFormatSupport && entry.Row != null && entry.Row.IsRowInRange())
                {
                    ((IConditionalFormatSupport)entry.StyleModel).ConditionalFormatInvalidateRow(entry.Row.RowIndex);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of DecrementDependents over the same filter. Cells are locked, rows get InsertRow,
    /// columns are expanded, and links get Dirty set to true.
    /// </summary>
    public void IncrementDependents()
    {
        if (_relatedCells != null)
        {
            foreach (CellCalc cell in _relatedCells)
            {
                if (_dirtyList == null || !_dirtyList.Contains(cell))
                {
                    cell.Lock();
                }
            }
        }
        if (_relatedRows != null)
        {
            foreach (RowCalc row in _relatedRows)
            {
                if (_dirtyList == null || !_dirtyList.Contains(row))
                {
                    row.InsertRow();
                }
            }
        }
        if (_relatedColumns != null)
        {
            foreach (ColumnCalc column in _relatedColumns)
            {
                if (_dirtyList == null || !_dirtyList.Contains(column))
                {
                    column.ExpandColumn();
                }
            }
        }
        if (_relatedLinks != null)
        {
            foreach (CalcLink link in _relatedLinks)
            {
                if (_dirtyList == null || !_dirtyList.Contains(link))
                {
                    link.Dirty = true;
                }
            }
        }
    }

    /// <summary>
    /// Undoes IncrementDependents step by step for every dependent not in the dirty list. Cells are
    /// unlocked, rows get RemoveRow, columns are shrunk, and links get Dirty cleared.
    /// </summary>
    public void DecrementDependents()
    {
        if (_relatedCells != null)
        {
            foreach (CellCalc cell in _relatedCells)
            {
                if (_dirtyList == null || !_dirtyList.Contains(cell))
                {
                    cell.Unlock();
                }
            }
        }
        if (_relatedRows != null)
        {
            foreach (RowCalc row in _relatedRows)
            {
                if (_dirtyList == null || !_dirtyList.Contains(row))
                {
                    row.RemoveRow();
                }
            }
        }
        if (_relatedColumns != null)
        {
            foreach (ColumnCalc column in _relatedColumns)
            {
                if (_dirtyList == null || !_dirtyList.Contains(column))
                {
                    column.ShrinkColumn();
                }
            }
        }
        if (_relatedLinks != null)
        {
            foreach (CalcLink link in _relatedLinks)
            {
                if (_dirtyList == null || !_dirtyList.Contains(link))
                {
                    link.Dirty = false;
                }
            }
        }
    }

    #endregion

    #region Private

    /// <summary>
    /// Private, yet callable on other CellCalc instances because C# access is per class. Example:
    /// with RowCount 10, rows 0 through 9 pass and row 10 or -1 fails.
    /// </summary>
    private bool EnsureCell()
    {
        return (_model != null && _row >= 0 && _row < _model.RowCount && _column >= 0 && _column < _model.ColumnCount);
    }

    #endregion

    /// <summary>
    /// Returns a fixed label with no position in it, so two cells print the same.
    /// </summary>
    public override string ToString()
    {
        return "{CellCalc}";
    }

    #endregion

    #region Serializer

    /// <summary>
    /// Hands the dependent sets to another node by reference. The dirty list, lock count and
    /// neighbour links stay with this node. Any sets that newCell already held are replaced, not
    /// merged.
    /// </summary>
    internal void TransferDependentsTo(CellCalc newCell)
    {
        newCell._relatedCells = _relatedCells;
        newCell._relatedRows = _relatedRows;
        newCell._relatedColumns = _relatedColumns;
        newCell._relatedLinks = _relatedLinks;
        newCell._relatedStyleAreas = _relatedStyleAreas;
        newCell._relatedColumnStyles = _relatedColumnStyles;
        newCell._relatedRowStyles = _relatedRowStyles;

        // Clearing the source means only newCell owns the sets afterwards, so later changes on
        // this node cannot reach them.
        _relatedCells = null;
        _relatedRows = null;
        _relatedColumns = null;
        _relatedLinks = null;
        _relatedStyleAreas = null;
        _relatedColumnStyles = null;
        _relatedRowStyles = null;
    }

    #endregion
}

#endregion

#region CellStyleEntry

/// <summary>
/// Value pair of a dependent cell and the style model whose conditional formats must be refreshed
/// for it. Used as a HashSet key, so equality is field-wise.
/// </summary>
struct CellStyleEntry
{
    #region Members

    ISheetStyleModel _area;
    CellCalc _cell;

    #endregion

    #region Constructor

    public CellStyleEntry(CellCalc cell, ISheetStyleModel area)
    {
        _area = area;
        _cell = cell;
    }

    #endregion

    #region Properties

    public ISheetStyleModel StyleModel
    {
        get { return _area; }
    }

    public CellCalc Cell
    {
        get { return _cell; }
    }

    #endregion
}

#endregion

#region ColumnCalc

/// <summary>
/// Dependency node for a whole column. It mirrors CellCalc and adds column spans: a dependent
/// column plus a start offset and length, re-resolved relative to a changed row.
/// </summary>
[Serializable]
class ColumnCalc
{
    #region Constructor

    /// <summary>
    /// As in CellCalc, only the model and index are stored here. Dependent sets are created on
    /// first add.
    /// </summary>
    public ColumnCalc(DefaultSheetDataModel model, int column)
    {
        _model = model;
        _column = column;
    }

    #endregion

    #region Members

    private HashSet<CellCalc> _relatedCells;
    private HashSet<RowCalc> _relatedRows;
    private HashSet<ColumnCalc> _relatedColumns;
    /// <summary>
    /// Span dependents keyed by ColumnSpan value. AddDependentSpan always creates them with length
    /// 1.
    /// </summary>
    private HashSet<ColumnCalc.ColumnSpan> _relatedRange;
    private HashSet<object> _dirtyList;
    private HashSet<CalcLink> _relatedLinks;

    DefaultSheetDataModel _model;
    int _column;

    ColumnCalc nextColumn;
    ColumnCalc prevColumn;
    ColumnCalc firstColumn;
    ColumnCalc lastColumn;

    #endregion

    #region Internal

    private void AddDirty(object key, bool dirty, bool cursor)
    {
        if (dirty)
        {
            if (!cursor)
            {
                if (this._dirtyList == null)
                    this._dirtyList = new HashSet<object>();

                this._dirtyList.Add(key);
            }
        }
        else if (this._dirtyList != null)
        {
            this._dirtyList.Remove(key);
        }
    }

    #endregion

    #region Internals

    internal HashSet<CellCalc> DependentCells
    {
        get { return this._relatedCells; }
    }

    #endregion

    #region Public

    #region Properties

    public DefaultSheetDataModel SheetModel
    {
        get { return _model; }
    }

    public int Column
    {
        get { return _column; }
    }

    public ColumnCalc NextColumn
    {
        get { return nextColumn; }
        set { nextColumn = value; }
    }

    public ColumnCalc PrevColumn
    {
        get { return this.prevColumn; }
        set { this.prevColumn = value; }
    }

    public ColumnCalc FirstColumn
    {
        get { return firstColumn; }
        set { firstColumn = value; }
    }

    public ColumnCalc LastColumn
    {
        get { return lastColumn; }
        set { lastColumn = value; }
    }

    /// <summary>
    /// Unlike the CellCalc version, span dependents count here. Link dependents still do not.
    /// </summary>
    public bool HasDependents
    {
        get
        {
            if (this._relatedCells != null && this._relatedCells.Count > 0)
                return true;
            if (this._relatedRows != null && this._relatedRows.Count > 0)
                return true;
            if (this._relatedColumns != null && this._relatedColumns.Count > 0)
                return true;
            return this._relatedRange != null && this._relatedRange.Count > 0;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// True when the column index lies in 0 through ColumnCount minus one of a non-null model.
    /// </summary>
    public bool IsWithinSheet()
    {
        return (_model != null && _column >= 0 && _column < _model.ColumnCount);
    }

    #region InsertColumn

    /// <summary>
    /// Passes -1 for the row and the third argument. ExpandColumnAt instead passes a concrete start
    /// row and span.
    /// </summary>
    public void ExpandColumn()
    {
        _model.LockRange(-1, _column, -1, 1);
    }

    /// <summary>
    /// The column parameter is forwarded as LockRange's third argument. Callers pass a span length
    /// in it, not a column index.
    /// </summary>
    public void ExpandColumnAt(int row, int column)
    {
        _model.LockRange(row, _column, column, 1);
    }

    #endregion

    #region DeleteColumn

    /// <summary>
    /// Counterpart of ExpandColumn through UnlockRange, with the same -1 arguments.
    /// </summary>
    public void ShrinkColumn()
    {
        _model.UnlockRange(-1, _column, -1, 1);
    }

    /// <summary>
    /// Counterpart of ExpandColumnAt, with the same argument order.
    /// </summary>
    public void ShrinkColumnAt(int srow, int scol)
    {
        _model.UnlockRange(srow, _column, scol, 1);
    }

    #endregion

    /// <summary>
    /// Column-wide version of CellCalc.SetCellState, covering one column starting at this index.
    /// </summary>
    public void SetColumnState(bool state)
    {
        _model.NotifyColumns(_column, 1, state);
    }

    public void SetColumnFlag(bool flag)
    {
        _model.ResetColumns(_column, 1, flag);
    }

    /// <summary>
    /// Same add-or-update rules as CellCalc.AddDirtyLink, except there is no null test before the
    /// set is used.
    /// </summary>
    public void AddDirtyLink(CalcLink link, bool dirty)
    {
        if (this._relatedLinks == null)
            this._relatedLinks = new HashSet<CalcLink>();

        if (this._relatedLinks.Contains(link))
        {
            AddDirty(link, dirty, true);
            return;
        }
        AddDirty(link, dirty, false);
        this._relatedLinks.Add(link);
    }

    public void RemoveDirtyLink(CalcLink link)
    {
        if (this._relatedLinks != null)
            this._relatedLinks.Remove(link);

        if (this._dirtyList != null)
            this._dirtyList.Remove(link);
    }

    public void MarkDirtyLinks()
    {
        if (this._relatedLinks != null)
        {
            foreach (CalcLink link in this._relatedLinks)
            {
                link.RemoveFromDirty();
            }
        }
    }

    public void AddDependentCell(CellCalc cell, bool dirty)
    {
        if (this._relatedCells == null)
            this._relatedCells = new HashSet<CellCalc>();

        if (this._relatedCells.Contains(cell))
        {
            AddDirty(cell, dirty, true);
            return;
        }
        AddDirty(cell, dirty, false);
        this._relatedCells.Add(cell);
    }

    public void RemoveDependentCell(CellCalc cell)
    {
        if (this._relatedCells != null)
            this._relatedCells.Remove(cell);

        if (this._dirtyList != null)
            this._dirtyList.Remove(cell);
    }

    public void AddDependentRow(RowCalc row, bool dirty)
    {
        if (this._relatedRows == null)
            this._relatedRows = new HashSet<RowCalc>();

        if (this._relatedRows.Contains(row))
        {
            AddDirty(row, dirty, true);
            return;
        }
        AddDirty(row, dirty, false);
        this._relatedRows.Add(row);
    }

    public void RemoveDependentRow(RowCalc row)
    {
        if (this._relatedRows != null)
            this._relatedRows.Remove(row);

        if (this._dirtyList != null)
            this._dirtyList.Remove(row);
    }

    public void AddDependentColumn(ColumnCalc column, bool dirty)
    {
        if (this._relatedColumns == null)
            this._relatedColumns = new HashSet<ColumnCalc>();

        if (this._relatedColumns.Contains(column))
        {
            AddDirty(column, dirty, true);
            return;
        }
        AddDirty(column, dirty, false);
        this._relatedColumns.Add(column);
    }

    public void RemoveDependentColumn(ColumnCalc column)
    {
        if (this._relatedColumns != null)
            this._relatedColumns.Remove(column);

        if (this._dirtyList != null)
            this._dirtyList.Remove(column);
    }

    /// <summary>
    /// Pending queue versus dirty mark, as in CellCalc, but through the controller's column
    /// methods.
    /// </summary>
    public void RegisterCalc()
    {
        _model.CalcController.AddPendingColumn(this);
    }

    public void UnregisterCalc()
    {
        _model.CalcController.MarkDirtyColumn(this);
    }

    /// <summary>
    /// Collects a block of rowCount rows starting at row, in this column only.
    /// </summary>
    public void ResizeColumnAt(int row, int rowCount)
    {
        _model.CollectRangeCells(row, _column, rowCount, 1);
    }

    public void RegisterDependents(int row)
    {
        if (this._relatedCells != null)
        {
            foreach (CellCalc calc in this._relatedCells)
            {
                calc.RegisterCalc();
            }
        }
        if (this._relatedRows != null)
        {
            foreach (RowCalc rowCalc in this._relatedRows)
            {
                rowCalc.MarkDirty();
            }
        }
        if (this._relatedColumns != null)
        {
            foreach (ColumnCalc calc2 in this._relatedColumns)
            {
                calc2.RegisterCalc();
            }
        }
        // Each span is queued through the column it names, so the whole target column is
        // registered, not just the span's rows.
        if (this._relatedRange != null)
        {
            foreach (ColumnCalc.ColumnSpan span in this._relatedRange)
            {
                span.Column.RegisterCalc();
            }
        }
        if (this._relatedLinks != null)
        {
            foreach (CalcLink link in this._relatedLinks)
            {
                link.RemoveFromDirty();
            }
        }
    }

    /// <summary>
    /// Same grouping and name caching as CellCalc.CollectDependentInfos. Span dependents are not
    /// reported.
    /// </summary>
    public void CollectDependentInfos(Dictionary<string, FormulaDependentInfos> dependents, bool cell, bool row, bool column, bool cursor)
    {
        FormulaDependentInfos info = null;
        if (cell && (this._relatedCells != null))
        {
            foreach (CellCalc calc2 in this._relatedCells)
            {
                if ((info == null) || (info.ModelName != calc2.SheetModel.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(dependents, calc2.SheetModel.Name, true);
                }
                if (info != null)
                {
                    info.AddCell(calc2.Row, calc2.Column);
                }
            }
        }
        if (row && (this._relatedRows != null))
        {
            foreach (RowCalc calc3 in this._relatedRows)
            {
                if ((info == null) || (info.ModelName != calc3.Sheet.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(dependents, calc3.Sheet.Name, true);
                }
                if (info != null)
                {
                    info.AddRow(calc3.RowIndex);
                }
            }
        }
        if (column && (this._relatedColumns != null))
        {
            foreach (ColumnCalc calc4 in this._relatedColumns)
            {
                if ((info == null) || (info.ModelName != calc4.SheetModel.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(dependents, calc4.SheetModel.Name, true);
                }
                if (info != null)
                {
                    info.AddColumn(calc4.Column);
                }
            }
        }
        if (cursor && (this._relatedLinks != null))
        {
            foreach (CalcLink link in this._relatedLinks)
            {
                if ((info == null) || (info.ModelName != link.Sheet.Model.Name))
                {
                    info = FormulaDependentInfos.GetOrCreate(dependents, link.Sheet.Model.Name, true);
                }
                if (info != null)
                {
                    info.AddObject(link.Sheet.Consumer, link.Index);
                }
            }
        }
    }

    /// <summary>
    /// Respects the dirty list, because forceAdd is false.
    /// </summary>
    public void NotifyColumnShift(int row)
    {
        NotifyColumnShiftAll(row, false);
    }

    /// <summary>
    /// forceAdd true bypasses the dirty list, so every dependent is processed. The actions match
    /// CellCalc.InvalidateDependents, plus span handling and without style refresh.
    /// </summary>
    public void NotifyColumnShiftAll(int row, bool forceAdd)
    {
        if (_relatedCells != null)
        {
            foreach (CellCalc calc in _relatedCells)
            {
                if (forceAdd || _dirtyList == null || !_dirtyList.Contains(calc))
                {
                    calc.UnregisterCalc();
                }
            }
        }

        if (_relatedRows != null)
        {
            foreach (RowCalc rowCalc in _relatedRows)
            {
                if (forceAdd || _dirtyList == null || !_dirtyList.Contains(rowCalc))
                {
                    rowCalc.Recalculate();
                }
            }
        }

        if (_relatedColumns != null)
        {
            foreach (ColumnCalc calc2 in this._relatedColumns)
            {
                if (forceAdd || _dirtyList == null || !_dirtyList.Contains(calc2))
                {
                    calc2.UnregisterCalc();
                }
            }
        }

        if (_relatedRange != null)
        {
            foreach (ColumnCalc.ColumnSpan calc3 in _relatedRange)
            {
                if (forceAdd || _dirtyList == null || !_dirtyList.Contains(calc3))
                {
                    // A row of -1 dirties the whole target column. Otherwise only the span's rows
                    // are re-collected, at row plus StartIndex. Example: row 3 and StartIndex -2
                    // resize from row 1 for Span rows. Row 1 and StartIndex -5 give -4 and are
                    // skipped.
                    if (row == -1)
                    {
                        calc3.Column.UnregisterCalc();
                    }
                    else if (row + calc3.StartIndex >= 0)
                    {
                        calc3.Column.ResizeColumnAt(row + calc3.StartIndex, calc3.Span);
                    }
                }
            }
        }

        if (_relatedLinks != null)
        {
            foreach (CalcLink link in _relatedLinks)
            {
                if (forceAdd || _dirtyList == null || !_dirtyList.Contains(link))
                {
                    link.UnregisterCalc();
                }
            }
        }
    }

    /// <summary>
    /// Same as CellCalc.IncrementDependents, except that spans expand only their own rows, shifted
    /// by the row argument.
    /// </summary>
    public void IncrementDependentsFrom(int row)
    {
        if (this._relatedCells != null)
        {
            foreach (CellCalc calc in this._relatedCells)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(calc))
                {
                    calc.Lock();
                }
            }
        }
        if (this._relatedRows != null)
        {
            foreach (RowCalc rowCalc in this._relatedRows)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(rowCalc))
                {
                    rowCalc.InsertRow();
                }
            }
        }
        if (this._relatedColumns != null)
        {
            foreach (ColumnCalc calc2 in this._relatedColumns)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(calc2))
                {
                    calc2.ExpandColumn();
                }
            }
        }
        if (_relatedRange != null)
        {
            foreach (ColumnCalc.ColumnSpan calc3 in this._relatedRange)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(calc3))
                {
                    // A negative start row means the shifted span would begin above the sheet, so
                    // that span is left unchanged.
                    if (row + calc3.StartIndex >= 0)
                    {
                        calc3.Column.ExpandColumnAt(row + calc3.StartIndex, calc3.Span);
                    }
                }
            }
        }
        if (_relatedLinks != null)
        {
            foreach (CalcLink link in _relatedLinks)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(link))
                {
                    link.Dirty = true;
                }
            }
        }
    }

    /// <summary>
    /// Reverses IncrementDependentsFrom for the same row. The same negative-start filter applies,
    /// so spans skipped there are skipped here too.
    /// </summary>
    public void DecrementDependentsFrom(int row)
    {
        if (this._relatedCells != null)
        {
            foreach (CellCalc calc in this._relatedCells)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(calc))
                {
                    calc.Unlock();
                }
            }
        }
        if (this._relatedRows != null)
        {
            foreach (RowCalc rowCalc in this._relatedRows)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(rowCalc))
                {
                    rowCalc.RemoveRow();
                }
            }
        }
        if (this._relatedColumns != null)
        {
            foreach (ColumnCalc calc2 in this._relatedColumns)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(calc2))
                {
                    calc2.ShrinkColumn();
                }
            }
        }
        if (_relatedRange != null)
        {
            foreach (ColumnCalc.ColumnSpan calc3 in this._relatedRange)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(calc3))
                {
                    if (row + calc3.StartIndex >= 0)
                    {
                        calc3.Column.ShrinkColumnAt(row + calc3.StartIndex, calc3.Span);
                    }
                }
            }
        }
        if (_relatedLinks != null)
        {
            foreach (CalcLink link in _relatedLinks)
            {
                if ((this._dirtyList == null) || !this._dirtyList.Contains(link))
                {
                    link.Dirty = false;
                }
            }
        }
    }

    public override string ToString()
    {
        return "{ColumnCalc}";
    }

    #endregion

    #region Internal

    /// <summary>
    /// The self argument acts as the dirty flag. The span length is fixed at 1, so removal must
    /// pass the same column and row to match.
    /// </summary>
    public void AddDependentSpan(ColumnCalc calc, int row, bool self)
    {
        if (this._relatedRange == null)
            this._relatedRange = new HashSet<ColumnSpan>();

        ColumnCalc.ColumnSpan calc2 = new ColumnCalc.ColumnSpan(calc, row, 1);
        if (this._relatedRange.Contains(calc2))
            AddDirty(calc2, self, true);
        else
        {
            this.AddDirty(calc2, self, false);
            this._relatedRange.Add(calc2);
        }
    }

    /// <summary>
    /// Rebuilds the key with length 1. A span stored under a different row is not found and stays.
    /// </summary>
    public void RemoveDependentSpan(ColumnCalc calc, int row)
    {
        ColumnSpan calc2 = new ColumnSpan(calc, row, 1);
        if (_relatedRange != null)
            _relatedRange.Remove(calc2);

        if (this._dirtyList != null)
            this._dirtyList.Remove(calc2);
    }

    #endregion

    #region Private

    /// <summary>
    /// Immutable key of target column, start offset and length. Equality falls back to the default
    /// field-by-field comparison of the struct.
    /// </summary>
    private struct ColumnSpan
    {
        private ColumnCalc _column;
        private int _startIndex;
        private int _span;

        public ColumnSpan(ColumnCalc column, int startIndex, int span)
        {
            this._column = column;
            this._startIndex = startIndex;
            this._span = span;
        }

        public ColumnCalc Column
        {
            get { return this._column; }
        }

        public int StartIndex
        {
            get { return this._startIndex; }
        }

        public int Span
        {
            get { return this._span; }
        }

        /// <summary>
        /// Combines the three fields with multiplier 31. Example: column hash h, start 4, span 1
        /// gives (31h + 4) * 31 + 1 = 961h + 125. Overflow wraps in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = _column.GetHashCode();
            hashCode = 31 * hashCode + _startIndex;
            hashCode = 31 * hashCode + _span;
            return hashCode;
        }
    }

    #endregion

    #endregion
}

#endregion

#region ColumnStyleEntry

/// <summary>
/// Value pair of a dependent column and a style model, used by CellCalc's column-style set.
/// Equality is field-wise, so Remove with a freshly built entry finds the stored one.
/// </summary>
struct ColumnStyleEntry
{
    ISheetStyleModel _area;
    ColumnCalc _column;

    public ColumnStyleEntry(ColumnCalc column, ISheetStyleModel area)
    {
        _area = area;
        _column = column;
    }

    public ISheetStyleModel StyleModel
    {
        get { return _area; }
    }

    public ColumnCalc Column
    {
        get { return this._column; }
    }
}

#endregion

#region CalcLink

/// <summary>
/// Identifies one formula slot, by index, in a DependentFormulaSet. It carries grid neighbour
/// links, list links and a Dirty flag that the increment and decrement passes toggle.
/// </summary>
class CalcLink
{
    #region Members

    private bool _dirty;
    private DependentFormulaSet _sheet;
    private int _index;
    private CalcLink _upLink;
    private CalcLink _downLink;
    private CalcLink _leftLink;
    private CalcLink _rightLink;
    /// <summary>
    /// Public fields that back Next and Previous, so both forms read and write the same link.
    /// </summary>
    public CalcLink NextNode;
    public CalcLink PreviousNode;

    #endregion

    #region Properties

    public CalcLink LeftLink
    {
        get { return _leftLink; }
        set { _leftLink = value; }
    }

    public CalcLink RightLink
    {
        get { return this._rightLink; }
        set { this._rightLink = value; }
    }

    /// <summary>
    /// Set true by IncrementDependents and false by DecrementDependents for links not in the
    /// owner's dirty list.
    /// </summary>
    public bool Dirty
    {
        get { return this._dirty; }
        set { this._dirty = value; }
    }

    public DependentFormulaSet Sheet
    {
        get { return this._sheet; }
    }

    public int Index
    {
        get { return this._index; }
    }

    public CalcLink UpLink
    {
        get { return this._upLink; }
        set { this._upLink = value; }
    }

    public CalcLink DownLink
    {
        get { return this._downLink; }
        set { this._downLink = value; }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Neighbour links and Dirty start null and false. The sheet is used later through Sheet.Model,
    /// so it must not be null for the calc methods.
    /// </summary>
    public CalcLink(DependentFormulaSet sheet, int index)
    {
        this._sheet = sheet;
        this._index = index;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Hands this link to the controller's AddRef. This is the link's form of being marked dirty,
    /// used by the invalidate and shift passes.
    /// </summary>
    public void UnregisterCalc()
    {
        Sheet.Model.CalcController.AddRef(this);
    }

    public CalcLink Next
    {
        get { return this.NextNode; }
        set { this.NextNode = value; }
    }

    public CalcLink Previous
    {
        get { return this.PreviousNode; }
        set { this.PreviousNode = value; }
    }

    /// <summary>
    /// Queues this link in the calc settings store of its sheet's model for a reference update.
    /// </summary>
    internal void RemoveFromDirty()
    {
        Sheet.Model.CalcSettingsStore.AddRange(this);
    }

    #endregion
}

#endregion

#region FormulaCell

/// <summary>
/// Holds one formula expression of a DependentFormulaSet slot, its CalcLink, and per-formula lists
/// of external references and cached ranges.
/// </summary>
class FormulaCell
{
    #region Members

    private CalcLink _link;
    private int _index;
    private CalcEngine.Expression _expression;
    private DependentFormulaSet _sheet;
    /// <summary>
    /// Cleared whenever Expression is assigned, and returned as is by GetRangeElements.
    /// </summary>
    private List<RangeElement<CalcEngine.Expression>> _ranges;
    /// <summary>
    /// Outer list starts empty in the constructor and is exposed directly through
    /// ExternalReferences.
    /// </summary>
    private List<List<CalcEngine.ExternalReferenceExpression>> _foreignReferenceIndexMap;
    /// <summary>
    /// Derived in the Expression setter from the model's formula context flags.
    /// </summary>
    private bool _isRelativeReference;

    #endregion

    #region Properties

    /// <summary>
    /// Returns the live list, so callers can add to it.
    /// </summary>
    public List<List<FarPoint.CalcEngine.ExternalReferenceExpression>> ExternalReferences
    {
        get { return _foreignReferenceIndexMap; }
    }

    public int Index
    {
        get
        {
            return _index;
        }
    }

    public FarPoint.CalcEngine.Expression Expression
    {
        get { return _expression; }
        // Assigning recomputes the relative-reference flag and drops cached ranges. Sheet must
        // already be set, because the setter reads Sheet.Model.
        set
        {
            _expression = value;
            FormulaContextType context = Sheet.Model.GetFormulaContext(this._expression);
            // True only when the RelativeReference flag is set and the SemiRelativeReference flag
            // is not. Example: context RelativeReference alone gives true, while RelativeReference
            // combined with SemiRelativeReference gives false.
            this._isRelativeReference = (context & FormulaContextType.RelativeReference) == FormulaContextType.RelativeReference && ((context & FormulaContextType.SemiRelativeReference) != FormulaContextType.SemiRelativeReference);

            _ranges = null;
        }
    }

    public DependentFormulaSet Sheet
    {
        get { return _sheet; }
    }

    public CalcLink Link
    {
        get { return this._link; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// _sheet must be assigned before Expression, because the setter reads Sheet.Model. The link
    /// and reference map are created after that.
    /// </summary>
    public FormulaCell(DependentFormulaSet sheet, int index, CalcEngine.Expression expression)
    {
        _sheet = sheet;
        _index = index;
        Expression = expression;
        // Shares the sheet and index of this formula, so its queue operations target the same
        // slot.
        _link = new CalcLink(sheet, index);
        this._foreignReferenceIndexMap = new List<List<CalcEngine.ExternalReferenceExpression>>();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the ranges for this <see cref="Expression"/>.
    /// </summary>
    /// <returns>List of ranges in this formula. </returns>
    public List<RangeElement<CalcEngine.Expression>> GetRangeElements()
    {
        // A null expression yields null. Otherwise the cached list is returned, which is null
        // right after any Expression assignment.
        if (this._expression == null)
        {
            return null;
        }

        return this._ranges;
    }

    #endregion
}

#endregion
