using GrapeCity.Spreadsheet;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents an <see cref="ErrorConditionalFormattingRule"/> whicle checks for cell value type and appearance matches it or not.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ErrorRuleConverter))]
    public class ErrorConditionalFormattingRule: HighlightConditionalFormattingRule, ICloneable, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        /// <summary>
        /// Read back by the deserializing constructor but not yet used to pick a layout.
        /// </summary>
        private const int ArchiveVersion = 0;

        #region ctor
        /// <summary>
        /// Whether a cell is an error depends on that cell alone, so no range-wide invalidation is
        /// requested.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded { get { return false; } }

        internal ErrorConditionalFormattingRule()
        {
            // The counter brackets the default assignment of true, which matches the DefaultValue
            // attribute.
            _isInSettingProperty++;
            IsError = true;
            _isInSettingProperty--;
        }

        /// <summary>
        /// With createCommonRule false, _common stays unassigned and IsError is not applied.
        /// </summary>
        internal ErrorConditionalFormattingRule(bool isError, bool createCommonRule)
        {
            if (createCommonRule)
            {
                _common = CreateClassicCfRule();
                _isInSettingProperty++;
                IsError = isError;
                _isInSettingProperty--;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorConditionalFormattingRule"/> class. And the conditional format will highlight cells based upon whether the value is an error or contains no error value.
        /// </summary>
        /// <param name="isError">if set to <c>true</c> [is error].</param>
        public ErrorConditionalFormattingRule(bool isError) 
        {
            _isInSettingProperty++;
            IsError = isError;
            _isInSettingProperty--;
        }

        /// <summary>
        /// Copy from another.
        /// </summary>
        /// <param name="original">original object.</param>
        private ErrorConditionalFormattingRule(ErrorConditionalFormattingRule original) : base(original)
        {
            _isInSettingProperty++;
            IsError = original.IsError;
            _isInSettingProperty--;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorConditionalFormattingRule"/> class with serialized data. And initialize all properties using deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ErrorConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int archiveVersion = info.GetInt32("ErrorConditionalFormattingRuleSaveVersion");
            _isInSettingProperty++;
            IsError = info.GetBoolean("IsError");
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
            info.AddValue("ErrorConditionalFormattingRuleSaveVersion", ArchiveVersion);
            info.AddValue("IsError", IsError);
        }
        #endregion ctor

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
             // Every value passes the per-cell check; the flag hands evaluation to the common rule
             // logic.
             CustomRuleUseLogicCommon = true;
             return true;
         }

        #endregion //internal
        #region Property

        /// <summary>
        /// Gets or sets a value indicating whether the conditional format should highlight cells containing error values (<b>true</b>) or contains no error value (<b>false</b>).
        /// </summary>
        /// <value><c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsError
        {
            get
            {
                // Derived from the rule type. Anything other than ErrorValues reads as false.
                return _common.RuleType == ClassicCfRuleType.ErrorValues;
            }
            set
            {
                var old = IsError;
                if (old != value)
                {
                    // The type is the only storage for this setting, so switching it also changes
                    // how the common rule evaluates cells.
                    _common.SetRuleType(value ? ClassicCfRuleType.ErrorValues : ClassicCfRuleType.NoErrorValues );
                    OnPropertyChanged("IsError");
                }
            }
        }

        #endregion//Property

        #region Internal
        internal override void WriteXmlAttributes(XmlTextWriter xw)
        {
            // True is the default and is omitted; only the non-default false value is written.
            if (!IsError)
            {
                xw.WriteAttributeString("isError", bool.FalseString);
            }

            base.WriteXmlAttributes(xw);
        }

        internal override void ReadXmlAttributes(XmlNodeReader xr)
        {
            switch (xr.Name)
            {
                case "isError":
                    // bool.Parse throws on anything other than true or false text, ignoring case.
                    IsError = bool.Parse(xr.Value);
                    break;

                default:
                    base.ReadXmlAttributes(xr);
                    break;
            }
        }


        #endregion // Internal

        #region Interface
        object ICloneable.Clone()
        {
            return new ErrorConditionalFormattingRule(this);
        }

        string INamedItem.ItemName
        {
            get
            {
                if (IsError)
                {
                    return LocalizedText.Localize("ErrorConditionalFormattingRule.ErrorName");
                }
                else
                {
                    return LocalizedText.Localize("ErrorConditionalFormattingRule.NotErrorName");
                }
            }
        }
        #endregion//InterFace

        internal override bool AllowsMultipleRanges() { return true; }

        internal override bool IsExactRuleType() { return GetType() == typeof(ErrorConditionalFormattingRule); }

        internal override ClassicCfRuleType ClassicRuleType { get { return ClassicCfRuleType.ErrorValues; } }

        internal override ClassicCfRuleAdapter CreateClassicRule()
        {
            var result = base.CreateClassicRule();
            // A newly created classic rule starts as NoErrorValues, while ClassicRuleType reports
            // ErrorValues. Constructors then set the type through IsError.
            result.SetRuleType(ClassicCfRuleType.NoErrorValues);
            return result;
        }

        #region behavior

        private class ErrorRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    var target = (ErrorConditionalFormattingRule)value;
                    // The designer emits the public one-argument constructor with IsError, since
                    // that property is hidden from property serialization.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(target.GetType().GetConstructor(new Type[] {typeof(bool)}), new object[]{target.IsError}, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion //behavior

    }
}
