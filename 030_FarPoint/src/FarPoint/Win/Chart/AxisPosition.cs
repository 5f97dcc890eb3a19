namespace FarPoint.Win.Chart
{
    /// <summary>Specifies axis tick position.</summary>
    public enum AxisPosition
    {
        /// <summary>
        /// OnTicks is 0 and therefore the default value.
        /// </summary>
        OnTicks = 0,
        BetweenTicks = 1
    }
}
