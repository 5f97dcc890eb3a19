/*
 * Supports formulas for a sheet data model: it records field bindings for columns, classifies
 * parsed expression trees, and manages outside expression consumers. Each consumer is attached
 * through IObjectExpressionSupport, stored in expressionConsumers with a DependentFormulaSet
 * entry, and gets this model as its provider. After that, changes to a block of cells reach it
 * through InvalidateExpressions (recalculation) or UpdateExpressionStates (unbinding). Consumer
 * calls other than attach and detach throw ArgumentException unless the consumer is attached, so
 * attach must come first. The classifiers share one walk: strip parentheses, switch on node kind,
 * recurse into operands or arguments, and throw on an unknown kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Win;
using Expression = FarPoint.CalcEngine.Expression;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Models a DataModel and allows users to access and modify row and column data.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
    {
        #region Data Binding support

        /// <summary>
        /// Stores the name, value type and source index of field fieldIndex in
        /// ColumnBindings[column], replacing any earlier entry for that column. Fields come from
        /// the DataTable columns when GetDataTable returns a table; otherwise they come from the
        /// item properties of the list source. With neither source, or with a list whose
        /// ItemPropertyCount is 0, nothing is written.
        /// </summary>
        private void SetColumnInfo(int column, int fieldIndex)
        {
            DataTable tab = GetDataTable();
            if (tab != null)
            {
                // Valid indexes run from 0 to Columns.Count - 1; with three columns, a fieldIndex
                // of 3 or -1 throws ArgumentOutOfRangeException before anything is stored.
                if (fieldIndex < 0 || fieldIndex >= tab.Columns.Count)
                {
                    throw new ArgumentOutOfRangeException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex"), fieldIndex));
                }

                DataColumn col = tab.Columns[fieldIndex];
                if (col != null)
                {
                    // The binding is built on a fresh default value and then stored whole, so no
                    // field of an older binding for this column carries over.
                    ColumnInfo info = default(ColumnInfo);
                    info.Name = col.ColumnName;
                    info.ValueType = col.DataType;
                    info.Index = fieldIndex;
                    ColumnBindings[column] = info;
                }
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {
                    Type t = ItemType;
                    // Field positions for list items count only once ItemType exposes properties;
                    // an empty property set leaves ColumnBindings unchanged instead of throwing.
                    if (ItemPropertyCount > 0)
                    {
                        PropertyDescriptorCollection pdc = GetItemProperties2(t, false);

                        // The same range rule as the table branch holds, checked against the
                        // property descriptor count.
                        if (fieldIndex < 0 || fieldIndex >= pdc.Count)
                        {
                            throw new ArgumentOutOfRangeException(String.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex"), fieldIndex));
                        }

                        PropertyDescriptor prop = pdc[fieldIndex];
                        if (prop != null)
                        {
                            ColumnInfo info = default(ColumnInfo);
                            info.Name = prop.Name;
                            info.ValueType = prop.PropertyType;
                            info.Index = fieldIndex;
                            ColumnBindings[column] = info;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks attached consumers for recalculation when their formulas touch the changed block
        /// of rows and columns. A block that starts at row 0, column 0 and spans exactly rowCount2
        /// by columnCount2 recalculates every consumer without testing ranges; any other block
        /// tests each consumer's ranges.
        /// </summary>
        private void InvalidateExpressions(int row, int column, int rowCount, int columnCount)
        {
            if (row != 0 || column != 0 || rowCount != rowCount2 || columnCount != columnCount2)
            {
                CellRange modifiedRange = new CellRange(row, column, rowCount, columnCount);
                // The extended range reaches one row past the block and is consulted only for
                // TableColumnExpressionConsumer entries. Example: changing row 5 with rowCount 5
                // covers rows 5 to 9, and the extended range covers 5 to 10, so a table-column
                // consumer that reads only row 10 still recalculates.
                CellRange modifiedRangeExt = new CellRange(row, column, rowCount + 1, columnCount);
                TableColumnExpressionConsumer bindingConsumer;
                foreach (DependentFormulaSet n in expressionConsumers.Values)
                {
                    // Consumers that hit the exact block are recalculated first; the extended test
                    // below is reached only when this one fails.
                    if (CellRangeConverter2.AnyRangeIntersects(n.GetRange(), modifiedRange))
                    {
                        n.RecalcFormula();
                    }
                    else if ((bindingConsumer = n.Consumer as TableColumnExpressionConsumer) != null)
                    {
                        if (CellRangeConverter2.AnyRangeIntersects(n.GetRange(), modifiedRangeExt))
                        {
                            n.RecalcFormula();
                        }
                    }
                }
            }
            else
            {
                // Whole-sheet case: every registered consumer recalculates, whatever its ranges.
                foreach (DependentFormulaSet n in expressionConsumers.Values)
                {
                    n.RecalcFormula();
                }
            }
        }
        /// <summary>
        /// The recalc argument is passed unchanged to each selected entry's Unbind;
        /// InvalidateExpressions selects consumers by the same rules.
        /// </summary>
        internal void UpdateExpressionStates(int row, int column, int rowCount, int columnCount, bool recalc)
        {
            // Same range selection as InvalidateExpressions, but each consumer releases the
            // references its formulas registered instead of being queued for recalculation.
            if (row != 0 || column != 0 || rowCount != rowCount2 || columnCount != columnCount2)
            {
                CellRange modifiedRange = new CellRange(row, column, rowCount, columnCount);
                // As in InvalidateExpressions, table-column consumers also match one row beyond
                // the block.
                CellRange modifiedRangeExt = new CellRange(row, column, rowCount + 1, columnCount);
                TableColumnExpressionConsumer bindingConsumer;
                foreach (DependentFormulaSet n in expressionConsumers.Values)
                {
                    if (CellRangeConverter2.AnyRangeIntersects(n.GetRange(), modifiedRange))
                    {
                        n.Unbind(recalc);
                    }
                    else if ((bindingConsumer = n.Consumer as TableColumnExpressionConsumer) != null)
                    {
                        if (CellRangeConverter2.AnyRangeIntersects(n.GetRange(), modifiedRangeExt))
                        {
                            n.Unbind(recalc);
                        }
                    }
                }
            }
            else
            {
                // Whole-sheet case: every consumer is unbound, with no range tests.
                foreach (DependentFormulaSet n in expressionConsumers.Values)
                {
                    n.Unbind(recalc);
                }
            }
        }

        #endregion Data Binding support

        #region IExpressionSupport

        /// <summary>
        /// Returns the entry stored for an attached consumer, or null when it is not in
        /// expressionConsumers. Callers choose what null means: attach creates an entry, detach
        /// returns false, and most other members throw ArgumentException.
        /// </summary>
        internal DependentFormulaSet FindConsumerEntry(IExpressionConsumer expressionConsumer)
        {
            DependentFormulaSet ecn;
            if (!expressionConsumers.TryGetValue(expressionConsumer, out ecn))
            {
                return null;
            }
            return ecn;
        }

        /// <summary>
        /// Builds a set of FormulaContextType flags over the whole tree, starting from General.
        /// Literals, missing arguments, names and table references add nothing. An array adds
        /// IsArrayExpression. A reference adds RelativeReference when both row and column are
        /// relative and SemiRelativeReference when only one is. Operators, multi-ranges and
        /// function arguments merge the flags of their children. A null expression yields General.
        /// </summary>
        internal FormulaContextType GetFormulaContext(Expression expression)
        {
            FormulaContextType result = FormulaContextType.General;

            if (expression == null)
            {
                return result;
            }

            // Nested parentheses are peeled so that ((A1)) is classified the same as A1.
            while (expression is ParenthesesExpression)
            {
                ParenthesesExpression pe = (ParenthesesExpression)expression;
                expression = pe.Arg;
            }

            if (expression is DoubleExpression)
            {
                return result;
            }
            else if (expression is BooleanExpression)
            {
                return result;
            }
            if (expression is StringExpression)
            {
                return result;
            }
            else if (expression is ErrorExpression)
            {
                return result;
            }
            else if (expression is ArrayExpression)
            {
                result |= FormulaContextType.IsArrayExpression;
                return result;
            }
            else if (expression is MissingArgumentExpression)
            {
                return result;
            }
            else if (expression is CellExpression)
            {
                CellExpression ce = (CellExpression)expression;
                // Example: A1 gives RelativeReference, $A1 or A$1 gives SemiRelativeReference, and
                // $A$1 adds no reference flag.
                if (ce.RowRelative && ce.ColumnRelative)
                {
                    result |= FormulaContextType.RelativeReference;
                }
                else if (ce.RowRelative || ce.ColumnRelative)
                {
                    result |= FormulaContextType.SemiRelativeReference;
                }
                return result;
            }
            else if (expression is RangeExpression)
            {
                RangeExpression re = (RangeExpression)expression;
                if (re.RowRelative && re.ColumnRelative)
                {
                    result |= FormulaContextType.RelativeReference;
                }
                else if (re.RowRelative || re.ColumnRelative)
                {
                    result |= FormulaContextType.SemiRelativeReference;
                }
                return result;
            }
            else if (expression is ExternalCellExpression)
            {
                ExternalCellExpression ece = (ExternalCellExpression)expression;
                // An external reference adds relative flags only when its source resolves to a
                // sheet model through CalcSettingsStore.AsSheetModel; otherwise the node counts as
                // General.
                DefaultSheetDataModel dataModel = CalcSettingsStore.AsSheetModel(ece.Source);
                if (dataModel != null)
                {
                    if (ece.RowRelative && ece.ColumnRelative)
                    {
                        result |= FormulaContextType.RelativeReference;
                    }
                    else if (ece.RowRelative || ece.ColumnRelative)
                    {
                        result |= FormulaContextType.SemiRelativeReference;
                    }
                    return result;
                }
                return result;
            }
            else if (expression is ExternalRangeExpression)
            {
                ExternalRangeExpression ere = (ExternalRangeExpression)expression;
                DefaultSheetDataModel dataModel = CalcSettingsStore.AsSheetModel(ere.Source);
                if (dataModel != null)
                {
                    if (ere.RowRelative && ere.ColumnRelative)
                    {
                        result |= FormulaContextType.RelativeReference;
                    }
                    else if (ere.RowRelative || ere.ColumnRelative)
                    {
                        result |= FormulaContextType.SemiRelativeReference;
                    }
                    return result;
                }
                return result;
            }
            else if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression oe = (UnaryOperatorExpression)expression;
                result |= GetFormulaContext(oe.Arg);
                return result;
            }
            else if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression oe = (BinaryOperatorExpression)expression;
                result |= GetFormulaContext(oe.Arg0);
                result |= GetFormulaContext(oe.Arg1);
                return result;
            }
            else if (expression is MultiRangeExpression)
            {
                MultiRangeExpression mre = (MultiRangeExpression)expression;
                // IsMultiRangeExpression is set here, and only the first and last references of
                // the multi-range are then searched for relative flags.
                result |= FormulaContextType.IsMultiRangeExpression;
                result |= GetFormulaContext(mre.FirstReference);
                result |= GetFormulaContext(mre.LastReference);
                return result;
            }
            else if (expression is FunctionExpression)
            {
                FunctionExpression fe = (FunctionExpression)expression;
                FunctionInfo info = fe.Function;
                int argCount = fe.ArgCount;

                // A function node without FunctionInfo is looked up among custom functions by
                // name. An unknown name, or an argument count outside MinArgs to MaxArgs (for
                // example 3 arguments when MaxArgs is 2), returns at once without visiting the
                // arguments.
                if (info == null)
                {
                    info = FindCustomFunction(fe.FunctionName);
                    if (info == null)
                    {
                        return result;
                    }
                    if (argCount < info.MinArgs || info.MaxArgs < argCount)
                    {
                        return result;
                    }
                }

                if (info.IsContextSensitive)
                {
                    result |= FormulaContextType.SensitiveContext;
                }

                // The walk stops as soon as both SensitiveContext and SemiRelativeReference are
                // set. Flags that later arguments would add, such as IsArrayExpression or
                // RelativeReference, are then not collected.
                if ((result & FormulaContextType.SensitiveContext) == FormulaContextType.SensitiveContext
                    && (result & FormulaContextType.SemiRelativeReference) == FormulaContextType.SemiRelativeReference)
                {
                    return result;
                }

                for (int i = 0; i < argCount; i++)
                {
                    result |= GetFormulaContext(fe.GetArg(i));

                    // The same stop test is repeated after each argument, so arguments after the
                    // one that completes the pair are skipped.
                    if ((result & FormulaContextType.SensitiveContext) == FormulaContextType.SensitiveContext
                        && (result & FormulaContextType.SemiRelativeReference) == FormulaContextType.SemiRelativeReference)
                    {
                        return result;
                    }
                }
                return result;
            }
            else if (expression is ExternalNameExpression)
            {
                // Names are not resolved to their definitions, so a name that refers to a relative
                // range still counts as General.
                return FormulaContextType.General;
            }
            else if (expression is NameExpression)
            {
                return FormulaContextType.General;
            }
            else if (expression is TableReferenceExpression)
            {
                return result;
            }
            // Any node kind not listed above throws, so a new expression type must be added here
            // and to the three Has* walks.
            throw new Exception();
        }

        /// <summary>
        /// Two expressions count as equal when the local parser unparses them to identical text,
        /// compared ordinally, using the same base cell (0, 0) for both. Relative references are
        /// therefore compared as the same offsets from that base.
        /// </summary>
        public bool CompareExpression(Expression firstExpr, Expression secondExpr)
        {
            Parser parser = Parser.LocalSupport;
            string firstE = parser.Unparse(firstExpr, 0, 0, true);
            string secondE = parser.Unparse(secondExpr, 0, 0, true);
            return string.Equals(firstE, secondE);
        }

        /// <summary>
        /// Returns only those conditions that are both requested in checkEnable and found in the
        /// expression. Conditions that are not requested are never evaluated. Example: requesting
        /// Table and RelativeFormula for SUM(A1:B2) with a built-in SUM finds no table reference
        /// but a fully relative range, so the result is RelativeFormula alone.
        /// </summary>
        internal FormulaRestrictedCondition GetRestrictedConditions(Expression expression, FormulaRestrictedCondition checkEnable)
        {
            FormulaRestrictedCondition result = FormulaRestrictedCondition.None;

            if ((checkEnable & FormulaRestrictedCondition.Table) == FormulaRestrictedCondition.Table
                && HasTableReference(expression))
            {
                result |= FormulaRestrictedCondition.Table;
            }
            if ((checkEnable & FormulaRestrictedCondition.RangeResult) == FormulaRestrictedCondition.RangeResult
                && HasRangeResult(expression))
            {
                result |= FormulaRestrictedCondition.RangeResult;
            }
            // Only fully relative references trigger RelativeFormula; a semi-relative $A1 does
            // not, because the test checks the RelativeReference flag alone.
            if ((checkEnable & FormulaRestrictedCondition.RelativeFormula) == FormulaRestrictedCondition.RelativeFormula
                && (GetFormulaContext(expression) & FormulaContextType.RelativeReference) == FormulaContextType.RelativeReference)
            {
                result |= FormulaRestrictedCondition.RelativeFormula;
            }
            // GetFormulaContext runs again for each of the three context checks that is requested,
            // walking the tree each time.
            if ((checkEnable & FormulaRestrictedCondition.MultiRangeExpression) == FormulaRestrictedCondition.MultiRangeExpression
                && (GetFormulaContext(expression) & FormulaContextType.IsMultiRangeExpression) == FormulaContextType.IsMultiRangeExpression)
            {
                result |= FormulaRestrictedCondition.MultiRangeExpression;
            }
            if ((checkEnable & FormulaRestrictedCondition.ArrayExpression) == FormulaRestrictedCondition.ArrayExpression
                && (GetFormulaContext(expression) & FormulaContextType.IsArrayExpression) == FormulaContextType.IsArrayExpression)
            {
                result |= FormulaRestrictedCondition.ArrayExpression;
            }
            return result;
        }

        /// <summary>
        /// Returns true when a TableReferenceExpression can be reached through parentheses,
        /// operators, multi-range ends or function arguments. References, literals and names are
        /// leaves that return false. A null expression returns false.
        /// </summary>
        internal bool HasTableReference(Expression expression)
        {
            if (expression == null)
            {
                return false;
            }

            while (expression is ParenthesesExpression)
            {
                ParenthesesExpression pe = (ParenthesesExpression)expression;
                expression = pe.Arg;
            }

            if (expression is DoubleExpression)
            {
                return false;
            }
            else if (expression is BooleanExpression)
            {
                return false;
            }
            else if (expression is StringExpression)
            {
                return false;
            }
            else if (expression is ErrorExpression)
            {
                return false;
            }
            else if (expression is ArrayExpression)
            {
                return false;
            }
            else if (expression is MissingArgumentExpression)
            {
                return false;
            }
            else if (expression is CellExpression)
            {
                return false;
            }
            else if (expression is RangeExpression)
            {
                return false;
            }
            else if (expression is ExternalCellExpression)
            {
                return false;
            }
            else if (expression is ExternalRangeExpression)
            {
                return false;
            }
            else if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression oe = (UnaryOperatorExpression)expression;
                return HasTableReference(oe.Arg);
            }
            else if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression oe = (BinaryOperatorExpression)expression;
                return (HasTableReference(oe.Arg0) || HasTableReference(oe.Arg1));
            }
            else if (expression is MultiRangeExpression)
            {
                MultiRangeExpression mre = (MultiRangeExpression)expression;
                return (HasTableReference(mre.FirstReference) || HasTableReference(mre.LastReference));
            }
            else if (expression is FunctionExpression)
            {
                FunctionExpression fe = (FunctionExpression)expression;
                FunctionInfo info = fe.Function;
                int argCount = fe.ArgCount;

                if (info == null)
                {
                    // Unlike the other walks, this one resolves unbound function names with
                    // GetCustomFunction. An unresolved name, or an argument count outside the
                    // function's limits, returns false even when an argument holds a table
                    // reference.
                    info = GetCustomFunction(fe.FunctionName);
                    if (info == null)
                    {
                        return false;
                    }
                    if (argCount < info.MinArgs || info.MaxArgs < argCount)
                    {
                        return false;
                    }
                }

                bool isTableReferenceExpression = false;
                for (int i = 0; i < argCount; i++)
                {
                    // The || skips further recursive calls once a table reference is found, but
                    // the loop itself still runs to argCount.
                    isTableReferenceExpression = isTableReferenceExpression || HasTableReference(fe.GetArg(i));
                }
                return isTableReferenceExpression;
            }
            else if (expression is ExternalNameExpression)
            {
                return false;
            }
            else if (expression is NameExpression)
            {
                return false;
            }
            else if (expression is TableReferenceExpression)
            {
                return true;
            }
            throw new Exception();
        }

        /// <summary>
        /// This overload takes the Expression type from a different namespace than the alias
        /// declared at the top of the file, and hands the whole check to ExpressionUtils.
        /// </summary>
        internal bool HasCustomNameReference(GrapeCity.CalcEngine.Expression expression)
        {
            return ExpressionUtils.IsFormulaHasCustomNameReference(expression);
        }

        /// <summary>
        /// Returns true when a NameExpression or ExternalNameExpression can be reached through
        /// parentheses, operators, multi-range ends or function arguments. Table references and
        /// plain references return false, as does a null expression.
        /// </summary>
        internal bool HasNameReference(Expression expression)
        {
            if (expression == null)
            {
                return false;
            }

            while (expression is ParenthesesExpression)
            {
                ParenthesesExpression pe = (ParenthesesExpression)expression;
                expression = pe.Arg;
            }

            if (expression is DoubleExpression)
            {
                return false;
            }
            else if (expression is BooleanExpression)
            {
                return false;
            }
            else if (expression is StringExpression)
            {
                return false;
            }
            else if (expression is ErrorExpression)
            {
                return false;
            }
            else if (expression is ArrayExpression)
            {
                return false;
            }
            else if (expression is MissingArgumentExpression)
            {
                return false;
            }
            else if (expression is CellExpression)
            {
                return false;
            }
            else if (expression is RangeExpression)
            {
                return false;
            }
            else if (expression is ExternalCellExpression)
            {
                return false;
            }
            else if (expression is ExternalRangeExpression)
            {
                return false;
            }
            else if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression oe = (UnaryOperatorExpression)expression;
                return HasNameReference(oe.Arg);
            }
            else if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression oe = (BinaryOperatorExpression)expression;
                return (HasNameReference(oe.Arg0) || HasNameReference(oe.Arg1));
            }
            else if (expression is MultiRangeExpression)
            {
                MultiRangeExpression mre = (MultiRangeExpression)expression;
                return (HasNameReference(mre.FirstReference) || HasNameReference(mre.LastReference));
            }
            else if (expression is FunctionExpression)
            {
                FunctionExpression fe = (FunctionExpression)expression;
                FunctionInfo info = fe.Function;
                int argCount = fe.ArgCount;

                if (info == null)
                {
                    // A function whose name is unresolved, or whose argument count is out of
                    // range, returns false without inspecting its arguments.
                    info = FindCustomFunction(fe.FunctionName);
                    if (info == null)
                    {
                        return false;
                    }
                    if (argCount < info.MinArgs || info.MaxArgs < argCount)
                    {
                        return false;
                    }
                }

                bool isReferenceExpression = false;
                for (int i = 0; i < argCount; i++)
                {
                    isReferenceExpression = isReferenceExpression || HasNameReference(fe.GetArg(i));
                }
                return isReferenceExpression;
            }
            else if (expression is ExternalNameExpression)
            {
                return true;
            }
            else if (expression is NameExpression)
            {
                return true;
            }
            else if (expression is TableReferenceExpression)
            {
                return false;
            }
            throw new Exception();
        }

        /// <summary>
        /// Looks only at the top node after removing parentheses and never recurses. Ranges,
        /// external ranges, arrays and table references return true; operators, functions,
        /// multi-ranges, single cells and names return false. Example: =A1:B2 and ={1,2} are true,
        /// and =SUM(A1:B2) and =A1:B2+1 are false.
        /// </summary>
        internal bool HasRangeResult(Expression expression)
        {
            if (expression == null)
            {
                return false;
            }

            while (expression is ParenthesesExpression)
            {
                ParenthesesExpression pe = (ParenthesesExpression)expression;
                expression = pe.Arg;
            }

            if (expression is DoubleExpression)
            {
                return false;
            }
            else if (expression is BooleanExpression)
            {
                return false;
            }
            else if (expression is StringExpression)
            {
                return false;
            }
            else if (expression is ErrorExpression)
            {
                return false;
            }
            else if (expression is ArrayExpression)
            {
                return true;
            }
            else if (expression is MissingArgumentExpression)
            {
                return false;
            }
            else if (expression is CellExpression)
            {
                return false;
            }
            else if (expression is RangeExpression)
            {
                return true;
            }
            else if (expression is ExternalCellExpression)
            {
                return false;
            }
            else if (expression is ExternalRangeExpression)
            {
                return true;
            }
            else if (expression is MultiRangeExpression)
            {
                return false;
            }
            else if (expression is UnaryOperatorExpression)
            {
                return false;
            }
            else if (expression is BinaryOperatorExpression)
            {
                return false;
            }
            else if (expression is FunctionExpression)
            {
                return false;
            }
            else if (expression is ExternalNameExpression)
            {
                return false;
            }
            else if (expression is NameExpression)
            {
                return false;
            }
            else if (expression is TableReferenceExpression)
            {
                return true;
            }
            throw new Exception();
        }

        #endregion IExpressionSupport

        #region IObjectExpressionSupport

        /// <summary>
        /// A consumer whose GetCellRanges returns null or an empty list is ignored: it is not
        /// registered and gets no provider. Attaching a consumer that is already attached reuses
        /// its entry rather than adding a duplicate key.
        /// </summary>
        void IObjectExpressionSupport.AttachObjectExpression(IExpressionConsumer expressionConsumer)
        {
            if (expressionConsumer != null)
            {
                List<CellRange> ranges = expressionConsumer.GetCellRanges();
                if (ranges != null && ranges.Count > 0)
                {
                    DependentFormulaSet ecn = FindConsumerEntry(expressionConsumer);
                    if (ecn == null)
                    {
                        ecn = new DependentFormulaSet(this, expressionConsumer);
                        expressionConsumers.Add(expressionConsumer, ecn);
                    }
                    // The provider is set and the entry notified on every attach, including a
                    // repeat attach of the same consumer.
                    expressionConsumer.ObjectExpressionProvider = this;
                    ecn.NotifyRecalcFormula();
                }
            }
        }

        /// <summary>
        /// The row and column are passed on as the base position for this model's own ParseFormula.
        /// </summary>
        Expression IObjectExpressionSupport.ParseFormula(int row, int column, string formula)
        {
            return ParseFormula(row, column, formula);
        }

        /// <summary>
        /// Negative row or column values are clamped to 0 before formatting. R1C1 output is used
        /// only when CalcSettingsStore.ReferenceNotation is R1C1. If formatting fails, the text of
        /// CalcError.Reference is returned instead of throwing.
        /// </summary>
        string IObjectExpressionSupport.UnparseFormula(int row, int column, Expression expression)
        {
            Parser parser = Parser.LocalSupport;
            string output;
            if (!parser.TryFormatExpression(expression, (0 <= row) ? row : 0, (0 <= column) ? column : 0, CalcSettingsStore.ReferenceNotation == ReferenceStyle.R1C1, out output))
            {
                output = CalcError.Reference.ToString();
            }
            return output;
        }

        /// <summary>
        /// Returns false for a null or unattached consumer. After true is returned, the consumer is
        /// no longer in expressionConsumers, so any further consumer call that requires attachment
        /// throws.
        /// </summary>
        bool IObjectExpressionSupport.DetachObjectExpression(IExpressionConsumer expressionConsumer)
        {
            if (expressionConsumer != null)
            {
                DependentFormulaSet ecn = this.FindConsumerEntry(expressionConsumer);
                if (ecn == null)
                {
                    return false;
                }
                // The references of the entry's formulas are released before the consumer is
                // unhooked and removed from the map.
                ecn.Unbind(true);
                expressionConsumer.ObjectExpressionProvider = null;
                expressionConsumers.Remove(expressionConsumer);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null consumer is ignored without error, while an attached one passes changedIndex to
        /// its entry. An unattached non-null consumer throws.
        /// </summary>
        void IObjectExpressionSupport.ModifyObjectExpression(IExpressionConsumer expressionConsumer, int changedIndex)
        {
            if (expressionConsumer != null)
            {
                DependentFormulaSet ecn = this.FindConsumerEntry(expressionConsumer);
                if (ecn == null)
                {
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("IObjectExpressionSupport.NotAttachException"));
                }
                ecn.Modify(changedIndex);
            }
        }

        /// <summary>
        /// Evaluates formula number index of an attached consumer at the given row and column,
        /// using the entry's CalcLink as context. Null is returned for a null consumer, for an
        /// index outside 0 to FormulaCount - 1, or when the entry has no expression or context for
        /// that index.
        /// </summary>
        object IObjectExpressionSupport.GetValue(IExpressionConsumer expressionConsumer, int index, int row, int column)
        {
            if (expressionConsumer != null)
            {
                // The index is checked before attachment, so an out-of-range index on an
                // unattached consumer returns null instead of throwing.
                if (index >= 0 && index < expressionConsumer.FormulaCount)
                {
                    DependentFormulaSet ecn = FindConsumerEntry(expressionConsumer);
                    if (ecn != null)
                    {
                        Expression formula = ecn.GetExpression(index);
                        CalcLink context = ecn.GetContext(index);
                        if (formula == null || context == null)
                        {
                            return null;
                        }
                        return EvaluateFormulaCore(formula, row, column, false, true, true, context);
                    }
                    if (ecn == null)
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("IObjectExpressionSupport.NotAttachException"));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The consumer is not checked for null here, and the index is passed to the entry without
        /// a range check.
        /// </summary>
        FormulaContextType IObjectExpressionSupport.GetFormulaContextType(IExpressionConsumer expressionConsumer, int index)
        {
            DependentFormulaSet ecn = FindConsumerEntry(expressionConsumer);
            if (ecn == null)
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("IObjectExpressionSupport.NotAttachException"));
            }
            return GetFormulaContext(ecn.GetExpression(index));
        }

        /// <summary>
        /// This model supplies no adjusting formula information for any consumer; the result is
        /// always null.
        /// </summary>
        List<RangeElement<ExpressionConsumerFormulaInfo>> IObjectExpressionSupport.GetAdjustingFormulaInfo(IExpressionConsumer expressionConsumer)
        {
            return null;
        }

        /// <summary>
        /// Returns the parsed expression held by the entry; an unattached consumer throws
        /// ArgumentException.
        /// </summary>
        Expression IObjectExpressionSupport.GetExpression(IExpressionConsumer expressionConsumer, int index)
        {
            DependentFormulaSet ecn = FindConsumerEntry(expressionConsumer);
            if (ecn == null)
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("IObjectExpressionSupport.NotAttachException"));
            }
            return ecn.GetExpression(index);
        }

        /// <summary>
        /// Returns the entry's formula text in the requested reference style, which is independent
        /// of CalcSettingsStore.ReferenceNotation. An unattached consumer throws.
        /// </summary>
        string IObjectExpressionSupport.GetFormula(IExpressionConsumer expressionConsumer, int index, ReferenceStyle referenceStyle)
        {
            DependentFormulaSet ecn = FindConsumerEntry(expressionConsumer);
            if (ecn == null)
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("IObjectExpressionSupport.NotAttachException"));
            }
            return ecn.GetFormula(index, referenceStyle);
        }

        #endregion IObjectExpressionSupport

        /// <summary>
        /// Returns the calculation state stored in cellBounds for one cell. When create is true it
        /// adds a state first if none exists. Negative coordinates always give null, and so does a
        /// missing entry when create is false.
        /// </summary>
        internal CellCalc GetCellState(int row, int column, bool create)
        {
            CellCalc cellCalc = null;
            if (row >= 0 && column >= 0)
            {
                cellCalc = (CellCalc)cellBounds[row, column];
                if (create && cellCalc == null)
                {
                    cellCalc = new CellCalc(this, row, column);
                    cellBounds[row, column] = cellCalc;
                }
            }
            return cellCalc;
        }

        /// <summary>
        /// Same lazy lookup for row state in dirtyRows: a negative row gives null, and create adds
        /// a RowCalc when the row has none.
        /// </summary>
        internal RowCalc GetRowState(int row, bool create)
        {
            RowCalc rowCalc = null;
            if (row >= 0)
            {
                rowCalc = (RowCalc)dirtyRows[row];
                if (create && rowCalc == null)
                {
                    rowCalc = new RowCalc(this, row);
                    dirtyRows[row] = rowCalc;
                }
            }
            return rowCalc;
        }

        /// <summary>
        /// Same lazy lookup for column state in columnBounds: a negative column gives null, and
        /// create adds a ColumnCalc when the column has none.
        /// </summary>
        internal ColumnCalc GetColumnState(int column, bool create)
        {
            ColumnCalc columnCalc = null;
            if (column >= 0)
            {
                columnCalc = (ColumnCalc)columnBounds[column];
                if (create && columnCalc == null)
                {
                    columnCalc = new ColumnCalc(this, column);
                    columnBounds[column] = columnCalc;
                }
            }
            return columnCalc;
        }

        /// <summary>
        /// The tracker is stored in PendingChanges and built only on request, so with create false
        /// the result can be null.
        /// </summary>
        internal FormulaDependencyTracker GetSpanTracker(bool create)
        {
            if (create && PendingChanges == null)
            {
                PendingChanges = new FormulaDependencyTracker(this);
            }
            return PendingChanges;
        }

        /// <summary>
        /// Queues, as pending on CalcSettingsStore, every cell inside the block that holds an
        /// expression in CellExpressions, creating its CellCalc state when needed. Only occupied
        /// rows and columns are visited. Example: row 2 with rowcount 3 visits rows 2, 3 and 4, and
        /// stops at the first occupied row at or past 5.
        /// </summary>
        private void NotifyCellsInRange(int row, int column, int rowcount, int columncount)
        {
            int i = CellExpressions.GetNextRowFrom(row);
            // A result of -1 means no further row holds an expression; the upper bound is
            // exclusive.
            while (i != -1 && i < row + rowcount)
            {
                int j = CellExpressions.GetNextColumn(i, column);
                while (j != -1 && j < column + columncount)
                {
                    // State is created and queued only for cells whose CellExpressions entry is
                    // non-null.
                    if (CellExpressions[i, j] != null)
                    {
                        CellCalc info = GetCellState(i, j, true);
                        CalcSettingsStore.AddPendingCell(info);
                    }
                    j = CellExpressions.GetNextColumnAtOrAfter(i, j);
                }
                i = CellExpressions.GetNextRow(i);
            }
        }

        /// <summary>
        /// Queues, as pending, each row from row to row + count - 1 that has an entry in
        /// rowFormulas2, creating its RowCalc when needed. Rows without a formula are skipped.
        /// </summary>
        private void NotifyRowsInRange(int row, int count)
        {
            int i = rowFormulas2.NextIndexInclusive(row);
            while (i != -1 && i < row + count)
            {
                if (rowFormulas2[i] != null)
                {
                    RowCalc info = GetRowState(i, true);
                    CalcSettingsStore.AddPendingRow(info);
                }
                i = rowFormulas2.NextNonNullIndexOf(i);
            }
        }

        /// <summary>
        /// Queues, as pending, each column from column to column + count - 1 that has an entry in
        /// columnFormulas2, creating its ColumnCalc when needed.
        /// </summary>
        private void NotifyColumnsInRange(int column, int count)
        {
            int i = columnFormulas2.NextIndexInclusive(column);
            while (i != -1 && i < column + count)
            {
                if (columnFormulas2[i] != null)
                {
                    ColumnCalc info = GetColumnState(i, true);
                    CalcSettingsStore.AddPendingColumn(info);
                }
                i = columnFormulas2.NextNonNullIndexOf(i);
            }
        }

        /// <summary>
        /// Passes the block to ApplyRangeChange with the fixed flags true and false.
        /// </summary>
        private void RegisterRangeDependents(int row, int column, int rowCount, int columnCount)
        {
            ApplyRangeChange(row, column, rowCount, columnCount, true, false);
        }
        /// <summary>
        /// Does nothing until GetSpanTracker has created PendingChanges, and never creates the
        /// tracker itself; otherwise it forwards the block to the tracker.
        /// </summary>
        private void RefreshSpans(int row, int column, int rowCount, int columnCount)
        {
            if (PendingChanges != null)
            {
                PendingChanges.NotifyObjectsChanged(row, column, rowCount, columnCount);
            }
        }
    }
}
