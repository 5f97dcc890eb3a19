// Stand-in for the vendor's GrapeCity.Win.Editors.ListColumnCollection: the columns of a combo box's list.
using System.Collections.ObjectModel;

namespace GrapeCity.Win.Editors
{
    public class ListColumnCollection : Collection<ListColumn>
    {
        public void AddRange(ListColumn[] columns)
        {
            foreach (var column in columns)
            {
                Add(column);
            }
        }
    }
}
