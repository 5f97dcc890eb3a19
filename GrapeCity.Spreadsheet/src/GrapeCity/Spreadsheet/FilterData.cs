/*
 * Gathers the choices a filter list offers for one column: its distinct shown texts and dates,
 * whether blanks occur, and the fills, font colours and conditional-format icons it uses. Read
 * scans cells of a sheet and picks the column's kind from counts of dates, numbers and texts.
 * FromValues builds the texts and dates from a plain list of values without reading any styles.
 * Every array property starts empty, so none is left null.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>What a column offers to filter by: its distinct texts and dates, whether it has blanks, its fills, font colours and icons.</summary>
    public class FilterData
    {
        /// <summary>A date value of a column, with the formatters it shows in.</summary>
        public sealed class DateTimeItem
        {
            /// <summary>
            /// Read stores the formatter of the first cell that showed this date, and FromValues
            /// stores none.
            /// </summary>
            private readonly IFormatter[] formatters;

            internal DateTimeItem(DateTime value, IFormatter[] formatters)
            {
                Value = value;
                this.formatters = formatters;
            }

            public DateTime Value { get; }

            public IFormatter[] GetFormatters() => formatters;
        }

        public string[] Texts { get; private set; } = new string[0];

        public DateTimeItem[] DateValues { get; private set; } = new DateTimeItem[0];

        public bool Blanks { get; private set; }

        public Fill[] Fills { get; private set; } = new Fill[0];

        public Color[] FontColors { get; private set; } = new Color[0];

        public CfIcon[] Icons { get; private set; } = new CfIcon[0];

        public FilterDataType Type { get; private set; }

        public static FilterData CreateEmpty() => new FilterData();

        /// <summary>Reads the cells (row..row2, column) of a sheet, up to <paramref name="max"/> distinct items (skipping hidden rows when <paramref name="visibleOnly"/>).</summary>
        internal static FilterData Read(Worksheet sheet, int column, int row, int row2, int max, bool visibleOnly)
        {
            var data = new FilterData();
            var texts = new List<string>();
            var seenTexts = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            var dates = new List<DateTimeItem>();
            var seenDates = new HashSet<DateTime>();
            var fills = new List<Fill>();
            var fonts = new List<Color>();
            var icons = new List<CfIcon>();
            int numbers = 0, textCount = 0, dateCount = 0;
            sheet.GetUsedBounds(out int lastRow, out _);
            // The scan stops at the sheet's last used row but never before row. With row 2, row2
            // 1000 and a last used row of 50, it covers rows 2 to 50.
            row2 = Math.Min(row2, Math.Max(lastRow, row));
            for (int r = row; r <= row2; r++)
            {
                if (visibleOnly && !sheet.LayoutManager.IsRowVisible(r)) continue;
                var v = CellValue.Normalize(sheet.GetValue(r, column));
                var style = sheet.GetStyleFormat(r, column, true);
                // Fills and font colours are gathered for every scanned cell, blanks included, and
                // max does not limit them. Contains keeps each one to a single entry.
                if (!fills.Contains(style.Fill)) fills.Add(style.Fill);
                if (!fonts.Contains(style.Font.Color)) fonts.Add(style.Font.Color);
                sheet.Workbook.Styles.GetRenderStyle(sheet, r, column, CellRenderOptions.None, out CfExecutedResult cf);
                if (cf.IconSetRule != null && !icons.Contains(cf.Icon)) icons.Add(cf.Icon);
                if (v == null || (v is string s0 && s0.Length == 0)) { data.Blanks = true; continue; }
                var formatter = style.GetFormatter(sheet.Workbook, null);
                if (v is double d && formatter.ContainsDateTimeFormat())
                {
                    dateCount++;
                    DateTime dt;
                    try { dt = DateTime.FromOADate(d); } catch (ArgumentException) { continue; }
                    // seenDates keeps growing after the list reaches max, so a repeat of a date is
                    // never added later.
                    if (seenDates.Add(dt) && dates.Count < max) dates.Add(new DateTimeItem(dt, new[] { formatter }));
                    continue;
                }
                if (v is double) numbers++; else textCount++;
                // Texts are compared by what the cell shows, ignoring case in the current culture,
                // so the first spelling seen is kept. Numbers and texts are counted per cell, not
                // per distinct value.
                string shown = sheet.GetText(r, column);
                if (seenTexts.Add(shown) && texts.Count < max) texts.Add(shown);
            }
            data.Texts = texts.ToArray();
            data.DateValues = dates.ToArray();
            data.Fills = fills.ToArray();
            data.FontColors = fonts.ToArray();
            data.Icons = icons.ToArray();
            // Dates win ties, then numbers beat texts. For example, 3 dates, 3 numbers and 1 text
            // give Date, and a column with nothing counted gives Unknown.
            data.Type = dateCount >= numbers && dateCount >= textCount && dateCount > 0 ? FilterDataType.Date
                : numbers >= textCount && numbers > 0 ? FilterDataType.Number : textCount > 0 ? FilterDataType.Text : FilterDataType.Unknown;
            return data;
        }
    
        /// <summary>Filter items for a list of values (a pivot field's items): texts in order, dates apart, blanks marked.</summary>
        internal static FilterData FromValues(IList<object> values)
        {
            var data = new FilterData();
            var texts = new List<string>();
            var dates = new List<DateTimeItem>();
            int numbers = 0;
            foreach (var value in values)
            {
                var v = CellValue.Normalize(value);
                if (v == null || (v is string s0 && s0.Length == 0)) { data.Blanks = true; continue; }
                // Values are not made distinct here. DateTime values go to the dates with no
                // formatters, and everything else, numbers included, becomes text.
                if (v is DateTime dt) { dates.Add(new DateTimeItem(dt, new IFormatter[0])); continue; }
                if (v is double) numbers++;
                texts.Add(new CellValue(v).ToString());
            }
            data.Texts = texts.ToArray();
            data.DateValues = dates.ToArray();
            // Date needs more dates than texts, and Number needs every text to come from a number.
            // For example, 2 dates and 2 numbers give Number.
            data.Type = dates.Count > texts.Count ? FilterDataType.Date : numbers == texts.Count && numbers > 0 ? FilterDataType.Number : texts.Count > 0 ? FilterDataType.Text : FilterDataType.Unknown;
            return data;
        }
    }
}
