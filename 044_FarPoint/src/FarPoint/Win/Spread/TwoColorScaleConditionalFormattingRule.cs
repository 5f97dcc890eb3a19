/*
 * Exposes a two-color scale conditional formatting rule whose minimum and maximum endpoints live
 * in an underlying ColorScaleCfRule rather than in fields of this class. The MinValue and MaxValue
 * properties convert between that rule's values and colors and ConditionalFormattingColorValue
 * objects, relative to the top-left cell of the formatted ranges when the rule is attached to a
 * worksheet. Constructors, binary serialization, XML reading and writing, and the formula accessor
 * all write through those two property setters, so their type checks and change notifications
 * apply everywhere. The rule can also be exported as a SpreadsheetML colorScale cfRule and
 * described to the designer as a two-argument constructor call.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.Runtime.Serialization;
	using System.Xml;
	using System.ComponentModel;
	using FarPoint.Win.Spread.Model;
	using System.Drawing;
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Win;
	using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
	using GrapeCity.Spreadsheet.Extensions.Gdi;
	using Color = System.Drawing.Color;

	/// <summary>
	/// Two-color scale conditional formatting rule.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(TwoColorScaleConditionalFormattingRule.TwoColorScaleRuleConverter))]

	public class TwoColorScaleConditionalFormattingRule : PrePaintConditionalFormattingRule, ICloneable, JalneFenExporter, IConditionalFormattingDataRule, IConditionalFormattingRule, INotifyPropertyChanged, IExpressionConsumer, IFormulaAccessor, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{
		internal ConditionalFormattingColorValue MinColorCache;
		internal ConditionalFormattingColorValue MaxColorCache;
		/// <summary>
		/// Written under the key TwoColorScaleConditionalFormattingRuleSaveVersion in
		/// GetObjectData.
		/// </summary>
		private const int SAVEVERSION = 1;
		/// <summary>
		/// Positions of the minimum and maximum entries in the underlying CfRule value and color
		/// lists.
		/// </summary>
		const int MinValueIndex = 0;
		const int MaxValueIndex = 1;
		/// <summary>
		/// Marked NonSerialized, so binary serialization does not store these flags.
		/// </summary>
		[NonSerialized]
		internal bool[] ActiveFlags;

		/// <summary>
		/// This type always returns true, so CreateCfRule always builds the adapter.
		/// </summary>
		internal override bool IsWrapperRequired()
		{
			return true;
		}

		/// <summary>
		/// False for any subclass, such as the three-color rule, and true only for this exact type.
		/// </summary>
		internal override bool IsExactType()
		{
			return GetType() == typeof(TwoColorScaleConditionalFormattingRule);
		}

		/// <summary>
		/// Sealed so subclasses still get the ColorScaleCfRuleAdapter wrapping this instance
		/// whenever IsWrapperRequired is true.
		/// </summary>
		internal sealed override CfRule CreateCfRule()
		{
			if (IsWrapperRequired())
				return new ColorScaleCfRuleAdapter(this);
			else
				return base.CreateCfRule();
		}

		/// <summary>
		/// Returns the endpoints in ascending order, minimum first, then maximum.
		/// </summary>
		internal virtual ConditionalFormattingColorValue[] GetColorValues()
		{
			return new ConditionalFormattingColorValue[] { MinValue, MaxValue };
		}

		/// <summary>
		/// Builds one color value per entry in spreadRule. Each value is converted relative to row
		/// 0 and column 0, and each color is resolved against the worksheet's workbook.
		/// </summary>
		internal ConditionalFormattingColorValue[] ConvertToColorValues(ColorScaleCfRule spreadRule, Worksheet worksheet)
		{
			ConditionalFormattingColorValue[] ret_val = new ConditionalFormattingColorValue[spreadRule.GetValuesCount()];
			Workbook workbook = worksheet.Workbook;
			for (int i = 0, l = ret_val.Length; i < l; i++)
			{
				ConditionalFormattingValue value = ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)spreadRule).GetValue(i), worksheet, 0, 0);
				Color color = spreadRule.GetColor(i).ToDrawingColor(workbook);
				ret_val[i] = new ConditionalFormattingColorValue(color, value.Value, value.Type, false);
			}
			return ret_val;
		}

		#region IConditionalFormattingRuleCellRangeInvalidatingRequest Members
		/// <summary>
		/// Always true, so callers are asked to invalidate the rule's cell ranges.
		/// </summary>
		bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
		{
			get { return true; }
		}
		#endregion

		/// <summary>
		/// Index of the maximum entry in the CfRule lists. It is 1 for a two-color rule and 2 when
		/// this instance is a ThreeColorScaleConditionalFormattingRule, whose middle entry takes
		/// index 1.
		/// </summary>
		private int MaxIndex
		{
			get
			{
				if (!(this is ThreeColorScaleConditionalFormattingRule))
					return 1;
				return 2;
			}
		}

		#region Property
		/// <summary>
		/// Gets or sets minimum value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(typeof(ConditionalFormattingColorValue), "Min, [255, 113, 40]")]
		public virtual ConditionalFormattingColorValue MinValue
		{
			get
			{
				// The endpoint is read from the underlying rule on every call. A new
				// ConditionalFormattingColorValue is built each time, so changing the returned
				// object does not change the rule.
				ColorScaleCfRule colorScaleCfRule = spreadConditionalFormattingRule as ColorScaleCfRule;
				ConditionalFormattingValue convertedMinValue;
				// When the rule is attached, formula values are converted relative to the top-left
				// cell of the formatting's ranges. When it is detached, a null worksheet and -1,-1
				// are used instead.
				if (IsAttachedToWorksheet)
				{
					((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting).FindTopLeft(out int row, out int column);
					convertedMinValue = ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)colorScaleCfRule).GetValue(MinValueIndex), ((CfRule)colorScaleCfRule).GetWorksheet(), row, column);
				}
				else
				{
					convertedMinValue = ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)colorScaleCfRule).GetValue(MinValueIndex), null, -1, -1);
				}
				// Returns null when the stored value cannot be converted.
				if (convertedMinValue != null)
				{
					// The color is resolved against the owning workbook only when the rule is
					// attached. A detached rule converts it with no workbook.
					return new ConditionalFormattingColorValue(IsAttachedToWorksheet ? colorScaleCfRule.GetColor(MinValueIndex).ToDrawingColor(spreadConditionalFormattingRule.GetWorksheet()?.Workbook) : colorScaleCfRule.GetColor(MinValueIndex).ToGdiColor((IWorkbook)null), convertedMinValue.Value, convertedMinValue.Type, false);
				}
				return null;
			}
			set
			{
				// The current value is read before the null check, so the getter runs even when
				// the call is about to throw.
				ConditionalFormattingColorValue oldValue = MinValue;
				if (value == null) throw new ArgumentNullException();
				// Nothing is written and no PropertyChanged is raised when the new value compares
				// equal to the old one.
				if (oldValue != value)
				{
					// The minimum accepts Min but not Max. Any other type, Max included, throws
					// ArgumentOutOfRangeException.
					switch (value.Type)
					{
						case ConditionalFormattingValueType.Number:
						case ConditionalFormattingValueType.Formula:
						case ConditionalFormattingValueType.Min:
						case ConditionalFormattingValueType.Percentile:
						case ConditionalFormattingValueType.Percent:
							break;
						default:
							throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.ColorScaleRule.MinValue"));
					}
					ColorScaleCfRule colorScaleCfRule = spreadConditionalFormattingRule as ColorScaleCfRule;
					// The color is stored before the value, so a failed value conversion would
					// leave the new color in place.
					colorScaleCfRule.SetColor(MinValueIndex, value.Color.ToColorData());
					if (IsAttachedToWorksheet)
					{
						((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting).FindTopLeft(out int row, out int column);
						((CfRule)colorScaleCfRule).SetValue(MinValueIndex, ConditionalFormatBridge.ToCfValue(value, ((CfRule)colorScaleCfRule).GetWorksheet(), row, column));
					}
					else
					{
						((CfRule)colorScaleCfRule).SetValue(MinValueIndex, ConditionalFormatBridge.ToCfValue(value, null, -1, -1));
					}
					OnPropertyChanged("MinValue");
				}
			}
		}
		/// <summary>
		/// Gets or sets maximum value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(typeof(ConditionalFormattingColorValue), "Max, [255, 239, 156]")]
		public virtual ConditionalFormattingColorValue MaxValue
		{
			get
			{
				// Mirrors MinValue, but reads from MaxIndex, so a three-color subclass reads its
				// third entry.
				ColorScaleCfRule colorScaleCfRule = spreadConditionalFormattingRule as ColorScaleCfRule;
				ConditionalFormattingValue convertedMaxValue;
				if (IsAttachedToWorksheet)
				{
					((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting).FindTopLeft(out int row, out int column);
					convertedMaxValue = ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)colorScaleCfRule).GetValue(MaxIndex), ((CfRule)colorScaleCfRule).GetWorksheet(), row, column);
				}
				else
				{
					convertedMaxValue = ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)colorScaleCfRule).GetValue(MaxIndex), null, -1, -1);
				}
				if (convertedMaxValue != null)
				{
					return new ConditionalFormattingColorValue(IsAttachedToWorksheet ? colorScaleCfRule.GetColor(MaxIndex).ToDrawingColor(spreadConditionalFormattingRule.GetWorksheet()?.Workbook) : colorScaleCfRule.GetColor(MaxIndex).ToGdiColor((IWorkbook)null), convertedMaxValue.Value, convertedMaxValue.Type, false);
				}
				return null;
			}
			set
			{
				ConditionalFormattingColorValue oldValue = MaxValue;
				if (value == null) throw new ArgumentNullException();
				// Changes are applied only when the new value compares unequal to the current one.
				if (oldValue != value)
				{
					ConditionalFormattingValueType type = value.Type;
					// The maximum accepts Max but not Min. Any other type, Min included, throws
					// ArgumentOutOfRangeException.
					switch (type)
					{
						case ConditionalFormattingValueType.Number:
						case ConditionalFormattingValueType.Formula:
						case ConditionalFormattingValueType.Max:
						case ConditionalFormattingValueType.Percentile:
						case ConditionalFormattingValueType.Percent:
							break;
						default:
							throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.ColorScaleRule.MaxValue"));
					}
					ColorScaleCfRule colorScaleCfRule = spreadConditionalFormattingRule as ColorScaleCfRule;
					// The color is stored before the value is converted.
					colorScaleCfRule.SetColor(MaxIndex, value.Color.ToColorData());
					// As in MinValue, an attached rule converts the value relative to the
					// top-left cell of the ranges.
					if (IsAttachedToWorksheet)
					{
						((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting).FindTopLeft(out int row, out int column);
						((CfRule)colorScaleCfRule).SetValue(MaxIndex, ConditionalFormatBridge.ToCfValue(value, ((CfRule)colorScaleCfRule).GetWorksheet(), row, column));
					}
					else
					{
						((CfRule)colorScaleCfRule).SetValue(MaxIndex, ConditionalFormatBridge.ToCfValue(value, null, -1, -1));
					}
					// Raised only after both the color and the value have been written.
					OnPropertyChanged("MaxValue");
				}
			}
		}
		#endregion

		/// <summary>
		/// Uses the same default colors, 255,113,40 and 255,239,156, that the DefaultValue
		/// attributes declare for MinValue and MaxValue.
		/// </summary>
		[Obsolete()]
		public TwoColorScaleConditionalFormattingRule(bool suppressCustomName) : this(Color.FromArgb(255, 113, 40), Color.FromArgb(255, 239, 156), suppressCustomName)
		{
		}

		/// <summary>
		/// Creates the CfRule only when createSpreadConditionalFormattingRule is true. suppressName
		/// is not used here.
		/// </summary>
		internal TwoColorScaleConditionalFormattingRule(bool suppressName, bool createSpreadConditionalFormattingRule)
		{
			if (createSpreadConditionalFormattingRule)
				spreadConditionalFormattingRule = CreateCfRule();
		}
		/// <summary>	
		/// Initializes a new instance of the <see cref="TwoColorScaleConditionalFormattingRule"/> class. 
		/// </summary>
		public TwoColorScaleConditionalFormattingRule() : this(false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TwoColorScaleConditionalFormattingRule"/> class. 
		/// </summary>
		/// <param name="minColor">Specified minimum color.</param>
		/// <param name="maxColor">Specified maximum color.</param>
		/// <param name="suppressCustomName">Specified whether suppress custom name.</param>
		public TwoColorScaleConditionalFormattingRule(Color minColor, Color maxColor, bool suppressCustomName) : this(new ConditionalFormattingColorValue(minColor, null, ConditionalFormattingValueType.Min), new ConditionalFormattingColorValue(maxColor, null, ConditionalFormattingValueType.Max), suppressCustomName)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TwoColorScaleConditionalFormattingRule"/> class. 
		/// Other properties are set to the default value.
		/// </summary>
		/// <param name="minColor">Specified minimum color.</param>
		/// <param name="maxColor">Specified maximum color.</param>
		public TwoColorScaleConditionalFormattingRule(Color minColor, Color maxColor) : this(new ConditionalFormattingColorValue(minColor, null, ConditionalFormattingValueType.Min), new ConditionalFormattingColorValue(maxColor, null, ConditionalFormattingValueType.Max), false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TwoColorScaleConditionalFormattingRule"/> class. 
		/// </summary>
		/// <param name="minValue">Specified minimum value definition.</param>
		/// <param name="maxValue">Specified maximum value definition.</param>
		/// <param name="suppressCustomName">Specified whether suppress custom name.</param>
		[Obsolete()]
		public TwoColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue maxValue, bool suppressCustomName)
		{
			// Both assignments go through the setters, so a null argument throws
			// ArgumentNullException, and an endpoint of the wrong type throws
			// ArgumentOutOfRangeException.
			MinValue = minValue;
			MaxValue = maxValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TwoColorScaleConditionalFormattingRule"/> class. 
		/// Other properties are set to the default value.
		/// </summary>
		/// <param name="minValue">Specified minimum value definition.</param>
		/// <param name="maxValue">Specified maximum value definition.</param>
		public TwoColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue maxValue) : this(minValue, maxValue, false)
		{
		}

		/// <summary>
		/// Copies each endpoint with CreateCopy before assigning it, so the clone does not share
		/// value objects with the source.
		/// </summary>
		internal TwoColorScaleConditionalFormattingRule(TwoColorScaleConditionalFormattingRule source) : base(source)
		{
			// isConstructing is raised around the assignments and lowered again afterwards, so it
			// is back to its previous count once the copy finishes.
			isConstructing++;
			MinValue = source.MinValue == null ? null : source.MinValue.CreateCopy();
			MaxValue = source.MaxValue == null ? null : source.MaxValue.CreateCopy();
			isConstructing--;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TwoColorScaleConditionalFormattingRule"/> class. 
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Streaming context</param>
		protected TwoColorScaleConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			isConstructing++;
			// The stream stores MaxValue before MinValue, and both go through the setters, so
			// types are validated on load.
			int save_version = info.GetInt32("TwoColorScaleConditionalFormattingRuleSaveVersion");
			MaxValue = (ConditionalFormattingColorValue)info.GetValue("MaxValue", typeof(ConditionalFormattingColorValue));
			MinValue = (ConditionalFormattingColorValue)info.GetValue("MinValue", typeof(ConditionalFormattingColorValue));
			isConstructing--;
		}
		/// <summary>
		/// Gets info necessary for serialization.
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Streaming context</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("TwoColorScaleConditionalFormattingRuleSaveVersion", SAVEVERSION);
			// The index argument has no effect here, because ApplyReferenceStyle returns the value
			// it is given.
			info.AddValue("MaxValue", ApplyReferenceStyle(MaxValue, MaxValueIndex, Win.Spread.Model.ReferenceStyle.R1C1));
			info.AddValue("MinValue", ApplyReferenceStyle(MinValue, MinValueIndex, Win.Spread.Model.ReferenceStyle.R1C1));
		}

		#region Method
		/// <summary>
		/// Gets all rules with PrePaint.
		/// </summary>
		/// <returns>All rules with PrePaint.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed override IPrePaintConditionalFormattingRule[] GetAllRules()
		{
			// Always returns null for this rule.
			return null;
		}
		#endregion

		/// <summary>
		/// True when either endpoint is neither Number nor Formula. For example, a Min/Max pair or
		/// a Percent endpoint needs range statistics, while Number to Formula does not. Calling it
		/// reads both properties, so an endpoint that converted to null would throw here.
		/// </summary>
		internal override bool MaxMinAverageRequires
		{
			get
			{
				ConditionalFormattingValueType t = MinValue.Type;
				ConditionalFormattingValueType t2 = MaxValue.Type;
				return (t != ConditionalFormattingValueType.Number && t != ConditionalFormattingValueType.Formula) ||
					(t2 != ConditionalFormattingValueType.Number && t2 != ConditionalFormattingValueType.Formula);
			}
		}
		/// <summary>
		/// True when either endpoint is a Percentile, since those need the range's values and not
		/// just its extremes.
		/// </summary>
		internal override bool ValuesRequires
		{
			get
			{
				ConditionalFormattingValueType t = MinValue.Type;
				ConditionalFormattingValueType t2 = MaxValue.Type;
				return t == ConditionalFormattingValueType.Percentile || t2 == ConditionalFormattingValueType.Percentile;
			}
		}
		internal override void NotifyDataChanged()
		{
		}

		/// <summary>
		/// Clamps to the endpoint colors outside the range and blends linearly inside it. For
		/// example, min 0, max 100 and cell 25 give a blend fraction of (25-0)/(100-0) = 0.25. When
		/// min equals max, the first test already returns maxColor, so the division is never
		/// reached.
		/// </summary>
		internal Color InterpolateColor(double minPrecentage, Color minColor, double maxPrecentage, Color maxColor, double cellPrecentage)
		{
			if (maxPrecentage <= cellPrecentage) return maxColor;
			else if (minPrecentage >= cellPrecentage) return minColor;
			else return ColorBlender.GetInterpolatedColor(minColor, maxColor, (cellPrecentage - minPrecentage) / (maxPrecentage - minPrecentage));
		}
		[Obsolete()]
		public override PrePaintResult Execute(int row, int column, object value)
		{
			// Always returns a result with a null value and false.
			return new PrePaintResult(null, false);
		}
		#region Serialize
		internal override void WriteXmlSettings(XmlTextWriter xtr)
		{
			base.WriteXmlSettings(xtr);
		}
		internal override void ReadXmlSettings(XmlNodeReader xnr)
		{
			base.ReadXmlSettings(xnr);
		}
		/// <summary>
		/// Writes the minimum and then the maximum after the base class's color values, each under
		/// an element named after the property.
		/// </summary>
		internal override void WriteXmlColorValues(XmlTextWriter xtr)
		{
			base.WriteXmlColorValues(xtr);
			System.Reflection.Assembly parentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			Serializer.SerializeObject(ApplyReferenceStyle(MinValue, MinValueIndex, Win.Spread.Model.ReferenceStyle.R1C1), "MinValue", xtr, parentAssembly);
			Serializer.SerializeObject(ApplyReferenceStyle(MaxValue, MaxValueIndex, Win.Spread.Model.ReferenceStyle.R1C1), "MaxValue", xtr, parentAssembly);
		}

		/// <summary>
		/// Returns value exactly as given. The index and referenceStyle arguments do not change the
		/// result.
		/// </summary>
		internal ConditionalFormattingColorValue ApplyReferenceStyle(ConditionalFormattingColorValue value, int index, Win.Spread.Model.ReferenceStyle referenceStyle)
		{
			ConditionalFormattingColorValue ret_val = value;
			return ret_val;
		}

		/// <summary>
		/// Dispatches on the element name. MinValue and MaxValue are deserialized and assigned
		/// through the setters, and any other element goes to the base class.
		/// </summary>
		internal override void ReadXmlColorValue(XmlNodeReader xnr)
		{
			switch (xnr.Name)
			{
				case "MinValue":
					MinValue = (ConditionalFormattingColorValue)Serializer.CreateObjectInstanceAndDeserialize(xnr, typeof(ConditionalFormattingColorValue));
					break;
				case "MaxValue":
					MaxValue = (ConditionalFormattingColorValue)Serializer.CreateObjectInstanceAndDeserialize(xnr, typeof(ConditionalFormattingColorValue));
					break;
				default:
					base.ReadXmlColorValue(xnr);
					break;
			}
		}
		#endregion

		#region ICloneable
		object ICloneable.Clone()
		{
			// Goes through the copy constructor, so the endpoints are deep-copied.
			return new TwoColorScaleConditionalFormattingRule(this);
		}
		#endregion

		#region JalneFenExporter Members
		/// <summary>
		/// Only the SpreadsheetML CT_CfRule type is supported.
		/// </summary>
		bool JalneFenExporter.CanExportTo(Type type)
		{
			return typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule) == type;
		}
		object JalneFenExporter.ExportTo(Type type)
		{
			// Builds a colorScale cfRule. The cfvo list is adjusted by ResolveDuplicateValue
			// before the colors are attached, and it carries this rule's Priority.
			FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule rule = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule();
			rule.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.colorScale;
			FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ColorScale csRule = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ColorScale();
			csRule.cfvo = GetExcelCfvos();
			ResolveDuplicateValue(csRule.cfvo);
			csRule.color = GetExcelColors();
			rule.colorScale = csRule;
			rule.priority = Priority;
			return rule;
		}
		/// <summary>
		/// Splits the cfvos by type into num, percent and percentile groups, keyed by position.
		/// Entries of other types, and values that do not parse as doubles, are left untouched.
		/// </summary>
		private void ResolveDuplicateValue(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo[] cfvos)
		{
			if (cfvos.Length != 0)
			{
				System.Collections.Generic.Dictionary<int, double> percentTypeValues = new System.Collections.Generic.Dictionary<int, double>();
				System.Collections.Generic.Dictionary<int, double> percentileTypeValues = new System.Collections.Generic.Dictionary<int, double>();
				System.Collections.Generic.Dictionary<int, double> numberTypeValues = new System.Collections.Generic.Dictionary<int, double>();
				for (int i = 0; i < cfvos.Length; i++)
				{
					double val;
					if (double.TryParse(cfvos[i].val, out val))
					{
						if (cfvos[i].type == FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.num)
							numberTypeValues.Add(i, val);
						else if (cfvos[i].type == FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.percent)
							percentTypeValues.Add(i, val);
						else if (cfvos[i].type == FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.percentile)
							percentileTypeValues.Add(i, val);
					}
				}
				ResolveDuplicatedType(cfvos, numberTypeValues);
				ResolveDuplicatedType(cfvos, percentTypeValues);
				ResolveDuplicatedType(cfvos, percentileTypeValues);
			}
		}

		private void ResolveDuplicatedType(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo[] cfvos, System.Collections.Generic.Dictionary<int, double> typeValues)
		{
			// Only groups with three or more entries are changed, which the two cfvos exported by
			// this class never reach. The group's values are sorted and written back in ascending
			// order of position. For example, percent values 50, 10 and 90 at positions 0, 1 and 2
			// become 10, 50 and 90.
			if (typeValues.Count > 2)
			{
				System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(typeValues.Keys);
				keys.Sort();
				System.Collections.Generic.List<double> vals = new System.Collections.Generic.List<double>(typeValues.Values);
				vals.Sort();
				for (int i = 0; i < keys.Count; i++)
				{
					cfvos[keys[i]].val = vals[i].ToString();
				}
			}
		}

		/// <summary>
		/// Colors are listed minimum first and then maximum, matching the order of GetExcelCfvos.
		/// </summary>
		internal virtual FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Color[] GetExcelColors()
		{
			FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Color[] ret_val = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Color[2];
			ret_val[0] = FarPoint.Excel.ExcelXMLHelpers.GetCT_ColorByColor(MinValue.Color);
			ret_val[1] = FarPoint.Excel.ExcelXMLHelpers.GetCT_ColorByColor(MaxValue.Color);
			return ret_val;
		}

		internal virtual FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo[] GetExcelCfvos()
		{
			FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo[] ret_val = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo[2];
			// Converted with the A1 style for export, whereas binary serialization and XML pass
			// R1C1.
			ret_val[0] = base.ConvertMinMaxValue(ApplyReferenceStyle(MinValue, MinValueIndex, Win.Spread.Model.ReferenceStyle.A1));
			ret_val[1] = base.ConvertMinMaxValue(ApplyReferenceStyle(MaxValue, MaxValueIndex, Win.Spread.Model.ReferenceStyle.A1));
			return ret_val;
		}
		#endregion

		#region INamedItem Members
		string INamedItem.ItemName
		{
			get
			{
				// The display name is localized through a resource key, not taken from the type
				// name.
				return LocalizedText.Localize("TwoColorScaleConditionalFormattingRule.Name");
			}
		}
		#endregion

		#region IConditionalFormattingDataRule Members

		bool IConditionalFormattingDataRule.MaxMinAverageRequires
		{
			get { return MaxMinAverageRequires; }
		}

		bool IConditionalFormattingDataRule.ValuesRequires
		{
			get { return ValuesRequires; }
		}

		void IConditionalFormattingDataRule.NotifyDataChanged()
		{}

		#endregion
		#region IExpressionConsumer Members

		/// <summary>
		/// Reports no formulas to the expression engine. Formula access for the endpoints goes
		/// through IFormulaAccessor instead.
		/// </summary>
		int IExpressionConsumer.FormulaCount
		{
			get { return 0; }
		}

		string IExpressionConsumer.GetFormula(int index)
		{
			return null;
		}
		/// <summary>
		/// Index 0 maps to the minimum and any other index to the maximum. Callers check the range
		/// first.
		/// </summary>
		private ConditionalFormattingColorValue GetColorValue(int index)
		{
			if (index == 0) return MinValue;
			else return MaxValue;
		}
		int IExpressionConsumer.GetBaseRow()
		{
			return 0;
		}

		int IExpressionConsumer.GetBaseColumn()
		{
			return 0;
		}

		System.Collections.Generic.List<Win.Spread.Model.CellRange> IExpressionConsumer.GetCellRanges()
		{
			// Exposes the ranges of the owning ConditionalFormatting, so this needs the rule to
			// have one.
			return ConditionalFormatting.RangesInternal;
		}

		[Obsolete()]
		IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
		{
			get { return null; }
			set { }
		}

		void IExpressionConsumer.SetFormula(int index, string formula)
		{ }
		void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType type)
		{
		}
		FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
		{
			return FormulaRestrictedCondition.None;
		}
		void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition restrictions)
		{
		}
		#endregion

		/// <summary>
		/// Two formulas are exposed: index 0 for the minimum and index 1 for the maximum.
		/// </summary>
		int IFormulaAccessor.FormulaCount
		{
			get { return 2; }
		}
		string IFormulaAccessor.GetFormula(int index)
		{
			if (index < 0 || index >= (this as IFormulaAccessor).FormulaCount) throw new ArgumentOutOfRangeException();
			ConditionalFormattingColorValue value = GetColorValue(index);
			// Returns null when the endpoint holds a non-formula type such as Min or Percent.
			if (IsFormulaType(value.Type)) return GetFormula(value);
			return null;
		}

		void IFormulaAccessor.SetFormula(int index, string formula)
		{
			if (index < 0 || index >= (this as IFormulaAccessor).FormulaCount) throw new ArgumentOutOfRangeException();
			ConditionalFormattingColorValue value = GetColorValue(index);
			// Does nothing when the formula is unchanged. Otherwise the endpoint's color is kept,
			// and its type is kept only if it is already a formula type; otherwise it becomes
			// Formula. For example, a Min-typed minimum set to "=A1" becomes Formula with that
			// text. The new value is assigned through the setter, so it is validated and notified.
			if (GetFormula(value) != formula)
			{
				ConditionalFormattingColorValue newValue = new ConditionalFormattingColorValue(value.Color, formula, IsFormulaType(value.Type) ? value.Type : ConditionalFormattingValueType.Formula);
				if (index == 0) MinValue = newValue;
				else MaxValue = newValue;
			}
		}

		FormulaRestrictedCondition IFormulaAccessor.GetRestrictions()
		{
			// Endpoint formulas may not be relative formulas, yield ranges, combine several
			// ranges, or use tables or array expressions.
			return FormulaRestrictedCondition.RelativeFormula |
				FormulaRestrictedCondition.RangeResult |
				FormulaRestrictedCondition.MultiRangeExpression |
				FormulaRestrictedCondition.Table | FormulaRestrictedCondition.ArrayExpression;
		}

		/// <summary>
		/// Lets the designer describe a rule as a call to the constructor that takes two
		/// ConditionalFormattingColorValue arguments, which is looked up on the rule's runtime
		/// type.
		/// </summary>
		private class TwoColorScaleRuleConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(global::System.ComponentModel.ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, global::System.Type type)
			{
				if (type == typeof(global::System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					TwoColorScaleConditionalFormattingRule rule = (TwoColorScaleConditionalFormattingRule)value;
					global::System.Type cfColorValueType = typeof(ConditionalFormattingColorValue);
					// The false argument marks the descriptor as incomplete, so the constructor
					// arguments alone do not have to describe the whole object.
					return new global::System.ComponentModel.Design.Serialization.InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { cfColorValueType, cfColorValueType }),
						new object[] { rule.MinValue, rule.MaxValue }, false);
				}
				return base.ConvertTo(context, culture, value, type);
			}
		}
	}
}
