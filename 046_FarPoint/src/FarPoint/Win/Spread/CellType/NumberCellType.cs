/*
 * Defines a number cell type: it holds display settings such as separators, decimal places,
 * leading zeros, negative pattern and an allowed range, and turns them into a MaskFormatter
 * through GetNewFormat and RefreshFormatter. The format-changing setters call RefreshFormatter, so
 * the formatter and any live editor stay in step with the settings. Format turns values into text;
 * Parse turns text back into values by round-tripping through the formatter and checking IsValid
 * against MinimumValue and MaximumValue. In fraction mode the mask is bypassed: ParseFraction
 * reads text such as "1 1/2", and ConvertDecimalToFraction writes numbers as fractions using two
 * continued-fraction helpers. Settings persist through binary serialization (GetObjectData and the
 * matching constructor) and through XML (Serialize and Deserialize).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.SuperEdit;
using FarPoint.Win.DPISupporting;



namespace FarPoint.Win.Spread.CellType
{
	/// <include file='Cell_CellType.xml' path='S/CellType[@name="NumberCellType" and not(@target)]/*'/>
	[Serializable, FpDescription("NumberCellType")]
	public class NumberCellType : EditBaseCellType, ISerializable, IFormulaEditor, IReuseEditorControl2, IReuseEditorControl
	{
		/// <summary>
		/// Literal separators written into the mask text by GetNewFormat; the cell's actual display
		/// separators are set separately on the formatter's RegionSettings.
		/// </summary>
		private const string DECIMAL_SEPARATOR_CHARACTER_DEFAULT = ".";
		private const string NUMBER_SEPARATOR_CHARACTER_DEFAULT = ",";

		/// <summary>
		/// When true, GetNewFormat prefixes the mask with the group separator so digit grouping is
		/// shown.
		/// </summary>
		private bool mshowSeparator = false;
		/// <summary>
		/// Null means the regional default is used; see GetDecimalSeparatorString. The
		/// DecimalSeparator setter stores null for an empty string.
		/// </summary>
		private string decimalChar = null;
		private string separatorChar = null;
		/// <summary>
		/// Chooses between leadZeroFormat and numberFormat in GetNewFormat; UseRegional defers to
		/// the regional NumberLeadingZero setting.
		/// </summary>
		private LeadingZero _leadZero = LeadingZero.UseRegional;
		private bool _fixedPoint = true;
		/// <summary>
		/// -1 means the regional NumberDecimalDigits is used, as resolved by GetDecimalPlacesValue;
		/// the DecimalPlaces setter accepts only -1 through 16.
		/// </summary>
		private int _decimalPlaces = -1;
		private NegativeFormat _negativeFormat = NegativeFormat.UseRegional;

		/// <summary>
		/// Button captions for the calculator sub-editor; CreateSubEditor reads them only when it
		/// first builds that calculator.
		/// </summary>
		private string _okText;
		private string _cancelText;

		/// <summary>
		/// Written with binary serialization and compared on load: data stored with a lower version
		/// has no _allowUserFormulas entry, and the constructor skips reading it.
		/// </summary>
		private const int NUMBERCELLTYPE_SAVEVERSION = 1;

		/// <summary>
		/// _minimumValue and _maximumValue are declared further down, but their initializers run
		/// before this body, so the mask below receives the default range.
		/// </summary>
		public NumberCellType()
		{
			_okText = SpreadResources.ResourceStrings2.GetString("Calculator.OK");
			_cancelText = SpreadResources.ResourceStrings2.GetString("Calculator.Cancel");
			// A formatter must exist before ApplyNegativeFormat, which writes the negative pattern
			// only into a non-null formatter.
			MaskFormatter numberMask = new MaskFormatter(MaskType.Double, numberFormat);
			numberMask.ManageInput.MinimumValue = _minimumValue;
			numberMask.ManageInput.MaximumValue = _maximumValue;
			formatter = numberMask;
			enumeratedType = EnumeratedType.Number;
			// RefreshFormatter then swaps in the mask from GetNewFormat and pushes the separators
			// and decimal digits, keeping the negative pattern set here on the same formatter.
			ApplyNegativeFormat();
			RefreshFormatter();
		}

		/// <summary>
		/// Copies settings field by field from another instance and then rebuilds its own
		/// formatter, so the two instances never share a MaskFormatter object.
		/// </summary>
		public NumberCellType(NumberCellType source)
		{
			StringTrim = source.StringTrim;
			negativeRed = source.negativeRed;
			spinButton = source.spinButton;
			TextOrientation = source.TextOrientation;
			TextRotationAngle = source.TextRotationAngle;
			spinWrap = source.spinWrap;
			spinIntegerIncrement = source.spinIntegerIncrement;
			spinDecimalIncrement = source.spinDecimalIncrement;
			BackgroundImage = source.BackgroundImage;
			AcceptsArrowKeys = source.AcceptsArrowKeys;
			enumeratedType = source.enumeratedType;
			// A sub-editor that can be cloned is copied rather than shared, and the copy is
			// flagged as not owned; a non-cloneable sub-editor is left null and CreateSubEditor
			// builds a fresh one later.
			if (source.subEditor is ICloneable)
			{
				subEditor = (ISubEditor)((ICloneable)source.subEditor).Clone();
				ownsSubEditor = false;
			}
			useTouchEditor = source.useTouchEditor;
			customEditController = source.customEditController;
			ReadOnly = source.ReadOnly;
			Static = source.Static;
			_okText = source._okText;
			_cancelText = source._cancelText;
			NullDisplay = source.NullDisplay;
			overflowChar = source.overflowChar;
			AutoCompleteMode = source.AutoCompleteMode;
			AutoCompleteSource = source.AutoCompleteSource;
			AutoCompleteCustomSource = source.AutoCompleteCustomSource;
			_fractionRenderOnly = source._fractionRenderOnly;
			FractionMode = source.FractionMode;
			FractionConvertWholeNumbers = source.FractionConvertWholeNumbers;
			FractionCustomFormat = source.FractionCustomFormat;
			FractionDenominatorDigits = source.FractionDenominatorDigits;
			FractionDenominatorPrecision = source.FractionDenominatorPrecision;
			EnableSubEditor = source.EnableSubEditor;
			FocusPosition = source.FocusPosition;
			numberFormat = source.numberFormat;
			leadZeroFormat = source.leadZeroFormat;
			_minimumValue = source._minimumValue;
			_maximumValue = source._maximumValue;
			mshowSeparator = source.mshowSeparator;
			decimalChar = source.decimalChar;
			separatorChar = source.separatorChar;
			_fixedPoint = source._fixedPoint;
			_decimalPlaces = source._decimalPlaces;
			_negativeFormat = source._negativeFormat;
			_leadZero = source._leadZero;
			allowUserFormulas = source.allowUserFormulas;
			// Order matters: CreateFormatter builds the mask with separators and range,
			// ApplyNegativeFormat needs that formatter to exist, and RefreshFormatter runs last
			// because it may null the formatter in fraction mode.
			CreateFormatter();
			ApplyNegativeFormat();
			enumeratedType = EnumeratedType.Number;
			RefreshFormatter();
		}

		/// <summary>
		/// Restores the fields written by GetObjectData. Entries added in later layouts are read
		/// inside try blocks or behind the save-version check, so older serialized data still loads
		/// with defaults.
		/// </summary>
		protected NumberCellType(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Read first so later reads can be gated on it; data that has no such entry makes this
			// call throw.
			int saveVersion = info.GetInt32("NumberCellType_saveVersion");
			numberFormat = info.GetString("numberFmtString");
			leadZeroFormat = info.GetString("leadZeroFmtString");
			_minimumValue = info.GetDouble("minVal");
			_maximumValue = info.GetDouble("maxVal");
			mshowSeparator = info.GetBoolean("mshowSeparator");
			decimalChar = info.GetString("decimalChar");
			separatorChar = info.GetString("separatorChar");
			_fixedPoint = info.GetBoolean("mfixedPoint");
			_decimalPlaces = info.GetInt32("mdecimalPlaces");
			_negativeFormat = (NegativeFormat)info.GetValue("mnegativeFormat", typeof(NegativeFormat));
			// A missing key makes SerializationInfo throw; the catch falls back to the localized
			// calculator captions the default constructor uses.
			try
			{
				_okText = info.GetString("mcaloktext");
				_cancelText = info.GetString("mcalcanceltext");
			}
			catch
			{
				_okText = SpreadResources.ResourceStrings2.GetString("Calculator.OK");
				_cancelText = SpreadResources.ResourceStrings2.GetString("Calculator.Cancel");
			}
			// The fraction entries are read as one group: if any of them is missing, every
			// fraction setting reverts to the same defaults as the field initializers.
			try
			{
				_fractionMode = info.GetBoolean("_fractionMode");
				_fractionDenominatorDigits = info.GetInt32("_fractDenomDigits");
				_fractionDenominatorPrecision = (FractionDenominatorPrecision)info.GetValue("_fractDenomPrecision", typeof(FractionDenominatorPrecision));
				_fractionCustomFormat = info.GetString("_fractCustomFormat");
				_fractionConvertWholeNumbers = info.GetBoolean("_fractConvertWholeNumbers");
				_fractionRenderOnly = info.GetBoolean("_fractRenderOnly");
			}
			catch (Exception)
			{
				_fractionMode = false;
				_fractionDenominatorDigits = 3;
				_fractionDenominatorPrecision = FractionDenominatorPrecision.Auto;
				_fractionCustomFormat = "# ???/???";
				_fractionConvertWholeNumbers = false;
				_fractionRenderOnly = false;
			}
			// Version 1 and later store _allowUserFormulas; older data keeps the value inherited
			// from base deserialization or the field default.
			if (saveVersion >= NUMBERCELLTYPE_SAVEVERSION)
			{
				allowUserFormulas = info.GetBoolean("_allowUserFormulas");
			}
			_leadZero = (LeadingZero)info.GetValue("leadZero", typeof(LeadingZero));
			// The formatter is rebuilt after every field is restored, because CreateFormatter
			// reads the separators, decimal places and range set above.
			CreateFormatter();
			ApplyNegativeFormat();
			enumeratedType = EnumeratedType.Number;
			RefreshFormatter();
		}

		/// <summary>
		/// Builds a fresh MaskFormatter from numberFormat, with the current range and the resolved
		/// decimal separator, group separator and decimal digits. It replaces any existing
		/// formatter.
		/// </summary>
		private void CreateFormatter()
		{
			MaskFormatter numberMask = new MaskFormatter(MaskType.Double, numberFormat);
			numberMask.ManageInput.MinimumValue = _minimumValue;
			numberMask.ManageInput.MaximumValue = _maximumValue;
			numberMask.RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
			numberMask.RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
			numberMask.RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
			formatter = numberMask;
		}

		/// <summary>
		/// Writes the entries read back by the serialization constructor; the key names must stay
		/// the same in both places or saved data will no longer load.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Bumping NUMBERCELLTYPE_SAVEVERSION when new entries are added lets the loading
			// constructor tell the older layouts apart.
			info.AddValue("NumberCellType_saveVersion", NUMBERCELLTYPE_SAVEVERSION);
			info.AddValue("numberFmtString", numberFormat);
			info.AddValue("leadZeroFmtString", leadZeroFormat);
			info.AddValue("minVal", _minimumValue);
			info.AddValue("maxVal", _maximumValue);
			info.AddValue("mshowSeparator", mshowSeparator);
			info.AddValue("decimalChar", decimalChar);
			info.AddValue("separatorChar", separatorChar);
			info.AddValue("mfixedPoint", _fixedPoint);
			info.AddValue("mdecimalPlaces", _decimalPlaces);
			info.AddValue("mnegativeFormat", _negativeFormat);
			info.AddValue("leadZero", _leadZero);
			info.AddValue("mcaloktext", _okText);
			info.AddValue("mcalcanceltext", _cancelText);
			info.AddValue("_fractionMode", _fractionMode);
			info.AddValue("_fractDenomDigits", _fractionDenominatorDigits);
			info.AddValue("_fractDenomPrecision", _fractionDenominatorPrecision);
			info.AddValue("_fractCustomFormat", _fractionCustomFormat);
			info.AddValue("_fractConvertWholeNumbers", _fractionConvertWholeNumbers);
			info.AddValue("_fractRenderOnly", _fractionRenderOnly);
			info.AddValue("_allowUserFormulas", allowUserFormulas);
		}

		// return a clone of this cell
		public override object Clone()
		{
			// If the base clone returns this same instance, there is nothing separate to set up,
			// and the formatter of the live cell type must not be replaced.
			NumberCellType cl = (NumberCellType) base.Clone();

			if ((object)cl == this)
			{
				return this;
			}
			cl.allowUserFormulas = allowUserFormulas;
			if (BackgroundImage != null)
			{
				cl.BackgroundImage = (Picture)BackgroundImage.Clone();
			}
			// reset the mask format first
			cl.formatter = new MaskFormatter(MaskType.Double, GetNewFormat());
			// The clone gets a new MaskFormatter from GetNewFormat plus a cloned copy of this
			// formatter's RegionSettings, so later separator changes on either object do not reach
			// the other.
			if (this.formatter != null)
			{
				cl.formatter.RegionSettings = (((ICloneable)this.formatter.RegionSettings).Clone() as IRegionalSettings);
			}

			// Reapplies range, separators and decimal digits to the clone's formatter, and nulls
			// it if the clone is in fraction mode without render-only.
			cl.RefreshFormatter();
			return cl;
		}


		/// <summary>
		/// Use this method to set the text for the Calculator control buttons.
		/// </summary>
		[FpDescription("NumberCellType.SetCalculatorText")]
		[Browsable(false)]
		public void SetCalculatorText(string okText, string cancelText)
		{
			// The captions are stored only; CreateSubEditor reads them when it builds the
			// calculator, so a calculator built before this call keeps its old captions.
			_okText = okText;
			_cancelText = cancelText;
		}

		/// <summary>
		/// Gets the editor control.
		/// </summary>
		/// <include file='Cell_Editing.xml' path='S/Method[@name="GetEditorControl"]/*'/>
		public override System.Windows.Forms.Control GetEditorControl(Appearance appearance, float zoomFactor)
		{
            // The sub-editor must exist before the base builds the editor control.
            CreateSubEditor(appearance);
			return base.GetEditorControl(appearance, zoomFactor);
		}

        /// <summary>
        /// Creates the drop-down sub-editor lazily, and only once: nothing happens while subEditor
        /// is already set or EnableSubEditor is false. A sub-editor created here is marked as owned
        /// by this cell type.
        /// </summary>
        private void CreateSubEditor(Appearance appearance)
        {
            if (this.subEditor == null && EnableSubEditor)
            {
                ownsSubEditor = true;

                if (useTouchEditor)
                {
                    // A TouchDropDownScale of 0 is treated as 1 so the keypad is never scaled to
                    // nothing.
                    this.subEditor = new NumericSubEditor(appearance.VisualStyles) { ScaleFactor = appearance.TouchDropDownScale == 0 ? 1f : appearance.TouchDropDownScale };
                }
                else
                {
					this.subEditor = new CalculatorForm(_okText, _cancelText, appearance.VisualStyles);
                }
                // Only the touch keypad's control is scaled for DPI; ScaleDimensionX is used for
                // both axes, so the scaling stays uniform.
                if (useTouchEditor)
                {
                    var c = this.subEditor.GetSubEditorControl();
                    if (c != null)
                        c.Scale(new SizeF(appearance.ScaleDimensionX, appearance.ScaleDimensionX));
                }
            }
        }
		/// <summary>
		/// Format
		/// Creates a formatted string of the value.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Method[@name="Format"]/*'/>
		public override string Format(object obj)
		{
			// In fraction mode the mask is skipped entirely, and ConvertDecimalToFraction produces
			// text such as "2 3/4", or null when the value lies outside the range.
			if (FractionMode)
			{
				return ConvertDecimalToFraction(obj);
			}

			// Text values are first parsed to numbers, so a string such as "1234.5" is formatted
			// the same way as the double 1234.5; text that Parse rejects becomes null before the
			// base formats it.
			if ((obj != null) && (obj is string))
			{
				obj = this.Parse((string) obj);
			}
			
			return base.Format(obj);
		}

		/// <summary>
		/// Parse
		/// Converts a formatted string to a value.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Method[@name="Parse"]/*'/>
		public override object Parse(string s)
		{			
			// Null or empty text goes straight to base.Parse. Otherwise the text is read with the
			// cell's own separators, round-tripped through the mask, and returned only if IsValid
			// accepts the result; rejected input yields null.
			if (s != null && s.Length > 0)
			{
				bool value;

				if (FractionMode)
				{				
					// Fraction text such as "1 1/2" returns 1.5; the success flag is ignored, so
					// unreadable text comes back as 0.
					return ParseFraction(s, out value);
				}

				double d;
				// The current culture is cloned so the cell's separators can be put into it
				// without altering the culture itself.
				NumberFormatInfo n = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
				n.NumberDecimalSeparator = this.GetDecimalSeparatorString();
				n.NumberGroupSeparator = this.GetSeparatorCharacter();
				int decimalDigits = this._decimalPlaces == -1 ? base.formatter.RegionSettings.NumberDecimalDigits : this._decimalPlaces;
				n.NumberDecimalDigits = decimalDigits;
				// For example, with DecimalSeparator "," and Separator ".", the text "1.234,5"
				// parses to 1234.5; exponents and a leading sign are allowed by the Float style.
				bool aHasFormatting = double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, n, out d);
				if (aHasFormatting)
				{
					try
					{
						// The mask is told not to throw on bad input for the duration of the round
						// trip; the finally block turns that back off even if an exception
						// escapes.
						if (this.formatter is MaskFormatter)
							((MaskFormatter)this.formatter).IgnoreThrowFormatException = true;

						s = this.formatter.ToFormattedString(d);

						// The parsed number is formatted by the mask and read back, so the value
						// returned is the one the mask produces from its own text rather than d
						// itself. Out-of-range results give null.
						if (this.formatter.FromFormattedString(s) != null)
						{
							if (IsValid(this.formatter.FromFormattedString(s)) == false)
							{
								return null;
							}
							else
							{
								return this.formatter.FromFormattedString(s);
							}
						}
						else
						{
							if (this.formatter.FromUnformattedString(s) != null)
							{
								if (IsValid(this.formatter.FromUnformattedString(s)) == false)
								{
									return null;
								}
								else
								{
									return this.formatter.FromUnformattedString(s);
								}
							}
							else
							{
								return this.formatter.FromUnformattedString(s);
							}
						}
					}
					finally
					{
						if (this.formatter is MaskFormatter)
							((MaskFormatter)this.formatter).IgnoreThrowFormatException = false;
					}
				}
				else
				{
					// Text that is not a plain number reaches here. Outside fraction mode, IsValid
					// rejects anything that invariant number parsing cannot read, except formula
					// text.
					if (!IsValid(s))
					{
						return null;
					}
					
					// Formula text starting with '=' is accepted by IsValid but has no numeric
					// value here, so null is returned.
					if (AllowUserFormulas && s[0] == '=')
					{
						return null;
					}
				}
			}
			// Reached for null or empty text, and for non-numeric text that passed both checks
			// above.
			return base.Parse (s);
		}

		/// <summary>
		/// Converts the effective NegativeFormat into the integer NumberNegativePattern on the
		/// mask, for example Parentheses to 0 and NegativeSignAfterWithSpace to 4. With no
		/// formatter (fraction mode) nothing is written.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void ApplyNegativeFormat()
		{
			int value;			
			// GetNegativeFormatValue has already resolved UseRegional into the regional pattern,
			// cast to the enum, so the default branch passes that raw number through unchanged.
			switch (GetNegativeFormatValue())
			{
				case NegativeFormat.Parentheses:
					value = 0;
					break;
				case NegativeFormat.NegativeSignBefore:
					value = 1;
					break;
				case NegativeFormat.NegativeSignBeforeWithSpace:
					value = 2;
					break;
				case NegativeFormat.NegativeSignAfter:
					value = 3;
					break;
				case NegativeFormat.NegativeSignAfterWithSpace:
					value = 4;
					break;
				case NegativeFormat.UseRegional:
				default:
					value = (int)GetNegativeFormatValue();
					break;
			}
			if (this.formatter != null)
			{
				((MaskFormatter)this.formatter).RegionSettings.NumberNegativePattern = value;
			}
		}


		/// <summary>
		/// Integer part spin button increment
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="SpinIntegerIncrement"]/*'/>
		[DefaultValue(1f)]
		[FpDescription("NumberCellType.SpinIntegerIncrement")]
		public float SpinIntegerIncrement
		{
			get
			{
				return this.spinIntegerIncrement;
			}
			set
			{
				// Each spin setter stores the value and also pushes it into the live editor when
				// one exists, so the change takes effect while a cell is being edited.
				this.spinIntegerIncrement = value;
				if (this.editor != null)
				{
					this.editor.IntegerIncrement = spinIntegerIncrement;
				}
			}
		}

		/// <summary>
		/// Decimal spin button increment
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="SpinDecimalIncrement"]/*'/>
		[DefaultValue(.1f)]
		[FpDescription("NumberCellType.SpinDecimalIncrement")]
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
				{
					this.editor.DecimalIncrement = spinDecimalIncrement;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show spin button.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="SpinButtons"]/*'/>
		[DefaultValue(false)]
		[FpDescription("NumberCellType.SpinButton")]
		public bool SpinButton
		{
			get
			{
				return this.spinButton;
			}
			set
			{
				this.spinButton = value;
				if (this.editor != null)
				{
					// The spin setting becomes a button style on the editor: Spin when on, None
					// when off.
					this.editor.ButtonStyle = spinButton ? ButtonStyle.Spin : ButtonStyle.None;
				}
			}
		}

		/// <summary>
		/// Gets or sets if the spin button wraps.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="SpinWrap"]/*'/>
		[DefaultValue(false)]
		[FpDescription("NumberCellType.SpinWrap")]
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
				{
					this.editor.ButtonWrap = spinWrap;
				}
			}
		}

		/// <summary>
		/// Gets or sets how negative values are displayed.
		/// </summary>
		[DefaultValue(NegativeFormat.UseRegional)]
		[FpDescription("NumberCellType.NegativeFormat")]
		public NegativeFormat NegativeFormat
		{
			get
			{
				return this._negativeFormat;
			}
			set
			{
				// The pattern is reapplied and the mask rebuilt only on a real change.
				if (this._negativeFormat != value)
				{
					this._negativeFormat = value;
					ApplyNegativeFormat();
					RefreshFormatter();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected NegativeFormat GetNegativeFormatValue()
		{
			// An explicit choice wins; UseRegional is replaced by the regional
			// NumberNegativePattern cast to the enum, so callers never have to handle UseRegional
			// themselves.
			if (_negativeFormat != NegativeFormat.UseRegional)
			{
				return _negativeFormat;
			}
			return (NegativeFormat)RegionalSettings.DefaultSettings.NumberNegativePattern;
		}

		/// <summary>
		/// Builds the mask text from the leading-zero choice, the decimal places and the separator
		/// flag. For example, with LeadingZero.No, DecimalPlaces 2, FixedPoint false and
		/// ShowSeparator true, the result is ",999999999999999.99"; with FixedPoint true the tail
		/// becomes ".00".
		/// </summary>
		protected string GetNewFormat()
		{
			// Leading zeros are used when LeadingZero is Yes, or when it is UseRegional and the
			// regional NumberLeadingZero is 1.
			bool useLeadingZero = _leadZero == LeadingZero.Yes || (_leadZero == LeadingZero.UseRegional && RegionalSettings.DefaultSettings.NumberLeadingZero == 1);
			string format = useLeadingZero ? leadZeroFormat : numberFormat;
			int decimalPlaces = GetDecimalPlacesValue();
			// Zero decimal places gives a null tail, and concatenating null adds nothing, so the
			// mask then has no decimal part.
			string decimalPart = decimalPlaces != 0 ? DECIMAL_SEPARATOR_CHARACTER_DEFAULT + new string(_fixedPoint ? '0' : '9', decimalPlaces) : null;
			return (mshowSeparator ? NUMBER_SEPARATOR_CHARACTER_DEFAULT + format : format) + decimalPart;
		}

		/// <summary>
		/// Brings the formatter in line with the current settings and pushes it into a live editor.
		/// Setters call it after changing any field that GetNewFormat or the region settings read.
		/// </summary>
		internal void RefreshFormatter()
		{
			// Fraction editing works on plain text, so the mask is dropped; Format, Parse and
			// PaintCell use the fraction routines instead.
			if (FractionMode && !FractionRenderOnly)
			{
				formatter = null;
				return;
			}
			string format = GetNewFormat();
			// A new formatter needs the negative pattern applied again; an existing one keeps its
			// RegionSettings and only has its mask text re-parsed.
			if (formatter == null)
			{
				formatter = new MaskFormatter(MaskType.Double, format);
				ApplyNegativeFormat();
			}
			else
			{
				MaskFormatter current = (MaskFormatter)formatter;
				current.MaskType = MaskType.Double;
				current.FormatString = format;
				current.ParseFormatString();
			}
			MaskFormatter numberMask = (MaskFormatter)formatter;
			numberMask.ManageInput.MinimumValue = _minimumValue;
			numberMask.ManageInput.MaximumValue = _maximumValue;
			numberMask.RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
			numberMask.RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
			numberMask.RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
			// A visible editor holding a value gets that value re-masked, so a format change shows
			// at once. An empty string is skipped because it cannot be converted to a double.
			if (this.editor != null)
			{
				this.editor.Formatter = this.formatter;
				if (this.editor.Value != null && ((ElementControl)this.editor).Visible)
				{
					if (!(this.editor.Value is string) || ((string)this.editor.Value).Length != 0)
					{
						this.editor.RefreshMaskFormat(Convert.ToDouble(this.editor.Value, CultureInfo.InvariantCulture));
					}
				}
			}
		}

		/// <summary>
		/// Resolves -1 to the regional NumberDecimalDigits; any other stored value (0 to 16) is
		/// returned as is.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected int GetDecimalPlacesValue()
		{
			if (_decimalPlaces != -1)
			{
				return _decimalPlaces;
			}
			return RegionalSettings.DefaultSettings.NumberDecimalDigits;
		}

		/// <summary>
		/// Resolves a null decimalChar to the regional separator; GetSeparatorCharacter does the
		/// same for the group separator.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected string GetDecimalSeparatorString()
		{
			if (decimalChar != null)
			{
				return decimalChar;
			}
			return RegionalSettings.DefaultSettings.DecimalSeparator;
		}

		/// <summary>
		/// Gets or sets the decimal symbol.
		/// </summary>
		/// <value>Machine regional default is used, when value is null.</value>
		[DefaultValue((string)null)]
		[FpDescription("NumberCellType.DecimalSeparator")]
		public string DecimalSeparator
		{
			get
			{
				return this.decimalChar;
			}
			set
			{
				// An empty string is stored as null, so it means "use the regional default" rather
				// than "no separator".
				if (value != null && value.Length == 0)
				{
					decimalChar = null;
				}
				else
				{
					decimalChar = value;
				}

				// A formatter is created here if there is none, but RefreshFormatter below may
				// null it again while fraction mode is on.
				if (this.formatter == null)
				{
					this.formatter = new MaskFormatter(MaskType.Double, numberFormat);
				}
				((MaskFormatter)this.formatter).RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
				this.RefreshFormatter();
			}
		}

		/// <summary>
		/// Gets or sets the number of decimal places; -1 uses the regional setting.
		/// </summary>
		[DefaultValue(-1)]
		[FpDescription("NumberCellType.DecimalPlaces")]
		public int DecimalPlaces
		{
			get
			{
				return this._decimalPlaces;
			}
			set
			{
				// Values outside -1 through 16 are silently ignored, and the previous setting is
				// kept.
				if (value >= -1 && value <= 16)
				{
					this._decimalPlaces = value;
					if (this.formatter == null)
					{
						this.formatter = new MaskFormatter(MaskType.Double, numberFormat);
					}
					((MaskFormatter)this.formatter).RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
					this.RefreshFormatter();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the decimal places are always shown.
		/// </summary>
		[DefaultValue(true)]
		[FpDescription("NumberCellType.FixedPoint")]
		public bool FixedPoint
		{
			get
			{
				return this._fixedPoint;
			}
			set
			{
				// FixedPoint picks '0' or '9' for the decimal digits in GetNewFormat, so a change
				// needs a mask rebuild.
				if (this._fixedPoint != value)
				{
					this._fixedPoint = value;
					this.RefreshFormatter();
				}
			}
		}

		/// <summary>
		/// Gets or sets the character shown when the value does not fit.
		/// </summary>
		[DefaultValue('\0')]
		[FpDescription("NumberCellType.OverflowCharacter")]
		public char OverflowCharacter
		{
			get
			{
				return this.overflowChar;
			}
			set
			{
				this.overflowChar = value;
			}
		}

		/// <summary>
		/// Gets or sets whether negative values are drawn in red.
		/// </summary>
		[DefaultValue(false)]
		[FpDescription("NumberCellType.NegativeRed")]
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
        /// The fraction setters below only store their values. ConvertDecimalToFraction reads them
        /// at formatting time, so no formatter refresh is needed; only FractionRenderOnly and
        /// FractionMode rebuild the formatter.
        /// </summary>
        [DefaultValue("# ???/???")]
        [FpDescription("NumberCellType.FractionCustomFormat")]
        public virtual string FractionCustomFormat
        {
            get
            {
                return _fractionCustomFormat;
            }
            set
            {
                if (_fractionCustomFormat != value)
                {
                    _fractionCustomFormat = value;
                }
            }
        }

        /// <summary>
        /// Under Auto precision this caps the denominator at 10 to this power of digits; once the
        /// value has at least this many decimals, the bounded continued-fraction search is used.
        /// </summary>
        [DefaultValue(3)]
        [FpDescription("NumberCellType.FractionDenominatorDigits")]
        public virtual int FractionDenominatorDigits
        {
            get
            {
                return _fractionDenominatorDigits;
            }
            set
            {
                if (_fractionDenominatorDigits != value)
                {
                    _fractionDenominatorDigits = value;
                }
            }
        }

        /// <summary>
        /// Named precisions fix the denominator (halves give 2, sixteenths 16); Auto and Custom
        /// derive it from the value or from FractionCustomFormat.
        /// </summary>
        [DefaultValue(FractionDenominatorPrecision.Auto)]
        [FpDescription("NumberCellType.FractionDenominatorPrecision")]
        public virtual FractionDenominatorPrecision FractionDenominatorPrecision
        {
            get
            {
                return _fractionDenominatorPrecision;
            }
            set
            {
                if (_fractionDenominatorPrecision != value)
                {
                    _fractionDenominatorPrecision = value;
                }
            }
        }

        [DefaultValue(false)]
        [FpDescription("NumberCellType.FractionConvertWholeNumbers")]
        public virtual bool FractionConvertWholeNumbers
        {
            get
            {
                return _fractionConvertWholeNumbers;
            }
            set
            {
                if (_fractionConvertWholeNumbers != value)
                {
                    _fractionConvertWholeNumbers = value;
                }
            }
        }

        /// <summary>
        /// Render-only keeps the mask for editing and uses fractions only for display, which is why
        /// changing it rebuilds the formatter.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("NumberCellType.FractionRenderOnly")]
        public virtual bool FractionRenderOnly
        {
            get
            {
                return _fractionRenderOnly;
            }
            set
            {
                if (_fractionRenderOnly != value)
                {
                    _fractionRenderOnly = value;
                    RefreshFormatter();
                }
            }
        }

        /// <summary>
        /// Switching fraction mode nulls or rebuilds the formatter through RefreshFormatter.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("NumberCellType.FractionMode")]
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
                    RefreshFormatter();
                }
            }
        }


        /// <summary>
        /// When on, text starting with '=' passes IsValid, makes Parse return null, and is
        /// forwarded to the GeneralEditor as AllowFormulas.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("RalraNo.AllowUserFormulas")]
        public bool AllowUserFormulas
        {
            get
            {
                return allowUserFormulas;
            }

            set
            {
                allowUserFormulas = value;
            }
        }

        /// <summary>
        /// True only when formulas are allowed, an editor exists, and its current text starts with
        /// '='.
        /// </summary>
        bool IFormulaEditor.IsFormulaValue
        {
            get
            {
                if (AllowUserFormulas && editor != null)
                {
                    string text = ((Control)editor).Text;
                    return !String.IsNullOrEmpty(text) && text[0] == '=';
                }
                return false;
            }
        }

		/// <summary>
		/// Gets or sets the character to be used for a leading zero.
		/// </summary>
		/// <value>Default = Use the machine's regional setting</value>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="LeadingZero"]/*'/>
		[DefaultValue(LeadingZero.UseRegional)]
		[FpDescription("NumberCellType.LeadingZero")]
		public LeadingZero LeadingZero
		{
			get
			{
				return this._leadZero;
			}
			set
			{
				// The leading-zero choice picks the mask in GetNewFormat, so a change triggers a
				// rebuild.
				if (this._leadZero != value)
				{
					this._leadZero = value;
					this.RefreshFormatter();
				}
			}
		}


		/// <summary>
		/// Upper bound checked by IsValid and pushed into the mask's input manager. The setter
		/// accepts only values between MinimumLimit and MaximumLimit.
		/// </summary>
		private double _maximumValue = 9.99999999e+6;
		/// <summary>
		/// Gets or sets an upper limit on the allowed values.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="MaximumValue"]/*'/>
		[DefaultValue(9.99999999e+6)]
		[FpDescription("NumberCellType.MaximumValue")]
		public double MaximumValue
		{
			get
			{
				return this._maximumValue;
			}
			set
			{
				// Out-of-limit values throw and leave the stored maximum unchanged.
				if (value < MinimumLimit || value > MaximumLimit )
				{
					throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CellType.ValueOutOfRange") );
				}
				this._maximumValue = value;
                // In fraction mode only the field changes; there is no mask to update, and
                // ConvertDecimalToFraction reads MaximumValue directly.
                if (this._fractionMode == true)
                    return;
				if (this.formatter == null)
				{
					this.formatter = new MaskFormatter(MaskType.Double, numberFormat);
				}
				((MaskFormatter)this.formatter).ManageInput.MaximumValue = this._maximumValue;
                // As in RefreshFormatter, the live editor gets the formatter again and its
                // non-empty value is re-masked against the new bound.
                if (this.editor != null)
                    {
                        this.editor.Formatter = this.formatter;
                        if (this.editor.Value != null && ((ElementControl)this.editor).Visible)
                        {
                            if (!(this.editor.Value is string) || ((string)this.editor.Value).ToString().Length != 0)
                            {
                                this.editor.RefreshMaskFormat(Convert.ToDouble(this.editor.Value, CultureInfo.InvariantCulture));
                            }
                        }
                    }
            }
		}

		/// <summary>
		/// Lower bound, kept in step with the mask the same way as _maximumValue.
		/// </summary>
		private double _minimumValue = -9.99999999e+6;
		/// <summary>
		/// Gets or sets the lower value that an object can hold.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="MinimumValue"]/*'/>
		[DefaultValue(-9.99999999e+6)]
		[FpDescription("NumberCellType.MinimumValue")]
		public double MinimumValue
		{
			get
			{
				return this._minimumValue;
			}
			set
			{
				if (value < MinimumLimit || value > MaximumLimit)
				{
					throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CellType.ValueOutOfRange"));
				}
				this._minimumValue = value;
                // The minimum setter follows the same steps as MaximumValue: limit check,
                // fraction-mode early return, mask update, editor refresh.
                if (this._fractionMode == true)
                    return;
				if (this.formatter == null)
				{
					this.formatter = new MaskFormatter(MaskType.Double, numberFormat);
				}
				((MaskFormatter)this.formatter).ManageInput.MinimumValue = this._minimumValue;
                if (this.editor != null)
                    {
                        this.editor.Formatter = this.formatter;
                        if (this.editor.Value != null && ((ElementControl)this.editor).Visible)
                        {
                            if (!(this.editor.Value is string) || ((string)this.editor.Value).ToString().Length != 0)
                            {
                                this.editor.RefreshMaskFormat(Convert.ToDouble(this.editor.Value, CultureInfo.InvariantCulture));
                            }
                        }
                    }
            }
		}

		/// <summary>
		/// Returns the group separator, or the regional one when separatorChar is null.
		/// </summary>
		protected string GetSeparatorCharacter()
		{
			if (separatorChar != null)
			{
				return separatorChar;
			}
			return RegionalSettings.DefaultSettings.NumberGroupSeparator;
		}

		/// <summary>
		/// Gets or sets the character that separates the values in groups of digits to the left of the decimal.
		/// </summary>
		/// <value>Machine regional default is used, when value is null.</value>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="Separator"]/*'/>
		[DefaultValue(null)]
		[FpDescription("NumberCellType.Separator")]
		public string Separator
		{
			get
			{
				return this.separatorChar;
			}
			set
			{
				// As with DecimalSeparator, an empty string is stored as null and means the
				// regional default.
				if (value != null && value.Length == 0)
				{
					separatorChar = null;
				}
				else
				{
					separatorChar = value;
				}
				
				if (this.formatter == null)
				{
					this.formatter = new MaskFormatter(MaskType.Double, numberFormat);
				}
				((MaskFormatter)this.formatter).RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
				this.RefreshFormatter();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the decimal symbol should separate groups of digits to the left of the decimal.
		/// </summary>
		/// <value>The default value is false.</value>
		/// <include file='Cell_CellType.xml' path='S/Property[@name="ShowSeparator"]/*'/>
		[DefaultValue(false)]
		[FpDescription("NumberCellType.ShowSeparator")]
		public bool ShowSeparator
		{
			get
			{
				return this.mshowSeparator;
			}
			set
			{
				// Assigns and rebuilds on every call, even when the value is unchanged.
				this.mshowSeparator = value;
				this.RefreshFormatter();
			}
		}

		/// <summary>
		/// Save the celltype e.g. to an xml file.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Method[@name="Serialize" and not(@target)]/*'/>
		public override bool Serialize(XmlTextWriter w)
		{
			// Writes one element per setting for Deserialize to read back; numbers and booleans
			// use the invariant culture, so files do not depend on the machine's regional format.
			NumberFormatInfo info = (NumberFormatInfo) NumberFormatInfo.CurrentInfo.Clone();
			info.NumberDecimalDigits = 99;
			info.NumberGroupSeparator = string.Empty;
			base.Serialize(w);

			// Separators are written only when set, so a missing element on load leaves the
			// regional default.
			if (decimalChar != null && decimalChar.Length > 0)
			{
				Serializer.SerializeString(decimalChar, "DecimalSeparator", w);
			}
			// DecimalPlaces is written even when it is -1; reading it back through the property
			// restores the regional choice.
			w.WriteElementString("DecimalPlaces", this._decimalPlaces.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("FixedPoint", this._fixedPoint.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(this._leadZero, "LeadingZero", w);
			w.WriteElementString("MaximumValue", this._maximumValue.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("MinimumValue", this._minimumValue.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(this._negativeFormat, "NegativeFormat", w);
			w.WriteElementString("NegativeRed", this.NegativeRed.ToString(CultureInfo.InvariantCulture));

			if (separatorChar != null && separatorChar.Length > 0)
			{
				Serializer.SerializeString(separatorChar, "Separator", w);
			}
			w.WriteElementString("ShowSeparator", this.mshowSeparator.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinButton", this.spinButton.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinIntegerIncrement", this.spinIntegerIncrement.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinDecimalIncrement", this.spinDecimalIncrement.ToString(CultureInfo.InvariantCulture));
			// The NUL overflow character means none, so it is not written.
			if (this.overflowChar.ToString().Length > 0 && this.overflowChar != '\0')
			{
				Serializer.SerializeString(this.overflowChar.ToString(CultureInfo.InvariantCulture), "OverflowCharacter", w);
			}
			w.WriteElementString("FractionMode", this._fractionMode.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(this._fractionDenominatorPrecision, "FractionDenominatorPrecision", w);
			w.WriteElementString("FractionDenominatorDigits", this._fractionDenominatorDigits.ToString(CultureInfo.InvariantCulture));

            // A null custom format is written as an empty string so the element is always present.
            Serializer.SerializeString(this._fractionCustomFormat == null ? "" : this._fractionCustomFormat, "FractionCustomFormat", w);
            w.WriteElementString("FractionConvertWholeNumbers", this._fractionConvertWholeNumbers.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("FractionRenderOnly", this._fractionRenderOnly.ToString(CultureInfo.InvariantCulture));

            w.WriteElementString("AllowUserFormulas", allowUserFormulas.ToString(CultureInfo.InvariantCulture));
		
			// SpinWrap must stay last: Deserialize returns as soon as it reaches SpinWrap's end
			// tag, so any element written after it would never be read.
			w.WriteElementString("SpinWrap", this.spinWrap.ToString(CultureInfo.InvariantCulture));
			return true;
		}

		/// <summary>
		/// Load the celltype e.g. from an xml file.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Method[@name="Deserialize" and not(@target)]/*'/>
		public override bool Deserialize(XmlNodeReader r)
		{
			// Reads the elements written by Serialize, one at a time. Each start tag of a value
			// element sets a flag, the following text node is applied through the matching
			// property, and the end tag clears the flag; string-valued elements are read at once
			// through Serializer.DeserializeString.
			bool readDecimalPlaces = false;
			bool readFixedPoint = false;
			bool readLeadZero = false;
			bool readMaxValue = false;
			bool readMinValue = false;
			bool readNegativeFormat = false;
			bool readNegRed = false;
			bool readShowSeparator = false;
			bool readSpinButton = false;
			bool readSpinIntegerIncrement = false;
			bool readOverflowChar = false;
            bool readFractionMode = false;
            bool readFractionDenomDigits = false;
            bool readFractionDenomPrecision = false;
            bool readFractionConvertWholeNumbers = false;
            bool readFractionRenderOnly = false;
            bool readSpinDecimalIncrement = false;
            bool readAllowUserFormulas = false;
            bool readSpinWrap = false;


			// The base reads its part first; an empty element means there is nothing more for this
			// type.
			base.Deserialize(r);
			if (r.IsEmptyElement)
			{
				return true;
			}
			// The loop normally ends at SpinWrap's end tag; if that tag never appears, it runs
			// until the reader is exhausted.
			while (r.Read())
			{
				XmlNodeType type = r.NodeType;
				if (type == XmlNodeType.Element)
				{
					// Elements not listed here fall through to continue and are skipped.
					if (r.Name.Equals("DecimalSeparator"))
					{
						DecimalSeparator = Serializer.DeserializeString(r);
					}
					else if (r.Name.Equals("DecimalPlaces"))
					{
						readDecimalPlaces = true;
					}
					else if (r.Name.Equals("FixedPoint"))
					{
						readFixedPoint = true;
					}
					else if (r.Name.Equals("LeadingZero"))
					{
						readLeadZero = true;
					}
					else if (r.Name.Equals("MaximumValue"))
					{
						readMaxValue = true;
					}
					else if (r.Name.Equals("MinimumValue"))
					{
						readMinValue = true;
					}
					else if (r.Name.Equals("NegativeFormat"))
					{
						readNegativeFormat = true;
					}
					else if (r.Name.Equals("NegativeRed"))
					{
						readNegRed = true;
					}
					else if (r.Name.Equals("Separator"))
					{
						Separator = Serializer.DeserializeString(r);
					}
					else if (r.Name.Equals("ShowSeparator"))
					{
						readShowSeparator = true;
					}
					else if (r.Name.Equals("SpinButton"))
					{
						readSpinButton = true;
					}
					else if (r.Name.Equals("SpinIntegerIncrement"))
					{
						readSpinIntegerIncrement = true;
					}
					else if (r.Name.Equals("SpinDecimalIncrement"))
					{
						readSpinDecimalIncrement = true;
					}
                    else if (r.Name.Equals("AllowUserFormulas"))
                    {
                        readAllowUserFormulas = true;
                    }
					else if (r.Name.Equals("SpinWrap"))
					{
						readSpinWrap = true;
					}
                    else if (r.Name.Equals("FractionCustomFormat"))
                    {
                        FractionCustomFormat = Serializer.DeserializeString(r);
                    }
                    else if (r.Name.Equals("FractionMode"))
                    {
                        readFractionMode = true;
                    }
                    else if (r.Name.Equals("FractionDenominatorDigits"))
                    {
                        readFractionDenomDigits = true;
                    }
                    else if (r.Name.Equals("FractionDenominatorPrecision"))
                    {
                        readFractionDenomPrecision = true;
                    }
                    else if (r.Name.Equals("FractionConvertWholeNumbers"))
                    {
                        readFractionConvertWholeNumbers = true;
                    }
                    else if (r.Name.Equals("FractionRenderOnly"))
                    {
                        readFractionRenderOnly = true;
                    }
                    else if (r.Name.Equals("OverflowCharacter"))
					{
						string sOverflowChar = Serializer.DeserializeString(r);
						if (sOverflowChar != null && sOverflowChar.Length > 0)
						{
							OverflowCharacter = sOverflowChar[0];
						}
					}
					// After handling a start tag, any other node type is of no interest until the
					// next text or end tag.
					continue;
				}
				if (type != XmlNodeType.Text)
				{
					// Only end tags matter among non-text nodes; comments, whitespace and the like
					// are skipped.
					if (type == XmlNodeType.EndElement)
					{
                        if (readDecimalPlaces && r.Name.Equals("DecimalPlaces"))
                        {
                            readDecimalPlaces = false;
                        }
                        else if (readFixedPoint && r.Name.Equals("FixedPoint"))
						{
							readFixedPoint = false;
						}
						else if (readLeadZero && r.Name.Equals("LeadingZero"))
						{
							readLeadZero = false;
						}
						else if (readMaxValue && r.Name.Equals("MaximumValue"))
						{
							readMaxValue = false;
						}
						else if (readMinValue && r.Name.Equals("MinimumValue"))
						{
							readMinValue = false;
						}
						else if (readNegativeFormat && r.Name.Equals("NegativeFormat"))
						{
							readNegativeFormat = false;
						}
						else if (readNegRed && r.Name.Equals("NegativeRed"))
						{
							readNegRed = false;
						}
						else if (readShowSeparator && r.Name.Equals("ShowSeparator"))
						{
							readShowSeparator = false;
						}
						else if (readSpinButton && r.Name.Equals("SpinButton"))
						{
							readSpinButton = false;
						}
						else if (readSpinIntegerIncrement && r.Name.Equals("SpinIntegerIncrement"))
						{
							readSpinIntegerIncrement = false;
						}
						else if (readOverflowChar && r.Name.Equals("OverflowCharacter"))
						{
							readOverflowChar = false;
						}
                        else if (readFractionMode && r.Name.Equals("FractionMode"))
                        {
                            readFractionMode = false;
                        }
                        else if (readFractionDenomDigits && r.Name.Equals("FractionDenominatorDigits"))
                        {
                            readFractionDenomDigits = false;
                        }
                        else if (readFractionDenomPrecision && r.Name.Equals("FractionDenominatorPrecision"))
                        {
                            readFractionDenomPrecision = false;
                        }
                        else if (readFractionConvertWholeNumbers && r.Name.Equals("FractionConvertWholeNumbers"))
                        {
                            readFractionConvertWholeNumbers = false;
                        }
                        else if (readFractionRenderOnly && r.Name.Equals("FractionRenderOnly"))
                        {
                            readFractionRenderOnly = false;
                        }
                        else if (readSpinDecimalIncrement && r.Name.Equals("SpinDecimalIncrement"))
						{
							readSpinDecimalIncrement = false;
						}
						else if (readAllowUserFormulas && r.Name.Equals("AllowUserFormulas"))
						{
							readAllowUserFormulas = false;
						}
						else
						{
							// Any other end tag, including the enclosing one, is skipped;
							// SpinWrap's end tag alone finishes reading and returns true.
							if (!readSpinWrap || !r.Name.Equals("SpinWrap"))
							{
								continue;
							}
							return true;
						}						
						continue;
					}
					continue;
				}
				// At most one flag is set at a time, so the first true flag tells which element
				// the text belongs to. Values go through the properties, so range checks and
				// formatter refreshes apply as they would in code.
				if (readDecimalPlaces)
				{
					this.DecimalPlaces = XmlConvert.ToInt32(r.Value);
				}
				else if (readFixedPoint)
				{
					// bool.ToString wrote "True" or "False", but XmlConvert.ToBoolean accepts only
					// lower-case "true" or "false" (or 1 or 0), hence ToLower.
					this.FixedPoint = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
				}
				else if (readLeadZero)
				{
					this.LeadingZero = (LeadingZero) Serializer.DeserializeEnumValue(r.Value, typeof(LeadingZero));
				}
				else if (readMaxValue)
				{
					this.MaximumValue = XmlConvert.ToDouble(r.Value);
				}
				else if (readMinValue)
				{
					this.MinimumValue = XmlConvert.ToDouble(r.Value);
				}
				else if (readNegativeFormat)
				{
					this.NegativeFormat = (NegativeFormat) Serializer.DeserializeEnumValue(r.Value, typeof(NegativeFormat));
				}
				else if (readNegRed)
				{
					this.NegativeRed = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
				}
				else if (readShowSeparator)
				{
					this.ShowSeparator = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
				}
				else if (readSpinButton)
				{
					this.SpinButton = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
				}
				else if (readSpinIntegerIncrement)
				{
					this.SpinIntegerIncrement = XmlConvert.ToSingle(r.Value);
				}
				else if (readSpinDecimalIncrement)
				{
					this.SpinDecimalIncrement = XmlConvert.ToSingle(r.Value);
				}
                else if (readAllowUserFormulas)
                {
                    // The field is set directly; the AllowUserFormulas setter does no more than
                    // this.
                    allowUserFormulas = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                }
                else if (readSpinWrap)
				{
					this.SpinWrap = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
				}
				else if (readOverflowChar)
				{
					this.OverflowCharacter = r.Value[0];
				}
                else if (readFractionMode)
                {
                    this.FractionMode = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                }
                else if (readFractionDenomDigits)
                {
                    this.FractionDenominatorDigits = XmlConvert.ToInt32(r.Value);
                }
                else if (readFractionDenomPrecision)
                {
                    this.FractionDenominatorPrecision = (FractionDenominatorPrecision)Serializer.DeserializeEnumValue(r.Value, typeof(FractionDenominatorPrecision));
                }
                else if (readFractionConvertWholeNumbers)
                {
                    this.FractionConvertWholeNumbers = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                }
                else if (readFractionRenderOnly)
                {
                    this.FractionRenderOnly = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                }
            }
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether the value being passed in is valid or not.
		/// </summary>
		/// <include file='Cell_CellType.xml' path='S/Method[@name="IsValid"]/*'/>
		public override bool IsValid(object value)
		{
			// Empty values (null, DBNull, empty string) are always valid; a range check applies
			// only to values that convert to a number.
			if (value == null || value == DBNull.Value || (value is string && ((string) value).Length == 0))
			{
				return true;
			}

			//number format
			double number;
			string _form = value as string;
			if (_form != null)
			{
                // Formula text is accepted without evaluation.
                if (AllowUserFormulas && _form[0] == '=')
                    return true;

				// The string is read with the invariant culture and currency styles, so "$1,234.5"
				// and "1e3" both pass. Text that fails counts as valid only in fraction mode,
				// where entries such as "1 1/2" must be allowed.
				if (!Double.TryParse(_form, NumberStyles.Currency | NumberStyles.AllowExponent | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number))
				{
					return FractionMode == true;
				}
			}
			else
			{
				// Calculation errors from either calc engine are never valid numbers.
				if (value is GrapeCity.CalcEngine.CalcError || value is FarPoint.CalcEngine.CalcError)
				{
					return false;
				}
				try
				{
					try
					{
                        // A conversion failure of any kind is turned into ArgumentException and
                        // handled like unparseable text, so in fraction mode it is treated as
                        // valid.
                        number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					}
					catch
					{
						throw new ArgumentException();
					}
				}
				catch (ArgumentException)
				{
					return FractionMode == true;
				}
			}
			//check limits
			if (bIsPainting == true)
				return true;

			// Inclusive on both ends. While painting, bIsPainting skips this check so an
			// out-of-range value still renders.
			return (this._minimumValue <= number) && (number <= this._maximumValue);
		}

        /// <summary>
        /// In edit-as-fraction mode the editor shows the fraction text (for example "1 1/2") rather
        /// than the raw number.
        /// </summary>
        public override void SetEditorValue(object value)
        {
			if (FractionMode && !FractionRenderOnly)
			{
                value = this.Format(value);
            }
            base.SetEditorValue(value);
        }

        /// <summary>
        /// Gets the preferred size of the cell, leaving room for the spin buttons when they are shown.
        /// </summary>
        /// <include file='Cell_CellType.xml' path='S/Method[@name="GetPreferredSize" and not(@target)]/*'/>
        public override System.Drawing.Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // The spin buttons take about one vertical scroll bar's width, scaled by zoom and by
            // 96 over the current DPI; for example, a 17-pixel scroll bar at zoom 1 and 96 DPI
            // takes 17 pixels. The width is removed before measuring and added back after.
            if (spinButton && !useTouchEditor && appearance.DrawSecondaryButton)
            {
                size.Width = size.Width - (int)(SystemInformation.VerticalScrollBarWidth * zoomFactor * 96f / DPIUtils.CurrentDPI.Width);
            }
            Size sz = base.GetPreferredSize(g, size, appearance, value, zoomFactor);
            if (spinButton && !useTouchEditor && appearance.DrawSecondaryButton)
            {
                sz.Width = sz.Width + (int)(SystemInformation.VerticalScrollBarWidth * zoomFactor * 96f / DPIUtils.CurrentDPI.Width);
            }
            return sz;
        }

		/// <summary>
		/// Outer bounds enforced by the MinimumValue and MaximumValue setters.
		/// </summary>
		internal static double MaximumLimit
		{
			get
			{
				return 999999999999999d;
			}
		}
		internal static double MinimumLimit
		{
			get
			{
				return -999999999999999d;
			}
		}

        /// <summary>
        /// Mask text without leading zeros; GetNewFormat adds the decimal part and the separator
        /// prefix.
        /// </summary>
        internal string numberFormat = "999999999999999";
        
        /// <summary>
        /// Same width as numberFormat but with '0', chosen by GetNewFormat when leading zeros are
        /// in effect.
        /// </summary>
        private string leadZeroFormat = "000000000000000";

        private FractionDenominatorPrecision _fractionDenominatorPrecision = FractionDenominatorPrecision.Auto;

        private int _fractionDenominatorDigits = 3;

        private string _fractionCustomFormat = "# ???/???";

        private bool _fractionConvertWholeNumbers = false;

        private bool _fractionMode = false;

        private bool _fractionRenderOnly = false;

        /// <summary>
        /// Set only for the duration of base.PaintCell, so IsValid skips its range test while the
        /// cell is drawn.
        /// </summary>
        private bool bIsPainting = false;

        /// <summary>
        /// Parses fraction text into a double. For example, "-1 1/2" loses its sign, splits into
        /// whole part 1 and fraction parts "1" and "2", and returns -1.5. Parentheses also mark a
        /// negative, so "(3/4)" gives -0.75. Text containing the culture's decimal separator is
        /// parsed as a plain decimal, and success reports whether parsing worked.
        /// </summary>
        internal static double ParseFraction(string text, out bool success)
        {
            success = true;
            bool isNegative = false;
            int originalLength = 0;
            char[] mTrimChars = new char[]{
                '(',
                ')'
            };
            if (text == null) {
                success = false;
                return 0;
            }
            originalLength = text.Length;
            // Negativity is inferred from a length change: any parenthesis stripped from the ends,
            // or any negative sign removed anywhere, marks the result negative.
            text = text.Trim(mTrimChars);
            text = text.Replace(NumberFormatInfo.CurrentInfo.NegativeSign, "");
            if (originalLength != text.Length) {
                isNegative = true;
            }
            text = text.Trim(' ');
            // The current culture's separator is used here, not the cell's DecimalSeparator; "1.5"
            // returns 1.5 in a culture that uses '.'.
            if (text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
            {
                double decimalValue;
                if (double.TryParse(text, out decimalValue))
                {
                    if (!isNegative)
                    {
                        return decimalValue;
                    }
                    return -decimalValue;
                }
                success = false;
                return 0;
            }
            int partCount;
            int wholePart = 0;
            string[] fractionParts;
            char[] slashSeparator = new char[]{'/'};
            char[] spaceSeparator = new char[]{' '};
            // Runs of spaces are collapsed first, so "1   1/2" splits into exactly two words.
            if (text.LastIndexOf(" ") > -1)
            {
                do
                {
                    text = text.Replace("  ", " ");
                }
                while (text.IndexOf("  ") >= 0);

                string[] words = text.Split(spaceSeparator);
                // The first word must be an integer whole part; otherwise parsing fails and 0 is
                // returned.
                if (words.Length == 2)
                {
                    success = int.TryParse(words[0], out wholePart);
                    if (!success)
                    {
                        return 0;
                    }
                    fractionParts = words[1].Split(slashSeparator);
                }
                else if (words.Length > 2)
                {
                    // For three or more words, everything after the whole part is joined without
                    // spaces, so "1 1 / 2" becomes whole 1 and fraction "1/2".
                    success = int.TryParse(words[0], out wholePart);
                    if (!success)
                    {
                        return 0;
                    }
                    string rest = string.Empty;
                    for (int i = 1; i < words.Length; i++)
                    {
                        rest = rest + words[i];
                    }
                    do
                    {
                        rest = rest.Replace(" ", "");
                    }
                    while (rest.IndexOf(" ") >= 0);
                    fractionParts = rest.Split(slashSeparator);
                }
                else
                {
                    fractionParts = text.Split(slashSeparator);
                }
            }
            else
            {
                fractionParts = text.Split(slashSeparator);
            }

            partCount = fractionParts.Length;
            // Exactly one slash: whole part plus numerator over denominator. A whole part can come
            // only from the space-separated form above.
            if (partCount == 2)
            {
                double result = 0;
                double numerator;
                success = double.TryParse(fractionParts[0], out numerator);
                if (!success)
                {
                    return result;
                }
                double denominator;
                success = double.TryParse(fractionParts[1], out denominator);
                if (!success)
                {
                    return result;
                }
                result = wholePart + (numerator / denominator);
                result = isNegative ? -result : result;
                return result;
            }
            // No slash at all: the text must be an integer, read with the invariant culture and
            // any number style; for example "7" returns 7.
            if (!text.Contains("/"))
            {
                success = int.TryParse(fractionParts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out wholePart);
                if (!success)
                {
                    return 0;
                }
            }			
			if ((!isNegative)) {
				return wholePart;
			}
			return -(double)wholePart;
		}

        /// <summary>
        /// Turns a value into fraction text such as "2 3/4". For a double 2.75 under Auto precision
        /// with three denominator digits, the text "2.75" gives 2 decimals and a starting
        /// denominator of 100; GetFraction then reduces 0.75 to 3/4, and the result is "2 3/4".
        /// Values outside MinimumValue or MaximumValue give null.
        /// </summary>
        private string ConvertDecimalToFraction(object value)
        {
            long denominator = 100L;
            long numerator;
            long wholePart;
            bool fixedDenominator = true;
            bool isNegative = false;
            double absolute;
            double fractionPart;

            // Only double, decimal, float and int count as numeric here; any other type goes
            // through ParseFraction in the else branch.
            if (IsNumeric(value))
            {
                int decimalDigits = 0;
                string text = value.ToString();
                double number = Convert.ToDouble(value);
                // Out-of-range numbers produce null, which is what Format then returns.
                if ((number < MinimumValue) || (number > MaximumValue))
                {
                    return null;
                }

                if (number < 0)
                {
                    isNegative = true;
                }
                value = Math.Abs(number);
                // The decimal count comes from the value's text in the current culture; for
                // example, "0.125" gives 3.
                if (text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                {
                    decimalDigits = text.Length - (text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + 1);
                }

                switch (this.FractionDenominatorPrecision)
                {
                    case FractionDenominatorPrecision.Custom:
                        {
                            // The denominator comes from the digits after the slash: for "#
                            // ???/???" the part "???" splits into 4 pieces, giving 10 to the power
                            // 3, that is 1000. A format without exactly one slash or without '?'
                            // keeps the initial 100.
                            string[] formatParts = this._fractionCustomFormat.Split('/');
                            if (formatParts.Length != 2)
                            {
                                break;
                            }

                            string[] placeholders = formatParts[1].Split('?');
                            if (placeholders.Length < 2)
                            {
                                break;
                            }
                            // This denominator is used only as a bound: it later becomes the limit
                            // (denominator - 1) for GetDecimalToRatio.
                            denominator = (long)Math.Pow(10, placeholders.Length - 1);
                            fixedDenominator = false;
                            break;
                        }
                    case FractionDenominatorPrecision.Halves:
                        {
                            denominator = 2;
                            break;
                        }
                    case FractionDenominatorPrecision.Quarters:
                        {
                            denominator = 4;
                            break;
                        }
                    case FractionDenominatorPrecision.Eighths:
                        {
                            denominator = 8;
                            break;
                        }
                    case FractionDenominatorPrecision.Sixteenths:
                        {
                            denominator = 16;
                            break;
                        }
                    case FractionDenominatorPrecision.ThirtySeconds:
                        {
                            denominator = 32;
                            break;
                        }
                    case FractionDenominatorPrecision.SixtyFourths:
                        {
                            denominator = 64;
                            break;
                        }
                    case FractionDenominatorPrecision.Tenths:
                        {
                            denominator = 10;
                            break;
                        }
                    case FractionDenominatorPrecision.Hundredths:
                        {
                            denominator = 100;
                            break;
                        }
                    case FractionDenominatorPrecision.Thousandths:
                        {
                            denominator = 1000;
                            break;
                        }
                    default:
                        {
                            // Auto, and any precision not listed above: 10 to the power of the
                            // smaller of the value's decimal count and FractionDenominatorDigits.
                            // For example, 0.5 gives 10, and 0.12345 with 3 digits gives 1000.
                            denominator = (long)Math.Pow(10, (double)Math.Min(decimalDigits, this.FractionDenominatorDigits));
                            fixedDenominator = false;
                            break;
                        }
                }
            }
            else
            {
                // Non-numeric input, usually text, is validated but returned as typed. A value
                // that parses to zero gives "0", an out-of-range value gives null, and unparseable
                // text gives an empty string.
                bool parsed = true;
                double parsedValue = (value != null) ? ParseFraction(value.ToString(), out parsed) : 0;
                if (parsed)
                {
                    if ((value != null) && (parsedValue == 0))
                    {
                        return "0";
                    }
                    if ((parsedValue < MinimumValue) || (parsedValue > MaximumValue))
                    {
                        return null;
                    }
                    if (value == null)
                    {
                        return string.Empty;
                    }
                    return value.ToString();
                }
                return string.Empty;
            }
            // In the numeric branch, value was replaced above by its absolute value as a double.
            try
            {
                absolute = Convert.ToDouble(value);
            }
            catch
            {
                double.TryParse(value.ToString(), out absolute);
            }
            wholePart = (long)absolute;
            fractionPart = Math.Abs(absolute - wholePart);
            // First numerator for the fixed denominators, rounded through a "0" format. For
            // example, 2.99 in quarters gives 4 times 0.99, which is 3.96 and rounds to 4.
            numerator = Convert.ToInt64((denominator * fractionPart).ToString("0"));
            // Auto and Custom replace that first guess with a continued-fraction result. With
            // FractionConvertWholeNumbers the whole value goes into the fraction, so 2.75 becomes
            // 11/4.
            if ((this.FractionDenominatorPrecision == FractionDenominatorPrecision.Custom) || (this.FractionDenominatorPrecision == FractionDenominatorPrecision.Auto))
            {
                int digits = 15;
                double fraction = absolute - wholePart;
                if (FractionConvertWholeNumbers)
                {
                    fraction = absolute;
                    wholePart = 0;
                }
                // Custom always uses the bounded search. Auto uses it only when the starting
                // denominator has more digits than FractionDenominatorDigits and the fraction is
                // nonzero; otherwise GetFraction runs unbounded.
                if ((this.FractionDenominatorPrecision == FractionDenominatorPrecision.Custom) || ((this.FractionDenominatorPrecision == FractionDenominatorPrecision.Auto) && (denominator.ToString().Length > this.FractionDenominatorDigits) && (fractionPart != 0)))
                {
                    GetDecimalToRatio(fraction, denominator - 1L, ref numerator, ref denominator);
                }
                else
                {
                    GetFraction(fraction, digits, ref numerator, ref denominator);
                }
            }

            // A rounded-up numerator carries into the whole part; for example, 2.99 in quarters is
            // 4/4, which becomes whole 3 with no fraction.
            if (numerator == denominator)
            {
                numerator = 0L;
                wholePart += 1L;
            }

            if ((numerator != 0L) || FractionConvertWholeNumbers)
            {
                // Named precisions run Euclid's algorithm on numerator and denominator, but they
                // set fixedDenominator to true, so 0.25 in eighths stays "2/8" rather than "1/4".
                if ((this.FractionDenominatorPrecision != FractionDenominatorPrecision.Custom) && (this.FractionDenominatorPrecision != FractionDenominatorPrecision.Auto))
                {
                    long divisor = denominator;
                    long remainder = numerator;
                    if (remainder != 0L)
                    {
                        long next;
                        do
                        {
                            next = divisor % remainder;
                            divisor = remainder;
                            remainder = next;
                        }
                        while (next != 0L);
                    }
                    if (!fixedDenominator)
                    {
                        numerator /= divisor;
                        denominator /= divisor;
                    }
                    // For example, 2.5 in halves becomes numerator 2 times 2 plus 1, which is 5,
                    // giving "5/2".
                    if (FractionConvertWholeNumbers)
                    {
                        numerator = (Math.Abs(wholePart) * denominator) + numerator;
                        wholePart = 0;
                    }
                }
                if ((wholePart < 0) || (numerator < 0))
                {
                    numerator = Math.Abs(numerator);
                }
                // Negatives follow the resolved NegativeFormat; for example, -1.5 in halves gives
                // "-1 1/2" with NegativeSignBefore and "(1 1/2)" with Parentheses.
                if (isNegative && ((wholePart != 0) || (numerator != 0)))
                {
                    string whole = (wholePart == 0) ? "" : wholePart.ToString();
                    string fractionText = (numerator == 0) ? "" : " " + numerator.ToString() + "/" + denominator.ToString();
                    string negativeSign = NumberFormatInfo.CurrentInfo.NegativeSign;
                    switch (this.GetNegativeFormatValue())
                    {
                        case NegativeFormat.Parentheses:
                            return "(" + whole + fractionText + ")";
                        case NegativeFormat.NegativeSignBefore:
                            return negativeSign + whole + fractionText;
                        case NegativeFormat.NegativeSignBeforeWithSpace:
                            return negativeSign + " " + whole + fractionText;
                        case NegativeFormat.NegativeSignAfter:
                            return whole + fractionText + negativeSign;
                        case NegativeFormat.NegativeSignAfterWithSpace:
                            return whole + fractionText + " " + negativeSign;
                    }
                    return null;
                }
                // A numeric zero is shown as "0" rather than as an empty string.
                if (IsNumeric(value) && (Convert.ToDouble(value) == 0))
                {
                    return "0";
                }
                return ((wholePart == 0) ? "" : wholePart.ToString()) + ((numerator == 0) ? "" : ((wholePart == 0) ? "" : " ") + numerator.ToString() + "/" + denominator.ToString());
            }
            // Reached when the fraction part rounded to zero, so only the whole part is shown,
            // with the same negative styles as above.
            if (isNegative && ((wholePart != 0) || (numerator != 0)))
            {
                string negativeSign = NumberFormatInfo.CurrentInfo.NegativeSign;
                switch (this.GetNegativeFormatValue())
                {
                    case NegativeFormat.Parentheses:
                        return "(" + wholePart.ToString() + ")";
                    case NegativeFormat.NegativeSignBefore:
                        return negativeSign + wholePart.ToString();
                    case NegativeFormat.NegativeSignBeforeWithSpace:
                        return negativeSign + " " + wholePart.ToString();
                    case NegativeFormat.NegativeSignAfter:
                        return wholePart.ToString() + negativeSign;
                    case NegativeFormat.NegativeSignAfterWithSpace:
                        return wholePart.ToString() + " " + negativeSign;
                }
                return null;
            }
            return wholePart.ToString();
        }

        /// <summary>
        /// Finds a fraction close to value by continued-fraction convergents, keeping the
        /// denominator below maxDenominator. For 0.75 with a limit of 999, the terms are 0, 1 and
        /// 3, which give 1/1 and then 3/4; 3/4 matches exactly, so it is returned.
        /// </summary>
        private void GetDecimalToRatio(double value, long maxDenominator, ref long numerator, ref long denominator)
        {
            double tolerance = 0;
            int maxIterations = 15;
            long limit = long.MaxValue;
            double remainder = value;
            long term = (long)Math.Floor(remainder);
            if (term > limit)
            {
                return;
            }
            if (Math.Abs((double)(term - value)) < tolerance)
            {
                numerator = term;
                denominator = 1;
                return;
            }
            long prevNumerator = 1;
            long prevDenominator = 0;
            long currNumerator = term;
            long currDenominator = 1;
            long nextNumerator = 0;
            long nextDenominator = 1;
            int iterations = 0;
            bool done = false;
            // Each pass computes the next convergent from the previous two; the loop stops after
            // 15 iterations, on an exact match, or when the next denominator would reach
            // maxDenominator.
            do
            {
                iterations++;
                double reciprocal = 1 / (remainder - term);
                long nextTerm = (long)Math.Floor(reciprocal);
                nextNumerator = (nextTerm * currNumerator) + prevNumerator;
                nextDenominator = (nextTerm * currDenominator) + prevDenominator;
                if ((nextNumerator > limit) || (nextDenominator > limit))
                {
                    return;
                }
                double approximation = ((double)nextNumerator) / ((double)nextDenominator);
                if ((iterations < maxIterations) && (Math.Abs(approximation - value) > tolerance) && (nextDenominator < maxDenominator))
                {
                    prevNumerator = currNumerator;
                    currNumerator = nextNumerator;
                    prevDenominator = currDenominator;
                    currDenominator = nextDenominator;
                    term = nextTerm;
                    remainder = reciprocal;
                }
                else
                {
                    done = true;
                }
            }
            while (!done);
            // If the iteration limit is hit, the caller's numerator and denominator are left as
            // they came in.
            if (iterations >= maxIterations)
            {
                return;
            }
            // The last convergent is kept if it fits under the limit; otherwise the one before it
            // is used.
            if (nextDenominator < maxDenominator)
            {
                numerator = nextNumerator;
                denominator = nextDenominator;
                return;
            }
            numerator = currNumerator;
            denominator = currDenominator;
        }

        /// <summary>
        /// Expands value as a continued fraction for up to maxIterations terms and writes each
        /// convergent into numerator and denominator, so the last one computed is the result. For
        /// 0.75 the terms 0, 1 and 3 give 0/1, 1/1 and then 3/4.
        /// </summary>
        private void GetFraction(double value, int maxIterations, ref long numerator, ref long denominator)
        {
            double remainderTolerance = 0.000001;
            double valueTolerance = 0.00000001;
            double remainder = value;
            long term;
            long currNumerator = 1;
            long currDenominator = 0;
            long prevNumerator = 0;
            long prevDenominator = 1;
            for (int i = 0; i < maxIterations; i++)
            {
                term = (int)remainder;
                remainder -= term;
                numerator = (currNumerator * term) + prevNumerator;
                denominator = (currDenominator * term) + prevDenominator;
                prevNumerator = currNumerator;
                prevDenominator = currDenominator;
                currNumerator = numerator;
                currDenominator = denominator;
                // Stops once the leftover remainder is below 1e-6 or the convergent is within 1e-8
                // of value; otherwise the remainder is inverted to get the next term.
                if ((remainder < remainderTolerance) || (Math.Abs(value - numerator / denominator) < valueTolerance))
                {
                    break;
                }
                remainder = 1 / remainder;
            }
        }

        /// <summary>
        /// Only these four boxed types count; for example, a boxed long or short is treated as
        /// non-numeric by the fraction code and by PaintCell.
        /// </summary>
        private bool IsNumeric(object value)
        {
			if (value is double || value is decimal || value is float || value is int)
				return true;
			else
				return false;
		}


        /// <summary>
        /// Valid values are returned unchanged with true. Otherwise, when an editor formatter
        /// exists, the value is round-tripped through the mask and clamped into the range, and the
        /// clamped number is stored in correctedValue.
        /// </summary>
        internal override bool TryTruncateValue(object value, out object correctedValue)     
        {
            if (IsValid(value))
            {
                correctedValue = value;
                return true;
            }
            correctedValue = null;

            if (editor != null && editor.Formatter != null)
            {
                try
                {
                    double number;
                    object formatted = editor.Formatter.FromFormattedString(editor.Formatter.ToFormattedString(value));
                    if (!double.TryParse(formatted.ToString(), out number))
                    {
                        return false;
                    }

                    // Clamps the number to the nearest bound; a value already inside the range
                    // keeps its round-tripped number.
                    if (number < _minimumValue)
                        correctedValue = _minimumValue;
                    else if (number > _maximumValue)
                        correctedValue = _maximumValue;
                    else
                        correctedValue = number;

					// The clamped bound is formatted again, because rounding by the mask could
					// push it back outside the range.
					formatted = editor.Formatter.FromFormattedString(editor.Formatter.ToFormattedString(correctedValue));

                    double result;
                    if (!double.TryParse(formatted.ToString(), out result))
                    {
                        return false;
                    }
                    // Example: a maximum of 9.995 shown at 2 places, if the mask rounds it up to
                    // 10.00, is scaled to 999.5, truncated to 999 and scaled back to 9.99. A
                    // minimum of -9.995 that turns into -10.00 becomes -999.5, is truncated toward
                    // zero to -999, and scaled back gives -9.99.
                    if ((result < _minimumValue) || (result > _maximumValue))
                    {
						//  the formatter sometimes rounds, so the value is truncated toward the range instead.
                        double formattedValue = result; 
                        int decimalPlaces = editor.Formatter.RegionSettings.NumberDecimalDigits;

                        result = (double)correctedValue;
                        double RoundMidP = Math.Pow(10, Math.Abs(decimalPlaces));
                        if (double.IsNaN(RoundMidP) || (double.IsPositiveInfinity(RoundMidP)) || (double.IsNegativeInfinity(RoundMidP))) 
                        {
                            return false;
                        }

						// A negative digit count divides instead of multiplying, so both branches
						// move in the same direction.
						if (decimalPlaces < 0)
							result = result / RoundMidP;
						else
							result = result * RoundMidP;

							
						// Values over the maximum are rounded down toward the range; values under
						// the minimum are rounded up toward it.
						if (formattedValue > _maximumValue)
						{
							if (result < 0)
								result = Math.Floor(result);
							else
								result = Math.Truncate(result);
						}
						else
						{
                            if (result < 0)
                                result = Math.Truncate(result); 
                            else
                                result = Math.Ceiling(result); 
						}

						if (decimalPlaces < 0)
							result = result * RoundMidP; 
						else
							result = result / RoundMidP;
					}

                    correctedValue = result;
                }
                catch
                {
                    return false;
                }
            }
            // This path returns false even after correctedValue has been set above.
            return false;
        }

        /// <include file='Cell_CellType.xml' path='S/Method[@name="PaintCell" and @version="NumberCellType"]/*'/>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // The appearance object is changed in place for red negatives, so its original
            // UseGdiFont and ForeColor are saved and restored in the finally block.
            object val = value;
            bool shouldOverrideForeColor = appearance.UseGdiFont;
            Color cachedColor = appearance.ForeColor;

            // Only fraction mode recolors here and converts the value to fraction text before
            // drawing; other modes pass the value through unchanged.
            if (FractionMode && value != null)
            {
                if (IsNumeric(value))
                {
                    Color interalcachedColor1 = cachedColor;

                    bool fConditonalFormatted =
                        ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance,
                            ExtraRendererSettings, value, ref interalcachedColor1);

                    // A fore color from conditional formatting takes precedence; only without one
                    // are negatives drawn in red when NegativeRed is on.
                    if (fConditonalFormatted == false)
                    {
                        double d = Convert.ToDouble(value);
                        if (d < 0 && NegativeRed)
                        {
                            appearance.ForeColor = Color.Red;
                            appearance.UseGdiFont = true;
                        }
                    }
                }
                val = ConvertDecimalToFraction(value);
            }
            // bIsPainting is set for the base paint so IsValid does not reject out-of-range values
            // while drawing, and is cleared in finally even if painting throws.
            try
            {
                bIsPainting = true;
				base.PaintCell(g, r, appearance, val, isSelected, isLocked, zoomFactor);
			}
			finally
			{
				bIsPainting = false;
                appearance.UseGdiFont = shouldOverrideForeColor;
                appearance.ForeColor = cachedColor;
            }
        }

        #region IReuseEditorControl interface

        /// <summary>
        /// Only a GeneralEditor can be reused for this cell type.
        /// </summary>
        public bool IsReusable(Control control)
        {
            return control is GeneralEditor;
        }

        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }

        /// <summary>
        /// The sub-editor is created before base initialization, as in GetEditorControl; the
        /// formula flag is then forwarded to the GeneralEditor so it accepts '=' input.
        /// </summary>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            CreateSubEditor(appearance);
            base.InitializeEditorControl(control, appearance, zoomFactor);
            var generalEditor = control as GeneralEditor;
            if (generalEditor != null)
                generalEditor.AllowFormulas = this.AllowUserFormulas;
        }

        #endregion
    }
}
