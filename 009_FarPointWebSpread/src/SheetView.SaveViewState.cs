/*
 * Saves a sheet's view state and maps view positions to model positions for rows and columns.
 * SaveViewState returns a four-slot array: slot 0 is an ArrayList of settings appended in a fixed
 * order, and slots 1 to 3 hold the column map, the row map and named-style XML, or null. Many
 * entries are preceded by boolean flags or sit inside blocks that only run while tracking, so any
 * code reading the list must take entries back in exactly the same order and under the same
 * conditions. The index maps in columnIndexes and rowIndexes are read by GetModelRowFromViewRow
 * and GetModelColumnFromViewColumn, which SaveViewState also calls to collect data keys in view
 * order. The protected Create methods supply the default data, span, style, selection and axis
 * models.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Data.Common;
using System.Web;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using System.Windows.Forms;
using System.Resources;

namespace FarPoint.Web.Spread
{
    public partial class SheetView
    {
        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
        public virtual object SaveViewState()
        {
            // Slots 1, 2 and 3 stay null unless their conditions below hold, so a null slot means
            // nothing was saved for it.
            object[] savedState = new object[4];

            // The collection is captured once so it can be compared by reference against each
            // style model's collection, both when detaching it and when restoring it near the end.
            NamedStyleCollection ns = NamedStyles;
            INamedStyleSupport ss;
            bool delayCanSeriablize;
            ArrayList list = new ArrayList();
            savedState[0] = list;

            // Recorded first because the large blocks guarded by IsTrackingViewState further down
            // are only present when this value was true.
            list.Add(IsTrackingViewState);
            list.Add(EditRow);
            list.Add(ActiveRow);
            list.Add(ActiveColumn);
            list.Add(TopRow);
            list.Add(StartPage);
            list.Add(frozRows);
            list.Add(frozCols);
            list.Add(PageMaxAlign);
            list.Add(SortedColumn);
            list.Add(sortedAscending);
            list.Add(rowState);
            list.Add(BackColor);
            list.Add(ActiveSkin);
            list.Add(TotalRowCount);
            list.Add(PageIndex);

            // Data keys are saved only for key-aware models in editable modes; a true or false
            // flag is written first so the reader knows whether the key list follows.
            if (this.dataModel is IDataKeySupport && this.operationMode != OperationMode.ReadOnly)
            {
                IDataKeySupport keyDataModel = (IDataKeySupport)dataModel;
                // Keys are gathered only on the first call. Because saveStateCalled is set and not
                // cleared in this method, later calls write the dataKeys collected earlier.
                if (!saveStateCalled)
                {
                    saveStateCalled = true;
                    if (keyDataModel.UseRowIndex)
                    {
                        // count is the number of visible rows that the key walk below must cover.
                        // With paging it is capped at the rows left on the page: for RowCount 25,
                        // PageSize 10 and TopRow 20 it becomes 25 - 20 = 5.
                        int count = RowCount;
                        if (AllowPage)
                        {
                            count = PageSize;
                            if (TopRow + count > RowCount)
                            {
                                count = RowCount - TopRow;
                            }
                        }

                        bool incrementLoad = IncrementLoad;
                        // With incremental loading the keys from earlier loads are kept and
                        // extended; otherwise, or when resetDataKey is set, the list starts over.
                        if (!incrementLoad || resetDataKey)
                        {
                            dataKeys.Clear();
                        }

                        // Frozen rows are always shown, so their keys go first. They come from
                        // view rows 0 to FrozenRowCount - 1, but only when the list was empty; a
                        // kept list already has them.
                        bool empty = dataKeys.Count == 0;
                        if (empty)
                        {
                            for (int i = 0; i < FrozenRowCount; i++)
                            {
                                dataKeys.Add(keyDataModel.GetKey(GetModelRowFromViewRow(i)));
                            }
                        }

                        if (AllowLoadOnDemand)
                        {
                            if (incrementLoad)
                            {
                                // A fresh list starts at TopRow. A kept list resumes after the
                                // rows it already covers. For example, with 2 frozen rows and 12
                                // stored keys, it starts at view row 10 and adds keys up to
                                // LastLoadedRow - 1.
                                int start = empty ? TopRow : dataKeys.Count - FrozenRowCount;
                                for (int i = start; i < LastLoadedRow; i++)
                                {
                                    dataKeys.Add(keyDataModel.GetKey(GetModelRowFromViewRow(i)));
                                }
                            }
                            else
                            {
                                // Without incremental loading, the list was just cleared and
                                // refilled with frozen keys, so all loaded rows from TopRow on are
                                // added.
                                for (int i = TopRow; i < LastLoadedRow; i++)
                                {
                                    dataKeys.Add(keyDataModel.GetKey(GetModelRowFromViewRow(i)));
                                }
                            }
                        }
                        else
                        {
                            // Every row from TopRow on gets a key, hidden ones included, but only
                            // visible rows count toward count. With count 3 and one hidden row
                            // among the first four, four keys are stored. The walk also stops at
                            // RowCount if fewer visible rows remain.
                            int count2 = 0;
                            int row = TopRow;
                            int end = RowCount;
                            while (row < end)
                            {
                                dataKeys.Add(keyDataModel.GetKey(GetModelRowFromViewRow(row)));
                                if (GetRowVisible(row))
                                {
                                    count2++;
                                }
                                if (count2 == count)
                                {
                                    break;
                                }
                                row++;
                            }
                        }
                    }
                    else
                    {
                        // When the model keys columns instead of rows, the list is always rebuilt
                        // with one key per view column, translated to its model column.
                        dataKeys.Clear();
                        for (int i = 0; i < ColumnCount; i++)
                        {
                            dataKeys.Add(keyDataModel.GetKey(GetModelColumnFromViewColumn(i)));
                        }
                    }
                }
                list.Add(true);
                list.Add(dataKeys);
            }
            else
            {
                list.Add(false);
            }

            // The data source is looked up on the data model itself or, for a grouped model, on
            // its target model.
            string dataSourceID = DataSourceID;
            if (!string.IsNullOrEmpty(dataSourceID))
            {
                object dataSource = null;
                IDataSourceSupport dataSourceSupport = DataModel as IDataSourceSupport;
                if (dataSourceSupport == null)
                {
                    IGroupSupport groupSupport = DataModel as IGroupSupport;
                    if (groupSupport != null)
                    {
                        dataSourceSupport = groupSupport.TargetModel as IDataSourceSupport;
                    }
                }
                bool hasDataSourceSupport = dataSourceSupport != null;
                if (hasDataSourceSupport)
                {
                    dataSource = dataSourceSupport.DataSource;
                }
                // The type is matched by name, so there is no compile-time reference to that type.
                // Only such a source is set to null here.
                if (hasDataSourceSupport && ((dataSource != null) && (dataSource.GetType().Name == "LinqDataSource")))
                {
                    // The filter's change handler is removed before the assignment and added back
                    // after it, so clearing the data source does not reach the row filter as a
                    // data change.
                    if (RowFilter != null)
                    {
                        ((ISheetDataModel)dataSourceSupport).Changed -= new SheetDataModelEventHandler(this.RowFilter.OnDataModelChanged);
                    }
                    dataSourceSupport.DataSource = null;
                    if (RowFilter != null)
                    {
                        ((ISheetDataModel)dataSourceSupport).Changed += new SheetDataModelEventHandler(this.RowFilter.OnDataModelChanged);
                    }
                }
            }

            // The index maps are stored only while tracking and only when they hold entries.
            // Otherwise their slots stay null.
            if (IsTrackingViewState && columnIndexes.Length > 0)
            {
                savedState[1] = columnIndexes;
            }
            if (IsTrackingViewState && rowIndexes.Length > 0)
            {
                savedState[2] = rowIndexes;
            }
            // The named styles are written once, as XML, into slot 3. Each style model that holds
            // this same collection instance is then detached from it while the models are
            // serialized below. The block after the child sheets puts it back.
            if (ns != null && ns.Count > 0)
            {
                savedState[3] = Serializer.GetObjectXml((ISerializeSupport)this.NamedStyles, "NamedStyles");
                if (this.styleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)styleModel;
                    if (ss.NamedStyles == ns)
                    {
                        ss.NamedStyles = null;
                    }
                }
                if (this.rowHeaderStyleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)rowHeaderStyleModel;
                    if (ss.NamedStyles == ns)
                    {
                        ss.NamedStyles = null;
                    }
                }
                if (this.columnHeaderStyleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)columnHeaderStyleModel;
                    if (ss.NamedStyles == ns)
                    {
                        ss.NamedStyles = null;
                    }
                }
                if (this.sheetCornerStyleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)sheetCornerStyleModel;
                    if (ss.NamedStyles == ns)
                    {
                        ss.NamedStyles = null;
                    }
                }
                if (this.columnFooterStyleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)columnFooterStyleModel;
                    if (ss.NamedStyles == ns)
                    {
                        ss.NamedStyles = null;
                    }
                }
            }
            // These load-on-demand, grouping and auto-filter values are written whether or not
            // tracking is on.
            list.Add(this.AllowLoadOnDemand);
            list.Add(this.LoadInitRowCount);
            list.Add(this.LoadRowIncrement);
            list.Add(this.LastLoadedRow);
            list.Add(this.GroupInfos);
            list.Add(this.GroupFooterInfos);
            list.Add(this.columnHeaderAutoFilterIndex);
             
            // A flag precedes the filter XML. After serializing, the filter's handler is taken off
            // the data model's Changed event; this method does not add it back.
            list.Add(rowFilter != null);
            if (rowFilter != null)
            {
                list.Add(Serializer.GetObjectXml((ISerializeSupport)this.RowFilter, "RowFilter"));

                this.DataModel.Changed -= new SheetDataModelEventHandler(rowFilter.OnDataModelChanged);
            }
            // Everything in this block is written only while tracking, and its order must match
            // the reader entry for entry.
            if (this.IsTrackingViewState)
            {
                list.Add(this.AllowDelete);
                list.Add(this.AllowInsert);
                list.Add(this.AllowPage);
                list.Add(this.AllowSort);
                list.Add(this.AllowGroup);
                list.Add(this.GroupBarVisible);
                list.Add(this.GroupBarBackColor);
                list.Add(groupBarHeight);
                list.Add(this.GroupMaximumLevel);
                list.Add(this.allowColumnMove);
                list.Add(this.lockBackColor);
                list.Add(this.lockForeColor);
                list.Add(this.DataSourceID);
                list.Add(this.AllowUserFormulas);
                list.Add(this.ColumnHeader.Height);
                list.Add(this.ColumnHeader.Visible);
                list.Add(this.ColumnFooter.Height);
                list.Add(this.ColumnFooter.Visible);
                list.Add(this.GroupFooterVisible);
                list.Add(this.DefaultColumnWidth);
                list.Add(this.DefaultRowHeight);
                list.Add(this.HeaderGrayAreaColor);
                list.Add(this.GridLineColor);
                list.Add(this.GridLines);
                // Message-row style and selection border are stored as their object data, not as
                // the objects themselves.
                list.Add(MessageRowStyle.GetObjectDataInternal());
                list.Add(this.SheetName);
                list.Add(this.OperationMode);
                list.Add(this.AutoPostBack);
                list.Add(this.dataAutoCellTypes);
                list.Add(this.PageSize);
                list.Add(this.RenderEditors);
                list.Add(this.RowHeader.Visible);
                list.Add(this.RowHeader.Width);
                list.Add(this.SelectionBackColor);
                list.Add(this.SelectionBorder.GetObjectDataInternal());
                list.Add(this.SelectionForeColor);
                list.Add(startingRowNumber);
                list.Add(startingColumnNumber);
                list.Add(rowHeader.AutoText);
                list.Add(columnHeader.AutoText);
                list.Add(rowHeader.AutoTextIndex);
                list.Add(columnHeader.AutoTextIndex);
                list.Add(CellSpacing);
                list.Add(Protect);
                list.Add(sheetCornerStyle);
                list.Add(visible);
                list.Add(clickHeaderCellToExpand);
                list.Add(AllowTableCorner);
                list.Add(enableRowEditTemplate);
                list.Add(editRowHeight);

                list.Add(scrollingContentVisible);
                list.Add(scrollingContentHiddenDelay);
                list.Add(scrollingContentColumns);
                list.Add(scrollingContentMaxHeight);

                list.Add(previewRowVisible);
                list.Add(previewRowColumnIndex);

                // The preview-row style is written only when it has content, with a flag in front
                // to say whether it follows.
                if (previewRowStyle != null && !previewRowStyle.IsEmpty)
                {
                    list.Add(true);
                    list.Add(previewRowStyle);
                }
                else
                {
                    list.Add(false);
                }
            }
            // Row and column counts are written even when not tracking.
            list.Add(this.RowCount);
            list.Add(this.ColumnCount);
            if (this.IsTrackingViewState)
            {
                list.Add(this.ColumnHeader.RowCount);
                list.Add(this.RowHeader.ColumnCount);
                list.Add(this.ColumnFooter.RowCount);

                // A data model is saved when it has content, or when any calculation setting
                // differs from the values tested here: AutoCalculation on, no iteration, 1 maximum
                // iteration, 0.001 maximum change and A1 references. This same condition is
                // repeated for every data model below.
                bool save = !this.ColumnHeaderDataModel.IsEmpty() ||
                    !this.AutoCalculation || this.Iteration ||
                    this.MaximumIterations != 1 ||
                    this.MaximumChange != 0.001 ||
                    this.ReferenceStyle != ReferenceStyle.A1;
                list.Add(save);
                if (save)
                {
                    // The sheet's change handler is detached before the model is added to the
                    // list; this method does not re-attach it.
                    this.columnHeaderDataModel.Changed -= new SheetDataModelEventHandler(this.OnDataModelChanged);
                    list.Add(this.ColumnHeaderDataModel);
                }
                save = !this.ColumnHeaderStyleModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    // A style model is written as XML when it reports that it can be. A model
                    // without ICanSerializeXml is written as XML whenever it implements
                    // ISerializeSupport. Otherwise the object itself is stored. The preceding flag
                    // tells the reader which form follows.
                    if (ColumnHeaderStyleModel is ICanSerializeXml)
                    {
                        delayCanSeriablize = ((ICanSerializeXml)ColumnHeaderStyleModel).CanSerializeXml;
                    }
                    else
                    {
                        delayCanSeriablize = ColumnHeaderStyleModel is ISerializeSupport;
                    }
                    list.Add(delayCanSeriablize);
                    if (delayCanSeriablize)
                    {
                        list.Add(Serializer.GetObjectXml((ISerializeSupport)this.ColumnHeaderStyleModel, "ColumnHeaderStyle"));
                    }
                    else
                    {
                        list.Add(this.ColumnHeaderStyleModel);
                    }
                }

                save = !this.ColumnHeaderSpanModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    list.Add(this.ColumnHeaderSpanModel);
                }

                // A non-empty axis model is stored whole. An empty one is reduced to its default
                // size, GetSize(-1), so the flag is followed by either a model or a number.
                save = !this.ColumnHeaderRowAxisModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    list.Add(this.ColumnHeaderRowAxisModel);
                }
                else
                {
                    list.Add(this.ColumnHeaderRowAxisModel.GetSize(-1));
                }
                // Same save condition and handler detachment as for the column header data model.
                save = !this.ColumnFooterDataModel.IsEmpty() ||
                            !this.AutoCalculation || this.Iteration ||
                             this.MaximumIterations != 1 ||
                            this.MaximumChange != 0.001 ||
                            this.ReferenceStyle != ReferenceStyle.A1;
                list.Add(save);
                if (save)
                {
                    this.columnFooterDataModel.Changed -= new SheetDataModelEventHandler(this.OnDataModelChanged);
                    list.Add(this.columnFooterDataModel);
                }
                save = !this.ColumnFooterStyleModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    if (ColumnFooterStyleModel is ICanSerializeXml)
                    {
                        delayCanSeriablize = ((ICanSerializeXml)ColumnFooterStyleModel).CanSerializeXml;
                    }
                    else
                    {
                        delayCanSeriablize = ColumnFooterStyleModel is ISerializeSupport;
                    }
                    list.Add(delayCanSeriablize);
                    if (delayCanSeriablize)
                    {
                        list.Add(Serializer.GetObjectXml((ISerializeSupport)this.ColumnFooterStyleModel, "ColumnFooterStyle"));
                    }
                    else
                    {
                        list.Add(this.ColumnFooterStyleModel);
                    }
                }

                save = !this.ColumnFooterSpanModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    list.Add(this.ColumnFooterSpanModel);
                }

                save = !this.ColumnFooterRowAxisModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    list.Add(this.ColumnFooterRowAxisModel);
                }
                else
                {
                    list.Add(this.ColumnFooterRowAxisModel.GetSize(-1));
                }

                // Row header data, style, span and axis are saved with the same pattern as the
                // column header.
                save = !this.RowHeaderDataModel.IsEmpty() ||
                                        !this.AutoCalculation || this.Iteration ||
                                        this.MaximumIterations != 1 ||
                                        this.MaximumChange != 0.001 ||
                                        this.ReferenceStyle != ReferenceStyle.A1;
                list.Add(save);
                if (save)
                {
                    this.rowHeaderDataModel.Changed -= new SheetDataModelEventHandler(this.OnDataModelChanged);
                    list.Add(this.RowHeaderDataModel);
                }
                save = !this.RowHeaderStyleModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    if (RowHeaderStyleModel is ICanSerializeXml)
                    {
                        delayCanSeriablize = ((ICanSerializeXml)RowHeaderStyleModel).CanSerializeXml;
                    }
                    else
                    {
                        delayCanSeriablize = RowHeaderStyleModel is ISerializeSupport;
                    }
                    list.Add(delayCanSeriablize);
                    if (delayCanSeriablize)
                    {
                        list.Add(Serializer.GetObjectXml((ISerializeSupport)this.RowHeaderStyleModel, "RowHeaderStyle"));
                    }
                    else
                    {
                        list.Add(this.RowHeaderStyleModel);
                    }
                }

                save = !this.RowHeaderSpanModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    list.Add(this.RowHeaderSpanModel);
                }

                save = !this.RowHeaderColumnAxisModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    list.Add(this.RowHeaderColumnAxisModel);
                }
                else
                {
                    list.Add(this.RowHeaderColumnAxisModel.GetSize(-1));
                }

                // The sheet corner has no axis model entry, only data, style and span.
                save = !this.SheetCornerDataModel.IsEmpty() ||
                    !this.AutoCalculation || this.Iteration ||
                    this.MaximumIterations != 1 ||
                    this.MaximumChange != 0.001 ||
                    this.ReferenceStyle != ReferenceStyle.A1;
                list.Add(save);
                if (save)
                {
                    this.sheetCornerDataModel.Changed -= new SheetDataModelEventHandler(this.OnDataModelChanged);
                    list.Add(this.sheetCornerDataModel);
                }
                save = !this.SheetCornerStyleModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    if (SheetCornerStyleModel is ICanSerializeXml)
                    {
                        delayCanSeriablize = ((ICanSerializeXml)SheetCornerStyleModel).CanSerializeXml;
                    }
                    else
                    {
                        delayCanSeriablize = SheetCornerStyleModel is ISerializeSupport;
                    }
                    list.Add(delayCanSeriablize);
                    if (delayCanSeriablize)
                    {
                        list.Add(Serializer.GetObjectXml((ISerializeSupport)this.SheetCornerStyleModel, "SheetCornerStyle"));
                    }
                    else
                    {
                        list.Add(this.SheetCornerStyleModel);
                    }
                }

                save = !this.SheetCornerSpanModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    list.Add(this.SheetCornerSpanModel);
                }

                // The main data model uses the same condition. Its change handler is also detached
                // before the model is stored.
                save = !this.DataModel.IsEmpty() ||
                    !this.AutoCalculation || this.Iteration ||
                    this.MaximumIterations != 1 ||
                    this.MaximumChange != 0.001 ||
                    this.ReferenceStyle != ReferenceStyle.A1;
                list.Add(save);
                if (save)
                {
                    this.dataModel.Changed -= new SheetDataModelEventHandler(this.OnDataModelChanged);
                    list.Add(this.DataModel);
                }
                save = !this.StyleModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    if (StyleModel is ICanSerializeXml)
                    {
                        delayCanSeriablize = ((ICanSerializeXml)StyleModel).CanSerializeXml;
                    }
                    else
                    {
                        delayCanSeriablize = StyleModel is ISerializeSupport;
                    }
                    list.Add(delayCanSeriablize);
                    if (delayCanSeriablize)
                    {
                        // The data-area style uses the serializer overload that also takes this
                        // sheet's assembly and a boolean option, unlike the header styles.
                        list.Add(Serializer.GetObjectXml((ISerializeSupport2)this.StyleModel, "DataAreaStyle", this.GetType().Assembly, true));
                    }
                    else
                    {
                        list.Add(this.StyleModel);
                    }
                }
            }

            if (IsTrackingViewState)
            {
                // Row and column axis models of the data area follow the same
                // whole-or-default-size pattern as the header axes.
                bool save2 = !this.RowAxisModel.IsEmpty();
                list.Add(save2);
                if (save2)
                {
                    list.Add(this.RowAxisModel);
                }
                else
                {
                    list.Add(this.RowAxisModel.GetSize(-1));
                }

                bool save3 = !this.ColumnAxisModel.IsEmpty();
                list.Add(save3);
                if (save3)
                {
                    list.Add(this.ColumnAxisModel);
                }
                else
                {
                    list.Add(this.ColumnAxisModel.GetSize(-1));
                }
            }
            if (this.IsTrackingViewState)
            {
                bool save = !this.SpanModel.IsEmpty();
                list.Add(save);
                if (save)
                {
                    list.Add(this.SpanModel);
                }
                // Selection is written only when at least one range is selected, with a flag in
                // front.
                list.Add(this.SelectionModel.Count > 0);
                if (this.SelectionModel.Count > 0)
                {
                    list.Add(this.SelectionModel);
                }
            }
            // Child sheets are written as a count, the relation names, and then one SheetState
            // each, so the reader knows how many entries to take.
            list.Add(this.childViews.Count);
            list.Add(relationNames);
            SheetState ss2;
            foreach (SheetView sheet in this.childViews)
            {
                ss2 = new SheetState();
                // The assembly name is recorded only when the child's type comes from a different
                // assembly than this sheet. Otherwise the full type name alone identifies it.
                if (sheet.GetType().Assembly != this.GetType().Assembly)
                {
                    ss2.assembly = sheet.GetType().Assembly.FullName;
                }
                ss2.sheet = sheet.GetType().FullName;
                // Each child saves its own state recursively, so nested children are saved inside
                // their parent's entry.
                ss2.state = sheet.SaveViewState();
                list.Add(ss2);
            }
            // The position of the active child in childViews is stored, or -1 when there is none.
            if (this.ChildView != null)
            {
                list.Add(this.childViews.IndexOf(this.ChildView));
            }
            else
            {
                list.Add(-1);
            }

            // Restores the named styles detached above. Every style model whose collection is now
            // null or empty receives ns, including one that had none before this call.
            if (ns != null && ns.Count > 0)
            {
                if (this.styleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)styleModel;
                    if (ss.NamedStyles == null || ss.NamedStyles.Count == 0)
                    {
                        ss.NamedStyles = ns;
                    }
                }
                if (this.rowHeaderStyleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)rowHeaderStyleModel;
                    if (ss.NamedStyles == null || ss.NamedStyles.Count == 0)
                    {
                        ss.NamedStyles = ns;
                    }
                }
                if (this.columnHeaderStyleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)columnHeaderStyleModel;
                    if (ss.NamedStyles == null || ss.NamedStyles.Count == 0)
                    {
                        ss.NamedStyles = ns;
                    }
                }
                if (this.sheetCornerStyleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)sheetCornerStyleModel;
                    if (ss.NamedStyles == null || ss.NamedStyles.Count == 0)
                    {
                        ss.NamedStyles = ns;
                    }
                }
                if (this.columnFooterStyleModel is INamedStyleSupport)
                {
                    ss = (INamedStyleSupport)columnFooterStyleModel;
                    if (ss.NamedStyles == null || ss.NamedStyles.Count == 0)
                    {
                        ss.NamedStyles = ns;
                    }
                }
            }

            // The trailing entries are print settings, selection and gray-area cursor settings,
            // the title info, the row template data and the layout mode.
            list.Add(this.printInfo.GetObjectData());
            list.Add(this.SelectionPolicy);
            list.Add(this.GrayAreaCursorType);
            list.Add(this.GrayAreaCursorImageUrl);
            // Whether the title uses the default style is written first, and the same value is
            // passed to GetObjectData, so both sides agree on the form of the title data.
            bool tiStyle = IsDefaultTitleInfoStyle(this.TitleInfo);
            list.Add(tiStyle);
            list.Add(this.TitleInfo.GetObjectData(tiStyle));
            // A null entry stands for a missing row template, so the list keeps the same length
            // either way.
            list.Add(this._rowTemplate != null ? this._rowTemplate.GetObjectData() : null);
            list.Add(this.LayoutMode);

            return savedState;
        }

        /// <summary>
        /// Loads formula strings into their corresponding cells.
        /// </summary>
        /// <param name="recalculate">Calculates the loaded formula strings when true.</param>
        public void LoadFormulas(bool recalculate)
        {
            // Only the default data model can load formulas. For any other model this call does
            // nothing.
            if (DataModel is DefaultSheetDataModel)
            {
                ((DefaultSheetDataModel)DataModel).LoadFormulas(recalculate);
            }
        }
          #region Protected Methods

        /// <summary>
        /// Creates the sheet data model to be used by the sheet view.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="colCount">The number of columns.</param>
        /// <returns>The <see cref="ISheetDataModel"/> sheet data model.</returns>
        protected virtual ISheetDataModel CreateDataModel(int rowCount, int colCount)
        {
            return new DefaultSheetDataModel(rowCount, colCount);
        }

        /// <summary>
        /// Creates the span model to be used by the sheet view.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="colCount">The number of columns.</param>
        /// <returns>The <see cref="ISheetSpanModel"/> span model.</returns>
        protected virtual ISheetSpanModel CreateSpanModel(int rowCount, int colCount)
        {
            // Row and column counts are not used; the span model starts empty.
            return new DefaultSheetSpanModel();
        }

        /// <summary>
        /// Creates the style model to be used by the sheet view.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="colCount">The number of columns.</param>
        /// <returns>The <see cref="ISheetStyleModel"/> style model.</returns>
        protected virtual ISheetStyleModel CreateStyleModel(int rowCount, int colCount)
        {
            // The sheet's namedStyles collection is passed in, so the new style model starts out
            // sharing it.
            return new DefaultSheetStyleModel(rowCount, colCount, this.namedStyles);
        }

        /// <summary>
        /// Creates the selection model to be used by the sheet view.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="colCount">The number of columns.</param>
        /// <returns>The selection model</returns>
        protected virtual ISheetSelectionModel CreateSelectionModel(int rowCount, int colCount)
        {
            // The counts are not used; the selection starts empty.
            return new DefaultSheetSelectionModel();
        }

        /// <summary>
        /// Creates the column axis model to be used by the sheet view.
        /// </summary>
        /// <param name="colCount">The number of columns.</param>
        /// <returns>The <see cref="ISheetAxisModel"/> column axis model.</returns>
        protected virtual ISheetAxisModel CreateColumnAxisModel(int colCount)
        {
            ISheetAxisModel columnAxisModel = new DefaultSheetAxisModel(colCount, SheetAxisOrientation.Horizontal);
            columnAxisModel.SetSortIndicator(-1, SortIndicator.Ascending);
            return columnAxisModel;
        }

        /// <summary>
        /// Creates the row axis model to be used by the sheet view.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <returns>The <see cref="ISheetAxisModel"/> row axis model.</returns>
        protected virtual ISheetAxisModel CreateRowAxisModel(int rowCount)
        {
            return new DefaultSheetAxisModel(rowCount, SheetAxisOrientation.Vertical);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Converts a view index to the model index for columns.
        /// </summary>
        /// <param name="column">The view index.</param>
        /// <returns>The model index.</returns>
        public int GetModelColumnFromViewColumn(int column)
        {
            // The map is read only for positions from firstCol up to firstCol + DataLength - 1
            // with a non-null entry. For example, after a move that sets columnIndexes[0] to 3,
            // view column 0 returns model column 3. Any unmapped position maps to itself.
            if (column >= firstCol
                 && firstCol + columnIndexes.DataLength > column
                 && columnIndexes[column] != null)
            {
                return (int)columnIndexes[column];
            }
            return column;
        }

        /// <summary>
        /// Converts a model index to the view index for columns.
        /// </summary>
        /// <param name="column">The model index.</param>
        /// <returns>The view index.</returns>
        public int GetViewColumnFromModelColumn(int column)
        {
            // Contains here yields the view position that holds the given model index, or a
            // negative value when none does. Then the index maps to itself.
            int result = columnIndexes.Contains(column);
            if (result >= 0)
            {
                return result;
            }
            return column;
        }
        /// <summary>
        /// Moves the view index of a column to a new location.
        /// </summary>
        /// <param name="column">The view index of the column to move.</param>
        /// <param name="count">The number of columns to move.</param>
        /// <param name="toColumn">The new view index for the column.</param>
        public void MoveColumn(int column, int count, int toColumn)
        {
            // Invalid arguments are ignored silently. toColumn may equal ColumnCount, which
            // targets the position after the last column.
            if (count < 1 || column < 0
                || column >= ColumnCount || toColumn < 0
                || toColumn > ColumnCount)
            {
                return;
            }
            // Every unmapped slot is first filled with its own index, so that the insert and
            // remove calls below shift real model indices instead of gaps.
            for (int i = 0; i < firstCol + ColumnCount; i++)
            {
                if (columnIndexes[i] == null)
                {
                    columnIndexes[i] = i;
                }
            }
            // Moving left: inserting count slots at toColumn pushes the source block right by
            // count, so it is read from column + count + i and then removed there. For column 5,
            // count 2 and toColumn 1, the block now at 7 and 8 is copied to 1 and 2, then 7 and 8
            // are removed.
            if (column > toColumn)
            {
                columnIndexes.InsertRange(toColumn, count);
                for (int i = 0; i < count; i++)
                {
                    columnIndexes[toColumn + i] = columnIndexes[column + count + i];
                }
                columnIndexes.RemoveRange(column + count, count);
            }
            else if (column + count - 1 < toColumn)
            {
                columnIndexes.InsertRange(toColumn, count);
                for (int i = 0; i < count; i++)
                {
                    columnIndexes[toColumn + i] = columnIndexes[column + i];
                }
                columnIndexes.RemoveRange(column, count);
            }
        }
        /// <summary>
        /// Converts a view index to the model index for rows.
        /// </summary>
        /// <param name="row">The view index.</param>
        /// <returns>The model index.</returns>
        public int GetModelRowFromViewRow(int row)
        {
            // Row counterpart of GetModelColumnFromViewColumn: rowIndexes is read only between
            // firstRow and firstRow + DataLength - 1 with a non-null entry. Otherwise the view row
            // is returned unchanged.
            if (row >= firstRow
                && firstRow + rowIndexes.DataLength > row
               && rowIndexes[row] != null)
            {
                return (int)rowIndexes[row];
            }
            return row;
        }

        /// <summary>
        /// Converts a model index to the view index for rows.
        /// </summary>
        /// <param name="row">The model index.</param>
        /// <returns>The view index.</returns>
        public int GetViewRowFromModelRow(int row)
        {
            // As for columns, a negative result from Contains means the model row has no entry, so
            // it maps to itself.
            int result = rowIndexes.Contains(row);
            if (result >= 0)
            {
                return result;
            }
            return row;
        }

        #endregion

 
    }

   }
