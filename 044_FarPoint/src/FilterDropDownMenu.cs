using System.Windows.Forms;

/// <summary>
/// Context menu that always underlines access keys, even when Windows hides them until Alt is
/// pressed.
/// </summary>
internal class FilterDropDownMenu : ContextMenuStrip
{
    // Methods
    public FilterDropDownMenu() : base()
    {
    }

    // Properties
    /// <summary> 
    /// Gets a value indicating that access keys are shown.
    /// </summary>
    /// <value>True if access keys should be shown; otherwise, false.</value>
    protected override bool ShowKeyboardCues
    {
        get
        {
            return true;
        }
    }
}
