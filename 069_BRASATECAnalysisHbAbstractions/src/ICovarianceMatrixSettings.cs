/*
 * Holds the prior for the covariance matrix: a prior variance and degrees of freedom, or a custom
 * prior matrix when the flag is set.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public interface ICovarianceMatrixSettings
    {
        double PriorVariance
        {
            get; set;
        }
        int PriorDegreesOfFreedom
        {
            get; set;
        }
        bool UseCustomPriorCovarianceMatrix
        {
            get; set;
        }
        double[][] CustomPriorCovariances
        {
            get; set;
        }
    }
}
