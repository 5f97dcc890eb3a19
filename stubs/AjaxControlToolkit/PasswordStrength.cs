// Stand-in for AjaxControlToolkit.PasswordStrength: a strength indicator on a password text box. Its settings are passed to the client behavior.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [TargetControlType(typeof(Control))]
    public class PasswordStrength : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public String BarBorderCssClass
        {
            get { return GetPropertyValue("BarBorderCssClass", default(String)); }
            set { SetPropertyValue("BarBorderCssClass", value); }
        }

        [ExtenderControlProperty]
        public String BarIndicatorCssClass
        {
            get { return GetPropertyValue("BarIndicatorCssClass", default(String)); }
            set { SetPropertyValue("BarIndicatorCssClass", value); }
        }

        /// <summary>
        /// This stub stores any string as given. The toolkit's setter splits the value on
        /// semicolons and throws an ArgumentException unless the weightings add up to 100.
        /// </summary>
        [ExtenderControlProperty]
        public String CalculationWeightings
        {
            get { return GetPropertyValue("CalculationWeightings", default(String)); }
            set { SetPropertyValue("CalculationWeightings", value); }
        }

        [ExtenderControlProperty]
        public DisplayPosition DisplayPosition
        {
            get { return GetPropertyValue("DisplayPosition", default(DisplayPosition)); }
            set { SetPropertyValue("DisplayPosition", value); }
        }

        [ExtenderControlProperty]
        public String HelpHandleCssClass
        {
            get { return GetPropertyValue("HelpHandleCssClass", default(String)); }
            set { SetPropertyValue("HelpHandleCssClass", value); }
        }

        [ExtenderControlProperty]
        public DisplayPosition HelpHandlePosition
        {
            get { return GetPropertyValue("HelpHandlePosition", default(DisplayPosition)); }
            set { SetPropertyValue("HelpHandlePosition", value); }
        }

        [ExtenderControlProperty]
        public String HelpStatusLabelID
        {
            get { return GetPropertyValue("HelpStatusLabelID", default(String)); }
            set { SetPropertyValue("HelpStatusLabelID", value); }
        }

        [ExtenderControlProperty]
        public Int32 MinimumLowerCaseCharacters
        {
            get { return GetPropertyValue("MinimumLowerCaseCharacters", default(Int32)); }
            set { SetPropertyValue("MinimumLowerCaseCharacters", value); }
        }

        [ExtenderControlProperty]
        public Int32 MinimumNumericCharacters
        {
            get { return GetPropertyValue("MinimumNumericCharacters", default(Int32)); }
            set { SetPropertyValue("MinimumNumericCharacters", value); }
        }

        [ExtenderControlProperty]
        public Int32 MinimumSymbolCharacters
        {
            get { return GetPropertyValue("MinimumSymbolCharacters", default(Int32)); }
            set { SetPropertyValue("MinimumSymbolCharacters", value); }
        }

        [ExtenderControlProperty]
        public Int32 MinimumUpperCaseCharacters
        {
            get { return GetPropertyValue("MinimumUpperCaseCharacters", default(Int32)); }
            set { SetPropertyValue("MinimumUpperCaseCharacters", value); }
        }

        [ExtenderControlProperty]
        public Int32 PreferredPasswordLength
        {
            get { return GetPropertyValue("PreferredPasswordLength", default(Int32)); }
            set { SetPropertyValue("PreferredPasswordLength", value); }
        }

        [ExtenderControlProperty]
        public String PrefixText
        {
            get { return GetPropertyValue("PrefixText", default(String)); }
            set { SetPropertyValue("PrefixText", value); }
        }

        [ExtenderControlProperty]
        public Boolean RequiresUpperAndLowerCaseCharacters
        {
            get { return GetPropertyValue("RequiresUpperAndLowerCaseCharacters", default(Boolean)); }
            set { SetPropertyValue("RequiresUpperAndLowerCaseCharacters", value); }
        }

        [ExtenderControlProperty]
        public StrengthIndicatorTypes StrengthIndicatorType
        {
            get { return GetPropertyValue("StrengthIndicatorType", default(StrengthIndicatorTypes)); }
            set { SetPropertyValue("StrengthIndicatorType", value); }
        }

        [ExtenderControlProperty]
        public String StrengthStyles
        {
            get { return GetPropertyValue("StrengthStyles", default(String)); }
            set { SetPropertyValue("StrengthStyles", value); }
        }

        [ExtenderControlProperty]
        public String TextCssClass
        {
            get { return GetPropertyValue("TextCssClass", default(String)); }
            set { SetPropertyValue("TextCssClass", value); }
        }

        [ExtenderControlProperty]
        public String TextStrengthDescriptions
        {
            get { return GetPropertyValue("TextStrengthDescriptions", default(String)); }
            set { SetPropertyValue("TextStrengthDescriptions", value); }
        }
    }
}
