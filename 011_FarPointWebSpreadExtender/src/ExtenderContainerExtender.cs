using System.Web.UI;
using AjaxControlToolkit;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;

//we need our own container extender because the container extender provided in ajax control toolkit
//does not support spread
[assembly: WebResource("FarPoint.Web.Spread.Extender.FpExtenderBehavior.js", "text/javascript")]
namespace FarPoint.Web.Spread.Extender
{
    /// <summary>
    /// Container extender that attaches the client container behavior to an ExtenderContainer.
    /// </summary>
    [TargetControlType(typeof(ExtenderContainer))]
    [ClientCssResource("FarPoint.Web.Spread.Extender.Stylesheet.css")]
    internal class ExtenderContainerExtender : ExtenderControlBase
    {
        /// <summary>
        /// Binds the client ContainerBehavior to the container element; the behaviour id is the
        /// container client ID plus "_behavior".
        /// </summary>
        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
        {
            ScriptBehaviorDescriptor desc = new ScriptBehaviorDescriptor("FpExtender.ContainerBehavior", targetControl.ClientID);
            desc.AddProperty("id", targetControl.ClientID + "_behavior");
            return new ScriptDescriptor[] { desc };
        }

        /// <summary>
        /// The script is served from the embedded resource registered by the WebResource attribute,
        /// so the resource name here must match it exactly.
        /// </summary>
        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            string url = this.Page.ClientScript.GetWebResourceUrl(typeof(ExtenderContainerExtender), "FarPoint.Web.Spread.Extender.FpExtenderBehavior.js");
            ScriptReference debug = new ScriptReference(url);
            return new ScriptReference[] { debug };
        }
    }
}
