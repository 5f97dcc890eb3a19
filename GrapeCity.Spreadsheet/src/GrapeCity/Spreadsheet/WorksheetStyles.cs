using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The styles of one worksheet: its alternating row styles.</summary>
    public sealed class WorksheetStyles : IWorksheetStyles, IAlternatingRows
    {
        private readonly Worksheet sheet;
        private readonly List<StyleFormat> rows = new List<StyleFormat>();

        internal WorksheetStyles(Worksheet sheet) { this.sheet = sheet; }

        public IAlternatingRows AlternatingRows => this;

        int IAlternatingRows.Count
        {
            get => rows.Count;
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
                while (rows.Count > value) rows.RemoveAt(rows.Count - 1);
                while (rows.Count < value) rows.Add(StyleFormat.Empty);
                sheet.Workbook?.Invalidate();
            }
        }

        IStyle IAlternatingRows.this[int index]
        {
            get
            {
                if (index < 0 || index >= rows.Count) throw new ArgumentOutOfRangeException(nameof(index));
                return new AlternatingRowStyle(this, index);
            }
        }

        /// <summary>Puts the alternating style of <paramref name="row"/> under the parts <paramref name="format"/> has not set.</summary>
        internal void ComposeRow(int row, ref StyleFormat format)
        {
            if (rows.Count == 0 || row < 0) return;
            format.Merge(rows[row % rows.Count], false);
        }

        private sealed class AlternatingRowStyle : StyleTarget, IStyle
        {
            private readonly WorksheetStyles owner;
            private readonly int index;

            public AlternatingRowStyle(WorksheetStyles owner, int index)
            {
                this.owner = owner;
                this.index = index;
            }

            public string Name => null;

            public bool BuiltIn => false;

            internal override StyleFormat Read() => index < owner.rows.Count ? owner.rows[index] : StyleFormat.Empty;

            internal override void Modify(StyleModifier modifier)
            {
                if (index >= owner.rows.Count) return;
                var f = owner.rows[index];
                modifier(ref f);
                owner.rows[index] = f;
                owner.sheet.Workbook?.Invalidate();
            }

            public bool Locked { get => Read().Protection.Locked; set => Modify((ref StyleFormat f) => f.Protection.Locked = value); }

            public bool FormulaHidden { get => Read().Protection.FormulaHidden; set => Modify((ref StyleFormat f) => f.Protection.FormulaHidden = value); }

            public string NumberFormat { get => Read().NumberFormat.FormatCode; set => Modify((ref StyleFormat f) => f.NumberFormat = new NumberFormat(value)); }

            public HorizontalAlignment HorizontalAlignment { get => Read().Alignment.HAlignment; set => Modify((ref StyleFormat f) => f.Alignment.HAlignment = value); }

            public VerticalAlignment VerticalAlignment { get => Read().Alignment.VAlignment; set => Modify((ref StyleFormat f) => f.Alignment.VAlignment = value); }

            public bool WrapText { get => Read().Alignment.WrapText; set => Modify((ref StyleFormat f) => f.Alignment.WrapText = value); }

            public int IndentLevel { get => Read().Alignment.Indent; set => Modify((ref StyleFormat f) => f.Alignment.Indent = value); }

            public IFont Font => new FontAccessor(this);

            public IInterior Interior => new InteriorAccessor(this, owner.sheet.Workbook);

            public IBorders Borders => new BorderAccessor(this);
        }
    }
}
