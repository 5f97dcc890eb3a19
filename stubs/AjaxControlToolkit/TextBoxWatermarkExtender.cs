// Stand-in for AjaxControlToolkit.TextBoxWatermarkExtender: a watermark text in an empty text box. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [TargetControlType(typeof(Control))]
    public class TextBoxWatermarkExtender : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public string WatermarkCssClass
        {
            get { return GetPropertyValue("WatermarkCssClass", default(string)); }
            set { SetPropertyValue("WatermarkCssClass", value); }
        }

        [ExtenderControlProperty]
        public String WatermarkText
        {
            get { return GetPropertyValue("WatermarkText", default(String)); }
            set { SetPropertyValue("WatermarkText", value); }
        }
    }
}
