using System.ComponentModel;

namespace GrapeCity.Common
{
	/// <summary>
	/// Where the licence provider looks up the licence of product T. No licence is installed
	/// with this library or kept in any store it reads, so both lookups find nothing (null), and
	/// a design-time licence context has nothing to receive.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class LicenseStore<T> where T : Product, new()
	{
		public static ILicenseData<T> DesignTimeLicense
		{
			get { return null; }
		}

		public static ILicenseData<T> RunTimeLicense
		{
			get { return null; }
		}

		/// <summary>
		/// Records the licence found for the design-time context; a lookup that found nothing
		/// leaves nothing to record.
		/// </summary>
		public static void Save(LicenseContext context)
		{
			ILicenseData<T> found = DesignTimeLicense;
			if (found == null || context == null)
			{
				return;
			}
			context.SetSavedLicenseKey(typeof(T), found.SerialKey);
		}
	}
}
