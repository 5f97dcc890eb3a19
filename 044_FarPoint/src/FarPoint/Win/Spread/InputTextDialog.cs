/*
 * Text-entry dialog on top of TextInput that maps a read/write Text and write-only Title, Label
 * and password settings onto the base form's caption, prompt and input box. After construction a
 * caller can run SetCompactLayout to shrink the form and re-place the input box, buttons and
 * caps-lock warning, then SetTextboxFocus to select the input. The caps-lock flag is fixed when
 * the dialog is constructed.
 */
using FarPoint.Win.Spread.DrawingSpace;
using System;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class InputTextDialog : TextInput
    {
        private bool capsLockVisible;

        public InputTextDialog() : base(false)
        {
            this.HelpButton = false;
        }
        /// <summary>
        /// Chains to the parameterless constructor, so HelpButton is already off before the
        /// caps-lock flag is stored.
        /// </summary>
        public InputTextDialog(bool capsLockVisible) : this()
        {
            this.capsLockVisible = capsLockVisible;
        }
        /// <summary>
        /// Reports the flag passed to the second constructor; the parameterless constructor leaves
        /// it false.
        /// </summary>
        protected override bool CapsLockVisible => capsLockVisible;

        public string Title { set { base.Text = value; } }
        public string Label { set { TextInputPrompt.Text = value; } }
        /// <summary>
        /// Reads and writes the input box contents, not the window caption; Title sets the caption
        /// through base.Text.
        /// </summary>
        public string Text { get { return TextInputInputBox.Text; } set { TextInputInputBox.Text = value; } }
        public bool UseSystemPasswordChar { set { TextInputInputBox.UseSystemPasswordChar = value; } }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void InitLayout()
        {
        }
        public void SetCompactLayout()
        {
            this.SuspendLayout();
            int gap_y = 30;
            int extra_size = 36;
            // At a scale factor of 1.0 the form is 280 wide, buttons are 76 wide, and the height
            // is input box height + OK height + 30 + 36, with the client area 40 pixels shorter
            // than that.
            this.Width = (int)(280 * currentScaleFactor.Width);
            int button_width = (int)(76 * currentScaleFactor.Width);

            // Prompt 
            TextInputPrompt.AutoSize = true;

            // Input box
            TextInputInputBox.Location = new System.Drawing.Point(TextInputPrompt.Right, TextInputPrompt.Location.Y - 4);

            // Ok and Cancel button
            this.Height = TextInputInputBox.Height + TextInputOkButton.Height + (int)(gap_y * currentScaleFactor.Height) + extra_size;
            ClientSize = new System.Drawing.Size(ClientSize.Width, this.Height - 40);
            TextInputInputBox.Width = this.Right - (int)(25 * currentScaleFactor.Width) - TextInputInputBox.Left;
            TextInputCancelButton.Width = button_width;
            TextInputOkButton.Width = button_width;
            // Cancel is right-aligned with the input box and sits 10 pixels above the client
            // bottom; OK goes on the same row, 10 pixels to its left.
            TextInputCancelButton.Location = new System.Drawing.Point(TextInputInputBox.Right - button_width, ClientSize.Height - TextInputCancelButton.Size.Height - 10);
            TextInputOkButton.Location = new System.Drawing.Point(Convert.ToInt32(TextInputCancelButton.Location.X - button_width - 10), Convert.ToInt32(TextInputCancelButton.Location.Y));
            // Vertically centres the caps-lock warning on OK's midpoint, which is the average of
            // its top and bottom.
            TextInputCapsLockWarning.Location = new System.Drawing.Point(TextInputCapsLockWarning.Location.X, (TextInputOkButton.Location.Y + TextInputOkButton.Bottom) / 2 - TextInputCapsLockWarning.Size.Height / 2);
            this.ResumeLayout();
        }

        /// <summary>
        /// Selecting all text first means typing replaces it; ActiveControl is also set so the box
        /// is the active control even when Focus cannot take effect on a form that is not yet
        /// visible.
        /// </summary>
        public void SetTextboxFocus()
        {
            TextInputInputBox.SelectAll();
            TextInputInputBox.Focus();
            ActiveControl = TextInputInputBox;
        }
    }
}
