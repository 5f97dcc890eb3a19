// Stand-in for AjaxControlToolkit.FilteredTextBoxExtender: a filter of the characters typed into a text box. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Any control is accepted as the target here, while the toolkit's filter targets only text
    /// boxes.
    /// </summary>
    [TargetControlType(typeof(Control))]
    public class FilteredTextBoxExtender : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public int FilterInterval
        {
            get { return GetPropertyValue("FilterInterval", default(int)); }
            set { SetPropertyValue("FilterInterval", value); }
        }

        [ExtenderControlProperty]
        public FilterModes FilterMode
        {
            get { return GetPropertyValue("FilterMode", default(FilterModes)); }
            set { SetPropertyValue("FilterMode", value); }
        }

        [ExtenderControlProperty]
        public FilterTypes FilterType
        {
            // Unset, this reads 0, which is no flag at all, while the toolkit defaults to Custom.
            get { return GetPropertyValue("FilterType", default(FilterTypes)); }
            set { SetPropertyValue("FilterType", value); }
        }

        [ExtenderControlProperty]
        public string InvalidChars
        {
            get { return GetPropertyValue("InvalidChars", default(string)); }
            set { SetPropertyValue("InvalidChars", value); }
        }

        [ExtenderControlProperty]
        public string ValidChars
        {
            get { return GetPropertyValue("ValidChars", default(string)); }
            set { SetPropertyValue("ValidChars", value); }
        }
    }
}
