/*
 * Declares the two appearance styles a control can use: flat or three-dimensional.
 */
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Design4
{
	internal enum Appearance
	{
		Flat,
		ThreeD,
	}
}
