/*
 * Totals returned by EstimateBuildSize: serialized bytes, columns per row and counted respondents.
 */
namespace BRASATEC.Analysis.Build.HbReg
{
    public class EstimateBuildSizeResult
    {
        public long BuildSize { get; set; }
        public int VariableCount { get; set; }
        public int BuiltRespondentCount { get; set; }

        public EstimateBuildSizeResult()
        {
        }
    }
}
