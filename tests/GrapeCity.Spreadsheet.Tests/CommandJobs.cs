/*
 * Runs the spreadsheet's undoable commands on a fresh sheet from NewSheet and checks the sheet
 * after Execute and again after Undo. The commands cover row grouping and hiding, hiding selected
 * columns, paste and paste special, removing duplicate rows, text to columns, tables and their
 * totals, inserting a sheet, and sparkline groups. Copy and cut go through the workbook set's
 * clipboard, started with StartClipboardUI. The paste target is the active cell, set on the view
 * just before the paste command is made.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class CommandJobs
    {
        /// <summary>
        /// Each call makes its own workbook set, so tests share no state; the culture is fixed to
        /// invariant rather than taken from the machine.
        /// </summary>
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        [Fact]
        public void GroupingCollapsingAndUndo()
        {
            var sheet = NewSheet();
            // Groups rows 2 to 4, as the RowOutline checks show; the middle row, 3, is expected at
            // outline level 1.
            var group = new RowColumnActionsCommand(false, sheet, 2, 4, true);
            Assert.True(group.Execute().Success);
            Assert.Equal(1, sheet.LayoutManager.RowOutline.GetLevel(3));
            // Collapsing at row 3 hides the whole group, rows 2 to 4, while row 5 below it stays
            // visible.
            var hide = new RowColumnActionsCommand(sheet, 3, -1, 3, -1, true);
            Assert.True(hide.Execute().Success);
            Assert.False(sheet.LayoutManager.IsRowVisible(2));
            Assert.False(sheet.LayoutManager.IsRowVisible(4));
            Assert.True(sheet.LayoutManager.IsRowVisible(5));
            // Undo runs in reverse order, hide first and then grouping, so each command restores
            // the state it found.
            hide.Undo();
            Assert.True(sheet.LayoutManager.IsRowVisible(2));
            group.Undo();
            Assert.Equal(0, sheet.LayoutManager.RowOutline.GetLevel(3));
        }

        [Fact]
        public void HidingTheSelectedColumns()
        {
            var sheet = NewSheet();
            // Selects columns 1 and 2 of row 0; HideColumns takes its columns from this selection,
            // not from a range argument.
            sheet.View.AddSelection(0, 1, 0, 2, true, true);
            var hide = RowColumnActionsCommand.HideColumns(sheet);
            hide.Execute();
            Assert.False(sheet.LayoutManager.IsColumnVisible(2));
            hide.Undo();
            Assert.True(sheet.LayoutManager.IsColumnVisible(2));
        }
    
        [Fact]
        public void PasteSpecialAddsAndCutPasteMovesAndUndoPutsBack()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 1.0);
            sheet.SetValue(1, 0, 2.0);
            sheet.SetValue(0, 2, 10.0);
            sheet.SetValue(1, 2, 20.0);
            var set = sheet.WorkbookSet;
            // Copies rows 0 and 1 of column 0; the last argument is false for a copy here and true
            // for the cut further down.
            set.StartClipboardUI(new[] { new WorksheetReference(sheet, new Reference(0, 0, 1, 0)) }, false);
            sheet.View.SetActiveCell(0, 2, false, true);
            // The copied values are added to those at the target: 1+10 gives 11 and 2+20 gives 22.
            var add = ClipboardPasteCommand.PasteSpecial(sheet, PasteType.Values, PasteSpecialOperation.Add, false, false);
            Assert.True(add.Execute().Success);
            Assert.Equal(11.0, sheet.GetValue(0, 2));
            Assert.Equal(22.0, sheet.GetValue(1, 2));
            add.Undo();
            Assert.Equal(10.0, sheet.GetValue(0, 2));

            // The cut is pasted at row 5, column 5, so the second value lands at row 6, and the
            // source cell is cleared.
            set.StartClipboardUI(new[] { new WorksheetReference(sheet, new Reference(0, 0, 1, 0)) }, true);
            sheet.View.SetActiveCell(5, 5, false, true);
            var cut = ClipboardPasteCommand.Paste(sheet, ManipulationOptions.All);
            Assert.True(cut.ClearSource);
            Assert.True(cut.Execute().Success);
            Assert.Equal(2.0, sheet.GetValue(6, 5));
            Assert.Null(sheet.GetValue(1, 0));
            // Undo both puts the source back and clears the pasted cell.
            cut.Undo();
            Assert.Equal(2.0, sheet.GetValue(1, 0));
            Assert.Null(sheet.GetValue(6, 5));
        }

        [Fact]
        public void CutPasteMovesEveryPartAndPasteSpecialTakesOnlyTheOneNamed()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 1.0);
            sheet.AddComment(0, 0, "note");
            sheet.SetHyperlink(0, 1, new Hyperlink(HyperlinkType.Range) { SubAddress = "Sheet1!C3" });
            // The rule covers rows 0 to 1 and columns 0 to 1, so after the cut to column 4 it is
            // expected at columns 4 to 5, for example at (1,5).
            sheet.FormatConditions.Add(new[] { new Reference(0, 0, 1, 1) }, new ClassicCfRule(ClassicCfRuleType.ContainsBlanks), false);
            sheet.DataValidations.Add(new[] { new Reference(1, 0, 1, 0) }, DataValidationType.WholeNumber, DataValidationErrorStyle.Stop, DataValidationOperator.Between, "1", "9");
            // Merges columns 0 and 1 of row 1; the cut should carry the merge to columns 4 and 5.
            sheet.LayoutManager.MergedCells.Merge(1, 0, 1, 1);
            sheet.LayoutManager.SetColumnWidth(0, 120);
            var set = sheet.WorkbookSet;

            // This cut covers every decorated cell, so comment, hyperlink, rule, validation and
            // merge each move four columns right, and the hyperlink's target text stays as it was.
            set.StartClipboardUI(new[] { new WorksheetReference(sheet, new Reference(0, 0, 1, 1)) }, true);
            sheet.View.SetActiveCell(0, 4, false, true);
            var cut = ClipboardPasteCommand.Paste(sheet, ManipulationOptions.All);
            Assert.True(cut.Execute().Success);
            Assert.Equal("note", ((Comment)sheet.GetComment(0, 4)).Text);
            Assert.Equal("Sheet1!C3", sheet.GetHyperlink(0, 5).SubAddress);
            Assert.Single(sheet.FormatConditions.GetRules(1, 5));
            Assert.NotNull(sheet.DataValidations[1, 4]);
            Assert.True(sheet.LayoutManager.FindMergedCell(1, 5, out _));
            Assert.Null(sheet.GetComment(0, 0));
            Assert.Null(sheet.GetHyperlink(0, 1));
            Assert.Empty(sheet.FormatConditions.GetRules(0, 0));
            Assert.Null(sheet.DataValidations[1, 0]);
            Assert.False(sheet.LayoutManager.FindMergedCell(1, 0, out _));
            cut.Undo();
            Assert.Equal("note", ((Comment)sheet.GetComment(0, 0)).Text);
            Assert.Null(sheet.GetComment(0, 4));
            Assert.Empty(sheet.FormatConditions.GetRules(1, 5));
            Assert.NotNull(sheet.DataValidations[1, 0]);

            // This time it is a copy, pasted at row 5, column 2, and each paste special below
            // brings over only the part it names.
            set.StartClipboardUI(new[] { new WorksheetReference(sheet, new Reference(0, 0, 1, 1)) }, false);
            sheet.View.SetActiveCell(5, 2, false, true);
            // The width 120 of column 0 goes to column 2, while no values or comments come with
            // it.
            Assert.True(ClipboardPasteCommand.PasteSpecial(sheet, PasteType.ColumnWidths, PasteSpecialOperation.None, false, false).Execute().Success);
            Assert.Equal(120, sheet.LayoutManager.GetColumnWidth(2));
            Assert.Null(sheet.GetValue(5, 2));
            Assert.Null(sheet.GetComment(5, 2));
            // The validation from (1,0) lands at (6,2): one row below the paste's top left, just
            // as it sat in the source.
            Assert.True(ClipboardPasteCommand.PasteSpecial(sheet, PasteType.Validations, PasteSpecialOperation.None, false, false).Execute().Success);
            Assert.NotNull(sheet.DataValidations[6, 2]);
            Assert.Null(sheet.GetValue(5, 2));
            Assert.Empty(sheet.FormatConditions.GetRules(5, 2));
        }

        [Fact]
        public void RemovingDuplicateRowsKeepsTheFirstOfEach()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, new object[,] { { "K", "V" }, { "a", 1.0 }, { "b", 2.0 }, { "A", 3.0 }, { "c", 4.0 } });
            // Column 0 is the key and the first row is a header. "A" is removed as a duplicate of
            // "a", so case is expected to be ignored; the rows below move up and leave row 4
            // empty.
            var command = new RangeActionsCommand(sheet, new Reference(0, 0, 4, 1), new[] { 0 }, YesNoGuess.Yes);
            Assert.True(command.Execute().Success);
            Assert.Equal(new object[] { "a", "b", "c", null }, new[] { sheet.GetValue(1, 0), sheet.GetValue(2, 0), sheet.GetValue(3, 0), sheet.GetValue(4, 0) });
            command.Undo();
            Assert.Equal("A", sheet.GetValue(3, 0));
        }
    
        [Fact]
        public void TextToColumnsGivesTheSizeOfItsSplit()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, "a,b");
            sheet.SetValue(1, 0, "c,d,e");
            // CustomData is expected to give the size of the split block: 3 columns, set by the
            // widest line "c,d,e", by 2 rows.
            var result = new RangeActionsCommand(sheet, 0, 0, 2, 1, null, -1, -1, TextParsingType.Delimited, TextQualifier.DoubleQuote,
                false, false, false, true, false, false, '\0', null, '\0', '\0', false).Execute();
            Assert.Equal(new GrapeCity.Drawing.SizeInt(3, 2), result.CustomData);
        }

        [Fact]
        public void TableAndSheetCommandsUndo()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, new object[,] { { "A", "B" }, { 1.0, 2.0 }, { 3.0, 4.0 } });
            // Creates a table over rows 0 to 2 and columns 0 to 1, with the first row taken as
            // headers.
            var create = TableActionsCommand.Create(sheet, new Reference(0, 0, 2, 1), YesNoGuess.Yes, "TableStyleMedium2", false);
            Assert.True(create.Execute().Success);
            var table = sheet.Tables[0];
            Assert.Equal("TableStyleMedium2", table.TableStyle.Name);
            var totals = new TableActionsCommand(table, TableActions.TotalRowVisibility, true);
            totals.Execute();
            // The total row appears at row 3, just below the data, and column B's total is 2+4=6.
            Assert.Equal(6.0, sheet.GetValue(3, 1));
            totals.Undo();
            Assert.False(table.ShowTotals);
            Assert.Null(sheet.GetValue(3, 1));
            create.Undo();
            Assert.Equal(0, sheet.Tables.Count);

            var book = sheet.Workbook;
            // After the insert, the first sheet is expected to stay active.
            var insert = SheetActionsCommand.InsertSheet(book, WorksheetType.Worksheet);
            insert.Execute();
            Assert.Equal(2, book.Worksheets.Count);
            Assert.Same(book.Worksheets[0], book.ActiveSheet);
            insert.Undo();
            Assert.Equal(1, book.Worksheets.Count);
        }

        [Fact]
        public void SparklineGroupFromDataAndLocationReadsItsRowsAndUndoRemovesIt()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 3.0);
            sheet.SetValue(0, 1, "x");
            sheet.SetValue(0, 2, -1.0);
            sheet.SetValue(1, 0, 5.0);
            // Data A1:C2 with location E1:E2 gives one sparkline per data row: E1 reads A1:C1 and
            // E2 reads A2:C2.
            var add = SparklineCommand.AddSparklineGroup(sheet, SparkType.Line, "A1:C2", "E1:E2");
            Assert.True(add.Execute().Success);
            var first = sheet.Sparklines[0, 4];
            Assert.Equal("A1:C1", first.DataRange.GetRefersTo(0, 4));
            // The text in B1 reads as NaN and the minimum skips it, so the minimum is -1.
            Assert.Equal(new[] { 3.0, double.NaN, -1.0 }, first.DataRange.Values);
            Assert.Equal(-1.0, first.DataRange.MinValue);
            Assert.Same(first.Group, sheet.Sparklines[1, 4].Group);
            // Location E1:F2 has four cells for two data rows, so this command is expected to
            // fail.
            Assert.False(SparklineCommand.AddSparklineGroup(sheet, SparkType.Line, "A1:C2", "E1:F2").Execute().Success);
            add.Undo();
            Assert.Null(sheet.Sparklines[0, 4]);
        }
    }
}
