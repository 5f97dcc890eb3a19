namespace GrapeCity.Licenses
{
	/// <summary>
	/// The link a licence message offers with its text.
	/// </summary>
	internal enum LicenseAction
	{
		none,
		link_shop,
		link_faq,
		link_activation
	}
}
