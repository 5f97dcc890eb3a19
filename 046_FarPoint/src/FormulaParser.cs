/*
 * Turns a binary stream of formula tokens into formula text. It also offers two smaller helpers: a
 * recursive test for cell references in an Expression tree, and a lookup of one defined-name
 * entry. ToFormulaStringWithIndex reads one token byte at a time and pushes operand text onto a
 * working ArrayList. For operator and function tokens it hands that list to JoinLastTwo,
 * WriteFunctionCall or the function readers, so the finished text is the list's first entry once
 * the stream runs out. Relative references are shifted by the origin row and column stored by the
 * constructors, in the direction chosen by the relative flag. Sub-expressions kept in their own
 * byte ranges are decoded by fresh FormulaParser instances that inherit the origin, relative mode
 * and array context, and their warnings are merged here.
 */
using System.Text;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using System;
using System.Collections;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;

using System.Collections.Generic;

internal partial class FormulaParser
{
    /// <summary>
    /// Main token stream. ToFormulaStringWithIndex reads it forward until its position equals the
    /// stream length captured at the start of the call.
    /// </summary>
    private BinaryReader reader;

    /// <summary>
    /// Separate stream holding the values of array constants, consumed only by ArrayV/ArrayA
    /// tokens. It may be null; array tokens then push nothing.
    /// </summary>
    private BinaryReader arrayConstantReader;

    /// <summary>
    /// -1 means no index was given. ToFormulaStringWithIndex then takes the caller's index, and the
    /// value is passed on to nested parsers, warnings and pending-cell records.
    /// </summary>
    private int currentIndex = -1;

    /// <summary>
    /// Row of the cell that owns the formula. Relative rows are shifted by this value, either added
    /// or subtracted depending on token code and relative mode.
    /// </summary>
    private int originRow = -1;

    /// <summary>
    /// Column of the owning cell, used like originRow for relative columns. Column sums are kept to
    /// eight bits in several token cases.
    /// </summary>
    private int columnOrigin = -1;

    /// <summary>
    /// When non-null, warnings are raised through AddWarningWithDetail with this name instead of
    /// through AddWarningAt with the index and origin.
    /// </summary>
    private string sheetName;

    /// <summary>
    /// Relative mode. When false, relative rows and columns of Ref and Area tokens are turned back
    /// into offsets from the origin. When true, 3D areas get the origin added. The value is also
    /// passed on to every FormatAddress call and every nested parser.
    /// </summary>
    private bool useLocalSheet;

    /// <summary>
    /// Set by NameX tokens; selects which inner list of lstSheetNames holds the name text.
    /// </summary>
    private int externalBookIndex = -1;

    /// <summary>
    /// Set by NameX tokens from a one-based stored value, then decremented to a zero-based
    /// position.
    /// </summary>
    private int definedNameIndex = -1;

    /// <summary>
    /// Set by Name tokens; one-based position into lstExcelNames.
    /// </summary>
    private int customNameIndex = -1;

    /// <summary>
    /// Backing field of IsPartiallyEvaluated.
    /// </summary>
    private bool is3dReference;

    private bool isLocked;

    private ArrayList parsedTokens;

    private ArrayList cachedResults;

    private ArrayList columnOffsets;

    private ArrayList externalLinks;

    private ArrayList sheetReferences;

    /// <summary>
    /// Copied into every nested parser created while decoding, so sub-expressions see the same
    /// setting.
    /// </summary>
    private bool isArrayContext;

    /// <summary>
    /// Collects this parser's warnings; warnings of nested parsers are appended after each nested
    /// decode.
    /// </summary>
    private ExcelWarningList warnings = new ExcelWarningList();

    /// <summary>
    /// Maps a function name to the kind of each argument position. It is filled only by
    /// InitializeFunctionSignatures, which only the six-argument constructor calls, so other
    /// instances keep it null.
    /// </summary>
    private Hashtable functionSignatures;

    private ArrayList argumentList;

    private List<short> sheetIndexes;

    private bool isInitialized;

    private ISheetDataModel dataModel;

    private bool hasRecalcPending;

    public FormulaParser()
    {

    }

    /// <summary>
    /// Stores the origin, index and the three lists, then builds the function signature table.
    /// Unlike the reader-based constructors, it sets no token stream.
    /// </summary>
    public FormulaParser(int index, int rowOrigin, int colOrigin, ArrayList links, ArrayList offsets, ArrayList references)
    {
        currentIndex = index;
        originRow = rowOrigin;
        columnOrigin = colOrigin;
        externalLinks = links;
        columnOffsets = offsets;
        sheetReferences = references;
        InitializeFunctionSignatures();
    }

    /// <summary>
    /// Binds the token stream and starts with a zero origin, so every relative offset is measured
    /// from row 0, column 0 unless a chained constructor overwrites it.
    /// </summary>
    public FormulaParser(BinaryReader formulaReader)
    {
        reader = formulaReader;
        originRow = 0;
        columnOrigin = 0;
    }

    /// <summary>
    /// Chains to the single-reader constructor first, so the reader is set and the zero origin is
    /// then replaced by the given cell. Nested parsers in ToFormulaStringWithIndex are built
    /// through this overload.
    /// </summary>
    public FormulaParser(BinaryReader formulaReader, BinaryReader arrayReader, int index, int rowOrigin, int colOrigin, bool relative)
        : this(formulaReader)
    {
        arrayConstantReader = arrayReader;
        currentIndex = index;
        originRow = rowOrigin;
        columnOrigin = colOrigin;
        useLocalSheet = relative;
    }

    /// <summary>
    /// For formulas tied to a sheet name rather than a cell position. The zero origin is kept and
    /// the name is attached to every warning.
    /// </summary>
    public FormulaParser(BinaryReader formulaReader, BinaryReader arrayReader, string name, bool relative)
        : this(formulaReader)
    {
        arrayConstantReader = arrayReader;
        sheetName = name;
        useLocalSheet = relative;
        originRow = 0;
        columnOrigin = 0;
    }

    /// <summary>
    /// Write-only; the value is read back only when it is copied into nested parsers.
    /// </summary>
    public bool IsArrayContext
    {
        set
        {
            isArrayContext = value;
        }
    }

    /// <summary>
    /// Writes the same field as the constructors' relative argument, so calling it after
    /// construction changes how later references are rendered.
    /// </summary>
    public bool UseRelativeReferences
    {
        set
        {
            useLocalSheet = value;
        }
    }

    public ExcelWarningList Warnings
    {
        get
        {
            return warnings;
        }
        set
        {
            warnings = value;
        }
    }

    /// <summary>
    /// The getter and setter work on is3dReference; no other member shown reads it.
    /// </summary>
    public bool IsPartiallyEvaluated
    {
        get
        {
            return is3dReference;
        }
        set
        {
            is3dReference = value;
        }
    }

    public List<short> SheetIndexes
    {
        get
        {
            return sheetIndexes;
        }
        set
        {
            sheetIndexes = value;
        }
    }

    public bool IsInitialized
    {
        get
        {
            return isInitialized;
        }
        set
        {
            isInitialized = value;
        }
    }

    public ArrayList ParsedTokens
    {
        get
        {
            return parsedTokens;
        }
        set
        {
            parsedTokens = value;
        }
    }

    /// <summary>
    /// Write-only setter.
    /// </summary>
    public ArrayList ArgumentList
    {
        set
        {
            argumentList = value;
        }
    }

    /// <summary>
    /// A new Hashtable is created on every call, so a repeated call replaces the table instead of
    /// failing on duplicate keys from Hashtable.Add. Each array has one entry per argument
    /// position, in call order.
    /// </summary>
    internal void InitializeFunctionSignatures()
    {
        functionSignatures = new Hashtable();
        functionSignatures.Add("SUMIF", new ArgumentKind[3]
        {
            ArgumentKind.Default,
            ArgumentKind.Reference,
            ArgumentKind.Default
        });
        functionSignatures.Add("MIRR", new ArgumentKind[3]
        {
            ArgumentKind.Default,
            ArgumentKind.Reference,
            ArgumentKind.Reference
        });
        functionSignatures.Add("NPV", new ArgumentKind[2]
        {
            ArgumentKind.Reference,
            ArgumentKind.Default
        });
        functionSignatures.Add("XNPV", new ArgumentKind[3]
        {
            ArgumentKind.Reference,
            ArgumentKind.Default,
            ArgumentKind.Default
        });
        functionSignatures.Add("INDEX", new ArgumentKind[3]
        {
            ArgumentKind.Default,
            ArgumentKind.Reference,
            ArgumentKind.Reference
        });
    }

    /// <summary>
    /// Recursive depth-first search that returns true at the first ReferenceExpression. Constants,
    /// including array constants, yield false. An ExternalReferenceExpression that does not pass
    /// the reference test also yields false. Parentheses and unary nodes test their one argument,
    /// binary and multi-range nodes test both sides left first, and functions test their arguments
    /// in order, stopping at the first hit. Example: (A1+1) goes Parentheses, then Binary, then
    /// Arg0 is a reference, so the result is true. Any other node type gives false.
    /// </summary>
    public bool ContainsReference(Expression expression)
    {
        if (expression is ConstantExpression)
        {
            if (expression is ArrayExpression)
            {
            }
        }
        else
        {
            if (expression is ReferenceExpression)
            {
                return true;
            }

            if (expression is ExternalReferenceExpression)
            {
            }
            else
            {
                if (expression is ParenthesesExpression)
                {
                    ParenthesesExpression parenthesesExpression = (ParenthesesExpression)expression;
                    bool flag = ContainsReference(parenthesesExpression.Arg);
                    if (flag)
                    {
                        return true;
                    }
                }
                else
                {
                    if (expression is UnaryOperatorExpression)
                    {
                        UnaryOperatorExpression unaryOperatorExpression = (UnaryOperatorExpression)expression;
                        bool flag = ContainsReference(unaryOperatorExpression.Arg);
                        if (flag)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (expression is BinaryOperatorExpression)
                        {
                            BinaryOperatorExpression binaryOperatorExpression = (BinaryOperatorExpression)expression;
                            bool flag = ContainsReference(binaryOperatorExpression.Arg0);
                            if (flag)
                            {
                                return true;
                            }

                            flag = ContainsReference(binaryOperatorExpression.Arg1);
                            if (flag)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (expression is MultiRangeExpression)
                            {
                                MultiRangeExpression multiRangeExpression = (MultiRangeExpression)expression;
                                bool flag = ContainsReference(multiRangeExpression.FirstReference);
                                if (flag)
                                {
                                    return true;
                                }

                                flag = ContainsReference(multiRangeExpression.LastReference);
                                if (flag)
                                {
                                    return true;
                                }
                            }
                            else if (expression is FunctionExpression)
                            {
                                FunctionExpression functionExpression = (FunctionExpression)expression;
                                bool flag = false;
                                for (int i = 0; i < functionExpression.ArgCount; i++)
                                {
                                    flag = ContainsReference(functionExpression.GetArg(i));
                                    if (flag)
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Passes -1 as the reference index, so currentIndex is only replaced when it is already -1,
    /// which leaves it unchanged.
    /// </summary>
    public string ToFormulaString(ArrayList lstSheetNames, ArrayList lstExcelNames, CalcContext cbli, ArrayList lstExternNameIndicies, ref CalcError ceErrCode, List<object> icallback)
    {
        int refIdx = -1;
        return ToFormulaStringWithIndex(lstSheetNames, lstExcelNames, cbli, lstExternNameIndicies, ref ceErrCode, ref refIdx, icallback);
    }

    /// <summary>
    /// Stack-style decoder: each operand token pushes one string and operator tokens combine the
    /// top entries. On a normal end, or a truncated stream, the result is the first remaining
    /// entry. A token that sets the stop flag ends the loop with result still null and ceErrCode
    /// set. Name lookups that fail return the CalcError.Name text at once instead. The working list
    /// is cleared before every exit.
    /// </summary>
    public string ToFormulaStringWithIndex(ArrayList lstSheetNames, ArrayList lstExcelNames, CalcContext cbli, ArrayList lstExternNameIndicies, ref CalcError ceErrCode, ref int iRefIdx, List<object> icallback)
    {
        byte b = 0;
        string result = null;
        ArrayList arrayList = new ArrayList();
        double num;
        uint num2;
        bool flag2 = false;
        // Captured once; the loop ends only when the position equals this length exactly, and a
        // read past it surfaces as EndOfStreamException.
        long length = reader.BaseStream.Length;
        // A constructor-given index wins; the caller's iRefIdx is used only when none was set.
        if (currentIndex == -1)
        {
            currentIndex = iRefIdx;
        }

        try
        {
            while (!flag2)
            {
                if (reader.BaseStream.Position == length)
                {
                    // For a well-formed formula all tokens have been folded into a single entry by
                    // now, so entry 0 is the whole formula. With an empty stream the result stays
                    // null.
                    if (arrayList.Count > 0)
                    {
                        result = (string)arrayList[0];
                    }

                    break;
                }

                // One token byte per iteration. Each case must consume exactly its operand bytes,
                // or every later token would be read from the wrong offset.
                b = reader.ReadByte();
                Ptg code = (Ptg)b;
                switch (code)
                {
                    case Ptg.Int:
                        // The operand is an unsigned 16-bit integer, so values range from 0 to
                        // 65535 and never carry a sign.
                        num2 = reader.ReadUInt16();
                        arrayList.Add(num2.ToString(CultureInfo.InvariantCulture));
                        break;
                    case Ptg.Num:
                        {
                            num = reader.ReadDouble();
                            // Invariant culture keeps '.' as the decimal separator whatever the
                            // thread culture is, e.g. 1.5 stays "1.5".
                            arrayList.Add(num.ToString(CultureInfo.InvariantCulture));
                            break;
                        }

                    case Ptg.Bool:
                        {
                            bool flag3 = reader.ReadBoolean();
                            // Boolean.ToString gives "True" or "False".
                            arrayList.Add(flag3.ToString(CultureInfo.InvariantCulture));
                            break;
                        }

                    case Ptg.MissArg:
                        arrayList.Add(",");
                        break;
                    case Ptg.Str:
                        arrayList.Add(ReadStringConstant(reader, 1));
                        break;
                    case Ptg.Err:
                        // The error operand is one byte mapped to Excel's error text. A code not
                        // listed here pushes nothing, yet the byte is still consumed.
                        switch (reader.ReadByte())
                        {
                            case 29:
                                arrayList.Add("#NAME?");
                                break;
                            case 23:
                                arrayList.Add("#REF!");
                                break;
                            case 7:
                                arrayList.Add("#DIV/0!");
                                break;
                            case 0:
                                arrayList.Add("#NULL!");
                                break;
                            case 42:
                                arrayList.Add("#N/A");
                                break;
                            case 36:
                                arrayList.Add("#NUM!");
                                break;
                            case 15:
                                arrayList.Add("#VALUE!");
                                break;
                        }

                        break;
                    case Ptg.Add:
                        JoinLastTwo(arrayList, "+");
                        break;
                    case Ptg.Sub:
                        JoinLastTwo(arrayList, "-");
                        break;
                    case Ptg.Mul:
                        JoinLastTwo(arrayList, "*");
                        break;
                    case Ptg.Div:
                        JoinLastTwo(arrayList, "/");
                        break;
                    case Ptg.Power:
                        JoinLastTwo(arrayList, "^");
                        break;
                    case Ptg.Paren:
                        // Parentheses go through the one-argument function writer with "()" as the
                        // name, so they wrap only the top entry.
                        WriteFunctionCall(arrayList, "()", 1);
                        break;
                    case Ptg.Percent:
                        WriteFunctionCall(arrayList, "%", 1);
                        break;
                    case Ptg.Range:
                        JoinLastTwo(arrayList, ":");
                        break;
                    case Ptg.Uplus:
                        WriteFunctionCall(arrayList, "+", 1);
                        break;
                    case Ptg.Uminus:
                        WriteFunctionCall(arrayList, "-", 1);
                        break;
                    case Ptg.Isect:
                        // Intersection is not rendered: a warning is raised and the loop stops, so
                        // the result is null.
                        if (sheetName != null)
                        {
                            ceErrCode = AddWarningWithDetail(ExcelWarningCode.FormulaParsingWarning, "\"Intersect\" not supported", sheetName);
                        }
                        else
                        {
                            ceErrCode = AddWarningAt(ExcelWarningCode.FormulaParsingWarning, "\"Intersect\" not supported", currentIndex, originRow, columnOrigin);
                        }

                        flag2 = true;
                        break;
                    case Ptg.Union:
                        JoinLastTwo(arrayList, ",");
                        break;
                    case Ptg.Concat:
                        JoinLastTwo(arrayList, "&");
                        break;
                    case Ptg.LT:
                        JoinLastTwo(arrayList, "<");
                        break;
                    case Ptg.LE:
                        JoinLastTwo(arrayList, "<=");
                        break;
                    case Ptg.EQ:
                        JoinLastTwo(arrayList, "=");
                        break;
                    case Ptg.NE:
                        JoinLastTwo(arrayList, "<>");
                        break;
                    case Ptg.GE:
                        JoinLastTwo(arrayList, ">=");
                        break;
                    case Ptg.GT:
                        JoinLastTwo(arrayList, ">");
                        break;
                    case Ptg.FuncV:
                    case Ptg.FuncA:
                        // A false return from the reader stops decoding; the error it set stays in
                        // ceErrCode.
                        if (!ReadFixedArgumentFunction(arrayList, ref ceErrCode))
                        {
                            flag2 = true;
                        }

                        break;
                    case Ptg.FuncVar:
                    case Ptg.FuncVarV:
                    case Ptg.FuncVarA:
                        if (!ReadVariableArgumentFunction(arrayList, lstSheetNames, lstExcelNames, ref ceErrCode))
                        {
                            flag2 = true;
                        }

                        break;
                    case Ptg.MemFunc:
                    case Ptg.MemFuncV:
                        {
                            // A length-prefixed sub-expression. Exactly that many bytes are taken
                            // out of the main stream and decoded by a nested parser, which has no
                            // array-constant reader.
                            ushort num3 = reader.ReadUInt16();
                            byte[] value = reader.ReadBytes(num3);
                            MemoryStream input = new MemoryStream(value);
                            BinaryReader nestedReader = new BinaryReader(input);
                            FormulaParser parser = new FormulaParser(nestedReader, null, currentIndex, originRow, columnOrigin, useLocalSheet);
                            CalcError ceErrCode2 = null;
                            parser.IsArrayContext = isArrayContext;
                            string text = parser.ToFormulaString(lstSheetNames, lstExcelNames, cbli, lstExternNameIndicies, ref ceErrCode2, icallback);
                            warnings.AddWarnings(parser.Warnings);
                            // A null text with an error propagates the error and stops. A null
                            // text without an error pushes nothing and decoding goes on.
                            if (text != null)
                            {
                                arrayList.Add(text);
                            }
                            else if (ceErrCode2 != null)
                            {
                                ceErrCode = ceErrCode2;
                                flag2 = true;
                            }

                            nestedReader.Close();
                            break;
                        }

                    case Ptg.Ref:
                    case Ptg.RefN:
                    case Ptg.RefV:
                    case Ptg.RefNV:
                    case Ptg.RefA:
                    case Ptg.RefNA:
                        {
                            // Row word, then a column word whose bit 15 marks a relative row and
                            // bit 14 a relative column, with the column in the low 14 bits.
                            // Example: 0xC003 gives column 3 with both parts relative.
                            short num4 = reader.ReadInt16();
                            short num5 = reader.ReadInt16();
                            short num6 = (short)(num5 & 0x3FFF);
                            bool flag4 = (num5 & 0x8000) == 32768;
                            bool flag5 = (num5 & 0x4000) == 16384;
                            // For these three raw token codes the stored relative parts are
                            // offsets and get the origin added. The column uses byte arithmetic,
                            // so it wraps at 256. Example: column origin 2 and stored offset 0xFF
                            // give (255 + 2) mod 256 = column 1.
                            switch (b)
                            {
                                case 44:
                                case 76:
                                case 108:
                                    {
                                        byte b2 = (byte)num6;
                                        if (flag5)
                                        {
                                            b2 += (byte)columnOrigin;
                                            num6 = b2;
                                        }

                                        if (flag4)
                                        {
                                            num4 += (short)originRow;
                                        }

                                        break;
                                    }
                            }

                            // Outside relative mode, relative parts are turned into offsets from
                            // the origin. For the three codes above this undoes the addition; for
                            // the others it turns an absolute position into an offset. Example:
                            // origin row 10 and stored row 12 give 2.
                            if (!useLocalSheet)
                            {
                                if (flag4)
                                {
                                    num4 -= (short)originRow;
                                }

                                if (flag5)
                                {
                                    num6 -= (short)columnOrigin;
                                }
                            }

                            // The last two arguments are false because a single cell never spans
                            // whole rows or columns.
                            string value2 = FormatAddress(num4, num6, flag4, flag5, useLocalSheet, false, false);
                            arrayList.Add(value2);
                            break;
                        }

                    case Ptg.Ref3d:
                    case Ptg.Ref3dV:
                    case Ptg.Ref3dA:
                        {
                            // The first word is a position in lstExternNameIndicies, which names
                            // the sheet and, if present, the book.
                            int iWhere = reader.ReadInt16();
                            short row = reader.ReadInt16();
                            int num7 = reader.ReadInt16();
                            // Only the low 8 bits are kept for the column. The relative flags
                            // still come from bits 15 and 14.
                            int col = num7 & 0xFF;
                            bool fRowRel = (num7 & 0x8000) == 32768;
                            bool fColRel = (num7 & 0x4000) == 16384;
                            // An out-of-range sheet entry is rendered as #REF! and decoding
                            // continues, since all six operand bytes have already been read.
                            if (iWhere < 0 || iWhere >= lstExternNameIndicies.Count)
                            {
                                arrayList.Add("#REF!");
                                break;
                            }

                            ExternalSheetRef obj = (ExternalSheetRef)lstExternNameIndicies[iWhere];
                            string str = FormatAddress(row, col, fRowRel, fColRel, useLocalSheet, false, false);
                            StringBuilder stringBuilder = new StringBuilder();
                            // Without a book name the result looks like 'Sheet2'!A1. With one it
                            // looks like '[Book1]Sheet2'!A1, with the book inside the same quotes
                            // as the sheet.
                            if (obj.BookName == null || obj.BookName.Length == 0)
                            {
                                stringBuilder.Append("'");
                                stringBuilder.Append(obj.SheetName);
                                stringBuilder.Append("'!");
                                stringBuilder.Append(str);
                                arrayList.Add(stringBuilder.ToString());
                            }
                            else
                            {
                                stringBuilder.Append("'[");
                                stringBuilder.Append(obj.BookName);
                                stringBuilder.Append("]");
                                stringBuilder.Append(obj.SheetName);
                                stringBuilder.Append("'!");
                                stringBuilder.Append(str);
                                arrayList.Add(stringBuilder.ToString());
                            }

                            break;
                        }

                    case Ptg.MemErr:
                    case Ptg.MemErrV:
                    case Ptg.MemErrA:
                        // Six operand bytes in total are skipped (four, then two), and #REF!
                        // replaces the operand.
                        num2 = reader.ReadUInt32();
                        num2 = reader.ReadUInt16();
                        arrayList.Add("#REF!");
                        break;
                    case Ptg.AreaErr:
                    case Ptg.AreaErrV:
                    case Ptg.AreaErrA:
                        // The eight operand bytes are read as a double only to advance the stream;
                        // the value is discarded.
                        num = reader.ReadDouble();
                        arrayList.Add("#REF!");
                        break;
                    // The operand bytes are consumed to keep the stream aligned, and #REF! stands
                    // in for the operand.
                    case Ptg.AreaErr3d:
                    case Ptg.AreaErr3dV:
                    case Ptg.AreaErr3dA:
                        {
                            int num8 = reader.ReadInt16();
                            short num9 = reader.ReadInt16();
                            short num10 = reader.ReadInt16();
                            int num11 = reader.ReadInt16();
                            int num12 = reader.ReadInt16();
                            arrayList.Add("#REF!");
                            break;
                        }

                    case Ptg.RefErr:
                    case Ptg.RefErrV:
                    case Ptg.RefErrA:
                        {
                            // Four operand bytes are skipped and #REF! is pushed in place of the
                            // reference.
                            byte[] array = reader.ReadBytes(4);
                            arrayList.Add("#REF!");
                            break;
                        }

                    case Ptg.RefErr3d:
                    case Ptg.RefErr3dV:
                        {
                            // Six operand bytes are skipped (sheet entry, row, column) and #REF!
                            // is pushed.
                            int num15 = reader.ReadInt16();
                            short num16 = reader.ReadInt16();
                            short num17 = reader.ReadInt16();
                            arrayList.Add("#REF!");
                            break;
                        }

                    case Ptg.Attr:
                        {
                            // The flag byte chooses the handling: 0x40 reads two more bytes and
                            // pushes nothing. Otherwise a 16-bit word is read and used by the
                            // first set bit among 0x02 (IF), 0x10 (SUM over the top entry) and
                            // 0x04 (choose). With none of these bits set, the word is read and
                            // nothing is pushed.
                            byte num18 = reader.ReadByte();
                            bool flag9 = (num18 & 2) == 2;
                            bool flag10 = (num18 & 4) == 4;
                            bool flag12 = (num18 & 0x10) == 16;
                            bool flag14 = (num18 & 0x40) == 64;
                            if (flag14)
                            {
                                byte b3 = reader.ReadByte();
                                byte b4 = reader.ReadByte();
                            }
                            else
                            {
                                int num19 = reader.ReadInt16();
                                if (flag9)
                                {
                                    // The word read above is handed to ParseIfFunction together
                                    // with every list the outer call received.
                                    ParseIfFunction(arrayList, num19, lstSheetNames, lstExcelNames, cbli, lstExternNameIndicies, ref ceErrCode, icallback);
                                }
                                else if (flag12)
                                {
                                    WriteFunctionCall(arrayList, "SUM", 1);
                                }
                                else if (flag10)
                                {
                                    // The word is the option count. Count + 1 offsets follow, and
                                    // they must be non-negative and non-decreasing. Example: count
                                    // 2 with offsets 0, 5, 9 yields branches of 5 and 4 bytes. The
                                    // captured position is the start of the offset table, which
                                    // later seeks are measured from.
                                    int num20 = num19;
                                    bool validOffsets = num20 >= 0;
                                    int[] array2 = new int[validOffsets ? num20 + 1 : 0];
                                    long position = reader.BaseStream.Position;
                                    for (int i = 0; i < array2.Length; i++)
                                    {
                                        array2[i] = reader.ReadInt16();
                                        if (array2[i] < 0 || (i > 0 && array2[i] < array2[i - 1]))
                                        {
                                            validOffsets = false;
                                        }
                                    }

                                    // Bad offsets make every later read unreliable, so a warning
                                    // is raised and decoding stops with a null result.
                                    if (!validOffsets)
                                    {
                                        if (sheetName != null)
                                        {
                                            ceErrCode = AddWarningWithDetail(ExcelWarningCode.ParserInternalError, "Internal error: Invalid AttrChoose offsets", sheetName);
                                        }
                                        else
                                        {
                                            ceErrCode = AddWarningAt(ExcelWarningCode.ParserInternalError, "Internal error: Invalid AttrChoose offsets", currentIndex, originRow, columnOrigin);
                                        }

                                        flag2 = true;
                                        break;
                                    }

                                    // Each branch is read in turn from just after the offset table
                                    // and decoded by its own parser. That parser shares the
                                    // array-constant reader and writes straight into ceErrCode.
                                    // Its text is pushed even when it is null.
                                    for (int i = 0; i < num20; i++)
                                    {
                                        byte[] value3 = reader.ReadBytes(array2[i + 1] - array2[i]);
                                        MemoryStream input2 = new MemoryStream(value3);
                                        BinaryReader nestedReader2 = new BinaryReader(input2);
                                        FormulaParser parser2 = new FormulaParser(nestedReader2, arrayConstantReader, currentIndex, originRow, columnOrigin, useLocalSheet);
                                        parser2.IsArrayContext = isArrayContext;
                                        string item = parser2.ToFormulaString(lstSheetNames, lstExcelNames, cbli, lstExternNameIndicies, ref ceErrCode, icallback);
                                        warnings.AddWarnings(parser2.Warnings);
                                        arrayList.Add(item);
                                        nestedReader2.Close();
                                    }

                                    // Jumps to table start plus the last offset, past all
                                    // branches, where the closing function token must sit.
                                    reader.BaseStream.Seek(position + array2[num20], SeekOrigin.Begin);
                                    b = reader.ReadByte();
                                    // Only three raw token codes may close a choose: two go to the
                                    // variable-argument reader and one to the fixed-argument
                                    // reader, whose return values are ignored here. Any other code
                                    // raises a warning and stops.
                                    if (b == 34 || b == 66)
                                    {
                                        ReadVariableArgumentFunction(arrayList, lstSheetNames, lstExcelNames, ref ceErrCode);
                                    }
                                    else if (b == 65)
                                    {
                                        ReadFixedArgumentFunction(arrayList, ref ceErrCode);
                                    }
                                    else
                                    {
                                        if (sheetName != null)
                                        {
                                            ceErrCode = AddWarningWithDetail(ExcelWarningCode.ParserInternalError, "Internal error: Unrecognized AttrChoose", sheetName);
                                        }
                                        else
                                        {
                                            ceErrCode = AddWarningAt(ExcelWarningCode.ParserInternalError, "Internal error: Unrecognized AttrChoose", currentIndex, originRow, columnOrigin);
                                        }

                                        flag2 = true;
                                    }
                                }
                            }

                            break;
                        }

                    case Ptg.Area:
                    case Ptg.AreaN:
                    case Ptg.AreaV:
                    case Ptg.AreaNV:
                    case Ptg.AreaA:
                    case Ptg.AreaNA:
                        {
                            // First row, last row, then two column words that carry the same
                            // relative bits as in single references. The column takes the low 14
                            // bits.
                            int num21 = reader.ReadInt16();
                            int num22 = reader.ReadInt16();
                            int num23 = reader.ReadInt16();
                            bool flag15 = (num23 & 0x8000) == 32768;
                            bool flag16 = (num23 & 0x4000) == 16384;
                            int num24 = num23 & 0x3FFF;
                            int num25 = reader.ReadInt16();
                            bool flag17 = (num25 & 0x8000) == 32768;
                            bool flag18 = (num25 & 0x4000) == 16384;
                            int num26 = num25 & 0x3FFF;
                            bool flag19 = false;
                            bool flag20 = false;
                            // For these three raw codes, relative parts are offsets from the
                            // origin. Columns are masked to eight bits, so they wrap at 256, while
                            // rows are not masked.
                            switch (b)
                            {
                                case 109:
                                case 77:
                                case 45:
                                    if (flag15)
                                    {
                                        num21 += originRow;
                                    }

                                    if (flag17)
                                    {
                                        num22 += originRow;
                                    }

                                    if (flag16)
                                    {
                                        num24 = ((num24 + columnOrigin) & 0xFF);
                                    }

                                    if (flag18)
                                    {
                                        num26 = ((num26 + columnOrigin) & 0xFF);
                                    }

                                    break;
                            }

                            // As for single references, relative parts go back to offsets outside
                            // relative mode. For the three codes above this cancels the addition.
                            if (!useLocalSheet)
                            {
                                if (flag15)
                                {
                                    num21 -= (short)originRow;
                                }

                                if (flag17)
                                {
                                    num22 -= (short)originRow;
                                }

                                if (flag16)
                                {
                                    num24 -= (short)columnOrigin;
                                }

                                if (flag18)
                                {
                                    num26 -= (short)columnOrigin;
                                }
                            }

                            // A span from row 0 to 0xFFFF (read as -1 by the signed 16-bit read)
                            // marks the range as covering every row. That flag goes to
                            // FormatAddress as its last argument.
                            if (num21 == 0 && (num22 == -1 || num22 == 65535))
                            {
                                flag20 = true;
                            }

                            // A span from column 0 to 255 marks every column as covered; that flag
                            // goes as the sixth argument.
                            if (num24 == 0 && (num26 == -1 || num26 == 255))
                            {
                                flag19 = true;
                            }

                            string text2 = FormatAddress(num21, num24, flag15, flag16, useLocalSheet, flag19, flag20);
                            string text3 = FormatAddress(num22, num26, flag17, flag18, useLocalSheet, flag19, flag20);
                            StringBuilder stringBuilder2 = new StringBuilder(text2);
                            stringBuilder2.Append(":");
                            stringBuilder2.Append(text3);
                            arrayList.Add(stringBuilder2.ToString());
                            break;
                        }

                    case Ptg.Area3d:
                    case Ptg.Area3dA:
                        {
                            // The first word is the sheet entry. Rows are read unsigned, while
                            // relative bits sit in the column words, whose low eight bits hold the
                            // column.
                            int num27 = reader.ReadInt16();
                            int num28 = reader.ReadUInt16();
                            int num29 = reader.ReadUInt16();
                            int num30 = reader.ReadUInt16();
                            int num31 = reader.ReadUInt16();
                            bool flag21 = (num30 & 0x8000) == 32768;
                            bool flag22 = (num31 & 0x8000) == 32768;
                            bool flag23 = (num30 & 0x4000) == 16384;
                            bool flag24 = (num31 & 0x4000) == 16384;
                            int num32 = num30 & 0xFF;
                            int num33 = num31 & 0xFF;
                            bool flag25 = false;
                            bool flag26 = false;
                            // A relative row is an offset, so it is reinterpreted as signed.
                            // Example: 0xFFFF becomes -1, one row above the origin.
                            if (flag21)
                            {
                                num28 = (short)num28;
                            }

                            if (flag22)
                            {
                                num29 = (short)num29;
                            }

                            // Here the origin is added only in relative mode, and nothing is
                            // subtracted otherwise, which is the opposite of plain Area tokens.
                            // Columns are kept to eight bits after the addition.
                            if (useLocalSheet)
                            {
                                if (flag21)
                                {
                                    num28 += originRow;
                                }

                                if (flag23)
                                {
                                    num32 = (num32 + columnOrigin) & 0xFF;
                                }

                                if (flag22)
                                {
                                    num29 += originRow;
                                }

                                if (flag24)
                                {
                                    num33 = (num33 + columnOrigin) & 0xFF;
                                }
                            }

                            if (num28 == 0 && (num29 == -1 || num29 == 65535))
                            {
                                flag26 = true;
                            }

                            if (num32 == 0 && (num33 == -1 || num33 == 255))
                            {
                                flag25 = true;
                            }

                            // When both spans are full, both flags are cleared, so a range over
                            // the whole sheet is formatted as a plain pair of cells.
                            if (flag26 && flag25)
                            {
                                flag26 = (flag25 = false);
                            }

                            string text4 = FormatAddress(num28, num32, flag21, flag23, useLocalSheet, flag25, flag26);
                            string text5 = FormatAddress(num29, num33, flag22, flag24, useLocalSheet, flag25, flag26);
                            // The sheet entry is checked only after both ends are formatted. An
                            // out-of-range entry pushes #REF! and decoding goes on.
                            if (num27 < 0 || num27 >= lstExternNameIndicies.Count)
                            {
                                arrayList.Add("#REF!");
                                break;
                            }

                            StringBuilder stringBuilder3 = new StringBuilder();
                            ExternalSheetRef obj2 = (ExternalSheetRef)lstExternNameIndicies[num27];
                            // Unlike 3D single references, no quotes are added: the result looks
                            // like Sheet2!A1:B5 or [Book1]Sheet2!A1:B5.
                            if (obj2.BookName == null || obj2.BookName.Length == 0)
                            {
                                stringBuilder3.Append(obj2.SheetName);
                                stringBuilder3.Append("!");
                                stringBuilder3.Append(text4);
                                stringBuilder3.Append(":");
                                stringBuilder3.Append(text5);
                                arrayList.Add(stringBuilder3.ToString());
                            }
                            else
                            {
                                stringBuilder3.Append("[");
                                stringBuilder3.Append(obj2.BookName);
                                stringBuilder3.Append("]");
                                stringBuilder3.Append(obj2.SheetName);
                                stringBuilder3.Append("!");
                                stringBuilder3.Append(text4);
                                stringBuilder3.Append(":");
                                stringBuilder3.Append(text5);
                                arrayList.Add(stringBuilder3.ToString());
                            }

                            break;
                        }

                    case Ptg.Exp:
                        {
                            // Row and column of the cell whose stored formula this token refers
                            // to. The formula bytes come from the CalcContext rather than from
                            // this stream.
                            short expRow = reader.ReadInt16();
                            short expCol = reader.ReadInt16();
                            byte[] formulaBytes = null;
                            byte[] extraBytes = null;
                            // When found, the formula is decoded by a nested parser, and its text
                            // or its error is handled as for memory-area tokens.
                            if (cbli.TryGetFormulaAt(expRow, expCol, ref formulaBytes, ref extraBytes))
                            {
                                MemoryStream input3 = new MemoryStream(formulaBytes);
                                BinaryReader nestedReader3 = new BinaryReader(input3);
                                FormulaParser parser3 = new FormulaParser(nestedReader3, null, currentIndex, originRow, columnOrigin, useLocalSheet);
                                CalcError ceErrCode3 = null;
                                parser3.IsArrayContext = isArrayContext;
                                string text6 = parser3.ToFormulaString(lstSheetNames, lstExcelNames, cbli, lstExternNameIndicies, ref ceErrCode3, icallback);
                                warnings.AddWarnings(parser3.Warnings);
                                if (text6 != null)
                                {
                                    arrayList.Add(text6);
                                }
                                else if (ceErrCode3 != null)
                                {
                                    ceErrCode = ceErrCode3;
                                    flag2 = true;
                                }

                                nestedReader3.Close();
                            }
                            else
                            {
                                // When the formula is not available yet, the cell is recorded as
                                // pending and nothing is pushed for this token.
                                cbli.AddPendingCell(currentIndex, expRow, expCol);
                            }

                            break;
                        }

                    case Ptg.Name:
                    case Ptg.NameV:
                    case Ptg.NameA:
                        // One-based position into lstExcelNames followed by two skipped bytes.
                        // Element 0 of the object[] entry is pushed as the name text. Position 0
                        // or past the end raises a warning and returns the CalcError.Name text
                        // immediately.
                        customNameIndex = reader.ReadUInt16();
                        reader.ReadBytes(2);
                        if (customNameIndex >= 1 && lstExcelNames.Count > customNameIndex - 1)
                        {
                            object[] array4 = (object[])lstExcelNames[customNameIndex - 1];
                            arrayList.Add((string)array4[0]);
                        }
                        else
                        {
                            ceErrCode = AddWarningWithDetail(ExcelWarningCode.ParserParseWarning, "Custom or External name not found - index: " + (customNameIndex - 1).ToString(CultureInfo.InvariantCulture), sheetName);
                            return CalcError.Name.ToString();
                        }

                        break;
                    case Ptg.NameX:
                    case Ptg.NameXA:
                        // The first word selects an inner list of lstSheetNames and the second is
                        // a one-based position in it. Example: book 0, stored 3, picks element 2
                        // of lstSheetNames[0]. A null or empty outer list, a missing inner list or
                        // a too-large position raises a warning and returns the CalcError.Name
                        // text.
                        externalBookIndex = reader.ReadUInt16();
                        definedNameIndex = reader.ReadUInt16();
                        reader.ReadBytes(2);
                        definedNameIndex--;
                        if (definedNameIndex >= 0 && lstSheetNames != null && lstSheetNames.Count != 0 && lstSheetNames.Count > externalBookIndex && ((ArrayList)lstSheetNames[externalBookIndex]).Count - 1 >= definedNameIndex)
                        {
                            arrayList.Add(((ArrayList)lstSheetNames[externalBookIndex])[definedNameIndex]);
                        }
                        else
                        {
                            ceErrCode = AddWarningWithDetail(ExcelWarningCode.ParserParseWarning, "Custom or External name not found - index: " + (definedNameIndex - 1).ToString(CultureInfo.InvariantCulture), sheetName);
                            return CalcError.Name.ToString();
                        }

                        break;
                    case Ptg.ArrayV:
                    case Ptg.ArrayA:
                        {
                            // The token's seven operand bytes carry no values here. The values
                            // come from arrayConstantReader, whose next bytes must belong to this
                            // constant.
                            reader.ReadBytes(7);
                            if (arrayConstantReader != null)
                            {
                                byte num34 = arrayConstantReader.ReadByte();
                                int num35 = arrayConstantReader.ReadUInt16();
                                string text7 = new string('{', 1);
                                // Sizes are stored minus one. The column count is a byte, so a
                                // stored 255 wraps to 0 after incrementing and is read as 256
                                // columns.
                                num34++;
                                num35++;
                                int num36;
                                if (num34 == 0)
                                {
                                    num36 = 256;
                                }
                                else
                                {
                                    num36 = num34;
                                }

                                // Values are read row by row. Example: 2 columns and 3 rows give 6
                                // values, written as {1,2;3,4;5,6}, with ';' after every second
                                // value and ',' elsewhere.
                                int num37 = num36 * num35;
                                for (int i = 0; i < num37; i++)
                                {
                                    byte b5 = arrayConstantReader.ReadByte();
                                    // Type 1 is a double and type 2 a string. Any other type skips
                                    // eight bytes and adds no text, but its separator is still
                                    // written, so positions stay aligned.
                                    if (b5 == 1)
                                    {
                                        double num39 = arrayConstantReader.ReadDouble();
                                        text7 += num39.ToString(CultureInfo.InvariantCulture);
                                    }
                                    else if (b5 == 2)
                                    {
                                        string text8 = ReadStringConstant(arrayConstantReader, 2);
                                        text7 += text8;
                                    }
                                    else
                                    {
                                        arrayConstantReader.ReadBytes(8);
                                    }

                                    if (i + 1 < num37)
                                    {
                                        if ((i + 1) % num36 == 0)
                                        {
                                            text7 += ";";
                                        }
                                        else
                                        {
                                            text7 += ",";
                                        }
                                    }
                                }

                                text7 += "}";
                                arrayList.Add(text7);
                            }

                            break;
                        }

                    default:
                        // Unknown tokens push a CalcError value, raise a warning that names the
                        // token, and stop with a null result.
                        arrayList.Add(CalcError.Name);
                        if (sheetName != null)
                        {
                            ceErrCode = AddWarningWithDetail(ExcelWarningCode.ParserUnknownPtg, "Unsupported ptg found: " + ((Ptg)b).ToString(), sheetName);
                        }
                        else
                        {
                            ceErrCode = AddWarningAt(ExcelWarningCode.ParserUnknownPtg, "Unsupported ptg found: " + ((Ptg)b).ToString(), currentIndex, originRow, columnOrigin);
                        }

                        flag2 = true;
                        break;
                }
            }
        }
        catch (EndOfStreamException)
        {
            if (arrayList.Count > 0)
            {
                result = (string)arrayList[0];
            }
        }
        catch (ExcelException ex)
        {
            if (sheetName != null)
            {
                ceErrCode = AddWarningWithDetail(ExcelWarningCode.UnsupportedFunction, ex.Message, sheetName);
            }
            else
            {
                ceErrCode = AddWarningAt(ExcelWarningCode.UnsupportedFunction, ex.Message, currentIndex, originRow, columnOrigin);
            }
        }
        catch (Exception innerException)
        {
            throw new ApplicationException("ExcelFormula.ToString", innerException);
        }
        finally
        {
            // Runs on every exit, including the early returns for missing names, so the working
            // list never keeps entries.
            arrayList.Clear();
        }

        return result;
    }

    public Expression ParseExpression(ArrayList listSheetNames, ArrayList listExcelNames, CalcContext cbli, ArrayList lstExternNameIndicies, bool fCellR1C1Mode, ref CalcError ceErrCode, List<object> icallback)
    {
        // The index is passed by reference, so anything Parse writes back into it is discarded
        // here.
        int refIdx = -1;
        return Parse(listSheetNames, listExcelNames, cbli, lstExternNameIndicies, fCellR1C1Mode, ref ceErrCode, ref refIdx, icallback);
    }

    /// <summary>
    /// Checks a single entry, the one at position iHeader, and does not search. The entry's element
    /// 0 is compared to refName by ordinal string equality, and its element 2 is an int position
    /// into icallback. Returns null for a null refName, a missing entry, a name mismatch, or a
    /// position that is negative or past the end. Example: iHeader 0 with entry {"Rate", …, 1}
    /// returns icallback[1].
    /// </summary>
    private object GetNamedValue(ArrayList lstExcelNames, string refName, List<object> icallback, int iHeader)
    {
        if (refName == null)
        {
            return null;
        }

        int count = lstExcelNames.Count;
        if (count > iHeader)
        {
            object[] array = (object[])lstExcelNames[iHeader];
            if ((string)array[0] == refName)
            {
                int num = (int)array[2];
                if (num >= icallback.Count)
                {
                    return null;
                }

                if (num >= 0)
                {
                    return icallback[num];
                }

                return null;
            }
        }

        return null;
    }
}
