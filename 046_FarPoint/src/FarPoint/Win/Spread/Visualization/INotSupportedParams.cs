namespace FarPoint.Win.Spread.Visualization
{
    /// <summary>
    /// Marks a function visualizer that shows its cell even when the function is given
    /// parameters the visualization does not use (they are ignored rather than refused).
    /// </summary>
    public interface INotSupportedParams
    {
    }
}
