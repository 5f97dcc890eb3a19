/*
 * Defines a highlight conditional-formatting rule that matches cells by whether they are blank or
 * not blank. The choice has no field of its own: it is the rule type of the object held in k.
 * Constructors, binary serialization, XML attributes, cloning and the designer converter all pass
 * the value through IsBlank, which reads and writes that object. Each constructor raises _f before
 * its IsBlank assignment and lowers it afterwards.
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
    [TypeConverter(typeof(BlankConditionalFormattingRule.BlankConditionalFormattingRuleConverter))]
    public class BlankConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        private const int SaveVersion = 0;

        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get { return false; }
        }

        internal BlankConditionalFormattingRule()
        {
        }

        /// <summary>
        /// When createRule is false, nothing is set up here, so k and IsBlank are left to the base
        /// class and to any later assignment.
        /// </summary>
        internal BlankConditionalFormattingRule(bool isBlank, bool createRule)
        {
            if (createRule)
            {
                k = svg();
                _f++;
                IsBlank = isBlank;
                _f--;
            }
        }

        public BlankConditionalFormattingRule(bool isBlank)
        {
            _f++;
            IsBlank = isBlank;
            _f--;
        }

        private BlankConditionalFormattingRule(BlankConditionalFormattingRule source)
            : base(source)
        {
            _f++;
            IsBlank = source.IsBlank;
            _f--;
        }

        protected BlankConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version number is read before IsBlank, matching the order GetObjectData writes
            // them in, version 0 first.
            info.GetInt32("BlankConditionalFormattingRuleSaveVersion");
            _f++;
            IsBlank = info.GetBoolean("IsBlank");
            _f--;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("BlankConditionalFormattingRuleSaveVersion", SaveVersion);
            info.AddValue("IsBlank", IsBlank);
        }

        /// <summary>
        /// Sets CustomRuleUseLogicCommon and accepts every cell, whatever its row, column or value.
        /// </summary>
        protected override bool IsValid(int row, int column, object value)
        {
            CustomRuleUseLogicCommon = true;
            return true;
        }

        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsBlank
        {
            get
            {
                return ((GrapeCity.Spreadsheet.ClassicCfRule)k).RuleType == GrapeCity.Spreadsheet.ClassicCfRuleType.Blank;
            }
            set
            {
                // The rule type is rewritten and PropertyChanged raised only when the new value
                // differs, so assigning the current value does nothing.
                bool isBlank = IsBlank;
                if (isBlank != value)
                {
                    ((ClassicCfRuleAdapter)k).SetRuleType(value ? GrapeCity.Spreadsheet.ClassicCfRuleType.Blank : GrapeCity.Spreadsheet.ClassicCfRuleType.NotBlank);
                    OnPropertyChanged("IsBlank");
                }
            }
        }

        internal override void WriteAttributes(XmlTextWriter writer)
        {
            // Only true is written. On read, a missing isBlank attribute leaves IsBlank as it
            // already was.
            if (IsBlank)
            {
                writer.WriteAttributeString("isBlank", bool.TrueString);
            }
            base.WriteAttributes(writer);
        }

        internal override void ReadAttribute(XmlNodeReader reader)
        {
            string name = reader.Name;
            if (name == "isBlank")
            {
                // bool.Parse accepts True or False in any letter case and throws FormatException
                // for anything else.
                IsBlank = bool.Parse(reader.Value);
                return;
            }
            base.ReadAttribute(reader);
        }

        object ICloneable.Clone()
        {
            return new BlankConditionalFormattingRule(this);
        }

        string INamedItem.ItemName
        {
            get
            {
                // Picks one of two localized display names from the current rule type.
                if (IsBlank)
                {
                    return LocalizedText.Localize("BlankConditionalFormattingRule.BlankName");
                }
                return LocalizedText.Localize("BlankConditionalFormattingRule.NotBlankName");
            }
        }

        internal override bool IsEditable()
        {
            return true;
        }

        internal override bool IsExactType()
        {
            // Compares the exact runtime type, so an instance of a subclass returns false.
            return GetType() == typeof(BlankConditionalFormattingRule);
        }

        internal override GrapeCity.Spreadsheet.ClassicCfRuleType ClassicRuleType
        {
            get { return GrapeCity.Spreadsheet.ClassicCfRuleType.Blank; }
        }

        internal override ClassicCfRuleAdapter CreateClassicRule()
        {
            // The rule returned here starts with type NotBlank, which IsBlank reports as false, in
            // line with the DefaultValue(false) declared on that property.
            ClassicCfRuleAdapter rule = base.CreateClassicRule();
            rule.SetRuleType(GrapeCity.Spreadsheet.ClassicCfRuleType.NotBlank);
            return rule;
        }

        private class BlankConditionalFormattingRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // For designer code generation the rule is described as a call to the public
                // constructor that takes IsBlank, so the generated code rebuilds it with the same
                // setting.
                if (destinationType == typeof(InstanceDescriptor))
                {
                    BlankConditionalFormattingRule rule = (BlankConditionalFormattingRule)value;
                    return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { typeof(bool) }), new object[] { rule.IsBlank }, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
