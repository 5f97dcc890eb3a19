/*
 * Base for commands that change how rows and columns are laid out. SaveUndoState keeps the sheet's
 * whole LayoutManager state as one object, and Undo hands that object back and asks the UI to
 * repaint the layout. Subclasses call Done after their change so the result names the sheet and
 * the layout category.
 */
namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>A command that changes how rows and columns are laid out; undo puts the whole layout of the sheet back.</summary>
    public abstract class LayoutCommand : Command
    {
        private object saved;

        protected LayoutCommand(Worksheet worksheet)
            : base(worksheet)
        {
        }

        public override bool StopClipboardCopying => false;

        public override void SaveUndoState() => saved = Worksheet?.LayoutManager.SaveState();

        public override CommandResult Undo(bool notify = true)
        {
            // Fails without touching the layout when SaveUndoState never ran or the command has no
            // sheet.
            if (saved == null || Worksheet == null) return CommandResult.Failed;
            Worksheet.LayoutManager.RestoreState(saved);
            if (notify) Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Layout);
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }

        /// <summary>
        /// Needs a non-null Worksheet, because it reads Worksheet.WorkbookSet directly.
        /// </summary>
        protected void Done(ref CommandResult result)
        {
            result.Worksheet = Worksheet;
            result.ActionCategory = UI.ActionCategory.Layout;
            Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Layout);
        }
    }
}
