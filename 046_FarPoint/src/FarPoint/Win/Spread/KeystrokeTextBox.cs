/*
 * A text box that records a key combination instead of accepting typed text. Each command key is
 * split into its base key and its Ctrl, Shift and Alt state, stored as a Keystroke for
 * LastKeystroke, and shown as text such as "Ctrl + Shift + A".
 */
using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    internal class KeystrokeTextBox : TextBox
    {
        Keystroke _keystroke;
        bool IsToggleOrModifierKey(Keys keys)
        {
            switch (keys)
            {
                case Keys.CapsLock:
                case Keys.NumLock:
                case Keys.ControlKey:
                case Keys.ShiftKey:
                    return true;
                default:
                    return false;
            }
        }
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            bool isCtrl = ((int)ModifierKeys & (int)Keys.Control) != 0;
            bool isAlt = ((int)ModifierKeys & (int)Keys.Alt) != 0;
            bool isShift = ((int)ModifierKeys & (int)Keys.Shift) != 0;
            KeysConverter kc = new KeysConverter();
            // Clears the modifier bits so only the base key gets named. For example, Ctrl+Shift+A
            // leaves A.
            Keys mod = keyData;
            if (((int)mod & (int)Keys.Control) == (int)Keys.Control)
                mod = mod & ~Keys.Control;
            if (((int)mod & (int)Keys.Alt) == (int)Keys.Alt)
                mod = mod & ~Keys.Alt;
            if (((int)mod & (int)Keys.Shift) == (int)Keys.Shift)
                mod = mod & ~Keys.Shift;
            string str = kc.ConvertToString(mod);

            if (string.IsNullOrEmpty(str))
            {
                this.Text = string.Empty;
                _keystroke = default(Keystroke);
            }
            else
            {
                // A lone CapsLock, NumLock, Ctrl or Shift, or Alt pressed by itself, is passed on
                // and leaves the stored keystroke unchanged.
                if ((IsToggleOrModifierKey(mod) || (keyData == (Keys.Alt | Keys.Menu))))
                    return base.ProcessCmdKey(ref msg, keyData);
                _keystroke = new Keystroke(mod, (((isCtrl) ? Keys.Control : Keys.None) | ((isShift) ? Keys.Shift : (Keys.None)) | ((isAlt) ? Keys.Alt : (Keys.None))));
                this.Text = string.Empty;
                // Builds " + Ctrl + Shift" and trims the leading " + ". With no modifiers, the
                // second trim leaves just the key name.
                this.Text = (((isCtrl) ? " + Ctrl" : string.Empty) + ((isShift) ? " + Shift" : string.Empty) + ((isAlt) ? " + Alt" : string.Empty));
                this.Text = this.Text.TrimStart().TrimStart('+').TrimStart();
                this.Text = this.Text + " + " + str;
                this.Text = this.Text.TrimStart().TrimStart('+').TrimStart();
            }
            // Returning true marks the key as handled, so it never reaches the box as typed input.
            return true;
        }


        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            const int wm_contextmenu = 0x007B;
            // Dropping WM_CONTEXTMENU keeps the context menu from opening.
            if (msg.Msg != wm_contextmenu)
            { 
                base.WndProc(ref msg);
            }
        }

        public Keystroke LastKeystroke { get { return _keystroke; } }
    }
}
