/*
 * Declares the population (alpha) step and its prior settings. It is initialized asynchronously
 * with sizes, a normal sampler, the shared current betas, covariates and settings. It is then
 * redrawn from the individual estimation and the covariance matrix.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System.Threading.Tasks;
    using BRASATEC.Analysis.Mathematics.StatisticalDistributions;

    public interface IPopulationEstimation
    {
        bool IsInitialized
        {
            get;
        }
        double[][] PopulationEstimates
        {
            get;
        }

        Task InitializeAsync(int varcount, int recordcount, INormalDistributionSampler normals, ICurrentBetas currentbetas, IRecordCovariateProvider covariateprovider, 
            IPopulationEstimationSettings populationestimationsettings);

        /// <summary>
        /// Takes beta and lambda, mirroring IIndividualEstimation.DrawAsync, which takes alpha and
        /// lambda.
        /// </summary>
        Task DrawAsync(IIndividualEstimation beta, ICovarianceMatrix lambda);
    }

    public interface IPopulationEstimationSettings
    {
        /// <summary>
        /// Flag paired with the custom prior alpha means and variances below.
        /// </summary>
        bool UseCustomPriorAlpha
        {
            get;
        }
        /// <summary>
        /// For use when not utilizing covariates.  Population mean of alpha.
        /// </summary>
        double[] CustomPriorAlphaMeans
        {
            get;
        }
        /// <summary>
        /// For use when not utilizing covariates.
        /// </summary>
        double[][] CustomPriorAlphaVariances
        {
            get;
        }
    }
}
