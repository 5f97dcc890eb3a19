/*
 * Holds an ordered, growable list of PageLayout objects that callers append to and read back by
 * position.
 */
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread
{
    internal class PageLayoutModel
    {
        #region Constructor
        public PageLayoutModel()
        {
            items = new System.Collections.ArrayList();
        }

        #endregion

        #region Private Members
        private System.Collections.ArrayList items;

        #endregion

        #region Public Methods

        public PageLayout this[int index]
        {
            // Indexes are zero-based in the order items were added, and an index outside 0 to
            // Count-1 throws.
            get { return ((PageLayout)items[index]); }
        }

        public int Count
        {
            get { return items.Count; }
        }
        public void Add(PageLayout pageLayout)
        {
            // Each call appends to the end.
            items.Add(pageLayout);
        }
        #endregion
    }
}
