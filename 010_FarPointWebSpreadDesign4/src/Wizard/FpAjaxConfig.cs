/*
 * A wizard page with four check boxes that mirror client-behaviour settings of the spread returned
 * by WizardController.Spread. OnActive copies the spread's current values into the boxes each time
 * the page is shown. Any later box change writes all four boxes back to the spread and its active
 * sheet, then calls ApplyPropstoSpread. The _loading flag keeps the first path from triggering the
 * second.
 */
namespace FarPoint.Web.Spread.Design4.Wizard
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The wizard step for the grid's client behaviour: client script, calls back to the server
    /// without a page postback (AJAX), calculation in the browser, and loading rows on demand.
    /// </summary>
    internal class FpAjaxConfig : StepBase
    {
        internal CheckBox chkEnableClientScript = new CheckBox();
        internal CheckBox chkEnableAjaxCall = new CheckBox();
        internal CheckBox chkClientAutoCalculation = new CheckBox();
        internal CheckBox chkAllowLoadOnDemand = new CheckBox();
        /// <summary>
        /// True while OnActive sets the boxes; setting Checked raises CheckedChanged, and without
        /// this flag each assignment would write the half-filled box states back to the spread and
        /// reapply it.
        /// </summary>
        private bool _loading;

        public FpAjaxConfig()
        {
            StepName = "Client Behavior";
            StepHelpInfo = "Choose what the grid does in the browser without posting the page back.";
            // The boxes are stacked 36 pixels apart from y = 20, at 20, 56, 92 and 128, in the
            // order of the array.
            int y = 20;
            foreach (CheckBox box in new[] { chkEnableClientScript, chkEnableAjaxCall, chkClientAutoCalculation, chkAllowLoadOnDemand })
            {
                box.Location = new Point(22, y);
                box.AutoSize = true;
                box.CheckedChanged += new EventHandler(Option_CheckedChanged);
                Controls.Add(box);
                y += 36;
            }
            chkEnableClientScript.Name = "chkEnableClientScript";
            chkEnableClientScript.Text = "Use client script (editing and navigation in the browser)";
            chkEnableAjaxCall.Name = "chkEnableAjaxCall";
            chkEnableAjaxCall.Text = "Call the server without posting the page back (AJAX)";
            chkClientAutoCalculation.Name = "chkClientAutoCalculation";
            chkClientAutoCalculation.Text = "Recalculate formulas in the browser";
            chkAllowLoadOnDemand.Name = "chkAllowLoadOnDemand";
            chkAllowLoadOnDemand.Text = "Load rows of the active sheet on demand while scrolling";
        }

        public override bool OnActive()
        {
            RalraNo spread = WizardController.Spread;
            if (spread != null)
            {
                _loading = true;
                chkEnableClientScript.Checked = spread.EnableClientScript;
                chkEnableAjaxCall.Checked = spread.EnableAjaxCall;
                chkClientAutoCalculation.Checked = spread.ClientAutoCalculation;
                // Load on demand is a setting of the active sheet, so its box is disabled and
                // unchecked when the spread has no active sheet.
                chkAllowLoadOnDemand.Enabled = spread.ActiveSheetView != null;
                chkAllowLoadOnDemand.Checked = spread.ActiveSheetView != null && spread.ActiveSheetView.AllowLoadOnDemand;
                _loading = false;
            }
            return base.OnActive();
        }

        private void Option_CheckedChanged(object sender, EventArgs e)
        {
            RalraNo spread = WizardController == null ? null : WizardController.Spread;
            if (_loading || spread == null)
            {
                return;
            }
            // All four settings are written on every change, not just the sender's, so the spread
            // matches the whole page after any click.
            spread.EnableClientScript = chkEnableClientScript.Checked;
            spread.EnableAjaxCall = chkEnableAjaxCall.Checked;
            spread.ClientAutoCalculation = chkClientAutoCalculation.Checked;
            if (spread.ActiveSheetView != null)
            {
                spread.ActiveSheetView.AllowLoadOnDemand = chkAllowLoadOnDemand.Checked;
            }
            WizardController.ApplyPropstoSpread();
        }
    }
}
