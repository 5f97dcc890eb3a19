/*
 * Maintains per-column row filter state for a sheet view and keeps it in step with the sheet's
 * data model and its column header filter combo boxes. Column definitions in
 * columnDefinitionCollection decide which model columns are filterable. Their positions index
 * three parallel stores (filteredInRows, filterByStrings and isColumnFiltered), which
 * OnFilterColumnDefinitionCollectionChanged grows and shrinks as definitions are added or removed.
 * A row is visible when it is in the intersection of the filtered-in row lists, and that result is
 * cached until a data-model event or a reset clears it. Data-model events shift or drop
 * definitions and ask the sheet to re-run filtering, and the filter strings round-trip through
 * XML.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Web.Spread
{
[Serializable]
public abstract class DefaultRowFilter: IRowFilter, IRowFilterComboSupport, FarPoint.Web.Spread.Model.ISerializeSupport
{
  /// <summary>
  /// The sheet reference is not serialized, so it must be restored through the SheetView property,
  /// which also re-hooks the data-model event; until then most methods return early on a null
  /// sheet.
  /// </summary>
  [NonSerialized]
  internal SheetView sheetView;

  /// <summary>
  /// One entry per column definition, in collection order; each entry is an int[] of model row
  /// indexes that pass that column's filter, or null when not computed or cleared.
  /// </summary>
  private System.Collections.ArrayList filteredInRows;
  /// <summary>
  /// Model row indexes recorded by AddFilteredOutRow; a non-empty list is what makes
  /// GetIntersectedFilteredInRows() report an empty array instead of null when no row survives.
  /// </summary>
  private System.Collections.ArrayList filteredOutRows;
  /// <summary>
  /// Cache for GetIntersectedFilteredInRows(); null means it must be recomputed, and it is cleared
  /// on every data-model event and by ResetFilter and RemoveColumn.
  /// </summary>
  private int[] cachedIntersectedFilteredInRowIndexes;
  internal FilterColumnDefinitionCollection columnDefinitionCollection = new FilterColumnDefinitionCollection();
  /// <summary>
  /// Indexed like columnDefinitionCollection; a null entry means no filter text, which
  /// GetColumnFilterBy reports as AllString.
  /// </summary>
  private string[] filterByStrings = new string[0];
  /// <summary>
  /// Indexed like columnDefinitionCollection; at least one entry must be true before
  /// IsRowFilteredOut or the all-columns intersection does any work.
  /// </summary>
  private bool[] isColumnFiltered = new bool[0];
  private bool showFilterIndicator = true;
  /// <summary>
  /// Rows listed here are never reported as filtered out by IsRowFilteredOut and are appended to a
  /// non-empty intersection result.
  /// </summary>
  private int[] unfilteredRowIndexes = new int[0];

  /// <summary>
  /// Display texts for the no-filter, empty-cell and non-empty-cell choices; GetColumnFilterBy
  /// returns allString for a column without filter text.
  /// </summary>
  internal string allString = "(All)";
  internal string blanksString = "(Blanks)";
  internal string nonBlanksString = "(NonBlanks)";

  /// <summary>
  /// Leaves sheetView null, so every method that checks for a null sheet returns early until the
  /// SheetView property is assigned.
  /// </summary>
  internal DefaultRowFilter()
  {
  }

  public DefaultRowFilter(SheetView sheetView)
  {
    this.sheetView = sheetView;
    // Hooks the data-model Changed event so the filter state follows later edits to the sheet's
    // data.
    SetupEventHandlers();
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void SetupEventHandlers()
  {
    if (sheetView == null)
      return;

    // Removing the handler before adding it keeps a single subscription when this method runs more
    // than once, as it does each time the SheetView property is set.
    sheetView.DataModel.Changed -= new FarPoint.Web.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
    sheetView.DataModel.Changed += new FarPoint.Web.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
  }

  /// <summary>
  /// Reacts to each data-model change: the cached intersection is dropped first, then the event
  /// type decides whether definitions are dropped, shifted or left alone, and the sheet is asked to
  /// re-run the row filter.
  /// </summary>
  public void OnDataModelChanged(object sender, FarPoint.Web.Spread.Model.SheetDataModelEventArgs e)
  {
    if (sheetView == null)
      return;

    // Any data change can alter which rows pass, so the cached intersection is discarded before
    // anything else.
    ResetCachedIntersectedFilteredInRowIndexes();

    switch (e.Type)
    {
      case FarPoint.Web.Spread.Model.SheetDataModelEventType.ModelUpdated:
        {
          int n;
          FilterColumnDefinition columnDefinition;

          // Definitions whose model column no longer exists in the replaced model are dropped; n
          // is stepped back so the definition that slides into slot n is not skipped. Each removal
          // raises the collection's Changed event, which also shrinks the parallel arrays.
          for (n = 0; n < columnDefinitionCollection.Count; n++)
          {
            columnDefinition = columnDefinitionCollection[n];
            if (columnDefinition.ColumnIndex >= sheetView.ColumnCount)
            {
              columnDefinitionCollection.RemoveAt(n);
              n--;
            }
          }

          // Every computed row list is cleared, since the lists refer to rows of the old model.
          ClearFilteredRows();
          int fi, vc;
          string filterBy;
          System.Collections.ArrayList filterItems;
          // A filtered column whose current filter text is no longer among the drop-down items
          // built from the new data is reset. For example, a column filtered by a value that no
          // cell of the new model holds loses its filter.
          for (n = 0; n < columnDefinitionCollection.Count; n++)
          {
            columnDefinition = columnDefinitionCollection[n];
            fi = GetColumnFilterIndexFromColumnIndex(columnDefinition.ColumnIndex);
            if (isColumnFiltered[fi])
            {
              vc = sheetView.GetViewColumnFromModelColumn(columnDefinition.ColumnIndex);
              filterItems = sheetView.GetDropDownFilterItems(vc);
              filterBy = this.GetColumnFilterBy(columnDefinition.ColumnIndex);
              if ((filterItems != null) && filterItems.IndexOf(filterBy) == -1)
              {
                sheetView.ResetFilteredColumn(columnDefinition.ColumnIndex);
              }
            }
          }

          sheetView.InvalidateRowFilter(true, true);
        }
        break;

      case FarPoint.Web.Spread.Model.SheetDataModelEventType.CellsUpdated:
        {
          // Walks every model column of the updated block; only columns with an active filter are
          // re-filtered with their current filter text.
          for (int c = e.Column; c < e.Column + e.ColumnCount; c++)
          {
            int columnIndex = c;
            int viewColumnIndex = sheetView.GetViewColumnFromModelColumn(c);

            if (this.IsFiltered(columnIndex))
            {
              string CellsUpdatedFilter = this.GetColumnFilterBy(columnIndex);
              // A Row of -1 is handled as a whole-column update. Besides re-filtering, the header
              // combo gets a fresh item list and shows the current filter text again, and the
              // selection is cleared.
              if (e.Row != -1)
              {
                sheetView.AutoFilterColumn(viewColumnIndex, CellsUpdatedFilter);
              }
              else
              {
                // The filter combo sits in the header row given by ColumnHeaderAutoFilterIndex,
                // with a negative value treated as row 0.
                int indexOfRowFilterComboRow = Math.Max(sheetView.ColumnHeaderAutoFilterIndex, 0);
                sheetView.AutoFilterColumn(viewColumnIndex, CellsUpdatedFilter);
                // updating the dropdown items
                ((ComboBoxCellType)sheetView.ColumnHeader.Cells[indexOfRowFilterComboRow, viewColumnIndex].CellType).Items = (String[])sheetView.GetDropDownFilterItems(viewColumnIndex).ToArray(typeof(string));
                // updating the dropdown value
                sheetView.ColumnHeader.Cells[indexOfRowFilterComboRow, viewColumnIndex].Value = CellsUpdatedFilter;
                sheetView.SelectionModel.ClearSelection();
              }

              sheetView.InvalidateRowFilter(true, true);
            }
          }
        }
        break;

      case FarPoint.Web.Spread.Model.SheetDataModelEventType.ColumnsAdded:
        {
          // The filtered flags and filter strings are snapshotted first because SetColumnFilterBy
          // and SetIsFiltered find their slots by column index, and those indexes are about to
          // shift. Array.Copy takes the first Count entries of each array.
          int[] columnIndexs = new int[columnDefinitionCollection.Count];


          bool[] bb = new bool[columnDefinitionCollection.Count];
          string[] mv = new string[columnDefinitionCollection.Count];

          Array.Copy(isColumnFiltered, bb, columnDefinitionCollection.Count);
          Array.Copy(filterByStrings, mv, columnDefinitionCollection.Count);

          for (int n = 0; n < columnDefinitionCollection.Count; n++)
          {
            FilterColumnDefinition columnDefinition = columnDefinitionCollection[n];

            // Definitions at or right of the insertion point move right by the number of added
            // columns. For example, with 2 columns inserted at 3, a definition on column 5 moves
            // to 7 and one on column 1 stays.
            if (columnDefinition.ColumnIndex >= e.Column)
            {
              columnDefinition._ColumnIndex = columnDefinition._ColumnIndex + e.ColumnCount;
            }

            columnIndexs[n] = columnDefinition.ColumnIndex;
          }

          // Writes the snapshot back under the shifted indexes; an unfiltered column gets null
          // filter text, which also clears its computed row list.
          for (int n = 0; n < columnDefinitionCollection.Count; n++)
          {
            if (bb[n] == true)
            {
              this.SetColumnFilterBy(columnIndexs[n], mv[n]);
              this.SetIsFiltered(columnIndexs[n], true);
            }
            else
            {
              this.SetColumnFilterBy(columnIndexs[n], null);
              this.SetIsFiltered(columnIndexs[n], false);
            }
          }

          sheetView.InvalidateRowFilter(false, true);
        }
        break;

      case FarPoint.Web.Spread.Model.SheetDataModelEventType.ColumnsRemoved:
        {
          // md collects the surviving definitions' new column indexes, while md2 and mv snapshot
          // flags and filter texts so they can be compacted in step with removals.
          int[] md = new int[columnDefinitionCollection.Count];
          bool[] md2 = new bool[columnDefinitionCollection.Count];
          string[] mv = new string[columnDefinitionCollection.Count];
          bool recalRowFilter = false;

          Array.Copy(isColumnFiltered, md2, columnDefinitionCollection.Count);
          Array.Copy(filterByStrings, mv, columnDefinitionCollection.Count);

          for (int n = 0; n < columnDefinitionCollection.Count; n++)
          {
            FilterColumnDefinition columnDefinition = columnDefinitionCollection[n];

            // Definitions inside the removed range are deleted and both snapshots are shifted left
            // from n so they stay aligned with the collection, whose Count has already dropped by
            // one; n is stepped back to revisit the slot. For example, removing 2 columns at 3
            // deletes definitions on 3 and 4 and moves one on 6 to 4.
            if (columnDefinition.ColumnIndex >= e.Column
              && columnDefinition.ColumnIndex < e.Column + e.ColumnCount)
            {
              columnDefinitionCollection.Remove(columnDefinition);
              recalRowFilter = true;
              Array.Copy(md2, n + 1, md2, n, columnDefinitionCollection.Count - n);
              Array.Copy(mv, n + 1, mv, n, columnDefinitionCollection.Count - n);
              n--;
            }
            else
            {
              if (columnDefinition.ColumnIndex >= e.Column + e.ColumnCount)
              {
                // Definitions right of the removed range move left by the removed count and get
                // their header combo rebuilt at the new position.
                columnDefinition._ColumnIndex = columnDefinition._ColumnIndex - e.ColumnCount;
                AddRowFilterCombo(columnDefinition._ColumnIndex);
              }

              md[n] = columnDefinition.ColumnIndex;
            }
          }

          for (int n = 0; n < columnDefinitionCollection.Count; n++)
          {
            if (md2[n])
            {
              this.SetColumnFilterBy(md[n], mv[n]);
              this.SetIsFiltered(md[n], true);
            }
            else
            {
              this.SetColumnFilterBy(md[n], null);
              this.SetIsFiltered(md[n], false);
            }
          }

          // When any definition was removed, the intersection, already cleared at the top, is
          // rebuilt from the remaining columns before the sheet re-filters.
          if (recalRowFilter)
            GetIntersectedFilteredInRows();
          sheetView.InvalidateRowFilter(true, true);
        }
        break;
      // Row insertions and removals only ask the sheet to re-filter; the cached intersection was
      // already cleared above.
      case FarPoint.Web.Spread.Model.SheetDataModelEventType.RowsAdded:
        sheetView.InvalidateRowFilter(true, true);
        break;
      case FarPoint.Web.Spread.Model.SheetDataModelEventType.RowsRemoved:
        sheetView.InvalidateRowFilter(true, true);
        break;
    }
  }

  /// <summary>
  /// Hooks the collection's Changed event, using remove-then-add so there is one subscription, and
  /// sizes the parallel stores to the current definitions: one null row list, null filter text and
  /// false flag each. With no definitions, filterByStrings and isColumnFiltered keep their current
  /// contents. The filtered-out list starts empty, and with a sheet attached every defined column
  /// is reset.
  /// </summary>
  internal void Init()
  {
    columnDefinitionCollection.Changed -= new System.ComponentModel.CollectionChangeEventHandler(this.OnFilterColumnDefinitionCollectionChanged);
    columnDefinitionCollection.Changed += new System.ComponentModel.CollectionChangeEventHandler(this.OnFilterColumnDefinitionCollectionChanged);

    filteredInRows = new System.Collections.ArrayList();

    if (columnDefinitionCollection.Count > 0)
    {
      for (int n = 0; n < columnDefinitionCollection.Count; n++)
      {
        this.filteredInRows.Add(null);
      }
      this.filterByStrings = new string[this.columnDefinitionCollection.Count];
      this.isColumnFiltered = new bool[this.columnDefinitionCollection.Count];
    }

    this.filteredOutRows = new System.Collections.ArrayList();

    if (this.sheetView != null)
      ResetFilter();
  }

  #region Properties
  public bool ShowFilterIndicator
  {
    get
    {
      return this.showFilterIndicator;
    }
    set
    {
      // Setting this adds or removes the header filter combos of the defined columns to match the
      // new value.
      this.showFilterIndicator = value;
      AddOrRemoveRowFilterCombos();
    }
  }

  public string AllString
  {
    get
    {
      return allString;
    }
    set
    {
      allString = value;
    }
  }

  public string BlanksString
  {
    get
    {
      return blanksString;
    }
    set
    {
      blanksString = value;
    }
  }

  public string NonBlanksString
  {
    get
    {
      return nonBlanksString;
    }
    set
    {
      nonBlanksString = value;
    }
  }

  /// <summary>
  /// The setter requires an attached sheet when given a non-empty array. Any index outside
  /// 0..RowCount-1 makes the whole list empty. Entries picked out by the IndexOf check against the
  /// current list are overwritten with -1 in the caller's array and left out of the stored copy.
  /// With none picked, the caller's array itself is stored, and null stores an empty array.
  /// </summary>
  public int[] UnfilteredRows
  {
    get
    {
      return unfilteredRowIndexes;
    }
    set
    {
      int n = 0;
      if (value != null && value.Length > 0)
      {
        for (int i = 0; i < value.Length; i++)
        {
          if (value[i] < 0 || value[i] >= sheetView.RowCount)
          {
            this.unfilteredRowIndexes = new int[0];
            return;
          }
          if (Array.IndexOf(unfilteredRowIndexes, value[i]) > 1)
          {
            value[i] = -1;
            n++;
          }
        }
      }
      if (n > 0)
      {
        int k = 0;
        this.unfilteredRowIndexes = new int[value.Length - n];
        for (int i = 0; i < value.Length; i++)
        {
          if (value[i] != -1)
          {
            unfilteredRowIndexes[k++] = value[i];
          }
        }
      }
      else
        this.unfilteredRowIndexes = value != null ? value : new int[0];
    }
  }

  public virtual FilterColumnDefinitionCollection ColumnDefinitions
  {
    get
    {
      return columnDefinitionCollection;
    }
  }

  public SheetView SheetView
  {
    get
    {
      return sheetView;
    }
    // Re-hooks the data-model event and passes each stored column through
    // GetModelColumnFromViewColumn, so indexes held before the sheet was attached are read as view
    // columns. Each filter item is also given the new sheet, even when that is null.
    set
    {
      sheetView = value;
      SetupEventHandlers();
      foreach (FilterColumnDefinition fcd in ColumnDefinitions)
      {
        if (sheetView != null)
        {
          fcd._ColumnIndex = sheetView.GetModelColumnFromViewColumn(fcd._ColumnIndex);
        }

        foreach (IFilterItem fi in fcd.Filters)
          fi.SheetView = value;
      }
    }
  }

  #endregion
  #region ColumnDefinition Changed
  /// <summary>
  /// Resets the sheet's filter on the column and deletes the definition, whose Changed handler
  /// shrinks the parallel arrays. It then re-filters, clears the header cell if it still holds a
  /// filter combo, and drops the cached intersection.
  /// </summary>
  private void RemoveColumn(FilterColumnDefinition fcd)
  {
    if (sheetView != null)
    {
      sheetView.ResetFilteredColumn(sheetView.GetViewColumnFromModelColumn(fcd.ColumnIndex));
    }
    columnDefinitionCollection.Remove(fcd);
    if (sheetView != null)
    {
      sheetView.InvalidateRowFilter(true, true);
      if (showFilterIndicator)
      {
        int rowFilterIndex = Math.Max(sheetView.ColumnHeaderAutoFilterIndex, 0);
        int columnIndex = sheetView.GetViewColumnFromModelColumn(fcd._ColumnIndex);

        if (sheetView.ColumnHeader.RowCount > rowFilterIndex
            && sheetView.ColumnHeader.Cells[rowFilterIndex, columnIndex].CellType is RowFilterComboBox)
        {
          sheetView.ColumnHeader.Cells[rowFilterIndex, columnIndex].CellType = null;
          sheetView.ColumnHeader.Cells[rowFilterIndex, columnIndex].Value = null;
        }
      }
    }
    ResetCachedIntersectedFilteredInRowIndexes();
  }

  /// <summary>
  /// Takes a view column when a sheet is attached, converts it to a model column and removes the
  /// definitions on that column.
  /// </summary>
  public void RemoveColumn(int columnIndex)
  {
    if (sheetView != null)
      columnIndex = sheetView.GetModelColumnFromViewColumn(columnIndex);
    for (int i = 0; i < columnDefinitionCollection.Count; i++)
      if (columnDefinitionCollection[i].ColumnIndex == columnIndex)
        RemoveColumn(columnDefinitionCollection[i]);
  }

  /// <summary>
  /// Stores a new definition with the same column and list behaviour and the same filter items, not
  /// the caller's object. Adding it raises the Changed event, which extends the parallel arrays and
  /// may insert a default filter item at the front.
  /// </summary>
  public void AddColumn(FilterColumnDefinition fcd)
  {
    FilterColumnDefinition newFCD = null;

    if (sheetView != null)
    {
      newFCD = new FilterColumnDefinition(fcd.ColumnIndex, fcd.ListBehavior);
    }
    else
    {
      newFCD = new FilterColumnDefinition(fcd.ColumnIndex, fcd.ListBehavior);
    }
    if (fcd.Filters != null && fcd.Filters.Count > 0)
    {
      foreach (IFilterItem ifi in fcd.Filters)
        newFCD.Filters.Add(ifi);
    }
    this.columnDefinitionCollection.Add(newFCD);
    if (sheetView != null)
    {
      sheetView.InvalidateRowFilter(true, true);
    }
  }

  /// <summary>
  /// With a sheet attached the argument is a view column and the model column is stored and given a
  /// header combo; without a sheet the value is stored unchanged.
  /// </summary>
  public void AddColumn(int viewColumnIndex)
  {
    int modelColumnIndex = viewColumnIndex;
    if (sheetView != null)
      modelColumnIndex = sheetView.GetModelColumnFromViewColumn(viewColumnIndex);
    FilterColumnDefinition fcd = new FilterColumnDefinition(modelColumnIndex);
    AddColumn(fcd);
    if (sheetView != null)
      AddRowFilterCombo(modelColumnIndex);

  }

  /// <summary>
  /// Same as the single-argument overload, with an explicit list behaviour for the new definition.
  /// </summary>
  public void AddColumn(int viewColumnIndex, FilterListBehavior listBehavior)
  {
    FilterColumnDefinition fcd = null;
    int newColumn = 0;
    if (sheetView != null)
    {
      newColumn = sheetView.GetModelColumnFromViewColumn(viewColumnIndex);
      fcd = new FilterColumnDefinition(newColumn, listBehavior);
    }
    else
      fcd = new FilterColumnDefinition(viewColumnIndex, listBehavior);

    AddColumn(fcd);
    if (sheetView != null)
      AddRowFilterCombo(newColumn);
  }

  /// <summary>
  /// Keeps filteredInRows, filterByStrings and isColumnFiltered aligned with the collection. On Add
  /// each store gains one slot at the end, matching a definition appended to the collection. On
  /// Remove the definition's slot is cut out and its header combo cleared.
  /// </summary>
  public void OnFilterColumnDefinitionCollectionChanged(object o, System.ComponentModel.CollectionChangeEventArgs e)
  {
    if (e.Action == System.ComponentModel.CollectionChangeAction.Add)
    {
      FilterColumnDefinition fcd = (FilterColumnDefinition)e.Element;

      FilterListBehavior listBehavior = fcd.ListBehavior;     
      
      // Count already includes the new definition, so copying the old arrays into these longer
      // ones leaves the new slot null and false.
      string[] tmp = new string[columnDefinitionCollection.Count];
      bool[] tmp1 = new bool[columnDefinitionCollection.Count];

      this.filteredInRows.Add(null);

      filterByStrings.CopyTo(tmp, 0);
      filterByStrings = tmp;

      isColumnFiltered.CopyTo(tmp1, 0);
      isColumnFiltered = tmp1;

      // A definition whose first filter is not a DefaultFilterItem gets one inserted at the front
      // when its list behaviour includes DefaultFilter, Blank or NonBlank.
      if (fcd.Filters.Count == 0 || fcd.Filters[0].GetType() != typeof(DefaultFilterItem))
      {
        if ((listBehavior & FilterListBehavior.DefaultFilter) == FilterListBehavior.DefaultFilter
              || (listBehavior & FilterListBehavior.Blank) == FilterListBehavior.Blank
              || (listBehavior & FilterListBehavior.NonBlank) == FilterListBehavior.NonBlank)
        {
          DefaultFilterItem defaultFilterItem = new DefaultFilterItem(sheetView);
          fcd.Filters.Insert(0, defaultFilterItem);
        }
      }

      if (e.Element is FilterColumnDefinition)
      {
        FilterColumnDefinition fcd2 = (FilterColumnDefinition)e.Element;

        if (sheetView != null && sheetView.RowFilter != null)
        {
          AddRowFilterCombo(fcd2.ColumnIndex);
        }

      }

    }
    else if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
    {
      FilterColumnDefinition fcd = (FilterColumnDefinition)e.Element;

      int index = columnDefinitionCollection.IndexOf(fcd);

      string[] tmp = new string[columnDefinitionCollection.Count];
      bool[] tmp1 = new bool[columnDefinitionCollection.Count];

      // Copies every slot except index, moving later slots left by one; for example, slots a, b, c
      // with index 1 become a, c.
      for (int n = 0; n < filterByStrings.Length; n++)
      {
        if (n < index)
        {
          tmp[n] = filterByStrings[n];
          tmp1[n] = isColumnFiltered[n];
        }
        else if (n > index)
        {
          tmp[n - 1] = filterByStrings[n];
          tmp1[n - 1] = isColumnFiltered[n];
        }
      }

      // The compacted arrays replace the old ones only while row lists exist, and filteredInRows
      // loses the same slot.
      if (filteredInRows.Count > 0)
      {
        filteredInRows.RemoveAt(index);
        filterByStrings = tmp;
        isColumnFiltered = tmp1;
      }

      // The header combo is cleared only when the definition's column still lies inside the sheet.
      if (sheetView != null && fcd.ColumnIndex < sheetView.ColumnCount)
      {
        RemoveRowFilterCombo(fcd.ColumnIndex);
      }
    }
  }
  #endregion

  public int[] GetFilteredColumnIndexes()
  {
    return columnDefinitionCollection.GetColumnIndexes();
  }

  /// <summary>
  /// Maps a model column to its slot in the definition collection, the index used by the parallel
  /// arrays; callers treat -1 as no definition for that column.
  /// </summary>
  public int GetColumnFilterIndexFromColumnIndex(int columnIndex)
  {
    return columnDefinitionCollection.GetColumnDefinitionIndexFromColumnIndex(columnIndex);
  }

  public FilterColumnDefinition GetFilterColumnDefinition(int columnIndex)
  {
    int i = columnDefinitionCollection.GetColumnDefinitionIndexFromColumnIndex(columnIndex);
    if (i != -1)
    {
      return columnDefinitionCollection[i];
    }
    return null;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void SetFilteredInRowList(int columnIndex, int[] rowList)
  {
    if (columnIndex < 0)
      return;

    int columnDefinitionIndex = GetColumnFilterIndexFromColumnIndex(columnIndex);

    if (columnDefinitionIndex != -1)
      filteredInRows[columnDefinitionIndex] = rowList;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void AddFilteredOutRow(int rowIndex)
  {
    if (sheetView == null)
      return;

    // Takes a view row and records its model row.
    rowIndex = this.sheetView.GetModelRowFromViewRow(rowIndex);

    if (this.filteredOutRows == null)
      this.filteredOutRows = new System.Collections.ArrayList();
    this.filteredOutRows.Add(rowIndex);
  }

  /// <summary>
  /// Takes a view row. The row stays visible when no filtered-out list exists, when it is listed in
  /// UnfilteredRows, when it is below FrozenRowCount, or when no column is flagged as filtered.
  /// Otherwise it is filtered out unless its model row is in the cached intersection. For example,
  /// with 2 frozen rows, view rows 0 and 1 return false.
  /// </summary>
  public bool IsRowFilteredOut(int rowIndex)
  {
    bool foundFilter = false;

    if (this.filteredOutRows == null)
      return false;

    if (Array.IndexOf(this.unfilteredRowIndexes, rowIndex) != -1)
      return false;

    if (rowIndex < this.sheetView.FrozenRowCount)
      return false;

    int i;

    for (i = 0; i < isColumnFiltered.Length; i++)
    {
      if (isColumnFiltered[i] == true)
      {
        foundFilter = true;
        break;
      }
    }

    if (foundFilter == false)
      return false;

    // The intersection holds model rows, so the view row is converted before the lookup.
    rowIndex = this.sheetView.GetModelRowFromViewRow(rowIndex);

    int[] intersectedFilteredInRowIndexes = this.GetIntersectedFilteredInRows();
    int tmp = Array.IndexOf(intersectedFilteredInRowIndexes, rowIndex);
    if (tmp == -1)
      return true;
    return false;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void ClearFilteredRows()
  {
    ClearFilteredRows(-1);
  }

  /// <summary>
  /// With -1, every column's computed row list is set to null and the filtered-out list is emptied.
  /// Any other value is a view column: it is mapped to its model column and definition slot, that
  /// slot's row list is set to null, and the filtered-out entry at the same position is also set to
  /// null if present.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void ClearFilteredRows(int columnIndex)
  {
    if (this.sheetView == null)
      return;

    if (columnIndex == -1)
    {
      if (this.filteredInRows != null)
      {
        for (int i = 0; i < this.filteredInRows.Count; i++)
        {
          this.filteredInRows[i] = null;
        }
      }

      if (this.filteredOutRows != null && this.filteredOutRows.Count > 0)
        this.filteredOutRows.Clear();
    }
    else
    {
      columnIndex = this.sheetView.GetModelColumnFromViewColumn(columnIndex);

      int columnFilterIndex = GetColumnFilterIndexFromColumnIndex(columnIndex);
      if (columnFilterIndex == -1)
        return;
      if (this.filteredInRows.Count > columnFilterIndex && this.filteredInRows[columnFilterIndex] != null)
        this.filteredInRows[columnFilterIndex] = null;
      if (this.filteredOutRows.Count > columnFilterIndex && this.filteredOutRows[columnFilterIndex] != null)
        this.filteredOutRows[columnFilterIndex] = null;
    }
  }

  public void ResetFilter()
  {
    ResetFilter(-1);
  }

  /// <summary>
  /// With -1 every defined column is reset, otherwise only the given model column. Each column
  /// loses its flag and filter text and the cache is dropped. A definition whose column is negative
  /// or past ColumnCount is removed; otherwise a visible filter combo is set back to AllString. The
  /// sheet re-filters once at the end.
  /// </summary>
  public void ResetFilter(int modelColumn)
  {
    if (this.sheetView == null)
      return;

    int[] columns = null;

    if (modelColumn == -1)
    {
      columns = GetFilteredColumnIndexes();
    }
    else
    {
      columns = new int[] { modelColumn };
    }
    for (int c = 0; c < columns.Length; c++)
    {
      modelColumn = columns[c];
      this.SetIsFiltered(modelColumn, false);
      this.SetColumnFilterBy(modelColumn, null);

      int[] filteredColumnIndexs = GetFilteredColumnIndexes();
      // reset rowfilter button base on filter
      int indexOfRowFilterComboRow = Math.Max(sheetView.ColumnHeaderAutoFilterIndex, 0);

      ResetCachedIntersectedFilteredInRowIndexes();

      int columndefinitionIndex = GetColumnFilterIndexFromColumnIndex(modelColumn);

      if (columndefinitionIndex != -1)
      {
        // The definition's column is read from GetFilteredColumnIndexes at the definition's slot.
        int columnIndex = filteredColumnIndexs[columndefinitionIndex];
        if (columnIndex < 0 || modelColumn >= sheetView.ColumnCount)
          this.ColumnDefinitions.RemoveAt(columndefinitionIndex);
        else
        {
          int viewColumnIndex = sheetView.GetViewColumnFromModelColumn(columnIndex);

          if (showFilterIndicator && sheetView.ColumnHeader.RowCount > indexOfRowFilterComboRow
              && sheetView.ColumnHeader.Cells[indexOfRowFilterComboRow, viewColumnIndex].CellType is RowFilterComboBox)
          {
            sheetView.ColumnHeader.Cells[indexOfRowFilterComboRow, viewColumnIndex].Value = this.AllString;
          }
        }
      }

    }
    sheetView.InvalidateRowFilter(true, true);
  }

  /// <summary>
  /// Determines whether or not a column has been modified by the filter at the current time.
  /// </summary>
  /// <param name="modelColumn">The model index of the column.</param>
  /// <returns>True if the column has been filtered, false if it has not. If an invalid column index is
  ///          passed, false is returned.</returns>
  public bool IsFiltered(int modelColumn)
  {
    if (modelColumn < 0)
      return false;
    int columnDefinitionIndex = GetColumnFilterIndexFromColumnIndex(modelColumn);
    // A slot beyond isColumnFiltered's length reads as not filtered.
    return (columnDefinitionIndex >= 0 && columnDefinitionIndex < isColumnFiltered.Length && isColumnFiltered[columnDefinitionIndex]);
  }
  /// <summary>
  /// Sets whether or not a column has been modified by the filter.
  /// </summary>
  /// <param name="columnIndex">The model index of the column.</param>
  /// <param name="isFiltered">True if the column has been filtered, false if it has not.</param>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void SetIsFiltered(int columnIndex, bool isFiltered)
  {
    if (columnIndex < 0)
      return;
    int columnDefinitionIndex = GetColumnFilterIndexFromColumnIndex(columnIndex);
    if (columnDefinitionIndex >= 0 && columnDefinitionIndex < isColumnFiltered.Length)
      isColumnFiltered[columnDefinitionIndex] = isFiltered;
  }
  /// <summary>
  /// Gets the filter value for a specific column.
  /// </summary>
  /// <param name="modelColumnIndex">The model index of the column.</param>
  /// <returns>The current filter string for the column, or null if modelColumnIndex is not a valid index.</returns>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public string GetColumnFilterBy(int modelColumnIndex)
  {
    if (modelColumnIndex < 0)
      return null;
    else
    {
      int columnDefinitionIndex = GetColumnFilterIndexFromColumnIndex(modelColumnIndex);
      if (columnDefinitionIndex >= 0 && columnDefinitionIndex < filterByStrings.Length)
      {
        // A null slot means no filter text and is reported as AllString, "(All)" by default.
        if (filterByStrings[columnDefinitionIndex] == null)
          return AllString;

        return filterByStrings[columnDefinitionIndex];
      }
    }
    return null;
  }
  /// <summary>
  /// Sets the filter value for a specific column.
  /// </summary>
  /// <param name="modelColumnIndex">The model index of the column.</param>
  /// <param name="filterBy">The value the column should be filtered by.</param>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void SetColumnFilterBy(int modelColumnIndex, string filterBy)
  {
    if (modelColumnIndex < 0)
      return;
    int columnDefinitionIndex = GetColumnFilterIndexFromColumnIndex(modelColumnIndex);
    if (columnDefinitionIndex >= 0 && columnDefinitionIndex < filterByStrings.Length)
      filterByStrings[columnDefinitionIndex] = filterBy;

    // Null or empty filter text also drops the column's computed row list. ClearFilteredRows
    // expects a view column, so the model index is converted first when a sheet is attached.
    if (filterBy == null || filterBy.Length == 0)
      ClearFilteredRows(sheetView != null ? sheetView.GetViewColumnFromModelColumn(modelColumnIndex) : modelColumnIndex);
  }
  /// <summary>
  /// Gets the filtered out rows. This will be an empty list if the filtering has not been called.
  /// </summary>
  /// <returns>An <see cref="System.Collections.ArrayList"/> containing all filtered out row indexes.</returns>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public System.Collections.ArrayList GetFilteredOutRowList()
  {
    return this.filteredOutRows;
  }

  /// <summary>
  /// Gets the intersection of the results of the indexes that are for each filtered columns.
  /// </summary>
  /// <returns>An array of integer indexes that are in all of the filtered lists. If there is no
  ///          intersection, an empty array is returned when rows have been filtered out, otherwise null.</returns>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public int[] GetIntersectedFilteredInRows()
  {
    // Returns the cached result while it is set. When the computation finds no surviving rows but
    // rows were recorded as filtered out, an empty array is cached, so callers see that every row
    // is hidden rather than that no filter applies. A null result is left uncached and is
    // recomputed on the next call.
    if (this.cachedIntersectedFilteredInRowIndexes != null)
      return this.cachedIntersectedFilteredInRowIndexes;

    this.cachedIntersectedFilteredInRowIndexes = GetIntersectedFilteredInRows(-1);
    if (this.cachedIntersectedFilteredInRowIndexes == null && this.filteredOutRows.Count > 0)
      this.cachedIntersectedFilteredInRowIndexes = new int[0];
    return this.cachedIntersectedFilteredInRowIndexes;
  }

  /// <summary>
  /// Gets the intersection of the filtered-in row indexes of all columns except the specified one.
  /// </summary>
  /// <param name="modelColumnIndex">The model index of the column to leave out, or -1 for all filtered columns.</param>
  /// <returns>An array of integer indexes that are in all of the considered filtered lists, or null if <paramref name="modelColumnIndex"/>
  ///          is invalid or if no row index is found.</returns>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public int[] GetIntersectedFilteredInRows(int modelColumnIndex)
  {
    System.Collections.ArrayList intersections = new System.Collections.ArrayList();
    bool first = false;
    int columnIndex = -1;
    bool intersectAll = false;

    // A given column is mapped to its slot and skipped in the loop below. With -1, the method
    // first checks that some column is flagged as filtered and returns null if none is.
    if (modelColumnIndex != -1)
    {
      columnIndex = GetColumnFilterIndexFromColumnIndex(modelColumnIndex);

      if (columnIndex == -1)
        return null;
    }
    else
    {
      // We need the intersection of all rows, no point in grabbing unneed row indexes
      bool foundFiltered = false;
      for (int n = 0; n < columnDefinitionCollection.Count; n++)
      {
        if (isColumnFiltered[n])
        {
          foundFiltered = true;
          break;
        }
      }

      if (foundFiltered)
      {
        intersectAll = true;
      }
      else
      {
        return null;
      }
    }

    //  return the intersection of the rows of the two filtering operations
    for (int n = 0; n < columnDefinitionCollection.Count; n++)
    {
      // In the all-columns pass, a flagged column whose row list is null or empty empties the
      // result at once, since no row can pass every filter.
      if (!intersectAll)
      {
        if (n == columnIndex) // skip the specified column
          continue;
      }
      else
      {
        if (n < filteredInRows.Count && isColumnFiltered[n]) // skip columns without filters
        {
          if (filteredInRows[n] == null || ((int[])filteredInRows[n]).Length == 0)
          {
            intersections.Clear();
            break;
          }
        }
      }

      // Columns with a non-empty row list take part: the first seeds the result, and each later
      // one removes rows it does not contain. For example, lists 1,2,3 and 2,3,4 leave 2,3.
      // Columns with a null or empty list are passed over here.
      if (n < filteredInRows.Count && filteredInRows[n] != null && ((int[])filteredInRows[n]).Length > 0)
      {
        if (!first)
        {
          first = true;
          intersections.AddRange((int[])filteredInRows[n]);
        }
        else
        {
          for (int j = 0; j < intersections.Count; j++)
          {
            if (Array.IndexOf((int[])filteredInRows[n], intersections[j]) == -1)
            {
              // j-- keeps the index on the element that slid into place after RemoveAt.
              intersections.RemoveAt(j--);
            }
          }
        }
      }
    }

    if (intersections.Count == 0)
      return null;

    int i;

    // Only reached with a non-empty intersection. UnfilteredRows entries and frozen rows
    // 0..FrozenRowCount-1 are appended if missing, so they are always kept. For example,
    // FrozenRowCount 2 and result 5 give 5, 0, 1.
    if (this.sheetView.FrozenRowCount > 0 || (this.unfilteredRowIndexes != null && this.unfilteredRowIndexes.Length > 0))
    {
      for (i = 0; i < this.unfilteredRowIndexes.Length; i++)
      {
        if (Object.Equals(intersections.IndexOf(this.unfilteredRowIndexes[i]), -1))
          intersections.Add(this.unfilteredRowIndexes[i]);
      }
      for (i = 0; i < this.sheetView.FrozenRowCount; i++)
      {
        if (Object.Equals(intersections.IndexOf(i), -1))
          intersections.Add(i);
      }
    }

    int[] intersectionIndexes = new int[intersections.Count];
    intersections.CopyTo(intersectionIndexes);
    intersections.Clear();
    return intersectionIndexes;
  }

  /// <summary>
  /// Clears the cached intersected filtered-in row indexes.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void ResetCachedIntersectedFilteredInRowIndexes()
  {
    this.cachedIntersectedFilteredInRowIndexes = null;
  }

  /// <summary>
  /// Moves filter definitions along with moved columns and rebuilds their header combos.
  /// </summary>
  public void MoveFilters(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
  {
    MoveFilters(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, false);
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void MoveFilters(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool ignoreUpdate)
  {
    if (this.sheetView == null)
      return;

    // Only column moves are handled: a call with fromColumn -1 or fromRow other than -1 returns at
    // once.
    if (fromColumn == -1 || fromRow != -1)
      return;

    // First pass: a definition inside the target range but outside the source range would be
    // overwritten by the move, so its sheet filter and header combo are cleared and it is removed.
    // continue skips ic++ because the removal shifts the next definition into slot ic.
    int ic = 0;
    while (ic < ColumnDefinitions.Count)
    {
      FilterColumnDefinition columnDefinition = columnDefinitionCollection[ic];

      int rowFilterComboIndex = Math.Max(this.sheetView.ColumnHeaderAutoFilterIndex, 0);

      if (fromRow == -1 || (fromRow <= rowFilterComboIndex && fromRow + rowCount - 1 >= rowFilterComboIndex))
      {
        if (fromColumn != -1)
        {
          if (columnDefinition.ColumnIndex >= toColumn && columnDefinition.ColumnIndex < toColumn + columnCount)
          {
            if (columnDefinition.ColumnIndex < fromColumn || columnDefinition.ColumnIndex >= fromColumn + columnCount)
            {
              this.sheetView.ResetFilteredColumn(this.sheetView.GetViewColumnFromModelColumn(columnDefinition.ColumnIndex));
              RemoveRowFilterCombo(columnDefinition.ColumnIndex);

              this.columnDefinitionCollection.Remove(columnDefinition);
              continue;
            }
          }
        }
      }
      ic++;
    }

    int[] columnIndexs = new int[columnDefinitionCollection.Count];
    bool[] bb = new bool[columnDefinitionCollection.Count];
    string[] mv = new string[columnDefinitionCollection.Count];

    Array.Copy(isColumnFiltered, bb, columnDefinitionCollection.Count);
    Array.Copy(filterByStrings, mv, columnDefinitionCollection.Count);

    // Second pass: definitions in the source range keep their offset and move by toColumn -
    // fromColumn. For example, moving 2 columns from 5 to 1 sends 5 to 1 and 6 to 2. Unless
    // ignoreUpdate is set, definitions from toColumn up to fromColumn shift right by columnCount
    // to make room. Each definition then gets its header combo rebuilt at its current column.
    for (int n = 0; n < ColumnDefinitions.Count; n++)
    {
      FilterColumnDefinition columnDefinition = columnDefinitionCollection[n];

      int rowFilterComboIndex = Math.Max(this.sheetView.ColumnHeaderAutoFilterIndex, 0);

      if (fromRow == -1 || (fromRow <= rowFilterComboIndex && fromRow + rowCount - 1 >= rowFilterComboIndex))
      {
        if (fromColumn != -1)
        {
          if (columnDefinition.ColumnIndex >= fromColumn
            && columnDefinition.ColumnIndex < fromColumn + columnCount)
          {
            // remove rowfilter in view and then remove it from collection
            this.sheetView.ResetFilteredColumn(this.sheetView.GetViewColumnFromModelColumn(columnDefinition.ColumnIndex));
            RemoveRowFilterCombo(columnDefinition.ColumnIndex);

            columnDefinition._ColumnIndex = toColumn + columnDefinition.ColumnIndex - fromColumn;
          }
          else if (!ignoreUpdate && columnDefinition.ColumnIndex < fromColumn && columnDefinition.ColumnIndex >= toColumn)
          {

            RemoveRowFilterCombo(columnDefinition.ColumnIndex);

            columnDefinition._ColumnIndex = columnDefinition._ColumnIndex + columnCount;
          }

          AddRowFilterCombo(columnDefinition.ColumnIndex);
        }
      }
      columnIndexs[n] = columnDefinition.ColumnIndex;
    }


    sheetView.InvalidateRowFilter(false, true);
  }

  /// <summary>
  /// Does nothing when indicators are hidden or the header has no row at the filter index.
  /// Otherwise the column's header cell gets a new filter combo whose items and values come from
  /// the sheet's drop-down filter items. The combo shows the current filter text and posts back on
  /// change. If the sheet returns no items, the combo gets no items, button or postback settings.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public void AddRowFilterCombo(int modelColumnIndex)
  {
    if (!showFilterIndicator)
      return;

    int rowFilterIndex = Math.Max(sheetView.ColumnHeaderAutoFilterIndex, 0);

    if (sheetView.ColumnHeader.RowCount <= rowFilterIndex)
      return;

    int viewColumnindex = sheetView.GetViewColumnFromModelColumn(modelColumnIndex);

    RowFilterComboBox combo = new RowFilterComboBox();
    sheetView.ColumnHeader.Cells[rowFilterIndex, viewColumnindex].CellType = combo;

    FarPoint.Web.Spread.StyleInfo si = sheetView.ColumnHeaderStyleModel.GetDirectInfo(rowFilterIndex, viewColumnindex, null);
    if (si != null && si.Font != null)
    {
      // When the low byte of the current culture's LCID is 0x11, the font name in the cell's
      // direct style is replaced.
      int LCID = System.Globalization.CultureInfo.CurrentCulture.LCID;
      if ((LCID & 0xFF) == 0x11)
      {
        si.Font.Name = "MS UI Gothic";
      }
    }

    System.Collections.ArrayList items = sheetView.GetDropDownFilterItems(viewColumnindex);
    if (items != null)
    {
      combo.Values = combo.Items = (String[])items.ToArray(typeof(string));
      // With no filter text this shows AllString, because GetColumnFilterBy maps a null slot to
      // it.
      String filter = GetColumnFilterBy(modelColumnIndex);
      if ((filter != null) && (filter.Length > 0))
        sheetView.ColumnHeader.Cells[rowFilterIndex, viewColumnindex].Text = filter;
      combo.ShowButton = true;
      combo.AutoPostBack = true;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void RemoveRowFilterCombo(int modelColumnIndex)
  {
    int rowFilterIndex = Math.Max(sheetView.ColumnHeaderAutoFilterIndex, 0);
    int viewColumnindex = sheetView.GetViewColumnFromModelColumn(modelColumnIndex);

    if (sheetView != null && sheetView.ColumnCount > 0 && sheetView.ColumnHeader.RowCount > rowFilterIndex && sheetView.ColumnHeader.Cells[rowFilterIndex, viewColumnindex].CellType is RowFilterComboBox)
    {
      sheetView.ColumnHeader.Cells[rowFilterIndex, viewColumnindex].CellType = null;
      sheetView.ColumnHeader.Cells[rowFilterIndex, viewColumnindex].Value = null;
    }
  }

  /// <summary>
  /// Applies ShowFilterIndicator to the columns listed by the sheet's RowFilter, not to this
  /// instance's own collection.
  /// </summary>
  private void AddOrRemoveRowFilterCombos()
  {

    if (this.sheetView != null && this.sheetView.RowFilter != null)
    {
      int[] modelColumnIndexs = this.sheetView.RowFilter.GetFilteredColumnIndexes();

      for (int n = 0; n < modelColumnIndexs.Length; n++)
      {
        if (this.showFilterIndicator)
          AddRowFilterCombo(modelColumnIndexs[n]);
        else
          RemoveRowFilterCombo(modelColumnIndexs[n]);
      }
    }
  }

  #region Serialization
  /// <summary>
  /// Writes one FilteredByString element per filterByStrings slot with its position and text;
  /// ShowFilterIndicator is written only when false. A null text becomes an empty attribute, which
  /// Deserialize reads back as null. Flags are not written; Deserialize rebuilds them from the
  /// texts.
  /// </summary>
  public virtual bool Serialize(System.Xml.XmlTextWriter w)
  {
    w.WriteStartElement("FilterByStrings");
    if (!this.ShowFilterIndicator)
      w.WriteAttributeString("ShowFilterIndicator", "false");
    for (int i = 0; i < this.filterByStrings.Length; i++)
    {
      w.WriteStartElement("FilteredByString");
      w.WriteAttributeString("index", i.ToString());
      w.WriteAttributeString("string", this.filterByStrings[i]);
      w.WriteEndElement();
    }
    w.WriteEndElement();
    return true;
  }

  /// <summary>
  /// Reads from the current node up to the closing FilterByStrings element. Each FilteredByString
  /// adds one slot in document order; the index attribute is parsed but not used for placement.
  /// State is replaced only when the closing element is found; otherwise the method returns true
  /// and leaves the filters unchanged.
  /// </summary>
  public virtual bool Deserialize(System.Xml.XmlNodeReader r)
  {
    bool startRead = false;
    bool endFound = false;
    System.Collections.ArrayList strings = new System.Collections.ArrayList();
    string value;

    int index;

    // The first pass inspects the node the reader is already on instead of calling Read, so a
    // reader positioned on the opening FilterByStrings element is handled.
    while (!endFound && (startRead ? r.Read() : (startRead = true)))
    {
      switch (r.NodeType)
      {
        case System.Xml.XmlNodeType.Element:

          if (r.Name.Equals("FilterByStrings"))
          {
            value = r.GetAttribute("ShowFilterIndicator");
            // ShowFilterIndicator becomes true unless the attribute is present and non-empty; the
            // setter also adds or removes the header combos.
            this.ShowFilterIndicator = value == null || value.Length == 0;
            continue;
          }

          if (!r.Name.Equals("FilteredByString"))
            continue;

          if (!r.HasAttributes)
            continue;

          value = string.Empty;

          if (r.MoveToAttribute("index"))
          {
            value = r.GetAttribute("index");

            // checking if the index is not empty
            Convert.ToInt32(value);
          }
          if (r.MoveToAttribute("string"))
          {
            value = r.GetAttribute("string");

            if (value.Length == 0)
              strings.Add(null);
            else
              strings.Add(value);
          }
          else
            strings.Add(null);


          // Moves the reader from the attributes back to the element before the next Read.
          r.MoveToElement();
          break;


        case System.Xml.XmlNodeType.EndElement:
          if (r.Name.Equals("FilterByStrings"))
            endFound = true;
          break;
      }
    }

    if (!endFound)
      return true;

    // Each column with non-null filter text is marked as filtered; for example, texts null and x
    // give flags false and true.
    this.filterByStrings = (string[])strings.ToArray(typeof(string));
    this.isColumnFiltered = new bool[this.filterByStrings.Length];

    for (index = 0; index < this.isColumnFiltered.Length; index++)
    {
      this.isColumnFiltered[index] = (this.filterByStrings[index] != null);
    }

    return true;
  }
  #endregion
}
}
