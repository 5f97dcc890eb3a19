namespace FarPoint.Win
{
    /// <summary>
    /// The kind of button an edit control shows beside its text.
    /// </summary>
    public enum ButtonStyle
    {
        None,
        Spin,
        DropDown,
        PopUp,
        Slide
    }
}
