namespace FarPoint.Win
{
    /// <summary>
    /// Display state of an element: Normal, Inverted (selected, drawn pressed in) or Inactive
    /// (drawn hatched and gray, never toggled).
    /// </summary>
    public enum ElementState
    {
        Normal,
        Inverted,
        Inactive
    }
}
