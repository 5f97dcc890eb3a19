using System.Windows.Forms;

/// <summary>
/// Represents a label which inherits from <see cref="System.Windows.Forms.Label"/>.
/// </summary>
internal class CueLabel : Label
{
    /// <summary> 
    /// Gets a value indicating that access keys are shown.
    /// </summary>
    /// <value>True if access keys should be shown; otherwise, false.</value>
    protected override bool ShowKeyboardCues
    {
        get
        {
            return Enabled;
        }
    }
}
