using BRASATEC.Desktop.Data.RespondentWeightInfo;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// Respondent weighting switched off: every respondent weighs 1.
    /// </summary>
    internal class NoWeighting : IRespondentWeightInfo
    {
        public int WeightingVariable { get => 0; set { } }
        public double GetRespondentWeight(double[] demographics) => 1;
    }
}
