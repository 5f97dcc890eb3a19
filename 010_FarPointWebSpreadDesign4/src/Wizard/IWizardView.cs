using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4.Wizard
{
    /// <summary>
    /// Defines the requirements of a wizard views.
    /// </summary>
    internal interface IWizardView
    {
        /// <summary>
        /// Gets or sets the title of the wizard.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Sets the controller that handles the view actions.
        /// </summary>
        IWizardController Controller { set; }

        /// <summary>
        /// Shows the wizard dialog.
        /// </summary>
        DialogResult ShowWizard();

        /// <summary>
        /// Adds a step view to this wizard.
        /// </summary>
        /// <param name="stepview">The step view to add.</param>
        void AddStepView(StepBase stepview);

        /// <summary>
        /// Sets the enabled state of an action button.
        /// </summary>
        /// <param name="stepAction">The action button to change the state of.</param>
        /// <param name="enable">Indicates whether the action button should be enabled or disabled.</param>
        void SetButtonEnable(StepAction stepAction, bool enable);

        /// <summary>
        /// Highlights the active step.
        /// </summary>
        /// <param name="index">The index of the step to become the active step.</param>
        void HightlightActiveStep(int index);
    }
}
