/*
 * Exposes a demographic data object through the IDemographicVariableInfo interface. Availability
 * and labels are read from the wrapped object on each access, so they follow any newly set
 * demographics file.
 */
namespace BRASATEC.Desktop.Legacy.Demographics
{
    using System;
    using System.Collections.Generic;

    using BRASATEC.Data.Demographics.Abstractions;

    /// <summary>
    /// Shows the variables of a demographics file to the filter, weight and summary code.
    /// </summary>
    public class DemographicVariableInfoAdapter : IDemographicVariableInfo
    {
        private readonly IDemographicData _data;

        public DemographicVariableInfoAdapter(IDemographicData data)
        {
            _data = data;
        }

        public bool IsDemographicDataAvailable => _data.IsDemographicDataAvailable;

        public IEnumerable<string> DemographicLabels => _data.DemographicLabels;

        /// <summary>
        /// Handlers are attached to the wrapped data object itself, so removing one through this
        /// adapter detaches it there.
        /// </summary>
        public event EventHandler DemographicFileChanged
        {
            add { _data.DemographicFileChanged += value; }
            remove { _data.DemographicFileChanged -= value; }
        }
    }
}
