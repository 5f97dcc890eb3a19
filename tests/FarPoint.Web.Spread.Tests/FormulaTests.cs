/*
 * Checks the web grid's formula handling: how references are parsed and written back, evaluated,
 * copied, and adjusted when rows and columns are inserted or removed. SheetOfFive builds each
 * test's sheet with 1 to 5 in column A, and the formulas go in columns C and D beside those
 * values.
 */
using System;
using FarPoint.Web.Spread.Model;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    /// <summary>The web grid's formulas: references of every form, read, evaluated and written back in both styles.</summary>
    public class FormulaTests
    {
        /// <summary>
        /// The sheet has 8 rows and 4 columns; rows 0 to 4 of column A hold 1.0 to 5.0, and the
        /// rest start empty.
        /// </summary>
        private static SheetView SheetOfFive(RalraNo spread)
        {
            var sheet = new SheetView { RowCount = 8, ColumnCount = 4 };
            spread.Sheets.Add(sheet);
            for (int row = 0; row < 5; row++)
                sheet.SetValue(row, 0, row + 1.0);
            return sheet;
        }

        [Fact]
        public void ReferencesOfEveryFormReadAndComeBackThroughR1C1()
        {
            var sheet = SheetOfFive(new RalraNo());
            // Each entry gives the row, the formula set, the formula expected back, and the value,
            // or null where the value is not checked. SUM($2:$3) gives 20 because rows 2 and 3
            // hold 2 and 3 in A plus SUM(A:A)'s 15 in C2.
            var cells = new (int, string, string, object)[]
            {
                (0, "SUM($A$1:A5)", "SUM($A$1:A5)", 15.0), (1, "SUM(A:A)", "SUM(A:A)", 15.0), (6, "SUM($2:$3)", "SUM($2:$3)", 20.0),
                (3, "Table1[Col]", "Table1[Col]", null), (4, "[Book1.xlsx]Sheet1!A1", "'[Book1.xlsx]Sheet1'!A1", CalcEngine.CalcError.Reference),
            };
            foreach (var (row, formula, _, _) in cells)
                sheet.SetFormula(row, 2, formula);
            foreach (var (row, _, written, value) in cells)
            {
                Assert.Equal(written, sheet.GetFormula(row, 2));
                if (value != null) Assert.Equal(value, sheet.GetValue(row, 2));
            }
            // Each formula is read as R1C1 text and set again; back in A1 style, the text and
            // value must match the first reading.
            sheet.ReferenceStyle = ReferenceStyle.R1C1;
            foreach (var (row, _, _, _) in cells)
                sheet.SetFormula(row, 2, sheet.GetFormula(row, 2));
            sheet.ReferenceStyle = ReferenceStyle.A1;
            foreach (var (row, _, written, value) in cells)
            {
                Assert.Equal(written, sheet.GetFormula(row, 2));
                if (value != null) Assert.Equal(value, sheet.GetValue(row, 2));
            }
        }

        [Fact]
        public void RunningTotalCopiedDownSpansToItsOwnRow()
        {
            var sheet = SheetOfFive(new RalraNo());
            // Copying C1 to C2 keeps $A$1 fixed and moves A1 to A2, so the sum is 1 + 2 = 3, and
            // 11 once A2 is set to 10.
            sheet.SetFormula(0, 2, "SUM($A$1:A1)");
            ((IRangeSupport)sheet.DataModel).Copy(0, 2, 1, 2, 1, 1);
            Assert.Equal("SUM($A$1:A2)", sheet.GetFormula(1, 2));
            Assert.Equal(3.0, sheet.GetValue(1, 2));
            sheet.SetValue(1, 0, 10.0);
            Assert.Equal(11.0, sheet.GetValue(1, 2));
        }

        [Fact]
        public void ARangeWhoseCornersDifferGrowsAndShrinksWithInsertedAndRemovedRowsAndColumns()
        {
            var spread = new RalraNo();
            var sheet = SheetOfFive(spread);
            var data = SheetOfFive(spread);
            data.SheetName = "Data";
            var model = (DefaultSheetDataModel)sheet.DataModel;
            sheet.SetFormula(0, 2, "SUM($A$2:A5)");
            sheet.SetFormula(6, 2, "SUM(A2:$A$5)");
            sheet.SetFormula(7, 3, "SUM($A$1:B1)");
            sheet.SetFormula(1, 2, "SUM(Data!$A$2:A5)");
            ((DefaultSheetDataModel)data.DataModel).AddRows(2, 1);
            Assert.Equal("SUM(Data!$A$2:A6)", sheet.GetFormula(1, 2));
            // After a row is added at index 2, the formula from row 6 moves to row 7 and both
            // ranges end at A6. The sum is 2 + 0 + 3 + 4 + 5 = 14.
            model.AddRows(2, 1);
            Assert.Equal(("SUM($A$2:A6)", "SUM(A2:$A$6)", 14.0), (sheet.GetFormula(0, 2), sheet.GetFormula(7, 2), sheet.GetValue(0, 2)));
            // Removing row 5, which holds 5, shrinks both ranges back to A5 (2 + 3 + 4 = 9) and
            // moves the second formula back to row 6.
            model.RemoveRows(5, 1);
            Assert.Equal(("SUM($A$2:A5)", "SUM(A2:$A$5)", 9.0), (sheet.GetFormula(0, 2), sheet.GetFormula(6, 2), sheet.GetValue(0, 2)));
            // A column added at B moves D8's formula to E8 and widens its range to C1; removing
            // that shifted column again puts it back in D8 ending at B1.
            model.AddColumns(1, 1);
            Assert.Equal("SUM($A$1:C1)", sheet.GetFormula(7, 4));
            model.RemoveColumns(2, 1);
            Assert.Equal("SUM($A$1:B1)", sheet.GetFormula(7, 3));
            // Rows 1 to 4 hold the whole range A2:A5, so removing them leaves #REF!.
            model.RemoveRows(1, 4);
            Assert.Equal("SUM(#REF!)", sheet.GetFormula(0, 2));
        }

        [Fact]
        public void OtherSheetsUnionsOffsetsAndArrayOperandsEvaluate()
        {
            var spread = new RalraNo();
            var sheet = SheetOfFive(spread);
            var data = new SheetView { RowCount = 4, ColumnCount = 2, SheetName = "Data" };
            spread.Sheets.Add(data);
            data.SetValue(0, 0, 10.0);
            data.SetValue(1, 0, 20.0);
            // Data's A1 and A2 hold 10 and 20. The union gives 1 + 3 + 4 = 8, OFFSET covers A2:A3
            // for 2 + 3 = 5, and SUMPRODUCT adds only 3, 4 and 5 for 12.
            var cells = new (string, double)[]
            {
                ("Data!A1+1", 11), ("SUM(Data!A1:A2)", 30), ("SUM(Data!A:A)", 30), ("SUM(Data!1:1)", 10), ("SUM((A1,A3:A4))", 8),
                ("SUM(OFFSET(A1,1,0,2,1))", 5), ("SUMPRODUCT((A1:A5>2)*A1:A5)", 12),
            };
            foreach (var (formula, value) in cells)
            {
                // Each formula replaces the one before it in C8 and is checked before the next is
                // set.
                sheet.SetFormula(7, 2, formula);
                Assert.Equal(value, Convert.ToDouble(sheet.GetValue(7, 2)));
            }
        }
    }
}
