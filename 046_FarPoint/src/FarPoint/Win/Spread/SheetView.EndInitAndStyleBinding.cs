/*
 * Finishes the sheet's two-phase initialization, rebinds the sheet's direct and named styles, and
 * then supplies protection checks, embedded-control management, background-image caching and
 * conditional-formatting hooks. EndInit is the central path. While isLoading is set it adopts
 * header text indices and the owner's named styles. It then clears isLoading and calls
 * ApplyDefaultStyles, so the Bind* methods may refresh direct styles from their style models.
 * After that it binds data, copies parse formats, rewires view events, reloads formulas, attaches
 * containers to the owning control, restores frozen panes and reapplies filtered-row styles. The
 * locked-range checks read composite styles and cell types, and only when Protect is set.
 */
namespace FarPoint.Win.Spread {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;

    using FarPoint.Win;
    using FarPoint.Win.Spread.Design;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Spread.DrawingSpace;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    
    
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.CalcEngine;
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet.Data;
    using System.Security;
    using System.Runtime.CompilerServices;



    public partial class SheetView
    {
        /// <summary>
        /// While initNestCount is above zero, a call only decrements it and returns, so the body
        /// runs only on a call that finds the count at zero. For example, with a count of 2 the
        /// first two calls return early and the third does all the work.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            if (this.initNestCount > 0)
            {
                this.initNestCount--;
                return;
            }

            // isLoading is set only around the header index reassignments and the named-style
            // adoption. The Bind* methods below skip their direct-style refresh while it is true,
            // so it must be cleared before ApplyDefaultStyles runs.
            this.isLoading = true;

            // Assigning each property its current or stored value runs the setter again. The row
            // header index takes its value from RowHeaderAutoTextIndex2 rather than from itself.
            this.ColumnHeaderAutoTextIndex = this.ColumnHeaderAutoTextIndex;
            this.RowHeaderAutoTextIndex = this.RowHeaderAutoTextIndex2;

            // Only a sheet whose worksheet type is Worksheet takes the layout, style, data
            // binding, parse format, formula, frozen pane and filter steps. Any other type skips
            // them but still has its views rewired and its containers attached.
            bool isSpreadsheetCore = ((GrapeCity.Spreadsheet.ISheet)this.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet;
            if (isSpreadsheetCore)
            {
                if (this.spreadViews.Count > 0)
                {
                    RalraNo spread = ((SpreadView)this.spreadViews[0]).Owner;
                    // The owner's collection is adopted only when the sheet has no named styles of
                    // its own, either null or empty. A sheet that already holds styles keeps them.
                    if (this.NamedStyles == null || this.NamedStyles.Count == 0)
                        this.NamedStyles = spread.NamedStyles;
                    this.UpdateAllNoteVisibility();
                }
            }
            this.isLoading = false;

            if (isSpreadsheetCore)
            {
                // Columns are laid out and default styles bound after isLoading is cleared. This
                // lets each Bind* method copy direct info from its style model when no named style
                // matches.
                this.LayoutAllColumns();
                this.ApplyDefaultStyles();

                // The design-time source is initialized first, including any BindingSource chain
                // under it, so that it is ready when assigned. DataMember is set only after
                // DataSource, so the member is resolved against the new source.
                if (this.designDataSource != null)
                {
                    this.EnsureInitialized(this.designDataSource as ISupportInitializeNotification);
                    this.DataSource = this.designDataSource;
                }
                if (this.designDataMember != null)
                    this.DataMember = this.designDataMember;
                
                // For each stored range, only its top-left cell is examined. The alternate-row
                // index passed to GetCompositeInfo is the view row modulo AltRowCount; for
                // example, with AltRowCount 2 and range row 5 it is 1. When that cell's formatter
                // supports parse formats, its parse format string and provider are copied into the
                // style model at the same model cell. The value read on the next step is cast to
                // string, so that cell's data must hold a string or null.
                if (this.parseFormatRanges != null && this.styleModel is IParseFormatSupport)
                {
                    StyleInfo info = null;
                    foreach (CellRange range in this.parseFormatRanges)
                    {
                        int modelRow = this.GetModelRowFromViewRow(range.Row);
                        int column = this.GetModelColumnFromViewColumn(range.Column);
                        info = new StyleInfo();
                        this.styleModel.GetCompositeInfo(modelRow, column, range.Row % this.styleModel.AltRowCount, info);
                        if ((info != null) && (info.Formatter is IParseFormatSupport))
                        {
                            string text = (string) this.dataModel.GetValue(modelRow, column);
                            object parsedValue = info.Formatter.Parse(text);
                            if (info.Formatter is IParseFormatSupport)
                            {
                                IParseFormatSupport formatter = (IParseFormatSupport) info.Formatter;
                                IParseFormatSupport modelFormatSupport = (IParseFormatSupport) this.styleModel;
                                string parseFormatString = string.Empty;
                                IFormatProvider parseFormatProvider = null;
                                formatter.GetParseFormat(modelRow, column, ref parseFormatString, ref parseFormatProvider);
                                modelFormatSupport.SetParseFormat(modelRow, column, parseFormatString, parseFormatProvider);
                            }
                        }
                    }
                }

                // Cached range axis data is invalidated after the column layout and style
                // rebinding above, so later lookups are recomputed.
                this.CachedLinearRangeAxisManager.InvalidateCaches();
            }

            // For each view, the four handlers are removed before they are added. This keeps a
            // view that was already subscribed from receiving each event twice. The view's models
            // are detached between removal and re-adding, then attached again and its layout
            // reset.
            foreach (SpreadView view in this.spreadViews)
            {
                if (view != null)
                {
                    this.PropertyChanged -= new SheetViewPropertyChangeEventHandler(view.OnSheetViewPropertyChanged);
                    this.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(view.OnSheetViewPropertyChanging);
                    this.CustomNameChanged -= new CustomNameEventHandle(view.OnCustomNameChanged);
                    this.TableChanged -= new TableChangedEventHandler(view.OnSheetTableChanged);

                    view.DetachSheetViewModels();

                    this.PropertyChanged += new SheetViewPropertyChangeEventHandler(view.OnSheetViewPropertyChanged);
                    this.CustomNameChanged += new CustomNameEventHandle(view.OnCustomNameChanged);
                    this.TableChanged += new TableChangedEventHandler(view.OnSheetTableChanged);
                    this.PropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(view.OnSheetViewPropertyChanging);
                    view.AttachSheetViewModels();
                    view.ResetLayout();
                }
            }

            if (isSpreadsheetCore)
            {
                // Formulas are loaded here only when no document load or deserialization is in
                // progress and an owning spread exists. Formula parsing is resumed for every core
                // worksheet either way.
                if (!this.isLoadingDocument && !this.deserializing && this.GetFirstOwnerSpread() != null)
                    this.LoadFormulas(false);

                this.ResumeFormulaParsing();
            }

            RalraNo spread2 = this.GetFirstOwnerSpread();

            // The formula engine's culture is set to invariant only while validations are loaded
            // and conditional formatting is attached, and it is then restored. The conditional
            // formatting model is attached only when it is bound to a different sheet view, so it
            // is not bound to this sheet twice.
            if (spread2 != null && !this.deserializing)
            {
                GrapeCity.CalcEngine.FormulaEngine formulaEngine = ((GrapeCity.Spreadsheet.WorkbookBase)Worksheet.WorkbookImpl).FormulaEngine;
                GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                this.LoadValidationsAfterImport();
                SheetConditionalFormattingModel cfModel = this.conditionalFormattingModel as SheetConditionalFormattingModel;
                if (cfModel != null && cfModel.ModelSheetView != this)
                    cfModel.AttachView(this, true, false);
                GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
            }

            // Cross-sheet references are refreshed only at design time, once the owner has
            // finished its own initialization.
            if (isSpreadsheetCore && spread2 != null && spread2.DesignMode && !spread2.initializing)
                this.RefreshCrossSheetReferences();
            
            // The owning control is the first view's owner, or null when there are no views. The
            // drawing, notes and validation-note containers are attached to that value even when
            // it is null, and the child-control container's owner is set to it.
            Control control = this.spreadViews != null && this.spreadViews.Count > 0 ? ((SpreadView)this.spreadViews[0]).Owner : null;

            if(DrawingContainer != null)
                DrawingContainer.AttachOwner(control, true, true);
            if(NotesContainer != null)
                NotesContainer.AttachOwner(control, true, true);

            if (this.dataValidationNote != null)
                this.dataValidationNote.AttachOwner(control, true, true);
            if (this.ControlContainer != null)
                this.ControlContainer.Owner = (RalraNo) control;
            
            if (isSpreadsheetCore)
            {
                // The frozen count is set to zero before being set to the split value. The final
                // assignment therefore always changes the value from zero to the split count, even
                // when FrozenRowCount already held it. The same applies to columns below.
                if (((GrapeCity.Spreadsheet.Worksheet) worksheet).View.SplitRow > 0)
                {
                    int splitRow = ((GrapeCity.Spreadsheet.Worksheet) worksheet).View.SplitRow;
                    this.FrozenRowCount = 0;
                    this.FrozenRowCount = splitRow;
                }

                if (((GrapeCity.Spreadsheet.Worksheet) worksheet).View.SplitColumn > 0)
                {
                    int splitColumn = ((GrapeCity.Spreadsheet.Worksheet) worksheet).View.SplitColumn;
                    this.FrozenColumnCount = 0;
                    this.FrozenColumnCount = splitColumn;
                }
                // Trailing frozen counts are applied from their stored second values only when
                // those values are positive. A zero leaves the current trailing count untouched.
                if (this.FrozenTrailingColumnCount2 > 0)
                    this.FrozenTrailingColumnCount = this.FrozenTrailingColumnCount2;
                if (this.FrozenTrailingRowCount2 > 0)
                    this.FrozenTrailingRowCount = this.FrozenTrailingRowCount2;
            }

            // In design mode the reference style is set to R1C1 only while the selection model is
            // refreshed and formulas are reloaded. The saved style is then put back, so the
            // caller's setting is unchanged afterward.
            ReferenceStyle savedReferenceStyle = ReferenceStyle;

            if (spread2 != null && spread2.DesignMode)
            {
                ReferenceStyle = ReferenceStyle.R1C1;
            }

            RefreshSelectionModel();
            ReloadFormulas();

            ReferenceStyle = savedReferenceStyle;

            if (isSpreadsheetCore)
            {
                this.EnsureActiveCell();

                DrawingContainer.UpdateShapesCollection(null);
            }

            // Charts are applied from this sheet to itself for sheets of every worksheet type,
            // after the active cell and shapes have been updated.
            this.ApplyChartsFrom(this, -1, -1, -1, -1, true);

            // Filtered-row styles are reapplied only when the filter is a StyleRowFilter and the
            // style model supports filtered-row formats. The in and out styles are used only when
            // they are NamedStyle instances; otherwise they count as null. The sheet's own filter
            // is handled first, then each table's filter with the same pair of styles.
            if (isSpreadsheetCore && this.RowFilter is StyleRowFilter && this.styleModel is IFilteredRowSupport)
            {
                StyleRowFilter filter = (StyleRowFilter) this.RowFilter;
                NamedStyle outStyle = filter.OutStyle as NamedStyle;
                NamedStyle newStyle = filter.InStyle as NamedStyle;
                // With neither an in nor an out named style there is nothing to apply, so the
                // style step is skipped.
                if (outStyle != null || newStyle != null)
                {
                this.ApplyFilteredRowStyles((DefaultRowFilter) this.RowFilter, newStyle, outStyle);
                if (this.TableModel != null)
                {
                    int count = this.TableModel.Count;
                    if (count > 0)
                    {
                        global::GrapeCity.Spreadsheet.Tables tableCollection = this.TableModel.Tables;
                        for (int i = 0; i < count; i++)
                        {
                            TableHandle table = (object)tableCollection[i] as TableHandle;
                            this.ApplyFilteredRowStyles(table.TableView.TableRowFilterInternal, newStyle, outStyle);
                        }
                    }
                }
                }
            }

            // The deserialized callback fires last, and only when no deserialization is in
            // progress. Print settings are then written to the worksheet's page setup.
            if (this.deserializedHandler != null && !this.isDeserializing)
                this.deserializedHandler(this, EventArgs.Empty);

            if (this.printInfo != null)
                this.printInfo.ApplyToPageSetup(this.worksheet, true);
        }
        /// <summary>
        /// Walks a BindingSource chain from the outside in. A component that is not yet initialized
        /// gets EndInit, and if it is a BindingSource its own DataSource is handled the same way.
        /// For example, a BindingSource over another BindingSource over a data set ends each
        /// uninitialized level in turn. A null component, or one already initialized, stops the
        /// walk, so sources beneath an initialized component are not visited.
        /// </summary>
        private void EnsureInitialized(ISupportInitializeNotification component)
        {
            if (component == null)
                return;
            if (!component.IsInitialized)
            {
                ((ISupportInitialize) component).EndInit();
                BindingSource source = component as BindingSource;
                if (source != null)
                {
                    this.EnsureInitialized(source.DataSource as ISupportInitializeNotification);
                }
            }
        }

        /// <summary>
        /// Returns without changes unless the filter has an auto filter with at least one condition
        /// applied. Negative bounds are widened, a negative first row to 0 and a negative last row
        /// to RowCount - 1. Each view row is mapped to its model row, and that row's bit in the
        /// result storage picks the style: a set bit picks the out style, a clear bit the in style.
        /// </summary>
        private void ApplyFilteredRowStyles(DefaultRowFilter filter, NamedStyle inStyle, NamedStyle outStyle)
        {
            if (filter != null)
            {
                AutoFilterAdapter spreadCommonAutoFilter = filter.SpreadCommonAutoFilter;
                if (spreadCommonAutoFilter == null
                    || !spreadCommonAutoFilter.IsAnyFilterApplied(-1))
                {
                    return;
                }
                int firstRowIndex = filter.FirstRowIndex;
                int lastRowIndex = filter.LastRowIndex;
                if (firstRowIndex < 0)
                    firstRowIndex = 0;
                if (lastRowIndex < 0)
                    lastRowIndex = this.RowCount - 1;
                // int.MinValue marks a missing style. For example, with a null in style, every row
                // whose bit is clear resolves to int.MinValue and is left untouched.
                int inIndex = (inStyle != null) ? inStyle.GetUniqueIndex() : -2147483648;
                int outIndex = (outStyle != null) ? outStyle.GetUniqueIndex() : -2147483648;
                // With a WorksheetStyleModel, the style's unique index is stored by model row and
                // no row event is raised. Any other model is cast to IFilteredRowSupport and given
                // the StyleInfo by view row, and a row-changed event is raised for each row
                // written.
                WorksheetStyleModel model = this.styleModel as WorksheetStyleModel;

                GrapeCity.Spreadsheet.IndexBitmap resultStorage = filter.SpreadCommonAutoFilter.GetResultStorage();
                if (model != null)
                {
                    for (int j = firstRowIndex; j <= lastRowIndex; j++)
                    {
                        int modelRow = this.GetModelRowFromViewRow(j);
                        int index = resultStorage.Get(modelRow) ? outIndex : inIndex;
                        if (index != -2147483648)
                            model.SetFilteredRowFormatInternal(modelRow, index);
                    }
                }
                else
                {
                    IFilteredRowSupport filteredRowSupport = (IFilteredRowSupport) this.styleModel;
                    for (int k = firstRowIndex; k <= lastRowIndex; k++)
                    {
                        int modelRowFromViewRow = this.GetModelRowFromViewRow(k);
                        StyleInfo info = resultStorage.Get(modelRowFromViewRow) ? outStyle : inStyle;
                        if (info != null)
                        {
                            filteredRowSupport.SetFilteredRowFormat(k, info);
                            this.RaiseSingleRowChanged(k);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds the direct styles in a fixed order: sheet default, column header, column footer,
        /// row header, corner, the footer corner in BindSheetStyle, and the filter bar. Each step
        /// is skipped for chart sheets.
        /// </summary>
        internal void ApplyDefaultStyles()
        {
            this.BindDefaultStyle();
            this.BindColumnHeaderStyle();
            this.BindColumnFooterStyle();
            this.BindRowHeaderStyle();
            this.BindCornerStyle();
            this.BindSheetStyle();
            this.BindAuxStyle();
        }

        /// <summary>
        /// Despite its name, this binds the column footer's corner style. Its Changed handler is
        /// removed first. If its name matches a named style, it is replaced by a SheetNamedStyle
        /// wrapping that style. The handler is then added back whatever the flatten setting, so the
        /// style in place afterward is always subscribed once.
        /// </summary>
        internal void BindSheetStyle()
        {
            if (!this.IsChartsheet)
            {
                string key = string.Empty;
                NamedStyle style = null;

                this.ColumnFooterSheetCornerStyle2.Changed -= new EventHandler(this.OnColumnFooterStyleChanged);
                key = this.ColumnFooterSheetCornerStyle2.Name;
                if (this.namedStyles != null && key.Length > 0)
                {
                    style = this.namedStyles.Find(key);
                }
                if (style != null)
                {
                    this.ColumnFooterSheetCornerStyle2 = new SheetNamedStyle(this, style.Name, style.Parent, style);
                }
                this.ColumnFooterSheetCornerStyle2.Changed += new EventHandler(this.OnColumnFooterStyleChanged);
            }
        }

        /// <summary>
        /// The corner's direct name comes from its style model when that model supports named
        /// styles, and is empty otherwise. A matching named style is wrapped, with vertical
        /// alignment set to Center when the style has none. With no match and no load in progress,
        /// the current direct info is copied into the existing style object. The name is cleared
        /// first when empty and reapplied afterward, so it survives the copy.
        /// </summary>
        internal void BindCornerStyle()
        {
            if (!this.IsChartsheet)
            {
                string str = string.Empty;
                NamedStyle style = null;

                this.SheetCornerStyle2.Changed -= new EventHandler(this.OnSheetCornerStyleChanged);
                if (this.SheetCornerStyleModel is INamedStyleSupport)
                {
                    str = ((INamedStyleSupport) this.SheetCornerStyleModel).GetDirectName(-1, -1);
                }
                else
                {
                    str = string.Empty;
                }

                if (this.namedStyles != null && str.Length > 0)
                {
                    style = this.namedStyles.Find(str);
                }

                if (style != null)
                {
                    this.SheetCornerStyle2 = new SheetNamedStyle(this, style.Name, style.Parent, style);
                    if (!this.SheetCornerStyle2.IsVerticalAlignmentSet())
                        this.SheetCornerStyle2.VerticalAlignment = CellVerticalAlignment.Center;
                }
                else if (!this.isLoading)
                {//PATCH: only reset style setting when deserialization is done. otherwise you'll loose all direct setting. since there is no name for the cell.
                    if (str.Length == 0)
                        this.SheetCornerStyle2.Name = null;
                    this.styleModel2.GetDirectInfo(-1, -1, this.SheetCornerStyle2);
                    if (str.Length > 0)
                        this.SheetCornerStyle2.Name = str;
                }
                RalraNo spread = GetFirstOwnerSpread();
                // With an owning spread, styles count as flattened when its LegacyBehaviors lack
                // the Style flag. Without one, the workbook's Styles setting decides, and a
                // missing worksheet or workbook gives false. The Changed handler is added back
                // only when styles are not flattened. For example, with the Style flag set, the
                // handler is added.
                bool isFlattenStyles = spread != null ?
                    (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0
                    : worksheet != null && worksheet.WorkbookImpl != null && ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Styles.IsFlattenStyles;

                if (!isFlattenStyles)
                {
                    this.SheetCornerStyle2.Changed += new EventHandler(this.OnSheetCornerStyleChanged);
                }
            }
        }

        /// <summary>
        /// Works like the corner binding, but the name is the sheet's DefaultStyleName and direct
        /// info comes from the main style model. An empty name leaves the style unnamed after the
        /// copy.
        /// </summary>
        internal void BindDefaultStyle()
        {
            if (!this.IsChartsheet)
            {
                string defaultStyleName = this.DefaultStyleName;
                NamedStyle style = null;
                this.StyleDirectStyle.Changed -= new EventHandler(this.OnStyleDirectStyleChanged);
                if (this.namedStyles != null && defaultStyleName.Length > 0)
                {
                    style = this.namedStyles.Find(defaultStyleName);
                }
                if (style != null)
                {
                    this.StyleDirectStyle = new SheetNamedStyle(this, style.Name, style.Parent, style);
                }
                else if (!this.isLoading) //PATCH: reset only deserialization happened. otherwise you'll loose last edit
                {
                    if (defaultStyleName.Length == 0)
                        this.StyleDirectStyle.Name = null;
                    this.styleModel.GetDirectInfo(-1, -1, this.StyleDirectStyle);
                    if (defaultStyleName.Length > 0)
                        this.StyleDirectStyle.Name = defaultStyleName;
                }
                
                RalraNo spread = GetFirstOwnerSpread();
                bool isFlattenStyles = spread != null ? 
                    (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0
                    : worksheet != null && worksheet.WorkbookImpl != null && ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Styles.IsFlattenStyles;

                if (!isFlattenStyles)
                {
                    this.StyleDirectStyle.Changed += new EventHandler(this.OnStyleDirectStyleChanged);
                }
            }
        }

        /// <summary>
        /// Works like the corner binding, using the column header style model for the name and for
        /// the direct info. The flatten setting is computed before the handler is removed, but it
        /// still only decides whether the handler is added back.
        /// </summary>
        internal void BindColumnHeaderStyle()
        {
            if (!this.IsChartsheet)
            {
                RalraNo spread = GetFirstOwnerSpread();
                bool isFlattenStyles = spread != null ?
                    (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0
                    : worksheet != null && worksheet.WorkbookImpl != null && ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Styles.IsFlattenStyles;

                string name = string.Empty;
                NamedStyle style = null;
                this.ColumnHeaderDirectStyle.Changed -= new EventHandler(this.OnColumnHeaderStyleChanged);
                if (this.ColumnHeaderStyleModel is INamedStyleSupport)
                {
                    name = ((INamedStyleSupport) this.ColumnHeaderStyleModel).GetDirectName(-1, -1);
                }
                else
                {
                    name = string.Empty;
                }

                if (this.namedStyles != null && name.Length > 0)
                {
                    style = this.namedStyles.Find(name);
                }

                if (style != null)
                {
                    this.ColumnHeaderDirectStyle = new SheetNamedStyle(this, style.Name, style.Parent, style);
                }
                else if (!this.isLoading) //PATCH: reset only deserialization happened. otherwise you'll loose last edit
                {
                    if (name.Length == 0)
                        this.ColumnHeaderDirectStyle.Name = null;
                    this.columnHeaderStyleModel.GetDirectInfo(-1, -1, this.ColumnHeaderDirectStyle);
                    if (name.Length > 0)
                        this.ColumnHeaderDirectStyle.Name = name;
                }

                if (!isFlattenStyles)
                {
                    this.ColumnHeaderDirectStyle.Changed += new EventHandler(this.OnColumnHeaderStyleChanged);
                }
            }
        }

        /// <summary>
        /// Runs only when a filter bar header style exists. Its stored name is looked up among the
        /// named styles, a match replaces it with a wrapper, and the handler is added back whatever
        /// the flatten setting.
        /// </summary>
        internal void BindAuxStyle()
        {
            if (!this.IsChartsheet)
            {
                string str = string.Empty;
                NamedStyle style = null;
                if (this.FilterBarHeaderStyle2 != null)
                {
                    this.FilterBarHeaderStyle2.Changed -= new EventHandler(this.OnFilterBarStyleChanged);
                    str = this.FilterBarHeaderStyle2.Name;
                    if (this.namedStyles != null && str.Length > 0)
                    {
                        style = this.namedStyles.Find(str);
                    }
                    if (style != null)
                    {
                        this.FilterBarHeaderStyle2 = new SheetNamedStyle(this, style.Name, style.Parent, style);
                    }
                    this.FilterBarHeaderStyle2.Changed += new EventHandler(this.OnFilterBarStyleChanged);
                }
            }
        }

        /// <summary>
        /// Works like the default style binding, with the name taken from the column footer's
        /// DefaultStyleName and direct info from the column footer style model.
        /// </summary>
        internal void BindColumnFooterStyle()
        {
            if (!this.IsChartsheet)
            {
                RalraNo spread = GetFirstOwnerSpread();
                bool isFlattenStyles = spread != null ?
                    (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0
                    : worksheet != null && worksheet.WorkbookImpl != null && ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Styles.IsFlattenStyles;
                
                string defaultStyleName = this.ColumnFooter.DefaultStyleName;
                NamedStyle style = null;
                this.ColumnFooterDirectStyle.Changed -= new EventHandler(this.OnColumnFooterDirectStyleChanged);

                if (this.namedStyles != null && defaultStyleName.Length > 0)
                {
                    style = this.namedStyles.Find(defaultStyleName);
                }
                if (style != null)
                {
                    this.ColumnFooterDirectStyle = new SheetNamedStyle(this, style.Name, style.Parent, style);
                }
                else if (!this.isLoading) //PATCH: reset only deserialization happened. otherwise you'll loose last edit
                {
                    if (defaultStyleName.Length == 0)
                        this.ColumnFooterDirectStyle.Name = null;
                    this.columnFooterStyleModel.GetDirectInfo(-1, -1, this.ColumnFooterDirectStyle);
                    if (defaultStyleName.Length > 0)
                        this.ColumnFooterDirectStyle.Name = defaultStyleName;
                }
                if (!isFlattenStyles)
                {
                    this.ColumnFooterDirectStyle.Changed += new EventHandler(this.OnColumnFooterDirectStyleChanged);
                }
            }
        }

        /// <summary>
        /// Works like the column header binding, with the row header style model supplying both the
        /// direct name and the direct info.
        /// </summary>
        internal void BindRowHeaderStyle()
        {
            if (!this.IsChartsheet)
            {
                RalraNo spread = GetFirstOwnerSpread();
                bool isFlattenStyles = spread != null ?
                    (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0
                    : worksheet != null && worksheet.WorkbookImpl != null && ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Styles.IsFlattenStyles;

                string name = string.Empty;
                NamedStyle style = null;

                this.RowHeaderDirectStyle.Changed -= new EventHandler(this.OnRowHeaderStyleChanged);
                if (this.RowHeaderStyleModel is INamedStyleSupport)
                {
                    name = ((INamedStyleSupport) this.RowHeaderStyleModel).GetDirectName(-1, -1);
                }
                else
                {
                    name = string.Empty;
                }

                if (this.namedStyles != null && name.Length > 0)
                {
                    style = this.namedStyles.Find(name);
                }

                if (style != null)
                {
                    this.RowHeaderDirectStyle = new SheetNamedStyle(this, style.Name, style.Parent, style);
                }
                else if (!this.isLoading) //PATCH: reset only deserialization happened. otherwise you'll loose last edit
                {
                    if (name.Length == 0)
                        this.RowHeaderDirectStyle.Name = null;
                    this.rowHeaderStyleModel.GetDirectInfo(-1, -1, this.RowHeaderDirectStyle);
                    if (name.Length > 0)
                        this.RowHeaderDirectStyle.Name = name;
                }
                if (!isFlattenStyles)
                {
                    this.RowHeaderDirectStyle.Changed += new EventHandler(this.OnRowHeaderStyleChanged);
                }
            }
        }

        /// <summary>
        /// The getter reads from the first view only and returns null when there is none. The
        /// setter pushes the value to every view and always stores it in the document models, so it
        /// is kept even when no view exists yet.
        /// </summary>
        internal SpreadViewportInfo ViewportInfo
        {
            get
            {
                if (this.spreadViews != null && this.spreadViews.Count > 0)
                {
                    return ((SpreadView)this.spreadViews[0]).GetViewportInfo(this);
                }
                return null;
            }
            set
            {
                if (this.spreadViews != null)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        view.SetViewportInfo(this, value, true);
                    }
                }
                this.documentModels.ViewportInfo2 = value;
            }
        }

        /// <summary>
        /// Resolves the designer host through GetService. With no designer host available, the
        /// service lookup gives null and so does this cast.
        /// </summary>
        internal IDesignerHost GetDesignerHost()
        {
            return (IDesignerHost)this.GetService(typeof(IDesignerHost));
        }

        /// <summary>
        /// Reads and writes the filterBarStyleLocked field, which ShouldSerializeRowFilter also
        /// checks. Setting this to true is therefore what allows the row filter to be serialized.
        /// </summary>
        [
        DefaultValue(false),
        DesignOnly(true),
        Category("Design"),
        EditorBrowsableAttribute(EditorBrowsableState.Never),
        Browsable(false),
        FpDescription("SheetView.SerializeModels")]
        public bool SerializeModels
        {
            get
            {
                return this.filterBarStyleLocked;
            }
            set
            {
                this.filterBarStyleLocked = value;
            }
        }

        /// <summary>
        /// An unprotected sheet always reports false. Otherwise each footer row is checked under
        /// each column in the range, with the alternate index taken as footer row modulo the main
        /// model's AltRowCount, and the first locked cell returns true. For example, a range at
        /// column 3 with ColumnCount 2 and 2 footer rows checks 4 cells. One StyleInfo is reused
        /// for each lookup.
        /// </summary>
        internal bool IsFooterRangeLocked(CellRange range)
        {
            if (!this.Protect)
                return false;
            StyleInfo info = new StyleInfo();
            for (int column = range.Column; column < (range.Column + range.ColumnCount); column++)
            {
                for (int j = 0; j < this.ColumnFooterRowCount; j++)
                {
                    int modelColumn = this.GetModelColumnFromViewColumn(column);
                    this.columnFooterStyleModel.GetCompositeInfo(j, modelColumn, j % this.styleModel.AltRowCount, info);
                    if (info.Locked)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as the footer check, over the column header rows and the column header style
        /// model. A range with ColumnCount 0 checks nothing and returns false.
        /// </summary>
        internal bool IsHeaderRangeLocked(CellRange range)
        {
            if (!this.Protect)
                return false;
            StyleInfo info = new StyleInfo();
            for (int column = range.Column; column < (range.Column + range.ColumnCount); column++)
            {
                for (int j = 0; j < this.ColumnHeaderRowCount; j++)
                {
                    int modelColumn = this.GetModelColumnFromViewColumn(column);
                    this.columnHeaderStyleModel.GetCompositeInfo(j, modelColumn, j % this.styleModel.AltRowCount, info);
                    if (info.Locked)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans every row header column for each row in the range, using model rows. Here the
        /// alternate index is the model row modulo AltRowCount rather than the header position.
        /// </summary>
        internal bool IsRowHeaderRangeLocked(CellRange range)
        {
            if (!this.Protect)
                return false;
            StyleInfo info = new StyleInfo();
            for (int row = range.Row; row < (range.Row + range.RowCount); row++)
            {
                for (int i = 0; i < this.RowHeaderColumnCount; i++)
                {
                    int modelRow = this.GetModelRowFromViewRow(row);
                    this.rowHeaderStyleModel.GetCompositeInfo(modelRow, i, modelRow % this.styleModel.AltRowCount, info);
                    if (info.Locked)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts the counts to inclusive ends. For example, Row 2 with RowCount 3 becomes rows 2
        /// through 4. A count of 0 at index 0 gives an end of -1, which IsBoundsLocked treats as
        /// the last row or column.
        /// </summary>
        internal bool IsRangeLocked(CellRange range)
        {
            return this.IsBoundsLocked(
                range.Row, 
                range.Column, 
                range.Row + range.RowCount - 1, 
                range.Column + range.ColumnCount - 1);
        }

        /// <summary>
        /// An unprotected sheet always reports false. A start of exactly -1 becomes 0, and any
        /// negative end becomes the last row or column. A cell counts as locked when its style is
        /// locked, or when its cell type reports Static or ReadOnly. The first such cell ends the
        /// scan with true.
        /// </summary>
        internal bool IsBoundsLocked(int startRow, int startColumn, int endRow, int endColumn)
        {
            if (!this.Protect)
                return false;

            if (startRow == -1)
                startRow = 0;
            if (endRow < 0)
                endRow = this.RowCount - 1;
            if (startColumn == -1)
                startColumn = 0;
            if (endColumn < 0)
                endColumn = this.ColumnCount - 1;


            // When the style model is a GroupStyleModel with a target, the target's
            // WorksheetStyleModel is read and the model indexes are remapped through
            // GetGroupIndexes. Without a WorksheetStyleModel, the StyleInfo path is used, with the
            // view row modulo AltRowCount.
            GroupStyleModel model = this.styleModel as GroupStyleModel;
            bool isTargetted = (model != null) && model.IsTargetted();
            WorksheetStyleModel model2 = isTargetted ? (model.Target as WorksheetStyleModel) : (this.styleModel as WorksheetStyleModel);
            bool isFlattenStyles = ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Styles.IsFlattenStyles;

            FarPoint.Win.Spread.CellType.ICellType cellType = null;
            for (int row = startRow; row <= endRow; row++)
            {
                int modelRow = this.GetModelRowFromViewRow(row);
                for (int column = startColumn; column <= endColumn; column++)
                {
                    int modelColumn = this.GetModelColumnFromViewColumn(column);
                    if (model2 != null)
                    {
                        int rowIndex = modelRow;
                        int columnIndex = modelColumn;
                        if (isTargetted)
                        {
                            model.GetGroupIndexes(ref rowIndex, ref columnIndex);
                        }

                        GrapeCity.Spreadsheet.StyleFormat styleFormat = model2.GetCompositeStyleFormat(rowIndex, columnIndex, -1, false, false);
                        if (CellPainter.IsLocked(ref styleFormat, isFlattenStyles))
                        {
                            return true;
                        }
                        cellType = CellPainter.GetCellType(ref styleFormat);
                    }
                    else
                    {
                        StyleInfo info = new StyleInfo();
                        this.styleModel.GetCompositeInfo(modelRow, modelColumn, row % this.styleModel.AltRowCount, info);
                        if (info.Locked)
                        {
                            return true;
                        }
                        cellType = info.CellType;
                    }
                    if ((cellType is EditBaseCellType) && ((EditBaseCellType)cellType).Static)
                    {
                        return true;
                    }
                    if ((cellType is RichTextCellType) && ((RichTextCellType)cellType).Static)
                    {
                        return true;
                    }
                    if ((cellType is IStaticSupport) && ((IStaticSupport)cellType).Static)
                    {
                        return true;
                    }
                    if ((cellType is IReadOnlySupport) && ((IReadOnlySupport)cellType).ReadOnly)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Setting is ignored when the data model supports grouping, so a grouped sheet keeps its
        /// current filter.
        /// </summary>
        [Browsable(false)]
        public IRowFilter RowFilter
        {
            get
            {
                return this.rowFilter;
            }
            set
            {
                if (!(this.dataModel is IGroupSupport))
                    this.SetRowFilter(value, false, false);
            }
        }

        /// <summary>
        /// The filter is serialized only when SerializeModels is on and a filter exists.
        /// </summary>
        private bool ShouldSerializeRowFilter()
        {
            return (this.filterBarStyleLocked && this.rowFilter != null);
        }

        internal bool HasRowFilter()
        {
            return this.rowFilter != null;
        }

        /// <summary>
        /// Remove the child control
        /// </summary>
        /// <param name="child">instance of Control</param>
        public virtual void RemoveControl(Control child)
        {
            if (child != null)
                this.RemoveControl(child.Name);
        }

        /// <summary>
        /// Remove the control with the specified name.
        /// </summary>
        /// <param name="name">child control's name</param>
        public virtual void RemoveControl(string name)
        {
            // The name must be non-null and non-empty, and a drawing container must exist. The
            // child is then removed from the control container by name and the container
            // repainted.
            if (name != null && name.Length > 0 && this.DrawingContainer != null)
            {
                this.ControlContainer.RemoveChild(name);
                this.ControlContainer.Invalidate();
            }
        }

        /// <summary>
        /// Clear all the child controls.
        /// </summary>
        public virtual void ClearControls()
        {
            if (this.ControlContainer != null)
            {
                this.ControlContainer.ClearChildren();
                this.ControlContainer.Invalidate();
            }
        }

        /// <summary>
        /// Add a control to sheet at 0,0.
        /// </summary>
        public virtual void AddControl(Control control)
        {
            // Controls that do not implement IEmbeddedControlSupport, or a missing container, are
            // silently ignored. The control's Top and Left are not changed here.
            if (control != null && control is IEmbeddedControlSupport && this.ControlContainer != null)
            {
                this.ControlContainer.AddChild(control);
                this.ControlContainer.Invalidate();
            }
        }
        /// <summary>
        /// Add a control to the sheet.
        /// </summary>
        public virtual void AddControl(Control control, int row, int column)
        {
            this.AddControl(control, row, column, 0, 0);
        }
        /// <summary>
        /// Add a control to the sheet.
        /// </summary>
        public virtual void AddControl(Control control, int row, int column, int offsetX, int offsetY)
        {
            // The row and column must lie within the sheet, or nothing is added. Top is the sum of
            // the heights of the rows above, and Left the sum of the widths of the columns before,
            // plus the offsets. For example, row 2 with heights 20 and 25 and offsetY 3 gives Top
            // 48.
            if (control != null && control is IEmbeddedControlSupport && this.ControlContainer != null
                && row >= 0 && row < this.RowCount && column >= 0 && column < this.ColumnCount)
            {
                control.Top = 0;
                control.Left = 0;
                for (int i = 0; i < row; i++) control.Top += this.GetRowHeight(i);
                for (int i = 0; i < column; i++) control.Left += this.GetColumnWidth(i);
                control.Left += offsetX;
                control.Top += offsetY;
                this.ControlContainer.AddChild(control);
                this.ControlContainer.Invalidate();
            }
        }

        /// <summary>
        /// Get the control by name.
        /// </summary>
        public virtual Control GetControl(string name)
        {
            // Returns null when there is no container; otherwise the result is whatever the
            // container's GetChild returns for the name.
            Control retControl = null;
            if (this.ControlContainer != null)
            {
                retControl = this.ControlContainer.GetChild(name);
            }
            return retControl;
        }

        /// <summary>
        /// Wraps ChildControlContainer. The attribute has the container's content serialized rather
        /// than the reference itself.
        /// </summary>
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            Browsable(false)        
        ]
        internal SpreadChildControlContainer ControlContainer
        {
            get { return this.ChildControlContainer; }
            set { this.ChildControlContainer = value; }
        }

        /// <summary>
        /// Get the designed and runtime added controls' collection.
        /// </summary>
        public SpreadChildControlContainer GetControlContainer()
        {
            return this.ChildControlContainer;
        }
        /// <summary>
        /// The container is serialized only when it holds at least one child.
        /// </summary>
        internal bool ShouldSerializeControlContainer()
        {
            return this.ChildControlContainer.Count > 0;
        }

        internal event GetCustomIconHandler GetCustomIcon;

        /// <summary>
        /// Returns null when nobody subscribes. With several subscribers, the multicast delegate
        /// returns the icon of the last handler invoked.
        /// </summary>
        internal Icon RaiseGetCustomIcon(GetCustomIconEventArgs e)
        {
            if (GetCustomIcon != null)
                return GetCustomIcon(this, e);
            return null;
        }

        /// <summary>
        /// Disposes the cached tiled image and clears the reference, so the next GetBackgroundImage
        /// call rebuilds it.
        /// </summary>
        internal void DisposeBackgroundImage()
        {
            if (this.cachedImage != null)
            {
                this.cachedImage.Dispose();
                this.cachedImage =null;
            }
        }

        /// <summary>
        /// A new image is built only for a Tile layout with a background image set and nothing
        /// cached; the export helper also writes imageFormat. In every other case the cached value
        /// is returned, which may be null.
        /// </summary>
        internal Image GetBackgroundImage(bool flag)
        {
            if ((this.BackgroundImage != null) && (this.cachedImage == null) && (this.BackgroundLayout == ImageLayout.Tile))
            {
                this.cachedImage = SpreadExcelExporter.GetBackgroundImage(this, out this.imageFormat, flag);
            }
            return this.cachedImage;
        }

        /// <summary>
        /// Keeps conditional formatting ranges in step with rows and columns inserted into or
        /// removed from the data model. Nothing happens for grouping data models or between
        /// SuspendRangeEvents and ResumeRangeEvents. Insert positions are mapped to view
        /// coordinates. For a removal, a model index not below the data model's current count is
        /// passed through unmapped. For example, with RowCount 8 and e.Row 8, RemoveRows receives 8
        /// directly.
        /// </summary>
        internal void OnModelDataChanged(SheetDataModelEventArgs e)
        {
            if (this.dataModel is IGroupSupport || this.isCachedImageValid)
                return;
            int row = this.GetViewRowFromModelRow(e.Row);
            int column = this.GetViewColumnFromModelColumn(e.Column);
            int rowCount = e.RowCount;
            int columnCount = e.ColumnCount;
            SheetDataModelEventType type = e.Type;
            IRangeSupport rangeSupport;
            switch (type)
            {
                case SheetDataModelEventType.RowsAdded:
                    rangeSupport = this.conditionalFormattingModel as IRangeSupport;
                    if (rangeSupport != null)
                        rangeSupport.AddRows(this.GetViewRowFromModelRow(e.Row), e.RowCount);
                    break;
                case SheetDataModelEventType.RowsRemoved:
                    rangeSupport = this.conditionalFormattingModel as IRangeSupport;
                    if (rangeSupport != null)
                    {
                        if (e.Row >= this.dataModel.RowCount)
                            rangeSupport.RemoveRows(e.Row, e.RowCount);
                        else
                            rangeSupport.RemoveRows(this.GetViewRowFromModelRow(e.Row), e.RowCount);
                    }
                    break;
                case SheetDataModelEventType.ColumnsAdded:
                    rangeSupport = this.conditionalFormattingModel as IRangeSupport;
                    if (rangeSupport != null)
                        rangeSupport.AddColumns(GetViewColumnFromModelColumn(e.Column), e.ColumnCount);
                    break;
                case SheetDataModelEventType.ColumnsRemoved:
                    rangeSupport = this.conditionalFormattingModel as IRangeSupport;
                    if (rangeSupport != null)
                    {
                        if (e.Column >= this.dataModel.ColumnCount)
                            rangeSupport.RemoveColumns(e.Column, e.ColumnCount);
                        else
                            rangeSupport.RemoveColumns(GetViewColumnFromModelColumn(e.Column), e.ColumnCount);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the flag that makes OnModelDataChanged ignore changes. There is no nesting count,
        /// so a single ResumeRangeEvents call turns tracking back on.
        /// </summary>
        internal void SuspendRangeEvents()
        {
            this.isCachedImageValid = true;
        }

        internal void ResumeRangeEvents()
        {
            this.isCachedImageValid = false;
        }

        internal void GetPrePaintRules(int row, int column, out IPrePaintConditionalFormattingRule prePaintRule, out IPrePaintTextConditionalFormattingRule prePaintTextRule)
        {
            // Asks for both ordinary and text rules at the given cell.
            GetPrePaintRulesInternal(row, column, out prePaintRule, out prePaintTextRule, true, true);
        }

        /// <summary>
        /// Wraps the rule arrays into composite rule objects. A null array yields a null output for
        /// that kind, so callers test each output separately.
        /// </summary>
        internal void GetPrePaintRulesInternal(int row, int column, out IPrePaintConditionalFormattingRule prePaintRule, out IPrePaintTextConditionalFormattingRule prePaintTextRule, bool includeRules, bool includeTextRules)
        {
            IPrePaintConditionalFormattingRule[] rules;
            IPrePaintTextConditionalFormattingRule[] rules2;
            GetPrePaintRules(row, column, out rules, out rules2, includeRules, includeTextRules);
            if (rules != null)
                prePaintRule = new PrePaintConditionalFormattingRule(rules);
            else
                prePaintRule = null;
            if (rules2 != null)
                prePaintTextRule = new PrePaintTextConditionalFormattingRule(rules2);
            else
                prePaintTextRule = null;
        }

        /// <summary>
        /// Exposes the raw rule arrays for both kinds of rules without wrapping them, unlike
        /// GetPrePaintRules.
        /// </summary>
        public void GetValidConditionalFormat(int row, int column, out IPrePaintConditionalFormattingRule[] prePaintCFRules, out IPrePaintTextConditionalFormattingRule[] prePaintTextCFRules)
        {
            GetPrePaintRules(row, column, out prePaintCFRules, out prePaintTextCFRules, true, true);
        }
    }



}
