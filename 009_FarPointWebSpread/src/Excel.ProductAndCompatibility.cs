using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// The callback members of the spreadsheet file readers and writers that the other parts of
    /// this class do not take in the same form: each passes on to the form held there. The grid
    /// has no drawing shapes (nor the enhanced shape engine), no right-to-left layout and no row or
    /// column outline. The writer asks which grid it writes for.
    /// </summary>
    internal partial class Excel : ISupportedProduct, IBackwardCompatibility
    {
        public bool EnhancedShapeEngine
        {
            get { return false; }
        }

        public SupportedProduct Product
        {
            get { return SupportedProduct.SpreadWeb; }
        }

        public bool ExcelGetRightToLeft()
        {
            return false;
        }

        public bool ExcelSetPageSetup(short sheet, short paperSize, short scale, short pageStart, short fitWidth, short fitHeight, bool leftToRight, bool isPortrait, bool noPls, bool noColor, bool draft, byte notes, bool noOrient, bool usePage, short printRes, short vertPrintRes, double numHdr, double numFtr, short copies, bool useSmartPrint)
        {
            SheetView s = spread != null ? spread.Sheets[IndexMap(sheet)] : this.sheet;
            s.PrintInfo.UseSmartPrint = useSmartPrint;
            return ExcelSetPageSetup(sheet, paperSize, scale, pageStart, fitWidth, fitHeight, leftToRight, isPortrait, noPls, noColor, draft, notes, noOrient, usePage, printRes, vertPrintRes, numHdr, numFtr, copies);
        }

        public bool ExcelGetPageSetup(short sheet, ref short paperSize, ref short scale, ref short pageStart, ref short fitWidth, ref short fitHeight, ref bool leftToRight, ref bool isPortrait, ref bool noPls, ref bool noColor, ref bool draft, ref byte notes, ref bool noOrient, ref bool usePage, ref short printRes, ref short vertPrintRes, ref double numHdr, ref double numFtr, ref short copies, ref bool fitToPage)
        {
            fitToPage = false;
            return ExcelGetPageSetup(sheet, ref paperSize, ref scale, ref pageStart, ref fitWidth, ref fitHeight, ref leftToRight, ref isPortrait, ref noPls, ref noColor, ref draft, ref notes, ref noOrient, ref usePage, ref printRes, ref vertPrintRes, ref numHdr, ref numFtr, ref copies);
        }

        public bool ExcelSetValidationData(short sheet, ArrayList cellRgnList, string formula, bool isEditable)
        {
            return ExcelSetValidationData(sheet, cellRgnList, formula);
        }

        public bool ExcelSetShapes(short sheet, CT_OfficeStyleSheet themes, CT_Drawing1 drawing, List<Blip> blips)
        {
            return false;
        }

        public bool ExcelGetShapes(short sheet, List<CT_AbsoluteAnchor> absoluteAnchorList, List<CT_OneCellAnchor> oneCellAnchorList, List<CT_TwoCellAnchor> twoCellAnchorList, List<Blip> blips)
        {
            return false;
        }

        /// <summary>
        /// The notes of a sheet, one hidden note shape per cell that holds a note, placed as Excel
        /// places a new note: from the next column, two columns wide and four rows high.
        /// </summary>
        public ExcelShape[] ExcelGetNoteAsShape(int sheetIndex)
        {
            SheetView s = spread != null ? spread.Sheets[IndexMap(sheetIndex)] : this.sheet;
            List<ExcelShape> notes = new List<ExcelShape>();
            for (int row = 0; row < s.DataModel.RowCount; row++)
            {
                for (int column = 0; column < s.DataModel.ColumnCount; column++)
                {
                    string note = s.DataModel.GetNote(row, column);
                    if (!string.IsNullOrEmpty(note))
                    {
                        ExcelNoteShape shape = new ExcelNoteShape();
                        shape.Row = row;
                        shape.Column = column;
                        shape.Text = note;
                        shape.Left = column + 1;
                        shape.Right = column + 3;
                        shape.Top = row;
                        shape.Bottom = row + 4;
                        notes.Add(shape);
                    }
                }
            }
            return notes.ToArray();
        }

        /// <summary>
        /// The offset in pixels within its row or column of a shape edge at a fractional position (the
        /// whole part is the row or column, as the note shapes above give it): that fraction of the
        /// row's height or the column's width. For example, 3.25 on a column 40 wide gives 10.
        /// </summary>
        public int ExcelGetOffset(short sheet, double index, bool isRowOffset)
        {
            SheetView s = spread != null ? spread.Sheets[IndexMap(sheet)] : this.sheet;
            int whole = (int)Math.Floor(index);
            int size = isRowOffset ? s.RowAxisModel.GetSize(s.GetModelRowFromViewRow(whole)) : s.ColumnAxisModel.GetSize(s.GetModelColumnFromViewColumn(whole));
            return (int)Math.Floor(size * (index - whole));
        }

        /// <summary>
        /// The row or column information of a sheet with the outline lists the writer asks for;
        /// every entry is at outline level 0 and not collapsed.
        /// </summary>
        public bool ExcelGetAxisInfo(short sheet, ArrayList indexList, ArrayList sizeList, ArrayList hiddenList, ArrayList styleIndexList, ArrayList isStyleFormattedList, ArrayList outlineLevelList, ArrayList outlineCollapsedList, ArrayList groupCollapsedList, bool rowAxis, ref int boundLevelCount)
        {
            int maxColumnSet = 0;
            bool result = ExcelGetAxisInfo(sheet, indexList, sizeList, hiddenList, styleIndexList, isStyleFormattedList, rowAxis, ref maxColumnSet);
            for (int i = 0; i < indexList.Count; i++)
            {
                outlineLevelList.Add(0);
                outlineCollapsedList.Add(false);
                groupCollapsedList.Add(false);
            }
            boundLevelCount = 0;
            return result;
        }
    }
}
