/*
 * Color-scale conditional formatting rules. A multi-stop rule keeps its extra middle stops in a
 * list between the inherited minimum and maximum. A three-color rule instead stores its single
 * middle stop in slot 1 of the underlying worksheet rule. Both rules share formula indexes: 0 is
 * the minimum, 1 the maximum and 2 onward the middle stops. Binary and XML saving write formulas
 * in R1C1 form under those indexes, while Excel cfvo export uses A1 form. Setting a stop validates
 * it and writes it through to the worksheet rule or the list, and list edits raise a MidValues
 * property change.
 */
namespace FarPoint.Win.Spread
{
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Win;
    using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Data;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using FarPoint.Excel;
    using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
    using System.Drawing;
    using System.Xml;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.Extensions.Gdi;
    using FarPoint.Win.Spread.Model;
    using CellRange = FarPoint.Win.Spread.Model.CellRange;
    using Color = System.Drawing.Color;
    using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;

    /// <summary>
    /// Three-stop color scale whose middle stop is held in the ColorScaleCfRule in worksheetRule,
    /// not in MidValueCollection. The inherited list paths for copying, binary saving and XML
    /// writing are skipped for this type through IsThreeColorScaleRule or a type check.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(InstanceDescriptorConverter))]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public class ThreeColorScaleConditionalFormattingRule : MultiColorScaleConditionalFormattingRule, ICloneable, IDisplayTextProvider, IFormulaSource
    {
        private const int MidValue_SaveVersion = 0;
        /// <summary>
        /// Uses the default red, yellow and green stops, which match the DefaultValue attributes on
        /// MinValue, MidValue and MaxValue, with the middle at the 50th percentile.
        /// </summary>
        public ThreeColorScaleConditionalFormattingRule(bool suppressCustomName)
          : this(Color.FromArgb(0xf8, 0x69, 0x6b), Color.FromArgb(0xff, 0xeb, 0x84), Color.FromArgb(0x63, 190, 0x7b), suppressCustomName)
        {
        }

        /// <summary>
        /// Only replaces worksheetRule with the default color-scale rule when isDefaultRule is
        /// true. The implicit base call still runs the one-slot MidValueCollection setup.
        /// </summary>
        internal ThreeColorScaleConditionalFormattingRule(bool suppressNewInitialize, bool isDefaultRule)
        {
            if (isDefaultRule)
            {
                this.worksheetRule = GetDefaultCfRule();
            }
        }

        public ThreeColorScaleConditionalFormattingRule()
            : this(false)
        {
        }

        public ThreeColorScaleConditionalFormattingRule(Color minColor, Color midColor, Color maxColor, bool suppressCustomName)
          : base(minColor, maxColor, suppressCustomName)
        {
            // The middle stop defaults to the 50th percentile with the given color, so it sits at
            // the median of the formatted values.
            this.MidValue = new ConditionalFormattingColorValue(midColor, 50, ConditionalFormattingValueType.Percentile);
        }

        public ThreeColorScaleConditionalFormattingRule(Color minColor, Color midColor, Color maxColor)
          : this(minColor, midColor, maxColor, false)
        {
        }

        public ThreeColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue midValue, ConditionalFormattingColorValue maxValue, bool suppressCustomName)
          : base(minValue, maxValue, suppressCustomName)
        {
            // Goes through the MidValue setter, so a middle stop of a type other than Number,
            // Percent, Percentile or Formula throws during construction.
            this.MidValue = midValue;
        }

        public ThreeColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue midValue, ConditionalFormattingColorValue maxValue)
          : this(minValue, midValue, maxValue, false)
        {
        }

        internal ThreeColorScaleConditionalFormattingRule(ThreeColorScaleConditionalFormattingRule obj)
          : base(obj)
        {
            // The MidValue getter builds a new ConditionalFormattingColorValue, so the copy
            // receives its own value, written into its own worksheet rule.
            this.MidValue = obj.MidValue;
        }

        protected ThreeColorScaleConditionalFormattingRule(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
            // Accepts two layouts. A MidValuesCount above zero means the middle stop was stored as
            // list entry MidValues[0]. Otherwise it is read from the separate MidValue entry,
            // which is what GetObjectData below writes.
            int num = info.GetInt32("MidValuesCount");
            if (num > 0)
            {
                ConditionalFormattingColorValue fmtValue = (ConditionalFormattingColorValue)info.GetValue("MidValues[" + 0.ToString() + "]", typeof(ConditionalFormattingColorValue));
                this.MidValue = fmtValue;
            }
            else
            {
                this.MidValue = (ConditionalFormattingColorValue)info.GetValue("MidValue", typeof(ConditionalFormattingColorValue));
            }
            int num3 = info.GetInt32("ThreeColorScaleConditionalFormattingRuleSaveVersion");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // A count of 0 tells the reader to take the MidValue entry. The base class skips
            // MidValuesCount for this type, so SerializationInfo does not receive the key twice (a
            // duplicate name would throw).
            info.AddValue("MidValuesCount", 0);
            // Formula references are saved in R1C1 form under formula index 2, which is the mid
            // slot in IFormulaSource.
            info.AddValue("MidValue", this.ConvertFormulaReferenceStyle(this.MidValue, 2, ReferenceStyle.R1C1));
            info.AddValue("ThreeColorScaleConditionalFormattingRuleSaveVersion", 0);
        }

        [DefaultValue(typeof(ConditionalFormattingColorValue), "Max, [99, 190, 123]"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConditionalFormattingColorValue MaxValue
        {
            get
            {
                return base.MaxValue;
            }
            set
            {
                base.MaxValue = value;
            }
        }

        [DefaultValue(typeof(ConditionalFormattingColorValue), "Min, [248, 105, 107]"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConditionalFormattingColorValue MinValue
        {
            get
            {
                return base.MinValue;
            }
            set
            {
                base.MinValue = value;
            }
        }

        [DefaultValue(typeof(ConditionalFormattingColorValue), "50%p, [255, 235, 132]"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConditionalFormattingColorValue MidValue
        {
            get
            {
                // Slot 1 of the worksheet rule holds the middle stop. When the rule is attached,
                // relative references are resolved against the top-left cell of the formatted
                // ranges; when detached, there is no sheet and the position is -1,-1.
                ColorScaleCfRule item = this.worksheetRule as ColorScaleCfRule;
                ConditionalFormattingValue value2;
                if (this.IsAttachedToWorksheet)
                {
                    this.ConditionalFormatting.FindTopLeft(out int row, out int col);
                    value2 = CfValueConverter.ToConditionalFormattingValue(item.GetValue(1), item.GetWorksheet(), row, col);
                }
                else
                {
                    value2 = CfValueConverter.ToConditionalFormattingValue(item.GetValue(1), null, -1, -1);
                }
                if (value2 != null)
                {
                    // Attached rules convert the stored color using the sheet's workbook; detached
                    // rules convert it without a workbook.
                    return new ConditionalFormattingColorValue(this.IsAttachedToWorksheet ? item.GetColor(1).ToDrawingColor(this.worksheetRule.GetWorksheet()?.Workbook) : item.GetColor(1).ToGdiColor(null), value2.Value, value2.Type, false);
                }
                return null;
            }
            set
            {
                // Reads the current value first. When the new value compares equal, nothing is
                // validated or written.
                ConditionalFormattingColorValue value2 = this.MidValue;
                if (value2 != value)
                {
                    // Null throws ArgumentNullException inside the check. Any type other than
                    // Number, Percent, Percentile or Formula throws ArgumentOutOfRangeException
                    // here.
                    if (!this.IsMidValueValid(value))
                    {
                        throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.ColorScaleRule.MidValue"));
                    }
                    ColorScaleCfRule rule = (this.worksheetRule as ColorScaleCfRule);
                    // The color is written before the value. Both go to slot 1, the same slot the
                    // getter reads, with references made relative to the top-left cell when
                    // attached.
                    rule.SetColor(1, value.Color.ToColorData());
                    if (this.IsAttachedToWorksheet)
                    {
                        this.ConditionalFormatting.FindTopLeft(out int row, out int col);
                        rule.SetValue(1, CfValueConverter.ToValue(value, rule.GetWorksheet(), row, col));
                    }
                    else
                    {
                        rule.SetValue(1, CfValueConverter.ToValue(value, null, -1, -1));
                    }
                }
            }
        }

        object ICloneable.Clone()
        {
            return new ThreeColorScaleConditionalFormattingRule(this);
        }

        string IDisplayTextProvider.DisplayText
        {
            get
            {
                return global::SpreadResources.ResourceStrings2.GetString("ThreeColorScaleConditionalFormattingRule.Name");
            }
        }

        internal override sealed bool IsThreeColorScaleRule()
        {
            return true;
        }

        internal override sealed ConditionalFormattingColorValue[] GetColorValues()
        {
            // Returns the stops in visual order min, mid, max, unlike the formula indexes, where
            // the middle stop is 2.
            return new ConditionalFormattingColorValue[] { this.MinValue, this.MidValue, this.MaxValue };
        }

        #region IFormulaSource

        /// <summary>
        /// Fixed at three: 0 is min, 1 is max, 2 is mid. Because this class re-declares
        /// IFormulaSource, the base class's range checks also see 3 for this type, whatever
        /// MidValueCollection holds.
        /// </summary>
        int IFormulaSource.FormulaCount
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Replaces one stop's formula text while keeping its color. The stop's type is kept when
        /// IsExpressionType accepts it; otherwise the type becomes Formula.
        /// </summary>
        internal override void SetFormula(int index, string value)
        {
            if ((index < 0) || (index >= (this as IFormulaSource).FormulaCount))
            {
                throw new ArgumentOutOfRangeException();
            }
            ConditionalFormattingColorValue value2 = this.GetColorValueAt(index);
            // When the text is equal, the stop is left untouched and no property setter runs.
            if (GetFormula(value2) != value)
            {
                ConditionalFormattingColorValue formulaValue = new ConditionalFormattingColorValue(value2.Color, value, IsExpressionType(value2.Type) ? value2.Type : ConditionalFormattingValueType.Formula);
                switch (index)
                {
                    case 0:
                        this.MinValue = formulaValue;
                        return;

                    case 1:
                        this.MaxValue = formulaValue;
                        return;
                }
                // After the range check, any index reaching this line is 2, the middle stop.
                this.MidValue = formulaValue;
            }
        }

        /// <summary>
        /// Maps formula indexes to stops: 0 is min, 1 is max, any other index is the middle stop.
        /// Unlike the base version, it never reads MidValueCollection.
        /// </summary>
        internal override ConditionalFormattingColorValue GetColorValueAt(int index)
        {
            switch (index)
            {
                case 0:
                    return this.MinValue;

                case 1:
                    return this.MaxValue;
            }
            return this.MidValue;
        }

        #endregion

        #region XMLSerialization

        internal override void WriteElement(XmlTextWriter xmlWriter)
        {
            // The base call writes min and max but skips MidValues for this type, so the middle
            // stop is written here as its own MidValue element in R1C1 form.
            base.WriteElement(xmlWriter);
            Assembly assembly = Assembly.GetExecutingAssembly();
            Serializer.SerializeObject(this.ConvertFormulaReferenceStyle(this.MidValue, 2, ReferenceStyle.R1C1), "MidValue", xmlWriter, assembly);
        }

        internal override void ReadElement(XmlNodeReader reader)
        {
            string name = reader.Name;
            if (name == "MidValue")
            {
                // Goes through the MidValue setter, so the loaded type is validated and written
                // into the worksheet rule.
                this.MidValue = (ConditionalFormattingColorValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingColorValue));
            }
            else
            {
                base.ReadElement(reader);
            }
        }

        #endregion

        /// <summary>
        /// Lets designers emit code for this rule as a call to the (min, mid, max) constructor with
        /// the current stops, since those properties are hidden from designer serialization. The
        /// false flag marks the descriptor as not complete.
        /// </summary>
        private class InstanceDescriptorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ThreeColorScaleConditionalFormattingRule rule = (ThreeColorScaleConditionalFormattingRule)value;
                    Type minValueType = typeof(ConditionalFormattingColorValue);
                    Type midValueType = typeof(ConditionalFormattingColorValue);
                    Type type2 = typeof(ConditionalFormattingColorValue);
                    ConstructorInfo constructor = rule.GetType().GetConstructor(new Type[] { minValueType, midValueType, type2 });
                    return new InstanceDescriptor(constructor, new object[] { rule.MinValue, rule.MidValue, rule.MaxValue }, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    /// <summary>
    /// Color scale with any number of middle stops, kept in order in MidValueCollection between the
    /// inherited minimum and maximum. Formula index i+2 addresses MidValues[i].
    /// </summary>
    [Serializable]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MultiColorScaleConditionalFormattingRule : TwoColorScaleConditionalFormattingRule, ICloneable, IExpressionConsumer, IFormulaSource
    {
        private const int MidValues_SaveVersion = 0;
        /// <summary>
        /// Not saved. These flags are exposed through MaxMinAverageRequires and ValuesRequires, and
        /// they come back as false after binary deserialization.
        /// </summary>
        [NonSerialized]
        internal bool MaxMinAverageFlag;
        [NonSerialized]
        internal bool ValuesFlag;
        /// <summary>
        /// Each list change raises a MidValues property change through OnMidValuesListChanged.
        /// </summary>
        internal ConditionalFormattingColorValueCollection MidValueCollection;
        private const int MinValueIndex = 0;
        private const int MaxValueIndex = 1;
        private const int MidValueIndex = 2;

        /// <summary>
        /// Capacity of one slot. The three-color rule's internal constructor reaches the base
        /// through here.
        /// </summary>
        internal MultiColorScaleConditionalFormattingRule()
          : this(1)
        {
        }

        public MultiColorScaleConditionalFormattingRule(int midValueCapacity, bool suppressCustomName)
          : base(suppressCustomName)
        {
            this.InitMidValueCollection(midValueCapacity);
        }

        public MultiColorScaleConditionalFormattingRule(Color minColor, Color maxColor, bool suppressCustomName)
          : base(minColor, maxColor, suppressCustomName)
        {
            this.InitMidValueCollection(1);
        }

        public MultiColorScaleConditionalFormattingRule(int midValueCapacity)
          : this(midValueCapacity, false)
        {
        }

        public MultiColorScaleConditionalFormattingRule(Color minColor, Color maxColor)
          : this(minColor, maxColor, false)
        {
            this.InitMidValueCollection(1);
        }

        internal MultiColorScaleConditionalFormattingRule(MultiColorScaleConditionalFormattingRule obj)
          : base(obj)
        {
            // IsThreeColorScaleRule is virtual, so it already reports true while a three-color
            // rule is being built, and the list is not copied for it. For other rules, each stop
            // is copied into a new value so the clone shares no stop objects with the source.
            if (!this.IsThreeColorScaleRule())
            {
                int count = obj.MidValueCollection.Count;
                this.InitMidValueCollection(count);
                for (int i = 0; i < count; i++)
                {
                    ConditionalFormattingColorValue formattingColorValue = obj.MidValueCollection[i];
                    this.MidValueCollection.Add(new ConditionalFormattingColorValue(formattingColorValue.Color, formattingColorValue.Value, formattingColorValue.Type, false));
                }
            }
        }

        protected MultiColorScaleConditionalFormattingRule(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
            int num = info.GetInt32("MultiColorScaleConditionalFormattingRuleSaveVersion");
            // Mirrors GetObjectData: list entries MidValues[0] onward follow a MidValuesCount, and
            // they are read only for types other than the three-color rule.
            if (!this.IsThreeColorScaleRule())
            {
                int num2 = info.GetInt32("MidValuesCount");
                this.InitMidValueCollection(num2);
                for (int i = 0; i < num2; i++)
                {
                    ConditionalFormattingColorValue fmtValue = (ConditionalFormattingColorValue)info.GetValue("MidValues[" + i.ToString() + "]", typeof(ConditionalFormattingColorValue));
                    this.MidValueCollection.Add(fmtValue);
                }
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("MultiColorScaleConditionalFormattingRuleSaveVersion", 0);
            // The three-color rule writes its own MidValuesCount and MidValue, so the list is
            // skipped here to keep the keys unique.
            if (!this.IsThreeColorScaleRule())
            {
                info.AddValue("MidValuesCount", this.MidValues.Count);
                for (int i = 0; i < this.MidValues.Count; i++)
                {
                    // Entry i is saved under formula index i+2 in R1C1 form; for example,
                    // MidValues[1] uses formula index 3.
                    info.AddValue("MidValues[" + i.ToString() + "]", this.ConvertFormulaReferenceStyle(this.MidValues[i], i + 2, ReferenceStyle.R1C1));
                }
            }
        }

        public MultiColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue maxValue, bool suppressCustomName)
          : base(minValue, maxValue, suppressCustomName)
        {
            this.InitMidValueCollection(1);
        }

        public MultiColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue maxValue)
          : this(minValue, maxValue, false)
        {
        }

        internal void InitMidValueCollection(int midValueCapacity)
        {
            // Builds a new list with the given capacity and hooks its ListChanged. Removing the
            // handler first ensures it is attached only once.
            this.MidValueCollection = new ConditionalFormattingColorValueCollection(midValueCapacity);
            this.MidValueCollection.ListChanged -= new ListBase<ConditionalFormattingColorValue>.ListChangedEventHandler(this.OnMidValuesListChanged);
            this.MidValueCollection.ListChanged += new ListBase<ConditionalFormattingColorValue>.ListChangedEventHandler(this.OnMidValuesListChanged);
        }

        internal virtual void OnMidValuesListChanged(object sender, ListBase<ConditionalFormattingColorValue>.ListChangedEventArgs e)
        {
            OnPropertyChanged("MidValues");
        }

        internal override bool MaxMinAverageRequires
        {
            get
            {
                return this.MaxMinAverageFlag;
            }
        }

        internal override bool ValuesRequires
        {
            get
            {
                return this.ValuesFlag;
            }
        }

        /// <summary>
        /// Returns the live list, so edits made through it raise ListChanged and the MidValues
        /// property change.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete]
        public virtual ConditionalFormattingColorValueCollection MidValues
        {
            get
            {
                return this.MidValueCollection;
            }
        }

        #region XMLSerialization

        internal override void ReadElement(XmlNodeReader reader)
        {
            string name = reader.Name;
            if (name == "MidValues")
            {
                // An empty MidValues element leaves the current list as it is.
                if (!reader.IsEmptyElement)
                {
                    // The handler is detached while the list is cleared and refilled, so loading
                    // raises no MidValues property changes. It is reattached after the end tag.
                    this.MidValueCollection.ListChanged -= new ListBase<ConditionalFormattingColorValue>.ListChangedEventHandler(this.OnMidValuesListChanged);
                    this.MidValueCollection.Clear();
                    string str2 = reader.Name;
                    reader.Read();
                    // Reads children until the matching MidValues end tag. Value elements are
                    // deserialized as stops, and other nodes are stepped over.
                    while ((reader.NodeType != XmlNodeType.EndElement) || (reader.Name != str2))
                    {
                        if (reader.Name == "Value")
                        {
                            this.MidValueCollection.Add((ConditionalFormattingColorValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingColorValue)));
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                    // Moves past the MidValues end tag.
                    reader.Read();
                    this.MidValueCollection.ListChanged += new ListBase<ConditionalFormattingColorValue>.ListChangedEventHandler(this.OnMidValuesListChanged);
                }
            }
            else
            {
                base.ReadElement(reader);
            }
        }

        internal override void WriteElement(XmlTextWriter xmlWriter)
        {
            base.WriteElement(xmlWriter);
            // The three-color rule writes its middle stop itself as MidValue, so no MidValues
            // element is written for it.
            if (!(this is ThreeColorScaleConditionalFormattingRule))
            {
                xmlWriter.WriteStartElement("MidValues");
                ConditionalFormattingColorValueCollection values = this.MidValues;
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                int count = values.Count;
                for (int i = 0; i < count; i++)
                {
                    Serializer.SerializeObject(this.ConvertFormulaReferenceStyle(values[i], i + 2, ReferenceStyle.R1C1), "Value", xmlWriter, executingAssembly);
                }
                xmlWriter.WriteEndElement();
            }
        }

        #endregion

        /// <summary>
        /// Null throws ArgumentNullException. Only Number, Percent, Percentile and Formula are
        /// accepted; any other type returns false.
        /// </summary>
        protected bool IsMidValueValid(ConditionalFormattingColorValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            switch (value.Type)
            {
                case ConditionalFormattingValueType.Number:
                case ConditionalFormattingValueType.Percent:
                case ConditionalFormattingValueType.Percentile:
                case ConditionalFormattingValueType.Formula:
                    return true;
            }
            return false;
        }

        object ICloneable.Clone()
        {
            return new MultiColorScaleConditionalFormattingRule(this);
        }

        /// <summary>
        /// Builds the Excel cfvo list from the base min and max. With at least one middle stop,
        /// only MidValues[0] (in A1 form) is inserted between them. For example, two middle stops
        /// give three entries: min, MidValues[0], max.
        /// </summary>
        internal override CT_Cfvo[] GetCfvoArray()
        {
            CT_Cfvo[] myCfvos = base.GetCfvoArray();
            int count = this.MidValueCollection.Count;
            CT_Cfvo[] result = new CT_Cfvo[count > 0 ? 3 : 2];
            result[0] = myCfvos[0];
            if (count > 0)
            {
                result[1] = ToCfvo(this.ConvertFormulaReferenceStyle(this.MidValues[0], 2, ReferenceStyle.A1));
                result[2] = myCfvos[1];
            }
            else
            {
                result[1] = myCfvos[1];
            }
            return result;
        }

        /// <summary>
        /// Uses the same layout as GetCfvoArray, so each color lines up with its cfvo entry.
        /// </summary>
        internal override CT_Color[] GetColorArray()
        {
            CT_Color[] myColors = base.GetColorArray();
            int count = this.MidValueCollection.Count;
            CT_Color[] result = new CT_Color[count > 0 ? 3 : 2];
            result[0] = myColors[0];
            if (count > 0)
            {
                result[1] = ExcelXMLHelpers.GetCT_ColorByColor(this.MidValues[0].Color);
                result[2] = myColors[1];
            }
            else
            {
                result[1] = myColors[1];
            }
            return result;
        }

        #region IExpressionConsumer

        /// <summary>
        /// Reports no formulas to the expression side; the stop formulas are reached through
        /// IFormulaSource instead. The setter and notification members below do nothing.
        /// </summary>
        int IExpressionConsumer.FormulaCount
        {
            get
            {
                return 0;
            }
        }

        string IExpressionConsumer.GetFormula(int index)
        {
            return null;
        }

        /// <summary>
        /// Index 0 is the minimum, 1 the maximum, and any other index i maps to MidValues[i - 2];
        /// for example, 3 gives MidValues[1]. Callers reject out-of-range indexes before calling.
        /// </summary>
        internal virtual ConditionalFormattingColorValue GetColorValueAt(int index)
        {
            switch (index)
            {
                case MinValueIndex:
                    return this.MinValue;

                case MaxValueIndex:
                    return this.MaxValue;
            }
            return this.MidValues[index - 2];
        }

        int IExpressionConsumer.GetBaseRow()
        {
            return 0;
        }

        int IExpressionConsumer.GetBaseColumn()
        {
            return 0;
        }

        /// <summary>
        /// The ranges come straight from the owning conditional formatting's live range list.
        /// </summary>
        List<CellRange> IExpressionConsumer.GetCellRanges()
        {
            return this.ConditionalFormatting.RangesInternal;
        }

        [Obsolete]
        IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        void IExpressionConsumer.SetFormula(int index, string value)
        {
        }

        void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType change)
        {
        }

        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
        {
            return FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition conditions)
        {
        }

        int IFormulaSource.FormulaCount
        {
            get
            {
                // Two for min and max plus one per middle stop; for example, one middle stop gives
                // 3.
                return this.MidValueCollection.Count + 2;
            }
        }

        string IFormulaSource.GetFormula(int index)
        {
            if ((index < 0) || (index >= (this as IFormulaSource).FormulaCount))
            {
                throw new ArgumentOutOfRangeException();
            }
            ConditionalFormattingColorValue formulaValue = this.GetColorValueAt(index);
            // Only stops whose type IsExpressionType accepts return formula text; all others
            // return null.
            if (IsExpressionType(formulaValue.Type))
            {
                return GetFormula(formulaValue);
            }
            return null;
        }

        void IFormulaSource.SetFormula(int index, string value)
        {
            this.SetFormula(index, value);
        }

        /// <summary>
        /// The three-color rule overrides this method. Unchanged text does nothing. Otherwise the
        /// stop keeps its color, and it keeps its type when that is an expression type or switches
        /// to Formula.
        /// </summary>
        internal virtual void SetFormula(int index, string value)
        {
            if ((index < 0) || (index >= (this as IFormulaSource).FormulaCount))
            {
                throw new ArgumentOutOfRangeException();
            }
            ConditionalFormattingColorValue formulaValue = this.GetColorValueAt(index);
            if (GetFormula(formulaValue) != value)
            {
                ConditionalFormattingColorValue value3 = new ConditionalFormattingColorValue(formulaValue.Color, value, IsExpressionType(formulaValue.Type) ? formulaValue.Type : ConditionalFormattingValueType.Formula);
                switch (index)
                {
                    case MinValueIndex:
                        this.MinValue = value3;
                        break;

                    case MaxValueIndex:
                        this.MaxValue = value3;
                        break;

                    default:
                        // Replacing a list entry raises ListChanged, and with it the MidValues
                        // property change.
                        this.MidValues[index - 2] = value3;
                        break;
                }
            }
        }

        /// <summary>
        /// Formulas in these stops are restricted from multiple ranges, tables, array expressions,
        /// range results and relative formulas.
        /// </summary>
        FormulaRestrictedCondition IFormulaSource.GetRestrictions()
        {
            return FormulaRestrictedCondition.MultiRangeExpression | FormulaRestrictedCondition.Table | FormulaRestrictedCondition.ArrayExpression | FormulaRestrictedCondition.RangeResult | FormulaRestrictedCondition.RelativeFormula;
        }

        #endregion
    }
}
