using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// The data binding of a grid sheet: the data source (a data table, view or set, or a list), the
/// model columns bound to source columns (by name, type and source index), the source record of
/// each model row (-1 for an unbound row), the parent of a child view of a relation, and the flags
/// of adding rows. Rows and columns of the model map to the source through it; reading and writing
/// values stays with the sheet's data model.
/// </summary>
internal class DataBindingManager : SpreadDataManagerBase
{
    private readonly List<int> rowIndexes = new List<int>();
    private readonly SortedDictionary<int, ColumnInfo> columnInfos = new SortedDictionary<int, ColumnInfo>();
    private Worksheet attachedWorksheet;
    private Type itemType;
    private bool autoGenerateColumns = true;
    private int suspendDataCount;
    private int suspendEventCount;
    private bool pendingChange;
    private int bindingCount;

    public DataBindingManager(Worksheet worksheet)
        : base(worksheet)
    {
        attachedWorksheet = worksheet;
        ParentRowIndex = -1;
        ParentRelationName = string.Empty;
    }

    /// <summary>The sheet bound (the one given later by AttachWorksheet for a manager made while loading).</summary>
    internal Worksheet BoundWorksheet => attachedWorksheet;

    #region settings

    /// <summary>Whether a row added past the end of the data goes into the data source.</summary>
    internal bool DataAddNewInternal { get; set; }

    /// <summary>The model of the parent sheet when this sheet is a child view of a relation.</summary>
    internal IChildModelSupport ParentModel { get; set; }

    /// <summary>The parent model as it is saved.</summary>
    internal object ParentSheetModel => ParentModel;

    internal int ParentRowIndex { get; set; }

    internal string ParentRelationName { get; set; }

    /// <summary>Set while the rows and columns are being (re)bound from the data source.</summary>
    internal bool IsBinding => bindingCount > 0;

    /// <summary>Whether the model columns are made from the source's columns; changing it rebinds.</summary>
    internal bool AutoGenerateColumns
    {
        get { return autoGenerateColumns; }
        set
        {
            if (autoGenerateColumns == value)
                return;
            autoGenerateColumns = value;
            Init();
        }
    }

    /// <summary>The same setting without rebinding (while loading or copying).</summary>
    internal bool AutoGenerateColumnsIntenral
    {
        get { return autoGenerateColumns; }
        set { autoGenerateColumns = value; }
    }

    /// <summary>The type of the items of a list source (its properties are the columns).</summary>
    internal Type ItemType
    {
        get { return itemType; }
        set
        {
            if (itemType == value)
                return;
            itemType = value;
            Init();
        }
    }

    internal Type ItemTypeInternal
    {
        get { return itemType; }
        set { itemType = value; }
    }

    internal void SetItemTypeInternal(Type type)
    {
        itemType = type;
    }

    /// <summary>The data source without rebinding.</summary>
    internal object DataSourceInternal
    {
        get { return DataSource; }
        set { DataSource = value; }
    }

    /// <summary>Binds to a data source: the columns and rows are made again from it.</summary>
    internal override void SetDataSource(object dataSource)
    {
        DataSource = dataSource;
        Init();
    }

    internal void SetDataMemberInternal(string dataMember)
    {
        DataMember = dataMember;
    }

    #endregion

    #region the source

    /// <summary>The list of the source (the default view of a table; a data set's member or first table).</summary>
    public IList GetListSource()
    {
        return GetDataView();
    }

    private PropertyDescriptorCollection GetSourceProperties()
    {
        IList list = GetDataView();
        if (list is ITypedList typed)
            return typed.GetItemProperties(null);
        if (itemType != null)
            return TypeDescriptor.GetProperties(itemType);
        if (list != null && list.Count > 0 && list[0] != null)
            return TypeDescriptor.GetProperties(list[0]);
        return PropertyDescriptorCollection.Empty;
    }

    /// <summary>The number of item properties (source columns).</summary>
    internal int ItemPropertyCount => GetSourceProperties().Count;

    /// <summary>The number of records of the source.</summary>
    internal int RowCount => GetDataView()?.Count ?? 0;

    /// <summary>The number of model columns bound to the source.</summary>
    internal int ColumnCount
    {
        get
        {
            int last = -1;
            foreach (int column in columnInfos.Keys)
                last = column;
            return last + 1;
        }
    }

    /// <summary>Rebinds: with AutoGenerateColumns the model columns are the source's columns; each record gets a model row.</summary>
    internal void Init()
    {
        bindingCount++;
        try
        {
            IList list = GetDataView();
            if (autoGenerateColumns)
            {
                columnInfos.Clear();
                PropertyDescriptorCollection properties = GetSourceProperties();
                for (int i = 0; i < properties.Count; i++)
                    columnInfos[i] = new ColumnInfo(properties[i].Name, properties[i].PropertyType, i);
            }
            else
            {
                // Bound columns keep their names; their source index follows the new source.
                PropertyDescriptorCollection properties = GetSourceProperties();
                foreach (int column in new List<int>(columnInfos.Keys))
                {
                    ColumnInfo info = columnInfos[column];
                    info.Index = IndexOfProperty(properties, info.Name);
                    columnInfos[column] = info;
                }
            }
            rowIndexes.Clear();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                    rowIndexes.Add(i);
            }
        }
        finally
        {
            bindingCount--;
        }
    }

    private static int IndexOfProperty(PropertyDescriptorCollection properties, string name)
    {
        if (string.IsNullOrEmpty(name))
            return -1;
        for (int i = 0; i < properties.Count; i++)
        {
            if (string.Equals(properties[i].Name, name, StringComparison.OrdinalIgnoreCase))
                return i;
        }
        return -1;
    }

    #endregion

    #region columns

    internal void SetColumnInfo(int column, string name, Type type, int sourceIndex)
    {
        columnInfos[column] = new ColumnInfo(name, type, sourceIndex);
    }

    /// <summary>Binds a model column to the source column of that name (null unbinds it).</summary>
    internal void SetModelDataColumn(int column, string columnName)
    {
        if (string.IsNullOrEmpty(columnName))
        {
            columnInfos.Remove(column);
            return;
        }
        PropertyDescriptorCollection properties = GetSourceProperties();
        int index = IndexOfProperty(properties, columnName);
        Type type = index >= 0 ? properties[index].PropertyType : null;
        columnInfos[column] = new ColumnInfo(columnName, type, index);
    }

    /// <summary>Binds a model column to the source column at that index (an index out of the source unbinds it).</summary>
    internal void SetModelDataColumn(int column, int sourceIndex)
    {
        PropertyDescriptorCollection properties = GetSourceProperties();
        if (sourceIndex < 0 || sourceIndex >= properties.Count)
        {
            columnInfos.Remove(column);
            return;
        }
        columnInfos[column] = new ColumnInfo(properties[sourceIndex].Name, properties[sourceIndex].PropertyType, sourceIndex);
    }

    /// <summary>The next bound model column after <paramref name="column"/> (-1 when none) with its name, type and source index.</summary>
    internal int NextNonEmptyColumnInfo(int column, out string name, out Type type, out int sourceIndex)
    {
        foreach (KeyValuePair<int, ColumnInfo> pair in columnInfos)
        {
            if (pair.Key > column)
            {
                name = pair.Value.Name;
                type = pair.Value.ValueType;
                sourceIndex = pair.Value.Index;
                return pair.Key;
            }
        }
        name = null;
        type = null;
        sourceIndex = -1;
        return -1;
    }

    internal bool IsColumnBound(int column)
    {
        ColumnInfo info;
        return columnInfos.TryGetValue(column, out info) && info.Index >= 0;
    }

    /// <summary>The source column of a model column (-1: unbound).</summary>
    internal int GetDataSourceColumn(int column)
    {
        ColumnInfo info;
        return columnInfos.TryGetValue(column, out info) ? info.Index : -1;
    }

    /// <summary>The model column bound to a source column (-1: none).</summary>
    internal int GetModelColumnFromDataColumn(int dataColumn)
    {
        foreach (KeyValuePair<int, ColumnInfo> pair in columnInfos)
        {
            if (pair.Value.Index == dataColumn)
                return pair.Key;
        }
        return -1;
    }

    public string GetDataColumnName(int column)
    {
        ColumnInfo info;
        return columnInfos.TryGetValue(column, out info) ? info.Name : null;
    }

    public Type GetDataColumnType(int column)
    {
        ColumnInfo info;
        return columnInfos.TryGetValue(column, out info) ? info.ValueType : null;
    }

    /// <summary>The caption of a bound column: the data column's caption, else its display name.</summary>
    public string GetDataColumnCaption(int column)
    {
        int index = GetDataSourceColumn(column);
        if (index < 0)
            return null;
        IList list = GetDataView();
        if (list is DataView view && index < view.Table.Columns.Count)
            return view.Table.Columns[index].Caption;
        PropertyDescriptorCollection properties = GetSourceProperties();
        return index < properties.Count ? properties[index].DisplayName : null;
    }

    #endregion

    #region rows

    /// <summary>The source record of each model row (-1 for an unbound row).</summary>
    internal List<int> getRowIndexs()
    {
        return rowIndexes;
    }

    /// <summary>Takes the record of each model row from a list of numbers (an array list of a saved model).</summary>
    internal void SetRowIndexs(object indexes)
    {
        rowIndexes.Clear();
        if (indexes is IEnumerable items)
        {
            foreach (object item in items)
                rowIndexes.Add(Convert.ToInt32(item, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    internal bool IsRowBound(int row)
    {
        return row >= 0 && row < rowIndexes.Count && rowIndexes[row] >= 0;
    }

    /// <summary>The next model row after <paramref name="row"/> bound to a record (-1 when none).</summary>
    internal int NextNonEmptyDataSourceRow(int row)
    {
        for (int r = Math.Max(row + 1, 0); r < rowIndexes.Count; r++)
        {
            if (rowIndexes[r] >= 0)
                return r;
        }
        return -1;
    }

    /// <summary>Inserts unbound model rows (no record behind them) and the sheet rows for them.</summary>
    internal ActionResult<object> AddUnboundRows(int row, int count)
    {
        Worksheet sheet = attachedWorksheet ?? Worksheet;
        sheet.InsertRows(row, count);
        int at = Math.Min(Math.Max(row, 0), rowIndexes.Count);
        for (int i = 0; i < count; i++)
            rowIndexes.Insert(at, -1);
        return ActionResult<object>.Succeeded(null);
    }

    /// <summary>
    /// Makes a record for an unbound model row (added to a data view or a list that allows it); the
    /// values of the bound columns are written into it when <paramref name="autoFillData"/> is set.
    /// </summary>
    internal void AddRowToDataSource(int row, bool autoFillData)
    {
        if (row < 0 || IsRowBound(row))
            return;
        IList list = GetDataView();
        if (list == null)
            return;
        object item;
        if (list is IBindingList binding && binding.AllowNew)
            item = binding.AddNew();
        else if (itemType != null && !list.IsFixedSize && !list.IsReadOnly)
        {
            item = Activator.CreateInstance(itemType);
            list.Add(item);
        }
        else
            return;
        int record = list.IndexOf(item);
        while (rowIndexes.Count <= row)
            rowIndexes.Add(-1);
        rowIndexes[row] = record;
        if (autoFillData)
        {
            Worksheet sheet = attachedWorksheet ?? Worksheet;
            PropertyDescriptorCollection properties = GetSourceProperties();
            foreach (KeyValuePair<int, ColumnInfo> pair in columnInfos)
            {
                if (pair.Value.Index < 0 || pair.Value.Index >= properties.Count || properties[pair.Value.Index].IsReadOnly)
                    continue;
                object value = sheet.GetValue(row, pair.Key);
                if (value != null)
                    properties[pair.Value.Index].SetValue(item, value);
            }
        }
        (item as IEditableObject)?.EndEdit();
        NotifyChanged();
    }

    #endregion

    #region child views of relations

    private DataView GetParentView()
    {
        WorksheetDataModel parent = ParentModel as WorksheetDataModel;
        return parent == null ? null : parent.GetDataView();
    }

    /// <summary>Binds to the records a relation gives for one row of the parent model.</summary>
    internal void CreateChildView(IChildModelSupport parent, int row, string relation)
    {
        ParentModel = parent;
        ParentRowIndex = row;
        ParentRelationName = relation ?? string.Empty;
        DataView parentView = GetParentView();
        if (parentView != null && row >= 0 && row < parentView.Count && !string.IsNullOrEmpty(relation))
            SetDataSource(parentView[row].CreateChildView(relation));
    }

    private DataRelationCollection GetChildRelations()
    {
        return GetDataView() is DataView view && view.Table != null ? view.Table.ChildRelations : null;
    }

    internal int ChildRelationCount => GetChildRelations()?.Count ?? 0;

    internal string GetChildRelation(int index)
    {
        DataRelationCollection relations = GetChildRelations();
        return relations != null && index >= 0 && index < relations.Count ? relations[index].RelationName : null;
    }

    #endregion

    #region reading and events

    /// <summary>Stops reading from the source (while the sheet is enumerated for saving); calls nest.</summary>
    internal void SuspendDataFromDataSource()
    {
        suspendDataCount++;
    }

    internal void ResumDataFromDataSource()
    {
        if (suspendDataCount > 0)
            suspendDataCount--;
    }

    internal bool IsDataFromDataSourceSuspended => suspendDataCount > 0;

    internal void SuspendEventFire()
    {
        suspendEventCount++;
    }

    internal void ResumeEventFire()
    {
        if (suspendEventCount > 0 && --suspendEventCount == 0 && pendingChange)
            DoEventInternal();
    }

    private void NotifyChanged()
    {
        if (suspendEventCount > 0)
            pendingChange = true;
        else
            DoEventInternal();
    }

    /// <summary>Raises the change that waited for the events to resume: the workbook repaints.</summary>
    internal void DoEventInternal()
    {
        pendingChange = false;
        (attachedWorksheet ?? Worksheet)?.Workbook?.Invalidate();
    }

    #endregion

    #region copies

    /// <summary>Gives the binding of this manager (made while loading, without a sheet) to the sheet's own manager.</summary>
    internal void AttachWorksheet(Worksheet worksheet)
    {
        if (worksheet == null)
            return;
        DataBindingManager target = worksheet.DataManager as DataBindingManager;
        if (target == null || ReferenceEquals(target, this))
        {
            attachedWorksheet = worksheet;
            return;
        }
        CopyTo(target);
    }

    /// <summary>Copies the whole binding state into another manager.</summary>
    internal void CopyTo(DataBindingManager target)
    {
        if (target == null)
            return;
        target.DataSource = DataSource;
        target.DataMember = DataMember;
        target.UnBoundNewRowIndex = UnBoundNewRowIndex;
        target.DataAddNewInternal = DataAddNewInternal;
        target.ParentModel = ParentModel;
        target.ParentRowIndex = ParentRowIndex;
        target.ParentRelationName = ParentRelationName;
        target.itemType = itemType;
        target.autoGenerateColumns = autoGenerateColumns;
        target.columnInfos.Clear();
        foreach (KeyValuePair<int, ColumnInfo> pair in columnInfos)
            target.columnInfos[pair.Key] = pair.Value;
        target.rowIndexes.Clear();
        target.rowIndexes.AddRange(rowIndexes);
    }

    #endregion
}
