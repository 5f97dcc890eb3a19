/*
 * Holds one operand of a custom filter, an operator plus a constant, and turns them into a
 * predicate over cell values. Setting Value classifies the constant into ValueKind, stores it in
 * the matching typed field and calls RebuildMatcher. RebuildMatcher picks one comparison delegate
 * from the kind and the operator, and MatchesValue and Matches then run that delegate on each cell
 * value. When a parent CustomFilterItem reports IsUseSpreadCommonData, Operator and Value are read
 * from that parent's GrapeCity CustomFilter: Criteria1 for index 1, Criteria2 otherwise. The
 * Operator setter, and the Value setter for text, error and null values, write back to that
 * CustomFilter. Serialize and Deserialize write and read the operator and value as XML elements.
 */
using FarPoint.CalcEngine;
using System;
using GcSpread = GrapeCity.Spreadsheet;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Defines a criterion for constructing a <see cref="FilterComparer"/>.
	/// </summary>
	[Serializable()]
	public class FilterCondition : ISerializeSupport, ICloneable
	{
        /// <summary>
        /// Local operator used by the matchers and returned by Operator when no parent common data
        /// is in use.
        /// </summary>
        internal CustomFilterOperatorType @operator;
        internal double NumericValue;
        internal CalcError ErrorValue;
        internal string TextValue;
        internal bool BoolValue;
        internal DateTime DateValue;
        internal bool UsesWildcards;
        /// <summary>
        /// Tokens parsed from TextValue, present only when UsesWildcards was set at the time the
        /// text was assigned.
        /// </summary>
        internal PatternToken[] WildcardPatterns;
        /// <summary>
        /// The last assigned object as given; Value returns it outside common-data mode.
        /// </summary>
        internal object RawValue;
        /// <summary>
        /// Decides which typed field holds the meaningful constant and which set of delegates
        /// RebuildMatcher chooses from.
        /// </summary>
        internal ValueKind2 ValueKind;
        /// <summary>
        /// The chosen comparison delegate. It is not serialized, so it can be null after
        /// deserialization; MatchesValue rebuilds it on demand.
        /// </summary>
        [NonSerialized]
        private FilterMatcher matcher;
        private const StringComparison TextComparison = StringComparison.CurrentCultureIgnoreCase;
        /// <summary>
        /// The parent and index tie this condition to the parent's Criteria1 when index is 1, and
        /// to Criteria2 for any other index.
        /// </summary>
        private CustomFilterItem parent;
        /// <summary>
        /// Raised only while SetValueInternal runs, so that a null value can be stored as the Empty
        /// kind.
        /// </summary>
        private bool allowNull;
        private int index = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterCondition"/> class by using the specified operator and value.
        /// </summary>
        /// <param name="value">
        /// An object containing a formula or constant value to which the <see cref="FilterComparer"/> is applied.
        /// </param>
        /// <param name="operator">
        /// A <see cref="FarPoint.Win.Spread.CustomFilterOperatorType"/> object that defines the type of comparison to perform. 
        /// </param>
        public FilterCondition(CustomFilterOperatorType @operator, object @value)
        {
            // Value is assigned through its setter, which throws ArgumentNullException for null
            // and builds the matcher.
            this.@operator = @operator;
            this.Value = @value;
        }

        internal FilterCondition(CustomFilterOperatorType @operator, object @value, CustomFilterItem parent, int index, bool useWildcards)
        {
            // Parent, index and UsesWildcards are assigned before Value so that the setter can
            // parse wildcard patterns and write to the parent's criteria.
            this.@operator = @operator;
            this.parent = parent;
            this.index = index;
            this.UsesWildcards = useWildcards;
            this.Value = @value;
        }

        internal FilterCondition()
        {
        }

        internal bool IsAlwaysFalse
        {
            get
            {
                return ValueKind == ValueKind2.Empty && @operator != CustomFilterOperatorType.NotEqual && @operator != CustomFilterOperatorType.None;
            }
        }

        internal bool IsCheckWithDisplayText
        {
            get
            {
                // True only for plain text conditions with None or NotEqual; wildcard text
                // conditions are excluded.
                return ValueKind == ValueKind2.Text && !UsesWildcards && (@operator == CustomFilterOperatorType.None || @operator == CustomFilterOperatorType.NotEqual);
            }
        }

        /// <summary>
        /// Creates a deep copy of the object.
        /// </summary>
        /// <returns>
        /// A <see cref="FarPoint.Win.Spread.FilterCondition"/> object, which represents a deep copy of our object model is returned.
        /// </returns>
        public object Clone()
        {
            // The copy has no parent and keeps index -1, so it is detached from common data.
            // Reading through Operator copies the operator currently reported by the parent's
            // filter.
            FilterCondition filterCondition = new FilterCondition();
            filterCondition.@operator = Operator;
            // Set before the value so that the copied text is parsed into wildcard patterns.
            filterCondition.UsesWildcards = UsesWildcards;
            filterCondition.SetValueInternal(Value);
            return filterCondition;
        }

        /// <summary>
        /// The flag is cleared again right after assignment, so the public setter keeps rejecting
        /// null.
        /// </summary>
        internal void SetValueInternal(object value)
        {
            allowNull = true;
            Value = value;
            allowNull = false;
        }

        internal enum ValueKind2
        {
            Boolean2 = 0,
            Number = 1,
            Text = 2,
            Empty = 3,
            Error = 4,
            DateTime = 5,
            Unspecified = 6,
        }

        private delegate bool FilterMatcher(object value);

        /// <summary>
        /// Returns false when exactly one side is null and true for the same reference, including
        /// two nulls. Otherwise it compares Operator and then Value with object.Equals, so 5 as an
        /// int and 5.0 as a double count as different.
        /// </summary>
        internal static bool AreEqual(FilterCondition first, FilterCondition second)
        {
            if (first == null && second != null || first != null && second == null)
            {
                return false;
            }
            if ((object)first == (object)second)
            {
                return true;
            }
            return first.Operator == second.Operator && object.Equals(first.Value, second.Value);
        }

        /// <summary>
        /// Gets or sets a value that specifies a criterion for a filter.
        /// </summary>
        /// <value>
        /// A <see cref="FarPoint.Win.Spread.CustomFilterOperatorType"/> object defaulting to FarPoint.Win.Spread.CustomFilterOperatorType.None.
        /// </value>
        public CustomFilterOperatorType Operator
        {
            get
            {
                // In common-data mode the local field is ignored. Any index other than 1, not only
                // 2, maps to Criteria2.
                if (parent?.IsUseSpreadCommonData ?? false) {
                    // Criteria 1 is Parent.CustomFilter, Criteria1. Criteria 2 is Parent.CustomFilter, Criteria2.
                    // Generally, Parent.CustomFilter, Criteria1 => FilterCondition1, Parent.CustomFilter, Criteria2 => FilterCondition2.
                    if (index == 1) {
                        return FilterConverter.ToFarPointOperatorType(((GcSpread.CustomFilter)parent.CommonFilter).Criteria1.Operator);
                    } else {
                        return FilterConverter.ToFarPointOperatorType(((GcSpread.CustomFilter)parent.CommonFilter).Criteria2.Operator);
                    }
                }
                return @operator;
            }
            set
            {
                // In common-data mode the new operator is written into the parent's criteria, and
                // the local field and matcher are not updated here.
                if (parent?.IsUseSpreadCommonData ?? false) {
                    // Criteria 1 is Parent.CustomFilter, Criteria1. Criteria 2 is Parent.CustomFilter, Criteria2.
                    // Generally, Parent.CustomFilter, Criteria1 => FilterCondition1, Parent.CustomFilter, Criteria2 => FilterCondition2.
                    if (index == 1) {
                        ((GcSpread.CustomFilter)parent.CommonFilter).Criteria1 = FilterConverter.ToCustomFilterCriteria(this, FilterConverter.ToGrapeCityOperator(value), null);
                    } else {
                        ((GcSpread.CustomFilter)parent.CommonFilter).Criteria2 = FilterConverter.ToCustomFilterCriteria(this, FilterConverter.ToGrapeCityOperator(value), null);
                    }
                    return;
                }
                // Skipping an unchanged operator avoids rebuilding the same delegate.
                if (@operator == value)
                {
                    return;
                }
                @operator = value;
                RebuildMatcher();
            }
        }

        /// <summary>
        /// Gets or sets the value of the FilterCondition class object.
        /// </summary>
        /// <value>
        /// An object containing the value of the <see cref="FilterCondition"/> object. The default value of this property is a null reference ("Nothing" in Visual Basic .NET), because value must be set when the FilterCondition object is constructed.
        /// </value>
        public virtual object Value
        {
            get
            {
                // Common-data mode reads the constant back through FilterConverter instead of
                // returning RawValue.
                if (parent?.IsUseSpreadCommonData ?? false) {
                    if (index == 1) {
                        return FilterConverter.GetCriteriaValue(((GcSpread.CustomFilter)parent.CommonFilter).Criteria1);
                    } else {
                        return FilterConverter.GetCriteriaValue(((GcSpread.CustomFilter)parent.CommonFilter).Criteria2);
                    }
                }
                return RawValue;
            }
            set
            {
                // Only SetValueInternal, used by Clone and Deserialize, lets null through.
                if (@value == null && !allowNull)
                {
                    throw new ArgumentNullException();
                }
                RawValue = @value;
                // A null value makes the condition Empty: Equal then tests for empty cells,
                // NotEqual tests for non-empty cells, and every other operator never matches.
                if (@value == null) {
                    ValueKind = ValueKind2.Empty;
                    RebuildMatcher();
                    if (parent?.IsUseSpreadCommonData ?? false) {
                        // Criteria 1 is Parent.CustomFilter, Criteria1.Criteria 2 is Parent.CustomFilter, Criteria2.
                        // Generally, Parent.CustomFilter, Criteria1 => FilterCondition1, Parent.CustomFilter, Criteria2 => FilterCondition2.
                        if (index == 1) {
                            ((GcSpread.CustomFilter)parent.CommonFilter).Criteria1 = FilterConverter.ToCustomFilterCriteria(this, default(GcSpread.CustomFilterOperator), null);
                        } else {
                            ((GcSpread.CustomFilter)parent.CommonFilter).Criteria2 = FilterConverter.ToCustomFilterCriteria(this, default(GcSpread.CustomFilterOperator), null);
                        }
                    }
                    return;
                }
                // Values are grouped by their TypeCode; TimeSpan, DateTimeOffset and CalcError
                // report Object and fall to the default branch.
                switch (Type.GetTypeCode(@value.GetType()))
                {
                    case TypeCode.Boolean:
                        BoolValue = (bool)@value;
                        ValueKind = ValueKind2.Boolean2;
                        break;
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64:
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                        NumericValue = CalcConvert.ToDouble(@value);
                        // When the kind is already Number, the delegate is kept: the numeric
                        // matchers read NumericValue on each call, so storing the new number is
                        // enough. For example, changing 5 to 7 keeps IsNumberGreater, which now
                        // compares against 7.
                        if (ValueKind == ValueKind2.Number)
                        {
                            return;
                        }
                        ValueKind = ValueKind2.Number;
                        break;
                    case TypeCode.DateTime:
                        DateValue = (DateTime)@value;
                        ValueKind = ValueKind2.DateTime;
                        // A date is also stored as a number because Number and DateTime kinds
                        // share the numeric matchers.
                        NumericValue = CalcConvert.ToDouble(@value);
                        break;
                    case TypeCode.Char:
                    case TypeCode.String:
                        TextValue = @value.ToString();
                        ValueKind = ValueKind2.Text;
                        // Patterns are parsed only at assignment time, so UsesWildcards must be
                        // set before Value, as the internal constructor and Clone do.
                        WildcardPatterns = UsesWildcards ? WildcardPattern.Parse(TextValue) : null;
                        // Set the Condition to Parent.CustomFilter
                        if (parent?.IsUseSpreadCommonData ?? false) {
                            if (index == 1){
                                ((GcSpread.CustomFilter)parent.CommonFilter).Criteria1 = FilterConverter.ToCustomFilterCriteria(this, FilterConverter.ToGrapeCityOperator(this.Operator), TextValue);
                            } else {
                                ((GcSpread.CustomFilter)parent.CommonFilter).Criteria2 = FilterConverter.ToCustomFilterCriteria(this, FilterConverter.ToGrapeCityOperator(this.Operator), TextValue);
                            }
                        }
                        break;
                    default:
                        // TimeSpan and DateTimeOffset become DateTime kind, and NumericValue is
                        // filled from DateValue, since the numeric matchers compare against it.
                        if (@value is TimeSpan)
                        {
                            // A TimeSpan is converted through its TotalDays; for example, 12 hours
                            // passes 0.5 to CalcConvert.ToDateTime.
                            DateValue = CalcConvert.ToDateTime(((TimeSpan)@value).TotalDays);
                            ValueKind = ValueKind2.DateTime;
                            NumericValue = CalcConvert.ToDouble(DateValue);
                        }
                        else if (@value is DateTimeOffset)
                        {
                            // The offset of a DateTimeOffset is dropped, and only its DateTime
                            // part is kept.
                            DateValue = ((DateTimeOffset)@value).DateTime;
                            ValueKind = ValueKind2.DateTime;
                            NumericValue = CalcConvert.ToDouble(DateValue);
                        }
                        else if (@value is CalcError)
                        {
                            ErrorValue = (CalcError)@value;
                            ValueKind = ValueKind2.Error;
                            // Set the Condition to Parent.CustomFilter
                            if (parent?.IsUseSpreadCommonData ?? false) {
                                if (index == 1){
                                    ((GcSpread.CustomFilter)parent.CommonFilter).Criteria1 = FilterConverter.ToCustomFilterCriteria(this, FilterConverter.ToGrapeCityOperator(this.Operator), ErrorValue);
                                } else {
                                    ((GcSpread.CustomFilter)parent.CommonFilter).Criteria2 = FilterConverter.ToCustomFilterCriteria(this, FilterConverter.ToGrapeCityOperator(this.Operator), ErrorValue);
                                }
                            }
                        }
                        else
                        {
                            // Any other type goes to RejectValue, which throws
                            // NotSupportedException unless a subclass overrides it; RawValue has
                            // already been assigned at this point.
                            RejectValue(@value);
                        }
                        break;
                }
                // Every path that reaches this point rebuilds the delegate so that it fits the new
                // kind.
                RebuildMatcher();
            }
        }

        internal virtual void RejectValue(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Entry point for testing a cell value. It settles null cells without the delegate,
        /// normalises text cells for text conditions and builds the delegate if it is missing.
        /// </summary>
        internal virtual bool MatchesValue(object value)
        {
            if (value == null)
            {
                // For a null cell, Boolean, Number and Error conditions pass only with NotEqual,
                // while DateTime and Empty conditions reject it.
                switch (ValueKind)
                {
                    default:
                        return false;
                    case ValueKind2.Boolean2:
                    case ValueKind2.Number:
                    case ValueKind2.Error:
                        return @operator == CustomFilterOperatorType.NotEqual;
                    case ValueKind2.Text:
                        // With a text condition, a null cell passes NotEqual when the condition
                        // text is not blank, and passes None when the condition text is null or
                        // blank according to LocalizedStrings.IsBlank.
                        return @operator == CustomFilterOperatorType.NotEqual && TextValue != null && !LocalizedStrings.IsBlank(TextValue) || @operator == CustomFilterOperatorType.None && (TextValue == null || LocalizedStrings.IsBlank(TextValue));
                }
            }

            string text;
            switch (ValueKind)
            {
                case ValueKind2.Text:
                    text = value as string;
                    if (text == null)
                    {
                        if (value is char)
                        {
                            text = value.ToString();
                        }
                        else
                        {
                            // A text condition faced with a non-text cell, such as 42, is decided
                            // by the operator alone: it passes only for NotEqual.
                            return @operator == CustomFilterOperatorType.NotEqual;
                        }
                    }
                    // Only spaces are trimmed, so " abc " becomes "abc" while tabs are kept.
                    value = text.Trim(' ');
                    break;
            }
            if (matcher == null)
            {
                RebuildMatcher();
            }
            return matcher(value);
        }

        /// <summary>
        /// Unlike MatchesValue, this does no null handling or trimming and does not build the
        /// delegate; it returns false until a matcher exists.
        /// </summary>
        internal bool Matches(object value)
        {
            if (matcher == null)
            {
                return false;
            }
            return matcher(value);
        }

        /// <summary>
        /// Chooses by ValueKind first and then by operator. Any operator not listed for a kind,
        /// None included, gets NeverMatches, as does the Unspecified kind.
        /// </summary>
        internal virtual void RebuildMatcher()
        {
            switch (ValueKind)
            {
                // Boolean comparisons treat FALSE as less than TRUE.
                case ValueKind2.Boolean2:
                    switch (@operator)
                    {
                        case CustomFilterOperatorType.Equal:
                            matcher = IsBoolEqual;
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            matcher = IsBoolNotEqual;
                            break;
                        case CustomFilterOperatorType.GreaterThan:
                            matcher = IsBoolGreater;
                            break;
                        case CustomFilterOperatorType.GreaterThanOrEqual:
                            matcher = IsBoolGreaterOrEqual;
                            break;
                        case CustomFilterOperatorType.LessThan:
                            matcher = IsBoolLess;
                            break;
                        case CustomFilterOperatorType.LessThanOrEqual:
                            matcher = IsBoolLessOrEqual;
                            break;
                        default:
                            matcher = NeverMatches;
                            break;
                    }
                    break;
                case ValueKind2.Text:
                    if (UsesWildcards)
                    {
                        switch (@operator)
                        {
                            case CustomFilterOperatorType.Equal:
                                matcher = IsWildcardEqual;
                                break;
                            case CustomFilterOperatorType.NotEqual:
                                matcher = IsWildcardNotEqual;
                                break;
                            case CustomFilterOperatorType.GreaterThan:
                                matcher = IsWildcardGreater;
                                break;
                            case CustomFilterOperatorType.GreaterThanOrEqual:
                                matcher = AcceptAll;
                                break;
                            case CustomFilterOperatorType.LessThan:
                                matcher = RejectAll;
                                break;
                            case CustomFilterOperatorType.LessThanOrEqual:
                                matcher = IsWildcardMatch;
                                break;
                            default:
                                matcher = NeverMatches;
                                break;
                        }
                        break;
                    }
                    // Plain text conditions compare whole strings using the current culture and
                    // ignoring case.
                    switch (@operator)
                    {
                        case CustomFilterOperatorType.Equal:
                            matcher = IsTextEqual;
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            matcher = IsTextNotEqual;
                            break;
                        case CustomFilterOperatorType.GreaterThan:
                            matcher = IsTextGreater;
                            break;
                        case CustomFilterOperatorType.GreaterThanOrEqual:
                            matcher = IsTextGreaterOrEqual;
                            break;
                        case CustomFilterOperatorType.LessThan:
                            matcher = IsTextLess;
                            break;
                        case CustomFilterOperatorType.LessThanOrEqual:
                            matcher = IsTextLessOrEqual;
                            break;
                        default:
                            matcher = NeverMatches;
                            break;
                    }
                    break;
                // Number and DateTime share the numeric delegates because a date condition keeps
                // its serial number in NumericValue.
                case ValueKind2.Number:
                case ValueKind2.DateTime:
                    switch (@operator)
                    {
                        case CustomFilterOperatorType.Equal:
                            matcher = IsNumberEqual;
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            matcher = IsNumberNotEqual;
                            break;
                        case CustomFilterOperatorType.GreaterThan:
                            matcher = IsNumberGreater;
                            break;
                        case CustomFilterOperatorType.GreaterThanOrEqual:
                            matcher = IsNumberGreaterOrEqual;
                            break;
                        case CustomFilterOperatorType.LessThan:
                            matcher = IsNumberLess;
                            break;
                        case CustomFilterOperatorType.LessThanOrEqual:
                            matcher = IsNumberLessOrEqual;
                            break;
                        default:
                            matcher = NeverMatches;
                            break;
                    }
                    break;
                // An Empty condition supports only Equal and NotEqual.
                case ValueKind2.Empty:
                    switch (@operator)
                    {
                        case CustomFilterOperatorType.Equal:
                            matcher = IsEmptyValue;
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            matcher = IsNonEmptyValue;
                            break;
                        default:
                            matcher = NeverMatches;
                            break;
                    }
                    break;
                // Error conditions compare the Error member of the CalcError. The ordering
                // operators use its int value, so their order follows the enum's numeric values.
                case ValueKind2.Error:
                    switch (@operator)
                    {
                        case CustomFilterOperatorType.Equal:
                            matcher = IsErrorEqual;
                            break;
                        case CustomFilterOperatorType.GreaterThan:
                            matcher = IsErrorGreater;
                            break;
                        case CustomFilterOperatorType.GreaterThanOrEqual:
                            matcher = IsErrorGreaterOrEqual;
                            break;
                        case CustomFilterOperatorType.LessThan:
                            matcher = IsErrorLess;
                            break;
                        case CustomFilterOperatorType.LessThanOrEqual:
                            matcher = IsErrorLessOrEqual;
                            break;
                        case CustomFilterOperatorType.NotEqual:
                            matcher = IsErrorNotEqual;
                            break;
                        default:
                            matcher = NeverMatches;
                            break;
                    }
                    break;
                default:
                    matcher = NeverMatches;
                    break;
            }
        }

        private bool IsErrorEqual(object value)
        {
            if (value is CalcError)
            {
                return ((CalcError)value).Error == ErrorValue.Error;
            }
            return false;
        }

        private bool IsErrorNotEqual(object value)
        {
            // The NotEqual delegates for errors, booleans and numbers accept values of any other
            // type. For example, a text cell passes "<> 5" but fails "= 5" and the ordering tests.
            if (value is CalcError)
            {
                return ((CalcError)value).Error != ErrorValue.Error;
            }
            return true;
        }

        private bool IsErrorGreater(object value)
        {
            if (value is CalcError)
            {
                return (int)((CalcError)value).Error > (int)ErrorValue.Error;
            }
            return false;
        }

        private bool IsErrorGreaterOrEqual(object value)
        {
            if (value is CalcError)
            {
                return (int)((CalcError)value).Error >= (int)ErrorValue.Error;
            }
            return false;
        }

        private bool IsErrorLess(object value)
        {
            if (value is CalcError)
            {
                return (int)((CalcError)value).Error < (int)ErrorValue.Error;
            }
            return false;
        }

        private bool IsErrorLessOrEqual(object value)
        {
            if (value is CalcError)
            {
                return (int)((CalcError)value).Error <= (int)ErrorValue.Error;
            }
            return false;
        }

        private bool IsBoolEqual(object value)
        {
            if (value is bool)
            {
                return BoolValue == (bool)value;
            }
            return false;
        }

        private bool IsBoolNotEqual(object value)
        {
            if (value is bool)
            {
                return BoolValue != (bool)value;
            }
            return true;
        }

        private bool IsBoolGreater(object value)
        {
            // Passes only when the condition is FALSE and the cell is TRUE.
            if (value is bool)
            {
                if (!BoolValue)
                {
                    return (bool)value;
                }
                return false;
            }
            return false;
        }

        private bool IsBoolGreaterOrEqual(object value)
        {
            // A FALSE condition accepts either boolean; a TRUE condition accepts only TRUE.
            if (value is bool)
            {
                if (!BoolValue)
                {
                    return true;
                }
                return (bool)value;
            }
            return false;
        }

        private bool IsBoolLess(object value)
        {
            // Passes only when the condition is TRUE and the cell is FALSE.
            if (value is bool)
            {
                if (BoolValue)
                {
                    return !(bool)value;
                }
                return false;
            }
            return false;
        }

        private bool IsBoolLessOrEqual(object value)
        {
            // A TRUE condition accepts either boolean; a FALSE condition accepts only FALSE.
            if (value is bool)
            {
                if (BoolValue)
                {
                    return true;
                }
                return !(bool)value;
            }
            return false;
        }

        private bool IsNumberEqual(object value)
        {
            // CalcConvert.IsNumber decides whether the cell counts as numeric. The converted
            // double is compared exactly, with no tolerance.
            if (CalcConvert.IsNumber(value))
            {
                return CalcConvert.ToDouble(value) == NumericValue;
            }
            return false;
        }

        private bool IsNumberNotEqual(object value)
        {
            if (CalcConvert.IsNumber(value))
            {
                return CalcConvert.ToDouble(value) != NumericValue;
            }
            return true;
        }

        private bool IsNumberGreater(object value)
        {
            if (CalcConvert.IsNumber(value))
            {
                return CalcConvert.ToDouble(value) > NumericValue;
            }
            return false;
        }

        private bool IsNumberGreaterOrEqual(object value)
        {
            if (CalcConvert.IsNumber(value))
            {
                return CalcConvert.ToDouble(value) >= NumericValue;
            }
            return false;
        }

        private bool IsNumberLess(object value)
        {
            if (CalcConvert.IsNumber(value))
            {
                return CalcConvert.ToDouble(value) < NumericValue;
            }
            return false;
        }

        private bool IsNumberLessOrEqual(object value)
        {
            if (CalcConvert.IsNumber(value))
            {
                return CalcConvert.ToDouble(value) <= NumericValue;
            }
            return false;
        }

        /// <summary>
        /// The whole string is compared without trimming here; MatchesValue trims the cell text
        /// before calling this, but Matches does not.
        /// </summary>
        internal virtual bool IsTextEqual(object value)
        {
            return TextValue.Equals(value.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        internal virtual bool IsTextNotEqual(object value)
        {
            string text = value.ToString();
            // A blank condition passes any cell with visible text; for example, a cell of "  "
            // fails because it is whitespace only.
            if (string.IsNullOrWhiteSpace(TextValue))
            {
                return !string.IsNullOrWhiteSpace(text);
            }
            // The cell is trimmed and the condition text is used as stored, so condition "abc"
            // against cell " ABC " gives false.
            string trimmed = TrimSpaces(text);
            return !string.Equals(trimmed, TextValue, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Null becomes the empty string, and only space characters are removed from the ends.
        /// </summary>
        internal static string TrimSpaces(string text)
        {
            if (text == null)
            {
                return "";
            }
            return text.Trim(' ');
        }

        internal virtual bool IsTextGreater(object value)
        {
            // Ordering uses the current culture and ignores case; for example, "apple" counts as
            // less than "Banana".
            return string.Compare(value.ToString(), TextValue, StringComparison.CurrentCultureIgnoreCase) > 0;
        }

        internal virtual bool IsTextGreaterOrEqual(object value)
        {
            return string.Compare(value.ToString(), TextValue, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        internal virtual bool IsTextLess(object value)
        {
            return string.Compare(value.ToString(), TextValue, StringComparison.CurrentCultureIgnoreCase) < 0;
        }

        internal virtual bool IsTextLessOrEqual(object value)
        {
            return string.Compare(value.ToString(), TextValue, StringComparison.CurrentCultureIgnoreCase) <= 0;
        }

        internal virtual bool IsWildcardEqual(object value)
        {
            // The cell text is lowercased with the invariant culture before it is matched against
            // the parsed WildcardPatterns.
            string text = value.ToString().ToLowerInvariant();
            return WildcardPattern.MatchTokens(WildcardPatterns, text);
        }

        internal virtual bool IsWildcardNotEqual(object value)
        {
            string text = value.ToString().ToLowerInvariant();
            return !WildcardPattern.MatchTokens(WildcardPatterns, text);
        }

        internal virtual bool IsWildcardGreater(object value)
        {
            string text = value.ToString().ToLowerInvariant();
            return !WildcardPattern.MatchTokens(WildcardPatterns, text);
        }

        internal virtual bool AcceptAll(object value)
        {
            return true;
        }

        internal virtual bool RejectAll(object value)
        {
            return false;
        }

        internal virtual bool IsWildcardMatch(object value)
        {
            string text = value.ToString().ToLowerInvariant();
            return WildcardPattern.MatchTokens(WildcardPatterns, text);
        }

        private bool IsEmptyValue(object value)
        {
            // A null value counts as empty. Otherwise only a zero-length string form is empty, so
            // a single space is not.
            if (value != null)
            {
                return value.ToString().Length == 0;
            }
            return true;
        }

        private bool IsNonEmptyValue(object value)
        {
            // The inverse test: null is not counted as non-empty, and any string form with at
            // least one character is.
            if (value != null)
            {
                return value.ToString().Length > 0;
            }
            return false;
        }

        private bool NeverMatches(object value)
        {
            return false;
        }

        public bool Serialize(XmlTextWriter w)
        {
            // The operator is written through the Operator property, so in common-data mode the
            // parent's operator is saved.
            Serializer.SerializeEnum(Operator, "filterOperator", w);
            // A null value is omitted; Deserialize then finds no Value element and leaves the
            // value unset.
            if (Value != null)
            {
                Serializer.SerializeObject(Value, "Value", w);
            }
            return true;
        }

        /// <summary>
        /// Reads forward through the nodes. Text that follows a filterOperator element is parsed as
        /// the operator, and reading stops at the first Value element.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool flag = true;
            bool flag2 = false;
            while (true)
            {
                if (flag)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    flag = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("filterOperator"))
                        {
                            // Marks that the next Text node holds the operator name.
                            flag2 = true;
                            continue;
                        }
                        if (r.Name.Equals("Value"))
                        {
                            // SetValueInternal accepts null and rebuilds the matcher with the
                            // operator read earlier. Returning here means nodes after Value are
                            // not read, so the operator must come first, which is the order
                            // Serialize writes.
                            SetValueInternal(Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object)));
                            return true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (flag2)
                        {
                            // Writes the field directly without rebuilding the matcher; the later
                            // SetValueInternal call rebuilds it, and without a Value element
                            // MatchesValue builds it lazily.
                            @operator = (CustomFilterOperatorType)Serializer.DeserializeEnumValue(r.Value, typeof(CustomFilterOperatorType));
                            flag2 = false;
                        }
                        break;
                }
            }
            return true;
        }
    }
}
