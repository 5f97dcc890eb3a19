namespace FarPoint.Win
{
    /// <summary>
    /// Whether a check box draws a focus rectangle; Inherit leaves it off while a visual style
    /// theme draws the control.
    /// </summary>
    public enum FocusRectangle
    {
        Inherit,
        Show,
        Hide
    }
}
