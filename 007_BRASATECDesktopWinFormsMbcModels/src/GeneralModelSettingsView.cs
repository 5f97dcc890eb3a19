/*
 * Binds a model's settings to two check box panels and a constraint editor. Initialize copies the
 * model's values into the controls, and the two CheckedChanged handlers write each change straight
 * back to the model. Initialize must run before either box changes, because the handlers read
 * Model without a null check.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
    [ExcludeFromCodeCoverage]
    public partial class GeneralModelSettingsView : UserControl
    {
        #region Fields (1)

        /// <summary>
        /// Assigned by Initialize and used by both handlers.
        /// </summary>
        private IModel Model;

        #endregion Fields

        #region Constructors (1)

        public GeneralModelSettingsView()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods (4)

        public void Initialize(IModel model, IVariableInfo varinfo, IWinFormsApplicationSettings appsettings)
        {
            Model = model;
            // In the designer, stop after storing the model so no model data is read.
            if (DesignMode)
                return;

            ckpIncludeASC.Checked = Model.IncludeAlternativeSpecificConstant;
            ckpUseConstraints.Checked = Model.ConstraintInfo.Enabled;
            // The constraint editor is enabled only while constraints are in use, as the handler
            // below keeps it.
            viewConstraints.Enabled = ckpUseConstraints.Checked;
            viewConstraints.Initialize(model.ConstraintInfo, model, varinfo, appsettings);
        }

        /// <summary>
        /// Restore to default data
        /// </summary>
        /// <param name="bWarn">Warn about override</param>
        public void RestoreDefaultSettings(bool bWarn)
        {
            if (bWarn)
            {
                if (MessageBox.Show("This will restore the default settings.  Do you want to continue?", "Restore Defaults",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
            }

            // Defaults are constants on and constraints off; the model follows only if setting
            // Checked raises CheckedChanged.
            ckpIncludeASC.Checked = true;
            ckpUseConstraints.Checked = false;
        }

        private void ckpIncludeASC_CheckedChanged(object sender, System.EventArgs e)
        {
            Model.IncludeAlternativeSpecificConstant = ckpIncludeASC.Checked;
        }

        private void ckpUseConstraints_CheckedChanged(object sender, System.EventArgs e)
        {
            Model.ConstraintInfo.Enabled = ckpUseConstraints.Checked;
            // Keeps the editor's enabled state tied to the box, as Initialize set it.
            viewConstraints.Enabled = ckpUseConstraints.Checked;
        }

        #endregion Methods
    }
}
