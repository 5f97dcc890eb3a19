/*
 * A wizard step that shows and edits whether the spread's command bar, group bar and title bar are
 * visible, along with the title text. When the step becomes active, it copies the current settings
 * from WizardController.Spread into the controls. Each control's change handler then writes its
 * value back to the spread and calls ApplyPropstoSpread.
 */
namespace FarPoint.Web.Spread.Design4.Wizard
{
    using System;
    using System.Windows.Forms;
    using FarPoint.Web.Spread;

	
    /// <summary>
    /// Represents a CommandBar, GroupBar and TitleBar of the Wizard.
    /// </summary>
    internal partial class FpBarsConfig :StepBase
    {
        #region constructor

        public FpBarsConfig()
        {
            InitializeComponent();
            // Goes through the StepBase setter, so the step label caption changes too.
            this.StepName = "CommandBar, GroupBar and TitleBar";
        }

        #endregion

        #region public method
        public override bool OnActive()
        {


            // Reloads the controls on every activation, so they match the spread's current state
            // whenever the step is shown.
            InitControls();
            return base.OnActive();
        }

        public override bool OnInactive()
        {
            return base.OnInactive();
        }
        #endregion

        #region private method
        private void InitControls()
        {
            // With no spread or active sheet, the controls keep whatever values they had.
            if ((WizardController.Spread == null) || (WizardController.Spread.ActiveSheetView == null))
            {
                return;
            }

            // Giving Checked a new value raises CheckedChanged, so loading the controls here also
            // runs the handlers below, which write the same values back to the spread.
            this.cbxCommandBar_Visible.Checked = WizardController.Spread.CommandBar.Visible;
                        
            // The box shows checked only when both flags are set; for example, GroupBarVisible
            // true with AllowGroup false shows unchecked.
            if (WizardController.Spread.ActiveSheetView.GroupBarVisible && WizardController.Spread.ActiveSheetView.AllowGroup)
                cbxGroupBar_Visible.Checked = true;
            else
                cbxGroupBar_Visible.Checked = false;          
            
            this.cbxTitleBar_Visible.Checked = WizardController.Spread.TitleInfo.Visible;

            this.txbTitleBar_textBox1.Text = WizardController.Spread.TitleInfo.Text;

        }

        private void cbxCommandBar_Visible_CheckedChanged(object sender, EventArgs e)
        {

            if ((WizardController.Spread == null) || (WizardController.Spread.CommandBar == null))
            {
                return;
            }
            WizardController.Spread.CommandBar.Visible = cbxCommandBar_Visible.Checked;
            WizardController.ApplyPropstoSpread();

        }

        private void cbxGroupBar_Visible_CheckedChanged(object sender, EventArgs e)
        {

            if ((WizardController.Spread == null) || (WizardController.Spread.ActiveSheetView == null))
            {
                return;
            }
            // Both flags follow the one box, so checking it in that case also turns AllowGroup on.
            WizardController.Spread.ActiveSheetView.GroupBarVisible = cbxGroupBar_Visible.Checked;
            WizardController.Spread.ActiveSheetView.AllowGroup = cbxGroupBar_Visible.Checked;
            WizardController.ApplyPropstoSpread();
        }

        private void cbxTitleBar_Visible_CheckedChanged(object sender, EventArgs e)
        {
            // The title box starts disabled and is editable only while the title bar is shown.
            this.txbTitleBar_textBox1.Enabled = cbxTitleBar_Visible.Checked;
            WizardController.Spread.TitleInfo.Visible = cbxTitleBar_Visible.Checked;
            WizardController.ApplyPropstoSpread();

        }

        private void txbTitleBar_textBox1_TextChanged(object sender, EventArgs e)
        {
            if ((WizardController.Spread == null) || (WizardController.Spread.TitleInfo == null))
            {
                return;
            }
            // Runs on each text change, so every keystroke updates the spread.
            WizardController.Spread.TitleInfo.Text = txbTitleBar_textBox1.Text;
            WizardController.ApplyPropstoSpread();

        }

        #endregion



    }
}
