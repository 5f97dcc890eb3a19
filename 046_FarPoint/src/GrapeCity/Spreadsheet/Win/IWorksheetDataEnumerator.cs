using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>Walks cells of a sheet with contents, row by row: each step gives the cell, its value and its formula.</summary>
    public interface IWorksheetDataEnumerator
    {
        bool MoveNext();

        int RowIndex { get; }

        int ColumnIndex { get; }

        /// <summary>The value of the current cell.</summary>
        object Current { get; }

        /// <summary>The formula of the current cell, or null.</summary>
        Expression CurrentExpression { get; }

        /// <summary>Whether the current cell is part of an array formula.</summary>
        bool IsArrayFormula { get; }
    }
}
