using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Describes a collection of user-defined Fill Series, that is stored in the WorkbookSet.
    /// </summary>
    [Serializable]
    public class CustomFillSeriesList
    {
        // Fields
        private SpreadView _view;
        internal int initialCount;

        /// <summary>
        /// Creates an instance of CustomFillSeriesList.
        /// </summary>
        public CustomFillSeriesList()
            : this(new RalraNo().ActiveView)
        {
        }

        internal CustomFillSeriesList(SpreadView view)
        {
            this._view = view;
            RalraNo owner = view.Owner;
            // With no owner, initialCount is 0.
            this.initialCount = (owner == null) ? 0 : owner.Workbook.WorkbookSet.CustomListCount;
        }

        /// <summary>
        /// Removes the custom lists, starting with the last one.
        /// </summary>
        public void Reset()
        {
            // Deletes from the end so that the remaining indexes stay valid, and stops at the
            // first deletion that fails.
            WorkbookSet workbookSet = this._view.Owner.Workbook.WorkbookSet;
            for (int i = workbookSet.CustomListCount - 1; i >= 0; i--)
            {
                if (!workbookSet.DeleteCustomList(i))
                    break;
            }   
        }

        /// <summary>
        /// Adds a list to the FillSeriesList.
        /// </summary>
        /// <param name="list">The list to add.</param>
        public void AddList(string[] list)
        {
            this._view.Owner.Workbook.WorkbookSet.AddCustomList(list);
        }

        /// <summary>
        /// Removes a list from this collection and deletes it permanently.
        /// </summary>
        /// <param name="index">Index of the customlist.</param>
        public void Remove(int index)
        {
            this._view.Owner.Workbook.WorkbookSet.DeleteCustomList(index);
        }

        /// <summary>
        /// Returns a string list of Source list content.
        /// </summary>
        /// <param name="index">The index.</param>
        public List<string> GetCustomList(int index)
        {
            string[] stringList = this._view.Owner.Workbook.WorkbookSet.GetCustomListContents(index);
            if (stringList != null)
            {
                List<string> list = new List<string>();
                list.AddRange(stringList);
                return list;
            }
            // Null, rather than an empty list, signals that there are no contents at this index.
            return null;
        }

        /// <summary>
        /// Gets the number of items contained in this class.
        /// </summary>
        public int Count
        {
            get
            {
                return this._view.Owner.Workbook.WorkbookSet.CustomListCount;
            }
        }
    }
}
