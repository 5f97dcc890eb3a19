/*
 * Extends the two-color scale rule with a list of middle color stops, held in MidValueList. Its
 * formula, binary save, XML and Excel export paths share one slot layout: index 0 is the minimum,
 * 1 the maximum and 2 onward the mid values. The public constructors build the mid list through
 * InitializeMidValues, which also wires the list's change event to a MidValues property
 * notification. Subclasses that return true from IsWrapperRequired keep their middle stop
 * elsewhere, so the copy constructor, the loading constructor and GetObjectData skip the list for
 * them. Saving writes references in R1C1 style, while Excel export takes only the first mid value
 * and uses A1 style.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using System.Reflection;
using System.ComponentModel;
using System.Xml;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.Security;




namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class allow the data in cell range to show up different colors.
    /// Refers to <see cref='FarPoint.Win.Spread.RalraNo'/> class,
    /// <see cref="FarPoint.Win.Spread.ConditionalFormattingRuleBase"/> class,
    /// <see cref="FarPoint.Win.Spread.TwoColorScaleConditionalFormattingRule"/> class,
    /// <see cref="FarPoint.Win.Spread.ThreeColorScaleConditionalFormattingRule"/> class
    /// </summary>
    ///<include file='Doc/MultiColorScaleConditionalFormattingRuleClass.xml' path='MultiColorScaleConditionalFormattingRule/doc/class/*'/>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public class MultiColorScaleConditionalFormattingRule : TwoColorScaleConditionalFormattingRule, ICloneable, IExpressionConsumer, IFormulaAccessor
    {
        #region Save version

        /// <summary>
        /// Stored by GetObjectData under its own key and read back by the loading constructor.
        /// </summary>
        const int MultiColorScaleConditionalFormattingRuleSaveVersion = 0;

        #endregion Save version

        /// <summary>
        /// Backing flag for MaxMinAverageRequires; because it is NonSerialized it is false after
        /// binary deserialization until set again.
        /// </summary>
        [NonSerialized]
        internal bool NeedsMaxMinAverage = false;
        /// <summary>
        /// Backing flag for ValuesRequires, with the same NonSerialized reset to false on load.
        /// </summary>
        [NonSerialized]
        internal bool NeedsValues = false;

        #region Field

        /// <summary>
        /// Replaces MidValueList with a new collection of capacity a and attaches
        /// OnMidValuesListChanged. Removing the handler before adding it keeps it from being
        /// attached twice, so each ListChanged raises a single MidValues notification.
        /// </summary>
        internal void InitializeMidValues(int a)
        {
            MidValueList = new ConditionalFormattingColorValueCollection(a);

            MidValueList.ListChanged -= new ConditionalFormattingColorValueCollection.ListChangedEventHandler(OnMidValuesListChanged);
            MidValueList.ListChanged += new ConditionalFormattingColorValueCollection.ListChangedEventHandler(OnMidValuesListChanged);
        }
        /// <summary>
        /// Names for the slot layout that GetValueAt and the serializers follow with literal
        /// indexes: minimum 0, maximum 1, mid values from 2.
        /// </summary>
        private const int Min = 0;
        private const int Mid = 2;
        private const int Max = 1;
        /// <summary>
        /// Middle stops in slot order. InitializeMidValues creates a fresh collection each time it
        /// runs, so references to an earlier list no longer track the rule.
        /// </summary>
        internal ConditionalFormattingColorValueCollection MidValueList;
        #endregion Field

        #region Constructor

        /// <summary>
        /// Starts with room for one mid value.
        /// </summary>
        internal MultiColorScaleConditionalFormattingRule()
            : this(1)
        {
        }

        ///<include file='Doc/MultiColorScaleConditionalFormattingRuleMethod.xml' path='MultiColorScaleConditionalFormattingRule/doc/method[@name="constructor2b"]/*'/>
        public MultiColorScaleConditionalFormattingRule(int midValueCapacity, bool suppressCustomName)
            : base(suppressCustomName)
        {
            InitializeMidValues(midValueCapacity);
        }

        ///<include file='Doc/MultiColorScaleConditionalFormattingRuleMethod.xml' path='MultiColorScaleConditionalFormattingRule/doc/method[@name="constructor3b"]/*'/>
        public MultiColorScaleConditionalFormattingRule(System.Drawing.Color minColor, System.Drawing.Color maxColor, bool suppressCustomName)
            : base(minColor, maxColor, suppressCustomName)
        {
            InitializeMidValues(1);
        }

        ///<include file='Doc/MultiColorScaleConditionalFormattingRuleMethod.xml' path='MultiColorScaleConditionalFormattingRule/doc/method[@name="constructor2a"]/*'/>
        public MultiColorScaleConditionalFormattingRule(int midValueCapacity)
            : this(midValueCapacity, false)
        {
        }

        ///<include file='Doc/MultiColorScaleConditionalFormattingRuleMethod.xml' path='MultiColorScaleConditionalFormattingRule/doc/method[@name="constructor3a"]/*'/>
        public MultiColorScaleConditionalFormattingRule(System.Drawing.Color minColor, System.Drawing.Color maxColor)
            : this(minColor, maxColor, false)
        {
            InitializeMidValues(1);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        internal MultiColorScaleConditionalFormattingRule(MultiColorScaleConditionalFormattingRule rule)
            : base(rule)
        {
            // Wrapper-style subclasses return true here and keep their middle stop outside the
            // list, so nothing is copied. Otherwise each source mid value is rebuilt from its
            // color, value and type into a list sized to the source count.
            if (!IsWrapperRequired())
            {
                int count = rule.MidValueList.Count;
                InitializeMidValues(count);
                for (int i = 0; i < count; i++)
                {
                    ConditionalFormattingColorValue value = rule.MidValueList[i];
                    // New value objects are added instead of the source items, so the clone's list
                    // and the source's list hold distinct objects.
                    MidValueList.Add(new ConditionalFormattingColorValue(value.Color, value.Value, value.Type, false));
                }
            }
        }

        /// <summary>
        /// Load conditional formatting rule.
        /// </summary>
        protected MultiColorScaleConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = info.GetInt32("MultiColorScaleConditionalFormattingRuleSaveVersion");
            // Mirrors GetObjectData: MidValuesCount and the MidValues[i] entries exist only when
            // the saved rule was not a wrapper. For example, a count of 2 yields the keys
            // MidValues[0] and MidValues[1].
            if (!IsWrapperRequired())
            {
                int count = info.GetInt32("MidValuesCount");
                InitializeMidValues(count);
                for (int i = 0; i < count; i++)
                {
                    // This key format must match the one GetObjectData builds by concatenation.
                    ConditionalFormattingColorValue item = (ConditionalFormattingColorValue)info.GetValue(string.Format("MidValues[{0}]", i), typeof(ConditionalFormattingColorValue));
                    MidValueList.Add(item);
                }
            }
        }

        #endregion Constructor

        #region Method

        ///<exclude/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data goes first, then the version key. The mid list is written only when
            // IsWrapperRequired is false, so a subclass that keeps its middle stop elsewhere has
            // to store that stop itself.
            base.GetObjectData(info, context);
            info.AddValue("MultiColorScaleConditionalFormattingRuleSaveVersion", MultiColorScaleConditionalFormattingRuleSaveVersion);
            if (!IsWrapperRequired())
            {
                info.AddValue("MidValuesCount", MidValues.Count);
                for (int i = 0; i < MidValues.Count; i++)
                {
                    // Each mid value is passed with its slot index 2 + i, matching GetValueAt, and
                    // converted to R1C1 reference style before it is stored.
                    info.AddValue("MidValues[" + i.ToString() + "]", ApplyReferenceStyle(MidValues[i], 2 + i, ReferenceStyle.R1C1));
                }
            }
        }

        /// <summary>
        /// Constructs a multi-color scale conditional formatting rule.
        /// </summary>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public MultiColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue maxValue, bool suppressCustomName)
            : base(minValue, maxValue, suppressCustomName)
        {
            InitializeMidValues(1);
        }
        ///<include file='Doc/MultiColorScaleConditionalFormattingRuleMethod.xml' path='MultiColorScaleConditionalFormattingRule/doc/method[@name="constructor1a"]/*'/>
        public MultiColorScaleConditionalFormattingRule(ConditionalFormattingColorValue minValue, ConditionalFormattingColorValue maxValue)
            : this(minValue, maxValue, false)
        {
        }

        /// <summary>
        /// Forwards every change of the mid list, of whatever kind, as a single MidValues property
        /// change.
        /// </summary>
        internal virtual void OnMidValuesListChanged(object a, ConditionalFormattingColorValueCollection.ListChangedEventArgs b)
        {
            OnPropertyChanged("MidValues");
        }

        #endregion Method

        #region Property

        /// <summary>
        /// Answers from NeedsMaxMinAverage, which defaults to false.
        /// </summary>
        internal override bool MaxMinAverageRequires
        {
            get { return NeedsMaxMinAverage; }
        }

        /// <summary>
        /// Answers from NeedsValues, which is false by default.
        /// </summary>
        internal override bool ValuesRequires
        {
            get { return NeedsValues; }
        }

        ///<exclude/>
        [Obsolete]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ConditionalFormattingColorValueCollection MidValues
        {
            // Returns the live MidValueList, not a copy; the save, formula and export paths read
            // the mid values through this property.
            get
            {
                return MidValueList;
            }
        }

        #endregion Property

        /// <summary>
        /// Handles only the MidValues element and hands every other element to the base reader. A
        /// non-empty element replaces the whole list with the Value children it holds, while an
        /// empty element leaves the list as it was and the reader unmoved.
        /// </summary>
        internal override void ReadXmlColorValue(XmlNodeReader reader)
        {
            string elemName = reader.Name;
            if(string.Equals(elemName, "MidValues"))
            {
                if(!reader.IsEmptyElement)
                {
                    // The handler is detached while the list is cleared and refilled, so loading
                    // raises no MidValues notifications; it is reattached after the closing tag.
                    MidValueList.ListChanged -= new ConditionalFormattingColorValueCollection.ListChangedEventHandler(OnMidValuesListChanged);
                    MidValueList.Clear();

                    // Remembers the element name to recognize the matching end tag; nested
                    // elements with other names are skipped one read at a time.
                    string midValuesElemName = reader.Name;
                    reader.Read();

                    // On Value elements the loop advances only through the deserializer call,
                    // which must leave the reader past that element.
                    while(!(reader.NodeType == XmlNodeType.EndElement && reader.Name == midValuesElemName))
                    {
                        if(reader.Name == "Value")
                        {
                            MidValueList.Add((ConditionalFormattingColorValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingColorValue)));
                        }
                        else
                        {
                            reader.Read();
                        }
                    }

                    // Steps past the closing MidValues tag so the caller sees the next node.
                    reader.Read();
                    MidValueList.ListChanged += new ConditionalFormattingColorValueCollection.ListChangedEventHandler(OnMidValuesListChanged);
                }
            }
            else
            {
                base.ReadXmlColorValue(reader);
            }
        }

        /// <summary>
        /// Writes the base color values, then a MidValues element with one Value child per mid
        /// stop. The three-color subclass is excluded because it writes its own single MidValue
        /// element.
        /// </summary>
        internal override void WriteXmlColorValues(XmlTextWriter writer)
        {
            base.WriteXmlColorValues(writer);
            if(!(this is ThreeColorScaleConditionalFormattingRule))
            {
                writer.WriteStartElement("MidValues");
                ConditionalFormattingColorValueCollection collection = MidValues;
                Assembly assembly = Assembly.GetExecutingAssembly();
                int i = 0;
                int count = collection.Count;
                while(i < count)
                {
                    // Slot index 2 + i and R1C1 style match what GetObjectData stores for the same
                    // stop.
                    Serializer.SerializeObject(ApplyReferenceStyle(collection[i], 2 + i, ReferenceStyle.R1C1), "Value", writer, assembly);
                    i++;
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Determines whether the mid value is valid. Throws an exception if it is null.
        /// </summary>
        /// <param name="value">The mid value to check.</param>
        /// <returns>true if the value type can be used as a mid value; otherwise false.</returns>
        protected bool IsMidValueValid(ConditionalFormattingColorValue value)
        {
            // Null is rejected with an exception rather than a false result, so a null middle stop
            // surfaces as ArgumentNullException.
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            // Only these four value types are accepted for a middle stop; any other type returns
            // false.
            switch (value.Type)
            {
                case ConditionalFormattingValueType.Number:
                case ConditionalFormattingValueType.Percent:
                case ConditionalFormattingValueType.Formula:
                case ConditionalFormattingValueType.Percentile:
                    return true;
                default:
                    return false;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Goes through the copy constructor, so the clone gets fresh mid value objects.
        /// </summary>
        object ICloneable.Clone()
        {
            return new MultiColorScaleConditionalFormattingRule(this);
        }

        #endregion ICloneable Members

        /// <summary>
        /// Builds the Excel threshold list from the base pair. With no mid values the result is
        /// [min, max]; otherwise it is [min, first mid, max]. With three mid values, only
        /// MidValues[0] is exported and the array still has length 3.
        /// </summary>
        internal override CT_Cfvo[] GetExcelCfvos()
        {
            CT_Cfvo[] thresholds = base.GetExcelCfvos();
            int count = MidValues.Count;
            CT_Cfvo[] thresholdArray = new CT_Cfvo[count > 0 ? 3 : 2];
            thresholdArray[0] = thresholds[0];
            if (count > 0)
            {
                // Excel export uses A1 references, so the mid value in slot 2 is converted with A1
                // style rather than the R1C1 style used for saving.
                thresholdArray[1] = ToCfvo(ApplyReferenceStyle(MidValues[0], 2, ReferenceStyle.A1));
                thresholdArray[2] = thresholds[1];
            }
            else
            {
                thresholdArray[1] = thresholds[1];
            }
            return thresholdArray;
        }

        /// <summary>
        /// Colors follow the same order and count as GetExcelCfvos, so each threshold lines up with
        /// its color by index; the mid color comes from MidValues[0] only.
        /// </summary>
        internal override CT_Color[] GetExcelColors()
        {
            CT_Color[] colors = base.GetExcelColors();
            int count = MidValues.Count;
            CT_Color[] cTColorArray = new CT_Color[(count > 0) ? 3 : 2];
            cTColorArray[0] = colors[0];
            if (count > 0)
            {
                cTColorArray[1] = ExcelXMLHelpers.GetCT_ColorByColor(MidValues[0].Color);
                cTColorArray[2] = colors[1];
            }
            else
            {
                cTColorArray[1] = colors[1];
            }
            return cTColorArray;
        }

        #region IExpressionConsumer Members

        /// <summary>
        /// The expression-consumer view exposes no formulas; formula access to the stops goes
        /// through IFormulaAccessor.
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
        /// Maps a slot index to its stop: 0 is the minimum, 1 the maximum, and 2 onward
        /// MidValues[index - 2], so index 3 gives MidValues[1]. Nothing is range-checked here;
        /// callers check against FormulaCount first.
        /// </summary>
        internal virtual ConditionalFormattingColorValue GetValueAt(int index)
        {
            switch (index)
            {
                case 0:
                    return MinValue;
                case 1:
                    return MaxValue;
                default:
                    return MidValues[index - 2];
            }
        }

        int IExpressionConsumer.GetBaseRow() { return 0; }
        int IExpressionConsumer.GetBaseColumn() { return 0; }
        /// <summary>
        /// Returns the owning ConditionalFormatting's own range list, with the base row and column
        /// fixed at 0.
        /// </summary>
        List<CellRange> IExpressionConsumer.GetCellRanges() { return ConditionalFormatting.RangesInternal; }
        [Obsolete] IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider { get { return null; } set { } }
        void IExpressionConsumer.SetFormula(int index, string value) { }
        void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType change) { }
        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index) { return FormulaRestrictedCondition.None; }
        void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition failed) { }

        #endregion IExpressionConsumer Members

        #region IFormulaAccessor Members

        /// <summary>
        /// Two fixed slots plus one per mid value; for example, one mid value gives 3 slots,
        /// indexes 0 to 2.
        /// </summary>
        int IFormulaAccessor.FormulaCount
        {
            get
            {
                return MidValues.Count + 2;
            }
        }

        /// <summary>
        /// Returns a slot's formula text only when IsFormula accepts that stop's type; any other
        /// stop yields null.
        /// </summary>
        string IFormulaAccessor.GetFormula(int index)
        {
            if (index < 0 || index >= ((IFormulaAccessor)this).FormulaCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }
            ConditionalFormattingColorValue value = GetValueAt(index);
            if (IsFormula(value.Type))
            {
                return GetFormula(value);
            }
            return null;
        }

        /// <summary>
        /// Delegates to the virtual SetFormula, so a subclass override handles the write.
        /// </summary>
        void IFormulaAccessor.SetFormula(int index, string value)
        {
            SetFormula(index, value);
        }

        /// <summary>
        /// Replaces the stop at a slot with a new value that keeps the same color and holds the
        /// given text, but only when the text differs from the current formula. A stop whose type
        /// already passes IsFormula keeps that type, and any other type becomes Formula, so setting
        /// a formula on a numeric minimum turns it into a Formula stop. Minimum and maximum go
        /// through their property setters and mid stops through the list indexer.
        /// </summary>
        internal virtual void SetFormula(int index, string value)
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
                        MidValues[index - 2] = newValue;
                        break;
                }
            }
        }
        /// <summary>
        /// Combines five restriction flags into one bit set that is returned for every slot.
        /// </summary>
        FormulaRestrictedCondition IFormulaAccessor.GetRestrictions()
        {
            return FormulaRestrictedCondition.RelativeFormula | FormulaRestrictedCondition.RangeResult | FormulaRestrictedCondition.MultiRangeExpression | FormulaRestrictedCondition.Table | FormulaRestrictedCondition.ArrayExpression;
        }

        #endregion IFormulaAccessor Members
    }
}
