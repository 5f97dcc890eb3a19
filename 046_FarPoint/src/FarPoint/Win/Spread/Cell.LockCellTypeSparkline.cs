/*
 * Exposes per-cell style settings (renderer, formatter, locked flag, lock colors and font, cell
 * type) and the cell's sparkline. Each getter reads the anchor position (viewrow, viewcolumn), and
 * each setter walks the rectangle viewrow..viewrow2 by viewcolumn..viewcolumn2, acting only where
 * IsValid passes. Style properties take one of two paths chosen by useExtendData. The extend-data
 * path reads records from ExtendDataStore under GetStyleId() and writes through the worksheet,
 * either per cell with ApplyStyleId or over a range with a modifier followed by FireStyleChanged.
 * The other path loads styleInfo, changes one field and saves it again. Sparkline members use the
 * sheet's sparkline container instead, and public properties forward to internal virtual
 * counterparts that hold the logic.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.API;
    using GrapeCity.Spreadsheet.Win;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;
    using Color = System.Drawing.Color;
    using ICellType = FarPoint.Win.Spread.CellType.ICellType;
    using Font = System.Drawing.Font;

    public partial class Cell
    {
        /// <summary>
        /// Renderer used for the cell. The getter looks only at the anchor position, while the
        /// setter can touch every valid position of the rectangle.
        /// </summary>
        [DefaultValue(null), Browsable(false), FpDescription("Cell.Renderer"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRenderer Renderer
        {
            get
            {
                // An invalid anchor skips both lookups and returns whatever styleInfo already
                // holds.
                if (this.IsValid(this.viewrow, this.viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        SpreadWinExtendData extendData;
                        // The renderer lives in the StyleExtendData record filed under the cell's
                        // style id. A missing record, a record of another type, or one without a
                        // renderer falls through to styleInfo.Renderer rather than to a fixed
                        // default, unlike the lock color and lock font getters below.
                        if (this.ExtendDataStore.TryGetExtendData(this.GetStyleId(), out extendData))
                        {
                            StyleExtendData ey = extendData as StyleExtendData;
                            if ((ey != null) && ey.HasRenderer())
                            {
                                return ey.Renderer;
                            }
                        }
                    }
                    else
                    {
                        // LoadDirectStyle refreshes styleInfo for this cell before the shared
                        // return below reads it.
                        this.LoadDirectStyle();
                    }
                }
                return this.styleInfo.Renderer;
            }
            set
            {
                // In extend-data mode the route depends on the target: multi-cell targets are
                // written cell by cell through ApplyStyleId, and header or footer cells through
                // one StyleExtendModifier.
                if (this.useExtendData)
                {
                    ISheetStyleModel sheetStyleModel = this.GetStyleModel();
                    if (this.IsMultiCell)
                    {
                        // The loop counters are only handed to IsValid; the body itself reads
                        // rowField, columnField and GetStyleId() rather than the counters.
                        for (int num2 = this.viewrow; num2 <= this.viewrow2; num2 = num2 + 1)
                        {
                            for (int num3 = this.viewcolumn; num3 <= this.viewcolumn2; num3 = num3 + 1)
                            {
                                if (this.IsValid(num2, num3))
                                {
                                    SpreadWinExtendData extendData;
                                    StyleExtendData an;
                                    int modelIndex = this.GetStyleId();
                                    // flag keeps the old style id unless a write happens. When the
                                    // stored renderer already equals value, ApplyStyleId gets the same id
                                    // twice.
                                    int flag = modelIndex;
                                    // Copy on write: the stored record is cloned before the new
                                    // renderer goes in, so the record under the old id is not
                                    // changed in place. Example: id 5 holds renderer A and value
                                    // is B; the clone gets B, SetExtendData(5, clone, false)
                                    // returns the id now holding it, say 9, and ApplyStyleId moves
                                    // the cell from 5 to 9.
                                    if (this.ExtendDataStore.TryGetExtendData(modelIndex, out extendData))
                                    {
                                        an = extendData as StyleExtendData;
                                        // IRenderer is an interface, so != compares references;
                                        // handing in the very object already stored creates no new
                                        // record.
                                        if (!an.HasRenderer() || (an.Renderer != value))
                                        {
                                            an = extendData.CloneInternal() as StyleExtendData;
                                            an.Renderer = value;
                                            flag = this.ExtendDataStore.SetExtendData(modelIndex, an, false);
                                        }
                                    }
                                    else
                                    {
                                        // No record under this id yet, so a fresh one carrying
                                        // only the renderer is stored.
                                        an = new StyleExtendData();
                                        an.Renderer = value;
                                        flag = this.ExtendDataStore.SetExtendData(modelIndex, an, false);
                                    }
                                    // The constant 128 passed here is the same one the header
                                    // branch gives its modifier and its change events.
                                    this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, modelIndex, flag, sheetStyleModel, this.isGroupStyle, 128, false, false, true);
                                }
                            }
                        }
                        return;
                    }
                    // Header and footer cells use one modifier built once and applied to each
                    // target, instead of the per-cell copy-on-write above.
                    if ((this.columnFooter || this.columnheader) || this.rowheader)
                    {
                        Worksheet sheet = this.GetTargetWorksheet();
                        StyleExtendData an2 = new StyleExtendData();
                        an2.Renderer = value;
                        StyleExtendModifier modifier = new StyleExtendModifier(an2, 128);
                        // With view indexes the modifier is applied one valid cell at a time at
                        // rowField/columnField, each with its own 1×1 change event; without them a
                        // single call covers the view rectangle.
                        if (this.sheetView.HasViewIndexes)
                        {
                            for (int num4 = this.viewrow; num4 <= this.viewrow2; num4 = num4 + 1)
                            {
                                for (int num5 = this.viewcolumn; num5 <= this.viewcolumn2; num5 = num5 + 1)
                                {
                                    if (this.IsValid(num4, num5))
                                    {
                                        sheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
                                        FireStyleChanged(sheetStyleModel, this.isGroupStyle, 128, this.rowField, this.columnField, 1, 1, false);
                                    }
                                }
                            }
                            return;
                        }
                        sheet.ApplyStyleExtend(this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, modifier);
                        // The counts are inclusive: viewrow 2 and viewrow2 4 report 3 rows
                        // starting at row 2.
                        FireStyleChanged(sheetStyleModel, this.isGroupStyle, 128, this.viewrow, this.viewcolumn, this.viewrow2 - this.viewrow + 1, this.viewcolumn2 - this.viewcolumn + 1, false);
                        return;
                    }
                }
                else
                {
                    // Each valid position goes through load, assign, save. Only the renderer field
                    // of styleInfo is assigned, so every other value that SaveDirectStyle writes
                    // back comes from what LoadDirectStyle put there.
                    for (int num6 = this.viewrow; num6 <= this.viewrow2; num6 = num6 + 1)
                    {
                        for (int num7 = this.viewcolumn; num7 <= this.viewcolumn2; num7 = num7 + 1)
                        {
                            if (this.IsValid(num6, num7))
                            {
                                this.LoadDirectStyle();
                                this.styleInfo.Renderer = value;
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formatter of the cell, kept in the number-format record for the style id rather than in
        /// the style record used by Renderer.
        /// </summary>
        [DefaultValue(null), Browsable(false), FpDescription("Cell.Formatter"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFormatter Formatter
        {
            get
            {
                if (this.IsValid(this.viewrow, this.viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        ISpreadWinNumberFormatExtendData extendData;
                        // Only a NumberFormatExtendData record answers; any other case, as with
                        // Renderer, falls back to styleInfo.Formatter.
                        if (this.ExtendDataStore.TryGetNumberFormatExtendData(this.GetStyleId(), out extendData))
                        {
                            NumberFormatExtendData ep = extendData as NumberFormatExtendData;
                            if (ep != null)
                            {
                                return ep.Formatter;
                            }
                        }
                    }
                    else
                    {
                        this.LoadDirectStyle();
                    }
                }
                return this.styleInfo.Formatter;
            }
            set
            {
                // In extend-data mode the write goes through SetFormatterAt for each valid
                // position of a multi-cell target.
                if (this.useExtendData)
                {
                    if (this.IsMultiCell)
                    {
                        for (int i = this.viewrow; i <= this.viewrow2; i = i + 1)
                        {
                            for (int j = this.viewcolumn; j <= this.viewcolumn2; j = j + 1)
                            {
                                if (this.IsValid(i, j))
                                {
                                    // SetFormatterAt skips the write when the stored formatter is
                                    // already this same object.
                                    this.SetFormatterAt(this.GetStyleId(), value);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Same load, assign, save sequence as the Renderer setter, here for the
                    // formatter field.
                    for (int k = this.viewrow; k <= this.viewrow2; k = k + 1)
                    {
                        for (int m = this.viewcolumn; m <= this.viewcolumn2; m = m + 1)
                        {
                            if (this.IsValid(k, m))
                            {
                                this.LoadDirectStyle();
                                this.styleInfo.Formatter = value;
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the data model is a GroupDataModel and its GetIndex gives a negative
        /// result for the row. With any other model, or none, the answer is false. LockedValue uses
        /// this to send such rows to the direct-style path even when extend data is on.
        /// </summary>
        private bool IsRowOutsideGroup(int row)
        {
            ISheetDataModel dataModel = this.GetDataModel();
            GroupDataModel groupModel = dataModel as GroupDataModel;
            return (groupModel != null) && (groupModel.GetIndex(row) < 0);
        }

        /// <summary>
        /// Forwards to LockedValue, which holds the logic.
        /// </summary>
        [FpDescription("Cell.Locked")]
        public bool Locked
        {
            get { return this.LockedValue; }
            set { this.LockedValue = value; }
        }

        /// <summary>
        /// Internal and virtual, so derived cell types can override how the locked flag is read and
        /// stored.
        /// </summary>
        internal virtual bool LockedValue
        {
            get
            {
                if (this.IsValid(this.viewrow, this.viewcolumn))
                {
                    // A row outside the group falls through to LoadDirectStyle even in extend-data
                    // mode.
                    if (this.useExtendData && !this.IsRowOutsideGroup(this.viewrow))
                    {
                        // A multi-cell target reads the flag from ExtendDataStore under the style
                        // id and falls back to BaseStyleInfo.LOCKED_INITVALUE when none is stored.
                        // A single cell instead asks the worksheet for the one-cell range at
                        // rowField, columnField.
                        if (this.IsMultiCell)
                        {
                            bool flag;
                            if (this.ExtendDataStore.TryGetLocked(this.GetStyleId(), out flag))
                            {
                                return flag;
                            }
                            return BaseStyleInfo.LOCKED_INITVALUE;
                        }
                        return this.GetCellRange(this.rowField, this.columnField, this.rowField, this.columnField).Locked;
                    }
                    this.LoadDirectStyle();
                }
                return this.styleInfo.Locked;
            }
            set
            {
                // The direct path is taken when extend data is off, when the anchor is invalid, or
                // when the anchor row is outside the group; any of the three is enough.
                if ((!this.useExtendData || !this.IsValid(this.viewrow, this.viewcolumn)) || this.IsRowOutsideGroup(this.viewrow))
                {
                    for (int i = this.viewrow; i <= this.viewrow2; i = i + 1)
                    {
                        for (int num2 = this.viewcolumn; num2 <= this.viewcolumn2; num2 = num2 + 1)
                        {
                            if (this.IsValid(i, num2))
                            {
                                this.LoadDirectStyle();
                                this.styleInfo.Locked = value;
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
                else
                {
                    ISheetStyleModel sheetStyleModel = this.GetStyleModel();
                    if (this.IsMultiCell)
                    {
                        for (int j = this.viewrow; j <= this.viewrow2; j = j + 1)
                        {
                            for (int num4 = this.viewcolumn; num4 <= this.viewcolumn2; num4 = num4 + 1)
                            {
                                if (this.IsValid(j, num4))
                                {
                                    int modelIndex = this.GetStyleId();
                                    // SetLocked stores the flag under the id and returns the id
                                    // the cell should move to. C# evaluates arguments left to
                                    // right, so the store has happened before ApplyStyleId runs.
                                    this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, modelIndex, this.ExtendDataStore.SetLocked(modelIndex, value, false), this.GetStyleModel(), this.isGroupStyle, 512, false, false, true);
                                }
                            }
                        }
                    }
                    else if (this.sheetView.HasViewIndexes)
                    {
                        for (int k = this.viewrow; k <= this.viewrow2; k = k + 1)
                        {
                            for (int num6 = this.viewcolumn; num6 <= this.viewcolumn2; num6 = num6 + 1)
                            {
                                if (this.IsValid(k, num6))
                                {
                                    this.GetCellRange(this.rowField, this.columnField, this.rowField, this.columnField).Locked = value;
                                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 512, this.rowField, this.columnField, 1, 1, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without view indexes the whole view rectangle is locked in one range
                        // write and one change event covering all its rows and columns.
                        this.GetCellRange(this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2).Locked = value;
                        FireStyleChanged(sheetStyleModel, this.isGroupStyle, 512, this.viewrow, this.viewcolumn, this.viewrow2 - this.viewrow + 1, this.viewcolumn2 - this.viewcolumn + 1, false);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to ForeColorInternal, whose code reads and writes LockBackColor.
        /// </summary>
        [FpDescription("Cell.LockBackColor"), ReadOnly(false)]
        public Color LockBackColor
        {
            get { return this.ForeColorInternal; }
            set { this.ForeColorInternal = value; }
        }

        internal virtual Color ForeColorInternal
        {
            get
            {
                if (this.IsValid(this.viewrow, this.viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        SpreadWinExtendData extendData;
                        // With extend data on, a missing record, or one without a lock back color,
                        // yields StyleExtendData.DefaultLockBackColor and never reaches styleInfo.
                        if (this.ExtendDataStore.TryGetExtendData(this.GetStyleId(), out extendData))
                        {
                            StyleExtendData ey = extendData as StyleExtendData;
                            if ((ey != null) && ey.HasLockBackColor())
                            {
                                return ey.LockBackColor;
                            }
                        }
                        return StyleExtendData.DefaultLockBackColor;
                    }
                    this.LoadDirectStyle();
                }
                return this.styleInfo.LockBackColor;
            }
            set
            {
                if (this.useExtendData)
                {
                    int num;
                    int num3;
                    ISheetStyleModel sheetStyleModel = this.GetStyleModel();
                    // Same copy-on-write sequence as the Renderer setter, applied to the lock back
                    // color: clone or create the record, store it, then move the cell from the old
                    // id to the returned one.
                    if (this.IsMultiCell)
                    {
                        for (num = this.viewrow; num <= this.viewrow2; num = num + 1)
                        {
                            for (num3 = this.viewcolumn; num3 <= this.viewcolumn2; num3 = num3 + 1)
                            {
                                if (this.IsValid(num, num3))
                                {
                                    int modelIndex = this.GetStyleId();
                                    SpreadWinExtendData extendData;
                                    int flag = modelIndex;
                                    StyleExtendData an;
                                    if (this.ExtendDataStore.TryGetExtendData(modelIndex, out extendData))
                                    {
                                        an = extendData as StyleExtendData;
                                        // Color is a struct with value equality, so an equal color
                                        // already stored skips the clone and the write.
                                        if (!an.HasLockBackColor() || (an.LockBackColor != value))
                                        {
                                            an = an.CloneInternal() as StyleExtendData;
                                            an.LockBackColor = value;
                                            flag = this.ExtendDataStore.SetExtendData(modelIndex, an, false);
                                        }
                                    }
                                    else
                                    {
                                        an = new StyleExtendData();
                                        an.LockBackColor = value;
                                        flag = this.ExtendDataStore.SetExtendData(modelIndex, an, false);
                                    }
                                    // 8388608 here and 0x800000 in the modifier below are the same
                                    // number, so per-cell and range writes pass the same change
                                    // constant.
                                    this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, modelIndex, flag, sheetStyleModel, this.isGroupStyle, 8388608, false, false, true);
                                }
                            }
                        }
                        return;
                    }
                    // Unlike Renderer, this range route serves every target that is not
                    // multi-cell, not only headers and the footer.
                    StyleExtendData an2 = new StyleExtendData();
                    an2.LockBackColor = value;
                    StyleExtendModifier modifier = new StyleExtendModifier(an2, 0x800000);
                    // As in the other setters, view indexes switch the range write to one write
                    // and one 1×1 event per valid cell.
                    if (this.sheetView.HasViewIndexes)
                    {
                        Worksheet sheet = this.GetTargetWorksheet();
                        for (num = this.viewrow; num <= this.viewrow2; num = num + 1)
                        {
                            for (num3 = this.viewcolumn; num3 <= this.viewcolumn2; num3 = num3 + 1)
                            {
                                if (this.IsValid(num, num3))
                                {
                                    sheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
                                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 8388608, this.rowField, this.columnField, 1, 1, false);
                                }
                            }
                        }
                        return;
                    }
                    this.GetTargetWorksheet().ApplyStyleExtend(this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, modifier);
                    // The event reports the full view rectangle with inclusive row and column
                    // counts.
                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 8388608, this.viewrow, this.viewcolumn, this.viewrow2 - this.viewrow + 1, this.viewcolumn2 - this.viewcolumn + 1, false);
                }
                else
                {
                    // Direct-style path: each valid position is loaded, given the lock back color,
                    // and saved.
                    for (int i = this.viewrow; i <= this.viewrow2; i = i + 1)
                    {
                        for (int j = this.viewcolumn; j <= this.viewcolumn2; j = j + 1)
                        {
                            if (this.IsValid(i, j))
                            {
                                this.LoadDirectStyle();
                                this.styleInfo.LockBackColor = value;
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to LockForeColorValue, which holds the logic.
        /// </summary>
        [FpDescription("Cell.LockForeColor"), ReadOnly(false)]
        public Color LockForeColor
        {
            get { return this.LockForeColorValue; }
            set { this.LockForeColorValue = value; }
        }

        internal virtual Color LockForeColorValue
        {
            get
            {
                if (this.IsValid(this.viewrow, this.viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        SpreadWinExtendData extendData;
                        // A missing record, or one without a lock fore color, yields
                        // StyleExtendData.DefaultLockForeColor while extend data is on.
                        if (this.ExtendDataStore.TryGetExtendData(this.GetStyleId(), out extendData))
                        {
                            StyleExtendData ey = extendData as StyleExtendData;
                            if ((ey != null) && ey.HasLockForeColor())
                            {
                                return ey.LockForeColor;
                            }
                        }
                        return StyleExtendData.DefaultLockForeColor;
                    }
                    this.LoadDirectStyle();
                }
                return this.styleInfo.LockForeColor;
            }
            set
            {
                if (this.useExtendData)
                {
                    int num;
                    int num3;
                    ISheetStyleModel sheetStyleModel = this.GetStyleModel();
                    if (this.IsMultiCell)
                    {
                        for (num = this.viewrow; num <= this.viewrow2; num = num + 1)
                        {
                            for (num3 = this.viewcolumn; num3 <= this.viewcolumn2; num3 = num3 + 1)
                            {
                                if (this.IsValid(num, num3))
                                {
                                    int modelIndex = this.GetStyleId();
                                    int flag = modelIndex;
                                    SpreadWinExtendData extendData;
                                    StyleExtendData an;
                                    // Copy on write again: an existing record is cloned before the
                                    // color changes, so the record under the old id stays as it
                                    // was.
                                    if (this.ExtendDataStore.TryGetExtendData(modelIndex, out extendData))
                                    {
                                        an = extendData as StyleExtendData;
                                        if (!an.HasLockForeColor() || (an.LockForeColor != value))
                                        {
                                            an = an.CloneInternal() as StyleExtendData;
                                            an.LockForeColor = value;
                                            flag = this.ExtendDataStore.SetExtendData(modelIndex, an, false);
                                        }
                                    }
                                    else
                                    {
                                        an = new StyleExtendData();
                                        an.LockForeColor = value;
                                        flag = this.ExtendDataStore.SetExtendData(modelIndex, an, false);
                                    }
                                    // 0x1000000 is used for ApplyStyleId here and for the modifier
                                    // and change events of the range route below.
                                    this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, modelIndex, flag, sheetStyleModel, this.isGroupStyle, 0x1000000, false, false, true);
                                }
                            }
                        }
                        return;
                    }
                    // Targets that are not multi-cell get one modifier carrying only the lock fore
                    // color.
                    StyleExtendData an2 = new StyleExtendData();
                    an2.LockForeColor = value;
                    StyleExtendModifier modifier = new StyleExtendModifier(an2, 0x1000000);
                    if (this.sheetView.HasViewIndexes)
                    {
                        Worksheet sheet = this.GetTargetWorksheet();
                        for (num = this.viewrow; num <= this.viewrow2; num = num + 1)
                        {
                            for (num3 = this.viewcolumn; num3 <= this.viewcolumn2; num3 = num3 + 1)
                            {
                                if (this.IsValid(num, num3))
                                {
                                    sheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
                                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 0x1000000, this.rowField, this.columnField, 1, 1, false);
                                }
                            }
                        }
                        return;
                    }
                    // One range write and one event cover the view rectangle when there are no
                    // view indexes.
                    this.GetTargetWorksheet().ApplyStyleExtend(this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, modifier);
                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 0x1000000, this.viewrow, this.viewcolumn, this.viewrow2 - this.viewrow + 1, this.viewcolumn2 - this.viewcolumn + 1, false);
                }
                else
                {
                    // Direct-style path: load, assign the lock fore color, save, for each valid
                    // position.
                    for (int i = this.viewrow; i <= this.viewrow2; i = i + 1)
                    {
                        for (int j = this.viewcolumn; j <= this.viewcolumn2; j = j + 1)
                        {
                            if (this.IsValid(i, j))
                            {
                                this.LoadDirectStyle();
                                this.styleInfo.LockForeColor = value;
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to LockFontValue, which holds the logic.
        /// </summary>
        [FpDescription("Cell.LockFont"), ReadOnly(false)]
        public Font LockFont
        {
            get { return this.LockFontValue; }
            set { this.LockFontValue = value; }
        }

        internal virtual Font LockFontValue
        {
            get
            {
                if (this.IsValid(this.viewrow, this.viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        SpreadWinExtendData extendData;
                        int modelIndex = this.GetStyleId();
                        // The font is looked up under the anchor's style id; a missing record or
                        // one without a lock font yields StyleExtendData.DefaultLockFont.
                        if (this.ExtendDataStore.TryGetExtendData(modelIndex, out extendData))
                        {
                            StyleExtendData ey = extendData as StyleExtendData;
                            if ((ey != null) && ey.HasLockFont())
                            {
                                return ey.LockFont;
                            }
                        }
                        return StyleExtendData.DefaultLockFont;
                    }
                    this.LoadDirectStyle();
                }
                return this.styleInfo.LockFont;
            }
            set
            {
                if (this.useExtendData)
                {
                    int num;
                    int num3;
                    ISheetStyleModel sheetStyleModel = this.GetStyleModel();
                    if (this.IsMultiCell)
                    {
                        for (num = this.viewrow; num <= this.viewrow2; num = num + 1)
                        {
                            for (num3 = this.viewcolumn; num3 <= this.viewcolumn2; num3 = num3 + 1)
                            {
                                if (this.IsValid(num, num3))
                                {
                                    int modelIndex = this.GetStyleId();
                                    int flag = modelIndex;
                                    SpreadWinExtendData extendData;
                                    StyleExtendData an;
                                    if (this.ExtendDataStore.TryGetExtendData(modelIndex, out extendData))
                                    {
                                        an = extendData as StyleExtendData;
                                        // Same test as the color setters: a record without a lock
                                        // font, or whose lock font differs from value, is replaced
                                        // by a clone carrying the new font.
                                        if (!an.HasLockFont() || (an.LockFont != value))
                                        {
                                            an = an.CloneInternal() as StyleExtendData;
                                            an.LockFont = value;
                                            flag = this.ExtendDataStore.SetExtendData(modelIndex, an, false);
                                        }
                                    }
                                    else
                                    {
                                        an = new StyleExtendData();
                                        an.LockFont = value;
                                        flag = this.ExtendDataStore.SetExtendData(modelIndex, an, false);
                                    }
                                    // 0x2000000 is the change constant for the lock font in both
                                    // the per-cell and range routes.
                                    this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, modelIndex, flag, sheetStyleModel, this.isGroupStyle, 0x2000000, false, false, true);
                                }
                            }
                        }
                        return;
                    }
                    // Targets that are not multi-cell share one modifier carrying only the lock
                    // font.
                    StyleExtendData an2 = new StyleExtendData();
                    an2.LockFont = value;
                    StyleExtendModifier modifier = new StyleExtendModifier(an2, 0x2000000);
                    if (this.sheetView.HasViewIndexes)
                    {
                        Worksheet sheet = this.GetTargetWorksheet();
                        for (num = this.viewrow; num <= this.viewrow2; num = num + 1)
                        {
                            for (num3 = this.viewcolumn; num3 <= this.viewcolumn2; num3 = num3 + 1)
                            {
                                if (this.IsValid(num, num3))
                                {
                                    sheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
                                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 0x2000000, this.rowField, this.columnField, 1, 1, false);
                                }
                            }
                        }
                        return;
                    }
                    // Without view indexes a single range write and a single event cover the view
                    // rectangle.
                    this.GetTargetWorksheet().ApplyStyleExtend(this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, modifier);
                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 0x2000000, this.viewrow, this.viewcolumn, this.viewrow2 - this.viewrow + 1, this.viewcolumn2 - this.viewcolumn + 1, false);
                }
                else
                {
                    // Direct-style path: load, assign the lock font, save, for each valid
                    // position.
                    for (int i = this.viewrow; i <= this.viewrow2; i = i + 1)
                    {
                        for (int j = this.viewcolumn; j <= this.viewcolumn2; j = j + 1)
                        {
                            if (this.IsValid(i, j))
                            {
                                this.LoadDirectStyle();
                                this.styleInfo.LockFont = value;
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports a cell type only when one object fills three slots for this style id: the style
        /// record's Editor, which must be an ICellType, its Renderer, and the number-format
        /// record's Formatter. Any mismatch or missing record gives null, so a renderer set alone
        /// through Renderer does not count as a cell type. The CellType setter's range route fills
        /// exactly these three slots with one value.
        /// </summary>
        private ICellType GetCellType(int styleId)
        {
            SpreadWinExtendData extendData;
            if (this.ExtendDataStore.TryGetExtendData(styleId, out extendData))
            {
                StyleExtendData ey = extendData as StyleExtendData;
                ISpreadWinNumberFormatExtendData data2;
                // The conditions short-circuit left to right, so the number-format lookup runs
                // only after the style record passes, and its result is cast to
                // NumberFormatExtendData to reach Formatter.
                if ((((ey != null) && (ey.Editor is ICellType)) && (ey.Editor == ey.Renderer)) && (this.ExtendDataStore.TryGetNumberFormatExtendData(styleId, out data2) && (((NumberFormatExtendData)data2).Formatter == ey.Editor)))
                {
                    return (ey.Editor as ICellType);
                }
            }
            return null;
        }

        /// <summary>
        /// Writes formatter into the number-format record for styleId and moves the current cell
        /// (rowField, columnField) to the id that holds the result. When the stored formatter is
        /// already the same object nothing is written. Otherwise the existing record is cloned, or
        /// a new one made, so the record under the old id is not changed in place.
        /// </summary>
        private void SetFormatterAt(int styleId, IFormatter formatter)
        {
            NumberFormatExtendData ep;
            ISpreadWinNumberFormatExtendData extendData;
            IFormatter current = null;
            if (this.ExtendDataStore.TryGetNumberFormatExtendData(styleId, out extendData))
            {
                ep = extendData as NumberFormatExtendData;
                if (ep != null)
                {
                    current = ep.Formatter;
                }
            }
            // current stays null when there is no record, so setting null on a cell with no
            // number-format record writes nothing.
            if (current != formatter)
            {
                // When the lookup found a record its other fields reach the new record through
                // Clone; otherwise a fresh record starts empty.
                if (extendData != null)
                {
                    ep = extendData.Clone() as NumberFormatExtendData;
                }
                else
                {
                    ep = new NumberFormatExtendData();
                }
                ep.Formatter = formatter;
                // SetFormatter returns the style id that now holds the new record, and ApplyStyleId gets
                // both the old id and the new one.
                this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, styleId, this.ExtendDataStore.SetFormatter(styleId, ep, false), this.GetStyleModel(), this.isGroupStyle, 0x100, false, false, true);
            }
        }

        /// <summary>
        /// Forwards to CellTypeValue, which holds the logic.
        /// </summary>
        [NotifyParentProperty(true), FpDescription("Cell.CellType"), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(DesignTimeCellTypeConverter))]
        public ICellType CellType
        {
            get { return this.CellTypeValue; }
            set { this.CellTypeValue = value; }
        }

        internal virtual ICellType CellTypeValue
        {
            get
            {
                if (this.IsValid(this.viewrow, this.viewcolumn))
                {
                    if (this.useExtendData)
                    {
                        // In extend-data mode the answer comes only from GetCellType, and
                        // styleInfo is not consulted even when that returns null.
                        return this.GetCellType(this.GetStyleId());
                    }
                    this.LoadDirectStyle();
                }
                return this.styleInfo.CellType;
            }
            set
            {
                int num3;
                // In extend-data mode a multi-cell target is handled per cell with up to two id
                // moves and a notification, while any other target uses modifiers over the range.
                // The direct-style path sets styleInfo.CellType per cell.
                if (this.useExtendData)
                {
                    ISheetStyleModel sheetStyleModel = this.GetStyleModel();
                    if (this.IsMultiCell)
                    {
                        for (int i = this.viewrow; i <= this.viewrow2; i = i + 1)
                        {
                            for (num3 = this.viewcolumn; num3 <= this.viewcolumn2; num3 = num3 + 1)
                            {
                                if (this.IsValid(i, num3))
                                {
                                    StyleExtendData an;
                                    ICellType type;
                                    NumberFormatExtendData ep2;
                                    IFormatter formatter;
                                    NumberFormatExtendData ep3;
                                    IFormatter formatter3;
                                    int index = this.GetStyleId();
                                    // When TryGetCellTypeData returns true it supplies the style
                                    // record an and the cell type type used below. When it returns
                                    // false only the number format can still be written, in the
                                    // else-if branch, and no notification is raised.
                                    if (Cell.TryGetCellTypeData(value, index, this.ExtendDataStore, out an, out type))
                                    {
                                        // The formatter goes first, with the last flag false.
                                        // index is then read again so SetExtendData starts from
                                        // the id the cell carries after that move. Example: the
                                        // formatter moves the cell from id 5 to 9, so the style
                                        // record is then stored against 9, not 5.
                                        if (Cell.TryGetNumberFormat(index, value, this.ExtendDataStore, out ep2, out formatter))
                                        {
                                            this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, index, this.ExtendDataStore.SetFormatter(index, ep2, false), sheetStyleModel, this.isGroupStyle, 0x100, false, false, false);
                                            index = this.GetStyleId();
                                            // type is kept for the notification only when it is
                                            // the same object as the formatter just read;
                                            // otherwise null is passed on.
                                            if (type != formatter)
                                            {
                                                type = null;
                                            }
                                        }
                                        // This second move is the one passing true as the last
                                        // argument, and its change constant is 0x4000000 rather
                                        // than 0x100.
                                        this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, index, this.ExtendDataStore.SetExtendData(index, an, false), sheetStyleModel, this.isGroupStyle, 0x4000000, false, false, true);
                                        // NotifyCellTypeChanged runs only in this branch, after
                                        // both moves, with the possibly cleared type and the new
                                        // value.
                                        this.NotifyCellTypeChanged(this.rowField, this.columnField, type, value);
                                    }
                                    else if (Cell.TryGetNumberFormat(index, value, this.ExtendDataStore, out ep3, out formatter3))
                                    {
                                        this.sheetView.Worksheet.ApplyStyleId(this.rowField, this.columnField, index, this.ExtendDataStore.SetFormatter(index, ep3, false), sheetStyleModel, this.isGroupStyle, 0x100, false, false, true);
                                    }
                                }
                            }
                        }
                        return;
                    }
                    // For targets that are not multi-cell, value goes into Editor and Renderer
                    // through one StyleExtendModifier and into the formatter through a
                    // FormatterModifier, which is the arrangement GetCellType later recognizes.
                    Worksheet sheet = this.GetTargetWorksheet();
                    StyleExtendData an2 = new StyleExtendData();
                    an2.Editor = value;
                    an2.Renderer = value;
                    StyleExtendModifier modifier = new StyleExtendModifier(an2, 0x4000000);
                    FormatterModifier modifier2 = new FormatterModifier(value);
                    if (this.sheetView.HasViewIndexes)
                    {
                        for (num3 = this.viewrow; num3 <= this.viewrow2; num3 = num3 + 1)
                        {
                            for (int j = this.viewcolumn; j <= this.viewcolumn2; j = j + 1)
                            {
                                if (this.IsValid(num3, j))
                                {
                                    sheet.ApplyStyleExtend(this.rowField, this.columnField, this.rowField, this.columnField, modifier);
                                    sheet.ApplyStyleFormatter(this.rowField, this.columnField, this.rowField, this.columnField, modifier2);
                                    // Both modifiers are applied before the single change event,
                                    // which is raised with 0x100 rather than the 0x4000000 given
                                    // to the style modifier.
                                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 0x100, this.rowField, this.columnField, 1, 1, false);
                                }
                            }
                        }
                        return;
                    }
                    sheet.ApplyStyleExtend(this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, modifier);
                    sheet.ApplyStyleFormatter(this.viewrow, this.viewcolumn, this.viewrow2, this.viewcolumn2, modifier2);
                    // One range pass for each modifier, then one event covering the view rectangle
                    // with inclusive counts.
                    FireStyleChanged(sheetStyleModel, this.isGroupStyle, 0x100, this.viewrow, this.viewcolumn, this.viewrow2 - this.viewrow + 1, this.viewcolumn2 - this.viewcolumn + 1, false);
                }
                else
                {
                    // Direct-style path: load, assign the cell type, save, for each valid
                    // position.
                    for (num3 = this.viewrow; num3 <= this.viewrow2; num3 = num3 + 1)
                    {
                        for (int k = this.viewcolumn; k <= this.viewcolumn2; k = k + 1)
                        {
                            if (this.IsValid(num3, k))
                            {
                                this.LoadDirectStyle();
                                this.styleInfo.CellType = value;
                                this.SaveDirectStyle();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sparkline of the cell. Unlike the style properties it ignores useExtendData and works
        /// only through the sheet's sparkline container.
        /// </summary>
        [DefaultValue(null), FpDescription("Cell.Sparkline"), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(SparklineConverter)), NotifyParentProperty(true), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Sparkline Sparkline
        {
            get { return this.SparklineValue; }
            set { this.SparklineValue = value; }
        }

        internal virtual Sparkline SparklineValue
        {
            get
            {
                // Returns null for header, footer and corner cells, for grouped data models, for
                // an invalid anchor, or when no sparkline is stored there.
                if (this.CanUseSparklines() && this.IsValid(this.viewrow, this.viewcolumn))
                {
                    ISparkline obj2 = null;
                    ISparklineGroup group = null;
                    // The container is keyed by model coordinates, so the anchor's view row and
                    // column are mapped first. A hit returns a new Sparkline wrapping the group
                    // and the entry, so two reads give two distinct wrapper objects.
                    if (this.sheetView.SparklineContainer.GetSparkline(this.sheetView.GetModelRowFromViewRow(this.viewrow), this.sheetView.GetModelColumnFromViewColumn(this.viewcolumn), out group, out obj2))
                    {
                        return new Sparkline(group, obj2);
                    }
                }
                return null;
            }
            set
            {
                // Nothing happens when CanUseSparklines is false, so header, footer, corner and
                // grouped cells ignore the assignment.
                if (this.CanUseSparklines())
                {
                    int num;
                    int num2;
                    Sparkline sparkline = value;
                    // Formula parsing is suspended only when the container is a
                    // DefaultSparklineContainer, and resumed after the loop on the same test;
                    // another container type gets no bracket.
                    DefaultSparklineContainer sparklineContainer = this.OwningSheetView.SparklineContainer as DefaultSparklineContainer;
                    if (sparklineContainer != null)
                    {
                        sparklineContainer.SuspendFormulaParsing();
                    }
                    for (num = this.viewrow; num <= this.viewrow2; num = num + 1)
                    {
                        for (num2 = this.viewcolumn; num2 <= this.viewcolumn2; num2 = num2 + 1)
                        {
                            if (this.IsValid(num, num2))
                            {
                                // sparkline2 is what the position holds now, read through the
                                // sheet view with the loop's view indices.
                                Sparkline sparkline2 = this.sheetView.GetSparkline(num, num2);
                                if (sparkline2 != null)
                                {
                                    // With an existing sparkline the cases run in order: null
                                    // removes it, and a GroupedSparkline only hands over its
                                    // renderer. The remaining branches compare group and data by
                                    // reference, and when both match nothing changes.
                                    if (sparkline == null)
                                    {
                                        sparkline2.Group.Remove(sparkline2.Data);
                                    }
                                    else if (sparkline is GroupedSparkline)
                                    {
                                        sparkline2.Renderer = sparkline.Renderer;
                                    }
                                    else if ((sparkline2.Group == sparkline.Group) && (sparkline2.Data != sparkline.Data))
                                    {
                                        // Same group, different data: null data just removes the
                                        // entry, otherwise a clone placed at this row and column
                                        // replaces it in the same group, so each cell owns its own
                                        // entry.
                                        if (sparkline.Data == null)
                                        {
                                            sparkline2.Group.Remove(sparkline2.Data);
                                        }
                                        else
                                        {
                                            ISparkline spark = (ISparkline) sparkline.Data.Clone();
                                            spark.Row = num;
                                            spark.Column = num2;
                                            sparkline2.Group.Remove(sparkline2.Data);
                                            sparkline2.Group.Add(spark);
                                        }
                                    }
                                    else if ((sparkline2.Group != sparkline.Group) && (sparkline2.Data != sparkline.Data))
                                    {
                                        // Different group and different data: the old entry always
                                        // leaves its group. With a group on value, the clone
                                        // placed at this position is added to sparkline2.Group.
                                        if (sparkline.Group == null)
                                        {
                                            sparkline2.Group.Remove(sparkline2.Data);
                                        }
                                        else
                                        {
                                            sparkline2.Group.Remove(sparkline2.Data);
                                            ISparkline spark = (ISparkline) sparkline.Data.Clone();
                                            spark.Row = num;
                                            spark.Column = num2;
                                            sparkline2.Group.Add(spark);
                                        }
                                    }
                                    else if ((sparkline2.Group != sparkline.Group) && (sparkline2.Data == sparkline.Data))
                                    {
                                        // The data is shared but the group differs. The old entry
                                        // leaves its group, the copy goes into the new group, and
                                        // the group is added to the container.
                                        if ((sparkline.Group == null) || (sparkline.Data == null))
                                        {
                                            // A missing group or missing data on value leaves the
                                            // position with no sparkline after the removal.
                                            sparkline2.Group.Remove(sparkline2.Data);
                                        }
                                        else
                                        {
                                            ISparkline spark = (ISparkline) sparkline.Data.Clone();
                                            spark.Row = num;
                                            spark.Column = num2;
                                            sparkline2.Group.Remove(sparkline2.Data);
                                            sparkline.Group.Add(spark);
                                            this.sheetView.SparklineContainer.Add(sparkline.Group);
                                        }
                                    }
                                }
                                else if (sparkline != null)
                                {
                                    // An empty position only gains a sparkline when value is
                                    // non-null. A GroupedSparkline gets a new ExcelSparkline at
                                    // this row and column whose range argument is the 1×1 range at
                                    // the anchor (viewrow, viewcolumn), and its group is
                                    // registered with the container.
                                    if (sparkline is GroupedSparkline)
                                    {
                                        sparkline.Group.Add(new ExcelSparkline(num, num2, this.sheetView, new CellRange(this.viewrow, this.viewcolumn, 1, 1), true, true, true));
                                        this.sheetView.SparklineContainer.Add(sparkline.Group);
                                    }
                                    else if ((sparkline.Data != null) && (sparkline.Group != null))
                                    {
                                        ISparkline spark;
                                        ExcelSparkline data = sparkline.Data as ExcelSparkline;
                                        if (data != null)
                                        {
                                            spark = data.CloneRelocated(num, num2);
                                        }
                                        else
                                        {
                                            spark = (ISparkline) sparkline.Data.Clone();
                                        }
                                        spark.Row = num;
                                        spark.Column = num2;
                                        sparkline.Group.Add(spark);
                                        // This Add runs once for each filled position, always with
                                        // the same group object.
                                        this.sheetView.SparklineContainer.Add(sparkline.Group);
                                    }
                                }
                            }
                        }
                    }
                    // Resumes parsing on the same container that was suspended before the loop.
                    if (sparklineContainer != null)
                    {
                        sparklineContainer.ResumeFormulaParsing();
                    }
                }
            }
        }

        /// <summary>
        /// Sparklines apply only to data cells: row header, column header, column footer and sheet
        /// corner cells are excluded. So are sheet views without a sparkline container or data
        /// model, and data models that implement IGroupSupport.
        /// </summary>
        private bool CanUseSparklines()
        {
            return ((((!this.rowheader && !this.columnheader) && (!this.columnFooter && !this.sheetCorner)) && (this.OwningSheetView.SparklineContainer != null)) && ((this.OwningSheetView != null) && (this.OwningSheetView.DataModel != null)) && !(this.OwningSheetView.DataModel is IGroupSupport));
        }

        /// <summary>
        /// Groups the sparkline at (row, column) with this cell's sparkline; nothing happens when
        /// this cell has none. The target is a 1×1 range, and this cell's view position is passed
        /// as the anchor.
        /// </summary>
        public void GroupSparkline(int row, int column)
        {
            Sparkline sparkline = this.Sparkline;
            // The sparkline lookup runs first, so a cell without a sparkline returns quietly even
            // for a bad index. ValidateCellIndex throws rather than returning false, so only the
            // null test can skip the call.
            if ((sparkline != null) && this.ValidateCellIndex(row, column))
            {
                this.OwningSheetView.GroupSparklinesAtCell(new CellRange[] { new CellRange(row, column, 1, 1) }, this.viewrow, this.viewcolumn);
            }
        }

        /// <summary>
        /// Checks row and column against the area this Cell belongs to and throws
        /// IndexOutOfRangeException, with the valid upper bound in the message, on the first
        /// failure; otherwise it returns true.
        /// </summary>
        private bool ValidateCellIndex(int row, int column)
        {
            // Data-area rows must be below sheetView.RowCount; column header, corner and footer
            // cells skip this bound and meet their own below. Example: with RowCount 10, row 10
            // throws and the message shows 9 as the largest valid index.
            if ((row < 0) || (((!this.columnheader && (row >= this.sheetView.RowCount)) && !this.sheetCorner) && !this.columnFooter))
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this.sheetView.RowCount - 1).ToString()));
            }
            // Columns are checked against sheetView.ColumnCount unless the cell is in the row
            // header or the corner.
            if ((column < 0) || ((!this.rowheader && (column >= this.sheetView.ColumnCount)) && !this.sheetCorner))
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this.sheetView.ColumnCount - 1).ToString()));
            }
            // Column header cells bound the row by ColumnHeader.RowCount.
            if ((row < 0) || (this.columnheader && (row >= this.sheetView.ColumnHeader.RowCount)))
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this.sheetView.ColumnHeader.RowCount - 1).ToString()));
            }
            // Row header cells bound the column by RowHeader.ColumnCount.
            if ((column < 0) || (this.rowheader && (column >= this.sheetView.RowHeader.ColumnCount)))
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this.sheetView.RowHeader.ColumnCount - 1).ToString()));
            }
            // Footer cells bound the row by ColumnFooter.RowCount.
            if ((row < 0) || (this.columnFooter && (row >= this.sheetView.ColumnFooter.RowCount)))
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this.sheetView.ColumnFooter.RowCount - 1).ToString()));
            }
            // Corner cells are bounded in both directions by the SheetCorner row and column
            // counts.
            if ((row < 0) || (this.sheetCorner && (row >= this.sheetView.SheetCorner.RowCount)))
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this.sheetView.SheetCorner.RowCount - 1).ToString()));
            }
            if ((column < 0) || (this.sheetCorner && (column >= this.sheetView.SheetCorner.ColumnCount)))
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this.sheetView.SheetCorner.ColumnCount - 1).ToString()));
            }
            return true;
        }

        /// <summary>
        /// Passes cellRange straight through with this cell's view position as the anchor. Unlike
        /// the other overload it neither requires a sparkline at this cell nor validates the range.
        /// </summary>
        public void GroupSparkline(CellRange cellRange)
        {
            this.OwningSheetView.GroupSparklinesAtCell(new CellRange[] { cellRange }, this.viewrow, this.viewcolumn);
        }
    }
}
