/*
 * Provides SheetView members for header and footer counts, named-style binding, operation mode,
 * active cell and selection, and loading a sheet from a file. The header and footer counts pass
 * through to the header and footer data models after a 0 to 256 range check. The NamedStyles
 * setter replaces the sheet's collection and then hands it to each style model that still uses the
 * old collection or an empty one, rebinding that area's style after each. Every active-cell setter
 * goes through ApplyActiveCell, which ends pending shape edits, stops cell editing, clamps the
 * indexes, updates the selection anchor and the worksheet view, and may remove an unbound
 * auto-added row. OpenSpreadFile loads either a block-and-record binary layout or tab-delimited
 * text through LoadWorkbookStream, ReadRecords and LoadTextData.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        #region HeaderCounts

        /// <summary>
        /// 列ヘッダの行数を取得または設定します。
        /// </summary>
        [Category("Layout")]
        [DefaultValue(1)]
        [FpDescription("SheetView.ColumnHeaderRowCount")]
        public int ColumnHeaderRowCount
        {
            get
            {
                // With no column header data model the count reads as 0, so callers never have to
                // test for a missing model.
                if (this.columnHeaderDataModel == null)
                    return 0;
                return this.columnHeaderDataModel.RowCount;
            }
            set
            {
                // With no model the assignment is dropped before the range check, so even an
                // out-of-range value raises no exception here.
                if (this.columnHeaderDataModel == null)
                    return;
                // The accepted range is 0 through 256 inclusive; for example, -1 or 257 throws
                // while 0 and 256 are stored.
                if (value < 0 || value > 256)
                {
                    throw new ArgumentOutOfRangeException("value", SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                }
                this.columnHeaderDataModel.RowCount = value;
            }
        }

        /// <summary>
        /// 列フッタの行数を取得または設定します。
        /// </summary>
        [Category("Layout")]
        [DefaultValue(1)]
        [FpDescription("SheetView.ColumnFooterRowCount")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int ColumnFooterRowCount
        {
            get
            {
                // The footer model is reached through the ColumnFooterDataModel2 property, not a
                // field; a missing model reads as 0.
                if (this.ColumnFooterDataModel2 == null)
                    return 0;
                return this.ColumnFooterDataModel2.RowCount;
            }
            set
            {
                // As with the header count, a missing footer model makes the setter a silent no-op
                // that skips the range check.
                if (this.ColumnFooterDataModel2 == null)
                    return;
                if (value < 0 || value > 256)
                {
                    throw new ArgumentOutOfRangeException("value", SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                }
                this.ColumnFooterDataModel2.RowCount = value;
            }
        }

        /// <summary>
        /// 行ヘッダの列数を取得または設定します。
        /// </summary>
        [Category("Layout")]
        [DefaultValue(1)]
        [FpDescription("SheetView.RowHeaderColumnCount")]
        public int RowHeaderColumnCount
        {
            get
            {
                // The row header's width is its data model's column count, so a missing model
                // reads as 0 columns.
                if (this.rowHeaderDataModel == null)
                    return 0;
                return this.rowHeaderDataModel.ColumnCount;
            }
            set
            {
                // A missing row header model drops the value without validating it.
                if (this.rowHeaderDataModel == null)
                    return;
                if (value < 0 || value > 256)
                {
                    throw new ArgumentOutOfRangeException("value", SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                }
                this.rowHeaderDataModel.ColumnCount = value;
            }
        }
        #endregion

		#region NamedStyles

        /// <summary>
        /// 名前付きスタイルのコレクションを取得または設定します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(TypeConverter))]
		[FpDescription("SheetView.NamedStyles")]
        public NamedStyleCollection NamedStyles
		{
			get { return this.namedStyles; }
			set 
            {  
                // hold keeps the outgoing collection so that later steps can tell which style
                // models still point at it and should switch to the new one.
                NamedStyleCollection hold = namedStyles;
                if (this.namedStyles != null)
                {
                    // When the current collection is the owning RalraNo's own NamedStyles, the
                    // sheet only lets go of its reference; any other collection is detached from
                    // its workbook first.
                    if (this.RalraNo != null && this.namedStyles == this.RalraNo.NamedStyles)
                    {
                        this.namedStyles = null;
                    }
                    else
                    {
                        this.namedStyles.DetachWorkbook();
                    }
                }
                if (value != null)
                {
                    // A collection with no workbook, or one already bound to this sheet's
                    // workbook, is adopted and rebound. A collection bound to another workbook is
                    // copied into a new collection for this workbook, so that workbook's
                    // collection is not rebound.
                    if (value.workbook == null || value.workbook == worksheet.WorkbookImpl)
                    {
                        this.namedStyles = value;
                        this.namedStyles.ReplaceWorkbook(worksheet.WorkbookImpl);

                    }
                    else
                    {
                        this.namedStyles = new NamedStyleCollection((GrapeCity.Spreadsheet.Win.SpreadWorkbook)worksheet.WorkbookImpl);
                        this.namedStyles.AddRange(value.ToArray());
                    }
                }
                else
                {
                    this.namedStyles = null;
                }
                // The corner, auxiliary and sheet styles are rebound from the new collection
                // before the individual style models are updated.
                this.BindCornerStyle();
                this.BindAuxStyle();
                this.BindSheetStyle();
                // The data-area style model takes the new collection only when it has none, still
                // shares the previous one, or holds an empty one. A model holding a different,
                // non-empty collection keeps it. The default style is rebound in every case.
                if (this.styleModel is INamedStyleSupport)
                {
                    INamedStyleSupport iNamedStyleSupport = (INamedStyleSupport)this.styleModel;
                    NamedStyleCollection dynamicNamedSyles = iNamedStyleSupport.NamedStyles;
                    if (dynamicNamedSyles == null || dynamicNamedSyles == hold)
                    {
                        // Every model receives this.namedStyles, which may be a copy.
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    else if (dynamicNamedSyles != null && dynamicNamedSyles.Count == 0)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    BindDefaultStyle();
                }

                // The row header style model follows the same three-case rule as the data-area
                // model, then the row header style is rebound.
                if (this.rowHeaderStyleModel is INamedStyleSupport)
                {
                    INamedStyleSupport iNamedStyleSupport = (INamedStyleSupport)this.rowHeaderStyleModel;
                    NamedStyleCollection rowHeaderStyleSyles = iNamedStyleSupport.NamedStyles;
                    if (rowHeaderStyleSyles == null || rowHeaderStyleSyles == hold)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    else if (rowHeaderStyleSyles != null && rowHeaderStyleSyles.Count == 0)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    BindRowHeaderStyle();
                }
                // The column header style model follows the same replace-if-null, shared or empty
                // rule before the column header style is rebound.
                if (this.columnHeaderStyleModel is INamedStyleSupport)
                {
                    INamedStyleSupport iNamedStyleSupport = (INamedStyleSupport)this.columnHeaderStyleModel;
                    NamedStyleCollection columnHeaderStyleSyles = iNamedStyleSupport.NamedStyles;
                    if (columnHeaderStyleSyles == null || columnHeaderStyleSyles == hold)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    else if (columnHeaderStyleSyles != null && columnHeaderStyleSyles.Count == 0)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    BindColumnHeaderStyle();
                }

                // The filter bar's inner style model is tested for null rather than for
                // INamedStyleSupport. After the same rule is applied, the filter bar reapplies its
                // named style.
                if (this.FilterBarInnerStyleModel != null)
                {
                    NamedStyleCollection filterBarStyleSyles = this.FilterBarInnerStyleModel.NamedStyles;
                    if (filterBarStyleSyles == null || filterBarStyleSyles == hold)
                    {
                        this.FilterBarInnerStyleModel.NamedStyles = this.namedStyles;
                    }
                    else if (filterBarStyleSyles != null && filterBarStyleSyles.Count == 0)
                    {
                        this.FilterBarInnerStyleModel.NamedStyles = this.namedStyles;
                    }
                    this.FilterBar.ApplyNamedStyle();
                }

                // The column footer style model gets the same treatment, followed by rebinding the
                // column footer style.
                if (this.columnFooterStyleModel is INamedStyleSupport)
                {
                    INamedStyleSupport iNamedStyleSupport = (INamedStyleSupport)this.columnFooterStyleModel;
                    NamedStyleCollection columnFooterStyleSyles = iNamedStyleSupport.NamedStyles;
                    if (columnFooterStyleSyles == null || columnFooterStyleSyles == hold)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    else if (columnFooterStyleSyles != null && columnFooterStyleSyles.Count == 0)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    BindColumnFooterStyle();
                }

                // styleModel2 gets the same rule. BindCornerStyle runs a second time afterwards,
                // now that this model may hold the new collection.
                if (this.styleModel2 is INamedStyleSupport)
                {
                    INamedStyleSupport iNamedStyleSupport = (INamedStyleSupport)this.styleModel2;
                    NamedStyleCollection cornerStyleSyles = iNamedStyleSupport.NamedStyles;
                    if (cornerStyleSyles == null || cornerStyleSyles == hold)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    else if (cornerStyleSyles != null && cornerStyleSyles.Count == 0)
                    {
                        iNamedStyleSupport.NamedStyles = this.namedStyles;
                    }
                    BindCornerStyle();
                }
                // The change notification is raised only after every style model has been updated
                // and rebound.
                FirePropertyChanged("NamedStyles");
            }
		}
        /// <summary>
        /// 名前付きスタイルを設定する必要があるかどうかを返します。
        /// </summary>
        /// <returns>名前付きスタイルを設定する必要がある場合は「true」、設定する必要ない場合は「false」を返します。</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeNamedStyles()
		{
            // Serialization is needed only when the sheet has its own collection and at least one
            // view's owner uses a different one. A sheet that shares its owner's collection, or
            // that has no views, returns false.
            if (this.namedStyles != null && this.spreadViews.Count > 0)
            {
                foreach (SpreadView view in this.spreadViews)
                {
                    if (view.Owner != null && view.Owner.NamedStyles != this.namedStyles)
						return true;
				}
			}
			return false;
		}

        /// <summary>
        /// セリアライズする名前付きスタイルのコレクションを取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SaveNamedStyleCollection SaveNamedStyles
        {
            get
            {
                // Each read wraps the current NamedStyles in a new SaveNamedStyleCollection
                // instead of returning a cached wrapper.
                return new SaveNamedStyleCollection(this.NamedStyles);
            }
            set
            {
                // Assigning goes through the NamedStyles setter, so the full rebinding of style
                // models runs here too.
                this.NamedStyles = value.NamedStyles;
            }
        }

        /// <summary>
        /// プロパティが変更されるべきかどうか確認する
        /// </summary>
        protected bool ShouldSerializeSaveNamedStyles()
        {
            // Always false, so the designer never writes this property.
            return false;
        }
        #endregion
        #region DefaultStyle

        private bool ShouldSerializeDefaultStyleName()
        {
            // The name is written only when it is non-empty and differs from the data-area
            // default; for example, a sheet whose name equals DataAreaDefault.Name serializes
            // nothing.
            string s = this.DefaultStyleName;
            return !string.IsNullOrEmpty(s) && s != DefaultStyleCollection.DataAreaDefault.Name;
        }
        #endregion
        /// <summary>
        /// SheetViewのデータの操作モードを取得、設定します。
        /// </summary>
        [Category("Behavior")]
		[DefaultValue(OperationMode.Normal)]
		[FpDescription("SheetView.OperationMode")]
        public OperationMode OperationMode
        {
            get
            {
                return CurrentOperationMode;
            }
            set
            {
                // Assigning the current mode is a no-op, so it does not clear the selection or
                // raise notifications.
                if (CurrentOperationMode != value)
                {
                    // The range check relies on the enum order running from Normal to
                    // ExtendedSelect; a value cast from outside that span throws.
                    if ((value < OperationMode.Normal) || (value > OperationMode.ExtendedSelect))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(OperationMode));
                    }
                    CurrentOperationMode = value;
					// The selection is cleared before the policy and unit change, so no existing
					// range has to fit the new rules.
					selectionModel.ClearSelection();
					switch (CurrentOperationMode)
					{
						// Normal, ReadOnly and RowMode all use cell-unit range selection.
						// SingleSelect uses single row selection, and MultiSelect and
						// ExtendedSelect use multi-range row selection.
						case OperationMode.Normal:
							selectionModel.SelectionPolicy = SelectionPolicy.Range;
							selectionModel.SelectionUnit = SelectionUnit.Cell;
							break;
						case OperationMode.ReadOnly:
							selectionModel.SelectionPolicy = SelectionPolicy.Range;
							selectionModel.SelectionUnit = SelectionUnit.Cell;
							break;
						case OperationMode.RowMode:
							selectionModel.SelectionPolicy = SelectionPolicy.Range;
							selectionModel.SelectionUnit = SelectionUnit.Cell;
							break;
						case OperationMode.SingleSelect:
							selectionModel.SelectionPolicy = SelectionPolicy.Single;
							selectionModel.SelectionUnit = SelectionUnit.Row;
							break;
						case OperationMode.MultiSelect:
							selectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
							selectionModel.SelectionUnit = SelectionUnit.Row;
							break;
						case OperationMode.ExtendedSelect:
							selectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
							selectionModel.SelectionUnit = SelectionUnit.Row;
							break;
					}
                    // The new mode is reported both as a property change and through the property
                    // array.
                    FirePropertyChanged("OperationMode");
					UpdatePropArray("OperationMode", OperationMode);
				}
			}
		}

        /// <summary>
        /// ActiveCellのRowIndexを取得または設定します。
        /// </summary>
        /// <remarks>
        /// <para>ActiveCellRowIndexはセルに対する相対値です。RowHeaderColumnCountおよびColumnHeaderRowCountの影響を受けません。</para>
        /// <para>RowCountが0の場合は-1を返します。</para>
        /// </remarks>
        [Browsable(false)]
		[DefaultValue(0)]
		[FpDescription("SheetView.ActiveRowIndex")]
        public int ActiveRowIndex
        {
            get
            {
                // An empty sheet (zero rows or zero columns) reports -1 even though the stored
                // activeRow is kept at 0.
                if (this.RowCount == 0 || this.ColumnCount == 0)
                    return -1;
                return this.activeRow;
            }
            set
            {
				// The stored column is kept and, through the two-argument overload, the selection
				// is cleared.
				SetActiveCell(value, this.activeColumn);
            }
        }

        /// <summary>
        /// ブロック選択されているかどうかを取得します。
        /// </summary>
        /// <patterns>
        /// <pattern description="ブロック選択されているときTrue、それ以外はFalseを表示するサンプル">
        /// FarPoint.Win.Spread.SheetView sheetView =  this.ralraNo1.ActiveSheet;
        /// if (sheetView.IsBlockSelected == true)
        /// CheckBox1.Checked = true;
        /// else
        /// CheckBox1.Checked = false;
        /// </pattern>
        /// <pattern isLanguageDependent="false" description="ブロック選択されているか確認するサンプル">
        /// Dim sheetView As FarPoint.Win.Spread.SheetView = Me.RalraNo1.ActiveSheet
        /// If sheetView.IsBlockSelected = True  Then
        /// CheckBox1.Checked = True
        /// Else
        /// CheckBox1.Checked = False
        /// End If
        /// </pattern>
        /// </patterns>
        [Browsable(false)]
		[DefaultValue(false)]
		[FpDescription("SheetView.IsBlockSelected")]
        public bool IsBlockSelected
        {
            // True whenever the selection model holds at least one range, including a single-cell
            // range.
            get { return this.selectionModel.Count > 0; }
        }

        /// <summary>
        /// ActiveCellのColumnIndexを取得または設定します。
        /// </summary>
        /// <remarks>
        /// <para>ActiveCellColumnIndexはセルに対する相対値です。RowHeaderColumnCountおよびColumnHeaderRowCountの影響を受けません。</para>
        /// </remarks>
        [Browsable(false)]
		[DefaultValue(0)]
		[FpDescription("SheetView.ActiveColumnIndex")]
        public int ActiveColumnIndex
        {
            get
            {
                // Like ActiveRowIndex, this reports -1 when either dimension is empty.
                if (this.RowCount == 0 || this.ColumnCount == 0)
                    return -1;
                return this.activeColumn;
            }
            set
            {
                // The stored row is kept and the selection is cleared through the two-argument
                // overload.
                SetActiveCell(this.activeRow, value);
            }
        }

        #region ActiveCell

        public void SetActiveCell(int row, int column)
        {
            // The public two-argument form always clears the selection.
            this.SetActiveCell(row, column, true);
        }

        public void SetActiveCell(int row, int column, bool clearSelection)
        {
            // Public callers cannot suppress the restoring of permanent edit mode.
            SetActiveCellCore(row, column, clearSelection, false);
        }

        internal void SetActiveCellCore(int row, int column, bool clearSelection, bool suppressEditMode)
        {
            bool regionChanged = false;
            // The regionChanged result is discarded; callers that need it use
            // SetActiveCellWithResult.
            ApplyActiveCell(row, column, clearSelection, suppressEditMode, ref regionChanged, true);
        }

        internal void SetActiveCellWithResult(int row, int column, bool clearSelection, ref bool regionChanged)
        {
            // Events fire through the default fireEvent value. regionChanged becomes true only
            // when the selection is cleared on a non-empty sheet.
            ApplyActiveCell(row, column, clearSelection, false, ref regionChanged);
        }

        internal void ApplyActiveCell(int row, int column, bool clearSelection, bool suppressEditMode, ref bool regionChanged, bool fireEvent = true)
        {
            // The comparison uses the requested indexes before clamping. For example, with (0,0)
            // active, a request for (-5,0) raises PropertyChanging even though it clamps back to
            // (0,0).
            if (row != ActiveRowIndex || column != ActiveColumnIndex)
            {
                CellRange activeCell = new CellRange(row, column, 1, 1);
                RaisePropertyChanging("ActiveCell", activeCell);
            }

            RalraNo ralraNo = GetFirstOwnerSpread();
            // While a modeless form is showing and the sheet has drawing shapes, the active cell
            // does not move; at most, the selection is cleared and anchored on the current active
            // cell.
            if (this.drawingShapes != null && ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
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
                // A pending shape text edit or formula edit is ended (with false passed), or a
                // pending update is cleared, before the active cell moves.
                ShapeEditor shapeEditor = ralraNo.AnnotationHandler;
                if (shapeEditor != null)
                {
                    if (shapeEditor.IsPendingUpdate)
                    {
                        shapeEditor.EndTextEdit(ralraNo.ActiveView, false);
                    }
                    else if (shapeEditor.IsFormulaEditing)
                    {
                        shapeEditor.EndFormulaEdit(ralraNo.ActiveView, false);
                    }
                    else if (shapeEditor.HasPendingUpdate)
                    {
                        shapeEditor.ClearEditingShape();
                    }
                }
            }

            // activeRow2 and activeColumn2 keep the starting position for the later dynamic-array
            // repaint, the auto-added-row check and the final notification.
            int activeRow = this.activeRow;
            int activeColumn = this.activeColumn;
            int activeRow2 = activeRow;
            int activeColumn2 = activeColumn;
            // Both indexes are clamped to [0, count-1]. For example, row 12 with RowCount 10
            // becomes 9, and with RowCount 0 the Min gives -1 and the Max lifts it to 0.
            row = Math.Max(0, Math.Min(row, RowCount - 1));
            column = Math.Max(0, Math.Min(column, ColumnCount - 1));
            // The work below runs only when the clamped target differs from the stored active
            // cell.
            if (row != activeRow || column != activeColumn)
            {
                SpreadView spreadViewThismode = null;

                if (this.spreadViews.Count > 0)
                {
                    foreach (SpreadView listView in this.spreadViews)
                    {                      
                        if (listView.EditMode)
                        {
                            if (row != activeRow || column != activeColumn)
                            {
                                // If any view refuses to stop editing, the method returns with the
                                // active cell and the selection unchanged.
                                if (listView.StopCellEditing() == false)
                                {
                                    return;
                                }
                            }
                            // A view in permanent edit mode is remembered so that edit mode can be
                            // turned back on at the new cell, unless suppressEditMode is set.
                            if (listView.EditModePermanentInternal && !suppressEditMode)
                            {
                                spreadViewThismode = listView;
                            }
                        }

                        if (listView == listView.GetActiveWorkbook() && listView.IsTouchStatus)
                        {
                            listView.RefreshSelectionPaint();
                        }
                        // Each view repaints its focus-cell area so that the old focus indicator
                        // is removed.
                        listView.InvalidateFocusCellRange(listView.Owner.FocusCellMode);
                    }
                }

                // The current span flags are saved here and restored in the finally block, so the
                // values assigned below only last while the active cell is being applied.
                bool oldHCaH = this.sameColumnSpan;
                bool oldHRH = this.sameRowSpan;
                bool RowHSpanChanged = false;
                bool ColumneHSpanChanged = false;

                bool NoSetRowHIsSame = true;

                bool NoSetColHIsSame = true;
                
                if (this.selectionModel != null)
                {
                    // Both flags are recomputed for each range and overwritten, and the loop stops
                    // at the first range that matches neither. The flags therefore describe the
                    // last range examined; with an empty selection both stay true.
                    for (int i = 0, count = selectionModel.Count; i < count; i++)
                    {
                        CellRange cellRange = this.selectionModel[i];
                        // NoSetColHIsSame holds when the range is one row high on the target row
                        // with a real column. NoSetRowHIsSame holds when the range is one column
                        // wide on the target column with a real row.
                        NoSetColHIsSame = cellRange.Column != -1 && cellRange.Row == row && cellRange.RowCount == 1;
                        NoSetRowHIsSame = cellRange.Row != -1 && cellRange.Column == column && cellRange.ColumnCount == 1;
                        if (!NoSetRowHIsSame && !NoSetColHIsSame)
                        {
                            break;
                        }
                    }
                }

                // Spans are compared only when both the old and the new positions are valid cells
                // and at least one selection flag held.
                if (row >= 0 && column >= 0 && activeRow >= 0 && activeColumn >= 0
                    && RowCount > activeRow && ColumnCount > activeColumn && (NoSetColHIsSame || NoSetRowHIsSame))
                {
                    Cell activeCell = this.Cells[activeRow, activeColumn];
                    if (this.DataModel as IGroupSupport != null)
                    {
                        // With a group-supporting data model the row is clamped again before the
                        // target cell is read.
                        row = Math.Max(0, Math.Min(row, RowCount - 1));
                    }
                    Cell setCell = this.Cells[row, column];
                    // RowHSpanChanged is true when the old and new cells have equal column spans,
                    // and ColumneHSpanChanged is true when their row spans are equal.
                    RowHSpanChanged = activeCell.ColumnSpan == setCell.ColumnSpan;
                    ColumneHSpanChanged = activeCell.RowSpan == setCell.RowSpan;
                }

                try
                {
                    // For example, moving from (2,3) to (5,3) with the selection (0,3,10,1) and
                    // equal column spans sets sameColumnSpan for this update only.
                    this.sameColumnSpan = NoSetRowHIsSame && RowHSpanChanged && activeColumn == column;
                    this.sameRowSpan = NoSetColHIsSame && ColumneHSpanChanged && activeRow == row;

                    // The normal path requires a non-empty sheet; the else branch handles zero
                    // rows or zero columns.
                    if (ColumnCount > 0 && RowCount > 0)
                    {
                        if (this.DataModel as IGroupSupport != null)
                        {
                            activeRow = Math.Min(row, RowCount - 1);
                        }
                        else
                        {
                            activeRow = row ;
                        }
                        activeColumn = column ;
                        // Clearing the selection re-anchors it on the new active cell and reports
                        // the change through regionChanged.
                        if (clearSelection)
                        {
                            this.selectionModel.ClearSelection();
                            regionChanged = true;
                            this.selectionModel.SetAnchor(activeRow, activeColumn);
                        }

                        if (fireEvent)
                        {
                            // If the previous active cell lies inside a dynamic array range, every
                            // view invalidates that range around the old position.
                            if (!worksheet.GetDynamicArrayRange(activeRow2, activeColumn2, false, false).IsEmpty())
                            {
                                foreach (SpreadView view in spreadViews)
                                    view.InvalidateDynamicArrayRange(worksheet, activeRow2, activeColumn2);
                            }
                        }

                        // The worksheet view receives the new active cell; the two false arguments
                        // are passed through unchanged.
                        worksheet.View.SetActiveCell(activeRow, activeColumn, false, false);

                        if (fireEvent)
                        {
                            this.FirePropertyChanged("ActiveCell");
                        }
                        // The property array records the public index values, which are -1 on an
                        // empty sheet.
                        UpdatePropArray("ActiveColumnIndex", ActiveColumnIndex);
                        UpdatePropArray("ActiveRowIndex", ActiveRowIndex);
                        if (spreadViewThismode != null)
                        {
                            // The view that was in permanent edit mode re-enters edit mode at the
                            // new cell.
                            spreadViewThismode.EditMode = true;
                        }

                        // The accessible description is not updated while the sheet is loading.
                        if (!this.isLoading)
                        {
                            UpdateAccessibleDescription();
                        }
                    }
                    else
                    {
                        // On an empty sheet, each empty dimension's index is forced to 0.
                        // Selections are cleared through the worksheet view instead of the
                        // selection model, regionChanged stays false, and no ActiveCell change is
                        // raised.
                        if (this.DataModel as IGroupSupport != null)
                        {
                            activeRow = Math.Min(row, RowCount - 1);
                        }
                        else
                        {
                            activeRow = row;
                        }
                        activeColumn = column;
                        if (RowCount == 0)
                        {
                            activeRow = 0;
                        }
                        if (ColumnCount == 0)
                        {
                            activeColumn = 0;
                        }
                        if (clearSelection)
                        {
                            worksheet.View.ClearSelections(false);
                        }
                        worksheet.View.SetActiveCell(activeRow, activeColumn, false, false);
                    }
                }
                finally
                {
                    this.sameColumnSpan = oldHCaH;
                    this.sameRowSpan = oldHRH;
                }
            }
            else
            {
                // The target equals the current cell. The position is still pushed to the
                // worksheet view, and on an empty sheet it is reset to (0,0) after an optional
                // clear.
                if (ColumnCount <= 0 || RowCount <= 0)
                {
                    if (clearSelection)
                    {
                        worksheet.View.ClearSelections(false);
                    }
                    activeRow = activeColumn = 0;
                }
                worksheet.View.SetActiveCell(activeRow, activeColumn, false, false);
            }

            // When the active row moves off its starting row and the bound data source has an
            // auto-added new row that is not bound, that row is removed from the model.
            if ((row != activeRow2) && (AutoAddNewRowIndex != -1) && (dataModel as IDataSourceSupport != null)
                && ((dataModel as IDataSourceSupport).DataSource != null))
            {
                if ((dataModel as IUnboundRowSupport) != null)
                {
                    if (!((dataModel as IUnboundRowSupport).IsRowBound(GetModelRowFromViewRow(AutoAddNewRowIndex))))
                    {
                        int model = GetModelRowFromViewRow(AutoAddNewRowIndex);
                        int save = AutoAddNewRowIndex;
                        try
                        {
                            // AutoAddNewRowIndex is set to -1 before the removal and restored if
                            // anything throws; the exception is then rethrown.
                            AutoAddNewRowIndex = -1;
                            if (dataModel as IRangeSupport != null)
                            {
                                IRangeSupport ir = (IRangeSupport)dataModel;
                                // A valid model index removes the row and records that index. On
                                // an empty sheet whose model supports IUnboundRowAddNewRowSupport,
                                // the model's index is set to 0. Otherwise the negative model
                                // index is recorded.
                                if (model >= 0)
                                {
                                    ir.RemoveRows(model, 1);
                                    this.UnBoundNewRowIndex = model;
                                }
                                else if (RowCount == 0 && dataModel as IUnboundRowAddNewRowSupport != null)
                                {
                                    ((IUnboundRowAddNewRowSupport)dataModel).UnBoundNewRowIndex = 0;
                                }
                                else
                                {
                                    this.UnBoundNewRowIndex = model;
                                }
                            }
                        }
                        catch { AutoAddNewRowIndex = save; throw; }

                    }
                }
            }


            if (fireEvent)
            {
                // The full cell update notification is sent only when the stored position actually
                // changed and the owner has a UI manager.
                if (((activeRow != activeRow2) ||
                (activeColumn != activeColumn2)))
                {
                    if (ralraNo != null && ralraNo.HasUIManager())
                    {
                        ralraNo.NotifyCellFullUpdate();
                    }
                }
            }
        }
		#endregion

        /// <summary>
        /// SheetView上での選択数を取得します。
        /// </summary>
        [Browsable(false)]
        public int SelectionCount
        {
            // The selection array is rebuilt on every read, so GetSelection builds it twice per
            // call.
            get { return GetSelections().Length; }
        }

        /// <summary>
        /// SheetViewの選択範囲に指定した範囲を追加します。
        /// </summary>
        /// <param name="row">追加する範囲の左上のセルの行インデックス</param>
        /// <param name="column">追加する範囲の左上のセルの列インデックス</param>
        /// <param name="rowCount">追加する範囲の行数</param>
        /// <param name="columnCount">追加する範囲の列数</param>
        public void AddSelection(int row, int column, int rowCount, int columnCount)
        {
            RalraNo ralraNo = GetFirstOwnerSpread();
            // Adding a selection is ignored while a modeless form is showing; RemoveSelection and
            // ClearSelection have no such check.
            if (ralraNo != null && ralraNo.ActiveView.IsModelessFormShowing)
                return;

            if (this.SelectionModel != null)
            {
                this.SelectionModel.AddSelection(row, column, rowCount, columnCount);
			}
		}

        /// <summary>
        /// SheetView上で、指定したインデックスの選択範囲を取得します。
        /// </summary>
        /// <param name="index">アクセスする選択範囲のインデックス</param>
        /// <returns>指定したインデックスの選択範囲</returns>
        ///<infotable>
        ///<h3>Tips</h3><br/>
        ///<div>
		/// 選択範囲がマルチ選択の場合など、SheetViewが保持する複数の選択範囲にアクセスしたい場合に利用します。
        ///</div>
        ///</infotable>
        public FarPoint.Win.Spread.Model.CellRange GetSelection(int index)
        {
            // An index outside 0 to SelectionCount-1 returns null instead of throwing.
            if (index >= 0 && index < SelectionCount)
            {
                return GetSelections()[index];
            }
            return null;
        }

        /// <summary>
        /// 選択範囲から指定した範囲の選択を解除します。
        /// </summary>
        /// <param name="row">選択を解除する範囲の左上のセルの行インデックス</param>
        /// <param name="column">選択を解除する範囲の左上のセルの列インデックス</param>
        /// <param name="rowCount">選択を解除する範囲の行数</param>
        /// <param name="columnCount">選択を解除する範囲の列数</param>
        public void RemoveSelection(int row, int column, int rowCount, int columnCount)
        {
            if (this.SelectionModel != null)
            {
                this.SelectionModel.RemoveSelection(row, column, rowCount, columnCount);
			}
		}

        /// <summary>
        /// SheetView上で選択されている領域の選択を解除します。
        /// </summary>
        public void ClearSelection()
        {
            if (this.selectionModel != null)
            {
                this.selectionModel.ClearSelection();
			}
		}

        internal void ReleaseSpanCaches()
        {
            // Span caches, function names and the name table are released together, but only when
            // cachedSpans exists; otherwise all four fields are left as they are.
            if (cachedSpans != null)
            {
                cachedSpans.Clear();
                cachedSpanOwners.Clear();
                cachedSpans = null;
                cachedSpanOwners = null;
                functionNames = null;
                nameTable = null;
            }
        }

        #region OpenSpreadFile

        /// <summary>
        /// SheetViewにファイルを読み込みます。
        /// </summary>
        /// <patterns>
        /// <pattern description="SheetViewにファイルを読み込む">
        /// SheetView.OpenSpreadFile("./test.txt");
        /// </pattern>
        /// <pattern isLanguageDependent="false" description="SheetViewにファイルを読み込む">
        /// SheetView.OpenSpreadFile("./test.txt")
        /// </pattern>
        /// </patterns>
        /// <param name="fileName">ファイル名</param>
        /// <returns>読み込み成功か</returns>
        public bool OpenSpreadFile(string fileName)
        {
            // Formula culture is set to invariant during the load and restored after it, even when
            // the read throws. AutoCalculation is off during the load, and the formula editor is
            // detached and then reattached on both success and failure.
            CloseModelessForms();
            // Modeless forms are closed before anything is read.
            System.IO.FileStream fileStream = null;
            bool result = false;
            bool autoCalculation = AutoCalculation;
            AutoCalculation = false;
            // The loaded header counts start at 1 for each load and can be changed by the records
            // that are read.
            LoadedColumnHeaderRowCount = 1;
            LoadedRowHeaderColumnCount = 1;
            RalraNo ralraNo = this.RalraNo;
            FormulaTextBox textBox = ralraNo == null ? null : ralraNo.FormulaEditor;
            try
            {
                if (textBox != null)
                {
                    textBox.Detach();
                }
                // The file is opened before Reset, so a missing or locked file throws before the
                // sheet is cleared.
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                Reset();
                GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                try
                {
                    result = LoadWorkbookStream(fileStream);
                }
                finally
                {
                    GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
                }
                fileStream.Close();
            }
            catch
            {
                if (textBox != null)
                {
                    textBox.Attach(ralraNo);
                }
                throw;
            }
            finally
            {
                if (null != fileStream)
                {
                    fileStream.Close();
                }
            }

            AutoCalculation = autoCalculation;
            // Span caches built before the load are discarded once the new content is in place.
            ReleaseSpanCaches();
            if (textBox != null)
            {
                textBox.Attach(ralraNo);
            }
            return result;
        }
        /// <summary>
        /// ファイルを読み込む
        /// </summary>
        /// <param name="fileStream"></param>
        private bool LoadWorkbookStream(System.IO.FileStream fileStream)
        {
            bool bSucess = false;
            // A stream that cannot be read makes the load return false without touching the sheet.
            if (fileStream.CanRead)
            {
                bSucess = true;
                int offset = 0;
                bool FileStyle = false;
                int blockLength;
                int blockLengthTmp = 0;
                // Blocks are read 4096 bytes at a time, unless ReadRecords reports a record longer
                // than the buffer, in which case the next buffer is sized to that record.
                const int maxBlockLength = 4096;
                int blockLengthMax = maxBlockLength;
                byte type = 0;
                while (fileStream.Position < fileStream.Length)
                {
                    byte[] buffer = new byte[blockLengthMax];
                    if (fileStream.Position == 0)
                    {
                        blockLength = fileStream.Read(buffer, offset, blockLengthMax);
                        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer);
                        System.IO.BinaryReader fileReader = new System.IO.BinaryReader(memoryStream);
                        // The first block begins with a type byte, a version byte and an Int32 row
                        // count. The type byte is passed on to every record read.
                        type = fileReader.ReadByte();
                        byte ver = fileReader.ReadByte();
                        int rowCount = fileReader.ReadInt32();
                        // Checks the second header byte, the one read into ver. Only the value 4
                        // selects the record format; any other value makes the whole file load as
                        // tab-delimited text.
                        if (4 == buffer[1])
                        {
                            blockLengthTmp = ReadRecords(fileReader, type);
                            // The stream is rewound to just past the bytes the reader used. For
                            // example, if 4096 bytes were read and the reader stopped at 1000, the
                            // position moves back 3096.
                            fileStream.Position -= blockLength - fileReader.BaseStream.Position;
                            // If the pending record needs more bytes than remain in the file, the
                            // load fails with false.
                            if (blockLengthTmp > fileStream.Length - fileStream.Position)
                            {
                                fileReader.Close();
                                return false;
                            }

                            // A non-zero result is the full length of a pending record, so the
                            // next buffer is made large enough to hold it; zero returns to the
                            // default size.
                            if (blockLengthTmp != 0)
                                blockLengthMax = blockLengthTmp;
                            else
                                blockLengthMax = maxBlockLength;
                            FileStyle = true;
                        }
                        else
                        {
                            // In text mode the whole file is copied into one buffer padded with
                            // blockLengthMax zero bytes and parsed at once. This leaves the stream
                            // at its end, so the loop stops.
                            byte[] allData = new byte[(int)fileStream.Length + blockLengthMax];
                            Array.Copy(buffer, allData, blockLength);
                            int total = blockLength;
                            int n;
                            while (total < fileStream.Length && (n = fileStream.Read(allData, total, (int)fileStream.Length - total)) > 0)
                            {
                                total += n;
                            }
                            bSucess = LoadTextData(allData);
                        }
                        fileReader.Close();
                    }
                    else
                    {
                        blockLength = fileStream.Read(buffer, offset, blockLengthMax);
                        // Later blocks are parsed as records only when they hold more than 6
                        // bytes, the size of one Int16 name length plus one Int32 record length.
                        if ((blockLength > 6) & FileStyle)
                        {
                            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer);
                            System.IO.BinaryReader fileReader = new System.IO.BinaryReader(memoryStream);
                            blockLengthTmp = ReadRecords(fileReader, type);
                            fileStream.Position -= blockLength - fileReader.BaseStream.Position;
                            if (blockLengthTmp > fileStream.Length - fileStream.Position)
                            {
                                fileReader.Close();
                                return false;
                            }
                            if (blockLengthTmp != 0)
                                blockLengthMax = blockLengthTmp;
                            else
                                blockLengthMax = maxBlockLength;
                            fileReader.Close();
                        }
                        else if (!FileStyle)
                        {
                            // When the record layout was not detected, any later block is handed
                            // to the text parser on its own.
                            bSucess = LoadTextData(buffer);
                        }
                    }                
                }

            }
            return bSucess;

        }
        private int ReadRecords(System.IO.BinaryReader reader, byte type)
        {
            bool isEnd = false;
            while (reader.BaseStream.Position < reader.BaseStream.Length && !isEnd)
            {
                // With fewer than 6 bytes left, nothing is consumed, so the caller's rewind makes
                // the next block start at these bytes.
                if (reader.BaseStream.Length - reader.BaseStream.Position < 6)
                    return 0;
                short nameLength = reader.ReadInt16();
                // A name length of zero or less ends parsing of this buffer with 0.
                if (nameLength <= 0)
                    return 0;
                // The Int32 is the record's total length counted from the start of its 6-byte
                // header.
                int result = reader.ReadInt32();
                // A record longer than the whole buffer rewinds to its header and returns its
                // length, so the caller rereads it with a buffer that large.
                if (result > reader.BaseStream.Length)
                {
                    reader.BaseStream.Position -= 6;
                    return result;
                }
                // A record that fits a normal buffer but runs past this one's end rewinds to its
                // header and returns 0, so it is reread at the start of the next default-size
                // block.
                if (reader.BaseStream.Position - 6 + result > reader.BaseStream.Length)
                {
                    reader.BaseStream.Position -= 6;
                    return 0;
                }
                // ReadRecord returning false ends the loop, and the remaining bytes in the buffer
                // are left unread.
                bool bChildEnd = ReadRecord(reader, nameLength, result, type, null);
                if (!bChildEnd)
                    isEnd = true;        
            }
            return 0;
        }

        internal bool LoadTextData(byte[] buffer)
        {
            int rowCout = 0;
            int columnCout = 0;
            // The sheet starts at 1 by 1 and grows as tabs and line breaks are met. For example,
            // "a\tb\r\nc" ends with 2 columns and 2 rows.
            ColumnCount = 1;
            RowCount = 1;
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buffer);
            System.IO.BinaryReader fileReader = new System.IO.BinaryReader(memoryStream);
            // ReadChar decodes with the BinaryReader's default UTF-8 encoding.
            char ch = fileReader.ReadChar();
            while (fileReader.BaseStream.Position < buffer.Length)
            {
                switch (ch)
                {
                    // A tab moves to the next column, and ColumnCount grows once the column index
                    // passes the last existing column.
                    case '\t':
                        columnCout++;
                        if (columnCout > ColumnCount - 1)
                        {
                            ColumnCount++;
                        }
                        ch = fileReader.ReadChar();
                        break;
                    // The row advances only on a "\r\n" pair, and ColumnCount resets to the first
                    // column after the carriage return.
                    case '\r':
                        ch = fileReader.ReadChar();
                        if (ch == '\n')
                            rowCout++;
                        if (rowCout > RowCount - 1)
                        {
                            RowCount++;
                        }
                        columnCout = 0;
                        ch = fileReader.ReadChar();
                        break;
                    // NUL characters, such as the zero padding added by the text branch of
                    // LoadWorkbookStream, are skipped.
                    case '\x00':
                        ch = fileReader.ReadChar();
                        break;
                    default:
                        System.Text.StringBuilder cValue = new System.Text.StringBuilder();
                        // A field runs until a tab, a carriage return, a NUL or the end of the
                        // buffer, and is stored at the current row and column.
                        while (ch != '\t' && ch != '\r' && ch != '\x00' && fileReader.BaseStream.Position < buffer.Length)
                        {
                            cValue.Append(ch);
                            ch = fileReader.ReadChar();
                        }
                        if (cValue.Length != 0)
                        {
                            // A value rejected with an ArgumentException is skipped and the cell
                            // is left empty, so parsing goes on.
                            try
                            {
                                SetValue(rowCout, columnCout, cValue.ToString());
                            }
                            catch (ArgumentException)
                            {

                            }
                        }
                        break;
                }
            }
            fileReader.Close();
            // The text parse always reports success once the buffer has been walked.
            return true;
        }

        #endregion

        }
}
