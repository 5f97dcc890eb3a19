/*
 * Defines three highlight conditional-formatting rules and a small value cache for a sheet. The
 * first rule matches blank or non-blank cells, the second matches dates against a relative time
 * period, and the third compares cell text to literal text or a formula using an operator. Each
 * rule property reads and writes the underlying Rule object through converters, and raises a
 * property-changed notification only when the value actually differs. Rules can be rebuilt from
 * designer code, binary serialization, XML attributes or cloning, and all of these paths set state
 * through the same property setters. The text rule also uses notifyDepth to allow empty text and
 * unnormalized formulas while it builds or restores state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using System.Runtime.Serialization;

using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a conditional formatting rule that formats cells blank or not.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(BlankConditionalFormattingRuleConverter))]
    public class BlankConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        private const int SaveVersion = 0;

        private bool isBlankValue = false;

        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded { get { return false; } }

        /// <summary>
        /// Lets the designer write a rule as a call to the public bool constructor, passing the
        /// current IsBlank; the final false marks the descriptor as not complete, so further
        /// property assignments may still follow construction.
        /// </summary>
        private class BlankConditionalFormattingRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    BlankConditionalFormattingRule bcfr = (BlankConditionalFormattingRule)value;
                    return new InstanceDescriptor(bcfr.GetType().GetConstructor(new Type[] { typeof(bool) }), new object[] { bcfr.IsBlank }, false);
                }
                return (base.ConvertTo(context, culture, value, destinationType));
            }
        }
        /// <summary>
        /// Sets nothing, so Rule and IsBlank are left as the base construction leaves them.
        /// </summary>
        internal BlankConditionalFormattingRule()
        {
        }

        /// <summary>
        /// With createRule false nothing is set here, and the caller must supply Rule before
        /// IsBlank is read; with true a fresh Rule is created first, because the IsBlank setter
        /// reads the current rule type before writing it.
        /// </summary>
        internal BlankConditionalFormattingRule(bool isBlank, bool createRule)
        {
            if (createRule)
            {
                Rule = CreateInternal();
                // suspendDepth is an inherited counter; every increment in these constructors is
                // matched by a decrement right after the assignment, and the pair must stay
                // balanced.
                ++suspendDepth;
                IsBlank = isBlank;
                --suspendDepth;
            }
        }

        /// <summary>
        /// Creates and initializes a conditional formatting rule that formats cells blank or not.
        /// </summary>
        /// <param name="isBlank">
        /// The value that specifies whether the cells are blank or not.
        /// </param>
        public BlankConditionalFormattingRule(bool isBlank)
        {
            // CreateInternal is not called here, so the IsBlank setter works on whatever Rule
            // exists at this point.
            ++suspendDepth;
            IsBlank = isBlank;
            --suspendDepth;
        }

        /// <summary>
        /// After the base copy, IsBlank is reapplied from the source; the setter writes nothing
        /// when the copied rule type already gives the same value.
        /// </summary>
        private BlankConditionalFormattingRule(BlankConditionalFormattingRule other)
            : base(other)
        {
            ++suspendDepth;
            IsBlank = other.IsBlank;
            --suspendDepth;
        }

        /// <include file='CommentsDoc.xml' path='CommentsDoc/Comments[@for="_class20"]/*'/>
        protected BlankConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version number is read but does not steer the restore; since GetInt32 throws
            // SerializationException when the entry is absent, data without this key cannot be
            // loaded.
            int saveVersion = info.GetInt32("BlankConditionalFormattingRuleSaveVersion");
            ++suspendDepth;
            IsBlank = info.GetBoolean("IsBlank");
            --suspendDepth;
        }

        /// <include file='CommentsDoc.xml' path='CommentsDoc/Comments[@for="_method20"]/*'/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Writes the version as literal 0 under the key the deserializing constructor reads.
            info.AddValue("BlankConditionalFormattingRuleSaveVersion", 0);
            info.AddValue("IsBlank", IsBlank);
        }

        /// <summary>
        /// Determines whether the specified cell value is valid for this rule.
        /// </summary>
        protected override bool IsValid(int row, int column, object value)
        {
            // Accepts every cell regardless of row, column or value, and sets
            // CustomRuleUseLogicCommon each time it is called.
            CustomRuleUseLogicCommon = true;
            return true;
        }

        /// <summary>
        /// Gets or sets the value that specifies whether the cells are blank or not.
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsBlank
        {
            get
            {
                // IsBlank is derived, not stored: it is true only when the Rule's type is
                // ContainsBlanks, so NotContainsBlanks or any other type reads as false.
                return Rule.RuleType == ClassicCfRuleType.ContainsBlanks;
            }
            set
            {
                // Comparing with the current derived value first means that assigning the same
                // value neither rewrites the rule type nor raises a property-changed event.
                bool oldValue = IsBlank;
                if (oldValue != value)
                {
                    // true maps to ContainsBlanks and false to NotContainsBlanks, so the getter
                    // reads the assigned value back.
                    Rule.SetRuleType(value ? ClassicCfRuleType.ContainsBlanks : ClassicCfRuleType.NotContainsBlanks);
                    OnPropertyChanged("IsBlank");
                }
            }
        }

        internal override void WriteXmlAttributes(System.Xml.XmlTextWriter writer)
        {
            // Only true is written; false is the default and is left out, so a reader that finds
            // no isBlank attribute keeps its current value.
            if (IsBlank) writer.WriteAttributeString("isBlank", bool.TrueString);
            base.WriteXmlAttributes(writer);
        }


        internal override void ReadXmlAttribute(XmlNodeReader reader)
        {
            string name = reader.Name;
            // Unrecognised attribute names go to the base so shared attributes are still read.
            switch (name)
            {
                case "isBlank":
                    // bool.Parse accepts True or False in any letter case, ignoring surrounding
                    // white space, and throws FormatException on anything else.
                    IsBlank = bool.Parse(reader.Value);
                    break;

                default:
                    base.ReadXmlAttribute(reader);
                    break;
            }
        }

        /// <summary>
        /// Cloning goes through the private copy constructor, so the base state is copied before
        /// IsBlank is reapplied.
        /// </summary>
        object ICloneable.Clone()
        {
            return new BlankConditionalFormattingRule(this);
        }

        /// <summary>
        /// Picks one of two resource strings by IsBlank for the name shown to users.
        /// </summary>
        string IDisplayTextProvider.DisplayText { get { return IsBlank ? SpreadResources.ResourceStrings2.GetString("BlankConditionalFormattingRule.BlankName") : SpreadResources.ResourceStrings2.GetString("BlankConditionalFormattingRule.NotBlankName"); } }

        internal override bool IsCustomizable()
        {
            return true;
        }

        internal override bool IsExactType()
        {
            // True only for this exact class; a subclass instance returns false even though it
            // inherits everything else here.
            return GetType() == typeof(BlankConditionalFormattingRule);
        }

        internal override ClassicCfRuleType ClassicRuleType
        {
            get
            {
                // Reports ContainsBlanks as the classic type whatever the current IsBlank value
                // is.
                return ClassicCfRuleType.ContainsBlanks;
            }
        }

        internal override ClassicRuleWrapper CreateClassicRule()
        {
            // The base wrapper is switched to NotContainsBlanks before it is returned, so a
            // classic rule built here reads IsBlank as false, in line with the DefaultValue(false)
            // on IsBlank.
            ClassicRuleWrapper rule = base.CreateClassicRule();
            rule.SetRuleType(ClassicCfRuleType.NotContainsBlanks);
            return rule;
        }
    }

    /// <summary>
    /// Represents a rule that compares cell values with the date.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TimePeriodConditionalFormattingRuleConverter))]
    public class TimePeriodConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        private const int SaveVersion = 0;

        private TimePeriod timePeriodValue;

        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded { get { return false; } }

        /// <summary>
        /// Designer code recreates the rule through the public TimePeriod constructor with the
        /// current period; other destination types go to the base converter.
        /// </summary>
        private class TimePeriodConditionalFormattingRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    TimePeriodConditionalFormattingRule tcfr = (TimePeriodConditionalFormattingRule)value;
                    return new InstanceDescriptor(tcfr.GetType().GetConstructor(new Type[] { typeof(TimePeriod) }), new object[] { tcfr.TimePeriod }, false);
                }
                return (base.ConvertTo(context, culture, value, destinationType));
            }
        }
        /// <summary>
        /// The period starts at Yesterday, the same value as the declared default, so a freshly
        /// built rule and a missing timePeriod XML attribute agree.
        /// </summary>
        internal TimePeriodConditionalFormattingRule()
        {
            ++suspendDepth;
            TimePeriod = TimePeriod.Yesterday;
            --suspendDepth;
        }

        /// <summary>
        /// With createRule false nothing is done, leaving Rule and the period to the caller.
        /// </summary>
        internal TimePeriodConditionalFormattingRule(bool createRule)
        {
            if (createRule)
            {
                Rule = CreateInternal();
                ++suspendDepth;
                TimePeriod = TimePeriod.Yesterday;
                --suspendDepth;
            }
        }

        /// <summary>
        /// Creates and initializes a rule that compares cell values with the date.
        /// </summary>
        /// <param name="period">
        /// A <see cref="FarPoint.Win.Spread.TimePeriod"/> enumeration value that determines which dates are matched. 
        /// </param> 
        public TimePeriodConditionalFormattingRule(TimePeriod period)
        {
            ++suspendDepth;
            TimePeriod = period;
            --suspendDepth;
        }

        /// <summary>
        /// Copies the base state, then reapplies the source's period through the setter, which
        /// skips the write when the value is already equal.
        /// </summary>
        private TimePeriodConditionalFormattingRule(TimePeriodConditionalFormattingRule other)
            : base(other)
        {
            ++suspendDepth;
            TimePeriod = other.TimePeriod;
            --suspendDepth;
        }

        /// <include file='CommentsDoc.xml' path='CommentsDoc/Comments[@for="_class19"]/*'/>
        protected TimePeriodConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // As in the other rules, the version is read but the restore does not branch on it.
            int saveVersion = info.GetInt32("TimePeriodConditionalFormattingRuleSaveVersion");
            ++suspendDepth;
            TimePeriod = (TimePeriod)info.GetValue("TimePeriod", typeof(TimePeriod));
            --suspendDepth;
        }

        /// <include file='CommentsDoc.xml' path='CommentsDoc/Comments[@for="_method19"]/*'/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TimePeriodConditionalFormattingRuleSaveVersion", 0);
            // Stored with its enum type so the deserializing constructor can read it back with
            // GetValue and a cast.
            info.AddValue("TimePeriod", TimePeriod, typeof(TimePeriod));
        }

        /// <summary>
        /// Determines whether the specified cell value is valid for this rule.
        /// </summary>
        protected override bool IsValid(int row, int column, object value)
        {
            CustomRuleUseLogicCommon = true;
            return true;
        }

        /// <summary>
        /// Gets or sets a <see cref="FarPoint.Win.Spread.TimePeriod"/> enumeration value that determines which dates are matched. 
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.TimePeriod"/> enumeration value that determines which dates are matched. 
        /// The default is <b>TimePeriod.Yesterday</b>.
        /// </value>
        [DefaultValue(TimePeriod.Yesterday)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimePeriod TimePeriod
        {
            get
            {
                // The period is not kept in this object; it is converted from the Rule's date
                // operator on every read, so a change to Rule.DateOperator changes what this
                // returns.
                return CfValueConverter.ToTimePeriod(Rule.DateOperator);
            }
            set
            {
                TimePeriod oldValue = TimePeriod;
                if (oldValue != value)
                {
                    // Stores the period as the Rule's date operator; the getter converts it back
                    // on the next read.
                    Rule.DateOperator = CfValueConverter.ToDateOperator(value);
                    OnPropertyChanged("TimePeriod");
                }
            }
        }

        internal override void WriteXmlAttributes(System.Xml.XmlTextWriter writer)
        {
            // Yesterday is omitted as the default; any other period is written by its enum name,
            // for example LastWeek as timePeriod="LastWeek".
            if (TimePeriod != TimePeriod.Yesterday) writer.WriteAttributeString("timePeriod", TimePeriod.ToString(CultureInfo.InvariantCulture));
            base.WriteXmlAttributes(writer);
        }

        internal override void ReadXmlAttribute(XmlNodeReader reader)
        {
            string name = reader.Name;
            switch (name)
            {
                case "timePeriod":
                    // Enum.Parse here is case-sensitive and also accepts numeric strings; an
                    // unknown name throws ArgumentException.
                    TimePeriod = (TimePeriod)Enum.Parse(typeof(TimePeriod), reader.Value);
                    break;

                default:
                    base.ReadXmlAttribute(reader);
                    break;
            }
        }

        object ICloneable.Clone()
        {
            return new TimePeriodConditionalFormattingRule(this);
        }

        string IDisplayTextProvider.DisplayText
        {
            get
            {
                // Maps each of the ten named periods to its resource string; any other value falls
                // through and yields an empty string.
                switch (TimePeriod)
                {
                    case TimePeriod.Last7Days:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.LastSevenDayName");

                    case TimePeriod.LastMonth:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.LastMonthName");

                    case TimePeriod.LastWeek:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.LastWeekName");

                    case TimePeriod.NextMonth:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.NextMonthName");

                    case TimePeriod.NextWeek:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.NextWeekName");

                    case TimePeriod.ThisMonth:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.ThisMonthName");

                    case TimePeriod.ThisWeek:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.ThisWeekName");

                    case TimePeriod.Today:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.TodayName");

                    case TimePeriod.Tomorrow:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.TomorrowName");

                    case TimePeriod.Yesterday:
                        return SpreadResources.ResourceStrings2.GetString("TimePeriodConditionalFormattingRule.YesterdayName");
                }

                return string.Empty;
            }
        }

        internal override bool IsCustomizable()
        {
            return true;
        }

        internal override bool IsExactType()
        {
            return GetType() == typeof(TimePeriodConditionalFormattingRule);
        }

        internal override ClassicCfRuleType ClassicRuleType
        {
            get
            {
                // Always reports TimePeriod as the classic type; the specific period lives in the
                // date operator.
                return ClassicCfRuleType.TimePeriod;
            }
        }
    }

    /// <summary>
    /// Represents a conditional formatting rule that compares cell values with the text.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TextConditionalFormattingRuleConverter))]
    public class TextConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, FarPoint.Win.Spread.Model.IExpressionConsumer, IFormulaSource, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        private const int SaveVersion = 1;

        private string textValue = null;

        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded { get { return false; } }

        /// <summary>
        /// Chooses between two public constructors. With no formula it uses (operator, text). With
        /// a formula it uses (operator, formula, true), so the formula travels in the text position
        /// flagged as a formula; for example, a Contains rule with formula A1&gt;0 becomes a call
        /// with Contains, "A1&gt;0" and true.
        /// </summary>
        private class TextConditionalFormattingRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    TextConditionalFormattingRule rule = (TextConditionalFormattingRule)value;
                    if (string.IsNullOrEmpty(rule.Formula))
                    {
                        return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { typeof(TextConditionOperator), typeof(string) }), new object[] { rule.Operator, rule.Text }, false);
                    }
                    return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { typeof(TextConditionOperator), typeof(string), typeof(bool) }), new object[] { rule.Operator, rule.Formula, true }, false);
                }

                return (base.ConvertTo(context, culture, value, destinationType));
            }
        }

        /// <summary>
        /// With createRule false no Rule is created, and Operator, Text and Formula all depend on
        /// the caller supplying one.
        /// </summary>
        internal TextConditionalFormattingRule(bool createRule)
        {
            if (createRule)
            {
                Rule = CreateInternal();
            }
        }

        internal TextConditionalFormattingRule()
        {
        }

        /// <summary>
        /// Builds a rule with empty text; notifyDepth is raised alongside suspendDepth because the
        /// Text setter otherwise rejects an empty string.
        /// </summary>
        internal TextConditionalFormattingRule(TextConditionOperator op)
        {
            ++suspendDepth;
            ++this.notifyDepth;

            Operator = op;
            Text = string.Empty;

            --suspendDepth;
            --this.notifyDepth;
        }

        /// <summary>
        /// Creates and initializes a conditional formatting rule that compares cell values with the text.
        /// </summary>
        /// <param name="op">
        /// A <see cref="FarPoint.Win.Spread.TextConditionOperator"/> enumeration value that determines how the evaluation is processed.
        /// </param>
        /// <param name="text">
        /// The value that is applied to the rule condition.
        /// </param>
        public TextConditionalFormattingRule(TextConditionOperator op, string text)
        {
            // notifyDepth is not raised here, so a null or empty text that reaches the Text
            // setter's check throws ArgumentNullException.
            ++suspendDepth;

            Operator = op;
            Text = text;

            --suspendDepth;
        }

        /// <summary>
        /// Creates and initializes a conditional formatting rule that compares cell values with the text.
        /// </summary>
        /// <param name="op">
        /// A <see cref="FarPoint.Win.Spread.TextConditionOperator"/> enumeration value that determines how the evaluation is processed.
        /// </param>
        /// <param name="text">
        /// The value that is applied to the rule condition.
        /// </param>
        /// <param name="isFormula">
        /// A value that specifies whether <paramref name="text"/> is text or a formula.
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// <b>true</b>: when <paramref name="text"/> is a formula.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// <b>false</b>: when <b>text</b> is a text.
        /// </description>
        /// </item>
        /// </list>
        /// </param>
        public TextConditionalFormattingRule(TextConditionOperator op, string text, bool isFormula)
            : this(op, text, isFormula, false)
        {
        }

        /// <summary>
        /// Creates and initializes a conditional formatting rule that compares cell values with the text.
        /// </summary>
        /// <param name="op">
        /// A <see cref="FarPoint.Win.Spread.TextConditionOperator"/> enumeration value that determines how the evaluation is processed.
        /// </param>
        /// <param name="text">
        /// The value that is applied to the rule condition.
        /// </param>
        /// <param name="isFormula">
        /// A value that specifies whether <paramref name="text"/> is text or a formula.
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// <b>true</b>: when <paramref name="text"/> is a formula.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// <b>false</b>: when <b>text</b> is a text.
        /// </description>
        /// </item>
        /// </list>
        /// </param>
        /// <param name="suppressCustomName">
        /// A value that is not used by this constructor.
        /// </param>
        public TextConditionalFormattingRule(TextConditionOperator op, string text, bool isFormula, bool suppressCustomName)
        {
            ++suspendDepth;

            Operator = op;
            if (isFormula)
            {
                // The formula path clears the text first, with notifyDepth raised so the null
                // text is accepted, then stores the formula in the same value slot.
                ++this.notifyDepth;

                Text = null;
                // Because notifyDepth is still raised, the Formula setter stores this string as
                // given rather than normalizing it.
                Formula = text;

                --this.notifyDepth;
            }
            else
            {
                // No notifyDepth here, so null or empty text is rejected as in the two-argument
                // constructor.
                Text = text;
            }

            --suspendDepth;
        }

        private TextConditionalFormattingRule(TextConditionalFormattingRule other)
            : base(other)
        {
            ++suspendDepth;
            ++this.notifyDepth;

            // Text and Formula both write value slot 0, so when the source has a formula it is
            // applied second and is what the clone ends up holding; the raised notifyDepth keeps
            // that formula exactly as stored.
            if (other.Text != null)
            {
                Text = other.Text;
            }
            if (string.IsNullOrEmpty(other.Formula) == false)
            {
                Formula = other.Formula;
            }
            Operator = other.Operator;

            --suspendDepth;
            --this.notifyDepth;
        }

        /// <include file='CommentsDoc.xml' path='CommentsDoc/Comments[@for="_class18"]/*'/>
        protected TextConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version is read but the restore below does not branch on it; notifyDepth is
            // raised so a saved formula is kept unnormalized and a saved empty text is accepted.
            int saveVersion = info.GetInt32("TextConditionalFormattingRuleSaveVersion");
            ++suspendDepth;
            ++this.notifyDepth;

            Operator = (TextConditionOperator)info.GetValue("TextConditionOperator", typeof(TextConditionOperator));
            // IsFormula decides which one of Formula or Text was saved, and only that key is read,
            // matching GetObjectData.
            bool isFormula = info.GetBoolean("IsFormula");

            if (isFormula)
            {
                Formula = info.GetString("Formula");
            }
            else
            {
                Text = info.GetString("Text");
            }

            --suspendDepth;
            --this.notifyDepth;
        }

        /// <include file='CommentsDoc.xml' path='CommentsDoc/Comments[@for="_method18"]/*'/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("TextConditionalFormattingRuleSaveVersion", 1);

            info.AddValue("TextConditionOperator", Operator, typeof(TextConditionOperator));
            // Any non-empty Formula marks the rule as a formula rule, and then Text is not saved;
            // for example, Formula "A1>0" writes IsFormula true plus Formula, while an empty
            // Formula writes IsFormula false plus Text.
            string f = Formula;
            bool isFormula = !f.Equals(string.Empty);
            info.AddValue("IsFormula", isFormula);
            if (isFormula)
            {
                info.AddValue("Formula", f);
            }
            else
            {
                info.AddValue("Text", this.Text);
            }
        }

        /// <summary>
        /// Determines whether the specified cell value is valid for this rule.
        /// </summary>
        protected override bool IsValid(int row, int column, object value)
        {
            CustomRuleUseLogicCommon = true;
            return true;
        }

        /// <summary>
        /// Gets or sets a <see cref="FarPoint.Win.Spread.TextConditionOperator"/> enumeration value that determines how the evaluation is processed.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.TextConditionOperator"/> enumeration value that determines how the evaluation is processed, 
        /// The default is <b>TextConditionOperator.Contains</b>.
        /// </value>
        [DefaultValue(TextConditionOperator.Contains)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextConditionOperator Operator
        {
            get
            {
                // The operator is converted from the Rule's classic operator on every read.
                return CfValueConverter.ToTextConditionOperator(Rule.Operator);
            }
            set
            {
                TextConditionOperator oldValue = Operator;

                if (oldValue != value)
                {
                    Rule.Operator = CfValueConverter.ToClassicOperator(value);
                    OnPropertyChanged("Operator");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value that is applied to the rule condition.
        /// If <see cref="FarPoint.Win.Spread.TextConditionalFormattingRule.Formula"/> property is set, null or empty string will be returned on getting.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                // Whatever ParseObjectValue yields from value slot 0 is returned only if it is a
                // string; any other object reads as null.
                object value = ParseObjectValue(Rule.GetValue(0));
                return value as string;
            }
            set
            {
                string text = Text;

                // The text == null clause forces entry when the slot holds no string, even if the
                // new value is also null, so a null assignment still reaches the empty-text check.
                if (text != value || text == null)
                {
                    // Null or empty text is rejected unless notifyDepth is raised, which the
                    // constructors use to store an empty or null text while building the rule.
                    if (string.IsNullOrEmpty(value) && (this.notifyDepth <= 0))
                    {
                        throw new ArgumentNullException();
                    }
                    text = value;
                    // Writing slot 0 replaces whatever was there, including a formula.
                    Rule.SetValue(0, ConditionalFormattingUtils.CreateValueFromObject(text));

                    OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Gets or sets the formula that is evaluated as <b>TRUE</b>.
        /// If <see cref="FarPoint.Win.Spread.TextConditionalFormattingRule.Text"/> property is set, null or empty string will be returned on getting.
        /// </summary>
        /// <remarks>
        /// The location of the source data and the type of the rule determines how you construct formulas. 
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Formula
        {
            get
            {
                // When attached, the formula is parsed relative to the top-left cell of the
                // formatting's ranges on the rule's worksheet, so relative references read as seen
                // from that cell. When detached, it is parsed with no worksheet at origin 0,0.
                if (IsAttachedToWorksheet)
                {
                    int row, column;
                    this.ConditionalFormatting.FindTopLeft(out row, out column);
                    return ParseFormula(Rule.GetValue(0), Rule.GetWorksheet(), row, column);
                }
                return ParseFormula(Rule.GetValue(0), null, 0, 0);
            }
            set
            {
                string formula;
                // The current formula is consulted only when slot 0's Value is null; otherwise the
                // comparison starts from an empty string, so any non-empty new formula counts as a
                // change.
                CfValue currentValue = Rule.GetValue(0);
                if (currentValue.Value == null)
                    formula = this.Formula;
                else
                    formula = string.Empty;

                string text = Text;

                if (formula != value || formula == null)
                {
                    // With notifyDepth raised the formula is stored as given, as when restoring
                    // saved state; otherwise it passes through ConvertToExcelFormula first.
                    formula = (this.notifyDepth > 0) ? value : NormalizeFormula(value);
                    // text is cleared so the formula value built next carries no literal text
                    // alongside it.
                    text = null;
                    if (IsAttachedToWorksheet)
                    {
                        int row, column;
                        this.ConditionalFormatting.FindTopLeft(out row, out column);
                        // Attached rules anchor the formula at the top-left cell and follow the
                        // sheet's R1C1 reference style; detached rules store the formula string
                        // with no anchor.
                        Rule.SetValue(0, ConditionalFormattingUtils.CreateValueFromFormula(formula, row, column, this.ConditionalFormatting.SheetView.ReferenceStyle == Model.ReferenceStyle.R1C1, Rule.GetWorksheet(), text));
                    }
                    else
                    {
                        Rule.SetValue(0, ConditionalFormattingUtils.CreateFormulaValue(formula, CfValueType.Formula));
                    }
                    OnPropertyChanged("Formula");
                }
            }
        }

        internal override void WriteXmlAttributes(XmlTextWriter writer)
        {
            // text and f are each written only when non-empty and operator is always written, so a
            // formula rule normally emits f but no text.
            if (string.IsNullOrEmpty(this.Text) == false)
            {
                writer.WriteAttributeString("text", this.Text);
            }

            string f = this.Formula;
            if (string.IsNullOrEmpty(f) == false)
            {
                writer.WriteAttributeString("f", f);
            }

            writer.WriteAttributeString("operator", Operator.ToString(CultureInfo.InvariantCulture));

            base.WriteXmlAttributes(writer);
        }

        internal override void ReadXmlAttribute(XmlNodeReader reader)
        {
            string name = reader.Name;
            switch (name)
            {
                case "text":
                    // Attributes go straight through the setters without raising notifyDepth, so
                    // an empty text attribute can throw and an f attribute is normalized like any
                    // assigned formula.
                    this.Text = reader.Value;
                    break;

                case "f":
                    Formula = reader.Value;
                    break;

                case "operator":
                    // Enum.Parse is case-sensitive; a name that is not a TextConditionOperator
                    // member throws ArgumentException.
                    Operator = (TextConditionOperator)Enum.Parse(typeof(TextConditionOperator), reader.Value);
                    break;

                default:
                    base.ReadXmlAttribute(reader);
                    break;
            }
        }

        object ICloneable.Clone()
        {
            // Cloning uses the private copy constructor, which reapplies text, formula and
            // operator after the base copy.
            return new TextConditionalFormattingRule(this);
        }

        string IDisplayTextProvider.DisplayText
        {
            get
            {
                string result = string.Empty;
                // A rule counts as a formula rule for display only when Text is empty and Formula
                // is not. It is then shown with a leading "=", and the resource key gets the
                // suffix Formula; for example, BeginsWith with formula A1 looks up
                // TextConditionalFormattingRule.BeginWithNameFormula and formats it with "=A1".
                bool isFormula = string.IsNullOrEmpty(this.Text) && string.IsNullOrEmpty(this.Formula) == false;
                string text = isFormula ? ("=" + this.Formula) : this.Text;
                string formula = isFormula ? "Formula" : string.Empty;

                // Only the four listed operators produce text; any other operator leaves the
                // result empty.
                switch (Operator)
                {
                    case TextConditionOperator.BeginsWith:
                        result = string.Format(SpreadResources.ResourceStrings2.GetString("TextConditionalFormattingRule.BeginWithName" + formula), text);
                        break;

                    case TextConditionOperator.Contains:
                        result = string.Format(SpreadResources.ResourceStrings2.GetString("TextConditionalFormattingRule.ContainName" + formula), text);
                        break;

                    case TextConditionOperator.EndsWith:
                        result = string.Format(SpreadResources.ResourceStrings2.GetString("TextConditionalFormattingRule.EndWithName" + formula), text);
                        break;

                    case TextConditionOperator.NotContains:
                        result = string.Format(SpreadResources.ResourceStrings2.GetString("TextConditionalFormattingRule.NotContainName" + formula), text);
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Through IExpressionConsumer the rule reports no formulas and a base cell of 0,0;
        /// GetCellRanges returns the RangesInternal list of its ConditionalFormatting.
        /// </summary>
        int FarPoint.Win.Spread.Model.IExpressionConsumer.FormulaCount
        {
            get
            {
                return 0;
            }
        }

        string FarPoint.Win.Spread.Model.IExpressionConsumer.GetFormula(int index)
        {
            return null;
        }

        int FarPoint.Win.Spread.Model.IExpressionConsumer.GetBaseRow()
        {
            return 0;
        }

        int FarPoint.Win.Spread.Model.IExpressionConsumer.GetBaseColumn()
        {
            return 0;
        }

        List<FarPoint.Win.Spread.Model.CellRange> FarPoint.Win.Spread.Model.IExpressionConsumer.GetCellRanges()
        {
            return this.ConditionalFormatting.RangesInternal;
        }

        [Obsolete]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        FarPoint.Win.Spread.Model.IObjectExpressionSupport FarPoint.Win.Spread.Model.IExpressionConsumer.ObjectExpressionProvider
        {
            get { return null; }
            set { }
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void FarPoint.Win.Spread.Model.IExpressionConsumer.SetFormula(int index, string formula)
        {
        }

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void FarPoint.Win.Spread.Model.IExpressionConsumer.NotifyChanged(int index, FarPoint.Win.Spread.Model.FormulaChangedType changeType)
        {
        }

        /// <summary>
        /// No restrictions are reported through this interface, unlike
        /// IFormulaSource.GetRestrictions below.
        /// </summary>
        FarPoint.Win.Spread.Model.FormulaRestrictedCondition FarPoint.Win.Spread.Model.IExpressionConsumer.GetRestrictions(int index)
        {
            return Model.FormulaRestrictedCondition.None;
        }

        void FarPoint.Win.Spread.Model.IExpressionConsumer.NotifyNotSatisfied(int index, FarPoint.Win.Spread.Model.FormulaRestrictedCondition condition)
        {
        }

        /// <summary>
        /// Through IFormulaSource the rule exposes one formula, at index 0, which is the Formula
        /// property; any other index throws ArgumentOutOfRangeException.
        /// </summary>
        int IFormulaSource.FormulaCount
        {
            get
            {
                return 1;
            }
        }

        string IFormulaSource.GetFormula(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return this.Formula;
        }

        void IFormulaSource.SetFormula(int index, string formula)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Goes through the Formula setter, so the formula is normalized unless notifyDepth is
            // raised, and a property-changed event fires when the formula changes.
            Formula = formula;
        }

        FarPoint.Win.Spread.Model.FormulaRestrictedCondition IFormulaSource.GetRestrictions()
        {
            // Reports three restriction flags combined for the single formula.
            return FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult
                   | FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression
                   | FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression;
        }

        internal override bool IsCustomizable()
        {
            return true;
        }

        internal override bool IsExactType()
        {
            return GetType() == typeof(TextConditionalFormattingRule);
        }

        internal override ClassicCfRuleType ClassicRuleType
        {
            get
            {
                // Reports ContainsText as the classic type regardless of the chosen operator.
                return ClassicCfRuleType.ContainsText;
            }
        }
    }
}

/// <summary>
/// Holds values for a sheet either per cell or as one value for the whole sheet, with a bound on
/// the number of per-cell entries. Callers pick the store with the perCell flag on the At methods;
/// the two stores are independent, and Reset empties both.
/// </summary>
internal class CellValueCache
{
    /// <summary>
    /// Default bound on how many per-cell entries are held before the cache empties itself.
    /// </summary>
    public const int DefaultCapacity = 375;

    private int capacity;
    private Dictionary<CellKey, object> cells;
    private FarPoint.Win.Spread.SheetView sheet;

    private bool hasSingleValue;
    private object singleValue;

    public CellValueCache(FarPoint.Win.Spread.SheetView sheet)
        : this(sheet, DefaultCapacity)
    {
    }

    public CellValueCache(FarPoint.Win.Spread.SheetView sheet, int capacity)
    {
        this.sheet = sheet;
        this.capacity = capacity;
        InitializeCells();
    }


    public bool TryGetCellValue(int row, int column, out object value)
    {
        // Only upper bounds are checked, against the sheet's current RowCount and ColumnCount; a
        // row or column at or past them throws ArgumentOutOfRangeException, while a negative index
        // is simply looked up.
        int rowCount = sheet.RowCount;
        int columnCount = sheet.ColumnCount;
        if (row >= rowCount || column >= columnCount) throw new ArgumentOutOfRangeException();

        CellKey key = new CellKey(row, column);
        // A stored null counts as a hit and returns true with value null, whereas a missing key
        // returns null with false.
        if (cells.ContainsKey(key) == false)
        {
            value = null;
            return false;
        }
        value = cells[key];
        return true;
    }

    public bool TryGetSingleValue(out object value)
    {
        // hasSingleValue separates a single value that was never set from one set to null.
        if (hasSingleValue)
        {
            value = singleValue;
            return true;
        }
        value = null;
        return false;
    }

    /// <summary>
    /// perCell chooses between the per-cell store and the single value; row and column are ignored
    /// when perCell is false.
    /// </summary>
    public bool TryGetValueAt(bool perCell, int row, int column, out object value)
    {
        if (perCell)
        {
            return TryGetCellValue(row, column, out value);
        }
        return TryGetSingleValue(out value);
    }

    public void SetCellValue(int row, int column, object value)
    {
        int rowCount = sheet.RowCount;
        int columnCount = sheet.ColumnCount;
        if (row >= rowCount || column >= columnCount) throw new ArgumentOutOfRangeException();

        // Entries are not evicted one by one: once capacity entries are held, the next write
        // clears them all first. With the default 375, any write made while 375 entries are held,
        // even to an existing key, leaves just that one entry.
        if (cells.Count >= capacity)
        {
            ClearCells();
        }
        cells[new CellKey(row, column)] = value;
    }

    public void SetSingleValue(object value)
    {
        hasSingleValue = true;
        singleValue = value;
    }

    /// <summary>
    /// Routes to SetCellValue, with its bounds check and capacity clearing, or to SetSingleValue,
    /// which has neither.
    /// </summary>
    public void SetValueAt(bool perCell, int row, int column, object value)
    {
        if (perCell)
        {
            SetCellValue(row, column, value);
        }
        else
        {
            SetSingleValue(value);
        }
    }

    public void Reset()
    {
        // Reset swaps in a new dictionary instead of clearing the current one, and also drops the
        // single value.
        InitializeCells();
        hasSingleValue = false;
        singleValue = null;
    }

    private void ClearCells()
    {
        cells.Clear();
    }

    private void InitializeCells()
    {
        cells = new Dictionary<CellKey, object>();
    }

    /// <summary>
    /// Key for the per-cell dictionary; as a struct holding only two int fields it uses default
    /// value equality, so keys with the same row and column match.
    /// </summary>
    internal struct CellKey
    {
        private int row;
        private int column;

        public CellKey(int row, int column)
        {
            this.row = row;
            this.column = column;
        }
    }
}
