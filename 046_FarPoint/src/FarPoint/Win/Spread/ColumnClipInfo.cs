/*
 * Holds per-column settings as a serializable data object: width, visibility, sorting, filtering,
 * merging, page breaks, collapse state and binding names. Every property reads and writes its
 * backing field with no checks and no side effects, so callers must validate values themselves.
 */
namespace FarPoint.Win.Spread
{
    using System;

    /// <summary>
    /// The Serializable attribute lets all instance fields, including the SortIndicator,
    /// MergePolicy and ListBehavior values, take part in binary serialization.
    /// </summary>
    [Serializable]
    public class ColumnClipInfo
    {
        public ColumnClipInfo()
        {
        }

        /// <summary>
        /// Both index properties default to -1 through fields declared at the end of the class; any
        /// int, negative or not, is stored as given.
        /// </summary>
        public int AutoSortIndex
        {
            get
            {
                return this.autoSortIndex;
            }
            set
            {
                this.autoSortIndex = value;
            }
        }

        public int AutoFilterIndex
        {
            get
            {
                return this.autoFilterIndex;
            }
            set
            {
                this.autoFilterIndex = value;
            }
        }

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

        /// <summary>
        /// A new column starts expanded.
        /// </summary>
        private bool collapsed = false;

        /// <summary>
        /// SortIndicator, MergePolicy and ListBehavior start at their enum's zero value, because
        /// their fields have no initializer.
        /// </summary>
        private FarPoint.Win.Spread.Model.SortIndicator sortIndicator;
        public FarPoint.Win.Spread.Model.SortIndicator SortIndicator
        {
            get
            {
                return sortIndicator;
            }
            set
            {
                sortIndicator = value;
            }
        }
        /// <summary>
        /// Width starts at 60 and is not checked, so zero or negative widths are stored unchanged.
        /// </summary>
        private float width = 60.0f;
        public float Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }
        /// <summary>
        /// Visible, ShowSortIndicator and Resizable default to true; PageBreak, AllowAutoFilter and
        /// AllowAutoSort default to false.
        /// </summary>
        private bool visible = true;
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
        private bool showSortIndicator = true;
        public bool ShowSortIndicator
        {
            get
            {
                return this.showSortIndicator;
            }
            set
            {
                this.showSortIndicator = value;
            }
        }
        private bool resizable = true;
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
        private bool pageBreak;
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
        private FarPoint.Win.Spread.Model.MergePolicy mergePolicy;
        public FarPoint.Win.Spread.Model.MergePolicy MergePolicy
        {
            get
            {
                return mergePolicy;
            }
            set
            {
                mergePolicy = value;
            }
        }
        private bool columnAutoFilter;
        /// <summary>
        /// AllowAutoFilter is backed by the columnAutoFilter field.
        /// </summary>
        public bool AllowAutoFilter
        {
            get
            {
                return (this.columnAutoFilter);
            }
            set
            {
                this.columnAutoFilter = value;
            }
        }
        private FilterListBehavior columnFilterListBehavior;
        public FilterListBehavior ListBehavior
        {
            get
            {
                return columnFilterListBehavior;
            }
            set
            {
                columnFilterListBehavior = value;
            }
        }
        private bool columnAutoSort;
        public bool AllowAutoSort
        {
            get
            {
                return columnAutoSort;
            }
            set
            {
                columnAutoSort = value;
            }
        }
        private string name;
        /// <summary>
        /// SheetName is backed by the field called name and starts null, as does DataField.
        /// </summary>
        public string SheetName
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        private string dataField;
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
        /// <summary>
        /// Field initializers run before the constructor body, so these -1 defaults hold for every
        /// new instance wherever they sit in the class.
        /// </summary>
        int autoSortIndex = -1;
        int autoFilterIndex = -1;
    }
}
