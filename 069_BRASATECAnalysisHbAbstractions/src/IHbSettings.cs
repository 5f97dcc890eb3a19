/*
 * Gathers estimation settings: burn-in, saved and skipped draw counts, a random seed, settings for
 * the beta, lambda and alpha components, and free-form string pairs.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System.Collections.Generic;

    public interface IHbSettings
    {
        int BurnInIterations { get; }
        int SavedDraws { get; }
        int SkipDraws { get; }
        int RandomSeed { get; }
        IIndividualEstimationSettings BetaSettings { get; }
        ICovarianceMatrixSettings LambdaSettings { get; }
        IPopulationEstimationSettings AlphaSettings { get; }
        IDictionary<string, string> AdditionalSettings { get; }
    }
}
