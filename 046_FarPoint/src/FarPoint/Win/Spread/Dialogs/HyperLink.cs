/*
 * Holds one hyperlink's target string, the LinkArea marking which characters form the link, and
 * its tooltip text, storing each value as given without checks.
 */
using System.Security.Permissions;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
	/// <summary>
	/// Hidden from the toolbox and property browser, and its converter offers no list of standard
	/// values.
	/// </summary>
	[ToolboxItem(false), TypeConverter(typeof(NoStandardValuesConverter)), Browsable(false)]
	internal class HyperLink : Component
	{
		private string _link;
		private LinkArea _linkArea;
		private string _linkToolTip;

		public string Link
		{
			get
			{
				return _link;
			}
			set
			{
				_link = value;
			}
		}

		public LinkArea LinkArea
		{
			get
			{
				return _linkArea;
			}
			set
			{
				_linkArea = value;
			}
		}

		public string LinkToolTip
		{
			get
			{
				return _linkToolTip;
			}
			set
			{
				_linkToolTip = value;
			}
		}


	}
}
