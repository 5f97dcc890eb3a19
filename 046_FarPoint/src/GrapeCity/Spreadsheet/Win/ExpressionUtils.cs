using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using CalcExpression = GrapeCity.CalcEngine.Expression;
using CalcFunction = GrapeCity.CalcEngine.Function;
using CalcFunctionExpression = GrapeCity.CalcEngine.FunctionExpression;
using CalcOperatorExpression = GrapeCity.CalcEngine.OperatorExpression;
using CalcNameExpression = GrapeCity.CalcEngine.NameExpression;
using CalcParenthesesExpression = GrapeCity.CalcEngine.ParenthesesExpression;
using CalcReferenceExpression = GrapeCity.CalcEngine.ReferenceExpression;
using CalcConstantExpression = GrapeCity.CalcEngine.ConstantExpression;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// What the grid asks of a formula of the sheet engine (a GrapeCity.CalcEngine expression tree):
    /// its kind (literal, operator, name, reference), the names and references in it, its text, and
    /// the SUBTOTAL formulas of the column footers and group footers.
    /// </summary>
    internal static class ExpressionUtils
    {
        private const string SubtotalFunctionName = "SUBTOTAL";

        #region Kinds of expression

        /// <summary>
        /// Whether the expression is a text literal.
        /// </summary>
        public static bool IsStringExpression(CalcExpression expression)
        {
            CalcConstantExpression constant = expression as CalcConstantExpression;
            return constant != null && constant.Value is string;
        }

        /// <summary>
        /// Whether the expression is a number literal.
        /// </summary>
        public static bool IsDoubleExpression(CalcExpression expression)
        {
            CalcConstantExpression constant = expression as CalcConstantExpression;
            return constant != null && constant.Value is double;
        }

        /// <summary>
        /// Whether the expression is a whole number literal (the engine keeps numbers as doubles, so
        /// a number literal without a fraction within the range of an int).
        /// </summary>
        public static bool IsIntegerExpression(CalcExpression expression)
        {
            CalcConstantExpression constant = expression as CalcConstantExpression;
            if (constant == null)
            {
                return false;
            }
            object value = constant.Value;
            if (value is int || value is long || value is short)
            {
                return true;
            }
            if (value is double)
            {
                double d = (double)value;
                return d == Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue;
            }
            return false;
        }

        /// <summary>
        /// Whether the expression is a logical literal (TRUE or FALSE).
        /// </summary>
        public static bool IsBoolExpression(CalcExpression expression)
        {
            CalcConstantExpression constant = expression as CalcConstantExpression;
            return constant != null && constant.Value is bool;
        }

        /// <summary>
        /// Whether the expression is an operator between two operands.
        /// </summary>
        public static bool IsBinaryOperatorExpression(CalcExpression expression)
        {
            CalcOperatorExpression op = expression as CalcOperatorExpression;
            return op != null && op.Left != null && op.Right != null;
        }

        /// <summary>
        /// Whether the expression is an operator on one operand (negation, plus, percent).
        /// </summary>
        public static bool IsUnaryExpression(CalcExpression expression)
        {
            CalcOperatorExpression op = expression as CalcOperatorExpression;
            return op != null && op.Right == null;
        }

        /// <summary>
        /// Whether the expression is a defined name; the name is given back.
        /// </summary>
        public static bool IsNameExpression(CalcExpression expression, out string name)
        {
            CalcNameExpression nameExpression = expression as CalcNameExpression;
            name = nameExpression != null ? nameExpression.Name : null;
            return nameExpression != null;
        }

        /// <summary>
        /// Whether the expression is a reference to one cell; with lookThroughParentheses, a
        /// reference in parentheses counts too.
        /// </summary>
        public static bool IsSingReference(CalcExpression expression, bool lookThroughParentheses)
        {
            if (lookThroughParentheses)
            {
                expression = StripParentheses(expression);
            }
            CalcReferenceExpression reference = expression as CalcReferenceExpression;
            return reference != null && !reference.Reference.IsError && reference.Reference.IsSingleCell && reference.Reference.Row != -1 && reference.Reference.Column != -1;
        }

        /// <summary>
        /// Whether the formula is nothing but a reference (in parentheses or not); with
        /// includeRangeOperators, ranges built by the range operator (A1:B2:C3, Sheet1!A1:A2:B5) of
        /// such references count too.
        /// </summary>
        public static bool IsDirectReferenceExpression(CalcExpression expression, bool includeRangeOperators)
        {
            expression = StripParentheses(expression);
            if (expression is CalcReferenceExpression)
            {
                return !((CalcReferenceExpression)expression).Reference.IsError;
            }
            CalcOperatorExpression op = expression as CalcOperatorExpression;
            if (includeRangeOperators && op != null && op.Kind == OperatorKind.Range && op.Right != null)
            {
                return IsDirectReferenceExpression(op.Left, true) && IsDirectReferenceExpression(op.Right, true);
            }
            return false;
        }

        /// <summary>
        /// Whether the name's formula is a print area: a direct reference (ranges of the range
        /// operator included).
        /// </summary>
        public static bool IsPrintAreaRef(DefinedName name)
        {
            return name != null && name.Expression != null && IsDirectReferenceExpression(name.Expression, true);
        }

        #endregion

        #region What a formula holds

        /// <summary>
        /// Whether any part of the formula is a defined name (a custom name of the sheet or book).
        /// </summary>
        public static bool IsFormulaHasCustomNameReference(CalcExpression expression)
        {
            return Any(expression, e => e is CalcNameExpression);
        }

        /// <summary>
        /// Whether any part of the formula names something in another workbook: a name written with
        /// a book ("[1]Sheet1!Name", "Book.xlsx!Name") or a reference to a sheet of another book.
        /// </summary>
        public static bool ExprHasExternName(CalcExpression expression)
        {
            return Any(expression, e =>
            {
                CalcNameExpression name = e as CalcNameExpression;
                if (name != null)
                {
                    return name.Name != null && (name.Name.IndexOf('!') >= 0 || name.Name.StartsWith("[", StringComparison.Ordinal));
                }
                CalcReferenceExpression reference = e as CalcReferenceExpression;
                return reference != null && reference.SheetName != null && reference.SheetName.StartsWith("[", StringComparison.Ordinal);
            });
        }

        /// <summary>
        /// Whether the formula calls SUBTOTAL (anywhere in it): such cells are left out of the
        /// SUBTOTAL of other cells.
        /// </summary>
        public static bool IsSubtotal(CalcExpression expression)
        {
            return Any(expression, e =>
            {
                CalcFunctionExpression function = e as CalcFunctionExpression;
                return function != null && string.Equals(function.Name, SubtotalFunctionName, StringComparison.OrdinalIgnoreCase);
            });
        }

        /// <summary>
        /// Adds the references of the formula, as written (relative parts as offsets), to
        /// references: for precedents every reference anywhere in the formula, otherwise those of
        /// a direct reference only (a range of the range operator gives the range around its
        /// operands). The sheet of the first reference is given back (the evaluator's sheet when it
        /// names none). False when nothing was added.
        /// </summary>
        public static bool GetRangeReferenceExpression(CalcExpression expression, Worksheet evaluator, List<RangeReference> references, out IReferenceSource source, bool forPrecedents)
        {
            source = null;
            if (expression == null || references == null)
            {
                return false;
            }
            int count = references.Count;
            if (forPrecedents)
            {
                CollectReferences(expression, evaluator, references, ref source);
            }
            else if (IsDirectReferenceExpression(expression, true))
            {
                RangeReference range;
                if (TryGetRange(expression, evaluator, out range, ref source))
                {
                    references.Add(range);
                }
            }
            if (source == null)
            {
                source = evaluator;
            }
            return references.Count > count;
        }

        private static void CollectReferences(CalcExpression expression, Worksheet evaluator, List<RangeReference> references, ref IReferenceSource source)
        {
            IReferenceSource first = source;
            Visit(expression, e =>
            {
                CalcReferenceExpression reference = e as CalcReferenceExpression;
                if (reference != null && !reference.Reference.IsError)
                {
                    if (first == null)
                    {
                        first = FindSource(reference, evaluator);
                    }
                    references.Add(reference.Reference);
                }
            });
            source = first;
        }

        /// <summary>
        /// The range a direct reference stands for (the range around both operands for the range
        /// operator, when they are on the same sheet).
        /// </summary>
        private static bool TryGetRange(CalcExpression expression, Worksheet evaluator, out RangeReference range, ref IReferenceSource source)
        {
            expression = StripParentheses(expression);
            CalcReferenceExpression reference = expression as CalcReferenceExpression;
            if (reference != null)
            {
                range = reference.Reference;
                if (source == null)
                {
                    source = FindSource(reference, evaluator);
                }
                return true;
            }
            CalcOperatorExpression op = expression as CalcOperatorExpression;
            RangeReference left, right;
            if (op != null && op.Kind == OperatorKind.Range && op.Right != null
                && TryGetRange(op.Left, evaluator, out left, ref source) && TryGetRange(op.Right, evaluator, out right, ref source)
                && left.Relation == right.Relation && left.Relation2 == right.Relation2)
            {
                range = new RangeReference(Math.Min(left.Row, right.Row), Math.Min(left.Column, right.Column), left.Relation,
                    Math.Max(left.Row2, right.Row2), Math.Max(left.Column2, right.Column2), left.Relation2);
                return true;
            }
            range = RangeReference.Empty;
            return false;
        }

        private static IReferenceSource FindSource(CalcReferenceExpression reference, Worksheet evaluator)
        {
            if (reference.Reference.Source != null)
            {
                return reference.Reference.Source;
            }
            if (reference.SheetName != null && evaluator != null && evaluator.Workbook != null)
            {
                return evaluator.Workbook.Worksheets[reference.SheetName];
            }
            return evaluator;
        }

        #endregion

        #region Text and values

        /// <summary>
        /// The text of the formula (without "=") for the cell (row, column) of the sheet, A1 or R1C1.
        /// </summary>
        public static string UnparseFormula(CalcExpression expression, int row, int column, bool r1c1, Worksheet sheet)
        {
            if (expression == null)
            {
                return string.Empty;
            }
            if (sheet != null)
            {
                return sheet.UnparseFormula(expression, row, column, !r1c1);
            }
            return expression.ToFormula(null, row, column, r1c1);
        }

        /// <summary>
        /// The engine's empty value (what an empty cell gives a condition).
        /// </summary>
        public static IPrimitiveValue CreateEmptyPrimitiveValue()
        {
            return new CellValue(null);
        }

        #endregion

        #region Footer formulas

        /// <summary>
        /// The formula of a column footer cell: SUBTOTAL(type, the whole column of the cell in the
        /// sheet the footer belongs to).
        /// </summary>
        public static CalcExpression CreateAggregationExpression(Worksheet worksheet, int type)
        {
            RangeReference column = new RangeReference(-1, 0, CellRelation.ColumnRelative, -1, 0, CellRelation.ColumnRelative);
            return CreateSubtotal(worksheet, type, new CalcExpression[] { new CalcReferenceExpression(column, SheetNameOf(worksheet)) });
        }

        /// <summary>
        /// The formula of a group footer cell: SUBTOTAL(type, the cells of the rows of the group in
        /// the sheet the footer belongs to). rowOffsets holds each row as an offset from the footer
        /// row (ints, in order); runs of adjacent rows are taken as one range, so a group of any
        /// size stays within the 254 references SUBTOTAL takes where it can.
        /// </summary>
        public static CalcExpression CreateAggregationExpression(Worksheet worksheet, int type, IList rowOffsets, CellRelation relation)
        {
            string sheetName = SheetNameOf(worksheet);
            List<CalcExpression> arguments = new List<CalcExpression>();
            int count = rowOffsets == null ? 0 : rowOffsets.Count;
            int i = 0;
            while (i < count)
            {
                int first = Convert.ToInt32(rowOffsets[i]);
                int last = first;
                while (i + 1 < count && Convert.ToInt32(rowOffsets[i + 1]) == last + 1)
                {
                    last++;
                    i++;
                }
                i++;
                arguments.Add(new CalcReferenceExpression(new RangeReference(first, 0, relation, last, 0, relation), sheetName));
            }
            return CreateSubtotal(worksheet, type, arguments.ToArray());
        }

        private static CalcExpression CreateSubtotal(Worksheet worksheet, int type, CalcExpression[] references)
        {
            CalcExpression[] arguments = new CalcExpression[references.Length + 1];
            arguments[0] = new CalcConstantExpression((double)type);
            Array.Copy(references, 0, arguments, 1, references.Length);
            CalcFunction function = null;
            if (worksheet != null && worksheet.Workbook != null && worksheet.Workbook.FormulaEngine != null)
            {
                // Without the function here the engine looks it up when the formula is evaluated.
                function = worksheet.Workbook.FormulaEngine.GetFunction(SubtotalFunctionName);
            }
            return new CalcFunctionExpression(SubtotalFunctionName, function, arguments);
        }

        private static string SheetNameOf(Worksheet worksheet)
        {
            return worksheet != null ? worksheet.Name : null;
        }

        #endregion

        #region Walking the tree

        private static CalcExpression StripParentheses(CalcExpression expression)
        {
            while (expression is CalcParenthesesExpression)
            {
                expression = ((CalcParenthesesExpression)expression).Inner;
            }
            return expression;
        }

        private static bool Any(CalcExpression expression, Func<CalcExpression, bool> match)
        {
            bool found = false;
            Visit(expression, e =>
            {
                if (!found && match(e))
                {
                    found = true;
                }
            });
            return found;
        }

        private static void Visit(CalcExpression expression, Action<CalcExpression> action)
        {
            if (expression == null)
            {
                return;
            }
            action(expression);
            CalcParenthesesExpression parentheses = expression as CalcParenthesesExpression;
            if (parentheses != null)
            {
                Visit(parentheses.Inner, action);
                return;
            }
            CalcOperatorExpression op = expression as CalcOperatorExpression;
            if (op != null)
            {
                Visit(op.Left, action);
                Visit(op.Right, action);
                return;
            }
            CalcFunctionExpression function = expression as CalcFunctionExpression;
            if (function != null && function.Arguments != null)
            {
                foreach (CalcExpression argument in function.Arguments)
                {
                    Visit(argument, action);
                }
            }
            CallExpression call = expression as CallExpression;
            if (call != null)
            {
                Visit(call.Callee, action);
                foreach (CalcExpression argument in call.Arguments)
                {
                    Visit(argument, action);
                }
            }
        }

        #endregion
    }
}
