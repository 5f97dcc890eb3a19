// Stand-in for AjaxControlToolkit.CalendarExtender: a calendar popup on a text box. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Any control is accepted as the target here, while the toolkit's calendar targets only text
    /// boxes.
    /// </summary>
    [TargetControlType(typeof(Control))]
    public class CalendarExtender : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public bool Animated
        {
            get { return GetPropertyValue("Animated", true); }
            set { SetPropertyValue("Animated", value); }
        }

        [ExtenderControlProperty]
        public string CssClass
        {
            get { return GetPropertyValue("CssClass", default(string)); }
            set { SetPropertyValue("CssClass", value); }
        }

        [ExtenderControlProperty]
        public bool EnabledOnClient
        {
            get { return GetPropertyValue("EnabledOnClient", true); }
            set { SetPropertyValue("EnabledOnClient", value); }
        }

        [ExtenderControlProperty]
        public System.Web.UI.WebControls.FirstDayOfWeek FirstDayOfWeek
        {
            // An unset value reads as Sunday, the enum's zero value, while the toolkit defaults to
            // FirstDayOfWeek.Default.
            get { return GetPropertyValue("FirstDayOfWeek", default(System.Web.UI.WebControls.FirstDayOfWeek)); }
            set { SetPropertyValue("FirstDayOfWeek", value); }
        }

        [ExtenderControlProperty]
        public string Format
        {
            // The toolkit defaults the format to "d"; here it reads null until set.
            get { return GetPropertyValue("Format", default(string)); }
            set { SetPropertyValue("Format", value); }
        }

        [ExtenderControlProperty]
        public string OnClientDateSelectionChanged
        {
            get { return GetPropertyValue("OnClientDateSelectionChanged", default(string)); }
            set { SetPropertyValue("OnClientDateSelectionChanged", value); }
        }

        [ExtenderControlProperty]
        public string OnClientHidden
        {
            get { return GetPropertyValue("OnClientHidden", default(string)); }
            set { SetPropertyValue("OnClientHidden", value); }
        }

        [ExtenderControlProperty]
        public string OnClientHiding
        {
            get { return GetPropertyValue("OnClientHiding", default(string)); }
            set { SetPropertyValue("OnClientHiding", value); }
        }

        [ExtenderControlProperty]
        public string OnClientShowing
        {
            get { return GetPropertyValue("OnClientShowing", default(string)); }
            set { SetPropertyValue("OnClientShowing", value); }
        }

        [ExtenderControlProperty]
        public string OnClientShown
        {
            get { return GetPropertyValue("OnClientShown", default(string)); }
            set { SetPropertyValue("OnClientShown", value); }
        }

        [ExtenderControlProperty]
        public CalendarPosition PopupPosition
        {
            get { return GetPropertyValue("PopupPosition", default(CalendarPosition)); }
            set { SetPropertyValue("PopupPosition", value); }
        }

        [ExtenderControlProperty]
        public string PopupButtonID
        {
            get { return GetPropertyValue("PopupButtonID", default(string)); }
            set { SetPropertyValue("PopupButtonID", value); }
        }

        [ExtenderControlProperty]
        public DateTime? SelectedDate
        {
            get { return GetPropertyValue("SelectedDate", default(DateTime?)); }
            set { SetPropertyValue("SelectedDate", value); }
        }
    }
}
