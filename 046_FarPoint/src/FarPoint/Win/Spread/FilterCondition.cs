using System;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using System.Xml;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a filter condition for the filter item.
    /// If you specify a filter condition for the filter item, the cells that do not match the filter condition are hidden when autofiltering.
    /// <para>FilterCondition provides every condition of Excel 2007.</para>
    /// </summary>
    /// <example>
    /// Sets a condition "Value greater than 100".
    /// <code>
    /// filterItem.FilterConditions.Add(new FilterCondition(CustomFilterOperatorType.GreaterThan, 100));
    /// </code>
    /// </example>
    /// <seealso cref="FilterItemCollection"/>
    /// <seealso cref="FilterItem"/>
    /// <seealso cref="Worksheet.FilterItems"/>
    /// <seealso cref="CustomFilterOperatorType"/>
    [Serializable]
    public class FilterCondition : ISerializeSupport, ICloneable
    {
        internal CustomFilterOperatorType OperatorType;
        internal double NumericValue;
        internal CalcError ErrorValue;
        internal string TextValue;
        internal bool BoolValue;
        internal System.DateTime DateValue;
        internal bool UseDisplayText;
        internal SearchFilter[] DisplayTextItems;
        /// <summary>
        /// Holds the value exactly as last assigned, so Value, Clone and Serialize can return the
        /// original type and not the converted fields.
        /// </summary>
        internal Object RawValue;
        internal ValueKind Kind;
        [NonSerialized] 
        private ValueMatcher matcher;
        private const StringComparison CompareOptions = StringComparison.CurrentCultureIgnoreCase;
        private CustomFilterItem filterItem;
        /// <summary>
        /// Set to true only inside SetValueAllowingNull, so a null Value is accepted only when it
        /// comes through Clone or Deserialize.
        /// </summary>
        private bool allowNull;

        /// <summary>
        /// Represents if the filter condition will not match anything.
        /// </summary>
        internal bool IsAlwaysFalse
        {
            get
            {
                // An Empty condition can only test equal or not equal. With any other operator it
                // can never match, and UpdateMatcher gives it NoMatch.
                return this.Kind == ValueKind.Empty && (this.OperatorType != CustomFilterOperatorType.NotEqual && this.OperatorType != CustomFilterOperatorType.Equal);
            }
        }

        // Check if two conditions are equal.
        internal static bool AreEqual(FilterCondition first, FilterCondition second)
        {
            // If exactly one side is null the two are unequal. After this check both are null or
            // both are set, so the reference test that follows also covers the case where both are
            // null.
            if ((first == null && second != null) || (first != null && second == null))
            {
                return false;
            }
            else if (first == second)
            {
                return true;
            }
            // Goes through the Operator and Value properties, so a condition backed by shared
            // spread data compares with its criteria and not with its own fields.
            return first.Operator == second.Operator && object.Equals(first.Value, second.Value);
        }

        /// <summary>
        /// Represents if the condition check also use the display text for filtering.
        /// </summary>
        internal bool IsCheckWithDisplayText
        {
            get { 
                // True only for an exact or not-equal text test that does not use wildcards; any
                // other operator or kind returns false.
                return this.Kind == ValueKind.Text && !this.UseDisplayText && (this.OperatorType == CustomFilterOperatorType.Equal || this.OperatorType == CustomFilterOperatorType.NotEqual); 
            }
        }
        
        /// <summary>
        /// Represents the operator of the condition.
        /// </summary>  
        public CustomFilterOperatorType Operator
        {
            get 
            {
                // When the item uses shared spread data, the operator is read from that filter's
                // Criteria1 or Criteria2, chosen by criteriaIndex, and OperatorType is not used.
                // An index other than 1, including the default -1, reads Criteria2.
                if (this.filterItem != null && this.filterItem.IsUseSpreadCommonData)
                {
                    if (criteriaIndex == 1)
                    {
                        return FilterHelpers.ToCustomFilterOperatorType(((CustomFilter)filterItem.spreadFilter).Criteria1.Operator);
                    }
                    else
                    {
                        return FilterHelpers.ToCustomFilterOperatorType(((CustomFilter)filterItem.spreadFilter).Criteria2.Operator);
                    }
                }
                return this.OperatorType; 
            }
            set
            {
                // With shared spread data, only the criteria are rewritten. OperatorType and the
                // matcher are left as they are, and the criteria value is passed as null.
                if (this.filterItem != null && this.filterItem.IsUseSpreadCommonData)
                {
                    if (criteriaIndex == 1)
                    {
                        ((CustomFilter)filterItem.spreadFilter).Criteria1 = FilterHelpers.ToCustomFilterCriteria(this, FilterHelpers.ToCustomFilterOperator(value), null);
                    }
                    else
                    {
                        ((CustomFilter)filterItem.spreadFilter).Criteria2 = FilterHelpers.ToCustomFilterCriteria(this, FilterHelpers.ToCustomFilterOperator(value), null);
                    }
                }
                else
                {
                    // If the operator is unchanged, the matcher is not rebuilt.
                    if (this.OperatorType == value)
                    {
                        return;
                    }
                    this.OperatorType = value;
                    this.UpdateMatcher();
                }
            }
        }

        /// <summary>
        /// Gets or sets the condition value.
        /// </summary>
        public virtual Object Value
        {
            get
            {
                // With shared spread data, the value comes from the chosen criteria and RawValue
                // is not used.
                if (this.filterItem != null && this.filterItem.IsUseSpreadCommonData)
                {
                    if (criteriaIndex == 1)
                    {
                        return FilterHelpers.GetCriteriaValue(((CustomFilter)filterItem.spreadFilter).Criteria1);
                    }
                    else
                    {
                        return FilterHelpers.GetCriteriaValue(((CustomFilter)filterItem.spreadFilter).Criteria2);
                    }
                }
                return this.RawValue;
            }
            set
            {
                // Null is rejected unless allowNull is set, so the public setter and the public
                // constructor never produce an Empty condition.
                if (value == null && !this.allowNull)
                {
                    throw new ArgumentNullException();
                }
                RawValue = value;

                if (value == null)
                {
                    // A null value makes the condition Empty. It can then only match equal or not
                    // equal against blank cells, and the shared criteria are cleared to operator
                    // None.
                    this.Kind = ValueKind.Empty;
                    UpdateMatcher();
                    if (this.filterItem != null && this.filterItem.IsUseSpreadCommonData)
                    {
                        if (criteriaIndex == 1)
                        {
                            ((CustomFilter)filterItem.spreadFilter).Criteria1 = FilterHelpers.ToCustomFilterCriteria(this, global::GrapeCity.Spreadsheet.CustomFilterOperator.None, null);
                        }
                        else
                        {
                            ((CustomFilter)filterItem.spreadFilter).Criteria2 = FilterHelpers.ToCustomFilterCriteria(this, global::GrapeCity.Spreadsheet.CustomFilterOperator.None, null);
                        }
                    }
                    // Returns early because UpdateMatcher has already run for the Empty case.
                    return;
                }

                // The type code decides the kind of comparison. All numeric primitives are widened
                // to double, so 5, 5L and 5.0m all store NumericValue 5.0.
                TypeCode typeCode = Type.GetTypeCode(value.GetType());
                switch (typeCode)
                {
                    case TypeCode.Boolean :        
                        BoolValue = (bool)value;
                        this.Kind = ValueKind.Bool;
                        break;
                    case TypeCode.Byte:
                    case TypeCode.SByte:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                        NumericValue = CalcConvert.ToDouble(value);
                        // If the kind is already Number, this returns before UpdateMatcher. The
                        // matcher still works because the number matchers read NumericValue when
                        // they run.
                        if (this.Kind == ValueKind.Number)
                            return;

                        this.Kind = ValueKind.Number; 
                        break;
                    case TypeCode.DateTime:  
                        DateValue = (System.DateTime)value;
                        // A date also fills NumericValue so that it can use the number matchers.
                        // UpdateMatcher handles Date and Number the same way.
                        this.Kind = ValueKind.Date;    
                        // System accuracy.  
                        NumericValue = CalcConvert.ToDouble(value);
                        break;
                    case TypeCode.String:
                    case TypeCode.Char:  
                        TextValue = value.ToString();
                        this.Kind = ValueKind.Text;                      
                        // Wildcard filters are built only when UseDisplayText is already set. The
                        // internal constructor sets that flag before it assigns Value; if the flag
                        // changed later, this list would be out of date.
                        this.DisplayTextItems = UseDisplayText ? WildcardMatcher.ToFilters(TextValue) : null;
                        // Only text and error values push their value into the shared criteria.
                        // Number, bool and date values change only the local fields.
                        if (this.filterItem != null && this.filterItem.IsUseSpreadCommonData)
                        {
                            if (criteriaIndex == 1)
                            {
                                ((CustomFilter)filterItem.spreadFilter).Criteria1 = FilterHelpers.ToCustomFilterCriteria(this, FilterHelpers.ToCustomFilterOperator(Operator), TextValue);
                            }
                            else
                            {
                                ((CustomFilter)filterItem.spreadFilter).Criteria2 = FilterHelpers.ToCustomFilterCriteria(this, FilterHelpers.ToCustomFilterOperator(Operator), TextValue);
                            }
                        }
                        break;
                    default:
                        // System.TimeSpan
                        if (value is System.TimeSpan)
                        {
                            // A TimeSpan is read as a day count. For example, 1.5 days becomes the
                            // date CalcConvert gives for the serial 1.5, and then becomes a number
                            // again.
                            DateValue = CalcConvert.ToDateTime(((System.TimeSpan)value).TotalDays);
                            this.Kind = ValueKind.Date;
                            NumericValue = CalcConvert.ToDouble(DateValue);
                        }
                        else if (value is System.DateTimeOffset)
                        {
                            // The offset is dropped and only the clock time is kept, so equal
                            // instants in different zones can compare as different.
                            DateValue = ((System.DateTimeOffset)value).DateTime;
                            this.Kind = ValueKind.Date;
                            NumericValue = CalcConvert.ToDouble(DateValue);
                        }
                        else if (value is CalcError)
                        {
                            ErrorValue = (CalcError)value;
                            Kind = ValueKind.Error;
                            if (this.filterItem != null && this.filterItem.IsUseSpreadCommonData)
                            {
                                if (criteriaIndex == 1)
                                {
                                    ((CustomFilter)filterItem.spreadFilter).Criteria1 = FilterHelpers.ToCustomFilterCriteria(this, FilterHelpers.ToCustomFilterOperator(Operator), ErrorValue);
                                }
                                else
                                {
                                    ((CustomFilter)filterItem.spreadFilter).Criteria2 = FilterHelpers.ToCustomFilterCriteria(this, FilterHelpers.ToCustomFilterOperator(Operator), ErrorValue);
                                }
                            }
                        }
                        else
                        {
                            // didn't support any type;
                            HandleUnsupportedValue(value);
                        }
                        break;
                }
                UpdateMatcher();
            }
        }

        /// <summary>
        /// By default any type not handled above is rejected. Subclasses can override this to
        /// accept more types.
        /// </summary>
        internal virtual void HandleUnsupportedValue(Object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Checks the value if matchs the condition.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool Matches(Object value)
        {
            // A blank cell matches a bool, number or error condition only under NotEqual. For
            // example, "not equal to 5" shows blank cells.
            if (value == null)
            {
                switch (this.Kind)
                {
                    case ValueKind.Bool:
                    case ValueKind.Number:
                    case ValueKind.Error:
                        return this.OperatorType == CustomFilterOperatorType.NotEqual;
                    case ValueKind.Text:
                        // For text, a blank cell matches "not equal" only when the filter text is
                        // not empty, and matches "equal" only when the filter text is null or
                        // empty.
                        return (this.OperatorType == CustomFilterOperatorType.NotEqual && this.TextValue != null && !this.TextValue.Equals("")) 
                            || ((this.OperatorType == CustomFilterOperatorType.Equal) && (this.TextValue == null || this.TextValue.Equals("")));
                    // Empty, Date and Other conditions never match a blank cell. This includes
                    // Empty with Equal, even though IsEmptyValue would accept null.
                    default:
                        return false;
                }
            }

            // asjust parameter type for condition delegates.
            string s;
            ValueKind ct = this.Kind;
            // A text condition compares only strings and chars. Any other cell value matches only
            // under NotEqual.
            if (ct == ValueKind.Text)
            {                
                s = value as string;
                if (s == null)
                {
                    if (value is char)
                    {
                        s = value.ToString();
                    }
                    else
                    {
                        return this.OperatorType == CustomFilterOperatorType.NotEqual;
                    }
                }
                // Trim filter data.
                value = s.Trim(' ');
            }

            if (this.matcher == null)
            {
                // Builds the matcher lazily, for example after deserialization, where the field is
                // not restored.
                this.UpdateMatcher();
            }

            return this.matcher(value);
        }

        /// <summary>
        /// Unlike Matches, this does not handle null, convert the input or build the matcher. It
        /// returns false when no matcher has been built yet.
        /// </summary>
        internal bool Test(object value)
        {
            if (this.matcher == null)
            {
                return false;
            }
            return this.matcher(value);
        }

        internal enum ValueKind
        {
            Bool = 0,
            Number = 1,
            Text = 2,
            Empty = 3,
            Error = 4,
            Date = 5,
            Other = 6,
        }

        private delegate bool ValueMatcher(object value);

        // Initialize delegate variable matcher.
        internal virtual void UpdateMatcher()
        {
            // Maps each kind and operator pair to a predicate. Any operator not listed here gets
            // NoMatch, so that condition never matches.
            switch (this.Kind)
            {
                case ValueKind.Bool:
                    switch (OperatorType)
                    {
                        case CustomFilterOperatorType.Equal:
                            this.matcher = new ValueMatcher(this.IsBoolEqual);
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            this.matcher = new ValueMatcher(this.IsBoolNotEqual);
                            break;
                        case CustomFilterOperatorType.GreaterThan:
                            this.matcher = new ValueMatcher(this.IsBoolGreater);
                            break;
                        case CustomFilterOperatorType.GreaterThanOrEqual:
                            this.matcher = new ValueMatcher(this.IsBoolGreaterOrEqual);
                            break;
                        case CustomFilterOperatorType.LessThan:
                            this.matcher = new ValueMatcher(this.IsBoolLess);
                            break;
                        case CustomFilterOperatorType.LessThanOrEqual:
                            this.matcher = new ValueMatcher(this.IsBoolLessOrEqual);
                            break;
                        default:
                            this.matcher = new ValueMatcher(this.NoMatch);
                            break;
                    }
                    break;
                case ValueKind.Text:
                    // In wildcard mode, the operators do not keep their usual meaning. GreaterThan
                    // is "does not match", GreaterThanOrEqual matches everything, LessThan matches
                    // nothing, and LessThanOrEqual is "matches".
                    if (this.UseDisplayText)
                    {
                        switch (OperatorType)
                        {
                            case CustomFilterOperatorType.Equal:
                                this.matcher = new ValueMatcher(this.IsDisplayTextEqual);
                                break;
                            case CustomFilterOperatorType.NotEqual:
                                this.matcher = new ValueMatcher(this.IsDisplayTextNotEqual);
                                break;
                            case CustomFilterOperatorType.GreaterThan:
                                this.matcher = new ValueMatcher(this.IsDisplayTextGreater);
                                break;
                            case CustomFilterOperatorType.GreaterThanOrEqual:
                                this.matcher = new ValueMatcher(this.MatchesAll);
                                break;
                            case CustomFilterOperatorType.LessThan:
                                this.matcher = new ValueMatcher(this.MatchesNone);
                                break;
                            case CustomFilterOperatorType.LessThanOrEqual:
                                this.matcher = new ValueMatcher(this.IsDisplayTextLessOrEqual);
                                break;
                            default:
                                this.matcher = new ValueMatcher(this.NoMatch);
                                break;
                        }
                    }
                    else
                    {
                        switch (OperatorType)
                        {
                            case CustomFilterOperatorType.Equal:
                                this.matcher = new ValueMatcher(this.IsTextEqual);
                                break;
                            case CustomFilterOperatorType.NotEqual:
                                this.matcher = new ValueMatcher(this.IsTextNotEqual);
                                break;
                            case CustomFilterOperatorType.GreaterThan:
                                this.matcher = new ValueMatcher(this.IsTextGreater);
                                break;
                            case CustomFilterOperatorType.GreaterThanOrEqual:
                                this.matcher = new ValueMatcher(this.IsTextGreaterOrEqual);
                                break;
                            case CustomFilterOperatorType.LessThan:
                                this.matcher = new ValueMatcher(this.IsTextLess);
                                break;
                            case CustomFilterOperatorType.LessThanOrEqual:
                                this.matcher = new ValueMatcher(this.IsTextLessOrEqual);
                                break;
                            default:
                                this.matcher = new ValueMatcher(this.NoMatch);
                                break;
                        }
                    }
                    break;
                case ValueKind.Number:
                // Dates share the number matchers because the setter stores each date as its
                // serial number in NumericValue.
                case ValueKind.Date:
                    switch (OperatorType)
                    {
                        case CustomFilterOperatorType.Equal:
                            this.matcher = new ValueMatcher(this.IsNumberEqual);
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            this.matcher = new ValueMatcher(this.IsNumberNotEqual);
                            break;
                        case CustomFilterOperatorType.GreaterThan:
                            this.matcher = new ValueMatcher(this.IsNumberGreater);
                            break;
                        case CustomFilterOperatorType.GreaterThanOrEqual:
                            this.matcher = new ValueMatcher(this.IsNumberGreaterOrEqual);
                            break;
                        case CustomFilterOperatorType.LessThan:
                            this.matcher = new ValueMatcher(this.IsNumberLess);
                            break;
                        case CustomFilterOperatorType.LessThanOrEqual:
                            this.matcher = new ValueMatcher(this.IsNumberLessOrEqual);
                            break;
                        default:
                            this.matcher = new ValueMatcher(this.NoMatch);
                            break;
                    }
                    break;
                case ValueKind.Empty:
                    switch (OperatorType)
                    {
                        case CustomFilterOperatorType.Equal:
                            this.matcher = new ValueMatcher(this.IsEmptyValue);
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            this.matcher = new ValueMatcher(this.IsNotEmptyValue);
                            break;
                        default:
                            this.matcher = new ValueMatcher(this.NoMatch);
                            break;
                    }
                    break;
                case ValueKind.Error:
                    switch (OperatorType)
                    {
                        case CustomFilterOperatorType.Equal:
                            this.matcher = new ValueMatcher(this.IsErrorEqual);
                            break;
                        case CustomFilterOperatorType.GreaterThan:
                            this.matcher = new ValueMatcher(this.IsErrorGreater);
                            break;
                        case CustomFilterOperatorType.GreaterThanOrEqual:
                            this.matcher = new ValueMatcher(this.IsErrorGreaterOrEqual);
                            break;
                        case CustomFilterOperatorType.LessThan:
                            this.matcher = new ValueMatcher(this.IsErrorLess);
                            break;
                        case CustomFilterOperatorType.LessThanOrEqual:
                            this.matcher = new ValueMatcher(this.IsErrorLessOrEqual);
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            this.matcher = new ValueMatcher(this.IsErrorNotEqual);
                            break;
                        default:
                            this.matcher = new ValueMatcher(this.NoMatch);
                            break;
                    }
                    break;
                default:
                    this.matcher = new ValueMatcher(this.NoMatch);
                    break;
            }
        }

        #region Criteria Judgment for Error

        /// <summary>
        /// The order of an error kind, as ERROR.TYPE numbers them (#NULL! first, #N/A last).
        /// </summary>
        private static int ErrorOrder(CalcError error)
        {
            return Array.IndexOf(new CalcError[] { CalcError.Null, CalcError.DivideByZero, CalcError.Value, CalcError.Reference, CalcError.Name, CalcError.Number, CalcError.NotAvailable }, error);
        }

        /// <summary>
        /// Compares Error member data with the Equal operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsErrorEqual(object value)
        {
            // Only another CalcError can be equal. Errors are compared by their text, not
            // by reference.
            return value is CalcError && ((CalcError)value).ToString() == ErrorValue.ToString();
        }

        /// <summary>
        /// Compares Error member data with the NotEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsErrorNotEqual(object value)
        {
            // Any value that is not an error counts as not equal.
            return !(value is CalcError) || !(((CalcError)value).ToString() == ErrorValue.ToString());
        }

        /// <summary>
        /// Compares Error member data with the GreaterThan operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsErrorGreater(object value)
        {
            // Errors are ordered by their kind (ErrorOrder). Values that are not
            // errors fail every ordering test.
            return value is CalcError && ErrorOrder((CalcError)value) > ErrorOrder(ErrorValue);
        }

        /// <summary>
        /// Compares Error member data with the GreaterThanOrEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsErrorGreaterOrEqual(object value)
        {
            // Written as "not less than", which is the same as greater than or equal for integers.
            return value is CalcError && !(ErrorOrder((CalcError)value) < ErrorOrder(ErrorValue));
        }

        /// <summary>
        /// Compares Error member data with the LessThan operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsErrorLess(object value)
        {
            return value is CalcError && ErrorOrder((CalcError)value) < ErrorOrder(ErrorValue);
        }

        /// <summary>
        /// Compares Error member data with the LessThanOrEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsErrorLessOrEqual(object value)
        {
            return value is CalcError && !(ErrorOrder((CalcError)value) > ErrorOrder(ErrorValue));
        }
        #endregion // #region Criteria Judgment for Error
       
        #region Criteria Judgment for Bool
        
        /// <summary>
        /// Compares Bool member data with the Equal operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsBoolEqual(object value)
        {
            return value is bool && this.BoolValue == (bool)value;
        }

        /// <summary>
        /// Compares Bool member data with the NotEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsBoolNotEqual(object value)
        {
            return !(value is bool) || !(this.BoolValue == (bool)value);
        }

        /// <summary>
        /// Compares Bool member data with the GreaterThan operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsBoolGreater(object value)
        {
            // False is treated as less than true. So "greater than false" matches only true, and
            // "greater than true" matches nothing.
            return value is bool && this.BoolValue == false && (bool)value == true;
        }

        /// <summary>
        /// Compares Bool member data with the GreaterThanOrEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsBoolGreaterOrEqual(object value)
        {
            // With false as the bound, every bool matches; with true as the bound, only true
            // matches.
            return value is bool && (this.BoolValue == false || (bool)value == true);
        }

        /// <summary>
        /// Compares Bool member data with the LessThan operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsBoolLess(object value)
        {
            // "Less than true" matches only false. "Less than false" matches nothing.
            return value is bool && this.BoolValue == true && (bool)value == false;
        }

        /// <summary>
        /// Compares Bool member data with the LessThanOrEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsBoolLessOrEqual(object value)
        {
            // With true as the bound, every bool matches; with false as the bound, only false
            // matches.
            return value is bool && (this.BoolValue == true || (bool)value == false);
        }
        #endregion // #region Criteria Judgment for Bool

        #region Criteria Judgment for Number or Date
      
        /// <summary>
        /// Compares Number or Date member data with the Equal operator.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsNumberEqual(object value)
        {
            // Values that CalcConvert does not treat as numbers fail every test except NotEqual.
            if (!CalcConvert.IsNumber(value))
            {
                return false;
            }
            // Exact double equality is used. A cell that holds a date and time matches a date
            // condition only when its fraction is the same.
            return CalcConvert.ToDouble(value) == NumericValue;
        }

        /// <summary>
        /// Compares Number or Date member data with the NotEqual operator.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsNumberNotEqual(object value)
        {
            if (!CalcConvert.IsNumber(value))
            {
                // A value that is not a number always counts as not equal.
                return true;
            }
            return CalcConvert.ToDouble(value) != NumericValue;
        }

        /// <summary>
        /// Compares Number or Date member data with the GreaterThan operator.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsNumberGreater(object value)
        {
            if (!CalcConvert.IsNumber(value))
            {
                return false;
            }
            return CalcConvert.ToDouble(value) > NumericValue;
        }

        /// <summary>
        /// Compares Number or Date member data with the GreaterThanOrEqual operator.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsNumberGreaterOrEqual(object value)
        {
            if (!CalcConvert.IsNumber(value))
            {
                return false;
            }
            return CalcConvert.ToDouble(value) >= NumericValue;
        }

        /// <summary>
        /// Compares Number or Date member data with the LessThan operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsNumberLess(object value)
        {
            if (!CalcConvert.IsNumber(value))
            {
                return false;
            }
            return CalcConvert.ToDouble(value) < NumericValue;
        }

        /// <summary>
        /// Compares Number or Date member data with the LessThanOrEqual operator.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsNumberLessOrEqual(object value)
        {
            if (!CalcConvert.IsNumber(value))
            {
                return false;
            }
            return CalcConvert.ToDouble(value) <= NumericValue;
        }
        #endregion 

        #region Criteria Judgment for String

        /// <summary>
        /// Compares String member data with the Equal operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsTextEqual(object value)
        {
            // It is OK even if value is not a String type object.
            return this.TextValue.Equals(value.ToString(), CompareOptions);
        }

        /// <summary>
        /// Compares String member data with the NotEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsTextNotEqual(object value)
        {
            // Unify the object type to string 
            string str = value.ToString();

            // Compare the filter text used empty lines between start and end the filter text.
            if (string.IsNullOrWhiteSpace(this.TextValue))
            {
                // A filter made only of whitespace matches every cell that has some non-whitespace
                // text.
                return !string.IsNullOrWhiteSpace(str);
            }

            // Only the cell text is trimmed; TextValue is compared as it was stored.
            return !TrimSpaces(str).Equals(TextValue, CompareOptions);           
        }

        [System.Security.SecuritySafeCritical]
        internal unsafe static String TrimSpaces(String text)
        {
            // A null input returns String.Empty, not null.
            if (text != null)
            {
                int len = text.Length;
                if (len == 0)
                {
                    return text;
                }
              
                    fixed (char* chRef = text)
                    {
                        char* str = chRef;
                        char* src = chRef + len;                       
                        // If the whole string is spaces, the scan reaches the end and returns an
                        // empty string.
                        while (*str == ' ')
                        {
                            str++;
                            if (str == src)
                            {
                                return String.Empty;
                            }
                        }
                        // get the position of the end.
                        char* ret = src - 1;
                        // Stops at str. The leading-space scan has already stopped on a character
                        // that is not a space, so the result is never shorter than one character.
                        while (ret != str && *ret == 0x20)
                        {
                            ret--;
                        }
                        // create string as return
                        int length = (int)(ret - str + 1);
                        // If nothing was trimmed, the original instance is returned and no new
                        // string is allocated.
                        if (length == len)
                        {
                            return text;
                        }
                        return new String(chRef, (int)(str - chRef), length);
                    }
            }           
            return String.Empty;           
        }

        /// <summary>
        /// Compares String member data with the GreaterThan operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsTextGreater(object value)
        {
            // Uses a case-insensitive comparison in the current culture. Ordering is by culture
            // rules, not by ordinal value.
            return String.Compare(value.ToString(), TextValue, CompareOptions) > 0;
        }

        /// <summary>
        /// Compares String member data with the GreaterThanOrEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsTextGreaterOrEqual(object value)
        {
            return String.Compare(value.ToString(), TextValue, CompareOptions) >= 0;
        }

        /// <summary>
        /// Compares String member data with the LessThan operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsTextLess(object value)
        {
            return String.Compare(value.ToString(), TextValue, CompareOptions) < 0;
        }

        /// <summary>
        /// Compares String member data with the LessThanOrEqual operator. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsTextLessOrEqual(object value)
        {
            return String.Compare(value.ToString(), TextValue, CompareOptions) <= 0;
        }
        #endregion // #region Criteria Judgment for String
        
        #region Criteria Judgment for ignoring string case
   
        /// <summary>
        /// Checks the string objet if in the criteria column with to string compare. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsDisplayTextEqual(object value)
        {
            // The cell text is lowercased with the invariant culture before it is matched against
            // the wildcard filters built from TextValue.
            return WildcardMatcher.IsMatch(this.DisplayTextItems, value.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Checks the string objet if not in the criteria column with to string compare. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsDisplayTextNotEqual(object value)
        {
            return !WildcardMatcher.IsMatch(this.DisplayTextItems, value.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Checks the string objet if greater than the criteria column with to string compare. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsDisplayTextGreater(object value)
        {
            // In wildcard mode GreaterThan gives the same result as NotEqual, so it is true when
            // the pattern does not match.
            return !WildcardMatcher.IsMatch(this.DisplayTextItems, value.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Checks the string objet if greater than or equal to the criteria column with to string compare.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool MatchesAll(object value)
        {
            // Used for GreaterThanOrEqual in wildcard mode. Every value passes.
            return true;
        }

        /// <summary>
        /// Checks the string objet if less than the criteria column with to string compare. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool MatchesNone(object value)
        {
            // Used for LessThan in wildcard mode. No value passes.
            return false;
        }

        /// <summary>
        /// Checks the string objet if less than or equal to the criteria column with to string compare. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool IsDisplayTextLessOrEqual(object value)
        {
            // In wildcard mode LessThanOrEqual gives the same result as Equal.
            return WildcardMatcher.IsMatch(this.DisplayTextItems, value.ToString().ToLowerInvariant());
        }

        #endregion // #region Criteria Judgment for ignoring string case

        #region Criteria Judgment for No Operator
        /// <summary>
        /// Checks the object if was null or empty string with Equal Operator.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsEmptyValue(object value)
        {
            // Null, and any value whose text form is empty, counts as empty.
            return value == null || value.ToString().Length == 0;
        }

        /// <summary>
        /// Checks the object if was not null and not an empty string with NotEqual Operator.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsNotEmptyValue(object value)
        {
            return value != null && 0 < value.ToString().Length;
        }

        /// <summary>
        /// Disable any comparison.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool NoMatch(object value)
        {
            return false;
        }
        #endregion // #region Criteria Judgment for No Operator

        #region ISerializeSupport Members
        /// <summary>
        /// Serializes this instance of the FilterCondition to an XmlTextWrite object.
        /// </summary>
        /// <param name="w"><see cref="XmlTextWriter"/></param>
        public bool Serialize(XmlTextWriter w)
        {
            // The operator is always written before the value. Deserialize depends on this order
            // because it returns as soon as it reads Value.
            Serializer.SerializeEnum(Operator, "filterOperator", w);

            // A null value is not written. After reading, such a condition keeps its default
            // value.
            if (this.Value != null)
            {
                Serializer.SerializeObject(Value, "Value", w);
            }
            return true;
        }

        /// <summary>
        /// Reads data from a XmlNodeReader
        /// </summary>
        /// <param name="r">XmlNodeReader</param>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool r1 = true;
            bool isoperator = false;

            // r1 is never cleared in this loop, so each pass reads one new node.
            while (true)
            {
                if (r1 == true)
                {
                    if (r.Read() == false)
                        break;
                }
                else
                {
                    r1 = true;
                }

                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        {
                            if (r.Name.Equals("filterOperator"))
                            {
                                isoperator = true;
                            }
                            else if (r.Name.Equals("Value"))
                            {
                                // Reads the value through the null-allowing path and stops, so any
                                // elements after Value are not read.
                                this.SetValueAllowingNull(Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object)));
                                return true;
                            }
                            break;
                        }
                    case System.Xml.XmlNodeType.Text:
                        {
                            if (isoperator)
                            {
                                // Assigns the field directly, so no matcher is built here. Matches
                                // builds one on first use.
                                OperatorType = (CustomFilterOperatorType)Serializer.DeserializeEnumValue(r.Value, typeof(CustomFilterOperatorType));
                                isoperator = false;
                            }
                            break;
                        }
                }
            }
            return true;
        }
        #endregion // #region ISerializeSupport Members

        /// <summary>
        /// Selects which shared criteria this condition reflects: 1 selects Criteria1, any other
        /// value selects Criteria2. The default -1 is used for conditions that are not bound to a
        /// filter item.
        /// </summary>
        private int criteriaIndex = -1;
        /// <summary>
        /// Initializes a new instance of the FilterCondition class with the specified operator and value.
        /// </summary>
        /// <param name="operator">The operator of the condition</param>
        /// <param name="value">The value of the condition</param>   
        /// <seealso cref="CustomFilterOperatorType"/>
        public FilterCondition(CustomFilterOperatorType @operator, Object value)
        {
            // The operator must be set before Value, because the Value setter calls UpdateMatcher,
            // which reads OperatorType.
            OperatorType = @operator;
            Value = value;
        }
        
        /// <summary>
        /// Initializes a new instance of the FilterCondition class with the specified operator and value.
        /// </summary>
        /// <param name="operatorType">The operator of the condition</param>
        /// <param name="value">The value of the condition</param>   
        /// <param name="customFilterItem">Custom filter item</param>
        /// <param name="index">1 for first criteria, 2 for second</param>
        /// <param name="useDisplayText">true to compare the display text with wildcard patterns, false for default</param>
        internal FilterCondition(CustomFilterOperatorType operatorType, Object value, CustomFilterItem customFilterItem, int index, bool useDisplayText)
        {
            OperatorType = operatorType;
            this.filterItem = customFilterItem;
            this.criteriaIndex = index;
            // UseDisplayText must be set before Value, because the setter builds the wildcard
            // filters only when this flag is already set.
            this.UseDisplayText = useDisplayText;
            Value = value;
        }

        internal FilterCondition()
        {
        }
        #region ICloneable Members

        /// <summary>
        /// Creates a deep copy of this FilterCondition.
		/// </summary>        
        /// <returns>Cloned FilterCondition object</returns>
        public object Clone()
        {
            // Starts from the empty constructor, so the clone has no filterItem. It keeps its own
            // values and does not write to shared spread data.
            FilterCondition fc = new FilterCondition();
            // Copies the effective operator and value through the properties, so a clone of a
            // bound condition takes its values from the shared criteria.
            fc.OperatorType = Operator;
            // Set before the value so that a wildcard clone rebuilds its DisplayTextItems.
            fc.UseDisplayText = UseDisplayText;
            fc.SetValueAllowingNull(Value);
            return fc;
        }

        #endregion 
        internal void SetValueAllowingNull(Object value)
        {
            this.allowNull = true;
            Value = value;
            // Resetting the flag here assumes the setter returned normally. If the setter throws,
            // allowNull stays true.
            this.allowNull = false;
        }
    }
}
