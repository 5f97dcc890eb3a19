/*
 * Configures iterative calculation: an on/off switch, an iteration limit and a change threshold.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface IIterationSupport
    {
        bool Iteration { get; set; }
        int MaximumIterations { get; set; }
        double MaximumChange { get; set; }
    }
}
