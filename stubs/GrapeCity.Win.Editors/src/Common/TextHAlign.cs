// Stand-in for the vendor's GrapeCity.Win.Common.TextHAlign: horizontal placement of a tab's text.
namespace GrapeCity.Win.Common
{
    public enum TextHAlign
    {
        Left
    }
}
