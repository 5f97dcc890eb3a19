/*
 * Turns the token stream of a binary worksheet formula into a calc-engine expression tree. Tokens
 * arrive in postfix order: operand tokens push expressions onto a working stack, and operator and
 * function tokens pop their arguments and push the combined node. Parse drives the loop and calls
 * BuildBinaryExpression, BuildUnaryExpression and BuildParenExpression for operators, and
 * BuildFunctionExpression for calls, which falls back on BuildFn and BuildUnsupportedFunction for
 * calls kept by name. Nested byte blocks are read by fresh parsers that share this cell's origins.
 * Name tokens leave indexes in instance fields that a later variable-argument call with index 255
 * reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;

/// <summary>
/// The tokens of a binary formula read as an expression (the web control's reader of the same
/// tokens is the fuller copy this follows): constants, operators, references relative to the cell
/// or shared, names, built-in, add-in and user-defined function calls.
/// </summary>
internal partial class FormulaParser
{
        /// <summary>
        /// Reads tokens until the stream position reaches the length taken at the start, then
        /// returns the bottom stack entry, which is the whole formula when the tokens are well
        /// formed. A token that sets stopParsing ends the loop without taking that entry, so the
        /// result is null; every branch that sets it also assigns error first. A custom name that
        /// cannot be found returns a #NAME? expression at once instead. isSharedFormula only
        /// changes how Ref columns wrap. Nested parsers get the same externSheets, customNames,
        /// sharedFormulas, sources and icallback, so names and shared formulas resolve the same way
        /// at every depth.
        /// </summary>
        internal Expression Parse(ArrayList externSheets, ArrayList customNames, CalcContext sharedFormulas, ArrayList sources, bool isSharedFormula, ref CalcError error, ref int sheet3dRef, List<object> icallback)
        {
            // Holds the current token byte. The Attr choose branch reuses it to read the function
            // token that follows the choice pieces.
            byte ptg = 0;
            Expression expression = null;
            // The operand stack is an untyped list whose last element is the top. Operators and
            // functions consume entries from the end, so whatever is left below them belongs to
            // enclosing expressions. For a well-formed formula exactly one entry remains when the
            // bytes run out.
            ArrayList stack = new ArrayList();

            // Scratch values shared by several cases. num1 is unsigned, so an Int token's 16-bit
            // value is widened without a sign; in the MemErr cases num1 only absorbs bytes that
            // are skipped, and in the AreaErr cases num0 does the same.
            double num0;
            uint num1;

            bool boolValue;
            // Set by any token that cannot be turned into an expression. The loop tests it before
            // reading the next token, so nothing after that token is read.
            bool stopParsing = false;

            // The end mark is the stream length read once. For a nested parser built over a
            // MemoryStream slice, this is the slice's length, so it stops exactly at the end of
            // its own bytes.
            long pos = reader.BaseStream.Length;

            try
            {
                while (!stopParsing)
                {
                    // Normal end of the formula. The bottom entry, index 0, is taken as the
                    // result. When the stack is empty, as for a formula whose only token was a
                    // pending shared formula, the result stays null and error is left as the
                    // callers set it.
                    if (reader.BaseStream.Position == pos)
                    {
                        //We've reached the end.
                        if (stack.Count > 0)
                        {
                            expression = (Expression)stack[0];
                        }
                        break;
                    }
                    // Every token starts with one type byte, and the case then reads that token's
                    // fixed or length-prefixed payload. A case that reads more or fewer bytes than
                    // its token holds would misalign every token after it, so each case below
                    // reads its whole payload even when it ignores the values.
                    ptg = reader.ReadByte();
                    switch ((Ptg)ptg)
                    {
                        // Integer constant: a 16-bit unsigned value read little-endian by
                        // BinaryReader and pushed as a number. Example: bytes 0x2A 0x00 push 42.
                        case Ptg.Int:
                            num1 = reader.ReadUInt16();
                            DoubleExpression intExpr = new DoubleExpression(num1);
                            stack.Add(intExpr);
                            break;
                        // Number constant: an 8-byte IEEE double pushed as it is.
                        case Ptg.Num:
                            num0 = reader.ReadDouble();
                            DoubleExpression doubleExpr = new DoubleExpression(num0);
                            stack.Add(doubleExpr);
                            break;
                        // Boolean constant: ReadBoolean reads one byte and treats any nonzero
                        // value as true.
                        case Ptg.Bool:
                            boolValue = reader.ReadBoolean();
                            BooleanExpression booleanExpr = new BooleanExpression(boolValue);
                            stack.Add(booleanExpr);
                            break;
                        // Omitted argument, as in a call with an empty slot. It still takes one
                        // stack entry, so a function token's argument count still matches the
                        // entries it pops.
                        case Ptg.MissArg:
                            MissingArgumentExpression missingArgExpr = new MissingArgumentExpression();
                            stack.Add(missingArgExpr);
                            break;
                        // String constant. ReadStringConstant reads its payload from the main
                        // reader; the array constant case below makes the same call with 2 as the
                        // second argument instead of 1.
                        case Ptg.Str:
                            StringExpression stringExpr = new StringExpression(ReadStringConstant(reader, 1));
                            stack.Add(stringExpr);
                            break;
                        case Ptg.Err:
                            // Error constant: one code byte picks the calc error pushed. A code
                            // that has no case below pushes nothing and parsing goes on with the
                            // next token.
                            byte errorIndex = reader.ReadByte();
                            switch (errorIndex)
                            {
                                //NULL
                                //     #NULL!        Intersection of two cell ranges is empty
                                case 0x00:
                                    stack.Add(new ErrorExpression(CalcError.Null));
                                    break;
                                //DIV0
                                //     #DIV/0!    Division by zero
                                case 0x07:
                                    stack.Add(new ErrorExpression(CalcError.DivideByZero));
                                    break;
                                //VALUE
                                //     #VALUE!    Wrong type of operand
                                case 0x0F:
                                    stack.Add(new ErrorExpression(CalcError.Value));
                                    break;
                                //REF
                                //     #REF!        Illegal or deleted cell reference
                                case 0x17:
                                    stack.Add(new ErrorExpression(CalcError.Reference));
                                    break;
                                //NAME
                                //   #NAME?        Wrong function or range name
                                case 0x1D:
                                    stack.Add(new ErrorExpression(CalcError.Name));
                                    break;
                                //NUM
                                //     #NUM!        Value range overflow
                                case 0x24:
                                    stack.Add(new ErrorExpression(CalcError.Number));
                                    break;
                                //N/A
                                //     #N/A!        Argument or function not available
                                case 0x2A:
                                    stack.Add(new ErrorExpression(CalcError.NotAvailable));
                                    break;
                            }//end switch errorIndex
                            break;
                        // Arithmetic operators. In postfix order both operands are already on the
                        // stack, so 1+2 arrives as Int 1, Int 2, Add and becomes Add(1, 2),
                        // leaving one entry where there were two.
                        case Ptg.Add:
                            BuildBinaryExpression(stack, new AddOperatorInfo());
                            break;
                        case Ptg.Sub:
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
                        // Keeps the grouping of the written formula: the top entry is replaced by
                        // the same expression wrapped in parentheses, so the stack size does not
                        // change.
                        case Ptg.Paren:
                            BuildParenExpression(stack);
                            break;
                        case Ptg.Percent:
                            //POSTFIX OPERATOR:     cell/array
                            //“%” used as percent indicator
                            BuildUnaryExpression(stack, new PercentOperatorInfo());
                            break;
                        //    PREFIX OPERATORS:     cell/array
                        //“+” used as unary plus
                        case Ptg.Uplus:
                            // Unary plus and minus also wrap only the top entry, so -A1 arrives as
                            // Ref, Uminus and the stack size stays the same.
                            BuildUnaryExpression(stack, new PlusOperatorInfo());
                            break;
                        //    “-” used as unary minus
                        case Ptg.Uminus:
                            BuildUnaryExpression(stack, new NegateOperatorInfo());
                            break;
                        //INFIX OPERATOR/RANGE OPERATOR:    cell/array
                        case Ptg.Isect:
                            // Intersection is not built. The warning's return value becomes error
                            // and parsing stops, so Parse returns null for any formula that
                            // contains it. The warning names the sheet when sheetName is set and
                            // otherwise the cell, by currentIndex and the two origins; every
                            // warning in this file makes the same choice.
                            if (sheetName != null)
                            {
                                error = AddWarningWithDetail(ExcelWarningCode.UnsupportedFunction, "\"Intersect\" not supported", sheetName);
                            }
                            else
                            {
                                error = AddWarningAt(ExcelWarningCode.UnsupportedFunction, "\"Intersect\" not supported", currentIndex, originRow, columnOrigin);
                            }
                            stopParsing = true;
                            break;
                        //INFIX OPERATOR:     cell/array
                        case Ptg.Concat:
                            // Text concatenation, built like the arithmetic operators: the
                            // second-to-top entry is the left part and the top entry the right
                            // part.
                            BuildBinaryExpression(stack, new ConcatenateOperatorInfo());
                            break;
                        //    LESS THAN:    
                        case Ptg.LT:
                            // The six comparisons are all binary and take their operands in push
                            // order, so A1<5 arrives as Ref, Int 5, LT and becomes LessThan(A1,
                            // 5).
                            BuildBinaryExpression(stack, new LessThanOperatorInfo());
                            break;
                        //    LESS THAN OR EQUAL:    
                        case Ptg.LE:
                            BuildBinaryExpression(stack, new LessThanOrEqualOperatorInfo());
                            break;
                        //    EQUAL:        
                        case Ptg.EQ:
                            BuildBinaryExpression(stack, new EqualOperatorInfo());
                            break;
                        //    NOT EQUAL:    
                        case Ptg.NE:
                            BuildBinaryExpression(stack, new NotEqualOperatorInfo());
                            break;
                        //    GREATER THAN OR EQUAL:    
                        case Ptg.GE:
                            BuildBinaryExpression(stack, new GreaterThanOrEqualOperatorInfo());
                            break;
                        //    GREATER THAN:    
                        case Ptg.GT:
                            BuildBinaryExpression(stack, new GreaterThanOperatorInfo());
                            break;
                        // All six function tokens go to BuildFunctionExpression, which reads the
                        // rest of the token itself. It returns false only when a call with index
                        // 255 cannot find the name of its function, and then parsing stops with
                        // the error it assigned.
                        case Ptg.Func:
                        case Ptg.FuncVar:
                        case Ptg.FuncV:
                        case Ptg.FuncVarV:
                        case Ptg.FuncA:
                        case Ptg.FuncVarA:
                            if (!BuildFunctionExpression(stack, (Ptg)ptg, externSheets, customNames, ref error))
                                stopParsing = true;
                            break;
                        case Ptg.MemFunc:
                        case Ptg.MemFuncV:
                            //Memory functions store the length of its subexpression as a prefix.
                            ushort formulaLength = reader.ReadUInt16();
                            byte[] memBytes = reader.ReadBytes(formulaLength);
                            MemoryStream mStr = new MemoryStream(memBytes);
                            BinaryReader mReader = new BinaryReader(mStr);
                            // The nested parser has no array constant reader but uses this cell's
                            // currentIndex, originRow and columnOrigin, so relative references
                            // inside the subexpression resolve against the same cell.
                            FormulaParser mem = new FormulaParser(mReader, null, currentIndex, originRow, columnOrigin, useLocalSheet);
                            CalcError mError = null;
                            mem.IsInitialized = isInitialized;
                            // isSharedFormula is passed as false to the nested parse. Its warnings
                            // are merged into this parser's list whether or not it succeeds.
                            Expression memberExpression = mem.ParseExpression(externSheets, customNames, sharedFormulas, sources, false, ref mError, icallback);
                            warnings.AddWarnings(mem.Warnings);
                            // A null result with an error stops the outer parse with that error; a
                            // null result without an error pushes nothing and parsing goes on.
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
                        // Cell reference: a 16-bit row, then a column word whose low 14 bits hold
                        // the column and whose top two bits are read into absRow (0x8000) and
                        // absCol (0x4000). Example: the column word 0xC003 gives colF 3 with both
                        // flags set.
                        case Ptg.RefN:
                        case Ptg.RefV:
                        case Ptg.RefNV:
                        case Ptg.RefA:
                        case Ptg.RefNA:
                            short row0 = reader.ReadInt16();
                            short col0 = reader.ReadInt16();
                            short colF = (short)(col0 & 0x3FFF);
                            //mask out the bits not used for storing the column
                            bool absRow = ((col0 & 0x8000) == 0x8000);
                            bool absCol = ((col0 & 0x4000) == 0x4000);
                            //In shared formulas we can run into a problem where
                            //the R1C1 portion of a reference is too big to fit in a byte.
                            //It'll roll back around so we preserve that by setting colF to
                            //it's 2's complement value.
                            if (colF > 0xff)
                            {
                                // A masked column above one byte is replaced by -1. Example: colF
                                // 0x100 becomes -1, while 0xFF stays 255.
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
                                // Only for shared formulas whose column has the absCol flag. The
                                // column is cut to a byte and added to columnOrigin in byte
                                // arithmetic; when the sum wraps past 255 it comes out smaller
                                // than the offset, and the high byte of colF is filled with ones
                                // so that colF turns negative. Example: colF 250 and columnOrigin
                                // 10 give temp (byte)260 = 4, which is below 250, so colF becomes
                                // 0xFFFA, that is -6.
                                if (absCol)
                                {
                                    byte offset = (byte)colF;
                                    //doing overflow checking since memory addresses seem
                                    //to roll over when you assign colF to a byte. Even
                                    //though colF looks like a byte, it stores values
                                    //beyond the byte's range I think, hence the checking.
                                    byte temp = (byte)(offset + columnOrigin);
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
                                case (byte)Ptg.Ref:
                                case (byte)Ptg.RefV:
                                case (byte)Ptg.RefA:
                                    // Each flag is tested alone, so a row and a column of one
                                    // reference can be treated differently. Example with both
                                    // flags set: row0 12 with originRow 10 and colF 5 with
                                    // columnOrigin 2 give a cell at row 2, column 3. Unflagged
                                    // coordinates are kept as read.
                                    if (absRow)
                                    {
                                        row0 -= (short)originRow;
                                    }
                                    if (absCol)
                                    {
                                        colF -= (short)columnOrigin;
                                    }
                                    break;
                                default:
                                    // N variants: a flagged column whose sum with columnOrigin
                                    // passes 255 is reduced by 256. Example: colF 250 with
                                    // columnOrigin 10 gives 260 > 255, so colF becomes -6. A
                                    // column already made negative by the shared-formula step
                                    // stays below the limit and is not reduced a second time.
                                    if (absCol && (colF + columnOrigin) > 255)
                                    {
                                        colF -= 256;
                                    }
                                    break;
                            }
                            // The cell is built from the adjusted row and column and the two flags
                            // as read from the column word.
                            CellExpression cellExpr = new CellExpression(row0, colF, absRow, absCol);
                            stack.Add(cellExpr);
                            break;
                        //3-DIMENSIONAL CELL REFERENCES
                        case Ptg.Ref3d:
                        // 3-D cell reference: a 16-bit index into sources comes first, then the
                        // row and the column word. Here only the low 8 bits are kept as the
                        // column, and the flags come from bits 15 and 14 as for Ref.
                        case Ptg.Ref3dV:
                        case Ptg.Ref3dA:
                            int externRef0 = reader.ReadInt16();
                            short row00 = reader.ReadInt16();
                            short col3 = reader.ReadInt16();
                            short col30 = (short)(col3 & 0xff);
                            bool absRow0 = ((col3 & 0x8000) == 0x8000);
                            bool absCol0 = ((col3 & 0x4000) == 0x4000);

                            // The sources index must name an existing, non-null entry; otherwise
                            // #REF! is pushed and parsing goes on with the next token.
                            if (sources.Count <= externRef0 || sources[externRef0] == null)
                            {
                                ErrorExpression errorExpr = new ErrorExpression(CalcError.Reference);
                                stack.Add(errorExpr);
                            }
                            else
                            {
                                ExternalCellExpression external3DRef = null;
                                // Without a sheet name, flagged coordinates are moved by the
                                // origins as for Ref. Example: row00 7 with originRow 4 and the
                                // row flag gives 3; an unflagged column stays as read.
                                if (sheetName == null || sheetName.Length == 0)
                                {
                                    if (absRow0)
                                    {
                                        row00 -= (short)originRow;
                                    }
                                    if (absCol0)
                                    {
                                        col30 -= (short)columnOrigin;
                                    }
                                    external3DRef = new ExternalCellExpression(sources[externRef0], row00, col30, absRow0, absCol0);
                                }
                                else
                                {
                                    // With a sheet name the coordinates are kept, but a column at
                                    // or above 0xea is taken as negative by subtracting 0x100.
                                    // Example: 0xF0 (240) becomes -16, while 0xE9 (233) stays 233.
                                    int colF0;
                                    //If the column is over the limit, reduce it by 256
                                    if (col30 >= 0xea)
                                    {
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
                            // Memory area: a 4-byte field and a block whose 16-bit length comes
                            // next are skipped, and #REF! is pushed in place of the area.
                            reader.ReadInt32();
                            short exprLen1 = reader.ReadInt16();
                            reader.ReadBytes(exprLen1);
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        // Memory error tokens: 6 payload bytes are read and dropped and #REF! is
                        // pushed.
                        case Ptg.MemErr:
                        case Ptg.MemErrV:
                        case Ptg.MemErrA:
                            num1 = reader.ReadUInt32();
                            num1 = reader.ReadUInt16();
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        // Area error tokens: the 8 payload bytes are read as a double only to move
                        // past them; the value is not used.
                        case Ptg.AreaErr:
                        case Ptg.AreaErrV:
                        case Ptg.AreaErrA:
                            num0 = reader.ReadDouble();
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        // 3-D area error tokens: five 16-bit reads move past 10 payload bytes
                        // before #REF! is pushed.
                        case Ptg.AreaErr3d:
                        case Ptg.AreaErr3dV:
                        case Ptg.AreaErr3dA:
                            reader.ReadInt16();
                            reader.ReadInt16();
                            reader.ReadInt16();
                            reader.ReadInt16();
                            reader.ReadInt16();
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        // Reference error tokens carry 4 payload bytes, skipped before #REF! is
                        // pushed.
                        case Ptg.RefErr:
                        case Ptg.RefErrV:
                        case Ptg.RefErrA:
                            reader.ReadBytes(4);
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        // 3-D reference error tokens carry 6 payload bytes, read as three 16-bit
                        // values and dropped.
                        case Ptg.RefErr3d:
                        case Ptg.RefErr3dV:
                            reader.ReadInt16();
                            reader.ReadInt16();
                            reader.ReadInt16();
                            stack.Add(new ErrorExpression(CalcError.Reference));
                            break;
                        //    CONTROL FUNCTIONS:    
                        case Ptg.Attr:
                            // Attribute token: one flag byte decides its meaning. The flag read
                            // into baxcel is handled first; after it optimizedIf, sum and choose
                            // are tested in that order, so a byte with several of these flags
                            // takes only the first match.
                            byte attrVal = reader.ReadByte();
                            bool optimizedIf = (attrVal & 0x02) == 0x02;
                            bool choose = (attrVal & 0x04) == 0x04;
                            bool sum = (attrVal & 0x10) == 0x10;
                            bool baxcel = (attrVal & 0x40) == 0x40;
                            // This attribute carries two more bytes and no offset word. The break
                            // leaves the switch without pushing anything.
                            if (baxcel)
                            {
                                reader.ReadByte();
                                reader.ReadByte();
                                break;
                            }
                            //delta is the offset to the next token
                            int delta = reader.ReadInt16();
                            // The offset word is read for every other attribute. An attribute byte
                            // with none of the three flags below consumes it and pushes nothing.
                            if (optimizedIf)
                            {
                                // The IF attribute is handed to ParseIfFunction with delta and the
                                // same lists and callback, so the branches of the IF are read with
                                // the same names and sources.
                                ParseIfFunction(stack, delta, externSheets, customNames, sharedFormulas, sources, ref error, icallback);
                            }
                            else if (sum)
                            {
                                // The sum attribute wraps only the top entry in SUM, passing 1 to
                                // SetFunction, so SUM(A1:A5) built this way has one argument.
                                SetFunction(stack, new SumFunctionInfo(), 1);
                            }
                            else if (choose)
                            {
                                //Excel stores the value returned from choose, but we don't need it.
                                int numChooseChoices = delta;
                                // For choose, delta is the number of choices. The table that
                                // follows holds delta + 1 offsets, all measured from base0, the
                                // position where the table starts; the last offset gives the place
                                // after the final choice. Example: delta 2 with offsets 6, 10 and
                                // 15 gives pieces of 4 and 5 bytes, and afterwards the reader is
                                // placed at base0 + 15.
                                int[] chooseOffsets = new int[numChooseChoices + 1];

                                //Need to add 1 to it because the offset to the last choose purposefully
                                //points to the end of the formula.
                                long base0 = reader.BaseStream.Position;

                                for (int cindex = 0; cindex < numChooseChoices + 1; cindex++)
                                {
                                    chooseOffsets[cindex] = reader.ReadInt16();
                                }
                                for (int cindex = 0; cindex < numChooseChoices; cindex++)
                                {
                                    // The pieces are read one after another from the position just
                                    // after the table; each one's length is the gap between its
                                    // offset and the next.
                                    byte[] chooseFormula = reader.ReadBytes(chooseOffsets[cindex + 1] -
                                                                                    chooseOffsets[cindex]);
                                    MemoryStream choose0 = new MemoryStream(chooseFormula);
                                    BinaryReader choose0Reader = new BinaryReader(choose0);

                                    // Each piece is parsed by a fresh parser that shares this
                                    // parser's array constant reader, so array constants inside a
                                    // choice are read from the extra data in the same order as the
                                    // pieces.
                                    FormulaParser chooseFormulaReader = new FormulaParser(choose0Reader, arrayConstantReader, currentIndex, originRow,
                                                     columnOrigin, useLocalSheet);
                                    chooseFormulaReader.IsInitialized = isInitialized;
                                    // error is passed by reference, so a failing piece writes
                                    // straight into this parse's error.
                                    Expression choosePiece = chooseFormulaReader.ParseExpression(externSheets, customNames, sharedFormulas, sources,
                                                                                    false, ref error, icallback);

                                    warnings.AddWarnings(chooseFormulaReader.Warnings);

                                    choose0Reader.Close();
                                    // A piece that leaves error set clears the whole stack and
                                    // stops parsing. The inner break only leaves the for loop, so
                                    // stopParsing is tested again to leave the case.
                                    if (error != null)
                                    {
                                        stack.Clear();
                                        stopParsing = true;
                                        break;
                                    }
                                    // Each piece's expression is pushed in order, on top of
                                    // whatever the choose index expression left on the stack.
                                    stack.Add(choosePiece);
                                }
                                if (stopParsing)
                                {
                                    break;
                                }
                                // The reader moves to the end of the last choice, and the next
                                // token byte is read there. Only FuncVarV, FuncVar or FuncV is
                                // built, by BuildFunctionExpression, which reads the rest of that
                                // token and gathers its arguments from the stack, including the
                                // pushed pieces.
                                reader.BaseStream.Seek(base0 + chooseOffsets[numChooseChoices], SeekOrigin.Begin);
                                ptg = reader.ReadByte();
                                if (ptg == (byte)Ptg.FuncVarV || ptg == (byte)Ptg.FuncVar || ptg == (byte)Ptg.FuncV)
                                {
                                    BuildFunctionExpression(stack, (Ptg)ptg, externSheets, customNames, ref error);
                                }
                                else
                                {
                                    if (sheetName!=null)
                                        error = AddWarningWithDetail(ExcelWarningCode.FormulaUnknownError, "Internal error: Unrecognized AttrChoose", sheetName);
                                    else
                                        error = AddWarningAt(ExcelWarningCode.FormulaUnknownError, "Internal error: Unrecognized AttrChoose", currentIndex, originRow, columnOrigin);
                                    // Any other byte after the choices assigns an error and stops
                                    // parsing, so the formula yields no expression.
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
                            // Area reference: four 16-bit words, the first row, the last row, then
                            // a column word for each corner. Each column word holds the column in
                            // its low 14 bits and the two flags in bits 15 and 14.
                            short row01 = reader.ReadInt16();               //first row
                            short row0F = reader.ReadInt16();               //last row
                            short col01 = reader.ReadInt16();
                            bool row1Abs = (col01 & 0x8000) == 0x8000;
                            bool col1Abs = (col01 & 0x4000) == 0x4000;
                            short firstCol = (short)((ushort)col01 & 0x3fff);
                            short colFF = reader.ReadInt16();
                            bool rowEAbs = (colFF & 0x8000) == 0x8000;
                            bool colEAbs = (colFF & 0x4000) == 0x4000;
                            short lastCol = (short)((ushort)colFF & 0x3fff);
                            //If first row is zero
                            bool bFirstRowZero = false;
                            //Last row is zero
                            bool bLastRowZero = false;
                            // A range over whole columns is stored with first row 0 and a last row
                            // of all ones; a signed short holds that as -1. bFirstRowZero then
                            // makes the range's row -1 and its row count 0 below.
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
                            // A range over whole rows is stored with first column 0 and last
                            // column 255 or -1. bLastRowZero then makes the range's column -1 and
                            // its column count 0 below.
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
                                // Area, AreaV and AreaA move both ends by the origin when the
                                // first corner's flag is set. Example: rows 12 to 15 with the row
                                // flag and originRow 10 become 2 to 5; columns 4 to 6 with the
                                // column flag and columnOrigin 4 become 0 to 2.
                                case (byte)Ptg.Area:
                                case (byte)Ptg.AreaV:
                                case (byte)Ptg.AreaA:
                                    if (col1Abs)
                                    {
                                        firstCol -= (short)columnOrigin;
                                        lastCol -= (short)columnOrigin;
                                    }
                                    if (row1Abs)
                                    {
                                        row01 -= (short)originRow;
                                        row0F -= (short)originRow;
                                    }
                                    break;
                                // N variants keep coordinates unless an end would pass the sheet's
                                // limit. The checks only run when the origin is not negative.
                                // Example: lastCol 250 with columnOrigin 10 and its flag set gives
                                // 260 > 255, so lastCol becomes -6. Rows wrap in the same way
                                // against 65535, subtracting 65536.
                                default:
                                    //if its not column absolute, and we're in a shared formula   
                                    if (columnOrigin > -1)
                                    {
                                        //then check for max range of column
                                        if (colEAbs && (lastCol + columnOrigin) > 255)
                                        {
                                            lastCol = (short)(lastCol - 256);
                                        }
                                        if (col1Abs && (firstCol + columnOrigin) > 255)
                                        {
                                            firstCol = (short)(firstCol - 256);
                                        }
                                    }
                                    //if its not row absolute, and we're in a shared formula   
                                    if (originRow > -1)
                                    {
                                        //then check for max range of row
                                        if (rowEAbs && (row0F + originRow) > 65535)
                                        {
                                            row0F = (short)(row0F - 65536);
                                        }
                                        if (row1Abs && (row01 + originRow) > 65535)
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
                                // The range is built from its first cell, the row count and the
                                // column count, plus the first corner's flags. Example: rows 2 to
                                // 6 and columns 1 to 3 give row 2, column 1, 5 rows and 3 columns.
                                // A range over whole columns gives row -1 with 0 rows, one over
                                // whole rows column -1 with 0 columns.
                                RangeExpression range = new RangeExpression((bFirstRowZero) ? (short)-1 : row01, (bLastRowZero) ? (short)-1 : firstCol, (bFirstRowZero) ? 0 : row0F - row01 + 1, (bLastRowZero) ? 0 : lastCol - firstCol + 1, row1Abs, col1Abs);
                                stack.Add(range);
                            }
                            break;
                        //3-D CELL RANGES (REF-REF)
                        case Ptg.Area3d:
                        case Ptg.Area3dA:
                            // 3-D area: a 16-bit index into sources, then the two rows read
                            // unsigned and the two column words. Because rows are unsigned here, a
                            // last row of all ones arrives as 65535.
                            int externRef = reader.ReadInt16();                //which sheet?

                            int topLeftRow = reader.ReadUInt16();  //start row
                            int bottomRightRow = reader.ReadUInt16();   //end row
                            int startcolFlags = reader.ReadUInt16();
                            int endColFlags = reader.ReadUInt16();

                            // The top bit of each column word is read into an Abs flag and bit 14
                            // into a Rel flag; only the low 8 bits of each word are kept as the
                            // column.
                            bool isAreaAbsTLFlag = (startcolFlags & 0x8000) == 0x8000;
                            bool isAreaAbsBRFlag = (endColFlags & 0x8000) == 0x8000;
                            bool isAreaRelTLFlag = (startcolFlags & 0x4000) == 0x4000;
                            bool isAreaRelBRFlag = (endColFlags & 0x4000) == 0x4000;

                            int startCol = startcolFlags & 0xff;
                            int endCol = endColFlags & 0xff;

                            //If first row is zero
                            bool bFirstRowZero3d = false;
                            //Last row is zero
                            bool bLastRowZero3d = false;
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
                            // When both marks are set, the range spans the whole sheet and both
                            // are cleared, so it keeps the coordinates as read. Example: rows 0 to
                            // 65535 and columns 0 to 255 give 65536 rows and 256 columns.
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
                                // The counts are taken before the start is moved, so shifting by
                                // the origin moves the range without changing its size. Example:
                                // topLeftRow 5 with the Abs flag and originRow 3 becomes 2, and
                                // numRows stays as it was.
                                int numRows = bottomRightRow - topLeftRow + 1;
                                int numCols = endCol - startCol + 1;

                                if (isAreaAbsTLFlag || isAreaAbsBRFlag)
                                {
                                    topLeftRow -= originRow;
                                }
                                if (isAreaRelTLFlag || isAreaRelBRFlag)
                                {
                                    startCol -= columnOrigin;
                                }

                                // The sources index is checked only after the coordinates are
                                // worked out; an index past the end or a null entry pushes #REF!.
                                if (sources.Count <= externRef || sources[externRef] == null)
                                {
                                    stack.Add(new ErrorExpression(CalcError.Reference));
                                }
                                else
                                {
                                    // A one-cell area becomes a single external cell using the
                                    // top-left flags; the whole-row and whole-column marks are not
                                    // used on this path.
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
                                        // Larger areas become an external range, with the marks
                                        // turning the row or column into -1 and its count into 0
                                        // as in the 2-D case.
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
                            // The two values locate the cell that owns a shared formula. When
                            // sharedFormulas already holds its bytes, they are parsed here with
                            // this cell's origins; the optional extra bytes serve as the nested
                            // parser's array constant reader.
                            short rowI = reader.ReadInt16();     //NOT the relative ptgExp row!
                            short colI = reader.ReadInt16();     //NOT the relative ptgExp col!
                            byte[] ptgExpFormula = null;
                            byte[] ptgExpExtraInfo = null;
                            if (sharedFormulas.TryGetFormulaAt(rowI, colI, ref ptgExpFormula, ref ptgExpExtraInfo))
                            {
                                MemoryStream ptgExp = new MemoryStream(ptgExpFormula);
                                BinaryReader readerPtgExp = new BinaryReader(ptgExp);
                                BinaryReader readerPtgExpExtra = ptgExpExtraInfo != null ? new BinaryReader(new MemoryStream(ptgExpExtraInfo)) : null;
                                FormulaParser ptgExpFormulaReader = new FormulaParser(readerPtgExp, readerPtgExpExtra, currentIndex, originRow, columnOrigin, useLocalSheet);
                                CalcError ptgExpError = null;
                                ptgExpFormulaReader.IsInitialized = isInitialized;
                                // isSharedFormula is passed as false here as well, and the nested
                                // warnings are merged into this parser's list.
                                Expression ptgExpExpr = ptgExpFormulaReader.ParseExpression(externSheets, customNames, sharedFormulas, sources, false, ref ptgExpError, icallback);

                                warnings.AddWarnings(ptgExpFormulaReader.Warnings);

                                // A parsed expression is pushed; a null result with an error stops
                                // the outer parse with it. Both readers are closed after use.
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
                                sharedFormulas.AddPendingCell(currentIndex, rowI, colI);
                            }
                            break;
                        // CUSTOM NAMES
                        case Ptg.Name:
                        case Ptg.NameV:
                        case Ptg.NameA:
                            customNameIndex = reader.ReadUInt16();
                            reader.ReadBytes(2);
                            // Each customNames entry is an object[] whose first element is the
                            // name's text. Example: index 3 reads customNames[2]. Index 0 or an
                            // index past the list adds a warning and ends the whole parse with
                            // #NAME?.
                            if (customNameIndex > 0 && customNames.Count > customNameIndex - 1)
                            {
                                object[] customFormula = (object[])customNames[customNameIndex - 1];
                                stack.Add(new NameExpression(((string)customFormula[0])));
                            }
                            else
                            {
                                error = AddWarningWithDetail(ExcelWarningCode.FormulaUnknownError, 
                                                    "Custom or External name not found - index: " + (customNameIndex - 1).ToString(CultureInfo.InvariantCulture), sheetName);
                                return new ErrorExpression(CalcError.Name);
                            }
                            break;
                        // REFERENCES TO A NAME IN ANOTHER WORKBOOK
                        case Ptg.NameX:
                        // A reference to a name in another workbook: a book index and a 1-based
                        // name index, both kept in instance fields that a later FuncVar call with
                        // index 255 tests, followed by two skipped bytes.
                        case Ptg.NameXA:
                            externalBookIndex = reader.ReadUInt16();
                            definedNameIndex = reader.ReadUInt16();
                            reader.ReadBytes(2);
                            if (externalBookIndex <= 0)
                            {
                                externalBookIndex = Math.Abs(externalBookIndex);
                            }
                            // After the decrement definedNameIndex counts from 0. Example: a
                            // stored name index of 2 reads the second name in the list.
                            definedNameIndex -= 1;
                            // An empty or missing externSheets, or a book index past its end, adds
                            // a warning and ends the whole parse with #NAME?.
                            if (externSheets == null || externSheets.Count == 0 || externSheets.Count <= externalBookIndex)
                            {
                                // The names of other workbooks are not listed here, so a name index past the
                                // list is not found.
                                {
                                    error = AddWarningWithDetail(ExcelWarningCode.FormulaUnknownError, "Custom or External name not found - index: " + (definedNameIndex - 1).ToString(CultureInfo.InvariantCulture), sheetName);
                                    return new ErrorExpression(CalcError.Name);
                                }
                            }
                            else
                            {
                                // The search starts at entry externalBookIndex and skips null
                                // entries; the first non-null one decides. It supplies the name
                                // when it holds more than definedNameIndex items, and otherwise
                                // the search ends. Example: book index 1, externSheets[1] null and
                                // externSheets[2] a list of three names with definedNameIndex 1
                                // push the second of those names.
                                bool found = false;
                                for (int i = externalBookIndex; i < externSheets.Count; i++)
                                {
                                    if (externSheets[i] != null)
                                    {
                                        if (((ArrayList)externSheets[i]).Count > definedNameIndex)
                                        {
                                            NameExpression nameExpression = new NameExpression((string)((ArrayList)externSheets[i])[definedNameIndex]);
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
                                // A name not found here pushes #NAME? but leaves error unchanged,
                                // so parsing goes on.
                                if (!found)
                                {
                                    stack.Add(new ErrorExpression(CalcError.Name));
                                }
                            }
                            break;
                        //ARRAY FUNCTION:
                        case Ptg.ArrayV:
                        case Ptg.ArrayA:
                            // An array token's own 7 bytes are skipped; its values are stored in
                            // the extra data read by arrayConstantReader, in the same order as the
                            // array tokens. Without that reader nothing is pushed.
                            reader.ReadBytes(7);
                            if (arrayConstantReader != null)
                            {
                                // Both counts are stored one less than their real size. The column
                                // count is a byte, so adding 1 wraps 255 to 0, which is then read
                                // as 256 columns. Example: stored columns 2 and rows 1 give an
                                // array of 2 rows by 3 columns.
                                byte cols = arrayConstantReader.ReadByte();
                                int rows = arrayConstantReader.ReadUInt16();
                                object[,] array = null;
                                int actCols;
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
                                // Values fill the array row by row. With 3 columns, value 4 goes
                                // to [1, 1]. Type 1 is a double and type 2 a string; any other
                                // type skips its 8 bytes and leaves that slot null.
                                for (int i = 0; i < size; i++)
                                {
                                    byte typeId = arrayConstantReader.ReadByte();
                                    if (typeId == 0x01)
                                    {
                                        double d0 = arrayConstantReader.ReadDouble();
                                        array[i / actCols, i % actCols] = d0;
                                    }
                                    else if (typeId == 0x02)
                                    {
                                        string s0 = ReadStringConstant(arrayConstantReader, 2);
                                        array[i / actCols, i % actCols] = s0;
                                    }
                                    else
                                    {
                                        arrayConstantReader.ReadBytes(8);
                                    }
                                }
                                ArrayExpression arrayExpr = new ArrayExpression(array);
                                stack.Add(arrayExpr);
                            }
                            break;
                        // Union and range operator tokens have no payload and are passed over:
                        // nothing is popped or pushed, so their operands stay on the stack.
                        case Ptg.Union:
                            break;
                        case Ptg.Range:
                            break;
                        // Any other token pushes #NAME?, adds a warning and stops. Stopping leaves
                        // the result null, so the pushed entry is not returned.
                        default:
                            stack.Add(new ErrorExpression(CalcError.Name));
                            if (sheetName != null)
                            {
                                error = AddWarningWithDetail(ExcelWarningCode.FormulaUnknownError, "Unsupported ptg found: " + ((Ptg)ptg).ToString(), sheetName);
                            }
                            else
                            {
                                error = AddWarningAt(ExcelWarningCode.FormulaUnknownError, "Unsupported ptg found: " + ((Ptg)ptg).ToString(), currentIndex, originRow, columnOrigin);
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
                    expression = (Expression)stack[0];
                }
            }
            catch (ExcelException excelException)
            {
                // A parse error raised below becomes a formula warning and error; the result stays
                // null because it is only set at the end or on end of stream.
                if (sheetName != null)
                {
                    error = AddWarningWithDetail(ExcelWarningCode.FormulaParsingWarning, excelException.Message, sheetName);
                }
                else
                {
                    error = AddWarningAt(ExcelWarningCode.FormulaParsingWarning, excelException.Message, currentIndex, originRow, columnOrigin);
                }
            }
            catch (Exception exception)
            {
                // Any other exception is rethrown as an ApplicationException with the message
                // ToSpreadException and the original as its inner exception.
                throw new ApplicationException("ToSpreadException", exception);
            }
            finally
            {
                // Runs on every exit, including the early returns. The result is already held in
                // expression, so clearing only drops the list's references.
                stack.Clear();
            }
            return expression;
        }
        /// <summary>
        /// Replaces the top entry with a ParenthesesExpression around it. The stack must hold at
        /// least one entry; on an empty list the index -1 throws, and Parse's last catch turns that
        /// into an ApplicationException.
        /// </summary>
        internal void BuildParenExpression(ArrayList stack)
        {
            int i = stack.Count - 1;
            ParenthesesExpression paren = new ParenthesesExpression((Expression)stack[i]);
            stack.RemoveAt(i);
            stack.Add(paren);
        }
        /// <summary>
        /// Replaces the top entry with the operator applied to it, so prefix and postfix operators
        /// both leave the stack size unchanged. Same precondition as BuildParenExpression.
        /// </summary>
        internal void BuildUnaryExpression(ArrayList stack, UnaryOperatorInfo oper)
        {
            int i = stack.Count - 1;
            UnaryOperatorExpression op = new UnaryOperatorExpression(oper, (Expression)stack[i]);
            stack.RemoveAt(i);
            stack.Add(op);
        }
        /// <summary>
        /// Pops two entries and pushes one. The second-to-top entry is the left operand and the top
        /// one the right operand. Example: 7-2 arrives as Int 7, Int 2, Sub, giving stack [7, 2]
        /// and then Subtract(7, 2). The stack must hold at least two entries.
        /// </summary>
        internal void BuildBinaryExpression(ArrayList stack, BinaryOperatorInfo oper)
        {
            int i = stack.Count - 1;
            BinaryOperatorExpression op = new BinaryOperatorExpression(oper, (Expression)stack[i - 1], (Expression)stack[i]);
            // The top is removed first so that index i - 1 still points at the left operand;
            // removing it first would shift the right operand down.
            stack.RemoveAt(i);
            stack.RemoveAt(i - 1);
            stack.Add(op);
        }

        /// <summary>
        /// Construct function expression on Expression tree
        /// </summary>
        /// <param name="stack">Expression stack</param>
        /// <param name="fnString">function string</param>
        /// <param name="args">function parameters</param>
        internal void BuildFn(ArrayList stack, string fnString, int args)
        {
            // Takes the top args entries as the parameters in push order, so parameters[0] is the
            // deepest of them, and replaces them with one FunctionExpression. Example: stack [x,
            // y, z] with args 2 gives parameters [y, z] and leaves [x, fn]. With args 0 nothing is
            // removed and the call has no parameters.
            Expression[] parameters=new Expression[args];
            int index=stack.Count-args;        //get expressions to construct function

            // fn stays null unless the name matches one of the names below exactly; String.Equals
            // compares ordinally and case-sensitively, so only upper-case names match.
            FunctionInfo fn=null;

            for (int i=0; i<args; i++)
            {
                parameters[i]=(Expression)stack[index+i];
            }
            // The parameters are copied out before the removal, so RemoveRange only drops the
            // list's entries; the expressions live on in the new call.
            stack.RemoveRange(index, args);

            //build function based on functionstring
            
            if (fnString.Equals("ACCRINT")) 
            {
                // Names with an engine implementation get its function info, so the built call
                // carries the info instead of only a name.
                fn = new AccrIntFunctionInfo();
            }
            else if (fnString.Equals("ACCRINTM")) 
            {
                fn = new AccrIntMFunctionInfo();
            }
            else if (fnString.Equals("AMORDEGRC")) 
            {
                fn = new AmordegrcFunctionInfo();
            }
            else if (fnString.Equals("AMORLINC")) 
            {
                fn = new AmorlincFunctionInfo();
            }
            else if (fnString.Equals("BESSELI")) 
            {
                fn = new BesselIFunctionInfo();
            }
            else if (fnString.Equals("BESSELJ")) 
            {
                fn = new BesselJFunctionInfo();
            }
            else if (fnString.Equals("BESSELY")) 
            {
                fn = new BesselYFunctionInfo();
            }
            else if (fnString.Equals("BESSELK")) 
            {
                fn = new BesselKFunctionInfo();
            }
            else if (fnString.Equals("BIN2DEC")) 
            {
                fn = new Bin2DecFunctionInfo();
            }
            else if (fnString.Equals("BIN2HEX")) 
            {
                fn = new Bin2HexFunctionInfo();
            }
            else if (fnString.Equals("BIN2OCT")) 
            {
                fn = new Bin2OctFunctionInfo();
            }
            else if (fnString.Equals("COMPLEX")) 
            {
                fn = new ComplexFunctionInfo();
            }
            else if (fnString.Equals("CONVERT")) 
            {
                fn = new ConvertFunctionInfo();
            }
            else if (fnString.Equals("COUPDAYBS")) 
            {
                fn = new CoupDayBSFunctionInfo();
            }
            else if (fnString.Equals("COUPDAYS")) 
            {
                fn = new CoupDaysFunctionInfo();
            }
            else if (fnString.Equals("COUPDAYSNC")) 
            {
                fn = new CoupDaysNCFunctionInfo();
            }
            else if (fnString.Equals("COUPNCD")) 
            {
                fn = new CoupNCDFunctionInfo();
            }
            else if (fnString.Equals("COUPNUM")) 
            {
                fn = new CoupNumFunctionInfo();
            }
            else if (fnString.Equals("COUPPCD")) 
            {
                fn = new CoupPcdFunctionInfo();
            }
            else if (fnString.Equals("CUMIPMT")) 
            {
                fn = new CumIpmtFunctionInfo();
            }
            else if (fnString.Equals("CUMPRINC"))
            {
                fn = new CumPrincFunctionInfo();
            }
            else if (fnString.Equals("DEC2BIN")) 
            {
                fn = new Dec2BinFunctionInfo();
            }
            else if (fnString.Equals("DEC2HEX")) 
            {
                fn = new Dec2HexFunctionInfo();
            }
            else if (fnString.Equals("DEC2OCT")) 
            {
                fn = new Dec2OctFunctionInfo();
            }
            else if (fnString.Equals("DELTA")) 
            {
                fn = new DeltaFunctionInfo();
            }
            else if (fnString.Equals("DISC")) 
            {
                fn = new DiscFunctionInfo();
            }
            else if (fnString.Equals("DOLLARDE")) 
            {
                fn = new DollarDeFunctionInfo();
            }
            else if (fnString.Equals("DOLLARFR")) 
            {
                fn = new DollarFrFunctionInfo();
            }
            else if (fnString.Equals("DURATION")) 
            {
                fn = new DurationFunctionInfo();
            }
            else if (fnString.Equals("EDATE")) 
            {
                fn = new EDateFunctionInfo();
            }
            else if (fnString.Equals("EFFECT")) 
            {
                fn = new EffectFunctionInfo();
            }
            else if (fnString.Equals("EOMONTH")) 
            {
                fn = new EoMonthFunctionInfo();
            }
            else if (fnString.Equals("ERF")) 
            {
                fn = new ErfFunctionInfo();
            }
            else if (fnString.Equals("ERFC")) 
            {
                fn = new ErfcFunctionInfo();
            }
            else if (fnString.Equals("EURO")) 
            {
                fn = new EuroFunctionInfo();
            }
            else if (fnString.Equals("EUROCONVERT")) 
            {
                fn = new EuroConvertFunctionInfo();
            }
            else if (fnString.Equals("FACTDOUBLE")) 
            {
                fn = new FactDoubleFunctionInfo();
            }
            else if (fnString.Equals("FVSCHEDULE")) 
            {
                fn = new FvScheduleFunctionInfo();
            }
            else if (fnString.Equals("GCD")) 
            {
                fn = new GcdFunctionInfo();
            }
            else if (fnString.Equals("GESTEP")) 
            {
                fn = new GeStepFunctionInfo();
            }
            else if (fnString.Equals("HEX2BIN")) 
            {
                fn = new Hex2BinFunctionInfo();
            }
            else if (fnString.Equals("HEX2DEC")) 
            {
                fn = new Hex2DecFunctionInfo();
            }
            else if (fnString.Equals("HEX2OCT")) 
            {
                fn = new Hex2OctFunctionInfo();
            }
            else if (fnString.Equals("IMABS")) 
            {
                fn = new ImAbsFunctionInfo();
            }
            else if (fnString.Equals("IMAGINARY")) 
            {
                fn = new ImaginaryFunctionInfo();
            }
            else if (fnString.Equals("IMARGUMENT")) 
            {
                fn = new ImArgumentFunctionInfo();
            }
            else if (fnString.Equals("IMCONJUGATE")) 
            {
                fn = new ImConjugateFunctionInfo();
            }
            else if (fnString.Equals("IMCOS")) 
            {
                fn = new ImCosFunctionInfo();
            }
            else if (fnString.Equals("IMDIV")) 
            {
                fn = new ImDivFunctionInfo();
            }
            else if (fnString.Equals("IMEXP")) 
            {
                fn = new ImExpFunctionInfo();
            }
            else if (fnString.Equals("IMLN")) 
            {
                fn = new ImLnFunctionInfo();
            }
            else if (fnString.Equals("IMLOG10")) 
            {
                fn = new ImLog10FunctionInfo();
            }
            else if (fnString.Equals("IMLOG2")) 
            {
                fn = new ImLog2FunctionInfo();
            }
            else if (fnString.Equals("IMPOWER")) 
            {
                fn = new ImPowerFunctionInfo();
            }
            else if (fnString.Equals("IMPRODUCT")) 
            {
                fn = new ImProductFunctionInfo();
            }
            else if (fnString.Equals("IMREAL")) 
            {
                fn = new ImRealFunctionInfo();
            }
            else if (fnString.Equals("IMSIN")) 
            {
                fn = new ImSinFunctionInfo();
            }
            else if (fnString.Equals("IMSQRT")) 
            {
                fn = new ImSqrtFunctionInfo();
            }
            else if (fnString.Equals("IMSUB")) 
            {
                fn = new ImSubFunctionInfo();
            }
            else if (fnString.Equals("IMSUM")) 
            {
                fn = new ImSumFunctionInfo();
            }
            else if (fnString.Equals("INTRATE")) 
            {
                fn = new IntRateFunctionInfo();
            }
            else if (fnString.Equals("ISEVEN")) 
            {
                fn = new IsEvenFunctionInfo();
            }
            else if (fnString.Equals("ISODD")) 
            {
                fn = new IsOddFunctionInfo();
            }
            else if (fnString.Equals("LCM")) 
            {
                fn = new LcmFunctionInfo();
            }
            else if (fnString.Equals("MDURATION")) 
            {
                fn = new MDurationFunctionInfo();
            }
            else if (fnString.Equals("MROUND")) 
            {
                fn = new MRoundFunctionInfo();
            }
            else if (fnString.Equals("MULTINOMIAL")) 
            {
                fn = new MultinomialFunctionInfo();
            }
            else if (fnString.Equals("NETWORKDAYS")) 
            {
                fn = new NetWorkdaysFunctionInfo();
            }
            else if (fnString.Equals("NOMINAL")) 
            {
                fn = new NominalFunctionInfo();
            }
            else if (fnString.Equals("OCT2BIN")) 
            {
                fn = new Oct2BinFunctionInfo();
            }
            else if (fnString.Equals("OCT2DEC")) 
            {
                fn = new Oct2DecFunctionInfo();
            }
            else if (fnString.Equals("OCT2HEX")) 
            {
                fn = new Oct2HexFunctionInfo();
            }
            else if (fnString.Equals("ODDLPRICE")) 
            {
                fn = new OddLPriceFunctionInfo();
            }
            else if (fnString.Equals("ODDFPRICE"))
            {
                fn = new OddFPriceFunctionInfo();
            }
            else if (fnString.Equals("ODDLYIELD"))
            {
                fn = new OddLYieldFunctionInfo();
            }
            else if (fnString.Equals("ODDFYIELD"))
            {
                fn = new OddFYieldFunctionInfo();
            }
            else if (fnString.Equals("PRICE"))
            {
                fn = new PriceFunctionInfo();
            }
            else if (fnString.Equals("PRICEDISC"))
            {
                fn = new PriceDiscFunctionInfo();
            }
            else if (fnString.Equals("PRICEMAT"))
            {
                fn = new PriceMatFunctionInfo();
            }
            else if (fnString.Equals("QUOTIENT"))
            {
                fn = new QuotientFunctionInfo();
            }
            else if (fnString.Equals("RANDBETWEEN"))
            {
                fn = new RandBetweenFunctionInfo();
            }
            else if (fnString.Equals("RECEIVED"))
            {
                fn = new ReceivedFunctionInfo();
            }
            else if (fnString.Equals("SERIESSUM"))
            {
                fn = new SeriesSumFunctionInfo();
            }
            else if (fnString.Equals("SQRTPI"))
            {
                fn = new SqrtPiFunctionInfo();
            }
            else if (fnString.Equals("TBILLEQ"))
            {
                fn = new TBillEqFunctionInfo();
            }
            else if (fnString.Equals("TBILLPRICE"))
            {
                fn = new TBillPriceFunctionInfo();
            }
            else if (fnString.Equals("TBILLYIELD"))
            {
                fn = new TBillYieldFunctionInfo();
            }
            else if (fnString.Equals("WEEKNUM"))
            {
                fn = new WeekNumFunctionInfo();
            }
            else if (fnString.Equals("WORKDAY"))
            {
                fn = new WorkdayFunctionInfo();
            }
            else if (fnString.Equals("XNPV"))
            {
                fn = new XnpvFunctionInfo();
            }
            else if (fnString.Equals("XIRR"))
            {
                fn = new XirrFunctionInfo();
            }
            else if (fnString.Equals("YEARFRAC"))
            {
                fn = new YearFracFunctionInfo();
            }
            else if (fnString.Equals("YIELDDISC"))
            {
                fn = new YieldDiscFunctionInfo();
            }
            else if (fnString.Equals("YIELDMAT"))
            {
                fn = new YieldMatFunctionInfo();
            }
            else if (fnString.Equals("YIELD"))
            {
                // YIELD is tested after YIELDDISC and YIELDMAT; since matching is exact, this
                // order does not change which info each name gets.
                fn = new YieldFunctionInfo();
            }
            else if (fnString.Equals("COLUMN"))
            {
                // ROW and COLUMN reach this point from BuildFunctionExpression's own cases, which
                // pass the argument count, so they get engine infos here rather than staying
                // name-only.
                fn = new ColumnFunctionInfo();
            }
            else if (fnString.Equals("ROW"))
            {
                fn = new RowFunctionInfo();
            }
            else if (fnString.Equals("VALUE"))
            {
                fn = new ValueFunctionInfo();
            }

            // A name with no match, such as a macro command or a user-defined function, is kept as
            // a call by name with the same parameters.
            if (fn == null)
            {
                FunctionExpression fe=new FunctionExpression(fnString, parameters);
                stack.Add(fe);
            }
            else
            {
                FunctionExpression fe=new FunctionExpression(fn, parameters);
                stack.Add(fe);
            }
        }


        /// <summary>
        /// Reads the rest of a function token and replaces its arguments on the stack with the
        /// call. Fixed-argument tokens carry only a function index and each case supplies the
        /// argument count; variable-argument tokens carry the count too. Returns false only when a
        /// call with index 255 cannot find its function name; every other path returns true, even
        /// after an unsupported-function warning.
        /// </summary>
        internal bool BuildFunctionExpression(ArrayList stack, Ptg ptg, ArrayList externNames, ArrayList customNames, ref FarPoint.CalcEngine.CalcError error) 
        {
            int fInFmla;
            if (ptg == Ptg.Func || ptg == Ptg.FuncV || ptg == Ptg.FuncA)
            {
                // Fixed-argument tokens carry a 16-bit function index. The number given with each
                // case is the count of entries passed to SetFunction for that function.
                fInFmla = reader.ReadInt16();
                switch (fInFmla)
                {
                    // Example: ATAN2(1, 3) arrives as Int 1, Int 3, Func with the ATAN2 index, and
                    // its case passes 2, so both numbers become the call's arguments.
                    case (int)Xlf.Abs:            SetFunction(stack, new FarPoint.CalcEngine.AbsFunctionInfo(), 1); break;
                    case (int)Xlf.Acos:            SetFunction(stack, new FarPoint.CalcEngine.AcosFunctionInfo(), 1); break;
                    case (int)Xlf.Acosh:        SetFunction(stack, new FarPoint.CalcEngine.AcoshFunctionInfo(), 1); break;
                    case (int)Xlf.Asin:            SetFunction(stack, new FarPoint.CalcEngine.AsinFunctionInfo(), 1); break;
                    case (int)Xlf.Asinh:        SetFunction(stack, new FarPoint.CalcEngine.AsinhFunctionInfo(), 1); break;
                    case (int)Xlf.Atan:            SetFunction(stack, new FarPoint.CalcEngine.AtanFunctionInfo(), 1); break;
                    case (int)Xlf.Atan2:        SetFunction(stack, new FarPoint.CalcEngine.Atan2FunctionInfo(), 2); break;
                    case (int)Xlf.Atanh:        SetFunction(stack, new FarPoint.CalcEngine.AtanhFunctionInfo(), 1); break;
                    // Functions such as BINOMDIST, GAMMADIST, NORMDIST, REPLACE and WEIBULL take
                    // four entries; a formula using fewer must still have pushed missing-argument
                    // entries to fill the count.
                    case (int)Xlf.Binomdist:    SetFunction(stack, new FarPoint.CalcEngine.BinomDistFunctionInfo(), 4); break;
                    case (int)Xlf.Ceiling:        SetFunction(stack, new FarPoint.CalcEngine.CeilingFunctionInfo(), 2); break;
                    case (int)Xlf.Char:            SetFunction(stack, new FarPoint.CalcEngine.CharFunctionInfo(), 1); break;
                    case (int)Xlf.Chidist:        SetFunction(stack, new FarPoint.CalcEngine.ChiDistFunctionInfo(), 2); break;
                    case (int)Xlf.Chiinv:        SetFunction(stack, new FarPoint.CalcEngine.ChiInvFunctionInfo(), 2); break;
                    case (int)Xlf.Chitest:        SetFunction(stack, new FarPoint.CalcEngine.ChiTestFunctionInfo(), 2); break;
                    case (int)Xlf.Clean:        SetFunction(stack, new FarPoint.CalcEngine.CleanFunctionInfo(), 1); break;
                    case (int)Xlf.Code:            SetFunction(stack, new FarPoint.CalcEngine.CodeFunctionInfo(), 1); break;
                    case (int)Xlf.Columns:        SetFunction(stack, new FarPoint.CalcEngine.ColumnsFunctionInfo(), 1); break;
                    case (int)Xlf.Combin:        SetFunction(stack, new FarPoint.CalcEngine.CombinFunctionInfo(), 2); break;
                    case (int)Xlf.Confidence:    SetFunction(stack, new FarPoint.CalcEngine.ConfidenceFunctionInfo(), 3); break;
                    case (int)Xlf.Correl:        SetFunction(stack, new FarPoint.CalcEngine.CorrelFunctionInfo(), 2); break;
                    case (int)Xlf.Cos:            SetFunction(stack, new FarPoint.CalcEngine.CosFunctionInfo(), 1); break;
                    case (int)Xlf.Cosh:            SetFunction(stack, new FarPoint.CalcEngine.CoshFunctionInfo(), 1); break;
                    case (int)Xlf.Countblank:    SetFunction(stack, new FarPoint.CalcEngine.CountBlankFunctionInfo(), 1); break;
                    case (int)Xlf.Countif:        SetFunction(stack, new FarPoint.CalcEngine.CountIfFunctionInfo(), 2); break;
                    case (int)Xlf.Covar:        SetFunction(stack, new FarPoint.CalcEngine.CovarFunctionInfo(), 2); break;
                    case (int)Xlf.Critbinom:    SetFunction(stack, new FarPoint.CalcEngine.CritBinomFunctionInfo(), 3); break;
                    case (int)Xlf.Date:            SetFunction(stack, new FarPoint.CalcEngine.DateFunctionInfo(), 3); break;
                    case (int)Xlf.Datedif:        SetFunction(stack, new FarPoint.CalcEngine.DateDifFunctionInfo(), 3); break;
                    case (int)Xlf.Datevalue:    SetFunction(stack, new FarPoint.CalcEngine.DateValueFunctionInfo(), 1); break;
                    case (int)Xlf.Day:            SetFunction(stack, new FarPoint.CalcEngine.DayFunctionInfo(), 1); break;
                    case (int)Xlf.Degrees:        SetFunction(stack, new FarPoint.CalcEngine.DegreesFunctionInfo(), 1); break;
                    case (int)Xlf.ErrorType:    SetFunction(stack, new FarPoint.CalcEngine.ErrorTypeFunctionInfo(), 1); break;
                    case (int)Xlf.Even:            SetFunction(stack, new FarPoint.CalcEngine.EvenFunctionInfo(), 1); break;
                    case (int)Xlf.Exact:        SetFunction(stack, new FarPoint.CalcEngine.ExactFunctionInfo(), 2); break;
                    case (int)Xlf.Exp:            SetFunction(stack, new FarPoint.CalcEngine.ExpFunctionInfo(), 1); break;
                    case (int)Xlf.Expondist:    SetFunction(stack, new FarPoint.CalcEngine.ExponDistFunctionInfo(), 3); break;
                    case (int)Xlf.Fact:            SetFunction(stack, new FarPoint.CalcEngine.FactFunctionInfo(), 1); break;
                    // FALSE, NA, NOW, PI, RAND, TODAY and TRUE pass 0, so they take nothing from
                    // the stack and only push their call.
                    case (int)Xlf.False:        SetFunction(stack, new FarPoint.CalcEngine.FalseFunctionInfo(), 0); break;
                    case (int)Xlf.Fdist:        SetFunction(stack, new FarPoint.CalcEngine.FDistFunctionInfo(), 3); break;
                    case (int)Xlf.Find:            SetFunction(stack, new FarPoint.CalcEngine.FindFunctionInfo(), 3); break;
                    case (int)Xlf.Finv:            SetFunction(stack, new FarPoint.CalcEngine.FInvFunctionInfo(), 3); break;
                    case (int)Xlf.Fisher:        SetFunction(stack, new FarPoint.CalcEngine.FisherFunctionInfo(), 1); break;
                    case (int)Xlf.Fisherinv:    SetFunction(stack, new FarPoint.CalcEngine.FisherInvFunctionInfo(), 1); break;
                    case (int)Xlf.Floor:        SetFunction(stack, new FarPoint.CalcEngine.FloorFunctionInfo(), 2); break;
                    case (int)Xlf.Forecast:        SetFunction(stack, new FarPoint.CalcEngine.ForecastFunctionInfo(), 3); break;
                    case (int)Xlf.Frequency:    SetFunction(stack, new FarPoint.CalcEngine.FrequencyFunctionInfo(), 2); break;
                    case (int)Xlf.Ftest:        SetFunction(stack, new FarPoint.CalcEngine.FTestFunctionInfo(), 2); break;
                    case (int)Xlf.Gammadist:    SetFunction(stack, new FarPoint.CalcEngine.GammaDistFunctionInfo(), 4); break;
                    case (int)Xlf.Gammainv:        SetFunction(stack, new FarPoint.CalcEngine.GammaInvFunctionInfo(), 3); break;
                    case (int)Xlf.Gammaln:        SetFunction(stack, new FarPoint.CalcEngine.GammaLnFunctionInfo(), 1); break;
                    case (int)Xlf.Hour:            SetFunction(stack, new FarPoint.CalcEngine.HourFunctionInfo(), 1); break;
                    case (int)Xlf.Hypgeomdist:    SetFunction(stack, new FarPoint.CalcEngine.HypGeomDistFunctionInfo(), 4); break;
                    case (int)Xlf.Int:            SetFunction(stack, new FarPoint.CalcEngine.IntFunctionInfo(), 1); break;
                    case (int)Xlf.Intercept:    SetFunction(stack, new FarPoint.CalcEngine.InterceptFunctionInfo(), 2); break;
                    case (int)Xlf.Isblank:        SetFunction(stack, new FarPoint.CalcEngine.IsBlankFunctionInfo(), 1); break;
                    case (int)Xlf.Iserr:        SetFunction(stack, new FarPoint.CalcEngine.IsErrFunctionInfo(), 1); break;
                    case (int)Xlf.Iserror:        SetFunction(stack, new FarPoint.CalcEngine.IsErrorFunctionInfo(), 1); break;
                    case (int)Xlf.Islogical:    SetFunction(stack, new FarPoint.CalcEngine.IsLogicalFunctionInfo(), 1); break;
                    case (int)Xlf.Isna:            SetFunction(stack, new FarPoint.CalcEngine.IsNAFunctionInfo(), 1); break;
                    case (int)Xlf.Isnontext:    SetFunction(stack, new FarPoint.CalcEngine.IsNonTextFunctionInfo(), 1); break;
                    case (int)Xlf.Isnumber:        SetFunction(stack, new FarPoint.CalcEngine.IsNumberFunctionInfo(), 1); break;
                    case (int)Xlf.Ispmt:        SetFunction(stack, new FarPoint.CalcEngine.IspmtFunctionInfo(), 4); break;
                    case (int)Xlf.Isref:        SetFunction(stack, new FarPoint.CalcEngine.IsRefFunctionInfo(), 1); break;
                    case (int)Xlf.Istext:        SetFunction(stack, new FarPoint.CalcEngine.IsTextFunctionInfo(), 1); break;
                    case (int)Xlf.Large:        SetFunction(stack, new FarPoint.CalcEngine.LargeFunctionInfo(), 2); break;
                    case (int)Xlf.Len:            SetFunction(stack, new FarPoint.CalcEngine.LenFunctionInfo(), 1); break;
                    case (int)Xlf.Ln:            SetFunction(stack, new FarPoint.CalcEngine.LnFunctionInfo(), 1); break;
                    case (int)Xlf.Log10:        SetFunction(stack, new FarPoint.CalcEngine.Log10FunctionInfo(), 1); break;
                    case (int)Xlf.Loginv:        SetFunction(stack, new FarPoint.CalcEngine.LogInvFunctionInfo(), 3); break;
                    case (int)Xlf.Lognormdist:    SetFunction(stack, new FarPoint.CalcEngine.LogNormDistFunctionInfo(), 3); break;
                    case (int)Xlf.Lower:        SetFunction(stack, new FarPoint.CalcEngine.LowerFunctionInfo(), 1); break;
                    case (int)Xlf.Mdeterm:        SetFunction(stack, new FarPoint.CalcEngine.MDetermFunctionInfo(), 1); break;
                    case (int)Xlf.Mid:            SetFunction(stack, new FarPoint.CalcEngine.MidFunctionInfo(), 3); break;
                    case (int)Xlf.Minute:        SetFunction(stack, new FarPoint.CalcEngine.MinuteFunctionInfo(), 1); break;
                    case (int)Xlf.Minverse:        SetFunction(stack, new FarPoint.CalcEngine.MInverseFunctionInfo(), 1); break;
                    case (int)Xlf.Mirr:            SetFunction(stack, new FarPoint.CalcEngine.MIrrFunctionInfo(), 3); break;
                    case (int)Xlf.Mmult:        SetFunction(stack, new FarPoint.CalcEngine.MMultFunctionInfo(), 2); break;
                    case (int)Xlf.Mod:            SetFunction(stack, new FarPoint.CalcEngine.ModFunctionInfo(), 2); break;
                    case (int)Xlf.Month:        SetFunction(stack, new FarPoint.CalcEngine.MonthFunctionInfo(), 1); break;
                    case (int)Xlf.N:            SetFunction(stack, new FarPoint.CalcEngine.NFunctionInfo(), 1); break;
                    case (int)Xlf.Negbinomdist:    SetFunction(stack, new FarPoint.CalcEngine.NegBinomDistFunctionInfo(), 3); break;
                    case (int)Xlf.Normdist:        SetFunction(stack, new FarPoint.CalcEngine.NormDistFunctionInfo(), 4); break;
                    case (int)Xlf.Norminv:        SetFunction(stack, new FarPoint.CalcEngine.NormInvFunctionInfo(), 3); break;
                    case (int)Xlf.Normsdist:    SetFunction(stack, new FarPoint.CalcEngine.NormSDistFunctionInfo(), 1); break;
                    case (int)Xlf.Normsinv:        SetFunction(stack, new FarPoint.CalcEngine.NormSInvFunctionInfo(), 1); break;
                    case (int)Xlf.Na:            SetFunction(stack, new FarPoint.CalcEngine.NAFunctionInfo(), 0); break;
                    case (int)Xlf.Not:            SetFunction(stack, new FarPoint.CalcEngine.NotFunctionInfo(), 1); break;
                    case (int)Xlf.Now:            SetFunction(stack, new FarPoint.CalcEngine.NowFunctionInfo(), 0); break;
                    case (int)Xlf.Odd:            SetFunction(stack, new FarPoint.CalcEngine.OddFunctionInfo(), 1); break;
                    case (int)Xlf.Pearson:        SetFunction(stack, new FarPoint.CalcEngine.PearsonFunctionInfo(), 2); break;
                    case (int)Xlf.Percentile:    SetFunction(stack, new FarPoint.CalcEngine.PercentileFunctionInfo(), 2); break;
                    case (int)Xlf.Permut:        SetFunction(stack, new FarPoint.CalcEngine.PermutFunctionInfo(), 2); break;
                    case (int)Xlf.Pi:            SetFunction(stack, new FarPoint.CalcEngine.PiFunctionInfo(), 0); break;
                    case (int)Xlf.Poisson:        SetFunction(stack, new FarPoint.CalcEngine.PoissonFunctionInfo(), 3); break;
                    case (int)Xlf.Power:        SetFunction(stack, new FarPoint.CalcEngine.PowerFunctionInfo(), 2); break;
                    case (int)Xlf.Proper:        SetFunction(stack, new FarPoint.CalcEngine.ProperFunctionInfo(), 1); break;
                    case (int)Xlf.Quartile:        SetFunction(stack, new FarPoint.CalcEngine.QuartileFunctionInfo(), 2); break;
                    case (int)Xlf.Radians:        SetFunction(stack, new FarPoint.CalcEngine.RadiansFunctionInfo(), 1); break;
                    case (int)Xlf.Rand:            SetFunction(stack, new FarPoint.CalcEngine.RandFunctionInfo(), 0); break;
                    case (int)Xlf.Replace:        SetFunction(stack, new FarPoint.CalcEngine.ReplaceFunctionInfo(), 4); break;
                    case (int)Xlf.Rept:            SetFunction(stack, new FarPoint.CalcEngine.ReptFunctionInfo(), 2); break;
                    case (int)Xlf.Round:        SetFunction(stack, new FarPoint.CalcEngine.RoundFunctionInfo(), 2); break;
                    case (int)Xlf.Rounddown:    SetFunction(stack, new FarPoint.CalcEngine.RoundDownFunctionInfo(), 2); break;
                    case (int)Xlf.Roundup:        SetFunction(stack, new FarPoint.CalcEngine.RoundUpFunctionInfo(), 2); break;
                    case (int)Xlf.Rows:            SetFunction(stack, new FarPoint.CalcEngine.RowsFunctionInfo(), 1); break;
                    case (int)Xlf.Rsq:            SetFunction(stack, new FarPoint.CalcEngine.RSqFunctionInfo(), 2); break;
                    case (int)Xlf.Second:        SetFunction(stack, new FarPoint.CalcEngine.SecondFunctionInfo(), 1); break;
                    case (int)Xlf.Sign:            SetFunction(stack, new FarPoint.CalcEngine.SignFunctionInfo(), 1); break;
                    case (int)Xlf.Sin:            SetFunction(stack, new FarPoint.CalcEngine.SinFunctionInfo(), 1); break;
                    case (int)Xlf.Sinh:            SetFunction(stack, new FarPoint.CalcEngine.SinhFunctionInfo(), 1); break;
                    case (int)Xlf.Slope:        SetFunction(stack, new FarPoint.CalcEngine.SlopeFunctionInfo(), 2); break;
                    case (int)Xlf.Sln:            SetFunction(stack, new FarPoint.CalcEngine.SlnFunctionInfo(), 3); break;
                    case (int)Xlf.Small:        SetFunction(stack, new FarPoint.CalcEngine.SmallFunctionInfo(), 2); break;
                    case (int)Xlf.Sqrt:            SetFunction(stack, new FarPoint.CalcEngine.SqrtFunctionInfo(), 1); break;
                    case (int)Xlf.Standardize:    SetFunction(stack, new FarPoint.CalcEngine.StandardizeFunctionInfo(), 3); break;
                    case (int)Xlf.Steyx:        SetFunction(stack, new FarPoint.CalcEngine.StEyxFunctionInfo(), 2); break;
                    case (int)Xlf.Sumx2my2:        SetFunction(stack, new FarPoint.CalcEngine.SumX2MY2FunctionInfo(), 2); break;
                    case (int)Xlf.Sumx2py2:        SetFunction(stack, new FarPoint.CalcEngine.SumX2PY2FunctionInfo(), 2); break;
                    case (int)Xlf.Sumxmy2:        SetFunction(stack, new FarPoint.CalcEngine.SumXMY2FunctionInfo(), 2); break;
                    case (int)Xlf.Syd:            SetFunction(stack, new FarPoint.CalcEngine.SydFunctionInfo(), 4); break;
                    case (int)Xlf.T:            SetFunction(stack, new FarPoint.CalcEngine.TFunctionInfo(), 1); break;
                    case (int)Xlf.Tan:            SetFunction(stack, new FarPoint.CalcEngine.TanFunctionInfo(), 1); break;
                    case (int)Xlf.Tanh:            SetFunction(stack, new FarPoint.CalcEngine.TanhFunctionInfo(), 1); break;
                    case (int)Xlf.Tdist:        SetFunction(stack, new FarPoint.CalcEngine.TDistFunctionInfo(), 3); break;
                    case (int)Xlf.Time:            SetFunction(stack, new FarPoint.CalcEngine.TimeFunctionInfo(), 3); break;
                    case (int)Xlf.Timevalue:    SetFunction(stack, new FarPoint.CalcEngine.TimeValueFunctionInfo(), 1); break;
                    case (int)Xlf.Tinv:            SetFunction(stack, new FarPoint.CalcEngine.TInvFunctionInfo(), 2); break;
                    case (int)Xlf.Today:        SetFunction(stack, new FarPoint.CalcEngine.TodayFunctionInfo(), 0); break;
                    case (int)Xlf.Transpose:    SetFunction(stack, new FarPoint.CalcEngine.TransposeFunctionInfo(), 1); break;
                    case (int)Xlf.Trim:            SetFunction(stack, new FarPoint.CalcEngine.TrimFunctionInfo(), 1); break;
                    case (int)Xlf.Trimmean:        SetFunction(stack, new FarPoint.CalcEngine.TrimMeanFunctionInfo(), 2); break;
                    case (int)Xlf.True:            SetFunction(stack, new FarPoint.CalcEngine.TrueFunctionInfo(), 0); break;
                    case (int)Xlf.Ttest:        SetFunction(stack, new FarPoint.CalcEngine.TTestFunctionInfo(), 4); break;
                    case (int)Xlf.Type:            SetFunction(stack, new FarPoint.CalcEngine.TypeFunctionInfo(), 1); break;
                    case (int)Xlf.Upper:        SetFunction(stack, new FarPoint.CalcEngine.UpperFunctionInfo(), 1); break;
                    case (int)Xlf.Weibull:        SetFunction(stack, new FarPoint.CalcEngine.WeibullFunctionInfo(), 4); break;
                    case (int)Xlf.Year:            SetFunction(stack, new FarPoint.CalcEngine.YearFunctionInfo(), 1); break;
                    case (int)Xlf.Value:        SetFunction(stack, new FarPoint.CalcEngine.ValueFunctionInfo(), 1); break;
                    // The database functions all pass 3: the database range, the field and the
                    // criteria range.
                    case (int)Xlf.Dcount:        SetFunction(stack, new FarPoint.CalcEngine.DCountFunctionInfo(), 3); break;
                    case (int)Xlf.Dcounta:        SetFunction(stack, new FarPoint.CalcEngine.DCountAFunctionInfo(), 3); break;
                    case (int)Xlf.Dget:            SetFunction(stack, new FarPoint.CalcEngine.DGetFunctionInfo(), 3); break;
                    case (int)Xlf.Dmax:            SetFunction(stack, new FarPoint.CalcEngine.DMaxFunctionInfo(), 3); break;
                    case (int)Xlf.Dmin:            SetFunction(stack, new FarPoint.CalcEngine.DMinFunctionInfo(), 3); break;
                    case (int)Xlf.Daverage:        SetFunction(stack, new FarPoint.CalcEngine.DAverageFunctionInfo(), 3); break;
                    case (int)Xlf.Dproduct:        SetFunction(stack, new FarPoint.CalcEngine.DProductFunctionInfo(), 3); break;
                    case (int)Xlf.Dstdev:        SetFunction(stack, new FarPoint.CalcEngine.DStDevFunctionInfo(), 3); break;
                    case (int)Xlf.Dstdevp:        SetFunction(stack, new FarPoint.CalcEngine.DStDevPFunctionInfo(), 3); break;
                    case (int)Xlf.Dsum:            SetFunction(stack, new FarPoint.CalcEngine.DSumFunctionInfo(), 3); break;
                    case (int)Xlf.Dvar:            SetFunction(stack, new FarPoint.CalcEngine.DVarFunctionInfo(), 3); break;
                    case (int)Xlf.Dvarp:        SetFunction(stack, new FarPoint.CalcEngine.DVarPFunctionInfo(), 3); break;
                    // From this line on, functions are kept by name only. TEXT takes its two
                    // arguments; each other has a count of 1 however many arguments the original
                    // formula had.
                    case (int)Xlf.Text:            BuildFn(stack, "TEXT", 2); break;
                    // Functions from here on are kept by name through BuildFn. Those that BuildFn
                    // does not match become name-only calls.
                    case (int)Xlf.Absref:        BuildFn(stack, "ABSREF", 1); break;
                    case (int)Xlf.ActiveCell:    BuildFn(stack, "ACTIVECELL", 1); break;
                    case (int)Xlf.AddBar:        BuildFn(stack, "ADDBAR", 1); break;
                    case (int)Xlf.AddCommand:    BuildFn(stack, "ADDCOMMAND", 1); break;
                    case (int)Xlf.AddMenu:        BuildFn(stack, "ADDMENU", 1); break;
                    case (int)Xlf.AddToolbar:    BuildFn(stack, "ADDTOOLBAR", 1); break;
                    case (int)Xlf.AppTitle:        BuildFn(stack, "APPTITLE", 1); break;
                    case (int)Xlf.Argument:        BuildFn(stack, "ARGUMENT", 1); break;
                    case (int)Xlf.Asc:            BuildFn(stack, "ASC", 1); break;
                    case (int)Xlf.Call:            BuildFn(stack, "CALL", 1); break;
                    case (int)Xlf.Caller:        BuildFn(stack, "CALLER", 1); break;
                    case (int)Xlf.CancelKey:    BuildFn(stack, "CANCELKEY", 1); break;
                    case (int)Xlf.Cell:            BuildFn(stack, "CELL", 1); break;
                    case (int)Xlf.CheckCommand:    BuildFn(stack, "CHECKCOMMAND", 1); break;
                    case (int)Xlf.CreateObject:    BuildFn(stack, "CREATEOBJECT", 1); break;
                    case (int)Xlf.CustomRepeat:    BuildFn(stack, "CUSTOMREPEAT", 1); break;
                    case (int)Xlf.CustomUndo:    BuildFn(stack, "CUSTOMUNDO", 1); break;
                    case (int)Xlf.Datestring:    BuildFn(stack, "DATESTRING", 1); break;
                    case (int)Xlf.Dbcs:            BuildFn(stack, "DBCS", 1); break;
                    case (int)Xlf.DeleteBar:    BuildFn(stack, "DELETEBAR", 1); break;
                    case (int)Xlf.DeleteCommand:BuildFn(stack, "DELETECOMMAND", 1); break;
                    case (int)Xlf.DeleteMenu:    BuildFn(stack, "DELETEMENU", 1); break;
                    case (int)Xlf.DeleteToolbar:BuildFn(stack, "DELETETOOLBAR", 1); break;
                    case (int)Xlf.Deref:        BuildFn(stack, "DEREF", 1); break;
                    case (int)Xlf.DialogBox:    BuildFn(stack, "DIALOGBOX", 1); break;
                    case (int)Xlf.Directory:    BuildFn(stack, "DIRECTORY", 1); break;
                    case (int)Xlf.Documents:    BuildFn(stack, "DOCUMENTS", 1); break;
                    case (int)Xlf.EnableCommand:BuildFn(stack, "ENABLECOMMAND", 1); break;
                    case (int)Xlf.EnableTool:    BuildFn(stack, "ENABLETOOL", 1); break;
                    case (int)Xlf.Error:        BuildFn(stack, "ERROR", 1); break;
                    case (int)Xlf.Evaluate:        BuildFn(stack, "EVALUATE", 1); break;
                    case (int)Xlf.Exec:            BuildFn(stack, "EXEC", 1); break;
                    case (int)Xlf.Execute:        BuildFn(stack, "EXECUTE", 1); break;
                    case (int)Xlf.Fclose:        BuildFn(stack, "FCLOSE", 1); break;
                    case (int)Xlf.Files:        BuildFn(stack, "FILES", 1); break;
                    case (int)Xlf.Findb:        BuildFn(stack, "FINDB", 1); break;
                    case (int)Xlf.Fopen:        BuildFn(stack, "FOPEN", 1); break;
                    case (int)Xlf.FormulaConvert: BuildFn(stack, "FORMULACONVERT", 1); break;
                    case (int)Xlf.Fpos:            BuildFn(stack, "FPOS", 1); break;
                    case (int)Xlf.Fread:        BuildFn(stack, "FREAD", 1); break;
                    case (int)Xlf.Freadln:        BuildFn(stack, "FREADIN", 1); break;
                    case (int)Xlf.Fsize:        BuildFn(stack, "FSIZE", 1); break;
                    case (int)Xlf.Fwrite:        BuildFn(stack, "FWRITE", 1); break;
                    case (int)Xlf.Fwriteln:        BuildFn(stack, "FWRITELN", 1); break;
                    case (int)Xlf.GetBar:        BuildFn(stack, "GETBAR", 1); break;
                    case (int)Xlf.GetCell:        BuildFn(stack, "GETCELL", 1); break;
                    case (int)Xlf.GetChartItem:    BuildFn(stack, "GETCHARTITEM", 1); break;
                    case (int)Xlf.GetDef:        BuildFn(stack, "GETDEF", 1); break;
                    case (int)Xlf.GetDocument:    BuildFn(stack, "GETDOCUMENT", 1); break;
                    case (int)Xlf.GetFormula:    BuildFn(stack, "GETFORMULA", 1); break;
                    case (int)Xlf.GetLinkInfo:    BuildFn(stack, "GETLINKINFO", 1); break;
                    case (int)Xlf.GetMovie:        BuildFn(stack, "GETMOVIE", 1); break;
                    case (int)Xlf.GetName:        BuildFn(stack, "GETNAME", 1); break;
                    case (int)Xlf.GetNote:        BuildFn(stack, "GETNOTE", 1); break;
                    case (int)Xlf.GetObject:    BuildFn(stack, "GETOBJECT", 1); break;
                    case (int)Xlf.GetPivotData:        BuildFn(stack, "GETPIVOTDATA", 1); break;
                    case (int)Xlf.GetPivotField:    BuildFn(stack, "GETPIVOTFIELD", 1); break;
                    case (int)Xlf.GetPivotItem:        BuildFn(stack, "GETPIVOTITEM", 1); break;
                    case (int)Xlf.GetPivotTable:    BuildFn(stack, "GETPIVOTTABLE", 1); break;
                    case (int)Xlf.GetTool:        BuildFn(stack, "GETTOOL", 1); break;
                    case (int)Xlf.GetToolbar:    BuildFn(stack, "GETTOOLBAR", 1); break;
                    case (int)Xlf.GetWindow:    BuildFn(stack, "GETWINDOW", 1); break;
                    case (int)Xlf.GetWorkbook:    BuildFn(stack, "GETWORKBOOK", 1); break;
                    case (int)Xlf.GetWorkspace:    BuildFn(stack, "GETWORKSPACE", 1); break;
                    case (int)Xlf.Goto:            BuildFn(stack, "GOTO", 1); break;
                    case (int)Xlf.Group:        BuildFn(stack, "GROUP", 1); break;
                    case (int)Xlf.Halt:            BuildFn(stack, "HALT", 1); break;
                    case (int)Xlf.Help:            BuildFn(stack, "HELP", 1); break;
                    case (int)Xlf.Hyperlink:        BuildFn(stack, "HYPERLINK", 1); break;
                    case (int)Xlf.Indirect:        BuildFn(stack, "INDIRECT", 1); break;
                    case (int)Xlf.Info:            BuildFn(stack, "INFO", 1); break;
                    case (int)Xlf.Initiate:        BuildFn(stack, "INITIATE", 1); break;
                    case (int)Xlf.Input:        BuildFn(stack, "INPUT", 1); break;
                    case (int)Xlf.LastError:    BuildFn(stack, "LASTERROR", 1); break;
                    case (int)Xlf.Leftb:        BuildFn(stack, "LEFTB", 1); break;
                    case (int)Xlf.Lenb:            BuildFn(stack, "LENB", 1); break;
                    case (int)Xlf.Links:        BuildFn(stack, "LINKS", 1); break;
                    case (int)Xlf.Midb:            BuildFn(stack, "MIDB", 1); break;
                    case (int)Xlf.MovieCommand:    BuildFn(stack, "MOVIECOMMAND", 1); break;
                    case (int)Xlf.Names:        BuildFn(stack, "NAMES", 1); break;
                    case (int)Xlf.Note:            BuildFn(stack, "NOTE", 1); break;
                    case (int)Xlf.Numberstring: BuildFn(stack, "NUMBERSTRING", 1); break;
                    case (int)Xlf.OpenDialog:    BuildFn(stack, "OPENDIALOG", 1); break;
                    case (int)Xlf.OptionsListsGet: BuildFn(stack, "OPTIONSLISTSGET", 1); break;
                    case (int)Xlf.Pause:        BuildFn(stack, "PAUSE", 1); break;
                    case (int)Xlf.Phonetic:        BuildFn(stack, "PHONETIC", 1); break;
                    case (int)Xlf.PivotAddData: BuildFn(stack, "PIVOTADDDATA", 1); break;
                    case (int)Xlf.Poke:            BuildFn(stack, "POKE", 1); break;
                    case (int)Xlf.PressTool:    BuildFn(stack, "PRESSTOOL", 1); break;
                    case (int)Xlf.Reftext:        BuildFn(stack, "REFTEXT", 1); break;
                    case (int)Xlf.Register:        BuildFn(stack, "REGISTER", 1); break;
                    case (int)Xlf.RegisterId:    BuildFn(stack, "REGISTERID", 1); break;
                    case (int)Xlf.Relref:        BuildFn(stack, "RELREF", 1); break;
                    case (int)Xlf.RenameCommand:BuildFn(stack, "RENAMECOMMAND", 1); break;
                    case (int)Xlf.Replaceb:        BuildFn(stack, "REPLACEB", 1); break;
                    case (int)Xlf.Request:        BuildFn(stack, "REQUEST", 1); break;
                    case (int)Xlf.ResetToolbar: BuildFn(stack, "RESETTOOLBAR", 1); break;
                    case (int)Xlf.Restart:        BuildFn(stack, "RESTART", 1); break;
                    case (int)Xlf.Result:        BuildFn(stack, "RESULT", 1); break;
                    case (int)Xlf.Resume:        BuildFn(stack, "RESUME", 1); break;
                    case (int)Xlf.Rightb:        BuildFn(stack, "RIGHTB", 1); break;
                    // ROW on this path passes one argument to BuildFn, which matches the name and
                    // attaches the engine's row info.
                    case (int)Xlf.Row:            BuildFn(stack, "ROW", 1); break;
                    case (int)Xlf.SaveDialog:    BuildFn(stack, "SAVEDIALOG", 1); break;
                    case (int)Xlf.SaveToolbar:    BuildFn(stack, "SAVETOOLBAR", 1); break;
                    case (int)Xlf.ScenarioGet:    BuildFn(stack, "SCENARIOGET", 1); break;
                    case (int)Xlf.Searchb:        BuildFn(stack, "SEARCHB", 1); break;
                    case (int)Xlf.Selection:    BuildFn(stack, "SELECTION", 1); break;
                    case (int)Xlf.Series:        BuildFn(stack, "SERIES", 1); break;
                    case (int)Xlf.SetName:        BuildFn(stack, "SETNAME", 1); break;
                    case (int)Xlf.SetValue:        BuildFn(stack, "SETVALUE", 1); break;
                    case (int)Xlf.ShowBar:        BuildFn(stack, "SHOWBAR", 1); break;
                    case (int)Xlf.SpellingCheck: BuildFn(stack, "SPELLINGCHECK", 1); break;
                    case (int)Xlf.Step:            BuildFn(stack, "STEP", 1); break;
                    case (int)Xlf.Terminate:    BuildFn(stack, "TERMINATE", 1); break;
                    case (int)Xlf.TextBox:        BuildFn(stack, "TEXTBOX", 1); break;
                    case (int)Xlf.Textref:        BuildFn(stack, "TEXTREF", 1); break;
                    case (int)Xlf.Unregister:    BuildFn(stack, "UNREGISTER", 1); break;
                    case (int)Xlf.Usdollar:        BuildFn(stack, "USDOLLAR", 1); break;
                    case (int)Xlf.ViewGet:            BuildFn(stack, "VIEWGET", 1); break;
                    case (int)Xlf.Volatile:        BuildFn(stack, "VOLATILE", 1); break;
                    case (int)Xlf.WindowTitle:    BuildFn(stack, "WINDOWTITLE", 1); break;
                    // ECHO consumes and pushes nothing, so any argument pushed for it stays on the
                    // stack.
                    case (int)Xlf.Echo:            break;
                    default:
                        // An index with no case becomes a call named after the index and takes
                        // every entry now on the stack as its arguments. Example: stack [a, b]
                        // gives one call of a and b. A warning is added and parsing goes on.
                        BuildUnsupportedFunction(stack, (Xlf)fInFmla, stack.Count);
                        if (sheetName != null) error = AddWarningWithDetail(FarPoint.Excel.ExcelWarningCode.UnsupportedFunctionFound, "FuncV:Unsupported function found: " + fInFmla.ToString(CultureInfo.InvariantCulture), sheetName);
                        else error = AddWarningAt(FarPoint.Excel.ExcelWarningCode.UnsupportedFunctionFound, "FuncV:Unsupported function found: " + fInFmla.ToString(CultureInfo.InvariantCulture), currentIndex, originRow, columnOrigin);
                        break;
                }
                // The fixed-argument path always reports success, including after an unsupported
                // function.
                return true;
            }
            if (ptg == Ptg.FuncVar || ptg == Ptg.FuncVarV || ptg == Ptg.FuncVarA)
            {
                // A variable-argument token stores the argument count in the low 7 bits of one
                // byte, and the function index in the low 15 bits of the next word, whose top bit
                // marks a command-equivalent. Example: bytes 0x83 and word 0x0004 give 3 arguments
                // for index 4.
                byte cops = reader.ReadByte();
                int iftab = reader.ReadInt16();
                int cparams = cops & 0x7f;
                int tab = iftab & 0x7fff;
                bool fCmdEquiv = ((iftab & 0x8000) == 0x8000);

                if (fCmdEquiv) 
                {
                    // cmd keeps the whole 16-bit word, flag included, since the signed value read
                    // is masked with 0xffff. Example: the word 0x8005 is read as -32763, giving
                    // cmd 0x8005 and tab 5.
                    int cmd = iftab & 0xffff;
                    // The warning and error are set before any command is built, so every
                    // command-equivalent call leaves error set while parsing still goes on.
                    if (sheetName != null) error = AddWarningWithDetail(FarPoint.Excel.ExcelWarningCode.UnsupportedFunctionFound, "FuncVarV:Command-equivalent functions not supported: " + tab.ToString(CultureInfo.InvariantCulture), sheetName);
                    else error = AddWarningAt(FarPoint.Excel.ExcelWarningCode.UnsupportedFunctionFound, "FuncVarV:Command-equivalent functions not supported: " + tab.ToString(CultureInfo.InvariantCulture), currentIndex, originRow, columnOrigin);
                    switch ((CommandEquivalent)cmd) 
                    {
                        // Each command is kept as a name-only call with all cparams arguments. A
                        // cmd value with no case below leaves the stack untouched.
                        case CommandEquivalent.A1R1C1:                BuildFn(stack, "A1R1C1", cparams); break;
                        case CommandEquivalent.ACTIVATE:            BuildFn(stack, "ACTIVATE", cparams); break;
                        case CommandEquivalent.ACTIVATENEXT:        BuildFn(stack, "ACTIVATENEXT", cparams); break;
                        case CommandEquivalent.ACTIVATEPREV:        BuildFn(stack, "ACTIVATEPREV", cparams); break;
                        case CommandEquivalent.ACTIVECELLFONT:        BuildFn(stack, "ACTIVECELLFONT", cparams); break;
                        case CommandEquivalent.ADDARROW:            BuildFn(stack, "ADDARROW", cparams); break;
                        case CommandEquivalent.ADDCHARTAUTOFORMAT:    BuildFn(stack, "ADDCHARTAUTOFORMAT", cparams); break;
                        case CommandEquivalent.ADDINMANAGER:        BuildFn(stack, "ADDINMANAGER", cparams); break;
                        case CommandEquivalent.ADDLISTITEM:            BuildFn(stack, "ADDLISTITEM", cparams); break;
                        case CommandEquivalent.ADDOVERLAY:            BuildFn(stack, "ADDOVERLAY", cparams); break;
                        case CommandEquivalent.ADDTOOL:                BuildFn(stack, "ADDTOOL", cparams); break;
                        case CommandEquivalent.ALERT:                BuildFn(stack, "ALERT", cparams); break;
                        case CommandEquivalent.ALIGNMENT:            BuildFn(stack, "ALIGNMENT", cparams); break;
                        case CommandEquivalent.APPACTIVATE:            BuildFn(stack, "APPACTIVATE", cparams); break;
                        case CommandEquivalent.APPACTIVATEMICROSOFT:BuildFn(stack, "APPACTIVATEMICROSOFT", cparams); break;
                        case CommandEquivalent.APPLYNAMES:            BuildFn(stack, "APPLYNAMES", cparams); break;
                        case CommandEquivalent.APPLYSTYLE:            BuildFn(stack, "APPLYSTYLE", cparams); break;
                        case CommandEquivalent.APPMAXIMIZE:            BuildFn(stack, "APPMAXIMIZE", cparams); break;
                        case CommandEquivalent.APPMINIMIZE:            BuildFn(stack, "APPMINIMIZE", cparams); break;
                        case CommandEquivalent.APPMOVE:                BuildFn(stack, "APPMOVE", cparams); break;
                        case CommandEquivalent.APPRESTORE:            BuildFn(stack, "APPRESTORE", cparams); break;
                        case CommandEquivalent.APPSIZE:                BuildFn(stack, "APPSIZE", cparams); break;
                        case CommandEquivalent.ARRANGEALL:            BuildFn(stack, "ARRANGEALL", cparams); break;
                        case CommandEquivalent.ASSIGNTOOBJECT:        BuildFn(stack, "ASSIGNTOOBJECT", cparams); break;
                        case CommandEquivalent.ASSIGNTOTOOL:        BuildFn(stack, "ASSIGNTOTOOL", cparams); break;
                        case CommandEquivalent.ATTACHTEXT:            BuildFn(stack, "ATTACHTEXT", cparams); break;
                        case CommandEquivalent.ATTACHTOOLBARS:        BuildFn(stack, "ATTACHTOOLBARS", cparams); break;
                        case CommandEquivalent.ATTRIBUTES:            BuildFn(stack, "ATTRIBUTES", cparams); break;
                        case CommandEquivalent.AUTOOUTLINE:            BuildFn(stack, "AUTOOUTLINE", cparams); break;
                        case CommandEquivalent.AXES:                BuildFn(stack, "AXES", cparams); break;
                        case CommandEquivalent.BEEP:                BuildFn(stack, "BEEP", cparams); break;
                        case CommandEquivalent.BORDER:                BuildFn(stack, "BORDER", cparams); break;
                        case CommandEquivalent.BRINGTOFRONT:        BuildFn(stack, "BRINGTOFRONT", cparams); break;
                        case CommandEquivalent.CALCULATEDOCUMENT:    BuildFn(stack, "CALCULATEDOCUMENT", cparams); break;
                        case CommandEquivalent.CALCULATENOW:        BuildFn(stack, "CALCULATENOW", cparams); break;
                        case CommandEquivalent.CALCULATION:            BuildFn(stack, "CALCULATION", cparams); break;
                        case CommandEquivalent.CANCELCOPY:            BuildFn(stack, "CANCELCOPY", cparams); break;
                        case CommandEquivalent.CELLPROTECTION:        BuildFn(stack, "CELLPROTECTION", cparams); break;
                        case CommandEquivalent.CHANGELINK:            BuildFn(stack, "CHANGELINK", cparams); break;
                        case CommandEquivalent.CHARTADDDATA:        BuildFn(stack, "CHARTADDDATA", cparams); break;
                        case CommandEquivalent.CHARTTREND:            BuildFn(stack, "CHARTTREND", cparams); break;
                        case CommandEquivalent.CHARTWIZARD:            BuildFn(stack, "CHARTWIZARD", cparams); break;
                        case CommandEquivalent.CHECKBOXPROPERTIES:    BuildFn(stack, "CHECKBOXPROPERTIES", cparams); break;
                        case CommandEquivalent.CLEAR:                BuildFn(stack, "CLEAR", cparams); break;
                        case CommandEquivalent.CLEAROUTLINE:        BuildFn(stack, "CLEAROUTLINE", cparams); break;
                        case CommandEquivalent.CLEARROUTINGSLIP:    BuildFn(stack, "CLEARROUTINGSLIP", cparams); break;
                        case CommandEquivalent.CLOSE:                BuildFn(stack, "CLOSE", cparams); break;
                        case CommandEquivalent.CLOSEALL:            BuildFn(stack, "CLOSEALL", cparams); break;
                        case CommandEquivalent.COLORPALETTE:        BuildFn(stack, "COLORPALETTE", cparams); break;
                        case CommandEquivalent.COLUMNWIDTH:            BuildFn(stack, "COLUMNWIDTH", cparams); break;
                        case CommandEquivalent.COMBINATION:            BuildFn(stack, "COMBINATION", cparams); break;
                        case CommandEquivalent.CONSOLIDATE:            BuildFn(stack, "CONSOLIDATE", cparams); break;
                        case CommandEquivalent.CONSTRAINNUMERIC:    BuildFn(stack, "CONSTRAINNUMERIC", cparams); break;
                        case CommandEquivalent.COPY:                BuildFn(stack, "COPY", cparams); break;
                        case CommandEquivalent.COPYCHART:            BuildFn(stack, "COPYCHART", cparams); break;
                        case CommandEquivalent.COPYPICTURE:            BuildFn(stack, "COYPPICTURE", cparams); break;
                        case CommandEquivalent.COPYTOOL:            BuildFn(stack, "COPYTOOL", cparams); break;
                        case CommandEquivalent.CREATENAMES:            BuildFn(stack, "CREATENAMES", cparams); break;
                        case CommandEquivalent.CREATEPUBLISHER:        BuildFn(stack, "CREATEPUBLISHER", cparams); break;
                        case CommandEquivalent.CUSTOMIZETOOLBAR:    BuildFn(stack, "CUSTOMIZETOOLBAR", cparams); break;
                        case CommandEquivalent.CUT:                    BuildFn(stack, "CUT", cparams); break;
                        case CommandEquivalent.DATADELETE:            BuildFn(stack, "DATADELETE", cparams); break;
                        case CommandEquivalent.DATAFIND:            BuildFn(stack, "DATAFIND", cparams); break;
                        case CommandEquivalent.DATAFINDNEXT:        BuildFn(stack, "DATAFINDNEXT", cparams); break;
                        case CommandEquivalent.DATAFINDPREV:        BuildFn(stack, "DATAFINDPREV", cparams); break;
                        case CommandEquivalent.DATAFORM:            BuildFn(stack, "DATAFORM", cparams); break;
                        case CommandEquivalent.DATALABEL:            BuildFn(stack, "DATALABEL", cparams); break;
                        case CommandEquivalent.DATASERIES:            BuildFn(stack, "DATASERIES", cparams); break;
                        case CommandEquivalent.DEFINENAME:            BuildFn(stack, "DEFINENAME", cparams); break;
                        case CommandEquivalent.DEFINESTYLE:            BuildFn(stack, "DEFINESTYLE", cparams); break;
                        case CommandEquivalent.DELETEARROW:            BuildFn(stack, "DELETEARROW", cparams); break;
                        case CommandEquivalent.DELETECHARTAUTOFORMAT:BuildFn(stack, "DELETECHARTAUTOFORMAT", cparams); break;
                        case CommandEquivalent.DELETEFORMAT:        BuildFn(stack, "DELETEFORMAT", cparams); break;
                        case CommandEquivalent.DELETENAME:            BuildFn(stack, "DELETENAME", cparams); break;
                        case CommandEquivalent.DELETEOVERLAY:        BuildFn(stack, "DELETEOVERLAY", cparams); break;
                        case CommandEquivalent.DELETESTYLE:            BuildFn(stack, "DELETESTYLE", cparams); break;
                        case CommandEquivalent.DELETETOOL:            BuildFn(stack, "DELETETOOL", cparams); break;
                        case CommandEquivalent.DEMOTE:                BuildFn(stack, "DEMOTE", cparams); break;
                        case CommandEquivalent.DISABLEINPUT:        BuildFn(stack, "DISABLEINPUT", cparams); break;
                        case CommandEquivalent.DISPLAY:                BuildFn(stack, "DISPLAY", cparams); break;
                        case CommandEquivalent.DUPLICATE:            BuildFn(stack, "DUPLICATE", cparams); break;
                        case CommandEquivalent.ECHO:                BuildFn(stack, "ECHO", cparams); break;
                        case CommandEquivalent.EDITBOXPROPERTIES:    BuildFn(stack, "EDITBOXPROPERTIES", cparams); break;
                        case CommandEquivalent.EDITCOLOR:            BuildFn(stack, "EDITCOLOR", cparams); break;
                        case CommandEquivalent.EDITDELETE:            BuildFn(stack, "EDITDELETE", cparams); break;
                        case CommandEquivalent.EDITIONOPTIONS:        BuildFn(stack, "EDTIONOPTIONS", cparams); break;
                        case CommandEquivalent.EDITOBJECT:            BuildFn(stack, "EDITOBJECT", cparams); break;
                        case CommandEquivalent.EDITREPEAT:            BuildFn(stack, "EDITREPEAT", cparams); break;
                        case CommandEquivalent.EDITSERIES:            BuildFn(stack, "EDITSERIES", cparams); break;
                        case CommandEquivalent.EDITTOOL:            BuildFn(stack, "EDITTOOL", cparams); break;
                        case CommandEquivalent.ENABLEOBJECT:        BuildFn(stack, "ENABLEOBJECT", cparams); break;
                        case CommandEquivalent.ENABLETIPWIZARD:        BuildFn(stack, "ENABLETIPWIZARD", cparams); break;
                        case CommandEquivalent.ENTERDATA:            BuildFn(stack, "ENTERDATA", cparams); break;
                        case CommandEquivalent.ERROR:                BuildFn(stack, "ERROR", cparams); break;
                        case CommandEquivalent.ERRORBARX:            BuildFn(stack, "ERRORBORX", cparams); break;
                        case CommandEquivalent.ERRORBARY:            BuildFn(stack, "ERRORBARY", cparams); break;
                        case CommandEquivalent.EXTENDPOLYGON:        BuildFn(stack, "EXTENDPOLYGON", cparams); break;
                        case CommandEquivalent.EXTRACT:                BuildFn(stack, "EXTRACT", cparams); break;
                        case CommandEquivalent.FILECLOSE:            BuildFn(stack, "FILECLOSE", cparams); break;
                        case CommandEquivalent.FILEDELETE:            BuildFn(stack, "FILEDELETE", cparams); break;
                        case CommandEquivalent.FILLAUTO:            BuildFn(stack, "FILLAUTO", cparams); break;
                        case CommandEquivalent.FILLDOWN:            BuildFn(stack, "FILLDOWN", cparams); break;
                        case CommandEquivalent.FILLGROUP:            BuildFn(stack, "FILLGROUP", cparams); break;
                        case CommandEquivalent.FILLLEFT:            BuildFn(stack, "FILLLEFT", cparams); break;
                        case CommandEquivalent.FILLRIGHT:            BuildFn(stack, "FILLRIGHT", cparams); break;
                        case CommandEquivalent.FILLUP:                BuildFn(stack, "FILLUP", cparams); break;
                        case CommandEquivalent.FILLWORKGROUP:        BuildFn(stack, "FILLWORKGROUP", cparams); break;
                        case CommandEquivalent.FILTER:                BuildFn(stack, "FILTER", cparams); break;
                        case CommandEquivalent.FILTERADVANCED:        BuildFn(stack, "FILTERADVANCED", cparams); break;
                        case CommandEquivalent.FILTERSHOWALL:        BuildFn(stack, "FILTERSHOWALL", cparams); break;
                        case CommandEquivalent.FINDFILE:            BuildFn(stack, "FINDFILE", cparams); break;
                        case CommandEquivalent.FONT:                BuildFn(stack, "FONT", cparams); break;
                        case CommandEquivalent.FONTPROPERTIES:        BuildFn(stack, "FONTPROPERTIES", cparams); break;
                        case CommandEquivalent.FORMATAUTO:            BuildFn(stack, "FORMATAUTO", cparams); break;
                        case CommandEquivalent.FORMATCHART:            BuildFn(stack, "FORMATCHART", cparams); break;
                        case CommandEquivalent.FORMATCHARTTYPE:        BuildFn(stack, "FORMATCHARTTYPE", cparams); break;
                        case CommandEquivalent.FORMATFONT:            BuildFn(stack, "FORMATFONT", cparams); break;
                        case CommandEquivalent.FORMATLEGEND:        BuildFn(stack, "FORMATLEGEND", cparams); break;
                        case CommandEquivalent.FORMATMAIN:            BuildFn(stack, "FORMATMAIN", cparams); break;
                        case CommandEquivalent.FORMATMOVE:            BuildFn(stack, "FORMATMOVE", cparams); break;
                        case CommandEquivalent.FORMATNUMBER:        BuildFn(stack, "FORMATNUMBER", cparams); break;
                        case CommandEquivalent.FORMATOVERLAY:        BuildFn(stack, "FORMATOVERLAY", cparams); break;
                        case CommandEquivalent.FORMATSHAPE:            BuildFn(stack, "FORMATSHAPE", cparams); break;
                        case CommandEquivalent.FORMATSIZE:            BuildFn(stack, "FORMATSIZE", cparams); break;
                        case CommandEquivalent.FORMATTEXT:            BuildFn(stack, "FORMATTEXT", cparams); break;
                        case CommandEquivalent.FORMULA:                BuildFn(stack, "FORMULA", cparams); break;
                        case CommandEquivalent.FORMULAARRAY:        BuildFn(stack, "FORMULAARRAY", cparams); break;
                        case CommandEquivalent.FORMULAFILL:            BuildFn(stack, "FORMULAFILL", cparams); break;
                        case CommandEquivalent.FORMULAFIND:            BuildFn(stack, "FORMULAFIND", cparams); break;
                        case CommandEquivalent.FORMULAFINDNEXT:        BuildFn(stack, "FORMULAFINDNEXT", cparams); break;
                        case CommandEquivalent.FORMULAFINDPREV:        BuildFn(stack, "FORMULAFINDPREV", cparams); break;
                        case CommandEquivalent.FORMULAGOTO:            BuildFn(stack, "FORMULAGOTO", cparams); break;
                        case CommandEquivalent.FORMULAREPLACE:        BuildFn(stack, "FORMULAREPLACE", cparams); break;
                        case CommandEquivalent.FREEZEPANES:            BuildFn(stack, "FREEZEPANES", cparams); break;
                        case CommandEquivalent.FULL:                BuildFn(stack, "FULL", cparams); break;
                        case CommandEquivalent.FULLSCREEN:            BuildFn(stack, "FULLSCREEN", cparams); break;
                        case CommandEquivalent.FUNCTIONWIZARD:        BuildFn(stack, "FUNCTIONWIZARD", cparams); break;
                        case CommandEquivalent.GALLERY3DAREA:        BuildFn(stack, "GALLERY3DAREA", cparams); break;
                        case CommandEquivalent.GALLERY3DBAR:        BuildFn(stack, "GALLERY3DBAR", cparams); break;
                        case CommandEquivalent.GALLERY3DCOLUMN:        BuildFn(stack, "GALLERY3DCOLUMN", cparams); break;
                        case CommandEquivalent.GALLERY3DLINE:        BuildFn(stack, "GALLERY3DLINE", cparams); break;
                        case CommandEquivalent.GALLERY3DPIE:        BuildFn(stack, "GALLERY3DPIE", cparams); break;
                        case CommandEquivalent.GALLERY3DSURFACE:    BuildFn(stack, "GALLGALLERY3DSURFACE", cparams); break;
                        case CommandEquivalent.GALLERYAREA:            BuildFn(stack, "GALLERYAREA", cparams); break;
                        case CommandEquivalent.GALLERYBAR:            BuildFn(stack, "GALLERYBAR", cparams); break;
                        case CommandEquivalent.GALLERYCOLUMN:        BuildFn(stack, "GALLERYCOLUMN", cparams); break;
                        case CommandEquivalent.GALLERYCUSTOM:        BuildFn(stack, "GALLERYCUSTOM", cparams); break;
                        case CommandEquivalent.GALLERYDOUGHNUT:        BuildFn(stack, "GALLERYDOUGHNUT ", cparams); break;
                        case CommandEquivalent.GALLERYLINE:            BuildFn(stack, "GALLERYLINE", cparams); break;
                        case CommandEquivalent.GALLERYPIE:            BuildFn(stack, "GALLERYPIE", cparams); break;
                        case CommandEquivalent.GALLERYRADAR:        BuildFn(stack, "GALLERYRADAR", cparams); break;
                        case CommandEquivalent.GALLERYSCATTER:        BuildFn(stack, "GALLERYSCATTE", cparams); break;
                        case CommandEquivalent.GOALSEEK:            BuildFn(stack, "GOALSEEK", cparams); break;
                        case CommandEquivalent.GRIDLINES:            BuildFn(stack, "GRIDLINES", cparams); break;
                        case CommandEquivalent.HIDE:                BuildFn(stack, "HIDE", cparams); break;
                        case CommandEquivalent.HIDEDIALOG:            BuildFn(stack, "HIDEDIALOG", cparams); break;
                        case CommandEquivalent.HIDEOBJECT:            BuildFn(stack, "HIDEOBJECT", cparams); break;
                        case CommandEquivalent.HLINE:                BuildFn(stack, "HLINE", cparams); break;
                        case CommandEquivalent.HPAGE:                BuildFn(stack, "HPAGE", cparams); break;
                        case CommandEquivalent.HSCROLL:                BuildFn(stack, "HSCROLL", cparams); break;
                        case CommandEquivalent.INSERT:                BuildFn(stack, "INSERT", cparams); break;
                        case CommandEquivalent.INSERTOBJECT:        BuildFn(stack, "INSERTOBJECT", cparams); break;
                        case CommandEquivalent.INSERTPICTURE:        BuildFn(stack, "INSERTPICTURE", cparams); break;
                        case CommandEquivalent.INSERTTITLE:            BuildFn(stack, "INSERTTITLE", cparams); break;
                        case CommandEquivalent.JUSTIFY:                BuildFn(stack, "JUSTIFY", cparams); break;
                        case CommandEquivalent.LABELPROPERTIES:        BuildFn(stack, "LABELPROPERTIE", cparams); break;
                        case CommandEquivalent.LEGEND:                BuildFn(stack, "LEGEND", cparams); break;
                        case CommandEquivalent.LINEPRINT:            BuildFn(stack, "LINEPRINT", cparams); break;
                        case CommandEquivalent.LINKCOMBO:            BuildFn(stack, "LINKCOMBO", cparams); break;
                        case CommandEquivalent.LINKFORMAT:            BuildFn(stack, "LINKFORMAT", cparams); break;
                        case CommandEquivalent.LISTBOXPROPERTIES:    BuildFn(stack, "LISTBOXPROPERTIES", cparams); break;
                        case CommandEquivalent.LISTNAMES:            BuildFn(stack, "LISTNAMES", cparams); break;
                        case CommandEquivalent.MACROOPTIONS:        BuildFn(stack, "MACROOPTIONS", cparams); break;
                        case CommandEquivalent.MAILADDMAILER:        BuildFn(stack, "MAILADDMAILER", cparams); break;
                        case CommandEquivalent.MAILDELETEMAILER:    BuildFn(stack, "MAILDELETEMAILER", cparams); break;
                        case CommandEquivalent.MAILEDITMAILER:        BuildFn(stack, "MAILEDITMAILER", cparams); break;
                        case CommandEquivalent.MAILFORWARD:            BuildFn(stack, "MAILFORWARD", cparams); break;
                        case CommandEquivalent.MAILLOGOFF:            BuildFn(stack, "MAILLOGOFF", cparams); break;
                        case CommandEquivalent.MAILLOGON:            BuildFn(stack, "MAILLOGO", cparams); break;
                        case CommandEquivalent.MAILNEXTLETTER:        BuildFn(stack, "MAILNEXTLETTER", cparams); break;
                        case CommandEquivalent.MAILREPLY:            BuildFn(stack, "MAILREPLY", cparams); break;
                        case CommandEquivalent.MAILREPLYALL:        BuildFn(stack, "MAILREPLYALL", cparams); break;
                        case CommandEquivalent.MAILSENDMAILER:        BuildFn(stack, "MAILSENDMAILER", cparams); break;
                        case CommandEquivalent.MAINCHART:            BuildFn(stack, "MAINCHART", cparams); break;
                        case CommandEquivalent.MAINCHARTTYPE:        BuildFn(stack, "MAINCHARTTYPE", cparams); break;
                        case CommandEquivalent.MENUEDITOR:            BuildFn(stack, "MENUEDITOR", cparams); break;
                        case CommandEquivalent.MERGESTYLES:            BuildFn(stack, "MERGESTYLES", cparams); break;
                        case CommandEquivalent.MESSAGE:                BuildFn(stack, "MESSAGE", cparams); break;
                        case CommandEquivalent.MOVE:                BuildFn(stack, "MOVE", cparams); break;
                        case CommandEquivalent.MOVETOOL:            BuildFn(stack, "MOVETOOL", cparams); break;
                        case CommandEquivalent.NEW:                    BuildFn(stack, "NEW", cparams); break;
                        case CommandEquivalent.NEWWINDOW:            BuildFn(stack, "NEWWINDOW", cparams); break;
                        case CommandEquivalent.NOTE:                BuildFn(stack, "NOTE", cparams); break;
                        case CommandEquivalent.OBJECTPROPERTIES:    BuildFn(stack, "OBJECTPROPERTIES", cparams); break;
                        case CommandEquivalent.OBJECTPROTECTION:    BuildFn(stack, "OBJECTPROTECTION", cparams); break;
                        case CommandEquivalent.ONDATA:                BuildFn(stack, "ONDATA", cparams); break;
                        case CommandEquivalent.ONDOUBLECLICK:        BuildFn(stack, "ONDOUBLECLICK", cparams); break;
                        case CommandEquivalent.ONENTRY:                BuildFn(stack, "ONENTRY", cparams); break;
                        case CommandEquivalent.ONKEY:                BuildFn(stack, "ONKEY", cparams); break;
                        case CommandEquivalent.ONRECALC:            BuildFn(stack, "ONRECALC", cparams); break;
                        case CommandEquivalent.ONSHEET:                BuildFn(stack, "ONSHEET", cparams); break;
                        case CommandEquivalent.ONTIME:                BuildFn(stack, "ONTIME", cparams); break;
                        case CommandEquivalent.ONWINDOW:            BuildFn(stack, "ONWINDOW ", cparams); break;
                        case CommandEquivalent.OPEN:                BuildFn(stack, "OPEN", cparams); break;
                        case CommandEquivalent.OPENLINKS:            BuildFn(stack, "OPENLINKS", cparams); break;
                        case CommandEquivalent.OPENMAIL:            BuildFn(stack, "OPENMAIL", cparams); break;
                        case CommandEquivalent.OPENTEXT:            BuildFn(stack, "OPENTEXT", cparams); break;
                        case CommandEquivalent.OPTIONSCALCULATION:    BuildFn(stack, "OPTIONSCALCULATION", cparams); break;
                        case CommandEquivalent.OPTIONSCHART:        BuildFn(stack, "OPTIONSCHART", cparams); break;
                        case CommandEquivalent.OPTIONSEDIT:            BuildFn(stack, "OPTIONSEDIT", cparams); break;
                        case CommandEquivalent.OPTIONSGENERAL:        BuildFn(stack, "OPTIONSGENERAL", cparams); break;
                        case CommandEquivalent.OPTIONSLISTSADD:        BuildFn(stack, "OPTIONSLISTSADD", cparams); break;
                        case CommandEquivalent.OPTIONSLISTSDELETE:    BuildFn(stack, "OPTIONSLISTSDELETE", cparams); break;
                        case CommandEquivalent.OPTIONSTRANSITION:    BuildFn(stack, "OPTIONSTRANSITION", cparams); break;
                        case CommandEquivalent.OPTIONSVIEW:            BuildFn(stack, "OPTIONSVIEW", cparams); break;
                        case CommandEquivalent.OUTLINE:                BuildFn(stack, "OUTLINE", cparams); break;
                        case CommandEquivalent.OVERLAY:                BuildFn(stack, "OVERLAY", cparams); break;
                        case CommandEquivalent.OVERLAYCHARTTYPE:    BuildFn(stack, "OVERLAYCHARTTYPE", cparams); break;
                        case CommandEquivalent.PAGESETUP:            BuildFn(stack, "PAGESETUP", cparams); break;
                        case CommandEquivalent.PARSE:                BuildFn(stack, "PARSE", cparams); break;
                        case CommandEquivalent.PASTE:                BuildFn(stack, "PASTE", cparams); break;
                        case CommandEquivalent.PASTELINK:            BuildFn(stack, "PASTELINK", cparams); break;
                        case CommandEquivalent.PASTEPICTURE:        BuildFn(stack, "PASTEPICTURE", cparams); break;
                        case CommandEquivalent.PASTEPICTURELINK:    BuildFn(stack, "PASTEPICTURELINK", cparams); break;
                        case CommandEquivalent.PASTESPECIAL:        BuildFn(stack, "PASTESPECIAL", cparams); break;
                        case CommandEquivalent.PASTETOOL:            BuildFn(stack, "PASTETOOL", cparams); break;
                        case CommandEquivalent.PATTERNS:            BuildFn(stack, "PATTERNS", cparams); break;
                        case CommandEquivalent.PIVOTADDFIELDS:        BuildFn(stack, "PIVOTADDFIELDS", cparams); break;
                        case CommandEquivalent.PIVOTFIELD:            BuildFn(stack, "PIVOTFIELD", cparams); break;
                        case CommandEquivalent.PIVOTFIELDGROUP:        BuildFn(stack, "PIVOTFIELDGROUP", cparams); break;
                        case CommandEquivalent.PIVOTFIELDPROPERTIES:BuildFn(stack, "PIVOTFIELDPROPERTIES", cparams); break;
                        case CommandEquivalent.PIVOTFIELDUNGROUP:    BuildFn(stack, "PIVOTFIELDUNGROUP", cparams); break;
                        case CommandEquivalent.PIVOTITEM:            BuildFn(stack, "PIVOTITEM", cparams); break;
                        case CommandEquivalent.PIVOTITEMPROPERTIES:    BuildFn(stack, "PIVOTITEMPROPERTIES", cparams); break;
                        case CommandEquivalent.PIVOTREFRESH:        BuildFn(stack, "PIVOTREFRESH", cparams); break;
                        case CommandEquivalent.PIVOTSHOWPAGES:        BuildFn(stack, "PIVOTSHOWPAGES", cparams); break;
                        case CommandEquivalent.PIVOTTABLEWIZARD:    BuildFn(stack, "PIVOTTABLEWIZARD", cparams); break;
                        case CommandEquivalent.PLACEMENT:            BuildFn(stack, "PLACEMENT", cparams); break;
                        case CommandEquivalent.PRECISION:            BuildFn(stack, "PRECISION", cparams); break;
                        case CommandEquivalent.PREFERRED:            BuildFn(stack, "PREFERRED", cparams); break;
                        case CommandEquivalent.PRINT:                BuildFn(stack, "PRINT", cparams); break;
                        case CommandEquivalent.PRINTERSETUP:        BuildFn(stack, "PRINTERSETUP", cparams); break;
                        case CommandEquivalent.PRINTPREVIEW:        BuildFn(stack, "PRINTPREVIEW", cparams); break;
                        case CommandEquivalent.PROMOTE:                BuildFn(stack, "PROMOTE", cparams); break;
                        case CommandEquivalent.PROTECTDOCUMENT:        BuildFn(stack, "PROTECTDOCUMENT", cparams); break;
                        case CommandEquivalent.PUSHBUTTONPROPERTIES:BuildFn(stack, "PUSHBUTTONPROPERTIES", cparams); break;
                        case CommandEquivalent.QUIT:                BuildFn(stack, "QUIT", cparams); break;
                        case CommandEquivalent.REMOVELISTITEM:        BuildFn(stack, "REMOVELISTITEM", cparams); break;
                        case CommandEquivalent.REMOVEPAGEBREAK:        BuildFn(stack, "REMOVEPAGEBREAK", cparams); break;
                        case CommandEquivalent.RENAMEOBJECT:        BuildFn(stack, "RENAMEOBJECT", cparams); break;
                        case CommandEquivalent.REPLACEFONT:            BuildFn(stack, "REPLACEFONT", cparams); break;
                        case CommandEquivalent.RESETTOOL:            BuildFn(stack, "RESETTOOL", cparams); break;
                        case CommandEquivalent.RESUME:                BuildFn(stack, "RESUME", cparams); break;
                        case CommandEquivalent.ROUTEDOCUMENT:        BuildFn(stack, "ROUTEDOCUMENT", cparams); break;
                        case CommandEquivalent.ROUTINGSLIP:            BuildFn(stack, "ROUTINGSLIP", cparams); break;
                        case CommandEquivalent.ROWHEIGHT:            BuildFn(stack, "ROWHEIGHT", cparams); break;
                        case CommandEquivalent.RUN:                    BuildFn(stack, "RUN", cparams); break;
                        case CommandEquivalent.SAVE:                BuildFn(stack, "SAVE", cparams); break;
                        case CommandEquivalent.SAVEAS:                BuildFn(stack, "SAVEAS", cparams); break;
                        case CommandEquivalent.SAVECOPYAS:            BuildFn(stack, "SAVECOPYAS", cparams); break;
                        case CommandEquivalent.SAVENEWOBJECT:        BuildFn(stack, "SAVENEWOBJECT", cparams); break;
                        case CommandEquivalent.SAVEWORKBOOK:        BuildFn(stack, "SAVEWORKBOOK", cparams); break;
                        case CommandEquivalent.SAVEWORKSPACE:        BuildFn(stack, "SAVEWORKSPACE", cparams); break;
                        case CommandEquivalent.SCALE:                BuildFn(stack, "SCALE", cparams); break;
                        case CommandEquivalent.SCENARIOADD:            BuildFn(stack, "SCENARIOADD", cparams); break;
                        case CommandEquivalent.SCENARIOCELLS:        BuildFn(stack, "SCENARIOCELLS", cparams); break;
                        case CommandEquivalent.SCENARIODELETE:        BuildFn(stack, "SCENARIODELETE", cparams); break;
                        case CommandEquivalent.SCENARIOEDIT:        BuildFn(stack, "SCENARIOEDIT", cparams); break;
                        case CommandEquivalent.SCENARIOMERGE:        BuildFn(stack, "SCENARIOMERGE", cparams); break;
                        case CommandEquivalent.SCENARIOSHOW:        BuildFn(stack, "SCENARIOSHOW", cparams); break;
                        case CommandEquivalent.SCENARIOSHOWNEXT:    BuildFn(stack, "SCENARIOSHOWNEXT", cparams); break;
                        case CommandEquivalent.SCENARIOSUMMARY:        BuildFn(stack, "SCENARIOSUMMARY", cparams); break;
                        case CommandEquivalent.SCROLLBARPROPERTIES:    BuildFn(stack, "SCROLLBARPROPERTIES", cparams); break;
                        case CommandEquivalent.SELECT:                BuildFn(stack, "SELECT", cparams); break;
                        case CommandEquivalent.SELECTALL:            BuildFn(stack, "SELECTALL", cparams); break;
                        case CommandEquivalent.SELECTCHART:            BuildFn(stack, "SELECTCHART", cparams); break;
                        case CommandEquivalent.SELECTEND:            BuildFn(stack, "SELECTEND", cparams); break;
                        case CommandEquivalent.SELECTLASTCELL:        BuildFn(stack, "SELECTLASTCELL", cparams); break;
                        case CommandEquivalent.SELECTLISTITEM:        BuildFn(stack, "SELECTLISTITEM", cparams); break;
                        case CommandEquivalent.SELECTPLOTAREA:        BuildFn(stack, "SELECTPLOTAREA", cparams); break;
                        case CommandEquivalent.SELECTSPECIAL:        BuildFn(stack, "SELECTSPECIAL", cparams); break;
                        case CommandEquivalent.SENDKEYS:            BuildFn(stack, "SENDKEYS", cparams); break;
                        case CommandEquivalent.SENDMAIL:            BuildFn(stack, "SENDMAIL", cparams); break;
                        case CommandEquivalent.SENDTOBACK:            BuildFn(stack, "SENDTOBACK", cparams); break;
                        case CommandEquivalent.SERIESAXES:            BuildFn(stack, "SERIESAXES", cparams); break;
                        case CommandEquivalent.SERIESORDER:            BuildFn(stack, "SERIESORDER", cparams); break;
                        case CommandEquivalent.SERIESX:                BuildFn(stack, "SERIESX", cparams); break;
                        case CommandEquivalent.SERIESY:                BuildFn(stack, "SERIESY", cparams); break;
                        case CommandEquivalent.SETCONTROLVALUE:        BuildFn(stack, "SETCONTROLVALUE", cparams); break;
                        case CommandEquivalent.SETCRITERIA:            BuildFn(stack, "SETCRITERIA", cparams); break;
                        case CommandEquivalent.SETDATABASE:            BuildFn(stack, "SETDATABASE", cparams); break;
                        case CommandEquivalent.SETDIALOGDEFAULT:    BuildFn(stack, "SETDIALOGDEFAULT", cparams); break;
                        case CommandEquivalent.SETDIALOGFOCUS:        BuildFn(stack, "SETDIALOGFOCUS", cparams); break;
                        case CommandEquivalent.SETEXTRACT:            BuildFn(stack, "SETEXTRACT", cparams); break;
                        case CommandEquivalent.SETLISTITEM:            BuildFn(stack, "SETLISTITEM", cparams); break;
                        case CommandEquivalent.SETPAGEBREAK:        BuildFn(stack, "SETPAGEBREAK", cparams); break;
                        case CommandEquivalent.SETPREFERRED:        BuildFn(stack, "SETPREFERRED", cparams); break;
                        case CommandEquivalent.SETPRINTAREA:        BuildFn(stack, "SETPRINTAREA", cparams); break;
                        case CommandEquivalent.SETPRINTTITLES:        BuildFn(stack, "SETPRINTTITLES", cparams); break;
                        case CommandEquivalent.SETUPDATESTATUS:        BuildFn(stack, "SETUPDATESTATUS", cparams); break;
                        case CommandEquivalent.SHARE:                BuildFn(stack, "SHARE", cparams); break;
                        case CommandEquivalent.SHARENAME:            BuildFn(stack, "SHARENAME", cparams); break;
                        case CommandEquivalent.SHORTMENUS:            BuildFn(stack, "SHORTMENUS", cparams); break;
                        case CommandEquivalent.SHOWACTIVECELL:        BuildFn(stack, "SHOWACTIVECELL", cparams); break;
                        case CommandEquivalent.SHOWCLIPBOARD:        BuildFn(stack, "SHOWCLIPBOARD", cparams); break;
                        case CommandEquivalent.SHOWDETAIL:            BuildFn(stack, "SHOWDETAIL", cparams); break;
                        case CommandEquivalent.SHOWDIALOG:            BuildFn(stack, "SHOWDIALOG", cparams); break;
                        case CommandEquivalent.SHOWINFO:            BuildFn(stack, "SHOWINFO", cparams); break;
                        case CommandEquivalent.SHOWLEVELS:            BuildFn(stack, "SHOWLEVELS", cparams); break;
                        case CommandEquivalent.SHOWTOOLBAR:            BuildFn(stack, "SHOWTOOLBAR", cparams); break;
                        case CommandEquivalent.SIZE:                BuildFn(stack, "SIZE", cparams); break;
                        case CommandEquivalent.SORT:                BuildFn(stack, "SORT", cparams); break;
                        case CommandEquivalent.SORTSPECIAL:            BuildFn(stack, "SORTSPECIAL", cparams); break;
                        case CommandEquivalent.SOUNDNOTE:            BuildFn(stack, "SOUNDNOTE", cparams); break;
                        case CommandEquivalent.SOUNDPLAY:            BuildFn(stack, "SOUNDPLAY", cparams); break;
                        case CommandEquivalent.SPELLING:            BuildFn(stack, "SPELLING", cparams); break;
                        case CommandEquivalent.SPLIT:                BuildFn(stack, "SPLIT", cparams); break;
                        case CommandEquivalent.STANDARDFONT:        BuildFn(stack, "STANDARDFONT", cparams); break;
                        case CommandEquivalent.STANDARDWIDTH:        BuildFn(stack, "STANDARDWIDTH", cparams); break;
                        case CommandEquivalent.START:                BuildFn(stack, "START", cparams); break;
                        case CommandEquivalent.STYLE:                BuildFn(stack, "STYLE", cparams); break;
                        case CommandEquivalent.SUBSCRIBETO:            BuildFn(stack, "SUBSCRIBETO", cparams); break;
                        case CommandEquivalent.SUBTOTALCREATE:        BuildFn(stack, "SUBTOTALCREATE", cparams); break;
                        case CommandEquivalent.SUBTOTALREMOVE:        BuildFn(stack, "SUBTOTALREMOVE", cparams); break;
                        case CommandEquivalent.SUMMARYINFO:            BuildFn(stack, "SUMMARYINFO", cparams); break;
                        case CommandEquivalent.TABLE:                BuildFn(stack, "TABLE", cparams); break;
                        case CommandEquivalent.TABORDER:            BuildFn(stack, "TABORDER", cparams); break;
                        case CommandEquivalent.TEXTTOCOLUMNS:        BuildFn(stack, "TEXTTOCOLUMNS", cparams); break;
                        case CommandEquivalent.TRACERCLEAR:            BuildFn(stack, "TRACERCLEAR", cparams); break;
                        case CommandEquivalent.TRACERDISPLAY:        BuildFn(stack, "TRACERDISPLAY", cparams); break;
                        case CommandEquivalent.TRACERERROR:            BuildFn(stack, "TRACERERROR", cparams); break;
                        case CommandEquivalent.TRACERNAVIGATE:        BuildFn(stack, "TRACERNAVIGATE", cparams); break;
                        case CommandEquivalent.UNDO:                BuildFn(stack, "UNDO", cparams); break;
                        case CommandEquivalent.UNGROUP:                BuildFn(stack, "UNGROUP", cparams); break;
                        case CommandEquivalent.UNGROUPSHEETS:        BuildFn(stack, "UNGROUPSHEETS", cparams); break;
                        case CommandEquivalent.UNHIDE:                BuildFn(stack, "UNHIDE", cparams); break;
                        case CommandEquivalent.UNLOCKEDNEXT:        BuildFn(stack, "UNLOCKEDNEXT", cparams); break;
                        case CommandEquivalent.UNLOCKEDPREV:        BuildFn(stack, "UNLOCKEDPREV", cparams); break;
                        case CommandEquivalent.UPDATELINK:            BuildFn(stack, "UPDATELINK", cparams); break;
                        case CommandEquivalent.VBAADDWATCH:            BuildFn(stack, "VBAADDWATCH", cparams); break;
                        case CommandEquivalent.VBACLEARBREAKPOINTS:    BuildFn(stack, "VBACLEARBREAKPOINTS", cparams); break;
                        case CommandEquivalent.VBADEBUGWINDOW:        BuildFn(stack, "VBADEBUGWINDOW", cparams); break;
                        case CommandEquivalent.VBAEDITWATCH:        BuildFn(stack, "VBAEDITWATCH", cparams); break;
                        case CommandEquivalent.VBAEND:                BuildFn(stack, "VBAEND", cparams); break;
                        case CommandEquivalent.VBAINSERTFILE:        BuildFn(stack, "VBAINSERTFILE", cparams); break;
                        case CommandEquivalent.VBAINSTANTWATCH:        BuildFn(stack, "VBAINSTANTWATCH", cparams); break;
                        case CommandEquivalent.VBAMAKEADDIN:        BuildFn(stack, "VBAMAKEADDIN", cparams); break;
                        case CommandEquivalent.VBAOBJECTBROWSER:    BuildFn(stack, "VBAOBJECTBROWSER", cparams); break;
                        case CommandEquivalent.VBAPROCEDUREDEFINITION:BuildFn(stack, "VBAPROCEDUREDEFINITION", cparams); break;
                        case CommandEquivalent.VBAREFERENCES:        BuildFn(stack, "VBAREFERENCES", cparams); break;
                        case CommandEquivalent.VBARESET:            BuildFn(stack, "VBARESET", cparams); break;
                        case CommandEquivalent.VBASTEPINTO:            BuildFn(stack, "VBASTEPINTO", cparams); break;
                        case CommandEquivalent.VBASTEPOVER:            BuildFn(stack, "VBASTEPOVER", cparams); break;
                        case CommandEquivalent.VBATOGGLEBREAKPOINT:    BuildFn(stack, "VBATOGGLEBREAKPOINT", cparams); break;
                        case CommandEquivalent.VIEW3D:                BuildFn(stack, "VIEW3D", cparams); break;
                        case CommandEquivalent.VLINE:                BuildFn(stack, "VLINE", cparams); break;
                        case CommandEquivalent.VPAGE:                BuildFn(stack, "VPAGE", cparams); break;
                        case CommandEquivalent.VSCROLL:                BuildFn(stack, "VSCROLL", cparams); break;
                        case CommandEquivalent.WAIT:                BuildFn(stack, "WAIT", cparams); break;
                        case CommandEquivalent.WINDOWMAXIMIZE:        BuildFn(stack, "WINDOWMAXIMIZE", cparams); break;
                        case CommandEquivalent.WINDOWMINIMIZE:        BuildFn(stack, "WINDOWMINIMIZE", cparams); break;
                        case CommandEquivalent.WINDOWMOVE:            BuildFn(stack, "WINDOWMOVE", cparams); break;
                        case CommandEquivalent.WINDOWRESTORE:        BuildFn(stack, "WINDOWRESTORE", cparams); break;
                        case CommandEquivalent.WINDOWSIZE:            BuildFn(stack, "WINDOWSIZE", cparams); break;
                        case CommandEquivalent.WORKBOOKACTIVATE:    BuildFn(stack, "WORKBOOKACTIVATE", cparams); break;
                        case CommandEquivalent.WORKBOOKADD:            BuildFn(stack, "WORKBOOKADD", cparams); break;
                        case CommandEquivalent.WORKBOOKCOPY:        BuildFn(stack, "WORKBOOKCOPY", cparams); break;
                        case CommandEquivalent.WORKBOOKDELETE:        BuildFn(stack, "WORKBOOKDELETE", cparams); break;
                        case CommandEquivalent.WORKBOOKHIDE:        BuildFn(stack, "WORKBOOKHIDE", cparams); break;
                        case CommandEquivalent.WORKBOOKINSERT:        BuildFn(stack, "WORKBOOKINSERT", cparams); break;
                        case CommandEquivalent.WORKBOOKMOVE:        BuildFn(stack, "WORKBOOKMOVE", cparams); break;
                        case CommandEquivalent.WORKBOOKNAME:        BuildFn(stack, "WORKBOOKNAME", cparams); break;
                        case CommandEquivalent.WORKBOOKNEW:            BuildFn(stack, "WORKBOOKNEW", cparams); break;
                        case CommandEquivalent.WORKBOOKNEXT:        BuildFn(stack, "WORKBOOKNEXT", cparams); break;
                        case CommandEquivalent.WORKBOOKOPTIONS:        BuildFn(stack, "WORKBOOKOPTIONS", cparams); break;
                        case CommandEquivalent.WORKBOOKPREV:        BuildFn(stack, "WORKBOOKPREV", cparams); break;
                        case CommandEquivalent.WORKBOOKPROTECT:        BuildFn(stack, "WORKBOOKPROTECT", cparams); break;
                        case CommandEquivalent.WORKBOOKSCROLL:        BuildFn(stack, "WORKBOOKSCROLL", cparams); break;
                        case CommandEquivalent.WORKBOOKSELECT:        BuildFn(stack, "WORKBOOKSELECT", cparams); break;
                        case CommandEquivalent.WORKBOOKTABSPLIT:        BuildFn(stack, "WORKBOOKTABSPLIT", cparams); break;
                        case CommandEquivalent.WORKBOOKUNHIDE:        BuildFn(stack, "WORKBOOKUNHIDE", cparams); break;
                        case CommandEquivalent.WORKGROUP:            BuildFn(stack, "WORKGROUP", cparams); break;
                        case CommandEquivalent.WORKSPACE:            BuildFn(stack, "WORKSPACE", cparams); break;
                        case CommandEquivalent.ZOOM:                    BuildFn(stack, "ZOOM", cparams); break;
                    }
                } 
                else if (tab != 255) 
                {
                    // Built-in functions that take a variable number of arguments. Each case
                    // passes cparams, the count read from the token, so a call takes exactly as
                    // many entries as the formula wrote.
                    switch ((Xlf)tab) 
                    {
                        // Example: SUM(a, b, c) arrives as the three operands followed by the
                        // token with count 3, and the three entries become the call's arguments.
                        case Xlf.Count: SetFunction(stack, new FarPoint.CalcEngine.CountFunctionInfo(), cparams); break;
                        case Xlf.If: SetFunction(stack, new FarPoint.CalcEngine.IfFunctionInfo(), cparams); break;
                        case Xlf.Sum: SetFunction(stack, new FarPoint.CalcEngine.SumFunctionInfo(), cparams); break;
                        case Xlf.Average: SetFunction(stack, new FarPoint.CalcEngine.AverageFunctionInfo(), cparams); break;
                        case Xlf.Min: SetFunction(stack, new FarPoint.CalcEngine.MinFunctionInfo(), cparams); break;
                        case Xlf.Max: SetFunction(stack, new FarPoint.CalcEngine.MaxFunctionInfo(), cparams); break;
                        // ROW and COLUMN go through BuildFn, which matches the names to engine
                        // infos; MATCH and SEARCH also go by name but have no match there, so they
                        // stay name-only calls.
                        case Xlf.Row: BuildFn(stack, "ROW", cparams); break;
                        case Xlf.Column: BuildFn(stack, "COLUMN", cparams); break;
                        case Xlf.Npv: SetFunction(stack, new FarPoint.CalcEngine.NpvFunctionInfo(), cparams); break;
                        case Xlf.Stdev: SetFunction(stack, new FarPoint.CalcEngine.StDevFunctionInfo(), cparams); break;
                        case Xlf.Dollar: SetFunction(stack, new FarPoint.CalcEngine.DollarFunctionInfo(), cparams); break;
                        case Xlf.Fixed: SetFunction(stack, new FarPoint.CalcEngine.FixedFunctionInfo(), cparams); break;
                        case Xlf.Lookup: SetFunction(stack, new FarPoint.CalcEngine.LookupFunctionInfo(), cparams); break;
                        case Xlf.Index: SetFunction(stack, new FarPoint.CalcEngine.IndexFunctionInfo(), cparams); break;
                        case Xlf.And: SetFunction(stack, new FarPoint.CalcEngine.AndFunctionInfo(), cparams); break;
                        case Xlf.Or: SetFunction(stack, new FarPoint.CalcEngine.OrFunctionInfo(), cparams); break;
                        case Xlf.Var: SetFunction(stack, new FarPoint.CalcEngine.VarFunctionInfo(), cparams); break;
                        case Xlf.Linest: SetFunction(stack, new FarPoint.CalcEngine.LinEstFunctionInfo(), cparams); break;
                        case Xlf.Trend: SetFunction(stack, new FarPoint.CalcEngine.TrendFunctionInfo(), cparams); break;
                        case Xlf.Logest: SetFunction(stack, new FarPoint.CalcEngine.LogEstFunctionInfo(), cparams); break;
                        case Xlf.Growth: SetFunction(stack, new FarPoint.CalcEngine.GrowthFunctionInfo(), cparams); break;
                        case Xlf.Pv: SetFunction(stack, new FarPoint.CalcEngine.PvFunctionInfo(), cparams); break;
                        case Xlf.Fv: SetFunction(stack, new FarPoint.CalcEngine.FvFunctionInfo(), cparams); break;
                        case Xlf.Nper: SetFunction(stack, new FarPoint.CalcEngine.NPerFunctionInfo(), cparams); break;
                        case Xlf.Pmt: SetFunction(stack, new FarPoint.CalcEngine.PmtFunctionInfo(), cparams); break;
                        case Xlf.Rate: SetFunction(stack, new FarPoint.CalcEngine.RateFunctionInfo(), cparams); break;
                        case Xlf.Irr: SetFunction(stack, new FarPoint.CalcEngine.IrrFunctionInfo(), cparams); break;
                        case Xlf.Match: BuildFn(stack, "MATCH", cparams); break;
                        case Xlf.Weekday: SetFunction(stack, new FarPoint.CalcEngine.WeekdayFunctionInfo(), cparams); break;
                        case Xlf.Offset: SetFunction(stack, new FarPoint.CalcEngine.OffsetFunctionInfo(), cparams); break;
                        case Xlf.Search: BuildFn(stack, "SEARCH", cparams); break;
                        case Xlf.Choose: SetFunction(stack, new FarPoint.CalcEngine.ChooseFunctionInfo(), cparams); break;
                        case Xlf.Hlookup: SetFunction(stack, new FarPoint.CalcEngine.HLookupFunctionInfo(), cparams); break;
                        case Xlf.Vlookup: SetFunction(stack, new FarPoint.CalcEngine.VLookupFunctionInfo(), cparams); break;
                        case Xlf.Log: SetFunction(stack, new FarPoint.CalcEngine.LogFunctionInfo(), cparams); break;
                        case Xlf.Left: SetFunction(stack, new FarPoint.CalcEngine.LeftFunctionInfo(), cparams); break;
                        case Xlf.Right: SetFunction(stack, new FarPoint.CalcEngine.RightFunctionInfo(), cparams); break;
                        case Xlf.Substitute: SetFunction(stack, new FarPoint.CalcEngine.SubstituteFunctionInfo(), cparams); break;
                        case Xlf.Find: SetFunction(stack, new FarPoint.CalcEngine.FindFunctionInfo(), cparams); break;
                        case Xlf.Ddb: SetFunction(stack, new FarPoint.CalcEngine.DdbFunctionInfo(), cparams); break;
                        case Xlf.Ipmt: SetFunction(stack, new FarPoint.CalcEngine.IpmtFunctionInfo(), cparams); break;
                        case Xlf.Ppmt: SetFunction(stack, new FarPoint.CalcEngine.PpmtFunctionInfo(), cparams); break;
                        case Xlf.Counta: SetFunction(stack, new FarPoint.CalcEngine.CountAFunctionInfo(), cparams); break;
                        case Xlf.Product: SetFunction(stack, new FarPoint.CalcEngine.ProductFunctionInfo(), cparams); break;
                        case Xlf.Stdevp: SetFunction(stack, new FarPoint.CalcEngine.StDevPFunctionInfo(), cparams); break;
                        case Xlf.Varp: SetFunction(stack, new FarPoint.CalcEngine.VarPFunctionInfo(), cparams); break;
                        case Xlf.Trunc: SetFunction(stack, new FarPoint.CalcEngine.TruncFunctionInfo(), cparams); break;
                        case Xlf.Rank: SetFunction(stack, new FarPoint.CalcEngine.RankFunctionInfo(), cparams); break;
                        case Xlf.Address: SetFunction(stack, new FarPoint.CalcEngine.AddressFunctionInfo(), cparams); break;
                        case Xlf.Days360: SetFunction(stack, new FarPoint.CalcEngine.Days360FunctionInfo(), cparams); break;
                        case Xlf.Vdb: SetFunction(stack, new FarPoint.CalcEngine.VdbFunctionInfo(), cparams); break;
                        case Xlf.Median: SetFunction(stack, new FarPoint.CalcEngine.MedianFunctionInfo(), cparams); break;
                        case Xlf.Sumproduct: SetFunction(stack, new FarPoint.CalcEngine.SumProductFunctionInfo(), cparams); break;
                        case Xlf.Db: SetFunction(stack, new FarPoint.CalcEngine.DbFunctionInfo(), cparams); break;
                        case Xlf.Avedev: SetFunction(stack, new FarPoint.CalcEngine.AveDevFunctionInfo(), cparams); break;
                        case Xlf.Betadist: SetFunction(stack, new FarPoint.CalcEngine.BetaDistFunctionInfo(), cparams); break;
                        case Xlf.Betainv: SetFunction(stack, new FarPoint.CalcEngine.BetaInvFunctionInfo(), cparams); break;
                        case Xlf.Subtotal: SetFunction(stack, new FarPoint.CalcEngine.SubtotalFunctionInfo(), cparams); break;
                        case Xlf.Sumif: SetFunction(stack, new FarPoint.CalcEngine.SumIfFunctionInfo(), cparams); break;
                        case Xlf.Concatenate: SetFunction(stack, new FarPoint.CalcEngine.ConcatenateFunctionInfo(), cparams); break;
                        case Xlf.Roman: SetFunction(stack, new FarPoint.CalcEngine.RomanFunctionInfo(), cparams); break;
                        case Xlf.Geomean: SetFunction(stack, new FarPoint.CalcEngine.GeoMeanFunctionInfo(), cparams); break;
                        case Xlf.Devsq: SetFunction(stack, new FarPoint.CalcEngine.DevSqFunctionInfo(), cparams); break;
                        case Xlf.Harmean: SetFunction(stack, new FarPoint.CalcEngine.HarMeanFunctionInfo(), cparams); break;
                        case Xlf.Sumsq: SetFunction(stack, new FarPoint.CalcEngine.SumSqFunctionInfo(), cparams); break;
                        case Xlf.Kurt: SetFunction(stack, new FarPoint.CalcEngine.KurtFunctionInfo(), cparams); break;
                        case Xlf.Skew: SetFunction(stack, new FarPoint.CalcEngine.SkewFunctionInfo(), cparams); break;
                        case Xlf.Mode: SetFunction(stack, new FarPoint.CalcEngine.ModeFunctionInfo(), cparams); break;
                        case Xlf.AverageA: SetFunction(stack, new FarPoint.CalcEngine.AverageAFunctionInfo(), cparams); break;
                        case Xlf.MaxA: SetFunction(stack, new FarPoint.CalcEngine.MaxAFunctionInfo(), cparams); break;
                        case Xlf.MinA: SetFunction(stack, new FarPoint.CalcEngine.MinAFunctionInfo(), cparams); break;
                        case Xlf.StDevPA: SetFunction(stack, new FarPoint.CalcEngine.StDevPAFunctionInfo(), cparams); break;
                        case Xlf.VarPA: SetFunction(stack, new FarPoint.CalcEngine.VarPAFunctionInfo(), cparams); break;
                        case Xlf.StDevA: SetFunction(stack, new FarPoint.CalcEngine.StDevAFunctionInfo(), cparams); break;
                        case Xlf.VarA: SetFunction(stack, new FarPoint.CalcEngine.VarAFunctionInfo(), cparams); break;
                        case Xlf.Ztest: SetFunction(stack, new FarPoint.CalcEngine.ZTestFunctionInfo(), cparams); break;
                        case Xlf.Percentrank: SetFunction(stack, new FarPoint.CalcEngine.PercentRankFunctionInfo(), cparams); break;
                        case Xlf.Prob: SetFunction(stack, new FarPoint.CalcEngine.ProbFunctionInfo(), cparams); break;
                        default: 
                            // An unknown index pushes #NAME? on top of its arguments, which are
                            // left below it, adds a warning and returns true, so parsing goes on.
                            stack.Add(new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name));
                            if (sheetName != null) error = AddWarningWithDetail(FarPoint.Excel.ExcelWarningCode.UnsupportedFunctionFound, "FuncVarV:Unsupported function found: " + tab.ToString(CultureInfo.InvariantCulture), sheetName);
                            else error = AddWarningAt(FarPoint.Excel.ExcelWarningCode.UnsupportedFunctionFound, "FuncVarV:Unsupported function found: " + tab.ToString(CultureInfo.InvariantCulture), currentIndex, originRow, columnOrigin);
                            break;
                    }
                } 
                else if (externalBookIndex != -1 && definedNameIndex != -1) 
                {
                    // Index 255 calls a function named by an earlier name token. After a NameX
                    // token both external indexes are set, and the call's first argument, at
                    // stack.Count - cparams, must be a name. Example: stack [n, a, b] with cparams
                    // 3 finds n at index 0.
                    if (stack[stack.Count - cparams] is FarPoint.CalcEngine.NameExpression) 
                    {
                        FarPoint.CalcEngine.NameExpression ne = (FarPoint.CalcEngine.NameExpression)stack[stack.Count - cparams];
                        // The name is removed first, and the remaining cparams - 1 entries become
                        // the call's arguments: [n, a, b] becomes [name(a, b)].
                        stack.RemoveAt(stack.Count - cparams);
                        BuildFn(stack, ne.Name, cparams - 1);
                    } 
                    else 
                    {
                        // A first argument that is not a name leaves the stack as it is, adds a
                        // warning and returns false, which makes Parse stop.
                        if (sheetName != null) error = AddWarningWithDetail(FarPoint.Excel.ExcelWarningCode.ExcelFuncNotFound, "Custom or External function not found", sheetName);
                        else error = AddWarningAt(FarPoint.Excel.ExcelWarningCode.ExcelFuncNotFound, "Custom or External function not found", currentIndex, originRow, columnOrigin);
                        return false;
                    }
                }
                else if ( customNameIndex != -1) 
                {
                    // After a Name token, customNameIndex picks the name text from customNames as
                    // in Parse, first element of a 1-based entry.
                    if (customNames != null && customNames.Count >= customNameIndex) 
                    {
                        object[] nameInfo = ((object[])(customNames[customNameIndex  - 1]));
                        // BuildFn takes the cparams - 1 entries above the name and pushes the
                        // call, so the name entry ends up just below it and is removed. Example:
                        // [n, a, b] with cparams 3 becomes [n, f] and then [f]. The guard skips
                        // the removal when fewer than two entries remain.
                        BuildFn(stack, (string)nameInfo[0], cparams - 1);
                        if (stack.Count >= 2)
                            stack.RemoveAt(stack.Count - 2);
                    } 
                    else 
                    {
                        if (sheetName != null) error = AddWarningWithDetail(FarPoint.Excel.ExcelWarningCode.ExcelFuncNotFound, "Custom or External function not found", sheetName);
                        else error = AddWarningAt(FarPoint.Excel.ExcelWarningCode.ExcelFuncNotFound, "Custom or External function not found", currentIndex, originRow, columnOrigin);
                        return false;
                    }
                } 
                else 
                {
                    // With no name index set, the call cannot be named: a warning is added and
                    // false makes Parse stop.
                    if (sheetName != null) error = AddWarningWithDetail(FarPoint.Excel.ExcelWarningCode.ExcelFuncNotFound, "Custom or External function not found", sheetName);
                    else error = AddWarningAt(FarPoint.Excel.ExcelWarningCode.ExcelFuncNotFound, "Custom or External function not found", currentIndex, originRow, columnOrigin);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces the top argCount entries with a call named after the function index. The enum's
        /// name is used, or the number itself when the index has no defined name, and the result is
        /// upper-cased.
        /// </summary>
        private void BuildUnsupportedFunction(ArrayList stack, Xlf fn, int argCount)
        {
            string name = fn.ToString();

            // TEXT always takes two arguments, whatever count the caller passes.
            if (fn == Xlf.Text)
            {
                argCount = 2;
            }

            Expression[] args = new Expression[argCount];
            // args[argCount - 1] receives the topmost stack entry, so the array is filled from the
            // last slot backwards. The stack must hold at least argCount entries.
            for (int i = 0; i < argCount; i++)
            {
                args[argCount - 1 - i] = (Expression)stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }

            // The name is upper-cased with the invariant culture, so the result does not depend on
            // the thread's culture.
            stack.Add(new FunctionExpression(name.ToUpper(CultureInfo.InvariantCulture), args));
        }
}
