/*
 * Turns a tokenized Excel binary formula into a CalcEngine Expression tree by reading token bytes
 * in postfix order and building nodes on an ArrayList stack. Operand tokens such as numbers,
 * strings, booleans, errors, cell, range, 3D, name and array references push a node. Operator
 * tokens pop their operands through the small Build helpers at the end and push the combined node.
 * Nested token runs for memory functions, shared formulas and CHOOSE branches are parsed by a
 * fresh ExcelFormula over a MemoryStream whose warnings merge into warningList. The result is the
 * bottom stack element, with failures reported through the ref error argument.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections;
using FarPoint.Excel;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
    internal partial class ExcelFormula
    {
        /// <summary>
        /// Reads tokens from formulaReader until the stream position equals its length, a token
        /// sets stopParsing, or an exception ends the loop. Instance state (name, sheet, row,
        /// column, formulaExtraReader, supbookList, hasExternNames, isA1RefStyle) supplies the cell
        /// or defined name being parsed and the tables used to resolve references. The return value
        /// is stack[0] only when reading reaches the end of the stream, or runs out inside a token.
        /// Stopping on an unsupported token, or catching an ExcelException, returns null with error
        /// set. The Name and NameX lookups instead return an ErrorExpression carrying #NAME?
        /// directly.
        /// </summary>
        public Expression ToSpreadExpression(ArrayList externSheets, ArrayList customNames, SharedFormulaList sharedFormulas, ArrayList sources, bool isSharedFormula, ref CalcError error, ref int sheet3dRef)
        {
            // Current token byte; the CHOOSE branch reuses it to read the function token that
            // follows the last choice.
            byte ptg = 0;
            Expression expression = null;
            // Postfix evaluation stack: index 0 is the bottom and operators consume the last
            // entries, so a well formed formula leaves exactly one node here at the end.
            ArrayList stack = new ArrayList();

            // Scratch values for numeric tokens; num1 also absorbs skipped fields whose values are
            // not used.
            double num0;
            uint num1;

            bool boolValue;
            // Set by tokens that cannot be translated; because the end-of-stream check is the only
            // place expression is assigned inside the loop, stopping this way returns null.
            bool stopParsing = false;

            // Length is captured once; nested formulas get their own reader, so each recursion
            // level stops at the end of its own byte run.
            long pos = formulaReader.BaseStream.Length;

            try
            {
                while (!stopParsing)
                {
                    // Normal termination: the bottom stack node becomes the result; an empty stack
                    // leaves expression null.
                    if (formulaReader.BaseStream.Position == pos)
                    {
                        //We've reached the end.
                        if (stack.Count > 0)
                        {
                            expression = (Expression)stack[0];
                        }
                        break;
                    }
                    ptg = formulaReader.ReadByte();
                    switch ((Ptg)ptg)
                    {
                        // Integer constant stored as an unsigned 16-bit value, so 65535 becomes
                        // the double 65535.0 and negative numbers never appear here; they arrive
                        // as a constant followed by Uminus.
                        case Ptg.Int:
                            num1 = formulaReader.ReadUInt16();
                            DoubleExpression intExpr = new DoubleExpression(num1);
                            stack.Add(intExpr);
                            break;
                        // Eight-byte IEEE double constant, read as-is.
                        case Ptg.Num:
                            num0 = formulaReader.ReadDouble();
                            DoubleExpression doubleExpr = new DoubleExpression(num0);
                            stack.Add(doubleExpr);
                            break;
                        case Ptg.Bool:
                            // BinaryReader.ReadBoolean consumes one byte and treats any nonzero
                            // value as true.
                            boolValue = formulaReader.ReadBoolean();
                            BooleanExpression booleanExpr = new BooleanExpression(boolValue);
                            stack.Add(booleanExpr);
                            break;
                        case Ptg.MissArg:
                            // Pushed so an omitted function argument still occupies a slot and the
                            // function token sees the right number of operands.
                            MissingArgumentExpression missingArgExpr = new MissingArgumentExpression();
                            stack.Add(missingArgExpr);
                            break;
                        case Ptg.Str:
                            // Inline string constant; the 1 passed here differs from the 2 used
                            // for strings in array constants read from the extra stream.
                            StringExpression stringExpr = new StringExpression(ReadFormulaString(formulaReader, 1));
                            stack.Add(stringExpr);
                            break;
                        case Ptg.Err:
                            // One-byte error code mapped to a CalcError; a code outside the seven
                            // cases below pushes nothing for this token.
                            byte errorIndex = formulaReader.ReadByte();
                            switch (errorIndex)
                            {
                                //NULL
                                //	 #NULL!		Intersection of two cell ranges is empty
                                case 0x00:
                                    stack.Add(new ErrorExpression(CalcError.Null));
                                    break;
                                //DIV0
                                //	 #DIV/0!	Division by zero
                                case 0x07:
                                    stack.Add(new ErrorExpression(CalcError.DivideByZero));
                                    break;
                                //VALUE
                                //	 #VALUE!	Wrong type of operand
                                case 0x0F:
                                    stack.Add(new ErrorExpression(CalcError.Value));
                                    break;
                                //REF
                                //	 #REF!		Illegal or deleted cell reference
                                case 0x17:
                                    stack.Add(new ErrorExpression(CalcError.Reference));
                                    break;
                                //NAME
                                //   #NAME?		Wrong function or range name
                                case 0x1D:
                                    stack.Add(new ErrorExpression(CalcError.Name));
                                    break;
                                //NUM
                                //	 #NUM!		Value range overflow
                                case 0x24:
                                    stack.Add(new ErrorExpression(CalcError.Number));
                                    break;
                                //N/A
                                //	 #N/A!		Argument or function not available
                                case 0x2A:
                                    stack.Add(new ErrorExpression(CalcError.NotAvailable));
                                    break;
                            }//end switch errorIndex
                            break;
                        case Ptg.Add:
                            // Binary operators pop two nodes; for example Int 1, Int 2, Add leaves
                            // a single Add node over 1 and 2.
                            BuildBinaryExpression(stack, new AddOperatorInfo());
                            break;
                        case Ptg.Sub:
                            // Operand order matters: the earlier pushed node is the left side, so
                            // 5, 3, Sub builds 5 - 3, not 3 - 5.
                            BuildBinaryExpression(stack, new SubtractOperatorInfo());
                            break;
                        case Ptg.Mul:
                            BuildBinaryExpression(stack, new MultiplyOperatorInfo());
                            break;
                        case Ptg.Div:
                            BuildBinaryExpression(stack, new DivideOperatorInfo());
                            break;
                        case Ptg.Power:
                            BuildBinaryExpression(stack, new ExponentOperatorInfo());
                            break;
                        case Ptg.Paren:
                            // Wraps the top node without changing its value so the parentheses
                            // survive when the expression is written back out.
                            BuildParenExpression(stack);
                            break;
                        case Ptg.Percent:
                            //POSTFIX OPERATOR:	 cell/array
                            //“%” used as percent indicator
                            BuildUnaryExpression(stack, new PercentOperatorInfo());
                            break;
                        //	PREFIX OPERATORS:	 cell/array
                        //“+” used as unary plus
                        case Ptg.Uplus:
                            BuildUnaryExpression(stack, new PlusOperatorInfo());
                            break;
                        //	“-” used as unary minus
                        case Ptg.Uminus:
                            BuildUnaryExpression(stack, new NegateOperatorInfo());
                            break;
                        //INFIX OPERATOR/RANGE OPERATOR:	cell/array
                        case Ptg.Isect:
                            // Intersection cannot be translated; the warning uses the defined name
                            // when parsing a name, otherwise the sheet, row and column of the
                            // cell, and parsing stops with a null result.
                            if (name != null)
                            {
                                error = ExcelFormulaWarning(ExcelWarningCode.UnsupportedFunction, "\"Intersect\" not supported", name);
                            }
                            else
                            {
                                error = ExcelFormulaWarning(ExcelWarningCode.UnsupportedFunction, "\"Intersect\" not supported", sheet, row, column);
                            }
                            stopParsing = true;
                            break;
                        //INFIX OPERATOR:	 cell/array
                        case Ptg.Concat:
                            BuildBinaryExpression(stack, new ConcatenateOperatorInfo());
                            break;
                        //	LESS THAN:	
                        case Ptg.LT:
                            BuildBinaryExpression(stack, new LessThanOperatorInfo());
                            break;
                        //	LESS THAN OR EQUAL:	
                        case Ptg.LE:
                            BuildBinaryExpression(stack, new LessThanOrEqualOperatorInfo());
                            break;
                        //	EQUAL:		
                        case Ptg.EQ:
                            BuildBinaryExpression(stack, new EqualOperatorInfo());
                            break;
                        //	NOT EQUAL:	
                        case Ptg.NE:
                            BuildBinaryExpression(stack, new NotEqualOperatorInfo());
                            break;
                        //	GREATER THAN OR EQUAL:	
                        case Ptg.GE:
                            BuildBinaryExpression(stack, new GreaterThanOrEqualOperatorInfo());
                            break;
                        //	GREATER THAN:	
                        case Ptg.GT:
                            BuildBinaryExpression(stack, new GreaterThanOperatorInfo());
                            break;
                        case Ptg.Func:
                        case Ptg.FuncVar:
                        case Ptg.FuncV:
                        case Ptg.FuncVarV:
                        case Ptg.FuncA:
                        case Ptg.FuncVarA:
                            // All six function token kinds share one builder; a false return means
                            // the function could not be built and parsing stops, leaving error as
                            // the builder set it.
                            if (!BuildFunctionExpression(stack, (Ptg)ptg, externSheets, customNames, ref error))
                                stopParsing = true;
                            break;
                        case Ptg.MemFunc:
                        case Ptg.MemFuncV:
                            //Memory functions store the length of its subexpression as a prefix.
                            ushort formulaLength = formulaReader.ReadUInt16();
                            byte[] memBytes = formulaReader.ReadBytes(formulaLength);
                            MemoryStream mStr = new MemoryStream(memBytes);
                            BinaryReader mReader = new BinaryReader(mStr);
                            // The nested formula gets no extra reader, so any array constant
                            // inside this subexpression pushes nothing.
                            ExcelFormula mem = new ExcelFormula(mReader, null, sheet, row, column, isA1RefStyle);
                            CalcError mError = null;
                            mem.HasExternNames = hasExternNames;
                            // Parsed with its own error variable; a null result with no error
                            // simply pushes nothing, while a reported error is copied up and stops
                            // the outer parse.
                            Expression memberExpression = mem.ToSpreadExpression(externSheets, customNames, sharedFormulas, sources, false, ref mError);
                            warningList.AddWarnings(mem.WarningMessages);
                            if (memberExpression != null)
                            {
                                stack.Add(memberExpression);
                            }
                            else if (mError != null)
                            {
                                error = mError;
                                stopParsing = true;
                            }
                            mReader.Close();
                            break;
                        //CELL REFERENCES
                        case Ptg.Ref:
                        case Ptg.RefN:
                        case Ptg.RefV:
                        case Ptg.RefNV:
                        case Ptg.RefA:
                        case Ptg.RefNA:
                            // Row is a 16-bit field; the second field packs the column in its low
                            // 14 bits and two flag bits in bits 15 and 14.
                            short row0 = formulaReader.ReadInt16();
                            short col0 = formulaReader.ReadInt16();
                            short colF = (short)(col0 & 0x3FFF);
                            //mask out the bits not used for storing the column
                            bool absRow = ((col0 & 0x8000) == 0x8000);
                            // Bit 15 sets absRow and bit 14 sets absCol; these flags decide below
                            // whether the current row or column is subtracted.
                            bool absCol = ((col0 & 0x4000) == 0x4000);
                            //In shared formulas we can run into a problem where
                            //the R1C1 portion of a reference is too big to fit in a byte.
                            //It'll roll back around so we preserve that by setting colF to
                            //it's 2's complement value.
                            if (colF > 0xff)
                            {
                                // Any masked column above 255 is collapsed to -1; for example a
                                // raw column field of 0x3FFF masks to 16383 and becomes -1.
                                colF = -1;
                            }
                            //Excel stores columns for relative references as offset and masks it
                            //off. We have to go though the work of setting that mask to the
                            //offset each relative row, column reference (you can always tell them
                            //by a boolean set to false) that the column is based off of.

                            //Thing is, there are certain cases (ArrayFormulas, Shared Formulas)
                            //where a ptg that deals with a row/column specifier comes directly
                            //after a Ptg.Exp that specifies the row/col of another cell/area
                            //reference (Either Arrays or Shared Formulas can have this with
                            //relative references) and if our 'hack' wasn't there, it'd only
                            //make that filed that starts off in the spot stay relative (ref: spec for Exp).
                            //The hack then tries to set all of this up to where Arrays and Shared
                            //formulas with relative references work properly with cells in them, etc.
                            //If the formula doesn't have anything to do with either an array or shared
                            //formula, well, it doesn't do any harm, because facts being facts, the reference
                            //in the formula, and shared formulas won't (read can't) ever point to one that
                            //lies within the array boundaries. The array/expression won't ever cross another
                            //array/expression in a formula either.
                            //It's kind of funky, but it works.
                            if (isSharedFormula)
                            {
                                // In a shared formula with the column flag set, a byte sum that
                                // wraps means the column offset is negative. Example: colF 250 and
                                // column 10 give byte 260 mod 256 = 4, which is below 250, so colF
                                // becomes 250 | 0xFF00 = -6 and -6 + 10 = 4 lands on the right
                                // column.
                                if (absCol)
                                {
                                    byte offset = (byte)colF;
                                    //doing overflow checking since memory addresses seem
                                    //to roll over when you assign colF to a byte. Even
                                    //though colF looks like a byte, it stores values
                                    //beyond the byte's range I think, hence the checking.
                                    byte temp = (byte)(offset + column);
                                    if (temp < offset)
                                    {
                                        colF = (short)(colF | unchecked((short)0xff00));
                                    }
                                }
                            }
                            //If the relative flag for Row OR  Column
                            //Is true then we know it's a RELATIVE ref. 
                            //If relative then we subtract the row/col out of it.
                            switch (ptg)
                            {
                                // For the plain Ref kinds a flagged row or column holds a sheet
                                // position, so the current cell's position is subtracted to get an
                                // offset: row 7 read while parsing row 5 becomes 2.
                                case (byte)Ptg.Ref:
                                case (byte)Ptg.RefV:
                                case (byte)Ptg.RefA:
                                    if (absRow)
                                    {
                                        row0 -= (short)row;
                                    }
                                    if (absCol)
                                    {
                                        colF -= (short)column;
                                    }
                                    break;
                                // The N kinds already store offsets; only a column that would pass
                                // 255 after adding the current column is wrapped, so 250 at column
                                // 10 gives 260 and becomes -6.
                                default:
                                    if (absCol && (colF + column) > 255)
                                    {
                                        colF -= 256;
                                    }
                                    break;
                            }
                            // Built from the adjusted row and column with the flags passed through
                            // unchanged.
                            CellExpression cellExpr = new CellExpression(row0, colF, absRow, absCol);
                            stack.Add(cellExpr);
                            break;
                        //3-DIMENSIONAL CELL REFERENCES
                        case Ptg.Ref3d:
                        case Ptg.Ref3dV:
                        case Ptg.Ref3dA:
                            // The first field indexes the sources list; the column is masked to
                            // its low 8 bits here, not the 14 bits used for 2D references.
                            int externRef0 = formulaReader.ReadInt16();
                            short row00 = formulaReader.ReadInt16();
                            short col3 = formulaReader.ReadInt16();
                            short col30 = (short)(col3 & 0xff);
                            bool absRow0 = ((col3 & 0x8000) == 0x8000);
                            bool absCol0 = ((col3 & 0x4000) == 0x4000);

                            // A missing or null source turns the reference into a #REF! operand,
                            // and parsing continues with the next token.
                            if (sources.Count <= externRef0 || sources[externRef0] == null)
                            {
                                ErrorExpression errorExpr = new ErrorExpression(CalcError.Reference);
                                stack.Add(errorExpr);
                            }
                            else
                            {
                                ExternalCellExpression external3DRef = null;
                                // For a cell formula the flagged row and column are made relative
                                // to the current cell, as for 2D Ref. For a defined name they are
                                // kept, with high columns wrapped down.
                                if (name == null || name.Length == 0)
                                {
                                    if (absRow0)
                                    {
                                        row00 -= (short)row;
                                    }
                                    if (absCol0)
                                    {
                                        col30 -= (short)column;
                                    }
                                    external3DRef = new ExternalCellExpression(sources[externRef0], row00, col30, absRow0, absCol0);
                                }
                                else
                                {
                                    int colF0;
                                    //If the column is over the limit, reduce it by 256
                                    if (col30 >= 0xea)
                                    {
                                        // Example: a column of 0xF0 (240) is at least 0xEA, so
                                        // colF0 becomes 240 - 256 = -16.
                                        colF0 = col30 - 0x100;
                                    }
                                    else
                                    {
                                        colF0 = col30;
                                    }
                                    external3DRef = new ExternalCellExpression(sources[externRef0], row00, colF0, absRow0, absCol0);
                                }
                                stack.Add(external3DRef);
                            }
                            break;
                        //MEMORY SUBEXPRESSIONS
                        case Ptg.MemArea:
                            // Four bytes are skipped, then the 16-bit length of the attached
                            // subexpression, whose bytes are read and discarded; the token is
                            // replaced by #REF!.
                            formulaReader.ReadInt32();
                            short exprLen1 = formulaReader.ReadInt16();
                            formulaReader.ReadBytes(exprLen1);
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        case Ptg.MemErr:
                        case Ptg.MemErrV:
                        case Ptg.MemErrA:
                            // Six bytes are consumed across the two reads; their values are not
                            // used and #REF! is pushed.
                            num1 = formulaReader.ReadUInt32();
                            num1 = formulaReader.ReadUInt16();
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        case Ptg.AreaErr:
                        case Ptg.AreaErrV:
                        case Ptg.AreaErrA:
                            // ReadDouble just consumes the eight payload bytes; the number itself
                            // is ignored.
                            num0 = formulaReader.ReadDouble();
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        case Ptg.AreaErr3d:
                        case Ptg.AreaErr3dV:
                        case Ptg.AreaErr3dA:
                            // Five 16-bit reads consume the ten payload bytes of a 3D area error
                            // token.
                            formulaReader.ReadInt16();
                            formulaReader.ReadInt16();
                            formulaReader.ReadInt16();
                            formulaReader.ReadInt16();
                            formulaReader.ReadInt16();
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        case Ptg.RefErr:
                        case Ptg.RefErrV:
                        case Ptg.RefErrA:
                            // Each reference-error kind consumes its fixed payload and pushes
                            // #REF! so operators that follow still find an operand.
                            formulaReader.ReadBytes(4);
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        case Ptg.RefErr3d:
                        case Ptg.RefErr3dV:
                            // Three 16-bit reads consume six payload bytes before #REF! is pushed.
                            formulaReader.ReadInt16();
                            formulaReader.ReadInt16();
                            formulaReader.ReadInt16();
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        //	CONTROL FUNCTIONS:	
                        case Ptg.Attr:
                            // One flag byte selects the behaviour; bits 0x02, 0x04, 0x10 and 0x40
                            // are tested, and the checks run in order: 0x40 first, then if, sum
                            // and choose.
                            byte attrVal = formulaReader.ReadByte();
                            bool optimizedIf = (attrVal & 0x02) == 0x02;
                            bool choose = (attrVal & 0x04) == 0x04;
                            bool sum = (attrVal & 0x10) == 0x10;
                            bool baxcel = (attrVal & 0x40) == 0x40;
                            if (baxcel)
                            {
                                // With 0x40 set only two bytes are consumed and nothing is pushed
                                // or popped.
                                formulaReader.ReadByte();
                                formulaReader.ReadByte();
                                break;
                            }
                            //delta is the offset to the next token
                            int delta = formulaReader.ReadInt16();
                            if (optimizedIf)
                            {
                                // IF handling is delegated with the delta value and the same
                                // lookup tables and error reference.
                                ParseIFParams(stack, delta, externSheets, customNames, sharedFormulas, sources, ref error);
                            }
                            else if (sum)
                            {
                                // The sum attribute becomes a SUM node built by BuildFn from the
                                // stack, passing 1 as its count.
                                BuildFn(stack, new SumFunctionInfo(), 1);
                            }
                            else if (choose)
                            {
                                //Excel stores the value returned from choose, but we don't need it.
                                int numChooseChoices = delta;
                                // For choose the delta field is the number of choices, and the
                                // offset table has one more entry than that, marking the end of
                                // the last choice.
                                int[] chooseOffsets = new int[numChooseChoices + 1];

                                //Need to add 1 to it because the offset to the last choose purposefully
                                //points to the end of the formula.
                                long base0 = formulaReader.BaseStream.Position;

                                // Offsets are relative to base0. Example with 2 choices: offsets
                                // 6, 10, 15 mean a 6-byte table, a first choice of 10 - 6 = 4
                                // bytes and a second of 15 - 10 = 5 bytes, read back to back.
                                for (int cindex = 0; cindex < numChooseChoices + 1; cindex++)
                                {
                                    chooseOffsets[cindex] = formulaReader.ReadInt16();
                                }
                                for (int cindex = 0; cindex < numChooseChoices; cindex++)
                                {
                                    byte[] chooseFormula = formulaReader.ReadBytes(chooseOffsets[cindex + 1] -
                                                                                    chooseOffsets[cindex]);
                                    MemoryStream choose0 = new MemoryStream(chooseFormula);
                                    BinaryReader choose0Reader = new BinaryReader(choose0);

                                    // Unlike memory functions, each choice shares
                                    // formulaExtraReader, so array constants inside a choice
                                    // consume the extra stream in token order.
                                    ExcelFormula chooseFormulaReader = new ExcelFormula(choose0Reader, formulaExtraReader, sheet, row,
                                                     column, isA1RefStyle);
                                    chooseFormulaReader.HasExternNames = hasExternNames;
                                    // The caller's error variable is passed straight through, so
                                    // any error from a choice becomes this method's error.
                                    Expression choosePiece = chooseFormulaReader.ToSpreadExpression(externSheets, customNames, sharedFormulas, sources,
                                                                                    false, ref error);

                                    warningList.AddWarnings(chooseFormulaReader.WarningMessages);

                                    choose0Reader.Close();
                                    // Because the shared error variable is checked, an error
                                    // already set before this token also stops here; the stack is
                                    // cleared so no partial result survives.
                                    if (error != null)
                                    {
                                        stack.Clear();
                                        stopParsing = true;
                                        break;
                                    }
                                    stack.Add(choosePiece);
                                }
                                // The inner break only left the for loop, so this second break
                                // leaves the switch case.
                                if (stopParsing)
                                {
                                    break;
                                }
                                // Seeking to base0 plus the last offset positions the reader after
                                // the final choice, where the function token that consumes the
                                // choices is expected.
                                formulaReader.BaseStream.Seek(base0 + chooseOffsets[numChooseChoices], SeekOrigin.Begin);
                                ptg = formulaReader.ReadByte();
                                // Only these three function token kinds are accepted after the
                                // choices; the builder's return value is not checked here.
                                if (ptg == (byte)Ptg.FuncVarV || ptg == (byte)Ptg.FuncVar || ptg == (byte)Ptg.FuncV)
                                {
                                    BuildFunctionExpression(stack, (Ptg)ptg, externSheets, customNames, ref error);
                                }
                                else
                                {
                                    // Any other token after the choices records an internal
                                    // warning and stops parsing.
                                    if (name!=null)
                                        error = ExcelFormulaWarning(ExcelWarningCode.FormulaUnknownError, "Internal error: Unrecognized AttrChoose", name);
                                    else
                                        error = ExcelFormulaWarning(ExcelWarningCode.FormulaUnknownError, "Internal error: Unrecognized AttrChoose", sheet,row,column);
                                    stopParsing = true;
                                }
                            }
                            break;
                        //CELL RANGES (REF-REF)
                        case Ptg.Area:
                        case Ptg.AreaN:
                        case Ptg.AreaV:
                        case Ptg.AreaNV:
                        case Ptg.AreaA:
                        case Ptg.AreaNA:
                            // First and last rows are 16-bit fields, followed by two column fields
                            // packed like a 2D Ref: low 14 bits column, bit 15 and bit 14 as
                            // flags.
                            short row01 = formulaReader.ReadInt16();               //first row
                            short row0F = formulaReader.ReadInt16();               //last row
                            short col01 = formulaReader.ReadInt16();
                            bool row1Abs = (col01 & 0x8000) == 0x8000;
                            bool col1Abs = (col01 & 0x4000) == 0x4000;
                            // Casting to ushort before masking keeps the sign bit of the short
                            // from leaking into the column value.
                            short firstCol = (short)((ushort)col01 & 0x3fff);
                            short colFF = formulaReader.ReadInt16();
                            bool rowEAbs = (colFF & 0x8000) == 0x8000;
                            bool colEAbs = (colFF & 0x4000) == 0x4000;
                            short lastCol = (short)((ushort)colFF & 0x3fff);
                            //If first row is zero
                            bool bFirstRowZero = false;
                            //Last row is zero
                            bool bLastRowZero = false;
                            // A range from row 0 whose last row field is all ones, which reads as
                            // -1 in a short, is flagged so the RangeExpression gets row -1 and a
                            // row count of 0.
                            if (row01 == 0)
                            {
                                //if last row is -1 or 65535 it means
                                //that it's supposed to go all the way 
                                //to the end. Later on if it goes too far
                                //it'll get changed to make that happen.
                                //This should only happen in a shared formula.
                                if (row0F == 65535 || row0F == -1)
                                {
                                    bFirstRowZero = true;
                                }
                            }
                            // bLastRowZero marks a column span from 0 to 255; it makes the column
                            // -1 and the column count 0. The masked lastCol is never negative, so
                            // only 255 matches.
                            if (firstCol == 0)
                            {
                                //Last Column is zero
                                //if last row is -1 or 255 it means
                                //that it's supposed to go all the way 
                                //to the end. Later on if it goes too far
                                //it'll get changed to make that happen.
                                //This should only happen in shared formulas.
                                if (lastCol == 255 || lastCol == -1)
                                {
                                    bLastRowZero = true;
                                }
                            }

                            //attempt to replicate calc algorithm, in excel absolute
                            //range references remain uneffected in shared formulas
                            switch (ptg)
                            {
                                // Plain Area kinds hold sheet positions when flagged, so both ends
                                // are shifted by the current cell: rows 12 to 14 read at row 10
                                // become 2 to 4.
                                case (byte)Ptg.Area:
                                case (byte)Ptg.AreaV:
                                case (byte)Ptg.AreaA:
                                    if (col1Abs)
                                    {
                                        firstCol -= (short)column;
                                        lastCol -= (short)column;
                                    }
                                    if (row1Abs)
                                    {
                                        row01 -= (short)row;
                                        row0F -= (short)row;
                                    }
                                    break;
                                // N kinds hold offsets; each end is wrapped separately using its
                                // own flag, and only when the row or column position is not
                                // negative. Example: lastCol 250 at column 10 gives 260 and
                                // becomes -6.
                                default:
                                    //if its not column absolute, and we're in a shared formula   
                                    if (column > -1)
                                    {
                                        //then check for max range of column
                                        if (colEAbs && (lastCol + column) > 255)
                                        {
                                            lastCol = (short)(lastCol - 256);
                                        }
                                        if (col1Abs && (firstCol + column) > 255)
                                        {
                                            firstCol = (short)(firstCol - 256);
                                        }
                                    }
                                    //if its not row absolute, and we're in a shared formula   
                                    if (row > -1)
                                    {
                                        //then check for max range of row
                                        if (rowEAbs && (row0F + row) > 65535)
                                        {
                                            row0F = (short)(row0F - 65536);
                                        }
                                        if (row1Abs && (row01 + row) > 65535)
                                        {
                                            row01 = (short)(row01 - 65536);
                                        }
                                    }
                                    break;
                            }
                            //if we have an invalid reference
                            if (rowEAbs != row1Abs || colEAbs != col1Abs)
                            {
                                //problem ... how did we get this?
                                stack.Add(new ErrorExpression(CalcError.Reference));
                            }
                            else
                            {
                                // Arguments are start row, start column, row count, column count
                                // and the first end's flags. Rows 2 to 4 and columns 1 to 3 give
                                // (2, 1, 3, 3); shifting both ends by the same amount leaves the
                                // counts unchanged.
                                RangeExpression range = new RangeExpression((bFirstRowZero) ? (short)-1 : row01, (bLastRowZero) ? (short)-1 : firstCol, (bFirstRowZero) ? 0 : row0F - row01 + 1, (bLastRowZero) ? 0 : lastCol - firstCol + 1, row1Abs, col1Abs);
                                stack.Add(range);
                            }
                            break;
                        //3-D CELL RANGES (REF-REF)
                        case Ptg.Area3d:
                        case Ptg.Area3dA:
                            // Read as unsigned, so an all-ones row field reads as 65535 here,
                            // unlike the 2D case.
                            int externRef = formulaReader.ReadInt16();                //which sheet?

                            int topLeftRow = formulaReader.ReadUInt16();  //start row
                            int bottomRightRow = formulaReader.ReadUInt16();   //end row
                            int startcolFlags = formulaReader.ReadUInt16();
                            int endColFlags = formulaReader.ReadUInt16();

                            bool isAreaAbsTLFlag = (startcolFlags & 0x8000) == 0x8000;
                            bool isAreaAbsBRFlag = (endColFlags & 0x8000) == 0x8000;
                            bool isAreaRelTLFlag = (startcolFlags & 0x4000) == 0x4000;
                            bool isAreaRelBRFlag = (endColFlags & 0x4000) == 0x4000;

                            // Only the low 8 bits hold the column; the flags sit in bits 15 and 14
                            // as in the 2D case.
                            int startCol = startcolFlags & 0xff;
                            int endCol = endColFlags & 0xff;

                            //If first row is zero
                            bool bFirstRowZero3d = false;
                            //Last row is zero
                            bool bLastRowZero3d = false;
                            // Same full-column test as the 2D Area case, applied to the unsigned
                            // values.
                            if (topLeftRow == 0)
                            {
                                //if last row is -1 or 65535 it means
                                //that it's supposed to go all the way 
                                //to the end. Later on if it goes too far
                                //it'll get changed to make that happen.
                                //This should only happen in a shared formula.
                                if (bottomRightRow == 65535 || bottomRightRow == -1)
                                {
                                    bFirstRowZero3d = true;
                                }
                            }
                            //Last Column is zero
                            if (startCol == 0)
                            {
                                //if last row is -1 or 255 it means
                                //that it's supposed to go all the way 
                                //to the end. Later on if it goes too far
                                //it'll get changed to make that happen.
                                //This should only happen in shared formulas.
                                if (endCol == 255 || endCol == -1)
                                {
                                    bLastRowZero3d = true;
                                }
                            }
                            // When the range covers both all rows and all columns, both flags are
                            // cleared so the literal bounds are kept; rows 0 to 65535 and columns
                            // 0 to 255 then give counts 65536 and 256.
                            if (bFirstRowZero3d)
                            {
                                if (bLastRowZero3d)
                                {
                                    bFirstRowZero3d = bLastRowZero3d = false;
                                }
                            }


                            //if we have an invalid reference
                            if (isAreaAbsTLFlag != isAreaAbsBRFlag || isAreaRelTLFlag != isAreaRelBRFlag)
                            {
                                //problem ... how did we get this?
                                stack.Add(new ErrorExpression(CalcError.Reference));
                            }
                            else
                            {
                                // Counts are taken before the position shift below, and only the
                                // top left corner is shifted, so the counts stay tied to the
                                // stored bounds.
                                int numRows = bottomRightRow - topLeftRow + 1;
                                int numCols = endCol - startCol + 1;

                                if (isAreaAbsTLFlag || isAreaAbsBRFlag)
                                {
                                    topLeftRow -= row;
                                }
                                if (isAreaRelTLFlag || isAreaRelBRFlag)
                                {
                                    startCol -= column;
                                }

                                // An unknown source index pushes #REF! just as for single 3D
                                // cells.
                                if (sources.Count <= externRef || sources[externRef] == null)
                                {
                                    stack.Add(new ErrorExpression(CalcError.Reference));
                                }
                                else
                                {
                                    // A 1x1 area, such as rows 3 to 3 and columns 2 to 2, is built
                                    // as a single external cell rather than a range.
                                    if (numCols == 1 && numRows == 1)
                                    {
                                        ExternalCellExpression localSingleCell = new ExternalCellExpression(sources[externRef],
                                                                                                      topLeftRow,
                                                                                                      startCol,
                                                                                                      isAreaAbsTLFlag,
                                                                                                      isAreaRelTLFlag);
                                        stack.Add(localSingleCell);
                                    }
                                    else
                                    {
                                        ExternalRangeExpression localRange = new ExternalRangeExpression(sources[externRef],
                                                                                                      (bFirstRowZero3d) ? -1 : topLeftRow,
                                                                                                      (bLastRowZero3d) ? -1 : startCol,
                                                                                                      (bFirstRowZero3d) ? 0 : numRows,
                                                                                                      (bLastRowZero3d) ? 0 : numCols,
                                                                                                      isAreaAbsTLFlag,
                                                                                                      isAreaRelTLFlag);
                                        stack.Add(localRange);
                                    }
                                }
                            }
                            break;
                        //SHARED FORMULA CONTROL
                        case Ptg.Exp:
                            // The two fields are the key of the shared formula in the shared
                            // formula list, not offsets.
                            short rowI = formulaReader.ReadInt16(); 	//NOT the relative ptgExp row!
                            short colI = formulaReader.ReadInt16(); 	//NOT the relative ptgExp col!
                            byte[] ptgExpFormula = null;
                            byte[] ptgExpExtraInfo = null;
                            // When the shared formula is found its token bytes, plus optional
                            // extra data for array constants, are parsed as a nested formula
                            // positioned at the current sheet, row and column, so its references
                            // are read from this cell.
                            if (sharedFormulas.GetSharedFormula(rowI, colI, ref ptgExpFormula, ref ptgExpExtraInfo))
                            {
                                MemoryStream ptgExp = new MemoryStream(ptgExpFormula);
                                BinaryReader readerPtgExp = new BinaryReader(ptgExp);
                                BinaryReader readerPtgExpExtra = ptgExpExtraInfo != null ? new BinaryReader(new MemoryStream(ptgExpExtraInfo)) : null;
                                ExcelFormula ptgExpFormulaReader = new ExcelFormula(readerPtgExp, readerPtgExpExtra, sheet, row, column, isA1RefStyle);
                                CalcError ptgExpError = null;
                                ptgExpFormulaReader.HasExternNames = hasExternNames;
                                // The nested parse gets its own error variable; as with memory
                                // functions, a null result without error pushes nothing.
                                Expression ptgExpExpr = ptgExpFormulaReader.ToSpreadExpression(externSheets, customNames, sharedFormulas, sources, false, ref ptgExpError);

                                warningList.AddWarnings(ptgExpFormulaReader.WarningMessages);

                                if (ptgExpExpr != null)
                                {
                                    stack.Add(ptgExpExpr);
                                }
                                else if (ptgExpError != null)
                                {
                                    error = ptgExpError;
                                    stopParsing = true;
                                }
                                readerPtgExp.Close();
                                if (readerPtgExpExtra != null)
                                {
                                    readerPtgExpExtra.Close();
                                }
                            }
                            else {
                                // look for it in a shared formula later
                                sharedFormulas.AddUnfoundFormulaReference(sheet, rowI, colI);
                            }
                            break;
                        // CUSTOM NAMES
                        case Ptg.Name:
                        case Ptg.NameV:
                        case Ptg.NameA:
                            // The name index is 1-based and two reserved bytes follow. Index 3
                            // reads customNames[2], whose element 0 is the name text.
                            customNameIndex = formulaReader.ReadUInt16();
                            formulaReader.ReadBytes(2);
                            if (customNameIndex > 0 && customNames.Count > customNameIndex - 1)
                            {
                                object[] customFormula = (object[])customNames[customNameIndex - 1];
                                stack.Add(new NameExpression(((string)customFormula[0])));
                            }
                            else
                            {
                                // Index 0 or past the list records a warning and returns a #NAME?
                                // expression at once; the finally block still clears the stack.
                                error = ExcelFormulaWarning(ExcelWarningCode.FormulaUnknownError, 
				                                    "Custom or External name not found - index: " + (customNameIndex - 1).ToString(CultureInfo.InvariantCulture),name);
                                return new ErrorExpression(CalcError.Name);
                            }
                            break;
                        // REFERENCES TO A NAME IN ANOTHER WORKBOOK
                        case Ptg.NameX:
                        case Ptg.NameXA:
                            // Sheet and name indexes are read, then two bytes skipped; the name
                            // index is 1-based and converted to 0-based below.
                            externSheetIndex = formulaReader.ReadUInt16();
                            externNameIndex = formulaReader.ReadUInt16();
                            formulaReader.ReadBytes(2);
                            if (externSheetIndex <= 0)
                            {
                                externSheetIndex = Math.Abs(externSheetIndex);
                            }
                            externNameIndex -= 1;
                            // When externSheets cannot be indexed directly, supbookList is walked;
                            // an entry for the current book sets diffExternSheetIndex to its
                            // sheetCount, and the first other book looks up the name there.
                            // Example: a current book with 3 sheets followed by another book looks
                            // in externSheets[3].
                            if (externSheets == null || externSheets.Count == 0 || externSheets.Count <= externSheetIndex)
                            {
                                bool extFormulaFound = false;
                                int diffExternSheetIndex = 0;
                                for (int supBookCt = 0; supBookCt < supbookList.Count; supBookCt++)
                                {
                                    if (!((SupBook)supbookList[supBookCt]).isCurrentBook)
                                    {
                                        // The first non-current book decides the outcome: either
                                        // the name is pushed or the loop ends without one.
                                        if (externSheets == null || diffExternSheetIndex >= externSheets.Count ||
                                            externSheets[diffExternSheetIndex] == null ||
                                            externNameIndex >= ((ArrayList)externSheets[diffExternSheetIndex]).Count)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            stack.Add(new NameExpression((string)((ArrayList)externSheets[diffExternSheetIndex])[externNameIndex]));
                                            extFormulaFound = true;
                                            break;

                                        }
                                    }
                                    else
                                    {
                                        diffExternSheetIndex = ((SupBook)supbookList[supBookCt]).sheetCount;
                                    }
                                }
                                if (!extFormulaFound)
                                {
                                    // No book gave a name, so a warning is recorded and #NAME? is
                                    // returned at once, ending the parse.
                                    error = ExcelFormulaWarning(ExcelWarningCode.FormulaUnknownError, "Custom or External name not found - index: " + (externNameIndex - 1).ToString(CultureInfo.InvariantCulture), name);
                                    return new ErrorExpression(CalcError.Name);
                                }
                            }
                            else
                            {
                                bool found = false;
                                // Null entries are skipped; the first non-null list decides: it
                                // yields the name when long enough, otherwise the search ends.
                                for (int i = externSheetIndex; i < externSheets.Count; i++)
                                {
                                    if (externSheets[i] != null)
                                    {
                                        if (((ArrayList)externSheets[i]).Count > externNameIndex)
                                        {
                                            NameExpression nameExpression = new NameExpression((string)((ArrayList)externSheets[i])[externNameIndex]);
                                            stack.Add(nameExpression);
                                            found = true;
                                            break;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                // Unlike the branch above, a failed lookup here pushes #NAME? and
                                // parsing continues.
                                if (!found)
                                {
                                    stack.Add(new ErrorExpression(CalcError.Name));
                                }
                            }
                            break;
                        //ARRAY FUNCTION:
                        case Ptg.ArrayV:
                        case Ptg.ArrayA:
                            // The array token's seven payload bytes are skipped; the constant
                            // values come from formulaExtraReader, read in the order array tokens
                            // appear, and with no extra reader nothing is pushed.
                            formulaReader.ReadBytes(7);
                            if (formulaExtraReader != null)
                            {
                                byte cols = formulaExtraReader.ReadByte();
                                int rows = formulaExtraReader.ReadUInt16();
                                object[,] array = null;
                                int actCols;
                                // Both sizes are stored minus one; the byte addition wraps, so a
                                // stored column count of 255 becomes 0 and is read as 256 columns.
                                cols += 1;
                                rows += 1;
                                if (cols == 0)
                                {
                                    actCols = 256;
                                }
                                else
                                {
                                    actCols = cols;
                                }
                                array = new object[rows, actCols];
                                int size = actCols * rows;
                                // Values are stored row by row: with 3 columns, item 4 goes to row
                                // 4 / 3 = 1, column 4 % 3 = 1.
                                for (int i = 0; i < size; i++)
                                {
                                    byte typeId = formulaExtraReader.ReadByte();
                                    if (typeId == 0x01)
                                    {
                                        double d0 = formulaExtraReader.ReadDouble();
                                        array[i / actCols, i % actCols] = d0;
                                    }
                                    else if (typeId == 0x02)
                                    {
                                        string s0 = ReadFormulaString(formulaExtraReader, 2);
                                        array[i / actCols, i % actCols] = s0;
                                    }
                                    else
                                    {
                                        // Any other type id skips an 8-byte value and leaves that
                                        // cell null in the array.
                                        formulaExtraReader.ReadBytes(8);
                                    }
                                }
                                ArrayExpression arrayExpr = new ArrayExpression(array);
                                stack.Add(arrayExpr);
                            }
                            break;
                        case Ptg.Union:
                            // Union adds no node; the operands it would join stay on the stack.
                            break;
                        case Ptg.Range:
                            // A range between two ends ($A$1:A5) is kept with each end as written.
                            stack[stack.Count - 2] = new MultiRangeExpression((Expression)stack[stack.Count - 2], (Expression)stack[stack.Count - 1]);
                            stack.RemoveAt(stack.Count - 1);
                            break;
                        default:
                            // A #NAME? operand is pushed and the warning includes the token's enum
                            // name; stopping leaves the result null.
                            stack.Add(new ErrorExpression(CalcError.Name));
                            if (name != null)
                            {
                                error = ExcelFormulaWarning(ExcelWarningCode.FormulaUnknownError, "Unsupported ptg found: " + ((Ptg)ptg).ToString(), name);
                            }
                            else
                            {
                                error = ExcelFormulaWarning(ExcelWarningCode.FormulaUnknownError, "Unsupported ptg found: " + ((Ptg)ptg).ToString(), sheet, row, column);
                            }
                            stopParsing = true;
                            break;
                    }//end switch
                }//end while
            }
            catch (EndOfStreamException)
            {
                //Handled event - early escape hatch
                if (stack.Count > 0)
                {
                    // Running out of bytes inside a token keeps whatever was built, returning the
                    // bottom node and leaving error unchanged.
                    expression = (Expression)stack[0];
                }
            }
            catch (ExcelException excelException)
            {
                // Parsing problems raised as ExcelException become a warning in error and a null
                // result rather than propagating.
                if (name != null)
                {
                    error = ExcelFormulaWarning(ExcelWarningCode.FormulaParsingWarning, excelException.Message, name);
                }
                else
                {
                    error = ExcelFormulaWarning(ExcelWarningCode.FormulaParsingWarning, excelException.Message, sheet, row, column);
                }
            }
            catch (Exception exception)
            {
                // Any other exception propagates wrapped in an ApplicationException with the
                // original as its inner exception.
                throw new ApplicationException("ToSpreadException", exception);
            }
            finally
            {
                // Runs on every exit, including the early returns; the result node is already held
                // in expression or returned, so clearing the list does not affect it.
                stack.Clear();
            }
            return expression;
        }
        /// <summary>
        /// Replaces the top stack node with a parenthesised wrapper; an empty stack makes stack[-1]
        /// throw, which ToSpreadExpression rethrows wrapped in an ApplicationException.
        /// </summary>
        internal void BuildParenExpression(ArrayList stack)
        {
            int i = stack.Count - 1;
            ParenthesesExpression paren = new ParenthesesExpression((Expression)stack[i]);
            stack.RemoveAt(i);
            stack.Add(paren);
        }
        /// <summary>
        /// Pops the top node as the single operand and pushes the operator node in its place, so
        /// the stack size is unchanged.
        /// </summary>
        internal void BuildUnaryExpression(ArrayList stack, UnaryOperatorInfo oper)
        {
            int i = stack.Count - 1;
            UnaryOperatorExpression op = new UnaryOperatorExpression(oper, (Expression)stack[i]);
            stack.RemoveAt(i);
            stack.Add(op);
        }
        /// <summary>
        /// Takes the top two nodes with the lower one as left operand; with [A, B, C] the result is
        /// [A, op(B, C)].
        /// </summary>
        internal void BuildBinaryExpression(ArrayList stack, BinaryOperatorInfo oper)
        {
            int i = stack.Count - 1;
            BinaryOperatorExpression op = new BinaryOperatorExpression(oper, (Expression)stack[i - 1], (Expression)stack[i]);
            // Removing the top index first keeps i - 1 valid for the second removal.
            stack.RemoveAt(i);
            stack.RemoveAt(i - 1);
            stack.Add(op);
        }
    }//end class ExcelFormula
}//end namespace
