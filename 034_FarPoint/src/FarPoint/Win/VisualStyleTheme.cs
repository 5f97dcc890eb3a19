using System;
using System.Runtime.InteropServices;
using System.Windows.Forms.VisualStyles;
using Microsoft.Win32;
using FarPoint.Win.EventBroker;

namespace FarPoint.Win
{
	/// <summary>
	/// The theme data of one window class ("Button", "Progress", "Trackbar"...) shared by all
	/// controls drawing that class. hTheme is opened when first asked for while visual styles are
	/// active, and dropped when the user changes the theme, which raises ThemeChanged (also
	/// published through the event broker to the controls' OnThemeChanged subscribers).
	/// </summary>
	public class VisualStyleTheme
	{
		private const string ThemeChangedAddress = "{D09DACE8-68E3-4617-AD82-7A786195C4C0}";

		private readonly string className;
		private IntPtr handle = IntPtr.Zero;

		[Publisher(ThemeChangedAddress)]
		public event EventHandler ThemeChanged;

		public VisualStyleTheme(string className)
		{
			this.className = className;
			EventManager.Publish(this);
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
		}

		/// <summary>
		/// Whether the system draws with visual styles at all.
		/// </summary>
		public bool IsThemeActive
		{
			get { return VisualStyleRenderer.IsSupported; }
		}

		/// <summary>
		/// The theme handle of the class; zero while visual styles are not active.
		/// </summary>
		public IntPtr hTheme
		{
			get
			{
				if (handle == IntPtr.Zero && IsThemeActive)
				{
					handle = OpenThemeData(IntPtr.Zero, className);
				}
				return handle;
			}
		}

		/// <summary>
		/// Closes the theme data opened for the class and stops following the system's visual
		/// style changes.
		/// </summary>
		public void Dispose()
		{
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
			if (handle != IntPtr.Zero)
			{
				CloseThemeData(handle);
				handle = IntPtr.Zero;
			}
		}

		private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			if (e.Category != UserPreferenceCategory.VisualStyle)
			{
				return;
			}
			if (handle != IntPtr.Zero)
			{
				CloseThemeData(handle);
				handle = IntPtr.Zero;
			}
			if (ThemeChanged != null)
			{
				ThemeChanged(this, EventArgs.Empty);
			}
		}

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr OpenThemeData(IntPtr hwnd, string classList);

		[DllImport("uxtheme.dll")]
		private static extern int CloseThemeData(IntPtr hTheme);
	}
}
