/*
 * Cell renderer contract: PaintCell builds a Control for a table cell from appearance, margin and
 * value, and a client script URL is exposed. IRenderer2 adds a script URL that takes a RalraNo,
 * plus a PaintCell overload with locked, print and edit-mode flags.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Data;

namespace FarPoint.Web.Spread.Renderer
{
	public interface IRenderer
	{
        string RendererClientScriptUrl{get;}
		Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value,bool upperLevel );
        
    }

    public interface IRenderer2 : IRenderer
    {
        string RendererClientScriptUrl2(RalraNo spread);
        Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel, bool locked, bool print, bool editMode);
    }
}
