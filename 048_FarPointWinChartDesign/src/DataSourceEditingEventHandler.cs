namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// Represents the method that handles the <see cref="Designer.DataSourceEditing"/> event.
  /// </summary>
  public delegate void DataSourceEditingEventHandler(object sender, DataSourceEditingEventArgs e);
}
