/*
 * Posts, edits, deletes or resolves a cell's threaded comment, and reverses the change on undo.
 * The constructor fixes the Action. ExecuteCore branches on it and, before changing anything,
 * records what Undo will need: the old text or the reply's position. Undo then branches the same
 * way on that saved state. Resolving flips the root thread's flag in both directions, so execute
 * and undo are the same step. Both paths notify the workbook set of a comment state change.
 */
namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Changes to the threaded comments of a cell that can be undone: posting a text (a new thread on a cell without
    /// one, else a reply to its thread), deleting a comment (a reply, or the whole thread), editing its text, and
    /// resolving (or reopening) a thread.
    /// </summary>
    public class ThreadedCommentCommand : Command
    {
        private readonly int row, column;
        private readonly string text;
        /// <summary>
        /// For Add this is null until ExecuteCore sets it to the new thread or reply. Undo fails
        /// while it is null.
        /// </summary>
        private ThreadedComment comment;
        private string oldText;
        /// <summary>
        /// Holds a deleted reply's place among its parent's replies, so undo puts it back there.
        /// For example, deleting the second of three replies stores 1.
        /// </summary>
        private int replyIndex;

        /// <summary>Posts <paramref name="text"/> on a cell: a new thread, or a reply to the cell's thread.</summary>
        public ThreadedCommentCommand(Worksheet worksheet, int row, int column, string text)
            : base(worksheet)
        {
            this.row = row;
            this.column = column;
            this.text = text;
            Action = ThreadedCommandAction.Add;
        }

        /// <summary>Deletes, edits (to <paramref name="text"/>) or resolves a comment.</summary>
        public ThreadedCommentCommand(ICommentThreaded comment, string text, ThreadedCommandAction action)
            : base((comment as ThreadedComment)?.Worksheet)
        {
            this.comment = comment as ThreadedComment;
            this.text = text;
            Action = action;
            // Row and column are kept so that undoing the deletion of a whole thread can put it
            // back in the cell's comment storage.
            if (this.comment != null) { row = comment.Row; column = comment.Column; }
        }

        public ThreadedCommandAction Action { get; }

        /// <summary>The comment the command made or changed.</summary>
        public ICommentThreaded Comment => comment;

        /// <summary>
        /// Every action except Add needs an existing comment to act on.
        /// </summary>
        protected override CommandResult BeforeExecute(bool preCheck)
            => Worksheet == null || (Action != ThreadedCommandAction.Add && comment == null) ? CommandResult.Failed : CommandResult.Succeed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            switch (Action)
            {
                case ThreadedCommandAction.Add:
                    // If the cell already holds a threaded comment, the text becomes a reply to
                    // it. Otherwise a new thread starts at the cell.
                    if (Worksheet.GetComment(row, column) is ThreadedComment thread)
                        comment = (ThreadedComment)thread.AddReply(text, null);
                    else
                        comment = Worksheet.AddThreadedComment(row, column, text, null);
                    break;
                case ThreadedCommandAction.Edit:
                case ThreadedCommandAction.EditComment:
                    // The old text is read before it is overwritten, so Undo can write it back.
                    oldText = comment.Text();
                    comment.Text(text, 0, true);
                    break;
                case ThreadedCommandAction.Delete:
                case ThreadedCommandAction.DeleteComment:
                    // The index is read before Delete. A comment without a threaded parent is a
                    // thread itself, so it has no index.
                    if (comment.Parent is ThreadedComment parent) replyIndex = parent.Replies.IndexOf(comment);
                    ((ICommentThreaded)comment).Delete();
                    break;
                case ThreadedCommandAction.Resolve:
                case ThreadedCommandAction.ResolveThread:
                    // Replies resolve with their thread, so the flag is toggled on the root rather
                    // than on the given comment.
                    Root.Resolved = !Root.Resolved;
                    break;
            }
            result.Worksheet = Worksheet;
            Worksheet.WorkbookSet?.NotifyState(new UI.CellStateEventArgs { Comment = true });
        }

        /// <summary>
        /// This is the thread a comment belongs to: its parent when it is a reply, otherwise the
        /// comment itself.
        /// </summary>
        private ThreadedComment Root => comment.Parent as ThreadedComment ?? comment;

        public override CommandResult Undo(bool notify = true)
        {
            if (comment == null) return CommandResult.Failed;
            switch (Action)
            {
                case ThreadedCommandAction.Add:
                    ((ICommentThreaded)comment).Delete();
                    break;
                case ThreadedCommandAction.Edit:
                case ThreadedCommandAction.EditComment:
                    comment.Text(oldText, 0, true);
                    break;
                case ThreadedCommandAction.Delete:
                case ThreadedCommandAction.DeleteComment:
                    // A reply goes back into its parent at its saved index. A thread goes straight
                    // back into the comment storage at its row and column.
                    if (comment.Parent is ThreadedComment parent) parent.RestoreReply(replyIndex, comment);
                    else Worksheet.GetCommentStorage()[row, column] = comment;
                    break;
                case ThreadedCommandAction.Resolve:
                case ThreadedCommandAction.ResolveThread:
                    // Toggling again returns the root's flag to the value it had before execution.
                    Root.Resolved = !Root.Resolved;
                    break;
            }
            if (notify) Worksheet.WorkbookSet?.NotifyState(new UI.CellStateEventArgs { Comment = true });
            return CommandResult.Succeed;
        }
    }
}
