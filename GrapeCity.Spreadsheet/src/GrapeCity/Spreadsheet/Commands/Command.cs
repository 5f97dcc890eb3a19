using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// An action on a workbook that can be undone: it checks it can run (<see cref="BeforeExecute"/>), keeps what it
    /// changes (<see cref="SaveUndoState"/>), runs (<see cref="ExecuteCore"/>), and puts things back (<see cref="Undo"/>).
    /// </summary>
    public abstract class Command
    {
        private bool undoStateKept;

        protected Command()
        {
        }

        protected Command(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        /// <summary>The sheet the command works on.</summary>
        public Worksheet Worksheet { get; protected set; }

        /// <summary>True when the user started the command (it then moves the selection and tells the UI).</summary>
        public bool IsUIAction { get; set; }

        public UndoSupport UndoSupport { get; set; } = UndoSupport.Supported;

        /// <summary>True when running the command ends the clipboard copy under way.</summary>
        public virtual bool StopClipboardCopying => true;

        /// <summary>Runs the command on its sheet's workbook.</summary>
        public CommandResult Execute() => Execute(Worksheet?.Workbook);

        /// <summary>Runs the command: checks, keeps the undo state, runs, and tells the UI.</summary>
        public virtual CommandResult Execute(Workbook workbook)
        {
            var check = BeforeExecute(false);
            if (!check.Success) return check;
            if (UndoSupport != UndoSupport.None && !undoStateKept) SaveUndoState();
            undoStateKept = false;
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            var ui = workbook?.WorkbookSet?.UIManager;
            if (Worksheet != null) ui?.NotifyStartAction(Worksheet);
            try
            {
                ExecuteCore(ref result, false);
            }
            finally
            {
                if (Worksheet != null) ui?.NotifyEndAction(Worksheet);
            }
            if (result.Success && StopClipboardCopying && workbook?.WorkbookSet?.CopyingWorkbook != null && !(this is ClipboardCopyCommand))
                workbook.WorkbookSet.StopClipboardUI();
            return result;
        }

        /// <summary>
        /// Checks the command can run and keeps what it will change now (before the caller edits anything itself), so
        /// that <see cref="Undo"/> puts back the state of this moment.
        /// </summary>
        public CommandResult BeforeExecute()
        {
            var check = BeforeExecute(false);
            if (check.Success && UndoSupport != UndoSupport.None)
            {
                SaveUndoState();
                undoStateKept = true;
            }
            return check;
        }

        /// <summary>Checks the command can run; <paramref name="preCheck"/> asks only, without telling the user.</summary>
        protected virtual CommandResult BeforeExecute(bool preCheck) => CommandResult.Succeed;

        /// <summary>Runs the command.</summary>
        protected virtual void ExecuteCore(ref CommandResult result, bool preCheck)
        {
        }

        /// <summary>Keeps what the command will change, for <see cref="Undo"/>.</summary>
        public virtual void SaveUndoState()
        {
        }

        /// <summary>Puts back what the command changed; a command that keeps no state can't.</summary>
        public virtual CommandResult Undo(bool notify = true) => CommandResult.Failed;

        /// <summary>Runs the command again after an undo.</summary>
        public virtual CommandResult Redo() => Execute(Worksheet?.Workbook);

        /// <summary>Runs the command again on <paramref name="workbook"/> (null: its sheet's workbook).</summary>
        public CommandResult Redo(Workbook workbook) => workbook == null ? Redo() : Execute(workbook);

        /// <summary>True when the active cell may move after the command (the result's active cell is then used).</summary>
        public virtual bool CanChangeActiveCell(ref CommandResult result) => IsUIAction && !result.ActiveCell.IsEmpty();

        public virtual Command Clone() => (Command)MemberwiseClone();

        /// <summary>Tells the UI of the cells a command changed.</summary>
        protected void NotifyChanged(int row, int column, int row2, int column2, ActionCategory category)
        {
            var ui = Worksheet?.WorkbookSet?.UIManager;
            ui?.NotifyDataChanged(Worksheet, row, column, row2, column2, category);
            ui?.NotifyInvalidate(Worksheet, row, column, row2, column2, category);
        }

        public override string ToString() => GetType().Name;
    }
}
