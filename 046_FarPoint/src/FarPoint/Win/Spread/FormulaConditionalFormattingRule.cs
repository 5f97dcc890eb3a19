using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Buffalo = GrapeCity.Spreadsheet.Win;

#pragma warning disable CA1001

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Creates a format rule for a conditional formatting specified using a formula.
    /// </summary>
    /// <remarks>
    /// If a formula is evaluated to true, the cell is formatted by the format settings of the rule.
    /// Please refer to <see cref="HighlightConditionalFormattingRule"/> for the format properties.
    /// </remarks>
    [Serializable]
    [TypeConverter(typeof(FormulaRuleTypeConverter))]
    public class FormulaConditionalFormattingRule 
        : HighlightConditionalFormattingRule
        , IExpressionConsumer, ICloneable
        , IFormulaSource, IDisplayTextProvider
        , IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        #region Contents

        #region Serializable

        private const int SerializationVersion = 1;

        #endregion

        #region Shared


        #endregion

        #region Fields

        private string m_formula;

        #endregion

        #region Constants


        #endregion

        #region Constructors

        /// <summary>
        /// With initializeInnerRule false, worksheetRule is left unset here, so the Formula getter
        /// and setter cannot be used until something else assigns it.
        /// </summary>
        internal FormulaConditionalFormattingRule(bool initializeInnerRule) : this()
        {
            if (initializeInnerRule)
                worksheetRule = CreateWorksheetRule();
        }

        [Obsolete]
        public FormulaConditionalFormattingRule(string formula, bool suppressCustomName) : this()
        {
            // The setter runs with suspendDepth raised. notifyDepth is left at zero, so the
            // incoming formula is still passed through NormalizeFormula.
            ++suspendDepth;
            Formula = formula;
            --suspendDepth;
        }

        internal FormulaConditionalFormattingRule()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaConditionalFormattingRule"/> class with the specified formula.
        /// </summary>
        /// <param name="formula">The formula that decides whether the cells are formatted.</param>
        public FormulaConditionalFormattingRule(string formula)
            : this(formula, false)
        {
        }

        private FormulaConditionalFormattingRule(FormulaConditionalFormattingRule source)
            : base(source)
        {
            // Both depths are raised around the copy. With notifyDepth above zero, the setter
            // stores the source formula as given and skips NormalizeFormula, so a clone keeps the
            // exact text.
            ++suspendDepth;
            ++notifyDepth;
            Formula = source.Formula;
            // Each counter is decremented once for its one increment, which restores the depths
            // the caller had.
            --suspendDepth;
            --notifyDepth;
        }

        #endregion

        #region Methods

        #region Serialization

        /// <summary>
        /// A constructor to deserialize.
        /// </summary>
        /// <param name="info">A SerializationInfo object.</param>
        /// <param name="context">A StreamingContext object.</param>
        protected FormulaConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version is read, which requires the key to be present, but nothing branches on
            // it because only version 1 exists.
            int version = info.GetInt32("FormulaConditionalFormattingRuleSaveVersion");
            // As in the copy constructor, notifyDepth is raised so the deserialized formula is
            // stored without normalization.
            ++suspendDepth;
            ++notifyDepth;
            Formula = info.GetString("Formula");
            --suspendDepth;
            --notifyDepth;
        }

        /// <summary>
        /// Serializes this object using the specified serialization info and context.
        /// </summary>
        /// <remarks>
        /// GetObjectData is called when the object needs to be serialized into the <paramref name="info"/> parameter.
        /// 
        /// When an object implementing the ISerializable interface is serialized, its GetObjectData method is called.
        /// By implementing the GetObjectData method, you control how the object is serialized and which information is stored with the object. 
        /// This method is always called with the correct StreamingContext. 
        /// When implementing this method, you must also create a constructor within your class that calls the base class's constructor: 
        /// A constructor that takes a SerializationInfo and StreamingContext object. 
        /// Constructors are not invoked when objects are deserialized; they must be called manually. 
        /// Constructors also dictate how this object will be deserialized because this object must provide a custom constructor. 
        /// If the constructor is not sufficient, consider using the OnDeserialization method or the IDeserializationCallback interface.
        /// </remarks>
        /// <param name="info">A SerializationInfo object.</param>
        /// <param name="context">A StreamingContext object.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first; the formula entry only adds its own keys alongside
            // it.
            base.GetObjectData(info, context);

            info.AddValue("FormulaConditionalFormattingRuleSaveVersion", SerializationVersion);
            // The getter is stored rather than m_formula, so the saved text is whatever the
            // worksheet rule currently holds, including "" when it holds no value.
            info.AddValue("Formula", Formula, typeof(string));
        }

        #endregion

        #region IConditionalFormattingRule Members

        /// <summary>
        /// Gets or sets a formula to format the conditional cells.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Formula
        {
            get
            {
                // The formula lives only in slot 0 of the worksheet rule, not in m_formula.
                CfValue val = worksheetRule.GetValue(0);
                if (val.ValueType != CfValueType.None)
                {
                    IReadonlyPrimitiveValue primVal = val.Value;
                    // A null primitive value means slot 0 holds a parsed expression rather than a
                    // literal, so it has to be rendered back to text.
                    if (primVal == null)
                    {
                        if (IsAttachedToWorksheet)
                        {
                            // The expression is rendered relative to the top-left cell of the
                            // formatted ranges, so its relative references come out as seen from
                            // that cell.
                            SCConditionFormattingExtensions.FindTopLeft(ConditionalFormatting, out int x, out int y);
                            return ParseFormula(val, SCConditionFormattingExtensions.GetWorksheet(worksheetRule), x, y);
                        }
                        else
                        {
                            // A rule that is not attached to a worksheet has no ranges or sheet,
                            // so the expression is rendered from origin 0,0 with no worksheet.
                            return ParseFormula(val, null, 0, 0);
                        }
                    }
                    else
                    {
                        return ToFormulaLiteral(primVal);
                    }
                }
                else
                {
                    // An empty slot reads as "", never null, even though the property's default
                    // value is declared as null.
                    return "";
                }
            }
            set
            {
                string formula = Formula;
                // Because the getter returns "" when slot 0 is empty, assigning "" or null to an
                // empty rule still goes through this branch.
                if (formula != value || string.IsNullOrEmpty(formula)) //If formula is not set, should always call data engine.
                {
                    string oldValue = formula;
                    // Normalization is skipped while notifyDepth is raised, as it is during
                    // copying and deserialization.
                    formula = notifyDepth <= 0 ? NormalizeFormula(value) : value;
                    // process formula depending on worksheet parent model existence
                    if (IsAttachedToWorksheet)
                    {
                        SCConditionFormattingExtensions.FindTopLeft(ConditionalFormatting, out int x, out int y);
                        // The formula is parsed against the top-left cell using the sheet's
                        // reference style, so in R1C1 style it is read in R1C1 notation and in any
                        // other style in A1 notation.
                        var cfVal = ConditionalFormattingUtils.CreateValueFromFormula(formula, x, y, ConditionalFormatting.SheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1, SCConditionFormattingExtensions.GetWorksheet(worksheetRule), null);
                        worksheetRule.SetValue(0, cfVal);
                    }
                    else
                    {
                        // A detached rule has no sheet or anchor cell to parse against, so the
                        // text is stored unparsed as a Formula-type value.
                        worksheetRule.SetValue(0, ConditionalFormattingUtils.CreateFormulaValue(formula, CfValueType.Formula));
                    }

                    // This is raised on every pass through the branch, including re-assigning the
                    // same value to an empty rule.
                    OnPropertyChanged("Formula");
                }
            }
        }

        #endregion

        #region HighlightConditionalFormattingRule Members

        /// <summary>
        /// Indicates whether the value satisfies the conditional formatting. 
        /// </summary>
        /// <param name="row">The row of the cell whose values are to be tested.</param>
        /// <param name="column">The column of the cell whose value is to be tested.</param>
        /// <param name="value">The object that represents the value of the cell.</param>
        /// <returns>true if the condition is satisfied; otherwise, false.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override bool IsValid(int row, int column, object value)
        {
            // The formula itself is not evaluated here. The method only marks the rule as using
            // the common logic and reports true, so the decision is made elsewhere.
            CustomRuleUseLogicCommon = true;

            return true;
        }

        bool IsValid(int row, int column)
        {
            CustomRuleUseLogicCommon = true;
            return true;
        }

        /// <summary>
        /// 行、列、値を検証して条件付き書式のスタイルを返します。
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="column">列</param>
        /// <param name="value">値</param>
        /// <returns>スタイル</returns>
        [Obsolete]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override PrePaintResult Execute(int row, int column, object value)
        {
            // This calls the private two-argument overload, which also always returns true, so the
            // final return with a null style is never reached through it.
            if (IsValid(row, column))
            {
                if (!CustomRuleUseLogicCommon)
                {
                    return new PrePaintResult(Style, true);
                }
                // NeedsRefresh is set because the style is returned for every cell, while whether
                // the formula holds is decided by the common logic.
                PrePaintResult result = new PrePaintResult(Style, true)
                {
                    NeedsRefresh = true,
                };
                return result;
            }
            return new PrePaintResult(null, false);
        }

        #endregion

        #region XmlSerialize

        internal override void WriteXmlAttributes(XmlTextWriter writer)
        {
            // The formula attribute is written before the base attributes, and ReadXmlAttribute
            // matches the "f" name before deferring to the base.
            writer.WriteAttributeString("f", Formula);

            base.WriteXmlAttributes(writer);
        }

        internal override void ReadXmlAttribute(XmlNodeReader reader)
        {
            string name = reader.Name;
            if (name == "f")
                Formula = reader.Value;
            else
                base.ReadXmlAttribute(reader);
        }

        #region Interface IXmlSerializable
        #endregion
        #endregion

        #region IExpressionConsumer members

        int IExpressionConsumer.FormulaCount
        {
            // The formula is not exposed through this interface; all formula access goes through
            // IFormulaSource, which reports exactly one formula.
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
            // The ranges list is returned directly, not a copy.
            return ConditionalFormatting.RangesInternal;
        }

#pragma warning disable CS0618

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

#pragma warning restore

        void IExpressionConsumer.SetFormula(int index, string formula)
        {

        }

        void IExpressionConsumer.NotifyChanged(int index, FormulaChangedType type)
        {

        }

        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
        {
            return FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int index, FormulaRestrictedCondition condition)
        {
        }

        #endregion

        #region IFormulaSource members
        int IFormulaSource.FormulaCount
        {
            get
            {
                return 1;
            }
        }

        string IFormulaSource.GetFormula(int index)
        {
            // Only index 0 is valid, matching a FormulaCount of 1.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            return Formula;
        }

        void IFormulaSource.SetFormula(int index, string formula)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            Formula = formula;
        }

        FormulaRestrictedCondition IFormulaSource.GetRestrictions()
        {
            // These flags mark range results, multi-range expressions, table references and array
            // expressions as restricted for this formula.
            return FormulaRestrictedCondition.RangeResult | FormulaRestrictedCondition.MultiRangeExpression | FormulaRestrictedCondition.Table
                | FormulaRestrictedCondition.ArrayExpression;
        }
        #endregion

        #region ICloneable
        object ICloneable.Clone()
        {
            // This goes through the private copy constructor, so the clone keeps the formula text
            // exactly as it is, without normalization.
            return new FormulaConditionalFormattingRule(this);
        }
        #endregion

        #region IDisplayTextProvider
        string IDisplayTextProvider.DisplayText
        {
            get
            {
                string format = SpreadResources.ResourceStrings2.GetString("FormulaConditionalFormattingRule.Name");
                return string.Format(format, Formula);
            }
        }

        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get
            {
                return false;
            }
        }

        internal override bool UsesCommonData()
        {
            return true;
        }

        internal override bool IsSpecialRule()
        {
            // This is an exact type check, so a subclass is not treated as this special rule.
            return GetType() == typeof(FormulaConditionalFormattingRule);
        }

        internal override ClassicCfRuleType ClassicRuleType => ClassicCfRuleType.Expression;
        #endregion

        #endregion

        #region Events


        #endregion

        #region Nested Types

        [SuppressMessage("Style", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "reviewed")]
        class FormulaRuleTypeConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    FormulaConditionalFormattingRule rule = (FormulaConditionalFormattingRule)value;
                    // The designer emits a call to the public single-string constructor, so only
                    // the formula survives code serialization, and the last argument marks that
                    // call as incomplete.
                    var ctor = rule.GetType().GetConstructor(new Type[] { typeof(string) });

                    return new InstanceDescriptor(ctor, new object[] { rule.Formula }, false);
                }
                else
                {
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }
        }

        #endregion

        #endregion
    }
}
