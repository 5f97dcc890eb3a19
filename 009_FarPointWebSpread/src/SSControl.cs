/*
 * Internal WebControl subclass that adds nothing; its constructors only forward to the base.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	internal class SSControl: WebControl
	{
		public SSControl()
			: base()
		{
			// Default constructor
		}

		/// <summary>
		/// WebControl renders the given tag name as this control's outer element.
		/// </summary>
		public SSControl(string tagName)
			: base(tagName)
		{
		}
	}
}
