/*
 * Holds two types: a filter condition that treats character and non-empty string criteria as
 * lowercased wildcard patterns, and a highlight rule that marks unique or duplicated values. The
 * condition's Value setter sorts its input into text, empty, or (through the base) anything else,
 * and rebuilds its matcher each time it sets the kind itself. Matching lowercases the cell text
 * before testing it against the parsed tokens. The rule keeps its one flag as the rule type of the
 * shared _common adapter and carries it through binary serialization, XML attributes, cloning and
 * a designer InstanceDescriptor.
 */
using System;
using GrapeCity.Spreadsheet;
using FarPoint.CalcEngine;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;

/// <summary>
/// Text criteria are stored lowercased, and wildcard matching lowercases the cell text too, so
/// those comparisons ignore case.
/// </summary>
internal class WildcardFilterCondition : FilterCondition
{
    public WildcardFilterCondition(CustomFilterOperatorType @operator, object value) : base(@operator, value)
    {
    }

    public override object Value
    {
        get
        {
            return base.Value;
        }
        set
        {
            // text is null only when value is null. A char reaches the text branch through its
            // ToString.
            string text = value != null ? value.ToString() : null;
            if (value is char || (value is string && !string.IsNullOrEmpty(text)))
            {
                RawValue = value;
                text = text.ToLower();
                // hasWildcardChars looks only for the raw '?' and '*' characters, while
                // UsesWildcards comes from WildcardPattern.HasWildcard, so the two can disagree.
                bool hasWildcardChars = text.IndexOfAny(new char[] { '?', '*' }) >= 0;
                UsesWildcards = WildcardPattern.HasWildcard(text);
                WildcardPatterns = WildcardPattern.Parse(text);
                // When the text has '?' or '*' but HasWildcard reports no wildcard, and the
                // operator is Equal or NotEqual, TextValue takes the literal text rebuilt from the
                // parsed tokens instead of the lowercased input.
                if (hasWildcardChars && !UsesWildcards
                    && (Operator == CustomFilterOperatorType.Equal || Operator == CustomFilterOperatorType.NotEqual))
                {
                    TextValue = WildcardPattern.ToLiteralText(WildcardPatterns);
                }
                else
                {
                    TextValue = text;
                }
                // RawValue keeps the original casing, while TextValue and the patterns are
                // lowercase.
                ValueKind = FilterCondition.ValueKind2.Text;
                RebuildMatcher();
                return;
            }

            // An empty string becomes the Empty kind without storing RawValue or TextValue.
            if (value is string && string.IsNullOrEmpty(text))
            {
                ValueKind = FilterCondition.ValueKind2.Empty;
                RebuildMatcher();
                return;
            }

            // Everything else, including null and numbers, goes to the base setter.
            base.Value = value;
        }
    }

    internal override void RejectValue(object value)
    {
        // A rejected value leaves the condition Unspecified and rebuilds the matcher to suit.
        ValueKind = FilterCondition.ValueKind2.Unspecified;
        RebuildMatcher();
    }

    /// <summary>
    /// A null cell, and a non-text cell under a text criterion, match only for NotEqual. Example:
    /// criterion text with Equal against a cell holding 5 gives false, and with NotEqual gives
    /// true. A null cell against an Empty criterion goes on to Matches.
    /// </summary>
    internal override bool MatchesValue(object value)
    {
        if (value == null && ValueKind != FilterCondition.ValueKind2.Empty)
        {
            return Operator == CustomFilterOperatorType.NotEqual;
        }
        if (ValueKind == FilterCondition.ValueKind2.Text && !(value is string) && !(value is char))
        {
            return Operator == CustomFilterOperatorType.NotEqual;
        }
        return Matches(value);
    }

    internal override bool IsWildcardEqual(object value)
    {
        // The cell's ToString is lowercased to line up with the lowercased patterns. The NotEqual
        // form below is the exact negation.
        return WildcardPattern.MatchTokens(WildcardPatterns, value.ToString().ToLower());
    }

    internal override bool IsWildcardNotEqual(object value)
    {
        return !WildcardPattern.MatchTokens(WildcardPatterns, value.ToString().ToLower());
    }

    /// <summary>
    /// These ordering overrides hand off to the base text comparisons: greater, greater-or-equal,
    /// less and less-or-equal, in that order.
    /// </summary>
    internal override bool IsWildcardGreater(object value)
    {
        return IsTextGreater(value);
    }

    internal override bool AcceptAll(object value)
    {
        return IsTextGreaterOrEqual(value);
    }

    internal override bool RejectAll(object value)
    {
        return IsTextLess(value);
    }

    internal override bool IsWildcardMatch(object value)
    {
        return IsTextLessOrEqual(value);
    }
}

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a <see cref="IConditionalFormattingRule"/> that contains unique or duplicated values.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(UniqueOrDuplicatedRuleConverter))]
    public class UniqueOrDuplicatedConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IConditionalFormattingDataRule, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        #region constant

        /// <summary>
        /// Stored under the UniqueOrDuplicatedConditionalFormattingRuleSaveVersion key, which the
        /// deserializing constructor requires.
        /// </summary>
        private const int ArchiveVersion = 0;
        #endregion//var

        /// <summary>
        /// Always asks for the cell range to be invalidated.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded { get { return true; } }

        internal UniqueOrDuplicatedConditionalFormattingRule()
        {
        }

        /// <summary>
        /// Hidden from editors. When createCommonRule is false, neither the adapter nor IsUnique is
        /// set here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public UniqueOrDuplicatedConditionalFormattingRule(bool isUnique, bool createCommonRule)
        {
            if (createCommonRule)
            {
                _common = CreateClassicCfRule();
                _isInSettingProperty++;
                IsUnique = isUnique;
                _isInSettingProperty--;
            }
        }

        /// <summary>
        /// Initializes the unique or duplicated conditional formatting rule.
        /// </summary>
        /// <param name="isUnique">set rule as unique</param>
        public UniqueOrDuplicatedConditionalFormattingRule(bool isUnique)
        {
            // Goes through the setter, so the adapter's rule type changes, and OnPropertyChanged
            // fires, only if the value differs from the adapter's current state.
            _isInSettingProperty++;
            IsUnique = isUnique;
            _isInSettingProperty--;
        }

        /// <summary>
        /// The base copy runs first, then IsUnique is copied through the setter.
        /// </summary>
        private UniqueOrDuplicatedConditionalFormattingRule(UniqueOrDuplicatedConditionalFormattingRule original) : base(original)
        {
            _isInSettingProperty++;
            IsUnique = original.IsUnique;
            _isInSettingProperty--;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UniqueOrDuplicatedConditionalFormattingRule" /> class with serialized data. And initialize all properties using deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected UniqueOrDuplicatedConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // GetInt32 throws if the version entry is absent; IsUnique is then restored through
            // its setter.
            int archiveVersion = info.GetInt32("UniqueOrDuplicatedConditionalFormattingRuleSaveVersion");
            _isInSettingProperty++;
            IsUnique = info.GetBoolean("IsUnique");
            _isInSettingProperty--;
        }

        /// <summary>
        /// Serializes this object to the specified serialization info object.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("UniqueOrDuplicatedConditionalFormattingRuleSaveVersion", ArchiveVersion);
            info.AddValue("IsUnique", IsUnique);
        }

        #region internal
        /// <summary>
        /// Gets a value that indicates whether the specified value is valid for the conditional format.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value to validate.</param>
        /// <returns></returns>
        protected override bool IsValid(int row, int column, object value)
           {
               // Accepts every value and sets CustomRuleUseLogicCommon to true on each call.
               CustomRuleUseLogicCommon = true;
               return true;
           }
        #endregion //internal

        /// <summary>
        /// Gets or sets a value that indicates whether to format unique values (<b>true</b>) or duplicated values (<b>false</b>).
        /// </summary>
        /// <value><c>true</c> if this instance is unique; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsUnique
        {
            get
            {
                // True only for UniqueValues; any other rule type in the adapter reads as false.
                return _common.RuleType == ClassicCfRuleType.UniqueValues;
            }
            set
            {
                var old = IsUnique;
                if (old != value)
                {
                    // Example: setting true on a rule of DuplicateValues type switches the adapter
                    // to UniqueValues and raises one property change.
                    _common.SetRuleType(value ? ClassicCfRuleType.UniqueValues : ClassicCfRuleType.DuplicateValues);
                    OnPropertyChanged("IsUnique");
                }
            }
        }

        #region internal

        /// <summary>
        /// Asks for the range's value list. MaxMinAverageRequires is not overridden in this type.
        /// </summary>
        internal override bool ValuesRequires
        {
            get
            {
                return true;
            }
        }

        #endregion //internal
        internal override void WriteXmlAttributes(XmlTextWriter xw)
        {
            // Only true is written. A missing attribute leaves IsUnique as it is, which for an
            // adapter from CreateClassicRule is the duplicate type.
            if (IsUnique)
            {
                xw.WriteAttributeString("isUnique", bool.TrueString);
            }

            base.WriteXmlAttributes(xw);
        }

        internal override void ReadXmlAttributes(XmlNodeReader xr)
        {
            switch (xr.Name)
            {
                case "isUnique":
                    // bool.Parse accepts "True" or "False" in any casing and throws
                    // FormatException otherwise.
                    IsUnique = bool.Parse(xr.Value);
                    break;

                default:
                    base.ReadXmlAttributes(xr);
                    break;
            }
        }

        #region interface
        object ICloneable.Clone()
        {
            return new UniqueOrDuplicatedConditionalFormattingRule(this);
        }

        string INamedItem.ItemName
        {
            get
            {
                if (IsUnique)
                {
                    return LocalizedText.Localize("UniqueOrDuplicatedConditionalFormattingRule.UniqueName");
                }
                else
                {
                    return LocalizedText.Localize("UniqueOrDuplicatedConditionalFormattingRule.DuplicateName");
                }
            }
        }

        /// <summary>
        /// Forwards to the internal members, so the interface reports what the overrides and the
        /// base report.
        /// </summary>
        bool IConditionalFormattingDataRule.MaxMinAverageRequires
        {
            get
            {
                return MaxMinAverageRequires;
            }
        }

        bool IConditionalFormattingDataRule.ValuesRequires
        {
            get
            {
                return ValuesRequires;
            }
        }

        /// <summary>
        /// A data change needs no handling by this rule.
        /// </summary>
        void IConditionalFormattingDataRule.NotifyDataChanged()
        {
        }

        #endregion //interface

        internal override bool AllowsMultipleRanges() { return true; }

        internal override bool IsExactRuleType() { return GetType() == typeof(UniqueOrDuplicatedConditionalFormattingRule); }

        /// <summary>
        /// ClassicRuleType names UniqueValues, while a new adapter starts as DuplicateValues, which
        /// matches the IsUnique default of false.
        /// </summary>
        internal override ClassicCfRuleType ClassicRuleType { get { return ClassicCfRuleType.UniqueValues; } }

        internal override ClassicCfRuleAdapter CreateClassicRule()
        {
            var result = base.CreateClassicRule();
            result.SetRuleType(ClassicCfRuleType.DuplicateValues);
            return result;
        }
        #region behavior

        private class UniqueOrDuplicatedRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    var target = (UniqueOrDuplicatedConditionalFormattingRule)value;
                    // Passes IsUnique to the public (bool) constructor. The descriptor is marked
                    // incomplete.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(target.GetType().GetConstructor(new Type[] {typeof(bool)}), new object[]{target.IsUnique}, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion //behavior
    }

}
