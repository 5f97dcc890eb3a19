/*
 * Keeps one FormulaCell per formula slot of an IExpressionConsumer and moves formula text through
 * parsing into expressions registered with the sheet model's calculation graph. LoadFormula parses
 * at once, or, while the model suspends parsing or formula loading, stores the raw text in
 * pendingFormulas for ParsePendingFormulas to parse later. Before a parsed expression is
 * installed, the old expression's range registrations are cleared. Its external references are
 * then rebuilt, and the consumer is notified by slot index. CacheFormulaText goes the other way:
 * it turns a live expression back into R1C1 text and drops its ranges, so it can be re-parsed
 * later.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;

class FormulaManager
{
    /// <summary>
    /// Formula text per slot that is waiting to be parsed; a null entry means nothing is pending
    /// for that slot.
    /// </summary>
    SparseArray2 pendingFormulas;
    internal DefaultSheetDataModel SheetModel;
    IExpressionConsumer consumer;
    /// <summary>
    /// One cell per slot, sized from consumer.FormulaCount at construction and never resized.
    /// </summary>
    FormulaCell[] formulaCells;

    public void UpdateAllDependencies()
    {
        // Only cells that hold an expression have their node detached; empty slots are skipped.
        foreach (FormulaCell i in formulaCells)
            if (i.Expression != null)
                i.Node.RemoveFromOwner();
    }

    public void CacheFormulaText(int index)
    {
        if (formulaCells[index].Expression == null)
            return;

        // The expression's references are removed from the sheet before its text is cached. Text
        // that is already pending is kept rather than overwritten.
        ClearFormulaRanges(index, true);
        if (pendingFormulas[index] == null)
            pendingFormulas[index] = FormatFormula(index, ReferenceStyle.R1C1);
    }
    public void NotifyPendingChanges()
    {
        for (int i = 0; i < consumer.FormulaCount; i++)
        {
            // Slots with pending text are skipped here because ParsePendingFormulas notifies them
            // once they are parsed. If the pending array is null or empty, every slot is notified.
            if (pendingFormulas == null || pendingFormulas.IsEmpty || pendingFormulas[i] == null)
                consumer.NotifyChanged(i, FormulaChangedType.Formula);
        }
    }

    internal void NotifyFormulaChanged(int index)
    {
        consumer.NotifyChanged(index, FormulaChangedType.Formula);
    }

    public IExpressionConsumer Consumer { get { return consumer; } }

    public List<CellRange> GetFormulaCellRanges()
    {
        List<CellRange> ccr_ = new List<CellRange>();

        if (formulaCells != null && formulaCells.Length>0)
        {
            foreach (FormulaCell i in formulaCells)
            {
                List<RangeElement<Expression>> arre_ = i.GetRangeElements();

                if (arre_ != null && arre_.Count > 0)
                {
                    foreach (RangeElement<Expression> j in arre_)
                        if (j.CellRanges != null)
                            ccr_.AddRange(j.CellRanges);
                    // Returns after the first cell that has range elements, so range elements of
                    // later cells are not collected. If no cell has any, the consumer's own ranges
                    // are used.
                    return ccr_;
                }
            }
        }

        return consumer.GetCellRanges();
    }

    public FormulaManager(DefaultSheetDataModel model, IExpressionConsumer consumer)
    {
        SheetModel = model;
        this.consumer = consumer;
        formulaCells = new FormulaCell[consumer.FormulaCount];
        pendingFormulas=new SparseArray2 (consumer.FormulaCount);

        // Every slot starts with a cell holding a null expression, so later indexing never meets a
        // null entry from construction.
        for (int i = 0; i < formulaCells.Length; i++)
            formulaCells[i] = new FormulaCell(this, i, null);
    }

    int BaseRow { get { return consumer.GetBaseRow(); } }
    int BaseCol { get { return consumer.GetBaseColumn(); } }

    public Expression GetExpression(int index) { return formulaCells[index].Expression; }
    public CalcNode GetDependencies(int index) { return formulaCells[index].Node; }

    public string FormatFormula(int index, ReferenceStyle mode)
    {
        Parser pa = Parser.LocalSupport;
        Expression exp_ = GetExpression(index);
        if (exp_ == null)
            return null;

        // For table-column consumers the shared LocalSupport parser is given the table for the
        // duration of formatting, and it is cleared again below.
        ITableColumnExpressionConsumer tcec_ = consumer as ITableColumnExpressionConsumer;
        if (tcec_ != null)
            pa.baseTable = tcec_.Table;
        string s1_;
        // If formatting fails, the returned text is CalcError.Reference's string instead of null;
        // null is returned only when there is no expression.
        string s_ = pa.TryFormatExpressionWithOptions(GetExpression(index), BaseRow, BaseCol, (mode==ReferenceStyle.R1C1), out s1_, true) ? s1_ : CalcError.Reference.ToString();
        pa.baseTable = null;
        return s_;
    }

    public void SetExpression(int index, Expression source)
    {
        formulaCells[index].Expression = source;
    }

    public void ParseAllFormulas()
    {
        for (int i = 0; i < consumer.FormulaCount; i++)
            LoadFormula(i);
    }

    public void ParsePendingFormulas()
    {
        if (pendingFormulas != null && !pendingFormulas.IsEmpty)
        {
            // The parser's ignoreLocalSupport flag is forced on while pending text is parsed. The
            // finally block restores the saved value even if an exception escapes.
            bool bo_ = Parser.LocalSupport.ignoreLocalSupport;
            try
            {
                Parser.LocalSupport.ignoreLocalSupport= true;
                // Seeking from -1 finds the first non-null pending entry, and -1 comes back when
                // none remain.
                int i = -1;
                pendingFormulas.SeekNextNonNull(ref i);
                while (i != -1)
                {
                    bool b_ = true;
                    try
                    {
                        ParseFormula(i, ReferenceStyle.R1C1, pendingFormulas[i] as string);
                        // The pending entry is cleared only after a successful parse.
                        pendingFormulas[i] = null;
                    }
                    catch
                    {
                        b_ = false;
                        // A failed parse installs a Reference error expression in place of the
                        // formula, and the consumer is told Clear instead of Data.
                        formulaCells[i].Expression = new ErrorExpression(CalcError.Reference);
                    }
                    consumer.NotifyChanged(i, b_ ? FormulaChangedType.Data : FormulaChangedType.Clear);
                    pendingFormulas.SeekNextNonNull(ref i);
                }
            }
            finally
            {
                Parser.LocalSupport.ignoreLocalSupport=bo_;
            }
        }
    }

    void ParseFormula(int index, ReferenceStyle mode, string formula)
    {
        Parser pa_ = SheetModel.CalcParser;
        // Falls back to the shared LocalSupport parser when the model supplies none.
        if (pa_ == null) pa_ = Parser.LocalSupport;

        pa_.Source = SheetModel;
        if (consumer is TableColumnExpressionConsumer)
            pa_.baseTable = ((TableColumnExpressionConsumer)consumer).Table;

        DefaultSheetDataModel.CalcSettings cc_ = SheetModel.CalcController;
        Expression le_ = null;
        bool bo_ = false;

        try
        {
            le_ = pa_.Parse(formula, BaseRow, BaseCol, mode==ReferenceStyle.R1C1, cc_.functions, cc_.NamedFormulas, cc_.Sheets, ((ITableModelSupport)SheetModel).GetAllTableData(), out bo_);
        }
        finally
        {
            // Source and baseTable are reset in finally, so a throwing Parse does not leave the
            // parser bound to this model or table.
            pa_.baseTable = null;
            pa_.Source = null;
        }

        FormulaRestrictedCondition frc_ = SheetModel.GetRestrictedConditions(le_, consumer.GetRestrictions(index));
        // The consumer always receives the restriction result. Only NoError installs the new
        // expression; otherwise the old one stays in place.
        consumer.NotifyNotSatisfied(index, frc_);
        if (frc_ == FormulaRestrictedCondition.NoError)
        {
            if (formulaCells[index] == null)
                formulaCells[index] = new FormulaCell(this, index, le_);
            else
            {
                // Old ranges are cleared before the expression is replaced; otherwise the previous
                // references would stay registered in the sheet.
                ClearFormulaRanges(index, true);
                formulaCells[index].Expression=le_;
            }
            RebuildExternalReferences(index, true);
            // When the parser sets the out flag, the consumer gets a Formula notification in
            // addition to the Data notification below.
            if (bo_)
                consumer.NotifyChanged(index, FormulaChangedType.Formula);
            NotifyDataChanged(index);
        }
    }

    public void LoadFormula(int index)
    {
        string s_ = consumer.GetFormula(index);

        // While suspended, the text is only stored, and ParsePendingFormulas later parses it in
        // R1C1 mode.
        if (SheetModel.ParsingSuspended || SheetModel.FormulaLoadingSuspended)
        {
            if (formulaCells[index] == null)
                formulaCells[index] = new FormulaCell(this, index, null);
            pendingFormulas[index] = s_;
        }
        else
        {
            pendingFormulas[index] = null;
            ParseFormula(index, SheetModel.ReferenceStyle, s_);
        }
    }

    public void RebuildExternalReferences(int index, bool addRef)
    {
        // Sheet-sized range used to clip references, so parts outside the sheet are dropped before
        // registration.
        CellRange cr_ = new CellRange(0, 0, SheetModel.RowCount, SheetModel.ColumnCount);
        List<CellRange> crs_;

        CalcNode ei_ = formulaCells[index].Node;
        List<ExternalReferenceExpression> erelists_ = null;
        // Cleared first so repeated rebuilds do not pile up reference lists.
        formulaCells[index].ExternalReferences.Clear();

        List<RangeElement<Expression>> arre_ = formulaCells[index].GetRangeElements();
        if (arre_ != null && arre_.Count > 0)
        {
            foreach (RangeElement<Expression> i in arre_)
            {
                crs_ = CellRangeListOps.IntersectRangeList(i.CellRanges, cr_);
                if (crs_ != null && crs_.Count > 0)
                {
                    erelists_ = new List<ExternalReferenceExpression>();
                    // For range elements, each element's first object is registered over its
                    // clipped ranges, and each registration collects its own list.
                    SheetModel.SetFormulaWithReferences(0, 0, ei_, i.Objects[0], addRef, crs_, erelists_);
                    formulaCells[index].ExternalReferences.Add(erelists_);
                }
            }

            return;
        }

        if (formulaCells[index].Expression == null)
            return;

        erelists_ = new List<ExternalReferenceExpression>();
        List<CellRange> lt = consumer.GetCellRanges();
        crs_ = CellRangeListOps.IntersectRangeList(lt, cr_);
        TableColumnExpressionConsumer tce_ = consumer as TableColumnExpressionConsumer;
        // For a table column whose single range lies outside the sheet, the intersection is null.
        // The range is still used unclipped if its row is at most RowCount and its column is below
        // ColumnCount. For example, on a 10-row sheet a range starting at row 10 is kept.
        if (tce_ != null && crs_==null && lt.Count==1)
        {
            CellRange cr = lt[0];
            if (cr != null && cr.Row <= cr_.RowCount && cr.Column < cr_.ColumnCount)
                crs_ = lt;
        }
        if (crs_ != null && crs_.Count > 0)
        {
            SheetModel.SetFormulaWithReferences( 0, 0, ei_, formulaCells[index].Expression, addRef, crs_, erelists_);
            formulaCells[index].ExternalReferences.Add(erelists_);
        }
    }

    public void RebuildAllExternalReferences(bool addRef)
    {
        for (int i = 0; i < formulaCells.Length; i++)
            RebuildExternalReferences(i, addRef);
    }

    public void ClearFormulaRanges(int index, bool removeRef)
    {
        ClearFormulaRanges(index, removeRef, SheetModel.RowCount, SheetModel.ColumnCount);
    }
    /// <summary>
    /// Mirrors RebuildExternalReferences but removes registrations, using an explicit sheet size
    /// for clipping.
    /// </summary>
    void ClearFormulaRanges(int index, bool removeRef, int rc, int cc)
    {
        CellRange cr_ = new CellRange(0, 0, rc, cc);
        List<CellRange> crs_;

        CalcNode ei_ = formulaCells[index].Node;

        List<RangeElement<Expression>> arre_ = formulaCells[index].GetRangeElements();
        if (arre_ != null && arre_.Count>0)
        {
            foreach (RangeElement<Expression> i in arre_)
            {
                crs_ = CellRangeListOps.IntersectRangeList(i.CellRanges, cr_);
                if (crs_ != null && crs_.Count > 0)
                    SheetModel.ApplyExpressionWithContext(0, 0, ei_, i.Objects[0], removeRef, crs_);
            }
            // This early return means the recalc-span unlink below runs only on the path that uses
            // the cell's own expression.
            return;
        }

        if (formulaCells[index].Expression == null)
            return;

        List<CellRange> lt = consumer.GetCellRanges();
        crs_ = CellRangeListOps.IntersectRangeList(lt, cr_);
        TableColumnExpressionConsumer tce_ = consumer as TableColumnExpressionConsumer;
        if (tce_ != null && crs_ == null && lt.Count == 1)
        {
            CellRange cr = lt[0];
            if (cr != null && cr.Row <= cr_.RowCount && cr.Column < cr_.ColumnCount)
                crs_ = lt;
        }
        if (crs_ != null && crs_.Count > 0)
            SheetModel.ApplyExpressionWithContext(0, 0, ei_, formulaCells[index].Expression, removeRef, crs_);

        // Unlinks the node from the recalc span after its ranges are removed, and only when the
        // cell has a node.
        if (ei_ != null)
            SheetModel.calcContext.UnlinkRecalcSpan(ei_);
    }

    public void ClearAllFormulaRanges(bool removeRef)
    {
        for (int i = 0; i < formulaCells.Length; i++)
            ClearFormulaRanges(i, removeRef);
    }

    public void NotifyDataChanged(int index)
    {
        consumer.NotifyChanged(index, FormulaChangedType.Data);
     }
}
