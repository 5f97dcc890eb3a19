// Stand-in for the vendor's GrapeCity.Win.Common.TextEffect: a text decoration of a tab style (the stand-in draws none).
namespace GrapeCity.Win.Common
{
    public enum TextEffect
    {
        None
    }
}
