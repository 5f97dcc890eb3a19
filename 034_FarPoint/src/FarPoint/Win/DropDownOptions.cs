namespace FarPoint.Win
{
    /// <summary>
    /// What opens the list of a combo box: the button, a click on the text, or both.
    /// </summary>
    public enum DropDownOptions
    {
        /// <summary>
        /// The button opens it; an uneditable box also opens on its text.
        /// </summary>
        Inherit,
        Button,
        Text,
        ButtonAndText
    }
}
