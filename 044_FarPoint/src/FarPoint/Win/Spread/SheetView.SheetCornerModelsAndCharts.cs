using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the logical layout of the spread.
    /// </summary>
    public partial class SheetView
        : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings,
        ISerializeStyles, ISerializeData, ISerializePresentation2,
        ISerializePresentation, System.Runtime.Serialization.ISerializable,
        System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport,
        ISerializeDrawing, System.ICloneable, IRangeGroupSupport, System.IDisposable,
        ISerializeSupport3, ISerializeStyles2, IImportState, System.ComponentModel.ICustomTypeDescriptor
    {
        #region SetSheetCornerModel

        /// <summary>
        /// Installs the given style model as the sheet corner style model, swaps the Changed
        /// handler from the old model to the new one, and raises a property change. When
        /// updateParent is false, the parent chains of the model are left exactly as the caller
        /// supplied them.
        /// </summary>
        private void SetSheetCornerStyleModel(FarPoint.Win.Spread.Model.ISheetStyleModel value, bool updateParent = true)
        {
            // Parent fixing happens before the assignment so that the incoming model already has a
            // complete inheritance chain when it becomes the current model.
            if (updateParent)
            {
                FarPoint.Win.Spread.Model.IParentStyleModelSupport isModel = value as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                if (isModel != null)
                {
                    // A model with no parent gets a corner style parent only when there is no
                    // owning RalraNo or the owner has a skin. Otherwise the parent stays null.
                    if (isModel.Parent == null)
                    {
                        if (RalraNo == null || RalraNo.Skin != null)
                        {
                            isModel.Parent = new SheetCornerStyleParent();
                        }
                    }
                    else
                    {
                        // The model already has a parent. The loop below walks to the last
                        // ancestor that supports parents, and that ancestor gets a
                        // DefaultStyleParent if its chain ends in null. This keeps style lookups
                        // from stopping partway up the chain.
                        FarPoint.Win.Spread.Model.IParentStyleModelSupport preModel = isModel.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                        if (preModel != null)
                        {
                            FarPoint.Win.Spread.Model.IParentStyleModelSupport model = preModel;
                            // The loop stops at the first Parent that does not implement
                            // IParentStyleModelSupport. At that point preModel holds the deepest
                            // ancestor that does.
                            while (model != null)
                            {
                                preModel = model;
                                model = preModel.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            }
                            if (preModel.Parent == null)
                            {
                                preModel.Parent = new DefaultStyleParent();
                            }
                        }
                    }

                }
            }

            // remove the event handler of the old SheetCornerStyleModel
            FilterStyleModel.Changed -= OnStyleModelChanged;

            // The same instance is stored both in FilterStyleModel and in the document models.
            // Readers of either location therefore see the same corner style model.
            this.FilterStyleModel = documentModels.SheetCornerStyleModel2 = value;

            //update named styles in case this slipped through the cracks
            if (NamedStyles != null && FilterStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport && namedStyles != null)
            {
                // The sheet's named styles are copied only when the model has none (null or an
                // empty collection). A model that already carries its own named styles keeps them.
                FarPoint.Win.Spread.Model.INamedStyleSupport sm = ((FarPoint.Win.Spread.Model.INamedStyleSupport)(this.FilterStyleModel));
                NamedStyleCollection ns = sm.NamedStyles;
                if (ns == null || ns.Count == 0)
                    sm.NamedStyles = NamedStyles;
            }

            // This second pass runs on FilterStyleModel after the assignment. A model that still
            // has no parent here gets a row header style parent, under the same skin condition as
            // the first pass.
            if (updateParent)
            {
                FarPoint.Win.Spread.Model.IParentStyleModelSupport isModel = this.FilterStyleModel as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                if (isModel != null)
                {
                    if (isModel.Parent == null)
                    {
                        if (RalraNo == null || RalraNo.Skin != null)
                        {
                            isModel.Parent = new RowHeaderStyleParent();
                        }
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.IParentStyleModelSupport preModel = isModel.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                        if (preModel != null)
                        {
                            FarPoint.Win.Spread.Model.IParentStyleModelSupport model = preModel;
                            while (model != null)
                            {
                                preModel = model;
                                model = preModel.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            }
                            if (preModel.Parent == null)
                            {
                                preModel.Parent = new DefaultStyleParent();
                            }
                        }
                    }

                }
            }

            // The corner style is refreshed before the Changed handler is reattached, so the
            // refresh itself does not raise OnStyleModelChanged.
            RefreshSheetCornerStyle();

            // add the event handler of the new SheetCornerStyleModel
            FilterStyleModel.Changed += OnStyleModelChanged;

            // Listeners are notified last, once the model, its named styles and its parents are
            // all in place.
            FirePropertyChanged("SheetCornerStyleModel");
        }
        #endregion

        #region SheetCorner data, span, axis, and style models
        /// <summary>
        /// Sets the SheetCornerDataModel.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetDataModel SheetCornerDataModel
        {
            get { return cornerModel; }
            // Replacing the corner data model also resizes the corner style and span models, and
            // the header models, by the difference in row and column counts.
            set
            {
                // A null corner data model is rejected before any state changes, so the current
                // model and its handler stay intact.
                if (value == null)
                {
                    throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullSheetCornerDataModel"));
                }

                // Both the new and the old counts are captured before the swap, because
                // cornerModel is overwritten below.
                int newRows = value.RowCount;
                int newCols = value.ColumnCount;
                int oldRows = cornerModel.RowCount;
                int oldCols = cornerModel.ColumnCount;

                // The handler is moved from the old model to the new one so that changes on the
                // replaced model no longer reach this sheet.
                cornerModel.Changed -= OnDataModelChanged;
                this.cornerModel = documentModels.SheetCornerDataModel2 = value;
                cornerModel.Changed += OnDataModelChanged;

                // The related models are resized unless the sheet is freezing. The exception is
                // when isColumnBusy is set, which forces the resize to run even during freezing.
                if ((!isFreezing) || isColumnBusy)
                {
                    // Rows are added or removed at the old end. For example, going from 3 rows to
                    // 5 calls ModelAddRows(3, 2), and going from 5 rows to 3 calls
                    // ModelRemoveRows(3, 2).
                    if (newRows > oldRows)
                        ModelAddRows(oldRows, (newRows - oldRows));
                    else if (newRows < oldRows)
                        ModelRemoveRows(newRows, (oldRows - newRows));

                    // Columns follow the same rule as rows. For example, going from 4 columns to 2
                    // calls ModelRemoveColumns(2, 2).
                    if (newCols > oldCols)
                        ModelAddColumns(oldCols, (newCols - oldCols));
                    else if (newCols < oldCols)
                        ModelRemoveColumns(newCols, (oldCols - newCols));
                }

                FirePropertyChanged("SheetCornerDataModel");
            }
        }
        /// <summary>
        /// Sets the SheetCornerSpanModel.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetSpanModel SheetCornerSpanModel
        {
            // The setter assumes the current span model is not null, because it detaches the
            // handler from the old model first. It does not check value for null, so a null value
            // fails at the handler reattach after the field has already been replaced.
            get { return extraSpanModelD; }
            set
            {

                // remove the event handler of the old SheetCornerSpanModel
                extraSpanModelD.Changed -= OnSpanModelChanged;
                // The same instance is stored in extraSpanModelD and in the document models.
                extraSpanModelD = documentModels.SheetCornerSpanModel2 = value;
                // add the event handler of the new SheetCornerSpanModel
                extraSpanModelD.Changed += OnSpanModelChanged;
                FirePropertyChanged("SheetCornerSpanModel");
            }
        }
        /// <summary>
        /// Sets the SheetCornerRowAxisModel.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel SheetCornerRowAxisModel
        {
            // The corner shares its row axis with the column header. Assigning this property
            // replaces ColumnHeaderRowAxisModel.
            get { return ColumnHeaderRowAxisModel; }
            set { ColumnHeaderRowAxisModel = value; }
        }
        /// <summary>
        /// Sets the SheetCornerColumnAxisModel.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel SheetCornerColumnAxisModel
        {
            // The corner shares its column axis with the row header. Assigning this property
            // replaces RowHeaderColumnAxisModel.
            get { return RowHeaderColumnAxisModel; }
            set { RowHeaderColumnAxisModel = value; }
        }
        #endregion

        #region Sparkline
        /// <summary>
        /// sheet is left untouched when parent is null. A non-null parent must be a SpreadChart, or
        /// the cast throws InvalidCastException.
        /// </summary>
        internal void GetSheetView(ref SheetView sheet, ElementWindowless parent)
        {
            if (parent != null)
            {
                // This is a direct cast rather than "as", so callers should check the parent with
                // IsSpreadChart first.
                var spreadChart = (FarPoint.Win.Spread.Chart.SpreadChart)parent;
                sheet = spreadChart.SheetView;
            }
        }

        internal bool IsSpreadChart(object parent)
        {
            return parent != null && parent is FarPoint.Win.Spread.Chart.SpreadChart;
        }

        /// <summary>
        /// Despite its name, the argument is assigned straight into suspendAutoUpdate. Passing true
        /// therefore suspends updates on every chart.
        /// </summary>
        internal void ChangeChartBehavior(bool autoUpdate)
        {
            // This reads the chartList field directly, which stays null until Charts is first
            // read, so a null list is skipped.
            if (this.chartList == null)
                return;
            foreach (var chart in this.chartList)
            {
                chart.suspendAutoUpdate = autoUpdate;
            }
        }
        #endregion

        /// <summary>
        /// The method returns true whenever the sheet has any charts. The charts are detached and
        /// removed from the designer container only in design mode. At run time nothing is removed,
        /// yet true is still returned.
        /// </summary>
        bool RemoveChartsFromSheet()
        {
            if (this.Charts != null && this.Charts.Count > 0)
            {
                // The loop iterates backwards because removing a chart from the container can also
                // shrink Charts. Counting down keeps the remaining indexes valid.
                if (this.Site != null && this.Site.DesignMode)
                {
                    // delete all charts on design-mode
                    for (int i = this.Charts.Count - 1; i >= 0; i--)
                    {
                        FarPoint.Win.Spread.Chart.SpreadChart chart = this.Charts[i];
                        // The chart is detached from this sheet before its removal from the
                        // container.
                        chart.SheetView = null;
                        Site.Container.Remove(chart);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the layout of every chart on the given sheet for the affected range, passing
        /// this sheet as the source. Intermediate layout passes are suppressed during the update.
        /// </summary>
        void InvalidateCharts(SheetView sheet, int row, int column, int rowCount, int columnCount, bool forceUpdateChartData)
        {
            if (sheet.Charts != null && sheet.Charts.Count > 0)
            {
                foreach (var chart in sheet.Charts)
                {
                    // The chart's own suspension state is saved and restored, so an already
                    // suspended chart stays suspended afterwards.
                    bool isLayoutSuspended = chart.isLayoutSuspended;
                    chart.isLayoutSuspended = true;
                    chart.UpdateLayoutForSheet(this, row, column, rowCount, columnCount, forceUpdateChartData);
                    chart.isLayoutSuspended = isLayoutSuspended;
                }
            }
        }

        /// <summary>
        /// Passing -1 for the row, column and counts, with a forced data update, asks each chart to
        /// relayout over its whole range.
        /// </summary>
        internal void ClearSheetViewsInCharts()
        {
            if (this.chartList != null && this.chartList.Count > 0)
            {
                foreach (var chart in this.chartList)
                {
                    chart.UpdateLayoutAll(-1, -1, -1, -1, true);
                }
            }
        }

        #region ModelAdds and ModelRemoves

        /// <summary>
        /// Inserts rows into the corner style and span models. Unless the sheet is freezing, the
        /// rows are also inserted into the column header model.
        /// </summary>
        private void ModelAddRows(int row, int count)
        {
            if (FilterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)FilterStyleModel).AddRows(row, count);
            }

            if (extraSpanModelD is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)extraSpanModelD).AddRows(row, count);
            }

            // The column header model gets the inserted rows only when a row count change is not
            // already in progress, which prevents inserting them twice. isRowHeaderVisible is
            // raised as a guard flag around the call and always reset to false afterwards.
            if (!this.isFreezing)
            {
                this.isRowHeaderVisible = true;
                if (!this.IsSettingRowCount)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)columnHeaderModel).AddRows(row, count);
                }
                this.isRowHeaderVisible = false;
            }
        }

        /// <summary>
        /// This is the column counterpart of ModelAddRows. Columns go into the row header model,
        /// guarded by columnHeaderSuspended and skipped while IsSettingColumnCount is set.
        /// </summary>
        private void ModelAddColumns(int column, int count)
        {
            if (FilterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)FilterStyleModel).AddColumns(column, count);
            }

            if (extraSpanModelD is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)extraSpanModelD).AddColumns(column, count);
            }

            if (!this.isFreezing)
            {
                this.columnHeaderSuspended = true;
                if (!this.IsSettingColumnCount)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)rowHeaderModel).AddColumns(column, count);
                }
                this.columnHeaderSuspended = false;
            }
        }

        /// <summary>
        /// Removal touches the row header model first and the corner style and span models second,
        /// which is the reverse of the order in the add methods.
        /// </summary>
        private void ModelRemoveColumns(int column, int countToRemove)
        {
            if (!this.isFreezing)
            {
                // isScrollable is raised as a guard flag around the header removal and always
                // reset to false afterwards. The header removal is skipped while
                // columnHeaderRemoving is set.
                this.isScrollable = true;
                if (!this.columnHeaderRemoving)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)rowHeaderModel).RemoveColumns(column, countToRemove);
                }
                this.isScrollable = false;
            }

            if (FilterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)FilterStyleModel).RemoveColumns(column, countToRemove);
            }

            if (extraSpanModelD is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)extraSpanModelD).RemoveColumns(column, countToRemove);
            }
        }

        /// <summary>
        /// Removes rows from the column header model first, unless the sheet is freezing or
        /// isFiltered is set. The rows are then removed from the corner style and span models.
        /// </summary>
        private void ModelRemoveRows(int row, int countToRemove)
        {
            if (!this.isFreezing)
            {
                // isGridVisible serves as the guard flag around the header removal and is reset to
                // false afterwards.
                this.isGridVisible = true;
                if (!this.isFiltered)
                {
                    ((FarPoint.Win.Spread.Model.IRangeSupport)columnHeaderModel).RemoveRows(row, countToRemove);
                }
                this.isGridVisible = false;
            }

            if (FilterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)FilterStyleModel).RemoveRows(row, countToRemove);
            }

            if (extraSpanModelD is FarPoint.Win.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Win.Spread.Model.IRangeSupport)extraSpanModelD).RemoveRows(row, countToRemove);
            }
        }
        #endregion

        #region AutoUpdateChartData

        /// <summary>
        /// Suspends automatically updating chart data in sheetview and chart shapes
        /// </summary>
        public void SuspendAutoUpdateChartData()
        {
            // Only a flag is set here. No charts are touched until ResumeAutoUpdateChartData runs.
            isHeaderVisibilityChanged = true;
        }

        /// <summary>
        /// Resume automatically updating chart data in sheetview and chart shapes and updates the data
        /// </summary>
        public void ResumeAutoUpdateChartData()
        {
            // Resuming clears the flag and then refreshes the data of every chart once. Reading
            // Charts creates the collection if needed, so this call is valid on a sheet that has
            // no charts.
            isHeaderVisibilityChanged = false;
            foreach (var chart in Charts)
            {
                chart.UpdateChartData();
            }
        }
        #endregion

        /// <summary>
        /// Gets or set the value of whether remove chart from sheetview.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IgnoreRemoveChartFromSheetView
        {
            // This property is backed by isSheetVisible, so both names read and write the same
            // field.
            get
            {
                return this.isSheetVisible;
            }
            set
            {
                this.isSheetVisible = value;
            }
        }

        /// <summary>
        /// Raises the RemovedFromSpread event.
        /// </summary>
        /// <remarks>This method is automatically called when the SheetView object is removed from the <see cref="FarPoint.Win.Spread.SheetViewCollection"/> in an RalraNo control.
        /// </remarks>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public void FireRemovedFromSpread()
        {
            // The registered views are cleared before the event is raised, so handlers see the
            // sheet with no views attached.
            if (SpreadViews != null)
                SpreadViews.Clear();
            this.OnRemovedFromSpread(new ModelEventArgs(ResizeMode.Fixed));
        }
        /// <summary>
        /// Raises the RemovedFromSpread event.
        /// </summary>
        /// <param name="e">A ModelEventArgs containing the event data.</param>
        /// <remarks>This method is automatically called when the SheetView object is removed from the <see cref="FarPoint.Win.Spread.SheetViewCollection"/> in an RalraNo control.
        /// </remarks>
        internal void OnRemovedFromSpread(ModelEventArgs e)
        {
            // Raising the event with no subscribers does nothing.
            if (this.removedFromSpreadHandler != null)
            {
                this.removedFromSpreadHandler(this, e);
            }
        }

        #region Charts
        /// <summary>
        /// Gets the collection of SpreadCharts on the sheet.
        /// </summary>
        [FpDescription("SheetView.Charts"),
        MergableProperty(false),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Editor(typeof(FarPoint.Win.Spread.Design.SpreadChartCollectionEditor), typeof(System.Drawing.Design.UITypeEditor)),
        FpCategory("CategoryCharts")]
        public FarPoint.Win.Spread.Chart.SpreadChartCollection Charts
        {
            get
            {
                // The collection is created on first access. As a result, Charts is never null,
                // while the chartList field may be null.
                if (this.chartList == null)
                {
                    this.chartList = new FarPoint.Win.Spread.Chart.SpreadChartCollection(this);
                }
                return (FarPoint.Win.Spread.Chart.SpreadChartCollection)this.chartList;
            }
        }

        /// <summary>
        /// Gets a chart at the specified index from charts collection.
        /// </summary>
        /// <param name="index">The index of chart.</param>
        /// <returns>A SpreadChart object for the specified index</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FarPoint.Win.Spread.Chart.SpreadChart GetChart(int index)
        {
            // An out of range index throws from the collection indexer.
            return this.Charts[index];
        }

        /// <summary>
        /// Used to determine Charts serialization visibility on design-mode.
        /// </summary>
        /// <returns>Returns true if the charts collection has elements otherwise false.</returns>
        private bool ShouldSerializeCharts()
        {
            // Checking the field rather than the Charts property means that designer serialization
            // does not create an empty collection.
            if (this.chartList != null && this.chartList.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Disposes this SheetView's Charts collection.
        /// </summary>
        void DisposeCharts()
        {
            // Both suspend flags are set before each chart is disposed, so disposal does not
            // trigger data updates or refreshes.
            if (this.chartList != null)
            {
                foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in this.chartList)
                {
                    chart.suspendAutoUpdate = true;
                    chart.suspendRefresh = true;
                    chart.Dispose();
                }
                this.chartList.Clear();
            }
            // The field is reset to null. The next read of Charts then builds a new, empty
            // collection.
            this.chartList = null;
        }
        #endregion

        /// <summary>
        /// Builds a copy of the sparkline at the given cell, held in a cloned group that contains
        /// only this sparkline. GroupID records the hash of the source group so that pasted cells
        /// sharing a source can be regrouped. The method returns null when the cell has no
        /// sparkline.
        /// </summary>
        SparklineInfo GetSparklineInfo(int row, int column, bool cellRangeSyntax)
        {
            // The indexes are used as given, with no view to model mapping.
            int mRow = row;
            int mCol = column;

            SparklineInfo si = null;
            // get Sparkline object
            Sparkline s = GetSparkline(mRow, mCol);
            if (s != null)
            {
                RalraNo spread = this.GetFirstOwner();
                SpreadView sv = spread != null ? spread.GetRootWorkbook() : null;
                FarPoint.Win.Spread.Model.ReferenceStyle refStyle = this.ReferenceStyle;
                // When cellRangeSyntax is set, ReferenceStyle is switched to A1 only while the
                // clones are made, and restored at the end.
                if (cellRangeSyntax)
                {
                    this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                }
                var sg = s.Group;
                var set = s.Data;
                var sg1 = sg.CloneSetting();
                var set1 = (ISparkline)set.Clone();
                sg1.Add(set1);
                si = new SparklineInfo(sg1, set1);
                // CopyMode ends up true for an ordinary copy and false when cellRangeSyntax is
                // set.
                si.CopyMode = true;
                si.GroupID = sg.GetHashCode();
                if (cellRangeSyntax) si.CopyMode = false;
                if (cellRangeSyntax)
                    this.ReferenceStyle = refStyle;
            }
            return si;
        }

        /// <summary>
        /// Replaces the sparkline at a view cell with the one carried in ci. The hashtable maps the
        /// group ID of each source group to the hash of the group created here. Cells from the same
        /// source group pasted in one operation therefore land in a single group.
        /// </summary>
        void UpdateSparkline(int row, int column, CellInfo ci, System.Collections.Hashtable hashtable)
        {
            if (!this.EnsureSparklineSupport(false))
                return;


            // The view indexes are converted to model indexes, because the container is keyed by
            // model position.
            int mRow = GetModelRowFromViewRow(row);
            int mCol = GetModelColumnFromViewColumn(column);
            FarPoint.Win.Spread.Model.ReferenceStyle refStyle = this.ReferenceStyle;

            // Formula parsing stays suspended while sparklines are removed and added. The finally
            // block resumes it and restores ReferenceStyle even if an exception occurs.
            try
            {
                if (this.sparklineContainer is FarPoint.Win.Spread.Model.ISuspendFormulaParsing)
                {
                    ((FarPoint.Win.Spread.Model.ISuspendFormulaParsing)this.sparklineContainer).SuspendFormulaParsing();

                }

                // Any existing sparkline at the cell is removed first, so each cell holds at most
                // one sparkline.
                if (this.SparklineContainer.GetSparkline(mRow, mCol) != null) this.SparklineContainer.RemoveSparkline(mRow, mCol);
                if (ci.SparklineInfo != null)
                {
                    var si = ci.SparklineInfo;

                    // If this source group was already mapped earlier in the same operation, the
                    // mapped hash is used to find the group created then.
                    bool hasGroup = hashtable.ContainsKey(si.GroupID);
                    int groupID = hasGroup ? (int)hashtable[si.GroupID] : si.GroupID;
                    ISparklineGroup giOld = null;
                    for (int i = 0; i < this.SparklineContainer.Count; i++)
                    {
                        if (this.SparklineContainer[i].GetHashCode() == groupID)
                        {
                            giOld = this.SparklineContainer[i];
                            break;
                        }
                    }
                    // An existing group is reused when the info is not in copy mode, or when this
                    // source group was already mapped. Otherwise a new group is cloned from the
                    // source settings.
                    ISparklineGroup gi = giOld != null && (!si.CopyMode || hasGroup) ? giOld : ci.SparklineInfo.Group.CloneSetting();

                    foreach (var sparkline in si.Group)
                    {
                        var newSparkline = (ISparkline)sparkline.Clone();
                        // Each cloned sparkline is moved to the target cell before it is added to
                        // the group.
                        newSparkline.Row = mRow;
                        newSparkline.Column = mCol;
                        gi.Add(newSparkline);
                    }

                    // Excel style settings need a renderer. If the group has none, the source
                    // renderer is adopted.
                    if (gi.Renderer == null && si.Setting is ExcelSparklineSetting)
                        gi.Renderer = si.Renderer;

                    this.SparklineContainer.Add(gi);

                    // A mapping is recorded once per source group ID, so that later cells from the
                    // same source join this group.
                    if ((!hasGroup && giOld == null) || (giOld != null && ci.SparklineInfo.CopyMode == true || (!ci.SparklineInfo.CopyMode && gi.Count == 1))
                        && !hashtable.ContainsKey(si.GroupID))
                        hashtable.Add(si.GroupID, gi.GetHashCode());

                }
            }
            finally
            {
                if (this.sparklineContainer is FarPoint.Win.Spread.Model.ISuspendFormulaParsing)
                {
                    ((FarPoint.Win.Spread.Model.ISuspendFormulaParsing)this.sparklineContainer).ResumeFormulaParsing();
                }

                // ReferenceStyle is written back only if something changed it, which avoids a
                // needless property set.
                if (refStyle != this.ReferenceStyle)
                    this.ReferenceStyle = refStyle;
            }

        }

        #region AddChart methods
        /// <summary>
        /// Create a SpreadChart and add to sheetview.
        /// It include set the cell range, set the chart position and size, 
        /// and add chart to the chart collection in sheet view
        /// </summary>
        /// <param name="row">the row index in cell range, <remarks>This starts from 0 (zero)</remarks></param>
        /// <param name="column">the column index in cell range, <remarks>>This starts from 0 (zero)</remarks></param>
        /// <param name="seriesType">the type of chart series</param>
        /// <param name="width">the width of chart</param>
        /// <param name="height">the height of chart</param>
        /// <param name="x">the x of chart</param>
        /// <param name="y">the y of chart</param>
        /// <param name="viewType">the type of chart view</param>
        /// <param name="showLegend">a value <c>bool</c> indicating whether the legend area is visible on chart</param>
        /// <returns></returns>
        public FarPoint.Win.Spread.Chart.SpreadChart AddChart(int row, int column, System.Type seriesType, int width, int height, int x, int y, FarPoint.Win.Chart.ChartViewType viewType, bool showLegend)
        {
            // Charts cannot be added to a child sheet, and the data model must support names. Both
            // checks run before the range is detected.
            if (parentSheet != null)
                throw new System.NotSupportedException(SpreadResources.Strings.GetString("RalraNo.Chart.DataSourceFromChildSheetView"));
            if (!(this.dataModel is FarPoint.Win.Spread.Model.INameSupport))
                throw new Exception(SpreadResources.Strings.GetString("RalraNo.INameSupportDerivedTypeRequired"));

            // detect the cell range automatically
            FarPoint.Win.Spread.Chart.SpreadChartExtension chartExtension = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance;
            // When a data range can be detected around the cell, the chart is built from that
            // range. Otherwise an empty chart is created with only a series of the given type.
            var cellRange = chartExtension.DetectRangeForIndicator(this, row, column, seriesType);
            if (cellRange != null)
            {
                return AddChart(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, seriesType, width, height, x, y, viewType, showLegend);
            }

            FarPoint.Win.Spread.Chart.SpreadChart chart = AddChart(seriesType, viewType, x, y, width, height);
            if (showLegend) chartExtension.CreateDefaultLegendArea(chart);
            chartExtension.CreateDefaultLight(chart);
            return chart;
        }

        /// <summary>
        /// Add a SpreadChart to sheetview and return the SpreadChart object.
        /// It include set the cell range, set the chart position and size, 
        /// and add chart to the chart collection
        /// </summary>
        /// <param name="row">The start row of detecting the cell range in model</param>
        /// <param name="column">The start column of detecting the cell range in model</param>
        /// <param name="seriesType">The type of chart series</param>
        /// <param name="width">The width of chart</param>
        /// <param name="height">The height of chart</param>
        /// <param name="x">The x-axis</param>
        /// <param name="y">The y-axis</param>
        /// <returns></returns>
        public FarPoint.Win.Spread.Chart.SpreadChart AddChart(int row, int column, System.Type seriesType, int width, int height, int x, int y)
        {
            // Series types derived from XYZSurfaceSeries get a surface view. All other types get a
            // rectangular view, and the legend is shown.
            return AddChart(row, column, seriesType, width, height, x, y, typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(seriesType) ? FarPoint.Win.Chart.ChartViewType.Surface : FarPoint.Win.Chart.ChartViewType.Rectangular, true);
        }

        /// <summary>
        /// Creates the chart at the given position and size and adds it to Charts. A null series
        /// type leaves the chart with no series.
        /// </summary>
        FarPoint.Win.Spread.Chart.SpreadChart AddChart(System.Type seriesType, FarPoint.Win.Chart.ChartViewType viewType, int x, int y, int width, int height)
        {
            FarPoint.Win.Spread.Chart.SpreadChart chart = new FarPoint.Win.Spread.Chart.SpreadChart();
            chart.ViewType = viewType;
            if (seriesType != null)
                chart.SetLastModifiedSeries(FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance.CreateSeries(seriesType));
            chart.Rectangle = new System.Drawing.Rectangle(x, y, width, height);
            Charts.AddInternal(chart);
            return chart;
        }
        FarPoint.Win.Spread.Chart.SpreadChart AddChart(int row, int column, int rowCount, int columnCount, System.Type seriesType, int width, int height, int x, int y, FarPoint.Win.Chart.ChartViewType viewType, bool showLegend)
        {
            if (parentSheet != null)
                throw new System.NotSupportedException(SpreadResources.Strings.GetString("RalraNo.Chart.DataSourceFromChildSheetView"));
            if (!(this.dataModel is FarPoint.Win.Spread.Model.INameSupport))
                throw new Exception(SpreadResources.Strings.GetString("RalraNo.INameSupportDerivedTypeRequired"));

            // create chart
            FarPoint.Win.Spread.Chart.SpreadChart chart = AddChart(seriesType, viewType, x, y, width, height);

            // create series and chart area
            FarPoint.Win.Spread.Chart.SpreadChartExtension chartExtension = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance;
            // A series is created here even though the base AddChart has already set one from the
            // same type. The last assignment wins.
            chart.SetLastModifiedSeries(chartExtension.CreateSeries(seriesType));
            FarPoint.Win.Spread.Model.CellRange cellLabelsRange;
            FarPoint.Win.Spread.Model.CellRange cellValuesRange;
            FarPoint.Win.Spread.Model.CellRange cellNamesRange;
            chartExtension.DetectRangesForIndicator(this, row, column, rowCount, columnCount, seriesType, out cellLabelsRange, out cellValuesRange, out cellNamesRange);
            // The chart is filled from cell ranges, and optionally given a legend, only when a
            // names range is detected. Otherwise it keeps only its empty series.
            if (cellNamesRange != null)
            {
                if (showLegend)
                    chartExtension.CreateDefaultLegendArea(chart);
                chart.GenerateFromCellRanges(this, cellValuesRange, cellLabelsRange, cellNamesRange, true);
            }
            chartExtension.CreateDefaultLight(chart);
            return chart;
        }

        /// <summary>
        /// Add a spread chart by specifying cell ranges.
        /// </summary>
        /// <param name="cellRanges">cell ranges which represent values</param>
        /// <param name="seriesType">the type of chart series</param>
        /// <param name="width">the width of chart</param>
        /// <param name="height">the height of chart</param>
        /// <param name="x">the x of chart</param>
        /// <param name="y">the y of chart</param>
        /// <param name="viewType">the type of chart view</param>
        /// <param name="showLegend">a value <c>bool</c> indicating whether the legend area is visible on chart</param>
        /// <returns></returns>
        public FarPoint.Win.Spread.Chart.SpreadChart AddChart(FarPoint.Win.Spread.Model.CellRange[] cellRanges, System.Type seriesType, int width, int height, int x, int y, FarPoint.Win.Chart.ChartViewType viewType, bool showLegend)
        {
            if (parentSheet != null)
                throw new System.NotSupportedException(SpreadResources.Strings.GetString("RalraNo.Chart.DataSourceFromChildSheetView"));
            if (!(this.dataModel is FarPoint.Win.Spread.Model.INameSupport))
                throw new Exception(SpreadResources.Strings.GetString("RalraNo.INameSupportDerivedTypeRequired"));
            // The error messages name the parameter "cellRange", while the argument is named
            // cellRanges.
            if (cellRanges == null)
                throw new System.ArgumentNullException("cellRange");
            if (cellRanges.Length == 0)
                throw new System.ArgumentException(SpreadResources.Strings.GetString("RalraNo.EmptyCellRange"), "cellRange");

            FarPoint.Win.Spread.Chart.SpreadChartExtension extension = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance;
            System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> trimCellRangeList = new System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange>();
            foreach (FarPoint.Win.Spread.Model.CellRange cellRange in cellRanges)
            {
                FarPoint.Win.Spread.Chart.SheetCellRange newCellRange = new FarPoint.Win.Spread.Chart.SheetCellRange(this, cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                // Each range is converted to a sheet reference and then trimmed. A trimmed range
                // is kept only if it still has area and is not a single empty cell.
                newCellRange = newCellRange.ToReference();
                // trim the cell range
                int row = newCellRange.Row;
                int column = newCellRange.Column;
                int rowCount = newCellRange.RowCount;
                int columnCount = newCellRange.ColumnCount;
                extension.TrimCellRange(newCellRange.SheetView, ref row, ref column, ref rowCount, ref columnCount);
                newCellRange.Row = row;
                newCellRange.Column = column;
                newCellRange.RowCount = rowCount;
                newCellRange.ColumnCount = columnCount;

                if (newCellRange.RowCount > 0 && newCellRange.ColumnCount > 0)
                {
                    if ((newCellRange.RowCount > 1 || newCellRange.ColumnCount > 1) || (!extension.IsEmptyCell(this, newCellRange.Row, newCellRange.Column)))
                        trimCellRangeList.Add(newCellRange);
                }
            }
            // If trimming discards every range, the chart falls back to the untrimmed first range,
            // so a chart is still created.
            if (trimCellRangeList.Count == 0)
            {
                FarPoint.Win.Spread.Model.CellRange oldCellRange = cellRanges[0];
                FarPoint.Win.Spread.Chart.SheetCellRange newCellRange = new FarPoint.Win.Spread.Chart.SheetCellRange(this, oldCellRange.Row, oldCellRange.Column, oldCellRange.RowCount, oldCellRange.ColumnCount);
                newCellRange = newCellRange.ToReference();
                cellRanges = new FarPoint.Win.Spread.Model.CellRange[] { newCellRange };
            }
            else
            {
                cellRanges = trimCellRangeList.ToArray();
            }
            // The first range creates the chart. Any further ranges are added as extra series
            // starting at index 1.
            FarPoint.Win.Spread.Chart.SpreadChart chart = AddChart(cellRanges[0], seriesType, width, height, x, y, viewType, showLegend);
            // add other series
            if (cellRanges.Length > 1)
            {
                extension.UpdateChartFromCellRanges(chart, this, cellRanges[0], cellRanges, 1);
            }
            return chart;
        }

        /// <summary>
        /// Add a spread chart by specifying cell ranges.
        /// </summary>
        /// <param name="cellRanges">cell ranges which represent values</param>
        /// <param name="seriesType">the type of chart series</param>
        /// <param name="width">the width of chart</param>
        /// <param name="height">the height of chart</param>
        /// <param name="x">the x of chart</param>
        /// <param name="y">the y of chart</param>
        /// <returns></returns>
        public FarPoint.Win.Spread.Chart.SpreadChart AddChart(FarPoint.Win.Spread.Model.CellRange[] cellRanges, System.Type seriesType, int width, int height, int x, int y)
        {
            return AddChart(cellRanges, seriesType, width, height, x, y, typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(seriesType) ? FarPoint.Win.Chart.ChartViewType.Surface : FarPoint.Win.Chart.ChartViewType.Rectangular, true);
        }

        /// <summary>
        /// Add a spread chart by specifying cell ranges.
        /// </summary>
        /// <param name="cellRange">the cell ranges which represent values</param>
        /// <param name="seriesType">the type of chart series</param>
        /// <param name="width">the width of chart</param>
        /// <param name="height">the height of chart</param>
        /// <param name="x">the x of chart</param>
        /// <param name="y">the y of chart</param>
        /// <param name="viewType">the type of chart view</param>
        /// <param name="showLegend">a value <c>bool</c> indicating whether the legend area is visible on chart</param>
        /// <returns></returns>
        public FarPoint.Win.Spread.Chart.SpreadChart AddChart(FarPoint.Win.Spread.Model.CellRange cellRange, System.Type seriesType, int width, int height, int x, int y, FarPoint.Win.Chart.ChartViewType viewType, bool showLegend)
        {
            return AddChart(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, seriesType, width, height, x, y, viewType, showLegend);
        }

        /// <summary>
        /// Add a spread chart by specifying cell range.
        /// </summary>
        /// <param name="cellRange">the cell range which represent values</param>
        /// <param name="seriesType">the type of chart series</param>
        /// <param name="width">the width of chart</param>
        /// <param name="height">the height of chart</param>
        /// <param name="x">the x of chart</param>
        /// <param name="y">the y of chart</param>
        /// <returns></returns>
        public FarPoint.Win.Spread.Chart.SpreadChart AddChart(FarPoint.Win.Spread.Model.CellRange cellRange, System.Type seriesType, int width, int height, int x, int y)
        {
            return AddChart(cellRange, seriesType, width, height, x, y, typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(seriesType) ? FarPoint.Win.Chart.ChartViewType.Surface : FarPoint.Win.Chart.ChartViewType.Rectangular, true);
        }
        #endregion

        /// <summary>
        /// The field named cachedRowCount actually stores the active row index. It is refreshed on
        /// every read and clamped to 0 when there is no active row but the sheet has rows.
        /// </summary>
        internal int activeRow
        {
            get
            {
                this.worksheet.View.GetActiveCell(out this.cachedRowCount, out this.cachedColumnIndex);
                if (this.cachedRowCount < 0 && this.worksheet.RowCount > 0) this.cachedRowCount = 0;
                return this.cachedRowCount;
            }
        }

        internal int activeColumn
        {
            get
            {
                int dummy;
                // Only the column is kept here. The row output is discarded.
                this.worksheet.View.GetActiveCell(out dummy, out this.cachedColumnIndex);
                if (this.cachedColumnIndex < 0 && this.worksheet.ColumnCount > 0) this.cachedColumnIndex = 0;
                return this.cachedColumnIndex;
            }
        }

        /// <summary>
        /// Gets or sets the image displayed in the background of the cell area of the spread.
        /// </summary>
        [FpDescription("SheetView.BackgroundImage"),
        DefaultValue(null), EditorAttribute("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
        TypeConverterAttribute(typeof(FarPoint.Win.FpImageConverter)),
        Category("Appearance")]
        public System.Drawing.Image BackgroundImage
        {
            get
            {
                // The converted System.Drawing image is cached in Data2 on first read, so later
                // reads return the same Image instance without decoding again.
                GrapeCity.Drawing.Image gcBgImage = worksheet.BackgroundImage;
                if (gcBgImage != null)
                {
                    System.IO.Stream backStm = null;
                    ImageStreamConverter reader = (ImageStreamConverter)gcBgImage.Data2;
                    if (reader == null)
                    {
                        backStm = gcBgImage.Data;
                        // Image.FromStream requires the stream to stay open for the lifetime of
                        // the image, so the stream is not disposed here.
                        System.Drawing.Image bgImage = System.Drawing.Image.FromStream(backStm);
                        reader = new ImageStreamConverter(bgImage);
                        gcBgImage.Data2 = reader;
                    }
                    return reader.Image;
                }
                else
                    return null;
            }
            set
            {
                // After the image is stored, the property change is raised, the property array is
                // recorded, and the cached sheet style is cleared so the next paint picks up the
                // change.
                SetBackgroundImageImp(value);
                FirePropertyChanged("BackgroundImage");
                UpdatePropArray("BackgroundImage", this.BackgroundImage);
                worksheet.ClearCachedSheetStyle(false);
            }
        }

        /// <summary>
        /// Updates the worksheet background in place. Assigning null removes the picture, and
        /// assigning an image where none existed creates a new picture with the image's MIME type.
        /// </summary>
        internal void SetBackgroundImageImp(System.Drawing.Image value)
        {
            GrapeCity.Drawing.Image gcBgImage = worksheet.BackgroundImage;
            if (gcBgImage != null) // has BackgroundImage
            {
                ImageStreamConverter backImage = (ImageStreamConverter)gcBgImage.Data2;
                // Setting null while no converter is cached leaves the existing worksheet picture
                // unchanged.
                if (backImage == null)
                {
                    if (value != null)
                    {
                        gcBgImage.Data2 = new ImageStreamConverter(value);
                    }
                }
                else if (value == null) // value is null
                    worksheet.SetBackgroundPicture((System.IO.Stream)null, null);
                else // Change back image.
                    backImage.Image = value;
            }
            else if (value != null)
            {
                ImageStreamConverter backImage = new ImageStreamConverter(value);
                worksheet.SetBackgroundPicture(backImage, backImage.MimeType);
            }
        }

        /// <summary>
        /// Gets or sets the layout of the background image displayed in the cell area of the sheet.
        /// </summary>
        [FpDescription("SheetView.BackgroundImageLayout"),
        DefaultValue(ImageLayout.Tile),
        Category("Appearance")]
        public ImageLayout BackgroundImageLayout
        {
            get { return this.backgroundImageLayout; }
            set
            {
                this.backgroundImageLayout = value;
                FirePropertyChanged("BackgroundImageLayout");
                UpdatePropArray("BackgroundImageLayout", this.BackgroundImageLayout);
            }
        }

        #region Data member
        /// <summary>
        /// The new sheet shows headers, one header row and column, numbered row headers and
        /// lettered column headers, 40 rows and 10 columns, and tiled backgrounds.
        /// </summary>
        System.Collections.Hashtable deserializedValues = new System.Collections.Hashtable();
        internal bool showRowHeaders = true;
        internal bool showColumnHeaders = true;
        internal bool showVerticalGridlines = true;
        private int columnHeaderRows = 1;
        private int rowHeaderColumns = 1;
        private HeaderAutoText rowHeaderAutoText = HeaderAutoText.Numbers;
        private HeaderAutoText columnHeaderAutoText = HeaderAutoText.Letters;
        private int rowHeaderAutoTextIndex = -1;
        private SparseArray2 rowFlags = new SparseArray2();
        [NonSerialized]
        private System.Collections.ArrayList childViews = new System.Collections.ArrayList();
        private int headerRowSpan = 1;
        private int headerColumnSpan = 1;
        internal bool allowDragDrop = true;
        private RangeGroupButtonStyle rangeGroupButtonStyle = RangeGroupButtonStyle.System;
        private System.Drawing.Color rangeGroupBackgroundColor = System.Drawing.SystemColors.Control;
        private bool expandable = true;
        private System.Collections.Generic.Dictionary<int, float> cachedColumnWidths = new System.Collections.Generic.Dictionary<int, float>();
        private System.Collections.Generic.Dictionary<int, float> cachedPrintValues = new System.Collections.Generic.Dictionary<int, float>();
        private System.Collections.Generic.Dictionary<int, int> rowGroupLevels = new System.Collections.Generic.Dictionary<int, int>();
        private System.Collections.Generic.Dictionary<int, int> columnGroupLevels = new System.Collections.Generic.Dictionary<int, int>();
        private ImageLayout backgroundImageLayout = ImageLayout.Tile;
        internal int lastDesignIndex = -1;
        internal float minZoomFactor = 0.1f;
        System.Collections.Generic.List<FarPoint.Win.Spread.Model.ITableRange> tableRanges = new System.Collections.Generic.List<FarPoint.Win.Spread.Model.ITableRange>();

        private bool allowFilter = true;
        private int defaultRowCount = 40;
        private int defaultColumnCount = 10;
        private System.Drawing.Color defaultChartBackColor = System.Drawing.Color.AntiqueWhite;
        private int defaultGroupLevel = 4;
        GroupInfoCollection groupInfos = new GroupInfoCollection();
        internal bool isInitializing = true;

        int lastSelectedRow = -1;
        int lastSelectedColumn = -1;
        int anchorRow = -1;
        int anchorColumn = -1;
        int dragStartRow = -1;
        StyleInfo defaultStyleInfo2 = new StyleInfo();
        int dragStartColumn = -1;
        #endregion

        #region Constructor and Finalize
        /// <overload>Initializes a new instance of the <see cref="SheetView"/> class.</overload>
        /// <summary>
        /// Initializes a new instance of the <see cref="SheetView"/> class with an <see cref="ISheetViewInitializer"/>.
        /// </summary>
        /// <param name="initializer">The <see cref="ISheetViewInitializer"/> object.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SheetView(ISheetViewInitializer initializer)
        {
            // With an initializer, setup is left entirely to it. Without one, the sheet gets the
            // same default setup as the parameterless constructor, except that no default named
            // style is created.
            spreadViews = new System.Collections.ArrayList();
            if (initializer != null)
            {
                initializer.Initialize(this);
            }
            else
            {
                SetSheet(null, false, null, false, true);
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SheetView"/> class.
        /// </summary>
        public SheetView()
        {
            defaultStyleInfo = new SheetNamedStyle(this);
            spreadViews = new System.Collections.ArrayList();
            SetSheet(null, false, null, false, true);
        }
        /// <summary>
        /// Finalizes the instance.
        /// </summary>
        ~SheetView()
        {
            // The finalizer passes false, so managed resources are not released from the finalizer
            // thread.
            Dispose(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetView"/> class with a specified name.
        /// </summary>
        /// <param name="name">The name assigned to the <see cref="DataModel"/> and <see cref="SheetView"/>.</param>
        public SheetView(string name)
        {
            defaultStyleInfo = new SheetNamedStyle(this);
            spreadViews = new System.Collections.ArrayList();
            SetSheet(null, false, name, false, true);
            // The name is also copied into the data model when the model supports names.
            if (this.dataModel is FarPoint.Win.Spread.Model.INameSupport)
            {
                ((FarPoint.Win.Spread.Model.INameSupport)this.dataModel).Name = name;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SheetView"/> class by using a <see cref="FarPoint.Win.Spread.DataModel.SheetDataModel"/> object.
        /// </summary>
        /// <param name="dataModel">The data model.</param>
        public SheetView(FarPoint.Win.Spread.Model.ISheetDataModel dataModel)
            : this(dataModel, (NamedStyleCollection)null)
        {
        }

        /// <overload>Initializes a new instance of the <see cref="SheetView"/> class.</overload>
        /// <summary>
        /// Initializes a new instance of the <see cref="SheetView"/> class by using a <see cref="FarPoint.Win.Spread.DataModel.SheetDataModel"/> object.
        /// </summary>
        /// <param name="dataModel">The data model.</param>
        /// <param name="namedStyles">The named styles collection.</param> 
        public SheetView(FarPoint.Win.Spread.Model.ISheetDataModel dataModel, NamedStyleCollection namedStyles)
        {
            // Named styles are assigned before the data model, so the model is attached to a sheet
            // whose styles are already in place. A null data model keeps the default model.
            spreadViews = new System.Collections.ArrayList();
            SetSheet(null, false, null, false, true);

            // assign named styles collection
            NamedStyles = namedStyles;

            // set data model
            if (dataModel != null) DataModel = dataModel;
        }
        #endregion Constructor and Finalize
    }
}
