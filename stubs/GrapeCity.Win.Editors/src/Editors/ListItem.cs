// Stand-in for the vendor's GrapeCity.Win.Editors.ListItem: a row of a multi-column combo box; it shows as the
// combo box's TextFormat with [n] replaced by the n-th sub item's value.
namespace GrapeCity.Win.Editors
{
    public class ListItem
    {
        public ListItem(object[] subItems)
        {
            foreach (var value in subItems)
            {
                SubItems.Add(value as SubItem ?? new SubItem(value));
            }
        }

        public SubItemCollection SubItems { get; } = new SubItemCollection();

        internal GcComboBox Owner { get; set; }

        public override string ToString()
        {
            string format = Owner?.TextFormat;
            if (string.IsNullOrEmpty(format))
            {
                return SubItems.Count > 0 ? System.Convert.ToString(SubItems[0].Value) : "";
            }
            for (int i = SubItems.Count - 1; i >= 0; i--)
            {
                format = format.Replace("[" + i + "]", System.Convert.ToString(SubItems[i].Value));
            }
            return format;
        }
    }
}
