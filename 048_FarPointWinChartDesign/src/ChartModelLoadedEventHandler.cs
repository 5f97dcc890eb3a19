namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// Represents the method that handles the <see cref="Designer.ChartModelLoaded"/> event.
  /// </summary>
  public delegate void ChartModelLoadedEventHandler(object sender, ChartModelLoadedEventArgs e);
}
