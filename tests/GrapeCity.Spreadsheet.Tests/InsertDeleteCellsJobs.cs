/*
 * Runs the insert and delete commands as the context menu does and checks what moves with the
 * cells: values, references in formulas and names, rule formulas, row layout, styles, links,
 * merges, conditional formats, validations, sparklines, tables and shapes. Each command acts on
 * the selection set on the sheet's view. For a block of cells, a callback answers the
 * shift-direction question otherwise put to the user. Most steps are then undone to check that the
 * earlier state comes back. Commands that would cut a merge or a table in two, or that the sheet's
 * protection forbids, are refused and change nothing.
 */
using System.Linq;
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Cells deleted and inserted with the cells around them moving, as the context menu's Insert and Delete do.</summary>
    public class InsertDeleteCellsJobs
    {
        [Fact]
        public void CellsMoveUpAndDownWithTheFormulasNamingThem()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            // A1:B3 holds 1,10 / 2,20 / 3,30, and D1 adds A3 and B3 to get 33.
            sheet.SetValue(0, 0, new object[,] { { 1.0, 10.0 }, { 2.0, 20.0 }, { 3.0, 30.0 } });
            sheet.SetFormula(0, 3, "=A3+B3");
            sheet.View.AddSelection(1, 0, 1, 0, true, true);   // A2

            // The command takes its range from the selection, which here is A2 alone.
            var delete = DeleteCellsRangeCommand.Create(sheet, DeleteShiftDirection.ShiftUp);
            Assert.True(delete.Execute().Success);
            Assert.Equal(3.0, sheet.GetValue(1, 0));             // A3 moved up to A2
            Assert.Equal(20.0, sheet.GetValue(1, 1));            // column B stays
            // Only column A moved, so the reference to A3 follows to A2 while B3 stays. 3 + 30
            // keeps the sum at 33.
            Assert.Equal("=A2+B3", sheet.GetFormula(0, 3));
            Assert.Equal(33.0, sheet.GetValue(0, 3));

            delete.Undo();
            Assert.Equal(2.0, sheet.GetValue(1, 0));
            Assert.Equal("=A3+B3", sheet.GetFormula(0, 3));

            InsertShiftDirection? direction = null;
            Assert.True(ClipboardInsertCommand.CanExecute(sheet, out _, ref direction));
            Assert.Null(direction);                              // a block: the user is asked
            // The callback picks Down, so A2 becomes empty and A2:A3 move to A3:A4. In D1's
            // formula, A3 becomes A4, while B3, outside the band, stays.
            var insert = ClipboardInsertCommand.InsertCells(sheet, (s, e) => e.Result = InsertShiftDirection.Down);
            Assert.True(insert.Execute().Success);
            Assert.Null(sheet.GetValue(1, 0));
            Assert.Equal(3.0, sheet.GetValue(3, 0));
            Assert.Equal("=A4+B3", sheet.GetFormula(0, 3));
            insert.Undo();
            Assert.Equal(2.0, sheet.GetValue(1, 0));
            Assert.Null(sheet.GetValue(3, 0));
        }

        [Fact]
        public void AProtectedSheetInsertsAndDeletesWholeRowsOnlyWhereItsProtectionAllows()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            sheet.SetValue(2, 0, "moved");
            // The selection spans every column of row 2, so it counts as an entire row.
            sheet.View.AddSelection(1, 0, 1, sheet.ColumnCount - 1, true, true);   // row 2
            // Every lock except the one on inserting rows is set, so inserting rows is the only
            // one of these commands allowed.
            sheet.Protect(WorksheetLocks.All & ~WorksheetLocks.InsertRows, null);

            InsertShiftDirection? insertDirection = null;
            Assert.True(ClipboardInsertCommand.CanExecute(sheet, out _, ref insertDirection));
            Assert.Equal(InsertShiftDirection.EntireRow, insertDirection);
            // The new row at row 2 pushes "moved" from A3 to A4.
            Assert.True(ClipboardInsertCommand.InsertRows(sheet).Execute().Success);
            Assert.Equal("moved", sheet.GetValue(3, 0));
            DeleteShiftDirection? deleteDirection = null;
            // Deleting rows and inserting columns stay locked, so both commands are refused.
            Assert.False(DeleteCellsRangeCommand.CanExecute(sheet, out _, ref deleteDirection));
            Assert.False(DeleteCellsRangeCommand.Create(sheet, DeleteShiftDirection.EntireRow).Execute().Success);
            Assert.False(ClipboardInsertCommand.InsertColumns(sheet).Execute().Success);
        }

        [Fact]
        public void WholeRowsCarryTheirLayoutStylesLinksConditionsAndShapes()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            var layout = sheet.LayoutManager;
            // Row index 3 gets height 40, index 4 is hidden, a page break sits at index 5, A4:B5
            // is merged and grouped, and a collapsed-group key is stored for that group.
            layout.SetRowHeight(3, 40);
            layout.SetRowHidden(4, true);
            layout.RowBreaks.SetBreak(5, PageBreak.Normal);
            layout.Merge(3, 0, 4, 1, false, false, false, false, false, true);
            layout.RowOutline.Group(3, 4);
            layout.RowOutline.CollapsedGroups.Add(Outline.GroupKey(1, 4));
            sheet.SetStyleFormat(3, 0, 1, sheet.ColumnCount, new StyleFormat { NumberFormat = new NumberFormat("0.0") });
            sheet.SetHyperlink(3, 2, new Hyperlink(HyperlinkType.Range) { SubAddress = "A1" });
            sheet.FormatConditions.Add(new[] { new Reference(3, 0, 5, 0) }, new ClassicCfRule(ClassicCfRuleType.ContainsBlanks), false);
            sheet.DataValidations.Add(new[] { new Reference(4, 3, 4, 3) }, DataValidationType.WholeNumber, DataValidationErrorStyle.Stop, DataValidationOperator.Between, "1", "10");
            Assert.True(Commands.SparklineCommand.AddSparklineGroup(sheet, SparkType.Line, "A4:C4", "F4").Execute().Success);
            var shape = sheet.Drawing.CreateNewShape(Drawing.ShapeType.AutoShape, new GrapeCity.Drawing.Rectangle(10, 65, 60, 105)); // rows 3 to 6

            // The selection covers row indexes 1 and 2, so InsertRows adds two whole rows there
            // and everything from index 3 down moves by 2.
            sheet.View.AddSelection(1, 0, 2, 0, true, true);
            var insert = ClipboardInsertCommand.InsertRows(sheet);
            Assert.True(insert.Execute().Success);
            // So height 40 is now at index 5, the hidden row at 6, the break at 7 and the merge at
            // rows 5 to 6, and the collapsed group key changes from (1,4) to (1,6).
            Assert.Equal(40, layout.GetRowSize(5));
            Assert.False(layout.IsRowVisible(6));
            // Index 4 now holds what was index 2, which was never hidden.
            Assert.True(layout.IsRowVisible(4));
            Assert.Equal(PageBreak.Normal, layout.RowBreaks.GetBreak(7));
            Assert.True(layout.FindMergedCell(6, 1, out var merged) && merged == new Reference(5, 0, 6, 1));
            // Outline level 1 moved with its rows from indexes 3 to 4 to indexes 5 to 6.
            Assert.Equal(new[] { 0, 0, 1, 1, 0 }, new[] { 3, 4, 5, 6, 7 }.Select(layout.RowOutline.GetLevel));
            Assert.Equal(new[] { Outline.GroupKey(1, 6) }, layout.RowOutline.CollapsedGroups);
            Assert.Equal("0.0", sheet.GetRowStyleFormat(5).NumberFormat.FormatCode);
            Assert.NotNull(sheet.GetHyperlink(5, 2));
            // The conditional format's A4:A6 becomes A6:A8, the validation moves from row index 4
            // to 6, and both the sparkline's data and its location move down by 2.
            Assert.Equal(new[] { new Reference(5, 0, 7, 0) }, sheet.FormatConditions.ConditionalFormattings[0].RangeReferences);
            Assert.NotNull(sheet.DataValidations[6, 3]);
            Assert.Equal("A6:C6", sheet.Sparklines[5, 5].DataRange.GetRefersTo(0, 0));
            Assert.Equal(5, shape.StartAnchorPoint.Row);

            insert.Undo();
            Assert.Equal(40, layout.GetRowSize(3));
            Assert.Equal(new[] { Outline.GroupKey(1, 4) }, layout.RowOutline.CollapsedGroups);
            Assert.True(layout.FindMergedCell(3, 0, out merged) && merged == new Reference(3, 0, 4, 1));
            Assert.NotNull(sheet.GetHyperlink(3, 2));
            Assert.NotNull(sheet.Sparklines[3, 5]);
            Assert.Equal(3, shape.StartAnchorPoint.Row);

            sheet.View.AddSelection(4, 0, 4, 0, true, true);           // row 5 goes: the merge keeps one row, the validation goes
            Assert.True(DeleteCellsRangeCommand.Create(sheet, DeleteShiftDirection.EntireRow).Execute().Success);
            // The merge A4:B5 loses its second row and is left as A4:B4. The format range A4:A6
            // shrinks to A4:A5, and the page break at index 5 moves up to 4.
            Assert.True(layout.FindMergedCell(3, 1, out merged) && merged == new Reference(3, 0, 3, 1));
            Assert.Null(sheet.DataValidations[4, 3]);
            Assert.Equal(new[] { new Reference(3, 0, 4, 0) }, sheet.FormatConditions.ConditionalFormattings[0].RangeReferences);
            Assert.Equal(PageBreak.Normal, layout.RowBreaks.GetBreak(4));
        }

        [Fact]
        public void CellsShiftedDownTakeTheirMergesLinksAndConditionsUnlessAMergeStraddlesTheBand()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            // Before the insert there is a merge A3:B3, a link on A3, a format over A3:C4, a
            // validation on B3, a name for $A$3 and a formula =A3 in E1.
            sheet.LayoutManager.Merge(2, 0, 2, 1, false, false, false, false, false, true);   // A3:B3
            sheet.SetHyperlink(2, 0, new Hyperlink(HyperlinkType.Range) { SubAddress = "D1" });
            sheet.FormatConditions.Add(new[] { new Reference(2, 0, 3, 2) }, new ClassicCfRule(ClassicCfRuleType.ContainsBlanks), false);
            sheet.DataValidations.Add(new[] { new Reference(2, 1, 2, 1) }, DataValidationType.WholeNumber, DataValidationErrorStyle.Stop, DataValidationOperator.Between, "1", "10");
            sheet.Names.Add("Here", "=Sheet1!$A$3");
            sheet.SetFormula(0, 4, "=A3");

            sheet.View.AddSelection(1, 0, 1, 1, true, true);            // A2:B2, shifted down
            // Only columns A and B shift down by one row, starting at row 2.
            var insert = ClipboardInsertCommand.InsertCells(sheet, (s, e) => e.Result = InsertShiftDirection.Down);
            Assert.True(insert.Execute().Success);
            Assert.True(sheet.LayoutManager.FindMergedCell(3, 1, out var merged) && merged == new Reference(3, 0, 3, 1));
            Assert.NotNull(sheet.GetHyperlink(3, 0));
            Assert.Null(sheet.GetHyperlink(2, 0));
            // The format range is split: the part in columns A and B moves to A4:B5, while column
            // C keeps C3:C4.
            Assert.Equal(new[] { new Reference(2, 2, 3, 2), new Reference(3, 0, 4, 1) }, sheet.FormatConditions.ConditionalFormattings[0].RangeReferences);
            Assert.NotNull(sheet.DataValidations[3, 1]);
            Assert.Equal("=A4", sheet.GetFormula(0, 4));
            // Absolute references in names follow the moved cell, just as relative references in
            // formulas do.
            Assert.Equal("=Sheet1!$A$4", sheet.Names["Here"].RefersTo);

            insert.Undo();
            Assert.True(sheet.LayoutManager.FindMergedCell(2, 1, out merged) && merged == new Reference(2, 0, 2, 1));
            Assert.NotNull(sheet.DataValidations[2, 1]);

            sheet.View.AddSelection(1, 1, 1, 2, true, true);            // B2:C2: the merge A3:B3 lies half in the band
            // The delete is refused: CustomData holds a message string, and the merge and the link
            // are left as they were.
            var refused = DeleteCellsRangeCommand.Create(sheet, DeleteShiftDirection.ShiftUp).Execute();
            Assert.False(refused.Success);
            Assert.IsType<string>(refused.CustomData);
            Assert.True(sheet.LayoutManager.FindMergedCell(2, 0, out merged) && merged == new Reference(2, 0, 2, 1));
            Assert.NotNull(sheet.GetHyperlink(2, 0));
        }

        [Fact]
        public void CellsShiftedDownTakeTheTablesAndShapesOfTheirBandAndRuleFormulasFollowTheCells()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            var engine = sheet.Workbook.FormulaEngine;
            var table = sheet.Tables.Add(4, 0, 3, 2);                                         // A5:B7
            // The two shapes span the same rows, but beside starts much further right, outside
            // columns A and B, so only inBand moves with the band.
            var inBand = sheet.Drawing.CreateNewShape(Drawing.ShapeType.AutoShape, new GrapeCity.Drawing.Rectangle(10, 65, 60, 105));
            var beside = sheet.Drawing.CreateNewShape(Drawing.ShapeType.AutoShape, new GrapeCity.Drawing.Rectangle(400, 65, 450, 105));
            var rule = new ClassicCfRule(ClassicCfRuleType.Expression);
            rule.SetValue(0, CfValue.FromFormula("=$A$3=1", CfValueType.Formula, engine));
            // The rule and the validation sit on D2, outside the band, but their formulas point at
            // A3, inside it.
            sheet.FormatConditions.Add(new[] { new Reference(1, 3, 1, 3) }, rule, false);
            var validation = sheet.DataValidations.Add(new[] { new Reference(1, 3, 1, 3) }, DataValidationType.WholeNumber, DataValidationErrorStyle.Stop, DataValidationOperator.Between, "=A3", "10");

            sheet.View.AddSelection(1, 0, 1, 1, true, true);                                  // A2:B2, shifted down
            var insert = ClipboardInsertCommand.InsertCells(sheet, (s, e) => e.Result = InsertShiftDirection.Down);
            Assert.True(insert.Execute().Success);
            // The table moves down one row with the band, while beside stays at row index 3.
            Assert.Equal(new Reference(5, 0, 7, 1), table.Location);
            Assert.Equal(4, inBand.StartAnchorPoint.Row);
            Assert.Equal(3, beside.StartAnchorPoint.Row);
            // Both the absolute $A$3 and the relative A3 follow to row 4, and the constant 10 is
            // left alone.
            Assert.Equal("=$A$4=1", rule.GetValue(0).GetFormula(engine));
            Assert.Equal("=A4", validation.Formula1);
            Assert.Equal("10", validation.Formula2);

            insert.Undo();
            Assert.Equal(new Reference(4, 0, 6, 1), table.Location);
            Assert.Equal(3, inBand.StartAnchorPoint.Row);
            Assert.Equal("=$A$3=1", rule.GetValue(0).GetFormula(engine));
            Assert.Equal("=A3", validation.Formula1);

            sheet.View.AddSelection(4, 1, 4, 2, true, true);                                  // B5:C5: the table lies half in the band
            // Deleting B5:C5 would cut the table A5:B7 in two, so the command is refused and the
            // table keeps its place.
            Assert.False(DeleteCellsRangeCommand.Create(sheet, DeleteShiftDirection.ShiftUp).Execute().Success);
            Assert.Equal(new Reference(4, 0, 6, 1), table.Location);

            // Deleting row 1 as a whole moves A3 up to A2, and the rule and validation formulas
            // follow.
            sheet.DeleteRows(0, 1);                                                           // whole rows too
            Assert.Equal("=$A$2=1", rule.GetValue(0).GetFormula(engine));
            Assert.Equal("=A2", validation.Formula1);
        }
    }
}
