/*
 * Connects the Excel reader to Spread sheet views during import. Drawing anchors are sent to a
 * handler for their anchor kind, and the range-group calls set or read where summary rows and
 * columns sit. The optimized-import calls take the target sheet as an object, which must be a
 * SheetView, and work on its ExcelData helper: format rows go to StyleStore and formula rows go to
 * FormulaStore. StopImportFormula hands FormulaStore to FormulaModel and clears both references,
 * so the formula-store calls must run before it. The rest holds shared static settings and small
 * helper types, including a factory that builds a StyleInfo from an Excel number format.
 */
using System;
using System.Drawing;
using System.Collections;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

/// <summary>
/// 处理读/写Excel文件。
/// </summary>
internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Checks the anchor kind in the order absolute, one-cell, two-cell and returns that handler's
    /// result. Any other object returns false, so the caller can tell the shape was not placed.
    /// </summary>
    public bool ExcelSetShape(short sheetIndex, CT_OfficeStyleSheet wd, object shapeObj, List<Blip> blips, System.Collections.Hashtable ha)
    {
        if (shapeObj is CT_AbsoluteAnchor)
        {
            return ProcessAbsoluteAnchor(sheetIndex, wd, (CT_AbsoluteAnchor)shapeObj, blips, ha);
        }
        else if (shapeObj is CT_OneCellAnchor)
        {
            return ProcessOneCellAnchor(sheetIndex, wd, (CT_OneCellAnchor)shapeObj, blips, ha);
        }
        else if (shapeObj is CT_TwoCellAnchor)
        {
            return ProcessTwoCellAnchor(sheetIndex, wd, (CT_TwoCellAnchor)shapeObj, blips, ha);
        }
        return false;
    }

    /// <summary>
    /// Writes both flags to the sheet and always returns true.
    /// </summary>
    public bool ExcelSetRangeGroupButton(short sheetIndex, bool rowBelow, bool colRight)
    {
        SheetView sheet = GetSheetView(sheetIndex);
        sheet.RangeGroupSummaryRowBelow = rowBelow;
        sheet.RangeGroupSummaryColumnRight = colRight;
        return true;
    }

    public bool ExcelGetRangeGroupOption(short sheet, out bool rowBelow, out bool colRight)
    {
        SheetView sv = GetSheetView(sheet);
        rowBelow = sv.RangeGroupSummaryRowBelow;
        colRight = sv.RangeGroupSummaryColumnRight;
        // Returns true when at least one summary position is off. For example, rowBelow true and
        // colRight false gives true, while both true gives false. The out values are set in every
        // case.
        return !rowBelow || !colRight;
    }

    /// <summary>
    /// Returns null when no spread control is attached, so callers must handle a missing font.
    /// </summary>
    public System.Drawing.Font ExcelGetSpreadFont()
    {
        if (this.spreadControl != null)
        {
            return this.spreadControl.Font;
        }
        return null;
    }

    public bool EnhancedShapeEngine
    {
        get
        {
            // Reports false when no control is attached, without reading Features.
            return this.spreadControl != null && this.spreadControl.Features.EnhancedShapeEngine;
        }
    }

    void IOptimizedExcel2.StopImportFormula(short sheet)
    {
        SheetView sheetView = GetSheetView(sheet);

        ExcelDataHelper excelData = sheetView.ExcelData;
        // Runs only when both objects exist. Because the last two lines clear them, a second call
        // does nothing.
        if (excelData.FormulaModel != null && excelData.FormulaStore != null)
        {
            // The store must be handed to the model before the references are dropped, or the
            // imported formulas would be lost with them.
            excelData.FormulaModel.SetInnerFormulaStore(excelData.FormulaStore);
            excelData.FormulaStore = null;
            excelData.FormulaModel = null;
        }
    }

    void IOptimizedExcel2.SetTableRowCount(object o, int totalRowCount)
    {
    }

    void IOptimizedExcel3.SetTableRowCount(object o, int totalRowCount, int dataRowCount, int formulaRowCount)
    {
        // The `as` cast gives null for anything that is not a SheetView, and the next line then
        // throws, so o must be a SheetView.
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // dataRowCount sizes the style store and formulaRowCount sizes the formula store;
        // totalRowCount is not read here.
        excelData.StyleStore.RowCount = dataRowCount;
        excelData.FormulaStore.RowCount = formulaRowCount;
    }

    void IOptimizedExcel2.ExcelSetPackedRowCount(object o, int totalRowCount, int dataRowCount, int formatRowCount)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // A count of zero or less skips the call and leaves that store's packed row count
        // unchanged. dataRowCount goes to StyleStore and formatRowCount to FormulaStore.
        if (dataRowCount > 0)
        {
            excelData.StyleStore.ExcelSetPackedRowCount(dataRowCount);
        }
        if (formatRowCount > 0)
        {
            excelData.FormulaStore.ExcelSetPackedRowCount(formatRowCount);
        }
    }

    void IOptimizedExcel2.ExcelSetPackedDataRows(object o, RowElement[] elements, int elementsCount)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
    }

    void IOptimizedExcel2.ExcelSetPackedFormatRows(object o, RowElement[] elements, int elementsCount)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // Hands the packed elements and their count to the style store in one call.
        excelData.StyleStore.ExcelSetPackedRows(elements, elementsCount);
    }

    void IOptimizedExcel2.ExcelSetPackedFormulaRows(object o, RowElement[] elements, int elementsCount)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // Fails if StopImportFormula has already cleared FormulaStore.
        excelData.FormulaStore.ExcelSetPackedRows(elements, elementsCount);
    }

    void IOptimizedExcel2.CreateComposeSheetInfo(object o)
    {
        SheetView sheetView = o as SheetView;
        DefaultSheetStyleModel dssm = sheetView.StyleModel as DefaultSheetStyleModel;
        // Other style models are left without a precomputed default composite style.
        if (dssm != null)
        {
            // Builds the composite with -1 for all three indices and no extra argument, and caches
            // it as the sheet-wide default.
            dssm.DefaultCompositeStyle = (dssm).GetCompositeInfo(-1, -1, -1, null);
        }
    }

    object[] IOptimizedExcel2.ExcelGetRowFormula(object o, int row)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // Returns the stored row element as is, so it reflects whatever SetRowFormula or the
        // packed rows last wrote for that row.
        return excelData.FormulaStore.GetElement(row);
    }

    void IOptimizedExcel2.SetRowValue(object o, int row, object[] values)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
    }

    void IOptimizedExcel2.SetRowFormat(object o, int row, object[] format)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // The first slot is read as an int and one is added for the length passed, so the leading
        // count slot is included. For example, format[0] = 3 gives a length of 4.
        excelData.StyleStore.SetRowElement(row, format, (int)format[0] + 1);
    }

    void IOptimizedExcel2.SetRowFormula(object o, int row, object[] formula)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // Uses the same layout as SetRowFormat: the first slot holds the count, and the length
        // passed is that count plus one.
        excelData.FormulaStore.SetRowElement(row, formula, (int)formula[0] + 1);
    }

    void IOptimizedExcel2.FinishImportDataTable(object o, int fileRelease, int sheetRefCount)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
    }

    void IOptimizedExcel2.FinishImportStyleTable(object o, int fileRelease, int sheetRefCount)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // Passes the sheet reference count one higher than received. For example, 2 is stored as
        // 3.
        excelData.StyleStore.SetSheetRefCount(fileRelease, sheetRefCount + 1);
    }

    void IOptimizedExcel2.FinishImportFormulaTable(object o, int fileRelease, int sheetRefCount)
    {
        SheetView sheetView = o as SheetView;
        ExcelDataHelper excelData = sheetView.ExcelData;
        // Applies the same plus-one adjustment as the style table, so both stores see the same
        // count for the same input.
        excelData.FormulaStore.SetSheetRefCount(fileRelease, sheetRefCount + 1);
    }

    void IOptimizedExcel3.ExcelSetErrorValue(TriCoord key)
    {
        // The sheet index in the key is narrowed to short to look up the view. The cell's value is
        // then replaced with CalcError.Value.
        SheetView sheet = this.GetSheetView((short)key.Sheet);
        sheet.SetValue(key.Row, key.Col, CalcError.Value);
    }

    void IOptimizedExcel2.SetColumnUsed(object o, int row1, int row2, int row3, int row4, int row5, int row6, int row7, int row8, int row9, ref object[] v, ref object[] f, ref object[] s)
    {
    }

    /// <summary>
    /// Static, so one value is shared by every exporter instance.
    /// </summary>
    internal static System.Resources.ResourceManager resourceManager = null;

    internal static string PrintAreaSeparator = "_xxxSheet";

    /// <summary>
    /// Both start at 96.0. Being static, a change to either affects every instance in the process.
    /// </summary>
    internal static double PixelsPerInch = 96.0;
    internal static double ColumnWidthScale = 96.0;

    /// <summary>
    /// One list is created at type load and shared by all instances, so entries added by one import
    /// stay visible to others.
    /// </summary>
    private static List<DefaultSheetDataModel.NameEntry> CellNotes = new List<DefaultSheetDataModel.NameEntry>();

    #region private class (s)

    /// <summary>
    /// Read-only record of a note's row, column and style, all fixed by the constructor.
    /// </summary>
    private class CellNoteInfo
    {
        private int row;
        private int column;
        private NoteStyle style;

        public int Row
        {
            get
            {
                return this.row;
            }
        }

        public int Column
        {
            get
            {
                return this.column;
            }
        }

        public NoteStyle Style
        {
            get
            {
                return this.style;
            }
        }

        public CellNoteInfo(int row, int col, NoteStyle style)
        {
            this.row = row;
            this.column = col;
            this.style = style;
        }
    }

    /// <summary>
    /// Public mutable fields hold a formula's text, its error value and the warnings collected for
    /// it.
    /// </summary>
    internal class FormulaResult
    {
        public string Text;
        public CalcError Error;
        public ExcelWarningList Warnings;

        public FormulaResult(string desc, CalcError error, ExcelWarningList list)
        {
            this.Text = desc;
            this.Error = error;
            this.Warnings = list;
        }
    }

    /// <summary>
    /// Public fields can be changed after construction, unlike CellNoteInfo.
    /// </summary>
    private class ColumnSpan
    {
        public short _colNum;
        public short _lastCol;
        public short _styleIndex;
        public int _colWidth;
        public bool _isHidden;
        public byte _outlineLevel;
        public bool _isCollapsed;

        /// <summary>
        /// One COLINFO entry: the first and last column, the style index, the width, the hidden
        /// flag, the outline level and the collapsed flag.
        /// </summary>
        public ColumnSpan(short colNum, short lastCol, short styleIndex, int colWidth, bool isHidden, byte outlineLevel, bool isCollapsed)
        {
            this._colNum = colNum;
            this._lastCol = lastCol;
            this._styleIndex = styleIndex;
            this._colWidth = colWidth;
            this._isHidden = isHidden;
            this._outlineLevel = outlineLevel;
            this._isCollapsed = isCollapsed;
        }
    }

    /// <summary>
    /// The cell anchor ComputeShapeAnchor finds for a shape: Top and Height hold the left column and
    /// the fraction into it, Index and Y the right column and fraction, Left and Width the top row
    /// and fraction, Order and X the bottom row and fraction.
    /// </summary>
    private class ShapeBounds
    {
        private float width;
        private float height;
        private float x;
        private float y;
        public int Left {
            get { return left; }
            set { left = value; }
        }
        public int Top {
            get { return top; }
            set { top = value; }
        }
        public float Width {
            get { return width; }
            set { width = value; }
        }
        public float Height {
            get { return height; }
            set { height = value; }
        }
        public int Order {
            get { return order; }
            set { order = value; }
        }
        public int Index {
            get { return index; }
            set { index = value; }
        }
        public float X {
            get { return x; }
            set { x = value; }
        }
        public float Y {
            get { return y; }
            set { y = value; }
        }
        /// <summary>
        /// A new instance reports -1 for Left, Top, Order and Index until they are assigned, while
        /// the four float members start at 0.
        /// </summary>
        private int left = -1;
        private int top = -1;
        private int order = -1;
        private int index = -1;
    }

    /// <summary>
    /// The private constructor allows only the static Instance. That instance is passed to
    /// FormatConverter, so the converter calls back into the interface methods below to write onto
    /// the StyleInfo.
    /// </summary>
    internal class StyleFactory : IFormatApplier
    {
        private StyleFactory()
        {
        }

        /// <summary>
        /// Wraps the id (narrowed to short) and the pattern in an ExcelXFormat and lets the
        /// converter apply it to a fresh StyleInfo, whose cell type is set through the callbacks.
        /// </summary>
        public static StyleInfo CreateStyleInfo(int formatId, string pattern, bool flag)
        {
            StyleInfo si = new StyleInfo();
            ExcelXFormat ei = new ExcelXFormat();
            ei.FormatID = (short)formatId;
            ei.Format = pattern;
            FormatConverter converter = new FormatConverter(Instance, null);
            converter.ApplyFormat(ei, si, flag);
            return si;
        }

        void IFormatApplier.ApplyNumberFormatWithFlag(string strFormat, object c, bool flag)
        {
            // Casts the cell type to GeneralCellType, so the style must already carry one, as
            // ApplyFormat sets for numeric kinds.
            var style = (StyleInfo)c;
            ((GeneralCellType)style.CellType).SetFormatString(strFormat, flag);
        }

        /// <summary>
        /// Forwards with negativeRed set to false.
        /// </summary>
        void IFormatApplier.ApplyNumberFormatWithProvider(string strFormat, System.IFormatProvider provider, object c)
        {
            ((IFormatApplier)this).ApplyNumberFormat(strFormat, provider, c, false);
        }

        void IFormatApplier.ApplyNumberFormat(string strFormat, System.IFormatProvider provider, object c, bool negativeRed)
        {

            var style = (StyleInfo)c;
            // The branch depends on the provider type. DateTimeFormatInfo sets the date format
            // with the flag true. NumberFormatInfo sets the number format with the flag false and
            // applies negativeRed. Any other provider only sets the format string, and only when
            // the cell type is GeneralCellType. The first two branches cast without checking.
            if (provider is System.Globalization.DateTimeFormatInfo)
            {
                ((GeneralCellType)style.CellType).DateTimeFormat = (System.Globalization.DateTimeFormatInfo)provider;
                ((GeneralCellType)style.CellType).SetFormatString(strFormat, true);
            }
            else if (provider is System.Globalization.NumberFormatInfo)
            {
                ((GeneralCellType)style.CellType).NumberFormat = (System.Globalization.NumberFormatInfo)provider;
                ((GeneralCellType)style.CellType).SetFormatString(strFormat, false);
                ((GeneralCellType)style.CellType).NegativeRed = negativeRed;
            }
            else if (style.CellType is GeneralCellType)
            {
                ((GeneralCellType)style.CellType).SetFormatString(strFormat, false);
            }
        }

        void IFormatApplier.ApplyFormat(FormatType baseType, object c)
        {
            ICellType celltype = null;
            // General, numeric, date, time, percent, currency, fraction and scientific kinds get a
            // GeneralCellType, and Text gets a TextCellType. Any other kind leaves celltype null,
            // and assigning it clears the style's cell type.
            switch (baseType)
            {
                case FormatType.General:
                case FormatType.Number:
                case FormatType.DateTime:
                case FormatType.ElapsedTime:
                case FormatType.Percent:
                case FormatType.Currency:
                case FormatType.Integer:
                case FormatType.Fraction:
                case FormatType.Scientific:
                case FormatType.Float:
                    celltype = new GeneralCellType();
                    break;
                case FormatType.Text:
                    celltype = new TextCellType();
                    break;
            }
            ((StyleInfo)c).CellType = celltype;
        }

        /// <summary>
        /// Created once when the type is initialized and reused by every CreateStyleInfo call.
        /// </summary>
        private static StyleFactory Instance = new StyleFactory();
    }

    private static class ConditionalSorter
    {
        /// <summary>
        /// A public static delegate field with no initializer, so it is null until something
        /// assigns it.
        /// </summary>
        public static Comparison<ConditionalFormatting> ConditionalOrder;
    }

    internal enum ExportMode2
    {
        Standard,
        Optimized
    }
    #endregion
}
