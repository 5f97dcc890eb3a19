/*
 * A text box that records the key combination pressed in it instead of taking typed text.
 * ProcessCmdKey strips the modifier bits from the key, stores a Keystroke with the current Ctrl,
 * Shift and Alt state, and shows it as text such as "Ctrl + Shift + A". CurrentKeystroke exposes
 * the last one stored. Bare lock or modifier keys pass through unrecorded, and a key that
 * KeysConverter cannot name clears both the text and the keystroke.
 */
using FarPoint.Win.Spread;
using System;
using System.Windows.Forms;

internal class KeystrokeTextBox : TextBox
{
    private Keystroke currentKeystroke;

    private bool IsLockOrModifierKey(Keys key)
    {
        switch (key)
        {
            case Keys.Capital:
            case Keys.NumLock:
            case Keys.ShiftKey:
            case Keys.ControlKey:
                return true;
        }

        return false;
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Modifier state comes from Control.ModifierKeys, not keyData, so the display and
        // keystroke reflect the keys held at this moment.
        bool control = (Control.ModifierKeys & Keys.Control) != 0;
        bool shift = (Control.ModifierKeys & Keys.Shift) != 0;
        bool alt = (Control.ModifierKeys & Keys.Alt) != 0;

        KeysConverter converter = new KeysConverter();
        Keys keyCode = keyData;
        if ((keyCode & Keys.Control) == Keys.Control)
        {
            keyCode &= ~(Keys.Control);
        }
        if ((keyCode & Keys.Shift) == Keys.Shift)
        {
            keyCode &= ~(Keys.Shift);
        }
        if ((keyCode & Keys.Alt) == Keys.Alt)
        {
            keyCode &= ~(Keys.Alt);
        }
        string keyText = converter.ConvertToString(keyCode);
        if (string.IsNullOrEmpty(keyText))
        {
            Text = string.Empty;
            currentKeystroke = new Keystroke();
        }
        else
        {
            // Caps Lock, Num Lock, Shift, Control, and Alt pressed alone (Menu with the Alt bit)
            // go to the base handler and leave the stored keystroke unchanged.
            if (IsLockOrModifierKey(keyCode) || keyData == (Keys.Menu | Keys.Alt))
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            currentKeystroke = new Keystroke(keyCode, ((control ? Keys.Control : 0) | (shift ? Keys.Shift : 0)) | (alt ? Keys.Alt : 0));
            Text = string.Empty;
            // Trimming the leading " + " turns " + Ctrl + Shift" into "Ctrl + Shift"; with no
            // modifiers, the second trim turns " + A" into "A".
            Text = (control ? " + Ctrl" : string.Empty) + (shift ? " + Shift" : string.Empty) + (alt ? " + Alt" : string.Empty);
            Text = Text.TrimStart().TrimStart('+').TrimStart();
            Text = Text + " + " + keyText;
            Text = Text.TrimStart().TrimStart('+').TrimStart();
        }
        // Returning true marks the key as handled, so it never reaches the text box as typed
        // input.
        return true;
    }
    protected override void WndProc(ref Message m)
    {
        int contextMenuMessage = 123;
        if (m.Msg != contextMenuMessage)
        {
            base.WndProc(ref m);
        }
    }

    public Keystroke CurrentKeystroke
    {
        get { return this.currentKeystroke; }
    }
}
