// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateLiteralDisplayField: fixed text in a shown date.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateLiteralDisplayField : DateDisplayField
    {
        private readonly string _text;

        public DateLiteralDisplayField(string text)
        {
            _text = text ?? "";
        }

        internal override string Format => "'" + _text.Replace("'", "\\'") + "'";
    }
}
