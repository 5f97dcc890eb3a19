/*
 * Wraps each given range with the command's sheet into a WorksheetReference and hands them, with
 * the cut flag, to the workbook set's clipboard border. It also reports them in the result as the
 * copying ranges. No cell changes, so no undo is kept.
 */
namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Marks ranges as copied (or cut): the moving border shows around them until a paste or another action.</summary>
    public class ClipboardCopyCommand : Command
    {
        private readonly Reference[] ranges;

        public ClipboardCopyCommand(Worksheet worksheet, Reference[] ranges, bool cut)
            : base(worksheet)
        {
            this.ranges = ranges;
            Cut = cut;
            UndoSupport = UndoSupport.None;
        }

        public bool Cut { get; }

        public override bool StopClipboardCopying => false;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var refs = new WorksheetReference[ranges.Length];
            for (int i = 0; i < ranges.Length; i++) refs[i] = new WorksheetReference(Worksheet, ranges[i]);
            // With no workbook set no border is shown, but the result still carries the ranges and
            // the Cut or Copy action.
            Worksheet.WorkbookSet?.StartClipboardUI(refs, Cut);
            result.CopyingRanges = refs;
            result.CommandAction = Cut ? CommandActions.Cut : CommandActions.Copy;
        }
    }
}
