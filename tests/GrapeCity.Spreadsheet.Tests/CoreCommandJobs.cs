/*
 * Runs the sheet's undoable commands on a fresh worksheet and checks the cells or shapes each one
 * leaves. The commands covered are legacy clipboard copy and paste, shape nudging, grouping and
 * point removal, AutoSum, threaded comments, pivot field layout, and auto fill. Most tests call
 * Execute and check the sheet, then call Undo on the same command instance and check that the
 * earlier state is back. So a command must keep what it needs for reversal between those two
 * calls. Rows and columns are zero-based, so (1, 0) is A2.
 */
using System.IO;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class CoreCommandJobs
    {
        /// <summary>
        /// A new workbook set under the invariant culture keeps number and formula text independent
        /// of the machine's locale, and every test gets its own sheet, so no state carries between
        /// tests.
        /// </summary>
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        [Fact]
        public void LegacyCopyPasteMovesFormulasAndUndoes()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 2.0);
            sheet.SetValue(1, 0, 3.0);
            sheet.SetFormula(0, 1, "=A1*10");
            ((IWorksheet)sheet).Cells[0, 0].Interior.ApplyInterior(new Fill(Color.FromArgb(1, 2, 3)));
            // The source block runs from row 0 col 0 to row 0 col 1, that is A1:B1, which holds
            // the value 2, the formula =A1*10 and A1's fill.
            var copy = new LegacyClipboardCopyCommand(sheet, 0, 0, 0, 1, ManipulationOptions.All, false, false);
            // The copy's result carries the clipboard contents in CustomData, and the paste
            // command below reads them back from that same stream.
            var stream = (MemoryStream)copy.Execute().CustomData;
            // Pasting into A2:B2 overwrites A2's 3 with 2, and the formula shifts one row, =A1*10
            // becoming =A2*10, which reads the pasted 2 and gives 20.
            var paste = new LegacyClipboardPasteCommand(sheet, 1, 0, 1, 1, ManipulationOptions.All, stream);
            Assert.True(paste.Execute().Success);
            Assert.Equal(2.0, sheet.GetValue(1, 0));
            Assert.Equal("=A2*10", sheet.GetFormula(1, 1));
            Assert.Equal(20.0, sheet.GetValue(1, 1));
            // With ManipulationOptions.All the fill colour travels along with the values, so A2
            // must now carry A1's background.
            Assert.Equal(Color.FromArgb(1, 2, 3), sheet.GetStyleFormat(1, 0, true).Fill.BackgroundColor);
            // Undo restores A2's original 3, and B2 goes back to having no formula because it was
            // empty before the paste.
            paste.Undo();
            Assert.Equal(3.0, sheet.GetValue(1, 0));
            Assert.Null(sheet.GetFormula(1, 1));
        }

        [Fact]
        public void ShapeNudgeGroupAndUndo()
        {
            var sheet = NewSheet();
            var drawing = sheet.Drawing;
            // Two separate autoshapes; b exists only so that the grouping step later has two
            // members.
            var a = drawing.CreateNewShape(ShapeType.AutoShape, new GrapeCity.Drawing.Rectangle(10, 10, 60, 40));
            var b = drawing.CreateNewShape(ShapeType.AutoShape, new GrapeCity.Drawing.Rectangle(100, 50, 150, 90));
            var left = a.Bounds.X;
            // MoveRightSmall is expected to shift X by exactly one unit; comparing to six decimal
            // places absorbs floating rounding in the bounds.
            var nudge = new ShapeActionsCommand(new[] { a }, ShapeActionsCommand.Actions.MoveRightSmall);
            nudge.Execute();
            Assert.Equal(left + 1, a.Bounds.X, 6);
            nudge.Undo();
            Assert.Equal(left, a.Bounds.X, 6);
            // Grouping replaces the two top-level shapes with one group, so Count drops from 2 to
            // 1, and FindTargetSelectedShape maps the member a to that group at index 0.
            var group = new ShapeActionsCommand(new[] { a, b }, ShapeActionsCommand.Actions.Group);
            group.Execute();
            Assert.Equal(1, drawing.Count);
            Assert.Same(drawing[0], drawing.FindTargetSelectedShape(a));
            // Undoing the group puts both shapes back at top level, with a detached from any
            // parent.
            group.Undo();
            Assert.Equal(2, drawing.Count);
            Assert.Null(a.Parent);
        }
            [Fact]
        public void AutoSumOfTheNumbersAboveAndUndo()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 1.0);
            sheet.SetValue(1, 0, 2.0);
            sheet.SetValue(2, 0, 4.0);
            // Only A4 is selected, the empty cell directly under the numbers, so AutoSum has to
            // find the numeric run A1:A3 above it by itself.
            sheet.View.AddSelection(3, 0, 3, 0, true, true);
            var sum = AutoSumCommand.Create(sheet, GrapeCity.CalcEngine.BuiltinFunction.SUM, true);
            var result = sum.Execute();
            // 1 + 2 + 4 = 7, written as a SUM over the detected run.
            Assert.Equal("=SUM(A1:A3)", sheet.GetFormula(3, 0));
            Assert.Equal(7.0, sheet.GetValue(3, 0));
            // The command's result reports the selection to show afterwards, here the formula cell
            // A4 itself.
            Assert.Equal(new Reference(3, 0), result.GetSelection(0));
            sum.Undo();
            Assert.Null(sheet.GetFormula(3, 0));
        }

        [Fact]
        public void ThreadedCommentReplyEditResolveAndUndo()
        {
            var sheet = NewSheet();
            // Both commands target B2: the first opens the thread and the second is added to it.
            var post = new ThreadedCommentCommand(sheet, 1, 1, "first");
            post.Execute();
            var reply = new ThreadedCommentCommand(sheet, 1, 1, "second");
            reply.Execute();
            // Count is 1 after two posts, so it counts replies only, and Replies[0] is the second
            // text.
            var thread = (ICommentThreaded)sheet.GetComment(1, 1);
            Assert.Equal(1, thread.Count);
            // The delete command is built from the reply object rather than from a cell position.
            var delete = new ThreadedCommentCommand(thread.Replies[0], null, ThreadedCommandAction.DeleteComment);
            delete.Execute();
            Assert.Equal(0, thread.Count);
            // Undo puts the deleted reply back with its original text.
            delete.Undo();
            Assert.Equal("second", thread.Replies[0].Text());
            // Resolving through a reply marks the whole thread as resolved.
            new ThreadedCommentCommand(thread.Replies[0], null, ThreadedCommandAction.ResolveThread).Execute();
            Assert.True(thread.Resolved);
        }
            [Fact]
        public void PivotFieldListLayoutAppliedAndUndone()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            IWorksheet worksheet = workbook.ActiveSheet;
            // The two-dimensional array fills A1:B4: a header row and three region rows.
            worksheet.SetValue(0, 0, new object[,] { { "Region", "Quantity" }, { "East", 10 }, { "West", 7 }, { "East", 1 } });
            // The pivot cache is built over a table laid on that data, and the pivot table is
            // placed at E1.
            var pivot = workbook.PivotCaches.Create(worksheet.Tables.Add(0, 0, 4, 2)).CreatePivotTable(worksheet.Cells["E1"]);
            // Field 0 (Region) is laid out as rows, and field 1 (Quantity) becomes a data field
            // shown as Total.
            var layout = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.UpdateFields(pivot,
                new[] { System.Tuple.Create(0, GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Row) },
                new[] { System.Tuple.Create(new GrapeCity.Spreadsheet.PivotTables.PivotDataField(1) { Name = "Total" }, (string)null) });
            layout.Execute();
            // Output starts at E1: the data header Total sits at F1, the first row label East at
            // E2, and East's total 10 + 1 = 11 at F2.
            Assert.Equal("Total", worksheet.Cells["F1"].Value);
            Assert.Equal("East", worksheet.Cells["E2"].Value);
            Assert.Equal(11.0, worksheet.Cells["F2"].Value);
            // Undoing the layout leaves the pivot area without computed values.
            layout.Undo();
            Assert.Null(worksheet.Cells["F2"].Value);
        }
            [Fact]
        public void AutoFillContinuesSeriesAndMovesFormulas()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 1.0);
            sheet.SetValue(1, 0, 3.0);
            sheet.SetFormula(0, 1, "=A1*2");
            sheet.SetFormula(1, 1, "=A2*2");
            // The source A1:B2 is filled down to row 3 (A1:B4); the series step is taken from the
            // source's two numbers, 3 − 1 = 2.
            var fill = new AutoFillCommand(sheet, new Reference(0, 0, 1, 1), 0, 0, 3, 1, AutoFillType.AutoFill);
            fill.Execute();
            // 3 + 2 = 5 and 5 + 2 = 7 continue the series.
            Assert.Equal(5.0, sheet.GetValue(2, 0));
            Assert.Equal(7.0, sheet.GetValue(3, 0));
            // The formulas repeat shifted by row, so B4 becomes =A4*2, and 7 × 2 = 14.
            Assert.Equal("=A4*2", sheet.GetFormula(3, 1));
            Assert.Equal(14.0, sheet.GetValue(3, 1));
            // Undo clears the filled cells while the source cells stay.
            fill.Undo();
            Assert.Null(sheet.GetValue(2, 0));
            // Filling by months from the last day of January gives the end of February in that
            // leap year, so a day past the target month's end clamps to its last day.
            sheet.SetValue(5, 0, new System.DateTime(2024, 1, 31));
            new AutoFillCommand(sheet, new Reference(5, 0), 5, 0, 6, 0, AutoFillType.FillMonths).Execute();
            Assert.Equal(new System.DateTime(2024, 2, 29), sheet.GetValue(6, 0));
        }

        [Fact]
        public void DragFillKindsTakeTheirPartsAndAFillUpwardsStepsBack()
        {
            var sheet = NewSheet();
            var red = Color.FromArgb(200, 0, 0);
            for (int c = 0; c < 4; c++)
            {
                sheet.SetValue(0, c, 5.0);
                ((IWorksheet)sheet).Cells[0, c].Interior.ApplyInterior(new Fill(red));
            }
            // C2 holds text beforehand, so the formatting-only fill in column C can show that it
            // leaves values alone.
            sheet.SetValue(1, 2, "kept");
            // The numbers the grid's drag-fill menu passes: 1 copy cells, 2 fill series, 3 formatting only, 4 without formatting.
            for (int c = 0; c < 4; c++)
                new AutoFillCommand(sheet, new Reference(0, c), 0, c, 1, c, (AutoFillType)(c + 1)).Execute();
            // Column A (copy cells): both the 5 and the red fill are copied.
            Assert.Equal(5.0, sheet.GetValue(1, 0));
            Assert.Equal(red, sheet.GetStyleFormat(1, 0, true).Fill.BackgroundColor);
            // Column B (fill series): a single number steps up by one, 5 → 6.
            Assert.Equal(6.0, sheet.GetValue(1, 1));
            // Column C (formatting only): "kept" survives but the red fill arrives.
            Assert.Equal("kept", sheet.GetValue(1, 2));
            Assert.Equal(red, sheet.GetStyleFormat(1, 2, true).Fill.BackgroundColor);
            // Column D (without formatting): the value is copied but the fill is not.
            Assert.Equal(5.0, sheet.GetValue(1, 3));
            Assert.NotEqual(red, sheet.GetStyleFormat(1, 3, true).Fill.BackgroundColor);

            // The source E8:E9 (1, 2) is filled upward to row 5, so the series runs backward by
            // the same step of 1.
            sheet.SetValue(7, 4, 1.0);
            sheet.SetValue(8, 4, 2.0);
            new AutoFillCommand(sheet, new Reference(7, 4, 8, 4), 5, 4, 8, 4, AutoFillType.AutoFill).Execute();
            // Row 6 gets 1 − 1 = 0 and row 5 gets 0 − 1 = −1.
            Assert.Equal(0.0, sheet.GetValue(6, 4));
            Assert.Equal(-1.0, sheet.GetValue(5, 4));
        }
            [Fact]
        public void ShapeHitTestsFollowLinesAndTurns()
        {
            var drawing = NewSheet().Drawing;
            // The hit-test bounds match the box's own rectangle, so points are tested in the
            // shape's unrotated frame.
            var box = drawing.CreateNewShape(ShapeType.AutoShape, new GrapeCity.Drawing.Rectangle(0, 0, 100, 20));
            var bounds = new GrapeCity.Drawing.Rectangle(0, 0, 100, 20);
            Assert.Same(box, box.HitTest(null, 90, 10, bounds, 1).Target);
            // Turned 90 degrees about its centre (50, 10), the box covers x 40..60 and y −40..60,
            // so (90, 10) now misses and (50, 45) hits, although the unrotated box does not
            // contain it.
            box.Rotation = 90;
            Assert.Equal(HitTestInfo.Transparent.HitTest, box.HitTest(null, 90, 10, bounds, 1).HitTest);
            Assert.Same(box, box.HitTest(null, 50, 45, bounds, 1).Target);
            // A connection shape added with default geometry is tested inside a 100 by 100 box.
            var line = drawing.Add(new ConnectionShape(drawing));
            var lineBounds = new GrapeCity.Drawing.Rectangle(0, 0, 100, 100);
            // (51, 49) lies one unit off the diagonal between the box's top-left and bottom-right
            // corners and counts as a hit, while (90, 10) lies far from it and is transparent.
            Assert.Same(line, line.HitTest(null, 51, 49, lineBounds, 1).Target);
            Assert.Equal(HitTestInfo.Transparent.HitTest, line.HitTest(null, 90, 10, lineBounds, 1).HitTest);
        }
            [Fact]
        public void FreeFormDrawnThenAPointRemovedAndUndone()
        {
            var drawing = NewSheet().Drawing;
            var builder = drawing.BuildFreeform(true, false, true);
            // Each node gives only its end point as a straight corner; the four remaining
            // coordinates are NaN.
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 10, 10, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 110, 10, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 60, 90, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 10, 60, double.NaN, double.NaN, double.NaN, double.NaN);
            var shape = builder.ConvertToShape(null, false, true, true);
            Assert.Equal(1, drawing.Count);
            // The bounds span the nodes' extremes: x from 10 to 110 and y from 10 to 90.
            Assert.Equal(new GrapeCity.Drawing.Rectangle(10, 10, 110, 90), shape.Bounds);
            // Node 3 of path 0 is the point (10, 60); the UI helper must allow its removal before
            // the command is tried.
            Assert.True(GrapeCity.Spreadsheet.UI.UIHelper.IsShapePointsRemovable(shape, builder.GetNode(0, 3)));
            // This overload removes node 3 of path 0 from the shape.
            var remove = new ShapeActionsCommand(shape, 0, 3, GrapeCity.Drawing.Size.Empty);
            remove.Execute();
            Assert.Equal(3, shape.Geometry.GetNodes(0, out _, false).Length);
            // The bounds do not change, because the remaining nodes (10,10), (110,10) and (60,90)
            // still reach every extreme.
            Assert.Equal(new GrapeCity.Drawing.Rectangle(10, 10, 110, 90), shape.Bounds);
            remove.Undo();
            Assert.Equal(4, shape.Geometry.GetNodes(0, out _, false).Length);
        }
    }
}
