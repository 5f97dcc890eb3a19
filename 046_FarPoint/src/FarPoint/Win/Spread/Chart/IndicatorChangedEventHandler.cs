namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Represents the method that handles the IndicatorChanged event of an <see cref="IIndicator"/>.
    /// </summary>
    public delegate void IndicatorChangedEventHandler(object sender, IndicatorChangedEventArgs e);
}
