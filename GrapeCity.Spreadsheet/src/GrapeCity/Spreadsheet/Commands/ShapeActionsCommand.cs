using System.Collections.Generic;
using System.IO;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Actions on shapes that can be undone: putting a picture on the sheet, deleting, bringing to front or sending back.</summary>
    public class ShapeActionsCommand : Command
    {
        public enum Actions
        {
            InsertPicture = 0,
            Delete = 1,
            BringToFront = 2,
            SendToBack = 3,
            FormatControl = 4,
        }

        private readonly byte[] picture;
        private readonly Shape[] shapes;
        private readonly List<Shape> done = new List<Shape>();

        /// <summary>Puts a picture (its bytes read from <paramref name="stream"/>) at the active cell.</summary>
        public ShapeActionsCommand(Worksheet worksheet, Stream stream)
            : base(worksheet)
        {
            Action = Actions.InsertPicture;
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                picture = ms.ToArray();
            }
        }

        public ShapeActionsCommand(Worksheet worksheet, Shape[] shapes, Actions action)
            : base(worksheet)
        {
            this.shapes = shapes;
            Action = action;
        }

        public Actions Action { get; }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var drawing = Worksheet.Drawing;
            done.Clear();
            switch (Action)
            {
                case Actions.InsertPicture:
                    {
                        int w = 100, h = 100;
                        try
                        {
                            using (var img = System.Drawing.Image.FromStream(new MemoryStream(picture)))
                            {
                                w = img.Width;
                                h = img.Height;
                            }
                        }
                        catch (System.ArgumentException)
                        {
                        }
                        var start = new AnchorPoint(Worksheet.View.ActiveRow, 0, Worksheet.View.ActiveColumn, 0);
                        var rect = drawing.GetRectangle(start, start);
                        var shape = new Shape(drawing, ShapeType.Picture) { Picture = picture, StartAnchorPoint = start, EndAnchorPoint = drawing.GetAnchorPoint(rect.X + w, rect.Y + h) };
                        done.Add(drawing.Add(shape));
                        result.ActiveObject = shape;
                        break;
                    }
                case Actions.Delete:
                    foreach (var s in shapes) { drawing.Remove(s); done.Add(s); }
                    break;
                case Actions.BringToFront:
                case Actions.SendToBack:
                    foreach (var s in shapes) { drawing.ZOrder(s, Action == Actions.BringToFront); done.Add(s); }
                    break;
            }
            result.ActionCategory = UI.ActionCategory.Drawing;
        }

        public override CommandResult Undo(bool notify = true)
        {
            var drawing = Worksheet.Drawing;
            switch (Action)
            {
                case Actions.InsertPicture: foreach (var s in done) drawing.Remove(s); break;
                case Actions.Delete: foreach (var s in done) drawing.Add(s); break;
                case Actions.BringToFront:
                case Actions.SendToBack: foreach (var s in done) drawing.ZOrder(s, Action != Actions.BringToFront); break;
            }
            return CommandResult.Succeed;
        }
    }
}
