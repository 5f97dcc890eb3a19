namespace FarPoint.Win
{
    /// <summary>
    /// Where the caret goes when an edit control starts editing.
    /// </summary>
    public enum EditModeCursorPosition
    {
        MouseLocation,
        FirstInputPosition,
        End,
        SelectAll
    }
}
