namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>ControlState values as the callers name them.</summary>
    public enum ControlState
    {
        Hover = 0,
        Pressed = 1,
    }
}
