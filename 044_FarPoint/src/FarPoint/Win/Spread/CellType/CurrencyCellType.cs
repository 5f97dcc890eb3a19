using System;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.Win;
using FarPoint.Win.Design;
using FarPoint.Win.Spread;
using CalcError = FarPoint.CalcEngine.CalcError;
using iCalcErr= GrapeCity.CalcEngine.CalcError;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.SuperEdit;
using GrapeCity.Spreadsheet;
namespace FarPoint.Win.Spread.CellType {
	/// <summary>
	/// Encapsulates a cell type that represents currency values.
	/// </summary>
	[Serializable,FpDescription("CurrencyCellType")]
	public class CurrencyCellType : EditBaseCellType, ISerializable, INumFmtSupportCellType, IReuseEditorControl2, IReuseEditorControl
	{
		private const int VersionNumber = 0;

		/// <summary>
		/// Twenty-nine digit placeholders cover the widest integer part a decimal can hold. The
		/// mask is built from this string or from the leading-zero variant below.
		/// </summary>
		private string numberFmtString = new string('9', 29);
		private string leadZeroFmtString = new string('0', 29);
		/// <summary>
		/// The default range is -999999999 / 100 = -9999999.99 to 9999999.99, which matches the
		/// DefaultValue attributes on MinimumValue and MaximumValue.
		/// </summary>
		private decimal minVal = (decimal)-999999999 / 100;
		private decimal maxVal = (decimal)999999999 / 100;
		private bool mshowSeparator=false;
		private bool mshowCurrencySymbol=true;
		private string decimalChar=null;
		private string separatorChar=null;
		private bool mfixedPoint=true;
		/// <summary>
		/// -1 means use the regional currency decimal digits. See GetDecimalPlacesValue.
		/// </summary>
		private int mdecimalPlaces=-1;
		private CurrencyNegativeFormat mnegativeFormat=CurrencyNegativeFormat.UseRegional;
		private CurrencyPositiveFormat mpositiveFormat=CurrencyPositiveFormat.UseRegional;
		private string mcurrencySymbol=null;
		private LeadingZero leadZero=LeadingZero.UseRegional;
		private string mcaloktext;
		private string mcalcanceltext;


		/// <summary>
		/// Tries to turn an out-of-range value into one inside [minVal, maxVal]. A value that
		/// already passes IsValid is returned unchanged with true. Otherwise valueOut holds the
		/// clamped and rounded value, and the method returns false.
		/// </summary>
		internal override bool CoerceToValidValue(object valueIn, out object valueOut)
		{
			if (IsValid(valueIn))
			{
				valueOut = valueIn;
				return true;
			}
			valueOut = null;
			// Without an editor formatter there is no way to reformat the input, so valueOut stays
			// null.
			if (editor != null && editor.Formatter != null)
			{
				try
				{
					decimal value;
					// Work on a clone so the cell's symbol and decimal digits never change the
					// process-wide culture.
					System.Globalization.NumberFormatInfo currentCulture = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
					if(!string.IsNullOrEmpty(CurrencySymbol))
					{
						currentCulture.CurrencySymbol = CurrencySymbol;
					}
					if (DecimalPlaces >= 0)
					{
						currentCulture.CurrencyDecimalDigits = DecimalPlaces;
					}
					// The value is rendered through the mask first, then parsed back. What is
					// compared to the limits is therefore what the mask can show, not the raw
					// input.
					value = decimal.Parse(editor.Formatter.ToFormattedString(valueIn), System.Globalization.NumberStyles.Currency, currentCulture);
					if (value < minVal)
						valueOut = minVal;
					else if (value > maxVal)
						valueOut = maxVal;
					else
						valueOut = value;

					// Formatting the clamped value again can still land outside the limits. It can
					// drift past the limit when the mask rounds it to fewer decimal digits.
					decimal unFormattedValue = decimal.Parse(editor.Formatter.ToFormattedString(valueOut), System.Globalization.NumberStyles.Currency, currentCulture);
					if (unFormattedValue < minVal || unFormattedValue > maxVal)
					{
						decimal unFormattedValueTmp = unFormattedValue;
						//handle low precision arithmetical error after adding e.g. 1234567890.1234
						var decimalDigits = editor.Formatter.RegionSettings.CurrencyDecimalDigits;
						unFormattedValue = (decimal)valueOut;
						// Scale to whole units of the last shown digit. With 2 currency decimal
						// digits, mul = 100, and 9999999.999 becomes 999999999.9.
						decimal mul = (decimal)Math.Pow(10d, Math.Abs(decimalDigits));
						unFormattedValue *= mul;
						// Past the maximum, cut the extra digits toward zero so the result does
						// not round back above maxVal. In the example, 999999999.9 becomes
						// 999999999, and dividing by 100 gives 9999999.99.
						if (unFormattedValueTmp > maxVal)
						{
							if (unFormattedValue < 0.1M)
							{
								unFormattedValue = Math.Floor(unFormattedValue);
							}
							else
							{
								unFormattedValue = decimal.Truncate(unFormattedValue);
							}
						}
						else
						{
							// Below the minimum, the scaled value is rounded up toward zero for
							// the same reason, so it does not fall back below minVal.
							if (unFormattedValue < 0.1M)
							{
								unFormattedValue = decimal.Truncate(unFormattedValue);
							}
							else
							{
								unFormattedValue = Math.Ceiling(unFormattedValue);
							}

						}
						unFormattedValue /= mul;
					}
					valueOut = unFormattedValue;

				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Clones a currency cell type object.
		/// </summary>
		/// <returns>A clone object</returns>
		public override object Clone()
		{
			// The base clone can hand back this same instance. Rebuilding the formatter then would
			// replace the live one, so the method returns early.
			CurrencyCellType clone = (CurrencyCellType)base.Clone();
			if(this == clone) {
				return this;
			}
			if (this.BackgroundImage != null) {
				clone.BackgroundImage = (Picture)this.BackgroundImage.Clone();
			}
			// The clone gets its own formatter so that later changes on one cell type do not alter
			// the other's mask. Regional settings are copied from this instance's formatter when
			// it has one.
			clone.formatter = new MaskFormatter(MaskType.Custom, this.GetNewFormat());
			if(base.formatter != null) {
				clone.formatter.RegionSettings = (IRegionalSettings)((ICloneable)base.formatter.RegionSettings).Clone();
			}
			clone.SetNewFormat();
			return clone;
		}

		/// <summary>
		/// Constructs the currency cell type.
		/// </summary>
		public CurrencyCellType()
		{
			mcaloktext = ResourceHolder.Resources.GetString("Calculator.OK");
			mcalcanceltext = ResourceHolder.Resources.GetString("Calculator.Cancel");
			// The formatter must exist before ApplyPositiveFormat, ApplyNegativeFormat and
			// SetNewFormat run, because they write into its RegionSettings.
			base.formatter = new MaskFormatter(MaskType.Custom, numberFmtString);
			((MaskFormatter)base.formatter).ManageInput.MinimumValue = minVal;
			((MaskFormatter)base.formatter).ManageInput.MaximumValue = maxVal;
			base.itemDataType = EnumeratedType.Decimal;
			ApplyPositiveFormat();
			ApplyNegativeFormat();
			SetNewFormat();
		}

		/// <summary>
		/// Constructs a <see cref="CurrencyCellType" /> that is a copy of an existing currency cell type.
		/// </summary>
		/// <param name="t"> Represents the <see cref="CurrencyCellType" /> to be copied.</param>
		public CurrencyCellType(CurrencyCellType t)
		{
			StringTrim = t.StringTrim;
			base.negativeRed = t.negativeRed;
			base.spinButton = t.spinButton;
			TextOrientation = t.TextOrientation;
			TextRotationAngle = t.TextRotationAngle;
			base.spinWrap = t.spinWrap;
			base.spinIntegerIncrement = t.spinIntegerIncrement;
			base.spinDecimalIncrement = t.spinDecimalIncrement;
			BackgroundImage = t.BackgroundImage;
			AcceptsArrowKeys = t.AcceptsArrowKeys;
			base.itemDataType = t.itemDataType;
			// A sub-editor that cannot be cloned is not copied. It is then created on demand by
			// InitializeSubEditor.
			if (t.subEditor is System.ICloneable)
			{
				subEditor = (ISubEditor)((System.ICloneable)t.subEditor).Clone();
				base.mUsingDefaultSubEditor = false;
			}
			base.flyOutEdit = t.flyOutEdit;
			base.customEditController = t.customEditController;
			ReadOnly = t.ReadOnly;
			Static = t.Static;
			mcalcanceltext = t.mcalcanceltext;
			mcaloktext = t.mcaloktext;
			this.NullDisplay = t.NullDisplay;
			this.overflowChar = t.overflowChar;
			this.AutoCompleteMode = t.AutoCompleteMode;
			this.AutoCompleteSource = t.AutoCompleteSource;

			AutoCompleteCustomSource = t.AutoCompleteCustomSource;
			EnableSubEditor = t.EnableSubEditor;
			FocusPosition = t.FocusPosition;

			// All format fields must be copied before the formatter below is built, because every
			// Get...Value helper reads them.
			numberFmtString = t.numberFmtString;
			leadZeroFmtString = t.leadZeroFmtString;
			minVal = t.minVal;
			maxVal = t.maxVal;
			mshowSeparator = t.mshowSeparator;
			mshowCurrencySymbol = t.mshowCurrencySymbol;
			decimalChar = t.decimalChar;
			separatorChar = t.separatorChar;
			mfixedPoint = t.mfixedPoint;
			mdecimalPlaces = t.mdecimalPlaces;
			mnegativeFormat = t.mnegativeFormat;
			mpositiveFormat = t.mpositiveFormat;
			mcurrencySymbol = t.mcurrencySymbol;
			leadZero = t.leadZero;
			formatter = new MaskFormatter(MaskType.Custom, numberFmtString);
			((MaskFormatter)formatter).ManageInput.MinimumValue = minVal;
			((MaskFormatter)formatter).ManageInput.MaximumValue = maxVal;
			((MaskFormatter)formatter).RegionSettings.CurrencySymbol = GetCurrencySymbolString();
			((MaskFormatter)formatter).RegionSettings.CurrencyDecimalDigits = GetDecimalPlacesValue();
			((MaskFormatter)formatter).RegionSettings.CurrencyDecimalSeparator = GetDecimalSeparatorString();
			((MaskFormatter)formatter).RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
			((MaskFormatter)formatter).RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
			((MaskFormatter)formatter).RegionSettings.CurrencyNegativePattern = (int)GetNegativeFormatValue();
			// SetNewFormat runs last. It rebuilds the mask from the fields and settings already
			// applied, and the apply methods also call it.
			ApplyNegativeFormat();
			ApplyPositiveFormat();
			base.itemDataType = EnumeratedType.Decimal;
			SetNewFormat();
		}
		/// <summary>
		/// Constructor to deserialize the object.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected CurrencyCellType(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The version is read but not used; all keys below are always expected. The key names
			// must stay identical to those written in GetObjectData.
			int saveVersion = info.GetInt32("CurrencyCellType_saveVersion");
			numberFmtString = info.GetString("numberFmtString");
			leadZeroFmtString = info.GetString("leadZeroFmtString");
			minVal = info.GetDecimal("minVal");
			maxVal = info.GetDecimal("maxVal");
			mshowSeparator = info.GetBoolean("mshowSeparator");
			mshowCurrencySymbol = info.GetBoolean("mshowCurrencySymbol");
			decimalChar = info.GetString("decimalChar");
			separatorChar = info.GetString("separatorChar");
			mfixedPoint = info.GetBoolean("mfixedPoint");
			mdecimalPlaces = info.GetInt32("mdecimalPlaces");
			mnegativeFormat = (CurrencyNegativeFormat)info.GetValue("mnegativeFormat", typeof(CurrencyNegativeFormat));
			mpositiveFormat = (CurrencyPositiveFormat)info.GetValue("mpositiveFormat", typeof(CurrencyPositiveFormat));
			mcurrencySymbol = info.GetString("mcurrencySymbol");
			leadZero = (LeadingZero)info.GetValue("leadZero", typeof(LeadingZero));
			// The calculator caption keys may be absent from a stream. The resource captions are
			// then used instead.
			try
			{
				//to support deserialized older version object.
				mcaloktext = info.GetString("mcaloktext");
				mcalcanceltext = info.GetString("mcalcanceltext");
			}
			catch
			{
				//Get the exception if it is serialized by older library.
				mcaloktext = ResourceHolder.Resources.GetString("Calculator.OK");
				mcalcanceltext = ResourceHolder.Resources.GetString("Calculator.Cancel");
			}

			formatter = new MaskFormatter(MaskType.Custom, numberFmtString);
			((MaskFormatter)formatter).ManageInput.MinimumValue = minVal;
			((MaskFormatter)formatter).ManageInput.MaximumValue = maxVal;
			((MaskFormatter)formatter).RegionSettings.CurrencySymbol = GetCurrencySymbolString();
			((MaskFormatter)formatter).RegionSettings.CurrencyDecimalDigits = GetDecimalPlacesValue();
			((MaskFormatter)formatter).RegionSettings.CurrencyDecimalSeparator = GetCurrencyDecimalSeparator();
			((MaskFormatter)formatter).RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
			((MaskFormatter)formatter).RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
			((MaskFormatter)formatter).RegionSettings.CurrencyNegativePattern = (int)GetNegativeFormatValue();
			((MaskFormatter)formatter).RegionSettings.CurrencyGroupSeparator = GetCurrencyGroupSeparatorString();
			ApplyNegativeFormat();
			ApplyPositiveFormat();
			base.itemDataType = EnumeratedType.Decimal;
			SetNewFormat();
		}
		/// <summary>
		/// Return the object data.
		/// </summary> 
		/// <param name="info"></param>
		/// <param name="context"></param>
		[
		SecurityPermission(SecurityAction.LinkDemand,Flags=SecurityPermissionFlag.SerializationFormatter),
		SecurityPermission(SecurityAction.Demand,Flags=SecurityPermissionFlag.SerializationFormatter)
		]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Keys written here must match the reads in the deserialization constructor, including
			// the saveVersion key.
			base.GetObjectData(info, context);
			info.AddValue("CurrencyCellType_saveVersion", VersionNumber);
			info.AddValue("numberFmtString", numberFmtString);
			info.AddValue("leadZeroFmtString", leadZeroFmtString);
			info.AddValue("minVal", minVal);
			info.AddValue("maxVal", maxVal);
			info.AddValue("mshowSeparator", mshowSeparator);
			info.AddValue("mshowCurrencySymbol", mshowCurrencySymbol);
			info.AddValue("decimalChar", decimalChar);
			info.AddValue("separatorChar", separatorChar);
			info.AddValue("mfixedPoint", mfixedPoint);
			info.AddValue("mdecimalPlaces", mdecimalPlaces);
			info.AddValue("mnegativeFormat", mnegativeFormat);
			info.AddValue("mpositiveFormat", mpositiveFormat);
			info.AddValue("mcurrencySymbol", mcurrencySymbol);
			info.AddValue("leadZero", leadZero);
			info.AddValue("mcaloktext", mcaloktext);
			info.AddValue("mcalcanceltext", mcalcanceltext);

		}



		/// <summary>
		/// Gets or sets the currency symbol.
		/// </summary>
		/// <value>A string that represents the currency symbol.</value>
		[
		DefaultValue(null),
		FpDescription("CurrencyCellType.CurrencySymbol")
		]
		public string CurrencySymbol
		{
			get
			{
				return mcurrencySymbol;
			}
			set
			{
				if (mcurrencySymbol != value)
				{
					// An empty string is stored as null, so it falls back to the regional currency
					// symbol.
					mcurrencySymbol = string.IsNullOrEmpty(value) ? null : value;
					if (formatter == null)
					{
						formatter = new MaskFormatter(MaskType.Custom, numberFmtString);
					}
					((MaskFormatter)formatter).RegionSettings.CurrencySymbol = GetCurrencySymbolString();
					SetNewFormat();
				}
			}
		}
		/// <summary>
		/// Sets the value of the .NET mask associated with the cell to the correct value, allowing the value to be displayed correctly.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void ApplyNegativeFormat()
		{
			// UseRegional resolves to the regional negative pattern before it is handed to the
			// formatter.
			int pattern = (int)GetNegativeFormatValue();
			if (base.formatter != null) {
				((MaskFormatter)base.formatter).RegionSettings.CurrencyNegativePattern = pattern;
			}
			this.SetNewFormat();
		}

		/// <summary>
		/// Set only while PaintCell runs, so IsValid skips the range check and out-of-range stored
		/// values still paint.
		/// </summary>
		private bool mIsPaintingCell = false;
		/// <summary>
		/// Displays the cell.
		/// </summary>
		/// <param name="g">Represents the drawing surface to paint in.</param>
		/// <param name="r"> Indicates the cell bounding box.</param>
		/// <param name="appearance">Contains information about the cell appearance.</param>
		/// <param name="value">Indicates the value in the cell.</param>
		/// <param name="isSelected">Indicates whether the cell is selected.</param>
		/// <param name="isLocked">Indicates whether the cell is locked.</param>
		/// <param name="zoomFactor">Indicates the current zoom factor.</param>
		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// The finally block resets the flag even when painting throws; otherwise later
			// validation would skip the range check.
			try
			{
				mIsPaintingCell = true;
				base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
			}
			finally
			{
				mIsPaintingCell = false;
			}
		}

		/// <summary>
		/// Returns the control to be used as the cell editor.
		/// </summary>
		/// <param name="appearance">Contains information about the cell appearance.</param>
		/// <param name="zoomFactor">Indicates the current zoom factor.</param>
		/// <returns>A Control object.</returns>
		public override Control GetEditorControl(Appearance appearance, float zoomFactor)
		{
			InitializeSubEditor(appearance);
			return base.GetEditorControl(appearance, zoomFactor);
		}

		/// <summary>
		/// A sub-editor is created only when none has been assigned and EnableSubEditor is on.
		/// flyOutEdit chooses between a touch number pad and a calculator popup.
		/// </summary>
		private void InitializeSubEditor(Appearance appearance)
		{
			if (subEditor == null && EnableSubEditor)
			{
				base.mUsingDefaultSubEditor = true;
				if (base.flyOutEdit)
				{
					subEditor = new InlineNumberEditor(appearance.VisualStyles);
					((InlineNumberEditor)subEditor).ScaleFactor = (appearance.TouchDropDownScale==0) ? 1 : appearance.TouchDropDownScale;
				}
				else
				{
					subEditor = (ISubEditor)new CalculatorPopup(mcaloktext,mcalcanceltext,appearance.VisualStyles);
				}
				if (base.flyOutEdit)
				{
					Control subControl = subEditor.GetSubEditorControl();
					if (subControl != null)
					{
						subControl.Scale(new SizeF(appearance.ScaleDimensionX, appearance.ScaleDimensionX));
					}
				}
			}
		}

		/// <summary>
		/// Returns the value of the control as an object.
		/// </summary>
		/// <param name="s">The string from which to parse a value.</param>
		/// <returns>The parsed value, or <see langword="null" /> if the string is empty, cannot be parsed or is not valid for the cell.</returns>
		public override object Parse(string s)
		{
			object o = null;
			if (s == null || s.Length == 0)
			{
				return null;
			}
			if (formatter != null)
			{
				try
				{
					decimal value;
					value = 0.0M;
					System.Globalization.NumberFormatInfo currentCulture = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
					if(!string.IsNullOrEmpty(CurrencySymbol))
					{
						currentCulture.CurrencySymbol = CurrencySymbol;
					}
					if (DecimalPlaces >= 0)
					{
						currentCulture.CurrencyDecimalDigits = DecimalPlaces;
					}
					// Currency style accepts the symbol, group separators and parentheses of the
					// cloned culture.
					if (decimal.TryParse(s, System.Globalization.NumberStyles.Currency, currentCulture, out value))
					{
						s = formatter.ToFormattedString(value);
						o = formatter.FromFormattedString(s);
					}
					if (o != null)
					{
						if (!IsValid(o))
						{
							return null;
						}
						return o;
					}
					// When culture parsing fails, the mask is asked to read the raw text directly.
					o = formatter.FromUnformattedString(s);
					if (o != null && !IsValid(o))
					{
						return null;
					}
					else
					{
						return o;
					}
				}
				catch
				{
					return null;
				}
			}
			else
			{
				// Without a formatter the text itself is returned, unparsed and unvalidated.
				return s;
			}

		}

		/// <summary>
		/// Returns the suggested size of the cell.
		/// </summary>
		/// <param name="g">Represents the drawing surface for measuring.</param>
		/// <param name="size">Indicates the current size of the cell.</param>
		/// <param name="appearance">Contains information about the cell appearance.</param>
		/// <param name="value">Indicates the current value in the cell.</param>
		/// <param name="zoomFactor">Indicates the current zoom factor.</param>
		/// <returns>A Size object that specifies the preferred size of the cell.</returns>
		public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
		{
			// The spin button area is removed before the base measures the content and added back
			// afterward. The width scales with zoom and 96 / current DPI. For example, a 17 px
			// scroll bar width at zoom 1 and 144 DPI gives 17 * 96 / 144 = 11 px.
			if (spinButton && !flyOutEdit && (appearance.DrawSecondaryButton))
			{
				size.Width = size.Width - (int)((SystemInformation.VerticalScrollBarWidth * zoomFactor) * 96F / DPISupporting.DPIUtils.CurrentDPI.Width);
			}
			Size result=base.GetPreferredSize(g, size, appearance, value, zoomFactor);
			if (spinButton && !flyOutEdit && (appearance.DrawSecondaryButton))
			{
				result.Width = result.Width + (int)((SystemInformation.VerticalScrollBarWidth * zoomFactor) * 96F / DPISupporting.DPIUtils.CurrentDPI.Width);
			}
			return result;
		}
		/// <summary>
		/// Allows you to set the text of ok ot cancel button of the calculator editor.
		/// </summary>
		/// <param name="okText">Indicates the text of ok button of the editor.</param>
		/// <param name="cancelText">Indicates the text of cancel button of the editor.</param>
		[
		FpDescription("CurrencyCellType.SetCalculatorText"),
		Browsable(false)
		]
		public void SetCalculatorText(string okText, string cancelText)
		{
			// New captions are used only by a calculator popup created after this call.
			mcaloktext = okText;
			mcalcanceltext = cancelText;
		}

		/// <summary>
		/// Gets or sets how to display negative monetary amounts.
		/// </summary>
		/// <value>A <see cref="CurrencyNegativeFormat" /> that indicates how to display negative monetary amounts.</value>
		[
		DefaultValue(CurrencyNegativeFormat.UseRegional),
		FpDescription("CurrencyCellType.NegativeFormat")
		]
		public CurrencyNegativeFormat NegativeFormat
		{
			get
			{
				return mnegativeFormat;
			}
			set
			{
				if (mnegativeFormat != value)
				{
					mnegativeFormat = value;
					ApplyNegativeFormat();
				}
			}
		}
		/// <summary>
		/// Returns the value of negative format.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected CurrencyNegativeFormat GetNegativeFormatValue()
		{
			if (mnegativeFormat != CurrencyNegativeFormat.UseRegional)
			{
				return mnegativeFormat;
			}
			// The regional pattern integer is cast straight into the enum, so the enum values are
			// expected to line up with the region's negative patterns.
			return (CurrencyNegativeFormat)RegionalSettings.DefaultSettings.CurrencyNegativePattern;
		}
		/// <summary>
		/// Sets the value of the .NET mask associated with the cell to the correct value, allowing the value to be displayed correctly.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void ApplyPositiveFormat()
		{
			// The enum's integer value is translated into the formatter's positive pattern, with 1
			// and 2 swapped. Values outside 0 to 3 set -1.
			int value = (int)GetPositiveFormatValue();
			if (formatter != null)
			{
				switch (value)
				{
					case 0:
						((MaskFormatter)formatter).RegionSettings.CurrencyPositivePattern = 0;
						break;
					case 1:
						((MaskFormatter)formatter).RegionSettings.CurrencyPositivePattern = 2;
						break;
					case 2:
						((MaskFormatter)formatter).RegionSettings.CurrencyPositivePattern = 1;
						break;
					case 3:
						((MaskFormatter)formatter).RegionSettings.CurrencyPositivePattern = 3;
						break;
					default:
						((MaskFormatter)formatter).RegionSettings.CurrencyPositivePattern = -1;
						break;
				}
			}
			SetNewFormat();
		}

		/// <summary>
		/// Gets or sets how to display positive monetary amounts.
		/// </summary>
		/// <value>A <see cref="CurrencyPositiveFormat" /> that indicates how to display positive monetary amounts.</value>
		[
		DefaultValue(CurrencyPositiveFormat.UseRegional),
		FpDescription("CurrencyCellType.PositiveFormat")
		]
		public CurrencyPositiveFormat PositiveFormat
		{
			get
			{
				return mpositiveFormat;
			}
			set
			{
				// UseRegional is reapplied even when it is set again, so a change in regional
				// settings reaches the formatter.
				if (mpositiveFormat != value || mpositiveFormat == CurrencyPositiveFormat.UseRegional)
				{
					mpositiveFormat = value;
					ApplyPositiveFormat();
				}
			}
		}
		/// <summary>
		/// Returns the value of positive format.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected CurrencyPositiveFormat GetPositiveFormatValue()
		{
			if (mpositiveFormat == CurrencyPositiveFormat.UseRegional)
			{
				// Regional patterns 0 to 3 map to Before, After, BeforeWithSpace and
				// AfterWithSpace. Any other pattern stays UseRegional.
				int value = RegionalSettings.DefaultSettings.CurrencyPositivePattern;
				switch (value)
				{
					case 0:
						return CurrencyPositiveFormat.CurrencySymbolBefore;
					case 1:
						return CurrencyPositiveFormat.CurrencySymbolAfter;
					case 2:
						return CurrencyPositiveFormat.CurrencySymbolBeforeWithSpace;
					case 3:
						return CurrencyPositiveFormat.CurrencySymbolAfterWithSpace;
					default:
						return CurrencyPositiveFormat.UseRegional;
				}
			}
			return mpositiveFormat;
		}
		/// <summary>
		/// Gets the value of currency symbol format.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected string GetCurrencySymbolString()
		{
			if (mcurrencySymbol != null)
			{
				return mcurrencySymbol;
			}
			return RegionalSettings.DefaultSettings.CurrencySymbol;
		}
		/// <summary>
		/// Gets the value of currency group separator.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected string GetCurrencyGroupSeparatorString()
		{
			if (separatorChar != null)
			{
				return separatorChar;
			}
			return RegionalSettings.DefaultSettings.CurrencyGroupSeparator;
		}
		/// <summary>
		/// Gets the value of currency decimal separator.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected string GetCurrencyDecimalSeparator()
		{
			if (decimalChar != null)
			{
				return decimalChar;
			}
			return RegionalSettings.DefaultSettings.CurrencyDecimalSeparator;
		}
		/// <summary>
		/// Gets or sets the leading zero.
		/// </summary>
		/// <value>A <see cref="FarPoint.Win.Spread.CellType.LeadingZero" />.</value>
		[
		DefaultValue(LeadingZero.UseRegional),
		FpDescription("CurrencyCellType.LeadingZero")
		]
		public LeadingZero LeadingZero
		{
			get
			{
				return leadZero;
			}
			set
			{
				if (leadZero != value)
				{
					leadZero = value;
					SetNewFormat();
				}
			}
		}
		/// <summary>
		/// Gets or sets the increment of the control when the spins up and down.
		/// </summary>
		/// <value>A <see cref="float" /> that specifies the spin integer increment.</value>
		[
		DefaultValue(1.0f),
		FpDescription("CurrencyCellType.SpinIntegerIncrement")
		]
		public float SpinIntegerIncrement
		{
			get
			{
				return base.spinIntegerIncrement;
			}
			set
			{
				base.spinIntegerIncrement = value;
				if (base.editor != null)
				{
					base.editor.IntegerIncrement = base.spinIntegerIncrement;
				}
			}
		}
		/// <summary>
		/// Gets or sets the increment of the control when the spins up and down.
		/// </summary>
		/// <value>A <see cref="float" /> that specifies the spin decimal increment.</value>
		[
		DefaultValue(0.1f),
		FpDescription("CurrencyCellType.SpinDecimalIncrement")
		]
		public float SpinDecimalIncrement
		{
			get
			{
				return base.spinDecimalIncrement;
			}
			set
			{
				base.spinDecimalIncrement = value;
				if (base.editor != null)
				{
					base.editor.DecimalIncrement = base.spinDecimalIncrement;
				}
			}
		}
		/// <summary>
		/// Gets or sets a value that determines whether to use spin buttons.
		/// </summary>
		/// <value><see langword="true" /> if you are using spin buttons.
		/// <para> Otherwise, <see langword="false" />.</para>
		/// </value>
		[
		DefaultValue(false),
		FpDescription("CurrencyCellType.SpinButton")
		]
		public bool SpinButton
		{
			get
			{
				return spinButton;
			}
			set
			{
				spinButton = value;
				if (base.editor != null)
				{
					base.editor.ButtonStyle = spinButton
						? ButtonStyle.UpDown
						: ButtonStyle.None;
				}
			}
		}
		/// <summary>
		/// Gets or sets a value that determines whether to wrap the contents from minimum value to maximum value when the last position of value is reached during an update.
		/// </summary>
		/// <value><see langword="true" /> if spinbutton wrap is on.
		/// <para> Otherwise, <see langword="false" />.</para>
		/// </value>
		[
		DefaultValue(false),
		FpDescription("CurrencyCellType.SpinWrap")
		]
		public bool SpinWrap
		{
			get
			{
				return spinWrap;
			}
			set
			{
				spinWrap = value;
				if (base.editor != null)
				{
					base.editor.ButtonWrap = spinWrap;
				}
			}
		}
		/// <summary>
		/// Gets a .NET mask based on the requirements of the cell type.
		/// </summary>
		/// <returns>The correct format.</returns>
		protected string GetNewFormat()
		{
			string format;
			bool lead = (leadZero == LeadingZero.Yes)
				|| (leadZero == LeadingZero.UseRegional
					&& RegionalSettings.DefaultSettings.NumberLeadingZero == 1);
			int decPlaces = this.GetDecimalPlacesValue();
			// With 0 decimal places, decimalString is null, and concatenating null adds nothing,
			// so the mask has no decimal part. With FixedPoint off, the decimal digits are
			// optional.
			string decimalString = (decPlaces != 0) ? "." + new string(mfixedPoint ? '0' : '9', decPlaces) : null;
			string number = lead ? leadZeroFmtString : numberFmtString;
			// The WithSpace variants build the same mask as their plain forms. Only the symbol's
			// side differs here.
			if (mpositiveFormat == CurrencyPositiveFormat.CurrencySymbolBefore)
			{
				format = (mshowCurrencySymbol ? "$" : "")
				+ (mshowSeparator ? "," + number : number) + decimalString;
			}
			else if (mpositiveFormat == CurrencyPositiveFormat.CurrencySymbolBeforeWithSpace)
			{
				format = (mshowCurrencySymbol ? "$" : "")
				+ (mshowSeparator ? "," + number : number) + decimalString;
			}
			else if (mpositiveFormat == CurrencyPositiveFormat.CurrencySymbolAfter)
			{
				format = (mshowSeparator ? "," + number : number) + decimalString
				+ (mshowCurrencySymbol ? "$" : "");
			}
			else if (mpositiveFormat == CurrencyPositiveFormat.CurrencySymbolAfterWithSpace)
			{
				format = (mshowSeparator ? "," + number : number) + decimalString
				+ (mshowCurrencySymbol ? "$" : "");
			}
			else
			{
				format = (mshowCurrencySymbol ? "$" : "")
				+ (mshowSeparator ? "," + number : number) + decimalString;
			}
			return format;
		}

		/// <summary>
		/// Initializes the contents of the MaskFormatter associated with the cell with a new mask based on the format that you provide.
		/// </summary>
		protected void SetNewFormat()
		{
			string format = this.GetNewFormat();
			if (formatter == null) {
				formatter = new MaskFormatter(MaskType.Custom, format);
			} else {
				((MaskFormatter)formatter).MaskType = MaskType.Custom;
				((MaskFormatter)formatter).FormatString = format;
				((MaskFormatter)formatter).ParseFormatString();
			}
			((MaskFormatter)formatter).ManageInput.MinimumValue = minVal;
			((MaskFormatter)formatter).ManageInput.MaximumValue = maxVal;
			((MaskFormatter)formatter).RegionSettings.DecimalSeparator = this.GetDecimalSeparatorString();
			((MaskFormatter)formatter).RegionSettings.NumberGroupSeparator = this.GetSeparatorCharacter();
			((MaskFormatter)formatter).RegionSettings.NumberDecimalDigits = this.GetDecimalPlacesValue();
			if (editor != null) {
				editor.Formatter = formatter;
				if (editor.Value != null && ((ElementControl)editor).Visible) {
					if (!(editor.Value is string) || editor.Value.ToString().Length != 0) {
						// The editor value is converted with the invariant culture, so it must be
						// numeric or invariant-formatted text.
						editor.ApplyMaskValue(Convert.ToDecimal(editor.Value, CultureInfo.InvariantCulture));
					}
				}
			}
		}

		/// <summary>
		/// Returns the value of number of decimal places.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected int GetDecimalPlacesValue()
		{
			if (mdecimalPlaces != -1)
			{
				return mdecimalPlaces;
			}
			return RegionalSettings.DefaultSettings.CurrencyDecimalDigits;
		}

		/// <summary>
		/// Returns the value of decimal separator.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected string GetDecimalSeparatorString()
		{
			if (decimalChar != null && decimalChar.Length != 0)
			{
				return decimalChar;
			}
			return RegionalSettings.DefaultSettings.DecimalSeparator;
		}
		/// <summary>
		/// Gets or sets the decimal separator of the value.
		/// </summary>
		/// <value>A string that represents the decimal separator.</value>
		[
		DefaultValue(null),
		FpDescription("CurrencyCellType.DecimalSeparator")
		]
		public string DecimalSeparator
		{
			get
			{
				return decimalChar;
			}
			set
			{
				// An empty string is stored as null, so the regional separator is used.
				if (value != null && value.Length == 0)
				{
					decimalChar = null;
				}
				else
				{
					decimalChar = value;
				}
				if (formatter == null)
				{
					formatter = new MaskFormatter(MaskType.Custom, numberFmtString);
				}
				((MaskFormatter)formatter).RegionSettings.CurrencyDecimalSeparator = GetCurrencyDecimalSeparator();
				SetNewFormat();
			}
		}
		/// <summary>
		/// Gets or sets the number of decimal places.
		/// </summary>
		/// <value>An <see langword="int" /> that determines the part of a decimal value.</value>
		[
		DefaultValue(-1),
		FpDescription("CurrencyCellType.DecimalPlaces")
		]
		public int DecimalPlaces
		{
			get
			{
				return mdecimalPlaces;
			}
			set
			{
				// Values outside -1 to 29 are ignored silently, leaving the previous setting in
				// place. 29 matches the length of the digit placeholders.
				if (value >= -1 && value <= 29)
				{
					mdecimalPlaces = value;
					if (formatter == null)
					{
						formatter = new MaskFormatter(MaskType.Custom, numberFmtString);
					}
					((MaskFormatter)formatter).RegionSettings.CurrencyDecimalDigits = GetDecimalPlacesValue();
					SetNewFormat();
				}
			}
		}
		/// <summary>
		/// Gets or sets the overflow character.
		/// </summary>
		/// <value>A char value that specifies the overflow character.</value>
		[
		DefaultValue('\0'),
		FpDescription("NumberCellType.OverflowCharacter")
		]
		public char OverflowCharacter
		{
			get
			{
				return overflowChar;
			}
			set
			{
				overflowChar = value;
			}
		}
		/// <summary>
		/// Gets or sets a value that determines whether to show negative numbers in red type on the display.
		/// </summary>
		/// <value><see langword="true" /> if negative numbers are shown in red type on the display.
		/// <para> Otherwise, <see langword="false" />.</para></value>
		[
		DefaultValue(false),
		FpDescription("CurrencyCellType.NegativeRed")
		]
		public bool NegativeRed
		{
			get
			{
				return negativeRed;
			}
			set
			{
				negativeRed = value;
			}
		}
		/// <summary>
		/// Gets or sets the value that determines whether the value should have a fixed number of decimal places even if the value is 0.
		/// </summary>
		/// <value><see langword="true" /> If the value has a fixed number of decimal places even if the value is 0.
		/// <para> Otherwise, <see langword="false" />.</para></value>
		[
		DefaultValue(true),
		FpDescription("CurrencyCellType.FixedPoint")
		]
		public bool FixedPoint
		{
			get
			{
				return mfixedPoint;
			}
			set
			{
				if (mfixedPoint != value)
				{
					mfixedPoint = value;
					SetNewFormat();
				}
			}
		}
		/// <summary>
		/// Gets or sets the maximum cell value.
		/// </summary>
		/// <value>A <see cref="decimal" /> that specifies the maximum value.</value>
		[
		DefaultValue(typeof(decimal), "9999999.99"),
		FpDescription("CurrencyCellType.MaximumValue")
		]
		public decimal MaximumValue
		{
			get
			{
				return maxVal;
			}
			set
			{
				// The limits are bounded to 28 nines on either side. Values beyond that throw
				// before any state changes.
				if (value < -9999999999999999999999999999m || value > 9999999999999999999999999999m)
					throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.CurrencyCell.ValueOutOfRange"));

				maxVal = value;
				// Only the maximum is pushed into the formatter here. The mask itself is not
				// rebuilt.
				if (base.formatter == null) {
					base.formatter = new MaskFormatter(MaskType.Custom, this.numberFmtString);
				}
				((MaskFormatter)base.formatter).ManageInput.MaximumValue = maxVal;
				if (base.editor != null) {
					base.editor.Formatter = base.formatter;
					if (base.editor.Value != null && ((ElementControl)base.editor).Visible) {
						if (!(base.editor.Value is string) || base.editor.Value.ToString().Length != 0) {
							base.editor.ApplyMaskValue(Convert.ToDecimal(base.editor.Value, CultureInfo.InvariantCulture));
						}
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the minimum cell value.
		/// </summary>
		/// <value>A decimal value that specifies the minimum value.</value>
		[
		DefaultValue(typeof(decimal), "-9999999.99"),
		FpDescription("CurrencyCellType.MinimumValue")
		]
		public decimal MinimumValue
		{
			get
			{
				return minVal;
			}
			set
			{
				if (value < -9999999999999999999999999999m || value > 9999999999999999999999999999m)
					throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.CurrencyCell.ValueOutOfRange"));

				minVal = value;
				if (base.formatter == null) {
					base.formatter = new MaskFormatter(MaskType.Custom, this.numberFmtString);
				}
				((MaskFormatter)base.formatter).ManageInput.MinimumValue = minVal;
				if (base.editor != null) {
					base.editor.Formatter = base.formatter;
					if (base.editor.Value != null && ((ElementControl)base.editor).Visible) {
						if (!(base.editor.Value is string) || base.editor.Value.ToString().Length != 0) {
							base.editor.ApplyMaskValue(Convert.ToDecimal(base.editor.Value, CultureInfo.InvariantCulture));
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns the value of separator character.
		/// </summary>
		/// <returns></returns>
		protected string GetSeparatorCharacter()
		{
			if (separatorChar != null)
			{
				return separatorChar;
			}
			return RegionalSettings.DefaultSettings.NumberGroupSeparator;
		}
		/// <summary>
		/// Gets or sets the characters that separate each group of digits.
		/// </summary>
		/// <value>A <see cref="string" /> that specifies the group separator.</value>
		[
		DefaultValue(null),
		FpDescription("CurrencyCellType.Separator")
		]
		public string Separator
		{
			get
			{
				return separatorChar;
			}
			set
			{
				if (value != null && value.Length == 0)
				{
					separatorChar = null;
				}
				else
				{
					separatorChar = value;
				}
				if (formatter == null)
				{
					formatter = new MaskFormatter(MaskType.Custom, numberFmtString);
				}
				((MaskFormatter)formatter).RegionSettings.CurrencyGroupSeparator = GetSeparatorCharacter();
				SetNewFormat();
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates whether the value has a comma to separate each group of three digits to the left of the decimal.
		/// </summary>
		/// <value><see langword="true" /> if the value has a comma to separate each group of three digits to the left of the decimal.
		/// <para> Otherwise, <see langword="false" />.</para>
		/// </value>
		[
		DefaultValue(false),
		FpDescription("CurrencyCellType.ShowSeparator")
		]
		public bool ShowSeparator
		{
			get
			{
				return mshowSeparator;
			}
			set
			{
				mshowSeparator = value;
				SetNewFormat();
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates whether the currency symbol is visible on the current cell.
		/// </summary>
		/// <value><see langword="true" /> if the currency symbol is shown; otherwise, <see langword="false" />.</value>
		[
		DefaultValue(true),
		FpDescription("CurrencyCellType.ShowCurrencySymbol")
		]
		public bool ShowCurrencySymbol
		{
			get
			{
				return mshowCurrencySymbol;
			}
			set
			{
				mshowCurrencySymbol = value;
				SetNewFormat();
			}
		}

		/// <include path="HelpFile/Like/Doc[@for='SaveXml']/member" file="Source_Lib/FarPoint.Win.PelvoNor/Doc/FarPoint.Win.Spread.CellType.xml"/>
		public override bool Serialize(XmlTextWriter w)
		{
			base.Serialize(w);

			if(decimalChar!=null)
			{
				Serializer.SerializeString(decimalChar,"DecimalSeparator",w);
			}
			w.WriteElementString("DecimalPlaces",mdecimalPlaces.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("FixedPoint",mfixedPoint.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(leadZero,"LeadingZero",w);
			w.WriteElementString("MaximumValue",maxVal.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("MinimumValue",minVal.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(mnegativeFormat,"NegativeFormat",w);
			Serializer.SerializeEnum(mpositiveFormat,"PositiveFormat",w);
			w.WriteElementString("NegativeRed", this.negativeRed.ToString(CultureInfo.InvariantCulture));
			if(separatorChar!=null)
			{
				Serializer.SerializeString(separatorChar,"Separator",w);
			}
			w.WriteElementString("ShowCurrencySymbol",ShowCurrencySymbol.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("ShowSeparator", this.mshowSeparator.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinButton", this.spinButton.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinIntegerIncrement", this.spinIntegerIncrement.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinDecimalIncrement", this.spinDecimalIncrement.ToString(CultureInfo.InvariantCulture));
			if(mcurrencySymbol!=null)
			{
				Serializer.SerializeString(mcurrencySymbol,"CurrencySymbol",w);
			}
			if(overflowChar.ToString().Length>0 && overflowChar!='\0')
			{
				Serializer.SerializeString(overflowChar.ToString(),"OverflowCharacter",w);
			}
			w.WriteElementString("SpinWrap", this.spinWrap.ToString(CultureInfo.InvariantCulture));
			return true;
		}

		/// <include path="HelpFile/Like/Doc[@for='LoadXml']/member" file="Source_Lib/FarPoint.Win.PelvoNor/Doc/FarPoint.Win.Spread.CellType.xml"/>
		public override bool Deserialize(XmlNodeReader r)
		{
			bool decimalplacesOn=false;
			bool fixedpointOn=false;
			

			bool leadingzeroOn=false;
			bool maximumvalueOn=false;
			bool minimumvalueOn=false;
			bool negativeformatOn=false;
			bool positiveformatOn=false;
			bool negativeredOn=false;
			bool showcurrencysymbolOn=false;
			bool showseparatorOn=false;
			bool spinbuttonOn=false;
			bool spinintegerincrementOn=false;
			bool spindecimalincrementOn=false;
			bool spinwrapOn=false;
			// Each flag marks which element is open, so the following text node is routed to the
			// matching property. String-valued elements are read directly when the element starts.
			base.Deserialize(r);
			if(r.IsEmptyElement)
			{
				return true;
			}
			else
			{
				while(r.Read())
				{
					switch(r.NodeType)
					{
						case XmlNodeType.Element:
							if(r.Name.Equals("DecimalSeparator"))
							{
								this.DecimalSeparator = Serializer.DeserializeString(r);
							}
							else if(r.Name.Equals("CurrencySymbol"))
							{
								this.CurrencySymbol = Serializer.DeserializeString(r);
							}
							else if(r.Name.Equals("DecimalPlaces"))
							{
								decimalplacesOn=true;
							}
							else if(r.Name.Equals("FixedPoint"))
							{
								fixedpointOn=true;
							}
							else if(r.Name.Equals("LeadingZero"))
							{
								leadingzeroOn=true;
							}
							else if(r.Name.Equals("MaximumValue"))
							{
								maximumvalueOn=true;
							}
							else if(r.Name.Equals("MinimumValue"))
							{
								minimumvalueOn=true;
							}
							else if(r.Name.Equals("NegativeFormat"))
							{
								negativeformatOn=true;
							}
							else if(r.Name.Equals("PositiveFormat"))
							{
								positiveformatOn=true;
							}
							else if(r.Name.Equals("NegativeRed"))
							{
								negativeredOn=true;
							}
							else if(r.Name.Equals("Separator"))
							{
								Separator = Serializer.DeserializeString(r);
							}
							else if(r.Name.Equals("ShowCurrencySymbol"))
							{
								showcurrencysymbolOn=true;
							}
							else if(r.Name.Equals("ShowSeparator"))
							{
								showseparatorOn=true;
							}
							else if(r.Name.Equals("SpinButton"))
							{
								spinbuttonOn=true;
							}
							else if(r.Name.Equals("SpinIntegerIncrement"))
							{
								spinintegerincrementOn=true;
							}
							else if(r.Name.Equals("SpinDecimalIncrement"))
							{
								spindecimalincrementOn=true;
							}
							else if(r.Name.Equals("SpinWrap"))
							{
								spinwrapOn=true;
							}
							else if(r.Name.Equals("OverflowCharacter"))
							{
								string chrValue=Serializer.DeserializeString(r);
								if(chrValue!=null && chrValue.Length>0)
								{
									this.OverflowCharacter=chrValue[0];
								}
							}

							break;
						case XmlNodeType.Text:
							if(decimalplacesOn)
							{
								this.DecimalPlaces = XmlConvert.ToInt32(r.Value);
							}
							else if(fixedpointOn)
							{
								this.FixedPoint = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}							
							else if(leadingzeroOn)
							{
								this.LeadingZero = (LeadingZero) Serializer.DeserializeEnumValue(r.Value, typeof(LeadingZero));
							}
							else if(maximumvalueOn)
							{
								this.MaximumValue = XmlConvert.ToDecimal(r.Value);
							}
							else if(minimumvalueOn)
							{
								this.MinimumValue = XmlConvert.ToDecimal(r.Value);
							}
							else if(negativeformatOn)
							{
								this.NegativeFormat = (CurrencyNegativeFormat) Serializer.DeserializeEnumValue(r.Value,typeof(CurrencyNegativeFormat));
							}
							else if(positiveformatOn)
							{
								this.PositiveFormat = (CurrencyPositiveFormat) Serializer.DeserializeEnumValue(r.Value,typeof(CurrencyPositiveFormat));
							}
							else if(negativeredOn)
							{
								this.NegativeRed = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							else if(showcurrencysymbolOn)
							{
								this.ShowCurrencySymbol = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							else if(showseparatorOn)
							{
								this.ShowSeparator = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							else if(spinbuttonOn)
							{
								this.SpinButton = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							} 
							else if(spinintegerincrementOn)
							{
								this.SpinIntegerIncrement = XmlConvert.ToSingle(r.Value);
							} 
							else if(spindecimalincrementOn)
							{
								this.SpinDecimalIncrement = XmlConvert.ToSingle(r.Value);
							}
							else if(spinwrapOn)
							{
								this.SpinWrap = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							} 
							
							break;
						case XmlNodeType.EndElement:
							if(decimalplacesOn && r.Name.Equals("DecimalPlaces"))
							{
								decimalplacesOn=false;
							}
							else if(fixedpointOn && r.Name.Equals("FixedPoint"))
							{
								fixedpointOn=false;
							}							
							else if(leadingzeroOn && r.Name.Equals("LeadingZero"))
							{
								leadingzeroOn=false;
							} 
							else if(maximumvalueOn && r.Name.Equals("MaximumValue"))
							{
								maximumvalueOn=false;
							}
							else if(minimumvalueOn && r.Name.Equals("MinimumValue"))
							{
								minimumvalueOn=false;
							}
							else if(negativeformatOn && r.Name.Equals("NegativeFormat"))
							{
								negativeformatOn=false;
							}
							else if(positiveformatOn && r.Name.Equals("PositiveFormat"))
							{
								positiveformatOn=false;
							}
							else if(negativeredOn && r.Name.Equals("NegativeRed"))
							{
								negativeredOn=false;
							}
							else if(showcurrencysymbolOn && r.Name.Equals("ShowCurrencySymbol"))
							{
								showcurrencysymbolOn=false;
							}
							else if(showseparatorOn && r.Name.Equals("ShowSeparator"))
							{
								showseparatorOn=false;
							}
							else if(spinbuttonOn && r.Name.Equals("SpinButton"))
							{
								spinbuttonOn=false;
							}
							else if(spinintegerincrementOn && r.Name.Equals("SpinIntegerIncrement"))
							{
								spinintegerincrementOn=false;
							} 
							else if(spindecimalincrementOn && r.Name.Equals("SpinDecimalIncrement"))
							{
								spindecimalincrementOn=false;
							}
							else if(spinwrapOn && r.Name.Equals("SpinWrap"))
							{
								return true;
							}  
							break;
					}
				}
				return true;
			}
		}
		/// <summary>
		/// Returns a value that indicates whether the specified value is valid for the cell.
		/// </summary>
		/// <param name="value">The value to validate.</param>
		/// <returns><see langword="true" /> if the value specified by the value parameter is valid for the cell; otherwise, <see langword="false" />.</returns>
		public override bool IsValid(object value)
		{
			// Null, DBNull and empty text count as valid, because they mean an empty cell.
			if (value == null || value == DBNull.Value || (value is String && ((String)value).Length == 0))
				return true;

			decimal d;

			if (value is String)
			{
				// Text is parsed with the current culture and without currency style, so a string
				// that includes a currency symbol fails here.
				if (!decimal.TryParse((String)value, out d))
					return false;
			}
			else if(value is iCalcErr || value is CalcError)
			{
				return false;
			}
			else
			{
				try { d = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
				catch { return false; }
			}

			// While painting, any numeric value is accepted, so stored values outside the limits
			// still display.
			if (mIsPaintingCell)
				return true;

			if (minVal <= d && d <= maxVal)
				return true;

			return false;
		}

		#region IReuseEditorControl2

		public bool IsReusable(Control control)
		{
			return control is GeneralEditor;
		}

		public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
		{
			return GetReusableEditorControl(this, parent, appearance, zoomFactor);
		}

		public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
		{
			InitializeSubEditor(appearance);
			base.InitializeEditorControl(control, appearance, zoomFactor);
		}

		public override void SetEditorValue(object value)
		{
			// Loading a value into the editor must not mark it as changed by the user.
			base.SetEditorValue(value);
			if (editor != null)
			{
				editor.SetDirty(false);
			}
		}		

		#region INumFmtSupportCellType
		/// <summary>
		/// Number-format support is reported only when legacy text rendering is off.
		/// </summary>
		bool INumFmtSupportCellType.Supported => !LegacyTextRender;

		#endregion
		#endregion
	}
}
