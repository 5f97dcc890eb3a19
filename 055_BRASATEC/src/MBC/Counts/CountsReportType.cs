/*
 * Lists the three kinds of counts report a user can choose.
 */
namespace BRASATEC.MBC.Counts
{
    public enum CountsReportType
    {
        OneWayFrequencies,
        EffectsIVonDV,
        MostFreqCombo
    }
}
