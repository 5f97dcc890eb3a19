// Stand-in for AjaxControlToolkit.NumericUpDownExtender: up and down buttons on a numeric text box. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [TargetControlType(typeof(Control))]
    public class NumericUpDownExtender : ExtenderControlBase
    {
        /// <summary>
        /// Both bounds default to 0 in this stub, so an unset pair is 0 to 0. The toolkit's
        /// extender defaults Minimum to double.MinValue and Maximum to double.MaxValue.
        /// </summary>
        [ExtenderControlProperty]
        public double Maximum
        {
            get { return GetPropertyValue("Maximum", default(double)); }
            set { SetPropertyValue("Maximum", value); }
        }

        [ExtenderControlProperty]
        public double Minimum
        {
            get { return GetPropertyValue("Minimum", default(double)); }
            set { SetPropertyValue("Minimum", value); }
        }

        [ExtenderControlProperty]
        public string RefValues
        {
            get { return GetPropertyValue("RefValues", default(string)); }
            set { SetPropertyValue("RefValues", value); }
        }

        [ExtenderControlProperty]
        public string ServiceDownMethod
        {
            get { return GetPropertyValue("ServiceDownMethod", default(string)); }
            set { SetPropertyValue("ServiceDownMethod", value); }
        }

        [ExtenderControlProperty]
        public string ServiceDownPath
        {
            get { return GetPropertyValue("ServiceDownPath", default(string)); }
            set { SetPropertyValue("ServiceDownPath", value); }
        }

        [ExtenderControlProperty]
        public string ServiceUpMethod
        {
            get { return GetPropertyValue("ServiceUpMethod", default(string)); }
            set { SetPropertyValue("ServiceUpMethod", value); }
        }

        [ExtenderControlProperty]
        public string ServiceUpPath
        {
            get { return GetPropertyValue("ServiceUpPath", default(string)); }
            set { SetPropertyValue("ServiceUpPath", value); }
        }

        /// <summary>
        /// An unset Step is 0 in this stub, while the toolkit's extender defaults it to 1.
        /// </summary>
        [ExtenderControlProperty]
        public double Step
        {
            get { return GetPropertyValue("Step", default(double)); }
            set { SetPropertyValue("Step", value); }
        }

        [ExtenderControlProperty]
        public string Tag
        {
            get { return GetPropertyValue("Tag", default(string)); }
            set { SetPropertyValue("Tag", value); }
        }

        [ExtenderControlProperty]
        public string TargetButtonDownID
        {
            get { return GetPropertyValue("TargetButtonDownID", default(string)); }
            set { SetPropertyValue("TargetButtonDownID", value); }
        }

        [ExtenderControlProperty]
        public string TargetButtonUpID
        {
            get { return GetPropertyValue("TargetButtonUpID", default(string)); }
            set { SetPropertyValue("TargetButtonUpID", value); }
        }

        [ExtenderControlProperty]
        public int Width
        {
            get { return GetPropertyValue("Width", default(int)); }
            set { SetPropertyValue("Width", value); }
        }
    }
}
