namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// What a finished HB estimation returns: the draws, the last statistics report and the
    /// temporary files it wrote (null where the file was not asked for).
    /// </summary>
    public class MbcHbResult
    {
        public IHBUtilities Utilities { get; set; }

        public string Results { get; set; }

        public string AlphaFile { get; set; }

        public string PriorCovarianceMatrixFile { get; set; }

        public string LogFile { get; set; }
    }
}
