/*
 * Defines three serializable types: a highlight rule that compares cell values with one operator
 * against a constant or a formula, a typed threshold value, and an image reference held by index
 * or by name. The rule keeps no operator or operand fields of its own. Operator, Value and Formula
 * all read and write the classic worksheet rule through ClassicRule, and Value and Formula share
 * its slot 0, so setting one replaces the other. The suspendDepth and notifyDepth counters are
 * raised around copy and deserialization. While notifyDepth is positive, the Value setter skips
 * its null and type checks and SetFormula stores text without normalizing it. Each type writes and
 * reads the same field names in binary and XML form, and the type converters let designers emit
 * constructor calls.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Reflection;
using FarPoint.Win.Spread.Model;
using SR = SpreadResources;
using System.Globalization;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using System.Xml;
using System.Collections.Generic;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies a Boolean formatting rule that is based on unary comparison operators.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(UnaryComparisonRuleConverter))]
    public class UnaryComparisonConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IFormulaSource, IExpressionConsumer, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        /// <summary>
        /// The explicit implementation returns the constant false, so this rule does not ask for a
        /// cell range invalidation through this interface.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded => false;

        /// <summary>
        /// The base worksheetRule is cast on every access. Operator, Value and Formula all depend
        /// on it holding a ClassicCfRule before they are touched.
        /// </summary>
        private GrapeCity.Spreadsheet.ClassicCfRule ClassicRule => (GrapeCity.Spreadsheet.ClassicCfRule)worksheetRule;

        /// <summary>
        /// Passing true builds the backing rule through CreateWorksheetRule. Passing false leaves
        /// worksheetRule unassigned by this constructor, so it must be provided before any operand
        /// or operator property is used.
        /// </summary>
        internal UnaryComparisonConditionalFormattingRule(bool createWorksheetRule)
        {
            if (createWorksheetRule)
            {
                worksheetRule = CreateWorksheetRule();
            }
        }

        /// <summary>
        /// Assigns nothing itself. The public constructors chain through it and then set their
        /// properties through ClassicRule.
        /// </summary>
        internal UnaryComparisonConditionalFormattingRule()
        {
        }

        /// <summary>
        /// Constructs a unary based rule based on the provided parameters.
        /// </summary>
        /// <param name="operator">The operator to apply when comparing values.</param>
        /// <param name="value">The value to compare against.</param>
        /// <param name="isFormula">If true, the value parameter is a calc engine expression</param>
        /// <param name="suppressCustomName">Not used.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator @operator, object value, bool isFormula, bool suppressCustomName)
            : this()
        {
            // Only the Operator assignment runs with suspendDepth raised. The counter is restored
            // before Value or Formula is assigned, so those run at the depth the object had on
            // entry.
            suspendDepth++;
            // set the operator
            Operator = @operator;
            suspendDepth--;
            // set the rest
            if (isFormula)
            {
                // In formula mode only a string is accepted. Any other type, null included, throws
                // ArgumentOutOfRangeException whose message is formatted with both parameter
                // names.
                if (!(value is string))
                {
                    string message = SR.ResourceStrings2.GetString("BetweenValuesConditionalFormattingRule.MustBeNonEmptyString");
                    throw new ArgumentOutOfRangeException(string.Format(message, "isFormula", "value"));
                }
                Formula = (string)value;
            }
            else
            {
                // When notifyDepth is not positive, this assignment rejects null with
                // ArgumentNullException and rejects any type other than string, char, bool or a
                // number with ArgumentOutOfRangeException.
                Value = value;
            }
        }

        /// <summary>
        /// Constructs a unary based rule based on the provided parameters.
        /// </summary>
        /// <param name="operator">The operator to apply when comparing values.</param>
        /// <param name="value">The value to compare against.</param>
        /// <param name="isFormula">If true, the value parameter is a calc engine expression</param>
        public UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator @operator, object value, bool isFormula)
            : this(@operator, value, isFormula, false)
        {
        }

        /// <summary>
        /// Raising both counters lets the copy bypass the Value setter's checks and the
        /// normalization in SetFormula, so the source's stored text and constant are copied as they
        /// are. Formula is copied before Value, and both write slot 0. When the source has a
        /// non-null Value, that value is written last and replaces whatever the formula step
        /// stored.
        /// </summary>
        private UnaryComparisonConditionalFormattingRule(UnaryComparisonConditionalFormattingRule source)
            : base(source)
        {
            suspendDepth++;
            notifyDepth++;
            Operator = source.Operator;
            if (!string.IsNullOrEmpty(source.Formula))
            {
                Formula = source.Formula;
            }
            if (source.Value != null)
            {
                Value = source.Value;
            }
            suspendDepth--;
            notifyDepth--;
        }

        /// <summary>
        /// Deserializes a UnaryComparisonConditionalFormattingRule object.
        /// </summary>
        /// <param name="info">information about the rule</param>
        /// <param name="context">Stream Context</param>
        protected UnaryComparisonConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws SerializationException when the entry is absent, so a stream must
            // carry this version key for the rule to load.
            int saveVersion = info.GetInt32("UnaryComparisonConditionalFormattingRuleSaveVersion");
            suspendDepth++;
            notifyDepth++;
            Operator = (UnaryComparisonOperator)info.GetValue("Operator", typeof(UnaryComparisonOperator));
            // The IsFormula flag picks which of the two entries GetObjectData stored. A formula
            // goes straight to SetFormula, skipping the Formula setter's comparison, and with
            // notifyDepth raised it is stored without NormalizeFormula.
            bool isFormula = info.GetBoolean("IsFormula");
            if (isFormula)
            {
                SetFormula(info.GetString("Formula"));
            }
            else
            {
                // With notifyDepth raised, the setter's null and type checks are skipped, so a
                // stored null or an unusual type loads without an exception.
                Value = info.GetValue("Value", typeof(object));
            }
            suspendDepth--;
            notifyDepth--;
        }

        /// <summary>
        /// Used by the runtime to serialize the field(s) of this object.
        /// </summary>
        /// <param name="info">information about the rule</param>
        /// <param name="context">Stream Context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Writes the version key that the deserializing constructor requires.
            info.AddValue("UnaryComparisonConditionalFormattingRuleSaveVersion", 1);
            info.AddValue("Operator", Operator, typeof(UnaryComparisonOperator));
            string formula = Formula;
            // A non-empty Formula selects formula mode. Exactly one of the Formula or Value
            // entries is then written beside the IsFormula flag, which the deserializing
            // constructor uses to read the same entry back.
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

        /// <summary>
        /// Every cell passes, whatever its row, column or value. The only effect is setting
        /// CustomRuleUseLogicCommon to true.
        /// </summary>
        protected override bool IsValid(int row, int column, object value)
        {
            CustomRuleUseLogicCommon = true;
            return true;
        }

        /// <summary>
        /// Gets or sets the operator to apply when comparing values.
        /// </summary>
        [DefaultValue(UnaryComparisonOperator.EqualTo)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UnaryComparisonOperator Operator
        {
            get
            {
                // The operator lives in the classic rule in its own enumeration and is converted
                // on each read, so there is no separate field to keep in sync.
                return CfValueConverter.ToUnaryComparisonOperator(ClassicRule.Operator);
            }
            set
            {
                // Comparing with the current operator first means assigning the same operator
                // writes nothing and raises no PropertyChanged.
                UnaryComparisonOperator current = Operator;
                if (current != value)
                {
                    ClassicRule.Operator = CfValueConverter.ToClassicOperator(value);
                    OnPropertyChanged("Operator");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value to compare against.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                // Nothing is cached: each read parses slot 0 of the worksheet rule again through
                // ParseObjectValue.
                return ParseObjectValue(worksheetRule.GetValue(0));
            }
            set
            {
                // The `!=` here compares object references, so boxed values count as different
                // even when equal. Setting 5 when the current value is a separately boxed 5 still
                // rewrites the slot and raises the event. A null current value always proceeds, so
                // assigning null onto null at notifyDepth 0 reaches the ArgumentNullException.
                object current = Value;
                if (current != value || current == null)
                {
                    // Null and type checks run only when notifyDepth is not positive. Copying and
                    // binary deserialization raise it so stored values load unchecked.
                    if (notifyDepth <= 0)
                    {
                        if (value == null)
                        {
                            throw new ArgumentNullException();
                        }
                        ValidateValue(value);
                    }
                    // This writes slot 0, the same slot SetFormula writes, so assigning a constant
                    // replaces any formula the rule held.
                    ClassicRule.SetValue(0, ConditionalFormattingUtils.CreateValueFromObject(value));
                    OnPropertyChanged("Value");
                }
            }
        }

        private void ValidateValue(object value)
        {
            // Accepts string, char and bool, plus anything CalcConvert.IsNumber treats as a
            // number. Every other type throws ArgumentOutOfRangeException with no message.
            if (!(value is string) && !(value is char) && !(value is bool) && !CalcConvert.IsNumber(value))
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets or sets the formula to compare against.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Formula
        {
            get
            {
                // A null primitive in slot 0 means the slot holds a formula rather than a
                // constant, and the formula text must be rebuilt from the stored value.
                GrapeCity.Spreadsheet.CfValue cfValue = ClassicRule.GetValue(0);
                GrapeCity.CalcEngine.IReadonlyPrimitiveValue primitive = cfValue.Value;
                if (primitive == null)
                {
                    // When the rule is attached, the text is produced relative to the top-left
                    // cell of the formatting's ranges on its worksheet. A detached rule uses
                    // origin 0,0 and no worksheet.
                    if (IsAttachedToWorksheet)
                    {
                        int row, column;
                        SCConditionFormattingExtensions.FindTopLeft(this.ConditionalFormatting, out row, out column);
                        return ParseFormula(cfValue, SCConditionFormattingExtensions.GetWorksheet(worksheetRule), row, column);
                    }
                    return ParseFormula(cfValue, null, 0, 0);
                }
                // A constant in the slot is returned as its formula literal, so Formula also
                // reports text when a plain value was set.
                return ConditionalFormattingRule.ToFormulaLiteral(primitive);
            }
            set
            {
                // If slot 0 holds a formula, the setter writes only when the new text differs from
                // the current text, so reassigning the same text raises nothing. If slot 0 holds a
                // constant, the text is always written, replacing the constant.
                if (ClassicRule.GetValue(0).Value == null)
                {
                    string formula = Formula;
                    if (formula != value || formula == null)
                    {
                        SetFormula(value);
                    }
                }
                else
                {
                    SetFormula(value);
                }
            }
        }

        private void SetFormula(string formula)
        {
            // Text is normalized only when notifyDepth is not positive. The copy constructor and
            // deserialization pass their already-stored text through unchanged.
            string normalized = notifyDepth <= 0 ? NormalizeFormula(formula) : formula;
            // An attached rule parses the text relative to the top-left cell of its ranges, in
            // R1C1 or A1 style according to the sheet's ReferenceStyle. A detached rule stores the
            // text as a plain formula value with no anchor cell.
            if (IsAttachedToWorksheet)
            {
                int row, column;
                SCConditionFormattingExtensions.FindTopLeft(this.ConditionalFormatting, out row, out column);
                ClassicRule.SetValue(0, ConditionalFormattingUtils.CreateValueFromFormula(normalized, row, column, this.ConditionalFormatting.SheetView.ReferenceStyle == Model.ReferenceStyle.R1C1, SCConditionFormattingExtensions.GetWorksheet(worksheetRule), null));
            }
            else
            {
                ClassicRule.SetValue(0, ConditionalFormattingUtils.CreateFormulaValue(normalized, GrapeCity.Spreadsheet.CfValueType.Formula));
            }
            // The event is raised on every call. The equality check lives in the Formula setter,
            // so direct callers such as deserialization always notify.
            OnPropertyChanged("Formula");
        }

        internal override void WriteXmlAttributes(XmlTextWriter writer)
        {
            // EqualTo is omitted because CreateClassicRule already starts a new rule at EqualTo. A
            // rule read back without an operator attribute therefore keeps that default.
            if (Operator != UnaryComparisonOperator.EqualTo)
            {
                writer.WriteAttributeString("operator", Operator.ToString(CultureInfo.InvariantCulture));
            }
            if (!string.IsNullOrEmpty(Formula))
            {
                writer.WriteAttributeString("f", Formula);
            }
            // The base attributes are written after this rule's own operator and formula
            // attributes.
            base.WriteXmlAttributes(writer);
        }

        internal override void ReadXmlAttribute(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "operator":
                    // Enum.Parse is case-sensitive here and throws ArgumentException on an unknown
                    // name. The writer emits the enum name, so a round trip parses cleanly.
                    Operator = (UnaryComparisonOperator)Enum.Parse(typeof(UnaryComparisonOperator), reader.Value);
                    break;
                case "f":
                    // This goes through the Formula setter, so an unchanged text is skipped and a
                    // new one is normalized when notifyDepth is not positive.
                    Formula = reader.Value;
                    break;
            }
            // The base reader sees every attribute, including the operator and formula ones
            // handled above.
            base.ReadXmlAttribute(reader);
        }

        internal override void WriteXmlContent(XmlTextWriter writer)
        {
            base.WriteXmlContent(writer);
            // The constant is written only when Value is non-null. It becomes a child element
            // named Value, which ReadXmlElement reads back.
            if (Value != null)
            {
                Serializer.SerializeObject(Value, "Value", writer, Assembly.GetExecutingAssembly());
            }
        }

        internal override void ReadXmlElement(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "Border":
                    // Border is read here and returns without reaching the base reader.
                    Border = (IBorder)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(IBorder));
                    return;
                case "Value":
                    // This assignment goes through the Value setter, so the usual null and type
                    // checks apply when notifyDepth is not positive. The reader is then advanced
                    // past the closing Value tag.
                    Value = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(object));
                    SkipToEndElement(reader, "Value");
                    return;
                default:
                    base.ReadXmlElement(reader);
                    return;
            }
        }

        object ICloneable.Clone()
        {
            // Clone relies on the copy constructor, which copies the operator, formula and value
            // with validation and normalization bypassed.
            return new UnaryComparisonConditionalFormattingRule(this);
        }

        string IDisplayTextProvider.DisplayText
        {
            get
            {
                // Value wins when set. Otherwise the formula text is shown, and only that case
                // counts as a formula for quoting.
                object value = Value != null ? Value : Formula;
                bool isFormula = Value == null && !string.IsNullOrEmpty(Formula);
                if (value != null)
                {
                    string text = value.ToString();
                    double number;
                    // Non-formula text is wrapped in double quotes unless it is empty, starts with
                    // "=", or parses as a number in the current culture. For example, Value "abc"
                    // shows as "abc" inside quotes, while 12.5 shows unquoted in a culture whose
                    // decimal separator is a period.
                    if (!isFormula && !text.StartsWith("=") && !string.IsNullOrEmpty(text) && !double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out number))
                    {
                        text = "\"" + text + "\"";
                    }
                    // Each of the six operators selects its own resource pattern, formatted with
                    // the text. An operator outside these cases falls through to the empty string.
                    switch (Operator)
                    {
                        case UnaryComparisonOperator.EqualTo:
                            return string.Format(global::SpreadResources.ResourceStrings2.GetString("UnaryComparisonConditionalFormattingRule.EqualName"), text);
                        case UnaryComparisonOperator.GreaterThan:
                            return string.Format(global::SpreadResources.ResourceStrings2.GetString("UnaryComparisonConditionalFormattingRule.GreaterThanName"), text);
                        case UnaryComparisonOperator.GreaterThanOrEqualTo:
                            return string.Format(global::SpreadResources.ResourceStrings2.GetString("UnaryComparisonConditionalFormattingRule.GreaterEqualName"), text);
                        case UnaryComparisonOperator.LessThan:
                            return string.Format(global::SpreadResources.ResourceStrings2.GetString("UnaryComparisonConditionalFormattingRule.LessThanName"), text);
                        case UnaryComparisonOperator.LessThanOrEqualTo:
                            return string.Format(global::SpreadResources.ResourceStrings2.GetString("UnaryComparisonConditionalFormattingRule.LessEqualName"), text);
                        case UnaryComparisonOperator.NotEqualTo:
                            return string.Format(global::SpreadResources.ResourceStrings2.GetString("UnaryComparisonConditionalFormattingRule.DifferentName"), text);
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// As an expression consumer, the rule reports no formulas, ignores sets and notifications,
        /// and returns origin 0,0. Its single formula is exposed through IFormulaSource instead.
        /// </summary>
        int IExpressionConsumer.FormulaCount => 0;

        string IExpressionConsumer.GetFormula(int index)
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

        List<Model.CellRange> IExpressionConsumer.GetCellRanges()
        {
            // Reads RangesInternal from the owning ConditionalFormatting, so this needs the rule
            // to be attached.
            return this.ConditionalFormatting.RangesInternal;
        }

        [Obsolete]
        IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        void IExpressionConsumer.SetFormula(int index, string formula)
        {
        }

        void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType changeType)
        {
        }

        Model.FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
        {
            return Model.FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int index, Model.FormulaRestrictedCondition condition)
        {
        }

        /// <summary>
        /// One formula is exposed, at index 0, and it maps to the Formula property. Any other index
        /// throws ArgumentOutOfRangeException in both the getter and the setter.
        /// </summary>
        int IFormulaSource.FormulaCount => 1;

        string IFormulaSource.GetFormula(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            return Formula;
        }

        void IFormulaSource.SetFormula(int index, string formula)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Goes through the Formula setter, so comparison and normalization apply just as for a
            // direct assignment.
            Formula = formula;
        }

        Model.FormulaRestrictedCondition IFormulaSource.GetRestrictions()
        {
            // Four restriction flags are combined with bitwise OR and returned together for the
            // single formula.
            return Model.FormulaRestrictedCondition.RangeResult | Model.FormulaRestrictedCondition.MultiRangeExpression | Model.FormulaRestrictedCondition.Table | Model.FormulaRestrictedCondition.ArrayExpression;
        }

        internal override bool UsesCommonData()
        {
            return true;
        }

        internal override bool IsSpecialRule()
        {
            // The exact type is compared, so subclasses of this rule return false.
            return GetType() == typeof(UnaryComparisonConditionalFormattingRule);
        }

        /// <summary>
        /// The base uses this type when it builds the classic rule that ClassicRule later casts.
        /// </summary>
        internal override GrapeCity.Spreadsheet.ClassicCfRuleType ClassicRuleType => GrapeCity.Spreadsheet.ClassicCfRuleType.UnaryComparison;

        internal override ClassicRuleWrapper CreateClassicRule()
        {
            // After the base builds the rule, the operator is set to EqualTo. This matches the
            // DefaultValue attribute and the XML writer's omission of EqualTo.
            ClassicRuleWrapper rule = base.CreateClassicRule();
            rule.Operator = GrapeCity.Spreadsheet.Operator.EqualTo;
            return rule;
        }

        #region converter
        /// <summary>
        /// Emits a call to the three-argument public constructor. A null Value selects formula mode
        /// with the Formula text as the operand. The descriptor is marked incomplete, so designers
        /// also serialize the remaining properties.
        /// </summary>
        private class UnaryComparisonRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object obj, Type destType)
            {
                if (destType == typeof(InstanceDescriptor))
                {
                    UnaryComparisonConditionalFormattingRule rule = (UnaryComparisonConditionalFormattingRule)obj;
                    bool isFormula = rule.Value == null;
                    object value = isFormula ? rule.Formula : rule.Value;
                    return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { typeof(UnaryComparisonOperator), typeof(object), typeof(bool) }), new object[] { rule.Operator, value, isFormula }, false);
                }
                return base.ConvertTo(context, culture, obj, destType);
            }
        }
        #endregion
    }

    /// <summary>
    /// Pairs a ConditionalFormattingValueType with an optional operand. The public typed
    /// constructor validates the pair, equality compares type first and then value, and XML, binary
    /// and string conversions each carry both fields.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConditionalFormattingValueConverter))]
    public class ConditionalFormattingValue : ISerializeSupport, ISerializable
    {
        private ConditionalFormattingValueType m_entryType;
        private object m_value;
        [NonSerialized]
        internal FarPoint.CalcEngine.Expression CalcExpression;
        /// <summary>
        /// Equals the literal version 2 that GetObjectData writes and the deserializing constructor
        /// checks.
        /// </summary>
        private const int m_saveVersion = 2;
        /// <summary>
        /// Number requires a numeric value, or it falls to ValidateValue and throws. Percent and
        /// Percentile require 0 to 100 when numeric, so Percent 150 throws. A non-numeric
        /// Percentile throws, while a non-numeric Percent falls to ValidateValue, which lets a
        /// non-empty string such as "abc" pass. Types outside these cases go straight to
        /// ValidateValue.
        /// </summary>
        internal virtual void ValidateTypedValue(object value, ConditionalFormattingValueType type)
        {
            switch (type)
            {
                case ConditionalFormattingValueType.Number:
                    if (CalcConvert.IsNumber(value))
                        return;
                    break;

                case ConditionalFormattingValueType.Percent:
                case ConditionalFormattingValueType.Percentile:
                    if (CalcConvert.IsNumber(value))
                    {
                        double d = CalcConvert.ToDouble(value);
                        if ((d < 0) || (d > 100))
                        {
                            if (type == ConditionalFormattingValueType.Percentile)
                                throw new ArgumentOutOfRangeException(SR.ResourceStrings2.GetString("ConditionalFormattingValue.PercentileType.Exception"));
                            throw new ArgumentOutOfRangeException(SR.ResourceStrings2.GetString("ConditionalFormattingValue.PercentType.Exception"));
                        }
                        return;
                    }
                    else if (type == ConditionalFormattingValueType.Percentile)
                    {
                        throw new ArgumentOutOfRangeException(SR.ResourceStrings2.GetString("ConditionalFormattingValue.PercentileType.Exception"));
                    }
                    break;
            }

            ValidateValue(value, type);
        }

        private void ValidateValue(object value, ConditionalFormattingValueType type)
        {
            // The condition reduces to "not a non-empty string", covering null, "" and any
            // non-string. Only Formula, Number and Percent throw here, so Min, Max, AutoMin and
            // AutoMax accept anything.
            if (value == null || (value is string && ((string)value).Length == 0) || !(value is string))
            {
                if (type == ConditionalFormattingValueType.Formula)
                {
                    throw new ArgumentOutOfRangeException(SR.ResourceStrings2.GetString("ConditionalFormattingValue.FormulaType.Exception"));
                }
                else if (type == ConditionalFormattingValueType.Number)
                {
                    throw new ArgumentOutOfRangeException(SR.ResourceStrings2.GetString("ConditionalFormattingValue.NumberType.Exception"));
                }
                else if (type == ConditionalFormattingValueType.Percent)
                {
                    throw new ArgumentOutOfRangeException(SR.ResourceStrings2.GetString("ConditionalFormattingValue.PercentType.Exception"));
                }
            }
        }


        /// <summary>
        /// Gets the value to use when comparing.
        /// </summary>
        public object Value
        {
            get { return m_value; }
            // The setter is internal, so outside callers must build a new instance to change the
            // value.
            internal set { m_value = value; }
        }
        /// <summary>
        /// Gets the type of this conditional formatting value.
        /// </summary>
        public ConditionalFormattingValueType Type => m_entryType;

        /// <summary>
        /// Leaves the type at its default enumeration value and the value null.
        /// </summary>
        internal ConditionalFormattingValue()
        {
        }

        public ConditionalFormattingValue(object value, ConditionalFormattingValueType type)
            : this(value, type, true)
        {

        }

        /// <summary>
        /// Passing false skips ValidateTypedValue, so any value and type pair is stored.
        /// </summary>
        internal ConditionalFormattingValue(object value, ConditionalFormattingValueType type, bool validate)
        {
            if (validate)
            {
                ValidateTypedValue(value, type);
            }
            m_value = value;
            m_entryType = type;
        }

        /// <summary>
        /// Constructs an instance of the ConditonalFormattingValue object with the provided parameters.
        /// </summary>
        /// <param name="type">the type of argument being provided</param>
        public ConditionalFormattingValue(ConditionalFormattingValueType type)
        {
            // This constructor takes only the value-less types: Formula, Number, Percent and
            // Percentile are rejected with ArgumentException. The converter uses it for Min, Max,
            // AutoMin and AutoMax, and their value stays null.
            if (type == ConditionalFormattingValueType.Formula || type == ConditionalFormattingValueType.Number || type == ConditionalFormattingValueType.Percent || type == ConditionalFormattingValueType.Percentile)
            {
                throw new ArgumentException(SR.ResourceStrings2.GetString("ConditionalFormattingValue.AcceptOnlyMinMaxAutoMinAutoMaxException"));
            }
            m_entryType = type;
        }

        /// <summary>
        /// Determines if the first conditional value is not equal to the second conditional value.
        /// </summary>
        /// <param name="v1">the first conditional value</param>
        /// <param name="v2">the second conditional value</param>
        /// <returns>true if the conditional values are not equal, false otherwise.</returns>
        public static bool operator !=(ConditionalFormattingValue v1, ConditionalFormattingValue v2)
        {
            // Defined as the negation of ==, so both operators share the null and reference
            // handling below.
            return (!(v1 == v2));
        }
        /// <summary>
        /// Determines if the first conditional value is equal to the second conditional value.
        /// </summary>
        /// <param name="v1">the first conditional value</param>
        /// <param name="v2">the second conditional value</param>
        /// <returns>true if the conditional values are equal, false otherwise.</returns>
        public static bool operator ==(ConditionalFormattingValue v1, ConditionalFormattingValue v2)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(v1, v2))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if ((v1 is null) || (v2 is null))
            {
                return false;
            }

            // With both operands non-null and distinct, the result comes from Equals.
            return (v1.Equals(v2));
        }

        /// <summary>
        /// Checks equivalence of this cond formatting value to the provided one
        /// </summary>
        /// <param name="obj">the object to check</param>
        /// <returns> true if the two are the same</returns>
        public override bool Equals(object obj)
        {
            bool returnValue = false;
            ConditionalFormattingValue cfValue = (ConditionalFormattingValue)obj;
            // The types must match first. Two null values are equal, and a null value against a
            // non-null one is unequal. Two numbers compare as doubles, so int 5 and double 5.0 are
            // equal. Anything else uses the value's own Equals.
            if ((cfValue != null) && (m_entryType == cfValue.m_entryType))
            {
                if (!((m_value == null) && (cfValue.m_value == null)))
                {
                    if (m_value != null)
                    {
                        if ((CalcConvert.IsNumber(m_value) && CalcConvert.IsNumber(cfValue.m_value)) && (Convert.ToDouble(m_value).Equals(Convert.ToDouble(cfValue.m_value))))
                        {
                            return true;
                        }
                        return m_value.Equals(cfValue.m_value);
                    }
                    return returnValue;
                }
                return true;
            }
            return returnValue;
        }

        /// <summary>
        /// The type attribute is read before the value element, using the reader's current position
        /// for both.
        /// </summary>
        internal virtual void ReadContent(XmlNodeReader reader)
        {
            ReadTypeAttribute(reader);
            ReadValueElement(reader);
        }

        internal virtual void WriteTypeAttribute(XmlTextWriter writer)
        {
            // The type name is written as the cfType attribute, which ReadTypeAttribute parses
            // back with Enum.Parse.
            writer.WriteAttributeString("cfType", this.Type.ToString());
        }

        internal virtual void WriteValue(XmlTextWriter writer)
        {
            // A null value writes no element, and reading then leaves m_value null.
            if (m_value != null)
                FarPoint.Win.Spread.Serializer.SerializeObject(this.Value, "Value", writer, Assembly.GetExecutingAssembly());
        }

        internal virtual void ReadTypeAttribute(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "cfType":
                    // Only cfType is recognized. Other attribute names are ignored, and an unknown
                    // type name makes Enum.Parse throw.
                    m_entryType = (ConditionalFormattingValueType)System.Enum.Parse(typeof(ConditionalFormattingValueType), reader.Value);
                    break;
            }

        }

        internal virtual void ReadValueElement(XmlNodeReader reader)
        {
            // Only a starting Value element is deserialized. Any other node is stepped over with a
            // single Read so the caller's loop can move on.
            if (reader.Name == "Value" && reader.NodeType != XmlNodeType.EndElement)
            {
                m_value = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(System.Object));
            }
            else
            {
                reader.Read();
            }
        }

        internal virtual void AfterDeserialize()
        {
        }


        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            // The attribute must come before the Value element because XmlTextWriter accepts
            // attributes only before an element's content.
            this.WriteTypeAttribute(writer);
            WriteValue(writer);
            return true;
        }
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // Every attribute is offered to ReadTypeAttribute. MoveToElement then returns to the
            // element so that IsEmptyElement and Name describe it rather than the last attribute.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    this.ReadTypeAttribute(reader);
                } while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            // A self-closing element such as one carrying only cfType has no children to read.
            // Otherwise nodes are consumed until the end tag with the same name, and that end tag
            // is read past.
            if (reader.IsEmptyElement == false)
            {
                string elemName = reader.Name;
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement || reader.Name != elemName)
                {
                    this.ReadValueElement(reader);
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                    reader.Read();
            }

            // AfterDeserialize does nothing here. It runs after both attributes and content, so
            // overrides see the fully read type and value.
            AfterDeserialize();
            return true;
        }
        /// <summary>
        /// Acts only when the reader sits on a text node. It then reads up to the end tag with the
        /// given name and one node past it.
        /// </summary>
        internal void SkipToEndElement(XmlNodeReader reader, string elemName)
        {
            if (reader.NodeType == XmlNodeType.Text)
            {
                while (reader.NodeType != XmlNodeType.EndElement || reader.Name != elemName)
                    reader.Read();
                reader.Read();
            }
        }

        /// <summary>
        /// Serializes and deserializes a ConditionalFormattingValue object to and from an XML format.
        /// </summary>
        /// <param name="info">information about the ConditionalFormattingValue object</param>
        /// <param name="context">Stream Context</param>
        protected ConditionalFormattingValue(SerializationInfo info, StreamingContext context)
        {
            // Version 2 streams carry the type and value keys. A missing key throws
            // SerializationException, which is caught to try other naming schemes: "a" and "b"
            // when the serialized type is exactly this class, otherwise member names qualified
            // with the full namespace, and finally with the short class name.
            try
            {
                int num = info.GetInt32("ConditionalFormattingValue_saveVersion");
                if (num >= 2)
                {
                    m_entryType = (ConditionalFormattingValueType)info.GetValue("type", typeof(ConditionalFormattingValueType));
                    m_value = info.GetValue("value", typeof(object));
                }
            }
            catch (SerializationException)
            {
                if (info.ObjectType == typeof(ConditionalFormattingValue))
                {
                    m_entryType = (ConditionalFormattingValueType)info.GetValue("a", typeof(ConditionalFormattingValueType));
                    m_value = info.GetValue("b", typeof(object));
                }
                else
                {
                    try
                    {
                        m_entryType = (ConditionalFormattingValueType)info.GetValue("FarPoint.Win.Spread.ConditionalFormattingValue+a", typeof(ConditionalFormattingValueType));
                        m_value = info.GetValue("FarPoint.Win.Spread.ConditionalFormattingValue+b", typeof(object));
                    }
                    catch (SerializationException)
                    {
                        m_entryType = (ConditionalFormattingValueType)info.GetValue("ConditionalFormattingValue+a", typeof(ConditionalFormattingValueType));
                        m_value = info.GetValue("ConditionalFormattingValue+b", typeof(object));
                    }
                }
            }
        }

        /// <summary>
        /// Used by the runtime to serialize the field(s) of this object.
        /// </summary>
        /// <param name="info">information about the ConditionalFormattingValue object</param>
        /// <param name="context">Stream Context</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes version 2 with the type and value keys that the first branch of the
            // deserializing constructor reads.
            info.AddValue("ConditionalFormattingValue_saveVersion", 2);
            info.AddValue("type", m_entryType);
            info.AddValue("value", m_value);
        }

        #region converter
        internal class ConditionalFormattingValueConverter : InstanceDescriptorTypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
            {
                if (destType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destType);
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
            {
                if (srcType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, srcType);
            }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object obj, Type destType)
            {
                if (destType == typeof(string))
                {
                    ConditionalFormattingValue t2 = (ConditionalFormattingValue)obj;
                    // Number writes the plain value. Numeric Percent and Percentile get a "%" or
                    // "%P" suffix, so 50 becomes "50%" and 90 becomes "90%P". Formula writes its
                    // text. The four value-less types write their type name. ConvertFrom parses
                    // each of these forms back.
                    switch (t2.m_entryType)
                    {
                        case ConditionalFormattingValueType.Number:
                            return Convert.ToString(t2.m_value);
                        case ConditionalFormattingValueType.Percent:
                            if (CalcConvert.IsNumber(t2.m_value))
                            {
                                return (t2.m_value.ToString() + "%");
                            }
                            if (t2.m_value != null)
                            {
                                return (t2.m_value.ToString());
                            }
                            return string.Empty;
                        case ConditionalFormattingValueType.Formula:
                            if (t2.m_value != null)
                            {
                                return (t2.m_value.ToString());
                            }
                            return string.Empty;
                        case ConditionalFormattingValueType.Percentile:
                            if (CalcConvert.IsNumber(t2.m_value))
                            {
                                return (t2.m_value.ToString() + "%P");
                            }
                            if (t2.m_value != null)
                            {
                                return (t2.m_value.ToString());
                            }
                            return string.Empty;
                        case ConditionalFormattingValueType.Max:
                        case ConditionalFormattingValueType.Min:
                        case ConditionalFormattingValueType.AutoMin:
                        case ConditionalFormattingValueType.AutoMax:
                            return t2.m_entryType.ToString();
                    }
                }
                if (destType == typeof(InstanceDescriptor))
                {
                    ConditionalFormattingValue t2 = (ConditionalFormattingValue)obj;
                    // Designers emit a call to the (object, type) constructor. For a value-less
                    // type it passes null, which validation accepts because ValidateValue throws
                    // only for Formula, Number and Percent.
                    return new InstanceDescriptor(t2.GetType().GetConstructor(new Type[] { typeof(object), typeof(ConditionalFormattingValueType) }), new Object[] { t2.Value, t2.Type }, true);
                }
                return base.ConvertTo(context, culture, obj, destType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                string str = value as string;
                if (str != null)
                {
                    // The input is trimmed, then matched case-sensitively against the four
                    // value-less type names.
                    str = str.Trim();
                    switch (str)
                    {
                        case "Max":
                            return new ConditionalFormattingValue(ConditionalFormattingValueType.Max);
                        case "Min":
                            return new ConditionalFormattingValue(ConditionalFormattingValueType.Min);
                        case "AutoMax":
                            return new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMax);
                        case "AutoMin":
                            return new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMin);
                    }

                    // The "%" test runs first, but "90%P" does not end with "%", so it reaches the
                    // "%P" test. "50 %" trims to 50 as a Percent. The "%P" suffix is matched
                    // ignoring case, so "90%p" also works.
                    if ((str.EndsWith("%", StringComparison.Ordinal)))
                    {
                        return new ConditionalFormattingValue(CalcConvert.ToDouble(str.Substring(0, str.Length - 1).Trim()), ConditionalFormattingValueType.Percent);
                    }
                    if (str.EndsWith("%P", StringComparison.OrdinalIgnoreCase))
                    {
                        return new ConditionalFormattingValue(CalcConvert.ToDouble(str.Substring(0, str.Length - 2).Trim()), ConditionalFormattingValueType.Percentile);
                    }
                    double result;
                    // Invariant parsing, without thousands separators, is tried before
                    // current-culture parsing, so a decimal comma such as "1,5" is not read as 15.
                    if ((double.TryParse(str, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out result)) || double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.CurrentInfo, out result))
                    {
                        // Text that parses in neither culture becomes a Formula value holding the
                        // trimmed string. For example, "A1*2" is kept as formula text.
                        return new ConditionalFormattingValue(result, ConditionalFormattingValueType.Number);
                    }
                    return new ConditionalFormattingValue(str, ConditionalFormattingValueType.Formula);
                }
                // Non-string sources are handed to the base converter.
                return base.ConvertFrom(context, culture, value);
            }
        }
        #endregion

    }

    /// <summary>
    /// Identifies an image either by a non-negative index or by a name, and the unused field keeps
    /// its default of -1 or null. Equality, hashing and both serialization forms use both fields,
    /// so an index-based and a name-based reference never compare equal.
    /// </summary>
    [Serializable]
    public sealed class CustomImageInfo : ISerializable, ICanSerializeXml, ISerializeSupport
    {
        /// <summary>
        /// The value -1 means no index was given. The XML writer omits the Index attribute whenever
        /// the index is negative.
        /// </summary>
        private int m_index = -1;

        private string m_nameOrPath;
        private int m_version;

        public int Index => m_index;

        public string Name => m_nameOrPath;

        /// <summary>
        /// Leaves the index at -1 and the name null. The XML Deserialize method fills these from
        /// whichever attributes are present.
        /// </summary>
        private CustomImageInfo()
        {
        }

        /// <summary>
        /// Only null is rejected, so an empty name is accepted. The index stays at -1.
        /// </summary>
        public CustomImageInfo(string name)
        {
            if (name == null)
            {
                throw new ArgumentException(SR.FromDpi18n_ArgumentException_is_null());
            }
            m_nameOrPath = name;
        }

        /// <summary>
        /// Zero is a valid index and only negatives throw. The name stays null.
        /// </summary>
        public CustomImageInfo(int index)
        {
            if (index < 0)
            {
                throw new ArgumentException(SR.FromDpi18n_ArgumentException_is_negative());
            }
            m_index = index;
        }

        public override bool Equals(object obj)
        {
            if (obj != null && obj is CustomImageInfo)
            {
                CustomImageInfo customImageInfo = (CustomImageInfo)obj;
                // Both fields must match, and names compare ordinally and case-sensitively, so
                // "Logo" and "logo" are different images.
                return m_index == customImageInfo.Index && string.Equals(m_nameOrPath, customImageInfo.Name, StringComparison.Ordinal);
            }
            return false;
        }

        /// <summary>
        /// Handles nulls on either side: two nulls are equal and one null is unequal. Otherwise it
        /// defers to Equals.
        /// </summary>
        internal static bool AreEqual(CustomImageInfo o1, CustomImageInfo o2)
        {
            if (o1 != null)
            {
                return o1.Equals(o2);
            }
            return o2 == null;
        }

        public override int GetHashCode()
        {
            // Built from the same two fields Equals uses, with the same ordinal comparison, so
            // equal instances hash alike. For example, index 3 with no name hashes to 3 XOR 0,
            // which is 3.
            return m_index ^ (m_nameOrPath == null ? 0 : StringComparer.Ordinal.GetHashCode(m_nameOrPath));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SaveVersion", m_version);
            info.AddValue("Index", m_index);
            info.AddValue("Name", m_nameOrPath);
        }

        /// <summary>
        /// All three entries must be present or the getters throw SerializationException. A null
        /// name stored by GetObjectData comes back as null.
        /// </summary>
        internal CustomImageInfo(SerializationInfo info, StreamingContext context)
        {
            int num = info.GetInt32("SaveVersion");
            m_index = info.GetInt32("Index");
            m_nameOrPath = info.GetString("Name");
        }

        bool ICanSerializeXml.CanSerializeXml => true;

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            // Only the fields in use are written: a negative index or a null name is left out. A
            // name-based reference therefore writes just Name.
            if (m_index >= 0)
            {
                writer.WriteAttributeString("Index", m_index.ToString(CultureInfo.InvariantCulture));
            }
            if (m_nameOrPath != null)
            {
                writer.WriteAttributeString("Name", m_nameOrPath);
            }
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // MoveToAttribute returns false when an attribute is missing, and the field then keeps
            // its current value. XmlConvert.ToInt32 parses culture-invariantly and throws
            // FormatException on non-integer text.
            if (reader.MoveToAttribute("Index"))
            {
                m_index = XmlConvert.ToInt32(reader.Value);
            }
            if (reader.MoveToAttribute("Name"))
            {
                m_nameOrPath = reader.Value;
            }
            return true;
        }
    }
}
