/*
 * Exposes run settings: a parallelism limit, CPU and GPU optimization switches, and a BStar memory
 * threshold.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public interface IHbConfiguration
    {
        int MaxDegreeOfParallelism { get; }
        bool AllowCPUOptimization { get; }
        bool AllowGPUOptimization { get; }
        int BStarMemoryThreshold { get; }
    }
}
