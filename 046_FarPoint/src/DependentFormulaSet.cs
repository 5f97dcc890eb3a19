using System.Collections.Generic;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// The formulas of one expression consumer (a conditional format, a data validation, a table
/// column...) attached to a sheet model: one FormulaCell per formula slot of the consumer, each
/// with the CalcLink that registers the formula's references with the model. While formula
/// parsing or loading is suspended, the text of a slot waits in pendingFormulas.
/// </summary>
class DependentFormulaSet
{
    private DefaultSheetDataModel model;
    private IExpressionConsumer consumer;
    private FormulaCell[] formulaCells;
    private SparseArray2 pendingFormulas;

    public DependentFormulaSet(DefaultSheetDataModel model, IExpressionConsumer consumer)
    {
        this.model = model;
        this.consumer = consumer;
        this.formulaCells = new FormulaCell[consumer.FormulaCount];
        this.pendingFormulas = new SparseArray2(consumer.FormulaCount);
        for (int i = 0; i < this.formulaCells.Length; i++)
        {
            this.formulaCells[i] = new FormulaCell(this, i, null);
        }
    }

    public DefaultSheetDataModel Model
    {
        get { return this.model; }
    }

    public IExpressionConsumer Consumer
    {
        get { return this.consumer; }
    }

    public Expression GetExpression(int index)
    {
        return this.formulaCells[index].Expression;
    }

    public void SetExpression(int index, Expression expression)
    {
        this.formulaCells[index].Expression = expression;
    }

    public CalcLink GetContext(int index)
    {
        return this.formulaCells[index].Link;
    }

    /// <summary>
    /// The formula of a slot as text in the given notation, relative to the consumer's base cell.
    /// A slot without an expression gives null; a formula that cannot be written gives the text of
    /// #REF!.
    /// </summary>
    public string GetFormula(int index, ReferenceStyle referenceStyle)
    {
        Expression expression = this.GetExpression(index);
        if (expression == null)
        {
            return null;
        }
        FarPoint.Win.Spread.Model.Parser parser = FarPoint.Win.Spread.Model.Parser.LocalSupport;
        ITableColumnExpressionConsumer tableConsumer = this.consumer as ITableColumnExpressionConsumer;
        if (tableConsumer != null)
        {
            parser.baseTable = tableConsumer.Table;
        }
        string text;
        try
        {
            if (!parser.TryFormatExpression(expression, this.consumer.GetBaseRow(), this.consumer.GetBaseColumn(), referenceStyle == ReferenceStyle.R1C1, out text))
            {
                text = CalcError.Reference.ToString();
            }
        }
        finally
        {
            parser.baseTable = null;
        }
        return text;
    }

    /// <summary>
    /// The cells the formulas apply to: the ranges of the first slot that has range elements, or
    /// else the consumer's own ranges.
    /// </summary>
    public List<CellRange> GetRange()
    {
        foreach (FormulaCell cell in this.formulaCells)
        {
            List<RangeElement<Expression>> elements = cell.GetRangeElements();
            if (elements != null && elements.Count > 0)
            {
                List<CellRange> ranges = new List<CellRange>();
                foreach (RangeElement<Expression> element in elements)
                {
                    if (element.CellRanges != null)
                    {
                        ranges.AddRange(element.CellRanges);
                    }
                }
                return ranges;
            }
        }
        return this.consumer.GetCellRanges();
    }

    /// <summary>
    /// Queues every formula that has an expression for recalculation.
    /// </summary>
    public void RecalcFormula()
    {
        foreach (FormulaCell cell in this.formulaCells)
        {
            if (cell.Expression != null)
            {
                cell.Link.UnregisterCalc();
            }
        }
    }

    /// <summary>
    /// Loads (parses and registers) the formula of every slot.
    /// </summary>
    public void NotifyRecalcFormula()
    {
        for (int i = 0; i < this.consumer.FormulaCount; i++)
        {
            this.Modify(i);
        }
    }

    /// <summary>
    /// Loads the formula of a slot from the consumer. While parsing or formula loading is
    /// suspended only the text is kept; ParsePendingFormulas parses it later.
    /// </summary>
    public void Modify(int index)
    {
        string formula = this.consumer.GetFormula(index);
        if (this.model.ParsingSuspended || this.model.FormulaLoadingSuspended)
        {
            this.pendingFormulas[index] = formula;
        }
        else
        {
            this.pendingFormulas[index] = null;
            this.ParseFormula(index, this.model.ReferenceStyle, formula);
        }
    }

    /// <summary>
    /// Parses the waiting formula texts (kept in R1C1). A text that does not parse becomes #REF!
    /// and the consumer is told its formula changed; a parsed one stops waiting.
    /// </summary>
    public void ParsePendingFormulas()
    {
        if (this.pendingFormulas == null || this.pendingFormulas.IsEmpty)
        {
            return;
        }
        bool ignoreLocalSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        try
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
            int i = -1;
            this.pendingFormulas.NextNonNullIndex(ref i);
            while (i != -1)
            {
                bool parsed = true;
                try
                {
                    this.ParseFormula(i, ReferenceStyle.R1C1, this.pendingFormulas[i] as string);
                    this.pendingFormulas[i] = null;
                }
                catch
                {
                    parsed = false;
                    this.formulaCells[i].Expression = new ErrorExpression(CalcError.Reference);
                }
                this.consumer.NotifyChanged(i, parsed ? FormulaChangedType.Data : FormulaChangedType.Formula | FormulaChangedType.Data);
                this.pendingFormulas.NextNonNullIndex(ref i);
            }
        }
        finally
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
        }
    }

    private void ParseFormula(int index, ReferenceStyle referenceStyle, string formula)
    {
        FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();
        parser.Source = this.model;
        ITableColumnExpressionConsumer tableConsumer = this.consumer as ITableColumnExpressionConsumer;
        if (tableConsumer != null)
        {
            parser.baseTable = tableConsumer.Table;
        }
        DefaultSheetDataModel.CalcSettings settings = this.model.CalcController;
        Expression expression;
        bool changed;
        try
        {
            expression = parser.Parse(formula, this.consumer.GetBaseRow(), this.consumer.GetBaseColumn(), referenceStyle == ReferenceStyle.R1C1, settings.functions, settings.cells, settings.sheets, settings.CellLookup, out changed);
        }
        finally
        {
            parser.baseTable = null;
            parser.Source = null;
        }
        // A formula that breaks one of the consumer's restrictions is reported and not stored; the
        // old expression keeps its references.
        FormulaRestrictedCondition conditions = this.model.GetRestrictedConditions(expression, this.consumer.GetRestrictions(index));
        this.consumer.NotifyNotSatisfied(index, conditions);
        if (conditions == FormulaRestrictedCondition.None)
        {
            this.ReleaseFormula(index, true);
            this.formulaCells[index].Expression = expression;
            this.RegisterFormula(index, true);
            if (changed)
            {
                this.consumer.NotifyChanged(index, FormulaChangedType.Formula);
            }
            this.Recalculate(index);
        }
    }

    /// <summary>
    /// Registers the references of a slot's formula with the model, over the cells the formula
    /// applies to (clipped to the sheet).
    /// </summary>
    public void RegisterFormula(int index, bool registerNames)
    {
        FormulaCell cell = this.formulaCells[index];
        CellRange sheetRange = new CellRange(0, 0, this.model.RowCount, this.model.ColumnCount);
        cell.ExternalReferences.Clear();
        List<RangeElement<Expression>> elements = cell.GetRangeElements();
        if (elements != null && elements.Count > 0)
        {
            foreach (RangeElement<Expression> element in elements)
            {
                List<CellRange> ranges = CellRangeConverter2.IntersectRangeList(element.CellRanges, sheetRange);
                if (ranges != null && ranges.Count > 0)
                {
                    List<ExternalReferenceExpression> references = new List<ExternalReferenceExpression>();
                    this.model.SetFormulaExpression(0, 0, cell.Link, element.Objects[0], registerNames, ranges, references);
                    cell.ExternalReferences.Add(references);
                }
            }
            return;
        }
        if (cell.Expression == null)
        {
            return;
        }
        List<CellRange> clipped = this.GetClippedRanges(sheetRange);
        if (clipped != null && clipped.Count > 0)
        {
            List<ExternalReferenceExpression> references = new List<ExternalReferenceExpression>();
            this.model.SetFormulaExpression(0, 0, cell.Link, cell.Expression, registerNames, clipped, references);
            cell.ExternalReferences.Add(references);
        }
    }

    /// <summary>
    /// Releases the references a slot's formula registered, and takes its link out of the
    /// volatile list.
    /// </summary>
    public void ReleaseFormula(int index, bool releaseNames)
    {
        FormulaCell cell = this.formulaCells[index];
        CellRange sheetRange = new CellRange(0, 0, this.model.RowCount, this.model.ColumnCount);
        List<RangeElement<Expression>> elements = cell.GetRangeElements();
        if (elements != null && elements.Count > 0)
        {
            foreach (RangeElement<Expression> element in elements)
            {
                List<CellRange> ranges = CellRangeConverter2.IntersectRangeList(element.CellRanges, sheetRange);
                if (ranges != null && ranges.Count > 0)
                {
                    this.model.MarkExpressionInRange(0, 0, cell.Link, element.Objects[0], releaseNames, ranges);
                }
            }
            return;
        }
        if (cell.Expression == null)
        {
            return;
        }
        List<CellRange> clipped = this.GetClippedRanges(sheetRange);
        if (clipped != null && clipped.Count > 0)
        {
            this.model.MarkExpressionInRange(0, 0, cell.Link, cell.Expression, releaseNames, clipped);
        }
        this.model.CalcController.RemovePendingRange(cell.Link);
    }

    /// <summary>
    /// The consumer's ranges inside the sheet. A table column whose single range lies below the
    /// last row (an empty table body) keeps its range.
    /// </summary>
    private List<CellRange> GetClippedRanges(CellRange sheetRange)
    {
        List<CellRange> ranges = this.consumer.GetCellRanges();
        List<CellRange> clipped = CellRangeConverter2.IntersectRangeList(ranges, sheetRange);
        if (this.consumer is TableColumnExpressionConsumer && clipped == null && ranges != null && ranges.Count == 1)
        {
            CellRange range = ranges[0];
            if (range != null && range.Row <= sheetRange.RowCount && range.Column < sheetRange.ColumnCount)
            {
                clipped = ranges;
            }
        }
        return clipped;
    }

    public void Rebind(bool registerNames)
    {
        for (int i = 0; i < this.formulaCells.Length; i++)
        {
            this.RegisterFormula(i, registerNames);
        }
    }

    public void Unbind(bool releaseNames)
    {
        for (int i = 0; i < this.formulaCells.Length; i++)
        {
            this.ReleaseFormula(i, releaseNames);
        }
    }

    /// <summary>
    /// Tells the consumer that the text of every formula changed (reference notation, a renamed
    /// name). Slots still waiting to be parsed are skipped.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < this.consumer.FormulaCount; i++)
        {
            if (this.pendingFormulas == null || this.pendingFormulas.IsEmpty || this.pendingFormulas[i] == null)
            {
                this.consumer.NotifyChanged(i, FormulaChangedType.Formula);
            }
        }
    }

    /// <summary>
    /// Tells the consumer that the text of one formula changed (a sheet it names was renamed).
    /// </summary>
    public void UpdateLink(int index)
    {
        this.consumer.NotifyChanged(index, FormulaChangedType.Formula);
    }

    /// <summary>
    /// Tells the consumer that the value of one formula changed.
    /// </summary>
    public void Recalculate(int index)
    {
        this.consumer.NotifyChanged(index, FormulaChangedType.Data);
    }
}
