/*
 * Implements a "cell value compared with X" rule: an operator plus either a constant or a formula,
 * both held in slot 0 of the underlying ClassicCfRule in _rule. Value and Formula write that same
 * slot, so assigning one replaces the other. The inherited counters _customRuleUseLogic and
 * _copyingRule are raised around bulk assignments. While _copyingRule is above zero, the Value
 * setter skips its null and type checks and formula text is stored without
 * SanitizeConvertedFormula. State persists through binary serialization (IsFormula flag plus one
 * payload), XML attributes and elements, and an InstanceDescriptor for designer code. The rule
 * also exposes its single formula through IFormulaAccessor and a display name through INamedItem.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.Xml;

using FarPoint.CalcEngine;

using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a conditional format rule that compares the cell content with a value using an operator.
	/// </summary>
	[Serializable]
    [TypeConverter(typeof(UnaryComparisonRuleConverter))]
    public class UnaryComparisonConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable,
        IFormulaAccessor, IExpressionConsumer, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        /// <summary>
        /// Written under its own entry name; the reading constructor only requires the entry to
        /// exist and ignores its value.
        /// </summary>
        private const int saveVersion = 1;
        /// <summary>
        /// Cleared whenever Value is assigned.
        /// </summary>
        private string _formula;
        /// <summary>
        /// Always false for this rule type.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// When createRule is true, _rule is replaced with the result of
        /// SCUnaryComparisonCondition(); otherwise the base constructor's rule is kept.
        /// </summary>
        internal UnaryComparisonConditionalFormattingRule(bool createRule) : this()
        {
            if (createRule)
            {
                _rule = SCUnaryComparisonCondition();
            }
        }

        internal UnaryComparisonConditionalFormattingRule() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnaryComparisonConditionalFormattingRule"/> class using the specified operator,
        /// value, boolean value indicating whether the value is a formula, and a boolean value indicating whether to suppress regular
        /// rule name, for example, Cell Value Is. It will be replaced with custom rule name.
        /// </summary>
        /// <param name="operator">
        /// A <see cref="UnaryComparisonOperator"/> enumeration value that describes the operator of the conditional format.
        /// </param>
        /// <param name="value">The value for comparison.</param>
        /// <param name="isFormula">
        /// true if the value member is considered as formula; otherwise false and the value is considered a constant.
        /// </param>
        /// <param name="suppressCustomName">
        /// If true the regular rule name, for example, Cell Value Is, is replaced with custom rule name for this rule.
        /// The custom rules name is obtained from (and may be overridden in localized settings) 
        /// the format RuleName.OperatorName, for example, CardValueConditionalFormattingRule.EqualName.
        /// If false he regular rule name is used.
        /// </param>
        [System.Obsolete]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator @operator, object value, bool isFormula,
            bool suppressCustomName) : this()
        {
            // The counter is raised only while Operator is set and dropped again before the value
            // or formula is assigned, so those assignments run at the caller's counter level.
            _customRuleUseLogic++;
            this.Operator = @operator;
            _customRuleUseLogic--;
            if (isFormula)
            {
                // isFormula requires a string; any other type throws. An empty string passes this
                // check and goes on to the Formula setter.
                if (!(value is string))
                {
                    string errorMessage = SpreadResources.Strings.GetString("BetweenValuesConditionalFormattingRule.MustBeNonEmptyString");
                    throw new ArgumentOutOfRangeException(String.Format(errorMessage, "isFormula", "value"));
                }
                this.Formula = (string)value;
            }
            else
            {
                // The constant goes through the Value setter, which throws ArgumentNullException
                // for null and rejects types other than string, char, bool or number.
                this.Value = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnaryComparisonConditionalFormattingRule"/> class using the specified operator,
        /// value, and a boolean value indicating whether the value member is considered as formula.
        /// </summary>
        /// <param name="operator">
        /// A <see cref="UnaryComparisonOperator"/> enumeration value that describes the operator of the conditional format.
        /// </param>
        /// <param name="value">The value for comparison.</param>
        /// <param name="isFormula">
        /// true if the value member is considered as formula; otherwise false and the value is considered a constant.
        /// </param>
        public UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator @operator, object value, bool isFormula)
            : this(@operator, value, isFormula, false)
        {
        }

        /// <summary>
        /// Raises both counters for the whole copy, so values are taken over without validation or
        /// sanitizing. Formula and Value both write slot 0, so when the source has a non-null
        /// Value, that later assignment is the one left in the slot.
        /// </summary>
        private UnaryComparisonConditionalFormattingRule(UnaryComparisonConditionalFormattingRule rule)           // kopierar
            : base(rule)
        {
            _customRuleUseLogic++;
            _copyingRule++;
            this.Operator = rule.Operator;
            if (!String.IsNullOrEmpty(rule.Formula))
            {
                this.Formula = rule.Formula;
            }
            if (rule.Value != null)
            {
                this.Value = rule.Value;
            }
            _customRuleUseLogic--;
            _copyingRule--;
        }
        #region Serialization and Deserialization

        /// <summary>
        /// Initializes a new instance of the UnaryComparisonConditionalFormattingRule class using serialization.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> structure that contains the serialized data.</param>
        /// <param name="context">
        /// A <see cref="System.Runtime.Serialization.StreamingContext"/> structure that contains the source and destination of the serialized stream.
        /// </param>
        protected UnaryComparisonConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Read only so that a missing entry surfaces as a SerializationException; the version
            // number itself is not used.
            info.GetInt32("UnaryComparisonConditionalFormattingRuleSaveVersion");

            _customRuleUseLogic++;
            _copyingRule++;
            Operator = (UnaryComparisonOperator)info.GetValue("Operator", typeof(UnaryComparisonOperator));

            Boolean isFormula = info.GetBoolean("IsFormula");
            if (isFormula)
            {
                // Goes straight to SetFormulaFromSerialization, which skips the Formula setter's
                // comparison; because _copyingRule is raised, the text is stored as written.
                SetFormulaFromSerialization(info.GetString("Formula"));
            }
            else
            {
                Value = info.GetValue("Value", typeof(object));
            }
            _customRuleUseLogic--;
            _copyingRule--;
        }

        /// <summary>
        /// Populates a SerializationInfo with the data neede to serialize the target object.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> structure that contains the serialized data.</param>
        /// <param name="context">
        /// A <see cref="System.Runtime.Serialization.StreamingContext"/> structure that contains the source and destination of the serialized stream.
        /// </param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("UnaryComparisonConditionalFormattingRuleSaveVersion", saveVersion);

            info.AddValue("Operator", this.Operator, typeof(UnaryComparisonOperator));

            String formula = Formula;
            // Whether the Formula text is empty decides which single payload is written, matching
            // the IsFormula branch in the reading constructor.
            bool isFormula = !formula.Equals("");
            info.AddValue("IsFormula", isFormula);
            if (isFormula)
            {
                info.AddValue("Formula", formula);
            }
            else
            {
                info.AddValue("Value", Value);
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Accepts every cell and sets CustomRuleUseLogicCommon as a side effect.
        /// </summary>
        protected override bool IsValid(int row, int column, object value)
        {
            CustomRuleUseLogicCommon = true;
            return true;
        }
        #endregion

        /// <summary>
        /// Gets or sets the operator of the conditional format.
        /// </summary>
        [DefaultValue(UnaryComparisonOperator.EqualTo)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]       // dvs inte anv av den kopierande serializern, sköts i xml
        public UnaryComparisonOperator Operator
        {
            get
            {
                // Requires _rule to be a ClassicCfRule; the stored operator is mapped to the
                // public enum through ConditionalFormatBridge.
                return ConditionalFormatBridge.OperatorToUnary(((ClassicCfRule)_rule).Operator);
            }
            set
            {
                // Writes only on an actual change, so assigning the current operator raises no
                // PropertyChanged.
                UnaryComparisonOperator oldVal = Operator;
                if (oldVal != value)
                {
                    ((ClassicCfRule)_rule).Operator = ConditionalFormatBridge.UnaryToOperator(value);
                    OnPropertyChanged("Operator");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value for comparison.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Object Value
        {
            get
            {
                // Decoded from slot 0 by ParseObjectValue.
                return ParseObjectValue(_rule.GetValue(0));
            }
            set
            {
                object oldVal = Value;
                // The != here compares object references, so boxed values equal to the current one
                // (two separately boxed 5s, for instance) are still rewritten.
                if (oldVal != value || oldVal == null)
                {
                    // Outside copying and deserialization, null throws ArgumentNullException and
                    // CheckValue limits the accepted types.
                    if (_copyingRule <= 0)
                    {
                        if (value == null)
                        {
                            throw new ArgumentNullException();
                        }
                        CheckValue(value);
                    }
                    oldVal = value;
                    // Storing a constant drops the cached formula text, since the slot now holds a
                    // constant.
                    _formula = null;
                    ((CfRule)(ClassicCfRule)_rule).SetValue(0, ConditionalFormattingUtils.CreateValueFromObject(oldVal));
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Passes string, char, bool and anything CalcConvert.IsNumber accepts; everything else
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private void CheckValue(object value)
        {
            if (!(value is String))
            {
                if (!(value is Char))
                {
                    if (!(value is Boolean))
                    {
                        if (!CalcConvert.IsNumber(value))
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                    }
                }
            }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Formula
		{
			get
			{
                // Slot 0 holds either a primitive constant or a formula.
                CfValue formulaValue = _rule.GetValue(0);
                GrapeCity.CalcEngine.IReadonlyPrimitiveValue v = formulaValue.Value;
                // A null primitive means the slot holds a formula. Its text is rebuilt relative to
                // the top-left cell of the owning formatting's ranges when the rule is attached to
                // a worksheet, or relative to row 0, column 0 with no worksheet otherwise.
                if (v == null)
				{
                    if (IsAttachedToWorksheet)
                    {
                        int row, col;
                        SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)this.ConditionalFormatting, out row, out col);
                        return ParseFormula(formulaValue, SCConditionFormattingExtensions.GetWorksheet(_rule), row, col);
                    }
                    else
                        return ParseFormula(formulaValue, null, 0, 0);
                }
                else return ConditionalFormattingRule.PrimitiveToString(v);
            }
			set
			{
                // If the slot already holds a formula, it is rewritten only when the text differs
                // or the old text is null. If it holds a constant, the slot is always rewritten
                // and becomes a formula.
                if (_rule.GetValue(0).Value == null)
                {
                    string oldVal = Formula;
                    if (oldVal != value || oldVal == null)
                    {
                        SetFormulaFromSerialization(value);
                    }
                }
                else SetFormulaFromSerialization(value);
            }
			
		}

        private void SetFormulaFromSerialization(string v)
        {
            Object oldVal = Value;
            string oldFormula = Formula;
            oldVal = null;

            // Text is sanitized only outside copying and deserialization; during those it is kept
            // verbatim.
            oldFormula = _copyingRule <= 0 ? SanitizeConvertedFormula(v) : v;
            oldVal = null;

            // An attached rule anchors its formula at the top-left cell of its ranges and honours
            // the sheet's R1C1 reference style. A detached rule stores the text through
            // CreateFormulaValue instead.
            if (IsAttachedToWorksheet)
            {
                int row, col;

                SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)this.ConditionalFormatting, out row, out col);
                _rule.SetValue(0, ConditionalFormattingUtils.CreateValueFromFormula(oldFormula, row, col,
                    this.ConditionalFormatting.SheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1, SCConditionFormattingExtensions.GetWorksheet(_rule), oldVal));
            }
            else
            {
                _rule.SetValue(0, ConditionalFormattingUtils.CreateFormulaValue(oldFormula, (CfValueType)7));
            }
            OnPropertyChanged("Formula");
        }

        internal override
        void WriteXmlAttributes(XmlTextWriter xmlTextWriter)
		{
			// EqualTo is omitted, matching the DefaultValue attribute; reading XML without the
			// attribute leaves Operator as the instance already has it.
			if (Operator != UnaryComparisonOperator.EqualTo)
			{
                xmlTextWriter.WriteAttributeString("operator", Operator.ToString(CultureInfo.InvariantCulture));
			}

			// The formula travels as attribute "f", but only when its text is non-empty.
			if (!String.IsNullOrEmpty(Formula))
			{
                xmlTextWriter.WriteAttributeString("f", Formula);	
            }

			base.WriteXmlAttributes(xmlTextWriter);
		}

        internal override
        void ReadXmlAttributes(XmlNodeReader xmlReader)
		{
            // Called once per attribute, with the reader on that attribute. Every attribute,
            // including the two handled here, is also passed to the base class.
            switch (xmlReader.Name)
            {
                case "operator":
                    Operator = (UnaryComparisonOperator)Enum.Parse(typeof(UnaryComparisonOperator), xmlReader.Value);
                    break;
                case "f":
                    Formula = xmlReader.Value;
                    break;
            }
			base.ReadXmlAttributes(xmlReader);
		}

        internal override
        void WriteXmlElements(XmlTextWriter xmlTextWriter)
		{
			base.WriteXmlElements(xmlTextWriter);
			// Any non-null Value is written as a child element after the base class's elements.
			if (Value != null)
			{
                Serializer.SerializeObject(Value, "Value", xmlTextWriter, Assembly.GetExecutingAssembly());
			}
		}

        internal override
        void ReadXmlElements(XmlNodeReader xmlReader)
		{
			// Attributes are read before elements, so a Value element is applied after "f" and its
			// assignment is what stays in slot 0.
			switch (xmlReader.Name)
			{
				case "Border":
					// Border is handled here and not passed to the base reader.
					Border = (IBorder)Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(IBorder));
					break;
				case "Value":
					// Goes through the validating Value setter, then calls CheckEndElement for the
					// Value element.
					Value = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(object));
                    CheckEndElement(xmlReader, "Value");
					break;
				default:
                    base.ReadXmlElements(xmlReader);
					break;
			}
        }
		#region ICloneable Members

		object ICloneable.Clone()
		{
			// Cloning uses the copy constructor, which skips validation.
			return new UnaryComparisonConditionalFormattingRule(this);
		}

		#endregion

    string INamedItem.ItemName
        {
            get
            {
                // The display text uses Value when present and falls back to Formula.
                object val = Value == null ? Formula : Value;
                bool isFormula = Value == null && !String.IsNullOrEmpty(Formula);

                if (val != null)
                {
                    string strVal = val.ToString();

                    double d;
                    // Constants that are neither numbers in the current culture nor text starting
                    // with "=" are quoted. For example, EqualTo with Value "abc" formats the
                    // localized EqualName with "\"abc\"", while 12.5 stays unquoted.
                    if (!isFormula && !strVal.StartsWith("=") && !String.IsNullOrEmpty(strVal) && !Double.TryParse(strVal, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out d))
                    {
                        strVal = "\"" + strVal + "\"";
                    }
                    switch (Operator)
                    {
                        case UnaryComparisonOperator.EqualTo:
                            return String.Format(LocalizedText.Localize("UnaryComparisonConditionalFormattingRule.EqualName"), strVal);
                        case UnaryComparisonOperator.GreaterThan:
                            return String.Format(LocalizedText.Localize("UnaryComparisonConditionalFormattingRule.GreaterThanName"), strVal);
                        case UnaryComparisonOperator.GreaterThanOrEqualTo:
                            return String.Format(LocalizedText.Localize("UnaryComparisonConditionalFormattingRule.GreaterEqualName"), strVal);
                        case UnaryComparisonOperator.LessThan:
                            return String.Format(LocalizedText.Localize("UnaryComparisonConditionalFormattingRule.LessThanName"), strVal);
                        case UnaryComparisonOperator.LessThanOrEqualTo:
                            return String.Format(LocalizedText.Localize("UnaryComparisonConditionalFormattingRule.LessEqualName"), strVal);
                        case UnaryComparisonOperator.NotEqualTo:
                            return String.Format(LocalizedText.Localize("UnaryComparisonConditionalFormattingRule.DifferentName"), strVal);
                    }
                }
                // Returned when both Value and Formula are null or the operator has no case above.
                return String.Empty;
            }
        }

        /// <summary>
        /// The IExpressionConsumer side reports no formulas and base cell (0, 0), and its
        /// notifications are no-ops; only GetCellRanges returns real data, the owning formatting's
        /// ranges.
        /// </summary>
        int IExpressionConsumer.FormulaCount
        {
            get { return 0; }
        }

        string IExpressionConsumer.GetFormula(int formulaIndex)
        {
            return null;
        }

        int IExpressionConsumer.GetBaseRow()
        {
            return 0;
        }

        int IExpressionConsumer.GetBaseColumn()
        {
            return 0;
        }

        List<CellRange> IExpressionConsumer.GetCellRanges()
        {
            return this.ConditionalFormatting.RangesInternal;
        }

        [Obsolete]
        IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
        {
            get { return null; }
            set { }
        }

        void IExpressionConsumer.SetFormula(int index, string newFormula)
        {
        }

        void IExpressionConsumer.NotifyChanged(int formulaIndex, FormulaChangedType changeType)
        {
        }

        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
        {
            return FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int formulaIdx, FormulaRestrictedCondition condition)
        {
        }

        /// <summary>
        /// IFormulaAccessor exposes exactly one formula, index 0, mapped to the Formula property;
        /// any other index throws ArgumentOutOfRangeException.
        /// </summary>
        int IFormulaAccessor.FormulaCount
        {
            get { return 1; }
        }

        string IFormulaAccessor.GetFormula(int idx)
        {
            if (idx != 0) throw new ArgumentOutOfRangeException();
            return Formula;
        }

        void IFormulaAccessor.SetFormula(int idx, string newFormula)
        {
            if (idx != 0) throw new ArgumentOutOfRangeException();
            Formula = newFormula;
        }

        FormulaRestrictedCondition IFormulaAccessor.GetRestrictions()
        {
            // Formulas for this rule carry the RangeResult, MultiRangeExpression, Table and
            // ArrayExpression restriction flags.
            return FormulaRestrictedCondition.RangeResult | FormulaRestrictedCondition.MultiRangeExpression |
                FormulaRestrictedCondition.Table | FormulaRestrictedCondition.ArrayExpression;
        }

        internal override
        bool SupportsXmlSerialization()
        {
            return true;
        }

        internal override
        bool IsExactType()
        {
            // True only for this class itself, never for a subclass.
            return GetType() == typeof(UnaryComparisonConditionalFormattingRule);
        }

        internal override
        ClassicCfRuleType RuleType
        {
            get
            {
                return (GrapeCity.Spreadsheet.ClassicCfRuleType)4;
            }
        }

        internal override
        ClassicCfRuleAdapter CreateDefaultCopy()
        {
            // Starts from the base default copy and then sets a fixed operator on it.
            ClassicCfRuleAdapter cf = base.CreateDefaultCopy();
            ((ClassicCfRule)cf).Operator = (GrapeCity.Spreadsheet.Operator)3;
            return cf;
        }

        class UnaryComparisonRuleConverter
        : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    UnaryComparisonConditionalFormattingRule c = (UnaryComparisonConditionalFormattingRule)value;
                    // A null Value selects the formula form, and the chosen right-hand side is
                    // passed to the public three-argument constructor. isComplete is false, so the
                    // designer serializer may still write visible properties after the constructor
                    // call.
                    bool isFormula = c.Value == null;
                    object rside = isFormula ? c.Formula : c.Value;
                    return new InstanceDescriptor(c.GetType().GetConstructor(new Type[]{typeof(UnaryComparisonOperator),
                        typeof(object), typeof(bool)}), new object[] { c.Operator, rside, isFormula }, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
