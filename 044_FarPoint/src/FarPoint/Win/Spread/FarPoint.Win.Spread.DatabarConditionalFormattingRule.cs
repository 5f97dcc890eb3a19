/*
 * Defines a data-bar conditional formatting rule whose settings live in a native DatabarCfRule
 * cast from k: each public property converts between drawing colors, RightToLeft and axis enums
 * and the native types, and raises PropertyChanged only when a value really changes. Two painting
 * paths share DrawAxis and the same border, fill and gradient steps. PaintDataBar clamps a raw
 * cell value into the MinCompareValue to MaxCompareValue range and works out the bar and axis
 * layout itself, while PaintDataBarFromResult draws a bar length and axis position already held in
 * a CfExecutedResult. State is persisted three ways: as binary serialization entries under a save
 * version, as XML attributes and elements that omit values equal to fixed defaults, and as an
 * exported SpreadsheetML CT_CfRule. Interface members add cloning, PDF printing for non-gradient
 * bars, access to the two bounds as formulas, and designer code generation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win.Spread.Model;
using Color = System.Drawing.Color;
using DatabarCfRule = GrapeCity.Spreadsheet.DatabarCfRule;
using CfRule = GrapeCity.Spreadsheet.CfRule;
using CfExecutedResult = GrapeCity.Spreadsheet.CfExecutedResult;
using SCStyleExtensions = GrapeCity.Spreadsheet.Win.SCStyleExtensions;
using SCConditionFormattingExtensions = GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions;
using GdiExtensions = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Binary serialization goes through GetObjectData and the protected serialization constructor,
    /// which write and read named entries under a save version; the nested RuleTypeConverter lets
    /// designer code generation recreate the rule from a parameterless constructor call before its
    /// properties are set.
    /// </summary>
    [System.Serializable]
    [TypeConverter(typeof(RuleTypeConverter))]
    public class DatabarConditionalFormattingRule : PrePaintTextConditionalFormattingRule, ICloneable, IPdfPrintableRule, IConditionalFormattingRule, INotifyPropertyChanged, JalneFenExporter, IConditionalFormattingDataRule, IExpressionConsumer, IFormulaAccessor, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        private ConditionalFormattingValue maximumValue;

        #region snk

        /// <summary>
        /// Gives the base class its native rule object. This class answers true from
        /// UsesNativeRule, so it returns a DataBarCfRuleAdapter wrapping this instance; the base
        /// implementation is reached only if a subclass overrides UsesNativeRule to return false.
        /// </summary>
        internal override CfRule CreateNativeRule()
        {
            if (UsesNativeRule())
            {
                return new DataBarCfRuleAdapter(this);
            }
            return base.CreateNativeRule();
        }

        /// <summary>
        /// Returning true makes CreateNativeRule build the DataBarCfRuleAdapter rather than defer
        /// to the base class.
        /// </summary>
        internal override bool UsesNativeRule()
        {
            return true;
        }

        /// <summary>
        /// Compares the runtime type exactly, so any subclass answers false even though it is a
        /// DatabarConditionalFormattingRule.
        /// </summary>
        internal override bool IsExactType()
        {
            return GetType() == typeof(DatabarConditionalFormattingRule);
        }

        #endregion

        #region IConditionalFormattingRuleCellRangeInvalidatingRequest

        /// <summary>
        /// Always true for this rule, whatever its settings or state.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Pushes every setting through the public setters, so each value is converted into the
        /// native rule in turn and the setters' checks run. Minimum is set before Maximum; a
        /// minimum of type Max or AutoMax, or a maximum of type Min or AutoMin, throws
        /// ArgumentOutOfRangeException here. The bounds are rebuilt from their Value and Type, so
        /// the caller's ConditionalFormattingValue objects are not the ones handed to the setters.
        /// </summary>
        private void InitializeRule(ConditionalFormattingValue minimum, ConditionalFormattingValue maximum, bool gradient, Color fillColor, bool showBorder, Color borderColor, RightToLeft direction, Color negativeFillColor, bool useNegativeFillColor, Color negativeBorderColor, bool useNegativeBorderColor, DataBarAxisPosition axisPosition, Color axisColor)
        {
            // _f is raised before the assignments and lowered after them; any assignment added
            // here belongs between the two so the counter ends where it started.
            _f++;
            Minimum = new ConditionalFormattingValue(minimum.Value, minimum.Type);
            Maximum = new ConditionalFormattingValue(maximum.Value, maximum.Type);
            Gradient = gradient;
            FillColor = fillColor;
            ShowBorder = showBorder;
            BorderColor = borderColor;
            Direction = direction;
            NegativeFillColor = negativeFillColor;
            UseNegativeFillColor = useNegativeFillColor;
            NegativeBorderColor = negativeBorderColor;
            UseNegativeBorderColor = useNegativeBorderColor;
            AxisPosition = axisPosition;
            AxisColor = axisColor;
            _f--;
        }

        /// <summary>
        /// The argument is ignored; the rule gets exactly the defaults of the parameterless
        /// constructor it chains to.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DatabarConditionalFormattingRule(bool suppressCustomName)
            : this()
        {
        }

        /// <summary>
        /// One flag per bound, index 0 for Minimum and 1 for Maximum, and each bound's setter
        /// clears its own slot. The array is NonSerialized and rebuilt by this initializer in every
        /// constructor, including the serialization one, so it starts as two false entries.
        /// </summary>
        [NonSerialized]
        private bool[] pendingValueFlags = new bool[2];

        /// <summary>
        /// Chains implicitly to the base class's parameterless constructor and runs no
        /// InitializeRule, so the properties show whatever the native rule holds; k is assigned
        /// here only when createNativeRule is true, and suppressCustomName is not read.
        /// </summary>
        internal DatabarConditionalFormattingRule(bool suppressCustomName, bool createNativeRule)
        {
            if (createNativeRule)
            {
                k = CreateNativeRule();
            }
        }

        /// <summary>
        /// Initializes a new instance of the DatabarConditionalFormattingRule class.
        /// </summary>
        public DatabarConditionalFormattingRule()
            : base((IPrePaintTextConditionalFormattingRule[])null)
        {
            // These are the values WriteAttributes compares against: automatic minimum and
            // maximum, solid fill, no border, black border and axis colors, inherited direction, a
            // red negative fill that is in use, a black negative border that is not, and an
            // automatic axis position.
            InitializeRule(new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMin), new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMax), false, System.Drawing.Color.FromArgb(99, 142, 198), false, System.Drawing.Color.Black, RightToLeft.Inherit, System.Drawing.Color.Red, true, System.Drawing.Color.Black, false, DataBarAxisPosition.Automatic, System.Drawing.Color.Black);
        }

        /// <summary>
        /// Copy constructor behind ICloneable.Clone; base(source) copies the base-class state
        /// before InitializeRule replays the thirteen data-bar settings read from the source's
        /// properties.
        /// </summary>
        internal DatabarConditionalFormattingRule(DatabarConditionalFormattingRule source)
            : base(source)
        {
            InitializeRule(source.Minimum, source.Maximum, source.Gradient, source.FillColor, source.ShowBorder, source.BorderColor, source.Direction, source.NegativeFillColor, source.UseNegativeFillColor, source.NegativeBorderColor, source.UseNegativeBorderColor, source.AxisPosition, source.AxisColor);
        }

        /// <summary>
        /// Builds a rule from a native DatabarCfRule whose bounds have already been evaluated to
        /// minValue and maxValue; both bounds become plain Number values, so the result no longer
        /// carries the original bound types.
        /// </summary>
        internal DatabarConditionalFormattingRule(DatabarCfRule rule, RalraNoWorkbook workbook, double minValue, double maxValue)
            : base((IPrePaintTextConditionalFormattingRule[])null)
        {
            // Each native color goes through ToDrawingColor with the workbook, and direction and
            // axis position through ConditionalFormatBridge, before InitializeRule stores them
            // into this rule's own native object.
            InitializeRule(new ConditionalFormattingValue(minValue, ConditionalFormattingValueType.Number), new ConditionalFormattingValue(maxValue, ConditionalFormattingValueType.Number), rule.Gradient, SCStyleExtensions.ToDrawingColor(rule.FillColor, (GrapeCity.Spreadsheet.Workbook)workbook), rule.ShowBorder, SCStyleExtensions.ToDrawingColor(rule.BorderColor, (GrapeCity.Spreadsheet.Workbook)workbook), ConditionalFormatBridge.ToRightToLeft(rule.Direction), SCStyleExtensions.ToDrawingColor(rule.NegativeFillColor, (GrapeCity.Spreadsheet.Workbook)workbook), rule.UseNegativeFillColor, SCStyleExtensions.ToDrawingColor(rule.NegativeBorderColor, (GrapeCity.Spreadsheet.Workbook)workbook), rule.UseNegativeBorderColor, ConditionalFormatBridge.ToDataBarAxisPosition(rule.AxisPosition), SCStyleExtensions.ToDrawingColor(rule.AxisColor, (GrapeCity.Spreadsheet.Workbook)workbook));
            // The native rule records whether to show the cell value; this class records the
            // inverse.
            ShowConditionalFormatOnly = !rule.ShowValue;
            // PaintDataBar reads these two numbers as the range the cell value is clamped to; they
            // are NonSerialized and are written neither by GetObjectData nor by WriteAttributes.
            MinCompareValue = minValue;
            MaxCompareValue = maxValue;
        }


        protected DatabarConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _f++;
            // GetObjectData writes version 2. A version 1 stream has no MaxLength or MinLength
            // entries, so they are read only when the version is above 1 and otherwise keep the
            // native rule's values.
            int num = info.GetInt32("DatabarConditionalFormattingRuleSaveVersion");
            AxisColor = (System.Drawing.Color)info.GetValue("AxisColor", typeof(System.Drawing.Color));
            AxisPosition = (DataBarAxisPosition)info.GetValue("AxisPosition", typeof(DataBarAxisPosition));
            BorderColor = (System.Drawing.Color)info.GetValue("BorderColor", typeof(System.Drawing.Color));
            Direction = (RightToLeft)info.GetValue("Direction", typeof(RightToLeft));
            FillColor = (System.Drawing.Color)info.GetValue("FillColor", typeof(System.Drawing.Color));
            Gradient = info.GetBoolean("Gradient");
            // Maximum is read before Minimum and both go through their setters, so a stored bound
            // of the wrong kind throws ArgumentOutOfRangeException during deserialization.
            Maximum = (ConditionalFormattingValue)info.GetValue("Maximum", typeof(ConditionalFormattingValue));
            Minimum = (ConditionalFormattingValue)info.GetValue("Minimum", typeof(ConditionalFormattingValue));
            NegativeBorderColor = (System.Drawing.Color)info.GetValue("NegativeBorderColor", typeof(System.Drawing.Color));
            NegativeFillColor = (System.Drawing.Color)info.GetValue("NegativeFillColor", typeof(System.Drawing.Color));
            ShowBorder = info.GetBoolean("ShowBorder");
            UseNegativeBorderColor = info.GetBoolean("UseNegativeBorderColor");
            UseNegativeFillColor = info.GetBoolean("UseNegativeFillColor");
            if (num > 1)
            {
                MaxLength = info.GetInt32("MaxLength");
                MinLength = info.GetInt32("MinLength");
            }
            _f--;
        }

        /// <summary>
        /// Writes the same entry names the serialization constructor reads; a new entry needs a
        /// higher save version and a conditional read there, the way MaxLength and MinLength are
        /// handled.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Colors and enums are boxed under their property names and booleans are stored
            // directly, matching the GetValue and GetBoolean calls used to read them back.
            info.AddValue("DatabarConditionalFormattingRuleSaveVersion", 2);
            info.AddValue("AxisColor", (object)AxisColor);
            info.AddValue("AxisPosition", (object)AxisPosition);
            info.AddValue("BorderColor", (object)BorderColor);
            info.AddValue("Direction", (object)Direction);
            info.AddValue("FillColor", (object)FillColor);
            info.AddValue("Gradient", Gradient);
            // ToPersistedValue returns the bound unchanged; index 1 and the R1C1 style are passed
            // along but not used by it.
            info.AddValue("Maximum", (object)ToPersistedValue(Maximum, 1, ReferenceStyle.R1C1));
            info.AddValue("Minimum", (object)ToPersistedValue(Minimum, 0, ReferenceStyle.R1C1));
            info.AddValue("NegativeBorderColor", (object)NegativeBorderColor);
            info.AddValue("NegativeFillColor", (object)NegativeFillColor);
            info.AddValue("ShowBorder", ShowBorder);
            info.AddValue("UseNegativeBorderColor", UseNegativeBorderColor);
            info.AddValue("UseNegativeFillColor", UseNegativeFillColor);
            info.AddValue("MaxLength", MaxLength);
            info.AddValue("MinLength", MinLength);
        }

        /// <summary>
        /// Writes only settings that differ from fixed defaults. ReadAttribute leaves an absent
        /// attribute untouched, so a round trip restores a setting only while its default here
        /// matches what a freshly constructed rule holds.
        /// </summary>
        internal override void WriteAttributes(XmlTextWriter writer)
        {
            base.WriteAttributes(writer);
            if (AxisColor != System.Drawing.Color.Black)
            {
                // ColorTranslator.ToHtml writes a name for named colors or a #RRGGBB form and
                // drops alpha; FromHtml in ReadAttribute accepts both forms.
                writer.WriteAttributeString("axisColor", ColorTranslator.ToHtml(AxisColor));
            }
            if (AxisPosition != DataBarAxisPosition.Automatic)
            {
                writer.WriteAttributeString("axisPosition", AxisPosition.ToString());
            }
            if (BorderColor != System.Drawing.Color.Black)
            {
                writer.WriteAttributeString("borderColor", ColorTranslator.ToHtml(BorderColor));
            }
            if (Direction != RightToLeft.Inherit)
            {
                writer.WriteAttributeString("direction", Direction.ToString());
            }
            // ToArgb compares the packed color value alone, whereas Color's equality operator also
            // tells named colors apart from unnamed ones with the same components.
            if (FillColor.ToArgb() != -10252602)
            {
                writer.WriteAttributeString("fillColor", ColorTranslator.ToHtml(FillColor));
            }
            if (Gradient)
            {
                writer.WriteAttributeString("gradient", "True");
            }
            if (NegativeBorderColor != System.Drawing.Color.Black)
            {
                writer.WriteAttributeString("negativeBorderColor", ColorTranslator.ToHtml(NegativeBorderColor));
            }
            if (NegativeFillColor != System.Drawing.Color.Red)
            {
                writer.WriteAttributeString("negativeFillColor", ColorTranslator.ToHtml(NegativeFillColor));
            }
            if (ShowBorder)
            {
                writer.WriteAttributeString("showBorder", "True");
            }
            if (UseNegativeBorderColor)
            {
                writer.WriteAttributeString("useNegativeBorderColor", "True");
            }
            // UseNegativeFillColor starts out true, so only the false case is written.
            if (!UseNegativeFillColor)
            {
                writer.WriteAttributeString("useNegativeFillColor", "False");
            }
            // MaxLength is written unless it is 100 and MinLength unless it is 0; InitializeRule
            // sets neither, so these values come from the native rule.
            if (MaxLength != 100)
            {
                writer.WriteAttributeString("maxLength", MaxLength.ToString());
            }
            if (MinLength != 0)
            {
                writer.WriteAttributeString("minLength", MinLength.ToString());
            }
        }

        /// <summary>
        /// Bounds are objects rather than single values, so they go out as child elements through
        /// Serializer, Minimum first; ReadElement recognizes them by element name, not by position.
        /// </summary>
        internal override void WriteElements(XmlTextWriter writer)
        {
            base.WriteElements(writer);
            Assembly assembly = Assembly.GetExecutingAssembly();
            Serializer.SerializeObject((object)ToPersistedValue(Minimum, 0, ReferenceStyle.R1C1), "Minimum", writer, assembly);
            Serializer.SerializeObject((object)ToPersistedValue(Maximum, 1, ReferenceStyle.R1C1), "Maximum", writer, assembly);
        }

        /// <summary>
        /// Returns value itself, ignoring index and style, so binary serialization, XML and the
        /// Excel export all persist the same bound object the property getter produced.
        /// </summary>
        internal ConditionalFormattingValue ToPersistedValue(ConditionalFormattingValue value, int index, ReferenceStyle style)
        {
            return value;
        }

        /// <summary>
        /// Inverse of WriteAttributes: each known attribute name sets one property through its
        /// setter, and any other name goes to the base class. Enum.Parse throws ArgumentException
        /// for an unknown name, and bool.Parse and int.Parse throw FormatException for malformed
        /// text, so a damaged attribute stops the read.
        /// </summary>
        internal override void ReadAttribute(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "axisColor":
                    AxisColor = ColorTranslator.FromHtml(reader.Value);
                    break;
                case "axisPosition":
                    // This Enum.Parse overload is case-sensitive, which matches the ToString names
                    // WriteAttributes emits.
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
                    Gradient = bool.Parse(reader.Value);
                    break;
                case "negativeBorderColor":
                    NegativeBorderColor = ColorTranslator.FromHtml(reader.Value);
                    break;
                case "negativeFillColor":
                    NegativeFillColor = ColorTranslator.FromHtml(reader.Value);
                    break;
                case "showBorder":
                    ShowBorder = bool.Parse(reader.Value);
                    break;
                case "useNegativeBorderColor":
                    UseNegativeBorderColor = bool.Parse(reader.Value);
                    break;
                case "useNegativeFillColor":
                    UseNegativeFillColor = bool.Parse(reader.Value);
                    break;
                case "maxLength":
                    MaxLength = int.Parse(reader.Value);
                    break;
                case "minLength":
                    MinLength = int.Parse(reader.Value);
                    break;
                default:
                    base.ReadAttribute(reader);
                    break;
            }
        }

        /// <summary>
        /// Element names match those written by WriteElements; unknown elements are passed to the
        /// base class.
        /// </summary>
        internal override void ReadElement(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "Maximum":
                    Maximum = (ConditionalFormattingValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingValue));
                    break;
                case "Minimum":
                    Minimum = (ConditionalFormattingValue)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingValue));
                    break;
                default:
                    base.ReadElement(reader);
                    break;
            }
        }



        /// <summary>
        /// Returns null, matching the null rule array this class passes to its base constructors;
        /// being sealed, it cannot be made to return rules in a subclass.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override IPrePaintTextConditionalFormattingRule[] GetAllRules()
        {
            return null;
        }


        /// <summary>
        /// Gets or sets the direction of the data bar chart. The default is RightToLeft.Inherit.
        /// </summary>
        [DefaultValue(RightToLeft.Inherit)]
        public RightToLeft Direction
        {
            get
            {
                return ConditionalFormatBridge.ToRightToLeft(((DatabarCfRule)(object)k).Direction);
            }
            set
            {
                // Every setter in this class has the same shape: read the current value through
                // the getter, return silently when it is equal, otherwise write the converted
                // value into the native rule and raise PropertyChanged. Assigning an unchanged
                // value therefore fires no notification.
                RightToLeft direction = Direction;
                if (direction != value)
                {
                    ((DatabarCfRule)(object)k).Direction = ConditionalFormatBridge.ToDatabarDirection(value);
                    OnPropertyChanged("Direction");
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the axis of the data bar chart relative to the position of the bars. The default is DataBarAxisPosition.Automatic.
        /// </summary>
        [DefaultValue(DataBarAxisPosition.Automatic)]
        public DataBarAxisPosition AxisPosition
        {
            get
            {
                return ConditionalFormatBridge.ToDataBarAxisPosition(((DatabarCfRule)(object)k).AxisPosition);
            }
            set
            {
                DataBarAxisPosition axisPosition = AxisPosition;
                if (axisPosition != value)
                {
                    ((DatabarCfRule)(object)k).AxisPosition = ConditionalFormatBridge.ToDatabarAxisPosition(value);
                    OnPropertyChanged("AxisPosition");
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum value for the range. The default is ConditionalFormattingValue(ConditionalFormattingValueType.AutoMin, 0).
        /// </summary>
        [DefaultValue(typeof(ConditionalFormattingValue), "AutoMin")]
        public ConditionalFormattingValue Minimum
        {
            get
            {
                // When attached, the stored native bound is converted against the sheet's
                // worksheet and the row and column that FindTopLeft returns for the owning
                // ConditionalFormatting; when detached, it is converted with no worksheet and with
                // row and column -1.
                if (IsAttachedToWorksheet)
                {
                    SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting, out var row, out var col);
                    return ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)(DatabarCfRule)(object)k).GetValue(0), (ConditionalFormatting.SheetView != null) ? ConditionalFormatting.SheetView.Worksheet : null, row, col);
                }
                return ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)(DatabarCfRule)(object)k).GetValue(0), null, -1, -1);
            }
            set
            {
                // The equality check comes first, so assigning a value equal to the current one
                // returns before the null and type checks run.
                ConditionalFormattingValue minimum = Minimum;
                if (minimum == value)
                {
                    return;
                }
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                ConditionalFormattingValue minimum2 = minimum;
                // A lower bound may not be of a maximum kind; the exception message is taken from
                // SpreadResources.
                if (value.Type == ConditionalFormattingValueType.Max || value.Type == ConditionalFormattingValueType.AutoMax)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormatting.DataBarRule.Minimum"));
                }
                ConditionalFormatting conditionalFormatting = ((IConditionalFormattingRule)this).ConditionalFormatting;
                bool flag = conditionalFormatting != null && m_d(minimum2, value);
                bool flag2 = qls(maximumValue, value);
                // Setting the minimum clears slot 0 of pendingValueFlags if it was raised.
                bool flag3 = pendingValueFlags != null && pendingValueFlags[0];
                if (flag3)
                {
                    pendingValueFlags[0] = false;
                }
                minimum2 = value;
                // The new bound is converted with ConditionalFormatBridge.ToCfValue and stored in
                // native slot 0, with the owning sheet's worksheet when attached and none
                // otherwise; the getter reads the same slot back.
                if (IsAttachedToWorksheet)
                {
                    ((CfRule)(DatabarCfRule)(object)k).SetValue(0, ConditionalFormatBridge.ToCfValue(minimum2, (ConditionalFormatting.SheetView != null) ? ConditionalFormatting.SheetView.Worksheet : null, 0, 0));
                }
                else
                {
                    ((CfRule)(DatabarCfRule)(object)k).SetValue(0, ConditionalFormatBridge.ToCfValue(minimum2, null, 0, 0));
                }
                OnPropertyChanged("Minimum");
            }
        }

        [NonSerialized]
        private double minCompareValue;

        /// <summary>
        /// Lower end of the numeric range PaintDataBar draws against, filled in by the constructor
        /// that takes a DatabarCfRule.
        /// </summary>
        internal double MinCompareValue
        {
            get
            {
                return minCompareValue;
            }
            set
            {
                minCompareValue = value;
            }
        }

        [NonSerialized]
        private double maxCompareValue;

        /// <summary>
        /// Upper end of that range; if it is smaller than MinCompareValue, PaintDataBar swaps the
        /// two before laying out the bar.
        /// </summary>
        internal double MaxCompareValue
        {
            get
            {
                return maxCompareValue;
            }
            set
            {
                maxCompareValue = value;
            }
        }

        /// <summary>
        /// Passes straight through to the native rule with no change notification; persisted in
        /// both binary and XML form, and 100 is the value WriteAttributes omits.
        /// </summary>
        internal int MaxLength
        {
            get
            {
                return ((DatabarCfRule)(object)k).MaxLength;
            }
            set
            {
                ((DatabarCfRule)(object)k).MaxLength = value;
            }
        }

        /// <summary>
        /// Same pass-through as MaxLength; 0 is the value WriteAttributes omits.
        /// </summary>
        internal int MinLength
        {
            get
            {
                return ((DatabarCfRule)(object)k).MinLength;
            }
            set
            {
                ((DatabarCfRule)(object)k).MinLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value for the range. The default is ConditionalFormattingValue(ConditionalFormattingValueType.AutoMax, 0).
        /// </summary>
        [DefaultValue(typeof(ConditionalFormattingValue), "AutoMax")]
        public ConditionalFormattingValue Maximum
        {
            // Reads native slot 1 with the same attached and detached conversion as Minimum.
            get
            {
                if (IsAttachedToWorksheet)
                {
                    SCConditionFormattingExtensions.FindTopLeft((GrapeCity.Spreadsheet.ConditionalFormatting)ConditionalFormatting, out var row, out var col);
                    return ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)(DatabarCfRule)(object)k).GetValue(1), (ConditionalFormatting.SheetView != null) ? ConditionalFormatting.SheetView.Worksheet : null, row, col);
                }
                return ConditionalFormatBridge.ToConditionalFormattingValue(((CfRule)(DatabarCfRule)(object)k).GetValue(1), null, -1, -1);
            }
            set
            {
                ConditionalFormattingValue maximum = Maximum;
                if (maximum == value)
                {
                    return;
                }
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                ConditionalFormattingValue maximum2 = maximum;
                // An upper bound may not be of a minimum kind, mirroring the check in Minimum.
                if (value.Type == ConditionalFormattingValueType.Min || value.Type == ConditionalFormattingValueType.AutoMin)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormatting.DataBarRule.Maximum"));
                }
                ConditionalFormatting conditionalFormatting = ((IConditionalFormattingRule)this).ConditionalFormatting;
                bool flag = conditionalFormatting != null && m_d(maximum2, value);
                bool flag2 = qls(maximum2, value);
                // Slot 1 of pendingValueFlags belongs to the maximum and is cleared here.
                bool flag3 = pendingValueFlags != null && pendingValueFlags[1];
                if (flag3)
                {
                    pendingValueFlags[1] = false;
                }
                maximum2 = value;
                if (IsAttachedToWorksheet)
                {
                    ((CfRule)(DatabarCfRule)(object)k).SetValue(1, ConditionalFormatBridge.ToCfValue(maximum2, (ConditionalFormatting.SheetView != null) ? ConditionalFormatting.SheetView.Worksheet : null, 0, 0));
                }
                else
                {
                    ((CfRule)(DatabarCfRule)(object)k).SetValue(1, ConditionalFormatBridge.ToCfValue(maximum2, null, 0, 0));
                }
                OnPropertyChanged("Maximum");
            }
        }

        /// <summary>
        /// Gets or sets the positive bar fill color. The default is Color.FromArgb(99, 142, 198).
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "99, 142, 198")]
        public System.Drawing.Color FillColor
        {
            get
            {
                // An attached rule resolves the native color through the workbook of the native
                // rule's worksheet, and ToDrawingColor gets a null workbook when GetWorksheet
                // yields null; a detached rule converts the color data with
                // GdiExtensions.ToGdiColor instead.
                if (IsAttachedToWorksheet)
                {
                    return SCStyleExtensions.ToDrawingColor(((DatabarCfRule)(object)k).FillColor, SCConditionFormattingExtensions.GetWorksheet(k)?.Workbook);
                }
                return GdiExtensions.ToGdiColor(((DatabarCfRule)(object)k).FillColor);
            }
            set
            {
                System.Drawing.Color fillColor = FillColor;
                if (fillColor != value)
                {
                    ((DatabarCfRule)(object)k).FillColor = SCStyleExtensions.ToColorData(value);
                    OnPropertyChanged("FillColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether a border is to be shown around a data bar. The default is false.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowBorder
        {
            get
            {
                return ((DatabarCfRule)(object)k).ShowBorder;
            }
            set
            {
                bool showBorder = ShowBorder;
                if (showBorder != value)
                {
                    ((DatabarCfRule)(object)k).ShowBorder = value;
                    OnPropertyChanged("ShowBorder");
                }
            }
        }

        /// <summary>
        /// Gets or sets the positive border color. The default is Color.Black.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        public System.Drawing.Color BorderColor
        {
            get
            {
                if (IsAttachedToWorksheet)
                {
                    return SCStyleExtensions.ToDrawingColor(((DatabarCfRule)(object)k).BorderColor, SCConditionFormattingExtensions.GetWorksheet(k)?.Workbook);
                }
                return GdiExtensions.ToGdiColor(((DatabarCfRule)(object)k).BorderColor);
            }
            set
            {
                System.Drawing.Color borderColor = BorderColor;
                if (borderColor != value)
                {
                    ((DatabarCfRule)(object)k).BorderColor = SCStyleExtensions.ToColorData(value);
                    // The second argument is true only while ShowBorder is on, which is when
                    // PaintDataBar paints with BorderColor; NegativeFillColor, NegativeBorderColor
                    // and AxisColor pass the matching condition for their own color.
                    OnPropertyChanged("BorderColor", ShowBorder);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the negative bar fill color is used. The default is true.
        /// </summary>
        [DefaultValue(true)]
        public bool UseNegativeFillColor
        {
            get
            {
                return ((DatabarCfRule)(object)k).UseNegativeFillColor;
            }
            set
            {
                bool useNegativeFillColor = UseNegativeFillColor;
                if (useNegativeFillColor != value)
                {
                    ((DatabarCfRule)(object)k).UseNegativeFillColor = value;
                    OnPropertyChanged("UseNegativeFillColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the negative bar fill color. The default is Color.Red.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Red")]
        public System.Drawing.Color NegativeFillColor
        {
            get
            {
                if (IsAttachedToWorksheet)
                {
                    return SCStyleExtensions.ToDrawingColor(((DatabarCfRule)(object)k).NegativeFillColor, SCConditionFormattingExtensions.GetWorksheet(k)?.Workbook);
                }
                return GdiExtensions.ToGdiColor(((DatabarCfRule)(object)k).NegativeFillColor);
            }
            set
            {
                System.Drawing.Color negativeFillColor = NegativeFillColor;
                if (negativeFillColor != value)
                {
                    ((DatabarCfRule)(object)k).NegativeFillColor = SCStyleExtensions.ToColorData(value);
                    // The negative fill is used in painting only while UseNegativeFillColor is
                    // true.
                    OnPropertyChanged("NegativeFillColor", UseNegativeFillColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the negative border color is used or same with positive color. The default is false.
        /// </summary>
        [DefaultValue(false)]
        public bool UseNegativeBorderColor
        {
            get
            {
                return ((DatabarCfRule)(object)k).UseNegativeBorderColor;
            }
            set
            {
                bool useNegativeBorderColor = UseNegativeBorderColor;
                if (useNegativeBorderColor != value)
                {
                    ((DatabarCfRule)(object)k).UseNegativeBorderColor = value;
                    OnPropertyChanged("UseNegativeBorderColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the negative bar border color. The default is Color.Black.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        public System.Drawing.Color NegativeBorderColor
        {
            get
            {
                if (IsAttachedToWorksheet)
                {
                    return SCStyleExtensions.ToDrawingColor(((DatabarCfRule)(object)k).NegativeBorderColor, SCConditionFormattingExtensions.GetWorksheet(k)?.Workbook);
                }
                return GdiExtensions.ToGdiColor(((DatabarCfRule)(object)k).NegativeBorderColor);
            }
            set
            {
                System.Drawing.Color negativeBorderColor = NegativeBorderColor;
                if (negativeBorderColor != value)
                {
                    ((DatabarCfRule)(object)k).NegativeBorderColor = SCStyleExtensions.ToColorData(value);
                    // The painters choose NegativeBorderColor only when a border is shown and
                    // UseNegativeBorderColor is on, which is exactly the condition passed.
                    OnPropertyChanged("NegativeBorderColor", ShowBorder && UseNegativeBorderColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the axis color. The default is Color.Black.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        public System.Drawing.Color AxisColor
        {
            get
            {
                if (IsAttachedToWorksheet)
                {
                    return SCStyleExtensions.ToDrawingColor(((DatabarCfRule)(object)k).AxisColor, SCConditionFormattingExtensions.GetWorksheet(k)?.Workbook);
                }
                return GdiExtensions.ToGdiColor(((DatabarCfRule)(object)k).AxisColor);
            }
            set
            {
                System.Drawing.Color axisColor = AxisColor;
                if (axisColor != value)
                {
                    ((DatabarCfRule)(object)k).AxisColor = SCStyleExtensions.ToColorData(value);
                    // The axis color counts as in use whenever the axis position is not None.
                    OnPropertyChanged("AxisColor", AxisPosition != DataBarAxisPosition.None);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the bar uses gradient fill. The default is false.
        /// </summary>
        [DefaultValue(false)]
        public bool Gradient
        {
            get
            {
                return ((DatabarCfRule)(object)k).Gradient;
            }
            set
            {
                bool gradient = Gradient;
                if (gradient != value)
                {
                    ((DatabarCfRule)(object)k).Gradient = value;
                    OnPropertyChanged("Gradient");
                }
            }
        }

        /// <summary>
        /// Runs the layout with paint false and empty bounds, so nothing is drawn. A non-numeric or
        /// non-finite value returns the result as constructed, a non-finite range sets Success
        /// false, and otherwise only StopPainting is set from ShowConditionalFormatOnly.
        /// </summary>
        public override PrePaintTextResult GetRuleEffectingInfo(Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            return PaintDataBar(default(PaintTarget), Rectangle.Empty, appearance, value, isSelected, isLocked, zoomFactor, false);
        }

        /// <summary>
        /// Paints straight from the raw cell value against MinCompareValue and MaxCompareValue.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            return PaintDataBar(new PaintTarget(g), r, appearance, value, isSelected, isLocked, zoomFactor, true);
        }

        /// <summary>
        /// Paints from a precomputed result: the bar length and axis position come from the
        /// CfExecutedResult, so the range logic of PaintDataBar is bypassed and value is not read.
        /// </summary>
        internal override PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, CfExecutedResult result)
        {
            return PaintDataBarFromResult(new PaintTarget(g), r, appearance, result.DataBarLength, result.DatabarAxisPosition, isSelected, isLocked, zoomFactor, true);
        }

        /// <summary>
        /// Lays out and draws one bar from a raw value. The value is clamped into the compare
        /// range, the bounds shrink to an inner rectangle, and one layout is chosen: equal ends, an
        /// axis inside the range (Middle, or Automatic with a range spanning zero), an all-negative
        /// range under Automatic, or a plain proportional bar. The resulting rectangle is filled
        /// and optionally bordered; with paint false the method stops right after the range checks.
        /// </summary>
        private PrePaintTextResult PaintDataBar(PaintTarget target, Rectangle bounds, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, bool paint)
        {
            PrePaintTextResult prePaintTextResult = new PrePaintTextResult(bounds, false);
            // Non-numeric and non-finite values draw nothing and return the result untouched.
            if (FarPoint.CalcEngine.CalcConvert.IsNumber(value))
            {
                double num = FarPoint.CalcEngine.CalcConvert.ToDouble(value);
                if (ConditionalFormattingUtils.IsFiniteNumber(num))
                {
                    // num2 keeps the raw value; num is clamped for layout and restored from num2
                    // in the equal-ends case and before the fill color is chosen.
                    double num2 = num;
                    double num3 = MinCompareValue;
                    double num4 = MaxCompareValue;
                    // A reversed range is swapped so num3 is always the lower end. flag then stays
                    // true only when AxisPosition is None, and it makes the proportional bar
                    // measure from the opposite end. Example: MinCompareValue 100 and
                    // MaxCompareValue 0 with no axis give num3 0, num4 100 and flag true.
                    bool flag = num4 < num3;
                    if (flag)
                    {
                        double num5 = num4;
                        num4 = num3;
                        num3 = num5;
                        flag = (AxisPosition == DataBarAxisPosition.None);
                    }
                    // An infinite or NaN bound reports Success false and draws nothing.
                    if (!ConditionalFormattingUtils.IsFiniteNumber(num3) || !ConditionalFormattingUtils.IsFiniteNumber(num4))
                    {
                        prePaintTextResult.Success = false;
                        return prePaintTextResult;
                    }
                    // GetRuleEffectingInfo stops here, so its answer never depends on the layout
                    // below.
                    if (!paint)
                    {
                        prePaintTextResult.StopPainting = ShowConditionalFormatOnly;
                        return prePaintTextResult;
                    }
                    // Clamps into num3..num4: a value beyond either end lays out as that end,
                    // giving a full or empty bar rather than one that overflows the cell.
                    if (num < num3)
                    {
                        num = num3;
                    }
                    else if (num > num4)
                    {
                        num = num4;
                    }
                    // Inner rectangle: one pixel off each side and one more off the height.
                    // Example: bounds (0, 0, 100, 20) give X 1, Y 1, Width 98, Height 17 and Right
                    // 99; the examples below use these numbers.
                    Rectangle rectangle = bounds;
                    rectangle.Inflate(-1, -1);
                    rectangle.Height--;
                    // The bar runs right-to-left when Direction is Yes, or when it is Inherit and
                    // the appearance is right-to-left.
                    bool flag2 = Direction == RightToLeft.Yes || (Direction == RightToLeft.Inherit && appearance.RightToLeft);
                    int num6 = 0;
                    bool flag3 = false;
                    // Equal ends leave no span to divide by, so the width comes from comparing the
                    // raw value with the single bound rather than from a ratio.
                    if (num3 == num4)
                    {
                        num = num2;
                        if (AxisPosition == DataBarAxisPosition.Middle)
                        {
                            // With a Middle axis the axis column is at the centre. Example: Width
                            // 98 gives round(0.5 × 97) = 49 with midpoint rounding away from zero,
                            // plus X 1, so the axis sits at x 50 in a left-to-right cell.
                            double num7 = 0.5;
                            DrawAxis(target, num7, bounds, flag2, appearance.IsGrayscale);
                            num6 = (int)Math.Round(num7 * (double)(rectangle.Width - 1), MidpointRounding.AwayFromZero);
                            if (flag2)
                            {
                                num6 = rectangle.Right - num6;
                            }
                            else
                            {
                                num6 += rectangle.X;
                            }
                            // A zero bound gets an empty bar at the axis; otherwise the bound's
                            // sign fills a whole half. Example: bound 5, left-to-right, fills from
                            // x 51 to the right edge (width 48); bound -5 fills from x 1 up to the
                            // axis (width 49).
                            if (num3 == 0.0)
                            {
                                rectangle.Width = 0;
                                rectangle.X = num6;
                            }
                            else
                            {
                                flag3 = ((!flag2 && num3 > 0.0) || (flag2 && num3 < 0.0));
                                if (flag3)
                                {
                                    num6++;
                                    rectangle.Width = rectangle.Right - num6;
                                    rectangle.X = num6;
                                }
                                else
                                {
                                    rectangle.Width = num6 - rectangle.X;
                                }
                            }
                        }
                        else if(AxisPosition == DataBarAxisPosition.Automatic)
                        {
                            // Automatic with a zero bound behaves like Middle, except that the raw
                            // value's sign picks the half and a value equal to the bound gives an
                            // empty bar.
                            if (num3 == 0.0)
                            {
                                double num9 = 0.5;
                                DrawAxis(target, num9, bounds, flag2, appearance.IsGrayscale);
                                num6 = (int)Math.Round(num9 * (double)(rectangle.Width - 1), MidpointRounding.AwayFromZero);
                                if (flag2)
                                {
                                    num6 = rectangle.Right - num6;
                                }
                                else
                                {
                                    num6 += rectangle.X;
                                }
                                if (num == num3)
                                {
                                    rectangle.Width = 0;
                                    rectangle.X = num6;
                                }
                                else
                                {
                                    flag3 = ((!flag2 && num > 0.0) || (flag2 && num < 0.0));
                                    if (flag3)
                                    {
                                        num6++;
                                        rectangle.Width = rectangle.Right - num6;
                                        rectangle.X = num6;
                                    }
                                    else
                                    {
                                        rectangle.Width = num6 - rectangle.X;
                                    }
                                }
                            }
                            else
                            {
                                // Automatic with a non-zero bound draws no axis. A value equal to
                                // the bound fills half the width; otherwise the bar is full when
                                // the value lies further from zero than the bound on the bound's
                                // side, and empty when it does not. Example: bound 5 with value 7
                                // gives 98, value 3 gives 0, value 5 gives 49.
                                int num10;
                                if (num == num3)
                                {
                                    num10 = rectangle.Width / 2;
                                }
                                else
                                {
                                    num10 = ((((num3 > 0.0) == num > num3) ? true : false) ? rectangle.Width : 0);
                                }
                                // Positive bounds anchor at the right edge in right-to-left cells
                                // and negative bounds in left-to-right ones; shifting X keeps the
                                // bar's far edge on Right.
                                flag3 = ((flag2 && num3 > 0.0) || (!flag2 && num3 < 0.0));
                                if (flag3)
                                {
                                    rectangle.X += rectangle.Width - num10;
                                }
                                rectangle.Width = num10;
                            }
                        }
                        else
                        {
                            // With AxisPosition None, a value above the bound fills the whole
                            // width, an equal value fills half and a lower one fills nothing;
                            // right-to-left cells anchor the bar on the right.
                            int num11;
                            if (num == num3)
                            {
                                num11 = rectangle.Width / 2;
                            }
                            else
                            {
                                num11 = ((num > num3) ? rectangle.Width : 0);
                            }
                            flag3 = flag2;
                            if (flag3)
                            {
                                rectangle.X += rectangle.Width - num11;
                            }
                            rectangle.Width = num11;
                        }
                    }
                    else if (AxisPosition == DataBarAxisPosition.Middle || (AxisPosition == DataBarAxisPosition.Automatic && num3 < 0.0 && num4 > 0.0))
                    {
                        // The axis lies inside the range: at the centre for Middle, or for
                        // Automatic at the fraction of the range where zero falls. Example: range
                        // -20 to 80 gives num12 = 20 / 100 = 0.2, so the axis column is round(0.2
                        // × 97) = 19 plus X 1, giving x 20.
                        double num12;
                        if (AxisPosition == DataBarAxisPosition.Middle)
                        {
                            num12 = 0.5;
                        }
                        else
                        {
                            num12 = (0.0 - num3) / (num4 - num3);
                        }
                        DrawAxis(target, num12, bounds, flag2, appearance.IsGrayscale);
                        num6 = (int)Math.Round(num12 * (double)(rectangle.Width - 1), MidpointRounding.AwayFromZero);
                        if (flag2)
                        {
                            num6 = rectangle.Right - num6;
                        }
                        else
                        {
                            num6 += rectangle.X;
                        }
                        // flag3 true means the bar grows to the right of the axis: positive values
                        // in left-to-right cells, negative values in right-to-left ones.
                        flag3 = ((!flag2 && num > 0.0) || (flag2 && num < 0.0));
                        // Middle scales both sides by the larger magnitude of the two ends, so
                        // equal magnitudes give equal lengths on either side; Automatic scales
                        // each side by its own end.
                        double num13 = Math.Max(0.0 - num3, num4);
                        if (flag3)
                        {
                            num6++;
                            // Right side: the bar starts one pixel past the axis, and its share of
                            // the remaining width is value over scale. Example, Automatic -20 to
                            // 80, value 40: num6 21, num14 = 99 - 21 = 78, width round(40 / 80 ×
                            // 78) = 39 at X 21. Under Middle with 48 pixels available, the scale
                            // is 80 on both sides and value 40 gives 24.
                            int num14 = rectangle.Right - num6;
                            if (AxisPosition == DataBarAxisPosition.Middle)
                            {
                                rectangle.Width = (int)Math.Round(num / (double)((!flag2) ? num13 : (0.0 - num13)) * (double)num14, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                rectangle.Width = (int)Math.Round(num / (double)((!flag2) ? num4 : num3) * num14, MidpointRounding.AwayFromZero);
                            }
                            rectangle.X = num6;
                        }
                        else
                        {
                            // Left side: the space between the inner left edge and the axis, one
                            // pixel less in right-to-left cells. Example, Automatic -20 to 80,
                            // value -10: num15 = 20 - 1 = 19, width round(-10 / -20 × 19) =
                            // round(9.5) = 10, and X = 20 - 10 = 10, so the bar ends against the
                            // axis.
                            int num15 = (!flag2) ? (num6 - rectangle.X) : (num6 - 1 - rectangle.X);
                            if (AxisPosition == DataBarAxisPosition.Middle)
                            {
                                rectangle.Width = (int)Math.Round(num / (double)((!flag2) ? (0.0 - num13) : num13) * num15, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                rectangle.Width = (int)Math.Round(num / (double)((!flag2) ? num3 : num4) * num15, MidpointRounding.AwayFromZero);
                            }
                            rectangle.X = num6 - rectangle.Width;
                        }
                    }
                    else if (AxisPosition == DataBarAxisPosition.Automatic && num4 <= 0.0)
                    {
                        if (num > num4)
                        {
                            rectangle = Rectangle.Empty;
                        }
                        else if (num > num3)
                        {
                            // All-negative range under Automatic: the bar measures distance below
                            // the upper end and is anchored on the right in left-to-right cells,
                            // so more negative values draw longer bars. Example: range -100 to 0,
                            // value -25: 25 / 100 × 98 = 24.5, rounded to 25, placed at X 74. A
                            // value equal to the lower end keeps the full inner rectangle.
                            int num16 = (int)Math.Round((num4 - num) / (num4 - num3) * (double)rectangle.Width, MidpointRounding.AwayFromZero);
                            flag3 = !flag2;
                            if (flag3)
                            {
                                rectangle.X += rectangle.Width - num16;
                            }
                            rectangle.Width = num16;
                        }
                    }
                    else if (num < num3)
                    {
                        if (!flag)
                        {
                            rectangle = Rectangle.Empty;
                        }
                    }
                    else if (num < num4)
                    {
                        // Plain proportional bar measured from the lower end. Example: range 0 to
                        // 200, value 50: 50 / 200 × 98 = 24.5, rounded away from zero to 25. A
                        // reversed range with no axis measures from the other end instead, giving
                        // 98 - 25 = 73.
                        int num17 = (int)Math.Round((num - num3) / (num4 - num3) * (double)rectangle.Width, MidpointRounding.AwayFromZero);
                        if (flag)
                        {
                            num17 = rectangle.Width - num17;
                        }
                        flag3 = flag2;
                        if (flag3)
                        {
                            rectangle.X += rectangle.Width - num17;
                        }
                        rectangle.Width = num17;
                    }
                    else if (flag)
                    {
                        // A value at the upper end of a reversed range with no axis draws nothing,
                        // the complement of a full bar; in the other cases a value at the upper
                        // end keeps the full inner rectangle.
                        rectangle = Rectangle.Empty;
                    }
                    // Painting needs a positive width and height. Rounding or the border inset can
                    // reduce either to zero, in which case nothing is drawn but StopPainting is
                    // still set.
                    Color color = Color.Empty;
                    if (rectangle.Width > 0 && rectangle.Height > 0)
                    {
                        if (ShowBorder)
                        {
                            // NegativeBorderColor is chosen only when UseNegativeBorderColor is on
                            // and num, which is clamped except in the equal-ends case, is not
                            // positive. The border then takes one more pixel off each side, and
                            // another off width and height when target._c is false.
                            color = ((!UseNegativeBorderColor || num > 0.0) ? BorderColor : NegativeBorderColor);
                            color = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color) : color);
                            rectangle.Inflate(-1, -1);
                            if (!target._c)
                            {
                                rectangle.Width--;
                                rectangle.Height--;
                            }
                        }
                        Color color3 = Color.Empty;
                        Color color4 = Color.Empty;
                        if (rectangle.Width > 0 && rectangle.Height > 0)
                        {
                            // The fill color follows the raw value rather than the clamped one:
                            // NegativeFillColor only when UseNegativeFillColor is on and the value
                            // is below zero.
                            num = num2;
                            color4 = ((!UseNegativeFillColor || num >= 0.0) ? FillColor : NegativeFillColor);
                            color3 = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color4) : color4);
                            Brush brush;
                            if (Gradient)
                            {
                                // A gradient runs between the fill color and a second color
                                // derived from it by ColorBlender.m_a with 25; both are converted
                                // to grayscale for grayscale appearances.
                                Color color6 = ColorBlender.m_a(color4, 25);
                                color6 = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color6) : color6);
                                Rectangle rect = rectangle;
                                // The brush rectangle is one pixel wider on each side, so the
                                // gradient's end colors fall just outside the filled area.
                                rect.Inflate(1, 0);
                                // The base color sits at the end the bar grows from and the
                                // derived color at its tip: positive bars in left-to-right cells
                                // start on the left, while positive bars in right-to-left cells
                                // and negative bars growing leftward from an axis start on the
                                // right.
                                if ((flag2 && (num > 0.0 || AxisPosition == DataBarAxisPosition.None)) || (!flag2 && num < 0.0 && AxisPosition != DataBarAxisPosition.None))
                                {
                                    brush = new LinearGradientBrush(rect, color6, color3, LinearGradientMode.Horizontal);
                                }
                                else
                                {
                                    brush = new LinearGradientBrush(rect, color3, color6, LinearGradientMode.Horizontal);
                                }
                            }
                            else
                            {
                                brush = new SolidBrush(color3);
                            }
                            // target.m_a receives the brush with the bar rectangle, and target.m_b
                            // receives the one-pixel border pen.
                            target.m_a(brush, rectangle);
                            if (ShowBorder)
                            {
                                Pen pen = new Pen(color, 1f);
                                target.m_b(pen, rectangle);
                                pen.Dispose();
                            }
                            // GDI+ brushes and pens hold native handles, so both are disposed as
                            // soon as they have been used rather than left to finalization.
                            brush.Dispose();
                        }
                    }
                    // StopPainting mirrors ShowConditionalFormatOnly for every finite numeric
                    // value with a finite range, whether or not a bar was drawn.
                    prePaintTextResult.StopPainting = ShowConditionalFormatOnly;
                }
            }
            return prePaintTextResult;
        }

        /// <summary>
        /// Draws a precomputed bar: length is a signed fraction of the inner width and axisPosition
        /// a fraction locating the axis column, with NaN meaning no axis. It shares the inner
        /// rectangle, border, fill and gradient steps with PaintDataBar but does no clamping or
        /// range arithmetic.
        /// </summary>
        private PrePaintTextResult PaintDataBarFromResult(PaintTarget target, Rectangle bounds, Appearance appearance, double length, double axisPosition, bool isSelected, bool isLocked, float zoomFactor, bool paint)
        {
            PrePaintTextResult prePaintTextResult = new PrePaintTextResult(bounds, false);
            // A NaN length means no bar applies, and the result is returned untouched.
            if (!double.IsNaN(length))
            {
                if (!paint)
                {
                    prePaintTextResult.StopPainting = ShowConditionalFormatOnly;
                    return prePaintTextResult;
                }
                Rectangle rectangle = bounds;
                rectangle.Inflate(-1, -1);
                rectangle.Height--;
                bool flag = Direction == RightToLeft.Yes || (Direction == RightToLeft.Inherit && appearance.RightToLeft);
                bool flag2 = false;
                // The axis is drawn only for a real position, and flag2 records whether DrawAxis
                // actually drew it, because the bar must then start one pixel clear of the axis
                // line.
                bool flag3 = double.IsNaN(axisPosition);
                if(!flag3) flag2 = DrawAxis(target, axisPosition, bounds, flag, appearance.IsGrayscale);
                // A zero length leaves a zero-width rectangle, so the painting block below is
                // skipped.
                if (length == 0.0)
                {
                    rectangle.Width = 0;
                }
                else
                {
                    int num = 0;
                    int num2 = 0;
                    bool flag4;
                    // flag4 true means the bar extends rightward from its anchor. With no axis, or
                    // an axis at 0, that holds in left-to-right cells; with an axis at 1 it holds
                    // in right-to-left cells; in between, the sign of length decides as in
                    // PaintDataBar.
                    if (flag3 || axisPosition == 0.0)
                    {
                        flag4 = !flag;
                    }
                    else if (axisPosition == 1.0)
                    {
                        flag4 = flag;
                    }
                    else
                    {
                        flag4 = ((!flag && length > 0.0) || (flag && length < 0.0));
                    }
                    // No axis line drawn: the anchor is the axis fraction of the full inner width
                    // (0 when NaN), and the bar is |length| times that width. Example: width 98,
                    // no axis, length 0.3: anchor X 1, width round(29.4) = 29.
                    if (!flag2)
                    {
                        if (!double.IsNaN(axisPosition))
                        {
                            num = (int)Math.Round(axisPosition * (double)rectangle.Width, MidpointRounding.AwayFromZero);
                        }
                        num2 = (int)Math.Round(Math.Abs(length) * (double)rectangle.Width, MidpointRounding.AwayFromZero);
                        if (flag)
                        {
                            num = rectangle.Right - num;
                        }
                        else
                        {
                            num += rectangle.X;
                        }
                        rectangle.Width = num2;
                        if (flag4)
                        {
                            rectangle.X = num;
                        }
                        else
                        {
                            rectangle.X = num - num2;
                        }
                    }
                    else
                    {
                        // Axis drawn: the anchor uses Width - 1, the same formula as DrawAxis, so
                        // the bar lines up with the axis column. Example: width 98 and axis 0.25
                        // give round(24.25) = 24 plus X 1, column 25.
                        num = (int)Math.Round(axisPosition * (double)(rectangle.Width - 1), MidpointRounding.AwayFromZero);
                        num2 = (int)Math.Round(Math.Abs(length) * (double)rectangle.Width, MidpointRounding.AwayFromZero);
                        if (flag)
                        {
                            num = rectangle.Right - num;
                        }
                        else
                        {
                            num += rectangle.X;
                        }
                        if (flag4)
                        {
                            // The rightward bar starts one pixel past the axis line and is clipped
                            // to the space left. Example: length 0.5 wants 49 pixels from x 26,
                            // which fits in the 73 available.
                            num++;
                            rectangle.Width = Math.Min(num2, rectangle.Right - num);
                            rectangle.X = num;
                        }
                        else
                        {
                            // The leftward bar is clipped to the space between the inner left edge
                            // and the axis. Example: length -0.5 wants 49 pixels, but only 25 - 1
                            // = 24 fit, so it spans x 1 to 25.
                            rectangle.Width = Math.Min(num2, num - rectangle.Left);
                            rectangle.X = num - rectangle.Width;
                        }
                    }
                }
                Color color = Color.Empty;
                if (rectangle.Width > 0 && rectangle.Height > 0)
                {
                    if (ShowBorder)
                    {
                        // Border and fill colors follow the sign of length the same way
                        // PaintDataBar follows the value: the negative border needs a length that
                        // is not positive, the negative fill a length below zero.
                        color = ((!UseNegativeBorderColor || length > 0.0) ? BorderColor : NegativeBorderColor);
                        color = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color) : color);
                        rectangle.Inflate(-1, -1);
                        if (!target._c)
                        {
                            rectangle.Width--;
                            rectangle.Height--;
                        }
                    }
                    Color color3 = Color.Empty;
                    Color color4 = Color.Empty;
                    if (rectangle.Width > 0 && rectangle.Height > 0)
                    {
                        color4 = ((!UseNegativeFillColor || length >= 0.0) ? FillColor : NegativeFillColor);
                        color3 = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color4) : color4);
                        Brush brush;
                        if (Gradient)
                        {
                            Color color5 = ColorBlender.m_a(color4, 25);
                            color5 = (appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color5) : color5);
                            Rectangle rect = rectangle;
                            rect.Inflate(1, 0);
                            if ((flag && (length > 0.0 || AxisPosition == DataBarAxisPosition.None)) || (!flag && length < 0.0 && AxisPosition != DataBarAxisPosition.None))
                            {
                                brush = new LinearGradientBrush(rect, color5, color3, LinearGradientMode.Horizontal);
                            }
                            else
                            {
                                brush = new LinearGradientBrush(rect, color3, color5, LinearGradientMode.Horizontal);
                            }
                        }
                        else
                        {
                            brush = new SolidBrush(color3);
                        }
                        target.m_a(brush, rectangle);
                        if (ShowBorder)
                        {
                            Pen pen = new Pen(color, 1f);
                            target.m_b(pen, rectangle);
                            pen.Dispose();
                        }
                        brush.Dispose();
                    }
                }
                // StopPainting mirrors ShowConditionalFormatOnly whenever length is a number.
                prePaintTextResult.StopPainting = ShowConditionalFormatOnly;
            }
            return prePaintTextResult;
        }

        /// <summary>
        /// Draws the vertical axis at the given fraction of the inner width and reports whether it
        /// did. PaintDataBarFromResult uses the answer to place the bar, while PaintDataBar calls
        /// it for the drawing alone.
        /// </summary>
        private bool DrawAxis(PaintTarget target, double position, Rectangle bounds, bool rightToLeft, bool grayscale)
        {
            // Skips an axis that would fall within about half a pixel of the left edge. Example:
            // bounds width 100 at position 0.005 gives 0.5, below 0.52, so nothing is drawn;
            // position 0 never draws.
            if (bounds.Width * position < 0.52f)
            {
                return false;
            }
            Rectangle rectangle = bounds;
            rectangle.Inflate(-1, -1);
            rectangle.Height--;
            // Same column formula the painters use: position × (inner width - 1), rounded away
            // from zero, measured back from the inner right edge in right-to-left cells.
            int num = (int)Math.Round(position * (double)(rectangle.Width - 1), MidpointRounding.AwayFromZero);
            if (rightToLeft)
            {
                num = rectangle.Right - num;
            }
            else
            {
                num += rectangle.X;
            }
            // The axis is also skipped when its column is within 2 pixels of either outer edge.
            // Example: width 100, position 0.01: 1.0 passes the first check, but the column is
            // round(0.97) + 1 = 2, and 2 - 0 ≤ 2, so the method returns false.
            if (bounds.Right - num <= 2 || num - bounds.Left <= 2)
            {
                return false;
            }
            Color color = (grayscale ? ElementWindowless.ToGrayscale(AxisColor) : AxisColor);
            Pen pen = new Pen(color);
            pen.DashStyle = DashStyle.Dash;
            // A solid white line goes down first and the dashed axis-colored line over it, so the
            // gaps in the dash show white; both span the full outer height.
            target.m_c(Pens.White, num, bounds.Y, num, bounds.Bottom - 1);
            target.m_c(pen, num, bounds.Y, num, bounds.Bottom - 1);
            pen.Dispose();
            return true;
        }

        /// <summary>
        /// True only when neither bound is a Formula or an Expression.
        /// </summary>
        internal override bool MaxMinAverageRequires
        {
            get
            {
                ConditionalFormattingValueType type = Minimum.Type;
                ConditionalFormattingValueType type2 = Maximum.Type;
                return type != ConditionalFormattingValueType.Formula && type != ConditionalFormattingValueType.Expression && type2 != ConditionalFormattingValueType.Formula && type2 != ConditionalFormattingValueType.Expression;
            }
        }

        internal override bool ValuesRequires
        {
            get
            {
                ConditionalFormattingValueType type = Minimum.Type;
                ConditionalFormattingValueType type2 = Maximum.Type;
                // True when either bound is a Percent or Percentile: a match on the first bound
                // breaks out of the switch to the final true, and otherwise the second bound's
                // type decides.
                switch (type)
                {
                    case ConditionalFormattingValueType.Percent:
                    case ConditionalFormattingValueType.Percentile:
                        break;
                    default:
                        if (type2 != ConditionalFormattingValueType.Percent)
                        {
                            return type2 == ConditionalFormattingValueType.Percentile;
                        }
                        break;
                }
                return true;
            }
        }

        #region #ICloneable

        /// <summary>
        /// Returns a separate rule built by the copy constructor.
        /// </summary>
        object ICloneable.Clone()
        {
            return new DatabarConditionalFormattingRule(this);
        }

        #endregion

        #region #IPdfPrintableRule

        /// <summary>
        /// Gradient bars are reported as not printable to PDF.
        /// </summary>
        bool IPdfPrintableRule.CanPrint
        {
            get
            {
                return !Gradient;
            }
        }

        /// <summary>
        /// Non-gradient bars paint from the raw value, with the bounds rounded to whole pixels; a
        /// gradient rule returns Success false and draws nothing, consistent with CanPrint.
        /// </summary>
        PrePaintTextResult IPdfPrintableRule.PaintCell(FarPoint.PDF.PdfGraphics graphics, RectangleF bounds, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            if (!Gradient)
            {
                return PaintDataBar(new PaintTarget(graphics), Rectangle.Round(bounds), appearance, value, isSelected, isLocked, zoomFactor, true);
            }
            else
            {
                PrePaintTextResult result = new PrePaintTextResult(Rectangle.Round(bounds), false);
                result.Success = false;
                return result;
            }
        }

        #endregion



        #region #JalneFenExporter

        /// <summary>
        /// Only export to a SpreadsheetML CT_CfRule is offered.
        /// </summary>
        bool JalneFenExporter.CanExportTo(Type type)
        {
            return type == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule);
        }

        /// <summary>
        /// Builds a dataBar rule: the base CT_DataBar carries showValue, the fill color and the
        /// bound list, and CT_DataBar2010 wraps it with the axis, border, negative colors, gradient
        /// and direction.
        /// </summary>
        object JalneFenExporter.ExportTo(Type type)
        {
            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule result = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule();
            result.type = ST_CfType.dataBar;

            CT_DataBar toResult = new CT_DataBar();
            // showValue is the inverse of ShowConditionalFormatOnly, the same mapping the
            // native-rule constructor applies to ShowValue.
            toResult.showValue = !ShowConditionalFormatOnly;
            toResult.color = FarPoint.Excel.ExcelXMLHelpers.GetCT_ColorByColor(FillColor);

            List<CT_Cfvo> temp = new List<CT_Cfvo>();
            // Bounds are converted with A1 references for export. The maximum is tried only when
            // the minimum converted, so the list holds nothing, the minimum alone, or both, and
            // cfvo stays unset when the list is empty.
            CT_Cfvo temp_min = m_f(ToPersistedValue(Minimum, 0, ReferenceStyle.A1));
            if (temp_min != null)
            {
                temp.Add(temp_min);
                CT_Cfvo temp_max = m_f(ToPersistedValue(Maximum, 1, ReferenceStyle.A1));
                if (temp_max != null)
                {
                    temp.Add(temp_max);
                }
            }
            if (temp.Count > 0)
            {
                toResult.cfvo = temp.ToArray();
            }
            CT_DataBar2010 toResult_ext = new CT_DataBar2010(toResult);

            // Axis positions map one to one; a value outside the three named cases leaves
            // axisPosition as constructed.
            switch (AxisPosition)
            {
                case DataBarAxisPosition.Automatic:
                    toResult_ext.axisPosition = ST_DataBarAxisPosition.automatic;
                    break;
                case DataBarAxisPosition.Middle:
                    toResult_ext.axisPosition = ST_DataBarAxisPosition.middle;
                    break;
                case DataBarAxisPosition.None:
                    toResult_ext.axisPosition = ST_DataBarAxisPosition.none;
                    break;
            }
            toResult_ext.axisColor = FarPoint.Excel.ExcelXMLHelpers.GetCT_ColorByColor(AxisColor);
            toResult_ext.border = ShowBorder;
            toResult_ext.borderColor = FarPoint.Excel.ExcelXMLHelpers.GetCT_ColorByColor(BorderColor);
            toResult_ext.negativeBorderColor = FarPoint.Excel.ExcelXMLHelpers.GetCT_ColorByColor(NegativeBorderColor);
            toResult_ext.negativeFillColor = FarPoint.Excel.ExcelXMLHelpers.GetCT_ColorByColor(NegativeFillColor);
            // The export records whether negative colors are the same as the positive ones, which
            // is the inverse of the Use flags.
            toResult_ext.negativeBarBorderColorSameAsPositive = !UseNegativeBorderColor;
            toResult_ext.negativeBarColorSameAsPositive = !UseNegativeFillColor;
            toResult_ext.gradient = Gradient;

            // Inherit maps to context, No to leftToRight and Yes to rightToLeft.
            switch (Direction)
            {
                case RightToLeft.Inherit:
                    toResult_ext.direction = ST_DataBarDirection.context;
                    break;
                case RightToLeft.No:
                    toResult_ext.direction = ST_DataBarDirection.leftToRight;
                    break;
                case RightToLeft.Yes:
                    toResult_ext.direction = ST_DataBarDirection.rightToLeft;
                    break;
            }

            if (Direction == RightToLeft.Yes)
            {
                toResult_ext.direction = ST_DataBarDirection.rightToLeft;
            }

            result.dataBar = toResult_ext;
            // Priority is taken from the base rule.
            result.priority = Priority;

            return result;
        }

        #endregion

        #region #Name

        /// <summary>
        /// The display name comes from localized resources and does not depend on the rule's
        /// settings.
        /// </summary>
        string INamedItem.ItemName
        {
            get
            {
                return LocalizedText.Localize("DatabarConditionalFormattingRule.Name");
            }
        }

        #endregion

        #region #IConditionalFormattingDataRule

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
        /// Data changes need no action from this rule.
        /// </summary>
        void IConditionalFormattingDataRule.NotifyDataChanged()
        {
        }

        #endregion

        #region #IExpressionConsumer

        /// <summary>
        /// Reports no formulas to the expression machinery: base row and column are 0, and formula
        /// set and notification calls do nothing. Only GetCellRanges returns real data, the ranges
        /// of the owning ConditionalFormatting.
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
            return ConditionalFormatting.RangesInternal;
        }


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

        void IExpressionConsumer.SetFormula(int index, string formula)
        {
        }

        void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType type)
        {
        }

        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int formulaIndex)
        {
            return FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition failedCondition)
        {
        }


        #endregion            

        #region IFormulaAccessor

        /// <summary>
        /// Exposes the two bounds as formulas: index 0 is Minimum and index 1 is Maximum.
        /// </summary>
        int IFormulaAccessor.FormulaCount
        {
            get
            {
                return 2;
            }
        }

        string IFormulaAccessor.GetFormula(int index)
        {
            // The bound is checked against this interface's count of 2.
            if (index < 0 || index >= ((IFormulaAccessor)this).FormulaCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            ConditionalFormattingValue cfv = ((index == 0) ? Minimum : Maximum);
            // Formula text is returned only when hdd accepts the bound's type; otherwise the
            // result is null.
            if (hdd(cfv.Type))
            {
                return GetFormula(cfv);
            }
            return null;
        }

        void IFormulaAccessor.SetFormula(int index, string formula)
        {
            if (index < 0 || index >= ((IFormulaAccessor)this).FormulaCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Assignment goes through the Minimum or Maximum setter, so an equal value raises
            // nothing and the type rules still apply. The current type is kept when hdd accepts
            // it; otherwise the new bound becomes an Expression.
            if (index == 0)
            {
                this.Minimum = new ConditionalFormattingValue(formula, hdd(Minimum.Type) ? Minimum.Type : ConditionalFormattingValueType.Expression);
            }
            else
            {
                this.Maximum = new ConditionalFormattingValue(formula, hdd(Maximum.Type) ? Maximum.Type : ConditionalFormattingValueType.Expression);
            }
        }

        /// <summary>
        /// The four restriction flags are combined bitwise into one value that applies to both
        /// formulas.
        /// </summary>
        FormulaRestrictedCondition IFormulaAccessor.GetRestrictions()
        {
            return FormulaRestrictedCondition.RelativeFormula | FormulaRestrictedCondition.RangeResult | FormulaRestrictedCondition.MultiRangeExpression | FormulaRestrictedCondition.ArrayExpression;
        }
        #endregion



        /// <summary>
        /// For designer serialization the rule becomes an InstanceDescriptor that calls the
        /// parameterless constructor of its runtime type with no arguments. isComplete false tells
        /// the designer that properties still have to be serialized after construction; other
        /// target types go to InstanceDescriptorTypeConverter.
        /// </summary>
        private class RuleTypeConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                bool flag = destinationType == typeof(InstanceDescriptor);
                if (flag)
                {
                    DatabarConditionalFormattingRule databarConditionalFormattingRule = (DatabarConditionalFormattingRule)value;
                    return new InstanceDescriptor(databarConditionalFormattingRule.GetType().GetConstructor(new Type[0]), new object[0], false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
