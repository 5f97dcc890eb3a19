/*
 * Resets style properties and clears contents for the block of cells this object addresses, rows
 * viewrow to viewrow2 by columns viewcolumn to viewcolumn2, skipping positions where IsValid is
 * false. Public Reset methods forward to internal virtual workers, and each worker picks a storage
 * path from useExtendData. In one path, ExtendDataStore yields a new style index that
 * SetEditableCellStyle installs in place of the old one. In the other, styleInfo is changed
 * between LoadDirectStyle and SaveDirectStyle. Content resets assign null to Formula, Tag, Note,
 * Text and Value, and ClearCellData pairs a full style clear with them.
 */
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Win;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
using FarPoint.Win;
using System.Drawing.Design;
using System.ComponentModel.Design;
using Excel = FarPoint.Excel;

namespace FarPoint.Win.Spread 
{
    /// <summary>
    /// This class represents a cell in a Spread worksheet view.
    /// </summary>
    public partial class Cell
    {
        /// <summary>
        /// Clears cell padding over the block. In the extended-data path a cell is rewritten only
        /// when its stored style is a CellStyleInfo that reports padding; otherwise the cell is
        /// left as it is.
        /// </summary>
        internal virtual void ResetCellPadding2()
        {
            // useExtendData selects between the shared extended-style store and the per-cell
            // direct style; both branches make the same reset, but through different storage.
            if (useExtendData)
            {
                // Both bounds are inclusive: viewrow 3 and viewrow2 5 visit rows 3, 4 and 5, while
                // a viewrow2 below viewrow runs no iteration at all.
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        // Positions outside the valid area are skipped silently instead of raising
                        // an error.
                        if (IsValid(row, column))
                        {
                            SpreadWinExtendData wholeData;
                            // The current style index is both the key for the lookup and the old
                            // index reported to SetEditableCellStyle.
                            int defStyleIndex = GetStyleId();
                            // When no extended data exists under this index, there is nothing to
                            // remove and the cell is not written.
                            if (ExtendDataStore.TryGetExtendData(defStyleIndex, out wholeData))
                            {
                                CellStyleInfo ws = wholeData as CellStyleInfo;
                                // The as-cast gives null for extended data of another type, which
                                // also skips the write.
                                if (ws != null && ws.HasCellPadding())
                                {
                                    // The reset is made on the object returned by CloneInternal,
                                    // not on the instance read from the store; ResetExtendData
                                    // then receives that object and returns the style index that
                                    // replaces defStyleIndex.
                                    ws = ws.CloneInternal() as CellStyleInfo;
                                    SetCellPadding(null);
                                    ws.ResetCellPadding();
                                    // The integer argument differs between the lookup-based resets
                                    // (padding, lock colors, lock font, IME modes), while the
                                    // resets that need no prior lookup pass -1 in this position.
                                    sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                        ExtendDataStore.ResetExtendData(defStyleIndex, ws, false), GetStyleModel(), forceRefresh,
                                        262144, false, false, true);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            // The reset sits between LoadDirectStyle and SaveDirectStyle, the same
                            // bracket used by every direct-style reset in this class, so styleInfo
                            // is loaded before it is changed and saved after.
                            LoadDirectStyle();
                            styleInfo.ResetCellPadding();
                            SaveDirectStyle();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resets the cell to the sheet's default <see cref="P:FarPoint.Win.Spread.Cell.BackColor" />.
        /// </summary>
        public void ResetBackColor()
        {
            ResetBackColorInternal();
        }

        /// <summary>
        /// Unlike the padding, lock and IME resets, this path calls ExtendDataStore.ResetBackColor
        /// without first checking that a back color is set, so the worksheet call runs for each
        /// valid cell.
        /// </summary>
        internal virtual void ResetBackColorInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int defStyleIndex = GetStyleId();
                            // ResetBackColor on the store computes the new style index from the
                            // current one; that index is evaluated before SetEditableCellStyle
                            // runs, since arguments are evaluated first.
                            sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                ExtendDataStore.ResetBackColor(defStyleIndex, false), GetStyleModel(), forceRefresh, -1, false, false, true);
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the lock background color of the cell to the value of the
        /// sheet's <see cref="P:FarPoint.Win.Spread.SheetView.LockBackColor" />
        /// property.
        /// </summary>
        public void ResetLockBackColor()
        {
            ResetLockBackColorInternal();
        }

        /// <summary>
        /// Same shape as the padding reset: extended data is rewritten only when the stored
        /// CellStyleInfo reports a lock back color.
        /// </summary>
        internal virtual void ResetLockBackColorInternal()
        {
                        if (useExtendData)
                        {
                            for (int row = this.viewrow; row <= this.viewrow2; row++)
                            {
                                for (int column = this.viewcolumn; column <= this.viewcolumn2; column++)
                                {
                                    if (this.IsValid(row, column))
                                    {
                                        SpreadWinExtendData wholeData;
                                        int defStyleIndex = this.GetStyleId();
                                        if (ExtendDataStore.TryGetExtendData(defStyleIndex, out wholeData))
                                        {
                                            CellStyleInfo ws = wholeData as CellStyleInfo;
                                            // When HasLockBackColor is false there is nothing to
                                            // reset, so SetEditableCellStyle is not called for
                                            // that cell.
                                            if (ws != null && ws.HasLockBackColor())
                                            {
                                                ws = ws.CloneInternal() as CellStyleInfo;
                                                ws.ResetLockBackColor();
                                                // The new index from ResetExtendData exists before
                                                // the worksheet receives it, because C# evaluates
                                                // the arguments before the call.
                                                sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex, ExtendDataStore.ResetExtendData(defStyleIndex, ws, false),
                                                    GetStyleModel(), forceRefresh, 8388608, false, false, true);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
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
        }

        /// <summary>
        /// Resets the lock foreground color of the cell to the value of the
        /// sheet's <see cref="P:FarPoint.Win.Spread.SheetView.LockForeColor" />
        /// property.
        /// </summary>
        public void ResetLockForeColor()
        {
            ResetLockForeColorInternal();
        }

        /// <summary>
        /// Conditional rewrite again: a cell is written only when its extended style is a
        /// CellStyleInfo holding a lock fore color.
        /// </summary>
        internal virtual void ResetLockForeColorInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            SpreadWinExtendData wholeData;
                            int defStyleIndex = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(defStyleIndex, out wholeData))
                            {
                                CellStyleInfo afs = wholeData as CellStyleInfo;
                                if (afs != null && afs.HasLockForeColor())
                                {
                                    afs = afs.CloneInternal() as CellStyleInfo;
                                    afs.ResetLockForeColor();
                                    sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                        ExtendDataStore.ResetExtendData(defStyleIndex, afs, false),
                                        GetStyleModel(), forceRefresh, 16777216, false, false, true);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the lock font of the cell to the value of the sheet's
        /// <see cref="P:FarPoint.Win.Spread.SheetView.LockFont" />
        /// property.
        /// </summary>
        public void ResetLockFont()
        {
            ResetLockFontInternal();
        }

        /// <summary>
        /// A cell whose extended style has no lock font, or that has no extended data at all, is
        /// left untouched.
        /// </summary>
        internal virtual void ResetLockFontInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            SpreadWinExtendData wholeData;
                            int defStyleIndex = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(defStyleIndex, out wholeData))
                            {
                                CellStyleInfo afs = wholeData as CellStyleInfo;
                                if (afs != null && afs.HasLockFont())
                                {
                                    afs = afs.CloneInternal() as CellStyleInfo;
                                    afs.ResetLockFont();
                                    sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                        ExtendDataStore.ResetExtendData(defStyleIndex, afs, false),
                                        GetStyleModel(), forceRefresh, 33554432, false, false, true);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the cell to the sheet's <see cref="P:FarPoint.Win.Spread.SheetView.ImeMode" />.
        /// </summary>
        public void ResetImeMode()
        {
            ResetImeModeInternal();
        }

        /// <summary>
        /// The IME mode reset follows the lookup, check and rewrite sequence used for the lock
        /// properties.
        /// </summary>
        internal virtual void ResetImeModeInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            SpreadWinExtendData wholeData;
                            int defStyleIndex = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(defStyleIndex, out wholeData))
                            {
                                CellStyleInfo afs = wholeData as CellStyleInfo;
                                if (afs != null && afs.HasImeMode())
                                {
                                    afs = afs.CloneInternal() as CellStyleInfo;
                                    afs.ResetImeMode();
                                    sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                        ExtendDataStore.ResetExtendData(defStyleIndex, afs, false),
                                        GetStyleModel(), forceRefresh, 1048576, false, false, true);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the cell to the sheet's <see cref="P:FarPoint.Win.Spread.SheetView.ImeSentenceMode" />.
        /// </summary>
        public void ResetImeSentenceMode()
        {
            ResetImeSentenceModeInternal();
        }

        /// <summary>
        /// The IME sentence mode reset uses the same conditional rewrite, and the cell is written
        /// only when HasImeSentenceMode is true.
        /// </summary>
        internal virtual void ResetImeSentenceModeInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            SpreadWinExtendData wholeData;
                            int defStyleIndex = GetStyleId();
                            if (ExtendDataStore.TryGetExtendData(defStyleIndex, out wholeData))
                            {
                                CellStyleInfo afs = wholeData as CellStyleInfo;
                                if (afs != null && afs.HasImeSentenceMode())
                                {
                                    afs = afs.CloneInternal() as CellStyleInfo;
                                    afs.ResetImeSentenceMode();
                                    sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                        ExtendDataStore.ResetExtendData(defStyleIndex, afs, false),
                                        GetStyleModel(), forceRefresh, 2097152, false, false, true);
                                }
                            }

                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the cell to the sheet's foreground color
        /// (<see cref="P:FarPoint.Win.Spread.SheetView.ForeColor" />).
        /// </summary>
        public void ResetForeColor()
        {
            ResetForeColorInternal();
        }

        /// <summary>
        /// Unconditional path like the back color reset: ExtendDataStore.ResetForeColor computes
        /// the index without a preceding TryGetExtendData.
        /// </summary>
        internal virtual void ResetForeColorInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int defStyleIndex = GetStyleId();
                            sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                ExtendDataStore.ResetForeColor(defStyleIndex, false), GetStyleModel(), forceRefresh, -1, false, false, true);
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the cell to the sheet's <see cref="P:FarPoint.Win.Spread.SheetView.Border" />.
        /// </summary>
        public void ResetBorder()
        {
            ResetBorderInternal();
        }

        /// <summary>
        /// The border reset is unconditional in the extended path, so SetEditableCellStyle runs for
        /// each valid cell.
        /// </summary>
        internal virtual void ResetBorderInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int defStyleIndex = GetStyleId();
                            sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                ExtendDataStore.ResetBorder(defStyleIndex, false), GetStyleModel(), forceRefresh, -1, false, false, true);
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the cell to the default <see cref="FarPoint.Win.Spread.CellType.GeneralCellType" />.
        /// If the cell has an associated <see cref="P:FarPoint.Win.Spread.Cell.Formatter" /> object
        /// installed, the <see cref="P:FarPoint.Win.Spread.Cell.Formatter" /> is also removed.
        /// </summary>
        public void ResetCellType()
        {
            ResetCellTypeInternal();
        }

        /// <summary>
        /// Resets the editor and renderer, then the formatter. In the extended path the two steps
        /// chain: when an editor or renderer is present, the first SetEditableCellStyle call
        /// installs an intermediate style and defStyleIndex moves to it, so the formatter reset
        /// starts from a style without editor and renderer. For example, index 7 holding a renderer
        /// might become 9 after the first call, and ResetFormatter then works from 9 instead of 7.
        /// </summary>
        internal virtual void ResetCellTypeInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            SpreadWinExtendData wholeData;
                            int defStyleIndex = GetStyleId();
                            // When TryGetExtendData fails, neither step runs, so the formatter is
                            // not reset for that cell either.
                            if (ExtendDataStore.TryGetExtendData(defStyleIndex, out wholeData))
                            {
                                CellStyleInfo ws = wholeData as CellStyleInfo;
                                // Either an editor or a renderer is enough to trigger the first
                                // step; both are then reset together.
                                if (ws != null && (ws.HasEditor() || ws.HasRenderer()))
                                {
                                    ws = ws.CloneInternal() as CellStyleInfo;
                                    ws.ResetEditor();
                                    ws.ResetRenderer();
                                    int tempDefStyle = ExtendDataStore.ResetExtendData(defStyleIndex, ws, false);
                                    // This intermediate call and the formatter call below differ
                                    // in their last two boolean arguments, so merging them changes
                                    // what SetEditableCellStyle is told.
                                    sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex, 
                                        tempDefStyle, GetStyleModel(), forceRefresh,
                                        -1, false, false, false);
                                    // Moving the index makes the formatter reset build on the
                                    // style just installed rather than on the original one.
                                    defStyleIndex = tempDefStyle;
                                }
                                // Runs whether or not the editor and renderer step ran, as long as
                                // extended data was found.
                                sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                    ExtendDataStore.ResetFormatter(defStyleIndex, false), GetStyleModel(), forceRefresh, -1, false, true, true);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            LoadDirectStyle();
                            // In the direct path a single ResetCellType call on styleInfo covers
                            // the whole cell type.
                            styleInfo.ResetCellType();
                            SaveDirectStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the cell to the sheet's <see cref="P:FarPoint.Win.Spread.SheetView.Locked" />.
        /// </summary>
        public void ResetLocked()
        {
            ResetLockedInternal();
        }

        /// <summary>
        /// The locked reset has an unconditional extended path, like the color, border and font
        /// resets.
        /// </summary>
        internal virtual void ResetLockedInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int defStyleIndex = GetStyleId();
                            sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                ExtendDataStore.ResetLocked(defStyleIndex, false), GetStyleModel(), forceRefresh, -1, false, false, true);
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the formula associated with the cells in this range.
        /// </summary>
        public void ResetFormula()
        {
            // The array-formula route needs three things: a WorksheetDataModel, Excel-compatible
            // saving as reported by SupportsExcelSave with NoFlagsSet, and no mapped rows or
            // columns. If any of these fails, the Formula property is set to null instead.
            ISheetDataModel dataModel = GetDataModel();
            bool bPurgeFormula = sheetView.SupportsExcelSave(Excel.ExcelSaveFlags.NoFlagsSet);
            bool hasFrozenTrailingColumn = sheetView.HasFrozenTrailingColumn;
            if ((dataModel is WorksheetDataModel) && bPurgeFormula &&
                (!sheetView.HasMappedColumn && !sheetView.HasMappedRow))
            {
                // A null formula is written over the whole view rectangle in one call rather than
                // cell by cell.
                sheetView.SetArrayFormulaRange(viewrow, viewcolumn, viewrow2, viewcolumn2, null, false);
            }
            else
            {
                Formula = null;
            }
        }

        /// <summary>
        /// Resets the user-defined data associated with the
        /// <see cref="FarPoint.Win.Spread.Cell" />, to a null reference.
        /// </summary>
        public void ResetTag()
        {
            Tag = null;
        }

        /// <summary>
        /// Resets the associated note to a null reference.
        /// </summary>
        public void ResetNote()
        {
            Note = null;
        }

        /// <summary>
        /// Resets the cell's text to a null reference.
        /// </summary>
        public void ResetText()
        {
            Text = null;
        }

        /// <summary>
        /// Resets the value associated with the cell to a null reference.
        /// </summary>
        public void ResetValue()
        {
            Value = null;
        }

        /// <summary>
        /// Resets the cell to the sheet's <see cref="P:FarPoint.Win.Spread.SheetView.Font" />.
        /// </summary>
        public void ResetFont()
        {
            ResetFontInternal();
        }

        /// <summary>
        /// The font reset is unconditional in the extended path, and ExtendDataStore.ResetFont
        /// supplies the replacement index.
        /// </summary>
        internal virtual void ResetFontInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int defStyleIndex = GetStyleId();
                            sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                ExtendDataStore.ResetFont(defStyleIndex, false), GetStyleModel(), forceRefresh, -1, false, false, true);
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the cell to the default alignment (<see cref="P:System.Drawing.StringAlignment.Near" />).
        /// </summary>
        public void ResetHorizontalAlignment()
        {
            ResetHorizontalAlignmentInternal();
        }

        /// <summary>
        /// ResetAlignment is given AlignmentAttributes.Horz, so only the horizontal part is reset;
        /// the vertical counterpart below passes Vert to the same store method.
        /// </summary>
        internal virtual void ResetHorizontalAlignmentInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int defStyleIndex = GetStyleId();
                            sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                ExtendDataStore.ResetAlignment(defStyleIndex, AlignmentAttributes.Horz, false), GetStyleModel(), forceRefresh, -1, false, false, true);
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Resets the cell to the default alignment (<see cref="P:System.Drawing.StringAlignment.Near" />).
        /// </summary>
        public void ResetVerticalAlignment()
        {
            ResetVerticalAlignmentInternal();
        }

        /// <summary>
        /// The store call here passes AlignmentAttributes.Vert, leaving horizontal alignment as it
        /// was.
        /// </summary>
        internal virtual void ResetVerticalAlignmentInternal()
        {
            if (useExtendData)
            {
                for (int row = viewrow; row <= viewrow2; row++)
                {
                    for (int column = viewcolumn; column <= viewcolumn2; column++)
                    {
                        if (IsValid(row, column))
                        {
                            int defStyleIndex = GetStyleId();
                            sheetView.Worksheet.SetEditableCellStyle(rowField, columnField, defStyleIndex,
                                ExtendDataStore.ResetAlignment(defStyleIndex, AlignmentAttributes.Vert, false), GetStyleModel(), forceRefresh, -1, false, false, true);
                        }
                    }
                }
            }
            else
            {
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
        }

        /// <summary>
        /// Assigns an empty string, whereas ResetFormula assigns null or goes through
        /// SetArrayFormulaRange; check how the Formula setter treats each before swapping one for
        /// the other.
        /// </summary>
        internal void ClearFormula()
        {
            Formula = "";
        }

        /// <summary>
        /// Clears style and contents for each valid cell in the block. Extended data is cleared by
        /// emptying styleFormat and calling ClearStyleformat on the worksheet style model, and the
        /// direct path calls styleInfo.Reset and saves. The formula, text, value, note and tag
        /// resets are called afterwards.
        /// </summary>
        internal void ClearCellData()
        {
            ISheetStyleModel sheetStyleModel = GetStyleModel();
            // With forceRefresh the model is cast to GroupStyleModel and its Target is used, and a
            // model of another type makes that cast throw InvalidCastException. Without
            // forceRefresh the model is used directly, and the as-cast gives null if it is not a
            // WorksheetStyleModel.
            WorksheetStyleModel worksheetStyleModel = forceRefresh ?
                ((GroupStyleModel)sheetStyleModel).Target as WorksheetStyleModel : sheetStyleModel as WorksheetStyleModel;
            for (int row = viewrow; row <= viewrow2; row++)
            {
                for (int column = viewcolumn; column <= viewcolumn2; column++)
                {
                    if (IsValid(row, column))
                    {
                        if (useExtendData)
                        {
                            // Loop indices serve as model coordinates unchanged unless the group
                            // model is in use.
                            int modelRow = row;
                            int modelCol = column;
                            if (forceRefresh)
                            {
                                // TransferToModelCoordinates rewrites modelRow and modelCol in
                                // place through ref, mapping them into the target model's
                                // coordinates.
                                sheetView.Worksheet.TransferToModelCoordinates(ref modelRow, ref modelCol, sheetStyleModel as GroupStyleModel);
                            }
                            // The cached styleFormat on this object is set to StyleFormat.Empty
                            // alongside clearing the model entry.
                            this.styleFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;
                            worksheetStyleModel.ClearStyleformat(modelRow, modelCol);
                        }
                        else
                        {
                            // Reset clears all of styleInfo, and SaveDirectStyle then stores the
                            // cleared style.
                            styleInfo.Reset();
                            SaveDirectStyle();
                        }
                        // The content resets follow the style clear; each is a public method of
                        // this object acting on its own range.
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
        /// Returns a reference to a <see cref="Validation"/> Object that allows its owner to change objects' properties.
        /// </summary>
        /// <returns>The <see cref="Validation"/> associated with the range.</returns>
        [Browsable(false)]
        public GrapeCity.Spreadsheet.IValidation Validation
        {
            get
            {
                // A range is built only once and only for body cells. Row header, column header,
                // sheet corner and column footer objects get null, as does a block whose top-left
                // position fails IsValid.
                if (range == null && !rowheader && !columnheader && !sheetCorner &&
                    !columnFooter && IsValid(viewrow, viewcolumn))
                {
                    // The range keeps the view block's size but starts at rowField and
                    // columnField: with rowField 10, viewrow 2 and viewrow2 4, rows 10 through 12
                    // are covered.
                    range = GetStyleRange(rowField, columnField,
                        rowField + viewrow2 - viewrow, columnField + viewcolumn2 - viewcolumn);
                }
                // The null-conditional operator returns null when no range was built.
                return range?.Validation;
            }
        }

        /// <summary>
        /// Flags are tested in a fixed order, so the first set flag wins. The sheet corner yields
        /// null, and the as-casts give null for a header or footer that is not a Worksheet. With no
        /// flag set, the main worksheet is returned.
        /// </summary>
        private GrapeCity.Spreadsheet.Worksheet GetTargetWorksheet()
        {
            if (rowheader) return sheetView.Worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
            if (columnheader) return sheetView.Worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
            if (sheetCorner) return null;
            if (columnFooter) return sheetView.Worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
            return sheetView.Worksheet;
        }
    }
}
