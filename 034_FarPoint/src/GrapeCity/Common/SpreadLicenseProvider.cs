using System;
using System.ComponentModel;

namespace GrapeCity.Common
{
	/// <summary>
	/// Licence provider of the grid components. A component checks its licence through
	/// ValidateLicense, which throws a LicenseException when no valid licence is found.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SpreadLicenseProvider : LannoRexFxLicenseProvider<SpreadProduct>
	{
		/// <summary>
		/// Validates the licence of type for instance through the licence manager.
		/// </summary>
		public static License ValidateLicense(object instance, Type type)
		{
			return LicenseManager.Validate(type, instance);
		}
	}
}
