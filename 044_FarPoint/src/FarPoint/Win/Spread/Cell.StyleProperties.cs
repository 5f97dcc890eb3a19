/*
 * Gets and sets style values for the cell rectangle viewrow..viewrow2 by viewcolumn..viewcolumn2,
 * such as IME settings, input scope, border, font, alignment, note style and editor. Each public
 * property forwards to an internal virtual Core property. The getter reads only the top-left cell,
 * and the setter writes across the rectangle. In extend-data mode, values live in records that
 * ExtendDataStore keys by style id, or in a style range from GetStyleRange. Changes are swapped in
 * with Worksheet.SetAttributes, or applied with ApplyStyleExtend and then announced through
 * NotifyStyleChanged. Otherwise each cell goes through styleInfo with LoadDirectStyle, an
 * assignment and SaveDirectStyle, and note style changes also run UpdateNoteVisibility.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.UndoRedo;
using System.Linq;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingWrapper;
using ColumnFooterModel = FarPoint.Win.Spread.Model.ColumnFooterModel;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <include file='CellDOC.xml' path='class/onlyclass/clsint/class[@name="Cell"]/*'/>
    public partial class Cell
    {
        /// <summary>
        /// The getter reads only the rectangle's top-left cell, and the setter writes across the
        /// whole rectangle. In extend-data mode the value lives in a CellStyleInfo record stored by
        /// style id; otherwise it lives in styleInfo, which LoadDirectStyle fills and
        /// SaveDirectStyle stores back. ImeSentenceModeCore, ImeModeCore and NoteStyleCore repeat
        /// this pattern, each with its own flag constant.
        /// </summary>
        internal virtual InputScopeNameValue InputScopeCore
        {
            get
            {
                // An invalid top-left cell skips every lookup and returns whatever styleInfo
                // currently holds, without loading it first.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (useExtendData)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                        // Each of these falls to the default below: a style id with no stored
                        // record, a record that is not a CellStyleInfo, or a record whose input
                        // scope was never set. An unset cell in this mode never reads styleInfo.
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                        {
                            CellStyleInfo n = o as CellStyleInfo;
                            if (n != null && n.HasInputScope())
                            {
                                return n.InputScope;
                            }
                        }
                        return CellStyleInfo.DefaultInputScope;
                    }
                    else
                    {
                        // Fills styleInfo from the direct style, so the return below reads this
                        // cell rather than a previously loaded one.
                        LoadDirectStyle();
                    }
                }
                return styleInfo.InputScope;
            }
            set
            {
                // There are three write paths: per-cell style ids swapped one cell at a time, a
                // modifier record applied to the worksheet, or the styleInfo round trip per cell.
                if (useExtendData)
                {
                    // The model is fetched once and reused for every SetAttributes and
                    // NotifyStyleChanged call in this setter.
                    ISheetStyleModel o = GetStyleModel();
                    int l, j;
                    CellStyleInfo v;
                    if (HasPerCellStyle)
                    {
                        // Both loops include their end points, so a one-cell Cell with viewrow
                        // equal to viewrow2 runs exactly once.
                        for (l = viewrow; l <= viewrow2; l++)
                        {
                            for (j = viewcolumn; j <= viewcolumn2; j++)
                            {
                                // The loop indexes l and j reach GetStyleId, rowField and
                                // columnField only through this call, so the per-cell reads below
                                // must stay after it.
                                if (IsValid(l, j))
                                {
                                    // m1 is the cell's current style id. m3 starts equal to it, so
                                    // an unchanged value hands the same id to SetAttributes as
                                    // both old and new.
                                    int m1 = GetStyleId();
                                    int m3 = m1;
                                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData o1;
                                    CellStyleInfo inputScope = null;
                                    if (ExtendDataStore.TryGetExtendData(m1, out o1))
                                    {
                                        inputScope = o1 as CellStyleInfo;
                                        // A record that already carries this exact input scope is
                                        // left alone, and m3 stays m1.
                                        if (!inputScope.HasInputScope() || inputScope.InputScope != value)
                                        {
                                            // The stored record is cloned and only the copy is
                                            // changed, so the record registered under m1 is not
                                            // modified in place.
                                            inputScope = inputScope.CloneInternal() as CellStyleInfo;
                                            inputScope.InputScope = value;
                                            // SetExtendData returns the id for the changed record,
                                            // which may differ from m1.
                                            m3 = ExtendDataStore.SetExtendData(m1, inputScope);
                                        }
                                    }
                                    else
                                    {
                                        // With no record yet, a fresh CellStyleInfo that holds
                                        // only the input scope is stored.
                                        inputScope = new CellStyleInfo();
                                        inputScope.InputScope = value;
                                        m3 = ExtendDataStore.SetExtendData(m1, inputScope);
                                    }
                                    // Moves the cell from style id m1 to m3 in the worksheet,
                                    // using the same flag constant as the other branches of this
                                    // setter.
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, m1, m3, o,
                                        forceRefresh, 4194304, true, false, true);
                                    // Redraws only this cell, because each iteration changes one
                                    // cell.
                                    InvalidateRange(rowField, columnField);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without per-cell styles, one modifier record carrying only the new input
                        // scope is built and reused for every cell below.
                        v = new CellStyleInfo();
                        v.InputScope = value;
                        // The flag given to the modifier matches the one passed to
                        // NotifyStyleChanged, so the applied change and the raised event name the
                        // same property.
                        FlagExtendDataModifier m5 = new FlagExtendDataModifier(v, 4194304);
                        // With view indexes, each valid cell is applied at its own rowField and
                        // columnField and notified as a 1 by 1 block. Without them, the rectangle
                        // is applied in one call.
                        if (sheetView.HasViewIndexes)
                        {
                            Worksheet ws = GetTargetWorksheet();
                            for (int l1 = viewrow; l1 <= viewrow2; l1++)
                            {
                                for (int j1 = viewcolumn; j1 <= viewcolumn2; j1++)
                                {
                                    if (IsValid(l1, j1))
                                    {
                                        ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, m5);
                                        Cell.NotifyStyleChanged(o, forceRefresh, 4194304, rowField, columnField, 1, 1, true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // One call covers the whole view rectangle, with no per-cell IsValid
                            // filtering.
                            GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, m5);
                            // The counts are inclusive spans. For example, viewrow 2 to 5 and
                            // viewcolumn 1 to 3 notify 5-2+1 = 4 rows and 3-1+1 = 3 columns.
                            Cell.NotifyStyleChanged(o, forceRefresh, 4194304, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, true);
                        }
                    }
                }
                else
                {
                    // Direct-style path: each valid cell is loaded, changed and saved on its own,
                    // and invalid cells keep their value.
                    for (int i1 = viewrow; i1 <= viewrow2; i1++)
                        for (int k1 = viewcolumn; k1 <= viewcolumn2; k1++)
                            if (IsValid(i1, k1))
                            {
                                // The load, assign, save order keeps the other styleInfo values as
                                // loaded, so only the input scope is replaced before saving.
                                LoadDirectStyle();
                                styleInfo.InputScope = value;
                                SaveDirectStyle();
                            }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the control's default Input Method Editor (IME) mode.
        /// </summary>
        /// <remarks>
        /// <para>The cell's default Input Method Editor (IME) mode gives programmers or users control over IME conversions in code and at run time. This property applies to Far East language IMEs and has no effect on Roman script language input.</para>
        /// </remarks>
        [FpDescriptionAttribute("Cell.ImeSentenceMode")]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public FarPoint.Win.ImeSentenceMode ImeSentenceMode
        {
            get
            {
                // Routes through the internal virtual ImeSentenceModeCore, so an override of that
                // property in a derived class also governs this public accessor.
                return ImeSentenceModeCore;
            }
            set
            {
                ImeSentenceModeCore = value;
            }
        }
        /// <include file='CellDOC.xml' path='class/onlyclass/clsint/property[@name="ImeSentenceMode"]/*'/>
        internal virtual ImeSentenceMode ImeSentenceModeCore
        {
            // Reads the top-left cell the same way InputScopeCore does: a stored record's value if
            // it is set, else CellStyleInfo.DefaultImeSentenceMode in extend-data mode, else
            // styleInfo after LoadDirectStyle.
            get
            {
                if (IsValid(viewrow, viewcolumn))
                {
                    if (useExtendData)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                        {
                            CellStyleInfo n = o as CellStyleInfo;
                            if (n != null && n.HasImeSentenceMode())
                            {
                                return n.ImeSentenceMode;
                            }
                        }
                        return CellStyleInfo.DefaultImeSentenceMode;
                    }
                    else
                    {
                        LoadDirectStyle();
                    }
                }
                return styleInfo.ImeSentenceMode;
            }
            // Writes follow the three paths of InputScopeCore, with the flag 2097152 passed to
            // SetAttributes, the modifier and every notification.
            set
            {
                if (useExtendData)
                {
                    ISheetStyleModel o = GetStyleModel();
                    int l, j;
                    CellStyleInfo v;
                    if (HasPerCellStyle)
                    {
                        for (l = viewrow; l <= viewrow2; l++)
                        {
                            for (j = viewcolumn; j <= viewcolumn2; j++)
                            {
                                if (IsValid(l, j))
                                {
                                    int m1 = GetStyleId();
                                    int m3 = m1;
                                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData o1;
                                    CellStyleInfo n = null;
                                    if (ExtendDataStore.TryGetExtendData(m1, out o1))
                                    {
                                        n = o1 as CellStyleInfo;
                                        // An unset mode counts as different even when value equals
                                        // the default, so the cell ends up with the mode
                                        // explicitly set.
                                        if (!n.HasImeSentenceMode() || n.ImeSentenceMode != value)
                                        {
                                            // Copy-on-write: the cloned record gets the new mode
                                            // and is stored under the id that SetExtendData
                                            // returns.
                                            n = n.CloneInternal() as CellStyleInfo;
                                            n.ImeSentenceMode = value;
                                            m3 = ExtendDataStore.SetExtendData(m1, n);
                                        }
                                    }
                                    else
                                    {
                                        n = new CellStyleInfo();
                                        n.ImeSentenceMode = value;
                                        m3 = ExtendDataStore.SetExtendData(m1, n);
                                    }
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, m1, m3, o,
                                        forceRefresh, 2097152, true, false, true);
                                    // Invalidates only this cell, after its style id swap.
                                    InvalidateRange(rowField, columnField);
                                }
                            }
                        }
                    }
                    else
                    {
                        v = new CellStyleInfo();
                        v.ImeSentenceMode = value;
                        // One modifier instance serves every cell in the loops below, or the
                        // single block call.
                        FlagExtendDataModifier m4 = new FlagExtendDataModifier(v, 2097152);
                        if (sheetView.HasViewIndexes)
                        {
                            Worksheet ws = GetTargetWorksheet();
                            for (int l1 = viewrow; l1 <= viewrow2; l1++)
                            {
                                for (int j1 = viewcolumn; j1 <= viewcolumn2; j1++)
                                {
                                    if (IsValid(l1, j1))
                                    {
                                        ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, m4);
                                        Cell.NotifyStyleChanged(o, forceRefresh, 2097152, rowField, columnField, 1, 1, true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, m4);
                            // A single-cell Cell notifies a 1 by 1 block here, the same as the
                            // view-indexed path.
                            Cell.NotifyStyleChanged(o, forceRefresh, 2097152, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, true);
                        }
                    }
                }
                else
                {
                    // Used when extend data is off. Cells that fail IsValid are skipped and keep
                    // their mode.
                    for (int i1 = viewrow; i1 <= viewrow2; i1++)
                        for (int k1 = viewcolumn; k1 <= viewcolumn2; k1++)
                            if (IsValid(i1, k1))
                            {
                                LoadDirectStyle();
                                styleInfo.ImeSentenceMode = value;
                                SaveDirectStyle();
                            }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the control's default Input Method Editor (IME) mode.
        /// </summary>
        /// <remarks>
        /// <para>The cell's default Input Method Editor (IME) mode gives programmers or users control over IME conversions in code and at run time. This property applies to Far East language IMEs and has no effect on Roman script language input.</para>
        /// </remarks>
        [FpDescriptionAttribute("Cell.ImeMode")]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public System.Windows.Forms.ImeMode ImeMode
        {
            get
            {
                // Forwards to ImeModeCore, which holds the lookup and write logic.
                return ImeModeCore;
            }
            set
            {
                ImeModeCore = value;
            }
        }
        /// <include file='CellDOC.xml' path='class/onlyclass/clsint/property[@name="ImeMode"]/*'/>
        internal virtual System.Windows.Forms.ImeMode ImeModeCore
        {
            get
            {
                // Same top-left read pattern. An extend-data cell without an IME mode reports
                // CellStyleInfo.DefaultImeMode, not the styleInfo value.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (useExtendData)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData o;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out o))
                        {
                            CellStyleInfo n = o as CellStyleInfo;
                            if (n != null && n.HasImeMode())
                            {
                                return n.ImeMode;
                            }
                        }
                        return CellStyleInfo.DefaultImeMode;
                    }
                    else
                    {
                        LoadDirectStyle();
                    }
                }
                return styleInfo.ImeMode;
            }
            set
            {
                // Same three write paths as InputScopeCore, keyed by the flag 1048576.
                if (useExtendData)
                {
                    ISheetStyleModel o = GetStyleModel();
                    int l, j;
                    CellStyleInfo v;
                    if (HasPerCellStyle)
                    {
                        for (l = viewrow; l <= viewrow2; l++)
                        {
                            for (j = viewcolumn; j <= viewcolumn2; j++)
                            {
                                if (IsValid(l, j))
                                {
                                    int m1 = GetStyleId();
                                    int m3 = m1;
                                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData o1;
                                    CellStyleInfo n = null;
                                    if (ExtendDataStore.TryGetExtendData(m1, out o1))
                                    {
                                        n = o1 as CellStyleInfo;
                                        // An unset ImeMode counts as a change even if value is the
                                        // default, so the cell's record always ends up carrying
                                        // the mode.
                                        if (!n.HasImeMode() || n.ImeMode != value)
                                        {
                                            n = n.CloneInternal() as CellStyleInfo;
                                            n.ImeMode = value;
                                            m3 = ExtendDataStore.SetExtendData(m1, n);
                                        }
                                    }
                                    else
                                    {
                                        n = new CellStyleInfo();
                                        n.ImeMode = value;
                                        m3 = ExtendDataStore.SetExtendData(m1, n);
                                    }
                                    // Swaps style id m1 for m3. The flag matches the one the
                                    // modifier uses in the other branch.
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, m1, m3, GetStyleModel(),
                                        forceRefresh, 1048576, true, false, true);
                                    InvalidateRange(rowField, columnField);
                                }
                            }
                        }
                    }
                    else
                    {
                        v = new CellStyleInfo();
                        v.ImeMode = value;
                        // The same modifier serves the per-cell loop when view indexes exist and
                        // the single block call when they do not.
                        FlagExtendDataModifier m4 = new FlagExtendDataModifier(v, 1048576);
                        if (sheetView.HasViewIndexes)
                        {
                            Worksheet ws = GetTargetWorksheet();
                            for (int l1 = viewrow; l1 <= viewrow2; l1++)
                            {
                                for (int j1 = viewcolumn; j1 <= viewcolumn2; j1++)
                                {
                                    if (IsValid(l1, j1))
                                    {
                                        ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, m4);
                                        Cell.NotifyStyleChanged(o, forceRefresh, 1048576, rowField, columnField, 1, 1, true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, m4);
                            Cell.NotifyStyleChanged(o, forceRefresh, 1048576, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, true);
                        }
                    }
                }
                else
                {
                    for (int i1 = viewrow; i1 <= viewrow2; i1++)
                        for (int k1 = viewcolumn; k1 <= viewcolumn2; k1++)
                            if (IsValid(i1, k1))
                            {
                                // Each valid cell goes through the styleInfo round trip, so the
                                // whole rectangle ends with one ImeMode.
                                LoadDirectStyle();
                                styleInfo.ImeMode = value;
                                SaveDirectStyle();
                            }
                }
            }
        }
        /// <summary>
        /// Gets or sets the border for the cell.  This is a <see cref="System.ComponentModel.AmbientValueAttribute">non-AmbientProperty</see>.
        /// </summary>
        [TypeConverter(typeof(FarPoint.Win.BorderConverter))]
        [FpDescriptionAttribute("Cell.Border")]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public IBorder Border
        {
            get
            {
                // Forwards to BorderCore.
                return BorderCore;
            }
            set
            {
                BorderCore = value;
            }
        }
        /// <include file='CellDOC.xml' path='class/onlyclass/clsint/property[@name="Border"]/*'/>
        internal virtual IBorder BorderCore
        {
            get
            {
                // Unlike the IME properties, extend data is used here only when the top-left row
                // is not outside a group; otherwise the direct style is loaded and read.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (useExtendData && !IsRowOutsideGroup(viewrow))
                    {
                        // With per-cell styles, the border comes from a cache keyed by style id. A
                        // cache miss falls through to the styleInfo border below, without loading
                        // it.
                        if (HasPerCellStyle)
                        {
                            IBorder j;
                            if (ExtendDataStore.TryGetCachedBorder(GetStyleId(), out j))
                            {
                                return j;
                            }
                        }
                        else
                        {
                            // Without per-cell styles, the border is read from a one-cell style
                            // range at rowField and columnField and converted by
                            // GetFarPointBorder.
                            return ExtendDataStore.GetFarPointBorder(GetStyleRange(rowField, columnField, rowField, columnField).Borders);
                        }
                    }
                    else
                    {
                        LoadDirectStyle();
                    }
                }
                return styleInfo.Border;
            }
            set
            {
                // The write uses extend data only when the top-left cell is valid and its row is
                // not outside the group. Otherwise every cell takes the direct-style path, even
                // cells that would qualify.
                if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
                {
                    ISheetStyleModel o = GetStyleModel();
                    // The value is converted once to the spreadsheet border type, and that same
                    // object is applied to each cell.
                    GrapeCity.Spreadsheet.Border j = DifferentialFormatExtensions.ToBorder(value);
                    if (HasPerCellStyle)
                    {
                        for (int l = viewrow; l <= viewrow2; l++)
                        {
                            for (int k = viewcolumn; k <= viewcolumn2; k++)
                            {
                                if (IsValid(l, k))
                                {
                                    int m1 = GetStyleId();
                                    // SetBorder stores the border on a record based on m1 and
                                    // returns the id to swap in. Unlike the IME setters, there is
                                    // no equality check and no InvalidateRange here.
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, m1, ExtendDataStore.SetBorder(m1, j),
                                        o, forceRefresh, 32, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With view indexes, the border goes to each valid cell separately, each
                        // with its own notification.
                        if (sheetView.HasViewIndexes)
                        {
                            for (int l1 = viewrow; l1 <= viewrow2; l1++)
                            {
                                for (int k1 = viewcolumn; k1 <= viewcolumn2; k1++)
                                {
                                    if (IsValid(l1, k1))
                                    {
                                        GetStyleRange(rowField, columnField, rowField, columnField).Borders.ApplyBorder(j);
                                        // Leaving h and j at their default of 1 makes this a
                                        // single-cell notification.
                                        Cell.NotifyStyleChanged(o, forceRefresh, 32, rowField, columnField);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without view indexes, ApplyBorder runs once on the style range for
                            // the whole rectangle.
                            GetStyleRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Borders.ApplyBorder(j);
                            // The last argument is false here, while the IME setters pass true.
                            // NotifyStyleChanged forwards it as i to FireChangedEvent.
                            Cell.NotifyStyleChanged(o, forceRefresh, 32, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    // Direct-style fallback. It is also reached when the top-left cell is invalid
                    // or its row is outside the group.
                    for (int i1 = viewrow; i1 <= viewrow2; i1++)
                        for (int k2 = viewcolumn; k2 <= viewcolumn2; k2++)
                            if (IsValid(i1, k2))
                            {
                                LoadDirectStyle();
                                styleInfo.Border = value;
                                SaveDirectStyle();
                            }
                }
            }
        }
        /// <summary>
        /// Gets or sets the font for the cell.  This is a <see cref="System.ComponentModel.AmbientValueAttribute">non-AmbientProperty</see>.
        /// </summary>
        [FpDescriptionAttribute("Cell.Font")]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public System.Drawing.Font Font
        {
            get
            {
                // Forwards to FontCore.
                return FontCore;
            }
            set
            {
                FontCore = value;
            }
        }
        /// <include file='CellDOC.xml' path='class/onlyclass/clsint/property[@name="Font"]/*'/>
        internal virtual System.Drawing.Font FontCore
        {
            get
            {
                if (IsValid(viewrow, viewcolumn))
                {
                    // Same guards as BorderCore: extend data is used only when the top-left row is
                    // not outside a group.
                    if (useExtendData && !IsRowOutsideGroup(viewrow))
                    {
                        if (HasPerCellStyle)
                        {
                            System.Drawing.Font j;
                            // A style id with no stored font falls through to styleInfo.Font,
                            // without a LoadDirectStyle call.
                            if (ExtendDataStore.TryGetFont(GetStyleId(), out j))
                            {
                                return j;
                            }
                        }
                        else
                        {
                            // Without per-cell styles, GetGdiFont converts the font of the
                            // one-cell style range at rowField and columnField.
                            return ExtendDataStore.GetGdiFont(GetStyleRange(rowField, columnField, rowField, columnField).Font);
                        }
                    }
                    else
                    {
                        LoadDirectStyle();
                    }
                }
                return styleInfo.Font;
            }
            set
            {
                // Same entry test as the border setter, so an invalid or out-of-group top-left
                // cell sends the whole rectangle down the direct path.
                if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
                {
                    ISheetStyleModel o = GetStyleModel();
                    // A null value becomes Font.Empty. Any other font is converted together with
                    // the cell's current ForeColor, so the stored font record carries that color
                    // too.
                    GrapeCity.Spreadsheet.Font j = value != null
                        ? GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToSCFont(value, GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(ForeColor))
                        : GrapeCity.Spreadsheet.Font.Empty;
                    if (HasPerCellStyle)
                    {
                        for (int l = viewrow; l <= viewrow2; l++)
                        {
                            for (int k = viewcolumn; k <= viewcolumn2; k++)
                            {
                                if (IsValid(l, k))
                                {
                                    int m1 = GetStyleId();
                                    // SetFont returns the id of the record holding the new font,
                                    // and SetAttributes moves the cell from m1 to that id.
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, m1, ExtendDataStore.SetFont(m1, j),
                                        o, forceRefresh, 16, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (sheetView.HasViewIndexes)
                        {
                            for (int l1 = viewrow; l1 <= viewrow2; l1++)
                            {
                                for (int k1 = viewcolumn; k1 <= viewcolumn2; k1++)
                                {
                                    if (IsValid(l1, k1))
                                    {
                                        // Per cell: ApplyFont on a one-cell range, then a 1 by 1
                                        // notification at rowField and columnField.
                                        GetStyleRange(rowField, columnField, rowField, columnField).Font.ApplyFont(j);
                                        Cell.NotifyStyleChanged(o, forceRefresh, 16, rowField, columnField);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // One ApplyFont over the whole rectangle, then one notification sized
                            // to it.
                            GetStyleRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Font.ApplyFont(j);
                            Cell.NotifyStyleChanged(o, forceRefresh, 16, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    // The direct path stores null as given, with no Font.Empty conversion.
                    for (int i1 = viewrow; i1 <= viewrow2; i1++)
                        for (int k2 = viewcolumn; k2 <= viewcolumn2; k2++)
                            if (IsValid(i1, k2))
                            {
                                LoadDirectStyle();
                                styleInfo.Font = value;
                                SaveDirectStyle();
                            }
                }
            }
        }

        /// <summary>
        /// Raises a style-change event on a style model. c is the model and d picks the group path.
        /// e is the flag the caller applied, f and g are the first row and column, h and j are the
        /// row and column counts (default 1), and i is passed on to FireChangedEvent.
        /// </summary>
        internal static void NotifyStyleChanged(ISheetStyleModel c, bool d, int e, int f, int g, int h = 1, int j = 1, bool i = false)
        {
            if (d)
            {
                // This is an explicit cast, so with d true any model other than GroupStyleModel
                // throws InvalidCastException.
                GroupStyleModel o = (GroupStyleModel)c;
                // The event is raised on the wrapped worksheet model, not on the group model.
                WorksheetStyleModel n = o.Target as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                if (o.IsMapped())
                { 
                    // A mapped group translates the row through its mapper before firing. Only f
                    // is mapped; g is passed as given.
                    f = ((IMapperSupport)o).Mapper.GetIndex(f);
                }
                // A row below -1 after mapping raises no event; -1 itself still fires.
                if (f >= -1)
                {
                    n.FireChangedEvent(f, g, true, i, e, h, j);
                }
            }
            else
            {
                // With d false, a WorksheetStyleModel fires FireChangedEvent directly and the
                // method returns.
                WorksheetStyleModel l = c as WorksheetStyleModel;
                if (l != null)
                {
                    l.FireChangedEvent(f, g, true, i, e, h, j);
                    return;
                }
                // Otherwise a SubDefaultSheetStyleModel fires a CellsUpdated change. Any other
                // model type raises nothing.
                SubDefaultSheetStyleModel k = c as SubDefaultSheetStyleModel;
                if (k != null)
                {
                        // The argument order differs from FireChangedEvent: the counts come before
                        // the event type and flag, and i is not passed on.
                        k.FireChanged(f, g, h, j, SheetStyleModelEventType.CellsUpdated, e);
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the cell.  This is a <see cref="System.ComponentModel.AmbientValueAttribute">non-AmbientProperty</see>.
        /// </summary>
        [FpDescriptionAttribute("Cell.HorizontalAlignment")]
        public CellHorizontalAlignment HorizontalAlignment
        {
            get
            {
                // Forwards to HorizontalAlignmentCore.
                return HorizontalAlignmentCore;
            }
            set
            {
                HorizontalAlignmentCore = value;
            }
        }
        /// <include file='CellDOC.xml' path='class/onlyclass/clsint/property[@name="HorizontalAlignment"]/*'/>
        internal virtual CellHorizontalAlignment HorizontalAlignmentCore
        {
            get
            {
                // Same guard and lookup order as FontCore. The stored spreadsheet alignment is
                // converted to CellHorizontalAlignment before it is returned.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (useExtendData && !IsRowOutsideGroup(viewrow))
                    {
                        if (HasPerCellStyle)
                        {
                            GrapeCity.Spreadsheet.HorizontalAlignment c;
                            if (ExtendDataStore.TryGetHorizontalAlignment(GetStyleId(), out c))
                            {
                                // A style id without a stored alignment falls through to
                                // styleInfo.HorizontalAlignment.
                                return DifferentialFormatExtensions.ToCellHorizontalAlignment(c);
                            }
                        }
                        else
                        {
                            return DifferentialFormatExtensions.ToCellHorizontalAlignment(GetStyleRange(rowField, columnField, rowField, columnField).HorizontalAlignment);
                        }
                    }
                    else
                    {
                        LoadDirectStyle();
                    }
                }
                return styleInfo.HorizontalAlignment;
            }
            set
            {
                // Each branch converts with ToHorizontalAlignment at the point of writing, and the
                // flag 4 keys SetAttributes and every notification.
                if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
                {
                    ISheetStyleModel c = GetStyleModel();
                    if (HasPerCellStyle)
                    {
                        for (int a = viewrow; a <= viewrow2; a++)
                        {
                            for (int b = viewcolumn; b <= viewcolumn2; b++)
                            {
                                if (IsValid(a, b))
                                {
                                    int f = GetStyleId();
                                    // SetHAlignment returns the id of the record with the new
                                    // alignment, and the cell is moved from f to that id.
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, f,
                                        ExtendDataStore.SetHAlignment(f, DifferentialFormatExtensions.ToHorizontalAlignment(value)), GetStyleModel(), forceRefresh, 4, false, false,
                                        true);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (sheetView.HasViewIndexes)
                        {
                            for (int a = viewrow; a <= viewrow2; a++)
                            {
                                for (int b = viewcolumn; b <= viewcolumn2; b++)
                                {
                                    if (IsValid(a, b))
                                    {
                                        // The view-indexed path sets the alignment on a one-cell
                                        // range, then notifies that single cell.
                                        GetStyleRange(rowField, columnField, rowField, columnField).HorizontalAlignment =
                                            DifferentialFormatExtensions.ToHorizontalAlignment(value);
                                        Cell.NotifyStyleChanged(c, forceRefresh, 4, rowField, columnField);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The block path sets the alignment for the whole rectangle in one
                            // assignment.
                            GetStyleRange(viewrow, viewcolumn, viewrow2, viewcolumn2).HorizontalAlignment = DifferentialFormatExtensions.ToHorizontalAlignment(value);
                            Cell.NotifyStyleChanged(c, forceRefresh, 4, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    // The direct-style fallback stores the CellHorizontalAlignment value with no
                    // conversion.
                    for (int j = viewrow; j <= viewrow2; j++)
                        for (int k = viewcolumn; k <= viewcolumn2; k++)
                            if (IsValid(j, k))
                            {
                                LoadDirectStyle();
                                styleInfo.HorizontalAlignment = value;
                                SaveDirectStyle();
                            }
                }
            }
        }
        /// <summary>
        /// Gets or sets the vertical alignment of the cell.  This is a <see cref="System.ComponentModel.AmbientValueAttribute">non-AmbientProperty</see>.
        /// </summary>
        [FpDescriptionAttribute("Cell.VerticalAlignment")]
        public CellVerticalAlignment VerticalAlignment
        {
            get
            {
                // Forwards to VerticalAlignmentCore.
                return VerticalAlignmentCore;
            }
            set
            {
                VerticalAlignmentCore = value;
            }
        }
        /// <include file='CellDOC.xml' path='class/onlyclass/clsint/property[@name="VerticalAlignment"]/*'/>
        internal virtual CellVerticalAlignment VerticalAlignmentCore
        {
            get
            {
                // Mirrors HorizontalAlignmentCore, with ToCellVerticalAlignment converting the
                // stored value.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (useExtendData && !IsRowOutsideGroup(viewrow))
                    {
                        if (HasPerCellStyle)
                        {
                            GrapeCity.Spreadsheet.VerticalAlignment c;
                            if (ExtendDataStore.TryGetVerticalAlignment(GetStyleId(), out c))
                            {
                                return DifferentialFormatExtensions.ToCellVerticalAlignment(c);
                            }
                        }
                        else
                        {
                            return DifferentialFormatExtensions.ToCellVerticalAlignment(GetStyleRange(rowField, columnField, rowField, columnField).VerticalAlignment);
                        }
                    }
                    else
                    {
                        LoadDirectStyle();
                    }
                }
                return styleInfo.VerticalAlignment;
            }
            set
            {
                // Same write paths as HorizontalAlignmentCore, keyed by the flag 8.
                if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
                {
                    ISheetStyleModel c = GetStyleModel();
                    if (HasPerCellStyle)
                    {
                        for (int a = viewrow; a <= viewrow2; a++)
                        {
                            for (int b = viewcolumn; b <= viewcolumn2; b++)
                            {
                                if (IsValid(a, b))
                                {
                                    int f = GetStyleId();
                                    // SetVAlignment yields the id of the record holding the new
                                    // vertical alignment, which replaces f for this cell.
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, f,
                                        ExtendDataStore.SetVAlignment(f, DifferentialFormatExtensions.ToVerticalAlignment(value)), c, forceRefresh, 8, false, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (sheetView.HasViewIndexes)
                        {
                            for (int a = viewrow; a <= viewrow2; a++)
                            {
                                for (int b = viewcolumn; b <= viewcolumn2; b++)
                                {
                                    if (IsValid(a, b))
                                    {
                                        // Per valid cell: a one-cell style range is set, then a 1
                                        // by 1 notification follows.
                                        GetStyleRange(rowField, columnField, rowField, columnField).VerticalAlignment = DifferentialFormatExtensions.ToVerticalAlignment(value);
                                        Cell.NotifyStyleChanged(c, forceRefresh, 8, rowField, columnField);
                                    }
                                }
                            }
                        }
                        else
                        {
                            GetStyleRange(viewrow, viewcolumn, viewrow2, viewcolumn2).VerticalAlignment = DifferentialFormatExtensions.ToVerticalAlignment(value);
                            // The notification spans the inclusive row and column counts of the
                            // rectangle.
                            Cell.NotifyStyleChanged(c, forceRefresh, 8, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
                        }
                    }
                }
                else
                {
                    // The direct-style fallback writes the CellVerticalAlignment value unchanged.
                    for (int j = viewrow; j <= viewrow2; j++)
                        for (int k = viewcolumn; k <= viewcolumn2; k++)
                            if (IsValid(j, k))
                            {
                                LoadDirectStyle();
                                styleInfo.VerticalAlignment = value;
                                SaveDirectStyle();
                            }
                }
            }
        }

        /// <summary>
        /// When AutoUpdateNotes is on, refreshes the notes for every cell in the view rectangle,
        /// then invalidates the notes container's parent so it repaints. With AutoUpdateNotes off,
        /// it does nothing.
        /// </summary>
        internal void UpdateNotes()
        {
            if (sheetView.AutoUpdateNotes)
            {
                // The view indexes i and j go straight to sheetView.UpdateNotes, with no IsValid
                // filtering.
                for (int i = viewrow; i <= viewrow2; i++)
                    for (int j = viewcolumn; j <= viewcolumn2; j++)
                        sheetView.UpdateNotes(i, j);
                // A container that has no parent yet has nothing to repaint.
                if (sheetView.NotesContainer.Parent != null)
                    sheetView.NotesContainer.Parent.Invalidate();
            }
        }
        /// <summary>
        /// Get the width for the rough header area(top-left part of sheetView).
        /// When horizontal split is enable, it is affected by the rowheader width of parent sheetview.
        /// </summary>
        private int GetRowHeaderWidth(SheetView view)
        {
            // Walks from view up through each Parent until it reaches null, adding every row
            // header column width on the way.
            SheetView sv = view;
            int width = 0;
            while (sv != null)
            {
                for (int i = 0; i < sv.RowHeader.ColumnCount; i++)
                {
                    // Each width is truncated to int before it is added. For example, widths 40.6
                    // and 20.9 give 40 + 20 = 60, not 61.
                    width += (int)sv.RowHeader.Columns[i].Width;
                }
                sv = sv.Parent;   
            }
            
            // A null view returns 0.
            return width; 
        }

        /// <summary>
        /// Gets or sets the note's visibility style for the cell.  This is a <see cref="System.ComponentModel.AmbientValueAttribute">non-AmbientProperty</see>.
        /// </summary>
        [FpDescriptionAttribute("Cell.NoteStyle")]
        public NoteStyle NoteStyle
        {
            get
            {
                // Forwards to NoteStyleCore.
                return NoteStyleCore;
            }
            set
            {
                NoteStyleCore = value;
            }
        }
        /// <include file='CellDOC.xml' path='class/onlyclass/clsint/property[@name="NoteStyle"]/*'/>
        internal virtual NoteStyle NoteStyleCore
        {
            get
            {
                // The read follows the InputScopeCore pattern and defaults to
                // CellStyleInfo.DefaultNoteStyle when no record sets a note style.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (useExtendData)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData c;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out c))
                        {
                            CellStyleInfo a = c as CellStyleInfo;
                            if (a != null && a.HasNoteStyle())
                            {
                                return a.NoteStyle;
                            }
                        }
                        return CellStyleInfo.DefaultNoteStyle;
                    }
                    else
                    {
                        LoadDirectStyle();
                    }
                }
                return styleInfo.NoteStyle;
            }
            set
            {
                // o is true only for cells outside the row header, column header and column
                // footer. Only those cells may hold StickyNote, and only they get
                // UpdateNoteVisibility.
                bool o = !rowheader && !columnheader && !columnFooter;
                ISheetStyleModel l = GetStyleModel();
                if (useExtendData)
                {
                    if (HasPerCellStyle)
                    {
                        for (int k = viewrow; k <= viewrow2; k++)
                        {
                            for (int j1 = viewcolumn; j1 <= viewcolumn2; j1++)
                            {
                                if (IsValid(k, j1))
                                {
                                    // Header and footer cells turn StickyNote into PopupNote;
                                    // every other value passes through. For example, a column
                                    // header set to StickyNote stores PopupNote.
                                    NoteStyle i1 = (!o && (value == FarPoint.Win.Spread.NoteStyle.StickyNote))
                                               ? FarPoint.Win.Spread.NoteStyle.PopupNote
                                               : value;
                                    int i2 = GetStyleId();
                                    int i3 = i2;
                                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData j3;
                                    CellStyleInfo i4 = null;
                                    if (ExtendDataStore.TryGetExtendData(i2, out j3))
                                    {
                                        i4 = j3 as CellStyleInfo;
                                        // Same copy-on-write test as the other setters, compared
                                        // against the adjusted style i1 rather than value.
                                        if (!i4.HasNoteStyle() || i4.NoteStyle != i1)
                                        {
                                            i4 = i4.CloneInternal() as CellStyleInfo;
                                            i4.NoteStyle = i1;
                                            i3 = ExtendDataStore.SetExtendData(i2, i4);
                                        }
                                    }
                                    else
                                    {
                                        i4 = new CellStyleInfo();
                                        i4.NoteStyle = i1;
                                        i3 = ExtendDataStore.SetExtendData(i2, i4);
                                    }
                                    // Swaps style id i2 for i3. No InvalidateRange or
                                    // NotifyStyleChanged follows in this branch.
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, i2, i3, l, forceRefresh, 2048,
                                        false, false, true);
                                    // For data cells i1 equals value, so passing value matches
                                    // what was stored. The previous style is given as Hidden
                                    // rather than read from the old record.
                                    if (o)
                                    {
                                        UpdateNoteVisibility(value, k, j1, FarPoint.Win.Spread.NoteStyle.Hidden);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without per-cell styles, this setter has no block path: every valid cell
                        // is applied and notified singly, whether or not view indexes exist.
                        Worksheet ws = GetTargetWorksheet();
                        for (int j3 = viewrow; j3 <= viewrow2; j3++)
                        {
                            for (int k = viewcolumn; k <= viewcolumn2; k++)
                            {
                                if (IsValid(j3, k))
                                {
                                    NoteStyle j2 = (!o && (value == FarPoint.Win.Spread.NoteStyle.StickyNote))
                                               ? FarPoint.Win.Spread.NoteStyle.PopupNote
                                               : value;
                                    // The previous style passed to UpdateNoteVisibility is always
                                    // Hidden here, so a new StickyNote always counts as a change
                                    // to sticky.
                                    NoteStyle i3 = FarPoint.Win.Spread.NoteStyle.Hidden;
                                    // A fresh modifier record is built for each cell and carries
                                    // only the adjusted note style.
                                    CellStyleInfo mutator = new CellStyleInfo() { NoteStyle = j2 };
                                    FlagExtendDataModifier mut = new FlagExtendDataModifier(mutator, 2048);
                                    ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, mut);
                                    Cell.NotifyStyleChanged(l, forceRefresh, 2048, rowField, columnField);
                                    if (o)
                                    {
                                        UpdateNoteVisibility(value, j3, k, i3);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int j3 = viewrow; j3 <= viewrow2; j3++)
                        for (int k = viewcolumn; k <= viewcolumn2; k++)
                            if (IsValid(j3, k))
                            {
                                // Data cells read the old note style before overwriting it, so
                                // UpdateNoteVisibility sees the real previous style.
                                if (o)
                                {
                                    NoteStyle i3 = FarPoint.Win.Spread.NoteStyle.Hidden;
                                    LoadDirectStyle();
                                    i3 = styleInfo.NoteStyle;
                                    styleInfo.NoteStyle = value;
                                    SaveDirectStyle();
                                    // Runs after SaveDirectStyle, so the stored style already
                                    // holds value when the notes are refreshed.
                                    UpdateNoteVisibility(value, j3, k, i3);
                                }
                                else
                                {
                                    // Header and footer cells store PopupNote in place of
                                    // StickyNote and skip the note visibility update.
                                    LoadDirectStyle();
                                    styleInfo.NoteStyle = (value == FarPoint.Win.Spread.NoteStyle.StickyNote)
                                        ? FarPoint.Win.Spread.NoteStyle.PopupNote
                                        : value;
                                    SaveDirectStyle();
                                }
                            }        
                }
            }
        }
        /// <summary>
        /// Update note when the NoteStyle changes
        /// </summary>
        private void UpdateNoteVisibility(NoteStyle d, int b, int c, NoteStyle a)
        {
            // cnActive stays null when the sheet has no RalraNo owner, or when the active
            // windowless object is not a CellNote.
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote cnActive = null;
            if(sheetView.RalraNo != null)
                cnActive = sheetView.RalraNo.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.Internal.CellNote;
            // Switching this cell to PopupNote while its note is the active windowless object
            // deactivates that note. d is the new style, and the cell is matched by rowField and
            // columnField, not by b and c.
            if (d == NoteStyle.PopupNote && cnActive != null
                && cnActive.Row == rowField && cnActive.Column == columnField)
            {
                    sheetView.RalraNo.ActiveWindowlessObject = null;
            }
            // Skipped for the sheet corner and when AutoUpdateNotes is off. The sticky-created
            // check further down still runs.
            if (sheetView.AutoUpdateNotes && !sheetCorner)
            {
                //if there are no views for the sheet, then update the notes so that it happens when it is attached to a view. 
                if (sheetView.SpreadViews.Count == 0)
                {
                    sheetView.UpdateNotes(b, c, true);
                }
                else
                {
                    // Starts true. When this sheet is not the owner's active sheet, the loop is
                    // skipped and UpdateNotes runs as if every view were suspended.
                    bool allSuspended = true;
                    //don't update notes if the spreads that the spread view are in are suspending layout
                    if (sheetView == sheetView.RalraNo.ActiveSheet)
                    {
                        // One view whose layout is not suspended is enough to choose the direct
                        // visibility path.
                        foreach (SpreadView view in sheetView.SpreadViews)
                        {
                            if (!view.LayoutSuspended)
                            {
                                allSuspended = false;
                                break;
                            }
                        }
                    }

                    // For example, an active sheet with two views, one suspended and one not,
                    // gives allSuspended false, so the note's Visible flag is set directly.
                    if (allSuspended == true)
                    {
                        sheetView.UpdateNotes(b, c, true);
                    }
                    else
                    {
                        // A missing container, or a cell with no note, leaves nothing to toggle.
                        CellNote note = null;
                        if (sheetView.NotesContainer != null)
                            note = sheetView.NotesContainer.FindNote(rowField, columnField);
                        if (note != null)
                        {
                            // Only StickyNote shows the note here; PopupNote and Hidden both hide
                            // it.
                            note.Visible = (d == NoteStyle.StickyNote);
                        }
                    }
                }
            }

            // Fires StickyNoteCreated only on a change from a non-sticky previous style a to a
            // sticky d, outside the sheet corner, for a cell whose note text at b and c is not
            // null or empty.
            if (!sheetCorner && a != NoteStyle.StickyNote && d == NoteStyle.StickyNote && sheetView != null && !string.IsNullOrEmpty(sheetView.GetNote(b, c)))
            {
                FarPoint.Win.Spread.RalraNo sp = sheetView.GetFirstOwner();
                // The event is raised when the sheet has no first owner or is that owner's active
                // sheet. The note passed with it is looked up by rowField and columnField.
                if(null == sp || sheetView == sp.ActiveSheet)
                    sheetView.FireStickyNoteCreated(sheetView.NotesContainer.FindNote(rowField, columnField));
            }
        }
        /// <summary>
        /// Sets/gets the editor for the cell.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [FpDescriptionAttribute("Cell.Editor")]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FarPoint.Win.Spread.CellType.IEditor Editor
        {
            get
            {
                // In extend-data mode a stored editor is returned. With no record, or no editor
                // set, the getter falls through to styleInfo.Editor without loading it, unlike the
                // properties that return a Default value.
                if (IsValid(viewrow, viewcolumn))
                {
                    if (useExtendData)
                    {
                        GrapeCity.Spreadsheet.Win.SpreadWinExtendData j;
                        if (ExtendDataStore.TryGetExtendData(GetStyleId(), out j))
                        {
                            CellStyleInfo i = j as CellStyleInfo;
                            if (i != null && i.HasEditor())
                            {
                                return i.Editor;
                            }
                        }
                    }
                    else
                    {
                        LoadDirectStyle();
                    }
                }
                return styleInfo.Editor;
            }
            set
            {
                ISheetStyleModel j = GetStyleModel();
                if (useExtendData)
                {
                    if (HasPerCellStyle)
                    {
                        for (int i = viewrow; i <= viewrow2; i++)
                            for (int o = viewcolumn; o <= viewcolumn2; o++)
                            {
                                if (IsValid(i, o))
                                {
                                    GrapeCity.Spreadsheet.Win.SpreadWinExtendData o1;
                                    CellStyleInfo n;
                                    int q = GetStyleId();
                                    int v = q;
                                    if (ExtendDataStore.TryGetExtendData(q, out o1))
                                    {
                                        n = o1 as CellStyleInfo;
                                        // Editors are compared by reference, so a different
                                        // instance of an equal editor still replaces the stored
                                        // one.
                                        if (!n.HasEditor() || (!object.ReferenceEquals(n.Editor, value)))
                                        {
                                            // Clones the stored record and sets the editor on the
                                            // copy, leaving the record under q as it was.
                                            n = o1.CloneInternal() as CellStyleInfo;
                                            n.Editor = value;
                                            v = ExtendDataStore.SetExtendData(q, n);
                                        }
                                    }
                                    else
                                    {
                                        n = new CellStyleInfo();
                                        n.Editor = value;
                                        v = ExtendDataStore.SetExtendData(q, n);
                                    }
                                    // Swaps q for v. As in the note setter, no notification or
                                    // invalidation follows in this loop.
                                    sheetView.Worksheet.SetAttributes(rowField, columnField, q, v, GetStyleModel(), forceRefresh,
                                        64, false, false, true);
                                }
                            }
                    }
                }
                else
                {
                    // Direct-style path: each valid cell loads styleInfo, takes the editor and
                    // saves it back.
                    for (int i1 = viewrow; i1 <= viewrow2; i1++)
                        for (int p1 = viewcolumn; p1 <= viewcolumn2; p1++)
                        {
                            if (IsValid(i1, p1))
                            {
                                LoadDirectStyle();
                                styleInfo.Editor = value;
                                SaveDirectStyle();
                            }
                        }
                    return;
                }
            }
        }
    }
}
