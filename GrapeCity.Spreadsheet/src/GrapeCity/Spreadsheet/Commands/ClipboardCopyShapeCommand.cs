using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Copies the selected shapes of a sheet (the active sheet of the workbook it runs on when made without one) to the
    /// shape clipboard: copies of them, which a <see cref="ClipboardPasteShapeCommand"/> puts on a sheet.
    /// </summary>
    public class ClipboardCopyShapeCommand : Command
    {
        private static List<Shape> clipboard = new List<Shape>();

        public ClipboardCopyShapeCommand()
        {
            UndoSupport = UndoSupport.None;
        }

        public ClipboardCopyShapeCommand(Worksheet worksheet)
            : base(worksheet)
        {
            UndoSupport = UndoSupport.None;
        }

        public override bool StopClipboardCopying => false;

        /// <summary>Copies of the shapes copied last (none yet: empty).</summary>
        internal static IList<Shape> Clipboard => clipboard;

        /// <summary>Puts copies of shapes on the shape clipboard (its former content goes).</summary>
        internal static void Put(IEnumerable<Shape> shapes)
        {
            clipboard = shapes.Where(s => s != null).Select(s => s.Clone()).ToList();
        }

        public override CommandResult Execute(Workbook workbook)
        {
            if (Worksheet == null) Worksheet = workbook?.ActiveSheet as Worksheet;
            return base.Execute(workbook);
        }

        protected override CommandResult BeforeExecute(bool preCheck) => Worksheet == null || !Worksheet.Drawing.ContainsSelectedDrawingObjects ? CommandResult.Failed : CommandResult.Succeed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            Put(Worksheet.Drawing.SelectedDrawingObjects.Select(s => (Shape)s.Root).Distinct());
            result.CommandAction = CommandActions.Copy;
        }
    }
}
