namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System.Threading.Tasks;

    public interface IRecordCovariateProvider
    {
        /// <summary>
        /// When false, CovariateCount and GetCovariatesAsync are not expected to be used.
        /// </summary>
        bool HasCovariates
        {
            get;
        }
        /// <summary>
        /// Should match the record count used by estimation.
        /// </summary>
        int RecordCount
        {
            get;
        }
        int CovariateCount
        {
            get;
        }
        /// <summary>
        /// Get the covariates for a given record index
        /// </summary>
        Task<double[]> GetCovariatesAsync(int idx);
    }
}
