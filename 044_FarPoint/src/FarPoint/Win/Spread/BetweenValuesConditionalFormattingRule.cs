/*
 * Defines a conditional-formatting rule that highlights cells whose values lie between, or
 * outside, two bounds, where each bound is either a constant or a formula. The rule keeps no bound
 * state of its own. IsNotBetween and both bounds read and write the shared impl object: slot 0
 * holds the first bound, slot 1 the second, and impl's operator chooses between or not between.
 * When the rule is attached, formula bounds are resolved against the top-left cell of the owning
 * ConditionalFormatting on its worksheet; otherwise they are resolved against cell 0,0 with no
 * worksheet. Binary deserialization and cloning raise _loading, so stored text and values skip the
 * equal-mark handling and type checks that user input goes through.
 */
using GrapeCity.Spreadsheet;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The type converter lets designer serialization emit a call to the public five-argument
    /// constructor instead of a series of property assignments.
    /// </summary>
    [Serializable, TypeConverter(typeof(BetweenValuesRuleConverter))]
    public class BetweenValuesConditionalFormattingRule
        : HighlightConditionalFormattingRule, ICloneable, IExpressionConsumer, IFormulaAccessor, INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
    {
        // Fields
        private const int USED_SAVE_VERSION = 1;
        private bool lockChangeEvents;
        private string firstFormula;
        private string secondFormula;
        private object firstValue;
        private object secondValue;
        /// <summary>
        /// Slot indexes inside impl: 0 holds the first bound and 1 the second. The property code
        /// below passes these numbers as literals, so the constants and those literals must stay in
        /// step if the layout changes.
        /// </summary>
        private const int FirstValueIndex = 0;
        private const int SecondValueIndex = 1;

        /// <summary>
        /// Always false, so this rule never asks through this interface for its cell ranges to be
        /// invalidated.
        /// </summary>
        bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
        {
            get
            {
                return false;
            }
        }

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.BetweenValuesConditionalFormattingRule" /> class.
        /// </summary>
        internal BetweenValuesConditionalFormattingRule(bool createImpl)
        {
            // When createImpl is false, this constructor assigns no impl. Every property below
            // goes through impl, so one must exist before any of them is used.
            if (!createImpl)
            {
                return;
            }
            // Builds the backing rule object that carries the operator and both bound slots.
            impl = CreateClassicCfRuleImpl();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.BetweenValuesConditionalFormattingRule" /> class.
        /// </summary>
        internal BetweenValuesConditionalFormattingRule()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.BetweenValuesConditionalFormattingRule" /> class.
        /// </summary>
        /// <param name="isNotBetween">Specifies whether to highlight between or not between.
        ///  <c>true</c> - Highlight Not Between, <c>false</c> - Highlight Between. </param>
        /// <param name="firstValue">The first value   or formula  .
        ///             Value is string and quoted or is a primitive type value it is deemed value.
        ///             If value is string and not quoted it is deemed formula.
        ///             Quoted string after unquoting results correct formula.  </param>
        /// <param name="isFirstFormula">Specifies whether First value is formula or value 
        ///  <c>true</c> -  provided value is formula, <c>false</c> -  provided value is  constant value. </param>
        /// <param name="secondValue">The second value   or formula  .
        ///             Value is string and quoted or is a primitive type value it is deemed value.
        ///             If value is string and not quoted it is deemed formula.
        ///             Quoted string after unquoting results correct formula.  </param>
        /// <param name="isSecondFormula">Specifies whether Second value is formula or value
        /// <c>true</c> -  provided value is formula, <c>false</c> -  provided value is  constant value. </param>
        /// <param name="suppressCustomName">Obsolete. if <see langword="true" /> - do not generate <see cref="P:FarPoint.Win.Spread.BaseConditionalFormattingRule.CustomRuleName" />, use <see cref="P:FarPoint.Win.Spread.BetweenValuesConditionalFormattingRule.IsNotBetween" /> instead.</param>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public BetweenValuesConditionalFormattingRule(bool isNotBetween, object firstValue, bool isFirstFormula, object secondValue, bool isSecondFormula, bool suppressCustomName):this()
        {
            // _initializing is raised for the whole body but _loading is not, so the formula
            // setters still pass text through AddEqualMark and the value setters still reject null
            // and unsupported types.
            _initializing++;
            IsNotBetween = isNotBetween;
            // The localized message is a format pattern taking the flag name and the parameter
            // name; it is filled in below when a formula flag is paired with a non-string
            // argument.
            var semanticErrorMessage = SpreadResources.Strings.GetString("BetweenValuesConditionalFormattingRule.MustBeNonEmptyString");

            // Worked case: (false, 10, false, "B1*2", true) stores the boxed 10 as a constant
            // through FirstValue, where CheckValueType accepts it as a number, and passes "B1*2"
            // to SecondFormula. Passing 10 with isFirstFormula true throws
            // ArgumentOutOfRangeException before anything is stored for the first bound.
            if (isFirstFormula)
            {
                if (!(firstValue is string))
                {
                    throw new ArgumentOutOfRangeException(string.Format(semanticErrorMessage,"isFirstFormula", "firstValue"));
                }
                FirstFormula = (string)firstValue;
            }
            else
            {
                // Because _loading is not raised here, the FirstValue setter rejects null with
                // ArgumentNullException and any type other than string, char, bool or number with
                // ArgumentOutOfRangeException.
                FirstValue = firstValue;
            }
            if (isSecondFormula)
            {
                if (!(secondValue is string))
                {
                    throw new ArgumentOutOfRangeException(string.Format(semanticErrorMessage, "isSecondFormula", "secondValue"));
                }
                SecondFormula = (string)secondValue;
            }
            else
            {
                SecondValue = secondValue;
            }
           
            _initializing--;
        }

        /// <summary>
        /// BetweenValuesConditionalFormattingRule constructor
        /// </summary>
        /// <param name="isNotBetween">Specifies whether to highlight between or not between.
        ///  <c>true</c> - Highlight Not Between, <c>false</c> - Highlight Between. </param>
        /// <param name="firstValue">The first value   or formula  .
        ///             Value is string and quoted or is a primitive type value it is deemed value.
        ///             If value is string and not quoted it is deemed formula.
        ///             Quoted string after unquoting results correct formula.  </param>
        /// <param name="isFirstFormula">Specifies whether First value is formula or value 
        ///  <c>true</c> -  provided value is formula, <c>false</c> -  provided value is  constant value. </param>
        /// <param name="secondValue">The second value   or formula  .
        ///             Value is string and quoted or is a primitive type value it is deemed value.
        ///             If value is string and not quoted it is deemed formula.
        ///             Quoted string after unquoting results correct formula.  </param>
        /// <param name="isSecondFormula">Specifies whether Second value is formula or value
        /// <c>true</c> -  provided value is formula, <c>false</c> -  provided value is  constant value. </param>
        public BetweenValuesConditionalFormattingRule(bool isNotBetween, object firstValue, bool isFirstFormula, object secondValue, bool isSecondFormula):this(isNotBetween, firstValue, isFirstFormula, secondValue, isSecondFormula, false)
        {
        }

        /// <summary>
        /// BetweenValuesConditionalFormattingRule constructor
        /// </summary>
        /// <param name="rule">Another BetweenValuesConditionalFormattingRule instance</param>
        BetweenValuesConditionalFormattingRule(BetweenValuesConditionalFormattingRule rule):base(rule)
        {
            // Raising both counters makes the setters below store the source's text and values as
            // they are, without AddEqualMark and without the null and type checks.
            _initializing++;
            _loading++;
            IsNotBetween = rule.IsNotBetween;
            // The formula is copied before the value. If the source slot holds a constant, its
            // FirstFormula getter returns the constant's text. When the source also reports a
            // non-null FirstValue, the later value assignment runs last and replaces that text
            // with the typed constant. Swapping the two steps would leave the copy holding a
            // formula instead.
            if (!string.IsNullOrEmpty(rule.FirstFormula))
            {
                FirstFormula = rule.FirstFormula;
            }
            if (rule.FirstValue != null)
            {
                FirstValue = rule.FirstValue;
            }
            if (!string.IsNullOrEmpty(rule.SecondFormula))
            {
                SecondFormula = rule.SecondFormula;
            }
            if (rule.SecondValue != null)
            {
                SecondValue = rule.SecondValue;
            }
            _initializing--;
            _loading--;
        }

        /// <summary>
        /// BetweenValuesConditionalFormattingRule constructor
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected BetweenValuesConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _initializing++;
            _loading++;
            int version = info.GetInt32("BetweenValuesConditionalFormattingRuleSaveVersion");
            IsNotBetween = info.GetBoolean("IsNotBetween");
            // These flags, written by GetObjectData, decide whether each bound is read from its
            // formula entry or its value entry; only the entry that was written is read back.
            bool isFirstFormula = info.GetBoolean("IsFirstFormula");
            bool isSecondFormula = info.GetBoolean("IsSecondFormula");
            if (isFirstFormula)
            {
                FirstFormula = info.GetString("FirstFormula");
            }
            else
            {
                // The value is read as a plain object without conversion, and because _loading is
                // raised, the setter skips its null and type checks.
                FirstValue = info.GetValue("FirstValue", typeof(object));
            }
            if (isSecondFormula)
            {
                SecondFormula = info.GetString("SecondFormula");
            }
            else
            {
                SecondValue = info.GetValue("SecondValue", typeof(object));
            }
            _initializing--;
            _loading--;
        }
        #endregion

        /// <summary>
        /// New native rules start with the Between operator; IsNotBetween switches it to NotBetween
        /// afterwards.
        /// </summary>
        internal override ClassicCfRuleAdapter CreateNativeRule()
        {
            ClassicCfRuleAdapter impl = base.CreateNativeRule();
            impl.Operator = Operator.Between;
            return impl;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("BetweenValuesConditionalFormattingRuleSaveVersion", USED_SAVE_VERSION);
            // A bound counts as a formula exactly when its value reads back as null. A constant
            // slot is therefore written under FirstValue and a formula slot under FirstFormula,
            // and the deserialization constructor reads the same flags to pick the matching entry.
            bool isFirstFormula = FirstValue == null;
            bool isSecondFormula = SecondValue == null;
            info.AddValue("IsNotBetween", IsNotBetween);
            info.AddValue("IsFirstFormula", isFirstFormula);
            info.AddValue("IsSecondFormula", isSecondFormula);
            if (isFirstFormula)
            {
                info.AddValue("FirstFormula", FirstFormula);
            }
            else
            {
                info.AddValue("FirstValue", FirstValue);
            }
            if (isSecondFormula)
            {
                info.AddValue("SecondFormula",SecondFormula);
            }
            else
            {
                info.AddValue("SecondValue", SecondValue);
            }
        }

        /// <summary>
        /// Gets or sets whether to highlight between or not between.
        /// </summary>
        /// <remarks>
        /// <c>true</c> - Highlight Not Between, <c>false</c> - Highlight Between. 
        /// </remarks>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsNotBetween
        {
            get
            {
                // No separate flag is kept: the answer comes from the operator held by impl, so
                // any operator other than NotBetween reads as false.
                return impl.Operator == Operator.NotBetween;
            }
            set
            {
                bool oldValue = IsNotBetween;
                // Notification fires only on a real change; assigning the current value leaves the
                // operator and listeners untouched.
                if (oldValue != value)
                {
                    impl.Operator = value ? Operator.NotBetween : Operator.Between;
                    OnPropertyChanged("IsNotBetween");
                }
            }
        }

        private static void CheckValueType(object value)
        {
            // Accepts string, char, bool and whatever CalcConvert.IsNumber treats as a number. Any
            // other value throws ArgumentOutOfRangeException without a message. The setters call
            // this only outside loading.
            if (!(value is string) && !(value is char) && !(value is bool) && !CalcConvert.IsNumber(value))
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets or sets the first formula.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FirstFormula
        {
            get
            {
                // A slot holding a primitive constant is returned as that constant's text via
                // PrimitiveValueToString, so this getter also gives text for constant bounds. Only
                // non-primitive slot contents are parsed as formulas.
                CfValue cfValue = impl.GetValue(0);
                object resolved = cfValue.Value as IReadonlyPrimitiveValue;
                if (resolved == null)
                {
                    // An attached rule parses the stored formula relative to the top-left cell of
                    // its ranges on its worksheet, so relative references read as they apply to
                    // that cell. A detached rule parses against row 0, column 0 with no worksheet.
                    if (IsAttachedToWorksheet)
                    {
                        int row, column;
                        ConditionalFormatting.FindTopLeft(out row, out column);
                        return ParseFormula(impl.GetValue(0), SCConditionFormattingExtensions.GetWorksheet(impl), row, column);
                    }
                    else
                    {
                        return ParseFormula(impl.GetValue(0), null, 0, 0);
                    }
                }
                return ConditionalFormattingRule.PrimitiveValueToString((IReadonlyPrimitiveValue)resolved);
            }
            set
            {
                string formula1;
                var cfValue = impl.GetValue(0);
                // The current formula is fetched only when the slot's Value is null; otherwise
                // formula1 starts as an empty string. In that case assigning empty text is
                // ignored, while any other text replaces the slot's content.
                if (cfValue.Value == null)
                {
                    formula1 = FirstFormula;
                }
                else
                {
                    formula1 = ""; 
                }
                object oldFirstValue = FirstValue;
                // Because of the null test, a slot whose formula reads back as null is always
                // rewritten, even when the new value is also null.
                if (formula1 != value || formula1 == null)
                {
                    var formula1Prev = formula1;
                    var valuePrev = oldFirstValue;
                    // Outside loading, the text goes through AddEqualMark. While _loading is
                    // raised, text read from storage is kept exactly as written.
                    formula1 = _loading <= 0 ? AddEqualMark(value) : value;
                    oldFirstValue = null;
                    // When attached, the formula is anchored at the top-left cell of the ranges
                    // (for example row 4, column 2 if the ranges start there). It is parsed in
                    // R1C1 form when the sheet's ReferenceStyle is R1C1, and in A1 form otherwise.
                    // When detached, it is stored as a Condition formula with no base cell or
                    // worksheet.
                    if (IsAttachedToWorksheet)
                    {
                        int row, column;
                        ConditionalFormatting.FindTopLeft(out row, out column);
                        impl.SetValue(0, ConditionalFormattingUtils.CreateValueFromFormula(formula1, row, column, ConditionalFormatting.SheetView.ReferenceStyle == ReferenceStyle.R1C1, SCConditionFormattingExtensions.GetWorksheet(impl), oldFirstValue));
                       
                    }
                    else
                    {
                        impl.SetValue(0, ConditionalFormattingUtils.CreateFormulaValue(formula1, CfValueType.Condition));
                    }
                    // Only FirstFormula is named in the notification, although the same slot also
                    // backs FirstValue.
                    OnPropertyChanged("FirstFormula");
                }
            }
        }

        /// <summary>
        /// Gets or sets the second formula.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SecondFormula
        {
            get
            {
                // Resolves slot 1 exactly as FirstFormula resolves slot 0: primitive constants
                // come back as text, and anything else is parsed as a formula.
                CfValue cfValue = impl.GetValue(1);
                object resolved = cfValue.Value as IReadonlyPrimitiveValue;
                if (resolved == null)
                {
                    if (IsAttachedToWorksheet) {
                        int row, column;
                        ConditionalFormatting.FindTopLeft(out row, out column);
                        return ParseFormula(impl.GetValue(1), SCConditionFormattingExtensions.GetWorksheet(impl), row, column);
                    } else {
                        return ParseFormula(impl.GetValue(1), null, 0, 0);
                    }
                }
                return ConditionalFormattingRule.PrimitiveValueToString((IReadonlyPrimitiveValue)resolved);
            }
            set
            {
                // Mirrors the FirstFormula setter on slot 1. Empty text is ignored when the slot's
                // Value is non-null, AddEqualMark applies outside loading, and the attached case
                // anchors at the top-left cell with the sheet's reference style.
                string formula1;
                var cfValue = impl.GetValue(1);
                if (cfValue.Value == null)
                {
                    formula1 = SecondFormula;
                }
                else
                {
                    formula1 = "";
                }
                object oldSecondValue = SecondValue;
                if (formula1 != value || formula1 == null)
                {
                    var formula1Prev = formula1;
                    var valuePrev = oldSecondValue;
                    formula1 = _loading <= 0 ? AddEqualMark(value) : value;
                    oldSecondValue = null;
                    if (IsAttachedToWorksheet)
                    {
                        int row, column;
                        ConditionalFormatting.FindTopLeft(out row, out column);
                        impl.SetValue(1, ConditionalFormattingUtils.CreateValueFromFormula(formula1, row, column, ConditionalFormatting.SheetView.ReferenceStyle == ReferenceStyle.R1C1, SCConditionFormattingExtensions.GetWorksheet(impl), oldSecondValue));
                    }
                    else
                    {
                        impl.SetValue(1, ConditionalFormattingUtils.CreateFormulaValue(formula1, CfValueType.Condition));
                    }
                    OnPropertyChanged("SecondFormula");
                }
            }
        }

        /// <summary>
        /// Gets or sets the first value
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object FirstValue
        {
            get
            {
                // Returns the bound's constant as ParseObjectValue extracts it from slot 0.
                // Serialization, the type converter and ItemName all treat a null result as
                // meaning the bound is a formula.
                return ParseObjectValue(impl.GetValue(0));
            }
            set
            {
                object formula1 = FirstValue;
                string oldFirstFormula = FirstFormula; 
                if (formula1 != value || formula1 == null)
                {
                    // Validation runs only outside loading. User code may not store null or an
                    // unsupported type, while deserialization and cloning may restore whatever was
                    // saved.
                    if (_loading <= 0 )
                    {
                        if (value == null)
                        {
                            throw new ArgumentNullException();
                        }
                        CheckValueType(value);
                    }

                    formula1 = value;
                    oldFirstFormula = null;
                    // Writing the slot replaces whatever it held, formula or constant, so a bound
                    // holds exactly one of the two.
                    impl.SetValue(0, ConditionalFormattingUtils.CreateValueFromObject(formula1));
                    OnPropertyChanged("FirstValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the second Value
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SecondValue
        {
            get
            {
                // Reads slot 1 the same way FirstValue reads slot 0.
                return ParseObjectValue(impl.GetValue(1));
            }
            set
            {
                string oldSecondFormula = SecondFormula;
                object formula1 = SecondValue;
                if (formula1 != value || formula1 == null)
                {
                    // Same rules as FirstValue: outside loading, null throws ArgumentNullException
                    // and other values go through CheckValueType.
                    if (_loading <= 0 )
                    {
                        if (value == null)
                        {
                            throw new ArgumentNullException();
                        }
                        CheckValueType(value);
                    }

                    formula1 = value;
                    oldSecondFormula = null;
                    impl.SetValue(1, ConditionalFormattingUtils.CreateValueFromObject(formula1));
                    OnPropertyChanged("SecondValue");
                }
            }
        }


        //######################################################################################
        //#################  Serialization and Deserialization #################################
        //######################################################################################

        /// <summary>
        /// Serialization function writes rule state to XML writer.
        /// </summary>
        internal override void WriteXmlAttributes(XmlTextWriter writer)
        {
            // The isNotBetween attribute is written only when true. When it is missing on read,
            // ReadXmlAttribute never touches IsNotBetween.
            if (IsNotBetween)
            {
                writer.WriteAttributeString("isNotBetween", bool.TrueString);
            }
            // For a constant bound, FirstFormula returns the constant's text, so formula1 may be
            // written for constants too. The typed constant itself goes out as the Value1 element
            // from WriteXmlElements.
            string firstFormula = FirstFormula;
            
            if (!string.IsNullOrEmpty(firstFormula))
            {
                writer.WriteAttributeString("formula1", firstFormula);
            }
            string secondFormula = SecondFormula;
            if (!string.IsNullOrEmpty(secondFormula))
            {
                writer.WriteAttributeString("formula2", secondFormula);
            }
            // The base class attributes are written after this rule's own.
            base.WriteXmlAttributes(writer);
        }

        /// <summary>
        /// Method descerializes  attibutes of this rule from xmlNodeReader.
        /// </summary>
        internal override void ReadXmlAttribute(XmlNodeReader xmlNodeReader)
        {
            // Each known attribute is applied through the public setters, so the same AddEqualMark
            // handling and notifications apply as for user assignments unless _loading has been
            // raised. Unknown names go to the base class.
            switch (xmlNodeReader.Name)
            {
                case "isNotBetween":
                    // bool.Parse accepts only True or False, ignoring case and surrounding white
                    // space, and throws FormatException for anything else.
                    IsNotBetween = bool.Parse(xmlNodeReader.Value);
                    break;

                case "formula1":
                    FirstFormula = xmlNodeReader.Value;
                    break;

                case "formula2":
                    SecondFormula = xmlNodeReader.Value;
                    break;

                default:
                    base.ReadXmlAttribute(xmlNodeReader);
                    break;
            }
        }

        internal override void WriteXmlElements(XmlTextWriter writer)
        {
            base.WriteXmlElements(writer);
            // Value elements are written after the base elements, and only for bounds with a
            // non-null value: Value1 for the first and Value2 for the second. Formula bounds
            // travel only in the formula1 and formula2 attributes.
            if(FirstValue!=null || SecondValue!=null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                if (FirstValue != null)
                {
                    Serializer.SerializeObject(FirstValue, "Value1", writer, executingAssembly);
                }
                if(SecondValue!=null)
                {
                    Serializer.SerializeObject(SecondValue, "Value2", writer, executingAssembly);
                }
            } 
        }


        /// <summary>
        /// Method descerializes values of constants for the first and the second formulas
        /// </summary>
        internal override void ReadXmlElement(XmlNodeReader xmlNodeReader)
        {
            // Value1 and Value2 are deserialized as objects and assigned through FirstValue and
            // SecondValue; ReadDeserializedElement is then called with the same element name. Any
            // other element goes to the base class.
            switch (xmlNodeReader.Name)
            {
                case "Value1":
                    // Outside loading, the setter throws if the deserialized object is null or of
                    // an unsupported type.
                    FirstValue= (object)Serializer.CreateObjectInstanceAndDeserialize(xmlNodeReader, typeof(object));
                    ReadDeserializedElement(xmlNodeReader, "Value1");
                    break;

                case "Value2":
                    SecondValue = (object)Serializer.CreateObjectInstanceAndDeserialize(xmlNodeReader, typeof(object));
                    ReadDeserializedElement(xmlNodeReader, "Value2");
                    break;

                default:
                    base.ReadXmlElement(xmlNodeReader);
                    break;
            }
        }

        //#####################  clone  #######################################
        object ICloneable.Clone()
        {
            // Cloning goes through the copy constructor, which copies the operator and both bounds
            // with _loading raised.
            return new BetweenValuesConditionalFormattingRule(this);
        }
        #region Name

        string INamedItem.ItemName
        {
            get
            {
                // The localized pattern for the current operator is filled with the two bounds as
                // arguments 0 and 1. Each bound shows its constant's ToString text when its value
                // is non-null, and its formula text otherwise. For example, constants 10 and 20
                // fill the pattern with "10" and "20".
                string format;
                if (IsNotBetween)
                {
                    format = LocalizedText.Localize("BetweenValuesConditionalFormattingRule.NotBetweenRuleName");
                }
                else
                {
                    format = LocalizedText.Localize("BetweenValuesConditionalFormattingRule.BetweenRuleName");
                }
                string value1 = (FirstValue == null) ? FirstFormula : FirstValue.ToString();
                string value2 = (SecondValue == null) ? SecondFormula : SecondValue.ToString();
                return String.Format(format, value1, value2);
            }
        }
        #endregion


        #region IExpressionConsumer Members

        /// <summary>
        /// Reports no formulas through this interface; formula access goes through IFormulaAccessor
        /// below, which reports two.
        /// </summary>
        int IExpressionConsumer.FormulaCount
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Obsolete - kept for backward compatibility
        /// </summary>
        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        string IExpressionConsumer.GetFormula(int formulaIndex)
        {
            return null;
        }
        /// <summary>
        /// Obsolete - kept for backward compatibility
        /// </summary>
        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        int IExpressionConsumer.GetBaseRow()
        {
            return 0;
        }
        /// <summary>
        /// Obsolete - kept for backward compatibility
        /// </summary>
        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        int IExpressionConsumer.GetBaseColumn()
        {
            return 0;
        }

        List<CellRange> IExpressionConsumer.GetCellRanges()
        {
            // Returns the ranges of the owning ConditionalFormatting as exposed by RangesInternal.
            return ConditionalFormatting.RangesInternal;
        }

        /// <summary>
        /// Obsolete - kept for backward compatibility
        /// </summary>
        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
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
        /// <summary>
        /// Obsolete - kept for backward compatibility
        /// </summary>
        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        void IExpressionConsumer.SetFormula(int formulaIndex, string newExpression)
        {
        }
        /// <summary>
        /// Obsolete - kept for backward compatibility
        /// </summary>
        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        void IExpressionConsumer.NotifyChanged(int formulaIndex, FormulaChangedType changedType)
        { //nothing to do
        }

        /// <summary>
        /// Obsolete - kept for backward compatibility
        /// </summary>
        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int formulaIndex)
        {
            return FormulaRestrictedCondition.None;
        }

        /// <summary>
        /// Obsolete - kept for backward compatibility
        /// </summary>
        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        void IExpressionConsumer.NotifyNotSatisfied(int formulaIndex, 
            FormulaRestrictedCondition condition)
        { //nothing to do here 
        
        }

        #endregion


        #region IFormulaAccessor Members
        int IFormulaAccessor.FormulaCount
        {
            get
            {
                // Index 0 maps to FirstFormula and 1 to SecondFormula in GetFormula and
                // SetFormula; any other index throws ArgumentOutOfRangeException.
                return 2;
            }
        }
        string IFormulaAccessor.GetFormula(int formulaIndex)
        {
            switch (formulaIndex)
            {
                case 0:
                    return FirstFormula;
                case 1:
                    return SecondFormula;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        void IFormulaAccessor.SetFormula(int formulaIndex, string newExpression)
        {
            switch (formulaIndex)
            {
                case 0:
                    // Assignments through this interface use the public setters, so AddEqualMark
                    // and change notification apply as usual outside loading.
                    FirstFormula = newExpression;
                    break;
                case 1:
                    SecondFormula = newExpression;
                    break;
                default: 
                    throw new ArgumentOutOfRangeException();
            }
        }
        FormulaRestrictedCondition IFormulaAccessor.GetRestrictions()
        {
            // Combines four restriction flags for the rule's formulas: RangeResult,
            // MultiRangeExpression, Table and ArrayExpression.
            return FormulaRestrictedCondition.RangeResult |
                FormulaRestrictedCondition.MultiRangeExpression |
                FormulaRestrictedCondition.Table |
                FormulaRestrictedCondition.ArrayExpression;
        }

        #endregion

        #region Overrides

        protected override bool IsValid(int row, int column, object value)
        {
            // Every cell passes, whatever its row, column or value. Each call also sets
            // CustomRuleUseLogicCommon to true as a side effect.
            CustomRuleUseLogicCommon = true;
            return true;
        }

        internal override bool IsFormulaBased()
        {

            // Always true for this rule, whatever its bounds currently hold.
            return true;
        }

        internal override bool IsExactType()
        {
            // True only for an instance of this exact class; a subclass gets false even though it
            // derives from it.
            return (this.GetType() == typeof(BetweenValuesConditionalFormattingRule));
        }

        internal override ClassicCfRuleType RuleKind
        {
            // The kind is Between in both modes; not-between is distinguished by the operator on
            // impl, not by this kind.
            get { return ClassicCfRuleType.Between; }
        }

        #endregion

        /// <summary>
        /// Converts a rule into an InstanceDescriptor for designer code generation, targeting the
        /// public five-argument constructor.
        /// </summary>
        private class BetweenValuesRuleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    BetweenValuesConditionalFormattingRule betweenRule = (BetweenValuesConditionalFormattingRule)value;
                    // A bound is emitted as a formula when its value is null and as its constant
                    // otherwise, matching the flags the constructor expects. For example, a
                    // constant 5 with a formula second bound yields (IsNotBetween, 5, false, the
                    // SecondFormula text, true).
                    bool isFirstFormula = betweenRule.FirstValue == null;
                    object v1 = isFirstFormula ? (object)betweenRule.FirstFormula : betweenRule.FirstValue;
                    bool isSecondFormula = betweenRule.SecondValue == null;
                    object v2 = isSecondFormula ? (object)betweenRule.SecondFormula : betweenRule.SecondValue;


                    // The constructor is looked up on the runtime type, so a subclass needs the
                    // same five-parameter public constructor for this lookup to succeed. The final
                    // false marks the descriptor as incomplete, telling the serializer that
                    // further property settings may follow.
                    return new InstanceDescriptor(betweenRule.GetType().GetConstructor(new Type[] { typeof(bool), typeof(object), typeof(bool), typeof(object), typeof(bool) }),
                        new object[] {  betweenRule.IsNotBetween, v1, isFirstFormula, v2, isSecondFormula} , 
                        false);
                }
                // Any other destination type falls back to the base converter.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
