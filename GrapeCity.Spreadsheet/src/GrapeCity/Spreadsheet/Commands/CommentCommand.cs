namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Starts a new threaded comment on the active cell (an empty thread the comment card then fills; it takes the place of what
    /// the cell had). Undo puts the cell's earlier comment back.
    /// </summary>
    public class CommentCommand : Command
    {
        private int row, column;
        private CommentBase previous;
        private ThreadedComment added;

        public CommentCommand(Worksheet worksheet)
            : base(worksheet)
        {
        }

        /// <summary>The thread the command made.</summary>
        public ICommentThreaded Comment => added;

        protected override CommandResult BeforeExecute(bool preCheck) => Worksheet == null ? CommandResult.Failed : CommandResult.Succeed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            Worksheet.View.GetActiveCell(out row, out column);
            previous = Worksheet.GetComment(row, column);
            added = Worksheet.AddThreadedComment(row, column, string.Empty, null);
            result.Worksheet = Worksheet;
            result.ActiveCell = new GrapeCity.CalcEngine.CellReference(row, column);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (added == null) return CommandResult.Failed;
            Worksheet.GetCommentStorage()[row, column] = previous;
            added = null;
            if (notify) Worksheet.WorkbookSet?.NotifyState(new UI.CellStateEventArgs { Comment = true });
            return CommandResult.Succeed;
        }
    }
}
