// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateDayDisplayField: the shown day, with or without a
// leading zero.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateDayDisplayField : DateDisplayField
    {
        private readonly bool _showLeadingZero;

        public DateDayDisplayField(bool showLeadingZero)
        {
            _showLeadingZero = showLeadingZero;
        }

        internal override string Format => _showLeadingZero ? "dd" : "%d";
    }
}
