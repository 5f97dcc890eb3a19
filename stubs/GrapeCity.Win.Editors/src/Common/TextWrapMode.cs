// Stand-in for the vendor's GrapeCity.Win.Common.TextWrapMode: whether a tab's text wraps.
namespace GrapeCity.Win.Common
{
    public enum TextWrapMode
    {
        NoWrap
    }
}
