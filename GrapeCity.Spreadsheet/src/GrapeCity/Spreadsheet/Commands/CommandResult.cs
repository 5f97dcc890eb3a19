using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What a command did: success, what the UI must update, and the active cell and selection it left.</summary>
    public struct CommandResult
    {
        private Reference[] selection;

        public static readonly CommandResult Failed = default(CommandResult);

        public static readonly CommandResult Succeed = new CommandResult { Success = true };

        public bool Success { get; set; }

        /// <summary>What the command changed, for the UI to update.</summary>
        public ActionCategory ActionCategory { get; set; }

        public Worksheet Worksheet { get; set; }

        /// <summary>The cell to make active after the command, or empty to keep it.</summary>
        public CellReference ActiveCell { get; set; }

        /// <summary>The shape or other object to make active after the command, or null.</summary>
        public object ActiveObject { get; set; }

        /// <summary>What the UI is to do after the command.</summary>
        public CommandActions CommandAction { get; set; }

        public WorksheetReference[] CopyingRanges { get; set; }

        /// <summary>Data the command gives its caller.</summary>
        public object CustomData { get; set; }

        /// <summary>The value the command computed.</summary>
        public object Value { get; set; }

        public int SelectionLength => selection?.Length ?? 0;

        public Reference GetSelection(int index) => selection[index];

        public void SetSelection(params Reference[] ranges) => selection = ranges;
    }
}
