using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A rule that formats the cells it matches with a highlight style (font style, colors,
    /// border, formatter). Its condition lives in a classic worksheet rule, which the derived
    /// rules set up; the style is kept here until the rule is attached to a worksheet, and in the
    /// rule's differential format afterwards.
    /// </summary>
    [Serializable]
    public abstract class HighlightConditionalFormattingRule : ConditionalFormattingRule, IStopablePrePaintConditionalFormattingRule
    {
        private const int SaveVersion = 0;

        /// <summary>
        /// The classic worksheet rule holding the condition; the same object as worksheetRule.
        /// </summary>
        [NonSerialized]
        internal ClassicRuleWrapper classicRule;

        /// <summary>
        /// The highlight style while the rule is not attached, or as last read back from the
        /// rule's differential format; null once it was moved into the differential format.
        /// </summary>
        [NonSerialized]
        internal HighlightConditionalFormattingStyle m_cachedStyle;

        /// <summary>
        /// Raised while a constructor sets the initial values: no change notice is raised then.
        /// </summary>
        [NonSerialized]
        internal int updating;

        /// <summary>
        /// Raised while values are read back from a save: checks between values are skipped then.
        /// </summary>
        [NonSerialized]
        internal int deserializing;

        /// <summary>
        /// Creates a rule with an empty style; the classic worksheet rule is created by the base
        /// constructor through CreateWorksheetRule.
        /// </summary>
        protected HighlightConditionalFormattingRule()
        {
            if (m_cachedStyle == null)
                m_cachedStyle = new HighlightConditionalFormattingStyle();
        }

        /// <summary>
        /// Creates a copy of the style and the stop setting of another rule.
        /// </summary>
        internal HighlightConditionalFormattingRule(HighlightConditionalFormattingRule source)
            : base(source)
        {
            m_cachedStyle = new HighlightConditionalFormattingStyle();
            m_cachedStyle.CopyFrom(source.Style);
            StopIfTrue = source.StopIfTrue;
        }

        protected HighlightConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("HighlightConditionalFormattingRuleSaveVersion");
            m_cachedStyle = (HighlightConditionalFormattingStyle)info.GetValue("Style", typeof(HighlightConditionalFormattingStyle)) ?? new HighlightConditionalFormattingStyle();
            StopIfTrue = info.GetBoolean("StopIfTrue");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("HighlightConditionalFormattingRuleSaveVersion", SaveVersion);
            info.AddValue("Style", Style);
            info.AddValue("StopIfTrue", StopIfTrue);
        }

        #region rule

        /// <summary>
        /// Gets or sets the classic worksheet rule of this rule.
        /// </summary>
        internal ClassicRuleWrapper Rule
        {
            get { return classicRule; }
            set
            {
                classicRule = value;
                worksheetRule = value;
            }
        }

        /// <summary>
        /// Gets the worksheet rule behind this rule.
        /// </summary>
        internal CfRule InnerRule
        {
            get { return worksheetRule; }
        }

        /// <summary>
        /// The worksheet rule of a highlight rule is its classic rule.
        /// </summary>
        internal override CfRule CreateWorksheetRule()
        {
            classicRule = CreateClassicRule();
            return classicRule;
        }

        /// <summary>
        /// Creates a classic rule for this rule without making it the rule's own.
        /// </summary>
        internal ClassicRuleWrapper CreateInternal()
        {
            return CreateClassicRule();
        }

        /// <summary>
        /// Creates a classic rule for this rule and makes it the rule's worksheet rule.
        /// </summary>
        internal ClassicRuleWrapper NativeGcCfRule()
        {
            ClassicRuleWrapper rule = CreateClassicRule();
            worksheetRule = rule;
            return rule;
        }

        /// <summary>
        /// Creates the classic rule of the rule's type; derived rules set its operator and values.
        /// </summary>
        internal virtual ClassicRuleWrapper CreateClassicRule()
        {
            return new ClassicRuleWrapper(this, ClassicRuleType);
        }

        /// <summary>
        /// Gets the type of classic rule that holds the condition of this rule.
        /// </summary>
        internal virtual ClassicCfRuleType ClassicRuleType
        {
            get { return ClassicCfRuleType.CellValueCondition; }
        }

        /// <summary>
        /// Tells whether the rule is of its declared type exactly (not a user-derived type).
        /// </summary>
        internal virtual bool IsExactType()
        {
            return false;
        }

        /// <summary>
        /// Tells whether the rule can be edited in the conditional formatting dialogs.
        /// </summary>
        internal virtual bool IsCustomizable()
        {
            return false;
        }

        /// <summary>
        /// Tells whether the rule applies to text values too.
        /// </summary>
        internal virtual bool AllowsTextValues()
        {
            return false;
        }

        #endregion

        #region evaluation

        /// <summary>
        /// Determines whether the value of the cell meets the condition of the rule.
        /// </summary>
        protected abstract bool IsValid(int row, int column, object value);

        /// <summary>
        /// Gets the style of the cell when the rule is met. When the decision is left to the
        /// worksheet rule, the style is returned for every cell and marked to be refreshed.
        /// </summary>
        [Obsolete]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual PrePaintResult Execute(int row, int column, object value)
        {
            if (IsValid(row, column, value))
            {
                PrePaintResult result = new PrePaintResult(Style, true);
                if (CustomRuleUseLogicCommon)
                    result.NeedsRefresh = true;
                return result;
            }
            return new PrePaintResult(null, false);
        }

        /// <summary>
        /// Gets or sets whether the rules of lower priority are skipped when this rule is met.
        /// </summary>
        [DefaultValue(false)]
        public bool StopIfTrue
        {
            get { return worksheetRule != null && worksheetRule.StopIfTrue; }
            set
            {
                if (StopIfTrue != value)
                {
                    if (worksheetRule != null)
                        worksheetRule.StopIfTrue = value;
                    OnPropertyChanged("StopIfTrue");
                }
            }
        }

        /// <summary>
        /// No change notice is raised while a constructor sets the initial values.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName, bool dataChanged)
        {
            if (updating > 0)
                return;
            base.OnPropertyChanged(propertyName, dataChanged);
        }

        #endregion

        #region style

        /// <summary>
        /// Gets the highlight style: the cached one, or the one read back from the differential
        /// format of the attached classic rule.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HighlightConditionalFormattingStyle Style
        {
            get
            {
                if (m_cachedStyle == null)
                {
                    Workbook book = classicRule == null ? null : (classicRule.GetWorksheet() == null ? null : classicRule.GetWorksheet().Workbook);
                    m_cachedStyle = classicRule == null ? new HighlightConditionalFormattingStyle() : CfValueConverter.FromDifferentialFormat(classicRule.GetFormattingInternal(), book);
                }
                return m_cachedStyle;
            }
        }

        /// <summary>
        /// Gets or sets the whole highlight style.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal HighlightConditionalFormattingStyle HighlightConditionalFormattingStyle
        {
            get { return Style; }
            set
            {
                HighlightConditionalFormattingStyle style = new HighlightConditionalFormattingStyle();
                if (value != null)
                    style.CopyFrom(value);
                m_cachedStyle = style;
                StyleChanged("Style");
            }
        }

        /// <summary>
        /// Gets or sets the font style applied to the cells.
        /// </summary>
        public SpreadFontStyle FontStyle
        {
            get { return Style.FontStyle; }
            set
            {
                Style.FontStyle = value;
                StyleChanged("FontStyle");
            }
        }

        /// <summary>
        /// Gets or sets the text color applied to the cells.
        /// </summary>
        public Color ForeColor
        {
            get { return Style.ForeColor; }
            set
            {
                Style.ForeColor = value;
                StyleChanged("ForeColor");
            }
        }

        /// <summary>
        /// Gets or sets the background color applied to the cells.
        /// </summary>
        public Color BackColor
        {
            get { return Style.BackColor; }
            set
            {
                Style.BackColor = value;
                StyleChanged("BackColor");
            }
        }

        /// <summary>
        /// Gets or sets the border applied to the cells.
        /// </summary>
        public IBorder Border
        {
            get { return Style.Border; }
            set
            {
                Style.Border = value;
                StyleChanged("Border");
            }
        }

        /// <summary>
        /// Gets or sets the formatter applied to the cells.
        /// </summary>
        public IFormatter Formatter
        {
            get { return Style.Formatter; }
            set
            {
                Style.Formatter = value;
                StyleChanged("Formatter");
            }
        }

        /// <summary>
        /// Writes the style into the differential format of the attached classic rule (a detached
        /// rule takes it over when attached) and tells the change.
        /// </summary>
        private void StyleChanged(string propertyName)
        {
            if (classicRule != null && classicRule.GetFormatConditions() != null)
            {
                SpreadWorkbookImpl book = classicRule.GetWorksheet() == null ? null : classicRule.GetWorksheet().Workbook as SpreadWorkbookImpl;
                if (book != null)
                    classicRule.Formatting.StyleFormat = m_cachedStyle.CreateDifferentialFormat(book).StyleFormat;
            }
            OnPropertyChanged(propertyName);
        }

        #endregion

        #region xml

        internal override void WriteXmlAttributes(XmlTextWriter writer)
        {
            if (StopIfTrue)
                writer.WriteAttributeString("stopIfTrue", bool.TrueString);
            base.WriteXmlAttributes(writer);
        }

        internal override void ReadXmlAttribute(XmlNodeReader reader)
        {
            if (reader.Name == "stopIfTrue")
                StopIfTrue = bool.Parse(reader.Value);
            else
                base.ReadXmlAttribute(reader);
        }

        /// <summary>
        /// The style is written as a Style element holding the style info it stands for.
        /// </summary>
        internal override void WriteXmlContent(XmlTextWriter writer)
        {
            base.WriteXmlContent(writer);
            writer.WriteStartElement("Style");
            Style.ToStyleInfo().Serialize(writer);
            writer.WriteEndElement();
        }

        internal override void ReadXmlElement(XmlNodeReader reader)
        {
            if (reader.Name == "Style")
            {
                // ExtractNode moves the reader past the element.
                XmlNodeReader styleReader = Serializer.ExtractNode(reader);
                StyleInfo info = new StyleInfo();
                if (styleReader != null)
                    info.Deserialize(styleReader);
                HighlightConditionalFormattingStyle style = new HighlightConditionalFormattingStyle();
                style.LoadFrom(info);
                m_cachedStyle = style;
                StyleChanged("Style");
            }
            else
            {
                base.ReadXmlElement(reader);
            }
        }

        #endregion
    }
}
