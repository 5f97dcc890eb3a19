/*
 * Helpers for one sheet view: they rebind its default, header, footer and corner style objects to
 * named styles, and apply filtered or unfiltered row styles after an auto filter runs. They answer
 * lock checks for cells and headers while Protect is on, and manage embedded child controls and
 * the custom icon event. They also keep a cached tiled background image, shift conditional
 * formatting ranges when the data model adds or removes rows and columns, and capture and restore
 * conditional formatting and data validation for undo. The Refresh methods share one pattern:
 * detach the Changed handler, rebind, then re-attach it unless styles are flattened. Capture
 * methods are meant to run before an edit, and the matching Restore methods take the state they
 * returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport
        , FarPoint.Win.Spread.ISerializeSettings
        , FarPoint.Win.Spread.ISerializeStyles
        , FarPoint.Win.Spread.ISerializeData
        , FarPoint.Win.Spread.ISerializePresentation2
        , FarPoint.Win.Spread.ISerializePresentation
        , System.Runtime.Serialization.ISerializable
        , System.Runtime.Serialization.IDeserializationCallback
        , System.ComponentModel.ISupportInitialize
        , FarPoint.Win.Spread.IFilterSupport
        , FarPoint.Win.Spread.ISerializeDrawing
        , System.ICloneable, FarPoint.Win.Spread.IRangeGroupSupport, System.IDisposable, FarPoint.Win.ISerializeSupport3, FarPoint.Win.Spread.ISerializeStyles2, IImportState, System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Writes one of two named styles into every row of the filter's row span, picked per row
        /// from the auto filter's result storage. A null style in either slot means rows of that
        /// kind are skipped rather than cleared. Worksheet style models take the style index keyed
        /// by model row; any other style model must implement IFilteredRowSupport, takes the
        /// NamedStyle itself keyed by view row, and gets a row-changed notification for each row
        /// written.
        /// </summary>
        private void ApplyFilteredRowStyles(DefaultRowFilter rowFilter, NamedStyle filteredStyle, NamedStyle unfilteredStyle)
        {
            // Without a filter, or with an auto filter that reports nothing applied, no row is
            // touched. Earlier filtered formats stay as they were.
            if (rowFilter == null)
                return;

            var acf = rowFilter.SpreadCommonAutoFilter;
            if (acf == null || !acf.IsAnyFilterApplied(-1))
                return;

            // A negative bound stands for the open end of the sheet. For example, FirstRowIndex -1
            // and LastRowIndex -1 on a 100-row sheet become rows 0 through 99.
            int firstVisibleRow = rowFilter.FirstRowIndex;
            int lastVisibleRow = rowFilter.LastRowIndex;

            if (firstVisibleRow < 0)
                firstVisibleRow = 0;

            if (lastVisibleRow < 0)
                lastVisibleRow = RowCount - 1;

            // int.MinValue marks a missing style, so the worksheet loop below can skip a row
            // without a null check on the NamedStyle.
            int unFilteredFormat = unfilteredStyle == null ? int.MinValue : unfilteredStyle.GetIndex();
            int filteredFormat = filteredStyle == null ? int.MinValue : filteredStyle.GetIndex();

            // The cast decides which of the two write paths below runs. A null result sends
            // control to the IFilteredRowSupport branch.
            var wmodel = this.styleModel as Model.WorksheetStyleModel;

            // The result storage is indexed by model row, so each view row is mapped through
            // GetModelRowFromViewRow before the lookup.
            var appliedForMask = rowFilter.SpreadCommonAutoFilter.GetResultStorage();
            if (wmodel != null)
            {
                for (int viewRow = firstVisibleRow; viewRow <= lastVisibleRow; viewRow++)
                {
                    var modelRow = this.GetModelRowFromViewRow(viewRow);
                    // A set bit selects the unfiltered index and a clear bit the filtered one. If
                    // model row 7 has its bit set and unfilteredStyle is null, style is
                    // int.MinValue and row 7 is left alone.
                    int style = appliedForMask.Get(modelRow) ? unFilteredFormat : filteredFormat;
                    if (style == int.MinValue)
                        continue;
                    wmodel.SetFilteredRowFormatInternal(modelRow, style);
                }
            }
            else
            {
                // A style model that is neither a worksheet model nor an IFilteredRowSupport
                // throws InvalidCastException here.
                var spreadFilteredRowSupport = (IFilteredRowSupport)this.styleModel;
                for (int viewRow = firstVisibleRow; viewRow <= lastVisibleRow; viewRow++)
                {
                    var modelRow = GetModelRowFromViewRow(viewRow);
                    var style = appliedForMask.Get(modelRow) ? unfilteredStyle : filteredStyle;

                    if (style == null)
                        continue;

                    // This branch keys by view row while the lookup above used the model row.
                    // FireRowChanged follows so that listeners redraw each row that received a
                    // style.
                    spreadFilteredRowSupport.SetFilteredRowFormat(viewRow, style);
                    FireRowChanged(viewRow);
                }
            }
        }

        /// <summary>
        /// Rebinds all seven cached style objects in a fixed order: default, column header, column
        /// footer, row header, sheet corner, plain and group. Each call returns at once when
        /// HasDefaultStyle is true.
        /// </summary>
        internal void RefreshNamedStyles()
        {
            RefreshDefaultStyle();
            RefreshColumnHeaderStyle();
            RefreshColumnFooterStyle();
            RefreshRowHeaderStyle();
            RefreshSheetCornerStyle();
            RefreshPlainStyle();
            RefreshGroupStyle();
        }

        /// <summary>
        /// Rebinds cachedCellStyle to the named style that has its current name, when one exists.
        /// Unlike most of the other Refresh methods, this one re-attaches OnCornerStyleChanged
        /// whether or not styles are flattened, and it does nothing when no named style matches.
        /// </summary>
        internal void RefreshPlainStyle()
        {
            if (!this.HasDefaultStyle)
            {
                string defaultStyleName = string.Empty;
                NamedStyle namedStyle = null;

                // Detaching before the object may be replaced keeps the old instance from holding
                // a handler. Because the handler is re-added further down, it also keeps the same
                // instance from ending up subscribed twice.
                cachedCellStyle.Changed -= OnCornerStyleChanged;
                defaultStyleName = cachedCellStyle.Name;

                // An empty name never reaches Find, so an unnamed style stays as it is.
                if (namedStyles != null && defaultStyleName.Length > 0)
                    namedStyle = namedStyles.Find(defaultStyleName);

                // A new SheetNamedStyle wraps the found style and its parent. From here on,
                // cachedCellStyle refers to this wrapper and not to the earlier object.
                if (namedStyle != null)
                    this.cachedCellStyle = new SheetNamedStyle(this, namedStyle.Name, namedStyle.Parent, namedStyle);

                cachedCellStyle.Changed += OnCornerStyleChanged;
            }
        }

        /// <summary>
        /// Rebinds footerCellStyle, which holds the sheet corner style here, to the name that the
        /// sheet corner style model reports for its (-1, -1) entry. When no named style matches and
        /// the sheet is not initializing, it refills the object from the filter style model's
        /// direct info instead.
        /// </summary>
        internal void RefreshSheetCornerStyle()
        {
            if (!this.HasDefaultStyle)
            {
                string cornerStyleName = string.Empty;
                NamedStyle namedStyle = null;

                // Detached first so that a replaced object does not keep the handler and a kept
                // one does not get it twice.
                this.footerCellStyle.Changed -= OnSheetCornerStyleChanged;

                // Only corner models that implement INamedStyleSupport can report a name. Any
                // other model counts as unnamed, which leads to the fallback branch below.
                if (this.SheetCornerStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport)
                    cornerStyleName = ((FarPoint.Win.Spread.Model.INamedStyleSupport)this.SheetCornerStyleModel).GetDirectName(-1, -1);
                else
                    cornerStyleName = string.Empty;

                if (namedStyles != null && cornerStyleName.Length > 0)
                    namedStyle = namedStyles.Find(cornerStyleName);

                if (namedStyle != null)
                {
                    this.footerCellStyle = new SheetNamedStyle(this, namedStyle.Name, namedStyle.Parent, namedStyle);
                    // A freshly wrapped named style that leaves vertical alignment unset gets
                    // Center. An alignment already set on the named style is kept.
                    if (!this.footerCellStyle.IsVerticalAlignmentSet())
                        this.footerCellStyle.VerticalAlignment = CellVerticalAlignment.Center;
                }
                else if (!isInitializing)
                {
                    // With no name, the object's name is reset before direct info is copied in.
                    // With a name, the copy may overwrite Name, so the name is written back
                    // afterwards; for example, a corner model naming a style that is absent from
                    // namedStyles keeps that name on the refreshed object.
                    if (cornerStyleName.Length == 0)
                        this.footerCellStyle.ResetName();

                    // The direct info is taken from FilterStyleModel, not from
                    // SheetCornerStyleModel, and isInitializing blocks this refill, so during
                    // initialization an unmatched style is left untouched.
                    this.FilterStyleModel.GetDirectInfo(-1, -1, this.footerCellStyle);

                    if (cornerStyleName.Length > 0)
                        this.footerCellStyle.Name = cornerStyleName;
                }

                // Styles count as flattened when an owning control exists and its LegacyBehaviors
                // lacks the Style flag. Without an owner, the workbook's Styles.IsFlattenStyles
                // setting decides, and a missing worksheet or workbook counts as not flattened.
                var sheet = this.GetFirstOwner();
                bool flattenStyles = (sheet == null) ? (this.worksheet != null) && (this.worksheet.Workbook != null) && ((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook).Styles.IsFlattenStyles :
                                                       (sheet.LegacyBehaviors & LegacyBehaviors.Style) == 0;

                // With flattened styles the Changed handler stays detached, so later edits to this
                // object raise no corner style notification.
                if (!flattenStyles)
                    this.footerCellStyle.Changed += OnSheetCornerStyleChanged;
            }
        }

        /// <summary>
        /// Rebinds columnFooterDefaultStyle using the column footer's DefaultStyleName. This
        /// follows the same steps as the corner refresh: match a named style, else refill from
        /// columnFooterStyleModel's (-1, -1) direct info when not initializing, then re-attach the
        /// handler only when styles are not flattened.
        /// </summary>
        internal void RefreshColumnFooterStyle()
        {
            if (!this.HasDefaultStyle)
            {
                string footerDefaultStyleName;
                NamedStyle namedStyle = null;

                // DefaultStyleName is read with .Length and no null check, so this method expects
                // it to be an empty string rather than null when the footer is unnamed.
                this.columnFooterDefaultStyle.Changed -= OnColumnFooterStyleChanged;
                footerDefaultStyleName = this.ColumnFooter.DefaultStyleName;

                if (namedStyles != null && footerDefaultStyleName.Length > 0)
                    namedStyle = namedStyles.Find(footerDefaultStyleName);

                // A matching named style replaces the object. During initialization an unmatched
                // name leaves the current object unchanged.
                if (namedStyle != null)
                    this.columnFooterDefaultStyle = new SheetNamedStyle(this, namedStyle.Name, namedStyle.Parent, namedStyle);
                else if (!isInitializing)
                {
                    if (footerDefaultStyleName.Length == 0)
                        this.columnFooterDefaultStyle.ResetName();

                    // The name is restored after the copy, because GetDirectInfo may have set a
                    // different one.
                    this.columnFooterStyleModel.GetDirectInfo(-1, -1, this.columnFooterDefaultStyle);
                    if (footerDefaultStyleName.Length > 0)
                        this.columnFooterDefaultStyle.Name = footerDefaultStyleName;
                }

                // The flatten test comes after the rebind here, so the handler decision applies to
                // the new object.
                var sheet = this.GetFirstOwner();
                bool flattenStyles = (sheet == null) ? (this.worksheet != null) && (this.worksheet.Workbook != null) && ((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook).Styles.IsFlattenStyles :
                                                       (sheet.LegacyBehaviors & LegacyBehaviors.Style) == 0;

                if (!flattenStyles)
                    this.columnFooterDefaultStyle.Changed += OnColumnFooterStyleChanged;
            }
        }

        /// <summary>
        /// Rebinds primaryPainter, which holds the row header default style, to the name the row
        /// header style model reports for (-1, -1). It falls back to a refill from
        /// rowHeaderStyleModel when nothing matches and the sheet is not initializing, and
        /// re-attaches OnRowHeaderStyleChanged only when styles are not flattened.
        /// </summary>
        internal void RefreshRowHeaderStyle()
        {
            if (!this.HasDefaultStyle)
            {
                // The flatten flag is computed before the rebind. It reads only owner and workbook
                // settings, so computing it earlier gives the same result as in the other Refresh
                // methods.
                var sheet = this.GetFirstOwner();
                bool flattenStyles = (sheet == null) ? (this.worksheet != null) && (this.worksheet.Workbook != null) && ((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook).Styles.IsFlattenStyles :
                                                       (sheet.LegacyBehaviors & LegacyBehaviors.Style) == 0;

                string rowHeaderStyleName;
                NamedStyle namedStyle = null;

                // The handler is detached from whichever object primaryPainter held on entry,
                // which may be replaced a few lines down.
                this.primaryPainter.Changed -= OnRowHeaderStyleChanged;

                if (this.RowHeaderStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport)
                    rowHeaderStyleName = ((FarPoint.Win.Spread.Model.INamedStyleSupport)this.RowHeaderStyleModel).GetDirectName(-1, -1);
                else
                    rowHeaderStyleName = string.Empty;

                if (namedStyles != null && rowHeaderStyleName.Length > 0)
                    namedStyle = namedStyles.Find(rowHeaderStyleName);

                if (namedStyle != null)
                    this.primaryPainter = new SheetNamedStyle(this, namedStyle.Name, namedStyle.Parent, namedStyle);
                else if (!isInitializing)
                {
                    if (rowHeaderStyleName.Length == 0)
                        this.primaryPainter.ResetName();

                    this.rowHeaderStyleModel.GetDirectInfo(-1, -1, this.primaryPainter);
                    if (rowHeaderStyleName.Length > 0)
                        this.primaryPainter.Name = rowHeaderStyleName;
                }
                // When styles are flattened, the handler is detached above and never re-attached,
                // so row header style edits are not forwarded.
                if (!flattenStyles)
                    this.primaryPainter.Changed += OnRowHeaderStyleChanged;
            }
        }

        /// <summary>
        /// Rebinds painterCache, the sheet's default cell style, to the style named by
        /// DefaultStyleName. When no named style matches and the sheet is not initializing, it
        /// copies the sheet style model's (-1, -1) direct info instead and keeps DefaultStyleName
        /// as its name.
        /// </summary>
        internal void RefreshDefaultStyle()
        {
            if (!this.HasDefaultStyle)
            {
                string defaultStyleName;
                NamedStyle namedStyle = null;

                // OnStyleModelChanged2 is the handler tied to painterCache. Detaching it first
                // avoids a duplicate subscription when the same object survives the refresh.
                this.painterCache.Changed -= OnStyleModelChanged2;
                defaultStyleName = DefaultStyleName;

                if (namedStyles != null && defaultStyleName.Length > 0)
                    namedStyle = namedStyles.Find(defaultStyleName);

                if (namedStyle != null)
                    this.painterCache = new SheetNamedStyle(this, namedStyle.Name, namedStyle.Parent, namedStyle);
                else if (!isInitializing)
                {
                    if (defaultStyleName.Length == 0)
                        this.painterCache.ResetName();

                    // For example, with DefaultStyleName "Custom" and no style of that name in
                    // namedStyles, painterCache receives the direct info and then has its Name set
                    // back to "Custom".
                    this.styleModel.GetDirectInfo(-1, -1, this.painterCache);
                    if (defaultStyleName.Length > 0)
                        this.painterCache.Name = defaultStyleName;
                }

                var sheet = this.GetFirstOwner();
                // Same flatten rule as elsewhere: owner LegacyBehaviors without the Style flag, or
                // else the workbook's IsFlattenStyles.
                bool flattenStyles = (sheet == null) ? (this.worksheet != null) && (this.worksheet.Workbook != null) && ((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook).Styles.IsFlattenStyles :
                                               (sheet.LegacyBehaviors & LegacyBehaviors.Style) == 0;

                if (!flattenStyles)
                    this.painterCache.Changed += OnStyleModelChanged2;
            }
        }

        /// <summary>
        /// Rebinds columnHeaderDefaultStyle to the name the column header style model reports for
        /// (-1, -1). It refills from columnHeaderStyleModel when unmatched and not initializing,
        /// and re-attaches OnColumnHeaderStyleChanged only when styles are not flattened.
        /// </summary>
        internal void RefreshColumnHeaderStyle()
        {
            if (!this.HasDefaultStyle)
            {
                var sheet = this.GetFirstOwner();
                // The owner check is written the other way round from the sibling methods, but the
                // result is the same: an owner's Style flag takes precedence over the workbook
                // setting.
                bool flattenStyles = (sheet != null) ? (sheet.LegacyBehaviors & LegacyBehaviors.Style) == 0 :
                                                       (this.worksheet != null) && (this.worksheet.Workbook != null) && ((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook).Styles.IsFlattenStyles;

                string columnHeaderStyleName;
                NamedStyle namedStyle = null;
                // Detached before the possible replacement, for the same reason as in the other
                // Refresh methods.
                this.columnHeaderDefaultStyle.Changed -= OnColumnHeaderStyleChanged;

                if (this.ColumnHeaderStyleModel is FarPoint.Win.Spread.Model.INamedStyleSupport)
                    columnHeaderStyleName = ((FarPoint.Win.Spread.Model.INamedStyleSupport)this.ColumnHeaderStyleModel).GetDirectName(-1, -1);
                else
                    columnHeaderStyleName = string.Empty;

                if (namedStyles != null && columnHeaderStyleName.Length > 0)
                    namedStyle = namedStyles.Find(columnHeaderStyleName);

                if (namedStyle != null)
                    this.columnHeaderDefaultStyle = new SheetNamedStyle(this, namedStyle.Name, namedStyle.Parent, namedStyle);
                else if (!isInitializing)
                {
                    if (columnHeaderStyleName.Length == 0)
                        this.columnHeaderDefaultStyle.ResetName();

                    this.columnHeaderStyleModel.GetDirectInfo(-1, -1, this.columnHeaderDefaultStyle);

                    if (columnHeaderStyleName.Length > 0)
                        this.columnHeaderDefaultStyle.Name = columnHeaderStyleName;
                }

                if (!flattenStyles)
                    this.columnHeaderDefaultStyle.Changed += OnColumnHeaderStyleChanged;
            }
        }

        /// <summary>
        /// Rebinds defaultCellStyle to a named style that has its current name. It does nothing at
        /// all when defaultCellStyle is null, and it always re-attaches SyncFilterBarHeaderStyle,
        /// whatever the flatten setting.
        /// </summary>
        internal void RefreshGroupStyle()
        {
            if (!this.HasDefaultStyle)
            {
                string sheetCornerStyleName = string.Empty;
                NamedStyle namedStyle = null;

                // The null guard matters here because, unlike the other refreshes, this object may
                // be absent. Without the guard, the handler removal would throw.
                if (this.defaultCellStyle != null)
                {
                    this.defaultCellStyle.Changed -= SyncFilterBarHeaderStyle;
                    sheetCornerStyleName = this.defaultCellStyle.Name;

                    if (namedStyles != null && sheetCornerStyleName.Length > 0)
                        namedStyle = namedStyles.Find(sheetCornerStyleName);

                    if (namedStyle != null)
                        this.defaultCellStyle = new SheetNamedStyle(this, namedStyle.Name, namedStyle.Parent, namedStyle);

                    // The handler is re-added even when no named style matched, which balances the
                    // removal above.
                    this.defaultCellStyle.Changed += SyncFilterBarHeaderStyle;
                }
            }
        }

        /// <summary>
        /// Viewport state is read from the first attached view only. Writing it pushes the value to
        /// every attached view and also stores it in documentModels, so a sheet with no views still
        /// keeps the value.
        /// </summary>
        internal SpreadViewportInfo ViewportInfo
        {
            get
            {
                // With no views the getter returns null, even if documentModels already holds a
                // value set earlier.
                if (this.spreadViews != null && this.spreadViews.Count > 0)
                    return ((SpreadView)this.spreadViews[0]).GetViewportInfo(this);
                else
                    return null;
            }
            set
            {
                // Each view receives the same instance along with the flag true.
                if (this.spreadViews != null)
                {
                    foreach (SpreadView view in this.spreadViews)
                    {
                        view.SetViewportInfo(this, value, true);
                    }
                }

                // This is stored whether or not any view exists.
                documentModels.ViewportInfo2 = value;
            }
        }

        /// <summary>
        /// Looks up the design-time host through the component's service provider. The result may
        /// be null at run time or when the component is not sited.
        /// </summary>
        internal global::System.ComponentModel.Design.IDesignerHost GetDesignerHost()
        {
            return (global::System.ComponentModel.Design.IDesignerHost)GetService(typeof(global::System.ComponentModel.Design.IDesignerHost));
        }

        /// <summary>
        /// Design-only switch whose value lives in the isRowDirty field. ShouldSerializeRowFilter
        /// reads that same field to decide whether the row filter is written out.
        /// </summary>
        [DefaultValue(false)]
        [System.ComponentModel.Category("Design")]
        [DesignOnly(true)]
        [FpDescription("SheetView.SerializeModels")]
        public bool SerializeModels
        {
            get { return isRowDirty; }
            set { isRowDirty = value; }
        }

        /// <summary>
        /// Reports whether any cell of the column footer under the given view columns is locked,
        /// checking every footer row of each column. It always returns false when Protect is off.
        /// </summary>
        internal bool IsColumnFooterRangeLocked(FarPoint.Win.Spread.Model.CellRange range)
        {
            if (!Protect)
                return false;

            StyleInfo info = new StyleInfo();

            // One StyleInfo is reused for every cell, and GetCompositeInfo fills it again on each
            // call.
            for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
            {
                for (int footerRow = 0; footerRow < this.ColumnFooterRowCount; footerRow++)
                {
                    int footercol = this.GetModelColumnFromViewColumn(c);

                    // The alternating row index is the footer row modulo the sheet's AltRowCount.
                    // With AltRowCount 2, footer row 3 uses alternate index 1.
                    this.columnFooterStyleModel.GetCompositeInfo(footerRow, footercol, footerRow % this.styleModel.AltRowCount, info);
                    if (info.Locked)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same check as the footer version, but over every column header row of each view column
        /// in the range. Any locked header cell makes it return true; with Protect off it returns
        /// false.
        /// </summary>
        internal bool IsColumnHeaderRangeLocked(FarPoint.Win.Spread.Model.CellRange range)
        {
            if (!Protect)
                return false;

            StyleInfo info = new StyleInfo();

            for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
            {
                for (int headerRow = 0; headerRow < this.ColumnHeaderRowCount; headerRow++)
                {
                    int headerCol = this.GetModelColumnFromViewColumn(c);

                    // Header rows are used directly, while the view column is mapped to its model
                    // column first, so hidden or moved columns are checked by their model
                    // position.
                    this.columnHeaderStyleModel.GetCompositeInfo(headerRow, headerCol, headerRow % this.styleModel.AltRowCount, info);
                    if (info.Locked)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Row header counterpart: for each view row in the range it walks every row header column.
        /// It returns true on the first locked cell, and false when Protect is off.
        /// </summary>
        internal bool IsRowHeaderRangeLocked(FarPoint.Win.Spread.Model.CellRange range)
        {
            if (!Protect)
                return false;

            StyleInfo info = new StyleInfo();

            for (int r = range.Row; r < range.Row + range.RowCount; r++)
            {
                for (int headerCol = 0; headerCol < this.RowHeaderColumnCount; headerCol++)
                {
                    // The view row is mapped to a model row, and that model row also feeds the
                    // alternating index below.
                    int headerRow = this.GetModelRowFromViewRow(r);

                    // For example, view row 4 mapped to model row 9 with AltRowCount 3 uses
                    // alternate index 0.
                    this.rowHeaderStyleModel.GetCompositeInfo(headerRow, headerCol, headerRow % this.styleModel.AltRowCount, info);
                    if (info.Locked)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Converts a start-and-count range into inclusive end indexes. Row 5 with RowCount 3
        /// becomes rows 5 through 7.
        /// </summary>
        internal bool IsRangeLocked(FarPoint.Win.Spread.Model.CellRange range)
        {
            return IsCellRangeLocked(range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1);
        }

        /// <summary>
        /// Reports whether any cell in an inclusive view range cannot be edited while Protect is
        /// on. A cell counts when its composite style is locked or its cell type is Static or
        /// ReadOnly. It stops at the first such cell.
        /// </summary>
        internal bool IsCellRangeLocked(int row, int column, int row2, int column2)
        {
            if (!Protect)
                return false;

            // Only -1 widens a start index to 0, while any negative end index widens to the last
            // row or column. So (-1, -1, -1, -1) covers the whole sheet.
            if (row == -1)
                row = 0;
            if (row2 < 0)
                row2 = RowCount - 1;
            if (column == -1)
                column = 0;
            if (column2 < 0)
                column2 = ColumnCount - 1;

            int c1, c2;
            
            // When the style model is a group model with a target, styles are read from the
            // target's worksheet model and cell coordinates are translated by GetGroupIndexes.
            // Otherwise the sheet's own worksheet model is used if it has one.
            var groupModel = styleModel as FarPoint.Win.Spread.Model.GroupStyleModel;
            bool useGroupStyle = (groupModel != null) && groupModel.IsTargetted();
            var wmodel = useGroupStyle ? groupModel.Target as FarPoint.Win.Spread.Model.WorksheetStyleModel : styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
            // This reads the workbook without a null check, so the method expects a worksheet
            // attached to a workbook.
            bool flattenStyles = ((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook).Styles.IsFlattenStyles;
            FarPoint.Win.Spread.CellType.ICellType ct = null;

            for (int r = row; r <= row2; r++)
            {
                c1 = GetModelRowFromViewRow(r);
                for (int c = column; c <= column2; c++)
                {
                    c2 = GetModelColumnFromViewColumn(c);
                    if (wmodel != null)
                    {
                        int r1 = c1;
                        int c3 = c2;
                        // The translation works on copies, so the model row and column used by the
                        // fallback path stay untouched.
                        if (useGroupStyle)
                            groupModel.GetGroupIndexes(ref r1, ref c3);
                        // The worksheet path reads a StyleFormat directly. Lock state and cell
                        // type both come from that single format.
                        GrapeCity.Spreadsheet.StyleFormat format = wmodel.GetCompositeStyleFormat(r1, c3, -1, false, false);
                        if (StyleBridge.IsLocked(ref format, flattenStyles))
                            return true;

                        // ct keeps the last cell's type until it is reassigned, and it is always
                        // reassigned before the checks below run.
                        ct = StyleBridge.GetCellType(ref format);
                    }
                    else
                    {
                        // The fallback path uses the view row, not the model row, for the
                        // alternating row index.
                        StyleInfo info = new StyleInfo();
                        this.styleModel.GetCompositeInfo(c1, c2, r % this.styleModel.AltRowCount, info);
                        if (info.Locked)
                            return true;
                        ct = info.CellType;
                    }
                    // Cell types that mark a cell as static are treated as locked even when the
                    // style itself is not locked.
                    if (ct is FarPoint.Win.Spread.CellType.EditBaseCellType && ((FarPoint.Win.Spread.CellType.EditBaseCellType) ct).Static)
                        return true;
                    if (ct is FarPoint.Win.Spread.CellType.RichTextCellType && ((FarPoint.Win.Spread.CellType.RichTextCellType) ct).Static)
                        return true;
                    // A type that reports itself through IStaticSupport or IReadOnlySupport counts
                    // as well, with Static checked before ReadOnly.
                    if (ct is FarPoint.Win.Spread.CellType.IStaticSupport && ((FarPoint.Win.Spread.CellType.IStaticSupport) ct).Static)
                        return true;
                    else if (ct is FarPoint.Win.Spread.CellType.IReadOnlySupport && ((FarPoint.Win.Spread.CellType.IReadOnlySupport) ct).ReadOnly)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Setting this property does nothing when the data model supports grouping. Otherwise the
        /// new filter goes through SetRowFilter with both flags false.
        /// </summary>
        [Browsable(false)]
        public IRowFilter RowFilter
        {
            get { return this.rowFilter; }
            set
            {
                // With a grouping data model the assignment is ignored without any error, so the
                // getter keeps returning the previous filter.
                if (!(this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport))
                    SetRowFilter(value, false, false);
            }
        }

        /// <summary>
        /// The designer writes the filter only when SerializeModels is on and a filter exists.
        /// </summary>
        private bool ShouldSerializeRowFilter()
        {
            return this.isRowDirty && this.rowFilter != null;
        }

        /// <summary>
        /// Plain null test used where only the presence of a filter matters.
        /// </summary>
        internal bool HasRowFilter()
        {
            return rowFilter != null;
        }

        #region Control management methods

        /// <summary>
        /// Removes a child control from the SheetView.
        /// </summary>
        /// <param name="child">The child control.</param>
        public virtual void RemoveControl(System.Windows.Forms.Control child)
        {
            if (child != null)
                RemoveControl(child.Name);
        }

        /// <summary>
        /// Removes the child control associated with the specified name from the SheetView.
        /// </summary>
        /// <param name="name">The name of the child control.</param>
        public virtual void RemoveControl(string name)
        {
            // Null and empty names are ignored. The removal runs only while DrawingContainer is
            // non-null, and it invalidates the container so the change is redrawn.
            if (name != null && name.Length > 0)
            {
                // The guard tests DrawingContainer, while the calls below go to ControlContainer.
                if (DrawingContainer != null)
                {
                    ControlContainer.RemoveChild(name);
                    ControlContainer.Invalidate();
                }
            }
        }

        /// <summary>
        /// Clears all child control from the SheetView.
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
        /// Adds a child control to the SheetView.
        /// </summary>
        /// <param name="control">The <see cref="System.Windows.Forms.Control"/> to be added to the SheetView.</param>
        public virtual void AddControl(System.Windows.Forms.Control control)
        {
            // Controls that do not implement IEmbeddedControlSupport are ignored without any
            // error, as are all controls when no container exists.
            if (control != null && control is DrawingSpace.IEmbeddedControlSupport)
            {
                if (ControlContainer != null)
                {
                    ControlContainer.AddChild(control);
                    ControlContainer.Invalidate();
                }
            }
        }

        /// <summary>
        /// Adds a child control to the SheetView at the specified row, column and offset.
        /// </summary>
        /// <param name="control">The <see cref="System.Windows.Forms.Control"/> to be added to the SheetView.</param>
        /// <param name="row">The row position of the control.</param>
        /// <param name="column">The column position of the control.</param>
        public virtual void AddControl(System.Windows.Forms.Control control, int row, int column)
        {
            AddControl(control, row, column, 0, 0);
        }

        /// <summary>
        /// Adds a child control to the SheetView at the specified row, column and offset.
        /// </summary>
        /// <param name="control">The <see cref="System.Windows.Forms.Control"/> to be added to the SheetView.</param>
        /// <param name="row">The row position of the control.</param>
        /// <param name="column">The column position of the control.</param>
        /// <param name="offsetX">Horizontal offset</param>
        /// <param name="offsetY">Vertical offset</param>
        public virtual void AddControl(System.Windows.Forms.Control control, int row, int column, int offsetX, int offsetY)
        {
            // A row or column outside the sheet, a null container, or a control without
            // IEmbeddedControlSupport silently cancels the add.
            if (control != null && control is DrawingSpace.IEmbeddedControlSupport && ControlContainer != null && row >= 0 && row < RowCount && column >= 0 && column < ColumnCount)
            {
                control.Top = 0;
                control.Left = 0;
                // The position is the sum of the heights of all earlier rows and the widths of all
                // earlier columns, counted from the sheet origin. For row 2 with row heights 20
                // and 25, Top is 45 before the offset is added.
                for (int r = 0; r < row; r++)
                {
                    control.Top += GetRowHeight(r);
                }
                for (int c = 0; c < column; c++)
                {
                    control.Left += GetColumnWidth(c);
                }
                // The offsets are added last and may be negative, so the control can sit left of
                // or above its cell.
                control.Left += offsetX;
                control.Top += offsetY;

                ControlContainer.AddChild(control);
                ControlContainer.Invalidate();
            }
        }

        /// <summary>
        /// Gets a reference to the child control associated with the specified name.
        /// </summary>
        /// <param name="name">The name of the child control.</param>
        /// <returns>Returns a <see cref="System.Windows.Forms.Control"/> object.</returns>
        public virtual System.Windows.Forms.Control GetControl(string name)
        {
            // Returns null when there is no container or when no child has that name.
            System.Windows.Forms.Control control = null;
            if (ControlContainer != null)
            {
                control = ControlContainer.GetChild(name);
            }

            return control;
        }

        /// <summary>
        /// Content visibility makes the designer serialize the container's children rather than the
        /// container reference itself.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
        internal DrawingSpace.SpreadChildControlContainer ControlContainer
        {
            get { return childControlContainer; }
            set { childControlContainer = value; }
        }

        public DrawingSpace.SpreadChildControlContainer GetControlContainer()
        {
            return childControlContainer;
        }

        /// <summary>
        /// Dereferences childControlContainer directly, so the designer only writes the container
        /// when it holds at least one child.
        /// </summary>
        internal bool ShouldSerializeControlContainer()
        {
            return childControlContainer.Count > 0;
        }

        #endregion

        /// <summary>
        /// Custom add and remove accessors update the handler field with a compare-and-swap loop,
        /// so concurrent subscriptions cannot drop each other's handlers.
        /// </summary>
        internal event GetCustomIconHandler CustomIconRequested
        {
            add
            {
                GetCustomIconHandler getCustomIcon;
                GetCustomIconHandler getCustomIcon2 = this.customIconHandler;
                // Each pass combines the delegate last read with the new handler. CompareExchange
                // stores the result only if the field still holds that delegate; otherwise the
                // loop retries with the newer value it returned.
                do
                {
                    getCustomIcon = getCustomIcon2;
                    GetCustomIconHandler getCustomIconHandler = (GetCustomIconHandler) Delegate.Combine(getCustomIcon, value);
                    // CompareExchange returns the field's prior value. Equality with the delegate
                    // read at the top of the loop means the swap succeeded.
                    getCustomIcon2 = Interlocked.CompareExchange<GetCustomIconHandler>(ref this.customIconHandler, getCustomIconHandler, getCustomIcon);
                }
                while (getCustomIcon2 != getCustomIcon);
            }
            remove
            {
                GetCustomIconHandler getCustomIcon;
                GetCustomIconHandler getCustomIcon2 = this.customIconHandler;
                do
                {
                    getCustomIcon = getCustomIcon2;
                    GetCustomIconHandler getCustomIconHandler = (GetCustomIconHandler) Delegate.Remove(getCustomIcon, value);
                    getCustomIcon2 = Interlocked.CompareExchange<GetCustomIconHandler>(ref this.customIconHandler, getCustomIconHandler, getCustomIcon);
                }
                while (getCustomIcon2 != getCustomIcon);
            }
        }

        /// <summary>
        /// Returns null when nobody subscribed.
        /// </summary>
        internal System.Drawing.Icon RaiseGetCustomIcon(GetCustomIconEventArgs e)
        {
            if (this.customIconHandler != null)
            {
                // With several subscribers, every handler runs and the icon returned is the one
                // from the last handler in the invocation list.
                return this.customIconHandler(this, e);
            }

            return null;
        }

        /// <summary>
        /// Disposing and clearing the cache makes the next GetTiledBackgroundImage call build a
        /// fresh image.
        /// </summary>
        internal void ClearBackgroundImageCache()
        {
            if (this.cachedImage != null)
            {
                this.cachedImage.Dispose();
                this.cachedImage = null;
            }
        }

        /// <summary>
        /// Builds the tiled background image lazily and reuses it afterwards. The printing flag
        /// only affects the call that builds the cache, and that call also sets exportImageFormat.
        /// </summary>
        internal Image GetTiledBackgroundImage(bool printing)
        {
            // With no background image, or with a layout other than Tile, nothing is built, and
            // whatever cachedImage already holds (possibly null) is returned.
            if (BackgroundImage != null && this.cachedImage == null && this.backgroundImageLayout == ImageLayout.Tile)
                this.cachedImage = SpreadExcelBridge.GetOptimalBackgroundImage(this, out this.exportImageFormat, printing);

            return cachedImage;
        }

        /// <summary>
        /// Keeps conditional formatting ranges aligned with structural changes in the data model by
        /// shifting them through the IRangeSupport interface. It returns early for grouping data
        /// models, or while BeginSuppressRangeUpdates has set isImageCached.
        /// </summary>
        internal void HandleModelDataChanged(FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
        {
            // isImageCached serves here as the suppression flag set by BeginSuppressRangeUpdates
            // and cleared by EndSuppressRangeUpdates.
            if (this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport || this.isImageCached)
                return;

            switch (e.Type)
            {
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsAdded:
                    {
                        // Conditional formatting that does not implement IRangeSupport is left as
                        // is. Added rows are located by their view position.
                        var rmodel = this.conditionalFormatting as FarPoint.Win.Spread.Model.IRangeSupport;
                        if (rmodel != null)
                            rmodel.AddRows(this.GetViewRowFromModelRow(e.Row), e.RowCount);
                    }
                    break;
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.RowsRemoved:
                    {
                        var rmodel = this.conditionalFormatting as FarPoint.Win.Spread.Model.IRangeSupport;
                        if (rmodel != null)
                        {
                            // An index at or past the data model's current row count is passed on
                            // without view mapping. For example, if the model already reports 8
                            // rows when rows 8 and 9 are removed, index 8 is used directly.
                            if (e.Row >= this.dataModel.RowCount)
                                rmodel.RemoveRows(e.Row, e.RowCount);
                            else
                                rmodel.RemoveRows(this.GetViewRowFromModelRow(e.Row), e.RowCount);
                        }
                    }
                    break;
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsAdded:
                    {
                        var rmodel = this.conditionalFormatting as FarPoint.Win.Spread.Model.IRangeSupport;
                        if (rmodel != null)
                            rmodel.AddColumns(this.GetViewColumnFromModelColumn(e.Column), e.ColumnCount);
                    }
                    break;
                case FarPoint.Win.Spread.Model.SheetDataModelEventType.ColumnsRemoved:
                    {
                        var rmodel = this.conditionalFormatting as FarPoint.Win.Spread.Model.IRangeSupport;
                        if (rmodel != null)
                        {
                            // Columns follow the same rule: an index at or beyond the current
                            // column count is passed through unmapped.
                            if (e.Column >= this.dataModel.ColumnCount)
                                rmodel.RemoveColumns(e.Column, e.ColumnCount);
                            else
                                rmodel.RemoveColumns(this.GetViewColumnFromModelColumn(e.Column), e.ColumnCount);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Calls to this method and EndSuppressRangeUpdates are not counted, so one End call clears
        /// any number of Begin calls.
        /// </summary>
        internal void BeginSuppressRangeUpdates()
        {
            this.isImageCached = true;
        }

        /// <summary>
        /// Turns range shifting in HandleModelDataChanged back on. Changes that arrived while it
        /// was off are not replayed.
        /// </summary>
        internal void EndSuppressRangeUpdates()
        {
            this.isImageCached = false;
        }

        /// <summary>
        /// Convenience overload that checks type indicators and includes text rules.
        /// </summary>
        internal void GetPrePaintRules(int row, int column, out IPrePaintConditionalFormattingRule effectiveRule, out IPrePaintTextConditionalFormattingRule effectiveTextRule)
        {
            GetPrePaintRules(row, column, out effectiveRule, out effectiveTextRule, true, true);
        }

        /// <summary>
        /// Wraps the active rules for a cell into one composite rule of each kind. Each output is
        /// null when no rule of that kind applies.
        /// </summary>
        internal void GetPrePaintRules(int row, int column, out IPrePaintConditionalFormattingRule effectiveRule, out IPrePaintTextConditionalFormattingRule effectiveTextRule, bool checkTypeIndicator, bool includeTextRules)
        {
            IPrePaintConditionalFormattingRule[] prePaintRules;
            IPrePaintTextConditionalFormattingRule[] prePaintTextRules;

            GetValidConditionalFormatRules(row, column, out prePaintRules, out prePaintTextRules, checkTypeIndicator, includeTextRules);

            // A null array means no rule of that kind. The composite wrapper is only built when
            // there are rules to hold.
            if (prePaintRules != null)
                effectiveRule = new PrePaintConditionalFormattingRule(prePaintRules);
            else
                effectiveRule = null;

            if (prePaintTextRules != null)
                effectiveTextRule = new PrePaintTextConditionalFormattingRule(prePaintTextRules);
            else
                effectiveTextRule = null;
        }

        /// <summary>
        /// Fetch the list of rules that turn on for the specified cell.
        /// </summary>
        /// <param name="row">Cell row.</param>
        /// <param name="column">Cell column.</param>
        /// <param name="prePaintCFRules">The list of conditional formats that are turned on 
        /// for the  specified cell.</param>
        /// <param name="prePaintTextCFRules">The list of text conditional formats that are 
        /// turned on  for the specified cell.</param>
        public void GetValidConditionalFormat(int row, int column, out IPrePaintConditionalFormattingRule[] prePaintCFRules, out IPrePaintTextConditionalFormattingRule[] prePaintTextCFRules)
        {
            GetValidConditionalFormatRules(row, column, out prePaintCFRules, out prePaintTextCFRules, true, true);
        }

        /// <summary>
        /// Finds every conditional format rule for the cell and splits them into pre-paint and text
        /// pre-paint arrays. The two flags are passed straight to
        /// ConditionalFormattingUtils.SplitPrePaintRules.
        /// </summary>
        internal void GetValidConditionalFormatRules(int row, int column, out IPrePaintConditionalFormattingRule[] prePaintCFRules, out IPrePaintTextConditionalFormattingRule[] prePaintTextCFRules, bool checkTypeIndicator, bool includeTextRules)
        {
            // Grouping data models get no conditional formatting. Both outputs are null, the same
            // as for a cell with no rules.
            if (this.dataModel is FarPoint.Win.Spread.Model.IGroupSupport)
            {
                prePaintCFRules = null;
                prePaintTextCFRules = null;
                return;
            }

            System.Collections.Generic.IList<IConditionalFormattingRule> rules = this.conditionalFormatting.FindRules(row, column);

            // FindRules receives row and column as given, with no view-to-model mapping.
            ConditionalFormattingUtils.SplitPrePaintRules(checkTypeIndicator, includeTextRules, rules, out prePaintCFRules, out prePaintTextCFRules);
        }

        /// <summary>
        /// Undoes a conditional formatting edit from captured state. It invalidates the edited
        /// ranges, removes every rule now found in any captured owner range, then re-adds the
        /// captured rules, so the end state matches the capture.
        /// </summary>
        internal static void RestoreConditionalFormatting(ConditionalFormatState undo)
        {
            if (undo == null)
                return;

            var ownerRemoveCellRanges = undo.removeRange;
            var ownerOverlappedCellRanges = undo.overlappedRange;
            var sheetView = undo.view;
            var conditionalFormattingModel = sheetView.ConditionalFormatting as ConditionalFormattingModel;
            var referencingFormattingList = undo.referencingCondFmt;

            // removeRange holds the ranges passed at capture time and is null when the whole sheet
            // was captured.
            if (ownerRemoveCellRanges != null)
            {
                for (int i = 0; i < ownerRemoveCellRanges.Count; i++)
                {
                    var range = ownerRemoveCellRanges[i];
                    (sheetView.ConditionalFormatting as ConditionalFormattingHost).InvalidateRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
            }

            // Every rule that now touches an owner range is removed, including rules added by the
            // edit. The captured rules come back in the next loop.
            for (int i = ownerOverlappedCellRanges.Count - 1; i >= 0; i--)
            {
                var range = ownerOverlappedCellRanges[i];
                var rules = sheetView.ConditionalFormatting.Find(range.Row, range.Column, range.RowCount, range.ColumnCount);
                if (rules == null)
                    continue;
                for (int j = 0; j < rules.Length; j++)
                    (conditionalFormattingModel as ConditionalFormattingHost).Remove(rules[j]);
            }

            // AddInternal re-adds each captured rule as an object, walking the list from last to
            // first.
            for (int i = referencingFormattingList.Count - 1; i >= 0; i--)
            {
                var rule = referencingFormattingList[i];
                (conditionalFormattingModel as ConditionalFormattingHost).AddInternal(false, rule, true);
            }
        }

        /// <summary>
        /// Records what an undo needs before conditional formatting in the given ranges changes:
        /// every range owned by a rule that touches a target range, and every rule that touches
        /// those owner ranges. A null ranges list captures all formattings instead.
        /// </summary>
        internal static void CaptureConditionalFormatting(SheetView view, ref ConditionalFormatState undoData, System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> ranges)
        {
            var ownerOverlappedCellRanges = new System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange>();
            var referencingFormattingList = new System.Collections.Generic.List<ConditionalFormatting>();

            // For a whole-sheet capture, the host's Formattings collection is taken directly and
            // no owner ranges are recorded.
            if (ranges == null)
            {
                referencingFormattingList = (view.ConditionalFormatting as ConditionalFormattingHost).Formattings;
            }
            else
            for (int n = 0; n < ranges.Count; n++)
            {
                // For each target range, each hit rule's full range set is recorded, not just the
                // overlap. Restore then clears the whole footprint of any rule the edit may have
                // split.
                var targetRange = ranges[n];
                var rules = view.ConditionalFormatting.Find(targetRange.Row, targetRange.Column, targetRange.RowCount, targetRange.ColumnCount);

                if (rules == null)
                    continue;

                for (int j = 0; j < rules.Length; j++)
                {
                    ConditionalFormatting rule = rules[j];
                    var owner = rule.Ranges;

                    // Owner ranges may repeat across rules. Restore only removes and re-adds, so
                    // duplicates do no harm there.
                    var ancestor = owner.GetEnumerator();
                    while (ancestor.MoveNext())
                    {
                        Model.CellRange range = ancestor.Current;
                        ownerOverlappedCellRanges.Add(range);
                        var refRules = view.ConditionalFormatting.Find(range.Row, range.Column, range.RowCount, range.ColumnCount);
                        // The Contains test keeps each rule once, even when it overlaps several
                        // owner ranges.
                        for (int i = 0; i < refRules.Length; i++)
                            if (!referencingFormattingList.Contains(refRules[i]))
                                referencingFormattingList.Add(refRules[i]);
                    }
                }
            }

            // The state keeps the original ranges list. Restore uses it to invalidate the edited
            // areas.
            undoData = new ConditionalFormatState(view, ranges, ownerOverlappedCellRanges, referencingFormattingList);
        }

        /// <summary>
        /// Extends CaptureConditionalFormatting with data validations: for each target range it
        /// also collects validations from the manager, including referencing ranges. A null ranges
        /// list takes all formattings and the manager's Find with -1 for every coordinate.
        /// </summary>
        internal static void CaptureConditionalAndValidation(SheetView view, ref RangeUndoState undoData, System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> ranges)
        {
            var ownerOverlappedCellRanges = new System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange>();
            var referencingFormattingList = new System.Collections.Generic.List<ConditionalFormatting>();
            var dataValidationList = new System.Collections.Generic.List<GrapeCity.Spreadsheet.DataValidation>();

            var manager = view.ValidationsInternal;

            // When ValidationsInternal is null, the whole-sheet path leaves dataValidationList
            // null and the ranged path leaves it empty.
            if (ranges == null)
            {
                referencingFormattingList = (view.ConditionalFormatting as ConditionalFormattingHost).Formattings;
                dataValidationList = manager?.Find(-1, -1, -1, -1, GrapeCity.Spreadsheet.Win.DataValidationEnum.IncludeReferencingRange);
            }
            else
            {
                for (int n = 0; n < ranges.Count; n++)
                {
                    var targetRange = ranges[n];
                    var rules = view.ConditionalFormatting.Find(targetRange.Row, targetRange.Column, targetRange.RowCount, targetRange.ColumnCount);

                    if (rules != null)
                    {
                        for (int j = 0; j < rules.Length; j++)
                        {
                            ConditionalFormatting rule = rules[j];
                            var owner = rule.Ranges;

                            var ancestor = owner.GetEnumerator();
                            while (ancestor.MoveNext())
                            {
                                Model.CellRange range = ancestor.Current;
                                ownerOverlappedCellRanges.Add(range);
                                var refRules = view.ConditionalFormatting.Find(range.Row, range.Column, range.RowCount, range.ColumnCount);
                                for (int i = 0; i < refRules.Length; i++)
                                    if (!referencingFormattingList.Contains(refRules[i]))
                                        referencingFormattingList.Add(refRules[i]);
                            }
                        }
                    }

                    // Validations are gathered for each target range without a duplicate check, so
                    // a validation that touches two target ranges is listed twice.
                    var dvlist = manager?.Find(targetRange.Row, targetRange.Column, targetRange.RowCount, targetRange.ColumnCount, GrapeCity.Spreadsheet.Win.DataValidationEnum.IncludeReferencingRange);
                    if (dvlist != null)
                        dataValidationList.AddRange(dvlist);
                }
            }

            // The state bundles the view, the original ranges, owner ranges, rules and validations
            // for RestoreConditionalAndValidation.
            undoData = new RangeUndoState(view, ranges, ownerOverlappedCellRanges, referencingFormattingList, dataValidationList);
        }

        /// <summary>
        /// Undoes an edit that affected both conditional formatting and data validation. It clears
        /// both in the edited ranges, removes rules in the captured owner ranges, re-adds the
        /// captured rules, and then re-adds the captured validations at their own ranges.
        /// </summary>
        internal static void RestoreConditionalAndValidation(RangeUndoState undo)
        {
            if (undo == null)
                return;

            var ownerRemoveCellRanges = undo.removeRange;
            var ownerOverlappedCellRanges = undo.overlappedRange;
            var sheetView = undo.view;
            var validations = undo.validations;
            var conditionalFormattingModel = sheetView.ConditionalFormatting as ConditionalFormattingModel;
            var referencingFormattingList = undo.referencingCondFmt;
            var dataValidationManager = ((DataValidationManager)sheetView.Validations);

            // Validations in each edited range are removed along with the formatting invalidation,
            // so the re-add below does not stack on the validations that were left behind.
            if (ownerRemoveCellRanges != null)
            {
                for (int i = 0; i < ownerRemoveCellRanges.Count; i++)
                {
                    Model.CellRange range = ownerRemoveCellRanges[i];
                    (sheetView.ConditionalFormatting as ConditionalFormattingHost).InvalidateRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    dataValidationManager.RemoveValidation(range.Row, range.Column, range.RowCount, range.ColumnCount, true);
                }
            }

            // All rules touching an owner range are removed, including any rule the edit itself
            // created there.
            for (int i = ownerOverlappedCellRanges.Count - 1; i >= 0; i--)
            {
                var range = ownerOverlappedCellRanges[i];
                var rules = sheetView.ConditionalFormatting.Find(range.Row, range.Column, range.RowCount, range.ColumnCount);
                if (rules == null)
                    continue;
                for (int j = 0; j < rules.Length; j++)
                    (conditionalFormattingModel as ConditionalFormattingHost).Remove(rules[j]);
            }

            // Captured rules return through AddInternal, walking the list from last to first.
            for (int i = referencingFormattingList.Count - 1; i >= 0; i--)
            {
                var rule = referencingFormattingList[i];
                (conditionalFormattingModel as ConditionalFormattingHost).AddInternal(false, rule, true);
            }

            // Validations are re-added from last to first. A null validations list, which a
            // whole-sheet capture without a manager produces, would throw here.
            for (int i = validations.Count - 1; i >= 0; i--)
            {
                var dv = validations[i];
                // Each validation goes back at the ranges it refers to, taken from GetRangeRefs,
                // rather than at the captured target range.
                dataValidationManager.AddValidation(GrapeCity.Spreadsheet.Win.DataValidationExtensions.GetRangeRefs(dv), dv, true);
            }
        }
    }
}
