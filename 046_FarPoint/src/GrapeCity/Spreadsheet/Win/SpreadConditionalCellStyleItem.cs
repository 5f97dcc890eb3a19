/*
 * Holds one test on a cell value and applies it. A protected Create...Criteria call replaces the
 * test kind, both operands and the case flag at once, and SetValue1, SetValue2 and SetIgnoreCase
 * then change single parts. IsMatched has one overload for numbers and one for text; the number
 * overload hands text tests to the text overload as the number's current-culture text. Both
 * overloads pass each operand through Evaluate before comparing, so an "=formula" operand is
 * computed anew on each call. TryGetNumber and ToText turn the evaluated operands into a number or
 * a text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The criteria of a conditional cell style: one test (null, empty, true/false, a comparison with
    /// one or two operands, a text test or a regular expression) built by a Create...Criteria call,
    /// then applied to a cell value by IsMatched. An operand written "=formula" is evaluated in the
    /// evaluation context given to IsMatched.
    /// </summary>
    public class SpreadConditionalCellStyleItem
    {
        /// <summary>
        /// The order of the members matters: SetValue1 treats every kind from Contains onwards as a
        /// text test, so any new text test must stay after LessThanOrEqual and any other test
        /// before Contains.
        /// </summary>
        private enum CriteriaKind
        {
            None,
            IsNull,
            IsNotNull,
            IsEmpty,
            IsNotEmpty,
            IsTrue,
            IsFalse,
            Between,
            NotBetween,
            Equals,
            NotEquals,
            GreaterThan,
            GreaterThanOrEqual,
            LessThan,
            LessThanOrEqual,
            Contains,
            StartsWith,
            EndsWith,
            IsMatch,
            IsNotMatch
        }

        /// <summary>
        /// The kind stays None until a Create call, and with None both IsMatched overloads give
        /// false.
        /// </summary>
        private CriteriaKind kind;
        private object value1;
        private object value2;
        private bool ignoreCase;

        /// <summary>
        /// The operands and the case flag of the previous test are always overwritten, so a test
        /// that takes one operand leaves value2 null.
        /// </summary>
        private void SetCriteria(CriteriaKind criteriaKind, object operand1, object operand2, bool ignoreCaseFlag)
        {
            kind = criteriaKind;
            value1 = operand1;
            value2 = operand2;
            ignoreCase = ignoreCaseFlag;
        }

        protected void CreateIsNullCriteria() { SetCriteria(CriteriaKind.IsNull, null, null, false); }

        protected void CreateIsNotNullCriteria() { SetCriteria(CriteriaKind.IsNotNull, null, null, false); }

        protected void CreateIsEmptyCriteria() { SetCriteria(CriteriaKind.IsEmpty, null, null, false); }

        protected void CreateIsNotEmptyCriteria() { SetCriteria(CriteriaKind.IsNotEmpty, null, null, false); }

        protected void CreateIsTrueCriteria() { SetCriteria(CriteriaKind.IsTrue, null, null, false); }

        protected void CreateIsFalseCriteria() { SetCriteria(CriteriaKind.IsFalse, null, null, false); }

        protected void CreateBetweenCriteria(object min, object max, bool ignoreCase) { SetCriteria(CriteriaKind.Between, min, max, ignoreCase); }

        protected void CreateNotBetweenCriteria(object min, object max, bool ignoreCase) { SetCriteria(CriteriaKind.NotBetween, min, max, ignoreCase); }

        protected void CreateEqualsCriteria(object value, bool ignoreCase) { SetCriteria(CriteriaKind.Equals, value, null, ignoreCase); }

        protected void CreateNotEqualsCriteria(object value, bool ignoreCase) { SetCriteria(CriteriaKind.NotEquals, value, null, ignoreCase); }

        protected void CreateGreaterThanCriteria(object value, bool ignoreCase) { SetCriteria(CriteriaKind.GreaterThan, value, null, ignoreCase); }

        protected void CreateGreaterThanOrEqualCriteria(object value, bool ignoreCase) { SetCriteria(CriteriaKind.GreaterThanOrEqual, value, null, ignoreCase); }

        protected void CreateLessThanCriteria(object value, bool ignoreCase) { SetCriteria(CriteriaKind.LessThan, value, null, ignoreCase); }

        /// <summary>
        /// Sets LessThanOrEqual despite the spelling of its name.
        /// </summary>
        protected void CreateLesThanOrEqualCriteria(object value, bool ignoreCase) { SetCriteria(CriteriaKind.LessThanOrEqual, value, null, ignoreCase); }

        protected void CreateContainsCriteria(string text, bool ignoreCase) { SetCriteria(CriteriaKind.Contains, text, null, ignoreCase); }

        protected void CreateStartsWithCriteria(string text, bool ignoreCase) { SetCriteria(CriteriaKind.StartsWith, text, null, ignoreCase); }

        protected void CreateEndsWithCriteria(string text, bool ignoreCase) { SetCriteria(CriteriaKind.EndsWith, text, null, ignoreCase); }

        protected void CreateIsMatchCriteria(string pattern, bool ignoreCase) { SetCriteria(CriteriaKind.IsMatch, pattern, null, ignoreCase); }

        protected void CreateIsNotMatchCriteria(string pattern, bool ignoreCase) { SetCriteria(CriteriaKind.IsNotMatch, pattern, null, ignoreCase); }

        /// <summary>Changes the first operand of the current test (a text test keeps it as text).</summary>
        protected void SetValue1(object value)
        {
            // For example, 5 set on a Contains test is stored as "5"; null stays null, and
            // comparison tests keep the object as given.
            value1 = kind >= CriteriaKind.Contains && value != null ? value.ToString() : value;
        }

        protected void SetValue2(object value)
        {
            // Only Between and NotBetween read value2, and it is stored without conversion.
            value2 = value;
        }

        protected void SetIgnoreCase(bool value)
        {
            ignoreCase = value;
        }

        /// <summary>Applies the test to a number.</summary>
        protected bool IsMatched(double value, SpreadWinEvaluationContext ev)
        {
            // A number is a value, so it never passes IsNull or IsEmpty and always passes
            // IsNotNull and IsNotEmpty.
            switch (kind)
            {
                case CriteriaKind.IsNull:
                case CriteriaKind.IsEmpty:
                    return false;
                case CriteriaKind.IsNotNull:
                case CriteriaKind.IsNotEmpty:
                    return true;
                case CriteriaKind.IsTrue:
                    return value != 0.0;
                case CriteriaKind.IsFalse:
                    return value == 0.0;
                case CriteriaKind.Contains:
                case CriteriaKind.StartsWith:
                case CriteriaKind.EndsWith:
                case CriteriaKind.IsMatch:
                case CriteriaKind.IsNotMatch:
                    // The text follows the current culture, so 1.5 becomes "1,5" where the comma
                    // is the decimal separator, and a Contains "." test then fails.
                    return IsMatched(value.ToString(CultureInfo.CurrentCulture), ev);
            }
            // Only the comparison kinds and None get here; with None, the second switch has no
            // case for it and the result is false.
            object operand1 = Evaluate(value1, ev);
            double number1;
            if (!TryGetNumber(operand1, out number1))
                return kind == CriteriaKind.NotEquals || kind == CriteriaKind.NotBetween ? operand1 != null : false;
            switch (kind)
            {
                case CriteriaKind.Equals:
                    return value == number1;
                case CriteriaKind.NotEquals:
                    return value != number1;
                case CriteriaKind.GreaterThan:
                    return value > number1;
                case CriteriaKind.GreaterThanOrEqual:
                    return value >= number1;
                case CriteriaKind.LessThan:
                    return value < number1;
                case CriteriaKind.LessThanOrEqual:
                    return value <= number1;
                case CriteriaKind.Between:
                case CriteriaKind.NotBetween:
                    double number2;
                    if (!TryGetNumber(Evaluate(value2, ev), out number2))
                        return kind == CriteriaKind.NotBetween;
                    // The bounds may be given in either order and both are inclusive: with 10 and
                    // 1, the value 10 is inside and 11 is outside.
                    bool inside = value >= Math.Min(number1, number2) && value <= Math.Max(number1, number2);
                    return kind == CriteriaKind.Between ? inside : !inside;
            }
            return false;
        }

        /// <summary>Applies the test to a text (null counts as no value).</summary>
        protected bool IsMatched(string value, SpreadWinEvaluationContext ev)
        {
            // Text tests and comparisons need a non-null value; the kinds handled here decide on
            // null themselves.
            switch (kind)
            {
                case CriteriaKind.IsNull:
                    return value == null;
                case CriteriaKind.IsNotNull:
                    return value != null;
                case CriteriaKind.IsEmpty:
                    return string.IsNullOrEmpty(value);
                case CriteriaKind.IsNotEmpty:
                    return !string.IsNullOrEmpty(value);
                case CriteriaKind.IsTrue:
                case CriteriaKind.IsFalse:
                    bool flag;
                    // bool.TryParse accepts "True" or "false" in any case, but "1" or "yes" fail
                    // to parse, so both IsTrue and IsFalse give false for them.
                    return value != null && bool.TryParse(value, out flag) && flag == (kind == CriteriaKind.IsTrue);
                case CriteriaKind.None:
                    return false;
            }
            // A null text fails every remaining test, including NotEquals, NotBetween and
            // IsNotMatch.
            if (value == null)
                return false;
            StringComparison comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            // ToText makes a null operand an empty text, so Contains, StartsWith and EndsWith with
            // no operand match any non-null value.
            string text1 = ToText(Evaluate(value1, ev));
            switch (kind)
            {
                case CriteriaKind.Contains:
                    return value.IndexOf(text1, comparison) >= 0;
                case CriteriaKind.StartsWith:
                    return value.StartsWith(text1, comparison);
                case CriteriaKind.EndsWith:
                    return value.EndsWith(text1, comparison);
                case CriteriaKind.IsMatch:
                case CriteriaKind.IsNotMatch:
                    bool matched;
                    try
                    {
                        // The evaluated operand is the pattern; an invalid pattern throws
                        // ArgumentException and counts as no match, which makes IsNotMatch true.
                        matched = Regex.IsMatch(value, text1, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
                    }
                    catch (ArgumentException)
                    {
                        matched = false;
                    }
                    return kind == CriteriaKind.IsMatch ? matched : !matched;
                case CriteriaKind.Equals:
                    // The comparisons are culture ordering of text and not numeric, so "10" is
                    // less than "9".
                    return string.Compare(value, text1, comparison) == 0;
                case CriteriaKind.NotEquals:
                    return string.Compare(value, text1, comparison) != 0;
                case CriteriaKind.GreaterThan:
                    return string.Compare(value, text1, comparison) > 0;
                case CriteriaKind.GreaterThanOrEqual:
                    return string.Compare(value, text1, comparison) >= 0;
                case CriteriaKind.LessThan:
                    return string.Compare(value, text1, comparison) < 0;
                case CriteriaKind.LessThanOrEqual:
                    return string.Compare(value, text1, comparison) <= 0;
                case CriteriaKind.Between:
                case CriteriaKind.NotBetween:
                    string text2 = ToText(Evaluate(value2, ev));
                    // The bounds are put in order first so that reversed operands still work;
                    // comparing the reference afterwards picks the other text as the upper bound,
                    // even when both texts are equal.
                    string low = string.Compare(text1, text2, comparison) <= 0 ? text1 : text2;
                    string high = ReferenceEquals(low, text1) ? text2 : text1;
                    bool inside = string.Compare(value, low, comparison) >= 0 && string.Compare(value, high, comparison) <= 0;
                    return kind == CriteriaKind.Between ? inside : !inside;
            }
            return false;
        }

        /// <summary>An operand "=formula" evaluated at the context's cell; any other operand as it is.</summary>
        private static object Evaluate(object operand, SpreadWinEvaluationContext ev)
        {
            string text = operand as string;
            // Any other operand, one that is only "=", or one without a context or formula engine,
            // is returned unchanged, so "=A1" is then compared as literal text.
            if (text == null || text.Length < 2 || text[0] != '=' || ev == null || ev.FormulaEngine == null)
                return operand;
            Expression expression;
            // The formula is parsed and evaluated relative to the context's row and column; when
            // parsing fails the operand is kept as literal text.
            if (!ev.FormulaEngine.TryParse(text.Substring(1), ev.ReferenceSource, ev.ContextRow, ev.ContextColumn, out expression))
                return operand;
            // The result may be any value the engine gives, including a CalcError, which
            // TryGetNumber rejects.
            return ev.FormulaEngine.Evaluate(expression, ev.ReferenceSource, ev.ContextRow, ev.ContextColumn);
        }

        private static bool TryGetNumber(object operand, out double number)
        {
            number = 0.0;
            // Errors are never numbers, so a failed formula counts as a non-numeric operand.
            if (operand == null || operand is CalcError)
                return false;
            if (operand is double)
            {
                number = (double)operand;
                return true;
            }
            // A boolean is not taken as 1 or 0, so a TRUE operand makes a numeric comparison fail.
            if (operand is bool)
                return false;
            // Other convertible values are converted directly; a DateTime, for one, throws
            // InvalidCastException and counts as no number.
            if (operand is IConvertible && !(operand is string))
            {
                try
                {
                    number = Convert.ToDouble(operand, CultureInfo.CurrentCulture);
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }
            // Texts and other objects are parsed from their text with NumberStyles.Any in the
            // current culture, so "1,000" gives 1000 where the comma groups digits.
            return double.TryParse(operand.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out number);
        }

        private static string ToText(object operand)
        {
            // Null becomes an empty text rather than null, which keeps the string calls in
            // IsMatched from failing.
            return operand == null ? string.Empty : Convert.ToString(operand, CultureInfo.CurrentCulture);
        }
    }
}
