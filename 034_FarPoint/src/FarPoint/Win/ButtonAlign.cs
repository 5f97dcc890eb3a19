namespace FarPoint.Win
{
    /// <summary>
    /// The side of an edit control that holds its buttons.
    /// </summary>
    public enum ButtonAlign
    {
        Left,
        Right
    }
}
