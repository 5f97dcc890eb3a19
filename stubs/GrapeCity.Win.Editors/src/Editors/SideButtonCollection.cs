// Stand-in for the vendor's GrapeCity.Win.Editors.SideButtonCollection: the side buttons of an editor.
using System.Collections.ObjectModel;

namespace GrapeCity.Win.Editors
{
    public class SideButtonCollection : Collection<SideButtonBase>
    {
        public void AddRange(SideButtonBase[] buttons)
        {
            foreach (var button in buttons)
            {
                Add(button);
            }
        }
    }
}
