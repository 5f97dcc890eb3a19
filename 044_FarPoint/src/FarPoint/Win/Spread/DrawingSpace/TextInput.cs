/*
 * Builds a small text-entry dialog: a four-column table holds a prompt, an input box, a Caps Lock
 * warning and OK/Cancel buttons. The constructor swaps the placeholder captions for resource
 * strings and hooks up the buttons, which route through the virtual OnAccept and OnCancel to set
 * DialogResult and close. Keystrokes are filtered when NumbersOnly is on, F1 opens help, and the
 * Caps Lock warning is refreshed on activation and on the Caps Lock key, but it only shows when a
 * derived class returns true from CapsLockVisible.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace FarPoint.Win.Spread.DrawingSpace
{
    public class TextInput : System.Windows.Forms.Form
    {
        #region UI layout

        protected System.Windows.Forms.TableLayoutPanel tblMainLayout;
        protected System.Windows.Forms.Button TextInputCancelButton;
        protected System.Windows.Forms.Button TextInputOkButton;
        protected System.Windows.Forms.Label TextInputCapsLockWarning;
        public System.Windows.Forms.TextBox TextInputInputBox;
        public System.Windows.Forms.Label TextInputPrompt;
        private System.ComponentModel.Container components;

        #endregion

        #region members

        private string _helpTopic;
        private string _helpFileName = "FarPoint.Win.Spread.v25.chm";
        private string _helpPath = @"C:\Program Files\SpreadNETWin25\Help";
        private bool _numbersOnly;
        private bool _allowNegativeNumbers;

        #endregion

        #region constructor

        public TextInput(bool reLocation = false)
        {
			_numbersOnly = false;
			_allowNegativeNumbers = true;
			// Must run before the resource captions below, because the controls are created inside
			// it and its hard-coded captions are meant to be overwritten here.
			InitializeComponent();

			System.Resources.ResourceManager resmgr = null;

			resmgr = global::SpreadResources.ResourceStrings2;
			// Text Input dialog box
			Text = resmgr.GetString("TextInput.Title");
			TextInputPrompt.Text = resmgr.GetString("Label.TextInputPrompt");
			TextInputOkButton.Text = resmgr.GetString("Button.OK");
            TextInputCapsLockWarning.Text = resmgr.GetString("lbCapsLockWarn.Text");
            TextInputOkButton.Click += new EventHandler(TextInputOkButton_Click);
			TextInputCancelButton.Text = resmgr.GetString("Button.Cancel");
			TextInputCancelButton.Click += new EventHandler(TextInputCancelButton_Click);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Caps Lock may have toggled while another window had focus, so the warning is
            // recomputed each time the dialog becomes active.
            ResetCapsLockWarning();
        }

        #endregion

        private void TextInputCancelButton_Click(object sender, System.EventArgs e)
        {
            OnCancel();
        }

        private void TextInputOkButton_Click(object sender, System.EventArgs e)
        {
            OnAccept();
        }

        /// <summary>
        /// Derived dialogs can override this to validate input before closing; the base version
        /// always accepts.
        /// </summary>
        protected virtual void OnAccept()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Starts at (1,1), meaning unscaled, and then holds the factor from the most recent
        /// ScaleControl call, so subclasses can size extra content to match.
        /// </summary>
        protected SizeF currentScaleFactor = new SizeF(1, 1);
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            this.currentScaleFactor = factor;
        }

        #region Dispose

		[EditorBrowsable(EditorBrowsableState.Never)]
        protected override void Dispose( bool disposing )
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            TextInputCancelButton = new Button();
            TextInputOkButton = new Button();
            TextInputInputBox = new TextBox();
            TextInputPrompt = new Label();
            TextInputCapsLockWarning = new Label();
            tblMainLayout = new TableLayoutPanel();
            tblMainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // TextInputPrompt
            // 
            TextInputPrompt.ImeMode = ImeMode.NoControl;
            TextInputPrompt.Name = "TextInputPrompt";
            TextInputPrompt.AutoSize = true;
            TextInputPrompt.TabIndex = 1;
            TextInputPrompt.Text = "&Please enter the new text.";
            // 
            // TextInputInputBox
            // 
            TextInputInputBox.Name = "TextInputInputBox";
            TextInputInputBox.Size = new Size(288, 20);
            TextInputInputBox.Dock = DockStyle.Fill;
            TextInputInputBox.TabIndex = 2;
            TextInputInputBox.Text = "";
            TextInputInputBox.KeyPress += new KeyPressEventHandler(TextInputInputBox_KeyPress);
            // TextInputCapsLockWarning
            // 
            TextInputCapsLockWarning.AutoSize = true;
            TextInputCapsLockWarning.Dock = DockStyle.Left;
            TextInputCapsLockWarning.TextAlign = ContentAlignment.MiddleLeft;
            TextInputCapsLockWarning.ForeColor = Color.Red;
            TextInputCapsLockWarning.Name = "TextInputCapsLockWarning";
            TextInputCapsLockWarning.TabIndex = 3;
            TextInputCapsLockWarning.Text = "CAPS LOCK ON";
            TextInputCapsLockWarning.Visible = false;
            // 
            // TextInputOkButton
            // 
            TextInputOkButton.ImeMode = ImeMode.NoControl;
            TextInputOkButton.Name = "TextInputOkButton";
            TextInputOkButton.Size = new Size(80, 24);
            TextInputOkButton.TabIndex = 4;
            TextInputOkButton.Text = "OK";
            // 
            // TextInputCancelButton
            // 
            TextInputCancelButton.ImeMode = ImeMode.NoControl;
            TextInputCancelButton.Name = "TextInputCancelButton";
            TextInputCancelButton.Size = new Size(80, 24);
            TextInputCancelButton.TabIndex = 5;
            TextInputCancelButton.Text = "Cancel";

            // tblMainLayout
            tblMainLayout.AutoSize = true;
            tblMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tblMainLayout.Dock = DockStyle.Fill;
            tblMainLayout.ColumnCount = 4;
            tblMainLayout.ColumnStyles.Add(new ColumnStyle());
            tblMainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tblMainLayout.ColumnStyles.Add(new ColumnStyle());
            tblMainLayout.ColumnStyles.Add(new ColumnStyle());
            tblMainLayout.Controls.Add(TextInputPrompt, 0, 0);
            tblMainLayout.Controls.Add(TextInputInputBox, 0, 1);
            tblMainLayout.Controls.Add(TextInputCapsLockWarning, 0, 3);
            tblMainLayout.Controls.Add(TextInputOkButton, 2, 3);
            tblMainLayout.Controls.Add(TextInputCancelButton, 3, 3);
            tblMainLayout.SetColumnSpan(TextInputPrompt, 4);
            tblMainLayout.SetColumnSpan(TextInputInputBox, 4);
            tblMainLayout.SetColumnSpan(TextInputCapsLockWarning, 2);

            tblMainLayout.RowCount = 4;
            tblMainLayout.RowStyles.Add(new RowStyle());
            tblMainLayout.RowStyles.Add(new RowStyle());
            tblMainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tblMainLayout.RowStyles.Add(new RowStyle());
            tblMainLayout.TabIndex = 0;

            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // Form Properties:
            AcceptButton = TextInputOkButton;
            CancelButton = TextInputCancelButton;
            Controls.Add(this.tblMainLayout);
            this.Padding = new Padding(4);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
            this.AutoScaleMode = AutoScaleMode.Dpi;

            ClientSize = new Size(300, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TextInput";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Enter Text";
            KeyDown += TextInput_KeyDown;

            tblMainLayout.ResumeLayout(false);
            tblMainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if(Form.ActiveForm != null)
            {
                // Takes the icon of whichever form is active at load time; when the application
                // has no active form, the default icon stays.
                this.Icon = Form.ActiveForm.Icon;
            }
        }

        /// <summary>
        /// The base returns false, so the warning label stays hidden unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual bool CapsLockVisible { get { return false; } }

        /// <summary>
        /// Get/Set if the input is accepted as number.
        /// </summary>
        public virtual bool NumbersOnly
        {
            get { return _numbersOnly; }
            set { _numbersOnly = value; }
        }

        public virtual bool AllowNegativeNumbers
        {
            get { return _allowNegativeNumbers; }
            set { _allowNegativeNumbers = value; }
        }

        /// <summary>
        /// Gets/sets the help topic.
        /// </summary>
        public virtual string HelpTopic
        {
            get { return _helpTopic; }
            set { _helpTopic = value; }
        }
        /// <summary>
        /// Gets/sets the path of the help file.
        /// </summary>
        public virtual string HelpPath
        {
            get { return _helpPath; }
            set { _helpPath = value; }
        }
        /// <summary>
        /// Gets/sets the name of the help file.
        /// </summary>
        public virtual string HelpFileName
        {
            get { return _helpFileName; }
            set { _helpFileName = value; }
        }

        private void ShowHelp()
        {
            RalraNo.DisplayHelp(this, _helpTopic, null, null);
        }

        private void TextInput_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees F1 before the focused control; marking it handled
            // keeps the control from also acting on it.
            if (e.KeyCode == Keys.F1)
            {
                e.Handled = true;
                ShowHelp();
            }
        }             

        private void TextInputInputBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // With NumbersOnly on, digits and control keys such as Backspace pass; any other key
            // is dropped unless negatives are allowed and it equals the first character of the
            // culture's negative sign. For example, under en-US "7" and "-" pass and "a" is
            // rejected.
            if (NumbersOnly)
            {
                if (!char.IsNumber(e.KeyChar) && !char.IsControl(e.KeyChar))
                {
                    // allow negative sign
                    if (!_allowNegativeNumbers || e.KeyChar != System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign[0])
                        e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Updates the caps lock warning when the Caps Lock key is pressed.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Capital)
                ResetCapsLockWarning();
            // The key is still passed to the base afterwards, so normal command processing
            // continues.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Should the CapsLockWarning label be visible ?
        /// </summary>
        private void ResetCapsLockWarning()
        {
            // Shows the warning only when the subclass enables it and Caps Lock is actually on;
            // otherwise the label is hidden.
            TextInputCapsLockWarning.Visible = CapsLockVisible && System.Windows.Forms.Control.IsKeyLocked(System.Windows.Forms.Keys.Capital);
        }
    }
}
