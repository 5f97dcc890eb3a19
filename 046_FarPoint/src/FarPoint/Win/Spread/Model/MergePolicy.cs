namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the enumerated list of merge policies.
    /// </summary>
    public enum MergePolicy
    {
        /// <summary>
        /// No merge policy. The flag for enabling column merging is turned off.
        /// </summary>
        None,
        /// <summary>
        /// Always merge contents.
        /// The cells are joined when the contents are matched. 
        /// Even when you scrolled them to the non-adjacent parts, all the cells are joined as long as the matched contents exist.
        /// </summary>
        Always,
        /// <summary>
        /// Merge the contents only if it is matched.
        /// Scrolling disables the merging.
        /// </summary>
        Restricted,
    }
}
