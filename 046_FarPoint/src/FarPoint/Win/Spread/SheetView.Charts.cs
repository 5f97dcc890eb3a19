/*
 * Keeps the sheet-corner models, the charts, the sparkline copy data and the background picture of
 * a sheet view, together with the sheet's starting field values and its constructors. Setting a
 * corner model detaches the Changed handler from the old model and stores the new model both in a
 * field and in documentModels. It then attaches the handler to the new model and raises a
 * property-changed notification. Charts go through a collection that is created when first needed,
 * with SpreadChartExtension finding the data ranges. Sparklines are copied in two steps:
 * CloneSparklineInfo captures a cell's sparkline, and ApplySparklineInfo places it again, using a
 * table of group IDs so that pasted cells stay together in one group.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using Rectangle = System.Drawing.Rectangle;
using Color = System.Drawing.Color;
using DaSet = System.Data.DataSet;
using DaDataTable = System.Data.DataTable;
using DaDataView = System.Data.DataView;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        #region Model

        /// <summary>
        /// RowHeaderとColumnHeaderのdefaultの交差点に相当するCellのModelを返します。保持しているModelはSkinの影響を受けないので、
        /// SheetView.Cells[-1,-1]とは異なります。
        /// </summary>
        internal Model.ISheetStyleModel SheetCornerStyleModel
        {
            // Returns the stored model as it is; the setter goes through ApplyStyleModel, which
            // may attach parent models to the value before storing it.
            get
            {
                return styleModel2;
            }
            set
            {
                ApplyStyleModel(value);
            }
        }

        /// <summary>
        /// When cloned is true, makes sure the model's chain of parent style models ends in a
        /// fallback parent. A model with an empty parent slot gets a default corner parent, but
        /// only when there is no owning control or that control has a Skin. A model that already
        /// has a parent is followed up the chain through each IParentStyleModelSupport parent, and
        /// the last one gets a DefaultParent if its slot is empty. When cloned is false, the model
        /// is stored without changing its parents.
        /// </summary>
        void ApplyStyleModel(Model.ISheetStyleModel styleModel, bool cloned = true)
        {
            Model.IParentStyleModelSupport top;
            if (cloned)
            {
                top = styleModel as Model.IParentStyleModelSupport;
                if (top != null)
                {
                    if (top.Parent == null)
                    {
                        if (RalraNo == null || RalraNo.Skin != null)
                        {
                            top.Parent = new DefaultCornerStyleModel();
                        }
                    }
                    else
                    {
                        // The chain is walked only when the direct parent itself supports parents;
                        // a parent of any other type counts as the end of the chain, and nothing
                        // is attached.
                        var model = top.Parent as Model.IParentStyleModelSupport;
                        if (model != null)
                        {
                            while (model != null)
                            {
                                top = model;
                                model = top.Parent as Model.IParentStyleModelSupport;
                            }
                            if (top.Parent == null)
                            {
                                top.Parent = new DefaultParent();
                            }
                        }
                    }
                }
            }
            // The handler is detached before the field is replaced, so edits to the old model no
            // longer reach OnStyleModelChanged.
            styleModel2.Changed -= OnStyleModelChanged;
            // The field and documentModels are assigned together so that both refer to the same
            // model object.
            styleModel2 = documentModels.SheetCornerStyleModel2 = styleModel;
            if (NamedStyles != null && styleModel2 is Model.INamedStyleSupport && namedStyles != null)
            {
                Model.INamedStyleSupport model = (Model.INamedStyleSupport)styleModel2;
                NamedStyleCollection namedStyleCollection = model.NamedStyles;
                // Copies the sheet's named styles into the model only when the model has none or
                // an empty collection, so a model that brings its own named styles keeps them.
                if (namedStyleCollection == null || namedStyleCollection.Count == 0)
                {
                    model.NamedStyles = NamedStyles;
                }
            }
            if (cloned)
            {
                // Runs the same parent-chain completion on the stored model, using
                // RowHeaderStyleParent as the fallback for an empty direct parent and
                // DefaultParent at the end of a longer chain.
                top = styleModel2 as Model.IParentStyleModelSupport;
                if (top != null)
                {
                    if (top.Parent == null)
                    {
                        if (RalraNo == null || RalraNo.Skin != null)
                        {
                            top.Parent = new RowHeaderStyleParent();
                        }
                    }
                    else
                    {
                        var model = top.Parent as Model.IParentStyleModelSupport;
                        if (model != null)
                        {
                            while (model != null)
                            {
                                top = model;
                                model = top.Parent as Model.IParentStyleModelSupport;
                            }
                            if (top.Parent == null)
                            {
                                top.Parent = new DefaultParent();
                            }
                        }
                    }
                }
            }
            // The Changed handler is attached again only after BindCornerStyle has run, and the
            // notification is raised last.
            BindCornerStyle();
            styleModel2.Changed += OnStyleModelChanged;
            FirePropertyChanged("SheetCornerStyleModel");
        }

        /// <summary>
        /// Replacing the corner data model also resizes the corner style model, the corner span
        /// model and the header data models to the new model's size.
        /// </summary>
        internal Model.ISheetDataModel SheetCornerDataModel
        {
            get
            {
                return SheetCornerDataModel2;
            }
            set
            {
                if (value == null)
                {
                    // A null model is refused before any state changes, so the current model stays
                    // in place.
                    throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullSheetCornerDataModel"));
                }

                // Both the new and the current counts are read before the swap, because the old
                // model is no longer reachable once the field changes.
                var rowCount = value.RowCount;
                var colCount = value.ColumnCount;
                var curRowCount = SheetCornerDataModel2.RowCount;
                var curColCount = SheetCornerDataModel2.ColumnCount;

                SheetCornerDataModel2.Changed -= OnDataModelChanged;
                SheetCornerDataModel2 = documentModels.SheetCornerDataModel3 = value;
                SheetCornerDataModel2.Changed += OnDataModelChanged;
                // Resizing is skipped during ordinary deserialization but still runs while a
                // section is being deserialized.
                if (!deserializing || isDeserializingSection)
                {
                    // Only the difference is inserted or removed, at the end. For example, going
                    // from 1 row to 3 calls InsertCornerRows(1, 2), and going from 2 rows to 0
                    // calls RemoveCornerRows(0, 2). Equal counts change nothing.
                    if (rowCount > curRowCount)
                    {
                        InsertCornerRows(curRowCount, rowCount - curRowCount);
                    }
                    else if (rowCount < curRowCount)
                    {
                        RemoveCornerRows(rowCount, curRowCount - rowCount);
                    }

                    if (colCount > curColCount)
                    {
                        InsertCornerColumns(curColCount, colCount - curColCount);
                    }
                    else if (colCount < curColCount)
                    {
                        RemoveCornerColumns(colCount, curColCount - colCount);
                    }
                }
                FirePropertyChanged("SheetCornerDataModel");
            }
        }

        /// <summary>
        /// Swaps the corner span model in the same detach, store, attach and notify order as the
        /// other corner models, with no resizing.
        /// </summary>
        internal Model.ISheetSpanModel SheetCornerSpanModel
        {
            get
            {
                return SheetCornerSpanModel2;
            }
            set
            {
                SheetCornerSpanModel2.Changed -= OnSpanModelChanged;
                SheetCornerSpanModel2 = documentModels.SheetCornerSpanModel3 = value;
                SheetCornerSpanModel2.Changed += OnSpanModelChanged;
                FirePropertyChanged("SheetCornerSpanModel");
            }
        }

        internal Model.ISheetAxisModel SheetCornerRowAxisModel
        {
            get
            {
                // The corner has no row axis of its own: its rows share the column header's row
                // axis, so corner row heights are the column header row heights.
                return ColumnHeaderRowAxisModel;
            }
            set
            {
                ColumnHeaderRowAxisModel = value;
            }
        }

        internal Model.ISheetAxisModel SheetCornerColumnAxisModel
        {
            get
            {
                // Corner columns share the row header's column axis in the same way, so setting
                // either property changes the header's axis as well.
                return RowHeaderColumnAxisModel;
            }
            set
            {
                RowHeaderColumnAxisModel = value;
            }
        }

        /// <summary>
        /// ElementWindowlessが表すSpreadChartのSheetViewを取得します
        /// </summary>
        internal void GetSheetViewFromElement(ref SheetView retSheetView, ElementWindowless ewitem)
        {
            // A null element leaves retSheetView as it was. A non-null element that is not a
            // SpreadChart makes the cast throw InvalidCastException.
            if (ewitem != null)
            {
                // SheetViewは参照のまま
                SpreadChart sc = (SpreadChart)ewitem;
                retSheetView = sc.SheetView;
            }
        }

        /// <summary>
        /// 指定したアイテムが SpreadChart か判定します
        /// </summary>
        internal bool IsChartElement(object item)
        {
            return item != null && item is SpreadChart;
        }

        /// <summary>
        /// すべての SpreadChart のフラグに指定した値を設定します
        /// </summary>
        internal void SetAllChartsFlag(bool visible)
        {
            // Writes the given value straight into each chart's isDetached flag.
            foreach (SpreadChart chart in ChartList)
            {
                chart.isDetached = visible;
            }
        }

        /// <summary>
        /// Returns true whenever the sheet has at least one chart, but removes charts from the
        /// designer container only in design mode. Outside design mode the charts stay in place and
        /// the method still reports true.
        /// </summary>
        private bool ClearChartsInDesignMode()
        {
            if (Charts != null && Charts.Count > 0)
            {
                if (Site != null && Site.DesignMode)
                {
                    // Walks from the last index down so that the loop stays valid if removing a
                    // chart from the container also removes it from Charts.
                    for (int i = Charts.Count - 1; i >= 0; i--)
                    {
                        SpreadChart chart = Charts[i];
                        // The chart's link to this sheet is cleared before the chart is removed
                        // from the container.
                        chart.SheetView = null;
                        Site.Container.Remove(chart);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// コピー元シートのChartのレイアウトをこのシートに合わせて更新します
        /// </summary>
        /// <param name="source">シートビュー</param>
        /// <param name="destRow">行（開始）</param>
        /// <param name="destColumn">列（開始）</param>
        /// <param name="rowCount">行数</param>
        /// <param name="columnCount">列数</param>
        private void ApplyChartsFrom(SheetView source, int destRow, int destColumn, int rowCount, int columnCount, bool starting)
        {
            // Lays each chart of the source sheet out against this sheet's given range, with
            // ignoreRemove forced to true during the update.
            if (source.Charts != null && source.Charts.Count > 0)
            {
                foreach (SpreadChart chart in source.Charts)
                {
                    // The previous flag value is saved and put back afterwards instead of being
                    // reset to false, so a chart that was already flagged stays flagged.
                    bool ignoreRemove = chart.ignoreRemove;
                    chart.ignoreRemove = true;
                    chart.UpdateLayoutForSheet(this, destRow, destColumn, rowCount, columnCount, starting);
                    chart.ignoreRemove = ignoreRemove;
                }
            }
        }

        internal void RefreshCharts()
        {
            // Asks each chart to redo its layout, passing -1 for all four range arguments and true
            // for the last one. With no charts it does nothing and does not create the collection.
            if (ChartList != null && ChartList.Count > 0)
            {
                foreach (SpreadChart chart in ChartList)
                {
                    chart.UpdateChartLayout(-1, -1, -1, -1, true);
                }
            }
        }

        /// <summary>
        /// Inserts count rows at position into the corner style model and the corner span model,
        /// each only when it supports IRangeSupport. It then mirrors the rows into the column
        /// header data model, because corner rows are column header rows.
        /// </summary>
        private void InsertCornerRows(int position, int count)
        {
            if (styleModel2 is Model.IRangeSupport)
            {
                ((Model.IRangeSupport)styleModel2).AddRows(position, count);
            }
            if (SheetCornerSpanModel2 is Model.IRangeSupport)
            {
                ((Model.IRangeSupport)SheetCornerSpanModel2).AddRows(position, count);
            }
            // The header model is not touched during deserialization. Otherwise
            // suppressRowHeaderUpdates is set around the call, and the call is skipped while
            // isColumnHeaderRowUpdating is set. The flag is set back to false afterwards rather
            // than to its earlier value.
            if (!deserializing)
            {
                suppressRowHeaderUpdates = true;
                if (!isColumnHeaderRowUpdating)
                {
                    ((Model.IRangeSupport)columnHeaderDataModel).AddRows(position, count);
                }
                suppressRowHeaderUpdates = false;
            }
        }

        /// <summary>
        /// Inserts count columns at position into the corner style and span models, then into the
        /// row header data model, because corner columns are row header columns. isLoading2 is set
        /// only around that last call.
        /// </summary>
        private void InsertCornerColumns(int position, int count)
        {
            if (styleModel2 is Model.IRangeSupport)
            {
                ((Model.IRangeSupport)styleModel2).AddColumns(position, count);
            }
            if (SheetCornerSpanModel2 is Model.IRangeSupport)
            {
                ((Model.IRangeSupport)SheetCornerSpanModel2).AddColumns(position, count);
            }
            if (!deserializing)
            {
                isLoading2 = true;
                if (!isRowHeaderColumnUpdating)
                {
                    ((Model.IRangeSupport)rowHeaderDataModel).AddColumns(position, count);
                }
                isLoading2 = false;
            }
        }

        /// <summary>
        /// Removal works in the reverse order of insertion: the row header data model loses its
        /// columns first, and then the corner style and span models do.
        /// </summary>
        private void RemoveCornerColumns(int position, int count)
        {
            if (!deserializing)
            {
                // isDataSuspended is set only around the header removal, which is skipped during
                // deserialization or while isRemovingHeaderColumns is set.
                isDataSuspended = true;
                if (!isRemovingHeaderColumns)
                {
                    ((Model.IRangeSupport)rowHeaderDataModel).RemoveColumns(position, count);
                }
                isDataSuspended = false;
            }
            if (styleModel2 is Model.IRangeSupport)
            {
                ((Model.IRangeSupport)styleModel2).RemoveColumns(position, count);
            }
            if (SheetCornerSpanModel2 is Model.IRangeSupport)
            {
                ((Model.IRangeSupport)SheetCornerSpanModel2).RemoveColumns(position, count);
            }
        }

        /// <summary>
        /// Mirrors RemoveCornerColumns for rows. The column header data model is trimmed first,
        /// with isAxisSuspended set, unless deserialization or isRemovingHeaderRows prevents it.
        /// The corner style and span models are trimmed after that.
        /// </summary>
        private void RemoveCornerRows(int position, int count)
        {
            if (!deserializing)
            {
                isAxisSuspended = true;
                if (!isRemovingHeaderRows)
                {
                    ((Model.IRangeSupport)columnHeaderDataModel).RemoveRows(position, count);
                }
                isAxisSuspended = false;
            }
            if (styleModel2 is Model.IRangeSupport)
            {
                ((Model.IRangeSupport)styleModel2).RemoveRows(position, count);
            }
            if (SheetCornerSpanModel2 is Model.IRangeSupport)
            {
                ((Model.IRangeSupport)SheetCornerSpanModel2).RemoveRows(position, count);
            }
        }

        /// <summary>
        /// チャートデータの各セルの変更を中止するよう mode を true にします。
        /// ResumeAutoUpdateChartData で再開してください。
        /// </summary>
        public void SuspendAutoUpdateChartData()
        {
            // Only sets the flag. Charts are not updated here, so calls can be repeated, and the
            // chart data catches up in ResumeAutoUpdateChartData.
            autoUpdateChartDataSuspended = true;
        }

        /// <summary>
        /// チャートデータの各セルの変更を中止するよう mode を false にして
        /// 標示を更新します。
        /// </summary>
        public void ResumeAutoUpdateChartData()
        {
            // Clears the flag and then refreshes the data of every chart. Reading Charts creates
            // an empty collection if none exists, so the loop runs even on a sheet without charts.
            autoUpdateChartDataSuspended = false;
            foreach (SpreadChart chart in Charts)
            {
                chart.UpdateChartData();
            }
        }

        // SheetViewから Chart を外すか判定します。trueの場合は
        // 外しません。
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IgnoreRemoveChartFromSheetView
        {
            // Only stores the flag; the code that acts on it reads ignoreRemoveChartFromSheetView.
            get
            {
                return ignoreRemoveChartFromSheetView;
            }
            set
            {
                ignoreRemoveChartFromSheetView = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void FireRemovedFromSpread()
        {
            // The list of views showing this sheet is emptied, if it exists, before the removal
            // event is raised.
            SpreadViews?.Clear();

            RaiseRemovedFromSpread(new ObjectEventArgs(Choice.First));
        }

        internal void RaiseRemovedFromSpread(ObjectEventArgs e)
        {
            // Raises the event only when a handler is attached.
            if (removedFromSpreadHandler != null) removedFromSpreadHandler(this, e);
        }

        /// <summary>
        /// SpreadのシートにあるChart
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Editor(typeof(SpreadChartCollectionEditor), typeof(UITypeEditor))]
        [FpDescription("SheetView.Charts")]
        [LocalizedCategory("CategoryCharts")]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        public SpreadChartCollection Charts
        {
            get
            {
                // The collection is created on first read and bound to this sheet, so Charts never
                // returns null. The cast back from ChartList assumes it holds a
                // SpreadChartCollection.
                if (ChartList == null)
                    ChartList = new SpreadChartCollection(this);
                return (SpreadChartCollection)ChartList;
            }
        }

        /// <summary>
        /// Chartを取得します。
        /// </summary>
        /// <param name="index">指定インデックス</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadChart GetChart(int index)
        {
            // Goes through Charts, so the collection is created if needed, and an index out of
            // range is handled by the collection's indexer.
            return Charts[index];
        }

        private bool ShouldSerializeCharts()
        {
            // Follows the designer's ShouldSerialize naming for the Charts property. It reads
            // ChartList directly so that the check does not create an empty collection, and it
            // reports false when there are no charts.
            return ChartList != null && ChartList.Count > 0;
        }

        /// <summary>
        /// Charts を破棄します。
        /// </summary>
        private void DisposeCharts()
        {
            // Each chart is marked detached and update-suspended before it is disposed.
            if (ChartList != null)
            {
                foreach (SpreadChart chart in ChartList)
                {   
                    chart.isDetached = true;
                    chart.isUpdateSuspended = true;
                    chart.Dispose();
                }

                // After the list is cleared, the field is set to null so that the next read of
                // Charts starts with a new, empty collection.
                ChartList.Clear();
            }
            ChartList = null;
        }

        /// <summary>
        /// 指定行、列にあるスパークラインを取得
        /// </summary>
        /// <param name="rowIndex">行インデックス</param>
        /// <param name="columnIndex">列インデックス</param>
        /// <returns>指定行、列にあるスパークラインデータ</returns>
        private SparklineInfo CloneSparklineInfo(int rowIndex, int columnIndex, bool changeStyle)
        {
            // Takes a copy of the sparkline at a cell for later pasting, or returns null if the
            // cell has none. The copy holds a new group with the same settings and one cloned
            // sparkline.
            int row = rowIndex, column = columnIndex;
            SparklineInfo result = null;
            Sparkline sparkline = GetSparkline(row, column);
            if (sparkline != null)
            {
                RalraNo spread = GetFirstOwnerSpread();
                SpreadView workbook = spread?.GetRootWorkbook();
                FarPoint.Win.Spread.Model.ReferenceStyle style = ReferenceStyle;
                // When changeStyle is true, the sheet's ReferenceStyle is switched to A1 while
                // cloning and set back afterwards.
                if (changeStyle)
                {
                    ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                }
                var group = sparkline.Group;
                var data = sparkline.Data;
                ISparklineGroup newGroup = group.CloneSetting();
                ISparkline newSparkline = (ISparkline)data.Clone();
                newGroup.Add(newSparkline);
                result = new SparklineInfo(newGroup, newSparkline);
                result.CopyMode = true;
                // The GroupID is the hash code of the source group. ApplySparklineInfo uses it to
                // find that group again, or to place all cells pasted from it into one new group.
                result.GroupID = group.GetHashCode();
                // CopyMode starts as true and is set to false when changeStyle is true.
                // ApplySparklineInfo uses this flag to choose between reusing the source group and
                // cloning it.
                if (changeStyle)
                {
                    result.CopyMode = false;
                }
                if (changeStyle)
                {
                    ReferenceStyle = style;
                }
            }
            return result;
        }

        /// <summary>
        /// 指定行、列にスパークラインデータを設定します
        /// </summary>
        /// <param name="rowIndex">行インデックス</param>
        /// <param name="columnIndex">列インデックス</param>
        /// <param name="info">スパークラインデータ</param>
        private void ApplySparklineInfo(int rowIndex, int columnIndex, CellInfo info, System.Collections.Hashtable groupIDTable)
        {
            // Does nothing when the sheet does not support sparklines. The view indices are
            // converted to model indices before any container access.
            if (!ValidateSparklineSupport(false))
                return;
            var row = GetModelRowFromViewRow(rowIndex);
            var column = GetModelColumnFromViewColumn(columnIndex);
            FarPoint.Win.Spread.Model.ReferenceStyle style = ReferenceStyle;
            try
            {
                // Formula parsing is suspended while groups are rebuilt, and the finally block
                // always resumes it and restores ReferenceStyle, even if the rebuild throws.
                if (sparklineContainer is Model.ISuspendFormulaParsing)
                {
                    ((Model.ISuspendFormulaParsing)sparklineContainer).SuspendFormulaParsing();
                }
                // Any existing sparkline at the target cell is removed first. An info without
                // sparkline data therefore just clears the cell.
                if (SparklineContainer.GetSparkline(row, column) != null)
                {
                    SparklineContainer.RemoveSparkline(row, column);
                }
                if (info.SparklineInfo != null)
                {
                    SparklineInfo sparklineInfo = info.SparklineInfo;
                    // コピーされたGroupIDが指定範囲内のデータのときは、指定行、列にすでに追加された
                    // スパークラインデータのGroupIDを取得します
                    bool groupIDExsists = groupIDTable.ContainsKey(sparklineInfo.GroupID);
                    // groupIDTable maps a copied GroupID to the hash code of the group that
                    // already received pasted cells. When a mapping exists, the search below looks
                    // for that group instead of the source group.
                    int groupID = groupIDExsists ? (int)groupIDTable[sparklineInfo.GroupID] : sparklineInfo.GroupID;
                    // GroupIDを使ってSparklineコレクションからスパークラインデータを取得し、スパークラインを返します
                    ISparklineGroup findGroup = null;
                    // Searches the container's groups linearly, matching by hash code.
                    for (int i = 0; i < SparklineContainer.Count; i++)
                    {
                        if (SparklineContainer[i].GetHashCode() == groupID)
                        {
                            findGroup = SparklineContainer[i];
                            break;
                        }
                    }
                    // 前回にコピーしたものではなく、初回の貼り付けを行う場合
                    // コピーデータをクローンして、指定行、列に貼り付けしていく
                    ISparklineGroup group = findGroup != null && (!sparklineInfo.CopyMode || groupIDExsists)
                        ? findGroup : info.SparklineInfo.Group.CloneSetting();
                    foreach (ISparkline copySparkline in sparklineInfo.Group)
                    {
                        // Each copied sparkline is cloned and moved to the target cell, so the
                        // stored copy can be pasted again.
                        var reColSparkline = (ISparkline)copySparkline.Clone();
                        reColSparkline.Row = row;
                        reColSparkline.Column = column;
                        group.Add(reColSparkline);
                    }
                    // The copied renderer is carried over only for Excel-style settings and only
                    // when the group has no renderer yet.
                    if (group.Renderer == null &&
                        sparklineInfo.Setting is ExcelSparklineSetting)
                    {
                        group.Renderer = sparklineInfo.Renderer;
                    }
                    SparklineContainer.Add(group);
                    // && binds tighter than ||, so the ContainsKey test applies only to the second
                    // alternative; the first alternative already implies the key is absent. Either
                    // way the source ID is recorded once, pointing at the group this cell went
                    // into.
                    if ((!groupIDExsists && findGroup == null) ||
                        (findGroup != null && info.SparklineInfo.CopyMode ||
                        !info.SparklineInfo.CopyMode && group.Count == 1) &&
                        !groupIDTable.ContainsKey(sparklineInfo.GroupID))
                    {
                        groupIDTable.Add(sparklineInfo.GroupID, group.GetHashCode());
                    }
                }
            }
            finally
            {
                if (sparklineContainer is Model.ISuspendFormulaParsing)
                {
                    ((Model.ISuspendFormulaParsing)sparklineContainer).ResumeFormulaParsing();
                }
                if (style != ReferenceStyle)
                {
                    ReferenceStyle = style;
                }
            }
        }

        /// <summary>
        /// Chartをシート上に追加します(範囲指定)。
        /// </summary>
        /// <param name="row">ChartにはめられるCell範囲</param>
        /// <param name="column">ChartにはめられるCell範囲</param>
        /// <param name="seriesType">インジケータTypes</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="x">X</param>       
        /// <param name="y">Y</param>
        /// <param name="viewType">グラフタイプ</param>
        /// <param name="showLegend">凡例表示</param>
        public SpreadChart AddChart(int row, int column, Type seriesType,
            int width, int height, int x, int y, ChartViewType viewType, bool showLegend)
        {
            // Child sheet views cannot be a chart's data source, and the data model must support
            // names; both checks throw before anything is created.
            if (parentSheet != null)
            {
                throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("RalraNo.Chart.DataSourceFromChildSheetView"));
            }
            if (!(dataModel is INameSupport))
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.INameSupportDerivedTypeRequired"));
            }
            SpreadChartExtension ext = SpreadChartExtension.Instance;
            // When the extension finds a data range around the given cell for this series type,
            // the chart is built from that range. Otherwise an empty chart is placed at the given
            // rectangle, with a legend when asked for and with the default light.
            CellRange range = ext.DetectRangeForIndicator(this, row, column, seriesType);
            if (range != null) return AddChartForRange(range.Row, range.Column, range.RowCount, range.ColumnCount, seriesType, width, height, x, y, viewType, showLegend);
            SpreadChart chart = CreateChart(seriesType, viewType, x, y, width, height);
            if (showLegend)
            {
                ext.CreateDefaultLegendArea(chart);
            }
            ext.CreateDefaultLight(chart);
            return chart;
        }

        /// <summary>
        /// Chartをシート上に追加します(範囲指定)。
        /// </summary>
        /// <param name="row">ChartにはめられるCell範囲</param>
        /// <param name="column">ChartにはめられるCell範囲</param>
        /// <param name="seriesType">インジケータTypes</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="x">X</param>       
        /// <param name="y">Y</param>
        public SpreadChart AddChart(int row, int column, Type seriesType, int width, int height, int x, int y)
        {
            // Chooses a 3D view when the series type is XYZSurfaceSeries or derived from it, and a
            // 2D view otherwise. A null type gives a 2D view, because IsAssignableFrom(null)
            // returns false. The legend is always shown.
            return AddChart(row, column, seriesType, width, height, x, y, typeof(XYZSurfaceSeries).IsAssignableFrom(seriesType) ? ChartViewType.View3D : ChartViewType.View2D, true);
        }

        /// <summary>
        /// Builds a chart, sets its view type and rectangle, and gives it a series only when
        /// seriesType is not null. The chart is added to Charts before it is returned, so callers
        /// get a chart that is already on the sheet.
        /// </summary>
        private SpreadChart CreateChart(Type seriesType, ChartViewType viewType, int x, int y, int width, int height)
        {
            SpreadChart chart = new SpreadChart();
            chart.ViewType = viewType;
            if (seriesType != null)
            {
                chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(seriesType));
            }
            chart.Rectangle = new Rectangle(x, y, width, height);
            Charts.AddChartInternal(chart);
            return chart;
        }

        /// <summary>
        /// Creates the chart first and then asks the extension to split the range into value, X and
        /// size ranges for the series type.
        /// </summary>
        private SpreadChart AddChartForRange(int row, int column, int rowCount, int columnCount, Type seriesType, int width, int height, int x, int y, ChartViewType viewType, bool showLegend)
        {
            if (parentSheet != null)
            {
                throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("RalraNo.Chart.DataSourceFromChildSheetView"));
            }
            if (!(dataModel is INameSupport))
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.INameSupportDerivedTypeRequired"));
            }
            // ChartをAdd
            SpreadChart chart = CreateChart(seriesType, viewType, x, y, width, height);
            SpreadChartExtension ext = SpreadChartExtension.Instance;
            chart.SetLastModifiedSeries(ext.CreateSeries(seriesType));
            // 指定セルから目的のセル(値、X、のCell)Rangeを取得
            CellRange valuesRange, xRange, sizesRange;
            ext.DetectRangesForIndicator(this, row, column, rowCount, columnCount, seriesType, out valuesRange, out xRange, out sizesRange);
            // The chart is filled from the cells, and given a legend, only when a size range was
            // found. Otherwise it stays without data. The default light is added in both cases.
            if (sizesRange != null)
            {
                if (showLegend)
                {
                    ext.CreateDefaultLegendArea(chart);
                }
                chart.GenerateFromCellRanges(this, xRange, valuesRange, sizesRange, true);
            }
            // 既定の光源を登録
            ext.CreateDefaultLight(chart);
            return chart;
        }

        public SpreadChart AddChart(CellRange[] cellRanges, Type seriesType,
                                    int width, int height, int x, int y,
                                    ChartViewType viewType, bool showLegend)
        {
            if (parentSheet != null)
            {
                throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("RalraNo.Chart.DataSourceFromChildSheetView"));
            }
            if (!(dataModel is INameSupport))
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.INameSupportDerivedTypeRequired"));
            }
            // cellRange empty check
            if (cellRanges == null)
            {
                // A null array and an empty array are refused before any chart is created.
                throw new ArgumentNullException("cellRange");
            }
            if (cellRanges.Length == 0)
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.EmptyCellRange"), "cellRange");
            }
            SpreadChartExtension ext = SpreadChartExtension.Instance;
            List<CellRange> validCellRangeList = new List<CellRange>();
            // Spread の範囲外または未登録のセルの範囲を外し
            foreach (CellRange cellRange in cellRanges)
            {
                // Each range is turned into a reference range on this sheet and trimmed by the
                // extension to the part of the sheet that is used.
                SheetCellRange sheetCellRange = new SheetCellRange(this, cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                sheetCellRange = sheetCellRange.ToReference();
                int row = sheetCellRange.Row;
                int col = sheetCellRange.Column;
                int rowCount = sheetCellRange.RowCount;
                int colCount = sheetCellRange.ColumnCount;
                ext.TrimCellRange(sheetCellRange.SheetView, ref row, ref col, ref rowCount, ref colCount);
                sheetCellRange.Row = row;
                sheetCellRange.Column = col;
                sheetCellRange.RowCount = rowCount;
                sheetCellRange.ColumnCount = colCount;
                // A trimmed range is kept only if it still has rows and columns, and it has more
                // than one cell or its single cell is not empty. For example, a 1x1 range on an
                // empty cell is dropped, and a range trimmed to 0 rows is dropped.
                if (sheetCellRange.RowCount > 0 && sheetCellRange.ColumnCount > 0)
                {
                    if (sheetCellRange.RowCount > 1 || sheetCellRange.ColumnCount > 1 || !ext.IsEmptyCell(this, sheetCellRange.Row, sheetCellRange.Column))
                    {
                        validCellRangeList.Add(sheetCellRange);
                    }
                }
            }
            // 範囲に値がない場合はそのまま
            if (validCellRangeList.Count == 0)
            {
                // When no range survives, the first range as given is used, converted to a
                // reference but not trimmed, so a chart is still created.
                var emptyRange = cellRanges[0];
                SheetCellRange temp = new SheetCellRange(this, emptyRange.Row, emptyRange.Column, emptyRange.RowCount, emptyRange.ColumnCount);
                temp = temp.ToReference();
                cellRanges = new CellRange[] { temp };
            }
            // 有効な範囲なら再構築
            else
            {
                cellRanges = validCellRangeList.ToArray();
            }
            // The first range builds the chart. The remaining ranges, from index 1 on, are added
            // to it by the extension.
            SpreadChart chart = AddChart(cellRanges[0],
                                         seriesType,
                                         width, height,
                                         x, y,
                                         viewType,
                                         showLegend);
            if (cellRanges.Length > 1)
            {
                ext.UpdateChartFromCellRanges(chart, this, cellRanges[0], cellRanges, 1);
            }
            return chart;
        }

        /// <summary>
        /// Chartをシート上に追加します(範囲指定)。
        /// </summary>
        /// <param name="cellRanges">ChartにはめられるCell範囲</param>
        /// <param name="seriesType">インジケータTypes</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="x">X</param>       
        /// <param name="y">Y</param>
        public SpreadChart AddChart(CellRange[] cellRanges, Type seriesType, int width, int height, int x, int y)
        {
            // Same 3D-or-2D choice as the single-cell overload, with the legend shown.
            return AddChart(cellRanges, seriesType, width, height, x, y, typeof(XYZSurfaceSeries).IsAssignableFrom(seriesType) ? ChartViewType.View3D : ChartViewType.View2D, true);
        }

        /// <summary>
        /// Chartをシート上に追加します(範囲指定)、他のAddChart関数が内部で使用します、
        /// </summary>
        /// <param name="cellRange">ChartにはめられるCell範囲</param>
        /// <param name="seriesType">インジケータTypes</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="x">X</param>       
        /// <param name="y">Y</param>
        /// <param name="viewType">グラフタイプ</param>
        /// <param name="showLegend">凡例表示</param>
        public SpreadChart AddChart(CellRange cellRange, Type seriesType, int width, int height, int x, int y, ChartViewType viewType, bool showLegend)
        {
            // Unpacks the range into row, column and counts for AddChartForRange, which repeats
            // the sheet and data model checks.
            return AddChartForRange(
                cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount,
                seriesType, width, height, x, y, viewType, showLegend);
        }

        /// <summary>
        /// Chartをシート上に追加します(範囲指定)、他のAddChart関数が内部で使用します。
        /// </summary>
        /// <param name="cellRange">ChartにはめられるCell範囲</param>
        /// <param name="seriesType">インジケータTypes</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="x">X</param>       
        /// <param name="y">Y</param>
        public SpreadChart AddChart(CellRange cellRange, Type seriesType, int width, int height, int x, int y)
        {
            // Picks the view type from the series type as the other short overloads do, and shows
            // the legend.
            return AddChart(cellRange, seriesType, width, height, x, y, typeof(XYZSurfaceSeries).IsAssignableFrom(seriesType) ? ChartViewType.View3D : ChartViewType.View2D, true);
        }
        #endregion

        #region EventPositioner

        internal int activeRow
        {
            get
            {
                // Reading this property writes both lastRowCount and lastColumnCount from the
                // worksheet's active cell. A negative row becomes 0 when the sheet has rows: a row
                // of -1 on a 5-row sheet returns 0, and on an empty sheet it returns -1.
                worksheet.View.GetActiveCell(out lastRowCount, out lastColumnCount);
                if (lastRowCount < 0 && worksheet.RowCount > 0) lastRowCount = 0;
                return lastRowCount;
            }
        }
        internal int activeColumn
        {
            get
            {
                int row;
                // Updates only lastColumnCount, with the same rule: a negative column becomes 0
                // when the sheet has at least one column.
                worksheet.View.GetActiveCell(out row, out lastColumnCount);
                if (lastColumnCount < 0 && worksheet.ColumnCount > 0) lastColumnCount = 0;
                return lastColumnCount;
            }
        }

        #endregion

        #region Properties
        [DefaultValue(null)]
        [FpDescription("SheetView.BackgroundImage")]
        [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design", typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(FarPoint.Win.FpImageConverter))]
        [Category("Appearance")]
        public System.Drawing.Image BackgroundImage
        {
            get
            {
                // The picture is decoded from its stored stream the first time it is read and kept
                // as an adapter in Data2. Later reads return the same System.Drawing.Image without
                // decoding again.
                GrapeCity.Drawing.Image image = worksheet.BackgroundImage;
                if (image != null)
                {
                    var gi = (ImageAdapter)image.Data2;
                    if (gi == null)
                    {
                        Stream stream = image.Data;
                        System.Drawing.Image temp = System.Drawing.Image.FromStream(stream);
                        gi = new ImageAdapter(temp);
                        image.Data2 = gi;
                    }
                    return gi.Image;
                }
                return null;
            }
            set
            {
                // The property-array entry is written by reading the getter, which may decode the
                // picture. The cached sheet style is cleared afterwards so that the new background
                // is used.
                SetBackgroundImage(value);
                FirePropertyChanged("BackgroundImage");
                UpdatePropArray("BackgroundImage", BackgroundImage);
                worksheet.ClearCachedSheetStyle(false);
            }
        }

        internal void SetBackgroundImage(System.Drawing.Image value)
        {
            GrapeCity.Drawing.Image image = worksheet.BackgroundImage;
            // With a current picture, a null value clears it, whether it has been decoded yet or
            // not; otherwise an existing adapter has its image replaced in place, and an undecoded
            // picture gets a new adapter. With no current picture, a non-null value creates one,
            // and a null value does nothing.
            if (image != null)
            {
                var gi = (ImageAdapter)image.Data2;
                if (value == null)
                {
                    worksheet.SetBackgroundPicture((Stream)null, null);
                }
                else if (gi == null)
                {
                    image.Data2 = new ImageAdapter(value);
                }
                else
                {
                    gi.Image = value;
                }
            }
            else
            {
                if (value != null)
                {
                    var gi = new ImageAdapter(value);
                    // A new picture is stored through an adapter together with the adapter's
                    // content type.
                    worksheet.SetBackgroundPicture(gi, gi.ContentType);
                }
            }
        }

        [DefaultValue(ImageLayout.Tile)]
        [FpDescription("SheetView.BackgroundImageLayout")]
        [Category("Appearance")]
        public ImageLayout BackgroundImageLayout
        {
            get
            {
                // Stored in BackgroundLayout, whose starting value Tile matches the DefaultValue
                // attribute.
                return BackgroundLayout;
            }
            set
            {
                BackgroundLayout = value;
                FirePropertyChanged("BackgroundImageLayout");
                UpdatePropArray("BackgroundImageLayout", BackgroundImageLayout);
            }
        }
        #endregion

        /// <summary>
        /// Holds property values by name for the sheet; it starts empty.
        /// </summary>
        private Hashtable PropertyValues = new Hashtable();

        internal bool ShowHeaders = true;
        internal bool AllowCellOverflow = true;
        internal bool AllowUserFormulas = true;

        /// <summary>
        /// One column-header row and one row-header column by default, with numbers in row headers
        /// and letters in column headers.
        /// </summary>
        int ColumnHeaderRowCount2 = 1;
        int RowHeaderColumnCount2 = 1;

        HeaderAutoText RowHeaderAutoText2 = HeaderAutoText.Numbers;
        HeaderAutoText ColumnHeaderAutoText2 = HeaderAutoText.Letters;

        int RowHeaderAutoTextIndex2 = -1;

        /// <summary>
        /// Per-row state kept in a sparse array, so only rows that have a value take space.
        /// </summary>
        SparseArray2 RowState = new SparseArray2();

        /// <summary>
        /// NonSerialized keeps the list of child views out of binary serialization.
        /// </summary>
        [NonSerialized]
        private System.Collections.ArrayList childViews = new System.Collections.ArrayList();

        int LoadedRowHeaderColumnCount = 1;
        int LoadedColumnHeaderRowCount = 1;

        internal bool AllowSelection = true;

        private RangeGroupButtonStyle GroupButtonLook = RangeGroupButtonStyle.System;

        private Color GridBackColor = System.Drawing.SystemColors.Control;

        private bool AllowSort = true;

        /// <summary>
        /// Sizes and indexes kept by row or column index. A dictionary holds only the indexes that
        /// have been set.
        /// </summary>
        private Dictionary<int, float> ColumnWidths = new Dictionary<int, float>();
        private Dictionary<int, float> RowHeights = new Dictionary<int, float>();
        private Dictionary<int, int> rowSpanCache = new Dictionary<int, int>();
        private Dictionary<int, int> RowStyleIndexes = new Dictionary<int, int>();

        private ImageLayout BackgroundLayout = ImageLayout.Tile;

        internal int AutoAddNewRowIndex = -1;

        internal float MinZoomStep = 0.1f;

        /// <summary>
        /// シート上のTableRangeすべて
        /// </summary>
        private List<ITableRange> TableRanges = new List<ITableRange>();

        private bool AutoSortTrailingFrozenRows2 = true;

        private int DefaultRowHeight = 40;

        private int DefaultColumnWidth = 10;

        private Color FrameColor = System.Drawing.Color.AntiqueWhite;

        private int GroupIndentLevel = 4;

        private GroupInfoCollection GroupInfos2 = new GroupInfoCollection();

        internal bool isLoading = true;

        int LastSelectedRow = -1;
        int LastSelectedColumn = -1;
        int ViewportTopRow = -1;
        int ViewportLeftColumn = -1;
        int CurrentPageIndex = -1;

        private StyleInfo DefaultStyleInfo = new StyleInfo();

        int CachedRowIndex = -1;

        /// <summary>
        /// With an initializer, the initializer sets the sheet up instead of InitializeSheet.
        /// Without one, the default setup runs. Unlike the parameterless constructor, this one does
        /// not create cornerStyleCache itself. EditorBrowsableState.Never hides it from
        /// IntelliSense.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public SheetView(ISheetViewInitializer initializer)
        {
            spreadViews = new System.Collections.ArrayList();
            if (initializer != null)
            {
                initializer.Initialize(this);
            }
            else
            {
                InitializeSheet(null, false, null, false, true);
            }
        }

        public SheetView()
        {
            // The corner named-style cache and the view list are created before InitializeSheet
            // runs with the default arguments.
            cornerStyleCache = new SheetNamedStyle(this);
            spreadViews = new System.Collections.ArrayList();
            InitializeSheet(null, false, null, false, true);
        }
    }
}
