/*
 * Swaps the data, style, axis and selection models behind a SheetView's column header, row header,
 * column footer and main row and column axes, and holds a few helpers that pass on selection and
 * drawing changes. Most setters follow one path. They detach the sheet's handler from the current
 * model. Then they do one of three things: copy the incoming model into the existing one, build a
 * copy bound to this worksheet when the incoming model belongs to another worksheet, or adopt the
 * value outright. After that they reattach the handler and raise FirePropertyChanged. Each
 * assignment writes the sheet field and the matching documentModels property together, so both
 * refer to the same object. Data setters also report header or footer row growth or shrinkage, and
 * style setters repair the parent-style chain and named styles.
 */
using System;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        #region properties

        /// <summary>
        /// Returns or sets the column header data model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetDataModel ColumnHeaderDataModel
        {
            get { return columnHeaderModel; }
            // There are three outcomes. If the sheet is not freezing and both the old and new
            // models are SubDefaultSheetDataModel, the new content is copied into the existing
            // object, and documentModels is left untouched. A Sub model from another worksheet is
            // copied into the existing Sub model or into a fresh one bound to this worksheet.
            // Anything else, including a Sub model of this worksheet while freezing, is adopted as
            // is.
            set
            {
                // A null model is rejected before anything is detached, so a failed call leaves
                // the current model and its handler in place.
                if (value == null)
                    throw new ArgumentNullException("ColumnHeaderDataModel");
                // Both counts are read before any copy or replacement, so the comparison further
                // down sees the old size and the new size even when the existing object is
                // overwritten in place.
                int newRowCount = value.RowCount;
                int curRowCount = columnHeaderModel.RowCount;
                // The handler is removed first and added back after the swap. When the same object
                // is kept through CopyFrom, this stops OnDataModelChanged from being subscribed
                // twice and firing twice per change.
                columnHeaderModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
                FarPoint.Win.Spread.Model.SubDefaultSheetDataModel newModel = value as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                FarPoint.Win.Spread.Model.SubDefaultSheetDataModel dataModel = columnHeaderModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                // This is the in-place path. The existing model object keeps its identity, so
                // anything already holding a reference to columnHeaderModel stays valid.
                if (!isFreezing && newModel != null && dataModel != null)
                    dataModel.CopyFrom(newModel);
                else if (newModel != null && newModel._worksheet != worksheet)
                {
                    // A Sub model that belongs to another worksheet is never adopted directly. Its
                    // content is always brought into a model owned by this worksheet.
                    if (dataModel != null)
                        dataModel.CopyFrom(newModel);
                    else
                    {
                        // The fresh model is sized from this worksheet's column header sheet (its
                        // row count by the worksheet's column count) before the foreign content is
                        // copied in.
                        dataModel = new FarPoint.Win.Spread.Model.SubDefaultSheetDataModel(worksheet.ColumnHeaderSheet.RowCount, worksheet.ColumnCount, worksheet, SelectionMode2.None);
                        dataModel.CopyFrom(newModel);
                        columnHeaderModel = documentModels.ColumnHeaderDataModel2 = dataModel;
                    }
                }
                else
                {
                    // The value is adopted directly, and the field and
                    // documentModels.ColumnHeaderDataModel2 are set in one assignment so they
                    // cannot diverge.
                    columnHeaderModel = documentModels.ColumnHeaderDataModel2 = value;
                    // A model that is not bound to a worksheet cannot drive the worksheet-bound
                    // style, span and axis sub-models, so those are replaced with standalone
                    // defaults.
                    if (!(value is FarPoint.Win.Spread.Model.SubDefaultSheetDataModel))
                        ApplyColumnHeaderDefaults();
                }
                // The handler is reattached to whichever object ended up in columnHeaderModel: the
                // old object after a copy, a fresh copy, or the adopted value.
                columnHeaderModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);

                // Row add and remove notifications run when the sheet is not freezing, or when
                // isColumnBusy is set even during freezing.
                if (!isFreezing || isColumnBusy)
                {
                    // Example: the old model had 2 rows and the new one has 3, so
                    // OnAddColumnHeaderRows(2, 1) is called. The reverse case, 3 rows down to 1,
                    // calls OnRemoveColumnHeaderRows(1, 2). Equal counts raise neither call.
                    if (newRowCount > curRowCount)
                        OnAddColumnHeaderRows(curRowCount, newRowCount - curRowCount);
                    else if (newRowCount < curRowCount)
                        OnRemoveColumnHeaderRows(newRowCount, curRowCount - newRowCount);
                }
                // The property change is raised on every successful set, even when the row count
                // did not change.
                FirePropertyChanged("ColumnHeaderDataModel");
            }
        }

        /// <summary>
        /// Called when the column header data model is replaced by one that is not a
        /// SubDefaultSheetDataModel. It swaps out any worksheet-bound style, span and axis models
        /// for standalone ones sized to the header, and republishes each replacement through
        /// documentModels.
        /// </summary>
        private void ApplyColumnHeaderDefaults()
        {
            int rowCount = RowCount;
            int columnCount = ColumnCount;
            // Only a worksheet-bound style model is replaced. A style model that is already
            // standalone is kept with its existing settings.
            if (columnHeaderStyleModel is FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel)
            {
                columnHeaderStyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
                // The new style model has ColumnHeaderRowCount rows and the sheet's column count.
                // It is created before its default style is applied and before
                // RefreshColumnHeaderStyle runs, so the refresh reads the new model.
                documentModels.ColumnHeaderStyleModel2 = columnHeaderStyleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(ColumnHeaderRowCount, columnCount);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, columnHeaderDefaultStyle);
                RefreshColumnHeaderStyle();
                columnHeaderStyleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
            }

            // The span model is replaced when it is a SubDefaultSheetSpanModel, or when its exact
            // type is DefaultSheetSpanModel (not a subclass) and it has an OwnerSheet. A plain
            // DefaultSheetSpanModel with no owner is kept.
            if (columnHeaderSpanModel is FarPoint.Win.Spread.Model.SubDefaultSheetSpanModel
                || (columnHeaderSpanModel != null && columnHeaderSpanModel.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetSpanModel)
                && ((FarPoint.Win.Spread.Model.DefaultSheetSpanModel)columnHeaderSpanModel).OwnerSheet != null))
            {
                columnHeaderSpanModel.Changed -= new FarPoint.Win.Spread.Model.SheetSpanModelEventHandler(OnSpanModelChanged);
                documentModels.ColumnHeaderSpanModel2 = columnHeaderSpanModel = new FarPoint.Win.Spread.Model.DefaultSheetSpanModel();
                columnHeaderSpanModel.Changed += new FarPoint.Win.Spread.Model.SheetSpanModelEventHandler(OnSpanModelChanged);
            }
            // The worksheet-bound axis model is replaced by a vertical DefaultSheetAxisModel with
            // ColumnHeaderRowCount entries and a ColumnHeaderRowAxisParent. No Changed handler is
            // attached here.
            if (columnAxisModel is FarPoint.Win.Spread.Model.SubWorksheetAxisModel)
            {
                columnAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(ColumnHeaderRowCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical, new ColumnHeaderRowAxisParent());
                documentModels.ColumnHeaderRowAxisModel2 = columnAxisModel;
            }
        }

        /// <summary>
        /// Row-header counterpart of ApplyColumnHeaderDefaults. It replaces worksheet-bound style,
        /// span and axis models with standalone ones sized to the row header.
        /// </summary>
        private void ApplyRowHeaderDefaults()
        {
            int rowCount = RowCount;
            // The replacement style model is sized as RowCount by the current RowHeaderDataModel's
            // column count, takes primaryPainter as its direct info, and is refreshed before its
            // Changed handler is reattached.
            if (rowHeaderStyleModel is FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel)
            {
                rowHeaderStyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
                documentModels.RowHeaderStyleModel2 = rowHeaderStyleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(rowCount, RowHeaderDataModel.ColumnCount);
                rowHeaderStyleModel.SetDirectInfo(-1, -1, primaryPainter);
                RefreshRowHeaderStyle();
                rowHeaderStyleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
            }
            // Uses the same span rule as the column header: a Sub span model, or an exact
            // DefaultSheetSpanModel that has an OwnerSheet, is replaced with a fresh unowned one.
            if (rowHeaderSpanModel is FarPoint.Win.Spread.Model.SubDefaultSheetSpanModel
                || (rowHeaderSpanModel != null && rowHeaderSpanModel.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetSpanModel)
                && ((FarPoint.Win.Spread.Model.DefaultSheetSpanModel)rowHeaderSpanModel).OwnerSheet != null))
            {
                rowHeaderSpanModel.Changed -= new FarPoint.Win.Spread.Model.SheetSpanModelEventHandler(OnSpanModelChanged);
                documentModels.RowHeaderSpanModel2 = rowHeaderSpanModel = new FarPoint.Win.Spread.Model.DefaultSheetSpanModel();
                rowHeaderSpanModel.Changed += new FarPoint.Win.Spread.Model.SheetSpanModelEventHandler(OnSpanModelChanged);
            }
            // Gives the row header a horizontal axis with RowHeaderColumnCount entries and a
            // RowHeaderColumnAxisParent in place of the worksheet-bound one.
            if (rowHeaderAxisModel is FarPoint.Win.Spread.Model.SubWorksheetAxisModel)
            {
                rowHeaderAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(RowHeaderColumnCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Horizontal, new RowHeaderColumnAxisParent());
                documentModels.RowHeaderColumnAxisModel2 = rowHeaderAxisModel;
            }
        }

        /// <summary>
        /// Returns or sets the column footer data model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetDataModel ColumnFooterDataModel
        {
            get { return columnFooterDataModel; }
            // Follows the column header data path, with two additions: an outgoing aggregation
            // model releases its resources, and an incoming aggregation model is wired to the
            // footer, to the sheet's target data and to this worksheet.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("ColumnFooterDataModel");
                // Counts are captured before the swap so the add and remove notifications below
                // compare the old footer size with the new one.
                int newRowCount = value.RowCount;
                int curRowCount = columnFooterDataModel.RowCount;
                columnFooterDataModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
                // An outgoing AggregationDataModel calls ReleaseResources before the field is
                // reassigned, while the old instance is still reachable through
                // columnFooterDataModel.
                if (columnFooterDataModel is FarPoint.Win.Spread.Model.AggregationDataModel)
                    ((FarPoint.Win.Spread.Model.AggregationDataModel)columnFooterDataModel).ReleaseResources();
                FarPoint.Win.Spread.Model.SubDefaultSheetDataModel newModel = value as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                FarPoint.Win.Spread.Model.SubDefaultSheetDataModel dataModel = columnFooterDataModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                // When neither the copy path nor the foreign-worksheet path applies, the value is
                // adopted as given. This includes a Sub model of this worksheet while freezing.
                if (!isFreezing && dataModel!=null && newModel != null)
                    dataModel.CopyFrom(newModel);
                else if (newModel != null && newModel._worksheet != worksheet)
                {
                    if (dataModel != null)
                        dataModel.CopyFrom(newModel);
                    else
                    {
                        // A fresh footer model always starts with a single row and the worksheet's
                        // column count, then takes the foreign content through CopyFrom.
                        dataModel = new FarPoint.Win.Spread.Model.SubDefaultSheetDataModel(1, worksheet.ColumnCount, worksheet, SelectionMode2.Single);
                        dataModel.CopyFrom(newModel);
                        columnFooterDataModel = documentModels.ColumnFooterDataModel2 = dataModel;
                    }
                }
                else
                    columnFooterDataModel = documentModels.ColumnFooterDataModel2 = value;
                // The aggregation wiring below runs only when the model that ended up in place is
                // an AggregationDataModel. For other models these steps are skipped.
                FarPoint.Win.Spread.Model.AggregationDataModel dataModel1 = columnFooterDataModel as FarPoint.Win.Spread.Model.AggregationDataModel;
                if (dataModel1 != null)
                    dataModel1.Holder = this.ColumnFooter;
                if (dataModel1 != null)
                {
                    // this.dataModel is the sheet's main data model field, not the local dataModel
                    // above. When it is a GroupDataModel, aggregation targets the group's
                    // underlying TargetModel rather than the grouped view.
                    FarPoint.Win.Spread.Model.GroupDataModel modelGroup = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                    if (modelGroup != null)
                        dataModel1.SetTargetModel(modelGroup.TargetModel, true);
                    else
                        dataModel1.SetTargetModel(this.dataModel, true);
                }
                // The footer sheet is attached in Compact display mode only when
                // WorksheetFactory.AreSameSheet reports that the model's footerSheet differs from
                // this worksheet, so a model already attached here is not attached again.
                if (dataModel1 != null && !WorksheetFactory.AreSameSheet(dataModel1.footerSheet, worksheet))
                    dataModel1.AttachFooterSheet(worksheet, DisplayMode.Compact, true);

                // The handler is subscribed only after the aggregation model has its holder,
                // target and footer sheet, so change events reach a fully wired model.
                columnFooterDataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);

                // Same rule as the column header: footer row notifications run unless the sheet is
                // freezing without isColumnBusy.
                if (!isFreezing || isColumnBusy)
                {
                    if (newRowCount > curRowCount)
                        OnAddColumnFooterRows(curRowCount, newRowCount - curRowCount);
                    else if (newRowCount < curRowCount)
                        OnRemoveColumnFooterRows(newRowCount, curRowCount - newRowCount);
                }
                FirePropertyChanged("ColumnFooterDataModel");
            }
        }

        /// <summary>
        /// Returns or sets the row header style model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetStyleModel RowHeaderStyleModel
        {
            get { return rowHeaderStyleModel;} 
            // The parent chain is fixed twice: once on the incoming value, and again on the model
            // that ends up in place, which may be the existing object after CopyFrom or a fresh
            // copy.
            set
            {
                // With no parent, a model gets a RowHeaderStyleParent, but only when RalraNo is
                // null or has a Skin. Otherwise the parent stays null.
                FarPoint.Win.Spread.Model.IParentStyleModelSupport ps1 = value as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                if (ps1 != null)
                {
                    if (ps1.Parent == null)
                    {
                        if (this.RalraNo == null || this.RalraNo.Skin != null)
                            ps1.Parent = new RowHeaderStyleParent();
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.IParentStyleModelSupport ps2 =
                                ps1.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                        if (ps2 != null)
                        {
                            // The loop walks up while each Parent also implements
                            // IParentStyleModelSupport, and stops with ps1 at the last such link.
                            // Example: value → A → null ends with ps1 = A, and A then gets a
                            // DefaultStyleParent. If a link's Parent is some other kind of object,
                            // the chain is left as it is.
                            while (ps2 != null)
                                ps2 = (ps1 = ps2).Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            if (ps1.Parent == null)
                                ps1.Parent = new DefaultStyleParent();
                        }
                    }
                }

                // The handler is detached before the swap and reattached after the refresh, so the
                // refresh itself does not feed back into OnStyleModelChanged.
                rowHeaderStyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel dataModel = rowHeaderStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel newModel = value as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                // The copy, foreign-worksheet copy and adopt paths mirror the data model setters,
                // but they work on SubDefaultSheetStyleModel.
                if (!isFreezing && dataModel != null && newModel != null)
                    dataModel.CopyFrom(newModel);
                else if (newModel != null && newModel._worksheet != worksheet)
                {
                    if (dataModel != null)
                        dataModel.CopyFrom(newModel);
                    else
                    {
                        // The fresh style model is bound to this worksheet with
                        // SelectionMode2.Multiple; the column header uses None and the footer uses
                        // Single.
                        dataModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel(worksheet, SelectionMode2.Multiple);
                        dataModel.CopyFrom(newModel);
                        rowHeaderStyleModel = documentModels.RowHeaderStyleModel2 = dataModel;
                    }
                }
                else
                    rowHeaderStyleModel = documentModels.RowHeaderStyleModel2 = value;

                // Both the NamedStyles property and the namedStyles field must be non-null before
                // the sheet's named styles are shared with the model.
                if (NamedStyles != null && rowHeaderStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport
                    && namedStyles != null)
                {
                    FarPoint.Win.Spread.Model.INamedStyleSupport ns = (FarPoint.Win.Spread.Model.INamedStyleSupport)rowHeaderStyleModel;
                    NamedStyleCollection namedStyleCollection = ns.NamedStyles;
                    // The sheet's collection is given only to a model whose own named styles are
                    // null or empty, so a model arriving with its own named styles keeps them.
                    if (namedStyleCollection == null || namedStyleCollection.Count == 0)
                        ns.NamedStyles = NamedStyles;
                }

                // The same parent repair as above, applied to the model now stored in
                // rowHeaderStyleModel.
                if ((ps1 = rowHeaderStyleModel as FarPoint.Win.Spread.Model.IParentStyleModelSupport) != null)
                {
                    if (ps1.Parent == null)
                    {
                        if (this.RalraNo == null || this.RalraNo.Skin != null)
                            ps1.Parent = new RowHeaderStyleParent();
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.IParentStyleModelSupport ps =
                                ps1.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                        if (ps != null)
                        {
                            while (ps != null)
                                ps = (ps1 = ps).Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            if (ps1.Parent == null)
                                ps1.Parent = new DefaultStyleParent();
                        }
                    }
                }
                // Runs after the model, named styles and parents are settled, so the refreshed row
                // header style reflects the final chain.
                RefreshRowHeaderStyle();
                rowHeaderStyleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);

                FirePropertyChanged("RowHeaderStyleModel");
            }
        }

        /// <summary>
        /// Returns or sets the column header style model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetStyleModel ColumnHeaderStyleModel
        {
            get { return columnHeaderStyleModel; }
            set
            {
                // Column header version of the row header style setter. A parentless model gets a
                // ColumnHeaderStyleParent under the same RalraNo condition, and a chained model
                // gets a DefaultStyleParent at its top.
                FarPoint.Win.Spread.Model.IParentStyleModelSupport ps1 = value as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                if (ps1 != null)
                {
                    if (ps1.Parent == null)
                    {
                        if (this.RalraNo == null || this.RalraNo.Skin != null)
                            ps1.Parent = new ColumnHeaderStyleParent();
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.IParentStyleModelSupport ps2 =
                                ps1.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                        if (ps2 != null)
                        {
                            while (ps2 != null)
                                ps2 = (ps1 = ps2).Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            if (ps1.Parent == null)
                                ps1.Parent = new DefaultStyleParent();
                        }
                    }
                }

                // Detaching before the swap keeps the handler from being subscribed twice when
                // CopyFrom retains the same object.
                this.columnHeaderStyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel dataModel = this.columnHeaderStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel newModel = value as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                if (!isFreezing && dataModel != null && newModel != null)
                    dataModel.CopyFrom(newModel);
                else if (newModel != null && newModel._worksheet != worksheet)
                {
                    if (dataModel != null)
                        dataModel.CopyFrom(newModel);
                    else
                    {
                        // A fresh column header style model bound to this worksheet uses
                        // SelectionMode2.None and then receives the foreign content.
                        dataModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel(worksheet, SelectionMode2.None);
                        dataModel.CopyFrom(newModel);
                        this.columnHeaderStyleModel = documentModels.ColumnHeaderStyleModel2 = dataModel;
                    }
                }
                else
                    this.columnHeaderStyleModel = documentModels.ColumnHeaderStyleModel2 = value;

                // Named styles are shared only when the model supports them and has none of its
                // own.
                if (NamedStyles != null && columnHeaderStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport
                    && namedStyles != null)
                {
                    FarPoint.Win.Spread.Model.INamedStyleSupport ns = (FarPoint.Win.Spread.Model.INamedStyleSupport)columnHeaderStyleModel;
                    NamedStyleCollection namedStyleCollection = ns.NamedStyles;
                    if (namedStyleCollection == null || namedStyleCollection.Count == 0)
                        ns.NamedStyles = NamedStyles;
                }

                // The parent repair is repeated on the stored model, because it may differ from
                // the value handled before the swap.
                if ((ps1 = columnHeaderStyleModel as FarPoint.Win.Spread.Model.IParentStyleModelSupport) != null)
                {
                    if (ps1.Parent == null)
                    {
                        if (this.RalraNo == null || this.RalraNo.Skin != null)
                            ps1.Parent = new ColumnHeaderStyleParent();
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.IParentStyleModelSupport ps =
                                ps1.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                        if (ps != null)
                        {
                            while (ps != null)
                                ps = (ps1 = ps).Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            if (ps1.Parent == null)
                                ps1.Parent = new DefaultStyleParent();
                        }
                    }
                }
                // The refresh happens before the handler is reattached.
                RefreshColumnHeaderStyle();
                this.columnHeaderStyleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);

                FirePropertyChanged("ColumnHeaderStyleModel");
            }
        }

        /// <summary>
        /// Returns or sets the column footer style model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetStyleModel ColumnFooterStyleModel
        {
            get { return columnFooterStyleModel; }
            set
            {
                // Column footer version of the style setter. A parentless model gets a
                // ColumnFooterStyleParent when RalraNo is null or has a Skin.
                FarPoint.Win.Spread.Model.IParentStyleModelSupport ps1 = value as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                if (ps1 != null)
                {
                    if (ps1.Parent == null)
                    {
                        if (this.RalraNo == null || this.RalraNo.Skin != null)
                            ps1.Parent = new ColumnFooterStyleParent();
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.IParentStyleModelSupport ps2 =
                                ps1.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                        if (ps2 != null)
                        {
                            while (ps2 != null)
                                ps2 = (ps1 = ps2).Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            if (ps1.Parent == null)
                                ps1.Parent = new DefaultStyleParent();
                        }
                    }
                }
                // The swap below uses the same three paths; the foreign-worksheet copy is built
                // with SelectionMode2.Single.
                this.columnFooterStyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel dataModel = this.columnFooterStyleModel as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel newModel = value as FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel;
                if (!isFreezing && dataModel != null && newModel != null)
                    dataModel.CopyFrom(newModel);
                else if (newModel != null && newModel._worksheet != worksheet)
                {
                    if (dataModel != null)
                        dataModel.CopyFrom(newModel);
                    else
                    {
                        // The fresh footer style model is published to
                        // documentModels.ColumnFooterStyleModel2 together with the field.
                        dataModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel(worksheet, SelectionMode2.Single);
                        dataModel.CopyFrom(newModel);
                        this.columnFooterStyleModel = documentModels.ColumnFooterStyleModel2 = dataModel;
                    }
                }
                else
                    this.columnFooterStyleModel = documentModels.ColumnFooterStyleModel2 = value as FarPoint.Win.Spread.Model.ISheetStyleModel;

                // The footer style model receives the sheet's named styles only when its own
                // collection is missing or empty.
                if (NamedStyles != null && columnFooterStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport
                    && namedStyles != null)
                {
                    FarPoint.Win.Spread.Model.INamedStyleSupport ns = (FarPoint.Win.Spread.Model.INamedStyleSupport)columnFooterStyleModel;
                    NamedStyleCollection namedStyleCollection = ns.NamedStyles;
                    if (namedStyleCollection == null || namedStyleCollection.Count == 0)
                        ns.NamedStyles = NamedStyles;
                }

                // The final model's parent chain is completed in the same way as the incoming
                // value's chain.
                if ((ps1 = columnFooterStyleModel as FarPoint.Win.Spread.Model.IParentStyleModelSupport) != null)
                {
                    if (ps1.Parent == null)
                    {
                        if (this.RalraNo == null || this.RalraNo.Skin != null)
                            ps1.Parent = new ColumnFooterStyleParent();
                    }
                    else
                    {
                        FarPoint.Win.Spread.Model.IParentStyleModelSupport ps =
                                ps1.Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                        if (ps != null)
                        {
                            while (ps != null)
                                ps = (ps1 = ps).Parent as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
                            if (ps1.Parent == null)
                                ps1.Parent = new DefaultStyleParent();
                        }
                    }
                }
                // The refresh happens before the handler is reattached.
                RefreshColumnFooterStyle();
                this.columnFooterStyleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);

                FirePropertyChanged("ColumnFooterStyleModel");
            }
        }

        /// <summary>
        /// Returns or sets the row axis model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel RowAxisModel
        {
            get { return rowAxisModel; }
            set
            {
                // A DefaultSheetAxisModel with no parent gets a RowAxisParent before anything
                // else, whether it ends up adopted or copied.
                if (value is FarPoint.Win.Spread.Model.DefaultSheetAxisModel
                    && ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent == null)
                    ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent = new RowAxisParent();

                // Both the Changed and the Changing subscriptions are removed from the outgoing
                // model, so a model that is replaced keeps no link back to this sheet.
                rowAxisModel.Changed -= new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(OnSheetRowAxisModelChanged);

                if (rowAxisModel is FarPoint.Win.Spread.Model.INotifySheetAxisModelChanging)
                    ((FarPoint.Win.Spread.Model.INotifySheetAxisModelChanging)rowAxisModel).Changing -= new FarPoint.Win.Spread.Model.SheetAxisModelChangingEventHandler(OnSheetRowAxisModelChanging);

                // When both models are WorksheetAxisModel, the content is copied into the existing
                // model. When only the current one is, AttachModel(value, isFreezing) is tried,
                // and the value replaces it only if that returns false. When neither is, the value
                // is adopted. When the value is a WorksheetAxisModel but the current model is not,
                // no branch assigns and the current model stays.
                FarPoint.Win.Spread.Model.WorksheetAxisModel newModel = value as FarPoint.Win.Spread.Model.WorksheetAxisModel;
                FarPoint.Win.Spread.Model.WorksheetAxisModel dataModel = rowAxisModel as FarPoint.Win.Spread.Model.WorksheetAxisModel;
                if (newModel != null && dataModel != null)
                    dataModel.CopyFrom(newModel);
                else if (rowAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel)
                {
                    if (!((FarPoint.Win.Spread.Model.WorksheetAxisModel)rowAxisModel).AttachModel(value, isFreezing))
                        rowAxisModel = documentModels.RowAxisModel2 = value;
                }
                else if (!(value is FarPoint.Win.Spread.Model.WorksheetAxisModel))
                    rowAxisModel = documentModels.RowAxisModel2 = value;

                // Changing is subscribed only when the final model implements
                // INotifySheetAxisModelChanging. Changed is always subscribed.
                if (rowAxisModel is FarPoint.Win.Spread.Model.INotifySheetAxisModelChanging)
                    ((FarPoint.Win.Spread.Model.INotifySheetAxisModelChanging)rowAxisModel).Changing += new FarPoint.Win.Spread.Model.SheetAxisModelChangingEventHandler(OnSheetRowAxisModelChanging);

                rowAxisModel.Changed += new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(OnSheetRowAxisModelChanged);

                // FireChanged runs in addition to FirePropertyChanged, so listeners to general
                // sheet changes also see the axis swap.
                FireChanged();
                FirePropertyChanged("RowAxisModel");
            }
        }

        /// <summary>
        /// Returns or sets the column axis model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnAxisModel
        {
            // The getter and setter both use the rowAxisModel2 field, and the setter publishes to
            // documentModels.ColumnAxisModel2.
            get { return rowAxisModel2; }
            set
            {
                // A parentless DefaultSheetAxisModel gets a ColumnAxisParent.
                if (value is FarPoint.Win.Spread.Model.DefaultSheetAxisModel
                    && ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent == null)
                    ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent = new ColumnAxisParent();

                // Both subscriptions are removed from the current column axis model before the
                // swap.
                rowAxisModel2.Changed -= new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(OnSheetColumnAxisModelChanged);

                if (rowAxisModel2 is FarPoint.Win.Spread.Model.INotifySheetAxisModelChanging)
                    ((FarPoint.Win.Spread.Model.INotifySheetAxisModelChanging)rowAxisModel2).Changing -= new FarPoint.Win.Spread.Model.SheetAxisModelChangingEventHandler(OnSheetColumnAxisModelChanging);

                // Same decision table as RowAxisModel. A WorksheetAxisModel value over a
                // non-WorksheetAxisModel current model leaves rowAxisModel2 unchanged.
                if (value is FarPoint.Win.Spread.Model.WorksheetAxisModel
                    && rowAxisModel2 is FarPoint.Win.Spread.Model.WorksheetAxisModel)
                    ((FarPoint.Win.Spread.Model.WorksheetAxisModel)rowAxisModel2).CopyFrom(value as FarPoint.Win.Spread.Model.WorksheetAxisModel);
                else if (rowAxisModel2 is FarPoint.Win.Spread.Model.WorksheetAxisModel)
                {
                    // If AttachModel returns true, the current WorksheetAxisModel stays in place
                    // and the value is not stored.
                    if (!((FarPoint.Win.Spread.Model.WorksheetAxisModel)rowAxisModel2).AttachModel(value, isFreezing))
                        rowAxisModel2 = documentModels.ColumnAxisModel2 = value;
                }
                else if (!(value is FarPoint.Win.Spread.Model.WorksheetAxisModel))
                    rowAxisModel2 = documentModels.ColumnAxisModel2 = value;

                // Handlers are added to whichever object is now in rowAxisModel2.
                if (rowAxisModel2 is FarPoint.Win.Spread.Model.INotifySheetAxisModelChanging)
                    ((FarPoint.Win.Spread.Model.INotifySheetAxisModelChanging)rowAxisModel2).Changing += new FarPoint.Win.Spread.Model.SheetAxisModelChangingEventHandler(OnSheetColumnAxisModelChanging);

                rowAxisModel2.Changed += new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(OnSheetColumnAxisModelChanged);

                FireChanged();
                FirePropertyChanged("ColumnAxisModel");
            }
        }

        /// <summary>
        /// Returns or sets the row header column axis model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel RowHeaderColumnAxisModel
        {
            get { return rowHeaderAxisModel; }
            set
            {
                // Row header axis models carry no Changed handlers here, so the swap has no detach
                // or reattach step and raises only FirePropertyChanged.
                FarPoint.Win.Spread.Model.SubWorksheetAxisModel dataModel = rowHeaderAxisModel as FarPoint.Win.Spread.Model.SubWorksheetAxisModel;
                FarPoint.Win.Spread.Model.SubWorksheetAxisModel newModel = value as FarPoint.Win.Spread.Model.SubWorksheetAxisModel;
                // A parent is assigned only to a non-Sub DefaultSheetAxisModel that has none; Sub
                // models are left as they come.
                if (newModel == null && value is FarPoint.Win.Spread.Model.DefaultSheetAxisModel
                    && ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent == null)
                    ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent = new RowHeaderColumnAxisParent();

                // Same three paths as the data setters, but the foreign-worksheet test uses the
                // Sub model's worksheet field.
                if (!isFreezing && dataModel != null && newModel != null)
                    dataModel.CopyFrom(newModel);
                else if (newModel != null && newModel.worksheet != worksheet)
                {
                    if (dataModel != null)
                        dataModel.CopyFrom(newModel);
                    else
                    {
                        // The fresh axis is sized by the row header sheet's column count, bound to
                        // this worksheet with SelectionMode2.Multiple, and then filled from the
                        // foreign model.
                        dataModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(worksheet.RowHeaderSheet.ColumnCount, null, worksheet, SelectionMode2.Multiple);
                        dataModel.CopyFrom(newModel);
                        rowHeaderAxisModel = documentModels.RowHeaderColumnAxisModel2 = dataModel;
                    }
                }
                else
                    rowHeaderAxisModel = documentModels.RowHeaderColumnAxisModel2 = value;
                // Only FirePropertyChanged is raised here.
                FirePropertyChanged("RowHeaderColumnAxisModel");
            }
        }

        /// <summary>
        /// Returns or sets the column header row axis model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnHeaderRowAxisModel
        {
            get { return columnAxisModel; }
            set
            {
                // Column header row axis: the same pattern as RowHeaderColumnAxisModel, with a
                // ColumnHeaderRowAxisParent for parentless default models.
                FarPoint.Win.Spread.Model.SubWorksheetAxisModel dataModel = columnAxisModel as FarPoint.Win.Spread.Model.SubWorksheetAxisModel;
                FarPoint.Win.Spread.Model.SubWorksheetAxisModel newModel = value as FarPoint.Win.Spread.Model.SubWorksheetAxisModel;
                if (newModel == null && value is FarPoint.Win.Spread.Model.DefaultSheetAxisModel
                    && ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent == null)
                    ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent = new ColumnHeaderRowAxisParent();

                if (!isFreezing && dataModel != null && newModel != null)
                    dataModel.CopyFrom(newModel);
                else if (newModel != null && newModel.worksheet != worksheet)
                {
                    if (dataModel != null)
                        dataModel.CopyFrom(newModel);
                    else
                    {
                        // The fresh axis takes the column header sheet's row count and
                        // SelectionMode2.None.
                        dataModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(worksheet.ColumnHeaderSheet.RowCount, null, worksheet, SelectionMode2.None);
                        dataModel.CopyFrom(newModel);
                        columnAxisModel = documentModels.ColumnHeaderRowAxisModel2 = dataModel;
                    }
                }
                else
                    columnAxisModel = documentModels.ColumnHeaderRowAxisModel2 = value;
                FirePropertyChanged("ColumnHeaderRowAxisModel");
            }
        }

        /// <summary>
        /// Returns or sets the column footer row axis model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnFooterRowAxisModel
        {
            get { return columnFooterAxisModel; }
            set
            {
                // Column footer row axis: the same pattern, with a ColumnFooterRowAxisParent for
                // parentless default models.
                FarPoint.Win.Spread.Model.SubWorksheetAxisModel dataModel = columnFooterAxisModel as FarPoint.Win.Spread.Model.SubWorksheetAxisModel;
                FarPoint.Win.Spread.Model.SubWorksheetAxisModel newModel = value as FarPoint.Win.Spread.Model.SubWorksheetAxisModel;
                if (newModel == null && value is FarPoint.Win.Spread.Model.DefaultSheetAxisModel
                    && ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent == null)
                    ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)value).Parent = new ColumnFooterRowAxisParent();

                if (!isFreezing && dataModel != null && newModel != null)
                    dataModel.CopyFrom(newModel);
                else if (newModel != null && newModel.worksheet != worksheet)
                {
                    if (dataModel != null)
                        dataModel.CopyFrom(newModel);
                    else
                    {
                        // The fresh footer axis starts with one entry and SelectionMode2.Single
                        // before CopyFrom.
                        dataModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(1, null, worksheet, SelectionMode2.Single);
                        dataModel.CopyFrom(newModel);
                        columnFooterAxisModel = documentModels.ColumnFooterRowAxisModel2 = dataModel;
                    }
                }
                else
                    columnFooterAxisModel = documentModels.ColumnFooterRowAxisModel2 = value;
                FirePropertyChanged("ColumnFooterRowAxisModel");
            }
        }

        /// <summary>
        /// Returns or sets the selection model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetSelectionModel SelectionModel
        {
            get { return selectionModel; }
            set
            {
                // The handler is removed only when the current model's exact type is
                // DefaultSheetSelectionModel. Subclasses and other implementations are never
                // subscribed by this setter.
                if (selectionModel != null && selectionModel.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetSelectionModel))
                    ((FarPoint.Win.Spread.Model.DefaultSheetSelectionModel)selectionModel).Changed -= new FarPoint.Win.Spread.Model.SheetSelectionModelEventHandler(OnSelectionModelChanged);

                if (value != null)
                {
                    // The exact-type check means a subclass of DefaultSheetSelectionModel takes
                    // the plain adopt path with no AttachSheet and no handler.
                    if (value.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetSelectionModel))
                    {
                        FarPoint.Win.Spread.Model.DefaultSheetSelectionModel newModel = (FarPoint.Win.Spread.Model.DefaultSheetSelectionModel)value;
                        // A model that is unattached, or already attached to this worksheet, is
                        // adopted. Before it is attached, the view's current selections are
                        // cleared with ClearSelections(false).
                        if (newModel.sheet == null || newModel.sheet == worksheet)
                        {
                            worksheet.View.ClearSelections(false);
                            newModel.AttachSheet(worksheet);
                            selectionModel = documentModels.SelectionModel2 = value;
                        }
                        else
                        {
                            // A model attached to another worksheet is not moved. Its selections
                            // are copied into a new model bound to this worksheet, and the source
                            // model stays with its own sheet.
                            FarPoint.Win.Spread.Model.DefaultSheetSelectionModel dataModel = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel(worksheet);
                            dataModel.CopySelectionsFrom(newModel);
                            selectionModel = documentModels.SelectionModel2 = dataModel;
                        }
                        ((FarPoint.Win.Spread.Model.DefaultSheetSelectionModel)selectionModel).Changed += new FarPoint.Win.Spread.Model.SheetSelectionModelEventHandler(OnSelectionModelChanged);
                    }
                    else
                        selectionModel = documentModels.SelectionModel2 = value;
                }
                else
                    selectionModel = documentModels.SelectionModel2 = value;

                // A null value is stored as is, and FireChanged and FirePropertyChanged run in
                // every case.
                FireChanged();
                FirePropertyChanged("SelectionModel");
            }
        }

        /// <summary>
        /// Handles changes from the default selection model. Range selections go to the first
        /// spread view's handler, but only when that view shows this sheet; otherwise they are
        /// dropped. Any other event becomes a UI selection notice with inclusive end coordinates.
        /// </summary>
        private void OnSelectionModelChanged(object sender, FarPoint.Win.Spread.Model.SheetSelectionModelEventArgs e)
        {
            // For the non-range case, the end coordinate is start + count - 1, and -1 is passed
            // through unchanged. Example: Row 2 with RowCount 3 gives rows 2 to 4, while Row -1
            // gives -1 for both row arguments.
            RangeSelectionEventArgs rangeArgs = e as RangeSelectionEventArgs;
            if (rangeArgs != null)
            {
                if (spreadViews.Count > 0)
                {
                    SpreadView view = (SpreadView)spreadViews[0];
                    // Only view index 0 is checked, and the event is forwarded only when that view
                    // reports this SheetView.
                    if (view.GetSheetView() == this)
                    {
                        view.OnSelectionModelChanged(sender, e);
                        return;
                    }
                }
            }
            else
                Worksheet.View.NotifyUISelection(e.Row, e.Column,
                    e.Row == -1 ? -1 : e.Row + e.RowCount - 1, e.Column == -1 ? -1 : e.Column + e.ColumnCount - 1);
        }

        /// <summary>
        /// Notifies the sheetview that the drawing has changed,
        /// </summary>
        internal void RefreshDrawingContainer()
        {
            // The refresh is skipped while RalraNo reports IsInitialized2 as true.
            FarPoint.Win.Spread.RalraNo spread = RalraNo;
            if (spread != null && spread.IsInitialized2) return;

            // There is nothing to refresh when there is no drawing container or it has no camera
            // binder.
            if (DrawingContainer != null && DrawingContainer.cameraBinder != null)
                DrawingContainer.cameraBinder.Refresh();
        }

        internal void InvalidateDrawingRange(FarPoint.Win.Spread.Model.CellRange range, bool forceRefresh = false)
        {
            // The range is passed to the camera binder with this sheet and forceRefresh; both
            // trailing flags are always false here.
            if (DrawingContainer != null && DrawingContainer.cameraBinder != null)
                DrawingContainer.cameraBinder.InvalidateRange(this, range, forceRefresh, false, false);
        }

        /// <summary>
        /// Widens the rectangle held in the ref parameters (row, column, rowCount, columnCount) so
        /// it also covers range, on the axis opposite the change. Row changes widen columns, and
        /// column changes widen rows.
        /// </summary>
        private void AdjustRangesForChange(FarPoint.Win.Spread.Model.CellRange changedRange, FarPoint.Win.Spread.Model.CellRange range, ref int row, ref int column, ref int rowCount, ref int columnCount)
        {
            // Columns widen when changedRange has a positive RowCount, or when its Row and
            // RowCount are both -1.
            if (changedRange.RowCount > 0 || (changedRange.Row == -1 && changedRange.RowCount == -1))
            {
                // Example: column 5, columnCount 3 (columns 5 to 7) and range.Column 2 give
                // columnCount 6 and column 2. Because of the else, a range that starts earlier is
                // not also checked for its far end. With range.Column 6 and ColumnCount 4, the end
                // 10 passes 8, so columnCount becomes 3 + 2 = 5.
                if (range.Column < column)
                {
                    columnCount = columnCount + (column - range.Column);
                    column = range.Column;
                }
                else if (range.Column + range.ColumnCount > column + columnCount)
                    columnCount = columnCount + (range.Column + range.ColumnCount - column - columnCount);
            }
            // Rows widen by the same rule when changedRange has a positive ColumnCount, or when
            // its Column and ColumnCount are both -1. The start is moved earlier first, and the
            // end is extended only when the start did not move.
            if (changedRange.ColumnCount > 0 || (changedRange.Column == -1 && changedRange.ColumnCount == -1))
            {
                if (range.Row < row)
                {
                    rowCount = rowCount + (row - range.Row);
                    row = range.Row;
                }
                else if (range.Row + range.RowCount > row + rowCount)
                    rowCount = rowCount + (range.Row + range.RowCount - row - rowCount);
            }
        }
        #endregion
   }
}
