/*
 * Rewrites calc-engine expression trees so their references and names point at the intended data
 * model. AdjustExpressionByCustomName and ExternalizeExpressionCore turn an external name back
 * into a local name when it is a common name not scoped to its source. ExternalizeExpressionCore
 * also binds local cells, ranges and scoped names to a given model, and RebindExternalExpression
 * moves external references from one source to another. ResolveSheetCustomName uses the rebinding
 * walk on a sheet's custom name. Each walker rebuilds a node only when a child comes back as a
 * different instance, so an untouched tree is returned as the very same object and callers can
 * detect change by reference.
 */
using System.Text;
using System.Runtime;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Converts 'Reference' objects to local address or name if they are self referenced and 
    /// if the live adjustment is on.
    /// </summary>
    public partial class Parser
    {
        /// <summary>
        /// Includes ExternalNameExpression and FunctionExpression Processing.
        /// </summary>
        /// <param name="expr">Expression to process including external reference.</param>
        /// <param name="basemodel">base model</param>
        /// <returns>Expression</returns>
        public Expression AdjustExpressionByCustomName(Expression expr,
            object basemodel)
        {
            // Each branch below handles one node kind. Any other kind, including plain cells,
            // ranges and local names, falls through to the final return unchanged.
            if (expr is ExternalNameExpression)
            {
                var enx = expr as ExternalNameExpression;


                // The name becomes local only when three things hold: the source supports enhanced
                // custom names, the name is not defined in the source's own scope, and it exists
                // as a common name. A source that does not implement IEnhancedCustomNameSupport
                // gives null here, and the external name is kept.
                IEnhancedCustomNameSupport src = enx.Source as IEnhancedCustomNameSupport;
                if (src != null && !HasScopeName(src, enx.Name) && HasCommonName(src, enx.Name))
                {
                    // The new NameExpression carries only the name, so the link to the source
                    // model is dropped.
                    return new NameExpression(enx.Name);
                }
            }
            else
                if (expr is FarPoint.CalcEngine.UnaryOperatorExpression)
                {
                    UnaryOperatorExpression uo = (UnaryOperatorExpression)expr;
                    // The argument is rewritten first, and the operator node is rebuilt only if
                    // that returned a different instance.
                    Expression newExpr = AdjustExpressionByCustomName(uo.Arg, basemodel);
                    if (!ReferenceEquals(newExpr, uo.Arg))
                        return new UnaryOperatorExpression(uo.Operator, newExpr);
                }
                else
                    if (expr is FarPoint.CalcEngine.BinaryOperatorExpression)
                    {
                        BinaryOperatorExpression bo = (BinaryOperatorExpression)expr;
                        // Both operands are always visited, even when the first one changed, so
                        // external names on either side are handled. For A1 + ExternalName(src,
                        // "Rate") where the name qualifies, the left result is the same A1 node
                        // and the right is a new NameExpression. A new binary node then pairs the
                        // original A1 with the new name.
                        Expression newExpr0 = AdjustExpressionByCustomName(bo.Arg0, basemodel);
                        Expression newExpr1 = AdjustExpressionByCustomName(bo.Arg1, basemodel);
                        if (!ReferenceEquals(newExpr0, bo.Arg0) || !ReferenceEquals(newExpr1, bo.Arg1))
                            return new BinaryOperatorExpression(bo.Operator, newExpr0, newExpr1);
                    }
                    else
                        if (expr is FarPoint.CalcEngine.MultiRangeExpression)
                        {
                            MultiRangeExpression revOuter = (MultiRangeExpression)expr;
                            // Both ends of the range union are processed like the operands of a
                            // binary operator, and the union is rebuilt if either end changed.
                            Expression newRefF = AdjustExpressionByCustomName(revOuter.FirstReference, basemodel);
                            Expression newRefL = AdjustExpressionByCustomName(revOuter.LastReference, basemodel);
                            if (!ReferenceEquals(newRefF, revOuter.FirstReference) || !ReferenceEquals(newRefL, revOuter.LastReference))
                                return new MultiRangeExpression(newRefF, newRefL);
                        }
                        else
                            if (expr is FunctionExpression)
                            {
                                FunctionExpression fe = (FunctionExpression)expr;
                                // fi may be null for a function known only by name. In that case
                                // IgnoresValues is never consulted and every argument is visited.
                                FunctionInfo fi = fe.Function;
                                // result records whether any visited argument came back as a new
                                // instance.
                                bool result = false;
                                Expression[] args = new Expression[fe.ArgCount];
                                // Arguments the function reports it ignores the values of are not
                                // visited. Their slots in the new array are filled from the
                                // original.
                                for (int i = 0; i < fe.ArgCount; i++)
                                    if (fi == null || !fi.IgnoresValues(i))
                                    {
                                        // For a three-argument function whose FunctionInfo reports
                                        // IgnoresValues(1), args[0] and args[2] hold the rewritten
                                        // results. args[1] holds the original node even if it
                                        // contains an external name.
                                        Expression newArg = AdjustExpressionByCustomName(fe.GetArg(i),
                                            basemodel);
                                        if (!ReferenceEquals(fe.GetArg(i), newArg))
                                            result = true;
                                        args[i] = newArg;
                                    }
                                    else
                                        args[i] = fe.GetArg(i);
                                // Without a change, the original FunctionExpression is returned
                                // and the new args array is discarded.
                                if (result)
                                {
                                    // The rebuilt call keeps the resolved FunctionInfo when there
                                    // is one. Otherwise it is recreated from FunctionName alone.
                                    if (fe.Function != null)
                                        return new FunctionExpression(fe.Function, args);
                                    return new FunctionExpression(fe.FunctionName, args);
                                }
                            }
                            else
                                if (expr is ParenthesesExpression)
                                {
                                    var fe = (ParenthesesExpression)expr;
                                    var target = fe.Arg;
                                    // The parentheses are kept as a node around the rewritten
                                    // inner expression rather than removed.
                                    Expression newArg = AdjustExpressionByCustomName(target,
                                        basemodel);
                                    if (!ReferenceEquals(target, newArg))
                                    {
                                        return new ParenthesesExpression(newArg);
                                    }

                                }

            // Reached for unmatched node kinds and for every branch whose children all came back
            // unchanged.
            return expr;

        }

        /// <summary>
        /// Returns the expression of a custom name as seen from targetSheet, or null when there is
        /// nothing to rewrite. A name defined in sourceSheet's own scope yields null at once. So
        /// does a name whose expression holds no external reference bound to sourceSheet.DataModel,
        /// because RebindExternalExpression then returns the original instance.
        /// </summary>
        internal Expression ResolveSheetCustomName(string name, SheetView targetSheet, SheetView sourceSheet)
        {
            if (!HasScopeName(sourceSheet.DataModel, name))
            {
                Expression original = sourceSheet.GetCustomName(name, false);
                // References bound to the source sheet's data model are moved to the target
                // sheet's data model. References to any other model are left as they are.
                Expression rebound = (Expression)RebindExternalExpression(original, targetSheet.DataModel, sourceSheet.DataModel);
                if (original != rebound)
                {
                    return rebound;
                }
            }
            return null;
        }

        /// <summary>
        /// Entry point that honours the data model. External names may be made local and scoped
        /// local names made external, in addition to binding cells and ranges to model.
        /// </summary>
        internal Expression ExternalizeExpression(Expression expr, object model)
        {
            return this.ExternalizeExpressionCore(expr, model, false);
        }

        /// <summary>
        /// Binds the local references in expr to model. With ignoreDataModel true, a top-level name
        /// or external name is returned unchanged. Children, however, are visited through
        /// ExternalizeExpression, which passes false, so names nested inside operators or function
        /// calls are still converted.
        /// </summary>
        internal Expression ExternalizeExpressionCore(Expression expr, object model, bool ignoreDataModel)
        {
            if (expr is RangeExpression)
            {
                RangeExpression rangeExpression = expr as RangeExpression;
                // A RangeExpression at row 2, column 3 spanning 4 rows and 1 column becomes
                // ExternalRangeExpression(model, 2, 3, 4, 1, ...) with the same relative flags.
                // Its address is unchanged but now tied to model.
                return new ExternalRangeExpression(model, rangeExpression.Row, rangeExpression.Column, rangeExpression.RowCount, rangeExpression.ColumnCount, rangeExpression.RowRelative, rangeExpression.ColumnRelative);
            }
            if (expr is CellExpression)
            {
                CellExpression cellExpression = expr as CellExpression;
                // The cell keeps its row, column and both relative flags; only the binding to
                // model is added.
                return new ExternalCellExpression(model, cellExpression.Row, cellExpression.Column, cellExpression.RowRelative, cellExpression.ColumnRelative);
            }
            if (expr is ExternalNameExpression)
            {
                if (ignoreDataModel)
                {
                    return expr;
                }
                ExternalNameExpression externalNameExpression = expr as ExternalNameExpression;
                // This is the same test as in AdjustExpressionByCustomName, but it is applied to
                // the source directly rather than only through IEnhancedCustomNameSupport. An
                // external name that is common and not scoped in its source becomes a local
                // NameExpression.
                if (!HasScopeName(externalNameExpression.Source, externalNameExpression.Name) && HasCommonName(externalNameExpression.Source, externalNameExpression.Name))
                {
                    return new NameExpression(externalNameExpression.Name);
                }
            }
            else if (expr is NameExpression)
            {
                if (ignoreDataModel)
                {
                    return expr;
                }
                NameExpression nameExpression = expr as NameExpression;
                // This is the reverse direction. A local name defined in model's own scope is
                // turned into an external name bound to model. Names not scoped there stay local
                // NameExpressions.
                if (HasScopeName(model, nameExpression.Name))
                {
                    return new ExternalNameExpression(model, nameExpression.Name);
                }
            }
            else if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unaryOperatorExpression = (UnaryOperatorExpression)expr;
                // The composite cases mirror AdjustExpressionByCustomName: a parent is rebuilt
                // only when a child result is a new instance.
                Expression expression = this.ExternalizeExpression(unaryOperatorExpression.Arg, model);
                if (!ReferenceEquals(expression, unaryOperatorExpression.Arg))
                {
                    return new UnaryOperatorExpression(unaryOperatorExpression.Operator, expression);
                }
            }
            else if (expr is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)expr;
                Expression expression2 = this.ExternalizeExpression(binaryOperatorExpression.Arg0, model);
                Expression expression3 = this.ExternalizeExpression(binaryOperatorExpression.Arg1, model);
                if (!ReferenceEquals(expression2, binaryOperatorExpression.Arg0) || !ReferenceEquals(expression3, binaryOperatorExpression.Arg1))
                {
                    return new BinaryOperatorExpression(binaryOperatorExpression.Operator, expression2, expression3);
                }
            }
            else if (expr is MultiRangeExpression)
            {
                MultiRangeExpression multiRangeExpression = (MultiRangeExpression)expr;
                Expression expression4 = this.ExternalizeExpression(multiRangeExpression.FirstReference, model);
                Expression expression5 = this.ExternalizeExpression(multiRangeExpression.LastReference, model);
                if (!ReferenceEquals(expression4, multiRangeExpression.FirstReference) || !ReferenceEquals(expression5, multiRangeExpression.LastReference))
                {
                    return new MultiRangeExpression(expression4, expression5);
                }
            }
            else if (expr is FunctionExpression)
            {
                FunctionExpression functionExpression = (FunctionExpression)expr;
                FunctionInfo function = functionExpression.Function;
                bool flag = false;
                Expression[] array = new Expression[functionExpression.ArgCount];
                for (int i = 0; i < functionExpression.ArgCount; i++)
                {
                    // Arguments whose values the function ignores are copied as they are, so cell
                    // or range references in those slots stay local and are not bound to model.
                    if (function == null || !function.IgnoresValues(i))
                    {
                        Expression expression6 = this.ExternalizeExpression(functionExpression.GetArg(i), model);
                        if (!ReferenceEquals(expression6, functionExpression.GetArg(i)))
                        {
                            flag = true;
                        }
                        array[i] = expression6;
                    }
                    else
                    {
                        array[i] = functionExpression.GetArg(i);
                    }
                }
                if (flag)
                {
                    if (functionExpression.Function != null)
                    {
                        return new FunctionExpression(functionExpression.Function, array);
                    }
                    return new FunctionExpression(functionExpression.FunctionName, array);
                }
            }
            else if (expr is ParenthesesExpression)
            {
                ParenthesesExpression parenthesesExpression = (ParenthesesExpression)expr;
                Expression expression7 = this.ExternalizeExpression(parenthesesExpression.Arg, model);
                if (!ReferenceEquals(expression7, parenthesesExpression.Arg))
                {
                    return new ParenthesesExpression(expression7);
                }
            }
            // Any other node kind, and any composite whose children were all unchanged, is
            // returned as the same instance.
            return expr;
        }

        /// <summary>
        /// Moves external cell, range and name references from oldSource to newSource and leaves
        /// references to any other source alone. Each matching leaf is replaced by a new node with
        /// the same name, or the same coordinates, size and relative flags. Local cells, ranges and
        /// names carry no source and are returned unchanged.
        /// </summary>
        internal Expression RebindExternalExpression(Expression expr, object newSource, object oldSource)
        {
            if (expr is ExternalCellExpression)
            {
                ExternalCellExpression externalCellExpression = expr as ExternalCellExpression;
                // Only a reference bound to oldSource is moved. If an expression refers to models
                // A and B and oldSource is A, only the A references get newSource.
                if (externalCellExpression.Source == oldSource)
                {
                    return new ExternalCellExpression(newSource, externalCellExpression.Row, externalCellExpression.Column, externalCellExpression.RowRelative, externalCellExpression.ColumnRelative);
                }
            }
            else if (expr is ExternalNameExpression)
            {
                ExternalNameExpression externalNameExpression = expr as ExternalNameExpression;
                if (externalNameExpression.Source == oldSource)
                {
                    return new ExternalNameExpression(newSource, externalNameExpression.Name);
                }
            }
            else if (expr is ExternalRangeExpression)
            {
                ExternalRangeExpression externalRangeExpression = expr as ExternalRangeExpression;
                if (externalRangeExpression.Source == oldSource)
                {
                    // Row, column, row count, column count and both relative flags are copied, so
                    // only the model binding changes.
                    return new ExternalRangeExpression(newSource, externalRangeExpression.Row, externalRangeExpression.Column, externalRangeExpression.RowCount, externalRangeExpression.ColumnCount, externalRangeExpression.RowRelative, externalRangeExpression.ColumnRelative);
                }
            }
            else if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unaryOperatorExpression = (UnaryOperatorExpression)expr;
                // Composite nodes are walked as in the other two rewriters, rebuilding nodes only
                // along the path to a changed leaf.
                Expression expression = this.RebindExternalExpression(unaryOperatorExpression.Arg, newSource, oldSource);
                if (!ReferenceEquals(expression, unaryOperatorExpression.Arg))
                {
                    return new UnaryOperatorExpression(unaryOperatorExpression.Operator, expression);
                }
            }
            else if (expr is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)expr;
                Expression expression2 = this.RebindExternalExpression(binaryOperatorExpression.Arg0, newSource, oldSource);
                Expression expression3 = this.RebindExternalExpression(binaryOperatorExpression.Arg1, newSource, oldSource);
                if (!ReferenceEquals(expression2, binaryOperatorExpression.Arg0) || !ReferenceEquals(expression3, binaryOperatorExpression.Arg1))
                {
                    return new BinaryOperatorExpression(binaryOperatorExpression.Operator, expression2, expression3);
                }
            }
            else if (expr is MultiRangeExpression)
            {
                MultiRangeExpression multiRangeExpression = (MultiRangeExpression)expr;
                Expression expression4 = this.RebindExternalExpression(multiRangeExpression.FirstReference, newSource, oldSource);
                Expression expression5 = this.RebindExternalExpression(multiRangeExpression.LastReference, newSource, oldSource);
                if (!ReferenceEquals(expression4, multiRangeExpression.FirstReference) || !ReferenceEquals(expression5, multiRangeExpression.LastReference))
                {
                    return new MultiRangeExpression(expression4, expression5);
                }
            }
            else if (expr is FunctionExpression)
            {
                FunctionExpression functionExpression = (FunctionExpression)expr;
                FunctionInfo function = functionExpression.Function;
                bool flag = false;
                Expression[] array = new Expression[functionExpression.ArgCount];
                for (int i = 0; i < functionExpression.ArgCount; i++)
                {
                    // Arguments whose values are ignored keep their original source, even if it is
                    // oldSource.
                    if (function == null || !function.IgnoresValues(i))
                    {
                        Expression expression6 = this.RebindExternalExpression(functionExpression.GetArg(i), newSource, oldSource);
                        if (!ReferenceEquals(expression6, functionExpression.GetArg(i)))
                        {
                            flag = true;
                        }
                        array[i] = expression6;
                    }
                    else
                    {
                        array[i] = functionExpression.GetArg(i);
                    }
                }
                if (flag)
                {
                    if (functionExpression.Function != null)
                    {
                        return new FunctionExpression(functionExpression.Function, array);
                    }
                    return new FunctionExpression(functionExpression.FunctionName, array);
                }
            }
            else if (expr is ParenthesesExpression)
            {
                ParenthesesExpression parenthesesExpression = (ParenthesesExpression)expr;
                Expression expression7 = this.RebindExternalExpression(parenthesesExpression.Arg, newSource, oldSource);
                if (!ReferenceEquals(expression7, parenthesesExpression.Arg))
                {
                    return new ParenthesesExpression(expression7);
                }
            }
            // Returns the input instance when no leaf matched oldSource; ResolveSheetCustomName
            // relies on this to return null.
            return expr;
        }

        /// <summary>
        /// Forwards expr, builder, row, column and r1c1 unchanged to AppendExpression with its last
        /// argument fixed at false, and returns that call's result.
        /// </summary>
        private bool AppendExpressionText(Expression expr, StringBuilder builder, int row, int column, bool r1c1)
        {
            return this.AppendExpression(expr, builder, row, column, r1c1, false);
        }
    }

}
