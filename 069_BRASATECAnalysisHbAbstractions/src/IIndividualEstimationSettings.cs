/*
 * Selects the Monte Carlo sampling method for individual estimation.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public interface IIndividualEstimationSettings
    {
        MonteCarloMethod MCMethod
        {
            get; set;
        }
    }
}
