namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The host parts of a worksheet: the data a host keeps with styles, the number format's host data, the formulas
    /// kept live over blocks, and the outline settings.
    /// </summary>
    public partial class Worksheet : IOutline
    {
        private readonly System.Collections.Generic.List<ExpressionView> expressionViews = new System.Collections.Generic.List<ExpressionView>();

        /// <summary>Keeps a formula live over a block (written for its first cell, A1 text when <paramref name="a1"/>, else R1C1); null when it does not parse.</summary>
        public ExpressionView CreateExpressionView(int row, int column, int row2, int column2, string formula, bool a1)
        {
            if (string.IsNullOrEmpty(formula)) return null;
            var expression = ParseFormula(formula.StartsWith("=", System.StringComparison.Ordinal) ? formula : "=" + formula, row, column, a1, false);
            if (expression == null) return null;
            var view = new ExpressionView(this, new Reference(row, column, row2, column2), expression);
            expressionViews.Add(view);
            return view;
        }

        internal void RemoveExpressionView(ExpressionView view) => expressionViews.Remove(view);

        /// <summary>Rewrites the live formulas after rows or columns of <paramref name="target"/> moved (the views of this sheet move too).</summary>
        internal void AdjustExpressionViews(Worksheet target, bool rows, int index, int count, bool delete)
        {
            foreach (var view in expressionViews)
            {
                var b = view.Range;
                int newRow = b.Row, newColumn = b.Column;
                if (this == target)
                {
                    int p = rows ? b.Row : b.Column;
                    if (delete) { if (p >= index + count) p -= count; }
                    else if (p >= index) p += count;
                    if (rows) newRow = p; else newColumn = p;
                }
                view.Expression = ReferenceAdjuster.Adjust(view.Expression, this, target, b.Row, b.Column, newRow, newColumn, rows, index, count, delete);
                view.Range = new Reference(newRow, newColumn, newRow + b.RowCount - 1, newColumn + b.ColumnCount - 1);
            }
        }

        /// <summary>Where the summary row of a row group sits.</summary>
        public SummaryRow SummaryRow
        {
            get => LayoutManager.RowOutline.SummaryAfter ? SummaryRow.Below : SummaryRow.Above;
            set => LayoutManager.RowOutline.SummaryAfter = value == SummaryRow.Below;
        }

        /// <summary>Where the summary column of a column group sits.</summary>
        public SummaryColumn SummaryColumn
        {
            get => LayoutManager.ColumnOutline.SummaryAfter ? SummaryColumn.Right : SummaryColumn.Left;
            set => LayoutManager.ColumnOutline.SummaryAfter = value == SummaryColumn.Right;
        }
        /// <summary>
        /// Runs <paramref name="modifier"/> over the host data of the styles of a block (row -1: whole columns,
        /// column -1: whole rows, both: the whole sheet).
        /// </summary>
        public void ApplyStyleExtend(int row, int column, int row2, int column2, StyleExtendDataModifier modifier)
        {
            if (modifier == null) return;
            ModifyBlockStyle(row, column, row2, column2, (ref StyleFormat f) => f.Extended = modifier.Apply(f.Extended));
        }

        /// <summary>Runs <paramref name="modifier"/> over the number formats of the styles of a block (-1 as in <see cref="ApplyStyleExtend"/>).</summary>
        public void ApplyStyleFormatter(int row, int column, int row2, int column2, NumberFormatExtendDataModifier modifier)
        {
            if (modifier == null) return;
            ModifyBlockStyle(row, column, row2, column2, (ref StyleFormat f) =>
            {
                var format = modifier.Apply(f.NumberFormat);
                f.NumberFormat = format != null && format.IsEmpty() ? null : format;
            });
        }

        private void ModifyBlockStyle(int row, int column, int row2, int column2, StyleModifier modifier)
        {
            if (row < 0) { row = 0; row2 = RowCount - 1; }
            if (column < 0) { column = 0; column2 = ColumnCount - 1; }
            ModifyStyle(row, column, row2 - row + 1, column2 - column + 1, modifier);
        }
    }
}
