using System.Collections;
using System.Collections.Generic;
using System.IO;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;

/// <summary>
/// The shared formulas of a binary workbook being read: the ranges they cover with their parsed
/// expression and extra bytes, and the cells that referred to a shared formula before it was read
/// (a cell's formula can come ahead of the record that holds it).
/// </summary>
internal class CalcContext
{
    private readonly List<SharedFormula> ranges = new List<SharedFormula>();
    private readonly List<int[]> pendingCells = new List<int[]>();
    private readonly RalraNo spread;
    private readonly SheetView sheetView;

    public CalcContext(RalraNo spread)
    {
        this.spread = spread;
    }

    public CalcContext(SheetView sheetView)
    {
        this.sheetView = sheetView;
    }

    /// <summary>
    /// Keeps a shared formula and resolves the first waiting cell inside its range: the formula is
    /// parsed at that cell (relative references from there) and its warnings kept. Always true.
    /// </summary>
    public bool SetSharedFormula(int sheet, int firstRow, int lastRow, int dependentRow, short firstColumn, short lastColumn, short dependentColumn, byte[] formula, byte[] extra,
        ArrayList sheetNames, ArrayList names, ArrayList externalSheets, ExcelWarningList warnings, List<object> formulaObjects)
    {
        this.ranges.Add(new SharedFormula(sheet, firstRow, lastRow, firstColumn, lastColumn, formula, extra));
        for (int i = 0; i < this.pendingCells.Count; i++)
        {
            int[] cell = this.pendingCells[i];
            if (cell[1] >= firstRow && cell[1] <= lastRow && cell[2] >= firstColumn && cell[2] <= lastColumn)
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(formula)))
                {
                    SheetView cellSheet = this.spread != null ? this.spread.Sheets[cell[0]] : this.sheetView;
                    FormulaParser parser = new FormulaParser(reader, null, cell[0], cell[1], cell[2], cellSheet.ReferenceStyle != FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    CalcError error = null;
                    parser.ParseExpression(sheetNames, names, this, externalSheets, false, ref error, formulaObjects);
                    if (warnings != null)
                    {
                        warnings.AddWarnings(parser.Warnings);
                    }
                }
                this.pendingCells.RemoveAt(i);
                break;
            }
        }
        return true;
    }

    /// <summary>The shared formula that starts at the cell (its expression and extra bytes, as stored); false for none.</summary>
    public bool TryGetFormulaAt(int row, int column, ref byte[] formula, ref byte[] extra)
    {
        foreach (SharedFormula range in this.ranges)
        {
            if (range.FirstRow == row && range.FirstColumn == column)
            {
                formula = range.Formula;
                extra = range.Extra;
                return true;
            }
        }
        return false;
    }

    /// <summary>A cell whose shared formula has not been read yet.</summary>
    public void AddPendingCell(int sheet, int row, int column)
    {
        this.pendingCells.Add(new int[] { sheet, row, column });
    }

    /// <summary>Forgets the shared formulas and waiting cells (at the start of a sheet).</summary>
    public void Reset()
    {
        this.ranges.Clear();
        this.pendingCells.Clear();
    }

    /// <summary>The shared formula whose range covers the cell; nothing when none does.</summary>
    public void Get(int row, int column, ref byte[] formula, ref byte[] extra)
    {
        foreach (SharedFormula range in this.ranges)
        {
            if (range.Contains(row, column))
            {
                formula = range.Formula;
                extra = range.Extra;
                return;
            }
        }
    }

    /// <summary>The shared formula kept as the index-th when it covers the cell of that sheet, else the one of that sheet that does.</summary>
    public void GetSync(int sheet, int row, int column, int index, ref byte[] formula, ref byte[] extra)
    {
        SharedFormula found = index >= 0 && index < this.ranges.Count && this.ranges[index].Sheet == sheet && this.ranges[index].Contains(row, column) ? this.ranges[index] : null;
        for (int i = 0; found == null && i < this.ranges.Count; i++)
        {
            if (this.ranges[i].Sheet == sheet && this.ranges[i].Contains(row, column))
            {
                found = this.ranges[i];
            }
        }
        if (found != null)
        {
            formula = found.Formula;
            extra = found.Extra;
        }
    }

    private sealed class SharedFormula
    {
        internal readonly int Sheet, FirstRow, LastRow, FirstColumn, LastColumn;
        internal readonly byte[] Formula, Extra;

        internal SharedFormula(int sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, byte[] formula, byte[] extra)
        {
            Sheet = sheet;
            FirstRow = firstRow;
            LastRow = lastRow;
            FirstColumn = firstColumn;
            LastColumn = lastColumn;
            Formula = formula;
            Extra = extra;
        }

        internal bool Contains(int row, int column)
        {
            return row >= FirstRow && row <= LastRow && column >= FirstColumn && column <= LastColumn;
        }
    }
}
