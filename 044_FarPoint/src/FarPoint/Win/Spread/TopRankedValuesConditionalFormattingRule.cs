/*
 * Defines a highlight rule that picks the highest or lowest N values, or N percent, of a range,
 * and defaults to the top 10. IsDescending, Rank and IsPercent all live in the shared _common
 * adapter. Rank and IsPercent are checked against each other, so the order in which they are set
 * matters. The check is skipped while _loadingData is positive, as during deserialization. The
 * settings go through binary serialization, XML attributes that leave out defaults, cloning, and a
 * designer InstanceDescriptor built from the parameterless constructor.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a top ranked values <see cref="IConditionalFormattingRule"/>.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(TopRankedValuesRuleConverter))]
    public class TopRankedValuesConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IConditionalFormattingDataRule, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {

        #region variables

        /// <summary>
        /// Written under the TopRankedValuesConditionalFormattingRuleSaveVersion key, which the
        /// deserializing constructor requires.
        /// </summary>
        private const int ArchiveVersion = 0;

        #endregion //variables

        #region ctor

        /// <summary>
        /// Always asks for the cell range to be invalidated.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded { get { return true; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="TopRankedValuesConditionalFormattingRule"/> class.
        /// </summary>
        public TopRankedValuesConditionalFormattingRule()
        {
            // The defaults are applied through the setters. A Rank of 10 passes the non-percent
            // check, since IsPercent is read from the adapter at that moment.
            _isInSettingProperty++;

            IsDescending = true;
            Rank = 10;
            _isInSettingProperty--;
        }

        /// <summary>
        /// Without createCommonRule, neither the adapter nor the defaults are set here.
        /// </summary>
        internal TopRankedValuesConditionalFormattingRule(bool createCommonRule)
        {
            if (createCommonRule)
            {
                _common = CreateClassicCfRule();

                _isInSettingProperty++;

                IsDescending = true;
                Rank = 10;
                _isInSettingProperty--;
            }
        }

        private TopRankedValuesConditionalFormattingRule(TopRankedValuesConditionalFormattingRule original) : base(original)
        {
            _isInSettingProperty++;

            // Rank is copied before IsPercent. The rank is checked against this instance's
            // IsPercent at that moment, and IsPercent is then checked against the copied rank.
            IsDescending = original.IsDescending;
            Rank = original.Rank;
            IsPercent = original.IsPercent;

            _isInSettingProperty--;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TopRankedValuesConditionalFormattingRule"/> class with serialized data.And initialize all properties using deserialization. 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected TopRankedValuesConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int archiveVersion = info.GetInt32("TopRankedValuesConditionalFormattingRuleSaveVersion");
            _isInSettingProperty++;
            // _loadingData is raised so that the Rank and IsPercent setters skip their range
            // checks. Stored values are accepted as they are, in any read order.
            _loadingData++;
            IsDescending = info.GetBoolean("IsDescending");
            IsPercent = info.GetBoolean("IsPercent");
            Rank = info.GetInt32("Rank");
            _isInSettingProperty--;
            _loadingData--;
        }

        /// <summary>
        /// Serializes this object to the specified serialization info object.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TopRankedValuesConditionalFormattingRuleSaveVersion", ArchiveVersion);
            info.AddValue("IsDescending", IsDescending);
            info.AddValue("IsPercent", IsPercent);
            info.AddValue("Rank", Rank);
        }

        #endregion //ctor

        #region implementations

        /// <summary>
        /// Gets a value that indicates whether the specified value is valid for the conditional format.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value to validate.</param>
        /// <returns></returns>
        protected override bool IsValid(int row, int column, object value)
        {
            CustomRuleUseLogicCommon = true;
            return true;
        }

            #endregion

        #region Property

        /// <summary>
        /// Gets or sets a value that indicates whether the conditional format should select the highest (<b>true</b>) or lowest (<b>false</b>) values.
        /// </summary>
        /// <value><c>true</c> if this instance is descending; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        public bool IsDescending
        {
            get
            {
                // The adapter stores the opposite sense as Bottom, so true here means the highest
                // values.
                return !_common.Bottom;
            }
            set
            {
                var old = IsDescending;
                if (old != value)
                {
                    _common.Bottom = !value;
                    OnPropertyChanged("IsDescending");
                }
            }
        }

        /// <summary>
        /// Gets or sets the rank.
        /// </summary>
        /// <value>The rank.</value>
        [DefaultValue(10)]
        public int Rank
        {
            get
            {
                return _common.Rank;
            }
            set
            {
                var old = Rank;
                if (old != value)
                {
                    // The new rank is checked against the current IsPercent unless data is
                    // loading.
                    if (_loadingData <= 0)
                    {
                        ThrowExceptionIfNecessary(IsPercent, value);
                    }
                    _common.Rank = value;

                    OnPropertyChanged("Rank");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rank is a percentage.
        /// </summary>
        /// <value><c>true</c> if this instance is percent; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public bool IsPercent
        {
            get
            {
                return _common.IsPercent;
            }
            set
            {
                var old = IsPercent;
                if (old != value)
                {
                    // A new IsPercent is checked against the current Rank. Switching to percent
                    // while Rank is 500 throws, so set Rank to 50 first and then IsPercent; going
                    // the other way, clear IsPercent before raising Rank above 100.
                    if (_loadingData <= 0)
                    {
                        ThrowExceptionIfNecessary(value, Rank);
                    }
                    _common.IsPercent = value;

                    OnPropertyChanged("IsPercent");
                }
            }
        }

        #endregion // Property

        #region privatemethod

        /// <summary>
        /// Valid ranks are 1 to 100 as a percent and 1 to 1000 as a count. Examples: percent 100
        /// passes and 0 or 101 throws; count 1000 passes and 1001 throws.
        /// </summary>
        private void ThrowExceptionIfNecessary(bool isPercent, int rank)
        {
            if ((isPercent && (0 >= rank || rank > 100)) || (!isPercent && (0 >= rank || rank > 1000)))
            {
                string msg = isPercent ? SpreadResources.Strings.GetString("TopRankedValuesConditionalFormattingRule.InvalidVelueMessagePercent") : SpreadResources.Strings.GetString("TopRankedValuesConditionalFormattingRule.InvalidVelueMessage");
                // The parameter name is empty; the message is the localized text for the percent
                // or count case.
                throw new ArgumentOutOfRangeException(string.Empty, msg);
            }
        }

        #endregion //privatemethod

        #region internal

        internal override void WriteXmlAttributes(XmlTextWriter xw)
        {
            // Each attribute is written only when it differs from its default of true, 10 and
            // false.
            if (!IsDescending)
            {
                xw.WriteAttributeString("isDescending", bool.FalseString);
            }

            // rank is written before isPercent. When both are read back into a new rule, the rank
            // is first checked as a count, and a valid percent rank of 1 to 100 passes both
            // checks.
            if (Rank != 10)
            {
                xw.WriteAttributeString("rank", Rank.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            }

            if (IsPercent)
            {
                xw.WriteAttributeString("isPercent", bool.TrueString);
            }

            base.WriteXmlAttributes(xw);
        }

        internal override void ReadXmlAttributes(XmlNodeReader xr)
        {
            // Attributes are applied one at a time through the setters, so the range checks run
            // unless _loadingData is positive.
            switch (xr.Name)
            {
                case "isDescending":
                    IsDescending = bool.Parse(xr.Value);
                    break;

                case "rank":
                    Rank = int.Parse(xr.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                    break;

                case "isPercent":
                    IsPercent = bool.Parse(xr.Value);
                    break;

                default:
                    base.ReadXmlAttributes(xr);
                    break;
            }
        }

        /// <summary>
        /// Mirrors ValuesRequires, so both flags switch together.
        /// </summary>
        internal override bool MaxMinAverageRequires
        {
            get
            {
                return ValuesRequires;
            }
        }

        internal override bool ValuesRequires
        {
            get
            {
                // False only when the rank is exactly 100 percent. Any count rank, or any other
                // percent, gives true. Example: IsPercent true with Rank 50 gives true.
                return !IsPercent || !(Rank == 100);
            }
        }

        #endregion //internal

        #region interface
        object ICloneable.Clone()
        {
            return new TopRankedValuesConditionalFormattingRule(this);
        }

        /// <summary>
        /// Example: IsDescending false, Rank 5 and IsPercent true give the localized bottom text
        /// followed by " 5%". Rank.ToString() uses the current culture.
        /// </summary>
        string INamedItem.ItemName
        {
            get
            {
                string top;
                if (!IsDescending)
                {
                    top = LocalizedText.Localize("TopRankedValuesConditionalFormattingRule.BottomName");
                }
                else
                {
                    top = LocalizedText.Localize("TopRankedValuesConditionalFormattingRule.TopName");
                }
                string percent = IsPercent ? "%" : string.Empty;
                return top + " " + Rank.ToString() + percent;
            }
        }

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

        /// <summary>
        /// Compares the exact type, so a subclass of this rule reports false.
        /// </summary>
        internal override bool IsExactRuleType() { return GetType() == typeof(TopRankedValuesConditionalFormattingRule); }

        #region behavior

        private class TopRankedValuesRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    var target = (TopRankedValuesConditionalFormattingRule)value;
                    // Uses the parameterless constructor with no arguments. The incomplete flag
                    // leaves IsDescending, Rank and IsPercent, none of them hidden, to be written
                    // as properties.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(target.GetType().GetConstructor(new Type[0]), new object[0], false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion // behavio


        /// <summary>
        /// Reports the TopRange classic rule type.
        /// </summary>
        internal override ClassicCfRuleType ClassicRuleType { get { return ClassicCfRuleType.TopRange; } }
    }

}
