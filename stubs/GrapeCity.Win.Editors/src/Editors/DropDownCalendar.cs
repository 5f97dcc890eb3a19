// Stand-in for the vendor's GrapeCity.Win.Editors.DropDownCalendar: the settings of a date editor's calendar.
namespace GrapeCity.Win.Editors
{
    public class DropDownCalendar
    {
        public bool ShowToday { get; set; }
    }
}
