/*
 * Turns formula expressions that denote cell areas, including names, table references,
 * reference-returning functions and multi-ranges, into lists of cell, range or error expressions,
 * and merges a multi-range's pieces into one bounding area. ResolveReference dispatches on the
 * expression kind and recurses through names, tables and multi-ranges, threading along the model
 * the references belong to; pieces that land in different models yield null. A visitedNames list
 * shared across the recursion catches names that lead back to themselves. ExpandMultiRangeCore
 * drives resolution, then UnionAll folds the list into one area.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class ExpressionResolver {
    /// <summary>
    /// Shared across all calls; its negation is passed as the last argument to
    /// TableUtils.ResolveExternalReference.
    /// </summary>
    internal static bool StrictTableReferences;
    /// <summary>
    /// Optional map from ITableRange to CellRangeOptions; an entry replaces that table's data range
    /// and its header and total flags during resolution. Null means there are no entries.
    /// </summary>
    internal static Hashtable TableStates;

    /// <summary>
    /// Produces results, a list of cell, range or error expressions, or null if the expression is
    /// no reference. previousModel is the model fixed by earlier pieces (null if none), and
    /// resultModel returns the references' model; a reference in a model other than previousModel
    /// clears results. visitedNames holds the names being expanded on the current path, each one
    /// added before its definition is resolved and removed after.
    /// </summary>
    private static void ResolveReference(object previousModel, Expression expression, out object resultModel, out List<Expression> results, object model, int row, int column, bool evaluateOption, CalcNode node, int nodeRow, int nodeColumn, List<DefaultSheetDataModel.NameKey> visitedNames) {
        results = null;
        resultModel = previousModel;
        
        // Store some values
        object prevReference = previousModel;
        ReferenceExpression newReference = null;

        // Unpack nested parentheses
        while (expression is ParenthesesExpression) {
            expression = ((ParenthesesExpression)expression).Arg;
        }

        // Process the expression
        if (expression is ReferenceExpression) {
            // A plain reference belongs to the evaluated model, which the final block compares
            // with previousModel.
            prevReference = model;
            ReferenceExpression singleReferenceExpression = (ReferenceExpression)expression;
            int refRow = singleReferenceExpression.Row;
            int refColumn = singleReferenceExpression.Column;
            int rowCount = singleReferenceExpression.RowCount;
            int colCount = singleReferenceExpression.ColumnCount;

            // A 1x1 area becomes a cell and any other size becomes a range, keeping the relative
            // flags.
            if (rowCount == 1 && colCount == 1) {
                newReference = new CellExpression(refRow, refColumn, singleReferenceExpression.RowRelative, singleReferenceExpression.ColumnRelative);
            }
            else {
                newReference = new RangeExpression(refRow, refColumn, rowCount, colCount, singleReferenceExpression.RowRelative, singleReferenceExpression.ColumnRelative);
            }
        }
        else if (expression is ExternalReferenceExpression) {
            ExternalReferenceExpression extReferenceExpression = (ExternalReferenceExpression)expression;

            // An external reference is checked against previousModel using its own source model.
            prevReference = extReferenceExpression.Source;

            int refRow = extReferenceExpression.Row;
            int refColumn = extReferenceExpression.Column;
            int rowCount = extReferenceExpression.RowCount;
            int colCount = extReferenceExpression.ColumnCount;

            if (rowCount == 1 && colCount == 1) {
                newReference = new CellExpression(refRow, refColumn, extReferenceExpression.RowRelative, extReferenceExpression.ColumnRelative);
            }
            else {
                newReference = new RangeExpression(refRow, refColumn, rowCount, colCount, extReferenceExpression.RowRelative, extReferenceExpression.ColumnRelative);
            }
        }
        else if (expression is MultiRangeExpression) {
            List<Expression> rval;
            ResolveMultiRange((MultiRangeExpression)expression, prevReference, out prevReference, out rval, model, row, column, evaluateOption, node, nodeRow, nodeColumn, visitedNames);
            results = rval;
        }
        else if (expression is NameExpression) {
            NameExpression name = (NameExpression)expression;

            Expression customName = null;
            DefaultSheetDataModel.NameKey loopDetector;

            // Model-scope names are tried only at the top of a name chain (visitedNames empty).
            // The loop key carries the model only when such a name was found, which keeps it apart
            // from a same-named name from GetCustomName.
            if (visitedNames.Count == 0 && model is IEnhancedCustomNameSupport) {
                customName = ((IEnhancedCustomNameSupport)model).GetModelScopeCustomName(name.Name);
                if (customName == null) {
                    loopDetector = new DefaultSheetDataModel.NameKey(name.Name, null);
                }
                else {
                    loopDetector = new DefaultSheetDataModel.NameKey(name.Name, model);
                }
            }
            else {
                loopDetector = new DefaultSheetDataModel.NameKey(name.Name, null);
            }

            // The name is already being expanded on this path, e.g. X defined as Y and Y as X, so
            // it yields a CalcError.Name error; this return skips the final model check.
            if (visitedNames.Contains(loopDetector)) {
                if (results == null) {
                    results = new List<Expression>();
                }

                results.Add((Expression)new ErrorExpression(CalcError.Name));

                visitedNames.Remove(loopDetector);

                return;
            }

            // Marked before its definition is resolved, so a reference back to it is caught.
            visitedNames.Add(loopDetector);

            if (customName == null && model is ICustomNameSupport2) {
                ICustomNameSupport nameModel = (ICustomNameSupport)model;

                customName = nameModel.GetCustomName(name.Name);
            }

            if (customName != null) {
                List<Expression> rval;

                ResolveReference(prevReference, customName, out prevReference, out rval, model, row, column, evaluateOption, node, nodeRow, nodeColumn, visitedNames);

                visitedNames.Remove(loopDetector);

                results = rval;
            }
            else {
                results = new List<Expression>();
                results.Add((Expression)new ErrorExpression(CalcError.Name));

                visitedNames.Remove(loopDetector);
            }
        }
        else if (expression is ExternalNameExpression) {
            ExternalNameExpression extName = (ExternalNameExpression)expression;

            object source = extName.Source;
            Expression customName = null;
            // External names always key on the name plus its source model, so one name in two
            // models is tracked separately.
            DefaultSheetDataModel.NameKey loopDetector = new DefaultSheetDataModel.NameKey(extName.Name, (object)extName.Source);

            if (visitedNames.Contains(loopDetector)) {
                if (results == null) {
                    results = new List<Expression>();
                }

                results.Add((Expression)new ErrorExpression(CalcError.Name));

                visitedNames.Remove(loopDetector);

                return;
            }

            visitedNames.Add(loopDetector);

            // Both lookups ask the name's source model, not the evaluated one, with model scope
            // tried first.
            if (source is IEnhancedCustomNameSupport) {
                customName = ((IEnhancedCustomNameSupport)source).GetModelScopeCustomName(extName.Name);
            }

            if (customName == null && source is ICustomNameSupport2) {
                ICustomNameSupport src = (ICustomNameSupport)source;

                customName = src.GetCustomName(extName.Name);
            }

            if (customName != null) {
                List<Expression> rval;

                ResolveReference(prevReference, customName, out prevReference, out rval, model, row, column, evaluateOption, node, nodeRow, nodeColumn, visitedNames);

                visitedNames.Remove(loopDetector);

                results = rval;
            }
            else {
                results = new List<Expression>();
                results.Add((Expression)new ErrorExpression(CalcError.Name));

                visitedNames.Remove(loopDetector);
            }
        }
        else if (expression is FunctionExpression) {
            // Only a DefaultSheetDataModel evaluates functions; a value that is neither a
            // CalcReference nor a CalcArray leaves results null.
            DefaultSheetDataModel dataModel = model as DefaultSheetDataModel;

            if (dataModel != null) {
                object customFunc = dataModel.EvaluateExpression2(expression, row, column, ((FunctionExpression)expression).Function.AcceptsReference(0), evaluateOption, false, node, nodeRow, nodeColumn);

                // A returned reference or array area becomes an absolute cell (if 1x1) or an
                // absolute range, with both relative flags false.
                if (customFunc is CalcReference) {
                    results = new List<Expression>();

                    CalcReference reference = (CalcReference)customFunc;

                    if (reference.RowCount == 1 && reference.ColumnCount == 1) {
                        results.Add((Expression)new CellExpression(reference.Row, reference.Column, false, false));
                    }
                    else {
                        results.Add((Expression)new RangeExpression(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, false, false));
                    }
                }
                else if (customFunc is CalcArray) {
                    results = new List<Expression>();

                    CalcArray array = (CalcArray)customFunc;

                    if (array.RowCount == 1 && array.ColumnCount == 1) {
                        results.Add((Expression)new CellExpression(array.Row, array.Column, false, false));
                    }
                    else {
                        results.Add((Expression)new RangeExpression(array.Row, array.Column, array.RowCount, array.ColumnCount, false, false));
                    }
                }
            }
        }
        else if (expression is TableReferenceExpression) {
            TableReferenceExpression table = expression as TableReferenceExpression;
            ITableRange tableRange = table.TableData as ITableRange;

            if (tableRange != null) {
                bool noData = false;
                CalcError error;

                CellRangeOptions data = null;
                // A cached entry for this table overrides its DataRange and its header and total
                // flags; otherwise the header flag is HeaderRowIndex != -1 and the next flag is
                // TotalRowIndex != -1.
                if (TableStates != null && TableStates.ContainsKey(tableRange)) {
                    data = (CellRangeOptions)TableStates[tableRange];
                }

                ExternalReferenceExpression r;

                if (data != null) {
                    r = TableUtils.ResolveExternalReference(row, column, table.FirstColumnIndex, table.LastColumnIndex, table.Keyword, tableRange.DataSource, data.Range, data.IsHeader, data.IgnoreValues, out noData, out error, !StrictTableReferences);
                }
                else {
                    r = TableUtils.ResolveExternalReference(row, column, table.FirstColumnIndex, table.LastColumnIndex, table.Keyword, tableRange.DataSource, tableRange.DataRange, tableRange.HeaderRowIndex != -1, tableRange.TotalRowIndex != -1, out noData, out error, !StrictTableReferences);
                }

                // A null reference with an error becomes an error result. Otherwise the
                // ExternalReferenceExpression is resolved recursively, which applies the
                // source-model check and writes resultModel directly. A null reference without an
                // error reaches no branch in that call and gives null.
                if (r == null && error != null) {
                    results = new List<Expression>();
                    results.Add((Expression)new ErrorExpression(error));
                } else {
                    List<Expression> rval;

                    ResolveReference(previousModel, r, out resultModel, out rval, model, row, column, evaluateOption, node, nodeRow, nodeColumn, visitedNames);

                    results = rval;
                }
            }
        }
        else if (expression is ErrorExpression) {
            // Passed through as a lone error, which ResolveMultiRange and UnionAll look for.
            results = new List<Expression>();
            results.Add(expression);
        }
        else {
            results = null;
        }

        // With no model fixed earlier, this expression's model becomes the result's model.
        if (resultModel == null) {
            resultModel = prevReference;
        }

        // Example: previousModel A with an external reference to B leaves resultModel at A and
        // prevReference at B, so results is cleared; with previousModel null, both become B and
        // the reference is kept.
        if (prevReference != null && resultModel != prevReference) {
            // Reference comparisons in the model are done before the reference is translated,
            // therefore any cross model references become invalid
            results = null;
        }
        else if (newReference != null) {
            // Only the two direct reference branches set newReference.
            results = new List<Expression>();

            results.Add((Expression)newReference);
        }
    }
    /// <summary>
    /// Resolves the first end from previousModel, then the second end from the first end's model,
    /// and concatenates both lists when their models match. A null list or a lone error from either
    /// end returns early with resultModel null, and the second end is skipped if the first one
    /// fails.
    /// </summary>
    private static void ResolveMultiRange(MultiRangeExpression expression, object previousModel, out object resultModel, out List<Expression> results, object model, int row, int column, bool evaluateOption, CalcNode node, int nodeRow, int nodeColumn, List<DefaultSheetDataModel.NameKey> visitedNames) {
        resultModel = null;
        results = null;

        List<Expression> rvList1;
        List<Expression> rvList2;
        object temp = previousModel;

        ResolveReference(temp, expression.FirstReference, out temp, out rvList1, model, row, column, evaluateOption, node, nodeRow, nodeColumn, visitedNames);

        if (rvList1 == null) {
            return;
        }
        else if (rvList1.Count == 1 && rvList1[0] is ErrorExpression) {
            results = new List<Expression>();
            results.AddRange(rvList1);

            return;
        }

        object temp2;

        ResolveReference(temp, expression.LastReference, out temp2, out rvList2, model, row, column, evaluateOption, node, nodeRow, nodeColumn, visitedNames);

        if (rvList2 == null) {
            return;
        }
        else if (rvList2 != null && rvList2.Count == 1 && rvList2[0] is ErrorExpression) {
            results = new List<Expression>();
            results.AddRange(rvList2);

            return;
        }

        // An end with no model counts as the evaluated model, so local and external references to
        // that same model still match.
        if (temp == null) {
            temp = model;
        }

        if (temp2 == null) {
            temp2 = model;
        }

        if (temp == temp2 && rvList2 != null && rvList1 != null) {
            resultModel = temp;

            results = new List<Expression>();
            results.AddRange(rvList1);
            results.AddRange(rvList2);
        }
    }

    /// <summary>
    /// Returns the smallest area covering both references. A null side yields the other side; a
    /// non-reference side is returned unchanged, with exp1 checked first.
    /// </summary>
    static Expression UnionReferences(int row, int column, Expression exp1, Expression exp2) {
        if (exp1 == null && exp2 == null) {
            return null;
        }
        else if (exp1 == null && exp2 != null) {
            return exp2;
        }
        else if (exp1 != null && exp2 == null) {
            return exp1;
        }

        ReferenceExpression ref1 = exp1 as ReferenceExpression;
        ReferenceExpression ref2 = exp2 as ReferenceExpression;

        if (ref1 == null) {
            return exp1;
        }

        if (ref2 == null) {
            return exp2;
        }

        // Relative coordinates are shifted by row and column so that both areas are absolute.
        int r1 = ref1.Row + (ref1.RowRelative ? row : 0);
        int c1 = ref1.Column + (ref1.ColumnRelative ? column : 0);

        int rc1 = ref1.RowCount;
        int cc1 = ref1.ColumnCount;

        int r2 = ref2.Row + (ref2.RowRelative ? row : 0);
        int c2 = ref2.Column + (ref2.ColumnRelative ? column : 0);

        int rc2 = ref2.RowCount;
        int cc2 = ref2.ColumnCount;

        int r = 0;
        int rc = 0;
        int c = 0;
        int cc = 0;

        // A -1 start or count on either side makes the merged count -1; otherwise the merged end
        // is the larger exclusive end, start + count.
        if (rc1 == -1 || rc2 == -1 || r1 == -1 || r2 == -1) {
            rc = -1;
        }
        else {
            rc = Math.Max(r1 + rc1, r2 + rc2);
        }

        if (cc1 == -1 || cc2 == -1 || c1 == -1 || c2 == -1) {
            cc = -1;
        }
        else {
            cc = Math.Max(c1 + cc1, c2 + cc2);
        }

        // Example: (2,3) 1x1 and (5,1) 2x4 give row ends 3 and 7 and column ends 4 and 5, with
        // start (2,1), so the result is a 5x4 range.
        int r_0 = Math.Min(r1, r2);
        int c_0 = Math.Min(c1, c2);

        r = r_0;
        c = c_0;

        if (rc != -1) {
            rc = rc - r;
        }

        if (cc != -1) {
            cc = cc - c;
        }
        if (rc == 1 && cc == 1) {
            return new CellExpression(r, c);
        }
        else {
            return new RangeExpression(r, c, rc, cc);
        }
    }

    /// <summary>
    /// Folds args left to right through UnionReferences. Null or empty input gives null, and the
    /// first ErrorExpression is returned at once, discarding the rest.
    /// </summary>
    static Expression UnionAll(int row, int column, List<Expression> args) {
        if (args == null || args.Count == 0)
            return null;

        Expression r = null;

        foreach (Expression subArg in args) {
            if (subArg is ErrorExpression)
                return subArg;

            r = UnionReferences(row, column, r, subArg);
        }

        return r;
    }


    /// <summary>
    /// Converts a MultiRangeExpression into an Expression.
    /// </summary>
    /// <param name="rowOffset"></param>
    /// <param name="columnOffset"></param>
    /// <param name="mexp"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    public static Expression ExpandMultiRange(int rowOffset, int columnOffset, MultiRangeExpression mexp, object model) {
        // Begins with an empty visitedNames list, no evaluation option, no calc node and node
        // position -1, -1.
        return ExpandMultiRangeCore(rowOffset, columnOffset, mexp, model, false, null, -1, -1, new List<DefaultSheetDataModel.NameKey>());
    }
    /// <summary>
    /// Shares the caller's visitedNames, so a name the caller is already expanding is reported as a
    /// self-reference.
    /// </summary>
    public static Expression ExpandMultiRangeWithNames(int rowOffset, int columnOffset, MultiRangeExpression mexp, object model, List<DefaultSheetDataModel.NameKey> visitedNames) {
        return ExpandMultiRangeCore(rowOffset, columnOffset, mexp, model, false, null, -1, -1, visitedNames);
    }
    /// <summary>
    /// Resolves with no model fixed beforehand, and returns null when resolution gives no list.
    /// </summary>
    public static Expression ExpandMultiRangeCore(int rowOffset, int columnOffset, MultiRangeExpression mexp, object model, bool evaluateOption, CalcNode node, int nodeRow, int nodeColumn, List<DefaultSheetDataModel.NameKey> visitedNames) {
        object outModel = null;
        List<Expression> expressionList;
        object outScopeModel = null;
        ResolveMultiRange(mexp, outModel, out outScopeModel, out expressionList, model, rowOffset, columnOffset, evaluateOption, node, nodeRow, nodeColumn, visitedNames);

        if (expressionList != null) {
            Expression rval = UnionAll(rowOffset, columnOffset, expressionList);

            // A union that resolved into a known model is rebuilt as an ExternalRangeExpression
            // bound to that model; errors and other results are returned as they are.
            if (outScopeModel != null && rval is ReferenceExpression) {
                ReferenceExpression reference = (ReferenceExpression)rval;

                return new ExternalRangeExpression(outScopeModel, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
            } else {
                return rval;
            }
        }

        return null;
    }
}
