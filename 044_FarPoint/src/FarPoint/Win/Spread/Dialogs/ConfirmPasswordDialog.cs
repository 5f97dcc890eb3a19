using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Spreadsheet.UI.Dialogs;
using GrapeCity.Spreadsheet.UI;
using System.ComponentModel;
namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// A class representing the Confirm password dialog.
    /// </summary>
    internal class ConfirmPasswordDialog : InputTextDialog
    {
        /// <summary>
        /// Caller-owned array; element 0 receives the comparison result, so it must hold at least
        /// one element.
        /// </summary>
        private System.Nullable<bool>[] _h;
        private string _i;
        private GrapeCity.Spreadsheet.ISheet _j;
        private FarPoint.MultilingualResourcesManager _k;
        private System.ComponentModel.IContainer components;
        private ConfirmPasswordDialog() : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Initalizes a new instance of the <see cref="ConfirmPasswordDialog"/> class  with specified password.
        /// </summary>
        public ConfirmPasswordDialog(GrapeCity.Spreadsheet.ISheet sheet, string password, bool?[] result)
            : this()
        {
            _j = sheet;
            _i = password;
            _h = result;
            // Title and prompt come from localized resources and replace the defaults set in
            // InitializeComponent.
            _k = new FarPoint.MultilingualResourcesManager(typeof(ConfirmPasswordDialog));
            this.Title = _k.GetString("ConfirmPasswordDialog_Title");
            this.TextInputPrompt.Text = _k.GetString("ConfirmPasswordDialog_lblPassword");
            // Runs alongside any OK handling in the base dialog, writing the outcome into the
            // caller's array.
            this.TextInputOkButton.Click += new EventHandler(this.TextInputOkButton_Click);
        }
        #region Properties
        /// <summary>
        /// Gets the value indicating whether the capslock indicator is visible.
        /// </summary>
        protected override bool CapsLockVisible
        {
            get
            {
                return true;
            }
        }
        #endregion Properties
        #region Methods
        #region Events
        private void TextInputOkButton_Click(object sender, EventArgs e)
        {
            // Ordinal, case-sensitive comparison; the slot stays null unless OK is clicked, so a
            // null result means the dialog was dismissed without confirming.
            _h[0] = this.TextInputInputBox.Text.Equals(_i);
        } 
        #endregion Events
        /// <summary>
        /// When overridden in a derived class, releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"></see> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Overridden to release memory associated with the resources used and to ensure the resources are released when the operation is finished.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only when called from Dispose rather than
            // a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region InitializeComponent
        /// <summary>
        /// Masks the typed text and fixes the input box width at 96 DPI so the layout scales with
        /// the screen's DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TableLayoutPanel MainLayout
            // 
            this.tblMainLayout.SuspendLayout();
            // 
            // InputBox
            // 
            this.TextInputInputBox.PasswordChar = '*';
            this.TextInputInputBox.Width = 288;
            this.TextInputPrompt.Text = "&Reenter password to proceed.";
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ConfirmPasswordDialog";
            this.tblMainLayout.ResumeLayout(false);
            this.tblMainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion InitializeComponent

        #endregion Methods
    }
}
