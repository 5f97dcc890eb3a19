// Stand-in for the vendor's GrapeCity.Win.Common.TextVAlign: vertical placement of a tab's text.
namespace GrapeCity.Win.Common
{
    public enum TextVAlign
    {
        Center
    }
}
