namespace BRASATEC.Analysis.Mbc.Simulation
{
    using System;
    using System.Globalization;
    using System.Xml.Serialization;

    /// <summary>
    /// The value a scenario gives one variable, as the user entered it: a number (a level value of
    /// a categorical variable, or any value of a continuous one), "N/A" for not available, a
    /// formula, or nothing.
    /// </summary>
    public class ScenarioOptionValue
    {
        public const string NotAvailable = "N/A";

        [XmlText]
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// The culture Value is written in; the current culture when not set.
        /// </summary>
        [XmlIgnore]
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// The value read as a number in its culture; NaN when it is not one.
        /// </summary>
        [XmlIgnore]
        public double NumericValue
        {
            get
            {
                double value;
                return double.TryParse(Value, NumberStyles.Float | NumberStyles.AllowThousands, Culture ?? CultureInfo.CurrentCulture, out value) ? value : double.NaN;
            }
        }

        [XmlIgnore]
        public bool IsFormula => FormulaBase.IsMatch(Value);

        /// <summary>
        /// "N/A" or "NA", in any case.
        /// </summary>
        [XmlIgnore]
        public bool IsNotAvailable
        {
            get
            {
                string value = (Value ?? string.Empty).Trim();
                return string.Equals(value, NotAvailable, StringComparison.OrdinalIgnoreCase) || string.Equals(value, "NA", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
