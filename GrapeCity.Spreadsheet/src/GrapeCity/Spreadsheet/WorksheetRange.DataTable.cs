/*
 * Fills a what-if table. The range's first row and first column hold input values. For each
 * interior cell, the code writes the matching values into one or two input cells and reads the
 * formula that drives the table. The results go into an array and are written into the interior
 * block only after the input cells have been put back.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    internal sealed partial class WorksheetRange
    {
        public void DataTable(string rowInput, string columnInput) => DataTable(ParseInput(rowInput), ParseInput(columnInput));

        private CellReference ParseInput(string text)
        {
            var reference = default(RangeReference);
            // The text is read as an A1 reference relative to A1. Blank or unparsable text gives
            // an empty input, and a block address keeps only its top-left cell.
            if (string.IsNullOrWhiteSpace(text) || !FormulaEngine.TryParseA1Reference(text.Trim(), 0, 0, ref reference))
                return CellReference.Empty;
            return new CellReference(reference.Row, reference.Column);
        }

        public void DataTable(CellReference rowInput, CellReference columnInput)
        {
            // A table needs a header row, a header column and at least one result cell. So a range
            // with fewer than two rows or columns, or with no input at all, leaves the sheet
            // unchanged.
            if (RowCount < 2 || ColumnCount < 2 || (rowInput.IsEmpty() && columnInput.IsEmpty())) return;
            int r0 = Row, c0 = Column, r1 = Row + RowCount - 1, c1 = Column + ColumnCount - 1;
            // The header row and column are left out of the size. A 4 by 3 range gives a 3 by 2
            // array, and cell (r, c) goes to [r - r0 - 1, c - c0 - 1].
            var results = new object[RowCount - 1, ColumnCount - 1];
            // Both inputs are saved before either is overwritten, so the finally block can restore
            // them even when an evaluation throws.
            var rowSaved = Save(rowInput);
            var columnSaved = Save(columnInput);
            try
            {
                for (int r = r0 + 1; r <= r1; r++)
                    for (int c = c0 + 1; c <= c1; c++)
                    {
                        int formulaRow, formulaColumn;
                        if (!rowInput.IsEmpty() && !columnInput.IsEmpty())
                        {
                            // Two inputs: the row input takes the value over the column, the column input the value left of the row.
                            sheet.SetValue(rowInput.Row, rowInput.Column, sheet.GetValue(r0, c));
                            sheet.SetValue(columnInput.Row, columnInput.Column, sheet.GetValue(r, c0));
                            formulaRow = r0;
                            formulaColumn = c0;
                        }
                        else if (!columnInput.IsEmpty())
                        {
                            // Values down the first column; a formula heads each column.
                            sheet.SetValue(columnInput.Row, columnInput.Column, sheet.GetValue(r, c0));
                            formulaRow = r0;
                            formulaColumn = c;
                        }
                        else
                        {
                            // Values along the first row; a formula starts each row.
                            sheet.SetValue(rowInput.Row, rowInput.Column, sheet.GetValue(r0, c));
                            formulaRow = r;
                            formulaColumn = c0;
                        }
                        // Each SetValue above changes the workbook, so this read computes the
                        // formula again with the new inputs.
                        results[r - r0 - 1, c - c0 - 1] = sheet.GetValue(formulaRow, formulaColumn);
                    }
            }
            finally
            {
                Restore(columnInput, columnSaved);
                Restore(rowInput, rowSaved);
            }
            // An object[,] fills the block starting at the first interior cell.
            sheet.SetValue(r0 + 1, c0 + 1, results);
        }

        // What an input cell holds: its formula text or its value.
        private object Save(CellReference input)
        {
            if (input.IsEmpty()) return null;
            return sheet.HasFormula(input.Row, input.Column) ? (object)new FormulaText(sheet.GetFormula(input.Row, input.Column)) : sheet.GetValue(input.Row, input.Column);
        }

        private void Restore(CellReference input, object saved)
        {
            if (input.IsEmpty()) return;
            if (saved is FormulaText f) sheet.SetFormula(input.Row, input.Column, f.Text);
            else sheet.SetValue(input.Row, input.Column, saved);
        }

        /// <summary>
        /// Wraps saved formula text so that Restore can tell it apart from a string value that only
        /// looks like a formula.
        /// </summary>
        private sealed class FormulaText
        {
            public FormulaText(string text) { Text = text; }

            public string Text { get; }
        }
    }
}
