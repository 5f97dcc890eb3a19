/*
 * Turns calc-engine reference expressions and array sizes into binary formula token buffers,
 * builds formula text from a stack of strings, and parses the bytes of an IF call into a function
 * expression. Each writer fills a fixed-size byte array through a BinaryWriter and appends it to
 * the caller's token list, so token order follows call order. Reference writing shares parser
 * state: row and column origins, per-index offset lists chosen by currentIndex, the
 * sheet-reference list, and the 3-D, locked and array-context flags. IF parsing splits the stream
 * into branch byte slices and gives each one to a sub-parser that copies this parser's settings.
 * Warnings from sub-parsers are merged into this parser's list.
 */
using System;
using System.Collections;
using System.IO;
using FarPoint.Excel;

internal partial class FormulaParser
{
    #region WriteReference method

    /// <summary>
    /// Add reference ("PTG" in Excel terms)
    /// </summary>
    /// <param name="tokens">formula tokens</param>
    /// <param name="reference">The reference expression</param>
    /// <param name="newSST">The shared formula list for this formula</param>
    /// <param name="argumentKind">The token class of the reference</param>
    /// <param name="addressMode">How the row and column of the reference are written</param>
    private void WriteReference(ArrayList tokens, FarPoint.CalcEngine.ReferenceExpression reference, ArrayList newSST, ArgumentKind argumentKind, AddressMode addressMode)
    {
        // ptgdata is the token buffer added to tokens; it stays null until a layout is chosen, and
        // the error path replaces it.
        byte[] ptgdata = null;
        ushort token = 0;
        // firstRow and firstCol hold the computed first cell; in the range path they are later
        // reused to hold the last row and column just before those are written.
        ushort firstRow = 0;
        ushort firstCol = 0;
        MemoryStream write_stream = null;
        BinaryWriter Writer = null;
        // useRow and useCol mark an absolute row or column of -1, which stands for the full span:
        // rows 0..65535 or columns 0..255.
        bool useCol = false;
        bool useRow = false;
        // Once error is set, no reference token is written and a short error token is added
        // instead.
        bool error = false;
        //Marshal test to verify data before cast to short
        if (reference.Column + reference.ColumnCount > 256)
        {
            // Row + RowCount and Column + ColumnCount are one past the last cell, so the limits
            // are checked against the counts 256 and 65536, not the last indexes.
            AddWarning(ExcelWarningCode.FormulaWarning, "Reference columns are greater than the Excel maximum of 256: Column=" + reference.Column.ToString(System.Globalization.CultureInfo.InvariantCulture) + " Column Count=" + reference.ColumnCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            error = true;
        }
        if (reference.Row + reference.RowCount > 65536)
        {
            AddWarning(ExcelWarningCode.FormulaWarning, "Reference rows are greater than the Excel maximum of 65536: Row=" + reference.Row.ToString(System.Globalization.CultureInfo.InvariantCulture) + " Row Count=" + reference.RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            error = true;
        }
        if (!reference.RowRelative && (reference.Row == -1))
        {
            // Only an absolute row of -1 takes the full row span; a relative -1 is an offset and
            // goes through the origin arithmetic below.
            useRow = true;
        }
        if (!reference.ColumnRelative && (reference.Column == -1))
        {
            useCol = true;
        }
        if ((!useRow && !error))
        {
            // A relative row is an offset from originRow, for example Row -2 with originRow 5
            // gives 3; an absolute row is taken as it stands.
            int t = reference.RowRelative ? (reference.Row + originRow) : reference.Row;
            if (!reference.RowRelative)
            {
                try
                {
                    // Absolute rows are shifted by the externalLinks entry for currentIndex, cast
                    // to int; a failed lookup or cast is rethrown wrapped in a new Exception.
                    t += ((int)externalLinks[currentIndex]);
                }
                catch (Exception e)
                {
                    Exception ex = new Exception("ExcelFormula.SetReference(}", e);
                    throw ex;
                }
                // Only the relative branch checks the 0..65535 range; the absolute value goes
                // straight to the cast.
                firstRow = (ushort)t;
            }
            else if (0 <= t && t <= 65535)
            {
                // With originRow 10 and Row -11, t is -1, so the error branch is taken and no
                // reference token is written.
                firstRow = (ushort)t;
            }
            else
            {
                error = true;
            }
        }
        if ((!useCol && !error))
        {
            // Columns follow the row rules, using columnOrigin for relative offsets, columnOffsets
            // for absolute shifts, and a relative range of 0..255.
            int t = reference.ColumnRelative ? (reference.Column + columnOrigin) : reference.Column;
            if (!reference.ColumnRelative)
            {
                t += ((int)columnOffsets[currentIndex]);
                firstCol = (ushort)t;
            }
            else if (0 <= t && t < 256)
            {
                firstCol = (ushort)t;
            }
            else
            {
                error = true;
            }
        }
        if ((!error))
        {
            if (reference is FarPoint.CalcEngine.RangeExpression)
            {
                int lastRow;
                int lastCol;
                if ((!useRow))
                {
                    // The last row is first row plus count minus one, so Row 2 with RowCount 3
                    // ends at row 4 before the origin or offset is added.
                    lastRow = reference.Row + reference.RowCount - 1;
                    lastRow = reference.RowRelative ? lastRow + originRow : lastRow;
                    if (!reference.RowRelative)
                    {
                        lastRow += ((int)externalLinks[currentIndex]);
                    }
                    else if (reference.RowRelative && lastRow < 0)
                    {
                        // A negative relative last row is wrapped to 16 bits, so -1 becomes 65535
                        // and passes the range check below.
                        lastRow = (ushort)lastRow;
                    }
                }
                else
                {
                    // A full-row-span range ends at 65535; firstRow stays 0 from its initial
                    // value.
                    lastRow = 65535;
                }
                if ((!useCol))
                {
                    lastCol = reference.Column + reference.ColumnCount - 1;
                    lastCol = reference.ColumnRelative ? lastCol + columnOrigin : lastCol;
                    if (!reference.ColumnRelative)
                    {
                        lastCol += ((int)columnOffsets[currentIndex]);
                    }
                    else if (reference.ColumnRelative && lastCol < 0)
                    {
                        lastCol = (ushort)lastCol;
                    }
                }
                else
                {
                    lastCol = 255;
                }
                // Relative mode writes the raw relative offsets of the reference instead of
                // positions resolved against the origin.
                bool RowRelOnly = (addressMode == AddressMode.Relative);
                if ((0 <= lastRow) && (lastRow <= 65535)
                    && ((!reference.ColumnRelative && 0 <= lastCol && lastCol < 256)
                        || (reference.ColumnRelative && 0 <= lastCol && lastCol <= 65535)))
                {
                    if (is3dReference)
                    {
                        // The 3-D range token is 11 bytes: a code byte, a 2-byte sheet slot, then
                        // two row fields and two column fields of 2 bytes each.
                        ptgdata = new byte[11];
                        write_stream = new MemoryStream(ptgdata);
                        Writer = new BinaryWriter(write_stream);
                        // The code byte depends only on isLocked here; argumentKind is not
                        // consulted for 3-D ranges.
                        if ((this.isLocked))
                        {
                            Writer.Write((byte)0x3B);
                        }
                        else
                        {
                            Writer.Write((byte)0x7B);
                        }
                        // The sheet slot is the index of this sheet reference in newSST, added on
                        // first use so later references to the same sheet share a slot.
                        short sharedLocation = (short)newSST.IndexOf(sheetReferences[currentIndex]);
                        if (sharedLocation == -1)
                        {
                            sharedLocation = (short)(newSST.Add(sheetReferences[currentIndex]));
                        }
                        // In array context the slot is written one higher, so slot 0 is written as
                        // 1.
                        Writer.Write((short)(sharedLocation + (isArrayContext ? 1 : 0)));
                    }
                    else
                    {
                        // The plain range token is 9 bytes: one code byte and four 2-byte fields;
                        // the code byte varies with both the address mode and argumentKind.
                        ptgdata = new byte[9];
                        write_stream = new MemoryStream(ptgdata);
                        Writer = new BinaryWriter(write_stream);
                        if (RowRelOnly)
                        {
                            if (argumentKind == ArgumentKind.Default)
                            {
                                Writer.Write((byte)0x2D);
                            }
                            else if (argumentKind == ArgumentKind.Reference)
                            {
                                Writer.Write((byte)0x4D);
                            }
                            else if (argumentKind == ArgumentKind.Array)
                            {
                                Writer.Write((byte)0x6D);
                            }
                        }
                        else
                        {
                            if (argumentKind == ArgumentKind.Default)
                            {
                                Writer.Write((byte)0x25);
                            }
                            else if (argumentKind == ArgumentKind.Reference)
                            {
                                Writer.Write((byte)0x45);
                            }
                            else if (argumentKind == ArgumentKind.Array)
                            {
                                Writer.Write((byte)0x65);
                            }
                        }
                    }
                    // First row field: in Relative mode with a relative row this is the raw
                    // offset, for example -1 for the row above; otherwise the resolved firstRow.
                    Writer.Write((short)((RowRelOnly && reference.RowRelative) ? reference.Row : firstRow));
                    // firstRow is reused to carry the last row so the next write can use it.
                    firstRow = (ushort)lastRow;
                    Writer.Write((short)((reference.RowRelative & RowRelOnly) ? reference.Row + reference.RowCount - 1 : firstRow));
                    ushort value;
                    // The mask keeps the column in the low 8 bits when relative and the low 14
                    // bits when absolute, leaving bits 15 and 14 free for the relative flags.
                    if ((reference.ColumnRelative))
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        value = 0x3FFF;
                    }
                    // Bit 15 flags a relative row and bit 14 a relative column; for example, a
                    // relative row with absolute column 3 gives 0x8003.
                    token = (ushort)(((reference.RowRelative) ? 0x8000 : 0) + ((reference.ColumnRelative) ? 0x4000 : 0) + (((RowRelOnly && reference.ColumnRelative) ? reference.Column : firstCol) & value));
                    Writer.Write(token);
                    // firstCol now carries the last column for the second column field.
                    firstCol = (ushort)lastCol;
                    token = (ushort)(((reference.RowRelative) ? 0x8000 : 0) + ((reference.ColumnRelative) ? 0x4000 : 0) + (((RowRelOnly && reference.ColumnRelative) ? reference.Column + reference.ColumnCount - 1 : firstCol) & value));
                    Writer.Write(token);
                }
                else
                {
                    error = true;
                }
            }
            else
            {
                if (reference is FarPoint.CalcEngine.CellExpression)
                {
                    if ((!useRow))
                    {
                        // For a single cell the row is Row + RowCount - 1, moved by originRow when
                        // relative; the externalLinks shift is added whether the row is relative
                        // or not.
                        firstRow = (ushort)(reference.Row + reference.RowCount - 1);
                        firstRow = (ushort)(reference.RowRelative ? firstRow + originRow : firstRow);
                        firstRow = (ushort)(firstRow + ((int)externalLinks[currentIndex]));
                    }
                    else
                    {
                        // A full-span cell reference uses the last row, 65535, and likewise column
                        // 255 below.
                        firstRow = 65535;

                    }
                    if ((!useCol))
                    {
                        firstCol = (ushort)(reference.Column + reference.ColumnCount - 1);
                        firstCol = (ushort)(reference.ColumnRelative ? firstCol + columnOrigin : firstCol);
                        firstCol = (ushort)(firstCol + ((int)columnOffsets[currentIndex]));
                    }
                    else
                    {
                        firstCol = 255;
                    }
                }
                bool RowRelOnly = false;
                bool ColRelOnly = false;
                if (is3dReference)
                {
                    // The 3-D cell token is 7 bytes: code byte, 2-byte sheet slot, 2-byte row and
                    // 2-byte column field.
                    ptgdata = new byte[7];
                    write_stream = new MemoryStream(ptgdata);
                    Writer = new BinaryWriter(write_stream);
                    if (isLocked)
                    {
                        Writer.Write((byte)0x3A);
                    }
                    else
                    {
                        Writer.Write((byte)0x7A);
                    }
                    short sharedLocation = (short)newSST.IndexOf(sheetReferences[currentIndex]);
                    if (sharedLocation == -1)
                    {
                        sharedLocation = (short)(newSST.Add(sheetReferences[currentIndex]));
                    }
                    Writer.Write((short)(sharedLocation + (isArrayContext ? 1 : 0)));
                }
                else
                {
                    // The plain cell token is 5 bytes: code byte, 2-byte row and 2-byte column
                    // field.
                    ptgdata = new byte[5];
                    write_stream = new MemoryStream(ptgdata);
                    Writer = new BinaryWriter(write_stream);
                    // AddressMode.Cell sets RowRelOnly and AddressMode.Relative sets ColRelOnly;
                    // either one selects the second set of code bytes below.
                    RowRelOnly = addressMode == AddressMode.Cell;
                    ColRelOnly = addressMode == AddressMode.Relative;
                    if (argumentKind == ArgumentKind.Default)
                    {
                        if (RowRelOnly || ColRelOnly)
                        {
                            Writer.Write((byte)0x2C);
                        }
                        else
                        {
                            Writer.Write((byte)0x24);
                        }
                    }
                    else if (argumentKind == ArgumentKind.Reference)
                    {
                        if (RowRelOnly || ColRelOnly)
                        {
                            Writer.Write((byte)0x4C);
                        }
                        else
                        {
                            Writer.Write((byte)0x44);
                        }
                    }
                    else if (argumentKind == ArgumentKind.Array)
                    {
                        if (RowRelOnly || ColRelOnly)
                        {
                            Writer.Write((byte)0x6C);
                        }
                        else
                        {
                            Writer.Write((byte)0x64);
                        }
                    }
                }

                // In Cell mode relative parts are written as raw offsets, and absolute parts are
                // written as 0 instead of their resolved positions.
                if (RowRelOnly)
                {
                    Writer.Write((short)((reference.RowRelative) ? reference.Row : 0));
                    ushort value = 0;
                    if ((reference.ColumnRelative))
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        value = 0x3FFF;
                    }
                    // For example, a relative row and a relative column offset of 2 give 0x8000 +
                    // 0x4000 + 2 = 0xC002.
                    token = (ushort)(((reference.RowRelative) ? 0x8000 : 0) + ((reference.ColumnRelative) ? 0x4000 : 0) + (((reference.ColumnRelative) ? reference.Column : 0) & value));
                }
                else if (ColRelOnly)
                {
                    // In Relative mode relative parts are raw offsets while absolute parts keep
                    // their resolved positions.
                    Writer.Write((short)((reference.RowRelative) ? reference.Row : firstRow));
                    ushort value = 0;
                    if ((reference.ColumnRelative))
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        value = 0x3FFF;
                    }
                    if ((reference.ColumnRelative))
                    {
                        token = (ushort)(((reference.RowRelative) ? 0x8000 : 0) + 0x4000 + (reference.Column & value));
                    }
                    else
                    {
                        token = (ushort)(((reference.RowRelative) ? 0x8000 : 0) + (firstCol & value));
                    }
                }
                else
                {
                    // In default mode the resolved row and column are written, and the flag bits
                    // record which parts are relative.
                    Writer.Write((short)(firstRow));
                    ushort value = 0;
                    if ((reference.ColumnRelative))
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        value = 0x3FFF;
                    }
                    token = (ushort)(((reference.RowRelative) ? 0x8000 : 0) + ((reference.ColumnRelative) ? 0x4000 : 0) + (firstCol & value));
                }
                Writer.Write(token);
            }
        }
        if (error)
        {
            // In Relative mode the error token is 5 bytes, with only the code byte set; otherwise
            // a 2-byte token is added.
            if (addressMode == AddressMode.Relative)
            {
                ptgdata = new byte[5];
                ptgdata[0] = 0x4A;
                tokens.Add(ptgdata);
                return;
            }
            ptgdata = new byte[2];
            ptgdata[0] = 0x1C;
            ptgdata[1] = 0x17;
            tokens.Add(ptgdata);
            return;
        }
        // Closing the writer leaves ptgdata intact, because the stream writes into that same
        // array.
        Writer.Close();
        tokens.Add(ptgdata);
    }
    #endregion WriteReference method

    #region WriteArray method

    private void WriteArray(ArrayList tokens, int rowCount, int columnCount, ArgumentKind argumentKind, bool shared)
    {
        // The array token buffer is 8 bytes; the code byte is 0x40 only for a shared Reference
        // argument and 0x60 in every other case.
        byte[] ptgdata = new byte[8];   // For 1 PTG
        MemoryStream write_stream = new MemoryStream(ptgdata);
        BinaryWriter Writer = new BinaryWriter(write_stream);
        if (shared)
        {
            Writer.Write(argumentKind == ArgumentKind.Reference ? (byte)0x40 : (byte)0x60);
        }
        else
        {
            Writer.Write((byte)0x60);
        }
        // The column count is stored minus one in one byte, so 256 is written as 0 and 3 as 2;
        // counts above 256 add a warning and still go to the byte cast.
        if (columnCount == 256)
        {
            columnCount = 0;
        }
        else if (columnCount > 256)
        {
            AddWarning(ExcelWarningCode.FormulaWarning, "Array column count: " + columnCount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", Excel max is 256");
            columnCount--;
        }
        else
        {
            columnCount--;
        }
        Writer.Write((byte)columnCount);
        // An oversized row count only adds a warning; the value is still written.
        if (rowCount > 65536)
        {
            AddWarning(ExcelWarningCode.FormulaWarning, "Array row count: " + rowCount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", Excel max is 65536");
        }
        // The cast binds to rowCount before the subtraction.
        Writer.Write((short)rowCount - 1);
        Writer.Close();
        tokens.Add(ptgdata);
    }

    #endregion WriteArray method

    #region JoinLastTwo method

    /// <summary>
    /// Merges the two top strings of the stack into one, with the operator or operand text between
    /// them; for example, "A1", "B1" and "+" become "A1+B1". The stack must hold at least two
    /// string entries.
    /// </summary>
    private void JoinLastTwo(ArrayList tokens, string operatorOrOperand)
    {
        int stackTopIndex = tokens.Count - 1;
        System.Text.StringBuilder sb = new System.Text.StringBuilder((string)tokens[stackTopIndex - 1]);
        sb.Append(operatorOrOperand);
        sb.Append((string)tokens[stackTopIndex]);
        // The joined text replaces the lower entry and the top entry is removed, so the stack
        // shrinks by one.
        tokens[stackTopIndex - 1] = sb.ToString();
        tokens.RemoveAt(stackTopIndex);
    }

    #endregion JoinLastTwo method

    #region WriteFunctionCall method

    /// <summary>
    /// Replaces the top operandCountCount strings with one call text. For example, "A1", "2", "3"
    /// with "SUM" give "SUM(A1,2,3)". "()" and "%" wrap or suffix only the top entry. A count of 0
    /// pushes name followed by "()" as a new entry.
    /// </summary>
    private void WriteFunctionCall(ArrayList tokens, string theOperator, int operandCountCount)
    {
        // tokenLength is read before any change so that the RemoveRange start below matches the
        // original stack.
        int tokenLength = tokens.Count;
        int stackTopIndex = tokenLength - 1;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if ((theOperator.Equals("()"))) // parentheses
        {
            sb.Append("(");
            sb.Append((string)tokens[stackTopIndex]);
            sb.Append(")");
            tokens[stackTopIndex] = sb.ToString();
            return;
        }

        if ((theOperator.Equals("%")))
        {
            sb.Append((string)tokens[stackTopIndex]);
            sb.Append("%");
            tokens[stackTopIndex] = sb.ToString();
            return;
        }
        sb.Append(theOperator);
        if ((operandCountCount > 0))
        {
            sb.Append("(");
            // The first operand sits operandCountCount - 1 entries below the top; it is appended
            // without the MissArg check applied to later operands.
            sb.Append((string)tokens[stackTopIndex - (operandCountCount - 1)]);
            for (int i = (operandCountCount - 1); (i > 0); i--)
            {
                // A "MissArg" entry leaves an empty slot, so "A1", "MissArg", "3" under "IF" give
                // "IF(A1,,3)".
                if (((string)tokens[(stackTopIndex - i + 1)]).Equals("MissArg"))
                {
                    sb.Append(",");
                }
                else
                {
                    sb.Append(",");
                    sb.Append(tokens[(stackTopIndex - i + 1)]);
                }
            }
            sb.Append(")");
            // The call text replaces the first operand's entry; with four entries and a count of
            // 3, index 1 receives the text and indexes 2 and 3 are removed.
            tokens[stackTopIndex - (operandCountCount - 1)] = sb.ToString();
            tokens.RemoveRange(tokenLength - (operandCountCount - 1), operandCountCount - 1);
            return;
        }
        sb.Append("()");
        tokens.Add(sb.ToString());
    }

    #endregion WriteFunctionCall method

    #region FormatAddress method

    /// <summary>
    /// Formats one zero-based row and column as A1 text, such as "$C5", or as R1C1 text; in R1C1
    /// form relative indexes are offsets, such as "R[-1]C". rowOnly or colOnly returns just that
    /// part, and colOnly is tested first in A1 form.
    /// </summary>
    private string FormatAddress(int rowIndex, int colIndex, bool rowRelative, bool colRelative, bool A1Style, bool rowOnly, bool colOnly)
    {
        string colLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        string retval = null;
        System.Text.StringBuilder colStr = null;
        System.Text.StringBuilder rowStr = null;
        if (A1Style)
        {
            //Handle columns
            colStr = new System.Text.StringBuilder();
            if (colIndex == 0)
            {
                colStr.Append("A");
            }
            else
            {
                // Column letters use bijective base 26: zero-based 25 gives "Z" and 26 gives "AA".
                int temp = colIndex;
                int temp1 = 0;
                int i = 0;
                //Find max power
                int total = 0;
                // Finds the smallest power of 26 above the index; for 27 the loop stops at 676
                // with total 2, then total drops to 1.
                while (temp1 <= temp)
                {
                    temp1 = ((int)(Math.Pow(26, ++total)));
                }
                total--;
                while (total >= 0)
                {
                    int expo = ((int)(Math.Pow(26, total--)));
                    // Every letter except the last is reduced by one. For 27: 27/26 - 1 = 0 gives
                    // 'A' and temp becomes 1; then 1/1 - 0 = 1 gives 'B', so the result is "AB".
                    i = (temp / expo) - (total == -1 ? 0 : 1);
                    colStr.Append(colLetters[i]);
                    temp = temp - ((i + 1) * expo);
                }
            }
            //Handle rows
            if ((rowRelative))
            {
                rowStr = new System.Text.StringBuilder();
                // A1 rows are one-based, so row index 0 is printed as 1; a "$" prefix marks an
                // absolute row or column.
                rowStr.Append(rowIndex + 1);
            }
            else
            {
                rowStr = new System.Text.StringBuilder("$");
                rowStr.Append(rowIndex + 1);
            }
            if ((!colRelative))
            {
                colStr.Insert(0, "$");
            }
            if ((colOnly))
            {
                retval = colStr.ToString();
            }
            else if ((rowOnly))
            {
                retval = rowStr.ToString();
            }
            else
            {
                retval = colStr.ToString() + rowStr.ToString();
            }
        }
        else
        {
            //Handle rows
            if ((!colOnly))
            {
                if ((rowRelative))
                {
                    // In R1C1 form a relative offset of 0 is a bare "R" and other offsets go in
                    // brackets, such as "R[-2]"; absolute rows are one-based, such as "R3".
                    if (rowIndex == 0)
                    {
                        rowStr = new System.Text.StringBuilder("R");
                    }
                    else
                    {
                        rowStr = new System.Text.StringBuilder("R[");
                        rowStr.Append(rowIndex);
                        rowStr.Append("]");
                    }
                }
                else
                {
                    rowStr = new System.Text.StringBuilder("R");
                    rowStr.Append(rowIndex + 1);
                }
            }
            //Handle columns
            if ((!rowOnly))
            {
                if ((colRelative))
                {
                    // Columns follow the same rules as rows: "C", "C[n]" for a relative offset, or
                    // one-based "Cn" when absolute.
                    if (colIndex == 0)
                    {
                        colStr = new System.Text.StringBuilder("C");
                    }
                    else
                    {
                        colStr = new System.Text.StringBuilder("C[");
                        colStr.Append(colIndex);
                        colStr.Append("]");
                    }
                }
                else
                {
                    colStr = new System.Text.StringBuilder("C");
                    colStr.Append(colIndex + 1);
                }
            }
            if (rowOnly)
            {
                retval = rowStr.ToString();
            }
            else if (colOnly)
            {
                retval = colStr.ToString();
            }
            else
            {
                retval = rowStr.ToString() + colStr.ToString();
            }
        }
        return retval;
    }
    #endregion FormatAddress method

    #region ParseIfFunction method

    /// <summary>
    /// Parse If Function
    /// </summary>
    /// <param name="arguments">Function arguments</param>
    /// <param name="cce">The real length of the tokens for the total tokens( this is required because there in some Excel function(if) that the length is called rgcb in the actual total formula and by calling this variable it shrinks it back to the real rgce length)</param>
    /// <param name="tokens">FarPoint.CalcEngine.Expression tokens</param>
    /// <param name="newSST">The shared formula list for this formula</param>
    /// <param name="context">The calculation context</param>
    /// <param name="oldSST">The existing shared formula list</param>
    /// <param name="error">Error code</param>
    /// <param name="xlTokenForUnittest">Collected tokens</param>
    private void ParseIfFunction(ArrayList arguments, int cce, ArrayList tokens, ArrayList newSST, CalcContext context, ArrayList oldSST, ref FarPoint.CalcEngine.CalcError error, System.Collections.Generic.List<object> xlTokenForUnittest)
    {
        System.IO.BinaryReader xlOperatorReader = null;
        FormulaParser dataFormulaxlOperator = null;
        FarPoint.CalcEngine.Expression tokenOperator = null;
        FarPoint.CalcEngine.Expression tokenOperand = null;
        BinaryReader xlOperandReader = null;
        FormulaParser dataFormulaxlOperand = null;
        // The first cce - 4 bytes are the condition; the bytes after them hold the 0x19 token,
        // then the true branch, then the closing tokens.
        byte[] xlOperatorBytes = this.reader.ReadBytes(cce - 4);
        byte[] xlOperandBytes = null;
        /* 1st byte */
        byte ptg = this.reader.ReadByte();
        if ((ptg == 0x19) == true)
        {
            byte firstByte = this.reader.ReadByte();
            // The offset after the 0x19 token decides whether a true branch follows; 0 and 3 skip
            // it, and only values of 7 or more read one.
            int offset = this.reader.ReadInt16();
            switch (offset)
            {
                case 0:
                    break;
                case 3:
                    break;
                default:
                    /* This offsets jump to the True part */
                    if (offset >= 7)
                    {
                        // For example, an offset of 12 reads 5 branch bytes: 3 for this token and
                        // 4 for the following 0x19 token are left out.
                        xlOperandBytes = this.reader.ReadBytes(offset - 4 - 3); //Remove 7, 3 = the byte comparer, 4 is except the attrgoto in case the condition is false
                        xlOperandReader = CreateReader(xlOperandBytes);
                        if ((sheetName == null) || (sheetName.Length == 0))
                        {
                            // With no sheet name the sub-parser is built from the current index
                            // and origins; otherwise it is built from the sheet name.
                            dataFormulaxlOperand = new FormulaParser(xlOperandReader, null, currentIndex, originRow, columnOrigin, useLocalSheet);
                        }
                        else
                        {
                            dataFormulaxlOperand = new FormulaParser(xlOperandReader, null, sheetName, useLocalSheet);
                        }
                        dataFormulaxlOperand.IsArrayContext = this.isArrayContext;
                        dataFormulaxlOperand.ArgumentList = this.argumentList;
                        dataFormulaxlOperand.DataModel = this.dataModel;
                        dataFormulaxlOperand.IsInitialized = this.isInitialized;
                        dataFormulaxlOperand.sheetName = this.sheetName;
                        // The 0x19 token after the true branch is consumed here; its offset is
                        // read but not used.
                        ptg = this.reader.ReadByte();
                        if (ptg == 0x19)
                        {
                            firstByte = this.reader.ReadByte();
                            offset = this.reader.ReadInt16();
                        }
                    }
                    break;
            }
            ptg = this.reader.ReadByte();
            // The next token must be 0x22 or 0x42, followed by 3 bytes that are read and
            // discarded; any other byte throws ArgumentException.
            if (((ptg == 0x22 | ptg == 0x42)) == true)
            {
                byte[] nameXFormatBytes = this.reader.ReadBytes(3);
            }
            else
            {
                throw new System.ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.ErrorParsingIfFunction"));
            }
        }
        // The condition sub-parser receives the same settings as the true-branch parser, so
        // references resolve against the same sheet and origins.
        xlOperatorReader = CreateReader(xlOperatorBytes);
        if ((sheetName == null) || (sheetName.Length == 0))
        {
            dataFormulaxlOperator = new FormulaParser(xlOperatorReader, null, currentIndex, originRow, columnOrigin, useLocalSheet);
        }
        else
        {
            dataFormulaxlOperator = new FormulaParser(xlOperatorReader, null, sheetName, useLocalSheet);
        }
        /* Copy property values */
        dataFormulaxlOperator.isArrayContext = this.isArrayContext;
        dataFormulaxlOperator.ArgumentList = this.argumentList;
        dataFormulaxlOperator.DataModel = this.dataModel;
        dataFormulaxlOperator.IsInitialized = this.isInitialized;
        dataFormulaxlOperator.sheetName = this.sheetName;
        if ((xlOperandReader == null))
        {
            // Each sub-parse may push onto the shared tokens list; on an error, arguments is
            // cleared and the method returns at once.
            tokenOperator = dataFormulaxlOperator.ParseExpression(tokens, newSST, context, oldSST, false, ref error, xlTokenForUnittest);
            if ((!(error == null)))
            {
                arguments.Clear();
                return;
            }
        }
        else
        {
            // The condition is parsed before the true branch so that their output goes onto tokens
            // in formula order.
            tokenOperator = dataFormulaxlOperator.ParseExpression(tokens, newSST, context, oldSST, false, ref error, xlTokenForUnittest);
            if ((!(error == null)))
            {
                arguments.Clear();
                return;
            }
            tokenOperand = dataFormulaxlOperand.ParseExpression(tokens, newSST, context, oldSST, false, ref error, xlTokenForUnittest);
            if ((!(error == null)))
            {
                arguments.Clear();
                return;
            }
        }
        // Warnings from the sub-parsers are merged into this parser's own list.
        warnings.AddWarnings(dataFormulaxlOperator.Warnings);
        if ((dataFormulaxlOperand != null))
        {
            warnings.AddWarnings(dataFormulaxlOperand.Warnings);
        }
        arguments.Add(tokenOperator);
        if ((!(tokenOperand == null)))
        {
            arguments.Add(tokenOperand);
        }
        // SetFunction takes 2 expressions from arguments when there is no true branch and 3 when
        // there is, so the entry below the condition is included as well.
        SetFunction(
            arguments,
            new FarPoint.CalcEngine.IfFunctionInfo(),
            tokenOperand == null ? 2 : 3);
        // Readers are closed only on the success path; the error returns above leave them open.
        xlOperatorReader.Close();
        if ((!(xlOperandReader == null)))
        {
            xlOperandReader.Close();
        }
    }
    #endregion ParseIfFunction method

    #region CreateReader method

    /// <summary>
    /// Create a MemoryStream from the byte data and return BinaryReader of that stream
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private System.IO.BinaryReader CreateReader(byte[] data)
    {
        // The reader sits on a MemoryStream over the given array, so it reads only those bytes,
        // apart from the parent parser's reader.
        MemoryStream readStream = new MemoryStream(data);
        return new BinaryReader(readStream);
    }
    #endregion CreateReader method

    #region AddWarning method

    /// <summary>
    /// Each AddWarning variant records the message and returns CalcError.Name, so a caller can
    /// return the result directly as its error value.
    /// </summary>
    public FarPoint.CalcEngine.CalcError AddWarning(ExcelWarningCode warningCode, string warningMessage)
    {
        warnings.AddWarning(warningMessage, warningCode);
        return FarPoint.CalcEngine.CalcError.Name;
    }
    public FarPoint.CalcEngine.CalcError AddWarningAt(ExcelWarningCode warningCode, string warningMessage, int position, int row, int column)
    {
        // This variant also records a position, row and column with the message.
        warnings.AddWarning(warningMessage, warningCode, position, row, column);
        return FarPoint.CalcEngine.CalcError.Name;
    }
    public FarPoint.CalcEngine.CalcError AddWarningWithDetail(ExcelWarningCode warningCode, string warningMessage, string rangeLocation)
    {
        // This variant attaches a range location text to the message.
        warnings.AddWarning(warningMessage, warningCode, rangeLocation);
        return FarPoint.CalcEngine.CalcError.Name;
    }
    #endregion AddWarning method

    /// <summary>
    /// The data model the parsed formula belongs to; sub-parsers of IF branches take the same one.
    /// </summary>
    internal FarPoint.Win.Spread.Model.ISheetDataModel DataModel
    {
        get
        {
            return dataModel;
        }
        set
        {
            dataModel = value;
        }
    }

    /// <summary>
    /// Reads a string constant: a character count of <paramref name="countSize"/> bytes (1 in a
    /// string token, 2 in an array constant), an option byte whose bit 0 means two bytes a
    /// character, then the characters.
    /// </summary>
    private string ReadStringConstant(BinaryReader source, int countSize)
    {
        // The character count is one byte or a 16-bit value, depending on countSize.
        int count = countSize == 1 ? source.ReadByte() : source.ReadUInt16();
        byte options = source.ReadByte();
        string text;
        if ((options & 0x01) != 0)
        {
            // When bit 0 of the options byte is set, each character takes 2 bytes, so count 3
            // reads 6 bytes as UTF-16.
            text = System.Text.Encoding.Unicode.GetString(source.ReadBytes(count * 2));
        }
        else
        {
            byte[] bytes = source.ReadBytes(count);
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Single-byte text maps each byte straight to the char with the same code, from 0
                // to 255.
                chars[i] = (char)bytes[i];
            }
            text = new string(chars);
        }
        return text;
    }

    /// <summary>
    /// Replaces the top <paramref name="argumentCount"/> expressions of the stack with one call of
    /// <paramref name="function"/> on them, in stack order.
    /// </summary>
    private void SetFunction(ArrayList arguments, FarPoint.CalcEngine.FunctionInfo function, int argumentCount)
    {
        try
        {
            FarPoint.CalcEngine.Expression[] operands = new FarPoint.CalcEngine.Expression[argumentCount];
            // Operands are taken bottom-first, so with stack [x, a, b] and a count of 2, a becomes
            // the first operand and b the second.
            int index = arguments.Count - argumentCount;
            for (int i = 0; i < argumentCount; i++)
            {
                operands[i] = (FarPoint.CalcEngine.Expression)arguments[index + i];
            }
            arguments.RemoveRange(index, argumentCount);
            arguments.Add(new FarPoint.CalcEngine.FunctionExpression(function, operands));
        }
        catch (Exception e)
        {
            // A short stack gives a negative index, and a non-Expression entry fails the cast;
            // both surface as an ExcelException that wraps the original error.
            throw new ExcelException("ExcelFormula.BuildFn", e);
        }
    }

    /// <summary>
    /// WriteReference matches these values by equality to pick its code byte; a value it does not
    /// list writes no code byte.
    /// </summary>
    public enum ArgumentKind
    {
        Default = 1,
        Reference = 2,
        Array = 4,
    }

    internal enum ParseStage
    {
        Start = 0,
        Body = 1,
        End = 2,
    }

    /// <summary>
    /// Cell and Relative change how WriteReference writes row and column fields, and Relative also
    /// selects the 5-byte error token.
    /// </summary>
    internal enum AddressMode
    {
        Default = 0,
        Cell = 1,
        Relative = 2,
    }
}
