/*
 * Keeps the sheet's data model and its unbound "new row" in step with each other. One path commits
 * a typed-in unbound row to a bound data source: CommitNewRow asks TryFindUsableNewRow which row
 * qualifies, adds it through IUnboundRowSupport, then moves or recreates the pending new row. The
 * other path is the DataModel setter, which swaps the model. It unhooks the old model's events and
 * unshares formula calculations, then either folds the new model into the existing worksheet model
 * or installs it, unwrapping group models to their target. It then rebuilds or resizes the style
 * model and notes, replays row and column count changes, and raises change notifications. The
 * three event handlers at the end are subscribed by that setter and keep notes, anchors and column
 * maps in step while the model runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.Serialization;
using System.Collections.Generic;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using SystemMath = System.Math;
using SystemDoubleComparer = System.Collections.Generic.Comparer<double>;
using PropertyChangingEventArgs = FarPoint.Win.Spread.Model.PropertyChangingEventArgs;
namespace FarPoint.Win.Spread;
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// View-row index of the pending unbound new row, or -1 when the model lacks
        /// IUnboundRowAddNewRowSupport or has no such row. The model stores a model-row index, so
        /// the getter maps it to a view row and the setter maps back. For example, a stored model
        /// row 10 that shows as view row 7 reads as 7.
        /// </summary>
        internal int UnBoundNewRowIndex
        {
            get
            {
                if (DataModel is IUnboundRowAddNewRowSupport)
                {
                    int num = ((IUnboundRowAddNewRowSupport)DataModel).UnBoundNewRowIndex;
                    if ((num != -1) && (GetViewRowFromModelRow(num) != -1))
                    {
                        return GetViewRowFromModelRow(num);
                    }
                    else if ((num != -1) && (GetViewRowFromModelRow(num) == -1))
                    {
                        // When the model row has no view row, the raw model index is returned
                        // unchanged, so the result is then a model index rather than a view index.
                        return num;
                    }
                    return -1;
                }
                return  -1;
            }
            set
            {
                // Models without IUnboundRowAddNewRowSupport ignore the assignment silently.
                if (DataModel is IUnboundRowAddNewRowSupport)
                {
                    ((IUnboundRowAddNewRowSupport)DataModel).UnBoundNewRowIndex = GetModelRowFromViewRow(value);
                }
            }
        }
        /// <summary>
        /// Scans view rows row to row+rowCount-1 for the first unbound row that is either the
        /// auto-add row or the unbound new row, then decides whether that row counts as entered.
        /// Only that first candidate decides the result: if it holds no input the method returns
        /// false without looking at later rows. With checkValue false, the candidate is accepted as
        /// is. Example: row=5, rowCount=3, UnBoundNewRowIndex=6, and row 5 bound; row 5 is skipped
        /// and row 6 is tested.
        /// </summary>
        bool TryFindUsableNewRow(int row, int rowCount, bool checkValue, out int bindRow)
        {
            bindRow = -1;
            for (int i = row; i < row + rowCount; i++)
            {
                // isAddingUnboundRow is true while CommitNewRow is inside AddRowToDataSource, so
                // no row is offered again during that call.
                if (!((IUnboundRowSupport)DataModel).IsRowBound(GetModelRowFromViewRow(i)) && !isAddingUnboundRow)
                {
                    if (AutoAddNewRowIndex == i || UnBoundNewRowIndex == i)
                    {
                        bool inputored = true;
                        if (checkValue)
                        {
                            inputored = false;
                            // For worksheet models, a column that has a column-level expression
                            // (row -1) needs a closer look. If the cell's own expression is a
                            // wrapped formula that is not a row formula, the column is skipped.
                            // Otherwise any expression there counts as input. Columns without a
                            // column-level expression count only if the cell has a value.
                            var worksheetDataModel = DataModel as WorksheetDataModel;
                            if (worksheetDataModel != null)
                            {
                                if (i != -1)
                                {
                                    for (int j = 0; j < DataModel.ColumnCount; j++)
                                    {
                                        if (worksheetDataModel.GetGcExpression(-1, j) != null)
                                        {
                                            var gcExpression =
                                                worksheetDataModel.GetGcExpression(i, j) as
                                                    GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression;
                                            if (gcExpression != null && !gcExpression.IsRowFormula)
                                                continue;
                                            inputored = true;
                                            break;
                                        }
                                        if (DataModel.GetValue(i, j) != null)
                                        {
                                            inputored = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (DataModel is IOptimizedEnumerationSupport)
                            {
                                // Models with optimized enumeration report use per row, which
                                // saves scanning every column.
                                var rowused =((IOptimizedEnumerationSupport) DataModel).IsRowUsed(i);
                                if (rowused)
                                {
                                    inputored = true;
                                }
                            }
                            else
                            {
                                // Fallback for other models: any non-null cell value in the row
                                // counts as input.
                                for (int j = 0; j < DataModel.ColumnCount; j++)
                                {
                                    if (DataModel.GetValue(i, j) != null)
                                    {
                                        inputored = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (inputored)
                        {
                            bindRow = i;
                            return true;
                        }
                        else
                        {
                            // The first candidate had nothing entered, so the search ends here.
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pushes the pending unbound row into the bound data source and then re-establishes a
        /// pending row. Nothing happens during a row move, when row is -1, when CanAddNew is false,
        /// or when no usable row is found. If the add throws, the row is cleared, the pending index
        /// moves to the last row and the error is reported to every view of the root sheet. The
        /// method never rethrows.
        /// </summary>
        internal void CommitNewRow(int row, int rowCount)
        {
            if (isMoveInProgress == true)
            {
                return;
            }
            // value is passed as checkValue. It stays true for a normal commit and is cleared only
            // for the auto-add case below, where the row is committed without checking its
            // contents.
            bool value = true;
            // With no current page and an auto-add row pending, the requested range is replaced by
            // that single row.
            if (CurrentPageIndex == -1 && AutoAddNewRowIndex != -1)
            {
                row = AutoAddNewRowIndex;
                rowCount = 1;
                value = false;
            }
            // The previous flag is saved so the finally block restores it, which keeps a nested
            // call from clearing an outer call's guard.
            bool prevrowadding = isAddingUnboundRow;
            int newRow;
            if (row != -1 && CanAddNew && TryFindUsableNewRow(row, rowCount, value,  out newRow))
            {
                row = newRow;
                int modelRow = GetModelRowFromViewRow(row);
                if (modelRow != -1)
                {
                    try
                    {
                        isAddingUnboundRow = true;
                        // CurrentPageIndex is reset before the add, so a re-entrant call does not
                        // pick the auto-add branch again.
                        CurrentPageIndex = -1;

                        ((IUnboundRowSupport)DataModel).AddRowToDataSource(GetModelRowFromViewRow(row), true);

                        if (AutoAddNewRowIndex == row || row == UnBoundNewRowIndex)
                        {
                            // If only the unbound new row was set, it is copied into
                            // AutoAddNewRowIndex. That way each view's binding position is moved
                            // to the model row just committed.
                            if (AutoAddNewRowIndex == -1)
                                AutoAddNewRowIndex = UnBoundNewRowIndex;

                            foreach (SpreadView view in spreadViews)
                            {
                                view.SetBindingPosition(GetModelRowFromViewRow(AutoAddNewRowIndex));
                            }
                            AutoAddNewRowIndex = -1;
                        }
                        rowAddedToDataSource = true;
                        // A new unbound row is appended only when the committed row was the
                        // pending new row and is the last row or is followed by a bound row.
                        // Example: RowCount 10, row 9 equals UnBoundNewRowIndex, and row+1 <
                        // RowCount is false, so AddUnboundRow(10) runs.
                        bool addlastrow = ((IUnboundRowSupport)DataModel).IsRowBound(GetModelRowFromViewRow(row + 1)) || !(row + 1 < RowCount);
                        addlastrow = addlastrow && (row == UnBoundNewRowIndex);
                        if (addlastrow)
                        {
                            AddUnboundRow(RowCount);
                        }
                        // If the data source did not turn the row into a bound row, a sheet with a
                        // parent drops that row and keeps it as the pending new row.
                        bool removenewrow = !((IUnboundRowSupport)DataModel).IsRowBound(GetModelRowFromViewRow(row));
                        if (Parent != null && removenewrow)
                        {
                            IRangeSupport rangeSupport = (IRangeSupport)DataModel;
                            rangeSupport.RemoveRows(row, 1);
                            UnBoundNewRowIndex = row;
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        //restore to normal state
                        if (AutoAddNewRowIndex != row && DataModel is IRangeSupport && DataModel is IUnboundRowSupport && !((IUnboundRowSupport)DataModel).IsRowBound(GetModelRowFromViewRow(row)))
                        {
                            ((IRangeSupport)DataModel).Clear(GetModelRowFromViewRow(row), -1, 1, -1);
                            // The pending new row is moved to the last view row after its contents
                            // are cleared.
                            UnBoundNewRowIndex = RowCount - 1;
                        }
                        // Errors are raised through the root sheet's views, passing the failed row
                        // and the add-new error message.
                        ArrayList sheetViews = GetRootSheet().SpreadViews;
                        if (sheetViews != null)
                        {
                            foreach (SpreadView viewport in sheetViews)
                            {
                                viewport.Owner.RaiseErrorWithDefaults(viewport, false, default(EditError), row, -1, addNewItemErrorMessage, ex, false);
                            }
                        }
                        return;
                    }
                    finally
                    {
                        // Runs on success, on error and on the early returns inside try.
                        isAddingUnboundRow = prevrowadding;
                    }
                }
                // Reached only when the chosen view row has no model row; the add is abandoned and
                // rowAddedToDataSource is cleared.
                CurrentPageIndex = -1;
                rowAddedToDataSource = false;
                return;
            }
        }
        /// <summary>
        /// Backing model for cell data. Reading returns the field directly; writing runs the full
        /// model swap described below.
        /// </summary>
        internal ISheetDataModel DataModel
        {
            get
            {
                return dataModel;
            }
            // The order of steps matters. Validation and old-handler removal happen before the
            // dataModel field changes, and new handlers are attached only after it is set. Style
            // and notes are resized before the row and column change notifications are raised, so
            // handlers see consistent sizes.
            set
            {
                // Null is rejected; assigning the current instance is a no-op, so styles held by
                // the current model stay intact.
                if (value == null)
                {
                    throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullDataModel"));
                }
                if (value == dataModel)
                {
                    //should not do anything when set the same datamodel because need the style of current datamodel cannot lost.
                    return;
                }
                // While loading, formula parsing on the incoming model is suspended before any of
                // its data is touched.
                if (isLoading == true && value is ISuspendFormulaParsing)
                    ((value as ISuspendFormulaParsing)).SuspendFormulaParsing();
                bool attached = false;

                // Grouping is refused when the sheet has tables or multi-cell array formulas. If
                // the worksheet range-group model already has an outline, the assignment is
                // silently ignored.
                if (value is IGroupSupport)
                {
                    if (TableModel.Count > 0)
                    {
                        throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.DataModel.HaveTableNotSupportGroup"));
                    }
                    if (rangeGroupModel is WorkSheetRangeGroupModel && ((WorkSheetRangeGroupModel) rangeGroupModel).HasOutline())
                        return;
                    if (worksheet.ContainMultiCellsArrayFormula(0, 0, RowCount, ColumnCount))
                    {
                        throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.DataModel.HaveMultiCellsArrayFormulaNotSupportGroup"));
                    }
                }
                // The name comes from the model itself or, for a group model, from its target.
                INameSupport vn = value as INameSupport;
                if (vn == null && value is IGroupSupport && ((IGroupSupport)value).TargetModel is INameSupport)
                    vn = (INameSupport)((IGroupSupport)value).TargetModel;

                if(vn != null)
                {
                    // An unnamed model takes the sheet's name. A name that differs from the sheet
                    // name, ignoring case, goes through HandleNameChanging as if the sheet were
                    // being renamed.
                    if (vn.Name == null || vn.Name == string.Empty)
                    {
                        vn.Name = this.SheetName;
                    }
                    else if (this.SheetName.ToLower() != vn.Name.ToLower())
                    {
                        PropertyChangingEventArgs eventArgs = new PropertyChangingEventArgs("Name", vn.Name);
                        HandleNameChanging(this, eventArgs);
                    }
                }
                WorksheetDataModel oldDataModel = dataModel as WorksheetDataModel;
                WorksheetDataModel newDataModel = value as WorksheetDataModel;
                // oldDataModel2 and newDataModel4 are later replaced by the group targets when
                // grouping is involved. oldDataModel3 keeps the original old model for the IMapper
                // check near the end.
                ISheetDataModel oldDataModel2 = dataModel;
                ISheetDataModel oldDataModel3 = dataModel;
                ISheetDataModel newDataModel4 = value;
                // notesSuspended is true only when switching between a group model and its own
                // target, in either direction. The style-model logic below uses it to wrap or
                // unwrap the existing styles instead of rebuilding them.
                notesSuspended = (oldDataModel2 is IGroupSupport && newDataModel4 == ((IGroupSupport)oldDataModel2).TargetModel) || (newDataModel4 is IGroupSupport && oldDataModel2 == ((IGroupSupport)newDataModel4).TargetModel);

                if (!deserializing)
                {
                    // Child models are validated against the models as passed, before the group
                    // targets are unwrapped.
                    ValidateChildModels(oldDataModel2, newDataModel4);
                }
                if (dataModel is IGroupSupport)
                {
                    oldDataModel2 = ((IGroupSupport)dataModel).TargetModel;
                }
                if (value is IGroupSupport)
                {
                    // Any group model assignment clears sparklines. A target that is itself a
                    // group model is refused.
                    if (sparklineContainer != null)
                        ((ICollection<ISparklineGroup>)sparklineContainer).Clear();

                    if (((IGroupSupport)value).TargetModel is IGroupSupport)
                    {
                        throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.NotSupportedTargetAsIGroupSupport"));
                    }
                    newDataModel4 = ((IGroupSupport)value).TargetModel;
                }
                if (!deserializing && value is IMapper)
                {
                    // Cell anchors of drawings are rebuilt before the swap whenever the incoming
                    // model maps rows.
                    DrawingContainer.RebuildCellAnchors();
                }
                RaisePropertyChanging("DataModel", value);
                var oldGroupDataModel = dataModel as GroupDataModel;
                if (oldGroupDataModel != null)
                {
                    // The grouping policy is carried from an outgoing group model to an incoming
                    // one through the grouping policy field.
                    groupingPolicy = oldGroupDataModel.GroupingPolicy;
                }

                var newGroupDataModel = value as GroupDataModel;
                if (newGroupDataModel != null)
                {
                    newGroupDataModel.GroupingPolicy = groupingPolicy;
                }

                int newRowCount = value.RowCount;
                int newColumnCount = value.ColumnCount;
                // Old counts are captured before the swap. The outer counts drive the row and
                // column notifications; the target counts drive the style and notes resize.
                int oldRowCount = dataModel.RowCount;
                int oldColumnCount = dataModel.ColumnCount;
                int oldTargetModelRowCount = oldRowCount;
                int oldTargetModelColumnCount = oldColumnCount;
                if (dataModel is IGroupSupport)
                {
                    var old = dataModel as IGroupSupport;
                    oldTargetModelRowCount = old.TargetModel.RowCount;
                    oldTargetModelColumnCount = old.TargetModel.ColumnCount;
                }
                // Every handler attached to the old model is detached here so the old model no
                // longer calls into this sheet after the swap.
                dataModel.Changed -= OnDataModelChanged;
                var eh = dataModel as IErrorTextSupport;
                if (eh != null)
                {
                    eh.CellErrorTextChanged -= OnCellErrorTextChanged;
                    eh.RowErrorTextChanged -= OnRowErrorTextChanged;
                }
                var newGroup = value as GroupDataModel;
                if (dataModel is INameSupport)
                {
                    ((INameSupport)dataModel).NameChanged -= HandleSheetNameChanged;
                }
                if (dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)dataModel).CustomNameChanged -= HandleCustomNameChanged;
                }
                if (dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)dataModel).ReferenceStyleChanged -= HandleReferenceStyleChanged;
                }

                // The old model's link to the table range manager is cut so it no longer tracks
                // this sheet's tables.
                if (dataModel is ITableModelSupport)
                {
                    ((ITableModelSupport)dataModel).TableRangeManager = null;
                }
                if (dataModel is INameSupport2)
                {
                    ((INameSupport2) dataModel).NameChanging -= HandleNameChanging;
                }
                if (dataModel is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)dataModel).ModelPropertyChanging -= OnDataModelPropertyChanging;
                }
                if (dataModel is GroupDataModel)
                {
                    ((GroupDataModel)dataModel).GroupingStarting -= OnGroupDataModelEvent;
                }
                if (dataModel is IMapper)
                {
                    ((IMapper)dataModel).MapperUpdating -= OnMapperUpdating;
                }

                // The new sheet name comes from the new target model, falling back to the current
                // sheet name when empty.
                string newSheetName = null;
                if (newDataModel4 is INameSupport)
                {
                    newSheetName = ((INameSupport)newDataModel4).Name;
                }
                if (newSheetName == null || newSheetName == string.Empty)
                {
                    newSheetName = this.SheetName;
                }

                // setAllSheetRef is true when the name is unchanged and the sheet is shown in at
                // least one view. It is passed to the unsharing step below.
                bool setAllSheetRef = (newSheetName == this.SheetName && spreadViews.Count > 0);
                bool hasFound = false;
                // Applies only when the old target is exactly DefaultSheetDataModel (not a
                // subclass) and is being replaced. Its calculations are unshared with
                // dependent-formula recalculation controlled by setAllSheetRef, and the flag is
                // reset afterwards. hasFound later triggers a reset of the footer aggregation
                // source.
                if (oldDataModel2 != null && newDataModel4 != null && oldDataModel2 != newDataModel4 && oldDataModel2.GetType() == typeof(DefaultSheetDataModel))
                {
                    DefaultSheetDataModel defaultDataModel = (DefaultSheetDataModel)oldDataModel2;
                    defaultDataModel.NotRecalculateDependentFormulas = setAllSheetRef;
                    defaultDataModel.UnshareCalculations();
                    hasFound = true;
                    defaultDataModel.NotRecalculateDependentFormulas = false;
                }
                bool reattached = false;
                // The old worksheet model is kept and the new model's content is attached into it
                // in two cases. The first is a plain DefaultSheetDataModel that is not a group
                // model. The second is a worksheet model belonging to a different sheet. In both
                // cases the dataModel field ends up holding the old target rather than value.
                if (oldDataModel != null)
                {
                    if ((newDataModel == null && !(value is IGroupSupport) && value.GetType() == typeof(DefaultSheetDataModel))
                        || (newDataModel != null && !WorksheetFactory.AreSameSheet(newDataModel._worksheet, oldDataModel._worksheet)))
                    {
                        if (!assigningDataModel)
                        {
                            documentModels.DataModel2 = dataModel = oldDataModel2;
                            ((WorksheetDataModel)oldDataModel2).AttachModel(value, null, true);
                            attached = true;
                            reattached = true;
                        }
                    }
                }
                // Otherwise value itself becomes the sheet's model. The current row and column
                // counts are saved first for the axis and style resize.
                if (!reattached)
                {
                    int oldTopRow = this.RowCount;
                    int oldTopColumn = ColumnCount;
                    documentModels.DataModel2 = dataModel = value;
                    if (value is IGroupSupport)
                    {
                        var group = value as IGroupSupport;
                        // A group model needs a new worksheet target when its target is a
                        // worksheet model of another worksheet, or a non-worksheet model other
                        // than the old target.
                        bool create = false;
                        if (group.TargetModel is WorksheetDataModel)
                        {
                            var targetWorkSheetDataModel = group.TargetModel as WorksheetDataModel;
                            if (targetWorkSheetDataModel._worksheet != worksheet)
                            {
                                create = true;
                            }
                        }
                        else if (group.TargetModel != oldDataModel2 && !(group.TargetModel is IGroupSupport))
                        {
                            create = true;
                        }
                        if (create)
                        {
                            // The group model's target is moved to a worksheet model over this
                            // sheet's worksheet, and the old target's content is attached into it.
                            // Grouping is suspended during the move, then regrouped using the
                            // group's own sort info and comparer.
                            WorksheetDataModel newModel = new WorksheetDataModel(worksheet);
                            ISheetDataModel targetModel = group.TargetModel;
                            if (group is IGroupSupport2)
                                ((IGroupSupport2)group).SuspendGrouping = true;
                            if (group is GroupDataModel)
                                ((GroupDataModel)group).ChangeTargetModel(newModel, true);
                            newModel.AttachModel(targetModel, null, false);
                            if (group is IGroupSupport2)
                                ((IGroupSupport2)group).SuspendGrouping = false;
                            group.Group(group.SortInfo, group.GroupComparer);
                            attached = true;
                        }
                    }
                    ISheetDataModel actualSheetDataModel;
                    if (value is IGroupSupport)
                        actualSheetDataModel = ((IGroupSupport)value).TargetModel;
                    else
                        actualSheetDataModel = value;
                    // For non-worksheet models that were not attached, the axis and style models
                    // are resized from the saved counts and all stored worksheet formulas are
                    // dropped.
                    if (!attached && !(actualSheetDataModel is WorksheetDataModel))
                    {
                        ResizeAxisAndStyleModels(oldTopRow, oldTopColumn);
                        worksheet.columnFormulas = null;
                        worksheet.rowFormulas = null;
                        worksheet.CellFormulas = null;
                    }
                }
                if (newDataModel4 is INameSupport)
                {
                    ((INameSupport)newDataModel4).Name = newSheetName;
                }
                // A group model takes its footer visibility from the sheet and uses the sheet's
                // group footers as its default.
                if (newGroup != null)
                {
                    this.GroupFooterVisible2 = newGroup.GroupFooterVisible;
                    newGroup.DefaultGroupFooter = this.groupFooters;
                }
                // After calculations were unshared, the column footer aggregation is pointed at
                // the new data (the group target when grouped) and reattached to this worksheet.
                if (hasFound && ColumnFooterDataModel is AggregationDataModel)
                {
                    GroupDataModel group = dataModel as GroupDataModel;
                    if (group != null)
                    {
                        (ColumnFooterDataModel as AggregationDataModel).SetSourceModel(group.TargetModel);
                    }
                    else
                    {
                        (ColumnFooterDataModel as AggregationDataModel).SetSourceModel(dataModel);
                    }
                    (ColumnFooterDataModel as AggregationDataModel).AttachFooterSheet(worksheet, Enablement.Enabled, true);
                }

                // Handlers are attached to the installed model, which after reattachment is the
                // old worksheet model rather than value.
                this.dataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
                eh = dataModel as IErrorTextSupport;
                if (eh != null)
                {
                    eh.CellErrorTextChanged += OnCellErrorTextChanged;
                    eh.RowErrorTextChanged += OnRowErrorTextChanged;
                }
                if (dataModel is ITableModelSupport)
                {
                    ((ITableModelSupport)dataModel).TableRangeManager = TableViewManager;
                }
                if (dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)dataModel).CustomNameChanged += HandleCustomNameChanged;
                }

                if (dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)dataModel).ReferenceStyleChanged += HandleReferenceStyleChanged;
                }
                // The active cell is re-validated against the new model's size.
                EnsureActiveCell();
                if (dataModel is INameSupport)
                {
                    ((INameSupport)dataModel).NameChanged += HandleSheetNameChanged;
                }
                if (dataModel is INameSupport2)
                {
                    ((INameSupport2) dataModel).NameChanging += HandleNameChanging;
                }
                if (dataModel is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)dataModel).ModelPropertyChanging += OnDataModelPropertyChanging;
                }
                if (dataModel is GroupDataModel)
                {
                    ((GroupDataModel)dataModel).GroupingStarting += OnGroupDataModelEvent;
                }
                if (dataModel is IMapper)
                {
                    ((IMapper)dataModel).MapperUpdating += OnMapperUpdating;
                }

                // Non-worksheet models re-share calculations in each view. For each view, the
                // index passed is its sheet count minus one.
                if (!IsWorksheetDataModel && spreadViews.Count > 0)
                {
                    foreach (SpreadView viewport in SpreadViews)
                    {
                        SheetViewCollection col = viewport.Sheets;
                        int n = col.Count - 1;
                        col.ShareSheetCalculations(n, this, true);
                    }
                }
                var mapper = dataModel as IMapper;
                var mapperSupport = this.styleModel as IMapperSupport;
                var dm = dataModel as IGroupSupport;

                // When toggling between a group model and its target, the current styles are kept.
                // With a mapper they are wrapped in a GroupStyleModel; otherwise the mapper
                // wrapper is removed and its target becomes the style model.
                if (notesSuspended == true)
                {
                    if (mapper != null)
                    {
                        ISheetStyleModel ssm = new GroupStyleModel(mapper, StyleModel);
                        StyleModel = ssm;
                    }
                    else if (mapperSupport != null)
                    {
                        StyleModel = (mapperSupport.Target as ISheetStyleModel);
                    }
                }
                else if (reapplyGroupStyle && mapper != null && mapperSupport != null)
                {
                    // A pending reapplyGroupStyle wraps the unwrapped style target again and
                    // consumes the flag.
                    ISheetStyleModel ssm = new GroupStyleModel(mapper, mapperSupport.Target as ISheetStyleModel);
                    StyleModel = ssm;
                    notesSuspended = true;
                    reapplyGroupStyle = false;
                }
                else if (mapper != null || mapperSupport != null)
                {
                    // Any other change involving a mapper sizes the style model to the target
                    // model's dimensions, not to the grouped view's dimensions.
                    int nrows = newRowCount;
                    int ncolumns = newColumnCount;
                    if (dm != null)
                    {
                        nrows = dm.TargetModel.RowCount;
                        ncolumns = dm.TargetModel.ColumnCount;
                    }
                    ISheetStyleModel model = null;
                    bool rangeSupported = styleModel is IRangeSupport || (mapperSupport != null && mapperSupport.Target is IRangeSupport);
                    bool needCreateNew = true;
                    if (rangeSupported)
                    {
                        if (mapperSupport != null)
                            model = mapperSupport.Target as ISheetStyleModel;
                        else
                            model = styleModel;

                        if (model != null)
                        {
                            // While style rows and columns are added or removed, shape refresh is
                            // deferred and isFillInProgress is set. Notes are shifted in step so
                            // they stay on their cells.
                            bool tmpLock = deferShapeRefresh;
                            deferShapeRefresh = true;
                            bool tmpflag = isFillInProgress;
                            isFillInProgress = true;
                            try
                            {
                                // Example: old target 100 rows, new target 120 rows. Rows 100-119
                                // are added to the style model and 20 note rows are inserted at
                                // row 100.
                                if (nrows > oldTargetModelRowCount)
                                {
                                    ((IRangeSupport)model).AddRows(oldTargetModelRowCount, (nrows - oldTargetModelRowCount));

                                    NotesContainer.InsertRows(oldTargetModelRowCount, nrows - oldTargetModelRowCount);
                                }
                                else if (nrows < oldTargetModelRowCount)
                                {
                                    ((IRangeSupport)model).RemoveRows(nrows, oldTargetModelRowCount - nrows);
                                    NotesContainer.RemoveRows(nrows, oldTargetModelRowCount - nrows, -1);
                                }
                                if (ncolumns > oldTargetModelColumnCount)
                                {
                                    ((IRangeSupport)model).AddColumns(oldTargetModelColumnCount, (ncolumns - oldTargetModelColumnCount));
                                    NotesContainer.InsertColumns(oldTargetModelColumnCount, ncolumns - oldTargetModelColumnCount);
                                }
                                else if (ncolumns < oldTargetModelColumnCount)
                                {
                                    ((IRangeSupport)model).RemoveColumns(ncolumns, oldTargetModelColumnCount - ncolumns);
                                    NotesContainer.RemoveColumns(ncolumns, oldTargetModelColumnCount - ncolumns, -1);
                                }
                            }
                            finally
                            {
                                isFillInProgress = tmpflag;
                            }
                            deferShapeRefresh = tmpLock;
                            needCreateNew = false;
                        }
                    }
                    // Without a range-capable style model, a fresh default style model of the
                    // target size replaces it and all notes are dropped.
                    if (needCreateNew)
                    {
                        model = new DefaultSheetStyleModel(nrows, ncolumns, new BuiltInStyleModel(), null);
                        notesContainer.ContainedObjects.Clear();
                    }
                    if (mapper != null)
                    {
                        model = new GroupStyleModel(mapper, model);
                        notesSuspended = true;
                    }
                    StyleModel = model;
                    if (rangeSupported)
                    {
                        // Notes are refreshed after a resize, except while a range move is in
                        // progress.
                        if (!isMovingRange)
                            UpdateNotes(-1, -1);
                    }
                }
                // For a mapping model, spans are cleared and row axis settings for the old row
                // count are reset, followed by cache invalidation and a full shape refresh.
                if (!deserializing)
                {
                    if (dataModel is IMapper)
                    {
                        spanModel.Clear();

                        var Movable = rowAxisModel as IMovable;
                        if (Movable != null)
                        {
                            Movable.Clear(0, oldRowCount);
                            CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
                            DrawingContainer.RefreshAllShapes(true);
                        }
                    }
                }
                bool refreshRowFilter = false;
                // Row and column change handlers are replayed from the outer counts. Example: old
                // 50 rows, new 30 rows gives OnRemoveRows(30, 20), and, when nothing was attached,
                // OnRowsInserted(30, 20).
                if (!deserializing || isDeserializingSection)
                {
                    deferShapeRefresh = true;
                    if (newRowCount > oldRowCount)
                    {
                        OnAddRows(oldRowCount, newRowCount - oldRowCount);
                    }
                    else if (newRowCount < oldRowCount)
                    {
                        OnRemoveRows(newRowCount, oldRowCount - newRowCount);
                        if (!attached)
                            OnRowsInserted(newRowCount, oldRowCount - newRowCount);
                    }
                    if (newColumnCount > oldColumnCount)
                    {
                        OnAddColumns(oldColumnCount, newColumnCount - oldColumnCount);
                        // A DefaultRowFilter is adjusted for the added or removed columns. This
                        // marks the filter as already refreshed, so the full invalidation below is
                        // skipped.
                        if (rowFilter is DefaultRowFilter)
                        {
                            ((DefaultRowFilter)rowFilter).HandleColumnRangeChanged(oldColumnCount, newColumnCount - oldColumnCount, true);
                            refreshRowFilter = true;
                        }
                    }
                    else if (newColumnCount < oldColumnCount)
                    {
                        OnRemoveColumns(newColumnCount, oldColumnCount - newColumnCount);
                        if (rowFilter is DefaultRowFilter)
                        {
                            ((DefaultRowFilter)rowFilter).RefreshColumnFilters(newColumnCount, oldColumnCount - newColumnCount, true);
                            refreshRowFilter = true;
                        }
                    }
                    deferShapeRefresh = false;
                    if (!attached)
                        OnColumnsDeleted(newColumnCount, oldColumnCount - newColumnCount);
                }

                // Leaving a mapping model also invalidates the cached axis ranges and refreshes
                // shapes.
                if (!deserializing && oldDataModel3 is IMapper)
                {
                    CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
                    DrawingContainer.RefreshAllShapes(true);
                }
                // Columns are marked not ready so LayoutAllColumns rebuilds them for the new
                // model.
                this.columnsReady = false;

                LayoutAllColumns();

                if (!refreshRowFilter)
                {
                    if (!deserializing || isDeserializingSection)
                    {
                        if (rowFilter != null)
                        {
                            this.InvalidateRowFilter(false, true);
                        }
                    }
                }
                // Change notifications go out only after the model, styles and layout are
                // consistent.
                RaiseChanged();

                FirePropertyChanged("DataModel");
                if (!deserializing && AutoUpdateNotes)
                {
                    UpdateNotes(-1, -1);
                }
                // notesSuspended only has meaning during this setter and is cleared at the end.
                notesSuspended = false;
            }
        }

        /// <summary>
        /// Mirrors row and column inserts and removals in a mapper's target model into the notes
        /// container, so notes keep to their cells. isFillInProgress is set for the duration and
        /// restored in finally. Event types other than the four listed are ignored.
        /// </summary>
        private void OnMapperUpdating(object sender, MapperUpdatingEventArgs e)
        {
            if (notesContainer != null)
            {
                bool tmpflag = isFillInProgress;
                isFillInProgress = true;
                try
                {
                    switch (e.Type)
                    {
                        case MapperUpdatingEventType.TargetRowsAdded:
                            notesContainer.InsertRows(e.Row, e.RowCount);
                            break;
                        case MapperUpdatingEventType.TargetRowsRemoved:
                            notesContainer.RemoveRows(e.Row, e.RowCount, -1);
                            break;
                        case MapperUpdatingEventType.TargetColumnsAdded:
                            notesContainer.InsertColumns(e.Column, e.ColumnCount);
                            break;
                        case MapperUpdatingEventType.TargetColumnsRemoved:
                            notesContainer.RemoveColumns(e.Column, e.ColumnCount, -1);
                            if (DrawingContainer != null)
                            {
                                // Removing target columns also rebuilds drawing cell anchors.
                                DrawingContainer.RebuildCellAnchors();
                            }
                            break;
                    }
                }
                finally
                {
                    isFillInProgress = tmpflag;
                }
            }
        }

        /// <summary>
        /// Forwards DataSource and DataMember changes of a DefaultSheetDataModel as this sheet's
        /// own PropertyChanging. Binding a non-null data source while the sheet has tables throws
        /// before forwarding; a null data source is always forwarded.
        /// </summary>
        private void OnDataModelPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName.Equals("DataSource"))
            {
                if (TableModel.Count > 0 && e.NewValue != null)
                {
                    throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.OnDataModelPropertyChanging.HaveTableNotSupportDataSource"));
                }
                RaisePropertyChanging(e.PropertyName, e.NewValue);
            }
            if (e.PropertyName.Equals("DataMember"))
            {
                RaisePropertyChanging(e.PropertyName, e.NewValue);
            }
        }

        /// <summary>
        /// Runs when a group model starts grouping. It rebuilds drawing anchors and clears the
        /// cached row index maps, since grouping reorders rows.
        /// </summary>
        private void OnGroupDataModelEvent(object sender, System.EventArgs e)
        {
            DrawingContainer.RebuildCellAnchors();

            if (RowIndexes != null)
            {
                RowIndexes.Clear();
            }
            if (RowViewIndexes != null)
            {
                RowViewIndexes.Clear();
            }
            // The sender is cast directly because the setter subscribes this handler only on
            // GroupDataModel instances.
            var groupDataModel = (GroupDataModel)sender;
            if (ColumnViewIndexes != null)
            {
                // The iteration starts from key -1 and walks every non-null column view index.
                // Each one is copied into the group model's column map so grouped columns keep
                // their view order.
                int key = -1;

                ColumnViewIndexes.NextNonNullIndex(ref key);
                while (key > -1)
                {
                    groupDataModel.columnMap[key] = (int)ColumnViewIndexes[key];
                    ColumnViewIndexes.NextNonNullIndex(ref key);
                }
            }
        }

        /// <summary>
        /// True while the DataModel setter has shape refresh deferred during row and column
        /// synchronization; it reads the same flag as deferShapeRefresh.
        /// </summary>
        internal bool IsDataModelSynchronizing
        {
            get { return deferShapeRefresh; }
        }
    }
