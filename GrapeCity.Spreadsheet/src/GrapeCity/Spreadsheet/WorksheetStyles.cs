/*
 * Keeps a sheet's alternating row styles and alternating column styles as two lists of style
 * formats. A row or column picks its entry by its number modulo the list length. Callers resize a
 * list through its Count, which pads with empty formats or trims from the end. The indexer hands
 * out an editable view of one entry. ComposeRow and ComposeColumn lay that entry under a cell's
 * format. Each resize and each edit through a view asks the owning workbook, when there is one, to
 * invalidate.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The styles of one worksheet: its alternating row and column styles.</summary>
    public sealed class WorksheetStyles : IWorksheetStyles, IAlternatingRows, IAlternatingColumns
    {
        private readonly Worksheet sheet;
        private readonly List<StyleFormat> rows = new List<StyleFormat>();
        private readonly List<StyleFormat> columns = new List<StyleFormat>();

        internal WorksheetStyles(Worksheet sheet) { this.sheet = sheet; }

        public IAlternatingRows AlternatingRows => this;

        public IAlternatingColumns AlternatingColumns => this;

        int IAlternatingRows.Count
        {
            get => rows.Count;
            set => SetCount(rows, value);
        }

        IStyle IAlternatingRows.this[int index] => GetStyle(rows, index);

        int IAlternatingColumns.Count
        {
            get => columns.Count;
            set => SetCount(columns, value);
        }

        IStyle IAlternatingColumns.this[int index] => GetStyle(columns, index);

        /// <summary>
        /// Going from 3 to 1 removes the last two entries. Going from 1 to 3 appends two empty
        /// formats. The workbook is invalidated even when the count stays the same.
        /// </summary>
        private void SetCount(List<StyleFormat> list, int value)
        {
            if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
            while (list.Count > value) list.RemoveAt(list.Count - 1);
            while (list.Count < value) list.Add(StyleFormat.Empty);
            sheet.Workbook?.Invalidate();
        }

        private IStyle GetStyle(List<StyleFormat> list, int index)
        {
            if (index < 0 || index >= list.Count) throw new ArgumentOutOfRangeException(nameof(index));
            // The view keeps the list and the slot index rather than the format, so edits through
            // it land in the list.
            return new AlternatingRowStyle(this, list, index);
        }

        /// <summary>Puts the alternating style of <paramref name="row"/> under the parts <paramref name="format"/> has not set.</summary>
        internal void ComposeRow(int row, ref StyleFormat format)
        {
            if (rows.Count == 0 || row < 0) return;
            // The row cycles through the entries: with 2 entries, row 5 takes entry 1 and row 4
            // takes entry 0.
            format.Merge(rows[row % rows.Count], false);
        }

        /// <summary>Puts the alternating style of <paramref name="column"/> under the parts <paramref name="format"/> has not set.</summary>
        internal void ComposeColumn(int column, ref StyleFormat format)
        {
            if (columns.Count == 0 || column < 0) return;
            format.Merge(columns[column % columns.Count], false);
        }

        /// <summary>
        /// Serves the column list as well as the row list, since it only holds a list and a slot.
        /// </summary>
        private sealed class AlternatingRowStyle : StyleTarget, IStyle
        {
            private readonly WorksheetStyles owner;
            private readonly List<StyleFormat> list;
            private readonly int index;

            public AlternatingRowStyle(WorksheetStyles owner, List<StyleFormat> list, int index)
            {
                this.owner = owner;
                this.list = list;
                this.index = index;
            }

            public string Name => null;

            public bool BuiltIn => false;

            /// <summary>
            /// A slot past the end, after the list was shortened, reads as an empty format.
            /// </summary>
            internal override StyleFormat Read() => index < list.Count ? list[index] : StyleFormat.Empty;

            internal override void Modify(StyleModifier modifier)
            {
                // Edits to a slot that no longer exists are dropped without invalidating.
                if (index >= list.Count) return;
                var f = list[index];
                // The modifier changes a local copy of the entry, and the next line stores it back
                // into the same slot.
                modifier(ref f);
                list[index] = f;
                owner.sheet.Workbook?.Invalidate();
            }

            /// <summary>
            /// Each setter here goes through Modify, so every property change also invalidates the
            /// workbook.
            /// </summary>
            public bool Locked { get => Read().Protection.Locked; set => Modify((ref StyleFormat f) => f.Protection.Locked = value); }

            public bool FormulaHidden { get => Read().Protection.FormulaHidden; set => Modify((ref StyleFormat f) => f.Protection.FormulaHidden = value); }

            public string NumberFormat { get => Read().NumberFormat.FormatCode; set => Modify((ref StyleFormat f) => f.NumberFormat = new NumberFormat(value)); }

            public HorizontalAlignment HorizontalAlignment { get => Read().Alignment.HAlignment; set => Modify((ref StyleFormat f) => f.Alignment.HAlignment = value); }

            public VerticalAlignment VerticalAlignment { get => Read().Alignment.VAlignment; set => Modify((ref StyleFormat f) => f.Alignment.VAlignment = value); }

            public bool WrapText { get => Read().Alignment.WrapText; set => Modify((ref StyleFormat f) => f.Alignment.WrapText = value); }

            public int IndentLevel { get => Read().Alignment.Indent; set => Modify((ref StyleFormat f) => f.Alignment.Indent = value); }

            public IFont Font => new FontAccessor(this);

            /// <summary>
            /// The workbook may be null here when the sheet is not in one.
            /// </summary>
            public IInterior Interior => new InteriorAccessor(this, owner.sheet.Workbook);

            public IBorders Borders => new BorderAccessor(this);
        }
    }
}
