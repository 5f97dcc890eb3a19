// Stand-in for AjaxControlToolkit.SliderExtender: a slider on a text box. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [TargetControlType(typeof(Control))]
    public class SliderExtender : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public Int32 Decimals
        {
            get { return GetPropertyValue("Decimals", default(Int32)); }
            set { SetPropertyValue("Decimals", value); }
        }

        [ExtenderControlProperty]
        public Boolean EnableHandleAnimation
        {
            get { return GetPropertyValue("EnableHandleAnimation", default(Boolean)); }
            set { SetPropertyValue("EnableHandleAnimation", value); }
        }

        [ExtenderControlProperty]
        public string HandleCssClass
        {
            get { return GetPropertyValue("HandleCssClass", default(string)); }
            set { SetPropertyValue("HandleCssClass", value); }
        }

        [ExtenderControlProperty]
        public string HandleImageUrl
        {
            get { return GetPropertyValue("HandleImageUrl", default(string)); }
            set { SetPropertyValue("HandleImageUrl", value); }
        }

        /// <summary>
        /// An unset Maximum is 0 in this stub, the same as the default Minimum. The toolkit's
        /// extender defaults Maximum to 100.
        /// </summary>
        [ExtenderControlProperty]
        public Double Maximum
        {
            get { return GetPropertyValue("Maximum", default(Double)); }
            set { SetPropertyValue("Maximum", value); }
        }

        [ExtenderControlProperty]
        public Double Minimum
        {
            get { return GetPropertyValue("Minimum", default(Double)); }
            set { SetPropertyValue("Minimum", value); }
        }

        [ExtenderControlProperty]
        public SliderOrientation Orientation
        {
            get { return GetPropertyValue("Orientation", default(SliderOrientation)); }
            set { SetPropertyValue("Orientation", value); }
        }

        [ExtenderControlProperty]
        public string RailCssClass
        {
            get { return GetPropertyValue("RailCssClass", default(string)); }
            set { SetPropertyValue("RailCssClass", value); }
        }

        [ExtenderControlProperty]
        public Boolean RaiseChangeOnlyOnMouseUp
        {
            get { return GetPropertyValue("RaiseChangeOnlyOnMouseUp", default(Boolean)); }
            set { SetPropertyValue("RaiseChangeOnlyOnMouseUp", value); }
        }

        [ExtenderControlProperty]
        public Int32 Steps
        {
            get { return GetPropertyValue("Steps", default(Int32)); }
            set { SetPropertyValue("Steps", value); }
        }

        [ExtenderControlProperty]
        public string TooltipText
        {
            get { return GetPropertyValue("TooltipText", default(string)); }
            set { SetPropertyValue("TooltipText", value); }
        }

        [ExtenderControlProperty]
        public string BoundControlID
        {
            get { return GetPropertyValue("BoundControlID", default(string)); }
            set { SetPropertyValue("BoundControlID", value); }
        }
    }
}
