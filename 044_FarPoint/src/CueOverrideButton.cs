/*
 * A button whose focus cues can be forced on or off, and whose keyboard cues can follow Enabled
 * instead of the base setting.
 */
using System.Windows.Forms;

/// <summary>
/// Represents a button whose focus and keyboard cues can be overridden.
/// </summary>
/// <exclude/>
internal class CueOverrideButton : Button
{
    bool _keyboardCuesFollowEnabled;
    /// <summary>
    /// Null leaves focus cues to the base Button.
    /// </summary>
    bool? _showFocusCues;

    public CueOverrideButton(bool? showFocusCues = null, bool keyboardCuesFollowEnabled = true)
    {
        this._showFocusCues = showFocusCues;
        this._keyboardCuesFollowEnabled = keyboardCuesFollowEnabled;
    }

    protected override bool ShowFocusCues
    {
        get
        {
            if (!this._showFocusCues.HasValue)
            {
                return base.ShowFocusCues;
            }
            return this._showFocusCues.Value;
        }
    }

    /// <summary>
    /// With the default true, access-key underlines show only while the button is enabled.
    /// </summary>
    protected override bool ShowKeyboardCues
    {
        get
        {
            if (!this._keyboardCuesFollowEnabled)
            {
                return base.ShowKeyboardCues;
            }
            return this.Enabled;
        }
    }
}
