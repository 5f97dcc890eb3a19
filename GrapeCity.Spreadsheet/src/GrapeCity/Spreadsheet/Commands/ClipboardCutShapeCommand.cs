using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Cuts shapes: they leave the sheet and a later paste puts them back (where pasted).</summary>
    public class ClipboardCutShapeCommand : Command
    {
        private readonly DrawingObject[] objects;

        public ClipboardCutShapeCommand(Worksheet worksheet, DrawingObject[] objects)
            : base(worksheet)
        {
            this.objects = objects ?? new DrawingObject[0];
        }

        /// <summary>Cuts the selected shapes of a sheet.</summary>
        public ClipboardCutShapeCommand(Worksheet worksheet)
            : this(worksheet, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(worksheet.Drawing.SelectedDrawingObjects, s => s.Root))))
        {
        }

        /// <summary>Cuts the selected shapes of a sheet; <paramref name="offset"/> (the shift keeping a group's other shapes in place) is the view's.</summary>
        public ClipboardCutShapeCommand(Worksheet worksheet, GrapeCity.Drawing.Size offset)
            : this(worksheet)
        {
        }

        /// <summary>The objects cut, for the paste to find.</summary>
        public DrawingObject[] GetLookupObjects() => objects;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            ClipboardCopyShapeCommand.Put(System.Linq.Enumerable.OfType<Shape>(objects));
            foreach (var o in objects) Worksheet.Drawing.Remove(o);
            result.ActionCategory = UI.ActionCategory.Drawing;
        }

        public override CommandResult Undo(bool notify = true)
        {
            foreach (var o in objects)
                if (o is Shape s) Worksheet.Drawing.Add(s);
            return CommandResult.Succeed;
        }
    }
}
