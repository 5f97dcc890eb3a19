/*
 * Highlights cells whose value lies between, or outside, two bounds. Each bound is held either as
 * a constant or as a formula in slot 0 or slot 1 of the underlying worksheetRule, and the
 * between/not-between choice is that rule's operator, so the bound properties read and write
 * straight through it. The constructors and deserialization raise suspendDepth, and where they
 * also raise notifyDepth, the value setters skip their null and type checks and the formula
 * setters skip normalization. Binary serialization, the XML read/write methods, the designer
 * converter and IFormulaSource all round-trip through the same four bound properties and
 * IsNotBetween.
 */
using FarPoint.CalcEngine;

using FarPoint.Win.Spread.Model;

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;

namespace FarPoint.Win.Spread
{
	[Serializable()]
	[TypeConverter(typeof(BetweenRuleTypeConverter))]
	public class BetweenValuesConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IExpressionConsumer, IFormulaSource, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{
		#region Fields
		#region Serialized Version
		/// <summary>
		/// Written by GetObjectData under the "BetweenValuesConditionalFormattingRuleSaveVersion"
		/// key and read back first by the deserializing constructor.
		/// </summary>
		private const int serializationVersion = 1;
		#endregion
		#endregion

		#region Constructors
		internal BetweenValuesConditionalFormattingRule(bool createRule) : this()
		{
			// A fresh worksheet rule is created here only when createRule is true; the property
			// accessors dereference worksheetRule, so it must exist before they are used.
			if (createRule)
				worksheetRule = CreateWorksheetRule();
		}

		internal BetweenValuesConditionalFormattingRule() : base()
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="BetweenValuesConditionalFormattingRule"/> class.
		/// </summary>
		/// <param name="isNotBetween">True if is not between else false.</param>
		/// <param name="firstValue">The formula when isFirstFormula parameter is true, else the value.</param>
		/// <param name="isFirstFormula">True if firstValue parameter is a formula, else false and it's a value.</param>
		/// <param name="secondValue">The formula when isSecondFormula parameter is true, else the value.</param>
		/// <param name="isSecondFormula">True if secondValue parameter is a formula, else false and it's a value.</param>
		/// <param name="suppressCustomName">This parameter is not used.</param>
		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public BetweenValuesConditionalFormattingRule(bool isNotBetween, object firstValue, bool isFirstFormula, object secondValue, bool isSecondFormula, bool suppressCustomName) : this()
		{
			suspendDepth++;
			IsNotBetween = isNotBetween;
			// The template takes the flag name and the parameter name, and it is filled only when
			// a formula flag is set but the matching argument is not a string.
			string exceptionMessage = global::SpreadResources.ResourceStrings2.GetString("BetweenValuesConditionalFormattingRule.MustBeNonEmptyString");
			// notifyDepth is not raised here, so the setters validate their input. A null bound
			// with its formula flag false makes FirstValue throw ArgumentNullException, and
			// formula text is normalized. For example, (false, 10, false, "=A1", true) stores the
			// constant 10 in slot 0 and a formula in slot 1.
			if (isFirstFormula)
			{
				if (!(firstValue is string))
					throw new System.ArgumentOutOfRangeException(string.Format(exceptionMessage, "isFirstFormula", "firstValue"));
				FirstFormula = (string)firstValue;
			}
			else
				FirstValue = firstValue;

			if (isSecondFormula)
			{
				if (!(secondValue is string))
					throw new System.ArgumentOutOfRangeException(string.Format(exceptionMessage, "isSecondFormula", "secondValue"));
				SecondFormula = (string)secondValue;
			}
			else
				SecondValue = secondValue;
			suspendDepth--;
		}

		public BetweenValuesConditionalFormattingRule(bool isNotBetween, object firstValue, bool isFirstFormula, object secondValue, bool isSecondFormula) : this(isNotBetween, firstValue, isFirstFormula, secondValue, isSecondFormula, false)
		{
		}

		/// <summary>
		/// Both depths are raised, so the copied values skip validation and the copied formulas are
		/// stored without normalizing. For a constant bound, FirstFormula returns its literal,
		/// which may be non-empty and so is assigned first. The value assignment that follows then
		/// overwrites slot 0 with the constant, so the order of the two assignments matters.
		/// </summary>
		private BetweenValuesConditionalFormattingRule(BetweenValuesConditionalFormattingRule ruleToCopy) : base(ruleToCopy)
		{
			suspendDepth++;
			this.notifyDepth++;
			IsNotBetween = ruleToCopy.IsNotBetween;
			if (!string.IsNullOrEmpty(ruleToCopy.FirstFormula))
				FirstFormula = ruleToCopy.FirstFormula;
			if (ruleToCopy.FirstValue != null)
				FirstValue = ruleToCopy.FirstValue;

			if (!string.IsNullOrEmpty(ruleToCopy.SecondFormula))
				SecondFormula = ruleToCopy.SecondFormula;
			if (ruleToCopy.SecondValue != null)
				SecondValue = ruleToCopy.SecondValue;
			suspendDepth--;
			this.notifyDepth--;
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Each bound is restored either as a formula or as a constant, following the flags written
		/// by GetObjectData; the raised depths let stored values through unchecked and formulas
		/// through unnormalized.
		/// </summary>
		protected BetweenValuesConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			suspendDepth++;
			this.notifyDepth++;
			int version = info.GetInt32("BetweenValuesConditionalFormattingRuleSaveVersion");
			IsNotBetween = info.GetBoolean("IsNotBetween");
			bool isFirstFormula = info.GetBoolean("IsFirstFormula");
			bool isSecondFormula = info.GetBoolean("IsSecondFormula");

			if (isFirstFormula)
				FirstFormula = info.GetString("FirstFormula");
			else
				FirstValue = info.GetValue("FirstValue", typeof(object));
			if (isSecondFormula)
				SecondFormula = info.GetString("SecondFormula");
			else
				SecondValue = info.GetValue("SecondValue", typeof(object));
			suspendDepth--;
			this.notifyDepth--;
		}

		internal override ClassicRuleWrapper CreateClassicRule()
		{
			ClassicRuleWrapper cfRule = base.CreateClassicRule();
			// The classic rule always starts with Between here, whatever IsNotBetween currently
			// is.
			cfRule.Operator = Operator.Between;
			return cfRule;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("BetweenValuesConditionalFormattingRuleSaveVersion", serializationVersion);

			// A bound counts as a formula whenever FirstValue or SecondValue reads back null; the
			// deserializing constructor relies on these same flags and keys.
			bool isFirstFormula = FirstValue == null;
			bool isSecondFormula = SecondValue == null;
			info.AddValue("IsNotBetween", IsNotBetween);
			info.AddValue("IsFirstFormula", isFirstFormula);
			info.AddValue("IsSecondFormula", isSecondFormula);
			if (isFirstFormula)
				info.AddValue("FirstFormula", FirstFormula);
			else
				info.AddValue("FirstValue", FirstValue);
			if (isSecondFormula)
				info.AddValue("SecondFormula", SecondFormula);
			else
				info.AddValue("SecondValue", SecondValue);
		}

		/// <summary>
		/// No per-cell comparison happens here; the method sets CustomRuleUseLogicCommon and
		/// reports every cell as valid.
		/// </summary>
		protected override bool IsValid(int row, int column, object value)
		{
			CustomRuleUseLogicCommon = true;
			return true;
		}
		#endregion

		#region Public member functions
		/// <summary>
		/// Gets or sets whether to use the conditional formatting to highlight a value that is not between two defined values.
		/// </summary>
		[DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsNotBetween
		{
			// The flag lives only in the worksheet rule's operator, and the cast assumes that rule
			// is a ClassicCfRule.
			get { return ((ClassicCfRule)worksheetRule).Operator == Operator.NotBetween; }
			set
			{
				bool oldVal = IsNotBetween;

				// Setting the same value neither touches the operator nor raises PropertyChanged.
				if (oldVal != value)
				{
					((ClassicCfRule)worksheetRule).Operator = value ? Operator.NotBetween : Operator.Between;
					OnPropertyChanged("IsNotBetween");
				}
			}
		}

		/// <summary>
		/// Accepts strings, chars, bools and anything CalcConvert.IsNumber treats as a number; any
		/// other type throws ArgumentOutOfRangeException.
		/// </summary>
		private void CheckValue(object val)
		{
			if (!(val is string || val is char || val is bool || CalcConvert.IsNumber(val)))
				throw new ArgumentOutOfRangeException();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string FirstFormula
		{
			get
			{
				var vf = worksheetRule.GetValue(0);
				GrapeCity.CalcEngine.IReadonlyPrimitiveValue value = vf.Value;
				// A null Value in slot 0 marks a formula. When attached, it is parsed relative to
				// the top-left cell of the formatting's ranges; when detached, it is parsed with
				// no worksheet relative to row 0, column 0. A constant slot is rendered instead as
				// a formula literal.
				if (value == null)
				{
					if (IsAttachedToWorksheet)
					{
						int row, column;
						ConditionalFormatting.FindTopLeft(out row, out column);
						return ParseFormula(worksheetRule.GetValue(0), worksheetRule.GetWorksheet(), row, column);
					}
					return ParseFormula(worksheetRule.GetValue(0), null, 0, 0);
				}
				return ToFormulaLiteral(value);
			}
			set
			{
				string oldValue;
				var firstValue = worksheetRule.GetValue(0);
				// oldValue is the current formula text when slot 0 holds a formula and "" when it
				// holds a constant. So assigning "" over a constant counts as no change and leaves
				// the constant in place, while assigning "=A1" rewrites the slot.
				if (firstValue.Value == null)
					oldValue = FirstFormula;
				else
					oldValue = "";
				object oldVal = FirstValue;

				if (oldValue != value || oldValue == null)
				{
					// Text is normalized only outside copy and deserialization, where notifyDepth
					// is positive.
					var newValue = notifyDepth <= 0 ? NormalizeFormula(value) : value;
					oldVal = null;
					// Attached rules resolve the text against the top-left cell of their ranges,
					// in R1C1 or A1 style as the sheet is set; detached rules store an unresolved
					// formula value.
					if (IsAttachedToWorksheet)
					{
						int row, column;
						ConditionalFormatting.FindTopLeft(out row, out column);
						worksheetRule.SetValue(0, ConditionalFormattingUtils.CreateValueFromFormula(newValue, row, column, ConditionalFormatting.SheetView.ReferenceStyle == ReferenceStyle.R1C1, worksheetRule.GetWorksheet(), oldVal));
					}
					else worksheetRule.SetValue(0, ConditionalFormattingUtils.CreateFormulaValue(newValue, CfValueType.Formula));
					OnPropertyChanged("FirstFormula");
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SecondFormula
		{
			// Works like FirstFormula but on slot 1.
			get
			{
				var vf = worksheetRule.GetValue(1);
				GrapeCity.CalcEngine.IReadonlyPrimitiveValue value = vf.Value;
				if (value == null)
				{
					if (IsAttachedToWorksheet)
					{
						int row, column;
						ConditionalFormatting.FindTopLeft(out row, out column);
						return ParseFormula(worksheetRule.GetValue(1), worksheetRule.GetWorksheet(), row, column);
					}
					return ParseFormula(worksheetRule.GetValue(1), null, 0, 0);
				}
				return ToFormulaLiteral(value);
			}
			set
			{
				string oldValue;
				var secondValue = worksheetRule.GetValue(1);
				if (secondValue.Value == null)
					oldValue = SecondFormula;
				else
					oldValue = "";
				object oldVal = SecondValue;

				if (oldValue != value || oldValue == null)
				{
					var newValue = notifyDepth <= 0 ? NormalizeFormula(value) : value;
					oldVal = null;
					if (IsAttachedToWorksheet)
					{
						int row, column;
						ConditionalFormatting.FindTopLeft(out row, out column);
						worksheetRule.SetValue(1, ConditionalFormattingUtils.CreateValueFromFormula(newValue, row, column, ConditionalFormatting.SheetView.ReferenceStyle == ReferenceStyle.R1C1, worksheetRule.GetWorksheet(), oldVal));
					}
					else worksheetRule.SetValue(1, ConditionalFormattingUtils.CreateFormulaValue(newValue, CfValueType.Formula));
					OnPropertyChanged("SecondFormula");
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object FirstValue
		{
			// Reads back null when slot 0 holds a formula, and the serializers and converter use
			// that null to choose the formula form.
			get { return ParseObjectValue(worksheetRule.GetValue(0)); }
			set
			{
				object oldValue = FirstValue;

				// The comparison is by reference on object, so assigning a boxed 5 over another
				// boxed 5 still counts as a change, rewrites the slot and raises PropertyChanged.
				if (oldValue != value || oldValue == null)
				{
					// While notifyDepth is positive, null and unsupported types are stored without
					// checks.
					if (notifyDepth <= 0)
					{
						if (value == null)
							throw new System.ArgumentNullException();
						CheckValue(value);
					}
					oldValue = value;
					worksheetRule.SetValue(0, ConditionalFormattingUtils.CreateValueFromObject(oldValue));
					OnPropertyChanged("FirstValue");
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SecondValue
		{
			// Mirrors FirstValue on slot 1, with the same reference comparison and validation
			// rules.
			get { return ParseObjectValue(worksheetRule.GetValue(1)); }
			set
			{
				object oldValue = SecondValue;

				if (oldValue != value || oldValue == null)
				{
					if (notifyDepth <= 0)
					{
						if (value == null)
							throw new System.ArgumentNullException();
						CheckValue(value);
					}
					oldValue = value;
					worksheetRule.SetValue(1, ConditionalFormattingUtils.CreateValueFromObject(oldValue));
					OnPropertyChanged("SecondValue");
				}
			}

		}
		#endregion

		#region Internal member functions
		/// <summary>
		/// isNotBetween is written only when true, so a missing attribute means Between. Because
		/// FirstFormula renders constants as literals, a constant bound can appear both here and as
		/// a Value element in WriteXmlContent.
		/// </summary>
		internal override void WriteXmlAttributes(XmlTextWriter xmlWriter)
		{
			// IsNotBetween attribute
			if(IsNotBetween)
				xmlWriter.WriteAttributeString("isNotBetween", Boolean.TrueString);

			// Formula1 attribute
			string formula1 = FirstFormula;
			if (!string.IsNullOrEmpty(formula1))
				xmlWriter.WriteAttributeString("formula1", formula1);

			// Formula2 attribute
			string formula2 = SecondFormula;
			if (!string.IsNullOrEmpty(formula2))
				xmlWriter.WriteAttributeString("formula2", formula2);

			// Base's attribute
			base.WriteXmlAttributes(xmlWriter);
		}

		/// <summary>
		/// Boolean.Parse throws FormatException for text other than "True" or "False" in any letter
		/// case, with surrounding spaces allowed.
		/// </summary>
		internal override void ReadXmlAttribute(System.Xml.XmlNodeReader reader)
		{
			switch (reader.Name)
			{
				case "isNotBetween":
					IsNotBetween = Boolean.Parse(reader.Value);
					break;
				case "formula1":
					FirstFormula = reader.Value;
					break;
				case "formula2":
					SecondFormula = reader.Value;
					break;
				default:
					base.ReadXmlAttribute(reader);
					break;
			}
		}

		internal override void WriteXmlContent(XmlTextWriter xmlWriter)
		{
			base.WriteXmlContent(xmlWriter);

			// Each non-null constant gets its own element after the base content; formula bounds
			// produce no element.
			if ((FirstValue != null) || (SecondValue != null))
			{
				Assembly spreadAssembly = Assembly.GetExecutingAssembly();
				if (FirstValue != null)
					Serializer.SerializeObject(FirstValue, "Value1", xmlWriter, spreadAssembly);
				if (SecondValue != null)
					Serializer.SerializeObject(SecondValue, "Value2", xmlWriter, spreadAssembly);
			}
		}

		/// <summary>
		/// After each value is read, the reader is moved past the element's end tag so the next
		/// sibling is read in the right place.
		/// </summary>
		internal override void ReadXmlElement(System.Xml.XmlNodeReader reader)
		{
			switch (reader.Name)
			{
				case "Value1":
					FirstValue = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
					SkipToEndElement(reader, "Value1");
					break;
				case "Value2":
					SecondValue = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
					SkipToEndElement(reader, "Value2");
					break;
				default:
					base.ReadXmlElement(reader);
					break;
			}
		}
		#endregion
	
		#region ICloneable Members
		/// <summary>
		/// Creates a new BetweenValuesConditionalFormattingRule object that is a copy of the source BetweenValuesConditionalFormattingRule object.
		/// </summary>
		/// <returns>A copy of this object.</returns>
		object ICloneable.Clone()
		{
			// Goes through the copy constructor, so the clone gets its own bound values written
			// into its own rule slots.
			return new BetweenValuesConditionalFormattingRule(this);
		}

		#endregion

		#region IDisplayTextProvider Members
		/// <summary>
		/// Both resource templates take two placeholders, filled with each constant's ToString or,
		/// for a formula bound, its formula text.
		/// </summary>
		string IDisplayTextProvider.DisplayText
		{
			get
			{
				string ruleNameTemplate;
				if (IsNotBetween)
					ruleNameTemplate = global::SpreadResources.ResourceStrings2.GetString("BetweenValuesConditionalFormattingRule.NotBetweenRuleName");
				else
					ruleNameTemplate = global::SpreadResources.ResourceStrings2.GetString("BetweenValuesConditionalFormattingRule.BetweenRuleName");
				string firstExp = (FirstValue == null) ? FirstFormula : FirstValue.ToString();
				string secondExp = (SecondValue == null) ? SecondFormula : SecondValue.ToString();
				return string.Format(ruleNameTemplate, firstExp, secondExp);
			}
		}
		#endregion
        /// <summary>
        /// This rule never asks for its cell ranges to be invalidated.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded { get => false; }

		#region IExpressionConsumer
		/// <summary>
		/// This interface reports zero formulas and its formula members do nothing; the two bound
		/// formulas are exposed through IFormulaSource instead.
		/// </summary>
		int FarPoint.Win.Spread.Model.IExpressionConsumer.FormulaCount
		{
			get { return 0; }
		}
		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		string IExpressionConsumer.GetFormula(int index)
		{
			return null;
		}
		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		int IExpressionConsumer.GetBaseRow() {
			return 0;
		}
		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		int IExpressionConsumer.GetBaseColumn() {
			return 0;
		}
		/// <summary>
		/// Returns the formatting's RangesInternal list itself.
		/// </summary>
		System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> FarPoint.Win.Spread.Model.IExpressionConsumer.GetCellRanges()
		{
			return ConditionalFormatting.RangesInternal;
		}
		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		FarPoint.Win.Spread.Model.IObjectExpressionSupport FarPoint.Win.Spread.Model.IExpressionConsumer.ObjectExpressionProvider {
			get { return null; }
			set { }
		}
		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		void IExpressionConsumer.SetFormula(int index, string value) { }
		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		void FarPoint.Win.Spread.Model.IExpressionConsumer.NotifyChanged(int index, FormulaChangedType type) {}

		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
		{
			return FormulaRestrictedCondition.None;
		}
		[Obsolete()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition condition) {}

		#endregion
	
		#region IFormulaSource
		/// <summary>
		/// Index 0 is the first bound and index 1 the second; any other index throws
		/// ArgumentOutOfRangeException in both accessors.
		/// </summary>
		int IFormulaSource.FormulaCount { get { return 2; } }

		string IFormulaSource.GetFormula(int index)
		{
			switch (index)
			{
				case 0:
					return FirstFormula;
				case 1:
					return SecondFormula;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		void IFormulaSource.SetFormula(int index, string value)
		{
			switch (index)
			{
				case 0:
					FirstFormula = value;
					break;
				case 1:
					SecondFormula = value;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// The bound formulas may not yield a range, a multi-range expression, a table reference or
		/// an array expression.
		/// </summary>
		FormulaRestrictedCondition IFormulaSource.GetRestrictions()
		{
			return FormulaRestrictedCondition.RangeResult |
				FormulaRestrictedCondition.MultiRangeExpression |
				FormulaRestrictedCondition.Table |
				FormulaRestrictedCondition.ArrayExpression;
		}

		#endregion
	
		#region ConditionalFormattingRule
		internal override bool UsesCommonData()
		{
			return true;
		}

		internal override bool IsSpecialRule()
		{
			// True only for this exact class; a derived rule type returns false.
			return GetType() == typeof(BetweenValuesConditionalFormattingRule);
		}
		
		internal override ClassicCfRuleType ClassicRuleType
		{
			// Reported to the classic model as a cell-value rule, and CreateClassicRule supplies
			// its operator.
			get { return ClassicCfRuleType.CellHasValue; }
		}
		#endregion

		/// <summary>
		/// Lets design-time code generation recreate a rule by calling the public five-argument
		/// constructor. Each bound becomes a formula argument when its value reads back null and a
		/// constant otherwise, mirroring GetObjectData. The descriptor is marked incomplete, so the
		/// designer may still write further properties after construction.
		/// </summary>
		private class BetweenRuleTypeConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					BetweenValuesConditionalFormattingRule rule = (BetweenValuesConditionalFormattingRule)value;
					bool isFirstFormula = rule.FirstValue == null;
					object first = isFirstFormula ? rule.FirstFormula : rule.FirstValue;
					bool isSecondFormula = rule.SecondValue == null;
					object second = isSecondFormula ? rule.SecondFormula : rule.SecondValue;
					ConstructorInfo constructor = rule.GetType().GetConstructor(new Type[] { typeof(bool), typeof(object), typeof(bool), typeof(object), typeof(bool) });
					return new InstanceDescriptor(constructor, new object[] { rule.IsNotBetween, first, isFirstFormula, second, isSecondFormula }, false);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
