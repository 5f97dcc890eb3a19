using System;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// Provides data for the <see cref="Designer.ChartModelLoaded"/> event: the model loaded from a
  /// file.
  /// </summary>
  public class ChartModelLoadedEventArgs : EventArgs
  {
    private readonly ChartModel _model;

    public ChartModelLoadedEventArgs(ChartModel model)
    {
      _model = model;
    }

    /// <summary>
    /// Gets the loaded model.
    /// </summary>
    public ChartModel Model
    {
      get { return _model; }
    }
  }
}
