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

            public ItemType Type { get; }

            public string Description { get; }

            /// <summary>The function, defined name, table or field value the entry names.</summary>
            public object Value { get; }

            public override string ToString() => Name;
        }

        private static readonly string[] selectors = { "#All", "#Data", "#Headers", "#Totals", "#This Row" };

        /// <summary>The text the entries were chosen for.</summary>
        public string Prefix { get; private set; }

        private static IntelliSenseItems Start(IntelliSenseItems previous, string prefix)
        {
            var items = previous ?? new IntelliSenseItems();
            items.Clear();
            items.Prefix = prefix;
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
                            items.Add(new Entry(n.Name, ItemType.DefinedName, n.Comment ?? n.RefersTo, n));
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
