namespace BRASATEC.Data.Demographics.Abstractions
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The demographic variables of a study, by label; variable n (1-based) is the n-th label.
    /// </summary>
    public interface IDemographicVariableInfo
    {
        bool IsDemographicDataAvailable { get; }

        IEnumerable<string> DemographicLabels { get; }

        /// <summary>
        /// Raised when another demographics file is chosen, so the labels may have changed.
        /// </summary>
        event EventHandler DemographicFileChanged;
    }
}
