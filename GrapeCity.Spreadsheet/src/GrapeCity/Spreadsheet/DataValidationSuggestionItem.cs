/*
 * Pairs a dropdown entry's display text with the value it stands for and a number format id,
 * normalizing the value once in the constructor so ValueType and ToCellValue both read that
 * normalized value.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A value a validation dropdown offers: its text and the value it stands for.</summary>
    public struct DataValidationSuggestionItem
    {
        /// <summary>
        /// Without a format id, the item takes 0.
        /// </summary>
        public DataValidationSuggestionItem(string text, object value)
            : this(text, value, 0)
        {
        }

        public DataValidationSuggestionItem(string text, object value, int numberFormatId)
        {
            Text = text;
            Value = CellValue.Normalize(value);
            NumberFormatID = numberFormatId;
        }

        public string Text { get; }

        public object Value { get; }

        public int NumberFormatID { get; }

        public PrimitiveValueType ValueType => new CellValue(Value).PrimitiveValueType;

        public CellValue ToCellValue() => new CellValue(Value);

        public override string ToString() => Text;
    }
}
