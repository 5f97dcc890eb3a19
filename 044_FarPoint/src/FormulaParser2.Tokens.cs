internal partial class FormulaParser2
{
    /// <summary>
    /// Appends one function-call token for function to tokens. There are three outcomes. The
    /// functions in the first list get a 3-byte token: a code byte plus the 16-bit function number.
    /// GROWTH, LINEST, OFFSET and the remaining functions get a 4-byte token: a code byte, an
    /// argument-count byte, then the function number. A one-argument call to a function in neither
    /// list gets no token.
    /// </summary>
    private void AddFunctionToken(System.Collections.ArrayList tokens, FarPoint.Win.Spread.Xlf function, int argCount, FormulaParser2.ArgKind kind)
    {
        byte[] buffer = null;
        System.IO.MemoryStream stream = null;
        System.IO.BinaryWriter writer = null;
        Palette token = Palette.Color0;
        bool fixedArgs;
        // The functions listed here take the 3-byte form, which has no room for an argument count,
        // so argCount is never written for them.
        switch (function)
        {
        case FarPoint.Win.Spread.Xlf.Abs:
        case FarPoint.Win.Spread.Xlf.Acos:
        case FarPoint.Win.Spread.Xlf.Acosh:
        case FarPoint.Win.Spread.Xlf.Asin:
        case FarPoint.Win.Spread.Xlf.Asinh:
        case FarPoint.Win.Spread.Xlf.Atan:
        case FarPoint.Win.Spread.Xlf.Atanh:
        case FarPoint.Win.Spread.Xlf.Atan2:
        case FarPoint.Win.Spread.Xlf.Binomdist:
        case FarPoint.Win.Spread.Xlf.Ceiling:
        case FarPoint.Win.Spread.Xlf.Char:
        case FarPoint.Win.Spread.Xlf.Chidist:
        case FarPoint.Win.Spread.Xlf.Chiinv:
        case FarPoint.Win.Spread.Xlf.Chitest:
        case FarPoint.Win.Spread.Xlf.Clean:
        case FarPoint.Win.Spread.Xlf.Code:
        case FarPoint.Win.Spread.Xlf.Columns:
        case FarPoint.Win.Spread.Xlf.Combin:
        case FarPoint.Win.Spread.Xlf.Confidence:
        case FarPoint.Win.Spread.Xlf.Correl:
        case FarPoint.Win.Spread.Xlf.Cos:
        case FarPoint.Win.Spread.Xlf.Cosh:
        case FarPoint.Win.Spread.Xlf.Countif:
        case FarPoint.Win.Spread.Xlf.Covar:
        case FarPoint.Win.Spread.Xlf.Countblank:
        case FarPoint.Win.Spread.Xlf.Critbinom:
        case FarPoint.Win.Spread.Xlf.Dcount:
        case FarPoint.Win.Spread.Xlf.Dcounta:
        case FarPoint.Win.Spread.Xlf.Dget:
        case FarPoint.Win.Spread.Xlf.Dmax:
        case FarPoint.Win.Spread.Xlf.Dmin:
        case FarPoint.Win.Spread.Xlf.Daverage:
        case FarPoint.Win.Spread.Xlf.Dproduct:
        case FarPoint.Win.Spread.Xlf.Dstdev:
        case FarPoint.Win.Spread.Xlf.Dstdevp:
        case FarPoint.Win.Spread.Xlf.Dsum:
        case FarPoint.Win.Spread.Xlf.Dvar:
        case FarPoint.Win.Spread.Xlf.Dvarp:
        case FarPoint.Win.Spread.Xlf.Date:
        case FarPoint.Win.Spread.Xlf.Datedif:
        case FarPoint.Win.Spread.Xlf.Datevalue:
        case FarPoint.Win.Spread.Xlf.Day:
        case FarPoint.Win.Spread.Xlf.Degrees:
        case FarPoint.Win.Spread.Xlf.Echo:
        case FarPoint.Win.Spread.Xlf.ErrorType:
        case FarPoint.Win.Spread.Xlf.Even:
        case FarPoint.Win.Spread.Xlf.Exact:
        case FarPoint.Win.Spread.Xlf.Exp:
        case FarPoint.Win.Spread.Xlf.Expondist:
        case FarPoint.Win.Spread.Xlf.Fact:
        case FarPoint.Win.Spread.Xlf.False:
        case FarPoint.Win.Spread.Xlf.Fdist:
        case FarPoint.Win.Spread.Xlf.Finv:
        case FarPoint.Win.Spread.Xlf.Fisher:
        case FarPoint.Win.Spread.Xlf.Fisherinv:
        case FarPoint.Win.Spread.Xlf.Floor:
        case FarPoint.Win.Spread.Xlf.Forecast:
        case FarPoint.Win.Spread.Xlf.Frequency:
        case FarPoint.Win.Spread.Xlf.Ftest:
        case FarPoint.Win.Spread.Xlf.Gammadist:
        case FarPoint.Win.Spread.Xlf.Gammainv:
        case FarPoint.Win.Spread.Xlf.Gammaln:
        case FarPoint.Win.Spread.Xlf.Hour:
        case FarPoint.Win.Spread.Xlf.Hypgeomdist:
        case FarPoint.Win.Spread.Xlf.Int:
        case FarPoint.Win.Spread.Xlf.Intercept:
        case FarPoint.Win.Spread.Xlf.Isblank:
        case FarPoint.Win.Spread.Xlf.Iserr:
        case FarPoint.Win.Spread.Xlf.Iserror:
        case FarPoint.Win.Spread.Xlf.Islogical:
        case FarPoint.Win.Spread.Xlf.Isna:
        case FarPoint.Win.Spread.Xlf.Isnontext:
        case FarPoint.Win.Spread.Xlf.Isnumber:
        case FarPoint.Win.Spread.Xlf.Ispmt:
        case FarPoint.Win.Spread.Xlf.Isref:
        case FarPoint.Win.Spread.Xlf.Istext:
        case FarPoint.Win.Spread.Xlf.Large:
        case FarPoint.Win.Spread.Xlf.Len:
        case FarPoint.Win.Spread.Xlf.Ln:
        case FarPoint.Win.Spread.Xlf.Log10:
        case FarPoint.Win.Spread.Xlf.Loginv:
        case FarPoint.Win.Spread.Xlf.Lognormdist:
        case FarPoint.Win.Spread.Xlf.Lower:
        case FarPoint.Win.Spread.Xlf.Mdeterm:
        case FarPoint.Win.Spread.Xlf.Mid:
        case FarPoint.Win.Spread.Xlf.Minute:
        case FarPoint.Win.Spread.Xlf.Minverse:
        case FarPoint.Win.Spread.Xlf.Mirr:
        case FarPoint.Win.Spread.Xlf.Mmult:
        case FarPoint.Win.Spread.Xlf.Mod:
        case FarPoint.Win.Spread.Xlf.Month:
        case FarPoint.Win.Spread.Xlf.N:
        case FarPoint.Win.Spread.Xlf.Na:
        case FarPoint.Win.Spread.Xlf.Negbinomdist:
        case FarPoint.Win.Spread.Xlf.Normdist:
        case FarPoint.Win.Spread.Xlf.Norminv:
        case FarPoint.Win.Spread.Xlf.Normsdist:
        case FarPoint.Win.Spread.Xlf.Normsinv:
        case FarPoint.Win.Spread.Xlf.Not:
        case FarPoint.Win.Spread.Xlf.Now:
        case FarPoint.Win.Spread.Xlf.Odd:
        case FarPoint.Win.Spread.Xlf.Pearson:
        case FarPoint.Win.Spread.Xlf.Percentile:
        case FarPoint.Win.Spread.Xlf.Permut:
        case FarPoint.Win.Spread.Xlf.Pi:
        case FarPoint.Win.Spread.Xlf.Poisson:
        case FarPoint.Win.Spread.Xlf.Power:
        case FarPoint.Win.Spread.Xlf.Proper:
        case FarPoint.Win.Spread.Xlf.Quartile:
        case FarPoint.Win.Spread.Xlf.Radians:
        case FarPoint.Win.Spread.Xlf.Rand:
        case FarPoint.Win.Spread.Xlf.Replace:
        case FarPoint.Win.Spread.Xlf.Rept:
        case FarPoint.Win.Spread.Xlf.Round:
        case FarPoint.Win.Spread.Xlf.Rounddown:
        case FarPoint.Win.Spread.Xlf.Roundup:
        case FarPoint.Win.Spread.Xlf.Rows:
        case FarPoint.Win.Spread.Xlf.Rsq:
        case FarPoint.Win.Spread.Xlf.Second:
        case FarPoint.Win.Spread.Xlf.Sign:
        case FarPoint.Win.Spread.Xlf.Sin:
        case FarPoint.Win.Spread.Xlf.Sinh:
        case FarPoint.Win.Spread.Xlf.Slope:
        case FarPoint.Win.Spread.Xlf.Sln:
        case FarPoint.Win.Spread.Xlf.Small:
        case FarPoint.Win.Spread.Xlf.Sqrt:
        case FarPoint.Win.Spread.Xlf.Standardize:
        case FarPoint.Win.Spread.Xlf.Steyx:
        case FarPoint.Win.Spread.Xlf.Sumx2my2:
        case FarPoint.Win.Spread.Xlf.Sumx2py2:
        case FarPoint.Win.Spread.Xlf.Sumxmy2:
        case FarPoint.Win.Spread.Xlf.Syd:
        case FarPoint.Win.Spread.Xlf.T:
        case FarPoint.Win.Spread.Xlf.Tan:
        case FarPoint.Win.Spread.Xlf.Tanh:
        case FarPoint.Win.Spread.Xlf.Tdist:
        case FarPoint.Win.Spread.Xlf.Time:
        case FarPoint.Win.Spread.Xlf.Timevalue:
        case FarPoint.Win.Spread.Xlf.Tinv:
        case FarPoint.Win.Spread.Xlf.Today:
        case FarPoint.Win.Spread.Xlf.Transpose:
        case FarPoint.Win.Spread.Xlf.Trim:
        case FarPoint.Win.Spread.Xlf.Trimmean:
        case FarPoint.Win.Spread.Xlf.True:
        case FarPoint.Win.Spread.Xlf.Ttest:
        case FarPoint.Win.Spread.Xlf.Type:
        case FarPoint.Win.Spread.Xlf.Upper:
        case FarPoint.Win.Spread.Xlf.Value:
        case FarPoint.Win.Spread.Xlf.Weibull:
        case FarPoint.Win.Spread.Xlf.Year:
            fixedArgs = true;
            break;
        default:
            fixedArgs = false;
            break;
        }
        // For these functions, Value and Reference share the Color65 code and Array gets Color97.
        if (fixedArgs)
        {
            if ((kind == FormulaParser2.ArgKind.Value) || (kind == FormulaParser2.ArgKind.Reference))
            {
                token = Palette.Color65;
            }
            else if (kind == FormulaParser2.ArgKind.Array)
            {
                token = Palette.Color97;
            }
            // One code byte plus the 16-bit function number.
            buffer = new byte[3];
        }
        else if (function == FarPoint.Win.Spread.Xlf.Growth)
        {
            // GROWTH and LINEST always get the Color98 code, whatever kind is passed.
            token = Palette.Color98;
            buffer = new byte[4];
        }
        else if (function == FarPoint.Win.Spread.Xlf.Linest)
        {
            token = Palette.Color98;
            buffer = new byte[4];
        }
        else if (function == FarPoint.Win.Spread.Xlf.Offset)
        {
            // OFFSET is the only function here whose code depends on kind: Reference gives
            // Color34, and any other kind gives Color66.
            token = ((kind == FormulaParser2.ArgKind.Reference) ? (Palette.Color34) : (Palette.Color66));
            buffer = new byte[4];
        }
        else
        {
            // This second list is consulted only for functions outside the first list that are not
            // GROWTH, LINEST or OFFSET.
            bool variableArgs;
            switch (function)
            {
            case FarPoint.Win.Spread.Xlf.And:
            case FarPoint.Win.Spread.Xlf.Address:
            case FarPoint.Win.Spread.Xlf.Average:
            case FarPoint.Win.Spread.Xlf.AverageA:
            case FarPoint.Win.Spread.Xlf.Avedev:
            case FarPoint.Win.Spread.Xlf.Betadist:
            case FarPoint.Win.Spread.Xlf.Betainv:
            case FarPoint.Win.Spread.Xlf.Choose:
            case FarPoint.Win.Spread.Xlf.Column:
            case FarPoint.Win.Spread.Xlf.Concatenate:
            case FarPoint.Win.Spread.Xlf.Count:
            case FarPoint.Win.Spread.Xlf.Counta:
            case FarPoint.Win.Spread.Xlf.Days360:
            case FarPoint.Win.Spread.Xlf.Db:
            case FarPoint.Win.Spread.Xlf.Ddb:
            case FarPoint.Win.Spread.Xlf.Devsq:
            case FarPoint.Win.Spread.Xlf.Dollar:
            case FarPoint.Win.Spread.Xlf.Find:
            case FarPoint.Win.Spread.Xlf.Fixed:
            case FarPoint.Win.Spread.Xlf.Fv:
            case FarPoint.Win.Spread.Xlf.Geomean:
            case FarPoint.Win.Spread.Xlf.Harmean:
            case FarPoint.Win.Spread.Xlf.Index:
            case FarPoint.Win.Spread.Xlf.Ipmt:
            case FarPoint.Win.Spread.Xlf.Irr:
            case FarPoint.Win.Spread.Xlf.Kurt:
            case FarPoint.Win.Spread.Xlf.Left:
            case FarPoint.Win.Spread.Xlf.Log:
            case FarPoint.Win.Spread.Xlf.Logest:
            case FarPoint.Win.Spread.Xlf.Max:
            case FarPoint.Win.Spread.Xlf.MaxA:
            case FarPoint.Win.Spread.Xlf.Median:
            case FarPoint.Win.Spread.Xlf.Min:
            case FarPoint.Win.Spread.Xlf.MinA:
            case FarPoint.Win.Spread.Xlf.Mode:
            case FarPoint.Win.Spread.Xlf.Nper:
            case FarPoint.Win.Spread.Xlf.Npv:
            case FarPoint.Win.Spread.Xlf.Or:
            case FarPoint.Win.Spread.Xlf.Percentrank:
            case FarPoint.Win.Spread.Xlf.Prob:
            case FarPoint.Win.Spread.Xlf.Product:
            case FarPoint.Win.Spread.Xlf.Pmt:
            case FarPoint.Win.Spread.Xlf.Ppmt:
            case FarPoint.Win.Spread.Xlf.Pv:
            case FarPoint.Win.Spread.Xlf.Rank:
            case FarPoint.Win.Spread.Xlf.Rate:
            case FarPoint.Win.Spread.Xlf.Right:
            case FarPoint.Win.Spread.Xlf.Roman:
            case FarPoint.Win.Spread.Xlf.Row:
            case FarPoint.Win.Spread.Xlf.Skew:
            case FarPoint.Win.Spread.Xlf.Search:
            case FarPoint.Win.Spread.Xlf.Stdev:
            case FarPoint.Win.Spread.Xlf.StDevA:
            case FarPoint.Win.Spread.Xlf.Stdevp:
            case FarPoint.Win.Spread.Xlf.StDevPA:
            case FarPoint.Win.Spread.Xlf.Substitute:
            case FarPoint.Win.Spread.Xlf.Subtotal:
            case FarPoint.Win.Spread.Xlf.Sum:
            case FarPoint.Win.Spread.Xlf.Sumif:
            case FarPoint.Win.Spread.Xlf.Sumproduct:
            case FarPoint.Win.Spread.Xlf.Sumsq:
            case FarPoint.Win.Spread.Xlf.Trend:
            case FarPoint.Win.Spread.Xlf.Trunc:
            case FarPoint.Win.Spread.Xlf.Var:
            case FarPoint.Win.Spread.Xlf.VarA:
            case FarPoint.Win.Spread.Xlf.Varp:
            case FarPoint.Win.Spread.Xlf.VarPA:
            case FarPoint.Win.Spread.Xlf.Vdb:
            case FarPoint.Win.Spread.Xlf.Weekday:
            case FarPoint.Win.Spread.Xlf.Ztest:
                variableArgs = true;
                break;
            default:
                variableArgs = false;
                break;
            }
            // A function outside both lists called with exactly one argument returns before
            // anything is added, so tokens is left unchanged. With any other count it falls
            // through to the 4-byte Color66 form, the same as the functions in this list.
            if ((!variableArgs) && (argCount == 1))
            {
                return;
            }
            token = Palette.Color66;
            buffer = new byte[4];
        }
        // The MemoryStream wraps the fixed buffer and cannot grow. Each branch below must
        // therefore write exactly as many bytes as buffer was sized for: writing more throws, and
        // writing fewer leaves trailing zero bytes.
        stream = new System.IO.MemoryStream(buffer);
        writer = new System.IO.BinaryWriter(stream);
        // Each Palette member is mapped to its code byte. The 4-byte forms also write argCount,
        // which the byte cast cuts to its low eight bits, so 300 is written as 44.
        if (token == Palette.Color65)
        {
            writer.Write((byte)(65));
        }
        else if (token == Palette.Color97)
        {
            writer.Write((byte)(97));
        }
        else if (token == Palette.Color66)
        {
            writer.Write((byte)(66));
            writer.Write((byte)argCount);
        }
        else if (token == Palette.Color98)
        {
            writer.Write((byte)(98));
            writer.Write((byte)argCount);
        }
        else if (token == Palette.Color34)
        {
            // Unlike the branches above, this one writes the Palette member's own underlying value
            // as the code byte instead of a literal; only OFFSET with Reference reaches it.
            writer.Write((byte)token);
            writer.Write((byte)argCount);
        }
        // The enum value of function is written as a little-endian 16-bit number in the last two
        // bytes, after the code byte and any count byte.
        writer.Write((System.Int16)function);
        writer.Close();
        // Closing the writer also closes the stream, but the byte array stays usable and is what
        // gets stored in tokens.
        tokens.Add(buffer);
    }
    /// <summary>
    /// Write the internal evaluate object in the biff buffer
    /// </summary>
    /// <param name="operands"> the token buffers of the condition and the branches </param>
    /// <param name="tokens"> the biff buffer array </param>
    /// <param name="kind"> the kind of value the function returns </param>
    private void AddIfTokens(System.Collections.ArrayList operands, System.Collections.ArrayList tokens, FormulaParser2.ArgKind kind)
    {
        // operands holds the already encoded condition, the true branch and, optionally, the false
        // branch. Indexes 0 and 1 are read unconditionally, so at least two entries are required.
        int count = operands.Count;
        System.Int16 size = 0;
        byte[] buffer = null;
        System.IO.MemoryStream stream = null;
        System.IO.BinaryWriter writer = null;
        System.Int16 jump = 0;
        // The buffer needs one 4-byte control token per operand plus a 4-byte closing token, so
        // this sum is exact. Example: operand lengths 3, 5 and 7 give 3+5+7+3*4+4 = 31 bytes.
        for (int index = 0; index < count; index++)
        {
            size += (System.Int16)((byte[])operands[index]).Length;
            size += 4;
        }
        size += 4;
        buffer = new byte[((int)size)];
        stream = new System.IO.MemoryStream(buffer);
        writer = new System.IO.BinaryWriter(stream);
        // The condition comes first, followed by a (25, 2) control token. Its 16-bit operand is
        // the true branch's length plus 4, so it spans the true branch and the control token after
        // it; a 5-byte true branch gives 9.
        writer.Write((byte[])operands[0]);
        writer.Write((byte)(25));
        writer.Write((byte)(2));
        jump = (System.Int16)(((byte[])operands[1]).Length + 4);
        writer.Write(jump);
        writer.Write((byte[])operands[1]);
        // After the true branch comes a (25, 8) token. Its operand spans the false branch and its
        // 4-byte trailing token, plus 3. A 7-byte false branch gives 7+4+3 = 14; with no false
        // branch it is just 3. In the 31-byte example this operand sits at bytes 14-15, and 16+14
        // lands on byte 30, the last byte of the buffer.
        writer.Write((byte)(25));
        writer.Write((byte)(8));
        if (count == 3)
        {
            jump = (System.Int16)(((byte[])operands[2]).Length + 4);
        }
        else
        {
            jump = 0;
        }
        jump += 3;
        writer.Write(jump);
        // When a false branch is present, it is followed by its own (25, 8) token with the fixed
        // operand 3, the same 3 that ends the previous jump.
        if (count == 3)
        {
            writer.Write((byte[])operands[2]);
            writer.Write((byte)(25));
            writer.Write((byte)(8));
            writer.Write((System.Int16)(3));
        }
        // The closing 4-byte token has the same layout as AddFunctionToken's Color66 form. It
        // holds code 66 for Value or 34 for any other kind, the operand count (2 or 3), and the
        // 16-bit value 1.
        if (kind == FormulaParser2.ArgKind.Value)
        {
            writer.Write((byte)(66));
        }
        else
        {
            writer.Write((byte)(34));
        }
        writer.Write((byte)count);
        writer.Write((System.Int16)(1));
        writer.Close();
        tokens.Add(buffer);
    }
    /// <summary>
    /// operands[0] is an index expression and each later entry is an already encoded choice;
    /// operands needs at least one entry. The output is the index expression, then a (25, 4) token
    /// carrying the number of choices, then a table of 16-bit offsets. Each choice follows, with a
    /// (25, 8) token after it, and a closing 4-byte token ends the buffer.
    /// </summary>
    private void AddChooseTokens(System.Collections.ArrayList operands, System.Collections.ArrayList tokens)
    {
        int count = operands.Count;
        System.Int16 size = 0;
        byte[] buffer = null;
        System.IO.MemoryStream stream = null;
        System.IO.BinaryWriter writer = null;
        // The offset table has count entries, one more than the number of choices, and takes
        // count*2 bytes. Offsets are measured from the start of the table, so the first entry
        // equals the table size itself.
        System.Int16[] offsets = new System.Int16[count];
        System.Int16 offset = (System.Int16)(count * 2);
        offsets[0] = offset;
        int index = 1;
        // Each choice adds its length plus its 4-byte trailing token. As a result, each entry
        // points at the start of the next choice, and the last entry points at the closing token.
        // Example: three operands with choice lengths 5 and 6 give offsets 6, 15 and 25.
        for (; index < count; index++)
        {
            offset += (System.Int16)(((byte[])operands[index]).Length + 4);
            offsets[index] = offset;
        }
        // The total is the index expression, the 4-byte (25, 4) token, the table plus all choices
        // and their trailing tokens (the final offset), and the 4-byte closing token. With a
        // 3-byte index expression the example gives 3+4+25+4 = 36.
        size += (System.Int16)((byte[])operands[0]).Length;
        size += 4;
        size += offset;
        size += 4;
        buffer = new byte[((int)size)];
        stream = new System.IO.MemoryStream(buffer);
        writer = new System.IO.BinaryWriter(stream);
        writer.Write((byte[])operands[0]);
        writer.Write((byte)(25));
        writer.Write((byte)(4));
        writer.Write((System.Int16)(count - 1));
        for (index = 0; index < count; index++)
        {
            writer.Write(offsets[index]);
        }
        // Each trailing operand is computed from the stream position, which sits just past the 25
        // and 8 bytes. The value is size minus that position, minus the 2 operand bytes, minus 1.
        // In the 36-byte example the first operand is written at position 20, giving 13, and the
        // second at 30, giving 3; both reach the last byte of the buffer.
        for (index = 1; index < count; index++)
        {
            writer.Write((byte[])operands[index]);
            writer.Write((byte)(25));
            writer.Write((byte)(8));
            writer.Write((System.Int16)(((size - stream.Position) - 2) - 1));
        }
        // The closing token holds code 66, the operand count including the index expression, and
        // the 16-bit value 100.
        writer.Write((byte)(66));
        writer.Write((byte)count);
        writer.Write((System.Int16)(100));
        writer.Close();
        tokens.Add(buffer);
    }
    /// <summary>
    /// Always appends a 4-byte token chosen by the expression's argument count. Exactly one
    /// argument gives a (25, 16) control token whose operand is that count, 1. Any other count
    /// gives code 66, the count as a byte, and the 16-bit value 4.
    /// </summary>
    private void AddArgCountToken(FarPoint.CalcEngine.FunctionExpression function, System.Collections.ArrayList tokens)
    {
        byte[] buffer = new byte[4];
        System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer);
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        if (function.ArgCount == 1)
        {
            writer.Write((byte)(25));
            writer.Write((byte)(16));
            writer.Write((System.Int16)function.ArgCount);
        }
        else
        {
            writer.Write((byte)(66));
            writer.Write((byte)function.ArgCount);
            writer.Write((System.Int16)(4));
        }
        writer.Close();
        tokens.Add(buffer);
    }
    /// <summary>
    /// Appends one byte holding the Palette member's underlying value, cast to a byte.
    /// AddMissingArgumentToken calls it with Color21.
    /// </summary>
    private void AddOperatorToken(System.Collections.ArrayList tokens, Palette token)
    {
        byte[] buffer = new byte[1];
        buffer[0] = (byte)token;
        tokens.Add(buffer);
    }
    /// <summary>
    /// Appends a name-reference token. A sheetIndex of -1 selects the 5-byte form: code, name
    /// index, then a zero. Any other value selects the 7-byte form, which inserts a 16-bit sheet
    /// number after the code.
    /// </summary>
    private void AddCellReferenceToken(System.Collections.ArrayList tokens, System.Int16 nameIndex, FormulaParser2.ArgKind kind, System.Int16 sheetIndex)
    {
        bool external = !(sheetIndex == -1);
        // These sizes match the writes below exactly: 1+2+2 bytes, or 1+2+2+2 bytes with a sheet.
        int size = (external) ? (7) : (5);
        byte[] buffer = new byte[size];
        System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer);
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        if (external)
        {
            // In an external workbook, only _isFirstSheet chooses between 57 and 121, and kind is
            // ignored. Otherwise Reference and Value have fixed codes, and only the other kinds
            // fall back to the first-sheet test.
            if (this._isExternalWorkbook)
            {
                if (this._isFirstSheet)
                {
                    writer.Write((byte)(57));
                }
                else
                {
                    writer.Write((byte)(121));
                }
                // The sheet number is raised by one when _hasSheetOffset is set, so sheetIndex 2
                // is written as 3.
                writer.Write((System.UInt16)(sheetIndex + ((this._hasSheetOffset) ? (1) : (0))));
            }
            else
            {
                if (kind == FormulaParser2.ArgKind.Reference)
                {
                    writer.Write((byte)(57));
                }
                else if (kind == FormulaParser2.ArgKind.Value)
                {
                    writer.Write((byte)(89));
                }
                else if (this._isFirstSheet)
                {
                    writer.Write((byte)(57));
                }
                else
                {
                    writer.Write((byte)(121));
                }
                writer.Write((System.UInt16)(sheetIndex + ((this._hasSheetOffset) ? (1) : (0))));
            }
        }
        else if (kind == FormulaParser2.ArgKind.Reference)
        {
            // Same-sheet codes depend on kind alone: 35 for Reference, 99 for Array, 67 for
            // anything else.
            writer.Write((byte)(35));
        }
        else if (kind == FormulaParser2.ArgKind.Array)
        {
            writer.Write((byte)(99));
        }
        else
        {
            writer.Write((byte)(67));
        }
        // nameIndex is stored one-based, so 0 is written as 1. The trailing 16-bit zero fills the
        // last two bytes.
        writer.Write((System.Int16)(nameIndex + 1));
        writer.Write((System.Int16)0);
        writer.Close();
        tokens.Add(buffer);
    }
    /// <summary>
    /// Appends a 2-byte token: code 28 followed by one byte for the error. Any CalcError not listed
    /// here keeps code 0, the same byte as Null.
    /// </summary>
    private void AddErrorToken(System.Collections.ArrayList tokens, FarPoint.CalcEngine.CalcError error)
    {
        byte[] buffer = new byte[2];
        System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer);
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        byte code = 0;
        writer.Write((byte)(28));
        if (error == FarPoint.CalcEngine.CalcError.DivideByZero)
        {
            code = 7;
        }
        else if (error == FarPoint.CalcEngine.CalcError.Name)
        {
            code = 29;
        }
        else if (error == FarPoint.CalcEngine.CalcError.NotAvailable)
        {
            code = 42;
        }
        else if (error == FarPoint.CalcEngine.CalcError.Null)
        {
            code = 0;
        }
        else if (error == FarPoint.CalcEngine.CalcError.Number)
        {
            code = 36;
        }
        else if (error == FarPoint.CalcEngine.CalcError.Reference)
        {
            code = 23;
        }
        else if (error == FarPoint.CalcEngine.CalcError.Value)
        {
            code = 15;
        }
        writer.Write(code);
        writer.Close();
        tokens.Add(buffer);
    }
    private void AddMissingArgumentToken(System.Collections.ArrayList tokens)
    {
        this.AddOperatorToken(tokens, Palette.Color21);
    }
    /// <summary>
    /// Appends a token for a cell or range on another source. A null source, or one missing from
    /// _externalSources, yields the same 2-byte token AddErrorToken writes for CalcError.Reference.
    /// Otherwise a 7-byte cell form or an 11-byte range form is built. Both start with a code byte
    /// and a 16-bit sheet number taken from the source's position in sources.
    /// </summary>
    private void AddExternalReferenceToken(System.Collections.ArrayList tokens, FarPoint.CalcEngine.ExternalReferenceExpression reference, System.Collections.ArrayList sources, FormulaParser2.ArgKind kind, FormulaParser2.ReferenceMode mode)
    {
        byte[] buffer = null;
        System.UInt16 flags = 0;
        System.UInt16 row = 0;
        System.UInt16 column = 0;
        System.IO.MemoryStream stream = null;
        System.IO.BinaryWriter writer = null;
        int sourceIndex = -1;
        // These checks only add warnings. The token is still written, and out-of-range values are
        // cut to 16 bits by the casts below.
        if ((reference.Column + reference.ColumnCount) > 256)
        {
            this.AddWarning(FarPoint.Excel.ExcelWarningCode.ReferenceColumnsOutsideExcel, ("Reference columns are greater than the Excel maximum of 256: Column=" + reference.Column.ToString(System.Globalization.CultureInfo.InvariantCulture)) + " Column Count=" + reference.ColumnCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        if ((reference.Row + reference.RowCount) > 65536)
        {
            this.AddWarning(FarPoint.Excel.ExcelWarningCode.ReferenceColumnsOutsideExcel, ("Reference rows are greater than the Excel maximum of 65536: Row=" + reference.Row.ToString(System.Globalization.CultureInfo.InvariantCulture)) + " Row Count=" + reference.RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        // relative is true only for ReferenceMode.Relative. In that mode the relative row and
        // column parts are written as the raw values from reference instead of the shifted values
        // computed below.
        bool relative = mode == FormulaParser2.ReferenceMode.Relative;
        if (reference.Source == null)
        {
            // These are the same bytes AddErrorToken writes for CalcError.Reference.
            buffer = new byte[2];
            stream = new System.IO.MemoryStream(buffer);
            writer = new System.IO.BinaryWriter(stream);
            writer.Write((byte)(28));
            writer.Write((byte)(23));
        }
        else
        {
            // sources collects every source seen, and a source's position in it becomes the sheet
            // number. A new source is appended, and ArrayList.Add returns its index. This happens
            // even when the source later turns out to be missing from _externalSources.
            System.Int16 sheetIndex = (System.Int16)sources.IndexOf(reference.Source);
            if (sheetIndex == -1)
            {
                sheetIndex = (System.Int16)sources.Add(reference.Source);
            }
            // The position in _externalSources indexes _rowOffsets and _columnOffsets, which must
            // therefore have an entry for each source found here.
            sourceIndex = this._externalSources.IndexOf(reference.Source);
            if (sourceIndex == -1)
            {
                buffer = new byte[2];
                stream = new System.IO.MemoryStream(buffer);
                writer = new System.IO.BinaryWriter(stream);
                writer.Write((byte)(28));
                writer.Write((byte)(23));
            }
            else
            {
                // A relative row is shifted by baseColumn. An absolute row is shifted by the
                // source's row offset, but only when not in an external workbook or when Row is
                // not negative, and only if the sum is not negative; otherwise row stays 0.
                if (reference.RowRelative)
                {
                    row = (System.UInt16)(reference.Row + this.baseColumn);
                }
                else if ((!this._isExternalWorkbook) || (reference.Row > (-1)))
                {
                    if (((int)_rowOffsets[sourceIndex]) + reference.Row >= 0)
                    {
                        row = (System.UInt16)(((int)_rowOffsets[sourceIndex]) + reference.Row);
                    }
                }
                // The column follows the same rule, using _baseColumn and the column offset. A sum
                // outside 0..65535 also leaves column at 0.
                if (reference.ColumnRelative)
                {
                    column = (System.UInt16)(reference.Column + this._baseColumn);
                }
                else if ((!this._isExternalWorkbook) || (reference.Column > (-1)))
                {
                    int columnValue = ((int)_columnOffsets[sourceIndex]) + reference.Column;
                    if ((columnValue >= 0) && (columnValue <= 65535))
                    {
                        column = (System.UInt16)columnValue;
                    }
                }
                // The range form is a code byte, the 16-bit sheet, the first and last rows, then
                // the first and last columns, each as a 16-bit value carrying flags: 1+2+2+2+2+2 =
                // 11 bytes.
                if (reference is FarPoint.CalcEngine.ExternalRangeExpression)
                {
                    // In an external workbook the code depends only on _isFirstSheet. Otherwise it
                    // depends on kind: 123 for Array, 91 for Value, 59 for anything else.
                    if (this._isExternalWorkbook)
                    {
                        buffer = new byte[11];
                        stream = new System.IO.MemoryStream(buffer);
                        writer = new System.IO.BinaryWriter(stream);
                        if (this._isFirstSheet)
                        {
                            writer.Write((byte)(59));
                        }
                        else
                        {
                            writer.Write((byte)(123));
                        }
                        writer.Write((System.Int16)(sheetIndex + ((this._hasSheetOffset) ? (1) : (0))));
                    }
                    else
                    {
                        buffer = new byte[11];
                        stream = new System.IO.MemoryStream(buffer);
                        writer = new System.IO.BinaryWriter(stream);
                        if (kind == FormulaParser2.ArgKind.Array)
                        {
                            writer.Write((byte)(123));
                        }
                        else if (kind == FormulaParser2.ArgKind.Value)
                        {
                            writer.Write((byte)(91));
                        }
                        else
                        {
                            writer.Write((byte)(59));
                        }
                        writer.Write((System.Int16)(sheetIndex + ((this._hasSheetOffset) ? (1) : (0))));
                    }
                    writer.Write((System.Int16)((relative && reference.RowRelative) ? reference.Row : row));
                    // For a relative row, the last row is Row+RowCount-1 shifted by baseColumn. A
                    // negative absolute Row gives 65535. Otherwise it is Row+RowCount-1 plus the
                    // row offset; for example, Row 4, RowCount 3 and offset 10 give 16.
                    if (reference.RowRelative)
                    {
                        row = (System.UInt16)(((reference.Row + reference.RowCount) - 1) + this.baseColumn);
                    }
                    else if (reference.Row < 0)
                    {
                        row = 65535;
                    }
                    else
                    {
                        row = (System.UInt16)(((reference.Row + reference.RowCount) - 1) + ((int)_rowOffsets[sourceIndex]));
                    }
                    writer.Write((System.Int16)((reference.RowRelative && relative) ? (reference.Row + reference.RowCount) - 1 : row));
                    // The mask keeps 8 bits of a relative column and 14 bits of an absolute one,
                    // so a negative relative offset is stored in two's complement: -2 becomes 254.
                    System.UInt16 mask = 0;
                    if (reference.ColumnRelative)
                    {
                        mask = 255;
                    }
                    else
                    {
                        mask = 16383;
                    }
                    // Bit 15 (32768) marks a relative row and bit 14 (16384) a relative column;
                    // the column fills the bits below. Example: absolute column 5 with a relative
                    // row gives 32768+5 = 32773.
                    flags = (System.UInt16)((((reference.RowRelative) ? (32768) : (0)) + ((reference.ColumnRelative) ? (16384) : (0))) + (((relative && reference.ColumnRelative) ? reference.Column : column) & mask));
                    writer.Write(flags);
                    // The last column mirrors the last row. A relative column uses _baseColumn, a
                    // negative absolute Column gives 255, and otherwise it is Column+ColumnCount-1
                    // plus the column offset.
                    if (reference.ColumnRelative)
                    {
                        column = (System.UInt16)(reference.Column + reference.ColumnCount - 1 + this._baseColumn);
                    }
                    else if (reference.Column < 0)
                    {
                        column = 255;
                    }
                    else
                    {
                        column = (System.UInt16)(((reference.Column + reference.ColumnCount) - 1) + ((int)_columnOffsets[sourceIndex]));
                    }
                    flags = (System.UInt16)((((reference.RowRelative) ? (32768) : (0)) + ((reference.ColumnRelative) ? (16384) : (0))) + (((relative && reference.ColumnRelative) ? reference.Column + reference.ColumnCount - 1 : column) & mask));
                    writer.Write(flags);
                }
                else
                {
                    // The cell form is a code byte, the 16-bit sheet, the 16-bit row, and the
                    // 16-bit column with flags: 1+2+2+2 = 7 bytes. Reference gives 58 and Value
                    // gives 90. Other kinds get 122, except outside an external workbook, where
                    // _isFirstSheet selects 58 instead.
                    if (this._isExternalWorkbook)
                    {
                        buffer = new byte[7];
                        stream = new System.IO.MemoryStream(buffer);
                        writer = new System.IO.BinaryWriter(stream);
                        if (kind == FormulaParser2.ArgKind.Reference)
                        {
                            writer.Write((byte)(58));
                        }
                        else if (kind == FormulaParser2.ArgKind.Value)
                        {
                            writer.Write((byte)(90));
                        }
                        else
                        {
                            writer.Write((byte)(122));
                        }
                        writer.Write((System.UInt16)(sheetIndex + ((this._hasSheetOffset) ? (1) : (0))));
                    }
                    else
                    {
                        buffer = new byte[7];
                        stream = new System.IO.MemoryStream(buffer);
                        writer = new System.IO.BinaryWriter(stream);
                        if (kind == FormulaParser2.ArgKind.Reference)
                        {
                            writer.Write((byte)(58));
                        }
                        else if (kind == FormulaParser2.ArgKind.Value)
                        {
                            writer.Write((byte)(90));
                        }
                        else if (this._isFirstSheet)
                        {
                            writer.Write((byte)(58));
                        }
                        else
                        {
                            writer.Write((byte)(122));
                        }
                        writer.Write((System.UInt16)(sheetIndex + ((this._hasSheetOffset) ? (1) : (0))));
                    }
                    bool columnMode = mode == FormulaParser2.ReferenceMode.Column;
                    relative = mode == FormulaParser2.ReferenceMode.Relative;
                    // Column mode writes 0 for every absolute part instead of the computed row and
                    // column, keeping only the relative offsets.
                    if (columnMode)
                    {
                        writer.Write((System.Int16)((reference.RowRelative) ? (reference.Row) : (0)));
                        System.UInt16 columnMask = 0;
                        if (reference.ColumnRelative)
                        {
                            columnMask = 255;
                        }
                        else
                        {
                            columnMask = 16383;
                        }
                        flags = (System.UInt16)((((reference.RowRelative) ? (32768) : (0)) + ((reference.ColumnRelative) ? (16384) : (0))) + (((reference.ColumnRelative) ? reference.Column : 0) & columnMask));
                    }
                    else if (relative)
                    {
                        // Relative mode writes the raw offsets for relative parts and the computed
                        // values for absolute parts.
                        writer.Write((System.Int16)((reference.RowRelative) ? (reference.Row) : row));
                        System.UInt16 relativeMask = 0;
                        if (reference.ColumnRelative)
                        {
                            relativeMask = 255;
                        }
                        else
                        {
                            relativeMask = 16383;
                        }
                        if (reference.ColumnRelative)
                        {
                            flags = (System.UInt16)((((reference.RowRelative) ? (32768) : (0)) + 16384) + (reference.Column & relativeMask));
                        }
                        else
                        {
                            flags = (System.UInt16)(((reference.RowRelative) ? (32768) : (0)) + (column & relativeMask));
                        }
                    }
                    else
                    {
                        // Any other mode writes the computed row and column from above, together
                        // with the relative flags.
                        writer.Write((System.Int16)row);
                        System.UInt16 cellMask = 0;
                        if (reference.ColumnRelative)
                        {
                            cellMask = 255;
                        }
                        else
                        {
                            cellMask = 16383;
                        }
                        flags = (System.UInt16)((((reference.RowRelative) ? (32768) : (0)) + ((reference.ColumnRelative) ? (16384) : (0))) + (column & cellMask));
                    }
                    writer.Write(flags);
                }
            }
        }
        // writer is assigned on every path above, and each buffer is sized to exactly what its
        // path writes.
        writer.Close();
        tokens.Add(buffer);
    }
}
