using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Moves a chart to another sheet (the Move Chart dialog): to a new chart sheet of the given name, or onto an existing sheet,
    /// keeping its place there. The chart's host moves with it. Undo takes it back (and the chart sheet made for it away).
    /// </summary>
    public class ChartActionsCommand : Command
    {
        private readonly IChartObject chart;
        private readonly string targetSheetName;
        private readonly bool newSheet;
        private Worksheet source, target, created;
        private AnchorPoint start, end;

        public ChartActionsCommand(Worksheet worksheet, IChartObject chart, string targetSheetName, bool newSheet)
            : base(worksheet)
        {
            this.chart = chart;
            this.targetSheetName = targetSheetName;
            this.newSheet = newSheet;
        }

        private GraphicFrame Frame => (chart as ChartObject)?.Parent;

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            if (Worksheet == null || Frame == null || string.IsNullOrEmpty(targetSheetName)) return CommandResult.Failed;
            if (!newSheet && Worksheet.Workbook.FindSheet(targetSheetName) == null) return CommandResult.Failed;
            return CommandResult.Succeed;
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var frame = Frame;
            source = frame.WorksheetDrawing.Worksheet;
            start = frame.StartAnchorPoint;
            end = frame.EndAnchorPoint;
            var workbook = source.Workbook;
            if (newSheet)
            {
                created = workbook.Worksheets.Insert(workbook.Worksheets.IndexOf(source), targetSheetName, WorksheetType.ChartSheet);
                target = created;
            }
            else
            {
                target = workbook.FindSheet(targetSheetName);
            }
            Move(frame, source, target);
            result.Worksheet = target;
            result.ActiveObject = frame;
            result.ActionCategory = UI.ActionCategory.Drawing;
        }

        public override CommandResult Undo(bool notify = true)
        {
            var frame = Frame;
            if (frame == null || source == null) return CommandResult.Failed;
            Move(frame, target, source);
            frame.StartAnchorPoint = start;
            frame.EndAnchorPoint = end;
            if (created != null) source.Workbook.Worksheets.Remove(created);
            created = null;
            return CommandResult.Succeed;
        }

        // The frame leaves one sheet's drawing for the other's, at the same anchors; the chart's host follows.
        private void Move(GraphicFrame frame, Worksheet from, Worksheet to)
        {
            if (from == to) return;
            var keepStart = frame.StartAnchorPoint;
            var keepEnd = frame.EndAnchorPoint;
            from.Drawing.Remove(frame);
            to.Drawing.Add(frame);
            frame.StartAnchorPoint = keepStart;
            frame.EndAnchorPoint = keepEnd;
            frame.GraphicObject?.AssociatedObject?.MoveTo(to);
        }
    }
}
