using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A table style of a workbook: a format for each part of a table (header row, stripes, totals row...).</summary>
    public sealed class TableStyle : ITableStyle, ITableStyleElements
    {
        private readonly Dictionary<TableStyleElementType, TableStyleElement> elements = new Dictionary<TableStyleElementType, TableStyleElement>();

        public TableStyle(string name, bool isPivotStyle, bool isTableStyle)
        {
            Name = name;
            IsPivotStyle = isPivotStyle;
            IsTableStyle = isTableStyle;
        }

        public string Name { get; internal set; }

        public bool IsPivotStyle { get; }

        public bool IsTableStyle { get; }

        /// <summary>True for the styles every workbook has (they can't be deleted or changed).</summary>
        public bool IsBuiltIn { get; internal set; }

        /// <summary>The styles holding this one, or null.</summary>
        internal TableStyles Owner { get; set; }

        public ITableStyleElements TableStyleElements => this;

        /// <summary>The part of the style for <paramref name="type"/> (made empty on first use).</summary>
        public TableStyleElement this[TableStyleElementType type]
        {
            get
            {
                if (!elements.TryGetValue(type, out var e))
                    elements[type] = e = new TableStyleElement(type);
                return e;
            }
        }

        /// <summary>True when the style formats <paramref name="type"/>.</summary>
        public bool IsDefined(TableStyleElementType type) => elements.TryGetValue(type, out var e) && !e.IsEmpty();

        /// <summary>Removes the style from its workbook (not a built-in one); tables using it fall back to none.</summary>
        public void Delete()
        {
            if (IsBuiltIn) throw new InvalidOperationException("A built-in table style can't be deleted.");
            Owner?.Remove(this);
        }

        /// <summary>A copy of the style named <paramref name="newName"/>, added to the same workbook.</summary>
        public TableStyle Duplicate(string newName)
        {
            var copy = new TableStyle(newName, IsPivotStyle, IsTableStyle);
            foreach (var kv in elements) copy.elements[kv.Key] = kv.Value.Clone();
            Owner?.Add(copy);
            return copy;
        }

        public override string ToString() => Name;
    }
}
