using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>Runs the commands of a workbook set and keeps them for undo and redo.</summary>
    public class CommandManager
    {
        private readonly List<Command> undo = new List<Command>();
        private readonly List<Command> redo = new List<Command>();

        public CommandManager(WorkbookSet workbookSet)
        {
            WorkbookSet = workbookSet;
        }

        public WorkbookSet WorkbookSet { get; }

        public bool CanUndo => undo.Count > 0;

        public bool CanRedo => redo.Count > 0;

        /// <summary>Runs a command on <paramref name="requestWorkbook"/> (its own sheet's workbook when null) and keeps it for undo.</summary>
        public virtual CommandResult Execute(Command command, IWorkbook requestWorkbook = null, bool is_no_suspend_unlock = true)
        {
            var wb = requestWorkbook as Workbook ?? command.Worksheet?.Workbook ?? WorkbookSet.ActiveWorkbook;
            var result = command.Execute(wb);
            if (result.Success && command.UndoSupport != UndoSupport.None)
            {
                undo.Add(command);
                redo.Clear();
            }
            return result;
        }

        public CommandResult Undo()
        {
            if (undo.Count == 0) return CommandResult.Failed;
            var c = undo[undo.Count - 1];
            undo.RemoveAt(undo.Count - 1);
            var r = c.Undo(true);
            if (r.Success) redo.Add(c);
            return r;
        }

        public CommandResult Redo()
        {
            if (redo.Count == 0) return CommandResult.Failed;
            var c = redo[redo.Count - 1];
            redo.RemoveAt(redo.Count - 1);
            var r = c.Redo();
            if (r.Success) undo.Add(c);
            return r;
        }

        /// <summary>Forgets the kept commands.</summary>
        public virtual void Clear()
        {
            undo.Clear();
            redo.Clear();
        }

        /// <summary>The drawing objects a paste of cut shapes takes (of the last cut-shape command).</summary>
        protected virtual DrawingObject[] GetLookupDrawingObjects(Workbook workbook)
        {
            for (int i = undo.Count - 1; i >= 0; i--)
                if (undo[i] is ClipboardCutShapeCommand cut) return cut.GetLookupObjects();
            return new DrawingObject[0];
        }

        internal DrawingObject[] LookupDrawingObjects(Workbook workbook) => GetLookupDrawingObjects(workbook);
    }
}
