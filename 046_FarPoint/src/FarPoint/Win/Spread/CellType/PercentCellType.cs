/*
 * Shows and edits numbers as percentages through a MaskFormatter of MaskType.Percent, and most
 * members read or change that shared formatter. Format properties such as the sign, separators,
 * decimal places, leading zero, positive and negative patterns and limits store a null or sentinel
 * value that falls back to RegionalSettings.DefaultSettings. Each writes the resolved value into
 * formatter.RegionSettings and then calls SetNewFormat, which rebuilds the mask from GetNewFormat
 * and pushes it into any live editor. Parse strips the percent sign and divides by 100, Format
 * parses strings before formatting, and IsValid checks numbers against minVal..maxVal. Settings
 * persist through ISerializable and through XML Serialize/Deserialize.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using FarPoint.Win;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.SuperEdit;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Percent cell type whose stored value is the fraction and whose display is the percentage.
    /// For example 0.125 is shown as 12.5 followed by the percent sign. Editing uses a
    /// GeneralEditor, either reused or created by the base class, with a calculator or touch
    /// numeric pad as sub editor.
    /// </summary>
    [Serializable]
    [FpDescription("PercentCellType")]
    public class PercentCellType: EditBaseCellType, ISerializable, IReuseEditorControl2, IReuseEditorControl
    {
        const string space = " ";
        const string currrernt = ".";
        const string decimalstr = ",";
        /// <summary>
        /// UseRegional here means the pattern index is read from the regional defaults each time
        /// GetNegativeFormatValue runs, not stored.
        /// </summary>
        PercentNegativeFormat nformat = PercentNegativeFormat.UseRegional;
        PercentPositiveFormat pformat = PercentPositiveFormat.UseRegional;
        /// <summary>
        /// Null means the regional percent sign is used. The PercentSign setter turns an empty
        /// string into null.
        /// </summary>
        string symbolstr;
        /// <summary>
        /// Written as PercentCellType_saveVersion. Readers treat version 0 as lacking the positive
        /// and negative format entries.
        /// </summary>
        const int saveVersion = 1;
        bool mshowSeparator;
        string decimalChar;
        string separatorChar;
        bool mfixedPoint;
        /// <summary>
        /// -1 means the regional PercentDecimalDigits applies. The DecimalPlaces setter accepts
        /// only -1 to 16.
        /// </summary>
        int mdecimalPlaces = -1;
        LeadingZero leadingZero;
        string calOkString;
        string calCancelString;
        /// <summary>
        /// Invariant-culture snapshot of the editor value, taken by the PositiveFormat setter
        /// before the mask changes. SetNewFormat prefers it when redrawing the editor, and it is
        /// cleared once the change is applied.
        /// </summary>
        string percentValue;
        /// <summary>
        /// True only while PaintCell runs. It makes IsValid accept any number regardless of minVal
        /// and maxVal, so out-of-range stored values still paint.
        /// </summary>
        bool inIsValid;

        /// <summary>
        /// Fifteen digit placeholders, with 9 for optional digits and 0 for forced ones.
        /// 999999999999999 equals AbsoluteMaximum (9.99999999999999e14), so the mask can hold the
        /// widest limit the range setters accept.
        /// </summary>
        string numberFmtString = "999999999999999";
        string leadZeroFmtString = "000000000000000";
        /// <summary>
        /// Default limits of plus or minus 9999999.99, applied to formatter.ManageInput and checked
        /// by IsValid and TryTruncateValue.
        /// </summary>
        double minVal = -9.99999999e6;
        double maxVal = 9.99999999e6;

        #region Constructor

        /// <summary>
        /// The formatter must exist before ApplyPositiveFormat and ApplyNegativeFormat run, because
        /// they write pattern indexes into formatter.RegionSettings. SetNewFormat then replaces the
        /// initial digits-only mask with the full mask, including sign and decimals.
        /// </summary>
        public PercentCellType()
        {
            calOkString = SpreadResources.ResourceStrings2.GetString("Calculator.OK");
            calCancelString = SpreadResources.ResourceStrings2.GetString("Calculator.Cancel");
            formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, numberFmtString);
            formatter.ManageInput.MinimumValue = minVal;
            formatter.ManageInput.MaximumValue = maxVal;
            this.enumeratedType = EnumeratedType.Percent;
            //takes current format into account
            ApplyPositiveFormat();
            ApplyNegativeFormat();
            SetNewFormat();
        }
        
        #endregion

        /// <summary>
        /// Copies settings field by field. The formatter is rebuilt rather than shared, so later
        /// changes to one instance do not reach the other. symbolstr is copied before
        /// GetPercentSignString so the new formatter gets the source's sign, not the regional one.
        /// </summary>
        public PercentCellType(PercentCellType srcCelltype)
        {
            StringTrim = srcCelltype.StringTrim;
            negativeRed = srcCelltype.negativeRed;
            spinButton = srcCelltype.spinButton;
            TextOrientation = srcCelltype.TextOrientation;
            TextRotationAngle = srcCelltype.TextRotationAngle;
            spinWrap = srcCelltype.spinWrap;
            spinIntegerIncrement = srcCelltype.spinIntegerIncrement;
            spinDecimalIncrement = srcCelltype.spinDecimalIncrement;
            BackgroundImage = srcCelltype.BackgroundImage;
            AcceptsArrowKeys = srcCelltype.AcceptsArrowKeys;
            enumeratedType = srcCelltype.enumeratedType;

            // clone subEditor if implements ICloneable interface
            if (srcCelltype.subEditor is ICloneable)
            {
                // A sub editor that can clone itself is duplicated. Otherwise subEditor stays
                // unset and CreateEditorsIfNeeded builds one when an editor is first requested.
                this.subEditor = (ISubEditor)((ICloneable)srcCelltype.subEditor).Clone();
                this.ownsSubEditor = false;
            }
            this.useTouchEditor = srcCelltype.useTouchEditor;
            this.customEditController = srcCelltype.customEditController;
            ReadOnly = srcCelltype.ReadOnly; 
            Static = srcCelltype.Static;

            calCancelString = srcCelltype.calCancelString;
            this.calOkString = srcCelltype.calOkString;
            this.NullDisplay = srcCelltype.NullDisplay; 
            this.overflowChar = srcCelltype.overflowChar;
            this.AutoCompleteMode = srcCelltype.AutoCompleteMode;
            this.AutoCompleteSource = srcCelltype.AutoCompleteSource;
            this.AutoCompleteCustomSource = srcCelltype.AutoCompleteCustomSource;
            this.EnableSubEditor = srcCelltype.EnableSubEditor;
            this.FocusPosition = srcCelltype.FocusPosition; 
            this.numberFmtString = srcCelltype.numberFmtString;
            this.leadZeroFmtString = srcCelltype.leadZeroFmtString;
            this.minVal = srcCelltype.minVal;
            this.maxVal = srcCelltype.maxVal;
            this.mshowSeparator = srcCelltype.mshowSeparator;
            this.decimalChar = srcCelltype.decimalChar;
            this.separatorChar = srcCelltype.separatorChar;
            this.mfixedPoint = srcCelltype.mfixedPoint;
            this.mdecimalPlaces = srcCelltype.mdecimalPlaces;
            this.nformat = srcCelltype.nformat;
            this.leadingZero = srcCelltype.leadingZero;

            this.pformat = srcCelltype.pformat;
            // The formatter starts from the plain digit mask with the copied limits and
            // separators. The Apply calls and SetNewFormat below then set the patterns and the
            // final mask.
            formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
            formatter.ManageInput.MinimumValue = minVal;
            formatter.ManageInput.MaximumValue = maxVal;
            formatter.RegionSettings.DecimalSeparator = decimalChar;
            formatter.RegionSettings.NumberGroupSeparator = separatorChar;
            formatter.RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
            formatter.RegionSettings.PercentDecimalDigits = GetDecimalPlacesValue();
            symbolstr = srcCelltype.symbolstr;
            formatter.RegionSettings.PercentSign = GetPercentSignString();

            this.enumeratedType = EnumeratedType.Percent; 
            //takes current format into account
            ApplyPositiveFormat();
            ApplyNegativeFormat();
            SetNewFormat();
        }

        /// <summary>
        /// Reads the entries written by GetObjectData. For version 0 data, both patterns default to
        /// PercentAfterWithSpace instead of being read.
        /// </summary>
        protected PercentCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("PercentCellType_saveVersion");
            this.numberFmtString = info.GetString("numberFmtString");
            this.leadZeroFmtString = info.GetString("leadZeroFmtString");
            this.minVal = info.GetDouble("minVal");
            this.maxVal = info.GetDouble("maxVal");
            this.mshowSeparator = info.GetBoolean("mshowSeparator");
            this.decimalChar = info.GetString("decimalChar");
            this.separatorChar = info.GetString("separatorChar");
            this.mfixedPoint = info.GetBoolean("mfixedPoint");
            this.mdecimalPlaces = info.GetInt32("mdecimalPlaces");
             
                if (version > 0)
                this.nformat = (PercentNegativeFormat)info.GetValue("mnegativeFormat", typeof(PercentNegativeFormat));
            else
                this.nformat = PercentNegativeFormat.PercentAfterWithSpace;
            this.leadingZero = (LeadingZero)info.GetValue("leadZero", typeof(LeadingZero));
            // Data without the calculator captions makes GetString throw. The catch then falls
            // back to the localized resource strings.
            try
            {

                this.calOkString = info.GetString("mcaloktext");
                this.calCancelString = info.GetString("mcalcanceltext");
            }
            catch
            {
                this.calOkString = SpreadResources.ResourceStrings2.GetString("Calculator.OK");
                this.calCancelString = SpreadResources.ResourceStrings2.GetString("Calculator.Cancel");
            }

            formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
            formatter.ManageInput.MinimumValue = minVal;
            formatter.ManageInput.MaximumValue = maxVal;
            formatter.RegionSettings.DecimalSeparator = decimalChar;
            formatter.RegionSettings.NumberGroupSeparator = separatorChar;
            formatter.RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
            formatter.RegionSettings.PercentDecimalDigits = GetDecimalPlacesValue();

            // Assigned through the property, so the sign reaches formatter.RegionSettings and the
            // mask is rebuilt. The decimal and group separators above are written into the
            // formatter directly.
            this.PercentSign = info.GetString("mpercentsign");
             
            if (version > 0)
                this.pformat = (PercentPositiveFormat)info.GetValue("mpositiveFormat", typeof(PercentPositiveFormat));
            else
                this.pformat = PercentPositiveFormat.PercentAfterWithSpace;

            this.enumeratedType = EnumeratedType.Percent; 
            // Runs after pformat and nformat are restored, so the rebuilt mask reflects the
            // deserialized patterns.
            ApplyPositiveFormat();
            ApplyNegativeFormat();
            SetNewFormat();
        }
          

        /// <summary>
        /// The key names must match those read by the serialization constructor. symbolstr is saved
        /// raw, so a null sign reloads as the regional sign.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // serialize the version, so we can handle pre-serializion changes
            info.AddValue("PercentCellType_saveVersion", saveVersion);
            info.AddValue("numberFmtString", this.numberFmtString);
            info.AddValue("leadZeroFmtString", this.leadZeroFmtString);
            info.AddValue("minVal", this.minVal);
            info.AddValue("maxVal", this.maxVal);
            info.AddValue("mshowSeparator", this.mshowSeparator);
            info.AddValue("decimalChar", this.decimalChar);
            info.AddValue("separatorChar", this.separatorChar);
            info.AddValue("mfixedPoint", this.mfixedPoint);
            info.AddValue("mdecimalPlaces", this.mdecimalPlaces);
            info.AddValue("mnegativeFormat", this.nformat);
            info.AddValue("leadZero", this.leadingZero);
            info.AddValue("mpercentsign", this.symbolstr);
            info.AddValue("mpositiveFormat", this.pformat);
            info.AddValue("mcaloktext", this.calOkString);
            info.AddValue("mcalcanceltext", this.calCancelString);
        }

        /// <summary>
        /// base.Clone may hand back this same instance, and then nothing is rebuilt. Otherwise the
        /// clone gets its own formatter built from the current mask, plus a copy of the region
        /// settings, so the two cell types do not share formatter state.
        /// </summary>
        public override object Clone()
        {
            PercentCellType clone = (PercentCellType)base.Clone();
            if (clone == this)
            {
                return this;
            }
            if (BackgroundImage != null)
            {
                clone.BackgroundImage = (Picture)BackgroundImage.Clone();
            }
            // GetNewFormat runs on this instance, but the clone's fields hold the same values, so
            // the mask matches. The clone's SetNewFormat below re-applies it and sets the limits.
            clone.formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, GetNewFormat());
            if (formatter != null)
            {
                clone.formatter.RegionSettings = (FarPoint.Win.SuperEdit.IRegionalSettings)formatter.RegionSettings.Clone();
            }
            clone.SetNewFormat();
            return clone;
        }

        /// <summary>
        /// Valid values come back unchanged with true. For other values, result is null unless an
        /// editor with a formatter exists. In that case the value is parsed, clamped to
        /// minVal..maxVal and adjusted so its formatted form stays in range, yet the method still
        /// returns false with result holding that number. Any exception inside also gives false,
        /// with result possibly already set.
        /// </summary>
        internal override bool TryTruncateValue(object value, out object result)
        {
            if (IsValid(value))
            {
                result = value;
                return true;
            }
            result = null;
            if (this.editor != null && this.editor.Formatter != null)
            {
                try
                {
                    double parsed;
                    string text;
                    // Strings are parsed as typed. Other values are first rendered by the editor's
                    // formatter so that both arrive as display text.
                    if (value is string)
                        text = value.ToString();
                    else
                        text = this.editor.Formatter.ToFormattedString(value);

                    // Text containing the sign is a percentage, so it is divided by 100. For
                    // example "150%" becomes 1.5, while "1.5" without a sign stays 1.5.
                    int signIndex = text.IndexOf(formatter.RegionSettings.PercentSign);
                    if (signIndex != -1)
                    {
                        text = text.Remove(signIndex, formatter.RegionSettings.PercentSign.Length);
                        parsed = double.Parse(text) / 100d;
                    }
                    else
                    {
                        parsed = double.Parse(text);
                    }

                    // Clamps to the configured limits. With the default maxVal, a parsed 12000000
                    // becomes 9999999.99.
                    if (parsed < minVal)
                        result = minVal;
                    else if (parsed > maxVal)
                        result = maxVal;
                    else
                        result = parsed;

                    // Formats the clamped value again and reads it back, because rounding to the
                    // displayed decimals can push it beyond a limit.
                    string formatted = this.editor.Formatter.ToFormattedString(result);
                    double shown;
                    int shownSignIndex = formatted.IndexOf(formatter.RegionSettings.PercentSign);
                    if (shownSignIndex != -1)
                    {
                        formatted = formatted.Remove(shownSignIndex, formatter.RegionSettings.PercentSign.Length);
                        shown = double.Parse(formatted) / 100d;
                    }
                    else
                    {
                        shown = double.Parse(formatted);
                    }

                    // The displayed value lies outside the range, so result is re-rounded toward
                    // the inside of the range at display precision. With digits 2, scale is 100
                    // and 0.123456 becomes 1234.56 after both multiplications, 1234 after
                    // Math.Truncate (when the overflow was above maxVal), and 0.1234 after both
                    // divisions, which shows as 12.34%.
                    if (shown < minVal || shown > maxVal)
                    {
                        double outOfRange = shown;
                        int digits = this.editor.Formatter.RegionSettings.PercentDecimalDigits;
                        shown = (double)result;
                        // A negative digit count uses the absolute value and swaps multiply and
                        // divide. An infinite or NaN scale from Math.Pow stops the adjustment with
                        // false.
                        double scale = Math.Pow(10d, Math.Abs((double)digits));
                        if (double.IsNaN(scale) || double.IsInfinity(scale))
                            return false;
                        if (digits < 0)
                            shown /= scale;
                        else
                            shown *= scale;
                        shown *= 100d;
                        // Overflow above maxVal rounds downward (Floor for negatives, Truncate for
                        // positives). Underflow below minVal rounds upward (Truncate for
                        // negatives, Ceiling for positives), so the value moves back into range.
                        if (outOfRange > maxVal)
                            shown = (shown < 0d) ? Math.Floor(shown) : Math.Truncate(shown);
                        else
                            shown = (shown < 0d) ? Math.Truncate(shown) : Math.Ceiling(shown);
                        shown /= 100d;
                        if (digits < 0)
                            shown *= scale;
                        else
                            shown /= scale;
                    }
                    result = shown;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // Always clears IgnoreThrowFormatException, including after an exception, so
                    // later formatting throws on bad input again.
                    if (formatter != null && formatter is FarPoint.Win.SuperEdit.MaskFormatter)
                    {
                        formatter.IgnoreThrowFormatException = false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets inIsValid around the base paint so IsValid skips the range check during drawing.
        /// The finally block restores it even when painting throws.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            try
            {
                inIsValid = true;
                base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
            }
            finally
            {
                inIsValid = false;
            }
        }

        #region Member
        /// <summary>
        /// Resolves the negative pattern, with UseRegional mapped to the regional index, and stores
        /// it as an int in formatter.RegionSettings. SetNewFormat then pushes the updated formatter
        /// into any live editor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void ApplyNegativeFormat()
        {
            int index = (int)this.GetNegativeFormatValue();
            if (formatter != null)
            {
                formatter.RegionSettings.PercentNegativePattern = index;
            }
            SetNewFormat();
        }

        /// <summary>
        /// Gets or sets the style of the negative value display.
        /// </summary>
        [DefaultValue(PercentNegativeFormat.UseRegional),
       FpDescription("PercentCellType.NegativeFormat")]
        public PercentNegativeFormat NegativeFormat
        {
            get
            {
                return this.nformat;
            }
            set
            {
                // Setting the same value does nothing, which avoids a needless mask rebuild and
                // editor refresh.
                if (nformat != value)
                {
                    nformat = value;
                    ApplyNegativeFormat();
                }
            }
        }

        /// <summary>
        /// Sets the text to use on the calculator's OK and Cancel buttons.
        /// </summary>
        [FpDescription("PercentCellType.SetCalculatorText"),
        Browsable(false)]
        public void SetCalculatorText(string okText, string cancelText)
        {
            // Takes effect only for a calculator created later. CreateEditorsIfNeeded passes these
            // strings only when it constructs a new CalculatorForm.
            this.calOkString = okText;
            this.calCancelString = cancelText;
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        protected PercentNegativeFormat GetNegativeFormatValue()
        {
            // A concrete pattern is returned as is. UseRegional is replaced by the regional
            // PercentNegativePattern cast to the enum, which assumes the enum values line up with
            // those indexes.
            if (nformat != PercentNegativeFormat.UseRegional)
            {
                return nformat;
            }
            return (PercentNegativeFormat)FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.PercentNegativePattern;
        }


        /// <summary>
        /// Same flow as ApplyNegativeFormat, but for PercentPositivePattern. It is also called by
        /// the PercentSign setter, so sign changes re-apply the positive pattern.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void ApplyPositiveFormat()
        {
            int index = (int)this.GetPositiveFormatValue();
            if (formatter != null)
                formatter.RegionSettings.PercentPositivePattern = index;
            this.SetNewFormat();
        }

        /// <summary>
        /// Gets or sets the style of the positive value display.
        /// </summary>
        [DefaultValueAttribute(PercentPositiveFormat.UseRegional),
        FpDescription("PercentCellType.PositiveFormat")]
        public PercentPositiveFormat PositiveFormat
        {
            get
            {
                return this.pformat;
            }
            set
            {
                if (pformat != value)
                {
                    // Captures the visible editor's value before the mask changes. SetNewFormat
                    // then redraws from this number rather than from text produced under the old
                    // pattern.
                    if (this.editor != null && this.editor.Visible)
                    {
                        percentValue = this.editor.Value == null ? null : Convert.ToString(this.editor.Value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    pformat = value;
                    ApplyPositiveFormat();
                    // Cleared after use so later SetNewFormat calls read the editor's own value
                    // again.
                    percentValue = null;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected PercentPositiveFormat GetPositiveFormatValue()
        {
            if (pformat != PercentPositiveFormat.UseRegional)
            {
                return pformat;
            }
            return (PercentPositiveFormat)FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.PercentPositivePattern;
        }

        [FpDescription("PercentCellType.PercentSign"),
        DefaultValue(null)]
        public string PercentSign
        {
            get
            {
                return this.symbolstr;
            }
            set
            {
                // An empty string is stored as null, meaning the regional sign. Serialize also
                // skips a null or empty sign, so both forms reload the same way.
                if (value != null && value.Length == 0)
                {
                    this.symbolstr = null;
                }
                else
                {
                    this.symbolstr = value;
                }
                // Creates the formatter if missing so the sign can be written even before any mask
                // exists.
                if (formatter == null)
                {
                    formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
                }
                formatter.RegionSettings.PercentSign = GetPercentSignString();
                ApplyPositiveFormat();
                SetNewFormat();
            }
        }

        protected string GetPercentSignString()
        {
            if (this.symbolstr != null)
            {
                return this.symbolstr;
            }

            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.PercentSign;
        }

        /// <summary>
        /// Gets or sets the use of leading zero digits.
        /// </summary>
        [DefaultValueAttribute(Spread.CellType.LeadingZero.UseRegional),
        FpDescription("PercentCellType.LeadingZero")]
        public LeadingZero LeadingZero
        {
            get
            {
                return this.leadingZero;
            }
            set
            {
                if (this.leadingZero != value)
                {
                    // Only changes the mask. The zero placeholders are chosen in GetNewFormat.
                    this.leadingZero = value;
                    SetNewFormat();
                }
            }
        }


        /// <summary>
        /// Gets or sets the integer increment value if SpinButton is enabled.
        /// </summary>
        [DefaultValueAttribute(1.0f),
        FpDescription("PercentCellType.SpinIntegerIncrement")]
        public float SpinIntegerIncrement
        {
            get
            {
                return this.spinIntegerIncrement;            
            }
            set
            {
                this.spinIntegerIncrement = value;
                // The value is stored and also pushed to a live editor, because the editor keeps
                // its own copy.
                if (this.editor != null)
                    this.editor.IntegerIncrement = this.spinIntegerIncrement;
            }
        }

        /// <summary>
        /// Gets or sets the real number increment value if SpinButton is enabled.
        /// </summary>
        [DefaultValueAttribute(0.1f),
        FpDescription("PercentCellType.SpinDecimalIncrement")]
        public float SpinDecimalIncrement
        {
            get
            {
                return this.spinDecimalIncrement;
            }
            set
            {
                this.spinDecimalIncrement = value;
                if (this.editor != null)
                    this.editor.DecimalIncrement = this.spinDecimalIncrement;
            }
        }

        /// <summary>
        /// Gets or sets whether to display buttons on the editor.
        /// </summary>
        [DefaultValueAttribute(false),
        FpDescription("PercentCellType.SpinButton")]
        public bool SpinButton
        {
            get
            {
                return this.spinButton;
            }
            set
            {
                this.spinButton = value;
                // A live editor switches between Spin and None at once. GetPreferredSize also
                // reserves width for the spin button when it is drawn.
                if (this.editor != null)
                    this.editor.ButtonStyle = this.spinButton ? ButtonStyle.Spin : ButtonStyle.None;
            }
        }

        /// <summary>
        /// Gets or sets whether to wrap the editor value when value reaches the maximum or minimum value.
        /// </summary>
        [DefaultValueAttribute(false),
        FpDescription("PercentCellType.SpinWrap")]
        public bool SpinWrap
        {
            get
            {
                return this.spinWrap;
            }
            set
            {
                this.spinWrap = value;
                if (this.editor != null)
                    editor.ButtonWrap = this.spinWrap;
            }
        }

        /// <summary>
        /// Builds the mask: optional group marker, 15 integer placeholders, optional decimals, and
        /// the percent marker. With ShowSeparator true, two decimal places, FixedPoint false and no
        /// leading zero, PercentAfter gives ",999999999999999.99%" and PercentBefore gives
        /// "%,999999999999999.99". Every pattern except PercentBefore puts the marker last.
        /// </summary>
        protected string GetNewFormat()
        {
            string tpformat;
            // Leading zeros apply when set explicitly to Yes, or when UseRegional and the regional
            // NumberLeadingZero is 1.
            bool hasleadingZero = (this.leadingZero == LeadingZero.Yes || (this.leadingZero == LeadingZero.UseRegional
                && FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.NumberLeadingZero == 1));
            int dp = GetDecimalPlacesValue();
            // FixedPoint uses '0', which forces trailing zeros, instead of '9'. Zero decimal
            // places leaves dstr null, and concatenating null adds nothing, so no decimal point
            // appears.
            string dstr = (dp == 0) ? null : ("." + new string(this.mfixedPoint ? '0' : '9', dp));
            string str = (hasleadingZero) ? this.leadZeroFmtString : numberFmtString;
            if (this.pformat == PercentPositiveFormat.PercentAfter)
            {
                tpformat = ((this.mshowSeparator) ? ("," + str) : str) + dstr + "%";
            }
            else if (this.pformat == PercentPositiveFormat.UseRegional)
            {
                tpformat = ((this.mshowSeparator) ? ("," + str) : str) + dstr + "%";
            }
            else if (this.pformat == PercentPositiveFormat.PercentBefore)
            {
                tpformat = "%" + ((this.mshowSeparator) ? ("," + str) : str) + dstr;
            }
            else
            {
                tpformat = ((this.mshowSeparator) ? ("," + str) : str) + dstr + "%";
            }
            return tpformat;
        }


        /// <summary>
        /// Central refresh called by nearly every setter. It re-parses the mask into the formatter,
        /// re-applies the limits, and pushes the formatter into a live editor. A visible editor
        /// holding a non-empty value is then redrawn from that number under the new mask.
        /// </summary>
        protected void SetNewFormat()
        {
            string np = GetNewFormat();
            if (formatter == null)
            {
                formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
            }
            else
            {
                // An existing formatter is updated in place, so formatter.RegionSettings set by
                // the callers survives. ParseFormatString must follow the FormatString assignment
                // for the new mask to take effect.
                formatter.MaskType = FarPoint.Win.SuperEdit.MaskType.Percent;
                formatter.FormatString = np;
                formatter.ParseFormatString();
            }

            formatter.ManageInput.MinimumValue = minVal;
            formatter.ManageInput.MaximumValue = maxVal;
            if (this.editor != null)
            {
                this.editor.Formatter = formatter;
                if ((this.editor.Value != null) && this.editor.Visible)
                {
                    if (!(this.editor.Value is string) || this.editor.Value.ToString().Length != 0)
                    {
                        if (percentValue != null)
                        {
                            this.editor.RefreshMaskFormat(Convert.ToDouble(percentValue, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else 
                        {
                            this.editor.RefreshMaskFormat(Convert.ToDouble(this.editor.Value, System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Resolves the -1 sentinel to the regional PercentDecimalDigits. Every other value is
        /// returned as stored.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        protected int GetDecimalPlacesValue()
        {
            if (mdecimalPlaces != -1)
            {
                return mdecimalPlaces;
            }
            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.PercentDecimalDigits;
        }

        /// <summary>
        /// Resolves a null decimalChar to the regional DecimalSeparator.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        protected string GetDecimalSeparatorString()
        {
            if (this.decimalChar != null)
            {
                return this.decimalChar;
            }
            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.DecimalSeparator;
        }

        /// <summary>
        /// Gets or sets a string separator between the integer and the decimal portions of the number.
        /// </summary>
        [FpDescription("PercentCellType.DecimalSeparator"),
       DefaultValue(null)]
        public string DecimalSeparator
        {
            get
            {
                return this.decimalChar;
            }
            set
            {
                // As with PercentSign, an empty string becomes null, which means the regional
                // separator.
                if (value != null && value.Length == 0)
                {
                    this.decimalChar = null;
                }
                else
                {
                    this.decimalChar = value;
                }
                if (formatter == null)
                {
                    formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
                }
                formatter.RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
                SetNewFormat();
            }
        }

        /// <summary>
        /// Gets or sets the number of decimal places to display.
        /// </summary>
        [FpDescription("PercentCellType.DecimalPlaces"),
        DefaultValue(-1)]
        public int DecimalPlaces
        {
            get
            {
                return mdecimalPlaces;
            }
            set
            {
                // Values outside -1 to 16 are silently ignored and leave the setting unchanged.
                // Both NumberDecimalDigits and PercentDecimalDigits are updated, because
                // TryTruncateValue reads PercentDecimalDigits from the editor's formatter.
                if (value >= -1 && value <= 16)
                {
                    mdecimalPlaces = value;
                    if (formatter == null)
                    {
                        formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
                    }
                    formatter.RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
                    formatter.RegionSettings.PercentDecimalDigits = GetDecimalPlacesValue();
                    SetNewFormat();
                }
            }
        }


        /// <summary>
        /// Gets or sets the display of negative values in red.
        /// </summary>
        [FpDescription("PercentCellType.NegativeRed"),
        DefaultValue(false)]

        public bool NegativeRed 
        { 
            get
            {
                return negativeRed; 
            }
            set
            {
                // Only the field is stored. The colour is applied where the base class paints.
                this.negativeRed = value;
            }
        }

        /// <summary>
        /// Gets or sets if the end of the number should end in zero.
        /// </summary>
        /// <remarks>The value should be set to 'True' for the end of the number to display zeroes if the number is not completed to the End.</remarks>
        [FpDescription("PercentCellType.FixedPoint"),
        DefaultValue(false)]
        public bool FixedPoint
        {
            get
            {
                return mfixedPoint;
            }
            set
            {
                // Changing FixedPoint swaps the decimal placeholders between '9' and '0' in the
                // mask.
                if (this.mfixedPoint != value)
                {
                    this.mfixedPoint = value;
                    SetNewFormat();
                }
            }
        }

        /// <summary>
        /// Widest accepted limit. It matches the 15-digit integer part of numberFmtString.
        /// </summary>
        internal static double AbsoluteMaximum { get { return 9.99999999999999e+14; } }
        internal static double AbsoluteMinimum { get { return -9.99999999999999e+14; } } 

        /// <summary>
        /// Gets or sets the maximum allowed value when spin button is visible.
        /// </summary>
        [FpDescription("PercentCellType.MaximumValue"),
        DefaultValue(9.99999999e6)]
        public double MaximumValue
        {
            get
            {
                return maxVal;
            }
            // Throws ArgumentOutOfRangeException beyond the absolute bounds. Otherwise the limit
            // is updated in the formatter and the live editor is redrawn, as in SetNewFormat, but
            // without rebuilding the mask.
            set
            {
                if (value < AbsoluteMinimum || value > AbsoluteMaximum)
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CellType.ValueOutOfRange"));
                this.maxVal = value;
                if (formatter == null)
                    formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
                formatter.ManageInput.MaximumValue = maxVal;

                if (this.editor != null)
                {
                    this.editor.Formatter = formatter;
                    if ((this.editor.Value != null) && this.editor.Visible)
                    {
                        if (!(this.editor.Value is string) || this.editor.Value.ToString().Length != 0)
                        {
                            if (percentValue != null)
                            {
                                this.editor.RefreshMaskFormat(Convert.ToDouble(percentValue, System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                this.editor.RefreshMaskFormat(Convert.ToDouble(this.editor.Value, System.Globalization.CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum allowed value when the spin button is visible.
        /// </summary>
        [FpDescription("PercentCellType.MinimumValue"),
        DefaultValue(-9.99999999e6)]
        public double MinimumValue
        {
            get
            {
                return minVal;
            }
            // Same flow as MaximumValue, but for the lower limit in ManageInput.MinimumValue.
            set
            {
                if (value < AbsoluteMinimum || value > AbsoluteMaximum)
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CellType.ValueOutOfRange"));
                this.minVal = value;
                if (formatter == null)
                    formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
                formatter.ManageInput.MinimumValue = minVal;
                if (this.editor != null)
                {
                    this.editor.Formatter = formatter;
                    if ((this.editor.Value != null) && this.editor.Visible)
                    {
                        if (!(this.editor.Value is string) || this.editor.Value.ToString().Length != 0)
                        {
                            if (percentValue != null)
                            {
                                this.editor.RefreshMaskFormat(Convert.ToDouble(percentValue, System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                this.editor.RefreshMaskFormat(Convert.ToDouble(this.editor.Value, System.Globalization.CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a null separatorChar to the regional NumberGroupSeparator.
        /// </summary>
        protected string GetSeparatorCharacter()
        {
            if (this.separatorChar != null)
            {
                return this.separatorChar;
            }
            return FarPoint.Win.SuperEdit.RegionalSettings.DefaultSettings.NumberGroupSeparator;
        }

        /// <summary>
        /// Gets or sets character separating thousands.
        /// </summary>
        [FpDescription("PercentCellType.Separator"),
        DefaultValue(null)]
        public string Separator
        {
            get
            {
                return this.separatorChar;
            }
            set
            {
                // An empty string becomes null, meaning the regional group separator.
                if (value != null && value.Length == 0)
                {
                    this.separatorChar = null;
                }
                else
                {
                    this.separatorChar = value;
                }
                if (formatter == null)
                {
                    formatter = new FarPoint.Win.SuperEdit.MaskFormatter(FarPoint.Win.SuperEdit.MaskType.Percent, this.numberFmtString);
                }
                formatter.RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
                SetNewFormat();
            }
        }

        /// <summary>
        /// Gets or sets whether to display the thousands separator.
        /// </summary>
        [FpDescription("PercentCellType.ShowSeparator"),
        DefaultValue(false)]
        public bool ShowSeparator
        {
            get
            {
                return this.mshowSeparator;
            }
            set
            {
                // Rebuilds the mask even when the value is unchanged. The ',' prefix in
                // GetNewFormat is what turns grouping on.
                this.mshowSeparator = value;
                SetNewFormat();
            }
        }

        /// <summary>
        ///  Transforms a string to get the value to set in a specific cell.
        /// </summary>
        /// <param name="s">One string to be transformed to be used as the display in a specific cell</param>
        /// <returns>The transformed object</returns>
        public override object Parse(string s)
        {
            // Removes only the first occurrence of the percent sign, then parses with the current
            // culture's number format. Only the decimal separator is overridden, by
            // DecimalSeparator. A null s throws NullReferenceException at IndexOf.
            bool status = false;
            double d = 0;

            int symbolIndex = s.IndexOf(formatter.RegionSettings.PercentSign);

            if (symbolIndex != -1)
            {
                s = s.Remove(symbolIndex, formatter.RegionSettings.PercentSign.Length);
            }
            System.Globalization.NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            if (this.DecimalSeparator != null)
                nfi.NumberDecimalSeparator = this.DecimalSeparator;
            // NumberStyles.Number accepts a leading or trailing sign, group separators and a
            // decimal point. For example "1,234.5%" in an English culture gives 1234.5, which
            // becomes 12.345.
            status = double.TryParse(s, System.Globalization.NumberStyles.Number, nfi, out d);

            if (status)
            {
                // Only input that carried the sign is scaled down. "25%" returns 0.25 while "25"
                // returns 25.
                if (symbolIndex!=-1)
                    d = d / 100;
                // Parsed numbers outside minVal..maxVal, like unparseable text, give null. During
                // PaintCell the range is not checked.
                if (IsValid(d))
                    return d;
            }

            return null;
        }

        /// <summary>
        /// Transforms a object to get the string to display in the specified cell.
        /// </summary>
        /// <param name="obj">Object to be transformed to a string</param>
        /// <returns>The transformed string</returns>
        public override string Format(object obj)
        {  
            // Strings are parsed first, so "50%" becomes 0.5 before formatting. Text that does not
            // parse becomes null.
            if (obj != null && obj is string)
            {
                obj = Parse((string)obj);
            }

            try
            {
                if (formatter != null && formatter is FarPoint.Win.SuperEdit.MaskFormatter)
                {
                    // Makes the formatter skip format exceptions while the base formats. The
                    // finally block restores throwing even if base.Format fails.
                    formatter.IgnoreThrowFormatException = true;
                }
                return base.Format(obj);
            }
            finally
            {
                if (formatter != null && formatter is FarPoint.Win.SuperEdit.MaskFormatter)
                {
                    formatter.IgnoreThrowFormatException = false;
                }
            }
        }

        public override System.Windows.Forms.Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            CreateEditorsIfNeeded(appearance);
            return base.GetEditorControl(appearance, zoomFactor);
        }

        /// <summary>
        /// Lazily creates the sub editor, at most once, while subEditor is null and EnableSubEditor
        /// is set, and marks it as owned by this cell type. Touch mode gets a NumericSubEditor,
        /// scaled by TouchDropDownScale with 0 meaning 1. Otherwise a calculator is created with
        /// the OK and Cancel captions.
        /// </summary>
        void CreateEditorsIfNeeded(Appearance appearance)
        {
            if (this.subEditor == null && this.EnableSubEditor)
            {
                this.ownsSubEditor = true;
                if (useTouchEditor)
                {
                    this.subEditor = new NumericSubEditor(appearance.VisualStyles);
                    ((NumericSubEditor)this.subEditor).ScaleFactor = appearance.TouchDropDownScale == 0.0f ? 1.0f : appearance.TouchDropDownScale;
                }
                else
                {
                    this.subEditor = new CalculatorForm(this.calOkString, this.calCancelString, appearance.VisualStyles);
                }

                if (useTouchEditor)
                {
                    // The touch control is scaled by ScaleDimensionX on both axes.
                    Control c = this.subEditor.GetSubEditorControl();
                    if (c != null)
                        c.Scale(new SizeF(appearance.ScaleDimensionX, appearance.ScaleDimensionX));
                }
            }
        }

        /// <summary>
        /// Measures the text without the spin button width, then adds the width back and makes the
        /// height at least the arrow height. The system metric is multiplied by zoom and divided by
        /// the DPI ratio to 96. For example, a reported 17 at zoom 1 and 96 DPI removes and re-adds
        /// 17 pixels.
        /// </summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            if ((this.spinButton && !useTouchEditor) && (appearance.DrawSecondaryButton))
            {
                size.Width -= (int)(System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * zoomFactor * 96f / DPIUtils.CurrentDPI.Width);
            }

            Size retSize = base.GetPreferredSize(g, size, appearance, value, zoomFactor);

            if ((this.spinButton && !useTouchEditor) && (appearance.DrawSecondaryButton))
            {
                retSize.Width += (int)(System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * zoomFactor * 96f / DPIUtils.CurrentDPI.Width);
                retSize.Height = (int)Math.Max(System.Windows.Forms.SystemInformation.VerticalScrollBarArrowHeight * zoomFactor * 96f / DPIUtils.CurrentDPI.Height,
                    retSize.Height);
            }
            return retSize;
        }

        /// <summary>
        /// Unsaved edits are read from the editor text through the formatter, or through Parse when
        /// there is no formatter. Any numeric result becomes a double, so an int 5 comes back as
        /// 5.0. Without unsaved edits, the editor's CurrentValue is returned as is. Null and
        /// empty-text results give null, as does a missing or disposed editor.
        /// </summary>
        public override object GetEditorValue()
        {
            string s = null;
            object o = null;
            if (this.editor != null && !this.editor.IsDisposed)
            {
                if (this.editor.HasUnsavedChanges())
                {
                    s = this.editor.Text;
                    if (s != null && s.Length != 0)
                    {
                        if (this.editor.Formatter != null)
                        {
                            o = this.editor.Formatter.FromFormattedString(s);
                        }
                        else
                        {
                            o = Parse(s);
                        }
                    }
                    if (o is int || o is double || o is decimal || o is float || o is long || o is byte || o is Single)
                    {
                        o = Convert.ToDouble(o);
                    }
                }
                else
                {
                    return this.editor.CurrentValue;
                }
            }
            if (o == null)
            {
                return null;
            }
            if (o.ToString().Length != 0)
            {
                return o;
            }
            return null;
        }

        public override void SetEditorValue(object value)
        {
            if (this.editor == null)
            {
                return;
            }

            // An invalid value is sent to TryTruncateValue. Whenever that call returns false,
            // value takes its out result, which is the clamped number or null.
            if (!IsValid(value))
            {
                object fixedValue = null;
                if (!TryTruncateValue(value, out fixedValue))
                    value = fixedValue;
            }
            // CurrentValue keeps the value before the conversions below, and GetEditorValue
            // returns it when nothing was edited.
            this.editor.CurrentValue = value;

            // Numbers become doubles and strings go through Parse. A string that does not parse
            // becomes null, which leaves the editor text empty.
            if (Calculator.IsNumeric(value))
                value = Convert.ToDouble(value);
            else if (value is string)
                value = Parse(value.ToString());
            if (value == null || value == DBNull.Value)
            {
                this.editor.Text = null;
            }

            
            string s = null;
            if (this.editor.Formatter != null && value != null)
            {
                string formattedValue = null;
                // A formatting exception leaves the editor text empty instead of propagating.
                try
                {
                    
                    formattedValue = this.editor.Formatter.ToFormattedString(value);
                }
                catch 
                {
                    s = string.Empty;
                }
                
                if (formattedValue != null)
                {
                    s = formattedValue;
                }
            }
            
            // Falls back to ToString only when the editor has no formatter.
            if (s == null && value != null && this.editor.Formatter == null)
            {
                s = value.ToString();
            }
            this.editor.Text = s;

        }

        /// <summary>
        /// Writes the settings as child elements, with numbers and booleans in invariant culture.
        /// The separators and sign are written only when non-empty, so a null setting reloads as
        /// regional. The calculator captions are not written.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            NumberFormatInfo num = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
            num.NumberDecimalDigits = 99;
            num.PercentDecimalDigits = 99;
            num.NumberGroupSeparator = String.Empty;
            base.Serialize(w);
            if ((decimalChar != null) && (decimalChar.Length > 0))
                Serializer.SerializeString(decimalChar, "DecimalSeparator", w);
            w.WriteElementString("DecimalPlaces", mdecimalPlaces.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("FixedPoint", mfixedPoint.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(leadingZero, "LeadingZero", w);
            w.WriteElementString("MaximumValue", maxVal.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("MinimumValue", this.minVal.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("NegativeRed", this.negativeRed.ToString(CultureInfo.InvariantCulture));
            if ((separatorChar != null) && (separatorChar.Length > 0))
                Serializer.SerializeString(separatorChar, "Separator", w);
            w.WriteElementString("ShowSeparator", mshowSeparator.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SpinButton", this.spinButton.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SpinIntegerIncrement", this.spinIntegerIncrement.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SpinDecimalIncrement", this.spinDecimalIncrement.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SpinWrap", this.spinWrap.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(pformat, "PositiveFormat", w);
            Serializer.SerializeEnum(nformat, "NegativeFormat", w);
            if ((symbolstr != null) && (symbolstr.Length > 0))
                Serializer.SerializeString(symbolstr, "PercentSign", w);
            return true;
        }
        /// <summary>
        /// Each recognized element raises a flag. The following text node is converted through the
        /// matching property setter, so formatter updates run, and the end element clears the flag.
        /// DecimalSeparator, Separator and PercentSign are read whole by
        /// Serializer.DeserializeString. An empty element returns right after the base data.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            bool decimalPlaces = false;
            bool fixedPoint = false;
            bool leadingZero = false;
            bool maximumValue = false;
            bool minimumValue = false;
            bool negativeformat = false;
            bool negativeRed = false;
            bool showseparator = false;
            bool spinButton = false;
            bool spinIntegerIncrement = false;
            bool spinDecimalIncrement = false;
            bool spinWrap = false;
            bool positiveformat = false;
            bool symbolFormat = false;
            base.Deserialize(r);
            if (r.IsEmptyElement)
                return true;
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("DecimalSeparator"))
                            this.DecimalSeparator = Serializer.DeserializeString(r);
                        else if (r.Name.Equals("DecimalPlaces"))
                            decimalPlaces = true;
                        else if (r.Name.Equals("FixedPoint"))
                            fixedPoint = true;
                        else if (r.Name.Equals("LeadingZero"))
                            leadingZero = true;
                        else if (r.Name.Equals("MaximumValue"))
                            maximumValue = true;
                        else if (r.Name.Equals("MinimumValue"))
                            minimumValue = true;
                        else if (r.Name.Equals("NegativeFormat"))
                            negativeformat = true;
                        else if (r.Name.Equals("NegativeRed"))
                            negativeRed = true;
                        else if (r.Name.Equals("Separator"))
                            this.Separator = Serializer.DeserializeString(r);
                        else if (r.Name.Equals("ShowSeparator"))
                            showseparator = true;
                        else if (r.Name.Equals("SpinButton"))
                            spinButton = true;
                        else if (r.Name.Equals("SpinIntegerIncrement"))
                            spinIntegerIncrement = true;
                        else if (r.Name.Equals("SpinDecimalIncrement"))
                            spinDecimalIncrement = true;
                        else if (r.Name.Equals("SpinWrap"))
                            spinWrap = true;
                        else if (r.Name.Equals("PositiveFormat"))
                            positiveformat = true;
                        else if (r.Name.Equals("PercentSign"))
                        {
                            symbolFormat = true;
                            this.PercentSign = Serializer.DeserializeString(r);
                        }
                        break;
                    case XmlNodeType.Text:
                        // Only the first raised flag in this chain is applied. This relies on
                        // elements not nesting, so each flag is cleared at its end element before
                        // the next begins.
                        if (decimalPlaces)
                            this.DecimalPlaces = XmlConvert.ToInt32(r.Value);
                        else if (fixedPoint)
                            this.FixedPoint = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (leadingZero)
                            this.LeadingZero = (LeadingZero)Serializer.DeserializeEnumValue(r.Value, typeof(LeadingZero));
                        else if (maximumValue)
                            this.MaximumValue = XmlConvert.ToDouble(r.Value);
                        else if (minimumValue)
                            this.MinimumValue = XmlConvert.ToDouble(r.Value);
                        else if (negativeformat)
                            this.NegativeFormat = (PercentNegativeFormat)Serializer.DeserializeEnumValue(r.Value, typeof(PercentNegativeFormat));
                        else if (negativeRed)
                            this.NegativeRed = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (showseparator)
                            this.ShowSeparator = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (spinButton)
                            this.SpinButton = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (spinIntegerIncrement)
                            this.SpinIntegerIncrement = XmlConvert.ToSingle(r.Value);
                        else if (spinDecimalIncrement)
                            this.SpinDecimalIncrement = XmlConvert.ToSingle(r.Value);
                        else if (spinWrap)
                            this.SpinWrap = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (positiveformat)
                            this.PositiveFormat = (PercentPositiveFormat)Serializer.DeserializeEnumValue(r.Value, typeof(PercentPositiveFormat));
                        break;
                    case XmlNodeType.EndElement:
                        if (decimalPlaces && r.Name.Equals("DecimalPlaces"))
                            decimalPlaces = false;
                        else if (fixedPoint && r.Name.Equals("FixedPoint"))
                            fixedPoint = false;
                        else if (leadingZero && r.Name.Equals("LeadingZero"))
                            leadingZero = false;
                        else if (maximumValue && r.Name.Equals("MaximumValue"))
                            maximumValue = false;
                        else if (minimumValue && r.Name.Equals("MinimumValue"))
                            minimumValue = false;
                        else if (negativeformat && r.Name.Equals("NegativeFormat"))
                            negativeformat = false;
                        else if (negativeRed && r.Name.Equals("NegativeRed"))
                            negativeRed = false;
                        else if (showseparator && r.Name.Equals("ShowSeparator"))
                            showseparator = false;
                        else if (spinButton && r.Name.Equals("SpinButton"))
                            spinButton = false;
                        else if (spinIntegerIncrement && r.Name.Equals("SpinIntegerIncrement"))
                            spinIntegerIncrement = false;
                        else if (spinDecimalIncrement && r.Name.Equals("SpinDecimalIncrement"))
                            spinDecimalIncrement = false;
                        else if (spinWrap && r.Name.Equals("SpinWrap"))
                            spinWrap = false;
                        else if (positiveformat && r.Name.Equals("PositiveFormat"))
                            positiveformat = false;
                        else if (symbolFormat && r.Name.Equals("PercentSign"))
                            return true;
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// Verifies if the value is valid for the content type used by a specified cell.
        /// </summary>
        /// <param name="value">Value to be checked</param>
        /// <returns>bool If true, value is valid</returns>
        public override bool IsValid(object value)
        {
            // Null, DBNull and the empty string count as valid empty cells.
            if (value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0))
            {
                return true;
            }
            double d;
            if (value is string)
            {
                // Strings must parse through Parse to a double. Parse already rejects out-of-range
                // numbers outside painting.
                try
                {
                    object ret = Parse((string)value);
                    if (ret is double)
                    {
                       d = (double)ret;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                try
                {
                    // Non-strings are converted in invariant culture. Types that cannot convert
                    // make the value invalid.
                    d = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    return false;
                }
            }
            if (inIsValid)
                return true;
            if ((this.minVal <= d) && (d <= maxVal))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region IReuseEditorControl2 Members

        /// <summary>
        /// Determines if the control can be reused for a different cell.
        /// </summary>
        /// <param name="control">The control to be used by the cell being painted.</param>
        /// <returns>True if the control can be used, false if a new control needs to be created.</returns>
        public bool IsReusable(Control control)
        {
            // Any GeneralEditor can be reused, whatever cell type created it.
            return control is GeneralEditor;
        }

        /// <summary>
        /// Gets the editor control for an active cell on the spreadsheet.
        /// </summary>
        /// <param name="parent">The parent of this editor control</param>
        /// <param name="appearance">An object used to set the appearance of the control.</param>
        /// <returns>A control used to edit the text of the cell.</returns>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// Ensures the sub editor exists on this path too, because a reused control can skip
        /// GetEditorControl.
        /// </summary>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            CreateEditorsIfNeeded(appearance);
            base.InitializeEditorControl(control, appearance, zoomFactor);    
        }
        #endregion
    }
}
