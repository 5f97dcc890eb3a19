// Stand-in for the vendor's GrapeCity.Win.Editors.SubItem: one column's value of a combo box's list item.
namespace GrapeCity.Win.Editors
{
    public class SubItem
    {
        public SubItem(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }
}
