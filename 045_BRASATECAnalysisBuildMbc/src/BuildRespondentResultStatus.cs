/*
 * Outcomes of fetching a respondent. Export skips RejectedByRespFilter, keeps reading, and stops
 * at NoneLeft.
 */
namespace BRASATEC.Analysis.Build.Mbc
{
    public enum BuildRespondentResultStatus
    {
        OK,  // continue
        RejectedByRespFilter,
        NoneLeft
    }
}
