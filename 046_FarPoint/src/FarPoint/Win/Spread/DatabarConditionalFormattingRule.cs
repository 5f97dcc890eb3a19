/*
 * Implements a data bar conditional formatting rule whose settings all live in the DatabarCfRule
 * held in worksheetRule. Every public property reads through that object, and each setter writes
 * back only on a real change and then raises a change notification. Constructors send defaults,
 * copies or worksheet-rule values through Init. The same settings are kept by versioned binary
 * serialization and by XML, as attributes plus Minimum and Maximum child elements. Painting has
 * two paths: PaintValue scales a raw cell number between MinCompareValue and MaxCompareValue
 * itself, while PaintResult draws from a bar length and axis fraction already held in a
 * CfExecutedResult; both share DrawAxis and the same border, fill and gradient steps. The rule can
 * also print to PDF when it has no gradient, export a SpreadsheetML cfRule entity, and expose its
 * two bounds as formulas.
 */
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using System;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using FarPoint.PDF;
using FarPoint.Excel;
using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using System.Collections.Generic;
using System.Globalization;
using FarPoint.CalcEngine;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
using EntityClassLibrary = FarPoint.Excel.EntityClassLibrary;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The type converter makes designer code serialization recreate the rule through its public
    /// parameterless constructor, as DatabarRuleTypeConverter at the end of the class describes.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(DatabarConditionalFormattingRule.DatabarRuleTypeConverter))]
    public class DatabarConditionalFormattingRule : PrePaintTextConditionalFormattingRule, ICloneable, IPdfPrintableRule, IConditionalFormattingRule, INotifyPropertyChanged, JalneFenExporter, IConditionalFormattingDataRule, IExpressionConsumer, IFormulaSource, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        /// <summary>
        /// Inherit is the direction that WriteXmlAttributes leaves out; the default constructor
        /// sets the same value.
        /// </summary>
        const RightToLeft defaultDirection = RightToLeft.Inherit;
        /// <summary>
        /// Written with every binary save. The deserialization constructor reads MaxLength and
        /// MinLength only when the saved version is above dataBarSaveSaveVersionPrior2 (1). Version
        /// 2 data therefore carries them, and version 0 or 1 data keeps whatever the worksheet rule
        /// already holds.
        /// </summary>
        const int dataBarSaveVersion = 2;
        RightToLeft _direction;
        DataBarAxisPosition _axisPosition;
        ConditionalFormattingValue _minimum;
        ConditionalFormattingValue _maximum;
        
        /// <summary>
        /// Lower bound that PaintValue scales raw values against. It is not serialized, so a rule
        /// loaded by the deserialization constructor has 0 here until MinCompareValue is assigned.
        /// The worksheet-rule constructor sets it from minCompare.
        /// </summary>
        [NonSerialized]
        private double _minValue;
        /// <summary>
        /// Upper bound paired with _minValue. When this one is the smaller, PaintValue swaps the
        /// two before scaling.
        /// </summary>
        [NonSerialized]
        private double _maxValue;

        Color _fillColor;
        bool _showBorder;       
        Color _borderColor;       
        bool _useNativeFillColor;       
        Color _nativeFillColor;        
        bool _useNativeBorderColor;        
        Color _nativeBorderColor;        
        Color _axisColor;
        bool _gradient;
        /// <summary>
        /// Save versions older than dataBarSaveVersion. The deserialization constructor compares
        /// against the value 1 to decide whether length limits were saved.
        /// </summary>
        const int dataBarSaveVersionPrior1 = 0;
        const int dataBarSaveSaveVersionPrior2 = 1;

        [NonSerialized]
        private IObjectExpressionSupport _objectExpressionSupport;

        /// <summary>
        /// Builds the worksheet-side rule as a DatabarCfRuleAdapter around this instance. Every
        /// property below casts worksheetRule to DatabarCfRule, so this is the object they all read
        /// and write. UsesCommonData returns true for this type, so the base rule is created only
        /// if a subclass overrides it.
        /// </summary>
        internal override CfRule CreateWorksheetRule()
        {
            if (UsesCommonData())
            {
                return new DatabarCfRuleAdapter(this);
            }
            return base.CreateWorksheetRule();
        }

        internal override bool UsesCommonData()
        {
            return true;
        }

        /// <summary>
        /// Exact type test: a subclass is not treated as special, even though it inherits
        /// everything else.
        /// </summary>
        internal override bool IsSpecialRule()
        {
            return GetType() == typeof(DatabarConditionalFormattingRule);
        }
       
        /// <summary>
        /// Always asks that the rule's cell range be invalidated.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded => true; 

        /// <summary>
        /// Applies all thirteen settings through the public setters, so each value goes through the
        /// same conversion into worksheetRule as an assignment from user code. The native*
        /// parameters feed the Negative* properties.
        /// </summary>
        void Init(
            ConditionalFormattingValue minimum,
            ConditionalFormattingValue maximum,
            bool gradient, 
            Color fillColor, 
            bool showBorder, 
            Color borderColor, 
            RightToLeft direction, 
            Color nativeFillColor, 
            bool useNativeFillColor, 
            Color nativeBorderColor, 
            bool useNativeBorderColor, 
            DataBarAxisPosition axisPosition, 
            Color axisColor)
        {
            // The depth counter brackets the whole batch of assignments and is lowered again once
            // the last setter has run.
            suspendDepth += 1;
            // New ConditionalFormattingValue objects are built from Value and Type, so the rule
            // does not hold on to the caller's instances. Minimum is set before Maximum, and each
            // setter rejects a type meant for the other bound: passing AutoMax as the minimum
            // throws.
            Minimum = new ConditionalFormattingValue(minimum.Value, minimum.Type);
            Maximum = new ConditionalFormattingValue(maximum.Value, maximum.Type);
            Gradient = gradient;
            FillColor = fillColor;
            ShowBorder = showBorder;
            BorderColor = borderColor;
            Direction = direction;
            NegativeFillColor = nativeFillColor;
            UseNegativeFillColor = useNativeFillColor;
            NegativeBorderColor = nativeBorderColor;
            UseNegativeBorderColor = useNativeBorderColor;
            AxisPosition = axisPosition;
            AxisColor = axisColor;
            suspendDepth -= 1;
        }

        /// <summary>
        /// Behaves exactly like the parameterless constructor; the argument is ignored.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DatabarConditionalFormattingRule(bool suppressCustomName)
            : this()
        {
        }

        /// <summary>
        /// Two flags: index 0 belongs to Minimum and index 1 to Maximum, and the matching setter
        /// clears its flag when it stores a new value. Binary deserialization does not run field
        /// initializers, so after loading the array can be null; that is why both setters test it
        /// before use.
        /// </summary>
        [NonSerialized]
        private bool[] _nonCellSetVal = new bool[2];
                                

        /// <summary>
        /// Skips Init entirely, so the settings are whatever the worksheet rule reports. This
        /// constructor assigns worksheetRule only when createShared is true, and every property
        /// cast depends on that object being present.
        /// </summary>
        internal DatabarConditionalFormattingRule(bool skip1, bool createShared)
        {
         
            if (createShared)
            {
                worksheetRule = CreateWorksheetRule();
            }


        }

        /// <summary>
        /// Create a new DatabarConditionalFormattingRule.
        /// </summary>
        public DatabarConditionalFormattingRule():base((IPrePaintTextConditionalFormattingRule[])null)
        {
           
            // Defaults: automatic minimum and maximum, no gradient, a fill of RGB(99,142,198), no
            // border, black border and axis colors, inherited direction, red negative fill in use,
            // black negative border not in use, and an automatic axis. These match the
            // DefaultValue attributes and the values WriteXmlAttributes omits.
            Init(new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMin), new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMax), false, Color.FromArgb(99, 142, 198), false, Color.Black, RightToLeft.Inherit, Color.Red, true, Color.Black, false, DataBarAxisPosition.Automatic, Color.Black);
        }

        /// <summary>
        /// Copies every setting through the source's public getters. Colors therefore arrive
        /// already converted to System.Drawing colors, and Init re-creates the bound objects. The
        /// private compare values are not copied by this constructor.
        /// </summary>
        internal DatabarConditionalFormattingRule(DatabarConditionalFormattingRule sourceRule)
            : base(sourceRule)
        {
            Init(sourceRule.Minimum, sourceRule.Maximum, sourceRule.Gradient, sourceRule.FillColor, sourceRule.ShowBorder, sourceRule.BorderColor, sourceRule.Direction, sourceRule.NegativeFillColor, sourceRule.UseNegativeFillColor, sourceRule.NegativeBorderColor, sourceRule.UseNegativeBorderColor, sourceRule.AxisPosition, sourceRule.AxisColor);
        }

        /// <summary>
        /// Builds a standalone rule from a worksheet DatabarCfRule whose bounds are already
        /// evaluated. Both bounds become Number values (minCompare and maxCompare), the colors are
        /// resolved against the workbook, and direction and axis position are mapped through
        /// CfValueConverter.
        /// </summary>
        internal DatabarConditionalFormattingRule(DatabarCfRule scRule, SpreadWorkbookImpl workbook, double minCompare, double maxCompare) : base((IPrePaintTextConditionalFormattingRule[])null)
        {
            Init(
                new ConditionalFormattingValue(minCompare, ConditionalFormattingValueType.Number),
                new ConditionalFormattingValue(maxCompare, ConditionalFormattingValueType.Number),
                scRule.Gradient, 
                scRule.FillColor.ToDrawingColor(workbook),
                scRule.ShowBorder,
                scRule.BorderColor.ToDrawingColor(workbook),
                CfValueConverter.ToRightToLeft(scRule.Direction),
                scRule.NegativeFillColor.ToDrawingColor(workbook),
                scRule.UseNegativeFillColor,
                scRule.NegativeBorderColor.ToDrawingColor(workbook),
                scRule.UseNegativeBorderColor,
                CfValueConverter.ToAxisPosition(scRule.AxisPosition),
                scRule.AxisColor.ToDrawingColor(workbook)
                );

            // The worksheet rule's ShowValue is the inverse of ShowConditionalFormatOnly: hiding
            // the value means only the bar is painted.
            ShowConditionalFormatOnly = !scRule.ShowValue;
            // The numeric bounds are also stored directly, because PaintValue reads
            // MinCompareValue and MaxCompareValue rather than evaluating Minimum and Maximum.
            _minValue = minCompare;
            _maxValue = maxCompare;
        }

        /// <summary>
        /// Deserialize the databar rule.
        /// </summary>
        protected DatabarConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Raised while the stored settings are applied through the setters, as in Init.
            suspendDepth += 1;  
            // Every save written by GetObjectData carries this entry; SerializationInfo.GetInt32
            // throws if it is missing.
            int version = info.GetInt32("DatabarConditionalFormattingRuleSaveVersion");
            AxisColor = (Color)info.GetValue("AxisColor", typeof(Color));
            AxisPosition = (DataBarAxisPosition)info.GetValue("AxisPosition", typeof(DataBarAxisPosition));
            BorderColor = (Color)info.GetValue("BorderColor", typeof(Color));
            Direction = (RightToLeft)info.GetValue("Direction", typeof(RightToLeft));
            FillColor = (Color)info.GetValue("FillColor", typeof(Color));
            Gradient = info.GetBoolean("Gradient");
            Maximum = (ConditionalFormattingValue)info.GetValue("Maximum", typeof(ConditionalFormattingValue));
            Minimum = (ConditionalFormattingValue)info.GetValue("Minimum", typeof(ConditionalFormattingValue));
            NegativeBorderColor = (Color)info.GetValue("NegativeBorderColor", typeof(Color));
            NegativeFillColor = (Color)info.GetValue("NegativeFillColor", typeof(Color));
            ShowBorder = info.GetBoolean("ShowBorder");
            UseNegativeBorderColor = info.GetBoolean("UseNegativeBorderColor");
            UseNegativeFillColor = info.GetBoolean("UseNegativeFillColor");
            // Version 2 passes the test (2 > 1) and reads both lengths.
            if (version > dataBarSaveSaveVersionPrior2)
            {
                MaxLength = info.GetInt32("MaxLength");
                MinLength = info.GetInt32("MinLength");
            }
            suspendDepth -= 1;

        }

        /// <summary>
        /// Serialize the databar rule.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data goes first. Every entry name here must match, letter for letter, the name
            // read back by the deserialization constructor.
            base.GetObjectData(info, context);
            info.AddValue("DatabarConditionalFormattingRuleSaveVersion", dataBarSaveVersion);
            info.AddValue("AxisColor", AxisColor);
            info.AddValue("AxisPosition", AxisPosition);
            info.AddValue("BorderColor", BorderColor);
            info.AddValue("Direction", Direction);
            info.AddValue("FillColor", FillColor);
            info.AddValue("Gradient", Gradient);
            // ResolveValue hands back the same value for either index and for any reference style,
            // so the bounds are saved exactly as the properties report them.
            info.AddValue("Maximum", ResolveValue(Maximum, 1, ReferenceStyle.R1C1));
            info.AddValue("Minimum", ResolveValue(Minimum, 0, ReferenceStyle.R1C1));
            info.AddValue("NegativeBorderColor", NegativeBorderColor);
            info.AddValue("NegativeFillColor", NegativeFillColor);
            info.AddValue("ShowBorder", ShowBorder);
            info.AddValue("UseNegativeBorderColor", UseNegativeBorderColor);
            info.AddValue("UseNegativeFillColor", UseNegativeFillColor);
            // Length limits are always written, which is what lets version 2 data carry them.
            info.AddValue("MaxLength", MaxLength);
            info.AddValue("MinLength", MinLength);
        }

        /// <summary>
        /// Serializes the rule properties to the text writer.
        /// </summary>
        /// <param name="textWriter">The text writer.</param>
        internal override void WriteXmlAttributes(XmlTextWriter textWriter)
        {
            // Only settings that differ from the constructor defaults become attributes. Reading
            // therefore depends on starting from a default rule and applying just the attributes
            // that are present.
            base.WriteXmlAttributes(textWriter);

            CultureInfo ci = CultureInfo.InvariantCulture;
            // System.Drawing.Color equality also compares whether a color is named. A black built
            // from ARGB numbers is therefore not == Color.Black and gets written, and it reads
            // back with the same ARGB value.
            if (AxisColor != Color.Black)
                textWriter.WriteAttributeString("axisColor", ColorTranslator.ToHtml(AxisColor));

            if (AxisPosition != DataBarAxisPosition.Automatic)
                textWriter.WriteAttributeString("axisPosition", AxisPosition.ToString());

            if (BorderColor != Color.Black)
                textWriter.WriteAttributeString("borderColor", ColorTranslator.ToHtml(BorderColor));

            if (Direction != defaultDirection)
                textWriter.WriteAttributeString("direction", Direction.ToString());

            // The fill default is not a named color, so the comparison is made on ARGB values to
            // avoid the naming part of Color's == test.
            if (FillColor.ToArgb() != Color.FromArgb(99, 142, 198).ToArgb())
                textWriter.WriteAttributeString("fillColor", ColorTranslator.ToHtml(FillColor));

            // Boolean settings default to false, except UseNegativeFillColor, so only the
            // non-default state is written: True for these flags and False for that one.
            if (Gradient)
                textWriter.WriteAttributeString("gradient", Boolean.TrueString);

            if (NegativeBorderColor != Color.Black)
                textWriter.WriteAttributeString("negativeBorderColor", ColorTranslator.ToHtml(NegativeBorderColor));

            if (NegativeFillColor != Color.Red)
                textWriter.WriteAttributeString("negativeFillColor", ColorTranslator.ToHtml(NegativeFillColor));

            if (ShowBorder)
                textWriter.WriteAttributeString("showBorder", Boolean.TrueString);

            if (UseNegativeBorderColor)
                textWriter.WriteAttributeString("useNegativeBorderColor", Boolean.TrueString);

            // The default is true, so only false is ever written.
            if (!UseNegativeFillColor)
                textWriter.WriteAttributeString("useNegativeFillColor", Boolean.FalseString);

            // 100 and 0 are treated as the default maximum and minimum lengths; other values are
            // written with int.ToString.
            if (MaxLength != 100)
                textWriter.WriteAttributeString("maxLength", MaxLength.ToString());

            if (MinLength != 0)
                textWriter.WriteAttributeString("minLength", MinLength.ToString());

            
        }

        /// <summary>
        /// Serializes elements and sub elements to the text writer.
        /// </summary>
        /// <param name="textWriter">The text writer.</param>
        internal override void WriteXmlContent(XmlTextWriter textWriter)
        {
            // The bounds are written as Minimum and Maximum child elements after the base content,
            // and ReadXmlElement matches those same element names.
            base.WriteXmlContent(textWriter);

            // The executing assembly is handed to Serializer along with each object.
            Assembly asm = Assembly.GetExecutingAssembly();

            // Serialize Minimum
            Serializer.SerializeObject(ResolveValue(Minimum, 0, ReferenceStyle.R1C1), "Minimum", textWriter, asm);


            // Serialize Maximum
            Serializer.SerializeObject(ResolveValue(Maximum, 1, ReferenceStyle.R1C1), "Maximum", textWriter, asm);


        }

        /// <summary>
        /// Returns val as given. Callers still pass index 0 for Minimum and 1 for Maximum, R1C1
        /// when saving and A1 when exporting.
        /// </summary>
        internal ConditionalFormattingValue ResolveValue(ConditionalFormattingValue val, int idx, ReferenceStyle referenceStyle)
        {
            return val;
        }
        

        /// <summary>
        /// Parses a XmlNodeReader and deserializes attributes of the Databar.
        /// </summary>
        /// <param name="reader">The reader.</param>
        internal override void ReadXmlAttribute(XmlNodeReader reader)
        {
            // Each attribute name matches one written by WriteXmlAttributes, and any other name is
            // passed to the base class. Colors come back through ColorTranslator.FromHtml, which
            // reads both color names and the #RRGGBB form that ToHtml produces.
            switch(reader.Name)
            {
                case "axisColor":
                    AxisColor = ColorTranslator.FromHtml(reader.Value);
                    break;
                case "axisPosition":
                    // Enum.Parse accepts the member names that ToString wrote; an unknown name
                    // throws ArgumentException.
                    AxisPosition = (DataBarAxisPosition)Enum.Parse(typeof(DataBarAxisPosition), reader.Value);
                    break;
                case "borderColor":
                    BorderColor = ColorTranslator.FromHtml(reader.Value);
                    break;
                case "direction":
                    Direction = (RightToLeft)Enum.Parse(typeof(RightToLeft), reader.Value);
                    break;
                case "fillColor":
                    FillColor = ColorTranslator.FromHtml(reader.Value);
                    break;
                case "gradient":
                    // Boolean.Parse accepts True or False in any letter case and throws
                    // FormatException on anything else.
                    Gradient = Boolean.Parse(reader.Value);
                    break;
                case "negativeBorderColor":
                    NegativeBorderColor = ColorTranslator.FromHtml(reader.Value);
                    break;
                case "negativeFillColor":
                    NegativeFillColor = ColorTranslator.FromHtml(reader.Value);
                    break;
                case "showBorder":
                    ShowBorder = Boolean.Parse(reader.Value);
                    break;
                case "useNegativeBorderColor":
                    UseNegativeBorderColor = Boolean.Parse(reader.Value);
                    break;
                case "useNegativeFillColor":
                    UseNegativeFillColor = Boolean.Parse(reader.Value);
                    break;
                case "maxLength":
                    MaxLength = Int32.Parse(reader.Value);
                    break;
                case "minLength":
                    MinLength = Int32.Parse(reader.Value);
                    break;
                default:
                    base.ReadXmlAttribute(reader);
                    break;
            }
                      
        }

        /// <summary>
        /// Parses a XmlNodeReader and deserializes the element and its child elements.
        /// </summary>
        /// <param name="reader">The reader.</param>
        internal override void ReadXmlElement(XmlNodeReader reader)
        {
            // Each child element is deserialized into a new ConditionalFormattingValue and applied
            // through the setter, so the usual type checks apply: a Minimum element holding an
            // AutoMax value throws.
            switch (reader.Name)
            {
                case "Maximum":
                    Maximum =
                        (ConditionalFormattingValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingValue));
                    break;
                case "Minimum":
                    Minimum =
                        (ConditionalFormattingValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingValue));
                    break;
                default:
                    base.ReadXmlElement(reader);
                    break;
            }
        }

        /// <summary>
        /// A databar rule holds no nested rules.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override IPrePaintTextConditionalFormattingRule[] GetAllRules()
        {
            return null;
        }

        /// <summary>
        /// Gets or sets the direction in which the bar is drawn.
        /// </summary>
        [DefaultValue(RightToLeft.Inherit)]
        public RightToLeft Direction
        {
            get
            {              
                // Nothing is cached here: every read converts the worksheet rule's own direction
                // value.
                return CfValueConverter.ToRightToLeft(((DatabarCfRule)worksheetRule).Direction);
            }
            set
            {
                // The setters in this class share one pattern. Each compares against its own
                // getter, writes into worksheetRule only when the value differs, then raises the
                // notification, so assigning the current value changes nothing and raises nothing.
                if (Direction != value)
                {
                  ((DatabarCfRule)worksheetRule).Direction = CfValueConverter.ToDataBarDirection(value);
                    OnPropertyChanged("Direction");
                }
            }
        }

        [DefaultValue(DataBarAxisPosition.Automatic)]
        public DataBarAxisPosition AxisPosition
        {
            get
            {              
                return CfValueConverter.ToAxisPosition(((DatabarCfRule)worksheetRule).AxisPosition);
            }
            set
            {
                if (AxisPosition != value)
                {                      
                    ((DatabarCfRule)worksheetRule).AxisPosition = CfValueConverter.ToDataBarAxisPosition(value);
                    OnPropertyChanged("AxisPosition");
                }
            }
        }

        [DefaultValue(typeof(ConditionalFormattingValue), "AutoMin")]
        public ConditionalFormattingValue Minimum
        {
            get
            {                
                // Reading converts the stored worksheet value into a ConditionalFormattingValue.
                // An attached rule uses its sheet's worksheet and the top-left cell that
                // FindTopLeft reports for the formatted ranges; a detached rule uses no worksheet
                // and position -1, -1.
                if(IsAttachedToWorksheet)
                {
                    SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting, out var row, out var col);
                    return CfValueConverter.ToConditionalFormattingValue(((DatabarCfRule)worksheetRule).GetValue(0), ConditionalFormatting.SheetView?.Worksheet, row, col);
                }
                else
                {
                    return CfValueConverter.ToConditionalFormattingValue(((DatabarCfRule)worksheetRule).GetValue(0), null, -1, -1);
                }
            }
            set
            {
                // The current value comes from the getter, so the comparison is made against the
                // converted worksheet value, not against a stored field.
                ConditionalFormattingValue minimum = Minimum;
                if (minimum != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }
             
                    ConditionalFormattingValue oldMin = minimum;
                    // A minimum may not take a maximum-only type. Max or AutoMax is rejected with
                    // ArgumentOutOfRangeException before anything is stored.
                    if (value.Type == ConditionalFormattingValueType.Max || value.Type == ConditionalFormattingValueType.AutoMax)
                    {
                        throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.DataBarRule.Minimum"));
                    }
                    
                    ConditionalFormatting cf = ((IConditionalFormattingRule)this).ConditionalFormatting;
                    bool discreteChange = cf != null && CanPairValues(minimum, value);
                    bool stopRange = HasFormulaOperand(_maximum, value);
                    bool nonCellSet = _nonCellSetVal != null ? _nonCellSetVal[0] : false;

                    // Storing a new minimum clears the first flag of _nonCellSetVal.
                    if (nonCellSet)
                    {
                        _nonCellSetVal[0] = false;
                    }

                    minimum = value;
                    // Attached rules convert the value against the owning worksheet, anchored at the
                    // top-left cell of the formatted ranges, and detached ones without it at row 0, column 0.
                    if (IsAttachedToWorksheet)
                    {
                        SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting, out var row, out var col);
                        ((DatabarCfRule)worksheetRule).SetValue(0, CfValueConverter.ToValue(minimum, ConditionalFormatting.SheetView?.Worksheet, row, col));
                    }
                    else
                    {
                        ((DatabarCfRule)worksheetRule).SetValue(0, CfValueConverter.ToValue(minimum, null, 0, 0));                        
                    }                   
                    OnPropertyChanged("Minimum");                  
                }
            }
        }

        /// <summary>
        /// Numeric lower bound read by PaintValue. It is set directly and is not derived from
        /// Minimum in this class.
        /// </summary>
        internal double MinCompareValue
        { 
            get => _minValue; 
            set => _minValue = value; 
        }

        internal double MaxCompareValue 
        { 
            get => _maxValue; 
            set => _maxValue = value; 
        }

        /// <summary>
        /// Passed straight to the worksheet rule with no range check; the XML code treats 100 as
        /// the default.
        /// </summary>
        internal int MaxLength
        { 
            get => ((DatabarCfRule)worksheetRule).MaxLength; 
            set => ((DatabarCfRule)worksheetRule).MaxLength = value; 
        }

        /// <summary>
        /// Passed straight to the worksheet rule with no range check; the XML code treats 0 as the
        /// default.
        /// </summary>
        internal int MinLength
        {
            get => ((DatabarCfRule)worksheetRule).MinLength; 
            set => ((DatabarCfRule)worksheetRule).MinLength = value; 
        }

       [DefaultValue(typeof(ConditionalFormattingValue), "AutoMax")]
        public ConditionalFormattingValue Maximum
        {
            get
            {
                if(IsAttachedToWorksheet)
                {
                    SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting, out int row, out int col);
                    return CfValueConverter.ToConditionalFormattingValue(((DatabarCfRule)worksheetRule).GetValue(1), ConditionalFormatting.SheetView?.Worksheet, row, col);
                }
                else
                {
                    return CfValueConverter.ToConditionalFormattingValue(((DatabarCfRule)worksheetRule).GetValue(1), null, -1, -1);
                }
            }
            set
            {
                ConditionalFormattingValue maximum = Maximum;
                // Mirrors the Minimum setter with the types swapped: Min and AutoMin are rejected.
                if (maximum != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }

                    ConditionalFormattingValue oldMax = maximum;
                    if (value.Type == ConditionalFormattingValueType.Min || value.Type == ConditionalFormattingValueType.AutoMin)
                    {
                        throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.DataBarRule.Maximum"));
                    }
                    
                    ConditionalFormatting cf = ((IConditionalFormattingRule)this).ConditionalFormatting;
                    bool discreteChange = cf != null && CanPairValues(maximum, value);
                    bool stopRange = HasFormulaOperand(oldMax, value);
                    // Uses the second flag of _nonCellSetVal, the one kept for Maximum.
                    bool nonCellSet = _nonCellSetVal != null ? _nonCellSetVal[1] : false;
                    if (nonCellSet)
                    {
                        _nonCellSetVal[1] = false;
                    }

                    maximum = value;
                    if (IsAttachedToWorksheet)
                    {
                        SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting, out int row, out int col);
                        ((DatabarCfRule)worksheetRule).SetValue(1, CfValueConverter.ToValue(maximum, ConditionalFormatting.SheetView?.Worksheet, row, col));
                    }
                    else
                    {
                        ((DatabarCfRule)worksheetRule).SetValue(1, CfValueConverter.ToValue(maximum, null, 0, 0));                        
                    }                 
                    OnPropertyChanged("Maximum");

                }
            }
        }

        [DefaultValue(typeof(Color), "99, 142, 198")]
        public Color FillColor
        {
            get
            {  
                // An attached rule resolves the stored color against the workbook of its
                // worksheet, which becomes null when GetWorksheet returns null. A detached rule
                // converts with no workbook.
                if (IsAttachedToWorksheet)
                {
                    return ((DatabarCfRule)worksheetRule).FillColor.ToDrawingColor(worksheetRule.GetWorksheet()?.Workbook);
                }
                else
                {                   
                    GrapeCity.Spreadsheet.Color clr = ((DatabarCfRule)worksheetRule).FillColor;                   
                    return clr.ToGdiColor((IWorkbook)null);
                }              
            }
            set
            {
                // The comparison uses Color's ==, so a color with the same ARGB but a different
                // name still counts as a change and is stored through ToColorData.
                Color fillColor = FillColor;
                if (fillColor != value)
                {
                    ((DatabarCfRule)worksheetRule).FillColor = value.ToColorData();                  

                    OnPropertyChanged("FillColor");
                }
            }
        }

        [DefaultValue(false)]
        public bool ShowBorder
        {
            get
            {
                return ((DatabarCfRule)worksheetRule).ShowBorder; 
            }
            set
            {
                bool showBorder = ShowBorder;
                if (showBorder != value)
                {
                    ((DatabarCfRule)worksheetRule).ShowBorder = value;
                    OnPropertyChanged("ShowBorder");
                }
            }
        }

        [DefaultValue(typeof(Color), "Black")]
        public Color BorderColor
        {
            get
            {
               
                if (IsAttachedToWorksheet)
                {
                    return ((DatabarCfRule)worksheetRule).BorderColor.ToDrawingColor(worksheetRule.GetWorksheet()?.Workbook);
                }
                else
                {
                    GrapeCity.Spreadsheet.Color clr = ((DatabarCfRule)worksheetRule).BorderColor;
                    return clr.ToGdiColor((IWorkbook)null);
                }
            }
            set
            {
                Color borderColor = BorderColor;
                if (borderColor != value)
                {
                    ((DatabarCfRule)worksheetRule).BorderColor = value.ToColorData();
                    // The extra argument is ShowBorder, the condition under which painting
                    // actually uses BorderColor. The other color setters pass their own condition
                    // of the same kind.
                    OnPropertyChanged("BorderColor", ShowBorder);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use negative color to paint nagative value
        /// </summary>
        [DefaultValue(true)]
        public bool UseNegativeFillColor
        {
            get
            {
                return ((DatabarCfRule)worksheetRule).UseNegativeFillColor;
            }
            set
            {
                bool useNativeFillColor = UseNegativeFillColor;
                if (useNativeFillColor != value)
                {

                    ((DatabarCfRule)worksheetRule).UseNegativeFillColor = value;

                    OnPropertyChanged("UseNegativeFillColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the color to paint negative fill bar
        /// </summary>
        [DefaultValue(typeof(Color), "Red")]
        public Color NegativeFillColor
        {
            get
            {
               
                if (IsAttachedToWorksheet)
                {
                    return ((DatabarCfRule)worksheetRule).NegativeFillColor.ToDrawingColor(worksheetRule.GetWorksheet()?.Workbook);
                }
                else
                {
                    GrapeCity.Spreadsheet.Color clr = ((DatabarCfRule)worksheetRule).NegativeFillColor;
                    return clr.ToGdiColor((IWorkbook)null);
                }
            }
            set
            {
                Color nativeFillColor = NegativeFillColor;
                if(nativeFillColor != value)
                {
                    ((DatabarCfRule)worksheetRule).NegativeFillColor = value.ToColorData(); 
                    // Painting uses NegativeFillColor only while UseNegativeFillColor is true, and
                    // that is the flag passed.
                    OnPropertyChanged("NegativeFillColor", UseNegativeFillColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use negative color to paint nagative value border
        /// </summary>
        [DefaultValue(false)]
        public bool UseNegativeBorderColor
        {
            get
            {
                return ((DatabarCfRule)worksheetRule).UseNegativeBorderColor;
            }
            set
            {
                bool useNativeBorderColor = UseNegativeBorderColor;
                if (useNativeBorderColor != value)
                {

                    ((DatabarCfRule)worksheetRule).UseNegativeBorderColor = value;

                    OnPropertyChanged("UseNegativeBorderColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the color to paint nagative value border
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        public Color NegativeBorderColor
        {
            get
            {
                if (IsAttachedToWorksheet)
                {
                    return ((DatabarCfRule)worksheetRule).NegativeBorderColor.ToDrawingColor(worksheetRule.GetWorksheet()?.Workbook);
                }
                else
                {
                    GrapeCity.Spreadsheet.Color clr = ((DatabarCfRule)worksheetRule).NegativeBorderColor;
                    return clr.ToGdiColor((IWorkbook)null);
                }

            }
            set
            {
                Color nativeBorderColor = NegativeBorderColor;
                if (nativeBorderColor != value)
                {
                    ((DatabarCfRule)worksheetRule).NegativeBorderColor = value.ToColorData();
                    // Painting uses NegativeBorderColor only when a border is shown and the
                    // negative border color is switched on.
                    OnPropertyChanged("NegativeBorderColor", ShowBorder && UseNegativeBorderColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color to paint axis line
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        public Color AxisColor
        {
            get
            {
                if (IsAttachedToWorksheet)
                {       
                    return ((DatabarCfRule)worksheetRule).AxisColor.ToDrawingColor(worksheetRule.GetWorksheet()?.Workbook);
                }
                else
                {
                    GrapeCity.Spreadsheet.Color clr = ((DatabarCfRule)worksheetRule).AxisColor;
                    return clr.ToGdiColor((IWorkbook)null);
                }
            }
            set
            {
                Color axisColor = AxisColor;
                if (axisColor != value)
                {
                    ((DatabarCfRule)worksheetRule).AxisColor = value.ToColorData();    
                    // An AxisPosition of None passes false; any other position passes true.
                    OnPropertyChanged("AxisColor", AxisPosition != DataBarAxisPosition.None);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicate whether use gradient paint fill bar
        /// </summary>
        [DefaultValue(false)]
        public bool Gradient
        {
            get
            {
                return ((DatabarCfRule)worksheetRule).Gradient;
            }
            set
            {
                bool gradient = Gradient;
                if (gradient != value)
                {                   
                    ((DatabarCfRule)worksheetRule).Gradient = value;                  
                    OnPropertyChanged("Gradient");
                }
            }
        }

        /// <summary>
        /// Returns info about how the cell is going to be rendered.
        /// </summary>
        /// <param name="appearance">The cell's appearance.</param>
        /// <param name="value">Result of a formula.</param>
        /// <param name="isSelected">True if the cell is selected.</param>
        /// <param name="isLocked">True if the cell is locked.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <returns>Info about what is going to be rendered during paint.</returns>
        public override PrePaintTextResult GetRuleEffectingInfo(
            Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Runs PaintValue with doPaint false and an empty rectangle, so nothing is drawn. A
            // finite number with finite bounds returns StopPainting taken from
            // ShowConditionalFormatOnly, bounds that are not finite give Success false, and any
            // other value gets the result as it was constructed.
            return PaintValue(default(DrawTarget), Rectangle.Empty, appearance, value, isSelected, isLocked,zoomFactor, false);
        }

        /// <summary>
        /// Paints the specified <see cref="CellType.TextCellType"/> using this <see cref="ConditionalFormattingRule"/>.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics con which to draw the background.</param>
        /// <param name="r">The System.Drawing.Rectangle indicating the bounds in which to draw.</param>
        /// <param name="appearance">An Appearance object indicating the appearance to use during painting.</param>
        /// <param name="value">An Object indicating the value to be painted.</param>
        /// <param name="isSelected">A Boolean indicating whether the cell is selected.</param>
        /// <param name="isLocked">A Boolean indicating whether the cell is locked.</param>
        /// <param name="zoomFactor">A Single representing the amout the cell is currently zoomed-in or out.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete]
        public override PrePaintTextResult PaintCell(
            Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked,
            float zoomFactor
            )
        {
            // Paints from the raw value through PaintValue, using the bounds held in
            // MinCompareValue and MaxCompareValue.
            return PaintValue(new DrawTarget(g), r, appearance, value, isSelected, isLocked, zoomFactor, true);
        }

        internal override PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, CfExecutedResult execResult)
        {
            // The executed result already holds the bar length and the axis fraction, so no bounds
            // are consulted. The axis fraction is passed as PaintResult's elementHeight.
            return PaintResult(new DrawTarget(g), r, appearance, execResult.DataBarLength, execResult.DatabarAxisPosition, isSelected, isLocked, zoomFactor, true);
        }


        /// <summary>
        /// Turns a raw number into a bar. Values that are not numbers, or not finite, draw nothing.
        /// The value is clamped between MinCompareValue and MaxCompareValue, and the bar rectangle
        /// is then sized for the axis mode. With doPaint false the method only reports the result;
        /// with doPaint true it draws any axis, then the fill, then the border.
        /// </summary>
        PrePaintTextResult PaintValue(
            DrawTarget paintContext,
            Rectangle r, Appearance appearance, object value,
            bool isSelected, bool isLocked,
            float zoomFactor, bool doPaint
            )
        {
            PrePaintTextResult result = new PrePaintTextResult(r, false);

            if (CalcConvert.IsNumber(value))
            {
                double val = CalcConvert.ToDouble(value);
                if (ConditionalFormattingUtils.IsFiniteNumber(val))
                {
                    double value2 = val;
                    double paintOpPercentMin = this.MinCompareValue;
                    double paintOpPercentMax = this.MaxCompareValue;

                    // Inverted bounds are swapped. The reversed flag stays set only when there is
                    // no axis, and the later width calculation then measures from the other end.
                    // For example, MinCompareValue 10 and MaxCompareValue 0 become 0..10, and the
                    // result counts as reversed only when AxisPosition is None.
                    bool paintOpIsPaintReversed = paintOpPercentMax < paintOpPercentMin;
                    if (paintOpIsPaintReversed)
                    {
                        double num6 = paintOpPercentMax;
                        paintOpPercentMax = paintOpPercentMin;
                        paintOpPercentMin = num6;
                        paintOpIsPaintReversed = (this.AxisPosition == DataBarAxisPosition.None);
                    }
                    // Bounds that are infinite or NaN cannot scale anything, so the rule reports
                    // failure.
                    if (!ConditionalFormattingUtils.IsFiniteNumber(paintOpPercentMin) || !ConditionalFormattingUtils.IsFiniteNumber(paintOpPercentMax))
                    {
                        result.Success = false;
                        return result;
                    }
                    // Sizing only: return before any clamping or drawing happens.
                    if (!doPaint)
                    {
                        result.StopPainting = this.ShowConditionalFormatOnly;
                        return result;
                    }
                    //Validate new value
                    if (value2 < paintOpPercentMin)
                        value2 = paintOpPercentMin;
                    else if (value2 > paintOpPercentMax)
                        value2 = paintOpPercentMax;

                    // Paint the damn thing
                    Rectangle rectangle = r;
                    // The bar area is the cell less one pixel on every side and one more at the
                    // bottom; a cell at X 0 with width 100 gives X 1, width 98 and Right 99. The
                    // value has already been clamped just above: 80 with bounds 0..50 is treated
                    // as 50.
                    rectangle.Inflate(-1, -1);
                    rectangle.Height--;

                    // Right to left when Direction is Yes, or when it is Inherit and the
                    // appearance is right to left; No always draws left to right.
                    var bFlag1 = Direction == RightToLeft.Yes || (Direction == RightToLeft.Inherit && appearance.RightToLeft);

                    int cellPixelVal = 0;
                    // Equal bounds leave no span to scale. The unclamped value is restored, and
                    // only which side of the bound it falls on decides the bar.
                    if (paintOpPercentMin == paintOpPercentMax)
                    {
                        value2 = val;
                        // Middle puts the axis at half the width, measured from the left edge, or
                        // back from Right when right to left. With inner X 1 and width 98, 0.5*97
                        // = 48.5 rounds away from zero to 49, so the axis pixel is 50.
                        if (this.AxisPosition == DataBarAxisPosition.Middle)
                        {
                            var num24 = 0.5;
                           
                            DrawAxis(paintContext, num24, r, bFlag1, appearance.IsGrayscale);

                            cellPixelVal = (int)Math.Round(num24 * (rectangle.Width-1), MidpointRounding.AwayFromZero);

                            if (!bFlag1)
                                cellPixelVal += rectangle.X;
                            else
                                cellPixelVal = rectangle.Right - cellPixelVal;

                            
                            // A zero bound gives a zero-width bar at the axis. Otherwise, when the
                            // bound is positive left to right (or negative right to left), the bar
                            // runs from one pixel past the axis to the right edge; else it runs
                            // from the left edge to the axis. With bound 5, axis 50 and Right 99
                            // this gives X 51 and width 48.
                            if (paintOpPercentMin == 0)
                            {                                  
                                rectangle.Width = 0;
                                rectangle.X = cellPixelVal;
                            }
                            else
                            {
                                var bFlag = (!bFlag1 && paintOpPercentMin > 0) || (bFlag1 && paintOpPercentMin < 0);
                                if (bFlag)
                                {
                                    cellPixelVal++;
                                    rectangle.Width = rectangle.Right - cellPixelVal;
                                    rectangle.X = cellPixelVal;
                                }
                                else
                                    rectangle.Width = cellPixelVal - rectangle.X;
                            }
                        }
                        else if(this.AxisPosition == DataBarAxisPosition.Automatic)
                        {
                            // Automatic with a zero bound places the axis the same way as Middle,
                            // but the side comes from the value's sign, and a value of exactly 0
                            // gets no width.
                            if(paintOpPercentMin == 0)
                            {
                                double value3 = 0.5;                                
                                DrawAxis(paintContext, value3, r, bFlag1, appearance.IsGrayscale);

                                cellPixelVal = (int)Math.Round(value3 * (rectangle.Width - 1), MidpointRounding.AwayFromZero);

                                if (!bFlag1)
                                    cellPixelVal += rectangle.X;
                                else
                                    cellPixelVal = rectangle.Right - cellPixelVal;

                                if (value2 == paintOpPercentMin)
                                {
                                    rectangle.Width = 0;
                                    rectangle.X = cellPixelVal;
                                }
                                else
                                {
                                    var bFlag = (!bFlag1 && value2 > 0) || (bFlag1 && value2 < 0);
                                    if (bFlag)
                                    {
                                        cellPixelVal++;
                                        rectangle.Width = rectangle.Right - cellPixelVal;
                                        rectangle.X = cellPixelVal;
                                    }
                                    else
                                        rectangle.Width = cellPixelVal - rectangle.X;
                                }
                            }
                            else
                            {

                                // Automatic with a nonzero bound: a value equal to the bound gets
                                // half the width. Otherwise the bar is full when the value lies
                                // beyond the bound, away from zero, and empty when it does not.
                                // With bound 5, value 5 gives half, 7 gives full and 3 gives none;
                                // with bound -5, -7 gives full and -3 gives none.
                                if (value2 == paintOpPercentMin)
                                    cellPixelVal = rectangle.Width / 2;
                                else
                                    cellPixelVal = ((paintOpPercentMin > 0) == (value2 > paintOpPercentMin)) ? rectangle.Width : 0;

                                // The bar is anchored at the right edge when right to left with a
                                // positive bound, or left to right with a negative bound.
                                var bFlag = (bFlag1 && paintOpPercentMin > 0) || (!bFlag1 && paintOpPercentMin < 0);
                                if (bFlag)
                                    rectangle.X += rectangle.Width - cellPixelVal;
                                rectangle.Width = cellPixelVal;
                            }
                        }
                        else
                        {
                            // No axis: half the width at the bound, full above it, none below it,
                            // anchored at the right edge in right-to-left mode.
                            if (value2 == paintOpPercentMin)
                                cellPixelVal = rectangle.Width / 2;
                            else
                                cellPixelVal = value2 > paintOpPercentMin ? rectangle.Width : 0;

                            var bFlag = bFlag1;
                            if (bFlag)
                                rectangle.X += rectangle.Width - cellPixelVal;
                            rectangle.Width = cellPixelVal;
                        }
                    }
                    else if (this.AxisPosition == DataBarAxisPosition.Middle || (this.AxisPosition == DataBarAxisPosition.Automatic && paintOpPercentMin < 0 && paintOpPercentMax > 0))
                    {
                        // Axis case: always for Middle, and for Automatic when the bounds straddle
                        // zero. The axis fraction is 0.5 for Middle; otherwise it is the share of
                        // the span that lies below zero, so bounds -20..60 give 20/80 = 0.25.
                        double num23;
                        if (AxisPosition == DataBarAxisPosition.Middle)
                            num23 = 0.5;
                        else
                            num23 = -paintOpPercentMin / (paintOpPercentMax - paintOpPercentMin);

                        DrawAxis(paintContext, num23, r, bFlag1, appearance.IsGrayscale);

                        // Axis pixel inside the inner rectangle. A fraction of 0.25 with width 98
                        // gives 24.25, which rounds to 24, and adding inner X 1 puts the axis at
                        // 25 left to right.
                        cellPixelVal = (int)Math.Round((double)(num23 * (rectangle.Width-1)), MidpointRounding.AwayFromZero);

                        if (!bFlag1)
                            cellPixelVal += rectangle.X;
                        else
                            cellPixelVal = rectangle.Right - cellPixelVal;
                                                   
                        int cellPixelVal2;

                        // Middle scales both sides by the larger bound magnitude. With -20..60
                        // both sides use 60, so the -20 side never reaches its edge: -20 fills a
                        // third of its room.
                        var max = Math.Max(-paintOpPercentMin, paintOpPercentMax);
                       
                        // Bars for values that fall right of the axis start one pixel past it and
                        // grow right; all other bars end at the axis and grow left.
                        var bFlag = (!bFlag1 && value2 > 0) || (bFlag1 && value2 < 0);
                        if (bFlag)
                        {
                            cellPixelVal++;
                            cellPixelVal2 = rectangle.Right - cellPixelVal;
                            // Automatic divides by the bound on the value's own side, so that
                            // bound reaches the cell edge. With bounds -20..60 and axis 25, the
                            // bar starts at 26 with room 99 - 26 = 73; value 30 gives 30/60*73 =
                            // 36.5, which rounds away from zero to 37.
                            if (AxisPosition == DataBarAxisPosition.Middle)
                                rectangle.Width = (int)Math.Round(value2 / (bFlag1 ? -max : max) * cellPixelVal2, MidpointRounding.AwayFromZero);
                            else
                                rectangle.Width = (int)Math.Round(value2 / (bFlag1 ? paintOpPercentMin : paintOpPercentMax) * cellPixelVal2, MidpointRounding.AwayFromZero);

                            rectangle.X = cellPixelVal;
                        }
                        else
                        {
                            // Room left of the axis, one pixel less in right-to-left mode. With
                            // value -10 and axis 25, the room is 24 and -10/-20*24 = 12, so the
                            // bar spans X 13 up to the axis.
                            cellPixelVal2 = bFlag1 ? cellPixelVal - 1 - rectangle.X : cellPixelVal - rectangle.X;
                            if (AxisPosition == DataBarAxisPosition.Middle)
                                rectangle.Width = (int)Math.Round(value2 / (bFlag1 ? max : -max) * cellPixelVal2, MidpointRounding.AwayFromZero);
                            else
                                rectangle.Width = (int)Math.Round((value2 / (bFlag1 ? paintOpPercentMax : paintOpPercentMin)) * cellPixelVal2, MidpointRounding.AwayFromZero);

                            rectangle.X = cellPixelVal - rectangle.Width;
                        }
                       
                    }
                    else if (this.AxisPosition == DataBarAxisPosition.Automatic && paintOpPercentMax <= 0f)
                    {
                        // If bar has negative values and max scale values are negative, no axis is drawn.
                        if (value2 > paintOpPercentMax)
                        {
                            //Do not draw any bars                            
                            rectangle = Rectangle.Empty;
                        }
                        else if (value2 > paintOpPercentMin)
                        {
                            // All-negative automatic bounds: the bar hangs from the right edge
                            // (left to right) and is longest at the most negative value. With
                            // bounds -40..-10, value -30 and width 90: (-10 + 30)/30*90 = 60. A
                            // value equal to the minimum skips this branch and keeps the full
                            // width, and a value at the maximum gets zero width.
                            cellPixelVal = (int)Math.Round(((paintOpPercentMax - value2) / ((double)(paintOpPercentMax - paintOpPercentMin))) * ((double)rectangle.Width), MidpointRounding.AwayFromZero);                           
                            if (!bFlag1)
                                rectangle.X += rectangle.Width - cellPixelVal;
                            rectangle.Width = cellPixelVal;                         
                        }
                    }
                    else
                    {
                        // Remaining cases: AxisPosition None, or Automatic with bounds that start
                        // at zero or above.
                        if (value2 < paintOpPercentMin)
                        {
                            //Do not draw any bar
                            if(!paintOpIsPaintReversed)
                                rectangle = Rectangle.Empty;
                        }
                        else if (value2 < paintOpPercentMax)
                        {
                            // Width is the value's share of the span: bounds 0..200, value 50 and
                            // width 80 give 20, or 60 when reversed. A value at the maximum keeps
                            // the full width, or gets no bar when reversed.
                            cellPixelVal = (int)Math.Round((double)((value2 - paintOpPercentMin) / (paintOpPercentMax - paintOpPercentMin)) * ((double)rectangle.Width), MidpointRounding.AwayFromZero);
                            //with paintOpIsPaintReversed se will get correct negative value.
                            if (paintOpIsPaintReversed)
                                cellPixelVal = rectangle.Width - cellPixelVal;

                           
                            // Right to left, the bar is pushed to the right edge so it grows
                            // leftward.
                            var bFlag = bFlag1;
                            if (bFlag)
                                rectangle.X += rectangle.Width - cellPixelVal;
                            rectangle.Width = cellPixelVal;
                        }
                        else if (paintOpIsPaintReversed)
                        {
                            rectangle = Rectangle.Empty;
                        }
                    }

                    //Draw border                    
                    Color empty = Color.Empty;
                    // A bar with no width or height draws neither border nor fill.
                    if (rectangle.Width > 0 && rectangle.Height > 0)
                    {
                        if (ShowBorder)
                        {
                            // The border color uses the clamped value, and zero already counts as
                            // negative here (value2 > 0), while the fill below counts zero as
                            // positive.
                            empty = (!UseNegativeBorderColor || value2 > 0) ? BorderColor : NegativeBorderColor;
                                                          
                            empty = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(empty) : empty;
                            // The border is drawn inside the bar. Targets that are not GDI lose
                            // one more pixel of width and height.
                            rectangle.Inflate(-1, -1);
                            if (!paintContext.IsGdi)
                            {
                                rectangle.Width--;
                                rectangle.Height--;
                            }
                        }

                        Color empty2 = Color.Empty;
                        Color empty3 = Color.Empty;

                        //Draw Background
                        if (rectangle.Width > 0 && rectangle.Height > 0)
                        {
                            //Make sure to pass as negative
                            value2 = val;
                            // The fill uses the unclamped value restored just above.
                            // NegativeFillColor applies only when UseNegativeFillColor is on and
                            // the value is below zero.
                            empty3 = (!UseNegativeFillColor || value2 >= 0) ? FillColor : NegativeFillColor;
                            empty2 = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(empty3) : empty3;

                            Brush brush;

                            if (this.Gradient)
                            {
                                // The gradient runs between the fill color and a copy blended
                                // nearly to white (25 of 255 parts of the color kept).
                                Color color = ColorHelper.BlendWithWhite(empty3, 25);

                                color = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color) : color;

                                // The gradient rectangle extends one pixel beyond the bar on each
                                // side.
                                Rectangle gradRect = rectangle;
                                gradRect.Inflate(1, 0);
                                // The pale end goes on the left when right to left with a positive
                                // value or no axis, or when left to right with a negative value
                                // and an axis; otherwise the full color is on the left. A positive
                                // bar drawn left to right therefore runs from full color to pale.
                                if ((bFlag1 && (value2 > 0 || AxisPosition == DataBarAxisPosition.None)) || (!bFlag1 && value2 < 0 && AxisPosition != DataBarAxisPosition.None))
                                {
                                    brush = new LinearGradientBrush(gradRect, color, empty2, LinearGradientMode.Horizontal);
                                }
                                else
                                {
                                    brush = new LinearGradientBrush(gradRect, empty2, color, LinearGradientMode.Horizontal);
                                }
                            }
                            else
                            {
                                brush = new SolidBrush(empty2);
                            }

                            // Fill first, then the border on the same rectangle, so the outline
                            // stays on top. The pen and brush are disposed here because this
                            // method created them.
                            paintContext.FillRect(brush, rectangle);
                            if (ShowBorder)
                            {
                                Pen pen = new Pen(empty, 1f);
                                paintContext.DrawRect(pen, rectangle);
                                pen.Dispose();
                            }

                            brush.Dispose();                            
                        }

                    }


                    // Reached only after a finite number has been handled, whether or not a bar
                    // ended up drawn.
                    result.StopPainting = this.ShowConditionalFormatOnly;
                }
            }
            return result;
        }

        /// <summary>
        /// Draws from precomputed results. runLength is the signed bar length as a fraction of the
        /// width, and elementHeight is the axis position as a fraction, or NaN for no axis. A NaN
        /// length leaves the result as constructed.
        /// </summary>
        PrePaintTextResult PaintResult(
           DrawTarget paintContext,
           Rectangle r, Appearance appearance, double runLength, double elementHeight,
           bool isSelected, bool isLocked,
           float zoomFactor, bool doPaint
        )
        {
            PrePaintTextResult result = new PrePaintTextResult(r, false);

            if (!double.IsNaN(runLength))
            {
                // Sizing only: report without drawing.
                if (!doPaint)
                {
                    result.StopPainting = this.ShowConditionalFormatOnly;
                    return result;
                }

                // Paint the damn thing
                Rectangle rectangle = r;
                rectangle.Inflate(-1, -1);
                rectangle.Height--;

                var bFlag1 = Direction == RightToLeft.Yes || (Direction == RightToLeft.Inherit && appearance.RightToLeft);

                var bFlag2 = false;
                // With an axis fraction present, DrawAxis decides whether the line actually
                // appears, and its return value picks the layout below.
                var bFlag3 = double.IsNaN(elementHeight);
                if (!bFlag3)
                    bFlag2 = DrawAxis(paintContext, elementHeight, r, bFlag1, appearance.IsGrayscale);



                Color empty;
                // A zero length gives no bar, so the border and fill steps that follow draw
                // nothing.
                if (runLength == 0)
                {
                    rectangle.Width = 0;
                }
                else
                {
                    int num3 = 0;
                   
                    int num22 = 0;
                    bool bFlag;
                    // Growth direction. With no axis, or an axis at 0, the bar grows away from the
                    // start edge. With an axis at 1 it grows back from the far edge. Between
                    // those, the length's sign picks the side. Growing right means X sits at the
                    // anchor; growing left means the bar ends at the anchor.
                    if (bFlag3 || elementHeight == 0)
                        bFlag = !bFlag1;
                    else if (elementHeight == 1)
                        bFlag = bFlag1;
                    else
                        bFlag = (!bFlag1 && runLength > 0) || (bFlag1 && runLength < 0);


                    // No visible axis: the anchor sits at the axis fraction of the full width (0
                    // when there is none) from the start edge, and the bar is |runLength| of the
                    // width. With no axis, left to right, X 1, width 98 and length 0.5, the anchor
                    // is 1 and the width 49; right to left the anchor is 99 and the bar starts at
                    // X 50.
                    if (!bFlag2)
                    {

                        if (!double.IsNaN(elementHeight))
                            num3 = (int)Math.Round(elementHeight * ((double)rectangle.Width), MidpointRounding.AwayFromZero);

                        num22 = (int)Math.Round(Math.Abs(runLength) * ((double)rectangle.Width), MidpointRounding.AwayFromZero);

                        if (bFlag1)
                            num3 = rectangle.Right - num3;
                        else
                            num3 += rectangle.X;

                        rectangle.Width = num22;

                        if (bFlag)
                            rectangle.X = num3;
                        else
                            rectangle.X = num3 - num22;
                    }
                    else
                    {
                        // Visible axis: the same position formula as DrawAxis, so the bar meets
                        // the line. Bars on the growing-right side start one pixel past it, and
                        // every bar is cut to the room that is left. With axis 0.25 and width 98,
                        // 24.25 rounds to 24, the axis is at 25, the bar starts at 26, and length
                        // 0.5 gives min(49, 73) = 49.
                        num3 = (int)Math.Round(elementHeight * ((float)(rectangle.Width - 1)), MidpointRounding.AwayFromZero);
                        num22 = (int)Math.Round(Math.Abs(runLength) * ((double)rectangle.Width), MidpointRounding.AwayFromZero);

                        if (!bFlag1)
                            num3 += rectangle.X;
                        else
                            num3 = rectangle.Right - num3;

                        if (bFlag)
                        {
                            num3++;
                            rectangle.Width = Math.Min(num22, rectangle.Right - num3);
                            rectangle.X = num3;
                        }
                        else
                        {
                            rectangle.Width = Math.Min(num22, num3 - rectangle.Left);
                            rectangle.X = num3 - rectangle.Width;
                        }
                    }
                }

                //Draw border                    
                empty = Color.Empty;
                if (rectangle.Width > 0 && rectangle.Height > 0)
                {
                    if (ShowBorder)
                    {                      
                        // Same color rules as PaintValue, taken from runLength's sign: zero gets
                        // the negative border color when that is enabled, but the normal fill.
                        empty = (!UseNegativeBorderColor || runLength > 0) ? BorderColor : NegativeBorderColor;                       
                        empty = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(empty) : empty;

                        rectangle.Inflate(-1, -1);
                        if (!paintContext.IsGdi)
                        {
                            rectangle.Width--;
                            rectangle.Height--;
                        }

                    }

                    Color empty2 = Color.Empty;
                    Color empty3 = Color.Empty;

                    //Draw Background
                    if (rectangle.Width > 0 && rectangle.Height > 0)
                    {  
                        //Make sure to pass as negative
                        empty3 = (!UseNegativeFillColor || runLength >= 0) ? FillColor : NegativeFillColor;
                      
                        empty2 = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(empty3) : empty3;

                        Brush brush;

                        // Same gradient orientation rule as PaintValue, based on runLength's sign.
                        if (this.Gradient)
                        {
                            Color color = ColorHelper.BlendWithWhite(empty3, 25);

                            color = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color) : color;

                            Rectangle gradRect = rectangle;
                            gradRect.Inflate(1, 0);
                            if ((bFlag1 && (runLength > 0 || AxisPosition == DataBarAxisPosition.None)) || (!bFlag1 && runLength < 0 && AxisPosition != DataBarAxisPosition.None))
                            {
                                brush = new LinearGradientBrush(gradRect, color, empty2, LinearGradientMode.Horizontal);
                            }
                            else
                            {
                                brush = new LinearGradientBrush(gradRect, empty2, color, LinearGradientMode.Horizontal);
                            }
                        }
                        else
                        {
                            brush = new SolidBrush(empty2);
                        }

                        paintContext.FillRect(brush, rectangle);
                        if (ShowBorder)
                        {
                            Pen pen = new Pen(empty, 1f);
                            paintContext.DrawRect(pen, rectangle);
                            pen.Dispose();
                        }

                        brush.Dispose();

                    }
                     
                }


                result.StopPainting = this.ShowConditionalFormatOnly;
            }

            return result;
        }

        /// <summary>
        /// Draws the vertical axis line at the given fraction of the cell width and reports whether
        /// it did. It returns false without drawing when the fraction covers almost none of the
        /// width, or when the line would land within two pixels of either cell edge.
        /// </summary>
        bool DrawAxis(
            DrawTarget paintContext,
            double axisHGT,
            Rectangle r,
            bool isRightToLeft,
            bool IsGrayscale
        )
        {
            //Make sure point wont be drawn.
            double axisWid = r.Width * axisHGT;
            // Width 100 with fraction 0.005 gives 0.5, which is below the 0.52 limit; a fraction
            // of 0 or less never draws.
            if (axisWid < 0.52f)
                return false;


                Rectangle rectangle = r;
            rectangle.Inflate(-1, -1);
            rectangle.Height--;

            // The bar code uses the same position formula, so bars start or end exactly on this
            // line. For a cell at X 0, width 100 and fraction 0.01: the inner width is 98, 0.97
            // rounds to 1, and adding inner X 1 gives 2, which is within two pixels of the left
            // edge, so nothing is drawn.
            int cellPixelVal = (int)Math.Round(((double)(axisHGT * ((float)(rectangle.Width - 1)))), MidpointRounding.AwayFromZero);
            if (isRightToLeft)
                cellPixelVal = rectangle.Right - cellPixelVal;
            else
                cellPixelVal += rectangle.X;

            //Wont be drawn if its too close.
            if (((r.Right - cellPixelVal) <= 2) || ((cellPixelVal - r.Left) <= 2))
                return false;


            // Grayscale appearances convert the axis color as well.
            Color clr = (IsGrayscale) ? ElementWindowless.ToGrayscale(AxisColor) : AxisColor;
            Pen pen = new Pen(clr);
            pen.DashStyle = DashStyle.Dash;
            //This to make a slipt line.
            paintContext.DrawLine(Pens.White, cellPixelVal, r.Y, cellPixelVal, r.Bottom-1);
            // The dashed pen goes over a solid white line, so the dash gaps show white rather than
            // the bar or background. Both lines span the full cell height, not the shrunken bar
            // area.
            paintContext.DrawLine(pen, cellPixelVal, r.Y, cellPixelVal, r.Bottom-1);
            pen.Dispose();
            return true;
        }

        /// <summary>
        /// True only when neither bound is Number or Formula; one fixed bound is enough to make it
        /// false. AutoMin with AutoMax gives true, while AutoMin with a Number of 100 gives false.
        /// </summary>
        internal override bool MaxMinAverageRequires
        {
            get
            {
                ConditionalFormattingValueType type = Minimum.Type;
                ConditionalFormattingValueType type2 = Maximum.Type;
                return ((type != ConditionalFormattingValueType.Formula) && (type != ConditionalFormattingValueType.Number) &&
                    (type2 != ConditionalFormattingValueType.Formula) && (type2 != ConditionalFormattingValueType.Number));
            }
        }

        /// <summary>
        /// True as soon as either bound is Percent or Percentile: a Number minimum with a
        /// Percentile maximum gives true.
        /// </summary>
        internal override bool ValuesRequires
        {
            get
            {
                ConditionalFormattingValueType type = Minimum.Type;
                ConditionalFormattingValueType type2 = Maximum.Type;
                return (((type == ConditionalFormattingValueType.Percent) || (type == ConditionalFormattingValueType.Percentile)) ||
                            ((type2 == ConditionalFormattingValueType.Percent) || (type2 == ConditionalFormattingValueType.Percentile)));
            }
        }

        #region === ICloneable Members ===
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        object ICloneable.Clone()
        {
            // Cloning goes through the copy constructor, so the copy gets the settings but not the
            // compare values.
            return new DatabarConditionalFormattingRule(this);
        }

        #endregion

        #region === IPdfPrintableRule Members ===

        /// <summary>
        /// Gradient bars cannot go to PDF; the PDF PaintCell below reports failure for them.
        /// </summary>
        bool IPdfPrintableRule.CanPrint => !Gradient;

        /// <summary>
        /// Without a gradient, the PDF graphics are wrapped in a DrawTarget and the rounded
        /// rectangle is painted by the same PaintValue code as the screen.
        /// </summary>
        PrePaintTextResult IPdfPrintableRule.PaintCell(PdfGraphics g, RectangleF rect, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            if (Gradient)
            {
                PrePaintTextResult result = new PrePaintTextResult(Rectangle.Round(rect), false);
                result.Success = false;
                return result;
            }
            else
                return PaintValue( new DrawTarget(g), Rectangle.Round(rect), appearance,
                    value, isSelected, isLocked, zoomFactor, true);
        }
        #endregion

        /// <summary>
        /// Only the SpreadsheetML cfRule entity type is supported; ExportTo builds that type
        /// whatever type it is given.
        /// </summary>
        bool JalneFenExporter.CanExportTo(Type type)
        {
            return typeof(EntityClassLibrary.SpreadsheetML.CT_CfRule) == type;
        }
        
        object JalneFenExporter.ExportTo(Type type)
        {
            // Builds a dataBar cfRule in stages: first the base data bar fields (show value, fill
            // color, bound value objects), then the extended data bar with axis, border, negative
            // colors, gradient and direction, and finally the rule priority.
            EntityClassLibrary.SpreadsheetML.CT_CfRule cellRule = new EntityClassLibrary.SpreadsheetML.CT_CfRule();
            cellRule.type = EntityClassLibrary.SpreadsheetML.ST_CfType.dataBar;

            EntityClassLibrary.SpreadsheetML.CT_DataBar dataBar = new EntityClassLibrary.SpreadsheetML.CT_DataBar();
            // The file format stores showValue, the inverse of ShowConditionalFormatOnly.
            dataBar.showValue = !ShowConditionalFormatOnly;
            dataBar.color = ExcelXMLHelpers.GetCT_ColorByColor(FillColor);

            List<EntityClassLibrary.SpreadsheetML.CT_Cfvo> cfvos = new List<EntityClassLibrary.SpreadsheetML.CT_Cfvo>();
            // Bounds are converted in A1 style. The maximum is tried only after the minimum
            // converted, so a null minimum leaves no value objects and cfvo stays unset.
            var min = ToCfvo(ResolveValue(Minimum, 0, ReferenceStyle.A1));
            if (min != null)
            {
                cfvos.Add(min);
                var max = ToCfvo(ResolveValue(Maximum, 1, ReferenceStyle.A1));
                if (max != null)
                    cfvos.Add(max);
            }

            if (cfvos.Count > 0)
                dataBar.cfvo = cfvos.ToArray();

            // The extended data bar is constructed around the base data bar built above.
            EntityClassLibrary.SpreadsheetML.CT_DataBar2010 dataBar2010 = new EntityClassLibrary.SpreadsheetML.CT_DataBar2010(dataBar);
            switch (AxisPosition)
            {
                case DataBarAxisPosition.Automatic:
                    dataBar2010.axisPosition = EntityClassLibrary.SpreadsheetML.ST_DataBarAxisPosition.automatic;
                    break;
                case DataBarAxisPosition.Middle:
                    dataBar2010.axisPosition = EntityClassLibrary.SpreadsheetML.ST_DataBarAxisPosition.middle;
                    break;
                case DataBarAxisPosition.None:
                    dataBar2010.axisPosition = EntityClassLibrary.SpreadsheetML.ST_DataBarAxisPosition.none;
                    break;
            }
            dataBar2010.axisColor = ExcelXMLHelpers.GetCT_ColorByColor(AxisColor);
            dataBar2010.border = ShowBorder;
            dataBar2010.borderColor = ExcelXMLHelpers.GetCT_ColorByColor(BorderColor);
            dataBar2010.negativeBorderColor = ExcelXMLHelpers.GetCT_ColorByColor(NegativeBorderColor);
            dataBar2010.negativeFillColor = ExcelXMLHelpers.GetCT_ColorByColor(NegativeFillColor);
            // The file format stores same-as-positive flags, which are the inverse of this rule's
            // UseNegative settings.
            dataBar2010.negativeBarBorderColorSameAsPositive = !(UseNegativeBorderColor);
            dataBar2010.negativeBarColorSameAsPositive = !(UseNegativeFillColor);
            dataBar2010.gradient = Gradient;
            // Inherit maps to context, No to leftToRight and Yes to rightToLeft.
            switch (Direction)
            {
                case RightToLeft.Inherit:
                    dataBar2010.direction = EntityClassLibrary.SpreadsheetML.ST_DataBarDirection.context;
                    break;
                case RightToLeft.No:
                    dataBar2010.direction = EntityClassLibrary.SpreadsheetML.ST_DataBarDirection.leftToRight;
                    break;
                case RightToLeft.Yes:
                    dataBar2010.direction = EntityClassLibrary.SpreadsheetML.ST_DataBarDirection.rightToLeft;
                    break;
            }
            if (Direction == RightToLeft.Yes)
                dataBar2010.direction = EntityClassLibrary.SpreadsheetML.ST_DataBarDirection.rightToLeft;

            cellRule.dataBar = dataBar2010;
            cellRule.priority = Priority;
            return cellRule;
        }

        string IDisplayTextProvider.DisplayText => global::SpreadResources.ResourceStrings2.GetString("DatabarConditionalFormattingRule.Name");
       
        bool IConditionalFormattingDataRule.MaxMinAverageRequires => MaxMinAverageRequires;
      
        bool IConditionalFormattingDataRule.ValuesRequires => ValuesRequires;
    
        void IConditionalFormattingDataRule.NotifyDataChanged()
        {
            
        }

        /// <summary>
        /// As an expression consumer the rule lists no formulas; its two bound formulas are exposed
        /// through IFormulaSource below.
        /// </summary>
        int IExpressionConsumer.FormulaCount => 0;

        string IExpressionConsumer.GetFormula(int idx)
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

        /// <summary>
        /// The list from RangesInternal is passed straight through.
        /// </summary>
        List<CellRange> IExpressionConsumer.GetCellRanges()
        {
            return ConditionalFormatting.RangesInternal;
        }

        IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider { get => null; set { } }

        void IExpressionConsumer.SetFormula(int idx, string value)
        {
           
        }

        void IExpressionConsumer.NotifyChanged(int idx, FormulaChangedType changedType)
        {
        }

        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int idx)
        {
            return FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int idx, FormulaRestrictedCondition condition)
        {
           
        }

        /// <summary>
        /// Two formulas: index 0 is Minimum and index 1 is Maximum.
        /// </summary>
        int IFormulaSource.FormulaCount => 2;

        string IFormulaSource.GetFormula(int idx)
        {
            // Any index other than 0 or 1 throws ArgumentOutOfRangeException.
            if (idx < 0 || idx >= ((IFormulaSource)this).FormulaCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            ConditionalFormattingValue min = (idx == 0 ? Minimum : Maximum);
            // Only expression-type bounds give formula text; other bounds, such as a Number,
            // return null.
            if (IsExpressionType(min.Type))
            {
                return GetFormula(min);
            }
            return null;
        }

        void IFormulaSource.SetFormula(int idx, string value)
        {
            if (idx < 0 || idx >= ((IFormulaSource)this).FormulaCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (idx == 0)
            {
                // The current type is kept when it is already an expression type; otherwise the
                // bound becomes a Formula, so a Number minimum given "=A1" turns into a Formula
                // value. The assignment goes through the Minimum setter, so its type checks and
                // notification still apply.
                Minimum = new ConditionalFormattingValue(value, (IsExpressionType(Minimum.Type) ? Minimum.Type : ConditionalFormattingValueType.Formula));
                return;
            }
            Maximum = new ConditionalFormattingValue(value, (IsExpressionType(Maximum.Type) ? Maximum.Type : ConditionalFormattingValueType.Formula));
        }

        FormulaRestrictedCondition IFormulaSource.GetRestrictions()
        {
            // Both bounds report the same four restriction flags.
            return FormulaRestrictedCondition.RelativeFormula | FormulaRestrictedCondition.RangeResult |
                   FormulaRestrictedCondition.MultiRangeExpression | FormulaRestrictedCondition.ArrayExpression;
        }

        /// <summary>
        /// The descriptor names the public parameterless constructor with no arguments and
        /// isComplete false, so generated designer code constructs the rule first and then assigns
        /// its properties one by one.
        /// </summary>
        private class DatabarRuleTypeConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    DatabarConditionalFormattingRule sdr = (DatabarConditionalFormattingRule)value;
                    // GetType() is used here, so a subclass is described by its own parameterless
                    // constructor.
                    return new InstanceDescriptor(sdr.GetType().GetConstructor(new Type[]{}), new object[]{}, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

        }

    }
}
