/*
 * A wizard page listing the names of DefaultSkins.Skins. Selecting a name applies that skin to the
 * spread's active sheet at once and calls ApplyPropstoSpread, with no separate confirm step.
 */
namespace FarPoint.Web.Spread.Design4.Wizard
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The wizard step that applies one of the predefined skins to the active sheet.
    /// </summary>
    internal class FpSkinConfig : StepBase
    {
        internal ListBox lstSkins = new ListBox();

        public FpSkinConfig()
        {
            StepName = "Skin";
            StepHelpInfo = "Choose a skin for the active sheet.";
            Label label = new Label { Text = "Predefined skins:", Location = new Point(22, 20), AutoSize = true };
            lstSkins.Name = "lstSkins";
            lstSkins.Location = new Point(22, 44);
            lstSkins.Size = new Size(240, 240);
            // Names are added in enumeration order, and a list index is later passed to
            // DefaultSkins.GetAt, so both must give the skins in the same order.
            foreach (SheetSkin skin in DefaultSkins.Skins)
            {
                lstSkins.Items.Add(skin.Name);
            }
            lstSkins.SelectedIndexChanged += new EventHandler(LstSkins_SelectedIndexChanged);
            Controls.Add(label);
            Controls.Add(lstSkins);
        }

        private void LstSkins_SelectedIndexChanged(object sender, EventArgs e)
        {
            RalraNo spread = WizardController == null ? null : WizardController.Spread;
            // SelectedIndex is -1 when the selection is cleared; nothing is applied then, or when
            // there is no spread or active sheet.
            if (spread == null || spread.ActiveSheetView == null || lstSkins.SelectedIndex < 0)
            {
                return;
            }
            DefaultSkins.GetAt(lstSkins.SelectedIndex).Apply(spread.ActiveSheetView);
            WizardController.ApplyPropstoSpread();
        }
    }
}
