/*
 * Lists NoneText followed by the demographic labels and stores the selected index as the weighting
 * variable, so 0 means no weighting and n means label n. Initialize moves its subscription to the
 * new demographics source and loads the list. The list reloads whenever the demographics file
 * changes. A loading flag keeps those reloads from writing the index back.
 */
namespace BRASATEC.Desktop.WinForms.Data.Core
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using BRASATEC.Data.Demographics.Abstractions;
    using BRASATEC.Desktop.Data.RespondentWeightInfo;

    /// <summary>
    /// Picks the demographic variable respondents are weighted by: the first entry (NoneText)
    /// switches weighting off, entry n is demographic variable n.
    /// </summary>
    public class RespondentWeightView : ListBox
    {
        private IDemographicVariableInfo _demographics;
        private IRespondentWeightInfo _weights;
        private bool _loading;

        [DefaultValue("None")]
        public string NoneText { get; set; } = "None";

        public void Initialize(IDemographicVariableInfo demographics, IRespondentWeightInfo weights)
        {
            // The handler is removed from the previous source so that source's file changes no
            // longer reload this list.
            if (_demographics != null)
            {
                _demographics.DemographicFileChanged -= Demographics_DemographicFileChanged;
            }
            _demographics = demographics;
            _weights = weights;
            _demographics.DemographicFileChanged += Demographics_DemographicFileChanged;
            LoadItems();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // An index of -1, meaning nothing selected, is never stored.
            if (!_loading && _weights != null && SelectedIndex >= 0)
            {
                _weights.WeightingVariable = SelectedIndex;
            }
        }

        private void Demographics_DemographicFileChanged(object sender, EventArgs e)
        {
            LoadItems();
        }

        private void LoadItems()
        {
            _loading = true;
            Items.Clear();
            Items.Add(NoneText);
            // Without demographic data the list holds only the None entry.
            if (_demographics.IsDemographicDataAvailable)
            {
                foreach (string label in _demographics.DemographicLabels)
                {
                    Items.Add(label);
                }
            }
            // A stored index past the end shows None without changing the stored value. For
            // example, index 5 with three labels (four items) shows None, and the loading flag
            // keeps 5 stored.
            SelectedIndex = _weights.WeightingVariable < Items.Count ? _weights.WeightingVariable : 0;
            _loading = false;
        }
    }
}
