// Stand-in for the vendor's GrapeCity.Win.Editors.SubItemCollection: the column values of a list item.
using System.Collections.ObjectModel;

namespace GrapeCity.Win.Editors
{
    public class SubItemCollection : Collection<SubItem>
    {
    }
}
