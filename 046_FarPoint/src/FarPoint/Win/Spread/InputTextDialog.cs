using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
namespace FarPoint.Win.Spread
{
	/// <summary>Implements a dialog displaying a text input control.</summary>
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public class InputTextDialog : FarPoint.Win.Spread.DrawingSpace.TextInput
    {
        bool _capsLockVisible;
        /// <summary>
        /// Initializes a new instance of the <see cref="InputTextDialog"/> class.
        /// </summary>
        public InputTextDialog() : base(false)
		{
			this.HelpButton = false;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="InputTextDialog"/> class.
        /// </summary>
        public InputTextDialog(bool capsLockVisible)
            : this()
        {
            _capsLockVisible = capsLockVisible;
        }

        /// <summary>
        /// Gets a value indicating whether the caps lock warning is visible.
        /// </summary>
        protected override bool CapsLockVisible
        {
            get { return _capsLockVisible; }
        }

        /// <summary>
        /// Sets the text for the dialog title.
        /// </summary>
        public String Title
		{
			set { base.Text = value; }
		}

		/// <summary>
		/// Sets the text label for the text input box
		/// </summary>
		public String Label
		{
			set { this.TextInputPrompt.Text = value; }
		}

		/// <summary>
		/// Gets and sets the value of the text input control.
		/// </summary>
		public String Text
		{
			get { return TextInputInputBox.Text; }
			set { TextInputInputBox.Text = value; }
		}
		/// <summary>Sets a value indicating whether to use the system password character.</summary>
		public bool UseSystemPasswordChar
		{
			set { this.TextInputInputBox.UseSystemPasswordChar = value; }
		}
        /// <summary>
        /// Initializes the layout of the dialog box.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void InitLayout()
        {
        }
        /// <summary>
        /// Updates the layout of the dialog to display it compact.
        /// </summary>
        public void SetCompactLayout()
        {
            SuspendLayout();
            // Takes effect only after the base layout has run, and all the arithmetic below reads
            // positions that the earlier lines just set, so the order of these assignments
            // matters.
            int marginchange = 30;
            int extraheight = 36;
            // The fixed pixel sizes are scaled by currentScaleFactor, so the compact dialog keeps
            // its proportions at higher DPI; at a factor of 1.5 the width is 420 and each button
            // is 114.
            Width = (int)(280 * currentScaleFactor.Width);
            int buttonwidth = (int)(76 * currentScaleFactor.Width);

            TextInputPrompt.AutoSize = true;
            // The input box begins where the auto-sized prompt ends and is lifted 4 pixels, so the
            // prompt and the box share one line.
            TextInputInputBox.Location = new Point(TextInputPrompt.Right, TextInputPrompt.Location.Y - 4);
            Height = TextInputInputBox.Height + TextInputOkButton.Height + (int)(marginchange * currentScaleFactor.Height) + extraheight;
            // The client height is set 40 below the outer height set just above it.
            ClientSize = new Size(ClientSize.Width, Height - 40);

            // Stretches the box to 25 scaled pixels short of the form's right edge; this reads
            // Width, so Width must be set first.
            TextInputInputBox.Width = Width - (int)(25 * currentScaleFactor.Width) - TextInputInputBox.Left;
            TextInputCancelButton.Width = buttonwidth;
            TextInputOkButton.Width = buttonwidth;
            // Cancel lines up with the right edge of the input box and sits 10 pixels above the
            // bottom of the client area; OK goes 10 pixels to its left.
            TextInputCancelButton.Location = new Point(TextInputInputBox.Right - buttonwidth, ClientSize.Height - TextInputCancelButton.Size.Height - 10);
            TextInputOkButton.Location = new Point(System.Convert.ToInt32(TextInputCancelButton.Location.X - buttonwidth - 10), System.Convert.ToInt32(TextInputCancelButton.Location.Y));
            // Centers the caps lock warning on the OK button's vertical midpoint; the button
            // positions must be set before this line.
            TextInputCapsLockWarning.Location = new Point(TextInputCapsLockWarning.Location.X, (TextInputOkButton.Location.Y + TextInputOkButton.Bottom) / 2 - TextInputCapsLockWarning.Size.Height / 2);
            ResumeLayout();
        }

        /// <summary>
        /// Sets the focus on the dialog's text box.
        /// </summary>
        public void SetTextboxFocus()
        {
            // Selecting before focusing means typing replaces the whole existing text.
            TextInputInputBox.SelectAll();
            TextInputInputBox.Focus();
            // Setting ActiveControl as well keeps the box focused if the form is not yet shown and
            // Focus has no effect.
            this.ActiveControl = TextInputInputBox;
        }
    }
	/// <summary>
	/// Implements a text input dialog for entering a ScreenTip.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public class InputScreenTipDialog : InputTextDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InputScreenTipDialog"/> class.
        /// </summary>
        public InputScreenTipDialog() : base()
		{
			// Widens only the input box; the form and buttons keep the base layout.
			this.TextInputInputBox.Width = (int)(320 * currentScaleFactor.Width);
		}
	}
}
