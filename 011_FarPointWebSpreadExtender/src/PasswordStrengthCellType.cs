using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Web.UI;

namespace FarPoint.Web.Spread.Extender
{
    /// <summary>
    /// PasswordStrength extender.
    /// </summary>
    [Serializable]
    class PasswordStrengthCellType : ExtenderCellType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordStrengthCellType"/> class.
        /// </summary>
        public PasswordStrengthCellType()
            : base()
        {
            // Every property in this class reads and writes the extender at index 0, so this must
            // remain the first entry added to Extenders.
            Extenders.Add(new PasswordStrength());
        }

        #region Properties
        /// <summary>
        /// The associated PasswordStrength ExtenderControlBase.
        /// </summary>
        private PasswordStrength E { get { return Extenders[0] as PasswordStrength; } }

        /// <summary>
        /// Gets or sets the preferred length of the password.
        /// </summary>
        /// <value>The length of the preferred password.</value>
        [DefaultValue(0)]
        public Int32 PreferredPasswordLength
        {
            // Pure pass-through: the cell type keeps no copy of its own, so the value is
            // serialized and applied through the extender instance.
            get { return E.PreferredPasswordLength; }
            set { E.PreferredPasswordLength = value; }
        }

        /// <summary>
        /// Gets or sets the minimum numeric characters.
        /// </summary>
        /// <value>The minimum numeric characters.</value>
        [DefaultValue(0)]
        public Int32 MinimumNumericCharacters
        {
            get { return E.MinimumNumericCharacters; }
            set { E.MinimumNumericCharacters = value; }
        }

        /// <summary>
        /// Gets or sets the help handle CSS class.
        /// </summary>
        /// <value>The help handle CSS class.</value>
        [DefaultValue("")]
        public String HelpHandleCssClass
        {
            get { return E.HelpHandleCssClass; }
            set { E.HelpHandleCssClass = value; }
        }

        /// <summary>
        /// Gets or sets the help handle position.
        /// </summary>
        /// <value>
        /// The help handle position.
        /// </value>
        [DefaultValue(AjaxControlToolkit.DisplayPosition.AboveRight)]
        public AjaxControlToolkit.DisplayPosition HelpHandlePosition
        {
            get { return E.HelpHandlePosition; }
            set { E.HelpHandlePosition = value; }
        }

        /// <summary>
        /// Gets or sets the help status label ID.
        /// </summary>
        /// <value>The help status label ID.</value>
        [IDReferenceProperty(typeof(Label))]
        [DefaultValue("")]
        public String HelpStatusLabelID
        {
            // The ID names a Label elsewhere on the page. It is handed to the extender unchanged
            // and is not resolved or checked here.
            get { return E.HelpStatusLabelID; }
            set { E.HelpStatusLabelID = value; }
        }

        /// <summary>
        /// Gets or sets the minimum symbol characters.
        /// </summary>
        /// <value>The minimum symbol characters.</value>
        [DefaultValue(0)]
        public Int32 MinimumSymbolCharacters
        {
            get { return E.MinimumSymbolCharacters; }
            set { E.MinimumSymbolCharacters = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [requires upper and lower case characters].
        /// </summary>
        /// <value>
        /// <c>true</c> if [requires upper and lower case characters]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public Boolean RequiresUpperAndLowerCaseCharacters
        {
            get { return E.RequiresUpperAndLowerCaseCharacters; }
            set { E.RequiresUpperAndLowerCaseCharacters = value; }
        }

        /// <summary>
        /// Gets or sets the text CSS class.
        /// 
        /// TextCssClass allows you to set the style of the contet of the
        /// label. If not set then the standard LabelCssClass will be used.
        /// </summary>
        /// <value>The text CSS class.</value>
        [DefaultValue(null)]
        public String TextCssClass
        {
            get { return E.TextCssClass; }
            set { E.TextCssClass = value; }
        }

        /// <summary>
        /// Gets or sets the bar border CSS class.
        /// </summary>
        /// <value>The bar border CSS class.</value>
        [DefaultValue(null)]
        public String BarBorderCssClass
        {
            get { return E.BarBorderCssClass; }
            set { E.BarBorderCssClass = value; }
        }

        /// <summary>
        /// Gets or sets the bar indicator CSS class.
        /// </summary>
        /// <value>The bar indicator CSS class.</value>
        [DefaultValue(null)]
        public String BarIndicatorCssClass
        {
            get { return E.BarIndicatorCssClass; }
            set { E.BarIndicatorCssClass = value; }
        }

        /// <summary>
        /// Gets or sets the prefix text.
        /// </summary>
        /// <value>The prefix text.</value>
        [DefaultValue("Strength:")]
        public String PrefixText
        {
            // The default here is "Strength:". That matters when the value is written out, because
            // only values that differ from the DefaultValue attribute count as changed.
            get { return E.PrefixText; }
            set { E.PrefixText = value; }
        }

        /// <summary>
        /// Gets or sets the position of the indicator relative to the target control.
        /// </summary>
        /// <value>The display position.</value>
        [DefaultValue(AjaxControlToolkit.DisplayPosition.RightSide)]
        public AjaxControlToolkit.DisplayPosition DisplayPosition
        {
            get { return E.DisplayPosition; }
            set { E.DisplayPosition = value; }
        }

        /// <summary>
        /// Gets or sets the type of the strength indicator.
        /// </summary>
        /// <value>The type of the strength indicator.</value>
        [DefaultValue(StrengthIndicatorTypes.Text)]
        public StrengthIndicatorTypes StrengthIndicatorType
        {
            get { return E.StrengthIndicatorType; }
            set { E.StrengthIndicatorType = value; }
        }

        /// <summary>
        /// Gets or sets the calculation weightings.
        /// 
        /// CalculationWeightings sets the different weightings for password scoring.
        ///   It is a semicolon separated string of four numbers that represent
        ///   give how many points you get for having a lower case char. upper case
        ///   characters, symbols, and numbers respectively.
        /// </summary>
        /// <value>The calculation weightings.</value>
        [DefaultValue("")]
        public String CalculationWeightings
        {
            // Four semicolon-separated numbers, in order: lower case, upper case, symbols,
            // numbers. The string is passed on as is, without parsing.
            get { return E.CalculationWeightings; }
            set { E.CalculationWeightings = value; }
        }

        /// <summary>
        /// Gets or sets the text strength descriptions.
        /// 
        /// TextStrengthDescriptions is a semicolon separated string that is used to
        ///   give descriptions for the different strengths of the password.
        /// </summary>
        /// <value>The text strength descriptions.</value>
        [DefaultValue("")]
        public String TextStrengthDescriptions
        {
            // A semicolon-separated list, with one description for each strength level. It is not
            // split or counted here.
            get { return E.TextStrengthDescriptions; }
            set { E.TextStrengthDescriptions = value; }
        }

        /// <summary>
        /// Gets or sets the strength styles.
        /// 
        /// StrengthStyles is a semicolon separated string that is used to
        ///   give the bar the different colors for the different strengths of the password.
        /// </summary>
        /// <value>The strength styles.</value>
        [DefaultValue("")]
        public String StrengthStyles
        {
            // A semicolon-separated list of bar styles, one for each strength level. It is passed
            // through unchanged.
            get { return E.StrengthStyles; }
            set { E.StrengthStyles = value; }
        }

        /// <summary>
        /// Gets or sets the minimum lower case characters.
        /// </summary>
        /// <value>The minimum lower case characters.</value>
        [DefaultValue(0)]
        public Int32 MinimumLowerCaseCharacters
        {
            get { return E.MinimumLowerCaseCharacters; }
            set { E.MinimumLowerCaseCharacters = value; }
        }

        /// <summary>
        /// Gets or sets the minimum upper case characters.
        /// </summary>
        /// <value>The minimum upper case characters.</value>
        [DefaultValue(0)]
        public Int32 MinimumUpperCaseCharacters
        {
            get { return E.MinimumUpperCaseCharacters; }
            set { E.MinimumUpperCaseCharacters = value; }
        }
        #endregion
    }
}
