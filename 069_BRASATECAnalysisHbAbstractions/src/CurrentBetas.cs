namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System.Threading.Tasks;

    /// <summary>
    /// Some matrices might benefit from being stored in different formats and operation often performed row
    /// wise.  So current betas can store an array of current betas in an array of arrays, and single array.
    /// </summary>
    public interface ICurrentBetas
    {
        /// <summary>
        /// Count of records represented
        /// </summary>
        int RecordCount { get; }

        /// <summary>
        /// Return an array holding the fit for each record.
        /// </summary>
        double[] Fits { get; }

        /// <summary>
        /// Current updated beta stored in an efficient manner.
        /// </summary>
        double[] BStar { get; }

        /// <summary>
        /// Get the current beta for the specified record index.
        /// </summary>
        /// <param name="idx">0 based record index</param>
        /// <returns>awaitable task</returns>
        Task<double[]> GetAsync(int idx);

        /// <summary>
        /// Set the current beta for the specified record index.
        /// </summary>
        /// <param name="idx">0 based record index</param>
        /// <param name="beta">0 based beta</param>
        /// <returns>awaitable task</returns>
        Task SetAsync(int idx, double[] beta);
    }

    /// <summary>
    /// Due to the possibility of tracking a large volume of betas / fits.  The current betas class
    /// is created by the caller using a factory.  This gives the caller control over whether derived
    /// implementations implement things like sharding or offloading to disk.
    /// </summary>
    public interface ICurrentBetasFactory
    {
        /// <summary>
        /// Sized by record and beta count, so implementations can shard or offload storage.
        /// </summary>
        ICurrentBetas Get(int recordcount, int betacount);
    }
}
