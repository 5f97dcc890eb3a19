/*
 * GetNextRespondent sets Respondent only when Status is OK.
 */
namespace BRASATEC.Analysis.Build.HbReg
{
    public class BuildRespondentResult
    {
        public BuildRespondentResultStatus Status { get; set; }
        public BuildRespondent Respondent { get; set; }

        public BuildRespondentResult()
        {
        }
    }
}
