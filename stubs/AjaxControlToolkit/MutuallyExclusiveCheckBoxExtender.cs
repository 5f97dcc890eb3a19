// Stand-in for AjaxControlToolkit.MutuallyExclusiveCheckBoxExtender: one checked box among those of a key. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [TargetControlType(typeof(Control))]
    public class MutuallyExclusiveCheckBoxExtender : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public string Key
        {
            get { return GetPropertyValue("Key", default(string)); }
            set { SetPropertyValue("Key", value); }
        }
    }
}
