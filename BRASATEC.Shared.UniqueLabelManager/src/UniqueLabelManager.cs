namespace BRASATEC.Shared.UniqueLabelManager
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Hands out labels that differ from the ones it already holds. A label that is taken gets a
    /// number at its end, or has its trailing number raised: "Price" becomes "Price2", "Net1"
    /// becomes "Net2".
    /// </summary>
    public class UniqueLabelManager
    {
        private readonly HashSet<string> _labels;
        private readonly bool _trimLabels;
        private readonly string _separator;

        /// <param name="labels">Labels already taken; may be null.</param>
        /// <param name="caseSensitive">Whether labels differing only in case are different.</param>
        /// <param name="trimLabels">Whether spaces around a label are dropped first.</param>
        /// <param name="separator">Put between a label and the number added to it; null for none.</param>
        public UniqueLabelManager(IEnumerable<string> labels = null, bool caseSensitive = false, bool trimLabels = false, string separator = null)
        {
            _labels = new HashSet<string>(caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
            _trimLabels = trimLabels;
            _separator = separator ?? string.Empty;
            if (labels != null)
            {
                foreach (var label in labels)
                {
                    _labels.Add(Clean(label));
                }
            }
        }

        /// <summary>
        /// When set, the digits a label ends with are kept as part of it and a taken label gets a
        /// number added after them ("Run 1432" becomes "Run 14322"), rather than having them raised.
        /// </summary>
        public bool OnlyHandleSuffixes { get; set; }

        /// <summary>
        /// Holds the label as taken. A label already held is an error unless duplicates are allowed.
        /// </summary>
        public void Add(string label, bool allowDuplicates)
        {
            if (!_labels.Add(Clean(label)) && !allowDuplicates)
            {
                throw new ArgumentException(string.Format("The label '{0}' is already in use.", label));
            }
        }

        public void AddRange(IEnumerable<string> labels, bool allowDuplicates)
        {
            foreach (var label in labels)
            {
                Add(label, allowDuplicates);
            }
        }

        /// <summary>
        /// Whether no label held equals this one.
        /// </summary>
        public bool IsUnique(string label)
        {
            return !_labels.Contains(Clean(label));
        }

        public void Remove(string label)
        {
            _labels.Remove(Clean(label));
        }

        public void Clear()
        {
            _labels.Clear();
        }

        /// <summary>
        /// Returns the label, changed as needed to differ from every label held. With add the
        /// result is held too, so the next call cannot return it again.
        /// </summary>
        public string Uniqueify(string label, bool add = true)
        {
            var result = Clean(label);
            if (_labels.Contains(result))
            {
                int end = result.Length;
                while (!OnlyHandleSuffixes && end > 0 && char.IsDigit(result[end - 1]))
                {
                    end--;
                }

                string stem = result.Substring(0, end);
                long number;
                if (end == result.Length || !long.TryParse(result.Substring(end), NumberStyles.None, CultureInfo.InvariantCulture, out number))
                {
                    stem += _separator;
                    number = 1;
                }

                do
                {
                    number++;
                    result = stem + number.ToString(CultureInfo.InvariantCulture);
                }
                while (_labels.Contains(result));
            }

            if (add)
            {
                _labels.Add(result);
            }

            return result;
        }

        private string Clean(string label)
        {
            label = label ?? string.Empty;
            return _trimLabels ? label.Trim() : label;
        }
    }
}
