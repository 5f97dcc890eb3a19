namespace FarPoint.Win.Spread
{
    /// <summary>
    /// State of a range group (outline) of rows or columns.
    /// </summary>
    public enum GroupState
    {
        /// <summary>The group shows its rows or columns.</summary>
        Expanded = 0,
        /// <summary>The group hides its rows or columns.</summary>
        Collapsed = 1,
        /// <summary>The group is collapsed inside a collapsed parent, which keeps part of it shown.</summary>
        PartCollapsed = 2,
        /// <summary>No group.</summary>
        None = 3
    }
}
