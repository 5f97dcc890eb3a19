using System.IO;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class ClipboardAndDrawingJobs
    {
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        [Fact]
        public void LegacyCopyPasteMovesFormulasAndUndoes()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 2.0);
            sheet.SetValue(1, 0, 3.0);
            sheet.SetFormula(0, 1, "=A1*10");
            ((IWorksheet)sheet).Cells[0, 0].Interior.ApplyInterior(new Fill(Color.FromArgb(1, 2, 3)));
            var copy = new LegacyClipboardCopyCommand(sheet, 0, 0, 0, 1, ManipulationOptions.All, false, false);
            var stream = (MemoryStream)copy.Execute().CustomData;
            var paste = new LegacyClipboardPasteCommand(sheet, 1, 0, 1, 1, ManipulationOptions.All, stream);
            Assert.True(paste.Execute().Success);
            Assert.Equal(2.0, sheet.GetValue(1, 0));
            Assert.Equal("=A2*10", sheet.GetFormula(1, 1));
            Assert.Equal(20.0, sheet.GetValue(1, 1));
            Assert.Equal(Color.FromArgb(1, 2, 3), sheet.GetStyleFormat(1, 0, true).Fill.BackgroundColor);
            paste.Undo();
            Assert.Equal(3.0, sheet.GetValue(1, 0));
            Assert.Null(sheet.GetFormula(1, 1));
        }

        [Fact]
        public void ShapeNudgeGroupAndUndo()
        {
            var sheet = NewSheet();
            var drawing = sheet.Drawing;
            var a = drawing.CreateNewShape(ShapeType.AutoShape, new GrapeCity.Drawing.Rectangle(10, 10, 60, 40));
            var b = drawing.CreateNewShape(ShapeType.AutoShape, new GrapeCity.Drawing.Rectangle(100, 50, 150, 90));
            var left = a.Bounds.X;
            var nudge = new ShapeActionsCommand(new[] { a }, ShapeActionsCommand.Actions.MoveRightSmall);
            nudge.Execute();
            Assert.Equal(left + 1, a.Bounds.X, 6);
            nudge.Undo();
            Assert.Equal(left, a.Bounds.X, 6);
            var group = new ShapeActionsCommand(new[] { a, b }, ShapeActionsCommand.Actions.Group);
            group.Execute();
            Assert.Equal(1, drawing.Count);
            Assert.Same(drawing[0], drawing.FindTargetSelectedShape(a));
            group.Undo();
            Assert.Equal(2, drawing.Count);
            Assert.Null(a.Parent);
        }
    }
}
