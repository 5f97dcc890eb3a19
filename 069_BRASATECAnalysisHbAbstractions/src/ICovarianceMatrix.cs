/*
 * Declares the covariance matrix step. It is initialized once with sizes, a normal sampler, the
 * shared current betas, covariates and a prior matrix with degrees of freedom. After that it is
 * redrawn asynchronously from the population estimates.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System.Threading.Tasks;
    using BRASATEC.Analysis.Mathematics.StatisticalDistributions;

    public interface ICovarianceMatrix
    {
        bool IsInitialized
        {
            get;
        }
        double[][] Covariances
        {
            get;
        }
        double[][] InverseCovariances
        {
            get;
        }

        void Initialize(int varcount, int recordcount, INormalDistributionSampler normals, ICurrentBetas currentbetas, IRecordCovariateProvider covariateprovider, double[][] priorcovariances, int priordegreesoffreedom);

        /// <summary>
        /// Alpha arrives as a jagged array, the same type as
        /// IPopulationEstimation.PopulationEstimates.
        /// </summary>
        Task DrawAsync(double[][] alpha);
    }
}
