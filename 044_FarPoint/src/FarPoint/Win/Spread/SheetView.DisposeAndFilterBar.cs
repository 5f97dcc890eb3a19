/*
 * Covers several parts of the sheet's lifecycle and filtering: teardown when the sheet is
 * disposed, the filter bar header style and grid lines, adding and applying filter items to the
 * worksheet's range auto filter, switching auto filter modes, and lazily created sub-objects whose
 * property changes are forwarded as prefixed notifications. Filtering runs from ApplyFilterItem or
 * AddFilterItem to ApplyColumnFilter, which either clears the column or calls TryAddFilterItem and
 * then ApplyFilterColumn. These paths share the rowFilter field, the worksheet's auto filter and
 * the FilterBar. The filter bar header style lives in defaultCellStyle and is tied to namedStyles
 * by its name.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace.Internal;


namespace FarPoint.Win.Spread
{
	public partial class SheetView : Component,
	                         ISerializeSupport,
	                         ISerializeSettings,
	                         ISerializeStyles,
	                         ISerializeData,
	                         ISerializePresentation2,
	                         ISerializePresentation,
							 ISerializable,
		                     IDeserializationCallback, 
	                         ISupportInitialize,
							 IFilterSupport,
							 ISerializeDrawing,
							 ICloneable,
							 IRangeGroupSupport,
							 IDisposable,
                             ISerializeSupport3,
	                         ISerializeStyles2,
                             IImportState,
                             ICustomTypeDescriptor
	{

		/// <summary>
		/// True only when all of these hold: unbound new rows are allowed, the data model
		/// implements IUnboundRowSupport, a binding list can be obtained, and that list reports
		/// AllowNew. If any step fails, the result is false.
		/// </summary>
		internal bool CanAddNew
		{
			get
			{
				if (!AllowsUnboundNewRow)
					return false;
				IUnboundRowSupport unboundRowSupport = dataModel as IUnboundRowSupport;
				if (unboundRowSupport != null)
				{
					IBindingList bindingList = GetBindingList();
					if (bindingList != null)
						return bindingList.AllowNew;
				}
				return false;
			}
		}

        #region Disposable Object

        /// <summary>
        /// Occured when Active Worksheet(SheetView) is about to be disposed.
        /// </summary>
        [
        FpDescription("SheetView.Disposing"),
        ]
        public event System.EventHandler Disposing;


    	/// <summary>
    	/// Override OnDisposging Method.
    	/// </summary>
    	/// <param name="e"></param>
    	protected virtual void OnDisposing(System.EventArgs e) { if (Disposing != null) Disposing(this,e); }

        /// <summary>
		/// Overrided method attached at Dispose.
		/// </summary>
		/// <param name="disposing">Indicate current situation is on disposing or not.</param>
		protected override void Dispose(bool disposing)
        {
            // base.Dispose runs first. The remaining cleanup runs only for managed disposal and
            // only when SpreadViews is non-null and empty, so a sheet that a view still shows
            // keeps its models and event wiring.
            base.Dispose(disposing);
			if (disposing && SpreadViews != null && SpreadViews.Count == 0)
			{
                // The sheet leaves RalraNo.Sheets before Disposing is raised, so Disposing
                // handlers run after the sheet is no longer in that collection.
                if (RalraNo != null && RalraNo.Sheets.Contains(this))
				{
                    RalraNo.Sheets.Remove(this);
				}
                OnDisposing(System.EventArgs.Empty);
                // For a child data model, the data source is cleared before the parent link, and
                // only while this sheet still has a Parent.
                if (Parent != null)
                {
                    if (DataModel is IChildModelSupport)
                    {
                        if (DataModel is IDataSourceSupport)
                        {
                            ((IDataSourceSupport)DataModel).DataSource = null;
                        }
                        ((IChildModelSupport)DataModel).Parent = null;
                    }
                }

                // Model events are detached before the document model and child controls lose
                // their reference to this sheet.
                DetachModelEvents();

				this.documentModels.SheetView = null;
				
				this.childControlContainer.Owner = null;

                // Floating objects are cleared only when at least one chart is present; an empty
                // or null chart list skips the call.
                if (chartList != null && chartList.Count > 0)
                {
                    ClearLogicalFloatingObject();
                }
                if (this.namedStyles != null)
                {
                    // Named styles shared with the owning RalraNo are not cleared, so other
                    // sheets keep them.
                    if (RalraNo == null || RalraNo.NamedStyles != this.namedStyles)
                    {
                        this.namedStyles.Clear();
                    }
                }

                // The worksheet's resources are released last, after every reference that points
                // back to the sheet has been cleared.
                if (this.worksheet != null)
                {
                    this.worksheet.ReleaseResources(true);
                }
                // The finalizer is suppressed only on this path. A disposal that skipped cleanup
                // because views remain leaves finalization as it was.
                System.GC.SuppressFinalize(this);
			}
        }

        /// <summary>
        /// Reports the current value of filterLocked and nothing more.
        /// </summary>
        internal bool IsMoving
        {
            get
            {
                return filterLocked;
            }
        }
        #endregion

		#region Filter

		/// <summary>
		/// Reuses the style object passed in when there is one, resetting it first if it holds
		/// settings; a null argument gets a new instance. It copies the skin's filter bar header
		/// default, from RalraNo's active skin or from the default collection when there is no
		/// RalraNo. It then composes it with defaultCellStyle through namedStyles, if present, and
		/// returns the same object it filled.
		/// </summary>
		internal StyleInfo ResolveFilterBarHeaderStyle(StyleInfo readonlyStyle)
		{
			if (readonlyStyle == null)
				readonlyStyle = new StyleInfo();
			else if (!readonlyStyle.IsEmpty)
				readonlyStyle.Reset();

			if (RalraNo != null)
				readonlyStyle.CopyFrom(RalraNo.ActiveSkin.FilterBarHeaderDefaultStyle);
			else
				readonlyStyle.CopyFrom(DefaultStyleCollection.SkinFilterBarHeaderStyle);

			if (namedStyles != null)
				namedStyles.ComposeStyle(defaultCellStyle, readonlyStyle, defaultStyleInfo2);

			return readonlyStyle;
		}

		/// <summary>
		/// Gets or sets the style used to paint the filter bar header cells.
		/// </summary>
		[
		FpDescription("SheetView.FilterBarHeaderStyle"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		RefreshProperties(RefreshProperties.Repaint),
		NotifyParentProperty(true),
		]
		public StyleInfo FilterBarHeaderStyle
		{
			// The filter bar header style is stored in the defaultCellStyle field; the getter
			// returns that instance itself.
			get
			{
				return defaultCellStyle;
			}
			set
			{
				// A NamedStyle contributes its name and its parent; any other style contributes
				// only its parent. A null value becomes an unnamed style whose parent is the
				// skin's filter bar header style. ApplyDefaultStyle receives the name, the parent
				// and the original value.
				string name = null,
                    parent = null;
				if (value != null)
				{
					parent = value.Parent;
					if (value is NamedStyle)
						name = ((NamedStyle)value).Name;
				}
				else
					parent = DefaultStyleCollection.SkinFilterBarHeaderStyle.Name;
                ApplyDefaultStyle(name, parent, value);
				FirePropertyChanged("FilterBarHeaderStyle");
			}
		}
		/// <summary>
		/// Pushes edits of the header style into the named style of the same name. The IsCopying
		/// flag makes a nested call that arrives during the copy skip the copy. The
		/// property-changed notification fires in every case, including when there is no name or no
		/// matching style.
		/// </summary>
		private void SyncFilterBarHeaderStyle(object sender, EventArgs e)
		{
			if (defaultCellStyle.Name.Length > 0 && namedStyles != null)
			{
				NamedStyle style = namedStyles.Find(defaultCellStyle.Name);
				if (style != null && defaultCellStyle.IsCopying == false)
				{
					defaultCellStyle.IsCopying = true;
					style.CopyFrom(defaultCellStyle);
					defaultCellStyle.IsCopying = false;
				}
			}
			FirePropertyChanged("FilterBarHeaderStyle");
		}
        /// <summary>
        /// This is a internal method to check FilterBarHeaderStyle is empty or not.
        /// </summary>
        /// <returns></returns>
		protected bool ShouldSerializeFilterBarHeaderStyle()
		{
			// Nothing is written while isRowDirty is set, or when the style has a name, since the
			// name is serialized instead. Otherwise the copy's Parent is stripped so IsEmpty
			// judges only local settings. For example, a style with no local settings whose parent
			// is the skin header style name returns false; adding any setting, or any other
			// parent, returns true.
			if (isRowDirty)
				return false;
			if (this.FilterBarHeaderStyleName != string.Empty)
				return false;
			StyleInfo styleInfo = new StyleInfo(this.FilterBarHeaderStyle);
			string parent = styleInfo.Parent;
			styleInfo.Parent = null;
			return !styleInfo.IsEmpty || !parent.Equals(DefaultStyleCollection.SkinFilterBarHeaderStyle.Name);
		}
		/// <summary>
		/// Gets or sets the named style used to paint the filter bar header cell.
		/// </summary>
		[
		FpDescription("SheetView.FilterBarHeaderStyleName"),
		Category("Appearance"),
		NotifyParentProperty(true),
		RefreshProperties(RefreshProperties.Repaint),
		TypeConverter(typeof(StyleNameConverter)),
		DefaultValue(""),
		]
		public string FilterBarHeaderStyleName
		{
			// Returns null when no header style object exists, and an empty string when the style
			// has no name.
			get
			{
				return defaultCellStyle == null ? null : defaultCellStyle.Name;
			}
			set
			{
				// A name found in namedStyles applies that style instance. A null or empty name
				// resets to the skin default through the null path. An unknown name creates a new
				// NamedStyle with that name, which the FilterBarHeaderStyle setter then handles.
				NamedStyle style = namedStyles != null ? namedStyles.Find(value) : null;
				if (style != null)
					this.FilterBarHeaderStyle = style;
				else
				{
					if (value == null || value.Length == 0)
						this.FilterBarHeaderStyle = null;
					else
						this.FilterBarHeaderStyle = new NamedStyle(value);
				}
			}
		}
		/// <summary>
		/// Gets or sets the grid lines of the filter bar header cells that are displayed horizontally in the filter bar.
		/// </summary>
		[
		FpDescription("SheetView.FilterBarHeaderHorizontalGridLine"),
		Category("Appearance"),
		TypeConverter(typeof(GridLineTypeConverter)),
		]
		public GridLine FilterBarHeaderHorizontalGridLine
		{
			get
			{
				return filterBarHeaderHorizontalGridLine;
			}
			set
			{
				// Null is rejected. The given GridLine instance itself is stored, so later changes
				// made through that reference apply to this sheet.
				if (value == null)
					throw new ArgumentNullException();
				filterBarHeaderHorizontalGridLine = value;
				FirePropertyChanged("FilterBarHeaderHorizontalGridLine");
			}
		}
		/// <summary>
		/// Gets or sets the grid lines of the filter bar header cells that are displayed vertically in the filter bar.
		/// </summary>
		[
		FpDescription("SheetView.FilterBarHeaderVerticalGridLine"),
		Category("Appearance"),
		TypeConverter(typeof(GridLineTypeConverter)),
		]
		public GridLine FilterBarHeaderVerticalGridLine
		{
			get
			{
				return filterBarHeaderVerticalGridLine;
			}
			set
			{
				// Null is rejected here as well, and the given instance is stored by reference.
				if (value == null)
					throw new ArgumentNullException();
				filterBarHeaderVerticalGridLine = value;
				FirePropertyChanged("FilterBarHeaderVerticalGridLine");
			}
		}

		/// <summary>
		/// Serialize only when any field differs from the defaults: Raised type, LightGray color,
		/// ControlLightLight highlight, ControlDark shadow and width -1. A single differing field
		/// is enough.
		/// </summary>
		internal bool ShouldSerializeFilterBarHeaderHorizontalGridLine()
		{
			GridLine line = FilterBarHeaderHorizontalGridLine;
			return line != null && (line.Type != GridLineType.Raised || line.Color != Color.LightGray || 
				line.HighlightColor != SystemColors.ControlLightLight || line.ShadowColor != SystemColors.ControlDark || 
				line.Width != -1);
		}

		/// <summary>
		/// Uses the same defaults as the horizontal header grid line check above.
		/// </summary>
		internal bool ShouldSerializeFilterBarHeaderVerticalGridLine()
		{
			GridLine line = FilterBarHeaderVerticalGridLine;
			return line != null && (line.Type != GridLineType.Raised || line.Color != Color.LightGray || 
				line.HighlightColor != SystemColors.ControlLightLight || line.ShadowColor != SystemColors.ControlDark || 
				line.Width != -1);
		}

		/// <summary>
		/// Gets or sets the grid lines of the cells that are displayed horizontally in the filter bar.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		FpDescription("SheetView.FilterBarHorizontalGridLine"),
		]
		public GridLine FilterBarHorizontalGridLine
		{
			get
			{
				return filterBarHorizontalGridLine;
			}
			set
			{
				// Null is rejected; there is no check for an unchanged value, so the notification
				// fires on every assignment.
				if (value == null)
					throw new ArgumentNullException();
				filterBarHorizontalGridLine = value;
				FirePropertyChanged("FilterBarHorizontalGridLine");
			}
		}
		/// <summary>
		/// Gets or sets the grid lines of the cells that are displayed vertically in the filter bar.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		FpDescription("SheetView.FilterBarVerticalGridLine"),
		]
		public GridLine FilterBarVerticalGridLine
		{
			get
			{
				return filterBarVerticalGridLine;
			}
			set
			{
				// Null is rejected; each assignment fires the notification, even when the value is
				// the same.
				if (value == null)
					throw new ArgumentNullException();
				filterBarVerticalGridLine = value;
				FirePropertyChanged("FilterBarVerticalGridLine");
			}
		}

		/// <summary>
		/// Reads through the FilterBar property, so this can create the filter bar. The result is
		/// null when the worksheet type does not produce one.
		/// </summary>
		internal Spread.Model.DefaultSheetStyleModel FilterBarInnerStyleModel
		{
			get
			{
				FilterBar filterBar = this.FilterBar;
				return filterBar == null ? null : filterBar.styleModel;
			}
		}

		/// <summary>
		/// Converts the view column to a model column, then to an offset inside the auto filter
		/// range. For example, a range starting at model column 2 and a view column that maps to
		/// model column 5 give auto filter column 3. It scans that column's filters for an item
		/// that is not a DefaultFilterItem and has the same DisplayName (ordinal, case-sensitive),
		/// and records the first match. It always returns true.
		/// </summary>
		internal bool TryAddFilterItem(RangeAutoFilter autoFilter, int column, IFilterItem filter, out int existIndex)
		{
			var columnIndex = GetModelColumnFromViewColumn(column);
			GrapeCity.Spreadsheet.AutoFilter baseAutoFilter = (GrapeCity.Spreadsheet.AutoFilter)autoFilter;
			var spreadAutoFilterColumn = baseAutoFilter[columnIndex - baseAutoFilter.Range.Column];
			int filterColumnToAdd = autoFilter.BinarySeachAutoFilterColumnInternal(columnIndex - baseAutoFilter.Range.Column);
			int filterCount = spreadAutoFilterColumn.FilterCount;
			existIndex = -1;
			for (int i = 0; i < filterCount; i++)
			{
				GrapeCity.Spreadsheet.Filter f = spreadAutoFilterColumn[i];
				IFilterItemHolder holder = f as IFilterItemHolder;
				if (holder != null)
				{
					IFilterItem item = holder.FilterItem;
					if (!(item is DefaultFilterItem))
					{
						if (string.Equals(item.DisplayName, filter.DisplayName))
						{
							existIndex = i;
							break;
						}
					}
                }
			}

			// SheetView is set before CreateCommonFilter runs, and this sheet is also passed to
			// that call.
			filter.SheetView = this;
            GrapeCity.Spreadsheet.Filter xlsFilter;
			// An ActiveFilterItem supplies its own spreadsheet filter; any other item is wrapped
			// in an ItemFilter.
			if (filter is ActiveFilterItem)
			{
				ActiveFilterItem activeFilterItem = filter as ActiveFilterItem;
				activeFilterItem.CreateCommonFilter(this);
                xlsFilter = activeFilterItem.ActiveFilter;
			}
			else
			{
				xlsFilter = new ItemFilter(filter);
			}
			baseAutoFilter.AddFilter(spreadAutoFilterColumn.ColumnIndex, xlsFilter, false, false, false, false);
			// When a same-named item already existed, its position is swapped with the last item
			// in that column after the new filter is added.
			if (existIndex != -1)
				autoFilter.SwapWithLastItem(existIndex, spreadAutoFilterColumn.ColumnIndex);

			return true;
		}

		/// <summary>
		/// Same as ApplyFilterItem with controlKey false.
		/// </summary>
		internal void AddFilterItem(int column, IFilterItem filter, bool found, int existIndex = -1, int addToHeader = -1)
		{
			ApplyFilterItem(column, filter, found, false, existIndex, addToHeader);
		}
		
		internal void ApplyFilterItem(int column, IFilterItem filter, bool found, bool controlKey, int existIndex = -1, int addToHeader = -1)
		{
			// The worksheet's auto filter is cast to RangeAutoFilter and to the base AutoFilter;
			// both names refer to the same object.
			var autofilter = (RangeAutoFilter)((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter;
			GrapeCity.Spreadsheet.AutoFilter baseAutoFilter = (GrapeCity.Spreadsheet.AutoFilter)autofilter;
			if (filter != null)
			{
				// If there is no existing index and the column does not yet allow auto filter, the
				// column is enabled and nothing else is prepared here. Otherwise the column is
				// made to have an auto filter column entry.
				if (existIndex == -1 && !Columns[column].AllowAutoFilter)
				{
					Columns[column].AllowAutoFilter = true;
				}
				else {
					// Here the view column is mapped only when the sheet has mapped columns;
					// otherwise the view index is used directly as the model index.
					int index2 = this.HasMappedColumn ? this.GetModelColumnFromViewColumn(column) : column;
					var columnIndex = index2 - baseAutoFilter.Range.Column;
					var activeColumnIndex = autofilter.GetIndexByColumnIndex(columnIndex);
					// A negative index means the range has no entry for this column yet. An empty
					// column with Default list behavior is added, and a default filter item is
					// created and attached to it.
					if (activeColumnIndex < 0)
					{
						var spreadAutoFilterColumn = GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.GetAutoFilterColumnEmpty();
						GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.SetColumnIndex(ref spreadAutoFilterColumn, columnIndex);
						GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.SetObjectExtendata(ref spreadAutoFilterColumn, new
						ColumnFilterExtendData(FilterListBehavior.Default));
						autofilter.AddEmptyAutoFilterColumns(ref spreadAutoFilterColumn);
						DefaultFilterItem defaultFilter = new DefaultFilterItem(this);
						((ActiveFilterItem)defaultFilter).CreateCommonFilter(this);
						baseAutoFilter.AddFilter(columnIndex, defaultFilter.CommonFilter, false, false, false, false);
					}
				}
			}
			// Runs even when filter is null; ApplyColumnFilter then takes its clearing path.
			ApplyColumnFilter(autofilter, column, filter, found, controlKey, false);
		}


		/// <summary>
		/// Does nothing when the auto filter is null. A null filter on a filtered column either
		/// clears that column, when there is no row filter, or reapplies the row filter's "all"
		/// text at index 0. A non-null filter is added and then applied by its display name,
		/// passing along any index of a duplicate that was found.
		/// </summary>
		internal void ApplyColumnFilter(RangeAutoFilter autofilter, int column, IFilterItem filter, bool found, bool controlKey, bool applyToHeader)
		{
			if (autofilter != null)
			{
				GrapeCity.Spreadsheet.AutoFilter baseAutoFilter = (GrapeCity.Spreadsheet.AutoFilter)autofilter;
				if (filter == null)
				{
					var columnIndex = GetModelColumnFromViewColumn(column) - baseAutoFilter.Range.Column;
					if (autofilter.IsColumnFiltered(columnIndex))
					{
						if (rowFilter == null)
						{
							// This is the same model-column index used for the IsColumnFiltered
							// check above.
							baseAutoFilter.Clear(columnIndex, true, true, false);
							return;
						}
						ApplyFilterColumn(autofilter, column, rowFilter.AllString, 0, controlKey, applyToHeader, true, -1, false);
						return;
					}
				}
				else
				{
					int index;
					// Columns outside 0 to ColumnCount - 1 are ignored without an error.
					if (0 <= column && column < ColumnCount)
					{
						if (TryAddFilterItem(autofilter, column, filter, out index))
						{
							ApplyFilterColumn(autofilter, column, filter.DisplayName, -1, controlKey, applyToHeader, true, index, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks up the item for the sheet's current rowFilter field.
		/// </summary>
		internal IFilterItem GetRowFilterItem(int column)
		{
			return  FindFilterItem(this.rowFilter, column);
		}
		/// <summary>
		/// For the sheet's own RowFilter, the filter bar's item for the column comes first.
		/// Otherwise, for a filtered model column, the item whose DisplayName equals the column's
		/// current filter text is returned (first match, ordinal comparison). It returns null when
		/// the column is not filtered, has no definition or no filters, or nothing matches.
		/// </summary>
		internal IFilterItem FindFilterItem(IRowFilter spanRowFilter, int column)
		{
			if (spanRowFilter == this.RowFilter)
			{
				var item = this.FilterBar.GetFilterItem(column);
				if (item != null) return item;
			}
			if (spanRowFilter != null)
			{
				var column1 = GetModelColumnFromViewColumn(column);
				if (spanRowFilter.IsFiltered(column1))
				{
					var columnDefinition = spanRowFilter.GetFilterColumnDefinition(column1);
					if (columnDefinition != null)
					{
						var filters = columnDefinition.Filters;
						if (filters != null && filters.Count > 0)
						{
							string filterText = spanRowFilter.GetColumnFilterBy(column1);
							if (filterText != null)
							{
								foreach (IFilterItem filter in filters)
								{
									if (string.Equals(filterText,
										filter.DisplayName))
									{
										return filter;
									}
                                    
								}
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Expects a model column, not a view column; the range's start column is subtracted to
		/// index the auto filter. It returns null when the worksheet's auto filter is not a
		/// RangeAutoFilter.
		/// </summary>
		internal GrapeCity.Spreadsheet.Filter GetActiveColumnFilter(int realcolumn)
		{
			if (((GrapeCity.Spreadsheet.Worksheet)Worksheet).AutoFilter is RangeAutoFilter autoFilter)
			{
				GrapeCity.Spreadsheet.AutoFilter baseAutoFilter = (GrapeCity.Spreadsheet.AutoFilter)autoFilter;
				return baseAutoFilter[realcolumn - baseAutoFilter.Range.Column].ActiveFilter;
			}

			return null;
		}

		#endregion

		#region Filterbar

		/// <summary>
		/// Gets or sets the FilterBar of the worksheet.
		/// </summary>
		[
		FpDescription("SheetView.FilterBar"),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		RefreshProperties(RefreshProperties.Repaint),
		NotifyParentProperty(true),
		]
		public FilterBar FilterBar
		{
			// Created on first access, and only for worksheets of type Worksheet; other types get
			// null. A new bar is registered with documentModels so both refer to the same
			// instance.
			get
			{
				if (this.filterBar == null && ((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
				{
					this.filterBar = new FilterBar(this, this.ColumnCount, this.NamedStyles);
					if (this.documentModels != null)
						this.documentModels.ColumnFilterBar = this.filterBar;
                }
				return this.filterBar;
			}
			// The old bar is detached from this sheet before the new one is registered and
			// attached. Setting null clears the bar, and a later get on a Worksheet-type sheet
			// creates a fresh one.
			internal set
			{
				if (this.filterBar != null)
					this.filterBar.SheetView = null;
                this.filterBar = value;
				if (this.documentModels != null)
					this.documentModels.ColumnFilterBar = this.filterBar;

				if (this.filterBar != null)
					this.filterBar.SheetView = this;
            }
		}

		/// <summary>
		/// Acts only when the auto filter has no row range (Row == -1). It resets and invalidates
		/// the current row filter and releases its spread auto filter. It then installs a new
		/// HideRowFilter bound to the filter bar. With setColumnRange, every column from
		/// Range.Column to Range.Column2 inclusive is added; for example, 1 and 3 add columns 1, 2
		/// and 3.
		/// </summary>
		internal void ApplyHideRowFilter(GrapeCity.Spreadsheet.AutoFilter autofilter, bool setColumnRange)
		{
			int autoFilterRow = autofilter.Range.Row;
			if (autoFilterRow == -1)
			{
				if (rowFilter != null)
				{
					rowFilter.ResetFilter(-1);
					InvalidateRowFilter(true, false);
				}
				if (this.rowFilter != null)
				{
					if (rowFilter is DefaultRowFilter)
					{
						DefaultRowFilter defaultFilter = (DefaultRowFilter)rowFilter;
						if (defaultFilter.SpreadCommonAutoFilter != null)
						{
							((DefaultRowFilter)rowFilter).ReleaseSpreadAutoFilter();
						}
					}
				}
				rowFilter = new HideRowFilter(this);
				((DefaultRowFilter)this.rowFilter).SetFilterBar(this);

				if (setColumnRange)
				{
					int columns = autofilter.Range.Column;
					int endColumns = autofilter.Range.Column2;
					while (columns <= endColumns)
					{
						rowFilter.AddColumn(columns);
						columns++;
					}
				}
			}
		}

		#endregion

		#region AutoFilter

		/// <summary>
		/// Gets or sets whether the row filter automatically filters the rows.
		/// </summary>
		[
		DefaultValue(true),
		FpDescription("SheetView.AutoFilter"),
		]
		public bool AutoFilter
		{
			// True when there is no row filter, when the filter does not support manual mode, or
			// when it is not manual.
			get
			{
				return (!(rowFilter is IManualRowFilterSupport) || !((IManualRowFilterSupport)rowFilter).IsManual);
			}
			// The old value is read before any row filter is created. Turning filtering off with
			// no row filter first installs a HideRowFilter so the manual flag has somewhere to be
			// kept. A notification fires only on a real change.
			set
			{
				bool old = AutoFilter;
				if (value == false && this.RowFilter == null)
				{
					this.RowFilter = new FarPoint.Win.Spread.HideRowFilter(this);
				}
				if (old != value && (rowFilter is IManualRowFilterSupport))
				{
					((IManualRowFilterSupport)rowFilter).IsManual = !value;
					FirePropertyChanged("AutoFilter");
				}
			}
		}

		/// <summary>
		/// Gets or sets the behavior of the auto filter.
		/// </summary>
		[
		FpDescription("SheetView.AutoFilterMode"),
		]
		public AutoFilterMode AutoFilterMode
		{
			get
			{
				return autoFilterMode;
			}
			// Leaving FilterBar mode clears the bar's items. Switching to any mode other than
			// RangeFilter deletes an existing worksheet range auto filter (Row != -1). After the
			// value is stored and recorded, EnhancedSortInfo is dropped when the new mode is
			// neither RangeFilter nor EnhancedContextMenu and an auto filter sort exists. Every
			// view then repaints its column headers.
			set
			{
				if (autoFilterMode != value)
				{
					if (autoFilterMode == AutoFilterMode.FilterBar)
					{
						FilterBar.ClearFilterItems();
					}

					if (value != AutoFilterMode.RangeFilter && ((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter != null)
					{
						if (((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Range.Row != -1)
						{
							((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Delete();
						}
					}

					autoFilterMode = value;
					FirePropertyChanged("AutoFilterMode");
					UpdatePropArray("AutoFilterMode", this.AutoFilterMode);

					if (autoFilterMode != AutoFilterMode.RangeFilter && autoFilterMode != AutoFilterMode.EnhancedContextMenu && HasAutoFilterSort())
					{
						EnhancedSortInfo = null;
					}

					foreach (SpreadView view in SpreadViews)
                    {
						view.InvalidateColumnHeaderCells(-1, -1, -1, -1);
                    }

				}
			}
		}
		/// <summary>
		/// The default depends on the owner. When a RalraNo is present without the PropertyDefaults
		/// legacy flag, the default is EnhancedContextMenu; with that flag, or with no RalraNo, the
		/// default is None.
		/// </summary>
		bool ShouldSerializeAutoFilterMode()
		{
			var fp = this.RalraNo;
			if (fp != null && (fp.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) == 0)
			{
				return (this.autoFilterMode != AutoFilterMode.EnhancedContextMenu);
			}
			return (this.autoFilterMode != (AutoFilterMode.None));
		}

		#region enhanced filter

		/// <summary>
		/// Gets or sets whether row filter of enhanced filter sorted when showing filter items list.
		/// You should redraw column headers by yourself if you want to reflect the changes on the spreadsheet if you are going to set other values except "Default".
		/// Check <see cref="EnhancedFilterSortingMode"/>
		/// </summary>
		[DefaultValue(typeof(EnhancedFilterSortingMode), "Default"),
		FpDescription("SheetView.EnhancedFilterSortingMode")]
		public EnhancedFilterSortingMode EnhancedFilterSortingMode
		{
			get { return enhancedFilterSortingMode; }
			set
			{
				// Notifies and records the value only when it changes.
				if (enhancedFilterSortingMode != value)
				{
					enhancedFilterSortingMode = value;
					FirePropertyChanged("EnhancedFilterSortingMode");
					this.UpdatePropArray("EnhancedFilterSortingMode", this.EnhancedFilterSortingMode);
				}
			}
		}
		#endregion

		#endregion

		#region Group

		/// <summary>
		/// Gets or sets the GroupBarInfo of the worksheet.
		/// </summary>
		[
		FpDescription("SheetView.GroupBarInfo"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		RefreshProperties(RefreshProperties.Repaint),
		NotifyParentProperty(true),
		]
		public GroupBarInfo GroupBarInfo
		{
			// Created on first access, with its change handler attached once at that point.
			get
			{
				if (groupBarInfo == null)
				{
					groupBarInfo = new GroupBarInfo();
					groupBarInfo.PropertyChanged += new PropertyChangedEventHandler(OnGroupBarInfoChanged);
				}
				return groupBarInfo;
			}
			set
			{
				// The old object's handler is removed before replacement. A null value becomes a
				// new default instance, and a notification without a sub-property suffix follows.
				if (groupBarInfo != value)
				{
					if (groupBarInfo != null)
					{
						groupBarInfo.PropertyChanged -= new PropertyChangedEventHandler(OnGroupBarInfoChanged);
					}
					groupBarInfo = value == null ? new GroupBarInfo() : value;
					groupBarInfo.PropertyChanged += new PropertyChangedEventHandler(OnGroupBarInfoChanged);
					OnGroupBarInfoChanged(this, null);
				}
			}
		}

		/// <summary>
		/// Sub-property changes are reported with a prefix: a change of "Visible" fires
		/// "GroupBarInfo.Visible", and a null argument fires "GroupBarInfo".
		/// </summary>
		private void OnGroupBarInfoChanged(object sender, PropertyChangedEventArgs e)
		{
			string propertyName = e == null ? "" : "." + e.PropertyName;
			FirePropertyChanged("GroupBarInfo" + propertyName);
		}

		/// <summary>
		/// Gets or sets the grouping policy of the worksheet.
		/// </summary>
		[
		FpDescription("RalraNo.GroupingPolicy"),
		Browsable(true),
		DefaultValue(GroupingPolicy.NotSet),
		]
		public GroupingPolicy GroupingPolicy
		{
			// When the data model is a GroupDataModel, its policy is the one reported. The setter
			// always keeps a local copy and pushes it to such a model.
			get
			{
				if (this.Models.Data is FarPoint.Win.Spread.Model.GroupDataModel)
				{
					return ((FarPoint.Win.Spread.Model.GroupDataModel)this.Models.Data).GroupingPolicy;
				}
				return groupingPolicy;
			}
			set
			{
				groupingPolicy = value;
				if (this.Models.Data is FarPoint.Win.Spread.Model.GroupDataModel)
				{
					((FarPoint.Win.Spread.Model.GroupDataModel)this.Models.Data).GroupingPolicy = this.groupingPolicy;
				}
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets the ScrollingContent of the worksheet.
		/// </summary>
		[
		FpDescription("SheetView.ScrollingContentInfo"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		RefreshProperties(RefreshProperties.Repaint),
		NotifyParentProperty(true),
		]
		public ScrollingContentInfo ScrollingContentInfo
		{
			get 
			{
				// Created on first access with its change handler attached.
				if (scrollingContent == null)
				{
					scrollingContent = new ScrollingContentInfo();
					scrollingContent.PropertyChanged += new PropertyChangedEventHandler(OnScrollingContentInfoChanged);
				}
				// Whenever GetCurrentScrollingContentSheet returns null, this get attaches the
				// change handler again, in addition to any handler attached at creation.
				if (scrollingContent.GetCurrentScrollingContentSheet() == null)
				{
					scrollingContent.PropertyChanged += new PropertyChangedEventHandler(OnScrollingContentInfoChanged);
				}
				return scrollingContent; 
			}
			set
			{
				// The old object's handler is removed first. A null value becomes a new default
				// instance, and the views reload before the notification.
				if (scrollingContent != value)
				{
					if (scrollingContent != null)
					{
						scrollingContent.PropertyChanged -= new PropertyChangedEventHandler(OnScrollingContentInfoChanged);
					}
					scrollingContent = value == null ? new ScrollingContentInfo() : value;
					scrollingContent.PropertyChanged += new PropertyChangedEventHandler(OnScrollingContentInfoChanged);
					OnScrollingContentInfoChanged(this, null);
				}
			}
		}

		/// <summary>
		/// Each view's render context reloads the scrolling content settings before the prefixed
		/// notification fires; a view without a render context is skipped.
		/// </summary>
		private void OnScrollingContentInfoChanged(object sender, PropertyChangedEventArgs e)
		{
			if (spreadViews != null && spreadViews.Count > 0)
			{
				for (int i = 0; i < this.spreadViews.Count; i++)
				{
					var renderContext = ((SpreadView)this.spreadViews[i]).RenderContext;
					if (renderContext != null)
					{
						renderContext.LoadScrollingContentInfo();
					}
				}
			}
			string propertyName = e == null ? "" : "." + e.PropertyName;
			FirePropertyChanged("ScrollingContentInfo" + propertyName);
		}

		/// <summary>
		/// Gets or sets the PreviewRow of the worksheet.
		/// </summary>
		[
		FpDescription("SheetView.PreviewRowInfo"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		RefreshProperties(RefreshProperties.Repaint),
		NotifyParentProperty(true),
		]
		public PreviewRowInfo PreviewRowInfo
		{
			get
			{
				if (this.previewRowInfo == null)
				{
					this.previewRowInfo = new PreviewRowInfo();
					this.previewRowInfo.PropertyChanged += new PropertyChangedEventHandler(this.OnPreviewRowInfoChanged);
					this.previewRowInfo.PropertyChanging += new PropertyChangingEventHandler(this.OnPreviewRowInfoChanging);
				}
				return this.previewRowInfo;
			}
			set
			{
				if (this.previewRowInfo != value)
				{
					var newPreviewRowInfo = value ?? new PreviewRowInfo();
					// Recalculation is needed when the preview row becomes visible, or when it was
					// visible and becomes hidden or changes height. For example, visible at height
					// 20 replaced by visible at height 30 gives true; hidden replaced by hidden
					// gives false.
					bool needCalculate = (this.previewRowInfo == null || !this.previewRowInfo.Visible) && newPreviewRowInfo.Visible
					                     || this.previewRowInfo != null && this.previewRowInfo.Visible && (!newPreviewRowInfo.Visible || this.previewRowInfo.Height != newPreviewRowInfo.Height);
					if (needCalculate)
					{
						// The row info list is recalculated before the swap, while the old object
						// is still in place.
						this.DrawingContainer.RecalculateSpreadRowInfoList();
					}
					if (this.previewRowInfo != null)
					{
						this.previewRowInfo.PropertyChanged -= new PropertyChangedEventHandler(this.OnPreviewRowInfoChanged);
						this.previewRowInfo.PropertyChanging -= new PropertyChangingEventHandler(this.OnPreviewRowInfoChanging);
					}
					this.previewRowInfo = newPreviewRowInfo;
					this.previewRowInfo.PropertyChanged += new PropertyChangedEventHandler(this.OnPreviewRowInfoChanged);
					this.previewRowInfo.PropertyChanging += new PropertyChangingEventHandler(this.OnPreviewRowInfoChanging);
					// After the new object is installed, the axis cache and floating object layout
					// are invalidated.
					if (needCalculate)
					{
						this.CachedLinearRangeAxisManager.Invalidate(true, false);
						this.DrawingContainer.RecalculateFloatingObjectLayout(true);
					}
					this.OnPreviewRowInfoChanged(this, null);
				}
			}
		}
		/// <summary>
		/// A Height change invalidates layout only while the preview row is visible; a Visible
		/// change always does.
		/// </summary>
		private void OnPreviewRowInfoChanged(object sender, PropertyChangedEventArgs e)
		{
			
			if (e != null)
			{
				if (e.PropertyName == "Height" || e.PropertyName == "Visible")
				{
					if (e.PropertyName == "Height")
					{
						if (this.previewRowInfo.Visible)
						{
							this.CachedLinearRangeAxisManager.Invalidate(true, false);
							this.DrawingContainer.RecalculateFloatingObjectLayout(true);
						}
					}
					else
					{
						this.CachedLinearRangeAxisManager.Invalidate(true, false);
						this.DrawingContainer.RecalculateFloatingObjectLayout(true);
					}
				}
			}
			// A child sheet without its own property-change handler resets the layout of the root
			// sheet's views and returns without raising a notification.
			if (this.propertyChangeHandler == null && this.parentSheet != null)
			{
				int k;

				for (k = 0; k < GetRootSheet().spreadViews.Count; k++)
				{
					if (GetRootSheet().spreadViews[k] is SpreadView)
						((SpreadView)(GetRootSheet().spreadViews[k])).ResetLayout();
				}
				return;
			}
			string propertyName = e == null ? "" : "." + e.PropertyName;
			FirePropertyChanged("PreviewRowInfo" + propertyName);
		}
		/// <summary>
		/// The pre-change counterpart of OnPreviewRowInfoChanged, following the same Height and
		/// Visible rule, so the row info list is rebuilt before the value changes.
		/// </summary>
		private void OnPreviewRowInfoChanging(object sender, PropertyChangingEventArgs e)
		{
			if (e.PropertyName == "Height" || e.PropertyName == "Visible")
			{
				if (e.PropertyName == "Height")
				{
					if (this.previewRowInfo.Visible)
					{
						this.DrawingContainer.RecalculateSpreadRowInfoList();
					}
				}
				else
				{
					this.DrawingContainer.RecalculateSpreadRowInfoList();
				}
			}
		}
		/// <summary>
		/// Gets or set the Row Header Cell for entering footers.
		/// </summary>
		[System.ComponentModel.DefaultValue(-1),FpDescription("SheetView.RowHeaderSelectorIndex")]
		public int RowHeaderSelectorIndex
		{
			// The index is stored in dragStartColumn.
			get
			{
				return dragStartColumn;
			}
			set
			{
				// During initialization any value is stored without validation or notification.
				if (isInitializing)
				{
					dragStartColumn = value;
					return;
				}

				// Otherwise valid values run from -1 to the row header column count minus one; for
				// example, 3 header columns allow -1 to 2. Out-of-range values are ignored
				// silently.
				if (this.dragStartColumn != value && (-1 <= value && value < rowHeaderModel.ColumnCount))
				{
					dragStartColumn = value;
					FirePropertyChanged("RowHeaderSelectorIndex");
					this.UpdatePropArray("RowHeaderSelectorIndex", this.RowHeaderSelectorIndex);
				}
			}
		}

		/// <summary>
		/// Get or set a value that determine if automatic row selection will show the Editing-Selector
		/// </summary>
		[DefaultValue(false),
		FpDescription("SheetView.showEditingRowSelector")]
		public bool ShowEditingRowSelector
		{
			get
			{
				// Backed by the isScrollPending field.
				return isScrollPending;
			}
			set
			{
				if (isScrollPending != value)
				{
					isScrollPending = value;
					FirePropertyChanged("ShowEditingRowSelector");
					this.UpdatePropArray("ShowEditingRowSelector", isScrollPending);
				}
			}
		}

		/// <summary>
		/// Decide whether the Row Header Selector is showing.
		/// </summary>
		[DefaultValue(false),FpDescription("SheetView.ShowRowSelector")]
		public bool ShowRowSelector
		{
			get
			{
				// Backed by the isHeaderShown field.
				return isHeaderShown;
			}
			set
			{
				if (isHeaderShown != value)
				{
					isHeaderShown = value;
					FirePropertyChanged("ShowRowSelector");
					this.UpdatePropArray("ShowRowSelector", this.ShowRowSelector);
				}
			}
		}
		/// <summary>
		/// Get excel sheet name from specific excel file.
		/// </summary>
		/// <param name="filename">file name that is to got sheet. suffix must is .xls or .xlsx</param>
		/// <param name="password">password to open the excelfile.</param>
		/// <returns></returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string[] GetExcelSheetNames(string filename, string password)
		{
			SpreadExcelBridge sheetReader = new SpreadExcelBridge(this);
			// The bridge returns the names as an ArrayList, which is copied into a string array of
			// the same length.
			ArrayList list = sheetReader.ReadWorkbookInfo(filename, password);
			
			string[] result = new string[list.Count];
			list.CopyTo(result);
			return result;
		}


		#region Cell Note

		/// <summary>
		/// Get Note Row Index
		/// </summary>
		/// <param name="noteBase">note base</param>
		/// <returns>Returen the Note Row Index</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int GetNoteRowIndex(StickyNoteCommentBase noteBase)
		{
			// Any value that is not a CellNote, including null, yields -1.
			var note = noteBase as CellNote;
			int row = -1;
			if (note != null)
				row = note.Row;

			return row;
		}

		/// <summary>
		/// Get Note Column Index
		/// </summary>
		/// <param name="noteBase">note base</param>
		/// <returns>Returen the Note Column Index</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int GetNoteColumnIndex(StickyNoteCommentBase noteBase)
		{
			// Non-CellNote input, including null, yields -1.
			var note = noteBase as CellNote;
			int col = -1;
			if (note != null)
				col = note.Column;

			return col;
		}

		/// <summary>
		/// Get Note zoom factor
		/// </summary>
		/// <param name="noteBase">note base</param>
		/// <returns>return zoom factor</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public float GetNoteZoomFactor(StickyNoteCommentBase noteBase)
		{
			// Non-CellNote input, including null, yields a factor of 1.
			var note = noteBase as CellNote;
			float factor = 1;
			if (note != null)
				factor = note.ZoomFactor;

			return factor;
		}

		#endregion

		/// <summary>
		/// A Row of -1 means every row. For example, Row -1 on a 100-row sheet gives (0, 100), and
		/// Row 5 with RowCount 3 gives (5, 3).
		/// </summary>
		internal void GetRowRange(Model.CellRange range, out int beginIndex, out int length)
		{
			beginIndex = range.Row;
			if (beginIndex == -1)
			{
				beginIndex = 0;
			    length = RowCount;
			}
			else
			{
			    length = range.RowCount;
			}
		}

		/// <summary>
		/// Get begin index and length by deducting range
		/// </summary>
		/// <param name="range">cell range</param>
		/// <param name="beginIndex">begin index</param>
		/// <param name="length">span length</param>
		internal void GetColumnRange(Model.CellRange range, out int beginIndex, out int length)
		{
			// A Column of -1 means every column: it gives 0 and the current ColumnCount. Otherwise
			// the range's own start and count are returned.
			beginIndex = range.Column;
			if (beginIndex == -1)
			{
				beginIndex = 0;
			    length = ColumnCount;
			}
			else
			{
			    length = range.ColumnCount;
			}
        }

		/// <summary>
		/// Uses a visible header row and a hidden total row.
		/// </summary>
		public TableView AddTable(string tableName, int row, int column, int rowCount, int columnCount, string tableStyleName)
		{
			return AddTable(tableName, row, column, rowCount, columnCount, tableStyleName, true, false);
        }

		public TableView AddTable(
			string tableName, int row, int column,
			int rowCount, int columnCount,
			string tableStyleName, bool visibleHeaderRow, bool visibleTotalRow)
		{
			// Forwards to CreateTable with the given options plus two fixed flags, false and true.
			return CreateTable(tableName, row, column, rowCount, columnCount, tableStyleName, visibleHeaderRow, visibleTotalRow, false, true);
        }
	}
}
