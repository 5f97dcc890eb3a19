namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Answers the licence questions of the PassStringBytes channel. No licence is installed
	/// here: there is no licence text and nothing validates.
	/// </summary>
	internal class SpreadLicenseQuery
	{
		public string Lic
		{
			get { return null; }
		}

		public int Validate(string licence, bool runtime)
		{
			return 0;
		}

		public int Validate(string key, string salt, bool runtime)
		{
			return 0;
		}
	}
}
