/*
 * Walks parsed formula expression trees to classify them: it peels parentheses and recurses
 * through operators, multi-range ends and function arguments to collect relativity and shape
 * flags, and it tests for table references, name references and top-level range results.
 * GetRestrictedConditions combines these tests into the set of requested restrictions a formula
 * breaks. External expression consumers are attached through IObjectExpressionSupport, each mapped
 * in expressionConsumers to a FormulaManager that parses, formats and evaluates its formulas;
 * every call except attach and the two parse helpers needs the consumer attached first. The sparse
 * per-cell, per-row and per-column calc indexes are filled lazily, and range changes walk them to
 * mark formulas dirty or to reset or notify their dependents, passing the same range to the change
 * tracker when one exists.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using Expression = FarPoint.CalcEngine.Expression;

namespace FarPoint.Win.Spread.Model
{
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport,
        IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3,
        ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing,
        IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport,
        IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2,
        IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport,
        IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
    {
        /// <summary>
        /// ORs FormulaContextType flags over the whole tree, starting from General, which a null
        /// expression returns unchanged. A reference relative in both row and column adds
        /// RelativeReference, one relative in only one direction adds SemiRelativeReference, and a
        /// fully absolute one adds nothing. Array literals add IsArrayExpression, multi-ranges add
        /// IsMultiRangeExpression and context-sensitive functions add SensitiveContext. Different
        /// references can add different flags, so =A1+$B1 yields both RelativeReference and
        /// SemiRelativeReference.
        /// </summary>
        internal FormulaContextType ComputeContextType(Expression expression)
        {
            FormulaContextType result = FormulaContextType.General;
            if (expression == null)
                return result;

            // Parentheses never change the classification, so every wrapping layer is removed
            // first; ((A1)) is classified exactly as A1.
            while (expression is ParenthesesExpression)
                expression = ((ParenthesesExpression)expression).Arg;

            // Numbers, booleans, strings, errors and missing arguments carry no position
            // dependence and return the flags unchanged.
            if (expression is DoubleExpression) return result;
            if (expression is BooleanExpression) return result;
            if (expression is StringExpression) return result;
            if (expression is ErrorExpression) return result;
            // An array literal is flagged but its elements are not inspected.
            if (expression is ArrayExpression) { result |= FormulaContextType.IsArrayExpression; return result; }
            if (expression is MissingArgumentExpression) return result;
            if (expression is CellExpression)
            {
                CellExpression cell = (CellExpression)expression;
                // For A1 both parts are relative, giving RelativeReference; for $A1 or A$1 only
                // one is, giving SemiRelativeReference; $A$1 adds no flag.
                if ((cell.RowRelative) && (cell.ColumnRelative))
                    result |= FormulaContextType.RelativeReference;
                else if ((cell.RowRelative) || (cell.ColumnRelative))
                    result |= FormulaContextType.SemiRelativeReference;
                return result;
            }

            if (expression is RangeExpression)
            {
                RangeExpression range = (RangeExpression)expression;
                if ((range.RowRelative) && (range.ColumnRelative))
                    result |= FormulaContextType.RelativeReference;
                else if ((range.RowRelative) || (range.ColumnRelative))
                    result |= FormulaContextType.SemiRelativeReference;
                return result;
            }

            if (expression is ExternalCellExpression)
            {
                ExternalCellExpression externalCell = (ExternalCellExpression)expression;
                // An external reference counts only when calcContext can resolve its source to a
                // sheet; an unresolved source leaves the result General whatever the relativity of
                // the reference.
                DefaultSheetDataModel sheet = calcContext.ToSheet(externalCell.Source);
                if (sheet != null)
                {
                    if ((externalCell.RowRelative) && (externalCell.ColumnRelative))
                        result |= FormulaContextType.RelativeReference;
                    else if ((externalCell.RowRelative) || (externalCell.ColumnRelative))
                        result |= FormulaContextType.SemiRelativeReference;
                }
                return result;
            }

            if (expression is ExternalRangeExpression)
            {
                ExternalRangeExpression externalRange = (ExternalRangeExpression)expression;
                DefaultSheetDataModel sheet = calcContext.ToSheet(externalRange.Source);
                if (sheet != null)
                {
                    if ((externalRange.RowRelative) && (externalRange.ColumnRelative))
                        result |= FormulaContextType.RelativeReference;
                    else if ((externalRange.RowRelative) || (externalRange.ColumnRelative))
                        result |= FormulaContextType.SemiRelativeReference;
                }
                return result;
            }

            if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
                // Operators add no flag of their own; the result is the union of their operands'
                // flags.
                return result | ComputeContextType(unary.Arg);
            }

            if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
                return result | ComputeContextType(binary.Arg0) | ComputeContextType(binary.Arg1);
            }

            if (expression is MultiRangeExpression)
            {
                MultiRangeExpression multiRange = (MultiRangeExpression)expression;
                // The multi-range flag is set for the node itself, then both end references add
                // their relativity, so a relative multi-range reports IsMultiRangeExpression
                // together with RelativeReference.
                result |= FormulaContextType.IsMultiRangeExpression;
                return result | ComputeContextType(multiRange.FirstReference) | ComputeContextType(multiRange.LastReference);
            }

            if (expression is FunctionExpression)
            {
                FunctionExpression function = (FunctionExpression)expression;
                FunctionInfo info = function.Function;
                int argCount = function.ArgCount;
                // A call with no bound FunctionInfo is resolved by name as a custom function. If
                // none is found, or the argument count falls outside MinArgs..MaxArgs (for example
                // 3 arguments where MaxArgs is 2), the call returns General and its arguments are
                // not examined.
                if (info == null)
                {
                    info = FindCustomFunction(function.FunctionName);
                    if (info == null)
                        return result;
                    if ((argCount < info.MinArgs) || (info.MaxArgs < argCount))
                        return result;
                }
                if (info.IsContextSensitive)
                    result |= FormulaContextType.SensitiveContext;
                // Once SensitiveContext and SemiRelativeReference are both set the walk stops, so
                // the remaining arguments are not visited and any flags they would add are not
                // reported.
                if (((result & FormulaContextType.SensitiveContext) == FormulaContextType.SensitiveContext) && ((result & FormulaContextType.SemiRelativeReference) == FormulaContextType.SemiRelativeReference))
                    return result;
                // Arguments are visited left to right with the same early exit after each one; a
                // function that is not context sensitive still gets every argument examined.
                for (int argIndex = 0; argIndex < argCount; argIndex++)
                {
                    result |= ComputeContextType(function.GetArg(argIndex));
                    if (((result & FormulaContextType.SensitiveContext) == FormulaContextType.SensitiveContext) && ((result & FormulaContextType.SemiRelativeReference) == FormulaContextType.SemiRelativeReference))
                        return result;
                }
                return result;
            }

            // Names are not expanded here, so a name or external name reference reports General
            // even when its definition holds relative references.
            if (expression is ExternalNameExpression)
                return FormulaContextType.General;

            if (expression is NameExpression)
                return FormulaContextType.General;

            if (expression is TableReferenceExpression)
                return result;

            // Any expression class not matched above throws a plain Exception, so a new expression
            // type must be added to this chain and to the Contains walkers below before such trees
            // can reach them.
            throw new Exception();
        }

        /// <summary>
        /// Two expressions are equal when the local parser unparses both, at base row 0 and column
        /// 0, into identical strings under an ordinal, case-sensitive comparison. Trees that differ
        /// in structure but render to the same text therefore compare equal.
        /// </summary>
        public bool CompareExpression(FarPoint.CalcEngine.Expression firstExpr, FarPoint.CalcEngine.Expression secondExpr)
        {
            Parser parser = Parser.LocalSupport;
            string s1 = parser.Unparse(firstExpr, 0, 0, true);
            string s2 = parser.Unparse(secondExpr, 0, 0, true);
            return String.Equals(s1, s2);
        }

        /// <summary>
        /// Returns the subset of the requested conditions that the expression actually breaks,
        /// testing each one only if its flag is present in conditions. For example, with conditions
        /// Table|RelativeFormula, =A1*2 yields RelativeFormula alone. RelativeFormula looks only at
        /// RelativeReference, so a semi-relative formula such as =$A1 does not trip it.
        /// ComputeContextType can run up to three times on the same tree.
        /// </summary>
        internal FormulaRestrictedCondition GetRestrictedConditions(FarPoint.CalcEngine.Expression expression, FormulaRestrictedCondition conditions)
        {
            FormulaRestrictedCondition result = FormulaRestrictedCondition.None;
            if (((conditions & FormulaRestrictedCondition.Table) == FormulaRestrictedCondition.Table) && ContainsTableReference(expression))
                result |= FormulaRestrictedCondition.Table;
            if (((conditions & FormulaRestrictedCondition.RangeResult) == FormulaRestrictedCondition.RangeResult) && ContainsRangeResult(expression))
                result |= FormulaRestrictedCondition.RangeResult;
            if (((conditions & FormulaRestrictedCondition.RelativeFormula) == FormulaRestrictedCondition.RelativeFormula) && ((ComputeContextType(expression) & FormulaContextType.RelativeReference) == FormulaContextType.RelativeReference))
                result |= FormulaRestrictedCondition.RelativeFormula;
            if (((conditions & FormulaRestrictedCondition.MultiRangeExpression) == FormulaRestrictedCondition.MultiRangeExpression) && ((ComputeContextType(expression) & FormulaContextType.IsMultiRangeExpression) == FormulaContextType.IsMultiRangeExpression))
                result |= FormulaRestrictedCondition.MultiRangeExpression;
            if (((conditions & FormulaRestrictedCondition.ArrayExpression) == FormulaRestrictedCondition.ArrayExpression) && ((ComputeContextType(expression) & FormulaContextType.IsArrayExpression) == FormulaContextType.IsArrayExpression))
                result |= FormulaRestrictedCondition.ArrayExpression;
            return result;
        }

        /// <summary>
        /// True when a TableReferenceExpression occurs anywhere in the tree. Names are not
        /// expanded, and unresolved custom functions or calls with an out-of-range argument count
        /// count as containing none.
        /// </summary>
        internal bool ContainsTableReference(FarPoint.CalcEngine.Expression expression)
        {
            if (expression == null) return false;
            while (expression is ParenthesesExpression)
            {
                ParenthesesExpression parentheses = (ParenthesesExpression)expression;
                expression = parentheses.Arg;
            }
            if (expression is DoubleExpression) return false;
            if (expression is BooleanExpression) return false;
            if (expression is StringExpression) return false;
            if (expression is ErrorExpression) return false;
            if (expression is ArrayExpression) return false;
            if (expression is MissingArgumentExpression) return false;
            if (expression is CellExpression) return false;
            if (expression is RangeExpression) return false;
            if (expression is ExternalCellExpression) return false;
            if (expression is ExternalRangeExpression) return false;
            if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
                return ContainsTableReference(unary.Arg);
            }
            if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
                return ContainsTableReference(binary.Arg0) || ContainsTableReference(binary.Arg1);
            }
            if (expression is MultiRangeExpression)
            {
                MultiRangeExpression multiRange = (MultiRangeExpression)expression;
                return ContainsTableReference(multiRange.FirstReference) || ContainsTableReference(multiRange.LastReference);
            }
            if (expression is FunctionExpression)
            {
                FunctionExpression function = (FunctionExpression)expression;
                FunctionInfo info = function.Function;
                int argCount = function.ArgCount;
                if (info == null)
                {
                    // Unbound calls are resolved here through GetCustomFunction, where the other
                    // walkers use FindCustomFunction.
                    info = GetCustomFunction(function.FunctionName);
                    if (info == null)
                        return false;
                    if ((argCount < info.MinArgs) || (info.MaxArgs < argCount))
                        return false;
                }
                bool found = false;
                for (int argIndex = 0; argIndex < argCount; argIndex++)
                    found = found || ContainsTableReference(function.GetArg(argIndex));
                return found;
            }
            if (expression is ExternalNameExpression) return false;
            if (expression is NameExpression) return false;
            if (expression is TableReferenceExpression) return true;

            throw new Exception();
        }

        /// <summary>
        /// Delegates to a shared utility that works on a different Expression type from the rest of
        /// these walkers.
        /// </summary>
        internal bool HasCustomNameReference(GrapeCity.CalcEngine.Expression expression)
        {
            return GrapeCity.Spreadsheet.Win.ExpressionUtils.IsFormulaHasCustomNameReference(expression);
        }

        /// <summary>
        /// Mirrors ContainsTableReference but returns true on a NameExpression or
        /// ExternalNameExpression and false on table references. An unresolved custom function, or
        /// one called with the wrong argument count, hides any names in its arguments.
        /// </summary>
        internal bool ContainsNameReference(FarPoint.CalcEngine.Expression expression)
        {
            if (expression == null) return false;
            while (expression is ParenthesesExpression)
            {
                ParenthesesExpression parentheses = (ParenthesesExpression)expression;
                expression = parentheses.Arg;
            }
            if (expression is DoubleExpression) return false;
            if (expression is BooleanExpression) return false;
            if (expression is StringExpression) return false;
            if (expression is ErrorExpression) return false;
            if (expression is ArrayExpression) return false;
            if (expression is MissingArgumentExpression) return false;
            if (expression is CellExpression) return false;
            if (expression is RangeExpression) return false;
            if (expression is ExternalCellExpression) return false;
            if (expression is ExternalRangeExpression) return false;
            if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
                return ContainsNameReference(unary.Arg);
            }
            if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
                return ContainsNameReference(binary.Arg0) || ContainsNameReference(binary.Arg1);
            }
            if (expression is MultiRangeExpression)
            {
                MultiRangeExpression multiRange = (MultiRangeExpression)expression;
                return ContainsNameReference(multiRange.FirstReference) || ContainsNameReference(multiRange.LastReference);
            }
            if (expression is FunctionExpression)
            {
                FunctionExpression function = (FunctionExpression)expression;
                FunctionInfo info = function.Function;
                int argCount = function.ArgCount;
                if (info == null)
                {
                    info = FindCustomFunction(function.FunctionName);
                    if (info == null)
                        return false;
                    if ((argCount < info.MinArgs) || (info.MaxArgs < argCount))
                        return false;
                }
                bool found = false;
                for (int argIndex = 0; argIndex < argCount; argIndex++)
                    found = found || ContainsNameReference(function.GetArg(argIndex));
                return found;
            }
            if (expression is ExternalNameExpression) return true;
            if (expression is NameExpression) return true;
            if (expression is TableReferenceExpression) return false;

            throw new Exception();
        }

        /// <summary>
        /// Only the outermost node is examined after parentheses are removed: a range, external
        /// range, array literal or table reference returns true. Operators, functions and
        /// multi-ranges are not descended into, so (A1:B2) is true while SUM(A1:B2) and A1:B2+1 are
        /// false.
        /// </summary>
        internal bool ContainsRangeResult(FarPoint.CalcEngine.Expression expression)
        {
            if (expression == null) return false;
            while (expression is ParenthesesExpression)
            {
                ParenthesesExpression parentheses = (ParenthesesExpression)expression;
                expression = parentheses.Arg;
            }
            if (expression is DoubleExpression) return false;
            if (expression is BooleanExpression) return false;
            if (expression is StringExpression) return false;
            if (expression is ErrorExpression) return false;
            if (expression is ArrayExpression) return true;
            if (expression is MissingArgumentExpression) return false;
            if (expression is CellExpression) return false;
            if (expression is RangeExpression) return true;
            if (expression is ExternalCellExpression) return false;
            if (expression is ExternalRangeExpression) return true;
            if (expression is MultiRangeExpression) return false;
            if (expression is UnaryOperatorExpression) return false;
            if (expression is BinaryOperatorExpression) return false;
            if (expression is FunctionExpression) return false;
            if (expression is ExternalNameExpression) return false;
            if (expression is NameExpression) return false;
            if (expression is TableReferenceExpression) return true;
            throw new Exception();
        }

        /// <summary>
        /// Registers a consumer only when it reports at least one cell range; a null consumer or an
        /// empty range list is ignored. An existing manager is reused, so attaching twice keeps one
        /// entry but parses all its formulas again. The provider is set before ParseAllFormulas
        /// runs.
        /// </summary>
        void IObjectExpressionSupport.AttachObjectExpression(IExpressionConsumer consumer)
        {
            if (consumer != null)
            {
                List<CellRange> list = consumer.GetCellRanges();
                if (list != null && list.Count > 0)
                {
                    FormulaManager manager = FindConsumerEntry(consumer);
                    if (manager == null)
                    {
                        manager = new FormulaManager(this, consumer);
                        expressionConsumers.Add(consumer, manager);
                    }
                    consumer.ObjectExpressionProvider = this;
                    manager.ParseAllFormulas();
                }
            }
        }

        Expression IObjectExpressionSupport.ParseFormula(int row, int column, string formula)
        {
            // Parses with this model's own parser at the given position.
            return ParseFormula(row, column, formula);
        }

        /// <summary>
        /// Formats with the local parser in R1C1 or A1 style according to calcContext. A negative
        /// row or column is treated as 0, so formatting at (-1, 5) behaves as (0, 5). If formatting
        /// fails, the text of CalcError.Reference is returned instead of an exception.
        /// </summary>
        string IObjectExpressionSupport.UnparseFormula(int row, int column, Expression expression)
        {
            Parser parser = Parser.LocalSupport;
            string referenceString;
            if (!parser.TryFormatExpression(expression,
                0 <= row ? row : 0,
                0 <= column ? column : 0,
                calcContext.ActiveReferenceStyle == ReferenceStyle.R1C1,
                out referenceString))
            {
                // Returns the reference error string.
                referenceString = CalcError.Reference.ToString();
            }
            return referenceString;
        }

        /// <summary>
        /// Reverses AttachObjectExpression: the manager's formula ranges are cleared, the provider
        /// is unset and the map entry is removed. Returns false for a null consumer or one that was
        /// never attached.
        /// </summary>
        bool IObjectExpressionSupport.DetachObjectExpression(IExpressionConsumer consumer)
        {
            if (consumer != null)
            {
                FormulaManager manager = FindConsumerEntry(consumer);
                if (manager == null)
                    return false;
                manager.ClearAllFormulaRanges(true);
                consumer.ObjectExpressionProvider = null;
                expressionConsumers.Remove(consumer);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reparses the single formula at index. A null consumer is ignored, and an unattached one
        /// throws ArgumentException.
        /// </summary>
        void IObjectExpressionSupport.ModifyObjectExpression(IExpressionConsumer consumer, int index)
        {
            if (consumer != null)
            {
                FormulaManager manager = FindConsumerEntry(consumer);
                if (manager == null)
                    throw new ArgumentException(SpreadResources.Strings.GetString("IObjectExpressionSupport.NotAttachException"));
                manager.LoadFormula(index);
            }
        }

        /// <summary>
        /// Evaluates formula index at the given row and column, passing the manager's dependency
        /// node to EvaluateExpressionWith. Null comes back for a null consumer, for an index
        /// outside 0..FormulaCount-1, or when the expression or its dependency node is missing. The
        /// bounds test runs before the lookup, so an out-of-range index on an unattached consumer
        /// returns null rather than throwing.
        /// </summary>
        object IObjectExpressionSupport.GetValue(IExpressionConsumer consumer, int index, int row, int column)
        {
            if (consumer != null && index >= 0 && index < consumer.FormulaCount)
            {
                FormulaManager manager = FindConsumerEntry(consumer);
                if (manager != null)
                {
                    Expression expression = manager.GetExpression(index);
                    CalcNode node = manager.GetDependencies(index);
                    if (expression == null || node == null)
                        return null;
                    return EvaluateExpressionWith(expression, row, column, false, true, true, node);
                }
                if (manager == null)
                    throw new ArgumentException(SpreadResources.Strings.GetString("IObjectExpressionSupport.NotAttachException"));
            }
            return null;
        }

        /// <summary>
        /// Classifies the stored expression at index with ComputeContextType; an unattached
        /// consumer throws ArgumentException.
        /// </summary>
        FormulaContextType IObjectExpressionSupport.GetFormulaContextType(IExpressionConsumer consumer, int index)
        {
            FormulaManager manager = FindConsumerEntry(consumer);
            if (manager == null)
                throw new ArgumentException(SpreadResources.Strings.GetString("IObjectExpressionSupport.NotAttachException"));
            return ComputeContextType(manager.GetExpression(index));
        }

        /// <summary>
        /// Supplies no adjusting formula info: every call returns null.
        /// </summary>
        List<RangeElement<ExpressionConsumerFormulaInfo>> IObjectExpressionSupport.GetAdjustingFormulaInfo(IExpressionConsumer consumer)
        {
            return null;
        }

        /// <summary>
        /// Returns the parsed expression the manager holds for index; an unattached consumer throws
        /// ArgumentException.
        /// </summary>
        Expression IObjectExpressionSupport.GetExpression(IExpressionConsumer consumer, int index)
        {
            FormulaManager manager = FindConsumerEntry(consumer);
            if (manager == null)
                throw new ArgumentException(SpreadResources.Strings.GetString("IObjectExpressionSupport.NotAttachException"));
            return manager.GetExpression(index);
        }

        /// <summary>
        /// Formats the stored formula at index in the requested reference style; an unattached
        /// consumer throws ArgumentException.
        /// </summary>
        string IObjectExpressionSupport.GetFormula(IExpressionConsumer consumer, int index, ReferenceStyle style)
        {
            FormulaManager manager = FindConsumerEntry(consumer);
            if (manager == null)
                throw new ArgumentException(SpreadResources.Strings.GetString("IObjectExpressionSupport.NotAttachException"));
            return manager.FormatFormula(index, style);
        }

        /// <summary>
        /// Looks up the CellCalc for a cell in formulaCellIndex and, when create is true, stores a
        /// new one if none exists. Negative coordinates always return null and never create an
        /// entry, so a -1 whole-row or whole-column marker cannot reach the index.
        /// </summary>
        internal CellCalc GetCellObject(int row, int column, bool create)
        {
            CellCalc result = null;
            if (0 <= row && 0 <= column)
            {
                result = (CellCalc)formulaCellIndex[row, column];
                if (create && result == null)
                {
                    result = new CellCalc(this, row, column);
                    formulaCellIndex[row, column] = result;
                }
            }
            return result;
        }

        /// <summary>
        /// Row counterpart of GetCellObject using rowFormulaIndex; a negative row returns null.
        /// </summary>
        internal RowCalc GetRowObject(int row, bool create)
        {
            RowCalc result = null;
            if (0 <= row)
            {
                result = (RowCalc)rowFormulaIndex[row];
                if (create && result == null)
                {
                    result = new RowCalc(this, row);
                    rowFormulaIndex[row] = result;
                }
            }
            return result;
        }

        /// <summary>
        /// Column counterpart of GetCellObject using columnFormulaIndex; a negative column returns
        /// null.
        /// </summary>
        internal ColumnCalc GetColumnObject(int column, bool create)
        {
            ColumnCalc result = null;
            if (0 <= column)
            {
                result = (ColumnCalc)columnFormulaIndex[column];
                if (create && result == null)
                {
                    result = new ColumnCalc(this, column);
                    columnFormulaIndex[column] = result;
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the DependencyTracker on first request when create is true; with create false
        /// the result may be null.
        /// </summary>
        internal DependencyTracker GetChangeLog(bool create)
        {
            if (create && ChangeTracker == null)
                ChangeTracker = new DependencyTracker(this);
            return ChangeTracker;
        }

        /// <summary>
        /// Walks the stored cell formulas inside the block starting at (row, column), linking a
        /// CellCalc for each one into calcContext's dirty list. For row 2 and rowCount 3, rows 2, 3
        /// and 4 are visited; the sparse Get and Find helpers return -1 once nothing is left.
        /// </summary>
        private void MarkCellsDirty(int row, int column, int rowCount, int columnCount)
        {
            int cellRow = cellFormulas2.GetNextRow(row);
            while (-1 != cellRow && cellRow < row + rowCount)
            {
                int cellColumn = cellFormulas2.GetNextColumn(cellRow, column);
                while (-1 != cellColumn && cellColumn < column + columnCount)
                {
                    // Only slots holding a formula get a CellCalc, created on demand so that the
                    // dirty link has an object to point at.
                    if (cellFormulas2[cellRow, cellColumn] != null)
                    {
                        CellCalc cell = GetCellObject(cellRow, cellColumn, true);
                        calcContext.LinkDirtyCell(cell);
                    }
                    cellColumn = cellFormulas2.FindNextColumn(cellRow, cellColumn);
                }
                cellRow = cellFormulas2.FindNextRow(cellRow);
            }
        }

        /// <summary>
        /// Links a RowCalc for every row formula in row..row+count-1 into the dirty list, skipping
        /// empty slots.
        /// </summary>
        private void MarkRowsDirty(int row, int count)
        {
            int rowIndex = rowFormulas3.GetNonNullAtOrAfter(row);
            while (-1 != rowIndex && rowIndex < row + count)
            {
                if (rowFormulas3[rowIndex] != null)
                {
                    RowCalc rowCalc = GetRowObject(rowIndex, true);
                    calcContext.LinkDirtyRow(rowCalc);
                }
                rowIndex = rowFormulas3.GetNextNonNull(rowIndex);
            }
        }

        /// <summary>
        /// Links a ColumnCalc for every column formula in column..column+count-1 into the dirty
        /// list, skipping empty slots.
        /// </summary>
        private void MarkColumnsDirty(int column, int count)
        {
            int columnIndex = columnFormulas2.GetNonNullAtOrAfter(column);
            while (-1 != columnIndex && columnIndex < column + count)
            {
                if (columnFormulas2[columnIndex] != null)
                {
                    ColumnCalc columnCalc = GetColumnObject(columnIndex, true);
                    calcContext.LinkDirtyColumn(columnCalc);
                }
                columnIndex = columnFormulas2.GetNextNonNull(columnIndex);
            }
        }

        /// <summary>
        /// Resets dependents of the calc objects in the range without notifying them.
        /// </summary>
        private void NotifyRangeChanged(int row, int column, int rowCount, int columnCount)
        {
            ApplyRangeStateChange(row, column, rowCount, columnCount, true, false);
        }

        /// <summary>
        /// Invalidates tracked objects in the range only when a change tracker already exists; none
        /// is created here.
        /// </summary>
        private void ForwardChangeLog(int row, int column, int rowCount, int columnCount)
        {
            if (ChangeTracker != null)
            {
                ChangeTracker.InvalidateObjectsInRange(row, column, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Resets and/or notifies the dependents of every existing calc object touching the range,
        /// and does nothing when both flags are false. A row or column of -1 means the whole sheet
        /// in that direction, bounded by rowCount2 or columnCount2. Each case walks cell objects,
        /// then row objects, then column objects, and finally hands the unchanged arguments, -1
        /// values included, to the change tracker. Coordinates below -1 match no case and change
        /// nothing.
        /// </summary>
        private void ApplyRangeStateChange(int row, int column, int rowCount, int columnCount, bool resetDependents, bool notifyDependents)
        {
            if (resetDependents || notifyDependents)
            {
                // Block case. For row 1, column 2, rowCount 2 and columnCount 3: the cells in rows
                // 1-2 and columns 2-4 are visited, every RowCalc in rows 1-2 is handled for
                // columns 2, 3 and 4, and every ColumnCalc in columns 2-4 is handled for rows 1
                // and 2.
                if (0 <= row && 0 <= column)
                {
                    int cellRow = formulaCellIndex.GetNextRow(row);
                    while (-1 != cellRow && cellRow < row + rowCount)
                    {
                        int cellColumn = formulaCellIndex.GetNextColumn(cellRow, column);
                        while (-1 != cellColumn && cellColumn < column + columnCount)
                        {
                            // create is false, so the walk only reaches objects that already exist
                            // and never allocates calc objects.
                            CellCalc cell = GetCellObject(cellRow, cellColumn, false);
                            if (cell != null)
                            {
                                if (resetDependents)
                                    cell.ResetDependents();
                                if (notifyDependents)
                                    cell.NotifyDependents();
                            }
                            cellColumn = formulaCellIndex.FindNextColumn(cellRow, cellColumn);
                        }
                        cellRow = formulaCellIndex.FindNextRow(cellRow);
                    }

                    // A row formula covers the whole row, so each affected row object is told
                    // about every column inside the block.
                    int rowIndex = rowFormulaIndex.GetNonNullAtOrAfter(row);
                    while (-1 != rowIndex && rowIndex < row + rowCount)
                    {
                        RowCalc rowCalc = GetRowObject(rowIndex, false);
                        if (rowCalc != null)
                        {
                            for (int col = column; col < column + columnCount; col++)
                            {
                                if (resetDependents)
                                    rowCalc.Invalidate(col);
                                if (notifyDependents)
                                    rowCalc.NotifyChanged(col);
                            }
                        }
                        rowIndex = rowFormulaIndex.GetNextNonNull(rowIndex);
                    }

                    // Likewise each column object is told about every row inside the block.
                    int columnIndex = columnFormulaIndex.GetNonNullAtOrAfter(column);
                    while (-1 != columnIndex && columnIndex < column + columnCount)
                    {
                        ColumnCalc columnCalc = GetColumnObject(columnIndex, false);
                        if (columnCalc != null)
                        {
                            for (int rw = row; rw < row + rowCount; rw++)
                            {
                                if (resetDependents)
                                    columnCalc.ResetDependents(rw);
                                if (notifyDependents)
                                    columnCalc.NotifyDependents(rw);
                            }
                        }
                        columnIndex = columnFormulaIndex.GetNextNonNull(columnIndex);
                    }

                    if (ChangeTracker != null)
                    {
                        if (resetDependents)
                            ChangeTracker.UpdateDependentsInRange(row, column, rowCount, columnCount);
                        if (notifyDependents)
                            ChangeTracker.InvalidateDependentsInRange(row, column, rowCount, columnCount);
                    }
                }
                else if (0 <= row && -1 == column)
                {
                    int cellRow = formulaCellIndex.GetNextRow(row);
                    while (-1 != cellRow && cellRow < row + rowCount)
                    {
                        int cellColumn = formulaCellIndex.GetNextColumn(cellRow, 0);
                        while (-1 != cellColumn && cellColumn < columnCount2)
                        {
                            CellCalc cell = GetCellObject(cellRow, cellColumn, false);
                            if (cell != null)
                            {
                                if (resetDependents)
                                    cell.ResetDependents();
                                if (notifyDependents)
                                    cell.NotifyDependents();
                            }
                            cellColumn = formulaCellIndex.FindNextColumn(cellRow, cellColumn);
                        }
                        cellRow = formulaCellIndex.FindNextRow(cellRow);
                    }

                    int rowIndex = rowFormulaIndex.GetNonNullAtOrAfter(row);
                    while (-1 != rowIndex && rowIndex < row + rowCount)
                    {
                        RowCalc rowCalc = GetRowObject(rowIndex, false);
                        if (rowCalc != null)
                        {
                            if (resetDependents)
                                rowCalc.Invalidate(-1);
                            if (notifyDependents)
                                rowCalc.NotifyChanged(-1);
                        }
                        rowIndex = rowFormulaIndex.GetNextNonNull(rowIndex);
                    }

                    // Every column formula on the sheet is reached, because any of them can cover
                    // the changed rows; a reset goes through NotifyDependentsOf(-1, true) rather
                    // than ResetDependents.
                    int columnIndex = columnFormulaIndex.GetNonNullAtOrAfter(0);
                    while (-1 != columnIndex && columnIndex < columnCount2)
                    {
                        ColumnCalc columnCalc = GetColumnObject(columnIndex, false);
                        if (columnCalc != null)
                        {
                            if (resetDependents)
                                columnCalc.NotifyDependentsOf(-1, true);
                            if (notifyDependents)
                                columnCalc.NotifyDependents(-1);
                        }
                        columnIndex = columnFormulaIndex.GetNextNonNull(columnIndex);
                    }

                    if (ChangeTracker != null)
                    {
                        if (resetDependents)
                            ChangeTracker.UpdateDependentsInRange(row, column, rowCount, columnCount);
                        if (notifyDependents)
                            ChangeTracker.InvalidateDependentsInRange(row, column, rowCount, columnCount);
                    }
                }
                else if (-1 == row && 0 <= column)
                {
                    int cellRow = formulaCellIndex.GetNextRow(0);
                    while (-1 != cellRow && cellRow < rowCount2)
                    {
                        int cellColumn = formulaCellIndex.GetNextColumn(cellRow, column);
                        while (-1 != cellColumn && cellColumn < column + columnCount)
                        {
                            CellCalc cell = GetCellObject(cellRow, cellColumn, false);
                            if (cell != null)
                            {
                                if (resetDependents)
                                    cell.ResetDependents();
                                if (notifyDependents)
                                    cell.NotifyDependents();
                            }
                            cellColumn = formulaCellIndex.FindNextColumn(cellRow, cellColumn);
                        }
                        cellRow = formulaCellIndex.FindNextRow(cellRow);
                    }

                    int columnIndex = columnFormulaIndex.GetNonNullAtOrAfter(column);
                    while (-1 != columnIndex && columnIndex < column + columnCount)
                    {
                        ColumnCalc columnCalc = GetColumnObject(columnIndex, false);
                        if (columnCalc != null)
                        {
                            if (resetDependents)
                                columnCalc.ResetDependents(-1);
                            if (notifyDependents)
                                columnCalc.NotifyDependents(-1);
                        }
                        columnIndex = columnFormulaIndex.GetNextNonNull(columnIndex);
                    }

                    // Every row object on the sheet is reached, but only on a reset, through
                    // NotifyChangedIn(-1, true); a notify-only call leaves row objects untouched.
                    int rowIndex = rowFormulaIndex.GetNonNullAtOrAfter(0);
                    while (-1 != rowIndex && rowIndex < rowCount2)
                    {
                        RowCalc rowCalc = GetRowObject(rowIndex, false);
                        if (rowCalc != null)
                        {
                            if (resetDependents)
                                rowCalc.NotifyChangedIn(-1, true);
                        }
                        rowIndex = rowFormulaIndex.GetNextNonNull(rowIndex);
                    }

                    if (ChangeTracker != null)
                    {
                        if (resetDependents)
                            ChangeTracker.UpdateDependentsInRange(row, column, rowCount, columnCount);
                        if (notifyDependents)
                            ChangeTracker.InvalidateDependentsInRange(row, column, rowCount, columnCount);
                    }
                }
                else if (-1 == row && -1 == column)
                {
                    int cellRow = formulaCellIndex.GetNextRow(0);
                    while (-1 != cellRow && cellRow < rowCount2)
                    {
                        int cellColumn = formulaCellIndex.GetNextColumn(cellRow, 0);
                        while (-1 != cellColumn && cellColumn < columnCount2)
                        {
                            CellCalc cell = GetCellObject(cellRow, cellColumn, false);
                            if (cell != null)
                            {
                                if (resetDependents)
                                    cell.ResetDependents();
                                if (notifyDependents)
                                    cell.NotifyDependents();
                            }
                            cellColumn = formulaCellIndex.FindNextColumn(cellRow, cellColumn);
                        }
                        cellRow = formulaCellIndex.FindNextRow(cellRow);
                    }

                    int rowIndex = rowFormulaIndex.GetNonNullAtOrAfter(0);
                    while (-1 != rowIndex && rowIndex < rowCount2)
                    {
                        RowCalc rowCalc = GetRowObject(rowIndex, false);
                        if (rowCalc != null)
                        {
                            if (resetDependents)
                                rowCalc.Invalidate(-1);
                            if (notifyDependents)
                                rowCalc.NotifyChanged(-1);
                        }
                        rowIndex = rowFormulaIndex.GetNextNonNull(rowIndex);
                    }

                    int columnIndex = columnFormulaIndex.GetNonNullAtOrAfter(0);
                    while (-1 != columnIndex && columnIndex < columnCount2)
                    {
                        ColumnCalc columnCalc = GetColumnObject(columnIndex, false);
                        if (columnCalc != null)
                        {
                            if (resetDependents)
                                columnCalc.ResetDependents(-1);
                            if (notifyDependents)
                                columnCalc.NotifyDependents(-1);
                        }
                        columnIndex = columnFormulaIndex.GetNextNonNull(columnIndex);
                    }

                    if (ChangeTracker != null)
                    {
                        if (resetDependents)
                            ChangeTracker.UpdateDependentsInRange(row, column, rowCount, columnCount);
                        if (notifyDependents)
                            ChangeTracker.InvalidateDependentsInRange(row, column, rowCount, columnCount);
                    }
                }
            }
        }
    }
}
