using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Sheet sizes set with notice, hyperlinks of cells and what a click on them does, and text to columns.</summary>
    public partial class Worksheet
    {
        private Dictionary<long, Hyperlink> hyperlinks;

        /// <summary>Sets the number of rows; <paramref name="notify"/> tells the UI the layout changed.</summary>
        public void SetRowCount(int count, bool notify = true)
        {
            if (count < 0) throw new ArgumentOutOfRangeException(nameof(count));
            if (RowCount == count) return;
            RowCount = count;
            Changed();
            if (notify) WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, ActionCategory.Layout);
        }

        /// <summary>Sets the number of columns; <paramref name="notify"/> tells the UI the layout changed.</summary>
        public void SetColumnCount(int count, bool notify = true)
        {
            if (count < 0) throw new ArgumentOutOfRangeException(nameof(count));
            if (ColumnCount == count) return;
            ColumnCount = count;
            Changed();
            if (notify) WorkbookSet?.UIManager?.NotifyInvalidate(Workbook, ActionCategory.Layout);
        }

        #region hyperlinks

        /// <summary>The hyperlink of a cell, or null.</summary>
        public Hyperlink GetHyperlink(int row, int column)
            => hyperlinks != null && hyperlinks.TryGetValue(Key(row, column), out var h) ? h : null;

        /// <summary>Gives a cell a hyperlink (null removes it).</summary>
        public void SetHyperlink(int row, int column, Hyperlink hyperlink)
        {
            if (hyperlink == null) { hyperlinks?.Remove(Key(row, column)); return; }
            (hyperlinks ?? (hyperlinks = new Dictionary<long, Hyperlink>()))[Key(row, column)] = hyperlink;
        }

        /// <summary>The hyperlinks of the cells of a block.</summary>
        internal List<KeyValuePair<Reference, Hyperlink>> HyperlinksIn(Reference block)
        {
            var list = new List<KeyValuePair<Reference, Hyperlink>>();
            if (hyperlinks == null) return list;
            foreach (var kv in hyperlinks)
            {
                int r = (int)(kv.Key >> 20), c = (int)(kv.Key & 0xFFFFF);
                if (block.Contains(r, c)) list.Add(new KeyValuePair<Reference, Hyperlink>(new Reference(r, c), kv.Value));
            }
            return list;
        }

        /// <summary>Raised when a hyperlink of the sheet is to be followed; set Handled to stop the sheet following a place in the workbook.</summary>
        public event EventHandler<HyperlinkFollowingEventArgs> HyperlinkFollowing;

        /// <summary>
        /// A cell was clicked: a hyperlink on it is followed. A place in the workbook ("#Sheet2!B3" or a defined name) is
        /// made active; any other address is handed to <see cref="HyperlinkFollowing"/> (the host opens it).
        /// </summary>
        public void OnCellClick(int row, int column)
        {
            var link = GetHyperlink(row, column);
            if (link == null) return;
            var e = new HyperlinkFollowingEventArgs(link, row, column);
            HyperlinkFollowing?.Invoke(this, e);
            if (e.Handled || !string.IsNullOrEmpty(link.Address) || string.IsNullOrEmpty(link.SubAddress)) return;
            FollowSubAddress(link.SubAddress);
        }

        private void FollowSubAddress(string place)
        {
            var target = this;
            string cell = place;
            int bang = place.LastIndexOf('!');
            if (bang > 0)
            {
                string sheetName = place.Substring(0, bang).Trim('\'');
                target = Workbook?.FindSheet(sheetName);
                cell = place.Substring(bang + 1);
                if (target == null) return;
            }
            var reference = new GrapeCity.CalcEngine.RangeReference();
            if (!GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(cell.Replace("$", string.Empty), 0, 0, ref reference))
            {
                var name = Names[cell] ?? Workbook.Names[cell];
                if (name?.RefersTo == null) return;
                FollowSubAddress(name.RefersTo.TrimStart('='));
                return;
            }
            if (Workbook.ActiveSheet != target) Workbook.ActiveSheet = target;
            target.View.AddSelection(reference.Row, reference.Column, reference.Row2, reference.Column2, false, true);
            target.View.SetActiveCell(reference.Row, reference.Column, true, false);
        }

        #endregion

        #region text to columns

        /// <summary>
        /// The number of columns splitting the texts of (row, column) with <paramref name="rowCount"/> rows would make
        /// (the fields of the first column of the block; skipped fields left out).
        /// </summary>
        public int GetTextToColumnsCount(int row, int column, int rowCount, int columnCount, TextParsingType parsingType,
                                         Tuple<int, ColumnDataType>[] fieldInfo, bool consecutiveDelimiter, bool tab, bool semicolon,
                                         bool comma, bool space, bool other, char otherChar, TextQualifier textQualifier)
        {
            var splitter = new TextToColumnsSplitter(parsingType, textQualifier, consecutiveDelimiter, tab, semicolon, comma, space, other, otherChar, fieldInfo);
            var texts = new List<string>();
            for (int r = row; r < row + rowCount; r++) texts.Add(GetText(r, column));
            return splitter.CountColumns(texts);
        }

        /// <summary>
        /// Splits the texts of the first column of a block into columns starting at (destinationRow, destinationColumn)
        /// (-1: the block's own first cell): each field read as its column's type, skipped fields left out.
        /// </summary>
        public void TextToColumns(int row, int column, int rowCount, int destinationRow, int destinationColumn, TextParsingType parsingType,
                                  TextQualifier textQualifier, bool consecutiveDelimiter, bool tab, bool semicolon, bool comma, bool space,
                                  bool other, char otherChar, Tuple<int, ColumnDataType>[] fieldInfo, char decimalSeparator,
                                  char thousandsSeparator, bool trailingMinusNumbers)
        {
            var splitter = new TextToColumnsSplitter(parsingType, textQualifier, consecutiveDelimiter, tab, semicolon, comma, space, other, otherChar, fieldInfo);
            int toRow = destinationRow < 0 ? row : destinationRow, toColumn = destinationColumn < 0 ? column : destinationColumn;
            var texts = new List<string>();
            for (int r = row; r < row + rowCount; r++) texts.Add(GetText(r, column));
            for (int i = 0; i < texts.Count; i++)
            {
                if (texts[i] == null) continue;
                var fields = splitter.Split(texts[i]);
                int c = toColumn;
                for (int f = 0; f < fields.Count; f++)
                {
                    var type = splitter.TypeOf(f);
                    if (type == ColumnDataType.Skip) continue;
                    if (c >= ColumnCount) break;
                    SetValue(toRow + i, c, splitter.Convert(this, toRow + i, c, fields[f], type, decimalSeparator, thousandsSeparator, trailingMinusNumbers));
                    c++;
                }
            }
            WorkbookSet?.UIManager?.NotifyDataChanged(this, toRow, toColumn, toRow + rowCount - 1, ColumnCount - 1, ActionCategory.Value);
        }

        #endregion
    }

    /// <summary>A hyperlink of a cell about to be followed.</summary>
    public sealed class HyperlinkFollowingEventArgs : EventArgs
    {
        public HyperlinkFollowingEventArgs(Hyperlink hyperlink, int row, int column)
        {
            Hyperlink = hyperlink;
            Row = row;
            Column = column;
        }

        public Hyperlink Hyperlink { get; }

        public int Row { get; }

        public int Column { get; }

        /// <summary>Set by a handler that followed the link itself.</summary>
        public bool Handled { get; set; }
    }
}
