namespace BRASATEC.Analysis.Hb.Abstractions
{
    using System;

    /// <summary>
    /// Stores average values of beta / fit for each person
    /// </summary>
    public interface IAverageBetasAccumulator : IDrawAccumulator, IDisposable
    {
        int RecordCount
        {
            get;
        }
        /// <summary>
        /// The ref arrays let callers reuse buffers across records instead of allocating per call.
        /// </summary>
        void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared);
    }
}
