/*
 * Extends SpreadTable with a lazily created TableView and forwards the table's structural changes
 * to it. Each Fire…ing override raises RangeChanging on the view and each Fire…ed override raises
 * RangeChanged, passing the change kind; header and totals toggles pass -1 for every coordinate.
 * When added to an adapter worksheet, the table restores saved headers, hooks the view's events
 * into the table manager and active sheet view, and may create a row filter; on deletion or
 * removal it notifies and detaches through the SheetTableManager. Renames and auto-filter creation
 * or deletion are mirrored on the view as well.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using SheetView = FarPoint.Win.Spread.SheetView;
using TableView = FarPoint.Win.Spread.TableView;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using Table = GrapeCity.Spreadsheet.Table;
using TableChangeEventType = FarPoint.Win.Spread.Model.TableChangeEventType;
using TableNameChangingEventArgs = FarPoint.Win.Spread.Model.TableNameChangingEventArgs;
using TableNameChangedEventArgs = FarPoint.Win.Spread.Model.TableNameChangedEventArgs;

internal class ViewBoundTable : SpreadTable
{
    internal ViewBoundTable()
        : base()
    {
    }

    internal ViewBoundTable(string name, int r1, int c1, int r2, int c2, bool option1, bool option2)
        : base(name, r1, c1, r2, c2, option1, option2)
    {
    }

    /// <summary>
    /// Does nothing unless the worksheet is a SpreadWorksheetAdapter with a SheetTableManager; the
    /// manager is told about the removal first and then this table is activated.
    /// </summary>
    internal override void OnBeforeDelete()
    {
        SpreadWorksheetAdapter sheet = this.GetWorksheet() as SpreadWorksheetAdapter;
        if (sheet != null) {
            SheetTableManager tableManager = sheet.TableManager as SheetTableManager;
            if (tableManager != null) {
                tableManager.NotifyTableRemoving(this);
                tableManager.ActivateTable(this);
            }
        }
    }

    /// <summary>
    /// Detaches this table from the given worksheet's SheetTableManager; a non-adapter worksheet or
    /// another manager type is ignored.
    /// </summary>
    internal override void OnAfterDelete(Worksheet worksheet)
    {
        SpreadWorksheetAdapter sheet = worksheet as SpreadWorksheetAdapter;
        if (sheet != null) {
            SheetTableManager tableManager = sheet.TableManager as SheetTableManager;
            tableManager?.DetachTable(this, true, null);
        }
    }

    /// <summary>
    /// Not serialized, so a deserialized table starts without a view and the View getter builds a
    /// fresh one.
    /// </summary>
    [NonSerialized]
    private TableView _view;

    internal TableView View
    {
        get
        {
            // The view is created on first read and bound back to this table; since each Fire…
            // method reads View, raising an event also creates the view if none exists yet.
            if (_view == null) {
                _view = new TableView();
                _view.BoundTable = this;
            }
            return _view;
        }
        set => _view = value;
    }

    protected override void OnAutoFilterCreated()
    {
        base.OnAutoFilterCreated();
        // The base handles the new auto filter first, then the view's row filter is ensured with
        // the argument true (OnAdding passes false).
        this.View?.EnsureRowFilter(true);
    }

    protected override void OnAutoFilterDeleted()
    {
        base.OnAutoFilterDeleted();

        TableView tableView = this.View;
        // Clears the view's cached distinct values and drops its row filter so nothing from the
        // deleted filter is left on the view.
        if (tableView != null && tableView.TableRowFilterInternal != null) {
            tableView.TableRowFilterInternal.ClearCachedDistinctData();
            tableView.TableRowFilterInternal = null;
        }
    }

    internal bool HasView()
    {
        // Reads the field rather than View, so asking doesn't create a view.
        return _view != null;
    }

    internal override Table Clone(Worksheet worksheet, bool skipViewClone, bool option, bool copyTableView = true)
    {
        Table retval = base.Clone(worksheet, skipViewClone, option, copyTableView);
        // The view is cloned only when the clone is a ViewBoundTable, view cloning isn't skipped
        // and this table already has a view; otherwise the clone builds its own view lazily on
        // first use.
        if (retval is ViewBoundTable t && !skipViewClone && this._view != null)
        {
            t.View = this.View.CloneTable();
        }
        return retval;
    }

    internal override void FireColumnAddedEvent(int r1, int c1, int r2, int c2)
    {
        // Completed changes reach the view through RaiseRangeChanged with the affected range and
        // the change kind.
        View.RaiseRangeChanged(
            r1, c1, r2, c2, TableChangeEventType.AddColumn);
    }

    internal override void FireRowAddedEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanged(
            r1, c1, r2, c2, TableChangeEventType.AddRow);
    }

    internal override void FireColumnRemovedEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanged(
            r1, c1, r2, c2, TableChangeEventType.RemoveColumn);
    }

    internal override void FireRowRemovedEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanged(
            r1, c1, r2, c2, TableChangeEventType.RemoveRow);
    }

    internal override void FireTableMovedEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanged(
            r1, c1, r2, c2, TableChangeEventType.Move);
    }

    internal override void FireColumnAddingEvent(int r1, int c1, int r2, int c2)
    {
        // Pending changes reach the view through RaiseRangeChanging with the affected range and
        // the change kind.
        View.RaiseRangeChanging(
            r1, c1, r2, c2, TableChangeEventType.AddColumn);
    }

    internal override void FireRowAddingEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanging(
            r1, c1, r2, c2, TableChangeEventType.AddRow);
    }

    internal override void FireColumnRemovingEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanging(
            r1, c1, r2, c2, TableChangeEventType.RemoveColumn);
    }

    internal override void FireRowRemovingEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanging(
            r1, c1, r2, c2, TableChangeEventType.RemoveRow);
    }

    internal override void FireTableMovingEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanging(
            r1, c1, r2, c2, TableChangeEventType.Move);
    }

    internal override void FireTableTogglingHeaderEvent(int r1, int c1, int r2, int c2)
    {
        // Header and totals toggles ignore the range they receive and send -1 for every
        // coordinate.
        View.RaiseRangeChanging(-1, -1, -1, -1, TableChangeEventType.ShowHideHeader);
    }

    internal override void FireTableToggledHeaderEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanged(-1, -1, -1, -1, TableChangeEventType.ShowHideHeader);
    }

    internal override void FireTableTogglingTotalsRowEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanging(-1, -1, -1, -1, TableChangeEventType.ShowHideTotal);
    }

    internal override void FireTableToggledTotalsRowEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanged(-1, -1, -1, -1, TableChangeEventType.ShowHideTotal);
    }

    internal override void FireTableColumnMovingEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanging(r1, c1, r2, c2, TableChangeEventType.MoveColumn);
    }

    internal override void FireTableColumnMovedEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanged(r1, c1, r2, c2, TableChangeEventType.MoveColumn);
    }

    internal override void FireTableRowMovingEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanging(r1, c1, r2, c2, TableChangeEventType.MoveRow);
    }

    internal override void FireTableRowMovedEvent(int r1, int c1, int r2, int c2)
    {
        View.RaiseRangeChanged(r1, c1, r2, c2, TableChangeEventType.MoveRow);
    }

    protected override void OnRemoved(Worksheet worksheet)
    {
        // The base removal runs first, then the same detach as OnAfterDelete for the given
        // worksheet.
        base.OnRemoved(worksheet);

        OnAfterDelete(worksheet);
    }

    protected override void RenameCore(string name)
    {
        // The changing events carry the new name, raised before the base rename; oldName must be
        // read before base.RenameCore replaces it so the changed event can report it.
        View.RaiseNameChanging(null, new TableNameChangingEventArgs(name));
        View.RaisePropertyChanging("Name", name);
        string oldName = base.Name;
        base.RenameCore(name);
        View.RaisePropertyChanged("Name");
        View.RaiseNameChanged(null, new TableNameChangedEventArgs(oldName));
    }

    internal override void OnAdding(Worksheet worksheet, int row, int col, int rowCnt, int colCnt)
    {
        SpreadWorksheetAdapter sheet = worksheet as SpreadWorksheetAdapter;
        if (sheet != null) {
            SheetTableManager tableManager = sheet.TableManager as SheetTableManager;
            // The direct cast is safe here because sheet already passed the adapter check; its
            // active SheetView receives the view's property changes and becomes the view's owner.
            SheetView sheetView = ((SpreadWorksheetAdapter)worksheet).ActiveView;
            if(tableManager!=null)
            {
                tableManager.RestoreSavedHeaders(row, col, rowCnt, colCnt);
                tableManager.SubscribeTableEvents(View);
                View.PropertyChanged += sheetView.OnTablePropertyChanged;
            }
            View.Owner = sheetView;

            // create filter if necessary: showheaders of (atuofilter is not null)
            if (this.ShowHeaders || this.AutoFilter != null)
            {
                View.EnsureRowFilter(false);
            }
        }
    }

    internal override void GenerateTableColumnNames(string[] columnNames, bool[] showColumnHeaders, uint[] ids)
    {
        // When either array is missing both are rebuilt for the range's width with the column-name
        // prefix plus a 1-based number and every header shown; e.g. a range from column 2 to
        // column 4 gets three names ending in 1, 2 and 3.
        if (columnNames == null || showColumnHeaders == null)
        {
            int columnCount = this.Range.Column2 - this.Range.Column + 1;
            columnNames = new string[columnCount];
            showColumnHeaders = new bool[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                columnNames[i] = TableView.ColumnNamePrefix + (i + 1).ToString();
                showColumnHeaders[i] = true;
            }
        }

        // Zero ids receive, in order, the smallest positive values not used by non-zero ids; e.g.
        // ids {0, 2, 0, 1} become {3, 2, 4, 1}. Duplicates among the non-zero ids are kept as they
        // are.
        if(ids!=null)
        {
            List<int> zeroIdIndexes = new List<int>();
            List<uint> nonZeroIdValues = new List<uint>();
            for (int i = 0, length = ids.Length; i < length; i++)
            {
                if (ids[i] == 0)
                {
                    zeroIdIndexes.Add(i);
                }
                else
                {
                    nonZeroIdValues.Add(ids[i]);
                }
            }
            if(zeroIdIndexes.Count>0)
            {
                uint value = 0;
                for(int i=0,length=zeroIdIndexes.Count;i<length;i++)
                {
                    // value keeps growing across zero slots, so the new ids never repeat one
                    // another even though they aren't added to nonZeroIdValues.
                    do
                    {
                        value++;
                    }
                    while (nonZeroIdValues.Contains(value));
                    ids[zeroIdIndexes[i]] = value;
                }
            }
        }

        base.GenerateTableColumnNames(columnNames, showColumnHeaders, ids);
    }
}
