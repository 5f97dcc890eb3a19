/*
 * Manages a sheet's header and footer counts, its named styles, its operation mode and selections,
 * where its active cell is, and loading a spread file in either a binary record format or
 * tab-delimited text. The setters for ActiveRowIndex and ActiveColumnIndex, and the SetActiveCell
 * family, all lead into ApplyActiveCell. ApplyActiveCell clamps the target, ends shape and cell
 * editing, may clear the selection, moves the worksheet view's active cell and raises change
 * notifications. OpenSpreadFile resets the sheet and hands the file to ReadSpreadStream.
 * ReadSpreadStream checks the first chunk's header and then sends chunks through ReadRecords, or
 * sends the whole content through ReadTextData. The selection model, the active row and column,
 * the redraw and update-suspend flags and lastDesignIndex are shared by these paths.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.IO;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{	
    /// <summary>
    /// Represents a Worksheet tab.
    /// </summary>
    public partial class SheetView
    {
        #region Properties
        #region Layout
        #region ColumnFooterRowCount
        /// <summary>
        /// Gets or sets the number of rows associated with each column footer in the worksheet. 
        /// The column footer rows contain user-supplied information. Each row can be set to display one of the supplied column footer templates.
        /// </summary>
		[DefaultValue(1)]
        [Category("Layout")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
        [FpDescriptionAttribute("SheetView.ColumnFooterRowCount")]
        public int ColumnFooterRowCount
        {
            // With no footer data model the count reads as 0 instead of throwing.
            get
            {
				if(this.columnFooterDataModel!=null)
				{
					return this.columnFooterDataModel.RowCount;
				}
				return 0;
            }
            // Without a footer data model the setter silently ignores any value, even one out of
            // range. With a model, 0 to 256 inclusive is accepted: 256 is stored, 257 or -1
            // throws.
            set
            {
				if(this.columnFooterDataModel!=null)
				{
					if(0<=value && value<=256)
					{
						this.columnFooterDataModel.RowCount=value;
					}
					else
					{
						throw new ArgumentOutOfRangeException("value", SpreadResources.Strings.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
					}
				}
            }
        }
        #endregion ColumnFooterRowCount

        #region RowHeaderColumnCount
        /// <summary>
        /// Gets or sets the number of columns associated with each row header in the worksheet. 
        /// The row header columns contain user-supplied information. Each row header column can be set to display one of the supplied row header templates. 
        /// </summary>
		[DefaultValue(1)]
        [Category("Layout")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescriptionAttribute("SheetView.RowHeaderColumnCount")]
		public int RowHeaderColumnCount 
        {
			// With no row header model the count reads as 0.
			get 
            {
				if(this.rowHeaderModel!=null)
				{
					return this.rowHeaderModel.ColumnCount;
				}
				return 0;
			}
			// Same rule as the footer rows: ignored without a model, otherwise 0 to 256 inclusive
			// or an ArgumentOutOfRangeException.
			set 
            {
				if(this.rowHeaderModel!=null)
				{
					if(0<=value && value<=256)
					{
						this.rowHeaderModel.ColumnCount=value;
					}
					else
					{
						throw new ArgumentOutOfRangeException("value",  SpreadResources.Strings.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
					}
				}
			}
		}
        #endregion RowHeaderColumnCount

        #region NamedStyles
        /// <summary>
		/// Gets or sets the <see cref="FarPoint.Win.Spread.NamedStyle"/> collection.
		/// </summary>
		/// <value>
		/// The <see cref="FarPoint.Win.Spread.NamedStyle"/> collection. The default is null.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(System.ComponentModel.TypeConverter))]
        [FpDescriptionAttribute("SheetView.NamedStyles")]
		public NamedStyleCollection NamedStyles 
        {
			get 
            {
                return this.namedStyles;
			}
			// The setter releases the old collection and adopts or copies the new one. It then
			// hands the new collection to each style model whose own collection is null, the old
			// one, or empty, and refreshes each affected style.
			set 
            {
				NamedStyleCollection old = this.namedStyles;
				//clean up parent
				if (this.namedStyles != null) 
                {
                    // When the old collection is the one the owner RalraNo uses, the field is only
                    // dropped and DetachWorkbook is not called on it.
                    if (RalraNo != null && old == RalraNo.NamedStyles)
                    {
                        this.namedStyles = null;
                    }
                    else
						this.namedStyles.DetachWorkbook();
				}
                if (value != null)
                {
                    // A collection with no workbook, or already bound to this sheet's workbook, is
                    // adopted and swapped onto this workbook. A collection bound to a different
                    // workbook is not taken over; its styles are cloned into a new collection
                    // owned by this sheet's workbook.
                    if (value.workbook == null || value.workbook==this.worksheet.SpreadBook)
                    {
                        this.namedStyles = value;
                        this.namedStyles.SwapWorkbook(this.worksheet.SpreadBook);
                    }
                    else
                    {
                        this.namedStyles = new NamedStyleCollection((SpreadWorkbook)this.worksheet.SpreadBook);
                        this.namedStyles.AddRange(value.CloneStyles());
                    }
                }
                else
                {
                    this.namedStyles = null;
                }
				// The corner, group and plain styles are refreshed before the per-model updates
				// below.
				RefreshSheetCornerStyle();
                RefreshGroupStyle();
                RefreshPlainStyle();
				// A model keeps its collection when that collection is distinct from the old one
				// and not empty. For example, a model already holding its own collection of three
				// styles is left unchanged, while one holding the old collection or an empty one
				// is switched to the new collection.
				if(styleModel is INamedStyleSupport)
				{
					INamedStyleSupport mm = (INamedStyleSupport)styleModel;
					NamedStyleCollection dn=mm.NamedStyles;
					if(dn==null || dn==old || (dn != null && dn.Count == 0))
					{
						mm.NamedStyles=this.namedStyles;
					}
					RefreshDefaultStyle();
				}
				if(rowHeaderStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport mm=(INamedStyleSupport)rowHeaderStyleModel;
					NamedStyleCollection dn=mm.NamedStyles;
					if(dn==null || dn==old || (dn != null && dn.Count == 0))
					{
						mm.NamedStyles=this.namedStyles;
					}
					this.RefreshRowHeaderStyle();
				}
				if(this.columnHeaderStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport mm=(INamedStyleSupport)this.columnHeaderStyleModel;
					NamedStyleCollection dn=mm.NamedStyles;
					if(dn==null || dn==old || (dn != null && dn.Count == 0))
					{
						mm.NamedStyles=this.namedStyles;
					}
					this.RefreshColumnHeaderStyle();
				}
				// The filter bar inner model is checked for null rather than for
				// INamedStyleSupport, and the filter bar is told to update its named style
				// afterwards.
				if(this.FilterBarInnerStyleModel!=null)
				{
					NamedStyleCollection dn=FilterBarInnerStyleModel.NamedStyles;
					if(dn==null || dn==old || (dn != null && dn.Count==0))
					{
						FilterBarInnerStyleModel.NamedStyles=this.namedStyles;
					}
					FilterBar.UpdateNamedStyle();
				}
				if(this.columnFooterStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport mm=(INamedStyleSupport)this.columnFooterStyleModel;
					NamedStyleCollection dn=mm.NamedStyles;
					if(dn==null || dn==old || (dn != null && dn.Count == 0))
					{
						mm.NamedStyles=this.namedStyles;
					}
					RefreshColumnFooterStyle();
				}
				// For the filter style model, the sheet corner style is what gets refreshed, so
				// RefreshSheetCornerStyle can run twice in one assignment.
				if(this.FilterStyleModel is INamedStyleSupport)
				{
					INamedStyleSupport mm=(INamedStyleSupport)this.FilterStyleModel;
					NamedStyleCollection dn=mm.NamedStyles;
					if(dn==null || dn==old || (dn != null && dn.Count == 0))
					{
						mm.NamedStyles=this.namedStyles;
					}
					this.RefreshSheetCornerStyle();
				}
				// Listeners are notified only after every style model has been updated.
				this.FirePropertyChanged("NamedStyles");
			}
		}

        /// <summary>
        /// Returns true only when the collection is set and at least one attached view's owner uses
        /// a different collection. A null collection or no views gives false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeNamedStyles()
        {
            if (this.namedStyles != null && spreadViews.Count > 0)
            {
                IEnumerator enumerator = spreadViews.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    SpreadView v = (SpreadView)enumerator.Current;
                    if (v.Owner != null && v.Owner.NamedStyles != this.namedStyles)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This property is used for design time saving of NamedStyles.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SaveNamedStyleCollection SaveNamedStyles
        {
            // Each read wraps the current collection in a new SaveNamedStyleCollection.
            get
            {
                return new SaveNamedStyleCollection(this.NamedStyles);
            }
            // Assigning goes through the NamedStyles setter, so the workbook binding and
            // style-model propagation above apply here too.
            set
            {
                this.NamedStyles = value.NamedStyles;
            }
        }

        /// <summary>
        /// Always false, so this method never asks the designer to write SaveNamedStyles.
        /// </summary>
        protected bool ShouldSerializeSaveNamedStyles()
        {
            return false;
        }
        #endregion NamedStyles

        #region DefaultStyleName
        /// <summary>
        /// The default style name is serialized only when it is set and differs from the data area
        /// default's name.
        /// </summary>
        private bool ShouldSerializeDefaultStyleName()
        {
            string s = this.DefaultStyleName;
            return !string.IsNullOrEmpty(s) && s != DefaultStyleCollection.DataAreaDefault.Name;
        }
        #endregion DefaultStyleName
        #endregion Layout

        #region Behavior
        #region OperationMode
        /// <summary>
		/// Gets or sets the operation mode for the sheet view. 
		/// SelectionModel and SelectionUnit are also affected.
		/// By default the value is OperationMode.Normal.
		/// </summary>
		[DefaultValue(OperationMode.Normal)]
        [Category("Behavior")]
        [FpDescriptionAttribute("SheetView.OperationMode")]
		public OperationMode OperationMode
		{
			get
			{
				return operationMode;
			}
			set
			{
				// Assigning the current mode does nothing: no clearing and no events.
				if (value != operationMode)
				{
                    // Any value numerically outside the range from Normal to ExtendedSelect throws
                    // before any state changes.
                    if ((int)value < (int)OperationMode.Normal || (int)value > (int)OperationMode.ExtendedSelect)
                        throw new InvalidEnumArgumentException("value", (int)value, this.OperationMode.GetType());

                    operationMode = value;
                    
					// The selection is cleared on every real mode change, before the policy and
					// unit are switched, so no ranges from the old mode remain.
					this.selectionModel.ClearSelection();

				    // Normal, ReadOnly and RowMode all get range selection by cell. SingleSelect
				    // allows one row, while MultiSelect and ExtendedSelect allow several row
				    // ranges.
				    switch (operationMode)
				    {
                        case FarPoint.Win.Spread.OperationMode.Normal:
                            this.selectionModel.SelectionPolicy = SelectionPolicy.Range;
                            this.selectionModel.SelectionUnit = SelectionUnit.Cell;
                            break;
                        case FarPoint.Win.Spread.OperationMode.ReadOnly:
                            this.selectionModel.SelectionPolicy = SelectionPolicy.Range;
                            this.selectionModel.SelectionUnit = SelectionUnit.Cell;
                            break;
                        case FarPoint.Win.Spread.OperationMode.RowMode:
                            this.selectionModel.SelectionPolicy = SelectionPolicy.Range;
                            this.selectionModel.SelectionUnit = SelectionUnit.Cell;
                            break;
                        case FarPoint.Win.Spread.OperationMode.SingleSelect:
                            this.selectionModel.SelectionPolicy = SelectionPolicy.Single;
                            this.selectionModel.SelectionUnit = SelectionUnit.Row;
                            break;
                        case FarPoint.Win.Spread.OperationMode.MultiSelect:
                            this.selectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
                            this.selectionModel.SelectionUnit = SelectionUnit.Row;
                            break;
                        case FarPoint.Win.Spread.OperationMode.ExtendedSelect:
                            this.selectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
                            this.selectionModel.SelectionUnit = SelectionUnit.Row;
                            break;
                    }

				    // The change event fires first, then the property array is updated with the
				    // new mode.
				    FirePropertyChanged("OperationMode");
					this.UpdatePropArray("OperationMode", this.OperationMode);
		   		}
			}
		}
		#endregion OperationMode

        #region ActiveRowIndex
        /// <summary>
        /// Gets or sets the index of the active row.
        /// </summary>
		[DefaultValue(0)]
        [Browsable(false)]
        [FpDescriptionAttribute("SheetView.ActiveRowIndex")]
		public int ActiveRowIndex
		{
			get
			{
				// On a sheet with no rows or no columns this reads -1, whatever activeRow holds.
				// For example, with RowCount 0 it gives -1 even if activeRow is 3.
				if(RowCount==0||ColumnCount==0) return -1;
				return activeRow;
			}
			set
			{
				// Keeps the stored active column and goes through SetActiveCell, so the selection
				// is cleared.
				this.SetActiveCell( value , this.activeColumn );
			}
		}
        #endregion ActiveRowIndex

        #region IsBlockSelected
        /// <summary>
        /// Gets whether a block of cells is selected. Block selections are rectangular in shape, defined by an origin cell (the cell location on which the selection was begun, also defining the active cell) and an active cell.
        /// </summary>
		[DefaultValue(false)]
		[Browsable(false)]
        [FpDescriptionAttribute("SheetView.IsBlockSelected")]
        public bool IsBlockSelected
		{
			get
			{
				// True whenever the selection model holds any range, whatever its shape.
				return selectionModel.Count > 0;
			}
		}
        #endregion IsBlockSelected

        #region ActiveColumnIndex
        /// <summary>
        /// Gets or sets the index of the active column.
        /// </summary>
        [DefaultValue(0)]
        [Browsable(false)]
        [FpDescriptionAttribute("SheetView.ActiveColumnIndex")]
        public int ActiveColumnIndex
		{
			get
			{
				if(RowCount==0||ColumnCount==0) return -1;
				return activeColumn;
			}
			set
			{
				this.SetActiveCell(this.activeRow , value);
			}
		}
        #endregion ActiveColumnIndex

        #region SetActiveCell Method
        /// <summary>
        /// Moving the active cell this way clears the selection.
        /// </summary>
        public void SetActiveCell(int row, int column)
        {
            this.SetActiveCell(row, column, true);
        }
        /// <summary>
        /// resetSpan is false here, so a view that allows edit overflow goes back into edit mode
        /// after the move.
        /// </summary>
        public void SetActiveCell(int row, int column, bool clearSelection)
        {
            this.SetActiveCellInternal(row, column, clearSelection, false);
        }
        #endregion SetActiveCell Method

        #region Selection
        /// <summary>
        /// Whether the selection was cleared is thrown away. Events fire.
        /// </summary>
        internal void SetActiveCellInternal(int row, int column, bool clearSelection, bool resetSpan)
        {
            bool dummyBool = false;
            ApplyActiveCell(row, column, clearSelection, resetSpan, ref dummyBool, true);
        }

        /// <summary>
        /// Reports through selectionCleared whether the selection was cleared. fireEvents keeps its
        /// default of true.
        /// </summary>
        internal void SetActiveCellWithFlag(int row, int column, bool clearSelection, ref bool selectionCleared)
        {
            this.ApplyActiveCell(row, column, clearSelection, false, ref selectionCleared);
        }

        /// <summary>
        /// Change notifications, dynamic array invalidation and the owner notification happen only
        /// when fireEvents is true. The clamping, editing stop, selection clearing and view update
        /// happen either way.
        /// </summary>
        internal void ApplyActiveCell(int row, int column, bool clearSelection, bool resetSpan, ref bool selectionCleared, bool fireEvents = true)
        {
            RalraNo ralraNo;
            int curRow;
            int curColumn;
            int oldRow;
            int oldColumn;

            // PropertyChanging carries the requested row and column as a 1x1 range before
            // clamping. It is compared with the reported indexes, which are -1 on an empty sheet.
            if (row != this.ActiveRowIndex || column != this.ActiveColumnIndex)
            {
                CellRange cellRange = new CellRange(row, column, 1, 1);
                this.FirePropertyChanging("ActiveCell", cellRange);
            }

            ralraNo = this.GetFirstOwner();

            // While the owner's active view shows a modeless form, the active cell never moves.
            // With clearSelection the selection collapses to an anchor at the current cell, and no
            // changed events fire.
            if (this.shapesContainer != null && ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
            {
                if (clearSelection)
                {
                    this.selectionModel.ClearSelection();
                    this.selectionModel.SetAnchor(this.ActiveRowIndex, this.ActiveColumnIndex);
                }

                return;
            }

            if (ralraNo != null)
            {
                // Shape editing is ended before the move, one case per call. A dirty text edit is
                // ended first; otherwise a formula edit is ended; otherwise an editable chart
                // shape is released.
                SheetDrawingController drawingController = ralraNo._shapeRenderer;
                if (drawingController != null)
                {
                    if (drawingController.IsDirty)
                    {
                        drawingController.EndTextEdit(ralraNo.ActiveView, false);
                    }
                    else if( drawingController.IsFormulaEditing)
                    {
                        drawingController.EndFormulaEdit(ralraNo.ActiveView, false);
                    }else if(drawingController.CanStartChartEdit)
                    {
                        drawingController.ClearEditingShape();
                    }
                }
            }

            // oldRow and oldColumn keep the position before the move. The dynamic array
            // invalidation, the unbound-row cleanup and the final notification all compare against
            // them.
            curRow = this.activeRow;
            curColumn = this.activeColumn;
            oldRow = curRow;
            oldColumn = curColumn;
            // The target is clamped into the sheet. With RowCount 10, row 50 becomes 9 and row -3
            // becomes 0. With RowCount 0, Min gives -1 and Max then gives 0.
            row = Math.Max(0, Math.Min(row, this.RowCount - 1));
            column = Math.Max(0, Math.Min(column, this.ColumnCount - 1));

            if (row != curRow || column != curColumn)
            {
                SpreadView spreadView = null;

                // Every view in edit mode must stop editing. If any view refuses, the method
                // returns before anything moves. A view that allows edit overflow is kept, when
                // resetSpan is false, so that its edit mode can be turned back on after the move.
                if (this.spreadViews.Count > 0)
                {
                    IEnumerator enumerator = this.spreadViews.GetEnumerator();
                    while(enumerator.MoveNext())
                    {
                        SpreadView spreadView2 = (SpreadView)enumerator.Current;
                        if (spreadView2.EditMode)
                        {
                            if ((row != curRow || column != curColumn) && !spreadView2.StopCellEditing())
                            {
                                return;
                            }
                            if (spreadView2.EffectiveAllowEditOverflow && !resetSpan)
                            {
                                spreadView = spreadView2;
                            }
                        }

                        // A touch-status view that is its own active workbook gets its selection
                        // borders updated.
                        if (spreadView2 == spreadView2.GetActiveWorkbook() && spreadView2.IsTouchStatus)
                        {
                            spreadView2.UpdateSelectionBorders();
                        }
                    }
                }

                // Both flags are saved here so that the finally block can restore them even if the
                // move throws.
                bool wasUpdateSuspended = this.IsUpdateSuspended;
                bool wasRedrawing = this.isRedrawing;

                bool sameColumnSpan = false;
                bool sameRowSpan = false;
                bool rowSelected = true;
                bool columnSelected = true;

                // The loop walks the selected ranges in order and stops at the first one that is
                // neither a single row equal to the target row nor a single column equal to the
                // target column. The flags end up describing that range, or the last range if none
                // stops the loop. With no selection both flags stay true.
                if (this.selectionModel != null)
                {
                    int i = 0;
                    int count = this.selectionModel.Count;
                    while (i < count)
                    {
                        CellRange cellRange2 = this.selectionModel[i];
                        rowSelected = (cellRange2.Column != -1 && cellRange2.Row == row && cellRange2.RowCount == 1);
                        columnSelected = (cellRange2.Row != -1 && cellRange2.Column == column && cellRange2.ColumnCount == 1);
                        if (!rowSelected && !columnSelected)
                        {
                            break;
                        }
                        i++;
                    }
                }

                // Spans are compared only when both positions are non-negative, the current cell
                // lies inside the sheet, and one of the selection flags is set.
                if (row >= 0 && column >= 0 && curRow >= 0 && curColumn >= 0)
                {
                    if (this.RowCount > curRow && this.ColumnCount > curColumn && (rowSelected | columnSelected))
                    {
                        Cell cell = this.Cells[curRow, curColumn];
                        if (this.DataModel is IGroupSupport)
                        {
                            row = Math.Max(0, Math.Min(row, this.RowCount - 1));
                        }

                        Cell cell2 = this.Cells[row, column];
                        sameColumnSpan = (cell.ColumnSpan == cell2.ColumnSpan);
                        sameRowSpan = (cell.RowSpan == cell2.RowSpan);
                    }
                }

                try
                {
                    // Redraw is flagged when moving within the same column with equal column spans
                    // and a matching column selection. Updates are suspended for the same case
                    // along a row. For example, moving from (2,4) to (7,4) with column 4 selected
                    // and equal spans sets isRedrawing.
                    this.isRedrawing = (columnSelected && sameColumnSpan && curColumn == column);
                    this.IsUpdateSuspended = (rowSelected && sameRowSpan && curRow == row);
                    if (this.ColumnCount > 0 && this.RowCount > 0)
                    {
                        if (this.DataModel is IGroupSupport)
                        {
                            curRow = Math.Min(row, this.RowCount - 1);
                        }
                        else
                        {
                            curRow = row;
                        }

                        curColumn = column;
                        // Clearing the selection anchors it at the new cell and reports the
                        // clearing through selectionCleared.
                        if (clearSelection)
                        {
                            this.selectionModel.ClearSelection();
                            selectionCleared = true;
                            this.selectionModel.SetAnchor(curRow, curColumn);
                        }

                        // If the old active cell lies inside a dynamic array range, every view
                        // invalidates that array.
                        if(fireEvents)
                        { 
                            if(!this.worksheet.GetDynamicArrayRange(oldRow, oldColumn, false, false).IsEmpty())
                            {
                                foreach (SpreadView v in this.spreadViews)
                                {
                                    v.InvalidateDynamicArray(this.worksheet, oldRow, oldColumn);
                                }
                            }
                        }

                        // The worksheet view receives the clamped position.
                        this.worksheet.View.SetActiveCell(curRow, curColumn, false, false);

                        if (fireEvents)
                        {
                            this.FirePropertyChanged("ActiveCell");
                        }

                        // The property array reads the indexes back through the getters after the
                        // view has moved.
                        this.UpdatePropArray("ActiveColumnIndex", this.ActiveColumnIndex);
                        this.UpdatePropArray("ActiveRowIndex", this.ActiveRowIndex);

                        if (spreadView != null)
                        {
                            spreadView.EditMode = true;
                        }

                        // The accessible description is not updated while the sheet is
                        // initializing.
                        if(!this.isInitializing)
                            this.UpdateAccessibleDescription();
                    }
                    else if (this.ColumnCount <= 0 || this.RowCount <= 0)
                    {
                        // On a sheet with no rows or no columns the position collapses to 0 on
                        // each empty axis. The view's selections may be cleared and its active
                        // cell set. No ActiveCell changed event fires and the property array is
                        // not updated.
                        if (this.DataModel is IGroupSupport)
                        {
                            curRow = Math.Min(row, this.RowCount - 1);
                        }
                        else
                        {
                            curRow = row;
                        }

                        curColumn = column;
                        if (this.RowCount == 0)
                        {
                            curRow = 0;
                        }
                        if (this.ColumnCount == 0)
                        {
                            curColumn = 0;
                        }
                        if (clearSelection)
                        {
                            this.worksheet.View.ClearSelections(false);
                        }

                        this.worksheet.View.SetActiveCell(curRow, curColumn, false, false);
                    }
                }
                finally
                {
                    // Runs even when editing or the view update throws, so the suspend and redraw
                    // flags never stay altered.
                    this.isRedrawing = wasRedrawing;
                    this.IsUpdateSuspended = wasUpdateSuspended;
                }

            }
            else
            {
                // After clamping the position is unchanged. On an empty sheet it is reset to
                // (0,0), and the view's active cell is set again either way.
                if (this.ColumnCount <= 0 || this.RowCount <= 0)
                {
                    if (clearSelection)
                    {
                        this.worksheet.View.ClearSelections(false);
                    }
                    curRow = (curColumn = 0);
                }

                this.worksheet.View.SetActiveCell(curRow, curColumn, false, false);
            }

            // When the row changes while a design row index is pending on a bound data model, and
            // that view row maps to an unbound model row, that one row is removed. Its model index
            // is then recorded as the new unbound row index.
            if (row != oldRow)
            {
                if (this.lastDesignIndex != -1)
                {
                    if (this.dataModel is IDataSourceSupport && (this.dataModel as IDataSourceSupport).DataSource != null)
                    {
                        if (this.dataModel is IUnboundRowSupport && !(this.dataModel as IUnboundRowSupport).IsRowBound(this.GetModelRowFromViewRow(this.lastDesignIndex)))
                        {
                            int modelRowFromViewRow = this.GetModelRowFromViewRow(this.lastDesignIndex);
                            int savedIndex = this.lastDesignIndex;
                            try
                            {
                                // lastDesignIndex is cleared before RemoveRows, so a call that
                                // re-enters this method during the removal skips this block. The
                                // catch restores the saved index if the removal throws.
                                this.lastDesignIndex = -1;
                                if (this.dataModel is IRangeSupport)
                                {
                                    IRangeSupport model = (IRangeSupport)this.dataModel;
                                    if (modelRowFromViewRow >= 0)
                                    {
                                        model.RemoveRows(modelRowFromViewRow, 1);
                                        this.UnBoundNewRowIndex = modelRowFromViewRow;
                                    }
                                    else if (this.RowCount == 0 && this.dataModel is IUnboundRowAddNewRowSupport)
                                    {
                                        (this.dataModel as IUnboundRowAddNewRowSupport).UnBoundNewRowIndex = 0;
                                    }
                                    else
                                    {
                                        this.UnBoundNewRowIndex = modelRowFromViewRow;
                                    }
                                }
                            }
                            catch
                            {
                                this.lastDesignIndex = savedIndex;
                                throw;
                            }
                        }
                    }
                }
            }

            // The owner is notified only when the clamped position differs from the starting one
            // and the owner reports that it wants the notification.
            if (fireEvents)
            {
                if (curRow != oldRow || curColumn != oldColumn)
                {
                    if (ralraNo != null && ralraNo.ShouldNotifyActiveCellChange())
                    {
                        ralraNo.NotifyActiveCellChange();
                    }
                }
            }
        }

        [Browsable(false)]
        public int SelectionCount
        {
            // Each read builds the full selection array just to count it.
            get
            {
                return this.GetSelections().Length;
            }
        }

        /// <summary>
        /// Ignored while a modeless form is showing on the owner's active view. Otherwise the call
        /// is passed to the selection model, if there is one.
        /// </summary>
        public void AddSelection(int row, int column, int rowCount, int columnCount)
        {
            RalraNo spread = GetFirstOwner();
            if (spread != null && spread.ActiveView.IsModelessFormShowing)
            {
                return;
            }

            if (null != this.SelectionModel)
                this.SelectionModel.AddSelection(row, column, rowCount, columnCount);

        }

        /// <summary>
        /// An index outside the range from 0 to SelectionCount - 1 returns null instead of
        /// throwing. The selection array is built twice per valid call.
        /// </summary>
        public CellRange GetSelection(int index)
        {
            if (index >= 0 && index < this.SelectionCount)
                return this.GetSelections()[index];

            return null;
        }

        /// <summary>
        /// Unlike AddSelection, this method has no modeless-form check.
        /// </summary>
        public void RemoveSelection(int row, int column, int rowCount, int columnCount)
        {
            if (null != this.SelectionModel)
                this.SelectionModel.RemoveSelection(row, column, rowCount, columnCount);
        }

        public void ClearSelection()
        {
            if (null != this.selectionModel)
                this.selectionModel.ClearSelection();

        }
        #endregion Selection

        #region Load and Save
        /// <summary>
        /// Does nothing unless cachedRows is set. Otherwise both cache lists are emptied and then
        /// dropped along with the row and column name lists.
        /// </summary>
        internal void ReleaseCachedLists()
        {
            if (this.cachedRows != null)
            {
                this.cachedRows.Clear();
                this.cachedColumns.Clear();
                this.cachedRows = (null);
                this.cachedColumns = (null);
                this.rowNames = (null);
                this.columnNames = (null);
            }
        }
        /// <summary>
        /// Opens a spread file into a <see cref="FarPoint.Win.Spread.SheetView"/>.
        /// </summary>
        /// <param name="fileName">The <see cref="FarPoint.Win.Spread.SheetView"/> file name.</param>
        /// <returns>If true, the worksheet information was successfully made to the 
        /// <see cref="FarPoint.Win.Spread.SheetView"/>.</returns>
        public bool OpenSpreadFile(string fileName)
        {
            // Loading turns automatic calculation off, resets both header spans to 1 and detaches
            // the owner's formula text box for the whole read.
            CloseModelessForms();
            FileStream fileStream = null;
            bool result = false;
            bool savedAutoCalculation = AutoCalculation;
            AutoCalculation = false;
            headerColumnSpan = 1;
            headerRowSpan = 1;
            RalraNo spread = RalraNo;
            FormulaTextBox formulaTextBox = spread != null ? spread.AttachedFormulaTextBox : null;
            try
            {
                if (formulaTextBox != null)
                {
                    formulaTextBox.Detach();
                }
                // The file is opened before Reset, so a missing or unreadable file throws while
                // the sheet still has its old content.
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                this.Reset();

                // Formulas in the file are parsed with the invariant culture. The default culture
                // is restored after reading, even when reading throws.
                worksheet.SpreadBook.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
                
                try
                {
                    result = ReadSpreadStream(fileStream);
                }
                finally
                {
                    worksheet.SpreadBook.FormulaEngine.RestoreDefaultCulture();
                }

                // The stream is closed again in finally. A second Close on a FileStream has no
                // further effect.
                fileStream.Close();
            }
            catch
            {
                // On any failure the formula text box is reattached and the exception is rethrown.
                // The steps after the try block are skipped in that case.
                if (formulaTextBox != null)
                {
                    formulaTextBox.Attach(spread);
                }
                throw;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            // After a normal read, automatic calculation goes back to its saved value, cached
            // lists are released and the text box is reattached.
            AutoCalculation = savedAutoCalculation;
            this.ReleaseCachedLists();
            if (formulaTextBox != null)
            {
                formulaTextBox.Attach(spread);
            }
            return result;
        }

        /// <summary>
        /// The first 4096-byte chunk holds the header: a file type byte, a version byte, then a
        /// 32-bit value. In binary mode, each pass gives ReadRecords a buffer, rewinds the stream
        /// to the first byte that was not used, and sizes the next buffer to the length ReadRecords
        /// asks for, or to 4096.
        /// </summary>
        private bool ReadSpreadStream(FileStream stream)
        {
            bool result = false;
            int offset = 0;
            bool isBinary = false;
            int bytesRead;
            int nextSize = 0;
            int bufferSize = 4096;
            byte fileType = 0;
            if (stream.CanRead)
            {
                result = true;
                while (stream.Position < stream.Length)
                {
                    byte[] array = new byte[bufferSize];
                    if (stream.Position == 0L)
                    {
                        bytesRead = stream.Read(array, offset, bufferSize);
                        MemoryStream input = new MemoryStream(array);
                        BinaryReader binaryReader = new BinaryReader(input);

                        fileType = binaryReader.ReadByte();
                        byte version = binaryReader.ReadByte();
                        int protectVersion = (int)binaryReader.ReadInt32();
                        
                        // Only a second header byte of 4 selects the binary record format. Any
                        // other value makes the whole file be parsed as tab-delimited text
                        // instead.
                        if(4 == (int)array[1])
                        {
                            nextSize = this.ReadRecords(binaryReader, fileType);
                            // Rewinds past what the reader did not use. For example, if 4096 bytes
                            // were read and the reader stopped at 4000, the position moves back
                            // 96, so the next chunk starts at the unused record.
                            stream.Position -= bytesRead - (int) binaryReader.BaseStream.Position;
                            // If a record needs more bytes than the file has left, reading stops
                            // and the result is false.
                            if (nextSize > stream.Length - stream.Position)
                            {
                                binaryReader.Close();
                                result = false;
                                break;
                            }
                            if (nextSize != 0)
                            {
                                bufferSize = nextSize;
                            }
                            else
                            {
                                bufferSize = 4096;
                            }
                            isBinary = true;
                        }
                        else
                        {
                            // The text path reads the rest of the file into one buffer with
                            // bufferSize spare zero bytes, parses all of it at once, and leaves
                            // the stream at its end so the outer loop finishes.
                            byte[] allData = new byte[(int)stream.Length + bufferSize];
                            Array.Copy(array, allData, bytesRead);
                            int total = bytesRead;
                            int n;
                            while (total < stream.Length && (n = stream.Read(allData, total, (int)stream.Length - total)) > 0)
                            {
                                total += n;
                            }
                            result = ReadTextData(allData);
                        }
                        binaryReader.Close();
                    }
                    else
                    {
                        bytesRead = stream.Read(array, offset, bufferSize);
                        // A later chunk is parsed as records only in binary mode and only when it
                        // holds more than one 6-byte record header.
                        if (bytesRead > 6 && isBinary)
                        {
                            MemoryStream input2 = new MemoryStream(array);
                            BinaryReader binaryReader2 = new BinaryReader(input2);
                            nextSize = this.ReadRecords(binaryReader2, fileType);
                            stream.Position -= bytesRead - (int) binaryReader2.BaseStream.Position;
                            if (nextSize > stream.Length - stream.Position)
                            {
                                binaryReader2.Close();
                                result = false;
                                break;
                            }
                            if (nextSize != 0)
                            {
                                bufferSize = nextSize;
                            }
                            else
                            {
                                bufferSize = 4096;
                            }
                            binaryReader2.Close();
                        }
                        else if(!isBinary)
                        {
                           result = ReadTextData(array);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each record starts with a 16-bit id and a 32-bit length that includes the 6-byte header.
        /// A return of 0 means "continue with a default-size buffer" or "stop". A positive return
        /// is the length of a record too big for this buffer, with the header already rewound, so
        /// the caller can read a buffer of exactly that size.
        /// </summary>
        private int ReadRecords(BinaryReader inputStream, byte fileType)
        {
            bool done = false;
            while (inputStream.BaseStream.Position < inputStream.BaseStream.Length && !done)
            {
                if (inputStream.BaseStream.Length - inputStream.BaseStream.Position < 6L)
                {
                    return 0;
                }
                short frPropID = inputStream.ReadInt16();
                if (frPropID <= 0)
                {
                    return 0;
                }
                int recordLength = inputStream.ReadInt32();
                if (recordLength < 0)
                {
                    return 0;
                }
                if ((long)recordLength > inputStream.BaseStream.Length)
                {
                    inputStream.BaseStream.Position -= 6L;
                    return recordLength;
                }
                // A record that starts here but runs past the buffer end is rewound to its header.
                // It is then read again from the next chunk.
                if (inputStream.BaseStream.Position - 6L + (long)recordLength > inputStream.BaseStream.Length)
                {
                    inputStream.BaseStream.Position -= 6L;
                    return 0;
                }
                // A false result from ReadRecord ends this buffer's loop.
                bool recordRead = this.ReadRecord(inputStream, (int)frPropID, recordLength, fileType, null);
                if (!recordRead)
                {
                    done = true;
                }
            }
            return 0;
        }

        /// <summary>
        /// The sheet starts at one row and one column and grows as text arrives. A tab moves to the
        /// next column and adds a column when needed. CR followed by LF moves to the next row. Zero
        /// bytes are skipped. Other characters build up a cell's text. For example, "a\tb\r\nc\0"
        /// gives a 2x2 sheet with a at (0,0), b at (0,1) and c at (1,0).
        /// </summary>
        internal bool ReadTextData(byte[] data)
        {
            int rowIndex = 0;
            int columnIndex = 0;
            this.ColumnCount = 1;
            this.RowCount = 1;
            MemoryStream input = new MemoryStream(data);
            BinaryReader binaryReader = new BinaryReader(input);
            // BinaryReader decodes the bytes as UTF-8 by default, so ReadChar may use several
            // bytes for one character.
            char c = binaryReader.ReadChar();
            while (binaryReader.BaseStream.Position < (long)data.Length)
            {
                switch (c)
                {
                    case '\t':
                        columnIndex++;
                        if (columnIndex > this.ColumnCount - 1)
                        {
                            this.ColumnCount++;
                        }
                        c = binaryReader.ReadChar();
                        break;
                    case '\r':
                        c = binaryReader.ReadChar();
                        if (c == '\n')
                        {
                            rowIndex++;
                        }
                        if (rowIndex > this.RowCount - 1)
                        {
                            this.RowCount++;
                        }
                        columnIndex = 0;
                        c = binaryReader.ReadChar();
                        break;
                    case '\0':
                        c = binaryReader.ReadChar();
                        break;
                    default:
                        {
                            StringBuilder stringBuilder = new StringBuilder();
                            while (c != '\t' && c != '\r' && c != '\0' && binaryReader.BaseStream.Position < (long)data.Length)
                            {
                                stringBuilder.Append(c);
                                c = binaryReader.ReadChar();
                            }
                            if (stringBuilder.Length != 0)
                            {
                                // An ArgumentException from SetValue is swallowed, so one rejected
                                // cell does not stop the rest of the load.
                                try
                                {
                                    this.SetValue(rowIndex, columnIndex, stringBuilder.ToString());
                                }
                                catch (ArgumentException)
                                {
                                }
                            }
                            break;
                        }
                }
            }
            binaryReader.Close();
            // Always returns true.
            return true;
        }
        #endregion Load and Save
        #endregion Behavior
        #endregion Properties
    }
}
