/*
 * Wraps a GrapeCity engine expression and its worksheet as a FarPoint Expression. This lets
 * FarPoint-side code carry it and still query its names, references and shape through
 * ExpressionUtils.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

internal class SheetExpression : FarPoint.CalcEngine.Expression
{
    private GrapeCity.CalcEngine.Expression _expr;

    private Worksheet _sheet;

    /// <summary>
    /// Both arguments are required, so every instance always has an inner expression and a sheet.
    /// </summary>
    public SheetExpression(GrapeCity.CalcEngine.Expression expression, Worksheet worksheet)
    {
        if (expression == null)
        {
            throw new ArgumentNullException("expression");
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }
        _expr = expression;
        _sheet = worksheet;
    }

    public bool TryGetName(out string name)
    {
        return GrapeCity.Spreadsheet.Win.ExpressionUtils.IsNameExpression(_expr, out name);
    }

    public bool HasExternName() => GrapeCity.Spreadsheet.Win.ExpressionUtils.ExprHasExternName(_expr);

    public bool IsSingleReference() => GrapeCity.Spreadsheet.Win.ExpressionUtils.IsSingReference(_expr, true);

    public bool IsDirectReference(bool includeLogical)
    {
        return GrapeCity.Spreadsheet.Win.ExpressionUtils.IsDirectReferenceExpression(_expr, includeLogical);
    }

    /// <summary>
    /// Converts each reference to absolute coordinates relative to row and column, then appends it
    /// to the caller's list. Nothing is appended when the helper reports failure.
    /// </summary>
    public bool GetRangeReferences(SpreadWorksheet2 evaluator, int row, int column, List<CellRange> reference, out GrapeCity.CalcEngine.IReferenceSource rsource, bool forPrecedents)
    {
        List<GrapeCity.CalcEngine.RangeReference> references = new List<GrapeCity.CalcEngine.RangeReference>();
        if (GrapeCity.Spreadsheet.Win.ExpressionUtils.GetRangeReferenceExpression(_expr, evaluator, references, out rsource, forPrecedents))
        {
            foreach (var it in references)
            {
                var cr = new CellRange(it.ToAbsolute(row, column));
                reference.Add(cr);
            }
            return true;
        }
        return false;
    }

    public GrapeCity.CalcEngine.Expression InnerExpression
    {
        get
        {
            return _expr;
        }
    }

    public Worksheet Worksheet
    {
        get
        {
            return _sheet;
        }
    }
}
