/*
 * A two-color scale conditional format that keeps no thresholds of its own: MinValue and MaxValue
 * read and write numbered slots of the worksheet color scale rule it creates, and convert each
 * value through CfValueConverter against the top-left cell of the formatting's ranges once the
 * rule is attached. Each setter checks which value types its end accepts before writing the slot,
 * then raises a property change. The constructors, binary and XML deserialization and the clone
 * all assign through those setters, so restored values get the same checks. Excel export builds a
 * colorScale rule with thresholds and colors in slot order. Virtual members let a derived rule
 * that reports three slots reuse this code, with its maximum in slot 2.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Xml;
    using FarPoint.Excel;
    using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Extensions.Gdi;
    using GrapeCity.Spreadsheet.Win;
    using CellRange = FarPoint.Win.Spread.Model.CellRange;
    using Color = System.Drawing.Color;
    using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;

    /// <summary>
    /// A color scale from a minimum to a maximum threshold. The thresholds and colors live in the
    /// worksheet's color scale rule (slot 0 is the minimum, the last slot the maximum); the
    /// worksheet rule paints the cells.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TwoColorScaleConditionalFormattingRule.TwoColorScaleRuleConverter))]
    public class TwoColorScaleConditionalFormattingRule : PrePaintConditionalFormattingRule, ICloneable, JalneFenExporter, IConditionalFormattingDataRule, INotifyPropertyChanged, IExpressionConsumer, IFormulaSource, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        /// <summary>
        /// Written to binary serialization under the
        /// TwoColorScaleConditionalFormattingRuleSaveVersion key.
        /// </summary>
        private const int SaveVersion = 1;
        private const int MinValueIndex = 0;
        /// <summary>
        /// Used to label the maximum in serialization and export; reading and writing the maximum
        /// slot goes through MaxIndex instead, which is 2 for a three-color rule.
        /// </summary>
        private const int MaxValueIndex = 1;

        /// <summary>
        /// The worksheet rule is a color scale with three slots for a three-color rule and two
        /// otherwise; it knows this rule, as the formatting reads its rules back through it.
        /// </summary>
        internal override CfRule CreateWorksheetRule()
        {
            return GetDefaultCfRule();
        }

        /// <summary>
        /// Each call makes a new adapter; the slot count comes from the virtual
        /// IsThreeColorScaleRule, so a derived rule that returns true gets three slots.
        /// </summary>
        internal CfRule GetDefaultCfRule()
        {
            return new ColorScaleCfRuleAdapter(this, IsThreeColorScaleRule() ? 3 : 2);
        }

        internal virtual bool IsThreeColorScaleRule()
        {
            return false;
        }

        /// <summary>
        /// Minimum first, then maximum, the same order GetColorArray and GetCfvoArray use.
        /// </summary>
        internal virtual ConditionalFormattingColorValue[] GetColorValues()
        {
            return new ConditionalFormattingColorValue[] { MinValue, MaxValue };
        }

        /// <summary>
        /// Always asks for the formatting's cell ranges to be invalidated.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get { return true; }
        }

        /// <summary>The slot of the maximum: 2 for a three-color rule, 1 otherwise.</summary>
        private int MaxIndex
        {
            get { return IsThreeColorScaleRule() ? 2 : 1; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(ConditionalFormattingColorValue), "Min, [255, 113, 40]")]
        public virtual ConditionalFormattingColorValue MinValue
        {
            // A new value object is built from the slot on every read, so changing the returned
            // object does not change the rule; assign a new value to change it.
            get { return GetSlotValue(MinValueIndex); }
            set
            {
                ConditionalFormattingColorValue oldValue = MinValue;
                // The current value is read before the null check, so a null assignment throws
                // ArgumentNullException without changing the slot.
                if (value == null) throw new ArgumentNullException();
                // A value that compares equal to the current one returns without writing the slot
                // or raising MinValue.
                if (oldValue != value)
                {
                    // The lower threshold accepts Min but not Max; a rejected value leaves the rule as it was.
                    switch (value.Type)
                    {
                        case ConditionalFormattingValueType.Number:
                        case ConditionalFormattingValueType.Formula:
                        case ConditionalFormattingValueType.Min:
                        case ConditionalFormattingValueType.Percentile:
                        case ConditionalFormattingValueType.Percent:
                            break;
                        default:
                            // Max, and any other type not listed, is rejected here before the slot
                            // is touched.
                            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.ColorScaleRule.MinValue"));
                    }
                    // fromTopLeft is true, so on an attached rule a relative formula is converted
                    // from the top-left cell of the formatting's ranges.
                    SetSlotValue(MinValueIndex, value, true);
                    OnPropertyChanged("MinValue");
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(ConditionalFormattingColorValue), "Max, [255, 239, 156]")]
        public virtual ConditionalFormattingColorValue MaxValue
        {
            // For a two-color rule this reads slot 1; a derived rule whose IsThreeColorScaleRule
            // returns true reads slot 2, leaving slot 1 to its middle value.
            get { return GetSlotValue(MaxIndex); }
            set
            {
                ConditionalFormattingColorValue oldValue = MaxValue;
                if (value == null) throw new ArgumentNullException();
                if (oldValue != value)
                {
                    // The upper threshold accepts Max but not Min.
                    switch (value.Type)
                    {
                        case ConditionalFormattingValueType.Number:
                        case ConditionalFormattingValueType.Formula:
                        case ConditionalFormattingValueType.Max:
                        case ConditionalFormattingValueType.Percentile:
                        case ConditionalFormattingValueType.Percent:
                            break;
                        default:
                            // Min, and any other type not listed, is rejected before the slot is
                            // touched, so the rule keeps its old maximum.
                            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.ColorScaleRule.MaxValue"));
                    }
                    // As for the minimum, an attached rule converts the maximum relative to the top-left cell of its ranges.
                    SetSlotValue(MaxIndex, value, true);
                    OnPropertyChanged("MaxValue");
                }
            }
        }

        /// <summary>
        /// Reads slot <paramref name="index"/> of the worksheet rule as a new value object; an
        /// attached rule resolves formulas from the top-left cell of its ranges and the color
        /// against its workbook.
        /// </summary>
        private ConditionalFormattingColorValue GetSlotValue(int index)
        {
            // Assumes the worksheet rule is a color scale, as CreateWorksheetRule makes it.
            ColorScaleCfRule rule = worksheetRule as ColorScaleCfRule;
            ConditionalFormattingValue converted;
            if (IsAttachedToWorksheet)
            {
                ConditionalFormatting.FindTopLeft(out int row, out int column);
                // Converting against the worksheet and the top-left cell gives formulas relative
                // to that cell; a detached rule below passes no worksheet and -1, -1.
                converted = CfValueConverter.ToConditionalFormattingValue(rule.GetValue(index), rule.GetWorksheet(), row, column);
            }
            else
            {
                converted = CfValueConverter.ToConditionalFormattingValue(rule.GetValue(index), null, -1, -1);
            }
            // When the slot converts to null, the getter returns null.
            if (converted != null)
            {
                // An attached rule resolves the stored color against its worksheet's workbook; a
                // detached one converts it with no workbook.
                return new ConditionalFormattingColorValue(IsAttachedToWorksheet ? rule.GetColor(index).ToDrawingColor(rule.GetWorksheet()?.Workbook) : rule.GetColor(index).ToGdiColor(null), converted.Value, converted.Type, false);
            }
            return null;
        }

        /// <summary>The color is written before the threshold.</summary>
        private void SetSlotValue(int index, ConditionalFormattingColorValue value, bool fromTopLeft)
        {
            ColorScaleCfRule rule = worksheetRule as ColorScaleCfRule;
            // The color is set whether or not the rule is attached to a worksheet.
            rule.SetColor(index, value.Color.ToColorData());
            if (IsAttachedToWorksheet)
            {
                // With fromTopLeft false, an attached rule converts the value relative to row 0,
                // column 0.
                int row = 0, column = 0;
                if (fromTopLeft)
                {
                    ConditionalFormatting.FindTopLeft(out row, out column);
                }
                rule.SetValue(index, CfValueConverter.ToValue(value, rule.GetWorksheet(), row, column));
            }
            else
            {
                // Detached, the value is converted with no worksheet and -1, -1, the same
                // arguments GetSlotValue uses to read it back.
                rule.SetValue(index, CfValueConverter.ToValue(value, null, -1, -1));
            }
        }

        /// <summary>
        /// The two default colors match the DefaultValue attributes on MinValue and MaxValue.
        /// </summary>
        [Obsolete]
        public TwoColorScaleConditionalFormattingRule(bool suppressCustomName)
            : this(Color.FromArgb(255, 113, 40), Color.FromArgb(255, 239, 156), suppressCustomName)
        {
        }

        /// <summary>
        /// Chains through the obsolete overloads to a Min threshold in (255, 113, 40) and a Max
        /// threshold in (255, 239, 156), both with no value text.
        /// </summary>
        public TwoColorScaleConditionalFormattingRule()
            : this(false)
        {
        }

        /// <summary>
        /// The thresholds have type Min and Max with null values, so the scale spans the lowest to
        /// the highest cell value.
        /// </summary>
        public TwoColorScaleConditionalFormattingRule(Color minColor, Color maxColor, bool suppressCustomName)
            : this(new ConditionalFormattingColorValue(minColor, null, ConditionalFormattingValueType.Min), new ConditionalFormattingColorValue(maxColor, null, ConditionalFormattingValueType.Max), suppressCustomName)
        {
        }

        public TwoColorScaleConditionalFormattingRule(Color minColor, Color maxColor)
            : this(minColor, maxColor, false)
        {
        }

        [Obsolete]
        public TwoColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue maxValue, bool suppressCustomName)
        {
            // Assigned through the setters, so a value of the wrong type throws here; the minimum
            // is set before the maximum.
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public TwoColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue maxValue)
            : this(minValue, maxValue, false)
        {
        }

        internal TwoColorScaleConditionalFormattingRule(TwoColorScaleConditionalFormattingRule source)
            : base(source)
        {
            // suspendDepth is raised while both values are copied in and lowered afterwards.
            suspendDepth++;
            // Copies, so the clone shares no color value objects with the source.
            MinValue = source.MinValue == null ? null : source.MinValue.CreateCopy();
            MaxValue = source.MaxValue == null ? null : source.MaxValue.CreateCopy();
            suspendDepth--;
        }

        protected TwoColorScaleConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            suspendDepth++;
            // The version is read but nothing below depends on it.
            int saveVersion = info.GetInt32("TwoColorScaleConditionalFormattingRuleSaveVersion");
            // The maximum is restored before the minimum, as GetObjectData writes them.
            MaxValue = (ConditionalFormattingColorValue)info.GetValue("MaxValue", typeof(ConditionalFormattingColorValue));
            MinValue = (ConditionalFormattingColorValue)info.GetValue("MinValue", typeof(ConditionalFormattingColorValue));
            suspendDepth--;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TwoColorScaleConditionalFormattingRuleSaveVersion", SaveVersion);
            // Both values go through ConvertFormulaReferenceStyle, which gives them back as they
            // are, so the stored text is the rule's own.
            info.AddValue("MaxValue", ConvertFormulaReferenceStyle(MaxValue, MaxValueIndex, ReferenceStyle.R1C1));
            info.AddValue("MinValue", ConvertFormulaReferenceStyle(MinValue, MinValueIndex, ReferenceStyle.R1C1));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override IPrePaintConditionalFormattingRule[] GetAllRules()
        {
            // Gives null rather than a list of sub-rules.
            return null;
        }

        internal override bool MaxMinAverageRequires
        {
            get
            {
                // True when either end needs the range's minimum, maximum or average, that is, any
                // type other than Number or Formula; for example Min with Number gives true,
                // Number with Formula gives false.
                ConditionalFormattingValueType t = MinValue.Type;
                ConditionalFormattingValueType t2 = MaxValue.Type;
                return (t != ConditionalFormattingValueType.Number && t != ConditionalFormattingValueType.Formula) ||
                    (t2 != ConditionalFormattingValueType.Number && t2 != ConditionalFormattingValueType.Formula);
            }
        }

        internal override bool ValuesRequires
        {
            get
            {
                // Only a Percentile end needs the list of cell values; Percent alone does not.
                return MinValue.Type == ConditionalFormattingValueType.Percentile || MaxValue.Type == ConditionalFormattingValueType.Percentile;
            }
        }

        /// <summary>
        /// No data cache is kept here, so a data change needs no work.
        /// </summary>
        internal override void NotifyDataChanged()
        {
        }

        /// <summary>Painting is done by the worksheet rule; this obsolete path gives an empty result.</summary>
        [Obsolete]
        public override PrePaintResult Execute(int row, int column, object value)
        {
            return new PrePaintResult(null, false);
        }

        /// <summary>The value as the given reference style writes it; the values keep their text as it is.</summary>
        internal ConditionalFormattingColorValue ConvertFormulaReferenceStyle(ConditionalFormattingColorValue value, int index, ReferenceStyle referenceStyle)
        {
            // Takes no account of index or referenceStyle; callers get the same object back.
            return value;
        }

        #region XML serialization

        internal override void WriteXmlContent(XmlTextWriter writer)
        {
            // The base content is written first, then the two values as MinValue and MaxValue
            // elements.
            base.WriteXmlContent(writer);
            WriteElement(writer);
        }

        internal override void ReadXmlElement(XmlNodeReader reader)
        {
            // ReadElement hands unknown element names to base.ReadXmlElement, so this override
            // does not recurse into itself.
            ReadElement(reader);
        }

        internal virtual void WriteElement(XmlTextWriter xmlWriter)
        {
            // The executing assembly is passed to the serializer along with each value.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Serializer.SerializeObject(ConvertFormulaReferenceStyle(MinValue, MinValueIndex, ReferenceStyle.R1C1), "MinValue", xmlWriter, assembly);
            Serializer.SerializeObject(ConvertFormulaReferenceStyle(MaxValue, MaxValueIndex, ReferenceStyle.R1C1), "MaxValue", xmlWriter, assembly);
        }

        internal virtual void ReadElement(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "MinValue":
                    // Goes through the MinValue setter, so a stored value of a type the minimum
                    // rejects throws while reading.
                    MinValue = (ConditionalFormattingColorValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingColorValue));
                    break;
                case "MaxValue":
                    MaxValue = (ConditionalFormattingColorValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingColorValue));
                    break;
                default:
                    base.ReadXmlElement(reader);
                    break;
            }
        }

        #endregion

        object ICloneable.Clone()
        {
            // The copy constructor copies the base settings and makes copies of both color values.
            return new TwoColorScaleConditionalFormattingRule(this);
        }

        #region Excel export

        bool JalneFenExporter.CanExportTo(Type type)
        {
            // Exports only to the SpreadsheetML CT_CfRule type.
            return typeof(CT_CfRule) == type;
        }

        object JalneFenExporter.ExportTo(Type type)
        {
            CT_CfRule rule = new CT_CfRule();
            rule.type = ST_CfType.colorScale;
            CT_ColorScale colorScale = new CT_ColorScale();
            // Thresholds are built first so their values can be reordered before the colors are
            // added in the same slot order.
            colorScale.cfvo = GetCfvoArray();
            ResolveDuplicateValue(colorScale.cfvo);
            colorScale.color = GetColorArray();
            rule.colorScale = colorScale;
            // The rule keeps the Priority it has in Spread.
            rule.priority = Priority;
            return rule;
        }

        private void ResolveDuplicateValue(CT_Cfvo[] cfvos)
        {
            // An empty array is left as it is.
            if (cfvos.Length != 0)
            {
                Dictionary<int, double> percentTypeValues = new Dictionary<int, double>();
                Dictionary<int, double> percentileTypeValues = new Dictionary<int, double>();
                Dictionary<int, double> numberTypeValues = new Dictionary<int, double>();
                for (int i = 0; i < cfvos.Length; i++)
                {
                    double val;
                    // Only slots whose text parses as a number with the current culture take part;
                    // Min, Max and formula slots, or values that do not parse, are left alone.
                    if (double.TryParse(cfvos[i].val, out val))
                    {
                        if (cfvos[i].type == ST_CfvoType.num)
                            numberTypeValues.Add(i, val);
                        else if (cfvos[i].type == ST_CfvoType.percent)
                            percentTypeValues.Add(i, val);
                        else if (cfvos[i].type == ST_CfvoType.percentile)
                            percentileTypeValues.Add(i, val);
                    }
                }
                // Each type is handled on its own, so a number slot and a percent slot are never
                // sorted against each other.
                ResolveDuplicatedType(cfvos, numberTypeValues);
                ResolveDuplicatedType(cfvos, percentTypeValues);
                ResolveDuplicatedType(cfvos, percentileTypeValues);
            }
        }

        /// <summary>
        /// When more than two slots share a type, their values are sorted and given back in slot
        /// order (percent 80, 20, 50 in slots 0, 1, 2 become 20, 50, 80).
        /// </summary>
        private void ResolveDuplicatedType(CT_Cfvo[] cfvos, Dictionary<int, double> typeValues)
        {
            // With the two thresholds GetCfvoArray gives here, no type can pass two, so values are
            // only reordered when an override returns more slots.
            if (typeValues.Count > 2)
            {
                List<int> keys = new List<int>(typeValues.Keys);
                keys.Sort();
                List<double> vals = new List<double>(typeValues.Values);
                vals.Sort();
                for (int i = 0; i < keys.Count; i++)
                {
                    // The sorted value is written back with double.ToString in the current
                    // culture.
                    cfvos[keys[i]].val = vals[i].ToString();
                }
            }
        }

        /// <summary>Colors in slot order (minimum, maximum), matching GetCfvoArray.</summary>
        internal virtual CT_Color[] GetColorArray()
        {
            // Both colors come from the current MinValue and MaxValue objects.
            CT_Color[] result = new CT_Color[2];
            result[0] = ExcelXMLHelpers.GetCT_ColorByColor(MinValue.Color);
            result[1] = ExcelXMLHelpers.GetCT_ColorByColor(MaxValue.Color);
            return result;
        }

        /// <summary>Thresholds in slot order; formulas in the A1 style Excel reads.</summary>
        internal virtual CT_Cfvo[] GetCfvoArray()
        {
            CT_Cfvo[] result = new CT_Cfvo[2];
            // A1 is asked for as Excel reads it, but ConvertFormulaReferenceStyle gives the value
            // back unchanged.
            result[0] = ToCfvo(ConvertFormulaReferenceStyle(MinValue, MinValueIndex, ReferenceStyle.A1));
            result[1] = ToCfvo(ConvertFormulaReferenceStyle(MaxValue, MaxValueIndex, ReferenceStyle.A1));
            return result;
        }

        #endregion

        string IDisplayTextProvider.DisplayText
        {
            // The display name comes from the resources, not from the rule's values.
            get { return global::SpreadResources.ResourceStrings2.GetString("TwoColorScaleConditionalFormattingRule.Name"); }
        }

        bool IConditionalFormattingDataRule.MaxMinAverageRequires
        {
            get { return MaxMinAverageRequires; }
        }

        bool IConditionalFormattingDataRule.ValuesRequires
        {
            get { return ValuesRequires; }
        }

        void IConditionalFormattingDataRule.NotifyDataChanged()
        {
        }

        #region IExpressionConsumer

        int IExpressionConsumer.FormulaCount
        {
            // Reports no formulas to the expression support; formulas are offered through
            // IFormulaSource.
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
            // Gives back the formatting's own range list.
            return ConditionalFormatting.RangesInternal;
        }

        [Obsolete]
        IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
        {
            get { return null; }
            set { }
        }

        void IExpressionConsumer.SetFormula(int index, string formula)
        {
        }

        void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType type)
        {
        }

        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
        {
            // No restrictions are reported through this interface.
            return FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition restrictions)
        {
        }

        #endregion

        #region IFormulaSource

        private ConditionalFormattingColorValue GetColorValue(int index)
        {
            // Index 0 is the minimum; every other index, including 1, is the maximum, which
            // MaxValue reads from MaxIndex.
            return index == 0 ? MinValue : MaxValue;
        }

        int IFormulaSource.FormulaCount
        {
            // Two entries: 0 for the minimum, 1 for the maximum.
            get { return 2; }
        }

        string IFormulaSource.GetFormula(int index)
        {
            // Indexes outside 0..1 throw ArgumentOutOfRangeException.
            if (index < 0 || index >= (this as IFormulaSource).FormulaCount) throw new ArgumentOutOfRangeException();
            ConditionalFormattingColorValue value = GetColorValue(index);
            // A threshold whose type takes no expression, such as Min or Max, gives null.
            if (IsExpressionType(value.Type)) return GetFormula(value);
            return null;
        }

        void IFormulaSource.SetFormula(int index, string formula)
        {
            if (index < 0 || index >= (this as IFormulaSource).FormulaCount) throw new ArgumentOutOfRangeException();
            ConditionalFormattingColorValue value = GetColorValue(index);
            // An unchanged formula leaves the rule untouched; the color is kept, and a type that
            // takes no formula becomes Formula.
            if (GetFormula(value) != formula)
            {
                // Assigning the new value goes through the MinValue or MaxValue setter, so its
                // checks run and a property change is raised.
                ConditionalFormattingColorValue newValue = new ConditionalFormattingColorValue(value.Color, formula, IsExpressionType(value.Type) ? value.Type : ConditionalFormattingValueType.Formula);
                if (index == 0) MinValue = newValue;
                else MaxValue = newValue;
            }
        }

        FormulaRestrictedCondition IFormulaSource.GetRestrictions()
        {
            // The formulas allow no relative references, range results, multiple-range
            // expressions, table references or array expressions.
            return FormulaRestrictedCondition.RelativeFormula |
                FormulaRestrictedCondition.RangeResult |
                FormulaRestrictedCondition.MultiRangeExpression |
                FormulaRestrictedCondition.Table | FormulaRestrictedCondition.ArrayExpression;
        }

        #endregion

        /// <summary>
        /// Lets the designer write a rule as a constructor call rather than a series of property
        /// settings.
        /// </summary>
        private class TwoColorScaleRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type type)
            {
                // The designer writes a call to the (minValue, maxValue) constructor of the runtime type.
                if (type == typeof(InstanceDescriptor))
                {
                    TwoColorScaleConditionalFormattingRule rule = (TwoColorScaleConditionalFormattingRule)value;
                    Type colorValueType = typeof(ConditionalFormattingColorValue);
                    // The false argument marks the descriptor as incomplete, so the rule's other
                    // properties are serialized after the constructor call; a derived type needs a
                    // constructor taking two color values.
                    return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { colorValueType, colorValueType }),
                        new object[] { rule.MinValue, rule.MaxValue }, false);
                }
                // Other target types are handled by the base converter.
                return base.ConvertTo(context, culture, value, type);
            }
        }
    }
}
