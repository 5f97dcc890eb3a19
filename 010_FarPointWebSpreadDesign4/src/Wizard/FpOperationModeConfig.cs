/*
 * Lets the user pick the active sheet's operation mode in the wizard through six radio buttons,
 * one per OperationMode value. When the step is activated, InitControls reads the sheet's current
 * mode and checks the matching button. Each button's CheckedChanged handler writes its mode to the
 * sheet only while that button is checked. Every handler then calls ApplyPropstoSpread, so it runs
 * for the button being unchecked as well as the one being checked. Every handler first needs the
 * controller's Spread and ActiveSheetView to be non-null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4.Wizard
{
    /// <summary>
    /// Summary description for OperationModeConfig.
    /// </summary>
    internal class FpOperationModeConfig : StepBase
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each button stands for one OperationMode, and they all share this control as parent, so
        /// checking one unchecks the others.
        /// </summary>
        internal System.Windows.Forms.RadioButton rbtNormal;
        internal System.Windows.Forms.RadioButton rbtExtendedSelect;
        internal System.Windows.Forms.RadioButton rbtMultiSelect;
        internal System.Windows.Forms.RadioButton rbtSingleSelect;
        internal System.Windows.Forms.RadioButton rbtRowMode;
        internal System.Windows.Forms.RadioButton rbtReadonly;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// rbtNormal is checked before its CheckedChanged handler is attached, so building the page
        /// raises no handler while WizardController is still unset.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbtMultiSelect = new System.Windows.Forms.RadioButton();
            this.rbtSingleSelect = new System.Windows.Forms.RadioButton();
            this.rbtRowMode = new System.Windows.Forms.RadioButton();
            this.rbtReadonly = new System.Windows.Forms.RadioButton();
            this.rbtNormal = new System.Windows.Forms.RadioButton();
            this.rbtExtendedSelect = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // rbtMultiSelect
            // 
            this.rbtMultiSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rbtMultiSelect.Location = new System.Drawing.Point(22, 205);
            this.rbtMultiSelect.Name = "rbtMultiSelect";
            this.rbtMultiSelect.Size = new System.Drawing.Size(441, 30);
            this.rbtMultiSelect.TabIndex = 6;
            this.rbtMultiSelect.TabStop = true;
            this.rbtMultiSelect.Text = "Allows the user to select multiple contiguous rows in the spreadsheet (as one wou" +
                "ld in a multiple-select list box)";
            this.rbtMultiSelect.UseVisualStyleBackColor = true;
            this.rbtMultiSelect.CheckedChanged += new System.EventHandler(this.rbtMultiSelect_CheckedChanged);
            // 
            // rbtSingleSelect
            // 
            this.rbtSingleSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rbtSingleSelect.Location = new System.Drawing.Point(22, 159);
            this.rbtSingleSelect.Name = "rbtSingleSelect";
            this.rbtSingleSelect.Size = new System.Drawing.Size(365, 17);
            this.rbtSingleSelect.TabIndex = 5;
            this.rbtSingleSelect.TabStop = true;
            this.rbtSingleSelect.Text = "Allows users to select (highlight) a single row only but not to edit any cell ";
            this.rbtSingleSelect.UseVisualStyleBackColor = true;
            this.rbtSingleSelect.CheckedChanged += new System.EventHandler(this.rbtSingleSelect_CheckedChanged);
            // 
            // rbtRowMode
            // 
            this.rbtRowMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rbtRowMode.Location = new System.Drawing.Point(22, 113);
            this.rbtRowMode.Name = "rbtRowMode";
            this.rbtRowMode.Size = new System.Drawing.Size(441, 17);
            this.rbtRowMode.TabIndex = 4;
            this.rbtRowMode.TabStop = true;
            this.rbtRowMode.Text = "Allows users to select (highlight) a single row only and to edit an individual ce" +
                "ll in that row";
            this.rbtRowMode.UseVisualStyleBackColor = true;
            this.rbtRowMode.CheckedChanged += new System.EventHandler(this.rbtRowMode_CheckedChanged);
            // 
            // rbtReadonly
            // 
            this.rbtReadonly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rbtReadonly.Location = new System.Drawing.Point(22, 67);
            this.rbtReadonly.Name = "rbtReadonly";
            this.rbtReadonly.Size = new System.Drawing.Size(423, 17);
            this.rbtReadonly.TabIndex = 3;
            this.rbtReadonly.TabStop = true;
            this.rbtReadonly.Text = "Allows users to see the data but not to select or edit any cell or row in the she" +
                "et";
            this.rbtReadonly.UseVisualStyleBackColor = true;
            this.rbtReadonly.CheckedChanged += new System.EventHandler(this.rbtReadonly_CheckedChanged);
            // 
            // rbtNormal
            // 
            this.rbtNormal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rbtNormal.Checked = true;
            this.rbtNormal.Location = new System.Drawing.Point(22, 21);
            this.rbtNormal.Name = "rbtNormal";
            this.rbtNormal.Size = new System.Drawing.Size(332, 17);
            this.rbtNormal.TabIndex = 1;
            this.rbtNormal.TabStop = true;
            this.rbtNormal.Text = "Allows users to perform default spreadsheet selecting and editing ";
            this.rbtNormal.UseVisualStyleBackColor = true;
            this.rbtNormal.CheckedChanged += new System.EventHandler(this.rbtNormal_CheckedChanged);
            // 
            // rbtExtendedSelect
            // 
            this.rbtExtendedSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rbtExtendedSelect.Location = new System.Drawing.Point(22, 251);
            this.rbtExtendedSelect.Name = "rbtExtendedSelect";
            this.rbtExtendedSelect.Size = new System.Drawing.Size(441, 48);
            this.rbtExtendedSelect.TabIndex = 7;
            this.rbtExtendedSelect.TabStop = true;
            this.rbtExtendedSelect.Text = "Allows the user to select multiple discontiguous rows in the spreadsheet (as one " +
                "would in an extended-select list box)";
            this.rbtExtendedSelect.UseVisualStyleBackColor = true;
            this.rbtExtendedSelect.CheckedChanged += new System.EventHandler(this.rbtExtendedSelect_CheckedChanged);
            // 
            // FpOperationModeConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.rbtMultiSelect);
            this.Controls.Add(this.rbtSingleSelect);
            this.Controls.Add(this.rbtRowMode);
            this.Controls.Add(this.rbtReadonly);
            this.Controls.Add(this.rbtNormal);
            this.Controls.Add(this.rbtExtendedSelect);
            this.DoubleBuffered = true;
            this.Name = "FpOperationModeConfig";
            this.Size = new System.Drawing.Size(475, 370);
            this.ResumeLayout(false);

        }
        #region Constructor
        public FpOperationModeConfig()
            : base()
        {
            // Sets the label shown for this step in the wizard's step list; it is set before the
            // controls are built.
            StepName = "Operation Mode";
            InitializeComponent();
        }

        #endregion

        #region Overrids
        public override bool OnActive()
        {
            // StepBase.Active stores the controller before calling this, so InitControls can reach
            // the spread. If this checks a different button, its handler runs and writes the same
            // mode back before applying the properties.
            this.InitControls();
            return base.OnActive();
        }

        /// <summary>
        /// Adds no behaviour, so leaving this step always succeeds and hides the page.
        /// </summary>
        public override bool OnInactive()
        {
            return base.OnInactive();
        }
        #endregion
        #region Control Methods

        /// <summary>
        /// Enable properties of controls
        /// </summary>
        private void InitControls()
        {
            // With no spread or sheet, the buttons keep their last state. After construction that
            // is rbtNormal.
            if (this.WizardController.Spread == null || this.WizardController.Spread.ActiveSheetView == null)
                return;
            // A mode that none of these cases matches leaves the current radio selection
            // unchanged.
            switch (this.WizardController.Spread.ActiveSheetView.OperationMode)
            {
                case OperationMode.Normal:
                    rbtNormal.Checked = true;
                    break;
                case OperationMode.ReadOnly:
                    rbtReadonly.Checked = true;
                    break;
                case OperationMode.RowMode:
                    rbtRowMode.Checked = true;
                    break;
                case OperationMode.SingleSelect:
                    rbtSingleSelect.Checked = true;
                    break;
                case OperationMode.MultiSelect:
                    rbtMultiSelect.Checked = true;
                    break;
                case OperationMode.ExtendedSelect:
                    rbtExtendedSelect.Checked = true;
                    break;
            }
        }


        #endregion

        #region Event handlers
        private void rbtNormal_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.WizardController.Spread == null || this.WizardController.Spread.ActiveSheetView == null)
                return;
            // The Checked test matters because this handler also fires when the button is
            // unchecked. In that case the mode is left for the newly checked button's handler to
            // write.
            if (rbtNormal.Checked)
            {
                this.WizardController.Spread.ActiveSheetView.OperationMode = OperationMode.Normal;
            }
            // This runs even when the button was just unchecked, so the properties are applied
            // once for each button whose state changed.
            this.WizardController.ApplyPropstoSpread();
        }

        /// <summary>
        /// Follows the same pattern as rbtNormal_CheckedChanged, but for ReadOnly.
        /// </summary>
        private void rbtReadonly_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.WizardController.Spread == null || this.WizardController.Spread.ActiveSheetView == null)
                return;
            if (rbtReadonly.Checked)
            {
                this.WizardController.Spread.ActiveSheetView.OperationMode = OperationMode.ReadOnly;
            }
            this.WizardController.ApplyPropstoSpread();
        }

        /// <summary>
        /// Follows the same pattern, but for RowMode.
        /// </summary>
        private void rbtRowMode_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.WizardController.Spread == null || this.WizardController.Spread.ActiveSheetView == null)
                return;
            if (rbtRowMode.Checked)
            {
                this.WizardController.Spread.ActiveSheetView.OperationMode = OperationMode.RowMode;
            }
            this.WizardController.ApplyPropstoSpread();
        }

        /// <summary>
        /// Follows the same pattern, but for SingleSelect.
        /// </summary>
        private void rbtSingleSelect_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.WizardController.Spread == null || this.WizardController.Spread.ActiveSheetView == null)
                return;
            if (rbtSingleSelect.Checked)
            {
                this.WizardController.Spread.ActiveSheetView.OperationMode = OperationMode.SingleSelect;
            }
            this.WizardController.ApplyPropstoSpread();
        }

        /// <summary>
        /// Follows the same pattern, but for MultiSelect.
        /// </summary>
        private void rbtMultiSelect_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.WizardController.Spread == null || this.WizardController.Spread.ActiveSheetView == null)
                return;
            if (rbtMultiSelect.Checked)
            {
                this.WizardController.Spread.ActiveSheetView.OperationMode = OperationMode.MultiSelect;
            }
            this.WizardController.ApplyPropstoSpread();
        }

        /// <summary>
        /// Follows the same pattern, but for ExtendedSelect, which is the last button in tab order
        /// (TabIndex 7).
        /// </summary>
        private void rbtExtendedSelect_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.WizardController.Spread == null || this.WizardController.Spread.ActiveSheetView == null)
                return;
            if (rbtExtendedSelect.Checked)
            {
                this.WizardController.Spread.ActiveSheetView.OperationMode = OperationMode.ExtendedSelect;
            }
            this.WizardController.ApplyPropstoSpread();
        }
        #endregion
    }

}
