/*
 * Code-behind for WebForm1, whose form and two RalraNo controls are declared in the designer
 * partial; its Page_Load handler is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using FarPoint.Web.Spread;

namespace WebApplication15
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
