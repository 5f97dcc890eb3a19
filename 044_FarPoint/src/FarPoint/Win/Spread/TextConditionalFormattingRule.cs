/*
 * Defines a highlight conditional-formatting rule that tests cell text with an operator such as
 * BeginsWith or Contains, against either literal text or a formula. Operator, Text and Formula all
 * read and write the object held in k. Text and Formula share value slot 0, so setting one
 * replaces the other. Constructors, binary serialization, XML attributes and the designer
 * converter all go through these properties. While the _g counter is above zero, Text accepts null
 * or empty values and Formula stores its input as given instead of passing it through tqs.
 * IFormulaAccessor exposes the single formula at index 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    [Serializable]
    [TypeConverter(typeof(TextConditionalFormattingRule.TextConditionalFormattingRuleConverter))]
    public class TextConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IExpressionConsumer, IFormulaAccessor, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        private const int SaveVersion = 1;

        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get { return false; }
        }

        /// <summary>
        /// k is assigned here only when createRule is true; the parameterless constructor leaves it
        /// to the base class.
        /// </summary>
        internal TextConditionalFormattingRule(bool createRule)
        {
            if (createRule)
            {
                k = svg();
            }
        }

        internal TextConditionalFormattingRule()
        {
        }

        internal TextConditionalFormattingRule(TextConditionOperator op)
        {
            // _g is raised so that the empty Text assigned next does not throw
            // ArgumentNullException.
            _f++;
            _g++;
            Operator = op;
            this.Text = string.Empty;
            _f--;
            _g--;
        }

        /// <summary>
        /// _g is not raised here, so a null or empty text makes the Text setter throw
        /// ArgumentNullException.
        /// </summary>
        public TextConditionalFormattingRule(TextConditionOperator op, string text)
        {
            _f++;
            Operator = op;
            this.Text = text;
            _f--;
        }

        public TextConditionalFormattingRule(TextConditionOperator op, string text, bool isFormula, bool suppressCustomName)
        {
            _f++;
            Operator = op;
            if (isFormula)
            {
                // Text is cleared first and the formula then goes into the same slot. Because _g
                // is raised, the formula is stored without passing through tqs, so new
                // TextConditionalFormattingRule(Contains, "A1", true) stores "A1" as written.
                _g++;
                this.Text = null;
                Formula = text;
                _g--;
            }
            else
            {
                this.Text = text;
            }
            _f--;
        }

        public TextConditionalFormattingRule(TextConditionOperator op, string text, bool isFormula)
            : this(op, text, isFormula, false)
        {
        }

        private TextConditionalFormattingRule(TextConditionalFormattingRule source)
            : base(source)
        {
            _f++;
            _g++;
            // Text is copied only when non-null and Formula only when non-empty. Both share slot
            // 0, so when the source has a formula, the formula is written last and wins.
            if (source.Text != null)
            {
                this.Text = source.Text;
            }
            if (!string.IsNullOrEmpty(source.Formula))
            {
                Formula = source.Formula;
            }
            Operator = source.Operator;
            _f--;
            _g--;
        }

        protected TextConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            info.GetInt32("TextConditionalFormattingRuleSaveVersion");
            _f++;
            _g++;
            Operator = (TextConditionOperator)info.GetValue("TextConditionOperator", typeof(TextConditionOperator));
            // The IsFormula flag written by GetObjectData decides which key holds the value.
            bool isFormula = info.GetBoolean("IsFormula");
            if (isFormula)
            {
                Formula = info.GetString("Formula");
            }
            else
            {
                this.Text = info.GetString("Text");
            }
            _f--;
            _g--;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TextConditionalFormattingRuleSaveVersion", SaveVersion);
            info.AddValue("TextConditionOperator", Operator, typeof(TextConditionOperator));
            string formula = Formula;
            // A non-empty Formula marks the rule as formula-based, and then only the formula is
            // stored. Text is written only when Formula is empty.
            bool isFormula = !formula.Equals("");
            info.AddValue("IsFormula", isFormula);
            if (isFormula)
            {
                info.AddValue("Formula", formula);
                return;
            }
            info.AddValue("Text", this.Text);
        }

        /// <summary>
        /// Sets CustomRuleUseLogicCommon and accepts every cell, whatever its row, column or value.
        /// </summary>
        protected override bool IsValid(int row, int column, object value)
        {
            CustomRuleUseLogicCommon = true;
            return true;
        }

        [DefaultValue(TextConditionOperator.Contains)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextConditionOperator Operator
        {
            get
            {
                // No field holds the operator; each read translates the operator stored on the
                // object in k.
                return ConditionalFormatBridge.OperatorToTextCondition(((GrapeCity.Spreadsheet.ClassicCfRule)k).Operator);
            }
            set
            {
                TextConditionOperator op = Operator;
                // The new value is written and announced through PropertyChanged only when it
                // differs from the current one.
                if (op != value)
                {
                    ((GrapeCity.Spreadsheet.ClassicCfRule)k).Operator = ConditionalFormatBridge.TextConditionToOperator(value);
                    OnPropertyChanged("Operator");
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                // When slot 0 holds something that is not a string, the as cast makes this read as
                // null.
                return ParseObjectValue(k.GetValue(0)) as string;
            }
            set
            {
                string text = this.Text;
                // The write also goes ahead when the current text is null, even if the new value
                // is null too, so slot 0 is overwritten in that case.
                if (text != value || text == null)
                {
                    // Null or empty text is refused unless _g is above zero, as it is inside the
                    // constructors that clear the text.
                    if (string.IsNullOrEmpty(value) && _g <= 0)
                    {
                        throw new ArgumentNullException();
                    }
                    ((GrapeCity.Spreadsheet.CfRule)k).SetValue(0, ConditionalFormattingUtils.CreateValueFromObject(value));
                    OnPropertyChanged("Text");
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Formula
        {
            get
            {
                // An attached rule's formula is read relative to the top-left cell of its
                // conditional formatting's ranges, on its worksheet. A detached rule's formula is
                // read with no worksheet and a base cell of 0,0.
                if (IsAttachedToWorksheet)
                {
                    int row, column;
                    GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)this.ConditionalFormatting, out row, out column);
                    return ParseFormula(((GrapeCity.Spreadsheet.CfRule)k).GetValue(0), GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.GetWorksheet(k), row, column);
                }
                return ParseFormula(((GrapeCity.Spreadsheet.CfRule)k).GetValue(0), null, 0, 0);
            }
            set
            {
                string formula;
                GrapeCity.Spreadsheet.CfValue cfValue = ((GrapeCity.Spreadsheet.CfRule)k).GetValue(0);
                // The current formula is worked out only when slot 0's Value is null; otherwise it
                // counts as empty. So assigning an empty string while slot 0 holds a non-null
                // Value changes nothing.
                if ((object)cfValue.Value == null)
                {
                    formula = Formula;
                }
                else
                {
                    formula = "";
                }
                if (formula != value || formula == null)
                {
                    // When _g is not raised, the input passes through tqs before it is stored.
                    formula = _g <= 0 ? tqs(value) : value;
                    if (IsAttachedToWorksheet)
                    {
                        int row, column;
                        // The stored value is built relative to the top-left cell, on the rule's
                        // worksheet, with a flag telling whether the owning sheet uses R1C1
                        // references. A detached rule instead gets a plain Formula-type value with
                        // no base cell.
                        GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)this.ConditionalFormatting, out row, out column);
                        ((GrapeCity.Spreadsheet.CfRule)k).SetValue(0, ConditionalFormattingUtils.CreateValueFromFormula(formula, row, column, this.ConditionalFormatting.SheetView.ReferenceStyle == ReferenceStyle.R1C1, GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.GetWorksheet(k), null));
                    }
                    else
                    {
                        ((GrapeCity.Spreadsheet.CfRule)k).SetValue(0, ConditionalFormattingUtils.CreateFormulaValue(formula, GrapeCity.Spreadsheet.CfValueType.Formula));
                    }
                    OnPropertyChanged("Formula");
                }
            }
        }

        internal override void WriteAttributes(XmlTextWriter writer)
        {
            // text and f are written only when non-empty; operator is always written, using
            // invariant culture.
            if (!string.IsNullOrEmpty(this.Text))
            {
                writer.WriteAttributeString("text", this.Text);
            }
            string formula = Formula;
            if (!string.IsNullOrEmpty(formula))
            {
                writer.WriteAttributeString("f", formula);
            }
            writer.WriteAttributeString("operator", Operator.ToString(CultureInfo.InvariantCulture));
            base.WriteAttributes(writer);
        }

        internal override void ReadAttribute(XmlNodeReader reader)
        {
            // Because text and f share slot 0, whichever of the two attributes is read later
            // decides the stored value.
            switch (reader.Name)
            {
                case "text":
                    this.Text = reader.Value;
                    return;
                case "f":
                    Formula = reader.Value;
                    return;
                case "operator":
                    // Enum.Parse is case-sensitive here and throws ArgumentException for a name
                    // that is not a TextConditionOperator member.
                    Operator = (TextConditionOperator)Enum.Parse(typeof(TextConditionOperator), reader.Value);
                    return;
                default:
                    base.ReadAttribute(reader);
                    return;
            }
        }

        object ICloneable.Clone()
        {
            return new TextConditionalFormattingRule(this);
        }

        string INamedItem.ItemName
        {
            get
            {
                string name = string.Empty;
                // The formula is shown only when there is no text. For example, Operator Contains
                // with empty Text and Formula "A1" uses the resource key
                // TextConditionalFormattingRule.ContainNameFormula, formatted with "=A1".
                bool useFormula = string.IsNullOrEmpty(this.Text) && !string.IsNullOrEmpty(Formula);
                string shown = useFormula ? "=" + Formula : this.Text;
                string suffix = useFormula ? "Formula" : string.Empty;
                switch (Operator)
                {
                    case TextConditionOperator.BeginsWith:
                        name = string.Format(LocalizedText.Localize("TextConditionalFormattingRule.BeginWithName" + suffix), shown);
                        break;
                    case TextConditionOperator.Contains:
                        name = string.Format(LocalizedText.Localize("TextConditionalFormattingRule.ContainName" + suffix), shown);
                        break;
                    case TextConditionOperator.EndsWith:
                        name = string.Format(LocalizedText.Localize("TextConditionalFormattingRule.EndWithName" + suffix), shown);
                        break;
                    case TextConditionOperator.NotContains:
                        name = string.Format(LocalizedText.Localize("TextConditionalFormattingRule.NotContainName" + suffix), shown);
                        break;
                }
                // Any operator other than the four handled cases gives an empty name.
                return name;
            }
        }

        /// <summary>
        /// Through IExpressionConsumer the rule reports no formulas; the one formula it has is
        /// reached through IFormulaAccessor.
        /// </summary>
        int IExpressionConsumer.FormulaCount
        {
            get { return 0; }
        }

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

        List<CellRange> IExpressionConsumer.GetCellRanges()
        {
            return this.ConditionalFormatting.RangesInternal;
        }

        [Obsolete]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
        {
            get { return null; }
            set { }
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IExpressionConsumer.SetFormula(int index, string formula)
        {
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType changeType)
        {
        }

        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
        {
            return FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition condition)
        {
        }

        /// <summary>
        /// There is exactly one formula, at index 0. Any other index throws
        /// ArgumentOutOfRangeException in both GetFormula and SetFormula.
        /// </summary>
        int IFormulaAccessor.FormulaCount
        {
            get { return 1; }
        }

        string IFormulaAccessor.GetFormula(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            return Formula;
        }

        void IFormulaAccessor.SetFormula(int index, string formula)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            Formula = formula;
        }

        FormulaRestrictedCondition IFormulaAccessor.GetRestrictions()
        {
            // Range results, multi-range expressions and array expressions are all flagged as
            // restricted for this formula.
            return FormulaRestrictedCondition.RangeResult | FormulaRestrictedCondition.MultiRangeExpression | FormulaRestrictedCondition.ArrayExpression;
        }

        internal override bool IsEditable()
        {
            return true;
        }

        internal override bool IsExactType()
        {
            // Compares the exact runtime type, so an instance of a subclass returns false.
            return GetType() == typeof(TextConditionalFormattingRule);
        }

        internal override GrapeCity.Spreadsheet.ClassicCfRuleType ClassicRuleType
        {
            get { return GrapeCity.Spreadsheet.ClassicCfRuleType.Text; }
        }

        private class TextConditionalFormattingRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    TextConditionalFormattingRule rule = (TextConditionalFormattingRule)value;
                    // A rule without a formula is rebuilt through the (operator, text)
                    // constructor. A rule with one is rebuilt through the (operator, text,
                    // isFormula) constructor with true, which stores the string as a formula.
                    if (string.IsNullOrEmpty(rule.Formula))
                    {
                        return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { typeof(TextConditionOperator), typeof(string) }), new object[] { rule.Operator, rule.Text }, false);
                    }
                    return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { typeof(TextConditionOperator), typeof(string), typeof(bool) }), new object[] { rule.Operator, rule.Formula, true }, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
