/*
 * Tests sorting, autofilter, custom filter criteria, conditional format ranges and data validation
 * on small one-column sheets. Sorts run through a Sort object over a Reference and move whole
 * rows, so values in the next column travel with their key. The validation tests plug
 * DataValidator and SpreadValidateActionContext subclasses into the rule pipeline. They show how a
 * context from the caller and the typed value take part in the verdict.
 */
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class SortFilterRules
    {
        /// <summary>
        /// Writes "Key" as a header in row 0 and the given values down column 0, so value i lands
        /// on row i + 1.
        /// </summary>
        private static Worksheet Sheet(params object[] column)
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.SetValue(0, 0, "Key");
            for (int i = 0; i < column.Length; i++) sheet.SetValue(i + 1, 0, column[i]);
            return sheet;
        }

        [Fact]
        public void SortPutsNumbersBeforeTextAndEmptyCellsLast()
        {
            var sheet = Sheet("b", 3.0, null, 1.0, "a");
            sheet.SetValue(3, 1, "row of null");
            // A Reference gives first row, first column, last row and last column, so this covers
            // rows 0 to 5 and columns 0 to 1. Header Yes keeps row 0 where it is.
            var sort = new Sort(sheet) { Range = new Reference(0, 0, 5, 1), Header = YesNoGuess.Yes };
            sort.SortFields.Add(0, SortOn.Value, SortOrder.Ascending, SortDataOption.Normal);
            sort.Apply(true, false);
            // Ascending puts the numbers 1 and 3 before the texts "a" and "b", and the empty key
            // goes last. The text beside the empty key moves with it from row 3 to row 5.
            Assert.Equal(new object[] { 1.0, 3.0, "a", "b", null }, new[] { sheet.GetValue(1, 0), sheet.GetValue(2, 0), sheet.GetValue(3, 0), sheet.GetValue(4, 0), sheet.GetValue(5, 0) });
            Assert.Equal("row of null", sheet.GetValue(5, 1));
        }

        [Fact]
        public void AColourKeyOnBottomPutsTheMatchingRowsLast()
        {
            var sheet = Sheet("red", "plain", "red", "plain");
            var red = Color.FromArgb(200, 0, 0);
            ((IWorksheet)sheet).Cells[1, 0].Interior.ApplyInterior(new Fill(red));
            ((IWorksheet)sheet).Cells[3, 0].Interior.ApplyInterior(new Fill(red));
            var sort = new Sort(sheet) { Range = new Reference(0, 0, 4, 0), Header = YesNoGuess.Yes };
            // A descending sort on the red background sends the red rows below the plain ones.
            sort.SortFields.Add(0, SortOn.Background, SortOrder.Descending, SortDataOption.Normal).SortOnValue = new Fill(red);
            sort.Apply(true, false);
            Assert.Equal(new object[] { "plain", "plain", "red", "red" }, new[] { sheet.GetValue(1, 0), sheet.GetValue(2, 0), sheet.GetValue(3, 0), sheet.GetValue(4, 0) });
            // The red fill moved with its value to row 4, so a sort reorders cell formats as well
            // as values.
            Assert.Equal(red, sheet.GetStyleFormat(4, 0, true).Fill.BackgroundColor);
        }

        [Fact]
        public void ABlankCriterionMatchesEmptyCells()
        {
            // The custom filter dialog writes " " for blank.
            var notBlank = new CustomFilterCriteria(CustomFilterOperator.NotEqual, " ");
            // A blank " " in the criterion stands for an empty cell, not a literal space.
            // Not-equal rejects both null and "", and equal accepts null.
            Assert.False(notBlank.IsMatch(null));
            Assert.False(notBlank.IsMatch(""));
            Assert.True(notBlank.IsMatch("x"));
            Assert.True(new CustomFilterCriteria(CustomFilterOperator.Equal, " ").IsMatch(null));
        }

        [Fact]
        public void AutoFilterHidesRowsFailingTheCriterionAndShowAllDataBringsThemBack()
        {
            var sheet = Sheet(5.0, 15.0, 25.0);
            var filter = sheet.CreateAutoFilter(0, 0, 3, 0);
            // Only 5 fails "greater than 10", so only its row, row 1, is hidden. The header row 0
            // is not tested against the criterion.
            filter.AddFilter(0, new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.GreaterThan, 10.0)), true, true, false, false);
            Assert.False(sheet.LayoutManager.IsRowVisible(1));
            Assert.True(sheet.LayoutManager.IsRowVisible(2));
            Assert.True(sheet.LayoutManager.IsRowVisible(3));
            filter.ShowAllData(true);
            // ShowAllData makes the filtered row visible again.
            Assert.True(sheet.LayoutManager.IsRowVisible(1));
        }
    
        [Fact]
        public void ConditionalFormatGroupLosesCutCellsAndItsSlotWhenEmpty()
        {
            var sheet = Sheet(1.0, 2.0, 3.0, 6.0);
            var group = new ConditionalFormatting();
            var rule = new ClassicCfRule(ClassicCfRuleType.ContainsBlanks);
            group.AddSpreadCommonRule(rule);
            sheet.FormatConditions.Add(new[] { new Reference(1, 0, 4, 0) }, group, false);
            // The first group added to the sheet gets CfIndex 0, and its rule refers back to the
            // sheet's FormatConditions.
            Assert.Equal(0, group.CfIndex);
            Assert.Same(sheet.FormatConditions, rule.GetFormatConditions());
            // The average covers the group's range, rows 1 to 4: (1 + 2 + 3 + 6) / 4 = 3.
            Assert.Equal(3.0, sheet.FormatConditions.GetCfAverageValue(0));

            sheet.FormatConditions.Clear(2, 0, 3, 0);
            // Clearing rows 2 and 3 cuts a hole in the group's range, which leaves one piece above
            // it (row 1) and one below (row 4).
            Assert.Equal(new[] { new Reference(1, 0, 1, 0), new Reference(4, 0, 4, 0) }, group.RangeReferences);
            Assert.True(rule.Contains(4, 0) && !rule.Contains(2, 0));

            sheet.FormatConditions.Clear(0, 0, 10, 0);
            // Clearing a block over every remaining cell empties the group. Slot 0 is then marked
            // as deleted, and the rule no longer belongs to any FormatConditions.
            Assert.True(sheet.FormatConditions.IsDeleteCfIndex(0));
            Assert.Null(rule.GetFormatConditions());
        }

        /// <summary>
        /// Context object that Execute hands to the validator items.
        /// </summary>
        private sealed class Approval
        {
            public bool Ok;
        }

        /// <summary>
        /// An extra validator item that matches every cell and then combines the caller's approval
        /// with the verdict so far.
        /// </summary>
        private sealed class ContextValidator : DataValidator
        {
            public override bool IsValid(Worksheet sheet, int row, int column, object value) => false;

            internal override bool IsMatchedInternal(ref Conditional.MatchData matchData) => true;

            protected internal override bool Apply(ref Conditional.MatchData matchData, ref DataValidationExecutedResult result)
            {
                // The &= keeps a failure from the rule's own range check. The result also turns
                // false when the context is not an Approval or its Ok is false.
                result.IsValid &= GetContextData(matchData) is Approval a && a.Ok;
                return true;
            }
        }

        [Fact]
        public void ValidatorsJudgeThroughTheCallersContextAfterTheRulesOwnCheck()
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            // Whole-number rule between 1 and 10 over rows 0 to 3 of column 0. The validator added
            // next runs as one more item of this rule.
            var rule = sheet.DataValidations.Add(new[] { new Reference(0, 0, 3, 0) }, DataValidationType.WholeNumber, DataValidationErrorStyle.Stop, DataValidationOperator.Between, "1", "10");
            rule.AddItem(new ContextValidator());
            sheet.SetValue(1, 0, 5.0);
            // 5 lies within 1 to 10, so the verdict depends only on the approval.
            Assert.True(sheet.DataValidations.Execute(1, 0, new Approval { Ok = true }).IsValid);
            Assert.False(sheet.DataValidations.Execute(1, 0, new Approval { Ok = false }).IsValid);
            sheet.SetValue(2, 0, 50.0);
            // 50 fails the range check, and an approving context cannot make it valid again.
            Assert.False(sheet.DataValidations.Execute(2, 0, new Approval { Ok = true }).IsValid);
        }

        /// <summary>
        /// Stands in for an edit in progress: CellValue supplies the value being typed, and
        /// IsMatched decides whether a rule applies at all.
        /// </summary>
        private sealed class Typed : Win.SpreadValidateActionContext
        {
            public object Value;
            public bool Matches = true;
            public override object CellValue => Value;
            public override bool IsMatched(DataValidation validation) => Matches;
        }

        [Fact]
        public void ValidationJudgesTheTypedValueWithFormulasMovedToTheCell()
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            // The custom formula is written for the first cell of the range, A1, and shifts by row
            // for the other cells.
            var custom = sheet.DataValidations.Add(new[] { new Reference(0, 0, 9, 0) }, DataValidationType.Custom, DataValidationErrorStyle.Stop, DataValidationOperator.Between, "=B1>0", null);
            sheet.SetValue(0, 1, 1.0);
            sheet.SetValue(1, 1, -1.0);
            Assert.True(sheet.DataValidations.Execute(0, 0, "x").IsValid);
            // Row 0 checks B1 = 1 > 0 and passes, while row 1 checks B2 = -1 and fails. The value
            // "x" plays no part in this custom rule.
            Assert.False(sheet.DataValidations.Execute(1, 0, "x").IsValid);
            // Moved to row index 2, the formula refers to B3. The second formula was never given,
            // so it stays null.
            Assert.Equal("=B3>0", custom.GetFormula(true, 2, 0));
            Assert.Null(custom.GetFormula(false, 2, 0));

            sheet.DataValidations.Add(new[] { new Reference(0, 2, 2, 2) }, DataValidationType.WholeNumber, DataValidationErrorStyle.Stop, DataValidationOperator.Between, "1", "10");
            sheet.SetValue(0, 2, 5.0);
            // The cell holds 5, but the typed 50 is what gets judged, so it fails. When the
            // context reports that the rule does not match, the rule is skipped and the result is
            // valid. A typed 7 passes.
            Assert.False(sheet.DataValidations.Execute(0, 2, new Typed { Value = 50.0 }).IsValid);
            Assert.True(sheet.DataValidations.Execute(0, 2, new Typed { Value = 50.0, Matches = false }).IsValid);
            Assert.True(sheet.DataValidations.Execute(0, 2, new Typed { Value = 7.0 }).IsValid);
        }
    }
}
