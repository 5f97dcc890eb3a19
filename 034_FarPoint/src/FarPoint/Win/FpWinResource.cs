using System.Globalization;
using System.Resources;

namespace FarPoint.Win
{
	/// <summary>
	/// The string table of this assembly (messages of its exceptions, texts of its dialogs and the
	/// descriptions behind PropertyKey). A key the table does not hold, or a table that is not
	/// embedded, gives null, so a caller's own fallback or the exception's default message applies.
	/// </summary>
	internal sealed class FpWinResource : ResourceManager
	{
		private static FpWinResource resourceManager;

		private FpWinResource() : base("FarPoint.Win.FpWin", typeof(FpWinResource).Assembly)
		{
		}

		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new FpWinResource();
				}
				return resourceManager;
			}
		}

		public override string GetString(string name, CultureInfo culture)
		{
			try
			{
				return base.GetString(name, culture);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}

		public override object GetObject(string name, CultureInfo culture)
		{
			try
			{
				return base.GetObject(name, culture);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
	}
}
