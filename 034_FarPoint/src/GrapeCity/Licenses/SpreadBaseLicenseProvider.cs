using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using GrapeCity.Common;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// Licence provider base of the grid family's components. It looks up licences the way
	/// PowerToolsLicenseProvider does for the grid product and records the licence found on
	/// nothing; IsChartLicensed and IsRuntimeAllowed only describe what a derived provider's
	/// component may use once a licence is found, they do not replace the check.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class SpreadBaseLicenseProvider : PowerToolsLicenseProvider
	{
		private static readonly ProductInfo SpreadProductInfo = new ProductInfo(
			ushort.Parse(GrapeCity.Copyright.MajorVersion, CultureInfo.InvariantCulture),
			ushort.Parse(GrapeCity.Copyright.MinorVersion, CultureInfo.InvariantCulture),
			SpreadProduct.PRODUCT_GUID,
			GrapeCity.Copyright.AssemblyProductName,
			string.Empty,
			string.Empty);

		internal virtual bool IsChartLicensed
		{
			get { return false; }
		}

		internal virtual bool IsRuntimeAllowed
		{
			get { return false; }
		}

		internal override ProductInfo Product
		{
			get { return SpreadProductInfo; }
		}

		internal override void SetDesigntimeLicense(Type type, ProductInfo product, PowerToolsLicense license_, object instance)
		{
		}

		internal override void SetRuntimeLicense(Type type, PowerToolsLicense license_, Assembly assembly, object instance)
		{
		}
	}
}
