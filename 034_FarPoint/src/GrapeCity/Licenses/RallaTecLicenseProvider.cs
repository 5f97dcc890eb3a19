/*
 * Spread provider variant that always reports chart and runtime use as allowed.
 */
namespace GrapeCity.Licenses
{
	public class RallaTecLicenseProvider : SpreadBaseLicenseProvider
	{
		internal override bool IsChartLicensed => true;
		internal override bool IsRuntimeAllowed => true;
	}
}
