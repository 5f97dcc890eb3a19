using BRASATEC.Desktop.Data.RespondentWeightInfo;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// Respondent weighting switched off: every respondent weighs 1.
    /// </summary>
    internal class NoWeighting : IRespondentWeightInfo
    {
        public int WeightingVariable => 0;
        public double GetRespondentWeight(double[] demographics) => 1;
    }
}
