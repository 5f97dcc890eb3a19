namespace BRASATEC.Data.ConjointAttributes
{
    /// <summary>
    /// One level of an attribute: its label and the numeric value used by value codings.
    /// </summary>
    public class AttributeLevel
    {
        public string Label { get; private set; }
        public double Value { get; private set; }

        public AttributeLevel(string strLabel, double dValue)
        {
            Label = strLabel;
            Value = dValue;
        }
    }
}
