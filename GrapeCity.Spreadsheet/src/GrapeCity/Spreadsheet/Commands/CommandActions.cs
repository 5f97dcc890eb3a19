using System;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What a command's result asks the UI to do after it (several at once).</summary>
    [Flags]
    public enum CommandActions
    {
        None = 0,
        /// <summary>Put the current cell back where the result's active cell is.</summary>
        ResetCurrentCell = 1,
        /// <summary>Select the result's selection and active cell.</summary>
        SelectCell = 2,
        /// <summary>Select the result's selection, the copied blocks.</summary>
        CopySelection = 4,
        /// <summary>Show the result's copying blocks as copied.</summary>
        Copy = 8,
        /// <summary>Show the result's copying blocks as cut.</summary>
        Cut = 16,
        /// <summary>The user cancelled the command (not a failure to report).</summary>
        Cancel = 32,
    }
}
