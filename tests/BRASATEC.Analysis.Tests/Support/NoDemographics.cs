/*
 * Stands in for a study with no demographics: there is no file name, no categories, labels or
 * respondent IDs, and reading the file does nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BRASATEC.Desktop.Legacy.Demographics;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// A study without a demographics file.
    /// </summary>
    internal class NoDemographics : IDemographicData
    {
        public string DemographicsFile { get; set; } = string.Empty;
        /// <summary>
        /// Handlers are dropped on add, so the event never reaches anyone.
        /// </summary>
        public event EventHandler DemographicFileChanged { add { } remove { } }
        public IEnumerable<int> DemographicCategories => new int[0];
        public bool IsDemographicDataAvailable => false;
        public IEnumerable<string> DemographicLabels => new string[0];
        public IEnumerable<string> RespondentIDs => new string[0];
        public void ReadDemographicFile(CancellationToken cancellationToken) { }
        public string GetDemographicLabel(int index) => null;

        /// <summary>
        /// Misses for every ID, handing back null values.
        /// </summary>
        public bool GetRespondent(string id, out double[] values)
        {
            values = null;
            return false;
        }
    }
}
