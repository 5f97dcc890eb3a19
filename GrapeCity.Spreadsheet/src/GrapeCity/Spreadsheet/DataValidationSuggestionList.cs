using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The values a validation dropdown offers, narrowed by what the user types.</summary>
    public class DataValidationSuggestionList
    {
        private readonly List<DataValidationSuggestionItem> all;
        private List<DataValidationSuggestionItem> shown;

        public DataValidationSuggestionList(IEnumerable<DataValidationSuggestionItem> items)
        {
            all = new List<DataValidationSuggestionItem>(items);
            shown = all;
        }

        public int Count => shown.Count;

        public DataValidationSuggestionItem this[int index] => shown[index];

        /// <summary>Keeps the items whose text starts with <paramref name="prefix"/> (all when empty) and gives them.</summary>
        public DataValidationSuggestionItem[] Filter(string prefix)
        {
            shown = string.IsNullOrEmpty(prefix) ? all : all.FindAll(i => i.Text != null && i.Text.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase));
            return shown.ToArray();
        }
    }
}
