using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
    /// User specified filter item.
	/// </summary>
    /// <remarks>
    /// <para><see cref="UserSpecifiedFilterItem"/>, </para>
    /// <para><see cref="DefaultFilterItem"/>, </para>
    /// <para><see cref="Model.FilterRange"/>, </para>
    /// <para><see cref="Model.IFilterRange"/>, </para>
    /// <para><see cref="Model.FilterColumn"/>, </para>
    /// <para><see cref="Model.IFilterColumn"/>, </para>
    /// <para><see cref="BlankFilterItem"/>, </para>
    /// <para><see cref="NonBlankFilterItem"/>, </para>
    /// <para><see cref="ConditionFilterItem"/>, </para>
    /// <para><see cref="ColorFilterItem"/>, </para>
    /// <para><see cref="RangeFilterItem"/>, </para>
    /// <para><see cref="IFilterItem"/>, </para>
    /// <para><see cref="HiddenFilterResultArgs"/>, </para>
    /// <para><see cref="FilterChangingEventArgs"/></para>
    /// </remarks>
    [Serializable]
    public class UserSpecifiedFilterItem : DefaultFilterItem, ICloneable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="filterBy"></param>
        public UserSpecifiedFilterItem(SheetView sheet, string filterBy) : base(sheet)
        {
            // Stored as the exact text to match. Null or empty makes the inherited text filter
            // return null, so no rows are kept.
            FilterByString = filterBy;
        }

        /// <summary>
        /// Chains to the base copy constructor, so the clone keeps the match text but has no sheet.
        /// </summary>
        private UserSpecifiedFilterItem(UserSpecifiedFilterItem source) : base(source) { }

        /// <summary>
        /// Tests if a column and list of filtered out rows will be displayed when data is being filtered.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="filteredInRowList"></param>
        /// <returns></returns>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // The typed value is always offered, even if no visible row contains it, unlike the
            // base item's row scan.
            return true;
        }

        /// <summary>
        /// Gets a string of this filter item.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The label is the user's own text, so a null filter string gives a null label.
                return FilterByString;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Copy the content to the cloned object.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Hides rather than overrides the base Clone, so a call through a DefaultFilterItem
            // reference builds a DefaultFilterItem instead.
            return new UserSpecifiedFilterItem(this);
        }
        #endregion

        internal override bool IsCustomFilter()
        {
            return true;
        }
    }
}
