/*
 * Implements a spreadsheet cell type that shows and edits numbers. Values normally pass through a
 * mask formatter built from a digit-placeholder pattern; in fraction mode they go through this
 * class's own fraction text conversion instead. Settings that shape the pattern (decimal places,
 * fixed point, separators, leading zero, negative format, range) are kept in fields and pushed
 * into the shared maskFormatter, mostly through UpdateFormatter, which also refreshes a visible
 * editor. In fraction mode without render-only the formatter is set to null, and Format, Parse,
 * PaintCell and SetEditorValue use GetFractionValue and ParseFractionText instead. Clone, the copy
 * constructor and both persistence paths (binary ISerializable and XML) restore the fields first
 * and rebuild the formatter afterwards. IsValid and CoerceToValidValue enforce the inclusive
 * MinimumValue..MaximumValue range, and PaintCell lifts that check while it paints.
 */
namespace FarPoint.Win.Spread.CellType
{
    using FarPoint.Win;
    using FarPoint.Win.DPISupporting;
    using FarPoint.Win.Spread.JBridge;
    using FarPoint.Win.SuperEdit;
    using FarPoint.Win.Utility;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// State is split between this class's own fields and base fields such as baseSpinInt,
    /// basebuttonTop, baseNegRed and overflowMask, which the Spin, NegativeRed and
    /// OverflowCharacter properties expose. Both the binary and the XML persistence paths cover the
    /// two groups.
    /// </summary>
    [Serializable, FpDescription("NumberCellType")]
    public class NumberCellType : EditBaseCellType, ISerializable, IFormulaEditor, IReuseEditorControl2, IReuseEditorControl
    {
        /// <summary>
        /// These fixed characters are written into the mask pattern by GetNewFormat. The separators
        /// a user sees are set separately, through RegionSettings.DecimalSeparator and
        /// NumberGroupSeparator.
        /// </summary>
        private const string DecimalPoint = ".";
        private const string GroupSeparator = ",";
        /// <summary>
        /// Integer-part pattern of fifteen '9' placeholders, chosen by GetNewFormat when no leading
        /// zero is wanted. The constructors also build their first formatter straight from it.
        /// </summary>
        internal string numberFormat = "999999999999999";
        /// <summary>
        /// Same width with '0' placeholders. GetNewFormat picks it when LeadingZero is Yes, or when
        /// it is UseRegional and the regional NumberLeadingZero is 1.
        /// </summary>
        internal string leadZeroStandardFormat = "000000000000000";
        /// <summary>
        /// Null means the regional value is used: GetDecimalSeparatorString and
        /// GetSeparatorCharacter fall back to RegionalSettings.DefaultSettings. The setters store
        /// an empty string as null.
        /// </summary>
        private string decimalChar = null;
        private string separatorChar = null;
        private bool mfixedPoint = true;
        /// <summary>
        /// -1 means the regional decimal digit count is used (see GetDecimalPlacesValue). Any other
        /// value lies in 0..16, the range the DecimalPlaces setter accepts.
        /// </summary>
        private int mdecimalPlaces = -1;
        private LeadingZero leadZero = LeadingZero.UseRegional;
        /// <summary>
        /// The default inclusive range is ±9,999,999.99. IsValid checks it, and it is pushed to
        /// ManageInput. The setters accept bounds only within MinSafeValue..MaxSafeValue.
        /// </summary>
        private double minVal = -9.99999999E+06;
        private double maxVal = 9.99999999E+06;
        /// <summary>
        /// Captions passed to the calculator popup when CreateSpinEdit builds it. That happens only
        /// while subEditor is null, so changing them afterwards does not reach a popup that already
        /// exists.
        /// </summary>
        private string okText;
        private string cancelText;
        private bool mshowSeparator = false;
        private NegativeFormat mnegativeFormat = NegativeFormat.UseRegional;
        private bool _fractionMode;
        /// <summary>
        /// Custom fraction pattern. GetFractionValue only reads the part after '/' and counts its
        /// '?' placeholders to size the denominator, so the default gives 1000.
        /// </summary>
        private string _fractCustomFormat = "# ???/???";
        private FractionDenominatorPrecision _fractDenomPrecision = FractionDenominatorPrecision.Auto;
        /// <summary>
        /// Upper bound on how many decimal digits Auto precision turns into a power-of-ten
        /// denominator.
        /// </summary>
        private int _fractDenomDigits = 3;

        /// <summary>
        /// Written as NumberCellType_saveVersion. The deserializing constructor reads
        /// _allowUserFormulas only from data saved at version 1 or later.
        /// </summary>
        private const int CUR_SERIALZATION_VERSION = 1;
        private bool _fractConvertWholeNumbers;
        private bool _fractRenderOnly;
        /// <summary>
        /// True only while PaintCell runs the base painter; during that time IsValid accepts
        /// numbers outside MinimumValue..MaximumValue.
        /// </summary>
        private bool _fcInternal;

        /// <summary>
        /// Produces an independent copy. The clone gets its own background image and formatter, so
        /// later changes to one cell type's pattern or region settings do not show up in the other.
        /// </summary>
        public override object Clone()
        {
            NumberCellType c = (NumberCellType) base.Clone();
            // If the base returns this same instance, there is no separate copy to fix up.
            if (c == this)
            {
                return this;
            }
            c._allowUserFormulas = _allowUserFormulas;
            if (this.BackgroundImage != null)
            {
                c.BackgroundImage = (Picture) this.BackgroundImage.Clone();
            }
            // A fresh formatter built from GetNewFormat keeps the clone from sharing
            // maskFormatter. The original's region settings are cloned onto it only when the
            // original has a formatter, which is null in non-render-only fraction mode.
            c.maskFormatter = new MaskFormatter(MaskType.Number, this.GetNewFormat());
            if (base.maskFormatter != null)
            {
                c.maskFormatter.RegionSettings = (IRegionalSettings) ((ICloneable)base.maskFormatter.RegionSettings).Clone();
            }
            // Pushes range, separators and decimal digits into the clone's formatter, or drops the
            // formatter when the clone is in fraction mode without render-only.
            c.UpdateFormatter();
            return c;
        }

        /// <summary>
        /// Values are read by name. The core fields and leadZero must be present. The calculator
        /// captions and the fraction settings are optional groups that fall back to defaults when
        /// missing.
        /// </summary>
        protected NumberCellType(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int saveVersion = info.GetInt32("NumberCellType_saveVersion");
            this.numberFormat = info.GetString("numberFmtString");
            this.leadZeroStandardFormat = info.GetString("leadZeroFmtString");
            this.minVal = info.GetDouble("minVal");
            this.maxVal = info.GetDouble("maxVal");
            this.mshowSeparator = info.GetBoolean("mshowSeparator");
            this.decimalChar = info.GetString("decimalChar");
            this.separatorChar = info.GetString("separatorChar");
            this.mfixedPoint = info.GetBoolean("mfixedPoint");
            this.mdecimalPlaces = info.GetInt32("mdecimalPlaces");
            this.mnegativeFormat = (NegativeFormat) info.GetValue("mnegativeFormat", typeof(NegativeFormat));
            // Data without the caption entries makes GetString throw. Both captions are then
            // reloaded from the resources.
            try
            {
                this.okText = info.GetString("mcaloktext");
                this.cancelText = info.GetString("mcalcanceltext");
            }
            catch
            {
                this.okText = global::ResourceHolder.ResourceStrings2.GetString("Calculator.OK");
                this.cancelText = global::ResourceHolder.ResourceStrings2.GetString("Calculator.Cancel");
            }
            // The six fraction fields are restored as one group. If any read fails, all six return
            // to their field defaults, including those already read successfully.
            try
            {
                this._fractionMode = info.GetBoolean("_fractionMode");
                this._fractDenomDigits = info.GetInt32("_fractDenomDigits");
                this._fractDenomPrecision = (FractionDenominatorPrecision) info.GetValue("_fractDenomPrecision", typeof(FractionDenominatorPrecision));
                this._fractCustomFormat = info.GetString("_fractCustomFormat");
                this._fractConvertWholeNumbers = info.GetBoolean("_fractConvertWholeNumbers");
                this._fractRenderOnly = info.GetBoolean("_fractRenderOnly");
            }
            catch (Exception)
            {
                this._fractionMode = false;
                this._fractDenomDigits = 3;
                this._fractDenomPrecision = FractionDenominatorPrecision.Auto;
                this._fractCustomFormat = "# ???/???";
                this._fractConvertWholeNumbers = false;
                this._fractRenderOnly = false;
            }
            // Data saved before version 1 leaves _allowUserFormulas at its current value.
            if (saveVersion >= 1)
            {
                this._allowUserFormulas = info.GetBoolean("_allowUserFormulas");
            }

            this.leadZero = (LeadingZero) info.GetValue("leadZero", typeof(LeadingZero));
            // The formatter is rebuilt from numberFormat with the restored range, separators,
            // digits and negative pattern. UpdateFormatter then swaps in the full pattern from
            // GetNewFormat, or sets the formatter to null in fraction mode.
            this.maskFormatter = new MaskFormatter(MaskType.Number, this.numberFormat);
            ((MaskFormatter)this.maskFormatter).ManageInput.MinimumValue = this.minVal;
            ((MaskFormatter)this.maskFormatter).ManageInput.MaximumValue = this.maxVal;
            ((MaskFormatter)this.maskFormatter).RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
            ((MaskFormatter)this.maskFormatter).RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
            ((MaskFormatter)this.maskFormatter).RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
            this.ApplyNegativeFormat();
            this.engineType = EnumeratedType.SINGLE;
            this.UpdateFormatter();
        }

        /// <summary>
        /// Writes every field of this class by name on top of the base data, always stamped with
        /// version 1. The key strings must match those the protected constructor reads.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NumberCellType_saveVersion", CUR_SERIALZATION_VERSION);
            info.AddValue("numberFmtString", this.numberFormat);
            info.AddValue("leadZeroFmtString", this.leadZeroStandardFormat);
            info.AddValue("minVal", this.minVal);
            info.AddValue("maxVal", this.maxVal);
            info.AddValue("mshowSeparator", this.mshowSeparator);
            info.AddValue("decimalChar", this.decimalChar);
            info.AddValue("separatorChar", this.separatorChar);
            info.AddValue("mfixedPoint", this.mfixedPoint);
            info.AddValue("mdecimalPlaces", this.mdecimalPlaces);
            info.AddValue("mnegativeFormat", this.mnegativeFormat);
            info.AddValue("leadZero", this.leadZero);
            info.AddValue("mcaloktext", this.okText);
            info.AddValue("mcalcanceltext", this.cancelText);
            info.AddValue("_fractionMode", this._fractionMode);
            info.AddValue("_fractDenomDigits", this._fractDenomDigits);
            info.AddValue("_fractDenomPrecision", this._fractDenomPrecision);
            info.AddValue("_fractCustomFormat", this._fractCustomFormat);
            info.AddValue("_fractConvertWholeNumbers", this._fractConvertWholeNumbers);
            info.AddValue("_fractRenderOnly", this._fractRenderOnly);
            info.AddValue("_allowUserFormulas", this._allowUserFormulas);
        }

        /// <summary>
        /// Starts from the field defaults with a formatter built from the fifteen-'9' pattern and
        /// the default range. UpdateFormatter then replaces that pattern with the one GetNewFormat
        /// derives from the regional decimal digits and leading-zero settings.
        /// </summary>
        public NumberCellType()
        {
            this.okText = global::ResourceHolder.ResourceStrings2.GetString("Calculator.OK");
            this.cancelText = global::ResourceHolder.ResourceStrings2.GetString("Calculator.Cancel");
            this.maskFormatter = new MaskFormatter(MaskType.Number, this.numberFormat);
            ((MaskFormatter)this.maskFormatter).ManageInput.MinimumValue = this.minVal;
            ((MaskFormatter)this.maskFormatter).ManageInput.MaximumValue = this.maxVal;
            this.engineType = EnumeratedType.SINGLE;
            this.ApplyNegativeFormat();
            this.UpdateFormatter();
        }

        /// <summary>
        /// Copies base appearance and editing settings plus this class's fields from another
        /// instance, then builds a new formatter. The two instances therefore do not share
        /// formatter state.
        /// </summary>
        public NumberCellType(NumberCellType type)
        {
            this.StringTrim = type.StringTrim;
            this.baseNegRed = type.baseNegRed;
            this.basebuttonTop = type.basebuttonTop;
            this.TextOrientation = type.TextOrientation;
            this.TextOrientation = type.TextOrientation;
            this.TextRotationAngle = type.TextRotationAngle;
            this.baseSpinWrap = type.baseSpinWrap;
            this.baseSpinInt = type.baseSpinInt;
            this.baseSpinDec = type.baseSpinDec;
            this.BackgroundImage = type.BackgroundImage;
            this.AcceptsArrowKeys = type.AcceptsArrowKeys;
            this.engineType = type.engineType;
            // A cloneable sub editor is copied rather than shared, and SubEditorAssigned is reset
            // to false for the copy. CreateSpinEdit sets that flag to true when it builds a sub
            // editor itself.
            if( type.subEditor is ICloneable)
            {
                this.subEditor = (ISubEditor) ((ICloneable)type.subEditor).Clone();
                this.SubEditorAssigned = false;
            }
            this.calculatorTouchMode = type.calculatorTouchMode;
            this.basePaintImmediately = type.basePaintImmediately;
            this.ReadOnly = type.ReadOnly;
            this.Static = type.Static;
            this.okText = type.okText;
            this.cancelText = type.cancelText;
            this.NullDisplay = type.NullDisplay;
            this.overflowMask = type.overflowMask;
            this.AutoCompleteMode = type.AutoCompleteMode;
            this.AutoCompleteSource = type.AutoCompleteSource;
            this.AutoCompleteCustomSource = type.AutoCompleteCustomSource;
            // _fractRenderOnly is copied through the field before FractionMode is set, so the
            // UpdateFormatter call made by the FractionMode setter already sees the render-only
            // flag.
            this._fractRenderOnly = type._fractRenderOnly;
            this.FractionMode = type.FractionMode;
            this.FractionConvertWholeNumbers = type.FractionConvertWholeNumbers;
            this.FractionCustomFormat = type.FractionCustomFormat;
            this.FractionDenominatorDigits = type.FractionDenominatorDigits;
            this.FractionDenominatorPrecision = type.FractionDenominatorPrecision;
            this.EnableSubEditor = type.EnableSubEditor;
            this.FocusPosition = type.FocusPosition;
            this.numberFormat = type.numberFormat;
            this.leadZeroStandardFormat = type.leadZeroStandardFormat;
            this.minVal = type.minVal;
            this.maxVal = type.maxVal;
            this.mshowSeparator = type.mshowSeparator;
            this.decimalChar = type.decimalChar;
            this.separatorChar = type.separatorChar;
            this.mfixedPoint = type.mfixedPoint;
            this.mdecimalPlaces = type.mdecimalPlaces;
            this.mnegativeFormat = type.mnegativeFormat;
            this.leadZero = type.leadZero;
            this._allowUserFormulas = type._allowUserFormulas;
            // The formatter is rebuilt only after every field is copied, so it reflects the copied
            // pattern, separators, decimals and range.
            this.maskFormatter = new MaskFormatter(MaskType.Number, this.numberFormat);
            ((MaskFormatter)this.maskFormatter).ManageInput.MinimumValue = this.minVal;
            ((MaskFormatter)this.maskFormatter).ManageInput.MaximumValue = this.maxVal;
            ((MaskFormatter)this.maskFormatter).RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
            ((MaskFormatter)this.maskFormatter).RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
            ((MaskFormatter)this.maskFormatter).RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
            this.ApplyNegativeFormat();
            this.engineType = EnumeratedType.SINGLE;
            this.UpdateFormatter();
        }


        /// <summary>
        /// The value is only stored. It takes effect the next time GetFractionValue runs with
        /// Custom precision; this setter, unlike FractionMode, does not call UpdateFormatter.
        /// </summary>
        [DefaultValue("# ???/???"), FpDescription("NumberCellType.FractionCustomFormat")]
        public virtual string FractionCustomFormat
        {
            get
            {
                return _fractCustomFormat;
            }
            set
            {
                if (_fractCustomFormat != value)
                {
                    _fractCustomFormat = value;
                }
            }
        }

        /// <summary>
        /// Used by GetFractionValue for Auto precision, where the denominator is 10 to the power
        /// min(decimal digits of the value, this). For example, with 3, the value 0.12345 gets the
        /// starting denominator 1000.
        /// </summary>
        [DefaultValue(3), FpDescription("NumberCellType.FractionDenominatorDigits")]
        public virtual int FractionDenominatorDigits
        {
            get
            {
                return _fractDenomDigits;
            }
            set
            {
                if (_fractDenomDigits != value)
                {
                    _fractDenomDigits = value;
                }
            }
        }

        /// <summary>
        /// Selects a fixed denominator (Halves 2 up to SixtyFourths 64, Tenths to Thousandths),
        /// Custom from FractionCustomFormat, or the Auto sizing used by default.
        /// </summary>
        [DefaultValue(FractionDenominatorPrecision.Auto), FpDescription("NumberCellType.FractionDenominatorPrecision")]
        public virtual FractionDenominatorPrecision FractionDenominatorPrecision
        {
            get
            {
                return _fractDenomPrecision;
            }
            set
            {
                if (_fractDenomPrecision != value)
                {
                    _fractDenomPrecision = value;
                }
            }
        }

        /// <summary>
        /// When true, GetFractionValue folds the whole part into the numerator. For example, 2.75
        /// at Quarters shows 11/4 instead of 2 3/4.
        /// </summary>
        [DefaultValue(false), FpDescription("NumberCellType.FractionConvertWholeNumbers")]
        public virtual bool FractionConvertWholeNumbers
        {
            get
            {
                return _fractConvertWholeNumbers;
            }
            set
            {
                if (_fractConvertWholeNumbers != value)
                {
                    _fractConvertWholeNumbers = value;
                }
            }
        }

        /// <summary>
        /// Together with FractionMode, true keeps the mask formatter for editing and uses fraction
        /// text only where Format and PaintCell display values. UpdateFormatter and SetEditorValue
        /// switch to fraction handling only when this is false.
        /// </summary>
        [DefaultValue(false), FpDescription("NumberCellType.FractionRenderOnly")]
        public virtual bool FractionRenderOnly
        {
            get
            {
                return _fractRenderOnly;
            }
            set
            {
                if (_fractRenderOnly != value)
                {
                    _fractRenderOnly = value;
                    UpdateFormatter();
                }
            }
        }

        /// <summary>
        /// Changing it rebuilds or drops the formatter through UpdateFormatter. While it is on,
        /// Format returns fraction text and Parse reads input through ParseFractionText.
        /// </summary>
        [DefaultValue(false), FpDescription("NumberCellType.FractionMode")]
        public virtual bool FractionMode
        {
            get
            {
                return _fractionMode;
            }
            set
            {
                if (_fractionMode != value)
                {
                    _fractionMode = value;
                    UpdateFormatter();
                }
            }
        }

        /// <summary>
        /// True only when formulas are allowed, an editor exists, and its current text starts with
        /// '='. Empty text counts as a plain value.
        /// </summary>
        bool IFormulaEditor.IsFormulaValue
        {
            get
            {
                if (this.AllowUserFormulas && this.Editor != null)
                {
                    string s = ((Control)this.Editor).Text;
                    if (!string.IsNullOrEmpty(s))
                    {
                        return (s[0] == '=');
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The setter does not touch a live editor. InitializeEditorControl copies the value to
        /// GeneralEditor.AllowFormulaInput when an editor is set up.
        /// </summary>
        [DefaultValue(false), FpDescription("RalraNo.AllowUserFormulas")]
        public bool AllowUserFormulas
        {
            get { return _allowUserFormulas; }
            set { _allowUserFormulas = value; }
        }

        /// <summary>
        /// Changing it rebuilds the pattern, because GetNewFormat chooses between the '0' and '9'
        /// integer patterns from it.
        /// </summary>
        [FpDescription("NumberCellType.LeadingZero"), DefaultValue(LeadingZero.UseRegional)]
        public LeadingZero LeadingZero
        {
            get
            {
                return this.leadZero;
            }
            set
            {
                if (this.leadZero != value)
                {
                    this.leadZero = value;
                    UpdateFormatter();
                }
            }
        }

        /// <summary>
        /// Affects only a calculator popup created after this call (see okText).
        /// </summary>
        [FpDescription("NumberCellType.SetCalculatorText"), Browsable(false)]
        public void SetCalculatorText(string okText, string cancelText)
        {
            this.okText = okText;
            this.cancelText = cancelText;
        }

        /// <summary>
        /// The sub editor must exist before the base builds the editor control, so CreateSpinEdit
        /// runs first.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            this.CreateSpinEdit(appearance);
            return base.GetEditorControl(appearance, zoomFactor);
        }

        /// <summary>
        /// Builds the drop-down helper once, only while none exists and EnableSubEditor is true.
        /// Touch mode gets an inline number editor; otherwise a calculator popup with the OK and
        /// Cancel captions is used.
        /// </summary>
        private void CreateSpinEdit(Appearance appearance)
        {
            if ((this.subEditor == null) && this.EnableSubEditor)
            {
                this.SubEditorAssigned = true;
                if (this.calculatorTouchMode)
                {
                    // A TouchDropDownScale of 0 is treated as 1, so the inline editor is never
                    // scaled to nothing.
                    this.subEditor = new global::InlineNumberEditor(appearance.VisualStyles) { calculatorScale = (appearance.TouchDropDownScale == 0) ? 1f : appearance.TouchDropDownScale };
                }
                else
                {
                    this.subEditor = new global::CalculatorPopup(this.okText, this.cancelText, appearance.VisualStyles);
                }
                if (this.calculatorTouchMode)
                {
                    Control subControl = this.subEditor.GetSubEditorControl();
                    if (subControl != null)
                    {
                        // Both scale factors use ScaleDimensionX, so the touch editor is scaled
                        // uniformly by the horizontal factor.
                        subControl.Scale(new SizeF(appearance.ScaleDimensionX, appearance.ScaleDimensionX));
                    }
                }
            }
        }

        /// <summary>
        /// In fraction mode the value goes straight to GetFractionValue. Otherwise strings are
        /// parsed first, so the base formatter receives a number, or null when Parse rejects the
        /// text.
        /// </summary>
        public override string Format(object obj)
        {
            if (this.FractionMode)
            {
                return GetFractionValue(obj);
            }
            if ((obj != null) && (obj is string))
            {
                obj = this.Parse((string) obj);
            }
            string str = base.Format(obj);
            return str;
        }

        /// <summary>
        /// Converts typed text to a value. Fraction mode uses ParseFractionText. Otherwise the text
        /// is parsed with the cell's separators and then sent through the mask formatter and back;
        /// null is returned for text outside the range and for formula text.
        /// </summary>
        public override object Parse(string s)
        {
            if ((s != null) && (s.Length > 0))
            {
                bool valid;
                if (this.FractionMode)
                {
                    // The success flag is not used here, so fraction text that ParseFractionText
                    // cannot read yields 0.
                    return NumberCellType.ParseFractionText(s, out valid);
                }
                double num;
                // A copy of the current culture is given this cell's separators and decimal
                // digits. For example, with ',' as decimal separator and '.' as group separator,
                // "1.234,5" parses as 1234.5.
                NumberFormatInfo format = (NumberFormatInfo) CultureInfo.CurrentCulture.NumberFormat.Clone();
                format.NumberDecimalSeparator = this.GetDecimalSeparatorString();
                format.NumberGroupSeparator = this.GetSeparatorCharacter();
                int num2 = (this.mdecimalPlaces == -1) ? this.maskFormatter.RegionSettings.NumberDecimalDigits : this.mdecimalPlaces;
                format.NumberDecimalDigits = num2;
                if (double.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, format, out num))
                {
                    // The number is sent through the formatter and back, so the returned value is
                    // what the formatter itself yields for it. Format exceptions are suppressed
                    // during this round trip, and the finally block restores the flag even if a
                    // call throws.
                    try
                    {
                        if (this.maskFormatter is MaskFormatter)
                        {
                            ((MaskFormatter)maskFormatter).IgnoreThrowFormatException = true;
                        }

                        s = this.maskFormatter.ToFormattedString(num);
                        object obj2 = this.maskFormatter.FromFormattedString(s);
                        if (obj2 != null)
                        {
                            if (!this.IsValid(obj2))
                            {
                                return null;
                            }
                            return obj2;
                        }
                        // When the formatted string cannot be read back, the unformatted reading
                        // is tried. Its range is checked the same way, and it may itself be null.
                        obj2 = this.maskFormatter.FromUnformattedString(s);
                        if ((obj2 != null) && !this.IsValid(obj2))
                        {
                            return null;
                        }
                        return obj2;
                    }
                    finally
                    {
                        if (this.maskFormatter is MaskFormatter)
                        {
                            ((MaskFormatter)maskFormatter).IgnoreThrowFormatException = false;
                        }
                    }
                }
                // Reached when TryParse fails. A string that IsValid rejects returns null. A
                // formula starting with '=' also returns null when formulas are allowed. Other
                // strings that IsValid accepts, such as "(5)", which its invariant
                // NumberStyles.Any parse reads as -5, fall through to base.Parse.
                if (IsValid(s))
                {
                    if (AllowUserFormulas && s[0] == '=')
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            // Null or empty text, and strings accepted only by IsValid, go to the base parser.
            return base.Parse(s);
        }

        /// <summary>
        /// Maps the effective NegativeFormat to the pattern number the formatter's region settings
        /// use: Parentheses 0, sign before 1, sign before with space 2, sign after 3, sign after
        /// with space 4. Any other value is passed through as its own integer. It does nothing
        /// while the formatter is null, which is why UpdateFormatter calls it again after creating
        /// a new formatter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void ApplyNegativeFormat()
        {
            int num;
            switch (this.GetNegativeFormatValue())
            {
                case NegativeFormat.Parentheses:
                    num = 0;
                    break;

                case NegativeFormat.NegativeSignBefore:
                    num = 1;
                    break;

                case NegativeFormat.NegativeSignBeforeWithSpace:
                    num = 2;
                    break;

                case NegativeFormat.NegativeSignAfter:
                    num = 3;
                    break;

                case NegativeFormat.NegativeSignAfterWithSpace:
                    num = 4;
                    break;

                default:
                    num = (int) this.GetNegativeFormatValue();
                    break;
            }
            if (this.maskFormatter != null)
            {
                ((MaskFormatter)this.maskFormatter).RegionSettings.NumberNegativePattern = num;
            }
        }

        /// <summary>
        /// The value is stored in the base field and mirrored onto a live editor at once, so an
        /// open editor changes its integer step without being rebuilt.
        /// </summary>
        [FpDescription("NumberCellType.SpinIntegerIncrement"), DefaultValue((float) 1f)]
        public float SpinIntegerIncrement
        {
            get
            {
                return this.baseSpinInt;
            }
            set
            {
				this.baseSpinInt = value;
                if (this.Editor != null){

				this.Editor.IntegerIncrement = this.baseSpinInt;}
            }
        }

        /// <summary>
        /// Same pattern as SpinIntegerIncrement, for the step applied to the decimal part.
        /// </summary>
        [FpDescription("NumberCellType.SpinDecimalIncrement"), DefaultValue((float) 0.1f)]
        public float SpinDecimalIncrement
        {
            get
            {
                return this.baseSpinDec;
            }
            set
            {
				this.baseSpinDec = value;
                if (this.Editor != null){

				this.Editor.DecimalIncrement = this.baseSpinDec;}
            }
        }

        /// <summary>
        /// Stored in basebuttonTop. On a live editor, true shows up-down buttons and false shows
        /// none. GetPreferredSize also reads it to reserve the button width.
        /// </summary>
        [DefaultValue(false), FpDescription("NumberCellType.SpinButton")]
        public bool SpinButton
        {
            get
            {
                return this.basebuttonTop;
            }
            set
            {
				this.basebuttonTop = value;
                if (this.Editor != null)
                {
                    this.Editor.ButtonStyle = this.basebuttonTop ? ButtonStyle.UpDown : ButtonStyle.None;
                }
            }
        }

        /// <summary>
        /// The value is mirrored onto a live editor so wrapping at the range ends changes
        /// immediately.
        /// </summary>
        [DefaultValue(false), FpDescription("NumberCellType.SpinWrap")]
        public bool SpinWrap
        {
            get
            {
                return this.baseSpinWrap;
            }
            set
            {
				this.baseSpinWrap = value;
                if (this.Editor != null){

				this.Editor.ButtonWrap = this.baseSpinWrap;}
            }
        }

        /// <summary>
        /// The negative pattern is applied to the current formatter first, and then UpdateFormatter
        /// rebuilds the pattern. In fraction mode ApplyNegativeFormat finds no formatter, and
        /// GetFractionValue reads the format directly instead.
        /// </summary>
        [DefaultValue(NegativeFormat.UseRegional), FpDescription("NumberCellType.NegativeFormat")]
        public NegativeFormat NegativeFormat
        {
            get
            {
                return this.mnegativeFormat;
            }
            set
            {
                if (this.mnegativeFormat != value)
                {
                    this.mnegativeFormat = value;
                    this.ApplyNegativeFormat();
                    UpdateFormatter();
                }
            }
        }

        /// <summary>
        /// UseRegional resolves to the regional NumberNegativePattern cast to NegativeFormat.
        /// Callers then treat it like an explicit choice.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected NegativeFormat GetNegativeFormatValue()
        {
            if (this.mnegativeFormat != NegativeFormat.UseRegional)
            {
                return this.mnegativeFormat;
            }
            return (NegativeFormat) RegionalSettings.DefaultSettings.NumberNegativePattern;
        }

        /// <summary>
        /// Builds the mask pattern. For example, with no leading zero, 2 decimal places, FixedPoint
        /// true and ShowSeparator true, the result is ",999999999999999.00". With FixedPoint false
        /// the tail is ".99". With 0 places the decimal part is null and adds nothing.
        /// </summary>
        protected string GetNewFormat()
        {
            string str;
            bool flag = (this.leadZero == LeadingZero.Yes) || ((this.leadZero == LeadingZero.UseRegional) && (RegionalSettings.DefaultSettings.NumberLeadingZero == 1));
            string str2 = flag ? this.leadZeroStandardFormat : this.numberFormat;
            int decimalPlacesValue = this.GetDecimalPlacesValue();
            string str3 = (decimalPlacesValue != 0) ? (DecimalPoint + new string(this.mfixedPoint ? '0' : '9', decimalPlacesValue)) : null;
            str = (this.mshowSeparator ? (GroupSeparator + str2) : str2) + str3;
            return str;
        }

        /// <summary>
        /// Keeps the formatter in step with the stored settings and refreshes a visible editor.
        /// Callers run it after changing any field that affects the pattern or range.
        /// </summary>
        internal void UpdateFormatter()
        {
            // Full fraction mode needs no mask: the formatter is dropped, and fraction text is
            // handled by Format, Parse and SetEditorValue.
            if (FractionMode && !FractionRenderOnly)
            {
                maskFormatter = null;
                return;
            }

            // An existing formatter is re-pointed at the new pattern and reparsed, so it keeps its
            // negative pattern. A new formatter gets that pattern from ApplyNegativeFormat.
            string newFormat = GetNewFormat();
            if (this.maskFormatter == null)
            {
                this.maskFormatter = new MaskFormatter(MaskType.Number, newFormat);
                this.ApplyNegativeFormat();
            }
            else
            {
                ((MaskFormatter)this.maskFormatter).MaskType = MaskType.Number;
                ((MaskFormatter)this.maskFormatter).FormatString = newFormat;
                ((MaskFormatter)this.maskFormatter).ParseFormatString();
            }
            ((MaskFormatter)this.maskFormatter).ManageInput.MinimumValue = this.minVal;
            ((MaskFormatter)this.maskFormatter).ManageInput.MaximumValue = this.maxVal;
            ((MaskFormatter)this.maskFormatter).RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
            ((MaskFormatter)this.maskFormatter).RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
            ((MaskFormatter)this.maskFormatter).RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
            // A visible editor holding a value gets the updated formatter and has its value
            // reapplied, so the display follows the new pattern at once.
            if (this.Editor != null)
            {
                this.Editor.Formatter = this.maskFormatter;
                if ((this.Editor.Value != null) && this.Editor.Visible)
                {
                    if (!(this.Editor.Value is string) || (this.Editor.Value.ToString().Length != 0))
                    {
                        this.Editor.ApplyMaskValue(Convert.ToDouble(this.Editor.Value, CultureInfo.InvariantCulture));
                    }
                }
            }
        }
        
        /// <summary>
        /// An explicit DecimalPlaces wins; -1 falls back to the regional digit count.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected int GetDecimalPlacesValue()
        {
            if (this.mdecimalPlaces != -1)
            {
                return this.mdecimalPlaces;
            }
            return RegionalSettings.DefaultSettings.NumberDecimalDigits;
        }
        
        /// <summary>
        /// An explicit DecimalSeparator wins; null falls back to the regional separator.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected string GetDecimalSeparatorString()
        {
            if (this.decimalChar != null)
            {
                return this.decimalChar;
            }
            return RegionalSettings.DefaultSettings.DecimalSeparator;
        }

        /// <summary>
        /// An empty string is stored as null, so the regional separator is used again. A formatter
        /// is created first if none exists, so the separator can be assigned before
        /// UpdateFormatter, which may drop the formatter again in fraction mode.
        /// </summary>
        [FpDescription("NumberCellType.DecimalSeparator"), DefaultValue((string) null)]
        public string DecimalSeparator
        {
            get
            {
                return this.decimalChar;
            }
            set
            {
                if ((value != null) && (value.Length == 0))
                {
                    this.decimalChar = null;
                }
                else
                {
                    this.decimalChar = value;
                }
                if (this.maskFormatter == null)
                {
                    this.maskFormatter = new MaskFormatter(MaskType.Number, this.numberFormat);
                }
                ((MaskFormatter)this.maskFormatter).RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
                UpdateFormatter();
            }
        }

        /// <summary>
        /// Values outside -1..16 are ignored silently, with no exception. -1 means regional digits.
        /// </summary>
        [DefaultValue(-1), FpDescription("NumberCellType.DecimalPlaces")]
        public int DecimalPlaces
        {
            get
            {
                return this.mdecimalPlaces;
            }
            set
            {
                if ((value >= -1) && (value <= 0x10))
                {
                    this.mdecimalPlaces = value;
                    if (this.maskFormatter == null)
                    {
                        this.maskFormatter = new MaskFormatter(MaskType.Number, this.numberFormat);
                    }
                    ((MaskFormatter)this.maskFormatter).RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
                    UpdateFormatter();
                }
            }
        }

        /// <summary>
        /// true fills the decimal part with '0' placeholders, false with '9' placeholders (see
        /// GetNewFormat).
        /// </summary>
        [FpDescription("NumberCellType.FixedPoint"), DefaultValue(true)]
        public bool FixedPoint
        {
            get
            {
                return this.mfixedPoint;
            }
            set
            {
                if (this.mfixedPoint != value)
                {
                    this.mfixedPoint = value;
                    UpdateFormatter();
                }
            }
        }

        /// <summary>
        /// Stored in the base overflowMask. '\0' means none, and Serialize omits it.
        /// </summary>
        [FpDescription("NumberCellType.OverflowCharacter"), DefaultValue('\0')]
        public char OverflowCharacter
        {
            get
            {
                return this.overflowMask;
            }
            set
            {
				this.overflowMask = value;
            }
        }

        /// <summary>
        /// Also read by PaintCell in fraction mode, which paints negative numbers red unless
        /// conditional formatting supplies a fore color.
        /// </summary>
        [FpDescription("NumberCellType.NegativeRed"), DefaultValue(false)]
        public bool NegativeRed
        {
            get
            {
                return this.baseNegRed;
            }
            set
            {
				this.baseNegRed = value;
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException outside MinSafeValue..MaxSafeValue. Each bound is
        /// checked only against that safe range, not against the other bound.
        /// </summary>
        [DefaultValue((double) 9.99999999E+06), FpDescription("NumberCellType.MaximumValue")]
        public double MaximumValue
        {
            get
            {
                return this.maxVal;
            }
            set
            {
                if ((value < MinSafeValue) || (value > MaxSafeValue))
                {
                    throw new ArgumentOutOfRangeException("value", value, global::SpreadResources.Strings.GetString("RalraNo.CellType.ValueOutOfRange"));
                }
                this.maxVal = value;
                // In fraction mode only the field changes. IsValid and GetFractionValue read the
                // field directly, and UpdateFormatter passes it on to a formatter built later.
                if (this.FractionMode)
                {
                    return;
                }
                if (this.maskFormatter == null)
                {
                    this.maskFormatter = new MaskFormatter(MaskType.Number, this.numberFormat);
                }
                ((MaskFormatter)this.maskFormatter).ManageInput.MaximumValue = this.maxVal;
                // Same editor refresh as in UpdateFormatter, so a visible value is redisplayed
                // under the new limit.
                if (this.Editor != null)
                {
                    this.Editor.Formatter = this.maskFormatter;
                    if ((this.Editor.Value != null) && this.Editor.Visible)
                    {
                        if (!(this.Editor.Value is string) || (this.Editor.Value.ToString().Length != 0))
                        {
                            this.Editor.ApplyMaskValue(Convert.ToDouble(this.Editor.Value, CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Equals 999,999,999,999,999, the largest value with fifteen integer digits, which is also
        /// the number of digit placeholders in numberFormat.
        /// </summary>
        internal static double MaxSafeValue
        {
            get
            {
                return 9.99999999999999E+14;
            }
        }

        internal static double MinSafeValue
        {
            get
            {
                return -9.99999999999999E+14;
            }
        }

        /// <summary>
        /// Mirrors MaximumValue for the lower bound, including the exception outside the safe range
        /// and the early return in fraction mode.
        /// </summary>
        [DefaultValue((double) -9.99999999E+06), FpDescription("NumberCellType.MinimumValue")]
        public double MinimumValue
        {
            get
            {
                return this.minVal;
            }
            set
            {
                if ((value < MinSafeValue) || (value > MaxSafeValue))
                {
                    throw new ArgumentOutOfRangeException("value", value, global::SpreadResources.Strings.GetString("RalraNo.CellType.ValueOutOfRange"));
                }
                this.minVal = value;
                if (this.FractionMode)
                {
                    return;
                }
                if (this.maskFormatter == null)
                {
                    this.maskFormatter = new MaskFormatter(MaskType.Number, this.numberFormat);
                }
                ((MaskFormatter)this.maskFormatter).ManageInput.MinimumValue = this.minVal;
                if (this.Editor != null)
                {
                    this.Editor.Formatter = this.maskFormatter;
                    if ((this.Editor.Value != null) && this.Editor.Visible)
                    {
                        if (!(this.Editor.Value is string) || (this.Editor.Value.ToString().Length != 0))
                        {
                            this.Editor.ApplyMaskValue(Convert.ToDouble(this.Editor.Value, CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An explicit Separator wins; null falls back to the regional group separator.
        /// </summary>
        protected string GetSeparatorCharacter()
        {
            if (this.separatorChar != null)
            {
                return this.separatorChar;
            }
            return RegionalSettings.DefaultSettings.NumberGroupSeparator;
        }

        /// <summary>
        /// Same empty-to-null rule and formatter handling as DecimalSeparator, for the group
        /// separator.
        /// </summary>
        [DefaultValue((string) null), FpDescription("NumberCellType.Separator")]
        public string Separator
        {
            get
            {
                return this.separatorChar;
            }
            set
            {
                if ((value != null) && (value.Length == 0))
                {
                    this.separatorChar = null;
                }
                else
                {
                    this.separatorChar = value;
                }
                if (this.maskFormatter == null)
                {
                    this.maskFormatter = new MaskFormatter(MaskType.Number, this.numberFormat);
                }
                ((MaskFormatter)this.maskFormatter).RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
                UpdateFormatter();
            }
        }

        /// <summary>
        /// The pattern is rebuilt on every set, even when the value is unchanged. true prefixes ','
        /// to the integer pattern.
        /// </summary>
        [FpDescription("NumberCellType.ShowSeparator"), DefaultValue(false)]
        public bool ShowSeparator
        {
            get
            {
                return this.mshowSeparator;
            }
            set
            {
                this.mshowSeparator = value;
                UpdateFormatter();
            }
        }

        /// <summary>
        /// Writes the settings as child elements after the base data. Numbers and booleans use the
        /// invariant culture, so 9.99999999E+06 is written as "9999999.99" and true as "True".
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // The separators are written only when set explicitly, so a missing element means
            // regional on reading.
            if ((this.decimalChar != null) && (this.decimalChar.Length > 0))
            {
                Serializer.SerializeString(this.decimalChar, "DecimalSeparator", w);
            }
            w.WriteElementString("DecimalPlaces", this.mdecimalPlaces.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("FixedPoint", this.mfixedPoint.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.leadZero, "LeadingZero", w);
            w.WriteElementString("MaximumValue", this.maxVal.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("MinimumValue", this.minVal.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this.mnegativeFormat, "NegativeFormat", w);
            w.WriteElementString("NegativeRed", base.baseNegRed.ToString(CultureInfo.InvariantCulture));
            if ((this.separatorChar != null) && (this.separatorChar.Length > 0))
            {
                Serializer.SerializeString(this.separatorChar, "Separator", w);
            }
            w.WriteElementString("ShowSeparator", this.mshowSeparator.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SpinButton", base.basebuttonTop.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SpinIntegerIncrement", base.baseSpinInt.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SpinDecimalIncrement", base.baseSpinDec.ToString(CultureInfo.InvariantCulture));
            if ((this.overflowMask.ToString().Length > 0) && (this.overflowMask != '\0'))
            {
                Serializer.SerializeString(this.overflowMask.ToString(CultureInfo.InvariantCulture), "OverflowCharacter", w);
            }
            w.WriteElementString("FractionMode", this._fractionMode.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(this._fractDenomPrecision, "FractionDenominatorPrecision", w);
            w.WriteElementString("FractionDenominatorDigits", this._fractDenomDigits.ToString(CultureInfo.InvariantCulture));
            // A null custom format is written as an empty string.
            Serializer.SerializeString((this._fractCustomFormat == null) ? "" : this._fractCustomFormat, "FractionCustomFormat", w);
            w.WriteElementString("FractionConvertWholeNumbers", this._fractConvertWholeNumbers.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("FractionRenderOnly", this._fractRenderOnly.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("AllowUserFormulas", _allowUserFormulas.ToString(CultureInfo.InvariantCulture));

            // SpinWrap must stay the last element: Deserialize returns as soon as the SpinWrap
            // element closes.
            w.WriteElementString("SpinWrap", base.baseSpinWrap.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Reads the elements Serialize writes, applying most values through the public setters so
        /// formatter updates and range checks run. It reads until the SpinWrap end tag or the end
        /// of input.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            // Each flag records that the reader is inside one simple element, so the next text
            // node belongs to that property; the end element clears it. String elements are read
            // in one call instead.
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            bool flag10 = false;
            bool flag11 = false;
            bool flag12 = false;
            bool flag13 = false;
            bool flag14 = false;
            bool flag15 = false;
            bool flag16 = false;
            bool flag17 = false;
            bool flag18 = false;
            bool flag19 = false;
            // Base settings come first. An empty element has no children to read.
            base.Deserialize(r);
            if (r.IsEmptyElement)
            {
                return true;
            }
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("DecimalSeparator"))
                        {
                            this.DecimalSeparator = Serializer.DeserializeString(r);
                            break;
                        }
                        if (r.Name.Equals("DecimalPlaces"))
                        {
                            flag = true;
                            break;
                        }
                        if (r.Name.Equals("FixedPoint"))
                        {
                            flag2 = true;
                            break;
                        }
                        if (r.Name.Equals("LeadingZero"))
                        {
                            flag3 = true;
                            break;
                        }
                        if (r.Name.Equals("MaximumValue"))
                        {
                            flag4 = true;
                            break;
                        }
                        if (r.Name.Equals("MinimumValue"))
                        {
                            flag5 = true;
                            break;
                        }
                        if (r.Name.Equals("NegativeFormat"))
                        {
                            flag6 = true;
                            break;
                        }
                        if (r.Name.Equals("NegativeRed"))
                        {
                            flag7 = true;
                            break;
                        }
                        if (r.Name.Equals("Separator"))
                        {
                            this.Separator = Serializer.DeserializeString(r);
                            break;
                        }
                        if (r.Name.Equals("ShowSeparator"))
                        {
                            flag8 = true;
                            break;
                        }
                        if (r.Name.Equals("SpinButton"))
                        {
                            flag9 = true;
                            break;
                        }
                        if (r.Name.Equals("SpinIntegerIncrement"))
                        {
                            flag10 = true;
                            break;
                        }
                        if (r.Name.Equals("SpinDecimalIncrement"))
                        {
                            flag11 = true;
                            break;
                        }
                        if (r.Name.Equals("AllowUserFormulas"))
                        {
                            flag13 = true;
                            break;
                        }
                        if (r.Name.Equals("SpinWrap"))
                        {
                            flag12 = true;
                            break;
                        }
                        if (r.Name.Equals("FractionCustomFormat"))
                        {
                            this.FractionCustomFormat = Serializer.DeserializeString(r);
                            break;
                        }
                        if (r.Name.Equals("FractionMode"))
                        {
                            flag15 = true;
                            break;
                        }
                        if (r.Name.Equals("FractionDenominatorDigits"))
                        {
                            flag16 = true;
                            break;
                        }
                        if (r.Name.Equals("FractionDenominatorPrecision"))
                        {
                            flag17 = true;
                            break;
                        }
                        if (r.Name.Equals("FractionConvertWholeNumbers"))
                        {
                            flag19 = true;
                            break;
                        }
                        if (r.Name.Equals("FractionRenderOnly"))
                        {
                            flag18 = true;
                            break;
                        }
                        if (r.Name.Equals("OverflowCharacter"))
                        {
                            string str = Serializer.DeserializeString(r);
                            if ((str != null) && (str.Length > 0))
                            {
                                this.OverflowCharacter = str[0];
                            }
                        }
                        break;

                    case XmlNodeType.Text:
                        if (flag)
                        {
                            // XmlConvert parsing is culture-independent and matches the invariant
                            // text Serialize writes.
                            this.DecimalPlaces = XmlConvert.ToInt32(r.Value);
                            break;
                        }
                        if (flag2)
                        {
                            // Lowercasing is needed because XmlConvert.ToBoolean accepts only
                            // lowercase "true"/"false" (or 1/0), while Serialize writes
                            // "True"/"False".
                            this.FixedPoint = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        }
                        if (flag3)
                        {
                            this.LeadingZero = (LeadingZero) Serializer.DeserializeEnumValue(r.Value, typeof(LeadingZero));
                            break;
                        }
                        if (flag4)
                        {
                            // An out-of-safe-range value makes the setter throw, and the exception
                            // leaves Deserialize.
                            this.MaximumValue = XmlConvert.ToDouble(r.Value);
                            break;
                        }
                        if (flag5)
                        {
                            this.MinimumValue = XmlConvert.ToDouble(r.Value);
                            break;
                        }
                        if (flag6)
                        {
                            this.NegativeFormat = (NegativeFormat)Serializer.DeserializeEnumValue(r.Value, typeof(NegativeFormat));
                            break;
                        }
                        if (flag7)
                        {
                            this.NegativeRed = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        }
                        if (flag8)
                        {
                            this.ShowSeparator = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        }
                        if (flag9)
                        {
                            this.SpinButton = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        }
                        if (flag10)
                        {
                            this.SpinIntegerIncrement = XmlConvert.ToSingle(r.Value);
                            break;
                        }
                        if (flag11)
                        {
                            this.SpinDecimalIncrement = XmlConvert.ToSingle(r.Value);
                            break;
                        }
                        if (flag13)
                        {
                            this._allowUserFormulas = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        }
                        if (flag12)
                        {
                            this.SpinWrap = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        }
                        if (flag14)
                        {
                            this.OverflowCharacter = r.Value[0];
                            break;
                        }
                        if (flag15)
                        {
                            // Setting FractionMode triggers UpdateFormatter. FractionRenderOnly,
                            // written later, triggers it again with the final pair of values.
                            this.FractionMode = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        }
                        if (flag16)
                        {
                            this.FractionDenominatorDigits = XmlConvert.ToInt32(r.Value);
                            break;
                        }
                        if (flag17)
                        {
                            this.FractionDenominatorPrecision = (FractionDenominatorPrecision)Serializer.DeserializeEnumValue(r.Value, typeof(FractionDenominatorPrecision));
                            break;
                        }
                        if (flag19)
                        {
                            this.FractionConvertWholeNumbers = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            break;
                        }
                        if (flag18)
                        {
                            this.FractionRenderOnly = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        break;

                    // Clears the flag of the element being closed, so later text nodes are not
                    // applied to it.
                    case XmlNodeType.EndElement:
                        if (flag && r.Name.Equals("DecimalPlaces"))
                        {
                            flag = false;
                            break;
                        }
                        if (flag2 && r.Name.Equals("FixedPoint"))
                        {
                            flag2 = false;
                            break;
                        }
                        if (flag3 && r.Name.Equals("LeadingZero"))
                        {
                            flag3 = false;
                            break;
                        }
                        if (flag4 && r.Name.Equals("MaximumValue"))
                        {
                            flag4 = false;
                            break;
                        }
                        if (flag5 && r.Name.Equals("MinimumValue"))
                        {
                            flag5 = false;
                            break;
                        }
                        if (flag6 && r.Name.Equals("NegativeFormat"))
                        {
                            flag6 = false;
                            break;
                        }
                        if (flag7 && r.Name.Equals("NegativeRed"))
                        {
                            flag7 = false;
                            break;
                        }
                        if (flag8 && r.Name.Equals("ShowSeparator"))
                        {
                            flag8 = false;
                            break;
                        }
                        if (flag9 && r.Name.Equals("SpinButton"))
                        {
                            flag9 = false;
                            break;
                        }
                        if (flag10 && r.Name.Equals("SpinIntegerIncrement"))
                        {
                            flag10 = false;
                            break;
                        }
                        if (flag14 && r.Name.Equals("OverflowCharacter"))
                        {
                            flag14 = false;
                            break;
                        }
                        if (flag15 && r.Name.Equals("FractionMode"))
                        {
                            flag15 = false;
                            break;
                        }
                        if (flag16 && r.Name.Equals("FractionDenominatorDigits"))
                        {
                            flag16 = false;
                            break;
                        }
                        if (flag17 && r.Name.Equals("FractionDenominatorPrecision"))
                        {
                            flag17 = false;
                            break;
                        }
                        if (flag19 && r.Name.Equals("FractionConvertWholeNumbers"))
                        {
                            flag19 = false;
                            break;
                        }
                        if (flag18 && r.Name.Equals("FractionRenderOnly"))
                        {
                            flag18 = false;
                            break;
                        }
                        if (flag11 && r.Name.Equals("SpinDecimalIncrement"))
                        {
                            flag11 = false;
                            break;
                        }
                        if (flag13 && r.Name.Equals("AllowUserFormulas"))
                        {
                            flag13 = false;
                            break;
                        }
                        if (flag12 && r.Name.Equals("SpinWrap"))
                        {
                            // Ends reading right after SpinWrap, the last element Serialize
                            // writes, leaving the reader positioned there.
                            return true;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Null, DBNull and the empty string always pass. A string starting with '=' passes when
        /// formulas are allowed. Other values must convert to a double within
        /// MinimumValue..MaximumValue, inclusive, unless painting is in progress.
        /// </summary>
        public override bool IsValid(object value)
        {
            if ((value == null) || (value == DBNull.Value) || ((value is string) && (((string)value).Length == 0)))
            {
                return true;
            }
            double num;
            string str = value as string;
            if (str != null)
            {
                if (AllowUserFormulas && str[0] == '=')
                    return true;

                // Strings are parsed with the invariant culture and NumberStyles.Any. Text that
                // does not parse is accepted only in fraction mode, with no range check.
                if (!double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out num))
                    return FractionMode;
            }
            else
            {
                // Calc errors from either calc engine are never valid values here.
                if (value is GrapeCity.CalcEngine.CalcError || value is FarPoint.CalcEngine.CalcError)
                    return false;

                // Any conversion failure (bad cast, format or overflow) becomes an
                // ArgumentException and is handled like a string that does not parse.
                try
                {
                    try
                    {
                        num = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    // for non numeric data types
                    return FractionMode;
                }
            }
            if (_fcInternal)
            {
                return true;
            }
            // Both ends are inclusive. For example, with the default range, 9999999.99 passes and
            // 10000000 fails.
            if ((this.minVal <= num) && (num <= this.maxVal))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// In full fraction mode the editor is given the fraction text rather than the number,
        /// because there is no mask formatter to display it.
        /// </summary>
        public override void SetEditorValue(object value)
        {
            if (this.FractionMode && !this.FractionRenderOnly)
            {
                value = Format(value);
            }
            base.SetEditorValue(value);
        }

        /// <summary>
        /// When a spin button is drawn outside touch mode, its width is taken off the available
        /// size before the base measures, and added back afterwards. The scroll bar width is scaled
        /// by zoom and by 96 over the current DPI; for example, a width of 17 at 144 DPI and zoom 1
        /// gives 11.
        /// </summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            if ((basebuttonTop == true) && (calculatorTouchMode == false) && appearance.DrawSecondaryButton)
            {
                size.Width -= (int)(SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / DPIUtils.CurrentDPI.Width);
            }
            Size preferredSize = base.GetPreferredSize(g, size, appearance, value, zoomFactor);
            if ((basebuttonTop == true) && (calculatorTouchMode == false) && appearance.DrawSecondaryButton)
            {
                preferredSize.Width += (int)(SystemInformation.VerticalScrollBarWidth * zoomFactor * 96 / DPIUtils.CurrentDPI.Width);
            }
            return preferredSize;
        }
        /// <summary>
        /// Reads "whole numerator/denominator", a bare fraction, an integer or a decimal. A sign or
        /// surrounding parentheses make the result negative. isConvertSuccesful reports whether the
        /// text could be read, and 0 is returned when it cannot.
        /// </summary>
        internal static double ParseFractionText(string numericValue, out bool isConvertSuccesful)
        {
            isConvertSuccesful = true;
            bool isNegative = false;
            int initialLength = 0;
            char[] trimChars = new char[] { '(', ')' };
            if (numericValue == null)
            {
                isConvertSuccesful = false;
                return 0;
            }
            initialLength = numericValue.Length;
            // Negativity is detected by a change in length after removing parentheses and the
            // culture's negative sign. Both "-1/2" and "(1/2)" give -0.5, and "(-1/2)" is also
            // just negative once.
            numericValue = numericValue.Trim(trimChars);
            numericValue = numericValue.Replace(NumberFormatInfo.CurrentInfo.NegativeSign, "");
            if ((initialLength != numericValue.Length))
            {
                isNegative = true;
            }

            numericValue = numericValue.Trim(new char[] { ' ' });
            double tempDecimalValue;
            // Text containing the culture's decimal separator is parsed as a plain decimal with
            // the current culture, and the sign is applied afterwards.
            if ((numericValue.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)))
            {
                if (double.TryParse(numericValue, out tempDecimalValue))
                {
                    if (!isNegative)
                    {
                        return tempDecimalValue;
                    }
                    else
                    {
                        return -(tempDecimalValue);
                    }
                }
                else
                {
                    isConvertSuccesful = false;
                    return 0;
                }
            }


            int valueToConvert = 0;
            string[] fraction;
            char fractionChar = '/';
            char whiteSpace = ' ';

            // Runs of spaces are collapsed first. For example, "1  2 / 3" becomes "1 2 / 3", which
            // splits into four parts; parts after the first are joined into "2/3", giving 1 + 2/3.
            if (numericValue.LastIndexOf(" ") > -1)
            {
                do
                {
                    numericValue = numericValue.Replace("  ", " ");
                }
                while (numericValue.IndexOf("  ") >= 0);

                string[] wholeAndFrac = numericValue.Split(whiteSpace);
                if (wholeAndFrac.Length == 2)
                {
                    isConvertSuccesful = int.TryParse(wholeAndFrac[0], out valueToConvert);
                    if (!isConvertSuccesful) return 0;
                    fraction = wholeAndFrac[1].Split(fractionChar);
                }
                else if (wholeAndFrac.Length > 2)
                {
                    isConvertSuccesful = int.TryParse(wholeAndFrac[0], out valueToConvert);
                    if (!isConvertSuccesful) return 0;
                    string fracString = string.Empty;
                    for (int i = 1; i < wholeAndFrac.Length; i++)
                    {
                        fracString += wholeAndFrac[i];

                    }
                    do
                    {
                        fracString = fracString.Replace(" ", "");
                    }
                    while (fracString.IndexOf(" ") >= 0);
                    fraction = fracString.Split(fractionChar);
                }
                else
                {
                    fraction = numericValue.Split(fractionChar);
                }
            }
            else
            {
                fraction = numericValue.Split(fractionChar);
            }
            // With exactly one '/', the value is whole + numerator/denominator. For example, "-1
            // 3/4" gives 1 + 0.75, negated to -1.75. A zero denominator gives an infinite result
            // under double division.
            int length = fraction.Length;
            if (length == 2)
            {
                double actualValue = 0;
                double numerator;
                isConvertSuccesful = double.TryParse(fraction[0], out numerator);
                if (!isConvertSuccesful)
                    return actualValue;

                double denominator;

                isConvertSuccesful = double.TryParse(fraction[1], out denominator);
                if (!isConvertSuccesful)
                    return actualValue;

                actualValue = valueToConvert + ((numerator / denominator));
                actualValue = isNegative ? -actualValue : actualValue;
                return actualValue;
            }
            else
            {
                // Without any '/', the text must be an integer, such as "7", read with the
                // invariant culture.
                if (!numericValue.Contains("/"))
                {
                    isConvertSuccesful = int.TryParse(fraction[0], NumberStyles.Any, CultureInfo.InvariantCulture, out valueToConvert);
                    if (!isConvertSuccesful)
                        return 0;
                }
                return isNegative ? -(double)valueToConvert : valueToConvert;
            }
        }

        /// <summary>
        /// Returns the value itself when it is already valid. Otherwise, with an editor formatter
        /// available, it clamps the formatted number to MinimumValue..MaximumValue and places the
        /// result in fixedValue. Any exception ends with false and a null fixedValue.
        /// </summary>
        internal override bool CoerceToValidValue(object value, out object fixedValue)
        {
            if (this.IsValid(value))
            {
                fixedValue = value;
                return true;
            }
            fixedValue = null;
            if ((this.Editor == null) || (this.Editor.Formatter == null))
            {
                return false;
            }
            try
            {
                double num2;
                // The value is sent through the editor's formatter so the clamp works on the
                // number the editor would actually show.
                object text = this.Editor.Formatter.FromFormattedString(this.Editor.Formatter.ToFormattedString(value));
                if (!double.TryParse(text.ToString(), out num2))
                {
                    return false;
                }
                if (num2 < this.minVal)
                {
                    fixedValue = this.minVal;
                }
                else if (num2 > this.maxVal)
                {
                    fixedValue = this.maxVal;
                }
                else
                {
                    fixedValue = num2;
                }


                // The clamped value is formatted again, because rounding to the formatter's
                // decimal digits can push it back outside the range.
                text = this.Editor.Formatter.FromFormattedString(this.Editor.Formatter.ToFormattedString(fixedValue));
                
                double number;
                if (!double.TryParse(text.ToString(), out number))
                {
                    return false;
                }
                // Rounding went out of range, so the clamped value is scaled by 10 to the power of
                // the decimal digit count, rounded toward the range, and scaled back. For example,
                // with max 9.999 and 2 digits, the formatted value is 10.00 > max; 999.9 truncates
                // to 999, giving 9.99. With min 0.001, 0.00 < min; 0.1 is rounded up to 1, giving
                // 0.01.
                if ((number < this.minVal || number > this.maxVal))
                {
                    double lastValue = number;
                    int decimalDigits = this.Editor.Formatter.RegionSettings.NumberDecimalDigits;
                    number = (double)fixedValue;
                    
                    double num8 = Math.Pow(10.0, Math.Abs((double)decimalDigits));
                    
                    // A digit count large enough to overflow Math.Pow to infinity cannot be
                    // scaled, so coercion gives up.
                    if (double.IsNaN(num8) || double.IsPositiveInfinity(num8) || double.IsNegativeInfinity(num8))
                    {
                        return false;
                    }

                    if (decimalDigits < 0)
                    {
                        number /= num8;
                    }
                    else
                    {
                        number *= num8;
                    }
                    if (lastValue > this.maxVal)
                    {
                        if (number < 0.0)
                        {
                            number = Math.Floor(number);
                        }
                        else
                        {
                            number = Math.Truncate(number);
                        }
                    }
                    else if (number < 0.0)
                    {
                        number = Math.Truncate(number);
                    }
                    else
                    {
                        number = Math.Ceiling(number);
                    }
                    
                    if (decimalDigits < 0)
                    {
                        number *= num8;
                    }
                    else
                    {
                        number /= num8;
                    }

                }
                fixedValue = number;
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// In fraction mode the value is painted as fraction text, and negative numbers are painted
        /// red when NegativeRed is set and conditional formatting supplies no fore color. The
        /// finally block restores the caller's appearance and clears _fcInternal even if painting
        /// throws.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            object value2 = value;
            bool hasForeColor = appearance.IsFontDirty;
            Color foreColor = appearance.ForeColor;
            if (this.FractionMode && value != null)
            {
                if (IsNumeric(value))
                {
                    Color c = foreColor;
                    bool usedForeColor = Spread.ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, value, ref c);

                    if (!usedForeColor)
                    {
                        double doubleValue = Convert.ToDouble(value);
                        if (doubleValue < 0 && NegativeRed == true)
                        {
                            appearance.ForeColor = Color.Red;
                            appearance.IsFontDirty = true;
                        }
                    }
                }
                value2 = GetFractionValue(value);
            }
            try
            {
                // The painted value may be fraction text or out of range, and this flag keeps
                // IsValid from rejecting it during the base paint.
                _fcInternal = true;
                base.PaintCell(g, r, appearance, value2, isSelected, isLocked, zoomFactor);
            }
            finally
            {
                _fcInternal = false;
                appearance.IsFontDirty = hasForeColor;
                appearance.ForeColor = foreColor;
            }
        }

        /// <summary>
        /// Converts a number, or text holding one, into fraction text. The denominator comes from
        /// FractionDenominatorPrecision; Custom and Auto then refine it by continued fractions. The
        /// negative form follows NegativeFormat. Numbers outside MinimumValue..MaximumValue give
        /// null.
        /// </summary>
        private string GetFractionValue(object number)
        {
            long denominator = 100;
            int customIndex = 0;
            bool reduceFrac = true;
            bool isNegative = false;
            double inputNumber;
            double alwaysPositiveRemainder;
            string numberToString;
            int digitCount;
            double alwaysPositiveFractValue;
            char[] fractionChar;
            char[] denomChar;
            if (IsNumeric(number))
            {
                digitCount = 0;
                numberToString = number.ToString();
                alwaysPositiveFractValue = Convert.ToDouble(number);
                if (alwaysPositiveFractValue < MinimumValue || alwaysPositiveFractValue > MaximumValue)
                {
                    return null;
                }
                if (alwaysPositiveFractValue < 0)
                {
                    isNegative = true;
                }

                number = Math.Abs((double)alwaysPositiveFractValue);
                // digitCount is the count of characters after the culture's decimal separator in
                // ToString, so 0.125 gives 3.
                if (numberToString.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                {
                    digitCount = numberToString.Length - (numberToString.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + 1);
                }
                fractionChar = new char[] { '/' };
                denomChar = new char[] { '?' };

                switch (this.FractionDenominatorPrecision)
                {
                    case FractionDenominatorPrecision.Custom:
                        {
                            string[] denominatorArray = this._fractCustomFormat.Split(fractionChar);
                            if (denominatorArray.Length != 2)
                            {
                                break;
                            }
                            string[] numeratorArray = denominatorArray[1].Split(denomChar);
                            
                            // "???" split on '?' yields four empty parts, so the default custom
                            // format gives denominator 10^3 = 1000 and turns off reduction.
                            if (numeratorArray.Length >= 2)
                            {
                                denominator = (long)Math.Pow(10, numeratorArray.Length - 1);
                                customIndex = numeratorArray.Length;
                                reduceFrac = false;
                            }
                            break;
                        }
                    case FractionDenominatorPrecision.Halves:
                        denominator = 2;
                        break;

                    case FractionDenominatorPrecision.Quarters:
                        denominator = 4;
                        break;

                    case FractionDenominatorPrecision.Eighths:
                        denominator = 8;
                        break;

                    case FractionDenominatorPrecision.Sixteenths:
                        denominator = 16;
                        break;

                    case FractionDenominatorPrecision.ThirtySeconds:
                        denominator = 32;
                        break;

                    case FractionDenominatorPrecision.SixtyFourths:
                        denominator = 64;
                        break;

                    case FractionDenominatorPrecision.Tenths:
                        denominator = 10;
                        break;

                    case FractionDenominatorPrecision.Hundredths:
                        denominator = 100;
                        break;

                    case FractionDenominatorPrecision.Thousandths:
                        denominator = 1000;
                        break;

                    // Auto uses a power of ten capped by FractionDenominatorDigits. For example,
                    // 0.125 with 3 digits starts at 1000 with a numerator of 125.
                    default:
                        denominator = (long)Math.Pow(10, Math.Min(digitCount, FractionDenominatorDigits));
                        reduceFrac = false;
                        break;
                }
            }
            else
            {
                // Non-numeric input is text. If it parses to 0 the result is "0", out of range
                // gives null, unreadable text or null gives an empty string, and anything else is
                // returned unchanged.
                bool isParsed = true;
                double parsedValue = number != null ? ParseFractionText(number.ToString(), out isParsed) : 0d;
                if (isParsed)
                {
                    if (number != null && parsedValue == 0d)
                    {
                        return "0";
                    }
                    if (parsedValue < MinimumValue || parsedValue > MaximumValue)
                    {
                        return null;
                    }
                    if (number == null)
                    {
                        return string.Empty;
                    }
                    return number.ToString();
                }
                return string.Empty;
            }
            
            try
            {
                inputNumber = Convert.ToDouble(number);
            }
            catch
            {
                double.TryParse(number.ToString(), out inputNumber);                
            }
            // number is already the absolute value, so the cast truncates toward zero and
            // integralValue is never negative here. The sign is kept in isNegative.
            long integralValue = (long)inputNumber;
            alwaysPositiveRemainder = Math.Abs(inputNumber - integralValue);
            // Formatting with "0" rounds the scaled remainder. For example, 2.75 at Quarters gives
            // 4 × 0.75 = 3, and 0.3 at Eighths gives 2.4, rounded to 2.
            string temp = (denominator * alwaysPositiveRemainder).ToString("0");
            long numerator = Convert.ToInt64(temp);
            // Custom and Auto replace the power-of-ten guess with a continued-fraction
            // approximation. With FractionConvertWholeNumbers the whole value is approximated, so
            // the result becomes an improper fraction.
            if (this.FractionDenominatorPrecision == FractionDenominatorPrecision.Custom || this.FractionDenominatorPrecision == FractionDenominatorPrecision.Auto)
            {
                int partialLimit = 15;
                double adjustedFract = (double)(inputNumber - integralValue);
                if (FractionConvertWholeNumbers)
                {
                    adjustedFract = inputNumber;
                    integralValue = 0;
                }
                // Custom always uses the bounded search, with a limit of the denominator minus 1.
                // Auto uses it only when the power-of-ten denominator has more digits than
                // FractionDenominatorDigits. For example, 0.125 with 1000 (four digits) against 3
                // gives 1/8; 0.5 with 10 uses bestRationalApproximation and gives 1/2.
                if (this.FractionDenominatorPrecision == FractionDenominatorPrecision.Custom || (this.FractionDenominatorPrecision == FractionDenominatorPrecision.Auto && denominator.ToString().Length > this.FractionDenominatorDigits && alwaysPositiveRemainder != 0.0))
                {
                    GerPartialFrac(adjustedFract, denominator - 1, ref numerator, ref denominator);
                }
                else
                {
                    bestRationalApproximation(adjustedFract, partialLimit, ref numerator, ref denominator);
                }
            }

            // Rounding up to a full unit carries into the whole part. For example, 2.99 at Halves
            // rounds to 2/2 and shows "3".
            if (numerator == denominator)
            {
                numerator = 0;
                integralValue++;
            }
            
            if (numerator != 0 || FractionConvertWholeNumbers)
            {
                if (this.FractionDenominatorPrecision != FractionDenominatorPrecision.Custom && this.FractionDenominatorPrecision != FractionDenominatorPrecision.Auto)
                {
                
                    // Euclid's algorithm leaves the greatest common divisor in a. For 4 and 3:
                    // (4,3) becomes (3,1), then (1,0), so the divisor is 1.
                    long m;

                    long a = denominator;
                    long b = numerator;

                    // This gives GCD, based on the Euclid's algorithm where GCD between two numbers a and b
                    // can be set recursively by setting a = b, b = a % b.
                    // Once b is 0, GCD is a.
                    if (b != 0)
                    {
                        do
                        {
                            m = a % b;
                            a = b;
                            b = m;
                        }
                        while (m != 0);
                    }


                    if (!reduceFrac)
                    {
                        numerator = numerator / a;
                        denominator = denominator / a;
                    }
                    
                    // For fixed denominators the whole part moves into the numerator. For example,
                    // 2 3/4 becomes 2 × 4 + 3 = 11, giving "11/4".
                    if (FractionConvertWholeNumbers)
                    {
                        numerator = Math.Abs(integralValue) * denominator + numerator;
                        integralValue = 0;
                    }
                }
                
                // The sign is shown only through the negative format, so a negative numerator from
                // the approximation is made positive.
                if (integralValue < 0 || numerator < 0)
                {
                    numerator = Math.Abs(numerator);
                }
                // For example, -1.5 at Halves gives "-1 1/2" with NegativeSignBefore and "(1 1/2)"
                // with Parentheses, using the culture's negative sign.
                if (isNegative)
                {
                    if (integralValue != 0 || numerator != 0)
                    {
                        string result = null;
                        switch (GetNegativeFormatValue())
                        {
                            case NegativeFormat.Parentheses:
                                result = "(" + (integralValue == 0 ? "" : integralValue.ToString()) + (numerator == 0 ? "" : " " + numerator.ToString() + "/" + denominator.ToString()) + ")";
                                break;
                            case NegativeFormat.NegativeSignBefore:
                                result = NumberFormatInfo.CurrentInfo.NegativeSign + (integralValue == 0 ? "" : integralValue.ToString()) + (numerator == 0 ? "" : " " + numerator.ToString() + "/" + denominator.ToString());
                                break;
                            case NegativeFormat.NegativeSignBeforeWithSpace:
                                result = NumberFormatInfo.CurrentInfo.NegativeSign + " " + (integralValue == 0 ? "" : integralValue.ToString()) + (numerator == 0 ? "" : " " + numerator.ToString() + "/" + denominator.ToString());
                                break;
                            case NegativeFormat.NegativeSignAfter:
                                result = (integralValue == 0 ? "" : integralValue.ToString()) + (numerator == 0 ? "" : " " + numerator.ToString() + "/" + denominator.ToString()) + NumberFormatInfo.CurrentInfo.NegativeSign;
                                break;
                            case NegativeFormat.NegativeSignAfterWithSpace:
                                result = (integralValue == 0 ? "" : integralValue.ToString()) + (numerator == 0 ? "" : " " + numerator.ToString() + "/" + denominator.ToString()) + " " + NumberFormatInfo.CurrentInfo.NegativeSign;
                                break;
                        }
                        return result;
                    }
                }
                // A numeric zero is shown as "0" rather than an empty string.
                if (IsNumeric(number))
                {
                    if (Convert.ToDouble(number) == 0)
                    {
                        return "0";
                    }
                }
                // The whole part and the fraction are separated by one space only when both are
                // present, for example "2 3/4", "3/4" or "2".
                return (integralValue == 0 ? "" : integralValue.ToString()) + (numerator == 0 ? "" : ((integralValue == 0 ? "" : " ")) + numerator.ToString() + "/" + denominator.ToString());
            }
            else
            {
                // No fractional part remains, so only the whole number is shown, in the chosen
                // negative form.
                if (isNegative)
                {
                    if (integralValue != 0 || numerator != 0)
                    {
                        string result = null;
                        switch (GetNegativeFormatValue())
                        {
                            case NegativeFormat.Parentheses:
                                result = "(" + integralValue.ToString() + ")";
                                break;
                            case NegativeFormat.NegativeSignBefore:
                                result = NumberFormatInfo.CurrentInfo.NegativeSign + integralValue.ToString();
                                break;
                            case NegativeFormat.NegativeSignBeforeWithSpace:
                                result = NumberFormatInfo.CurrentInfo.NegativeSign + " " + integralValue.ToString();
                                break;
                            case NegativeFormat.NegativeSignAfter:
                                result = integralValue.ToString() + NumberFormatInfo.CurrentInfo.NegativeSign;
                                break;
                            case NegativeFormat.NegativeSignAfterWithSpace:
                                result = integralValue.ToString() + " " + NumberFormatInfo.CurrentInfo.NegativeSign;
                                break;
                        }
                        return result;
                    }
                }
                return integralValue.ToString();
            }
       }
        /// <summary>
        /// Continued-fraction search for the best fraction with a denominator below
        /// denominatorLimit. It stops on an exact match, at the limit, or after 15 terms, and then
        /// picks the last convergent under the limit. For example, 0.333333 with limit 999 gives
        /// 1/3, because the next convergent's denominator (about 1000000) exceeds the limit. If 15
        /// terms are reached, the caller's numerator and denominator are left unchanged.
        /// </summary>
        private void GerPartialFrac(double toBeApproximated, long denominatorLimit, ref long numerator, ref long denominator)
        {
            double maxError = 0;
            int maxIterations = 15;
            long A = long.MaxValue;
            double x = toBeApproximated;
            long a = (long)Math.Floor(x);
            if (a > A)
            {
                return;
            }
            if (Math.Abs(a - toBeApproximated) < maxError)
            {
                numerator = a;
                denominator = 1;
                return;
            }
            // Standard convergent recurrence: each new term k gives a numerator of k × current +
            // previous, and likewise for denominators, starting from 1/0 and a/1.
            long previousNumerator = 1, previousDenominator = 0;
            long currentNumerator = a, currentDenominator = 1;
            long nextNumerator = 0, nextDenominator = 1;
            int n = 0;
            bool stop = false;
            do
            {
                ++n;
                double r = 1.0 / (x - a);
                long k = (long)Math.Floor(r);
                nextNumerator = k * currentNumerator + previousNumerator;
                nextDenominator = k * currentDenominator + previousDenominator;

                if (nextNumerator > A || nextDenominator > A)
                {
                    return;
                }
                double result = (double)nextNumerator / (double)nextDenominator;
                if (n < maxIterations && Math.Abs(result - toBeApproximated) > maxError && nextDenominator < denominatorLimit)
                {
                    previousNumerator = currentNumerator;
                    currentNumerator = nextNumerator;
                    previousDenominator = currentDenominator;
                    currentDenominator = nextDenominator;
                    a = k;
                    x = r;
                }
                else
                {
                    stop = true;
                }
            } while (!stop);

            if (n >= maxIterations)
            {
                return;
            }
            if (nextDenominator < denominatorLimit)
            {
                numerator = nextNumerator;
                denominator = nextDenominator;
            }
            else
            {
                numerator = currentNumerator;
                denominator = currentDenominator;
            }
        }

        /// <summary>
        /// Continued-fraction expansion of up to repeatCount terms. It stops once the leftover part
        /// is below 1e-6 or the convergent is within 1e-8. For example, 0.5 yields 0/1 and then
        /// 1/2, where the leftover reaches 0.
        /// </summary>
        private void bestRationalApproximation(double toBeApproximated, int repeatCount, ref long numerator, ref long denominator)
        {
            double maxError = 1E-6;
            double precision = 1E-8;

            double x = toBeApproximated;
            long a;
            long h2 = 1;
            long h1 = 0;
            long k2 = 0;
            long k1 = 1;
            
            for (int n = 0; n < repeatCount; ++n)
            {
                a = (int)x;

                x = x - a;
                numerator = h2 * a + h1;
                denominator = k2 * a + k1;

                h1 = h2;
                h2 = numerator;
                k1 = k2;
                k2 = denominator;

                if (x < maxError || Math.Abs(toBeApproximated - (numerator / denominator)) < precision)
                {
                    break;
                }
                
                x = 1.0 / x;
            }
        }

        /// <summary>
        /// Only double, decimal, float and int count as numeric. Other numeric types such as long,
        /// and numeric text, are handled as non-numeric by GetFractionValue and PaintCell.
        /// </summary>
        bool IsNumeric(object n)
        {
            if (n is double || n is decimal || n is float || n is int)
            {
                return true;
            }
            return false;
        }

        #region IReuseEditorControl Members

        /// <summary>
        /// Any GeneralEditor can be reused as this cell's editor control.
        /// </summary>
        public bool IsReusable(Control control)
        {
            return control is GeneralEditor;
        }

        /// <summary>
        /// Delegates to the shared reuse helper, passing this cell type and the parent control.
        /// </summary>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// The sub editor is created before the base initializes the reused control, and afterwards
        /// formula input is switched on or off to match AllowUserFormulas.
        /// </summary>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            CreateSpinEdit(appearance);
            base.InitializeEditorControl(control, appearance, zoomFactor);

            GeneralEditor g = control as GeneralEditor;
            if (g != null)
            {
                g.AllowFormulaInput = AllowUserFormulas;
            }
        }

        #endregion

    }
 
}
