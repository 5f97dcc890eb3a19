/// <summary>
/// The place a rule's formulas are written for: the mapper that moves their references (e.g. to the
/// cells of an exported sheet) and the row and column they are relative to. An exporter sets these on
/// a conditional formatting rule before asking it for its formulas.
/// </summary>
internal interface IFormulaContext
{
    ExpressionMapper ExpressionSource { get; set; }

    int RowIndex { get; set; }

    int ColumnIndex { get; set; }

    /// <summary>A formula of the rule as the mapper moves it.</summary>
    FarPoint.CalcEngine.Expression ParseExpression(FarPoint.CalcEngine.Expression expr);
}
