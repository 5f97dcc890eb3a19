namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// The utilities an HB run leaves: its saved draws per respondent and its last mean.
    /// </summary>
    public interface IHBUtilities
    {
        void Reset();

        int GetNumRespondents();

        int GetNumDraws();

        /// <summary>
        /// Copies the respondent's saved draw into adUtils and its fit into dRLH.
        /// </summary>
        void GetDraw(int iResp, int iDraw, ref double dRLH, ref double[] adUtils);

        double[] GetMeanConstrainedBeta();
    }
}
