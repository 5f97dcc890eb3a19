/*
 * Defines a highlight conditional-formatting rule that matches dates in a period such as Today or
 * LastMonth. No field holds the period: TimePeriod converts it to and from the date operator of
 * the object held in k through ConditionalFormatBridge. Constructors, binary serialization, XML
 * attributes, cloning and the designer converter all read or write that property. Each constructor
 * raises _f before its assignment and lowers it afterwards. Yesterday is the declared default, and
 * XML output leaves it out.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    [Serializable]
    [TypeConverter(typeof(TimePeriodConditionalFormattingRule.TimePeriodConditionalFormattingRuleConverter))]
    public class TimePeriodConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        private const int SaveVersion = 0;

        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get { return false; }
        }

        /// <summary>
        /// Starts at Yesterday, the value named by DefaultValue and the one WriteAttributes omits.
        /// </summary>
        internal TimePeriodConditionalFormattingRule()
        {
            _f++;
            this.TimePeriod = FarPoint.Win.Spread.TimePeriod.Yesterday;
            _f--;
        }

        /// <summary>
        /// Only when createRule is true are k assigned and the period set; otherwise both are left
        /// to the base class.
        /// </summary>
        internal TimePeriodConditionalFormattingRule(bool createRule)
        {
            if (createRule)
            {
                k = svg();
                _f++;
                this.TimePeriod = FarPoint.Win.Spread.TimePeriod.Yesterday;
                _f--;
            }
        }

        public TimePeriodConditionalFormattingRule(TimePeriod period)
        {
            _f++;
            this.TimePeriod = period;
            _f--;
        }

        private TimePeriodConditionalFormattingRule(TimePeriodConditionalFormattingRule source)
            : base(source)
        {
            _f++;
            this.TimePeriod = source.TimePeriod;
            _f--;
        }

        protected TimePeriodConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version is read before the period, matching GetObjectData, which writes version
            // 0 first.
            info.GetInt32("TimePeriodConditionalFormattingRuleSaveVersion");
            _f++;
            this.TimePeriod = (TimePeriod)info.GetValue("TimePeriod", typeof(TimePeriod));
            _f--;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TimePeriodConditionalFormattingRuleSaveVersion", SaveVersion);
            info.AddValue("TimePeriod", this.TimePeriod, typeof(TimePeriod));
        }

        protected override bool IsValid(int row, int column, object value)
        {
            // Sets CustomRuleUseLogicCommon and accepts every cell, whatever its row, column or
            // value.
            CustomRuleUseLogicCommon = true;
            return true;
        }

        [DefaultValue(FarPoint.Win.Spread.TimePeriod.Yesterday)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimePeriod TimePeriod
        {
            get
            {
                return ConditionalFormatBridge.ToTimePeriod(((GrapeCity.Spreadsheet.ClassicCfRule)k).DateOperator);
            }
            set
            {
                // The date operator is rewritten and PropertyChanged raised only when the period
                // differs from the current one, so reassigning the same period does nothing.
                TimePeriod period = this.TimePeriod;
                if (period != value)
                {
                    ((GrapeCity.Spreadsheet.ClassicCfRule)k).DateOperator = ConditionalFormatBridge.ToTimePeriods(value);
                    OnPropertyChanged("TimePeriod");
                }
            }
        }

        internal override void WriteAttributes(XmlTextWriter writer)
        {
            // Yesterday is not written. On read, a missing timePeriod attribute therefore keeps
            // the period the rule already has, which is Yesterday for a rule built by the
            // parameterless constructor.
            if (this.TimePeriod != FarPoint.Win.Spread.TimePeriod.Yesterday)
            {
                writer.WriteAttributeString("timePeriod", this.TimePeriod.ToString(CultureInfo.InvariantCulture));
            }
            base.WriteAttributes(writer);
        }

        internal override void ReadAttribute(XmlNodeReader reader)
        {
            string name = reader.Name;
            if (name == "timePeriod")
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for a name that
                // is not a TimePeriod member.
                this.TimePeriod = (TimePeriod)Enum.Parse(typeof(TimePeriod), reader.Value);
                return;
            }
            base.ReadAttribute(reader);
        }

        object ICloneable.Clone()
        {
            return new TimePeriodConditionalFormattingRule(this);
        }

        string INamedItem.ItemName
        {
            get
            {
                // Each of the ten listed periods maps to its own localized name; any other value
                // yields an empty string.
                switch (this.TimePeriod)
                {
                    case FarPoint.Win.Spread.TimePeriod.Last7Days:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.LastSevenDayName");
                    case FarPoint.Win.Spread.TimePeriod.LastMonth:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.LastMonthName");
                    case FarPoint.Win.Spread.TimePeriod.LastWeek:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.LastWeekName");
                    case FarPoint.Win.Spread.TimePeriod.NextMonth:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.NextMonthName");
                    case FarPoint.Win.Spread.TimePeriod.NextWeek:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.NextWeekName");
                    case FarPoint.Win.Spread.TimePeriod.ThisMonth:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.ThisMonthName");
                    case FarPoint.Win.Spread.TimePeriod.ThisWeek:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.ThisWeekName");
                    case FarPoint.Win.Spread.TimePeriod.Today:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.TodayName");
                    case FarPoint.Win.Spread.TimePeriod.Tomorrow:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.TomorrowName");
                    case FarPoint.Win.Spread.TimePeriod.Yesterday:
                        return LocalizedText.Localize("TimePeriodConditionalFormattingRule.YesterdayName");
                    default:
                        return string.Empty;
                }
            }
        }

        internal override bool IsEditable()
        {
            return true;
        }

        internal override bool IsExactType()
        {
            // Compares the exact runtime type, so an instance of a subclass returns false.
            return GetType() == typeof(TimePeriodConditionalFormattingRule);
        }

        internal override GrapeCity.Spreadsheet.ClassicCfRuleType ClassicRuleType
        {
            get { return GrapeCity.Spreadsheet.ClassicCfRuleType.TimePeriod; }
        }

        private class TimePeriodConditionalFormattingRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    TimePeriodConditionalFormattingRule rule = (TimePeriodConditionalFormattingRule)value;
                    // Designer code generation rebuilds the rule through the public constructor
                    // that takes the period, so the generated code restores the same TimePeriod.
                    return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { typeof(TimePeriod) }), new object[] { rule.TimePeriod }, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
