/*
 * Defines a highlight rule that picks cells above or below the average of their range, with an
 * option to include equal values and an offset of 0 to 3 standard deviations. The three settings
 * have no fields of their own: each property reads and writes the shared _common adapter, and each
 * real change raises OnPropertyChanged. The same values go through binary serialization
 * (GetObjectData and the SerializationInfo constructor), an XML form (avgType and stdDev
 * attributes), cloning and a designer InstanceDescriptor. The rule does no comparison itself. It
 * accepts every cell in IsValid and reports that it needs the range's max, min and average data
 * but not its value list.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents an average <see cref="IConditionalFormattingRule"/>.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(AverageRuleConverter))]
    public class AverageConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IConditionalFormattingDataRule, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {

        #region var

        /// <summary>
        /// Written under the AverageConditionalFormattingRuleSaveVersion key by GetObjectData. The
        /// deserializing constructor reads that key back, and GetInt32 throws if the entry is
        /// absent.
        /// </summary>
        private const int ArchiveVersion = 0;
        #endregion //var

        #region ctor


        /// <summary>
        /// Always reports that a cell-range invalidation request is needed for this rule.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded { get { return true; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="AverageConditionalFormattingRule"/> class.
        /// </summary>
        internal AverageConditionalFormattingRule()
        {
        }
        
        /// <summary>
        /// When createCommonRule is false, no adapter is assigned here and _common keeps whatever
        /// the base construction left. Every property getter below reads _common.
        /// </summary>
        internal AverageConditionalFormattingRule(bool createCommonRule)
        {
            if (createCommonRule)
            {
                _common = CreateClassicCfRule();
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AverageConditionalFormattingRule"/> class with attribute specification.
        /// </summary>
        /// <param name="isAbove">if set to <c>true</c> [is above].</param>
        /// <param name="isIncludedEquals">if set to <c>true</c> [is included equals].</param>
        public AverageConditionalFormattingRule(bool isAbove, bool isIncludedEquals) : this()
        {
            // The setters run with _isInSettingProperty raised by one and restored afterwards.
            // Each setter still compares against the current adapter value and raises
            // OnPropertyChanged only on a change.
            _isInSettingProperty++;

            IsAbove = isAbove;
            IsIncludeEquals = isIncludedEquals;
            _isInSettingProperty--;

        }

        /// <summary>
        /// Copy from another.
        /// </summary>
        /// <param name="original">original object.</param>
        private AverageConditionalFormattingRule(AverageConditionalFormattingRule original) : base(original)
        {
            // base(original) runs first, then the three values are copied through the setters.
            // StandardDeviation therefore passes through the 0 to 3 range check again.
            _isInSettingProperty++;

            IsAbove = original.IsAbove;
            IsIncludeEquals = original.IsIncludeEquals;
            StandardDeviation = original.StandardDeviation;
            _isInSettingProperty--;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AverageConditionalFormattingRule" /> class with serialized data. And initialize all properties using deserialization.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> data.</param>
        /// <param name="context">The context.</param>
        protected AverageConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int archiveVersion = info.GetInt32("AverageConditionalFormattingRuleSaveVersion");

            _isInSettingProperty++;
            IsAbove = info.GetBoolean("IsAbove");
            IsIncludeEquals = info.GetBoolean("IsIncludeEquals");
            // StandardDeviation goes through its setter, so a stored value outside 0 to 3 throws
            // ArgumentOutOfRangeException during deserialization.
            StandardDeviation = info.GetInt32("StandardDeviation");
            _isInSettingProperty--;

        }


        /// <summary>
        /// Serializes this object to the specified serialization info object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> data.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then this type's version and its three settings, under
            // the same keys the serialization constructor reads.
            base.GetObjectData(info, context);
            info.AddValue("AverageConditionalFormattingRuleSaveVersion", ArchiveVersion);
            info.AddValue("IsAbove", IsAbove);
            info.AddValue("IsIncludeEquals", IsIncludeEquals);
            info.AddValue("StandardDeviation", StandardDeviation);
        }


        #endregion //ctor

        #region implementations


        #endregion//implementations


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
             // Accepts every cell value. Its only effect is setting CustomRuleUseLogicCommon to
             // true on each call.
             CustomRuleUseLogicCommon = true;
             return true;
         }

        #endregion //internal

        #region property

        /// <summary>
        /// Gets or sets a value that indicates whether the conditional format should select the values above the standard deviation limit (<b>true</b>) or below the standard deviation limit (<b>false</b>).
        /// </summary>
        /// <value><c>true</c> if this instance is above; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsAbove
        {
            get
            {
                // No backing field: the flag lives in the shared adapter as AboveAverage.
                return _common.AboveAverage;
            }
            set
            {
                var old = IsAbove;
                // Because equal values are skipped, assigning the current value raises no property
                // change.
                if (old != value)
                {
                    _common.AboveAverage = value;
                    OnPropertyChanged("IsAbove");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the conditional format should select the values that are equal to the standard deviation limit (<b>true</b>) or exceed the standard deviation limit (<b>false</b>).
        /// </summary>
        /// <value><c>true</c> if this instance is include equals; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsIncludeEquals
        {
            get
            {
                // Stored in the adapter as EqualsIncluded.
                return _common.EqualsIncluded;
            }
            set
            {
                var old = IsIncludeEquals;
                if (old != value)
                {
                    _common.EqualsIncluded = value;
                    OnPropertyChanged("IsIncludeEquals");
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of standard deviations above or below the average that should be highlighted.
        /// </summary>
        /// <value>The standard deviation.</value>
        /// <exception cref="ArgumentOutOfRangeException">The value is less than 0 or greater than 3.</exception>
        [DefaultValue(0)]
        public int StandardDeviation
        {
            get
            {
                return _common.StdDev;
            }
            set
            {
                var old = StandardDeviation;
                if (old!= value)
                {
                    // The range check runs only when the value differs, so assigning the current
                    // value never throws. Example: with 2 stored, assigning 4 or -1 throws and
                    // leaves 2 in place.
                    if (value < 0 || value > 3)
                    {
                        throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("AverageConditionalFormattingRule.StandardDeviation.Exception"));
                    }
                    _common.StdDev = value;

                    OnPropertyChanged("StandardDeviation");
                }
            }
        }
        #endregion //property

        #region internal
        internal override void WriteXmlAttributes(XmlTextWriter xw)
        {
            // Encodes both flags in one attribute: above with equals gives ">=", above only gives
            // ">", below with equals gives "<=", and below only gives "<".
            xw.WriteAttributeString("avgType", IsAbove ? (IsIncludeEquals ? ">=" : ">") : (IsIncludeEquals ? "<=" : "<"));
            // A deviation of 0 is left out. On reading, a missing stdDev leaves the property at
            // its current value.
            if (StandardDeviation != 0)
            {
                // Invariant formatting keeps the digits independent of the current culture.
                xw.WriteAttributeString("stdDev", StandardDeviation.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            }
            // This type's attributes are written before the base class's attributes.
            base.WriteXmlAttributes(xw);
        }


        internal override void ReadXmlAttributes(XmlNodeReader xr)
        {
            // Called once per attribute. Names not handled here go to the base class.
            switch (xr.Name)
            {
                case "avgType":
                    string value = xr.Value;
                    switch (value)
                    {
                        // ">" and "<" set only IsAbove and leave IsIncludeEquals at its current
                        // value. An unrecognized avgType changes nothing.
                        case ">":
                            IsAbove = true;
                            break;
                        case ">=":
                            IsAbove = true;
                            IsIncludeEquals = true;
                            break;
                        case "<=":
                            IsAbove = false;
                            IsIncludeEquals = true;
                            break;
                        case "<":
                            IsAbove = false;
                            break;
                    }
                    break;

                 case "stdDev":
                    // int.Parse throws FormatException for non-integer text, and the setter throws
                    // for values outside 0 to 3.
                    StandardDeviation = int.Parse(xr.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                    break;

                default:
                    base.ReadXmlAttributes(xr);
                    break;
            }
        }

        /// <summary>
        /// Requests the range's max, min and average data; ValuesRequires below declines the value
        /// list.
        /// </summary>
        internal override bool MaxMinAverageRequires
        {
            get
            {
                return true;
            }
        }

        internal override bool ValuesRequires
        {
            get
            {
                return false;
            }
        }
        #endregion //internal

        #region interface
        object ICloneable.Clone()
        {
            // The private copy constructor carries over the base state and all three settings.
            return new AverageConditionalFormattingRule(this);
        }

        /// <summary>
        /// Picks a localized display name. IsIncludeEquals matters only when StandardDeviation is
        /// 0; for 1, 2 and 3, only IsAbove chooses the text. Example: StandardDeviation 2 with
        /// IsAbove false gives the TwoStdDevBelowString text.
        /// </summary>
        string INamedItem.ItemName
        {
            get
            {
                string rstult = string.Empty;
                // A negative deviation yields the plain above-average text, whatever the flags
                // are.
                if (StandardDeviation < 0)
                {
                    rstult = LocalizedText.Localize("AverageConditionalFormattingRule.AboveName");
                }
                else
                {
                    switch (StandardDeviation)
                    {
                        case 0:
                            if (IsAbove)
                            {
                                if (IsIncludeEquals)
                                {
                                    rstult = LocalizedText.Localize("AverageConditionalFormattingRule.AboveEqualName");
                                }
                                else
                                {
                                    rstult = LocalizedText.Localize("AverageConditionalFormattingRule.AboveName");
                                }
                            }
                            else
                            {
                                if (IsIncludeEquals)
                                {
                                    rstult = LocalizedText.Localize("AverageConditionalFormattingRule.BelowEqualName");
                                }
                                else
                                {
                                    rstult = LocalizedText.Localize("AverageConditionalFormattingRule.BelowName");
                                }
                            }
                            break;

                        case 1:
                            if (IsAbove)
                            {
                                rstult = LocalizedText.Localize("AverageConditionalFormattingRule.OneStdDevAboveString");
                            }
                            else
                            {
                                rstult = LocalizedText.Localize("AverageConditionalFormattingRule.OneStdDevBelowString");
                            }
                            break;

                        case 2:
                            if (IsAbove)
                            {
                                rstult = LocalizedText.Localize("AverageConditionalFormattingRule.TwoStdDevAboveString");
                            }
                            else
                            {
                                rstult = LocalizedText.Localize("AverageConditionalFormattingRule.TwoStdDevBelowString");
                            }
                            break;

                        // Any value above 2 shares the three-deviation text.
                        case 3:
                        default:
                            if (IsAbove)
                            {
                                rstult = LocalizedText.Localize("AverageConditionalFormattingRule.ThreeStdDevAboveString");
                            }
                            else
                            {
                                rstult = LocalizedText.Localize("AverageConditionalFormattingRule.ThreeStdDevBelowString");
                            }
                            break;
                    }
                }
                return rstult;
            }
        }

        /// <summary>
        /// The interface members forward to the internal overrides, so they report true for
        /// max/min/average and false for values.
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
            //do nothing
        }

        #endregion

        internal override bool AllowsMultipleRanges() {  return true; }

        /// <summary>
        /// Compares the exact type, so a subclass of this rule reports false.
        /// </summary>
        internal override bool IsExactRuleType() { return GetType() == typeof(AverageConditionalFormattingRule); }


        internal override ClassicCfRuleAdapter CreateClassicRule()
        {
            // The adapter made by the base is switched to the above/below rule type, which
            // ClassicRuleType also reports.
            var result = base.CreateClassicRule();
            result.SetRuleType(ClassicCfRuleType.AboveBelow);
            return result;
        }

        internal override ClassicCfRuleType ClassicRuleType { get { return ClassicCfRuleType.AboveBelow; } }

        #region behavior

        /// <summary>
        /// Lets the designer recreate the rule through the public (bool, bool) constructor.
        /// </summary>
        private class AverageRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    var target = (AverageConditionalFormattingRule)value;
                    // Only IsAbove and IsIncludeEquals go into the constructor call; both are
                    // hidden from designer serialization. Passing false marks the descriptor
                    // incomplete, so StandardDeviation, which is not hidden, can be written as a
                    // separate property.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(target.GetType().GetConstructor(new Type[] {typeof(bool), typeof(bool) }), new object[]{target.IsAbove, target.IsIncludeEquals}, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion // behavior
    }
}
