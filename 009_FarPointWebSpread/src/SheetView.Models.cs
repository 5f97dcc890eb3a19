namespace FarPoint.Web.Spread
{
	using System;
	using System.Xml.XPath;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web;

	using FarPoint.Web.Spread.Model;
    using System.Drawing.Design;


	/// <summary>
	/// A sheet view.
	/// </summary>
	public partial class SheetView : ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation
	{

		[FpDescription("SheetView.FrozenRowCount")]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.DefaultValue(0)]
		public int FrozenRowCount
		{
			// The getter reports no frozen rows when the data is grouped, has child relations, or
			// belongs to a child sheet. The stored value is kept and takes effect again once none
			// of these holds.
			get 
			{ 
				// group always set 0 due to the value overridden every second time
				if (DataModel is IGroupSupport || (ChildRelationCount > 0) || Parent != null)
					return 0;

				// The stored count may be larger than the current row count, so it is clamped when
				// read. For example, 5 frozen rows on a 3-row sheet reads as 3.
				return Math.Min(frozRows, RowCount); 
			}
			set
			{
				// Negative values are ignored and leave the previous count in place.
				if (value >= 0)
					frozRows = value;
			}
		}

		/// <summary>
		/// Gets or sets the value indicating the number of frozen columns.
		/// <seealso cref="FrozenRowCount"/>
		/// </summary>
		[FpDescription("SheetView.FrozenColumnCount")]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.DefaultValue(0)]
		public int FrozenColumnCount
		{
			// Columns follow the same rules as rows, and are also not frozen in the row template
			// layout mode.
			get 
			{
				// group always set 0 due to the value overridden every second time
				if (DataModel is IGroupSupport || (ChildRelationCount > 0) || Parent != null || LayoutMode == LayoutModeType.RowTemplateLayoutMode)
					return 0;

				// The stored count is clamped to the current column count when read.
				return Math.Min(frozCols, ColumnCount);
			}
			set
			{
				if (value >= 0)
					frozCols = value;
			}
		}

		/// <summary>
		/// Gets or sets the spanned cells for the sheet.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the spanned cells for the sheet.")]
		[Browsable(false)]
		public ISheetSpanModel SpanModel
		{
			get
			{
				return spanModel;
			}
			set
			{
				spanModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the cell types and other style settings for the sheet.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Gets or sets the cell types and other style settings for the sheet.")]
		public ISheetStyleModel StyleModel
		{
			get
			{
				return styleModel;
			}
			set
			{
				styleModel = value;
				// The sheet's named styles are handed to the new style model only when that model
				// has none of its own. A model that arrives with its own non-empty collection
				// keeps it.
				if (NamedStyles != null && styleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)styleModel;
					if (model.NamedStyles == null || model.NamedStyles.Count == 0)
					{
						// backward compatible, for old ViewState, NamedStyles will be null
						model.NamedStyles = NamedStyles;
					}					
				}

				// Default styles are initialized after the named styles are attached, so defaults
				// that refer to a named style can resolve it.
				InitDefaultStyle();
			}
		}

		/// <summary>
		/// Gets or sets the data for the sheet.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Gets or sets the data for the sheet.")]
		public ISheetDataModel DataModel
		{
			get
			{
				return dataModel;
			}
			set
			{
				// A null data model is rejected with an exception, while the header, footer and
				// corner data setters silently ignore null.
				if (value == null)
					throw new ArgumentNullException("DataModel cannot be null.");

				// Child views and the sorted column belong to the outgoing data, so they are
				// discarded before the swap. A sorted column of -1 means no column is sorted.
				childViews.Clear();
				sortedColumn = -1;

				int newRow, newCol;
				int oldRow, oldCol;

				// Both the new and the old sizes are captured before the field is replaced,
				// because the difference between them decides which rows and columns to add or
				// remove further down.
				newRow = value.RowCount;
				newCol = value.ColumnCount;

                oldRow = dataModel.RowCount;
                oldCol = dataModel.ColumnCount;

				// The row and column index maps and the row state are rebuilt here, so any
				// remapping from sorting or filtering the previous model does not carry over to
				// the new one.
				rowIndexes = new SparseArray(dataModel.RowCount);
                rowState = new SparseArray(dataModel.RowCount);
				columnIndexes = new SparseArray(dataModel.ColumnCount);
				
				// Handlers are detached from the outgoing model before the field changes.
				// Otherwise that model would keep raising events into this sheet.
				if (dataModel is IAggregationSupport)
					((IAggregationSupport)dataModel).Aggregate -= new AggregateEventHandler(OnAggregate);

                    dataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);

				dataModel = value;

                dataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

				if (dataModel is IAggregationSupport)
					((IAggregationSupport)dataModel).Aggregate += new AggregateEventHandler(OnAggregate);

				// The row filter is re-wired to the new model and sent a whole-model update with
				// zero coordinates, so it re-evaluates every row instead of keeping results for
				// the old data.
				if (rowFilter != null)
				{
					rowFilter.SetupEventHandlers();
					SheetDataModelEventArgs e = new SheetDataModelEventArgs(0, 0, 0, 0, SheetDataModelEventType.ModelUpdated);
					rowFilter.OnDataModelChanged(null, e);
				}

				// if only data row and column changed, "changed" event will raise only for data range dont worry about headers.

				if (!deserializing || loadingDataOnly)
				{
					// Only the difference in size is propagated to the dependent models. For
					// example, going from 10 rows to 15 calls OnAddRows(10, 5), and going from 10
					// rows to 7 calls OnRemoveRows(7, 3). While deserializing, this is skipped
					// unless only data is being loaded, because restored state already has the
					// right sizes.
					if (newRow > oldRow)
					{
						OnAddRows(oldRow, newRow - oldRow);
					}
					else if (newRow < oldRow)
					{
						OnRemoveRows(newRow, oldRow - newRow);
					}

					if (newCol > oldCol)
					{
						OnAddColumns(oldCol, newCol - oldCol);
					}
					else if (newCol < oldCol)
					{
						OnRemoveColumns(newCol, oldCol - newCol);
					}
				}

				// Column setup runs last, after the sizes of the dependent models match the new
				// data model.
				InitColumns();
			}
		}

		/// <summary>
		/// Gets or sets the data for the column header.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Gets or sets the data for the column header.")]
		public ISheetDataModel ColumnHeaderDataModel
		{
			get
			{
				return columnHeaderDataModel;
			}
			set
			{
				if (value == null)
					return;

				int newRow;
				int oldRow;

				newRow = value.RowCount;
				oldRow = columnHeaderDataModel.RowCount;

				if (columnHeaderDataModel != null)
					columnHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				
				columnHeaderDataModel = value;

				// Removing before adding keeps exactly one handler attached, even if the same
				// model is assigned again.
				columnHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				columnHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

				if (!deserializing || loadingDataOnly)
				{
					// Column header rows are adjusted by the row difference only. Column counts
					// follow the sheet's data model, not this one.
					if (newRow > oldRow)
					{
						OnAddColumnHeaderRows(oldRow, newRow - oldRow);
					}
					else if (newRow < oldRow)
					{
						OnRemoveColumnHeaderRows(newRow, oldRow - newRow);
					}
				}

				// Row and column values of -1 together with ModelUpdated report a change to the
				// whole header model, not to one cell range.
				OnDataModelChanged(columnHeaderDataModel, new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
			}
		}

		/// <summary>
		/// Gets or sets the cell types and other style settings for cells in the column header.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Gets or sets the cell types and other style settings for cells in the column header.")]
		public ISheetStyleModel ColumnHeaderStyleModel
		{
			get
			{
				return columnHeaderStyleModel;
			}
			set
			{
				columnHeaderStyleModel = value;
				if (NamedStyles != null && columnHeaderStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)columnHeaderStyleModel;
					if (model.NamedStyles == null || model.NamedStyles.Count == 0)
					{
						// backward compatible, for old ViewState, NamedStyles will be null
						model.NamedStyles = NamedStyles;
					}					
				}

				InitColumnHeaderDefault();
			}
		}

		/// <summary>
		/// Gets or sets the spanned cells for the column header.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the spanned cells for the column header.")]
		[Browsable(false)]
		public ISheetSpanModel ColumnHeaderSpanModel
		{
			get
			{
				return columnHeaderSpanModel;
			}
			set
			{
				columnHeaderSpanModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the row information for the column header.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the row information for the column header.")]
		[Browsable(false)]
		public ISheetAxisModel ColumnHeaderRowAxisModel
		{
			get
			{
				return columnHeaderRowAxisModel;
			}
			set
			{
				columnHeaderRowAxisModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the data for the column footer.
		/// </summary>	
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the data for the column footer.")]
		[Browsable(false)]
		public ISheetDataModel ColumnFooterDataModel
		{
			get
			{
				return columnFooterDataModel;
			}
			set
			{
				if (value == null)
					return;

				int newRow;
				int oldRow;

				newRow = value.RowCount;
				oldRow = columnFooterDataModel.RowCount;

				if (columnFooterDataModel != null)
					columnFooterDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				
				columnFooterDataModel = value;

				columnFooterDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				columnFooterDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

				if (!deserializing || loadingDataOnly)
				{
					if (newRow > oldRow)
					{
						OnAddColumnFooterRows(oldRow, newRow - oldRow);
					}
					else if (newRow < oldRow)
					{
						OnRemoveColumnFooterRows(newRow, oldRow - newRow);
					}
				}

				OnDataModelChanged(columnFooterDataModel, new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
			}
		}

		/// <summary>
		/// Gets or sets the cell types and other style settings for cells in the column footer.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Gets or sets the cell types and other style settings for cells in the column footer.")]
		public ISheetStyleModel ColumnFooterStyleModel
		{
			get
			{
				return columnFooterStyleModel;
			}
			set
			{
				columnFooterStyleModel = value;
				if (NamedStyles != null && columnFooterStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)columnFooterStyleModel;
					if (model.NamedStyles == null || model.NamedStyles.Count == 0)
					{
						// backward compatible, for old ViewState, NamedStyles will be null
						model.NamedStyles = NamedStyles;
					}					
				}

				InitColumnFooterDefault();
			}
		}

		/// <summary>
		/// Gets or sets the spanned cells for the column footer.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the spanned cells for the column footer.")]
		[Browsable(false)]
		public ISheetSpanModel ColumnFooterSpanModel
		{
			get
			{
				return columnFooterSpanModel;
			}
			set
			{
				columnFooterSpanModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the row information for the column footer.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the row information for the column footer.")]
		[Browsable(false)]
		public ISheetAxisModel ColumnFooterRowAxisModel
		{
			get
			{
				return columnFooterRowAxisModel;
			}
			set
			{
				columnFooterRowAxisModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the data for the row header.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the data for the row header.")]
		[Browsable(false)]
		public ISheetDataModel RowHeaderDataModel
		{
			get
			{
				return rowHeaderDataModel;
			}
			set
			{
				if (value == null)
					return;

				int newCol;
				int oldCol;

				newCol = value.ColumnCount;
				oldCol = rowHeaderDataModel.ColumnCount;

				if (rowHeaderDataModel != null)
					rowHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				
				rowHeaderDataModel = value;

				rowHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				rowHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

				if (!deserializing || loadingDataOnly)
				{
					// The row header is resized by columns only. Its rows follow the sheet's data
					// rows.
					if (newCol > oldCol)
					{
						OnAddRowHeaderColumns(oldCol, newCol - oldCol);
					}
					else if (newCol < oldCol)
					{
						OnRemoveRowHeaderColumns(newCol, oldCol - newCol);
					}
				}

				OnDataModelChanged(rowHeaderDataModel, new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
			}
		}

		/// <summary>
		/// Gets or sets the cell types and other style settings for the row header.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the cell types and other style settings for the row header.")]
		[Browsable(false)]
		public ISheetStyleModel RowHeaderStyleModel
		{
			get
			{
				return rowHeaderStyleModel;
			}
			set
			{
				rowHeaderStyleModel = value;
				if (NamedStyles != null && rowHeaderStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)rowHeaderStyleModel;
					if (model.NamedStyles == null || model.NamedStyles.Count == 0)
					{
						// backward compatible, for old ViewState, NamedStyles will be null
						model.NamedStyles = NamedStyles;
					}
				}

				InitRowHeaderDefault();
			}
		}

		/// <summary>
		/// Gets or sets the spanned cells for the row header.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the spanned cells for the row header.")]
		[Browsable(false)]
		public ISheetSpanModel RowHeaderSpanModel
		{
			get
			{
				return rowHeaderSpanModel;
			}
			set
			{
				rowHeaderSpanModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the column information for the row header.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the column information for the row header.")]
		[Browsable(false)]
		public ISheetAxisModel RowHeaderColumnAxisModel
		{
			get
			{
				return rowHeaderColumnAxisModel;
			}
			set
			{
				rowHeaderColumnAxisModel = value;
			}
		}

		/// <summary>
		/// Returns the corner of the sheet.
		/// </summary>		
		[FpDescription("SheetView.SheetCorner")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public SheetCorner SheetCorner
		{
			get
			{
				// The corner object is created the first time it is read and then reused.
				if (sheetCorner == null) sheetCorner = new SheetCorner(this);
				return sheetCorner;
			}
		}

		/// <summary>
		/// Gets or sets the cell types and other style settings for cells in the sheet corner.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the cell types and other style settings for cells in the sheet corner.")]
		[Browsable(false)]
		public ISheetStyleModel SheetCornerStyleModel
		{
			get
			{
				return sheetCornerStyleModel;
			}
			set
			{
				sheetCornerStyleModel = value;
				if (NamedStyles != null && sheetCornerStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)sheetCornerStyleModel;
					if (model.NamedStyles == null || model.NamedStyles.Count == 0)
					{
						// backward compatible, for old ViewState, NamedStyles will be null
						model.NamedStyles = NamedStyles;
					}					
				}

				InitSheetCornerStyle();
			}
		}

		/// <summary>
		/// Gets or sets the data for the sheet corner.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the data for the sheet corner.")]
		[Browsable(false)]
		public ISheetDataModel SheetCornerDataModel
		{
			get
			{
				return sheetCornerDataModel;
			}
			set
			{
				if (value == null)
					return;

				int newRow, newCol;
				int oldRow, oldCol;

				newRow = value.RowCount;
				newCol = value.ColumnCount;

				oldRow = sheetCornerDataModel.RowCount;
				oldCol = sheetCornerDataModel.ColumnCount;

				if (sheetCornerDataModel != null)
					sheetCornerDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				
				sheetCornerDataModel = value;

				sheetCornerDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				sheetCornerDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

				if (!deserializing || loadingDataOnly)
				{
					if (newRow > oldRow)
					{
						OnAddSheetCornerRows(oldRow, newRow - oldRow);
					}
					else if (newRow < oldRow)
					{
						OnRemoveSheetCornerRows(newRow, oldRow - newRow);
					}

					if (newCol > oldCol)
					{
						OnAddSheetCornerColumns(oldCol, newCol - oldCol);
					}
					else if (newCol < oldCol)
					{
						OnRemoveSheetCornerColumns(newCol, oldCol - newCol);
					}
				}

				OnDataModelChanged(sheetCornerDataModel, new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
			}
		}

		/// <summary>
		/// Gets or sets the spanned cells for the sheet corner.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the spanned cells for the sheet corner.")]
		[Browsable(false)]
		public ISheetSpanModel SheetCornerSpanModel
		{
			get
			{
				return sheetCornerSpanModel;
			}
			set
			{
				sheetCornerSpanModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the row information for the sheet corner.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the row information for the sheet corner.")]
		[Browsable(false)]
		public ISheetAxisModel SheetCornerRowAxisModel
		{
			// The sheet corner has no row axis of its own. It shares the column header's row axis,
			// so setting one changes the other.
			get
			{
				return ColumnHeaderRowAxisModel;
			}
			set
			{
				ColumnHeaderRowAxisModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the column information for the sheet corner.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the column information for the sheet corner.")]
		[Browsable(false)]
		public ISheetAxisModel SheetCornerColumnAxisModel
		{
			// The corner's columns share the row header's column axis in the same way.
			get
			{
				return RowHeaderColumnAxisModel;
			}
			set
			{
				RowHeaderColumnAxisModel = value;
			}
		}

		void OnAddSheetCornerRows(int row, int count)
		{
			if (sheetCornerStyleModel is IRangeSupport)
			{
				((IRangeSupport)sheetCornerStyleModel).AddRows(row, count);
			}
			if (sheetCornerSpanModel is IRangeSupport)
			{
				((IRangeSupport)sheetCornerSpanModel).AddRows(row, count);
			}
			// The corner spans the column header rows, so adding corner rows also adds them to the
			// column header data model. The flags stop the two models from repeating the change
			// back and forth: the column header is skipped when it is itself the source of the
			// change, and the flag is cleared afterwards so that later changes propagate again.
			cornerDataModelRowsAdded = true;
			if (!columnHeaderDataModelRowsAdded)
				((IRangeSupport)columnHeaderDataModel).AddRows(row, count);
			cornerDataModelRowsAdded = false;
		}

		void OnAddSheetCornerColumns(int column, int count)
		{
			if (sheetCornerStyleModel is IRangeSupport)
			{
				((IRangeSupport)sheetCornerStyleModel).AddColumns(column, count);
			}
			if (sheetCornerSpanModel is IRangeSupport)
			{
				((IRangeSupport)sheetCornerSpanModel).AddColumns(column, count);
			}
			// Corner columns mirror row header columns in the same way, guarded by the matching
			// pair of flags.
			cornerDataModelColumnsAdded = true;
			if (!rowHeaderDataModelColumnsAdded)
				((IRangeSupport)rowHeaderDataModel).AddColumns(column, count);
			cornerDataModelColumnsAdded = false;
		}

		void OnRemoveSheetCornerColumns(int column, int count)
		{
			if (sheetCornerStyleModel is IRangeSupport)
			{
				((IRangeSupport)sheetCornerStyleModel).RemoveColumns(column, count);
			}
			if (sheetCornerSpanModel is IRangeSupport)
			{
				((IRangeSupport)sheetCornerSpanModel).RemoveColumns(column, count);
			}
			// Removals are mirrored to the row header and guarded just as additions are.
			cornerDataModelColumnsRemoved = true;
			if (!rowHeaderDataModelColumnsRemoved)
				((IRangeSupport)rowHeaderDataModel).RemoveColumns(column, count);
			cornerDataModelColumnsRemoved = false;
		}

		void OnRemoveSheetCornerRows(int row, int count)
		{
			if (sheetCornerStyleModel is IRangeSupport)
			{
				((IRangeSupport)sheetCornerStyleModel).RemoveRows(row, count);
			}
			if (sheetCornerSpanModel is IRangeSupport)
			{
				((IRangeSupport)sheetCornerSpanModel).RemoveRows(row, count);
			}
			cornerDataModelRowsRemoved = true;
			if(!columnHeaderDataModelRowsRemoved)
				((IRangeSupport)columnHeaderDataModel).RemoveRows(row, count);
			cornerDataModelRowsRemoved = false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to allow the table corner to the printout.
		/// </summary>		
		[DefaultValue (true)]
		[FpDescription("SheetView.AllowTableCorner")]
		[Category("Layout")]
		public bool AllowTableCorner
		{
			get
			{
				return allowTableCorner;
			}
			set
			{
				allowTableCorner = value;
			}
		}

		/// <summary>
		/// Gets or sets the selections for the sheet.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the selections for the sheet.")]
		[Browsable(false)]
		public ISheetSelectionModel SelectionModel
		{
			get
			{
				return selectionModel;
			}
			set
			{
				// A null selection model is ignored, so the previous one stays in place.
				if (value == null)
					return;
				selectionModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the row information for the sheet.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the row information for the sheet.")]
		[Browsable(false)]
		public ISheetAxisModel RowAxisModel
		{
			get
			{
				return rowAxisModel;
			}
			set
			{
				rowAxisModel = value;
			}
		}

		/// <summary>
		/// Gets or sets the column information for the sheet.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the column information for the sheet.")]
		[Browsable(false)]
		public ISheetAxisModel ColumnAxisModel
		{
			get
			{
				return columnAxisModel;
			}
			set
			{
				columnAxisModel = value;
			}
		}

		/// <summary>
		/// Gets or sets a collection of <see cref="GroupInfo"/> items. <see cref="GroupInfo"/> stores information about how group items display on the Spread.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[FpDescription("SheetView.GroupInfos")]
		public GroupInfoCollection GroupInfos
		{
			get
			{
				return giList;
			}
			set
			{
				giList = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="GroupInfo"/> for the specified group.
		/// </summary>
		/// <param name="g">The group which will extract the specific group information.</param>
		/// <returns>The group information of the specified group.</returns>
		public GroupInfo GetGroupInfo(Group g)
		{
			// With no group infos configured, a shared default is returned, so the result is never
			// null for an empty or null collection.
			GroupInfoCollection coll = GroupInfos;
			if ((coll == null) || (coll.Count == 0))
				return defaultGroupInfo;
			// The level is the depth of the group, counted by following parent links up to the
			// top. A top-level group is level 0.
			int levelNumber = 0;
			Group pg = g;
			while (pg.Parent != null)
			{
				pg = pg.Parent;
				levelNumber++;
			}
			// Levels deeper than the collection reuse its last entry. For example, with 2 entries,
			// a group at level 3 gets the entry at index 1.
			if (levelNumber < coll.Count)
			{
				return coll[levelNumber];
			}
			return coll[coll.Count - 1];
		}

		/// <summary>
		/// Gets or sets a collection of <see cref="GroupInfo"/> items, which stores information about how group footer displays on the Spread. Meaningless if the Spread is not grouped.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[FpDescription("SheetView.GroupFooterInfos")]
		public GroupInfoCollection GroupFooterInfos
		{
			get
			{
				return giFooterList;
			}
			set
			{
				giFooterList = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="GroupInfo"/> for the specified group footer.
		/// </summary>
		/// <param name="gf">The group footer which will extract the specific group information.</param>
		/// <returns>The group information of the specified group.</returns>
		public GroupInfo GetGroupFooterInfo(GroupFooter gf)
		{
			GroupInfoCollection coll = GroupFooterInfos;
			if ((coll == null) || (coll.Count == 0))
				return defaultGroupFooterInfo;
			int levelNumber = 0;
			// The footer's level is taken from the group it belongs to.
			Group pg = gf.Group;
			while (pg.Parent != null)
			{
				pg = pg.Parent;
				levelNumber++;
			}
			if (levelNumber < coll.Count)
			{
				return coll[levelNumber];
			}
			return coll[coll.Count - 1];
		}

		/// <summary>
		/// Gets or sets a value indicating whether reserves a extra row to display summary information for an group.
		/// </summary>
		[DefaultValue(false)]
		[FpDescription("SheetView.GroupFooterVisible")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool GroupFooterVisible
		{
			get
			{
				return groupFooterVisible;
			}
			set
			{
				// The flag is passed to the data model only when it supports grouping. The local
				// value is stored in either case, so it can be read back later.
				IGroupSupport m = dataModel as IGroupSupport;
				if (m != null)
					m.EnableGroupFooter = value;
				groupFooterVisible = value;
			}
		}

		/// <summary>
		/// Gets or sets a collection of styles.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets a collection of styles.")]
		public NamedStyleCollection NamedStyles
		{
			get
			{
				return namedStyles;
			}

			set
			{
				// The old collection is kept so that style models still sharing it can be moved to
				// the new one.
				NamedStyleCollection oldStyles = namedStyles;
                namedStyles = value;

				// set new NamedStyle value to all style models								
				
                InitSheetCornerStyle();
	
				if (styleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)styleModel;
					NamedStyleCollection so = model.NamedStyles;

					// A style model takes the new collection when it had none, had the sheet's
					// previous collection, or had an empty one. A model holding its own non-empty
					// collection is left unchanged.
					if (so == null || so == oldStyles)
					{
						model.NamedStyles = value;
					}
					else if(so != null && so.Count == 0)
					{
						model.NamedStyles = value;
					}
					// The default style is rebuilt after the collection is swapped, because
					// defaults may refer to named styles.
					InitDefaultStyle();
				}

				if (rowHeaderStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)rowHeaderStyleModel;
					NamedStyleCollection so = model.NamedStyles;

					if (so == null || so == oldStyles)
					{
						model.NamedStyles = value;
					}
					else if (so != null && so.Count == 0)
					{
						model.NamedStyles = value;
					}

					InitRowHeaderDefault();
				}

				if (columnHeaderStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)columnHeaderStyleModel;
					NamedStyleCollection so = model.NamedStyles;

					if (so == null || so == oldStyles)
					{
						model.NamedStyles = value;
					}
					else if (so != null && so.Count == 0)
					{
						model.NamedStyles = value;
					}

					InitColumnHeaderDefault();
				}

				if (sheetCornerStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)sheetCornerStyleModel;
					NamedStyleCollection so = model.NamedStyles;

					if (so == null || so == oldStyles)
					{
						model.NamedStyles = value;
					}
					else if (so != null && so.Count == 0)
					{
						model.NamedStyles = value;
					}

					InitSheetCornerStyle();
				}

				if (columnFooterStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport model = (INamedStyleSupport)columnFooterStyleModel;
					NamedStyleCollection so = model.NamedStyles;
					if (so == null || so == oldStyles)
					{
						model.NamedStyles = value;
					}
					else if (so != null && so.Count == 0)
					{
						model.NamedStyles = value;
					}

					InitColumnFooterDefault();
				}                
			}
		}

        /// <summary>
		/// Gets or sets the active skin for SheetView.
		/// </summary>		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SheetSkin ActiveSkin
		{
			get
			{
				return activeSkin;
			}
			set
			{
                activeSkin = value;
                // Skins are not applied while deserializing, because the restored state already
                // reflects the skin.
                if (!deserializing)
                {
                    // A null skin causes the default skin to be applied, so clearing the skin
                    // resets the appearance instead of leaving the previous skin's look.
                    if (activeSkin == null)
                    {
                        DefaultSkins.Default.Apply(this);
                    }
                    else if (activeSkin != null && !activeSkin.applying)
                    {
                        activeSkin.Apply(this);
                    }
                }
			}
		}

		/// <summary>
		/// Determines whether type collapse/expand when the user clicks on any cell on the row/column which 
		/// has "IGroup" for the row/column header or only when click on the cell with ">" or "v"
		/// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
		public bool ClickHeaderCellToExpand
		{
			get
			{
				return clickHeaderCellToExpand;
			}
			set
			{
				clickHeaderCellToExpand = value;				
			}
		}


	}
}
