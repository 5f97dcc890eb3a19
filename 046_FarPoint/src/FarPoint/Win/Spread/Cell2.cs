/*
 * Resets style properties and content for the block of cells this Cell covers, from viewrow to
 * viewrow2 and from viewcolumn to viewcolumn2, both ends included. Each style reset has two paths,
 * chosen by useExtendData. With it, ExtendDataStore turns the cell's current style id into a new
 * id, and Worksheet.ApplyStyleId receives both ids. Without it, the direct style is loaded into
 * styleInfo, one property is reset, and the result is saved back, so LoadDirectStyle must come
 * before the reset and SaveDirectStyle after it. Public ResetX methods forward to virtual
 * ResetXCore methods; content resets go through property setters, and Validation lazily caches a
 * cell range.
 */
namespace FarPoint.Win.Spread
{
    using System.ComponentModel;
    using FarPoint.Win.Spread.Model;

    public partial class Cell
    {
        /// <summary>
        /// Removes cell padding. On the extend data path, work is done only when the current style
        /// id has an extend data entry, that entry is a StyleExtendData, and it has padding set;
        /// otherwise the cell keeps its style id and ApplyStyleId is not called.
        /// </summary>
        internal virtual void ResetCellPaddingCore()
        {
            if (useExtendData)
            {
                // The loop indices reach only IsValid; GetStyleId and ApplyStyleId below work from
                // the cell's own rowField and columnField.
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData ede;

                            int edfi = GetStyleId();

                            // TryGetExtendData fails when the id has no extend data entry, and the
                            // cell is then left untouched.
                            if (ExtendDataStore.TryGetExtendData(edfi, out ede))
                            {
                                StyleExtendData ed = ede as StyleExtendData;

                                if (ed != null && ed.HasCellPadding())
                                {
                                    // The stored entry is cloned so the data behind the old id is
                                    // not changed in place; only the copy loses its padding and is
                                    // registered under a new id.
                                    ed = ed.CloneInternal() as StyleExtendData;

                                    // AttachCellPadding(null) runs before the copy is reset; no
                                    // other reset in this class makes such a call.
                                    AttachCellPadding(null);

                                    ed.ResetCellPadding();

                                    // ResetExtendData stores the changed copy and returns its id,
                                    // and ApplyStyleId receives the old and new ids together. The
                                    // clone-based resets pass a different constant as the seventh
                                    // argument for each property, while the resets that go
                                    // straight through an ExtendDataStore method pass -1.
                                    sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                            this.columnField,
                                                            edfi,
                                                            ExtendDataStore.ResetExtendData(edfi, ed, false),
                                                            GetStyleModel(),
                                                            isGroupStyle,
                                                            262144,
                                                            false,
                                                            false,
                                                            true);
                                }
                            }
                        }
                    }
                }
                return;
            }
            // Without extend data, the reset acts only on the styleInfo field, so SaveDirectStyle
            // is the step that stores it for the cell.
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetCellPadding();
                        SaveDirectStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the virtual core, so a subclass can change the behaviour while callers keep
        /// one entry point.
        /// </summary>
        public void ResetBackColor()
        {
            ResetBackColorCore();
        }

        /// <summary>
        /// Back color is reset without inspecting existing extend data:
        /// ExtendDataStore.ResetBackColor derives the new id from the current one, and ApplyStyleId
        /// runs for each valid cell even if no back color was set.
        /// </summary>
        internal virtual void ResetBackColorCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int n = GetStyleId();

                            sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                    this.columnField,
                                                    n,
                                                    ExtendDataStore.ResetBackColor(n, false),
                                                    GetStyleModel(),
                                                    isGroupStyle,
                                                    -1,
                                                    false,
                                                    false,
                                                    true);
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetBackColor();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetLockBackColor()
        {
            ResetLockBackColorCore();
        }

        /// <summary>
        /// Follows the padding pattern, with HasLockBackColor as the guard, so styles with no lock
        /// back color get no new id.
        /// </summary>
        internal virtual void ResetLockBackColorCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData ede;

                            int edfi = GetStyleId();

                            if (ExtendDataStore.TryGetExtendData(edfi, out ede))
                            {
                                StyleExtendData ed = ede as StyleExtendData;

                                if (ed != null && ed.HasLockBackColor())
                                {
                                    // The clone keeps the entry for the old id unchanged while the
                                    // copy drops its lock back color.
                                    ed = ed.CloneInternal() as StyleExtendData;
                                    ed.ResetLockBackColor();

                                    sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                            this.columnField,
                                                            edfi,
                                                            ExtendDataStore.ResetExtendData(edfi,
                                                                                ed,
                                                                                false),
                                                            GetStyleModel(),
                                                            isGroupStyle,
                                                            8388608,
                                                            false,
                                                            false,
                                                            true);
                                }
                            }
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetLockBackColor();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetLockForeColor()
        {
            ResetLockForeColorCore();
        }

        /// <summary>
        /// Same guarded clone-and-reset pattern as the lock back color reset, keyed on
        /// HasLockForeColor.
        /// </summary>
        internal virtual void ResetLockForeColorCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData ede;

                            int edfi = GetStyleId();

                            if (ExtendDataStore.TryGetExtendData(edfi, out ede))
                            {
                                StyleExtendData ed = ede as StyleExtendData;

                                if (ed != null && ed.HasLockForeColor())
                                {
                                    ed = ed.CloneInternal() as StyleExtendData;
                                    ed.ResetLockForeColor();

                                    sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                            this.columnField,
                                                            edfi,
                                                            ExtendDataStore.ResetExtendData(edfi,
                                                                                ed,
                                                                                false),
                                                            GetStyleModel(),
                                                            isGroupStyle,
                                                            16777216,
                                                            false,
                                                            false,
                                                            true);
                                }
                            }
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetLockForeColor();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetLockFont()
        {
            ResetLockFontCore();
        }

        /// <summary>
        /// Same guarded clone-and-reset pattern, keyed on HasLockFont, with its own constant passed
        /// to ApplyStyleId.
        /// </summary>
        internal virtual void ResetLockFontCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData ede;

                            int edfi = GetStyleId();

                            if (ExtendDataStore.TryGetExtendData(edfi, out ede))
                            {
                                StyleExtendData ed = ede as StyleExtendData;

                                if (ed != null && ed.HasLockFont())
                                {
                                    ed = ed.CloneInternal() as StyleExtendData;
                                    ed.ResetLockFont();

                                    sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                            this.columnField,
                                                            edfi,
                                                            ExtendDataStore.ResetExtendData(edfi,
                                                                                ed,
                                                                                false),
                                                            GetStyleModel(),
                                                            isGroupStyle,
                                                            33554432,
                                                            false,
                                                            false,
                                                            true);
                                }
                            }
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetLockFont();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetImeMode()
        {
            ResetImeModeCore();
        }

        /// <summary>
        /// Resets the IME mode through a cloned StyleExtendData, and only when HasImeMode reports a
        /// value to remove.
        /// </summary>
        internal virtual void ResetImeModeCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData ede;

                            int edfi = GetStyleId();

                            if (ExtendDataStore.TryGetExtendData(edfi, out ede))
                            {
                                StyleExtendData ed = ede as StyleExtendData;

                                if (ed != null && ed.HasImeMode())
                                {
                                    ed = ed.CloneInternal() as StyleExtendData;
                                    ed.ResetImeMode();

                                    sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                            this.columnField,
                                                            edfi,
                                                            ExtendDataStore.ResetExtendData(edfi,
                                                                                ed,
                                                                                false),
                                                            GetStyleModel(),
                                                            isGroupStyle,
                                                            1048576,
                                                            false,
                                                            false,
                                                            true);
                                }
                            }
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetImeMode();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetImeSentenceMode()
        {
            ResetImeSentenceModeCore();
        }

        /// <summary>
        /// Resets the IME sentence mode the same way, guarded by HasImeSentenceMode.
        /// </summary>
        internal virtual void ResetImeSentenceModeCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData ede;

                            int edfi = GetStyleId();

                            if (ExtendDataStore.TryGetExtendData(edfi, out ede))
                            {
                                StyleExtendData ed = ede as StyleExtendData;

                                if (ed != null && ed.HasImeSentenceMode())
                                {
                                    ed = ed.CloneInternal() as StyleExtendData;
                                    ed.ResetImeSentenceMode();

                                    sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                            this.columnField,
                                                            edfi,
                                                            ExtendDataStore.ResetExtendData(edfi,
                                                                                ed,
                                                                                false),
                                                            GetStyleModel(),
                                                            isGroupStyle,
                                                            2097152,
                                                            false,
                                                            false,
                                                            true);
                                }
                            }
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetImeSentenceMode();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetForeColor()
        {
            ResetForeColorCore();
        }

        /// <summary>
        /// Like the back color reset, this goes straight through ExtendDataStore.ResetForeColor and
        /// calls ApplyStyleId for every valid cell.
        /// </summary>
        internal virtual void ResetForeColorCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int n = GetStyleId();

                            sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                    this.columnField,
                                                    n,
                                                    ExtendDataStore.ResetForeColor(n, false),
                                                    GetStyleModel(),
                                                    isGroupStyle,
                                                    -1,
                                                    false,
                                                    false,
                                                    true);
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetForeColor();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetBorder()
        {
            ResetBorderCore();
        }

        /// <summary>
        /// Border reset has no presence check: ExtendDataStore.ResetBorder derives the new id, and
        /// -1 is passed as the seventh argument.
        /// </summary>
        internal virtual void ResetBorderCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int n = GetStyleId();

                            sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                    this.columnField,
                                                    n,
                                                    ExtendDataStore.ResetBorder(n, false),
                                                    GetStyleModel(),
                                                    isGroupStyle,
                                                    -1,
                                                    false,
                                                    false,
                                                    true);
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetBorder();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetCellType()
        {
            ResetCellTypeCore();
        }

        /// <summary>
        /// Cell type is reset in two steps. First the editor and renderer are removed through
        /// cloned extend data; then the formatter is removed through
        /// ExtendDataStore.ResetFormatter. The formatter step runs whenever an extend data entry
        /// exists, even if the first step found no editor or renderer.
        /// </summary>
        internal virtual void ResetCellTypeCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            GrapeCity.Spreadsheet.Win.SpreadWinExtendData ede;

                            int edfi = GetStyleId();

                            if (ExtendDataStore.TryGetExtendData(edfi, out ede))
                            {
                                StyleExtendData ed = ede as StyleExtendData;

                                // An entry that is not a StyleExtendData skips the editor and
                                // renderer step, but the formatter step still runs.
                                if (ed != null)
                                {
                                    if (ed.HasEditor() || ed.HasRenderer())
                                    {
                                        ed = ed.CloneInternal() as StyleExtendData;
                                        ed.ResetEditor();
                                        ed.ResetRenderer();

                                        int n = ExtendDataStore.ResetExtendData(edfi,
                                                                    ed,
                                                                    false);

                                        // This first ApplyStyleId call passes false as its last
                                        // argument; the formatter call that follows passes true as
                                        // both of its last two arguments.
                                        sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                                this.columnField,
                                                                edfi,
                                                                n,
                                                                GetStyleModel(),
                                                                isGroupStyle,
                                                                -1,
                                                                false,
                                                                false,
                                                                false);

                                        // The formatter reset must start from the id that already
                                        // lacks the editor and renderer; starting from the old id
                                        // would rebuild from a style that still has them. For
                                        // example, if old id 7 becomes 9 here, ResetFormatter
                                        // works on 9, and ApplyStyleId replaces 9 with its result.
                                        edfi = n;
                                    }
                                }

                                sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                        this.columnField,
                                                        edfi,
                                                        ExtendDataStore.ResetFormatter(edfi, false),
                                                        GetStyleModel(),
                                                        isGroupStyle,
                                                        -1,
                                                        false,
                                                        true,
                                                        true);
                            }
                        }
                    }
                }
                return;
            }

            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetCellType();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetLocked()
        {
            ResetLockedCore();
        }

        /// <summary>
        /// Locked state goes straight through ExtendDataStore.ResetLocked, with no check that a
        /// value was set.
        /// </summary>
        internal virtual void ResetLockedCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int n = GetStyleId();

                            sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                    this.columnField,
                                                    n,
                                                    ExtendDataStore.ResetLocked(n, false),
                                                    GetStyleModel(),
                                                    isGroupStyle,
                                                    -1,
                                                    false,
                                                    false,
                                                    true);
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetLocked();
                        SaveDirectStyle();
                    }
                }
            }
        }

        /// <summary>
        /// When the data model is a WorksheetDataModel, the sheet passes CanSaveAsExcel with no
        /// flags, and it has neither column mapping nor horizontal grid lines, the formulas of the
        /// whole view block are cleared in one call. Otherwise Formula is set to null through its
        /// setter.
        /// </summary>
        public void ResetFormula()
        {
            ISheetDataModel ds = GetDataModel();
            bool dsi = sheetView.CanSaveAsExcel(FarPoint.Excel.ExcelSaveFlags.NoFlagsSet);

            bool flag = sheetView.HasFrozenTrailingColumn;

            WorksheetDataModel wdm = ds as WorksheetDataModel;

            if (wdm != null && dsi && !sheetView.HasColumnMapping && !sheetView.HasHorizontalGridLines)
            {
                // Passing a null formula over the full viewrow to viewrow2 and viewcolumn to
                // viewcolumn2 rectangle removes it from the entire block at once.
                sheetView.SetArrayFormulaCore(viewrow, viewcolumn, viewrow2, viewcolumn2, null, false);
            }
            else
            {
                Formula = null;
            }
        }

        /// <summary>
        /// ResetTag, ResetNote, ResetText and ResetValue each assign null through the property
        /// setter, so the setter decides what null means.
        /// </summary>
        public void ResetTag()
        {
            this.Tag = null;
        }

        public void ResetNote()
        {
            this.Note = null;
        }

        public void ResetText()
        {
            this.Text = null;
        }

        public void ResetValue()
        {

            this.Value = null;
        }

        public void ResetFont()
        {
            ResetFontCore();
        }

        /// <summary>
        /// Font reset goes straight through ExtendDataStore.ResetFont for each valid cell, with -1
        /// as the seventh argument to ApplyStyleId.
        /// </summary>
        internal virtual void ResetFontCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int n = GetStyleId();

                            sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                    this.columnField,
                                                    n,
                                                    ExtendDataStore.ResetFont(n, false),
                                                    GetStyleModel(),
                                                    isGroupStyle,
                                                    -1,
                                                    false,
                                                    false,
                                                    true);
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetFont();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetHorizontalAlignment()
        {
            ResetHorizontalAlignmentCore();
        }

        /// <summary>
        /// ResetAlignment takes the attribute to clear, so horizontal and vertical alignment share
        /// one store method; only HAlignment is removed here.
        /// </summary>
        internal virtual void ResetHorizontalAlignmentCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int n = GetStyleId();

                            sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                    this.columnField,
                                                    n,
                                                    ExtendDataStore.ResetAlignment(n, GrapeCity.Spreadsheet.AlignmentAttributes.HAlignment, false),
                                                    GetStyleModel(),
                                                    isGroupStyle,
                                                    -1,
                                                    false,
                                                    false,
                                                    true);
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetHorizontalAlignment();
                        SaveDirectStyle();
                    }
                }
            }
        }

        public void ResetVerticalAlignment()
        {
            ResetVerticalAlignmentCore();
        }

        /// <summary>
        /// Passes VAlignment to the shared ResetAlignment, leaving the horizontal alignment in
        /// place.
        /// </summary>
        internal virtual void ResetVerticalAlignmentCore()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int n = GetStyleId();

                            sheetView.Worksheet.ApplyStyleId(this.rowField,
                                                    this.columnField,
                                                    n,
                                                    ExtendDataStore.ResetAlignment(n, GrapeCity.Spreadsheet.AlignmentAttributes.VAlignment, false),
                                                    GetStyleModel(),
                                                    isGroupStyle,
                                                    -1,
                                                    false,
                                                    false,
                                                    true);
                        }
                    }
                }
                return;
            }
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        LoadDirectStyle();
                        styleInfo.ResetVerticalAlignment();
                        SaveDirectStyle();
                    }
                }
            }
        }

        /// <summary>
        /// Assigns an empty string rather than null, unlike ResetFormula, and always uses the
        /// Formula setter, never the array formula path.
        /// </summary>
        internal void ClearFormula()
        {
            Formula = "";
        }

        /// <summary>
        /// Clears the style and content of every valid cell in the view block. The style model is
        /// resolved once before the loop; for a group style, the worksheet model is the group's
        /// Target. Unlike the other resets, this method makes the useExtendData choice per cell,
        /// inside the loop.
        /// </summary>
        internal void ResetCellContentCore()
        {
            ISheetStyleModel ss = GetStyleModel();
            WorksheetStyleModel wsm = (isGroupStyle ? (ss as GroupStyleModel).Target as WorksheetStyleModel : ss as WorksheetStyleModel);

            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        if (useExtendData)
                        {
                            // In a group style, row and column are mapped to target coordinates
                            // through MapGroupIndex before the style format is cleared. The loop indices
                            // themselves are not changed.
                            int x = row, y = column;

                            if (isGroupStyle)
                            {
                                sheetView.Worksheet.MapGroupIndex(ref x, ref y, ss as GroupStyleModel);
                            }

                            // The cached styleFormat is set to Empty before the worksheet model
                            // clears the stored format at the mapped position.
                            this.styleFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;

                            wsm.ClearStyleformat(x, y);
                        }
                        else
                        {
                            // No LoadDirectStyle is needed, because Reset discards every property;
                            // SaveDirectStyle then stores the emptied style.
                            styleInfo.Reset();
                            SaveDirectStyle();
                        }

                        // These content resets act through this Cell's properties, so they run
                        // once for each valid cell, after that cell's style is cleared.
                        ResetFormula();
                        ResetText();
                        ResetValue();
                        ResetNote();
                        ResetTag();
                    }
                }
            }
        }

        /// <summary>
        /// Hidden from the designer's property grid.
        /// </summary>
        [Browsable(false)]
        public GrapeCity.Spreadsheet.IValidation Validation
        {
            get
            {
                // The range is built once and kept in cachedRange. Row headers, column headers,
                // the sheet corner, the column footer and an invalid top-left view cell never
                // build one.
                if (cachedRange == null && !rowheader && !columnheader && !sheetCorner && !columnFooter && IsValid(viewrow, viewcolumn))
                {
                    // The range keeps the view block's size but starts at rowField and
                    // columnField: with rowField 5, viewrow 2 and viewrow2 4, it covers rows 5 to
                    // 7.
                    this.cachedRange = GetCellRange(this.rowField, this.columnField, this.rowField + viewrow2 - viewrow, this.columnField + viewcolumn2 - viewcolumn);
                }

                // Returns null when no range has been cached.
                return cachedRange?.Validation;
            }
        }

        /// <summary>
        /// Picks the worksheet part a cell belongs to by testing the flags in order: row header,
        /// column header, sheet corner, column footer, and finally the main worksheet. The sheet
        /// corner gets null, and each header part is cast with as, which gives null if it is not a
        /// Worksheet.
        /// </summary>
        private GrapeCity.Spreadsheet.Worksheet GetTargetWorksheet()
        {
            if (rowheader)
            {
                return sheetView.Worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
            }
            else if (columnheader)
            {
                return sheetView.Worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
            }
            else if (sheetCorner)
            {
                return null;
            }
            else if (columnFooter)
            {
                return sheetView.Worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
            }
            else
            {
                return sheetView.Worksheet;
            }
        }
    }
}
