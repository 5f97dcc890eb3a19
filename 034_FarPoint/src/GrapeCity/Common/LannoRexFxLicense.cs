/*
 * A License that only holds the key string given to its constructor; Dispose releases nothing.
 */
using System.ComponentModel;
namespace GrapeCity.Common
{

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LannoRexFxLicense : License
	{
		string _licsen;
		public LannoRexFxLicense(string licenseKey)
		{
			_licsen = licenseKey;
		}
		public override string LicenseKey { get { return _licsen; } }
		public override void Dispose()
		{
			
		}
	}
}
