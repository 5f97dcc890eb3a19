namespace FarPoint.Web.Spread.Design4.Wizard
{
    /// <summary>
    /// Defines the actions for wizard steps.
    /// </summary>
    internal enum StepAction
    {
        /// <summary>
        /// Indicates a Previous step.
        /// </summary>
        Previous,

        /// <summary>
        /// Indicates a Next step.
        /// </summary>
        Next,

        /// <summary>
        /// Indicates a Finish step.
        /// </summary>
        Finish,

        /// <summary>
        /// Indicates a Cancel step.
        /// </summary>
        Cancel
    }

}
