/*
 * Dialog that asks for a password again and compares it with an expected one. On OK it stores an
 * ordinal, case-sensitive match result in the first slot of the caller's array, which the caller
 * reads after the dialog closes. If OK is never clicked, the slot keeps its earlier value.
 */
using System;
using System.Text;
using FarPoint.Win;

namespace FarPoint.Win.Spread.Dialogs
{
    internal partial class ConfirmPasswordDialog : InputTextDialog
    {
        #region Fields

        private System.Nullable<bool>[] _resultContainer;
        private string _strPasswordToCompare;
        private GrapeCity.Spreadsheet.ISheet _sheet;
        private MultilingualResourcesManager res;

        #endregion

        #region Constructors

        private ConfirmPasswordDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the private constructor so the designer controls exist before the localized
        /// title and prompt replace their text.
        /// </summary>
        public ConfirmPasswordDialog(GrapeCity.Spreadsheet.ISheet sheet, string strPasswordToCompare, System.Nullable<bool>[] resultContainer)
            : this()
        {
            this._sheet = sheet;
            this._strPasswordToCompare = strPasswordToCompare;
            this._resultContainer = resultContainer;
            this.res = new MultilingualResourcesManager(typeof(ConfirmPasswordDialog));

            this.Title = res.GetString("ConfirmPasswordDialog_Title");
            this.TextInputPrompt.Text = res.GetString("ConfirmPasswordDialog_lblPassword");
        	
            this.TextInputOkButton.Click += TextInputOkButton_Click;
        }
        #endregion
        #region Properties
        #region Overrides

        protected override bool CapsLockVisible
        {
            get
            {
                return true;
            }
        }
        #endregion
	#endregion
        #region Methods
        #region "Privat"

        void TextInputOkButton_Click(object sender, System.EventArgs e)
        {
            // The caller must supply an array with at least one element.
            _resultContainer[0] = new Nullable<bool>(TextInputInputBox.Text.Equals(_strPasswordToCompare));
        }
        #endregion
	#endregion
    }
}
