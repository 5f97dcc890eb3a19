using FarPoint.Web.Spread.Design;
using System;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4.Wizard
{
    /// <summary>
    /// Performs all the wizard actions.
    /// </summary>
    internal interface IWizardController
    {
        /// <summary>
        /// Sets the data used by the wizard.
        /// </summary>
        IWizardData Data { set; }

        /// <summary>
        /// Sets the view of the wizard.
        /// </summary>
        IWizardView View { set; }

        /// <summary>
        /// Gets the spread control.
        /// </summary>
        RalraNo Spread { get; }

        /// <summary>
        /// Gets the spread designer that is performed by this wizard.
        /// </summary>
        SpreadDesigner SpreadDesigner { get; }

        /// <summary>
        /// Cancels the wizard.
        /// </summary>
        /// <returns>Returns true if successful, otherwise returns false.</returns>
        bool Cancel();
        /// <summary>
        /// Finishes the wizard.
        /// </summary>
        bool Finish();
        /// <summary>
        /// Sets a next step active.
        /// </summary>
        bool Next();

        /// <summary>
        /// Sets a previous step active.
        /// </summary>
        bool Previous();

        /// <summary>
        /// Runs the wizard.
        /// </summary>
        /// <param name="step">An index of the step to begin the wizard on.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        bool Run(int step);

        /// <summary>
        /// Sets the step active.
        /// </summary>
        /// <param name="index">Index of the step to set as the active step.</param>
        bool SetActiveStep(int index);

        /// <summary>
        /// Sets the specified value in the wizard data.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="value">The value to set the property to.</param>
        bool SetValue(string propertyName, ref object value);

        /// <summary>
        /// Applies all properties except commands to the spread control.
        /// </summary>
        void ApplyPropstoSpread();

        /// <summary>
        /// Sets the state of an action.
        /// </summary>
        /// <param name="stepAction">Action to set the state of.</param>
        /// <param name="enable">Indicates whether the state should be set to enable or disable.</param>
        void SetActionState(StepAction stepAction, bool enable);

        /// <summary>
        /// Gets the property value for the spread.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// object: Value of the property.
        /// </returns>
        object GetValue(string propertyName);
    }

}
