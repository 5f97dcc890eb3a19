namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// The saved draws of an HB run: for each respondent and saved draw, the fit (RLH) and the
    /// utilities.
    /// </summary>
    public interface ICumulativeDraws
    {
        /// <summary>
        /// Copies the draw into adBeta, which must hold every utility.
        /// </summary>
        void Get(int resp, int draw, ref double dRLH, ref double[] adBeta);

        void Set(int resp, int draw, double dRLH, double[] adBeta);
    }
}
