// Stand-in for the vendor's GrapeCity.Win.Editors.ListGridLines: the grid lines of a combo box's list.
namespace GrapeCity.Win.Editors
{
    public class ListGridLines
    {
        public Line VerticalLines { get; } = new Line();
    }
}
