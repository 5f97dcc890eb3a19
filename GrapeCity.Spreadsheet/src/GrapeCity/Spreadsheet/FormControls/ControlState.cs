using System;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>How the mouse is with a form control: over it, pressing it.</summary>
    [Flags]
    public enum ControlState
    {
        None = 0,
        Hover = 1,
        Pressed = 2,
    }
}
