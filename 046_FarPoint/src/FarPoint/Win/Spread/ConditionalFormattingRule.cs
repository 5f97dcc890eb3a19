/*
 * Base class for conditional formatting rules: it keeps a rule's priority, raises property-change
 * events, and converts rule values between formula text, XML and SpreadsheetML value objects. Each
 * instance can own a worksheet-side rule, which the constructors create through virtual members.
 * While that rule reports a worksheet, Priority is read from it; otherwise it is read from a
 * stored field, and writes go to both. Change events can be suppressed with a depth counter, which
 * XML deserialization raises while it reads. Derived rules extend the XML hooks, formula helpers
 * and capability flags.
 */
using System.ComponentModel;
using System;
using GrapeCity.CalcEngine;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using System.Xml;
using System.Globalization;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public abstract class ConditionalFormattingRule :
        IConditionalFormattingRule,
        INotifyPropertyChanged,
        ICloneable,
        ICanSerializeXml,
        ISerializeSupport,
        ISerializable,
        IFormulaContext
    {
        internal bool useLogicCommon;

        /// <summary>
        /// The expression mapper, base row and base column make up the IFormulaContext state; being
        /// non-serialized, they hold their default values after binary deserialization until a
        /// caller sets them again.
        /// </summary>
        [NonSerialized]
        private ExpressionMapper evaluator;

        [NonSerialized]
        private int baseRow;

        [NonSerialized]
        private int baseColumn;

        protected bool suspendModifyProvider;

        /// <summary>
        /// Nesting counter: while it is above zero, OnPropertyChanged raises nothing, so quiet
        /// updates such as XML reading do not reach listeners.
        /// </summary>
        [NonSerialized]
        internal int suspendDepth;

        [NonSerialized]
        internal int notifyDepth;

        private const int DefaultPriority = 1;

        /// <summary>
        /// Local copy of the priority; Priority returns it whenever the rule is not attached to a
        /// worksheet.
        /// </summary>
        internal int storedPriority;

        private const int SaveVersion = 0;

        /// <summary>
        /// Worksheet-side rule made by CreateWorksheetRule; it stays null when a subclass returns
        /// false from UsesWorksheetRule, and priority then lives only in storedPriority.
        /// </summary>
        internal GrapeCity.Spreadsheet.CfRule worksheetRule;

        internal bool CustomRuleUseLogicCommon { get { return useLogicCommon; } set { useLogicCommon = value; } }

        ExpressionMapper IFormulaContext.ExpressionSource { get { return evaluator; } set { evaluator = value; } }

        int IFormulaContext.RowIndex { get { return baseRow; } set { baseRow = value; } }
        int IFormulaContext.ColumnIndex { get { return baseColumn; } set { baseColumn = value; } }

        /// <summary>
        /// Passes the stored base column before the base row to the mapper, so relative references
        /// resolve against the cell set through IFormulaContext.
        /// </summary>
        FarPoint.CalcEngine.Expression IFormulaContext.ParseExpression(FarPoint.CalcEngine.Expression expr)
        {
            return evaluator(expr, baseColumn, baseRow);
        }

        /// <summary>
        /// Turns a primitive value into formula source text: errors go through the engine's error
        /// text, logicals become TRUE or FALSE, and text is quoted with inner quotes doubled, so He
        /// said "hi" becomes "He said ""hi""". Numbers, dates and times use their numeric ToString,
        /// and any other type, such as Empty, gives an empty string.
        /// </summary>
        internal static string ToFormulaLiteral(IReadonlyPrimitiveValue element)
        {
            switch (element.ValueType)
            {
                case PrimitiveValueType.Error:
                    return FormulaEngine.UnparseError(element.GetError(null));
                case PrimitiveValueType.Logical:
                    {
                        bool value = element.GetLogical(null, true);
                        if (value == false)
                        {
                            return "FALSE";
                        }
                        else
                        {
                            return "TRUE";
                        }
                    }
                case PrimitiveValueType.Text:
                    return "\"" + element.GetText(null, true).Replace("\"", "\"\"") + "\"";
                case PrimitiveValueType.Number:
                case PrimitiveValueType.Date:
                case PrimitiveValueType.Time:
                    return element.GetNumber(null, true).ToString();
            }

            return "";
        }

        /// <summary>
        /// Returns Value only for Number, Percent and Formula operands, and only when Value is a
        /// string; other types, or a non-string value such as a boxed number, give null.
        /// </summary>
        internal virtual string GetFormula(ConditionalFormattingValue value)
        {
            string result = null;
            switch (value.Type)
            {
                case ConditionalFormattingValueType.Number:
                case ConditionalFormattingValueType.Percent:
                case ConditionalFormattingValueType.Formula:
                    result = value.Value as string;
                    break;

            }

            return result;
        }

        internal virtual bool IsExpressionType(ConditionalFormattingValueType type)
        {
            return type == ConditionalFormattingValueType.Formula ||
                type == ConditionalFormattingValueType.Number ||
                type == ConditionalFormattingValueType.Percent;
        }

        /// <summary>
        /// value1 may be null and then counts as having no formula, but value2 is read without a
        /// check, so callers must pass a non-null second operand.
        /// </summary>
        internal virtual bool HasFormulaOperand(ConditionalFormattingValue value1, ConditionalFormattingValue value2)
        {
            return (value1 != null && IsExpressionType(value1.Type)) || IsExpressionType(value2.Type);
        }

        /// <summary>
        /// Only one leading '=' is removed, so "=A1&gt;0" becomes "A1&gt;0" and "==1" becomes "=1";
        /// a null formula, or one that is empty after stripping such as "=", throws.
        /// </summary>
        internal virtual string NormalizeFormula(string formula)
        {
            if (formula == null)
                throw new ArgumentNullException();
            if (formula.StartsWith("=", StringComparison.Ordinal))
            {
                formula = formula.Substring(1);
            }
            if (formula.Length == 0)
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidFormula"));
            }
            return formula;
        }

        /// <summary>
        /// Instantiate a ConditionalFormattingRule instance.
        /// </summary>
        public ConditionalFormattingRule()
        {
            // The worksheet rule has to exist before the priority is set so that
            // SetPriorityInternal can push the value into it; false keeps this default priority of
            // 1 from raising PropertyChanged.
            EnsureWorksheetRule();

            SetPriorityInternal(1, false);
        }

        /// <summary>
        /// When an override returns false, EnsureWorksheetRule creates nothing and the rule keeps
        /// its state only in local fields.
        /// </summary>
        internal virtual bool UsesWorksheetRule
        {
            get
            {
                return true;
            }
        }

        internal void EnsureWorksheetRule()
        {
            if (UsesWorksheetRule && worksheetRule == null)
                worksheetRule = CreateWorksheetRule();
        }

        /// <summary>
        /// True as soon as a worksheet rule object exists, whereas IsAttachedToWorksheet also needs
        /// that rule to report a worksheet.
        /// </summary>
        internal bool HasAttackedToWorksheet
        {
            get
            {
                return worksheetRule != null;
            }
        }

        /// <summary>
        /// Gives a plain value for a constant operand: a number or a string from the stored
        /// primitive. Formula operands, a missing value and all other primitive types give null, so
        /// a null result cannot tell a formula apart from an empty operand.
        /// </summary>
        protected object ParseObjectValue(GrapeCity.Spreadsheet.CfValue cfValue)
        {
           GrapeCity.Spreadsheet.CfValueType dm= cfValue.ValueType;
            GrapeCity.CalcEngine.PrimitiveValueType type = cfValue.Value != null ? cfValue.Value.ValueType : PrimitiveValueType.Empty;
            if (dm == GrapeCity.Spreadsheet.CfValueType.Formula)
            {
                return null;
            }
            if (type == GrapeCity.CalcEngine.PrimitiveValueType.Number)
            {
                return cfValue.Value.GetNumber(null, true);
            }
            else if (type == GrapeCity.CalcEngine.PrimitiveValueType.Text)
            {
                return cfValue.Value.GetText(null, true);
            }

            return null;
        }

        /// <summary>
        /// The formula text is produced relative to the given base row and column, so the same
        /// operand yields different text for different anchors.
        /// </summary>
        protected string ParseFormula(GrapeCity.Spreadsheet.CfValue cfValue, GrapeCity.Spreadsheet.Worksheet worksheet, int baseRow, int baseColumn)
        {
            return GrapeCity.Spreadsheet.Win.ConditionalFormatting.CfUtils.GetFormula(cfValue, worksheet, baseRow, baseColumn);
        }

        /// <summary>
        /// Instantiate a ConditionalFormattingRule instance which copy properties from specified ConditionalFormattingRule.
        /// </summary>
        internal ConditionalFormattingRule(ConditionalFormattingRule value)
        {
            // Copies only the priority from value, quietly, and value must not be null; subclasses
            // copy their own state.
            this.EnsureWorksheetRule();
            SetPriorityInternal(value.Priority, false);
        }

        [NonSerialized]
        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Add and remove are lock-free: each builds a new delegate from the current one and swaps
        /// it in only if no other thread changed the field in between, retrying otherwise, so
        /// concurrent subscriptions are not lost.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler newHandler;
                PropertyChangedEventHandler oldHandler;
                do
                {
                    oldHandler = propertyChanged;

                    newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref propertyChanged, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                PropertyChangedEventHandler newHandler;
                PropertyChangedEventHandler oldHandler;
                do
                {
                    oldHandler = propertyChanged;

                    newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref propertyChanged, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(propertyName, true);
        }
        /// <summary>
        /// dataChanged travels to handlers in ConditionalFormattingRulePropertyChangedEventArgs;
        /// the one-argument overload always passes true.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName, bool dataChanged)
        {
            if (suspendDepth > 0) return;

            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new ConditionalFormattingRulePropertyChangedEventArgs(propertyName, dataChanged));
            }
        }


        /// <summary>
        /// Writes the priority to the worksheet rule when there is one and always to
        /// storedPriority, so both stay in step; only maintainData true raises a "Priority" change.
        /// </summary>
        internal void SetPriorityInternal(int priority, bool maintainData)
        {
            if (worksheetRule != null)
            {
                SCConditionFormattingExtensions.SetPriority(worksheetRule, priority);
            }
            storedPriority = priority;

            if (maintainData)
                OnPropertyChanged("Priority");
        }

        /// <summary>
        /// Gets or sets the priority of rule in the ConditionalFormatting.Rules.
        /// </summary>
        [DefaultValue(1)]
        public int Priority
        {
            get
            {
                // An attached rule reads its priority from the worksheet rule rather than from
                // storedPriority.
                if (IsAttachedToWorksheet)
                {
                    return SCConditionFormattingExtensions.GetPriority(worksheetRule);
                }

                return storedPriority;
            }
            set
            {
                int oldValue = this.Priority;
                // Setting the current value does nothing and raises no event. A different value
                // must be at least 1: for example, with priority 3, setting 0 throws and setting 2
                // updates and notifies.
                if (oldValue != value)
                {
                    if (value <= 0)
                        throw new ArgumentOutOfRangeException();


                    SetPriorityInternal(value, true);
                }
            }
        }

        /// <summary>
        /// Reports whether two operands may form a pair. Equal types, any mix of Number and
        /// Formula, and AutoMin with Min or AutoMax with Max give false; for example Number with
        /// Percent gives true, and Formula with Number gives false.
        /// </summary>
        internal bool CanPairValues(ConditionalFormattingValue type1, ConditionalFormattingValue type2)
        {
            if (type1.Type == type2.Type)
                return false;
            if (type1.Type == ConditionalFormattingValueType.Number || type1.Type == ConditionalFormattingValueType.Formula)
            {
                if (type2.Type == ConditionalFormattingValueType.Number || type2.Type == ConditionalFormattingValueType.Formula)
                {
                    return false;
                }
            }
            if ((type1.Type == ConditionalFormattingValueType.AutoMin && type2.Type == ConditionalFormattingValueType.Min) ||
                (type1.Type == ConditionalFormattingValueType.Min && type2.Type == ConditionalFormattingValueType.AutoMin) ||
                (type1.Type == ConditionalFormattingValueType.AutoMax && type2.Type == ConditionalFormattingValueType.Max) ||
                (type1.Type == ConditionalFormattingValueType.Max && type2.Type == ConditionalFormattingValueType.AutoMax))
                return false;
            return true;
        }

        #region ICanSerializeXml
        bool ICanSerializeXml.CanSerializeXml
        {
            get { return true; }
        }

        internal virtual void WriteXmlAttributes(XmlTextWriter writer)
        {
            // Invariant formatting keeps the attribute readable by ReadXmlAttribute whatever the
            // current culture is.
            writer.WriteAttributeString("priority", this.Priority.ToString(NumberFormatInfo.InvariantInfo));
        }

        internal virtual void WriteXmlContent(XmlTextWriter writer)
        {
        }

        internal virtual void ReadXmlAttribute(XmlNodeReader reader)
        {
            switch (reader.Name)
            {
                case "priority":
                    // Parsed with invariant culture and set quietly; text that is not an integer
                    // makes int.Parse throw, and unknown attribute names are ignored here for
                    // subclasses to handle.
                    SetPriorityInternal(int.Parse(reader.Value, NumberFormatInfo.InvariantInfo), false);
                    break;
            }
        }

        /// <summary>
        /// The base version just steps past one node; an override must also consume at least one
        /// node per call, or the child loop in Deserialize never advances.
        /// </summary>
        internal virtual void ReadXmlElement(XmlNodeReader reader)
        {
            reader.Read();
        }

        internal virtual void OnDeserialized()
        {
        }

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            WriteXmlAttributes(writer);
            WriteXmlContent(writer);
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // Notifications stay suppressed until the final decrement, so property changes made
            // while reading raise no events.
            suspendDepth++;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    ReadXmlAttribute(reader);
                }
                while (reader.MoveToNextAttribute());
                // Returns from the attribute list to the element itself so that IsEmptyElement and
                // Name describe the element.
                reader.MoveToElement();
            }
            if (!reader.IsEmptyElement)
            {
                string elementName = reader.Name;
                reader.Read();
                // Reads child nodes until the end tag that matches this element's name and leaves
                // the reader on that end tag; OnDeserialized then runs once all attributes and
                // children are read.
                while (reader.NodeType != XmlNodeType.EndElement || reader.Name != elementName)
                {
                    ReadXmlElement(reader);
                }
            }
            OnDeserialized();

            suspendDepth--;
            return true;
        }

        /// <summary>
        /// Acts only when the reader is on a text node: it reads up to the end tag named
        /// elementName and then moves past it; in any other position it does nothing.
        /// </summary>
        internal void SkipToEndElement(XmlNodeReader reader, string elementName)
        {
            if (reader.NodeType == XmlNodeType.Text)
            {
                while (reader.NodeType != XmlNodeType.EndElement || reader.Name != elementName)
                {
                    reader.Read();
                }
                reader.Read();
            }
        }


        #endregion

        /// <summary>
        /// Builds a SpreadsheetML value object from an operand, and returns null for null.
        /// Formattable values are written with the invariant culture, so 0.5 becomes "0.5"; gte is
        /// set only for icon values, and types outside the switch leave the cfvo type at its
        /// default.
        /// </summary>
        internal FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo ToCfvo(ConditionalFormattingValue value)
        {
            if (value != null)
            {
                FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo cfvo = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Cfvo();
                object obj = value.Value;
                if (obj is IFormattable) cfvo.val = ((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture);
                else cfvo.val = value.Value == null ? null : value.Value.ToString();
                if (value is ConditionalFormattingIconValue)
                    cfvo.gte = ((ConditionalFormattingIconValue)value).IsGreaterOrEquals;
                switch (value.Type)
                {
                    case ConditionalFormattingValueType.Number:
                        cfvo.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.num;
                        break;
                    case ConditionalFormattingValueType.Percent:
                        cfvo.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.percent;
                        break;
                    case ConditionalFormattingValueType.Max:
                        cfvo.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.max;
                        break;
                    case ConditionalFormattingValueType.Min:
                        cfvo.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.min;
                        break;
                    case ConditionalFormattingValueType.Formula:
                        cfvo.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.formula;
                        break;
                    case ConditionalFormattingValueType.Percentile:
                        cfvo.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.percentile;
                        break;
                    case ConditionalFormattingValueType.AutoMin:
                        cfvo.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.autoMin;
                        break;
                    case ConditionalFormattingValueType.AutoMax:
                        cfvo.type = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfvoType.autoMax;
                        break;
                }
                return cfvo;
            }
            return null;
        }

        /// <summary>
        /// Gets ConditionalFormatting which contains this Rule.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConditionalFormatting ConditionalFormatting
        {
            get
            {
                // The owning collection is read from the worksheet rule and is null when it is not
                // a ConditionalFormatting.
                return SCConditionFormattingExtensions.GetRangeItem(worksheetRule) as ConditionalFormatting;
            }
            set
            {
                ConditionalFormatting old = this.ConditionalFormatting;
                // Moving a rule requires it to be removed from the old collection and already
                // added to the new one before this setter runs; otherwise it throws, and setting
                // the same collection does nothing.
                if (old != value)
                {
                    if (old != null && old.Contains(this))
                    {
                        throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.ConditionalFormatting.OnlyBelong"));
                    }
                    if (value != null && !value.Contains(this))
                    {
                        throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.ConditionalFormatting.MustContain"));
                    }

                    SCConditionFormattingExtensions.SetRangeItem(worksheetRule, value);
                }

            }
        }

        internal virtual bool MaxMinAverageRequires { get { return false; } }

        internal virtual bool ValuesRequires { get { return false; } }

        internal virtual void NotifyDataChanged()
        {

        }

        /// <summary>
        /// Same as assigning Priority, but without the value check and without raising
        /// PropertyChanged.
        /// </summary>
        internal void SetPriorityQuietly(int value)
        {
            SetPriorityInternal(value, false);
        }

        /// <summary>
        /// Writes a save version of 0 and the current Priority, which for an attached rule comes
        /// from the worksheet rule.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ConditionalFormattingRuleSaveVersion", 0);
            info.AddValue("Priority", this.Priority, typeof(int));
        }

        /// <summary>
        /// Mirrors GetObjectData: the worksheet rule is created first, then the saved priority is
        /// applied without raising an event.
        /// </summary>
        protected ConditionalFormattingRule(SerializationInfo info, StreamingContext context)
        {
            this.EnsureWorksheetRule();
            int version = info.GetInt32("ConditionalFormattingRuleSaveVersion");
            this.SetPriorityInternal(info.GetInt32("Priority"), false);
        }

        object ICloneable.Clone()
        {
            return null;
        }

        internal bool UseSpreadCommonData
        {
            get
            {
                // Requires both a worksheet rule and a subclass that returns true from
                // UsesCommonData.
                return worksheetRule != null && UsesCommonData();
            }
        }

        internal bool IsAttachedToWorksheet { get { return worksheetRule != null && SCConditionFormattingExtensions.GetWorksheet(worksheetRule) != null; } }

        internal virtual bool UsesCommonData()
        {
            return false;
        }

        internal virtual bool IsSpecialRule()
        {
            return false;
        }

        /// <summary>
        /// The default worksheet rule is a CfRuleAdapter that wraps this instance; subclasses may
        /// return a different CfRule.
        /// </summary>
        internal virtual GrapeCity.Spreadsheet.CfRule CreateWorksheetRule()
        {
            return new CfRuleAdapter(this);
        }
    }
}
