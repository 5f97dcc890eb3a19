/*
 * Data manager for a bound worksheet that may be a child sheet nested under a row of a parent
 * sheet model. AttachChildModel records the parent row and relation and listens to the parent's
 * Changed event. Row inserts and removals there keep ParentRowIndex on the same parent row, and
 * that row then supplies the child's related rows and the key values of new rows. Three counters
 * nest suspend and resume pairs, each saving a worksheet or bound-model flag on the outermost
 * suspend and restoring it on the outermost resume. BindingSource data sources get extra handling
 * for finding the view, the list and the counts. Several members cast Worksheet to
 * SpreadWorksheetAdapter and throw for any other type.
 */
using System.Collections;
using System.ComponentModel;
using System.Data;
using GrapeCity.Spreadsheet.Win;

internal class CustomDataManager : SpreadDataManagerBase
{
	/// <summary>
	/// The parent SubSheet View
	/// </summary>
	internal FarPoint.Win.Spread.Model.IChildModelSupport childModel;
	/// <summary>
	/// Nesting depth of EnterProcessing calls; an ExitProcessing call at zero is ignored.
	/// </summary>
	int _suspendCount;
	/// <summary>
	/// The bound model's CollectSuppendEvents as it was at the outermost EnterProcessing, written
	/// back at the outermost ExitProcessing.
	/// </summary>
	bool _suspendByParent;
	/// <summary>
	/// actionShouldFireCellChange as saved by the outermost SuppendEventChanged.
	/// </summary>
	bool _cellChangedFlag;
	/// <summary>
	/// FireFileEvent as saved by the outermost SuspendEventFire; left unchanged when the bound
	/// model is null.
	/// </summary>
	bool _suppendFireEvent;
	int _suspendCellChangedCount;
	int _suspendTheModelSheetEventCount;

	internal void AttachChildModel(FarPoint.Win.Spread.Model.IChildModelSupport sheetView, int parentRow, string columnName)
	{
		this.childModel = sheetView;
		this.SetParentInfo(parentRow, columnName);
		// Removing the handler before adding it keeps a single subscription when the same parent
		// model is attached more than once.
		if (sheetView is FarPoint.Win.Spread.Model.ISheetDataModel)
		{
			((FarPoint.Win.Spread.Model.ISheetDataModel)sheetView).Changed -= ParentView_Changed;
			((FarPoint.Win.Spread.Model.ISheetDataModel)sheetView).Changed += ParentView_Changed;
		}
	}

	internal override void EnterProcessing()
	{
		// Only the outermost call captures the bound model's flag, so nested calls cannot
		// overwrite the saved value with an intermediate one.
		if (this._suspendCount <= 0)
		{
			SpreadWorksheetAdapter tempWks = (SpreadWorksheetAdapter)this.Worksheet;
			if (tempWks.BoundDataModel != null)
			{
				this._suspendByParent = tempWks.BoundDataModel.CollectSuppendEvents;
			}
		}
		this._suspendCount += 1;
	}

	internal override void ExitProcessing()
	{
		if (this._suspendCount > 0)
		{
			this._suspendCount -= 1;
			if (this._suspendCount == 0)
			{
				SpreadWorksheetAdapter tempWks = (SpreadWorksheetAdapter)this.Worksheet;
				if (tempWks.BoundDataModel != null)
				{
					tempWks.BoundDataModel.CollectSuppendEvents = this._suspendByParent;
					// Called once per outermost Enter and Exit pair, after the flag has been
					// restored.
					tempWks.BoundDataModel.FileEventFromSuppendList();
				}
			}
		}
	}

	internal override void CopyTo(SpreadDataManagerBase source)
	{
		((CustomDataManager)source).childModel = this.childModel;
		base.CopyTo(source);
	}

	internal override bool DataAddNewInternal
	{
		get
		{
			return base.DataAddNewInternal;
		}
		set
		{
			base.DataAddNewInternal = value;
		}
	}

	void ParentView_Changed(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
	{
		switch (e.Type)
		{
			case FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated:
				// The parent's total row count is forwarded together with the changed range.
				this.OnParentUpdate(((FarPoint.Win.Spread.Model.ISheetDataModel)sender).RowCount, e.Row, e.RowCount, e.Column, e.ColumnCount);
				break;
			case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded:
				// An insert at or above the parent row shifts it down. Parent row 5 with 2 rows
				// added at row 3 becomes 7; rows added at row 6 leave it at 5.
				if (this.ParentRowIndex >= e.Row)
				{
					this.ParentRowIndex += e.RowCount;
				}
				break;
			case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved:
				if (this.ParentRowIndex >= e.Row)
				{
					// If the removed block contains the parent row, the link is dropped: the index
					// becomes -1, the handler is unsubscribed, and a ModelUpdated notice is sent
					// with -1 for every bound. For parent row 5, removing 3 rows from row 4 covers
					// rows 4 to 6 and drops the link. Removing 2 rows from row 3 covers rows 3 and
					// 4, so the index becomes 3.
					if (this.ParentRowIndex < e.Row + e.RowCount)
					{
						this.ParentRowIndex = -1;
						((FarPoint.Win.Spread.Model.ISheetDataModel)sender).Changed -= ParentView_Changed;
						NoitifyChange(-1, -1, -1, -1, true);
					}
					else
					{
						this.ParentRowIndex -= e.RowCount;
					}
				}
				break;
		}
	}

	internal override void AddRowToParent(ref System.Data.DataRow newRow, System.Data.DataTable dTable)
	{
		// The relation is looked up by ParentRelationName among the child table's parent
		// relations; when none is returned, newRow is left unchanged.
		System.Data.DataRelation rel = dTable.ParentRelations[this.ParentRelationName];
		if (rel != null)
		{
			for (int i = 0; i < rel.ParentColumns.Length; i++)
			{
				object columnOrKey = rel.ParentColumns.GetValue(i);
				if (columnOrKey is System.Data.DataColumn)
				{
					DataColumn parentColumn = (DataColumn)columnOrKey;
					if (this.childModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
					{
						// The value is read by the parent column's name from childModel's data
						// view, at the data row mapped from ParentRowIndex. It is written to the
						// child column at the same position in the relation.
						object parentValue = ((FarPoint.Win.Spread.Model.IDataSourceSupport)this.childModel).GetDataView(true)[((FarPoint.Win.Spread.Model.IDataSourceSupport)this.childModel).GetDataRowFromModelRow(this.ParentRowIndex)][parentColumn.ColumnName];
						if (rel.ChildColumns.GetValue(i) is System.Data.DataColumn)
						{
							newRow[(System.Data.DataColumn)rel.ChildColumns.GetValue(i)] = parentValue;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true whenever childModel is set, even when parentView could not be narrowed; when it
	/// returns false, parentView is unchanged.
	/// </summary>
	internal override bool GetParentDataView(ref System.Data.DataView parentView)
	{
		if (this.childModel != null)
		{
			if (this.childModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
			{
				parentView = ((FarPoint.Win.Spread.Model.IDataSourceSupport)this.childModel).GetDataView(true);
				if (parentView != null)
				{
					int tmpRow = ((FarPoint.Win.Spread.Model.IDataSourceSupport)this.childModel).GetDataRowFromModelRow(this.ParentRowIndex);
					// The view is narrowed to the parent row's related child rows only when the
					// mapped data row is in range and a relation name is set. Otherwise parentView
					// stays the whole parent view, which may be null.
					if ((tmpRow >= 0) && (tmpRow < parentView.Count))
					{
						if (this.ParentRelationName != null && this.ParentRelationName.Length > 0)
						{
							parentView = parentView[tmpRow].CreateChildView(this.ParentRelationName);
						}
					}
				}
			}
			return true;
		}
		return false;
	}

	public FarPoint.Win.Spread.Model.IChildModelSupport ChildModel
	{
		get
		{
			return this.childModel;
		}
		set
		{
			// While the current model is an ISheetDataModel, assigning null is ignored; any other
			// assignment stores the value and re-reads the data view.
			if (value != this.childModel && this.childModel is FarPoint.Win.Spread.Model.ISheetDataModel)
			{
				if (value == null || value == this.childModel)
				{
					return;
				}
			}
			this.childModel = value;
			this.GetDataView(true);
		}
	}

	internal override object DataSourceInternal
	{
		get
		{
			// Falls back to the child model's DataSource when none is set on this manager.
			object obj = base.DataSourceInternal;
			if (obj != null)
			{
				return obj;
			}
			else
			{
				if (this.childModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
				{
					return ((FarPoint.Win.Spread.Model.IDataSourceSupport)this.childModel).DataSource;
				}
				return null;
			}
		}
		set
		{
			base.DataSourceInternal = value;
		}
	}

	public CustomDataManager(GrapeCity.Spreadsheet.Worksheet worksheet) : base(worksheet)
	{
	}

	internal override void ResumEventChanged()
	{
		// The count never drops below zero, and a resume at zero still writes the saved flag back.
		if (this._suspendCellChangedCount > 0)
		{
			this._suspendCellChangedCount -= 1;
		}
		if (this._suspendCellChangedCount == 0)
		{
			SpreadWorksheetAdapter sheet = (SpreadWorksheetAdapter)(this.Worksheet);
			sheet.actionShouldFireCellChange = this._cellChangedFlag;
		}
	}

	internal override void SuppendEventChanged()
	{
		// Only the outermost suspend saves actionShouldFireCellChange and turns it off. After two
		// suspends, the first resume leaves it off and the second restores the saved value.
		if (this._suspendCellChangedCount == 0)
		{
			SpreadWorksheetAdapter sheet = (SpreadWorksheetAdapter)(this.Worksheet);
			this._cellChangedFlag = sheet.actionShouldFireCellChange;
			sheet.actionShouldFireCellChange = false;
		}
		this._suspendCellChangedCount++;
	}

	internal override void SuspendEventFire()
	{
		// The outermost call saves and clears FireFileEvent and suspends the sheet event manager's
		// UI processing; ResumeEventFire undoes both when its count returns to zero.
		if (this._suspendTheModelSheetEventCount == 0)
		{
			SpreadWorksheetAdapter view = (SpreadWorksheetAdapter)(this.Worksheet);
			if (view.BoundDataModel != null)
			{
				this._suppendFireEvent = view.BoundDataModel.FireFileEvent;
				view.BoundDataModel.FireFileEvent = false;
			}

			var localEventMgr = view.BookSet.SheetEventManager;
			if (localEventMgr != null)
			{
				localEventMgr.SuspendProcessUIManager();
			}
		}
		this._suspendTheModelSheetEventCount++;
	}

	internal override void ResumeEventFire()
	{
		if (this._suspendTheModelSheetEventCount > 0)
		{
			this._suspendTheModelSheetEventCount -= 1;
		}
		if (this._suspendTheModelSheetEventCount == 0)
		{
			SpreadWorksheetAdapter view = (SpreadWorksheetAdapter)(this.Worksheet);
			if (view.BoundDataModel != null)
			{
				view.BoundDataModel.FireFileEvent = this._suppendFireEvent;
			}
			var localEventMgr = view.BookSet.SheetEventManager;
			if (localEventMgr != null)
			{
				localEventMgr.ResumeProcessUIManager();
			}
		}
	}

	internal override void SuspendProcessSheet()
	{
		((SpreadWorksheetAdapter)this.Worksheet).SuspendUpdates();
	}

	internal override void ResumeProcessSheet()
	{
		((SpreadWorksheetAdapter)this.Worksheet).ResumeUpdates();
	}

	/// <summary>
	/// sendModelChanged selects the reported event type, ModelUpdated when true and CellsUpdated
	/// when false; nothing is reported without a worksheet.
	/// </summary>
	internal override void NoitifyChange(int modelRowFrom, int modelColumnFrom, int modelRowTo, int modelColumnTo, bool sendModelChanged = true)
	{
		if (this.Worksheet != null)
		{
			if (sendModelChanged)
			{
				((SpreadWorksheetAdapter)this.Worksheet).BoundDataModel.ReportEditChange(modelRowFrom, modelColumnFrom, modelRowTo, modelColumnTo, FarPoint.Win.Spread.Model.SheetDataModelEventType.ModelUpdated);
			}
			else
			{
				((SpreadWorksheetAdapter)this.Worksheet).BoundDataModel.ReportEditChange(modelRowFrom, modelColumnFrom, modelRowTo, modelColumnTo, FarPoint.Win.Spread.Model.SheetDataModelEventType.CellsUpdated);
			}
		}
	}

	internal bool IsEventFireSuspended
	{
		get
		{
			// True while at least one SuspendEventFire has not been matched by ResumeEventFire.
			return (this._suspendTheModelSheetEventCount > 0);
		}
	}

	protected override void GetDataViewFromDataSource(ref System.Data.DataView dataView, object dataSource)
	{
		if (dataSource is System.Windows.Forms.BindingSource)
		{
			System.Windows.Forms.BindingSource sboto = (System.Windows.Forms.BindingSource)dataSource;
			// A BindingSource over a DataView uses that view directly; otherwise a view is built
			// from an underlying DataSet, if one is found.
			if (sboto.List is System.Data.DataView)
			{
				dataView = (System.Data.DataView)sboto.List;
			}
			if (dataView == null)
			{
				var outdie = this.GetDataSet();
				if (outdie != null)
				{
					if (outdie.Tables.Count == 0)
					{
						// A DataSet with no tables leaves dataView null.
						return;
					}
					var daMang = outdie.DefaultViewManager;
					if (dataSource is System.Data.DataViewManager)
					{
						daMang = (System.Data.DataViewManager)dataSource;
					}
					// This manager's DataMember takes precedence over the BindingSource's.
					string dataMemb = this.DataMember;
					if (dataMemb == null && !string.IsNullOrEmpty(sboto.DataMember))
					{
						dataMemb = sboto.DataMember;
					}
					if (dataMemb != null)
					{
						if (outdie.Tables.Contains(dataMemb))
						{
							dataView = daMang.CreateDataView(outdie.Tables[dataMemb]);
						}
						else
						{
							// When no table has the full dotted name, the part before the first
							// dot is tried; for example "Orders.Items" selects table "Orders".
							// Failing that, the first table is used.
							int dot = dataMemb.IndexOf(".");
							string roomSiz = (dot > -1) ? dataMemb.Substring(0, dot) : null;
							if ((roomSiz != null) && outdie.Tables.Contains(roomSiz))
							{
								dataView = daMang.CreateDataView(outdie.Tables[roomSiz]);
							}
							else
							{
								dataView = daMang.CreateDataView(outdie.Tables[0]);
							}
						}
					}
					else
					{
						dataView = daMang.CreateDataView(outdie.Tables[0]);
					}
				}
			}
		}
		else
		{
			base.GetDataViewFromDataSource(ref dataView, dataSource);
		}
	}

	/// <summary>
	/// Resolves a DataSet from a DataSet, a DataViewManager or a BindingSource wrapping a DataSet;
	/// any other source yields null.
	/// </summary>
	private DataSet GetDataSet()
	{
		if (this.DataSource is System.Data.DataSet)
		{
			return ((System.Data.DataSet)this.DataSource);
		}
		else if (this.DataSource is System.Data.DataViewManager)
		{
			return ((System.Data.DataViewManager)this.DataSource).DataSet;
		}
		else if (this.DataSource is System.Windows.Forms.BindingSource)
		{
			System.Windows.Forms.BindingSource sboto = (System.Windows.Forms.BindingSource)this.DataSource;
			if (sboto.DataSource is System.Data.DataSet)
			{
				return ((DataSet)sboto.DataSource);
			}
			return null;
		}
		return null;
	}

	protected override bool GetDataBindingRowColumnCount(object dataSource, out int rowCount, out int columnCount)
	{
		if (dataSource is System.Windows.Forms.BindingSource)
		{
			// Counts come from the resolved data view. Without one, BindingSource still implements
			// IBindingList, so rows come from the list and columns from the worksheet's current
			// ColumnCount.
			var dataView = this.GetDataView(true);
			if (dataView != null)
			{
				rowCount = dataView.Count;
				columnCount = dataView.Table.Columns.Count;
				return true;
			}
			if (dataSource is IBindingList)
			{
				rowCount = ((IBindingList)dataSource).Count;
				columnCount = ((GrapeCity.Spreadsheet.WorksheetBase)this.Worksheet).ColumnCount;
				return true;
			}
		}
		return base.GetDataBindingRowColumnCount(dataSource, out rowCount, out columnCount);
	}

	public override System.Collections.IList GetListSource()
	{
		// When the base finds no list, a BindingSource's own DataSource is used if it is an IList,
		// or is unwrapped through IListSource.GetList.
		IList srcList = base.GetListSource();
		if (srcList == null && this.DataSource is System.Windows.Forms.BindingSource)
		{
			System.Windows.Forms.BindingSource sboto = (System.Windows.Forms.BindingSource)this.DataSource;
			if (sboto.DataSource is System.Collections.IList)
			{
				return ((System.Collections.IList)sboto.DataSource);
			}
			else if (sboto.DataSource is System.ComponentModel.IListSource)
			{
				return ((System.ComponentModel.IListSource)sboto.DataSource).GetList();
			}
		}
		return srcList;
	}

	protected override void ProcessDataSourceChanged(bool update)
	{
		// After base processing, a BindingSource data source also routes its own DataSourceChanged
		// to OnDataSourceChanged.
		base.ProcessDataSourceChanged(update);
		if (this.DataSource is System.Windows.Forms.BindingSource)
		{
			((System.Windows.Forms.BindingSource)this.DataSource).DataSourceChanged += OnDataSourceChanged;
		}
	}
}
