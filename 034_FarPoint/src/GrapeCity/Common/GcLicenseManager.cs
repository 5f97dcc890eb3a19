using System.ComponentModel;

namespace GrapeCity.Common
{
	/// <summary>
	/// The licence state of product T as the licence helper reports it: the data of the
	/// design-time and run-time lookups. The lookups find no licence, so both report NoLicense.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class GcLicenseManager<T> where T : Product, new()
	{
		public static LicenseData<T> DesignTimeLicense
		{
			get { return Find(false); }
		}

		public static LicenseData<T> RunTimeLicense
		{
			get { return Find(true); }
		}

		private static LicenseData<T> Find(bool runtime)
		{
			ILicenseData<T> found = runtime ? LicenseStore<T>.RunTimeLicense : LicenseStore<T>.DesignTimeLicense;
			if (found == null)
			{
				return new LicenseData<T>(runtime);
			}
			return new LicenseData<T>(runtime, found.State, found.SerialKey, found.BaseDate, found.BaseDate.AddDays(found.GetLeftDays()));
		}
	}
}
