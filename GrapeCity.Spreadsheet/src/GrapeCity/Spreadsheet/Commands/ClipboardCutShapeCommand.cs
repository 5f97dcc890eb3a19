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

        /// <summary>The objects cut, for the paste to find.</summary>
        public DrawingObject[] GetLookupObjects() => objects;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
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
