namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The state of the filter button of a column header; the Disabled members mirror the two
    /// filter states for the disabled display.
    /// </summary>
    public enum FilterState
    {
        None,
        FilterActive,
        FilterInactive,
        FilterActiveDisabled,
        FilterInactiveDisabled
    }
}
