/*
 * Converts a binary formula token stream into formula text by reading one type byte at a time from
 * formulaReader, dispatching on it, and keeping operands as strings on a stack that the operator
 * and function helpers combine. Embedded sub-expressions (length-prefixed blocks, choose options
 * and token data fetched from a FormulaLoader) are parsed by fresh FormulaParser2 instances that
 * inherit the base row and columns, the relative-reference flag and the shared-formula flag. Their
 * warnings are merged into this parser's list. Parsing normally ends at the end of the stream,
 * where the first stack entry becomes the result. When a token cannot be converted, a warning is
 * recorded and the result is null or the CalcError.Name text. ContainsReference separately walks
 * an Expression tree, and LookupNameValue resolves a defined name to an external value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using FarPoint.Excel;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Reads the parsed tokens of a binary spreadsheet formula and turns them into formula text.
/// </summary>
internal partial class FormulaParser2
{
	#region Declarations
	/// <summary>
	/// Source of the token bytes; ParseTokens reads it from its current position up to its base
	/// stream's Length, so that stream must report Length and Position.
	/// </summary>
	private System.IO.BinaryReader	formulaReader;
	/// <summary>
	/// Secondary stream that holds the cell data of array constants; the array case reads it in
	/// order, and choose options pass it to their sub-parsers so that later array tokens continue
	/// where earlier ones stopped.
	/// </summary>
	private System.IO.BinaryReader	continueReader;
	/// <summary>
	/// When set, warnings name this string; when null, they carry baseRow, baseColumn and
	/// _baseColumn instead.
	/// </summary>
	private string					sheetName;
	/// <summary>
	/// When false, the reference cases subtract the base offsets from relative parts before
	/// formatting; the value is also passed to FormatCellAddress and to every sub-parser.
	/// </summary>
	private bool					isExternalBook;
	/// <summary>
	/// Backing field of IsArray; ParseTokens does not read it.
	/// </summary>
	private bool					_isExternalWorkbook;
	private bool					_isFirstSheet;

	private ArrayList			externalSheets;
	private ArrayList			pendingBytes;
	private ArrayList			_columnOffsets;
	private ArrayList			_rowOffsets;
	private ArrayList			_externalSources;
	/// <summary>
	/// Backing field of IsSharedFormula; copied to each sub-parser so that nested blocks share the
	/// setting.
	/// </summary>
	private bool				_hasSheetOffset;
	/// <summary>
	/// Maps a function name to an ArgKind array with one entry per argument position; only the
	/// constructor that takes offset lists builds it.
	/// </summary>
	private Hashtable			functionArgKinds;
	private ArrayList			externalNames;
	private List<short>			shortValues;
	private bool				isVolatile;
	private ISheetDataModel		sheetModel;
	private bool				hasExternalRange;

	/// <summary>
	/// -1 means not set; ParseTokens replaces -1 with its iWorkbookIndex argument, and the value is
	/// the row handed to AddPendingCoord and to position warnings.
	/// </summary>
	private int						baseRow = -1;
	/// <summary>
	/// Offset applied to the relative row fields in the reference cases; also reported in position
	/// warnings.
	/// </summary>
	private int						baseColumn = -1;
	/// <summary>
	/// Offset applied to the relative column fields in the reference cases.
	/// </summary>
	private int						_baseColumn = -1;
	/// <summary>
	/// Written by the custom-name case: the index of the entry in externalNameTable.
	/// </summary>
	private int						customFunctionIndex = -1;
	/// <summary>
	/// Slot within that entry, read one-based and then decremented to zero-based.
	/// </summary>
	private int						customFunctionSlot = -1;
	/// <summary>
	/// One-based index into names, written by the defined-name case.
	/// </summary>
	private int						externalFunctionIndex = -1;
	/// <summary>
	/// Collects this parser's warnings together with those merged from every sub-parser; the list
	/// object can be swapped through Warnings.
	/// </summary>
	private ExcelWarningList	warnings = new FarPoint.Excel.ExcelWarningList();
	#endregion

	/// <summary>
	/// Leaves both readers null, every base value at -1 and the function table unbuilt.
	/// </summary>
	public FormulaParser2(){}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="row">The base row.</param>
	/// <param name="column">The base column.</param>
	/// <param name="sheetColumn">The second base column.</param>
	/// <param name="rowOffsets">Row offsets.</param>
	/// <param name="columnOffsets">Column offsets.</param>
	/// <param name="externalSources">External sources.</param>
	public FormulaParser2(int row, int column, int sheetColumn, ArrayList rowOffsets, ArrayList columnOffsets, ArrayList externalSources)
	{
		// Sets the base position and the offset lists but no reader; this is the only constructor
		// that fills functionArgKinds.
		baseRow = row;
		baseColumn = column;
		_baseColumn = sheetColumn;
		_rowOffsets = rowOffsets;
		_columnOffsets = columnOffsets;
		_externalSources = externalSources;
		InitFunctionTable();
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="reader">The reader.</param>
	public FormulaParser2(System.IO.BinaryReader reader)
	{
		// baseRow keeps its default of -1 so that ParseTokens can take it from iWorkbookIndex;
		// both column bases start at 0.
		this.formulaReader = reader;

		baseColumn = 0;
		_baseColumn = 0;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="arrayReader">Array reader.</param>
	/// <param name="row">The base row.</param>
	/// <param name="column">The base column.</param>
	/// <param name="sheetColumn">The second base column.</param>
	/// <param name="useRelativeRefs">Flag passed on to nested parsers.</param>
	public FormulaParser2(
		System.IO.BinaryReader reader,
		System.IO.BinaryReader arrayReader,
		int row,
		int column,
		int sheetColumn,
		bool useRelativeRefs) : this(reader)
	{
		// Runs after the reader constructor and overrides its bases; every sub-parser in
		// ParseTokens is built through this constructor.
		this.continueReader = arrayReader;

		baseRow = row;
		baseColumn = column;
		_baseColumn = sheetColumn;
		isExternalBook = useRelativeRefs;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="arrayReader">Array reader.</param>
	/// <param name="cellName">Cell name.</param>
	/// <param name="useRelativeRefs">Flag passed on to nested parsers.</param>
	public FormulaParser2(
		System.IO.BinaryReader reader,
		System.IO.BinaryReader arrayReader,
		string cellName,
		bool useRelativeRefs) : this(reader)
	{
		// Runs after the reader constructor; the name selects the named form of every warning, the
		// column bases stay 0 and baseRow stays -1.
		this.continueReader = arrayReader;
		sheetName = cellName;
		isExternalBook = useRelativeRefs;
		baseColumn = 0;
		_baseColumn = 0;
	}

	#region Properties

	/// <summary>
	/// Sets a flag that is passed on to nested parsers.
	/// </summary>
	public bool IsSharedFormula
	{
		set
		{
			// Write-only; ParseTokens forwards the value to each sub-parser it creates.
			_hasSheetOffset = value;
		}
	}

	/// <summary>
	/// Sets flag whether relative references are kept as stored.
	/// </summary>
	public bool UseRelativeRefs
	{
		set
		{
			// Setting false makes the reference cases turn relative parts into offsets from the
			// bases.
			isExternalBook = value;
		}
	}

	/// <summary>
	/// The Warnings property.
	/// </summary>
	public FarPoint.Excel.ExcelWarningList Warnings
	{
		get { return this.warnings; }
		// Replacing the list redirects later warnings, including those merged from sub-parsers.
		set { this.warnings = value; }
	}

	/// <summary>
	/// Boolean flag showing whether the formula is an array formula.
	/// </summary>
	public bool IsArray
	{
		// Stored only; ParseTokens does not consult it.
		get { return this._isExternalWorkbook; }
		set { this._isExternalWorkbook = value; }
	}

	/// <summary>
	/// ShortValues
	/// </summary>
	public List<short> ShortValues
	{
		get
		{
			return shortValues;
		}
		set
		{
			shortValues = value;
		}
	}

	/// <summary>
	/// Boolean flag showing IsVolatile
	/// </summary>
	public bool IsVolatile
	{
		get
		{
			return isVolatile;
		}
		set
		{
			isVolatile = value;
		}
	}

	/// <summary>
	/// External sheets.
	/// </summary>
	public ArrayList ExternalSheets
	{
		get { return this.externalSheets; }
		set { this.externalSheets = value; }
	}

	/// <summary>
	/// External names.
	/// </summary>
	public ArrayList ExternalNames
	{
		set { this.externalNames = value; }
	}

	#endregion

	internal void InitFunctionTable()
	{
		// A new table replaces any old one, so a repeated call never hits Hashtable.Add's
		// duplicate-key exception; each array lists the kind expected at each argument position,
		// e.g. SUMIF takes a reference, a value and a reference.
		functionArgKinds = new Hashtable();
		functionArgKinds.Add ("SUMIF", new ArgKind[] {ArgKind.Reference,ArgKind.Value,ArgKind.Reference});
		functionArgKinds.Add("MIRR", new ArgKind[] { ArgKind.Reference, ArgKind.Value, ArgKind.Value });
		functionArgKinds.Add("NPV", new ArgKind[] { ArgKind.Value, ArgKind.Reference });

		functionArgKinds.Add ("XNPV", new ArgKind[] { ArgKind.Value, ArgKind.Reference, ArgKind.Reference });
		functionArgKinds.Add ("INDEX", new ArgKind[] { ArgKind.Reference, ArgKind.Value, ArgKind.Value });
	}

	/// <summary>
	/// Detects references.
	/// </summary>
	/// <param name="expression">Expression to test.</param>
	/// <returns>True if the expression holds a reference.</returns>
	public bool ContainsReference(Expression expression)
	{
		// Recursive walk that returns true at the first ReferenceExpression it meets; constants,
		// external references and any type not listed count as holding none.
		if (expression is ConstantExpression)
		{
			// constants hold no references
		}
		else if (expression is ReferenceExpression)
		{
			return true;
		}
		else if (expression is ExternalReferenceExpression)
		{
			// external references are not counted
		}
		else if (expression is ParenthesesExpression)
		{
			// e.g. for (A1+2) this branch recurses into A1+2, the binary branch recurses into A1,
			// and that returns true.
			ParenthesesExpression expr = (ParenthesesExpression) expression;
			bool fRelative = ContainsReference(expr.Arg);
			if (fRelative)
			{
				return true;
			}
		}
		else if (expression is UnaryOperatorExpression)
		{
			UnaryOperatorExpression expr = (UnaryOperatorExpression) expression;
			bool fRelative = ContainsReference(expr.Arg);
			if (fRelative)
			{
				return true;
			}
		}
		else if (expression is BinaryOperatorExpression)
		{
			BinaryOperatorExpression expr = (BinaryOperatorExpression) expression;
			bool fRelative = ContainsReference(expr.Arg0);
			if (fRelative)
			{
				return true;
			}
			fRelative = ContainsReference(expr.Arg1);
			if (fRelative)
			{
				return true;
			}
		}
		else if (expression is MultiRangeExpression)
		{
			MultiRangeExpression expr = (MultiRangeExpression) expression;
			bool fRelative = ContainsReference(expr.FirstReference);
			if (fRelative)
			{
				return true;
			}
			fRelative = ContainsReference(expr.LastReference);
			if (fRelative)
			{
				return true;
			}
		}
		else if (expression is FunctionExpression)
		{
			FunctionExpression expr = (FunctionExpression) expression;
			bool fRelative = false;
			// Arguments are checked left to right and the loop stops at the first one that holds a
			// reference; a call with no arguments yields false.
			for (int i = 0; i < expr.ArgCount; i++)
			{
				fRelative = ContainsReference(expr.GetArg(i));
				if (fRelative)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Passes -1 as the workbook index, so baseRow keeps whatever the constructor set, or stays -1;
	/// a null return means parsing stopped early.
	/// </summary>
	public string ToFormulaText(
		ArrayList externalNameTable,
		ArrayList names,
		FormulaLoader formulaLoader,
		ArrayList extSheets,
		ref CalcError error,
		List<object> externalValues
		)
	{
		int		iWorkbookIndex = -1;
		return ParseTokens( externalNameTable, names, formulaLoader, extSheets, ref error, ref iWorkbookIndex, externalValues );
	}

	/// <summary>
	/// Operand tokens push strings and operator tokens hand the stack to ApplyBinaryOperator or
	/// ApplyFunction with the operator text. Every path that sets isAtEnd leaves parsedThing null,
	/// so a null return with error set marks a stopped parse. The two early returns give the
	/// CalcError.Name text instead.
	/// </summary>
	public string ParseTokens(ArrayList externalNameTable,
		ArrayList names,
		FormulaLoader formulaLoader,
		ArrayList extSheets,
		ref CalcError error,
		ref int iWorkbookIndex,
		List<object> externalValues
		)
	{
		byte tempByte = 0;
		string parsedThing	= null;
		ArrayList stack		= new ArrayList();

		double tempDouble;
		bool isAtEnd = false;
		// Captured once; the loop compares the position against it to detect the normal end of
		// input.
		long streamLength = formulaReader.BaseStream.Length;
		// e.g. ToFormulaText passes -1, so an unset baseRow stays -1.
		if (baseRow == -1)
			baseRow = iWorkbookIndex;

		ushort tempUShort;
		byte[] tempArrayBytes;
		MemoryStream ms;
		System.IO.BinaryReader reader;
		FormulaParser2 subParser;
		CalcError tmpErr;
		string tmp;

		short tempShort;
		short tempShort2;
		short tempShort3;
		short tempShort4;
		short tempShortE;
		short tempShortF;
		short column;
		bool rowRelative;
		bool colRelative;
		bool booleanValue;
		byte tempByte2;
		int tempInt;
		int externalSheetIndex;
		int columnWord;
		int refColumn;
		string referenceR1C1;
		ExternalSheetRef _ext;
		StringBuilder sb;
		StringBuilder _range;

		int tempIntA;
		int tempIntB;
		int tempIntC;
		int tempIntD;
		int tempIntE;
		int tempIntH;
		bool tempBool;
		bool tempBool2;
		bool tempBool3;
		bool tempBool4;
		bool tempBool6;
		bool tempBool7;
		string tempString1;
		string tempString2;

		int firstRow;
		int lastRow;
		int firstColBits;
		int lastColBits;
		int firstCol;
		int lastCol;
		bool firstRowRel;
		bool lastRowRel;
		bool firstColRel;
		bool lastColRel;
		bool bRowIs0;                // true if row starts at 0
		bool bColIsFF;               // true is col ends in FF
		string rangeStart;
		string rangeEnd;

		try
		{
			while (!isAtEnd)
			{
				// The first stack entry, not the last, becomes the result; a well-formed stream
				// reduces to one entry, and an empty stack gives null.
				if (formulaReader.BaseStream.Position == streamLength)
				{
					if (stack.Count > 0)
						parsedThing = (string)stack[0];
					break;
				}

				// Each token begins with one type byte, read as a Palette value; each case must
				// consume exactly that token's payload so that the next read lands on the next
				// type byte.
				tempByte = formulaReader.ReadByte();
				Palette type = (Palette)tempByte;

				#region Switch
				switch (type)
				{
					case Palette.Color30:       // 0x1E
						// Two-byte unsigned value pushed in invariant decimal form, e.g. 300 gives
						// "300".
						tempUShort = formulaReader.ReadUInt16();
						stack.Add(tempUShort.ToString(CultureInfo.InvariantCulture));
						break;
					case Palette.Color31:       // 0x1F
						// Invariant culture keeps the decimal separator a period whatever the
						// current culture.
						tempDouble = formulaReader.ReadDouble();
						stack.Add(tempDouble.ToString(CultureInfo.InvariantCulture));
						break;
					case Palette.Color29:       // 0x1D
						// Boolean.ToString yields True or False.
						booleanValue = formulaReader.ReadBoolean();
						stack.Add(booleanValue.ToString(CultureInfo.InvariantCulture));
						break;
					case Palette.Color22:	// 0x16
						// Pushes a literal comma as a separate stack entry.
						stack.Add(",");
						break;
					case Palette.Color23:	// 0x17:			// string constant
						// Length and encoding flags are read by ReadFlaggedString, with 1 as its
						// second argument.
						stack.Add(ReadFlaggedString(formulaReader, 1));
						break;
					case Palette.Color28:       // error
						// One code byte is mapped to its error text; a code that is not listed
						// pushes nothing, and reading continues with the next type byte.
						switch (formulaReader.ReadByte())
						{
							case 0x00:
								stack.Add("#NULL!");
								break;
							case 0x07:
								stack.Add("#DIV/0!");
								break;
							case 0x0f:
								stack.Add("#VALUE!");
								break;
							case 0x17:
								stack.Add("#REF!");
								break;
							case 0x1D:
								stack.Add("#NAME?");
								break;
							case 0x24:
								stack.Add("#NUM!");
								break;
							case 0x2a:
								stack.Add("#N/A");
								break;
						}
						break;
					case Palette.Color3:	// 0x03:		// add
						// Binary operators pass the stack to ApplyBinaryOperator together with the
						// operator text.
						ApplyBinaryOperator(stack, "+");
						break;
					case Palette.Color4:	// 0x04:		// subtract
						ApplyBinaryOperator(stack, "-");
						break;
					case Palette.Color5:	// 0x05:		// multiply
						ApplyBinaryOperator(stack, "*");
						break;
					case Palette.Color6:	// 0x06:		// divide
						ApplyBinaryOperator(stack, "/");
						break;
					case Palette.Color7:	// 0x07:		// power
						ApplyBinaryOperator(stack, "^");
						break;
					case Palette.Color21:	// 0x15
						// Parentheses, percent and the unary signs pass one operand to
						// ApplyFunction with a marker text.
						ApplyFunction(stack, "()", 1);
						break;
					case Palette.Color20:	// 0x14
						ApplyFunction(stack, "%", 1);
						break;

					case Palette.Color17:	// 0x11: 		// Range
						ApplyBinaryOperator(stack, ":");
						break;
					case Palette.Color18:	// 0x12:		// unary plus
						ApplyFunction(stack, "+", 1);
						break;
					case Palette.Color19:	// 0x13:		// unary minus
						ApplyFunction(stack, "-", 1);
						break;
					case Palette.Color15:	// 0x0F			// intersection
						// Intersection is not converted: a warning is recorded and parsing stops,
						// so the result is null.
						if (sheetName != null)
							error = AddNamedWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadUnsupportedFunction,
								"\"Intersect\" not supported", sheetName);
						else
							error = AddPositionWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadUnsupportedFunction,
								"\"Intersect\" not supported", baseRow, baseColumn, _baseColumn);
						isAtEnd = true;
						break;
					case Palette.Color16:   // 0x10			// union
						// Union uses the comma as a binary operator.
						ApplyBinaryOperator(stack, ",");
						break;
					case Palette.Color8:	// 0x08:			// concatenate
						ApplyBinaryOperator(stack, "&");
						break;
					case Palette.Color9:	// 0x09:			// LT
						ApplyBinaryOperator(stack, "<");
						break;
					case Palette.Color10:	// 0x0A:			// LTE
						ApplyBinaryOperator(stack, "<=");
						break;
					case Palette.Color11:	// 0x0B:			// EQ
						ApplyBinaryOperator(stack, "=");
						break;
					case Palette.Color14:	// 0x0E:			// NE
						ApplyBinaryOperator(stack, "<>");
						break;
					case Palette.Color12:	// 0x0C:			// GTE
						ApplyBinaryOperator(stack, ">=");
						break;
					case Palette.Color13:	// 0x0D:			// GT
						ApplyBinaryOperator(stack, ">");
						break;
					case Palette.Color65:
					case Palette.Color97:
						// A false return from either function reader ends the loop, which leaves
						// the result null.
						if (!ReadFunction(stack, ref error))
							isAtEnd = true;
						break;
					case Palette.Color34:
					case Palette.Color66:
					case Palette.Color98:
						if (!ReadVarArgFunction(stack, externalNameTable, names, ref error))
							isAtEnd = true;
						break;

					case Palette.Color41:
					case Palette.Color73:
						// Length-prefixed nested block: the two-byte length says how many bytes to
						// copy into a separate stream for a sub-parser that shares this parser's
						// bases and flags but has no array reader.
						tempUShort = formulaReader.ReadUInt16();
						tempArrayBytes = formulaReader.ReadBytes(tempUShort);
						ms = new MemoryStream(tempArrayBytes);
						reader = new System.IO.BinaryReader(ms);

						subParser = new FormulaParser2(reader,
							null,
							baseRow,
							baseColumn,
							_baseColumn,
							isExternalBook);

						tmpErr = null;
						subParser.IsSharedFormula = _hasSheetOffset;

						tmp = subParser.ToFormulaText(externalNameTable, names, formulaLoader, extSheets, ref tmpErr, externalValues);
						// Sub-parser warnings are merged before its result is checked, so they are
						// kept even when it fails.
						warnings.AddWarnings(subParser.Warnings);
						// A null result with an error copies the error and stops; a null result
						// without one pushes nothing and parsing continues.
						if (tmp != null)
							stack.Add(tmp);
						else if (tmpErr != null)
						{
							error = tmpErr;
							isAtEnd = true;
						}

						reader.Close();
						break;
					case Palette.Color36:
					case Palette.Color44:
					case Palette.Color68:
					case Palette.Color76:
					case Palette.Color100:
					case Palette.Color108:
						// the row stored in the ptg is the row of the referred cell, the column
						// stored in the ptg is the column of the referred cell with bit 15 and bit 14 fields added 
						// bit 15: controls whether the row num changes when you copy it
						// bit 14: controls whether the column num changes when you copy it
						tempShort = formulaReader.ReadInt16();
						// The row word comes first, then the column word, whose low 14 bits hold
						// the column and whose top two bits are the relative flags, e.g. 0xC005
						// gives column 5 with both the row and the column relative.
						tempShort2 = formulaReader.ReadInt16();
						column = (short)(tempShort2 & 0x3FFF);
						rowRelative = (tempShort2 & 0x8000) == 0x8000;
						colRelative = (tempShort2 & 0x4000) == 0x4000;

						// For these three types the stored relative parts are offsets and are made
						// absolute by adding the bases; the column uses byte arithmetic and wraps
						// within 0 to 255, e.g. 250 plus 10 gives 4.
						if (type == Palette.Color44 || type == Palette.Color76 || type == Palette.Color108)
						{
							tempByte2 = (byte)column;
							if (colRelative)
							{
								tempByte2 += (byte)this._baseColumn;
								column = tempByte2;
							}

							if (rowRelative)
							{
								tempShort += (short)this.baseColumn;
							}
						}

						// With isExternalBook false, relative parts are then expressed as offsets
						// from the bases before formatting.
						if (!isExternalBook)
						{
							if (rowRelative)
							{
								tempShort -= (short)this.baseColumn;
							}
							if (colRelative)
							{
								column -= (short)this._baseColumn;
							}
						}

						// The last two arguments are the flags that the area cases set for spans
						// covering every row or every column; a single cell passes false for both.
						tmp = FormatCellAddress(tempShort, column, rowRelative, colRelative, this.isExternalBook, false, false);
						stack.Add(tmp);
						break;
					case Palette.Color58:
					case Palette.Color90:
					case Palette.Color122:
						// Reference on another sheet: a sheet index, a row, and a column word with
						// the column in its low 8 bits and the relative flags in bits 15 and 14.
						externalSheetIndex = formulaReader.ReadInt16();
						tempShort4 = formulaReader.ReadInt16();
						columnWord = formulaReader.ReadInt16();
						refColumn = columnWord & 0xFF;
						rowRelative = (columnWord & 0x8000) == 0x8000;
						colRelative = (columnWord & 0x4000) == 0x4000;
						// A missing list or an index outside extSheets becomes #REF!; the whole
						// payload has already been read, so the stream stays aligned.
						if (extSheets == null || externalSheetIndex < 0 || externalSheetIndex >= extSheets.Count)
						{
							stack.Add("#REF!");
							break;
						}
						_ext = (ExternalSheetRef)extSheets[externalSheetIndex];
						referenceR1C1 = FormatCellAddress(tempShort4, refColumn, rowRelative, colRelative, this.isExternalBook, false, false);
						sb = new StringBuilder();

						// Without a book name the text is 'Sheet'!ref, and with one it is
						// '[Book]Sheet'!ref, e.g. book Book1 and sheet Data give '[Book1]Data'!
						// followed by the cell text.
						if (_ext._sName == null || _ext._sName.Length == 0)
						{
							sb.Append("'");
							sb.Append(_ext._sUrlSheetName);
							sb.Append("'!");
							sb.Append(referenceR1C1);
							stack.Add(sb.ToString());
						}
						else
						{
							sb.Append("'[");
							sb.Append(_ext._sName);
							sb.Append("]");
							sb.Append(_ext._sUrlSheetName);
							sb.Append("'!");
							sb.Append(referenceR1C1);
							stack.Add(sb.ToString());
						}
						break;
					case Palette.Color39:
					case Palette.Color71:
					case Palette.Color103:
						// These types are not converted: a four-byte and a two-byte field are read
						// and dropped to stay aligned, then #REF! is pushed.
						tempInt = formulaReader.ReadInt32();
						tempUShort = formulaReader.ReadUInt16();
						stack.Add("#REF!");
						break;
					case Palette.Color43:
					case Palette.Color75:
					case Palette.Color107:
						// Eight bytes are read as a double and dropped, then #REF! is pushed.
						tempDouble = formulaReader.ReadDouble();
						stack.Add("#REF!");
						break;
					case Palette.Color61:
					case Palette.Color93:
					case Palette.Color125:
						// Five two-byte fields are skipped, then #REF! is pushed.
						tempInt = formulaReader.ReadInt16();
						tempShortE = formulaReader.ReadInt16();
						tempShortF = formulaReader.ReadInt16();
						tempShort = formulaReader.ReadInt16();
						tempShort2 = formulaReader.ReadInt16();
						stack.Add("#REF!");
						break;
					case Palette.Color42:
					case Palette.Color74:
					case Palette.Color106:
						// Four bytes are skipped, then #REF! is pushed.
						tempArrayBytes = formulaReader.ReadBytes(4);
						stack.Add("#REF!");
						break;
					case Palette.Color60:
					case Palette.Color92:
						// Three two-byte fields are skipped, then #REF! is pushed.
						tempShort3 = formulaReader.ReadInt16();
						tempShort = formulaReader.ReadInt16();
						tempShort2 = formulaReader.ReadInt16();
						stack.Add("#REF!");
						break;
					case Palette.Color25:
						// Attribute token: the flag byte selects the handling; the space form has
						// a two-byte payload, and every other form starts with a two-byte value.
						tempByte2 = formulaReader.ReadByte();
						bool isIfFunction = (tempByte2 & 0x02) == 0x02;
						bool isChooseFunction = (tempByte2 & 0x04) == 0x04;
						bool isSumFunction = (tempByte2 & 0x10) == 0x10;
						bool isSpaceAttr = (tempByte2 & 0x40) == 0x40;
						if (isSpaceAttr)
						{
							formulaReader.ReadByte();
							formulaReader.ReadByte();
						}
						else
						{
							// For the if form this value is handed to ParseIfFunction; for choose
							// it is the number of options.
							tempShort = formulaReader.ReadInt16();
							if (isIfFunction)
							{
								// the tShort is the next record to look at
								ParseIfFunction(stack, tempShort, externalNameTable, names, formulaLoader, extSheets, ref error, externalValues);
							}
							else if (isSumFunction)
							{
								BuildSum:
								ApplyFunction(stack, "SUM", 1);
							}
							else if (isChooseFunction)
							{
								// The offsets table holds count + 1 two-byte entries measured from
								// the start of the table; the last entry marks where the function
								// token after the options begins.
								int iStack = tempShort;

								if (iStack < 0)
								{
									if (sheetName != null)
										error = AddNamedWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
											"Internal error: Unrecognized AttrChoose", sheetName);
									else
										error = AddPositionWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
											"Internal error: Unrecognized AttrChoose", baseRow, baseColumn, _baseColumn);
									isAtEnd = true;
									break;
								}

								// e.g. a count of 2 reads three offsets, such as 6, 11 and 15.
								int[] arrayoffset = new int[iStack + 1];
								// get offset array
								long curpos = formulaReader.BaseStream.Position;
								int j;
								for (j = 0; j < iStack + 1; j++)
								{
									arrayoffset[j] = formulaReader.ReadInt16();
								}

								// Offsets must start non-negative and never decrease, so every
								// segment length passed to ReadBytes is zero or more; otherwise a
								// warning is recorded and parsing stops.
								bool offsetsInOrder = arrayoffset[0] >= 0;
								for (j = 0; j < iStack && offsetsInOrder; j++)
								{
									if (arrayoffset[j + 1] < arrayoffset[j])
										offsetsInOrder = false;
								}
								if (!offsetsInOrder)
								{
									if (sheetName != null)
										error = AddNamedWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
											"Internal error: Unrecognized AttrChoose", sheetName);
									else
										error = AddPositionWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
											"Internal error: Unrecognized AttrChoose", baseRow, baseColumn, _baseColumn);
									isAtEnd = true;
									break;
								}

								// get stack
								for (j = 0; j < iStack; j++)
								{
									// Each option is the span of bytes between consecutive
									// offsets, e.g. 6, 11 and 15 give segments of 5 and 4 bytes; a
									// sub-parser that shares continueReader converts it and its
									// text is pushed as one entry.
									tempArrayBytes = formulaReader.ReadBytes(arrayoffset[j + 1] - arrayoffset[j]);
									ms = new MemoryStream(tempArrayBytes);
									reader = new System.IO.BinaryReader(ms);

									subParser = new FormulaParser2(reader,
										continueReader,
										baseRow,
										baseColumn,
										_baseColumn,
										isExternalBook);
									subParser.IsSharedFormula = _hasSheetOffset;
									referenceR1C1 = subParser.ToFormulaText(externalNameTable, names, formulaLoader, extSheets, ref error, externalValues);
									this.warnings.AddWarnings(subParser.Warnings);

									stack.Add(referenceR1C1);
									reader.Close();
								}

								// Jumps to the table start plus the last offset, e.g. 15 bytes
								// past it, where the closing function token is expected.
								formulaReader.BaseStream.Seek(curpos + arrayoffset[iStack], SeekOrigin.Begin);

								// Only the variable-argument or fixed function token types are
								// accepted here; the readers' return values are not checked, and
								// any other byte records a warning and stops.
								tempByte2 = formulaReader.ReadByte();
								if ((tempByte2 == (byte)Palette.Color66) || (tempByte2 == (byte)Palette.Color34))
								{
									ReadVarArgFunction(stack, externalNameTable, names, ref error);
								}
								else if (tempByte2 == (byte)Palette.Color65)
								{
									ReadFunction(stack, ref error);
								}
								else
								{
									if (sheetName != null)
										error = AddNamedWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
											"Internal error: Unrecognized AttrChoose", sheetName);
									else
										error = AddPositionWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
											"Internal error: Unrecognized AttrChoose", baseRow, baseColumn, _baseColumn);
									isAtEnd = true;
								}
							}
						}
						break;
					case Palette.Color37:
					case Palette.Color45:
					case Palette.Color69:
					case Palette.Color77:
					case Palette.Color101:
					case Palette.Color109:
						// the row stored in the ptg is the row of the referred cell, the column
						// stored in the ptg is the column of the referred cell with bit 15 and bit 14 fields added 
						// bit 15: controls whether the row num changes when you copy it
						// bit 14: controls whether the column num changes when you copy it

						tempIntA = formulaReader.ReadInt16();
						// Area: the first row and last row, then two column words, each with the
						// column in its low 14 bits and the relative flags in bits 15 and 14.
						tempIntB = formulaReader.ReadInt16();
						tempIntC = formulaReader.ReadInt16();
						tempBool = (tempIntC & 0x8000) == 0x8000;
						tempBool3 = (tempIntC & 0x4000) == 0x4000;
						tempIntD = tempIntC & 0x3FFF;
						tempIntE = formulaReader.ReadInt16();
						tempBool2 = (tempIntE & 0x8000) == 0x8000;
						tempBool4 = (tempIntE & 0x4000) == 0x4000;
						tempIntH = tempIntE & 0x3FFF;
						tempBool6 = false;
						tempBool7 = false;

						// Offset form: relative rows get baseColumn added, and relative columns
						// get _baseColumn added and are masked to 0 to 255, e.g. 250 plus 10 gives
						// 4.
						if (type == Palette.Color45 || type == Palette.Color77 || type == Palette.Color109)
						{
							if (tempBool)
							{
								tempIntA += this.baseColumn;
							}
							if (tempBool2)
							{
								tempIntB += this.baseColumn;
							}
							if (tempBool3)
							{
								tempIntD = (tempIntD + this._baseColumn) & 0xFF;
							}
							if (tempBool4)
							{
								tempIntH = (tempIntH + this._baseColumn) & 0xFF;
							}
						}

						// Same conversion back to offsets as in the single-cell case when
						// isExternalBook is false.
						if (!isExternalBook)
						{
							if (tempBool)
							{
								tempIntA -= (short)this.baseColumn;
							}
							if (tempBool2)
							{
								tempIntB -= (short)this.baseColumn;
							}
							if (tempBool3)
							{
								tempIntD -= (short)this._baseColumn;
							}
							if (tempBool4)
							{
								tempIntH -= (short)this._baseColumn;
							}
						}

						// Row 0 through -1 or 65535 marks a span of every row, and column 0
						// through -1 or 255 marks every column; unlike the other-sheet area, both
						// flags may be true together.
						if (tempIntA == 0)
						{
							if ((tempIntB == -1) || (tempIntB == 65535))
							{
								tempBool7 = true;
							}
						}

						if (tempIntD == 0)
						{
							if ((tempIntH == -1) || (tempIntH == 255))
							{
								tempBool6 = true;
							}
						}

						tempString1 = FormatCellAddress(tempIntA,
							tempIntD,
							tempBool,
							tempBool3,
							isExternalBook,
							tempBool6,
							tempBool7);
						tempString2 = FormatCellAddress(tempIntB,
							tempIntH,
							tempBool2,
							tempBool4,
							isExternalBook,
							tempBool6,
							tempBool7);

						// Pushed as start:end in one entry.
						sb = new StringBuilder(tempString1);
						sb.Append(":");
						sb.Append(tempString2);
						stack.Add(sb.ToString());

						break;
					case Palette.Color59:		// this is used when referring to another sheet of this excel file
					case Palette.Color123:
						// Area on another sheet: a sheet index, two unsigned rows and two column
						// words with the column in the low 8 bits.
						externalSheetIndex = formulaReader.ReadInt16();
						firstRow = formulaReader.ReadUInt16();
						lastRow = formulaReader.ReadUInt16();
						firstColBits = formulaReader.ReadUInt16();
						lastColBits = formulaReader.ReadUInt16();
						firstRowRel = (firstColBits & 0x8000) == 0x8000;
						lastRowRel = (lastColBits & 0x8000) == 0x8000;
						firstColRel = (firstColBits & 0x4000) == 0x4000;
						lastColRel = (lastColBits & 0x4000) == 0x4000;
						firstCol = firstColBits & 0xFF;
						lastCol = lastColBits & 0xFF;

						bRowIs0 = false;
						bColIsFF = false;
						// A relative row is reinterpreted as a signed 16-bit value, e.g. 65535
						// becomes -1.
						if (firstRowRel)
						{
							firstRow = (short)firstRow;
						}
						if (lastRowRel)
						{
							lastRow = (short)lastRow;
						}

						// Here the base offsets are added only when isExternalBook is true, the
						// reverse of the condition used by the same-sheet cases.
						if (isExternalBook)
						{
							if (firstRowRel)
							{
								firstRow += this.baseColumn;
							}
							if (firstColRel)
							{
								firstCol += (sbyte)this._baseColumn;
							}
							if (lastRowRel)
							{
								lastRow += this.baseColumn;
							}
							if (lastColRel)
							{
								lastCol += (sbyte)this._baseColumn;
							}
						}

						// Row 0 through -1 or 65535 sets bRowIs0, and column 0 through -1 or 255
						// sets bColIsFF.
						if (firstRow == 0)
						{
							if ((lastRow == -1) || (lastRow == 65535))
							{
								bRowIs0 = true;
							}
						}
						if (firstCol == 0)
						{
							if ((lastCol == -1) || (lastCol == 255))
							{
								bColIsFF = true;
							}
						}
						// When both hold, the range covers the whole sheet and neither flag is
						// passed on.
						if (bRowIs0 && bColIsFF)
						{
							bRowIs0 = bColIsFF = false;
						}

						rangeStart = FormatCellAddress(firstRow,
							firstCol,
							firstRowRel,
							firstColRel,
							isExternalBook,
							bColIsFF,
							bRowIs0);

						rangeEnd = FormatCellAddress(lastRow,
							lastCol,
							lastRowRel,
							lastColRel,
							isExternalBook,
							bColIsFF,
							bRowIs0);

						_range = new StringBuilder();
						// The addresses are formatted before the sheet check, so an invalid index
						// has still consumed the whole payload and pushes #REF!.
						if (extSheets == null || externalSheetIndex < 0 || externalSheetIndex >= extSheets.Count)
						{
							stack.Add("#REF!");
							break;
						}
						_ext = (ExternalSheetRef)extSheets[externalSheetIndex];
						// Unlike the single-cell case, no quotes are added: Sheet!start:end or
						// [Book]Sheet!start:end.
						if (_ext._sName == null || _ext._sName.Length == 0)
						{
							_range.Append(_ext._sUrlSheetName);
							_range.Append("!");
							_range.Append(rangeStart);
							_range.Append(":");
							_range.Append(rangeEnd);
							stack.Add(_range.ToString());
						}
						else
						{
							_range.Append("[");
							_range.Append(_ext._sName);
							_range.Append("]");
							_range.Append(_ext._sUrlSheetName);
							_range.Append("!");
							_range.Append(rangeStart);
							_range.Append(":");
							_range.Append(rangeEnd);
							stack.Add(_range.ToString());
						}
						break;
					case Palette.Color1:
						// Two two-byte values key a lookup in formulaLoader; token bytes that are
						// found are parsed by a sub-parser as in the nested-block case, and
						// otherwise the coordinates are registered as pending together with
						// baseRow.
						tempShort = formulaReader.ReadInt16();
						tempShort2 = formulaReader.ReadInt16();
						byte[] rgbFormulaTokens = null;
						byte[] rgbFormulaArrayTokens = null;
						if (formulaLoader.TryGetData(tempShort, tempShort2, ref rgbFormulaTokens, ref rgbFormulaArrayTokens))
						{
							ms = new MemoryStream(rgbFormulaTokens);
							reader = new System.IO.BinaryReader(ms);
							subParser = new FormulaParser2(reader,
								null,
								baseRow,
								baseColumn,
								_baseColumn,
								isExternalBook);

							tmpErr = null;
							subParser.IsSharedFormula = _hasSheetOffset;

							tmp = subParser.ToFormulaText(externalNameTable, names, formulaLoader, extSheets, ref tmpErr, externalValues);
							warnings.AddWarnings(subParser.Warnings);
							if (tmp != null)
								stack.Add(tmp);
							else if (tmpErr != null)
							{
								error = tmpErr;
								isAtEnd = true;
							}

							reader.Close();
						}
						else
							formulaLoader.AddPendingCoord(baseRow, tempShort, tempShort2);
						break;
					case Palette.Color35:
					case Palette.Color67:
					case Palette.Color99:

						externalFunctionIndex = formulaReader.ReadUInt16(); // one-based index into the names table
						// Two trailing bytes are skipped.
						formulaReader.ReadBytes(2);

						// Each names entry is an object array whose first element is the name
						// text; an index past the list records a warning and returns the
						// CalcError.Name text at once, skipping the rest of the stream.
						if (names.Count > (externalFunctionIndex - 1))
						{
							object[] namesArray = (object[])names[externalFunctionIndex - 1];
							stack.Add((string)namesArray[0]);
						}
						else
						{
							error = AddNamedWarning(
								FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
								"Custom or External name not found - index: " + (externalFunctionIndex - 1).ToString(
								CultureInfo.InvariantCulture),
								sheetName);
							return CalcError.Name.ToString();
						}
						break;
					case Palette.Color57:
					case Palette.Color121:
						// Index into externalNameTable, then a one-based slot within that entry,
						// followed by two skipped bytes.
						customFunctionIndex = formulaReader.ReadUInt16();

						customFunctionSlot = formulaReader.ReadUInt16();

						formulaReader.ReadBytes(2);
						customFunctionSlot -= 1;

						// The entry at the index must exist and hold at least slot + 1 items, e.g.
						// a stored slot of 3 becomes 2 and needs three items; otherwise a warning
						// is recorded and the CalcError.Name text is returned immediately.
						if (externalNameTable == null || externalNameTable.Count == 0 || externalNameTable.Count <= customFunctionIndex
							|| ((ArrayList)externalNameTable[customFunctionIndex]).Count-1 < customFunctionSlot)
						{
							error = AddNamedWarning(
								FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
								"Custom or External name not found - index: " + (customFunctionSlot - 1).ToString(
								CultureInfo.InvariantCulture),
								sheetName);
							return CalcError.Name.ToString();
						}

						// The item is pushed as it is stored in the list.
						stack.Add(((ArrayList)externalNameTable[customFunctionIndex])[customFunctionSlot]);
						break;
					case Palette.Color64:
					case Palette.Color96:
						// The array token's own seven payload bytes are skipped; the values come
						// from continueReader, and without one nothing is pushed.
						formulaReader.ReadBytes(7);
						if (continueReader != null)
						{
							// Both dimensions are stored one less than the real size; the byte
							// column count wraps from 255 to 0, which is read as 256 columns.
							byte numCols = continueReader.ReadByte();
							int numRows = continueReader.ReadUInt16();
							string arrayString = new string('{', 1);
							numCols++;		// our first interpretation is off by 1
							numRows++;		// our first interpretation is off by 1

							if (numCols == 0)
							{
								tempIntA = 256;
							}
							else
							{
								tempIntA = numCols;
							}
							// e.g. stored values of 1 and 1 give a 2 by 2 array of four cells,
							// read row by row.
							tempIntC = tempIntA * numRows;

							for (tempIntD = 0; tempIntD < tempIntC; tempIntD++)
							{
								tempByte2 = continueReader.ReadByte();
								// Cell type 0x01 is a double and 0x02 a string read with 2 as
								// ReadFlaggedString's second argument; 0x00, 0x04 and 0x10 skip
								// eight bytes and add no text, and any other type byte adds
								// nothing.
								if (tempByte2 == 0x01)
								{
									// number constant
									tempDouble = continueReader.ReadDouble();
									arrayString += tempDouble.ToString(CultureInfo.InvariantCulture);
								}
								else if (tempByte2 == 0x02)
								{
									// String constant
									tempString1 = ReadFlaggedString(continueReader, 2);
									arrayString += tempString1;
								}
								else if (tempByte2 == 0x00 || tempByte2 == 0x04 || tempByte2 == 0x10)
								{
									continueReader.ReadBytes(8);
								}

								// check for column/row end
								if ((tempIntD + 1) < tempIntC)
								{
									if (((tempIntD + 1) % tempIntA) == 0)
									{
										arrayString += ";";
									}
									else
									{
										arrayString += ",";
									}
								}
							}

							arrayString += "}";
							stack.Add(arrayString);
						}

						break;

					default:
						// An unknown type pushes CalcError.Name, records a warning naming the type
						// and stops, leaving the result null.
						stack.Add(CalcError.Name);
						if (sheetName != null)
							error = AddNamedWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
								"Unsupported ptg found: " + type.ToString(), sheetName);
						else
							error = AddPositionWarning(FarPoint.Excel.ExcelWarningCode.WarningSpreadFunctionNameNotRecognizedAfterLoad,
								"Unsupported ptg found: " + type.ToString(), baseRow, baseColumn, _baseColumn);
						isAtEnd = true;
						break;

				}        // end switch
				#endregion
			}
		}
		catch (System.IO.EndOfStreamException)
		{
			// Running out of bytes in the middle of a token is handled like the normal end: the
			// first stack entry becomes the result.
			if (stack.Count > 0)
				parsedThing = (string)stack[0];
		}
		catch (FarPoint.Excel.ExcelException e)
		{
			// A library exception becomes a warning, and the result stays null.
			if (sheetName != null)
				error = AddNamedWarning(FarPoint.Excel.ExcelWarningCode.WarningUnknown, e.Message, sheetName);
			else
				error = AddPositionWarning(FarPoint.Excel.ExcelWarningCode.WarningUnknown, e.Message, baseRow, baseColumn, _baseColumn);
		}
		catch (Exception e)
		{
			// Any other exception is wrapped, with the original kept as the inner exception.
			throw new ApplicationException("ExcelFormula.ToString", e);
		}
		finally
		{
			// Clear temporary data
			stack.Clear();
		}

		return parsedThing;
	}

	/// <summary>
	/// Parses an expression pointed to by a Formula Evaluation format
	/// </summary>
	/// <param name="externalNameTable">Names of the external sheets, per sheet.</param>
	/// <param name="names">Collection of defined names present in the workbook.</param>
	/// <param name="formulaLoader">Loader for shared formula data.</param>
	/// <param name="extSheets">Collection of external references present in the workbook.</param>
	/// <param name="isCRef">Reference flag.</param>
	/// <param name="error">An error to be reported after parsing.</param>
	/// <param name="externalValues">Values of known external defined references.</param>
	/// <returns>Parsed expression.</returns>
	public Expression ParseExpression(
		ArrayList externalNameTable,
		ArrayList names,
		FormulaLoader formulaLoader,
		ArrayList extSheets,
		bool isCRef,
		ref CalcError error,
		List<object> externalValues
		)
	{
		// Forwards to ParseFormula with -1 as the length argument.
		int largo   = -1;
		return this.ParseFormula(externalNameTable, names, formulaLoader, extSheets, isCRef, ref error, ref largo, externalValues);
	}

	/// <summary>
	/// Returns the external value for the name at position index in names: the entry's first
	/// element must equal the name, and its third element is a position in externalNames. A null
	/// name, an index past names, a mismatch, or a position outside 0 to count - 1 all give null.
	/// e.g. an entry whose third element is 2, with three external values, returns the third value.
	/// </summary>
	private object LookupNameValue(ArrayList names, string name, List<object> externalNames, int index)
	{
		if (name == null)
			return null;

		int ct		= names.Count;
		if(ct > index)
		{
			object[] obj		= (object[]) names[index];
			if((string)obj[0] == name)
			{
				int extPos	= (int) obj[2];
				if (extPos >= externalNames.Count)
					return null;
				else if (extPos >= 0)
					return externalNames[extPos];
				else
					return null;
			}
		}
		return null;
	}
}
