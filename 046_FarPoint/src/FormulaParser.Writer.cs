/*
 * Turns a calc engine expression tree into the byte token stream of an Excel parsed formula. Every
 * public entry point funnels into Convert. Convert records the sheet being written and the list of
 * sheet data models, then walks the tree recursively through WriteExpression, which appends byte
 * arrays to a token list in reverse Polish order; array constants also append their cell values to
 * a separate list. WriteFunction, WriteIf, WriteName and WriteExternalReference handle the nodes
 * that need lookups, reading instance state such as currentIndex, sheetReferences, is3dReference,
 * parsedTokens, sheetIndexes and functionSignatures. JoinTokens flattens the pieces at the end,
 * and a node with no byte form makes the whole result null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;

/// <summary>
/// The writer half of the formula parser: a calc engine expression tree becomes the BIFF8 parsed
/// formula (the token stream of a FORMULA, NAME, CF or DV record). The result list holds the token
/// bytes as element 0 and, when the formula has array constants, their values as element 1.
/// </summary>
internal partial class FormulaParser
{
    /// <summary>
    /// Name-to-index table shared by all instances; TryGetFunctionIndex builds it from the Xlf enum
    /// on first use and reuses it afterwards.
    /// </summary>
    private static Dictionary<string, Xlf> functionIndexes;

    /// <summary>
    /// Converts the formula of a cell; the top expression is written in the value class.
    /// </summary>
    public ArrayList ConvertToTokens(int sheetIndex, Expression expression, ArrayList newSST, ArrayList dataModels)
    {
        // Passes the same arguments as ConvertDefault, so the two calls produce identical output.
        return Convert(sheetIndex, expression, newSST, dataModels, ArgumentKind.Reference, AddressMode.Default);
    }

    /// <summary>
    /// Converts with the default address mode (the positions of the references as they stand).
    /// </summary>
    public ArrayList ConvertDefault(int sheetIndex, Expression expression, ArrayList newSST, ArrayList dataModels)
    {
        return Convert(sheetIndex, expression, newSST, dataModels, ArgumentKind.Reference, AddressMode.Default);
    }

    /// <summary>
    /// Lets the caller choose the class of the top expression and the address mode, instead of the
    /// fixed Reference/Default pair used by the other wrappers.
    /// </summary>
    public ArrayList ConvertExpression(int sheetIndex, Expression expression, ArrayList newSST, ArrayList dataModels, ArgumentKind argumentKind, AddressMode addressMode)
    {
        return Convert(sheetIndex, expression, newSST, dataModels, argumentKind, addressMode);
    }

    /// <summary>
    /// Converts the formula of a defined name (print area, custom name): references are written in
    /// the reference class, as Excel stores them in NAME records.
    /// </summary>
    public ArrayList ConvertNameFormula(int sheetIndex, Expression expression, ArrayList newSST, ArrayList dataModels)
    {
        // ArgumentKind.Default at the top is what separates this from ConvertToTokens;
        // WriteExpression hands it down to references and names at the top level.
        return Convert(sheetIndex, expression, newSST, dataModels, ArgumentKind.Default, AddressMode.Default);
    }

    /// <summary>
    /// Converts an expression to parsed formula tokens. Returns null when some part of the
    /// expression has no token form.
    /// </summary>
    public ArrayList Convert(int sheetIndex, Expression expression, ArrayList newSST, ArrayList dataModels, ArgumentKind argumentKind, AddressMode addressMode)
    {
        if (expression == null)
        {
            return null;
        }
        // WriteName and WriteExternalReference read currentIndex during the walk, so it must be
        // set before WriteExpression runs.
        currentIndex = sheetIndex;
        // A null list keeps the sheetReferences from an earlier call instead of clearing it, so a
        // later conversion can still resolve other-sheet references.
        if (dataModels != null)
        {
            sheetReferences = dataModels;
        }
        ArrayList arrayData = new ArrayList();
        ArrayList tokens = new ArrayList();
        // One failing node aborts the whole conversion; the partly filled token list is dropped.
        if (!WriteExpression(tokens, arrayData, expression, newSST, argumentKind, addressMode))
        {
            return null;
        }
        ArrayList result = new ArrayList();
        byte[] formula = JoinTokens(tokens);
        // An expression that wrote no bytes is treated the same as one that could not be written.
        if (formula.Length == 0)
        {
            return null;
        }
        result.Add(formula);
        // Element 1 exists only when an array constant was written, so callers can tell by the
        // list's Count whether extra array data must follow the formula.
        if (arrayData.Count > 0)
        {
            result.Add(JoinTokens(arrayData));
        }
        return result;
    }

    /// <summary>
    /// Two passes: the first sums the part lengths so the result is allocated once, the second
    /// copies the parts in list order. For parts of 3, 1 and 9 bytes the result is 13 bytes, with
    /// the parts at offsets 0, 3 and 4. An empty list gives a zero-length array.
    /// </summary>
    private static byte[] JoinTokens(ArrayList parts)
    {
        int length = 0;
        foreach (byte[] part in parts)
        {
            length += part.Length;
        }
        byte[] joined = new byte[length];
        int offset = 0;
        foreach (byte[] part in parts)
        {
            part.CopyTo(joined, offset);
            offset += part.Length;
        }
        return joined;
    }

    /// <summary>
    /// Writes the tokens of expression in reverse Polish order: operands first, then the
    /// operator or function that takes them.
    /// </summary>
    private bool WriteExpression(ArrayList tokens, ArrayList arrayData, Expression expression, ArrayList newSST, ArgumentKind argumentKind, AddressMode addressMode)
    {
        if (expression is ArrayExpression)
        {
            // An array constant writes two things: a placeholder token in the formula stream sized
            // by rows and columns, and its cell values in arrayData, which Convert returns as
            // element 1.
            CalcArray array = ((ArrayExpression)expression).ArrayValue;
            WriteArray(tokens, array.RowCount, array.ColumnCount, argumentKind, false);
            WriteArrayValues(arrayData, array);
            return true;
        }
        if (expression is ConstantExpression)
        {
            return WriteConstant(tokens, (ConstantExpression)expression);
        }
        if (expression is ReferenceExpression)
        {
            // Plain references always succeed here, unlike external references, which go through a
            // lookup that may fall back to an error token.
            WriteReference(tokens, (ReferenceExpression)expression, newSST, argumentKind, addressMode);
            return true;
        }
        if (expression is ExternalReferenceExpression)
        {
            return WriteExternalReference(tokens, (ExternalReferenceExpression)expression, newSST, argumentKind, addressMode);
        }
        if (expression is ParenthesesExpression)
        {
            // The inner expression is always a value; the parenthesis token follows it.
            if (!WriteExpression(tokens, arrayData, ((ParenthesesExpression)expression).Arg, newSST, ArgumentKind.Reference, addressMode))
            {
                return false;
            }
            tokens.Add(new byte[] { 0x15 });
            return true;
        }
        // A unary operator keeps the caller's argument kind for its operand, unlike parentheses
        // and binary operators, which choose their own.
        if (expression is UnaryOperatorExpression)
        {
            UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
            // The operand is written first and the operator byte after it, so -A1 becomes the
            // reference token followed by the negate byte.
            if (!WriteExpression(tokens, arrayData, unary.Arg, newSST, argumentKind, addressMode))
            {
                return false;
            }
            if (unary.Operator is NegateOperatorInfo)
            {
                tokens.Add(new byte[] { 0x13 });
            }
            else if (unary.Operator is PlusOperatorInfo)
            {
                tokens.Add(new byte[] { 0x12 });
            }
            else if (unary.Operator is PercentOperatorInfo)
            {
                tokens.Add(new byte[] { 0x14 });
            }
            else
            {
                // Any other unary operator has no token, so the conversion fails instead of
                // writing a formula with the operator missing.
                return false;
            }
            return true;
        }
        if (expression is BinaryOperatorExpression)
        {
            BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
            byte op = BinaryOperatorToken(binary.Operator);
            // BinaryOperatorToken returns 0 for any operator it does not know, and 0 is not a
            // valid operator byte here.
            if (op == 0)
            {
                return false;
            }
            // Range, union and intersection take references; every other operator takes values.
            ArgumentKind operandKind = (op >= 0x0F && op <= 0x11) ? ArgumentKind.Default : ArgumentKind.Reference;
            // Left operand, then right operand, then the operator byte: A1+B1 becomes A1's token,
            // B1's token and the add byte, the order an evaluating stack needs.
            if (!WriteExpression(tokens, arrayData, binary.Arg0, newSST, operandKind, addressMode)
                || !WriteExpression(tokens, arrayData, binary.Arg1, newSST, operandKind, addressMode))
            {
                return false;
            }
            tokens.Add(new byte[] { op });
            return true;
        }
        if (expression is FunctionExpression)
        {
            return WriteFunction(tokens, arrayData, (FunctionExpression)expression, newSST, argumentKind, addressMode);
        }
        if (expression is NameExpression)
        {
            WriteName(tokens, ((NameExpression)expression).Name, argumentKind);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps the calc engine's binary operators to single-byte operator tokens by type test; the
    /// first matching type wins and unknown types give 0.
    /// </summary>
    private static byte BinaryOperatorToken(BinaryOperatorInfo op)
    {
        if (op is AddOperatorInfo) return 0x03;
        if (op is SubtractOperatorInfo) return 0x04;
        if (op is MultiplyOperatorInfo) return 0x05;
        if (op is DivideOperatorInfo) return 0x06;
        if (op is ExponentOperatorInfo) return 0x07;
        if (op is ConcatenateOperatorInfo) return 0x08;
        if (op is LessThanOperatorInfo) return 0x09;
        if (op is LessThanOrEqualOperatorInfo) return 0x0A;
        if (op is EqualOperatorInfo) return 0x0B;
        if (op is GreaterThanOrEqualOperatorInfo) return 0x0C;
        if (op is GreaterThanOperatorInfo) return 0x0D;
        if (op is NotEqualOperatorInfo) return 0x0E;
        if (op is IntersectOperatorInfo) return 0x0F;
        if (op is UnionOperatorInfo) return 0x10;
        return 0;
    }

    private bool WriteConstant(ArrayList tokens, ConstantExpression constant)
    {
        byte[] b;
        // Each branch builds one complete token, type byte first, and the single tokens.Add at the
        // end appends it.
        if (constant is MissingArgumentExpression)
        {
            b = new byte[] { 0x16 };
        }
        else if (constant is BooleanExpression)
        {
            b = new byte[] { 0x1D, (byte)(((BooleanExpression)constant).BooleanValue ? 1 : 0) };
        }
        else if (constant is ErrorExpression)
        {
            b = new byte[] { 0x1C, ErrorCode(((ErrorExpression)constant).ErrorValue) };
        }
        else if (constant is StringExpression)
        {
            string text = ((StringExpression)constant).StringValue;
            // The length byte below holds at most 255, so longer text is cut to its first 255
            // chars and a warning is recorded instead of failing.
            if (text.Length > 255)
            {
                AddWarning(ExcelWarningCode.FormulaWarning, "String constant longer than the Excel maximum of 255 characters is cut");
                text = text.Substring(0, 255);
            }
            bool wide = false;
            // One char above 127 is enough to switch the whole string to two-byte UTF-16;
            // otherwise one ASCII byte per char is written.
            foreach (char c in text)
            {
                if (c > 127)
                {
                    wide = true;
                    break;
                }
            }
            byte[] chars = wide ? Encoding.Unicode.GetBytes(text) : Encoding.ASCII.GetBytes(text);
            // Layout is type byte, char count, flags byte, then the text. "abc" gives 6 bytes:
            // type, 3, 0, then a, b, c. "é" gives 5 bytes: type, 1, 1, then two UTF-16 bytes. The
            // count is in chars, not bytes.
            b = new byte[3 + chars.Length];
            b[0] = 0x17;
            b[1] = (byte)text.Length;
            b[2] = (byte)(wide ? 1 : 0);
            chars.CopyTo(b, 3);
        }
        else if (constant is DoubleExpression)
        {
            double value = ((DoubleExpression)constant).DoubleValue;
            // Whole numbers 0..65535 take the short integer token, like Excel writes them.
            if (value >= 0 && value <= ushort.MaxValue && value == Math.Floor(value))
            {
                b = new byte[3];
                b[0] = 0x1E;
                BitConverter.GetBytes((ushort)value).CopyTo(b, 1);
            }
            else
            {
                b = new byte[9];
                b[0] = 0x1F;
                BitConverter.GetBytes(value).CopyTo(b, 1);
            }
        }
        else
        {
            return false;
        }
        tokens.Add(b);
        return true;
    }

    /// <summary>
    /// Maps calc engine error values to Excel's error byte codes; an error not listed comes out as
    /// 0.
    /// </summary>
    private static byte ErrorCode(CalcError error)
    {
        if (error == CalcError.DivideByZero) return 0x07;
        if (error == CalcError.Name) return 0x1D;
        if (error == CalcError.NotAvailable) return 0x2A;
        if (error == CalcError.Number) return 0x24;
        if (error == CalcError.Reference) return 0x17;
        if (error == CalcError.Value) return 0x0F;
        return 0x00;
    }

    /// <summary>
    /// The values of an array constant, row by row: numbers (type 1 + double), strings (type 2 +
    /// length + flags + text), booleans (type 4), errors (type 16), empty (type 0).
    /// </summary>
    private void WriteArrayValues(ArrayList arrayData, CalcArray array)
    {
        int columns = array.ColumnCount;
        int rows = array.RowCount;
        byte[] header = new byte[3];
        // The header stores counts minus one: a 2-row, 3-column array gives the bytes 2, 1, 0. The
        // column count has one byte, so 256 columns are stored as 0.
        header[0] = (byte)(columns >= 256 ? 0 : columns - 1);
        BitConverter.GetBytes((ushort)(rows - 1)).CopyTo(header, 1);
        arrayData.Add(header);
        // Values are written row by row, each row left to right, matching the order the header's
        // counts describe.
        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                object value = array.GetValue(r, c);
                // Each value gets its own stream, so arrayData holds one byte array per cell, and
                // JoinTokens later concatenates them after the header.
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);
                if (value is string)
                {
                    string text = (string)value;
                    writer.Write((byte)2);
                    // String values are always written as UTF-16 with flags byte 1, unlike the
                    // formula string token, which picks ASCII when it can. "ab" takes 1+2+1+4 = 8
                    // bytes.
                    writer.Write((short)text.Length);
                    writer.Write((byte)1);
                    writer.Write(Encoding.Unicode.GetBytes(text));
                }
                else if (value is bool)
                {
                    writer.Write((byte)4);
                    // Booleans, errors and empty cells all fill 8 bytes after the type byte, the
                    // same size as a number's double, so every non-string value takes 9 bytes.
                    writer.Write((long)((bool)value ? 1 : 0));
                }
                else if (value is CalcError)
                {
                    writer.Write((byte)16);
                    writer.Write((long)ErrorCode((CalcError)value));
                }
                else if (value == null)
                {
                    writer.Write((byte)0);
                    writer.Write(0L);
                }
                else
                {
                    writer.Write((byte)1);
                    // Any other value is treated as a number and converted with the invariant
                    // culture, so numeric strings never reach this branch (strings are caught
                    // above).
                    writer.Write(System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
                }
                writer.Close();
                arrayData.Add(stream.ToArray());
            }
        }
    }

    /// <summary>
    /// A reference to another sheet of the workbook is written as a 3-D reference: the sheet is
    /// found by its data model, and the reference is written as that sheet's own.
    /// </summary>
    private bool WriteExternalReference(ArrayList tokens, ExternalReferenceExpression reference, ArrayList newSST, ArgumentKind argumentKind, AddressMode addressMode)
    {
        // The target sheet is the position of the reference's source data model in
        // sheetReferences, the list Convert was last given.
        int sheet = sheetReferences != null ? sheetReferences.IndexOf(reference.Source) : -1;
        if (sheet < 0)
        {
            // A source that is not in the list becomes a #REF! error token rather than a failure,
            // so the rest of the formula is still written.
            tokens.Add(new byte[] { 0x1C, ErrorCode(CalcError.Reference) });
            return true;
        }
        ReferenceExpression local;
        // A 1x1 reference becomes a cell unless it was already a range; a one-cell range such as
        // A1:A1 keeps its range form.
        if (reference.RowCount == 1 && reference.ColumnCount == 1 && !(reference is ExternalRangeExpression))
        {
            local = new CellExpression(reference.Row, reference.Column, reference.RowRelative, reference.ColumnRelative);
        }
        else
        {
            local = new RangeExpression(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, reference.RowRelative, reference.ColumnRelative);
        }
        // WriteReference reads the current sheet and the 3-D flag from instance state, so both are
        // switched to the target sheet for this one call and restored in finally, even if the
        // write throws.
        int savedIndex = currentIndex;
        bool saved3d = is3dReference;
        currentIndex = sheet;
        is3dReference = true;
        try
        {
            WriteReference(tokens, local, newSST, argumentKind, addressMode);
        }
        finally
        {
            currentIndex = savedIndex;
            is3dReference = saved3d;
        }
        return true;
    }

    /// <summary>
    /// A defined name is written by its one-based index in the workbook's name list; a name the
    /// workbook does not hold becomes #NAME?.
    /// </summary>
    private void WriteName(ArrayList tokens, string name, ArgumentKind argumentKind)
    {
        // The list holds a name once per scope (sheetIndexes gives the scope sheet, -1 for the
        // workbook): the current sheet's own name comes before the workbook's.
        int index = -1;
        // Names are matched case-insensitively by string; entries that are not strings never
        // match.
        if (parsedTokens != null)
        {
            for (int i = 0; i < parsedTokens.Count; i++)
            {
                if (string.Equals(parsedTokens[i] as string, name, StringComparison.OrdinalIgnoreCase))
                {
                    // When sheetIndexes is null or shorter than the name list, an entry counts as
                    // workbook scope.
                    int scope = (sheetIndexes != null && i < sheetIndexes.Count) ? sheetIndexes[i] : -1;
                    // A match scoped to the current sheet ends the search at once; a
                    // workbook-scope match is only remembered if nothing was found before. Names
                    // scoped to other sheets are skipped. With "Total" at 0 (sheet 2) and 1
                    // (workbook) and currentIndex 0, index is 1.
                    if (scope == currentIndex)
                    {
                        index = i;
                        break;
                    }
                    if (scope == -1 && index < 0)
                    {
                        index = i;
                    }
                }
            }
        }
        if (index < 0)
        {
            tokens.Add(new byte[] { 0x1C, ErrorCode(CalcError.Name) });
            return;
        }
        // Five bytes: the type byte, the two-byte index and two bytes left zero by the array's
        // initialisation.
        byte[] b = new byte[5];
        b[0] = (byte)(argumentKind == ArgumentKind.Default ? 0x23 : 0x43);
        // The stored index is one-based, so the example above with list position 1 writes 2.
        BitConverter.GetBytes((short)(index + 1)).CopyTo(b, 1);
        tokens.Add(b);
    }

    private bool WriteFunction(ArrayList tokens, ArrayList arrayData, FunctionExpression function, ArrayList newSST, ArgumentKind argumentKind, AddressMode addressMode)
    {
        // A bound function supplies its name; otherwise the name text stored on the expression is
        // used.
        string name = function.Function != null ? function.Function.Name : function.FunctionName;
        Xlf index;
        // An unknown or missing name does not fail the conversion: a warning is recorded and a
        // #NAME? error token stands in for the whole call, arguments included.
        if (name == null || !TryGetFunctionIndex(name, out index))
        {
            AddWarning(ExcelWarningCode.FormulaWarning, "Function has no Excel function index: " + name);
            tokens.Add(new byte[] { 0x1C, ErrorCode(CalcError.Name) });
            return true;
        }
        // Only IF with 2 or 3 arguments gets the jump form; any other argument count is written
        // below as an ordinary function.
        if (index == Xlf.If && (function.ArgCount == 2 || function.ArgCount == 3))
        {
            return WriteIf(tokens, arrayData, function, newSST, addressMode);
        }
        // The signature is looked up by upper-case name. When present it overrides defaultKind for
        // every argument.
        ArgumentKind[] signature = functionSignatures != null ? (ArgumentKind[])functionSignatures[name.ToUpperInvariant()] : null;
        // Range-taking functions write their arguments as references; other functions take values,
        // in the array class if the call itself is in it.
        ArgumentKind defaultKind = TakesReferences(index) ? ArgumentKind.Default : (argumentKind == ArgumentKind.Array ? ArgumentKind.Array : ArgumentKind.Reference);
        for (int i = 0; i < function.ArgCount; i++)
        {
            ArgumentKind kind = defaultKind;
            if (signature != null)
            {
                // Arguments past the signature's end reuse its last entry: with a 2-entry
                // signature and 4 arguments, arguments 2 and 3 take signature[1].
                kind = signature[Math.Min(i, signature.Length - 1)];
            }
            if (!WriteExpression(tokens, arrayData, function.GetArg(i), newSST, kind, addressMode))
            {
                return false;
            }
        }
        byte[] b;
        // Fixed-count functions get a 3-byte token with no argument count; the rest get 4 bytes
        // with the count in byte 1. The first byte also changes when the call is in the array
        // class.
        if (IsFixedArgumentFunction(index))
        {
            b = new byte[3];
            b[0] = (byte)(argumentKind == ArgumentKind.Array ? 0x61 : 0x41);
            BitConverter.GetBytes((short)index).CopyTo(b, 1);
        }
        else
        {
            b = new byte[4];
            b[0] = (byte)(argumentKind == ArgumentKind.Array ? 0x62 : 0x42);
            b[1] = (byte)function.ArgCount;
            BitConverter.GetBytes((short)index).CopyTo(b, 2);
        }
        tokens.Add(b);
        return true;
    }

    /// <summary>
    /// IF with the jumps Excel evaluates it by: the condition, tAttrIf jumping past the true part
    /// when the condition is false, the true part, tAttrSkip to the function token, the false
    /// part, tAttrSkip, then the function token itself. Jump offsets count the bytes to skip
    /// minus one for tAttrSkip.
    /// </summary>
    private bool WriteIf(ArrayList tokens, ArrayList arrayData, FunctionExpression function, ArrayList newSST, AddressMode addressMode)
    {
        // Each argument is written into its own list and joined, because the jump offsets need
        // each part's byte length before anything is appended.
        byte[][] parts = new byte[function.ArgCount][];
        for (int i = 0; i < function.ArgCount; i++)
        {
            ArrayList part = new ArrayList();
            // Every IF argument is written as a value, whatever the class of the call.
            if (!WriteExpression(part, arrayData, function.GetArg(i), newSST, ArgumentKind.Reference, addressMode))
            {
                return false;
            }
            parts[i] = JoinTokens(part);
        }
        tokens.Add(parts[0]);
        // The conditional jump skips the true part plus the 4-byte skip token after it. With a
        // 3-byte true part the offset is 7.
        tokens.Add(AttributeToken(0x02, parts[1].Length + 4));
        tokens.Add(parts[1]);
        // The first skip jumps over the false part and its 4-byte skip token to the function
        // token, counted minus one (4 bytes less one is 3). A 9-byte false part gives 9+4+3 = 16;
        // with no false part it is 3.
        tokens.Add(AttributeToken(0x08, (parts.Length == 3 ? parts[2].Length + 4 : 0) + 3));
        if (parts.Length == 3)
        {
            tokens.Add(parts[2]);
            // The skip after the false part has nothing left to jump over but the function token,
            // so its offset is always 3.
            tokens.Add(AttributeToken(0x08, 3));
        }
        byte[] b = new byte[4];
        b[0] = 0x42;
        // IF always uses the 4-byte form with the argument count, 2 or 3 here.
        b[1] = (byte)function.ArgCount;
        BitConverter.GetBytes((short)Xlf.If).CopyTo(b, 2);
        tokens.Add(b);
        return true;
    }

    /// <summary>
    /// Builds a 4-byte attribute token: the type byte, the attribute kind byte, then a two-byte
    /// jump offset.
    /// </summary>
    private static byte[] AttributeToken(byte kind, int offset)
    {
        byte[] b = new byte[4];
        b[0] = 0x19;
        b[1] = kind;
        BitConverter.GetBytes((short)offset).CopyTo(b, 2);
        return b;
    }

    /// <summary>
    /// The BIFF function index of a worksheet function, found by its name ("ERROR.TYPE" is
    /// ErrorType).
    /// </summary>
    private static bool TryGetFunctionIndex(string name, out Xlf index)
    {
        if (functionIndexes == null)
        {
            // The table ignores case, and the ContainsKey check keeps the first enum member for
            // each name, so enum values that share a name cannot make Add throw.
            Dictionary<string, Xlf> table = new Dictionary<string, Xlf>(StringComparer.OrdinalIgnoreCase);
            foreach (Xlf value in Enum.GetValues(typeof(Xlf)))
            {
                string key = value.ToString();
                if (!table.ContainsKey(key))
                {
                    table.Add(key, value);
                }
            }
            functionIndexes = table;
        }
        // Dots are removed before lookup, so "ERROR.TYPE" is looked up as "ERRORTYPE" and matches
        // ErrorType whatever its case.
        return functionIndexes.TryGetValue(name.Replace(".", string.Empty), out index);
    }

    /// <summary>
    /// Functions whose arguments are ranges: their reference operands are written in the
    /// reference class.
    /// </summary>
    private static bool TakesReferences(Xlf function)
    {
        // WriteFunction reads this only to pick the default argument kind; a function listed here
        // is not also checked against functionSignatures.
        switch (function)
        {
            case Xlf.Sum: case Xlf.Average: case Xlf.AverageA: case Xlf.Count: case Xlf.Counta: case Xlf.Countif:
            case Xlf.Countblank: case Xlf.Sumif: case Xlf.Max: case Xlf.MaxA: case Xlf.Min: case Xlf.MinA:
            case Xlf.Median: case Xlf.Mode: case Xlf.Product: case Xlf.Rank: case Xlf.Rows: case Xlf.Columns:
            case Xlf.Row: case Xlf.Column: case Xlf.Offset: case Xlf.Index: case Xlf.Stdev: case Xlf.StDevA:
            case Xlf.Stdevp: case Xlf.StDevPA: case Xlf.Var: case Xlf.VarA: case Xlf.Varp: case Xlf.VarPA:
            case Xlf.Subtotal: case Xlf.Kurt: case Xlf.Sumsq: case Xlf.Frequency: case Xlf.Trend: case Xlf.Forecast:
            case Xlf.Dcount: case Xlf.Dcounta: case Xlf.Dget: case Xlf.Dmax: case Xlf.Dmin: case Xlf.Daverage:
            case Xlf.Dproduct: case Xlf.Dstdev: case Xlf.Dstdevp: case Xlf.Dsum: case Xlf.Dvar: case Xlf.Dvarp:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Functions with a fixed argument count take the short function token (no count byte).
    /// </summary>
    private static bool IsFixedArgumentFunction(Xlf function)
    {
        // Listed independently of TakesReferences; ROWS, COUNTIF and the database functions appear
        // in both lists, so they write reference arguments and the short token.
        switch (function)
        {
            case Xlf.Abs: case Xlf.Acos: case Xlf.Acosh: case Xlf.Asin: case Xlf.Asinh: case Xlf.Atan:
            case Xlf.Atanh: case Xlf.Atan2: case Xlf.Binomdist: case Xlf.Ceiling: case Xlf.Char:
            case Xlf.Chidist: case Xlf.Chiinv: case Xlf.Chitest: case Xlf.Clean: case Xlf.Code:
            case Xlf.Columns: case Xlf.Combin: case Xlf.Confidence: case Xlf.Correl: case Xlf.Cos:
            case Xlf.Cosh: case Xlf.Countif: case Xlf.Covar: case Xlf.Countblank: case Xlf.Critbinom:
            case Xlf.Dcount: case Xlf.Dcounta: case Xlf.Dget: case Xlf.Dmax: case Xlf.Dmin:
            case Xlf.Daverage: case Xlf.Dproduct: case Xlf.Dstdev: case Xlf.Dstdevp: case Xlf.Dsum:
            case Xlf.Dvar: case Xlf.Dvarp: case Xlf.Date: case Xlf.Datedif: case Xlf.Datevalue:
            case Xlf.Day: case Xlf.Degrees: case Xlf.Echo: case Xlf.ErrorType: case Xlf.Even:
            case Xlf.Exact: case Xlf.Exp: case Xlf.Expondist: case Xlf.Fact: case Xlf.False:
            case Xlf.Fdist: case Xlf.Finv: case Xlf.Fisher: case Xlf.Fisherinv: case Xlf.Floor:
            case Xlf.Forecast: case Xlf.Frequency: case Xlf.Ftest: case Xlf.Gammadist: case Xlf.Gammainv:
            case Xlf.Gammaln: case Xlf.Hour: case Xlf.Hypgeomdist: case Xlf.Int: case Xlf.Intercept:
            case Xlf.Isblank: case Xlf.Iserr: case Xlf.Iserror: case Xlf.Islogical: case Xlf.Isna:
            case Xlf.Isnontext: case Xlf.Isnumber: case Xlf.Ispmt: case Xlf.Isref: case Xlf.Istext:
            case Xlf.Large: case Xlf.Len: case Xlf.Ln: case Xlf.Log10: case Xlf.Loginv:
            case Xlf.Lognormdist: case Xlf.Lower: case Xlf.Mdeterm: case Xlf.Mid: case Xlf.Minute:
            case Xlf.Minverse: case Xlf.Mirr: case Xlf.Mmult: case Xlf.Mod: case Xlf.Month:
            case Xlf.N: case Xlf.Na: case Xlf.Negbinomdist: case Xlf.Normdist: case Xlf.Norminv:
            case Xlf.Normsdist: case Xlf.Normsinv: case Xlf.Not: case Xlf.Now: case Xlf.Odd:
            case Xlf.Pearson: case Xlf.Percentile: case Xlf.Permut: case Xlf.Pi: case Xlf.Poisson:
            case Xlf.Power: case Xlf.Proper: case Xlf.Quartile: case Xlf.Radians: case Xlf.Rand:
            case Xlf.Replace: case Xlf.Rept: case Xlf.Round: case Xlf.Rounddown:
            case Xlf.Roundup: case Xlf.Rows: case Xlf.Rsq: case Xlf.Second: case Xlf.Sign:
            case Xlf.Sin: case Xlf.Sinh: case Xlf.Slope: case Xlf.Sln: case Xlf.Small:
            case Xlf.Sqrt: case Xlf.Standardize: case Xlf.Steyx: case Xlf.Sumx2my2: case Xlf.Sumx2py2:
            case Xlf.Sumxmy2: case Xlf.Syd: case Xlf.T: case Xlf.Tan: case Xlf.Tanh:
            case Xlf.Tdist: case Xlf.Time: case Xlf.Timevalue: case Xlf.Tinv: case Xlf.Today:
            case Xlf.Transpose: case Xlf.Trim: case Xlf.Trimmean: case Xlf.True: case Xlf.Ttest:
            case Xlf.Type: case Xlf.Upper: case Xlf.Value: case Xlf.Weibull: case Xlf.Year: case Xlf.Text:
                return true;
            default:
                return false;
        }
    }
}
