using System;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// Provides data for the <see cref="Designer.DataSourceEditing"/> event.
  /// </summary>
  public class DataSourceEditingEventArgs : EventArgs
  {
  }
}
