using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// A table of a grid sheet: the worksheet table together with the grid's view of it (its style,
/// header and total rows and columns as the sheet view shows them). The grid's factory makes the
/// tables of its workbooks of this kind.
/// </summary>
internal sealed class TableHandle : GrapeCity.Spreadsheet.Win.SpreadTable
{
    private TableView tableView;

    internal TableHandle()
    {
    }

    internal TableHandle(string name, int row1, int column1, int row2, int column2, bool hasHeader, bool hasTotal)
        : base(name, row1, column1, row2, column2, hasHeader, hasTotal)
    {
    }

    /// <summary>The grid's view of the table (made for the sheet view of its sheet on first use).</summary>
    internal TableView TableView
    {
        get
        {
            if (tableView == null)
            {
                SpreadWorksheet2 sheet = Worksheet as SpreadWorksheet2;
                if (sheet != null && sheet.SheetView != null)
                    tableView = new TableView(sheet.SheetView, this);
            }
            return tableView;
        }
        set { tableView = value; }
    }

    /// <summary>Puts back the filter the table had before an export replaced it.</summary>
    internal void Export_RestoreAutoFilter(GrapeCity.Spreadsheet.AutoFilter filter)
    {
        AutoFilter = filter;
    }

    /// <summary>
    /// Sets the formula of the totals row cell of a column from a parsed expression (null clears it),
    /// written as the sheet writes the formula of that cell.
    /// </summary>
    internal bool SetTotalsRowExpression(int index, GrapeCity.CalcEngine.Expression expression)
    {
        GrapeCity.Spreadsheet.Worksheet sheet = Worksheet as GrapeCity.Spreadsheet.Worksheet;
        string formula = expression == null || sheet == null ? null : sheet.GetFormula(Location.Row2, Location.Column + index, expression, false);
        return SetTotalsRowFormula(index, formula == null ? null : formula.TrimStart('='));
    }

    /// <summary>The table as a range of the grid's table model.</summary>
    internal ITableRange TableRange
    {
        get { return TableView; }
    }
}
