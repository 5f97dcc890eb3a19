namespace BRASATEC.Data.Conjoint.Attributes.Abstractions
{
    using System.ComponentModel;

    /// <summary>
    /// How an attribute enters a model. The description is the text shown in variable labels,
    /// for example "Price [Linear]".
    /// </summary>
    public enum AttributeCodingMethod
    {
        /// <summary>
        /// Left out of the model: no design column.
        /// </summary>
        [Description("None")]
        None,

        /// <summary>
        /// One effect per category but the reference one.
        /// </summary>
        [Description("Part-Worth")]
        PartWorth,

        /// <summary>
        /// One column, the category value centred and scaled by its range.
        /// </summary>
        [Description("Linear")]
        Linear,

        /// <summary>
        /// One column, the log of the category value centred and scaled by its range.
        /// </summary>
        [Description("Log-Linear")]
        LogLinear,

        /// <summary>
        /// One column holding the value as given in the data.
        /// </summary>
        [Description("User-Specified")]
        Continuous
    }
}
