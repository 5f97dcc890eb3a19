/*
 * Commits a pending unbound "new row" into a bound data source, swaps the sheet's main and
 * row-header data models, and keeps notes, styles and axis caches in step with mapped or grouped
 * models. CommitNewRow uses TryFindNewRow to pick the candidate row, adds it through
 * IUnboundRowSupport, moves each SpreadView's binding position, and may append a fresh unbound
 * row. The DataModel setter detaches handlers from the old model, installs or attaches the new
 * one, resizes dependent models by the change in row and column counts, reattaches handlers and
 * then fires Changed and PropertyChanged. Flags such as isFilterBarVisible, isRecalcPending and
 * isUpdateNeeded are saved and restored around nested work so reentrant calls see the in-progress
 * state.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Runtime.Serialization;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a single spreadsheet and manages its associated controls or buttons
    /// </summary>
    /// <remarks>Use SheetView intances to show spread data in a SheetView.</remarks>
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {

        /// <summary>
        /// Scans view rows index through index+count-1 and stops at the first row that is unbound
        /// and equals lastDesignIndex or UnBoundNewRowIndex. That row is returned only if it passes
        /// the optional content check; if it fails, the method returns false without examining
        /// later rows. With count 0 the loop never runs and rowIndex stays -1.
        /// </summary>
        bool TryFindNewRow(int index, int count, bool checkBlank, out int rowIndex)
        {
            rowIndex = -1;
            for (int row = index; row < index + count; row++)
            {
                // While isFilterBarVisible is true no row qualifies. CommitNewRow raises it during
                // its own add, so a nested commit finds nothing to add.
                if (!((FarPoint.Win.Spread.Model.IUnboundRowSupport)DataModel).IsRowBound(GetModelRowFromViewRow(row)) && !isFilterBarVisible)
                {
                    if (lastDesignIndex == row || UnBoundNewRowIndex == row)
                    {
                        bool fUpdateRow = true;
                        // With checkBlank false the candidate is accepted without looking at its
                        // cells. With checkBlank true, something in the row must mark it as used.
                        // Example: row 5 with every value null and no column expressions leaves
                        // fUpdateRow false, so the method returns false.
                        if (checkBlank)
                        {
                            fUpdateRow = false;
                            FarPoint.Win.Spread.Model.WorksheetDataModel wsModel = dataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                            if (wsModel != null)
                            {
                                if (row != -1)
                                {
                                    // Worksheet models are scanned column by column. When column c
                                    // has an expression stored at row -1, the cell's value is not
                                    // read. If the cell holds a wrapped expression that is not a
                                    // row formula, the column is skipped. Any other case,
                                    // including a null cell expression, marks the row used.
                                    for (int c = 0; c < dataModel.ColumnCount; c++)
                                    {
                                        if (wsModel.GetGcExpression(-1, c) != null)
                                        {
                                            // Refrence to entire row places an expression on row -1.  We need to check this.
                                            GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression expression = wsModel.GetGcExpression(row, c) as GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression;
                                            // A wrapped non-row formula neither marks the row used
                                            // nor lets the loop reach the value check for that
                                            // column.
                                            if (expression != null && !expression.IsRowFormula)
                                            {
                                                continue;
                                            }
                                            fUpdateRow = true;
                                            break;
                                        }
                                        if (dataModel.GetValue(row, c) != null)
                                        {
                                            fUpdateRow = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Models implementing IOptimizedEnumerationSupport answer through
                                // IsRowUsed instead of a scan of every column's value.
                                if (dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)
                                {
                                    bool isRowUsed = ((FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)dataModel).IsRowUsed(row);
                                    if (isRowUsed)
                                    {
                                        fUpdateRow = true;
                                    }
                                }
                                else
                                {
                                    // Fallback for other models: the first non-null cell value
                                    // marks the row as used.
                                    for (int c = 0; c < dataModel.ColumnCount; c++)
                                    {
                                        if (dataModel.GetValue(row, c) != null)
                                        {
                                            fUpdateRow = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (fUpdateRow)
                        {
                            rowIndex = row;
                            return true;
                        }
                        // Returning here, rather than continuing the loop, means only the first
                        // unbound new-row candidate in the range is ever considered.
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pushes the pending unbound new row into the data source. When no drag is in progress and
        /// a design-time row is pending, only that row is committed, and the blank check is
        /// skipped. After a successful add, each SpreadView's binding position moves to the row. A
        /// fresh unbound row may be appended at the end, and a row that is still unbound is removed
        /// from the model when a Parent exists. A failure is reported through ShowEditError in
        /// every view of the root sheet and is not rethrown.
        /// </summary>
        internal void CommitNewRow(int index, int count)
        {
            // Nothing is committed while filterLocked is set.
            if (filterLocked)
                return;

            bool add = true;
            // Example: dragStartRow -1 and lastDesignIndex 7 make index 7 and count 1, and set add
            // to false. TryFindNewRow then accepts row 7 even if all its cells are empty.
            if (dragStartRow == -1 && lastDesignIndex != -1)
            {
                index = lastDesignIndex;
                count = 1;
                add = false;
            }

            bool fAdding = this.isFilterBarVisible;
            int rowIndex;
            // Short-circuit order matters: TryFindNewRow runs only when index is not -1 and
            // CanAddNew is true, so rowIndex is read only after it has been assigned.
            if (index != -1 && CanAddNew && TryFindNewRow(index, count, add, out rowIndex))
            {
                index = rowIndex;
                int dataRow = GetModelRowFromViewRow(index);
                // A view row with no model row (-1) is not added. Instead the drag start is
                // cleared and isStateLoaded is reset.
                if (dataRow != -1)
                {
                    try
                    {
                        // isFilterBarVisible stays raised for the whole add so that reentrant
                        // TryFindNewRow calls find no candidate. Its earlier value, kept in
                        // fAdding, is restored in finally even when the add throws.
                        isFilterBarVisible = true;
                        dragStartRow = -1;

                        ((FarPoint.Win.Spread.Model.IUnboundRowSupport)DataModel).AddRowToDataSource(GetModelRowFromViewRow(index), true);
                        // Turn off the curAdding indicator.
                        if (lastDesignIndex == index || index == UnBoundNewRowIndex)
                        {
                            // When the commit came through UnBoundNewRowIndex with no pending
                            // design row, lastDesignIndex briefly takes that index so the loop
                            // below has a row to bind to. It is set back to -1 afterwards.
                            if (lastDesignIndex == -1)
                            {
                                lastDesignIndex = UnBoundNewRowIndex;
                            }
                            foreach (SpreadView sv in spreadViews)
                            {
                                sv.SetBindingPosition(GetModelRowFromViewRow(lastDesignIndex));
                            }
                            lastDesignIndex = -1;
                        }
                        isStateLoaded = true;
                        // A new unbound row is appended only when the committed row was
                        // UnBoundNewRowIndex and the next row is bound or past the end. Example:
                        // RowCount 10 and UnBoundNewRowIndex 9; committing index 9 gives 9+1 >=
                        // 10, so AddUnboundRow(10) runs.
                        bool fNeedAddRow = ((FarPoint.Win.Spread.Model.IUnboundRowSupport)DataModel).IsRowBound(GetModelRowFromViewRow(index + 1))
                            || index + 1 >= RowCount;

                        fNeedAddRow = fNeedAddRow && index == UnBoundNewRowIndex; // editing last row in the sheet (not from selection)
                        if (fNeedAddRow)
                        {
                            AddUnboundRow(RowCount);
                        }
                        // remove the unbound row from UnBoundModel
                        bool isUnboundRow = !((FarPoint.Win.Spread.Model.IUnboundRowSupport)DataModel).IsRowBound(GetModelRowFromViewRow(index));
                        // Boundness is checked again after AddRowToDataSource. If the row at index
                        // is still unbound and the sheet has a Parent, one row at index is removed
                        // from the data model and UnBoundNewRowIndex points at index again.
                        if (Parent != null && isUnboundRow)
                        {
                            FarPoint.Win.Spread.Model.IRangeSupport ir = (FarPoint.Win.Spread.Model.IRangeSupport)this.dataModel;
                            ir.RemoveRows(index, 1);
                            UnBoundNewRowIndex = index;
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure, a row that is not the design row and is still unbound has
                        // its contents cleared through IRangeSupport.Clear, and UnBoundNewRowIndex
                        // moves to the last row. The error is then shown in every view of the root
                        // sheet with AddItemErrorMessage and the exception.
                        if (lastDesignIndex != index && DataModel is FarPoint.Win.Spread.Model.IRangeSupport && DataModel is FarPoint.Win.Spread.Model.IUnboundRowSupport
                            && !((FarPoint.Win.Spread.Model.IUnboundRowSupport)DataModel).IsRowBound(GetModelRowFromViewRow(index)))
                        {
                            ((FarPoint.Win.Spread.Model.IRangeSupport)DataModel).Clear(GetModelRowFromViewRow(index), -1, 1, -1);
                            UnBoundNewRowIndex = RowCount - 1;
                        }
                        ArrayList sheetViews = GetRootSheet().SpreadViews;
                        if (sheetViews != null)
                        {
                            foreach (SpreadView spreadView in sheetViews)
                            {
                                spreadView.Owner.ShowEditError(spreadView, false, EditError.CellSetValue, index, -1, AddItemErrorMessage, ex, false);
                            }
                        }
                    }
                    finally
                    {
                        // Restores the caller's value on every path, so a failed add does not
                        // leave new-row detection disabled.
                        isFilterBarVisible = fAdding;
                    }
                }
                else
                {
                    dragStartRow = -1;
                    isStateLoaded = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="FarPoint.Win.Spread.Model.ISheetDataModel"/> object to use with this SheetView object.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetDataModel DataModel
        {
            get
            {
                return dataModel;
            }
            // The swap runs in order: reject unsupported combinations, detach every handler from
            // the old model, install the value or attach it into the current worksheet model,
            // resize dependent models by the count differences, reattach handlers, and fire
            // Changed and PropertyChanged. A null value throws ArgumentNullException. The same
            // instance returns before any state changes.
            set
            {
                if (value == null)
                    throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullDataModel"));
                // Nothing to do if value already equals current
                if (value == dataModel)
                    return;


                // During initialization, formula parsing on the incoming model is suspended when
                // it supports ISuspendFormulaParsing.
                if (isInitializing)
                {
                    if (value is Model.ISuspendFormulaParsing)
                        (value as Model.ISuspendFormulaParsing).SuspendFormulaParsing();
                }

                bool wsViewSetValue = false;
                // A group-capable model is rejected when the sheet has tables or multi-cell array
                // formulas. When the current range group model is a WorkSheetRangeGroupModel with
                // an outline, the setter returns silently and the old model stays in place.
                bool isGroupDataModel = value is Model.IGroupSupport;
                if (isGroupDataModel)
                {
                    if (tableRanges3.Count > 0)
                        throw new NotSupportedException(SpreadResources.Strings.GetString("SheetView.DataModel.HaveTableNotSupportGroup"));
                    // Grouping Worksheet.
                    if (this.rangeGroupModel is WorkSheetRangeGroupModel && (this.rangeGroupModel as WorkSheetRangeGroupModel).HasOutline())
                        return;

                    if (this.worksheet.ContainMultiCellsArrayFormula(0, 0, RowCount, ColumnCount))
                        throw new NotSupportedException(SpreadResources.Strings.GetString("SheetView.DataModel.HaveMultiCellsArrayFormulaNotSupportGroup"));
                }

                // The name is taken from the model itself or, for a group wrapper, from its
                // target. An empty name takes SheetName. A name that differs case-insensitively
                // from SheetName is routed through OnModelNameChanging.
                FarPoint.Win.Spread.Model.INameSupport nameModel = value as FarPoint.Win.Spread.Model.INameSupport;
                if (nameModel == null && value is Model.IGroupSupport && (value as Model.IGroupSupport).TargetModel is FarPoint.Win.Spread.Model.INameSupport)
                    nameModel = (value as Model.IGroupSupport).TargetModel as FarPoint.Win.Spread.Model.INameSupport;

                if (nameModel != null)
                {
                    FarPoint.Win.Spread.Model.WorksheetDataModel wsModel = value as FarPoint.Win.Spread.Model.WorksheetDataModel;
                    if (nameModel.Name == null || nameModel.Name == string.Empty)
                        nameModel.Name = this.SheetName;
                    else if (this.SheetName.ToLower() != nameModel.Name.ToLower())
                    {
                        FarPoint.Win.Spread.Model.PropertyChangingEventArgs e = new Model.PropertyChangingEventArgs("Name", nameModel.Name);
                        OnModelNameChanging(this, e);
                    }
                }

                FarPoint.Win.Spread.Model.WorksheetDataModel curWsModel = dataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                FarPoint.Win.Spread.Model.WorksheetDataModel newWsModel = value as FarPoint.Win.Spread.Model.WorksheetDataModel;
                FarPoint.Win.Spread.Model.ISheetDataModel oldModel = dataModel;
                FarPoint.Win.Spread.Model.ISheetDataModel oldModelTarget = dataModel;
                FarPoint.Win.Spread.Model.ISheetDataModel newModelTarget = value;

                // isInvalidated is true when the new model is the old group's target, or the new
                // group wraps the old model, meaning grouping is switched on or off over the same
                // data. It selects the style-model branch below and is cleared at the end of the
                // setter.
                isInvalidated = ((oldModel is FarPoint.Win.Spread.Model.IGroupSupport && newModelTarget == (oldModel as FarPoint.Win.Spread.Model.IGroupSupport).TargetModel)
                                        || (newModelTarget is FarPoint.Win.Spread.Model.IGroupSupport && oldModel == (newModelTarget as FarPoint.Win.Spread.Model.IGroupSupport).TargetModel));

                if (!isFreezing)
                {
                    ValidateChildModels(oldModel, newModelTarget);
                }

                // From here oldModel is the unwrapped target of a current group model, while
                // oldModelTarget still holds the model exactly as it was before the swap.
                if (dataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                {
                    oldModel = (dataModel as FarPoint.Win.Spread.Model.IGroupSupport).TargetModel;
                }
                // An incoming group wrapper clears all sparkline groups and may not wrap another
                // group model. newModelTarget becomes the wrapped target.
                if (value is FarPoint.Win.Spread.Model.IGroupSupport)
                {
                    // Spark Lines
                    if (sparklineContainer != null)
                        ((ICollection<ISparklineGroup>)sparklineContainer).Clear();

                    if ((value as Model.IGroupSupport).TargetModel is FarPoint.Win.Spread.Model.IGroupSupport)
                        throw new NotSupportedException(SpreadResources.FolderErrorStrings.GetString("SheetView.NotSupportedTargetAsIGroupSupport"));
                    newModelTarget = (value as FarPoint.Win.Spread.Model.IGroupSupport).TargetModel;
                }

                if (!isFreezing && value is FarPoint.Win.Spread.Model.IMapper)
                {
                    DrawingContainer.TryToArrangeRowCollection();
                }

                FirePropertyChanging("DataModel", value);

                // GroupingPolicy is copied from an outgoing GroupDataModel to the sheet, and then
                // from the sheet to an incoming one, so the policy survives the swap.
                FarPoint.Win.Spread.Model.GroupDataModel groupModel = dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                if (groupModel != null)
                {
                    this.groupingPolicy = groupModel.GroupingPolicy;
                }
                groupModel = value as FarPoint.Win.Spread.Model.GroupDataModel;
                if (groupModel != null)
                {
                    groupModel.GroupingPolicy = this.groupingPolicy;
                }

                // Counts are captured before the swap. The direc values are the current model's
                // own counts, and the oldTarget values are those of its group target when it is
                // wrapped. The code below diffs the new counts against these to add or remove rows
                // and columns elsewhere.
                int newRowCount = value.RowCount;
                int newColCount = value.ColumnCount;
                int direcRowCount = dataModel.RowCount;
                int direcColumnCount = dataModel.ColumnCount;
                int oldTargetRowCount = direcRowCount;
                int oldTargetColumnCount = direcColumnCount;

                if (dataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                {
                    FarPoint.Win.Spread.Model.IGroupSupport group = dataModel as FarPoint.Win.Spread.Model.IGroupSupport;
                    oldTargetRowCount = group.TargetModel.RowCount;
                    oldTargetColumnCount = group.TargetModel.ColumnCount;
                }

                // Each handler subscribed near the end of the setter is removed here from the old
                // model, so the old model no longer calls into this sheet.
                dataModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
                FarPoint.Win.Spread.Model.IErrorTextSupport errorText = dataModel as FarPoint.Win.Spread.Model.IErrorTextSupport;
                if (errorText != null)
                {
                    errorText.CellErrorTextChanged -= new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelCellErrorTextEventHandler(this.OnCellErrorTextChanged);
                    errorText.RowErrorTextChanged -= new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelRowErrorTextEventHandler(this.OnRowErrorTextChanged);
                }

                // Holds the incoming value cast to GroupDataModel. After the swap it supplies
                // GroupFooterVisible and receives the sheet's group footers.
                FarPoint.Win.Spread.Model.GroupDataModel oldGroupModel = value as FarPoint.Win.Spread.Model.GroupDataModel;

                if (dataModel is FarPoint.Win.Spread.Model.INameSupport)
                    ((FarPoint.Win.Spread.Model.INameSupport)dataModel).NameChanged -= new EventHandler(this.OnSheetNameChanged);
                if (dataModel is FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)
                    ((FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)dataModel).CustomNameChanged -= new CustomNameEventHandle(this.HandleCustomNameChanged);
                if (dataModel is FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)
                    ((FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)dataModel).ReferenceStyleChanged -= new FarPoint.Win.Spread.Model.ReferenceStyleEventHandle(this.HandleReferenceStyleChanged);
                if (dataModel is FarPoint.Win.Spread.Model.ITableModelSupport)
                    ((FarPoint.Win.Spread.Model.ITableModelSupport)dataModel).TableRangeManager = null;
                if (dataModel is FarPoint.Win.Spread.Model.INameSupport2)
                    ((FarPoint.Win.Spread.Model.INameSupport2)dataModel).NameChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.OnModelNameChanging);
                if (dataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
                    ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)dataModel).InternalPropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.OnDataModelPropertyChanging);
                if (dataModel is FarPoint.Win.Spread.Model.GroupDataModel)
                    ((FarPoint.Win.Spread.Model.GroupDataModel)dataModel).GroupingStarted -= new System.EventHandler(this.OnGroupDataModelUpdated);
                if (dataModel is FarPoint.Win.Spread.Model.IMapper)
                    ((FarPoint.Win.Spread.Model.IMapper)dataModel).MapperUpdating -= new FarPoint.Win.Spread.Model.MapperUpdatingEventHandler(this.OnMapperUpdating);

                // The name to write back to the new target: its own name, or SheetName when that
                // is null or empty.
                string strModelName = null;
                if (newModelTarget is FarPoint.Win.Spread.Model.INameSupport)
                    strModelName = ((FarPoint.Win.Spread.Model.INameSupport)newModelTarget).Name;
                if (strModelName == null || strModelName == string.Empty)
                    strModelName = this.SheetName;

                // suspendNotRecalculateDependentFormulas is true only when that name equals
                // SheetName and the sheet already has views.
                bool suspendNotRecalculateDependentFormulas = strModelName == this.SheetName && this.spreadViews.Count > 0;
                bool resetNotRecalculateDependentFormulas = false;
                // Leaving a model of exactly type DefaultSheetDataModel (not a subclass) for a
                // different target unshares its calculations, with NotRecalculateDependentFormulas
                // set from the flag above and then cleared. resetNotRecalculateDependentFormulas
                // later triggers the column-footer reattach.
                if (oldModel != null && newModelTarget != null && oldModel != newModelTarget
                    && oldModel.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetDataModel))
                {
                    FarPoint.Win.Spread.Model.DefaultSheetDataModel model = (FarPoint.Win.Spread.Model.DefaultSheetDataModel)oldModel;
                    model.NotRecalculateDependentFormulas = suspendNotRecalculateDependentFormulas;
                    model.UnshareCalculations();
                    resetNotRecalculateDependentFormulas = true;
                    model.NotRecalculateDependentFormulas = false;
                }

                if (curWsModel != null)
                {
                    // Evaluated as (non-group plain DefaultSheetDataModel) or (worksheet model of
                    // a different sheet). In either case, unless isSettingDataModel is set, the
                    // current worksheet model stays as dataModel and the value is attached into
                    // it, and wsViewSetValue records this.
                    if (newWsModel == null && !(value is Model.IGroupSupport) && value.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetDataModel) || newWsModel != null && !WorksheetFactory.AreSameSheet(newWsModel._worksheet, curWsModel._worksheet))
                    {
                        if (!isSettingDataModel)
                        {
                            this.dataModel = documentModels.MainDataModel = oldModel;
                            ((FarPoint.Win.Spread.Model.WorksheetDataModel)oldModel).AttachModel(value, null, true);
                            wsViewSetValue = true;
                        }
                    }
                }
                // Otherwise the value becomes the main model. A group wrapper whose target is a
                // worksheet model of another worksheet, or a non-group target other than oldModel,
                // gets a new WorksheetDataModel over this sheet's worksheet in place of its
                // target. The original target is attached into it, and grouping is rerun with the
                // wrapper's SortInfo and GroupComparer.
                if (!wsViewSetValue)
                {
                    int oldRowCount = this.RowCount;
                    int oldColumnCount = this.ColumnCount;
                    this.dataModel = documentModels.MainDataModel = value;
                    if (value is FarPoint.Win.Spread.Model.IGroupSupport)
                    {
                        FarPoint.Win.Spread.Model.IGroupSupport groupSupport = value as FarPoint.Win.Spread.Model.IGroupSupport;
                        bool isAttachedBySelf = false;
                        if (groupSupport.TargetModel is FarPoint.Win.Spread.Model.WorksheetDataModel)
                        {
                            FarPoint.Win.Spread.Model.WorksheetDataModel wsDataModel = groupSupport.TargetModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                            if (wsDataModel._worksheet != worksheet)
                                isAttachedBySelf = true;
                        }
                        else if (groupSupport.TargetModel != oldModel && !(groupSupport.TargetModel is FarPoint.Win.Spread.Model.IGroupSupport))
                            isAttachedBySelf = true;
                        if (isAttachedBySelf)
                        {
                            FarPoint.Win.Spread.Model.WorksheetDataModel wsModel = new FarPoint.Win.Spread.Model.WorksheetDataModel(worksheet);
                            FarPoint.Win.Spread.Model.ISheetDataModel targetModel = groupSupport.TargetModel;
                            // Grouping is suspended while the target is replaced and attached, so
                            // the wrapper groups once, at the explicit Group call.
                            if (groupSupport is FarPoint.Win.Spread.Model.IGroupSupport2)
                            {
                                (groupSupport as FarPoint.Win.Spread.Model.IGroupSupport2).SuspendGrouping = true;
                            }
                            if (groupSupport is FarPoint.Win.Spread.Model.GroupDataModel)
                            {
                                (groupSupport as FarPoint.Win.Spread.Model.GroupDataModel).ReplaceModel(wsModel, true);
                            }
                            wsModel.AttachModel(targetModel, null, false);
                            if (groupSupport is FarPoint.Win.Spread.Model.IGroupSupport2)
                            {
                                (groupSupport as FarPoint.Win.Spread.Model.IGroupSupport2).SuspendGrouping = false;
                            }
                            groupSupport.Group(groupSupport.SortInfo, groupSupport.GroupComparer);
                            wsViewSetValue = true;
                        }
                    }

                    FarPoint.Win.Spread.Model.ISheetDataModel forcusGroupTarget;
                    if (value is FarPoint.Win.Spread.Model.IGroupSupport)
                    {
                        forcusGroupTarget = (value as FarPoint.Win.Spread.Model.IGroupSupport).TargetModel;
                    }
                    else
                    {
                        forcusGroupTarget = value;
                    }

                    // Non-worksheet targets need ResizeModels from the previous counts. The
                    // worksheet's cached row and column formulas and its used range are dropped
                    // because they describe the old data.
                    if (!wsViewSetValue && !(forcusGroupTarget is FarPoint.Win.Spread.Model.WorksheetDataModel))
                    {
                        ResizeModels(oldRowCount, oldColumnCount);

                        worksheet.columnFormulas = null;
                        worksheet.rowFormulas = null;
                        worksheet.cachedUsedRange = null;
                    }
                }

                if (newModelTarget is FarPoint.Win.Spread.Model.INameSupport)
                    ((FarPoint.Win.Spread.Model.INameSupport)newModelTarget).Name = strModelName;
                // Footer visibility is read from the incoming group model, and the sheet's group
                // footers become its default.
                if (oldGroupModel != null)
                {
                    this.groupFooterVisible = oldGroupModel.GroupFooterVisible;
                    oldGroupModel.DefaultGroupFooter = this.groupFooters;
                }

                // After unsharing calculations, column-footer aggregation is rebound to the new
                // data, or to the group's target when the model is a GroupDataModel.
                if (resetNotRecalculateDependentFormulas && this.ColumnFooterDataModel is FarPoint.Win.Spread.Model.AggregationDataModel)
                {
                    FarPoint.Win.Spread.Model.GroupDataModel grData = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                    if (grData != null)
                    {
                        (this.ColumnFooterDataModel as FarPoint.Win.Spread.Model.AggregationDataModel).AttachTargetModel(grData.TargetModel);
                    }
                    else
                    {
                        (this.ColumnFooterDataModel as FarPoint.Win.Spread.Model.AggregationDataModel).AttachTargetModel(this.dataModel);
                    }

                    (this.ColumnFooterDataModel as FarPoint.Win.Spread.Model.AggregationDataModel).AttachFooterSheet(
                        this.worksheet, DisplayMode.Compact, true);
                }

                // Resubscribes to the installed model, which may still be the old worksheet model
                // when the value was attached into it.
                this.dataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
                errorText = dataModel as FarPoint.Win.Spread.Model.IErrorTextSupport;
                if (errorText != null)
                {
                    errorText.CellErrorTextChanged += new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelCellErrorTextEventHandler(this.OnCellErrorTextChanged);
                    errorText.RowErrorTextChanged += new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelRowErrorTextEventHandler(this.OnRowErrorTextChanged);
                }

                if (this.dataModel is FarPoint.Win.Spread.Model.ITableModelSupport)
                {
                    ((FarPoint.Win.Spread.Model.ITableModelSupport)this.dataModel).TableRangeManager = this.TableViewManager;
                }
                if (this.dataModel is FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)
                    ((FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)this.dataModel).CustomNameChanged += new CustomNameEventHandle(this.HandleCustomNameChanged);
                if (this.dataModel is FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)
                    ((FarPoint.Win.Spread.Model.IEnhancedCustomNameSupport)this.dataModel).ReferenceStyleChanged += new FarPoint.Win.Spread.Model.ReferenceStyleEventHandle(this.HandleReferenceStyleChanged);
                EnsureActiveCell();
                if (this.dataModel is FarPoint.Win.Spread.Model.INameSupport)
                    ((FarPoint.Win.Spread.Model.INameSupport)this.dataModel).NameChanged += new EventHandler(this.OnSheetNameChanged);
                if (this.dataModel is FarPoint.Win.Spread.Model.INameSupport2)
                    ((FarPoint.Win.Spread.Model.INameSupport2)this.dataModel).NameChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.OnModelNameChanging);
                if (this.dataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
                    ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)this.dataModel).InternalPropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.OnDataModelPropertyChanging);
                if (this.dataModel is FarPoint.Win.Spread.Model.GroupDataModel)
                    ((FarPoint.Win.Spread.Model.GroupDataModel)this.dataModel).GroupingStarted += new System.EventHandler(this.OnGroupDataModelUpdated);
                if (this.dataModel is FarPoint.Win.Spread.Model.IMapper)
                    ((FarPoint.Win.Spread.Model.IMapper)this.dataModel).MapperUpdating += new FarPoint.Win.Spread.Model.MapperUpdatingEventHandler(this.OnMapperUpdating);

                // For non-worksheet models, each view reloads formulas, passing its last sheet
                // index (Sheets.Count - 1) with this sheet.
                if (!IsWorksheetDataModel && this.spreadViews.Count > 0)
                {
                    foreach (SpreadView spread in this.SpreadViews)
                    {
                        spread.Sheets.LoadSheetFormulas(spread.Sheets.Count - 1, this, true);
                    }
                }

                FarPoint.Win.Spread.Model.IMapper mapper = dataModel as FarPoint.Win.Spread.Model.IMapper;
                FarPoint.Win.Spread.Model.IMapperSupport mapperS = this.styleModel as FarPoint.Win.Spread.Model.IMapperSupport;
                FarPoint.Win.Spread.Model.IGroupSupport groupS = dataModel as FarPoint.Win.Spread.Model.IGroupSupport;

                // Grouping toggled over the same data: a mapper wraps the current StyleModel in a
                // GroupStyleModel; without a mapper, an outgoing mapper-backed style model is
                // unwrapped to its Target.
                if (isInvalidated)
                {
                    if (mapper != null)
                    {
                        FarPoint.Win.Spread.Model.GroupStyleModel model = new FarPoint.Win.Spread.Model.GroupStyleModel(mapper, StyleModel);
                        StyleModel = model;
                    }
                    else if (mapperS != null)
                    {
                        StyleModel = mapperS.Target as FarPoint.Win.Spread.Model.ISheetStyleModel;
                    }
                }
                else if (isSpanValid && mapper != null && mapperS != null)
                {
                    FarPoint.Win.Spread.Model.GroupStyleModel model = new FarPoint.Win.Spread.Model.GroupStyleModel(mapper, mapperS.Target as FarPoint.Win.Spread.Model.ISheetStyleModel);
                    StyleModel = model;

                    isInvalidated = true;
                    isSpanValid = false;
                }
                else if (mapper != null || mapperS != null)
                {
                    int targetRowCount = newRowCount;
                    int targetColCount = newColCount;

                    if (groupS != null)
                    {
                        targetRowCount = groupS.TargetModel.RowCount;
                        targetColCount = groupS.TargetModel.ColumnCount;
                    }

                    FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = null;
                    bool hasOld = this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport
                        ||
                        (mapperS != null && mapperS.Target is FarPoint.Win.Spread.Model.IRangeSupport);

                    bool isNeedCreate = true;
                    if (hasOld)
                    {
                        if (mapperS != null)
                            styleModel = mapperS.Target as FarPoint.Win.Spread.Model.ISheetStyleModel;
                        else
                            styleModel = this.styleModel;

                        if (styleModel != null)
                        {
                            // Both flags are forced true while the style model is resized and then
                            // set back to their saved values.
                            bool bSDAOld = isRecalcPending;
                            isRecalcPending = true;
                            bool old = isUpdateNeeded;
                            isUpdateNeeded = true;
                            try
                            {
                                if (targetRowCount > oldTargetRowCount)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).AddRows(oldTargetRowCount, (targetRowCount - oldTargetRowCount));
                                    NotesContainer.OnRowInsert(oldTargetRowCount, (targetRowCount - oldTargetRowCount));
                                }
                                else if (targetRowCount < oldTargetRowCount)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).RemoveRows(targetRowCount, oldTargetRowCount - targetRowCount);
                                    NotesContainer.OnRowRemove(targetRowCount, oldTargetRowCount - targetRowCount, -1);
                                }

                                if (targetColCount > oldTargetColumnCount)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).AddColumns(oldTargetColumnCount, targetColCount - oldTargetColumnCount);
                                    NotesContainer.OnColumnInsert(oldTargetColumnCount, targetColCount - oldTargetColumnCount);
                                }
                                else if (targetColCount < oldTargetColumnCount)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).RemoveColumns(targetColCount, oldTargetColumnCount - targetColCount);
                                    NotesContainer.OnColumnRemove(targetColCount, oldTargetColumnCount - targetColCount, -1);
                                }
                            }
                            finally
                            {
                                isUpdateNeeded = old;
                            }
                            isRecalcPending = bSDAOld;
                            isNeedCreate = false;
                        }
                    }

                    // With no range-capable style model to reuse, a fresh DefaultSheetStyleModel
                    // is sized to the target counts and all notes are discarded.
                    if (isNeedCreate)
                    {
                        styleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(targetRowCount, targetColCount, new DataAreaStyleModel(), null);
                        notesContainer.ContainedObjects.Clear();
                    }

                    // A mapper always gets its style model wrapped, so styles follow the mapped
                    // row order.
                    if (mapper != null)
                    {
                        styleModel = new FarPoint.Win.Spread.Model.GroupStyleModel(mapper, styleModel);
                        isInvalidated = true;
                    }
                    StyleModel = styleModel;
                    // Notes are refreshed only when an existing style model was resized and the
                    // sheet is not busy.
                    if (hasOld && !isBusy)
                        UpdateNotes(-1, -1);
                }

                // Mapper models clear all spans and the row axis over the old row count, then
                // invalidate axis and drawing caches.
                if (!isFreezing && dataModel is FarPoint.Win.Spread.Model.IMapper)
                {
                    this.spanModel.Clear();
                    FarPoint.Win.Spread.Model.IMovable movable = this.rowAxisModel as FarPoint.Win.Spread.Model.IMovable;
                    if (movable != null)
                    {
                        movable.Clear(0, direcRowCount);
                        CachedLinearRangeAxisManager.OnDataModelChangeInvalidate(true, false);
                        DrawingContainer.OnDataModelRebuildUpdateObject(true);
                    }
                }

                bool isColumnFilterNewCreate = false;
                // The rest of the sheet is resized by the difference between the new model's
                // counts and the old model's own counts, not its target counts. Example:
                // direcRowCount 50 and newRowCount 30 give OnRemoveRows(30, 20) and, unless the
                // value was attached, RemoveRowsFromLayout(30, 20).
                if (!isFreezing || isColumnBusy)
                {
                    isRecalcPending = true;
                    if (newRowCount > direcRowCount)
                    {
                        OnAddRows(direcRowCount, newRowCount - direcRowCount);
                    }
                    else if (newRowCount < direcRowCount)
                    {
                        OnRemoveRows(newRowCount, direcRowCount - newRowCount);
                        if (!wsViewSetValue) // while oldModel is WorksheetDataModel will be move RowModel RangeInfo range,
                            RemoveRowsFromLayout(newRowCount, direcRowCount - newRowCount);
                    }

                    if (newColCount > direcColumnCount)
                    {
                        OnAddColumns(direcColumnCount, newColCount - direcColumnCount);
                        // Adjusting the row filter for added or removed columns sets
                        // isColumnFilterNewCreate, which skips the full filter invalidation below.
                        if (rowFilter is DefaultRowFilter)
                        {
                            (rowFilter as DefaultRowFilter).ColumnsAdded(direcColumnCount, newColCount - direcColumnCount, true);
                            isColumnFilterNewCreate = true;
                        }
                    }
                    else if (newColCount < direcColumnCount)
                    {
                        OnRemoveColumns(newColCount, direcColumnCount - newColCount);
                        if (rowFilter is DefaultRowFilter)
                        {
                            (rowFilter as DefaultRowFilter).ColumnsRemoved(newColCount, direcColumnCount - newColCount, true);
                            isColumnFilterNewCreate = true;
                        }
                    }

                    isRecalcPending = false;
                    if (!wsViewSetValue)
                        RemoveColumnsFromLayout(newColCount, direcColumnCount - newColCount);
                }

                // Leaving a mapper model also invalidates the axis and drawing caches built from
                // its mapped rows.
                if (!isFreezing && oldModelTarget is FarPoint.Win.Spread.Model.IMapper)
                {
                    CachedLinearRangeAxisManager.OnDataModelChangeInvalidate(true, false);
                    DrawingContainer.OnDataModelRebuildUpdateObject(true);
                }

                // Column layout is rebuilt only after all count changes are applied.
                isModelsChanged = false;
                InitializeColumnsLayout();

                if (!isColumnFilterNewCreate)
                {
                    if (!isFreezing || isColumnBusy)
                    {
                        if (rowFilter != null)
                            InvalidateRowFilter(false, true);
                    }
                }

                // Change events fire last, after handlers are attached and every dependent model
                // matches the new counts.
                FireChanged();
                FirePropertyChanged("DataModel");

                if (!isFreezing && AutoUpdateNotes)
                    UpdateNotes(-1, -1);

                isInvalidated = false;
            }
        }

        /// <summary>
        /// Mirrors mapper target changes into the notes container, so notes move with inserted or
        /// removed rows and columns. isUpdateNeeded is forced true during the update and restored
        /// in finally. Removing columns also rearranges the drawing row collection. Nothing happens
        /// when notesContainer is null.
        /// </summary>
        private void OnMapperUpdating(object sender, FarPoint.Win.Spread.Model.MapperUpdatingEventArgs e)
        {
            if (notesContainer != null)
            {
                bool asod = this.isUpdateNeeded;
                this.isUpdateNeeded = true;
                try
                {
                    switch (e.Type)
                    {
                        case FarPoint.Win.Spread.Model.MapperUpdatingEventType.TargetRowsAdded:
                            notesContainer.OnRowInsert(e.Row, e.RowCount);
                            break;
                        case FarPoint.Win.Spread.Model.MapperUpdatingEventType.TargetRowsRemoved:
                            notesContainer.OnRowRemove(e.Row, e.RowCount, -1);
                            break;
                        case FarPoint.Win.Spread.Model.MapperUpdatingEventType.TargetColumnsAdded:
                            notesContainer.OnColumnInsert(e.Column, e.ColumnCount);
                            break;
                        case FarPoint.Win.Spread.Model.MapperUpdatingEventType.TargetColumnsRemoved:
                            notesContainer.OnColumnRemove(e.Column, e.ColumnCount, -1);
                            if (this.DrawingContainer != null)
                                DrawingContainer.TryToArrangeRowCollection();
                            break;
                        default:
                            break;
                    }
                }
                finally
                {
                    isUpdateNeeded = asod;
                }
            }
        }
        /// <summary>
        /// Forwards DataSource and DataMember changes on a default model as this sheet's
        /// PropertyChanging. A non-null DataSource throws when the sheet has tables; raised from
        /// the model's change notification, this refuses the change.
        /// </summary>
        private void OnDataModelPropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
        {
            if (e.PropertyName.Equals("DataSource"))
            {
                if (this.tableRanges3.Count > 0 && e.NewValue != null)
                    throw new NotSupportedException(SpreadResources.Strings.GetString("SheetView.OnDataModelPropertyChanging.HaveTableNotSupportDataSource"));
                this.FirePropertyChanging(e.PropertyName, e.NewValue);
            }
            if (e.PropertyName.Equals("DataMember"))
                this.FirePropertyChanging(e.PropertyName, e.NewValue);
        }
        /// <summary>
        /// Runs when a GroupDataModel starts grouping. It rearranges drawings, clears cached row
        /// sizing, and copies each set entry of columnAxisState into the group model's columnRemap.
        /// NextSetBit walks from -1 to each set index until it yields -1. Example: set bits 0 and 3
        /// assign columnRemap[0] and columnRemap[3].
        /// </summary>
        private void OnGroupDataModelUpdated(object sender, System.EventArgs e)
        {
            DrawingContainer.TryToArrangeRowCollection();

            if (rowLayout != null)
                rowLayout.ClearSizingInfo();
            if (rowAxisState != null)
                rowAxisState.ClearSizingInfo();

            FarPoint.Win.Spread.Model.GroupDataModel dataModel = (FarPoint.Win.Spread.Model.GroupDataModel)sender;
            if (columnAxisState != null)
            {
                int tmp = -1;
                columnAxisState.NextSetBit(ref tmp);
                while (tmp > -1)
                {
                    dataModel.columnRemap[tmp] = (int)columnAxisState[tmp];
                    columnAxisState.NextSetBit(ref tmp);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="DataModel"/> is synchronizing.
        /// </summary>
        /// <remarks>Read-only</remarks>
        internal bool IsDataModelSynchronizing
        {
            // Reports isRecalcPending, which the DataModel setter holds true while it adds or
            // removes rows and columns in dependent models.
            get
            {
                return isRecalcPending;
            }
        }
        internal FarPoint.Win.Spread.Model.ISheetDataModel RowHeaderDataModel
        {
            get
            {
                return rowHeaderModel;
            }
            // A null value is replaced by a default model with dataModel.RowCount rows and one
            // column. When not freezing and both models are SubDefaultSheetDataModel, the new
            // one's content is copied into the existing model. A SubDefault value from another
            // worksheet is copied into the existing or a new SubDefault model over this worksheet.
            // Anything else is installed directly, with row-header defaults applied unless it is
            // SubDefault. Header columns are then added or removed by the count difference; for
            // example, going from 1 to 3 columns calls OnAddRowHeaderColumns(1, 2).
            set
            {
                if (value == null)
                    value = new FarPoint.Win.Spread.Model.DefaultSheetDataModel(dataModel.RowCount, 1);

                int newRowHeaderColCount = value.ColumnCount;
                int oldRowHeaderColCount = rowHeaderModel.ColumnCount;

                rowHeaderModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
                FarPoint.Win.Spread.Model.SubDefaultSheetDataModel sdvDM = value as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                FarPoint.Win.Spread.Model.SubDefaultSheetDataModel rowHeaderDM = rowHeaderModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                if (!isFreezing && rowHeaderDM != null && sdvDM != null)
                {
                    rowHeaderDM.CopyFrom(sdvDM);
                }
                else if ((sdvDM != null) && (sdvDM._worksheet != worksheet))
                {
                    if (rowHeaderDM != null)
                        rowHeaderDM.CopyFrom(sdvDM);
                    else
                    {
                        rowHeaderDM = new FarPoint.Win.Spread.Model.SubDefaultSheetDataModel(worksheet.RowCount, worksheet.Columns.Count, worksheet, SelectionMode2.Multiple);
                        rowHeaderDM.CopyFrom(sdvDM);
                        rowHeaderModel = documentModels.RowHeaderDataModel2 = rowHeaderDM;
                    }
                }
                else
                {
                    rowHeaderModel = documentModels.RowHeaderDataModel2 = value;
                    if (!(value is FarPoint.Win.Spread.Model.SubDefaultSheetDataModel))
                    {
                        ApplyRowHeaderDefaults();
                    }
                }

                rowHeaderModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
                if (!isFreezing || isColumnBusy)
                {
                    if (newRowHeaderColCount > oldRowHeaderColCount)
                    {
                        OnAddRowHeaderColumns(oldRowHeaderColCount, (newRowHeaderColCount - oldRowHeaderColCount));
                    }
                    else if (newRowHeaderColCount < oldRowHeaderColCount)
                    {
                        OnRemoveRowHeaderColumns(newRowHeaderColCount, oldRowHeaderColCount - newRowHeaderColCount);
                    }
                }
                FirePropertyChanged("RowHeaderDataModel");

            }
        }
    }
}
