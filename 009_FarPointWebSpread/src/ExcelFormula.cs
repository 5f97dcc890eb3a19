/*
 * Turns the binary token stream of a spreadsheet formula into formula text, and holds a few
 * helpers for building spread expressions. ToString reads tokens one at a time from formulaReader:
 * operand tokens push text onto a local operand list, and operator and function tokens hand that
 * list to BuildInfix, BuildInfixFn, ReadFuncV, ReadFuncVar or ParseIFParams. Relative references
 * are resolved against the sheet, row and column given to the constructor. Embedded
 * sub-expressions, shared formulas and some argument chunks are parsed by nested ExcelFormula
 * instances at the same cell, whose warnings are merged into this instance's warningList. Problems
 * come back through the ref CalcError parameter, built by ExcelFormulaWarning, and usually stop
 * the parse with a null result.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

using FarPoint.Excel;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread {
    internal partial class ExcelFormula {
        /// <summary>
        /// Main token stream. ToString reads it from its current position until the base stream's
        /// length is reached.
        /// </summary>
        private BinaryReader formulaReader;
        /// <summary>
        /// Stream of array constant data, read only by the ArrayV/ArrayA case. It is passed on to
        /// nested formulas in the Attr bool-true case, but MemFunc and Exp give their nested
        /// formulas null.
        /// </summary>
        private BinaryReader formulaExtraReader;
        /// <summary>
        /// When not null, warnings are reported against this name instead of against the sheet, row
        /// and column.
        /// </summary>
        private string name;
        /// <summary>
        /// When false, relative parts of Ref and Area references are turned into offsets from the
        /// current cell by subtracting row and column before GetCoord is called.
        /// </summary>
        private bool isA1RefStyle;
        private bool namedExpression;
        private bool isNamedReference;
        private ArrayList namedExpressionList;
        private ArrayList substituteNames;
        private ArrayList extraParsedData;
        /// <summary>
        /// Header offset lists and extern sources are stored by the header-aware constructor; this
        /// file only assigns them.
        /// </summary>
        private ArrayList rowHeaderColumnOffsets;
        private ArrayList columnHeaderRowOffsets;
        private ArrayList externSources;
        /// <summary>
        /// Copied into every nested ExcelFormula this class creates, so nested parses use the same
        /// setting.
        /// </summary>
        private bool hasExternNames;
        /// <summary>
        /// Maps a function name to an array indexed by parameter position, filled by
        /// CreateFunctionParamRefClassDefs.
        /// </summary>
        private Hashtable fnParamRefClassDefs;
        private ArrayList supbookList;
        /// <summary>
        /// -1 means no sheet is known; ToString then replaces it with the sheet3dRef it is given.
        /// </summary>
        private int sheet = -1;
        /// <summary>
        /// Cell the formula belongs to. Relative references are shifted by this row and by column,
        /// so both must be set before ToString runs.
        /// </summary>
        private int row = -1;
        private int column = -1;
        /// <summary>
        /// Set while reading NameX tokens and kept after ToString returns; -1 until such a token is
        /// read.
        /// </summary>
        private int externSheetIndex = -1;
        private int externNameIndex = -1;
        /// <summary>
        /// One-based index of the last custom name read by a Name token; -1 until one is read.
        /// </summary>
        private int customNameIndex = -1;
        /// <summary>
        /// Collects warnings from this parse and from every nested parse through AddWarnings.
        /// </summary>
        private ExcelWarningList warningList = new ExcelWarningList();

        /// <summary>
        /// Leaves both readers null and the position fields at -1.
        /// </summary>
        public ExcelFormula() { }
        /// <summary>
        /// Stores the cell position and the header and extern lists and builds fnParamRefClassDefs.
        /// No reader is set, so ToString cannot run on an instance made here.
        /// </summary>
        public ExcelFormula(int sheet, int row, int column, ArrayList columnHeaderRows, ArrayList rowHeaderColumns, ArrayList externSources) {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
            this.columnHeaderRowOffsets = columnHeaderRows;
            this.rowHeaderColumnOffsets = rowHeaderColumns;
            this.externSources = externSources;
            CreateFunctionParamRefClassDefs();
        }
        /// <summary>
        /// Used by the other reader constructors through this(r). It starts row and column at 0 and
        /// sheet at -1.
        /// </summary>
        public ExcelFormula(BinaryReader r) {
            this.formulaReader = r;
            this.row = 0;
            this.column = 0;
        }

        /// <summary>
        /// Runs this(r) first, so the row and column given here replace the zeros it sets. The
        /// result parses a cell formula at that position.
        /// </summary>
        public ExcelFormula(BinaryReader r, BinaryReader rExtra, int sheet, int row, int column,
                bool isA1RefStyle) : this(r) {
            this.formulaExtraReader = rExtra;
            this.sheet = sheet;
            this.row = row;
            this.column = column;
            this.isA1RefStyle = isA1RefStyle;
        }
        /// <summary>
        /// For named formulas: row and column stay 0, so relative parts are shifted by zero, and
        /// sheet stays -1 until ToString applies sheet3dRef. Warnings use the name.
        /// </summary>
        public ExcelFormula(BinaryReader r, BinaryReader rExtra, string name,
                bool isA1RefStyle) : this(r) {
            this.formulaExtraReader = rExtra;
            this.name = name;
            this.isA1RefStyle = isA1RefStyle;
            this.row = 0;
            this.column = 0;
        }
        /// <summary>
        /// Write-only; the value is forwarded to nested formulas created while parsing.
        /// </summary>
        public bool HasExternNames {
            set {
                hasExternNames = value;
            }
        }
        /// <summary>
        /// Write-only; changing it after construction changes how ToString prints later references.
        /// </summary>
        public bool IsA1RefStyle {
            set {
                isA1RefStyle = value;
            }
        }
        /// <summary>
        /// Callers read this after ToString to collect the warnings; assigning a new list replaces
        /// the one nested parses add into.
        /// </summary>
        public ExcelWarningList WarningMessages {
            get {
                return warningList;
            }
            set {
                warningList = value;
            }
        }
        public bool NamedExpression {
            get {
                return namedExpression;
            }
            set {
                namedExpression = value;
            }
        }

        /// <summary>
        /// Gets and sets a list of named expressions the formula uses
        /// </summary>
        public ArrayList NamedExpressionList {
            get {
                return namedExpressionList;
            }
            set {
                namedExpressionList = value;
            }
        }

        /// <summary>
        /// Only stored and returned here.
        /// </summary>
        public ArrayList SubstituteNames {
            get {
                return substituteNames;
            }
            set {
                substituteNames = value;
            }
        }
        // set a link to the list of supbook or extern sheet records that have been read
        public ArrayList SupbookList {
            set {
                supbookList = value;
            }
        }
        //
        // Create and fill the hashtable which defines which function parameters need to be references
        // and only the functions are entered which have at least one required parameter.
        internal void CreateFunctionParamRefClassDefs() {
            fnParamRefClassDefs = new Hashtable();
            TokenClass[] sumIfParams = new TokenClass[3];
            sumIfParams[1] = TokenClass.Value;
            fnParamRefClassDefs.Add(@"SUMIF", sumIfParams);
            TokenClass[] npvParams = new TokenClass[2];
            npvParams[0] = TokenClass.Value;
            fnParamRefClassDefs.Add(@"NPV", npvParams);
            TokenClass[] mirrParams = new TokenClass[3];
            mirrParams[1] = TokenClass.Value;
            mirrParams[2] = TokenClass.Value;
            fnParamRefClassDefs.Add(@"MIRR", mirrParams);
        }
        /// <summary>
        /// Walks the expression tree depth-first and returns true as soon as a ReferenceExpression
        /// is reached. Constants, external references and any expression type not listed give
        /// false. For example, SUM(1, -(A1)) reaches the function, then the unary minus, then the
        /// parentheses, then the reference, and returns true.
        /// </summary>
        public bool Contains2DReference(Expression expr) {
            if (expr is ConstantExpression) {
            }
            else if (expr is ReferenceExpression) {
                return true;
            }
            else if (expr is ExternalReferenceExpression) {
            }
            else if (expr is ParenthesesExpression) {
                // Parentheses and unary operators have a single argument, so the result is just
                // that argument's result.
                ParenthesesExpression e = (ParenthesesExpression)expr;
                bool ret = Contains2DReference(e.Arg);
                if (ret)
                    return true;
            }
            else if (expr is UnaryOperatorExpression) {
                UnaryOperatorExpression e = (UnaryOperatorExpression)expr;
                bool ret = Contains2DReference(e.Arg);
                if (ret == true)
                    return true;
            }
            else if (expr is BinaryOperatorExpression) {
                // The left operand is checked first, so the right one is only visited when the
                // left holds no reference.
                BinaryOperatorExpression e = (BinaryOperatorExpression)expr;
                bool ret = Contains2DReference(e.Arg0);
                if (ret == true)
                    return true;
                ret = Contains2DReference(e.Arg1);
                if (ret == true)
                    return true;
            }
            else if (expr is FunctionExpression) {
                // Stops at the first argument that holds a reference; a function with no arguments
                // gives false.
                FunctionExpression e = (FunctionExpression)expr;
                bool ret = false;
                for (int i = 0; i < e.ArgCount; i++) {
                    ret = Contains2DReference(e.GetArg(i));
                    if (ret == true)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reads a string of a formula: its character count (one byte, or two when lengthSize is
        /// 2), an option byte whose low bit marks two-byte characters, then the characters.
        /// </summary>
        private static string ReadFormulaString(BinaryReader reader, int lengthSize) {
            // The length counts characters, not bytes: lengthSize 1 reads one byte (0 to 255), any
            // other value reads an unsigned 16-bit count.
            int count = lengthSize == 1 ? reader.ReadByte() : reader.ReadUInt16();
            byte options = reader.ReadByte();
            // With the low option bit set, each character takes two bytes, so count 3 reads 6
            // bytes decoded as UTF-16 little-endian.
            if ((options & 0x01) != 0)
                return Encoding.Unicode.GetString(reader.ReadBytes(count * 2));
            byte[] bytes = reader.ReadBytes(count);
            // Otherwise each byte becomes the character with the same code point (0 to 255), with
            // no code-page conversion.
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
                chars[i] = (char)bytes[i];
            return new string(chars);
        }
        /// <summary>
        /// Starts sheet3dRef at -1, so an instance without a sheet keeps sheet at -1.
        /// </summary>
        public string ToString(ArrayList externNames, ArrayList customNames, SharedFormulaList sharedFormulas,
                ArrayList externSheetList, ref CalcError error) {
            int sheet3dRef = -1;
            return ToString(externNames, customNames, sharedFormulas, externSheetList, ref error,
                    ref sheet3dRef);
        }
        /// <summary>
        /// Parses tokens in reverse Polish order: operands are appended to the operands list, and
        /// operators and functions are applied to that list. The result is the list's first entry
        /// when the stream ends. Any path that sets done, and the ExcelException path, return null
        /// and leave the problem in error. Name and NameX lookup failures return
        /// CalcError.Name.ToString() at once.
        /// </summary>
        public string ToString(ArrayList externNames, ArrayList customNames, SharedFormulaList sharedFormulas,
                ArrayList externSheetList, ref CalcError error, ref int sheet3dRef) {

            byte token = 0;
            string ret = null;
            // Local to this call and cleared in finally, so nested ExcelFormula instances each
            // build their own list.
            ArrayList operands = new ArrayList();   // fetched operands
            double d;
            uint val;
            bool bval;
            bool done = false;
            // Length is read once; the loop compares the reader's position with it before every
            // token.
            long endStream = formulaReader.BaseStream.Length;
            // Must run before parsing, because warnings and nested formulas use the field sheet.
            if (sheet == -1) {
                sheet = sheet3dRef;
            }
            try {
                while (!done) {
                    // Normal end of stream: whatever the operators have left at index 0 becomes
                    // the text. An empty list leaves ret null.
                    if (formulaReader.BaseStream.Position == endStream) {
                        if (operands.Count > 0)
                            ret = (string)operands[0];
                        break;
                    }
                    token = formulaReader.ReadByte();
                    switch ((Ptg)token) {
                        // Tokens containing extra data
                        case Ptg.Int:
                            {
                                // Unsigned 16-bit, little-endian: bytes 0x2C 0x01 give 300.
                                // Negative values are not produced here.
                                val = formulaReader.ReadUInt16();
                                operands.Add(val.ToString(CultureInfo.InvariantCulture));
                                break;
                            }
                        case Ptg.Num:
                            {
                                NumberFormatInfo number = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();

                                // Eight-byte double printed with the invariant culture, so the
                                // decimal mark is always '.', whatever the current locale.
                                d = formulaReader.ReadDouble();
                                operands.Add(d.ToString(CultureInfo.InvariantCulture));
                                break;
                            }
                        case Ptg.Bool:
                            {
                                // One byte, nonzero meaning true; bool.ToString gives "True" or
                                // "False".
                                bval = formulaReader.ReadBoolean();
                                operands.Add(bval.ToString(CultureInfo.InvariantCulture));
                                break;
                            }
                        case Ptg.MissArg:
                            {
                                // A missing argument is stored as a bare comma text.
                                operands.Add(",");
                                break;
                            }
                        case Ptg.Str:
                            {
                                // String constants use a one-byte character count.
                                operands.Add(ReadFormulaString(formulaReader, 1));
                                break;
                            }
                        case Ptg.Err:
                            {
                                // Each known code maps to its error text; any other code adds no
                                // operand, so later operators see one operand fewer.
                                byte id = formulaReader.ReadByte();
                                switch (id) {
                                    case 0:
                                        operands.Add("#NULL!");
                                        break;
                                    case 7:
                                        operands.Add("#DIV/0!");
                                        break;
                                    case 15:
                                        operands.Add("#VALUE!");
                                        break;
                                    case 23:
                                        operands.Add("#REF!");
                                        break;
                                    case 29:
                                        operands.Add("#NAME?");
                                        break;
                                    case 36:
                                        operands.Add("#NUM!");
                                        break;
                                    case 42:
                                        operands.Add("#N/A");
                                        break;
                                }
                                break;
                            }
                        // Binary Operators
                        case Ptg.Add:
                            // Binary operators pass the operand list and operator text to
                            // BuildInfix.
                            BuildInfix(operands, "+");
                            break;
                        case Ptg.Sub:
                            BuildInfix(operands, "-");
                            break;
                        case Ptg.Mul:
                            BuildInfix(operands, "*");
                            break;
                        case Ptg.Div:
                            BuildInfix(operands, "/");
                            break;
                        case Ptg.Power:
                            BuildInfix(operands, "^");
                            break;
                        case Ptg.Paren:
                            // Parentheses and the unary operators go through BuildInfixFn with one
                            // argument.
                            BuildInfixFn(operands, "()", 1);
                            break;
                        case Ptg.Percent:
                            BuildInfixFn(operands, "%", 1);
                            break;
                        case Ptg.Range:
                            BuildInfix(operands, ":");
                            break;
                        case Ptg.Uplus:
                            BuildInfixFn(operands, "+", 1);
                            break;
                        case Ptg.Uminus:
                            BuildInfixFn(operands, "-", 1);
                            break;
                        // Intersection is not handled: a warning is built and parsing stops, so
                        // ToString returns null.
                        case Ptg.Isect:
                            if (name != null) {
                                    error = ExcelFormulaWarning(ExcelWarningCode.ParserUnknownPtg, @"""Intersect"" not supported", name);
                            }
                            else {
                                    error = ExcelFormulaWarning(ExcelWarningCode.ParserUnknownPtg, @"""Intersect"" not supported", sheet, row, column);
                            }
                            done = true;
                            break;
                        case Ptg.Union:
                            {
                                // Union is given "," as its operator text, the same text as a
                                // missing argument.
                                BuildInfix(operands, ",");
                                break;
                            }
                        case Ptg.Concat:
                            BuildInfix(operands, "&");
                            break;
                        case Ptg.LT:
                            BuildInfix(operands, "<");
                            break;
                        case Ptg.LE:
                            BuildInfix(operands, "<=");
                            break;
                        case Ptg.EQ:
                            BuildInfix(operands, "=");
                            break;
                        case Ptg.NE:
                            BuildInfix(operands, "<>");
                            break;
                        case Ptg.GE:
                            BuildInfix(operands, ">=");
                            break;
                        case Ptg.GT:
                            BuildInfix(operands, ">");
                            break;
                        // RVA Prefixed Fns (table 20.4)
                        case Ptg.FuncV:
                        case Ptg.FuncA:
                            // A false result from ReadFuncV stops the loop, so ToString returns
                            // null with error as ReadFuncV left it.
                            if (!ReadFuncV(operands, ref error))
                                done = true;
                            break;
                        // RVA Prefixed Fns with Variable Number of Operands
                        case Ptg.FuncVar:
                        case Ptg.FuncVarV:
                        case Ptg.FuncVarA:
                            // Variable-argument functions also get the name lists so ReadFuncVar
                            // can look names up.
                            if (!ReadFuncVar(operands, externNames, customNames, ref error))
                                done = true; 
                            break;
                        case Ptg.MemFunc:
                        case Ptg.MemFuncV: {
                                byte[] data;
                                MemoryStream ms;
                                BinaryReader br;
                                ExcelFormula eF;
                                CalcError evalError;
                                string str;

                                // Read the expression
                                ushort len = formulaReader.ReadUInt16();
                                data = formulaReader.ReadBytes(len);
                                ms = new MemoryStream(data);
                                br = new BinaryReader(ms);
                                // No extra reader is given, so an array constant inside this
                                // sub-expression adds no operand.
                                eF = new ExcelFormula(br, null, sheet, row, column, isA1RefStyle);
                                evalError = null;
                                eF.HasExternNames = hasExternNames;
                                // A separate evalError keeps the nested result apart: text is
                                // pushed, an error stops the outer parse, and null text with no
                                // error adds nothing.
                                str = eF.ToString(externNames, customNames, sharedFormulas, externSheetList, ref evalError);
                                warningList.AddWarnings(eF.WarningMessages);
                                if (str != null)
                                    operands.Add(str);
                                else if (evalError != null) {
                                    error = evalError;
                                    done = true;
                                }
                                br.Close();
                                break;
                            }
                        // References
                        case Ptg.Ref:
                        case Ptg.RefN:
                        case Ptg.RefV:
                        case Ptg.RefNV:
                        case Ptg.RefA:
                        case Ptg.RefNA: {
                                // These locals shadow the fields, so the cell position is reached
                                // through this.row; column still means the field.
                                short row;
                                short columnInfo;
                                short col;
                                bool rowRel, colRel;
                                string coord;

                                // 8.91.5 RELATIVE REFERENCES WITHIN FORMULAS AND NAMES
                                row = formulaReader.ReadInt16();
                                columnInfo = formulaReader.ReadInt16();
                                col = (short)(columnInfo & 0x3fff);
                                rowRel = (columnInfo & 0x8000) == 0x8000;
                                colRel = (columnInfo & 0x4000) == 0x4000;
                                 // For these three token codes the stored parts are offsets, which
                                 // are added to the cell position. The column goes through a byte,
                                 // so it wraps at 256: offset 255 at cell column 5 gives (255 + 5)
                                 // mod 256 = 4, one column to the left.
                                 if (token == 44 || token == 76 || token == 108) {
                                    byte tempColumn = (byte)col;
                                    if (colRel) {
                                        tempColumn += (byte)column;
                                        col = tempColumn;
                                    }
                                    if (rowRel)
                                        row += (short)this.row;
                                    
                                }
                                // For R1C1 text the relative parts become offsets again: an
                                // absolute row 7 read in a cell at row 5 becomes 2. For the three
                                // codes above, this subtraction undoes the addition.
                                if (!isA1RefStyle) {
                                    if (rowRel) row -= (short)this.row;
                                    if (colRel) col -= (short)column;
                                }
                                // GetCoord gets both relative flags and the style, and neither
                                // full-row nor full-column flag is set for a single cell.
                                coord = GetCoord(row, col, rowRel, colRel, isA1RefStyle, false,false);
                                operands.Add(coord);
                                break;
                            }
                        case Ptg.Ref3d:
                        case Ptg.Ref3dV:
                        case Ptg.Ref3dA: {
                                // These locals shadow the fields sheet and column, so in this case
                                // sheet is the extern sheet index and column is the 8-bit column.
                                int sheet;
                                short row;
                                int col;
                                int column;
                                bool rowRel, colRel;
                                string coord;
                                ExcelExternSheet externSheet;
                                StringBuilder sb;

                                // read externSheet 
                                sheet = formulaReader.ReadInt16();

                                // 8.91.5 RELATIVE REFERENCES WITHIN FORMULAS AND NAMES
                                row = formulaReader.ReadInt16();
                                col = formulaReader.ReadInt16();
                                // Only the low 8 bits of the column word are kept. Unlike Ref, no
                                // shift by the cell position is applied in either style.
                                column = col & 0xff;
                                rowRel = (col & 0x8000) == 0x8000;
                                colRel = (col & 0x4000) == 0x4000;
                                // An index outside externSheetList gives "#REF!" text instead of
                                // an exception.
                                if (sheet < 0 || sheet >= externSheetList.Count) {
                                    operands.Add("#REF!");
                                    break;
                                }
                                externSheet = (ExcelExternSheet)externSheetList[sheet];
                                coord = GetCoord(row, column, rowRel, colRel, isA1RefStyle, false, false);
                                sb = new StringBuilder();
                                // The sheet name is always quoted: 'Sheet'!A1 for a sheet in this
                                // workbook, '[file]Sheet'!A1 when the extern sheet names a file.
                                if (externSheet.fileName == null || externSheet.fileName.Length == 0) {
                                    sb.Append("'");
                                    sb.Append(externSheet.beginSheetName);
                                    sb.Append("'!");
                                    sb.Append(coord);
                                    operands.Add(sb.ToString());
                                }
                                else {
                                    sb.Append("'");
                                    sb.Append("[");
                                    sb.Append(externSheet.fileName);
                                    sb.Append("]");
                                    sb.Append(externSheet.beginSheetName);
                                    sb.Append("'!");
                                    sb.Append(coord);
                                    operands.Add(sb.ToString());
                                }
                                break;
                            }
                        case Ptg.MemErr:
                        case Ptg.MemErrV:
                        case Ptg.MemErrA: {
                                // Skips the six bytes that follow this token and shows the
                                // reference as "#REF!".
                                val = formulaReader.ReadUInt32();
                                val =  formulaReader.ReadUInt16();
                                operands.Add("#REF!");
                                break;
                            }
                        case Ptg.AreaErr:
                        case Ptg.AreaErrV:
                        case Ptg.AreaErrA: {
                                // The double read only moves past eight bytes; the value is not
                                // used.
                                d = formulaReader.ReadDouble();
                                operands.Add("#REF!");
                                break;
                            }
                        case Ptg.AreaErr3d:
                        case Ptg.AreaErr3dV:
                        case Ptg.AreaErr3dA:
                            {
                                short sheet;
                                short rowFirst;
                                short rowLast;
                                int columnFirst;
                                int columnLast;

                                // Ten bytes are read so the stream stays aligned, and only "#REF!"
                                // is pushed.
                                sheet = formulaReader.ReadInt16();
                                rowFirst = formulaReader.ReadInt16();
                                rowLast = formulaReader.ReadInt16();
                                columnFirst = formulaReader.ReadInt16();
                                columnLast = formulaReader.ReadInt16();
                                operands.Add("#REF!");
                                break;
                            }
                        case Ptg.RefErr:
                        case Ptg.RefErrV:
                        case Ptg.RefErrA: {
                                byte[] data;

                                // Four bytes of the invalid reference are skipped.
                                data = formulaReader.ReadBytes(4);
                                operands.Add("#REF!");
                                break;
                            }
                        case Ptg.RefErr3d:
                        case Ptg.RefErr3dV: {
                                short sheet;
                                short row;
                                short column;

                                // Six bytes are skipped and "#REF!" pushed in place of the
                                // reference.
                                sheet = formulaReader.ReadInt16();
                                row = formulaReader.ReadInt16();
                                column = formulaReader.ReadInt16();
                                operands.Add("#REF!");
                                break;
                            }
                        case Ptg.Attr: {
                                byte attrType;
                                bool hasGoto, hasVolatileSpecified, hasOptimizedSum, hasBoolTrue;

                                // A single attribute byte decides which of the branches below
                                // runs; bits can be combined, but only one branch is taken.
                                attrType = formulaReader.ReadByte();
                                // boolean test on individual bits in attrType
                                // volatile recalculation specified when sheet is loaded
                                hasVolatileSpecified = (attrType & 0x1) == 0x1;
                                // token used for internal macro function evaluation with an IF function
                                hasGoto = (attrType & 0x2) == 0x2;
                                // token used for internal macro function evaluation with AND or OR functions
                                hasBoolTrue = (attrType & 0x4) == 0x4;
                                // token to shorten a sum formula
                                hasOptimizedSum = (attrType & 0x10) == 0x10;
                                // operand has been optimized with spaces
                                bool OptimizedSpaces = (attrType & 0x40) == 0x40;
                                // The spaces form carries two more bytes, which are skipped
                                // without adding an operand.
                                if (OptimizedSpaces) {
                                    formulaReader.ReadByte();
                                    formulaReader.ReadByte();
                                }
                                else {
                                    // Signed 16-bit count, passed to the IF handler or used as the
                                    // argument count in the bool-true branch; the optimized-sum
                                    // branch does not use it.
                                    int count = formulaReader.ReadInt16();
                                    if (hasGoto) {
                                        // ParseIFParams gets the same lists and error slot as
                                        // ToString, so it can parse the IF arguments itself.
                                        ParseIFParams(operands, count, externNames, customNames, sharedFormulas, externSheetList, ref error);
                                    }
                                    else if (hasOptimizedSum) {
                                        // The optimized sum wraps the single top operand as SUM
                                        // with one argument.
                                        BuildInfixFn(operands, "SUM", 1);
                                    }
                                    else if (hasBoolTrue) {
                                        // not sure what this token type is for
                                        // test cases: "B=A+AND(A,A)", "B=A+OR(A,A)"
                                        int numArgs = count;
                                        // The table has count + 1 signed 16-bit offsets; chunk i
                                        // is offset[i + 1] - offset[i] bytes. With count 2 and
                                        // offsets 0, 5, 9 the chunks are 5 and 4 bytes long.
                                        int[] offset = new int[numArgs + 1];
                                        // pos is the position just before the offset table; the
                                        // later seek uses it as the base for the last offset.
                                        long pos = formulaReader.BaseStream.Position;
                                        for (int i = 0; i < numArgs + 1; i++) {
                                            offset[i] = formulaReader.ReadInt16();
                                        }

                                        for (int i = 0; i < numArgs; i++) {
                                            byte[] data;
                                            MemoryStream ms;
                                            BinaryReader br;
                                            ExcelFormula eF;
                                            String str;
                                            data = formulaReader.ReadBytes(offset[i + 1] - offset[i]);
                                            ms = new MemoryStream(data);
                                            br = new BinaryReader(ms);
                                            // Each chunk is parsed at the same cell and shares the
                                            // extra reader, so array constants in the chunks are
                                            // read in order from one stream.
                                            eF = new ExcelFormula(br, formulaExtraReader, sheet, row, column, isA1RefStyle);
                                            eF.HasExternNames = hasExternNames;
                                            // The nested call writes into the outer error, and its
                                            // text is pushed even when it is null.
                                            str = eF.ToString(externNames, customNames, sharedFormulas, externSheetList, ref error);
                                            warningList.AddWarnings(eF.WarningMessages);
                                            operands.Add(str);
                                            br.Close();
                                        }
                                        // Continuing the example above, the reader moves to pos +
                                        // 9 and reads the next token there.
                                        formulaReader.BaseStream.Seek(pos + offset[numArgs], SeekOrigin.Begin);
                                        token = formulaReader.ReadByte();
                                        // The next token must be a function token, which then
                                        // takes the parsed chunks from the operand list as its
                                        // arguments; its return value is not checked.
                                        if (token == (byte)Ptg.FuncVarV || token == (byte)Ptg.FuncVar) {
                                            ReadFuncVar(operands, externNames, customNames, ref error);
                                        }
                                        else if (token == (byte)Ptg.FuncV) {
                                            ReadFuncV(operands, ref error);
                                        }
                                        else {
                                            // Any other token stops the parse with an
                                            // internal-error warning, so ToString returns null.
                                            if (name != null)
                                                error = ExcelFormulaWarning(ExcelWarningCode.ParserInternalError, "Internal error: Unrecognized AttrChoose", name);
                                            else
                                                error = ExcelFormulaWarning(ExcelWarningCode.ParserInternalError, "Internal error: Unrecognized AttrChoose", this.sheet, row, column);
                                            done = true;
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
                        case Ptg.AreaNA: {
                                int firstRow;
                                int lastRow;
                                short firstColumnInfo;
                                bool firstRowRel;
                                bool firstColRel;
                                int firstCol;
                                short lastColumnInfo;
                                bool lastRowRel;
                                bool lastColRel;
                                int lastCol;
                                bool fullRows = false;
                                bool fullCols = false;
                                string coord1, coord2;
                                StringBuilder sb;

                                // 8.91.5
                                firstRow = formulaReader.ReadInt16();
                                lastRow = formulaReader.ReadInt16();
                                firstColumnInfo = formulaReader.ReadInt16();
                                firstRowRel = (firstColumnInfo & 0x8000) == 0x8000;
                                firstColRel = (firstColumnInfo & 0x4000) == 0x4000;
                                firstCol = firstColumnInfo & 0x3fff;
                                lastColumnInfo = formulaReader.ReadInt16();
                                lastRowRel = (lastColumnInfo & 0x8000) == 0x8000;
                                lastColRel = (lastColumnInfo & 0x4000) == 0x4000;
                                lastCol = lastColumnInfo & 0x3fff;

                                // For these three codes the relative parts are offsets added to
                                // the cell position, with columns wrapped to 8 bits: first column
                                // 254 at cell column 4 gives (254 + 4) & 0xff = 2.
                                if (token == 45 || token == 77 || token == 109) {
                                    if (firstRowRel)
                                        firstRow += row;
                                    if (lastRowRel)
                                        lastRow += row;
                                    if (firstColRel)
                                        firstCol = (firstCol + column) & 0xff;
                                    if (lastColRel)
                                        lastCol = (lastCol + column) & 0xff;
                                }
                                // R1C1 text needs offsets, so relative parts are reduced by the
                                // cell position after any addition above.
                                if (!isA1RefStyle) {
                                    if (firstRowRel) firstRow -= (short)row;
                                    if (lastRowRel) lastRow -= (short)row;
                                    if (firstColRel) firstCol -= (short)column;
                                    if (lastColRel) lastCol -= (short)column;
                                }
                                // First row 0 with last row -1 or 65535 sets fullRows; first
                                // column 0 with last column -1 or 255 sets fullCols. Both flags go
                                // to GetCoord for each end of the area.
                                if (firstRow == 0)
                                    if (lastRow == -1 || lastRow == 65535)
                                        fullRows = true;
                                if (firstCol == 0)
                                    if (lastCol == -1 || lastCol == 255)
                                        fullCols = true;
                                coord1 = GetCoord(firstRow, firstCol, firstRowRel, firstColRel, isA1RefStyle, fullCols, fullRows);
                                coord2 = GetCoord(lastRow, lastCol, lastRowRel, lastColRel, isA1RefStyle, fullCols, fullRows);
                                // The two ends are joined with ':' whatever the flags were.
                                sb = new StringBuilder(coord1);
                                sb.Append(":");
                                sb.Append(coord2);

                                operands.Add(sb.ToString());
                                break;
                            }
                        case Ptg.Area3d:
                        case Ptg.Area3dA: {
                                int sheet;
                                int firstRow;
                                int lastRow;
                                int firstColInfo;
                                int lastColInfo;
                                bool firstRowRel, lastRowRel;
                                bool firstColRel, lastColRel;
                                int firstCol, lastCol;
                                bool fullRows = false;
                                bool fullCols = false;
                                string coord1, coord2;
                                StringBuilder sb;
                                ExcelExternSheet externSheet;

                                // The sheet index is signed, while rows and column words are
                                // unsigned here, so 0xFFFF gives 65535.
                                sheet = formulaReader.ReadInt16();
                                firstRow = formulaReader.ReadUInt16();
                                lastRow = formulaReader.ReadUInt16();
                                firstColInfo = formulaReader.ReadUInt16();
                                lastColInfo = formulaReader.ReadUInt16();

                                firstRowRel = (firstColInfo & 0x8000) == 0x8000;
                                lastRowRel = (lastColInfo & 0x8000) == 0x8000;
                                firstColRel = (firstColInfo & 0x4000) == 0x4000;
                                lastColRel = (lastColInfo & 0x4000) == 0x4000;
                                // Only the low 8 bits give the column; the flags are still taken
                                // from bits 15 and 14.
                                firstCol = firstColInfo & 0xff;
                                lastCol = lastColInfo & 0xff;
                                // Relative rows are turned back into signed values: 65535 becomes
                                // -1.
                                if (firstRowRel)
                                    firstRow = (short)firstRow;
                                if (lastRowRel)
                                    lastRow = (short)lastRow;

                                // 8.91.5
                                if (isA1RefStyle) {
                                    if (firstRowRel)
                                        firstRow += (sbyte)row;
                                    if (firstColRel)
                                        firstCol += (sbyte)column;
                                    if (lastRowRel)
                                        lastRow += (sbyte)row;
                                    if (lastColRel)
                                        lastCol += (sbyte)column;
                                }
                                // Same full-row and full-column tests as for Area, using the
                                // shifted values.
                                if (firstRow == 0)
                                    if (lastRow == -1 || lastRow == 65535)
                                        fullRows = true;
                                if (firstCol == 0)
                                    if (lastCol == -1 || lastCol == 255)
                                        fullCols = true;
                                // When an area spans both all rows and all columns, both flags are
                                // cleared, so GetCoord prints two plain coordinates.
                                if (fullRows) {
                                    if (fullCols)
                                        fullRows = fullCols = false;
                                }
                                coord1 = GetCoord(firstRow, firstCol, firstRowRel, firstColRel, isA1RefStyle, fullCols, fullRows);
                                coord2 = GetCoord(lastRow, lastCol, lastRowRel, lastColRel, isA1RefStyle, fullCols, fullRows);

                                // The coordinates are already built, but an index outside
                                // externSheetList still gives "#REF!".
                                if (sheet < 0 || sheet >= externSheetList.Count) {
                                    operands.Add("#REF!");
                                    break;
                                }
                                sb = new StringBuilder();
                                externSheet = (ExcelExternSheet)externSheetList[sheet];
                                // Unlike Ref3d, the sheet name is not quoted: Sheet!A1:B2, or
                                // [file]Sheet!A1:B2 when a file is named.
                                if (externSheet.fileName == null || externSheet.fileName.Length == 0) {
                                    sb.Append(externSheet.beginSheetName);
                                    sb.Append("!");
                                    sb.Append(coord1);
                                    sb.Append(":");
                                    sb.Append(coord2);
                                    operands.Add(sb.ToString());
                                }
                                else {
                                    sb.Append("[");
                                    sb.Append(externSheet.fileName);
                                    sb.Append("]");
                                    sb.Append(externSheet.beginSheetName);
                                    sb.Append("!");
                                    sb.Append(coord1);
                                    sb.Append(":");
                                    sb.Append(coord2);
                                    operands.Add(sb.ToString());
                                }
                                break;
                            }
                        case Ptg.Exp: {
                                short row;
                                short col;
                                byte[] formulaData;
                                byte[] extraData;
                                
                                // read a row and column that identify the location of the shared formula
                                row = formulaReader.ReadInt16();
                                col = formulaReader.ReadInt16();

                                // retrieve the record from the shared formula located at the row and column
                                // read and save to a byte array the necessary data for Formula constructor 
                                formulaData = null;
                                extraData = null;
                                // GetSharedFormula fills the two arrays when the anchor is known;
                                // the extra data it returns is not passed on.
                                if (sharedFormulas.GetSharedFormula(row, col, ref formulaData, ref extraData)) {
                                    MemoryStream ms;
                                    BinaryReader br;
                                    ExcelFormula eF;
                                    CalcError evalError;
                                    string str;
                                    
                                    // create a stream out of the shared formula's expression data
                                    ms = new MemoryStream(formulaData);
                                    br = new BinaryReader(ms);
                                    
                                    // use this low level data to create a formula in the context
                                    // of the current cell being read - replace relative references with aboslute
                                    eF = new ExcelFormula(br, null, this.sheet, this.row, this.column, isA1RefStyle);
                                    evalError = null;
                                    eF.HasExternNames = hasExternNames;
                                    
                                    // call ExcelFormula.ToString() on the new formula to create the expression string
                                    str = eF.ToString(externNames, customNames, sharedFormulas,
                                            externSheetList, ref evalError);
                                    warningList.AddWarnings(eF.WarningMessages);
                                    // Same handling as MemFunc: text is pushed, an error stops the
                                    // outer parse.
                                    if (str != null)
                                        operands.Add(str);
                                    else if (evalError != null) {
                                        // if an error, add the error token to the expression and continue
                                        error = evalError;
                                        done = true;
                                    }
                                    // close this BinaryReader
                                    br.Close();
                                }
                                else {
                                    // save this reference for later: the shared formula that this formula
                                    // references may not have been read yet
                                    sharedFormulas.AddUnfoundFormulaReference(sheet, row, col);
                                }
                                break;
                            }
                        case Ptg.Name:
                        case Ptg.NameV:
                        case Ptg.NameA: {
                            // One-based index into customNames; the next two bytes are skipped.
                            customNameIndex = formulaReader.ReadUInt16();
                            // no need to read this
                            formulaReader.ReadBytes(2);
                            // add the implicit/explicit intersection if present
                            if (customNameIndex > 0 && customNames.Count > customNameIndex - 1) {
                                object[] name = (object[])customNames[customNameIndex - 1];
                                operands.Add((string)name[0]);
                            }
                            else {
                                error = ExcelFormulaWarning(ExcelWarningCode.ParserInternalError,
                                    "Custom or External name not found - index: " +
                                            (customNameIndex-1).ToString(CultureInfo.InvariantCulture),
                                            this.name);
                                return CalcError.Name.ToString();
                            }
                            break;
                        }
                        case Ptg.NameX:
                        case Ptg.NameXA: {
                            // The first value picks an inner list of externNames; the one-based
                            // name index is made zero-based below.
                            externSheetIndex = formulaReader.ReadUInt16();
                            externNameIndex = formulaReader.ReadUInt16();
                            // don't need this - only needed when writing
                            formulaReader.ReadBytes(2);
                            externNameIndex --;
                            // update operand with the name
                            if (externNames == null || externNames.Count == 0)  {
                                error = ExcelFormulaWarning(ExcelWarningCode.ParserInternalError,
                                    "Custom or External name not found - index: " +
                                            (externNameIndex - 1).ToString(CultureInfo.InvariantCulture),
                                            this.name);
                                return CalcError.Name.ToString();
                            }
                            else if (externNames.Count <= externSheetIndex || externNameIndex < 0 ||
                                    ((ArrayList)externNames[externSheetIndex]).Count - 1 < externNameIndex) {
                                error = ExcelFormulaWarning(ExcelWarningCode.ParserInternalError,
                                    "Custom or External name not found - index: " +
                                            (externNameIndex - 1).ToString(CultureInfo.InvariantCulture),
                                            this.name);
                                return CalcError.Name.ToString();
                            }
                            else
                                operands.Add(((ArrayList)externNames[externSheetIndex])[externNameIndex]);
                            break;
                        }
                        case Ptg.ArrayV:
                        case Ptg.ArrayA:
                            {
                                // first 7 bytes are reserved
                                formulaReader.ReadBytes(7);
                                // read the constant data
                                // 8.91.4  Table 21.1
                                if (formulaExtraReader != null) {
                                    // Column count is one byte plus one and row count 16 bits plus
                                    // one. The byte wraps, so a stored 255 becomes 0 and is
                                    // treated as 256 columns.
                                    byte cols = formulaExtraReader.ReadByte();
                                    int rows = formulaExtraReader.ReadUInt16();
                                    string constants = "{";
                                    cols++;
                                    rows++;
                                    int colCount;
                                    if (cols == 0)
                                        colCount = 256;
                                    else
                                        colCount = cols;
                                    // Stored 1 and 1 give a 2 by 2 array of 4 values.
                                    int total = colCount * rows;
                                    // type of constant:
                                    for (int i = 0; i < total; i++) {
                                        // Type 1 is a double and type 2 a string with a two-byte
                                        // count. Any other type adds no value text, but its
                                        // separator is still written, and strings are added
                                        // without quotes.
                                        byte cType = formulaExtraReader.ReadByte();
                                        if (cType == 1) {
                                            double num = formulaExtraReader.ReadDouble();
                                            constants += num.ToString(CultureInfo.InvariantCulture);
                                        }
                                        else if (cType == 2) {
                                            string str = ReadFormulaString(formulaExtraReader, 2);
                                            constants += str;
                                        }
                                        // Separators follow every value but the last: ';' after
                                        // each full row, ',' otherwise. In the 2 by 2 example the
                                        // text is {a,b;c,d}.
                                        if (i + 1 < total) {
                                            if ((i + 1) % colCount == 0)
                                                constants += ";";
                                            else
                                                constants += ",";
                                        }

                                    }
                                    constants += "}";
                                    operands.Add(constants);
                                }
                            }
                            break;
                        default:
                            // Unknown ptg encountered...
                            operands.Add(CalcError.Name);
                            if (name != null)
                                error = ExcelFormulaWarning(ExcelWarningCode.ParserInternalError, "Unsupported ptg found: " + ((Ptg)token).ToString(), name);
                            else
                                error = ExcelFormulaWarning(ExcelWarningCode.ParserInternalError, "Unsupported ptg found: " + ((Ptg)token).ToString(), sheet, row, column);
                            done = true;
                            break;
                    }
                }
            }
            catch (EndOfStreamException) {
                // A stream cut short returns whatever is first on the operand list instead of
                // failing.
                if (operands.Count > 0)
                    ret = (string)operands[0];
            }
            catch (ExcelException e) {
                // Parser exceptions become a parse warning, and ret stays null.
                if (name != null) {
                    error = ExcelFormulaWarning(ExcelWarningCode.ParserParseWarning, e.Message, name);
                }
                else {
                    error = ExcelFormulaWarning(ExcelWarningCode.ParserParseWarning, e.Message, sheet, row, column);
                }
            }
            catch (Exception e) {
                // Any other exception is wrapped in an ApplicationException with the original as
                // inner exception, so callers only see that one type.
                throw new ApplicationException("ExcelFormula.ToString", e);
            }
            finally {
                // The list is cleared on every exit, including the early returns from the name
                // cases.
                operands.Clear();
            }
            return ret;
        }
        /// <summary>
        /// Passes sheet3dRef as -1 to the overload that takes it, the same way the short ToString
        /// overload does.
        /// </summary>
        public Expression ToSpreadExpression(ArrayList externSheets, ArrayList customNames, SharedFormulaList sharedFormulas,
                ArrayList sources, bool isSharedFormula, ref CalcError error) {
            int sheet3dRef = -1;
            return ToSpreadExpression(externSheets, customNames, sharedFormulas, sources, isSharedFormula,
                    ref error, ref sheet3dRef);
        }
    }
}
