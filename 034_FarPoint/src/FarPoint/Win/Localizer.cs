using System;

namespace FarPoint.Win
{
	/// <summary>
	/// Supplies the texts of the built-in dialogs and status elements. Each text is asked for by
	/// key together with the object showing it and the text from the library's own resources;
	/// this localizer returns that text. Set Instance to a derived localizer to show other
	/// texts (for example from the application's own resources).
	/// </summary>
	public class Localizer
	{
		private static Localizer instance = new Localizer();

		/// <summary>
		/// The localizer in use; setting null puts back the default one.
		/// </summary>
		public static Localizer Instance
		{
			get { return instance; }
			set { instance = value ?? new Localizer(); }
		}

		/// <summary>
		/// The text for key shown by owner (a form, control or element); defaultText is the
		/// library's own text. Returns defaultText.
		/// </summary>
		public virtual string GetLocalizedText(object owner, string key, string defaultText)
		{
			return defaultText;
		}
	}
}
