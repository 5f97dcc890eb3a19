using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Pastes the shapes of the shape clipboard onto a sheet: new copies, at their places, moved a step down and right
    /// while a copy of them already lies there; they become the selection. Undo takes them off.
    /// </summary>
    public class ClipboardPasteShapeCommand : Command
    {
        /// <summary>The pixels a paste over the copied shapes moves the new ones by.</summary>
        private const double Step = 10;

        private readonly List<Shape> pasted = new List<Shape>();

        public ClipboardPasteShapeCommand(Worksheet worksheet)
            : base(worksheet)
        {
        }

        public override bool StopClipboardCopying => false;

        protected override CommandResult BeforeExecute(bool preCheck) => ClipboardCopyShapeCommand.Clipboard.Count == 0 ? CommandResult.Failed : CommandResult.Succeed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var drawing = Worksheet.Drawing;
            pasted.Clear();
            drawing.DeselectAll();
            foreach (var copy in ClipboardCopyShapeCommand.Clipboard)
            {
                var shape = copy.Clone();
                shape.Name = null;
                shape.WorksheetDrawing = drawing;
                var rect = drawing.GetRectangle(shape.StartAnchorPoint, shape.EndAnchorPoint);
                while (Occupied(drawing, rect)) rect.Offset(Step, Step);
                drawing.Add(shape);
                drawing.UpdateDrawingObjectAnchorPoints(shape, ref rect);
                shape.Select(true);
                pasted.Add(shape);
                result.ActiveObject = shape;
            }
            result.ActionCategory = UI.ActionCategory.Drawing;
        }

        private static bool Occupied(WorksheetDrawing drawing, Rectangle rect)
        {
            for (int i = 0; i < drawing.Count; i++)
            {
                var b = drawing[i].Bounds;
                if (b.X == rect.X && b.Y == rect.Y && b.Width == rect.Width && b.Height == rect.Height) return true;
            }
            return false;
        }

        public override CommandResult Undo(bool notify = true)
        {
            foreach (var s in pasted) Worksheet.Drawing.Remove(s);
            pasted.Clear();
            return CommandResult.Succeed;
        }
    }
}
