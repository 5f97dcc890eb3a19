/*
 * Holds Logit's step scale, iteration cap, convergence threshold, weighting switch and utility
 * constraint pairs.
 */
namespace BRASATEC.Analysis.Mbc.Logit
{
    public interface ILogitSettings
    {
        double StepValue { get; }
        int MaxIterations { get; }
        double ConvergenceLimit { get; }
        bool UseRespondentWeights { get; }
        int[][] Constraints { get; }
    }
}
