// Stand-in for the vendor's GrapeCity.Win.Editors.Fields.DateMonthDisplayField: the shown month, with or without a
// leading zero.
namespace GrapeCity.Win.Editors.Fields
{
    public class DateMonthDisplayField : DateDisplayField
    {
        private readonly bool _showLeadingZero;

        public DateMonthDisplayField(bool showLeadingZero)
        {
            _showLeadingZero = showLeadingZero;
        }

        internal override string Format => _showLeadingZero ? "MM" : "%M";
    }
}
