using System;
using System.ComponentModel;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The licence provider the control names in its LicenseProvider attribute. No licence is
	/// installed here, so none is ever found.
	/// </summary>
	public class SpreadSoftwareSecureLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			return null;
		}
	}
}
