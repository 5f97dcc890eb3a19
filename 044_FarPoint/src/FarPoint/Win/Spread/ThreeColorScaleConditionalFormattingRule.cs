/*
 * Gives a color scale exactly three stops: minimum, middle and maximum. The middle stop lives in
 * the underlying color scale rule at position 1 rather than in the inherited mid value list.
 * Returning true from IsWrapperRequired makes the inherited copy, load and save code skip that
 * list, so this type saves MidValue itself and writes MidValuesCount as 0, and loading accepts
 * either a MidValues[0] entry or a MidValue entry. Formula access is fixed at three slots (min 0,
 * max 1, mid 2) through overrides of GetValueAt and SetFormula, while GetColorValues lists the
 * stops as min, mid, max. XML save and load add one MidValue element, and a designer converter
 * rebuilds the rule through the three-value constructor.
 */
using System;
using System.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Model;
using System.Reflection;
using System.Xml;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.Globalization;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    ///<include file='Doc/ThreeColorScaleConditionalFormattingRuleClass.xml' path = 'ThreeColorScaleConditionalFormattingRule/doc/class/*'/>
    [Serializable]
    [TypeConverter(typeof(ThreeColorScaleConverter))]
    ///<exclude/>
    [EditorBrowsable(EditorBrowsableState.Always)]
    public class ThreeColorScaleConditionalFormattingRule : MultiColorScaleConditionalFormattingRule, ICloneable, INamedItem, IFormulaAccessor
    {
        #region Save version

        /// <summary>
        /// Saved under its own key after the inherited data; the loading constructor reads the same
        /// key back.
        /// </summary>
        const int ThreeColorScaleConditionalFormattingRuleSaveVersion = 0;

        #endregion Save version

        #region Constructor

        /// <summary>
        /// Initializes a <see cref="FarPoint.Win.Spread.ThreeColorScaleConditionalFormattingRule"/> class that is bound to a null cell.
        /// </summary>
        /// <param name="suppressCustomName">Sets a value indicate whether CustomName should be generated automatically or not.</param>
        public ThreeColorScaleConditionalFormattingRule(bool suppressCustomName)
            : this(Color.FromArgb(0xF8, 0x69, 0x6B), Color.FromArgb(0xFF, 0xEB, 0x84), Color.FromArgb(0x63, 0xBE, 0x7B), suppressCustomName)
        {
        }

        /// <summary>
        /// MDCFRule is assigned here only when createCfRule is true; MidValue reads and writes its
        /// stop through that object cast to ColorScaleCfRule.
        /// </summary>
        internal ThreeColorScaleConditionalFormattingRule(bool specifyNullKey, bool createCfRule)
        {
            if (createCfRule)
            {
                MDCFRule = CreateCfRule();
            }
        }

        /// <summary>
        /// Initializes a <see cref="FarPoint.Win.Spread.ThreeColorScaleConditionalFormattingRule"/> class that is bound to a null cell.
        /// </summary>
        public ThreeColorScaleConditionalFormattingRule()
            : this(false)
        {
        }

        ///<include file='Doc/ThreeColorScaleConditionalFormattingRuleMethod.xml' path='ThreeColorScaleConditionalFormattingRule/doc/method[@name="constructor4"]/*'/>
        public ThreeColorScaleConditionalFormattingRule(Color minColor, Color midColor, Color maxColor, bool suppressCustomName)
            : base(minColor, maxColor, suppressCustomName)
        {
            // The middle stop defaults to the 50th percentile of the range, with the given color.
            MidValue = new ConditionalFormattingColorValue(midColor, 50, ConditionalFormattingValueType.Percentile);
        }

        ///<include file='Doc/ThreeColorScaleConditionalFormattingRuleMethod.xml' path='ThreeColorScaleConditionalFormattingRule/doc/method[@name="constructor3"]/*'/>
        public ThreeColorScaleConditionalFormattingRule(Color minColor, Color midColor, Color maxColor)
            : this(minColor, midColor, maxColor, false)
        {
        }

        ///<include file='Doc/ThreeColorScaleConditionalFormattingRuleMethod.xml' path='ThreeColorScaleConditionalFormattingRule/doc/method[@name="constructor2"]/*'/>
        public ThreeColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue midValue, ConditionalFormattingColorValue maxValue, bool suppressCustomName)
            : base(minValue, maxValue, suppressCustomName)
        {
            // Goes through the MidValue setter, so a middle value whose type IsMidValueValid
            // rejects throws here.
            MidValue = midValue;
        }

        ///<include file='Doc/ThreeColorScaleConditionalFormattingRuleMethod.xml' path='ThreeColorScaleConditionalFormattingRule/doc/method[@name="constructor1"]/*'/>
        public ThreeColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue midValue, ConditionalFormattingColorValue maxValue)
            : this(minValue, midValue, maxValue, false)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        internal ThreeColorScaleConditionalFormattingRule(ThreeColorScaleConditionalFormattingRule rule)
            : base(rule)
        {
            // The middle stop is copied through the setter into the new instance's underlying
            // rule, because the base copy constructor skips the mid list for wrapper rules.
            MidValue = rule.MidValue;
        }

        /// <summary>
        /// Load.
        /// </summary>
        protected ThreeColorScaleConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Handles both save layouts. A positive MidValuesCount means the middle stop was saved
            // as MidValues[0], while GetObjectData below writes a count of 0 and a separate
            // MidValue entry.
            int midValuesCount = info.GetInt32("MidValuesCount");
            if ((midValuesCount > 0))
            {
                ConditionalFormattingColorValue tempValue = (ConditionalFormattingColorValue)info.GetValue(string.Format("MidValues[{0}]", 0), typeof(ConditionalFormattingColorValue));
                MidValue = tempValue;
            }
            else
            {
                MidValue = (ConditionalFormattingColorValue)info.GetValue("MidValue", typeof(ConditionalFormattingColorValue));
            }
            int saveVersion = info.GetInt32("ThreeColorScaleConditionalFormattingRuleSaveVersion");
        }

        #endregion Constructor

        #region Method

        ///<exclude/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call adds no mid list because IsWrapperRequired is true. The count is
            // therefore written as 0 here and the middle stop goes under MidValue, as slot 2 in
            // R1C1 style, so the loading constructor takes its MidValue branch.
            base.GetObjectData(info, context);
            info.AddValue("MidValuesCount", 0);
            info.AddValue("MidValue", ApplyReferenceStyle(MidValue, 2, ReferenceStyle.R1C1));
            info.AddValue("ThreeColorScaleConditionalFormattingRuleSaveVersion", ThreeColorScaleConditionalFormattingRuleSaveVersion);
        }

        #endregion Method

        #region Property

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        ///<include file='Doc/ThreeColorScaleConditionalFormattingRuleProperty.xml' path='ThreeColorScaleConditionalFormattingRule/doc/property[@name="MaxValue"]/*'/>
        [DefaultValue(typeof(ConditionalFormattingColorValue), "Max, [99, 190, 123]")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConditionalFormattingColorValue MaxValue
        {
            // Overridden to attach a designer default and hide the value from designer code
            // serialization; the stored value still comes from the base, as for MinValue below.
            get { return base.MaxValue; }
            set { base.MaxValue = value; }
        }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        ///<include file='Doc/ThreeColorScaleConditionalFormattingRuleProperty.xml' path='ThreeColorScaleConditionalFormattingRule/doc/property[@name="MinValue"]/*'/>
        [DefaultValue(typeof(ConditionalFormattingColorValue), "Min, [248, 105, 107]")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConditionalFormattingColorValue MinValue
        {
            get { return base.MinValue; }
            set { base.MinValue = value; }
        }

        /// <summary>
        /// Gets or sets the middle value.
        /// </summary>
        ///<include file='Doc/ThreeColorScaleConditionalFormattingRuleProperty.xml' path='ThreeColorScaleConditionalFormattingRule/doc/property[@name="MidValue"]/*'/>
        [DefaultValue(typeof(ConditionalFormattingColorValue), "50%p, [255, 235, 132]")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConditionalFormattingColorValue MidValue
        {
            get
            {
                // The middle stop is position 1 of the underlying scale rule's values and colors.
                ColorScaleCfRule scaleRule = MDCFRule as ColorScaleCfRule;
                ConditionalFormattingValue cfValue;
                // When attached, the stored value is converted relative to the top-left cell of
                // the formatting's ranges in its worksheet; when detached, no worksheet is given
                // and row and column are -1.
                if (IsAttachedToWorksheet)
                {
                    GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.FindTopLeft(ConditionalFormatting, out var topRow, out var leftColumn);
                    cfValue = ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)scaleRule).GetValue(1), scaleRule.GetWorksheet(), topRow, leftColumn);
                }
                else
                {
                    cfValue = ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)scaleRule).GetValue(1), null, -1, -1);
                }
                // A value the bridge cannot convert yields null instead of a stop.
                if (cfValue == null)
                {
                    return null;
                }

                // Attached rules resolve the color against the worksheet's workbook, and detached
                // ones convert with no workbook. A new object is built on each read, so changes to
                // it reach the rule only through the setter.
                return new ConditionalFormattingColorValue(IsAttachedToWorksheet ? scaleRule.GetColor(1).ToDrawingColor(scaleRule.GetWorksheet()?.Workbook) : scaleRule.GetColor(1).ToGdiColor(null), cfValue.Value, cfValue.Type, false);
            }

            set
            {
                // Compares with the current stop and does nothing when they are equal. Otherwise
                // validation runs before any write, so a rejected value leaves the old stop
                // intact.
                ConditionalFormattingColorValue midColor = MidValue;
                if (midColor != value)
                {
                    if (!IsMidValueValid(value))
                    {
                        throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormatting.ColorScaleRule.MidValue"));
                    }

                    var scaleRule = MDCFRule as ColorScaleCfRule;
                    // The color is written first, then the value at the same position, converted
                    // relative to the top-left cell when attached, as in the getter.
                    scaleRule.SetColor(1, value.Color.ToColorData());
                    if (IsAttachedToWorksheet)
                    {
                        GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.FindTopLeft(ConditionalFormatting, out var topRow, out var leftColumn);
                        ((CfRule)scaleRule).SetValue(1, ConditionalFormatBridge.ToCfValue(value, scaleRule.GetWorksheet(), topRow, leftColumn));
                    }
                    else
                    {
                        ((CfRule)scaleRule).SetValue(1, ConditionalFormatBridge.ToCfValue(value, null, -1, -1));
                    }
                }
            }
        }

        #endregion Property

        #region ICloneable Members

        /// <summary>
        /// Uses this type's copy constructor, so the clone carries its own middle stop in its own
        /// underlying rule.
        /// </summary>
        object ICloneable.Clone()
        {
            return new ThreeColorScaleConditionalFormattingRule(this);
        }

        #endregion ICloneable Members

        /// <summary>
        /// The display name comes from localized text for this rule type.
        /// </summary>
        string INamedItem.ItemName
        {
            get { return LocalizedText.Localize("ThreeColorScaleConditionalFormattingRule.Name"); }
        }

        /// <summary>
        /// Sealed as true, which makes the inherited copy, load and binary save paths skip
        /// MidValueList for this type and its subclasses.
        /// </summary>
        internal sealed override bool IsWrapperRequired()
        {
            return true;
        }

        /// <summary>
        /// Lists the stops in visual order min, mid, max, unlike the formula slot order min, max,
        /// mid.
        /// </summary>
        internal sealed override FarPoint.Win.Spread.ConditionalFormattingColorValue[] GetColorValues()
        {
            return new ConditionalFormattingColorValue[] {
                MinValue, MidValue, MaxValue
            };
        }

        /// <summary>
        /// Re-implemented as 3 so the count no longer depends on the mid list's size. The inherited
        /// explicit GetFormula reads this count and, through the virtual GetValueAt, this class's
        /// slot mapping.
        /// </summary>
        int IFormulaAccessor.FormulaCount
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Follows the same rule as the inherited version, except that slot 2 writes through the
        /// MidValue setter. For example, SetFormula(2, text) replaces the middle stop with a value
        /// keeping its color; indexes 3 and above fail the range check.
        /// </summary>
        internal override void SetFormula(int index, string value)
        {
            if (index < 0 || index >= ((IFormulaAccessor)this).FormulaCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            ConditionalFormattingColorValue cfValue = GetValueAt(index);
            string existingFormula = GetFormula(cfValue);
            if (existingFormula != value)
            {
                ConditionalFormattingColorValue newValue = new ConditionalFormattingColorValue(cfValue.Color, value, IsFormula(cfValue.Type) ? cfValue.Type : ConditionalFormattingValueType.Formula);
                switch (index)
                {
                    case 0:
                        MinValue = newValue;
                        break;
                    case 1:
                        MaxValue = newValue;
                        break;
                    default:
                        MidValue = newValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Slot 0 is the minimum, 1 the maximum, and anything else the middle stop; callers
        /// range-check against the count of 3 first.
        /// </summary>
        internal override ConditionalFormattingColorValue GetValueAt(int index)
        {
            switch (index)
            {
                case 0:
                    return MinValue;
                case 1:
                    return MaxValue;
                default:
                    return MidValue;
            }
        }

        // serialization

        internal override void WriteXmlColorValues(XmlTextWriter writer)
        {
            // The base writes min and max and skips its MidValues element for this type, so the
            // middle stop is added here as one MidValue element, in slot 2 with R1C1 style.
            base.WriteXmlColorValues(writer);
            Assembly assembly = Assembly.GetExecutingAssembly();
            Serializer.SerializeObject(ApplyReferenceStyle(MidValue, 2, ReferenceStyle.R1C1), "MidValue", writer, assembly);
        }

        /// <summary>
        /// Reads a MidValue element through the setter, so the value is validated as it loads;
        /// every other element goes to the inherited reader.
        /// </summary>
        internal override void ReadXmlColorValue(XmlNodeReader reader)
        {
            string elemName = reader.Name;
            if (string.Equals(elemName, "MidValue"))
            {
                MidValue = (ConditionalFormattingColorValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingColorValue));
            }
            else
            {
                base.ReadXmlColorValue(reader);
            }
        }

        /// <summary>
        /// Lets designers emit code for the rule as a call to the three-value constructor.
        /// </summary>
        private class ThreeColorScaleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // Arguments follow the constructor's min, mid, max parameter order. Passing
                    // false marks the descriptor as not complete, so further property settings may
                    // follow the call.
                    ThreeColorScaleConditionalFormattingRule rule = (ThreeColorScaleConditionalFormattingRule)value;
                    Type t = typeof(ConditionalFormattingColorValue);
                    ConstructorInfo methodInfo = rule.GetType().GetConstructor(new Type[] { t, t, t });
                    return new InstanceDescriptor(methodInfo, new object[] { rule.MinValue, rule.MidValue, rule.MaxValue }, false);
                }
                // Other destination types use the inherited conversion.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    #region Type: ConditionalFormattingValueCollection

    /// <summary>
    /// Represents a collection of <see cref="FarPoint.Win.Spread.ConditionalFormattingValue"/> objects.
    /// </summary>
    ///<include file='Doc/ConditionalFormattingValueCollectionClass.xml' path='ConditionalFormattingValueCollection/doc/class/*'/>
    [Serializable]
    public class ConditionalFormattingValueCollection : ListBase<ConditionalFormattingValue>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ConditionalFormattingValueCollection()
            : base()
        {
        }

        /// <summary>
        /// Initialize with a specified initial size.
        /// </summary>
        /// <param name="capacity">The initial capacity.</param>
        public ConditionalFormattingValueCollection(int capacity)
            : base(capacity)
        {
        }
    }

    #endregion Type: ConditionalFormattingValueCollection
}
