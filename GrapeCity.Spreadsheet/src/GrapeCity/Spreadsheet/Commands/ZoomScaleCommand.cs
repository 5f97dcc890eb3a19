/*
 * Sets a sheet's zoom from a whole percent, or switches on zoom-to-fit, then asks the UI manager,
 * when there is one, to redo layout. SaveUndoState has to run before ExecuteCore so that Undo can
 * put back the old zoom and fit flag.
 */
namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Sets a sheet's zoom in percent (0: the zoom that fits a chart sheet's chart); undo puts the old zoom back.</summary>
    public class ZoomScaleCommand : Command
    {
        private readonly int scale;
        private double oldZoom;
        private bool oldFit;

        public ZoomScaleCommand(Worksheet worksheet, int scale)
            : base(worksheet)
        {
            this.scale = scale;
        }

        public int Scale => scale;

        public override bool StopClipboardCopying => false;

        public override void SaveUndoState()
        {
            oldZoom = Worksheet.View.Zoom;
            oldFit = Worksheet.View.ZoomToFit;
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            // Zero and any negative percent both turn fitting on and leave the stored zoom scale
            // as it was.
            if (scale <= 0) Worksheet.View.ZoomToFit = true;
            else
            {
                Worksheet.View.ZoomToFit = false;
                Worksheet.View.ZoomScale = scale;
            }
            result.Worksheet = Worksheet;
            Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Layout);
        }

        public override CommandResult Undo(bool notify = true)
        {
            // The saved value goes back through Zoom rather than ZoomScale, and then the saved fit
            // flag is set.
            Worksheet.View.Zoom = oldZoom;
            Worksheet.View.ZoomToFit = oldFit;
            if (notify) Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(Worksheet.Workbook, UI.ActionCategory.Layout);
            return CommandResult.Succeed;
        }
    }
}
