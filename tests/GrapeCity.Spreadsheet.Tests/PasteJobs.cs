/*
 * Checks a set of model operations the grid relies on: carrying sheet names along on paste,
 * layering alternating styles, editing free-form paths, adding slicers, formatting notes,
 * replacing comments, placing note lines and moving charts. Most of these tests run a command,
 * check the model, then undo it and check that the earlier state returns.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>What the grid asks of the model around a paste, while drawing free-forms, when putting slicers on a table, formatting a note, starting a comment and moving a chart.</summary>
    public class PasteJobs
    {
        /// <summary>
        /// Each test gets a fresh workbook with the invariant culture, so no state is shared
        /// between tests.
        /// </summary>
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        [Fact]
        public void PastedFormulasBringTheSourceSheetsOwnNamesAlong()
        {
            var source = NewSheet();
            var target = source.Workbook.Worksheets.Add("Target");
            source.SetValue(0, 0, 4.0);
            // Rate is a name of the source sheet. Target's A1 holds 100, so the result tells which
            // A1 the pasted name resolves to.
            source.Names.Add("Rate", "=$A$1");
            target.SetValue(0, 0, 100.0);
            target.SetFormula(0, 1, "=Rate*2");
            source.Names.Add("Step", "=$A$1+1");
            target.SetFormula(0, 2, "=LAMBDA(x,x*2)(Step)");

            // After the names are brought over, Rate*2 gives 4 × 2 = 8, so the name still points
            // at the source's A1. Step gives 4 + 1 = 5, and the LAMBDA doubles it to 10.
            target.Names.CreateCustomNameWhenClipBoardPaste(0, 0, 1, 3, source);

            Assert.NotNull(target.Names.Find("Rate"));
            Assert.Equal(8.0, target.GetValue(0, 1));
            Assert.Equal(10.0, target.GetValue(0, 2));
        }

        [Fact]
        public void AlternatingColumnStylesLieUnderTheAlternatingRows()
        {
            var sheet = NewSheet();
            IWorksheet ws = sheet;
            ws.Styles.AlternatingColumns.Count = 2;
            ws.Styles.AlternatingColumns[1].Interior.ApplyInterior(new Fill(Color.FromArgb(1, 2, 3)));
            // With two alternating column styles, column 3 takes the second one.
            Assert.Equal(Color.FromArgb(1, 2, 3), sheet.GetStyleFormat(0, 3, true).Fill.BackgroundColor);

            ws.Styles.AlternatingRows.Count = 1;
            ws.Styles.AlternatingRows[0].Interior.ApplyInterior(new Fill(Color.FromArgb(9, 9, 9)));
            // Once a row style is set, its fill wins over the column fill in the same cell, so row
            // styles lie on top.
            Assert.Equal(Color.FromArgb(9, 9, 9), sheet.GetStyleFormat(0, 3, true).Fill.BackgroundColor);
        }

        [Fact]
        public void FreeFormNodesHaveNeighboursAroundAClosedPathOnly()
        {
            var builder = new FreeFormBuilder(null);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 0, 0, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 10, 0, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 5, 5, double.NaN, double.NaN, double.NaN, double.NaN);
            // ReplaceLastNode moves the third node from (5,5) to (10,10) instead of adding a
            // fourth node.
            builder.ReplaceLastNode(SegmentType.Line, EditingType.Corner, 10, 10, double.NaN, double.NaN, double.NaN, double.NaN);
            var first = builder.GetNode(0, 0);
            Assert.Equal(new Point(10, 10), builder.GetNode(0, 2).Location);
            Assert.False(builder.IsClosedPath(0));
            // On an open path the first node has no neighbour on the side asked for.
            Assert.Null(builder.GetNeighborNode(first, true));

            builder.Close();
            Assert.True(builder.IsClosedPath(0));
            // Closing the path wraps round, so the first node's neighbour on that side becomes the
            // last node, (10,10).
            Assert.Equal(new Point(10, 10), builder.GetNeighborNode(first, true).Value.Location);
            builder.OpenPath();
            Assert.False(builder.IsClosedPath(0));
        }
    
        [Fact]
        public void SlicersPutOnATableGoWithTheirCachesOnUndo()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, "Region");
            sheet.SetValue(0, 1, "Sales");
            sheet.SetValue(1, 0, "North");
            sheet.SetValue(1, 1, 5.0);
            var table = sheet.Tables.Add(0, 0, 2, 2, true);

            // Slicers are placed at left 100 and top 50, one for each column name given.
            var command = SlicerActionsCommand.FromTable(table, 100, 50, new[] { "Region", "Sales" });
            Assert.True(command.Execute().Success);
            Assert.Equal(2, table.Slicers.Count);
            Assert.Equal("Region", table.Slicers[0].Caption);
            Assert.Equal(2, sheet.Drawing.Count);
            Assert.Equal(100.0, sheet.Drawing[0].Bounds.Left, 6);

            command.Undo();
            Assert.Empty(table.Slicers);
            Assert.Equal(0, sheet.Drawing.Count);
            // Undo also removes the slicer caches the command created, not only the slicers and
            // their drawings.
            Assert.Equal(0, sheet.Workbook.SlicerCaches.Count);
        }
    
        [Fact]
        public void NoteFormattedThroughACopyTakesItsSizeLineAndTextAndUndoes()
        {
            var sheet = NewSheet();
            var comment = sheet.AddComment(0, 0, "plain");
            var note = sheet.Drawing.Add(new CellNote(sheet.Drawing, comment) { StartAnchorPoint = new AnchorPoint(0, 0, 1, 0), EndAnchorPoint = new AnchorPoint(3, 0, 3, 0) });
            var copy = note.Clone();
            copy.EndAnchorPoint = new AnchorPoint(6, 0, 4, 0);
            copy.Pen = new Pen(new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateArgbColor(255, 1, 2, 3)), 2);
            var text = new RichText("bold");

            // The command takes the copy's anchor and pen and the new text onto the note and its
            // comment. The pen instance is shared, not copied.
            var command = new ShapeActionsCommand(note, copy, text);
            Assert.True(command.Execute().Success);
            Assert.Equal(new AnchorPoint(6, 0, 4, 0), note.EndAnchorPoint);
            Assert.Same(copy.Pen, note.Pen);
            Assert.Equal("bold", comment.RichText.Text);

            // Undo restores the original end anchor, the missing pen and the old text.
            command.Undo();
            Assert.Equal(new AnchorPoint(3, 0, 3, 0), note.EndAnchorPoint);
            Assert.Null(note.Pen);
            Assert.Equal("plain", comment.RichText.Text);
        }
    
        [Fact]
        public void NewCommentTakesTheActiveCellAndUndoGivesItsNoteBack()
        {
            var sheet = NewSheet();
            sheet.View.SetActiveCell(2, 1);
            var note = sheet.AddComment(2, 1, "old note");

            // The command replaces the note that already sits on the active cell, (2,1).
            var command = new CommentCommand(sheet);
            Assert.True(command.Execute().Success);
            Assert.Same(command.Comment, sheet.GetComment(2, 1));

            command.Undo();
            // Undo puts back the very same comment object, not a copy of it.
            Assert.Same(note, sheet.GetComment(2, 1));
        }
    
        [Fact]
        public void NoteLineMeetsTheBoxWhereItIsNearestTheCell()
        {
            var sheet = NewSheet();
            var note = new CellNote(sheet.Drawing, sheet.AddComment(0, 0, "n"));
            var box = new Rectangle(100, 10, 200, 60);

            var beside = new Point(80, 20);
            var above = new Point(150, 0);
            var within = new Point(150, 30);

            // Points outside the box are moved onto its nearest edge. (80,20) meets the left edge
            // at x=100, and (150,0) meets the top edge at y=10.
            Assert.Equal(new Point(100, 20), note.GetStartPointLocation(ref beside, box, false));
            Assert.Equal(new Point(150, 10), note.GetStartPointLocation(ref above, box, false));
            Assert.Equal(new Point(200, 30), note.GetStartPointLocation(ref within, box, true));
        }
    
        [Fact]
        public void ChartMovedToANewChartSheetComesBackOnUndo()
        {
            var sheet = NewSheet();
            var chart = new ChartObject(null);
            var frame = sheet.Drawing.Add(new GraphicFrame(sheet.Drawing, chart) { StartAnchorPoint = new AnchorPoint(1, 0, 1, 0), EndAnchorPoint = new AnchorPoint(8, 0, 5, 0) });

            // The frame itself moves to a new sheet named Chart1, so the same object changes
            // drawing.
            var command = new ChartActionsCommand(sheet, chart, "Chart1", true);
            Assert.True(command.Execute().Success);
            var chartSheet = sheet.Workbook.Worksheets["Chart1"];
            Assert.Same(chartSheet.Drawing, frame.WorksheetDrawing);
            Assert.Equal(0, sheet.Drawing.Count);

            command.Undo();
            Assert.Same(sheet.Drawing, frame.WorksheetDrawing);
            // Undo moves the frame back, deletes the Chart1 sheet and keeps the frame's anchors.
            Assert.Null(sheet.Workbook.Worksheets["Chart1"]);
            Assert.Equal(new AnchorPoint(8, 0, 5, 0), frame.EndAnchorPoint);
        }
    }
}
