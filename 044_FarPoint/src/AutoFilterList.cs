/*
 * Holds the entries and display settings of one auto filter list and answers whether a given text
 * is already among the entries. ContainsText wraps the text in a FilterItem, and ContainsItem
 * looks it up in Items, which it treats as four runs. The TopCount leading items and the
 * BottomCount items before the last TrailingCount are scanned one by one through the shared
 * TextFilter. The middle run and the trailing run are binary searched with the shared
 * ItemComparer. FilterItem and DisplayItem define the orderings and equalities used for entries
 * and their labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;

internal class AutoFilterList
{
    /// <summary>
    /// Shared comparer that orders items by text alone, using the current culture and ignoring
    /// case; the binary searches in ContainsItem depend on it.
    /// </summary>
    public static ItemComparer StaticComparer = new ItemComparer();
    public static TextFilter StaticTextFilter = new TextFilter();
    public FilterItem DefaultItem;
    public bool HasSelection;
    public Color[] BackColors;
    public Color[] ForeColors;
    public ConditionalFormattingIcon[] Icons;
    public List<FilterItem> Items;
    /// <summary>
    /// TopCount, BottomCount and TrailingCount size the runs of Items that ContainsItem searches
    /// separately. Their sum must not exceed Items.Count, or the List range arguments become
    /// negative.
    /// </summary>
    public int TopCount;
    public int BottomCount;
    public int TrailingCount;
    public DateTime[] DateValues;
    public bool ShowBlanks;
    public int SelectedIndex;
    public int DateGrouping;
    public int GroupLevel;
    public string FilterText;
    public int SortOrder;
    public bool IsSorted;
    public bool IsGrouped;
    public bool ShowAll;
    public bool IsCaseSensitive;
    public DateTimeFormatInfo DateFormat;
    public string Title;
    internal bool IsVisible;
    public string DisplayFormat;
    public bool IsEnabled;
    public DisplayItem[] DisplayItems;

    public AutoFilterList()
    {
        DefaultItem = new FilterItem(null, 0d, FilterItem.NumberKind);
    }

    internal bool ContainsText(string text)
    {
        // Only Text takes part in the lookup, so the number and kind given here do not affect the
        // result.
        FilterItem item = new FilterItem(text, 0d, FilterItem.NumberKind);
        return ContainsItem(item);
    }

    /// <summary>
    /// Example with Count 10, TopCount 2, BottomCount 3 and TrailingCount 1: indexes 0 to 1 are
    /// scanned, then 6 to 8, then 2 to 5 are binary searched, and last index 9. The binary searched
    /// runs must already be sorted by case-insensitive text for a hit to be found.
    /// </summary>
    internal bool ContainsItem(FilterItem item)
    {
        // Set before either scan because Matcher reads this Text for each item it tests.
        StaticTextFilter.Text = item.Text;
        if (Items == null)
        {
            return false;
        }
        if (TopCount > 0 && Items.FindIndex(0, TopCount, StaticTextFilter.Matcher) >= 0)
        {
            return true;
        }
        if (BottomCount > 0 && Items.FindIndex(Items.Count - BottomCount - TrailingCount, BottomCount, StaticTextFilter.Matcher) >= 0)
        {
            return true;
        }
        // BinarySearch returns a non-negative index only when an item with equal text exists in
        // the range.
        if (Items.BinarySearch(TopCount, Items.Count - TopCount - BottomCount - TrailingCount, item, StaticComparer) >= 0)
        {
            return true;
        }
        return TrailingCount > 0 && Items.BinarySearch(Items.Count - TrailingCount, TrailingCount, item, StaticComparer) >= 0;
    }

    public class FilterItem : IComparable<FilterItem>, IEquatable<FilterItem>
    {
        public double Number;
        public string Text;
        public const int TextKind = 0;
        public const int NumberKind = 1;
        public const int BooleanKind = 2;
        public const int ErrorKind = 3;
        public int Kind;
        internal EnhancedFilterSortingMode SortingMode;

        public FilterItem(string text, double number, int kind)
        {
            Text = text;
            Number = number;
            Kind = kind;
            // A Boolean item built without text takes TRUE or FALSE from Number, where nonzero
            // means TRUE; for example (null, 1, BooleanKind) gets Text TRUE.
            if (text == null && kind == BooleanKind)
            {
                Text = number == 0d ? "FALSE" : "TRUE";
            }
        }

        /// <summary>
        /// Text sorting mode on either side reduces the comparison to text. Otherwise items order
        /// first by Kind, so Text (0) comes before Number (1), then Boolean (2), then Error (3).
        /// </summary>
        int IComparable<FilterItem>.CompareTo(FilterItem other)
        {
            if (SortingMode == EnhancedFilterSortingMode.Text || other.SortingMode == EnhancedFilterSortingMode.Text)
            {
                return string.Compare(Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
            }
            if (Kind != other.Kind)
            {
                return Kind - other.Kind;
            }
            // For Text and Boolean kinds, equal text means equal items; differing text defers to
            // Number first. For example, "b" with Number 1 sorts before "a" with Number 2.
            if (Kind == TextKind || Kind == BooleanKind)
            {
                int result = string.Compare(Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
                if (result == 0)
                {
                    return 0;
                }
                if (Number != other.Number)
                {
                    return Number > other.Number ? 1 : -1;
                }
                return result;
            }
            if (Kind == NumberKind)
            {
                int numberResult = Number.CompareTo(other.Number);
                if (numberResult != 0)
                {
                    return numberResult;
                }
            }
            // Error items, and Number items with equal numbers, are ordered by text.
            return string.Compare(Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        bool IEquatable<FilterItem>.Equals(FilterItem other)
        {
            // Equality means CompareTo returns 0, so the sorting mode and kind rules apply here
            // too.
            return ((IComparable<FilterItem>)this).CompareTo(other) == 0;
        }
    }

    public class ItemComparer : IComparer<FilterItem>
    {
        int IComparer<FilterItem>.Compare(FilterItem x, FilterItem y)
        {
            return string.Compare(x.Text, y.Text, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    public class TextFilter
    {
        public string Text;
        public Predicate<FilterItem> Matcher;

        public TextFilter()
        {
            // The delegate is created once and reads Text at call time, so one instance serves
            // every search once Text is reassigned.
            Matcher = IsMatch;
        }

        private bool IsMatch(FilterItem item)
        {
            return string.Equals(Text, item.Text, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    public class DisplayItem : IComparable<DisplayItem>, IEquatable<DisplayItem>
    {
        public string Label;
        public object Value;

        public DisplayItem(object value, string label)
        {
            Value = value;
            Label = label;
        }

        public override string ToString()
        {
            return Label;
        }

        public override bool Equals(object obj)
        {
            DisplayItem other = obj as DisplayItem;
            if (other == null || Label != other.Label)
            {
                return false;
            }
            bool isDate = Value is DateTime || Value is DateTimeOffset;
            bool otherIsDate = other.Value is DateTime || other.Value is DateTimeOffset;
            if (Value.GetType() != other.Value.GetType() && !(isDate && otherIsDate))
            {
                return false;
            }
            if (isDate)
            {
                return CalcConvert.ToDouble(Value) == CalcConvert.ToDouble(other.Value);
            }
            return object.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            // Hashing by Label alone agrees with Equals, which requires equal labels.
            return Label.GetHashCode();
        }

        /// <summary>
        /// Dates sort after non-dates. Two dates order by year descending, then by whole days
        /// ascending, then by label. For example, 5 March against 2 March of the same year gives 3.
        /// Two times on the same day differ by less than a day, so the int cast gives 0 and the
        /// labels decide. Two non-dates compare as 0.
        /// </summary>
        int IComparable<DisplayItem>.CompareTo(DisplayItem other)
        {
            bool isDate = Value is DateTime || Value is DateTimeOffset;
            bool otherIsDate = other.Value is DateTime || other.Value is DateTimeOffset;
            if (isDate)
            {
                if (!otherIsDate)
                {
                    return 1;
                }
                DateTime date = CalcConvert.ToDateTime(Value);
                DateTime otherDate = CalcConvert.ToDateTime(other.Value);
                if (date.Year != otherDate.Year)
                {
                    return otherDate.Year - date.Year;
                }
                int difference = (int)(date.ToOADate() - otherDate.ToOADate());
                if (difference == 0)
                {
                    return string.Compare(Label, other.Label, StringComparison.CurrentCultureIgnoreCase);
                }
                return difference;
            }
            if (otherIsDate)
            {
                return -1;
            }
            return 0;
        }

        bool IEquatable<DisplayItem>.Equals(DisplayItem other)
        {
            // Because CompareTo ignores the labels of non-dates, two non-date items are equal here
            // even when Equals(object) reports them as different.
            return ((IComparable<DisplayItem>)this).CompareTo(other) == 0;
        }
    }
}
