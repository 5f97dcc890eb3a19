/*
 * Holds display and data-binding settings for one column as a serializable object. These cover
 * width, visibility, resizing, sort and filter options with their indices, merge policy, filter
 * list behavior, page break, collapsed state, sheet name and data field. Each property reads or
 * writes its own private field with no validation or side effects, so any value is accepted and
 * kept as given.
 */
using System;
using System.Drawing.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the class containing data mapping settings to the sheet wizard.
    /// </summary>
    [Serializable()]
    public class ColumnClipInfo
    {
        /// <summary>
        /// Resizing, sort indicator display and visibility start true, while auto sort, auto
        /// filter, page break and collapsed start false.
        /// </summary>
        private bool resizable = true;
        private bool showSortIndicator = true;
        private bool visible = true;
        /// <summary>
        /// A width of 60 applies until Width is set; the setter accepts any float, including zero
        /// or negative values.
        /// </summary>
        private float width = 60;
        private string sheetName;
        private string dataField;
        private bool allowAutoSort = false;
        private bool allowAutoFilter = false;
        /// <summary>
        /// The merge policy, sort indicator and filter list behavior fields have no initializer, so
        /// they start at the default value of their types.
        /// </summary>
        private MergePolicy mergepolicy;
        private bool pageBreak = false;
        private SortIndicator sort;
        /// <summary>
        /// Both indices start at -1 and are stored as given, with no range check against any column
        /// count.
        /// </summary>
        private int autoSortIndex = -1;
        private int autoFilterIndex = -1;
        private bool collapsed = false;

        private FilterListBehavior _listBehavior;
        /// <summary>
        /// Leaves all fields at the initial values declared above.
        /// </summary>
        public ColumnClipInfo()
        {
        }

        public int AutoSortIndex
        {
            get
            {
                return autoSortIndex;
            }
            set
            {
                autoSortIndex = value;
            }
        }

        public int AutoFilterIndex
        {
            get
            {
                return autoFilterIndex;
            }
            set
            {
                autoFilterIndex = value;
            }
        }

        /// <summary>
        /// Only a stored flag: setting it here does not collapse or expand anything by itself.
        /// </summary>
        public bool Collapsed
        {
            get
            {
                return collapsed;
            }
            set
            {
                collapsed = value;
            }
        }

        public SortIndicator SortIndicator
        {
            get
            {
                return sort;
            }
            set
            {
                sort = value;
            }
        }

        public float Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }
        public bool ShowSortIndicator
        {
            get
            {
                return showSortIndicator;
            }
            set
            {
                showSortIndicator = value;
            }
        }
        public bool Resizable
        {
            get
            {
                return resizable;
            }
            set
            {
                resizable = value;
            }
        }
        public bool PageBreak
        {
            get
            {
                return pageBreak;
            }
            set
            {
                pageBreak = value;
            }
        }
        public MergePolicy MergePolicy
        {
            get
            {
                return mergepolicy;
            }
            set
            {
                mergepolicy = value;
            }
        }

        public bool AllowAutoFilter
        {
            get
            {
                return allowAutoFilter;
            }
            set
            {
                allowAutoFilter = value;
            }
        }

        public FilterListBehavior ListBehavior
        {
            get
            {
                return _listBehavior;
            }
            set
            {
                _listBehavior = value;
            }
        }

        public bool AllowAutoSort
        {
            get
            {
                return allowAutoSort;
            }
            set
            {
                allowAutoSort = value;
            }
        }

        /// <summary>
        /// Null until assigned; the setter stores the string without checking that it names an
        /// existing sheet.
        /// </summary>
        public string SheetName
        {
            get
            {
                return sheetName;
            }
            set
            {
                sheetName = value;
            }
        }

        /// <summary>
        /// Null until assigned, like SheetName, and stored without any check.
        /// </summary>
        public string DataField
        {
            get
            {
                return dataField;
            }
            set
            {
                dataField = value;
            }
        }
    }
}
