// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateLiteralField: fixed text between the parts of a date.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateLiteralField : DateField
    {
        public DateLiteralField()
        {
        }

        public DateLiteralField(string text)
        {
            Text = text;
        }

        public string Text { get; set; } = "";

        internal override string Format => "'" + Text.Replace("'", "\\'") + "'";
    }
}
