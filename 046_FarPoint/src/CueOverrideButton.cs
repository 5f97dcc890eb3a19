/*
 * A button whose focus and access-key cues can be forced per instance instead of following the
 * base behavior.
 */
using System.Windows.Forms;

internal class CueOverrideButton : Button
{
    private bool _keyboardCues;
    /// <summary>
    /// Null leaves focus cues to the base class; true or false forces them.
    /// </summary>
    private bool? _focusCues;
    public CueOverrideButton(bool? focusCues = null, bool keyboardCues = true)
    {
        _focusCues = focusCues;
        _keyboardCues = keyboardCues;
    }

    protected override bool ShowFocusCues
    {
        get
        {
            if (!_focusCues.HasValue)
            {
                return base.ShowFocusCues;
            }
            return _focusCues.Value;
        }
    }

    protected override bool ShowKeyboardCues
    {
        get
        {
            // With the override off the base decides; with it on, cues follow Enabled.
            if (!_keyboardCues)
            {
                return base.ShowKeyboardCues;
            }
            return this.Enabled;
        }
    }
}
