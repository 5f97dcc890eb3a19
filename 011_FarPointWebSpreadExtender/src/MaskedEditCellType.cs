/*
 * Gives a spreadsheet cell a text editor governed by an AJAX Control Toolkit MaskedEditExtender.
 * The constructor adds the extender as the only entry in Extenders, and every property reads or
 * writes it through E, so the mask settings live on the extender and not on the cell type.
 * GetEditorControl lets the base build the editor container and then copies the cell value into
 * the text box. Some properties are internal, and several public ones carry Browsable(false) and
 * EditorBrowsable(Never), which hide them from the property grid and IntelliSense but leave them
 * settable in code.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using AjaxControlToolkit;
namespace FarPoint.Web.Spread.Extender
{
    [Serializable]
    public class MaskedEditCellType : ExtenderCellType
    {
        public MaskedEditCellType()
        {
            // Must remain at index 0, because E casts Extenders[0] to MaskedEditExtender for every
            // property.
            Extenders.Add(new MaskedEditExtender());
        }

        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            // If the base returns anything other than an ExtenderContainer, there is no editor to
            // fill, so null is returned.
            ExtenderContainer c = base.GetEditorControl(id, parent, style, margin, value, upperLevel) as ExtenderContainer;
            if (c == null)
            {
                return null;
            }
            TextBox t = c.Editor as TextBox;
            if (t != null)
            {
                // The value is copied with ToString and no formatting, so the text box shows the
                // value's default text; a null value leaves the text as the base created it.
                if (value != null)
                {
                    t.Text = value.ToString();
                }
                // The text box is sized as a percentage of its container rather than given a fixed
                // width.
                t.Width = Unit.Percentage(97);
            }
            return c;
        }

        #region MaskedEditExtender

        /// <summary>
        /// Every property below forwards through this accessor; the as-cast yields null if
        /// Extenders[0] is not a MaskedEditExtender.
        /// </summary>
        private MaskedEditExtender E { get { return Extenders[0] as MaskedEditExtender; } }

        [DefaultValue(""), FpDescription("MaskedEditCellType.Mask")]
        public string Mask
        {
            get { return E.Mask; }
            set { E.Mask = value; }
        }

        /// <summary>
        /// This attribute only tells designers which value counts as unchanged; it does not assign
        /// the message to the extender.
        /// </summary>
        [DefaultValue("Your browser security settings do not permit the automatic execution of paste operations. Please use the keyboard shortcut Ctrl+V instead."), FpDescription("MaskedEditCellType.ClipboardText")]
        public string ClipboardText
        {
            get { return E.ClipboardText; }
            set { E.ClipboardText = value; }
        }

        
        /// <summary>
        /// RefreshProperties.All asks a property grid to re-read every property after MaskType
        /// changes, so values that depend on it are shown fresh.
        /// </summary>
        [DefaultValue(MaskedEditType.None), RefreshProperties(RefreshProperties.All), FpDescription("MaskedEditCellType.MaskType")]
        public MaskedEditType MaskType
        {
            get { return E.MaskType; }
            set { E.MaskType = value; }
        }


        /// <summary>
        /// Internal, with a DefaultValue but no FpDescription, so only code in this assembly can
        /// set it.
        /// </summary>
        [DefaultValue(true)]
        internal bool MessageValidatorTip
        {
            get { return E.MessageValidatorTip; }
            set { E.MessageValidatorTip = value; }
        }

        /// <summary>
        /// Gets or sets the Extender’s hovering over issue tooltip status.
        /// </summary>
        /// <value>The Extender’s hovering over issue tooltip status.</value>
        [DefaultValue(false)]
        internal bool ErrorTooltipEnabled
        {
            get { return E.ErrorTooltipEnabled; }
            set { E.ErrorTooltipEnabled = value; }
        }


        [DefaultValue("")]
        internal string ErrorTooltipCssClass
        {
            get { return E.ErrorTooltipCssClass; }
            set { E.ErrorTooltipCssClass = value; }
        }


        [DefaultValue(true), FpDescription("MaskedEditCellType.ClipboardEnabled")]
        public bool ClipboardEnabled
        {
            get { return E.ClipboardEnabled; }
            set { E.ClipboardEnabled = value; }
        }

        [FpDescription("MaskedEditCellType.AutoComplete"), DefaultValue(true)]
        public bool AutoComplete
        {
            get { return E.AutoComplete; }
            set { E.AutoComplete = value; }
        }

        /// <summary>
        /// Internal like the tooltip settings, so callers outside this assembly cannot change it.
        /// </summary>
        [DefaultValue(false)]
        internal bool ClearTextOnInvalid
        {
            get { return E.ClearTextOnInvalid; }
            set { E.ClearTextOnInvalid = value; }
        }


        [FpDescription("MaskedEditCellType.AutoCompleteValue"), DefaultValue("")]
        public string AutoCompleteValue
        {
            get { return E.AutoCompleteValue; }
            set { E.AutoCompleteValue = value; }
        }

        [DefaultValue(""), FpDescription("MaskedEditCellType.Filtered")]
        public string Filtered
        {
            get { return E.Filtered; }
            set { E.Filtered = value; }
        }



        [FpDescription("MaskedEditCellType.InputDirection"), DefaultValue(MaskedEditInputDirection.LeftToRight)]
        public MaskedEditInputDirection InputDirection
        {
            get { return E.InputDirection; }
            set { E.InputDirection = value; }
        }

        /// <summary>
        /// Typed as string to match the extender's PromptCharacter; the declared default is a
        /// single underscore.
        /// </summary>
        [FpDescription("MaskedEditCellType.PromptCharacter"), DefaultValue("_")]
        public string PromptCharacter
        {
            get { return E.PromptCharacter; }
            set { E.PromptCharacter = value; }
        }

        /// <summary>
        /// These CSS class names default to names the extender uses, and they have an effect only
        /// when the page supplies matching style rules.
        /// </summary>
        [FpDescription("MaskedEditCellType.OnFocusCssClass"), DefaultValue("MaskedEditFocus")]
        public string OnFocusCssClass
        {
            get { return E.OnFocusCssClass; }
            set { E.OnFocusCssClass = value; }
        }

        /// <summary>
        /// Kept internal, while the matching focus class above is public.
        /// </summary>
        [DefaultValue("MaskedEditError")]
        internal string OnInvalidCssClass
        {
            get { return E.OnInvalidCssClass; }
            set { E.OnInvalidCssClass = value; }
        }


        [DefaultValue(MaskedEditUserDateFormat.None), FpDescription("MaskedEditCellType.UserDateFormat")]
        public MaskedEditUserDateFormat UserDateFormat
        {
            get { return E.UserDateFormat; }
            set { E.UserDateFormat = value; }
        }

        [DefaultValue(MaskedEditUserTimeFormat.None), FpDescription("MaskedEditCellType.UserTimeFormat")]
        public MaskedEditUserTimeFormat UserTimeFormat
        {
            get { return E.UserTimeFormat; }
            set { E.UserTimeFormat = value; }
        }

        [FpDescription("MaskedEditCellType.ClearMaskOnLostFocus"), DefaultValue(true)]
        public bool ClearMaskOnLostFocus
        {
            get { return E.ClearMaskOnLostFocus; }
            set { E.ClearMaskOnLostFocus = value; }
        }


        /// <summary>
        /// The Culture placeholder properties and CultureDateFormat that follow are hidden from
        /// designers but still forward to the same extender.
        /// </summary>
        [DefaultValue(""), FpDescription("MaskedEditCellType.CultureName")]
        public string CultureName
        {
            get { return E.CultureName; }
            set { E.CultureName = value; }
        }

        /// <summary>
        /// Browsable(false) keeps it out of the property grid and EditorBrowsable(Never) keeps it
        /// out of IntelliSense; code can still set it.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), FpDescription("MaskedEditCellType.CultureDatePlaceholder")]
        public string CultureDatePlaceholder
        {
            get { return E.CultureDatePlaceholder; }
            set { E.CultureDatePlaceholder = value; }
        }


        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), FpDescription("MaskedEditCellType.CultureTimePlaceholder")]
        public string CultureTimePlaceholder
        {
            get { return E.CultureTimePlaceholder; }
            set { E.CultureTimePlaceholder = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), FpDescription("MaskedEditCellType.CultureDecimalPlaceholder")]
        public string CultureDecimalPlaceholder
        {
            get { return E.CultureDecimalPlaceholder; }
            set { E.CultureDecimalPlaceholder = value; }
        }


        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), FpDescription("MaskedEditCellType.CultureThousandsPlaceholder")]
        public string CultureThousandsPlaceholder
        {
            get { return E.CultureThousandsPlaceholder; }
            set { E.CultureThousandsPlaceholder = value; }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), FpDescription("MaskedEditCellType.CultureDateFormat")]
        public string CultureDateFormat
        {
            get { return E.CultureDateFormat; }
            set { E.CultureDateFormat = value; }
        }


        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), FpDescription("MaskedEditCellType.CultureCurrencySymbolPlaceholder")]
        public string CultureCurrencySymbolPlaceholder
        {
            get { return E.CultureCurrencySymbolPlaceholder; }
            set { E.CultureCurrencySymbolPlaceholder = value; }
        }

        [Browsable(false), FpDescription("MaskedEditCellType.CultureAMPMPlaceholder"), EditorBrowsable(EditorBrowsableState.Never)]
        public string CultureAMPMPlaceholder
        {
            get { return E.CultureAMPMPlaceholder; }
            set { E.CultureAMPMPlaceholder = value; }
        }


        /// <summary>
        /// Hidden from the property grid but, unlike the culture placeholders, still listed in
        /// IntelliSense; it declares no DefaultValue.
        /// </summary>
        [FpDescription("MaskedEditCellType.AcceptAMPM"), Browsable(false)]
        public bool AcceptAMPM
        {
            get { return E.AcceptAMPM; }
            set { E.AcceptAMPM = value; }
        }

        /// <summary>
        /// Uses the same MaskedEditShowSymbol enum as DisplayMoney, and both declare None as
        /// default.
        /// </summary>
        [DefaultValue(MaskedEditShowSymbol.None), FpDescription("MaskedEditCellType.AcceptNegative")]
        public MaskedEditShowSymbol AcceptNegative
        {
            get { return E.AcceptNegative; }
            set { E.AcceptNegative = value; }
        }

        [DefaultValue("MaskedEditFocusNegative"), FpDescription("MaskedEditCellType.OnFocusCssNegative")]
        public string OnFocusCssNegative
        {
            get { return E.OnFocusCssNegative; }
            set { E.OnFocusCssNegative = value; }
        }

        [DefaultValue("MaskedEditBlurNegative"), FpDescription("MaskedEditCellType.OnBlurCssNegative")]
        public string OnBlurCssNegative
        {
            get { return E.OnBlurCssNegative; }
            set { E.OnBlurCssNegative = value; }
        }


        [DefaultValue(MaskedEditShowSymbol.None), FpDescription("MaskedEditCellType.DisplayMoney")]
        public MaskedEditShowSymbol DisplayMoney
        {
            get { return E.DisplayMoney; }
            set { E.DisplayMoney = value; }
        }

        /// <summary>
        /// The declared default is 1900; the value passes to the extender unchanged, with no range
        /// check here.
        /// </summary>
        [DefaultValue(1900), FpDescription("MaskedEditCellType.Century")]
        public int Century
        {
            get { return E.Century; }
            set { E.Century = value; }
        }
        #endregion

    }
}
