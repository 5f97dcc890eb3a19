namespace GrapeCity.Licenses
{
	/// <summary>
	/// Summary of a licence for the notice: none found or invalid, a trial that has expired, or
	/// anything else (normal).
	/// </summary>
	internal enum LicenseState
	{
		none,
		normal,
		trial_expired
	}
}
