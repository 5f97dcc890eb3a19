// Stand-in for the vendor's GrapeCity.Win.Common.FlatStyleEx: the look of a button, mapped onto WinForms' FlatStyle.
namespace GrapeCity.Win.Common
{
    public enum FlatStyleEx
    {
        Default,
        Standard,
        Flat,
        System
    }
}
