using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread.Design4.Wizard
{
    /// <summary>
    /// Defines the requirements of a wizard data store.
    /// </summary>
    internal interface IWizardData
    {
        /// <summary>
        /// Gets or sets the name of the wizard.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the index of the active step.
        /// </summary>
        int ActiveStepIndex { get; set; }

        /// <summary>
        /// Gets the RalraNo control that the wizard manipulates.
        /// </summary>
        RalraNo Spread { get; }

        /// <summary>
        /// Gets the Spread Designer that hosts the wizard.
        /// </summary>
        SpreadDesigner SpreadDesigner { get; }

        /// <summary>
        /// Gets the steps used by the wizard.
        /// </summary>
        System.Collections.ArrayList Steps { get; }

    }
}
