// Stand-in for the vendor's GrapeCity.Win.Editors.YearDigitType: how many digits a date's year field takes.
namespace GrapeCity.Win.Editors
{
    public enum YearDigitType
    {
        FourDigit
    }
}
