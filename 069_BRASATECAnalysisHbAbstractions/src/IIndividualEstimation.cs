/*
 * Declares the individual beta step. It is initialized asynchronously with sizes, uniform and
 * normal samplers, shared current betas, record data, covariates and a constraint algorithm. An
 * accumulator is attached, and each draw then reads the alpha and lambda components.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using BRASATEC.Analysis.Build.Abstractions;
    using BRASATEC.Analysis.Mathematics.StatisticalDistributions;

    public interface IIndividualEstimation
    {
        bool IsInitialized
        {
            get;
        }
        /// <summary>
        /// Running sum of unconstrained betas, kept separate from SumConstrainedBetas.
        /// </summary>
        double[] SumBetas
        {
            get;
        }
        double[] SumConstrainedBetas
        {
            get;
        }
        /// <summary>
        /// Extra named results whose values may be of any type.
        /// </summary>
        IDictionary<string, object> AdditionalInformation
        {
            get;
        }

        Task InitializeAsync(int varcount, int recordcount, IUniformDistributionSampler uniforms, INormalDistributionSampler normals,
            ICurrentBetas currentbetas, IRecordDataProvider dataprovider, IRecordCovariateProvider covariateprovider, IConstraintAlgorithm constraints);

        /// <summary>
        /// Set before drawing if draws are to be recorded.
        /// </summary>
        void SetAccumulator(IDrawAccumulator accumulator);

        Task DrawAsync(IPopulationEstimation alpha, ICovarianceMatrix lambda);
    }

}
