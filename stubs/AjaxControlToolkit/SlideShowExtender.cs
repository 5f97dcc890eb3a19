// Stand-in for AjaxControlToolkit.SlideShowExtender: a slide show of images from a web service. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [TargetControlType(typeof(Control))]
    public class SlideShowExtender : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public bool AutoPlay
        {
            get { return GetPropertyValue("AutoPlay", default(bool)); }
            set { SetPropertyValue("AutoPlay", value); }
        }

        [ExtenderControlProperty]
        public string ContextKey
        {
            get { return GetPropertyValue("ContextKey", default(string)); }
            set { SetPropertyValue("ContextKey", value); }
        }

        [ExtenderControlProperty]
        public string ImageDescriptionLabelID
        {
            get { return GetPropertyValue("ImageDescriptionLabelID", default(string)); }
            set { SetPropertyValue("ImageDescriptionLabelID", value); }
        }

        [ExtenderControlProperty]
        public string ImageTitleLabelID
        {
            get { return GetPropertyValue("ImageTitleLabelID", default(string)); }
            set { SetPropertyValue("ImageTitleLabelID", value); }
        }

        [ExtenderControlProperty]
        public bool Loop
        {
            get { return GetPropertyValue("Loop", default(bool)); }
            set { SetPropertyValue("Loop", value); }
        }

        [ExtenderControlProperty]
        public string NextButtonID
        {
            get { return GetPropertyValue("NextButtonID", default(string)); }
            set { SetPropertyValue("NextButtonID", value); }
        }

        [ExtenderControlProperty]
        public string PlayButtonID
        {
            get { return GetPropertyValue("PlayButtonID", default(string)); }
            set { SetPropertyValue("PlayButtonID", value); }
        }

        [ExtenderControlProperty]
        public string PlayButtonText
        {
            get { return GetPropertyValue("PlayButtonText", default(string)); }
            set { SetPropertyValue("PlayButtonText", value); }
        }

        /// <summary>
        /// An unset interval is 0 in this stub, while the toolkit's extender defaults it to 3000
        /// milliseconds.
        /// </summary>
        [ExtenderControlProperty]
        public int PlayInterval
        {
            get { return GetPropertyValue("PlayInterval", default(int)); }
            set { SetPropertyValue("PlayInterval", value); }
        }

        [ExtenderControlProperty]
        public string PreviousButtonID
        {
            get { return GetPropertyValue("PreviousButtonID", default(string)); }
            set { SetPropertyValue("PreviousButtonID", value); }
        }

        [ExtenderControlProperty]
        public string SlideShowServiceMethod
        {
            get { return GetPropertyValue("SlideShowServiceMethod", default(string)); }
            set { SetPropertyValue("SlideShowServiceMethod", value); }
        }

        [ExtenderControlProperty]
        public string SlideShowServicePath
        {
            get { return GetPropertyValue("SlideShowServicePath", default(string)); }
            set { SetPropertyValue("SlideShowServicePath", value); }
        }

        [ExtenderControlProperty]
        public string StopButtonText
        {
            get { return GetPropertyValue("StopButtonText", default(string)); }
            set { SetPropertyValue("StopButtonText", value); }
        }

        [ExtenderControlProperty]
        public bool UseContextKey
        {
            get { return GetPropertyValue("UseContextKey", default(bool)); }
            set { SetPropertyValue("UseContextKey", value); }
        }
    }
}
