// Stand-in for the vendor's GrapeCity.Win.Editors.ListColumn: a column of a multi-column combo box's list.
namespace GrapeCity.Win.Editors
{
    public class ListColumn
    {
        public ListColumn(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool Visible { get; set; } = true;

        public int Width { get; set; }
    }
}
