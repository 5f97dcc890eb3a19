namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Marks the grid control for the design-time tools that work with it.
    /// </summary>
    public interface IInternalCommunication
    {
    }
}
