/*
 * Keeps, for each cell and each column of a sheet data model, the sets of cells, rows, columns,
 * column ranges and formula nodes that depend on it, and sends change signals to them. Dependents
 * join through the Add* methods, and their isNotifiable flag decides whether they go into a
 * per-owner exclusion set. The NotifyDependents, MarkDirty and ClearDirty loops skip anything in
 * that set, while ResetDependents and NotifyNodes reach every entry. MarkDirty and ClearDirty work
 * as a pair: one locks dependent cells and sets node dirty flags, the other unlocks them and
 * clears the flags. CalcNode ties a formula slot of a FormulaManager to the sheet's calc
 * controller, and FormulaCell holds one parsed expression together with its node.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

/// <summary>
/// Dependency record for the one cell at (m_row, m_column) of m_model. Other cells, rows, columns
/// and formula nodes register here so that a change to this cell can be pushed to them.
/// </summary>
[Serializable]
internal class CellCalc
{
  //
  //Data
  //
  private DefaultSheetDataModel m_model;
  /// <summary>
  /// The row and column are fixed by the constructor and have no setters. A cell that moves must
  /// have its dependents handed to a new record through MoveDependentsTo.
  /// </summary>
  private int m_row;
  private int m_column;
  /// <summary>
  /// Neighbour links in four directions, exposed as read/write properties; this class stores them
  /// but never follows them.
  /// </summary>
  private CellCalc m_up;
  private CellCalc m_down;
  private CellCalc m_left;
  private CellCalc m_right;
  /// <summary>
  /// Another pair of links, exposed as Prior and Next; they are only stored here too.
  /// </summary>
  private CellCalc _prior;
  private CellCalc _next;
  /// <summary>
  /// Every dependent set starts null and is created on the first add. Each reader checks for null
  /// first, so null and empty both mean there are no dependents of that kind.
  /// </summary>
  private HashSet<CellCalc> m_cellCalcs = null;
  private HashSet<RowCalc> m_rowCalcs = null;
  private HashSet<ColumnCalc> m_columnCalcs = null;
  private HashSet<CellStyleWatcher> m_conditionalStyleCells = null;
  private HashSet<ColumnStyleWatcher> m_conditionalStyleColumns = null;
  private HashSet<StyleBinding> m_conditionalStyleRows = null;
  /// <summary>
  /// Shared exclusion set over all dependent kinds. Members are held as object, so cells, rows,
  /// columns and nodes can sit in one set.
  /// </summary>
  private HashSet<object> m_nonNotifiableCalcs = null;
  /// <summary>
  /// Unbounded counter changed by Lock and Unlock. A dependent's count goes back to its old value
  /// only when each MarkDirty on this owner is matched by one ClearDirty.
  /// </summary>
  private int m_lockDepth;
  /// <summary>
  /// Formula nodes that depend on this cell. NotifyNodes and ResetDependents call RemoveFromOwner
  /// on them, and the dirty passes set their IsDirty flag.
  /// </summary>
  private HashSet<CalcNode> m_objCalcs;
  /// <summary>
  /// A true isNotifiable puts calc into the exclusion set, but only for a new dependent
  /// (noNonNotifiableCollection false). A false isNotifiable always takes it out. Trace: add X with
  /// true, so X is stored and excluded; re-add X with false, so X is no longer excluded; re-add X
  /// with true, and X stays notifiable, because a duplicate can leave the set but never join it.
  /// </summary>
  private void AddNonNotifiableCalc(object calc, bool isNotifiable, bool noNonNotifiableCollection)
  {
    if (isNotifiable)
    {
      if (!noNonNotifiableCollection)
      {
        if (m_nonNotifiableCalcs == null)
          m_nonNotifiableCalcs = new HashSet<object>();
        m_nonNotifiableCalcs.Add(calc);
      }
    }
    else
    {
      if (m_nonNotifiableCalcs != null)
        m_nonNotifiableCalcs.Remove(calc);
    }
  }

  /// <summary>
  /// Returns the live set without copying it. The result is null until a dependent cell has been
  /// added.
  /// </summary>
  internal HashSet<CellCalc> DependentCells
  {
    get { return m_cellCalcs; }
  }

  public CellCalc(DefaultSheetDataModel model, int row, int column)
  {
    m_model = model;
    m_row = row;
    m_column = column;
  }

  public DefaultSheetDataModel SheetModel
  {
    get { return m_model; }
  }

  public int Row
  {
    get { return m_row; }
  }

  public int Column
  {
    get { return m_column; }
  }

  public CellCalc Up
  {
    get { return m_up; }
    set { m_up = value; }
  }

  public CellCalc Down
  {
    get { return m_down; }
    set { m_down = value; }
  }

  public CellCalc Left
  {
    get { return m_left; }
    set { m_left = value; }
  }

  public CellCalc Right
  {
    get { return m_right; }
    set { m_right = value; }
  }

  public CellCalc Prior
  {
    get { return _prior; }
    set { _prior = value; }
  }

  public CellCalc Next
  {
    get { return _next; }
    set { _next = value; }
  }

  /// <summary>
  /// Looks only at cell, row and column dependents. Formula nodes and style watchers do not make
  /// this true.
  /// </summary>
  public bool HasDependents
  {
    get 
    {
      return (m_cellCalcs != null && m_cellCalcs.Count > 0)
        || (m_rowCalcs != null && m_rowCalcs.Count > 0)
        || (m_columnCalcs != null && m_columnCalcs.Count > 0);
    }
  }

  public int LockDepth
  {
    get { return m_lockDepth; }
    set { m_lockDepth = value; }
  }

  /// <summary>
  /// Called on each dependent cell by an owner's MarkDirty, and undone by the matching ClearDirty
  /// through Unlock.
  /// </summary>
  public void Lock()
  {
    m_lockDepth++;
  }

  public void Unlock()
  {
    m_lockDepth--;
  }

  /// <summary>
  /// Forwards a 1x1 area at this cell's own position to the model, passing the flag through
  /// unchanged.
  /// </summary>
  public void InvalidateCell(bool trayWhole)
  {
    m_model.NotifyFormulasInArea(m_row, m_column, 1, 1, trayWhole);
  }

  /// <summary>
  /// Same 1x1 area as InvalidateCell, but sent to the model's DetachFormulasInArea.
  /// </summary>
  public void RefreshCell(bool trayWhole)
  {
    m_model.DetachFormulasInArea(m_row, m_column, 1, 1, trayWhole);
  }

  /// <summary>
  /// A null node is ignored. Otherwise the node follows the same duplicate and exclusion rules as
  /// the other Add* methods.
  /// </summary>
  public void AddNode(CalcNode calc, bool isNotifiable)
  {
    if (calc != null)
    {
      if (m_objCalcs == null)
        m_objCalcs = new HashSet<CalcNode>();
      if (m_objCalcs.Contains(calc))
      {
        AddNonNotifiableCalc(calc, isNotifiable, true);
        return;
      }
      else
        AddNonNotifiableCalc(calc, isNotifiable, false);
      m_objCalcs.Add(calc);
    }
  }

  public void RemoveNode(CalcNode calc)
  {
    if (m_objCalcs != null)
      m_objCalcs.Remove(calc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(calc);
  }

  /// <summary>
  /// Reaches every node, including those in the exclusion set.
  /// </summary>
  public void NotifyNodes()
  {
    if (m_objCalcs != null)
    {
      foreach (CalcNode calc in m_objCalcs)
      {
        calc.RemoveFromOwner();
      }
    }
  }

  /// <summary>
  /// The duplicate branch returns early. A repeat add therefore changes only exclusion membership,
  /// and HashSet.Add is never reached for an existing member.
  /// </summary>
  public void AddDependentCell(CellCalc calc, bool isNotifiable)
  {
    if (m_cellCalcs == null)
      m_cellCalcs = new HashSet<CellCalc>();
    if (m_cellCalcs.Contains(calc))
    {
      AddNonNotifiableCalc(calc, isNotifiable, true);
      return;
    }
    else
      AddNonNotifiableCalc(calc, isNotifiable, false);
    m_cellCalcs.Add(calc);
  }

  /// <summary>
  /// Also drops the cell from the exclusion set, so a later add decides its notifiability anew.
  /// </summary>
  public void RemoveDependentCell(CellCalc calc)
  {
    if (m_cellCalcs != null)
      m_cellCalcs.Remove(calc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(calc);
  }

  public void AddDependentRow(RowCalc calc, bool isNotifiable)
  {
    if (m_rowCalcs == null)
      m_rowCalcs = new HashSet<RowCalc>();
    if (m_rowCalcs.Contains(calc))
    {
      AddNonNotifiableCalc(calc, isNotifiable, true);
      return;
    }
    else
      AddNonNotifiableCalc(calc, isNotifiable, false);
    m_rowCalcs.Add(calc);
  }

  public void RemoveDependentRow(RowCalc calc)
  {
    if (m_rowCalcs != null)
      m_rowCalcs.Remove(calc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(calc);
  }

  public void AddDependentColumn(ColumnCalc calc, bool isNotifiable)
  {
    if (m_columnCalcs == null)
      m_columnCalcs = new HashSet<ColumnCalc>();
    if (m_columnCalcs.Contains(calc))
    {
      AddNonNotifiableCalc(calc, isNotifiable, true);
      return;
    }
    else
      AddNonNotifiableCalc(calc, isNotifiable, false);
    m_columnCalcs.Add(calc);
  }

  public void RemoveDependentColumn(ColumnCalc calc)
  {
    if (m_columnCalcs != null)
      m_columnCalcs.Remove(calc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(calc);
  }

  /// <summary>
  /// Style watchers have no exclusion flag. Because CellStyleWatcher is a struct with default value
  /// equality, adding the same (calc, styleModel) pair twice keeps one entry.
  /// </summary>
  public void AddCellStyleWatcher(CellCalc calc, ISheetStyleModel styleModel)
  {
    if (m_conditionalStyleCells == null)
      m_conditionalStyleCells = new HashSet<CellStyleWatcher>();
    m_conditionalStyleCells.Add(new CellStyleWatcher(calc, styleModel));
  }

  /// <summary>
  /// Builds a new watcher to serve as the key. This works because struct equality compares the two
  /// fields, not identity.
  /// </summary>
  public void RemoveCellStyleWatcher(CellCalc calc, ISheetStyleModel styleModel)
  {
    if (m_conditionalStyleCells != null)
      m_conditionalStyleCells.Remove(new CellStyleWatcher(calc, styleModel));
  }

  public void AddColumnStyleWatcher(ColumnCalc calc, ISheetStyleModel styleModel)
  {
    if (m_conditionalStyleColumns == null)
      m_conditionalStyleColumns = new HashSet<ColumnStyleWatcher>();
    m_conditionalStyleColumns.Add(new ColumnStyleWatcher(calc, styleModel));
  }

  public void RemoveColumnStyleWatcher(ColumnCalc calc, ISheetStyleModel styleModel)
  {
    if (m_conditionalStyleColumns != null)
      m_conditionalStyleColumns.Remove(new ColumnStyleWatcher(calc, styleModel));
  }

  /// <summary>
  /// Row watchers are stored as StyleBinding values, unlike the cell and column watchers.
  /// </summary>
  public void AddRowStyleWatcher(RowCalc calc, ISheetStyleModel styleModel)
  {
     if (m_conditionalStyleRows == null)
      m_conditionalStyleRows = new HashSet<StyleBinding>();
    m_conditionalStyleRows.Add(new StyleBinding(calc, styleModel));
  }

  public void RemoveRowStyleWatcher(RowCalc calc, ISheetStyleModel styleModel)
  {
    if (m_conditionalStyleRows != null)
      m_conditionalStyleRows.Remove(new StyleBinding(calc, styleModel));
  }

  /// <summary>
  /// Hands this cell to the calc controller's ClearValue. ResetDependents calls it on every
  /// dependent cell.
  /// </summary>
  public void RegisterCalc()
  {
    this.m_model.CalcController.ClearValue(this);
  }

  /// <summary>
  /// Hands this cell to the calc controller's MarkDirty. NotifyDependents calls it on each
  /// notifiable dependent cell.
  /// </summary>
  public void UnregisterCalc()
  {
    m_model.CalcController.MarkDirty(this);
  }

  /// <summary>
  /// Ignores the exclusion set. Cell and column dependents get RegisterCalc, row dependents get
  /// QueueRecalc, and nodes get RemoveFromOwner.
  /// </summary>
  public void ResetDependents()
  {
    if (m_cellCalcs != null)
    {
      foreach (CellCalc calc in m_cellCalcs)
      {
        calc.RegisterCalc();
      }
    }
    if (m_rowCalcs != null)
    {
      foreach (RowCalc calc in m_rowCalcs)
      {
        calc.QueueRecalc();
      }
    }
    if (m_columnCalcs != null)
    {
      foreach (ColumnCalc calc in m_columnCalcs)
      {
        calc.RegisterCalc();
      }
    }
    if (m_objCalcs != null)
    {
      foreach (CalcNode calc in m_objCalcs)
      {
        calc.RemoveFromOwner();
      }
    }
  }

  //Dependence
  public void AppendFormulaDependencies(Dictionary<string, FormulaDependentInfos> modelRefers, bool includeCells, bool includeRows, bool includeColumns, bool includeObjectReference)
  {
    // Caches the last FormulaDependentInfos so that consecutive dependents on the same sheet share
    // one lookup. The cache carries over between the four blocks.
    FormulaDependentInfos current = null;
    if (includeCells && m_cellCalcs != null)
    {
      foreach (CellCalc cell in m_cellCalcs)
      {
        // Example: dependents on sheets A, A, B cost two GetOrCreate calls, one for the first A
        // and one for B. HashSet order is not defined, so how many lookups are saved depends on
        // enumeration order.
        if (current == null || current.ModelName != cell.SheetModel.Name)
        {
          current = FormulaDependentInfos.GetOrCreate(modelRefers, cell.SheetModel.Name, true);
        }
        // When GetOrCreate returns null, this dependent is skipped. The next one then retries the
        // lookup, because current is null again.
        if (current != null)
          current.AddCell(cell.Row, cell.Column);
      }
    }

    // Row dependents take their sheet name from RowCalc.Sheet, not from a SheetModel property.
    if (includeRows && m_rowCalcs != null)
    {
      foreach (RowCalc rowCalc in m_rowCalcs)
      {
        if (current == null || current.ModelName != rowCalc.Sheet.Name)
        {
          current = FormulaDependentInfos.GetOrCreate(modelRefers, rowCalc.Sheet.Name, true);
        }
        if (current != null)
          current.AddRow(rowCalc.Row);
      }
    }

    if (includeColumns && m_columnCalcs != null)
    {
      foreach (ColumnCalc columnCalc in m_columnCalcs)
      {
        if (current == null || current.ModelName != columnCalc.SheetModel.Name)
        {
          current = FormulaDependentInfos.GetOrCreate(modelRefers, columnCalc.SheetModel.Name, true);
        }
        if (current != null)
          current.AddColumn(columnCalc.Column);
      }
    }

    // A node is keyed by its owner's sheet and recorded as the owner's Consumer plus the node's
    // slot index.
    if (includeObjectReference && m_objCalcs != null)
    {
      foreach (CalcNode obRef in m_objCalcs)
      {
        if (current == null || current.ModelName != obRef.Owner.SheetModel.Name)
        {
          current = FormulaDependentInfos.GetOrCreate(modelRefers, obRef.Owner.SheetModel.Name, true);
        }
        if (current != null)
          current.AddObject(obRef.Owner.Consumer, obRef.Index);
      }
    }
  }

  //
  //Notifier
  //
  private bool InRange()
  {
    // Bounds are half-open. With RowCount 10, rows 0 through 9 pass and row 10 fails, and a null
    // model always fails.
    return m_model != null && m_row >= 0 && m_row < m_model.RowCount && m_column >= 0 && m_column < m_model.ColumnCount;
  }

  /// <summary>
  /// Formula dependents that are in the exclusion set are skipped. The three conditional-style
  /// passes that follow do not consult that set at all.
  /// </summary>
  public void NotifyDependents()
  {
    if (m_cellCalcs != null)
    {
      foreach (CellCalc calc in this.m_cellCalcs)
      {
        // Null check comes first, so a cell that never had an excluded dependent notifies every
        // entry.
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc))
          calc.UnregisterCalc();
      }
    }
    if (m_rowCalcs != null)
    {
      foreach (RowCalc rowCalc in m_rowCalcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(rowCalc))
          rowCalc.Calculate();
      }
    }
    if (m_columnCalcs != null)
    {
      foreach (ColumnCalc columnCalc in m_columnCalcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(columnCalc))
          columnCalc.UnregisterCalc();
      }
    }
    if (m_objCalcs != null)
    {
      foreach (CalcNode objCalc in m_objCalcs)
      {
        if (m_nonNotifiableCalcs == null || !m_nonNotifiableCalcs.Contains(objCalc))
          objCalc.QueueForRecalc();
      }
    }
    // A watcher fires only when its style model implements IConditionalFormatSupport and the
    // watched cell is still inside the sheet. A watcher for a cell that was cut off by shrinking
    // the sheet stays silent.
    if (m_conditionalStyleCells != null)
    {
      foreach (CellStyleWatcher cc in m_conditionalStyleCells)
      {
        if (cc.StyleModel is IConditionalFormatSupport && cc.Cell != null && cc.Cell.InRange())
        {
          ((IConditionalFormatSupport)cc.StyleModel).ConditionalFormatInvalidateCell(cc.Cell.Row, cc.Cell.Column);
        }
      }
    }
    if (m_conditionalStyleColumns != null)
    {
      foreach (ColumnStyleWatcher cc in m_conditionalStyleColumns)
      {
        // Columns are checked with IsInRange, which tests only the column index.
        if (cc.StyleModel is IConditionalFormatSupport && cc.Column != null && cc.Column.IsInRange())
        {
          ((IConditionalFormatSupport)cc.StyleModel).ConditionalFormatInvalidateColumn(cc.Column.Column);
        }
      }
    }
    if (m_conditionalStyleRows != null)
    {
      foreach (StyleBinding cc in m_conditionalStyleRows)
      {
        // Rows are checked with RowCalc.IsValidRow before their row is invalidated.
        if (cc.StyleModel is IConditionalFormatSupport && cc.Calc != null && cc.Calc.IsValidRow())
        {
          ((IConditionalFormatSupport)cc.StyleModel).ConditionalFormatInvalidateRow(cc.Calc.Row);
        }
      }
    }
  }

  /// <summary>
  /// Counterpart of ClearDirty, with the same filtering. Example: two MarkDirty calls followed by
  /// one ClearDirty leave each notifiable dependent cell with LockDepth raised by 1.
  /// </summary>
  public void MarkDirty()
  {
    if (m_cellCalcs != null)
    {
      foreach (CellCalc calc in this.m_cellCalcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc))
          calc.Lock();
      }
    }
    if (m_rowCalcs != null)
    {
      foreach (RowCalc rowCalc in m_rowCalcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(rowCalc))
          rowCalc.InsertRow();
      }
    }
    if (m_columnCalcs != null)
    {
      foreach (ColumnCalc columnCalc in m_columnCalcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(columnCalc))
          columnCalc.InvalidateColumn();
      }
    }
    if (m_objCalcs != null)
    {
      foreach (CalcNode objCalc in m_objCalcs)
      {
        if (m_nonNotifiableCalcs == null || !m_nonNotifiableCalcs.Contains(objCalc))
          objCalc.IsDirty = true;
      }
    }
  }

  /// <summary>
  /// Undoes MarkDirty step for step: Unlock for Lock, RemoveRow for InsertRow, RefreshColumn for
  /// InvalidateColumn, and false for node IsDirty.
  /// </summary>
  public void ClearDirty()
  {
    if (m_cellCalcs != null)
    {
      foreach (CellCalc calc in this.m_cellCalcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc))
          calc.Unlock();
      }
    }
    if (m_rowCalcs != null)
    {
      foreach (RowCalc rowCalc in m_rowCalcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(rowCalc))
          rowCalc.RemoveRow();
      }
    }
    if (m_columnCalcs != null)
    {
      foreach (ColumnCalc columnCalc in m_columnCalcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(columnCalc))
          columnCalc.RefreshColumn();
      }
    }
    if (m_objCalcs != null)
    {
      foreach (CalcNode objCalc in m_objCalcs)
      {
        if (m_nonNotifiableCalcs == null || !m_nonNotifiableCalcs.Contains(objCalc))
          objCalc.IsDirty = false;
      }
    }
  }

  /// <summary>
  /// Returns a fixed string with no coordinates in it.
  /// </summary>
  public override string ToString()
  {
    return "{CellCalc}";
  }

  /// <summary>
  /// Overwrites the target's sets with this record's sets rather than merging them, then nulls them
  /// here, so each set is referenced only by the target. Lock depth, the link fields and
  /// m_nonNotifiableCalcs are not moved.
  /// </summary>
  internal void MoveDependentsTo(CellCalc target)
  {
    target.m_cellCalcs = this.m_cellCalcs;
    target.m_rowCalcs = this.m_rowCalcs;
    target.m_columnCalcs = this.m_columnCalcs;
    target.m_objCalcs = m_objCalcs;
    target.m_conditionalStyleCells = m_conditionalStyleCells;
    target.m_conditionalStyleColumns = m_conditionalStyleColumns;
    target.m_conditionalStyleRows = m_conditionalStyleRows;
    this.m_cellCalcs = null;
    this.m_rowCalcs = null;
    this.m_columnCalcs = null;
    m_objCalcs = null;
    m_conditionalStyleCells = null;
    m_conditionalStyleColumns = null;
    m_conditionalStyleRows = null;
  }
}

/// <summary>
/// Value-type key pairing a watched cell with its style model. Default struct equality lets
/// RemoveCellStyleWatcher find the stored entry with a fresh instance.
/// </summary>
internal struct CellStyleWatcher
{
  private ISheetStyleModel _styleModel;
  private CellCalc _calc;
  public CellStyleWatcher(CellCalc calc, ISheetStyleModel styleModel)
  {
    this._styleModel = styleModel;
    this._calc = calc;
  }

  public ISheetStyleModel StyleModel
  {
    get { return this._styleModel; }
  }

  public CellCalc Cell
  {
    get { return this._calc; }
  }
}

/// <summary>
/// Dependency record for a whole column of m_model. It adds column-range entries to the kinds a
/// CellCalc tracks and takes a column argument for its notify and dirty passes.
/// </summary>
[Serializable]
internal class ColumnCalc
{
  //
  //Data
  //
  private DefaultSheetDataModel m_model;
  private int m_column;
  private ColumnCalc m_left;
  private ColumnCalc m_right;
  private ColumnCalc m_up;
  private ColumnCalc m_down;
  /// <summary>
  /// Dependent cells, rows and columns, in that order. Like CellCalc, each set is created lazily
  /// and null means none.
  /// </summary>
  private HashSet<CellCalc> _calcs = null;
  private HashSet<RowCalc> _calcs2 = null;
  private HashSet<ColumnCalc> _calcs3 = null;
  /// <summary>
  /// Range entries pair a target ColumnCalc with a row offset and a span, applied against the
  /// column argument of the notify and dirty passes.
  /// </summary>
  private HashSet<ColumnRange> _calcs4 = null;
  private HashSet<object> m_nonNotifiableCalcs = null;
  private HashSet<CalcNode> m_objCalcs;

  /// <summary>
  /// Same exclusion rule as in CellCalc: true adds only for a new dependent, false always removes.
  /// </summary>
  private void AddNonNotifiableCalc(object calc, bool isNotifiable, bool noNonNotifiableCollection)
  {
    if (isNotifiable)
    {
      if (!noNonNotifiableCollection)
      {
        if (m_nonNotifiableCalcs == null)
          m_nonNotifiableCalcs = new HashSet<object>();
        m_nonNotifiableCalcs.Add(calc);
      }
    }
    else
    {
      if (m_nonNotifiableCalcs != null)
        m_nonNotifiableCalcs.Remove(calc);
    }
  }

  internal HashSet<CellCalc> DependentCells
  {
    get { return _calcs; }
  }

  public ColumnCalc(DefaultSheetDataModel model, int column)
  {
    m_model = model;
    m_column = column;
  }

  public DefaultSheetDataModel SheetModel
  {
    get { return m_model; }
  }

  public int Column
  {
    get { return m_column; }
  }

  public ColumnCalc Left
  {
    get { return m_left; }
    set { m_left = value; }
  }

  public ColumnCalc Right
  {
    get { return m_right; }
    set { m_right = value; }
  }

  public ColumnCalc Up
  {
    get { return m_up; }
    set { m_up = value; }
  }

  public ColumnCalc Down
  {
    get { return m_down; }
    set { m_down = value; }
  }

  /// <summary>
  /// Unlike CellCalc.HasDependents, this one also counts range entries.
  /// </summary>
  public bool HasDependents
  {
    get 
    {
      return (_calcs != null && _calcs.Count > 0)
        || (_calcs2 != null && _calcs2.Count > 0)
        || (_calcs3 != null && _calcs3.Count > 0)
        || (_calcs4 != null && _calcs4.Count > 0);
    }
  }

  /// <summary>
  /// Checks only that the column lies in [0, ColumnCount) of a non-null model.
  /// </summary>
  public bool IsInRange()
  {
    return m_model != null && m_column >= 0 && m_column < m_model.ColumnCount;
  }

  /// <summary>
  /// Passes -1 for both the row and the row count, where InvalidateColumnRange passes a real row
  /// and count.
  /// </summary>
  public void InvalidateColumn()
  {
    m_model.InvalidateRange(-1, m_column, -1, 1);
  }

  public void InvalidateColumnRange(int row, int count)
  {
    this.m_model.InvalidateRange(row, m_column, count, 1);
  }

  /// <summary>
  /// Same -1 row and row count as InvalidateColumn, sent to RefreshRange.
  /// </summary>
  public void RefreshColumn()
  {
    m_model.RefreshRange(-1, m_column, -1, 1);
  }

  public void RefreshColumnRange(int row, int count)
  {
    m_model.RefreshRange(row, m_column, count, 1);
  }

  /// <summary>
  /// Forwards one column and the flag to the model's NotifyColumnFormulas.
  /// </summary>
  public void SetColumnDirty(bool trayWhole)
  {
    this.m_model.NotifyColumnFormulas(m_column, 1, trayWhole);
  }

  /// <summary>
  /// Forwards one column and the flag to the model's DetachColumnFormulas.
  /// </summary>
  public void SetColumnLocked(bool trayWhole)
  {
    this.m_model.DetachColumnFormulas(m_column, 1, trayWhole);
  }

  /// <summary>
  /// Follows the same duplicate and exclusion rules as the dependent adds.
  /// </summary>
  public void AddNode(CalcNode calc, bool isNotifiable)
  {
    if (m_objCalcs == null)
      m_objCalcs = new HashSet<CalcNode>();
    if (m_objCalcs.Contains(calc))
    {
      AddNonNotifiableCalc(calc, isNotifiable, true);
      return;
    }
    else
      AddNonNotifiableCalc(calc, isNotifiable, false);
    m_objCalcs.Add(calc);
  }

  public void RemoveNode(CalcNode calc)
  {
    if (m_objCalcs != null)
      m_objCalcs.Remove(calc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(calc);
  }

  public void NotifyNodes()
  {
    if (m_objCalcs != null)
    {
      foreach (CalcNode objCalc in m_objCalcs)
      {
        objCalc.RemoveFromOwner();
      }
    }
  }

  public void AddDependentCell(CellCalc calc, bool isNotifiable)
  {
    if (_calcs == null)
      _calcs = new HashSet<CellCalc>();
    if (_calcs.Contains(calc))
    {
      AddNonNotifiableCalc(calc, isNotifiable, true);
      return;
    }
    else
      AddNonNotifiableCalc(calc, isNotifiable, false); 
    _calcs.Add(calc);
  }

  public void RemoveDependentCell(CellCalc calc)
  {
    if (_calcs != null)
      _calcs.Remove(calc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(calc);
  }

  public void AddDependentRow(RowCalc calcs, bool isNotifiable)
  {
    if (_calcs2 == null)
      _calcs2 = new HashSet<RowCalc>();
    if (_calcs2.Contains(calcs))
    {
      AddNonNotifiableCalc(calcs, isNotifiable, true);
      return;
    }
    else
      AddNonNotifiableCalc(calcs, isNotifiable, false);
    _calcs2.Add(calcs);
  }

  public void RemoveDependentRow(RowCalc calc)
  {
    if (_calcs2 != null)
      _calcs2.Remove(calc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(calc);
  }

  public void AddDependentColumn(ColumnCalc calc, bool isNotifiable)
  {
    if (_calcs3 == null)
      _calcs3 = new HashSet<ColumnCalc>();
    if (_calcs3.Contains(calc))
    {
      AddNonNotifiableCalc(calc, isNotifiable, true);
      return;
    }
    else
      AddNonNotifiableCalc(calc, isNotifiable, false);
    _calcs3.Add(calc);
  }

  public void RemoveDependentColumn(ColumnCalc calc)
  {
    if (_calcs3 != null)
      _calcs3.Remove(calc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(calc);
  }

  /// <summary>
  /// Every entry made here has span 1, so an entry is identified by the (column, offset) pair. The
  /// struct itself is the key in both _calcs4 and the exclusion set.
  /// </summary>
  public void AddRangeDependent(ColumnCalc column, int offset, bool isNotifiable)
  {
    if (_calcs4 == null)
      _calcs4 = new HashSet<ColumnRange>();
    ColumnRange cc = new ColumnRange(column, offset, 1);
    if (_calcs4.Contains(cc))
    {
      AddNonNotifiableCalc(cc, isNotifiable, true);
      return;
    }
    else
      AddNonNotifiableCalc(cc, isNotifiable, false);
    _calcs4.Add(cc);
  }

  /// <summary>
  /// Rebuilds the same (column, offset, 1) value to find the entry, since a struct compares equal
  /// field by field.
  /// </summary>
  public void RemoveRangeDependent(ColumnCalc column, int offset)
  {
    ColumnRange cc = new ColumnRange(column, offset, 1);
    if (_calcs4 != null)
      _calcs4.Remove(cc);
    if (m_nonNotifiableCalcs != null)
      m_nonNotifiableCalcs.Remove(cc);
  }

  public void RegisterCalc()
  {
    this.m_model.CalcController.ClearValue(this);
  }

  public void UnregisterCalc()
  {
    m_model.CalcController.MarkDirty(this);
  }

  /// <summary>
  /// Forwards a row range of this one column to the model's NotifyRangeRemoving. NotifyDependentsOf
  /// calls it on range targets.
  /// </summary>
  public void ShiftColumns(int row, int count)
  {
    this.m_model.NotifyRangeRemoving(row, m_column, count, 1);
  }

  /// <summary>
  /// Ignores the exclusion set. Range entries get RegisterCalc on their target column, and the
  /// column argument plays no part.
  /// </summary>
  public void ResetDependents(int column)
  {
    if (_calcs != null)
    {
      foreach (CellCalc calc in _calcs)
      {
        calc.RegisterCalc();
      }
    }
    if (_calcs2 != null)
    {
      foreach (RowCalc calc in _calcs2)
      {
        calc.QueueRecalc();
      }
    }
    if (_calcs3 != null)
    {
      foreach (ColumnCalc calc in _calcs3)
      {
        calc.RegisterCalc();
      }
    }
    if (_calcs4 != null)
    {
      foreach (ColumnRange cc in _calcs4)
      {
        cc.Column2.RegisterCalc();
      }
    }
    if (m_objCalcs != null)
    {
      foreach (CalcNode objCalc in m_objCalcs)
      {
        objCalc.RemoveFromOwner();
      }
    }
  }

  /// <summary>
  /// Same sheet-grouping walk as CellCalc.AppendFormulaDependencies. Range entries are not
  /// reported.
  /// </summary>
  public void AppendFormulaDependencies(Dictionary<string, FormulaDependentInfos> modelRefers, bool includeCells, bool includeRows, bool includeColumns, bool includeObjectReference)
  {
    FormulaDependentInfos current = null;
    if (includeCells && _calcs != null)
    {
      foreach (CellCalc cell in _calcs)
      {
        if (current == null || current.ModelName != cell.SheetModel.Name)
        {
          current = FormulaDependentInfos.GetOrCreate(modelRefers, cell.SheetModel.Name, true);
        }
        if (current != null)
          current.AddCell(cell.Row, cell.Column);
      }
    }

    if (includeRows && _calcs2 != null)
    {
      foreach (RowCalc rowCalc in _calcs2)
      {
        if (current == null || current.ModelName != rowCalc.Sheet.Name)
        {
          current = FormulaDependentInfos.GetOrCreate(modelRefers, rowCalc.Sheet.Name, true);
        }
        if (current != null)
          current.AddRow(rowCalc.Row);
      }
    }

    if (includeColumns && _calcs3 != null)
    {
      foreach (ColumnCalc columnCalc in _calcs3)
      {
        if (current == null || current.ModelName != columnCalc.SheetModel.Name)
        {
          current = FormulaDependentInfos.GetOrCreate(modelRefers, columnCalc.SheetModel.Name, true);
        }
        if (current != null)
          current.AddColumn(columnCalc.Column);
      }
    }

    if (includeObjectReference && m_objCalcs != null)
    {
      foreach (CalcNode obRef in m_objCalcs)
      {
        if (current == null || current.ModelName != obRef.Owner.SheetModel.Name)
        {
          current = FormulaDependentInfos.GetOrCreate(modelRefers, obRef.Owner.SheetModel.Name, true);
        }
        if (current != null)
          current.AddObject(obRef.Owner.Consumer, obRef.Index);
      }
    }
  }

  //
  //Notifier
  //
  public void NotifyDependents(int column)
  {
    // Respects the exclusion set by passing false.
    NotifyDependentsOf(column, false);
  }

  /// <summary>
  /// When noneNotify is true, the exclusion set is bypassed and every dependent of each kind is
  /// signalled.
  /// </summary>
  public void NotifyDependentsOf(int column, bool noneNotify)
  {
    if (_calcs != null)
    {
      foreach (CellCalc calc in this._calcs)
      {
        if (noneNotify || this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc))
          calc.UnregisterCalc();
      }
    }
    if (_calcs2 != null)
    {
      foreach (RowCalc calc2 in _calcs2)
      {
        if (noneNotify || this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc2))
          calc2.Calculate();
      }
    }
    if (_calcs3 != null)
    {
      foreach (ColumnCalc calc3 in _calcs3)
      {
        if (noneNotify || this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc3))
          calc3.UnregisterCalc();
      }
    }
    if (_calcs4 != null)
    {
      foreach (ColumnRange cc in _calcs4)
      {
        if (noneNotify || this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(cc))
        {
          // Column -1 signals the whole target column through UnregisterCalc instead of a shifted
          // row range.
          if (column == -1)
            cc.Column2.UnregisterCalc();
          else
          {
            // The start is column + offset. Example: column 5 and offset -2 call ShiftColumns(3,
            // 1), while offset -7 gives -2 and the entry is skipped.
            if (column + cc.Start2 >= 0)
              cc.Column2.ShiftColumns(column + cc.Start2, cc.Span2);
          }
        }
      }
    }

    if (m_objCalcs != null)
    {
      foreach (CalcNode objCalc in m_objCalcs)
      {
        if (noneNotify || m_nonNotifiableCalcs == null || !m_nonNotifiableCalcs.Contains(objCalc))
          objCalc.QueueForRecalc();
      }
    }
  }

  /// <summary>
  /// Counterpart of ClearDirty(column). The -1 value has no special meaning here, so a range entry
  /// fires only when column + offset is at least 0.
  /// </summary>
  public void MarkDirty(int column)
  {
    if (_calcs != null)
    {
      foreach (CellCalc calc in this._calcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc))
          calc.Lock();
      }
    }
    if (_calcs2 != null)
    {
      foreach (RowCalc calc2 in _calcs2)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc2))
          calc2.InsertRow();
      }
    }
    if (_calcs3 != null)
    {
      foreach (ColumnCalc calc3 in _calcs3)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc3))
          calc3.InvalidateColumn();
      }
    }
    if (_calcs4 != null)
    {
      foreach (ColumnRange cc in _calcs4)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(cc))
        {
          // Example: column 4 and offset 1 invalidate rows 5 through 5 of the target column.
          if (column + cc.Start2 >= 0)
            cc.Column2.InvalidateColumnRange(column + cc.Start2, cc.Span2);
        }
      }
    }
    if (m_objCalcs != null)
    {
      foreach (CalcNode objCalc in m_objCalcs)
      {
        if (m_nonNotifiableCalcs == null || !m_nonNotifiableCalcs.Contains(objCalc))
          objCalc.IsDirty = true;
      }
    }
  }

  /// <summary>
  /// Undoes MarkDirty(column) with the same filters and the same column + offset test.
  /// </summary>
  public void ClearDirty(int column)
  {
    if (_calcs != null)
    {
      foreach (CellCalc calc in this._calcs)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc))
          calc.Unlock();
      }
    }
    if (_calcs2 != null)
    {
      foreach (RowCalc calc2 in _calcs2)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc2))
          calc2.RemoveRow();
      }
    }
    if (_calcs3 != null)
    {
      foreach (ColumnCalc calc3 in _calcs3)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(calc3))
          calc3.RefreshColumn();
      }
    }
    if (_calcs4 != null)
    {
      foreach (ColumnRange cc in _calcs4)
      {
        if (this.m_nonNotifiableCalcs == null || !this.m_nonNotifiableCalcs.Contains(cc))
        {
          // Uses the same start row as MarkDirty, so a range refreshed here matches the one
          // invalidated there.
          if (column + cc.Start2 >= 0)
            cc.Column2.RefreshColumnRange(column + cc.Start2, cc.Span2);
        }
      }
    }
    if (m_objCalcs != null)
    {
      foreach (CalcNode objCalc in m_objCalcs)
      {
        if (m_nonNotifiableCalcs == null || !m_nonNotifiableCalcs.Contains(objCalc))
          objCalc.IsDirty = false;
      }
    }
  }

  public override string ToString()
  {
    return "{ColumnCalc}";
  }

  /// <summary>
  /// Value key for a range dependent: a target column, a row offset and a row count. Equals comes
  /// from default struct equality over the three fields.
  /// </summary>
  private struct ColumnRange
  {
    private ColumnCalc m_column;
    private int m_offset;
    private int m_count;
    public ColumnRange(ColumnCalc column, int offset, int count)
    {
      m_column = column;
      m_offset = offset;
      m_count = count;
    }
    public ColumnCalc Column2
    {
      get { return m_column; }
    }
    public int Start2
    {
      get { return m_offset; }
    }
    public int Span2
    {
      get { return m_count; }
    }
    /// <summary>
    /// Mixes the fields with factor 31. Example: for a column hash h, offset 2 and count 1, the
    /// result is 961h + 63, which wraps in the default unchecked context.
    /// </summary>
    public override int GetHashCode()
    {
      int hash = m_column.GetHashCode();
      hash = 31 * hash + m_offset;
      hash = 31 * hash + m_count;
      return hash;
    }
  }
}

/// <summary>
/// Value-type key pairing a watched column with its style model. RemoveColumnStyleWatcher matches
/// it by field values.
/// </summary>
internal struct ColumnStyleWatcher
{
  private ISheetStyleModel _styleModel;
  private ColumnCalc _calc;
  public ColumnStyleWatcher(ColumnCalc calc, ISheetStyleModel styleModel)
  {
    this._styleModel = styleModel;
    this._calc = calc;
  }

  public ISheetStyleModel StyleModel
  {
    get { return this._styleModel; }
  }

  public ColumnCalc Column
  {
    get { return this._calc; }
  }
}

/// <summary>
/// One formula slot, identified by (owner, index). It is routed to the sheet's calc controller or
/// calc context, and it carries row, column and ahead/behind links.
/// </summary>
internal class CalcNode
{
  private bool _isDirty;
  private FormulaManager _owner;
  private int _index;
  /// <summary>
  /// Row and column link pairs, exposed only through their properties; nothing here walks them.
  /// </summary>
  private CalcNode _prevInRow;
  private CalcNode _nextInRow;
  private CalcNode _prevInColumn;
  private CalcNode _nextInColumn;
  /// <summary>
  /// Public fields that Ahead2 and Behind2 also read and write, so both paths reach the same
  /// storage.
  /// </summary>
  public CalcNode Ahead;
  public CalcNode Behind;

  public CalcNode PrevInColumn
  {
    get
    {
      return this._prevInColumn;
    }
    set
    {
      this._prevInColumn = value;
    }
  }
  public CalcNode NextInColumn
  {
    get
    {
      return this._nextInColumn;
    }
    set
    {
      this._nextInColumn = value;
    }
  }
  /// <summary>
  /// Set and cleared by the MarkDirty and ClearDirty passes of CellCalc and ColumnCalc.
  /// </summary>
  public bool IsDirty
  {
    get
    {
      return this._isDirty;
    }
    set
    {
      this._isDirty = value;
    }
  }
  public FormulaManager Owner
  {
    get { return this._owner; }
  }
  public int Index
  {
    get { return this._index; }
  }
  public CalcNode PrevInRow
  {
    get
    {
      return this._prevInRow;
    }
    set
    {
      this._prevInRow = value;
    }
  }

  public CalcNode NextInRow
  {
    get
    {
      return this._nextInRow;
    }
    set
    {
      this._nextInRow = value;
    }
  }
  /// <summary>
  /// Owner must not be null, because QueueForRecalc and RemoveFromOwner reach the sheet through
  /// Owner.SheetModel.
  /// </summary>
  public CalcNode(FormulaManager owner, int index)
  {
    this._owner = owner;
    this._index = index;
  }
  /// <summary>
  /// Goes through the controller's ClearValue, the same call that RegisterCalc uses for cells and
  /// columns.
  /// </summary>
  public void QueueForRecalc()
  {
    Owner.SheetModel.CalcController.ClearValue(this);
  }

  public CalcNode Ahead2
  {
    get { return this.Ahead; }
    set { this.Ahead = value; }
  }
  public CalcNode Behind2
  {
    get { return Behind; }
    set { Behind = value; }
  }

  /// <summary>
  /// Goes through the sheet's calcContext, not through CalcController.
  /// </summary>
  internal void RemoveFromOwner()
  {
    Owner.SheetModel.calcContext.MarkDirty(this);
  }
}

/// <summary>
/// Parsed formula at one slot of a FormulaManager, paired with the CalcNode that the dependency
/// sets hold for it.
/// </summary>
internal class FormulaCell
{
  //
  //Data
  //
  private CalcNode _node;
  private int _index;
  private FarPoint.CalcEngine.Expression _expressionTree;
  private FormulaManager _owner;
  private List<RangeElement<Expression>> _rangeElements;
  private List<List<ExternalReferenceExpression>> _externalRanges;
  /// <summary>
  /// Recomputed on every Expression assignment from the model's context type.
  /// </summary>
  private bool _relativeReference;

  public List<List<ExternalReferenceExpression>> ExternalReferences
  {
    get
    {
      return this._externalRanges;
    }
  }

  public int Index
  {
    get { return this._index; }
  }

  public Expression Expression
  {
    get { return this._expressionTree; }
    set
    {
      // Each assignment runs ComputeContextType on the new tree and drops the cached range
      // elements.
      this._expressionTree = value;
      FormulaContextType fc = this.Owner.SheetModel.ComputeContextType(this._expressionTree);
      // True only when RelativeReference is set and SemiRelativeReference is not. Example: flags
      // Relative|SemiRelative give false, and Relative alone gives true.
      this._relativeReference = (fc & FormulaContextType.RelativeReference) == FormulaContextType.RelativeReference && !((fc & FormulaContextType.SemiRelativeReference) == FormulaContextType.SemiRelativeReference);
      this._rangeElements = null;
    }
  }

  public FormulaManager Owner
  {
    get { return this._owner; }
  }

  public CalcNode Node
  {
    get { return this._node; }
  }

  /// <summary>
  /// _owner must be assigned before Expression, because the setter reads Owner.SheetModel.
  /// </summary>
  public FormulaCell(FormulaManager owner, int index, FarPoint.CalcEngine.Expression expressionTree)
  {
    this._owner = owner;
    this._index = index;
    this.Expression = expressionTree;
    // The node shares the cell's owner and index, so it names the same formula slot.
    this._node = new CalcNode(owner, index);
    this._externalRanges = new List<List<ExternalReferenceExpression>>();
  }

  /// <summary>
  /// Returns null when there is no expression. Otherwise it returns the cached list, which every
  /// Expression assignment resets to null.
  /// </summary>
  public List<RangeElement<Expression>> GetRangeElements()
  {
    if(this._expressionTree == null)
      return null;
    return this._rangeElements;
  }
}
