/*
 * Rebuilds CalcEngine expression trees from a binary formula token stream, and finds or registers
 * named styles for the sheet. ParseBiffFormula reads 16-bit op codes and their operands from a
 * BinaryReader. Operand tokens push expressions onto a stack, and function and operator tokens pop
 * their arguments and push the combined node, so tokens arrive in postfix order and the final top
 * of the stack is the whole formula. Cross-sheet references are resolved against the
 * SheetViewCollection passed in, while defined names and function names come from the nameTable
 * and functionNames members. GetOrAddNamedStyle uses IndexOfStyle to search a copy of NamedStyles
 * and adds the style only when no entry compares equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Security.Permissions;

using FarPoint.Win.Spread.Design;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the data and user interface for a sheet in Spread.
	/// </summary>
	public partial class SheetView : 
		Component, ISerializeSupport, ISerializeSettings, 
		ISerializeStyles, ISerializeData, 
		ISerializePresentation2, ISerializePresentation,  
		System.Runtime.Serialization.ISerializable,
		System.Runtime.Serialization.IDeserializationCallback,
		ISupportInitialize, IFilterSupport, ISerializeDrawing,
		ICloneable, IRangeGroupSupport, IDisposable,
		ISerializeSupport3, ISerializeStyles2, ICustomTypeDescriptor, IImportState
	{
		/// <summary>
		/// Consumes exactly len bytes of tokens from the reader's current position and returns the
		/// single expression they describe; each case must subtract from len the same number of
		/// bytes it reads, or the loop will stop early or read past the formula.
		/// </summary>
		private FarPoint.CalcEngine.Expression ParseBiffFormula(BinaryReader reader, int len, byte biffVer, SheetViewCollection sheets)
		{
			// Holds Expression objects; each operator or function token replaces its popped
			// operands with one node, so a well-formed stream leaves one item behind.
			Stack formulaStack = new Stack();

			// The loop ends when the byte count reaches zero or below, not when the reader reaches
			// the end of the stream.
			while (len > 0)
			{
			    short op;
				// Every token starts with a two-byte op code, which is already counted here before
				// the case subtracts its operand bytes.
				op = reader.ReadInt16();
				len -= 2;

				// An op code with no case below subtracts only its own two bytes, so every op code
				// the stream can hold needs a case that reads exactly its operand bytes.
				switch (op)
				{
					case 1:

                        // Integer constants are stored as 32 bits and widened to a double, so they
                        // evaluate the same way as case 2 values.
                        int val = reader.ReadInt32();
                        formulaStack.Push(new FarPoint.CalcEngine.DoubleExpression((double)val));
                        len -= 4;

                        break;

					case 2:

						double d = reader.ReadDouble();
						formulaStack.Push(new FarPoint.CalcEngine.DoubleExpression(d));
						len -= 8;
						break;

					case 3: 
						// The string token carries a 16-bit length, and ReadString decodes
						// according to biffVer; len is reduced by the length field plus cch.
						short cch = reader.ReadInt16();
						string s = SpreadBinaryHelper.ReadString(reader, cch, biffVer);
						formulaStack.Push(new FarPoint.CalcEngine.StringExpression(s));
						len -= 2 + cch;
						break;

					case 4:
						int row = reader.ReadInt32();
						int col = reader.ReadInt32();

						// Each coordinate carries its own absolute flag, which is tested on the
						// raw value before it is converted.
						bool colAbs = SpreadBinaryHelper.IsAbsolute(row);
						bool rowAbs = SpreadBinaryHelper.IsAbsolute(col);

						// Absolute values are decoded by ConvertAbsolute, and any other value is
						// shifted down by one, so a stored 5 becomes index 4.
						if (colAbs)
							row = SpreadBinaryHelper.ConvertAbsolute(row, 0);
						else
							row -= 1;

						if (rowAbs)
							col = SpreadBinaryHelper.ConvertAbsolute(col, 0);
						else
							col -= 1;

						formulaStack.Push(new FarPoint.CalcEngine.CellExpression(col, row, rowAbs, colAbs));
						len -= 8;
						break;

					case 5:
						// Four 32-bit values follow, and each is decoded independently using the
						// same absolute-or-minus-one rule as case 4.
						int startRow    = reader.ReadInt32();
						int endRow      = reader.ReadInt32();
						int startColumn = reader.ReadInt32();
						int endColumn   = reader.ReadInt32();

						bool startColumnAbs	= SpreadBinaryHelper.IsAbsolute(startRow);
						bool endColumnAbs   = SpreadBinaryHelper.IsAbsolute(endRow);
						bool startRowAbs	= SpreadBinaryHelper.IsAbsolute(startColumn);
						bool endRowAbs      = SpreadBinaryHelper.IsAbsolute(endColumn);

						if (startColumnAbs)
							startRow = SpreadBinaryHelper.ConvertAbsolute(startRow, 0);
						else
							startRow--;

						if (endColumnAbs)
							endRow = SpreadBinaryHelper.ConvertAbsolute(endRow, 0);
						else
							endRow--;

						if (startRowAbs)
							startColumn = SpreadBinaryHelper.ConvertAbsolute(startColumn, 0);
						else
							startColumn--;

						if (endRowAbs)
							endColumn = SpreadBinaryHelper.ConvertAbsolute(endColumn, 0);
						else
							endColumn--;

					    // A RangeExpression takes one pair of flags for the whole range, so when
					    // the first and third values, or the second and fourth values, disagree in
					    // absoluteness, the range cannot be built and a #REF! error is pushed
					    // instead.
					    if (endColumnAbs != endRowAbs || startColumnAbs != startRowAbs)
					    {
					        formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                            
					    }
					    else
					    {
					        // Extents are end minus start plus one, so decoded values 2 and 6 give
					        // a span of 5; equal values give a span of 1.
					        formulaStack.Push(new FarPoint.CalcEngine.RangeExpression(endRow, startRow,
					            endColumn - endRow + 1, startColumn - startRow + 1,
					            endColumnAbs, startColumnAbs));
					    }
						len -= 16;
						break;

	            case 15:
		            // Like case 4, but prefixed by a 16-bit sheet index into the sheets collection
		            // passed in.
		            short sheetIdx = reader.ReadInt16();
					int row3d = reader.ReadInt32();
					int col3d = reader.ReadInt32();

					bool colAbs3d = SpreadBinaryHelper.IsAbsolute(row3d);
					bool rowAbs3d = SpreadBinaryHelper.IsAbsolute(col3d);

					if (colAbs3d)
						row3d = SpreadBinaryHelper.ConvertAbsolute(row3d, 0);
					else
						row3d -= 1;

					if (rowAbs3d)
						col3d = SpreadBinaryHelper.ConvertAbsolute(col3d, 0);
					else
						col3d -= 1;

					// A null collection or an index outside 0..Count-1 yields #REF! rather than an
					// exception, and the operand bytes have still been consumed.
					if (sheets != null && 0 <= sheetIdx && sheetIdx < sheets.Count)
					{
						formulaStack.Push(new FarPoint.CalcEngine.ExternalCellExpression(sheets[sheetIdx].DataModel, col3d, row3d, rowAbs3d, colAbs3d));
					}
					else
					{
						formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
					}
					// 2 bytes for the sheet index plus 4 each for the two coordinates.
					len -= 10;
		            break;

					case 16:
					    // A 3-D range token has the same layout as case 5, but prefixed by a
					    // 16-bit sheet index.
					    short ai3d = reader.ReadInt16();
						startRow    = reader.ReadInt32();
						endRow      = reader.ReadInt32();
						startColumn = reader.ReadInt32();
						endColumn   = reader.ReadInt32();

						startColumnAbs	= SpreadBinaryHelper.IsAbsolute(startRow);
						endColumnAbs    = SpreadBinaryHelper.IsAbsolute(endRow);
						startRowAbs		= SpreadBinaryHelper.IsAbsolute(startColumn);
						endRowAbs       = SpreadBinaryHelper.IsAbsolute(endColumn);

						if (startColumnAbs)
							startRow = SpreadBinaryHelper.ConvertAbsolute(startRow, 0);
						else
							startRow--;

						if (endColumnAbs)
							endRow = SpreadBinaryHelper.ConvertAbsolute(endRow, 0);
						else
							endRow--;

						if (startRowAbs)
							startColumn = SpreadBinaryHelper.ConvertAbsolute(startColumn, 0);
						else
							startColumn--;

						if (endRowAbs)
							endColumn = SpreadBinaryHelper.ConvertAbsolute(endColumn, 0);
						else
							endColumn--;

                        // Both the flag agreement rule from case 5 and the sheet index range check
                        // must hold; otherwise #REF! is pushed.
                        if ((endColumnAbs == endRowAbs) && 
                            (startColumnAbs == startRowAbs) &&
                            (sheets != null && 0 <= ai3d && ai3d < sheets.Count))
                        {
                            formulaStack.Push(new FarPoint.CalcEngine.ExternalRangeExpression(sheets[ai3d].DataModel, 
                                endRow, startRow, 
                                endColumn - endRow + 1, startColumn - startRow + 1, 
                                endColumnAbs, startColumnAbs));
                        }
                        else
                        {
                            formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                        }

					    // 2 bytes for the sheet index plus 16 bytes for the four coordinates.
					    len -= 18;
						break;

	                case 6: /* defined name */
						// The index selects an entry in nameTable, which must be filled before
						// formulas are parsed.
						short nameIdx = reader.ReadInt16();
						formulaStack.Push(new FarPoint.CalcEngine.NameExpression(nameTable[nameIdx]));
		                len -= 2;

						break;

	                case 7: /* builtin function */
						short iftab;                 
						iftab = reader.ReadInt16();
						// The argument count comes from the stream, not from the function table,
						// so variable-argument functions pop exactly as many operands as were
						// written.
						short paraCount = reader.ReadInt16();

						// An index outside the _ftab table, or a null entry, falls through to the
						// fallback mapping below.
						FarPoint.CalcEngine.FunctionInfo fi = (0 <= iftab && iftab < SpreadBinaryHelper._ftab.Length ? SpreadBinaryHelper._ftab[iftab] : null);
		                FarPoint.CalcEngine.Expression[] args = new FarPoint.CalcEngine.Expression[paraCount];
						// Arguments are popped in reverse, so args[0] is the earliest pushed,
						// leftmost argument. This happens before the lookup result is checked, so
						// the stack stays balanced even for unknown functions.
						for (int i = paraCount - 1; 0 <= i; i--)
		                {
		                    args[i] = (FarPoint.CalcEngine.Expression) formulaStack.Pop();
		                }
						if (fi != null)
						{
							formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(fi, args));
						}
						else
						{
							// Fallback mappings that rewrite a few function ids into equivalent
							// CalcEngine nodes.
							switch (iftab)
							{
								case 2:
									formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(
										FarPoint.CalcEngine.FunctionInfo.SumFunction, new FarPoint.CalcEngine.Expression[] {args[0], args[1]}));
									break;
								case 5:
									formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(
										FarPoint.CalcEngine.FunctionInfo.IsBlankFunction, new FarPoint.CalcEngine.Expression[] {args[0]}));
									break;
								case 8:
									formulaStack.Push(new FarPoint.CalcEngine.UnaryOperatorExpression(
										FarPoint.CalcEngine.UnaryOperatorInfo.NegateOperator, args[0]));
									break;
								case 27:
									// Id 27 becomes the expression 1 divided by the argument, so
									// an argument of 4 evaluates to 0.25.
									formulaStack.Push(new FarPoint.CalcEngine.BinaryOperatorExpression(
										FarPoint.CalcEngine.BinaryOperatorInfo.DivideOperator,
										new FarPoint.CalcEngine.DoubleExpression(1), args[0]));
									break;
								case 40:
									// Id 40 becomes the argument raised to the power 2.
									formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(
										FarPoint.CalcEngine.FunctionInfo.PowerFunction,
										new FarPoint.CalcEngine.Expression[] {args[0], new FarPoint.CalcEngine.DoubleExpression(2)}));
									break;
								case 44:
									// Id 44 becomes args[0] raised to the power 1/args[1], so
									// arguments 27 and 3 evaluate to 3.
									formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(
										FarPoint.CalcEngine.FunctionInfo.PowerFunction,
										new FarPoint.CalcEngine.Expression[]
										{
											args[0],
											new FarPoint.CalcEngine.BinaryOperatorExpression(
												FarPoint.CalcEngine.BinaryOperatorInfo.DivideOperator,
												new FarPoint.CalcEngine.DoubleExpression(1), args[1])
										}));
									break;
								default:
									// Unmapped ids leave a #VALUE! error in place of the call;
									// their arguments were already popped.
									formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Value));
									break;
							}
						}
						// Two bytes for the function index plus two for the argument count.
						len -= 2 + 2;
						break;

	                case 8: /* function by name */
						short fixedNameIdx = reader.ReadInt16();
						short fixedParaCount = reader.ReadInt16();

		                // The function is stored by name from functionNames and resolved by the
		                // CalcEngine, not by table index.
		                string functionName = functionNames[fixedNameIdx];
						FarPoint.CalcEngine.Expression[] fixedArgs = new FarPoint.CalcEngine.Expression[fixedParaCount];
						
		                for (int i = fixedParaCount - 1; 0 <= i; i--)
		                {
			               fixedArgs[i] = (FarPoint.CalcEngine.Expression) formulaStack.Pop();
		                }

					    formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(functionName, fixedArgs));

						len -= 2 + 2;
						break;

	                    case 9: /* operator */

						short binaryOpId;
		                binaryOpId = reader.ReadInt16();

				        // _oper entries decide whether one or two operands are popped;
				        // out-of-range ids become null and go to the id switch below.
				        FarPoint.CalcEngine.OperatorInfo bop = 0 <= binaryOpId && binaryOpId < SpreadBinaryHelper._oper.Length ? SpreadBinaryHelper._oper[binaryOpId] : null;

				        if (bop is FarPoint.CalcEngine.UnaryOperatorInfo)
				        {
					        FarPoint.CalcEngine.Expression operand;
					        operand = (FarPoint.CalcEngine.Expression) formulaStack.Pop();
					        formulaStack.Push(new FarPoint.CalcEngine.UnaryOperatorExpression(
                                (FarPoint.CalcEngine.UnaryOperatorInfo) bop, operand));
				        }
				        else if (bop is FarPoint.CalcEngine.BinaryOperatorInfo)
				        {
					        FarPoint.CalcEngine.Expression operand2, operand1;
					        // The right operand was pushed last, so it is popped first; operand1
					        // is the left side.
					        operand2 = (FarPoint.CalcEngine.Expression) formulaStack.Pop();
					        operand1 = (FarPoint.CalcEngine.Expression) formulaStack.Pop();
					        formulaStack.Push(new FarPoint.CalcEngine.BinaryOperatorExpression(
                                (FarPoint.CalcEngine.BinaryOperatorInfo) bop, operand1, operand2 ));
				        }
				        else
                        {
					        FarPoint.CalcEngine.Expression operand2, operand1;
					        // These ids are reached only when _oper has no unary or binary
					        // operator info for them.
					        switch (binaryOpId)
					        {
						        case 1:
                                    operand2 = (FarPoint.CalcEngine.Expression)formulaStack.Pop();
                                    operand1 = (FarPoint.CalcEngine.Expression)formulaStack.Pop();
                                    // Id 1 joins two single-cell references into a range; any
                                    // other operand types give #REF!.
                                    if (operand1 is FarPoint.CalcEngine.CellExpression && operand2 is FarPoint.CalcEngine.CellExpression)
                                    {
                                        FarPoint.CalcEngine.ReferenceExpression r1 = (FarPoint.CalcEngine.ReferenceExpression)operand1;
                                        FarPoint.CalcEngine.ReferenceExpression r2 = (FarPoint.CalcEngine.ReferenceExpression)operand2;

                                        int sourceColumn = r1.Column;
                                        int sourceRow = r1.Row;
                                        int targetColumn = r2.Column;
                                        int targetRow = r2.Row;
                                        bool sourceColumnRelative = r1.ColumnRelative;
                                        bool sourceRowRelative = r1.RowRelative;
                                        bool targetColumnRelative = r2.ColumnRelative;
                                        bool targetRowRelative = r2.RowRelative;

                                        // Both corners must share relative flags. For example, row
                                        // 2 col 1 to row 5 col 3 gives 4 rows and 3 columns
                                        // anchored at row 2, col 1.
                                        if (sourceRowRelative == targetRowRelative && sourceColumnRelative == targetColumnRelative)
                                        {
                                            formulaStack.Push(new FarPoint.CalcEngine.RangeExpression(
                                                    sourceRow, sourceColumn,
                                                    targetRow - sourceRow + 1, targetColumn - sourceColumn + 1,
                                                    sourceRowRelative, sourceColumnRelative));
                                        }
                                        else
                                        {
                                            formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                                        }
                                    }
                                    else
                                    {
                                        formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                                    }
                                    break;
                                case copy_oper_and:
                                    // The logical operators are rebuilt as the AND, OR and NOT
                                    // functions with operands in their original left-to-right
                                    // order.
                                    operand2 = (FarPoint.CalcEngine.Expression)formulaStack.Pop();
                                    operand1 = (FarPoint.CalcEngine.Expression)formulaStack.Pop();

                                    formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(
                                        FarPoint.CalcEngine.FunctionInfo.AndFunction, new FarPoint.CalcEngine.Expression[] { operand1, operand2 }));
                                    break;
                                case copy_oper_or:
                                    operand2 = (FarPoint.CalcEngine.Expression)formulaStack.Pop();
                                    operand1 = (FarPoint.CalcEngine.Expression)formulaStack.Pop();
                                    formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(
                                        FarPoint.CalcEngine.FunctionInfo.OrFunction, new FarPoint.CalcEngine.Expression[] { operand1, operand2 }));
                                    break;
                                case copy_oper_not:
                                    operand1 = (FarPoint.CalcEngine.Expression)formulaStack.Pop();
                                    formulaStack.Push(new FarPoint.CalcEngine.FunctionExpression(
                                        FarPoint.CalcEngine.FunctionInfo.NotFunction, new FarPoint.CalcEngine.Expression[] { operand1 }));
                                    break;
                                default:
                                    // Any other operator id is pushed as #VALUE!.
                                    formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Value));
                                    break;
					        }
                        }
                        len -= 2;

						break;
				
					case 10:
                        short grBit = reader.ReadInt16();
                        // Only grBit 2 wraps the top of the stack in parentheses; any other value
                        // is read and ignored.
                        if (grBit == 2)
                        {
                            formulaStack.Push(new FarPoint.CalcEngine.ParenthesesExpression((FarPoint.CalcEngine.Expression)formulaStack.Pop()));
                        }
                        len -= 2;
                        break;

					case 11: /* unknown parse ptg */
						// The four operand bytes are skipped so the next op code is read at the
						// right offset.
						reader.ReadInt32();
						len -= 4;
						break;

					case 13:
                        // The sheet index and coordinates are read only to keep the byte count in
                        // step; the token always becomes #REF!.
                        short ixti = reader.ReadInt16();
                        int r = reader.ReadInt32();
                        int c = reader.ReadInt32();
						formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
						len -= 10;
						break;

					case 14:
						int err;
						err = reader.ReadInt16();
						// Error codes 1 to 6 map to specific CalcError values; any other code
						// becomes #VALUE!.
						switch (err)
						{
							case 1:
								formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.DivideByZero));
								break;
							case 2:
								formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.NotAvailable));
								break;
							case 3:
								formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name));
								break;
							case 4:
								formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Null));
								break;
							case 5:
								formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Number));
								break;
							case 6:
								formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
								break;
							default:
								formulaStack.Push(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Value));
								break;
						}
						len -= 2;
						break;
				} /* switch */
			}

			// Stack.Pop throws InvalidOperationException on an empty stack, such as when len
			// starts at 0. If more than one item remains, only the top one is returned.
			return (FarPoint.CalcEngine.Expression) formulaStack.Pop();
		}

        /// <summary>
        /// Operator ids handled in the id switch of case 9 when _oper holds no operator info for
        /// them.
        /// </summary>
        private const int copy_oper_and = 15;
        private const int copy_oper_or = 16;
        private const int copy_oper_not = 17;

	    /// <summary>
	    /// Returns the index of an entry that compares equal through CompareTo, or -1 when the list
	    /// is null, empty or has no match.
	    /// </summary>
	    private short IndexOfStyle(ArrayList namedStyles, StyleInfo namedStyle)
	    {
	        if (namedStyles == null || namedStyles.Count == 0)
	        {
	            return -1;
	        }

	        // Index 0 is checked first, and the loop below stops before reaching it.
	        if (namedStyle.CompareTo((StyleInfo)namedStyles[0]) == 0)
	        {
	            return 0;
	        }

	        // The scan runs from the end down to index 1, so when several later entries match, the
	        // highest index is returned.
	        for (short i = (short) (namedStyles.Count - 1); i > 0 ; i--)
	        {
	            if (namedStyle.CompareTo((StyleInfo)namedStyles[i]) == 0)
	            {
	                return i;
	            }
	        }

	        return -1;
	    }

	    private StyleInfo GetOrAddNamedStyle(StyleInfo namedStyle)
	    {
	        // Searches a snapshot of NamedStyles built as an ArrayList, so that IndexOfStyle can
	        // index it.
	        ArrayList namedStyles = new ArrayList(NamedStyles);
	        int idx = IndexOfStyle(namedStyles, namedStyle);
	        if (idx != -1)
	        {
	            // Returns the stored instance from NamedStyles rather than the argument, so
	            // callers share the existing style object.
	            return NamedStyles[idx];
	        }
	        
            // The cast requires the argument to be a NamedStyle instance; otherwise an
            // InvalidCastException is thrown before anything is added.
            NamedStyles.Add((NamedStyle)namedStyle);
	        return namedStyle;

	    }
	}
}
