/*
 * Connects an Excel import and export engine to Spread sheets: it sends drawing anchors to
 * handlers by anchor kind, copies range-group summary options to and from a SheetView, and exposes
 * the control's font and shape-engine flag. StyleFactory turns an Excel number format into a
 * StyleInfo by running ExcelFormatConverter with itself as the IFormattedValueWriter, so the
 * writer callbacks set the cell type and format string on the style passed as target. The
 * optimized-import members pass packed row counts, rows and finishing ranges to the sheet's
 * ExcelData, using _k for formats and _l for formulas. StopImportFormula hands _l to _c and then
 * sets both to null, so it has to come after the formula rows are loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using System.Windows.Forms;
using System.Globalization;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread.Model;
using System.Resources;
using FarPoint.Win.Chart;
using System.Collections;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    #region JalneFenRead interface :
    internal static ResourceManager resourceManager = null;
    #endregion

    internal static string NameSheetSeparator = "_xxxSheet";
    internal static double RowEmuFactor = 96d;
    internal static double ColumnEmuFactor = 96d;
    /// <summary>
    /// Static, so a single list is shared by every SpreadExcelBridge instance rather than kept per
    /// bridge.
    /// </summary>
    private static List<DefaultSheetDataModel.NameKey> noteEntries = new List<DefaultSheetDataModel.NameKey>();

    /// <summary>
    /// Picks the handler from the anchor's runtime type, testing absolute, then one-cell, then
    /// two-cell anchors, and returns that handler's result.
    /// </summary>
    public bool ExcelSetShape(short sheet, CT_OfficeStyleSheet theme, object anchor, List<Blip> imageList, System.Collections.Hashtable shapeIndex)
    {
        if (anchor is CT_AbsoluteAnchor)
        {
            return ProcessAbsoluteAnchor(sheet, theme, (CT_AbsoluteAnchor)anchor, imageList, shapeIndex);
        }
        else if (anchor is CT_OneCellAnchor)
        {
            return ProcessOneCellAnchor(sheet, theme, (CT_OneCellAnchor)anchor, imageList, shapeIndex);
        }
        else if (anchor is CT_TwoCellAnchor)
        {
            return ProcessTwoCellAnchor(sheet, theme, (CT_TwoCellAnchor)anchor, imageList, shapeIndex);
        }
        else
        {
            // Reached for any other anchor type and for a null anchor, because the is tests are
            // false on null.
            return false;
        }
    }

    /// <summary>
    /// Copies both flags onto the sheet that GetSheet returns, and always reports success.
    /// </summary>
    public bool ExcelSetRangeGroupButton(short sheet, bool rangeSummaryRowBelow, bool rangeSummaryColumnRight)
    {
        SheetView sv = GetSheet(sheet);
        sv.RangeGroupSummaryRowBelow = rangeSummaryRowBelow;
        sv.RangeGroupSummaryColumnRight = rangeSummaryColumnRight;
        return true;
    }

    /// <summary>
    /// Both out values are read from the sheet in every case, and the return value is true when at
    /// least one flag differs from true.
    /// </summary>
    public bool ExcelGetRangeGroupOption(short sheet, out bool rangeSummaryRowBelow, out bool rangeSummaryColumnRight)
    {
        SheetView sv = GetSheet(sheet);
        rangeSummaryRowBelow = sv.RangeGroupSummaryRowBelow;
        rangeSummaryColumnRight = sv.RangeGroupSummaryColumnRight;
        // For example, summary rows below (true) with summary columns on the left (false) returns
        // true, while true and true returns false.
        return !rangeSummaryRowBelow || !rangeSummaryColumnRight;
    }

    /// <summary>
    /// Returns null when no Spread control is attached, so callers must handle a missing font.
    /// </summary>
    public Font ExcelGetSpreadFont()
    {
        if (this.spreadControl != null )
        {
            return this.spreadControl.Font;
        }
        return null;
    }

    /// <summary>
    /// Evaluates to false when no control is attached, instead of dereferencing a null control.
    /// </summary>
    public bool EnhancedShapeEngine { get { return this.spreadControl!=null && this.spreadControl.Features.EnhancedShapeEngine; } }

    /// <summary>
    /// Holds a cell position and its NoteStyle, all set once in the constructor and exposed only
    /// through getters.
    /// </summary>
    private class NoteEntry
    {
        private int row;
        private int column;
        private NoteStyle noteStyle;

        public int Row
        {
            get { return this.row; }
        }

        public int Column
        {
            get { return this.column; }
        }

        public NoteStyle NoteStyle
        {
            get { return this.noteStyle; }
        }

        public NoteEntry(int row, int column, NoteStyle noteStyle)
        {
            this.row = row;
            this.column = column;
            this.noteStyle = noteStyle;
        }
    }

    /// <summary>
    /// Groups formula text, its CalcError and the warnings into public fields that callers may
    /// reassign.
    /// </summary>
    internal class FormulaResult
    {
        public string text;
        public CalcError error;
        public ExcelWarningList warnings;

        public FormulaResult(string text, CalcError error, ExcelWarningList warnings)
        {
            this.text = text;
            this.error = error;
            this.warnings = warnings;
        }
    }

    /// <summary>
    /// The constructor copies its seven arguments straight into public fields with no validation or
    /// change.
    /// </summary>
    private class FormatEntry
    {
        public short firstIndex;
        public short lastIndex;
        public short level;
        public int count;
        public bool hidden;
        public byte flags;
        public bool locked;

        public FormatEntry(short firstIndex, short lastIndex, short level, int count, bool hidden, byte flags, bool locked)
        {
            this.firstIndex = firstIndex;
            this.lastIndex = lastIndex;
            this.level = level;
            this.count = count;
            this.hidden = hidden;
            this.flags = flags;
            this.locked = locked;
        }
    }

    /// <summary>
    /// Row, column, span and count start at -1, while offsets and size start at 0, until a setter
    /// assigns them; the setters accept any value.
    /// </summary>
    private class CellAnchor
    {
        private int rowValue = -1;
        private int columnValue = -1;
        private float offsetX;
        private float offsetY;
        private int spanValue = -1;
        private int countValue = -1;
        private float widthValue;
        private float heightValue;

        public int Row
        {
            get { return this.rowValue; }
            set { this.rowValue = value; }
        }

        public int Column
        {
            get { return this.columnValue; }
            set { this.columnValue = value; }
        }

        public float OffsetX
        {
            get { return this.offsetX; }
            set { this.offsetX = value; }
        }

        public float OffsetY
        {
            get { return this.offsetY; }
            set { this.offsetY = value; }
        }

        public int Span
        {
            get { return this.spanValue; }
            set { this.spanValue = value; }
        }

        public int Count
        {
            get { return this.countValue; }
            set { this.countValue = value; }
        }

        public float Width
        {
            get { return this.widthValue; }
            set { this.widthValue = value; }
        }

        public float Height
        {
            get { return this.heightValue; }
            set { this.heightValue = value; }
        }

        public CellAnchor()
        {
        }
    }

    /// <summary>
    /// Implements IFormattedValueWriter so the converter can write into a StyleInfo given as
    /// target; the private constructor leaves defaultFactory as the only instance.
    /// </summary>
    internal class StyleFactory : IFormattedValueWriter
    {
        private static StyleFactory defaultFactory = new StyleFactory();

        /// <summary>
        /// formatId is narrowed to short without a range check, so in the default unchecked context
        /// 40000 becomes -25536; the converter runs with defaultFactory as writer and no warning
        /// list, and the style is returned after m_f.
        /// </summary>
        public static StyleInfo CreateStyle(int formatId, string format, bool isDefault)
        {
            StyleInfo style = new StyleInfo();
            ExcelXFormat xFormat = new ExcelXFormat();
            xFormat.FormatID = (short)formatId;
            xFormat.Format = format;
            ExcelFormatConverter converter = new ExcelFormatConverter(defaultFactory, (ExcelWarningList)null);
            converter.m_f(xFormat, style, isDefault);
            return style;
        }

        private StyleFactory()
        {
        }

        /// <summary>
        /// Requires the style's CellType to already be a GeneralCellType, otherwise the cast
        /// throws.
        /// </summary>
        void IFormattedValueWriter.WriteFormattedSimple(string format, object target, bool isDateTime)
        {
            StyleInfo style = (StyleInfo)target;
            ((GeneralCellType)style.CellType).SetFormatString(format, isDateTime);
        }

        /// <summary>
        /// Forwards to WriteFormatted with negativeRed set to false.
        /// </summary>
        void IFormattedValueWriter.WriteFormattedDefault(string format, IFormatProvider provider, object target)
        {
            ((IFormattedValueWriter)this).WriteFormatted(format, provider, target, false);
        }

        /// <summary>
        /// The provider's type picks the branch: date info marks the format as date/time, number
        /// info marks it as non-date and also applies negativeRed.
        /// </summary>
        void IFormattedValueWriter.WriteFormatted(string format, IFormatProvider provider, object target, bool negativeRed)
        {
            StyleInfo style = (StyleInfo)target;
            // This branch and the number branch cast CellType to GeneralCellType without checking,
            // unlike the last branch.
            if (provider is DateTimeFormatInfo)
            {
                ((GeneralCellType)style.CellType).DateTimeFormat = (DateTimeFormatInfo)provider;
                ((GeneralCellType)style.CellType).SetFormatString(format, true);
                return;
            }
            if (provider is NumberFormatInfo)
            {
                ((GeneralCellType)style.CellType).NumberFormat = (NumberFormatInfo)provider;
                ((GeneralCellType)style.CellType).SetFormatString(format, false);
                ((GeneralCellType)style.CellType).NegativeRed = negativeRed;
                return;
            }
            // A null or other provider type only sets the format string, and only when the cell
            // type is already a GeneralCellType; otherwise nothing changes.
            if (style.CellType is GeneralCellType)
            {
                ((GeneralCellType)style.CellType).SetFormatString(format, false);
            }
        }

        /// <summary>
        /// Values 0 to 7 and 11 give a GeneralCellType, 8 gives a TextCellType and 9 gives a
        /// MaskCellType; any other value, such as 10, leaves cellType null, and that null is still
        /// assigned to the style.
        /// </summary>
        void IFormattedValueWriter.WriteTyped(FormatType formatType, object target)
        {
            ICellType cellType = null;
            switch (formatType)
            {
                case (FormatType)0:
                case (FormatType)1:
                case (FormatType)2:
                case (FormatType)3:
                case (FormatType)4:
                case (FormatType)5:
                case (FormatType)6:
                case (FormatType)7:
                case (FormatType)11:
                    cellType = new GeneralCellType();
                    break;
                case (FormatType)8:
                    cellType = new TextCellType();
                    break;
                case (FormatType)9:
                    cellType = new MaskCellType();
                    break;
            }
            ((StyleInfo)target).CellType = cellType;
        }
    }

    /// <summary>
    /// Keeps one comparison in a static field shared by every caller; it is null until something
    /// assigns it.
    /// </summary>
    private static class ConditionalSortHolder
    {
        public static Comparison<ConditionalFormatting> sortComparison;
    }

    internal enum ExcelFormatVersion : int
    {
        Default2 = 0,
        Custom = 1,
    }
}

internal partial class SpreadExcelBridge : IOptimizedExcel2 ,IOptimizedExcel3
{
    #region IOptimimizedExcel2
    /// <summary>
    /// Runs only when both _c and _l are set; clearing them afterwards makes a repeated call do
    /// nothing, and any later call that uses _l, such as SetRowFormula, would throw on the null.
    /// </summary>
    void IOptimizedExcel2.StopImportFormula(short a)
    {
        SheetView sv = GetSheet(a);
        ExcelSheetData od = sv.ExcelData;
        if (od._c != null && od._l != null)
        {
            od._c.SetInnerFormulaStore(od._l);
            od._l = null;
            od._c = null;
        }
    }

    void IOptimizedExcel2.SetTableRowCount(object sheet, int rowCount)
    {
    }

    /// <summary>
    /// sheet must be a SheetView; the as cast yields null otherwise and the next line throws, which
    /// holds for every object-sheet member below.
    /// </summary>
    void IOptimizedExcel3.SetTableRowCount(object sheet, int rowCount, int formatCount, int formulaCount)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
        od._k.m_a(formatCount);
        od._l.m_a(formulaCount);
    }

    #region ExcelDataPacked

    void IOptimizedExcel2.ExcelSetPackedRowCount(object sheet, int nValueRowCount, int nFormatRowCount, int nFormulaRowCount)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;

        // A zero or negative count skips the call, so only positive row counts reach m_b.
        if (nFormatRowCount > 0)
        {
            od._k.m_b(nFormatRowCount);
        }
        if (nFormulaRowCount > 0)
        {
            od._l.m_b(nFormulaRowCount);
        }
    }

    void IOptimizedExcel2.ExcelSetPackedDataRows(object sheet, RowElement[] array, int nCount)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;

    }

    /// <summary>
    /// Passes the array and nCount on unchanged.
    /// </summary>
    void IOptimizedExcel2.ExcelSetPackedFormatRows(object sheet, RowElement[] array, int nCount)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
        od._k.m_e(array, nCount);
    }

    /// <summary>
    /// Passes the array and nCount on unchanged.
    /// </summary>
    void IOptimizedExcel2.ExcelSetPackedFormulaRows(object sheet, RowElement[] array, int nCount)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
        od._l.m_e(array, nCount);
    }
    #endregion

    #region Optimizing excel data load

    /// <summary>
    /// Stores the composite style for index (-1, -1, -1) as defaultStyleInfo; style models that are
    /// not DefaultSheetStyleModel are left as they are.
    /// </summary>
    void IOptimizedExcel2.CreateComposeSheetInfo(object sheet)
    {
        SheetView sv = (sheet as SheetView);
        DefaultSheetStyleModel sm = sv.StyleModel as DefaultSheetStyleModel;
        if (sm != null)
            sm.defaultStyleInfo = sm.GetCompositeInfo(-1,-1,-1, null);
    }

    #region GetRange, SetRange
    /// <summary>
    /// Returns whatever _l.m_h gives for the row.
    /// </summary>
    object[] IOptimizedExcel2.ExcelGetRowFormula(object sheet, int nRow)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
        return od._l.m_h(nRow);
    }

    void IOptimizedExcel2.SetRowValue(object sheet, int nRow, object[] args)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
    }

    void IOptimizedExcel2.SetRowFormat(object sheet, int nRow, object[] args)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
        // args[0] must be a boxed int or the unboxing throws; the third argument is that value
        // plus one, so args[0] = 4 passes 5.
        od._k.m_d(nRow, args, (int)args[0]+1);
    }

    void IOptimizedExcel2.SetRowFormula(object sheet, int nRow, object[] args)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
        // Same rule as SetRowFormat: args[0] = 4 passes 5 as the last argument.
        od._l.m_d(nRow, args, (int)args[0] + 1);
    }
    #endregion

    void IOptimizedExcel2.FinishImportDataTable(object sheet, int nMinRow, int nMaxRow)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
    }

    void IOptimizedExcel2.FinishImportStyleTable(object sheet, int start, int end)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
        // The second argument is end + 1, so start 2 and end 5 become m_i(2, 6).
        od._k.m_i(start, end+1);
    }

    void IOptimizedExcel2.FinishImportFormulaTable(object sheet, int start, int end)
    {
        SheetView sv = (sheet as SheetView);
        ExcelSheetData od = sv.ExcelData;
        // Same adjustment as the style table: start 2 and end 5 call m_i(2, 6).
        od._l.m_i(start, end + 1);
    }

    void IOptimizedExcel3.ExcelSetErrorValue(TriCoord tcCellPosition)
    {
        // The sheet index is narrowed to short for GetSheet, and then CalcError.Value is written
        // as the cell's value at that row and column.
        SheetView sv = this.GetSheet((short)tcCellPosition.Sheet);
        sv.SetValue(tcCellPosition.Row, tcCellPosition.Col, CalcError.Value);
    }

    #endregion

    #region SetRowData(row, col, count, cells)
    void IOptimizedExcel2.SetColumnUsed(object sheet, 
        int nValueMinRow, int nValueMaxRow, int nValueMinCol, int nValueMaxCol,
        int nFormatMinRow, int nFormatMaxRow, int nFormatMinCol, int nFormatMaxCol, 
        int nFormulaMinRow, int nFormulaMaxRow, int nFormulaMinCol, int nFormulaMaxCol, 
        ref object[] valueArray, ref object[] formatArray, ref object[] formulaArray)
    {
    }
    #endregion

    #endregion
}
