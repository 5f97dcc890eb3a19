// Stand-in for AjaxControlToolkit.MaskedEditExtender: an input mask on a text box. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Any control is accepted as the target here, while the toolkit's masked edit targets only
    /// text boxes.
    /// </summary>
    [TargetControlType(typeof(Control))]
    public class MaskedEditExtender : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public bool AcceptAMPM
        {
            get { return GetPropertyValue("AcceptAMPM", default(bool)); }
            set { SetPropertyValue("AcceptAMPM", value); }
        }

        [ExtenderControlProperty]
        public MaskedEditShowSymbol AcceptNegative
        {
            get { return GetPropertyValue("AcceptNegative", default(MaskedEditShowSymbol)); }
            set { SetPropertyValue("AcceptNegative", value); }
        }

        /// <summary>
        /// The toolkit defaults AutoComplete to true; here it reads false until set.
        /// </summary>
        [ExtenderControlProperty]
        public bool AutoComplete
        {
            get { return GetPropertyValue("AutoComplete", default(bool)); }
            set { SetPropertyValue("AutoComplete", value); }
        }

        [ExtenderControlProperty]
        public string AutoCompleteValue
        {
            get { return GetPropertyValue("AutoCompleteValue", default(string)); }
            set { SetPropertyValue("AutoCompleteValue", value); }
        }

        /// <summary>
        /// The toolkit defaults the century to 1900; here it reads 0 until set.
        /// </summary>
        [ExtenderControlProperty]
        public int Century
        {
            get { return GetPropertyValue("Century", default(int)); }
            set { SetPropertyValue("Century", value); }
        }

        /// <summary>
        /// The toolkit defaults this to true; here it reads false until set.
        /// </summary>
        [ExtenderControlProperty]
        public bool ClearMaskOnLostFocus
        {
            get { return GetPropertyValue("ClearMaskOnLostFocus", default(bool)); }
            set { SetPropertyValue("ClearMaskOnLostFocus", value); }
        }

        /// <summary>
        /// The toolkit defaults clipboard use to true; here it reads false until set.
        /// </summary>
        [ExtenderControlProperty]
        public bool ClipboardEnabled
        {
            get { return GetPropertyValue("ClipboardEnabled", default(bool)); }
            set { SetPropertyValue("ClipboardEnabled", value); }
        }

        [ExtenderControlProperty]
        public string ClipboardText
        {
            get { return GetPropertyValue("ClipboardText", default(string)); }
            set { SetPropertyValue("ClipboardText", value); }
        }

        [ExtenderControlProperty]
        public string CultureAMPMPlaceholder
        {
            get { return GetPropertyValue("CultureAMPMPlaceholder", default(string)); }
            set { SetPropertyValue("CultureAMPMPlaceholder", value); }
        }

        [ExtenderControlProperty]
        public string CultureCurrencySymbolPlaceholder
        {
            get { return GetPropertyValue("CultureCurrencySymbolPlaceholder", default(string)); }
            set { SetPropertyValue("CultureCurrencySymbolPlaceholder", value); }
        }

        [ExtenderControlProperty]
        public string CultureDateFormat
        {
            get { return GetPropertyValue("CultureDateFormat", default(string)); }
            set { SetPropertyValue("CultureDateFormat", value); }
        }

        [ExtenderControlProperty]
        public string CultureDatePlaceholder
        {
            get { return GetPropertyValue("CultureDatePlaceholder", default(string)); }
            set { SetPropertyValue("CultureDatePlaceholder", value); }
        }

        [ExtenderControlProperty]
        public string CultureDecimalPlaceholder
        {
            get { return GetPropertyValue("CultureDecimalPlaceholder", default(string)); }
            set { SetPropertyValue("CultureDecimalPlaceholder", value); }
        }

        [ExtenderControlProperty]
        public string CultureName
        {
            get { return GetPropertyValue("CultureName", default(string)); }
            set { SetPropertyValue("CultureName", value); }
        }

        [ExtenderControlProperty]
        public string CultureThousandsPlaceholder
        {
            get { return GetPropertyValue("CultureThousandsPlaceholder", default(string)); }
            set { SetPropertyValue("CultureThousandsPlaceholder", value); }
        }

        [ExtenderControlProperty]
        public string CultureTimePlaceholder
        {
            get { return GetPropertyValue("CultureTimePlaceholder", default(string)); }
            set { SetPropertyValue("CultureTimePlaceholder", value); }
        }

        [ExtenderControlProperty]
        public MaskedEditShowSymbol DisplayMoney
        {
            get { return GetPropertyValue("DisplayMoney", default(MaskedEditShowSymbol)); }
            set { SetPropertyValue("DisplayMoney", value); }
        }

        [ExtenderControlProperty]
        public string Filtered
        {
            get { return GetPropertyValue("Filtered", default(string)); }
            set { SetPropertyValue("Filtered", value); }
        }

        [ExtenderControlProperty]
        public MaskedEditInputDirection InputDirection
        {
            get { return GetPropertyValue("InputDirection", default(MaskedEditInputDirection)); }
            set { SetPropertyValue("InputDirection", value); }
        }

        [ExtenderControlProperty]
        public string Mask
        {
            get { return GetPropertyValue("Mask", default(string)); }
            set { SetPropertyValue("Mask", value); }
        }

        [ExtenderControlProperty]
        public MaskedEditType MaskType
        {
            get { return GetPropertyValue("MaskType", default(MaskedEditType)); }
            set { SetPropertyValue("MaskType", value); }
        }

        [ExtenderControlProperty]
        public string OnBlurCssNegative
        {
            get { return GetPropertyValue("OnBlurCssNegative", default(string)); }
            set { SetPropertyValue("OnBlurCssNegative", value); }
        }

        [ExtenderControlProperty]
        public string OnFocusCssClass
        {
            get { return GetPropertyValue("OnFocusCssClass", default(string)); }
            set { SetPropertyValue("OnFocusCssClass", value); }
        }

        [ExtenderControlProperty]
        public string OnFocusCssNegative
        {
            get { return GetPropertyValue("OnFocusCssNegative", default(string)); }
            set { SetPropertyValue("OnFocusCssNegative", value); }
        }

        /// <summary>
        /// The toolkit's prompt character defaults to an underscore; here it reads null until set.
        /// </summary>
        [ExtenderControlProperty]
        public string PromptCharacter
        {
            get { return GetPropertyValue("PromptCharacter", default(string)); }
            set { SetPropertyValue("PromptCharacter", value); }
        }

        [ExtenderControlProperty]
        public MaskedEditUserDateFormat UserDateFormat
        {
            get { return GetPropertyValue("UserDateFormat", default(MaskedEditUserDateFormat)); }
            set { SetPropertyValue("UserDateFormat", value); }
        }

        [ExtenderControlProperty]
        public MaskedEditUserTimeFormat UserTimeFormat
        {
            get { return GetPropertyValue("UserTimeFormat", default(MaskedEditUserTimeFormat)); }
            set { SetPropertyValue("UserTimeFormat", value); }
        }

        [ExtenderControlProperty]
        public string ErrorTooltipCssClass
        {
            get { return GetPropertyValue("ErrorTooltipCssClass", default(string)); }
            set { SetPropertyValue("ErrorTooltipCssClass", value); }
        }

        [ExtenderControlProperty]
        public bool ClearTextOnInvalid
        {
            get { return GetPropertyValue("ClearTextOnInvalid", default(bool)); }
            set { SetPropertyValue("ClearTextOnInvalid", value); }
        }

        [ExtenderControlProperty]
        public string OnInvalidCssClass
        {
            get { return GetPropertyValue("OnInvalidCssClass", default(string)); }
            set { SetPropertyValue("OnInvalidCssClass", value); }
        }

        /// <summary>
        /// The toolkit defaults this to true; here it reads false until set.
        /// </summary>
        [ExtenderControlProperty]
        public bool MessageValidatorTip
        {
            get { return GetPropertyValue("MessageValidatorTip", default(bool)); }
            set { SetPropertyValue("MessageValidatorTip", value); }
        }

        [ExtenderControlProperty]
        public bool ErrorTooltipEnabled
        {
            get { return GetPropertyValue("ErrorTooltipEnabled", default(bool)); }
            set { SetPropertyValue("ErrorTooltipEnabled", value); }
        }
    }
}
