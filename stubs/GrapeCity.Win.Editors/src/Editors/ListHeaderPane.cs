// Stand-in for the vendor's GrapeCity.Win.Editors.ListHeaderPane: the column header row of a combo box's list.
namespace GrapeCity.Win.Editors
{
    public class ListHeaderPane
    {
        public int Height { get; set; }

        public bool Visible { get; set; }
    }
}
