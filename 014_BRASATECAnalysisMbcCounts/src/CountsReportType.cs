/*
 * Enumerates the kinds of counts report that can be selected.
 */
namespace BRASATEC.Analysis.Mbc.Counts
{
	public enum CountsReportType
	{
		OneWayFrequencies,
		EffectsIVonDV,
		MostFreqCombo
	}
}
