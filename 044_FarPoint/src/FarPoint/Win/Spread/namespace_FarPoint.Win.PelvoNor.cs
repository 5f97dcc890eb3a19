/*
 * Sets and reads a group of Cell style properties over the rectangle from viewrow, viewcolumn to
 * viewrow2, viewcolumn2: note indicator position, CanFocus, TabStop, visual styles, back and fore
 * colour, text indent, padding and input scope. Each public property forwards to an internal
 * virtual member. The style getters read only the anchor cell, while the setters walk every valid
 * cell. Storage takes one of three paths, chosen by useExtendData and HasPerCellStyle: a per-cell
 * style id in ExtendDataStore updated copy-on-write and passed to m_o, a shared worksheet style
 * applied per cell or as one block, or styleInfo loaded and saved around each change. Each setter
 * passes one fixed flag value to all of its calls.
 */
namespace FarPoint.Win.Spread {
    public partial class Cell {
        /// <summary>
        /// Reads and writes where the note indicator sits for this range. Unlike the other setters
        /// here, this one also invalidates the sheet range for data cells, and it finishes with
        /// InvalidateNote so a visible sticky note repaints.
        /// </summary>
        internal virtual FarPoint.Win.Spread.NoteIndicatorPosition NoteIndicatorPositionCore {
            get {
                // Only the anchor cell is read. When it fails IsValid, neither store is consulted
                // and the styleInfo value last loaded is returned as it stands.
                if (IsValid(viewrow, viewcolumn)) {
                    if (this.useExtendData) {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                        // The anchor cell's style id keys its CellStyleInfo in ExtendDataStore. A
                        // missing entry, data of another type, or a style that never set this
                        // property all fall through to the default below.
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out extendData)) {
                            global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
                            if (cellStyle != null && cellStyle.HasNoteIndicatorPosition()) {
                                return cellStyle.NoteIndicatorPosition;
                            }
                        }

                        // An explicit default is returned here rather than styleInfo, so the
                        // extend-data path never reads the direct style.
                        return global::CellStyleInfo.DefaultNoteIndicatorPosition;
                    } else {
                        // Direct-style mode: LoadDirectStyle fills styleInfo for the anchor cell
                        // before the shared return below reads it.
                        LoadDirectStyle();
                    }
                }

                return this.styleInfo.NoteIndicatorPosition;
            }

            set {
                // Mode switch: with useExtendData the value goes into the extend-data store or the
                // worksheet styles; otherwise it goes into each cell's direct style.
                if (this.useExtendData) {
                    // Fetched once and reused for every cell's change call, so all notifications
                    // from this set report against the same model.
                    FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
                    // Sheet-range invalidation is limited to data-area cells: a row header, column
                    // header or column footer cell sets this false. The test does not look at
                    // sheetCorner.
                    bool invalidateSheet = !rowheader && !columnheader && !columnFooter;
                    // Per-cell path: each cell's style id is replaced copy-on-write, one cell at a
                    // time.
                    if (HasPerCellStyle) {
                        // The loops run zero times when viewrow2 is below viewrow or viewcolumn2
                        // is below viewcolumn. The body addresses the cell through rowField,
                        // columnField and GetStyleId() rather than through row and column. Each
                        // pass therefore depends on the state that IsValid(row, column) leaves
                        // behind.
                        for (int row = viewrow; row <= viewrow2; row++) {
                            for (int column = viewcolumn; column <= viewcolumn2; column++) {
                                if (this.IsValid(row, column)) {
                                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                                    global::CellStyleInfo cellStyle;
                                    int oldId = GetStyleId();
                                    // newId starts equal to oldId, so a cell whose style already
                                    // matches still reaches m_o, with matching ids.
                                    int newId = oldId;
                                    if (ExtendDataStore.TryGetExtendData(oldId, out extendData)) {
                                        cellStyle = extendData as global::CellStyleInfo;
                                        // A style that already holds this exact value is left
                                        // alone. Otherwise the change is made on a clone, so the
                                        // instance stored under oldId is not modified, and
                                        // SetExtendData returns the id of the stored copy.
                                        if (!cellStyle.HasNoteIndicatorPosition() || cellStyle.NoteIndicatorPosition != value) {
                                            cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
                                            cellStyle.NoteIndicatorPosition = value;
                                            newId = ExtendDataStore.SetExtendData(oldId, cellStyle, false);
                                        }
                                    } else {
                                        // No entry exists for this id, so a fresh CellStyleInfo
                                        // carrying only this property is stored.
                                        cellStyle = new global::CellStyleInfo();
                                        cellStyle.NoteIndicatorPosition = value;
                                        newId = ExtendDataStore.SetExtendData(oldId, cellStyle, false);
                                    }

                                    // m_o receives both ids together with the change flag. 524288
                                    // is the flag this property passes in every store and notify
                                    // call it makes.
                                    sheetView.Worksheet.m_o(rowField, columnField, oldId, newId, styleModel, forceRefresh, 524288, false, false, true);
                                }
                            }
                        }
                    } else {
                        // Shared-range path: one CellStyleInfo with only this property set is
                        // wrapped with the flag in a FlagExtendDataModifier. That modifier is
                        // reused for every cell or for the whole block.
                        global::CellStyleInfo newStyle = new global::CellStyleInfo();
                        newStyle.NoteIndicatorPosition = value;
                        global::FlagExtendDataModifier modifier = new global::FlagExtendDataModifier(newStyle, 524288);
                        // With view indexes present, the rectangle is not applied as one block.
                        // Each valid cell is applied at rowField, columnField as a 1-by-1 range,
                        // then invalidated and notified on its own.
                        if (sheetView.HasViewIndexes) {
                            GrapeCity.Spreadsheet.Worksheet worksheet = GetTargetWorksheet();
                            for (int row = viewrow; row <= viewrow2; row++) {
                                for (int column = viewcolumn; column <= viewcolumn2; column++) {
                                    if (this.IsValid(row, column)) {
                                        worksheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
                                        if (invalidateSheet) {
                                            Cell.InvalidateSheetRange(rowField, columnField, 1, 1, sheetView);
                                        }

                                        NotifyStyleChanged(styleModel, forceRefresh, 524288, rowField, columnField, 1, 1, false);
                                    }
                                }
                            }
                        } else {
                            // Without view indexes, the whole rectangle goes in one call. Counts
                            // are inclusive: viewrow 2 to viewrow2 4 gives 4 - 2 + 1 = 3 rows.
                            GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
                            if (invalidateSheet) {
                                Cell.InvalidateSheetRange(viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, sheetView);
                            }

                            NotifyStyleChanged(styleModel, forceRefresh, 524288, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                } else {
                    // Direct-style path: Load, assign and Save run per cell in that order, so
                    // styleInfo holds one cell's style at a time.
                    for (int row = viewrow; row <= viewrow2; row++) {
                        for (int column = viewcolumn; column <= viewcolumn2; column++) {
                            if (this.IsValid(row, column)) {
                                LoadDirectStyle();
                                this.styleInfo.NoteIndicatorPosition = value;
                                SaveDirectStyle();
                            }
                        }
                    }
                }

                // Runs after every branch, even when no cell in the range passed IsValid.
                this.InvalidateNote();
            }
        }

        /// <summary>
        /// Forwards a repaint range to the root workbook through m_js. This happens only when the
        /// sheet has a RalraNo whose active sheet is this same sheet; for any other sheet it does
        /// nothing. The arguments are a start cell plus counts, e.g. (5, 0, 1, 1) covers the single
        /// cell at row 5, column 0.
        /// </summary>
        internal static void InvalidateSheetRange(int row, int column, int rowCount, int columnCount, FarPoint.Win.Spread.SheetView sheet) {
            if (sheet.RalraNo != null && sheet.RalraNo.ActiveSheet == sheet) {
                sheet.RalraNo.GetRootWorkbook().m_js(row, column, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Asks the notes container's parent control to repaint. It does so only when this cell has
        /// non-empty note text shown as a sticky note; a null sheetView, NotesContainer or Parent
        /// makes it a no-op.
        /// </summary>
        void InvalidateNote() {
            if (!(string.IsNullOrEmpty(this.Note)) && this.sheetView != null && this.NoteStyle == FarPoint.Win.Spread.NoteStyle.StickyNote) {
                if (this.sheetView.NotesContainer != null && this.sheetView.NotesContainer.Parent != null) {
                    this.sheetView.NotesContainer.Parent.Invalidate();
                }
            }
        }

        /// <summary>
        /// Public wrapper over the overridable CanFocusValue, where all reading and storing
        /// happens.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [FarPoint.Win.Spread.FpDescriptionAttribute("Cell.CanFocus")]
        public bool CanFocus {
            get {
                return this.CanFocusValue;
            }
            set {
                this.CanFocusValue = value;
            }
        }
        
        /// <summary>
        /// Same read and write paths as NoteIndicatorPositionCore, with flag 16384. The setter does
        /// no sheet-range invalidation and does not call InvalidateNote.
        /// </summary>
        internal virtual bool CanFocusValue {
            get {
                // An invalid anchor cell skips both stores and returns styleInfo.CanFocus as it
                // is.
                if (IsValid(viewrow, viewcolumn)) {
                    if (this.useExtendData) {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out extendData)) {
                            global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
                            if (cellStyle != null && cellStyle.HasCanFocus()) {
                                return cellStyle.CanFocus;
                            }
                        }

                        return global::CellStyleInfo.DefaultCanFocus;
                    } else {
                        LoadDirectStyle();
                    }
                }

                return styleInfo.CanFocus;
            }

            set {
                // Fetched before the mode check and shared by both extend-data branches below.
                FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
                if (this.useExtendData) {
                    int row;
                    int column;
                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                    global::CellStyleInfo cellStyle;
                    int oldId;
                    int newId;
                    // Per-cell path: when a stored value already matches, the style id is
                    // unchanged, but m_o is still called for that cell with equal old and new ids.
                    if (HasPerCellStyle) {
                        for (row = viewrow; row <= viewrow2; row++) {
                            for (column = viewcolumn; column <= viewcolumn2; column++) {
                                if (this.IsValid(row, column)) {
                                    oldId = GetStyleId();
                                    newId = oldId;
                                    if (ExtendDataStore.TryGetExtendData(oldId, out extendData)) {
                                        cellStyle = extendData as global::CellStyleInfo;
                                        if (!cellStyle.HasCanFocus() || cellStyle.CanFocus != value) {
                                            cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
                                            cellStyle.CanFocus = value;
                                            newId = ExtendDataStore.SetExtendData(oldId, cellStyle, false);
                                        }
                                    } else {
                                        cellStyle = new global::CellStyleInfo();
                                        cellStyle.CanFocus = value;
                                        newId = ExtendDataStore.SetExtendData(oldId, cellStyle, false);
                                    }

                                    sheetView.Worksheet.m_o(rowField, columnField, oldId, newId, styleModel, this.forceRefresh, 16384, false, false, true);
                                }
                            }
                        }
                    } else {
                        // Shared-range path with flag 16384. No InvalidateSheetRange call follows
                        // either the per-cell apply or the block apply.
                        global::CellStyleInfo newStyle = new global::CellStyleInfo();
                        newStyle.CanFocus = value;
                        global::FlagExtendDataModifier modifier = new global::FlagExtendDataModifier(newStyle, 16384);
                        if (sheetView.HasViewIndexes) {
                            GrapeCity.Spreadsheet.Worksheet worksheet = GetTargetWorksheet();
                            for (int r = viewrow; r <= viewrow2; r++) {
                                for (int col = viewcolumn; col <= viewcolumn2; col++) {
                                    if (this.IsValid(r, col)) {
                                        worksheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
                                        NotifyStyleChanged(styleModel, forceRefresh, 16384, rowField, columnField, 1, 1, false);
                                    }
                                }
                            }
                        } else {
                            // One apply and one notification cover the whole rectangle, with
                            // inclusive counts.
                            GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
                            NotifyStyleChanged(styleModel, forceRefresh, 16384, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                } else {
                    // Direct-style mode writes each valid cell in turn through styleInfo.
                    for (int r = viewrow; r <= viewrow2; r++) {
                        for (int col = viewcolumn; col <= viewcolumn2; col++) {
                            if (this.IsValid(r, col)) {
                                LoadDirectStyle();
                                this.styleInfo.CanFocus = value;
                                SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public wrapper over TabStopValue. ResetTabStop below removes the stored value instead of
        /// setting one.
        /// </summary>
        [FarPoint.Win.Spread.FpDescriptionAttribute("Cell.TabStop")]
        public bool TabStop {
            get {
                return this.TabStopValue;
            }
            set {
                this.TabStopValue = value;
            }
        }
        /// <summary>
        /// Same pattern as CanFocusValue, with flag 4096: per-cell copy-on-write, a shared-range
        /// modifier, or direct styleInfo.
        /// </summary>
        internal virtual bool TabStopValue {
            get {
                // For a valid anchor in extend-data mode, a missing style or an unset TabStop
                // yields CellStyleInfo.DefaultTabStop.
                if (IsValid(viewrow, viewcolumn)) {
                    if (this.useExtendData) {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out extendData)) {
                            global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
                            if (cellStyle != null && cellStyle.HasTabStop()) {
                                return cellStyle.TabStop;
                            }
                        }

                        return global::CellStyleInfo.DefaultTabStop;
                    } else {
                        LoadDirectStyle();
                    }
                }

                return this.styleInfo.TabStop;
            }
            set {
                if (this.useExtendData) {
                    FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
                    int row;
                    int column;
                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                    global::CellStyleInfo cellStyle;
                    int oldId;
                    int newId;
                    // Per-cell path: writing the value a style already holds creates no new store
                    // entry. An unset TabStop still triggers a clone and a store, even when the
                    // value equals the default.
                    if (HasPerCellStyle) {
                        for (row = viewrow; row <= viewrow2; row++) {
                            for (column = viewcolumn; column <= viewcolumn2; column++) {
                                if (this.IsValid(row, column)) {
                                    oldId = GetStyleId();
                                    newId = oldId;
                                    if (ExtendDataStore.TryGetExtendData(oldId, out extendData)) {
                                        cellStyle = extendData as global::CellStyleInfo;
                                        if (!cellStyle.HasTabStop() || cellStyle.TabStop != value) {
                                            cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
                                            cellStyle.TabStop = value;
                                            newId = ExtendDataStore.SetExtendData(oldId, cellStyle, false);
                                        }
                                    } else {
                                        cellStyle = new global::CellStyleInfo();
                                        cellStyle.TabStop = value;
                                        newId = ExtendDataStore.SetExtendData(oldId, cellStyle, false);
                                    }

                                    sheetView.Worksheet.m_o(rowField, columnField, oldId, newId, styleModel, this.forceRefresh, 4096, false, false, true);
                                }
                            }
                        }
                    } else {
                        global::CellStyleInfo newStyle = new global::CellStyleInfo();
                        newStyle.TabStop = value;
                        global::FlagExtendDataModifier modifier = new global::FlagExtendDataModifier(newStyle, 4096);
                        // View indexes force one 1-by-1 apply and notification per valid cell,
                        // addressed through rowField and columnField.
                        if (sheetView.HasViewIndexes) {
                            GrapeCity.Spreadsheet.Worksheet worksheet = GetTargetWorksheet();
                            for (int r = viewrow; r <= viewrow2; r++) {
                                for (int col = viewcolumn; col <= viewcolumn2; col++) {
                                    if (this.IsValid(r, col)) {
                                        worksheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
                                        NotifyStyleChanged(styleModel, forceRefresh, 4096, rowField, columnField, 1, 1, false);
                                    }
                                }
                            }
                        } else {
                            // Single block apply. For example, viewcolumn 0 to viewcolumn2 4
                            // notifies a width of 5.
                            GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
                            NotifyStyleChanged(styleModel, forceRefresh, 4096, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                } else {
                    // Direct-style mode sets TabStop on styleInfo between a Load and a Save for
                    // each valid cell.
                    for (int r = viewrow; r <= viewrow2; r++) {
                        for (int col = viewcolumn; col <= viewcolumn2; col++) {
                            if (this.IsValid(r, col)) {
                                LoadDirectStyle();
                                this.styleInfo.TabStop = value;
                                SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public entry point; the reset logic lives in the overridable ApplyResetTabStop.
        /// </summary>
        public void ResetTabStop() {
            ApplyResetTabStop();
        }

        /// <summary>
        /// Clears TabStop from each valid cell's stored style, so the extend-data getter then
        /// returns DefaultTabStop for that cell.
        /// </summary>
        internal virtual void ApplyResetTabStop() {
            if (this.useExtendData) {
                for (int row = viewrow; row <= viewrow2; row++) {
                    for (int column = viewcolumn; column <= viewcolumn2; column++) {
                        if (this.IsValid(row, column)) {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                            int styleId = GetStyleId();
                            // Only cells whose stored style actually sets TabStop are touched. A
                            // cell with no entry, or whose style never set it, gets no m_o call.
                            if (ExtendDataStore.TryGetExtendData(styleId, out extendData)) {
                                global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
                                if ((cellStyle != null) && (cellStyle != null) && (cellStyle.HasTabStop())) {
                                    // The clone is reset and handed to ResetExtendData. The id it
                                    // returns is passed to m_o as the new id with flag 4096, and
                                    // the instance stored under styleId is not modified.
                                    cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
                                    cellStyle.ResetTabStop();
                                    sheetView.Worksheet.m_o(rowField, columnField, styleId, ExtendDataStore.ResetExtendData(styleId, cellStyle, false), GetStyleModel(), forceRefresh, 4096, false, false, true);
                                }
                            }
                        }
                    }
                }
            } else {
                // Direct-style mode resets the property on styleInfo for each valid cell, between
                // a Load and a Save.
                for (int row = viewrow; row <= viewrow2; row++) {
                    for (int column = viewcolumn; column <= viewcolumn2; column++) {
                        if (this.IsValid(row, column)) {
                            this.LoadDirectStyle();
                            this.styleInfo.ResetTabStop();
                            this.SaveDirectStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public wrapper over VisualStylesValue.
        /// </summary>
        [FarPoint.Win.Spread.FpDescriptionAttribute("Cell.VisualStyles")]
        public FarPoint.Win.VisualStyles VisualStyles {
            get {
                return this.VisualStylesValue;
            }
            set {
                this.VisualStylesValue = value;
            }
        }

        /// <summary>
        /// Visual styles follow the same three storage paths as TabStop, using flag 32768 for every
        /// store update and notification.
        /// </summary>
        internal virtual FarPoint.Win.VisualStyles VisualStylesValue {
            get {
                if (this.IsValid(this.viewrow, this.viewcolumn)) {
                    if (this.useExtendData) {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                        // The anchor's style id is looked up. Only a CellStyleInfo that sets
                        // VisualStyles overrides DefaultVisualStyles.
                        if (this.ExtendDataStore.TryGetExtendData(this.GetStyleId(), out extendData)) {
                            var cellStyle = extendData as global::CellStyleInfo;
                            if ((cellStyle != null) && cellStyle.HasVisualStyles()) {
                                return cellStyle.VisualStyles;

                            }
                        }

                        return global::CellStyleInfo.DefaultVisualStyles;
                    } else {
                        this.LoadDirectStyle();
                    }
                }

                return this.styleInfo.VisualStyles;
            }
            set {
                if (this.useExtendData) {
                    var model = this.GetStyleModel();
                    int i;
                    int j;
                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                    global::CellStyleInfo source;
                    int oldExtendDataId;
                    int newExtendDataId;

                    // Per-cell path: oldExtendDataId and newExtendDataId start equal and differ
                    // only when a clone or a new style is stored.
                    if (this.HasPerCellStyle) {
                        for (i = viewrow; i <= viewrow2; i++) {
                            for (j = viewcolumn; j <= viewcolumn2; j++) {
                                if (this.IsValid(i, j)) {
                                    oldExtendDataId = this.GetStyleId();
                                    newExtendDataId = oldExtendDataId;
                                    if (this.ExtendDataStore.TryGetExtendData(oldExtendDataId, out extendData)) {
                                        source = extendData as global::CellStyleInfo;
                                        if (!source.HasVisualStyles() || (source.VisualStyles != value)) {
                                            source = source.CloneInternal() as global::CellStyleInfo;
                                            source.VisualStyles = value;
                                            newExtendDataId = this.ExtendDataStore.SetExtendData(oldExtendDataId, source, false);
                                        }
                                    } else {
                                        source = new global::CellStyleInfo();
                                        source.VisualStyles = value;
                                        newExtendDataId = this.ExtendDataStore.SetExtendData(oldExtendDataId, source, false);
                                    }

                                    this.sheetView.Worksheet.m_o(this.rowField, this.columnField, oldExtendDataId, newExtendDataId, model, this.forceRefresh, 32768, false, false, true);
                                }
                            }
                        }
                    } else {
                        // Shared-range path: source2 holds only the new VisualStyles value and is
                        // reused for every cell through the modifier.
                        global::CellStyleInfo source2 = new global::CellStyleInfo();
                        source2.VisualStyles = value;
                        global::FlagExtendDataModifier modifier = new global::FlagExtendDataModifier(source2, 32768);
                        // With view indexes, each valid cell is applied and notified as a 1-by-1
                        // range at rowField, columnField.
                        if (this.sheetView.HasViewIndexes) {
                            GrapeCity.Spreadsheet.Worksheet worksheet = this.GetTargetWorksheet();
                            for (int k = viewrow; k <= viewrow2; k++) {
                                for (int num2 = viewcolumn; num2 <= viewcolumn2; num2++) {
                                    if (this.IsValid(k, num2)) {
                                        worksheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
                                        this.NotifyStyleChanged(model, this.forceRefresh, 32768, this.rowField, this.columnField, 1, 1, false);
                                    }
                                }
                            }
                        } else {
                            this.GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
                            this.NotifyStyleChanged(model, this.forceRefresh, 32768, viewrow, viewcolumn, (viewrow2 - viewrow) + 1, (viewcolumn2 - viewcolumn) + 1, false);
                        }
                    }
                } else {
                    // Direct-style mode: each valid cell is loaded, given the value and saved.
                    for (int m = viewrow; m <= viewrow2; m++) {
                        for (int num4 = viewcolumn; num4 <= viewcolumn2; num4++) {
                            if (this.IsValid(m, num4)) {
                                this.LoadDirectStyle();
                                this.styleInfo.VisualStyles = value;
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps view-area coordinates to an IRange on the worksheet that holds this cell's area.
        /// The row header, column header and column footer use the worksheets reached through p_d,
        /// p_b and p_c, and the sheet corner yields null. Data cells use the main worksheet.
        /// </summary>
        private GrapeCity.Spreadsheet.IRange GetStyleRange(int row, int column, int row2, int column2) {
            if (this.rowheader) {
                return ((GrapeCity.Spreadsheet.IWorksheet)this.sheetView.Worksheet.p_d).Cells[row, column, row2, column2];
            }

            if (this.columnheader) {
                return ((GrapeCity.Spreadsheet.IWorksheet)this.sheetView.Worksheet.p_b).Cells[row, column, row2, column2];
            }

            if (this.sheetCorner) {
                return null;
            }

            if (this.columnFooter) {
                return ((GrapeCity.Spreadsheet.IWorksheet)this.sheetView.Worksheet.p_c).Cells[row, column, row2, column2];
            }

            // With a grouped data model, both row bounds go through GetIndex; if either result is
            // negative, the raw row numbers are used unchanged. For example, GetIndex(3) = 7 and
            // GetIndex(5) = 9 give rows 7 to 9, but GetIndex(5) = -1 keeps rows 3 to 5.
            var dataModel = this.GetDataModel();
            var groupDataModel = dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
            if (groupDataModel != null) {
                int num = groupDataModel.GetIndex(row);
                int index = groupDataModel.GetIndex(row2);
                if ((num >= 0) && (index >= 0)) {
                    return ((GrapeCity.Spreadsheet.Worksheet)this.sheetView.Worksheet).Cells[num, column, index, column2];
                }

                return ((GrapeCity.Spreadsheet.Worksheet)this.sheetView.Worksheet).Cells[row, column, row2, column2];
            }

            return ((GrapeCity.Spreadsheet.Worksheet)this.sheetView.Worksheet).Cells[row, column, row2, column2];
        }

        /// <summary>
        /// Public wrapper over BackColorValue.
        /// </summary>
        [FarPoint.Win.Spread.FpDescriptionAttribute("Cell.BackColor"), ]
        public System.Drawing.Color BackColor {
            get {
                return BackColorValue;
            }

            set {
                BackColorValue = value;
            }
        }

        /// <summary>
        /// Back colour is read from the cell's style id when styles are per cell, and otherwise
        /// from the interior colour of the worksheet range. Rows outside the group use the direct
        /// style.
        /// </summary>
        internal virtual System.Drawing.Color BackColorValue {
            get {
                if (IsValid(viewrow, viewcolumn)) {
                    // A row for which IsRowOutsideGroup is true takes the direct-style path, even
                    // in extend-data mode.
                    if (this.useExtendData && !IsRowOutsideGroup(viewrow)) {
                        if (HasPerCellStyle) {
                            System.Drawing.Color color;
                            // When TryGetBackColor finds nothing, control falls to the final
                            // return, which reads styleInfo.BackColor without calling
                            // LoadDirectStyle first.
                            if (ExtendDataStore.TryGetBackColor(GetStyleId(), out color)) {
                                return color;
                            }
                        } else {
                            // The shared path reads only the anchor cell at rowField, columnField
                            // and converts the spreadsheet colour with ExtendDataStore passed
                            // along.
                            return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(GetStyleRange(rowField, columnField, rowField, columnField).Interior.Color, ExtendDataStore);
                        }
                    } else {
                        LoadDirectStyle();
                    }
                }

                return this.styleInfo.BackColor;
            }

            set {
                FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
                // The extend-data branch is taken only when the anchor cell is valid and its row
                // is inside the group. Anything else sends the whole rectangle through the
                // direct-style loop below.
                if (this.useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow)) {
                    int row;
                    int column;
                    int styleId;
                    if (HasPerCellStyle) {
                        for (row = viewrow; row <= viewrow2; row++) {
                            for (column = viewcolumn; column <= viewcolumn2; column++) {
                                if (this.IsValid(row, column)) {
                                    styleId = GetStyleId();
                                    // SetBackColor returns the id of the style carrying the new
                                    // colour, and m_o gets the old and new ids with flag 1.
                                    sheetView.Worksheet.m_o(rowField, columnField, styleId, ExtendDataStore.SetBackColor(styleId, value, false), styleModel, forceRefresh, 1, false, false, true);
                                }
                            }
                        }
                    } else {
                        // Color.Empty maps to NoFill, which clears the interior. Any other colour
                        // becomes a solid fill built from indexed colour 56 and the converted
                        // value.
                        GrapeCity.Spreadsheet.Fill fill = value.IsEmpty ? GrapeCity.Spreadsheet.Fill.NoFill : new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, GrapeCity.Spreadsheet.Color.FromIndexedColor(56, 0d), GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value));
                        // With view indexes, each valid cell gets its own 1-by-1 range from
                        // GetStyleRange; otherwise one range covers the rectangle.
                        if (this.sheetView.HasViewIndexes) {
                            for (int r = viewrow; r <= viewrow2; r++) {
                                for (int col = viewcolumn; col <= viewcolumn2; col++) {
                                    if (IsValid(r, col)) {
                                        GetStyleRange(rowField, columnField, rowField, columnField).Interior.ApplyInterior(fill);
                                        NotifyStyleChanged(styleModel, forceRefresh, 1, rowField, columnField, 1, 1, false);
                                    }
                                }
                            }
                        } else {
                            GetStyleRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Interior.ApplyInterior(fill);
                            NotifyStyleChanged(styleModel, forceRefresh, 1, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                } else {
                    // Direct-style fallback, used when extend data is off, the anchor is invalid,
                    // or the anchor row is outside the group.
                    for (int r = viewrow; r <= viewrow2; r++) {
                        for (int col = viewcolumn; col <= viewcolumn2; col++) {
                            if (IsValid(r, col)) {
                                LoadDirectStyle();
                                this.styleInfo.BackColor = value;
                                SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public wrapper over TextIndentValue; the DefaultValue attribute gives 0 as the designer
        /// default.
        /// </summary>
        [FarPoint.Win.Spread.FpDescriptionAttribute("Cell.TextIndent")]
        [System.ComponentModel.DefaultValue(0)]
        public virtual int TextIndent {
            get {
                return TextIndentValue;
            }

            set {
                TextIndentValue = value;
            }
        }

        /// <summary>
        /// The indent is read from the style id's alignment when styles are per cell, and from the
        /// range's IndentLevel otherwise. A missing alignment falls through to
        /// styleInfo.TextIndent.
        /// </summary>
        internal virtual int TextIndentValue {
            get {
                if (IsValid(viewrow, viewcolumn)) {
                    if (this.useExtendData && !IsRowOutsideGroup(viewrow)) {
                        if (HasPerCellStyle) {
                            GrapeCity.Spreadsheet.Alignment alignment;
                            if (ExtendDataStore.TryGetAlignment(GetStyleId(), out alignment)) {
                                return alignment.Indent;
                            }
                        } else {
                            return GetStyleRange(rowField, columnField, rowField, columnField).IndentLevel;
                        }
                    } else {
                        LoadDirectStyle();
                    }
                }

                return this.styleInfo.TextIndent;
            }

            set {
                // Negative indents are rejected before anything is fetched or written, so -1
                // throws and no cell changes; 0 is accepted.
                if (value < 0) {
                    throw new System.ArgumentOutOfRangeException();
                }
                FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
                if (this.useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow)) {
                    if (HasPerCellStyle) {
                        for (int row = viewrow; row <= viewrow2; row++) {
                            for (int column = viewcolumn; column <= viewcolumn2; column++) {
                                if (IsValid(row, column)) {
                                    int styleId = GetStyleId();
                                    // SetIndent returns the id of the style with the new indent,
                                    // and flag 65536 marks the change.
                                    sheetView.Worksheet.m_o(rowField, columnField, styleId, ExtendDataStore.SetIndent(styleId, value, false), styleModel, forceRefresh, 65536, false, false, true);
                                }
                            }
                        }
                    } else {
                        // The shared path sets IndentLevel on a range: once per cell when view
                        // indexes exist, once over the rectangle otherwise.
                        if (sheetView.HasViewIndexes) {
                            for (int row = viewrow; row <= viewrow2; row++) {
                                for (int column = viewcolumn; column <= viewcolumn2; column++) {
                                    if (IsValid(row, column)) {
                                        GetStyleRange(rowField, columnField, rowField, columnField).IndentLevel = value;
                                        NotifyStyleChanged(styleModel, forceRefresh, 65536, rowField, columnField, 1, 1, false);
                                    }
                                }
                            }
                        } else {
                            // One assignment covers the whole rectangle; the notification uses
                            // inclusive row and column counts.
                            GetStyleRange(viewrow, viewcolumn, viewrow2, viewcolumn2).IndentLevel = value;
                            NotifyStyleChanged(styleModel, forceRefresh, 65536, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                } else {
                    // Direct-style mode stores the indent on styleInfo for each valid cell.
                    for (int row = viewrow; row <= viewrow2; row++) {
                        for (int column = viewcolumn; column <= viewcolumn2; column++) {
                            if (IsValid(row, column)) {
                                LoadDirectStyle();
                                this.styleInfo.TextIndent = value;
                                SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Designer-facing padding property. The attributes show the CellPadding object as
        /// expandable and serialize its contents; reads and writes go to CellPaddingValue.
        /// </summary>
        [FarPoint.Win.Spread.FpDescriptionAttribute("Cell.CellPadding")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter)), System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public FarPoint.Win.Spread.CellPadding CellPadding {
            get {
                return this.CellPaddingValue;
            }
            set {
                this.CellPaddingValue = value;
            }
        }

        /// <summary>
        /// Returns one cached CellPadding per Cell object. It is created on first valid read with a
        /// PropertyChanged handler attached, then refreshed from the anchor cell's stored padding
        /// on each valid read. Because the same instance is returned, editing its members raises
        /// PropertyChanged. That event routes through OnCellPaddingChanged to UpdateCellPadding,
        /// which writes the padding to every valid cell in the range.
        /// </summary>
        internal virtual FarPoint.Win.Spread.CellPadding CellPaddingValue {
            get {
                if (this.IsValid(this.viewrow, this.viewcolumn)) {
                    if (this.cellPadding == null) {
                        this.cellPadding = new FarPoint.Win.Spread.CellPadding();
                        this.cellPadding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnCellPaddingChanged);
                    }
                    if (this.useExtendData) {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                        // If the stored style has no padding, the cached instance keeps the values
                        // it last held rather than being reset.
                        if (this.ExtendDataStore.TryGetExtendData(this.GetStyleId(), out extendData)) {
                            global::CellStyleInfo cellStyle = extendData as global::CellStyleInfo;
                            if (cellStyle != null && cellStyle.HasCellPadding()) {
                                this.cellPadding.CopyFrom(cellStyle.CellPadding, false);
                            }
                        }
                    } else {
                        // Direct-style mode copies the loaded padding into the cached instance.
                        LoadDirectStyle();
                        this.cellPadding.CopyFrom(this.styleInfo.CellPadding, false);
                    }
                }

                // An invalid anchor returns the cached field as is, which stays null if no valid
                // read or set has happened yet.
                return this.cellPadding;
            }
            set {
                // Compared by reference. Assigning the instance already held does nothing, while a
                // different instance, even one with equal values, is adopted and written to the
                // range.
                if (this.cellPadding != value) {
                    this.SetCellPadding(value);
                    this.NotifyPaddingChanged();
                }
            }
        }

        /// <summary>
        /// Swaps the cached padding while keeping exactly one subscription: the handler is removed
        /// from the old instance first, then attached to the new one. A null argument is replaced
        /// by a fresh CellPadding, so the field is never left null here.
        /// </summary>
        void SetCellPadding(FarPoint.Win.Spread.CellPadding padding) {
            if (cellPadding != null) {
                cellPadding.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnCellPaddingChanged);
            }
            cellPadding = padding??new CellPadding();
            cellPadding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnCellPaddingChanged);
        }

        /// <summary>
        /// Handler for edits made through the object returned by CellPadding; each property change
        /// on it triggers a full write to the range.
        /// </summary>
        internal void OnCellPaddingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            this.NotifyPaddingChanged();
        }

        /// <summary>
        /// Single forwarding point shared by the setter and the change handler.
        /// </summary>
        void NotifyPaddingChanged() {
            UpdateCellPadding();
        }

        /// <summary>
        /// Writes the cached cellPadding into every valid cell of the range by the same three paths
        /// as the other properties, using flag 262144. It relies on cellPadding being set, which
        /// SetCellPadding and the getter both ensure.
        /// </summary>
        internal virtual void UpdateCellPadding() {
            if (this.useExtendData) {
                FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
                int row;
                int column;
                int oldId;
                int newId;
                GrapeCity.Spreadsheet.Win.SpreadWinExtendData extendData;
                global::CellStyleInfo cellStyle;
                if (HasPerCellStyle) {
                    for (row = viewrow; row <= viewrow2; row++) {
                        for (column = viewcolumn; column <= viewcolumn2; column++) {
                            if (this.IsValid(row, column)) {
                                oldId = GetStyleId();
                                newId = oldId;
                                
                                if (ExtendDataStore.TryGetExtendData(oldId, out extendData)) {
                                    cellStyle = extendData as global::CellStyleInfo;
                                    // The stored padding is compared with the cached instance
                                    // using !=. When they differ, a clone receives a copy, with a
                                    // CellPadding created first if the clone has none, and the
                                    // clone is stored.
                                    if (cellStyle.CellPadding != cellPadding) {
                                        cellStyle = cellStyle.CloneInternal() as global::CellStyleInfo;
                                        if (cellStyle.CellPadding == null) {
                                            cellStyle.CellPadding = new CellPadding();
                                        }
                                        
                                        cellStyle.CellPadding.CopyFrom(cellPadding, true);
                                        newId = ExtendDataStore.SetExtendData(oldId, cellStyle, false);
                                    }
                                } else {
                                    // No style entry exists for this cell, so a new style is
                                    // stored with its own CellPadding copied from the cache. The
                                    // cached instance itself is not placed in the store.
                                    cellStyle = new global::CellStyleInfo();
                                    cellStyle.CellPadding = new CellPadding();
                                    cellStyle.CellPadding.CopyFrom(cellPadding, false);
                                    newId = ExtendDataStore.SetExtendData(oldId, cellStyle, false);
                                }

                                sheetView.Worksheet.m_o(rowField, columnField, oldId, newId, styleModel, forceRefresh, 262144, false, false, true);
                            }
                        }
                    }
                } else {
                    // The shared-range path also copies the cache into a fresh CellPadding, so the
                    // modifier does not hold the cached object the handler watches.
                    global::CellStyleInfo newStyle = new global::CellStyleInfo();
                    newStyle.CellPadding = new CellPadding();
                    newStyle.CellPadding.CopyFrom(cellPadding, false);
                    global::FlagExtendDataModifier modifier = new global::FlagExtendDataModifier(newStyle, 262144);

                    if (sheetView.HasViewIndexes) {
                        GrapeCity.Spreadsheet.Worksheet worksheet = GetTargetWorksheet();
                        for (int r = viewrow; r <= viewrow2; r++) {
                            for (int col = viewcolumn; col <= viewcolumn2; col++) {
                                if (IsValid(r, col)) {
                                    worksheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
                                    NotifyStyleChanged(styleModel, forceRefresh, 262144, rowField, columnField, 1, 1, false);
                                }
                            }
                        }
                    } else {
                        GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
                        NotifyStyleChanged(styleModel, forceRefresh, 262144, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                    }
                }
            } else {
                // Direct-style mode copies into the loaded styleInfo.CellPadding for each valid
                // cell.
                for (int r = viewrow; r <= viewrow2; r++) {
                    for (int col = viewcolumn; col <= viewcolumn2; col++) {
                        if (IsValid(r, col)) {
                            LoadDirectStyle();
                            styleInfo.CellPadding.CopyFrom(cellPadding, true);
                            SaveDirectStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public wrapper over ForeColorValue.
        /// </summary>
        [FarPoint.Win.Spread.FpDescriptionAttribute("Cell.ForeColor"), ]
        public System.Drawing.Color ForeColor {
            get {
                return this.ForeColorValue;
            }
            set {
                this.ForeColorValue = value;
            }
        }

        internal virtual System.Drawing.Color ForeColorValue {
            get {
                // As with BackColor, a row outside the group reads from styleInfo after
                // LoadDirectStyle; an invalid cell reads styleInfo directly.
                if (IsValid(viewrow, viewcolumn)) {
                    // Fore colour is read from the style id when styles are per cell, and
                    // otherwise through ExtendDataStore.GetFontColor on the anchor range's font.
                    if (this.useExtendData && !IsRowOutsideGroup(viewrow)) {
                        if (HasPerCellStyle) {
                            System.Drawing.Color color;
                            if (ExtendDataStore.TryGetForeColor(GetStyleId(), out color)) {
                                return color;
                            }
                        } else {
                            return ExtendDataStore.GetFontColor(GetStyleRange(rowField, columnField, rowField, columnField).Font);
                        }
                    } else {
                        this.LoadDirectStyle();
                    }
                }
                return styleInfo.ForeColor;
            }

            set {
                // Same gate as BackColor: extend-data mode, a valid anchor and a row inside the
                // group. Otherwise every valid cell goes through the direct-style loop.
                if (this.useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow)) {
                    FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();
                    if (HasPerCellStyle) {
                        for (int i = viewrow; i <= viewrow2; i++) {
                            for (int j = viewcolumn; j <= viewcolumn2; j++) {
                                if (IsValid(i, j)) {
                                    int oldExtendDataId = GetStyleId();
                                    // SetForeColor returns the new id, and flag 2 marks a
                                    // fore-colour change for m_o.
                                    sheetView.Worksheet.m_o(rowField, columnField, oldExtendDataId, ExtendDataStore.SetForeColor(oldExtendDataId, value, false), styleModel, forceRefresh, 2, false, false, true);
                                }
                            }
                        }
                    } else if (sheetView.HasViewIndexes) {
                        for (int k = viewrow; k <= viewrow2; k++) {
                            for (int l = viewcolumn; l <= viewcolumn2; l++) {
                                if (IsValid(k, l)) {
                                    // The shared path sets the font colour of a 1-by-1 range for
                                    // each valid cell when view indexes exist.
                                    GetStyleRange(rowField, columnField, rowField, columnField).Font.Color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value);
                                    NotifyStyleChanged(styleModel, forceRefresh, 2, rowField, columnField, 1, 1, false);
                                }
                            }
                        }
                    } else {
                        // Without view indexes, one range spans the rectangle; for example,
                        // columns 1 to 3 give a notified width of 3 - 1 + 1 = 3.
                        GetStyleRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Font.Color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value);
                        NotifyStyleChanged(styleModel, forceRefresh, 2, viewrow, viewcolumn, (viewrow2 - viewrow) + 1, (viewcolumn2 - viewcolumn) + 1, false);
                    }

                } else {
                    // Direct-style mode sets ForeColor on styleInfo between a Load and a Save for
                    // each valid cell.
                    for (int m = viewrow; m <= viewrow2; m++) {
                        for (int n = viewcolumn; n <= viewcolumn2; n++) {
                            if (IsValid(m, n)) {
                                LoadDirectStyle();
                                styleInfo.ForeColor = value;
                                SaveDirectStyle();
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Input scope delegates both ways to InputScopeCore; the DefaultValue attribute names
        /// Inherit as the designer default.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(FarPoint.Win.Spread.InputScopeNameValue), "Inherit")]
        [FarPoint.Win.Spread.FpDescriptionAttribute("Cell.InputScope")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.NotifyParentProperty(true)]
        public FarPoint.Win.Spread.InputScopeNameValue InputScope {
            get {
                return InputScopeCore;
            }
            set {
                InputScopeCore = value;
            }
        }
    }
}
