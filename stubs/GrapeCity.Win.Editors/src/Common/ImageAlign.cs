// Stand-in for the vendor's GrapeCity.Win.Common.ImageAlign: placement of a tab's image.
namespace GrapeCity.Win.Common
{
    public enum ImageAlign
    {
        Left
    }
}
