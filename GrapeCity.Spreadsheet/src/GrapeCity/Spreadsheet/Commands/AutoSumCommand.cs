using System.Collections.Generic;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// AutoSum over the selection: a single cell gets the function over the numbers right above it (or, with none
    /// there, right left of it); a block gets the function of each of its columns in its last row when that row is
    /// empty, else in the row under it. The cells written become the selection. Undo puts the cells back.
    /// </summary>
    public class AutoSumCommand : Command
    {
        private readonly BuiltinFunction function;
        private readonly bool selectResult;
        private readonly List<Reference> selections = new List<Reference>();
        private CellsSnapshot before;

        private AutoSumCommand(Worksheet worksheet, BuiltinFunction function, bool selectResult)
            : base(worksheet)
        {
            this.function = function;
            this.selectResult = selectResult;
            for (int i = 0; i < worksheet.View.SelectionCount; i++) selections.Add(worksheet.View.GetSelection(i));
        }

        /// <summary>AutoSum of <paramref name="function"/> (SUM, AVERAGE, COUNT, MAX, MIN...) over the sheet's selection.</summary>
        public static AutoSumCommand Create(IWorksheet worksheet, BuiltinFunction function, bool selectResult) => new AutoSumCommand((Worksheet)worksheet, function, selectResult);

        /// <summary>The blocks selected when the command was made.</summary>
        public int SelectionCount => selections.Count;

        public Reference this[int index] => selections[index];

        public override void SaveUndoState()
        {
            var blocks = new List<Reference>();
            foreach (var s in selections)
                blocks.Add(new Reference(s.Row, s.Column, System.Math.Min(Worksheet.RowCount - 1, s.Row2 + 1), s.Column2));
            before = new CellsSnapshot(Worksheet, blocks);
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var written = new List<Reference>();
            foreach (var s in selections)
            {
                if (s.RowCount == 1 && s.ColumnCount == 1) SumInto(s.Row, s.Column, written);
                else SumColumns(s, written);
            }
            result.Worksheet = Worksheet;
            if (selectResult && written.Count > 0) result.SetSelection(written.ToArray());
            result.ActionCategory = UI.ActionCategory.Value;
        }

        private string Name => function.ToString().ToUpperInvariant();

        private bool IsNumber(int row, int column) => Worksheet.GetValue(row, column) is double;

        /// <summary>One cell: the function over the numbers right above it, else right left of it.</summary>
        private void SumInto(int row, int column, List<Reference> written)
        {
            int top = row;
            while (top > 0 && IsNumber(top - 1, column)) top--;
            if (top < row)
            {
                Write(row, column, new Reference(top, column, row - 1, column), written);
                return;
            }
            int left = column;
            while (left > 0 && IsNumber(row, left - 1)) left--;
            if (left < column) Write(row, column, new Reference(row, left, row, column - 1), written);
        }

        /// <summary>A block: each column summed into the block's empty last row, or into the row under the block.</summary>
        private void SumColumns(Reference block, List<Reference> written)
        {
            bool lastRowEmpty = true;
            for (int c = block.Column; c <= block.Column2 && lastRowEmpty; c++)
                if (Worksheet.GetValue(block.Row2, c) != null || Worksheet.GetFormula(block.Row2, c) != null) lastRowEmpty = false;
            int target = lastRowEmpty ? block.Row2 : block.Row2 + 1;
            int last = target - 1;
            if (target >= Worksheet.RowCount || last < block.Row) return;
            for (int c = block.Column; c <= block.Column2; c++)
                Write(target, c, new Reference(block.Row, c, last, c), written);
        }

        private void Write(int row, int column, Reference range, List<Reference> written)
        {
            string address = Address(range.Row, range.Column) + (range.RowCount == 1 && range.ColumnCount == 1 ? string.Empty : ":" + Address(range.Row2, range.Column2));
            Worksheet.SetFormula(row, column, "=" + Name + "(" + address + ")");
            written.Add(new Reference(row, column));
        }

        private static string Address(int row, int column)
        {
            string letters = string.Empty;
            for (int c = column + 1; c > 0; c = (c - 1) / 26) letters = (char)('A' + (c - 1) % 26) + letters;
            return letters + (row + 1).ToString(CultureInfo.InvariantCulture);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (before == null) return CommandResult.Failed;
            before.Restore();
            return CommandResult.Succeed;
        }
    }
}
