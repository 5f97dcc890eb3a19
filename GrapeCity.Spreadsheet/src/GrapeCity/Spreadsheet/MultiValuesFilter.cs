/*
 * Keeps the checked shown texts, the checked date items and a blank flag, and decides for each
 * cell whether it passes. Add skips duplicates, Remove drops matching entries, and CloneInternal
 * copies both lists and the flag into a new filter. IsMatch tries the tests in order: blanks
 * return FilterByBlank, date-formatted numbers are tried against the date items, and then the
 * cell's shown text is compared with the text items.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A filter by a list of values checked: texts as the cells show them, date items, and blanks.</summary>
    public class MultiValuesFilter : Filter
    {
        private readonly List<string> texts = new List<string>();
        private readonly List<DateGroupItem> dates = new List<DateGroupItem>();

        public bool FilterByBlank { get; set; }

        public int TextItemCount => texts.Count;

        public int DateGroupItemCount => dates.Count;

        public string GetTextItem(int index) => texts[index];

        public DateGroupItem GetDateGroupItem(int index) => dates[index];

        public void Add(string text)
        {
            // Contains compares case-sensitively, but IsMatch ignores case.
            if (!texts.Contains(text)) texts.Add(text);
        }

        public void Add(DateGroupItem item)
        {
            // A null item is ignored, and an item whose CompareTo gives 0 against one already held
            // counts as a duplicate.
            if (item != null && !dates.Exists(d => d.CompareTo(item) == 0)) dates.Add(item);
        }

        public void Remove(string text) => texts.Remove(text);

        public void Remove(DateGroupItem item) => dates.RemoveAll(d => d.CompareTo(item) == 0);

        public void RemoveAll()
        {
            texts.Clear();
            dates.Clear();
        }

        public MultiValuesFilter CloneInternal()
        {
            var c = new MultiValuesFilter { FilterByBlank = FilterByBlank };
            // The clone's lists are new, but they hold the same DateGroupItem objects as this
            // filter.
            c.texts.AddRange(texts);
            c.dates.AddRange(dates);
            return c;
        }

        public override Filter Clone() => CloneInternal();

        internal override bool IsMatch(Worksheet sheet, int row, int column, AutoFilterColumn columnFilters)
        {
            var v = ValueOf(sheet, row, column);
            // A null or empty-string value is blank, and the result is FilterByBlank whatever
            // items are checked.
            if (v == null || (v is string s0 && s0.Length == 0)) return FilterByBlank;
            // Date items are tried only when there are some, the value is a double and the cell's
            // format shows a date or time.
            if (dates.Count > 0 && v is double d && sheet.GetNumberFormat(row, column).GetFormatter(sheet.Workbook, null).ContainsDateTimeFormat())
            {
                DateTime dt;
                // FromOADate throws ArgumentException on a serial out of range, and such a cell
                // fails without trying the texts.
                try { dt = DateTime.FromOADate(d); } catch (ArgumentException) { return false; }
                foreach (var item in dates) if (item.IsMatchInternal(dt)) return true;
            }
            string shown = sheet.GetText(row, column);
            foreach (var t in texts)
                if (string.Equals(t, shown, StringComparison.CurrentCultureIgnoreCase)) return true;
            return false;
        }
    }
}
