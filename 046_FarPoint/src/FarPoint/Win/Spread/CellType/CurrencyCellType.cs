/*
 * Defines a spreadsheet cell type that shows and edits decimal currency values through a
 * MaskFormatter, whose mask string and regional settings are rebuilt from the cell's own options.
 * The format properties (symbol, separators, decimal places, sign patterns, leading zero, fixed
 * point) end in SetNewFormat, which regenerates the mask with GetNewFormat, reapplies range and
 * separator settings, and hands the formatter to a live editor. Each Get helper returns the cell's
 * explicit setting or falls back to RegionalSettings.DefaultSettings, so unset options follow the
 * regional defaults. Parse, IsValid and TryTruncateValue turn input into decimals and keep them
 * inside MinimumValue..MaximumValue, and IsValid skips the range test while PaintCell is running.
 * Settings persist through binary serialization (GetObjectData paired with the protected
 * constructor) and XML (Serialize paired with Deserialize), and the copy and deserializing
 * constructors rebuild the formatter from the restored fields.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System;
using System.Security.Permissions;
using FarPoint.Win.SuperEdit;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Provides a <see cref="CellType"/> for currency values.
	/// </summary>
	[Serializable()]
    [FpDescription("CurrencyCellType")]
	public class CurrencyCellType : EditBaseCellType, ISerializable, GrapeCity.Spreadsheet.INumFmtSupportCellType, IReuseEditorControl2, IReuseEditorControl
	{
        private const string kCurrencySymbol = " ";
        private const string kDecimalSeparator = ".";
        private const string kGroupSeparator = ",";
        /// <summary>
        /// Hard bounds checked by the MaximumValue and MinimumValue setters: 28 nines, so no
        /// configured limit can be wider than this range in either direction.
        /// </summary>
        private const decimal minValue = -9999999999999999999999999999m;
        private const decimal maxValue = 9999999999999999999999999999m;
        /// <summary>
        /// When true, GetNewFormat puts a "," group marker in front of the digit placeholders.
        /// </summary>
        bool mshowSeparator;
        /// <summary>
        /// Null means "use the regional decimal separator"; the setters store null instead of an
        /// empty string, so the Get helpers can fall back.
        /// </summary>
        string mdecimalSeparator;
        /// <summary>
        /// Group separator override; null defers to the regional group separator in
        /// GetSeparatorCharacter and GetCurrencyGroupSeparatorString.
        /// </summary>
        string mseparatorChar;
        /// <summary>
        /// Currency symbol override; the CurrencySymbol setter turns an empty string into null,
        /// which makes GetCurrencySymbolString use the regional symbol.
        /// </summary>
        string mcurrencySymbol;
        /// <summary>
        /// Left at the enum's zero value unless set; GetNewFormat treats that zero value as "ask
        /// the regional NumberLeadingZero setting".
        /// </summary>
        LeadingZero mLeadingZero;
        /// <summary>
        /// OK and Cancel captions passed to the CalculatorForm when the sub-editor is first built;
        /// changing them later has no effect on a sub-editor that already exists.
        /// </summary>
        string mcaloktext;
        string mcalcanceltext;
        /// <summary>
        /// Set only for the duration of PaintCell so that IsValid accepts out-of-range values while
        /// they are drawn.
        /// </summary>
        bool mIsPainting;
        /// <summary>
        /// Integer-part placeholder used when leading zeros are off: 29 '9' characters, enough
        /// digits for any decimal value.
        /// </summary>
        string mnumberFmtString = new string('9', 29);
        /// <summary>
        /// Integer-part placeholder used when leading zeros are on: 29 '0' characters, chosen in
        /// GetNewFormat instead of mnumberFmtString.
        /// </summary>
        string mleadingZeroString = new string('0', 29);
        /// <summary>
        /// Default allowed range of -9999999.99 to 9999999.99, matching the DefaultValue attributes
        /// on MinimumValue and MaximumValue; both are pushed into formatter.ManageInput whenever
        /// the formatter is rebuilt.
        /// </summary>
        decimal mminVal = -9999999.99m;
        decimal mmaxVal = 9999999.99m;
        bool mshowCurrencySymbol = true;
        bool mfixedPoint = true;
        /// <summary>
        /// -1 means "use the regional CurrencyDecimalDigits"; 0 to 29 is an explicit count,
        /// enforced by the DecimalPlaces setter.
        /// </summary>
        int mdecimalPlaces = -1;
        /// <summary>
        /// UseRegional is resolved to the regional pattern by GetNegativeFormatValue each time the
        /// format is applied.
        /// </summary>
        CurrencyNegativeFormat mnegativeFormat = CurrencyNegativeFormat.UseRegional;
        /// <summary>
        /// UseRegional is resolved through GetPositiveFormatValue in ApplyPositiveFormat, but
        /// GetNewFormat reads this raw field, so UseRegional builds a symbol-first mask there.
        /// </summary>
        CurrencyPositiveFormat mpositiveFormat = CurrencyPositiveFormat.UseRegional;

		/// <summary>
		/// Produces an independent copy: the base clone shares references, so the background image
		/// and the formatter are replaced with fresh objects to keep the copy from altering the
		/// original.
		/// </summary>
		public override object Clone ()
		{
			CurrencyCellType d;

			d = (CurrencyCellType) base.Clone ();

            // If the base returned this same instance, nothing was copied and there is nothing to
            // detach.
            if (d == this)
            {
                return this;
            }
		
			// The picture is cloned so that disposing or changing one cell's image leaves the
			// other's alone.
			if (BackgroundImage != null)
				d.BackgroundImage = (Picture) BackgroundImage.Clone ();

            // Need a new format everytime in case of different culture. It will be an expensive operaation; But this is only one time.
            d.formatter = new MaskFormatter(MaskType.Currency, GetNewFormat());
            // The source's regional settings are cloned instead of shared, so later changes to one
            // cell's symbol or separators do not leak into the copy.
            if (formatter != null)
                d.formatter.RegionSettings = (IRegionalSettings)formatter.RegionSettings.Clone();
			// Reapplies the range, separators and decimal digits onto the new formatter and
			// rebinds any editor to it.
			d.SetNewFormat();

			return d;
		}

        private const int kClassVersion = 0;  // increment when non-"m_" members are updated

        /// <summary>
        /// Builds a default cell: the calculator captions come from resources, the formatter starts
        /// on the plain 29-nine mask, and the sign patterns and final mask are then derived from
        /// the defaults and regional settings.
        /// </summary>
        public CurrencyCellType()
        {
            mcaloktext = SpreadResources.ResourceStrings2.GetString("Calculator.OK");
            mcalcanceltext = SpreadResources.ResourceStrings2.GetString("Calculator.Cancel");
            // The formatter must exist before ApplyPositiveFormat and ApplyNegativeFormat run,
            // because both skip their pattern assignment when it is null.
            formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
            formatter.ManageInput.MinimumValue = mminVal;
            formatter.ManageInput.MaximumValue = mmaxVal;
            enumeratedType = EnumeratedType.Currency;
            // Positive pattern first, then negative; each call ends in SetNewFormat, and the final
            // SetNewFormat builds the mask from the finished settings.
            ApplyPositiveFormat();
            ApplyNegativeFormat();
            SetNewFormat();
        }

        /// <summary>
        /// Copy constructor: copies the base-level display and editing options and every currency
        /// field one by one, then builds a new formatter from the copied values instead of sharing
        /// the source's formatter.
        /// </summary>
        public CurrencyCellType(CurrencyCellType srcCell)
        {
            this.StringTrim = srcCell.StringTrim;
            this.negativeRed = srcCell.negativeRed;
            this.spinButton = srcCell.spinButton;
			this.TextOrientation = srcCell.TextOrientation;
            this.TextRotationAngle = srcCell.TextRotationAngle;
            this.spinWrap = srcCell.spinWrap;
            this.spinIntegerIncrement = srcCell.spinIntegerIncrement;
            this.spinDecimalIncrement = srcCell.spinDecimalIncrement;
            this.BackgroundImage = srcCell.BackgroundImage;
            this.AcceptsArrowKeys = srcCell.AcceptsArrowKeys;
            this.enumeratedType = srcCell.enumeratedType;
            // A sub-editor is copied only when it can clone itself; otherwise this cell keeps
            // none, and m_InitializeSubEditor creates one on first edit if sub-editors are
            // enabled.
            if (srcCell.subEditor is ICloneable)
            {
                this.subEditor = (ISubEditor)((ICloneable)srcCell.subEditor).Clone();
                this.ownsSubEditor = false;
            }
			this.useTouchEditor = srcCell.useTouchEditor; 
            this.customEditController = srcCell.customEditController;
            this.ReadOnly = srcCell.ReadOnly;
            this.Static = srcCell.Static;
            this.mcalcanceltext = srcCell.mcalcanceltext;
            this.mcaloktext = srcCell.mcaloktext;
            this.NullDisplay = srcCell.NullDisplay;
            this.overflowChar = srcCell.overflowChar;
            this.AutoCompleteMode = srcCell.AutoCompleteMode;
            this.AutoCompleteSource = srcCell.AutoCompleteSource;
            this.AutoCompleteCustomSource = srcCell.AutoCompleteCustomSource;
			this.EnableSubEditor = srcCell.EnableSubEditor; 
			this.FocusPosition = srcCell.FocusPosition;
            // Raw fields are assigned directly rather than through the properties, so no
            // SetNewFormat runs until every field is in place.
            mnumberFmtString = srcCell.mnumberFmtString;
            mleadingZeroString = srcCell.mleadingZeroString;
            mminVal = srcCell.mminVal;
            mmaxVal = srcCell.mmaxVal;
            mshowSeparator = srcCell.mshowSeparator;
            mshowCurrencySymbol = srcCell.mshowCurrencySymbol;
            mdecimalSeparator = srcCell.mdecimalSeparator;
            mseparatorChar = srcCell.mseparatorChar;
            mfixedPoint = srcCell.mfixedPoint;
            mdecimalPlaces = srcCell.mdecimalPlaces;
            mnegativeFormat = srcCell.mnegativeFormat;
            mpositiveFormat = srcCell.mpositiveFormat;
            mcurrencySymbol = srcCell.mcurrencySymbol;
            mLeadingZero = srcCell.mLeadingZero;

            // The formatter is built from the copied fields; each Get helper resolves null or -1
            // settings to the regional defaults.
            this.formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
            formatter.ManageInput.MinimumValue = mminVal;
            formatter.ManageInput.MaximumValue = mmaxVal;
            // Symbol, decimal digits, separators and the negative pattern go onto RegionSettings
            // before the patterns are applied and the mask is rebuilt, so they reflect the copied
            // options.
            formatter.RegionSettings.CurrencySymbol = GetCurrencySymbolString();
            formatter.RegionSettings.CurrencyDecimalDigits = GetDecimalPlacesValue();
            formatter.RegionSettings.CurrencyDecimalSeparator = GetDecimalSeparatorString();
            formatter.RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
            formatter.RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
            formatter.RegionSettings.CurrencyNegativePattern = (int)GetNegativeFormatValue();
            // Negative pattern then positive pattern, then the mask is regenerated from the copied
            // flags.
            ApplyNegativeFormat();
            ApplyPositiveFormat();
            this.enumeratedType = EnumeratedType.Currency;
            SetNewFormat();
        }
        
		/// <summary>
		/// Deserializing constructor: reads the same keys GetObjectData writes, then rebuilds the
		/// formatter exactly as a fresh cell would, but from the restored fields.
		/// </summary>
		protected CurrencyCellType (SerializationInfo info, StreamingContext context) : base (info, context)
		{
            // Reads the version number written by GetObjectData from kClassVersion.
            int ver = info.GetInt32("CurrencyCellType_saveVersion");
            mnumberFmtString = info.GetString("numberFmtString");
            mleadingZeroString = info.GetString("leadZeroFmtString");
            mminVal = info.GetDecimal("minVal");
            mmaxVal = info.GetDecimal("maxVal");
            mshowSeparator = info.GetBoolean("mshowSeparator");
            mshowCurrencySymbol = info.GetBoolean("mshowCurrencySymbol");
            mdecimalSeparator = info.GetString("decimalChar");
            mseparatorChar = info.GetString("separatorChar");
            mfixedPoint = info.GetBoolean("mfixedPoint");
            mdecimalPlaces = info.GetInt32("mdecimalPlaces");
            mnegativeFormat = (CurrencyNegativeFormat)info.GetValue("mnegativeFormat", typeof(CurrencyNegativeFormat));
            mpositiveFormat = (CurrencyPositiveFormat)info.GetValue("mpositiveFormat", typeof(CurrencyPositiveFormat));
            mcurrencySymbol = info.GetString("mcurrencySymbol");
            mLeadingZero = (LeadingZero)info.GetValue("leadZero", typeof(LeadingZero));
            // SerializationInfo.GetString throws when a key is absent, so data stored without
            // calculator captions falls back to the resource strings.
            try
            {
                mcaloktext = info.GetString("mcaloktext");
                mcalcanceltext = info.GetString("mcalcanceltext");
            }
            catch
            {
                mcaloktext = SpreadResources.ResourceStrings2.GetString("Calculator.OK");
                mcalcanceltext = SpreadResources.ResourceStrings2.GetString("Calculator.Cancel");
            }
            // Each Get helper below turns null or -1 fields back into the regional defaults before
            // they reach the formatter.
            formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
            formatter.ManageInput.MinimumValue = mminVal;
            formatter.ManageInput.MaximumValue = mmaxVal;
            formatter.RegionSettings.CurrencySymbol = GetCurrencySymbolString();
            formatter.RegionSettings.CurrencyDecimalDigits = GetDecimalPlacesValue();
            formatter.RegionSettings.CurrencyDecimalSeparator = GetCurrencyDecimalSeparator();
            formatter.RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
            formatter.RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
            formatter.RegionSettings.CurrencyNegativePattern = (int)GetNegativeFormatValue();
            formatter.RegionSettings.CurrencyGroupSeparator = GetCurrencyGroupSeparatorString();
            ApplyNegativeFormat();
            ApplyPositiveFormat();
            this.enumeratedType = EnumeratedType.Currency;
            // The final SetNewFormat recomputes the mask from the restored flags and reapplies the
            // range and separators.
            SetNewFormat();
        }

		[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true)]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			// The base state is written first; every key added here must match a read in the
			// deserializing constructor, including the renamed keys "decimalChar", "separatorChar"
			// and "leadZero".
			base.GetObjectData (info, context);
            // The format version is stored so the deserializing constructor can read which layout
            // it is loading.
            info.AddValue("CurrencyCellType_saveVersion", kClassVersion);
            info.AddValue("numberFmtString", mnumberFmtString);
            info.AddValue("leadZeroFmtString", mleadingZeroString);
            info.AddValue("minVal", mminVal);
            info.AddValue("maxVal", mmaxVal);
            info.AddValue("mshowSeparator", mshowSeparator);
            info.AddValue("mshowCurrencySymbol", mshowCurrencySymbol);
            info.AddValue("decimalChar", mdecimalSeparator);
            info.AddValue("separatorChar", mseparatorChar);
            info.AddValue("mfixedPoint", mfixedPoint);
            info.AddValue("mdecimalPlaces", mdecimalPlaces);
            info.AddValue("mnegativeFormat", mnegativeFormat);
            info.AddValue("mpositiveFormat", mpositiveFormat);
            info.AddValue("mcurrencySymbol", mcurrencySymbol);
            info.AddValue("leadZero", mLeadingZero);
            info.AddValue("mcaloktext", mcaloktext);
            info.AddValue("mcalcanceltext", mcalcanceltext);
		}


		/// <summary>
		/// Gets or sets the currency symbol to display in the cell
		/// </summary>
        [DefaultValue(null)]
        [FpDescription("CurrencyCellType.CurrencySymbol")]
        public string CurrencySymbol
        {
            get
            {
                return this.mcurrencySymbol;
            }
            set
            {
                // Comparison is against the raw value, so assigning "" while a symbol is set
                // clears it to null, and the regional symbol takes over through
                // GetCurrencySymbolString.
                if (this.mcurrencySymbol != value)
                {
                    this.mcurrencySymbol = (string.IsNullOrEmpty(value) ? null : value);
                    // The formatter is created on demand so that the setter also works if it runs
                    // before a formatter exists.
                    if (formatter == null)
                    {
                        formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
                    }
                    // The resolved symbol is written to the region settings before SetNewFormat
                    // rebuilds the mask.
                    formatter.RegionSettings.CurrencySymbol = GetCurrencySymbolString();
                    SetNewFormat();
                }
            }
        }
        
		/// <summary>
		/// Writes the resolved negative pattern (explicit or regional) to the formatter's
		/// CurrencyNegativePattern, then rebuilds the mask so the editor picks up the change.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void ApplyNegativeFormat()
        {
            int negativeFormatValue = (int)GetNegativeFormatValue();
            if (formatter != null)
            {
                (formatter as MaskFormatter).RegionSettings.CurrencyNegativePattern = negativeFormatValue;
            }
            // SetNewFormat runs even when the formatter is null; it creates one in that case.
            SetNewFormat();
        }

        /// <summary>
        /// Wraps the base painting in the mIsPainting flag so IsValid accepts any numeric value
        /// while drawing; this lets values outside the range still be painted.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            try
            {
                // The flag is set before the base call because the base paint path may call
                // IsValid.
                mIsPainting = true;
                base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
            }
            finally
            {
                // Cleared in finally so that an exception during painting cannot leave range
                // checking switched off.
                mIsPainting = false;
            }   
        }


        /// <summary>
        /// Returns true with the value untouched when it already passes IsValid. Otherwise it
        /// returns false and puts a clamped decimal in convertedValue: the value is formatted,
        /// parsed, clamped to MinimumValue..MaximumValue, and nudged inward if formatting the
        /// clamped value rounds it back out of range.
        /// </summary>
        internal override bool TryTruncateValue(object value, out object convertedValue)
        {
            // Null, empty and in-range values need no conversion.
            if (IsValid(value))
            {
                convertedValue = value;
                return true;
            }
            convertedValue = null;
            // Conversion needs the live editor's formatter; without one convertedValue stays null.
            if (editor != null && editor.Formatter != null)
            {
                try
                {
                    decimal val;
                    // A copy of the current culture's number format, overridden with this cell's
                    // symbol and decimal places, so that the formatter's output parses with
                    // NumberStyles.Currency.
                    System.Globalization.NumberFormatInfo newNumberFormatInfo = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
                    if (!string.IsNullOrEmpty(CurrencySymbol))
                    {
                        newNumberFormatInfo.CurrencySymbol = CurrencySymbol;
                    }
                    if (DecimalPlaces >= 0)
                    {
                        newNumberFormatInfo.CurrencyDecimalDigits = DecimalPlaces;
                    }
                    // Formatting first brings the value to the formatter's text form, for example
                    // with its decimal rounding, before it is turned back into a decimal.
                    val = decimal.Parse(editor.Formatter.ToFormattedString(value), System.Globalization.NumberStyles.Currency, newNumberFormatInfo);
                    // Clamp to the configured range; for example 12000000 with the default maximum
                    // becomes 9999999.99.
                    if (val < mminVal)
                    {
                        convertedValue = mminVal;
                    }
                    else if (val > mmaxVal)
                    {
                        convertedValue = mmaxVal;
                    }
                    else
                    {
                        convertedValue = val;
                    }
                    // The clamped value is formatted and parsed again, because rounding to the
                    // formatter's digits can push a bound past itself.
                    decimal conVal = decimal.Parse(editor.Formatter.ToFormattedString(convertedValue), System.Globalization.NumberStyles.Currency, newNumberFormatInfo);
                    // Worked case: maximum 9999999.99 and 1 decimal digit format the bound as
                    // 10000000.0, which exceeds the maximum, so the value is scaled, rounded
                    // inward and scaled back.
                    if (conVal < mminVal || conVal > mmaxVal)
                    {
                        decimal originalVal = conVal;
                        int decimalPlaces = editor.Formatter.RegionSettings.CurrencyDecimalDigits;
                        conVal = (decimal)convertedValue;
                        // 10 raised to the decimal digit count, for example 10 for one digit,
                        // moves the last kept digit to the units place so Floor, Truncate and
                        // Ceiling round at that digit.
                        decimal powDigit = (decimal)Math.Pow(10, Math.Abs(decimalPlaces));
                        conVal *= powDigit;
                        // Too large: round toward negative infinity. For 9999999.99 with one
                        // digit, 99999999.9 truncates to 99999999, giving 9999999.9 after dividing
                        // by 10.
                        if (originalVal > mmaxVal)
                        {
                            if (conVal < 0.0m)
                            {
                                conVal = Math.Floor(conVal);
                            }
                            else
                            {
                                conVal = decimal.Truncate(conVal);
                            }
                        }
                        else
                        {
                            // Too small: round toward positive infinity. For -9999999.99 with one
                            // digit, -99999999.9 truncates to -99999999, giving -9999999.9.
                            if (conVal < 0.0m)
                            {
                                conVal = decimal.Truncate(conVal);
                            }
                            else
                            {
                                conVal = Math.Ceiling(conVal);
                            }
                        }
                        conVal /= powDigit;
                    }
                    // When no adjustment was needed this writes the re-parsed clamped value back.
                    convertedValue = conVal;
                    return false;
                }
                catch
                {
                    // A parse or format failure returns false; convertedValue keeps whatever had
                    // been assigned before the exception, possibly null.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a <see cref="Control"/> for use as an editor.
        /// </summary>
        /// <param name="appearance">The appearance of the cell.</param>
        /// <param name="zoomFactor">The zoom factor for the grid's contents.</param>
        /// <returns>A <see cref="Control"/> for use as an editor.</returns>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            m_InitializeSubEditor(appearance);  // do this at the beginning to take into consideration the deserialize
            // part of the story; deserializing cell does not always go through SetEditorControl; however,
            // this GetEditorControl will always precede SetEditorControl code.
            return base.GetEditorControl(appearance, zoomFactor);
        }

        /// <summary>
        /// Builds the drop-down sub-editor only once, and only when none exists and EnableSubEditor
        /// is true; the cell then owns it. The touch editor is a NumericSubEditor, otherwise a
        /// CalculatorForm with the stored captions.
        /// </summary>
        private void m_InitializeSubEditor(Appearance appearance)
        {
            if ((subEditor == null) && this.EnableSubEditor)
            {
                ownsSubEditor = true;
                if (useTouchEditor)
                {
                    // A TouchDropDownScale of 0 counts as "unset" and becomes a scale factor of 1.
                    subEditor = new NumericSubEditor(appearance.VisualStyles);
                    ((NumericSubEditor)subEditor).ScaleFactor = appearance.TouchDropDownScale == 0f ? 1f : appearance.TouchDropDownScale;
                }
                else
                {
                    // The captions are read here only, so SetCalculatorText must run before the
                    // first edit to affect this form.
                    subEditor = new CalculatorForm(mcaloktext, mcalcanceltext, appearance.VisualStyles);
                }
                // For the touch editor the control is scaled by ScaleDimensionX on both axes, so
                // it grows uniformly.
                if (useTouchEditor)
                {
                    Control ctrl = subEditor.GetSubEditorControl();
                    if (ctrl != null)
                    {
                        ctrl.Scale(new SizeF(appearance.ScaleDimensionX, appearance.ScaleDimensionX));
                    }
                }
            }
        }



        /// <summary>
        /// Parsing of user editor input to determine if it is valid.
        /// </summary>
        /// <param name="s">A string to parse.</param>
        /// <returns>An <see cref="Object"/> that is only valid if the entry is valid.</returns>
        public override object Parse(string s)
        {
            // Turns editor text into a validated value. Empty or null input gives null. With a
            // formatter, a currency-style parse is tried first, then the formatter's
            // unformatted-string parse, and any result outside the range gives null. Without a
            // formatter the text comes back unchanged.
            object retValue = null;

            // Null and "" both mean "no value".
            if (s == null || s.Length == 0)
                return null;

            // With no formatter there is nothing to parse with, so the raw string is returned at
            // the end.
            if (formatter != null)
            {
                try
                {
                    decimal dvalue = new decimal();
                    // A copy of the current culture's number format, with this cell's symbol and
                    // decimal places applied when set, so input typed with the cell's own symbol
                    // parses.
                    System.Globalization.NumberFormatInfo newNumberFormatInfo = (System.Globalization.NumberFormatInfo)
                        System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
                    if (!string.IsNullOrEmpty(CurrencySymbol))
                    {
                        newNumberFormatInfo.CurrencySymbol = CurrencySymbol;
                    }
                    if (DecimalPlaces >= 0)
                    {
                        newNumberFormatInfo.CurrencyDecimalDigits = DecimalPlaces;
                    }
                    // For example, with the cell's symbol set to "$", "$1,234.50" parses as
                    // 1234.50, is formatted by the mask and read back, so the result has the
                    // formatter's shape and rounding.
                    if (decimal.TryParse(s, System.Globalization.NumberStyles.Currency, newNumberFormatInfo, out dvalue))
                    {
                        s = formatter.ToFormattedString(dvalue);
                        retValue = formatter.FromFormattedString(s);
                    }
                    // A currency parse that succeeded is final: it is either accepted or rejected
                    // by the range check, and the fallback below is not tried.
                    if (retValue != null)
                    {
                        if (!IsValid(retValue))
                        {
                            return null;
                        }
                        else
                            return retValue;
                    }
                    // Fallback for text that the culture-based parse rejected; the formatter
                    // interprets the raw characters itself.
                    retValue = formatter.FromUnformattedString(s);

                    if (retValue != null && !IsValid(retValue))
                    {
                        return null;
                    }
                    return retValue;
                }
                catch
                {
                    return null;
                }
            }


            // Reached only when formatter is null.
            return s;
        }
		/// <summary>
		/// Gets the preferred size of the cell, including the spin button when shown.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> object used to paint the cell.</param>
		/// <param name="size">The available size of the cell.</param>
		/// <param name="appearance">The appearance of the cell.</param>
		/// <param name="value">The value of the cell.</param>
        /// <param name="zoomFactor">The zoom factor for the grid's contents.</param>
		/// <returns>The preferred <see cref="Size"/> of the cell.</returns>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // With a visible spin button, its width (scroll bar width times zoom, rescaled from 96
            // DPI to the current DPI) is taken from the space given to the base measurement. For
            // example, 17 px at zoom 1 and 144 DPI gives 17*96/144 = 11 px after truncation.
            if (spinButton && !useTouchEditor && appearance.DrawSecondaryButton)
            {
                // Adjust availble size to take into account of the spin button on the right side.
                size.Width = size.Width - (int)(SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / DPIUtils.CurrentDPI.Width);
            }
            
            // The base measures the text alone within the reduced width.
            Size preferredSize = base.GetPreferredSize(g, size, appearance, value, zoomFactor);
            // The same width is added back so that the preferred size covers the text plus the
            // button.
            if (spinButton && !useTouchEditor && appearance.DrawSecondaryButton)
            {
                // Make sure to return the size with the spin button size as well.
                preferredSize.Width = preferredSize.Width + (int)(SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / DPIUtils.CurrentDPI.Width);
            }
            
            return preferredSize;
        }
		
		/// <summary>
		/// Provides a way to set the calculator button texts externally.
		/// </summary>
        /// <param name="okText">OK button Text</param>
        /// <param name="cancelText">Cancel button Text</param>
        [Browsable(false)]
        [FpDescription("CurrencyCellType.SetCalculatorText")]
        public void SetCalculatorText(string okText, string cancelText)
        {
            // Only stores the captions; a CalculatorForm already built by m_InitializeSubEditor
            // keeps the captions it was given.
            mcaloktext = okText;
            mcalcanceltext = cancelText;
        }

        
		/// <summary>
		/// Gets or sets the format of the display format for negatives.
		/// </summary>
		[DefaultValue(CurrencyNegativeFormat.UseRegional)]
        [FpDescription("CurrencyCellType.NegativeFormat")]
        public CurrencyNegativeFormat NegativeFormat
        {
            get
            {
                return mnegativeFormat;
            }
            set
            {
                // Only a real change reapplies the pattern and rebuilds the mask.
                if (this.mnegativeFormat != value)
                {
                    this.mnegativeFormat = value;
                    ApplyNegativeFormat();
                }
            }
        }

        /// <summary>
        /// Resolves UseRegional to a concrete pattern; any other setting is returned as is.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected CurrencyNegativeFormat GetNegativeFormatValue()
        {
            if (this.NegativeFormat != CurrencyNegativeFormat.UseRegional)
            {
                return this.NegativeFormat;
            }
            // The regional pattern number is cast straight to the enum, so the enum's values are
            // assumed to line up with the regional pattern numbers.
            return (CurrencyNegativeFormat)FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.CurrencyNegativePattern;
        }

        /// <summary>
        /// Maps the resolved positive format to the formatter's CurrencyPositivePattern: 0 and 3
        /// pass through, 1 and 2 are swapped, and any other value becomes -1. For example, a format
        /// whose value is 1 is written as pattern 2.
        /// </summary>
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected void ApplyPositiveFormat()
        {
            int positiveFormatValue = (int)GetPositiveFormatValue();
            if (formatter != null)
            {
                // The switch is on the enum's integer value, so reordering the
                // CurrencyPositiveFormat enum changes which pattern is produced.
                switch (positiveFormatValue)
                {
                    case 0:
                        (formatter as MaskFormatter).RegionSettings.CurrencyPositivePattern = 0;
                        break;
                    case 1:
                        (formatter as MaskFormatter).RegionSettings.CurrencyPositivePattern = 2;
                        break;
                    case 2:
                        (formatter as MaskFormatter).RegionSettings.CurrencyPositivePattern = 1;
                        break;
                    case 3:
                        (formatter as MaskFormatter).RegionSettings.CurrencyPositivePattern = 3;
                        break;
                    // Covers UseRegional returned by GetPositiveFormatValue when the regional
                    // pattern is not 0 to 3.
                    default:
                        (formatter as MaskFormatter).RegionSettings.CurrencyPositivePattern = -1;
                        break;
                }
            }
            SetNewFormat();
        }

		/// <summary>
		/// Gets or sets the format of the display format for positives.
		/// </summary>
        [DefaultValue(CurrencyPositiveFormat.UseRegional)]
        [FpDescription("CurrencyCellType.PositiveFormat")]
        public CurrencyPositiveFormat PositiveFormat
        {
            get
            {
                return this.mpositiveFormat;
            }
            set
            {
                // Setting UseRegional again runs ApplyPositiveFormat even with no change, so the
                // regional pattern is read afresh.
                if (this.mpositiveFormat != value || this.mpositiveFormat == CurrencyPositiveFormat.UseRegional)
                {
                    this.mpositiveFormat = value;
                    ApplyPositiveFormat();
                }
            }
        }
        
		/// <summary>
		/// Turns UseRegional into a concrete format by mapping the regional pattern (0 to 3) to the
		/// matching named format; explicit settings are returned unchanged.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        protected CurrencyPositiveFormat GetPositiveFormatValue()
        {
            if (this.mpositiveFormat == CurrencyPositiveFormat.UseRegional)
            {
                switch (FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.CurrencyPositivePattern)
                {
                    case (0):
                        return CurrencyPositiveFormat.CurrencySymbolBefore;

                    case (1):
                        return CurrencyPositiveFormat.CurrencySymbolAfter;

                    case (2):
                        return CurrencyPositiveFormat.CurrencySymbolBeforeWithSpace;

                    case (3):
                        return CurrencyPositiveFormat.CurrencySymbolAfterWithSpace;

                    // A regional pattern outside 0 to 3 leaves UseRegional, which
                    // ApplyPositiveFormat turns into pattern -1.
                    default:
                        return CurrencyPositiveFormat.UseRegional;
                }
            }
            return mpositiveFormat;
        }

        /// <summary>
        /// Explicit symbol if set, otherwise the regional currency symbol; the CurrencySymbol
        /// setter never stores "", so null is the only "unset" state.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected string GetCurrencySymbolString()
        {
            if (this.mcurrencySymbol != null)
            {
                return this.mcurrencySymbol;
            }
            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.CurrencySymbol;
        }
        
		/// <summary>
		/// Explicit group separator if set, else the regional currency group separator; used only
		/// by the deserializing constructor.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        protected string GetCurrencyGroupSeparatorString()
        {
            if (this.mseparatorChar != null)
            {
                return this.mseparatorChar;
            }
            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.CurrencyGroupSeparator;
        }
        
		/// <summary>
		/// Explicit decimal separator if set, else the regional currency decimal separator; an
		/// empty string cannot reach here because the DecimalSeparator setter turns it into null.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        protected string GetCurrencyDecimalSeparator()
        {
            if (this.mdecimalSeparator != null)
            {
                return this.mdecimalSeparator;
            }
            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.CurrencyDecimalSeparator;
        }
		
		/// <summary>
		/// Gets or sets whether to display leading 0 in front of the decimal
		/// point.
		/// </summary>
		/// <remarks>
		/// When the value of the cell is a number that is less than one and greater than negative one
		/// a leading 0 will be displayed before the decimal separator. Example (0.01).
		/// </remarks>
        [DefaultValue(LeadingZero.UseRegional)]
        [FpDescription("CurrencyCellType.LeadingZero")]
        public LeadingZero LeadingZero
        {
            get
            {
                return this.mLeadingZero;
            }
            set
            {
                // A change rebuilds the mask, because the leading zero choice selects the integer
                // placeholder string in GetNewFormat.
                if (this.mLeadingZero != value)
                {
                    this.mLeadingZero = value;
                    SetNewFormat();
                }
            }
        }

		/// <summary>
		/// Gets or sets the amount to change the value when the spin buttons are clicked.
		/// </summary>
		[DefaultValue(1.0f)]
        [FpDescription("CurrencyCellType.SpinIntegerIncrement")]
        public float SpinIntegerIncrement
        {
            get
            {
                return this.spinIntegerIncrement;
            }
            set
            {
                // The value is stored on the cell and, if an editor is already live, also pushed
                // to it so the change takes effect immediately.
                this.spinIntegerIncrement = value;

                if (base.editor != null) 
                    base.editor.IntegerIncrement = this.spinIntegerIncrement;
            }
        }



        /// <summary>
        /// Gets or sets the amount to change the value when the spin buttons are clicked.
        /// </summary>
        [DefaultValue(.1f)]
        [FpDescription("CurrencyCellType.SpinDecimalIncrement")]
        public float SpinDecimalIncrement
        {
            get
            {
                return this.spinDecimalIncrement;
            }
            set
            {
                // Same pattern as SpinIntegerIncrement: stored, then copied to a live editor.
                this.spinDecimalIncrement = value;

                if (base.editor != null)
                    base.editor.DecimalIncrement = this.spinDecimalIncrement;
            }
        }
		
		/// <summary>
		/// Gets or sets whether to display spin buttons.
		/// </summary>
        [DefaultValue(false)]
        [FpDescription("CurrencyCellType.SpinButton")]
        public bool SpinButton
        {
            get
            {
                return this.spinButton;
            }
            set
            {
                // A live editor is switched between spin buttons and none as soon as this changes.
                this.spinButton = value;
                if (base.editor != null)
                    base.editor.ButtonStyle = this.spinButton
                        ? ButtonStyle.Spin
                        : ButtonStyle.None;
            }
        }

        /// <summary>
        /// Gets or sets whether the value will roll over when it reaches a maximum or minimum.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("CurrencyCellType.SpinWrap")]
        public bool SpinWrap
        {
            get
            {
                return this.spinWrap;
            }
            set
            {
                // Copied to a live editor's ButtonWrap as well as stored.
                this.spinWrap = value;

                if (base.editor != null) 
                    base.editor.ButtonWrap = this.spinWrap;
            }
        }

        /// <summary>
        /// Builds a new mask format.
        /// </summary>
        /// <returns>The new mask format as a <see cref="String"/> value.</returns>
        protected string GetNewFormat()
        {
            // Builds the mask from the symbol flag ("$"), the separator flag (","), an integer
            // placeholder run of 29 characters and an optional decimal part. Example: leading zero
            // on, 2 decimal places, FixedPoint true, no separator and symbol before gives "$" + 29
            // zeros + ".00".
            string regex;
            // Leading zeros come from an explicit Yes, or from the enum's zero value when the
            // regional NumberLeadingZero is 1.
            bool isLeadingZero = mLeadingZero == LeadingZero.Yes || (mLeadingZero == 0 && FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.NumberLeadingZero == 1);
            int dplaces = this.GetDecimalPlacesValue();
            // Zero decimal places leaves no decimal part; otherwise "." plus one placeholder per
            // place, '0' when FixedPoint is on and '9' when it is off, for example ".00" or ".99"
            // for two places.
            string decimalPointPattern = dplaces != 0
                ? ("." + new string(mfixedPoint ? '0' : '9', dplaces))
                : null;
            // Picks the 29 '0' string for leading zeros, otherwise the 29 '9' string.
            string leadingZeroPattern = (isLeadingZero) ? mleadingZeroString : mnumberFmtString;

            // Compares with the enum's zero value; this branch and the BeforeWithSpace branch
            // build identical strings with the symbol first.
            if (this.mpositiveFormat == 0)
            {
                regex = (mshowCurrencySymbol ? "$" : "")
                           + (mshowSeparator ? ("," + leadingZeroPattern) : (leadingZeroPattern))
                           + decimalPointPattern;
            }
            else if (this.mpositiveFormat == CurrencyPositiveFormat.CurrencySymbolBeforeWithSpace)
            {
                regex = (mshowCurrencySymbol ? "$" : "")
                           + (mshowSeparator ? ("," + leadingZeroPattern) : (leadingZeroPattern))
                           + decimalPointPattern;
            }
            else if (this.mpositiveFormat == CurrencyPositiveFormat.CurrencySymbolAfter)
            {
                // Both "after" formats put the "$" after the decimal part; the two branches
                // produce the same string.
                regex = ((mshowSeparator) ? ("," + leadingZeroPattern) : (leadingZeroPattern))
                           + decimalPointPattern
                           + (mshowCurrencySymbol ? "$" : "");
            }
            else if (this.mpositiveFormat == CurrencyPositiveFormat.CurrencySymbolAfterWithSpace)
            {
                regex = ((mshowSeparator) ? ("," + leadingZeroPattern) : (leadingZeroPattern))
                           + decimalPointPattern
                           + (mshowCurrencySymbol ? "$" : "");
            }
            else
            {
                // Covers UseRegional and any other value, so these masks always put the symbol
                // first.
                regex = (mshowCurrencySymbol ? "$" : "")
                           + (mshowSeparator ? ("," + leadingZeroPattern) : (leadingZeroPattern))
                           + decimalPointPattern;
            }

            return regex;
        }
		
        /// <summary>
        /// Set the editor's new format based on the new values provided.
        /// </summary>
        protected void SetNewFormat()
        {
            // Regenerates the mask from the current flags and reapplies the range, decimal
            // separator, group separator and decimal digit count, then rebinds a live editor and
            // refreshes its displayed value in the new format.
            string regex = GetNewFormat();

            // A missing formatter is created with the new mask; an existing one is reused and made
            // to re-parse its FormatString.
            if (formatter == null)
            {
                formatter = new MaskFormatter(MaskType.Currency, regex);
            }
            else
            {
                // MaskType is reset too, so the formatter always ends up in currency mode before
                // the new string is parsed.
                formatter.MaskType = MaskType.Currency;
                formatter.FormatString = regex;
                formatter.ParseFormatString();
            }
            // The range and separators are written after the mask is parsed, so they always hold
            // the cell's current settings.
            formatter.ManageInput.MinimumValue = mminVal;
            formatter.ManageInput.MaximumValue = mmaxVal;
            formatter.RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
            formatter.RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
            formatter.RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
            
            // Without an editor only the formatter is updated; the editor picks it up when one is
            // created.
            if (editor != null)
            {
                editor.Formatter = formatter;
                if (editor.Value != null && editor.Visible)
                {
                    // The refresh runs only for a visible editor holding a non-empty value;
                    // Convert.ToDecimal with the invariant culture turns it back into a number for
                    // RefreshMaskFormat.
                    if (!(editor.Value is string) || editor.Value.ToString().Length != 0)
                    {
                        editor.RefreshMaskFormat(Convert.ToDecimal(editor.Value, System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }

		/// <summary>
		/// -1 resolves to the regional CurrencyDecimalDigits; any other stored value (0 to 29) is
		/// used directly.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        protected int GetDecimalPlacesValue()
        {
            if (mdecimalPlaces != -1)
            {
                return mdecimalPlaces;
            }
            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.CurrencyDecimalDigits;
        }
        
		/// <summary>
		/// Unlike the currency helpers, this one treats an empty string like null and falls back to
		/// the regional number DecimalSeparator.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        protected string GetDecimalSeparatorString()
        {
            if (mdecimalSeparator != null && mdecimalSeparator.Length != 0)
            {
                return mdecimalSeparator;
            }
            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.DecimalSeparator;
        }

		/// <summary>
		/// Gets or sets a character used as the decimal separator.
		/// </summary>
		/// <remarks>
		/// This character (sign) is the symbol that separates a whole number from its fractional
		/// part. This property determines what is drawn for the decimal separator signand
		/// what is allowed in the cell's edit mode.  If this property is not set the default will be
		/// determined by the current locale.
		/// </remarks>
        [DefaultValue(null)]
        [FpDescription("CurrencyCellType.DecimalSeparator")]
        public string DecimalSeparator
        {
            get
            {
                return mdecimalSeparator; 
            }
            set
            {
                // "" is stored as null so that every getter can treat null as "regional"; there is
                // no change check, so each assignment rebuilds the mask.
                if (value != null && value.Length == 0)
                {

                    mdecimalSeparator = null;
                }
                else
                {

                    mdecimalSeparator = value;
                }

                if (formatter == null)
                {
                    formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
                }
                // The currency decimal separator is set here, and SetNewFormat then sets the
                // number DecimalSeparator from the same field.
                formatter.RegionSettings.CurrencyDecimalSeparator = GetCurrencyDecimalSeparator();
                SetNewFormat();

            }
        }

		/// <summary>
		/// Gets or sets the number of places for the decimal.
		/// </summary>
		/// <remarks>
		/// Values can be from 0 to 29.  Value of -1 will use the current local setting.
		/// </remarks>
        [DefaultValue(-1)]
        [FpDescription("CurrencyCellType.DecimalPlaces")]
        public int DecimalPlaces
        {
            get
            {
                return mdecimalPlaces;
            }
            set
            {
                // Values outside -1..29 are ignored without an error, leaving the previous setting
                // in place.
                if (value >= -1 &&
                    value <= 29)
                {
                    mdecimalPlaces = value;

                    if (formatter == null)
                    {
                        formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
                    }
                    formatter.RegionSettings.CurrencyDecimalDigits = GetDecimalPlacesValue();
                    SetNewFormat();
                }
            }
        }

		/// <summary>
		/// Gets or sets the character to display when the exponent is too large.
		/// </summary>
		[DefaultValue('\x0000')]
        [FpDescription("NumberCellType.OverflowCharacter")]
        public char OverflowCharacter
        {
            get
            {
                return overflowChar;
            }
            set {
                // Stored only; Serialize writes it only when it is not '\0'.
                overflowChar = value;
            }
        }


		/// <summary>
		/// Gets or sets a value that determines whether negative values are drawn in red.
		/// </summary>
        [DefaultValue(false)]
        [FpDescription("CurrencyCellType.NegativeRed")]
        public bool NegativeRed
        {
            get
            {
                return this.negativeRed;
            }
            set
            {
                this.negativeRed = value;
            }
        }

		/// <summary>
		/// Gets or sets whether to continue displaying fixed decimal places when the user stops
		/// editing a cell and the value is in its display mode.
		/// </summary>
		/// <remarks>
		/// This property controls whehter to display a specific amonut of decimal places when the user
		/// stops editing a cell and the editor changes to display mode.  If true the decimal
		/// places will remain. Ex. 123.00. If false the deicmal places will be truncated to 123.
		/// </remarks>
        [DefaultValue(true)]
        [FpDescription("CurrencyCellType.FixedPoint")]
        public bool FixedPoint
        {
            get
            {
                return this.mfixedPoint;
            }
            set
            {
                // A change rebuilds the mask, switching the decimal placeholders between '0' and
                // '9'.
                if (this.mfixedPoint != value)
                {
                    this.mfixedPoint = value;
                    SetNewFormat();
                }
            }
        }

		/// <summary>
		/// Gets or sets the maximum allowed value.
		/// </summary>
        [DefaultValue(typeof(decimal), "9999999.99")]
        [FpDescription("CurrencyCellType.MaximumValue")]
        public decimal MaximumValue
        {
            get
            {
                return mmaxVal;
            }
            set
            {
                // Only the ±28-nine hard bounds are checked; the new value is not compared with
                // MinimumValue.
                if (value < minValue || value > maxValue)
                    throw new System.ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CurrencyCell.ValueOutOfRange"));

                mmaxVal = value;
                // Unlike the format properties, this updates only the formatter's range and does
                // not call SetNewFormat, so the mask itself is untouched.
                if (formatter == null)
                {
                    formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
                }
                formatter.ManageInput.MaximumValue = mmaxVal;
                // A visible, non-empty editor is refreshed so its value is redrawn against the new
                // limit.
                if (editor != null)
                {
                    editor.Formatter = formatter;
                    if (editor.Value != null && editor.Visible)
                    {
                        if (!(editor.Value is string) || editor.Value.ToString().Length != 0)
                        {
                            editor.RefreshMaskFormat(Convert.ToDecimal(editor.Value, System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Gets or sets the minimum allowed value.
		/// </summary>
        [DefaultValue(typeof(decimal), "-9999999.99")]
        [FpDescription("CurrencyCellType.MinimumValue")]
        public decimal MinimumValue
        {
            get
            {
                return mminVal; 
            }
            set
            {
                // Mirrors MaximumValue: the same hard bounds are checked, then the range is
                // written to the formatter and a visible editor is refreshed.
                if (value < minValue || value > maxValue)
                    throw new System.ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CurrencyCell.ValueOutOfRange"));

                mminVal = value;

                if (formatter == null)
                {
                    formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
                }
                formatter.ManageInput.MinimumValue = mminVal;
                if (editor != null)
                {
                    editor.Formatter = formatter;
                    if (editor.Value != null && editor.Visible)
                    {
                        if (!(editor.Value is string) || editor.Value.ToString().Length != 0)
                        {
                            editor.RefreshMaskFormat(Convert.ToDecimal(editor.Value, System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Explicit group separator if set, otherwise the regional number group separator;
        /// SetNewFormat writes it to NumberGroupSeparator.
        /// </summary>
        protected string GetSeparatorCharacter()
        {
            if (mseparatorChar != null)
            {
                return mseparatorChar;
            }
            
			return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.NumberGroupSeparator;
        }

		/// <summary>
		/// Gets or sets a value that indicates the group separator.
		/// </summary>
        [DefaultValue(null)]
        [FpDescription("CurrencyCellType.Separator")]
        public string Separator
        {
            get
            {
                return this.mseparatorChar; 
            }
            set
            {
                // "" becomes null so the regional separator is used; every assignment rebuilds the
                // mask.
                if (value != null && value.Length == 0)
                {

                    mseparatorChar = null;
                }
                else
                {

                    mseparatorChar = value;
                }

                if (formatter == null)
                {
                    formatter = new MaskFormatter(MaskType.Currency, mnumberFmtString);
                }
                // Sets the currency group separator, while SetNewFormat sets the number group
                // separator from the same value.
                formatter.RegionSettings.CurrencyGroupSeparator = GetSeparatorCharacter();
                SetNewFormat();

            }
        }
		
		/// <summary>
		/// Gets or sets a value that indicates a separator char is shown.
		/// </summary>
        [DefaultValue(false)]
        [FpDescription("CurrencyCellType.ShowSeparator")]
        public bool ShowSeparator
        {
            get
            {
                return mshowSeparator;
            }
            set
            {
                // Each assignment rebuilds the mask, adding or removing the "," marker.
                mshowSeparator = value;
                SetNewFormat();
            }
        }

		/// <summary>
		/// Determines if the currency symbol is shown.
		/// </summary>
        [DefaultValue(true)]
        [FpDescription("CurrencyCellType.ShowCurrencySymbol")]
        public bool ShowCurrencySymbol
        {
            get
            {
                return mshowCurrencySymbol;
            }
            set
            {
                // Each assignment rebuilds the mask, adding or removing the "$" marker.
                mshowCurrencySymbol = value;
                SetNewFormat();
            }
        }
        
		/// <summary>
		/// Serializes the a CurrencyCellType.
		/// </summary>
		/// <param name="w">The <see cref="XmlTextWriter"/> to write to.</param>
		/// <returns>True if successful</returns>
		public override bool Serialize (XmlTextWriter w)
		{
            System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo) System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
            nfi.NumberDecimalDigits = 99;
            nfi.NumberGroupSeparator = String.Empty;
			
			// The base elements are written first, then this type's elements; Deserialize reads
			// them back by name, so the names here must match those in Deserialize.
			base.Serialize (w);

            // Null-able strings are written only when set, so a missing element on load leaves the
            // property at its regional default.
            if (mdecimalSeparator != null)
                Serializer.SerializeString(mdecimalSeparator, "DecimalSeparator", w);

            // Numbers and booleans use the invariant culture so that files read the same under any
            // culture.
            w.WriteElementString("DecimalPlaces", mdecimalPlaces.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("FixedPoint", mfixedPoint.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(mLeadingZero, "LeadingZero", w);
            w.WriteElementString("MaximumValue", mmaxVal.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("MinimumValue", mminVal.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(mnegativeFormat, "NegativeFormat", w);
            Serializer.SerializeEnum(mpositiveFormat, "PositiveFormat", w);
            w.WriteElementString("NegativeRed", negativeRed.ToString(System.Globalization.CultureInfo.InvariantCulture));
            
            if (mseparatorChar != null)
                Serializer.SerializeString(mseparatorChar, "Separator", w);

            w.WriteElementString("ShowCurrencySymbol", ShowCurrencySymbol.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("ShowSeparator", mshowSeparator.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("SpinButton", this.spinButton.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("SpinIntegerIncrement", this.spinIntegerIncrement.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteElementString("SpinDecimalIncrement", this.spinDecimalIncrement.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (this.mcurrencySymbol != null)
                Serializer.SerializeString(this.mcurrencySymbol, "CurrencySymbol", w);
            // The '\0' default is skipped, so only a real overflow character is stored.
            if (this.overflowChar.ToString().Length > 0 && this.overflowChar != '\0')
            {
                Serializer.SerializeString(this.overflowChar.ToString(System.Globalization.CultureInfo.InvariantCulture), "OverflowCharacter", w);
            }
            w.WriteElementString("SpinWrap", this.spinWrap.ToString(System.Globalization.CultureInfo.InvariantCulture));
            
			return true;
        }
        
		/// <summary>
		/// Deserializes a CurrencyCellType.
		/// </summary>
		/// <param name="r">The <see cref="XmlNodeReader"/> to read from.</param>
		/// <returns>True if successful.</returns>
        public override bool Deserialize (XmlNodeReader r)
        {
            // Each flag marks that the reader is inside the element with that name; the value
            // arrives in the following Text node and is applied through the property setter, so
            // the setters' side effects such as SetNewFormat and range checks run.
            bool isDecimalPlaces = false;
            bool isFixedPoint = false;
            bool isLeadingZero = false;
            bool isMaximumValue = false;
            bool isMinimumValue = false;
            bool isNegativeFormat = false;
            bool isPositiveFormat = false;
            bool isNegativeRed = false;
            bool isshowCurrencySymbol = false;
            bool isShowSeparator = false;
            bool isSpinButton = false;
            bool isSpinIntegerIncrement = false;
            bool isSpinDecimalIncrement = false;
            bool isSpinWrap = false;
            bool isOverflowCharacter = false;

            // Base state is read first, matching the write order in Serialize.
            base.Deserialize (r);

            // An empty element has no children, so only the base state applies.
            if (r.IsEmptyElement)
                return true;

            // Reads node by node; element starts set a flag or read a string at once, text nodes
            // apply the flagged value, and end elements clear the flag.
            while (r.Read ())
            {
                switch (r.NodeType)
                {
                    case (XmlNodeType.Element):
                        // String elements are read in full by Serializer.DeserializeString, so
                        // they need no flag.
                        if(r.Name.Equals("DecimalSeparator"))
                            DecimalSeparator = Serializer.DeserializeString(r);
                        else if(r.Name.Equals("CurrencySymbol"))
                            CurrencySymbol = Serializer.DeserializeString(r);
                        else if(r.Name.Equals("DecimalPlaces"))
                            isDecimalPlaces = true;
                        else if(r.Name.Equals("FixedPoint"))
                            isFixedPoint = true;
                        else if(r.Name.Equals("LeadingZero"))
                            isLeadingZero = true;
                        else if(r.Name.Equals("MaximumValue"))
                            isMaximumValue = true;
                        else if(r.Name.Equals("MinimumValue"))
                            isMinimumValue = true;
                        else if(r.Name.Equals("NegativeFormat"))
                            isNegativeFormat = true;
                        else if(r.Name.Equals("PositiveFormat"))
                            isPositiveFormat = true;
                        else if(r.Name.Equals("NegativeRed"))
                            isNegativeRed = true;
                        else if(r.Name.Equals("Separator"))
                            Separator = Serializer.DeserializeString(r);
                        else if(r.Name.Equals("ShowCurrencySymbol"))
                            isshowCurrencySymbol = true;
                        else if(r.Name.Equals("ShowSeparator"))
                            isShowSeparator = true;
                        else if(r.Name.Equals("SpinButton"))
                            isSpinButton = true;
                        else if(r.Name.Equals("SpinIntegerIncrement"))
                            isSpinIntegerIncrement = true;
                        else if(r.Name.Equals("SpinDecimalIncrement"))
                            isSpinDecimalIncrement = true;
                        else if(r.Name.Equals("SpinWrap"))
                            isSpinWrap = true;
                        else if(r.Name.Equals("OverflowCharacter"))
                        {
                            // Only the first character is kept; null or empty text leaves
                            // OverflowCharacter unchanged.
                            string s = Serializer.DeserializeString(r);
                            if (s != null)
                            {
                                if (s.Length > 0)
                                {
                                    OverflowCharacter = s[0];
                                }
                            }
                        }
                        break;
                    // The first raised flag in this chain wins; a value passed to MaximumValue or
                    // MinimumValue outside the hard bounds throws from the setter.
                    case (XmlNodeType.Text):
                        if (isDecimalPlaces)
                            DecimalPlaces = XmlConvert.ToInt32(r.Value);
                        else if (isFixedPoint)
                            FixedPoint = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (isLeadingZero)
                            LeadingZero = (LeadingZero)Serializer.DeserializeEnumValue(r.Value, typeof(LeadingZero));
                        else if (isMaximumValue)
                            MaximumValue = XmlConvert.ToDecimal(r.Value);
                        else if (isMinimumValue)
                            MinimumValue = XmlConvert.ToDecimal(r.Value);
                        else if (isNegativeFormat)
                            NegativeFormat = (CurrencyNegativeFormat)Serializer.DeserializeEnumValue(r.Value, typeof(CurrencyNegativeFormat));
                        else if (isPositiveFormat)
                            PositiveFormat = (CurrencyPositiveFormat)Serializer.DeserializeEnumValue(r.Value, typeof(CurrencyPositiveFormat));
                        else if (isNegativeRed)
                            NegativeRed = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (isshowCurrencySymbol)
                            ShowCurrencySymbol = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (isShowSeparator)
                            ShowSeparator = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (isSpinButton)
                            SpinButton = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (isSpinIntegerIncrement)
                            SpinIntegerIncrement = XmlConvert.ToSingle(r.Value);
                         else if (isSpinDecimalIncrement)
                            SpinDecimalIncrement = XmlConvert.ToSingle(r.Value);
                        else if (isSpinWrap)
                            SpinWrap = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        else if (isOverflowCharacter)
                          OverflowCharacter = r.Value[0];
                        break;
                    // The closing SpinWrap element returns at once; Serialize writes SpinWrap
                    // last, so reading stops there rather than continuing past this cell's data.
                    case (XmlNodeType.EndElement):
                        if (isDecimalPlaces && r.Name.Equals("DecimalPlaces"))
                            isDecimalPlaces = false;
                        else if (isFixedPoint && r.Name.Equals("FixedPoint"))
                            isFixedPoint = false;
                        else if (isLeadingZero && r.Name.Equals("LeadingZero"))
                            isLeadingZero = false;
                        else if (isMaximumValue && r.Name.Equals("MaximumValue"))
                            isMaximumValue = false;
                        else if (isMinimumValue && r.Name.Equals("MinimumValue"))
                            isMinimumValue = false;
                        else if (isNegativeFormat && r.Name.Equals("NegativeFormat"))
                            isNegativeFormat = false;
                        else if (isPositiveFormat && r.Name.Equals("PositiveFormat"))
                            isPositiveFormat = false;
                        else if (isNegativeRed && r.Name.Equals("NegativeRed"))
                            isNegativeRed = false;
                        else if (isshowCurrencySymbol && r.Name.Equals("ShowCurrencySymbol"))
                            isshowCurrencySymbol = false;
                        else if (isShowSeparator && r.Name.Equals("ShowSeparator"))
                            isShowSeparator = false;
                        else if (isSpinButton && r.Name.Equals("SpinButton"))
                            isSpinButton = false;
                        else if (isOverflowCharacter && r.Name.Equals("OverflowCharacter"))
                            isOverflowCharacter = false;
                        else if (isSpinIntegerIncrement && r.Name.Equals("SpinIntegerIncrement"))
                            isSpinIntegerIncrement = false;
                        else if (isSpinDecimalIncrement && r.Name.Equals("SpinDecimalIncrement"))
                            isSpinDecimalIncrement = false;
                        else if (isSpinWrap && r.Name.Equals("SpinWrap"))
                            return true;
                        break;
                }
            }
            return true;
        }


        /// <summary>
        /// Determine if the value entered is valid. Base element's IsValid method is overridden  and a bool 
        /// value is returned.
        /// </summary>
        /// <param name="value">Value object that is being verified.</param>
        /// <returns>A <see cref="Boolean"/>True if valid, false if the value isn't valid.</returns>
        public override bool IsValid(object value)
        {
            // Null, DBNull and "" count as valid; other values must convert to a decimal and,
            // outside painting, lie within MinimumValue..MaximumValue inclusive.
            decimal d;

            if (value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0))
                return true;

			// Strings use decimal.TryParse with the current culture's number style, so text
			// containing a currency symbol, such as "$5", is rejected here.
			if ( value is string )
			{
				if ( !decimal.TryParse( (string)value, out d ) )
					return false;
			}
			else
			{
                // Formula error values from either calculation engine are never valid currency
                // values.
                if (value is GrapeCity.CalcEngine.CalcError || value is FarPoint.CalcEngine.CalcError)
                {
                    return false;
                }
                try
                {
                    // Any value Convert.ToDecimal cannot handle, or that overflows decimal, is
                    // invalid.
                    d = Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
                } catch
                {
                    return false;
                }
            }

            // While PaintCell runs, any numeric value is accepted so that out-of-range data is
            // still drawn.
            if (mIsPainting) return true;
            
            // Inclusive bounds: with the defaults, 9999999.99 is valid and 10000000 is not.
            if (mminVal <= d && d <= mmaxVal)
                return true;
            else
                return false;
        }
		
		/// <summary>
		/// A control can be reused as this cell's editor only if it is a GeneralEditor.
		/// </summary>
		public bool IsReusable( Control control )
		{
			return control is GeneralEditor;
		}

        /// <summary>
        /// Delegates to the shared reuse helper in BaseCellType, which works with IsReusable to
        /// decide whether an existing editor control can serve this cell.
        /// </summary>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// Initialize the editor.
        /// </summary>
        /// <param name="control">The editor.</param>
        /// <param name="appearance">The appearance of the editor.</param>
        /// <param name="zoomFactor">The zoom factor of the grid's contents.</param>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            m_InitializeSubEditor(appearance);  // do this at the beginning to take into consideration the deserialize
            // part of the story; deserializing cell does not always go through SetEditorControl; however,
            // this GetEditorControl will always precede SetEditorControl code.
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }

        /// <summary>
        /// Sets the value of the editor.
        /// </summary>
        /// <param name="value"></param>
        public override void SetEditorValue(object value)
        {
            // The base loads the value first; the dirty state is then cleared so the freshly
            // loaded value does not register as a change.
            base.SetEditorValue(value);
            if ((editor) != null)
            {
                editor.SetDirtyState(false);
            }
        }


        #region Number Format Support

        /// <summary>
        /// Explicit interface member: reports number format support only when LegacyTextRenderCore
        /// is false.
        /// </summary>
        bool GrapeCity.Spreadsheet.INumFmtSupportCellType.Supported
        {
            get
            {
                // This is the opposite of the behavior control property
                return !LegacyTextRenderCore;
            }
        }
        #endregion

    }
}
