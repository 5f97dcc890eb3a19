/*
 * Keeps a sheet's default styles, skin and per-cell style lookups consistent with its style and
 * axis models. ShouldSerializeModels detaches parent models and parent names for a moment, tests
 * whether anything beyond the defaults is present, then puts them back and resubscribes the style
 * Changed handlers. The handlers push edits of a default style into the named style of the same
 * name, or reinstall it as the model's sheet-level entry. Per-cell lookups have two paths. When
 * the style model is a WorksheetStyleModel they read the workbook's render style (a StyleFormat)
 * and convert it; otherwise they use StyleModel.GetCompositeInfo. In both, view indices are mapped
 * to model indices before validation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This is the class which represents the spreadsheet including cells data, formulas etc.
    /// </summary>
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, System.ICloneable, IRangeGroupSupport, System.IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Returns true when the sheet holds anything beyond its defaults. Split panes or a data
        /// source alone are enough. Otherwise it checks, in order: non-empty parent style or axis
        /// models, default styles whose parent names differ from the skin names, default styles
        /// with own settings, and finally any non-empty model once the sheet-level defaults are
        /// lifted out. Every parent, parent name and direct default it removes for a check is put
        /// back before returning.
        /// </summary>
        public bool ShouldSerializeModels()
        {
            // A sheet whose isRowDirty flag is clear is reported as not needing serialization,
            // without inspecting any model.
            if (!isRowDirty)
                return false;

            if (documentModels.ViewportInfo2 != null)
            {
                // More than one row pane or column pane counts as content that must be written.
                if (documentModels.ViewportInfo2.RowPaneCount > 1 || documentModels.ViewportInfo2.ColumnPaneCount > 1)
                    return true;
            }
            if (DataSource != null)
                return true;
            // hasCustomName collects the result. Each later detach block is guarded by
            // !hasCustomName, so once it is true the remaining parents stay attached and their
            // saved locals stay null. The restore steps then skip them.
            bool hasCustomName = false;
            FarPoint.Win.Spread.Model.ISheetStyleModel rtStyle = null, ctStyle = null, rmStyle = null, cmStyle = null;
            FarPoint.Win.Spread.Model.ISheetAxisModel rowAxisParent = null, rowAxisParent2 = null, rowHeaderAxisParent = null, columnAxisParent = null, columnFooterAxisParent = null;
            // The parent is cleared so the later IsEmpty checks on this model see only its own
            // entries. The saved parent is reattached near the end of the method.
            if (styleModel is FarPoint.Win.Spread.Model.IParentStyleModelSupport)
            {
                var sup = (FarPoint.Win.Spread.Model.IParentStyleModelSupport)styleModel;
                rtStyle = sup.Parent;
                if (rtStyle != null && !rtStyle.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            if (!hasCustomName && columnHeaderStyleModel is FarPoint.Win.Spread.Model.IParentStyleModelSupport)
            {
                var sup = (FarPoint.Win.Spread.Model.IParentStyleModelSupport)columnHeaderStyleModel;
                ctStyle = sup.Parent;
                if (ctStyle != null && !ctStyle.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            if (!hasCustomName && columnFooterStyleModel is FarPoint.Win.Spread.Model.IParentStyleModelSupport)
            {
                var sup = (FarPoint.Win.Spread.Model.IParentStyleModelSupport)columnFooterStyleModel;
                cmStyle = sup.Parent;
                if (cmStyle != null && !cmStyle.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            if (!hasCustomName && rowHeaderStyleModel is FarPoint.Win.Spread.Model.IParentStyleModelSupport)
            {
                var sup = (FarPoint.Win.Spread.Model.IParentStyleModelSupport)rowHeaderStyleModel;
                rmStyle = sup.Parent;
                if (rmStyle != null && !rmStyle.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            // Axis models follow the same pattern as the style models: save the parent, test
            // whether it is empty, then detach it.
            if (!hasCustomName && rowAxisModel is FarPoint.Win.Spread.Model.DefaultSheetAxisModel)
            {
                var sup = (FarPoint.Win.Spread.Model.DefaultSheetAxisModel)rowAxisModel;
                rowAxisParent = sup.Parent;
                if (rowAxisParent != null && !rowAxisParent.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            if (!hasCustomName && rowAxisModel2 is FarPoint.Win.Spread.Model.DefaultSheetAxisModel)
            {
                var sup = (FarPoint.Win.Spread.Model.DefaultSheetAxisModel)rowAxisModel2;
                rowAxisParent2 = sup.Parent;
                if (rowAxisParent2 != null && !rowAxisParent2.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            if (!hasCustomName && rowHeaderAxisModel is FarPoint.Win.Spread.Model.DefaultSheetAxisModel)
            {
                var sup = (FarPoint.Win.Spread.Model.DefaultSheetAxisModel)rowHeaderAxisModel;
                rowHeaderAxisParent = sup.Parent;
                if (rowHeaderAxisParent != null && !rowHeaderAxisParent.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            if (!hasCustomName && columnAxisModel is FarPoint.Win.Spread.Model.DefaultSheetAxisModel)
            {
                var sup = (FarPoint.Win.Spread.Model.DefaultSheetAxisModel)columnAxisModel;
                columnAxisParent = sup.Parent;
                if (columnAxisParent != null && !columnAxisParent.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            if (!hasCustomName && columnFooterAxisModel is FarPoint.Win.Spread.Model.DefaultSheetAxisModel)
            {
                var sup = (FarPoint.Win.Spread.Model.DefaultSheetAxisModel)columnFooterAxisModel;
                columnFooterAxisParent = sup.Parent;
                if (columnFooterAxisParent != null && !columnFooterAxisParent.IsEmpty())
                    hasCustomName = true;
                sup.Parent = null;
            }
            // The parent names of the seven default styles are saved, because all seven are
            // blanked below and must be restored afterwards.
            string rowHeaderParent = primaryPainter.Parent, columnHeaderParent = columnHeaderDefaultStyle.Parent, columnFooterParent = columnFooterDefaultStyle.Parent,
                cachedParent = cachedCellStyle.Parent, defaultParent = painterCache.Parent, cornerParent = footerCellStyle.Parent, cellParent = defaultCellStyle.Parent;

            // A default style whose parent name is not the expected skin style name, or not
            // DataAreaDefaultName for painterCache, counts as customized.
            if (rowHeaderParent != DefaultStyleCollection.SkinRowHeaderStyle.Name ||
                columnHeaderParent != DefaultStyleCollection.SkinColumnHeaderStyle.Name ||
                cornerParent != DefaultStyleCollection.SkinCornerStyle.Name ||
                cachedParent != DefaultStyleCollection.SkinColumnFooterStyle.Name ||
                defaultParent != DataAreaDefaultName)
                hasCustomName = true;

            // The handlers are unsubscribed for the duration of the temporary edits below. This
            // keeps those edits from being pushed into named styles or reinstalled into the
            // models. They are subscribed again at the end.
            primaryPainter.Changed -= new EventHandler(OnRowHeaderStyleChanged);
            columnHeaderDefaultStyle.Changed -= new EventHandler(OnColumnHeaderStyleChanged);
            columnFooterDefaultStyle.Changed -= new EventHandler(OnColumnFooterStyleChanged);
            cachedCellStyle.Changed -= new EventHandler(OnCornerStyleChanged);
            painterCache.Changed -= new EventHandler(OnStyleModelChanged2);
            footerCellStyle.Changed -= new EventHandler(OnSheetCornerStyleChanged);
            defaultCellStyle.Changed -= new EventHandler(SyncFilterBarHeaderStyle);

            // With every parent name blank, IsEmpty on each default style reflects only the
            // settings made on that style itself.
            primaryPainter.Parent = columnHeaderDefaultStyle.Parent = defaultCellStyle.Parent = columnFooterDefaultStyle.Parent = cachedCellStyle.Parent = painterCache.Parent = footerCellStyle.Parent = "";
            if (!hasCustomName)
            {
                if (!primaryPainter.IsEmpty || !columnHeaderDefaultStyle.IsEmpty ||
                    !defaultCellStyle.IsEmpty || !columnFooterDefaultStyle.IsEmpty || !cachedCellStyle.IsEmpty ||
                    !painterCache.IsEmpty || !footerCellStyle.IsEmpty)
                    hasCustomName = true;
            }
            if (!hasCustomName)
            {
                // The sheet-level entry at (-1, -1) is set to null in four models so that the
                // model IsEmpty tests below ignore the default styles. The same four style objects
                // are installed again right after the test.
                rowHeaderStyleModel.SetDirectInfo(-1, -1, null);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, null);
                columnFooterStyleModel.SetDirectInfo(-1, -1, null);
                styleModel.SetDirectInfo(-1, -1, null);
                // Any model that still holds an entry (data, spans, selection, axes, styles,
                // headers or footers) means there is something to serialize.
                if (!rowAxisModel2.IsEmpty() || !columnHeaderModel.IsEmpty() || !columnAxisModel.IsEmpty() || !columnFooterAxisModel.IsEmpty() || !columnHeaderSpanModel.IsEmpty() || !columnHeaderStyleModel.IsEmpty() || !columnFooterDataModel.IsEmpty() || !columnFooterAxisModel.IsEmpty() || !columnFooterSpanModel.IsEmpty() || !columnFooterStyleModel.IsEmpty() || !dataModel.IsEmpty() || !rowAxisModel.IsEmpty() || !rowHeaderAxisModel.IsEmpty() || !rowHeaderModel.IsEmpty()
                    || !rowHeaderSpanModel.IsEmpty() || !rowHeaderStyleModel.IsEmpty() || !selectionModel.IsEmpty() || !spanModel.IsEmpty() || !styleModel.IsEmpty())
                    hasCustomName = true;
                rowHeaderStyleModel.SetDirectInfo(-1, -1, primaryPainter);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, columnHeaderDefaultStyle);
                columnFooterStyleModel.SetDirectInfo(-1, -1, columnFooterDefaultStyle);
                styleModel.SetDirectInfo(-1, -1, painterCache);
            }
            // The saved parent names are restored whatever the outcome of the checks.
            primaryPainter.Parent = rowHeaderParent;
            columnHeaderDefaultStyle.Parent = columnHeaderParent;
            columnFooterDefaultStyle.Parent = columnFooterParent;
            cachedCellStyle.Parent = cachedParent;
            painterCache.Parent = defaultParent;
            footerCellStyle.Parent = cornerParent;
            defaultCellStyle.Parent = cellParent;
            // A saved parent is non-null only when its block ran and found a parent. Only those
            // models get their parent reattached.
            if (rtStyle != null)
                ((FarPoint.Win.Spread.Model.IParentStyleModelSupport)styleModel).Parent = rtStyle;
            if (ctStyle != null)
                ((FarPoint.Win.Spread.Model.IParentStyleModelSupport)columnHeaderStyleModel).Parent = ctStyle;
            if (cmStyle != null)
                ((FarPoint.Win.Spread.Model.IParentStyleModelSupport)columnFooterStyleModel).Parent = cmStyle;
            if (rmStyle != null)
                ((FarPoint.Win.Spread.Model.IParentStyleModelSupport)rowHeaderStyleModel).Parent = rmStyle;
            if (rowAxisParent != null)
                ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)rowAxisModel).Parent = rowAxisParent;
            if (rowAxisParent != null)
                ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)rowAxisModel).Parent = rowAxisParent;
            if (rowAxisParent2 != null)
                ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)rowAxisModel2).Parent = rowAxisParent2;
            if (rowHeaderAxisParent != null)
                ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)rowHeaderAxisModel).Parent = rowHeaderAxisParent;
            if (columnAxisParent != null)
                ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)columnAxisModel).Parent = columnAxisParent;
            if (columnFooterAxisParent != null)
                ((FarPoint.Win.Spread.Model.DefaultSheetAxisModel)columnFooterAxisModel).Parent = columnFooterAxisParent;
            // OnCornerStyleChanged and SyncFilterBarHeaderStyle are always resubscribed. The other
            // five handlers are resubscribed only when noFlat is false.
            cachedCellStyle.Changed += new EventHandler(OnCornerStyleChanged);
            RalraNo ralraNo = RalraNo;
            // When RalraNo is present, noFlat is true if its LegacyBehaviors lacks the Style flag.
            // Without RalraNo, the workbook's IsFlattenStyles setting decides. If there is no
            // worksheet or host, noFlat is false.
            bool noFlat = ralraNo != null ? (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0 : worksheet != null && worksheet.Host != null ? ((GrapeCity.Spreadsheet.Workbook)worksheet.Host).Styles.IsFlattenStyles : false;
            if (!noFlat)
            {
                primaryPainter.Changed += new EventHandler(OnRowHeaderStyleChanged);
                columnHeaderDefaultStyle.Changed += new EventHandler(OnColumnHeaderStyleChanged);
                columnFooterDefaultStyle.Changed += new EventHandler(OnColumnFooterStyleChanged);
                painterCache.Changed += new EventHandler(OnStyleModelChanged2);
                footerCellStyle.Changed += new EventHandler(OnSheetCornerStyleChanged);
            }
            defaultCellStyle.Changed += new EventHandler(SyncFilterBarHeaderStyle);
            return hasCustomName;
        }
        /// <summary>
        /// Reacts to edits of the row header default style. If the style is named, the edit is
        /// copied into the named style of that name and a property change is raised. If it is
        /// unnamed, a NamedStyle built from it is installed as the row header model's sheet-level
        /// entry at (-1, -1).
        /// </summary>
        private void OnRowHeaderStyleChanged(object sender, System.EventArgs e)
        {
            if (primaryPainter.Name.Length > 0)
            {
                if (namedStyles != null)
                {
                    var mainNamedStyle = namedStyles.Find(primaryPainter.Name);
                    // The IsUpdating flag is set around CopyFrom, so an invocation that arrives
                    // while the flag is set does not start another copy.
                    if (mainNamedStyle != null && !primaryPainter.IsUpdating) {
                        primaryPainter.IsUpdating = true;
                        mainNamedStyle.CopyFrom(primaryPainter);
                        primaryPainter.IsUpdating = false;
                    }
                }
                FirePropertyChanged("RowHeaderStyleModel");
            }
            else
            {
                rowHeaderStyleModel.SetDirectInfo(-1, -1, new NamedStyle(primaryPainter.Name, primaryPainter.Parent, primaryPainter));
            }
        }
        /// <summary>
        /// Same handling as the row header handler, applied to the column header default style and
        /// columnHeaderStyleModel.
        /// </summary>
        private void OnColumnHeaderStyleChanged(object sender, System.EventArgs e)
        {
            if (columnHeaderDefaultStyle.Name.Length > 0)
            {
                if (namedStyles != null)
                {
                    var mainNamedStyle = namedStyles.Find(columnHeaderDefaultStyle.Name);
                    if (mainNamedStyle != null && !columnHeaderDefaultStyle.IsUpdating) {
                        columnHeaderDefaultStyle.IsUpdating = true;
                        mainNamedStyle.CopyFrom(columnHeaderDefaultStyle);
                        columnHeaderDefaultStyle.IsUpdating = false;
                    }
                }
                FirePropertyChanged("ColumnHeaderStyleModel");
            }
            else
            {
                columnHeaderStyleModel.SetDirectInfo(-1, -1, new NamedStyle(columnHeaderDefaultStyle.Name, columnHeaderDefaultStyle.Parent, columnHeaderDefaultStyle));
            }
        }
        /// <summary>
        /// Same handling again, for the column footer default style and columnFooterStyleModel.
        /// </summary>
        private void OnColumnFooterStyleChanged(object sender, System.EventArgs e)
        {
            if (columnFooterDefaultStyle.Name.Length > 0) {
                if (namedStyles != null)
                {
                    var mainNamedStyle = namedStyles.Find(columnFooterDefaultStyle.Name);
                    if (mainNamedStyle != null && !columnFooterDefaultStyle.IsUpdating) {
                        columnFooterDefaultStyle.IsUpdating = true;
                        mainNamedStyle.CopyFrom(columnFooterDefaultStyle);
                        columnFooterDefaultStyle.IsUpdating = false;
                    }
                }
                FirePropertyChanged("ColumnFooterStyleModel");
            } else
                columnFooterStyleModel.SetDirectInfo(-1, -1, new NamedStyle(columnFooterDefaultStyle.Name, columnFooterDefaultStyle.Parent, columnFooterDefaultStyle));
        }
        /// <summary>
        /// For the data-area default there is no copy into a named style. Instead the worksheet's
        /// cached sheet style is cleared (argument false), so the next lookup reflects the edit.
        /// </summary>
        private void OnStyleModelChanged2(object sender, System.EventArgs e)
        {
            if (painterCache.Name.Length > 0) {
                FirePropertyChanged("StyleModel");
                worksheet.ClearCachedSheetStyle(false);
            } else
                styleModel.SetDirectInfo(-1, -1, new NamedStyle(painterCache.Name, painterCache.Parent, painterCache));
        }
        /// <summary>
        /// Unlike the other handlers, a named corner style with no match in namedStyles is passed
        /// to ApplyNamedStyle. When the style is unnamed, it is installed into FilterStyleModel
        /// rather than into a header model.
        /// </summary>
        private void OnSheetCornerStyleChanged(object sender, System.EventArgs e)
        {
            if (footerCellStyle.Name.Length > 0) {
                if (namedStyles != null)
                {
                    var mainNamedStyle = namedStyles.Find(footerCellStyle.Name);
                    // The IsUpdating check guards both the copy and the ApplyNamedStyle call.
                    if (!footerCellStyle.IsUpdating) {
                        if (mainNamedStyle != null) {
                            footerCellStyle.IsUpdating = true;
                            mainNamedStyle.CopyFrom(footerCellStyle);
                            footerCellStyle.IsUpdating = false;
                        } else
                            ApplyNamedStyle(footerCellStyle.Name, footerCellStyle.Parent, true, null);
                    }
                }
                FirePropertyChanged("SheetCornerStyle");
            }
            else
                FilterStyleModel.SetDirectInfo(-1, -1, new NamedStyle(footerCellStyle.Name, footerCellStyle.Parent, footerCellStyle));
        }
        /// <summary>
        /// Gets or sets the active skin which is a predefined format of the cell style.
        /// </summary>
        /// <remarks>
        /// A skin is a predefined appearance format for a SheetView. This allows you to set the 
        /// appearance of the sheet at one time rather than property by property. 
        /// </remarks>
        /// <seealso cref="SheetSkin">SheetSkin Class</seealso>
        [Category("Appearance"), FpDescription("SheetView.ActiveSkin"), DefaultValue((string)null), Editor(typeof(SheetSkinEditor), typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(SheetSkinConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true)]
        public virtual SheetSkin ActiveSkin
        {
            // Returns null only when no skin is stored, RalraNo exists and its Skin is null.
            // Otherwise it returns the stored skin, falling back to DefaultSkins.Default (also
            // when RalraNo is null).
            get
            {
                if (sheetSkin == null && RalraNo != null && RalraNo.Skin == null)
                    return null;
                if (sheetSkin != null)
                    return sheetSkin;
                return DefaultSkins.Default;
            }
            set
            {
                // hadSkin is true only when the getter currently yields null and a non-null skin
                // is being assigned.
                bool hadSkin = ActiveSkin == null && value != null;
                // Assigning null resets the styles first; the stored skin then becomes null.
                if (value == null)
                    ResetStyles();
                sheetSkin = value;
                if (sheetSkin != null)
                {
                    // A skin that is already being applied is not applied again.
                    if (!sheetSkin.IsApplying)
                    {
                        sheetSkin.Apply(this);
                    }
                }

                // Example: the sheet already shows the default skin and Default is assigned. The
                // skin is applied, then the field is set back to null, so the getter falls back to
                // Default and nothing is serialized. If the getter was null before, the field
                // keeps Default, because with a null field the getter would again return null.
                if (!hadSkin && sheetSkin != null && sheetSkin.Equals(DefaultSkins.Default))
                    sheetSkin = null;
            }
        }
        /// <summary>
        /// Only a skin stored in the field is serialized; the DefaultSkins.Default fallback is not.
        /// </summary>
        internal bool ShouldSerializeActiveSkin()
        {
            return sheetSkin != null;
        }
        /// <summary>
        /// Gets the cell type of the specified filter bar cell.
        /// </summary>
        /// <param name="column">The column index of the cell.</param>
        /// <returns>The cell type that is applied to this cell.</returns>
        public virtual ICellType GetFilterBarCellType(int column)
        {
            // Reads the composite style of filter bar row 0 at the model column for the given view
            // column, passing -1 as the alternating-row index.
            var info = new StyleInfo();
            info = FilterBar.styleModel.GetCompositeInfo(0, GetModelColumnFromViewColumn(column), -1, info);
            return info.CellType;
        }

        /// <summary>
        /// Builds what is needed to paint one cell. The composite style (at model indices) has any
        /// matching conditional format merged into it and is turned into an Appearance. Sheet-wide
        /// settings then fill in the font, selection, lock and null appearance, and the selection
        /// state and lock flag are reported.
        /// </summary>
        internal void GetCellAppearance(int viewRow, int viewCol, out Appearance app, out object value, out bool isSelected, out bool lockBackColor)
        {
            StyleInfo info = new StyleInfo();
            app = new Appearance();
            int modelRow = GetModelRowFromViewRow(viewRow);
            int modelCol = GetModelColumnFromViewColumn(viewCol);
            // The alternating-row index is viewRow modulo AltRowCount. Example: with AltRowCount
            // 2, view row 5 gives index 1.
            StyleModel.GetCompositeInfo(modelRow, modelCol, viewRow % StyleModel.AltRowCount, info);

            try
            {
                value = GetValue(viewRow, viewCol);
            }
            catch (Exception)
            {
                throw;
            }
            NamedStyle condStyle = null;
            // Conditional formats are evaluated on view indices and the cell value. A matching
            // format is merged into the composite info before the appearance is read.
            if ((StyleModel is IConditionalFormatSupport))
            {
                IConditionalFormatSupport formatSupport = (IConditionalFormatSupport)StyleModel;
                condStyle = formatSupport.GetValidConditionalFormat(viewRow, viewCol, value, DataModel);
                if (condStyle != null)
                    info.Merge(condStyle, true);
            }
            info.GetAppearance(app);

            // A cell without its own font takes the font of the owner of the first SpreadView in
            // spreadViews.
            if (app.Font == null)
                app.Font = ((SpreadView)spreadViews[0]).Owner.Font;
            app.VisualStyles = ((SpreadView)spreadViews[0]).VisualStyles;

            isSelected = selectionModel.IsSelected(viewRow, viewCol);

            app.SelectionBackColor = SelectionBackColor;
            app.SelectionForeColor = SelectionForeColor;
            // Lock colors and the lock font from the cell style take precedence; the sheet values
            // fill them only when they are empty. Selection and null settings always come from the
            // sheet.
            if (app.LockBackColor == System.Drawing.Color.Empty)
                app.LockBackColor = LockBackColor;
            if (app.LockForeColor == System.Drawing.Color.Empty)
                app.LockForeColor = LockForeColor;
            app.NullBackColor = NullBackColor;
            app.NullForeColor = NullForeColor;
            app.NullFont = NullFont;
            if (app.LockFont == null)
                app.LockFont = LockFont;
            app.SelectionFont = SelectionFont;
            // The lock color applies only when the sheet is protected and the cell is locked.
            lockBackColor = Protect && info.Locked;
        }

        /// <summary>
        /// Gets the style information of the specified cell.
        /// </summary>
        /// <param name="row">The zero-based index of the row for which to calculate information.</param>
        /// <param name="column">The zero-based index of the column for which to calculate information.</param>
        /// <returns>The style information attached to the specified cell.</returns>
        public virtual StyleInfo GetStyleInfo(int row, int column)
        {
            // A fresh StyleInfo is filled; the table at the view position and the mapped model
            // indices are passed on, and the conditional-format result is discarded.
            var info = new StyleInfo();
            CfExecutedResult cf;
            TableView rView = GetTable(row, column);
            int modelRow = GetModelRowFromViewRow(row);
            int modelCol = GetModelColumnFromViewColumn(column);

            return ResolveStyleInfo(row, column, info, rView, modelRow, modelCol, out cf);
        }

        /// <summary>
        /// Gets the cell's appearance information.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="info">The information object used to contain the StyleInfo for the specified cell. 
        /// If not specified, a new one will be created and returned.</param>
        /// <returns>StyleInfo of specified cell</returns>
        public virtual StyleInfo GetStyleInfo(int row, int column, StyleInfo info)
        {
            // The caller's info is reused: ResolveStyleInfo resets it if it is not empty, or
            // creates a new one if it is null.
            CfExecutedResult cf;
            TableView rView = GetTable(row, column);
            int modelRow = GetModelRowFromViewRow(row);
            int modelCol = GetModelColumnFromViewColumn(column);

            return ResolveStyleInfo(row, column, info, rView, modelRow, modelCol, out cf);
        }

        /// <summary>
        /// Resolves one cell's style along one of three paths: a GroupStyleModel, a composite
        /// lookup, or the worksheet render style. It then applies the table header and total row
        /// rules and passes the number format to parse-aware cell parts.
        /// </summary>
        internal StyleInfo ResolveStyleInfo(int viewRow, int viewCol, StyleInfo info, TableView rView, int modelRow, int modelCol, out CfExecutedResult cf, bool isMatch = true)
        {
            int rows, cols;
            // Throws IndexOutOfRangeException for a model index below -1 or at or beyond the data
            // model's count. The value -1 is allowed for headers and footers.
            ValidateCellIndexes(modelRow, modelCol, out rows, out cols);
            if (info == null)
            {
                info = new StyleInfo();
            }
            else if (!info.IsEmpty)
            {
                info.Reset();
            }
            WinNumberFormatExtendData paf = null;
            // A row or column index of -1 marks a header or footer cell. These cells skip the
            // table and parse-format steps and, unless the model is a GroupStyleModel, use the
            // composite path.
            bool isHeaderFooter = (modelRow == -1 || modelCol == -1);
            if (StyleModel is GroupStyleModel)
            {
                cf = CfExecutedResult.Empty;
                // For group style models, the cell's format is composed first. On a group footer
                // row, that footer's column style is composited on top before conversion to
                // StyleInfo.
                cf.Format = ((StyleModel as GroupStyleModel).GetCompositeStyleFormat(modelRow, modelCol, viewRow % StyleModel.AltRowCount, worksheet, false, false));
                IGroupFooterSupport groupFooter = dataModel as IGroupFooterSupport;
                if (groupFooter != null && groupFooter.IsGroupFooter(modelRow))
                {
                    GroupFooter gf = groupFooter.GetGroupFooter(modelRow);
                    StyleInfo gfStyleModel = gf.StyleManager.GetColumnStyle(modelCol);
                    if (gfStyleModel != null)
                    {
                        StyleFormat sf = Worksheet.Host.ConvertToStyleFormatFromStyleInfo(gfStyleModel);
                        GrapeCity.Spreadsheet.Styles.Composite(ref cf.Format, ref sf);
                    }
                }
                worksheet.Host.ConvertToStyleInfo(ref cf.Format, info);
            }
            else if (!isMatch || isHeaderFooter || !(StyleModel is WorksheetStyleModel))
            {
                // The composite path also fills cf.Format by converting the result back, so
                // callers get a format on every path. It is used when isMatch is false, for header
                // or footer cells, or when the model is not a WorksheetStyleModel.
                info = StyleModel.GetCompositeInfo(modelRow, modelCol, viewRow % StyleModel.AltRowCount, info);
                cf = CfExecutedResult.Empty;
                cf.Format = worksheet.Host.ConvertToStyleFormat(info);
            }
            else
            {
                // The normalization step runs only when GetRenderStyle returns true and the host
                // is in flatten-style mode.
                bool useNormalizedStyle = ((GrapeCity.Spreadsheet.Workbook)worksheet.Host).Styles.GetRenderStyle((GrapeCity.Spreadsheet.Worksheet)worksheet, modelRow, modelCol, CellRenderOptions.None, out cf);
                if (useNormalizedStyle && worksheet.Host.IsFlattenStyleMode())
                    ((GrapeCity.Spreadsheet.Workbook)worksheet.Host).Styles.Normalize(ref cf);
                worksheet.Host.ConvertToStyleInfo(ref cf.Format, info);
                // When the converted info has no font but the format carries a non-empty one, the
                // font is kept as ECFFontStyle. ECFForeColorSet records whether that conversion
                // produced a style.
                if (info.Font == null)
                {
                    var font = cf.Format.Font;
                    if (!StyleUtils.IsEmptyFont(ref font, false))
                    {
                        info.ECFFontStyle = StyleBridge.ToSpreadFontStyle(ref font);
                        info.ECFForeColorSet = (info.ECFFontStyle != null);
                    }
                }
                // paf is assigned only on this path, so the parse-format step further down runs
                // only for worksheet-rendered cells.
                paf = StyleUtils.GetNumberFormatExtendData(ref cf.Format) as WinNumberFormatExtendData;
            }
            if (!isHeaderFooter)
            {
                if (rView != null)
                {
                    // Cells whose matched stylish table rule has a formatter keep their cell type.
                    // Otherwise a visible header row, or a visible total row cell without a
                    // formula, gets a text cell type.
                    bool isStylishTableRule = cf.IsMatchedStylishRule() && paf != null && paf.Formatter != null;
                    bool isHeaderOrTotalRow = false;
                    if (!isStylishTableRule)
                    {
                        bool isHeaderRow = rView.HeaderRowVisible && rView.HeaderRowIndex == viewRow;
                        isHeaderOrTotalRow = isHeaderRow;
                        if (isHeaderRow || (rView.TotalRowVisible && rView.TotalRowIndex == viewRow && string.IsNullOrEmpty(GetFormula(viewRow, viewCol))))
                        {
                            info.CellType = TableUtils.ConvertToTextCellType(info?.CellType, isHeaderRow);
                        }
                    }
                }
                // Only data cells inside the data model's bounds, with number-format data, receive
                // the parse format.
                if (modelRow >= 0 && modelCol >= 0 && modelRow < rows && modelCol < cols && paf != null)
                {
                    // The cell type takes precedence. Only when it is not parse-aware do the
                    // renderer, editor and formatter each receive the format code and provider.
                    if ((info.CellType is IParseFormatSupport || info.Renderer is IParseFormatSupport || info.Formatter is IParseFormatSupport || info.Editor is IParseFormatSupport))
                    {
                        if (info.CellType is IParseFormatSupport)
                        {
                            ((IParseFormatSupport)info.CellType).SetParseFormat(modelRow, modelCol, paf.formatCode, paf.formatProvider);
                        }
                        else
                        {
                            if (info.Renderer is IParseFormatSupport)
                            {
                                ((IParseFormatSupport)info.Renderer).SetParseFormat(modelRow, modelCol, paf.formatCode, paf.formatProvider);
                            }
                            if (info.Editor is IParseFormatSupport)
                            {
                                ((IParseFormatSupport)info.Editor).SetParseFormat(modelRow, modelCol, paf.formatCode, paf.formatProvider);
                            }
                            if (info.Formatter is IParseFormatSupport)
                            {
                                ((IParseFormatSupport)info.Formatter).SetParseFormat(modelRow, modelCol, paf.formatCode, paf.formatProvider);
                            }
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Checks the inclusive range from (row, column) to (endRow, endColumn). If row exceeds
        /// endRow, or column exceeds endColumn, the loops do not run and the result is false.
        /// </summary>
        internal bool IsAnyCellLocked(int row, int column, int endRow, int endColumn)
        {
            // With a worksheet style model and no mapped rows or columns, the whole range is
            // passed to the worksheet in one query.
            if (styleModel is WorksheetStyleModel && !HasMappedColumn && !HasMappedRow)
                return ((GrapeCity.Spreadsheet.Worksheet)worksheet).ContainsLockedCell(row, column, endRow, endColumn);

            // Otherwise each cell is checked through IsCellLocked, which maps view to model
            // indices. Example: rows 2 to 3 and columns 0 to 1 check four cells, stopping at the
            // first locked one.
            for (int r = row; r <= endRow; ++r)
            {
                for (int c = column; c <= endColumn; ++c)
                {
                    if (IsCellLocked(r, c))
                        return true;
                }
            }

            return false;
        }

        private void ValidateCellIndexes(int viewRow, int viewCol, out int rows, out int cols)
        {
            // Callers pass model indices. Example: with 10 rows, -1 and 9 pass while 10 and -2
            // throw; the message names 9 as the largest valid row.
            rows = dataModel.RowCount;
            cols = dataModel.ColumnCount;
            if (viewRow < -1 || viewRow >= rows)
            {
                throw new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), viewRow.ToString(), (rows- 1).ToString()));
            }
            if (viewCol < -1 || viewCol >= cols)
            {
                throw new System.IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), viewCol.ToString(), (cols - 1).ToString()));
            }
        }

        internal bool HasDirectStyle(int row, int col)
        {
            // A direct style id of int.MinValue means the cell has no direct style.
            if (styleModel is WorksheetStyleModel)
                return ((GrapeCity.Spreadsheet.Worksheet)worksheet).GetDirectStyleId(row, col) != int.MinValue;
            return styleModel.GetDirectInfo(row, col, null) != null;
        }

        internal IFormatter GetFormatter(int row, int column)
        {
            // On a WorksheetStyleModel the formatter is read straight from the resolved
            // StyleFormat, without building a StyleInfo. Other models go through GetStyleInfo.
            if (styleModel is WorksheetStyleModel)
            {
                StyleFormat sf = GetStyleFormat(row, column);
                return StyleBridge.GetFormatter(ref sf);
            }
            StyleInfo coll = GetStyleInfo(row, column);
            return coll.Formatter;
        }

        /// <summary>
        /// Gets the cell type of the specified cell.
        /// </summary>
        /// <param name="row">The zero-based index of the row of the cell.</param>
        /// <param name="column">The zero-based index of the column of the cell.</param>
        /// <returns>The cell type that is applied to this cell.</returns>
        public ICellType GetCellType(int row, int column)
        {
            // Same two paths as GetFormatter, returning the cell type.
            if (styleModel is WorksheetStyleModel)
            {
                StyleFormat sf = GetStyleFormat(row, column);
                return StyleBridge.GetCellType(ref sf);
            }
            StyleInfo coll = GetStyleInfo(row, column);
            return coll.CellType;
        }

        /// <summary>
        /// Gets the editor handling interaction for the specified cell.
        /// </summary>
        /// <param name="row">The zero-based index of the row of the cell.</param>
        /// <param name="column">The zero-based index of the column of the cell.</param>
        /// <returns>The editor handling interaction for the specified cell.</returns>
        public virtual IEditor GetEditor(int row, int column)
        {
            // The worksheet path reads the editor from the StyleFormat; other models return the
            // CellType from GetStyleInfo.
            if (styleModel is WorksheetStyleModel)
            {
                StyleFormat sf = GetStyleFormat(row, column);
                return StyleBridge.GetEditor(ref sf);
            }
            StyleInfo coll = GetStyleInfo(row, column);
            return coll.CellType;
        }

        /// <summary>
        /// Gets the renderer handling drawing for the specified cell.
        /// </summary>
        /// <param name="row">The zero-based index of the row of the cell.</param>
        /// <param name="column">The zero-based index of the column of the cell.</param>
        /// <returns>The renderer handling drawing for the specified cell.</returns>
        public virtual IRenderer GetRenderer(int row, int column)
        {
            // The worksheet path reads the renderer from the StyleFormat; other models return the
            // CellType from GetStyleInfo.
            if (styleModel is WorksheetStyleModel)
            {
                StyleFormat sf = GetStyleFormat(row, column);
                return StyleBridge.GetRenderer(ref sf);
            }
            StyleInfo coll = GetStyleInfo(row, column);
            return coll.CellType;
        }


        internal bool IsCellLocked(int row, int column)
        {
            // The view indices are mapped to model indices and queried as a one-cell range.
            if (styleModel is WorksheetStyleModel)
            {
                int rowModel = GetModelRowFromViewRow(row);
                int colModel = GetModelColumnFromViewColumn(column);
                return ((GrapeCity.Spreadsheet.Worksheet)worksheet).ContainsLockedCell(rowModel, colModel, rowModel, colModel);
            }
            StyleInfo info = GetStyleInfo(row, column);
            return info.Locked;
        }

        internal CellPadding GetCellPadding(int row, int column)
        {
            // Same two paths as GetFormatter, returning the padding.
            if (styleModel is WorksheetStyleModel)
            {
                StyleFormat sf = GetStyleFormat(row, column);
                return StyleBridge.GetCellPadding(ref sf);
            }
            StyleInfo coll = GetStyleInfo(row, column);
            return coll.CellPadding;
        }

        internal StyleFormat GetStyleFormat(int row, int column)
        {
            // Only data cells on a WorksheetStyleModel take the render result, which includes
            // conditional formatting and table rules. Header positions and other models go to
            // GetCellStyleFormat.
            if (styleModel is WorksheetStyleModel)
            {
                if (row >= 0 && column >= 0)
                {
                    CfExecutedResult cf;
                    GetCfExecutedResult(row, column, out cf);
                    return cf.Format;
                }
            }
            return GetCellStyleFormat(row, column, false);
        }


        /// <summary>
        /// Maps the view indices, validates the model indices (throwing on out-of-range values),
        /// then applies the render style.
        /// </summary>
        internal void GetCfExecutedResult(int viewRow, int viewCol, out CfExecutedResult cf)
        {
            int rows, cols;
            int modelRow = GetModelRowFromViewRow(viewRow);
            int modelCol = GetModelColumnFromViewColumn(viewCol);
            ValidateCellIndexes(modelRow, modelCol, out rows, out cols);
            ApplyRenderStyle(viewRow, viewCol, modelRow, modelCol, out cf);
        }

        internal void ApplyRenderStyle(int viewRow, int viewCol, int modelRow, int modelCol, out CfExecutedResult cf)
        {
            var ralraNo = GetFirstOwner();
            // The local named legacy is true when an owner exists and its LegacyBehaviors lacks
            // the Style flag; only then is the render result normalized. With no owner it is left
            // as returned.
            bool legacy = ralraNo != null && ((ralraNo as RalraNo).LegacyBehaviors & LegacyBehaviors.Style) == 0;
            if (((GrapeCity.Spreadsheet.Workbook)worksheet.Host).Styles.GetRenderStyle((GrapeCity.Spreadsheet.Worksheet)worksheet, modelRow, modelCol, CellRenderOptions.None, out cf) && legacy)
            {
                ((GrapeCity.Spreadsheet.Workbook)worksheet.Host).Styles.Normalize(ref cf);
            }

            // The steps below run only when the format carries CellStyleInfo extend data.
            var extendData = StyleUtils.GetExtendData(ref cf.Format) as CellStyleInfo;
            if (extendData != null)
            {
                ICellType ct = StyleBridge.GetCellType(ref cf.Format);

                WinNumberFormatExtendData paf = StyleUtils.GetNumberFormatExtendData(ref cf.Format) as WinNumberFormatExtendData;

                // The table lookup is skipped when tableRanges3 is empty. This mirrors the header
                // and total row rule in ResolveStyleInfo, but the converted cell type is written
                // back into cf.Format.
                if (ct != null && tableRanges3.Count > 0)
                {

                    bool isStylishTableRule = GrapeCity.Spreadsheet.Win.SCStyleExtensions.IsMatchedStylishRule(cf) && paf != null && paf.Formatter != null;
                    
                    if (!isStylishTableRule)
                    {
                        var t = GetTable(viewRow, viewCol);
                        if (t != null)
                        {
                            bool isHeaderOrTotalRow = false;
                            bool isHeaderRow = t.HeaderRowVisible && t.HeaderRowIndex == viewRow;
                            isHeaderOrTotalRow = isHeaderRow;
                            if (isHeaderRow || (t.TotalRowVisible && t.TotalRowIndex == viewRow && string.IsNullOrEmpty(GetFormula(viewRow, viewCol))))
                            {
                                StyleBridge.SetCellType(ref cf.Format, TableUtils.ConvertToTextCellType(ct, isHeaderOrTotalRow));
                            }
                        }
                    }
                }

                // Only non-negative model indices qualify; upper bounds are not checked here,
                // while GetCfExecutedResult validates before calling.
                if (0 <= modelRow && 0 <= modelCol && paf != null)
                {
                    // The cell type takes precedence. Otherwise the renderer and editor from the
                    // extend data each receive the format code and provider.
                    if ((ct is FarPoint.Win.Spread.Model.IParseFormatSupport || extendData.Renderer is FarPoint.Win.Spread.Model.IParseFormatSupport || extendData.Editor is FarPoint.Win.Spread.Model.IParseFormatSupport))
                    {
                        if (ct is FarPoint.Win.Spread.Model.IParseFormatSupport)
                        {
                            ((FarPoint.Win.Spread.Model.IParseFormatSupport)ct).SetParseFormat(modelRow, modelCol, paf.formatCode, paf.formatProvider);
                        }
                        else
                        {
                            if (extendData.Renderer is FarPoint.Win.Spread.Model.IParseFormatSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IParseFormatSupport)extendData.Renderer).SetParseFormat(modelRow, modelCol, paf.formatCode, paf.formatProvider);
                            }
                            if (extendData.Editor is FarPoint.Win.Spread.Model.IParseFormatSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IParseFormatSupport)extendData.Editor).SetParseFormat(modelRow, modelCol, paf.formatCode, paf.formatProvider);
                            }
                        }
                    }
                }

            }
        }
    }
}
