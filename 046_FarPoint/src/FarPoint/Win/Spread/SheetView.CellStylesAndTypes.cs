/*
 * Resolves cell styles, cell types, editors, renderers, formatters, padding and locked state for a
 * sheet, and decides whether the sheet's models must be serialized. There are two style paths: a
 * worksheet style model, which reads render styles and style formats from the underlying workbook,
 * and other style models, which build a StyleInfo by compositing row, column and cell styles.
 * ComputeStyleInfo is the shared core behind the GetStyleInfo overloads and, for non-worksheet
 * models, behind the per-cell getters. ApplyRenderStyle does the same table and parse-format
 * post-processing for the worksheet path. The direct-style Changed handlers copy edits into
 * matching named styles or push unnamed styles into the header, footer, corner and sheet style
 * models. ShouldSerializeModels detaches parents, direct styles and these handlers while it checks
 * for content, then restores them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread {
    public partial class SheetView {
        /// <summary>
        /// Returns true when any model holds content worth persisting. Parent style and axis
        /// models, direct-style parents, direct infos and Changed handlers are detached while the
        /// checks run so that only this sheet's own settings count, and they are put back before
        /// returning. The result is false outright when filterBarStyleLocked is false.
        /// </summary>
        public bool ShouldSerializeModels() {
            if (!filterBarStyleLocked) return false;
            // A viewport split into more than one row pane or column pane always has to be
            // persisted, so no further checks are needed.
            if (documentModels.ViewportInfo2 != null && (documentModels.ViewportInfo2.RowPaneCount > 1 || documentModels.ViewportInfo2.ColumnPaneCount > 1)) return true;
            if (DataSource != null) return true;
            // b collects the result. Once it turns true, the remaining parent-detach blocks are
            // skipped, so their saved parent variables stay null and are not reassigned during
            // restore.
            bool b = false;
            string sname;
            string cname;
            string fname;
            string ename;
            string dname;
            string gname;
            string hname;
            ISheetStyleModel cParentStyleModel = null;
            ISheetStyleModel rParentStyleModel = null;
            ISheetStyleModel fParentStyleModel = null;
            ISheetStyleModel eParentStyleModel = null;
            DefaultSheetAxisModel dm;
            ISheetAxisModel rowParentAxisModel = null;
            ISheetAxisModel columnParentAxisModel = null;
            ISheetAxisModel rowHeaderParentAxisModel = null;
            ISheetAxisModel columnHeaderParentAxisModel = null;
            ISheetAxisModel footerParentAxisModel = null;

            // Each block saves the parent, counts a non-empty parent as content, and then sets
            // Parent to null so that the later IsEmpty calls on the model itself are made without
            // the parent attached.
            if (styleModel is IParentStyleModelSupport) {
                IParentStyleModelSupport ps = ((IParentStyleModelSupport)styleModel);
                cParentStyleModel = ps.Parent;
                if (cParentStyleModel != null && !cParentStyleModel.IsEmpty())
                    b = true;
                ps.Parent = null;
            }
            if (!b && columnHeaderStyleModel is IParentStyleModelSupport) {
                IParentStyleModelSupport ps = ((IParentStyleModelSupport)columnHeaderStyleModel);
                fParentStyleModel = ps.Parent;
                if (fParentStyleModel != null && !fParentStyleModel.IsEmpty())
                    b = true;
                ps.Parent = null;
            }
            if (!b && columnFooterStyleModel is IParentStyleModelSupport) {
                IParentStyleModelSupport ps = ((IParentStyleModelSupport)columnFooterStyleModel);
                eParentStyleModel = ps.Parent;
                if (eParentStyleModel != null && !eParentStyleModel.IsEmpty())
                    b = true;
                ps.Parent = null;
            }
            if (!b && rowHeaderStyleModel is IParentStyleModelSupport) {
                IParentStyleModelSupport ps = ((IParentStyleModelSupport)rowHeaderStyleModel);
                rParentStyleModel = ps.Parent;
                if (rParentStyleModel != null && !rParentStyleModel.IsEmpty())
                    b = true;
                ps.Parent = null;
            }
            // The axis models follow the same save, test and detach pattern as the style models
            // above, but only when they are DefaultSheetAxisModel instances.
            if (!b && rowAxisModel is DefaultSheetAxisModel) {
                dm = ((DefaultSheetAxisModel)rowAxisModel);
                rowParentAxisModel = dm.Parent;
                if (rowParentAxisModel != null && !rowParentAxisModel.IsEmpty())
                    b = true;
                dm.Parent = null;
            }
            if (!b && columnAxisModel is DefaultSheetAxisModel) {
                dm = ((DefaultSheetAxisModel)columnAxisModel);
                columnParentAxisModel = dm.Parent;
                if (columnParentAxisModel != null && !columnParentAxisModel.IsEmpty())
                    b = true;
                dm.Parent = null;
            }
            if (!b && rowHeaderAxisModel is DefaultSheetAxisModel) {
                dm = ((DefaultSheetAxisModel)rowHeaderAxisModel);
                rowHeaderParentAxisModel = dm.Parent;
                if (rowHeaderParentAxisModel != null && !rowHeaderParentAxisModel.IsEmpty())
                    b = true;
                dm.Parent = null;
            }
            if (!b && columnHeaderAxisModel is DefaultSheetAxisModel) {
                dm = ((DefaultSheetAxisModel)columnHeaderAxisModel);
                columnHeaderParentAxisModel = dm.Parent;
                if (columnHeaderParentAxisModel != null && !columnHeaderParentAxisModel.IsEmpty())
                    b = true;
                dm.Parent = null;
            }
            if (!b && columnFooterAxisModel is DefaultSheetAxisModel) {
                dm = ((DefaultSheetAxisModel)columnFooterAxisModel);
                footerParentAxisModel = dm.Parent;
                if (footerParentAxisModel != null && !footerParentAxisModel.IsEmpty())
                    b = true;
                dm.Parent = null;
            }

            // The direct-style parent names are captured here so they can be restored after being
            // blanked below.
            dname = RowHeaderDirectStyle.Parent;
            cname = ColumnHeaderDirectStyle.Parent;
            ename = ColumnFooterDirectStyle.Parent;
            fname = ColumnFooterSheetCornerStyle2.Parent;
            hname = StyleDirectStyle.Parent;
            sname = SheetCornerStyle2.Parent;
            gname = FilterBarHeaderStyle2.Parent;
            // Any direct style whose parent differs from its skin default counts as customized.
            // For example, if RowHeaderDirectStyle.Parent is not SkinRowHeaderStyle.Name, b
            // becomes true and the model content checks are skipped.
            if (dname != DefaultStyleCollection.SkinRowHeaderStyle.Name || cname != DefaultStyleCollection.SkinColumnHeaderStyle.Name || sname != DefaultStyleCollection.SkinCornerStyle.Name || fname != DefaultStyleCollection.SkinCornerFooterStyle.Name || hname != DefaultStyleName) {
                b = true;
            }
            // The Changed handlers are removed before the parents are blanked, so that these
            // temporary edits do not run the handlers and push styles into the models or named
            // styles.
            RowHeaderDirectStyle.Changed -= new System.EventHandler(OnRowHeaderStyleChanged);
            ColumnHeaderDirectStyle.Changed -= new System.EventHandler(OnColumnHeaderStyleChanged);
            ColumnFooterDirectStyle.Changed -= new System.EventHandler(OnColumnFooterDirectStyleChanged);
            SheetCornerStyle2.Changed -= new System.EventHandler(OnSheetCornerStyleChanged);
            StyleDirectStyle.Changed -= new System.EventHandler(OnStyleDirectStyleChanged);
            ColumnFooterSheetCornerStyle2.Changed -= new System.EventHandler(OnColumnFooterStyleChanged);
            FilterBarHeaderStyle2.Changed -= new System.EventHandler(OnFilterBarStyleChanged);
            // With every parent cleared, the IsEmpty checks below see only the values set directly
            // on each style.
            RowHeaderDirectStyle.Parent = ColumnHeaderDirectStyle.Parent = FilterBarHeaderStyle2.Parent = ColumnFooterDirectStyle.Parent = ColumnFooterSheetCornerStyle2.Parent = StyleDirectStyle.Parent = SheetCornerStyle2.Parent = "";
            if (!b) {
                if (!RowHeaderDirectStyle.IsEmpty || !ColumnHeaderDirectStyle.IsEmpty || !FilterBarHeaderStyle2.IsEmpty || !ColumnFooterDirectStyle.IsEmpty 
                    || !ColumnFooterSheetCornerStyle2.IsEmpty || !StyleDirectStyle.IsEmpty || !SheetCornerStyle2.IsEmpty)
                    b = true;
            }

            // The direct styles are cleared from the four style models so that they are not
            // counted as model content, and they are reattached right after the emptiness test.
            if (!b) {
                rowHeaderStyleModel.SetDirectInfo(-1, -1, null);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, null);
                columnFooterStyleModel.SetDirectInfo(-1, -1, null);
                styleModel.SetDirectInfo(-1, -1, null);

                if (!columnAxisModel.IsEmpty() || !columnHeaderDataModel.IsEmpty() || !columnHeaderAxisModel.IsEmpty() || !columnFooterAxisModel.IsEmpty() ||
                    !columnHeaderSpanModel.IsEmpty() || !columnHeaderStyleModel.IsEmpty() || !ColumnFooterDataModel2.IsEmpty() || !columnFooterAxisModel.IsEmpty() || 
                    !columnFooterSpanModel.IsEmpty() || !columnFooterStyleModel.IsEmpty() || !dataModel.IsEmpty() || !rowAxisModel.IsEmpty() || 
                    !rowHeaderAxisModel.IsEmpty() || !rowHeaderDataModel.IsEmpty() || !rowHeaderSpanModel.IsEmpty() || !rowHeaderStyleModel.IsEmpty() ||
                    !selectionModel.IsEmpty() || !spanModel.IsEmpty() || !styleModel.IsEmpty())
                    b = true;
                // reset style to direct style
                rowHeaderStyleModel.SetDirectInfo(-1, -1, RowHeaderDirectStyle);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, ColumnHeaderDirectStyle);
                columnFooterStyleModel.SetDirectInfo(-1, -1, ColumnFooterDirectStyle);
                styleModel.SetDirectInfo(-1, -1, StyleDirectStyle);

            }

            // The parent names captured earlier are restored while the handlers are still
            // detached, so restoring them raises no change handling.
            SheetCornerStyle2.Parent = sname;
            ColumnHeaderDirectStyle.Parent = cname;
            ColumnFooterDirectStyle.Parent = ename;
            ColumnFooterSheetCornerStyle2.Parent = fname;
            StyleDirectStyle.Parent = hname;
            RowHeaderDirectStyle.Parent = dname;
            this.FilterBarHeaderStyle2.Parent = gname;

            // Only parents that were saved and non-null are put back. A model that was never
            // detached keeps its current parent.
            if (cParentStyleModel != null)
                ((IParentStyleModelSupport)styleModel).Parent = cParentStyleModel;
            if (fParentStyleModel != null)
                ((IParentStyleModelSupport)columnHeaderStyleModel).Parent = fParentStyleModel;
            if (eParentStyleModel != null)
                ((IParentStyleModelSupport)columnFooterStyleModel).Parent = eParentStyleModel;
            if (rParentStyleModel != null)
                ((IParentStyleModelSupport)rowHeaderStyleModel).Parent = rParentStyleModel;
            if (rowParentAxisModel != null)
                ((DefaultSheetAxisModel)rowAxisModel).Parent = rowParentAxisModel;
            if (columnParentAxisModel != null)
                ((DefaultSheetAxisModel)columnAxisModel).Parent = columnParentAxisModel;
            if (rowHeaderParentAxisModel != null)
                ((DefaultSheetAxisModel)rowHeaderAxisModel).Parent = rowHeaderParentAxisModel;
            if (columnHeaderParentAxisModel != null)
                ((DefaultSheetAxisModel)columnHeaderAxisModel).Parent = columnHeaderParentAxisModel;
            if (footerParentAxisModel != null)
                ((DefaultSheetAxisModel)columnFooterAxisModel).Parent = footerParentAxisModel;
            // These two handlers are reattached on every path. The other five are reattached only
            // when the early return below is not taken.
            ColumnFooterSheetCornerStyle2.Changed += new System.EventHandler(OnColumnFooterStyleChanged);
            FilterBarHeaderStyle2.Changed += new System.EventHandler(OnFilterBarStyleChanged);

            RalraNo ralraNo = RalraNo;
            // With a RalraNo value present, the test is whether its LegacyBehaviors lack the Style
            // flag. Otherwise it falls back to the workbook's IsFlattenStyles setting. When the
            // test holds, the method returns without reattaching the row header, column header,
            // column footer, sheet and corner handlers.
            if (ralraNo != null ?
                (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0 :
                this.worksheet != null && this.worksheet.Workbook != null && ((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook).Styles.IsFlattenStyles) {

                return b;
            }

            RowHeaderDirectStyle.Changed += new System.EventHandler(OnRowHeaderStyleChanged);
            ColumnHeaderDirectStyle.Changed += new System.EventHandler(OnColumnHeaderStyleChanged);
            ColumnFooterDirectStyle.Changed += new System.EventHandler(OnColumnFooterDirectStyleChanged);
            StyleDirectStyle.Changed += new System.EventHandler(OnStyleDirectStyleChanged);
            SheetCornerStyle2.Changed += new System.EventHandler(OnSheetCornerStyleChanged);
            return b;
        }

        /// <summary>
        /// Keeps the row header direct style and its named style in step. A named style with a
        /// match in namedStyles receives a copy of the edits and raises a property change. An
        /// unnamed style is wrapped in a new NamedStyle and set as the row header model's direct
        /// info at (-1, -1).
        /// </summary>
        void OnRowHeaderStyleChanged(object sender, System.EventArgs e) {
            if (RowHeaderDirectStyle.Name.Length > 0) {
                if (namedStyles != null) {
                    NamedStyle style = namedStyles.Find(RowHeaderDirectStyle.Name);
                    // isUpdating is set around CopyFrom, so a nested call that arrives while the
                    // copy is in progress skips the copy instead of repeating it.
                    if (style != null && !RowHeaderDirectStyle.isUpdating) {
                        RowHeaderDirectStyle.isUpdating = true;
                        style.CopyFrom(RowHeaderDirectStyle);
                        RowHeaderDirectStyle.isUpdating = false;
                    }
                }

                // The property change is raised for any named style, even when namedStyles is null
                // or has no entry with this name.
                FirePropertyChanged("RowHeaderStyleModel");
            } else {
                this.rowHeaderStyleModel.SetDirectInfo(-1, -1, new FarPoint.Win.Spread.NamedStyle(RowHeaderDirectStyle.Name, RowHeaderDirectStyle.Parent, RowHeaderDirectStyle));
            }
        }
        /// <summary>
        /// Mirrors the row header handler for the column header direct style: named styles copy
        /// into namedStyles and raise a change, and unnamed ones become the column header model's
        /// direct info.
        /// </summary>
        void OnColumnHeaderStyleChanged(object sender, System.EventArgs e) {
            if (ColumnHeaderDirectStyle.Name.Length > 0) {
                if (namedStyles != null) {
                    NamedStyle style = namedStyles.Find(ColumnHeaderDirectStyle.Name);
                    if (style != null && !ColumnHeaderDirectStyle.isUpdating) {
                        ColumnHeaderDirectStyle.isUpdating = true;
                        style.CopyFrom(ColumnHeaderDirectStyle);
                        ColumnHeaderDirectStyle.isUpdating = false;
                    }
                }
                FirePropertyChanged("ColumnHeaderStyleModel");
            } else {
                this.columnHeaderStyleModel.SetDirectInfo(-1, -1, new FarPoint.Win.Spread.NamedStyle(ColumnHeaderDirectStyle.Name, ColumnHeaderDirectStyle.Parent, ColumnHeaderDirectStyle));
            }
        }
        /// <summary>
        /// Mirrors the row header handler for the column footer direct style, targeting
        /// columnFooterStyleModel and the ColumnFooterStyleModel property name.
        /// </summary>
        void OnColumnFooterDirectStyleChanged(object sender, System.EventArgs e) {
            if (ColumnFooterDirectStyle.Name.Length > 0) {
                if (namedStyles != null) {
                    NamedStyle style = namedStyles.Find(ColumnFooterDirectStyle.Name);
                    if (style != null && !ColumnFooterDirectStyle.isUpdating) {
                        ColumnFooterDirectStyle.isUpdating = true;
                        style.CopyFrom(ColumnFooterDirectStyle);
                        ColumnFooterDirectStyle.isUpdating = false;
                    }
                }
                FirePropertyChanged("ColumnFooterStyleModel");
            } else {
                this.columnFooterStyleModel.SetDirectInfo(-1, -1, new FarPoint.Win.Spread.NamedStyle(ColumnFooterDirectStyle.Name, ColumnFooterDirectStyle.Parent, ColumnFooterDirectStyle));
            }
        }
        /// <summary>
        /// Unlike the header handlers, a named sheet style is not copied into namedStyles. It
        /// raises StyleModel and then clears the worksheet's cached sheet style so the next lookup
        /// recomputes it.
        /// </summary>
        void OnStyleDirectStyleChanged(object sender, System.EventArgs e) {
            if (StyleDirectStyle.Name.Length > 0) {
                FirePropertyChanged("StyleModel");
                worksheet.ClearCachedSheetStyle(false);
            } else {
                this.styleModel.SetDirectInfo(-1, -1, new FarPoint.Win.Spread.NamedStyle(StyleDirectStyle.Name, StyleDirectStyle.Parent, StyleDirectStyle));
            }
        }
        /// <summary>
        /// For the sheet corner, a named style with no match in namedStyles is applied by name and
        /// parent through ApplyCellStyle instead of being copied. An unnamed style goes into
        /// styleModel2 rather than styleModel.
        /// </summary>
        void OnSheetCornerStyleChanged(object sender, System.EventArgs e) {
            if (this.SheetCornerStyle2.Name.Length > 0) {
                if (namedStyles != null) {
                    NamedStyle style = namedStyles.Find(this.SheetCornerStyle2.Name);
                    // The isUpdating check here covers both the copy and the ApplyCellStyle
                    // branch, so a nested call while either is in progress does nothing to
                    // namedStyles.
                    if (!this.SheetCornerStyle2.isUpdating) {
                        if (style != null) {
                            this.SheetCornerStyle2.isUpdating = true;
                            style.CopyFrom(this.SheetCornerStyle2);
                            this.SheetCornerStyle2.isUpdating = false;
                        } else {
                            this.ApplyCellStyle(this.SheetCornerStyle2.Name, this.SheetCornerStyle2.Parent, true, null);
                        }
                    }
                }
                FirePropertyChanged("SheetCornerStyle");
            } else {
                this.styleModel2.SetDirectInfo(-1, -1, new FarPoint.Win.Spread.NamedStyle(this.SheetCornerStyle2.Name, this.SheetCornerStyle2.Parent, this.SheetCornerStyle2));
            }
        }

        /// <summary>
        /// The getter yields null only when no skin is stored and a RalraNo value exists whose Skin
        /// is null. Otherwise it returns the stored skin or falls back to DefaultSkins.Default.
        /// </summary>
        [BrowsableAttribute(true)]
        [CategoryAttribute("Appearance")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [FpDescriptionAttribute("SheetView.ActiveSkin")]
        [TypeConverterAttribute(typeof(global::SheetSkinConverter))]
        [EditorAttribute(typeof(SpreadSkinEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValueAttribute((string)null)]
        public virtual SheetSkin ActiveSkin {
            get {
                if (activeSkin == null && this.RalraNo != null && this.RalraNo.Skin == null) {
                    return null;
                }
                if (activeSkin != null) {
                    return activeSkin;
                }
                return DefaultSkins.Default;
            }
            // wasUnset is read through the getter before the field changes, so it reflects the
            // previous effective skin. Assigning null first resets styles. A skin that is not
            // already applying is applied to this sheet.
            set {
                bool wasUnset = ActiveSkin == null && value != null;
                if (value == null) {
                    ResetStyles();
                }
                activeSkin = value;
                if (activeSkin != null && !activeSkin.IsApplying) {
                    activeSkin.Apply(this);
                }
                // An assigned skin equal to the default is stored as null, so the getter still
                // reports the default and ShouldSerializeActiveSkin returns false. The exception
                // is when the sheet previously had no effective skin: then the default is kept
                // explicitly.
                if (!wasUnset && activeSkin != null && activeSkin.Equals(DefaultSkins.Default)) {
                    activeSkin = null;
                }
            }
        }

        internal bool ShouldSerializeActiveSkin() {
            return activeSkin != null;
        }

        /// <summary>
        /// Gets the filter bar's <see cref="ICellType"/>
        /// </summary>
        /// <param name="column">The filter bar column index whose <see cref="ICellType"/> to retrieve</param>
        /// <returns><see cref="ICellType"/></returns>
        public virtual ICellType GetFilterBarCellType(int column) {
            // The filter bar's style model is queried at row 0 with the view column mapped to a
            // model column. An alternating-row index of -1 is passed because the filter bar has a
            // single row.
            StyleInfo info = new StyleInfo();
            info = this.FilterBar.styleModel.GetCompositeInfo(0, GetModelColumnFromViewColumn(column), -1, info);
            return info.CellType;
        }

        /// <summary>
        /// Builds the Appearance used to paint one cell from its composite style, any matching
        /// conditional format, the owner's font and visual styles, and the sheet's selection, lock
        /// and null colors and fonts. It also reports whether the cell is selected and whether it
        /// is protected.
        /// </summary>
        internal void GetCellAppearance(int viewRow, int viewCol, out Appearance appearance, out object value,
                                    out bool isSelected, out bool isProtected) {
            var info = new StyleInfo();
            appearance = new Appearance();
            int row = this.GetModelRowFromViewRow(viewRow);
            int col = this.GetModelColumnFromViewColumn(viewCol);
            // The alternating-row slot is the view row modulo AltRowCount. For example, with
            // AltRowCount 2, view row 5 uses slot 1.
            StyleModel.GetCompositeInfo(row, col, viewRow % StyleModel.AltRowCount, info);

            try {
                value = this.GetValue(viewRow, viewCol);
            }
            catch (Exception) {
                throw;
            }
            NamedStyle cfStyle = null;

            // A valid conditional format is evaluated against the cell's current value and merged
            // over the composite style, so its settings take effect in the appearance produced
            // next.
            if (this.StyleModel is IConditionalFormatSupport) {
                IConditionalFormatSupport condtionFormat = (IConditionalFormatSupport)this.StyleModel;
                cfStyle = condtionFormat.GetValidConditionalFormat(viewRow, viewCol, value, this.DataModel);
                if (cfStyle != null) {
                    info.Merge(cfStyle, true);
                }
            }
            info.GetAppearance(appearance);
            // A style without a font falls back to the font of the first SpreadView's owner, so
            // the appearance always carries a font.
            if (appearance.Font == null) {
                appearance.Font = ((SpreadView)this.spreadViews[0]).Owner.Font;
            }

            appearance.VisualStyles = ((SpreadView)this.spreadViews[0]).VisualStyles;
            Color noteIndicatorColor = info.NoteIndicatorColor;

            if (noteIndicatorColor == Color.Empty)
                noteIndicatorColor = Color.Red;

            IBorder border = info.Border;

            isSelected = this.selectionModel.IsSelected(viewRow, viewCol);
            appearance.SelectionBackColor = SelectionBackColor;
            appearance.SelectionForeColor = SelectionForeColor;
            // Lock colors and lock font from the style take priority. The sheet-level values are
            // used only when the style leaves them empty. Selection and null colors and fonts are
            // always taken from the sheet.
            if (appearance.LockBackColor == Color.Empty) {
                appearance.LockBackColor = LockBackColor;
            }
            if (appearance.LockForeColor == Color.Empty) {
                appearance.LockForeColor = LockForeColor;
            }
            appearance.NullBackColor = NullBackColor;
            appearance.NullForeColor = NullForeColor;
            appearance.NullFont = NullFont;
            if (appearance.LockFont == null) {
                appearance.LockFont = LockFont;
            }
            appearance.SelectionFont = SelectionFont;

            // A cell counts as protected only when sheet protection is on and the cell's style is
            // locked. A locked cell on an unprotected sheet reports false.
            isProtected = Protect && info.Locked;

        }

        /// <summary>
        /// Gets the style of a cell. If a cell does not have a defined style, the <see cref="FarPoint.Win.Spread.Model.SheetStyleCollection.DefaultStyle"/> will be returned.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>A <see cref="StyleInfo"/> containing the cell style information.</returns>
        /// <remarks>This method returns the current style for the cell with the row index <i>Row</i> and the column index <i> Column</i>.
        /// If a cell does not have a defined style, the <see cref="FarPoint.Win.Spread.Model.SheetStyleCollection.DefaultStyle"/> will be returned. </remarks>
        public virtual StyleInfo GetStyleInfo(int row, int column) {
            // A fresh StyleInfo is passed, so the result is never a shared instance. The
            // conditional format result is discarded.
            StyleInfo info = new StyleInfo();
            GrapeCity.Spreadsheet.CfExecutedResult dummy;
            var tbl = this.GetTable(row, column);
            var rrow = GetModelRowFromViewRow(row);
            var rcol = GetModelColumnFromViewColumn(column);
            return this.ComputeStyleInfo(row, column, info, tbl, rrow, rcol, out dummy);
        }

        /// <summary>
        /// Gets the style of a cell. If the cell does not have a defined style, the <see cref="FarPoint.Win.Spread.Model.SheetStyleCollection.DefaultStyle"/> will be returned.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="info">Style to clone from.</param>
        /// <returns>A <see cref="StyleInfo"/> containing the cell style information.</returns>
        /// <remarks><para>This method retrieves the style information of the cell located in the intersection of row <i>Row</i> and column <i>Column</i>
        /// from the  <see cref="SheetView.StyleModel"/>. The style info  combines the information that is in a row style, column style and cell style
        /// to create the resulting style.  There is also an overloaded version of this method that allows the use of an allocated StyleInfo so that the
        /// contents are cleared prior to creating the new information.
        /// </para><para>
        /// If a cell does not have a defined style, the <see cref="FarPoint.Win.Spread.Model.SheetStyleCollection.DefaultStyle"/> will be returned.
        /// </para></remarks>
        public virtual StyleInfo GetStyleInfo(int row, int column, StyleInfo info) {
            // The caller's StyleInfo is reused; ComputeStyleInfo resets it first when it is not
            // empty, so earlier contents do not leak into the result.
            GrapeCity.Spreadsheet.CfExecutedResult dummy;
            var tbl = this.GetTable(row, column);
            int rrow = this.GetModelRowFromViewRow(row);
            int rcol = this.GetModelColumnFromViewColumn(column);
            return this.ComputeStyleInfo(row, column, info, tbl, rrow, rcol, out dummy);
        }

        /// <summary>
        /// Resolves the style for a view cell given its model indices and optional table. rrow or
        /// rcol may be -1 for header indices. A group style model composites the group style with
        /// any group footer column style. Non-worksheet models, header indices, or resetRender
        /// false use plain composite info. Otherwise the workbook render style is converted. Table
        /// header and total rows, and parse formats, are then applied.
        /// </summary>
        internal StyleInfo ComputeStyleInfo(int row, int column, StyleInfo info, TableView tbl, int rrow, int rcol, out GrapeCity.Spreadsheet.CfExecutedResult cfresult, bool resetRender = true) {
            // Throws IndexOutOfRangeException for indices outside -1 through count minus 1. The
            // counts are kept for the parse-format range check near the end.
            int p_CountRows, p_CountCols; this.ValidateCellIndex(rrow, rcol, out p_CountRows, out p_CountCols);

            if (info == null) {
                info = new StyleInfo();
            } else if (!info.IsEmpty){
                info.Reset();
            }
            global::NumberFormatExtendData exdata = null;
            // isIndex marks header positions, where table adjustments and parse-format setup do
            // not apply.
            bool isIndex = (rrow == -1) || (rcol == -1);

            if (StyleModel is GroupStyleModel) {
                cfresult = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
                // For grouped data, the group's composite style format becomes the result format.
                // A group footer row then layers its column style on top before the whole format
                // is converted into info.
                cfresult.Format = ((StyleModel as GroupStyleModel)).GetCompositeStyleFormat(rrow, rcol, row % StyleModel.AltRowCount, this.worksheet, false, false);
                IGroupFooterSupport gfs = this.dataModel as IGroupFooterSupport;
                if (gfs != null && gfs.IsGroupFooter(rrow)) {
                    GroupFooter f = gfs.GetGroupFooter(rrow);
                    var fsi = f.StyleManager.GetColumnStyle(rcol);
                    if (fsi != null) {
                        var fsf = worksheet.SpreadBook.ToStyleFormat(fsi);
                        GrapeCity.Spreadsheet.Styles.Composite(ref cfresult.Format, ref fsf);
                    }
                }
                this.worksheet.SpreadBook.ConvertToStyleInfo(ref cfresult.Format, info);
            } else if (!resetRender || isIndex || !(StyleModel is WorksheetStyleModel)) {
                // This branch covers header indices and non-worksheet models, and it also covers
                // worksheet models whenever resetRender is false. The composited info is converted
                // back into a StyleFormat so that cfresult always carries a format.
                info = StyleModel.GetCompositeInfo(rrow, rcol, row % StyleModel.AltRowCount, info);
                cfresult = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
                cfresult.Format = this.worksheet.SpreadBook.ToStyleFormat(info);
            } else {
                // The render style is normalized only when a conditional-format result was
                // produced and the workbook is in flatten style mode. In every case, the resulting
                // format is converted into info.
                bool renderStyle = 
                    ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.GetRenderStyle((GrapeCity.Spreadsheet.Worksheet)worksheet, rrow, rcol, GrapeCity.Spreadsheet.CellRenderOptions.None, out cfresult)
                    && worksheet.WorkbookImpl.IsFlattenStyleMode();
                if (renderStyle) {
                    ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.Normalize(ref cfresult);
                }
                worksheet.SpreadBook.ConvertToStyleInfo(ref cfresult.Format, info);

                // When the converted info has no font but the format carries a non-empty one, its
                // font style is stored separately. ECFForeColorSet records whether that font style
                // was found.
                if (info.Font == null) {
                    var font = cfresult.Format.Font;
                    if (!GrapeCity.Spreadsheet.Win.StyleUtils.IsEmptyFont(ref font, false))
                    {
                        info.ECFFontStyle = global::CellPainter.GetFontStyle(ref font);
                        info.ECFForeColorSet = info.ECFFontStyle != null;
                    }
                }
                exdata = GrapeCity.Spreadsheet.Win.StyleUtils.GetNumberFormatExtendData(ref cfresult.Format) as global::NumberFormatExtendData;
            }

            if (!isIndex) {

                if (tbl != null) {
                    // A matched stylish rule whose number format has a formatter keeps its own
                    // cell type. Otherwise a visible table header row is forced to a text cell
                    // type, and a visible total row without a formula is forced to a text cell
                    // type too.
                    bool matched = cfresult.IsMatchedStylishRule() && exdata != null && exdata.Formatter != null;
                    bool stylish = false;
                    if (!matched) {
                        if (tbl.HeaderRowVisible && tbl.HeaderRowIndex == row) {
                            info.CellType = TableUtils.ConvertToTextCellType(info == null ? null : info.CellType, stylish = true);
                        }
                        else if (tbl.TotalRowVisible && tbl.TotalRowIndex == row && string.IsNullOrEmpty(GetFormula(row, column))) {
                            info.CellType = TableUtils.ConvertToTextCellType(info == null ? null : info.CellType, false);
                        }
                    }
                }

                // Parse format setup needs in-range model indices and number-format extend data.
                // That data is set only on the worksheet render path, so the other branches skip
                // this step.
                if (0 <= rrow && rrow < p_CountRows && 0 <= rcol && rcol < p_CountCols && exdata != null) {
                    // If the cell type supports parse formats, it alone receives the format string
                    // and provider. Otherwise, each of the renderer, editor and formatter that
                    // supports them receives it.
                    if (info.CellType is IParseFormatSupport || info.Renderer is IParseFormatSupport || info.Formatter is IParseFormatSupport || info.Editor is IParseFormatSupport) {
                        if (info.CellType is IParseFormatSupport) {
                            ((IParseFormatSupport)info.CellType).SetParseFormat(rrow, rcol, exdata.FormatString, exdata.FormatProvider);
                        }
                        else {
                            if (info.Renderer is IParseFormatSupport) {
                                ((IParseFormatSupport)info.Renderer).SetParseFormat(rrow, rcol, exdata.FormatString, exdata.FormatProvider);
                            }
                            if (info.Editor is IParseFormatSupport) {
                                ((IParseFormatSupport)info.Editor).SetParseFormat(rrow, rcol, exdata.FormatString, exdata.FormatProvider);
                            }
                            if (info.Formatter is IParseFormatSupport) {
                                ((IParseFormatSupport)info.Formatter).SetParseFormat(rrow, rcol, exdata.FormatString, exdata.FormatProvider);
                            }
                        }
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Returns true if any cell in the inclusive view rectangle is locked. Reversed bounds make
        /// the loops run zero times and return false.
        /// </summary>
        internal bool HasLockedCells(int viewRow, int viewColumn, int viewRow2, int viewColumn2) {
            // For a worksheet style model without column mapping or horizontal grid lines, the
            // workbook answers for the whole range at once. The view indices are passed to it
            // directly.
            if (this.styleModel is WorksheetStyleModel && !HasColumnMapping && !HasHorizontalGridLines) {
                return ((GrapeCity.Spreadsheet.Worksheet)worksheet).ContainsLockedCell(viewRow, viewColumn, viewRow2, viewColumn2);
            }

            for (int r = viewRow; r <= viewRow2; r++) {
                for (int c = viewColumn; c <= viewColumn2; c++) {
                    if (IsCellLocked(r, c)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Valid indices run from -1, used for headers, to count minus 1. For example, with 10
        /// rows, -1 and 9 pass while 10 and -2 throw. The counts are returned through the out
        /// parameters.
        /// </summary>
        private void ValidateCellIndex(int rr, int rc, out int rows, out int cols) {
            rows = this.dataModel.RowCount;
            cols = this.dataModel.ColumnCount;

            if (rr < -1 || rr >= rows)
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), rr.ToString(), (rows - 1).ToString()));

            if (rc < -1 || rc >= cols)
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), rc.ToString(), (cols - 1).ToString()));

        }


        /// <summary>
        /// For worksheet style models, int.MinValue from GetDirectStyleId means the cell has no
        /// direct style. Other models report one when GetDirectInfo returns non-null.
        /// </summary>
        internal bool HasDirectStyle(int rr, int rc) {
            if (this.styleModel is WorksheetStyleModel) {
                return GrapeCity.Spreadsheet.Win.WorksheetExtension.GetDirectStyleId((GrapeCity.Spreadsheet.Worksheet)worksheet, rr, rc) != int.MinValue;
            }
            return this.styleModel.GetDirectInfo(rr, rc, null) != null;
        }

        /// <summary>
        /// calculate and return the Formatter for the specified cell
        /// </summary>
        /// <param name="row">row to retrieve the formatter</param>
        /// <param name="column">column to retrieve the formatter</param>
        /// <returns>IFormatter based formatter that is associated with the cell if any</returns>
        internal IFormatter GetFormatter(int row, int column) {
            // Worksheet style models read the formatter from the cell's style format. Other models
            // build the full StyleInfo and take its Formatter.
            if (this.styleModel is WorksheetStyleModel) {
                var fmt = this.GetStyleFormat(row, column);
                return global::CellPainter.GetFormatter(ref fmt);
            } else {
                StyleInfo si = GetStyleInfo(row, column);
                return si.Formatter;
            }
        }



        ///<summary>Gets the CellType object that is used to display and in-place edit the contents of a cell.</summary>
        ///<param name="row">Row index. Use -1 for the ColumnHeader.</param>
        ///<param name="column">Column index. Use -1 for the RowHeader.</param>
        ///<returns></returns>
        ///<remarks>
        ///If the cell has no cell type, then this method returns the default cell type. 
        ///</remarks>
        public ICellType GetCellType(int row, int column) {
            // On the non-worksheet path the cell type comes from the composited StyleInfo. On the
            // worksheet path it is derived from the render-aware style format.
            if (this.styleModel is WorksheetStyleModel) {
                var fmt = this.GetStyleFormat(row, column);
                return global::CellPainter.GetCellType(ref fmt);
            } else {
                StyleInfo si = GetStyleInfo(row, column);
                return si.CellType;
            }
        }


        /// <summary>
        /// Gets the editor that is used to present the cell data in edit mode.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>The <see cref="FarPoint.Win.Spread.CellType.IEditor"/> to use to edit the cell value.</returns>
        /// <remarks>The editor is used to provide a control that shows graphically data in the cell. The  cell can be in edit mode, see <see cref="SheetView.EditMode"/>.
        /// The user may be able to adjust some settings or may actually edit the data using the editor. When the current cell is in edit mode, use the mouse 
        /// or keyboard to interact with the editor. </remarks>
        public virtual IEditor GetEditor(int row, int column) {
            // On the non-worksheet path the cell type itself is returned as the editor.
            if (this.styleModel is WorksheetStyleModel) {
                var fmt = this.GetStyleFormat(row, column);
                return global::CellPainter.GetEditor(ref fmt);
            } else {
                StyleInfo si = GetStyleInfo(row, column);
                return si.CellType;
            }
        }


        /// <summary>
        /// Gets the renderer that is used to display the cell value.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>The <see cref="FarPoint.Win.Spread.CellType.IRenderer"/> that is used to render the cell value.</returns>
        /// <remarks> If the cell has no cell type, then this method returns the default renderer.</remarks>
        public virtual IRenderer GetRenderer(int row, int column) {
            // On the non-worksheet path the cell type itself is returned as the renderer.
            if (this.styleModel is WorksheetStyleModel) {
                var fmt = this.GetStyleFormat(row, column);
                return global::CellPainter.GetRenderer(ref fmt);
            } else {
                StyleInfo si = GetStyleInfo(row, column);
                return si.CellType;
            }
        }

        /// <summary>
        /// query the locked state of the specified cell.
        /// </summary>
        /// <param name="ViewRow">View row</param>
        /// <param name="ViewColumn">View column</param>
        /// <returns></returns>
        internal bool IsCellLocked(int ViewRow, int ViewColumn) {
            // For worksheet style models, the view cell is mapped to model indices and tested as a
            // one-cell range. Other models read Locked from the composited style.
            if (this.styleModel is WorksheetStyleModel) {
                int row = GetModelRowFromViewRow(ViewRow);
                int col = GetModelColumnFromViewColumn(ViewColumn);
                return ((GrapeCity.Spreadsheet.Worksheet)worksheet).ContainsLockedCell(row, col, row, col);
            }
            StyleInfo si = GetStyleInfo(ViewRow, ViewColumn);
            return si.Locked;
        }

        /// <summary>
        /// Padding follows the same split: the worksheet path uses the style format, and other
        /// models use the composited StyleInfo.
        /// </summary>
        internal CellPadding GetCellPadding(int row, int column) {
            if (this.styleModel is WorksheetStyleModel) {
                var fmt = this.GetStyleFormat(row, column);
                return global::CellPainter.GetCellPadding(ref fmt);
            } else {
                StyleInfo si = GetStyleInfo(row, column);
                return si.CellPadding;
            }
        }

        /// <summary>
        /// Gets the style format of the specified cell, using the render style for worksheet styled cells.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        internal GrapeCity.Spreadsheet.StyleFormat GetStyleFormat(int row, int column) {
            // Render styles are used only for worksheet style models at non-negative indices.
            // Header indices (-1) and other models go to the overload that takes a third argument
            // of false.
            if (this.styleModel is WorksheetStyleModel && row >= 0 && column >= 0) {
                GrapeCity.Spreadsheet.CfExecutedResult cfresult;
                this.GetRenderStyleForCell(row, column, out cfresult);
                return cfresult.Format;
            } else {
                return this.GetStyleFormat(row, column, false);
            }
        }

        /// <summary>
        /// Maps the view cell to model indices and validates them, which throws on out-of-range
        /// indices, before applying the render style.
        /// </summary>
        internal void GetRenderStyleForCell(int viewRow, int viewColumn, out GrapeCity.Spreadsheet.CfExecutedResult cfresult) {
            int r_CountRows;
            int r_CountCols;
            int r_row = this.GetModelRowFromViewRow(viewRow);
            int r_col = this.GetModelColumnFromViewColumn(viewColumn);
            this.ValidateCellIndex(r_row, r_col, out r_CountRows, out r_CountCols);
            this.ApplyRenderStyle(viewRow, viewColumn, r_row, r_col, out cfresult);
        }

        /// <summary>
        /// Fetches the workbook render style for the model cell. It is normalized only when a
        /// conditional-format result was produced and the first owner's LegacyBehaviors lack the
        /// Style flag; with no owner, normalization is skipped. The cell type and parse formats are
        /// then adjusted inside cfresult.Format.
        /// </summary>
        internal void ApplyRenderStyle(int viewRow, int viewColumn, int modelRow, int modelColumn, out GrapeCity.Spreadsheet.CfExecutedResult cfresult) {
            RalraNo fp = this.GetFirstOwnerSpread();
            bool un = fp != null ? (fp.LegacyBehaviors & LegacyBehaviors.Style) == 0 : false;

            bool renderStyle = ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.GetRenderStyle((GrapeCity.Spreadsheet.Worksheet)worksheet, modelRow, modelColumn, GrapeCity.Spreadsheet.CellRenderOptions.None, out cfresult)
                & un;
            if (renderStyle)
            {
                ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.Normalize(ref cfresult);
            }
            // Table and parse-format adjustments run only when the format carries style extend
            // data. Without it, cfresult is returned as the workbook produced it.
            global::StyleExtendData exdata = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref cfresult.Format) as global::StyleExtendData;
            if (exdata != null) {

                var ct = global::CellPainter.GetCellType(ref cfresult.Format);
                var numberFormatData = GrapeCity.Spreadsheet.Win.StyleUtils.GetNumberFormatExtendData(ref cfresult.Format) as global::NumberFormatExtendData;
            
                // Table checks need a cell type and at least one table. They mirror
                // ComputeStyleInfo: header rows, and total rows without a formula, get a text cell
                // type written back into the format unless a stylish rule with a formatter
                // matched.
                if (ct != null && TableModel.Count > 0) {
                    bool matched = cfresult.IsMatchedStylishRule() && numberFormatData != null && numberFormatData.Formatter != null;
                    if (!matched) {
                        var tbl = this.GetTable(viewRow, viewColumn);
                        if (tbl != null) {
                            bool st = false;
                            if (tbl.HeaderRowVisible && tbl.HeaderRowIndex == viewRow) {

                                global::CellPainter.SetCellType(ref cfresult.Format, TableUtils.ConvertToTextCellType(ct, st = true));
                            }
                            else if (tbl.TotalRowVisible && tbl.TotalRowIndex == viewRow && string.IsNullOrEmpty(GetFormula(viewRow, viewColumn))) {
                                global::CellPainter.SetCellType(ref cfresult.Format, TableUtils.ConvertToTextCellType(ct, false));
                            }
                        }
                    }
                }

                // Only the cell type receives the parse format when it supports one. Otherwise the
                // renderer and editor from the extend data each receive it if they support it. No
                // formatter is updated on this path.
                if (0 <= modelRow && 0 <= modelColumn &&numberFormatData != null) {
                    if (ct is IParseFormatSupport || exdata.Renderer is IParseFormatSupport || exdata.Editor is IParseFormatSupport) {
                        if (ct is IParseFormatSupport) {
                            ((IParseFormatSupport)ct).SetParseFormat(modelRow, modelColumn, numberFormatData.FormatString, numberFormatData.FormatProvider);
                        } else {
                            if (exdata.Renderer is IParseFormatSupport) {
                                ((IParseFormatSupport)exdata.Renderer).SetParseFormat(modelRow, modelColumn, numberFormatData.FormatString, numberFormatData.FormatProvider);
                            }
                            if (exdata.Editor is IParseFormatSupport) {
                                ((IParseFormatSupport)exdata.Editor).SetParseFormat(modelRow, modelColumn, numberFormatData.FormatString, numberFormatData.FormatProvider);
                            }
                        }
                    }
                }
            }
        }
    }
}
