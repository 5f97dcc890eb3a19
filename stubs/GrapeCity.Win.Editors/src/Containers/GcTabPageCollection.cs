// Stand-in for the vendor's tab page collection of GcTabControl: the standard TabPageCollection seen as GcTabPages.
using System.Windows.Forms;

namespace GrapeCity.Win.Containers
{
    public class GcTabPageCollection
    {
        private readonly TabControl.TabPageCollection _pages;

        internal GcTabPageCollection(TabControl.TabPageCollection pages)
        {
            _pages = pages;
        }

        public int Count => _pages.Count;

        public GcTabPage this[int index] => (GcTabPage)_pages[index];

        public void Add(GcTabPage page)
        {
            _pages.Add(page);
        }
    }
}
