/*
 * Turns a binary formula token stream, read from formulaReader, into a single expression tree.
 * Tokens arrive in postfix order: operand tokens push an expression onto the expList stack, and
 * operator tokens pop their operands and push the combined result. Some tokens carry a nested byte
 * block: a memory area, a choose branch or a shared formula. Each block is parsed by a child
 * FormulaParser2 that gets a copy of this parser's base offsets, names, sheet model, volatility
 * and sheet name, and the child's warnings are merged back into this parser. Parsing stops at the
 * end of the stream or when a failure sets isNameFound, and failures are reported through the ref
 * error parameter and the warning list.
 */
using System;
using System.Collections.Generic;
using System.IO;

using FarPoint.CalcEngine;

using System.Collections;

using FarPoint.Excel;

internal partial class FormulaParser2
{
    // recursive data loading-parsing-loading solution
    public Expression ParseFormula(ArrayList sheetNames,
                                ArrayList extNameSheets,
                                FormulaLoader formulaLoader,
                                ArrayList extSheets,
                                bool isCell,
                                ref CalcError error,
                                ref int index,
                                List<object> suspSheets)
    {
        // Raw token byte. It is kept apart from eptg because several cases switch on exact byte
        // values such as 0x24, 0x25 or 0x26, and the choose handling overwrites it with the byte
        // found after its jump table.
        byte optCode = 0;
        // Assigned only when the stream is used up, either at the position check or in the
        // EndOfStreamException handler. If the loop ends through isNameFound, the method returns
        // null unless a case returned earlier.
        Expression ret = null;
        // Operand stack: new expressions go on the end and operators take from the end. Only
        // element 0 is returned, so anything left above it when parsing ends is dropped.
        ArrayList expList = new ArrayList();
        double doubleData;
        UInt32 intData;
        bool isTrue;
        bool isNameFound = false;

        // workaround to get the loop to stop after it gets to the end of the stream
        long length = this.formulaReader.BaseStream.Length;

        // Enum view of optCode that the big switch dispatches on. The enum member names are used
        // as they stand; the trailing comments on each case say which token kind it handles.
        Palette eptg;

        // Every exit from the loop, including the early returns in the name cases, passes through
        // the finally block below, which clears expList.
        try
        {
            // isNameFound works as a general stop flag despite its name. It is set after an
            // unsupported token, a failed function parse, a bad choose table, or an error from a
            // nested parse.
            while (!isNameFound)
            {
                // Reaching the exact stream length means every token was consumed. Example:
                // integer 1, integer 2, then the add token builds the stack [1], then [1,2], then
                // [Add(1,2)], and ret becomes Add(1,2).
                if (this.formulaReader.BaseStream.Position == length)
                {
                    if (expList.Count > 0) ret = (Expression)expList[0];
                    break;
                }
                // If the stream ends partway through a token's payload, the EndOfStreamException
                // handler below still returns whatever sits at the bottom of the stack.
                optCode = this.formulaReader.ReadByte();
                eptg = (Palette)optCode;
                switch (eptg)
                {
                    #region " tInteger  "

                    case Palette.Color30:   //Integer constant token
                        // Read as an unsigned 16-bit value, so the constant is always in the range
                        // 0..65535. It is stored as a DoubleExpression like any other number.
                        intData = this.formulaReader.ReadUInt16();

                        DoubleExpression intExp = new DoubleExpression(intData);
                        expList.Add(intExp);
                        break;

                    #endregion " tInteger "

                    #region " tNum "

                    case Palette.Color31:   //Floating point constant token
                        // Eight bytes in IEEE 754 double format, read by BinaryReader.ReadDouble.
                        doubleData = this.formulaReader.ReadDouble();
                        DoubleExpression dblExp = new DoubleExpression(doubleData);

                        expList.Add(dblExp);
                        break;

                    #endregion " tNum "

                    #region " tBool "

                    case Palette.Color29:   //Boolean value token
                        // BinaryReader.ReadBoolean consumes one byte and returns true for any
                        // nonzero value.
                        isTrue = this.formulaReader.ReadBoolean();
                        BooleanExpression boolExp = new BooleanExpression(isTrue);

                        expList.Add(boolExp);
                        break;

                    #endregion " tBool "

                    #region " tMissArg "

                    case Palette.Color22:
                        // Pushes a placeholder so an omitted function argument still takes up one
                        // stack slot, which keeps the argument count that a later function token
                        // pops in line.
                        MissingArgumentExpression mae = new MissingArgumentExpression();
                        expList.Add(mae);
                        break;

                    #endregion " tMissArg "

                    #region " tStr "

                    case Palette.Color23:        //string constant Token
                        // Read from the main reader with 1 as the second argument. String cells
                        // inside array constants use the same helper on continueReader with 2.
                        StringExpression strExp = new StringExpression(this.ReadFlaggedString(this.formulaReader, 1));
                        expList.Add(strExp);
                        break;

                    #endregion " tStr "

                    #region " tErr "

                    case Palette.Color28:
                        // The error code is a single byte. A byte that matches none of the listed
                        // codes adds nothing to expList, so the stack is one element shorter than
                        // the token stream implies.
                        switch (this.formulaReader.ReadByte())
                        {
                            case (byte)0x0:
                                // '#NULL!'
                                expList.Add(new ErrorExpression(CalcError.Null));
                                break;
                            case (byte)0x7:
                                // '#DIV/0!'
                                expList.Add(new ErrorExpression(CalcError.DivideByZero));
                                break;
                            case (byte)0xF:
                                // '#VALUE!'
                                expList.Add(new ErrorExpression(CalcError.Value));
                                break;
                            case (byte)0x17:
                                // '#REF!'
                                expList.Add(new ErrorExpression(CalcError.Reference));
                                break;
                            case (byte)0x1D:
                                // '#NAME!'
                                expList.Add(new ErrorExpression(CalcError.Name));
                                break;
                            case (byte)0x24:
                                // '#NUM!'
                                expList.Add(new ErrorExpression(CalcError.Number));
                                break;
                            case (byte)0x2A:
                                // '#N/A!'
                                expList.Add(new ErrorExpression(CalcError.NotAvailable));
                                break;
                        }
                        break;

                    #endregion " tErr "

                    #region " tAdd "

                    case Palette.Color3:
                        // Binary operators pop the top two stack entries and push one combined
                        // node; see ApplyBinaryOperator for how the operands are ordered.
                        this.ApplyBinaryOperator(expList, new AddOperatorInfo());
                        break;

                    #endregion " tAdd "

                    #region " tSub "

                    case Palette.Color4:
                        // Order matters for non-commutative operators: the entry pushed first
                        // becomes the left operand, so for A-B the top entry B is subtracted from
                        // A below it.
                        this.ApplyBinaryOperator(expList, new SubtractOperatorInfo());
                        break;

                    #endregion " tSub "

                    #region " tMul "

                    case Palette.Color5:
                        this.ApplyBinaryOperator(expList, new MultiplyOperatorInfo());
                        break;

                    #endregion " tMul "

                    #region " tDiv "

                    case Palette.Color6:
                        this.ApplyBinaryOperator(expList, new DivideOperatorInfo());
                        break;

                    #endregion " tDiv "

                    #region " tPower "
                    case Palette.Color7:
                        this.ApplyBinaryOperator(expList, new ExponentOperatorInfo());
                        break;
                    #endregion " tPower "

                    #region " tParen "

                    case Palette.Color21:
                        // Wraps the top entry so that explicit grouping from the source formula
                        // survives as a node in the tree.
                        this.WrapInParentheses(expList);
                        break;

                    #endregion " tParen "

                    #region " tPercent "

                    case Palette.Color20:
                        // Percent, unary plus and negation each replace only the top stack entry.
                        this.ApplyUnaryOperator(expList, new PercentOperatorInfo());
                        break;

                    #endregion " tPercent "

                    #region " tRange "

                    case Palette.Color17:
                        // Unlike the other operators, this one checks that at least two entries
                        // exist and returns a #REF! error in place of the pair if they cannot be
                        // combined.
                        this.BuildMultiRange(expList);
                        break;

                    #endregion " tRange "

                    #region " tUplus "

                    case Palette.Color18:
                        this.ApplyUnaryOperator(expList, new PlusOperatorInfo());
                        break;

                    #endregion " tUplus "

                    #region " tUminus "

                    case Palette.Color19:
                        this.ApplyUnaryOperator(expList, new NegateOperatorInfo());
                        break;

                    #endregion " tUminus "

                    #region " tIsect "

                    case Palette.Color15:
                        // Intersection and union are applied to the top two entries like any
                        // arithmetic operator.
                        this.ApplyBinaryOperator(expList, new IntersectOperatorInfo());
                        break;

                    #endregion " tIsect "

                    #region " tUnion "

                    case Palette.Color16:
                        this.ApplyBinaryOperator(expList, new UnionOperatorInfo());
                        break;

                    #endregion " tUnion "

                    #region " tConcat "

                    case Palette.Color8:
                        // Concatenation and the comparison operators below all go through the same
                        // pop-two-push-one path.
                        this.ApplyBinaryOperator(expList, new ConcatenateOperatorInfo());
                        break;

                    #endregion " tConcat "

                    #region " tLt "

                    case Palette.Color9:
                        this.ApplyBinaryOperator(expList, new LessThanOperatorInfo());
                        break;

                    #endregion " tLt "

                    #region " tLe "

                    case Palette.Color10:
                        this.ApplyBinaryOperator(expList, new LessThanOrEqualOperatorInfo());
                        break;

                    #endregion " tLe "

                    #region " tEq "

                    case Palette.Color11:
                        this.ApplyBinaryOperator(expList, new EqualOperatorInfo());
                        break;

                    #endregion " tEq "

                    #region " tNe "

                    case Palette.Color14:
                        this.ApplyBinaryOperator(expList, new NotEqualOperatorInfo());
                        break;

                    #endregion " tNe "

                    #region " tGe "

                    case Palette.Color12:
                        this.ApplyBinaryOperator(expList, new GreaterThanOrEqualOperatorInfo());
                        break;

                    #endregion " tGe "

                    #region " tGt "

                    case Palette.Color13:
                        this.ApplyBinaryOperator(expList, new GreaterThanOperatorInfo());
                        break;

                    #endregion " tGt "

                    #region " tFunc "

                    case Palette.Color33:      //function token
                    case Palette.Color34:      //function token, variable argument count
                    case Palette.Color65:      //function token (value)
                    case Palette.Color66:      //function token, variable argument count (value)
                    case Palette.Color97:      //function token (array)
                    case Palette.Color98:      //function token, variable argument count (array)
                        // All six function token variants are handled by TryParseFunction, which
                        // may set error. A false result stops the loop, so the method returns
                        // null.
                        if (!this.TryParseFunction(expList, eptg, sheetNames, extNameSheets, ref error))
                            isNameFound = true;
                        break;

                    #endregion " tFunc "

                    #region " tMemArea "

                    // Memory-area tokens hold a nested sub-formula that is parsed by a child
                    // parser and pushed as one operand.
                    case Palette.Color38:
                    case Palette.Color41:
                    case Palette.Color70:
                    case Palette.Color73:
                    case Palette.Color102:

                        // Only the token bytes 0x26, 0x46 and 0x66 carry an extra 32-bit field.
                        // For those, matching data is also skipped on continueReader: a 16-bit
                        // count followed by 8 bytes per entry, so a count of 3 skips 24 bytes.
                        switch (optCode)
                        {
                            case 0x26:
                            case 0x46:
                            case 0x66:
                                int b = this.formulaReader.ReadInt32();
                                if (this.continueReader != null)
                                {
                                    int cnt = this.continueReader.ReadInt16();
                                    this.continueReader.ReadBytes(8 * cnt);
                                }
                                break;
                            default:
                                break;
                        }

                        // Length prefix of the nested block. A value of 7 reads the next 7 bytes
                        // as a separate formula stream.
                        UInt16 u16E = this.formulaReader.ReadUInt16();
                        byte[] data = this.formulaReader.ReadBytes(u16E);
                        MemoryStream ms = new MemoryStream(data);
                        BinaryReader ms2 = new BinaryReader(ms);

                        // The child gets a null continue reader but copies this parser's row and
                        // column bases and external-book flag, and its properties are set from
                        // this parser's state. This way references inside the block resolve the
                        // same way as those outside it.
                        FormulaParser2 area = new FormulaParser2(ms2, null, this.baseRow, this.baseColumn, this._baseColumn, this.isExternalBook);
                        CalcError argerr = null;
                        area.IsSharedFormula = this._hasSheetOffset;
                        area.ExternalNames = this.externalNames;
                        area.SheetModel = this.sheetModel;
                        area.IsVolatile = this.isVolatile;
                        area.sheetName = this.sheetName;
                        // The nested block is parsed with isCell false and its own error slot. Its
                        // warnings are added to this parser's list whatever the outcome.
                        Expression parseRet = area.ParseExpression(sheetNames, extNameSheets, formulaLoader, extSheets, false, ref argerr, suspSheets);
                        this.warnings.AddWarnings(area.Warnings);

                        // A result is pushed. A null result with an error passes that error up and
                        // stops the loop. A null result without an error pushes nothing.
                        if (parseRet != null)
                            expList.Add(parseRet);
                        else if (argerr != null)
                        {
                            error = argerr;
                            isNameFound = true;
                        }

                        // BinaryReader.Close also closes the MemoryStream under it.
                        ms2.Close();

                        break;

                    #endregion " tMemArea "

                    #region " tRef "

                    case Palette.Color36:     //Reference token
                    case Palette.Color44:     //Relative reference token
                    case Palette.Color68:     //Reference token (val)
                    case Palette.Color76:     //Relative reference token (val)
                    case Palette.Color100:    //Reference token (array)
                    case Palette.Color108:    //Relative reference token (array)
                        // The row is an unsigned 16-bit value. In the column word, bits 0-13 hold
                        // the column, bit 15 marks a relative row and bit 14 a relative column.
                        UInt16 cptgRow = this.formulaReader.ReadUInt16();
                        UInt16 cptgCellWord = this.formulaReader.ReadUInt16();
                        UInt16 u8CellByte;
                        u8CellByte = (UInt16)(cptgCellWord & 0x3FFF);

                        bool cptgIsRelRow = (cptgCellWord & 0x8000) == 0x8000;
                        bool cptgIsRelCol = (cptgCellWord & 0x4000) == 0x4000;

                        int cellPtgRow = cptgRow;
                        int cellPtgCell = u8CellByte;
                        // Any column above 255 after masking is stored as -1.
                        if (cellPtgCell > 255) { cellPtgCell = -1; }

                        // For cell formulas with a relative column, an 8-bit overflow is detected
                        // with byte arithmetic. Example: column 254 and _baseColumn 3 give next =
                        // (byte)257 = 1, which is less than 254, so the column becomes
                        // (short)0xFFFE, which is -2.
                        if (isCell)
                        {
                            if (cptgIsRelCol)
                            {
                                byte curr = (byte)cellPtgCell;
                                byte next = (byte)(curr + (byte)this._baseColumn);
                                if (next < curr)
                                {
                                    cellPtgCell = (short)((ushort)cellPtgCell | 0xFF00);
                                }
                            }
                        }

                        // For the token bytes 0x24, 0x44 and 0x64, relative parts become offsets:
                        // this.baseColumn is subtracted from the row and this._baseColumn from the
                        // column. Example: relative row 10 with baseColumn 4 gives 6.
                        switch (optCode)
                        {
                            case 0x24:
                            case 0x44:
                            case 0x64:
                                if (cptgIsRelRow) cellPtgRow -= (short)this.baseColumn;
                                if (cptgIsRelCol) cellPtgCell -= (short)this._baseColumn;
                                break;
                        }

                        // The volatile path works from the raw fields and overwrites the earlier
                        // adjustments. A column above 0x80 is read as negative (254 becomes -2),
                        // and a row above 0x8000 loses 0x10000 (0xFFFF becomes -1).
                        if (this.isVolatile)
                        {
                            if (u8CellByte > 0x80 & cptgIsRelCol)
                            {
                                cellPtgCell = u8CellByte - 0x100;
                            }

                            if (cptgRow > 0x8000 & cptgIsRelRow)
                            {
                                cellPtgRow = cptgRow - 0x10000;
                            }
                        }
                        else
                        {
                            // Otherwise a relative value wraps only if adding the base would pass
                            // the sheet limit. Example: column 250 with _baseColumn 10 gives 260,
                            // which is over 255, so the column becomes -6; row 65530 with base 10
                            // becomes -6 the same way.
                            if (cptgIsRelCol && cellPtgCell + this._baseColumn > 255)
                            {
                                cellPtgCell = (short)(cellPtgCell - 256);
                            }

                            if (cptgIsRelRow && cellPtgRow + this.baseColumn > 65535)
                            {
                                cellPtgRow -= 0x10000;
                            }
                        }

                        // The relative flags are passed on so the expression can tell offsets from
                        // absolute positions.
                        ReferenceExpression cellRef = new CellExpression(cellPtgRow, cellPtgCell, cptgIsRelRow, cptgIsRelCol);
                        expList.Add(cellRef);
                        break;

                    #endregion " tRef "

                    #region " tRef3d "

                    case Palette.Color58:      //3D reference token
                    case Palette.Color90:      //3D reference token (value)
                    case Palette.Color122:     //3D reference token (array)

                        // Signed 16-bit index into extSheets, followed by the row and a column
                        // word. Unlike the plain reference, only the low 8 bits of the column word
                        // are kept.
                        int cptgExtRefIdx = this.formulaReader.ReadInt16();
                        UInt16 cptgCell;
                        UInt16 cptgRow3d = this.formulaReader.ReadUInt16();
                        UInt16 u8CellByte3d;
                        cptgCell = this.formulaReader.ReadUInt16();
                        u8CellByte3d = (UInt16)(cptgCell & 0xFF);

                        bool cptgIsRelRow3d = (cptgCell & 0x8000) == 0x8000;
                        bool cptgIsRelCol3d = (cptgCell & 0x4000) == 0x4000;

                        int cellPtgRow3d = cptgRow3d;
                        int cellPtgCell3d = (int)u8CellByte3d;

                        // An index past the end of extSheets, or one pointing at a null entry,
                        // yields a #REF! error in place of a reference.
                        if (extSheets.Count <= cptgExtRefIdx || extSheets[cptgExtRefIdx] == null)
                        {
                            ErrorExpression refDNE = new ErrorExpression(CalcError.Reference);
                            expList.Add(refDNE);
                        }
                        else
                        {
                            ExternalCellExpression extRef = null;
                            // With no sheet name set, relative parts become offsets by subtracting
                            // the base values, as for the plain reference tokens.
                            if (this.sheetName == null || this.sheetName.Length == 0)
                            {
                                if (cptgIsRelRow3d)
                                    cellPtgRow3d -= this.baseColumn;
                                if (cptgIsRelCol3d)
                                    cellPtgCell3d -= this._baseColumn;

                                extRef = new ExternalCellExpression(extSheets[cptgExtRefIdx],
                                                                        cellPtgRow3d,
                                                                        cellPtgCell3d,
                                                                        cptgIsRelRow3d,
                                                                        cptgIsRelCol3d
                                                                        );
                            }
                            else
                            {
                                // Volatile: values above 0x80 for columns or 0x8000 for rows wrap
                                // to negative when relative. Otherwise the raw value is used,
                                // which undoes the assignments made above.
                                if (this.isVolatile)
                                {
                                    if (u8CellByte3d > 0x80 & cptgIsRelCol3d)
                                    {
                                        cellPtgCell3d = u8CellByte3d - 0x100;
                                    }
                                    else
                                    {
                                        cellPtgCell3d = u8CellByte3d;
                                    }

                                    if (cptgRow3d > 0x8000 & cptgIsRelRow3d)
                                    {
                                        cellPtgRow3d = cptgRow3d - 0x10000;
                                    }
                                    else
                                    {
                                        cellPtgRow3d = cptgRow3d;
                                    }

                                }
                                else
                                {
                                    // Non-volatile with a sheet name: the row stays raw, and a
                                    // column of 234 or more is treated as negative. Example: 250
                                    // becomes -6, while 233 stays 233.
                                    cellPtgRow3d = cptgRow3d;
                                    if (u8CellByte3d >= 234)
                                        cellPtgCell3d = u8CellByte3d - 256;
                                    else
                                        cellPtgCell3d = u8CellByte3d;
                                }

                                extRef = new ExternalCellExpression(extSheets[cptgExtRefIdx],
                                                                        cellPtgRow3d,
                                                                        cellPtgCell3d,
                                                                        cptgIsRelRow3d,
                                                                        cptgIsRelCol3d
                                                                        );
                            }

                            expList.Add(extRef);
                        }
                        break;

                    #endregion " tRef3d "

                    #region " tMemErr "

                    case Palette.Color39:
                    case Palette.Color71:
                    case Palette.Color103:
                        // Both fields are read only to advance the reader past 4 + 2 bytes; the
                        // values are discarded and #REF! is pushed.
                        UInt32 u32 = this.formulaReader.ReadUInt32();
                        u32 = this.formulaReader.ReadUInt16();
                        ErrorExpression refErrExp = new ErrorExpression(CalcError.Reference);

                        expList.Add(refErrExp);
                        break;

                    #endregion " tMemErr "

                    #region " tAreaErr "

                    case Palette.Color43:      //Area error token
                    case Palette.Color75:      //Area error token (value)
                    case Palette.Color107:     //Area error token (array)
                        // ReadDouble is used only to skip 8 payload bytes; the value is never
                        // used.
                        doubleData = this.formulaReader.ReadDouble();
                        ErrorExpression refNErr = new ErrorExpression(CalcError.Reference);
                        expList.Add(refNErr);
                        break;

                    #endregion " tAreaErr "

                    #region " tAreaErr3d "

                    case Palette.Color61:
                    case Palette.Color93:
                    case Palette.Color125:
                        // Five 16-bit reads skip a 10-byte payload before #REF! is pushed.
                        this.formulaReader.ReadInt16();
                        this.formulaReader.ReadInt16();
                        this.formulaReader.ReadInt16();
                        this.formulaReader.ReadInt16();
                        this.formulaReader.ReadInt16();

                        ErrorExpression ee = new ErrorExpression(CalcError.Reference);
                        expList.Add(ee);
                        break;

                    #endregion " tAreaErr3d "

                    #region " tRefErr "

                    case Palette.Color42:
                    case Palette.Color74:
                    case Palette.Color106:
                        // Skips a 4-byte payload; the token always yields #REF!.
                        this.formulaReader.ReadBytes(4);
                        expList.Add(new ErrorExpression(CalcError.Reference));
                        break;

                    #endregion " tRefErr "

                    #region " tRefErr3d "

                    case Palette.Color60:
                    case Palette.Color92:
                        // Three 16-bit reads skip 6 payload bytes; the values are not used.
                        int ffc = this.formulaReader.ReadInt16();
                        int fic = this.formulaReader.ReadInt16();
                        int ffr = this.formulaReader.ReadInt16();
                        ErrorExpression ee4 = new ErrorExpression(CalcError.Reference);
                        expList.Add(ee4);
                        break;

                    #endregion " tRefErr3d "

                    #region " Attr... "

                    case Palette.Color25:
                        // Option byte flags: 0x02 marks if, 0x04 choose, 0x10 sum and 0x40 space.
                        // When several are set, space wins, then if, then sum, then choose.
                        byte attrOption = this.formulaReader.ReadByte();
                        bool isAttrIf = ((attrOption & 0x02) == 0x02);
                        bool isAttrChoose = ((attrOption & 0x04) == 0x04);
                        bool isAttrSum = ((attrOption & 0x10) == 0x10);
                        bool isAttrSpace = ((attrOption & 0x40) == 0x40);
                        // A space attribute only skips its two data bytes and changes nothing on
                        // the stack.
                        if (isAttrSpace)
                        {
                            this.formulaReader.ReadByte();
                            this.formulaReader.ReadByte();
                        }
                        else
                        {
                            // For any other attribute a 16-bit argument follows. If none of the
                            // if, sum or choose flags is set, that argument is consumed and
                            // nothing is pushed.
                            short attrArg = this.formulaReader.ReadInt16();
                            if (isAttrIf)
                            {
                                // The if attribute hands the whole parse context, including
                                // attrArg and the error slot, to ParseIfFunction.
                                this.ParseIfFunction(expList, attrArg, sheetNames, extNameSheets, formulaLoader, extSheets, ref error, suspSheets);
                            }
                            else if (isAttrSum)
                            {
                                // The sum attribute calls AddFunction with a SumFunctionInfo and
                                // the value 1; attrArg is not used on this path.
                                this.AddFunction(expList, new SumFunctionInfo(), 1);
                            }
                            else if (isAttrChoose)
                            {
                                // attrArg is the number of choose options. A negative count
                                // records a warning and stops; the break leaves only the switch,
                                // and isNameFound then ends the loop.
                                int nChooseOptions = attrArg;
                                if (nChooseOptions < 0)
                                {
                                    error = this.AddUnrecognizedChooseWarning();
                                    isNameFound = true;
                                    break;
                                }

                                // The table holds count + 1 offsets relative to originalPos, which
                                // is the position just before the table. Example: 2 options with
                                // offsets [6,10,15] give branches of 4 and 5 bytes, and the last
                                // entry, 15, marks where the next token begins.
                                int[] ChooseOffsetTable = new int[nChooseOptions + 1];

                                long originalPos = this.formulaReader.BaseStream.Position;

                                bool isChooseTableValid = true;
                                for (int i = 0; i < nChooseOptions + 1; i++)
                                {
                                    ChooseOffsetTable[i] = this.formulaReader.ReadInt16();
                                    // The table is valid only if every offset is non-negative and
                                    // none is smaller than the one before it, so each branch
                                    // length read below is zero or more.
                                    if (ChooseOffsetTable[i] < 0 || (i > 0 && ChooseOffsetTable[i] < ChooseOffsetTable[i - 1]))
                                        isChooseTableValid = false;
                                }

                                if (!isChooseTableValid)
                                {
                                    error = this.AddUnrecognizedChooseWarning();
                                    isNameFound = true;
                                    break;
                                }

                                // Branch bytes are read one after another, starting right after
                                // the table, so the layout relies on the first offset pointing
                                // there.
                                for (int i = 0; i < nChooseOptions; i++)
                                {
                                    byte[] smallFormulaBytes = this.formulaReader.ReadBytes(ChooseOffsetTable[i + 1] - ChooseOffsetTable[i]);
                                    MemoryStream chooseStream = new MemoryStream(smallFormulaBytes);
                                    BinaryReader bms = new BinaryReader(chooseStream);
                                    // Unlike the other nested parses, choose branches share this
                                    // parser's continueReader, so any continuation data they read
                                    // moves the same reader forward.
                                    FormulaParser2 smallFormulaParser = new FormulaParser2(bms, this.continueReader, this.baseRow, this.baseColumn, this._baseColumn, this.isExternalBook);
                                    smallFormulaParser.IsSharedFormula = this._hasSheetOffset;
                                    smallFormulaParser.ExternalNames = this.externalNames;
                                    smallFormulaParser.SheetModel = this.sheetModel;
                                    smallFormulaParser.IsVolatile = this.isVolatile;
                                    smallFormulaParser.sheetName = this.sheetName;
                                    // error is passed by reference, so an error in a branch lands
                                    // straight in this method's error output.
                                    Expression chooseRet = smallFormulaParser.ParseExpression(sheetNames, extNameSheets, formulaLoader, extSheets, false, ref error, suspSheets);
                                    this.warnings.AddWarnings(smallFormulaParser.Warnings);

                                    bms.Close();

                                    // On a branch error the whole stack is cleared and the loop
                                    // stops, so the method returns null.
                                    if (error != null)
                                    {
                                        expList.Clear();
                                        isNameFound = true;
                                        break;
                                    }
                                    else expList.Add(chooseRet);
                                }

                                if (!isNameFound)
                                {
                                    //here we read the last element of choose table as the size of the instruction, we use this to move
                                    //to where the next token is expected to start.
                                    long locOfLastChooseInTable = originalPos + ChooseOffsetTable[nChooseOptions];
                                    this.formulaReader.BaseStream.Seek(locOfLastChooseInTable, SeekOrigin.Begin);

                                    //we _should_ be reading 0x42, 0x22, or 0x41
                                    optCode = this.formulaReader.ReadByte();

                                    if (optCode == 0x42 ||
                                        optCode == 0x22 ||
                                        optCode == 0x41)
                                    {
                                        // The byte found at the seek target is cast to Palette and
                                        // passed to TryParseFunction, which then works on a stack
                                        // that now holds the choose branches. Its return value is
                                        // not checked here.
                                        this.TryParseFunction(expList, (Palette)optCode, sheetNames, extNameSheets, ref error);
                                    }
                                    else
                                    {
                                        // Any other byte records a warning, by sheet name when one
                                        // is set and by position otherwise, and stops the loop.
                                        if (this.sheetName != null)
                                            error = this.AddNamedWarning(
                                                ExcelWarningCode.UnsupportedTokenOnSave,
                                                "Internal error: Unrecognized AttrChoose",
                                                this.sheetName);
                                        else
                                            error = this.AddPositionWarning(
                                                ExcelWarningCode.UnsupportedTokenOnSave,
                                                "Internal error: Unrecognized AttrChoose",
                                                this.baseRow, this.baseColumn, this._baseColumn);

                                        isNameFound = true; //break from loop so we can abort loading here.
                                    }
                                }
                            }
                        }
                        break;

                    #endregion " Attr... "

                    #region " tArea "

                    case Palette.Color37:      //Area token
                    case Palette.Color45:      //Relative area token
                    case Palette.Color69:      //Area token (val)
                    case Palette.Color77:      //Relative area token (val)
                    case Palette.Color101:     //Area token (array)
                    case Palette.Color109:     //Relative area token (array)

                        // Four unsigned 16-bit fields: first row, last row, then a word for each
                        // end column. Each word keeps 14 bits of column; bit 15 is the
                        // row-relative flag and bit 14 the column-relative flag, and the odd
                        // variable names are kept as written.
                        int areaCptgRowFirst = this.formulaReader.ReadUInt16();
                        int areaCptgRowLast = this.formulaReader.ReadUInt16();
                        int areaCptgCellFirstWord = this.formulaReader.ReadUInt16();
                        int areaCptgCellLastWord = this.formulaReader.ReadUInt16();
                        int u8CellByteFirst = areaCptgCellFirstWord & 0x3FFF;
                        int u8CellByteLast = areaCptgCellLastWord & 0x3FFF;
                        bool areaCptgFirstRel = (areaCptgCellFirstWord & 0x8000) == 0x8000;
                        bool areaCptgLastRel = (areaCptgCellLastWord & 0x8000) == 0x8000;
                        bool areaCptgFRowRelComp = (areaCptgCellFirstWord & 0x4000) == 0x4000;
                        bool areaCptgLRowRelComp = (areaCptgCellLastWord & 0x4000) == 0x4000;

                        bool gosub_setWholeColumn = false, gosub_setWholeRow = false;

                        // First row 0 with last row 0xFFFF marks a whole-column reference; the
                        // fields are read unsigned, so only the 0xFFFF test can match.
                        if (areaCptgRowFirst == 0)
                        {
                            if (areaCptgRowLast == -1 || areaCptgRowLast == 0xFFFF)
                            {
                                gosub_setWholeColumn = true;
                            }
                        }

                        // First column 0 with last column 0xFF marks a whole-row reference.
                        if (u8CellByteFirst == 0)
                        {
                            if (u8CellByteLast == -1 || u8CellByteLast == 0xFF)
                            {
                                gosub_setWholeRow = true;
                            }
                        }

                        // Row count allows for wraparound. Example: rows 10..12 give 3, and first
                        // 0xFFFE with last 1 gives 1 + 1 + 1 + 1 = 4. Both counts use the raw
                        // values, before the base adjustments below.
                        int aRow = areaCptgRowLast >= areaCptgRowFirst ?
                                        areaCptgRowLast - areaCptgRowFirst + 1 :
                                        0xFFFF - areaCptgRowFirst + 1 + areaCptgRowLast + 1;

                        // Column count works the same way on an 8-bit scale. Example: first 254
                        // with last 1 gives 1 + 1 + 1 + 1 = 4, covering columns 254, 255, 0 and 1.
                        int lastCell = u8CellByteLast >= u8CellByteFirst ?
                                             u8CellByteLast - u8CellByteFirst + 1 :
                                             0xFF - u8CellByteFirst + 1 + u8CellByteLast + 1;

                        int aH = lastCell;

                        // For the token bytes 0x25, 0x45 and 0x65, the first end's flags decide
                        // whether the base is subtracted from both ends of the column pair and
                        // both ends of the row pair.
                        switch (optCode)
                        {
                            case 0x25:
                            case 0x45:
                            case 0x65:
                                if (areaCptgFRowRelComp)
                                {
                                    u8CellByteFirst -= this._baseColumn;
                                    u8CellByteLast -= this._baseColumn;
                                }

                                if (areaCptgFirstRel)
                                {
                                    areaCptgRowFirst -= this.baseColumn;
                                    areaCptgRowLast -= this.baseColumn;
                                }

                                break;
                            default:
                                // A base of -1 turns off column adjustment. Otherwise each
                                // relative end wraps if adding the base passes 255 (250 with base
                                // 10 becomes -6). A volatile value above 0x80 becomes negative
                                // (240 becomes -16), and a volatile value at or below it has the
                                // base subtracted.
                                if (this._baseColumn > -1)
                                {
                                    if (areaCptgFRowRelComp)
                                    {
                                        if (u8CellByteFirst + this._baseColumn > 255)
                                        {
                                            u8CellByteFirst = u8CellByteFirst - 256;
                                        }
                                        else if (this.isVolatile)
                                        {
                                            bool test = u8CellByteFirst > 0x80;
                                            u8CellByteFirst = test ? u8CellByteFirst - 256 : u8CellByteFirst - this._baseColumn;
                                        }
                                    }

                                    if (areaCptgLRowRelComp)
                                    {
                                        if (u8CellByteLast + this._baseColumn > 255)
                                        {
                                            u8CellByteLast = u8CellByteLast - 256;
                                        }
                                        else if (this.isVolatile)
                                        {
                                            bool test = u8CellByteLast > 0x80;
                                            u8CellByteLast = test ? u8CellByteLast - 256 : u8CellByteLast - this._baseColumn;
                                        }
                                    }

                                }

                                // Rows use the same rules on a 16-bit scale: over 65535 after
                                // adding the base subtracts 65536, and for volatile values
                                // anything above 0x8000 wraps to negative.
                                if (this.baseColumn > -1)
                                {
                                    if (areaCptgFirstRel)
                                    {
                                        if (areaCptgRowFirst + this.baseColumn > 65535)
                                        {
                                            areaCptgRowFirst = (short)(areaCptgRowFirst - 65536);
                                        }
                                        else if (this.isVolatile)
                                        {
                                            bool test = areaCptgRowFirst > 0x8000;
                                            areaCptgRowFirst = test ? areaCptgRowFirst - 65536 : areaCptgRowFirst - this.baseColumn;
                                        }
                                    }

                                    if (areaCptgLastRel)
                                    {
                                        if (areaCptgRowLast + this.baseColumn > 65535)
                                        {
                                            areaCptgRowLast = (short)(areaCptgRowLast - 65536);
                                        }
                                        else if (this.isVolatile)
                                        {
                                            bool test = areaCptgRowLast > 0x8000;
                                            areaCptgRowLast = test ? areaCptgRowLast - 65536 : areaCptgRowLast - this.baseColumn;
                                        }
                                    }

                                }
                                break;
                        }

                        // If the two ends disagree on row or column relativity, #REF! is pushed
                        // and a warning is recorded. The warning's return value is not stored in
                        // error, so parsing goes on.
                        if (areaCptgLastRel != areaCptgFirstRel
                            || areaCptgFRowRelComp != areaCptgLRowRelComp)
                        {
                            ErrorExpression xlLineIsGis = new ErrorExpression(CalcError.Reference);
                            this.AddPositionWarning(ExcelWarningCode.GisFormulaCannotBeLoaded,
                                xlLineIsGis.ErrorValue.ToString(), this.baseRow, this.baseColumn, this._baseColumn);
                            expList.Add(xlLineIsGis);
                        }
                        else
                        {
                            // Whole-column ranges pass -1 as the first row with a row count of 0,
                            // and whole-row ranges do the same for columns. Only the first end's
                            // flags are passed, since the check above made them equal to the last
                            // end's.
                            RangeExpression areaExp = new RangeExpression(
                                gosub_setWholeColumn ? -1 : areaCptgRowFirst,
                                gosub_setWholeRow ? -1 : u8CellByteFirst,
                                gosub_setWholeColumn ? 0 : aRow,
                                gosub_setWholeRow ? 0 : aH,
                                areaCptgFirstRel,
                                areaCptgFRowRelComp
                                );

                            expList.Add(areaExp);
                        }

                        break;

                    #endregion " tArea "

                    #region " tArea3d "

                    case Palette.Color59:      //3D area token
                    case Palette.Color91:      //3D area token (value)
                    case Palette.Color123:     //3D area token (array)
                        // Layout matches the 2D area after a signed 16-bit extSheets index, except
                        // that columns keep only the low 8 bits of each word.
                        int area3dExtRefIdx = this.formulaReader.ReadInt16();
                        int area3dRowFirst = this.formulaReader.ReadUInt16();
                        int area3dRowLast = this.formulaReader.ReadUInt16();
                        int area3dCellFirstWord = this.formulaReader.ReadUInt16();
                        int area3dCellLastWord = this.formulaReader.ReadUInt16();

                        bool area3dFirstRowRel = (area3dCellFirstWord & 0x8000) == 0x8000;
                        bool area3dLastRowRel = (area3dCellLastWord & 0x8000) == 0x8000;
                        bool area3dFirstColRel = (area3dCellFirstWord & 0x4000) == 0x4000;
                        bool area3dLastColRel = (area3dCellLastWord & 0x4000) == 0x4000;

                        int area3dColFirst = area3dCellFirstWord & 0xFF;
                        int area3dColLast = area3dCellLastWord & 0xFF;

                        bool area3dWholeRow = false;
                        bool area3dWholeColumn = false;

                        if (area3dRowFirst == 0 && area3dRowLast == 0xFFFF)
                            area3dWholeColumn = true;

                        if (area3dColFirst == 0 && area3dColLast == 0xFF)
                            area3dWholeRow = true;

                        // a reference to the whole sheet keeps its explicit bounds
                        if (area3dWholeColumn && area3dWholeRow)
                            area3dWholeColumn = area3dWholeRow = false;

                        // Mixed relativity between the two ends yields #REF! here without
                        // recording a warning, unlike the 2D area case.
                        if (area3dFirstRowRel != area3dLastRowRel || area3dFirstColRel != area3dLastColRel)
                        {
                            expList.Add(new ErrorExpression(CalcError.Reference));
                        }
                        else
                        {
                            // Spans are computed from the raw values, with the same wraparound
                            // formulas as the 2D area, before any base adjustment.
                            int area3dRowCount = area3dRowLast >= area3dRowFirst ?
                                                    area3dRowLast - area3dRowFirst + 1 :
                                                    0xFFFF - area3dRowFirst + 1 + area3dRowLast + 1;

                            int area3dColCount = area3dColLast >= area3dColFirst ?
                                                    area3dColLast - area3dColFirst + 1 :
                                                    0xFF - area3dColFirst + 1 + area3dColLast + 1;

                            // Volatile: only the first end is converted. A relative first column
                            // wraps to negative when it exceeds the last column or 0x80, and a
                            // relative first row does the same against the last row or 0x8000.
                            if (this.isVolatile)
                            {
                                if (area3dFirstColRel)
                                {
                                    if (area3dColFirst > area3dColLast)
                                        area3dColFirst = area3dColFirst - 256;
                                    else if (area3dColFirst > 0x80)
                                        area3dColFirst = area3dColFirst - 256;
                                }

                                if (area3dFirstRowRel)
                                {
                                    if (area3dRowFirst > area3dRowLast)
                                        area3dRowFirst = (short)(area3dRowFirst - 65536);
                                    else if (area3dRowFirst > 0x8000)
                                        area3dRowFirst = area3dRowFirst - 65536;
                                }
                            }
                            else
                            {
                                // Non-volatile: the base is subtracted if either end is relative.
                                // Example: first row 5 with baseColumn 3 gives 2.
                                if (area3dFirstRowRel | area3dLastRowRel)
                                    area3dRowFirst -= this.baseColumn;

                                if (area3dFirstColRel | area3dLastColRel)
                                    area3dColFirst -= this._baseColumn;
                            }

                            // An out-of-range or null sheet entry yields #REF!. A 1x1 span is
                            // pushed as a single-cell reference, and anything larger as a range
                            // using the whole-row and whole-column markers.
                            if (extSheets.Count <= area3dExtRefIdx || extSheets[area3dExtRefIdx] == null)
                            {
                                expList.Add(new ErrorExpression(CalcError.Reference));
                            }
                            else if (area3dRowCount == 1 && area3dColCount == 1)
                            {
                                ExternalCellExpression area3dCell = new ExternalCellExpression(extSheets[area3dExtRefIdx],
                                                                                                area3dRowFirst,
                                                                                                area3dColFirst,
                                                                                                area3dFirstRowRel,
                                                                                                area3dFirstColRel);
                                expList.Add(area3dCell);
                            }
                            else
                            {
                                ExternalRangeExpression area3d = new ExternalRangeExpression(extSheets[area3dExtRefIdx],
                                                                                            area3dWholeColumn ? -1 : area3dRowFirst,
                                                                                            area3dWholeRow ? -1 : area3dColFirst,
                                                                                            area3dWholeColumn ? 0 : area3dRowCount,
                                                                                            area3dWholeRow ? 0 : area3dColCount,
                                                                                            area3dFirstRowRel,
                                                                                            area3dFirstColRel);
                                expList.Add(area3d);
                            }
                        }
                        break;

                    #endregion " tArea3d "

                    #region " tExp "

                    case Palette.Color1:       //shared formula token
                        // Row and column of the cell holding the shared formula body;
                        // formulaLoader.TryGetData looks up its bytes by those coordinates.
                        short sharedRow = this.formulaReader.ReadInt16();
                        short sharedCol = this.formulaReader.ReadInt16();
                        byte[] sharedData = null;
                        byte[] sharedExtra = null;
                        if (formulaLoader.TryGetData(sharedRow, sharedCol, ref sharedData, ref sharedExtra))
                        {
                            MemoryStream sharedStream = new MemoryStream(sharedData);
                            BinaryReader sharedReader = new BinaryReader(sharedStream);

                            // The shared body is parsed by a child with the same settings as the
                            // memory-area case, so its references resolve against this cell's base
                            // values.
                            FormulaParser2 sharedParser = new FormulaParser2(sharedReader, null, this.baseRow, this.baseColumn, this._baseColumn, this.isExternalBook);
                            CalcError sharedError = null;
                            sharedParser.IsSharedFormula = this._hasSheetOffset;
                            sharedParser.ExternalNames = this.externalNames;
                            sharedParser.SheetModel = this.sheetModel;
                            sharedParser.IsVolatile = this.isVolatile;
                            sharedParser.sheetName = this.sheetName;
                            Expression sharedRet = sharedParser.ParseExpression(sheetNames, extNameSheets, formulaLoader, extSheets, false, ref sharedError, suspSheets);
                            this.warnings.AddWarnings(sharedParser.Warnings);

                            // As with memory areas, success pushes the result, a child error
                            // propagates and stops the loop, and anything else adds nothing.
                            if (sharedRet != null)
                                expList.Add(sharedRet);
                            else if (sharedError != null)
                            {
                                error = sharedError;
                                isNameFound = true;
                            }

                            sharedReader.Close();
                        }
                        else
                        {
                            // If the shared data is not available yet, the coordinates are
                            // registered with the loader and nothing is pushed for this token.
                            formulaLoader.AddPendingCoord(this.baseRow, sharedRow, sharedCol);
                        }
                        break;

                    #endregion " tExp "

                    #region " tName "

                    case Palette.Color35:      //Name token
                    case Palette.Color67:      //Name token (value)
                    case Palette.Color99:      //Name token (array)
                        // A 1-based index into extNameSheets, stored on a field so it stays set on
                        // this parser after the token; 2 following bytes are skipped. Example:
                        // index 3 reads extNameSheets[2].
                        this.externalFunctionIndex = this.formulaReader.ReadUInt16();
                        this.formulaReader.ReadBytes(2);

                        if (extNameSheets.Count > this.externalFunctionIndex - 1)
                        {
                            // Each entry is an object array whose element 0 holds the name string.
                            object[] nameFCNParams = (object[])extNameSheets[this.externalFunctionIndex - 1];
                            expList.Add(new NameExpression((string)nameFCNParams[0]));
                        }
                        else
                        {
                            error = this.AddNamedWarning(ExcelWarningCode.UnsupportedTokenOnSave, "Custom or External name not found - index: " + (this.externalFunctionIndex - 1).ToString(System.Globalization.CultureInfo.InvariantCulture), this.sheetName);
                            // Returns at once with #NAME?, skipping the stack; the finally block
                            // still clears expList.
                            return new ErrorExpression(CalcError.Name);
                        }
                        break;

                    #endregion " tName "

                    #region " tNameX "

                    case Palette.Color57:      //External name token
                    case Palette.Color89:      //External name token (value)
                    case Palette.Color121:     //External name token (array)
                        // A 16-bit index and a 16-bit slot are followed by 2 skipped bytes. The
                        // slot is made 0-based on the next lines, so a stored slot of 0 becomes -1
                        // and is rejected.
                        this.customFunctionIndex = this.formulaReader.ReadUInt16();
                        this.customFunctionSlot = this.formulaReader.ReadUInt16();
                        this.formulaReader.ReadBytes(2);
                        this.customFunctionSlot--;

                        // A negative slot, or no sheet name lists at all, records a warning and
                        // returns #NAME? at once.
                        if (this.customFunctionSlot < 0 || sheetNames == null || sheetNames.Count == 0)
                        {
                            error = this.AddNamedWarning(ExcelWarningCode.UnsupportedTokenOnSave, "Custom or External name not found - index: " + this.customFunctionSlot.ToString(System.Globalization.CultureInfo.InvariantCulture), this.sheetName);
                            return new ErrorExpression(CalcError.Name);
                        }

                        // An index at or beyond sheetNames.Count means the name belongs to a
                        // linked book, so externalNames is searched for it.
                        if (sheetNames.Count <= this.customFunctionIndex)
                        {
                            try
                            {
                                bool nameFound = false;
                                int startSearchingExtSheets = 0;
                                for (int i = 0; i < this.externalNames.Count; i++)
                                {
                                    // The loop goes through the externalNames entries in order.
                                    // For a current-book entry it sets the search start to that
                                    // entry's sheetCount; for the first other book it looks up the
                                    // slot and ends the search.
                                    SupBook sb = (SupBook)this.externalNames[i];
                                    if (!sb.isCurrentBook)
                                    {
                                        // Stops if the list at the search start is null or too
                                        // short to hold the slot.
                                        if (sheetNames[startSearchingExtSheets] == null || this.customFunctionSlot >= ((ArrayList)sheetNames[startSearchingExtSheets]).Count)
                                            break;

                                        string name = ((string)((ArrayList)sheetNames[startSearchingExtSheets])[this.customFunctionSlot]);
                                        // LookupNameValue decides the node type: a non-null value
                                        // gives an ExternalNameExpression carrying it, and null
                                        // falls back to a plain NameExpression.
                                        object areaObject = this.LookupNameValue(extNameSheets, name, suspSheets, this.customFunctionSlot);
                                        if (areaObject != null)
                                            expList.Add(new ExternalNameExpression(areaObject, name));
                                        else
                                        {
                                            expList.Add(new NameExpression(name));
                                        }
                                        nameFound = true;
                                        break;
                                    }
                                    else
                                    {
                                        startSearchingExtSheets = sb.sheetCount;
                                        if (startSearchingExtSheets >= sheetNames.Count)
                                            break;
                                    }
                                }

                                // Fallback when the only book is the current one: the first
                                // non-null name list from the search start supplies the name, or
                                // ends the search if it is too short.
                                if (!nameFound && this.externalNames.Count == 1 && ((SupBook)this.externalNames[0]).isCurrentBook)
                                {
                                    for (int i = startSearchingExtSheets; i < sheetNames.Count; i++)
                                    {
                                        if (sheetNames[i] != null)
                                        {
                                            if (((ArrayList)sheetNames[i]).Count <= this.customFunctionSlot)
                                                break;
                                            string name = (string)((ArrayList)sheetNames[i])[this.customFunctionSlot];
                                            object areaObject = this.LookupNameValue(extNameSheets, name, suspSheets, this.customFunctionSlot);
                                            if (areaObject != null)
                                                expList.Add(new ExternalNameExpression(areaObject, name));
                                            else
                                            {
                                                expList.Add(new NameExpression(name));
                                            }

                                            nameFound = true;
                                            break;
                                        }
                                    }
                                }

                                // If nothing matched, a warning is recorded and #NAME? is returned
                                // at once without touching the stack.
                                if (!nameFound)
                                {
                                    error = this.AddNamedWarning(ExcelWarningCode.UnsupportedTokenOnSave, "Custom or External name not found - index: " + (this.customFunctionSlot - 1).ToString(System.Globalization.CultureInfo.InvariantCulture), this.sheetName);
                                    ErrorExpression areaRefDNE = new ErrorExpression(CalcError.Name);
                                    return areaRefDNE;
                                }
                                break;
                            }
                            catch (Exception nameEx)
                            {
                                // Any exception in the lookup is wrapped in an ExcelException. The
                                // outer ExcelException handler turns it into a SevereError
                                // warning, and the method returns null.
                                ExcelException re = new ExcelException("ExcelFormula.ToSpreadException", nameEx);
                                throw re;
                            }
                        }

                        // Normal path: the first non-null list at or after customFunctionIndex
                        // supplies the slot's name; a list too short for the slot ends the search.
                        bool localNameFound = false;
                        for (int i = this.customFunctionIndex; i < sheetNames.Count; i++)
                        {
                            if (sheetNames[i] != null)
                            {
                                if (((ArrayList)sheetNames[i]).Count <= this.customFunctionSlot)
                                    break;
                                string name = (string)((ArrayList)sheetNames[i])[this.customFunctionSlot];
                                object areaObject = this.LookupNameValue(extNameSheets, name, suspSheets, this.customFunctionSlot);
                                if (areaObject != null)
                                    expList.Add(new ExternalNameExpression(areaObject, name));
                                else
                                {
                                    expList.Add(new NameExpression(name));
                                }
                                localNameFound = true;
                                break;
                            }
                        }
                        // When no name is found here, #NAME? is pushed rather than returned, so
                        // parsing goes on.
                        if (!localNameFound)
                        {
                            expList.Add(new ErrorExpression(CalcError.Name));
                        }
                        break;

                    #endregion " tNameX "

                    #region " tArray "

                    case Palette.Color64:      //Array constant token (value)
                    case Palette.Color96:      //Array constant token (array)
                        // The 7 payload bytes in the main stream are skipped; the array values are
                        // read from continueReader, and without it nothing is pushed.
                        this.formulaReader.ReadBytes(7);
                        if (this.continueReader != null)
                        {
                            byte num1;
                            int num2;
                            object[,] o1 = null;
                            // Sizes are stored minus one: a column byte, then a 16-bit row count.
                            num1 = this.continueReader.ReadByte();
                            num2 = this.continueReader.ReadUInt16();

                            o1 = null;
                            num1++;
                            num2++;
                            int num3;
                            // A stored column byte of 255 wraps to 0 when incremented and means
                            // 256 columns.
                            if (num1 == 0)
                            {
                                num3 = 0x100;
                            }
                            else
                            {
                                num3 = num1;
                            }
                            o1 = new object[num2, num3];
                            int flat = num3 * num2;
                            // Values are stored row by row. Example: 3 columns and 2 rows give 6
                            // values, and c = 4 lands at [1,1].
                            for (int c = 0; c < flat; c++)
                            {
                                byte array1 = this.continueReader.ReadByte();
                                // Type 1 is a double and type 2 a string. Any other type skips 8
                                // bytes and leaves that cell null.
                                if (array1 == 1)
                                {
                                    double d = this.continueReader.ReadDouble();
                                    o1[c / num3, c % num3] = d;
                                }
                                else if (array1 == 2)
                                {
                                    string s1 = this.ReadFlaggedString(this.continueReader, 2);
                                    o1[c / num3, c % num3] = s1;
                                }
                                else
                                {
                                    this.continueReader.ReadBytes(8);
                                }
                            }
                            ArrayExpression arrayDouble = new ArrayExpression(o1);
                            expList.Add(arrayDouble);
                        }
                        break;
                    #endregion " tArray "

                    default:
                        // An unhandled token pushes #NAME?, records a warning by sheet name or by
                        // position, and stops. Since the stream was not used up, the method
                        // returns null.
                        expList.Add(new ErrorExpression(CalcError.Name));
                        if (this.sheetName != null)
                            error = this.AddNamedWarning(ExcelWarningCode.UnsupportedTokenOnSave, "Unsupported ptg found: " + eptg.ToString(), this.sheetName);
                        else
                            error = this.AddPositionWarning(ExcelWarningCode.UnsupportedTokenOnSave, "Unsupported ptg found: " + eptg.ToString(), this.baseRow, this.baseColumn, this._baseColumn);
                        isNameFound = true;
                        break;

                }
            }
        }
        catch (EndOfStreamException)
        {
            // A stream that ends mid-token still returns the bottom of the stack, the same as a
            // clean end.
            if (expList.Count > 0) ret = (Expression)expList[0];
        }
        catch (ExcelException e)
        {
            // ExcelException, including the one raised from the external name lookup, becomes a
            // SevereError warning stored in error; ret stays null.
            if (this.sheetName != null)
                error = this.AddNamedWarning(ExcelWarningCode.SevereError, e.Message, this.sheetName);
            else
                error = this.AddPositionWarning(ExcelWarningCode.SevereError, e.Message, this.baseRow, this.baseColumn, this._baseColumn);
        }
        catch (Exception e)
        {
            // Any other exception is wrapped in an ApplicationException with the same message key.
            throw new ApplicationException("ExcelFormula.ToSpreadException", e);
        }
        finally
        {
            // Clearing the stack does not affect ret, which already holds its own reference to the
            // result.
            expList.Clear();
        }
        return ret;
    }

    #region " Load Exp (ptg op) to ? "

    //paren
    //deferencing tail of calcexp arraylist
    internal void WrapInParentheses(ArrayList expList)
    {
        // Replaces the top entry with a wrapped copy; an empty list makes index -1, which the
        // ArrayList indexer rejects.
        int n = (expList.Count - 1);
        ParenthesesExpression parenExp = new ParenthesesExpression((Expression)expList[n]);

        expList.RemoveAt(n);
        expList.Add(parenExp);
    }

    /// <summary>
    /// Records the unrecognized choose warning by sheet name when one is set, otherwise by
    /// position, and returns the resulting CalcError for the caller to store.
    /// </summary>
    private CalcError AddUnrecognizedChooseWarning()
    {
        if (this.sheetName != null)
            return this.AddNamedWarning(
                ExcelWarningCode.UnsupportedTokenOnSave,
                "Internal error: Unrecognized AttrChoose",
                this.sheetName);
        return this.AddPositionWarning(
            ExcelWarningCode.UnsupportedTokenOnSave,
            "Internal error: Unrecognized AttrChoose",
            this.baseRow, this.baseColumn, this._baseColumn);
    }

    private void BuildMultiRange(ArrayList expList)
    {
        // With fewer than two entries the stack is left unchanged.
        if (expList != null && expList.Count > 1)
        {
            Expression r1 = expList[expList.Count - 2] as Expression;
            Expression r2 = expList[expList.Count - 1] as Expression;
            // Both operands are removed before construction, so the stack shrinks by one whether
            // the range or the error is pushed.
            expList.RemoveRange(expList.Count - 2, 2);
            try
            {
                expList.Add(new MultiRangeExpression(r1, r2));
            }
            catch (ArgumentException)
            {
                // If MultiRangeExpression rejects the pair with an ArgumentException, #REF! takes
                // their place.
                expList.Add(new ErrorExpression(CalcError.Reference));
            }
        }
    }

    internal void ApplyUnaryOperator(ArrayList expList, UnaryOperatorInfo unaryOp)
    {
        int n = (expList.Count - 1);
        // Takes the top entry as the operand and swaps it for the operator node, so the stack size
        // stays the same.
        UnaryOperatorExpression unaryOpExp = new UnaryOperatorExpression(unaryOp, (Expression)expList[n]);
        expList.RemoveAt(n);
        expList.Add(unaryOpExp);
    }

    internal void ApplyBinaryOperator(ArrayList expList, BinaryOperatorInfo binaryOp)
    {
        int n = (expList.Count - 1);
        // The second entry from the top is the left operand and the top entry the right. Example:
        // [A,B,C] with subtract becomes [A,Sub(B,C)].
        BinaryOperatorExpression binaryExp = new BinaryOperatorExpression(binaryOp, (Expression)expList[n - 1], (Expression)expList[n]);
        // The top entry is removed first so that index n - 1 still points at the left operand when
        // it is removed.
        expList.RemoveAt(n);
        expList.RemoveAt(n - 1);
        expList.Add(binaryExp);
    }

    #endregion " Load Exp (ptg op) to ? "
}
