namespace BRASATEC.Desktop.Legacy.Demographics
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// The demographics file of a study: one row of numbers per respondent, keyed by respondent ID.
    /// </summary>
    public interface IDemographicData
    {
        /// <summary>
        /// The demographics file; empty when the study has none.
        /// </summary>
        string DemographicsFile { get; set; }

        /// <summary>
        /// Raised when another demographics file is set.
        /// </summary>
        event EventHandler DemographicFileChanged;

        /// <summary>
        /// Per column (the ID column excluded): the number of categories of a column of whole
        /// numbers from 1 up, or -1 for a numeric column.
        /// </summary>
        IEnumerable<int> DemographicCategories { get; }

        /// <summary>
        /// Whether a demographics file is set and can be read.
        /// </summary>
        bool IsDemographicDataAvailable { get; }

        /// <summary>
        /// The column labels, the ID column excluded.
        /// </summary>
        IEnumerable<string> DemographicLabels { get; }

        /// <summary>
        /// The IDs of the respondents read, in file order.
        /// </summary>
        IEnumerable<string> RespondentIDs { get; }

        /// <summary>
        /// Reads the file so that GetRespondent can answer; reading again replaces what was read.
        /// </summary>
        void ReadDemographicFile(CancellationToken cancellationToken);

        string GetDemographicLabel(int index);

        /// <summary>
        /// The respondent's values; false when the ID is not in the file.
        /// </summary>
        bool GetRespondent(string id, out double[] values);
    }
}
