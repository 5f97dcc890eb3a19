// Stand-in for the vendor's GrapeCity.Win.Editors.LineStyle: the line style of the drop-down list's grid lines.
namespace GrapeCity.Win.Editors
{
    public enum LineStyle
    {
        Dot
    }
}
