using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Implemented by cell types whose editor needs extra attributes on the rendered element,
	/// read by the client script.
	/// </summary>
	public interface IExpandoSupport
	{
		void ApplyAttributes(WebControl value);
	}
}
