/*
 * Cell editor contract: build the editing control inside a table cell, give a validator, validate
 * a value and read it back by control id. IEditor2 adds a script URL that takes a RalraNo.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Data;


namespace FarPoint.Web.Spread.Editor
{
	public interface IEditor
	{
        string EditorClientScriptUrl { get;}
		BaseValidator GetValidator();
		Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value,bool upperLevel );
		string ValidateEditorValue(object  value);
		object  GetEditorValue(Control owner,string id);
    }

    public interface IEditor2 : IEditor
    {
        string EditorClientScriptUrl2(RalraNo spread);
    }
}
