/*
 * Rebuilds a calculation-engine expression tree from a binary formula token stream stored in
 * postfix order, and reuses matching named styles while deserializing. ReadFormulaExpression reads
 * one tag after another and keeps a byte budget. Leaf tokens such as numbers, strings, references
 * and names push nodes onto a stack. Function and operator tokens pop their operands and push the
 * combined node, so the node left on top at the end is the whole formula. GetOrAddNamedStyle
 * relies on FindStyleIndex to return an existing equal style instead of adding a duplicate to
 * NamedStyles.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System.Linq;

    using GrapeCity.Spreadsheet.Data;
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Spread.Design;

    /// <summary>
    ///    The spreadsheet that displays and allows editing of the data model.
    /// </summary>
    ///
    public partial class SheetView : Component, 
                             ISerializeSettings,
                             ISerializeData,
                             ISerializeStyles, ISerializeStyles2,
                             ISerializePresentation, ISerializePresentation2,
                             ISerializeSupport, ISerializeSupport3,
                             ICloneable,
                             ISerializable, IDeserializationCallback,
                             IImportState,
                             ICustomTypeDescriptor,
                             ISupportInitialize,
                             IFilterSupport, IRangeGroupSupport, ISerializeDrawing
    {
        #region Deserialization

        #region Expression

        /// <summary>
        /// Decodes `length` bytes of tokens into one Expression. Sheet references resolve against
        /// `views` by index, and names come from the columnNames and rowNames tables. Damaged or
        /// unsupported input turns into ErrorExpression nodes instead of exceptions. A short stack
        /// yields #VALUE! through PopExpression, a bad sheet index or mixed relativity yields
        /// #REF!, and an unknown name yields #NAME!.
        /// </summary>
        private Expression ReadFormulaExpression(BinaryReader reader, int length, byte formatVersion, SheetViewCollection views)
        {
            // Holds Expression nodes in postfix order; operands wait here until a function or
            // operator token consumes them.
            Stack stack = new Stack();
            // Each case subtracts the bytes it consumed from the budget, so the loop ends once the
            // formula's bytes are used up. A tag that matches no case consumes only its own two
            // bytes.
            while (length > 0)
            {
                short tag = reader.ReadInt16(); length -= 2;
                switch ((ExpressionTag)tag)
                {
                    case ExpressionTag.NumberExpression:
                        {
                            // The integer form still becomes a DoubleExpression, so 7 stored as
                            // Int32 reads back as the double 7.0.
                            int value = reader.ReadInt32(); length -= 4;
                            stack.Push(new DoubleExpression(value));
                        }
                        break;
                    case ExpressionTag.FloatExpression:
                        {
                            double value = reader.ReadDouble(); length -= 8;
                            stack.Push(new DoubleExpression(value));
                        }
                        break;
                    case ExpressionTag.StringExpression:
                        {
                            // The two-byte prefix gives the encoded byte count, which
                            // ReadEncodedString decodes according to formatVersion.
                            short capacity = reader.ReadInt16();
                            string value = FormulaTokenHelpers.ReadEncodedString(reader, capacity, formatVersion);
                            stack.Push(new StringExpression(value));
                            // The budget is reduced by the prefix plus the declared capacity, for
                            // example 2 + 10 = 12 bytes for a 10-byte string.
                            length -= 2 + capacity;
                        }
                        break;
                    case ExpressionTag.CellRefExpression:
                        {
                            int column = reader.ReadInt32(); int row = reader.ReadInt32(); length -= 8;
                            // A set high bit marks a coordinate as relative; an absolute
                            // coordinate is stored one-based instead.
                            bool relative = FormulaTokenHelpers.IsHighBitSet(row);
                            bool columnRelative = FormulaTokenHelpers.IsHighBitSet(column);
                            // Absolute values are converted from one-based to zero-based, so
                            // stored row 5 becomes row index 4. Relative values go through
                            // AdjustHighBitValue instead.
                            if (relative) { row = FormulaTokenHelpers.AdjustHighBitValue(row, 0); } else { row--; }
                            if (columnRelative) { column = FormulaTokenHelpers.AdjustHighBitValue(column, 0); } else { column--; }
                            stack.Push(new CellExpression(row, column, relative, columnRelative));
                        }
                        break;
                    case ExpressionTag.RangeRefExpression:
                        {
                            // Four Int32 values make 16 bytes: the corners in the order column1,
                            // row1, column2, row2, each with its own relative flag.
                            int column1 = reader.ReadInt32(); int row1 = reader.ReadInt32(); int column2 = reader.ReadInt32(); int row2 = reader.ReadInt32(); length -= 16;
                            bool relative1 = FormulaTokenHelpers.IsHighBitSet(row1);
                            bool relative2 = FormulaTokenHelpers.IsHighBitSet(row2);
                            bool columnRelative1 = FormulaTokenHelpers.IsHighBitSet(column1);
                            bool columnRelative2 = FormulaTokenHelpers.IsHighBitSet(column2);
                            if (relative1) { row1 = FormulaTokenHelpers.AdjustHighBitValue(row1, 0); } else { row1--; }
                            if (relative2) { row2 = FormulaTokenHelpers.AdjustHighBitValue(row2, 0); } else { row2--; }
                            if (columnRelative1) { column1 = FormulaTokenHelpers.AdjustHighBitValue(column1, 0); } else { column1--; }
                            if (columnRelative2) { column2 = FormulaTokenHelpers.AdjustHighBitValue(column2, 0); } else { column2--; }
                            // RangeExpression takes one relative flag per axis, so both corners
                            // must agree on each axis before a range can be built.
                            if (columnRelative1 == columnRelative2 && relative1 == relative2)
                            {
                                // The corners become a start and a size. Rows 2 to 6 and columns 1
                                // to 3 give a row count of 5 and a column count of 3.
                                stack.Push(new RangeExpression
                                (
                                    row1, column1,
                                    row2 - row1 + 1, column2 - column1 + 1,
                                    relative1, columnRelative1
                                ));
                            }
                            else
                            {
                                // A2,A$2 mix
                                stack.Push(new ErrorExpression(CalcError.Reference));
                            }
                        }
                        break;
                    case ExpressionTag.ExternalCellExpression:
                        {
                            // A two-byte sheet index plus two Int32 coordinates makes 10 bytes.
                            // The coordinates decode the same way as a local cell reference.
                            short sheetIndex = reader.ReadInt16(); int column = reader.ReadInt32(); int row = reader.ReadInt32(); length -= 10;
                            bool relative = FormulaTokenHelpers.IsHighBitSet(row);
                            bool columnRelative = FormulaTokenHelpers.IsHighBitSet(column);
                            if (relative) { row = FormulaTokenHelpers.AdjustHighBitValue(row, 0); } else { row--; }
                            if (columnRelative) { column = FormulaTokenHelpers.AdjustHighBitValue(column, 0); } else { column--; }
                            // The index must fall within `views`, and `views` must not be null.
                            // Otherwise the reference cannot be bound to a sheet's DataModel and
                            // becomes #REF!.
                            if (views != null && 0 <= sheetIndex && sheetIndex < views.Count)
                            {
                                stack.Push(new ExternalCellExpression(views[sheetIndex].DataModel, row, column, relative, columnRelative));
                            }
                            else
                            {
                                stack.Push(new ErrorExpression(CalcError.Reference));
                            }
                        }
                        break;
                    case ExpressionTag.ExternalRangeExpression:
                        {
                            // 2 + 16 = 18 bytes. The sheet index is widened to int here but still
                            // comes from two bytes.
                            int sheetIndex = reader.ReadInt16();
                            int column1 = reader.ReadInt32(); int row1 = reader.ReadInt32(); int column2 = reader.ReadInt32(); int row2 = reader.ReadInt32();
                            length -= 18;
                            bool relative1 = FormulaTokenHelpers.IsHighBitSet(row1);
                            bool relative2 = FormulaTokenHelpers.IsHighBitSet(row2);
                            bool columnRelative1 = FormulaTokenHelpers.IsHighBitSet(column1);
                            bool columnRelative2 = FormulaTokenHelpers.IsHighBitSet(column2);
                            if (relative1) { row1 = FormulaTokenHelpers.AdjustHighBitValue(row1, 0); } else { row1--; }
                            if (relative2) { row2 = FormulaTokenHelpers.AdjustHighBitValue(row2, 0); } else { row2--; }
                            if (columnRelative1) { column1 = FormulaTokenHelpers.AdjustHighBitValue(column1, 0); } else { column1--; }
                            if (columnRelative2) { column2 = FormulaTokenHelpers.AdjustHighBitValue(column2, 0); } else { column2--; }
                            // Combines the relativity check from the local range case with the
                            // sheet index bounds check; either failure pushes #REF!.
                            if (columnRelative1 == columnRelative2 && relative1 == relative2 && views != null && 0 <= sheetIndex && sheetIndex < views.Count)
                            {
                                stack.Push(new ExternalRangeExpression(views[sheetIndex].DataModel,
                                        row1, column1,
                                        row2 - row1 + 1, column2 - column1 + 1,
                                        relative1, columnRelative1)
                                );
                            }
                            else
                            {
                                // A2,A$2 mix
                                stack.Push(new ErrorExpression(CalcError.Reference));
                            }
                        }
                        break;
                    case ExpressionTag.NameExpression:
                        {
                            short index = reader.ReadInt16(); length -= 2;
                            // ElementAtOrDefault returns null for an index out of range, including
                            // a negative one, and that null routes to the #NAME! branch.
                            string name = columnNames.ElementAtOrDefault(index);
                            if (name != null)
                            {
                                stack.Push(new NameExpression(name));
                            }
                            else
                            {
                                stack.Push(new ErrorExpression(CalcError.Name));
                            }
                        }
                        break;
                    case ExpressionTag.FunctionExpression:
                        {
                            // `index` selects a FunctionTable entry, and `args` tells how many
                            // operands to pop from the stack.
                            short index = reader.ReadInt16(); short args = reader.ReadInt16(); length -= 4;
                            // A negative count cannot size the parameter array. The break ends
                            // only this token's case, and the loop goes on to the next tag.
                            if (args < 0)
                            {
                                stack.Push(new ErrorExpression(CalcError.Value));
                                break;
                            }
                            // An index outside FunctionTable leaves info null, which sends control
                            // to the fallback switch below.
                            FunctionInfo info = (0 <= index && index < FormulaTokenHelpers.FunctionTable.Length) ? FormulaTokenHelpers.FunctionTable[index] : null;
                            Expression[] parameters = new Expression[args];
                            // Popping fills the array from the end, so parameter order matches
                            // push order. With A then B on the stack and args = 2, B lands in slot
                            // 1 and A in slot 0.
                            for (int i = args - 1; i >= 0; i--)
                            {
                                parameters[i] = PopExpression(stack);
                            }
                            // These are computed before the table check so that the fallback cases
                            // can use them. If too few parameters were read, they default to
                            // #VALUE!.
                            Expression first = parameters.Length > 0 ? parameters[0] : new ErrorExpression(CalcError.Value);
                            Expression second = parameters.Length > 1 ? parameters[1] : new ErrorExpression(CalcError.Value);
                            if (info != null)
                            {
                                stack.Push(new FunctionExpression(info, parameters));
                            }
                            else
                            {
                                // unsupported functions
                                switch (index)
                                {
                                    // Each fallback rebuilds a supported equivalent from the
                                    // already popped operands. Operands beyond those a case uses
                                    // are discarded.
                                    case 2: //=SUM(A, B)
                                        stack.Push(new FunctionExpression(FunctionInfo.SumFunction, new[] { first, second }));
                                        break;
                                    case 5: //=ISBLANK(A)
                                        stack.Push(new FunctionExpression(FunctionInfo.IsBlankFunction, new[] { first }));
                                        break;
                                    case 8: //=-A
                                        stack.Push(new UnaryOperatorExpression(UnaryOperatorInfo.NegateOperator, first));
                                        break;
                                    // Expressed as a division with the constant 1 as numerator and
                                    // the first operand as denominator.
                                    case 27: //=1/A
                                        stack.Push(new BinaryOperatorExpression(
                                            BinaryOperatorInfo.DivideOperator,
                                            new DoubleExpression(1),
                                            first
                                        ));
                                        break;
                                    case 40: //=A^2
                                        stack.Push(new FunctionExpression(FunctionInfo.PowerFunction, new[]{first,
                                            new DoubleExpression(2)}));
                                        break;
                                    // Builds a power whose exponent is the reciprocal of the
                                    // second operand. For example, operands 8 and 3 give POWER(8,
                                    // 1/3).
                                    case 44: //=A^(1/B)
                                        stack.Push(new FunctionExpression(FunctionInfo.PowerFunction, new[]{first,
                                            new BinaryOperatorExpression(
                                            BinaryOperatorInfo.DivideOperator,
                                            new DoubleExpression(1),
                                            second)
                                            }));
                                        break;
                                    // Any other index outside the table still popped its operands,
                                    // and they are replaced by a single #VALUE!.
                                    default:
                                        stack.Push(new ErrorExpression(CalcError.Value));
                                        break;
                                }
                            }
                        }
                        break;
                    case ExpressionTag.ExtFunctionExpression:
                        {
                            short index = reader.ReadInt16(); short args = reader.ReadInt16(); length -= 4;
                            // The name is looked up before the args check, but it matters only
                            // after the operands are popped.
                            string name = rowNames.ElementAtOrDefault(index);
                            if (args < 0)
                            {
                                stack.Push(new ErrorExpression(CalcError.Value));
                                break;
                            }
                            // Operands are popped even when the name is unknown, so the stack
                            // stays balanced and the #NAME! node takes their place.
                            Expression[] parameters = new Expression[args];
                            for (int i = args - 1; i >= 0; i--)
                            {
                                parameters[i] = PopExpression(stack);
                            }
                            if (name != null)
                            {
                                stack.Push(new FunctionExpression(name, parameters));
                            }
                            else
                            {
                                stack.Push(new ErrorExpression(CalcError.Name));
                            }
                        }
                        break;
                    case ExpressionTag.OperatorExpression:
                        {
                            short index = reader.ReadInt16(); length -= 2;
                            // An index outside OperatorTable gives null, which passes both type
                            // tests and reaches the fallback switch.
                            OperatorInfo info = (0 <= index && index < FormulaTokenHelpers.OperatorTable.Length) ? FormulaTokenHelpers.OperatorTable[index] : null;
                            // The arity comes from the type of the table entry: a unary operator
                            // pops one operand, a binary operator pops two.
                            if (info is UnaryOperatorInfo)
                            {
                                Expression value = PopExpression(stack);
                                stack.Push(new UnaryOperatorExpression((UnaryOperatorInfo)info, value));
                            }
                            else if (info is BinaryOperatorInfo)
                            {
                                // The right operand is on top because it was pushed last, so it
                                // must be popped first.
                                Expression right = PopExpression(stack);
                                Expression left = PopExpression(stack);
                                stack.Push(new BinaryOperatorExpression((BinaryOperatorInfo)info, left, right));
                            }
                            else
                            {
                                // These fallbacks run only when the table supplies no unary or
                                // binary operator for the index.
                                switch (index)
                                {
                                    case 1: //','
                                        {
                                            // Joins two single-cell references into one range, in
                                            // the same way as the RangeRefExpression case.
                                            Expression right = PopExpression(stack);
                                            Expression left = PopExpression(stack);
                                            // Any other operand pair, such as a range or a number,
                                            // cannot form a range and becomes #REF!.
                                            if (left is CellExpression && right is CellExpression)
                                            {
                                                CellExpression cell1 = (CellExpression)left;
                                                CellExpression cell2 = (CellExpression)right;
                                                int column1 = cell1.Column;
                                                int row1 = cell1.Row;
                                                int column2 = cell2.Column;
                                                int row2 = cell2.Row;
                                                bool columnRelative1 = cell1.ColumnRelative;
                                                bool relative1 = cell1.RowRelative;
                                                bool columnRelative2 = cell2.ColumnRelative;
                                                bool relative2 = cell2.RowRelative;
                                                // Mixed relativity between the two cells cannot be
                                                // held by one RangeExpression, so it is reported as
                                                // #REF!.
                                                if (relative1 == relative2 && columnRelative1 == columnRelative2)
                                                {
                                                    stack.Push(new RangeExpression(
                                                        row1, column1,
                                                        row2 - row1 + 1, column2 - column1 + 1,
                                                        relative1, columnRelative1));
                                                }
                                                else
                                                {
                                                    stack.Push(new ErrorExpression(CalcError.Reference));
                                                }
                                            }
                                            else
                                            {
                                                stack.Push(new ErrorExpression(CalcError.Reference));
                                            }
                                        }
                                        break;
                                    case 15: //= A AND B
                                        {
                                            // The infix logical operator is rebuilt as a
                                            // two-argument function call, with left and right kept
                                            // in order.
                                            Expression right = PopExpression(stack);
                                            Expression left = PopExpression(stack);
                                            stack.Push(new FunctionExpression(FunctionInfo.AndFunction, new[] { left, right }));
                                        }
                                        break;
                                    case 16: //= A OR B
                                        {
                                            Expression right = PopExpression(stack);
                                            Expression left = PopExpression(stack);
                                            stack.Push(new FunctionExpression(FunctionInfo.OrFunction, new[] { left, right }));
                                        }
                                        break;
                                    case 17: //= NOT A
                                        {
                                            Expression value = PopExpression(stack);
                                            stack.Push(new FunctionExpression(FunctionInfo.NotFunction, new[] { value }));
                                        }
                                        break;
                                    default:
                                        // unsupported operator
                                        stack.Push(new ErrorExpression(CalcError.Value));
                                        break;
                                }
                            }
                        }
                        break;
                    case ExpressionTag.Mod:
                        {
                            // Only modifier type 2 changes the stack, by wrapping the top node in
                            // parentheses. Other types just consume their two bytes.
                            short type = reader.ReadInt16(); length -= 2;
                            if (type == 2)
                            {
                                stack.Push(new ParenthesesExpression(PopExpression(stack)));
                            }
                        }
                        break;
                    case ExpressionTag.False:
                        // This token carries four payload bytes that are read, skipped and
                        // counted against the budget.
                        reader.ReadInt32(); length -= 4;
                        break;
                    case ExpressionTag.RefErr:
                        {
                            // The sheet index and coordinates are read only to keep the reader and
                            // the budget aligned. The node is always #REF!.
                            short sheetIndex = reader.ReadInt16();
                            int column = reader.ReadInt32(); int row = reader.ReadInt32();
                            length -= 10;
                            stack.Push(new ErrorExpression(CalcError.Reference));
                        }
                        break;
                    case ExpressionTag.ErrExpression:
                        // The two-byte code picks the error kind. Unrecognized codes fall back to
                        // #VALUE!.
                        switch ((ErrorExpressionTag)reader.ReadInt16())
                        {
                            case ErrorExpressionTag.DivideByZero: stack.Push(new ErrorExpression(CalcError.DivideByZero)); break;
                            case ErrorExpressionTag.NotAvailableError: stack.Push(new ErrorExpression(CalcError.NotAvailable)); break;
                            case ErrorExpressionTag.NameError: stack.Push(new ErrorExpression(CalcError.Name)); break;
                            case ErrorExpressionTag.NullError: stack.Push(new ErrorExpression(CalcError.Null)); break;
                            case ErrorExpressionTag.NumberError: stack.Push(new ErrorExpression(CalcError.Number)); break;
                            case ErrorExpressionTag.ReferenceError: stack.Push(new ErrorExpression(CalcError.Reference)); break;
                            default: stack.Push(new ErrorExpression(CalcError.Value)); break;
                        }
                        // Deducted after the inner switch because the code is read inline in the
                        // switch expression.
                        length -= 2;
                        break;
                }
            }
            // Only the top node is returned, and any nodes left below it are dropped. An empty
            // stream gives #VALUE!.
            Expression result = PopExpression(stack);
            return result;
        }

        /// <summary>
        /// Shared underflow guard: a missing operand becomes a #VALUE! node instead of an
        /// InvalidOperationException from Stack.Pop.
        /// </summary>
        private static Expression PopExpression(Stack stack)
        {
            return stack.Count > 0 ? (Expression)stack.Pop() : new ErrorExpression(CalcError.Value);
        }

        #endregion Expression

        #region Styles

        //just don't create mass duplicated styles.
        StyleInfo GetOrAddNamedStyle(StyleInfo info)
        {
            // Takes a snapshot of NamedStyles so FindStyleIndex can index it. The snapshot keeps
            // the same order, so a found index is valid in NamedStyles too.
            ArrayList styles = new ArrayList(NamedStyles);
            // Equality is decided by CompareTo returning 0, so an equal style at a different
            // reference still counts as a match.
            int i = FindStyleIndex(styles, info);
            if (i != -1)
            {
                // The existing instance replaces the argument, so callers share one style instead
                // of holding a duplicate.
                info = NamedStyles[i];
            }
            else
            {
                // The cast requires `info` to be a NamedStyle whenever no match exists, or it
                // throws InvalidCastException.
                NamedStyles.Add((NamedStyle)info);
            }

            return info;
        }

        /// <summary>
        /// Returns -1 for a null or empty list, otherwise the index of a style equal to `info`, or
        /// -1 if there is none.
        /// </summary>
        short FindStyleIndex(ArrayList styles, StyleInfo info)
        {
            if( styles == null || styles.Count == 0)
            {
                return -1;
            }

            // Element 0 is tested first, so a match there wins over any later equal entry.
            if (info.CompareTo((StyleInfo)styles[0]) == 0)
            {
                return 0;
            }

            // Scans the remaining entries backwards down to index 1, so when several entries
            // match, the highest index is returned.
            for (short i = (short)(styles.Count - 1); i > 0; i--)
            {
                if (info.CompareTo((StyleInfo)styles[i]) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion Styles
        #endregion Deserialization
    }
}
