using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// A block of cells as the earlier grid puts it on the clipboard: its size and, per stored cell, the value, the
    /// formula (R1C1, so that it moves with the paste) and the style, as the copy's options asked. Kept as a stream.
    /// </summary>
    [Serializable]
    internal sealed class LegacyClipboardData
    {
        [Serializable]
        internal struct Cell
        {
            public int Row, Column;
            public object Value;
            public string Formula;
            public StyleFormat Style;
            public bool HasStyle;
        }

        public int RowCount, ColumnCount;
        public ManipulationOptions Options;
        public List<Cell> Cells = new List<Cell>();

        /// <summary>The cells of a block of <paramref name="sheet"/>, with the parts <paramref name="options"/> names.</summary>
        public static LegacyClipboardData Take(Worksheet sheet, Reference block, ManipulationOptions options)
        {
            var data = new LegacyClipboardData { RowCount = block.RowCount, ColumnCount = block.ColumnCount, Options = options };
            bool values = ManipulationParts.Values(options), formulas = ManipulationParts.Formulas(options), styles = ManipulationParts.Styles(options);
            foreach (var kv in sheet.CellsIn(block.Row, block.Column, block.RowCount, block.ColumnCount))
            {
                var d = kv.Value;
                var cell = new Cell { Row = kv.Key.r - block.Row, Column = kv.Key.c - block.Column };
                if (formulas && d.Formula != null) cell.Formula = sheet.GetFormula(kv.Key.r, kv.Key.c, d.Formula, false);
                else if (values) cell.Value = Storable(d.Value);
                if (styles && d.HasStyle) { cell.Style = d.Style; cell.HasStyle = true; }
                if (cell.Formula != null || cell.Value != null || cell.HasStyle) data.Cells.Add(cell);
            }
            return data;
        }

        /// <summary>A value the stream can hold: numbers, text, logicals, errors and dates as they are, anything else as its text.</summary>
        private static object Storable(object value)
        {
            if (value == null || value is double || value is string || value is bool || value is CalcError || value is DateTime || value is TimeSpan) return value;
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the cells into <paramref name="sheet"/> from (row, column), repeated over the block up to (row2, column2)
        /// when it is a whole multiple of the copied size; only the parts both the copy and <paramref name="options"/> hold.
        /// </summary>
        public void Put(Worksheet sheet, int row, int column, int row2, int column2, ManipulationOptions options)
        {
            int rowsTimes = Math.Max(1, RowCount > 0 && row2 >= row && (row2 - row + 1) % RowCount == 0 ? (row2 - row + 1) / RowCount : 1);
            int columnsTimes = Math.Max(1, ColumnCount > 0 && column2 >= column && (column2 - column + 1) % ColumnCount == 0 ? (column2 - column + 1) / ColumnCount : 1);
            bool values = ManipulationParts.Values(options), formulas = ManipulationParts.Formulas(options), styles = ManipulationParts.Styles(options);
            for (int i = 0; i < rowsTimes; i++)
                for (int j = 0; j < columnsTimes; j++)
                {
                    int top = row + i * RowCount, left = column + j * ColumnCount;
                    if (top + RowCount > sheet.RowCount || left + ColumnCount > sheet.ColumnCount) continue;
                    if (values || formulas) sheet.Clear(top, left, RowCount, ColumnCount, ManipulationOptions.Data);
                    if (styles) sheet.Clear(top, left, RowCount, ColumnCount, ManipulationOptions.Styles);
                    foreach (var c in Cells)
                    {
                        int r = top + c.Row, col = left + c.Column;
                        if (c.Formula != null && formulas)
                        {
                            var expression = sheet.ParseFormula(c.Formula, r, col, false, false);
                            if (expression != null) sheet.SetExpression(r, col, expression);
                        }
                        else if (c.Value != null && values) sheet.SetValue(r, col, c.Value);
                        if (c.HasStyle && styles) sheet.SetStyleFormat(r, col, 1, 1, c.Style);
                    }
                }
        }

        public MemoryStream ToStream()
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, this);
            stream.Position = 0;
            return stream;
        }

        /// <summary>The block a stream holds, or null when it holds none.</summary>
        public static LegacyClipboardData FromStream(Stream stream)
        {
            if (stream == null) return null;
            if (stream.CanSeek) stream.Position = 0;
            try
            {
                return new BinaryFormatter().Deserialize(stream) as LegacyClipboardData;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                return null;
            }
        }
    }
}
