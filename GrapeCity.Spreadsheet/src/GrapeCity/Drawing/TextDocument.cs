namespace GrapeCity.Drawing
{
    /// <summary>The text of a shape with how it sits in the shape.</summary>
    public class TextDocument
    {
        public TextDocument(string text, TextBodyProperties bodyProperties, Spreadsheet.Font font)
        {
            Text = text ?? string.Empty;
            BodyProperties = bodyProperties ?? new TextBodyProperties();
            Font = font;
        }

        public string Text { get; }

        public TextBodyProperties BodyProperties { get; }

        /// <summary>The font of the text (empty: the workbook's default).</summary>
        public Spreadsheet.Font Font { get; }

        /// <summary>The text as rich text of one run in its font.</summary>
        public Spreadsheet.RichText ToRichText(Spreadsheet.Workbook workbook)
        {
            var rich = new Spreadsheet.RichText(Text);
            if (!Font.IsEmpty() && Text.Length > 0) rich.Format(0, Text.Length, Font);
            return rich;
        }
    }
}
