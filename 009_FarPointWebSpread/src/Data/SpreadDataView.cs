/*
 * Presents one named sheet as a BindingList of SpreadDataRowView with ITypedList column
 * descriptors, and keeps the list and the sheet's data model in step in both directions. Data
 * model Changed events become list inserts, removals and per-cell PropertyChanged notifications,
 * with indexes translated by the mapper. List changes arriving through OnListChanged add, remove
 * or move model rows. Two flags stop the loop: ignoreModelDataChangeEvents while the view writes
 * to the model, and ignoreListChangedEvents while the view edits its own list in answer to the
 * model. Replacing the mapper, or a mapper PropertyChanged, rebuilds the rows. Dispose detaches
 * from the data model.
 */
namespace FarPoint.Web.Spread.Data;

using System;
using System.Web;
using System.ComponentModel;
using System.ComponentModel.Design;

using System.Web.UI;
using System.Web.UI.WebControls;

using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;


public class SpreadDataView : BindingList<SpreadDataRowView>, IDisposable, ITypedList
{
	private RalraNo spread;
	private SheetView sheetView;
	private string sheetViewName;
	private ISpreadDataViewMapper mapper;

	private bool ignoreModelDataChangeEvents;
	internal bool isSpreadDataRowViewChanging;
	internal bool ignoreListChangedEvents;

	public SpreadDataView(RalraNo spread, string sheetViewName) : this(spread, sheetViewName, new DefaultSpreadDataViewMapper())
	{
	}

	SpreadDataColumnCollection columns = new SpreadDataColumnCollection();
	/// <summary>
	/// Finds the first sheet whose SheetName matches exactly and throws if none does. The event
	/// hookup happens before the mapper is assigned; the Mapper setter then builds the initial
	/// rows.
	/// </summary>
	public SpreadDataView(RalraNo spread, string sheetViewName, ISpreadDataViewMapper mapper)
	{
		this.spread = spread;
		this.sheetViewName = sheetViewName;

		SheetView targetSheetView = null;

		foreach (SheetView sv in spread.Sheets)
		{
			if (sv.SheetName == sheetViewName)
			{
				targetSheetView = sv;
				break;
			}
		}

		if (targetSheetView == null)
			throw new Exception("The specified sheet does not exist!");
		
		this.sheetView = targetSheetView;

		WireEvents();
		
		this.Mapper = mapper;
	}

	public void Dispose()
	{
		UnwireEvents();
	}

	private void WireEvents()
	{
		this.sheetView.DataModel.Changed += new SheetDataModelEventHandler(OnSpradSheetViewModelChanged);
	}
	
	private void UnwireEvents()
	{
		// A new delegate for the same method and target compares equal, so this removes the
		// handler added in WireEvents.
		this.sheetView.DataModel.Changed -= new SheetDataModelEventHandler(OnSpradSheetViewModelChanged);
	}

	//spread data model event handler
	private void OnSpradSheetViewModelChanged(object sender, SheetDataModelEventArgs e)
	{
		if (ignoreModelDataChangeEvents)
			return;

		// The previous value is saved and restored so nested calls keep the outer state. While it
		// is set, list edits made below do not pass back into the model through OnListChanged.
		bool lastIgnore = ignoreListChangedEvents;
		ignoreListChangedEvents = true;

		if (e.Type == SheetDataModelEventType.RowsAdded)
		{
			OnSpreadRowsAdded(e.Row, e.RowCount);
		}
		else if (e.Type == SheetDataModelEventType.RowsRemoved)
		{
			OnSpreadRowsRemoved(e.Row, e.RowCount);
		}
		else if (e.Type == SheetDataModelEventType.ColumnsAdded)
		{
			OnSpreadColumnAdded(e.Column, e.ColumnCount);
		}
		else if (e.Type == SheetDataModelEventType.ColumnsRemoved)
		{
			OnSpreadColumnRemoved(e.Column, e.ColumnCount);
		}
		else if (e.Type == SheetDataModelEventType.ModelUpdated)
		{
			OnSpreadReset();
		}
		else if (e.Type == SheetDataModelEventType.CellsUpdated)
		{
			OnSpreadCellUpdated(e.Row, e.Column, e.RowCount, e.ColumnCount);
		}

		ignoreListChangedEvents = lastIgnore;
    }
	/// <summary>
	/// A column of -1 means start at column 0, and a count of -1 means all columns. For example,
	/// row 3, column -1, rowCount 1 with 5 columns visits (3,0) to (3,4). Each view cell is mapped
	/// to a model cell, then to a data view cell, and only cells that land on a known column
	/// descriptor raise PropertyChanged with that descriptor's name.
	/// </summary>
	private void OnSpreadCellUpdated(int row, int column, int rowCount, int columnCount)
	{
		int columnBegin;
		int columnSpan;

		if (column == -1)
			columnBegin = 0;
		else
			columnBegin = column;

		if (columnCount == -1)
			columnSpan = this.sheetView.Columns.Count;
		else
			columnSpan = columnCount;

		for (int viewRowIndex = row; viewRowIndex < row + rowCount; viewRowIndex++)
		{
			for (int viewColumnIndex = columnBegin; viewColumnIndex < columnBegin + columnSpan; viewColumnIndex++)
			{
				
				int modelRow = this.sheetView.GetModelRowFromViewRow(viewRowIndex);
				int modelColumn = this.sheetView.GetModelColumnFromViewColumn(viewColumnIndex);


				int dataRow = this.Mapper.GetDataViewRowFromModelRow(modelRow);
				int dataColumn = this.Mapper.GetDataViewColumnFromModelColumn(modelColumn);

				if (dataColumn != -1 && dataRow != -1 && dataColumn < this.Columns.DataColumnPropertyDescriptors.Count)
				{
					string name = this.Columns.DataColumnPropertyDescriptors[dataColumn].Name;
					this[dataRow].RaisePropertyChanged(name);
				}
			}
		}
	}
	private void OnSpreadRowsAdded(int row, int rowCount)
	{
		for (int i = row; i < row+rowCount; i++)
		{
			// The mapper is told of the model insertion before it is asked for the view index, so
			// the index reflects the shifted rows; -1 means the new row is not part of the view.
			this.Mapper.OnDataModelRowInserted(i);

			int viewRowIndex = this.Mapper.GetDataViewRowFromModelRowWhenAddNew(i);

			if (viewRowIndex != -1)
			{
				this.Mapper.OnDataRowAdded(viewRowIndex, -1, null);
				this.InsertItem(viewRowIndex, new SpreadDataRowView(this));
			}
		}
	}
	private void OnSpreadRowsRemoved(int row, int rowCount)
	{
		// Walks from the last row backwards so removing one list item does not shift the indexes
		// of rows still to be handled; for row 2 with count 3, the order is 4, 3, 2.
		for (int i = row + rowCount - 1; i >= row; i--)
		{
			int viewRowIndex = this.Mapper.GetDataViewRowFromModelRow(i);
			if (viewRowIndex != -1)
			{	
				this.Mapper.OnDataRowDeleted(viewRowIndex, -1, null);
				this.RemoveAt(viewRowIndex);
			}
			else
			{
				this.Mapper.OnDataModelRowRemoved(i);
			}
		}
	}
	private void OnSpreadColumnAdded(int column, int columnCount)
	{
	}
	private void OnSpreadColumnRemoved(int column, int columnCount)
	{
	}
	private void OnSpreadReset()
	{
		this.RebuildSpreadDataRowViewCollection();
		// The Reset notification reaches the base class so bound consumers re-read the whole list.
		this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
	}

	private void OnDataSourceItemAdded(ListChangedEventArgs e)
	{
		try
		{
			// Suppresses the model's RowsAdded echo while the sheet row is inserted at the mapped
			// model index. The mapper is updated only after the model row is in place.
			ignoreModelDataChangeEvents = true;
        
			this[e.NewIndex].Parent = this;
			this.SheetView.Rows.Add(this.Mapper.GetModelRowFromDataViewRow(e.NewIndex), 1);
			this.Mapper.OnDataRowAdded(e.NewIndex, e.OldIndex, e.PropertyDescriptor);
		}
		finally
		{
			ignoreModelDataChangeEvents = false;
		}
	}
	
	private void OnDataSourceItemRemoved(ListChangedEventArgs e)
	{
		try
		{
			ignoreModelDataChangeEvents = true;

			// The model index is looked up before OnDataRowDeleted, while the mapper still maps
			// this view row.
			int modelRowIndex = this.Mapper.GetModelRowFromDataViewRow(e.NewIndex);
			this.SheetView.Rows.Remove(modelRowIndex, 1);

			this.Mapper.OnDataRowDeleted(e.NewIndex, e.OldIndex, e.PropertyDescriptor);
		}
		finally
		{
			ignoreModelDataChangeEvents = false;
		}
	}
	
	private void OnDataSourceItemMoved(ListChangedEventArgs e)
	{
		try
		{
			ignoreModelDataChangeEvents = true;

			// Moves one row only when the data model supports IRangeSupport; otherwise nothing
			// changes in the sheet.
			IRangeSupport range = this.sheetView.DataModel as IRangeSupport;
			if (range != null)
			{
				range.Move(e.OldIndex, -1, e.NewIndex, -1, 1, -1);
			}
		}
		finally
		{
			ignoreModelDataChangeEvents = false;
		}
	}
	
	private void OnDataSourceItemUpdated(ListChangedEventArgs e)
	{
	}

	private void OnDataSourceReseted(ListChangedEventArgs e)
	{
	}

	private void OnMapperPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		RebuildSpreadDataRowViewCollection();
	}

	private void RebuildSpreadDataRowViewCollection()
	{
		try
		{
			// Clears the list and adds one blank row view per mapper DataViewRowCount, with list
			// events ignored so these adds do not insert sheet rows. A null mapper leaves the list
			// empty.
			ignoreListChangedEvents = true;
			this.ClearItems();
			
			if (mapper != null)
			{
				for (int i = 0; i < mapper.DataViewRowCount; i++)
				{
					this.Add(new SpreadDataRowView(this));
				}
			}
		}
		finally
		{
			ignoreListChangedEvents = false;
		}
	}
    
	private void EnsureMappingColumn(int index)
	{
		
		for (int i = 0; i < this.Count; i++)
		{
			int modelRowIndex = this.Mapper.GetModelRowFromDataViewRow(i);

			// Reads the value in this column through each row view's indexer.
			object o = this[i][index];
		}
	}

	protected override object AddNewCore()
	{
		SpreadDataRowView row = (SpreadDataRowView)base.AddNewCore();
		// Gives the row created by the base class a link back to this view before it is returned.
		row.Parent = this;
		return row;
	}

	protected override void OnListChanged(ListChangedEventArgs e)
	{
		// Property-descriptor changes are not forwarded to the sheet. The base call always runs,
		// so listeners see every notification even while forwarding is suppressed.
		if (!ignoreListChangedEvents)
		{
			switch (e.ListChangedType)
			{
				case ListChangedType.PropertyDescriptorAdded:
				case ListChangedType.PropertyDescriptorDeleted:
				case ListChangedType.PropertyDescriptorChanged:
				{
					break;
				}

				case ListChangedType.ItemAdded:
				{
					OnDataSourceItemAdded(e);
					break;
				}
					
				case ListChangedType.ItemDeleted:
				{
					OnDataSourceItemRemoved(e);
					break;
				}

				case ListChangedType.ItemChanged:
				{
					OnDataSourceItemUpdated(e);
					break;
				}
					
				case ListChangedType.ItemMoved:
				{
					OnDataSourceItemMoved(e);
					break;
				}
					
				case ListChangedType.Reset:
				{
					OnDataSourceReseted(e);
					break;
				}
			}
		}

		base.OnListChanged(e);
	}

	public string GetResourceString(string id)
	{
		return id;
	}

	public void EnsureDataBound()
	{
		

		// Throws when the column count differs from the mapper's or the mapper rejects the sheet.
		// It then reads every cell of every column, one column at a time.
		if (this.Columns.Count != Mapper.DataViewColumnCount)
		{
			throw new Exception(GetResourceString("RangeDataBinding.NotEqualColumnCount"));
		}

		// ensure mapper binding
		if (!Mapper.IsValid(this.SheetView))
		{
			throw new Exception(GetResourceString("RangeDataBinding.InvalidMapper"));
		}
		
		for (int i = 0; i < this.Columns.Count; i++)
		{
			EnsureMappingColumn(i);
		}
    }

	public ISpreadDataViewMapper Mapper
	{
		get
		{
			return this.mapper;
		}
		set
		{
			// Assigning the same mapper does nothing. The old mapper's handler is removed before
			// the new one is attached, so only the current mapper triggers rebuilds.
			if (this.mapper != value)
			{
				if (mapper != null)
				{
					mapper.PropertyChanged -= new PropertyChangedEventHandler(OnMapperPropertyChanged);
				}

				this.mapper = value;

				if (mapper != null)
				{
					mapper.PropertyChanged += new PropertyChangedEventHandler(OnMapperPropertyChanged);
				}

				this.RebuildSpreadDataRowViewCollection();
			}
		}
	}

	public SheetView SheetView
	{
		get
		{
			return this.sheetView;
		}
	}
	
	public SpreadDataColumnCollection Columns
	{
		get
		{
			return columns;
		}
	}

	internal bool IgnoreModelDataChangeEvents
	{
		get
		{
			return this.ignoreModelDataChangeEvents;
		}
		set
		{
			this.ignoreModelDataChangeEvents = value;
		}
	}


	internal void Move(int fromIndex, int toIndex)
	{
		// Both list positions are translated to model rows before the move, and model events are
		// suppressed, so the list itself is not reordered by this call.
		int modelRowFrom = Mapper.GetModelRowFromDataViewRow(fromIndex);
		int modelRowTo = Mapper.GetModelRowFromDataViewRow(toIndex);

		this.ignoreModelDataChangeEvents = true;
		IRangeSupport range = this.sheetView.DataModel as IRangeSupport;

		if ( range != null)
		{
			range.Move(modelRowFrom, -1, modelRowTo, -1, 1, -1);
		}

		this.ignoreModelDataChangeEvents = false;
	}

	internal void Remove(int Index)
	{
		// Removes the model row with change events suppressed, so the list is not updated by this
		// call.
		int modelIndex = Mapper.GetModelRowFromDataViewRow(Index);

		this.ignoreModelDataChangeEvents = true;
		sheetView.RemoveRows(modelIndex, 1);
		this.ignoreModelDataChangeEvents = false;
	}

	internal void Insert(int Index)
	{
		// The sheet row is added at the model index mapped from the list position, with change
		// events suppressed as in Remove.
		int modelIndex = Mapper.GetModelRowFromDataViewRow(Index);

		this.ignoreModelDataChangeEvents = true;
		sheetView.AddRows(modelIndex, 1);
		this.ignoreModelDataChangeEvents = false;
	}
	#region ITypedList

	PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
	{
		// Ignores listAccessors and returns the same column descriptors for every request.
		return this.columns.DataColumnPropertyDescriptors;
	}

	string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
	{
		return null;
	}
	#endregion
}
