// Stand-in for AjaxControlToolkit.AutoCompleteExtender: completion suggestions from a web service. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Any control is accepted as the target here, while the toolkit's extender targets only text
    /// boxes.
    /// </summary>
    [TargetControlType(typeof(Control))]
    public class AutoCompleteExtender : ExtenderControlBase
    {
        /// <summary>
        /// The toolkit's getter defaults to 1000 milliseconds, but an unset value reads as 0 here.
        /// </summary>
        [ExtenderControlProperty]
        public int CompletionInterval
        {
            get { return GetPropertyValue("CompletionInterval", default(int)); }
            set { SetPropertyValue("CompletionInterval", value); }
        }

        [ExtenderControlProperty]
        public String CompletionListCssClass
        {
            get { return GetPropertyValue("CompletionListCssClass", default(String)); }
            set { SetPropertyValue("CompletionListCssClass", value); }
        }

        [ExtenderControlProperty]
        public String CompletionListHighlightedItemCssClass
        {
            get { return GetPropertyValue("CompletionListHighlightedItemCssClass", default(String)); }
            set { SetPropertyValue("CompletionListHighlightedItemCssClass", value); }
        }

        [ExtenderControlProperty]
        public String CompletionListItemCssClass
        {
            get { return GetPropertyValue("CompletionListItemCssClass", default(String)); }
            set { SetPropertyValue("CompletionListItemCssClass", value); }
        }

        /// <summary>
        /// The toolkit defaults this to 10 suggestions; here it reads 0 until set.
        /// </summary>
        [ExtenderControlProperty]
        public int CompletionSetCount
        {
            get { return GetPropertyValue("CompletionSetCount", default(int)); }
            set { SetPropertyValue("CompletionSetCount", value); }
        }

        [ExtenderControlProperty]
        public string ContextKey
        {
            // Setting the key here leaves UseContextKey as it was, while the toolkit's setter also
            // turns UseContextKey on.
            get { return GetPropertyValue("ContextKey", default(string)); }
            set { SetPropertyValue("ContextKey", value); }
        }

        [ExtenderControlProperty]
        public String DelimiterCharacters
        {
            get { return GetPropertyValue("DelimiterCharacters", default(String)); }
            set { SetPropertyValue("DelimiterCharacters", value); }
        }

        /// <summary>
        /// The toolkit defaults caching to true; here it reads false until set.
        /// </summary>
        [ExtenderControlProperty]
        public bool EnableCaching
        {
            get { return GetPropertyValue("EnableCaching", default(bool)); }
            set { SetPropertyValue("EnableCaching", value); }
        }

        [ExtenderControlProperty]
        public bool FirstRowSelected
        {
            get { return GetPropertyValue("FirstRowSelected", default(bool)); }
            set { SetPropertyValue("FirstRowSelected", value); }
        }

        /// <summary>
        /// The toolkit defaults this to 3 characters; here it reads 0 until set.
        /// </summary>
        [ExtenderControlProperty]
        public int MinimumPrefixLength
        {
            get { return GetPropertyValue("MinimumPrefixLength", default(int)); }
            set { SetPropertyValue("MinimumPrefixLength", value); }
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
        public string OnClientItemOut
        {
            get { return GetPropertyValue("OnClientItemOut", default(string)); }
            set { SetPropertyValue("OnClientItemOut", value); }
        }

        [ExtenderControlProperty]
        public string OnClientItemOver
        {
            get { return GetPropertyValue("OnClientItemOver", default(string)); }
            set { SetPropertyValue("OnClientItemOver", value); }
        }

        [ExtenderControlProperty]
        public string OnClientItemSelected
        {
            get { return GetPropertyValue("OnClientItemSelected", default(string)); }
            set { SetPropertyValue("OnClientItemSelected", value); }
        }

        [ExtenderControlProperty]
        public string OnClientPopulated
        {
            get { return GetPropertyValue("OnClientPopulated", default(string)); }
            set { SetPropertyValue("OnClientPopulated", value); }
        }

        [ExtenderControlProperty]
        public string OnClientPopulating
        {
            get { return GetPropertyValue("OnClientPopulating", default(string)); }
            set { SetPropertyValue("OnClientPopulating", value); }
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
        public String ServiceMethod
        {
            get { return GetPropertyValue("ServiceMethod", default(String)); }
            set { SetPropertyValue("ServiceMethod", value); }
        }

        [ExtenderControlProperty]
        public String ServicePath
        {
            get { return GetPropertyValue("ServicePath", default(String)); }
            set { SetPropertyValue("ServicePath", value); }
        }

        [ExtenderControlProperty]
        public bool UseContextKey
        {
            get { return GetPropertyValue("UseContextKey", default(bool)); }
            set { SetPropertyValue("UseContextKey", value); }
        }

        [ExtenderControlProperty]
        public Animation OnShow
        {
            get { return GetPropertyValue("OnShow", default(Animation)); }
            set { SetPropertyValue("OnShow", value); }
        }

        [ExtenderControlProperty]
        public Animation OnHide
        {
            get { return GetPropertyValue("OnHide", default(Animation)); }
            set { SetPropertyValue("OnHide", value); }
        }
    }
}
