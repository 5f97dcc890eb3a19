using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// The completion list of the formula editor for what the user has typed: the functions, defined names and
    /// tables whose names start with it, the fields of a rich value, or the columns and item selectors of a table.
    /// </summary>
    public class IntelliSenseItems : Collection<IntelliSenseItems.Entry>
    {
        /// <summary>What an entry stands for.</summary>
        public enum ItemType
        {
            Function,
            DefinedName,
            Table,
            Field,
            CardViewCaption,
            FunctionArgument,
            StructureReferenceSelector,
            /// <summary>A value typed as it is (the "@" operator, an error value).</summary>
            ScalarValue,
        }

        /// <summary>One entry: the name to insert, what it stands for, a description and the object itself.</summary>
        public class Entry
        {
            public Entry(string name, ItemType type, string description, object value)
            {
                Name = name;
                Type = type;
                Description = description;
                Value = value;
            }

            public string Name { get; }

            /// <summary>The sheet a defined name entry is scoped to (null for a workbook name).</summary>
            public Worksheet Worksheet { get; internal set; }

            public ItemType Type { get; }

            public string Description { get; }

            /// <summary>The function, defined name, table or field value the entry names.</summary>
            public object Value { get; }

            public override string ToString() => Name;

            /// <summary>No entry (a choice cancelled).</summary>
            public static readonly Entry Invalid = new Entry(string.Empty, ItemType.Function, null, null);
        }

        private static readonly string[] selectors = { "#All", "#Data", "#Headers", "#Totals", "#This Row" };

        /// <summary>The text the entries were chosen for.</summary>
        public string Prefix { get; private set; }

        /// <summary>True for the list of the values an argument of a function takes (<see cref="GetFunctionArgumentIntelliSense"/>).</summary>
        public bool IsFunctionArgumentOptions { get; private set; }

        /// <summary>The values some arguments take, with what each means: function, argument index, (value, meaning) pairs.</summary>
        private static readonly Dictionary<string, Dictionary<int, string[][]>> argumentOptions = new Dictionary<string, Dictionary<int, string[][]>>(StringComparer.OrdinalIgnoreCase)
        {
            ["VLOOKUP"] = new Dictionary<int, string[][]> { [3] = new[] { new[] { "TRUE", "Approximate match" }, new[] { "FALSE", "Exact match" } } },
            ["HLOOKUP"] = new Dictionary<int, string[][]> { [3] = new[] { new[] { "TRUE", "Approximate match" }, new[] { "FALSE", "Exact match" } } },
            ["MATCH"] = new Dictionary<int, string[][]> { [2] = new[] { new[] { "1", "Less than" }, new[] { "0", "Exact match" }, new[] { "-1", "Greater than" } } },
            ["XMATCH"] = new Dictionary<int, string[][]>
            {
                [2] = new[] { new[] { "0", "Exact match" }, new[] { "-1", "Exact match or next smaller item" }, new[] { "1", "Exact match or next larger item" }, new[] { "2", "Wildcard character match" } },
                [3] = new[] { new[] { "1", "Search first-to-last" }, new[] { "-1", "Search last-to-first" }, new[] { "2", "Binary search (sorted ascending order)" }, new[] { "-2", "Binary search (sorted descending order)" } },
            },
            ["XLOOKUP"] = new Dictionary<int, string[][]>
            {
                [4] = new[] { new[] { "0", "Exact match" }, new[] { "-1", "Exact match or next smaller item" }, new[] { "1", "Exact match or next larger item" }, new[] { "2", "Wildcard character match" } },
                [5] = new[] { new[] { "1", "Search first-to-last" }, new[] { "-1", "Search last-to-first" }, new[] { "2", "Binary search (sorted ascending order)" }, new[] { "-2", "Binary search (sorted descending order)" } },
            },
            ["SUBTOTAL"] = new Dictionary<int, string[][]>
            {
                [0] = new[]
                {
                    new[] { "1", "AVERAGE" }, new[] { "2", "COUNT" }, new[] { "3", "COUNTA" }, new[] { "4", "MAX" }, new[] { "5", "MIN" }, new[] { "6", "PRODUCT" },
                    new[] { "7", "STDEV" }, new[] { "8", "STDEVP" }, new[] { "9", "SUM" }, new[] { "10", "VAR" }, new[] { "11", "VARP" },
                    new[] { "101", "AVERAGE" }, new[] { "102", "COUNT" }, new[] { "103", "COUNTA" }, new[] { "104", "MAX" }, new[] { "105", "MIN" }, new[] { "106", "PRODUCT" },
                    new[] { "107", "STDEV" }, new[] { "108", "STDEVP" }, new[] { "109", "SUM" }, new[] { "110", "VAR" }, new[] { "111", "VARP" },
                },
            },
        };

        /// <summary>
        /// The values the argument <paramref name="argumentIndex"/> of <paramref name="function"/> takes (those starting
        /// with what is typed there), or null when the argument has no such list.
        /// </summary>
        public static IntelliSenseItems GetFunctionArgumentIntelliSense(Workbook workbook, Function function, int argumentIndex, string argumentText)
        {
            if (function == null || !argumentOptions.TryGetValue(function.Name, out var byIndex) || !byIndex.TryGetValue(argumentIndex, out var options))
                return null;
            var items = new IntelliSenseItems { IsFunctionArgumentOptions = true, Prefix = argumentText?.Trim() };
            foreach (var option in options)
                if (Matches(option[0], items.Prefix))
                    items.Add(new Entry(option[0], ItemType.FunctionArgument, option[1], function));
            return items.Count == 0 ? null : items;
        }

        /// <summary>True for a defined name that holds a LAMBDA function (it is called like a function).</summary>
        /// <summary>
        /// The tip of a function being typed: its signature with argument <paramref name="argument"/> bold (optional arguments
        /// in brackets when <paramref name="showOptionalBrackets"/>, repeating ones ended by <paramref name="ellipsis"/>).
        /// </summary>
        public static FunctionIntelliSense GetFunctionIntelliSense(Workbook workbook, Function function, int overload, int argument, Font font, bool showOptionalBrackets, string ellipsis)
            => new FunctionIntelliSense(workbook, function, overload, argument, font, showOptionalBrackets, ellipsis);

        public static bool IsLambdaDefinedName(IName name)
        {
            var formula = (name as DefinedName)?.Expression;
            while (formula is ParenthesesExpression p) formula = p.Inner;
            return formula is FunctionExpression f && string.Equals(f.Name, "LAMBDA", StringComparison.OrdinalIgnoreCase);
        }

        private static IntelliSenseItems Start(IntelliSenseItems previous, string prefix)
        {
            var items = previous ?? new IntelliSenseItems();
            items.Clear();
            items.Prefix = prefix;
            items.IsFunctionArgumentOptions = false;
            return items;
        }

        private static bool Matches(string name, string prefix) => string.IsNullOrEmpty(prefix) || (name != null && name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The entries for <paramref name="prefix"/> on a sheet: the fields of <paramref name="value"/> when it is a rich
        /// value, else the functions, defined names (the workbook's and the sheet's) and tables asked for.
        /// <paramref name="previous"/> is filled again when given.
        /// </summary>
        public static IntelliSenseItems Create(Worksheet sheet, object value, string prefix, IntelliSenseItems previous, bool functions, bool names, bool tables)
        {
            var items = Start(previous, prefix);
            if (value is IRichValue rich)
            {
                for (int i = 0; i < rich.FieldCount; i++)
                {
                    string field = rich.GetFieldName(i);
                    if (Matches(field, prefix))
                        items.Add(new Entry(field, ItemType.Field, null, value));
                }
                return items;
            }
            var workbook = sheet?.Workbook;
            if (workbook == null)
                return items;
            if (functions)
                foreach (var f in workbook.FormulaEngine.FindFunctions(prefix))
                    items.Add(new Entry(f.Name, ItemType.Function, null, f));
            if (names)
            {
                var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var scope in new[] { sheet.Names, workbook.Names })
                    foreach (DefinedName n in scope)
                        if (n.Visible && Matches(n.Name, prefix) && seen.Add(n.Name))
                            items.Add(new Entry(n.Name, ItemType.DefinedName, n.Comment ?? n.RefersTo, n) { Worksheet = n.Worksheet });
            }
            if (tables)
                foreach (Worksheet s in workbook.Worksheets)
                    for (int i = 0; i < s.Tables.Count; i++)
                        if (Matches(s.Tables[i].Name, prefix))
                            items.Add(new Entry(s.Tables[i].Name, ItemType.Table, null, s.Tables[i]));
            return items;
        }

        /// <summary>The entries inside a structured reference to <paramref name="table"/>: its item selectors and columns matching <paramref name="prefix"/>.</summary>
        public static IntelliSenseItems Create(Table table, string prefix, IntelliSenseItems previous)
        {
            var items = Start(previous, prefix);
            if (table == null)
                return items;
            foreach (var selector in selectors)
                if (Matches(selector, prefix))
                    items.Add(new Entry(selector, ItemType.StructureReferenceSelector, null, table));
            foreach (var column in table.ColumnNames)
                if (Matches(column, prefix))
                    items.Add(new Entry(column, ItemType.Field, null, table));
            return items;
        }
    }
}
