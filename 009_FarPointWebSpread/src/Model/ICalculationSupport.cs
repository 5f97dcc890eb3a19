/*
 * Toggles automatic calculation and exposes two explicit recalculation calls.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface ICalculationSupport
    {
        bool AutoCalculation { get; set; }
        void Recalculate();
        void RecalculateAll();
    }
}
